/*
 * Serves a report page that, on its first load only, passes its own path, the posted form fields,
 * its report viewer and the response to ReportHelper.ExecuteReport, which does the data and
 * rendering work.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using FenleRex.WelneLix.CalvoVio;
using Microsoft.Reporting.WebForms;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Reports.AnnextureReport
{
    public partial class Annexture01 : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks from the viewer skip this, so the report is built once per initial
            // request.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        public void PrepareReport()
        {
            ReportHelper.ExecuteReport("Reports/AnnextureReport/Annexture01.aspx", Request.Form, ReportViewer1, Response);
        }
    }
}
