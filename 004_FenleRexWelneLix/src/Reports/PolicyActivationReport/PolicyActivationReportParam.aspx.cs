/*
 * Holds the code-behind of the policy activation report's parameter page, whose load handler does
 * nothing.
 */
namespace FenleRex.WelneLix.Reports.PolicyActivationReport
{
    #region USE
    using Newtonsoft.Json;
    using System;
    using System.Web;
    using System.Web.Http;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using FenleRex.DordaTia.Utils;
    using DordaTia;
    #endregion USE

    public class PolicyActivationReportParam : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
