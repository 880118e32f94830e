/*
 * Guards inserts and updates of business-share rows with the same two checks the percent-share
 * hooks use, applied to SHARES. Across the document and cycle, the unposted shares plus the new
 * value must not exceed zero. The agent's total shares plus the new value must not drop below
 * zero. No amount is derived and the record is left unchanged.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.CyveNo;

namespace FenleRex.WelneLix.Services.GLAS
{
    public class DBServiceChildAgentShares : DBService
    {
        /// <summary>
        /// On insert the new row is not yet stored, so the existing rows plus the new SHARES value
        /// make up the totals checked.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            double shres = 0;
            string sqlCon1 = " where ";
            sqlCon1 += PMDService.GetDocPK(record);
            string qry4 = "select  SHARES,POSTING_TAG from GLAS_DOC_COMMISSION_CYCLE_T  " + sqlCon1 +
                " AND COMMISSION_CYCLE_ID=:COMMISSION_CYCLE_ID";
            OracleParameter[] prms4 = {
            new OracleParameter("COMMISSION_CYCLE_ID", GetColumnValue(record, "COMMISSION_CYCLE_ID"))
            };
            DataTable dt0 = DB.ExecuteQuery(qry4, prms4);


            if (dt0.Rows.Count > 0)
            {
                foreach (DataRow dr in dt0.Rows)
                {
                    if (dr["POSTING_TAG"].ToString() != "Y")
                    {
                        shres = shres + Convert.ToDouble(dr["SHARES"]);
                    }
                }
            }

            string newColumnValue1 = GetColumnValue(record, "SHARES");
            double MshareNew1 = Convert.ToDouble(newColumnValue1);
            double totalMshare1 = MshareNew1 + shres;

            // For example, unposted shares summing to 5 allow a new value of -5 or less, and -3 is
            // refused.
            if (totalMshare1 > 0)
            {
                throw new CustomException("Business Share can not be Grether then 0");

            }


            double shres_db = 0;

            string sqlCon3 = " where ";
            sqlCon3 += PMDService.GetDocPK(record);
            // The agent's total covers posted and unposted rows. A null SUM, when there are no
            // rows, leaves shres_db at 0.
            string qry5 = "select  sum(SHARES) as SHARES  from GLAS_DOC_COMMISSION_CYCLE_T  " + sqlCon1 +
                " AND AGENT_CODE=:AGENT_CODE" +
                " AND COMMISSION_CYCLE_ID=:COMMISSION_CYCLE_ID";
            OracleParameter[] prms5 = {
            new OracleParameter("AGENT_CODE", GetColumnValue(record, "AGENT_CODE")),
            new OracleParameter("COMMISSION_CYCLE_ID", GetColumnValue(record, "COMMISSION_CYCLE_ID"))
            };
            DataTable dt3 = DB.ExecuteQuery(qry5, prms5);
            if (dt3.Rows.Count > 0)
            {

                DataRow dr = dt3.Rows[0];
                if (dr["SHARES"] != DBNull.Value)
                    shres_db = Convert.ToDouble(dr["SHARES"].ToString());
            }

            string newColumnValue2 = GetColumnValue(record, "SHARES");
            double shares_new = Convert.ToDouble(newColumnValue2);


            // With 10 shares on record for the agent, a new value of -10 passes and -12 fails.
            if (shres_db + shares_new < 0)
            {
                throw new CustomException("Business Share cannot be made less than zero");
            }

        }


        /// <summary>
        /// Both queries exclude the row's own SERIAL_NO, so its old SHARES value is replaced by the
        /// new value instead of being added to it.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            double shres = 0;
            string sqlCon1 = " where ";
            sqlCon1 += PMDService.GetDocPK(record);
            string qry4 = "select  SHARES,POSTING_TAG from GLAS_DOC_COMMISSION_CYCLE_T  " + sqlCon1 +
                " AND COMMISSION_CYCLE_ID=:COMMISSION_CYCLE_ID and SERIAL_NO <>:SERIAL_NO";
            OracleParameter[] prms4 = {
            new OracleParameter("COMMISSION_CYCLE_ID", GetColumnValue(record, "COMMISSION_CYCLE_ID")),
            new OracleParameter("SERIAL_NO", GetColumnValue(record, "SERIAL_NO"))
            };
            DataTable dt0 = DB.ExecuteQuery(qry4, prms4);


            if (dt0.Rows.Count > 0)
            {
                foreach (DataRow dr in dt0.Rows)
                {
                    if (dr["POSTING_TAG"].ToString() != "Y")
                    {
                        shres = shres + Convert.ToDouble(dr["SHARES"]);
                    }
                }
            }

            string newColumnValue1 = GetColumnValue(record, "SHARES");
            double MshareNew1 = Convert.ToDouble(newColumnValue1);
            double totalMshare1 = MshareNew1 + shres;

            if (totalMshare1 > 0)
            {
                throw new CustomException("Share can not be Grether then 0");

            }


            double shres_db = 0;

            string sqlCon3 = " where ";
            sqlCon3 += PMDService.GetDocPK(record);
            string qry5 = "select  sum(SHARES) as SHARES  from GLAS_DOC_COMMISSION_CYCLE_T  " + sqlCon1 +
                " AND AGENT_CODE=:AGENT_CODE" +
                " AND COMMISSION_CYCLE_ID=:COMMISSION_CYCLE_ID and SERIAL_NO <>:SERIAL_NO";
            OracleParameter[] prms5 = {
            new OracleParameter("AGENT_CODE", GetColumnValue(record, "AGENT_CODE")),
            new OracleParameter("COMMISSION_CYCLE_ID", GetColumnValue(record, "COMMISSION_CYCLE_ID")),
            new OracleParameter("SERIAL_NO", GetColumnValue(record, "SERIAL_NO"))
            };
            DataTable dt3 = DB.ExecuteQuery(qry5, prms5);
            if (dt3.Rows.Count > 0)
            {

                DataRow dr = dt3.Rows[0];
                if (dr["SHARES"] != DBNull.Value)
                    shres_db = Convert.ToDouble(dr["SHARES"].ToString());
            }

            string newColumnValue2 = GetColumnValue(record, "SHARES");
            double shares_new = Convert.ToDouble(newColumnValue2);


            if (shres_db + shares_new < 0)
            {
                throw new CustomException("Business Share cannot be made less than zero");
            }
        }
    }
}
