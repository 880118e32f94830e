/*
 * ASP.NET page class whose Page_Load handler is empty, so no server logic runs.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FenleRex.WelneLix.HCM.Setups
{
    public class ElementSetup : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
