/*
 * Identifies a custom form by id, with its description, type and a string ACTIVE flag.
 */
namespace FenleRex.WelneLix.Models.OnBoarding
{
    public class CustomForm
    {
        public int FORM_ID { get; set; }
        public string FORM_DESC { get; set; }
        public string FORM_TYPE { get; set; }
        public string ACTIVE { get; set; }
    }
}
