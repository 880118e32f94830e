/*
 * ASP.NET Web Forms code-behind whose empty Page_Load adds no server-side load behaviour.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EapprovalLORDETRAWebApplication.OnBoarding.Pages
{
    public partial class Videos : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
