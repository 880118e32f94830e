/*
 * Image attached to a message, keyed by MESSAGE_ID and IMAGE_ID, with a description and a
 * location.
 */
namespace FenleRex.WelneLix.Models.OnBoarding
{
    public class MessageImage
    {
        public int MESSAGE_ID { get; set; }
        public int IMAGE_ID { get; set; }
        public string IMAGE_DESC { get; set; }
        public string IMAGE_LOCATION { get; set; }
    }
}
