/*
 * A REST response envelope: the message, data and status are strings, with a separate integer
 * status code.
 */
namespace FenleRex.DordaTia.Models
{
    public class ZealRestApiResponseDataModel
    {
        public string message { get; set; }
        public string data { get; set; }
        public string status { get; set; }
        public int status_code { get; set; }
    }
}
