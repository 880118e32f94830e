/*
 * Opens the region dashboard for users who have a USER_INFO_INSTANCE session entry and sends
 * everyone else to the login page. Page_Load loads the dashboard definition from a fixed XML file
 * into ASPxRegionDashboard. The ConfigureDataConnection handler supplies Oracle server, user and
 * password from DEDashboardConfig over ODP.NET.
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
    public class AMRegionViewer : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected ASPxDashboard ASPxRegionDashboard;
        /// <summary>
        /// Read on every ConfigureDataConnection call.
        /// </summary>
        private DEDashboardConfig IDashboardConfig = new DEDashboardConfig();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["USER_INFO_INSTANCE"] != null)
            {
                try
                {
                    string DashboardPath = Server.MapPath("~/Uploads/DashboardXML/RegionDashboard-31012024.xml");
                    string XMLLogFile = File.ReadAllText(DashboardPath);
                    // The XML text read above is the whole dashboard definition; if reading
                    // throws, nothing is opened.
                    this.ASPxRegionDashboard.OpenDashboard(XMLLogFile);
                }
                catch (Exception ex)
                {
                    // A load failure here only goes to LogHelper and is not written to Logs.txt,
                    // unlike the connection handler below.
                    LogHelper.WriteError(ex);
                }
            }
            else
            {
                Response.Redirect("~/Login.aspx");
            }
        }

        protected void ASPxRegionDashboard_ConfigureDataConnection(object sender, DevExpress.DashboardWeb.ConfigureDataConnectionWebEventArgs e)
        {
            try
            {
                var DashboardModal = IDashboardConfig.GetConnectionString();
                OracleConnectionParameters oracleparams = new OracleConnectionParameters();
                oracleparams.ServerName = DashboardModal.DBServerName;
                oracleparams.UserName = DashboardModal.DBUserName;
                oracleparams.Password = DashboardModal.DBPassword;
                oracleparams.ProviderType = OracleProviderType.ODPNet;
                // Unconditional, so each data source of the dashboard ends up on the same Oracle
                // connection.
                e.ConnectionParameters = oracleparams;
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                string filepath = Path.Combine(Server.MapPath("~/Uploads/DashboardXML"), "Logs.txt");
                // WriteAllText overwrites the shared Logs.txt, keeping only this exception's text.
                File.WriteAllText(filepath, ex.ToString());
            }
        }
    }
}
