/*
 * A single status entry stored as a name and value pair of strings.
 */
using System.Web;

namespace FenleRex.WelneLix.Models
{
    public class SystemStatusDataModel
    {
        public string STATUS_NAME { get; set; }
        public string STATUS_VALUE { get; set; }
    }
}
