/*
 * Guards inserts and updates of commission percent-share rows and derives the commission amount.
 * Each hook runs two checks against GLAS_DOC_COMMISSION_CYCLE_T for the same document and cycle.
 * First, the unposted shares of the document plus the new value must not exceed zero. Second, the
 * shares of the agent, posted or not, plus the new value must not go below zero. When both checks
 * pass, COMMISSION_AMOUNT is set on the record before it is written.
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
    public class DBServiceChildAgencyChange : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            // Running total of COMM_PERCENT_SHARE over the rows of this document and cycle that
            // are not yet posted.
            double com_per_share = 0;
            string sqlCon1 = " where ";
            sqlCon1 += PMDService.GetDocPK(record);
            // The document key comes from PMDService.GetDocPK. The loop skips rows whose
            // POSTING_TAG is 'Y'.
            string qry4 = "select  COMM_PERCENT_SHARE,POSTING_TAG from GLAS_DOC_COMMISSION_CYCLE_T  " + sqlCon1 +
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
                        com_per_share = com_per_share + Convert.ToDouble(dr["COMM_PERCENT_SHARE"]);
                    }
                }
            }

            string newColumnValue1 = GetColumnValue(record, "COMM_PERCENT_SHARE");
            double MshareNew1 = Convert.ToDouble(newColumnValue1);
            double totalMshare1 = MshareNew1 + com_per_share;

            // Across all agents, the unposted shares plus the new one may be zero or negative,
            // never positive. For example, existing unposted rows that sum to 30 allow a new value
            // of -30 or less, while -20 gives 10 and is refused.
            if (totalMshare1 > 0)
            {
                throw new CustomException("COMM_PERCENT_SHARE can not be Grether then 0");

            }


            double com_per_share_db = 0;

            string sqlCon3 = " where ";
            sqlCon3 += PMDService.GetDocPK(record);
            // Sums every row of this agent in the document and cycle, posted ones included. SUM
            // returns null when no rows match, which is why the null check leaves the total at 0.
            string qry5 = "select  sum(COMM_PERCENT_SHARE) as COMM_PERCENT_SHARE  from GLAS_DOC_COMMISSION_CYCLE_T  " + sqlCon3 +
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
                if (dr["COMM_PERCENT_SHARE"] != DBNull.Value)
                    com_per_share_db = Convert.ToDouble(dr["COMM_PERCENT_SHARE"].ToString());
            }

            string newColumnValue2 = GetColumnValue(record, "COMM_PERCENT_SHARE");
            double com_per_share_New = Convert.ToDouble(newColumnValue2);


            // An agent's share cannot be reduced below zero. With 25 already recorded, -25 is
            // allowed and -30 is refused.
            if (com_per_share_db + com_per_share_New < 0)
            {
                throw new CustomException("Commision for this Agent cannot be made less than zero");
            }


            string gross_cont_str = GetColumnValue(record, "GROSS_CONTRIBUTION");
            double gross_cont_dbl = Convert.ToDouble(gross_cont_str);


            string comm_rate_str = GetColumnValue(record, "COMMISSION_RATE");
            string comm_per_str = GetColumnValue(record, "COMM_PERCENT_SHARE");

            double comm_rate_dbl = Convert.ToDouble(comm_rate_str);
            double comm_per_dbl = Convert.ToDouble(comm_per_str);

            // Rate and percent share are both percentages, hence the division by 100×100. For
            // example, 50000 × 10 × -20 / 10000 gives -1000.
            double com_amount = (gross_cont_dbl * comm_rate_dbl * comm_per_dbl) / 10000;

            SetColumnValue(record, "COMMISSION_AMOUNT", com_amount.ToString() ==null? "":com_amount.ToString());

        }

        /// <summary>
        /// Same checks as BeforeSave. Every query excludes the row's own SERIAL_NO, so the stored
        /// value of the row being edited is replaced by the new value and not counted twice.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            double com_per_share = 0;
            string sqlCon1 = " where ";
            sqlCon1 += PMDService.GetDocPK(record);
            string qry4 = "select  COMM_PERCENT_SHARE,POSTING_TAG from GLAS_DOC_COMMISSION_CYCLE_T  " + sqlCon1 +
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
                        com_per_share = com_per_share + Convert.ToDouble(dr["COMM_PERCENT_SHARE"]);
                    }
                }
            }

            string newColumnValue1 = GetColumnValue(record, "COMM_PERCENT_SHARE");
            double MshareNew1 = Convert.ToDouble(newColumnValue1);
            double totalMshare1 = MshareNew1 + com_per_share;

            if (totalMshare1 > 0)
            {
                throw new CustomException("COMM_PERCENT_SHARE can not be Grether then 0");

            }


            double com_per_share_db = 0;

            string sqlCon3 = " where ";
            sqlCon3 += PMDService.GetDocPK(record);
            // Sum of this agent's other rows in the cycle, leaving out the row being edited.
            string qry5 = "select  sum(COMM_PERCENT_SHARE) as COMM_PERCENT_SHARE  from GLAS_DOC_COMMISSION_CYCLE_T  " + sqlCon1 +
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
                if (dr["COMM_PERCENT_SHARE"] != DBNull.Value)
                    com_per_share_db = Convert.ToDouble(dr["COMM_PERCENT_SHARE"].ToString());
            }

            string newColumnValue2 = GetColumnValue(record, "COMM_PERCENT_SHARE");
            double com_per_share_New = Convert.ToDouble(newColumnValue2);


            if (com_per_share_db + com_per_share_New < 0)
            {
                throw new CustomException("Commision for this Agent cannot be made less than zero");
            }


            string gross_cont_str = GetColumnValue(record, "GROSS_CONTRIBUTION");
            double gross_cont_dbl = Convert.ToDouble(gross_cont_str);


            string comm_rate_str = GetColumnValue(record, "COMMISSION_RATE");
            string comm_per_str = GetColumnValue(record, "COMM_PERCENT_SHARE");

            double comm_rate_dbl = Convert.ToDouble(comm_rate_str);
            double comm_per_dbl = Convert.ToDouble(comm_per_str);

            // Recomputed from the edited gross contribution, rate and share, using the same
            // formula as on insert.
            double com_amount = (gross_cont_dbl * comm_rate_dbl * comm_per_dbl) / 10000;

            SetColumnValue(record, "COMMISSION_AMOUNT", com_amount.ToString() == null ? "" : com_amount.ToString());
        }

    }
}
