/*
 * Code-behind for the agency report parameter page; its Page_Load is empty, so no server-side code
 * runs when it loads.
 */
using Microsoft.Reporting.WebForms;
using System;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using Newtonsoft.Json;

namespace FenleRex.WelneLix.Reports.AgencyReports
{
    public partial class AgencyReportParameter : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
