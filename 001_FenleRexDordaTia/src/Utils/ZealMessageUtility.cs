/*
 * Queues outgoing email and SMS as rows in Oracle message tables, sends email straight over SMTP,
 * and updates the status of queued messages. The SendEmail overloads build a Pending
 * EmailMessageDataModel and hand it to InsertEmailData. When the email tag is "yes",
 * InsertEmailData takes the next MESSAGE_ID and writes a row to EMAIL_MESSAGES_T and a row to
 * EMAIL, using the caller's OracleCommand if one is given. For direct sending, PrepareMessage
 * turns the model into a MailMessage, and SendDirectEmail or SendDirectEmailAsync deliver it using
 * the SMTP server, port and sender address that GetEmailCredentials reads from SM_EMAIL_TYPES_T
 * for the model's email type. The class keeps no state of its own, and the remaining helpers
 * resolve the path of a per-organisation template file and read it.
 */
using System;
using System.Net.Mail;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.BelvaVia.Utils;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using System.Linq;
using System.Net;
using System.Configuration;
using System.Data.OleDb;
using System.Globalization;


namespace FenleRex.DordaTia.Utils
{
    public class ZealMessageUtility
    {
        
        /// <summary>
        /// Builds a Pending model of type ZEAL_SHARIAH with no CC and passes null for the command.
        /// The optional fields such as REF_NO, GROUP_CODE and TEMPLATE_ID keep the model's defaults
        /// and are written as they are.
        /// </summary>
        public static void SendEmail(string RecipientEmail, string Subject, string Body)
        {
            FenleRex.DordaTia.Models.EmailMessageDataModel EmailModel = new FenleRex.DordaTia.Models.EmailMessageDataModel();
            EmailModel.SUBJECT = Subject;
            EmailModel.BODY = Body;
            // This sender is only stored in the queue row. A direct send takes its From address
            // from the credentials row instead (see PrepareMessage).
            EmailModel.FROMEMAIL = CacheManager.GetReserveWord("DEFAULT_SENDER_EMAIL");
            EmailModel.TOEMAIL = RecipientEmail;
            EmailModel.STATUS_ID = ZealMessageStatus.Pending;
            EmailModel.EMAIL_TYPE_ID = ZealEmailTypesEnum.ZEAL_SHARIAH;
            EmailModel.REASON = "Email in Pending";
            EmailModel.HOLD_TAG = "N";
            LogHelper.WriteInfo("************************************************** Sending Email.. ");
            LogHelper.WriteInfo("Message Details:  " + JsonConvert.SerializeObject(EmailModel));
            // Any exception from the insert propagates, so the next line runs only after
            // InsertEmailData returns. It also runs when emails are disabled and no row was
            // written.
            InsertEmailData(EmailModel, null);
            LogHelper.WriteInfo("************************************************** Email Sent Successfully to Email Service.. ");
        }
        
        /// <summary>
        /// Defaults to no CC and the INFO type, and forwards the caller's command so the inserts
        /// run through it.
        /// </summary>
        public static void SendEmail(string RecipientEmail, string Subject, string Body, OracleCommand command)
        {
            SendEmail(RecipientEmail, null, Subject, Body, ZealEmailTypesEnum.INFO, command);
        }

        /// <summary>
        /// Same construction as the three-argument overload, but it adds CC, lets the caller choose
        /// the type, and passes the caller's command through.
        /// </summary>
        public static void SendEmail(string RecipientEmail, string CCEmail, string Subject, string Body, ZealEmailTypesEnum EmailType, OracleCommand command)
        {
            FenleRex.DordaTia.Models.EmailMessageDataModel EmailModel = new FenleRex.DordaTia.Models.EmailMessageDataModel();
            EmailModel.SUBJECT = Subject;
            EmailModel.BODY = Body;
            EmailModel.FROMEMAIL = CacheManager.GetReserveWord("DEFAULT_SENDER_EMAIL");
            EmailModel.TOEMAIL = RecipientEmail;
            EmailModel.EMAIL_CC = CCEmail;
            EmailModel.STATUS_ID = ZealMessageStatus.Pending;
            EmailModel.EMAIL_TYPE_ID = EmailType;
            EmailModel.REASON = "Email in Pending";
            EmailModel.HOLD_TAG = "N";
            LogHelper.WriteInfo("************************************************** Sending Email.. ");
            LogHelper.WriteInfo("Message Details:  " + JsonConvert.SerializeObject(EmailModel));
            InsertEmailData(EmailModel, command);
            LogHelper.WriteInfo("************************************************** Email Sent Successfully to Email Service.. ");
           
        }

