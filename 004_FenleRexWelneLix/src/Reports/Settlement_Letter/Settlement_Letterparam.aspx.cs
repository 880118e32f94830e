/*
 * Handles the page's load event with an empty handler, so the page runs no server-side setup.
 */
using System;
using System.Web.UI;
namespace FenleRex.WelneLix.Reports.Settlement_Letter
{
    public partial class Settlement_Letterparam : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
