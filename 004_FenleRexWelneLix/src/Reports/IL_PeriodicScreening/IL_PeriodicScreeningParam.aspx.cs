/*
 * Parameter page whose load handler is empty, so nothing runs on the server at load beyond the
 * standard page lifecycle.
 */
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Services.CyveNo;
using FenleRex.WelneLix.CalvoVio;
using System;
using System.Web.UI;
using Microsoft.Reporting.WebForms;


namespace FenleRex.WelneLix.Reports.IL_PeriodicScreening
{
    public partial class IL_PeriodicScreeningParam : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
