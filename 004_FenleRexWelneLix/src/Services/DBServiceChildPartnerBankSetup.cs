/*
 * Blocks saving or updating a partner bank mapping when more than one row in AM_PARTNER_BANK_MAP_T
 * already has DEFAULT_TAG 'Y' for the record's ORG_ID and PARTNER_ID. Both hooks run the same
 * bound count query through the caller's OracleCommand, so the count covers the rows that
 * command's connection can see. Records tagged 'N' skip the query.
 */
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Data;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildPartnerBankSetup : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            string DefaultTag = GetColumnValue(record, "DEFAULT_TAG").ToString();   
            // The comparison is exact and case-sensitive, so any value other than "N", such as
            // "Y", "n" or an empty string, goes on to the count check.
            if (DefaultTag == "N")
            {

            }
            else
            {
                System.Text.StringBuilder strQry = new System.Text.StringBuilder(" select count(*) from AM_PARTNER_BANK_MAP_T ");
                strQry.Append(" Where  ");
                strQry.Append(" ORG_ID= :ORG_ID  ");
                strQry.Append(" AND PARTNER_ID=:PARTNER_ID");
                strQry.Append(" AND DEFAULT_TAG = 'Y'");
                var paramArray = new[] {
                    new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")),
                    new OracleParameter("PARTNER_ID", GetColumnValue(record, "PARTNER_ID"))
                };
                DataTable dt = DB.ExecuteQuery(strQry.ToString(), paramArray, command);
                if (dt.Rows.Count > 0)
                {
                    int DefaultCount = Convert.ToInt32(dt.Rows[0][0]);
                    // The count covers rows already stored, not the incoming one, so one existing
                    // default passes: a count of 1 is accepted and a count of 2 throws.
                    if (DefaultCount > 1)
                        throw new CustomException("Only One Bank can be default!");

                }
            }
        }
        /// <summary>
        /// This repeats the BeforeSave check, and the query does not exclude the row being updated.
        /// The stored DEFAULT_TAG of that row is therefore part of the count.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            string DefaultTag = GetColumnValue(record, "DEFAULT_TAG").ToString();
            if (DefaultTag == "N")
            {

            }
            else
            {
                System.Text.StringBuilder strQry = new System.Text.StringBuilder(" select count(*) from AM_PARTNER_BANK_MAP_T ");
                strQry.Append(" Where  ");
                strQry.Append(" ORG_ID= :ORG_ID  ");
                strQry.Append(" AND PARTNER_ID=:PARTNER_ID");
                strQry.Append(" AND DEFAULT_TAG = 'Y'");
                var paramArray = new[] {
                    new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")),
                    new OracleParameter("PARTNER_ID", GetColumnValue(record, "PARTNER_ID"))
                };
                DataTable dt = DB.ExecuteQuery(strQry.ToString(), paramArray, command);
                if (dt.Rows.Count > 0)
                {
                    int DefaultCount = Convert.ToInt32(dt.Rows[0][0]);
                    if (DefaultCount > 1)
                        throw new CustomException("Only One Bank can be default!");

                }
            }
        }
    }
}
