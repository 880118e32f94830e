/*
 * Code-behind class for the travel invoice process page; its empty Page_Load performs no work on
 * load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FenleRex.WelneLix.TravelSetups
{
    public partial class TravelInvoiceProcess : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
