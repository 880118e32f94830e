/*
 * On the first request the page passes its own path, the posted form, ReportViewer1 and the
 * response to ReportHelper.ExecuteReport.
 * ReportForWebFormChildRenewalDeductionTopupFail.PrepareModel builds the report data in a fixed
 * order: due contributions for the reference number, name and address for the chosen document,
 * then the organisation header with its image path. It leaves the finished RdlcReportModel in the
 * inherited ReportModel. GetDocObj on the page loads one document header and derives its payer
 * code.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.Text;
using System.Web.UI;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.RenewalDeductionTopup
{
    public partial class RenewalDeductionTopupFail : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Loads the first matching header row and adds the payer code. It throws CustomException
        /// when no row matches, so callers never get an empty header.
        /// </summary>
        public DocumentHeaderModelILAS GetDocObj(DocumentHeaderModelILAS doc)
        {
            // Query
            StringBuilder builder = DocHeaderUtilityILAS.GetDocQuery(doc);

            // Execute Query
            DataTable dt = DB.ExecuteQuery(builder.ToString(), doc.GetWhereParams);
            DocumentHeaderModelILAS docRet = new DocumentHeaderModelILAS();


            // When several headers match, only the first row is used.
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];

                // Fill the Header
                docRet = DocHeaderUtilityILAS.FillHeader(dr, docRet);
                // The payer code is derived from the already filled header, so this step has to
                // follow FillHeader.
                docRet.PayerCode = DocHeaderUtilityILAS.GetPayerCode(docRet);
            }
            else
            {
                throw new CustomException("Document Not Found");
            }
            return docRet;
        }


        [Obsolete]
        private void PrepareReport()
        {
            ReportHelper.ExecuteReport("Reports/RenewalDeductionTopup/RenewalDeductionTopupFail.aspx", Request.Form, ReportViewer1, Response);
        }
    }

    public class ReportForWebFormChildRenewalDeductionTopupFail : ReportDataModelForWebForm
    {
        /// <summary>
        /// Builds, without rendering, the data sources and the ImagePath parameter for the RDLC at
        /// RDLCPath.
        /// </summary>
        public override void PrepareModel(NameValueCollection Form, string RDLCPath)
        {
            var SourceList = new List<Microsoft.Reporting.WebForms.ReportDataSource>();
            string holderRefNo = "";
            // Without RefNo the filter value stays "", so the quote doubling below never sees
            // null.
            if (Form["RefNo"] != null) holderRefNo = Form["RefNo"].ToString();

            // FM999,999,999,999 prints the modal contribution with thousands separators and no
            // padding, e.g. 250000 becomes "250,000".
            var Query = new StringBuilder("SELECT TO_CHAR(instp.TOTAL_CONTRIBUTION_MODAL, 'FM999,999,999,999') AS DueContribution");
            Query.Append(" FROM IL_DOC_INSTALLMENTS_ALLOC_T instp LEFT OUTER JOIN IL_DOC_HEADER_T b ON");
            // The join pairs all twelve key columns from ORG_ID through APPLICATION_ID. Because
            // the WHERE tests b.BASE_DOC_NO, installments without a matching header drop out
            // despite the outer join.
            Query.Append(" instp.ORG_ID = b.ORG_ID AND instp.BRANCH_ID = b.BRANCH_ID AND instp.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE AND instp.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE AND instp.TAKAFUL_TYPE = b.TAKAFUL_TYPE AND instp.DOCUMENT_TYPE = b.DOCUMENT_TYPE AND instp.DOCUMENT_NO = b.DOCUMENT_NO AND instp.RECORD_TYPE = b.RECORD_TYPE AND instp.DOCUMENT_YEAR = b.DOCUMENT_YEAR AND instp.ISSUE_COUNT = b.ISSUE_COUNT AND instp.ENDORSEMENT_NO = b.ENDORSEMENT_NO AND instp.APPLICATION_ID = b.APPLICATION_ID ");
            Query.Append(" where b.BASE_DOC_NO = '" + holderRefNo.Replace("'", "''") + "' ");
            DataTable DueInstallment = new DataTable();
            DueInstallment = DB.ExecuteQuery(Query.ToString());
            SourceList.Add(ReportHelper.GetDataSet(DueInstallment, "DueInstallment"));

            // prepare doc obj
            var doc = DocHeaderUtilityILAS.GetDocObjForReport(Form);
            // RefKey has to be present in the form, since ToString is called on it directly; when
            // it is non-empty, the document is reloaded from that key and the form-built one is
            // discarded.
            string RefKey = Form["RefKey"].ToString();
            if (!string.IsNullOrEmpty(RefKey))
            {
                doc = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(RefKey);
            }

            // The address and name rows come from whichever document survived the RefKey check.
            DataTable WFL = ReportsService.GetAddressAndName(doc);
            SourceList.Add(ReportHelper.GetDataSet(WFL, "WL"));
            var query =
                   new StringBuilder(
                       " SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
            // A non-numeric OrgId becomes NULL here, so no organisation row comes back and the
            // Rows[0] read below throws.
            query.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + ToSqlNumber(Form["OrgId"].ToString()));
            DataTable OrgData = DB.ExecuteQuery(query.ToString());
            SourceList.Add(ReportHelper.GetDataSet(OrgData, "OrgDataSet"));
            // ImageData is not a selected column, so SetImagePath must run before it is read.
            ReportsService.SetImagePath(OrgData);
            string type = Form["TYPE"] ?? string.Empty;
            ReportModel = new RdlcReportModel();
            List<Microsoft.Reporting.WebForms.ReportParameter> ReportParams =
                new List<Microsoft.Reporting.WebForms.ReportParameter>();
            ReportParams.Add(new Microsoft.Reporting.WebForms.ReportParameter("ImagePath",
                OrgData.Rows[0]["ImageData"].ToString()));
            ReportModel.ReportPath = RDLCPath;
            ReportModel.DataSources = SourceList;
            ReportModel.ReportParameters = ReportParams.ToArray();
            // RenderPDFOnly is true for any non-empty TYPE value.
            ReportModel.RenderPDFOnly = (!string.IsNullOrEmpty(type));
        }

        /// <summary>
        /// Parses with invariant culture and allows surrounding whitespace and a sign, so " 3 "
        /// gives "3", while text that does not parse gives "NULL".
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out long number)
                ? number.ToString(CultureInfo.InvariantCulture)
                : "NULL";
        }
    }
}