        /// <summary>
        /// Convenience form with no CC, the INFO type and a null command. The overload it calls
        /// stores Pending as the status whatever Status holds.
        /// </summary>
        public static void InsertEmailData(string Body, string Subject, string FromEmail, string ToEmail, int Status, string Reason)
        {
            InsertEmailData(Body, Subject, FromEmail, ToEmail, null, Status, ZealEmailTypesEnum.INFO, Reason, null);
        }
        
        /// <summary>
        /// Writes only when PelnoLor.GetEmailTag() is non-null and equals "yes" in any letter case.
        /// Any other value logs that emails are disabled and returns without writing.
        /// </summary>
        public static void InsertEmailData(FenleRex.DordaTia.Models.EmailMessageDataModel EmailModel, OracleCommand command)
        {
            try
            {
                if (PelnoLor.GetEmailTag() != null && PelnoLor.GetEmailTag().ToLower() == "yes")
                { 
                    // Next id is the current maximum plus one, with NVL turning an empty table's
                    // null into 0. An empty table gives 1, and a maximum of 41 gives 42. The
                    // 1=:DEF_PARAM clause binds a value of 1, so it matches every row.
                    string Sql1 = "select " + DBSyntax.NVL + "(max(MESSAGE_ID),0)+1 from EMAIL_MESSAGES_T where 1=:DEF_PARAM ";
                    // An aggregate query returns exactly one row, so Rows[0][0] is always present.
                    // Its text is converted to the int id.
                    int MESSAGE_ID = System.Convert.ToInt32(DB.ExecuteQuery(Sql1, new OracleParameter[] { new OracleParameter("DEF_PARAM", 1) }, command).Rows[0][0].ToString());
                    List<OracleParameter> _parameter = new List<OracleParameter>();
                    _parameter.Add(new OracleParameter("MESSAGE_ID", MESSAGE_ID));
                    _parameter.Add(new OracleParameter("MESSAGE_TEXT", EmailModel.BODY));
                    _parameter.Add(new OracleParameter("SUBJECT", EmailModel.SUBJECT));
                    _parameter.Add(new OracleParameter("FROMEMAIL", EmailModel.FROMEMAIL));
                    _parameter.Add(new OracleParameter("TOEMAIL", EmailModel.TOEMAIL));
                    _parameter.Add(new OracleParameter("STATUS_ID", EmailModel.STATUS_ID));
                    _parameter.Add(new OracleParameter("REASON", EmailModel.REASON));
                    _parameter.Add(new OracleParameter("EMAIL_TYPE_ID", (int)EmailModel.EMAIL_TYPE_ID));
                    _parameter.Add(new OracleParameter("EMAIL_CC", EmailModel.EMAIL_CC));
                    _parameter.Add(new OracleParameter("REF_NO", EmailModel.REF_NO));
                    _parameter.Add(new OracleParameter("HOLD_TAG", EmailModel.HOLD_TAG));
                    _parameter.Add(new OracleParameter("GROUP_CODE", EmailModel.GROUP_CODE));
                    _parameter.Add(new OracleParameter("CATEGORY_CODE", EmailModel.CATEGORY_CODE));
                    _parameter.Add(new OracleParameter("EVENT_CODE", EmailModel.EVENT_CODE));
                    _parameter.Add(new OracleParameter("TEMPLATE_ID", EmailModel.TEMPLATE_ID));
                    _parameter.Add(new OracleParameter("OTHER_LANG_TAG", EmailModel.OTHER_LANG_TAG));
                    _parameter.Add(new OracleParameter("ATTACHMENT_PATH", EmailModel.ATTACHMENT_PATH));
                    _parameter.Add(new OracleParameter("RPT_GENERATED_TAG", EmailModel.RPT_GENERATED_TAG));
                    _parameter.Add(new OracleParameter("RPT_PARAMETERS", EmailModel.RPT_PARAMETERS));
                    // The audit columns come from the current user and from the database time
                    // obtained through the same command.
                    _parameter.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                    _parameter.Add(new OracleParameter("CREATION_DATE", DBSyntax.GetSysdateObject(command)));
                    // DAY_END_DATE is bound only when the model has it. It is read as
                    // day/month/four-digit year, so a string in another layout fails here and ends
                    // in the catch below.
                    if (!string.IsNullOrEmpty(EmailModel.DAY_END_DATE))
                        _parameter.Add(new OracleParameter("DAY_END_DATE", EmailModel.DAY_END_DATE.ToDateTime("dd/MM/yyyy")));
                    // EFFECTIVE_DATE is always bound. It is the database time when empty,
                    // otherwise an exact day/month/year parse in the invariant culture that throws
                    // FormatException on any other layout.
                    if (string.IsNullOrEmpty(EmailModel.EFFECTIVE_DATE))
                        _parameter.Add(new OracleParameter("EFFECTIVE_DATE", DBSyntax.GetSysdateObject(command)));
                    else
                        _parameter.Add(new OracleParameter("EFFECTIVE_DATE", DateTime.ParseExact(EmailModel.EFFECTIVE_DATE, "dd/MM/yyyy", CultureInfo.InvariantCulture)));

                    // The statement is built from the same parameter array that is then bound, so
                    // both calls must get an identical list. Adding or dropping a parameter above
                    // changes the inserted columns.
                    Sql1 = DB.GetInsertQueryFromParam("EMAIL_MESSAGES_T", _parameter.ToArray());
                    DB.ExecuteDML(Sql1, _parameter.ToArray(), command);

                    // The second insert copies a subset into EMAIL, whose columns are named STATUS
                    // and EMAILTYPE. MAILID is not set here, while UpdateMessageStatusEmail
                    // matches EMAIL rows by MAILID using the EMAIL_MESSAGES_T id.
                    OracleParameter[] _param = new OracleParameter[] {
                    new OracleParameter("BODY", EmailModel.BODY),
                    new OracleParameter("SUBJECT", EmailModel.SUBJECT),
                    new OracleParameter("FROMEMAIL", EmailModel.FROMEMAIL),
                    new OracleParameter("TOEMAIL", EmailModel.TOEMAIL),
                    new OracleParameter("STATUS", EmailModel.STATUS_ID),
                    new OracleParameter("REASON", EmailModel.REASON),
                new OracleParameter("EMAILTYPE", (int)EmailModel.EMAIL_TYPE_ID),
                new OracleParameter("EMAIL_CC", EmailModel.EMAIL_CC)};


                    Sql1 = @"insert into EMAIL(BODY,SUBJECT,FROMEMAIL,TOEMAIL,STATUS,REASON,EMAILTYPE,EMAIL_CC) " +
                        "VALUES(:BODY,:SUBJECT,:FROMEMAIL,:TOEMAIL,:STATUS,:REASON,:EMAILTYPE,:EMAIL_CC) ";
                    DB.ExecuteDML(Sql1, _param, command);

                    LogHelper.WriteInfo(" Email Sent to Que Successfully for " + EmailModel.SUBJECT);
                }
                else
                {
                    LogHelper.WriteToLog("************** Emails are Disabled! Check email_tag in config file.. ", false);
                }
            }
            catch(Exception ex)
            {
                // Logs the subject and the full exception, then throws a plain Exception carrying
                // only the message. The original exception type and stack trace are therefore not
                // part of what the caller catches.
                string Msg = "Unable to Send Email for " + EmailModel.SUBJECT + ", Please Try Again Later..";
                LogHelper.WriteInfo(Msg + ", See Error Log File for Detail ");
                LogHelper.WriteError(Msg);
                LogHelper.WriteError(ex);
                throw new Exception(ex.Message); 
            }
        }
        
