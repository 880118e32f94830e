/*
 * Holds an organisation id with a COA code and its level as strings.
 */
namespace FenleRex.WelneLix.Models.GLApp
{
    public class COASetupGLModel
    {
        public int OrgId { get; set; }
        public string COA_CODE { get; set; }
        public string COA_LEVEL { get; set; }
    }
}
