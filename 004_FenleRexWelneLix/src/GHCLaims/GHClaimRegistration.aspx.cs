/*
 * The load handler is empty, so this code-behind does nothing on any request.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FenleRex.WelneLix.GHCLaims
{
    public partial class GHClaimRegistration : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
