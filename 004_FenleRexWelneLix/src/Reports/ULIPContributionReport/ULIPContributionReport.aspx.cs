/*
 * Declares the page class ULIPContributionParam, whose Page_Load handler is empty, so a request to
 * it runs only the base ASP.NET page lifecycle.
 */
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;
using Microsoft.Reporting.WebForms;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FenleRex.WelneLix.Reports.ULIPContributionReport
{
    public class ULIPContributionParam : System.Web.UI.Page
    {

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
