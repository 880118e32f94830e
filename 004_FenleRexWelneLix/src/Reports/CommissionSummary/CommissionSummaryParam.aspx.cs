/*
 * Code-behind with an empty Page_Load, so CommissionSummaryParam runs no server-side logic when
 * loaded.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FenleRex.WelneLix.Reports.CommissionSummary
{
    public partial class CommissionSummaryParam : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
