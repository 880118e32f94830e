/*
 * On first load, passes the posted form, the page's ReportViewer and the response to
 * ReportHelper.ExecuteReport, identified by this page's own path; postbacks skip it.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;
using Microsoft.Reporting.WebForms;
using Logger = FenleRex.DordaTia.Utils.LogHelper;

namespace FenleRex.WelneLix.Reports.Illustration
{
    public partial class illustrationRevised : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        public void PrepareReport()
        {
            ReportHelper.ExecuteReport("Reports/Illustration/illustrationRevised.aspx", Request.Form, ReportViewer1, Response);
        }
    }
}