        /// <summary>
        /// Needs non-empty TOEMAIL, SUBJECT and BODY, throwing CustomException for the first one
        /// missing. The address lists are split on ';', and every segment is added as an address,
        /// so each piece must be a valid address. A trailing ';' yields an empty segment, which the
        /// collection rejects.
        /// </summary>
        public static MailMessage PrepareMessage(FenleRex.DordaTia.Models.EmailMessageDataModel EmailModel)
        {
            MailMessage Message = new MailMessage();
            if (string.IsNullOrEmpty(EmailModel.TOEMAIL))
                throw new CustomException("TOEMAIL not found ");
            if (string.IsNullOrEmpty(EmailModel.SUBJECT))
                throw new CustomException("SUBJECT not found ");
            if (string.IsNullOrEmpty(EmailModel.BODY))
                throw new CustomException("BODY not found ");

            var AllUsersEmail = EmailModel.TOEMAIL.Split(';');
            // Credentials are looked up here for the sender address, and again by the send methods
            // for the server settings.
            FenleRex.DordaTia.Models.EmailCredentials EmailCredentials = GetEmailCredentials(EmailModel.EMAIL_TYPE_ID);
            string en_email = EmailCredentials.Email;
            string pas = EmailCredentials.Password;
            if (AllUsersEmail.Length == 1)
            {
                var ToEmail = AllUsersEmail[0];
                Message.To.Add(ToEmail);
            }
            else
            {
                foreach (var ToEmail in AllUsersEmail)
                {
                    Message.To.Add(ToEmail);
                }
            }
            // The From address is the credentials row's EMAIL, not the model's FROMEMAIL.
            Message.From = new MailAddress(en_email);
            Message.Subject = EmailModel.SUBJECT;
            // CC is skipped when it is empty or contains "NOT" anywhere (case-sensitive), so a
            // value such as "NOTHING" suppresses it entirely.
            if (!string.IsNullOrEmpty(EmailModel.EMAIL_CC) && !EmailModel.EMAIL_CC.Contains("NOT"))
            {
                var AllCCEmail = EmailModel.EMAIL_CC.Split(';');
                if (AllCCEmail.Length == 1)
                {
                    var CCEmail = AllCCEmail[0];
                    Message.CC.Add(CCEmail);
                }
                else
                {
                    foreach (var CCEmail in AllCCEmail)
                    {
                        Message.CC.Add(CCEmail);
                    }
                }
            }
            // BCC follows the same rule as CC: skipped when empty or containing "NOT", otherwise
            // split on ';'.
            if (!string.IsNullOrEmpty(EmailModel.EMAIL_BCC) && !EmailModel.EMAIL_BCC.Contains("NOT"))
            {
                var AllBCCEmail = EmailModel.EMAIL_BCC.Split(';');
                if (AllBCCEmail.Length == 1)
                {
                    var BCCEmail = AllBCCEmail[0];
                    Message.Bcc.Add(BCCEmail);
                }
                else
                {
                    foreach (var BCCEmail in AllBCCEmail)
                    {
                        Message.Bcc.Add(BCCEmail);
                    }
                }
            }
            // Each ';'-separated path is read fully into memory and attached under its bare file
            // name. A missing or unreadable file throws, and no message is returned.
            if (!string.IsNullOrEmpty(EmailModel.ATTACHMENT_PATH))
            {
                var AllAttachments = EmailModel.ATTACHMENT_PATH.Split(';');
                foreach (var _attachment in AllAttachments)
                {
                    byte[] EmailFile = File.ReadAllBytes(_attachment);
                    MemoryStream _memorystream = new MemoryStream(EmailFile);
                    Message.Attachments.Add(new Attachment(_memorystream, Path.GetFileName(_attachment)));
                }
            }
            Message.Body = EmailModel.BODY;
            // The body is always sent as HTML, so plain text loses its line breaks unless it
            // carries markup.
            Message.IsBodyHtml = true;
            return Message;
        }
        
