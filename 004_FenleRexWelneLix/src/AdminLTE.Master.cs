/*
 * Refreshes session values on every load, stores a freshly serialized site-master model, and
 * clears the user info and redirects to the login page when the login check fails. The commit
 * button saves the posted branch id in session, along with its description looked up from the
 * branch setup table.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using Newtonsoft.Json;
using FenleRex.BelvaVia.Services;
using FenleRex.BelvaVia.Services.NewSecurity;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix
{
    public partial class AdminLTE : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            UserService.RefreshSessionValues(Request, Session);
            Session["SITE_MASTER"] = JsonConvert.SerializeObject(new SiteMasterDataModel());

            if (!UserGlobals.IsValidLoggedUser(Session, Request))
            {
                // Clears the stored user before the redirect.
                Session["USER_INFO_INSTANCE"] = null;
                Response.Redirect("~/Login.aspx");
            }
       
        }

        protected void btnCommit_Click(object sender, EventArgs e)
        {
            // Reads the raw posted form value by its client name.
            Session["BRANCH_ID"] = Page.Request.Form["ctl00$BRANCH_ID"];
            Session["BRANCH_DESC"] = GetBranchDescription(Page.Request.Form["ctl00$BRANCH_ID"]);
        }

        public string GetBranchDescription(string BranchId)
        {
            OracleParameter[] param = new OracleParameter[]
            {
                new OracleParameter("BRANCH_ID",BranchId),
            };

            string query = "select BRANCH_DESC from  TK_BRANCH_SETUP_T where BRANCH_ID = :BRANCH_ID";
            DataTable dataTable = DB.ExecuteQuery(query, param);
            // If no row matches the id, Rows[0] throws.
            return dataTable.Rows[0]["BRANCH_DESC"].ToString();
        }
    }
}
