/*
 * Holds one knock-off entry with advice type, dates, an amount kept as a string, and POSTED_PKS.
 * Org_Id and Branch_id alias the base OrgId and BranchId, and all four base overrides return null.
 */
using FenleRex.WelneLix.Models.GLApp;

namespace FenleRex.WelneLix.Models.GLApp
{
    public class KnockOffModel : TakafulDocDataModel
    {
        public string Knockoffid { get; set; }
        public string ADVICE_TYPE { get; set; }
        public int Org_Id { get => OrgId; set => OrgId = value; }
        public int Branch_id { get => BranchId; set => BranchId = value; }
        public string KnockOff_Date { get; set; }
        public string ADVICE_DATE { get; set; }
        public string ADVICE_AMOUNT { get; set; }
        public string[] POSTED_PKS { get; set; }

        public override string DocNoKey => null;

        public override string DocNoFieldName => null;

        public override string TableName => null;

        public override string DocTypeFieldName => null;
    }
}