        /// <summary>
        /// Builds the message with PrepareMessage, then connects to the type's SMTP server and port
        /// with SSL enabled. It authenticates with the row's address and decrypted password, which
        /// PrepareMessage has already required to be present.
        /// </summary>
        public static void SendDirectEmail(FenleRex.DordaTia.Models.EmailMessageDataModel EmailModel)
        {
            try
            {
                LogHelper.WriteInfo("Sending Email for " + EmailModel.SUBJECT + " ");
                FenleRex.DordaTia.Models.EmailCredentials EmailCredentials = GetEmailCredentials(EmailModel.EMAIL_TYPE_ID);
                MailMessage Message = PrepareMessage(EmailModel);
                SmtpClient ZealEmail = new SmtpClient(EmailCredentials.SMTPServer);
                ZealEmail.Port = EmailCredentials.SMTPPort;
                ZealEmail.UseDefaultCredentials = true;
                ZealEmail.Credentials = new NetworkCredential(EmailCredentials.Email, EmailCredentials.Password);
                ZealEmail.EnableSsl = true;
                // This is a synchronous send. Any SMTP failure is logged and rethrown as a
                // CustomException that carries only a generic message.
                ZealEmail.Send(Message);
                LogHelper.WriteInfo(" Email Sent Successfully for " + EmailModel.SUBJECT);
            }
            catch (Exception ex)
            {
                string Msg = "Unable to Send Email for " + EmailModel.SUBJECT + ", Please Try Again Later..";
                LogHelper.WriteInfo(Msg + ", See Error Log File for Detail ");
                LogHelper.WriteError(Msg);
                LogHelper.WriteError(ex);
                throw new CustomException(Msg);
            }
        }
        
