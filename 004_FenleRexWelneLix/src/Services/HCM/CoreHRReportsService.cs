/*
 * Builds and runs one Oracle query for a configurable HR employee report. Each header name that
 * model.ReportHeaders reports adds one select-list column, or two for CNIC, while the FROM clause
 * and its left joins are the same whatever columns are chosen. The WHERE clause always filters by
 * organisation. It adds pay calendar and pay period filters only when those ids are non-empty, and
 * a grade-mapping filter only when the salary breakup is requested. Model text goes through
 * SqlText before it is placed inside quoted literals, and the finished string is handed to
 * DB.ExecuteQuery.
 */
using System;
using System.Linq;
using System.Web;
using FenleRex.WelneLix.Models.HCM;
using FenleRex.DordaTia.Utils;
using System.Data;
using FenleRex.WelneLix.CalvoVio;
using System.Text;

namespace FenleRex.WelneLix.Services.HCM
{
    /// <summary>
    /// Holds no state, so each GetData call builds its query from scratch and calls do not depend
    /// on one another.
    /// </summary>
    public class CoreHRReportsService
    {

        /// <summary>
        /// model.ReportHeaders and model.OrgId are used on every call, so both must be set. Header
        /// names are only tested with Contains, and a name it does not report adds no column.
        /// </summary>
        public DataTable GetData(CoreHRReports model)
        {

            // DISTINCT collapses rows that are identical in every selected column. The one-to-many
            // joins below (assets, benefits, qualifications, previous employments, assignments)
            // can still yield several rows per employee when the chosen columns differ between
            // them.
            StringBuilder sb = new StringBuilder(" select distinct ");

            // Joins four element names and their pay values into one text column, for example
            // "basic salary : 50000 , ...". In Oracle, || treats a NULL operand as empty text, so
            // a missing element leaves a gap instead of nulling the whole value.
            if (model.ReportHeaders.Contains("GROSS_SALARY_BREAKUP"))
                sb.Append(" (p.elementname||' : '|| eeh.payvalue ||' , '||p2.elementname||' : '||eeh2.payvalue||' , '||p3.elementname||' : '||eeh3.payvalue||' , '||p4.elementname||' : '||eeh4.payvalue) as GROSS_SALARY_BREAKUP,");


            // Asset and benefit columns come from allocation tables that can hold several rows per
            // employee, so selecting them can give one report row per allocation.
            if (model.ReportHeaders.Contains("ASSET_NAME"))
                sb.Append(" ASSET.ASSET_NAME,");

            if (model.ReportHeaders.Contains("ASSET_ALLOCAT_DATE"))
                sb.Append(" TO_CHAR(assetAlloc.ASSET_ALLOCATION_DATE,'DD/MM/YYYY')ASSET_ALLOCAT_DATE,");

            if (model.ReportHeaders.Contains("ASSET_RETURN_DATE"))
                sb.Append(" TO_CHAR(assetAlloc.ASSET_RETURN_DATE,'DD/MM/YYYY')ASSET_RETURN_DATE,");

            if (model.ReportHeaders.Contains("BENEFIT_NAME"))
                sb.Append(" BENEFIT.BENEFIT_NAME,");

            if (model.ReportHeaders.Contains("ENTITLEMENT_AMOUNT"))
                sb.Append(" to_char(benAlloc.ENTITLEMENT_AMOUNT,'999,999,999,9999.999')ENTITLEMENT_AMOUNT,");

            if (model.ReportHeaders.Contains("BENEFIT_START_DATE"))
                sb.Append("  TO_CHAR(benAlloc.BENEFIT_START_DATE,'DD/MM/YYYY')BENEFIT_START_DATE,");

            if (model.ReportHeaders.Contains("BENFEIT_END_DATE"))
                sb.Append(" TO_CHAR(benAlloc.BENEFIT_END_DATE,'DD/MM/YYYY')BENFEIT_END_DATE,");

            if (model.ReportHeaders.Contains("EMPLOYEE_NUMBER"))
                sb.Append(" E.EMPLOYEENUMBER AS EMPLOYEE_NUMBER,");

            if (model.ReportHeaders.Contains("CONFIRMATIONDATE"))
                sb.Append(" to_char(E.CONFIRMATIONDATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') as CONFIRMATIONDATE ,");

            if (model.ReportHeaders.Contains("BIRTH_DATE"))
                sb.Append(" to_char(E.BIRTHDATE,'" + DateFormats.DD_MM_YYYY + "') AS BIRTH_DATE,");

            if (model.ReportHeaders.Contains("NAME"))
                sb.Append(" (E.FIRSTNAME ||  ' ' || E.MIDDLENAME ||  ' ' || E.LASTNAME) NAME,");

            if (model.ReportHeaders.Contains("JOINING_DATE"))
                sb.Append(" to_char(E.DATEOFJOINING ,'" + DateFormats.DD_MM_YYYY + "') AS JOINING_DATE,");

            // Selecting CNIC also emits the gender description as a GENDER column.
            if (model.ReportHeaders.Contains("CNIC"))
                sb.Append(" E.NATIONALIDENTIFIER AS CNIC,B.DESCRIPTION GENDER,");

            if (model.ReportHeaders.Contains("CNIC_EXPIRY_DATE"))
                sb.Append(" to_char(E.CNICEXPIRY,'" + DateFormats.DD_MM_YYYY + "') AS CNIC_EXPIRY_DATE,");

            if (model.ReportHeaders.Contains("PROBATION_END_DATE"))
                sb.Append("to_char(E.PROBATIONENDDATE,'" + DateFormats.DD_MM_YYYY + "') AS PROBATION_END_DATE,");

            if (model.ReportHeaders.Contains("CURRENT_ADDRESS"))
                sb.Append(" E.CURRENTADDRESS AS CURRENT_ADDRESS,");

            if (model.ReportHeaders.Contains("PERMANENT_ADDRESS"))
                sb.Append("E.PERMANENTADDRESS AS PERMANENT_ADDRESS,");

            if (model.ReportHeaders.Contains("FATHER_NAME"))
                sb.Append(" E.FATHERNAME AS FATHER_NAME,");

            if (model.ReportHeaders.Contains("MOTHER_NAME"))
                sb.Append("E.MOTHERNAME AS MOTHER_NAME,");

            if (model.ReportHeaders.Contains("OFFICIAL_EMAIL"))
                sb.Append(" E.OFFICIALEMAIL AS OFFICIAL_EMAIL,");

            if (model.ReportHeaders.Contains("OFFICIAL_CELL_NO"))
                sb.Append(" E.OFFICIALCELLNO AS OFFICIAL_CELL_NO,");

            if (model.ReportHeaders.Contains("GENDER"))
                sb.Append(" B.DESCRIPTION GENDER,");

            if (model.ReportHeaders.Contains("EMPLOYEE_TYPE"))
                sb.Append(" d.DESCRIPTION EMPLOYEE_TYPE,");

            if (model.ReportHeaders.Contains("EMPLOYEE_STATUS"))
                sb.Append(" g.DESCRIPTION EMPLOYEE_STATUS,");

            if (model.ReportHeaders.Contains("ORGANIZATION_NAME"))
                sb.Append(" orgn.OrganizationName as ORGANIZATION_NAME,");

            if (model.ReportHeaders.Contains("POSITION_NAME"))
                sb.Append(" pos.PositionName AS POSITION_NAME,");

            // s is a second alias of Employee, reached through the assignment's SupervisorNo.
            if (model.ReportHeaders.Contains("SUPERVISOR_NAME"))
                sb.Append(" s.FirstName ||' '|| s.MiddleName||' '|| s.LastName as SUPERVISOR_NAME,");

            if (model.ReportHeaders.Contains("PAYROLL_NAME"))
                sb.Append(" PR.Name PAYROLL_NAME,");

            if (model.ReportHeaders.Contains("SHIFT_NAME"))
                sb.Append(" shf.SHIFT_NAME AS SHIFT_NAME,");

            if (model.ReportHeaders.Contains("GRADE_NAME"))
                sb.Append(" grd.Name as GRADE_NAME,");

            if (model.ReportHeaders.Contains("DEGREE_NAME"))
                sb.Append(" I.DESCRIPTION AS DEGREE_NAME,");

            if (model.ReportHeaders.Contains("DEGREE_END_DATE"))
                sb.Append("to_char(QA.COMPLETIONDATE,'" + DateFormats.DD_MM_YYYY + "') DEGREE_END_DATE,");

            if (model.ReportHeaders.Contains("PREVIOUS_EMP_NAME"))
                sb.Append(" pe.Employer as PREVIOUS_EMP_NAME,");

            if (model.ReportHeaders.Contains("PREVIOUS_EMP_JOB"))
                sb.Append(" pe.JobTitle PREVIOUS_EMP_JOB,");

            if (model.ReportHeaders.Contains("BANK_NAME"))
                sb.Append("pm.BANK_NAME as BANK_NAME,");

            if (model.ReportHeaders.Contains("BRANCH_NAME"))
                sb.Append(" pm.BRANCH_NAME as BRANCH_NAME,");

            if (model.ReportHeaders.Contains("BRANCH_CODE"))
                sb.Append("pm.BRANCH_CODE as BRANCH_CODE,");

            if (model.ReportHeaders.Contains("ACCOUNT_NO"))
                sb.Append("pm.ACCOUNT_NO as ACCOUNT_NO,");
            if (model.ReportHeaders.Contains("IBAN"))
                sb.Append("pm.IBAN as IBAN,");

            if (model.ReportHeaders.Contains("LOCATION_NAME"))
                sb.Append("LOC.Name as LOCATION_NAME,");
            if (model.ReportHeaders.Contains("PERSONALCELLNO"))
                sb.Append("E.PersonalCellNo AS PERSONALCELLNO, ");
                
            // rs is the ranked salary subquery joined below, so this gives one SALARY value per
            // employee.
            if (model.ReportHeaders.Contains("SALARY"))
                sb.Append(" rs.SALARY,");
            // Every optional column above ends with a comma, and this fixed column closes the
            // list. The SELECT therefore stays valid even when no header matches.
            sb.Append("'1' AS EMPTY_COLUMN");
            sb.Append(" from ");
            sb.Append(" Employee e");
            // Pay elements are matched by lowercased name, so a stored name such as 'Basic Salary'
            // still equals 'basic salary'.
            sb.Append(" LEFT join payelements p on (e.org_id=p.org_id and lower(p.elementname)='basic salary') ");
            sb.Append("  left join  elemententriesdetail eeh on (eeh.org_id=e.org_id and eeh.employeeid=e.employeeid and eeh.elementid=p.elementid )");
            sb.Append("  LEFT join payelements p2 on (p.org_id=p2.org_id and  lower(p2.elementname)='cost of living allowance') ");
            // eeh2, eeh3 and eeh4 are keyed on eeh's calendar and pay period. All four breakup
            // values therefore come from the same period as the basic salary entry, and they stay
            // NULL when eeh has no row.
            sb.Append("  left join elemententriesdetail eeh2 on(eeh.org_id=eeh2.org_id and eeh.payrollcalanderid=eeh2.payrollcalanderid");
            sb.Append("  and eeh.payperiodsdatesid=eeh2.payperiodsdatesid and eeh.employeeid=eeh2.employeeid and eeh2.elementid=p2.elementid )");
            sb.Append("  LEFT join payelements p3 on (e.org_id=p3.org_id  and lower(p3.elementname)='house rent')");
            sb.Append("  left join elemententriesdetail eeh3 on(eeh.org_id=eeh3.org_id and eeh.payrollcalanderid=eeh3.payrollcalanderid and eeh.payperiodsdatesid=eeh3.payperiodsdatesid and eeh.employeeid=eeh3.employeeid and eeh3.elementid=p3.elementid)");
            sb.Append("  LEFT join payelements p4 on (e.org_id=p4.org_id  and lower(p4.elementname)='utility allowance') ");
            sb.Append("  left join elemententriesdetail eeh4 on(eeh.org_id=eeh4.org_id and eeh.payrollcalanderid=eeh4.payrollcalanderid and  eeh.payperiodsdatesid=eeh4.payperiodsdatesid and eeh.employeeid=eeh4.employeeid and eeh4.elementid=p4.elementid)");

            // Asset and benefit lookups are left joins, so employees without allocations still
            // appear with NULL columns.
            sb.Append(" left outer join HR_EMPLOYEE_ASSET_ALLOCATION_T assetAlloc on (assetAlloc.ORG_ID=E.ORG_ID AND assetAlloc.EMPLOYEEID=E.EMPLOYEEID)");
            sb.Append(" LEFT OUTER JOIN HR_ASSET_T ASSET ON (assetAlloc.ORG_ID=ASSET.ORG_ID AND assetAlloc.ASSET_ID=ASSET.ASSET_ID)");
            sb.Append(" LEFT OUTER JOIN HR_EMPLOYEE_BEN_ALLOCATION_T benAlloc on (benAlloc.ORG_ID=E.ORG_ID AND benAlloc.EMPLOYEEID=E.EMPLOYEEID)");
            sb.Append(" LEFT OUTER JOIN HR_BENEFITS_T BENEFIT ON (benAlloc.ORG_ID=BENEFIT.ORG_ID AND benAlloc.BENEFIT_ID=BENEFIT.BENEFIT_ID)");

            // Each header/detail pair turns an employee code into a description. The header row is
            // found by SETUP_NAME for the HRMS application, and the detail row by an ABBREVIATION
            // that equals the employee's code. TO_CHAR lets the comparison be made as text.
            sb.Append(" left outer join GEN_PARAM_SETUPHD_T a on a.ORG_ID = e.org_id   AND a.APPLICATION_ID = " + ProjectGlobalValues.HRMSAppId + " and a.SETUP_NAME = 'Gender'");
            sb.Append(" left outer join GEN_PARAM_SETUP_DTL_T b on a.ORG_ID = b.ORG_ID and a.SETUP_ID = b.SETUP_ID AND a.APPLICATION_ID = b.APPLICATION_ID and b.ABBREVIATION = TO_CHAR(e.Gender)");
            sb.Append(" left outer join GEN_PARAM_SETUPHD_T c on c.ORG_ID = e.org_id   AND c.APPLICATION_ID = " + ProjectGlobalValues.HRMSAppId + " and c.SETUP_NAME = 'Person Type'");
            sb.Append(" left outer join GEN_PARAM_SETUP_DTL_T d on c.ORG_ID = d.ORG_ID and c.SETUP_ID = d.SETUP_ID AND c.APPLICATION_ID = d.APPLICATION_ID and d.ABBREVIATION = TO_CHAR(e.PersonType)");
            sb.Append(" left outer join GEN_PARAM_SETUPHD_T f on f.ORG_ID = e.org_id   AND f.APPLICATION_ID = " + ProjectGlobalValues.HRMSAppId + " and f.SETUP_NAME = 'Employee Status'");
            sb.Append(" left outer join GEN_PARAM_SETUP_DTL_T g on f.ORG_ID = g.ORG_ID and f.SETUP_ID = g.SETUP_ID AND f.APPLICATION_ID = g.APPLICATION_ID and g.ABBREVIATION = e.EmployeeStatus");
            // Assignments is joined by employee alone, and location, organisation, position,
            // supervisor, payroll, shift and grade all hang off it. An employee with several
            // assignments can produce several rows.
            sb.Append(" left outer join Assignments ASS on(e.EmployeeID = ass.EmployeeID and e.ORG_ID= ass.ORG_ID)");
            sb.Append(" left outer join Locations LOC on(ASS.LocationID = LOC.ID and LOC.ORG_ID= E.ORG_ID)");
            sb.Append(" left outer join Organizations orgn on ( orgn.ORG_ID=e.ORG_ID  and ASS.OrganizationID = orgn.OrganizationID)");
            sb.Append(" left outer join Position pos on( pos.PositionID = ASS.PositionID AND pos.ORG_ID=ASS.ORG_ID)");
            sb.Append(" left outer join Employee s on(s.EmployeeId = ass.SupervisorNo AND s.ORG_ID= e.ORG_ID)");
            sb.Append(" left outer join PayRollCalander PR on (ASS.PayRollCalanderID = PR.PayRollCalanderID AND ASS.ORG_ID=PR.ORG_ID)");
            sb.Append(" left outer join  ATT_SHIFT_T shf on (shf.SHIFT_ID = ASS.SHIFTID AND shf.ORG_ID=ASS.ORG_ID)");
            sb.Append(" left outer join Grades grd on (ASS.GradeID = grd.GradeID AND grd.ORG_ID=e.ORG_ID)");
            sb.Append(" left outer join Qualifications QA on (QA.ORG_ID = E.ORG_ID AND QA.EMPLOYEEID=E.EMPLOYEEID)");

            // The degree description is resolved through the same header/detail lookup, keyed on
            // the qualification's DEGREE code.
            sb.Append("  left outer join GEN_PARAM_SETUPHD_T H on(QA.ORG_ID= H.ORG_ID AND H.APPLICATION_ID= 22 AND H.SETUP_NAME= 'Degree')");
            sb.Append(" LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T I on(H.ORG_ID= I.ORG_ID AND H.APPLICATION_ID= I.APPLICATION_ID AND H.SETUP_ID= I.SETUP_ID AND QA.DEGREE= I.ABBREVIATION)");
            sb.Append(" left outer join PreviousEmployments pe on (pe.ORG_ID = E.ORG_ID AND pe.EMPLOYEEID=E.EMPLOYEEID)");

            // Payment methods are joined per employee, so several methods can also multiply rows.
            sb.Append(" left outer join EMP_PAYMENT_METHOD_T pm on (pm.ORG_ID = E.ORG_ID AND pm.EMPLOYEEID=E.EMPLOYEEID)");
            // ROW_NUMBER keeps one row per employee and organisation, the one with the highest SALARY, so this join
            // adds at most one salary row. Ties are broken arbitrarily.
            sb.Append(" LEFT OUTER JOIN ( SELECT pps.*,	ROW_NUMBER() OVER(PARTITION BY pps.ORG_ID, pps.EMPLOYEEID ORDER BY pps.SALARY DESC) AS SalaryRank FROM  per_pay_salary pps) rs ON (rs.ORG_ID = E.ORG_ID AND rs.EMPLOYEEID = E.EMPLOYEEID  AND rs.SalaryRank = 1)");
            // The organisation filter is always applied.
            sb.Append(" where E.ORG_ID='").Append(SqlText(model.OrgId)).Append("'");

            // Because this tests a left-joined eeh column, employees with no matching element
            // entry drop out of the result once the filter is set.
            if (!string.IsNullOrEmpty(model.PayrollCalanderId))
                sb.Append(" and eeh.payrollcalanderid='").Append(SqlText(model.PayrollCalanderId)).Append("'");

            if (!string.IsNullOrEmpty(model.PayPeriodDatesId))
                sb.Append("  and eeh.payperiodsdatesid='").Append(SqlText(model.PayPeriodDatesId)).Append("'");

            // Limits the rows to grades mapped to the logged-in user, but only when the salary
            // breakup column is requested.
            if (model.ReportHeaders.Contains("GROSS_SALARY_BREAKUP"))
                sb.Append("and ass.gradeid in (select distinct gradeid from grades_user_mapping where org_id='" + SqlText(model.OrgId) + "' and employee_id='" + SqlText(model.LoggedUserId) + "')");

            // Returns the DataTable from DB.ExecuteQuery unchanged.
            return DB.ExecuteQuery(sb.ToString());
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal: O'Neil
        /// becomes O''Neil. Convert.ToString turns a null object into an empty string.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
