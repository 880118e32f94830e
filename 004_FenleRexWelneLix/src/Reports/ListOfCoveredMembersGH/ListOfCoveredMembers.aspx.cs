/*
 * Prepares a report page. On the first request only, it passes four things to
 * ReportHelper.ExecuteReport: the page's relative path, the posted form values, the viewer control
 * and the response.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.ListOfCoveredMembersGH
{
    public class ListOfCoveredMembers : Page
    {
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected ReportViewer ReportViewer1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // PrepareReport runs only when the page is not posting back, so viewer interactions do
            // not repeat the report setup.
            if (!this.Page.IsPostBack)
            {
                PrepareReport();
            }
        }
        [Obsolete]
        void PrepareReport()
        {
            ReportHelper.ExecuteReport("Reports/ListOfCoveredMembersGH/ListOfCoveredMembers.aspx", Request.Form, ReportViewer1, Response);
        }
    }
}