        /// <summary>
        /// Same setup as SendDirectEmail, but SendAsync returns before delivery. Only setup
        /// failures (credentials, message building, client creation) reach the catch, and the
        /// outcome of the send itself goes only to SendCompletedCallback. The subject is passed as
        /// the user state so the callback can name the message.
        /// </summary>
        public static void SendDirectEmailAsync(FenleRex.DordaTia.Models.EmailMessageDataModel EmailModel)
        {
            try
            {
                LogHelper.WriteInfo("Sending Email Async for " + EmailModel.SUBJECT + " ");
                FenleRex.DordaTia.Models.EmailCredentials EmailCredentials = GetEmailCredentials(EmailModel.EMAIL_TYPE_ID);
                MailMessage Message = PrepareMessage(EmailModel);
                SmtpClient ZealEmail = new SmtpClient(EmailCredentials.SMTPServer);
                ZealEmail.Port = EmailCredentials.SMTPPort;
                ZealEmail.UseDefaultCredentials = true;
                ZealEmail.Credentials = new NetworkCredential(EmailCredentials.Email, EmailCredentials.Password);
                ZealEmail.EnableSsl = true;
                // The handler is attached to a new client created for this call, so each callback
                // belongs to exactly one message.
                ZealEmail.SendCompleted += new SendCompletedEventHandler(SendCompletedCallback);
                ZealEmail.SendAsync(Message, Message.Subject);
            }
            catch (Exception ex)
            {
                string Msg = "Unable to Send Email Async for " + EmailModel.SUBJECT + ", Please Try Again Later..";
                LogHelper.WriteInfo(Msg + ", See Error Log File for Detail ");
                LogHelper.WriteError(Msg);
                LogHelper.WriteError(ex);
                throw new CustomException(Msg);
            }
        }
        
        /// <summary>
        /// Recovers the subject from UserState and logs one of three outcomes: cancelled, failed or
        /// sent. A failure is only written to the error log and is never rethrown to any caller.
        /// </summary>
        private static void SendCompletedCallback(object sender, AsyncCompletedEventArgs e)
        {
            string Subject = (string)e.UserState;
            if (e.Cancelled)
            {
                LogHelper.WriteInfo(" Email Async Sent Cancelled for " + Subject + " ");
            }
            else if (e.Error != null)
            {
                LogHelper.WriteError(string.Format(" Unable to Send Email Async for {0} Error: {1}", Subject, e.Error));
            }
            else
            {
                LogHelper.WriteInfo(" Email Async Sent Successfully for " + Subject);
            }
        }
       
        /// <summary>
        /// Checks the email tag itself and then calls InsertEmailData, which checks it again.
        /// Unlike SendEmail it leaves HOLD_TAG unset, so the model's default is what gets stored.
        /// </summary>
        public static void InsertEmailData(string Body, string Subject, string FromEmail, string ToEmail, string CCEmail, int Status, ZealEmailTypesEnum EmailType, string Reason, OracleCommand command)
        {
            if (PelnoLor.GetEmailTag() != null && PelnoLor.GetEmailTag().ToLower() == "yes")
            {
                try
                {
                    FenleRex.DordaTia.Models.EmailMessageDataModel EmailModel = new FenleRex.DordaTia.Models.EmailMessageDataModel();
                    EmailModel.SUBJECT = Subject;
                    EmailModel.BODY = Body;
                    EmailModel.FROMEMAIL = CacheManager.GetReserveWord("DEFAULT_SENDER_EMAIL");
                    EmailModel.TOEMAIL = ToEmail;
                    EmailModel.EMAIL_CC = CCEmail;
                    EmailModel.STATUS_ID = ZealMessageStatus.Pending;
                    EmailModel.EMAIL_TYPE_ID = EmailType;
                    EmailModel.REASON = Reason;
                    InsertEmailData(EmailModel, command);
                }
                catch (Exception ex)
                {
                    string Msg = "Unable to Send Email for " + Subject + ", Please Try Again Later..";
                    LogHelper.WriteError(ex);
                    // As in the model overload, only the message text is rethrown. The full
                    // exception goes to the error log first.
                    throw new Exception(ex.Message);
                }
            }
            else
            {
                LogHelper.WriteInfo("************** Emails are Disabled! Check email_tag in config file.. ");
            }
        }
        
