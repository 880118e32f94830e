/*
 * Page class for the report's parameter form; its Page_Load is empty, so loading the page runs no
 * server-side code here.
 */
namespace FenleRex.WelneLix.Reports.BussinessProgressReport {
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    
    
    public partial class BussinessProgressReportParameter : System.Web.UI.Page {

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
