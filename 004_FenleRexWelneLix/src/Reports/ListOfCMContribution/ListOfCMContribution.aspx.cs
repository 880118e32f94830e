/*
 * Page class whose load handler has no body, so the page serves only what its markup declares and
 * fetches no data.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using NameTable = System.Xml.NameTable;
using ReportDataSource = Microsoft.Reporting.WebForms.ReportDataSource;
using Oracle.ManagedDataAccess.Client;
using Microsoft.Reporting.WebForms;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports.ListOfCMContribution
{
    public partial class ListOfCMContribution : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
