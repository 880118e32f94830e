/*
 * Finds renewal installments that fall on a given as-at date, either a set number of days before
 * their due date or a set number of days after it, and sends renewal reminder messages and letters
 * for them. GetUnPaidData builds one SQL query over document headers, unposted installments and
 * payment-mode settings. It then drops rows whose documents carry the auto-renewal top-up tag.
 * SendLetters walks those rows inside one transaction and picks the before or after message for
 * each row, skipping any message already recorded in the email or courier tables. It sends the
 * letter batches only if at least one message went out. GetLookUp pairs the unpaid rows with the
 * installments posted on that date, which come from GetPaidData.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;

namespace FenleRex.WelneLix.Services.ILAS
{
    public class ILRenewalInquiryService
    {
        /// <summary>
        /// Passes the caller's command through to GetUnPaidData, so SendLetters can run the query
        /// on the command its transaction supplies.
        /// </summary>
        public DataTable GetRenewalDocumentsForSMSOrEmail(RenewalInquiryDTO model, OracleCommand command = null) => GetUnPaidData(model, command);

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal; for example, it's
        /// becomes it''s. Null stays null, and appending null to a StringBuilder adds nothing.
        /// </summary>
        private static string SqlText(string value) => value == null ? null : value.Replace("'", "''");

        #region Renewal Messages

        /// <summary>
        /// This method checks if a Renewal Notice (After) Message was already recorded
        /// for the defined Installment in the Email or Courier messages.
        /// </summary>
        /// <returns></returns>
        /// 
        public static bool IsAfterMessageFound(DocumentHeaderModelILAS model, int InstallmentNo, OracleCommand command)
        {
            // The reference number ties a message to one installment: key AB1 with installment 3
            // gives AB1-3-After. SendLetters builds the same text when it deletes messages in
            // simulator runs.
            String RefNo = model.ReferenceKey + "-" + InstallmentNo.ToString() + "-After";
            // Together with the reference number, the group, category and event codes of this
            // event identify the message in both tables.
            DocMessagingEventDataModel doc = DocMessagingService.POLICY_RENEW_NOTICE_AFTER_TWO_DAYS;

            OracleParameter[] param =
            {
                    new OracleParameter("REF_NO", RefNo),
                    new OracleParameter("GROUP_CODE",doc.GroupCode),
                    new OracleParameter("CATEGORY_CODE", doc.CategoryCode),
                    new OracleParameter("EVENT_CODE", doc.EventCode)
            };
            // Only whether a row exists matters, so the query selects a constant rather than
            // columns.
            StringBuilder sb = new StringBuilder("select 'y' from EMAIL_MESSAGES_T ");
            sb.Append(DB.GetWhereFromParam(param));

            DataTable emaildt = DB.ExecuteQuery(sb.ToString(), param, command);
            bool availableemail = (emaildt.Rows.Count > 0);

            // A new array with the same four values is built for the courier query instead of
            // reusing the first one.
            param = new OracleParameter[]
            {
                    new OracleParameter("REF_NO", RefNo),
                    new OracleParameter("GROUP_CODE",doc.GroupCode),
                    new OracleParameter("CATEGORY_CODE", doc.CategoryCode),
                    new OracleParameter("EVENT_CODE", doc.EventCode)
            };
            sb = new StringBuilder(" select 'y' from COURIER_MESSAGES_T ");
            sb.Append(DB.GetWhereFromParam(param));

            DataTable courierdt = DB.ExecuteQuery(sb.ToString(), param, command);
            // Returns true when either table already holds the message. Both queries always run,
            // even when the email table has already matched.
            return availableemail || (courierdt.Rows.Count > 0);
        }

        /// <summary>
        /// This method checks if a Renewal Notice (Before) Message was already recorded
        /// for the defined Installment in the Email or Courier messages.
        /// </summary>
        /// <returns></returns>
        /// 
        public static bool IsBeforeMessageFound(DocumentHeaderModelILAS model, int InstallmentNo, OracleCommand command)
        {
            // Follows the same pattern as IsAfterMessageFound, but with the -Before suffix and the
            // renewal-before event; installment 3 of key AB1 checks AB1-3-Before.
            String RefNo = model.ReferenceKey + "-" + InstallmentNo.ToString() + "-Before";
            DocMessagingEventDataModel doc = DocMessagingService.POLICY_RENEW_BEFORE;

            OracleParameter[] param =
            {
                    new OracleParameter("REF_NO", RefNo),
                    new OracleParameter("GROUP_CODE",doc.GroupCode),
                    new OracleParameter("CATEGORY_CODE", doc.CategoryCode),
                    new OracleParameter("EVENT_CODE", doc.EventCode)
            };

            StringBuilder sb = new StringBuilder("select 'y' from EMAIL_MESSAGES_T ");
            sb.Append(DB.GetWhereFromParam(param));

            DataTable emaildt = DB.ExecuteQuery(sb.ToString(), param, command);
            bool availableemail = (emaildt.Rows.Count > 0);

            param = new OracleParameter[]
            {
                    new OracleParameter("REF_NO", RefNo),
                    new OracleParameter("GROUP_CODE",doc.GroupCode),
                    new OracleParameter("CATEGORY_CODE", doc.CategoryCode),
                    new OracleParameter("EVENT_CODE", doc.EventCode)
            };

            sb = new StringBuilder(" select 'y' from COURIER_MESSAGES_T ");
            sb.Append(DB.GetWhereFromParam(param));

            DataTable courierdt = DB.ExecuteQuery(sb.ToString(), param, command);

            // Returns true if the message is found in the email table, the courier table or both.
            return availableemail || (courierdt.Rows.Count > 0);
        }


        /// <summary>
        /// Sends the renewal (before/after) messages for the documents due on the given date,
        /// then sends the renewal letters.
        /// </summary>
        /// <param name="model"></param>
        public void SendLetters(RenewalInquiryDTO model, bool FromSimulator = false)
        {
            // One messaging service instance is shared by every row inside the transaction and by
            // the letter sending after it, with FromDocCache switched on.
            DocMessagingService DocMsgService = new DocMessagingService();
            DocMsgService.FromDocCache = true;

            // The shared cache is emptied at the start of each run so documents from an earlier
            // run are not picked up. When the shared cache is null, a new local dictionary is used
            // instead.
            if (ReportDataModelForWebForm.DocCache != null) ReportDataModelForWebForm.DocCache.Clear();
            Dictionary<string, DocumentHeaderModelILAS> DocCache = ReportDataModelForWebForm.DocCache ?? new Dictionary<string, DocumentHeaderModelILAS>();

            // This flag is set inside the transaction body whenever a message is sent, and it
            // decides whether the letter batches go out afterwards.
            bool MessagesFound = false;
            TransactionHandler tx = new TransactionHandler();
            // Every query, delete and send in the body uses the command handed to it, so they all
            // share one transaction.
            TransactionHandler.TransactionBody transaction = (command) =>
            {
                ILRenewalInquiryService IRIS = new ILRenewalInquiryService();
                // Rows come from GetUnPaidData, so each row is either exactly BEFOREDAYS_PRODUCT
                // days ahead of its due date or exactly AFTERDAYS_PRODUCT days past it on the
                // as-at date.
                DataTable dataTable = IRIS.GetRenewalDocumentsForSMSOrEmail(model, command);
                LogHelper.WriteInfo(dataTable.Rows.Count.ToString() + " Documents(s) Found For Renewal Bundle." );
                foreach (DataRow dr in dataTable.Rows)
                {
                    String ReferenceKey = dr["DOC_REFERENCE_KEY"].ToString();
                    // Column values are read as text and converted with ToInt32, because the rows
                    // come from a table with string columns.
                    int InstallmentNo = dr["INSTALLMENT_NO"].ToString().ToInt32();
                    int BeforeDays = dr["BEFOREDAYS_PRODUCT"].ToString().ToInt32();
                    int AfterDays = dr["AFTERDAYS_PRODUCT"].ToString().ToInt32();
                    int Aging = dr["AGING"].ToString().ToInt32();
                    String DueDate = dr["DUE_DATE"].ToString();

                    // One log line per row collects the key, installment, aging and both product
                    // periods, and the branch taken below is appended to it.
                    StringBuilder Log = new StringBuilder("*********** ").Append(ReferenceKey).Append(" InstallmentNo: ").Append(InstallmentNo)
                                                            .Append(" Aging: ").Append(Aging).Append(" BeforeDays: ").Append(BeforeDays).Append(" AfterDays: ").Append(AfterDays);

                    // Logging follows the FromSimulator flag while the document is loaded and
                    // messages are sent, and it is set back to true at the end of each row.
                    PelnoLor.SetEnableLogs(FromSimulator);
                    DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(ReferenceKey);
                    // The document built from the reference key is passed through GetDocFromCache
                    // before the messages use it.
                    doc = ReportDataModelForWebForm.GetDocFromCache(doc);
                    // In simulator runs, any earlier after and before messages for this
                    // installment are deleted first. The reference numbers match the ones built in
                    // IsAfterMessageFound and IsBeforeMessageFound.
                    if (FromSimulator)
                    {
                        String RefNo = doc.ReferenceKey + "-" + InstallmentNo.ToString() + "-After";
                        DocMessagingEventDataModel eventDataModel = DocMessagingService.POLICY_RENEW_NOTICE_AFTER_TWO_DAYS;
                        DocMsgService.DeleteMessage(RefNo, eventDataModel, command);

                        RefNo = doc.ReferenceKey + "-" + InstallmentNo.ToString() + "-Before";
                        DocMessagingEventDataModel eventDataModel2 = DocMessagingService.POLICY_RENEW_BEFORE;
                        DocMsgService.DeleteMessage(RefNo, eventDataModel2, command);
                    }

                    // A row counts as an after case only when the product has a positive after
                    // period and the aging equals it; for example, AfterDays 2 with Aging 2 sends
                    // the after notice. Every other row falls to the before message, including
                    // products with AfterDays 0, because the query returns only rows on their
                    // before or after date.
                    if (AfterDays > 0 && Aging == AfterDays)
                    {
                        // The check keeps a reminder from being sent twice for the same
                        // installment; simulator runs send regardless of the result.
                        if (!IsAfterMessageFound(doc, InstallmentNo, command) || FromSimulator)
                        {
                            MessagesFound = true;
                            Log.Append(" Sending Renewal Reminder (After) message ");
                            DocMessagingService.SendPolicyRenewNoticeAfterTwoDaysOfDueDateSMSandEmail(doc, InstallmentNo, DueDate, model.AsAtDate, command, null);
                        }
                    }
                    else
                    {
                        // The before message gets the same duplicate check, and simulator runs
                        // bypass it in the same way.
                        if (!IsBeforeMessageFound(doc, InstallmentNo, command) || FromSimulator)
                        {
                            MessagesFound = true;
                            Log.Append(" Sending renewal due (before) message ");
                            DocMessagingService.SendRenewalBeforeSMSAndEmail(doc, InstallmentNo, DueDate, model.AsAtDate, command, null);
                        }
                    }
                    LogHelper.WriteInfo(Log.ToString());
                    PelnoLor.SetEnableLogs(true);
                    DocMsgService._DocCache = DocCache;
                }
            };
            // Runs the body as one transaction, and the letters below are sent only after it
            // returns.
            tx.ExecuteTransaction(transaction);

            LogHelper.WriteInfo("Sending Renewal Letters Email to PSD ... ");
            // When any row sent a message, letter batches go out for both events, the after event
            // first, each with its own event description. When no row sent a message, only a log
            // line is written.
            if (MessagesFound)
            {
                PelnoLor.SetEnableLogs(FromSimulator);
                String Description = DocMessagingService.GetEventDescription(DocMessagingService.POLICY_RENEW_NOTICE_AFTER_TWO_DAYS);
                DocMsgService.SendLetters(model.AsAtDate, null, Description, DocMessagingService.POLICY_RENEW_NOTICE_AFTER_TWO_DAYS);
                Description = DocMessagingService.GetEventDescription(DocMessagingService.POLICY_RENEW_BEFORE);
                DocMsgService.SendLetters(model.AsAtDate, null, Description, DocMessagingService.POLICY_RENEW_BEFORE);
                PelnoLor.SetEnableLogs(true);
            }
            else
                LogHelper.WriteInfo("No Record(s) Found for Email/Courier For PSD");
            LogHelper.WriteInfo("Sending Renewal Letters Email to PSD ... Complete");
        }
        #endregion

        #region Unpaid Renewal Inquiry DataTable
        public DataTable GetUnPaidData(RenewalInquiryDTO model, OracleCommand command = null)
        {
            // The as-at date must match DD_MM_YYYY for every to_date below and dd/MM/yyyy for the
            // parse further down. Its quotes are doubled before it is placed in the SQL.
            String asAtDate = SqlText(model.AsAtDate);
            StringBuilder sb = new StringBuilder("select ALLOC.INSTALLMENT_NO");
            sb.Append(",to_char(ALLOC.DUE_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') DUE_DATE");
            sb.Append(",HEAD.DOC_REFERENCE_NO,ALLOC.BASIC_CONTRIBUTION_MODAL,ALLOC.RIDER_CONTRIBUTION_MODAL,ALLOC.TOTAL_CONTRIBUTION_MODAL");
            // Payment mode codes are turned into labels, and any unknown code shows a dash.
            sb.Append(",CASE ");
            sb.Append("WHEN PMODE.PAYMENT_MODE = 'M' THEN 'Monthly' ");
            sb.Append("WHEN PMODE.PAYMENT_MODE = 'H' THEN 'Half Yearly' ");
            sb.Append("WHEN PMODE.PAYMENT_MODE = 'A' THEN 'Annually' ");
            sb.Append("WHEN PMODE.PAYMENT_MODE = 'Q' THEN 'Quarterly' ELSE '-' END PAYMENTMODE");
            // UNPAIDINSTALLMENT sums the modal contribution of earlier installments of the same
            // document that are neither posted nor waived. For example, installments 1 and 2
            // unpaid at 500 each give 1000 for installment 3. When there are no such installments,
            // the sum is null.
            sb.Append(",(SELECT sum(instp.TOTAL_CONTRIBUTION_MODAL) FROM IL_DOC_INSTALLMENTS_ALLOC_T ");
            // The relation helper returns a clause with a lowercase where, which Replace strips so
            // the clause can follow WHERE here or sit inside ON below.
            sb.Append("instp WHERE ").Append(DocHeaderUtilityILAS.GetRelationWhere("HEAD", "instp").Replace("where", "")).Append(" ");
            sb.Append("AND NVL (instp.POSTING_TAG,'N') = 'N' ");
            sb.Append("AND NVL (instp.WAIVED_TAG,'N') = 'N' ");
            sb.Append("AND instp.INSTALLMENT_NO < ALLOC.INSTALLMENT_NO) UNPAIDINSTALLMENT");
            sb.Append(", HEAD.ADVANCE_AMOUNT");
            // BEFOREDAYS and AFTERDAYS are the dates the two notices fall on. A due date of 15
            // March with 7 days before and 2 days after gives 8 March and 17 March.
            sb.Append(", PMODE.DAYS_RENEW_INTIMATION_BEFORE AS BEFOREDAYS_PRODUCT");
            sb.Append(", TRUNC(ALLOC.DUE_DATE - PMODE.DAYS_RENEW_INTIMATION_BEFORE) AS BEFOREDAYS");
            sb.Append(", PMODE.DAYS_RENEW_INTIMATION_AFTER AS AFTERDAYS_PRODUCT");
            sb.Append(", TRUNC(ALLOC.DUE_DATE + PMODE.DAYS_RENEW_INTIMATION_AFTER) AS AFTERDAYS");
            sb.Append(", HEAD.DOC_REFERENCE_KEY,HEAD.POSTING_TAG, ");
            // AGING is the number of days past the due date, floored at 0. A due date of 20 March
            // with an as-at date of 13 March gives 0, while 15 March against 17 March gives 2.
            sb.Append("CASE WHEN(to_date('").Append(asAtDate).Append("', '").Append(DateFormats.DD_MM_YYYY).Append("') - ALLOC.DUE_DATE) < 0 THEN 0 ELSE(to_date('").Append(asAtDate).Append("', '").Append(DateFormats.DD_MM_YYYY).Append("') - ALLOC.DUE_DATE) END AGING");
            // AGING_BEFORE keeps the signed difference, which the top-up filter below uses to
            // rebuild the due date.
            sb.Append(",(to_date('").Append(asAtDate).Append("', '").Append(DateFormats.DD_MM_YYYY).Append("') - ALLOC.DUE_DATE) AGING_BEFORE");
            sb.Append(",CASE ");
            sb.Append("WHEN CNTCT.COMMUNICATION_CHANNEL = 'E' THEN 'Email' ");
            sb.Append("WHEN CNTCT.COMMUNICATION_CHANNEL = 'P' THEN 'Postal' ");
            sb.Append("ELSE 'Both' END AS CommunicationChannel ");

            sb.Append(",HEAD.UNDWT_STATUS");
            sb.Append(",HEAD.UNDWT_DECISION");
            sb.Append(",HEAD.CANCEL_TAG");
            sb.Append(",HEAD.REJECTED_TAG");
            sb.Append(",HEAD.REVISED_TAG");
            sb.Append(",HEAD.IL_REVISE_TAG");
            sb.Append(",HEAD.CONVERT_TAG");
            sb.Append(",HEAD.CONVERTED_POLICY_NO");
            sb.Append(",HEAD.LOCK_TAG");
            sb.Append(",HEAD.RETURN_TAG");
            sb.Append(", to_char(HEAD.RECEIVE_ACK_DATE, '").Append(DateFormats.DD_MON_YYYY_DASH).Append("') RECEIVE_ACK_DATE");
            sb.Append(",HEAD.POLICY_POSTED,c.STATUS_DESC, d.DECISION_DESC, d.DECISION_CODE ");
            sb.Append(" from IL_DOC_HEADER_T HEAD  ");
            sb.Append(" INNER JOIN IL_DOC_INSTALLMENTS_ALLOC_T ALLOC  ON (").Append(DocHeaderUtilityILAS.GetRelationWhere("HEAD", "ALLOC").Replace("where", "")).Append(")  ");
            // Payment-mode settings are matched on organisation, sub product and payment mode, so
            // a document with no matching setting is not returned.
            sb.Append(" INNER JOIN GLAS_SUB_PROD_P_MODE_LOAD_T PMODE ON HEAD.ORG_ID = PMODE.ORG_ID AND HEAD.SUB_PRODUCT_CODE = PMODE.SUB_PRODUCT_CODE AND HEAD.PAYMENT_MODE = PMODE.PAYMENT_MODE ");
            // The inner join to the status setup keeps only documents whose underwriting status is
            // marked as in force.
            sb.Append(" INNER JOIN IL_DOC_STATUS_SETUP_T c ON (HEAD.ORG_ID = c.ORG_ID AND HEAD.UNDWT_STATUS = c.STATUS_CODE AND c.IS_INFORCE_STATUS = 'Y') ");
            sb.Append(" LEFT OUTER JOIN IL_DECISION_SETUP_T d ON (HEAD.ORG_ID = d.ORG_ID AND HEAD.UNDWT_DECISION = d.DECISION_CODE) ");
            // The contact row is the client's when the payer-same tag is Y or null, and the
            // payer's otherwise. It is taken from the highest endorsement number of the document.
            // When no contact matches, the channel is null and is labelled Both.
            sb.Append(" LEFT OUTER JOIN IL_DOC_CONTACT_T CNTCT ON  (").Append(DocHeaderUtilityILAS.GetRelationWhereWithoutIssueCountAndEndorsementNo("HEAD", "CNTCT").Replace("where", "")).Append(" AND CNTCT.ENTRY_TYPE = CASE WHEN NVL(HEAD.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END and CNTCT.ENDORSEMENT_NO = (select max(ENDORSEMENT_NO) from IL_DOC_HEADER_T h_CNIC where ").Append(DocHeaderUtilityILAS.GetRelationWhereWithoutIssueCountAndEndorsementNo("CNTCT", "h_CNIC")).Append(")) ");
            // Only installments that are neither posted nor waived, on the base document with
            // endorsement 0, are considered.
            sb.Append("WHERE NVL (ALLOC.POSTING_TAG,'N') = 'N' AND NVL (ALLOC.WAIVED_TAG,'N') = 'N' AND HEAD.ENDORSEMENT_NO = 0 ");
            // Channel E keeps email contacts. Any other value except 0 keeps everything that is
            // not email, and NVL makes a missing contact count as postal.
            if (!String.IsNullOrEmpty(model.CommunicationChannel) && model.CommunicationChannel != "0")
            {
                if (model.CommunicationChannel == "E")
                    sb.Append(" AND NVL(CNTCT.COMMUNICATION_CHANNEL,'P') = '").Append(model.CommunicationChannel).Append("' ");
                else
                    sb.Append(" AND NVL(CNTCT.COMMUNICATION_CHANNEL,'P') <> 'E' ");
            }
            // A zero or empty filter adds no condition. Numeric ids are appended as quoted
            // literals.
            if (model.ChannelId != 0)
                sb.Append(" AND HEAD.CHANNEL_ID = '").Append(model.ChannelId).Append("' ");
            if (model.SubProductCode != 0)
                sb.Append(" AND HEAD.SUB_PRODUCT_CODE = '").Append(model.SubProductCode).Append("' ");
            if (model.PartnerId > 0)
                sb.Append(" AND HEAD.PARTNER_ID = '").Append(model.PartnerId).Append("' ");
            // The document number matches anywhere inside the reference number.
            if (!String.IsNullOrEmpty(model.DocumentNo) && model.DocumentNo != "0")
                sb.Append(" AND HEAD.DOC_REFERENCE_NO like '%").Append(SqlText(model.DocumentNo)).Append("%' ");
            // D keeps documents that have an acknowledgement date, and any other non-empty value
            // keeps those without one.
            if (!String.IsNullOrEmpty(model.DStatus))
            {
                if (model.DStatus == "D")
                {
                    sb.Append(" AND HEAD.RECEIVE_ACK_DATE IS NOT NULL ");
                }
                else
                {
                    sb.Append(" AND HEAD.RECEIVE_ACK_DATE IS NULL ");
                }
            }
            // A row qualifies only when the as-at date is exactly its before-notice date or its
            // after-notice date, so a run on any other day leaves that installment out.
            sb.Append(" AND ((TRUNC(ALLOC.DUE_DATE - PMODE.DAYS_RENEW_INTIMATION_BEFORE) = to_date('").Append(asAtDate).Append("','").Append(DateFormats.DD_MM_YYYY).Append("')) ");
            sb.Append(" OR (TRUNC(ALLOC.DUE_DATE + PMODE.DAYS_RENEW_INTIMATION_AFTER) = to_date('").Append(asAtDate).Append("','").Append(DateFormats.DD_MM_YYYY).Append("'))) ");
            // Rows are ordered by reference number, and SendLetters processes them in this order.
            sb.Append(" order by HEAD.DOC_REFERENCE_NO ");

            DataTable data = DB.ExecuteQuery(sb.ToString(), command);
            #region Exclude Auto-Renewal-Topup Data
            // The result table copies the column names, but the columns are added by name only, so
            // they are string columns and the copied values are stored as text.
            DataTable data2 = new DataTable();
            foreach (DataColumn d in data.Columns)
            {
                data2.Columns.Add(d.ColumnName);
            }
            foreach (DataRow dr in data.Rows)
            {
                String basicDueDate;
                // Rebuilds the installment's due date from AGING_BEFORE; for example, an as-at
                // date of 17/03 minus 2 days gives 15/03. That date is passed when the document's
                // financial values are set from its last alteration.
                basicDueDate = model.AsAtDate.ToDateTime("dd/MM/yyyy").Value.
                                    AddDays(-Convert.ToDouble(dr["AGING_BEFORE"])).ToString("dd/MM/yyyy");

                // Each row reloads its own document header, one lookup per row, so the top-up tag
                // can be read after the financial values for that due date are set.
                DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(dr["DOC_REFERENCE_KEY"].ToString());
                doc = DocHeaderUtilityILAS.GetDocObjHeaderOnly(doc.ReferenceKey, doc.RecordType, doc.DocType, null, false, true, false);
                DocHeaderUtilityILAS.SetFinancialValuesFromLastAlteration(doc, null, basicDueDate);
                // Documents with the auto-renewal top-up tag Y are left out, and every other row
                // is copied column by column into the result.
                if (doc.AutoRenewalTopupTag == "Y")
                {
                }
                else
                {
                    DataRow newRow = data2.NewRow();
                    foreach (DataColumn dc in data.Columns)
                    {
                        newRow[dc.ColumnName] = dr[dc.ColumnName];
                    }
                    data2.Rows.Add(newRow);
                }
            }
            #endregion
            return data2;
        }
        #endregion

        #region Paid Renewal Inquiry DataTable
        /// <summary>
        /// Lists installments other than the first whose posting date equals the as-at date, that
        /// are posted and carry a regular-contribution allocation, on the base document only. The
        /// joins spell out each key column instead of using the relation helper.
        /// </summary>
        public DataTable GetPaidData(RenewalInquiryDTO model)
        {
            StringBuilder sb = new StringBuilder("SELECT ALLOC.INSTALLMENT_NO,ALLOCAT.ALLOCATION_ID ,ALLOCAT.TRANSACTION_DATE, to_char(ALLOC.DUE_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') DUE_DATE,to_char(ALLOC.POST_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') POST_DATE,HEAD.DOC_REFERENCE_NO,HEAD.DOC_REFERENCE_KEY,CASE WHEN HEAD.PAYMENT_MODE = 'M' THEN 'Monthly' WHEN HEAD.PAYMENT_MODE = 'H' THEN 'Half Yearly' WHEN HEAD.PAYMENT_MODE = 'A' THEN 'Annually' WHEN HEAD.PAYMENT_MODE = 'Q' THEN 'Quarterly'ELSE '-' END PAYMENTMODE,to_char(HEAD.RECEIVE_ACK_DATE, '").Append(DateFormats.DD_MON_YYYY_DASH).Append("') RECEIVE_ACK_DATE, ");
            sb.Append("ALLOC.POSTING_TAG FROM IL_DOC_HEADER_T HEAD ");
            sb.Append("INNER JOIN IL_DOC_INSTALLMENTS_ALLOC_T ALLOC ON HEAD.ORG_ID = ALLOC.ORG_ID AND HEAD.BRANCH_ID = ALLOC.BRANCH_ID AND HEAD.MAIN_PRODUCT_CODE = ALLOC.MAIN_PRODUCT_CODE AND HEAD.SUB_PRODUCT_CODE = ALLOC.SUB_PRODUCT_CODE AND HEAD.TAKAFUL_TYPE = ALLOC.TAKAFUL_TYPE AND HEAD.DOCUMENT_TYPE = ALLOC.DOCUMENT_TYPE AND HEAD.DOCUMENT_NO = ALLOC.DOCUMENT_NO AND HEAD.RECORD_TYPE = ALLOC.RECORD_TYPE AND HEAD.DOCUMENT_YEAR = ALLOC.DOCUMENT_YEAR AND HEAD.ISSUE_COUNT = ALLOC.ISSUE_COUNT AND HEAD.ENDORSEMENT_NO = ALLOC.ENDORSEMENT_NO AND HEAD.APPLICATION_ID = ALLOC.APPLICATION_ID ");
            sb.Append("INNER JOIN IL_DOC_ALLOCATIONHD_T ALLOCAT ON ALLOCAT.ORG_ID = ALLOC.ORG_ID AND ALLOCAT.BRANCH_ID = ALLOC.BRANCH_ID AND ALLOCAT.MAIN_PRODUCT_CODE = ALLOC.MAIN_PRODUCT_CODE AND ALLOCAT.SUB_PRODUCT_CODE = ALLOC.SUB_PRODUCT_CODE AND ALLOCAT.TAKAFUL_TYPE = ALLOC.TAKAFUL_TYPE AND ALLOCAT.DOCUMENT_TYPE = ALLOC.DOCUMENT_TYPE AND ALLOCAT.DOCUMENT_NO = ALLOC.DOCUMENT_NO AND ALLOCAT.RECORD_TYPE = ALLOC.RECORD_TYPE AND ALLOCAT.DOCUMENT_YEAR = ALLOC.DOCUMENT_YEAR AND ALLOCAT.ISSUE_COUNT = ALLOC.ISSUE_COUNT AND ALLOCAT.ENDORSEMENT_NO = ALLOC.ENDORSEMENT_NO AND ALLOCAT.APPLICATION_ID = ALLOC.APPLICATION_ID AND ALLOCAT.INSTALLMENT_NO = ALLOC.INSTALLMENT_NO ");
            sb.Append("WHERE ALLOC.POSTING_TAG = 'Y' AND ALLOCAT.ALLOCATION_TYPE = ").Append(DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION).Append(" AND ALLOC.INSTALLMENT_NO != 1 AND HEAD.ENDORSEMENT_NO = 0 AND TRUNC(ALLOC.POST_DATE) =  to_date('").Append(SqlText(model.AsAtDate)).Append("','").Append(DateFormats.DD_MM_YYYY).Append("') ");

            // Applies the same optional filters as GetUnPaidData, except the communication
            // channel, which this query does not filter on.
            if (model.ChannelId != 0)
                sb.Append(" AND HEAD.CHANNEL_ID = '").Append(model.ChannelId).Append("' ");
            if (model.SubProductCode != 0)
                sb.Append(" AND HEAD.SUB_PRODUCT_CODE = '").Append(model.SubProductCode).Append("' ");
            if (model.PartnerId > 0)
                sb.Append(" AND HEAD.PARTNER_ID = '").Append(model.PartnerId).Append("' ");
            if (!String.IsNullOrEmpty(model.DocumentNo) && model.DocumentNo != "0")
                sb.Append(" AND HEAD.DOC_REFERENCE_NO like '%").Append(SqlText(model.DocumentNo)).Append("%' ");
            if (!String.IsNullOrEmpty(model.DStatus))
            {
                if (model.DStatus == "D")
                {
                    sb.Append(" AND HEAD.RECEIVE_ACK_DATE IS NOT NULL ");
                }
                else
                {
                    sb.Append(" AND HEAD.RECEIVE_ACK_DATE IS NULL ");
                }
            }
            return DB.ExecuteQuery(sb.ToString());
        }
        #endregion

        /// <summary>
        /// Both tables are given names so callers can find them in the DataSet by name. The unpaid
        /// table is the top-up-filtered copy with string columns.
        /// </summary>
        public DataSet GetLookUp(RenewalInquiryDTO model)
        {
            DataSet RenewalData = new DataSet();
            DataTable UnpaidRenewalInquiry = GetUnPaidData(model);
            UnpaidRenewalInquiry.TableName = "UnpaidRenewalInquiry";
            RenewalData.Tables.Add(UnpaidRenewalInquiry);

            DataTable paidRenewalInquiry = GetPaidData(model);
            paidRenewalInquiry.TableName = "PaidRenewalInquiry";
            RenewalData.Tables.Add(paidRenewalInquiry);

            return RenewalData;
        }
    }

}
