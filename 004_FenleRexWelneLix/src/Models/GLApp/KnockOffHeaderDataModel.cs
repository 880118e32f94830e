/*
 * Holds a knock-off header with its voucher detail rows. ORG_ID and BRANCH_ID read and write the
 * base class's OrgId and BranchId, so both names always hold one value. All four base overrides
 * return null, unlike AgentSetupModel, which names its table and key fields.
 */
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Models.GLApp
{
    public class KnockOffHeaderDataModel : TakafulDocDataModel
    {      
        public int ORG_ID { get => OrgId; set => OrgId = value; }

        public int BRANCH_ID { get => BranchId; set => BranchId = value; }
        public string KNOCKOFF_ID { get; set; }        
        public string VOUCHER_TYPE { get; set; }
        public string VOUCHER_PAYMENT_TYPE { get; set; }
        public double INSTRUMENT_AMOUNT { get; set; }
        public string KNOCKOFF_DATE { get; set; }
        public string POLICY_HOLDER_NAME { get; set; }
        public string POLICY_HOLDER_CODE { get; set; }
        public string VERIFIED_BY { get; set; }
        public string CREATED_BY { get; set; }
        public string SL_TYPE { get; set; }

        public VoucherDetailModel[] Details { get; set; }

        public override string DocNoKey => null;

        public override string DocNoFieldName => null;

        public override string TableName => null;

        public override string DocTypeFieldName => null;
    }
}
