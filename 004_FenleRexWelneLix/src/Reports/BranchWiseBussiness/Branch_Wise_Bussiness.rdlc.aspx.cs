/*
 * Serves a branch-wise business summary. It builds a document-header filter from the request and
 * runs one grouped SQL query that counts and sums contributions per partner, partner branch,
 * channel, model and document type. It then feeds the rows to a local RDLC report with fixed
 * DateFrom and DateTo parameters. Errors are logged and written to the response.
 */
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using static FenleRex.WelneLix.CalvoVio.ReportHelper;
using static FenleRex.DordaTia.Utils.DB;
using static FenleRex.DordaTia.Utils.DBSyntax;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports.BranchWiseBussiness
{
    public class Branch_Wise_Bussiness : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected ReportViewer ReportViewer1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first load builds the report, so viewer postbacks do not rerun the query.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }
        public void PrepareReport()
        {
            try
            {
                List<ReportDataSource> dataSources = new List<ReportDataSource>();
                // GetDocObjForReport reads docParams from the request, and its GetWhereParams goes
                // to ExecuteQuery alongside the query text.
                DocumentHeaderModelILAS docParams = DocHeaderUtilityILAS.GetDocObjForReport(Request);

                // Every total uses conditional aggregation within one group. Issuance counts rows
                // with POSTING_TAG Y, cancellation counts rows with CANCEL_TAG Y, and pending
                // counts rows that are locked but not posted. For example, a group of three
                // documents, two of them posted at 100 and 200, gives ISSUANCE_COUNT 2 and
                // ISSUANCE_AMOUNT 300. Because DOCUMENT_TYPE is a grouping column, the submission
                // columns can be nonzero only on Q rows. The interpolated NVL from DBSyntax turns
                // sums with no matching rows into 0, and ORG_ID in the GROUP BY keeps each
                // organization's figures apart.
                string sqlQry = @$" SELECT IDHT.PARTNER_ID,APT.PARTNER_NAME,IDHT.PARTNER_BRANCH_ID,APBT.PARTNER_BRANCH_NAME,IDHT.CHANNEL_ID,ADC.CHANNEL_NAME,IDHT.MODEL_ID,ACMT.MODEL_NAME,IDHT.DOCUMENT_TYPE,
                                    { NVL }(COUNT(CASE WHEN IDHT.DOCUMENT_TYPE='Q' THEN IDHT.DOCUMENT_TYPE END),0) AS SUBMISSION_COUNT,
                                    { NVL }(CASE WHEN IDHT.DOCUMENT_TYPE='Q'THEN SUM(IDHT.BASIC_CONTRIBUTION) END,0) AS SUBMISSION_AMOUNT,
                                    { NVL }(COUNT(CASE WHEN IDHT.POSTING_TAG='Y'THEN IDHT.POSTING_TAG END),0) AS ISSUANCE_COUNT,
                                    { NVL }(SUM(CASE WHEN IDHT.POSTING_TAG='Y' THEN IDHT.BASIC_CONTRIBUTION END),0) AS ISSUANCE_AMOUNT,
                                    { NVL }(COUNT(CASE WHEN IDHT.CANCEL_TAG='Y' THEN IDHT.CANCEL_TAG END),0) AS CANCELLATION_COUNT,
                                    { NVL }(SUM(CASE WHEN IDHT.CANCEL_TAG='Y' THEN IDHT.BASIC_CONTRIBUTION END),0) AS CANCELLATION_AMOUNT,
                                    { NVL }(COUNT(CASE WHEN IDHT.LOCK_TAG='Y' AND IDHT.POSTING_TAG IS NULL THEN IDHT.LOCK_TAG END),0) AS PENDING_COUNT,
                                    { NVL }(SUM(CASE WHEN IDHT.LOCK_TAG='Y' AND IDHT.POSTING_TAG IS NULL THEN IDHT.BASIC_CONTRIBUTION END),0) AS PENDING_AMOUNT
                                    FROM IL_DOC_HEADER_T IDHT 
                                    LEFT JOIN AM_AGENT_T AGT ON IDHT.AGENT_ID=AGT.AGENT_ID AND IDHT.ORG_ID=AGT.ORG_ID
                                    LEFT JOIN AM_PARTNER_T APT ON IDHT.PARTNER_ID=APT.PARTNER_ID AND IDHT.ORG_ID=APT.ORG_ID
                                    LEFT JOIN AM_DISTRIBUTION_CHANNEL_T ADC ON IDHT.CHANNEL_ID=ADC.CHANNEL_ID AND IDHT.ORG_ID=ADC.ORG_ID
                                    LEFT JOIN AM_CHANNEL_MODEL_T ACMT  ON IDHT.MODEL_ID=ACMT.MODEL_ID AND IDHT.CHANNEL_ID=ACMT.CHANNEL_ID AND IDHT.ORG_ID=ACMT.ORG_ID
                                    LEFT JOIN AM_PARTNER_BRANCHES_T APBT ON IDHT.PARTNER_BRANCH_ID=APBT.PARTNER_BRANCH_ID AND IDHT.ORG_ID = APBT.ORG_ID AND IDHT.PARTNER_ID = APBT.PARTNER_ID
                                    GROUP BY IDHT.PARTNER_ID,IDHT.PARTNER_BRANCH_ID,IDHT.MODEL_ID,IDHT.CHANNEL_ID,IDHT.DOCUMENT_TYPE,APT.PARTNER_NAME,ACMT.MODEL_NAME,ADC.CHANNEL_NAME,IDHT.ORG_ID,APBT.PARTNER_BRANCH_NAME";

                        DataTable dataTable = ExecuteQuery(sqlQry, docParams.GetWhereParams);
                // The rows are registered as the Branch_Wise_Bussiness data set, which is the name
                // the report definition reads.
                dataSources.Add(GetDataSet(dataTable, "Branch_Wise_Bussiness"));
                RdlcReportModel reportDataModel = new RdlcReportModel();
                reportDataModel.ReportPath = Server.MapPath("../BranchWiseBussiness/Branch_Wise_Bussiness.rdlc");

                // DateFrom and DateTo are fixed strings, not values taken from the request.
                List<ReportParameter> parameters = new List<ReportParameter>
                {
                    new ReportParameter("DateFrom","01-JAN-2023"),
                    new ReportParameter("DateTo","31-JAN-2023"),
                };

                reportDataModel.DataSources = dataSources;
                reportDataModel.ReportParameters = parameters.ToArray();

                CalvoVio.ReportHelper.PrepareReport(reportDataModel, ReportViewer1);
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                // Logging comes first, so the failure is recorded even if writing it to the
                // response fails.
                CalvoVio.ReportHelper.WriteError(Response, ex);
            }

        }
    }
}
