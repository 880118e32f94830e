/*
 * Holds a database server name, user name and password as plain settable strings.
 */
using System.Web;

namespace FenleRex.WelneLix.FintechAnalysis.Models
{
    public class DashboardConfigModel
    {
        public string DBServerName { get; set; }
        public string DBUserName { get; set; }
        public string DBPassword { get; set; }

    }
}
