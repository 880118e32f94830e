/*
 * Runs the report only when the page first loads, not on postbacks, by passing the posted form
 * fields, the viewer control and the response to a shared helper.
 */
namespace FenleRex.WelneLix.Reports.Illustration
{
    public partial class Illustration : System.Web.UI.Page
    {
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        public void PrepareReport()
        {
            FenleRex.WelneLix.CalvoVio.ReportHelper.ExecuteReport("Reports/Illustration/Illustration.aspx", Request.Form, ReportViewer1, Response);
        }
    }
}
