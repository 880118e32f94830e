/*
 * Builds a salary certificate for one employee and one payroll period and shows it in a
 * ReportViewer. The organisation, payroll calendar, period and employee ids come from the request
 * and are put into SQL text. Each query's table is added as a named report data source. The tax
 * and income-tax totals are also turned into words and passed as report parameters. Any exception
 * is logged and written to the response instead of the report.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using Microsoft.Reporting.WebForms;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Services.HCM;

namespace FenleRex.WelneLix.Reports.SalaryCertificate
{
    public partial class SalaryCertificate : System.Web.UI.Page
    {
        /// <summary>
        /// Hold the last formatted sum read from the SCD and SCO queries, such as "1,250", before
        /// it is turned into words.
        /// </summary>
        object TaxDeduction = 0;
        object GrossAmount = 0;
        public string Tax = "";
        public string Gross = "";
        public string ImagePath = "";
        SalarySlipService service = new SalarySlipService();
        protected void Page_Load(object sender, EventArgs e)
        {
            // Builds the report on the first request only, so postbacks keep the viewer's current
            // state.
            if (!IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Returns the parsed long as text, or the SQL literal NULL when the value is missing or
        /// not numeric. For example "0042" gives "42", while "abc" or null give "NULL".
        /// </summary>
        private static string SqlNumber(string value)
        {
            long number;
            return long.TryParse(value, out number) ? number.ToString() : "NULL";
        }

        public void PrepareReport()
        {
            try
            {
                List<ReportDataSource> dataSources = new List<ReportDataSource>();
                string OrgID = SqlNumber(Request.Params["OrgId"]);
                string PayRollReport = SqlNumber(Request.Params["PayRollReport"]);
                string PeriodReport = SqlNumber(Request.Params["PeriodReport"]);
                string EmployeeReport = SqlNumber(Request.Params["EmployeeReport"]);
                string SlipDateReport = Request.Params["SlipDateReport"];
                string NetPayInWords = Request.Params["NetPayInWords"];
                // An aggregate with no GROUP BY always returns one row, and NVL turns an empty sum
                // into 0. TO_CHAR adds thousands separators, so 1250 comes back as "1,250".
                string SCDSql = @" select  " + DBSyntax.NVL + @"(TRIM(TO_CHAR(to_number(sum(attribute13)), '999,999,999,999,999')),0) tax_deducted
                from elemententriesdetail eeh where org_id=" + OrgID + " and payrollcalanderid=" + PayRollReport + " and PAYPERIODSDATESID=" + PeriodReport + " and employeeid=" + EmployeeReport + @"
                AND eeh.elementid in (select elementid from payelements where (lower(elementname)='income tax' or lower(elementname)='tax on bonus'   ) and org_id=" + OrgID + ") ";
                DataTable SCD = DB.ExecuteQuery(SCDSql);
                // The second argument names the data set. ReportViewer binds each data source to
                // the RDLC data set with the same name.
                dataSources.Add(ReportHelper.GetDataSet(SCD, "SCD"));
                if (SCD.Rows.Count > 0)
                {
                    foreach (DataRow dr in SCD.Rows)
                    {
                        TaxDeduction = (dr["tax_deducted"]);
                    }
                    // Commas are removed before parsing, so "1,250" becomes 1250 before it is put
                    // into words. A sum outside the int range fails to parse and is written as 0.
                    Tax = service.ConvertNumbertoWords(int.TryParse(String.Join("", TaxDeduction.ToString().Split(',')), out int x) ? (int)x : 0);
                }
                // Same shape as the tax query, but it sums attribute2 and only for the element
                // named 'income tax'.
                string SCOSql = @" select " + DBSyntax.NVL + @"(TRIM(TO_CHAR(to_number(sum(attribute2)), '999,999,999,999,999')),0) PAYVALUE
                from elemententriesdetail eeh where org_id=" + OrgID + " and payrollcalanderid=" + PayRollReport + " and PAYPERIODSDATESID=" + PeriodReport + " and employeeid=" + EmployeeReport + @"
                AND eeh.elementid in (select elementid from payelements where lower(elementname)='income tax' and org_id=" + OrgID + ") ";
                DataTable SCO = DB.ExecuteQuery(SCOSql);
                if (SCO.Rows.Count > 0)
                {
                    foreach (DataRow dr in SCO.Rows)
                    {
                        GrossAmount = (dr["PAYVALUE"]);
                    }
                    // Uses the same comma removal and int fallback as the tax amount above.
                    Gross = service.ConvertNumbertoWords(int.TryParse(String.Join("", GrossAmount.ToString().Split(',')), out int x) ? (int)x : 0);
                }
                dataSources.Add(ReportHelper.GetDataSet(SCO, "SCO"));
                // Joins first, optional middle and last names with single spaces, so a null middle
                // name leaves no double space.
                string NameDSSql = @"     
                SELECT employeenumber EMP_ID,FIRSTNAME ||' ' || CASE WHEN MIDDLENAME IS NULL THEN '' ELSE MIDDLENAME || ' ' END ||LASTNAME EMP_Name , NATIONALIDENTIFIER CNIC,CURRENTADDRESS ADDRESS
                                  from employee where org_id=" + OrgID + " and employeeid=" + EmployeeReport;
                DataTable NameDS = DB.ExecuteQuery(NameDSSql);
                dataSources.Add(ReportHelper.GetDataSet(NameDS, "NameDS"));
                // FROM_MONTH is the start of the period that is PERIODNUMBER-1 ids before the
                // selected one. TO_MONTH is the selected period's end.
                string PayrollperiodDSSql = @"  SELECT 
                                        (SELECT TRIM(to_char(STARTDATE,'MON'))||' '||to_char(STARTDATE,'YYYY')  
                                        FROM PayTimePeriodsDates where PayRollCalanderID=PT.PayRollCalanderID AND PayPeriodsDatesID= (PT.PayPeriodsDatesID - PT.PERIODNUMBER +1)  AND ORG_ID = PT.ORG_ID) FROM_MONTH,
                                        TRIM(to_char(enddate,'MON'))||' '||to_char(enddate,'YYYY')   TO_MONTH 
                                        FROM PayTimePeriodsDates PT  where org_id=" + OrgID + " and payrollcalanderid=" + PayRollReport + " and PAYPERIODSDATESID=" + PeriodReport + "";
                DataTable PayrollperiodDS = DB.ExecuteQuery(PayrollperiodDSSql);
                // Finds the latest period numbered 1 at or before the selected period and takes
                // its start month.
                string getStDt = @"select  to_char(STARTDATE,'MON YYYY') FROM_MONTH 
                from PayTimePeriodsDates ppd where ppd.ORG_ID = " + OrgID + @"
                 and ppd.PayRollCalanderID = " + PayRollReport + @"
                 and PAYPERIODSDATESID = (select max(ppd1.PAYPERIODSDATESID) from  PayTimePeriodsDates ppd1
                 where ppd1.ORG_ID = " + OrgID + @"  and ppd1.PayRollCalanderID = " + PayRollReport + @"
                 and ppd1.periodnumber = 1 and ppd1.PAYPERIODSDATESID <= " + PeriodReport + ")";
                DataTable FromStDt = DB.ExecuteQuery(getStDt);
                // Replaces the computed FROM_MONTH with that start month. If either query returns
                // no rows, this line throws and the catch block handles it.
                PayrollperiodDS.Rows[0]["FROM_MONTH"] = FromStDt.Rows[0][0].ToString();
                dataSources.Add(ReportHelper.GetDataSet(PayrollperiodDS, "PayrollperiodDS"));
                string SCSql = @" SELECT   '123' SBP FROM DUAL ";
                DataTable SC = DB.ExecuteQuery(SCSql);
                dataSources.Add(ReportHelper.GetDataSet(SC, "SC"));
                // The organisation id is quoted here as a string literal, unlike in the other
                // queries.
                string ImageDSSql = "select * from TK_ORGANIZATION_SETUP_T where org_id = '" + OrgID + "' ";
                DataTable ImageDS = DB.ExecuteQuery(ImageDSSql);
                ReportsService.SetImagePath(ImageDS);
                RdlcReportModel zaldeTro = new RdlcReportModel();
                zaldeTro.ReportPath = Server.MapPath("../SalaryCertificate/SalaryCertificate.rdlc");
                // The parameter names must match those declared in the RDLC file.
                zaldeTro.ReportParameters = new ReportParameter[] {
                new ReportParameter("TaxDeduction" , Tax),
                new ReportParameter("GrossAmount" , Gross),
                new ReportParameter("ImagePath" , ImageDS.Rows[0]["ImageData"].ToString()),
                };

                zaldeTro.DataSources = dataSources;
                ReportHelper.PrepareReport(zaldeTro, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                // Logs the error first, then writes it to the response in place of the report.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }


    }
}
