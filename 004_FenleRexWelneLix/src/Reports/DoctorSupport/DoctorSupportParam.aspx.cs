/*
 * Web Forms page class whose load handler does no work, so requests get only the page's declared
 * markup.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace FenleRex.WelneLix.Reports.DoctorSupport
{
    public partial class DoctorSupportParam : System.Web.UI.Page
    {
        /// <summary>
        /// Runs on every request, postbacks included, and leaves the page unchanged.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
           
        }

    }
}
