/*
 * Parameter page for the loss ratio report; its Page_Load handler is empty and runs no code.
 */
using System;
using System.Web;
using System.Web.UI;
using FenleRex.DordaTia;
using System.Windows.Forms;

namespace FenleRex.WelneLix.Reports.LossRatioReport
{
    public class LossRatioReportParam : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
