using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FenleRex.WelneLix.GLAPP
{
    public partial class VoucherInquiry : System.Web.UI.Page
    {
        /// <summary>
        /// The load handler is empty, so this code-behind does nothing on any request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {            
        }
    }
}
