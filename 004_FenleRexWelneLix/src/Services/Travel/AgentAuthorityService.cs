/*
 * Supplies the lookups for assigning travel plans to agents: the plans defined for a branch, the
 * plan ids already saved for a user there, the numeric id of the logged-in user, and the agent
 * authority list with readable names. Each method runs one query with Oracle bind variables
 * through DB.ExecuteQuery and returns the result without further processing.
 */
using System;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using System.Web.UI;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using static FenleRex.DordaTia.Utils.TransactionHandler;
using QRCoder;
using FenleRex.BelvaVia.Utils;
using Dapper;
using DevExpress.XtraReports.UI;
using FenleRex.WelneLix.Models;

namespace FenleRex.WelneLix.Services.Travel
{
    public class AgentAuthorityService : DBService
    {

        public DataTable GetPlans(string ORG_ID,string BRANCH_ID)
        {
            OracleParameter[] paramSearch = {
                new OracleParameter("ORG_ID", ORG_ID),
                new OracleParameter("BRANCH_ID", BRANCH_ID)
            };

            string selectQuery = "select TP_ID,PLAN_NAME from TRAVEl_PLAN_T WHERE ORG_ID=:ORG_ID AND BRANCH_ID=:BRANCH_ID";

            return DB.ExecuteQuery(selectQuery, paramSearch);
        }
        public DataTable GetSavedPlanMapping(string ORG_ID,string USER_ID,string BRANCH_ID)
        {
            OracleParameter[] paramSearch = {
                new OracleParameter("ORG_ID", ORG_ID),
                new OracleParameter("USER_ID", USER_ID),
                new OracleParameter("BRANCH_ID", BRANCH_ID)
            };

            // Yields only TP_ID values, which are the plans already mapped to this user in this
            // branch.
            string selectQuery = "select TP_ID FROM AGENT_PLAN_MAPPING WHERE ORG_ID=:ORG_ID AND USER_ID=:USER_ID AND BRANCH_ID=:BRANCH_ID";
            
            return DB.ExecuteQuery(selectQuery, paramSearch);
        }
        public int GetLoginUserId()
        {
            string USER_NAME = UserGlobals.GetUserName();
            OracleParameter[] paramSearch = {
                new OracleParameter("USERNAME", USER_NAME)
            };
            string selectQuery = "select USERID from SM_USERS_T where USERNAME=:USERNAME";

            // Takes the first column of the first row. If no user has this name, Rows[0] throws,
            // and a non-numeric USERID makes Convert.ToInt32 throw.
            return Convert.ToInt32( DB.ExecuteQuery(selectQuery, paramSearch).Rows[0][0].ToString());
        }

        public DataTable GetAgentInformation(FenleRex.WelneLix.Models.CommonParamsDataModel model)
        {

            OracleParameter[] paramSearch = {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("BRANCH_ID",model.BranchId)
            };

            StringBuilder selectQuery = new StringBuilder();

            // Builds display names as "First Last (username)", and returns a single space instead
            // of a parent name when PARENT_AGENT is null.
            selectQuery.Append("select a.*,(b.FIRST_NAME||' '||B.LAST_NAME ||' ('||B.USERNAME ||')') AS USERNAME,CASE WHEN A.PARENT_AGENT IS NULL THEN ' 'ELSE (PA.FIRST_NAME||' '||PA.LAST_NAME  ||' ('|| PA.USERNAME ||')') END AS PARENT_AGENT_NAME ");
            selectQuery.Append("from AGENT_AUTHORITY_T a ");
            // Left joins keep authority rows whose user or parent agent has no matching SM_USERS_T
            // row.
            selectQuery.Append("left join SM_USERS_T b ON a.USER_ID=b.USERID ");
            selectQuery.Append("left join SM_USERS_T pa ON a.PARENT_AGENT=pa.USERID ");
            selectQuery.Append("where a.ORG_ID=:ORG_ID AND A.BRANCH_ID=:BRANCH_ID");
                 
            return DB.ExecuteQuery(selectQuery.ToString(), paramSearch);
        }
    }
}
