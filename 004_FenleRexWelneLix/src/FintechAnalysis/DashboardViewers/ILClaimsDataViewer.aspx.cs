/*
 * Loads the claims dashboard definition from a fixed XML file for users with a USER_INFO_INSTANCE
 * session entry, and redirects everyone else to the login page. When the dashboard requests a data
 * connection, the handler supplies managed Oracle parameters using the server, user and password
 * that DEDashboardConfig reads from constr. Errors in either handler go to LogHelper and also
 * overwrite Uploads/DashboardXML/Logs.txt, which is the same log file the business viewer writes.
 * Whichever page failed last therefore owns its contents.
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
    public partial class ILClaimsDataViewer : System.Web.UI.Page
    {
        DEDashboardConfig IDashboardConfig = new DEDashboardConfig();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["USER_INFO_INSTANCE"] != null)
            {
                try
                {
                    // The dashboard file name is fixed here, so a new dashboard definition means
                    // changing this path.
                    string path = Server.MapPath(@"~/Uploads/DashboardXML/ILClaimDataDashboard-01022024.xml");
                    string result = File.ReadAllText(path);
                    ASPxILClaimDashboard.OpenDashboard(result);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteError(ex);
                    string path = Path.Combine(Server.MapPath(@"~/Uploads/DashboardXML"), "Logs.txt");
                    // This overwrites, rather than appends to, any earlier error from either
                    // viewer.
                    File.WriteAllText(path, ex.ToString());
                }
            }
            else
            {
                // The one-argument Redirect ends the response, so this page outputs nothing
                // further.
                Response.Redirect("~/Login.aspx");
            }
        }
        /// <summary>
        /// Builds the connection from constr on each request, so a change to the setting is picked
        /// up without touching this page.
        /// </summary>
        protected void ASPxILClaimDashboard_ConfigureDataConnection(object sender, ConfigureDataConnectionWebEventArgs e)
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
                // Skipped when configuration reading throws, and the error is then only logged.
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
