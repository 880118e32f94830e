/*
 * Defines a page whose load handler is empty, so every request renders only its markup, with no
 * data loaded and no report prepared.
 */
using DevExpress.Web;
using Microsoft.Reporting.WebForms;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.ShariahAuditReporthistory
{
    public class Shariah : System.Web.UI.Page
    {

      
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
