namespace FenleRex.WelneLix.Reports.CustomerMasterGL {
    
    
    public partial class CustomerMasterParam {
    }
}
