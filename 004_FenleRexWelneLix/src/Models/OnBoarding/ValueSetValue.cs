/*
 * One value in a value set, keyed by VALUE_SET_ID and VALUE_ID, with a double score.
 */
namespace FenleRex.WelneLix.Models.OnBoarding
{
    public class ValueSetValue
    {
        public int VALUE_SET_ID { get; set; }
        public int VALUE_ID { get; set; }
        public string VALUE_DESC { get; set; }
        public string ACTIVE { get; set; }
        public double VALUE_SCORE { get; set; }
    }
}
