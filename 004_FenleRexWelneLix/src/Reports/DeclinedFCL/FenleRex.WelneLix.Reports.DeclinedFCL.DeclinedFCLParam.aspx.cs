/*
 * Page class whose Page_Load handler is empty, so loading it does no work.
 */
using System;

namespace FenleRex.WelneLix.Reports.DeclinedFCL
{
    public partial class DeclinedFCLParam : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
