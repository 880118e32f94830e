namespace FenleRex.WelneLix.GLAPP
{
    public partial class VoucherEntryReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
