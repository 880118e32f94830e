/*
 * Links one form to one group by their ids.
 */
namespace FenleRex.WelneLix.Models.OnBoarding
{
    public class FormGroupMapping
    {
        public int GROUP_ID { get; set; }
        public int FORM_ID { get; set; }
    }
}