        /// <summary>
        /// Turns placeholder tokens back into characters: "_sp_" becomes a space, "_and_" becomes
        /// "&amp;", "&amp;#39;" becomes an apostrophe and "amp;" is dropped. It then keeps the text
        /// after the last '/'. Order matters: "docs/My_sp_File_and_amp;x.pdf" becomes "docs/My
        /// File&amp;amp;x.pdf", then "docs/My File&amp;x.pdf", and finally "My File&amp;x.pdf".
        /// Null or empty input is returned unchanged.
        /// </summary>
        public static string GetFormattedFileName(string FinalFileName)
        {
            if (string.IsNullOrEmpty(FinalFileName))
                return FinalFileName;
            if (FinalFileName.Contains("_sp_"))
                FinalFileName = FinalFileName.Replace("_sp_", " ");

            if (FinalFileName.Contains("_and_"))
                FinalFileName = FinalFileName.Replace("_and_", "&");

            if (FinalFileName.Contains("&#39;"))
                FinalFileName = FinalFileName.Replace("&#39;", "'");

            // Every "amp;" is removed wherever it appears, not only as part of "&amp;".
            if (FinalFileName.Contains("amp;"))
                FinalFileName = FinalFileName.Replace("amp;", "");

            if (FinalFileName.Contains("/"))
            {
                // Only '/' is treated as a separator. A name ending in '/' leaves an empty last
                // segment, so an empty string is returned.
                var FileNames = FinalFileName.Split('/');
                FinalFileName = FileNames[FileNames.Length - 1].Replace("/", "");
            }
            return FinalFileName;
        }
        
        /// <summary>
        /// Returns an empty list when the org's EmailTemplates.json is absent. Malformed JSON
        /// throws from the deserializer, and a file whose content is the JSON literal null returns
        /// null.
        /// </summary>
        public static List<EmailMessageDataModel> GetUrduMessages(string OrgId)
        {
            string UrduFilePath = GetGetUrduMessageUploadPath(OrgId, "EmailTemplates.json");
            List<EmailMessageDataModel> ActionResult = new List<EmailMessageDataModel>();
            if (File.Exists(UrduFilePath))
                ActionResult = JsonConvert.DeserializeObject<List<EmailMessageDataModel>>(File.ReadAllText(UrduFilePath));
            return ActionResult;
        }

        /// <summary>
        /// Resolves a file in two folder trees, each with an org subfolder. The first root comes
        /// from the urdu_upload_path app setting and the second from the URDU_UPLOAD_PATH reserve
        /// word. Both trees are created if absent, even when only reading, and the path returned is
        /// always the one under the reserve-word root. If the app setting is missing, creating its
        /// directory throws.
        /// </summary>
        public static string GetGetUrduMessageUploadPath(string OrgId, string FinalFileName)
        {
            // The name goes through the same token decoding as attachment names, so only its last
            // '/' segment is used.
            FinalFileName = GetFormattedFileName(FinalFileName);
            string StoragePath = ConfigurationManager.AppSettings["urdu_upload_path"];
            bool exists = Directory.Exists(StoragePath);
            if (!exists)
                Directory.CreateDirectory(StoragePath);
            string OrgPath = Path.Combine(StoragePath, OrgId);
            exists = Directory.Exists(OrgPath);
            if (!exists)
                Directory.CreateDirectory(OrgPath);
            string FinalFilePath = Path.Combine(OrgPath, FinalFileName);

            // This is the target folder, taken from the reserve word. The file is copied from the
            // config path only when the target has no copy yet and the config path has one, so an existing target file is
            // never overwritten.
            StoragePath = CacheManager.GetReserveWord("URDU_UPLOAD_PATH");
            exists = Directory.Exists(StoragePath);
            if (!exists)
                Directory.CreateDirectory(StoragePath);
            OrgPath = Path.Combine(StoragePath, OrgId);
            exists = Directory.Exists(OrgPath);
            if (!exists)
                Directory.CreateDirectory(OrgPath);
            string FinalFilePath1 = Path.Combine(OrgPath, FinalFileName);
            if (!File.Exists(FinalFilePath1) && File.Exists(FinalFilePath))
                File.Copy(FinalFilePath, FinalFilePath1);
            LogHelper.WriteInfo("UrduMessages: OldPath " + FinalFilePath + " NewPath " + FinalFilePath1);
            return FinalFilePath1;
        }
        
