/*
 * Builds one bank revenue report page. On the first load it reads a master reference number and a
 * date range from the query string or the posted form. It runs one Oracle query for policy headers
 * in that range and wraps the result as the report's data source. The dates also go to the report
 * as parameters, and ReportHelper renders it all into the page's ReportViewer.
 */
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.CalvoVio;
using Microsoft.Reporting.WebForms;
using FenleRex.DordaTia.Models;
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
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Reports.BankRevenue
{
    /// <summary>
    /// A Web Forms page whose only work is to fill ReportViewer1 once per visit.
    /// </summary>
    public class BankRevenue : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        /// <summary>
        /// Filled by ReportHelper.PrepareReport with the .rdlc file, its data and its parameters.
        /// </summary>
        protected ReportViewer ReportViewer1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks, such as the viewer's own paging or export requests, skip the rebuild, so
            // the query runs only on the first request.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }
        /// <summary>
        /// Gathers the inputs, runs the query, assembles an RdlcReportModel and hands it to
        /// ReportHelper. Any exception on the way is logged and written to the response, so the
        /// viewer is not rendered.
        /// </summary>
        [Obsolete]
        private void PrepareReport()
        {
            try
            {
                RdlcReportModel reportDataModel = new RdlcReportModel();
                List<ReportDataSource> dataSources = new List<ReportDataSource>();

                List<ReportParameter> parameters = new List<ReportParameter>();

                // These start empty but can become null: a missing query-string or form key
                // returns null.
                string masterRefNo = string.Empty;
                string dateFrom = string.Empty;
                string dateTo = string.Empty;

                // If there is any query-string key at all, the form is ignored, even when the
                // wanted keys are only in the form.
                if (Request.QueryString.Count != 0)
                {
                    masterRefNo = Request.QueryString["MASTER_REF_NO"];
                    dateFrom = Request.QueryString["DateFrom"];
                    dateTo = Request.QueryString["DateTo"];

                }
                else if (Request.Form.Count != 0)
                {
                    masterRefNo = Request.Form["MASTER_REF_NO"];
                    // Calling ToString on a missing DateFrom or DateTo form field throws. The
                    // catch block below then logs the error and reports it.
                    dateFrom = Request.Form["DateFrom"].ToString();
                    dateTo = Request.Form["DateTo"].ToString();
                }
                // Keeps only policy headers (document type 'P', endorsement 0, not cancelled or
                // revised, with a document reference key) whose partner row matches the fixed
                // organisation and partner filters. Their creation date, truncated to the day,
                // must fall inside the inclusive range. The installment join yields one row per
                // installment, and the subquery keeps the lowest-numbered installment whose
                // POSTING_TAG is not 'Y'. For example, with installment 1 posted and 2 and 3 open,
                // only installment 2's row remains. The address join takes the correspondence
                // address of the client (CL) when PAYER_SAME_TAG is 'Y', otherwise the payer's
                // (PY).
                string sqlQry = @$"SELECT CHANN.CHANNEL_ID,
       CHANN.CHANNEL_NAME,
       a.CANCELLATION_REMARKS,
       TO_CHAR (a.CANCEL_DATE, '{ DateFormats.DD_MON_YYYY_DASH }') CANCEL_DATE,
       TO_CHAR (a.COMM_DATE, '{ DateFormats.DD_MON_YYYY_DASH }') COMM_DATE,
       TO_CHAR (a.ISSUE_DATE, '{ DateFormats.DD_MON_YYYY_DASH }') ISSUE_DATE,
       a.MASTER_REF_NO,
       a.DOC_REFERENCE_NO,
       a.TOPUP_AMOUNT,
       a.BASIC_CONTRIBUTION_MODAL,
       a.PAYMENT_TERM,
       a.POLICY_TERM,
       TO_CHAR (a.POST_DATE, '{ DateFormats.DD_MON_YYYY_DASH }') POST_DATE,
          NVL (ow.first_name, '')
       || ' '
       || NVL (ow.middle_name, '')
       || ' '
       || NVL (ow.last_name, '')
          AS OwnerName,
       cty.CITY_NAME,
       INS.INSTALLMENT_NO,
       TO_CHAR (INS.DUE_DATE, '{ DateFormats.DD_MON_YYYY_DASH }') DUE_DATE,
       GRP.GROUP_NAME,
       rn.PARTNER_REGION_NAME, 
       AR.PARTNER_AREA_NAME,
       dss.STATUS_DESC,
       AGT.AGENT_NAME,
       apbt.PARTNER_BRANCH_NAME,
       apbt.PARTNER_BRANCH_ID
  FROM il_doc_header_t a
       LEFT OUTER JOIN am_agent_t AGT
          ON (AGT.ORG_ID = a.ORG_ID AND AGT.AGENT_ID = a.AGENT_ID)
       LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T CHANN
          ON (CHANN.ORG_ID = a.ORG_ID AND CHANN.CHANNEL_ID = a.CHANNEL_ID)
       LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T ow
          ON (    ow.ORG_ID = a.ORG_ID
              AND ow.BRANCH_ID = a.BRANCH_ID
              AND ow.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE
              AND ow.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE
              AND ow.TAKAFUL_TYPE = a.TAKAFUL_TYPE
              AND ow.DOCUMENT_TYPE = a.DOCUMENT_TYPE
              AND ow.RECORD_TYPE = a.RECORD_TYPE
              AND ow.DOCUMENT_YEAR = a.DOCUMENT_YEAR
              AND ow.ISSUE_COUNT = a.ISSUE_COUNT
              AND ow.ENDORSEMENT_NO = a.ENDORSEMENT_NO
              AND ow.APPLICATION_ID = a.APPLICATION_ID
              AND ow.DOCUMENT_NO = a.DOCUMENT_NO
              AND ow.client_code = a.client_code)
       LEFT OUTER JOIN il_doc_address_t b
          ON (    a.ORG_ID = b.ORG_ID
              AND a.BRANCH_ID = b.BRANCH_ID
              AND a.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE
              AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE
              AND a.TAKAFUL_TYPE = b.TAKAFUL_TYPE
              AND a.DOCUMENT_TYPE = b.DOCUMENT_TYPE
              AND a.RECORD_TYPE = b.RECORD_TYPE
              AND a.DOCUMENT_YEAR = b.DOCUMENT_YEAR
              AND a.ISSUE_COUNT = b.ISSUE_COUNT
              AND a.ENDORSEMENT_NO = b.ENDORSEMENT_NO
              AND a.APPLICATION_ID = b.APPLICATION_ID
              AND a.DOCUMENT_NO = b.DOCUMENT_NO
              AND b.CORRESPONDENCE_TAG = 'Y'
              AND b.ENTRY_TYPE =
                     CASE NVL (a.PAYER_SAME_TAG, 'N')
                        WHEN 'Y' THEN 'CL'
                        ELSE 'PY'
                     END)
       LEFT OUTER JOIN COUNTRY_city_t CTY
          ON (    CTY.COUNTRY_CODE = B.COUNTRY_CODE
              AND CTY.STATE_CODE = B.STATE_CODE
              AND CTY.CITY_CODE = B.CITY_CODE)
       LEFT OUTER JOIN IL_DOC_INSTALLMENTS_T INS
          ON (    a.ORG_ID = INS.ORG_ID
              AND a.BRANCH_ID = INS.BRANCH_ID
              AND a.MAIN_PRODUCT_CODE = INS.MAIN_PRODUCT_CODE
              AND a.SUB_PRODUCT_CODE = INS.SUB_PRODUCT_CODE
              AND a.TAKAFUL_TYPE = INS.TAKAFUL_TYPE
              AND a.DOCUMENT_TYPE = INS.DOCUMENT_TYPE
              AND a.RECORD_TYPE = INS.RECORD_TYPE
              AND a.DOCUMENT_YEAR = INS.DOCUMENT_YEAR
              AND a.ISSUE_COUNT = INS.ISSUE_COUNT
              AND a.ENDORSEMENT_NO = INS.ENDORSEMENT_NO
              AND a.APPLICATION_ID = INS.APPLICATION_ID
              AND a.DOCUMENT_NO = INS.DOCUMENT_NO)
       LEFT OUTER JOIN AM_CHANNEL_MODEL_T MOD
          ON (    A.ORG_ID = MOD.ORG_ID
              AND A.CHANNEL_ID = MOD.CHANNEL_ID
              AND A.MODEL_ID = MOD.MODEL_ID)
       LEFT OUTER JOIN AM_PARTNER_T amt
          ON (a.ORG_ID = amt.ORG_ID AND a.partner_id = amt.partner_id)
       LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt
          ON (    apbt.ORG_ID = A.ORG_ID
              AND apbt.partner_id = A.partner_id
              AND APBT.PARTNER_BRANCH_ID = A.PARTNER_BRANCH_ID)
       LEFT OUTER JOIN AM_PARTNER_GROUP_T GRP
          ON (    apbt.ORG_ID = GRP.ORG_ID
              AND apbt.PARTNER_ID = GRP.PARTNER_ID
              AND apbt.GROUP_ID = GRP.PARTNER_GROUP_ID)
       LEFT OUTER JOIN AM_PARTNER_REGION_T RN
          ON (    apbt.ORG_ID = RN.ORG_ID
              AND apbt.PARTNER_ID = RN.PARTNER_ID
              AND apbt.GROUP_ID = RN.PARTNER_GROUP_ID
              AND apbt.REGION_ID = RN.PARTNER_REGION_ID)
       LEFT OUTER JOIN AM_PARTNER_AREA_T AR
          ON (    apbt.ORG_ID = AR.ORG_ID
              AND apbt.PARTNER_ID = AR.PARTNER_ID
              AND apbt.GROUP_ID = AR.PARTNER_GROUP_ID
              AND apbt.REGION_ID = AR.PARTNER_REGION_ID
              AND apbt.AREA_ID = AR.PARTNER_AREA_ID)
       LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss
          ON (dss.ORG_ID = a.ORG_ID AND dss.STATUS_CODE = a.undwt_status)
 WHERE     amt.ORG_ID = 5
       AND a.DOCUMENT_TYPE = 'P'
       AND a.ENDORSEMENT_NO = 0
       AND a.CANCEL_TAG IS NULL
       AND a.DOC_REFERENCE_KEY IS NOT NULL
       AND a.REVISED_TAG IS NULL
       AND amt.Partner_ID = '2'
       AND TRUNC (a.CREATION_DATE) BETWEEN TO_DATE (:DATE_FROM, '{ DateFormats.DD_MON_YYYY_DASH }') AND TO_DATE (:DATE_TO, '{ DateFormats.DD_MON_YYYY_DASH }')
       { (string.IsNullOrEmpty(masterRefNo) ? "" : "AND a.MASTER_REF_NO = :MASTER_REF_NO") }
       AND (   A.document_type = 'Q'
            OR iNS.INSTALLMENT_NO =
                  (SELECT MIN (inst.INSTALLMENT_NO)
                     FROM IL_DOC_INSTALLMENTS_T inst
                    WHERE     a.ORG_ID = inst.ORG_ID
                          AND a.BRANCH_ID = inst.BRANCH_ID
                          AND a.MAIN_PRODUCT_CODE = inst.MAIN_PRODUCT_CODE
                          AND a.SUB_PRODUCT_CODE = inst.SUB_PRODUCT_CODE
                          AND a.TAKAFUL_TYPE = inst.TAKAFUL_TYPE
                          AND a.DOCUMENT_TYPE = inst.DOCUMENT_TYPE
                          AND a.DOCUMENT_NO = inst.DOCUMENT_NO
                          AND a.RECORD_TYPE = inst.RECORD_TYPE
                          AND a.DOCUMENT_YEAR = inst.DOCUMENT_YEAR
                          AND a.ISSUE_COUNT = inst.ISSUE_COUNT
                          AND a.ENDORSEMENT_NO = inst.ENDORSEMENT_NO
                          AND a.APPLICATION_ID = inst.APPLICATION_ID
                          AND NVL (inst.POSTING_TAG, 'N') <> 'Y')) ";
                // TO_DATE parses these strings with DateFormats.DD_MON_YYYY_DASH, so callers must
                // send dates in that format or Oracle raises an error. The list order follows the
                // order of the placeholders in the text, so binding by name or by position gives
                // the same result.
                List<OracleParameter> sqlParams = new List<OracleParameter> { new OracleParameter("DATE_FROM", dateFrom), new OracleParameter("DATE_TO", dateTo) };
                // Added only when the matching AND clause was put into the text. A null or empty
                // reference therefore leaves both the clause and the parameter out, and the report
                // spans all references in the range.
                if (!string.IsNullOrEmpty(masterRefNo))
                    sqlParams.Add(new OracleParameter("MASTER_REF_NO", masterRefNo));
                    DataTable dataTable = ExecuteQuery(sqlQry, sqlParams.ToArray());
                // Wraps the table under the name CommissionWiseReport, the data source name the
                // report definition binds its fields to.
                dataSources.Add(GetDataSet(dataTable, "CommissionWiseReport"));
                // The relative path is resolved against this page's location, so it points to the
                // BankRevenue.rdlc file beside this page.
                reportDataModel.ReportPath = Server.MapPath("../BankRevenue/BankRevenue.rdlc");
                reportDataModel.DataSources = dataSources;
                // Passes the raw input strings so the report can show the requested range. Null
                // values from missing query keys are passed unchanged.
                parameters.Add(new ReportParameter("DateFrom", dateFrom));
                parameters.Add(new ReportParameter("DateTo", dateTo));
                if (parameters.Count > 0)
                    reportDataModel.ReportParameters = parameters.ToArray();

                CalvoVio.ReportHelper.PrepareReport(reportDataModel, ReportViewer1);
            }
            catch (Exception ex)
            {
                // The error is logged first. The error text then goes to the response in place of
                // the report.
                LogHelper.WriteError(ex);
                CalvoVio.ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
