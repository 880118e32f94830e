/*
 * Describes an agent record: BRANCH_ID and ORG_ID alias the base class's BranchId and OrgId, and
 * the overrides name its table, number key and number field, leaving the document type field
 * empty.
 */
namespace FenleRex.WelneLix.Models.GLApp
{
    public class AgentSetupModel: TakafulDocDataModel
    {
        public int AGENT_ID { get; set; }
        public string AGENT_CODE { get; set; }
        public int BRANCH_ID { get => BranchId; set => BranchId = value; }
        public int ORG_ID { get => OrgId; set => OrgId = value; }

        public override string DocNoKey => "AGENT_CODE";

        public override string DocNoFieldName => "AGENT_ID";

        public override string TableName => "AM_AGENT_T";

        public override string DocTypeFieldName => "";
    }
}
