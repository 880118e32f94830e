/*
 * Code-behind for the CNIC expiry report parameter page. Its load handler is empty, so the server
 * does no work for this page beyond rendering its markup.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;
using Newtonsoft.Json;
using FenleRex.WelneLix.Services.Reports;
using Microsoft.Reporting.WebForms;
using FenleRex.WelneLix.Models.Reports;


namespace FenleRex.WelneLix.Reports.CNICExpiryReport
{
    public partial class CNICExpiryReportParams : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

    }
}
