/*
 * Page with an empty load handler; nothing runs server-side when it loads.
 */
using System;
using System.Web.UI;

namespace FenleRex.WelneLix.Reports.LifeDisabilityClaimsServiceReport
{
    public partial class LifeDisabilityClaimsServiceReportParams : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
