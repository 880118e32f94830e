/*
 * Page class whose Page_Load is empty, so loading runs no code-behind logic.
 */
using System;

namespace FenleRex.WelneLix.Reports.PolicyRenewelReportGL
{
    public partial class PolicyRenewelReportGLParam : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
