/*
 * Parses the constr app setting as a connection string and copies its Data Source, User ID and
 * Password values into a DashboardConfigModel. The dashboard viewers use that model to build their
 * Oracle connection parameters.
 */
using System.Configuration;
using System.Data.Common;
using FenleRex.WelneLix.FintechAnalysis.Models;

namespace FenleRex.WelneLix.FintechAnalysis.DashboardConfig
{
    public class DEDashboardConfig
    {
        public DashboardConfigModel GetConnectionString()
        {
            string s = ConfigurationManager.AppSettings["constr"];
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = s;
            DashboardConfigModel objDashboardConfig = new DashboardConfigModel();
            // Key lookup ignores case, but the indexer throws ArgumentException if a key is
            // absent, so constr must contain all three keys.
            objDashboardConfig.DBServerName = builder["Data Source"].ToString();
            objDashboardConfig.DBUserName = builder["User ID"].ToString();
            objDashboardConfig.DBPassword = builder["Password"].ToString();
            return objDashboardConfig;
        }
    }
}
