/*
 * Backs a page whose load handler does nothing, so every request renders only its markup, with no
 * code-behind work.
 */
using System;
using System.Web;
using System.Web.UI;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.CalvoVio;
using Microsoft.Reporting.WebForms;

namespace FenleRex.WelneLix.Reports.uwSheetReport
{
    public partial class uwSheetReportParam : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
           
        }
    }
}
