/*
 * ASP.NET page class for the PMD cover letter parameters. Its Page_Load handler is empty, so a
 * request runs no logic of its own here.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Web;
using System.Web.UI;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using FenleRex.WelneLix.Models.Reports;


namespace FenleRex.WelneLix.Reports.PMD
{
    public partial class PMDCoverLetterParam : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
