namespace FenleRex.WelneLix.Reports.CSFundTransfer {
    
    
    public partial class CSFundTransfer {
        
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
