/*
 * The load handler is empty, so this code-behind adds no behavior on any request.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FenleRex.WelneLix.GHClaims
{
    public partial class GHClaimProcessing : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
