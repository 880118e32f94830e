/*
 * Backs the register report's parameter page; its load handler performs no work.
 */
using System;

namespace FenleRex.WelneLix.Reports.CustomerRegisterFormatGL
{
    public partial class CustomerRegisterFormatGLParam : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
