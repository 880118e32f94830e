/*
 * Holds one image's description and path for a birthday email.
 */
namespace FenleRex.WelneLix.Models.HCM
{
    public class BirthdayEmailDetailModel
    {
        public string IMAGE_DESCRIPTION { get; set; }
        public string IMAGE_PATH { get; set; }
    }
}
