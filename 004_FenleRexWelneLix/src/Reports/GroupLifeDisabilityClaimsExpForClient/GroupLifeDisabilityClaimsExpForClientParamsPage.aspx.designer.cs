namespace FenleRex.WelneLix.Reports.GroupLifeDisabilityClaimsExpForClient {
    
    
    public partial class GroupLifeDisabilityClaimsExpForClientParams {
    }
}
