/*
 * Code-behind for the page that holds the report's filter form. Its Page_Load does nothing, so the
 * page markup alone supplies the content.
 */
using DevExpress.XtraPrinting;
using Microsoft.Reporting.WebForms;
using Newtonsoft.Json;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;
using System;
using System.Net.Http;
using System.Web.UI;
using Form = System.Web.UI.HtmlControls.HtmlForm;

namespace FenleRex.WelneLix.Reports.ListofPendingMemberGL
{
    public class ListofPendingMemberParam : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
