/*
 * Page_Load does nothing, so loading this page runs no server-side logic.
 */
using System;
using System.Web.UI;

namespace FenleRex.WelneLix.Reports.ClaimManagementSheet
{
    public class ClaimManagementSheetParams : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

    }
}
