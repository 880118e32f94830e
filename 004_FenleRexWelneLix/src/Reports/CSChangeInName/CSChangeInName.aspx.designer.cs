namespace FenleRex.WelneLix.Reports.CSChangeInName {
    
    
    public partial class CSChangeInName {
        
        /// <summary>
        /// form1 control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        
        /// <summary>
        /// ReportViewer1 control.
        /// </summary>
        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
