/*
 * Turns a code within an organisation into its display name for business units, lines of business,
 * branches, employees, distribution channels and agents. Each method builds one parameter array
 * that both shapes the WHERE clause through DB.GetWhereFromParam and supplies the bound values. It
 * runs the query on the caller's command when one is given and returns the first column of the
 * first row.
 */
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using System.Linq;

namespace FenleRex.WelneLix.Services
{
    public class DimensionService
    {
        /// <summary>
        /// Returns null when nothing matches; when several rows match, the first returned row wins.
        /// A stored null name becomes an empty string through ToString, which differs from the null
        /// returned for a missing row.
        /// </summary>
        public string GetBUName(int OrgId, string BU,OracleCommand command=null)
        {
            OracleParameter[] objParam = { new OracleParameter("ORG_ID", OrgId), new OracleParameter("BU_REF", BU) };
            string sql = "select BU_NAME from BUSINESS_UNIT_T " + DB.GetWhereFromParam(objParam);
            DataTable dt = DB.ExecuteQuery(sql.ToString(),objParam,command);
            if (dt.Rows.Count> 0)
                return dt.Rows[0][0].ToString();
            else
                return null;
        }

        public string GetLOBName(int OrgId, string LOB, OracleCommand command = null)
        {
            OracleParameter[] objParam = { new OracleParameter("ORG_ID", OrgId), new OracleParameter("LOB_REF", LOB) };
            string sql = "select LOB_NAME from LINE_OF_BUSINESS_T " + DB.GetWhereFromParam(objParam);
            DataTable dt = DB.ExecuteQuery(sql.ToString(), objParam, command);
            if (dt.Rows.Count > 0)
                return dt.Rows[0][0].ToString();
            else
                return null;
        }
        /// <summary>
        /// The branch code is matched against SL_CODE, the same column that holds employee codes.
        /// Only the fixed SL_TYPE, LOC here and EMP in GetEMPLOYEEName, keeps the two apart.
        /// </summary>
        public string GetBRANCHName(int OrgId, string BRANCH, OracleCommand command = null)
        {
            OracleParameter[] objParam = { new OracleParameter("ORG_ID", OrgId), new OracleParameter("SL_CODE", BRANCH), new OracleParameter("SL_TYPE", "LOC") };
            string sql = "select SL_DESC from GL_SUBLEDGER_ACCOUNTS " + DB.GetWhereFromParam(objParam);
            DataTable dt = DB.ExecuteQuery(sql.ToString(), objParam, command);
            if (dt.Rows.Count > 0)
                return dt.Rows[0][0].ToString();
            else
                return null;
        }
        public string GetEMPLOYEEName(int OrgId, string EMPLOYEE, OracleCommand command = null)
        {
            OracleParameter[] objParam = { new OracleParameter("ORG_ID", OrgId), new OracleParameter("SL_CODE", EMPLOYEE), new OracleParameter("SL_TYPE", "EMP") };
            string sql = "select SL_DESC from GL_SUBLEDGER_ACCOUNTS " + DB.GetWhereFromParam(objParam);
            DataTable dt = DB.ExecuteQuery(sql.ToString(), objParam, command);
            if (dt.Rows.Count > 0)
                return dt.Rows[0][0].ToString();
            else
                return null;
        }

        public string GetCHANNELName(int OrgId, string CHANNEL, OracleCommand command = null)
        {
            OracleParameter[] objParam = { new OracleParameter("ORG_ID", OrgId), new OracleParameter("CHANNEL_ID", CHANNEL) };
            string sql = "select CHANNEL_NAME from AM_DISTRIBUTION_CHANNEL_T " + DB.GetWhereFromParam(objParam);
            DataTable dt = DB.ExecuteQuery(sql.ToString(), objParam, command);
            if (dt.Rows.Count > 0)
                return dt.Rows[0][0].ToString();
            else
                return null;
        }

        public string GetAGENTName(int OrgId, string AGENT, OracleCommand command = null)
        {
            OracleParameter[] objParam = { new OracleParameter("ORG_ID", OrgId), new OracleParameter("AGENT_ID",AGENT) };
            string sql = "select AGENT_NAME from AM_AGENT_T " + DB.GetWhereFromParam(objParam);
            DataTable dt = DB.ExecuteQuery(sql.ToString(), objParam, command);
            if (dt.Rows.Count > 0)
                return dt.Rows[0][0].ToString();
            else
                return null;
        }

    }
}
