/*
 * Message with a type, title, text, designation and start and end dates held as strings, plus up
 * to ten links.
 */
namespace FenleRex.WelneLix.Models.OnBoarding
{
    public class Message
    {
        public int MESSAGE_ID { get; set; }
        public int MESSAGE_TYPE_ID { get; set; }
        public string MESSAGE_TITLE { get; set; }
        public string MESSAGE_TEXT { get; set; }
        public string MESSAGE_DESIGNATION { get; set; }
        public string MESSAGE_START_DATE { get; set; }
        public string MESSAGE_END_DATE { get; set; }
        /// <summary>
        /// MESSAGE_URL and URL2 to URL10 are separate properties, so adding another link slot means
        /// adding a new property.
        /// </summary>
        public string MESSAGE_URL { get; set; }
        public string URL2 { get; set; }
        public string URL3 { get; set; }
        public string URL4 { get; set; }
        public string URL5 { get; set; }
        public string URL6 { get; set; }
        public string URL7 { get; set; }
        public string URL8 { get; set; }
        public string URL9 { get; set; }
        public string URL10 { get; set; }
    }
}