        /// <summary>
        /// Mirrors the email queue insert for SMS, gated on PelnoLor.GetSMSTag() being "yes" in any
        /// letter case. It has no try/catch, so query, parse and insert errors reach the caller
        /// unchanged. Unlike the email path it stores RETRY_COUNT and ORG_ID from the model and has
        /// no DAY_END_DATE.
        /// </summary>
        public static void InsertSMSData(FenleRex.DordaTia.Models.SMSMessageDataModel SMSModel, OracleCommand command)
        {
            if (PelnoLor.GetSMSTag() != null && PelnoLor.GetSMSTag().ToLower() == "yes")
            {
                // Same max-plus-one numbering as email, but over SMS_MESSAGES_T, so the two tables
                // number their rows independently.
                string Sql1 = "select " + DBSyntax.NVL + "(max(MESSAGE_ID),0)+1 from SMS_MESSAGES_T where 1=:DEF_PARAM ";
                int MESSAGE_ID = System.Convert.ToInt32(DB.ExecuteQuery(Sql1, new OracleParameter[] { new OracleParameter("DEF_PARAM", 1) }, command).Rows[0][0].ToString());
                List<OracleParameter> _parameter = new List<OracleParameter>();
                _parameter.Add(new OracleParameter("MESSAGE_ID", MESSAGE_ID));
                _parameter.Add(new OracleParameter("MESSAGE_TEXT", SMSModel.MESSAGE_TEXT));
                _parameter.Add(new OracleParameter("MOBILE_NO", SMSModel.MOBILE_NO));
                _parameter.Add(new OracleParameter("STATUS_ID", SMSModel.STATUS_ID));
                 _parameter.Add(new OracleParameter("RETRY_COUNT", SMSModel.RETRY_COUNT));
                _parameter.Add(new OracleParameter("REASON", SMSModel.REASON));
                _parameter.Add(new OracleParameter("REF_NO", SMSModel.REF_NO));
                _parameter.Add(new OracleParameter("HOLD_TAG", SMSModel.HOLD_TAG));
                _parameter.Add(new OracleParameter("GROUP_CODE", SMSModel.GROUP_CODE));
                _parameter.Add(new OracleParameter("CATEGORY_CODE", SMSModel.CATEGORY_CODE));
                _parameter.Add(new OracleParameter("EVENT_CODE", SMSModel.EVENT_CODE));
                _parameter.Add(new OracleParameter("TEMPLATE_ID", SMSModel.TEMPLATE_ID));
                _parameter.Add(new OracleParameter("OTHER_LANG_TAG", SMSModel.OTHER_LANG_TAG));
                _parameter.Add(new OracleParameter("ATTACHMENT_PATH", SMSModel.ATTACHMENT_PATH));
                _parameter.Add(new OracleParameter("ORG_ID", SMSModel.ORG_ID));
                _parameter.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                _parameter.Add(new OracleParameter("CREATION_DATE", DBSyntax.GetSysdateObject(command)));
                // Same rule as for email: database time when empty, otherwise an exact
                // day/month/four-digit-year parse that throws on any other layout.
                if (string.IsNullOrEmpty(SMSModel.EFFECTIVE_DATE))
                _parameter.Add(new OracleParameter("EFFECTIVE_DATE", DBSyntax.GetSysdateObject(command)));
                else
                 _parameter.Add(new OracleParameter("EFFECTIVE_DATE", DateTime.ParseExact(SMSModel.EFFECTIVE_DATE, "dd/MM/yyyy", CultureInfo.InvariantCulture)));

                // As with email, the same array drives both the generated insert and its bind
                // values.
                Sql1 = DB.GetInsertQueryFromParam("SMS_MESSAGES_T", _parameter.ToArray());
                DB.ExecuteDML(Sql1, _parameter.ToArray(), command);
            }
            else
            {
                LogHelper.WriteInfo("************** SMS are Disabled! Check sms_tag in config file.. ");
            }
        }

        /// <summary>
        /// Sets the same status and reason in EMAIL_MESSAGES_T (by MESSAGE_ID) and in EMAIL (by
        /// MAILID), both through the caller's command. RETRY_COUNT is bumped only when the new
        /// status is Pending, with NVL treating null as 0, so null becomes 1 and 2 becomes 3. Other
        /// statuses leave it unchanged.
        /// </summary>
        public static void UpdateMessageStatusEmail(int MessageId, int StatusId, string Reason, OracleCommand command)
        {
            OracleParameter[] _parameter = new OracleParameter[] { new OracleParameter("STATUS_ID", StatusId), new OracleParameter("REASON", Reason), new OracleParameter("MESSAGE_ID", MessageId)};
            StringBuilder Sql = new StringBuilder("update EMAIL_MESSAGES_T set STATUS_ID= :STATUS_ID, REASON=:REASON  ") ;
            if (StatusId == ZealMessageStatus.Pending)
                Sql.Append(" ,RETRY_COUNT= "+ DBSyntax.NVL + "(RETRY_COUNT,0)+1 ");         
            Sql.Append(" where MESSAGE_ID=:MESSAGE_ID ");
            DB.ExecuteDML(Sql.ToString(), _parameter, command);
            //Update in Email Table
            _parameter = new OracleParameter[] { new OracleParameter("STATUS_ID", StatusId), new OracleParameter("REASON", Reason), new OracleParameter("MESSAGE_ID", MessageId) };
            Sql = new StringBuilder("update EMAIL set STATUS = :STATUS_ID, REASON=:REASON ");
            if (StatusId == ZealMessageStatus.Pending)
                Sql.Append(" ,RETRY_COUNT= " + DBSyntax.NVL + "(RETRY_COUNT,0)+1 ");
            Sql.Append(" where MAILID=:MESSAGE_ID ");
            DB.ExecuteDML(Sql.ToString(), _parameter, command);
        }

