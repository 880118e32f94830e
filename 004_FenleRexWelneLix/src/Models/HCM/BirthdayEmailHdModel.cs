/*
 * Describes one birthday email: recipients, sender id, subject, body, signature lines and a list
 * of attached image details.
 */
using System.Collections.Generic;
namespace FenleRex.WelneLix.Models.HCM
{
    public class BirthdayEmailHdModel
    {
        /// <summary>
        /// Starts as an empty list, so callers can add images without a null check unless they
        /// assign null.
        /// </summary>
        public List<BirthdayEmailDetailModel> Detail { get; set; } = new List<BirthdayEmailDetailModel>();
        public string TO_EMAIL { get; set; }
        public string TO_BCC { get; set; }
        public string EMAIL_ID { get; set; }
        public string SIGNATURE { get; set; }
        public string SIGNATURE_LINE2 { get; set; }
        public string EMAIL_SUBJECT { get; set; }
        public string EMAIL_BODY { get; set; }
        public string RECIEVER_NAME { get; set; }
    }
}
