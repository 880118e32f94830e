/*
 * Builds the column list for proposal and document lookups, records sum covered history, rewrites
 * client codes and the auto-renewal tag on a document, and changes a document's status. Every
 * method takes the caller's OracleCommand and passes it to each DB call it makes. Rows are found
 * by the document key from GetWhereParams. A status change first writes UNDWT_STATUS through
 * ChangeStatusOnDoc, then copies the new status into model.doc.DocStatus, then inserts a history
 * row. Only the policy path then sends messages, looking up the event for the status that was just
 * set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.BelvaVia.Utils;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocHeaderUtilityILAS
    {
        /// <summary>
        /// Returns SQL select expressions, not bare column names. The query that uses them must
        /// define every alias referenced here: a, PB, agent, gen_paramdtl, b, f, fin, sub, t, c, d,
        /// and also und, process_type and tp when FromUnderwritingNew is true. Both branches of the
        /// flag produce the same 19 output names. A caller can therefore read SUBMIT_TAG,
        /// PROCESS_ID, SORT_ID and the rest by name whichever source was chosen.
        /// </summary>
        public static List<String> GetProposalLookUpColumns(Boolean FromUnderwritingNew = false)
        {
            List<String> ColNames = new List<String>();

            ColNames.Add("PB.PARTNER_BRANCH_NAME");
            ColNames.Add("a.ADVANCE_AMOUNT");
            ColNames.Add("a.AGE1");
            ColNames.Add("a.NIV_ADJUSTMENT_AMOUNT");
            ColNames.Add("a.NIV_ADJUSTMENT_AMOUNT_ADHOC");
            ColNames.Add("a.ASSIGNEE_TAG");
            ColNames.Add("a.INDEX_CHANGE_TYPE");
            ColNames.Add("a.AGE2");
            ColNames.Add("a.AGENT_ID");
            ColNames.Add("a.ALTERATION_TYPE");
            ColNames.Add("a.APPLICATION_ID");
            ColNames.Add("a.BASE_DOC_NO");
            ColNames.Add("a.BASE_DOC_NO_KEY");
            ColNames.Add("a.BASIC_CONTRIBUTION");
            ColNames.Add("a.BASIC_CONTRIBUTION_MODAL");
            ColNames.Add("A.BID_OFFER");
            ColNames.Add("a.BRANCH_ID");
            ColNames.Add("a.CANCEL_BY");
            ColNames.Add("a.CANCEL_TAG");
            ColNames.Add("a.CANCELLATION_REMARKS");
            ColNames.Add("a.CANCELLATION_TYPE");
            ColNames.Add("a.CHANNEL_ID");
            ColNames.Add("a.CHARGEABLE_AMOUNT");
            ColNames.Add("a.CHARGEABLE_FROM");
            ColNames.Add("a.CLIENT_CODE");
            ColNames.Add("a.CNIC_NO");
            ColNames.Add("a.CONSIGNMENT_NO");
            ColNames.Add("a.CONT_MARGIN");
            ColNames.Add("a.CONTRIBUTION_INDEX");
            ColNames.Add("a.CONVERT_TAG");
            ColNames.Add("a.CONVERTED_DOC_NO_KEY");
            ColNames.Add("a.CONVERTED_POLICY_NO");
            ColNames.Add("a.COVER_MULTIPLE");
            ColNames.Add("a.FACE_VALUE_INCREASE_TAG");
            ColNames.Add("a.CREATED_BY ");
            ColNames.Add("a.CURRENCY_CODE");
            ColNames.Add("a.DOC_REFERENCE_KEY ");
            ColNames.Add("a.DOC_REFERENCE_KEY ");
            ColNames.Add("a.DOC_REFERENCE_NO");
            ColNames.Add("a.DOCUMENT_NO");
            ColNames.Add("a.DOCUMENT_TYPE");
            ColNames.Add("a.DOCUMENT_YEAR");
            ColNames.Add("a.ENDORSEMENT_NO");
            ColNames.Add("a.EXCHANGE_RATE");
            ColNames.Add("a.EXPECTED_CLAIM");
            ColNames.Add("a.GENDER1");
            ColNames.Add("a.GENDER2");
            ColNames.Add("a.GROSS_CONTRIBUTION");
            ColNames.Add("a.ILLUSTRATION_REF_NO");
            ColNames.Add("a.ILLUSTRATION_REF_NO_KEY");
            ColNames.Add("a.INITIAL_TOPUP ");
            ColNames.Add("a.INVESTMENT_INCOME");
            ColNames.Add("a.ISSUE_COUNT");
            ColNames.Add("a.ISSUE_COUNT");
            ColNames.Add("a.LAST_AGE_INDEX");
            ColNames.Add("a.LOADING_OVRD_RATE");
            ColNames.Add("a.LOADING_RATE");
            ColNames.Add("a.LOADING_RATE");
            ColNames.Add("a.LOCK_TAG");
            ColNames.Add("a.MAIN_PRODUCT_CODE");
            ColNames.Add("a.MEDICAL_AMOUNT");
            ColNames.Add("a.MODEL_ID");
            ColNames.Add("a.NAME1");
            ColNames.Add("a.NAME2");
            ColNames.Add("a.NET_CONTRIBUTION");
            ColNames.Add("a.NON_FINANCIAL_ACTIVITY");
            ColNames.Add("a.NON_FINANCIAL_SUB_ACTIVITY");
            ColNames.Add("a.ORG_ID");
            ColNames.Add("a.OVERRIDING_RATE");
            ColNames.Add("a.PARTNER_ID");
            ColNames.Add("a.PAYMENT_MODE");
            ColNames.Add("a.PAYMENT_TERM ");
            ColNames.Add("a.POLICY_FEE");
            ColNames.Add("a.POLICY_POSTED");
            ColNames.Add("a.POLICY_TERM");
            ColNames.Add("a.POSTING_TAG");
            ColNames.Add("a.PREMIUM_BASIS");
            ColNames.Add("a.PRODUCER_CODE");
            ColNames.Add("a.RECORD_TYPE");
            ColNames.Add("a.REMARKS");
            ColNames.Add("a.REVISED_TAG");
            ColNames.Add("a.SECOND_LIFE");
            ColNames.Add("a.STANDARD_TREATY ");
            ColNames.Add("a.SUB_DOCUMENT_NO");
            ColNames.Add("a.SUB_PRODUCT_CODE");
            ColNames.Add("a.SUB_PRODUCT_CODE");
            ColNames.Add("a.SUBMIT_BY");
            ColNames.Add("a.SUM_COVERED");
            ColNames.Add("a.SUM_COVERED_INDEX");
            ColNames.Add("a.SUM_COVERED_MODAL");
            ColNames.Add("a.TAKAFUL_TYPE");
            ColNames.Add("a.TOPUP_AMOUNT");
            ColNames.Add("a.TOTAL_CONTRIBUTION_MODAL");
            ColNames.Add("a.UNDERWRITING_IL_CREATE");
            ColNames.Add("a.UNDWT_DECISION_REASON");
            ColNames.Add("a.UNDWT_NOTES");
            ColNames.Add("a.WAKALA_FEE");
            ColNames.Add("a.NAME1_OLD");
            ColNames.Add("a.NAME1_OLD");
            ColNames.Add("a.MIDDLE_NAME1_OLD");
            ColNames.Add("a.LAST_NAME1_OLD");
            ColNames.Add("a.IL_REVISE_TAG");
            ColNames.Add("a.CNIC_NO_OLD");
            ColNames.Add("a.GENDER1_OLD");
            ColNames.Add("a.POLICY_HOLD_FLAG");
            ColNames.Add("a.POLICY_TERM_OLD");
            ColNames.Add("a.PAYMENT_TERM_OLD");
            ColNames.Add("a.PAYMENT_MODE_OLD");
            ColNames.Add("a.SUM_COVERED_OLD");
            ColNames.Add("a.SUM_COVERED_MODAL_OLD");
            ColNames.Add("a.COVER_MULTIPLE_OLD");
            ColNames.Add("a.BASIC_CONTRIBUTION_MODAL_OLD");
            ColNames.Add("a.BASIC_CONTRIBUTION_OLD");
            ColNames.Add("a.FUND_CHANGE_TAG");
            ColNames.Add("a.FUND_SWITCH_CHARGES");

            // Dates come back as text in the DateFormats pattern rather than as DATE values. The
            // format string is concatenated into the SQL, not bound as a parameter, so readers of
            // these columns must parse that text.
            ColNames.Add("to_char(a.DOB1_OLD,'" + DateFormats.DD_MM_YYYY + "') DOB1_OLD");
            ColNames.Add("agent.AGENT_NAME");
            // Joins two descriptions with " - ", so 'A' and 'B' give 'A - B'. Under Oracle's || a
            // null side counts as empty, so a null b.DESCRIPTION gives 'A - '.
            ColNames.Add("gen_paramdtl.DESCRIPTION||' - '||b.DESCRIPTION as DESCRIPTION");
            ColNames.Add("f.CLIENT_DESC");
            ColNames.Add("f.CLIENT_TYPE");
            ColNames.Add("fin.ACTIVITY_DESCRIPTION AS NON_FIN_ACTIVITY_DESC ");
            // Same two-argument fallback pattern as the literal NVL on AUTO_RENEWAL_TOPUP_TAG
            // further down. MASTER_REF_NO takes DOC_REFERENCE_NO when it has no value, and
            // PAYER_SAME_TAG defaults to 'Y'.
            ColNames.Add(DBSyntax.NVL + "(a.MASTER_REF_NO,a.DOC_REFERENCE_NO) MASTER_REF_NO ");
            ColNames.Add(DBSyntax.NVL + "(a.PAYER_SAME_TAG,'Y') PAYER_SAME_TAG");
            ColNames.Add("sub.SUB_ACTIVITY_DESCRIPTION AS NON_FIN_SUB_ACTIVITY_DESC ");
            ColNames.Add("sub.REPORT_PATH ");
            ColNames.Add("t.DESCRIPTION alteration");
            ColNames.Add("t.REPORT_PATH REPORTPATH_ALT");
            // Flags from t keep their plain names, while the same three flags from sub get an _NF
            // suffix. Both sets can then sit in one result row without their aliases colliding.
            ColNames.Add(DBSyntax.NVL + "(t.FINANCIAL_TAG,'N') FINANCIAL_TAG ");
            ColNames.Add(DBSyntax.NVL + "(t.UNDWT_REQUIRED_TAG,'N') UNDWT_REQUIRED_TAG ");
            ColNames.Add(DBSyntax.NVL + "(t.REVISE_IL_TAG,'N') REVISE_IL_TAG ");
            ColNames.Add(DBSyntax.NVL + "(sub.FINANCIAL_TAG,'N') FINANCIAL_TAG_NF ");
            ColNames.Add(DBSyntax.NVL + "(sub.UNDWT_REQUIRED_TAG,'N') UNDWT_REQUIRED_TAG_NF ");
            ColNames.Add(DBSyntax.NVL + "(sub.REVISE_IL_TAG,'N') REVISE_IL_TAG_NF ");

            ColNames.Add("to_char(a.ALTERATION_DATE,'" + DateFormats.DD_MM_YYYY + "') ALTERATION_DATE");
            ColNames.Add("to_char(a.ALTERATION_ISSUE_DATE,'" + DateFormats.DD_MM_YYYY + "') ALTERATION_ISSUE_DATE");
            ColNames.Add("to_char(a.CANCEL_DATE,'" + DateFormats.DD_MM_YYYY + "') CANCEL_DATE");
            ColNames.Add("to_char(a.CANCELLATION_DATE,'" + DateFormats.DD_MM_YYYY + "') CANCELLATION_DATE");
            ColNames.Add("to_char(a.COMM_DATE,'" + DateFormats.DD_MM_YYYY + "') COMM_DATE");
            // COMM_DATE is selected twice: once in the numeric format under its own name and once
            // in the DD_MON_YYYY_DASH format as COMM_DATE_DISPLAY. ISSUE_DATE below follows the
            // same pattern.
            ColNames.Add("to_char(a.COMM_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') COMM_DATE_DISPLAY");
            ColNames.Add("to_char(a.DOB1,'" + DateFormats.DD_MM_YYYY + "') DOB1");
            ColNames.Add("to_char(a.DOB2,'" + DateFormats.DD_MM_YYYY + "') DOB2");
            ColNames.Add("to_char(a.DOC_DISPATCH_DATE,'" + DateFormats.DD_MM_YYYY + "') DOC_DISPATCH_DATE");
            ColNames.Add("to_char(a.DOC_RECEIVE_DATE,'" + DateFormats.DD_MM_YYYY + "') DOC_RECEIVE_DATE");
            ColNames.Add("to_char(a.ISSUE_DATE,'" + DateFormats.DD_MM_YYYY + "') ISSUE_DATE");
            ColNames.Add("to_char(a.ISSUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') ISSUE_DATE_DISPLAY");
            ColNames.Add("to_char(a.LAST_UPDATE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') LAST_UPDATE_DATE");
            ColNames.Add("to_char(a.NEXT_DUE_DATE,'" + DateFormats.DD_MM_YYYY + "') NEXT_DUE_DATE");
            ColNames.Add("to_char(a.PROPOSAL_DATE,'" + DateFormats.DD_MM_YYYY + "') PROPOSAL_DATE");
            ColNames.Add("to_char(a.QUOTATION_DATE,'" + DateFormats.DD_MM_YYYY + "') QUOTATION_DATE");
            ColNames.Add("to_char(a.RECEIVE_ACK_DATE,'" + DateFormats.DD_MM_YYYY + "') RECEIVE_ACK_DATE");
            ColNames.Add("to_char(a.PROPOSAL_ENTRY_DATE,'" + DateFormats.DD_MM_YYYY + "') PROPOSAL_ENTRY_DATE");
            ColNames.Add("to_char(a.SUBMIT_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') SUBMIT_DATE");
            ColNames.Add("c.STATUS_DESC");
            ColNames.Add("d.DECISION_DESC");
            ColNames.Add("d.DECISION_CODE");
            ColNames.Add("a.CONTRIBUTION_INDEX_OLD");
            ColNames.Add("a.SUM_COVERED_INDEX_OLD");
            // Defaults to 'N' when the column is null. UpdateRenewalPopupTag is the method in this
            // class that writes this column.
            ColNames.Add("NVL(a.AUTO_RENEWAL_TOPUP_TAG,'N') AUTO_RENEWAL_TOPUP_TAG");

            ColNames.Add("a.BANK_REPRESENTATIVE_NAME");
            ColNames.Add("a.BANK_REPRESENTATIVE_CODE");
            ColNames.Add("a.ANF_OPTION");
            ColNames.Add("a.BANK_REF_NO");

            ColNames.Add("a.SUPR_APPROVAL_REQD");
            ColNames.Add("a.SUPR_FORWARD_TAG");
            ColNames.Add("a.SUPR_ACTION_TAKEN");

            // The underwriting variant reads the decision and status fields from und, and the
            // process fields from process_type and tp. The other branch reads the same fields from
            // the header or fills them with nulls.
            if (FromUnderwritingNew)
            {                
                ColNames.Add("und.SUBMIT_TAG");
                ColNames.Add("und.CONTRIBUTION_TYPE");
                ColNames.Add("und.CUSTOMER_PROFILE_COMMENTS");
                ColNames.Add("und.REJECTED_TAG");
                ColNames.Add("und.PROPOSAL_APPROVED_BY");
                ColNames.Add("und.RISK_PROFILE");
                ColNames.Add("und.RISK_PROFILE_COMMENTS");
                ColNames.Add("und.UNDWT_DECISION");
                ColNames.Add("und.UNDWT_OTHER_EXCULUSIONS");
                ColNames.Add("und.UNDWT_STATUS");
                ColNames.Add("und.PROCESS_ID");
                ColNames.Add("und.PROCESS_ID_REF");
                ColNames.Add("und.PROCESS_TYPE_ID");
                ColNames.Add("und.RETURN_TAG");
                ColNames.Add("process_type.CBC_TAG  ");
                ColNames.Add("process_type.PROCESS_TYPE_DESC");
                ColNames.Add("tp.TOPUP_AMOUNT REQUESTED_AMOUNT");
                // CREATION_DATE keeps the time to the second in yyyy-mm-dd order. SORT_ID is the
                // day, month and four-digit year with no separators, so day 07 of month 11 in year
                // Y becomes '0711' followed by Y. As plain text it orders by day first.
                ColNames.Add("to_char(und.CREATION_DATE,'yyyy-mm-dd hh24:mi:ss') CREATION_DATE");
                ColNames.Add("to_char(und.CREATION_DATE,'dd')||to_char(und.CREATION_DATE,'mm')||to_char(und.CREATION_DATE,'yyyy') SORT_ID");

            }
            else
            {
                ColNames.Add("a.SUBMIT_TAG");
                ColNames.Add("a.CONTRIBUTION_TYPE");
                ColNames.Add("a.CUSTOMER_PROFILE_COMMENTS");
                ColNames.Add("a.REJECTED_TAG");
                ColNames.Add("a.PROPOSAL_APPROVED_BY");
                
                ColNames.Add("a.RISK_PROFILE");
                ColNames.Add("a.RISK_PROFILE_COMMENTS");
                
                ColNames.Add("a.UNDWT_DECISION");
                ColNames.Add("a.UNDWT_OTHER_EXCULUSIONS");
                ColNames.Add("a.UNDWT_STATUS");
                // Literal nulls stand in for process columns that only exist in the underwriting
                // source. They keep the result shape identical to the und branch.
                ColNames.Add("null PROCESS_ID");
                ColNames.Add("null PROCESS_ID_REF");
                ColNames.Add("null PROCESS_TYPE_ID");
                ColNames.Add("a.RETURN_TAG");
                ColNames.Add("b.CBC_TAG");
                ColNames.Add("null PROCESS_TYPE_DESC");
                ColNames.Add("null REQUESTED_AMOUNT");
                ColNames.Add("to_char(a.CREATION_DATE,'yyyy-mm-dd hh24:mi:ss') CREATION_DATE");
                ColNames.Add("to_char(a.CREATION_DATE,'dd')||to_char(a.CREATION_DATE,'mm')||to_char(a.CREATION_DATE,'yyyy') SORT_ID");
                
            }
            return ColNames;
        }


        /// <summary>
        /// Adds a sum covered history row and pushes the new sum covered to the basic benefit and
        /// the installments, but only when no history row for this document already has the same
        /// REMARKS. Calling it twice with the same remark changes nothing the second time.
        /// </summary>
        public static void InsertFaceValueHistory(DocumentHeaderModelILAS model, FaceValueDataModel FaceValue, OracleCommand command)
        {
            // The next serial is the document's highest SERIAL_NO plus one. With no rows the max
            // is null and falls back to 0, giving 1; existing serials 1, 2 and 3 give 4.
            String q1 = "select " + DBSyntax.NVL + "(max(SERIAL_NO),0)+1 from IL_DOC_SUM_COVERED_HISTORY_T " + DB.GetWhereFromParam(model.GetWhereParams);
            // An aggregate select with no GROUP BY always yields exactly one row, so Rows[0] is
            // present even for a new document.
            Int32 SerialNo = Convert.ToInt32( DB.ExecuteQuery(q1.ToString(), model.GetWhereParams, command).Rows[0][0].ToString());
            // The " and REMARKS" clause is appended to the WHERE text built from the document key.
            // It relies on that text already starting the condition list.
            q1 = "select 'y' from IL_DOC_SUM_COVERED_HISTORY_T " + DB.GetWhereFromParam(model.GetWhereParams) + " and REMARKS=:REMARKS";
            List<OracleParameter> CheckParams = model.GetWhereParams.ToList();
            // A null remark is bound as DBNull. REMARKS = NULL matches no row in SQL, so a null
            // remark never counts as a duplicate.
            CheckParams.Add(new OracleParameter("REMARKS", (object)FaceValue.Remarks ?? DBNull.Value));
            DataTable dt0 = DB.ExecuteQuery(q1, CheckParams.ToArray(), command);
            if (dt0.Rows.Count == 0)
            {

                // The two sum covered updates run before the history insert, and on the same
                // command, only on the non-duplicate path.
                DocHeaderUtilityILAS.UpdateBasicBenefitSAOnly(model, FaceValue.SumCovered, command);
                DocHeaderUtilityILAS.UpdateSAInInstallment(model, FaceValue.SumCovered, command);

                // The insert reuses the document key parameters as column values, so the history
                // row carries the same key as the header.
                List<OracleParameter> ListParam = model.GetWhereParams.ToList();
                ListParam.Add(new OracleParameter("SERIAL_NO", SerialNo));
                ListParam.Add(new OracleParameter("SUM_COVERED", FaceValue.SumCovered));
                ListParam.Add(new OracleParameter("TOTAL_CONTRIBUTION", FaceValue.TotalTermContribution));
                ListParam.Add(new OracleParameter("SUM_COVERED_RATIO", FaceValue.SumCoveredRatio));
                ListParam.Add(new OracleParameter("REMARKS", FaceValue.Remarks));
                ListParam.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                // CREATION_DATE is the local clock time of the process running this code, not the
                // database time.
                ListParam.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                DB.InsertRecord("IL_DOC_SUM_COVERED_HISTORY_T", ListParam.ToArray(), command);

            }
        }

        /// <summary>
        /// Sets AUTO_RENEWAL_TOPUP_TAG, plus the last-updated user and time, on the IL_DOC_HEADER_T
        /// rows matching the document key. The lookup columns read this tag back with 'N' as its
        /// default.
        /// </summary>
        public static void UpdateRenewalPopupTag(String TagValue,DocumentHeaderModelILAS doc, OracleCommand command)
        {
            List<OracleParameter> ListParams = new List<OracleParameter>() {
                new OracleParameter("AUTO_RENEWAL_TOPUP_TAG", TagValue),
                new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()),
                new OracleParameter("LAST_UPDATE_DATE", DateTime.Now)
            };
            DB.UpdateRecord("IL_DOC_HEADER_T", ListParams.ToArray(), doc.GetWhereParams, command);
        }

        /// <summary>
        /// Changes CLIENT_CODE only on the document's IL_DOC_CLIENT_T row whose ENTRY_TYPE is 'PY'.
        /// Unlike UpdateClientCodeOnCurrentDoc, it leaves IL_DOC_HEADER_T untouched.
        /// </summary>
        public static void UpdatePayerCodeOnCurrentDoc(string PayerCode, DocumentHeaderModelILAS doc, OracleCommand command)
        {
            List<OracleParameter> WhereParam = doc.GetWhereParams.ToList();
            // The key list is copied with ToList before ENTRY_TYPE is added, so doc.GetWhereParams
            // itself gains no extra filter.
            WhereParam.Add(new OracleParameter("ENTRY_TYPE", "PY"));
            List<OracleParameter> ListParams = new List<OracleParameter>() {
                new OracleParameter("CLIENT_CODE", PayerCode),
                new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()),
                new OracleParameter("LAST_UPDATE_DATE", DateTime.Now)
            };
            DB.UpdateRecord("IL_DOC_CLIENT_T", ListParams.ToArray(), WhereParam.ToArray(), command);
        }

        /// <summary>
        /// Writes the client code in two places: on the 'CL' row of IL_DOC_CLIENT_T and on
        /// IL_DOC_HEADER_T. Both run on one command, so the header's CLIENT_CODE, read back as
        /// a.CLIENT_CODE in the lookup columns, follows the client row.
        /// </summary>
        public static void UpdateClientCodeOnCurrentDoc(string ClientCode, DocumentHeaderModelILAS doc, OracleCommand command)
        {
            List<OracleParameter> WhereParam = doc.GetWhereParams.ToList();
            WhereParam.Add(new OracleParameter("ENTRY_TYPE", "CL"));
            List<OracleParameter> ListParams = new List<OracleParameter>() {
                new OracleParameter("CLIENT_CODE", ClientCode),
                new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()),
                new OracleParameter("LAST_UPDATE_DATE", DateTime.Now)
            };
            DB.UpdateRecord("IL_DOC_CLIENT_T", ListParams.ToArray(), WhereParam.ToArray(), command);

            // A fresh copy of the document key is needed here. The earlier list carries the
            // ENTRY_TYPE filter, which belongs to IL_DOC_CLIENT_T and not to the header update.
            WhereParam = doc.GetWhereParams.ToList();
            // A new parameter list is built rather than reusing the earlier one, so the header
            // update gets its own parameter objects.
            ListParams = new List<OracleParameter>() {
                new OracleParameter("CLIENT_CODE", ClientCode),
                new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()),
                new OracleParameter("LAST_UPDATE_DATE", DateTime.Now)
            };
            DB.UpdateRecord("IL_DOC_HEADER_T", ListParams.ToArray(), WhereParam.ToArray(), command);
        }


        /// <summary>
        /// Stores model.StatusId in the UNDWT_STATUS column of the document header and stamps the
        /// updating user and time. It does not touch model.doc in memory, so each caller sets
        /// DocStatus itself right after this call.
        /// </summary>
        private static void ChangeStatusOnDoc(ChangeDocStatusDataModel model, OracleCommand command)
        {
            String TblName = "IL_DOC_HEADER_T";
            OracleParameter[] WhereParam = model.doc.GetWhereParams;

            List<OracleParameter> ListParams = new List<OracleParameter>() {
                new OracleParameter("UNDWT_STATUS", model.StatusId),
                new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()),
                new OracleParameter("LAST_UPDATE_DATE", DateTime.Now)
            };

            // Only an approval also records the current user as PROPOSAL_APPROVED_BY. Other status
            // changes leave that column as it was.
            if (model.FromApprove)
                ListParams.Add(new OracleParameter("PROPOSAL_APPROVED_BY", UserGlobals.GetUserName()));

            DB.UpdateRecord(TblName, ListParams.ToArray(), WhereParam, command);
        }

        /// <summary>
        /// Finds the messaging event configured for the document's organisation and its current
        /// DocStatus. Rows missing any of the group, category or event codes are skipped. When
        /// several rows qualify, only the first one the query returns is used. When none qualify,
        /// it returns null, and SendStatusSMSAndEmail takes that as the signal to use its fallback
        /// messages.
        /// </summary>
        public static DocMessagingEventDataModel GetDocStatusSMSEvent(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            OracleParameter[] WhereParam = new OracleParameter[] { new OracleParameter("ORG_ID", doc.OrgId)
                                                                , new OracleParameter("STATUS_CODE", doc.DocStatus) };

            StringBuilder q1 = new StringBuilder("select GROUP_CODE, CATEGORY_CODE, EVENT_CODE, REPORT_PATH from IL_DOC_STATUS_SETUP_T ");
            q1.Append(DB.GetWhereFromParam(WhereParam));
            // The WHERE text from the two key parameters comes first, so these null checks are
            // appended as further "and" conditions.
            q1.Append(" and GROUP_CODE is not null and  CATEGORY_CODE is not null and EVENT_CODE is not null ");

            DataTable dt = DB.ExecuteQuery(q1.ToString(), WhereParam, command);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                return new DocMessagingEventDataModel()
                {
                    GroupCode = dr["GROUP_CODE"].ToString().ToInt32(),
                    CategoryCode = dr["CATEGORY_CODE"].ToString().ToInt32(),
                    EventCode = dr["EVENT_CODE"].ToString().ToInt32(),
                    ReportPath = dr["REPORT_PATH"].ToString()
                };
            }
            else return null;

        }

        /// <summary>
        /// Reads model.doc.DocStatus both for the event lookup and for the history date. It must
        /// therefore run after the caller has copied the new status into the model, as
        /// ChangeStatusOnPolicy does.
        /// </summary>
        private static void SendStatusSMSAndEmail(ChangeDocStatusDataModel model, OracleCommand command)
        {
            DocMessagingEventDataModel ev = GetDocStatusSMSEvent(model.doc, command);
            if (ev != null)
            {
                // PDF extra parameters are gathered only when the event names a report path. An
                // event with an empty REPORT_PATH is sent without them.
                if (!String.IsNullOrEmpty(ev.ReportPath))
                    ev.ExtraParams = DocMessagingService.GetExtraParamsForPdf(model.doc);

                // In ChangeStatusOnPolicy this runs after InsertDocHistory, so the history row for
                // the new status has already been written on the same command.
                DateTime? StatusDt = GetStatusDateFromHistory(model.doc, model.doc.DocStatus, command);
                // When no history date is found, the caller's StatusDate text is parsed with the
                // same dd/MM/yyyy pattern used to format the value sent below.
                if (StatusDt == null)
                    StatusDt = model.StatusDate.ToDateTime("dd/MM/yyyy");

                DocMessagingService.SendDocSMSAndEmail(model.doc, ev, command, StatusDate: StatusDt.Value.ToString("dd/MM/yyyy"), Onetime: true);
            }
            else
            {
                // With no configured event for this status, a generic status-change message is
                // sent instead. A lapse for non-payment additionally sends a lapse intimation.
                DocMessagingService.SendPMDStatusChangeSMSAndEmail(model.doc, command);

                if (model.doc.DocStatus == ProjectGlobalValues.DOC_STATUS_LAPSE_NON_PAYMENT)
                    DocMessagingService.SendLapseIntimationSMSAndEmail(model.doc, command);
            }
        }

        /// <summary>
        /// Order matters here: header update, then the in-memory status, then the history row, then
        /// the messages. Moving the message step earlier would look up the event for the old
        /// status.
        /// </summary>
        private static void ChangeStatusOnPolicy(ChangeDocStatusDataModel model, OracleCommand command)
        {

            DocHeaderUtilityILAS.ChangeStatusOnDoc(model, command);
            // Without this assignment, the history row's StatusCode and the messaging lookup would
            // both use the status the document had before the change.
            model.doc.DocStatus = model.StatusId;



            // ProcessId and DecisionCode go into the history row as given. DecisionCode comes from
            // the document in memory, not from this status change.
            DocHistoryDataModel Hmodel = new DocHistoryDataModel
            {
                HistoryType = ProjectGlobalValues.HISTORY_TYPE_STATUS_CHANGED,
                description = model.Remarks,
                DecisionCode = model.doc.DecisionCode,
                StatusCode = model.doc.DocStatus,
                StatusDate = model.StatusDate,
                doc = model.doc,
                ProcessId = model.ProcessId
            };
            InsertDocHistory(Hmodel, command);

            SendStatusSMSAndEmail(model, command);
        }

        /// <summary>
        /// Same sequence as ChangeStatusOnPolicy (header update, in-memory status, then history
        /// row) but with no SMS or email step.
        /// </summary>
        private static void ChangeStatusOnProposal(ChangeDocStatusDataModel model, OracleCommand command)
        {
            DocHeaderUtilityILAS.ChangeStatusOnDoc(model, command);
            // Copied before the history row is built, so StatusCode in that row is the new status.
            model.doc.DocStatus = model.StatusId;

            DocHistoryDataModel Hmodel = new DocHistoryDataModel
            {
                HistoryType = ProjectGlobalValues.HISTORY_TYPE_STATUS_CHANGED,
                description = model.Remarks,
                DecisionCode = model.doc.DecisionCode,
                StatusCode = model.doc.DocStatus,
                StatusDate = model.StatusDate,
                doc = model.doc,
                ProcessId = model.ProcessId
            };
            InsertDocHistory(Hmodel, command);
        }

        /// <summary>
        /// In the code here it follows exactly the same steps as ChangeStatusOnProposal: header
        /// update, in-memory status, then history row, with no messaging.
        /// </summary>
        private static void ChangeStatusOnAlteration(ChangeDocStatusDataModel model, OracleCommand command)
        {
            DocHeaderUtilityILAS.ChangeStatusOnDoc(model, command);
            model.doc.DocStatus = model.StatusId;

            DocHistoryDataModel Hmodel = new DocHistoryDataModel
            {
                HistoryType = ProjectGlobalValues.HISTORY_TYPE_STATUS_CHANGED,
                description = model.Remarks,
                DecisionCode = model.doc.DecisionCode,
                StatusCode = model.doc.DocStatus,
                StatusDate = model.StatusDate,
                doc = model.doc,
                ProcessId = model.ProcessId
            };
            InsertDocHistory(Hmodel, command);
        }
    }
}
