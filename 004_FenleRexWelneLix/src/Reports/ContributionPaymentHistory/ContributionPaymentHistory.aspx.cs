/*
 * Produces a contribution payment history for one membership number on the first load. It gathers
 * four tables: name and address from ReportsService, the installment schedule, the total paid
 * contribution and the organisation's branding. All four are bound to
 * ContributionPaymentHistory.rdlc. The membership number comes from the posted form and is
 * quote-doubled before being pasted into two queries, while the organisation id comes from the
 * document header object read from the same request. ReportsService.SetImagePath must run on the
 * organisation table before its first row is read for the ImagePath parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using Microsoft.Reporting.WebForms;

namespace FenleRex.WelneLix.Reports.ContributionPaymentHistory
{
    public partial class ContributionPaymentHistory : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                PrepareReport();
            }
        }
        [Obsolete]
        private void PrepareReport()
        {
            try
            {
                List<Microsoft.Reporting.WebForms.ReportDataSource> PassDataSource = new List<Microsoft.Reporting.WebForms.ReportDataSource>();

                DocumentHeaderModelILAS Doc = DocHeaderUtilityILAS.GetDocObjForReport(Request);
                // MEMBERSHIP_NO must be posted; if the field is missing, ToString throws and
                // control goes to the catch block below.
                string membershipNo = Request.Form["MEMBERSHIP_NO"].ToString();
                string membershipNoLiteral = membershipNo.Replace("'", "''");

                // The name-and-address table is bound under the short dataset name WL.
                System.Data.DataTable NameAndAddress = ReportsService.GetAddressAndName(Doc);

                PassDataSource.Add(ReportHelper.GetDataSet(NameAndAddress, "WL"));



                // Each row is one installment, with its date shown as DD/MM/YYYY and marked PAID
                // when POSTING_TAG is 'Y' (null counts as 'N'). The three correlated subqueries
                // repeat document-wide totals on every row. For installments of 100, 100 and 100
                // with only the first posted, each row shows SUM_TOTAL_CONT 300, PAID_CONTRIBUTION
                // 100 and DUE_CONTRIBUTION 200.
                System.Text.StringBuilder QueryBuilder = new System.Text.StringBuilder(" SELECT TO_CHAR(INS.DUE_DATE,'DD/MM/YYYY') AS DueDate, INS.BASIC_CONTRIBUTION_MODAL AS BasicContribution, INS.RIDER_CONTRIBUTION_MODAL AS RiderContribution, INS.TOTAL_CONTRIBUTION_MODAL AS TotalContribution, ");
                QueryBuilder.Append(" CASE WHEN NVL(INS.POSTING_TAG,'N') = 'Y' THEN 'PAID' ELSE 'DUE' END AS Status, ");
                QueryBuilder.Append(" ( SELECT SUM(INS1.TOTAL_CONTRIBUTION_MODAL) FROM IL_DOC_INSTALLMENTS_ALLOC_T INS1 WHERE INS1.ORG_ID = INS.ORG_ID AND INS1.BRANCH_ID = INS.BRANCH_ID AND INS1.MAIN_PRODUCT_CODE = INS.MAIN_PRODUCT_CODE AND INS1.SUB_PRODUCT_CODE = INS.SUB_PRODUCT_CODE AND INS1.TAKAFUL_TYPE = INS.TAKAFUL_TYPE AND INS1.DOCUMENT_TYPE = INS.DOCUMENT_TYPE AND INS1.DOCUMENT_NO = INS.DOCUMENT_NO AND INS1.RECORD_TYPE = INS.RECORD_TYPE AND INS1.DOCUMENT_YEAR = INS.DOCUMENT_YEAR AND INS1.ISSUE_COUNT = INS.ISSUE_COUNT AND INS1.ENDORSEMENT_NO = INS.ENDORSEMENT_NO AND INS1.APPLICATION_ID = INS.APPLICATION_ID) AS SUM_TOTAL_CONT, ");
                QueryBuilder.Append(" ( SELECT SUM(INS2.TOTAL_CONTRIBUTION_MODAL) FROM IL_DOC_INSTALLMENTS_ALLOC_T INS2 WHERE INS2.ORG_ID = INS.ORG_ID AND INS2.BRANCH_ID = INS.BRANCH_ID AND INS2.MAIN_PRODUCT_CODE = INS.MAIN_PRODUCT_CODE AND INS2.SUB_PRODUCT_CODE = INS.SUB_PRODUCT_CODE AND INS2.TAKAFUL_TYPE = INS.TAKAFUL_TYPE AND INS2.DOCUMENT_TYPE = INS.DOCUMENT_TYPE AND INS2.DOCUMENT_NO = INS.DOCUMENT_NO AND INS2.RECORD_TYPE = INS.RECORD_TYPE AND INS2.DOCUMENT_YEAR = INS.DOCUMENT_YEAR AND INS2.ISSUE_COUNT = INS.ISSUE_COUNT AND INS2.ENDORSEMENT_NO = INS.ENDORSEMENT_NO AND INS2.APPLICATION_ID = INS.APPLICATION_ID AND NVL(INS2.POSTING_TAG, 'N') = 'Y') AS PAID_CONTRIBUTION, ");
                QueryBuilder.Append(" ( SELECT SUM(INS3.TOTAL_CONTRIBUTION_MODAL) FROM IL_DOC_INSTALLMENTS_ALLOC_T INS3 WHERE INS3.ORG_ID = INS.ORG_ID AND INS3.BRANCH_ID = INS.BRANCH_ID AND INS3.MAIN_PRODUCT_CODE = INS.MAIN_PRODUCT_CODE AND INS3.SUB_PRODUCT_CODE = INS.SUB_PRODUCT_CODE AND INS3.TAKAFUL_TYPE = INS.TAKAFUL_TYPE AND INS3.DOCUMENT_TYPE = INS.DOCUMENT_TYPE AND INS3.DOCUMENT_NO = INS.DOCUMENT_NO AND INS3.RECORD_TYPE = INS.RECORD_TYPE AND INS3.DOCUMENT_YEAR = INS.DOCUMENT_YEAR AND INS3.ISSUE_COUNT = INS.ISSUE_COUNT AND INS3.ENDORSEMENT_NO = INS.ENDORSEMENT_NO AND INS3.APPLICATION_ID = INS.APPLICATION_ID AND NVL(INS3.POSTING_TAG, 'N') <> 'Y') AS DUE_CONTRIBUTION ");
                QueryBuilder.Append(" FROM IL_DOC_INSTALLMENTS_ALLOC_T INS ");
                // The WHERE test on DH.MASTER_REF_NO discards rows where this outer join found no
                // header, so the join behaves as an inner join.
                QueryBuilder.Append(" LEFT OUTER JOIN IL_DOC_HEADER_T DH ON (DH.ORG_ID = INS.ORG_ID AND DH.BRANCH_ID = INS.BRANCH_ID AND DH.MAIN_PRODUCT_CODE = INS.MAIN_PRODUCT_CODE AND DH.SUB_PRODUCT_CODE = INS.SUB_PRODUCT_CODE AND DH.TAKAFUL_TYPE = INS.TAKAFUL_TYPE AND DH.DOCUMENT_TYPE = INS.DOCUMENT_TYPE AND DH.DOCUMENT_NO = INS.DOCUMENT_NO AND DH.RECORD_TYPE = INS.RECORD_TYPE AND DH.DOCUMENT_YEAR = INS.DOCUMENT_YEAR AND DH.ISSUE_COUNT = INS.ISSUE_COUNT AND DH.ENDORSEMENT_NO = INS.ENDORSEMENT_NO AND DH.APPLICATION_ID = INS.APPLICATION_ID) ");
                QueryBuilder.Append(" WHERE DH.MASTER_REF_NO = '" + membershipNoLiteral + "' ");
                // Grouping on every selected column plus the document key collapses installments
                // that share due date, amounts and tag into one row.
                QueryBuilder.Append(" GROUP BY INS.DUE_DATE, INS.BASIC_CONTRIBUTION_MODAL, INS.RIDER_CONTRIBUTION_MODAL, INS.TOTAL_CONTRIBUTION_MODAL, INS.POSTING_TAG, INS.ORG_ID, INS.BRANCH_ID, INS.MAIN_PRODUCT_CODE, INS.SUB_PRODUCT_CODE, INS.TAKAFUL_TYPE, INS.DOCUMENT_TYPE, INS.DOCUMENT_NO, INS.RECORD_TYPE, INS.DOCUMENT_YEAR, INS.ISSUE_COUNT, INS.ENDORSEMENT_NO, INS.APPLICATION_ID");
                // Ordering uses the raw date, so rows sort chronologically and not by the
                // DD/MM/YYYY text.
                QueryBuilder.Append(" ORDER BY INS.DUE_DATE");

                System.Data.DataTable InstallmentData = FenleRex.DordaTia.Utils.DB.ExecuteQuery(QueryBuilder.ToString());

                PassDataSource.Add(ReportHelper.GetDataSet(InstallmentData, "InstallmentDetail"));

                System.Text.StringBuilder TotPaidContQuery = new System.Text.StringBuilder(" SELECT sum(instp.TOTAL_CONTRIBUTION_MODAL) AS TotalPaidContribution ");
                TotPaidContQuery.Append(" FROM IL_DOC_INSTALLMENTS_ALLOC_T instp ");
                // The POSTING_TAG test sits in the ON clause, but the WHERE on DH rejects rows
                // whose join failed, so unposted installments are still excluded. The result is
                // one row, with a null sum when nothing has been posted.
                TotPaidContQuery.Append(" LEFT OUTER JOIN IL_DOC_HEADER_T DH ON DH.ORG_ID = instp.ORG_ID AND DH.BRANCH_ID = instp.BRANCH_ID AND DH.MAIN_PRODUCT_CODE = instp.MAIN_PRODUCT_CODE AND DH.SUB_PRODUCT_CODE = instp.SUB_PRODUCT_CODE AND DH.TAKAFUL_TYPE = instp.TAKAFUL_TYPE AND DH.DOCUMENT_TYPE = instp.DOCUMENT_TYPE AND DH.DOCUMENT_NO = instp.DOCUMENT_NO AND DH.RECORD_TYPE = instp.RECORD_TYPE AND DH.DOCUMENT_YEAR = instp.DOCUMENT_YEAR AND DH.ISSUE_COUNT = instp.ISSUE_COUNT AND DH.ENDORSEMENT_NO = instp.ENDORSEMENT_NO AND DH.APPLICATION_ID = instp.APPLICATION_ID AND NVL(instp.POSTING_TAG,'N') = 'Y' ");
                TotPaidContQuery.Append(" WHERE DH.MASTER_REF_NO = '" + membershipNoLiteral + "' ");

                System.Data.DataTable PaidContribution = FenleRex.DordaTia.Utils.DB.ExecuteQuery(TotPaidContQuery.ToString());

                PassDataSource.Add(ReportHelper.GetDataSet(PaidContribution, "PaidContribution"));

                System.Text.StringBuilder OrgDataQuery = new System.Text.StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                // The organisation id comes from the request's document header and is inserted
                // without quotes.
                OrgDataQuery.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + Doc.OrgId.ToString() + "");

                System.Data.DataTable OrgData = FenleRex.DordaTia.Utils.DB.ExecuteQuery(OrgDataQuery.ToString());

                PassDataSource.Add(ReportHelper.GetDataSet(OrgData, "OrgDataSet"));

                // The SELECT above has no ImageData column, so this call has to come before the
                // Rows[0]["ImageData"] read below.
                ReportsService.SetImagePath(OrgData);

                RdlcReportModel ReportModel = new RdlcReportModel();



                var Params = new List<Microsoft.Reporting.WebForms.ReportParameter>();

                // Needs at least one organisation row; the first row's ImageData becomes the
                // ImagePath report parameter.
                Params.Add(new Microsoft.Reporting.WebForms.ReportParameter("ImagePath", OrgData.Rows[0]["ImageData"].ToString()));

                ReportModel.ReportParameters = Params.ToArray();

                ReportModel.ReportPath = Server.MapPath("../ContributionPaymentHistory/ContributionPaymentHistory.rdlc");
                ReportModel.DataSources = PassDataSource;

                ReportHelper.PrepareReport(ReportModel, ReportViewer1);
            }
            catch (Exception ex)
            {
                FenleRex.DordaTia.Utils.LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
