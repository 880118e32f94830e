/*
 * The load handler is empty, so this code-behind does nothing on any request.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FenleRex.WelneLix.GLAPP
{
    public partial class VoucherEntryReport : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
