namespace FenleRex.WelneLix.Reports.HRMSLetter {
    
    
    public partial class HRMSLetterParameter {
    }
}
