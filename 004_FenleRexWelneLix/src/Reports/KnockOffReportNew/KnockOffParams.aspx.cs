/*
 * Code-behind for a Web Forms page whose load handler is empty, so the class adds no behaviour of
 * its own.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FenleRex.WelneLix.Reports.KnockOffReportNew
{
    public partial class KnockOffParams : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

   
    }
}
