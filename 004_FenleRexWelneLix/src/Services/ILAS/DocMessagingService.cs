/*
 * Queues SMS, e-mail and courier-letter notices for an ILAS document and later batches the queued
 * letters into zipped PDF bundles. Each public sender packs the document, an event key (group,
 * category, event code) and any extra values into a DocMessagingInputDataModel and hands it to the
 * private Send. Send runs on the caller's command, or opens its own transaction when given none.
 * It reloads a partial header, reads the event's active template rows, builds the message
 * reference, optionally stops when a message of that event already exists, attaches report
 * parameters and queues one SMS and one e-mail or courier row per template. SendStatusWiseLetters
 * and SendLetters turn pending courier rows of one day end into PDFs, zip them, e-mail the zip and
 * mark the rows generated; GetDoc can reuse documents through the FromDocCache/_DocCache instance
 * state.
 */
namespace FenleRex.WelneLix.Services.ILAS
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Text;

    using Newtonsoft.Json;

    using Oracle.ManagedDataAccess.Client;

    using FenleRex.DordaTia.Models;
    using FenleRex.DordaTia.Utils;
    using FenleRex.WelneLix.CalvoVio;
    using FenleRex.WelneLix.Models.ILAS;
    using FenleRex.WelneLix.Models.Reports;
    using FenleRex.WelneLix.Services.Reports;

    /// <summary>
    /// Queues the SMS, e-mail and courier (postal letter) notices about an ILAS document. Every
    /// notice belongs to an event (group, category, event code of IL_EVENT_SETUP_T); the
    /// templates come from the event's active IL_EVENT_TEMPLATE_MAP_T rows for the document's
    /// organisation, and the messages go through ZealMessageHandler on the caller's command, so
    /// they commit or roll back with the caller's work. A null command runs the send in its own
    /// transaction.
    /// </summary>
    public class DocMessagingService
    {
        #region Events

        // All document notices sit in event group 1. The category and event codes below are the
        // keys the IL_EVENT_SETUP_T / IL_EVENT_TEMPLATE_MAP_T rows must carry.
        private const int GROUP_DOCUMENT = 1;
        /// <summary>
        /// Each category groups related events; the public senders below pair one of these with
        /// their own event code, starting at 1 within the category.
        /// </summary>
        private const int CATEGORY_NEW_BUSINESS = 1;
        private const int CATEGORY_COLLECTION = 2;
        private const int CATEGORY_SERVICING = 3;
        private const int CATEGORY_RENEWAL = 4;
        private const int CATEGORY_STATEMENT = 5;
        private const int CATEGORY_TICKET = 6;

        /// <summary>
        /// A new model on every call, so a caller setting ExtraParams or ReportPath changes only
        /// its own copy.
        /// </summary>
        private static DocMessagingEventDataModel Event(int CategoryCode, int EventCode)
        {
            // Send writes ReportPath and ExtraParams onto the event model it receives, so a shared
            // instance would carry one document's report path and parameters into the next send.
            // Creating a fresh model here avoids that.
            return new DocMessagingEventDataModel() { GroupCode = GROUP_DOCUMENT, CategoryCode = CategoryCode, EventCode = EventCode };
        }

        /// <summary>
        /// Expression-bodied, so each read calls Event and returns a new model; this one is group
        /// 1, category 4 (renewal), event 1.
        /// </summary>
        public static DocMessagingEventDataModel POLICY_RENEW_BEFORE => Event(CATEGORY_RENEWAL, 1);
        public static DocMessagingEventDataModel POLICY_RENEW_NOTICE_AFTER_TWO_DAYS => Event(CATEGORY_RENEWAL, 2);
        public static DocMessagingEventDataModel POLICY_AUTO_RENEWAL_TOPUP_SUCCESS => Event(CATEGORY_RENEWAL, 3);
        public static DocMessagingEventDataModel POLICY_AUTO_RENEWAL_TOPUP_FAIL => Event(CATEGORY_RENEWAL, 4);
        public static DocMessagingEventDataModel POLICY_QUARTERLY_ACCOUNT_STATEMENT => Event(CATEGORY_STATEMENT, 1);

        #endregion Events

        #region Letter batch state

        /// <summary>
        /// When set, SendLetters takes documents from _DocCache before reading them again.
        /// </summary>
        public bool FromDocCache { get; set; }

        /// <summary>
        /// Documents already loaded by the caller, keyed by reference key.
        /// </summary>
        public Dictionary<string, DocumentHeaderModelILAS> _DocCache { get; set; }

        #endregion Letter batch state

        #region New business

        public static void SendProposalSubmitSMSAndEmail(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            // No RefNoExtra and no duplicate check, so the reference is the bare ReferenceKey and
            // calling this twice queues the notice twice.
            Send(new DocMessagingInputDataModel() { model = doc, EventModel = Event(CATEGORY_NEW_BUSINESS, 1) }, command);
        }

        public static void SendProposalAprovalSMSAndEmail(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            Send(new DocMessagingInputDataModel() { model = doc, EventModel = Event(CATEGORY_NEW_BUSINESS, 2) }, command);
        }

        public static void SendConvertToPolicySMS(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            Send(new DocMessagingInputDataModel() { model = doc, EventModel = Event(CATEGORY_NEW_BUSINESS, 3) }, command);
        }

        public static void SendPolicyPostSMSAndEmail(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            Send(new DocMessagingInputDataModel() { model = doc, EventModel = Event(CATEGORY_NEW_BUSINESS, 4) }, command);
        }

        public static void SendProposalRequirementSubmitSMSAndEmail(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            Send(new DocMessagingInputDataModel() { model = doc, EventModel = Event(CATEGORY_NEW_BUSINESS, 5) }, command);
        }

        public static void SendProposalRequirementPostSMSAndEmail(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            Send(new DocMessagingInputDataModel() { model = doc, EventModel = Event(CATEGORY_NEW_BUSINESS, 6) }, command);
        }

        public static void SendDispatchInfoMessage(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            Send(new DocMessagingInputDataModel() { model = doc, EventModel = Event(CATEGORY_NEW_BUSINESS, 7) }, command);
        }

        #endregion New business

        #region Collections

        /// <summary>
        /// Same pattern as the new-business senders: the bare reference key, no duplicate check,
        /// and the caller's command.
        /// </summary>
        public static void SendReceiptCreationSMSAndEMail(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            Send(new DocMessagingInputDataModel() { model = doc, EventModel = Event(CATEGORY_COLLECTION, 1) }, command);
        }

        /// <summary>
        /// Sent once per receipt: the receipt number is part of the reference.
        /// </summary>
        public static void SendReceiptClearanceSMSAndEMail(DocumentHeaderModelILAS doc, double ReceiptAmount, string ReceiptNo, OracleCommand command)
        {
            // The reference becomes "key-receiptNo", for example key P1 and receipt R9 give
            // "P1-R9". A second call for that receipt finds the earlier row and queues nothing.
            Send(new DocMessagingInputDataModel() { model = doc, EventModel = Event(CATEGORY_COLLECTION, 2), ReceiptNo = ReceiptNo, ReceiptAmount = ReceiptAmount, RefNoExtra = ReceiptNo, CheckForAlreadySend = true }, command);
        }

        public static void SendReceiptBounceSMSAndEMail(DocumentHeaderModelILAS doc, double ReceiptAmount, string ReceiptNo, OracleCommand command)
        {
            // IsMessageFound also filters on the event code, so a cleared receipt (event 2) does
            // not block the bounce notice (event 3) for the same "key-receiptNo" reference.
            Send(new DocMessagingInputDataModel() { model = doc, EventModel = Event(CATEGORY_COLLECTION, 3), ReceiptNo = ReceiptNo, ReceiptAmount = ReceiptAmount, RefNoExtra = ReceiptNo, CheckForAlreadySend = true }, command);
        }

        /// <summary>
        /// The statement report of the allocation (ILStatementofUnitAllocation) reads AllocationId,
        /// TransactionDate and RefKey, so they go with the report parameters.
        /// </summary>
        public static void SendContributionAllocationSMSandEmail(DocumentHeaderModelILAS doc, string DueDate, string TransactionDate, int AllocationId, OracleCommand command, string PostingDate)
        {
            // The allocation id becomes the reference suffix and the duplicate-check key, so each
            // allocation is notified once. PostingDate becomes both the base date of the messages
            // and the [DATE] placeholder.
            var input = new DocMessagingInputDataModel() { model = doc, EventModel = Event(CATEGORY_COLLECTION, 4), DueDate = DueDate, DayEndDate = PostingDate, RefNoExtra = AllocationId.ToString(), CheckForAlreadySend = true };
            // [TRANSACTION_DATE] is added on top of the standard placeholders built by
            // GetPlaceHolders.
            var extra = new Dictionary<string, string>() { { "[TRANSACTION_DATE]", TransactionDate } };
            // These are merged into the event's report parameters only when the event resolves to
            // a report path; otherwise Send ignores them.
            var reportParams = new Dictionary<string, string>() { { "AllocationId", AllocationId.ToString() }, { "TransactionDate", TransactionDate } };
            Send(input, command, extra, reportParams);
        }

        #endregion Collections

        #region Servicing

        public static void SendAlterationSMSAndEmail(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            Send(new DocMessagingInputDataModel() { model = doc, EventModel = Event(CATEGORY_SERVICING, 1) }, command);
        }

        public static void SendPartialWithdrawalSMSAndEmail(DocumentHeaderModelILAS doc, OracleCommand command, string PostingDate)
        {
            // PostingDate is used as DayEndDate, so it dates the messages and fills [DATE] instead
            // of today.
            Send(new DocMessagingInputDataModel() { model = doc, EventModel = Event(CATEGORY_SERVICING, 2), DayEndDate = PostingDate }, command);
        }

        public static void SendPolicyTopUpRequestAprovalSMSAndEmail(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            Send(new DocMessagingInputDataModel() { model = doc, EventModel = Event(CATEGORY_SERVICING, 3) }, command);
        }

        /// <summary>
        /// For a status with no event of its own in IL_DOC_STATUS_SETUP_T; the new status is
        /// expected in doc.DocStatus.
        /// </summary>
        public static void SendPMDStatusChangeSMSAndEmail(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            Send(new DocMessagingInputDataModel() { model = doc, EventModel = Event(CATEGORY_SERVICING, 4) }, command);
        }

        public static void SendLapseIntimationSMSAndEmail(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            Send(new DocMessagingInputDataModel() { model = doc, EventModel = Event(CATEGORY_SERVICING, 5) }, command);
        }

        /// <summary>
        /// Sends the caller's own text, not a template, to the policy's mobile and e-mail. With
        /// OtherLangTag "Y" the text is the other-language version and is stored as such.
        /// </summary>
        public static void SendDocSMSAndEmailGeneral(DocumentHeaderModelILAS doc, string message, string OtherLangTag, OracleCommand command)
        {
            // Unlike the other senders, this does not go through Send: there is no template
            // lookup, no duplicate check, no header reload and no own transaction. doc must
            // already carry OrgId, ReferenceKey and DocumentNo.
            DocMessagingEventDataModel ev = Event(CATEGORY_SERVICING, 6);
            // Each channel below is skipped when its contact field is empty, so a policy with
            // neither a mobile number nor an e-mail address gets nothing.
            DocMessagingTemplateRowDataModel contact = DocHeaderUtilityILAS.GetTemplateModel(doc, command);

            if (!string.IsNullOrEmpty(contact.mobile_no))
            {
                SMSMessageDataModel SMSModel = new SMSMessageDataModel();
                SMSModel.ORG_ID = doc.OrgId;
                SMSModel.MOBILE_NO = contact.mobile_no;
                SMSModel.MESSAGE_TEXT = message;
                // Queued as pending and not on hold (HOLD_TAG "N"), under the bare reference key
                // with event 6's keys, so IsMessageFound with that key and event would see it.
                SMSModel.STATUS_ID = ZealMessageStatus.Pending;
                SMSModel.REF_NO = doc.ReferenceKey;
                SMSModel.GROUP_CODE = ev.GroupCode;
                SMSModel.CATEGORY_CODE = ev.CategoryCode;
                SMSModel.EVENT_CODE = ev.EventCode;
                SMSModel.OTHER_LANG_TAG = OtherLangTag;
                SMSModel.HOLD_TAG = "N";
                ZealMessageUtility.InsertSMSData(SMSModel, command);
            }

            if (!string.IsNullOrEmpty(contact.email))
            {
                EmailMessageDataModel EmailModel = new EmailMessageDataModel();
                EmailModel.ORG_ID = doc.OrgId;
                EmailModel.REF_NO = doc.ReferenceKey;
                // The subject is built from the document number; a null DocumentNo leaves just
                // "Policy ".
                EmailModel.SUBJECT = "Policy " + doc.DocumentNo;
                EmailModel.TOEMAIL = contact.email;
                EmailModel.BODY = message;
                EmailModel.STATUS_ID = ZealMessageStatus.Pending;
                EmailModel.EMAIL_TYPE_ID = ZealEmailTypesEnum.TEXT;
                EmailModel.GROUP_CODE = ev.GroupCode;
                EmailModel.CATEGORY_CODE = ev.CategoryCode;
                EmailModel.EVENT_CODE = ev.EventCode;
                EmailModel.OTHER_LANG_TAG = OtherLangTag;
                // With no date argument, the e-mail is dated today in dd/MM/yyyy.
                EmailModel.DAY_END_DATE = DateTime.Now.ToString(DateFormats.DD_MM_YYYY);
                EmailModel.HOLD_TAG = "N";
                ZealMessageUtility.InsertEmailData(EmailModel, command);
            }
        }

        /// <summary>
        /// The zipped report bundle is kept under the REPORT_BUNDLE_PATH folder and goes out as the
        /// attachment of the bundle event's e-mail.
        /// </summary>
        public static void SendReportBundleSMSandEmail(DocumentHeaderModelILAS doc, string FileName, byte[] FileBytes)
        {
            DateTime today = DateTime.Now;
            // The subfolder is year, month and day from int.ToString, so the parts are not
            // zero-padded; for example, month 3 gives "3", not "03".
            string folder = ProjectGlobalValues.GetReportBundlePath("DocBundle", Path.Combine(today.Year.ToString(), today.Month.ToString(), today.Day.ToString()));
            string AttachmentPath = Path.Combine(folder, FileName);
            // The file is written before Send runs and outside any transaction. It stays on disk
            // even if no template exists or the send rolls back, and an existing file of the same
            // name is overwritten.
            File.WriteAllBytes(AttachmentPath, FileBytes);

            // A null command makes Send run in its own transaction. AttachmentPath is passed to
            // every SMS and e-mail queued for the event.
            Send(new DocMessagingInputDataModel() { model = doc, EventModel = Event(CATEGORY_SERVICING, 7) }, null, AttachmentPath: AttachmentPath);
        }

        #endregion Servicing

        #region Renewals

        /// <summary>
        /// The reference is "key-installment-After", the one ILRenewalInquiryService checks before
        /// sending again.
        /// </summary>
        public static void SendPolicyRenewNoticeAfterTwoDaysOfDueDateSMSandEmail(DocumentHeaderModelILAS doc, int InstallmentNo, string DueDate, string AsAtDate, OracleCommand command, string EffectiveDate)
        {
            // The "-After" suffix keeps the after-due notice's reference distinct from the
            // "-Before" one for the same instalment.
            SendRenewal(doc, POLICY_RENEW_NOTICE_AFTER_TWO_DAYS, InstallmentNo, "-After", DueDate, AsAtDate, command, EffectiveDate);
        }

        public static void SendRenewalBeforeSMSAndEmail(DocumentHeaderModelILAS doc, int InstallmentNo, string DueDate, string AsAtDate, OracleCommand command, string EffectiveDate)
        {
            SendRenewal(doc, POLICY_RENEW_BEFORE, InstallmentNo, "-Before", DueDate, AsAtDate, command, EffectiveDate);
        }

        private static void SendRenewal(DocumentHeaderModelILAS doc, DocMessagingEventDataModel ev, int InstallmentNo, string Suffix, string DueDate, string AsAtDate, OracleCommand command, string EffectiveDate)
        {
            // The reference suffix is instalment plus tag; for example, key P1 and instalment 3
            // with "-Before" give "P1-3-Before". CheckForAlreadySend is not set, so Send itself
            // does not guard against resending.
            var input = new DocMessagingInputDataModel() { model = doc, EventModel = ev, DueDate = DueDate, DayEndDate = AsAtDate, RefNoExtra = InstallmentNo.ToString() + Suffix };
            // [INSTALLMENT_NO] is added to the standard placeholders; DueDate already fills
            // [DUE_DATE] through the input model.
            var extra = new Dictionary<string, string>() { { "[INSTALLMENT_NO]", InstallmentNo.ToString() } };
            var reportParams = new Dictionary<string, string>() { { "InstallmentNo", InstallmentNo.ToString() }, { "DueDate", DueDate } };
            // A non-empty EffectiveDate replaces the per-row date, so every template row is dated
            // EffectiveDate and EFFECTIVE_DAYS_AFTER is ignored.
            Send(input, command, extra, reportParams, EffectiveDate: EffectiveDate);
        }

        /// <summary>
        /// The reference is "key-PostingDate", the one the day end checks before sending again.
        /// </summary>
        public static void SendAutoRenewalFromTopUpSuccessSMSAndEMail(DocumentHeaderModelILAS doc, string PostingDate, OracleCommand command)
        {
            // The posting date, slashes included, becomes the reference suffix, for example "P1-"
            // followed by the dd/MM/yyyy string. It also dates the messages.
            Send(new DocMessagingInputDataModel() { model = doc, EventModel = POLICY_AUTO_RENEWAL_TOPUP_SUCCESS, DayEndDate = PostingDate, RefNoExtra = PostingDate }, command);
        }

        public static void SendAutoRenewalFromTopUpFailSMSAndEMail(DocumentHeaderModelILAS doc, string PostingDate, OracleCommand command)
        {
            Send(new DocMessagingInputDataModel() { model = doc, EventModel = POLICY_AUTO_RENEWAL_TOPUP_FAIL, DayEndDate = PostingDate, RefNoExtra = PostingDate }, command);
        }

        #endregion Renewals

        #region Statements

        /// <summary>
        /// The quarterly statement covers the three months ending on AsONDate (dd/MM/yyyy); the
        /// reference is "key-AsONDate", the one IssuedPoliciesInquiryService checks.
        /// </summary>
        public static void SendUnitStatementSMSAndEMail(DocumentHeaderModelILAS doc, string AsONDate, OracleCommand command)
        {
            // .Value throws when the conversion yields no date, so AsONDate must be a valid
            // dd/MM/yyyy string.
            DateTime toDate = AsONDate.ToDateTime(DateFormats.DD_MM_YYYY).Value;
            // Back three months, then forward one day, gives an inclusive quarter: 31/03 becomes
            // 31/12, then 01/01. AddMonths clamps to month end, so 30/06 gives 30/03 and then
            // 31/03.
            string DateFrom = toDate.AddMonths(-3).AddDays(1).ToString(DateFormats.DD_MM_YYYY);
            var input = new DocMessagingInputDataModel() { model = doc, EventModel = POLICY_QUARTERLY_ACCOUNT_STATEMENT, DayEndDate = AsONDate, RefNoExtra = AsONDate };
            var extra = new Dictionary<string, string>() { { "[DATE_FROM]", DateFrom }, { "[DATE_TO]", AsONDate } };
            // The start date is sent under both DateFrom and FromDate, so a report that reads
            // either name gets it.
            var reportParams = new Dictionary<string, string>() { { "DateFrom", DateFrom }, { "FromDate", DateFrom }, { "ToDate", AsONDate } };
            Send(input, command, extra, reportParams);
        }

        public static void SendIssuingUnitSMSAndEmail(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            Send(new DocMessagingInputDataModel() { model = doc, EventModel = Event(CATEGORY_STATEMENT, 2) }, command);
        }

        public static void SendUnitAccountStatementSMSAndEmail(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            Send(new DocMessagingInputDataModel() { model = doc, EventModel = Event(CATEGORY_STATEMENT, 3) }, command);
        }

        #endregion Statements

        #region Tickets

        public static void SendTicketStartSMSAndEmail(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            Send(new DocMessagingInputDataModel() { model = doc, EventModel = Event(CATEGORY_TICKET, 1) }, command);
        }

        public static void SendTicketEndSMSAndEmail(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            Send(new DocMessagingInputDataModel() { model = doc, EventModel = Event(CATEGORY_TICKET, 2) }, command);
        }

        #endregion Tickets

        #region Sending

        /// <summary>
        /// Sends one event for the document. With Onetime the event goes out only once per
        /// document; StatusDate (dd/MM/yyyy) is the day the message is dated and filled in as
        /// [STATUS_DATE].
        /// </summary>
        public static void SendDocSMSAndEmail(DocumentHeaderModelILAS doc, DocMessagingEventDataModel ev, OracleCommand command, string StatusDate = null, bool Onetime = false)
        {
            // A null StatusDate fills [STATUS_DATE] with an empty string. It also leaves
            // DayEndDate null, so the messages and [DATE] fall back to today.
            var extra = new Dictionary<string, string>() { { "[STATUS_DATE]", StatusDate ?? "" } };
            // No RefNoExtra is set, so with Onetime the check runs on the bare reference key: any
            // earlier message of this event for the document, in any of the three tables, blocks
            // the send.
            Send(new DocMessagingInputDataModel() { model = doc, EventModel = ev, DayEndDate = StatusDate, CheckForAlreadySend = Onetime }, command, extra);
        }

        /// <summary>
        /// Looks up the event's active templates for the document's organisation and queues, per
        /// template row, the SMS to the policy's mobile number and the e-mail to its address; a
        /// policy whose communication channel is not e-mail ("E") gets the letter as a courier
        /// message instead. The message is dated DayEndDate (or today) plus the row's
        /// EFFECTIVE_DAYS_AFTER. When the event setup names a report, its parameters go with the
        /// e-mail or letter so the report is generated and attached later.
        /// </summary>
        private static void Send(DocMessagingInputDataModel input, OracleCommand command, Dictionary<string, string> extra = null, Dictionary<string, string> reportParams = null, string AttachmentPath = null, string EffectiveDate = null)
        {
            // With no command, Send re-enters itself inside TransactionHandler with the handler's
            // command, so all inserts for the event commit or roll back together.
            if (command == null)
            {
                new TransactionHandler().ExecuteTransaction(cmd => Send(input, cmd, extra, reportParams, AttachmentPath, EffectiveDate));
                return;
            }

            // An empty ClientCode is taken to mean a partial header. The reload uses RecordType
            // "O" when none is given and is written back to input.model, because GetPlaceHolders
            // reads input.model, not this local.
            DocumentHeaderModelILAS doc = input.model;
            // Some callers pass only the key fields; the contact lookup and placeholders need the
            // full header.
            if (string.IsNullOrEmpty(doc.ClientCode))
                doc = input.model = DocHeaderUtilityILAS.GetDocObj(doc.ReferenceKey, string.IsNullOrEmpty(doc.RecordType) ? "O" : doc.RecordType, doc.DocType, command);

            DocMessagingEventDataModel ev = input.EventModel;
            // Only rows for the document's organisation, the event's three keys and ACTIVE "Y" are
            // read; DB.GetWhereFromParam turns these parameters into the where clause.
            OracleParameter[] eventParams = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", doc.OrgId),
                new OracleParameter("GROUP_CODE", ev.GroupCode),
                new OracleParameter("CATEGORY_CODE", ev.CategoryCode),
                new OracleParameter("EVENT_CODE", ev.EventCode),
                new OracleParameter("ACTIVE", "Y")
            };
            StringBuilder sql = new StringBuilder("select TEMPLATE_CODE, TEMPLATE_CODE_SMS, TEMPLATE_CODE_EMAIL, EFFECTIVE_DAYS_AFTER from IL_EVENT_TEMPLATE_MAP_T ");
            sql.Append(DB.GetWhereFromParam(eventParams));
            DataTable templates = DB.ExecuteQuery(sql.ToString(), eventParams, command);
            // With no active template the send ends here, before the duplicate check and report
            // lookup, and nothing is queued.
            if (templates.Rows.Count == 0)
            {
                LogHelper.WriteInfo("No active template for: GroupCode: " + ev.GroupCode + ", CategoryCode: " + ev.CategoryCode + ", EventCode: " + ev.EventCode + ", OrgId: " + doc.OrgId);
                return;
            }

            // For example, key P1 with RefNoExtra "R9" gives "P1-R9"; with no extra it stays "P1".
            // This same string is checked for duplicates and stored on every queued row.
            string RefNo = doc.ReferenceKey;
            if (!string.IsNullOrEmpty(input.RefNoExtra))
                RefNo = RefNo + "-" + input.RefNoExtra;
            // IsMessageFound is an instance method, so a temporary instance is created. The check
            // runs only after templates are found.
            if (input.CheckForAlreadySend && new DocMessagingService().IsMessageFound(RefNo, ev, command))
            {
                LogHelper.WriteInfo("Message already sent for " + RefNo + ", EventCode: " + ev.EventCode);
                return;
            }

            // A ReportPath the caller already set is kept; otherwise it comes from
            // IL_EVENT_SETUP_T. When the setup row is missing, no report travels with the
            // messages.
            if (string.IsNullOrEmpty(ev.ReportPath))
            {
                DataRow setup = GetEventSetup(ev, doc.OrgId, command);
                if (setup != null)
                    ev.ReportPath = setup["REPORT_PATH"].ToString();
            }
            if (!string.IsNullOrEmpty(ev.ReportPath))
            {
                // Caller-supplied ExtraParams are kept. Otherwise the six header keys from
                // GetExtraParamsForPdf are used, and reportParams overwrite same-named keys; the
                // renewal path, for example, adds InstallmentNo and DueDate for eight keys.
                if (ev.ExtraParams == null)
                    ev.ExtraParams = GetExtraParamsForPdf(doc);
                if (reportParams != null)
                    foreach (var p in reportParams)
                        ev.ExtraParams[p.Key] = p.Value;
            }

            // The contact lookup supplies the mobile number, e-mail address and communication
            // channel used for every template row below.
            DocMessagingTemplateRowDataModel contact = DocHeaderUtilityILAS.GetTemplateModel(doc, command);
            Dictionary<string, string> placeHolders = GetPlaceHolders(input);
            // Caller values replace standard placeholders with the same key, and null values
            // become empty strings.
            if (extra != null)
                foreach (var p in extra)
                    placeHolders[p.Key] = p.Value ?? "";

            // The base date is DayEndDate when given, else today, as a dd/MM/yyyy string.
            string BaseDate = string.IsNullOrEmpty(input.DayEndDate) ? DateTime.Now.ToString(DateFormats.DD_MM_YYYY) : input.DayEndDate;
            foreach (DataRow row in templates.Rows)
            {
                string MessageDate = EffectiveDate;
                // With no EffectiveDate, each row is dated base date plus EFFECTIVE_DAYS_AFTER; a
                // base of the 10th with 2 days gives the 12th. Rows of one event can therefore
                // carry different dates.
                if (string.IsNullOrEmpty(MessageDate))
                    MessageDate = BaseDate.ToDateTime(DateFormats.DD_MM_YYYY).Value.AddDays(row["EFFECTIVE_DAYS_AFTER"].ToString().ToInt32()).ToString(DateFormats.DD_MM_YYYY);

                // Each row names up to three templates; an id of 0 or less skips that channel in
                // the checks below.
                int SMSTemplateId = row["TEMPLATE_CODE_SMS"].ToString().ToInt32();
                int EmailTemplateId = row["TEMPLATE_CODE_EMAIL"].ToString().ToInt32();
                int LetterTemplateId = row["TEMPLATE_CODE"].ToString().ToInt32();

                // The SMS is decided on its own: it goes out whenever the row has an SMS template
                // and the contact has a mobile number, whatever the channel.
                if (SMSTemplateId > 0 && !string.IsNullOrEmpty(contact.mobile_no))
                    ZealMessageHandler.SendSMS(contact.mobile_no, RefNo, placeHolders, SMSTemplateId, command, false, ev.GroupCode, ev.CategoryCode, ev.EventCode, doc.OrgId, MessageDate, AttachmentPath);

                // E-mail is used when the channel is "E" or the row has no letter template;
                // otherwise a courier row is queued instead. For example, channel "E" with letter
                // template 5 gives an e-mail, another channel with letter 0 gives an e-mail, and
                // another channel with letter 5 gives a courier row.
                if (contact.CommunicationChannel == "E" || LetterTemplateId == 0)
                {
                    if (EmailTemplateId > 0 && !string.IsNullOrEmpty(contact.email))
                        ZealMessageHandler.SendEmail(contact.email, RefNo, placeHolders, EmailTemplateId, command, false, ev.GroupCode, ev.CategoryCode, ev.EventCode, doc.OrgId, MessageDate, AttachmentPath, ev, input.DayEndDate);
                }
                else
                    ZealMessageHandler.InsertInCourier(contact.email, RefNo, placeHolders, LetterTemplateId, command, false, ev.GroupCode, ev.CategoryCode, ev.EventCode, doc.OrgId, MessageDate, AttachmentPath, ev, input.DayEndDate);
            }
        }

        /// <summary>
        /// Values the templates can use. Keys are in square brackets because the SMS path strips
        /// angle brackets from the template text before filling it.
        /// </summary>
        private static Dictionary<string, string> GetPlaceHolders(DocMessagingInputDataModel input)
        {
            // Empty name parts are dropped before joining; first "A", no middle name and last "B"
            // give "A B".
            DocumentHeaderModelILAS doc = input.model;
            string name = string.Join(" ", new[] { doc.FirstName1, doc.MiddleName1, doc.LastName1 }.Where(n => !string.IsNullOrEmpty(n)));
            // Amounts use "#,##0.00" under the current culture, so 1234.5 becomes "1,234.50" with
            // the usual separators. ReceiptAmount shows as "0.00" when the caller set none.
            return new Dictionary<string, string>()
            {
                { "[POLICY_NO]", doc.DocumentNo ?? "" },
                { "[REF_NO]", doc.RefNo ?? "" },
                { "[CLIENT_NAME]", name },
                { "[PRODUCT]", doc.ProductDesc ?? "" },
                { "[STATUS]", doc.DocStatusDesc ?? "" },
                { "[PAYMENT_MODE]", doc.PaymentModeDesc ?? "" },
                { "[CONTRIBUTION]", doc.TotalContributionModal.ToString("#,##0.00") },
                { "[SUM_COVERED]", doc.SumCoveredAnnual.ToString("#,##0.00") },
                { "[RECEIPT_NO]", input.ReceiptNo ?? "" },
                { "[RECEIPT_AMOUNT]", input.ReceiptAmount.ToString("#,##0.00") },
                { "[DUE_DATE]", input.DueDate ?? "" },
                { "[DATE]", string.IsNullOrEmpty(input.DayEndDate) ? DateTime.Now.ToString(DateFormats.DD_MM_YYYY) : input.DayEndDate }
            };
        }

        /// <summary>
        /// The IL_EVENT_SETUP_T row (DESCRIPTION, REPORT_PATH) of the event; an OrgId of 0 takes
        /// the first organisation's row. Null when the event is not set up.
        /// </summary>
        private static DataRow GetEventSetup(DocMessagingEventDataModel ev, int OrgId, OracleCommand command)
        {
            // The event's three keys always filter; the organisation is added only when given.
            List<OracleParameter> where = new List<OracleParameter>()
            {
                new OracleParameter("GROUP_CODE", ev.GroupCode),
                new OracleParameter("CATEGORY_CODE", ev.CategoryCode),
                new OracleParameter("EVENT_CODE", ev.EventCode)
            };
            // With OrgId 0 the organisation filter is dropped, and order by ORG_ID makes the
            // lowest organisation's row the one returned.
            if (OrgId > 0)
                where.Add(new OracleParameter("ORG_ID", OrgId));
            string sql = "select DESCRIPTION, REPORT_PATH from IL_EVENT_SETUP_T " + DB.GetWhereFromParam(where.ToArray()) + " order by ORG_ID";
            DataTable dt = DB.ExecuteQuery(sql, where.ToArray(), command);
            return dt.Rows.Count > 0 ? dt.Rows[0] : null;
        }

        public static string GetEventDescription(DocMessagingEventDataModel ev)
        {
            // Called without a command and with organisation 0, so any organisation's description
            // of the event will do; a missing setup gives "".
            DataRow setup = GetEventSetup(ev, 0, null);
            return setup == null ? "" : setup["DESCRIPTION"].ToString();
        }

        /// <summary>
        /// Report parameters every document report takes besides the key fields ReportZipService
        /// adds itself; callers add their own keys to the returned dictionary.
        /// </summary>
        public static Dictionary<string, string> GetExtraParamsForPdf(DocumentHeaderModelILAS doc)
        {
            // ReferenceKey is sent under both ReferenceKey and RefKey so reports reading either
            // name receive it; a null ApplicationId becomes "".
            return new Dictionary<string, string>()
            {
                { "OrgId", doc.OrgId.ToString() },
                { "AppId", doc.ApplicationId ?? "" },
                { "BranchId", doc.BranchId.ToString() },
                { "ReferenceKey", doc.ReferenceKey },
                { "RefKey", doc.ReferenceKey },
                { "SUB_PRODUCT_ID", doc.SubProductCode.ToString() }
            };
        }

        #endregion Sending

        #region Message records and letters

        private static OracleParameter[] GetMessageParams(string RefNo, DocMessagingEventDataModel ev)
        {
            // Reference and event keys identify a message row in each of the three message tables;
            // IsMessageFound and DeleteMessage both use these.
            return new OracleParameter[]
            {
                new OracleParameter("REF_NO", RefNo),
                new OracleParameter("GROUP_CODE", ev.GroupCode),
                new OracleParameter("CATEGORY_CODE", ev.CategoryCode),
                new OracleParameter("EVENT_CODE", ev.EventCode)
            };
        }

        /// <summary>
        /// One list shared by IsMessageFound and DeleteMessage, so the check and the removal cover
        /// the same three tables.
        /// </summary>
        private static readonly string[] MessageTables = { "SMS_MESSAGES_T", "EMAIL_MESSAGES_T", "COURIER_MESSAGES_T" };

        /// <summary>
        /// True when an SMS, e-mail or courier message of the event is already recorded under
        /// RefNo, whatever its status.
        /// </summary>
        public bool IsMessageFound(string RefNo, DocMessagingEventDataModel ev, OracleCommand command)
        {
            // Table names come only from the fixed array, and the values are bound parameters. The
            // loop returns at the first table with a match, so a matching SMS makes the e-mail and
            // courier queries unnecessary.
            foreach (string table in MessageTables)
            {
                OracleParameter[] param = GetMessageParams(RefNo, ev);
                DataTable dt = DB.ExecuteQuery("select 'y' from " + table + " " + DB.GetWhereFromParam(param), param, command);
                if (dt.Rows.Count > 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Removes the event's messages recorded under RefNo, so a simulator run can send them
        /// again.
        /// </summary>
        public void DeleteMessage(string RefNo, DocMessagingEventDataModel ev, OracleCommand command)
        {
            // Deletes from all three tables whether or not rows exist there.
            foreach (string table in MessageTables)
            {
                OracleParameter[] param = GetMessageParams(RefNo, ev);
                DB.ExecuteDML("delete from " + table + " " + DB.GetWhereFromParam(param), param, command);
            }
        }

        /// <summary>
        /// Letters of every document-status event that names a report, for the day end of
        /// PostingDate; SingleDoc limits them to one policy.
        /// </summary>
        public static void SendStatusWiseLetters(string PostingDate, DocumentHeaderModelILAS SingleDoc)
        {
            // Only status events whose three keys and REPORT_PATH are all set are taken, once each
            // through distinct. The 1=:DEF_PARAM condition gives the query a bound parameter.
            string sql = "select distinct GROUP_CODE, CATEGORY_CODE, EVENT_CODE from IL_DOC_STATUS_SETUP_T where GROUP_CODE is not null and CATEGORY_CODE is not null and EVENT_CODE is not null and REPORT_PATH is not null and 1=:DEF_PARAM ";
            DataTable dt = DB.ExecuteQuery(sql, new OracleParameter[] { new OracleParameter("DEF_PARAM", 1) });
            // A new instance leaves FromDocCache false, so GetDoc reads each document afresh
            // during these batches.
            DocMessagingService service = new DocMessagingService();
            foreach (DataRow row in dt.Rows)
            {
                DocMessagingEventDataModel ev = new DocMessagingEventDataModel()
                {
                    GroupCode = row["GROUP_CODE"].ToString().ToInt32(),
                    CategoryCode = row["CATEGORY_CODE"].ToString().ToInt32(),
                    EventCode = row["EVENT_CODE"].ToString().ToInt32()
                };
                // Each event is sent through SendLetters, which opens its own transaction. The
                // bundle name comes from the event description of any organisation.
                service.SendLetters(PostingDate, SingleDoc, GetEventDescription(ev), ev);
            }
        }

        /// <summary>
        /// Builds the letters queued as courier messages for the event and day end DayEndDate
        /// (dd/MM/yyyy) whose report is not generated yet, zips them into the report bundle
        /// folder (Description\year\month\day) and e-mails the bundle to the PSD_EMAIL address.
        /// The courier rows are then marked generated. Runs in its own transaction.
        /// </summary>
        public void SendLetters(string DayEndDate, DocumentHeaderModelILAS SingleDoc, string Description, DocMessagingEventDataModel ev)
        {
            // The letter query, the bundle e-mail insert and the generated-tag updates share this
            // one transaction.
            new TransactionHandler().ExecuteTransaction(command =>
            {
                // Only courier rows of this event whose report is not yet generated and which are
                // not on hold are picked.
                List<OracleParameter> param = new List<OracleParameter>()
                {
                    new OracleParameter("GROUP_CODE", ev.GroupCode),
                    new OracleParameter("CATEGORY_CODE", ev.CategoryCode),
                    new OracleParameter("EVENT_CODE", ev.EventCode),
                    new OracleParameter("RPT_GENERATED_TAG", "N"),
                    new OracleParameter("HOLD_TAG", "N")
                };
                StringBuilder sql = new StringBuilder("select MESSAGE_ID, REF_NO, RPT_PARAMETERS from COURIER_MESSAGES_T ");
                sql.Append(DB.GetWhereFromParam(param.ToArray()));
                // trunc drops the time part of DAY_END_DATE so it matches the bound date of the
                // dd/MM/yyyy day end.
                sql.Append(" and trunc(DAY_END_DATE) = :DAY_END_DATE ");
                param.Add(new OracleParameter("DAY_END_DATE", DayEndDate.ToDateTime(DateFormats.DD_MM_YYYY).Value.Date));
                if (SingleDoc != null)
                {
                    // A prefix match on the key, so suffixed references such as "key-3-Before" of
                    // the single document are included.
                    sql.Append(" and REF_NO like :REF_NO ");
                    param.Add(new OracleParameter("REF_NO", SingleDoc.ReferenceKey + "%"));
                }
                sql.Append(" order by MESSAGE_ID");
                DataTable dt = DB.ExecuteQuery(sql.ToString(), param.ToArray(), command);
                LogHelper.WriteInfo(dt.Rows.Count + " Letter(s) Found For " + Description + " " + DayEndDate);
                // With no pending letters, nothing is written, e-mailed or updated.
                if (dt.Rows.Count == 0)
                    return;

                List<ReportPDFFile> letters = new List<ReportPDFFile>();
                foreach (DataRow row in dt.Rows)
                {
                    // RPT_PARAMETERS holds the JSON of the event model sent with the letter. Rows
                    // without a report path are skipped here but are still marked generated in the
                    // last loop.
                    DocMessagingEventDataModel report = JsonConvert.DeserializeObject<DocMessagingEventDataModel>(row["RPT_PARAMETERS"].ToString());
                    if (report == null || string.IsNullOrEmpty(report.ReportPath))
                        continue;
                    // The document key is the text before the first hyphen, so "P1-3-Before" gives
                    // "P1". A reference key that itself contained a hyphen would be cut short.
                    DocumentHeaderModelILAS doc = GetDoc(row["REF_NO"].ToString().Split('-')[0]);
                    // Stored report parameters are used when present; otherwise the header
                    // defaults are rebuilt from the loaded document.
                    ReportPDFFile letter = ReportZipService.GetPDFFromRDLC(doc, Description + report.FileNameExtra, report.ReportPath, report.ExtraParams ?? GetExtraParamsForPdf(doc));
                    // A letter whose PDF came back with no bytes is left out of the bundle.
                    if (letter.FileByte != null)
                        letters.Add(letter);
                }

                if (letters.Count > 0)
                {
                    DateTime day = DayEndDate.ToDateTime(DateFormats.DD_MM_YYYY).Value;
                    string folder = ProjectGlobalValues.GetReportBundlePath(Description, Path.Combine(day.Year.ToString(), day.Month.ToString(), day.Day.ToString()));
                    // The zip is named after the description and the day as ddMMyyyy, inside the
                    // unpadded year/month/day folder, and overwrites a zip of the same name.
                    string zipPath = Path.Combine(folder, Description + "-" + day.ToString("ddMMyyyy") + ".zip");
                    // The PDFs are written, zipped, and only then is the temp folder cleared,
                    // since the zip is built from the written files.
                    File.WriteAllBytes(zipPath, ReportZipService.CreateZipFile(ReportZipService.WriteAllFilePdf(letters)));
                    ReportZipService.ClearTempFolder();

                    EmailMessageDataModel EmailModel = new EmailMessageDataModel();
                    // The bundle e-mail's reference is the description plus the day end, not any
                    // document key.
                    EmailModel.REF_NO = Description + "-" + DayEndDate;
                    EmailModel.SUBJECT = Description + " Letters " + DayEndDate;
                    EmailModel.TOEMAIL = CacheManager.GetReserveWord("PSD_EMAIL");
                    EmailModel.BODY = letters.Count + " letter(s) of " + Description + " for " + DayEndDate + " are attached.";
                    EmailModel.STATUS_ID = ZealMessageStatus.Pending;
                    EmailModel.EMAIL_TYPE_ID = ZealEmailTypesEnum.TEXT;
                    EmailModel.GROUP_CODE = ev.GroupCode;
                    EmailModel.CATEGORY_CODE = ev.CategoryCode;
                    EmailModel.EVENT_CODE = ev.EventCode;
                    EmailModel.ATTACHMENT_PATH = zipPath;
                    EmailModel.DAY_END_DATE = DayEndDate;
                    EmailModel.HOLD_TAG = "N";
                    ZealMessageUtility.InsertEmailData(EmailModel, command);
                }

                // Every fetched row is marked, including those skipped or with empty PDFs, so the
                // next run for this day end does not pick them up again.
                foreach (DataRow row in dt.Rows)
                {
                    OracleParameter[] update = new OracleParameter[] { new OracleParameter("RPT_GENERATED_TAG", "Y"), new OracleParameter("MESSAGE_ID", row["MESSAGE_ID"].ToString().ToInt32()) };
                    DB.ExecuteDML("update COURIER_MESSAGES_T set RPT_GENERATED_TAG = :RPT_GENERATED_TAG where MESSAGE_ID = :MESSAGE_ID", update, command);
                }
            });
        }

        private DocumentHeaderModelILAS GetDoc(string ReferenceKey)
        {
            // The cache is read only when FromDocCache is set and _DocCache is not null; otherwise
            // every call reads the document again.
            if (FromDocCache && _DocCache != null && _DocCache.ContainsKey(ReferenceKey))
                return _DocCache[ReferenceKey];
            DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(ReferenceKey);
            // A loaded document is stored under its key, so later courier rows with the same key
            // in the batch reuse it.
            if (FromDocCache && _DocCache != null)
                _DocCache[ReferenceKey] = doc;
            return doc;
        }

        #endregion Message records and letters
    }
}
