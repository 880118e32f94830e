/*
 * Manages user accounts stored around SM_USERS_T. It covers creating and updating users with their
 * application, role, country and form-group mappings, login checks with lockout and
 * password-expiry rules, one-time tokens for activation, password reset and OTP, and the menu, tab
 * and restriction data that decides what a logged-in user sees. Multi-step writes such as Save,
 * SendOTP, VerifyOTP and SaveBulkUsers run inside a TransactionHandler body and pass its
 * OracleCommand to every helper they call; most single-purpose methods issue their statements
 * without a command. Login state lives in CacheManager dictionaries and the ASP.NET session, and
 * SetSessionValuesOnAppSelection reads the AuthToken, USER and USERNAME values that
 * SetSessionValuesOnLogin stores. New ids for users, tokens and history rows are each computed as
 * the current maximum plus one.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models.NewSecurity;
using FenleRex.BelvaVia.Services.NewSecurity;
using System.Collections.Generic;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia;
using Newtonsoft.Json;
using System.Linq;
using FenleRex.DordaTia.Models;
using Labels = FenleRex.WelneLix.Labels;

namespace FenleRex.BelvaVia.Services.NewSecurity
{
    /// <summary>
    /// The only instance state is the two sysdate caches near the end. Every other method works
    /// from its arguments, the database, CacheManager and the session.
    /// </summary>
    public class UserService
    {

        #region "Users"
        /// <summary>
        /// This name fills the CREATED_BY and LAST_UPDATED_BY audit columns, and its upper-cased
        /// form keys the per-user entries in CacheManager.UserInfo and CacheManager.UserMenu.
        /// </summary>
        public string GetLoginUser()
        {
            return Utils.UserGlobals.GetUserName();
        }
        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' literal built by
        /// concatenation; for example O'Neil becomes O''Neil. A null input returns null, which
        /// string concatenation then treats as empty.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// Empty hook called at the end of Save's insert path with the transaction's command. An
        /// override can add statements after the user row, its mappings and the activation email
        /// step.
        /// </summary>
        public virtual void AfterSave(User record, OracleCommand command)
        {
        }
        /// <summary>
        /// Empty hook called last on Save's update path, after the user row, its mappings and the
        /// client setup row have been written through the same command.
        /// </summary>
        public virtual void AfterUpdate(User record, OracleCommand command)
        {
        }
        /// <summary>
        /// Inserts or updates a user inside one TransactionHandler body. record.UPDATE equal to "Y"
        /// selects the update path; any other value, including null, creates a new user. On both
        /// paths SM_USERS_T is written before the mapping helpers run, and the role and application
        /// helpers copy record.USERID into each mapping. On the insert path that id only exists
        /// after GetMaxUserId.
        /// </summary>
        public void Save(User record)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody Body = delegate (OracleCommand command)
            {
                // Validation runs first inside the body, so a missing username, email, first name
                // or last name throws before any statement is issued.
                ValidateForInsert(record);
                string sysDate = DBSyntax.GetSysdateSyntax();
                // USER_SUPERVISOR and USER_HRBP go into the SQL as the bare keyword null when
                // empty or null, and otherwise as a quoted, escaped literal; for example a
                // supervisor value ab'c becomes 'ab''c'.
                string superVisor = "null";
                if (record.USER_SUPERVISOR != null && record.USER_SUPERVISOR != "")
                {
                    superVisor = "'" + EscapeSql(record.USER_SUPERVISOR) + "'";
                }
                string hrBP = "null";
                if (record.USER_HRBP != null && record.USER_HRBP != "")
                {
                    hrBP = "'" + EscapeSql(record.USER_HRBP) + "'";
                }
                // Update path: every listed column is overwritten from record. A field the caller
                // leaves null is written as an empty literal instead of keeping its stored value.
                if (record.UPDATE == "Y")
                {
                    StringBuilder sbUpdate = new StringBuilder(" update SM_USERS_T set ");
                    sbUpdate.Append(" FIRST_NAME='" + EscapeSql(record.FIRST_NAME) + "'");
                    sbUpdate.Append(", LAST_NAME='" + EscapeSql(record.LAST_NAME) + "'");
                    sbUpdate.Append(", PICTURE='" + EscapeSql(record.PICTURE) + "'");
                    sbUpdate.Append(", EMAIL='" + EscapeSql(record.EMAIL) + "'");
                    sbUpdate.Append(", PHONE='" + EscapeSql(record.PHONE) + "'");
                    sbUpdate.Append(", USER_SUPERVISOR=" + superVisor);
                    sbUpdate.Append(", USER_HRBP=" + hrBP);
                    sbUpdate.Append(", USER_ROLE='" + EscapeSql(record.USER_ROLE) + "'");
                    sbUpdate.Append(", TRIAL_EXTENDED_DAYS='" + EscapeSql(record.TRIAL_EXTENDED_DAYS) + "'");
                    sbUpdate.Append(", ALLOW_MENU='" + EscapeSql(record.MenuAllowed) + "'");
                    sbUpdate.Append(", ACTIVE='" + EscapeSql(record.ACTIVE) + "'");
                    sbUpdate.Append(", ATTENDANCE_TAG='" + EscapeSql(record.ATTENDANCE_TAG) + "'");
                    sbUpdate.Append(", ENTITY_ID='" + record.ENTITY_ID + "'");
                    // LAST_UPDATED_BY takes the logged-in user name, and LAST_UPDATE_DATE takes
                    // the sysdate expression from DBSyntax, not a client-side timestamp.
                    sbUpdate.Append(", LAST_UPDATED_BY='" + EscapeSql(GetLoginUser()) + "'");
                    sbUpdate.Append(", LAST_UPDATE_DATE=" + sysDate);
                    sbUpdate.Append(" where USERID='" + record.USERID + "' ");

                    DB.ExecuteDML(sbUpdate.ToString(), command);

                    // Each mapping helper deletes and reinserts only when its array has entries,
                    // so a null or empty array leaves the existing mappings as they are.
                    // Form-group mappings are saved on this update path and not on the insert
                    // path.
                    SaveApplicationMapping(record, command);
                    SaveRoleMapping(record, command);
                    SaveCountryMapping(record, command);
                    SaveFormGroupMapping(record, command);

                    // Copies the user's ACTIVE flag onto the PF_CLIENT_SETUP_T row whose CLIENT_ID
                    // the user row holds. The subquery reads SM_USERS_T through the same command,
                    // after the update above.
                    sbUpdate = new StringBuilder("update PF_CLIENT_SETUP_T set ACTIVE='" + EscapeSql(record.ACTIVE) + "' where CLIENT_ID=(select CLIENT_ID from SM_USERS_T where USERID='" + record.USERID + "')");
                    DB.ExecuteDML(sbUpdate.ToString(), command);

                    // Setting ACTIVE to "1" also clears LOCK_TAG, which undoes LockUserProfile
                    // from the failed-login lockout. Deactivating leaves LOCK_TAG untouched.
                    if (record.ACTIVE == "1")
                        this.UnLockUserProfile(record.USERNAME, command);

                    this.AfterUpdate(record, command);
                }
                else
                {
                    // Insert path: the case-insensitive username check and the max-plus-one id are
                    // both read through the transaction's command, so they also see rows written
                    // earlier in the same body.
                    CheckForAlreadyExists(record, command);
                    record.USERID = GetMaxUserId(command);
                    // The token is generated before GetInsertQuery runs. For users created without
                    // FromRegisterUser or FromSECP, GetInsertQuery clears PASSWORD and sets ACTIVE
                    // to "0", so the emailed token is their route to activation.
                    string newToken = PasswordUtility.GetNewToken(record.USERNAME);
                    DB.ExecuteDML(GetInsertQuery(record), command);

                    SaveApplicationMapping(record, command);
                    SaveRoleMapping(record, command);
                    SaveCountryMapping(record, command);
                    // Users created with FromRegisterUser or FromSECP already get a hashed
                    // password in GetInsertQuery and receive no token or activation email here.
                    if (!record.FromRegisterUser && !record.FromSECP)
                    {
                        // Any exception from token creation or email sending is replaced by a
                        // CustomException whose message says the user was created, and that
                        // exception leaves the transaction body.
                        try
                        {
                            this.CreateSecurityTokenOnUser(newToken, record.USERNAME, "User Creation", command);
                            this.SendActivationEmail(newToken, record.USERNAME, record.FIRST_NAME, record.EMAIL, command);
                        }
                        catch (Exception)
                        {
                            throw new CustomException("User Has been created successfully, But Unable to Send Activation Email");
                        }
                    }
                    this.AfterSave(record, command);
                }
            };
            transactionHandler.ExecuteTransaction(Body);
        }
        /// <summary>
        /// Removes a user and the rows tied to it, deleting the SM_USERS_T row last, after the
        /// other tables that reference the user. USER_COUNTRY_WISE is matched on the username,
        /// case-insensitively; the other tables are matched on the numeric USERID. Each delete is
        /// passed without a command, unlike the statements in Save's transaction body.
        /// </summary>
        public void DeleteUser(User record)
        {
            OracleParameter[] paramList1 = new OracleParameter[] { new OracleParameter("USERID", record.USERNAME) };
            string query1 = "delete from USER_COUNTRY_WISE where upper(USERID)= upper(:USERID)";
            DB.ExecuteDML(query1, paramList1);

            OracleParameter[] paramList2 = new OracleParameter[] { new OracleParameter("USERID", record.USERID) };
            string query2 = "delete from SM_APPLICATION_USER_MAPPING_T where USERID=:USERID";
            DB.ExecuteDML(query2, paramList2);

            OracleParameter[] paramList3 = new OracleParameter[] { new OracleParameter("USERID", record.USERID) };
            string query3 = "delete from USER_ATTENDANCE_T where USERID=:USERID";
            DB.ExecuteDML(query3, paramList3);

            OracleParameter[] paramList4 = new OracleParameter[] { new OracleParameter("USERID", record.USERID) };
            string query4 = "delete from SM_USER_ROLE_MAPPING_T where USERID=:USERID";
            DB.ExecuteDML(query4, paramList4);

            OracleParameter[] paramList5 = new OracleParameter[] { new OracleParameter("USERID", record.USERID) };
            string query5 = "delete from SM_EMAIL_TOKENS_T where USERID=:USERID";
            DB.ExecuteDML(query5, paramList5);

            OracleParameter[] paramList6 = new OracleParameter[] { new OracleParameter("USERID", record.USERID) };
            string query6 = "delete from PF_CLIENT_SETUP_T where USERID=:USERID";
            DB.ExecuteDML(query6, paramList6);

            OracleParameter[] paramList7 = new OracleParameter[] { new OracleParameter("USERID", record.USERID) };
            string query7 = "delete from SM_USERS_T where USERID=:USERID";
            DB.ExecuteDML(query7, paramList7);
        }
        /// <summary>
        /// Replaces the user's country rows. When Countries has entries, every USER_COUNTRY_WISE
        /// row for the username is deleted first, then one active row is inserted per entry, and a
        /// repeated country id is inserted once per occurrence. A null or empty Countries array
        /// changes nothing.
        /// </summary>
        public void SaveCountryMapping(User record, OracleCommand command)
        {
            if (record.Countries != null && record.Countries.Length > 0)
            {
                OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("USERID", record.USERNAME) };
                string query = "delete from USER_COUNTRY_WISE where upper(USERID)= upper(:USERID)";
                DB.ExecuteDML(query, paramList,command);
                foreach (string ctr in record.Countries)
                {
                    query = "insert into USER_COUNTRY_WISE (USERID,COUNTRY_ID,ACTIVE,CREATED_BY,CREATION_DATE) values ('" + EscapeSql(record.USERNAME) + "','" + EscapeSql(ctr) + "','1'" + ",'" + EscapeSql(GetLoginUser()) + "'," + DBSyntax.GetSysdateSyntax() + ")";
                    DB.ExecuteDML(query, command);
                }
            }
        }
        /// <summary>
        /// Emails an activation link made from USER_ACTIVATION_URL in the first application setup
        /// row plus the URL-encoded token. If GetOldToken finds an unused token from the last
        /// minute, no new token row is written; otherwise one is stored before the email goes out.
        /// A send failure is logged with the full exception text and rethrown as a CustomException
        /// with a generic message.
        /// </summary>
        public void SendActivationEmail(string SecurityToken, string UserName, string UserFullName, string Email, OracleCommand command = null)
        {
            bool FromForgetPass = GetOldToken(UserName, command) != null;
            if (!FromForgetPass) CreateSecurityTokenOnUser(UserName, SecurityToken, "User Activation",command);

            ApplicationSetupService objSvr=new ApplicationSetupService();
            DataTable dt=objSvr.GetData();

            // The token is URL-encoded so characters such as + or / survive as a query-string
            // value; for example a+b becomes a%2bb in the link.
            String activationUrl = dt.Rows[0]["USER_ACTIVATION_URL"].ToString();
            String linkTxt = "<a target=\"_blank\" href=\"" + activationUrl + "?token=" + HttpUtility.UrlEncode(SecurityToken) + "\">Click Here to Activate</a>";
            string Subject = "Solletix Portal - New User Activation";
            string MessageBody = "Hi " + UserFullName + ",<br /><br />Your Solletix Portal account has been created with UserID <span style='font-weight:bold'>" + UserName + "</span>.<br /><br />Please Click below Link to Activate Your Account:<br /><span style='font-weight:bold'>" + linkTxt + "</span>";

            try
            {
                DordaTia.Utils.ZealMessageUtility.SendEmail(Email, Subject, MessageBody, command);
            }
            catch (Exception ex)
            {
                string ErrMsg = "Unable to Send Email, Please Try Again Later..";
                LogHelper.WriteToLog(ErrMsg);
                LogHelper.WriteToLog(ex.ToString());
                throw new DordaTia.Utils.CustomException(ErrMsg);
            }
        }
        /// <summary>
        /// Generates an OTP and sends it through SendDirectEmail with the OTP email type. If the
        /// user already has an unused token created within the last minute, that token is sent
        /// instead of the new OTP. Repeated requests inside that minute therefore deliver the same
        /// code, which is the value VerifyOTP compares against.
        /// </summary>
        public void SendOTPOnEmail(string UserName, string UserFullName, string Email, OracleCommand command)
        {
            string newOTP = PasswordUtility.GetNewOTP();
            string oldToken = GetOldToken(UserName, command);
            bool FromForgetPass = oldToken != null;
            if (!FromForgetPass)
                CreateSecurityTokenOnUser(UserName, newOTP, "OTP on Application",command);
            else
                newOTP = oldToken;

            ApplicationSetupService objSvr = new ApplicationSetupService();
            DataTable dt = objSvr.GetData();

            String activationUrl = dt.Rows[0]["USER_ACTIVATION_URL"].ToString();
            String linkTxt = "<a target=\"_blank\" href=\"" + activationUrl + "?token=" + HttpUtility.UrlEncode(newOTP) + "\">Click Here to Activate</a>";
            string Subject = "Solletix Portal - Application OTP";
            string MessageBody = "Hi " + UserFullName + ",<br /><br />Your Application OTP with UserID <span style='font-weight:bold'>" + UserName + "</span> is <span style='font-weight:bold'>" + newOTP + "</span><br /><br />";
            DordaTia.Models.EmailMessageDataModel m = new DordaTia.Models.EmailMessageDataModel
            {
                TOEMAIL = Email,
                EMAIL_TYPE_ID = DordaTia.Utils.ZealEmailTypesEnum.OTP,
                SUBJECT = Subject,
                BODY = MessageBody
            };
            DordaTia.Utils.ZealMessageUtility.SendDirectEmail(m);
        }
        /// <summary>
        /// Updates only the self-editable profile columns (names, picture, email, phone) for
        /// record.USERID, which is bound as a parameter. Afterwards it drops the logged-in user's
        /// entry from CacheManager.UserInfo; that key comes from the login name, not from
        /// record.USERID.
        /// </summary>
        public void EditProfile(User record)
        {
            string sysDate = DBSyntax.GetSysdateSyntax();
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("USERID", record.USERID) };
            StringBuilder sbUpdate = new StringBuilder(" update SM_USERS_T set ");
            sbUpdate.Append("FIRST_NAME='" + EscapeSql(record.FIRST_NAME) + "'");
            sbUpdate.Append(", LAST_NAME='" + EscapeSql(record.LAST_NAME) + "'");
            sbUpdate.Append(", PICTURE='" + EscapeSql(record.PICTURE) + "'");
            sbUpdate.Append(", EMAIL='" + EscapeSql(record.EMAIL) + "'");
            sbUpdate.Append(", PHONE='" + EscapeSql(record.PHONE) + "'");
            sbUpdate.Append(", LAST_UPDATED_BY='" + EscapeSql(GetLoginUser()) + "'");
            sbUpdate.Append(", LAST_UPDATE_DATE=" + sysDate);
            sbUpdate.Append(" where USERID=:USERID ");
            DB.ExecuteDML(sbUpdate.ToString(), paramList);
            CacheManager.UserInfo.Remove(GetLoginUser().ToUpper()); // GetUserInfo(.., FromCache) reads the profile anew
        }
        /// <summary>
        /// Builds the INSERT for SM_USERS_T and, as a side effect, rewrites record.PASSWORD and
        /// record.ACTIVE according to how the user is created. With neither flag set, PASSWORD is
        /// not inserted and ACTIVE becomes "0". With FromRegisterUser, PASSWORD is hashed and
        /// ACTIVE keeps the caller's value. With FromSECP, PASSWORD is hashed and ACTIVE becomes
        /// "1".
        /// </summary>
        public string GetInsertQuery(User record)
        {
            string sysDate = DBSyntax.GetSysdateSyntax();
            string superVisor = "null";
            if (record.USER_SUPERVISOR != null && record.USER_SUPERVISOR != "")
            {
                superVisor = "'" + EscapeSql(record.USER_SUPERVISOR) + "'";
            }
            string hrBP = "null";
            if (record.USER_HRBP != null && record.USER_HRBP != "")
            {
                hrBP = "'" + EscapeSql(record.USER_HRBP) + "'";
            }
            string securityKey = "null";
            if (record.SECURITY_KEY != null && record.SECURITY_KEY != "")
            {
                securityKey = "'" + EscapeSql(record.SECURITY_KEY) + "'";
            }
            // The two conditions are complements of each other, so exactly one block runs: the
            // password is cleared when neither flag is set and hashed when either one is.
            if (!record.FromRegisterUser && !record.FromSECP)
            {
                record.PASSWORD = null;
                record.ACTIVE = "0";
            }
            if(record.FromSECP || record.FromRegisterUser)
            {
                record.PASSWORD = PasswordUtility.GetHashedPassword(record.PASSWORD);
                if (record.FromSECP) record.ACTIVE = "1";
            }

            StringBuilder sbInsert = new StringBuilder("insert into SM_USERS_T ");
            sbInsert.Append(" ( ");

            sbInsert.Append(" USERID ");
            sbInsert.Append(" ,USERNAME ");
            sbInsert.Append(" ,FIRST_NAME ");
            sbInsert.Append(" ,LAST_NAME ");
            sbInsert.Append(" ,PICTURE ");
            sbInsert.Append(" ,EMAIL ");
            sbInsert.Append(" ,PHONE ");
            sbInsert.Append(" ,USER_SUPERVISOR ");
            sbInsert.Append(" ,USER_HRBP ");
            sbInsert.Append(" ,ACTIVE ");
            sbInsert.Append(" ,USER_ROLE ");
            sbInsert.Append(" ,ALLOW_MENU ");
            sbInsert.Append(" ,CLIENT_ID ");
            // PASSWORD appears in the column list and in the value list under the same condition.
            // Both conditions must stay identical or the column count and the value count no
            // longer match.
            if(record.FromSECP || record.FromRegisterUser)
            sbInsert.Append(" ,PASSWORD ");
            sbInsert.Append(" ,COUNTRY_CODE ");
            sbInsert.Append(" ,CREATED_BY ");
            sbInsert.Append(" ,CREATION_DATE ");
            sbInsert.Append(" , SECURITY_KEY ");
            sbInsert.Append(" , TRIAL_EXTENDED_DAYS ");
            sbInsert.Append(" , ATTENDANCE_TAG ");
            sbInsert.Append(" , ENTITY_ID ");
            sbInsert.Append(" )");
            sbInsert.Append(" values ( ");
            sbInsert.Append(" '" + record.USERID + "' ");
            sbInsert.Append(" ,'" + EscapeSql(record.USERNAME) + "' ");
            sbInsert.Append(" ,'" + EscapeSql(record.FIRST_NAME) + "' ");
            sbInsert.Append(" ,'" + EscapeSql(record.LAST_NAME) + "' ");
            sbInsert.Append(" ,'" + EscapeSql(record.PICTURE) + "' ");
            sbInsert.Append(" ,'" + EscapeSql(record.EMAIL) + "' ");
            sbInsert.Append(" ,'" + EscapeSql(record.PHONE) + "' ");
            sbInsert.Append(" ," + superVisor + " ");
            sbInsert.Append(" ," + hrBP + " ");
            sbInsert.Append(" ,'" + EscapeSql(record.ACTIVE) + "' ");
            sbInsert.Append(" ,'" + EscapeSql(record.USER_ROLE) + "' ");
            sbInsert.Append(" ,'" + EscapeSql(record.MenuAllowed) + "' ");
            sbInsert.Append(" ,'" + record.ClientId.ToString() + "' ");
            if (record.FromSECP || record.FromRegisterUser)
                sbInsert.Append(" ,'" + EscapeSql(record.PASSWORD) + "' ");
            sbInsert.Append(" ,'" + EscapeSql(record.COUNTRY_CODE) + "' ");
            sbInsert.Append(" ,'" + EscapeSql(GetLoginUser()) + "' ");
            sbInsert.Append(" ," + sysDate + " ");
            // securityKey is the bare keyword null or a quoted, escaped literal, built the same
            // way as the supervisor and USER_HRBP values above.
            sbInsert.Append(" ," + securityKey);
            sbInsert.Append(" ,'" + EscapeSql(record.TRIAL_EXTENDED_DAYS) + "'");
            sbInsert.Append(" ,'" + EscapeSql(record.ATTENDANCE_TAG) + "'");
            sbInsert.Append(" ,'" + record.ENTITY_ID + "')");
            return sbInsert.ToString();
        }
        /// <summary>
        /// Requires non-empty USERNAME, EMAIL, FIRST_NAME and LAST_NAME, checked in that order so
        /// the first missing field decides the message. Nothing is read from or written to the
        /// database.
        /// </summary>
        public void ValidateForInsert(User record)
        {
            if (record.USERNAME == null || record.USERNAME == "" || record.USERNAME.Length == 0) throw new CustomException(Labels.NewSecurity.UserSetup.username_not_found);
            if (record.EMAIL == null || record.EMAIL == "" || record.EMAIL.Length == 0) throw new CustomException("Please Enter Email");
            if (record.FIRST_NAME == null || record.FIRST_NAME == "" || record.FIRST_NAME.Length == 0) throw new CustomException("Please Enter First Name");
            if (record.LAST_NAME == null || record.LAST_NAME == "" || record.LAST_NAME.Length == 0) throw new CustomException("Please Enter Last Name"); ;
        }

        /// <summary>
        /// Wraps the credentials in a User whose USERID is 0, so ValidateUser looks the account up
        /// by username.
        /// </summary>
        public User Login(string UserId, string password)
        {
            User u = new User();
            u.USERNAME = UserId;
            u.PASSWORD = password;
            return ValidateUser(u);
        }
        /// <summary>
        /// Adds one to LOGIN_ATTEMPTS, counting a null value as 0, matching the username
        /// case-insensitively. It then runs the lockout check, which can deactivate the account and
        /// throw.
        /// </summary>
        public void UpdateUserLoginAttempt(string UserName)
        {
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("USERNAME", UserName) };
            StringBuilder sbUpdate = new StringBuilder("update SM_USERS_T set LOGIN_ATTEMPTS=");
            sbUpdate.Append(DBSyntax.IsNull("LOGIN_ATTEMPTS", "0"));
            sbUpdate.Append("+1 where upper(USERNAME) = upper(:USERNAME)");
            DB.ExecuteDML(sbUpdate.ToString(), paramList);
            CheckForInvalidLoginMaxAttempts(UserName);
        }
        /// <summary>
        /// Resets the failed-attempt counter to 0 for the username, compared case-insensitively.
        /// </summary>
        public void ClearUserLoginAttempt(string UserName)
        {
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("USERNAME", UserName) };
            string query = "update SM_USERS_T set LOGIN_ATTEMPTS=0 where upper(USERNAME) = upper(:USERNAME)";
            DB.ExecuteDML(query, paramList);
        }
        /// <summary>
        /// Stamps LAST_LOGIN with the database sysdate expression for the username.
        /// </summary>
        public void UpdateLastLogin(string UserName)
        {
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("USERNAME", UserName) };
            string query = "update SM_USERS_T set LAST_LOGIN=" + DBSyntax.GetSysdateSyntax() + " where upper(USERNAME) = upper(:USERNAME)";
            DB.ExecuteDML(query, paramList);
        }
        /// <summary>
        /// The status is written as text, so 1 becomes '1', the value ValidateUser, ForgetPassword
        /// and the OTP methods compare ACTIVE against.
        /// </summary>
        public void ChangeUserStatus(string UserName, int Status)
        {
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("USERNAME", UserName) };
            string query = "update SM_USERS_T set ACTIVE='" + Status.ToString() + "' where upper(USERNAME) = upper(:USERNAME)";
            DB.ExecuteDML(query, paramList);
        }
        /// <summary>
        /// Sets LOCK_TAG to Y with the lock date. ValidateUser reads this tag only to choose the
        /// message for an inactive account; login is blocked by ACTIVE, not by the tag.
        /// </summary>
        public void LockUserProfile(string UserName)
        {
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("USERNAME", UserName) };
            string query = "update SM_USERS_T set LOCK_TAG='Y', LAST_LOCK_DATE=sysdate where upper(USERNAME) = upper(:USERNAME)";
            DB.ExecuteDML(query, paramList);
        }
        /// <summary>
        /// Clears LOCK_TAG through the caller's command, so it joins the caller's transaction when
        /// Save passes one.
        /// </summary>
        public void UnLockUserProfile(string UserName,OracleCommand command)
        {
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("USERNAME", UserName) };
            string query = "update SM_USERS_T set LOCK_TAG=null where upper(USERNAME) = upper(:USERNAME)";
            DB.ExecuteDML(query, paramList,command);
        }
        /// <summary>
        /// Same as the four-argument overload with a null command.
        /// </summary>
        public void CreateNewtoken(string SecurityToken, int UserId, string TokenReason)
        {
            CreateNewtoken(SecurityToken, UserId, TokenReason, null);
        }
        /// <summary>
        /// Inserts an unused token row (TOKEN_USED N) whose id is max(TOKEN_ID)+1, or 1 for an
        /// empty table; the id is read and the row inserted through the same command. CREATION_DATE
        /// is the application's DateTime.Now, and GetOldToken also measures its one-minute window
        /// against DateTime.Now.
        /// </summary>
        public void CreateNewtoken(string SecurityToken, int UserId, string TokenReason, OracleCommand command)
        {
            LogHelper.WriteToLog("************* New Token Generation On User " + UserId.ToString() + " *************");

            string selectQry = "select " + DBSyntax.IsNull("max(TOKEN_ID)", "0") + "+1 from SM_EMAIL_TOKENS_T ";
            DataTable dt = DB.ExecuteQuery(selectQry, command);
            int newId = Convert.ToInt32(dt.Rows[0][0].ToString());
            List<OracleParameter> paramList = new List<OracleParameter>();
            paramList.Add(new OracleParameter("TOKEN_ID", newId));
            paramList.Add(new OracleParameter("TOKEN", SecurityToken));
            paramList.Add(new OracleParameter("USERID", UserId));
            paramList.Add(new OracleParameter("TOKEN_REASON", TokenReason));
            paramList.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
            paramList.Add(new OracleParameter("TOKEN_USED", "N"));
            DB.InsertRecord("SM_EMAIL_TOKENS_T", paramList.ToArray(),command);
            LogHelper.WriteToLog("************* New Token Generation Successfull On User " + UserId.ToString() + " *************");
        }
        /// <summary>
        /// Resolves the username to its USERID and stores the token under it. A null or empty token
        /// throws, while an unknown username only writes a log line and stores nothing.
        /// </summary>
        public void CreateSecurityTokenOnUser(string UserName, string SecurityToken, string TokenReason, OracleCommand command)
        {
            if (SecurityToken == null || SecurityToken.Length == 0) throw new CustomException("Error in Generating New Token");
            LogHelper.WriteToLog("************* New Token Generation On User " + UserName + " *************");
            DataTable dtUser = GetUserInfo(UserName, command);
            if (dtUser.Rows.Count > 0)
            {
                int userId = Convert.ToInt32(dtUser.Rows[0]["USERID"].ToString());
                this.CreateNewtoken(SecurityToken, userId, TokenReason, command);
                LogHelper.WriteToLog("************* New Token Generation On User " + UserName + " *************");
            }
            else
                LogHelper.WriteToLog("************* New Token Generation Un-Successfull On User " + UserName + " *************");
        }
        /// <summary>
        /// Reads MAX_LOGIN_ATTEMPTS from application setup, where null or 0 turns the check off.
        /// When the stored count exceeds the maximum, the account is set inactive, LOCK_TAG is set,
        /// a failed-login history row is written and a CustomException is thrown. For example, with
        /// a maximum of 3 the fourth failure raises the count to 4 and triggers the lock.
        /// </summary>
        public void CheckForInvalidLoginMaxAttempts(string UserName)
        {
            ApplicationSetupService objSvr = new ApplicationSetupService();
            DataTable dt = objSvr.GetData();
            int maxAttempts = 0;
            if (dt.Rows[0]["MAX_LOGIN_ATTEMPTS"] != DBNull.Value) maxAttempts = Convert.ToInt32(dt.Rows[0]["MAX_LOGIN_ATTEMPTS"].ToString());
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("USERNAME", UserName) };

            string query = "select LOGIN_ATTEMPTS from SM_USERS_T where upper(USERNAME) = upper(:USERNAME)";
            DataTable dtUser = DB.ExecuteQuery(query, paramList);
            if (dtUser.Rows.Count > 0 && maxAttempts > 0)
            {
                int loginAttempts = 0;
                if (dtUser.Rows[0]["LOGIN_ATTEMPTS"] != DBNull.Value) loginAttempts = Convert.ToInt32(dtUser.Rows[0]["LOGIN_ATTEMPTS"].ToString());
                if (loginAttempts > maxAttempts)
                {
                    ChangeUserStatus(UserName, 0);
                    LockUserProfile(UserName);
                    InsertUserLoginHistory(UserName, null, "E", "Max Login Attempts Exceeded, User Profile is De-Activated and Locked.",null);
                    throw new CustomException("Max Login Attempts Exceeded, User Profile is De-Activated and Locked.");
                }
            }
        }
        /// <summary>
        /// Returns a token to the unused state by nulling TOKEN_USED, which GetOldToken,
        /// ValidateToken and DeleteUnUsedTokens read as N through their IsNull check.
        /// </summary>
        public void RestoreToken(string SecurityToken)
        {
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("TOKEN", SecurityToken) };
            string query = "update SM_EMAIL_TOKENS_T set TOKEN_USED=null,LAST_UPDATE_DATE=null where TOKEN=:TOKEN";
            DB.ExecuteDML(query, paramList);
        }

        /// <summary>
        /// Activates an account from an emailed token. The username and new password must be
        /// present, and the token must be unused and belong to the same USERID as the username. The
        /// password is then changed without the old-password check, ACTIVE becomes 1, the token is
        /// marked used and the user's other unused tokens are deleted. A token that is unknown,
        /// already used or belongs to another user fails as not valid; an unknown username fails as
        /// invalid credentials.
        /// </summary>
        public void ActivateUser(User record, string SecurityToken)
        {
            if (record.USERNAME == null || record.USERNAME == "" || record.USERNAME.Length == 0) throw new CustomException(Labels.NewSecurity.UserSetup.username_not_found);
            if (record.PASSWORD == null || record.PASSWORD == "" || record.PASSWORD.Length == 0) throw new CustomException(Labels.NewSecurity.UserSetup.pwd_not_found);


            LogHelper.WriteToLog(" ***************** Activating User .. " + record.USERNAME + " *****************");
            //check for valid token
            User u = ValidateToken(SecurityToken);



            DataTable dt = GetUserInfo(record.USERNAME);
            if (dt.Rows.Count > 0)
            {
                int requestUserId = Convert.ToInt32(dt.Rows[0]["USERID"].ToString());
                LogHelper.WriteDebug("SecurityToken User: " + (u == null ? "" : u.USERID.ToString()) + ", Request User: " + requestUserId.ToString());
                if (u != null && u.USERID == requestUserId)
                {
                    ChangePassword(record, true);
                    ChangeUserStatus(record.USERNAME, 1);
                    LogHelper.WriteToLog(" ***************** Activation Successfull for User .. " + record.USERNAME + " *****************");
                    UpdateTokenUsed(SecurityToken);
                    DeleteUnUsedTokens(record.USERNAME);
                    LogHelper.WriteToLog(" ***************** Password Change Successfull for User .. " + record.USERNAME + " *****************");
                }
                else
                {
                    string ErrMsg = "Not a Valid Security Token Provided";
                    LogHelper.WriteToLog(" ***************** Activating Un-Successfull for User .. " + record.USERNAME + ", Message: " + ErrMsg + " *****************");
                    LogHelper.WriteToLog(ErrMsg);
                    throw new CustomException(ErrMsg);
                }
            }
            else
                throw new CustomException(Labels.NewSecurity.UserSetup.invalid_credentials);
        }

        /// <summary>
        /// Authenticates by username, or by USERID when that is non-zero, in which case no username
        /// is required. The row must have ACTIVE "1" and a password that verifies against the
        /// stored hash. Success builds a User, removes unused tokens, updates expiry flags,
        /// enforces the agent mapping and writes an "S" history row. Each failure writes an "E"
        /// history row before throwing, and the message distinguishes locked, inactive and bad
        /// credentials. Failed attempts are not counted here.
        /// </summary>
        public User ValidateUser(User record)
        {
            if (record.USERID == 0)
            {
                if (record.USERNAME == null || record.USERNAME == "" || record.USERNAME.Length == 0) throw new CustomException("Please Enter User Id");
            }
            if (record.PASSWORD == null || record.PASSWORD == "" || record.PASSWORD.Length == 0) throw new CustomException(Labels.NewSecurity.UserSetup.pwd_not_found);
            User u = null;

            // The username lookup always runs; a non-zero USERID then replaces its result with the
            // lookup by id.
            DataTable dt = GetUserInfo(record.USERNAME);
            if (record.USERID != 0) dt = GetUserInfo(record.USERID);
            
            string username = record.USERNAME;
            string password = record.PASSWORD;
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                if (dr["ACTIVE"].ToString() == "1")
                {
                    bool passFound = PasswordUtility.ValidatePassword(record.PASSWORD, dr["PASSWORD"].ToString());
                    if (passFound)
                    {
                        u = new User();
                        u.USERID = Convert.ToInt32(dr["USERID"].ToString());
                        u.USERNAME = dr["USERNAME"].ToString();
                        u.PASSWORD = record.PASSWORD;
                        u.FIRST_NAME = dr["FIRST_NAME"].ToString();
                        u.LAST_NAME = dr["LAST_NAME"].ToString();
                        u.FullName = u.FIRST_NAME + " " + u.LAST_NAME;
                        u.PICTURE = dr["PICTURE"].ToString();
                        u.EMAIL = dr["EMAIL"].ToString();
                        u.PHONE = dr["PHONE"].ToString();
                        u.MenuAllowed = dr["ALLOW_MENU"].ToString();
                        u.UserRole = dr["USER_ROLE"].ToString();
                        u.ATTENDANCE_TAG = dr["ATTENDANCE_TAG"].ToString();
                        u.DEBUG_MODE = dr["DEBUG_MODE"].ToString();
                        // When ENTITY_ID or CLIENT_ID is null or not numeric, Convert.ToInt32
                        // throws and the empty catch leaves ENTITY_ID at 0 and ClientId at the
                        // User default.
                        u.ENTITY_ID = 0;
                        try
                        {
                            u.ENTITY_ID = Convert.ToInt32(dr["ENTITY_ID"].ToString());
                        }
                        catch (Exception)
                        {
                        }
                        
                        try
                        {
                            u.ClientId = Convert.ToInt32(dr["CLIENT_ID"].ToString());
                        }
                        catch (Exception)
                        { }
                        DeleteUnUsedTokens(username);
                        // These checks run after the User is built and can still throw, in which
                        // case no success history row is written and the unused tokens are already
                        // gone.
                        this.CheckForPasswordExpiry(u);
                        this.CheckForAgentId(u);

                        this.InsertUserLoginHistory(username, null, "S", "success", null);
                        
                    }
                    else
                    {
                        InsertUserLoginHistory(username, null, "E", Labels.NewSecurity.UserSetup.invalid_credentials,null);
                        throw new CustomException(Labels.NewSecurity.UserSetup.invalid_credentials);
                    }
                }
                else
                {
                    // For an inactive row LOCK_TAG only selects the message; both branches throw.
                    if(dr["LOCK_TAG"].ToString()=="Y")
                    {
                        InsertUserLoginHistory(username, null, "E", "User Profile is Locked", null);
                        throw new CustomException("User Profile is Locked");
                    }
                    else
                    {
                        InsertUserLoginHistory(username, null, "E", "User Profile is Inactive", null);
                        throw new CustomException("User Profile is Inactive");
                    }
                }
            }
            else
            {
                InsertUserLoginHistory(username, null, "E", Labels.NewSecurity.UserSetup.invalid_credentials,null);
                throw new CustomException(Labels.NewSecurity.UserSetup.invalid_credentials);
            }
            return u;
        }

        /// <summary>
        /// Case-insensitive username lookup through the caller's command. Any existing row, active
        /// or not, blocks creation.
        /// </summary>
        public void CheckForAlreadyExists(User record, OracleCommand command)
        {
            if (record.USERNAME == null || record.USERNAME == "" || record.USERNAME.Length == 0) throw new CustomException(Labels.NewSecurity.UserSetup.username_not_found);
            String selectQry = "select * from SM_USERS_T where upper(USERNAME)=upper('" + EscapeSql(record.USERNAME) + "')";
            DataTable dt = DB.ExecuteQuery(selectQry,command);
            if (dt.Rows.Count > 0 )
            {
                throw new CustomException("User Already Exists with given Username: " + record.USERNAME);
            }
        }
        /// <summary>
        /// Self-service change that requires the old password.
        /// </summary>
        public void ChangePassword(User record)
        {
            ChangePassword(record, false);
        }
        /// <summary>
        /// With FromActivate false, the logged-in user must be the user named in record
        /// (case-insensitive) and PASSWORD_OLD must verify against the stored hash. With true, both
        /// checks are skipped; ActivateUser verifies the token before calling. The update clears
        /// the forced-change and warning flags, sets PASS_CHANGE_DAYS_LEFT to 0, stamps
        /// PASSWORD_LAST_CHANGE_DATE and records the hash in password history.
        /// </summary>
        public void ChangePassword(User record, bool FromActivate)
        {
            String selectQry = " select * from SM_USERS_T where upper(USERNAME) = upper('" + EscapeSql(record.USERNAME) + "')";
            DataTable dt = DB.ExecuteQuery(selectQry);
            if (!FromActivate)
            {
                if (dt.Rows.Count == 0 || Utils.UserGlobals.GetLoggedUserName().ToLower() != record.USERNAME.ToLower()) throw new CustomException("User Not Found");
                if (dt.Rows.Count > 0)
                {
                    bool passFound = PasswordUtility.ValidatePassword(record.PASSWORD_OLD, dt.Rows[0]["PASSWORD"].ToString());
                    if (!passFound)
                    {
                        throw new CustomException("Old Password is Incorrect");
                    }
                }
            }
            // The policy has to run before hashing because it inspects the length and character
            // classes of the plain-text password.
            ValidatePasswordPolicy(record);
            record.PASSWORD = PasswordUtility.GetHashedPassword(record.PASSWORD);
            String sysDate = DBSyntax.GetSysdateSyntax();
            selectQry = " update SM_USERS_T set ";
            selectQry = selectQry + "PASSWORD='" + EscapeSql(record.PASSWORD) + "'";
            selectQry += ", FORCE_PASSWORD_CHANGE=null";
            selectQry += ", FORCE_PASSWORD_CHANGE_REASON=null";
            selectQry += ", PASS_CHANGE_WARNING=null";
            selectQry += ", PASS_CHANGE_DAYS_LEFT='0'";
            selectQry = selectQry + ", LAST_UPDATED_BY='" + record.USERID.ToString() + "'";
            selectQry = selectQry + ", LAST_UPDATE_DATE=" + sysDate;
            selectQry = selectQry + ", PASSWORD_LAST_CHANGE_DATE=" + sysDate;
            selectQry = selectQry + " where upper(USERNAME) = upper('" + EscapeSql(record.USERNAME) + "') ";
            DB.ExecuteDML(selectQry);

            this.InsertPasswordChangeHistory(record.USERNAME, record.PASSWORD, null);
        }
        /// <summary>
        /// Admin reset. When only USERID is given, the username is looked up first. The new
        /// password is checked against the policy and hashed, FORCE_PASSWORD_CHANGE becomes Y with
        /// a reset reason and ACTIVE becomes 1, while LOCK_TAG and LOGIN_ATTEMPTS keep their
        /// values. A username with no row throws "User Not Found".
        /// </summary>
        public void ResetPassword(User record)
        {
            if (record.USERNAME == null && record.USERID != 0)
            {
                String selectQry1 = " select * from SM_USERS_T where USERID='" + record.USERID.ToString() + "'";
                DataTable dt1 = DB.ExecuteQuery(selectQry1);
                if (dt1.Rows.Count > 0)
                {
                    record.USERNAME = dt1.Rows[0]["USERNAME"].ToString();
                }
            }
            if (record.USERNAME == null || record.USERNAME == "" || record.USERNAME.Length == 0) throw new CustomException("Please Enter Username ");
            String selectQry = " select * from SM_USERS_T where upper(USERNAME) = upper('" + EscapeSql(record.USERNAME) + "')";
            DataTable dt = DB.ExecuteQuery(selectQry);
            if (dt.Rows.Count > 0)
            {
                this.ValidatePasswordPolicy(record);
                record.PASSWORD = PasswordUtility.GetHashedPassword(record.PASSWORD);
                String sysDate = DBSyntax.GetSysdateSyntax();
                selectQry = " update SM_USERS_T set ";
                selectQry = selectQry + "PASSWORD='" + EscapeSql(record.PASSWORD) + "'";
                selectQry += ", FORCE_PASSWORD_CHANGE='Y'";
                selectQry += ", FORCE_PASSWORD_CHANGE_Reason='Your Password was Reset by Admin'";
                selectQry += ", ACTIVE='1'";
                selectQry = selectQry + ", LAST_UPDATED_BY='" + record.USERID.ToString() + "'";
                selectQry = selectQry + ", LAST_UPDATE_DATE=" + sysDate;
                selectQry = selectQry + " where upper(USERNAME) = upper('" + EscapeSql(record.USERNAME) + "') ";
                DB.ExecuteDML(selectQry);

                this.InsertPasswordChangeHistory(record.USERNAME, record.PASSWORD, null);
            }
            else
            {
                throw new CustomException("User Not Found");
            }

        }
        /// <summary>
        /// Applies only when the role is "agent" and the first row from GetOrgMapping has ORG_ID 5.
        /// Such a user must have an AM_AGENT_T row whose username matches case-insensitively, or
        /// login fails. GetOrgMapping has no ORDER BY, so "first" is whichever row the query
        /// returns first.
        /// </summary>
        public void CheckForAgentId(User record)
        {
            DataTable dtMapping = GetOrgMapping(record.USERNAME);
            if (record.UserRole == "agent" && dtMapping.Rows.Count > 0 && dtMapping.Rows[0][0].ToString() == "5")
            {
                string selectQry = "select 'y' from AM_AGENT_T where lower(USERNAME)='" + EscapeSql(record.USERNAME.ToLower()) + "'";
                DataTable dt = DB.ExecuteQuery(selectQry);
                if (dt.Rows.Count == 0) throw new CustomException("Agent Id not found on your user.");
            }
        }
        /// <summary>
        /// Updates the expiry flags from the days elapsed since PASSWORD_LAST_CHANGE_DATE; a null
        /// date reads as 'N' and skips every rule. Past PASSWORD_EXPIRY_DAYS the user is forced to
        /// change the password. Within PASS_EXPIRY_DAYS_WARNING days of expiry a one-time warning
        /// is stored with the days left. A setup value of 0, or one that fails to parse, turns the
        /// matching rule off.
        /// </summary>
        public void CheckForPasswordExpiry(User record)
        {
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("USERID", record.USERNAME) };
            String query = " select ";
            query += DBSyntax.IsNull(DBSyntax.GetDateAsString("PASSWORD_LAST_CHANGE_DATE", "mm/dd/yyyy"), "'N'");
            query = query + "," + DBSyntax.IsNull("PASS_CHANGE_WARNING", "'N'") + " from SM_USERS_T where upper(USERNAME) = upper(:USERID)";
            DataTable dt = DB.ExecuteQuery(query, paramList);

            string lastPassChangeDate = dt.Rows[0][0].ToString();
            string warningIssued = dt.Rows[0][1].ToString();
            if (dt.Rows.Count > 0)
            {
                if (lastPassChangeDate != "N")
                {
                    // The date comes back as mm/dd/yyyy text, so lastChange is midnight of that
                    // day and noOfDays includes the hours already elapsed today; a change on the
                    // 1st checked at 18:00 on the 11th gives 10.75 days.
                    DateTime lastChange = DateTime.ParseExact(lastPassChangeDate, "MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    DateTime currDate = DateTime.Now;
                    double noOfDays = (currDate - lastChange).TotalDays;
                    ApplicationSetupService objSvr = new ApplicationSetupService();
                    DataTable dtAppSet = objSvr.GetData();
                    int passExpiryDays = 0;
                    int passExpiryWarningDays = 0;
                    try
                    {
                        passExpiryDays = Convert.ToInt32(dtAppSet.Rows[0]["PASSWORD_EXPIRY_DAYS"].ToString());
                        passExpiryWarningDays = Convert.ToInt32(dtAppSet.Rows[0]["PASS_EXPIRY_DAYS_WARNING"].ToString());
                    }
                    catch (Exception)
                    {
                    }
                    // Days left is passExpiryDays minus noOfDays, rounded to the nearest integer,
                    // plus one. With expiry 90, warning 10 and 81.75 days elapsed, 8.25 rounds to
                    // 8 and adding 1 gives 9. That is within 10, so the warning branch stores 9.
                    var passExpiryDaysLeft = Convert.ToInt32(passExpiryDays - noOfDays)+1;
                    // Expiry takes precedence over the warning, and forcing a change also resets
                    // PASS_CHANGE_WARNING to N.
                    if (passExpiryDays > 0 && noOfDays > passExpiryDays)
                    {
                        
                        string sysDate = DBSyntax.GetSysdateSyntax();
                        paramList = new OracleParameter[] { new OracleParameter("USERNAME", record.USERNAME) };
                        query = " update SM_USERS_T set ";
                        query += " FORCE_PASSWORD_CHANGE='Y'";
                        query += ", FORCE_PASSWORD_CHANGE_Reason='Your Password Is Expired'";
                        query += ", PASS_CHANGE_WARNING='N'";
                        query += ", PASS_CHANGE_DAYS_LEFT='0'";
                        query = query + ", LAST_UPDATED_BY='" + record.USERID.ToString() + "'";
                        query = query + ", LAST_UPDATE_DATE=" + sysDate;
                        query += " where upper(USERNAME) = upper(:USERNAME) ";
                        DB.ExecuteDML(query, paramList);
                    }
                    else if (warningIssued != "Y" && passExpiryDays > 0 && passExpiryWarningDays > 0 && passExpiryDaysLeft<=passExpiryWarningDays)
                    {
                        
                        // A stored warning flag of Y keeps this branch from running on later
                        // logins, so PASS_CHANGE_DAYS_LEFT keeps the value from the first warning
                        // until ChangePassword or expiry resets it.
                        string sysDate = DBSyntax.GetSysdateSyntax();
                        paramList = new OracleParameter[] { new OracleParameter("USERNAME", record.USERNAME) };
                        query = " update SM_USERS_T set ";
                        query += " PASS_CHANGE_WARNING='Y'";
                        query = query + ", PASS_CHANGE_DAYS_LEFT='" + passExpiryDaysLeft.ToString() + "'";
                        query = query + ", LAST_UPDATED_BY='" + record.USERID.ToString() + "'";
                        query = query + ", LAST_UPDATE_DATE=" + sysDate;
                        query += " where upper(USERNAME) = upper(:USERNAME) ";
                        DB.ExecuteDML(query, paramList);
                    }
                }
            }
            else
                throw new CustomException(Labels.NewSecurity.UserSetup.invalid_credentials);
        }
        /// <summary>
        /// Emails a password reset link when the email and the username both match one row
        /// case-insensitively and that row is active. An unused token created in the last minute is
        /// reused instead of creating another, so quick repeat requests send the same link. The
        /// link is built from PASSWORD_RESET_URL in application setup; send failures are logged as
        /// errors and rethrown with a generic message.
        /// </summary>
        public void ForgetPassword(User record)
        {
            if (record.EMAIL == null || record.EMAIL == "" || record.EMAIL.Length == 0) throw new CustomException("Please Enter Email");
            if (record.USERNAME == null || record.USERNAME == "" || record.USERNAME.Length == 0) throw new CustomException(Labels.NewSecurity.UserSetup.username_not_found);

            OracleParameter[] paramList = new OracleParameter[] {
                    new OracleParameter("EMAIL", record.EMAIL) ,
                    new OracleParameter("USERNAME", record.USERNAME)
                };
            String query = " select * from SM_USERS_T ";
            query += " where upper(email) = upper(:EMAIL) and upper(USERNAME) = upper(:USERNAME) ";

            DataTable dt = DB.ExecuteQuery(query, paramList);

            if (dt.Rows.Count > 0)
            {
                string userName = dt.Rows[0]["USERNAME"].ToString();
                string emailTo = dt.Rows[0]["EMAIL"].ToString();
                string userFullName = dt.Rows[0]["FIRST_NAME"].ToString();
                bool isActive = dt.Rows[0]["ACTIVE"].ToString() == "1";

                if (!isActive)
                {
                    throw new CustomException("User Profile is Inactive.");
                }

                string SecurityToken = GetOldToken(userName, null);
                if (SecurityToken == null)
                {
                    SecurityToken = PasswordUtility.GetNewToken(userName);
                    CreateSecurityTokenOnUser(userName, SecurityToken, "Forget Password",null);
                }

                ApplicationSetupService objSvr = new ApplicationSetupService();
                DataTable dt1 = objSvr.GetData();

                String resetUrl = dt1.Rows[0]["PASSWORD_RESET_URL"].ToString();
                String linkTxt = "<a href=\"" + resetUrl + "?token=" + HttpUtility.UrlEncode(SecurityToken) + "\">Click Here</a>";
                string Subject = "Solletix Portal - Password Reset Request";
                string MessageBody = "Hi " + userFullName + ",<br /><br />You recently requested to Reset your Password for your Solletix Portal Account UserId <span style='font-weight:bold'>" + userName + "</span>.<br /><br />Please Click below Link to Reset Your Password:<br /><span style='font-weight:bold'>" + linkTxt + "</span>";

                try
                {
                    DordaTia.Utils.ZealMessageUtility.SendEmail(emailTo, Subject, MessageBody);
                }
                catch (Exception ex)
                {
                    string ErrMsg = "Unable to Send Email, Please Try Again Later..";
                    LogHelper.WriteError(ErrMsg);
                    LogHelper.WriteError(ex.ToString());
                    throw new DordaTia.Utils.CustomException(ErrMsg);
                }
            }
            else
            {
                throw new CustomException("No User Account found on given Email Address");
            }
        }
        /// <summary>
        /// Looks the user up by username and sends an OTP to the stored email, with both steps
        /// going through one transaction's command. An inactive account or an empty email address
        /// throws before anything is sent.
        /// </summary>
        public void SendOTP(User record)
        {
            if (record.USERNAME == null || record.USERNAME == "" || record.USERNAME.Length == 0) throw new CustomException(Labels.NewSecurity.UserSetup.username_not_found);
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody Body = delegate (OracleCommand command)
            {
                OracleParameter[] paramList = new OracleParameter[] {
                    new OracleParameter("USERNAME", record.USERNAME)
                    };
                String query = " select * from SM_USERS_T where upper(USERNAME) = upper(:USERNAME) ";
                DataTable dt = DB.ExecuteQuery(query, paramList, command);

                if (dt.Rows.Count > 0)
                {
                    string userName = dt.Rows[0]["USERNAME"].ToString();
                    string emailTo = dt.Rows[0]["EMAIL"].ToString();
                    string userFullName = dt.Rows[0]["FIRST_NAME"].ToString();
                    bool isActive = dt.Rows[0]["ACTIVE"].ToString() == "1";

                    if (!isActive)
                        throw new CustomException("User Profile is Inactive.");
                    if (string.IsNullOrEmpty(emailTo))
                        throw new CustomException("Email Address Not found For Sending OTP");

                    this.SendOTPOnEmail(userName, userFullName, emailTo,command);

                }
                else
                {
                    throw new CustomException("No User Account found on given Email Address");
                }
            };
            transactionHandler.ExecuteTransaction(Body);
        }
        /// <summary>
        /// Compares record.OTP with the user's unused token and marks that token used when they
        /// match. GetOldToken returns a token only within one minute of its creation, so a correct
        /// code entered later fails as "Not a Valid OTP". Only the first unused token row is
        /// compared.
        /// </summary>
        public void VerifyOTP(User record)
        {
            if (record.USERNAME == null || record.USERNAME == "" || record.USERNAME.Length == 0) throw new CustomException(Labels.NewSecurity.UserSetup.username_not_found);
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody Body = delegate (OracleCommand command)
            {
                OracleParameter[] paramList = new OracleParameter[] {
                    new OracleParameter("USERNAME", record.USERNAME)
                    };
                String query = " select * from SM_USERS_T where upper(USERNAME) = upper(:USERNAME) ";
                DataTable dt = DB.ExecuteQuery(query, paramList, command);

                if (dt.Rows.Count > 0)
                {
                    string userName = dt.Rows[0]["USERNAME"].ToString();
                    string emailTo = dt.Rows[0]["EMAIL"].ToString();
                    string userFullName = dt.Rows[0]["FIRST_NAME"].ToString();
                    string oldToken = this.GetOldToken(userName,command);
                    bool isActive = dt.Rows[0]["ACTIVE"].ToString() == "1";

                    if (!isActive)
                        throw new CustomException("User Profile is Inactive.");
                    if (oldToken == record.OTP)
                        this.UpdateTokenUsed(oldToken,command);
                    else
                        throw new CustomException("Not a Valid OTP");
                }
                else
                {
                    throw new CustomException("No User Account found on given Email Address");
                }
            };
            transactionHandler.ExecuteTransaction(Body);
        }
        /// <summary>
        /// Same as the two-argument overload with a null command.
        /// </summary>
        public void SaveRoleMapping(User record)
        {
            SaveRoleMapping(record, null);
        }
        /// <summary>
        /// Replaces all role mappings. When Roles has entries, every SM_USER_ROLE_MAPPING_T row for
        /// the user is deleted and one row per entry is inserted with ROLE_START_DATE set to today
        /// and no ROLE_END_DATE. Each entry's USERID is overwritten with record.USERID first, so
        /// ids already set on the entries are ignored.
        /// </summary>
        public void SaveRoleMapping(User record, OracleCommand command)
        {
            if (record.Roles != null && record.Roles.Length > 0)
            {
                foreach (UserRoleMapping r in record.Roles)
                {
                    r.USERID = record.USERID;
                }
                OracleParameter[] paramList = new OracleParameter[] { 
                    new OracleParameter("USERID", record.USERID) };
                string deleteQry = "delete from SM_USER_ROLE_MAPPING_T where USERID= :USERID ";
                DB.ExecuteDML(deleteQry, paramList, command);
                //delete done
                string currentDate = DBSyntax.GetStringAsDate(DateTime.Now.ToString(DordaTia.PelnoLor.GetGlobalInputDateFormat()), DordaTia.PelnoLor.GetGlobalInputDateFormat().ToLower());
                // currentDate is now formatted in the global input date format and converted back
                // through DBSyntax, so it holds only the parts that format contains. The menu
                // queries require ROLE_START_DATE on or before sysdate, which a start date of
                // today meets.
                foreach (UserRoleMapping ur in record.Roles)
                {
                    deleteQry = "insert into SM_USER_ROLE_MAPPING_T (";
                    deleteQry += "APPLICATION_ID";
                    deleteQry += ",USERID";
                    deleteQry += ",ROLE_ID";
                    deleteQry += ",ROLE_START_DATE";
                    deleteQry += ") ";
                    deleteQry += " values (";
                    deleteQry = deleteQry + "'" + ur.APPLICATION_ID.ToString() + "'";
                    deleteQry = deleteQry + ",'" + ur.USERID.ToString() + "'";
                    deleteQry = deleteQry + ",'" + ur.ROLE_ID.ToString() + "'";
                    deleteQry = deleteQry + "," + currentDate;
                    deleteQry += ") ";
                    DB.ExecuteDML(deleteQry, command);
                }
            }
        }
        /// <summary>
        /// Same as the two-argument overload with a null command.
        /// </summary>
        public void SaveApplicationMapping(User record)
        {
            SaveApplicationMapping(record, null);
        }
        /// <summary>
        /// When Applications has entries, stamps record.USERID on each, deletes every
        /// SM_APPLICATION_USER_MAPPING_T row for that USERID and passes the array to
        /// ApplicationUserMappingService.SaveMapping with the same command. A null or empty array
        /// leaves the mappings untouched.
        /// </summary>
        public void SaveApplicationMapping(User record, OracleCommand command)
        {
            if (record.Applications != null && record.Applications.Length > 0)
            {
                foreach (ApplicationUserMapping a in record.Applications)
                {
                    a.USERID = record.USERID;
                }

                OracleParameter[] paramList = new OracleParameter[] { 
                    new OracleParameter("USERID", record.USERID) };
                DB.DeleteRecord("SM_APPLICATION_USER_MAPPING_T", paramList, command);

                ApplicationUserMappingService objSvr1 = new ApplicationUserMappingService();
                objSvr1.SaveMapping(record.Applications, true, command);
            }
        }

        /// <summary>
        /// Inserts one SM_USER_ORG_MAPPING_T row per org id, storing the username in the USERID
        /// column. Nothing is deleted first.
        /// </summary>
        public void SaveOrgMapping(string UserName, int[] OrgIds, OracleCommand command)
        {
            foreach (int i in OrgIds)
            {
                List<OracleParameter> parm = new List<OracleParameter>();
                parm.Add(new OracleParameter("ORG_ID", i));
                parm.Add(new OracleParameter("USERID", UserName));
                DB.InsertRecord("SM_USER_ORG_MAPPING_T", parm.ToArray(), command);
            }
        }
        /// <summary>
        /// Emails every username registered under the given address, matched case-insensitively.
        /// Only the first matching row is checked for ACTIVE and supplies the greeting name; the
        /// usernames of all matching rows are listed.
        /// </summary>
        public void ForgetUser(User record)
        {
            if (record.EMAIL == null || record.EMAIL == "" || record.EMAIL.Length == 0) throw new CustomException("Please Enter Email");

            OracleParameter[] paramList = new OracleParameter[] {
                    new OracleParameter("EMAIL", record.EMAIL) 
                    };
            String query = " select * from SM_USERS_T ";
            query += " where upper(email) = upper(:EMAIL) ";

            DataTable dt = DB.ExecuteQuery(query, paramList);

            if (dt.Rows.Count > 0)
            {
                string userFullName = dt.Rows[0]["FIRST_NAME"].ToString();
                string userName = dt.Rows[0]["USERNAME"].ToString();
                bool isActive = dt.Rows[0]["ACTIVE"].ToString() == "1";

                if (!isActive)
                {
                    throw new CustomException("User Profile is Inactive.");
                }
                string Subject = "Solletix Portal - User Info Request";
                string MessageBody = "Hi " + userFullName + ",<br /><br />You recently requested UserId Info for your Solletix Portal Account.<br /><br />Your UserId(s) Registered with us:";

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    MessageBody = MessageBody + "<br />UserId: <span style='font-weight:bold'>" + dt.Rows[i]["USERNAME"].ToString() + "</span>";
                }
                try
                {
                    DordaTia.Utils.ZealMessageUtility.SendEmail(record.EMAIL, Subject, MessageBody);
                }
                catch (Exception ex)
                {
                    string ErrMsg = "Unable to Send Email, Please Try Again Later..";
                    LogHelper.WriteToLog(ErrMsg);
                    LogHelper.WriteToLog(ex.ToString());
                    throw new DordaTia.Utils.CustomException(ErrMsg);
                }
            }
            else
            {
                throw new CustomException("No User Account found on given Email Address");
            }
        }
        /// <summary>
        /// Lists all users, each joined to the GEN_PARAM_SETUP_DTL_T row whose ABBREVIATION equals
        /// USER_ROLE under SETUP_ID 2. The left join keeps users that have no such row.
        /// </summary>
        public DataTable GetData()
        {
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("SETUP_ID", "2") };
            string qry = "select * from SM_USERS_T SMU LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T SMR on SMU.USER_ROLE = SMR.ABBREVIATION AND SMR.SETUP_ID = :SETUP_ID order by USERID  ";
            return DB.ExecuteQuery(qry, paramList);
        }
        /// <summary>
        /// Same as the parameterless overload, with the joined rows further limited to the given
        /// ORG_ID. Because the join is a left join, every user is still returned, and the joined
        /// columns are null where no row matches that org.
        /// </summary>
        public DataTable GetData(int OrgId)
        {
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("SETUP_ID", "2") };
            string qry = "select * from SM_USERS_T SMU LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T SMR on SMU.USER_ROLE = SMR.ABBREVIATION AND SMR.SETUP_ID=:SETUP_ID and SMR.ORG_ID='" + OrgId.ToString() + "' order by USERID  ";
            return DB.ExecuteQuery(qry, paramList);
        }
        /// <summary>
        /// Returns the user row for a USERID passed as text.
        /// </summary>
        public DataTable GetData(string UserId)
        {
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("USERID", UserId) };
            string qry = "select * from SM_USERS_T where USERID=:USERID order by USERID ";
            return DB.ExecuteQuery(qry, paramList);
        }
        /// <summary>
        /// Active users as USERID plus FULLNAME in the form "First Last (username) ", with null
        /// names replaced by empty strings before concatenation.
        /// </summary>
        public DataTable GetDataForDisplay()
        {
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("ACTIVE", "1") };
            string qry = "select USERID,";
            qry = qry + DBSyntax.Concat(DBSyntax.IsNull("FIRST_NAME", "''"), "' '", DBSyntax.IsNull("LAST_NAME", "''"), "' ('", "USERNAME", "') '") + " as FULLNAME ";
            qry += " from SM_USERS_T where ACTIVE= :ACTIVE order by USERNAME ";
            return DB.ExecuteQuery(qry, paramList);
        }
        /// <summary>
        /// Same list as GetDataForDisplay, with an "(Active)" or "(Inactive)" suffix built from a
        /// CASE on ACTIVE.
        /// </summary>
        public DataTable GetDataForDisplayAll()
        {
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("ACTIVE", "1") };
            string qry = "select USERID,";
            qry = qry + DBSyntax.Concat(DBSyntax.IsNull("FIRST_NAME", "''"), "' '", DBSyntax.IsNull("LAST_NAME", "''"), "' ('", "USERNAME", "') '", "'('", "(case when isnull(ACTIVE,'1')='1' then 'Active' else 'Inactive' end)", "')'") + " as FULLNAME ";
            qry += " from SM_USERS_T where ACTIVE=:ACTIVE order by USERNAME ";
            return DB.ExecuteQuery(qry, paramList);
        }
        /// <summary>
        /// Reads the row directly, bypassing the cache.
        /// </summary>
        public DataTable GetUserInfo(int UserId)
        {
            return GetUserInfo(UserId, false);
        }
        public DataTable GetUserInfo(int UserId, bool FromCache)
        {
            return GetUserInfo(UserId, FromCache, null);
        }
        /// <summary>
        /// With FromCache, the result comes from or is stored in CacheManager.UserInfo under the
        /// logged-in user's upper-cased name, and UserId is used only for the query on a cache
        /// miss. Without FromCache, the row is always queried. EditProfile removes that cache entry
        /// after a profile edit.
        /// </summary>
        public DataTable GetUserInfo(int UserId, bool FromCache, OracleCommand command)
        {
            DataTable dt = new DataTable();
            if (FromCache)
            {
                string lgUserName = GetLoginUser();
                if (CacheManager.UserInfo.ContainsKey(lgUserName.ToUpper()))
                    dt = CacheManager.UserInfo[lgUserName.ToUpper()];
                else
                {
                    OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("USERID", UserId) };
                    string qry = "select * from SM_USERS_T where USERID=:USERID ";
                    dt = DB.ExecuteQuery(qry, paramList, command);
                    if (FromCache)
                        CacheManager.UserInfo.Add(lgUserName.ToUpper(), dt);
                }
            }
            else
            {
                OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("USERID", UserId) };
                string qry = "select * from SM_USERS_T where USERID=:USERID ";
                dt = DB.ExecuteQuery(qry, paramList, command);
            }
            return dt;
        }
        public DataTable GetUserInfo(string UserName)
        {
            return GetUserInfo(UserName, null);
        }
        /// <summary>
        /// Case-insensitive username lookup, optionally through a transaction's command; returns
        /// every matching row.
        /// </summary>
        public DataTable GetUserInfo(string UserName, OracleCommand command)
        {
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("USERNAME", UserName) };
            string qry = "select * from SM_USERS_T where upper(USERNAME)= upper(:USERNAME) ";
            return DB.ExecuteQuery(qry, paramList,command);
        }
        /// <summary>
        /// Case-insensitive email lookup, which can return several users sharing one address.
        /// </summary>
        public DataTable GetUserInfoByEmail(string email)
        {
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("EMAIL", email) };
            string qry = "select * from SM_USERS_T where upper(email)= upper(:EMAIL) ";
            return DB.ExecuteQuery(qry, paramList);
        }
        public DataTable GetUserFormGroups(string UserId)
        {
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("USERID", UserId) };
            string qry = "select * from USER_FORM_GROUP_MAPPING_T where USERID=:USERID ";
            return DB.ExecuteQuery(qry, paramList);
        }
        /// <summary>
        /// Returns the role mapping rows with ROLE_START_DATE and ROLE_END_DATE rendered as text in
        /// the global input date format.
        /// </summary>
        public DataTable GetUserRoles(string UserId)
        {
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("USERID", UserId) };
            string qry = "select APPLICATION_ID,USERID,ROLE_ID";
            qry = qry + ", " + DBSyntax.GetDateAsString("ROLE_START_DATE", DordaTia.PelnoLor.GetGlobalInputDateFormat().ToLower()) + " ROLE_START_DATE";
            qry = qry + ", " + DBSyntax.GetDateAsString("ROLE_END_DATE", DordaTia.PelnoLor.GetGlobalInputDateFormat().ToLower()) + " ROLE_END_DATE";
            qry += " from SM_USER_ROLE_MAPPING_T where USERID=:USERID ";
            return DB.ExecuteQuery(qry, paramList);
        }

        /// <summary>
        /// Next user id as max(userid)+1, or 1 for an empty table. It must be read through the same
        /// command as the insert that uses it; SaveBulkUsers reads it once and increments it
        /// locally for each row.
        /// </summary>
        public int GetMaxUserId(OracleCommand command)
        {
            string qry = "select " + DBSyntax.IsNull("max(userid)", "0") + "+1 from SM_USERS_T";
            DataTable dt = DB.ExecuteQuery(qry, command);
            return Convert.ToInt32(dt.Rows[0][0].ToString());
        }
        /// <summary>
        /// Creates users from an uploaded table in one transaction, then emails activation links
        /// after the transaction call returns. Columns are read by position: 0 username, 1 first
        /// name, 2 last name, 3 email, 4 USER_HRBP username, 5 supervisor username, 6 application
        /// id, 7 comma-separated role ids, 8 password, 9 trading org id. Any failing row stops the
        /// whole body with an error naming the last username read.
        /// </summary>
        public void SaveBulkUsers(DataTable dt)
        {
            String qry = "select userid,upper(USERNAME) USERNAME,upper(EMAIL) EMAIL  from SM_USERS_T";
            DataTable dtTemp = DB.ExecuteQuery(qry);
            List<string> AlreadyEnteredUsers = new List<string>();
            List<string> AlreadyEnteredEmails = new List<string>();
            List<User> NewUsers = new List<User>();
            Dictionary<string, string> EnteredUsersInfo = new Dictionary<string, string>();
            // The two lists hold the upper-cased usernames and emails of existing users. Loading
            // stops at the first row with an empty username, so rows after it are not added to the
            // lists.
            for (int i = 0; i < dtTemp.Rows.Count; i++)
            {
                string uname = dtTemp.Rows[i]["USERNAME"].ToString();
                if (string.IsNullOrEmpty(uname))
                {
                    break;
                }
                AlreadyEnteredUsers.Add(uname);
                AlreadyEnteredEmails.Add(dtTemp.Rows[i]["EMAIL"].ToString());
                // EnteredUsersInfo maps existing usernames to their USERID for resolving the
                // USER_HRBP and supervisor columns. It is not extended with users created in this
                // upload, so those columns must name users that existed beforehand.
                if (!EnteredUsersInfo.ContainsKey(uname))
                    EnteredUsersInfo.Add(uname, dtTemp.Rows[i]["USERID"].ToString());
            }
            string LastUserId = "";
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody Body = delegate (OracleCommand command)
            {
                try
                {
                    // The starting id is read once and incremented after each row, so row i
                    // receives that starting id plus i.
                    int userId = GetMaxUserId(command);
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {

                        User record = new User();
                        record.USERID = userId;
                        record.USERNAME = dt.Rows[i][0].ToString();
                        record.FIRST_NAME = dt.Rows[i][1].ToString();
                        record.LAST_NAME = dt.Rows[i][2].ToString();
                        record.EMAIL = dt.Rows[i][3].ToString();
                        
                        string PasswordFound = dt.Rows[i][8].ToString();
                        string TradingOrgId = dt.Rows[i][9].ToString();
                        // A value in the password column makes the user active with menu access
                        // and sends the record through GetInsertQuery's FromRegisterUser branch,
                        // which hashes the password. Without a password a token is generated, and
                        // that user later receives an activation email.
                        if (!string.IsNullOrEmpty(PasswordFound))
                        {
                            record.PasswordFound = true;
                            record.PASSWORD = PasswordFound;
                            record.ACTIVE = "1";
                            record.FromRegisterUser = true;
                            record.MenuAllowed = "Y";
                        }
                        else
                        {
                            record.SECURITY_TOKEN = PasswordUtility.GetNewToken(record.USERNAME);
                        }
                        // The org mapping is written through the transaction's command before the
                        // row's other columns are validated.
                        if (!string.IsNullOrEmpty(TradingOrgId))
                        {
                            int[] OrgIds = { Convert.ToInt32(TradingOrgId) };
                            this.SaveOrgMapping(record.USERNAME,OrgIds,command);
                        }
                        LastUserId = record.USERNAME;

                        try
                        {
                            // A name absent from EnteredUsersInfo throws KeyNotFoundException,
                            // which is reported as an invalid supervisor or BP username.
                            if (dt.Rows[i][4].ToString().Length > 0)
                                record.USER_HRBP = EnteredUsersInfo[dt.Rows[i][4].ToString().ToUpper()];
                            if (dt.Rows[i][5].ToString().Length > 0)
                                record.USER_SUPERVISOR = EnteredUsersInfo[dt.Rows[i][5].ToString().ToUpper()];
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteError(ex);
                            throw new CustomException("Please Check Supervisor or BP Username are not Valid");
                        }
                        string Application = dt.Rows[i][6].ToString();
                        string Roles = dt.Rows[i][7].ToString();
                        // Both the application id and the roles are required. For example,
                        // application 3 with roles "4,7" gives one application mapping and two
                        // role mappings, both under application 3; a non-numeric value raises
                        // "Issue in Application Id / Roles Value".
                        if (Roles != null & Roles.Length > 0 &
                            Application != null & Application.Length > 0)
                        {

                            try
                            {
                            ApplicationUserMapping a = new ApplicationUserMapping();
                            a.APPLICATION_ID = Convert.ToInt32(Application);
                            a.USERID = record.USERID;
                            record.Applications = new ApplicationUserMapping[] { a };
                            



                                string[] arrRoles = Roles.Split(new char[] { ',' });
                                UserRoleMapping[] arrRec = new UserRoleMapping[arrRoles.Length];
                                for (int k = 0; k < arrRoles.Length; k++)
                                {
                                    UserRoleMapping u = new UserRoleMapping();
                                    u.APPLICATION_ID = Convert.ToInt32(Application);
                                    u.ROLE_ID = Convert.ToInt32(arrRoles[k]);
                                    u.USERID = record.USERID;
                                    arrRec[k] = u;
                                }
                                record.Roles = arrRec;

                            }
                            catch (Exception ex1)
                            {
                                LogHelper.WriteError(ex1);
                                throw new CustomException("Issue in Application Id / Roles Value");
                            }
                        }
                        else
                            throw new CustomException("Roles or Application Id Not found. Please Check Roles/Application Id Column");
                        // The duplicate checks cover existing rows and the earlier rows of this
                        // upload, all compared in upper case.
                        ValidateForInsert(record);
                        if (AlreadyEnteredUsers.Contains(record.USERNAME.ToUpper()))
                            throw new CustomException("Account with Username Already Exists");
                        if (AlreadyEnteredEmails.Contains(record.EMAIL.ToUpper()))
                            throw new CustomException("Account with Email Already Exists");
                        AlreadyEnteredUsers.Add(record.USERNAME.ToUpper());
                        AlreadyEnteredEmails.Add(record.EMAIL.ToUpper());
                        DB.ExecuteDML(GetInsertQuery(record),command);
                        // New users are collected in NewUsers so that emails go out only after
                        // ExecuteTransaction returns.
                        NewUsers.Add(record);
                        this.CreateNewtoken(record.SECURITY_TOKEN,record.USERID, "User Creation from Upload", command);
                        SaveApplicationMapping(record,command);
                        SaveRoleMapping(record, command);
                        userId++;
                    }
                }
                catch (CustomException ex)
                {
                    // CustomException messages are kept and prefixed with the last username read;
                    // any other exception is rewrapped as a plain Exception with the same prefix.
                    LogHelper.WriteError(ex);
                    throw new CustomException("Error at Username: " + LastUserId+", "+ex.Message);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteError(ex);
                    throw new Exception("Error at Username: " + LastUserId + ", " + ex.Message);
                }
            };
            transactionHandler.ExecuteTransaction(Body);
            //sending emails
            try
            {
                // Email failures are only logged. Because the loop sits inside the try, the first
                // failure stops the emails to the remaining users.
                foreach (User u in NewUsers)
                {
                    if (!u.PasswordFound)
                        this.SendActivationEmail(u.SECURITY_TOKEN, u.USERNAME, u.FIRST_NAME, u.EMAIL,null);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
            }
        }
        #endregion

        /// <summary>
        /// Returns the menu, restrictions and tabs as a DataSet of three named tables, cached in
        /// CacheManager.UserMenu under LOGINUSER-AppId-UserId, so a cached entry does not pick up
        /// later role changes. A menu item is included when it is active and mapped to a role the
        /// user holds on sysdate (start on or before today, end later or empty). That role's setup
        /// must not have ended, and no user exception may exclude the item; a missing exception
        /// counts as Include.
        /// </summary>
        public DataSet GetUserMenu(string AppId, string UserId)
        {
            DataSet ds = new DataSet();
            string lgUserName = GetLoginUser();
            string key = lgUserName.ToUpper() + "-" + AppId + "-" + UserId;
            LogHelper.WriteDebug(" GEtUserMenu ---- key "+ key);
            if (CacheManager.UserMenu.ContainsKey(key))
            {
                LogHelper.WriteDebug(" GEtUserMenu ---- in if key " + key);
                ds = CacheManager.UserMenu[key];
            }
            else
            {
                LogHelper.WriteDebug(" GEtUserMenu ---- in else key " + key);
                string sysdate = DBSyntax.GetSysdateSyntax();
                // The parameters follow the order in which their placeholders appear in the SQL,
                // with a suffixed copy for each repeated value: USERID, APPLICATION_ID, USERID2,
                // APPLICATION_ID2.
                OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("USERID", UserId), new OracleParameter("APPLICATION_ID", AppId), new OracleParameter("USERID2", UserId), new OracleParameter("APPLICATION_ID2", AppId) };
                StringBuilder sbQry = new StringBuilder("select a.APPLICATION_ID, a.MENU_ID, a.MENU_DESC, a.MENU_URL, a.MENU_CONTROLLER_NAME, a.MENU_ACTION_NAME ");
                sbQry.Append(" , a.MENU_ICON, a.MENU_TYPE, a.PARENT_MENU_ID, a.DISPLAY_ORDER ");
                sbQry.Append(" ,").Append(DBSyntax.IsNull("CONTROL_VIEW", "'N'")).Append(" CONTROL_VIEW");
                sbQry.Append(" ,").Append(DBSyntax.IsNull("CONTROL_ADD", "'N'")).Append(" CONTROL_ADD");
                sbQry.Append(" ,").Append(DBSyntax.IsNull("CONTROL_UPDATE", "'N'")).Append(" CONTROL_UPDATE");
                sbQry.Append(" ,").Append(DBSyntax.IsNull("CONTROL_DELETE", "'N'")).Append(" CONTROL_DELETE");
                sbQry.Append(" ,").Append(DBSyntax.IsNull("CONTROL_VERIFY", "'N'")).Append(" CONTROL_VERIFY");
                sbQry.Append(" ,").Append(DBSyntax.IsNull("CONTROL_APPROVE", "'N'")).Append(" CONTROL_APPROVE");
                sbQry.Append(" from SM_APPLICATION_MENU_T a left outer join SM_APP_USER_MENU_EXCEPTIONS_T b on (");
                sbQry.Append(" a.APPLICATION_ID = b.APPLICATION_ID and b.USERID=:USERID and a.MENU_ID = b.MENU_ID");
                sbQry.Append("), SM_APP_MENU_ROLE_MAPPING_T c where a.APPLICATION_ID=:APPLICATION_ID ");
                sbQry.Append(" and a.APPLICATION_ID = c.APPLICATION_ID and a.MENU_ID = c.MENU_ID ");
                sbQry.Append(" and ((c.ROLE_ID in (select ROLE_ID from SM_USER_ROLE_MAPPING_T where USERID=:USERID2 and ROLE_START_DATE <= ").Append(sysdate).Append(" and ((ROLE_END_DATE > ").Append(sysdate).Append(") or (ROLE_END_DATE is null)))) ");
                sbQry.Append(") and c.ROLE_ID not in (select ROLE_ID from SM_ROLE_SETUP_T where APPLICATION_ID=:APPLICATION_ID2 and ROLE_END_DATE < ").Append(sysdate).Append(")");
                sbQry.Append(" and ");
                sbQry.Append(DBSyntax.IsNull("b.EXCEPTION_TYPE", "'Include'")).Append("='Include' and a.ACTIVE='1' order by DISPLAY_ORDER ");

                DataTable dtMenu = DB.ExecuteQuery(sbQry.ToString(), paramList);
                dtMenu.TableName = "UserMenu";
                DataTable dtRestrictions = GetOtherRestrictions(AppId, UserId);
                dtRestrictions.TableName = "OtherRestrictions";
                DataTable dtMenuTabs = GetMenuTabs(AppId, UserId);
                dtMenuTabs.TableName = "UserMenuTabs";
                // Newtonsoft serializes a DataSet as an object keyed by table name, so the names
                // set above become the keys of the UserMenu JSON stored in the session.
                ds.Tables.Add(dtMenu);
                ds.Tables.Add(dtRestrictions);
                ds.Tables.Add(dtMenuTabs);
                CacheManager.UserMenu.Add(key, ds);
            }
            return ds;
        }
        /// <summary>
        /// Restriction id and value pairs granted through the user's current roles, using the same
        /// role date window as GetUserMenu but with no menu exceptions involved.
        /// </summary>
        public DataTable GetOtherRestrictions(string AppId, string UserId,OracleCommand command=null)
        {
            OracleParameter[] paramList = new OracleParameter[] {
                    new OracleParameter("APPLICATION_ID", AppId) ,
                    new OracleParameter("USERID", UserId) ,
                    new OracleParameter("APPLICATION_ID2", AppId) };
            string sysdate = DBSyntax.GetSysdateSyntax();
            string query = "select RESTRICTION_ID,RESTRICTION_VALUE ";
            query += " from SM_RESTRICTIONS_ROLE_MAPPING_T a where a.APPLICATION_ID=:APPLICATION_ID ";
            query = query + " and ((ROLE_ID in (select ROLE_ID from SM_USER_ROLE_MAPPING_T where USERID=:USERID and ROLE_START_DATE <= " + sysdate + " and ((ROLE_END_DATE > " + sysdate + ") or (ROLE_END_DATE is null)))) ";
            query = query + ") and ROLE_ID not in (select ROLE_ID from SM_ROLE_SETUP_T where APPLICATION_ID=:APPLICATION_ID2 and ROLE_END_DATE < " + sysdate + ")";
            query += " order by RESTRICTION_ID ";
            return DB.ExecuteQuery(query, paramList,command);
        }
        /// <summary>
        /// Tab permissions for the application's menus through the user's current roles, with null
        /// CONTROL_* values read as N. A tab reachable through several roles comes back once per
        /// role.
        /// </summary>
        public DataTable GetMenuTabs(string AppId, string UserId)
        {
            OracleParameter[] paramList = new OracleParameter[] {
                    new OracleParameter("APPLICATION_ID", AppId) ,
                    new OracleParameter("USERID", UserId) ,
                    new OracleParameter("APPLICATION_ID2", AppId) };
            string sysdate = DBSyntax.GetSysdateSyntax();
            string query = "select a.APPLICATION_ID, a.MENU_ID, a.ROLE_ID, a.TAB_ID, TAB_DESC, TAB_HTML_ID ";
            query = query + " ," + DBSyntax.IsNull("CONTROL_VIEW", "'N'") + " CONTROL_VIEW";
            query = query + " ," + DBSyntax.IsNull("CONTROL_ADD", "'N'") + " CONTROL_ADD";
            query = query + " ," + DBSyntax.IsNull("CONTROL_UPDATE", "'N'") + " CONTROL_UPDATE";
            query = query + " ," + DBSyntax.IsNull("CONTROL_DELETE", "'N'") + " CONTROL_DELETE";
            query = query + " ," + DBSyntax.IsNull("CONTROL_VERIFY", "'N'") + " CONTROL_VERIFY";
            query = query + " ," + DBSyntax.IsNull("CONTROL_APPROVE", "'N'") + " CONTROL_APPROVE";
            query += " from SM_APP_MENU_ROLE_TABS_T a, SM_APPLICATION_MENU_TABS_T b ";
            query += " where a.APPLICATION_ID = b.APPLICATION_ID ";
            query += " and a.MENU_ID = b.MENU_ID ";
            query += " and a.TAB_ID = b.TAB_ID ";
            query += " and a.APPLICATION_ID=:APPLICATION_ID ";
            query = query + " and ((ROLE_ID in (select ROLE_ID from SM_USER_ROLE_MAPPING_T where USERID=:USERID and ROLE_START_DATE <= " + sysdate + " and ((ROLE_END_DATE > " + sysdate + ") or (ROLE_END_DATE is null)))) ";
            query = query + ") and ROLE_ID not in (select ROLE_ID from SM_ROLE_SETUP_T where APPLICATION_ID=:APPLICATION_ID2 and ROLE_END_DATE < " + sysdate + ")";
            query += " order by TAB_ID ";

            return DB.ExecuteQuery(query, paramList);
        }
        /// <summary>
        /// Checks a plain-text password against application setup. It must differ from the username
        /// (compared case-sensitively) and meet PASSWORD_MIN_LENGTH when that is non-zero. It must
        /// also contain an uppercase letter, lowercase letter, digit or listed special character
        /// for each flag set to Y. With minimum length 8, every flag on and the list !@#,
        /// "Abcdef1!" passes, while "abcdef1!" fails for lack of an uppercase letter.
        /// </summary>
        public void ValidatePasswordPolicy(User record)
        {
            string newPass = record.PASSWORD;
            if (record.PASSWORD == record.USERNAME)
                throw new CustomException("UserID and Password must not be same ");

            ApplicationSetupService appObj = new ApplicationSetupService();
            DataTable dt = appObj.GetData();
            int minPassLength = Convert.ToInt32(dt.Rows[0]["PASSWORD_MIN_LENGTH"].ToString());
            if (minPassLength != 0)
            {
                if (newPass.Length < minPassLength)
                {
                    throw new CustomException("Minimum Password Length should be " + minPassLength.ToString() + " Characters.");
                }
            }
            bool uc = dt.Rows[0]["PASS_INCL_ALPH_UC"].ToString() == "Y";
            if (uc)
            {
                if (!newPass.Any(c => Char.IsUpper(c)))
                {
                    throw new CustomException("Password Must Contain at Least 1 Upper case Character");
                }
            }
            bool lc = dt.Rows[0]["PASS_INCL_ALPH_LC"].ToString() == "Y";
            if (lc)
            {
                if (!newPass.Any(c => Char.IsLower(c)))
                {
                    throw new CustomException("Password Must Contain at Least 1 Lower case Character");
                }
            }
            bool num = dt.Rows[0]["PASS_INCL_NUM"].ToString() == "Y";
            if (num)
            {
                if (!newPass.Any(c => Char.IsNumber(c)))
                {
                    throw new CustomException("Password Must Contain at Least 1 Number digit");
                }
            }
            bool sc = dt.Rows[0]["PASS_INCL_SC"].ToString() == "Y";
            if (sc)
            {
                string SpecialCharactersAllowed = dt.Rows[0]["PASS_SC_LIST"].ToString();
                // An empty special-character list skips this check even when PASS_INCL_SC is Y.
                if (SpecialCharactersAllowed != null && SpecialCharactersAllowed.Length > 0)
                    if (!newPass.Any(c => SpecialCharactersAllowed.Contains(c)))
                    {
                        throw new CustomException("Password Must Contain at least One Special Character. Allowed Characters: " + SpecialCharactersAllowed);
                    }
            }
        }
        /// <summary>
        /// Returns the user's first unused token only if it was created less than one minute ago,
        /// and null otherwise or when the username is unknown. The email and OTP methods use this
        /// result to decide whether to resend an existing token instead of creating one. The
        /// creation time is formatted in SQL to the second and parsed back here.
        /// </summary>
        public string GetOldToken(string UserName, OracleCommand command = null)
        {
            LogHelper.WriteToLog("************* Checking for Old Un-Used Token.. *************");
            DataTable dtUser = GetUserInfo(UserName, command);
            if (dtUser.Rows.Count > 0)
            {
                int userId = Convert.ToInt32(dtUser.Rows[0]["USERID"].ToString());
                OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("USERID", userId), new OracleParameter("TOKEN_USED", "N") };
                string qry = "select TOKEN,to_char(CREATION_DATE,'DD/MM/YYYY HH24:MI:SS') CREATION_DATE from SM_EMAIL_TOKENS_T where USERID=:USERID and " + DBSyntax.IsNull("TOKEN_USED", "'N'") + "= :TOKEN_USED ";
                DataTable dt = DB.ExecuteQuery(qry, paramList,command);
                if (dt.Rows.Count > 0)
                {
                    DataRow r = dt.Rows[0];
                    string token = r[0].ToString();
                    DateTime createdDate = ConversionExtensions.ToDateTime(r[1].ToString(), "dd/MM/yyyy HH:mm:ss").Value;
                    // A token created at 10:00:20 is still returned at 10:01:19, 59 seconds later,
                    // but no longer at 10:01:20.
                    if ((DateTime.Now - createdDate).TotalMinutes < 1)
                    {
                        LogHelper.WriteToLog("************* Old Un-Used Token Found.. *************");
                        return token;
                    }

                }
            }
            return null;
        }
        /// <summary>
        /// Marks every row holding this token as used and stamps LAST_UPDATE_DATE, optionally
        /// through a transaction's command.
        /// </summary>
        public void UpdateTokenUsed(string SecurityToken,OracleCommand command=null)
        {
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("TOKEN", SecurityToken) };

            LogHelper.WriteToLog("*********** Updating Token as Used ***********");
            string qry = "update SM_EMAIL_TOKENS_T set TOKEN_USED='Y',LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " where TOKEN=:TOKEN ";
            DB.ExecuteDML(qry, paramList,command);
        }
        /// <summary>
        /// Deletes the user's unused tokens (TOKEN_USED N or null); used tokens remain as a record.
        /// </summary>
        public void DeleteUnUsedTokens(string UserName)
        {
            LogHelper.WriteToLog("************* Deleting Un-Used Tokens.. For User: " + UserName + " *************");
            DataTable dtUser = GetUserInfo(UserName);
            if (dtUser.Rows.Count > 0)
            {
                int userId = Convert.ToInt32(dtUser.Rows[0]["USERID"].ToString());
                OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("USERID", userId), new OracleParameter("TOKEN_USED", "N") };
                string qry = "delete from SM_EMAIL_TOKENS_T where USERID=:USERID and " + DBSyntax.IsNull("TOKEN_USED", "'N'") + " = :TOKEN_USED ";
                DB.ExecuteDML(qry, paramList);
            }
        }
        /// <summary>
        /// Maps an unused token to a User carrying only USERNAME and USERID. Returns null when the
        /// token is unknown or used, or when the user row no longer exists.
        /// </summary>
        public User ValidateToken(string SecurityToken)
        {
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("TOKEN", SecurityToken), new OracleParameter("TOKEN_USED", "N") };
            string qry = "select USERID from SM_EMAIL_TOKENS_T where TOKEN = :TOKEN and " + DBSyntax.IsNull("TOKEN_USED", "'N'") + " = :TOKEN_USED ";
            DataTable dt = DB.ExecuteQuery(qry, paramList);
            if (dt.Rows.Count > 0)
            {
                int userId = Convert.ToInt32(dt.Rows[0][0].ToString());
                DataTable dt2 = GetUserInfo(userId);
                if (dt2.Rows.Count > 0)
                {
                    User u = new User();
                    u.USERNAME = dt2.Rows[0]["USERNAME"].ToString();
                    u.USERID = Convert.ToInt32(dt2.Rows[0]["USERID"].ToString());
                    return u;
                }
            }
            return null;
        }


        /// <summary>
        /// Copies XBRL_USERS rows whose username, compared case-insensitively, is not yet in
        /// SM_USERS_T. Each copied user gets a hashed password, ACTIVE '1' and mappings to
        /// applications 1 and 2. Ids start at max(USERID)+1 and rise by one per row; no command is
        /// passed, so each insert is issued separately.
        /// </summary>
        public void MigrateOldUsersToNewSecurity()
        {
            string query = "select max(USERID)+1 from SM_USERS_T";
            DataTable dt = DB.ExecuteQuery(query);
            int userId = Convert.ToInt32(dt.Rows[0][0].ToString());

            query = "select ";
            query += " USERNAME";
            query += " ,PASSWORD";
            query += " ,EMAIL";
            query += " ,CONTACTNO";
            query += " ,CLIENTCODE";
            query += " ,FIRSTNAME";
            query += " ,LASTNAME";
            query += " ,COUNTRYCODE";
            query += " ,USERROLE";
            query = query + "," + DBSyntax.GetDateAsString("CREATION_DATE", DordaTia.PelnoLor.GetGlobalInputDateFormat().ToLower()) + " CREATION_DATE";
            query += " from XBRL_USERS where upper(USERNAME) not in (select upper(USERNAME) from SM_USERS_T) ";

            DataTable dt1 = DB.ExecuteQuery(query);
            for (int i = 0; i < dt1.Rows.Count; i++)
            {

                query = "insert into SM_USERS_T (";
                query += "USERID";
                query += " ,FIRST_NAME";
                query += " ,LAST_NAME";
                query += " ,EMAIL";
                query += " ,PHONE";
                query += " ,PASSWORD";
                query += " ,CREATED_BY";
                query += " ,CREATION_DATE";
                query += ",ACTIVE";
                query += " ,USER_ROLE";
                query += " ,USERNAME";
                query += " ,CLIENT_ID";
                query += " ,ALLOW_MENU";
                query += " ,COUNTRY_CODE";
                query += " ) values (";
                query = query + "'" + userId.ToString() + "'";
                query = query + ",'" + EscapeSql(dt1.Rows[i]["FIRSTNAME"].ToString()) + "'";
                query = query + ",'" + EscapeSql(dt1.Rows[i]["LASTNAME"].ToString()) + "'";
                query = query + ",'" + EscapeSql(dt1.Rows[i]["EMAIL"].ToString()) + "'";
                query = query + ",'" + EscapeSql(dt1.Rows[i]["CONTACTNO"].ToString()) + "'";
                query = query + ",'" + EscapeSql(PasswordUtility.GetHashedPassword(dt1.Rows[i]["PASSWORD"].ToString())) + "'";
                query += ",'1'";
                query = query + "," + DBSyntax.GetStringAsDate(dt1.Rows[i]["CREATION_DATE"].ToString(), DordaTia.PelnoLor.GetGlobalInputDateFormat().ToLower());
                query += ",'1'";
                query = query + ",'" + EscapeSql(dt1.Rows[i]["USERROLE"].ToString()) + "'";
                query = query + ",'" + EscapeSql(dt1.Rows[i]["USERNAME"].ToString()) + "'";
                query = query + ",'" + EscapeSql(dt1.Rows[i]["CLIENTCODE"].ToString()) + "'";
                // ALLOW_MENU is Y only for the two admin role values named here and N for every
                // other role.
                if (dt1.Rows[i]["USERROLE"].ToString() == "zealadmin" || dt1.Rows[i]["USERROLE"].ToString() == "superadmin")
                    query += ",'Y'";
                else
                    query += ",'N'";
                query = query + ",'" + EscapeSql(dt1.Rows[i]["COUNTRYCODE"].ToString()) + "'";
                query += ") ";
                DB.ExecuteDML(query);


                query = "insert into SM_APPLICATION_USER_MAPPING_T (APPLICATION_ID,USERID,CREATED_BY,CREATION_DATE) values ('1','" + userId.ToString() + "','1'," + DBSyntax.GetStringAsDate(DateTime.Now.ToString(DordaTia.PelnoLor.GetGlobalInputDateFormat()), DordaTia.PelnoLor.GetGlobalInputDateFormat().ToLower()) + ")";
                DB.ExecuteDML(query);


                query = "insert into SM_APPLICATION_USER_MAPPING_T(APPLICATION_ID, USERID, CREATED_BY, CREATION_DATE) values('2','" + userId.ToString() + "','1'," + DBSyntax.GetStringAsDate(DateTime.Now.ToString(DordaTia.PelnoLor.GetGlobalInputDateFormat()), DordaTia.PelnoLor.GetGlobalInputDateFormat().ToLower()) + ")";
                DB.ExecuteDML(query);


                userId++;
            }
        }

        /// <summary>
        /// Counts the logged-in user's visits per menu of the application from
        /// SM_USER_MENU_ACCESS_HIST_T, most visited first. The inner query groups all users, and
        /// the outer filter then keeps the logged-in username.
        /// </summary>
        public DataTable GetFavouriteLinks(int AppId)
        {
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("USERNAME", GetLoginUser()),
                new OracleParameter("APPLICATION_ID", AppId)};
            string query = " select TIMES_VISITED,MENU_ID, MENU_DESC,MENU_URL,MENU_ICON from (";
            query += " select count(a.MENU_ID) TIMES_VISITED,a.MENU_ID, b.MENU_DESC,b.MENU_URL,a.USERID, c.USERNAME, a.APPLICATION_ID,b.MENU_ICON from ";
            query += " SM_USER_MENU_ACCESS_HIST_T a";
            query += " inner join SM_APPLICATION_MENU_T b on (a.APPLICATION_ID = b.APPLICATION_ID and a.MENU_ID = b.MENU_ID)";
            query += " inner join SM_USERS_T c on (a.USERID = c.USERID)";
            query += " group by a.MENU_ID, b.MENU_DESC,b.MENU_URL, a.USERID, c.USERNAME, a.APPLICATION_ID,b.MENU_ICON)";
            query += " where USERNAME= :USERNAME and APPLICATION_ID=:APPLICATION_ID ";
            query += " order by TIMES_VISITED desc";
            return DB.ExecuteQuery(query, paramList);
        }

        /// <summary>
        /// The username is upper-cased in C# and compared with upper(USERID), giving a
        /// case-insensitive match on the username stored in USERID.
        /// </summary>
        public DataTable GetUserMappedOrg(string UserName)
        {
            OracleParameter[] paramList = new OracleParameter[] {
                    new OracleParameter("USERID", UserName.ToUpper())
                    };
            string query = "select a.ORG_ID from SM_USER_ORG_MAPPING_T a   where upper(a.USERID) = :USERID ";
            return DB.ExecuteQuery(query, paramList);
        }

        /// <summary>
        /// Branches of one org mapped to the user, matched case-insensitively on the username in
        /// USERID and sorted by description.
        /// </summary>
        public DataTable GetUserMappedBranches(int OrgId, string UserName)
        {
            OracleParameter[] paramList = new OracleParameter[] {
                    new OracleParameter("USERID", UserName.ToUpper()),
                    new OracleParameter("ORG_ID", OrgId)
                    };
            string query = " select  ";
            query += " a.BRANCH_ID, a.BRANCH_DESC  ";
            query += " from TK_BRANCH_SETUP_T a, SM_USER_BRANCH_MAPPING_T b   ";
            query += " where a.BRANCH_ID = b.BRANCH_ID and upper(USERID) = upper(:USERID)  ";
            query += " and b.ORG_ID=:ORG_ID and a.ORG_ID=b.ORG_ID order by a.BRANCH_DESC ";

            return DB.ExecuteQuery(query, paramList);
        }

        /// <summary>
        /// Every org and branch pair mapped to the user, with the username matched
        /// case-insensitively.
        /// </summary>
        public DataTable GetUserBranches(string Username)
        {
            OracleParameter[] paramList = new OracleParameter[] {
                    new OracleParameter("USERID", Username)
                    };
            string query = "select ";
            query +=" a.ORG_ID,a.ORG_DESC, b.BRANCH_ID, b.BRANCH_DESC ";
            query += "from TK_ORGANIZATION_SETUP_T a, TK_BRANCH_SETUP_T b, SM_USER_BRANCH_MAPPING_T c ";
            query += "where a.ORG_ID = b.ORG_ID and b.ORG_ID = c.ORG_ID and b.BRANCH_ID = c.BRANCH_ID ";
            query += "and upper(USERID) = upper(:USERID) ";
            return DB.ExecuteQuery(query, paramList);
        }

        /// <summary>
        /// Returns the application's active menus flagged DEFAULT_MENU Y that the user can reach.
        /// With RoleWiseDefault false, reach follows the role mappings current on sysdate, as in
        /// GetUserMenu. With true, it follows SM_USER_PRIMARY_ROLE_MAPPING_T for the application,
        /// with no date window. Parameters are listed in placeholder order, and the role-wise
        /// branch inlines AppId, so both branches keep exactly five placeholders.
        /// </summary>
        public DataTable GetDefaultMenu(string AppId, int UserId, bool RoleWiseDefault = false)
        {
            OracleParameter[] paramList = new OracleParameter[] {
                new OracleParameter("APPLICATION_ID", AppId),
                new OracleParameter("USERID", UserId),
                new OracleParameter("APPLICATION_ID2", AppId),
                new OracleParameter("USERID2", UserId),
                new OracleParameter("APPLICATION_ID3", AppId)
                };
            string sysdate = DBSyntax.GetSysdateSyntax();
            string query = "select DEFAULT_MENU, MENU_URL from SM_APPLICATION_MENU_T where APPLICATION_ID=:APPLICATION_ID and DEFAULT_MENU ='Y' and MENU_ID in ( ";
            query += "select a.MENU_ID ";
            query += " from SM_APPLICATION_MENU_T a left outer join SM_APP_USER_MENU_EXCEPTIONS_T b on (";
            query += " a.APPLICATION_ID = b.APPLICATION_ID and b.USERID=:USERID and a.MENU_ID = b.MENU_ID";
            query += "), SM_APP_MENU_ROLE_MAPPING_T c where a.APPLICATION_ID=:APPLICATION_ID2 ";
            query += " and a.APPLICATION_ID = c.APPLICATION_ID and a.MENU_ID = c.MENU_ID ";
            if(!RoleWiseDefault)
            query = query + " and ((c.ROLE_ID in (select ROLE_ID from SM_USER_ROLE_MAPPING_T where USERID=:USERID2 and ROLE_START_DATE <= " + sysdate + " and ((ROLE_END_DATE > " + sysdate + ") or (ROLE_END_DATE is null)))) ";
            else
                query = query + " and (c.ROLE_ID in (select ROLE_ID from SM_USER_PRIMARY_ROLE_MAPPING_T where USERID=:USERID2 and APPLICATION_ID='"+EscapeSql(AppId)+"') ";
            query = query + ") and c.ROLE_ID not in (select ROLE_ID from SM_ROLE_SETUP_T where APPLICATION_ID=:APPLICATION_ID3 and ROLE_END_DATE < " + sysdate + ")";
            query += " and ";
            query = query + DBSyntax.IsNull("b.EXCEPTION_TYPE", "'Include'") + "='Include' and a.ACTIVE='1' ) ";

            return DB.ExecuteQuery(query, paramList);


        }

        #region "Roles and Mappings Login"

        /// <summary>
        /// True for four listed role values and false for a null user.
        /// </summary>
        public static bool IsSolletixInternalUser(User u)
        {
            return u != null && (u.UserRole == "zealadmin"
                                 || u.UserRole == "solletix_operator"
                                 || u.UserRole == "EndUser" || u.UserRole == "superadmin");
        }

        /// <summary>
        /// True only for the portfolio_user role; a null user gives false.
        /// </summary>
        public static bool IsTradingPortalUser(User u)
        {
            return u != null && u.UserRole == "portfolio_user";
        }

        /// <summary>
        /// Runs at login. It requires application and org mappings unless the user is a portfolio
        /// user, then builds the session values, including the cached user row as JSON and the guid
        /// as AuthToken. The model is stored under UserSessionObj and, in file-session mode, also
        /// in CacheManager.UserSessionValues keyed by the guid. Finally every value is copied into
        /// the browser session.
        /// </summary>
        public void SetSessionValuesOnLogin(string guid,User u,System.Web.SessionState.HttpSessionState Session)
        {
            if (!IsTradingPortalUser(u)) CheckForRequiredUserMappings(u);
            HttpContext.Current.Session.Add("USER_INFO_INSTANCE", u);
            UserSessionDataModel d = new UserSessionDataModel();
            Dictionary<string, object> Dict = new Dictionary<string, object>();
            Dict.Add("USER_INFO_INSTANCE", u);
            Dict.Add("USER", u.USERID);
            Dict.Add("USERNAME", u.USERNAME);
            Dict.Add("USER_IMAGE", u.PICTURE);
            Dict.Add("UserFullName", u.FullName);
            Dict.Add("Menu", u.MenuAllowed);
            Dict.Add("UserRole", u.UserRole);
            Dict.Add("ENTITY_ID", u.ENTITY_ID);
            Dict.Add("TrialPeriodDays", null);
            Dict.Add("UserInfo", JsonConvert.SerializeObject(this.GetUserInfo(Convert.ToInt32(u.USERID),true)));
            Dict.Add("AuthToken", guid);
            d.SessionValues = Dict;
            d.UserObj = u;
            Session["UserSessionObj"] = d;
            if (PelnoLor.GetFileSession())
            {
                CacheManager.UserSessionValues.Add(guid, d);
                CacheManager.RefreshFileSession();
            }

            SetBrowserSessionFromFileSession(d, Session);
        }
        /// <summary>
        /// Splits the raw Cookie header on ';'. Each pair whose text contains "authtoken" in any
        /// case overwrites the result, so the last match wins, and the value is the part between
        /// the first and second '='. The header "a=1; AuthToken=xyz" returns xyz.
        /// </summary>
        public static string GetAuthTokenFromCookie(System.Web.HttpRequest Request)
        {
            string AuthToken = null;
            string[] cookies = Request.Headers["Cookie"].Split(new char[] { ';' });
            foreach (string cookie in cookies)
            {
                LogHelper.WriteDebug(" Checking Cookie: "+ cookie.Split(new char[] { '=' })[0].Trim());
                if (cookie.Trim().ToLower().Contains("authtoken"))
                {
                    AuthToken = cookie.Split(new char[] { '=' })[1].Trim();
                }
            }
            LogHelper.WriteDebug(" From Cookie AuthToken Found: " + (AuthToken != null).ToString());
            return AuthToken;
        }
        /// <summary>
        /// In file-session mode, a session without "sid" is refilled from the cached
        /// UserSessionDataModel stored under the cookie's auth token.
        /// </summary>
        public static void RefreshSessionValues(System.Web.HttpRequest Request, System.Web.SessionState.HttpSessionState Session)
        {
            if (PelnoLor.GetFileSession())
            {
                if (Session["sid"] == null)
                {
                    string AuthToken = GetAuthTokenFromCookie(Request);
                    UserSessionDataModel d = CacheManager.UserSessionValues[AuthToken];
                    SetBrowserSessionFromFileSession(d, Session);
                }
            }

        }
        /// <summary>
        /// Records the selected application, org and branch, plus the serialized menu and branches
        /// for that selection. The keys from an earlier selection are removed first, because
        /// Dictionary.Add throws on an existing key and Remove ignores a missing one. Branch keys
        /// are added only for a non-zero BRANCH_ID, so an earlier branch does not linger when none
        /// is chosen.
        /// </summary>
        public void SetSessionValuesOnAppSelection(System.Web.HttpRequest Request,AppSelectionDataModel u, System.Web.SessionState.HttpSessionState Session)
        {
            UserSessionDataModel d = null;
            Dictionary<string, object> Dict = null;
            string AuthToken = Session["AuthToken"].ToString();
            if (PelnoLor.GetFileSession())
            {
                LogHelper.WriteDebug("in SetSessionValuesOnAppSelection... ");
                if (AuthToken == null) AuthToken = GetAuthTokenFromCookie(Request);
                d = CacheManager.UserSessionValues[AuthToken];
                Dict = d.SessionValues;
            }
            else
            {
                d = (UserSessionDataModel)Session["UserSessionObj"];
                Dict = d.SessionValues;
            }
            Dict.Remove("APP_ID");
            Dict.Remove("APP_DESC");
            Dict.Remove("ORG_ID");
            Dict.Remove("ORG_DESC");
            Dict.Remove("BRANCH_ID");
            Dict.Remove("BRANCH_DESC");
            Dict.Remove("UserMenu");
            Dict.Remove("UserBranches");
            Dict.Add("APP_ID", u.APP_ID);
            Dict.Add("APP_DESC", u.APP_DESC);
            Dict.Add("ORG_ID", u.ORG_ID);
            Dict.Add("ORG_DESC", u.ORG_DESC);
            if (u.BRANCH_ID != 0)
            {
                Dict.Add("BRANCH_ID", u.BRANCH_ID);
                Dict.Add("BRANCH_DESC", u.BRANCH_DESC);
            }
            // USER and USERNAME come from the session values that SetSessionValuesOnLogin copied
            // in, so this method depends on that login step having run.
            Dict.Add("UserMenu", JsonConvert.SerializeObject(new UserService().GetUserMenu(u.APP_ID.ToString() ?? "", Session["USER"].ToString())));
            Dict.Add("UserBranches", JsonConvert.SerializeObject(new UserService().GetUserBranches(Session["USERNAME"].ToString())));
            d.SessionValues = Dict;
            if (PelnoLor.GetFileSession())
            {
                CacheManager.UserSessionValues[AuthToken] = d;
                CacheManager.RefreshFileSession();
            }
            SetBrowserSessionFromFileSession(d, Session);
        }
        /// <summary>
        /// Copies each stored value into the session. USER_INFO_INSTANCE is taken from UserObj
        /// instead of the dictionary entry.
        /// </summary>
        public static void SetBrowserSessionFromFileSession(UserSessionDataModel UserSessionObj, System.Web.SessionState.HttpSessionState Session)
        {
            Dictionary<string, object> Dict = UserSessionObj.SessionValues;
            foreach (string k in Dict.Keys)
            {
                if (k == "USER_INFO_INSTANCE")
                    Session[k] = UserSessionObj.UserObj;
                else
                    Session[k] = Dict[k];
            }
        }
        /// <summary>
        /// Login requires at least one application mapping, matched by USERID, and at least one org
        /// mapping, matched case-insensitively on the username stored in USERID; otherwise it
        /// throws.
        /// </summary>
        private void CheckForRequiredUserMappings(User u)
        {
            //CHECK IF AT LEAST 1 Application is mapped
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("USERID", u.USERID) };
            string query = "select APPLICATION_ID from SM_APPLICATION_USER_MAPPING_T where USERID=:USERID order by APPLICATION_ID ";
            DataTable dt = DB.ExecuteQuery(query, paramList);
            if (dt.Rows.Count == 0)
            {
                throw new CustomException("No Applications Mapped for User");
            }
            paramList = new OracleParameter[] { new OracleParameter("USERID", u.USERNAME) };
            query = "select ORG_ID from SM_USER_ORG_MAPPING_T b where upper(USERID) = upper(:USERID) ";

            dt = DB.ExecuteQuery(query, paramList);
            if (dt.Rows.Count == 0)
            {
                throw new CustomException("No Org Mapped for User");
            }
        }
        /// <summary>
        /// Org ids and descriptions mapped to the username, matched case-insensitively.
        /// </summary>
        public DataTable GetOrgMapping(string UserName)
        {
            OracleParameter[] paramList = new OracleParameter[] {
                    new OracleParameter("USERID", UserName)
                    };

            string query = "select a.ORG_ID, a.ORG_DESC from TK_ORGANIZATION_SETUP_T a, SM_USER_ORG_MAPPING_T b where a.ORG_ID=b.ORG_ID AND upper(b.USERID) = upper(:USERID) ";
            DataTable dt = DB.ExecuteQuery(query, paramList);
            return dt;
        }

        /// <summary>
        /// Next login-history serial as max+1, or 1 when the table is empty, read through the given
        /// command.
        /// </summary>
        public int GetMaxSerialNoLoginHist(OracleCommand command)
        {
            StringBuilder sbQry = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(max(SERIAL_NO),0)+1 from SM_USER_LOGIN_HIST_T ");
            return Convert.ToInt32(DB.ExecuteQuery(sbQry.ToString(), command).Rows[0][0].ToString());
        }
        /// <summary>
        /// Next password-history serial as max+1, or 1 when the table is empty.
        /// </summary>
        public int GetMaxSerialNoPassChangeHist(OracleCommand command)
        {
            StringBuilder sbQry = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(max(SERIAL_NO),0)+1 from SM_USER_PASS_CHANGE_HIST_T ");
            return Convert.ToInt32(DB.ExecuteQuery(sbQry.ToString(), command).Rows[0][0].ToString());
        }
        /// <summary>
        /// Filled on the first GetSysdate call with the text before the first space of the database
        /// sysdate, and reused for the rest of the instance's life.
        /// </summary>
        private string _Sysdate = null;
        public string GetSysdate(OracleCommand command)
        {
            if (_Sysdate == null)
                _Sysdate = DBSyntax.GetSysdate(command).Split(' ')[0];
            return _Sysdate;
        }
        /// <summary>
        /// Holds the first database sysdate read by this instance, so every history row written
        /// through one instance carries that same timestamp.
        /// </summary>
        private DateTime? _SysdateObject = null;
        public DateTime GetSysdateObject(OracleCommand command)
        {
            //there is no real need of the sysdate object, so added for user login history table
            if (_SysdateObject == null)
                _SysdateObject = DBSyntax.GetSysdateObject(command);
            return _SysdateObject.Value;
        }

        /// <summary>
        /// Writes one login history row with the client IP address and browser details, and returns
        /// at once for an empty username. A non-empty password is encrypted before storage; every
        /// call in this class passes null.
        /// </summary>
        public void InsertUserLoginHistory(string UserName, string Password, string StatusTag, string StatusMessage, OracleCommand command)
        {
            if (string.IsNullOrEmpty(UserName)) return;
            int serialNo = GetMaxSerialNoLoginHist(command);
            if (!string.IsNullOrEmpty(Password)) Password = ZealEncryption.Encrypt(Password);
            List<OracleParameter> parms = new List<OracleParameter>();
            parms.Add(new OracleParameter("SERIAL_NO", serialNo));
            parms.Add(new OracleParameter("USERNAME", UserName));
            parms.Add(new OracleParameter("PASSWORD", Password));
            parms.Add(new OracleParameter("IP_ADDRESS", PelnoLor.GetIPAddress()));
            parms.Add(new OracleParameter("OTHER_INFO", PelnoLor.GetBrowserDetails()));
            parms.Add(new OracleParameter("STATUS_TAG", StatusTag));
            parms.Add(new OracleParameter("STATUS_MESSAGE", StatusMessage));
            parms.Add(new OracleParameter("CREATION_DATE", GetSysdateObject(command)));
            string qry = DB.GetInsertQueryFromParam("SM_USER_LOGIN_HIST_T", parms.ToArray());
            DB.ExecuteDML(qry, parms.ToArray(), command);
        }

        /// <summary>
        /// Records the stored password hash with the current user as CREATED_BY and the instance's
        /// cached sysdate.
        /// </summary>
        public void InsertPasswordChangeHistory(string UserName, string Password, OracleCommand command)
        {
            int serialNo = GetMaxSerialNoPassChangeHist(command);
            List<OracleParameter> parms = new List<OracleParameter>();
            parms.Add(new OracleParameter("SERIAL_NO", serialNo));
            parms.Add(new OracleParameter("USERNAME", UserName));
            parms.Add(new OracleParameter("PASSWORD", Password));
            parms.Add(new OracleParameter("CREATED_BY", Utils.UserGlobals.GetUserName()));
            parms.Add(new OracleParameter("CREATION_DATE", GetSysdateObject(command)));
            string qry = DB.GetInsertQueryFromParam("SM_USER_PASS_CHANGE_HIST_T", parms.ToArray());
            DB.ExecuteDML(qry, parms.ToArray(),command);
        }

        #endregion

        #region "Forms Group"

        /// <summary>
        /// Same as the two-argument overload with a null command.
        /// </summary>
        public void SaveFormGroupMapping(User record)
        {
            SaveFormGroupMapping(record, null);
        }
        /// <summary>
        /// Replaces all form-group mappings. When FormGroups has entries, each is stamped with
        /// record.USERID, every USER_FORM_GROUP_MAPPING_T row for the user is deleted and one row
        /// per group is inserted. A null or empty array changes nothing.
        /// </summary>
        public void SaveFormGroupMapping(User record, OracleCommand command)
        {
            if (record.FormGroups != null && record.FormGroups.Length > 0)
            {
                foreach (UserFormGroupMapping g in record.FormGroups)
                {
                    g.USERID = record.USERID;
                }
                {
                    string deleteQry = "delete from USER_FORM_GROUP_MAPPING_T where USERID='" + record.USERID.ToString() + "'";
                    DB.ExecuteDML(deleteQry,command);
                    foreach (UserFormGroupMapping g in record.FormGroups)
                    {
                        deleteQry = "insert into USER_FORM_GROUP_MAPPING_T (USERID,GROUP_ID) values ('" + g.USERID.ToString() + "','" + g.GROUP_ID.ToString() + "')";
                        DB.ExecuteDML(deleteQry,command);
                    }
                }
            }
        }
        #endregion "Forms Group"


    }
}
