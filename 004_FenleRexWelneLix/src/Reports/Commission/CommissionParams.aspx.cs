/*
 * Placeholder page whose load handler does nothing, so requesting it runs only the base page
 * lifecycle.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.Commission
{
    public class CommissionParams : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
