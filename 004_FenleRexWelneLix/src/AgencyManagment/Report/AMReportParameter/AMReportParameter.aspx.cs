/*
 * Code-behind for an ASP.NET Web Forms page whose load handler runs no code on any request.
 */
using System;
using System.Web;
using System.Web.UI;

namespace FenleRex.WelneLix.AgencyManagment.Report.AMReportParameter
{
    public class AMReportParameter : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }

}
