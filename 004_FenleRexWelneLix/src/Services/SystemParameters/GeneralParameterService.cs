/*
 * Fetches the active abbreviation and description pairs of one named general parameter setup for
 * an application. Header and detail tables are joined on org, application and setup id, and the
 * pairs are sorted by description. The SQL is built as text, and single quotes in the setup name
 * are doubled by EscapeSqlLiteral.
 */
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.SystemParameters;

namespace FenleRex.WelneLix.Services.SystemParameters
{
    public class GeneralParameterService
    {
        public DataTable GetData(int AppId, string SetupName)
        {
            string sSQL = "select b.ABBREVIATION,b.DESCRIPTION ";
            sSQL = sSQL + " from GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b";
            sSQL = sSQL + " where a.ORG_ID=b.ORG_ID and a.APPLICATION_ID=b.APPLICATION_ID and a.SETUP_ID=b.SETUP_ID and a.APPLICATION_ID='" + AppId.ToString() + "' ";
            sSQL = sSQL + " and a.SETUP_NAME='" + EscapeSqlLiteral(SetupName) + "' and b.ACTIVE='1' order by DESCRIPTION ";

            return DB.ExecuteQuery(sSQL);
        }

        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }


    }
}
