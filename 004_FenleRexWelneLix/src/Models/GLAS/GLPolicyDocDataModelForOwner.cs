/*
 * Wraps the owner's information record for a policy document.
 */
namespace FenleRex.WelneLix.Models.GLAS
{
    public class GLPolicyDocDataModelForOwner
    {
        public GroupLifeOwnerInfoDataModel OwnerInfos { get; set; }
    }
}
