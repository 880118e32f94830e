/*
 * Holds one action entry for an item, with type and code strings, and rate, flat amount and amount
 * stored as doubles.
 */
namespace FenleRex.WelneLix.Models.CyveNo
{
    public class ActionDetailModel
    {
        public string ItemNo { get; set; }
        public string ActionType { get; set; }
        public string ActionCode { get; set; }
        public double Rate { get; set; }
        public double FlatAmount { get; set; }
        public double Amount { get; set; }
    }
}
