/*
 * Guards and follows up updates to AGENT_REGISTRATION_T rows. BeforeUpdate refuses any change
 * other than ACTIVE once the stored row has an IS_APPROVED value. When a row with no ACTIVE value
 * is approved, AfterUpdate provisions a login. It inserts an SM_USERS_T user with the next USERID,
 * maps it to an org, an application, a role and the chosen branches, sends an activation email and
 * sets ACTIVE to Y on the record. For other updates it copies an ACTIVE of Y or N onto
 * SM_USERS_T.ACTIVE as 1 or 0.
 */
using Newtonsoft.Json;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.BelvaVia.Services.NewSecurity;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Text;
using System.Web;
using FenleRex.WelneLix.Labels.NewSecurity;
using FenleRex.WelneLix.Services;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildAgentRegistration : DBService
    {
        /// <summary>
        /// Holds the SQL expression for the database's current date, not a date value, so each
        /// insert that splices it in is stamped by the database when it runs.
        /// </summary>
        string DateNow = DBSyntax.GetSysdateSyntax();
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            var AGENT_ID = base.GetColumnValue(record, "AGENT_ID");
            var USERNAME = base.GetColumnValue(record, "USERNAME");
            StringBuilder query = new StringBuilder("select * from AGENT_REGISTRATION_T WHERE AGENT_ID=:AGENT_ID AND USERNAME=:USERNAME");
            OracleParameter[] parameters = { new OracleParameter("AGENT_ID", AGENT_ID), new OracleParameter("USERNAME", USERNAME) };
            var res = DB.ExecuteQuery(query.ToString(), parameters, command);
            if (res.Rows.Count > 0)
            {
                // Once IS_APPROVED is set in the stored row, every submitted column except ACTIVE
                // must equal its stored value as text; a record with no stored match is not
                // checked.
                if(res.Rows[0]["IS_APPROVED"] != DBNull.Value)
                {
                    foreach (var column in record.Columns)
                    {
                        // The stored side goes through ToString, so DBNull reads as an empty
                        // string; a submitted column that AGENT_REGISTRATION_T lacks makes the
                        // DataRow lookup throw.
                        if(column != "ACTIVE" && base.GetColumnValue(record,column) != res.Rows[0][column].ToString())
                            throw new CustomException("Record can't be updated.");
                    }
                }    
            }
        }

        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            var AGENT_ID = base.GetColumnValue(record, "AGENT_ID");
            var AGENT_NAME = base.GetColumnValue(record, "AGENT_NAME");
            var EMAIL = base.GetColumnValue(record, "EMAIL");
            var CONTACT = base.GetColumnValue(record, "CONTACT");
            var IS_APPROVED = base.GetColumnValue(record, "IS_APPROVED");
            var USERNAME = base.GetColumnValue(record, "USERNAME");
            var ORG_ID = record.custom_field1;
            var APPLICATION_ID = record.custom_field2;


            // Provisioning runs only when IS_APPROVED is Y and ACTIVE is still empty. This path
            // ends by setting ACTIVE to Y, so later updates fall to the ACTIVE toggle below.
            if (IS_APPROVED == "Y" && string.IsNullOrEmpty(base.GetColumnValue(record, "ACTIVE")))
            {
                // custom_field3 carries the comma-separated branch ids, as custom_field1 and
                // custom_field2 above carry the org and application ids.
                if (string.IsNullOrEmpty(record.custom_field3))
                {
                    throw new CustomException("Please select at least one branch for mapping. ");
                }
                // Both checks run before any insert, so a rejection here writes nothing.
                if (UserNameExist(USERNAME, command))
                {
                    throw new CustomException("This username already exist");
                }

                //user creation

                string query = "select " + DBSyntax.NVL + "(MAX(USERID),0) FROM SM_USERS_T";
                DataTable dt = DB.ExecuteQuery(query, command);
                // div_id starts at the current maximum USERID, or 0 for an empty table. The
                // pre-increment in the insert makes the new id max+1, so 120 becomes 121, and the
                // application and role mappings reuse that same 121.
                int div_id = Convert.ToInt32(dt.Rows[0][0].ToString());

                query = "INSERT INTO SM_USERS_T(USERID,FIRST_NAME,EMAIL,PHONE,USERNAME,ACTIVE,ALLOW_MENU,USER_ROLE)VALUES(";
                query = query + ++div_id + "," + SqlText(AGENT_NAME) + "," + SqlText(EMAIL) + "," + SqlText(CONTACT) + "," + SqlText(USERNAME) + ",'" + 1 + "','" + "Y" + "','" + "agent" + "')";
                DB.ExecuteDML(query, command);

                query = "insert into SM_USER_ORG_MAPPING_T(USERID,ORG_ID,CREATION_DATE,CREATED_BY) VALUES(";
                // The org mapping stores USERNAME in its USERID column, while the application and
                // role mappings below store the numeric id.
                query = query + SqlText(USERNAME) + "," + SqlText(ORG_ID) + "," + DateNow + ",'" + UserGlobals.GetUserName() + "')";
                DB.ExecuteDML(query, command);

                query = "INSERT INTO SM_APPLICATION_USER_MAPPING_T(APPLICATION_ID, USERID, CREATED_BY, CREATION_DATE)VALUES(";
                query = query + SqlText(APPLICATION_ID) + "," + div_id.ToString() + ",'" + UserGlobals.GetUserName() + "'," + DateNow + ")";
                DB.ExecuteDML(query, command);


                query = "INSERT INTO SM_USER_ROLE_MAPPING_T(USERID,ROLE_ID,APPLICATION_ID,ROLE_START_DATE,CREATED_BY,CREATION_DATE)VALUES(";
                query = query + div_id.ToString() + ",48," + SqlText(APPLICATION_ID) + "," + DateNow + ",'" + UserGlobals.GetUserName() + "'," + DateNow + ")";
                DB.ExecuteDML(query, command);

                // The agent's branch mappings and the user's mappings in this org are deleted
                // first, so the loop below replaces them rather than adding to them.
                query = "delete from AGENT_BRANCH_MAPPING_T WHERE AGENT_ID=" + SqlText(AGENT_ID);
                DB.ExecuteDML(query, command);

                query = "delete from SM_USER_BRANCH_MAPPING_T WHERE USERID=" + SqlText(USERNAME) + " AND ORG_ID=" + SqlText(ORG_ID);
                DB.ExecuteDML(query, command);


                // Split does no trimming, so "1, 2" yields " 2" with its leading space. Each entry
                // is written to both mapping tables.
                var branch_ids = record.custom_field3.Split(',');
                foreach (var branch_id in branch_ids)
                {
                    query = "INSERT INTO AGENT_BRANCH_MAPPING_T(AGENT_ID,BRANCH_ID,CREATED_BY,CREATION_DATE)VALUES(" + SqlText(AGENT_ID) + "," + SqlText(branch_id) + ",'" + UserGlobals.GetUserName() + "'," + DBSyntax.GetSysdateSyntax() + ")";
                    DB.ExecuteDML(query, command);


                    query = @"INSERT INTO SM_USER_BRANCH_MAPPING_T (USERID,ORG_ID,BRANCH_ID,CREATED_BY,CREATION_DATE,USER_TYPE) VALUES(
                                " + SqlText(USERNAME) + "," + SqlText(ORG_ID) + "," + SqlText(branch_id) + ",'" + UserGlobals.GetUserName() + "'," + DBSyntax.GetSysdateSyntax() + ",'U')";
                    DB.ExecuteDML(query, command);
                }
                // If sending fails, a CustomException is thrown after the inserts above, so whether they
                // persist depends on the caller's handling of the command's transaction.
                SendActivationEmail(USERNAME, AGENT_NAME, EMAIL, command);
                // Changes the in-memory record only.
                SetColumnValue(record, "ACTIVE", "Y");
            }
            else { 
            // The username match is case-insensitive; ACTIVE values other than Y or N change
            // nothing.
            if (base.GetColumnValue(record, "ACTIVE" ) == "Y")
            {
                string query = "update SM_USERS_T set ACTIVE=1 where upper(USERNAME)= upper(" + SqlText(USERNAME) + ")";
                DB.ExecuteDML(query, command);
            }
            else if (base.GetColumnValue(record, "ACTIVE") == "N")
            {
                string query = "update SM_USERS_T set ACTIVE=0 where upper(USERNAME)= upper(" + SqlText(USERNAME) + ")";
                DB.ExecuteDML(query, command);
            }
            }
        }

        /// <summary>
        /// COUNT(*) returns one row; a count of 1 or more means the exact USERNAME text is already
        /// taken.
        /// </summary>
        public bool UserNameExist(string UserName, OracleCommand command)
        {
            string query = "SELECT COUNT(*) FROM SM_USERS_T WHERE USERNAME = :USERNAME";
            OracleParameter[] parameters = { new OracleParameter("USERNAME", UserName) };
            DataTable dt_USER_COUNT = DB.ExecuteQuery(query, parameters, command);
            if (Convert.ToInt32(dt_USER_COUNT.Rows[0][0].ToString()) < 1)
                return false;
            return true;
        }

        /// <summary>
        /// Reuses the user's existing token when GetOldToken returns one and otherwise creates a
        /// new one. A send failure is logged and replaced by a CustomException carrying the
        /// UserSetup message.
        /// </summary>
        public void SendActivationEmail(string UserName, string FirstName, string Email, OracleCommand command)
        {
            UserService user = new UserService();
            string token = user.GetOldToken(UserName, command);
            if (token == null)
                token = PasswordUtility.GetNewToken(UserName);

            try
            {
                user.SendActivationEmail(token, UserName, FirstName, Email, command);
            }
            catch (Exception e)
            {
                LogHelper.WriteError(e);
                throw new CustomException(UserSetup.unable_to_send_act_email);
            }
        }

        private static string SqlText(string value)
        {
            return "'" + (value ?? "").Replace("'", "''") + "'";
        }
    }
}
