/*
 * Reads employee names, official e-mail addresses and e-mail template rows from Oracle through the
 * shared DB helper, always with bound parameters. The e-mail and template look-ups take the
 * caller's OracleCommand so they can run inside that caller's transaction, while the name look-up
 * runs on its own.
 */
using System.Data;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    /// <summary>Employee and e-mail template look-ups that the leave, notification and LMS services share.</summary>
    public class CommonService
    {
        public string GetEmployeeNameByEmpId(string orgId, string employeeId)
        {
            // First and last name are joined in SQL with one space between them, and Oracle treats
            // a null part as empty in the concatenation.
            string query = "select e.FIRSTNAME||' '||e.LASTNAME EMPLOYEE_NAME from employee e where e.ORG_ID=:ORG_ID and e.EMPLOYEEID=:EMPLOYEEID";
            DataTable dt = DB.ExecuteQuery(query, new OracleParameter("ORG_ID", orgId), new OracleParameter("EMPLOYEEID", employeeId));
            // If no employee matches, the result is an empty string, not null. If several rows
            // match, only the first is used.
            return dt.Rows.Count == 0 ? string.Empty : dt.Rows[0][0].ToString();
        }

        public string GetEmployeeOfficialEmailByEmployeeId(int orgId, int employeeId, OracleCommand command)
        {
            string query = "select e.OFFICIALEMAIL from employee e where e.ORG_ID=:ORG_ID and e.EMPLOYEEID=:EMPLOYEEID";
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", orgId), new OracleParameter("EMPLOYEEID", employeeId) };
            DataTable dt = DB.ExecuteQuery(query, parameters, command);
            return dt.Rows.Count == 0 ? string.Empty : dt.Rows[0][0].ToString();
        }

        public DataTable GetEmailTemplate(int templateId, OracleCommand command)
        {
            string query = "select TEMPLATE_ID,TEMPLATE_NAME,TEMPLATE_SUBJECT,TEMPLATE_BODY from EMAIL_TEMPLATES_T where TEMPLATE_ID=:TEMPLATE_ID";
            OracleParameter[] parameters = { new OracleParameter("TEMPLATE_ID", templateId) };
            // The raw rows are returned, so an unknown template id gives an empty table that
            // callers must check.
            return DB.ExecuteQuery(query, parameters, command);
        }
    }
}
