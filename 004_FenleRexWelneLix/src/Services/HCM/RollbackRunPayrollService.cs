/*
 * Rolls back a payroll run and lists open periods. RollbackRunPayroll first writes a row to
 * RunPayrollHistory and then calls HCM.RollBackMonthlyPayroll with the current user's id from
 * GetLoginUserId. GetOpenPayrolls returns the calendar, period and element set ids for open
 * periods.
 */
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using System;
using System.Data;
using System.Text;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.HCM
{
    public class RollbackRunPayrollService
    {
        /// <summary>
        /// Looks up the USERID for the current user name. If no user matches, Rows[0] throws
        /// instead of returning a default.
        /// </summary>
        public int GetLoginUserId()
        {
            string userName = UserGlobals.GetUserName();
            string query = "select USERID from SM_USERS_T where USERNAME='" + (userName ?? "").Replace("'", "''") + "'";
            return Convert.ToInt32(DB.ExecuteQuery(query).Rows[0][0].ToString());
        }

        public bool RollbackRunPayroll(int OrgId, int PayrollCalanderID, int PayTimePeriodID, int elementID)
        {
            string sysdateSyntax = DBSyntax.GetSysdateSyntax();
            // The next history id is the organization's highest RUNPAYROLLHISTORYID plus one, so
            // the first entry gets 1 and the entry after 7 gets 8.
            string query = "select " + DBSyntax.NVL + "(max(RUNPAYROLLHISTORYID),0)+1 from RunPayrollHistory where ORG_ID= " + OrgId.ToString();
            string str1 = DB.ExecuteQuery(query).Rows[0][0].ToString();
            // The history row takes the database's current time for start, end and creation, and
            // stores the user name, not the id, as Created_by.
            query = " insert into RunPayrollHistory (ORG_ID,RUNPAYROLLHISTORYID,PayrollCalanderID, PayTimePeriodID, RunActivity, start_date, end_date, Created_by, creation_date)";
            query = query + "values (" + OrgId.ToString() + ",";
            query = query + " '" + str1 + "'";
            query = query + " ,'" + PayrollCalanderID.ToString() + "'";
            query = query + " ,'" + PayTimePeriodID.ToString() + "'";
            query += " ,'Payroll Rollback'";
            query = query + " ," + sysdateSyntax;
            query = query + " ," + sysdateSyntax;
            query = query + " , '" + (UserGlobals.GetUserName() ?? "").Replace("'", "''") + "' ";
            query = query + " ," + sysdateSyntax;
            query += ") ";
            DB.ExecuteDML(query);
            OracleParameter[] parameters = new OracleParameter[4]
            {
        new OracleParameter("@PayRollCalanderID", PayrollCalanderID),
        new OracleParameter("@PayPeriodsDatesID", PayTimePeriodID),
        new OracleParameter("@RollBackBy", GetLoginUserId()),
        new OracleParameter("@p_ORG_ID", OrgId)
            };
            // The method has no false result: once the procedure call returns, it reports true.
            DB.ExecuteSP("HCM.RollBackMonthlyPayroll", parameters, "insert");
            return true;
        }

        public DataTable GetOpenPayrolls(CommonParamsDataModel model)
        {
            // Lists periods with Status 'Open' and PayrollRunStatus 1 for the model's
            // organization, each joined to its payroll calendar and to the period's element set.
            StringBuilder stringBuilder1 = new StringBuilder("Select a.PayRollCalanderID, a.Name, b.PayPeriodsDatesID, b.PeriodName, b.PeriodNumber,c.ElementSetID, c.ElementSetName, b.PayrollRunStatus, b.Status ");
            stringBuilder1.Append(" from PayRollCalander a, PayTimePeriodsDates b, ElementSetHeader c ");
            stringBuilder1.Append(" where a.ORG_ID=b.ORG_ID and b.ORG_ID=c.ORG_ID and a.PayRollCalanderID = b.PayRollCalanderID and b.ElementSetID = c.ElementSetID and b.PayrollRunStatus=1 and b.Status='Open' and a.ORG_ID='" + model.OrgId.ToString() + "'");
            return DB.ExecuteQuery(stringBuilder1.ToString());
        }
    }
}
