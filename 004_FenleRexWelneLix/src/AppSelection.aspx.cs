/*
 * Runs after login to settle which application, organisation, branch and (for agents) channel,
 * model and partner the user works under, and stores that context in Session. On the first GET it
 * checks the login, clears all context keys and loads organisation and employee details. If the
 * user's mappings leave only one choice (one application, at most one branch, and for an agent a
 * single channel, model and partner), it fills Session and redirects at once, so the form is never
 * shown. Otherwise the form stays up, and btnLogin_Click checks the posted choices, then calls
 * SetAgentLoginValues and SetSessionValues before redirecting. GoToDashBoard must run after those
 * setters, because it copies the current Session into the token-keyed cache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Services.NewSecurity;
using FenleRex.WelneLix.Services.MyPerformancePlan;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia;
using FenleRex.BelvaVia.Utils;
using FenleRex.DordaTia.Models;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.WelneLix.Services.LeaveManagement;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Services;

namespace FenleRex.WelneLix
{
    public class AppSelection : System.Web.UI.Page
    {
        /// <summary>
        /// Does all the automatic routing on the first request; the form's postback is handled only
        /// by btnLogin_Click.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                try
                {
                    // Runs before the validity check, which reads both Session and Request.
                    FenleRex.BelvaVia.Services.NewSecurity.UserService.RefreshSessionValues(Request, Session);
                    if (!UserGlobals.IsValidLoggedUser(Session, Request))
                    {
                        // Drops the stored user object so nothing from this session is reused once
                        // the login page takes over.
                        Session["USER_INFO_INSTANCE"] = null;
                        Response.Redirect("~/Login.aspx");
                        return;
                    }
                    // USER and USERNAME are dereferenced with ToString just below, so both keys
                    // must be present.
                    if (Session["USERNAME"] == null || Session["USER"] == null)
                    {
                        Session["USER_INFO_INSTANCE"] = null;
                        Response.Redirect("~/Login.aspx");
                    }
                    String OrgId = null; ;
                    String BranchId = null;
                    String AppId = null;
                    String BranchDesc = null;
                    String UserId = Session["USER"].ToString();
                    String UserName = Session["USERNAME"].ToString();
                    // USER is mirrored under USER_ID.
                    Session["USER_ID"] = UserId;
                    // Every branch, channel, model, agent, partner and employee key is reset so
                    // that a selection made earlier in the same session cannot carry into this
                    // one; the keys are set again only where the code below finds a single choice.
                    Session["BRANCH_ID"] = null;
                    Session["BRANCH_DESC"] = null;
                    Session["CHANNEL_ID"] = null;
                    Session["MODEL_ID"] = null;
                    Session["CHANNEL_ID"] = null;
                    Session["CHANNEL_NAME"] = null;
                    Session["MODEL_ID"] = null;
                    Session["MODEL_NAME"] = null;
                    Session["AGENT_ID"] = null;
                    Session["AGENT_NAME"] = null;
                    Session["PARTNER_ID"] = null;
                    Session["PARTNER_NAME"] = null;
                    Session["PARTNER_BRANCH_ID"] = null;
                    Session["PARTNER_BRANCH_NAME"] = null;
                    Session["AGENT_BRANCH_ID"] = null;
                    Session["AGENT_BRANCH_NAME"] = null;
                    Session["NOTIFICATION_COUNT"] = null;
                    Session["LOGGEDEMPID"] = null;
                    Session["ToEmployeeFullName"] = null;
                    MyPerformancePlanServices service = new MyPerformancePlanServices();
                    UserService Usrservice = new UserService();
                    // The role comes from the user object under USER_INFO_INSTANCE; only the exact
                    // strings "agent" and "branch_admin" are told apart below.
                    string role = ((FenleRex.BelvaVia.Models.NewSecurity.User)Session["USER_INFO_INSTANCE"]).UserRole;
                    // The first org-mapping row is taken as the user's organisation; the
                    // employee-name, employee-number and employee-id lookups all key on its
                    // ORG_ID.
                    var dtOrg = Usrservice.GetOrgMapping(UserName);
                    bool Isagent = role == "agent";
                    bool Isbranchadmin = role == "branch_admin";
                    OrgId = dtOrg.Rows[0]["ORG_ID"].ToString();
                    Session["EmployeeFullName"] = service.GetEmployeeFullName(dtOrg.Rows[0]["ORG_ID"].ToString());
                    Session["EmployeeNumber"] = service.GetEmployeeNumber(dtOrg.Rows[0]["ORG_ID"].ToString());
                    // Has its own try so that a failed employee-id lookup is only logged,
                    // LOGGEDEMPID and ToEmployeeFullName stay null, and the page still loads.
                    try
                    {
                        var leaveService = new LeaveRequestService();
                        DataTable empidDt = leaveService.GetEmployeeId(dtOrg.Rows[0]["ORG_ID"].ToString());
                        string loginEmpId = null;
                        // With no employee row, both keys keep the null set above.
                        if (empidDt.Rows.Count > 0)
                        {
                            loginEmpId = empidDt.Rows[0]["EMPLOYEEID"].ToString();
                            Session["LOGGEDEMPID"] = loginEmpId;
                            string employeeValue = service.GetToEmployeeFullName(dtOrg.Rows[0]["ORG_ID"].ToString(), loginEmpId);
                            Session["ToEmployeeFullName"] = employeeValue;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteError(ex);
                    }
                    // Lists the applications mapped to this user, ordered by APPLICATION_ID so
                    // that row 0 is the lowest id.
                    OracleParameter[] param ={
                                       new OracleParameter("USERID",UserId)
                                   };
                    string sqlGetAppId = "select APPLICATION_ID from SM_APPLICATION_USER_MAPPING_T where USERID= :USERID order by APPLICATION_ID ";
                    DataTable dtAppId = DB.ExecuteQuery(sqlGetAppId, param);

                    // The lowest mapped application id is both the auto-selection candidate and
                    // the key for the default-menu lookup; this line expects at least one mapping
                    // row. Example: apps 3 and 7 mapped gives SelectedAppId "3" and Appcount 2, so
                    // auto-selection is skipped below.
                    String SelectedAppId = dtAppId.Rows[0][0].ToString();
                    DataTable dtBranch = Usrservice.GetUserBranches(UserName);
                    // Only the value "Y" turns the role-wise flag on; GetDefaultMenu decides what
                    // the flag changes.
                    bool defaultRunWise = ProjectGlobalValues.RoleWiseDefault == "Y";
                    DataTable dtDefaultMenu = Usrservice.GetDefaultMenu(SelectedAppId, Convert.ToInt32(UserId), defaultRunWise);
                    int Appcount = dtAppId.Rows.Count;
                    int BranchCount = dtBranch.Rows.Count;
                    // These stay 0 unless the agent branch below runs. For non-agents the later
                    // condition short-circuits on !Isagent and never reads them.
                    int AgentChannelCount = 0, ChannelModelCount = 0, partnerCount = 0;
                    // DefaultPage is stored whenever a default menu exists, even if the user then
                    // stays on the form.
                    bool defaultPageAvailable = dtDefaultMenu.Rows.Count > 0;
                    if (defaultPageAvailable)
                        Session["DefaultPage"] = dtDefaultMenu.Rows[0]["MENU_URL"].ToString();
                    // Branch admins are never routed automatically and always get the form.
                    if (Isbranchadmin == false)
                    {
                        // Users mapped to several branches fall through here and are shown the
                        // form.
                        if (BranchCount > 1)
                        {
                            // Branch is multi branch mapped
                        }
                        else
                        {
                            // Only a user with exactly one application is routed automatically.
                            if (Appcount == 1)
                            {
                                DataTable dtApp = GetAppInfo(Convert.ToInt32(SelectedAppId));
                                // Column 0 of GetAppInfo is APPLICATION_DESC and column 1 is
                                // BRANCH_REQUIRED; only "Y" counts as required.
                                bool BRANCH_REQUIRED = dtApp.Rows[0][1].ToString() == "Y";
                                String APP_DESC = dtApp.Rows[0][0].ToString();

                                if (Isagent == true)
                                {
                                    // Agents are narrowed in a cascade: the agent's channels, then
                                    // the models of a single channel, then the partners. A level
                                    // is fixed only when the lookup returns exactly one row.
                                    DataTable dt = GetAgentInfo(OrgId, UserName);
                                    if (dt.Rows.Count > 0)
                                    {
                                        DataRow dr = dt.Rows[0];
                                        var agentdto = new AgentDTO();
                                        agentdto.OrgId = ConversionExtensions.ToInt32(OrgId);
                                        agentdto.AgentId = ConversionExtensions.ToInt32(dr["AGENT_ID"].ToString());
                                        agentdto.UserName = UserName;
                                        var serviceSSC = new CommonParamsILASService();
                                        DataTable dtChannel = serviceSSC.GetDistributionChannelOfAgent(agentdto);
                                        AgentChannelCount = dtChannel.Rows.Count;
                                        // The model and partner lookups below run only when
                                        // exactly one channel exists, and they use the ChannelId
                                        // set here.
                                        if (AgentChannelCount == 1)
                                        {
                                            agentdto.ChannelId = ConversionExtensions.ToInt32(dtChannel.Rows[0][0].ToString());
                                            DataTable dtModel = serviceSSC.GetChannelModelOfAgent(agentdto);
                                            ChannelModelCount = dtModel.Rows.Count;
                                            // ModelId is set only for a single model, but the
                                            // partner lookup runs either way.
                                            if (ChannelModelCount == 1)
                                            {
                                                agentdto.ModelId = ConversionExtensions.ToInt32(dtModel.Rows[0][0].ToString());
                                            }
                                            DataTable dtPartner = serviceSSC.GetChannelAgentPartner(agentdto);
                                            partnerCount = dtPartner.Rows.Count;
                                            // Agent context is written as soon as the partner is
                                            // unique, whatever the model count. Example: one
                                            // channel, two models and one partner still calls
                                            // SetAgentLoginValues, but the dashboard condition
                                            // further down then fails on ChannelModelCount.
                                            if (partnerCount == 1)
                                            {
                                                agentdto.PartnerId = ConversionExtensions.ToInt32(dtPartner.Rows[0][0].ToString());

                                                SetAgentLoginValues(OrgId, UserName, agentdto.ChannelId, agentdto.ModelId, agentdto.PartnerId, Session);
                                            }

                                        }
                                    }
                                }
                                // Stores application and organisation context before any redirect.
                                // The branch arguments are null, so the branch-specific currency
                                // and freeze dates are not loaded here, even when a branch is put
                                // into Session just after.
                                SetSessionValues(UserId, UserName, SelectedAppId, APP_DESC, OrgId, null, null, null, BRANCH_REQUIRED);
                                if (defaultPageAvailable)
                                {
                                    // A single mapped branch is put into Session before the
                                    // redirect to the default page.
                                    if (BranchCount == 1 && dtBranch.Rows.Count > 0)
                                    {
                                        BranchId = dtBranch.Rows[0]["BRANCH_ID"].ToString();
                                        param = new OracleParameter[]{
                                                             new OracleParameter("ORG_ID",OrgId),
                                                             new OracleParameter("BRANCH_ID",BranchId)
                                                         };
                                        // DB.GetWhereFromParam builds the WHERE clause from the
                                        // two parameters.
                                        sqlGetAppId = "select BRANCH_DESC from TK_BRANCH_SETUP_T " + DB.GetWhereFromParam(param);
                                        DataTable dtBranchName = DB.ExecuteQuery(sqlGetAppId, param);
                                        // BRANCH_ID and BRANCH_NAME are set only when the branch
                                        // has a description row.
                                        if (dtBranchName.Rows.Count > 0)
                                        {
                                            Session["BRANCH_ID"] = BranchId;
                                            Session["BRANCH_NAME"] = dtBranchName.Rows[0][0].ToString();
                                        }
                                    }
                                    // With a default menu, the user is redirected to its raw
                                    // MENU_URL whether or not a branch is required and whatever
                                    // the agent counts are.
                                    Response.Redirect(dtDefaultMenu.Rows[0]["MENU_URL"].ToString());
                                }
                                else
                                {
                                    // No branch needed and not an agent: go straight to the
                                    // dashboard with no branch in Session.
                                    if (!BRANCH_REQUIRED && !Isagent)
                                    {
                                        GoToDashBoard();
                                    }
                                    else
                                    {
                                        // Otherwise the dashboard is reached only with exactly one
                                        // branch, and for agents only when channel, model and
                                        // partner each came back as one row. Example: an agent
                                        // with 1 branch, 1 channel and 2 models stays on the form.
                                        if (BranchCount == 1 && (!Isagent || (Isagent && AgentChannelCount == 1 && ChannelModelCount == 1 && partnerCount == 1)))
                                        {
                                            BranchId = dtBranch.Rows[0]["BRANCH_ID"].ToString();
                                            param = new OracleParameter[]{
                                                             new OracleParameter("ORG_ID",OrgId),
                                                             new OracleParameter("BRANCH_ID",BranchId)
                                                         };
                                            sqlGetAppId = "select BRANCH_DESC from TK_BRANCH_SETUP_T " + DB.GetWhereFromParam(param);
                                            DataTable dtBranchName = DB.ExecuteQuery(sqlGetAppId, param);
                                            // Without a description row for the branch the user
                                            // stays on the form.
                                            if (dtBranchName.Rows.Count > 0)
                                            {
                                                Session["BRANCH_ID"] = BranchId;
                                                Session["BRANCH_NAME"] = dtBranchName.Rows[0][0].ToString();
                                                GoToDashBoard();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Logs the error and rethrows it, so the failure still reaches the ASP.NET
                    // error handling.
                    LogHelper.WriteError(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// When PelnoLor.GetFileSession() returns true, merges every current Session entry into the
        /// UserSessionDataModel cached under the auth-token cookie and calls RefreshFileSession.
        /// Each Session key replaces the cached entry of the same name, and cached keys that
        /// Session lacks are kept. It then redirects to the dashboard with endResponse false, so
        /// the page lifecycle goes on and callers do nothing after calling it.
        /// </summary>
        private void GoToDashBoard()
        {
            if(PelnoLor.GetFileSession()){
                String token = UserService.GetAuthTokenFromCookie(Request);
                UserSessionDataModel userSession = CacheManager.UserSessionValues[token];
                Dictionary<String, Object> sessionValues = userSession.SessionValues;
                foreach (Object key in Session.Keys)
                {
                    if (sessionValues.ContainsKey(key.ToString()))
                        sessionValues.Remove(key.ToString());
                    sessionValues[key.ToString()] = Session[key.ToString()];
                }
                CacheManager.UserSessionValues[token] = userSession;
                CacheManager.RefreshFileSession();
            }
            Response.Redirect("~/NewSecurity/Dashboard.aspx", false);
        }

        /// <summary>
        /// Controls declared by the page markup; btnLogin_Click reads the posted selections from
        /// Request.Form by field name, not through these fields.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlSelect APPLICATION_ID;
        protected System.Web.UI.HtmlControls.HtmlSelect BRANCH_ID;
        protected System.Web.UI.HtmlControls.HtmlSelect CHANNEL_ID;
        protected System.Web.UI.HtmlControls.HtmlSelect MODEL_ID;
        protected System.Web.UI.HtmlControls.HtmlSelect PARTNER_ID;
        protected System.Web.UI.HtmlControls.HtmlSelect Select1;
        protected System.Web.UI.WebControls.Button btnLogin;
        /// <summary>
        /// Shows the alert HTML built in btnLogin_Click when a selection is missing.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl MessageDiv;

        /// <summary>
        /// Returns AGENT_ID and AGENT_NAME for the org and user name, in that column order;
        /// SetAgentLoginValues reads them by index 0 and 1.
        /// </summary>
        private DataTable GetAgentInfo(String OrgId, String UserName)
        {
            OracleParameter[] orclParams = {
                                               new OracleParameter("ORG_ID",OrgId),
                                               new OracleParameter("USERNAME",UserName)
                                           };
            String sql = "select AGENT_ID,AGENT_NAME from AM_AGENT_T " + DB.GetWhereFromParam(orclParams);
            return DB.ExecuteQuery(sql, orclParams);
        }

        /// <summary>
        /// First clears every channel, model, agent and partner key, then refills only the keys
        /// whose lookup finds a row. The channel, model and agent part runs only when
        /// ProjectGlobalValues.IsAgent(Session) is true; the partner part runs for any role with a
        /// non-zero partner. The PARTNER_BRANCH and AGENT_BRANCH keys are cleared here and never
        /// refilled.
        /// </summary>
        private void SetAgentLoginValues(String OrgId, String UserName, Int32 SelectedChannel, Int32 SelectedChannelModel, Int32 SelectedPartner, HttpSessionState Session)
        {
            Session["CHANNEL_ID"] = null;
            Session["CHANNEL_NAME"] = null;
            Session["MODEL_ID"] = null;
            Session["MODEL_NAME"] = null;
            Session["AGENT_ID"] = null;
            Session["AGENT_NAME"] = null;
            Session["PARTNER_ID"] = null;
            Session["PARTNER_NAME"] = null;
            Session["PARTNER_BRANCH_ID"] = null;
            Session["PARTNER_BRANCH_NAME"] = null;
            Session["AGENT_BRANCH_ID"] = null;
            Session["AGENT_BRANCH_NAME"] = null;
            // Channel and model are checked separately, each scoped by org and channel. An id with
            // no matching row leaves that pair of keys null while the others may still be set.
            if (ProjectGlobalValues.IsAgent(Session))
            {
                OracleParameter[] param ={
                                          new OracleParameter("ORG_ID",OrgId),
                                          new OracleParameter("CHANNEL_ID",SelectedChannel)
                                      };
                string sqlGetChannel = "select CHANNEL_NAME from AM_DISTRIBUTION_CHANNEL_T " + DB.GetWhereFromParam(param);
                DataTable dtChannel = DB.ExecuteQuery(sqlGetChannel, param);

                if (dtChannel.Rows.Count > 0)
                {
                    // CHANNEL_ID and MODEL_ID are stored as Int32, while AGENT_ID and PARTNER_ID
                    // below are stored as strings.
                    Session["CHANNEL_ID"] = SelectedChannel;
                    Session["CHANNEL_NAME"] = dtChannel.Rows[0][0].ToString();
                }

                param = new OracleParameter[]{
                                          new OracleParameter("ORG_ID",OrgId),
                                          new OracleParameter("CHANNEL_ID",SelectedChannel),
                                          new OracleParameter("MODEL_ID",SelectedChannelModel)
                                      };
                String sqlGetModel = "select MODEL_NAME from AM_CHANNEL_MODEL_T " + DB.GetWhereFromParam(param);
                DataTable dtModel = DB.ExecuteQuery(sqlGetModel, param);

                if (dtModel.Rows.Count > 0)
                {
                    Session["MODEL_ID"] = SelectedChannelModel;
                    Session["MODEL_NAME"] = dtModel.Rows[0][0].ToString();
                }

                // Agent identity is looked up again by org and user name rather than taken from
                // the caller.
                DataTable dtAgentDetails = GetAgentInfo(OrgId, UserName);
                if (dtAgentDetails.Rows.Count > 0)
                {
                    Session["AGENT_ID"] = dtAgentDetails.Rows[0][0].ToString(); ;
                    Session["AGENT_NAME"] = dtAgentDetails.Rows[0][1].ToString();
                }
            }

            // A partner id of 0 means no partner, so the PARTNER keys stay null.
            if (SelectedPartner != 0)
            {
                OracleParameter[] param = {
                                              new OracleParameter("ORG_ID",OrgId),
                                              new OracleParameter("PARTNER_ID",SelectedPartner)
                                          };
                String sql = "select PARTNER_ID,PARTNER_NAME from AM_PARTNER_T " + DB.GetWhereFromParam(param);
                DataTable dt_Partner = DB.ExecuteQuery(sql, param);

                if (dt_Partner.Rows.Count > 0)
                {
                    Session["PARTNER_ID"] = dt_Partner.Rows[0][0].ToString(); ;
                    Session["PARTNER_NAME"] = dt_Partner.Rows[0][1].ToString();
                }
            }
        }

        /// <summary>
        /// Handles the form post. The application must be mapped to the user, a branch must be
        /// chosen when the app needs one and the user has several, and agents and branch admins
        /// must supply channel, model or partner. Only then are the session setters called and the
        /// user redirected.
        /// </summary>
        protected void btnLogin_Click(object sender, EventArgs e)
        {
            try
            {
                FenleRex.BelvaVia.Services.NewSecurity.UserService.RefreshSessionValues(Request, Session);
                string AppId = Page.Request.Form["APPLICATION_ID"];
                string BranchId = Page.Request.Form["BRANCH_ID"];
                string SelectedChannel = Page.Request.Form["CHANNEL_ID"];
                string SelectedChannelModel = Page.Request.Form["MODEL_ID"];
                string SelectedPartner = Page.Request.Form["PARTNER_ID"];
                string SelectedAgentBranch = Page.Request.Form["AGENT_BRANCH_ID"];
                string UserId = Session["USER"].ToString();
                string UserName = Session["USERNAME"].ToString();
                // An id posted for an application the user isn't mapped to gets the same message
                // as no choice at all.
                if (AppId == "" || AppId == null || !IsAppMapped(UserId, AppId))
                {
                    // The alert is sent as raw InnerHtml, and the page renders again with the
                    // form.
                    String tmp = "<div class=\"alert alert-danger alert-dismissible\">";
                    tmp += "<button type = \"button\" class=\"close\" data-dismiss=\"alert\" aria-hidden=\"true\">×</button>";
                    tmp += "<h5><i class=\"icon fas fa-ban\"></i> Alert!</h5>";
                    tmp += "Please Select Application";
                    tmp += "</div>";
                    MessageDiv.Visible = true;
                    MessageDiv.InnerHtml = tmp;
                }
                else
                {
                    bool defaultRunWise = ProjectGlobalValues.RoleWiseDefault == "Y";
                    var DefPg = new UserService().GetDefaultMenu(AppId, Convert.ToInt32(UserId), defaultRunWise);
                    DataTable dtApp = GetAppInfo(Convert.ToInt32(AppId));
                    bool BRANCH_REQUIRED = dtApp.Rows[0][1].ToString() == "Y";
                    String APP_DESC = dtApp.Rows[0][0].ToString();
                    if (DefPg.Rows.Count > 0)
                        Session["DefaultPage"] = DefPg.Rows[0]["MENU_URL"].ToString();
                    // With a null branch id this returns every mapped branch, or the org rows when
                    // no branch is required, so its row count says whether a choice is needed.
                    DataTable branchDetails = GetBranchMapping(UserName, null, BRANCH_REQUIRED);
                    // A branch must be picked only when the app requires one and the user has more
                    // than one. With a single branch and a blank BranchId, the lookup further down
                    // returns that one row.
                    if (BRANCH_REQUIRED && branchDetails.Rows.Count > 1 && String.IsNullOrEmpty(BranchId))
                    {
                        String tmp = "<div class=\"alert alert-danger alert-dismissible\">";
                        tmp += "<button type = \"button\" class=\"close\" data-dismiss=\"alert\" aria-hidden=\"true\">×</button>";
                        tmp += "<h5><i class=\"icon fas fa-ban\"></i> Alert!</h5>";
                        tmp += "Please Select Branch";
                        tmp += "</div>";
                        MessageDiv.Visible = true;
                        MessageDiv.InnerHtml = tmp;
                    }
                    else
                    {
                        bool validToLogin = true;
                        // Session ORG_ID "6" is exempt from the channel, model and partner checks.
                        // Channel is checked before model, so at most one of those two messages is
                        // built.
                        if (ProjectGlobalValues.IsAgent(Session) && Session["ORG_ID"].ToString() != "6")
                        {
                            if (String.IsNullOrEmpty(SelectedChannel))
                            {
                                validToLogin = false;
                                String tmp = "<div class=\"alert alert-danger alert-dismissible\">";
                                tmp += "<button type = \"button\" class=\"close\" data-dismiss=\"alert\" aria-hidden=\"true\">×</button>";
                                tmp += "<h5><i class=\"icon fas fa-ban\"></i> Alert!</h5>";
                                tmp += "Please Select Channel";
                                tmp += "</div>";
                                MessageDiv.Visible = true;
                                MessageDiv.InnerHtml = tmp;
                            }
                            else if (String.IsNullOrEmpty(SelectedChannelModel))
                            {
                                validToLogin = false;
                                String tmp = "<div class=\"alert alert-danger alert-dismissible\">";
                                tmp += "<button type = \"button\" class=\"close\" data-dismiss=\"alert\" aria-hidden=\"true\">×</button>";
                                tmp += "<h5><i class=\"icon fas fa-ban\"></i> Alert!</h5>";
                                tmp += "Please Select Model";
                                tmp += "</div>";
                                MessageDiv.Visible = true;
                                MessageDiv.InnerHtml = tmp;
                            }
                        }
                        // Partner is required of branch admins as well as agents. This check
                        // overwrites MessageDiv, so an agent missing both channel and partner sees
                        // only "Please Select Partner".
                        if ((ProjectGlobalValues.IsAgent(Session) || ProjectGlobalValues.IsBranchAdmin(Session)) && Session["ORG_ID"].ToString() != "6")
                        {
                            if (String.IsNullOrEmpty(SelectedPartner))
                            {
                                validToLogin = false;
                                String tmp = "<div class=\"alert alert-danger alert-dismissible\">";
                                tmp += "<button type = \"button\" class=\"close\" data-dismiss=\"alert\" aria-hidden=\"true\">×</button>";
                                tmp += "<h5><i class=\"icon fas fa-ban\"></i> Alert!</h5>";
                                tmp += "Please Select Partner";
                                tmp += "</div>";
                                MessageDiv.Visible = true;
                                MessageDiv.InnerHtml = tmp;
                            }
                        }
                        if (validToLogin)
                        {
                            String OrgId = null, OrgDesc = null, LoginBranchId = null, BranchDesc = null;
                            // A blank BranchId returns all mapped branches and row 0 is used. When
                            // no branch is required the org-only query runs, and its '' columns
                            // come back as NULL in Oracle, so LoginBranchId becomes "" and
                            // SetSessionValues skips its branch block.
                            DataTable selectedBranchDetails = GetBranchMapping(UserName, BranchId, BRANCH_REQUIRED);
                            if (selectedBranchDetails.Rows.Count > 0)
                            {
                                OrgId = selectedBranchDetails.Rows[0]["ORG_ID"].ToString();
                                OrgDesc = selectedBranchDetails.Rows[0]["ORG_DESC"].ToString();
                                LoginBranchId = selectedBranchDetails.Rows[0]["BRANCH_ID"].ToString();
                                BranchDesc = selectedBranchDetails.Rows[0]["BRANCH_DESC"].ToString();
                            }

                            // Cleared so that the freeze dates come only from the branch chosen
                            // now; SetSessionValues sets them again when active freeze rows exist.
                            Session["FREEZE_DATE"] = null;
                            Session["CLAIM_FREEZE_DATE"] = null;
                            // OrgId stays null when the branch mapping returned no row.
                            SetAgentLoginValues(OrgId, UserName, ConversionExtensions.ToInt32(SelectedChannel), ConversionExtensions.ToInt32(SelectedChannelModel), ConversionExtensions.ToInt32(SelectedPartner), Session);

                            SetSessionValues(UserId, UserName, AppId, APP_DESC, OrgId, OrgDesc, LoginBranchId, BranchDesc, BRANCH_REQUIRED);
                            if (DefPg.Rows.Count > 0)
                            {
                                // Unlike the automatic path in Page_Load, MENU_URL is prefixed
                                // with "~/" and resolved against the page.
                                Response.Redirect(Page.ResolveClientUrl("~/" + DefPg.Rows[0]["MENU_URL"].ToString()));
                            }
                            else
                                GoToDashBoard();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                LogHelper.WriteError(exception);
                throw;
            }
        }

        /// <summary>
        /// Takes the organisation from GetOrgMapping when it returns a row, overriding the OrgId
        /// and OrgDesc passed in. It builds an AppSelectionDataModel that includes the branch only
        /// when BranchRequired is true and BranchId is non-empty, writes the country, currency and
        /// freeze-date keys for a given branch, and passes the model to
        /// UserService.SetSessionValuesOnAppSelection last.
        /// </summary>
        private void SetSessionValues(string UserId, string UserName, string AppId, string AppDesc, string OrgId, string OrgDesc, string BranchId, string BranchDesc, bool BranchRequired)
        {
            var dt = new UserService().GetOrgMapping(UserName);
            if (dt.Rows.Count > 0)
            {
                OrgId = dt.Rows[0]["ORG_ID"].ToString();
                OrgDesc = dt.Rows[0]["ORG_DESC"].ToString();
            }
            // Convert.ToInt32 of a null string gives 0, so a null OrgId with no org-mapping row
            // becomes ORG_ID 0.
            var AppSelModel = new AppSelectionDataModel()
            {
                USERID = Convert.ToInt32(UserId),
                USERNAME = UserName,
                APP_ID = Convert.ToInt32(AppId),
                APP_DESC = AppDesc,
                ORG_ID = Convert.ToInt32(OrgId),
                ORG_DESC = OrgDesc
            };
            if (BranchRequired && !String.IsNullOrEmpty(BranchId))
            {
                AppSelModel = new AppSelectionDataModel()
                {
                    USERID = Convert.ToInt32(UserId),
                    USERNAME = UserName,
                    APP_ID = Convert.ToInt32(AppId),
                    APP_DESC = AppDesc,
                    ORG_ID = Convert.ToInt32(OrgId),
                    ORG_DESC = OrgDesc,
                    BRANCH_ID = Convert.ToInt32(BranchId),
                    BRANCH_DESC = BranchDesc
                };
            }
            // Defaults that the branch lookup below replaces when a branch id is given; Currency
            // has no default and keeps any earlier value.
            Session["Country"] = "001";
            Session["MultiBranch"] = "0";
            // Runs for any non-empty BranchId, even when the app does not require a branch, so
            // MultiBranch can be "1" while the model built above has no branch.
            if (!String.IsNullOrEmpty(BranchId))
            {
                OracleParameter[] param = {
                                              new OracleParameter("BRANCH_ID",BranchId)
                                          };
                var sql = "Select DEFAULT_CURRENCY,DEFAULT_COUNTRY From TK_BRANCH_SETUP_T where BRANCH_ID=:BRANCH_ID";
                DataTable dtCur = DB.ExecuteQuery(sql, param);
                // Expects a TK_BRANCH_SETUP_T row for the branch id.
                Session["Currency"] = dtCur.Rows[0][0].ToString();
                Session["Country"] = dtCur.Rows[0][1].ToString();
                Session["MultiBranch"] = "1";

                OracleParameter[] sessionParams ={
                                          new OracleParameter("ORG_ID",OrgId),
                                          new OracleParameter("BRANCH_ID",BranchId),
                                          new OracleParameter("APPLICATION_ID",AppId)
                                                 };


                // The date-format constant is put into the SQL text as the to_char mask.
                sql = "select to_char(UNDWT_FREEZE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') FROM TK_PERIOD_SETUP_T where UNDWT_FREEZE_TAG='Y'" +
                                          " And ORG_ID = :ORG_ID ANd BRANCH_ID = :BRANCH_ID and APPLICATION_ID= :APPLICATION_ID ";
                var dt1 = DB.ExecuteQuery(sql, sessionParams);
                string undwtFrzDt = null;
                if (dt1.Rows.Count > 0)
                {
                    undwtFrzDt = dt1.Rows[0][0].ToString();
                }
                // FREEZE_DATE is set only for a non-empty date; otherwise it keeps the value the
                // caller left.
                if (!string.IsNullOrEmpty(undwtFrzDt))
                {
                    Session["FREEZE_DATE"] = undwtFrzDt;
                }
                sql = "select to_char(CLAIM_FREEZE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "')CLAIM_FREEZE_DATE FROM TK_PERIOD_SETUP_T where CLAIM_FREEZE_TAG='Y' " +
                  " And ORG_ID = :ORG_ID ANd BRANCH_ID = :BRANCH_ID and APPLICATION_ID= :APPLICATION_ID ";
                OracleParameter[] sessionParams1 ={
                                          new OracleParameter("ORG_ID",OrgId),
                                          new OracleParameter("BRANCH_ID",BranchId),
                                          new OracleParameter("APPLICATION_ID",AppId)

                                                 };
                dt1 = DB.ExecuteQuery(sql, sessionParams1);
                // With no active claim-freeze row the key is left as the caller left it; a row
                // with a null date sets it to null.
                if (dt1.Rows.Count > 0)
                {
                    if (dt1.Rows[0]["CLAIM_FREEZE_DATE"] != DBNull.Value)
                        Session["CLAIM_FREEZE_DATE"] = dt1.Rows[0]["CLAIM_FREEZE_DATE"].ToString();
                    else
                        Session["CLAIM_FREEZE_DATE"] = null;
                }
            }
            var us = new UserService();

            // Runs after every key above is set.
            us.SetSessionValuesOnAppSelection(Request, AppSelModel, Session);
        }

        /// <summary>
        /// True when the user has a mapping row for that exact application id.
        /// </summary>
        private bool IsAppMapped(string UserId, string AppId)
        {
            OracleParameter[] param = {
                                          new OracleParameter("USERID",UserId),
                                          new OracleParameter("APPLICATION_ID",AppId)
                                      };
            string sql = "select APPLICATION_ID from SM_APPLICATION_USER_MAPPING_T where USERID= :USERID and APPLICATION_ID= :APPLICATION_ID ";
            return DB.ExecuteQuery(sql, param).Rows.Count > 0;
        }

        /// <summary>
        /// Returns APPLICATION_DESC and BRANCH_REQUIRED in that order; callers read them by index
        /// and expect a row.
        /// </summary>
        public DataTable GetAppInfo(int AppId)
        {
            OracleParameter[] param = {
                                          new OracleParameter("APPLICATION_ID",AppId)
                                      };
            string sql = "select APPLICATION_DESC,BRANCH_REQUIRED from SM_APPLICATION_SETUPHD_T where APPLICATION_ID=:APPLICATION_ID ";
            return DB.ExecuteQuery(sql, param);
        }

        /// <summary>
        /// Matches the user name case-insensitively against user-branch mappings, optionally
        /// narrowed to one branch. When BranchRequired is false the query and its parameters are
        /// replaced entirely, and any BranchId is ignored. Example: a user mapped to one org
        /// returns one row with empty BRANCH_ID and BRANCH_DESC.
        /// </summary>
        public DataTable GetBranchMapping(string Username, string BranchId, bool BranchRequired)
        {
            OracleParameter[] param ={
                                     new OracleParameter("USERID",Username)
                                  };
            string sql;
            sql = "select ";
            sql += " a.ORG_ID,a.ORG_DESC, b.BRANCH_ID, b.BRANCH_DESC ";
            sql += "from TK_ORGANIZATION_SETUP_T a, TK_BRANCH_SETUP_T b, SM_USER_BRANCH_MAPPING_T c ";
            sql += "where a.ORG_ID = b.ORG_ID and b.ORG_ID = c.ORG_ID and b.BRANCH_ID = c.BRANCH_ID ";
            sql += "and upper(USERID) = upper(:USERID) ";

            if (!String.IsNullOrEmpty(BranchId))
            {
                param = new OracleParameter[]{
                                                  new OracleParameter("USERID",Username),
                                                  new OracleParameter("BRANCH_ID",BranchId)
                                             };
                sql += " and b.BRANCH_ID=:BRANCH_ID ";
            }
            if (!BranchRequired)
            {
                param = new OracleParameter[]{
                                                 new OracleParameter("USERID",Username)
                                             };
                sql = " select a.ORG_ID,a.ORG_DESC, '' BRANCH_ID,  '' BRANCH_DESC";
                sql += " from TK_ORGANIZATION_SETUP_T a, SM_USER_ORG_MAPPING_T b ";
                sql += " where a.ORG_ID = b.ORG_ID ";
                sql += " and upper(USERID) = upper(:USERID) ";
            }
            return DB.ExecuteQuery(sql, param);
        }
    }
}
