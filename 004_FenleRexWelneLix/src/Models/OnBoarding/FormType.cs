/*
 * Form type record whose ACTIVE flag is an int rather than text.
 */
namespace FenleRex.WelneLix.Models.OnBoarding
{
    public class FormType
    {
        public int FORM_TYPE_ID { get; set; }
        public string FORM_TYPE_DESC { get; set; }
        public int ACTIVE { get; set; }
    }
}
