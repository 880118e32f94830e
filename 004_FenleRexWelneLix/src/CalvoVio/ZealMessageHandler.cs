/*
 * Queues outgoing email, SMS and courier messages by filling a row from EMAIL_TEMPLATES_T with
 * placeholder values. Each send method follows the same path. It loads the template through
 * GetTemplate, logs and returns when there is none, then builds a model and sets its hold tag from
 * the caller's flag. The email and SMS paths then let the IL_EVENT_SETUP_T release tag clear that
 * hold. Finally it inserts the record, either on the caller's command or inside
 * TransactionHandler.ExecuteTransaction. When a template has an other-language body, email and SMS
 * add a second record carrying the placeholders as JSON. UpdateUrduMessage separately rewrites a
 * per-organisation JSON file of other-language bodies.
 */
namespace FenleRex.WelneLix.CalvoVio
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;

    using Newtonsoft.Json;

    using Oracle.ManagedDataAccess.Client;

    using FenleRex.DordaTia.Models;
    using FenleRex.DordaTia.Utils;
    using FenleRex.BelvaVia.Utils;
    using FenleRex.WelneLix.Models.ILAS;

    public class ZealMessageHandler
    {
        #region Methods

        /// <summary>
        /// Binds the id as a parameter and returns every matching row. Callers read only the first
        /// row and treat zero rows as "no template".
        /// </summary>
        public static DataTable GetTemplate(int templateId)
        {
            OracleParameter[] parameters = new OracleParameter[1] { new OracleParameter("TEMPLATE_ID", templateId) };
            string sql = "select * from EMAIL_TEMPLATES_T where TEMPLATE_ID= :TEMPLATE_ID ";
            DataTable Template = DB.ExecuteQuery(sql, parameters);
            return Template;
        }

        /// <summary>
        /// Builds a pending text email and queues it through ZealMessageUtility.InsertEmailData.
        /// Placeholders are substituted in the body and the other-language body, but not in the
        /// subject. A missing template only logs and returns. A null placeHolders dictionary fails
        /// in the foreach.
        /// </summary>
        public static void SendEmail(string email, string RefNo, Dictionary<string, string> placeHolders, int TemplateId, OracleCommand command = null, bool HoldTag = false, int GroupCode = 0, int CategoryCode = 0, int EventCode = 0, int OrgId = 0, string EffectiveDate = null, string AttachmentPath = null, DocMessagingEventDataModel ReportParametersModel = null, string DayEndDate = null)
        {
            string message_line = "";
            string message_other_lanuage = "";
            string subject_line = "";
            DataTable EmailTemplate = GetTemplate(TemplateId);
            if (EmailTemplate.Rows.Count > 0)
            {
                message_line += EmailTemplate.Rows[0]["TEMPLATE_BODY"].ToString();
                message_other_lanuage += EmailTemplate.Rows[0]["TEMPLATE_BODY_OTHER_LANG"].ToString();
                subject_line += EmailTemplate.Rows[0]["TEMPLATE_SUBJECT"].ToString();

                // Each key is replaced literally wherever it occurs, in dictionary order, so a
                // value containing a later key is replaced again. For example, the pair "[AMT]" ->
                // "500" turns "Pay [AMT]" into "Pay 500".
                foreach (var hhh in placeHolders)
                {
                    message_line = message_line.Replace(hhh.Key, hhh.Value);
                    // The substituted other-language text is only tested for emptiness further
                    // down. The second record stores the placeholder JSON instead.
                    message_other_lanuage = message_other_lanuage.Replace(hhh.Key, hhh.Value);
                }
            }
            else
            {
                LogHelper.WriteInfo("Email Template not Found for: GroupCode: " + GroupCode + ", CategoryCode: " + CategoryCode + ", EventCode: " + EventCode + ", TemplateId: " + TemplateId);
                return;
            }

            // This check runs after the template lookup, so a missing template returns quietly
            // even when the address is empty.
            if (string.IsNullOrEmpty(email))
                throw new CustomException("Email Not Found");

            EmailMessageDataModel EmailModel = new EmailMessageDataModel();
            EmailModel.ORG_ID = OrgId;
            EmailModel.REF_NO = RefNo;
            EmailModel.SUBJECT = subject_line;
            EmailModel.TOEMAIL = email;
            EmailModel.BODY = message_line;
            EmailModel.STATUS_ID = ZealMessageStatus.Pending;
            EmailModel.EMAIL_TYPE_ID = ZealEmailTypesEnum.TEXT;
            EmailModel.GROUP_CODE = GroupCode;
            EmailModel.CATEGORY_CODE = CategoryCode;
            EmailModel.EVENT_CODE = EventCode;
            EmailModel.TEMPLATE_ID = TemplateId;
            EmailModel.EFFECTIVE_DATE = EffectiveDate;
            EmailModel.ATTACHMENT_PATH = AttachmentPath;
            // DAY_END_DATE defaults to the current date in the DD_MM_YYYY format. A non-empty
            // DayEndDate replaces it as given, without parsing.
            EmailModel.DAY_END_DATE = DateTime.Now.ToString(DateFormats.DD_MM_YYYY);
            if (!string.IsNullOrEmpty(DayEndDate))
                EmailModel.DAY_END_DATE = DayEndDate;
            // Report parameters are stored only when a report path is present; the whole model is
            // then serialized to JSON.
            if (ReportParametersModel != null && !string.IsNullOrEmpty(ReportParametersModel.ReportPath))
            {
                EmailModel.RPT_GENERATED_TAG = "N";
                EmailModel.RPT_PARAMETERS = JsonConvert.SerializeObject(ReportParametersModel);
            }

            // The hold starts from the caller's HoldTag flag. The release lookup below can only
            // clear it, never set it.
            EmailModel.HOLD_TAG = "N";
            if (HoldTag)
                EmailModel.HOLD_TAG = "Y";

            // The four integer codes are appended into the SQL text, and the query runs with the
            // caller's command argument. The first column of the first row is read as the release
            // tag.
            StringBuilder sqlRelease = new StringBuilder("SELECT RELEASE_TAG FROM IL_EVENT_SETUP_T WHERE EVENT_CODE=").Append(EmailModel.EVENT_CODE).Append("AND GROUP_CODE=").Append(EmailModel.GROUP_CODE).Append("AND CATEGORY_CODE=").Append(EmailModel.CATEGORY_CODE).Append("AND ORG_ID=").Append(EmailModel.ORG_ID);
            DataTable dtRelease = DB.ExecuteQuery(sqlRelease.ToString(), command);
            // A release tag of "Y" forces HOLD_TAG to "N" even when HoldTag was true. No row, or
            // any other value, keeps the caller's choice.
            if (dtRelease.Rows.Count > 0)
            {
                string releaseTag = dtRelease.Rows[0][0].ToString();
                if (releaseTag == "Y")
                    EmailModel.HOLD_TAG = "N";
            }

            // With no caller command, both inserts run in the delegate given to
            // TransactionHandler.ExecuteTransaction, which supplies the command. Otherwise they
            // run on the caller's command.
            if (command == null)
            {
                TransactionHandler transactionHandler = new TransactionHandler();
                TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand cmd)
                {
                    ZealMessageUtility.InsertEmailData(EmailModel, cmd);
                    // The same model object is reused, so this block must follow the first insert.
                    // Report fields are cleared, OTHER_LANG_TAG is set and BODY becomes the
                    // placeholders as JSON, e.g. {"[AMT]":"500"}.
                    if (!string.IsNullOrEmpty(message_other_lanuage))
                    {
                        EmailModel.RPT_GENERATED_TAG = null;
                        EmailModel.RPT_PARAMETERS = null;
                        EmailModel.OTHER_LANG_TAG = "Y";
                        EmailModel.BODY = JsonConvert.SerializeObject(placeHolders);
                        ZealMessageUtility.InsertEmailData(EmailModel, cmd);
                    }
                };
                transactionHandler.ExecuteTransaction(transactionBody);
            }
            else
            {
                ZealMessageUtility.InsertEmailData(EmailModel, command);
                if (!string.IsNullOrEmpty(message_other_lanuage))
                {
                    EmailModel.RPT_GENERATED_TAG = null;
                    EmailModel.RPT_PARAMETERS = null;
                    EmailModel.OTHER_LANG_TAG = "Y";
                    EmailModel.BODY = JsonConvert.SerializeObject(placeHolders);
                    ZealMessageUtility.InsertEmailData(EmailModel, command);
                }
            }
        }

        /// <summary>
        /// Loads the organisation's stored other-language messages, sets the new body on entries
        /// whose TEMPLATE_ID matches, and appends a new entry if none matched. It then writes the
        /// list to EmailTemplates.json. With an empty body the list is written back unchanged. With
        /// a non-empty body, TemplateId must parse as an integer or Convert.ToInt32 throws; a null
        /// TemplateId converts to 0.
        /// </summary>
        public static void UpdateUrduMessage(string OrgId, string TemplateId, string OtherLanguageBody)
        {
            string otherLangMessageFilePath = ZealMessageUtility.GetGetUrduMessageUploadPath(OrgId, "EmailTemplates.json");
            List<EmailMessageDataModel> urduMessageList = ZealMessageUtility.GetUrduMessages(OrgId);

            bool tagFound = false;
            if (!string.IsNullOrEmpty(OtherLanguageBody))
            {
                // Every matching entry is updated, not just the first, so duplicate template ids
                // in the file all receive the body.
                foreach (EmailMessageDataModel urduMessage in urduMessageList)
                {
                    if (urduMessage.TEMPLATE_ID == Convert.ToInt32(TemplateId))
                    {
                        urduMessage.BODY = OtherLanguageBody;
                        tagFound = true;
                    }
                }

                if (!tagFound)
                {
                    EmailMessageDataModel tempMessage = new EmailMessageDataModel();
                    tempMessage.TEMPLATE_ID = Convert.ToInt32(TemplateId);
                    tempMessage.BODY = OtherLanguageBody;
                    urduMessageList.Add(tempMessage);
                }
            }

            // WriteAllText replaces the whole file with the serialized list, creating the file if
            // it is absent.
            System.IO.File.WriteAllText(otherLangMessageFilePath, JsonConvert.SerializeObject(urduMessageList));
        }

        /// <summary>
        /// Works like SendEmail for SMS, but the body is first decoded by
        /// RestApiHandler.GetDecodedValue and stripped of markup before placeholders go in. There
        /// is no empty-number check, no day-end date and no report parameters.
        /// </summary>
        public static void SendSMS(string mobile_no, string RefNo, Dictionary<string, string> placeHolders, int TemplateId, OracleCommand command = null, bool HoldTag = false, int GroupCode = 0, int CategoryCode = 0, int EventCode = 0, int OrgId = 0, string EffectiveDate = null, string AttachmentPath = null)
        {
            DataTable SMSTemplate = GetTemplate(TemplateId);
            string message_line = "";

            if (SMSTemplate.Rows.Count > 0)
            {
                message_line += RestApiHandler.GetDecodedValue(SMSTemplate.Rows[0]["TEMPLATE_BODY"].ToString());
                //removing these specific tags to avoid error in SMS
                message_line = message_line.Replace("&gt;", "");
                // The order lets later passes catch leftovers. For example, "a &amp;lt; b" loses
                // "&amp;" and becomes "a lt; b", and the "lt;" pass then leaves "a  b".
                message_line = message_line.Replace("&lt;", "");
                message_line = message_line.Replace("<", "");
                message_line = message_line.Replace(">", "");
                message_line = message_line.Replace("&amp;", "");
                message_line = message_line.Replace("lt;", "");
                message_line = message_line.Replace("gt;", "");

                // Placeholders are substituted after stripping, so their values may still contain
                // angle brackets or entities.
                foreach (var hhh in placeHolders)
                {
                    message_line = message_line.Replace(hhh.Key, hhh.Value);
                }
            }
            else
            {
                LogHelper.WriteInfo("SMS Template not Found for: GroupCode: " + GroupCode + ", CategoryCode: " + CategoryCode + ", EventCode: " + EventCode + ", TemplateId: " + TemplateId);
                return;
            }

            SMSMessageDataModel SMSModel = new SMSMessageDataModel();
            SMSModel.ORG_ID = OrgId;
            SMSModel.MOBILE_NO = mobile_no;
            SMSModel.MESSAGE_TEXT = message_line;
            SMSModel.STATUS_ID = ZealMessageStatus.Pending;
            SMSModel.REF_NO = RefNo;
            SMSModel.GROUP_CODE = GroupCode;
            SMSModel.CATEGORY_CODE = CategoryCode;
            SMSModel.EVENT_CODE = EventCode;
            SMSModel.TEMPLATE_ID = TemplateId;
            SMSModel.EFFECTIVE_DATE = EffectiveDate;
            SMSModel.ATTACHMENT_PATH = AttachmentPath;

            // Same hold rule as SendEmail: the caller's flag first, which a release tag of "Y"
            // below can clear.
            SMSModel.HOLD_TAG = "N";
            if (HoldTag)
                SMSModel.HOLD_TAG = "Y";

            StringBuilder sqlRelease = new StringBuilder("SELECT RELEASE_TAG FROM IL_EVENT_SETUP_T WHERE EVENT_CODE=").Append(SMSModel.EVENT_CODE).Append("AND GROUP_CODE=").Append(SMSModel.GROUP_CODE).Append("AND CATEGORY_CODE=").Append(SMSModel.CATEGORY_CODE).Append("AND ORG_ID=").Append(SMSModel.ORG_ID);
            DataTable dtRelease = DB.ExecuteQuery(sqlRelease.ToString(), command);
            if (dtRelease.Rows.Count > 0)
            {
                string releaseTag = dtRelease.Rows[0][0].ToString();
                if (releaseTag == "Y")
                    SMSModel.HOLD_TAG = "N";
            }

            // The other-language body is read from the template row inside each insert path. When
            // it is non-empty, a second record flagged OTHER_LANG_TAG "Y" carries the placeholder
            // JSON as its text.
            if (command == null)
            {
                TransactionHandler transactionHandler = new TransactionHandler();
                TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command1)
                {
                    ZealMessageUtility.InsertSMSData(SMSModel, command1);

                    string message_line_other_language = SMSTemplate.Rows[0]["TEMPLATE_BODY_OTHER_LANG"].ToString();
                    if (!string.IsNullOrEmpty(message_line_other_language))
                    {
                        SMSModel.OTHER_LANG_TAG = "Y";
                        SMSModel.MESSAGE_TEXT = JsonConvert.SerializeObject(placeHolders);
                        ZealMessageUtility.InsertSMSData(SMSModel, command1);
                    }
                };
                transactionHandler.ExecuteTransaction(transactionBody);
            }
            else
            {
                ZealMessageUtility.InsertSMSData(SMSModel, command);
                string message_line_other_language = SMSTemplate.Rows[0]["TEMPLATE_BODY_OTHER_LANG"].ToString();
                if (!string.IsNullOrEmpty(message_line_other_language))
                {
                    SMSModel.OTHER_LANG_TAG = "Y";
                    SMSModel.MESSAGE_TEXT = JsonConvert.SerializeObject(placeHolders);
                    ZealMessageUtility.InsertSMSData(SMSModel, command);
                }
            }
        }

        /// <summary>
        /// Hands a prepared model straight to ZealMessageUtility.SendDirectEmailAsync, with no
        /// template, hold check or insert here. Nothing the call returns is awaited or kept.
        /// </summary>
        public static void SendDirectEmail(EmailMessageDataModel EmailModel)
        {
            ZealMessageUtility.SendDirectEmailAsync(EmailModel);
        }

        /// <summary>
        /// Inserts one COURIER_MESSAGES_T row whose MESSAGE_ID is the current maximum plus one,
        /// read on the same command as the insert. NVL turns an empty table into id 1, and a
        /// maximum of 41 gives 42. Subject, address, body and organisation id from the model are
        /// not written.
        /// </summary>
        public static void SendCourier(EmailMessageDataModel EmailModel, OracleCommand command)
        {
            // The condition 1=:DEF_PARAM, with value 1, holds for every row, so the maximum covers
            // the whole table while still passing a parameter array.
            string sql = "select " + DBSyntax.NVL + "(max(MESSAGE_ID),0)+1 from COURIER_MESSAGES_T where 1=:DEF_PARAM ";
            int id = Convert.ToInt32(DB.ExecuteQuery(sql, new OracleParameter[] { new OracleParameter("DEF_PARAM", 1) }, command).Rows[0][0].ToString());

            List<OracleParameter> oracleParameters = new List<OracleParameter>();
            oracleParameters.Add(new OracleParameter("MESSAGE_ID", id));
            oracleParameters.Add(new OracleParameter("REF_NO", EmailModel.REF_NO));
            oracleParameters.Add(new OracleParameter("HOLD_TAG", EmailModel.HOLD_TAG));
            oracleParameters.Add(new OracleParameter("GROUP_CODE", EmailModel.GROUP_CODE));
            oracleParameters.Add(new OracleParameter("CATEGORY_CODE", EmailModel.CATEGORY_CODE));
            oracleParameters.Add(new OracleParameter("EVENT_CODE", EmailModel.EVENT_CODE));
            oracleParameters.Add(new OracleParameter("TEMPLATE_ID", EmailModel.TEMPLATE_ID));
            oracleParameters.Add(new OracleParameter("OTHER_LANG_TAG", EmailModel.OTHER_LANG_TAG));
            oracleParameters.Add(new OracleParameter("ATTACHMENT_PATH", EmailModel.ATTACHMENT_PATH));
            oracleParameters.Add(new OracleParameter("RPT_GENERATED_TAG", EmailModel.RPT_GENERATED_TAG));
            oracleParameters.Add(new OracleParameter("RPT_PARAMETERS", EmailModel.RPT_PARAMETERS));
            oracleParameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
            oracleParameters.Add(new OracleParameter("CREATION_DATE", DBSyntax.GetSysdateObject(command)));
            // Dates arrive as text and are parsed with the dd/MM/yyyy pattern. An empty
            // DAY_END_DATE is omitted, while an empty EFFECTIVE_DATE falls back to the database
            // date.
            if (!string.IsNullOrEmpty(EmailModel.DAY_END_DATE))
                oracleParameters.Add(new OracleParameter("DAY_END_DATE", EmailModel.DAY_END_DATE.ToDateTime("dd/MM/yyyy")));
            if (string.IsNullOrEmpty(EmailModel.EFFECTIVE_DATE))
                oracleParameters.Add(new OracleParameter("EFFECTIVE_DATE", DBSyntax.GetSysdateObject(command)));
            else
                oracleParameters.Add(new OracleParameter("EFFECTIVE_DATE", EmailModel.EFFECTIVE_DATE.ToDateTime("dd/MM/yyyy")));

            // The same parameter array feeds both the query builder and ExecuteDML.
            sql = DB.GetInsertQueryFromParam("COURIER_MESSAGES_T", oracleParameters.ToArray());
            DB.ExecuteDML(sql, oracleParameters.ToArray(), command);
        }

        /// <summary>
        /// Builds the same email model as SendEmail and stores it through SendCourier instead of
        /// the email queue. It does not reject an empty address, skips the release-tag lookup, and
        /// writes no other-language record.
        /// </summary>
        public static void InsertInCourier(string email, string RefNo, Dictionary<string, string> placeHolders, int TemplateId, OracleCommand command = null, bool HoldTag = false, int GroupCode = 0, int CategoryCode = 0, int EventCode = 0, int OrgId = 0, string EffectiveDate = null, string AttachmentPath = null, DocMessagingEventDataModel ReportParametersModel = null, string DayEndDate = null)
        {
            string message_line = "";
            string message_line_other_language = "";
            string subject_line = "";
            DataTable EmailTemplate = GetTemplate(TemplateId);
            if (EmailTemplate.Rows.Count > 0)
            {
                message_line += EmailTemplate.Rows[0]["TEMPLATE_BODY"].ToString();
                message_line_other_language += EmailTemplate.Rows[0]["TEMPLATE_BODY_OTHER_LANG"].ToString();
                subject_line += EmailTemplate.Rows[0]["TEMPLATE_SUBJECT"].ToString();

                foreach (var hhh in placeHolders)
                {
                    message_line = message_line.Replace(hhh.Key, hhh.Value);
                    message_line_other_language = message_line_other_language.Replace(hhh.Key, hhh.Value);
                }
            }
            else
            {
                LogHelper.WriteInfo("Email Template not Found for: GroupCode: " + GroupCode + ", CategoryCode: " + CategoryCode + ", EventCode: " + EventCode + ", TemplateId: " + TemplateId);
                return;
            }

            EmailMessageDataModel EmailModel = new EmailMessageDataModel();
            EmailModel.ORG_ID = OrgId;
            EmailModel.REF_NO = RefNo;
            EmailModel.SUBJECT = subject_line;
            EmailModel.TOEMAIL = email;
            EmailModel.BODY = message_line;
            EmailModel.STATUS_ID = ZealMessageStatus.Pending;
            EmailModel.EMAIL_TYPE_ID = ZealEmailTypesEnum.TEXT;
            EmailModel.GROUP_CODE = GroupCode;
            EmailModel.CATEGORY_CODE = CategoryCode;
            EmailModel.EVENT_CODE = EventCode;
            EmailModel.TEMPLATE_ID = TemplateId;
            EmailModel.EFFECTIVE_DATE = EffectiveDate;
            EmailModel.ATTACHMENT_PATH = AttachmentPath;
            EmailModel.DAY_END_DATE = DateTime.Now.ToString(DateFormats.DD_MM_YYYY);
            if (!string.IsNullOrEmpty(DayEndDate))
                EmailModel.DAY_END_DATE = DayEndDate;
            if (ReportParametersModel != null && !string.IsNullOrEmpty(ReportParametersModel.ReportPath))
            {
                EmailModel.RPT_GENERATED_TAG = "N";
                EmailModel.RPT_PARAMETERS = JsonConvert.SerializeObject(ReportParametersModel);
            }

            EmailModel.HOLD_TAG = "N";

            if (HoldTag)
                EmailModel.HOLD_TAG = "Y";

            // A new transaction is opened only when no command was passed; otherwise the courier
            // row is written on the caller's command.
            if (command == null)
            {
                TransactionHandler transactionHandler = new TransactionHandler();
                TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand cmd)
                {
                    SendCourier(EmailModel, cmd);
                };
                transactionHandler.ExecuteTransaction(transactionBody);
            }
            else
            {
                SendCourier(EmailModel, command);
            }
        }

        #endregion Methods
    }
}
