/*
 * Shows a stored dashboard to a signed-in user. Page_Load needs a USER_INFO_INSTANCE session
 * entry; with it, the agent dashboard XML is read from the uploads folder and opened in
 * ASPxAgentDashboard, and without it the request is redirected to the login page. The
 * ConfigureDataConnection handler gives the dashboard Oracle connection parameters over ODP.NET,
 * built from DEDashboardConfig. Failures in either step go to LogHelper and to Logs.txt.
 */
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Sql;
using DevExpress.DashboardWeb;
using System;
using System.IO;
using System.Web.UI;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.FintechAnalysis.DashboardConfig;

namespace FenleRex.WelneLix.FintechAnalysis.DashboardViewers
{
    public class AMAgentViewer : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected ASPxDashboard ASPxAgentDashboard;
        /// <summary>
        /// One instance per page object; GetConnectionString is called again on every connection
        /// request.
        /// </summary>
        private DEDashboardConfig IDashboardConfig=new DEDashboardConfig(); // Alternative for Connection string 
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["USER_INFO_INSTANCE"] != null)
            {
                try
                {
                    string DashboardPath = Server.MapPath("~/Uploads/DashboardXML/AgentDashboard-31012024.xml");
                    string XMLLogFile = File.ReadAllText(DashboardPath);
                    // If the file is missing or unreadable, control jumps to the catch and the
                    // dashboard is left with no layout.
                    this.ASPxAgentDashboard.OpenDashboard(XMLLogFile);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteError(ex);
                    string filepath = Path.Combine(Server.MapPath("~/Uploads/DashboardXML"), "Logs.txt");
                    // WriteAllText replaces the whole file, so Logs.txt keeps only the latest
                    // exception. Every viewer writes to this same file.
                    File.WriteAllText(filepath, ex.ToString());
                }
            }
            else
            {
                Response.Redirect("~/Login.aspx");
            }
        }

        protected void ASPxAgentDashboard_ConfigureDataConnection(object sender, DevExpress.DashboardWeb.ConfigureDataConnectionWebEventArgs e)
        {
            try 
            {
                var DashboardModal = IDashboardConfig.GetConnectionString();
                OracleConnectionParameters oracleparams = new OracleConnectionParameters();
                oracleparams.ServerName = DashboardModal.DBServerName;
                oracleparams.UserName = DashboardModal.DBUserName;
                oracleparams.Password = DashboardModal.DBPassword;
                oracleparams.ProviderType = OracleProviderType.ODPNet;
                // Assigned unconditionally, so every data source the dashboard configures gets
                // this same Oracle server and login.
                e.ConnectionParameters = oracleparams;
            }
            catch (Exception ex) 
            {
                LogHelper.WriteError(ex);
                string filepath = Path.Combine(Server.MapPath("~/Uploads/DashboardXML"), "Logs.txt");
                File.WriteAllText(filepath, ex.ToString());
            }
        }
    }
}
