/*
 * Code-behind for the claim discharge parameter page; its load handler is empty, so the page runs
 * only its markup.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.WelneLix.Services.Reports;

namespace FenleRex.WelneLix.Reports.ClaimDischarge
{
    public partial class ClaimDischargeParams : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
