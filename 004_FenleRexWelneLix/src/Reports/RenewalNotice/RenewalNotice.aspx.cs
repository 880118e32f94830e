/*
 * Renders the renewal notice by passing the page path, posted form, viewer and response to
 * ReportHelper.ExecuteReport, only on the first request, with no exception handling here.
 */
using Microsoft.Reporting.WebForms;
using System;

using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports.RenewalNotice
{
    public partial class RenewalNotice : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            { PrepareReport(); }
        }

        [Obsolete]
        private void PrepareReport()
        {
            ReportHelper.ExecuteReport("Reports/RenewalNotice/RenewalNotice.aspx", Request.Form, ReportViewer1, Response);
        }
    }
}
