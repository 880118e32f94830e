/*
 * Wraps a single insured person's information record for a policy document.
 */
namespace FenleRex.WelneLix.Models.GLAS
{
    public class GLPolicyDocDataModelForInsured
    {
        public GroupLifeOwnerInfoDataModel InsuredInfo { get; set; }
    }
}
