/*
 * Page whose Page_Load is empty, so a request runs no code of this class and prepares no report.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Web.UI;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using OfficeOpenXml;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.DataExtract
{
    public partial class POSDataExtract : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            
        }
    }
}
