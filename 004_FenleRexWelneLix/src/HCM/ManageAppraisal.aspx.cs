/*
 * ASP.NET page class named ManagerAppraisal whose Page_Load handler is empty and performs no work.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FenleRex.WelneLix.HCM
{
    public class ManagerAppraisal : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
