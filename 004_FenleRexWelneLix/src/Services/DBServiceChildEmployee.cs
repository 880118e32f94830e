/*
 * Guards employee numbers and refreshes the employee calendar. Before save and update,
 * ValidateEmployeeNumber refuses a number already held by another employee in the same org. After
 * the save has been committed, a stored procedure runs for this employee and the current calendar
 * year.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using System;
using System.Linq;
using System.Web;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using Newtonsoft.Json;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildEmployee : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ValidateEmployeeNumber(record, command);
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            ValidateEmployeeNumber(record, command);
        }
        public void ValidateEmployeeNumber(SaveDataModel record, OracleCommand command)
        {
            int ORG_ID = Convert.ToInt32(GetColumnValue(record, "ORG_ID"));
            // Convert.ToInt32 gives 0 for a null string and throws on empty or non-numeric text.
            int EmployeeID = Convert.ToInt32(GetColumnValue(record, "EmployeeID"));
            string employeeNumber = GetColumnValue(record, "EmployeeNumber");

            // The EMPLOYEEID != condition excludes the record itself, so re-saving an employee
            // with its own number passes.
            String q = "select COUNT(*) from employee where ORG_ID=:ORG_ID AND EMPLOYEEID!=:EMPLOYEE_ID AND EMPLOYEENUMBER=:EMPLOYEE_NUMBER";
            OracleParameter[] p = new OracleParameter[] {
                                                        new OracleParameter("ORG_ID", ORG_ID),
                                                        new OracleParameter("EMPLOYEE_ID", EmployeeID),
                                                        new OracleParameter("EMPLOYEE_NUMBER", employeeNumber)
                                                        };
            int count = Convert.ToInt32(DB.ExecuteQuery(q, p, command).Rows[0][0].ToString());
            if (count > 0)
                throw new CustomException("Employee number '" + employeeNumber + "' already exist");

        }
        public override void AfterSaveAndCommit(SaveDataModel record)
        {
            int ORG_ID = Convert.ToInt32(GetColumnValue(record, "ORG_ID"));
            int EmployeeID = Convert.ToInt32(GetColumnValue(record, "EmployeeID"));

            // Takes the server's local current year and sends it to the procedure as a string.
            String currentYear = DateTime.Now.Year.ToString();

            OracleParameter[] parameters = { new OracleParameter("@P_ORG_ID", ORG_ID),
                new OracleParameter("@P_EMPLOYEE_ID", EmployeeID),
            new OracleParameter("@P_CAL_YEAR", currentYear)};
            // No command is passed, so the procedure does not share the saving command; it runs
            // only after the commit.
            DB.ExecuteSP("HCM.UPDATE_EMP_CALENDAR_T", parameters);
        }
    }
}
