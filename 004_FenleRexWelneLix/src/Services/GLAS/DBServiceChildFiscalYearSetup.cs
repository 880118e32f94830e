/*
 * Keeps at most one fiscal year per organisation with DEFAULT_TAG 'Y'. The insert hook and the
 * update hook each look for another year that is already tagged, and throw if the incoming row
 * would add a second one.
 */
using Oracle.ManagedDataAccess.Client;
using System.Data;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services.GLAS
{
    public class DBServiceChildFiscalYearSetup : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            // Only a new row tagged 'Y' is checked. Any existing 'Y' row for the organisation
            // blocks the insert.
            if (GetColumnValue(record, "DEFAULT_TAG") == "Y")
            {
                string qry1 = "select  DEFAULT_TAG from GL_FISCAL_YEAR_SETUP_T  WHERE ORG_ID=:ORG_ID AND DEFAULT_TAG=:DEFAULT_TAG";
                OracleParameter[] prms1 = {
                new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")),
                new OracleParameter("DEFAULT_TAG", GetColumnValue(record, "DEFAULT_TAG"))
                };
                DataTable dt1 = DB.ExecuteQuery(qry1, prms1);
                if (dt1.Rows.Count > 0)
                {
                    throw new CustomException("Only One Fiscal Year Default Tag Yes Allow");
                }
            }


        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            // Looks for 'Y' rows other than this fiscal year, so re-saving the current default
            // year does not conflict with itself.
            string qry1 = "select  DEFAULT_TAG from GL_FISCAL_YEAR_SETUP_T  WHERE ORG_ID=:ORG_ID AND DEFAULT_TAG='Y' AND FISCAL_YEAR <> :FISCAL_YEAR";
            OracleParameter[] prms1 = {
            new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")),
            new OracleParameter("FISCAL_YEAR", GetColumnValue(record, "FISCAL_YEAR"))
            };
            DataTable dt1 = DB.ExecuteQuery(qry1, prms1);
            // The query always runs, but the update is refused only when this row is tagged 'Y'.
            if (dt1.Rows.Count > 0 && GetColumnValue(record, "DEFAULT_TAG") == "Y")
            {
                throw new CustomException("Only One Fiscal Year Default Tag Yes Allow");
            }
        }
    }
}
