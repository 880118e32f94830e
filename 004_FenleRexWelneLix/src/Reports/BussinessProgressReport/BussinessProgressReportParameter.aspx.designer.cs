namespace FenleRex.WelneLix.Reports.BussinessProgressReport {
    
    
    public partial class BussinessProgressReportParameter {
    }
}
