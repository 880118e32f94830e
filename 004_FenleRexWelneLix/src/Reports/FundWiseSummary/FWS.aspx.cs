/*
 * Renders a fund-wise summary PDF or viewer report for one ILAS policy document, identified by
 * posted form fields. The document header is loaded first through DocHeaderUtilityILAS, and a
 * missing header stops the whole report. Three data sets are then filled: the plan and member
 * details from an inline SQL query, the fund-wise rows from ReportsService, and the organisation
 * details including its logo. All three are handed to ReportHelper.PrepareReport together with the
 * logo path parameter. Any exception is logged and written to the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using Microsoft.Reporting.WebForms;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Services.CyveNo;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.FundWiseSummary
{
    public partial class FWS : System.Web.UI.Page
    {
        IllustrationService Service = new IllustrationService();

        protected void Page_Load(object sender, EventArgs e)
        {
            // The report is built on the first request only.
            if (!this.Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Doubles each single quote so that a value can sit inside a SQL string literal, e.g.
        /// O'Neil becomes O''Neil; null stays null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public void PrepareReport()
        {
            try
            {
                List<ReportDataSource> list = new List<ReportDataSource>();
                // Each required form field throws a NullReferenceException if it is absent, and
                // the catch block reports it.
                string OrgId = Request.Form["OrgID"].ToString();
                string AppId = Request.Form["AppId"].ToString();
                string BranchID = Request.Form["BranchID"].ToString();
                string DocType = Request.Form["DOCUMENT_TYPE"].ToString();
                string MainProdCode = Request.Form["MAIN_PRODUCT_CODE"].ToString();
                string SubProdCode = Request.Form["SUB_PRODUCT_CODE"].ToString();
                string IssueCnt = Request.Form["ISSUE_COUNT"].ToString();
                string DocNo = Request.Form["DOCUMENT_NO"].ToString();
                string DocYr = Request.Form["DOCUMENT_YEAR"].ToString();
                string EndNo = Request.Form["ENDORSEMENT_NO"].ToString();
                string RecType = Request.Form["RECORD_TYPE"].ToString();
                string TakafulType = Request.Form["TAKAFUL_TYPE"].ToString();
                // TYPE is optional; when it is absent, the report opens in the viewer rather than
                // as a PDF.
                string Type = Request.Form["TYPE"] ?? string.Empty;


                DocumentHeaderModelILAS docobj = DocHeaderUtilityILAS.GetDocObjForReport(Request);
                // The header lookup is pinned to endorsement "0" and record type "O", whatever
                // endorsement or record type was posted.
                docobj.EndorsementNo = "0";
                docobj.RecordType = "O";

                IllustrationHeaderDataModel illHdrobj = null;
                StringBuilder header = DocHeaderUtilityILAS.GetDocQuery(docobj);
                // This header query takes its filter values as parameters from docobj, unlike the
                // string-built queries below.
                DataTable dtHeader = DB.ExecuteQuery(header.ToString(), docobj.GetWhereParams);
                string ClientBasic = "CL"; string PayerBasic = "PY";
                if (dtHeader.Rows.Count > 0)
                {
                    DataRow row = dtHeader.Rows[0];
                    docobj = DocHeaderUtilityILAS.FillHeader(row, docobj);
                    docobj.PayerCode = DocHeaderUtilityILAS.GetPayerCode(docobj);
                    illHdrobj = docobj.GetIllustration();
                    // With no payer on the document, the client code is used as payer, so the
                    // person-info join at the plan query picks up the client's name.
                    if (string.IsNullOrEmpty(docobj.PayerCode))
                    {
                        PayerBasic = "CL";
                        docobj.PayerCode = docobj.ClientCode;
                    }
                }
                else
                {
                    // The catch below turns this into an error response, so no report is rendered.
                    throw new Exception("Document Not Found");
                }
                StringBuilder plan = new StringBuilder(@" select DISTINCT c.DESCRIPTION AS PLAN_NAME, ");
                plan.Append(@" b.ADDRESS_DESCRIPTION AS ADDRESS_1,pers_info.FIRST_NAME  ||' '||pers_info.MIDDLE_NAME||' '||pers_info.LAST_NAME AS Member_Name,pers_info.FIRST_NAME  ||' '||pers_info.MIDDLE_NAME||' '||pers_info.LAST_NAME AS CLIENT_DESC, ");
                plan.Append(@" a.DOC_REFERENCE_NO Membership_number,e.PHONE1 Phone,e.MOBILE_PHONE Mobile,c.REINSURER_EFFECTIVE_DATE AS Datee,a.DOC_REFERENCE_NO, ");

                // Maps the payment mode codes A, H, M and Q to their labels; any other code shows
                // as '-'.
                plan.Append(@" CASE WHEN a.PAYMENT_MODE='A' THEN 'ANNUALLY' WHEN a.PAYMENT_MODE='H' THEN 'HALF YEARLY' WHEN a.PAYMENT_MODE='M' THEN 'MONTHLY' WHEN a.PAYMENT_MODE='Q' THEN 'QUATERLY' ELSE '-' END AS PAYMENT_MODE,");

                plan.Append("INITCAP(to_char(a.COMM_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "')) COMM_DATE, ");
                // The maturity date is the commencement date plus POLICY_TERM * 12 months; for
                // example, a 10-year term adds 120 months.
                plan.Append(@" a.BASIC_CONTRIBUTION_MODAL,INITCAP(TO_CHAR(ADD_MONTHS(a.comm_date,a.POLICY_TERM *12),'" + DateFormats.DD_MON_YYYY_DASH + @"' )) MATURITY_DATE from IL_DOC_HEADER_T a ");

                // The join conditions between the header and its child tables come from
                // GetRelationWhere with the two aliases.
                plan.Append(@" left JOIN IL_DOC_ADDRESS_T b ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "b") + ")");
                plan.Append(@" INNER JOIN GLAS_SUB_PRODUCT_SETUP_T c ON (a.ORG_ID=c.ORG_ID AND a.MAIN_PRODUCT_CODE=c.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE=c.SUB_PRODUCT_CODE)");

                plan.Append(@" left join IL_DOC_CONTACT_T e on (" + DocHeaderUtilityILAS.GetRelationWhere("a", "e") + ")");
                // Restricts person info to the payer code that was resolved above, escaped by
                // SqlText.
                plan.Append(" left JOIN IL_DOC_CLIENT_PERS_INFO_T pers_info ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "pers_info") + " AND pers_info.CLIENT_CODE='" + SqlText(docobj.PayerCode) + "' ) ");
                // This filter uses the raw form OrgId, DocNo and IssueCnt, and fixes document_type
                // to 'P'.
                plan.Append(" WHERE a.ORG_ID= '" + SqlText(OrgId) + "'  " +
                    "AND a.document_no='" + SqlText(DocNo) + "' and a.document_type = 'P' and a.issue_count = '" + SqlText(IssueCnt) + "'");

                DataTable dtPlan = DB.ExecuteQuery(plan.ToString());
                // Each data set name given here is what the report definition binds to.
                list.Add(ReportHelper.GetDataSet(dtPlan, "WL"));

                DataTable dtReport = new ReportsService().GetReportFundWise(docobj);
                list.Add(ReportHelper.GetDataSet(dtReport, "FWS"));

                StringBuilder org = new StringBuilder(@" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                org.Append(@" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = '" + SqlText(OrgId) + "'");
                DataTable dtOrg = DB.ExecuteQuery(org.ToString());

                list.Add(ReportHelper.GetDataSet(dtOrg, "OrgDataSet"));

                // Must run before the ImageData column is read below, because the select list does
                // not include that column.
                ReportsService.SetImagePath(dtOrg);

                List<ReportParameter> list1 = new List<ReportParameter>();
                // An organisation id with no matching row makes Rows[0] throw, and the catch
                // handles it.
                list1.Add(new ReportParameter("ImagePath", dtOrg.Rows[0]["ImageData"].ToString()));
                RdlcReportModel ReportModel = new RdlcReportModel();
                // The report file is resolved relative to this page's folder.
                ReportModel.ReportPath = Server.MapPath("FWS.rdlc");
                ReportModel.DataSources = list;
                ((Report)(ReportViewer1.LocalReport)).DisplayName = "FundWiseSummary";

                ReportModel.ReportParameters = list1.ToArray();
                // Any non-empty TYPE value switches the report to PDF-only output.
                ReportModel.RenderPDFOnly = !string.IsNullOrEmpty(Type);
                ReportHelper.PrepareReport(ReportModel, ReportViewer1);
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
