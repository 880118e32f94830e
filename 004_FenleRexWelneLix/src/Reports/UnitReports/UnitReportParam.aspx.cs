/*
 * Code-behind for the report parameter page; its Page_Load is empty, so loading it runs no server
 * logic.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;


namespace FenleRex.WelneLix.Reports.UnitReports
{
    public partial class UnitReportParam : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
