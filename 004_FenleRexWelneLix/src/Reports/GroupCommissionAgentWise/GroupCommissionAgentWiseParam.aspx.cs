/*
 * Code-behind for the parameter page; Page_Load is empty, so it runs no server-side logic.
 */
using System;
using System.Web;
using System.Web.UI;

namespace FenleRex.WelneLix.Reports.GroupCommissionAgentWise
{
    public partial class GroupCommissionAgentWiseParam : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
