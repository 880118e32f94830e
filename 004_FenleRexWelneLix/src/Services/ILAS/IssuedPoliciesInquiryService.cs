/*
 * Finds policies that reach a payment-mode anniversary on a given as-of date and sends them the
 * quarterly account statement message. GetLookUp builds one Oracle query by concatenating text.
 * The as-of date and the optional filters are embedded as quoted literals after EscapeSqlLiteral
 * doubles their single quotes. SendLetters runs that lookup inside a transaction and sends a
 * message for each policy that has not yet been messaged for that date. After the transaction
 * ends, it makes one SendLetters call on the messaging service, but only when at least one message
 * went out.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;

namespace FenleRex.WelneLix.Services.ILAS
{
    public class IssuedPoliciesInquiryService
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, for example
        /// O'Brien becomes O''Brien. A null value stays null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region Get Issued Policies Lookup
        /// <summary>
        /// The optional command is handed to DB.ExecuteQuery, which lets SendLetters run this
        /// lookup inside its own transaction.
        /// </summary>
        public DataTable GetLookUp(IssuedPoliciesSearchDTO model, Oracle.ManagedDataAccess.Client.OracleCommand command = null)
        {
            FenleRex.WelneLix.Models.ILAS.PaymentModeDataModel obj = new FenleRex.WelneLix.Models.ILAS.PaymentModeDataModel(model.PaymentMode);
            // This value is the month divisor in the MOD filter below, so it decides how often a
            // policy qualifies.
            int PaymentModeDivisorPerYear = obj.GetPaymentModeDivisorPerYear();

            StringBuilder strQuery = new StringBuilder("SELECT ");
            strQuery.Append("HEAD.ORG_ID");
            strQuery.Append(",HEAD.BRANCH_ID");
            strQuery.Append(",HEAD.MAIN_PRODUCT_CODE");
            strQuery.Append(",HEAD.SUB_PRODUCT_CODE");
            strQuery.Append(",HEAD.TAKAFUL_TYPE");
            strQuery.Append(",HEAD.DOCUMENT_TYPE");
            strQuery.Append(",HEAD.DOCUMENT_NO");
            strQuery.Append(",HEAD.RECORD_TYPE");
            strQuery.Append(",HEAD.DOCUMENT_YEAR");
            strQuery.Append(",HEAD.ISSUE_COUNT");
            strQuery.Append(",HEAD.ENDORSEMENT_NO");
            strQuery.Append(",HEAD.APPLICATION_ID");
            strQuery.Append(",HEAD.DOC_REFERENCE_NO");
            strQuery.Append(",HEAD.UNDWT_STATUS");
            strQuery.Append(",HEAD.UNDWT_DECISION");
            strQuery.Append(",HEAD.CANCEL_TAG");
            strQuery.Append(",HEAD.REJECTED_TAG");
            strQuery.Append(",HEAD.REVISED_TAG");
            strQuery.Append(",HEAD.IL_REVISE_TAG");
            strQuery.Append(",HEAD.CONVERT_TAG");
            strQuery.Append(",HEAD.CONVERTED_POLICY_NO");
            strQuery.Append(",HEAD.LOCK_TAG");
            strQuery.Append(",HEAD.RETURN_TAG");
            strQuery.Append(",HEAD.POLICY_POSTED");
            strQuery.Append(",HEAD.DOC_REFERENCE_KEY");
            strQuery.Append(",CASE ");
            strQuery.Append("WHEN HEAD.PAYMENT_MODE = 'M' THEN 'Monthly' ");
            strQuery.Append("WHEN HEAD.PAYMENT_MODE = 'H' THEN 'Half Yearly' ");
            strQuery.Append("WHEN HEAD.PAYMENT_MODE = 'A' THEN 'Annually' ");
            strQuery.Append("WHEN HEAD.PAYMENT_MODE = 'Q' THEN 'Quarterly' ");
            strQuery.Append("ELSE '-' END AS PAYMENTMODE");
            strQuery.Append(", to_char(HEAD.COMM_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') COMMDATE_DISPLAY");
            strQuery.Append(",to_char(HEAD.COMM_DATE,'" + DateFormats.DD_MM_YYYY + "') COMMDATE_DISPLAY_REPORT");
            strQuery.Append(",to_char(HEAD.DOB1,'" + DateFormats.DD_MON_YYYY_DASH + "') DOB_DISPLAY");
            strQuery.Append(",CLIENT.FIRST_NAME,HEAD.CNIC_NO,HEAD.DOB1,HEAD.AGE1");
            // POLICY_YEAR counts completed years since commencement plus one. For example, 15
            // months gives floor(15/12)+1 = 2.
            strQuery.Append(",(floor(MONTHS_BETWEEN(TO_DATE('" + EscapeSqlLiteral(model.AsONDate) + "', '" + DateFormats.DD_MM_YYYY + "'), HEAD.COMM_DATE)/12 )) +1 POLICY_YEAR");
            strQuery.Append(",c.STATUS_DESC, d.DECISION_DESC, d.DECISION_CODE");
            strQuery.Append(",CASE ");
            strQuery.Append("WHEN CNTCT.COMMUNICATION_CHANNEL  = 'E' THEN 'Email' ");
            strQuery.Append("WHEN CNTCT.COMMUNICATION_CHANNEL = 'P' THEN 'Postal' ");
            strQuery.Append("ELSE 'Both' END AS CommunicationChannel ");

            strQuery.Append(" FROM IL_DOC_HEADER_T HEAD ");
            // Only documents that have a matching client row are returned.
            strQuery.Append("INNER JOIN IL_DOC_CLIENT_PERS_INFO_T CLIENT ON (" + DocHeaderUtilityILAS.GetRelationWhere("HEAD", "CLIENT") + " AND HEAD.CLIENT_CODE = CLIENT.CLIENT_CODE) ");
            // The status join keeps only headers whose underwriting status is flagged
            // IS_INFORCE_STATUS = 'Y'.
            strQuery.Append("INNER JOIN IL_DOC_STATUS_SETUP_T c ON (HEAD.ORG_ID = c.ORG_ID AND HEAD.UNDWT_STATUS = c.STATUS_CODE AND c.IS_INFORCE_STATUS = 'Y') ");
            // d is matched on the header's own ORG_ID and DECISION_CODE.
            strQuery.Append("LEFT OUTER JOIN IL_DECISION_SETUP_T d ON (HEAD.ORG_ID = d.ORG_ID AND HEAD.UNDWT_DECISION = d.DECISION_CODE) ");
            // The contact row is the client's ('CL') when PAYER_SAME_TAG is 'Y' or NULL, and the
            // payer's ('PY') otherwise. A missing contact still keeps the policy, with
            // CommunicationChannel shown as 'Both'.
            strQuery.Append("LEFT OUTER JOIN IL_DOC_CONTACT_T CNTCT ON  (" + DocHeaderUtilityILAS.GetRelationWhere("HEAD", "CNTCT") + " AND CNTCT.ENTRY_TYPE = CASE WHEN " + DBSyntax.NVL + "(HEAD.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END) ");


            // Only posted, unendorsed policy documents with a reference key are kept. Those whose
            // POLICY_POSTED or REVISED_TAG is 'Y' are excluded, and a NULL tag counts as 'N'.
            strQuery.Append(" WHERE ");
            strQuery.Append(" HEAD.DOC_REFERENCE_KEY is not null ");
            strQuery.Append(" and HEAD.POSTING_TAG = 'Y' ");
            strQuery.Append("AND HEAD.DOCUMENT_TYPE = 'P' ");
            strQuery.Append("AND HEAD.ENDORSEMENT_NO = 0 ");
            strQuery.Append("AND " + DBSyntax.NVL + "(HEAD.POLICY_POSTED , 'N') <> 'Y' ");
            strQuery.Append("AND " + DBSyntax.NVL + "(HEAD.REVISED_TAG , 'N') <> 'Y' ");
            // MONTHS_BETWEEN is a whole number only on the same day of the month, so fractional
            // gaps fail MOD. For example, with a commencement date of 15-01-2020 and an as-of date
            // of 15-04-2021 the gap is 15, and the row is kept only if the divisor divides 15,
            // such as 3.
            strQuery.Append("AND MOD(MONTHS_BETWEEN(TO_DATE('" + EscapeSqlLiteral(model.AsONDate) + "', '" + DateFormats.DD_MM_YYYY + "'), HEAD.COMM_DATE)," + PaymentModeDivisorPerYear + ") = 0 ");
            // This also requires ADD_MONTHS_F applied to COMM_DATE with the whole elapsed months,
            // once truncated, to equal the as-of date exactly.
            strQuery.Append("and trunc(ADD_MONTHS_F (HEAD.COMM_DATE, floor(MONTHS_BETWEEN(TO_DATE('" + EscapeSqlLiteral(model.AsONDate) + "', '" + DateFormats.DD_MM_YYYY + "'), HEAD.COMM_DATE)))) = TO_DATE('" + EscapeSqlLiteral(model.AsONDate) + "', '" + DateFormats.DD_MM_YYYY + "') ");
            // The as-of date must fall strictly after commencement, so the commencement day
            // itself, a gap of 0 months, is never selected.
            strQuery.Append("AND TO_DATE('" + EscapeSqlLiteral(model.AsONDate) + "', '" + DateFormats.DD_MM_YYYY + "') > TRUNC(HEAD.COMM_DATE) ");

            // For each optional filter, an empty value or "0" means no filter. DocNo matches
            // anywhere inside DOC_REFERENCE_NO.
            if (!string.IsNullOrEmpty(model.CNIC) && model.CNIC != "0") strQuery.Append(" AND HEAD.CNIC_NO = '" + EscapeSqlLiteral(model.CNIC) + "' ");

            if (!string.IsNullOrEmpty(model.DocNo) && model.DocNo != "0") strQuery.Append(" AND HEAD.DOC_REFERENCE_NO like '%" + EscapeSqlLiteral(model.DocNo) + "%' ");

            // A missing channel is treated as 'P'. "E" selects email contacts only, and any other
            // value selects every contact whose channel is not email.
            if (!string.IsNullOrEmpty(model.CommunicationChannel) && model.CommunicationChannel != "0")
            {
                if (model.CommunicationChannel == "E")
                    strQuery.Append(" AND " + DBSyntax.NVL + "(CNTCT.COMMUNICATION_CHANNEL,'P') = '" + model.CommunicationChannel + "' ");
                else
                    strQuery.Append(" AND " + DBSyntax.NVL + "(CNTCT.COMMUNICATION_CHANNEL,'P') <> 'E' ");
            }

            if (!string.IsNullOrEmpty(model.Status) && model.Status != "0") strQuery.Append(" AND HEAD.UNDWT_STATUS = '" + EscapeSqlLiteral(model.Status) + "' ");

            DataTable dt = DB.ExecuteQuery(strQuery.ToString(), command);

            return dt;
        }
        #endregion

        /// <summary>
        /// FromSimulator forces sending: it deletes any existing message for the schedule and sends
        /// again. Without it, a policy already messaged for the same as-of date is skipped, so
        /// running again for that date sends nothing new.
        /// </summary>
        public void SendLetters(IssuedPoliciesSearchDTO model, bool FromSimulator = false)
        {
            bool MessagesFound = false;

            DocMessagingService DocMsgService = new DocMessagingService();
            DocMsgService.FromDocCache = true;

            // The shared document cache is emptied before the run so that documents cached earlier
            // are not reused.
            if (ReportDataModelForWebForm.DocCache != null) ReportDataModelForWebForm.DocCache.Clear();

            Dictionary<string, DocumentHeaderModelILAS> DocCache = ReportDataModelForWebForm.DocCache;
            // When the shared cache is null, a new local dictionary is used, and it is not stored
            // back into ReportDataModelForWebForm.DocCache.
            if (DocCache == null) DocCache = new Dictionary<string, DocumentHeaderModelILAS>();

            DocMessagingEventDataModel MessageModel = DocMessagingService.POLICY_QUARTERLY_ACCOUNT_STATEMENT;

            TransactionHandler tranHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = new TransactionHandler.TransactionBody(command =>
            {
                // The lookup, the message checks and the sends all use the transaction's command.
                DataTable dt = GetLookUp(model, command);
                LogHelper.WriteInfo(dt.Rows.Count + " Documents(s) Found For Unit Statement Bundle.");
                foreach (DataRow row in dt.Rows)
                {
                    string ReferenceKey = row["DOC_REFERENCE_KEY"].ToString();
                    PelnoLor.SetEnableLogs(FromSimulator);
                    DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(ReferenceKey);
                    doc = ReportDataModelForWebForm.GetDocFromCache(doc);

                    // The schedule number combines the document's reference key with the as-of
                    // date, so each policy gets at most one message for a given date.
                    string ScheduleNo = doc.ReferenceKey + "-" + model.AsONDate;
                    if (FromSimulator) DocMsgService.DeleteMessage(ScheduleNo, MessageModel, command);

                    // MessagesFound becomes true only when a message is actually sent, and that
                    // decides whether the bulk letter step runs after the transaction.
                    if (DocMsgService.IsMessageFound(ScheduleNo, MessageModel, command) == false || FromSimulator)
                    {
                        MessagesFound = true;
                        LogHelper.WriteInfo("Sending Unit Statement message ");
                        DocMessagingService.SendUnitStatementSMSAndEMail(doc, model.AsONDate, command);
                    }
                    // SetEnableLogs was set to FromSimulator for this row's work and is set back
                    // to true here, so code after each row sees true.
                    PelnoLor.SetEnableLogs(true);

                    // The service's _DocCache is assigned once per row. With no rows it is left
                    // unchanged.
                    DocMsgService._DocCache = DocCache;
                }
            });
            // The bulk step below runs only after this transaction has finished, and it runs
            // outside it.
            tranHandler.ExecuteTransaction(transactionBody);

            LogHelper.WriteInfo("Sending Unit Statement Letters Email to PSD ... ");
            // The event description and the as-of date are passed to a single SendLetters call on
            // the messaging service, with null in the second argument.
            if (MessagesFound)
            {
                PelnoLor.SetEnableLogs(FromSimulator);
                string EventDesc = DocMessagingService.GetEventDescription(MessageModel);
                DocMsgService.SendLetters(model.AsONDate, null, EventDesc, MessageModel);
                PelnoLor.SetEnableLogs(true);
            }
            else
                LogHelper.WriteInfo("No Record(s) Found for Email/Courier For PSD");
            LogHelper.WriteInfo("Sending Unit Statement Letters Email to PSD ... Complete");
        }
    }
}
