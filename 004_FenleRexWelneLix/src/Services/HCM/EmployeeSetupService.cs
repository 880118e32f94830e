/*
 * Serves the HCM employee screens of one organisation by building Oracle SQL text and running it
 * with bind parameters. The read methods hand their DataTable straight back to the caller, while
 * the salary, restore and final-settlement methods write. Employee names come from the shared
 * EmployeeName expression, and coded values such as gender, status, degree, country or reason get
 * their descriptions through SetupJoin, which adds lookup joins whose application id the caller
 * must bind. Writes that span several statements (saving or deleting a salary, restoring an
 * employment) run every statement on the command handed to a TransactionHandler body, in the order
 * that keeps the employee's open salary or assignment consistent. Every query built here filters
 * on ORG_ID except GetBSR, which reads across organisations.
 */
using System;
using System.Data;
using System.Text;
using FenleRex.BelvaVia.Utils;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.HCM;
using FenleRex.WelneLix.Services.PlanSetup;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.HCM
{
    /// <summary>
    /// The HCM employee screens (employee, contacts, qualifications, family, assignments, assets and
    /// benefits, salary, attachments and policies, end of employment and final settlement), per
    /// organisation. The payroll and pay-period lookups are the HRMS ones it derives from.
    /// </summary>
    public class EmployeeSetupService : CommonParamsHRMSService
    {
        /// <summary>
        /// Oracle text that joins first, middle and last name with single spaces. It hard-codes the
        /// alias e, so every query using it must alias its Employee table as e. Oracle's || treats
        /// a null as empty text, so an employee with no middle name comes out as 'First  Last' with
        /// two spaces, and a row with no employee match yields just the two spaces.
        /// </summary>
        private const string EmployeeName = "e.FirstName||' '||e.MiddleName||' '||e.LastName";

        /// <summary>
        /// Every read in this class goes through here: the SQL and its bind parameters are handed
        /// to DB.ExecuteQuery and its DataTable is returned unchanged.
        /// </summary>
        private static DataTable Query(string sql, params OracleParameter[] parameters)
        {
            return DB.ExecuteQuery(sql, parameters);
        }

        /// <summary>
        /// A GEN_PARAM setup description joined on alias det for column "value" of setup "setupName".
        /// </summary>
        private static string SetupJoin(string hd, string det, string orgColumn, string value, string setupName, string appParam)
        {
            // Builds two left outer joins. The header row is found by organisation, by the
            // application id bound under appParam and by the literal setup name. The detail row is
            // found by the same keys plus ABBREVIATION equal to the value column, with both sides
            // passed through to_char so a numeric code matches its text abbreviation. A missing
            // description leaves the main row in place with null. The hd and det aliases must
            // differ from every other alias in the query. Example:
            // ("gb","gc","e.ORG_ID","e.Gender","Gender",":APP_GENDER") joins gb on SETUP_NAME =
            // 'Gender' and gc on to_char(gc.ABBREVIATION) = to_char(e.Gender).
            return " left outer join GEN_PARAM_SETUPHD_T " + hd + " on (" + hd + ".ORG_ID = " + orgColumn + " and " + hd + ".APPLICATION_ID = " + appParam + " and " + hd + ".SETUP_NAME = '" + setupName + "')"
                + " left outer join GEN_PARAM_SETUP_DTL_T " + det + " on (" + det + ".ORG_ID = " + hd + ".ORG_ID and " + det + ".APPLICATION_ID = " + hd + ".APPLICATION_ID and " + det + ".SETUP_ID = " + hd + ".SETUP_ID and to_char(" + det + ".ABBREVIATION) = to_char(" + value + "))";
        }

        /// <summary>
        /// The organisation's general parameter lookups, as served to every screen.
        /// </summary>
        public DataTable GetOrgParameterNew(BaseDTO model)
        {
            // Delegates to a new CommonParamsService on each call; no state of this class is
            // involved.
            return new CommonParamsService().GetOrgParameterNew(model);
        }

        #region Employee and contacts

        /// <summary>
        /// The organisation's employees (one when EmployeeId is given) with their current assignment,
        /// supervisor and gender and status descriptions.
        /// </summary>
        public DataTable GetData(string OrgId, string EmployeeId, string AppId)
        {
            // The left joins keep every Employee row of the organisation. An employee with more
            // than one Assignments row appears once per row, and one with none appears with null
            // assignment, organisation, location and supervisor columns.
            StringBuilder sb = new StringBuilder("select e.*, " + EmployeeName + " EmployeeName, gc.DESCRIPTION GENDER_DESC, hc.DESCRIPTION EMPSTATUS,");
            sb.Append(" b.AssignmentID, b.OrganizationID, b.LocationID, b.PositionID, b.GradeID, b.SupervisorNo, b.PayRollCalanderID,");
            sb.Append(" c.OrganizationName, d.Name LocationName, p.PositionName, f.Name GradeName, g.Name PayrollName,");
            sb.Append(" s.FirstName||' '||s.MiddleName||' '||s.LastName SupervisorName");
            // Display copies of the dates, suffixed _DISP, are built by DBSyntax.GetDateAsString
            // with the pattern dd/mm/yyyy; the raw columns still come through e.*.
            sb.Append(" ," + DBSyntax.GetDateAsString("e.CNICExpiry", "dd/mm/yyyy") + " CNICExpiry_DISP");
            sb.Append(" ," + DBSyntax.GetDateAsString("e.BirthDate", "dd/mm/yyyy") + " BirthDate_DISP");
            sb.Append(" ," + DBSyntax.GetDateAsString("e.DateOfJoining", "dd/mm/yyyy") + " DateOfJoining_DISP");
            sb.Append(" ," + DBSyntax.GetDateAsString("e.ProbationEndDate", "dd/mm/yyyy") + " ProbationEndDate_DISP");
            sb.Append(" ," + DBSyntax.GetDateAsString("e.ConfirmationDate", "dd/mm/yyyy") + " ConfirmationDate_DISP");
            sb.Append(" ," + DBSyntax.GetDateAsString("e.EndDate", "dd/mm/yyyy") + " EndDate_DISP");
            sb.Append(" from Employee e");
            sb.Append(" left outer join Assignments b on (b.EmployeeID = e.EmployeeID and b.ORG_ID = e.ORG_ID)");
            sb.Append(" left outer join Organizations c on (c.OrganizationID = b.OrganizationID and c.ORG_ID = e.ORG_ID)");
            sb.Append(" left outer join Locations d on (d.ID = b.LocationID and d.ORG_ID = e.ORG_ID)");
            sb.Append(" left outer join Position p on (p.PositionID = b.PositionID and p.ORG_ID = e.ORG_ID)");
            sb.Append(" left outer join Grades f on (f.GradeID = b.GradeID and f.ORG_ID = e.ORG_ID)");
            sb.Append(" left outer join PayRollCalander g on (g.PayRollCalanderID = b.PayRollCalanderID and g.ORG_ID = e.ORG_ID)");
            sb.Append(" left outer join Employee s on (s.EmployeeID = b.SupervisorNo and s.ORG_ID = e.ORG_ID)");
            // Two lookups on the same setup tables need distinct aliases: gb/gc for gender and
            // hb/hc for employee status, each with its own application-id placeholder.
            sb.Append(SetupJoin("gb", "gc", "e.ORG_ID", "e.Gender", "Gender", ":APP_GENDER"));
            sb.Append(SetupJoin("hb", "hc", "e.ORG_ID", "e.EmployeeStatus", "Employee Status", ":APP_STATUS"));
            sb.Append(" where e.ORG_ID = :ORG_ID");
            // Null, empty and "0" all mean every employee of the organisation; any other value
            // narrows the result to that EmployeeID.
            bool oneEmployee = !string.IsNullOrEmpty(EmployeeId) && EmployeeId != "0";
            if (oneEmployee)
                sb.Append(" and e.EmployeeID = :EMPLOYEEID");
            sb.Append(" order by e.EmployeeID");

            // Parameters are listed in the order their placeholders appear, because the two setup
            // joins come before the where clause. Keeping that match lets binding hold whether it
            // is done by name or by position. Both application ids receive the same AppId.
            var parameters = new System.Collections.Generic.List<OracleParameter>
            {
                new OracleParameter("APP_GENDER", AppId),
                new OracleParameter("APP_STATUS", AppId),
                new OracleParameter("ORG_ID", OrgId)
            };
            // Added only when the EmployeeID filter text was appended, so the number of parameters
            // always equals the number of placeholders.
            if (oneEmployee)
                parameters.Add(new OracleParameter("EMPLOYEEID", EmployeeId));
            return Query(sb.ToString(), parameters.ToArray());
        }

        /// <summary>
        /// True when today is the employee's birthday (day and month of BirthDate).
        /// </summary>
        public bool CheckBirthDay(string OrgId, string EmployeeId)
        {
            // Compares only day and month, as DDMM text, of BirthDate and of the database's
            // current date from DBSyntax.GetSysdateSyntax. Someone born on 29 February therefore
            // matches only in leap years, on that day.
            string sql = "select count(*) from Employee where ORG_ID = :ORG_ID and EmployeeID = :EMPLOYEEID"
                + " and to_char(BirthDate, 'DDMM') = to_char(" + DBSyntax.GetSysdateSyntax() + ", 'DDMM')";
            DataTable dt = Query(sql, new OracleParameter("ORG_ID", OrgId), new OracleParameter("EMPLOYEEID", EmployeeId));
            // count(*) always returns exactly one row, so Rows[0] exists. An unknown employee or a
            // null BirthDate gives 0 and therefore false.
            return Convert.ToInt32(dt.Rows[0][0]) > 0;
        }

        /// <summary>
        /// The employee's reporting line: the employee with position, organisation and location, and
        /// the supervisor's number, name, position and official email.
        /// </summary>
        public DataTable GetReporteeData(string OrgId, string EmployeeId, string AppId)
        {
            StringBuilder sb = new StringBuilder("select e.EmployeeID, e.EmployeeNumber, " + EmployeeName + " EmployeeName, e.OfficialEmail,");
            sb.Append(" p.PositionName, c.OrganizationName, d.Name LocationName,");
            sb.Append(" s.EmployeeID SupervisorID, s.EmployeeNumber SupervisorNumber, s.FirstName||' '||s.MiddleName||' '||s.LastName SupervisorName,");
            sb.Append(" sp.PositionName SupervisorPosition, s.OfficialEmail SupervisorEmail");
            sb.Append(" from Employee e");
            sb.Append(" left outer join Assignments b on (b.EmployeeID = e.EmployeeID and b.ORG_ID = e.ORG_ID)");
            sb.Append(" left outer join Position p on (p.PositionID = b.PositionID and p.ORG_ID = e.ORG_ID)");
            sb.Append(" left outer join Organizations c on (c.OrganizationID = b.OrganizationID and c.ORG_ID = e.ORG_ID)");
            sb.Append(" left outer join Locations d on (d.ID = b.LocationID and d.ORG_ID = e.ORG_ID)");
            sb.Append(" left outer join Employee s on (s.EmployeeID = b.SupervisorNo and s.ORG_ID = e.ORG_ID)");
            // Here sb is an SQL alias for the supervisor's own Assignments row and is unrelated to
            // the StringBuilder variable. The supervisor's position is taken from that row, not
            // from the employee's assignment.
            sb.Append(" left outer join Assignments sb on (sb.EmployeeID = s.EmployeeID and sb.ORG_ID = s.ORG_ID)");
            sb.Append(" left outer join Position sp on (sp.PositionID = sb.PositionID and sp.ORG_ID = s.ORG_ID)");
            // Only the given employee is returned, once per Assignments row it has. With no
            // assignment, the position, organisation, location and supervisor columns are null.
            sb.Append(" where e.ORG_ID = :ORG_ID and e.EmployeeID = :EMPLOYEEID");
            return Query(sb.ToString(), new OracleParameter("ORG_ID", OrgId), new OracleParameter("EMPLOYEEID", EmployeeId));
        }

        /// <summary>
        /// The employee's qualifications with degree and institute descriptions.
        /// </summary>
        public DataTable GetQualificationGrid(string OrgId, string EmployeeId, string AppId)
        {
            StringBuilder sb = new StringBuilder("select c.DESCRIPTION DEGREE_DESC, gc.DESCRIPTION INSTITUTE_DESC,");
            // Display dates use the format held in DateFormats.DD_MM_YYYY. q.* comes last, so the
            // raw columns follow the descriptions.
            sb.Append(" to_char(q.STARTDATE, '" + DateFormats.DD_MM_YYYY + "') STARTDATE_DISP, to_char(q.COMPLETIONDATE, '" + DateFormats.DD_MM_YYYY + "') COMPLETIONDATE_DISP, q.*");
            sb.Append(" from Qualifications q");
            sb.Append(SetupJoin("b", "c", "q.ORG_ID", "q.DEGREE", "Degree", ":APP_DEGREE"));
            sb.Append(SetupJoin("gb", "gc", "q.ORG_ID", "q.INSTITUTE", "Institute", ":APP_INSTITUTE"));
            sb.Append(" where q.ORG_ID = :ORG_ID and q.EMPLOYEEID = :EMPLOYEEID");
            // Both setup lookups are bound to the same AppId, each under its own placeholder name,
            // in the order the placeholders appear.
            return Query(sb.ToString(), new OracleParameter("APP_DEGREE", AppId), new OracleParameter("APP_INSTITUTE", AppId), new OracleParameter("ORG_ID", OrgId), new OracleParameter("EMPLOYEEID", EmployeeId));
        }

        /// <summary>
        /// The employee's previous employments with the country description.
        /// </summary>
        public DataTable GetPreviousEmploymentGrid(string OrgId, string EmployeeId, string AppId)
        {
            StringBuilder sb = new StringBuilder("select c.DESCRIPTION COUNTRY_DESC,");
            sb.Append(" to_char(pe.STARTDATE, '" + DateFormats.DD_MM_YYYY + "') STARTDATE_DISP, to_char(pe.ENDDATE, '" + DateFormats.DD_MM_YYYY + "') ENDDATE_DISP, pe.*");
            sb.Append(" from PreviousEmployments pe");
            // The country description comes from the Country setup, matched on pe.COUNTRY under
            // the caller's application id.
            sb.Append(SetupJoin("b", "c", "pe.ORG_ID", "pe.COUNTRY", "Country", ":APPLICATION_ID"));
            sb.Append(" where pe.ORG_ID = :ORG_ID and pe.EMPLOYEEID = :EMPLOYEEID");
            return Query(sb.ToString(), new OracleParameter("APPLICATION_ID", AppId), new OracleParameter("ORG_ID", OrgId), new OracleParameter("EMPLOYEEID", EmployeeId));
        }

        /// <summary>
        /// The employee's family members with gender and relationship descriptions.
        /// </summary>
        public DataTable GetFamilyDetail(string OrgId, string EmployeeId)
        {
            // The aliases GENDER and RELATION carry the setup descriptions, not the stored codes,
            // which remain in f.RELATIVEGENDER and f.RELATIONSHIP via f.*.
            StringBuilder sb = new StringBuilder("select b.DESCRIPTION GENDER, d.DESCRIPTION RELATION, to_char(f.BIRTHDATE, '" + DateFormats.DD_MM_YYYY + "') BIRTHDATE_DISP, f.*");
            sb.Append(" from FamilyDetails f");
            sb.Append(SetupJoin("a", "b", "f.ORG_ID", "f.RELATIVEGENDER", "Gender", ":APP_GENDER"));
            sb.Append(SetupJoin("c", "d", "f.ORG_ID", "f.RELATIONSHIP", "Relationship", ":APP_RELATION"));
            sb.Append(" where f.ORG_ID = :ORG_ID and f.EMPLOYEEID = :EMPLOYEEID");
            // Unlike the other lookups, the application id is not a caller argument here.
            // CalvoVio.ProjectGlobalValues.HRMSAppId is used for both the Gender and Relationship
            // setups.
            return Query(sb.ToString(), new OracleParameter("APP_GENDER", CalvoVio.ProjectGlobalValues.HRMSAppId), new OracleParameter("APP_RELATION", CalvoVio.ProjectGlobalValues.HRMSAppId), new OracleParameter("ORG_ID", OrgId), new OracleParameter("EMPLOYEEID", EmployeeId));
        }

        #endregion

        #region Assignments

        /// <summary>
        /// Shared by the current and history views. The table name is spliced into the SQL as the
        /// main table, so it must carry every column used below; callers pass only Assignments or
        /// AssignmentHistory. An EmployeeID of 0 means all employees of the organisation.
        /// </summary>
        private DataTable GetAssignments(string table, int EmployeeID, string OrgId)
        {
            StringBuilder sb = new StringBuilder("select b.*, " + EmployeeName + " EmployeeName,");
            sb.Append(" c.OrganizationName, d.Name LocationName, p.PositionName, f.Name GradeName, g.Name PayrollName,");
            sb.Append(" s.FirstName||' '||s.MiddleName||' '||s.LastName SupervisorName");
            sb.Append(" ," + DBSyntax.GetDateAsString("b.DateFrom", "dd/mm/yyyy") + " DateFrom_DISP");
            sb.Append(" ," + DBSyntax.GetDateAsString("b.DateTo", "dd/mm/yyyy") + " DateTo_DISP");
            sb.Append(" from " + table + " b");
            // This inner join drops assignment rows whose employee is absent from Employee. The
            // other joins are left outer, so a missing organisation, location, position, grade,
            // payroll or supervisor only leaves a null name.
            sb.Append(" inner join Employee e on (e.EmployeeID = b.EmployeeID and e.ORG_ID = b.ORG_ID)");
            sb.Append(" left outer join Organizations c on (c.OrganizationID = b.OrganizationID and c.ORG_ID = b.ORG_ID)");
            sb.Append(" left outer join Locations d on (d.ID = b.LocationID and d.ORG_ID = b.ORG_ID)");
            sb.Append(" left outer join Position p on (p.PositionID = b.PositionID and p.ORG_ID = b.ORG_ID)");
            sb.Append(" left outer join Grades f on (f.GradeID = b.GradeID and f.ORG_ID = b.ORG_ID)");
            sb.Append(" left outer join PayRollCalander g on (g.PayRollCalanderID = b.PayRollCalanderID and g.ORG_ID = b.ORG_ID)");
            sb.Append(" left outer join Employee s on (s.EmployeeID = b.SupervisorNo and s.ORG_ID = b.ORG_ID)");
            sb.Append(" where b.ORG_ID = :ORG_ID");
            var parameters = new System.Collections.Generic.List<OracleParameter> { new OracleParameter("ORG_ID", OrgId) };
            if (EmployeeID != 0)
            {
                sb.Append(" and b.EmployeeID = :EMPLOYEEID");
                parameters.Add(new OracleParameter("EMPLOYEEID", EmployeeID));
            }
            // Newest DateFrom first, so the first row is the latest assignment.
            sb.Append(" order by b.DateFrom desc");
            return Query(sb.ToString(), parameters.ToArray());
        }

        /// <summary>
        /// The current assignments of the organisation (of one employee when EmployeeID is not 0).
        /// </summary>
        public DataTable GetAssignmentData(int EmployeeID, string OrgId, string AppId)
        {
            return GetAssignments("Assignments", EmployeeID, OrgId);
        }

        /// <summary>
        /// The earlier assignments kept in AssignmentHistory (of one employee when EmployeeID is not 0).
        /// </summary>
        public DataTable GetAssignmentHistoryData(int EmployeeID, string OrgId, string AppId)
        {
            return GetAssignments("AssignmentHistory", EmployeeID, OrgId);
        }

        /// <summary>
        /// The grades mapped to the employee, or all the organisation's grades with the employee's
        /// mapping flagged (MAPPED = 'Y').
        /// </summary>
        public DataTable CustomQueryGradesUserMapping(string OrgId, string EmployeeId)
        {
            // The employee filter sits in the join condition, not in the where clause, so every
            // grade of the organisation comes back and only the flag depends on the employee.
            // Example: grades A, B and C with a mapping row for B give A N, B Y, C N, ordered by
            // name. Two mapping rows for one grade would list that grade twice.
            string sql = "select g.GRADEID, g.NAME, case when m.GRADEID is null then 'N' else 'Y' end MAPPED"
                + " from GRADES g left outer join GRADES_USER_MAPPING m on (m.ORG_ID = g.ORG_ID and m.GRADEID = g.GRADEID and m.EMPLOYEE_ID = :EMPLOYEE_ID)"
                + " where g.ORG_ID = :ORG_ID order by g.NAME";
            return Query(sql, new OracleParameter("EMPLOYEE_ID", EmployeeId), new OracleParameter("ORG_ID", OrgId));
        }

        /// <summary>
        /// The employee's supervisor (from the current assignment): EMPLOYEENAME and PROFILE_PIC.
        /// </summary>
        public DataTable GetSuperviosrData(int EmployeeID, string OrgId)
        {
            // Follows SupervisorNo from the employee's Assignments row to the supervisor's
            // Employee row. Because the joins are inner, no assignment or no supervisor gives an
            // empty table, and several assignment rows give several rows.
            string sql = "select e.EmployeeID, e.EmployeeNumber, " + EmployeeName + " EMPLOYEENAME, e.PROFILE_PIC, e.OfficialEmail"
                + " from Assignments b inner join Employee e on (e.EmployeeID = b.SupervisorNo and e.ORG_ID = b.ORG_ID)"
                + " where b.ORG_ID = :ORG_ID and b.EmployeeID = :EMPLOYEEID";
            return Query(sql, new OracleParameter("ORG_ID", OrgId), new OracleParameter("EMPLOYEEID", EmployeeID));
        }

        /// <summary>
        /// The employees reporting to the employee (their current assignment's supervisor):
        /// EMPLOYEENAME and PROFILE_PIC.
        /// </summary>
        public DataTable GetReportesData(int EmployeeID, string OrgId)
        {
            // The reverse direction of GetSuperviosrData: it lists assignments whose SupervisorNo
            // equals the given id, one row per reportee assignment, sorted by first name.
            string sql = "select e.EmployeeID, e.EmployeeNumber, " + EmployeeName + " EMPLOYEENAME, e.PROFILE_PIC, e.OfficialEmail"
                + " from Assignments b inner join Employee e on (e.EmployeeID = b.EmployeeID and e.ORG_ID = b.ORG_ID)"
                + " where b.ORG_ID = :ORG_ID and b.SupervisorNo = :EMPLOYEEID order by e.FirstName";
            return Query(sql, new OracleParameter("ORG_ID", OrgId), new OracleParameter("EMPLOYEEID", EmployeeID));
        }

        /// <summary>
        /// The assets allocated to the employee, with the asset name.
        /// </summary>
        public DataTable CustomQueryAssetAllocation(string OrgId, string EmployeeId)
        {
            // The left join keeps allocations whose asset is missing from HR_ASSET_T, with a null
            // ASSET_NAME.
            string sql = "select a.ASSET_NAME, t.* from HR_EMPLOYEE_ASSET_ALLOCATION_T t"
                + " left outer join HR_ASSET_T a on (a.ORG_ID = t.ORG_ID and a.ASSET_ID = t.ASSET_ID)"
                + " where t.ORG_ID = :ORG_ID and t.EMPLOYEEID = :EMPLOYEEID";
            return Query(sql, new OracleParameter("ORG_ID", OrgId), new OracleParameter("EMPLOYEEID", EmployeeId));
        }

        /// <summary>
        /// The benefits allocated to the employee, with the benefit name.
        /// </summary>
        public DataTable CustomQueryBenefitAllocation(string OrgId, string EmployeeId)
        {
            // The left join keeps allocations whose benefit is missing from HR_BENEFITS_T, with a
            // null BENEFIT_NAME.
            string sql = "select b.BENEFIT_NAME, t.* from HR_EMPLOYEE_BEN_ALLOCATION_T t"
                + " left outer join HR_BENEFITS_T b on (b.ORG_ID = t.ORG_ID and b.BENEFIT_ID = t.BENEFIT_ID)"
                + " where t.ORG_ID = :ORG_ID and t.EMPLOYEEID = :EMPLOYEEID";
            return Query(sql, new OracleParameter("ORG_ID", OrgId), new OracleParameter("EMPLOYEEID", EmployeeId));
        }

        #endregion

        #region Salary

        /// <summary>
        /// The employee's salary records, latest first, with the component of each.
        /// </summary>
        public DataTable GetSalaryData(int EmployeeID, string OrgId)
        {
            // The result has one row per component, because the components join is on SalaryID
            // alone. A salary with two components appears twice, and one with none shows a null
            // ComponentTypeID.
            StringBuilder sb = new StringBuilder("select s.SalaryID, s.EmployeeID, s.Salary, s.ChangeAmount, s.ChangePercentage, s.SalaryStatus, s.Active, c.ComponentTypeID");
            // FromDate and ToDate are returned through DBSyntax.GetDateAsString under the raw
            // column names, so they replace the dates instead of adding _DISP copies.
            sb.Append(" ," + DBSyntax.GetDateAsString("s.FromDate", "dd/mm/yyyy") + " FromDate");
            sb.Append(" ," + DBSyntax.GetDateAsString("s.ToDate", "dd/mm/yyyy") + " ToDate");
            sb.Append(" from per_pay_salary s left outer join per_pay_salary_components c on (c.SalaryID = s.SalaryID)");
            // Highest SalaryID first. Since SaveSalary allocates ids upward, that puts the most
            // recently saved salary first.
            sb.Append(" where s.ORG_ID = :ORG_ID and s.EmployeeID = :EMPLOYEEID order by s.SalaryID desc");
            return Query(sb.ToString(), new OracleParameter("ORG_ID", OrgId), new OracleParameter("EMPLOYEEID", EmployeeID));
        }

        /// <summary>
        /// Closes the employee's open salary the day before the new one starts, then adds the new
        /// salary and its component, in one transaction.
        /// </summary>
        public void SaveSalary(EmployeeSalaryModel model)
        {
            // FromDate arrives as dd/MM/yyyy text and is parsed once, outside the transaction
            // body. The same value sets the new salary's start and, less one day, the old salary's
            // end.
            DateTime FromDate = model.FromDate.ToDateTime("dd/MM/yyyy").Value;
            string user = UserGlobals.GetUserName();
            TransactionHandler handler = new TransactionHandler();
            // Every statement passes the command the handler hands to this body, so all three run
            // on that one command.
            TransactionHandler.TransactionBody body = command =>
            {
                // This must run before the insert. It closes every open salary of the employee
                // (ToDate null), and the new row, inserted without a ToDate, would otherwise be
                // closed too. Example: a new salary from the 1st of March closes the open one on
                // the last day of February.
                DB.ExecuteDML("update per_pay_salary set ToDate = :TODATE where ORG_ID = :ORG_ID and EmployeeID = :EMPLOYEEID and ToDate is null",
                    new OracleParameter[] { new OracleParameter("TODATE", FromDate.AddDays(-1)), new OracleParameter("ORG_ID", model.ORG_ID), new OracleParameter("EMPLOYEEID", model.EmployeeID) }, command);

                // The next id is the highest SalaryID in the whole table plus one, across all
                // organisations, read on the transaction's command. An empty table gives 1.
                int SalaryID = Convert.ToInt32(DB.ExecuteQuery("select " + DBSyntax.NVL + "(max(SalaryID),0)+1 from per_pay_salary", command).Rows[0][0]);
                // A null SalaryStatus is sent as DBNull.Value, the ADO.NET form of a database
                // null. CREATION_DATE uses the database's current date rather than the application
                // clock.
                DB.ExecuteDML("insert into per_pay_salary (ORG_ID, SalaryID, EmployeeID, FromDate, Salary, ChangeAmount, ChangePercentage, SalaryStatus, CREATED_BY, CREATION_DATE)"
                    + " values (:ORG_ID, :SALARYID, :EMPLOYEEID, :FROMDATE, :SALARY, :CHANGEAMOUNT, :CHANGEPERCENTAGE, :SALARYSTATUS, :CREATED_BY, " + DBSyntax.GetSysdateSyntax() + ")",
                    new OracleParameter[]
                    {
                        new OracleParameter("ORG_ID", model.ORG_ID),
                        new OracleParameter("SALARYID", SalaryID),
                        new OracleParameter("EMPLOYEEID", model.EmployeeID),
                        new OracleParameter("FROMDATE", FromDate),
                        new OracleParameter("SALARY", model.Salary),
                        new OracleParameter("CHANGEAMOUNT", model.ChangeAmount),
                        new OracleParameter("CHANGEPERCENTAGE", model.ChangePercentage),
                        new OracleParameter("SALARYSTATUS", (object)model.SalaryStatus ?? DBNull.Value),
                        new OracleParameter("CREATED_BY", user)
                    }, command);
                // Each save writes one component row with the same change amount and percentage as
                // the salary, linked by the new SalaryID. This table gets no ORG_ID.
                DB.ExecuteDML("insert into per_pay_salary_components (ComponentTypeID, ComponentChangeAmount, ComponentChangePercentage, SalaryID, CREATED_BY, CREATION_DATE)"
                    + " values (:COMPONENTTYPEID, :CHANGEAMOUNT, :CHANGEPERCENTAGE, :SALARYID, :CREATED_BY, " + DBSyntax.GetSysdateSyntax() + ")",
                    new OracleParameter[]
                    {
                        new OracleParameter("COMPONENTTYPEID", model.ComponentTypeId),
                        new OracleParameter("CHANGEAMOUNT", model.ChangeAmount),
                        new OracleParameter("CHANGEPERCENTAGE", model.ChangePercentage),
                        new OracleParameter("SALARYID", SalaryID),
                        new OracleParameter("CREATED_BY", user)
                    }, command);
            };
            // Nothing is written until the body runs here; the DB calls above are only captured by
            // the delegate.
            handler.ExecuteTransaction(body);
        }

        /// <summary>
        /// Removes a salary and its components and reopens the employee's previous salary.
        /// </summary>
        public void DeleteSalary(EmployeeSalaryModel model)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                // Components go first, keyed only on SalaryID, and then the salary row itself.
                DB.ExecuteDML("delete from per_pay_salary_components where SalaryID = :SALARYID",
                    new OracleParameter[] { new OracleParameter("SALARYID", model.SalaryID) }, command);
                DB.ExecuteDML("delete from per_pay_salary where ORG_ID = :ORG_ID and EmployeeID = :EMPLOYEEID and SalaryID = :SALARYID",
                    new OracleParameter[] { new OracleParameter("ORG_ID", model.ORG_ID), new OracleParameter("EMPLOYEEID", model.EmployeeID), new OracleParameter("SALARYID", model.SalaryID) }, command);
                // Reopens whichever salary now has the highest SalaryID for the employee. Example:
                // with 3, 7 and 9, deleting 9 reopens 7, while deleting 7 sets 9 open.
                DataTable dt = DB.ExecuteQuery("select max(SalaryID) from per_pay_salary where ORG_ID = :ORG_ID and EmployeeID = :EMPLOYEEID",
                    new OracleParameter[] { new OracleParameter("ORG_ID", model.ORG_ID), new OracleParameter("EMPLOYEEID", model.EmployeeID) }, command);
                // max() over no rows still returns one row holding null, so the null test is what
                // detects an employee with no salary left. In that case nothing is reopened.
                if (dt.Rows.Count > 0 && dt.Rows[0][0] != DBNull.Value)
                {
                    DB.ExecuteDML("update per_pay_salary set ToDate = null where ORG_ID = :ORG_ID and EmployeeID = :EMPLOYEEID and SalaryID = :SALARYID",
                        new OracleParameter[] { new OracleParameter("ORG_ID", model.ORG_ID), new OracleParameter("EMPLOYEEID", model.EmployeeID), new OracleParameter("SALARYID", dt.Rows[0][0]) }, command);
                }
            };
            handler.ExecuteTransaction(body);
        }

        #endregion

        #region Restore, policies

        /// <summary>
        /// Undoes an end of employment: removes the EndEmployment row, makes the employee active
        /// again with no end date and reopens the assignment.
        /// </summary>
        public void RestoreEmployment(string OrgId, string EmployeeId)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                // Builds a fresh parameter array for each statement, so no OracleParameter object
                // is shared between the three statements.
                OracleParameter[] Keys() => new OracleParameter[] { new OracleParameter("ORG_ID", OrgId), new OracleParameter("EMPLOYEEID", EmployeeId) };
                // Order of the restore: the end-of-employment record is removed, then the employee
                // is made active with no EndDate, then DateTo is cleared on every Assignments row
                // of the employee, not just one.
                DB.ExecuteDML("delete from EndEmployment where ORG_ID = :ORG_ID and EmployeeID = :EMPLOYEEID", Keys(), command);
                DB.ExecuteDML("update Employee set ACTIVE = 1, EndDate = null where ORG_ID = :ORG_ID and EmployeeID = :EMPLOYEEID", Keys(), command);
                DB.ExecuteDML("update Assignments set DateTo = null where ORG_ID = :ORG_ID and EmployeeID = :EMPLOYEEID", Keys(), command);
            };
            handler.ExecuteTransaction(body);
        }

        /// <summary>
        /// The organisation's policy attachments with the grades and positions they are mapped to.
        /// </summary>
        public DataTable GetPolicyMappingData(string OrgId, string AppId)
        {
            // Delegates to a new PlanMappingService, passing AppId through.
            return new PlanMappingService().GetPolicyMapping(OrgId, AppId);
        }

        /// <summary>
        /// The leave types mapped to one leave policy, with the policy's name.
        /// </summary>
        public DataTable GetLeavePolicyMappingData(string OrgId, string LeavePolicyId)
        {
            // Reads from the HCM schema. The left join keeps mapping rows whose policy row is
            // missing, with a null name and description.
            string sql = "select a.POLICY_NAME, a.DESCRIPTION, b.* from HCM.LEAVE_POLICY_MAPPING_T b"
                + " left outer join HCM.LEAVE_POLICY a on (a.LEAVE_POLICY_ID = b.LEAVE_POLICY_ID and a.ORG_ID = b.ORG_ID)"
                + " where b.ORG_ID = :ORG_ID and b.LEAVE_POLICY_ID = :LEAVE_POLICY_ID";
            return Query(sql, new OracleParameter("ORG_ID", OrgId), new OracleParameter("LEAVE_POLICY_ID", LeavePolicyId));
        }

        #endregion

        #region End of employment and final settlement

        /// <summary>
        /// The employee's payment methods (bank, branch, account).
        /// </summary>
        public DataTable GetPaymentMethod(CommonParamsDataModel model)
        {
            // Only the organisation and employee from the model are used; every payment-method row
            // of that employee is returned.
            string sql = "select pm.* from EMP_PAYMENT_METHOD_T pm where pm.ORG_ID = :ORG_ID and pm.EMPLOYEEID = :EMPLOYEEID";
            return Query(sql, new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("EMPLOYEEID", model.EmployeeID));
        }

        /// <summary>
        /// The organisation's ended employments with the employee's number and name.
        /// </summary>
        public DataTable GetEndEmployment(CommonParamsDataModel model)
        {
            // Here EmployeeName is prefixed with the employee number and a hyphen, so number E7
            // gives 'E7-First Middle Last'. The inner join drops end-employment rows that have no
            // employee, and the latest LastDate comes first.
            string sql = "select e.EmployeeNumber, e.EmployeeNumber||'-'||" + EmployeeName + " EmployeeName,"
                + " to_char(ee.NotifyDate, '" + DateFormats.DD_MM_YYYY + "') NotifyDate_DISP, to_char(ee.LastDate, '" + DateFormats.DD_MM_YYYY + "') LastDate_DISP, ee.*"
                + " from EndEmployment ee inner join Employee e on (e.EmployeeID = ee.EmployeeID and e.ORG_ID = ee.ORG_ID)"
                + " where ee.ORG_ID = :ORG_ID order by ee.LastDate desc";
            return Query(sql, new OracleParameter("ORG_ID", model.OrgId));
        }

        /// <summary>
        /// The BSR job openings (REC_JOB_OPENING_T rows whose IS_BSR flag is 'Y'), for the employee screens.
        /// Inferred: the controller's GetBSR takes no input and nothing else names BSR; the code only shows
        /// BSR as that flag of a job opening, read by CandidateService and the candidate report, so this
        /// lists the openings so flagged (BSR read here as the sales-representative posts recruited in bulk).
        /// </summary>
        public DataTable GetBSR()
        {
            // Takes no bind parameters and has no organisation filter, so it returns flagged
            // openings of every organisation, ordered by ORG_ID and then by opening id.
            return Query("select j.ORG_ID, j.JOB_OPENING_ID, j.POSTING_TITLE, j.IS_BSR from REC_JOB_OPENING_T j"
                + " where j.IS_BSR = 'Y' order by j.ORG_ID, j.JOB_OPENING_ID");
        }

        /// <summary>
        /// The organisation's filer list (CNICs uploaded through the filer upload), with the employee
        /// whose national identifier it is.
        /// </summary>
        public DataTable GetCustomQueryForUploadFiler(CommonParamsDataModel model)
        {
            // Uploads are matched to employees on NationalIdentifier = CNIC. The left join keeps
            // uploaded CNICs that no employee carries, with a null EmployeeNumber and an
            // EmployeeName of just two spaces. An identifier shared by two employees repeats the
            // upload row.
            string sql = "select e.EmployeeNumber, " + EmployeeName + " EmployeeName, f.*"
                + " from Upload_filer_l_Payload_T f left outer join Employee e on (e.ORG_ID = f.ORG_ID and e.NationalIdentifier = f.CNIC)"
                + " where f.ORG_ID = :ORG_ID order by f.Upload_filer_ID";
            return Query(sql, new OracleParameter("ORG_ID", model.OrgId));
        }

        /// <summary>
        /// The employee's final settlement records with the reason's description.
        /// </summary>
        public DataTable GetEndEmploymentFS(CommonParamsDataModel model)
        {
            // The reason description comes from the Reason setup bound to model.AppId. This table
            // keys the employee as EMPLOYEE_ID rather than EmployeeID.
            StringBuilder sb = new StringBuilder("select d.DESCRIPTION ReasonName,");
            sb.Append(" to_char(b.LAST_DATE, '" + DateFormats.DD_MM_YYYY + "') LastDate_DISP, to_char(b.NOTIFY_DATE, '" + DateFormats.DD_MM_YYYY + "') NotifyDate_DISP,");
            sb.Append(" to_char(b.FINAL_PROCESS_DATE, '" + DateFormats.DD_MM_YYYY + "') FinalProcessDate_DISP, b.*");
            sb.Append(" from FINAL_SETTLEMENT_PROCESS_T b");
            sb.Append(SetupJoin("h", "d", "b.ORG_ID", "b.REASON", "Reason", ":APPLICATION_ID"));
            sb.Append(" where b.ORG_ID = :ORG_ID and b.EMPLOYEE_ID = :EMPLOYEE_ID");
            return Query(sb.ToString(), new OracleParameter("APPLICATION_ID", model.AppId), new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("EMPLOYEE_ID", model.EmployeeID));
        }

        /// <summary>
        /// The organisation's employees whose employment has ended, for the final settlement screen.
        /// </summary>
        public DataTable GetEmployeeEnd(CommonParamsDataModel model)
        {
            // Only employees with an EndEmployment row are listed, once per such row.
            string sql = "select e.EmployeeID, e.EmployeeNumber, e.EmployeeNumber||'-'||" + EmployeeName + " EmployeeName"
                + " from Employee e inner join EndEmployment ee on (ee.EmployeeID = e.EmployeeID and ee.ORG_ID = e.ORG_ID)"
                + " where e.ORG_ID = :ORG_ID order by e.EmployeeNumber";
            return Query(sql, new OracleParameter("ORG_ID", model.OrgId));
        }

        /// <summary>
        /// Marks the employee's final settlement as processed today (the caller then runs its quick pay).
        /// </summary>
        public void RunFinalSettlementProcess(CommonParamsDataModel model)
        {
            // Sets the tag and stamps the database's current date on the one settlement identified
            // by organisation, employee and FINAL_SETTLMENT_ID. If no row matches, nothing
            // changes, and this method does not report it because the result of ExecuteDML is not
            // read.
            string sql = "update FINAL_SETTLEMENT_PROCESS_T set FINAL_SETTLEMENT_TAG = 'Y', FINAL_PROCESS_DATE = " + DBSyntax.GetSysdateSyntax()
                + " where ORG_ID = :ORG_ID and EMPLOYEE_ID = :EMPLOYEE_ID and FINAL_SETTLMENT_ID = :FINAL_SETTLMENT_ID";
            DB.ExecuteDML(sql, new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("EMPLOYEE_ID", model.EmployeeID),
                new OracleParameter("FINAL_SETTLMENT_ID", model.SettlementId)
            });
        }

        /// <summary>
        /// Takes back the processing of the employee's final settlement: the record is unprocessed
        /// again and has no process date.
        /// </summary>
        public void RunRollBackProcess(CommonParamsDataModel model)
        {
            // Exact inverse of RunFinalSettlementProcess on the same three keys: the tag goes back
            // to 'N' and the process date is cleared.
            string sql = "update FINAL_SETTLEMENT_PROCESS_T set FINAL_SETTLEMENT_TAG = 'N', FINAL_PROCESS_DATE = null"
                + " where ORG_ID = :ORG_ID and EMPLOYEE_ID = :EMPLOYEE_ID and FINAL_SETTLMENT_ID = :FINAL_SETTLMENT_ID";
            DB.ExecuteDML(sql, new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("EMPLOYEE_ID", model.EmployeeID),
                new OracleParameter("FINAL_SETTLMENT_ID", model.SettlementId)
            });
        }

        #endregion
    }
}
