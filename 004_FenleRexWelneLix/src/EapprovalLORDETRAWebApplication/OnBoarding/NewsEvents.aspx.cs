/*
 * ASP.NET Web Forms code-behind whose empty Page_Load adds no server-side load behaviour.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EapprovalLORDETRAWebApplication.OnBoarding
{
    public partial class NewsEvents : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
