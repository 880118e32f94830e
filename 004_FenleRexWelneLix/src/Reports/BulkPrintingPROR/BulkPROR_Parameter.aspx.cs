/*
 * Its Page_Load is empty, so the page runs no server-side logic on load.
 */
using System;

namespace FenleRex.WelneLix.Reports.BulkPrintingPROR
{
    public partial class BulkPROR_Parameter : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        { }
    }
}
