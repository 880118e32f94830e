/*
 * Code-behind for an ASP.NET page whose Page_Load handler is empty, so nothing runs on the server
 * when the page loads or posts back.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia;
using System.Data.SqlClient;
using Oracle.ManagedDataAccess.Client;


namespace FenleRex.WelneLix.AgencyManagment
{
    public class ChannelSetup : System.Web.UI.Page
    {
       
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
