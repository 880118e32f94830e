/*
 * One entry of a value set, joined to it by VALUESET_ID, with a description, an integer score and
 * a string ACTIVE flag.
 */
namespace FenleRex.WelneLix.Models.RiskManagement
{
    public class PFValueSetValue
    {
        public int VALUE_ID { get; set; }
        public int VALUESET_ID { get; set; }
        public string VALUE_DESC { get; set; }
        public int VALUE_SCORE { get; set; }
        public string ACTIVE { get; set; }
    }
}
