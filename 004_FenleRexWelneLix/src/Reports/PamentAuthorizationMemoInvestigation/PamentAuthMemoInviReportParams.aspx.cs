/*
 * Web Forms page class with an empty Page_Load, so loading it runs no code-behind logic.
 */
using System;

namespace FenleRex.WelneLix.Reports.PamentAuthorizationMemoInvestigation
{
    public class PamentAuthMemoInviReportParams : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
