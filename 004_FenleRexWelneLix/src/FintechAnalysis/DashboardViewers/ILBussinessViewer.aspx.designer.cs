namespace FenleRex.WelneLix.FintechAnalysis.DashboardViewers
{
    public partial class ILBussinessViewer
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::DevExpress.DashboardWeb.ASPxDashboard ASPxILBussinessDashboard;
    }
}
