/*
 * Prepares the non-payment of overdue contribution letter for one document taken from the request.
 * Four data sets feed the report: address and name (WL), the total overdue unposted contribution
 * (NonPayData), the earliest unpaid installment date plus its grace period (StatusDate), and the
 * organization row (OrgDataSet). The logo path is passed as a parameter. Both installment queries
 * reuse the document's where parameters, and any exception is logged and written to the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Reporting.WebForms;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using System.Web.UI;
using System.Web;
using System.Text;
using System.Linq;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports.NonPaymentOfOverdueContribution
{
    public partial class NonPaymentOfOverdueContribution : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip preparation, so the four queries run once per initial request.
            if (!Page.IsPostBack)
            {
                this.PrepareReport();
            }
        }

        [Obsolete]
        void PrepareReport()
        {
            try
            {

                #region Fetch Datasets

                List<ReportDataSource> dsList = new List<ReportDataSource>();
                RdlcReportModel reportset = new RdlcReportModel();
                DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObjForReport(this.Request);
                DataTable dt = ReportsService.GetAddressAndName(doc);
                dsList.Add(ReportHelper.GetDataSet(dt, "WL"));
                #region Due Contribution
                // Sums the modal contribution of installments that are neither posted nor waived
                // and fall due today or earlier; trunc drops the time part. The format
                // FM999,999,999,999,990.00 turns 1234.5 into 1,234.50 and 0 into 0.00, while no
                // matching rows give a null sum.
                StringBuilder sb = new StringBuilder("SELECT TO_CHAR(sum(instp.TOTAL_CONTRIBUTION_MODAL), 'FM999,999,999,999,990.00') AS DueContribution");
                sb.Append(" FROM IL_DOC_INSTALLMENTS_ALLOC_T instp");
                // The generated where fragment must already hold at least one condition, because
                // the fixed filters are appended with a leading AND and bound with the same
                // parameter set.
                sb.Append(" " + DB.GetWhereFromParamWithAlias(doc.GetWhereParams, "instp") + " AND NVL(instp.POSTING_TAG,'N')<>'Y' AND NVL(instp.WAIVED_TAG,'N')<>'Y' AND trunc(instp.DUE_DATE) <= trunc(SYSDATE)");

                DataTable dtduecont = DB.ExecuteQuery(sb.ToString(), doc.GetWhereParams);
                dsList.Add(ReportHelper.GetDataSet(dtduecont, "NonPayData"));
                #endregion

                #region Status Date
                // Adds GRACE_PERIOD_DAYS to the earliest unposted, unwaived due date: an earliest
                // due day plus 30 grace days yields the day 30 days later, formatted dd-MM-yyyy. A
                // missing grace period makes the sum, and so the date, null.
                StringBuilder sb1 = new StringBuilder(" SELECT TO_CHAR(Min(instp.DUE_DATE) + b.GRACE_PERIOD_DAYS, 'dd-MM-yyyy') AS ANF_DATE");
                sb1.Append(" FROM IL_DOC_HEADER_T DH");
                sb1.Append(" LEFT OUTER JOIN IL_DOC_INSTALLMENTS_ALLOC_T instp ON DH.ORG_ID = instp.ORG_ID AND DH.BRANCH_ID = instp.BRANCH_ID AND DH.MAIN_PRODUCT_CODE = instp.MAIN_PRODUCT_CODE AND DH.SUB_PRODUCT_CODE = instp.SUB_PRODUCT_CODE AND DH.TAKAFUL_TYPE = instp.TAKAFUL_TYPE AND DH.DOCUMENT_TYPE = instp.DOCUMENT_TYPE AND DH.DOCUMENT_NO = instp.DOCUMENT_NO AND DH.RECORD_TYPE = instp.RECORD_TYPE AND DH.DOCUMENT_YEAR = instp.DOCUMENT_YEAR AND DH.ISSUE_COUNT = instp.ISSUE_COUNT AND DH.ENDORSEMENT_NO = instp.ENDORSEMENT_NO AND DH.APPLICATION_ID = instp.APPLICATION_ID ");
                // The grace period is looked up by organization, sub product and the header's
                // payment mode, so it follows how the document is paid.
                sb1.Append(" LEFT OUTER JOIN GLAS_SUB_PROD_P_MODE_LOAD_T b ON instp.ORG_ID = b.ORG_ID AND instp.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE AND b.PAYMENT_MODE = DH.PAYMENT_MODE ");
                sb1.Append(" " + DB.GetWhereFromParamWithAlias(doc.GetWhereParams, "DH") + " AND NVL(instp.POSTING_TAG, 'N')<> 'Y' AND NVL(instp.WAIVED_TAG, 'N')<> 'Y' ");
                // Grouping by the grace period returns one row per distinct grace value found
                // through the payment-mode join.
                sb1.Append(" GROUP BY b.GRACE_PERIOD_DAYS ");

                DataTable dtStsDt = DB.ExecuteQuery(sb1.ToString(), doc.GetWhereParams);
                dsList.Add(ReportHelper.GetDataSet(dtStsDt, "StatusDate"));
                #endregion

                #region Image Source
                string orgsql = @"SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER
                FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + doc.OrgId.ToString();
                var db = DB.ExecuteQuery(orgsql);
                dsList.Add(ReportHelper.GetDataSet(db, "OrgDataSet"));
                ReportsService.SetImagePath(db);

                List<ReportParameter> reportParam = new List<ReportParameter>();
                // ImageData comes from SetImagePath, not from the select list, so that call must
                // run before this read. An empty organization result makes Rows[0] throw into the
                // catch.
                reportParam.Add(new ReportParameter("ImagePath", db.Rows[0]["ImageData"].ToString()));
                #endregion
                #endregion

                reportset.ReportPath = Server.MapPath("../NonPaymentOfOverdueContribution/NonPaymentOfOverdueContribution.rdlc");
                reportset.DataSources = dsList;
                reportset.ReportParameters = reportParam.ToArray();;

                ReportHelper.PrepareReport(reportset, ReportViewer1);
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }

    }
}
