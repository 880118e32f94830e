namespace FenleRex.WelneLix.Reports.CustomerRegisterFormatGL {
    
    
    public partial class CustomerRegisterFormatGLParam {
    }
}
