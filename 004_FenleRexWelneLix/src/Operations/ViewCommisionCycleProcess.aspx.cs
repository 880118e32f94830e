/*
 * Code-behind for a Web Forms page whose Page_Load does nothing.
 */
using System;
using System.Web.UI;

namespace FenleRex.WelneLix.Operations
{
    public class ViewCommisionCycleProcess : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            
        }
    }

}
