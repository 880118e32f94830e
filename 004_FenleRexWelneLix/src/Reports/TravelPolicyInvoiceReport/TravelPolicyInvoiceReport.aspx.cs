/*
 * Builds the travel policy invoice report for one invoice in one branch. On the first load,
 * PrepareReport queries every policy line of the invoice. It adds an EXPIRY_DATE computed from
 * each line's effective date and tenure, and binds the table to TravelPolicyInvoice.rdlc. The
 * posted date range is passed along as report parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Reporting.WebForms;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Models.ILAS;

namespace FenleRex.WelneLix.Reports.TravelPolicyInvoiceReport
{
    public partial class TravelPolicyInvoice : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The report is built only on the first request, so postbacks do not rerun the query.
            if (!this.Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        public void PrepareReport()
        {
            try
            {
                // Each form field must be present, because ToString on a missing field throws and
                // sends control to the catch.
                string OrgId = (Request.Form["OrgId"]).ToString();
                string InvoiceNo = (Request.Form["InvoiceNo"]).ToString();
                // DateFrom and DateTo never reach the query; they are only shown through the
                // report parameters.
                string DateFrom = (Request.Form["DateFrom"]).ToString();
                string DateTo = (Request.Form["DateTo"]).ToString();
                string BranchId= (Request.Form["BranchId"]).ToString();
                List<ReportDataSource> reportDataSources = new List<ReportDataSource>();
                // docObj comes from the request and is passed to the query together with the SQL
                // text.
                DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjForReport(Request);

                // The INNER JOINs keep only invoice lines that have a matching detail row and
                // policy row. PLAN_NAME falls back to '-' when no plan matches, and initcap then
                // changes its case. PAYABLE_TO_INSURANCE_CO is the contribution minus the agent
                // amount, so 1000 and 150 give 850. EFFECTIVE_DATE is returned as text in the
                // DD_MON_YYYY_DASH format.
                string query = @"  SELECT 
                                    TIH.ORG_ID AS ORG_ID,
	                                TIH.invoice_no AS INVOICE_NO,
                                    to_char(TP.CREATION_DATE,'"+DateFormats.DD_MON_YYYY_DASH+ @"') AS SALES_DATE,
	                                TP.POLICY_NUMBER AS POLICY_NO,
                                    TP.FULL_NAME AS INSURED_PERSON,
	                                to_char(TP.START_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') AS EFFECTIVE_DATE,
	                                C.COUNTRY_DESC AS DESTINATION,
                                    initcap(" + DBSyntax.NVL + @"(P.PLAN_NAME, '-')) AS PLAN_NAME,
                                    TP.NM_OF_DAYS AS TENURE,
	                                TP.CREATED_BY AS AGENT,
	                                TID.TOTAL_CONTRIBUTION AS CONTRIBUTION,
	                                TID.AGENT_COMMISSION AS AGENT_COMMISSION,
	                                TID.AGENT_AMOUNT AS AGENT_AMOUNT,
	                                (TID.TOTAL_CONTRIBUTION - TID.AGENT_AMOUNT) AS PAYABLE_TO_INSURANCE_CO
	
                                FROM
	                                TRAVEL_INVOICE_HEADER_T TIH
                                INNER JOIN 
	                                TRAVEL_INVOICE_DETAIL_T TID
                                ON 
	                                (TIH.ORG_ID = TID.ORG_ID and TIH.BRANCH_ID=TID.BRANCH_ID
	                                AND TIH.INVOICE_NO = TID.INVOICE_NO)
                                INNER JOIN
	                                TRAVLE_POLICY_T TP
                                ON
	                                (TID.ORG_ID = TP.ORG_ID AND TP.BRANCH_ID=TID.BRANCH_ID
                                    AND TID.POLICY_NUMBER=TP.POLICY_NUMBER)
                                LEFT JOIN
                                    TRAVEL_PLAN_T P
                                ON
                                    (TP.PLAN = P.TP_ID AND TP.BRANCH_ID=P.BRANCH_ID
                                    AND TP.ORG_ID = P.ORG_ID)
                                LEFT JOIN
                                    COUNTRY C
                                ON
                                    (TP.DESTINATION_COUNTRY = C.COUNTRY_CODE)";

                // The WHERE clause is added after the joins. It narrows the rows to one invoice,
                // organisation and branch, with single quotes doubled in each value.
                query = query + " where TIH.invoice_no='" + InvoiceNo.Replace("'", "''") + "' and TIH.Org_id='" + OrgId.Replace("'", "''") + "' and TIH.BRANCH_ID='" + BranchId.Replace("'", "''") + "'";

                System.Data.DataTable premiumDT = DB.ExecuteQuery(query, docObj.GetWhereParams);

                // EXPIRY_DATE is added only when there are rows, so an empty result reaches the
                // report without that column.
                if (premiumDT.Rows.Count > 0)
                {
                    premiumDT.Columns.Add("EXPIRY_DATE", typeof(string));
                    foreach (System.Data.DataRow dr in premiumDT.Rows)
                    {
                        // A row with a null effective date or tenure keeps EXPIRY_DATE as DBNull.
                        if (dr["EFFECTIVE_DATE"] != System.DBNull.Value)
                        {
                            String dt = dr["EFFECTIVE_DATE"].ToString();
                            // The text is parsed back with "dd-MMM-yyyy", which must match the
                            // format the query produced. Calling .Value assumes the parse
                            // succeeded.
                            DateTime dtStart = ConversionExtensions.ToDateTime(dt, "dd-MMM-yyyy").Value;
                            if (dr["TENURE"] != System.DBNull.Value)
                            {
                                // The expiry date is the start date plus TENURE days. For example,
                                // a start on the 10th of a month with TENURE 5 gives the 15th.
                                DateTime dtEnd = dtStart.AddDays(Convert.ToInt32(dr["TENURE"].ToString()));
                                // The expiry date is written back as text in the same dd-MMM-yyyy
                                // form as EFFECTIVE_DATE.
                                dr["EXPIRY_DATE"] = dtEnd.ToString("dd-MMM-yyyy");
                            }
                        }
                    }
                }
                
                // "TRAVELPOLICYINVOICEINFORMATION" must match the data set name in the RDLC.
                reportDataSources.Add(ReportHelper.GetDataSet(premiumDT, "TRAVELPOLICYINVOICEINFORMATION"));
                RdlcReportModel rptParams = new RdlcReportModel();
                List<ReportParameter> reportParams = new List<ReportParameter>();
                // The parameter names DATE_FROM and DATE_TO must exist in the report definition,
                // and the posted strings are passed through unchanged.
                reportParams.Add(new ReportParameter("DATE_FROM", DateFrom));
                reportParams.Add(new ReportParameter("DATE_TO", DateTo));
                rptParams.ReportPath = Server.MapPath("../TravelPolicyInvoiceReport/TravelPolicyInvoice.rdlc");
                rptParams.DataSources = reportDataSources;
                // ReportParameters is an array, so the list is converted before it is assigned.
                rptParams.ReportParameters = reportParams.ToArray();
                ReportHelper.PrepareReport(rptParams, this.ReportViewer1);
            }
            catch (Exception ex)
            {
                // Errors from parsing, queries or binding are logged, then written to the
                // response.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
