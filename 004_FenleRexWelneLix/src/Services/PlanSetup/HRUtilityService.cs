/*
 * Writes the objective-workflow rows for a performance plan using an OracleCommand the caller
 * supplies, so these methods run inside the caller's transaction;
 * HRReviewService.UpdateObjectiveStatus calls UpdateObjectiveHistory and then
 * UpdateObjectiveStatus on one command. UpdateObjectiveHistory appends a numbered history row,
 * UpdateObjectiveStatus sets the submission status on the employee's plan objectives, and
 * UpdateManagerStatus inserts or updates the manager-review row. Its SqlNumber accepts exactly one
 * number, unlike the list-accepting version in HRReviewService.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.PerformancePlanManagerDashboard;

namespace FenleRex.WelneLix.Services.PlanSetup
{
    public class HRUtilityService
    {
        /// <summary>
        /// The SQL expression for the current date, appended unquoted in UpdateObjectiveStatus so
        /// the database supplies the timestamp.
        /// </summary>
        private string DateNow = DBSyntax.GetSysdateSyntax();
        public void UpdateObjectiveHistory(PerformancePlanManagerDashboardModel model,string ROLE, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            
            // Reads the largest CODE across all statuses and roles for this employee and plan; NVL
            // turns "no rows" into 0.
            StringBuilder insertQuery = new StringBuilder(" SELECT "+DBSyntax.NVL+"(MAX(CODE),0) FROM HR_EMPLOYEE_PLAN_OBJ_HISTORY_T WHERE ORG_ID=")
               .Append(SqlNumber(model.ORG_ID))
               .Append(" AND EMPLOYEEID=")
               .Append(SqlNumber(model.USER_ID))
               .Append(" AND EMPLOYEE_PLAN_ID=")
               .Append(SqlNumber(model.PLAN_ID));

            int code = Convert.ToInt32(DB.ExecuteQuery(insertQuery.ToString(), command).Rows[0][0].ToString());
            // The next code is one past the current maximum: a maximum of 3 gives 4, and the first
            // history entry gets 1.
            code++;


            // Every value, the numeric code included, is written inside single quotes. When
            // RETURN_REASON is null, Append adds nothing, which leaves an empty '' literal.
            insertQuery = new StringBuilder(" insert into HR_EMPLOYEE_PLAN_OBJ_HISTORY_T(ORG_ID,EMPLOYEEID,EMPLOYEE_PLAN_ID,CODE,STATUS,RETURN_REASON,USER_ROLE,CREATED_BY,CREATION_DATE) VALUES( ")
                .Append("'").Append(SqlText(model.ORG_ID)).Append("',")
                .Append("'").Append(SqlText(model.USER_ID)).Append("',")
                .Append("'").Append(SqlText(model.PLAN_ID)).Append("',")
                .Append("'").Append(code).Append("',")
                .Append("'").Append(SqlText(model.OBJECTIVE_STATUS)).Append("',")
                .Append("'").Append(model.RETURN_REASON?.Replace("'", "''")).Append("',")
                .Append("'" + SqlText(ROLE) + "',")
                .Append("'" + SqlText(UserGlobals.GetUserName())).Append("',")
                .Append("").Append(DBSyntax.GetSysdateSyntax()).Append(")");
            int result = DB.ExecuteDML(insertQuery.ToString(), command);
        }

        /// <summary>
        /// Sets SUBMISSION_STATUS on every objective row of this employee's plan; the WHERE clause
        /// does not filter on an objective ID.
        /// </summary>
        public void UpdateObjectiveStatus(PerformancePlanManagerDashboardModel model,Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            StringBuilder insertQuery = new StringBuilder("");
            insertQuery = new StringBuilder("update HR_EMPLOYEE_PLAN_OBJECTIVES_T set ");
            insertQuery.Append(" SUBMISSION_STATUS='").Append(SqlText(model.OBJECTIVE_STATUS)).Append("' ");
            // The reason is written only when it is non-empty, so a blank RETURN_REASON leaves any
            // stored reason unchanged.
            if(!string.IsNullOrEmpty(model.RETURN_REASON))
                insertQuery.Append(", RETURN_REASON='").Append(model.RETURN_REASON.Replace("'", "''")).Append("'");
            insertQuery.Append(", LAST_UPDATED_BY='" + SqlText(UserGlobals.GetUserName())).Append("'");
            insertQuery.Append(", LAST_UPDATE_DATE=").Append(DateNow);

            insertQuery.Append(" where ORG_ID=").Append(SqlNumber(model.ORG_ID)).Append("");
            insertQuery.Append(" and EMPLOYEE_PLAN_ID=").Append(SqlNumber(model.PLAN_ID)).Append("");
            insertQuery.Append(" and USER_ID=").Append(SqlNumber(model.USER_ID)).Append("");
            int insertRes = DB.ExecuteDML(insertQuery.ToString(), command);
        }
        /// <summary>
        /// Creates the manager-review row on first use and only updates its status after that.
        /// </summary>
        public void UpdateManagerStatus(PerformancePlanManagerDashboardModel model, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            StringBuilder insertQuery = new StringBuilder(" SELECT " + DBSyntax.NVL + "(MAX(CODE),0) FROM HR_OBJ_MANAGER_REVIEW_T WHERE ORG_ID=")
               .Append(SqlNumber(model.ORG_ID))
               .Append(" AND USER_ID=")
               .Append(SqlNumber(model.USER_ID))
               .Append(" AND EMPLOYEE_PLAN_ID=")
               .Append(SqlNumber(model.PLAN_ID));

            int code = Convert.ToInt32(DB.ExecuteQuery(insertQuery.ToString(), command).Rows[0][0].ToString());
            // A maximum CODE of 0 means no review row exists yet, so the method inserts one with
            // CODE 1 and the MANAGER_ID. Any other value takes the update branch.
            if(code == 0)
            {
                code++;
                insertQuery = new StringBuilder("INSERT INTO HR_OBJ_MANAGER_REVIEW_T(ORG_ID,USER_ID,EMPLOYEE_PLAN_ID,MANAGER_ID,CODE,STATUS,RETURN_REASON,CREATED_BY,CREATION_DATE) VALUES(");
                insertQuery.Append("'").Append(SqlText(model.ORG_ID)).Append("'");
                insertQuery.Append(",'").Append(SqlText(model.USER_ID)).Append("'");
                insertQuery.Append(",'").Append(SqlText(model.PLAN_ID)).Append("'");
                insertQuery.Append(",'").Append(SqlText(model.MANAGER_ID)).Append("'");
                insertQuery.Append(",'").Append(code).Append("'");
                insertQuery.Append(",'").Append(SqlText(model.OBJECTIVE_STATUS)).Append("'");
                insertQuery.Append(",'").Append(model.RETURN_REASON?.Replace("'", "''")).Append("'");
                insertQuery.Append(",'" + SqlText(UserGlobals.GetUserName())).Append("'");
                insertQuery.Append(",").Append(DBSyntax.GetSysdateSyntax()).Append(")");
            }
            else
            {
                // The update changes only STATUS and the audit columns. MANAGER_ID and
                // RETURN_REASON keep the values from the first insert.
                insertQuery = new StringBuilder("update HR_OBJ_MANAGER_REVIEW_T set STATUS='").Append(SqlText(model.OBJECTIVE_STATUS)).Append("'");
                insertQuery.Append(" ,LAST_UPDATED_BY ='" + SqlText(UserGlobals.GetUserName())).Append("'");
                insertQuery.Append(" ,LAST_UPDATE_DATE =").Append(DBSyntax.GetSysdateSyntax());
                insertQuery.Append(" WHERE ORG_ID=").Append(SqlNumber(model.ORG_ID)).Append(" AND USER_ID=").Append(SqlNumber(model.USER_ID)).Append(" AND EMPLOYEE_PLAN_ID=").Append(SqlNumber(model.PLAN_ID));
            }
            

            int insertRes = DB.ExecuteDML(insertQuery.ToString(), command);
        }

        private static string SqlText(object value)
        {
            return Convert.ToString(value)?.Replace("'", "''");
        }

        /// <summary>
        /// Accepts a single decimal with optional surrounding whitespace, a sign and a decimal
        /// point under the invariant culture. It returns the text unchanged and throws
        /// ArgumentException otherwise, including for null or empty input.
        /// </summary>
        private static string SqlNumber(object value)
        {
            string text = Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
            decimal number;
            if (!decimal.TryParse(text, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
                throw new ArgumentException("Expected a numeric value.");
            return text;
        }
    }
}
