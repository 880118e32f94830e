/*
 * Web Forms page with an empty load handler, so no server-side code runs when it loads.
 */
using System;

namespace FenleRex.WelneLix.Reports.PayConSettlementReport
{
    public class PayConSettlementReportParams : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
