/*
 * Code-behind for a report parameters page; its load handler is empty, so loading the page runs no
 * code of its own.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FenleRex.WelneLix.Reports.ClaimRegister
{
    public partial class ClaimRegisterReportParams : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
