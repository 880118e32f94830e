/*
 * ASP.NET page class whose empty Page_Load adds no behavior to any request.
 */
using System;
using System.Web.UI;

namespace FenleRex.WelneLix.Reports.PerformancePlanReports
{
    public partial class HRPerformanceManagementReportParams : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
