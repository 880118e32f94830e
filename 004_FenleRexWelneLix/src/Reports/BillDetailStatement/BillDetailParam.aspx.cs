/*
 * Code-behind for a report parameter page; it does no work of its own on load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.BillDetailStatement
{
    public partial class BillDetailParam : Page
    {
        /// <summary>
        /// Empty handler, so the page renders only its markup.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
