/*
 * Code-behind for the claim intimation parameters page; its empty load handler does no server-side
 * work, so the page shows only what its markup declares.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.Reports;

namespace FenleRex.WelneLix.Reports.IllnessClaimIntimation
{
    public partial class IllnessClaimIntimationParams : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
