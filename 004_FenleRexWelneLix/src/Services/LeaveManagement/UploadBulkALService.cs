/*
 * Handles accumulated leave stored as approved requests of absence type 1: one query totals it per
 * employee, and UploadExcel inserts one such request for each filled row of an uploaded table
 * inside a single transaction. All inserts run on the command handed to the transaction body,
 * after the table lock and the read of the maximum id.
 */
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;

namespace FenleRex.WelneLix.Services.LeaveManagement
{
    public class UploadBulkALService
    {
        /// <summary>
        /// Sums ACCUMULATED_LEAVE over approved type 1 requests of OrgId, one row per employee; the
        /// inner join drops requests that have no employee row.
        /// </summary>
        public DataTable GetEmployeesAccumulatedLeaves(string OrgId)
        {
            StringBuilder sqlSB = new StringBuilder("SELECT A.EMPLOYEE_ID,E.EMPLOYEENUMBER||' '||E.FIRSTNAME||' '||E.MIDDLENAME||''||E.LASTNAME AS EMPLOYEENAME,SUM(ACCUMULATED_LEAVE) ACCUMULATED_LEAVE");
            sqlSB.Append(" FROM LEAVE_REQUEST_T A INNER JOIN EMPLOYEE E ON (A.ORG_ID=E.ORG_ID AND A.EMPLOYEE_ID=E.EMPLOYEEID)");
            sqlSB.Append(" WHERE A.ORG_ID=:ORG_ID AND A.ABS_TYPE=1 AND A.APROVAL_STATUS='APRV' GROUP BY(E.FIRSTNAME,E.MIDDLENAME,E.LASTNAME,A.EMPLOYEE_ID,E.EMPLOYEENUMBER)");
            var parameters = new OracleParameter[]
               {
                    new OracleParameter("ORG_ID", OrgId)
               };
            return DB.ExecuteQuery(sqlSB.ToString(), parameters);

        }
        /// <summary>
        /// dt must have columns named "Employee Id" and "Accumulated Leave"; if either column is
        /// missing, the row indexer throws.
        /// </summary>
        public void UploadExcel(int OrgId, DataTable dt)
        {
            TransactionHandler tran = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {
                // New ids continue from the current maximum for the organisation, starting at 1
                // when none exist. The maximum is read once, so ids are assigned in memory for the
                // whole batch.
                // The table lock is held until the transaction ends, so concurrent writers wait
                // before reading the maximum.
                DB.ExecuteDML("LOCK TABLE LEAVE_REQUEST_T IN EXCLUSIVE MODE", new OracleParameter[0], command);
                StringBuilder sqlSB = new StringBuilder("SELECT NVL(MAX(LEAV_REQ_ID),0) FROM LEAVE_REQUEST_T WHERE ORG_ID=:ORG_ID");
                var parameters = new OracleParameter[]
                {
                    new OracleParameter("ORG_ID", OrgId)
                };
                int LeaveId = Convert.ToInt32(DB.ExecuteQuery(sqlSB.ToString(), parameters, command).Rows[0][0].ToString());

                foreach (DataRow row in dt.Rows)
                {
                    // Rows with a blank amount are skipped and use up no id: with a maximum of 40
                    // and three rows where the second is blank, the inserts get 41 and 42.
                    if (!string.IsNullOrEmpty(row["Accumulated Leave"].ToString()))
                    {
                        // CREATED_BY reads HttpContext.Current, so this needs a live web request;
                        // outside one, Current is null and the access throws.
                        parameters = new OracleParameter[]
                        {
                    new OracleParameter("ORG_ID", OrgId),
                    new OracleParameter("LEAV_REQ_ID", ++LeaveId),
                    new OracleParameter("EMPLOYEE_ID", row["Employee Id"].ToString()),
                    new OracleParameter("ACCUMULATED_LEAVE", row["Accumulated Leave"].ToString()),
                    new OracleParameter("ABS_TYPE", "1"),
                    new OracleParameter("APROVAL_STATUS", "APRV"),
                    new OracleParameter("CREATED_BY", HttpContext.Current.User.Identity.Name),
                    new OracleParameter("CREATION_DATE", DateTime.Now),
                        };
                        DB.ExecuteDML(DB.GetInsertQueryFromParam("LEAVE_REQUEST_T", parameters), parameters, command);
                    }
                }
            };
            // Nothing is read or written until this call runs the body through the handler.
            tran.ExecuteTransaction(transactionBody);
        }
    }
}
