/*
 * A page class whose load handler is empty, so loading it runs no server-side code and anything it
 * shows comes from its markup.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Microsoft.Reporting.WebForms;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports.HRMSLetter
{
    public partial class HRMSLetterParameter : Page
    {


        protected void Page_Load(object sender, EventArgs e)
        {
           
        }


    }
}
