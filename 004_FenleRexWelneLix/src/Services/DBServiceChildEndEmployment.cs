/*
 * Enforces end-of-employment rules around a record's insert or update, using hooks the base class
 * calls around the write. Before the write, CheckUserExist rejects a second ending for the same
 * organisation and employee, and ValidateDates rejects a notify date later than the last date;
 * either one throws CustomException and stops the save. After the write, UpdateEmployeeOnLastDate
 * deactivates the employee and closes their assignments, but only when the last date is already
 * past. Every statement reuses the caller's OracleCommand, so it runs on that command's connection
 * and transaction.
 */
using System.Collections.Generic;
using System.Data;
using FenleRex.DordaTia.Models;
using FenleRex.WelneLix.Services.CyveNo;
using System;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Services;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildEndEmployment : DBService
    {
        /// <summary>
        /// The check runs only when both dates are present; if either is empty, it is skipped. Both
        /// values are parsed day-first, and only a notify date strictly later than the last date
        /// throws, so equal dates pass.
        /// </summary>
        public void ValidateDates(SaveDataModel record, OracleCommand command)
        {
            string NotifyDate = GetColumnValue(record, "NotifyDate");
            string LastDate = GetColumnValue(record, "LastDate");
            if(!string.IsNullOrEmpty(NotifyDate) && !string.IsNullOrEmpty(LastDate))
            {
                DateTime dtNotifyDate = NotifyDate.ToDateTime("dd/MM/yyyy").Value;
                DateTime dtLastDate = LastDate.ToDateTime("dd/MM/yyyy").Value;
                if(dtNotifyDate>dtLastDate)
                {
                    throw new CustomException($"Notify Date cannot be greater than Last Date");
                }
            }
        }

        /// <summary>
        /// On insert, EndEmploymentID is empty, so any existing row for this organisation and
        /// employee blocks the save. On update, the record's own ID is excluded, so re-saving an
        /// existing ending does not collide with itself.
        /// </summary>
        public void CheckUserExist(SaveDataModel record, OracleCommand command)
        {

            string ORG_ID = GetColumnValue(record, "ORG_ID");
            string EmployeeID = GetColumnValue(record, "EmployeeID");
            string ENDEMPLOYMENTID = GetColumnValue(record, "EndEmploymentID");

            string SQL = "select COUNT(*) from EndEmployment where ORG_ID=:ORG_ID AND EMPLOYEEID=:EMPLOYEEID";
            List<OracleParameter> parameters = new List<OracleParameter>
                {
                    new OracleParameter("ORG_ID", ORG_ID),
                    new OracleParameter("EMPLOYEEID", EmployeeID)
                };
            if(!string.IsNullOrEmpty(ENDEMPLOYMENTID))
            {
                SQL += " AND ENDEMPLOYMENTID!=:ENDEMPLOYMENTID";
                parameters.Add(new OracleParameter("ENDEMPLOYMENTID", ENDEMPLOYMENTID));
            }

            // The count comes back as a single cell; any value above zero means another ending
            // already exists.
            if (Convert.ToInt32(DB.ExecuteQuery(SQL, parameters.ToArray(), command).Rows[0][0].ToString())>0)
            {
                throw new CustomException("Employement already ended for this user");
            }
        }

        /// <summary>
        /// The duplicate check runs before the date check, so a record that fails both reports the
        /// duplicate.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckUserExist(record, command);
            ValidateDates(record, command);
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            CheckUserExist(record, command);
            ValidateDates(record, command);
        }


        /// <summary>
        /// The update uses the same path as a save, so moving the last date into the past on an
        /// edit also deactivates the employee.
        /// </summary>
        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            UpdateEmployeeOnLastDate(record, command);
        }

        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            UpdateEmployeeOnLastDate(record, command);
        }

        /// <summary>
        /// The parsed last date carries no time of day, so a last date of today compares as earlier
        /// than now and triggers the update. A future date, or an empty one, leaves the employee
        /// and assignments untouched.
        /// </summary>
        public void UpdateEmployeeOnLastDate(SaveDataModel record, OracleCommand command)
        {
            string LastDate = GetColumnValue(record, "LastDate");

            if (!string.IsNullOrEmpty(LastDate))
            {
                DateTime dtLastDate = LastDate.ToDateTime("dd/MM/yyyy").Value;
                DateTime dtNow = DateTime.Now;
                int Result = DateTime.Compare(dtLastDate, dtNow);

                if(Result<0)
                {
                    // The status value and ACTIVE=0 are written for the one employee in this
                    // organisation; the assignments are closed right after, on the same command.
                    string SQL = "update employee set EmployeeStatus='6066',ACTIVE=0 where EMployeeID=:EMPLOYEEID and ORG_ID=:ORG_ID";
                    ExecuteParameterizedDML(SQL, command,
                        new OracleParameter("EMPLOYEEID", GetColumnValue(record, "EmployeeID")),
                        new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")));

                    UpdateAssignmentStatus(record, command);
                }
            }
        }

        /// <summary>
        /// Sets DATETO to the last date on every assignment of this employee in the organisation,
        /// not only open ones. The string is converted with to_date in the shared day-month-year
        /// format. The row is stamped with the current user and the database's sysdate.
        /// </summary>
        public void UpdateAssignmentStatus(SaveDataModel record, OracleCommand command)
        {
            string LastDate = GetColumnValue(record, "LastDate");

            string SQL = $"update Assignments set DATETO=to_date(:DATETO,'{DateFormats.DD_MM_YYYY}')," +
                $"LAST_UPDATED_BY=:LAST_UPDATED_BY,LAST_UPDATE_DATE={FenleRex.DordaTia.Utils.DBSyntax.GetSysdateSyntax()}" +
                $"  WHERE ORG_ID=:ORG_ID AND EMPLOYEEID=:EMPLOYEEID";
            ExecuteParameterizedDML(SQL, command,
                new OracleParameter("DATETO", LastDate),
                new OracleParameter("LAST_UPDATED_BY", BelvaVia.Utils.UserGlobals.GetUserName()),
                new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")),
                new OracleParameter("EMPLOYEEID", GetColumnValue(record, "EmployeeID")));
        }

        /// <summary>
        /// Overwrites the shared command's text and parameters. The finally block clears the
        /// parameters again so that the caller's next use of the command starts empty, even when
        /// ExecuteNonQuery throws.
        /// </summary>
        private void ExecuteParameterizedDML(string sql, OracleCommand command, params OracleParameter[] parameters)
        {
            command.CommandType = CommandType.Text;
            command.CommandText = sql;
            command.Parameters.Clear();
            command.Parameters.AddRange(parameters);
            try
            {
                command.ExecuteNonQuery();
            }
            finally
            {
                command.Parameters.Clear();
            }
        }
    }
}
