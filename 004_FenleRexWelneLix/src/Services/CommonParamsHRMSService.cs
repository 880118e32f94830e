/*
 * Builds Oracle SELECT statements for HR lookup and list screens: pay elements, pay periods,
 * organizations, employees, loan requests and appraisal plans. Each result comes back as the
 * DataTable returned by DB.ExecuteQuery. Every public method reads its filter values from one
 * CommonParamsDataModel, chiefly OrgId, and many also use PayrollCalanderID, PayTimePeriodDatesID,
 * EmployeeID, LoggedUserId, PlanId or AppId. Single-table lookups go through the private
 * GetOrgParameter, which binds OrgId as :ORG_ID; the other methods paste model values straight
 * into their SQL text. Coded columns are turned into descriptions by joining a GEN_PARAM_SETUPHD_T
 * header row, picked by SETUP_NAME, to its GEN_PARAM_SETUP_DTL_T rows by ABBREVIATION, and the
 * class keeps no fields, so methods can be called in any order.
 */
using System;
using System.Data;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using Oracle.ManagedDataAccess.Client; 
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Services
{
    public class CommonParamsHRMSService
    {
        //Util Service for HRMS Specific Lookups
        private DataTable GetOrgParameter(CommonParamsDataModel model, string TableName, string ExtraClause, string Columns = "*")
        {
            // GetOrgParameter backs the simple lookups. OrgId always goes in as the bound
            // parameter ORG_ID, while TableName, Columns and ExtraClause are pasted into the text
            // as given. Columns defaults to "*", so a caller that passes no list gets every column
            // of the table.
            OracleParameter[] param = new OracleParameter[] { 
          new OracleParameter("ORG_ID", model.OrgId),
        };

            // ExtraClause follows straight after the ORG_ID condition, so it must begin with "and
            // ..." or "order by ...". GetElements, for example, yields "select * from PayElements
            // where ORG_ID=:ORG_ID  order by ElementName ". A table alias such as GetJob's "Jobs
            // j" works because it lands right after "from".
            StringBuilder sbSQL = new StringBuilder("select ").Append(Columns)
                    .Append(" from ").Append(TableName).Append(" where ORG_ID=:ORG_ID ").Append(ExtraClause);

            return DB.ExecuteQuery(sbSQL.ToString(), param);
        }

        public DataTable GetElements(CommonParamsDataModel model)
        {
            return GetOrgParameter(model, "PayElements", " order by ElementName ");
        }

        public DataTable GetPaytimePeriod(CommonParamsDataModel model)
        {
            // The extra clause adds two filters ahead of the sort. With PayrollCalanderID 5, the
            // statement ends "... where ORG_ID=:ORG_ID  and PayrollCalanderID='5' and
            // Status='Open' order by PeriodName ", so periods of that calendar that are not Open
            // are left out.
            return GetOrgParameter(model, "PayTimePeriodsDates", " and PayrollCalanderID='"
                + model.PayrollCalanderID.ToString() + "' and Status='Open' order by PeriodName ");
        }

        public DataTable GetOrganization(CommonParamsDataModel model)
        {
            // OrganizationName is aliased to Name, so callers read the columns OrganizationID and
            // Name.
            return GetOrgParameter(model, "Organizations", " order by OrganizationName ", "OrganizationID,OrganizationName Name");
        }

        public DataTable GetLocation(CommonParamsDataModel model)
        {
            return GetOrgParameter(model, "Locations", " order by Name ", "ID,NAME");
        }

        public DataTable GetAssets(CommonParamsDataModel model)
        {
            return GetOrgParameter(model, "HR_ASSET_T", " order by ASSET_ID ", "ASSET_ID,ASSET_NAME");
        }

        public DataTable GetBenefits(CommonParamsDataModel model)
        {
            return GetOrgParameter(model, "HR_BENEFITS_T", " order by BENEFIT_ID ", "BENEFIT_ID,BENEFIT_NAME");
        }
        public DataTable GetOrgLocation(CommonParamsDataModel model)
        {
            // This builds its own statement rather than calling GetOrgParameter because it needs
            // two ids. OrgIdHRMS picks the organization whose LocationID is wanted, and OrgId
            // restricts the Locations rows.
            string Tables = "Locations";
            string Columns = "ID,Name";
            // The clause carries its own WHERE. The IN subquery collects the LocationID of each
            // ORGANIZATIONS row with that OrganizationID, and the ORG_ID test then applies to
            // Locations.
            string ORG_LOcationCAUSE = " WHERE ID IN (SELECT LocationID FROM ORGANIZATIONS WHERE ORGANIZATIONID='" + model.OrgIdHRMS.ToString() + "') and ORG_ID='" + model.OrgId.ToString() + "' order by Name ";

            string sql = new StringBuilder("select ").Append(Columns).Append(" from ").Append(Tables).Append(" ").Append(ORG_LOcationCAUSE).ToString();
            return DB.ExecuteQuery(sql);

        }

        public DataTable GetJob(CommonParamsDataModel model)
        {
            // The computed ID column is the literal 'JO-100' followed by jobid, so job 7 appears
            // as 'JO-1007', alongside every Jobs column.
            return GetOrgParameter(model, "Jobs j", " order by Name ", "j.*,'JO-100' || j.jobid AS ID ");
        }
        
        public DataTable GetPosition(CommonParamsDataModel model)
        {
          return GetOrgParameter(model, "POSITION", " order by PositionName " ," POSITIONID,POSITIONNAME ");
        }

        public DataTable GetMappedPosition(CommonParamsDataModel model)
        {
            // Like GetOrgLocation, this narrows by both ids: OrganizationId must equal OrgIdHRMS
            // and ORG_ID must equal OrgId.
            string Tables = "POSITION";
            string Columns = "PositionID,PositionName";
            string ORG_PositionCAUSE = " where OrganizationId='" + model.OrgIdHRMS.ToString() + "' and ORG_ID='" + model.OrgId.ToString() + "' order by PositionName ";

            string sql = new StringBuilder("select ").Append(Columns).Append(" from ").Append(Tables).Append(" ").Append(ORG_PositionCAUSE).ToString();
            return DB.ExecuteQuery(sql);

        }

        public DataTable GetGrade(CommonParamsDataModel model)
        {
            // Returns the grades mapped to EmployeeID in GRADES_USER_MAPPING. The inner join on
            // ORG_ID and GRADEID drops mappings that have no matching GRADES row, and both ids are
            // compared unquoted.
            string sql = "select B.GRADEID,B.NAME from GRADES_USER_MAPPING A" +
                " INNER JOIN GRADES B ON(A.ORG_ID = B.ORG_ID AND A.GRADEID = B.GRADEID)" +
                " WHERE A.ORG_ID =" + model.OrgId.ToString() +"  AND A.EMPLOYEE_ID = " + model.EmployeeID.ToString();
            return DB.ExecuteQuery(sql);
        }
      
        public DataTable GetPayroll(CommonParamsDataModel model)
        {
            return GetOrgParameter(model, "PayRollCalander", " order by Name " , " PAYROLLCALANDERID,NAME " );
        }

        public DataTable GetSupervisor(CommonParamsDataModel model)
        {
            string Tables = "Employee";
            // Names are joined with Oracle's || operator, which treats a null part as empty, so a
            // missing MiddleName leaves two spaces between first and last name.
            string Columns = "EmployeeID,FirstName||' '||MiddleName||' '||LastName EmployeeName,EmployeeNumber";
            string Cause = " where ORG_ID='" + model.OrgId.ToString() + "' ";

            // An EmployeeID of 0 adds no exclusion, so every employee of the organization is
            // listed. Any other value removes that employee, so nobody is offered as their own
            // supervisor.
            if (model.EmployeeID != 0)
            {
                Cause = Cause + " and EmployeeID<>'" + model.EmployeeID.ToString() + "' ";  // Not supervisor itself
            }
            // The ordering is appended after the optional filter so that it always closes the
            // clause.
            Cause = Cause + " order by FirstName ";

            string sql = new StringBuilder("select ").Append(Columns).Append(" from ").Append(Tables).Append(" ").Append(Cause).ToString();
            return DB.ExecuteQuery(sql);
        }

        public DataTable GetEmployee(CommonParamsDataModel model)
        {
            // EmployeeNameFull puts the employee number in brackets after the name, e.g. "A B C
            // (100)", while EmployeeName has the name alone.
            StringBuilder SQL = new StringBuilder("select EmployeeID," +
                "FirstName||' '||MiddleName||' '||LastName ||' ('|| EMPLOYEENUMBER ||')' as EmployeeNameFull," +
                "FirstName||' '||MiddleName||' '||LastName EmployeeName ,EmployeeNumber from Employee");
            // Rows whose EMPLOYEESTATUS equals ProjectGlobalValues.EX_EMPLOYEE_STATUS are left
            // out. No ORDER BY is given, so row order is left to the database.
            SQL.Append(" where ORG_ID=").Append(model.OrgId).
                Append(" and EMPLOYEESTATUS!='").Append(ProjectGlobalValues.EX_EMPLOYEE_STATUS).Append("'");
            return DB.ExecuteQuery(SQL.ToString());
        }

        public DataTable GetAllEmployee(CommonParamsDataModel model)
        {
            StringBuilder SQL = new StringBuilder("select EmployeeID," +
                "FirstName||' '||MiddleName||' '||LastName ||' ('|| EMPLOYEENUMBER ||')' as EmployeeNameFull," +
                "FirstName||' '||MiddleName||' '||LastName EmployeeName ,EmployeeNumber from Employee");
            // This builds the same columns as GetEmployee without the status test, so every
            // employee of OrgId is returned whatever their EMPLOYEESTATUS.
            SQL.Append(" where ORG_ID=").Append(model.OrgId);
                
            return DB.ExecuteQuery(SQL.ToString());
        }


        public DataTable GetPayrollEmployee(CommonParamsDataModel model)
        {
            // The comma-listed tables are joined by equality tests in the WHERE clause. These link
            // each employee to its assignment, the assignment's payroll calendar and that
            // calendar's period rows.
            string Tables = "Employee a, PayRollCalander prc, PayTimePeriodsDates ptpd, Assignments b";
            string Columns = "a.EmployeeID,a.FirstName||' '||a.MiddleName||' '||a.LastName EmployeeName,a.EmployeeNumber";

            // This first piece stops inside the quoted OrgId value, and the next piece opens with
            // the closing quote, so the two strings must be edited together.
            string Cause = " where a.org_id = b.org_id and a.EmployeeID = b.EmployeeID and a.ORG_ID='" +
                model.OrgId.ToString();

            // An assignment counts when it starts on or before the chosen period's STARTDATE and
            // either has no DateTo or ends on or after that date. An assignment that begins after
            // the period's start date is therefore left out, even if it falls inside the period.
            Cause = Cause + "' and b.org_id = prc.org_id and b.PayrollCalanderID = prc.PayrollCalanderID " +
                "and ptpd.org_id = prc.org_id and ptpd.PayrollCalanderID = prc.PayrollCalanderID " +
                "and b.PayrollCalanderID='" + model.PayrollCalanderID.ToString() +
                "' and ptpd.PayPeriodsDatesID='" + model.PayTimePeriodDatesID.ToString() +
                "' and a.ORG_ID='" + model.OrgId.ToString() + "' and b.DateFrom <= ptpd.STARTDATE "
                +" and ((b.DateTo is NULL) OR (b.DateTo >= ptpd.STARTDATE)) order by a.FirstName ";

            string sql = new StringBuilder("select ").Append(Columns).Append(" from ").Append(Tables).Append(" ").Append(Cause).ToString();
            return DB.ExecuteQuery(sql);
        }

        // Payroll Run List of TimePeriod
        public DataTable GetRunPaytimePeriod(CommonParamsDataModel model)
        {
            string Tables = "PayTimePeriodsDates";
            string Columns = "PayPeriodsDatesID,PeriodName";
            // Lists the calendar's periods whose PayrollRunStatus is '1'. Sorting Status
            // descending puts 'Open' ahead of 'Close', since 'O' sorts after 'C', and within each
            // status the highest PayPeriodsDatesID comes first.
            string Cause = " where PayrollCalanderID='" + model.PayrollCalanderID.ToString() + "' and PayrollRunStatus='1' and ORG_ID='"
                          + model.OrgId.ToString() + "' order by Status desc, PayPeriodsDatesID desc ";

            string sql = new StringBuilder("select ").Append(Columns).Append(" from ").Append(Tables).Append(" ").Append(Cause).ToString();
            return DB.ExecuteQuery(sql);
        }

        public DataTable GetElementSets(CommonParamsDataModel model)
        {
            // Only element set headers flagged Active='1' are returned, sorted by name.
            return GetOrgParameter(model, "ElementSetHeader", " and Active='1' order by ElementSetName ");
        }

        public DataTable GetAssignedElements(CommonParamsDataModel model)
        {
            string Tables = "PayElements a";
            string Columns = "a.ElementID,ElementName";
            // Returns elements of the organization that have at least one ElementEntriesDetail row
            // for the given calendar and period. GetNotAssignedElements uses the same subquery
            // with NOT IN to list the rest.
            string Cause = " where a.ORG_ID='" + model.OrgId.ToString() + "' and a.ElementID in ( select ElementID from ElementEntriesDetail where ORG_ID='"
                    + model.OrgId.ToString() + "' and  PayRollCalanderID='" + model.PayrollCalanderID.ToString() + "'"
                    + " and PayPeriodsDatesID='" + model.PayTimePeriodDatesID.ToString() + "') order by ElementName ";

            string sql = new StringBuilder("select ").Append(Columns).Append(" from ").Append(Tables).Append(" ").Append(Cause).ToString();
            return DB.ExecuteQuery(sql);
        }

        public DataTable GetNotAssignedElements(CommonParamsDataModel model)
        {
            string Tables = "PayElements a";
            string Columns = "a.ElementID,ElementName";
            // Keep this subquery in step with GetAssignedElements so that the two lists stay
            // complementary.
            string Cause = " where a.ORG_ID='" + model.OrgId.ToString() + "' and a.ElementID not in ( select ElementID from ElementEntriesDetail where ORG_ID='"
                    + model.OrgId.ToString() + "' and PayRollCalanderID='" + model.PayrollCalanderID.ToString() + "'"
                    + " and PayPeriodsDatesID='" + model.PayTimePeriodDatesID.ToString() + "') order by ElementName ";

            string sql = new StringBuilder("select ").Append(Columns).Append(" from ").Append(Tables).Append(" ").Append(Cause).ToString();
            return DB.ExecuteQuery(sql);
        }
        public DataTable GetLoanRequestData(CommonParamsDataModel model)
        {
            StringBuilder sql = new StringBuilder();
            // SUPERVISORNO comes from the employee's Assignments row, while SUPERVISOR_NAME comes
            // from the active supervisor recorded for this request in
            // EMPLOYEE_LEVEL_SUPERVISORS_T. The two values are drawn from different tables.
            sql.Append("select ass.SUPERVISORNO, emp.FirstName || ' ' || emp.MiddleName || ' ' || emp.LastName as SUPERVISOR_NAME, ");
            sql.Append("c.DESCRIPTION AS APPROVAL_STATUS_DESC, lv.DESCRIPTION AS LOAN_TYPE_DESC, lrt.DESCRIPTION AS LOAN_REASON_TYPE_DESC, ");
            // Three dates are formatted with DateFormats.DD_MM_YYYY under their own column names,
            // and tk.* then adds every raw loan column as well.
            sql.Append("to_char(tk.LOAN_START_DATE, '").Append(DateFormats.DD_MM_YYYY).Append("') as LOAN_START_DATE, ");
            sql.Append("to_char(tk.PAY_BACK_DATE, '").Append(DateFormats.DD_MM_YYYY).Append("') as PAY_BACK_DATE, ");
            sql.Append("to_char(tk.CREATION_DATE, '").Append(DateFormats.DD_MM_YYYY).Append("') as CREATION_DATE, tk.* ");
            sql.Append("from HCM.LOAN_REQUEST_T tk ");
            // Each coded column gets its text through a header/detail pair. The header is picked
            // by SETUP_NAME, and the detail row by matching APPLICATION_ID, SETUP_ID and an
            // ABBREVIATION equal to the loan's code. Because these are left joins, a code with no
            // setup row still returns the loan, with a null description.
            sql.Append("left join GEN_PARAM_SETUPHD_T b on tk.ORG_ID=b.ORG_ID and b.SETUP_NAME='APPROVAL STATUS' ");
            sql.Append("left join GEN_PARAM_SETUP_DTL_T c ON b.ORG_ID=c.ORG_ID and b.APPLICATION_ID=c.APPLICATION_ID and b.SETUP_ID=c.SETUP_ID and tk.APROVAL_STATUS = c.ABBREVIATION ");
            sql.Append("left join GEN_PARAM_SETUPHD_T lt on tk.ORG_ID=lt.ORG_ID and lt.SETUP_NAME='LOAN TYPE' ");
            sql.Append("left join GEN_PARAM_SETUP_DTL_T lv ON lt.ORG_ID=lv.ORG_ID and lt.APPLICATION_ID=lv.APPLICATION_ID and lt.SETUP_ID=lv.SETUP_ID and tk.LOAN_TYPE = lv.ABBREVIATION ");
            sql.Append("left join GEN_PARAM_SETUPHD_T lr on tk.ORG_ID=lr.ORG_ID and lr.SETUP_NAME='LOAN REASON TYPE' ");
            sql.Append("left join GEN_PARAM_SETUP_DTL_T lrt ON lr.ORG_ID=lrt.ORG_ID and lr.APPLICATION_ID=lrt.APPLICATION_ID and lr.SETUP_ID=lrt.SETUP_ID and tk.LOAN_REASON_TYPE = lrt.ABBREVIATION ");
            // Left joins keep loans that lack an assignment or an active supervisor. A loan with
            // several assignment rows or several active supervisors appears once per match.
            sql.Append("LEFT JOIN Assignments ass ON ass.ORG_ID = tk.ORG_ID and ass.EMPLOYEEID = tk.EMPLOYEE_ID ");
            // Supervisor rows are tied to this loan by comparing LOAN_REQ_ID with the
            // leave_request_id column, and only active ones (is_supervisor_active='Y') are joined.
            sql.Append("left join EMPLOYEE_LEVEL_SUPERVISORS_T es on tk.org_id=es.org_id and tk.LOAN_REQ_ID=es.leave_request_id and tk.employee_id=es.employee_id and es.is_supervisor_active='Y' ");
            sql.Append("LEFT JOIN Employee emp ON emp.ORG_ID = es.ORG_ID and emp.EMPLOYEEID = es.SUPERVISOR_ID ");
            sql.Append("where tk.EMPLOYEE_ID='").Append(model.EmployeeID).Append("' AND tk.org_id='").Append(model.OrgId).Append("' ");
            int LoanReqId = model.Loan_Req_Id;
            // A Loan_Req_Id of zero or less lists all of the employee's loans in the organization.
            // A positive value narrows the result to that one request.
            if (LoanReqId > 0)
                sql.Append(" AND tk.loan_req_Id =" + model.Loan_Req_Id.ToString());
            // The highest LOAN_REQ_ID comes first.
            sql.Append(" order by LOAN_REQ_ID desc");

            return DB.ExecuteQuery(sql.ToString());
        }

        public DataTable GetOrganizationWithParent(CommonParamsDataModel  model)
        {
            // Each organization is returned with its parent's name from a self join on
            // ParentOrganizationID, its location name from Locations, and its type description.
            StringBuilder query = new StringBuilder(" select  a.ORG_ID,a.OrganizationName, a.OrganizationType,a.LocationID, a.Address, a.ParentOrganizationID,a.PHONE_NUM,a.EXTENSION,a.EMAIL  ,a.NTN, a.SalesTaxNo, a.Active, a.OrganizationID, ");
            query.Append("  b.OrganizationName ParentOrganization  ," + "to_char(a.DateFrom,'" + DateFormats.DD_MM_YYYY + "') DateFrom," + "to_char(a.DateTo,'" + DateFormats.DD_MM_YYYY + "') DateTo, e.DESCRIPTION ORG_TYPE_DESC, c.NAME LOCATION_DESC  ");
            query.Append("  from Organizations a " +
                                " left outer join Organizations b on (a.ParentOrganizationID = b.OrganizationID) " +
                                " left join Locations c on (a.LocationID = c.ID) " +
                                "  ");
            query.Append("  LEFT JOIN GEN_PARAM_SETUPHD_T d ON d.SETUP_NAME='Organization Type'");
            query.Append(" and a.ORG_ID=d.ORG_ID");
            query.Append("  left join GEN_PARAM_SETUP_DTL_T e ");
            query.Append("  on d.ORG_ID=e.ORG_ID AND d.APPLICATION_ID=e.APPLICATION_ID AND d.SETUP_ID=e.SETUP_ID and ");
            // OrganizationType is turned to text with to_char before it is matched against
            // ABBREVIATION.
            query.Append("  e.ABBREVIATION=to_char(a.OrganizationType) ");
            // The WHERE tests columns of d, so organizations with no matching 'Organization Type'
            // header for AppId and OrgId drop out even though d is left joined. This is also the
            // statement's sole ORG_ID filter.
            query.Append(" where d.APPLICATION_ID='" + model.AppId.ToString() + "' AND d.ORG_ID= " + model.OrgId.ToString());
            return DB.ExecuteQuery(query.ToString());
        }

        public DataTable GetEmployeeSalaryComponents(CommonParamsDataModel model)
        {
            // The inline view b gathers the active 'Component Type' descriptions for AppId and
            // OrgId. Components whose ComponentTypeID has no such row still come back, with a null
            // Name.
            StringBuilder query = new StringBuilder("select a.ComponentID, a.ComponentTypeID, b.Name, a.ComponentChangeAmount, a.ComponentChangePercentage, a.SalaryID, a.Active " +
            " from per_pay_salary_components a left outer join (SELECT a.ORG_ID, b.ABBREVIATION, b.DESCRIPTION Name "+
            " FROM GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b "+
            " WHERE a.ORG_ID = b.ORG_ID  AND a.APPLICATION_ID = b.APPLICATION_ID "+
           " AND a.SETUP_ID = b.SETUP_ID AND a.APPLICATION_ID = '" + model.AppId.ToString() + "' AND a.ORG_ID = '" + model.OrgId.ToString() + "'" +
            " AND a.SETUP_NAME = 'Component Type' AND b.ACTIVE = 'Y'  ) b on (a.ORG_ID = b.org_id and a.ComponentTypeID = b.ABBREVIATION) ");
            // Returns the components of one salary record, ordered by component type.
            query.Append(" where a.SalaryID='" + model.SalaryId.ToString() + "' AND a.ORG_ID='" + model.OrgId.ToString() + "' order by a.ComponentTypeID");


            return DB.ExecuteQuery(query.ToString());
        }

         public DataTable GetPaytimePeriods(CommonParamsDataModel model)
        {
            // Start dates come back in three forms: DD_MM_YYYY text, the full month name with the
            // year, and a short month-year. TO_CHAR with 'Month' pads the name to a fixed width,
            // so trim removes the trailing spaces before '-' and the year are added.
            StringBuilder SQL = new StringBuilder(" select PayPeriodsDatesID,PeriodName,PeriodNumber,PeriodType,Status," +
                "to_char(StartDate,'" + DateFormats.DD_MM_YYYY + "') StartDate, trim(TO_CHAR(StartDate, 'Month'))||'-'||TO_CHAR(StartDate, 'yyyy') StartDateMonthFormatted," +
                " to_char(StartDate,'mon-yyyy') StartDateMonth, to_char(EndDate,'" + DateFormats.DD_MM_YYYY + "') EndDate, c.DESCRIPTION PeriodTypeDesc ");
            SQL.Append(" from PayTimePeriodsDates a, GEN_PARAM_SETUPHD_T b, GEN_PARAM_SETUP_DTL_T c");
            SQL.Append(" where PayrollCalanderID='" + model.PayrollCalanderID.ToString() + "' and a.Status in ('Open','Close') ");
            // The lookup tables b and c are inner joined through the WHERE clause, so a period
            // whose PeriodType has no 'Period Type' detail row for OrgId is left out.
            SQL.Append(" AND b.ORG_ID='" + model.OrgId.ToString() + "' and b.ORG_ID = c.ORG_ID and b.APPLICATION_ID = c.APPLICATION_ID ");
            SQL.Append(" and b.SETUP_ID = c.SETUP_ID and c.ABBREVIATION = TO_CHAR(a.PeriodType) ");
            SQL.Append(" and b.SETUP_NAME='Period Type' ");
            // Open periods come before closed ones, then the latest EndDate, then the highest
            // PeriodNumber.
            SQL.Append(" order by a.Status desc,a.EndDate desc,a.PeriodNumber desc ");

            return DB.ExecuteQuery(SQL.ToString());
        }

         public DataTable GetEmployees(CommonParamsDataModel model)
         {
             // EmployeeNumber prefers the number on the AssignmentHistory row covering the
             // period's start date. When no such row exists, nvl falls back to the employee's
             // current number.
             StringBuilder SQL = new StringBuilder("Select a.EmployeeID,a.FirstName||' '||a.MiddleName||' '||a.LastName EmployeeName, nvl(h.employeeNumber, a.EmployeeNumber )EmployeeNumber");
             SQL.Append(" from Employee a");
             SQL.Append(" inner join Assignments b on(a.org_id = b.org_id and a.employeeid = b.employeeid and b.payrollcalanderid = '" + model.PayrollCalanderID.ToString() + "')");
             SQL.Append(" inner join PayTimePeriodsDates p on(b.org_id = p.org_id and b.PayRollCalanderId = p.PayRollCalanderId and p.PayPeriodsDatesId = '" + model.PayTimePeriodDatesID.ToString() + "')");
             // An employee with several history rows covering that start date appears once per
             // row.
             SQL.Append(" left join AssignmentHistory h on(b.org_id = h.org_id and b.employeeid = h.employeeid and p.startdate >= h.datefrom and p.startdate <= h.dateto)"); 
             SQL.Append(" where b.PayrollCalanderID = '" + model.PayrollCalanderID.ToString() + "' and a.ORG_ID = '" + model.OrgId.ToString() + "' ");
             // Keeps only assignments whose grade is mapped to LoggedUserId in
             // grades_user_mapping, so the list depends on which user asks.
             SQL.Append("and b.gradeid in (select distinct gradeid from grades_user_mapping where org_id='" + model.OrgId.ToString() + "' and employee_id='" + model.LoggedUserId + "')");
             // Further keeps employees that have an assignment on the calendar and an
             // ElementEntriesHeader row for that calendar whose PeriodNumber equals
             // PayTimePeriodDatesID.
             SQL.Append(" AND a.EMployeeID IN ( select DISTINCT emp.EmployeeID FROM Assignments asg, Employee emp FULL OUTER JOIN EndEmployment ee ON ee.EmployeeID = emp.EmployeeID WHERE    emp.EmployeeID = asg.EmployeeID  AND asg.PayRollCalanderID = '" + model.PayrollCalanderID.ToString() + "'    AND emp.EmployeeID IN (    SELECT        EmployeeID    FROM ElementEntriesHeader WHERE PayRollCalanderID = '" + model.PayrollCalanderID.ToString() + "' AND PeriodNumber = '" + model.PayTimePeriodDatesID.ToString() + "')) ");
             SQL.Append(" order by a.FirstName ");

             return DB.ExecuteQuery(SQL.ToString());
         }

         public DataTable GetElement(CommonParamsDataModel model)
         {
             // Returns each element that has entries for the calendar and period. DISTINCT
             // collapses the many detail rows one element can have.
             StringBuilder SQL = new StringBuilder("select distinct a.ElementID,ElementName ");
             SQL.Append(" from PayElements a, ElementEntriesDetail b ");
             SQL.Append("where a.ElementID = b.ElementID and b.PayRollCalanderID='" + model.PayrollCalanderID.ToString() + "' and b.PayPeriodsDatesID='" + model.PayTimePeriodDatesID.ToString() + "' order by ElementName ");

             return DB.ExecuteQuery(SQL.ToString());
         }

         public DataTable GetTasksData(CommonParamsDataModel model)
         {
             // Returns the objectives of LoggedUserId under plan PlanId, with the plan's name. The
             // inner join drops objectives whose plan row is missing, and both values are appended
             // unquoted.
             StringBuilder sql = new StringBuilder("select P.PLAN_NAME,O.OBJECTIVE_ID,O.EMPLOYEE_PLAN_ID,O.SUBMISSION_STATUS,O.ORG_ID,O.USER_ID,O.NAME," +
                 "TO_CHAR(O.START_DATE,'" + DateFormats.DD_MM_YYYY + "') START_DATE,TO_CHAR(O.TARGET_COMPLETION_DATE,'" + DateFormats.DD_MM_YYYY + "') TARGET_COMPLETION_DATE , O.DETAILS, O.KPI ");
             sql.Append(" from HR_EMPLOYEE_PLAN_OBJECTIVES_T O INNER JOIN HR_PLAN_SETUP_T P" +
                               " ON P.ORG_ID = O.ORG_ID AND P.PLAN_SETUP_ID = O.EMPLOYEE_PLAN_ID");
             sql.Append(" where O.USER_ID=" + model.LoggedUserId + " AND O.ORG_ID=" + model.OrgId.ToString() + "  AND O.EMPLOYEE_PLAN_ID=" + model.PlanId);


             return DB.ExecuteQuery(sql.ToString());
         }

         public DataTable GetHistory(CommonParamsDataModel model)
         {
             // Returns history rows for EmployeeID under PlanId, each with its status text from
             // the 'SUBMISSION STATUS' lookup, highest code first. GetHistry builds this same
             // statement, so the two must be changed together to stay alike.
             StringBuilder sql = new StringBuilder("select h.code,H.USER_ROLE,H.CREATED_BY,to_char(H.CREATION_DATE,'" + DateFormats.DD_MM_YYYY + "')CREATION_DATE,B.DESCRIPTION,H.RETURN_REASON");
             sql.Append(" from HR_EMPLOYEE_PLAN_OBJ_HISTORY_T H");
             sql.Append(" left outer join GEN_PARAM_SETUPHD_T a on a.ORG_ID = h.org_id" +
                    "   AND a.APPLICATION_ID = '" + model.AppId.ToString() + "' and a.SETUP_NAME = 'SUBMISSION STATUS' ");
             sql.Append(" left outer join GEN_PARAM_SETUP_DTL_T b on a.ORG_ID = b.ORG_ID and " +
                 " a.SETUP_ID = b.SETUP_ID AND a.APPLICATION_ID = b.APPLICATION_ID and b.ABBREVIATION = H.STATUS ");
             sql.Append(" WHERE H.ORG_ID=" + model.OrgId.ToString() + " and H.EMPLOYEEID=" + model.EmployeeID.ToString() + " and H.EMPLOYEE_PLAN_ID=" + model.PlanId +" order by h.code desc");

             return DB.ExecuteQuery(sql.ToString());
         }

         public DataTable GetCompetencyData(CommonParamsDataModel model)
         {
             // RATING_LOV and DESCRIPTION are constant empty columns added to each row, and
             // DISTINCT removes repeats from the template join. GetCompetencyDataPM builds the
             // same statement.
             StringBuilder sql = new StringBuilder("select distinct " +
                        " t.ORG_ID, t.COMPETENCY_LIST_ID, t.COMPETENCY_LIST_NAME, t.COMPETENCY_LIST_DESCRIPTION, '' as RATING_LOV, '' as DESCRIPTION  ");
             sql.Append(" from HR_PLAN_SETUP_T P  " +
                  " inner join HR_COMPETENCY_TEMPLATE_T c on c.ORG_ID=P.ORG_ID AND P.COMPETENCY_TEMPLATE_ID=c.COMPETENCY_ID " +
                " INNER JOIN HR_COMPETENCY_LIST_T t ON T.ORG_ID=P.ORG_ID AND c.COMPETENCY_ID=T.COMPETENCY_ID");
             sql.Append(" where P.PLAN_SETUP_ID=" + model.PlanId + " AND P.ORG_ID=" + model.OrgId.ToString());
              return DB.ExecuteQuery(sql.ToString());
         }

         public DataTable GetPlans(CommonParamsDataModel model)
         {
             // Returns one row per plan, user and status combination, with SUM(O.WEIGHTAGE)
             // totalling the objective weights. Every other selected column must stay in the GROUP
             // BY list.
             StringBuilder sql = new StringBuilder(" select P.COMPETENCY_MULTIRATOR,P.OBJECTIVE_PERCENTAGE,P.COMPETENCY_PERCENTAGE,P.OBJECTIVE_MULTIRATOR," +
                    " P.MULTIRATOR,mb.DESCRIPTION OBJ_MANAGER_STATUS, b.DESCRIPTION SUBMISSION,MR.STATUS,ORG.ORGANIZATIONNAME,gb.DESCRIPTION STATUS_VAL,E.FIRSTNAME,O.SUBMISSION_STATUS,P.OBJECTIVE_PERCENTAGE,P.ORG_ID,P.PLAN_SETUP_ID,P.PLAN_NAME,P.PLAN_YEAR,P.COMPETENCY_PERCENTAGE ,SUM(O.WEIGHTAGE)WEIGHTAGE,O.USER_ID");

             sql.Append(" from HR_EMPLOYEE_PLAN_OBJECTIVES_T O INNER JOIN  HR_PLAN_SETUP_T P ON O.ORG_ID=P.ORG_ID " +
                    " AND O.EMPLOYEE_PLAN_ID=P.PLAN_SETUP_ID");
             // The manager review is matched on ManagerID, so MR.STATUS and OBJ_MANAGER_STATUS are
             // null when that manager has no review row.
             sql.Append(" LEFT JOIN HR_OBJ_MANAGER_REVIEW_T MR ON O.ORG_ID=MR.ORG_ID AND O.USER_ID=MR.USER_ID AND O.EMPLOYEE_PLAN_ID=MR.EMPLOYEE_PLAN_ID AND MR.MANAGER_ID=" + model.ManagerID);

             sql.Append(" left outer join GEN_PARAM_SETUPHD_T a on a.ORG_ID = O.org_id" +
               "   AND a.APPLICATION_ID='" + model.AppId.ToString() + "'" +
               " and a.SETUP_NAME='SUBMISSION STATUS' ");
             sql.Append(" left outer join GEN_PARAM_SETUP_DTL_T b on a.ORG_ID= b.ORG_ID and " +
                 " a.SETUP_ID=b.SETUP_ID AND a.APPLICATION_ID=b.APPLICATION_ID and b.ABBREVIATION=O.SUBMISSION_STATUS");

             sql.Append(" left outer join EMPLOYEE E ON E.ORG_ID=O.ORG_ID AND E.EMPLOYEEID=O.USER_ID  ");
             // The inner joins to ASSIGNMENTS and ORGANIZATIONS require the employee to have an
             // assignment in an existing organization, and objectives without one drop out.
             sql.Append(" INNER JOIN ASSIGNMENTS ASS ON E.ORG_ID=ASS.ORG_ID AND E.EMPLOYEEID=ASS.EMPLOYEEID INNER JOIN ORGANIZATIONS ORG" +
              " ON ORG.ORG_ID = E.ORG_ID AND ASS.ORGANIZATIONID = ORG.ORGANIZATIONID");

             sql.Append(" left outer join HR_APPRAISAL_STATUS_T app ON app.ORG_ID=o.ORG_ID AND app.EMPLOYEE_PLAN_ID=o.EMPLOYEE_PLAN_ID AND APP.USER_ID=O.USER_ID ");
             
              // Three copies of the 'SUBMISSION STATUS' lookup decode three different codes. b
              // decodes the objective's status, gb the appraisal status from
              // HR_APPRAISAL_STATUS_T, and mb the manager review status.
              sql.Append(" left outer join GEN_PARAM_SETUPHD_T ga on ga.ORG_ID = o.org_id" +
                "   AND ga.APPLICATION_ID=" + model.AppId.ToString() + " and ga.SETUP_NAME='SUBMISSION STATUS'   ");
              sql.Append(" left outer join GEN_PARAM_SETUP_DTL_T gb on ga.ORG_ID= gb.ORG_ID and " +
                  " ga.SETUP_ID=gb.SETUP_ID AND ga.APPLICATION_ID=gb.APPLICATION_ID and gb.ABBREVIATION=app.STATUS");
              sql.Append(" left outer join GEN_PARAM_SETUPHD_T ma on ma.ORG_ID = o.org_id" +
                "   AND ma.APPLICATION_ID=" + model.AppId.ToString() + " and ma.SETUP_NAME='SUBMISSION STATUS'   ");
              sql.Append(" left outer join GEN_PARAM_SETUP_DTL_T mb on ma.ORG_ID= mb.ORG_ID and " +
                  " ma.SETUP_ID=mb.SETUP_ID AND ma.APPLICATION_ID=mb.APPLICATION_ID and mb.ABBREVIATION=mr.STATUS");
              // PlanId and LoggedUserId sit inside IN (...), so a comma-separated value such as
              // "3,4" matches several plans or users. Objectives with SUBMISSION_STATUS 'D' are
              // excluded.
              sql.Append(" WHERE P.ORG_ID=" + model.OrgId.ToString() + " and o.EMPLOYEE_PLAN_ID IN(" + model.PlanId + ")  AND O.USER_ID in (" + model.LoggedUserId + ")  AND O.SUBMISSION_STATUS<>'D'");


              sql.Append(" GROUP BY (P.COMPETENCY_MULTIRATOR,P.OBJECTIVE_MULTIRATOR,P.MULTIRATOR,mb.DESCRIPTION,gb.DESCRIPTION,MR.STATUS,P.OBJECTIVE_PERCENTAGE,P.ORG_ID,P.PLAN_SETUP_ID,O.USER_ID,P.PLAN_NAME,ORG.ORGANIZATIONNAME,E.FIRSTNAME,P.PLAN_YEAR,P.COMPETENCY_PERCENTAGE,O.SUBMISSION_STATUS,B.DESCRIPTION) order by p.plan_setup_id desc");
             return DB.ExecuteQuery(sql.ToString());
         }

         public DataTable GetHistry(CommonParamsDataModel model)
         {
             // This builds the same statement as GetHistory.
             StringBuilder sql = new StringBuilder("select h.code,H.USER_ROLE,H.CREATED_BY,to_char(H.CREATION_DATE,'" + DateFormats.DD_MM_YYYY + "')CREATION_DATE,B.DESCRIPTION,H.RETURN_REASON");
             sql.Append(" from HR_EMPLOYEE_PLAN_OBJ_HISTORY_T H");
             sql.Append(" left outer join GEN_PARAM_SETUPHD_T a on a.ORG_ID = h.org_id" +
                    "   AND a.APPLICATION_ID = '" + model.AppId.ToString() + "' and a.SETUP_NAME = 'SUBMISSION STATUS' ");
             sql.Append(" left outer join GEN_PARAM_SETUP_DTL_T b on a.ORG_ID = b.ORG_ID and " +
                 " a.SETUP_ID = b.SETUP_ID AND a.APPLICATION_ID = b.APPLICATION_ID and b.ABBREVIATION = H.STATUS ");
             sql.Append(" WHERE H.ORG_ID=" + model.OrgId.ToString() + " and H.EMPLOYEEID=" + model.EmployeeID.ToString() + " and H.EMPLOYEE_PLAN_ID=" + model.PlanId + " order by h.code desc");

             return DB.ExecuteQuery(sql.ToString());
         }

         public DataTable GetCompetencyDataPM(CommonParamsDataModel model)
         {
             // This builds the same statement as GetCompetencyData.
             StringBuilder sql = new StringBuilder(" select distinct " +
                  " t.ORG_ID,   t.COMPETENCY_LIST_ID,  t.COMPETENCY_LIST_NAME,  t.COMPETENCY_LIST_DESCRIPTION,  '' as RATING_LOV,  '' as DESCRIPTION  ");
             sql.Append(" from HR_PLAN_SETUP_T P " +
             " inner join HR_COMPETENCY_TEMPLATE_T c on c.ORG_ID=P.ORG_ID AND P.COMPETENCY_TEMPLATE_ID=c.COMPETENCY_ID" +
             " INNER JOIN HR_COMPETENCY_LIST_T t ON T.ORG_ID=P.ORG_ID AND c.COMPETENCY_ID=T.COMPETENCY_ID");
             sql.Append(" where P.PLAN_SETUP_ID="+model.PlanId +" AND P.ORG_ID=" + model.OrgId.ToString());
              return DB.ExecuteQuery(sql.ToString());
         }

         public DataTable GetObjectiveData(CommonParamsDataModel model)
         {
             // Returns each objective of LoggedUserId in plan PlanId with its category description
             // from 'OBJECTIVE CATEGORY' and its plan name. COMMENTS and Action are constant empty
             // columns.
             StringBuilder sql = new StringBuilder(" select distinct o.ORG_ID, o.EMPLOYEE_PLAN_ID,o.OBJECTIVE_ID, o.NAME,o.USER_ID,o.DETAILS, o.CATEGORY, f.DESCRIPTION as CATEGORY_NAME,o.KPI," + 
                 "to_char(o.TARGET_COMPLETION_DATE,'" + DateFormats.DD_MM_YYYY + "')TARGET_COMPLETION_DATE,to_char(O.START_DATE,'" + DateFormats.DD_MM_YYYY + "')START_DATE,p.PLAN_NAME, ");
             sql.Append(" o.WEIGHTAGE,o.COMPLETION_PERCENTAGE,o.REMARKS, '' as COMMENTS, '' as Action ");
             sql.Append(" from HR_EMPLOYEE_PLAN_OBJECTIVES_T o ");
             sql.Append(" left outer join GEN_PARAM_SETUPHD_T a on a.ORG_ID = O.org_id" +
             "   AND a.APPLICATION_ID = '" + model.AppId.ToString() + "' and a.SETUP_NAME = 'OBJECTIVE CATEGORY'");
             sql.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T f ON a.ORG_ID= f.ORG_ID and " +
                 " a.SETUP_ID=f.SETUP_ID AND a.APPLICATION_ID=f.APPLICATION_ID and " +
                 " o.CATEGORY = f.ABBREVIATION");
             // Being a left join, this keeps objectives whose plan row is missing, unlike the
             // inner join in GetTasksData.
             sql.Append("    left join HR_PLAN_SETUP_T p on p.PLAN_SETUP_ID = o.EMPLOYEE_PLAN_ID and p.ORG_ID=o.ORG_ID");
             sql.Append("    where o.ORG_ID=" + model.OrgId.ToString());
             sql.Append("    and o.EMPLOYEE_PLAN_ID =" + model.PlanId);
             sql.Append(" AND O.USER_ID=" + model.LoggedUserId);
              return DB.ExecuteQuery(sql.ToString());
         }

    }
}
