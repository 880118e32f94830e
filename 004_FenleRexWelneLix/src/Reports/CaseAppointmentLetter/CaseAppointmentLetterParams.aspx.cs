/*
 * Code-behind for a page whose load handler is empty, so it runs no server code when loaded.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FenleRex.WelneLix.Reports.CaseAppointmentLetter
{
    public partial class CaseAppointmentLetterParams : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
