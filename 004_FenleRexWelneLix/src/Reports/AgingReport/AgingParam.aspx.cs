/*
 * Code-behind for the aging report parameter page; Page_Load is empty, so loading it runs no
 * server-side code.
 */
using System;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Models.Reports;
using Microsoft.Reporting.WebForms;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Services.ILAS;


namespace FenleRex.WelneLix.Reports.AgingReport
{
    public partial class AgingParam : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