        /// <summary>
        /// SMS counterpart that updates SMS_MESSAGES_T only, with the same Pending-only RETRY_COUNT
        /// increment.
        /// </summary>
        public static void UpdateMessageStatusSMS(int MessageId, int StatusId, string Reason, OracleCommand command)
        {
            OracleParameter[] _parameter = new OracleParameter[] { new OracleParameter("STATUS_ID", StatusId), new OracleParameter("REASON", Reason), new OracleParameter("MESSAGE_ID", MessageId) };
            StringBuilder Sql = new StringBuilder("update SMS_MESSAGES_T set STATUS_ID= :STATUS_ID, REASON=:REASON ");
            if (StatusId == ZealMessageStatus.Pending)
                Sql.Append(" ,RETRY_COUNT= " + DBSyntax.NVL + "(RETRY_COUNT,0)+1 ");
            Sql.Append(" where MESSAGE_ID=:MESSAGE_ID ");
            DB.ExecuteDML(Sql.ToString(), _parameter, command);
        }
        
        public static EmailCredentials GetEmailCredentials(ZealEmailTypesEnum EmailType)
        {
            EmailCredentials ActionResult = new EmailCredentials();
            /*
             * EMAIL
             * EMAIL_PWD
             * SMTP_SERVER
             * SMTP_PORT
             * EMAIL_TO
             * EMAIL_CC
             * EMAIL_BCC
             * TYPE_ID
             */
            string Sql = @"select EMAIL, EMAIL_PWD, SMTP_SERVER, SMTP_PORT, EMAIL_TO, EMAIL_CC, EMAIL_BCC from SM_EMAIL_TYPES_T where TYPE_ID = :TYPE_ID ";
            // Reads the sender row for this type, not inside the caller's command or transaction.
            // Only the first matching row is used. No row, an empty server, port 0 (including a
            // value that doesn't parse) or an empty address or decrypted password each throw a
            // CustomException naming the type.
            DataTable _dr = DB.ExecuteQuery(Sql, new OracleParameter[] { new OracleParameter("TYPE_ID", (int)EmailType) });
            if (_dr.Rows.Count > 0)
            {
                DataRow _row = _dr.Rows[0];
                ActionResult.SMTPServer = _row["SMTP_SERVER"].ToString();
                if (string.IsNullOrEmpty(ActionResult.SMTPServer))
                    throw new CustomException("Sender SMTP_SERVER not found for Type: " + (int)EmailType);
                ActionResult.SMTPPort = _row["SMTP_PORT"].ToString().ToInt32();
                if (ActionResult.SMTPPort == 0)
                    throw new CustomException("Sender SMTP_PORT not found for Type: " + (int)EmailType);
                ActionResult.Email = _row["EMAIL"].ToString();
                if (string.IsNullOrEmpty(ActionResult.Email))
                    throw new CustomException("Sender EMAIL not found for Type: " + (int)EmailType);
                ActionResult.Password = ZealEncryption.Decrypt(_row["EMAIL_PWD"].ToString());
                if (string.IsNullOrEmpty(ActionResult.Password))
                    throw new CustomException("Sender PASSWORD not found for Type: " + (int)EmailType);
                // The recipient columns are copied without checks, and a null column comes back as
                // an empty string from ToString.
                ActionResult.EmailTo = _row["EMAIL_TO"].ToString();
                ActionResult.EmailCC = _row["EMAIL_CC"].ToString();
                ActionResult.EmailBCC = _row["EMAIL_BCC"].ToString();
            }
            else
                throw new CustomException("Sender Credentials not found for Type: " + (int)EmailType);
            return ActionResult;
        }
    }
}
