/*
 * Describes an attachment by id, with a description, storage location, text body, video URL and an
 * ACTIVE flag held as a string.
 */
namespace FenleRex.WelneLix.Models.OnBoarding
{
    public class Attachment
    {
        public int ATTACHMENT_ID { get; set; }
        public string ATTACHMENT_DESC { get; set; }
        public string ATTACHMENT_LOCATION { get; set; }
        public string ATTACHMENT_TEXT { get; set; }
        public string ATTACHMENT_VIDEO_URL { get; set; }
        public string ACTIVE { get; set; }
    }
}
