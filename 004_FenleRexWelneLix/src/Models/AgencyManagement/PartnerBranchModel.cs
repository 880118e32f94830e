/*
 * Carries a single branch name string for a partner branch.
 */
namespace FenleRex.WelneLix.Models.AgencyManagement
{
  public class PartnerBranchModel
  {
    public string BRANCH_NAME { get; set; }
  }
}
