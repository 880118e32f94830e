/*
 * Declares a page whose load handler is empty, so loading it runs no code of its own.
 */
using Microsoft.Reporting.WebForms;
using System;

using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports.RequirementLetter
{
    public class ClaimIntimationReportGenerator : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
