/*
 * On the first request the page hands its own path, the posted form, ReportViewer1 and the
 * response to ReportHelper.ExecuteReport. ReportForWebFormChildRenewalDeductionTopup.PrepareModel
 * fills ReportModel with three datasets: formatted due contributions for documents whose
 * BASE_DOC_NO equals RefNo, name and address rows for the document picked from the form or from
 * RefKey, and one organisation header row. GetDocObj separately loads a single document header
 * with its payer code.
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
    public partial class RenewalDeductionTopup : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Returns the first matching header with its payer code set. It throws CustomException when
        /// nothing matches.
        /// </summary>
        public DocumentHeaderModelILAS GetDocObj(DocumentHeaderModelILAS doc)
        {
            // Query
            StringBuilder builder = DocHeaderUtilityILAS.GetDocQuery(doc);

            // Execute Query
            DataTable dt = DB.ExecuteQuery(builder.ToString(), doc.GetWhereParams);
            DocumentHeaderModelILAS docRet = new DocumentHeaderModelILAS();


            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];

                // Fill the Header
                docRet = DocHeaderUtilityILAS.FillHeader(dr, docRet);
                // GetPayerCode reads the filled header, so it must run after FillHeader.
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
            ReportHelper.ExecuteReport("Reports/RenewalDeductionTopup/RenewalDeductionTopup.aspx", Request.Form, ReportViewer1, Response);
        }
    }

    public class ReportForWebFormChildRenewalDeductionTopup : ReportDataModelForWebForm
    {
        /// <summary>
        /// Stores the data sources, parameters and RDLCPath in the inherited ReportModel; nothing
        /// is rendered here.
        /// </summary>
        public override void PrepareModel(NameValueCollection Form, string RDLCPath)
        {
            var SourceList = new List<Microsoft.Reporting.WebForms.ReportDataSource>();
            string holderRefNo = "";
            // A missing RefNo leaves holderRefNo as "" rather than null, so the Replace below
            // cannot throw.
            if (Form["RefNo"] != null) holderRefNo = Form["RefNo"].ToString();

            // The FM format adds thousands separators without padding, so 1234567 becomes
            // "1,234,567"; the column is text, not a number.
            var Query = new StringBuilder("SELECT TO_CHAR(instp.TOTAL_CONTRIBUTION_MODAL, 'FM999,999,999,999') AS DueContribution");
            Query.Append(" FROM IL_DOC_INSTALLMENTS_ALLOC_T instp LEFT OUTER JOIN IL_DOC_HEADER_T b ON ");
            // GetRelationWhere supplies the join between aliases instp and b, and the WHERE on b
            // then keeps only installments with a matching header.
            Query.Append(DocHeaderUtilityILAS.GetRelationWhere("instp", "b"));
            Query.Append(" where b.BASE_DOC_NO = '" + holderRefNo.Replace("'", "''") + "' ");
            DataTable DueInstallment = new DataTable();
            DueInstallment = DB.ExecuteQuery(Query.ToString());
            SourceList.Add(ReportHelper.GetDataSet(DueInstallment, "DueInstallment"));

            // prepare doc obj
            var doc = DocHeaderUtilityILAS.GetDocObjForReport(Form);
            // RefKey must be posted because ToString is called on it directly; a non-empty RefKey
            // replaces the document built from the other fields.
            string RefKey = Form["RefKey"].ToString();
            if (!string.IsNullOrEmpty(RefKey))
            {
                doc = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(RefKey);
            }

            DataTable WFL = ReportsService.GetAddressAndName(doc);
            SourceList.Add(ReportHelper.GetDataSet(WFL, "WL"));
            var query =
                   new StringBuilder(
                       " SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
            query.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + ToSqlNumber(Form["OrgId"].ToString()));
            DataTable OrgData = DB.ExecuteQuery(query.ToString());
            SourceList.Add(ReportHelper.GetDataSet(OrgData, "OrgDataSet"));
            // SetImagePath must run before ImageData is read, because the SELECT does not return
            // that column.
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
            // Any non-empty TYPE, whatever its value, sets RenderPDFOnly.
            ReportModel.RenderPDFOnly = (!string.IsNullOrEmpty(type));
        }

        /// <summary>
        /// Returns the parsed long as plain digits, or "NULL" when parsing fails, e.g. "12" gives
        /// "12" and "x" gives "NULL".
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out long number)
                ? number.ToString(CultureInfo.InvariantCulture)
                : "NULL";
        }
    }
}
