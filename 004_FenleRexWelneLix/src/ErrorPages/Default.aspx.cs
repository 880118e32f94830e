/*
 * Code-behind for the default error page; Page_Load is empty and runs no logic.
 */
using System;
using System.Web.UI;

namespace FenleRex.WelneLix.ErrorPages
{
    public partial class Default : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
