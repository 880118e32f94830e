/*
 * Keeps a subledger account row of type 'AG' in GL_SUBLEDGER_ACCOUNTS in step with each agent
 * record, keyed by ORG_ID and AGENT_CODE, with the agent's description as SL_DESC. After a save it
 * looks the row up and updates it if present or inserts it otherwise; after an update it only
 * issues the UPDATE. Every value is spliced into the SQL text with single quotes doubled, and the
 * command argument is not passed to any of these DB calls.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models;
using FenleRex.BelvaVia.Utils;
namespace FenleRex.WelneLix.Services
{
    public class DBServiceAgentSetup : DBService
    {
        
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            string q1 = "select * from GL_SUBLEDGER_ACCOUNTS";
            q1 = q1 + " Where SL_TYPE ='AG' AND ORG_ID='" + GetColumnValue(record, "ORG_ID")?.Replace("'", "''") + "' AND SL_CODE='" + GetColumnValue(record, "AGENT_CODE")?.Replace("'", "''") + "'";
            DataTable dt = DB.ExecuteQuery(q1);

            // Any matching row, even more than one, sends the flow to the UPDATE path, so
            // re-saving an agent does not add a second subledger row.
            if (dt.Rows.Count > 0)
            {
                string q = "Update GL_SUBLEDGER_ACCOUNTS ";
                q = q + " SET SL_DESC='" + GetColumnValue(record, "AGENT_DESC")?.Replace("'", "''") + "', LAST_UPDATED_BY ='" + UserGlobals.GetLoggedUserName()?.Replace("'", "''") + "',LAST_UPDATE_DATE =" + DBSyntax.GetSysdateSyntax() + " ";
                q = q + " Where SL_TYPE ='AG' AND ORG_ID='" + GetColumnValue(record, "ORG_ID")?.Replace("'", "''") + "' AND SL_CODE='" + GetColumnValue(record, "AGENT_CODE")?.Replace("'", "''") + "'";
                DB.ExecuteDML(q);
            }
            else
            {
                string q = "Insert into GL_SUBLEDGER_ACCOUNTS (SL_TYPE, SL_CODE, SL_DESC, ORG_ID, CREATED_BY, CREATION_DATE)";
                q = q + "Values ('AG','" + GetColumnValue(record, "AGENT_CODE")?.Replace("'", "''") + "', '" + GetColumnValue(record, "AGENT_DESC")?.Replace("'", "''") + "','" + GetColumnValue(record, "ORG_ID")?.Replace("'", "''") + "','" + UserGlobals.GetLoggedUserName()?.Replace("'", "''") + "', " + DBSyntax.GetSysdateSyntax() + ")";
                DB.ExecuteDML(q);
            }
        }

        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            // If no 'AG' row exists yet for this ORG_ID and AGENT_CODE, this UPDATE touches zero
            // rows and nothing is created, unlike the AfterSave path.
            string q = "Update GL_SUBLEDGER_ACCOUNTS ";
            q = q + " SET SL_DESC='" + GetColumnValue(record, "AGENT_DESC")?.Replace("'", "''") + "', LAST_UPDATED_BY ='" + UserGlobals.GetLoggedUserName()?.Replace("'", "''") + "',LAST_UPDATE_DATE =" + DBSyntax.GetSysdateSyntax() + " ";
            q = q + " Where SL_TYPE ='AG' AND ORG_ID='" + GetColumnValue(record, "ORG_ID")?.Replace("'", "''") + "' AND SL_CODE='" + GetColumnValue(record, "AGENT_CODE")?.Replace("'", "''") + "'";
            DB.ExecuteDML(q);
        }
    }
}
