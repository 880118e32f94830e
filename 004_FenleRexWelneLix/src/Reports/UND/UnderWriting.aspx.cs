/*
 * Builds and shows the underwriting report when the page first loads. Four keys (org, issue count,
 * application id and document reference) come from the posted form, or from the query string when
 * nothing was posted. They are quote-escaped and spliced into a query whose rows become the UND
 * dataset. A second dataset, WL, comes from ReportsService.GetAddressAndName for the header parsed
 * from the same request, and both are bound to UND.rdlc in ReportViewer1. Any exception is logged
 * and written to the response in place of the report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.WelneLix.CalvoVio;
using Microsoft.Reporting.WebForms;
using System.Data;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Reports.UND
{
    public partial class UnderWriting : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first request builds the report; postbacks skip the rebuild.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }
        public void PrepareReport()
        {
            try
            {
                string issueCount = string.Empty, orgid = string.Empty, application_id = string.Empty, DOCREFNO = string.Empty;
                List<ReportDataSource> listdata = new List<ReportDataSource>();
                DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjForReport(Request);

              

                // The form takes precedence even when the query string also has values. With
                // neither, all four keys stay empty. A key missing from the chosen source yields
                // null, which SqlText passes on and the concatenation writes as nothing between
                // the quotes.
                if (Request.Form.Count != 0)
                {
                    issueCount = Request.Form["ISSUE_COUNT"];
                    orgid = Request.Form["OrgId"];
                    application_id = Request.Form["APPLICATION_ID"];
                    DOCREFNO = Request.Form["DocRef"];
                }
                else if (Request.QueryString.Count != 0)
                {
                    orgid = Request.QueryString["OrgId"];
                    DOCREFNO = Request.QueryString["DocRef"];
                    application_id = Request.QueryString["APPLICATION_ID"];
                    issueCount = Request.QueryString["ISSUE_COUNT"];
                }


                // The left join keeps the header row when no illustration row matches on all nine
                // key columns, leaving Name_of_participant and App_Num empty. DISTINCT removes
                // duplicate result rows.
                string query = @"
select DISTINCT
I.NAME1 ||' ' || I.MIDDLE_NAME1 ||' ' ||  I.LAST_NAME1 AS Name_of_participant,
A.master_ref_no AS REF_NUM,
I.DOC_REFERENCE_NO AS App_Num
from IL_DOC_HEADER_T A
left join TK_ILLUSTRATIONHD_POS I
ON (A.DOC_REFERENCE_NO=I.CONVERTED_DOC_NO AND A.ISSUE_COUNT=I.ISSUE_COUNT and A.ORG_ID=I.ORG_ID AND A.BRANCH_ID=I.BRANCH_ID AND A.MAIN_PRODUCT_CODE=I.MAIN_PRODUCT_CODE AND A.SUB_PRODUCT_CODE=I.SUB_PRODUCT_CODE AND A.DOCUMENT_NO=I.DOCUMENT_NO AND A.DOCUMENT_YEAR=I.DOCUMENT_YEAR AND A.APPLICATION_ID=I.APPLICATION_ID)
WHERE A.ORG_ID='" + SqlText(orgid) + @"' ";
                query = query + " and a.ISSUE_COUNT='" + SqlText(issueCount) + "' AND A.APPLICATION_ID='" + SqlText(application_id) + @"' and A.DOC_REFERENCE_NO='" + SqlText(DOCREFNO) + "' ";
                DataTable dt = DB.ExecuteQuery(query);
                listdata.Add(ReportHelper.GetDataSet(dt, "UND"));


                DataTable dt1 = ReportsService.GetAddressAndName(docObj);

                listdata.Add(ReportHelper.GetDataSet(dt1, "WL"));

               
                RdlcReportModel modal = new RdlcReportModel()
                {
                    ReportPath = Server.MapPath("UND.rdlc"),
                    DataSources = listdata
                };
                ReportHelper.PrepareReport(modal, ReportViewer1);
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }

        private static string SqlText(string value)
        {
            // Doubles each single quote so the value stays inside its quoted literal, for example
            // O'Neil becomes O''Neil. Null is returned unchanged.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
