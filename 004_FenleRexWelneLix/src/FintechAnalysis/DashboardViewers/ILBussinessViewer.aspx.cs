/*
 * Shows a DevExpress dashboard to logged-in users. Page_Load checks for a USER_INFO_INSTANCE
 * session entry and sends requests without it to the login page. Otherwise it reads a fixed
 * dashboard XML file from Uploads/DashboardXML and opens it in the ASPxDashboard control. When the
 * dashboard asks for a data connection, the ConfigureDataConnection handler supplies managed
 * Oracle parameters taken from DEDashboardConfig. Both handlers log failures through LogHelper and
 * overwrite Logs.txt in the same folder with the exception text, so that file holds only the most
 * recent error.
 */
using System;
using System.Data.Common;
using System.IO;
using DevExpress.DashboardWeb;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Sql;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.FintechAnalysis.DashboardConfig;
using FenleRex.WelneLix.FintechAnalysis.Models;

namespace FenleRex.WelneLix.FintechAnalysis.DashboardViewers
{
    public partial class ILBussinessViewer : System.Web.UI.Page
    {
        /// <summary>
        /// Reads the constr setting again each time a connection is configured.
        /// </summary>
        DEDashboardConfig IDashboardConfig = new DEDashboardConfig();
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the presence of the session entry is checked, not its contents.
            if (Session["USER_INFO_INSTANCE"] != null)
            {
                try
                {
                    string path = Server.MapPath(@"~/Uploads/DashboardXML/ILBussinessDashboard-31012024.xml");
                    string result = File.ReadAllText(path);
                    ASPxILBussinessDashboard.OpenDashboard(result);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteError(ex);
                    // WriteAllText replaces the file each time. If this write itself fails, that
                    // exception leaves the handler uncaught.
                    string path = Path.Combine(Server.MapPath(@"~/Uploads/DashboardXML"), "Logs.txt");
                    File.WriteAllText(path, ex.ToString());
                }
            }
            else
            {
                // Redirect with a single argument ends the response, so no dashboard is loaded for
                // a request without a session.
                Response.Redirect("~/Login.aspx");
            }
        }

        /// <summary>
        /// Replaces e.ConnectionParameters with Oracle settings built from the constr connection
        /// string.
        /// </summary>
        protected void ASPxILBussinessDashboard_ConfigureDataConnection(object sender, ConfigureDataConnectionWebEventArgs e)
        {
            try
            {
                DashboardConfigModel objDashboardConfig = IDashboardConfig.GetConnectionString();
                OracleConnectionParameters parameters = new OracleConnectionParameters()
                {
                    ServerName = objDashboardConfig.DBServerName,
                    UserName = objDashboardConfig.DBUserName,
                    Password = objDashboardConfig.DBPassword,
                    ProviderType = DevExpress.DataAccess.ConnectionParameters.OracleProviderType.Managed
                };
                // Only reached if reading the configuration succeeded. On failure the arguments
                // keep whatever parameters they already had.
                e.ConnectionParameters = parameters;
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                string path = Path.Combine(Server.MapPath(@"~/Uploads/DashboardXML"), "Logs.txt");
                File.WriteAllText(path, ex.ToString());
            }
        }


    }
}
