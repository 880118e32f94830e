/*
 * Serves the lapse letter report page. On first load it hands the page path and posted form to
 * ReportHelper.ExecuteReport, which fills ReportViewer1. GetDocObj separately loads one document
 * header, using the query DocHeaderUtilityILAS builds for the given model.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Reporting.WebForms;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.LapseLetter
{
    public partial class LapseLetter : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
        
        protected void Page_Load(object sender, EventArgs e)
        {
            // Skips postbacks, so the report is built once, on the first request.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }
        
        /// <summary>
        /// Returns a new header filled from the first matching row only and adds its payer code.
        /// Extra rows are ignored, and zero rows throw CustomException, so callers never receive an
        /// unfilled header.
        /// </summary>
        public DocumentHeaderModelILAS GetDocObj(DocumentHeaderModelILAS doc)
        {
            StringBuilder query = DocHeaderUtilityILAS.GetDocQuery(doc);
            DataTable tblHeader = DB.ExecuteQuery(query.ToString(), doc.GetWhereParams);
            DocumentHeaderModelILAS Header = new DocumentHeaderModelILAS();

            if (tblHeader.Rows.Count > 0)
            {
                DataRow row = tblHeader.Rows[0];
                Header = DocHeaderUtilityILAS.FillHeader(row, Header);
                Header.PayerCode = DocHeaderUtilityILAS.GetPayerCode(Header);
            }
            else
            {
                throw new CustomException("Document Not Found");
            }

            return Header;
        }

        [Obsolete]
        private void PrepareReport()
        {
            ReportHelper.ExecuteReport("Reports/LapseLetter/LapseLetter.aspx", Request.Form, ReportViewer1, Response);
        }
    }
}
