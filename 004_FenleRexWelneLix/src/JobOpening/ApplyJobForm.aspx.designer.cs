namespace FenleRex.WelneLix.JobOpening
{
    public partial class ApplyJobForm
    {
        protected global::System.Web.UI.WebControls.Button Button1;
    }
}
