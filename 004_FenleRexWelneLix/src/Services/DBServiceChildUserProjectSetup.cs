/*
 * After a project is saved, adds the logged-in user to that project's team in ZP_PROJECT_TEAM_T.
 * AfterSave parses the record's ids, and the insert takes the next TEAM_ID and the USERID looked
 * up by user name.
 */
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using System;
using System.Linq;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildUserProjectSetup : DBService
    {
        /// <summary>
        /// Holds the database's current-date expression as SQL text, which is written into the
        /// insert unquoted so the database supplies CREATION_DATE.
        /// </summary>
        private string DateNow = DBSyntax.GetSysdateSyntax();
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            string orgId = GetColumnValue(record, "ORG_ID");
            string projectId = GetColumnValue(record, "PROJECT_ID");

            AddCurrentUserInTeam(int.Parse(orgId), int.Parse(projectId), command);
        }

        public void AddCurrentUserInTeam(int orgId, int projectId, OracleCommand command)
        {

            string strQueryInsert = "insert into ZP_PROJECT_TEAM_T (ORG_ID,PROJECT_ID,TEAM_ID,USER_ID,CREATED_BY,CREATION_DATE)";
            // TEAM_ID is the highest existing value plus one, so existing ids 1, 2 and 3 give 4,
            // and an empty team gives 0 + 1 = 1. Single quotes in the user name are doubled to
            // keep the string literal intact.
            strQueryInsert += " values(" + orgId + "," + projectId + "," + (this.MaxProjectTeamId(orgId, projectId) + 1) + "," + GetLoginUserId() + ",'" + (UserGlobals.GetUserName() ?? "").Replace("'", "''") + "'," + DateNow + ")";

            DB.ExecuteDML(strQueryInsert, command);
        }

        public int MaxProjectTeamId(int orgId, int projectId)
        {
            string strQuery = "select " + DBSyntax.IsNull("max(TEAM_ID)", "0") + " from ZP_PROJECT_TEAM_T";
            strQuery += " where ORG_ID=" + orgId + " and PROJECT_ID=" + projectId;

            // This lookup and GetLoginUserId query without the caller's command, unlike the
            // insert.
            return Convert.ToInt32((DB.ExecuteQuery(strQuery).Rows[0][0]).ToString());
        }

        public int GetLoginUserId()
        {
            string userName = UserGlobals.GetUserName();
            string sqlQueryUser = "select USERID from SM_USERS_T where USERNAME='" + (userName ?? "").Replace("'", "''") + "'";
            // Throws if no SM_USERS_T row has this user name, because Rows[0] does not exist.
            return Convert.ToInt32((DB.ExecuteQuery(sqlQueryUser).Rows[0][0]).ToString());
        }
    }
}
