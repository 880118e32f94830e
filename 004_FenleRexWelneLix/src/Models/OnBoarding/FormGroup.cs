/*
 * Named group of forms, with an id and a string ACTIVE flag.
 */
namespace FenleRex.WelneLix.Models.OnBoarding
{
    public class FormGroup
    {
        public int GROUP_ID { get; set; }
        public string GROUP_DESC { get; set; }
        public string ACTIVE { get; set; }
    }
}
