/*
 * Parameter page for the GL medical billing report; its load handler does no server-side work.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FenleRex.WelneLix.Reports.MedicalBillingReportGL
{
    public partial class MedicalBRGL_Param : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
             
        }
    }
}
