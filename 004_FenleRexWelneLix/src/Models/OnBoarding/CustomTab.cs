/*
 * Tab record whose ACTIVE flag is an int, not a string.
 */
namespace FenleRex.WelneLix.Models.OnBoarding
{
    public class CustomTab
    {
        public int TAB_ID { get; set; }
        public string TAB_DESC { get; set; }
        public int ACTIVE { get; set; }
    }
}
