/*
 * Reads and writes employee, assignment and salary records for the on-boarding screens. Each
 * method builds SQL text and runs it through DB, and every date comes back as a dd/mm/yyyy string.
 * Salary rows form a chain for each employee in which only the newest row has a null ToDate.
 * SaveSalary closes the open row, inserts the new one and adds a component row under it.
 * DeleteSalary removes a row and its components through one transaction body, then reopens the
 * newest remaining row. GetLoginUser supplies the name written into CREATED_BY.
 */
using System;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.OnBoarding;



namespace FenleRex.WelneLix.Services.OnBoarding
{
    public class EmployeeSetupService
    {
        /// <summary>
        /// Returns the name from UserGlobals; SaveSalary stamps it into both inserted rows.
        /// </summary>
        public string GetLoginUser()
        {
            return UserGlobals.GetUserName();

        }
        /// <summary>
        /// Outer joins keep every employee, even one with no assignment, and those columns come
        /// back as DBNull. An employee with several assignments appears once per assignment row.
        /// </summary>
        public DataTable GetData()
        {
            StringBuilder sb = new StringBuilder("select ");
            sb.Append(" a.Title, a.FirstName, a.MiddleName, a.LastName, a.Gender, a.PersonType, a.NationalIdentifier ");
            sb.Append("  , a.EmployeeNumber, a.OldEmployeeNumber ");
            sb.Append(" , a.EmployeeStatus, a.ProfilePic ");
            sb.Append("  , a.BirthCity, a.MaritalStatus, a.BirthCountry, a.Nationality, a.Religion, a.BloodGroup ");
            sb.Append(" , a.FatherName, a.MotherName, a.CurrentAddress, a.PermanentAddress, a.EOBI, a.MedicalID, a.InsuranceID, a.Email ");
            sb.Append(" , a.OfficialAddress, a.OfficialEmail, a.Extension, a.LandLine, a.PersonalCellNo, a.OfficialCellNo ");
            sb.Append(" , a.FBID, a.SkypeID, a.WhatsApp, a.SupervisorNo, a.Active, a.EmployeeID, ");
            sb.Append("  c.OrganizationName,e.PositionName ");
            sb.Append(" , b.SupervisorNo,f.Name GradeName, d.Name LocationName, g.Name PayrollName ");
            // Each date column is turned into day/month/year text by DBSyntax.GetDateAsString, and
            // the alias keeps the column's own name, so callers read these columns as strings and
            // not as dates.
            sb.Append(" ," + DBSyntax.GetDateAsString("a.CNICExpiry", "dd/mm/yyyy") + " CNICExpiry");
            sb.Append(" ," + DBSyntax.GetDateAsString("a.ProbationEndDate", "dd/mm/yyyy") + " ProbationEndDate");
            sb.Append(" ," + DBSyntax.GetDateAsString("a.ConfirmationDate", "dd/mm/yyyy") + " ConfirmationDate ");
            sb.Append(" ," + DBSyntax.GetDateAsString("a.BirthDate", "dd/mm/yyyy") + " BirthDate");
            sb.Append(" ," + DBSyntax.GetDateAsString("a.DateOfJoining", "dd/mm/yyyy") + " DateOfJoining");
            sb.Append(" ," + DBSyntax.GetDateAsString("a.EndDate", "dd/mm/yyyy") + " EndDate");
            sb.Append(" , FirstName+' '+LastName EmployeeName");
            sb.Append("  from Employee a ");
            sb.Append("  left outer join Assignments b on (a.EmployeeID = b.EmployeeID) ");
            sb.Append("	left outer join Locations d on (b.LocationID = d.ID) ");
            // The organization is matched through the location row (d.ID), so when no location is
            // found the organization name is null as well.
            sb.Append("  left outer join Organizations c on (d.ID = c.LocationID and b.OrganizationID = c.OrganizationID) ");
            sb.Append("  left outer join Position e on (b.LocationID = e.LocationID and b.OrganizationID = e.OrganizationID and b.PositionID = e.PositionID) ");
            sb.Append("  left outer join Grades f on (b.GradeID = f.GradeID) ");
            sb.Append("  left outer join PayRollCalander g on (b.PayRollCalanderID = g.PayRollCalanderID)");

            return DB.ExecuteQuery(sb.ToString());
        }
        /// <summary>
        /// The where-clause joins are inner joins, so an assignment that lacks a matching
        /// organization, location, position, grade or payroll calendar row is left out of the
        /// result.
        /// </summary>
        public DataTable GetAssignmentData(int EmployeeID)
        {
            StringBuilder sb = new StringBuilder("select ");
            sb.Append("  b.AssignmentID, a.EmployeeID, a.FirstName+' '+a.LastName EmployeeName, b.OrganizationID, b.LocationID, b.PositionID, b.PositionTitle, b.GradeID, b.SupervisorNo, b.SupervisorName, b.Status ");
            sb.Append(" , b.EmployeeFunction, b.PayRollCalanderID ");
            sb.Append(" , c.OrganizationName, d.Name LocationName, e.PositionName, f.Name GradeName, g.Name PayrollName ");
            sb.Append(" ," + DBSyntax.GetDateAsString("b.DateFrom", "dd/mm/yyyy") + " DateFrom");
            sb.Append(" ," + DBSyntax.GetDateAsString("b.DateTo", "dd/mm/yyyy") + " DateTo");
            sb.Append(" from Employee a,Assignments b,Organizations c,Locations d,Position e,Grades f,PayRollCalander g ");
            sb.Append("  where a.EmployeeID = b.EmployeeID ");
            sb.Append("  and b.OrganizationID = c.OrganizationID ");
            sb.Append("  and b.LocationID = d.ID ");
            sb.Append("  and b.PositionID = e.PositionID and b.LocationID = e.LocationID and b.OrganizationID = e.OrganizationID ");
            sb.Append("  and b.GradeID = f.GradeID ");
            sb.Append("  and b.PayRollCalanderID = g.PayRollCalanderID ");
            // An EmployeeID of 0 adds no filter and returns the assignments of all employees; any
            // other value limits the rows to that employee.
            if (EmployeeID != 0)
            {
                sb.Append(" and a.EmployeeID='" + EmployeeID.ToString() + "' ");
            }
            return DB.ExecuteQuery(sb.ToString());
        }
        /// <summary>
        /// Built the same way as GetAssignmentData, with the same 0 meaning all employees, but it
        /// reads AssignmentHistory and has no SupervisorName column.
        /// </summary>
        public DataTable GetAssignmentHistoryData(int EmployeeID)
        {
            StringBuilder sb = new StringBuilder("select ");
            sb.Append("  b.AssignmentID, a.EmployeeID, a.FirstName+' '+a.LastName EmployeeName, b.OrganizationID, b.LocationID, b.PositionID, b.PositionTitle, b.GradeID, b.SupervisorNo, b.Status ");
            sb.Append(" , b.EmployeeFunction, b.PayRollCalanderID ");
            sb.Append(" , c.OrganizationName, d.Name LocationName, e.PositionName, f.Name GradeName, g.Name PayrollName ");
            sb.Append(", " + DBSyntax.GetDateAsString("b.DateFrom", "dd/mm/yyyy") + " DateFrom ");
            sb.Append(" ," + DBSyntax.GetDateAsString("b.DateTo", "dd/mm/yyyy") + " DateTo ");

            sb.Append(" from Employee a,AssignmentHistory b,Organizations c,Locations d,Position e,Grades f,PayRollCalander g ");
            sb.Append("  where a.EmployeeID = b.EmployeeID ");
            sb.Append("  and b.OrganizationID = c.OrganizationID ");
            sb.Append("  and b.LocationID = d.ID ");
            sb.Append("  and b.PositionID = e.PositionID and b.LocationID = e.LocationID and b.OrganizationID = e.OrganizationID ");
            sb.Append("  and b.GradeID = f.GradeID ");
            sb.Append("  and b.PayRollCalanderID = g.PayRollCalanderID");
            if (EmployeeID != 0)
            {
                sb.Append(" and a.EmployeeID='" + EmployeeID.ToString() + "' ");
            }
            return DB.ExecuteQuery(sb.ToString());
        }
        /// <summary>
        /// Rows come newest first by SalaryID. There is no zero shortcut here, so 0 only matches
        /// rows whose EmployeeID is 0.
        /// </summary>
        public DataTable GetSalaryData(int EmployeeID)
        {
            StringBuilder sb = new StringBuilder(" select SalaryID, EmployeeID, Salary, ChangeAmount, ChangePercentage, SalaryStatus, Active  ");
            sb.Append(" ," + DBSyntax.GetDateAsString("FromDate", "dd/mm/yyyy") + " FromDate");
            sb.Append(" ," + DBSyntax.GetDateAsString("ToDate", "dd/mm/yyyy") + " ToDate");

            sb.Append(" from per_pay_salary where EmployeeID='" + EmployeeID.ToString() + "' ");
            sb.Append(" order by SalaryID desc ");
            return DB.ExecuteQuery(sb.ToString());
        }
        /// <summary>
        /// Every statement runs on the single command handed to the body, so all of them fall under
        /// whatever ExecuteTransaction opens around it.
        /// </summary>
        public void DeleteSalary(EmployeeSalaryModel model)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody body = (command) =>
            {
                // Component rows are removed first because they point to the salary through
                // SalaryID.
                string sql = "delete from per_pay_salary_components where SalaryID=" + model.SalaryID.ToString();
                DB.ExecuteDML(sql, command);
                sql = "delete from per_pay_salary where EmployeeID='" + model.EmployeeID.ToString() + "' and SalaryID=" + model.SalaryID.ToString();
                DB.ExecuteDML(sql, command);
                // The highest remaining SalaryID is treated as the current salary, and its ToDate
                // is cleared. For example, with rows 10, 11 and 12, deleting 12 reopens row 11.
                sql = " select max(SalaryID) from per_pay_salary where EmployeeID='" + model.EmployeeID.ToString() + "' ";
                DataTable dt = DB.ExecuteQuery(sql, command);
                if (dt.Rows.Count > 0)
                {
                    sql = " update per_pay_salary set ToDate=null where EmployeeID='" + model.EmployeeID.ToString() + "' and SalaryID='" + dt.Rows[0][0].ToString() + "' ";
                    DB.ExecuteDML(sql, command);
                }
            };
            handler.ExecuteTransaction(body);
        }
        /// <summary>
        /// The steps run in order: close the open row, insert the new salary, read back its ID,
        /// then insert the component row that points to it.
        /// </summary>
        public void SaveSalary(EmployeeSalaryModel model)
        {
            string sysdate = "getDate()";
            DateTime FromDate = model.FromDate.ToDateTime("dd/MM/yyyy").Value;
            // The previous row ends one day before the new FromDate. A new salary starting on the
            // first of a month therefore closes the old one on the last day of the month before.
            FromDate = FromDate.AddDays(-1);
            // Only rows with a null ToDate are closed. This must run before the insert, or the new
            // row, whose ToDate is also null, would be closed at once.
            string sql = " update per_pay_salary set ToDate=" + DBSyntax.GetStringAsDate(FromDate.ToString("dd/MM/yyyy").ToLower(), "dd/mm/yyyy") + " where EmployeeID='" + model.EmployeeID.ToString() + "' and ToDate is null ";
            DB.ExecuteDML(sql);

            sql = " insert into per_pay_salary  ";
            sql += " (EmployeeID ";
            sql += " , FromDate ";
            sql += " , Salary ";
            sql += " , ChangeAmount ";
            sql += " , ChangePercentage ";
            sql += " , SalaryStatus ";

            sql += " , CREATED_BY ";
            sql += " , CREATION_DATE ";
            sql += " ) values (";

            sql += " '" + model.EmployeeID.ToString() + "'";
            sql += " ," + DBSyntax.GetStringAsDate(model.FromDate, "dd/mm/yyyy") + " ";
            sql += " ,'" + model.Salary.ToString() + "'";
            sql += " ,'" + model.ChangeAmount.ToString() + "'";
            sql += " ,'" + model.ChangePercentage.ToString() + "'";
            // SalaryStatus is stored as null, and ToDate is not set, so the new row becomes the
            // open one in the chain.
            sql += " ,null";
            sql += " ,'" + GetLoginUser() + "'";
            sql += " ," + sysdate + " ";
            sql += " ) ";

            DB.ExecuteDML(sql);

            // The new SalaryID is taken as the highest one for this employee, which assumes that
            // IDs only grow.
            sql = "select max(SalaryID) from per_pay_salary where EmployeeID='" + model.EmployeeID.ToString() + "' ";
            int SalaryID = Convert.ToInt32(DB.ExecuteQuery(sql).Rows[0][0].ToString());

            sql = " insert into per_pay_salary_components ";
            sql += " (ComponentTypeID ";
            sql += " , ComponentChangeAmount ";
            sql += " , ComponentChangePercentage ";
            sql += " , SalaryID ";
            sql += " , CREATED_BY ";
            sql += " , CREATION_DATE ";
            sql += " ) values (";

            // The component row repeats the salary's change amount and percentage under the chosen
            // component type.
            sql += " '" + model.ComponentTypeId.ToString() + "'";
            sql += " ,'" + model.ChangeAmount.ToString() + "'";
            sql += " ,'" + model.ChangePercentage.ToString() + "'";
            sql += " ,'" + SalaryID.ToString() + "'";
            sql += " ,'" + GetLoginUser() + "'";
            sql += " ," + sysdate + " ";
            sql += " ) ";

            DB.ExecuteDML(sql);
        }
    }
}
