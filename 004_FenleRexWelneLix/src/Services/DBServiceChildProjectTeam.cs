/*
 * Guards ZP_PROJECT_TEAM_T rows against changes that involve the logged-in user and against
 * duplicate members. The current user's id comes from looking up UserGlobals.GetUserName() in
 * SM_USERS_T. An update is refused when the row's stored USER_ID equals that id, and a delete when
 * the record's USER_ID does. A save is refused when the USER_ID is already in the team for that
 * ORG_ID and PROJECT_ID.
 */
using System;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildProjectTeam: FenleRex.DordaTia.Services.DBService
    {
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            // The user is looked up by TEAM_ID instead of read from the record, so the check
            // compares against the USER_ID stored in the table.
            int TeamId = Convert.ToInt32(GetColumnValue(record, "TEAM_ID"));
            int OrgId = Convert.ToInt32(GetColumnValue(record, "ORG_ID"));
            int ProjectId = Convert.ToInt32(GetColumnValue(record, "PROJECT_ID"));
            if (GetUserIdFromTeamId(OrgId,ProjectId,TeamId) == GetLoginUserId())
            {
                throw new CustomException("You can't perform any update on your record");
            }
        }
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            int OrgId = Convert.ToInt32(GetColumnValue(record, "ORG_ID"));
            int ProjectId = Convert.ToInt32(GetColumnValue(record, "PROJECT_ID"));
            int UserId = Convert.ToInt32(GetColumnValue(record, "USER_ID"));
            if (IfExist(OrgId, ProjectId, UserId))
                throw new CustomException("User aleardy exist in the team");

        }

        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            int UserId = Convert.ToInt32(GetColumnValue(record, "USER_ID"));
            if (UserId == GetLoginUserId())
            {
                throw new CustomException("You can't remove yourself from team");
            }
        }
        /// <summary>
        /// Expects a matching row; Rows[0] throws when none is found. The ids are integers, so they
        /// are concatenated without quotes.
        /// </summary>
        public int GetUserIdFromTeamId(int orgId, int projectId, int TeamId)
        {
            string query = "select USER_ID from ZP_PROJECT_TEAM_T WHERE ORG_ID="+orgId+" and PROJECT_ID="+ projectId + " and TEAM_ID="+ TeamId;
            return Convert.ToInt32(DB.ExecuteQuery(query).Rows[0][0].ToString());
        }
        /// <summary>
        /// Any count above 0 means the user is already on the project's team in that org.
        /// </summary>
        public bool IfExist(int orgId,int projectId,int userId)
        {
            string query = "select count(*) from ZP_PROJECT_TEAM_T WHERE ORG_ID=" + orgId + " and PROJECT_ID=" + projectId + " and USER_ID=" + userId;
            int count= Convert.ToInt32(DB.ExecuteQuery(query).Rows[0][0].ToString());
            if (count > 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Expects the login name to exist in SM_USERS_T; the name is quote-doubled before it goes
        /// into the literal.
        /// </summary>
        public int GetLoginUserId()
        {
            string LoginName = UserGlobals.GetUserName();
            string query = "select USERID from SM_USERS_T where USERNAME='" + LoginName?.Replace("'", "''") + "'";
            return Convert.ToInt32(DB.ExecuteQuery(query).Rows[0][0].ToString());

        }
    }
}
