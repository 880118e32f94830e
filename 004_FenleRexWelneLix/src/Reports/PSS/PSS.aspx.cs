/*
 * Renders a report on first load by handing the posted form values, the page's ReportViewer1 and
 * the response to ReportHelper.ExecuteReport under the path Reports/PSS/PSS.aspx; postbacks do
 * nothing.
 */
using System;

using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.PSS
{
    public partial class PSS : System.Web.UI.Page
    {

        DocAllocationService DocAllocationService = new DocAllocationService();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {                
                PrepareReport();
            }
        }

        public void PrepareReport()
        {
            ReportHelper.ExecuteReport("Reports/PSS/PSS.aspx", Request.Form, ReportViewer1, Response);
        }

 

    }




}
