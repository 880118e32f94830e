/*
 * Code-behind for a page whose load handler does nothing.
 */
using System;

namespace FenleRex.WelneLix.Reports.PSS_GH
{
    public class PSS_GHparams : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
