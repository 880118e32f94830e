/*
 * Named list of values with an id, a description and an ACTIVE flag.
 */
namespace FenleRex.WelneLix.Models.OnBoarding
{
    public class ValueSet
    {
        public int VALUE_SET_ID { get; set; }
        public string VALUE_SET_DESC { get; set; }
        public string ACTIVE { get; set; }
    }
}
