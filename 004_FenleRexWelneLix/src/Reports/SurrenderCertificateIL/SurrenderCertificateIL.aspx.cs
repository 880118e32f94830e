/*
 * Builds the IL surrender certificate from the posted OrgId, BranchId, SettNo and DocRefNoKey.
 * DocRefNoKey first loads the policy header with issue count one, whose name and address table
 * feeds data source "WL". All four values then filter a settlement query over installment
 * allocations that feeds data source "A". Both go to SurrenderCertificateIL.rdlc via ReportHelper,
 * and any exception is logged and written to the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using Microsoft.Reporting.WebForms;
using FenleRex.DordaTia.Utils;


namespace FenleRex.WelneLix.Reports.SurrenderCertificateIL
{
    public partial class SurrenderCertificateIL : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first request builds the report; postbacks skip both queries.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Doubles embedded single quotes for use inside quoted literals. A null field concatenates
        /// as an empty literal, which Oracle reads as NULL, so its condition matches nothing.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public void PrepareReport()
        {
            try
            {
                string org_Id = Request.Form["OrgId"];
                string branch_Id = Request.Form["BranchId"];
                string SettNo = Request.Form["SettNo"];
                string docRefKey = Request.Form["DocRefNoKey"];
                List<ReportDataSource> dataSourceList = new List<ReportDataSource>();

                DocumentHeaderModelILAS headerObj = DocHeaderUtilityILAS.GetDocObjWithIssueCountOne(docRefKey, "O", ProjectGlobalValues.DOC_TYPE_POLICY, null, null);
                DataTable dt = ReportsService.GetAddressAndName(headerObj);

                dataSourceList.Add(ReportHelper.GetDataSet(dt, "WL"));

                // Ties the settlement to the posted document key through PMD_REF_NO_KEY and keeps
                // only posted allocations of the original issue. It groups by settlement date, net
                // amount and the unrounded contribution, taking MAX(POST_DATE) per group, so the
                // result has one row per distinct contribution. For example, allocations with
                // contributions 500.2 and 499.8 form two groups, and both rows show 500 after
                // Round.
                string Query = @" SELECT 
                                        TO_CHAR(b.SETT_DATE,'"+ DateFormats.DD_MON_YYYY_DASH +@"')SETT_DATE,
                                        b.NET_SETTLEMENT_AMOUNT,
                                        Round(c.BASIC_CONTRIBUTION_MODAL) BASIC_CONTRIBUTION_MODAL,
                                        TO_CHAR(MAX(c.POST_DATE),'" + DateFormats.DD_MON_YYYY_DASH + @"') POST_DATE
                                        FROM il_doc_header_t a
                                        INNER JOIN IL_DOC_SETTLEMENT_HD_T b ON (a.ORG_ID = b.ORG_ID AND a.BRANCH_ID = b.BRANCH_ID AND a.DOC_REFERENCE_KEY = b.PMD_REF_NO_KEY)
                                        INNER JOIN IL_DOC_INSTALLMENTS_ALLOC_T c ON 
                                        (c.ORG_ID=a.ORG_ID and c.BRANCH_ID=a.BRANCH_ID and c.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and c.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and c.TAKAFUL_TYPE=a.TAKAFUL_TYPE and c.DOCUMENT_TYPE=a.DOCUMENT_TYPE and c.RECORD_TYPE=a.RECORD_TYPE and c.DOCUMENT_YEAR=a.DOCUMENT_YEAR and c.ISSUE_COUNT=a.ISSUE_COUNT and c.ENDORSEMENT_NO=a.ENDORSEMENT_NO and c.APPLICATION_ID=a.APPLICATION_ID and c.DOCUMENT_NO=a.DOCUMENT_NO)
                                        WHERE c.POST_DATE IS NOT NULL AND a.ISSUE_COUNT =1 AND a.ENDORSEMENT_NO =0 and a.org_id = '" + EscapeSql(org_Id) + @"' AND a.BRANCH_ID = '" + EscapeSql(branch_Id) + @"' AND B.SETT_NO = '" + EscapeSql(SettNo) + @"' AND b.PMD_REF_NO_KEY = '" + EscapeSql(docRefKey) + @"'
                                        GROUP BY b.SETT_DATE, b.NET_SETTLEMENT_AMOUNT,c.BASIC_CONTRIBUTION_MODAL
                                        ";

                DataTable dtQuery = DB.ExecuteQuery(Query);
                dataSourceList.Add(ReportHelper.GetDataSet(dtQuery, "A"));

                var rd = new RdlcReportModel();
                rd.ReportPath = Server.MapPath(@"../SurrenderCertificateIL/SurrenderCertificateIL.rdlc");
                rd.DataSources = dataSourceList;

                ReportHelper.PrepareReport(rd, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
