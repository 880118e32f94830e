/*
 * Parameter page for the group commission summary; Page_Load is empty, so no server code runs on
 * load.
 */
using System;
using System.Web;
using System.Web.UI;
using FenleRex.DordaTia;
using System.Windows.Forms;

namespace FenleRex.WelneLix.Reports.GroupCommissionSummary
{
    public class GroupCommissionSummaryParam : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
