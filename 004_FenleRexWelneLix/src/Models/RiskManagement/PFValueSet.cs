/*
 * Describes one value set by id and description, with ACTIVE held as a string.
 */
namespace FenleRex.WelneLix.Models.RiskManagement
{
    public class PFValueSet
    {
        public int VALUESET_ID { get; set; }
        public string VALUESET_DESC { get; set; }
        public string ACTIVE { get; set; }
    }
}
