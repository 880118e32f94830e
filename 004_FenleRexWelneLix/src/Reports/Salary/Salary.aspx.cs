/*
 * Builds a salary slip report for one employee, organization, payroll calendar and pay period
 * taken from request values. On first load, PrepareReport queries employee details, gross
 * elements, deductions, other allowances and other information, and appends a PF balance row to
 * the last of these. The three pay tables then feed SetNetPay, which accumulates into the page's
 * NetPay field before it becomes a report parameter. The tables and parameters go to a local RDLC
 * viewer, and any failure is logged and written to the response instead.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.Salary
{
    public class Salary : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected ReportViewer ReportViewer1;

        /// <summary>
        /// Running total that SetNetPay adds to and subtracts from; it starts at zero per page
        /// instance, and each further PrepareReport call on the same instance adds the same rows
        /// again.
        /// </summary>
        public int NetPay = 0;
        public string ImagePath = "";
        /// <summary>
        /// Adds each row's PAYVALUE for GrossElements and OtherAllowances and subtracts it for
        /// Deductions; any other table name leaves NetPay unchanged, and DBNull values are skipped.
        /// For example, gross 5000 and 1500, allowance 200 and deduction 700 give 6000.
        /// Convert.ToInt32 rounds fractional values and throws for values outside the int range.
        /// </summary>
        public void SetNetPay(DataTable dt, string DataTableName)
        {
            if (DataTableName == "GrossElements")
            {
                foreach (DataRow row in dt.Rows)
                {
                    if (row["PAYVALUE"] != DBNull.Value)
                        NetPay += Convert.ToInt32(row["PAYVALUE"]);
                }
            }


            if (DataTableName == "OtherAllowances")
            {
                foreach (DataRow row in dt.Rows)
                {
                    if (row["PAYVALUE"] != DBNull.Value)
                        NetPay += Convert.ToInt32(row["PAYVALUE"]);
                }
            }


            if (DataTableName == "Deductions")
            {
                foreach (DataRow row in dt.Rows)
                {
                    if (row["PAYVALUE"] != DBNull.Value)
                        NetPay -= Convert.ToInt32(row["PAYVALUE"]);
                }
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {

            // Postbacks skip the queries and the NetPay computation entirely.
            if (!this.IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Returns the parsed number as text, or the literal NULL when parsing fails: "42" gives
        /// "42", while "abc" or a missing value gives "NULL". Only an optional sign and digits or
        /// NULL reach the SQL strings, and with NULL the "= NULL" comparisons match no rows.
        /// </summary>
        private static string NumericParam(string value)
        {
            long number;
            return long.TryParse(value, out number) ? number.ToString() : "NULL";
        }

        public void PrepareReport()
        {
            try
            {

                List<ReportDataSource> listSource = new List<ReportDataSource>();

                string OrgId = NumericParam(Request.Params["OrgId"]);
                string PayRoll = NumericParam(Request.Params["PayRollReport"]);
                string Period = NumericParam(Request.Params["PeriodReport"]);
                string Employee = NumericParam(Request.Params["EmployeeReport"]);
                // SlipDate is never put into SQL; it is only parsed below and passed as the Month
                // parameter.
                string SlipDate = Request.Params["SlipDateReport"];
                string NetPayInWords = Request.Params["NetPayInWords"];


                // Prepending "01-" turns a MonthName-Year value into a full day-month-year string
                // for the dd-MMMM-yyyy format. The .Value access throws if parsing yields no date,
                // which the catch below handles. days is that month's length, used in the
                // other-information query.
                var dtime = ("01-" + SlipDate).ToDateTime("dd-MMMM-yyyy").Value;
                var days = DateTime.DaysInMonth(dtime.Year, dtime.Month);

                // Joins the employee to its assignment, location, grade, position and organization
                // within one org. Ordering by assignment end date, with an open end treated as the
                // current date, keeps only the latest assignment row. A missing joining date shows
                // as '-'.
                String Query = " SELECT org.ORG_DESC, org.ORGANIZATION_ADDRESS, org.logo_image, e.employeenumber,\r\n" +
                "                e.firstname || ' ' || middlename || ' ' || lastname employeename,\r\n" +
                "                " + DBSyntax.NVL + "(to_char(e.dateofjoining, '" + DateFormats.DD_MON_YYYY_DASH + "'), '-') doj, loc.NAME AS LOCATION, g.NAME grade, coalesce(e.OfficialEmail,'') Email,\r\n" +
                "                p.positionname POSITION,  o.OrganizationName ORGANIZATION\r\n" +
                "                FROM employee e, assignments a, locations loc, grades g, POSITION p, Organizations o,TK_ORGANIZATION_SETUP_T org\r\n" +
                "                WHERE e.employeeid = a.employeeid and e.org_id=a.org_id \r\n" +
                "                and e.org_id=" + OrgId + " AND a.locationid = loc.ID and a.org_id=loc.org_id AND a.gradeid = g.gradeid and a.org_id=g.org_id \r\n" +
                "                AND a.positionid = p.positionid and a.org_id=p.org_id AND e.employeeid = " + Employee + "\r\n" +
                "                and a.OrganizationID=o.OrganizationID AND org.ORG_ID = e.ORG_ID order by nvl(a.dateto,sysdate) desc fetch next 1 rows only";
                    

                DataTable Dt = DB.ExecuteQuery(Query);
                listSource.Add(ReportHelper.GetDataSet(Dt, "EmployeeInfo"));



                //gross elements
                string qry = " SELECT   pe.reportingname, " + DBSyntax.NVL + "(TRIM(TO_CHAR(to_number(sum(eed.attribute1)), '999,999,999,999,999')),0) entitled,\r\n" +
                "                " + DBSyntax.NVL + "(eed.payvalue,0) payvalue," + DBSyntax.NVL + "(TRIM(TO_CHAR(to_number(sum(eed.payvalue)), '999,999,999,999,999')),0) payvaluetotal\r\n" +
                "                FROM payelements pe, elemententriesdetail eed\r\n" +
                "                WHERE pe.elementid = eed.elementid and pe.org_id=eed.org_id \r\n" +
                "                and pe.org_id=" + OrgId + " \r\n" +
                "                AND pe.classification = 1 AND pe.grosselement = 1\r\n" +
                "                AND eed.payperiodsdatesid = " + Period + " AND eed.employeeid = " + Employee + "\r\n" +
                "                AND eed.payrollcalanderid = " + PayRoll + "\r\n" +
                "                Group by  pe.PROCESSINGPERIORITY ,pe.grosselement,  pe.reportingname, eed.payvalue,eed.attribute1\r\n" +
                "                ORDER BY  pe.PROCESSINGPERIORITY ";

                // Gross elements are classification 1 with grosselement 1. Grouping includes
                // payvalue and attribute1, so each distinct value pair forms its own row, and
                // entitled and payvaluetotal are thousands-separated text.
                DataTable dt2 = DB.ExecuteQuery(qry);
                listSource.Add(ReportHelper.GetDataSet(dt2, "GrossElements"));


                //deductions
                string qry3 = "   SELECT   pe.reportingname, " + DBSyntax.NVL + "(eed.payvalue,0) payvalue , " + DBSyntax.NVL + "(TRIM(TO_CHAR(to_number(sum(eed.payvalue)), '999,999,999,999,999')),0) payvaluetotal, '' AS entitled\r\n" +
                "                FROM payelements pe, elemententriesdetail eed\r\n" +
                "                WHERE pe.elementid = eed.elementid AND pe.org_id=eed.org_id AND pe.org_id=" + OrgId + "  \r\n" +
                "                AND pe.classification = 2 AND NVL (pe.grosselement, 0) = 0 AND eed.payperiodsdatesid = " + Period + "\r\n" +
                "                AND eed.payrollcalanderid = " + PayRoll + " AND eed.employeeid = " + Employee + "\r\n" +
                "                Group by  pe.grosselement,  pe.reportingname, eed.payvalue,eed.attribute1\r\n" +
                "                ORDER BY  pe.grosselement DESC";

                // Deductions are classification 2, non-gross elements; entitled is blank so the
                // column set matches the other tables.
                DataTable dt3 = DB.ExecuteQuery(qry3);
                listSource.Add(ReportHelper.GetDataSet(dt3, "Deductions"));

                //OtherAllowances
                string qry2 = " SELECT   pe.reportingname, " + DBSyntax.NVL + "(eed.payvalue,0) payvalue," + DBSyntax.NVL + "(TRIM(TO_CHAR(to_number(sum(eed.payvalue)), '999,999,999,999,999')),0) payvaluetotal, '' AS entitled,\r\n" +
                "                " + DBSyntax.NVL + "(sum(eed.payvalue),0) payvaluetotal\r\n" +
                "                FROM payelements pe, elemententriesdetail eed\r\n" +
                "                WHERE pe.elementid = eed.elementid AND pe.org_id=eed.org_id AND pe.org_id= " + OrgId + "  \r\n" +
                "                AND pe.classification = 1 AND NVL (pe.grosselement, 0) = 0\r\n" +
                "                AND eed.payperiodsdatesid = " + Period + " AND eed.payrollcalanderid = " + PayRoll + " AND eed.employeeid = " + Employee + "\r\n" +
                "                Group by  pe.grosselement,  pe.reportingname, eed.payvalue, eed.attribute1\r\n" +
                "                ORDER BY  pe.grosselement DESC";

                // Other allowances are classification 1 elements that are not gross; they are
                // added to NetPay together with the gross elements.
                DataTable dt4 = DB.ExecuteQuery(qry2);
                listSource.Add(ReportHelper.GetDataSet(dt4, "OtherAllowances"));


                //OtherInformation
                String qryOthersInfo = "SELECT   pe.reportingname,\r\n" +
                "                CASE WHEN pe.elementID <> 2 THEN \r\n" +
                "                case when eed.payvalue is not null then TRIM(to_char(to_number(nvl(eed.payvalue,0)), '999,999,999,999,999')) else TRIM(to_char(nvl(eed.OVERWRITEVALUE,nvl(eed.elementvalue,0)),'999,999,999,999,999')) end\r\n" +
                "                ELSE \r\n" +
                "                case when eed.payvalue is not null then eed.payvalue||'/" + days.ToString() + "' else nvl(eed.OVERWRITEVALUE,nvl(eed.elementvalue,0))||'/" + days.ToString() + "' end\r\n" +
                "                end OVERWRITEVALUE\r\n" +
                "                , '' as entitled\r\n" +
                "                FROM payelements pe, elemententriesdetail eed\r\n" +
                "                WHERE pe.elementid = eed.elementid AND pe.org_id = eed.org_id\r\n" +
                "                AND pe.org_id = " + OrgId + " AND pe.classification = 3\r\n" +
                "                AND NVL(pe.grosselement, 0) = 0 AND pe.reportingname<> 'Salary'\r\n" +
                "                AND eed.payperiodsdatesid = " + Period + " AND eed.payrollcalanderid = " + PayRoll + " AND eed.employeeid = " + Employee + "\r\n" +
                "                ORDER BY REPORTINGNAME ";


                // Other information is classification 3, excluding 'Salary', and is never added to
                // NetPay. Element 2 renders as value/days, e.g. "27/30"; the others use payvalue,
                // falling back to the overwrite value, then the element value, then 0.
                DataTable dt5 = DB.ExecuteQuery(qryOthersInfo);



                #region Check PF Balance
                // Sums attribute15 over both PF contribution elements for the period. An aggregate
                // without GROUP BY returns one row, and NVL turns an empty sum into 0.
                System.Text.StringBuilder sqlBalance = new System.Text.StringBuilder(" SELECT  TO_CHAR(nvl(sum(eed.attribute15),0),'999,999,999,999,999,999') as PF_EMPLOYER_CONTRIBUTION_ITD ");
                sqlBalance.Append(" FROM payelements pe, elemententriesdetail eed ");
                sqlBalance.Append(" WHERE pe.elementid = eed.elementid AND pe.org_id = eed.org_id  ");
                sqlBalance.Append(" AND pe.org_id =").Append(OrgId).Append("  AND NVL(pe.grosselement, 0) = 0 AND pe.reportingname in ('PF Employee Contribution' ,'PF Employer Contribution')  ");
                sqlBalance.Append(" AND eed.payperiodsdatesid = ").Append(Period).Append(" AND eed.payrollcalanderid = ").Append(PayRoll).Append(" AND eed.employeeid = ").Append(Employee);

                DataTable dt5BALANCE = DB.ExecuteQuery(sqlBalance.ToString());

                if (dt5BALANCE.Rows.Count > 0)
                {
                    if (dt5BALANCE.Rows[0][0] != DBNull.Value)
                    {
                        // NewRow takes dt5's schema, so these column names must match the
                        // other-information query's aliases.
                        DataRow drBalance = dt5.NewRow();
                        drBalance["reportingname"] = "PF Balance";
                        drBalance["OVERWRITEVALUE"] = dt5BALANCE.Rows[0][0].ToString();
                        drBalance["entitled"] = "";
                        dt5.Rows.Add(drBalance);
                    }
                }
                #endregion

                // Registered only after the PF row is appended, so the report sees that row.
                listSource.Add(ReportHelper.GetDataSet(dt5, "OtherInformation"));
                // The add and subtract steps commute, so their order doesn't matter, but all three
                // must run before NetPay is formatted below.
                SetNetPay(dt4, "OtherAllowances");
                SetNetPay(dt2, "GrossElements");
                SetNetPay(dt3, "Deductions");
                // The employee query selects no ImageData column, yet the ImagePath parameter
                // reads one from Dt. An empty Dt makes Rows[0] throw.
                ReportsService.SetImagePath(Dt);

                var listParam = new List<ReportParameter>();
                listParam.Add(new ReportParameter("Month", SlipDate));
                // "{0:n}" adds group separators and two decimals, e.g. 6000 becomes "6,000.00"
                // under an en-US culture.
                listParam.Add(new ReportParameter("NetPay", string.Format("{0:n}", NetPay) ?? ""));
                // Passed through from the request as given, never derived from NetPay.
                listParam.Add(new ReportParameter("NetPayInWords", NetPayInWords ?? ""));
                listParam.Add(new ReportParameter("ImagePath", Dt.Rows[0]["ImageData"].ToString()));


                var dr = new RdlcReportModel();

                // Resolved relative to the page's folder.
                dr.ReportPath = Server.MapPath("../Salary/SalarySlip.rdlc");

                // Lets the report load the image named by the ImagePath parameter.
                ReportViewer1.LocalReport.EnableExternalImages = true;
                dr.DataSources = listSource;
                dr.ReportParameters = listParam.ToArray();
                ReportHelper.PrepareReport(dr, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                // Covers query, parsing and row-access failures alike; no report is prepared when
                // one occurs.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }

    }
}
