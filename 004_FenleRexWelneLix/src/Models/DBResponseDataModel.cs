/*
 * Holds a message, a data payload and a status, all kept as strings.
 */
using System.Web;

namespace FenleRex.WelneLix.Models
{
    public class DBResponseDataModel
    {
        public string message { get; set; }
        public string data { get; set; }
        public string status { get; set; }
    }
}
