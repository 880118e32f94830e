/*
 * ASP.NET page class with an empty Page_Load and no fields or other handlers.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FenleRex.WelneLix.HCM.Setups
{
    public class ElementSetSetup : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
