/*
 * A response envelope with an integer status and a message, with its data carried as a string.
 */
namespace FenleRex.DordaTia.Models
{
    public class DBServiceResponseDataModel
    {
        public int status { get; set; }
        public string message { get; set; }
        public string data { get; set; }
    }
}
