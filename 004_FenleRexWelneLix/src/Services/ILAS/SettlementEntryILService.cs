/*
 * Handles unit-linked settlement rows in IL_DOC_SETTLEMENT_HD_T through entry, locking,
 * validation, clearing, cancellation and unposting, plus a parallel zakat refund path with its own
 * lock, post and ledger entries. Methods without an OracleCommand wrap their command overload in a
 * TransactionHandler transaction, so a multi-step operation commits or fails as one. GetDocObj is
 * the hub: write paths call it first to reload the stored row with its document, proposal, unit
 * values, product setup and eligibility flags, and ValidateSettlement reads those. Clearing lowers
 * the document's suspense columns in IL_DOC_HEADER_T and creates a ledger advice or money transfer
 * voucher. Cancelling a posted settlement adds the amount back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Text;
using System.Data.Common;
using System.Web.Script.Serialization;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Services.GLApp;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.GLApp;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.ILAS
{
    /// <summary>
    /// Keeps no instance state; the only field is the static balanceLock. FillUnitsInfo, GetDocObj
    /// and the attachment savers are static, so a fresh instance per call is enough for the rest.
    /// </summary>
    public class SettlementEntryILService
    {
        /// <summary>
        /// One object shared by every instance in the process. ClearSettlement holds it for its
        /// whole run, so two clears in the same process cannot interleave their reload, validation,
        /// suspense update, advice numbering and posting flags. Being a plain static lock object,
        /// it serialises callers only within one process.
        /// </summary>
        private static readonly object balanceLock = new object();

        /// <summary>
        /// Opens its own transaction and sets LOCK_FLAG back to N, stamping the current user and
        /// time. The row is addressed through record.GetWhereParams, so the caller's record needs
        /// only its key fields. Nothing about the settlement is checked first, so a posted
        /// settlement is unlocked the same way as an open one.
        /// </summary>
        public void UnLockSettlement(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record)
        {
            TransactionHandler tansHand = new TransactionHandler();
            // The delegate receives the command that TransactionHandler opens; every write placed
            // inside it shares that one transaction.
            TransactionHandler.TransactionBody tans = delegate (OracleCommand command)
            {
                List<OracleParameter> updateParams = new List<OracleParameter>();
                updateParams.Add(new OracleParameter("LOCK_FLAG", "N"));
                updateParams.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
                updateParams.Add(new OracleParameter("LAST_UPDATE_DATE", DateTime.Now));
                DB.UpdateRecord("IL_DOC_SETTLEMENT_HD_T", updateParams.ToArray(), record.GetWhereParams, command);
            };
            tansHand.ExecuteTransaction(tans);
        }

        /// <summary>
        /// Same as UnLockSettlement, but it clears LOCK_FLAG_ZAKAT, the separate lock used by the
        /// zakat refund path. The main LOCK_FLAG is left as it is.
        /// </summary>
        public void UnLockZakatRefund(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record)
        {
            TransactionHandler tansHand = new TransactionHandler();
            TransactionHandler.TransactionBody tans = delegate (OracleCommand command)
            {
                List<OracleParameter> updateParams = new List<OracleParameter>();
                updateParams.Add(new OracleParameter("LOCK_FLAG_ZAKAT", "N"));
                updateParams.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
                updateParams.Add(new OracleParameter("LAST_UPDATE_DATE", DateTime.Now));
                DB.UpdateRecord("IL_DOC_SETTLEMENT_HD_T", updateParams.ToArray(), record.GetWhereParams, command);
            };
            tansHand.ExecuteTransaction(tans);
        }

        /// <summary>
        /// Command-taking variant so the lock can join a caller's transaction. It writes LOCK_FLAG
        /// = Y with audit columns and performs no validation of its own.
        /// </summary>
        public void LockSettlement(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record, OracleCommand command)
        {
            List<OracleParameter> updateParams = new List<OracleParameter>();
            updateParams.Add(new OracleParameter("LOCK_FLAG", "Y"));
            updateParams.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
            updateParams.Add(new OracleParameter("LAST_UPDATE_DATE", DateTime.Now));
            DB.UpdateRecord("IL_DOC_SETTLEMENT_HD_T", updateParams.ToArray(), record.GetWhereParams, command);
        }

        /// <summary>
        /// Standalone variant that runs the command-taking overload inside a fresh transaction, so
        /// the lock commits on its own.
        /// </summary>
        public void LockSettlement(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record)
        {
            TransactionHandler tansHand = new TransactionHandler();
            TransactionHandler.TransactionBody tans = delegate (OracleCommand command)
            {
                LockSettlement(record, command);
            };
            tansHand.ExecuteTransaction(tans);
        }

        /// <summary>
        /// Reads the full header for the edit screen. Date columns come back as text in
        /// DateFormats.DD_MM_YYYY rather than as date values, and SETTLEMENT_ATTACHMENT is trimmed.
        /// The where clause and its bind values both come from record.GetWhereParams, so the
        /// generated clause and the parameter array always describe the same key.
        /// </summary>
        public DataTable GetHeaderSavedData(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record)
        {
            StringBuilder query = new StringBuilder("select  ");
            query.Append(" ORG_ID,BRANCH_ID,SETT_NO ");
            query.Append(" ,to_char(SETT_DATE,'" + DateFormats.DD_MM_YYYY + "') SETT_DATE,SETT_TYPE,SETT_AMOUNT,SETT_REMARKS,SETT_PAYABLE_TO,PMD_REF_NO,PAYER_CODE ");
            query.Append(" ,LOCK_FLAG,POST_FLAG,POSTED_DATE ");
            query.Append(" ,to_char(REQUEST_DATE,'" + DateFormats.DD_MM_YYYY + "') REQUEST_DATE ");
            query.Append(" ,to_char(SETT_DATE_ZAKAT,'" + DateFormats.DD_MM_YYYY + "') SETT_DATE_ZAKAT ");
            query.Append(" ,to_char(REQUEST_DATE_ZAKAT,'" + DateFormats.DD_MM_YYYY + "') REQUEST_DATE_ZAKAT ");
            query.Append(" ,POSTED_BY ");
            query.Append(" ,SETT_REASON,AMOUNT_TYPE,PERCENTAGE,BANK_NAME ");
            query.Append(" ,BANK_BRANCH,BANK_ACCOUNT,ZAKAT_EXCEMPTION,SETTLEMENT_CATEGORY_CODE,PAYMENT_TYPE,SURRENDER_CHARGES,ZAKAT_CHARGES,NET_SETTLEMENT_AMOUNT ");
            query.Append(" ,ATTACHMENT_ZAKAT_EXCEMPTION,SURRENDER_CHARGES_RATE,SURRENDER_FEES,SURRENDER_PROCESSING_FEE ");
            query.Append(" ,trim(SETTLEMENT_ATTACHMENT) SETTLEMENT_ATTACHMENT,REGULAR_AMOUNT,TOPUP_AMOUNT ");
            query.Append(" ,SETT_PAYABLE_TO_ZAKAT,PAYER_CODE_ZAKAT,SETT_CATEGORY_CODE_ZAKAT,PAYMENT_TYPE_ZAKAT,BANK_NAME_ZAKAT ");
            query.Append(" ,BANK_BRANCH_ZAKAT,BANK_ACCOUNT_ZAKAT,REGULAR_AMOUNT_ZAKAT,TOPUP_AMOUNT_ZAKAT,ZAKAT_EXCEMPTION_ZAKAT,ATTACHMENT_ZAKAT_EXEMPT_ZAKAT ");
            query.Append(" ,PROCESS_TAG_ZAKAT,ADVICE_KEY,PROCESS_TAG, POST_FLAG_ZAKAT, LOCK_FLAG_ZAKAT, CANCEL_FLAG ");
            query.Append(" ,SETT_AMOUNT_REGULAR,SETT_AMOUNT_ADHOC,LAPSE_CHARGES,LAPSE_CHARGES_RATE ");
            query.Append("  from IL_DOC_SETTLEMENT_HD_T ");
            query.Append(DB.GetWhereFromParam(record.GetWhereParams));
            DataTable recordsFound = DB.ExecuteQuery(query.ToString(), record.GetWhereParams);
            return recordsFound;
        }

        /// <summary>
        /// Pass-through to ProductSetupService with a null command, so this lookup runs outside any
        /// caller transaction.
        /// </summary>
        public ProductSetupDataModel GetSurrenderProcessingFeeData(int OrgId, int MainProductCode, int SubProductCode)
        {
            return ProductSetupService.GetProductInfo(OrgId, MainProductCode, SubProductCode, null);
        }

        /// <summary>
        /// Returns one table of the people linked to a document: the client row tagged IS_CLIENT =
        /// Y, the payer tagged P when a payer code is known, and beneficiaries tagged B. The
        /// document header is loaded first because the payer code is derived from the filled
        /// header.
        /// </summary>
        public DataTable GetDocClientAndPayer(DocumentHeaderModelILAS doc)
        {
            
            // The header query is built from doc and bound with doc.GetWhereParams. When it
            // returns no row, doc keeps its incoming values and PayerCode is not derived, so the
            // payer branch below is added only if the caller already set PayerCode.
            StringBuilder query = DocHeaderUtilityILAS.GetDocQuery(doc);
            DataTable rec = DB.ExecuteQuery(query.ToString(), doc.GetWhereParams);

            // ENTRY_TYPE codes in IL_DOC_CLIENT_T that separate the client entry from the payer
            // entry of the same document.
            string CLIENT = "CL";
            string PAYER = "PY";
            string sqlquery;
            List<OracleParameter> clientParams = new List<OracleParameter>();
            if (rec.Rows.Count > 0)
            {
                DataRow r = rec.Rows[0];
                doc = DocHeaderUtilityILAS.FillHeader(r, doc);
                doc.PayerCode = DocHeaderUtilityILAS.GetPayerCode(doc);
            }
            // Each branch starts from IL_DOC_HEADER_T and left-joins the person table, so a header
            // with no matching client still yields one row with a null CLIENT_CODE and a name made
            // only of the separators. UNION merges identical rows across the branches.
            sqlquery = @"SELECT DISTINCT 
                                    clnt.CLIENT_CODE,
									"+DBSyntax.NVL+"(clnt.FIRST_NAME,'')  ||' '|| "+DBSyntax.NVL+"(clnt.MIDDLE_NAME,'')||' '||"+DBSyntax.NVL+"(clnt.LAST_NAME,'') AS CLIENT_NAME,\r\n" +
                                    @"'Y' IS_CLIENT
									FROM IL_DOC_HEADER_T a
									LEFT OUTER JOIN IL_DOC_CLIENT_T clnt ON (" + DocHeaderUtilityILAS.GetRelationWhere("clnt", "a") + @" AND clnt.ENTRY_TYPE = '" + CLIENT + @"' AND clnt.CLIENT_CODE = :CLIENT_CODE)
									 " + doc.GetWhereCondWithAlias("a");
            // A null ClientCode is bound as DBNull, so the join condition matches nothing instead
            // of failing to bind.
            clientParams.Add(new OracleParameter("CLIENT_CODE", (object)doc.ClientCode ?? DBNull.Value));
            // The payer SQL branch and its PAYER_CODE bind value are added together. Adding only
            // one of them would leave :PAYER_CODE unbound or pass a parameter the statement does
            // not name.
            if (!string.IsNullOrEmpty(doc.PayerCode))
            {
                sqlquery += @" union SELECT DISTINCT 
                                    payr.CLIENT_CODE,
									" + DBSyntax.NVL + "(payr.FIRST_NAME,'')  ||' '|| " + DBSyntax.NVL + "(payr.MIDDLE_NAME,'')||' '||" + DBSyntax.NVL + "(payr.LAST_NAME,'') AS CLIENT_NAME,\r\n" +
                                    @"'P' IS_CLIENT
									FROM IL_DOC_HEADER_T a
									LEFT OUTER JOIN IL_DOC_CLIENT_T payr ON (" + DocHeaderUtilityILAS.GetRelationWhere("payr", "a") + @" AND payr.ENTRY_TYPE = '" + PAYER + @"' AND payr.CLIENT_CODE = :PAYER_CODE)
									 " + doc.GetWhereCondWithAlias("a");
                clientParams.Add(new OracleParameter("PAYER_CODE", doc.PayerCode));
            }
            // Beneficiary rows are always included, tagged B, and this branch needs no bind
            // variable.
            sqlquery += @" union SELECT DISTINCT 
                                    b.BENEFICIARY_CODE CLIENT_CODE,
                                    b.BENEFICIARY_NAME CLIENT_NAME,
                                    'B' IS_CLIENT
									FROM IL_DOC_HEADER_T a
									left join IL_DOC_BENEFICIARY_T b ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "b") + ")\r\n" +
                                    " " + doc.GetWhereCondWithAlias("a");

            // All branches share clientParams: it holds CLIENT_CODE and, only when the payer
            // branch was appended, PAYER_CODE.
            DataTable recData = DB.ExecuteQuery(sqlquery, clientParams.ToArray());
            return recData;
        }

        /// <summary>
        /// Lowers the document's suspense balances by the settlement amount when a suspense-type
        /// settlement clears. The record is reloaded first, so SETT_AMOUNT and the type flags come
        /// from the stored row and record.doc holds the issue-count-one document. Regular suspense
        /// types reduce ADVANCE_AMOUNT and adhoc types reduce TOPUP_AMOUNT; any other type leaves
        /// the header untouched. The loaded document is returned for ClearSettlement to reuse.
        /// </summary>
        public DocumentHeaderModelILAS UpdateSuspenseAmount(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record, OracleCommand command)
        {
            record = GetDocObj(record, command);
            StringBuilder query = new StringBuilder("");

            string reference = record.PMD_REF_NO_KEY;
            int SETTTYPE = record.SETT_TYPE;
            double SETTAMOUNT = record.SETT_AMOUNT;


            DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(reference);
            DocumentHeaderModelILAS docRecord = record.doc;
            // The PMD and proposal variants are treated alike here; the document's IsQuotation
            // alone decides which where clause is used.
            if (record.IsRegularPMDSuspense || record.IsRegularProposalSuspense)
            {
                // A quotation uses GetWhereCondWihoutIssueCountAndEndorsement, other documents
                // GetWhereCond. With ADVANCE_AMOUNT 5000 and SETT_AMOUNT 2000 the column becomes
                // 3000; a null column counts as 0 and would become -2000.
                if (docRecord.IsQuotation)
                    query = new StringBuilder("update IL_DOC_HEADER_T set ADVANCE_AMOUNT = " + DBSyntax.NVL + "(ADVANCE_AMOUNT,0)-" + SETTAMOUNT + " " + docRecord.GetWhereCondWihoutIssueCountAndEndorsement);
                else
                    query = new StringBuilder("update IL_DOC_HEADER_T set ADVANCE_AMOUNT = " + DBSyntax.NVL + "(ADVANCE_AMOUNT,0)-" + SETTAMOUNT + " " + docRecord.GetWhereCond);
                DB.ExecuteDML(query.ToString(), command);
            }
            // This is a separate if, not an else: a record flagged both regular and adhoc would
            // run both updates, each reducing by the full SETT_AMOUNT.
            if (record.IsAdhocProposalSuspense || record.IsAdhocPMDSuspense)
            {
                if (docRecord.IsQuotation)
                    query = new StringBuilder("update IL_DOC_HEADER_T set TOPUP_AMOUNT = " + DBSyntax.NVL + "(TOPUP_AMOUNT,0)-" + SETTAMOUNT + " " + docRecord.GetWhereCondWihoutIssueCountAndEndorsement);
                else
                    query = new StringBuilder("update IL_DOC_HEADER_T set TOPUP_AMOUNT = " + DBSyntax.NVL + "(TOPUP_AMOUNT,0)-" + SETTAMOUNT + " " + docRecord.GetWhereCond);
                DB.ExecuteDML(query.ToString(), command);
            }
            return docRecord;

        }

        /// <summary>
        /// Mirror of UpdateSuspenseAmount used on cancellation. It adds SETT_AMOUNT back to
        /// ADVANCE_AMOUNT or TOPUP_AMOUNT, but only when the reloaded settlement is posted, because
        /// only a cleared settlement went through the deduction in ClearSettlement. Example:
        /// ADVANCE_AMOUNT 3000 after a 2000 clearance returns to 5000.
        /// </summary>
        public DocumentHeaderModelILAS RevertSuspenseAmount(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record, OracleCommand command)
        {
            record = GetDocObj(record, command);
            StringBuilder query = new StringBuilder("");

            string reference = record.PMD_REF_NO_KEY;
            int SETTTYPE = record.SETT_TYPE;
            double SETTAMOUNT = record.SETT_AMOUNT;
            DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(reference);
            DocumentHeaderModelILAS docRecord = record.doc;
            // IsPosted is read from the reloaded row, so the caller's copy of POST_FLAG has no
            // effect on whether the amount is restored.
            if (record.IsPosted)
            {
                if (record.IsRegularPMDSuspense || record.IsRegularProposalSuspense)
                {
                    if (docRecord.IsQuotation)
                        query = new StringBuilder("update IL_DOC_HEADER_T set ADVANCE_AMOUNT = " + DBSyntax.NVL + "(ADVANCE_AMOUNT,0)+" + SETTAMOUNT + " " + docRecord.GetWhereCondWihoutIssueCountAndEndorsement);
                    else
                        query = new StringBuilder("update IL_DOC_HEADER_T set ADVANCE_AMOUNT = " + DBSyntax.NVL + "(ADVANCE_AMOUNT,0)+" + SETTAMOUNT + " " + docRecord.GetWhereCond);
                    DB.ExecuteDML(query.ToString(), command);
                }
                if (record.IsAdhocPMDSuspense || record.IsAdhocProposalSuspense)
                {
                    if (docRecord.IsQuotation)
                        query = new StringBuilder("update IL_DOC_HEADER_T set TOPUP_AMOUNT = " + DBSyntax.NVL + "(TOPUP_AMOUNT,0)+" + SETTAMOUNT + " " + docRecord.GetWhereCondWihoutIssueCountAndEndorsement);
                    else
                        query = new StringBuilder("update IL_DOC_HEADER_T set TOPUP_AMOUNT = " + DBSyntax.NVL + "(TOPUP_AMOUNT,0)+" + SETTAMOUNT + " " + docRecord.GetWhereCond);
                    DB.ExecuteDML(query.ToString(), command);
                }
            }
            return docRecord;
        }

        /// <summary>
        /// Runs unit processing for a settlement inside the caller's transaction, dispatching on
        /// the type flags to DocAllocationService, then tops up suspense for money-transfer
        /// settlements. The posting date is shared through PostingServiceILAS.PostingDateExternal.
        /// </summary>
        public void ProcessSettlement(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record, DocAllocationService ServiceAllocation, string PostingDate, OracleCommand command)
        {
            // The shared date is set only when still empty, so a date already placed there by an
            // earlier step wins over the PostingDate argument.
            if (string.IsNullOrEmpty(PostingServiceILAS.PostingDateExternal)) PostingServiceILAS.PostingDateExternal = PostingDate;
            // This if stands alone. When a regular partial surrender is not also an adhoc one,
            // control still reaches the else below, so the full-surrender checks run and, failing
            // those, UpdateProcessTagOnSettlement is called after the regular processing.
            if (record.IsPartialSurrenderRegular)
            {
                ServiceAllocation.ProcessForRegularPartialSurrender(record, command, PostingDate);
            }
            if (record.IsPartialSurrenderAdhoc || record.IsPartialSurrenderAdhocToPMDSuspense)
            {
                ServiceAllocation.ProcessForAdhocPartialSurrender(record, command, PostingDate);
            }
            else
            {
                if (record.IsFullSurrenderRegular)
                {
                    // The full-surrender handlers return an amount that replaces SETT_AMOUNT on
                    // the in-memory record; this method itself does not write that value back to
                    // the row.
                    record.SETT_AMOUNT = ServiceAllocation.ProcessForRegularFullSurrender(record.doc, command, PostingDate, record);
                }
                else if (record.IsFullSurrenderAdhoc)
                {
                    record.SETT_AMOUNT = ServiceAllocation.ProcessForAdhocFullSurrender(record.doc, command, PostingDate, record);
                }
                else
                {
                    // Types without unit processing, such as the suspense types, only get
                    // PROCESS_TAG and the computed charges written. This call uses the shared
                    // posting date rather than the PostingDate argument.
                    UpdateProcessTagOnSettlement(record, PostingServiceILAS.PostingDateExternal, command);
                }
            }
            // Money-transfer settlements move their REGULAR_AMOUNT and TOPUP_AMOUNT parts into the
            // document's suspense columns after processing.
            if (record.SETT_CATEGORY == FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.SETTLEMENT_CATEGORY_MONEY_TRANSFER)
            {
                DocumentHeaderModelILAS doc = record.doc;
                UpdateRegularAndAdhocSuspenseAmount(record, command);
            }
        }

        /// <summary>
        /// Adds REGULAR_AMOUNT to ADVANCE_AMOUNT and TOPUP_AMOUNT to TOPUP_AMOUNT on the document
        /// header in one statement, so both columns move together. Example: ADVANCE_AMOUNT 1000, a
        /// null TOPUP_AMOUNT, REGULAR_AMOUNT 600 and TOPUP_AMOUNT 400 give 1600 and 400. The values
        /// are written into the SQL text rather than bound.
        /// </summary>
        public void UpdateRegularAndAdhocSuspenseAmount(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record, OracleCommand command)
        {
            StringBuilder query = new StringBuilder("update il_doc_header_t set ");
            query.Append("ADVANCE_AMOUNT=" + DBSyntax.NVL + "(ADVANCE_AMOUNT,0)+" + record.REGULAR_AMOUNT);
            query.Append(",TOPUP_AMOUNT=" + DBSyntax.NVL + "(TOPUP_AMOUNT,0)+" + record.TOPUP_AMOUNT);
            query.Append(" where ORG_ID=" + record.doc.OrgId + "  ");
            query.Append("and BRANCH_ID=" + record.doc.BranchId + "  ");
            query.Append("and DOCUMENT_TYPE='" + record.doc.DocType + "'  ");
            query.Append("AND MASTER_REF_NO='" + record.doc.MasterRefNo + "'  ");
            // For a policy only the row with ISSUE_COUNT 1 and ENDORSEMENT_NO 0 is credited.
            // Without this every issue and endorsement row sharing MASTER_REF_NO would receive the
            // amount. Other document types update all rows that match the master reference.
            if (record.doc.IsPolicy)
                query.Append(" AND ISSUE_COUNT=1 and ENDORSEMENT_NO = 0 ");
            DB.ExecuteDML(query.ToString(), command);
        }

        /// <summary>
        /// Marks the settlement processed, stores rounded amounts and charges, then recomputes the
        /// net amount. Zakat is 2.5 percent of SETT_AMOUNT unless ZAKAT_EXCEMPTION is Y:
        /// SETT_AMOUNT 10000 gives ZAKAT_CHARGES 250. Surrender charges are recalculated only for
        /// the two full-surrender types, as the part amount times SURRENDER_CHARGES_RATE with no
        /// division by 100. A stored rate of 0.05 on SETT_AMOUNT_REGULAR 8000 gives 400; other
        /// types keep their stored SURRENDER_CHARGES.
        /// </summary>
        public void UpdateProcessTagOnSettlement(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record, string PostingDate, OracleCommand command)
        {
            
            StringBuilder query = new StringBuilder("update IL_DOC_SETTLEMENT_HD_T SET ");
            query.Append("PROCESS_TAG = 'Y', ");
            query.Append("SETT_AMOUNT = round(" + record.SETT_AMOUNT + ",0), ");
            query.Append("SETT_AMOUNT_REGULAR = round(" + record.SETT_AMOUNT_REGULAR + ",0), ");
            query.Append("SETT_AMOUNT_ADHOC = round(" + record.SETT_AMOUNT_ADHOC + ",0), ");
            // The exemption test reads the stored ZAKAT_EXCEMPTION column, not the in-memory
            // record, so a changed exemption must be saved before this runs.
            query.Append("ZAKAT_CHARGES = case when nvl(ZAKAT_EXCEMPTION,'N') = 'Y' then 0 else round(" + record.SETT_AMOUNT + " * 2.5 / 100,0) end, ");
            if (record.SETT_TYPE == ProjectGlobalValues.SETTLEMENT_TYPE_REGULAR_FULL_SURRENDER)
                query.Append("SURRENDER_CHARGES =  round(" + record.SETT_AMOUNT_REGULAR + " * " + DBSyntax.NVL + "(SURRENDER_CHARGES_RATE,0),0) , ");
            else if (record.SETT_TYPE == ProjectGlobalValues.SETTLEMENT_TYPE_ADHOC_FULL_SURRENDER)
                query.Append("SURRENDER_CHARGES =  round(" + record.SETT_AMOUNT_ADHOC + " * " + DBSyntax.NVL + "(SURRENDER_CHARGES_RATE,0),0) , ");
            // PostingDate is quoted into to_date with DateFormats.DD_MM_YYYY, so it must be a date
            // string in that form.
            query.Append("PROCESS_DATE=to_date('" + PostingDate + "','" + DateFormats.DD_MM_YYYY + "')  ");
            query.Append(record.GetWhereCond);
            DB.ExecuteDML(query.ToString(), command);
            // Must run after the update above, because the net formula reads SETT_AMOUNT,
            // SURRENDER_CHARGES and ZAKAT_CHARGES from the row that update just wrote.
            UpdateNetSettlementAmount(record, command);
        }

        /// <summary>
        /// Computes NET_SETTLEMENT_AMOUNT in the database from the stored columns, treating a
        /// missing fee or charge as 0. Example: SETT_AMOUNT 10000, SURRENDER_PROCESSING_FEE 100,
        /// SURRENDER_CHARGES 500 and ZAKAT_CHARGES 250 give 9150. SETT_AMOUNT itself is not wrapped
        /// in NVL, so a null SETT_AMOUNT yields a null net amount.
        /// </summary>
        public void UpdateNetSettlementAmount(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record, OracleCommand command)
        {
            StringBuilder query = new StringBuilder("update IL_DOC_SETTLEMENT_HD_T SET ");
            query.Append("NET_SETTLEMENT_AMOUNT = SETT_AMOUNT - " + DBSyntax.NVL + "(SURRENDER_PROCESSING_FEE,0) - " + DBSyntax.NVL + "(SURRENDER_CHARGES,0) - " + DBSyntax.NVL + "(ZAKAT_CHARGES ,0) ");
            query.Append(record.GetWhereCond);
            DB.ExecuteDML(query.ToString(), command);
        }

        /// <summary>
        /// Standalone unpost that runs the command overload in its own transaction.
        /// </summary>
        public void UnPostSettlement(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record)
        {
            TransactionHandler tansHand = new TransactionHandler();
            TransactionHandler.TransactionBody tans = delegate (OracleCommand command)
            {
                UnPostSettlement(record, command);
            };
            tansHand.ExecuteTransaction(tans);
        }

        /// <summary>
        /// Clears POST_FLAG and nulls POSTED_DATE, POSTED_BY and PROCESS_DATE, stamping the user
        /// and time. The command defaults to null, and in that case the reload also runs with a
        /// null command. Only settlement columns change here; suspense balances, advices and
        /// vouchers created when clearing are left as they are.
        /// </summary>
        public void UnPostSettlement(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record, OracleCommand command = null)
        {
            record = GetDocObj(record, command);
            List<OracleParameter> updateParams = new List<OracleParameter>();
            updateParams.Add(new OracleParameter("POST_FLAG", "N"));
            updateParams.Add(new OracleParameter("POSTED_DATE", DBNull.Value));
            updateParams.Add(new OracleParameter("POSTED_BY", DBNull.Value));
            updateParams.Add(new OracleParameter("PROCESS_DATE", DBNull.Value));
            updateParams.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
            updateParams.Add(new OracleParameter("LAST_UPDATE_DATE", DateTime.Now));
            DB.UpdateRecord("IL_DOC_SETTLEMENT_HD_T", updateParams.ToArray(), record.GetWhereParams, command);
        }

        /// <summary>
        /// Reload by key. Only ORG_ID, BRANCH_ID and SETT_NO are taken from the incoming record and
        /// every other field comes from the stored row. The result is a new object, so callers must
        /// use the returned record rather than the one they passed in.
        /// </summary>
        public static FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel GetDocObj(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record, OracleCommand command) { return GetDocObj(record.ORG_ID, record.BRANCH_ID, record.SETT_NO, command); }

        /// <summary>
        /// Fills cash values and unit counts on the model from DocAllocationService: regular and
        /// adhoc contributions at SETT_DATE, and adhoc again at today's date. ValidateSettlement
        /// compares SETT_AMOUNT with these values. model.doc must already be set.
        /// </summary>
        public static void FillUnitsInfo(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel model, OracleCommand command)
        {
            DocAllocationService service = new DocAllocationService();
            service.ShowLastEnteredDatePrice = true;
            // The price factor is 1 minus the offer spread, rounded to two places: a spread of
            // 0.05 gives 0.95.
            double bidOffer = RoundingExtensions.Round(1 - service.GetOfferSpread(model.doc, command), 2);
            CashValueDataModel docCashValueRegular = service.GetTotalCashValue(model.doc, bidOffer, null, DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION, model.SETT_DATE);
            CashValueDataModel docCashValueAdhoc = service.GetTotalCashValue(model.doc, bidOffer, null, DocAllocationService.ALLOCATION_TYPE_ADHOC_CONTRIBUTION, model.SETT_DATE);
            // This valuation uses today's date in the same dd/MM/yyyy shape as SETT_DATE. It lets
            // ValidateSettlement tell a zero adhoc value at the settlement date apart from adhoc
            // funds that exist now.
            CashValueDataModel cvAdhocCurrent = service.GetTotalCashValue(model.doc, bidOffer, null, DocAllocationService.ALLOCATION_TYPE_ADHOC_CONTRIBUTION, DateTime.Now.ToString("dd/MM/yyyy"));
            model.DocCashValueRegular = docCashValueRegular.GrandTotalCashValue;
            model.DocAvailableUnitsRegular = docCashValueRegular.TotalNoOfUnits;
            model.DocCashValueAdhoc = docCashValueAdhoc.GrandTotalCashValue;
            model.DocCashValueAdhocCurrent = cvAdhocCurrent.GrandTotalCashValue;
            model.DocAvailableUnitsAdhoc = docCashValueAdhoc.TotalNoOfUnits;
        }

        /// <summary>
        /// Central loader used by nearly every write path. It selects the settlement row by key and
        /// copies each non-null column onto a fresh record, with dates as DD_MM_YYYY strings and
        /// numbers converted. It then attaches the issue-count-one document and proposal, unit
        /// values, product setup and three eligibility results: another live regular or adhoc full
        /// surrender on the same document, and whether the document has reached the type's minimum
        /// months. When no row matches, the record holds only its three keys and no document is
        /// loaded.
        /// </summary>
        public static FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel GetDocObj(int OrgId, int BranchId, int SettNo, OracleCommand command)
        {
            FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record = new FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel();
            record.ORG_ID = OrgId;
            record.BRANCH_ID = BranchId;
            record.SETT_NO = SettNo;
            StringBuilder selquery = new StringBuilder("select ");
            selquery.Append(" SETT_AMOUNT, SETTLEMENT_CATEGORY_CODE, PMD_REF_NO, SETT_TYPE,PMD_REF_NO_KEY,NET_SETTLEMENT_AMOUNT,REGULAR_AMOUNT,TOPUP_AMOUNT,PERCENTAGE  ");
            selquery.Append(" ,to_char(REQUEST_DATE,'"+DateFormats.DD_MM_YYYY+"') REQUEST_DATE ");
            selquery.Append(" ,to_char(SETT_DATE,'"+DateFormats.DD_MM_YYYY+"') SETT_DATE ");
            selquery.Append(" ,to_char(SETT_DATE_ZAKAT,'"+DateFormats.DD_MM_YYYY+"') SETT_DATE_ZAKAT ");
            selquery.Append(" ,to_char(REQUEST_DATE_ZAKAT,'"+DateFormats.DD_MM_YYYY+"') REQUEST_DATE_ZAKAT ");
            selquery.Append(" ,LOCK_FLAG,POST_FLAG ");
            selquery.Append(" ,SETT_PAYABLE_TO_ZAKAT,PAYER_CODE_ZAKAT,SETT_CATEGORY_CODE_ZAKAT,PAYMENT_TYPE_ZAKAT,BANK_NAME_ZAKAT,BANK_BRANCH_ZAKAT,BANK_ACCOUNT_ZAKAT ");
            selquery.Append(" ,REGULAR_AMOUNT_ZAKAT,TOPUP_AMOUNT_ZAKAT,ZAKAT_EXCEMPTION_ZAKAT,ATTACHMENT_ZAKAT_EXEMPT_ZAKAT,PROCESS_TAG_ZAKAT,ZAKAT_CHARGES ");
            selquery.Append(" ,SURRENDER_CHARGES,SURRENDER_CHARGES_RATE,SURRENDER_PROCESSING_FEE,SETT_AMOUNT_REGULAR,SETT_AMOUNT_ADHOC,LAPSE_CHARGES ");
            selquery.Append(" ,ZAKAT_EXCEMPTION,LAPSE_CHARGES_RATE,SETT_REASON,SETT_PAYABLE_TO,PAYER_CODE,AMOUNT_TYPE,SETTLEMENT_CATEGORY_CODE ");
            selquery.Append(" ,PAYMENT_TYPE,SETT_REMARKS ");
            selquery.Append(" from IL_DOC_SETTLEMENT_HD_T ");
            selquery.Append(record.GetWhereCond);
            DataTable dtSett = DB.ExecuteQuery(selquery.ToString(), command);
            if (dtSett.Rows.Count > 0)
            {
                DataRow r = dtSett.Rows[0];
                // Each column is copied only when non-null, so a null column leaves the model's
                // initial value in place; for numeric fields that is 0.
                if (r["PMD_REF_NO"] != DBNull.Value) record.PMD_REF_NO = r["PMD_REF_NO"].ToString();
                if (r["PMD_REF_NO_KEY"] != DBNull.Value) record.PMD_REF_NO_KEY = r["PMD_REF_NO_KEY"].ToString();
                if (r["REQUEST_DATE"] != DBNull.Value) record.REQUEST_DATE = r["REQUEST_DATE"].ToString();
                if (r["REQUEST_DATE_ZAKAT"] != DBNull.Value) record.REQUEST_DATE_ZAKAT = r["REQUEST_DATE_ZAKAT"].ToString();
                if (r["SETT_DATE"] != DBNull.Value) record.SETT_DATE = r["SETT_DATE"].ToString();
                if (r["SETT_DATE_ZAKAT"] != DBNull.Value) record.SETT_DATE_ZAKAT = r["SETT_DATE_ZAKAT"].ToString();
                if (r["LOCK_FLAG"] != DBNull.Value) record.LOCK_FLAG = r["LOCK_FLAG"].ToString();
                if (r["POST_FLAG"] != DBNull.Value) record.POST_FLAG = r["POST_FLAG"].ToString();
                if (r["SETT_TYPE"] != DBNull.Value) record.SETT_TYPE = Convert.ToInt32(r["SETT_TYPE"].ToString());
                if (r["SETT_AMOUNT"] != DBNull.Value) record.SETT_AMOUNT = Convert.ToDouble(r["SETT_AMOUNT"].ToString());
                if (r["NET_SETTLEMENT_AMOUNT"] != DBNull.Value) record.NET_SETTLEMENT_AMOUNT = Convert.ToDouble(r["NET_SETTLEMENT_AMOUNT"].ToString());
                if (r["REGULAR_AMOUNT"] != DBNull.Value) record.REGULAR_AMOUNT = Convert.ToDouble(r["REGULAR_AMOUNT"].ToString());
                if (r["TOPUP_AMOUNT"] != DBNull.Value) record.TOPUP_AMOUNT = Convert.ToDouble(r["TOPUP_AMOUNT"].ToString());
                // SETTLEMENT_CATEGORY_CODE fills two fields. SETT_CATEGORY is read by the
                // branching in ProcessSettlement, ClearSettlement and ValidateSettlement, and
                // SETTLEMENT_CATEGORY_CODE is the value CreateSettlement writes back.
                if (r["SETTLEMENT_CATEGORY_CODE"] != DBNull.Value) 
                {
                    record.SETT_CATEGORY = Convert.ToInt32(r["SETTLEMENT_CATEGORY_CODE"].ToString());
                    record.SETTLEMENT_CATEGORY_CODE = Convert.ToInt32(r["SETTLEMENT_CATEGORY_CODE"].ToString());
                } 
                if (r["PERCENTAGE"] != DBNull.Value) record.PERCENTAGE = Convert.ToDouble(r["PERCENTAGE"].ToString());
                if (r["SURRENDER_CHARGES"] != DBNull.Value) record.SURRENDER_CHARGES = Convert.ToDouble(r["SURRENDER_CHARGES"].ToString());
                if (r["SURRENDER_CHARGES_RATE"] != DBNull.Value) record.SURRENDER_CHARGES_RATE = Convert.ToDouble(r["SURRENDER_CHARGES_RATE"].ToString());
                if (r["SURRENDER_PROCESSING_FEE"] != DBNull.Value) record.SURRENDER_PROCESSING_FEE = Convert.ToDouble(r["SURRENDER_PROCESSING_FEE"].ToString());
                if (r["SETT_AMOUNT_REGULAR"] != DBNull.Value) record.SETT_AMOUNT_REGULAR = Convert.ToDouble(r["SETT_AMOUNT_REGULAR"].ToString());
                if (r["SETT_AMOUNT_ADHOC"] != DBNull.Value) record.SETT_AMOUNT_ADHOC = Convert.ToDouble(r["SETT_AMOUNT_ADHOC"].ToString());
                if (r["LAPSE_CHARGES"] != DBNull.Value) record.LAPSE_CHARGES = Convert.ToDouble(r["LAPSE_CHARGES"].ToString());
                if (r["SETT_PAYABLE_TO_ZAKAT"] != DBNull.Value) record.SETT_PAYABLE_TO_ZAKAT = Convert.ToInt32(r["SETT_PAYABLE_TO_ZAKAT"].ToString());
                if (r["PAYER_CODE_ZAKAT"] != DBNull.Value) record.PAYER_CODE_ZAKAT = Convert.ToInt32(r["PAYER_CODE_ZAKAT"].ToString());
                if (r["SETT_CATEGORY_CODE_ZAKAT"] != DBNull.Value) record.SETT_CATEGORY_CODE_ZAKAT = Convert.ToInt32(r["SETT_CATEGORY_CODE_ZAKAT"].ToString());
                if (r["PAYMENT_TYPE_ZAKAT"] != DBNull.Value) record.PAYMENT_TYPE_ZAKAT = r["PAYMENT_TYPE_ZAKAT"].ToString();
                if (r["BANK_NAME_ZAKAT"] != DBNull.Value) record.BANK_NAME_ZAKAT = r["BANK_NAME_ZAKAT"].ToString();
                if (r["BANK_BRANCH_ZAKAT"] != DBNull.Value) record.BANK_BRANCH_ZAKAT = r["BANK_BRANCH_ZAKAT"].ToString();
                if (r["BANK_ACCOUNT_ZAKAT"] != DBNull.Value) record.BANK_ACCOUNT_ZAKAT = r["BANK_ACCOUNT_ZAKAT"].ToString();
                if (r["REGULAR_AMOUNT_ZAKAT"] != DBNull.Value) record.REGULAR_AMOUNT_ZAKAT = Convert.ToDouble(r["REGULAR_AMOUNT_ZAKAT"].ToString());
                if (r["TOPUP_AMOUNT_ZAKAT"] != DBNull.Value) record.TOPUP_AMOUNT_ZAKAT = Convert.ToDouble(r["TOPUP_AMOUNT_ZAKAT"].ToString());
                if (r["ZAKAT_CHARGES"] != DBNull.Value) record.ZAKAT_CHARGES = Convert.ToDouble(r["ZAKAT_CHARGES"].ToString());
                if (r["ZAKAT_EXCEMPTION_ZAKAT"] != DBNull.Value) record.ZAKAT_EXCEMPTION_ZAKAT = r["ZAKAT_EXCEMPTION_ZAKAT"].ToString();
                if (r["ATTACHMENT_ZAKAT_EXEMPT_ZAKAT"] != DBNull.Value) record.ATTACHMENT_ZAKAT_EXEMPT_ZAKAT = r["ATTACHMENT_ZAKAT_EXEMPT_ZAKAT"].ToString();
                if (r["PROCESS_TAG_ZAKAT"] != DBNull.Value) record.PROCESS_TAG_ZAKAT = r["PROCESS_TAG_ZAKAT"].ToString();
                if (r["ZAKAT_EXCEMPTION"] != DBNull.Value) record.ZAKAT_EXCEMPTION = r["ZAKAT_EXCEMPTION"].ToString();
                if (r["LAPSE_CHARGES_RATE"] != DBNull.Value) record.LAPSE_CHARGES_RATE = r["LAPSE_CHARGES_RATE"].ToString().ToDouble();
                if (r["SETT_REASON"] != DBNull.Value) record.SETT_REASON = r["SETT_REASON"].ToString();
                if (r["SETT_PAYABLE_TO"] != DBNull.Value) record.SETT_PAYABLE_TO = r["SETT_PAYABLE_TO"].ToString().ToInt32();
                if (r["PAYER_CODE"] != DBNull.Value) record.PAYER_CODE = r["PAYER_CODE"].ToString().ToInt32();
                if (r["AMOUNT_TYPE"] != DBNull.Value) record.AMOUNT_TYPE = r["AMOUNT_TYPE"].ToString().ToInt32();
                if (r["PAYMENT_TYPE"] != DBNull.Value) record.PAYMENT_TYPE = r["PAYMENT_TYPE"].ToString();
                if (r["SETT_REMARKS"] != DBNull.Value) record.SETT_REMARKS = r["SETT_REMARKS"].ToString();
                // The PMD_REF_NO_KEY reference key is parsed only to learn the document type. The
                // original record (type O) at issue count one is then loaded twice, once as doc
                // and once as proposal, so the two start as separate objects.
                DocumentHeaderModelILAS docObjFromPMD = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(record.PMD_REF_NO_KEY);
                DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObjWithIssueCountOne(record.PMD_REF_NO_KEY, "O", docObjFromPMD.DocType, command);
                DocumentHeaderModelILAS proposal = DocHeaderUtilityILAS.GetDocObjWithIssueCountOne(record.PMD_REF_NO_KEY, "O", docObjFromPMD.DocType, command);
                // For a policy, proposal is replaced by the proposal linked to that policy, again
                // at issue count one. For any other document it stays a copy of the same document.
                // ValidateSettlement reads the proposal suspense balances from this object.
                if (doc.IsPolicy) proposal = doc.GetProposal(command).GetDocOnIssueCountOne(command);
                record.doc = doc;
                record.proposal = proposal;
                // Unit values are computed from record.doc, so this call must come after the
                // assignment above.
                FillUnitsInfo(record, command);
                record.ProductInfo = ProductSetupService.GetProductInfo(doc, command);
                // Looks for another settlement on the same document with the regular
                // full-surrender type, excluding this SETT_NO and cancelled rows; a null
                // CANCEL_FLAG counts as not cancelled. Any row found sets
                // IsRegularFullSurrenderExists, which ValidateSettlement uses to block a second
                // regular full surrender.
                string sqlquery = new StringBuilder("SELECT 'y' FROM IL_DOC_SETTLEMENT_HD_T WHERE PMD_REF_NO =  ").Append("'").Append(doc.MasterRefNo).Append("'").Append(" AND SETT_TYPE = ").Append(ProjectGlobalValues.SETTLEMENT_TYPE_REGULAR_FULL_SURRENDER).Append(" and SETT_NO <> '").Append(SettNo).Append("' and nvl(CANCEL_FLAG,'N')='N' ").ToString();
                DataTable rec = DB.ExecuteQuery(sqlquery, command);
                record.IsRegularFullSurrenderExists = rec.Rows.Count > 0;
                // Eligibility defaults to true and is narrowed below only when the type setup
                // gives a minimum month count.
                record.IsValidDocumentForSettlement = true;
                string sqlqueryAdhoc = new StringBuilder("SELECT 'y' FROM IL_DOC_SETTLEMENT_HD_T WHERE PMD_REF_NO =  ").Append("'").Append(doc.MasterRefNo).Append("'").Append(" AND SETT_TYPE = ").Append(ProjectGlobalValues.SETTLEMENT_TYPE_ADHOC_FULL_SURRENDER).Append(" and SETT_NO <> '").Append(SettNo).Append("' and nvl(CANCEL_FLAG,'N')='N' ").ToString();
                DataTable recAdhoc = DB.ExecuteQuery(sqlqueryAdhoc, command);
                record.IsAdhocFullSurrenderExists = recAdhoc.Rows.Count > 0;

                // NO_OF_MONTHS for this settlement type is the minimum document age. A missing row
                // or an empty value leaves the document eligible.
                string requiredNoQuery = @"SELECT NO_OF_MONTHS FROM IL_SETTLEMENT_TYPE_SETUP_T where TYPE_CODE =  " + record.SETT_TYPE.ToString();

                // CommDate is converted with dd/MM/yyyy; if the conversion yields no value, .Value
                // throws.
                DateTime commDate = doc.CommDate.ToDateTime("dd/MM/yyyy").Value;
                DateTime todayDate = DateTime.Now;

                // Counts calendar months from commencement to today inclusive, ignoring days. The
                // absolute value keeps the count positive when commencement is later than today.
                // Example: commencement in month 3 and today in month 8 of the same year give
                // |0*12 + 3 - 8| + 1 = 6, and the same month gives 1.
                int DocMonths = Math.Abs((commDate.Year - todayDate.Year) * 12 + commDate.Month - todayDate.Month) + 1;

                rec = DB.ExecuteQuery(requiredNoQuery, command);

                if (rec.Rows.Count > 0 && !string.IsNullOrEmpty(rec.Rows[0][0].ToString()))
                {
                    int RequiredNoofMonths = Convert.ToInt32(rec.Rows[0][0]);
					// Example: NO_OF_MONTHS 12 against DocMonths 6 makes the document ineligible,
					// and ValidateSettlement then rejects the settlement.
					record.IsValidDocumentForSettlement = DocMonths >= RequiredNoofMonths;
                }
            }
            return record;
        }

        /// <summary>
        /// Throws a CustomException with a user-facing message on the first failed rule and never
        /// writes. The first group always runs: request and settlement dates present, reference
        /// present, no money transfer on a cancelled document, no repeat surrender, policy dates
        /// not before commencement, and minimum months reached. FromSave true stops there;
        /// otherwise the type, amount, suspense, unit, zakat refund and residual rules also run.
        /// The record must come from GetDocObj, because record.doc, record.proposal, unit values
        /// and ProductInfo are read.
        /// </summary>
        public void ValidateSettlement(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record, bool FromSave = false)
        {
            if (string.IsNullOrEmpty(record.REQUEST_DATE))
                throw new CustomException("Please Enter Request Date");

            if (string.IsNullOrEmpty(record.SETT_DATE))
                throw new CustomException("Please Enter Settlement Date");

            if (string.IsNullOrEmpty(record.PMD_REF_NO) || string.IsNullOrEmpty(record.PMD_REF_NO_KEY))
                throw new CustomException("PMD Not Found on Settlement");

            // docRecord is used below without a null check. A record whose settlement row or
            // document was not found fails here with a null reference rather than a
            // CustomException.
            DocumentHeaderModelILAS docRecord = record.doc;
            DocumentHeaderModelILAS proposalRecord = record.proposal;
            if (docRecord.IsCancelled && record.SETT_CATEGORY == FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.SETTLEMENT_CATEGORY_MONEY_TRANSFER)
            {
                throw new CustomException("Money Transfer Not Allowed on Cancelled Document");
            }
            // A regular full surrender on a document already in a surrender status is refused,
            // unless PROCESS_TAG_ZAKAT is Y. A record tagged for zakat refund therefore passes
            // this rule on a surrendered document.
            if (ProjectGlobalValues.IsStatusSurrender(docRecord.DocStatus) && record.IsFullSurrenderRegular && (string.IsNullOrEmpty(record.PROCESS_TAG_ZAKAT) || record.PROCESS_TAG_ZAKAT == "N"))
                throw new CustomException("Surrender already processed on this policy. Not a Valid Document for Settlement");

            DateTime reqDate = record.REQUEST_DATE.ToDateTime("dd/MM/yyyy").Value;
            DateTime settDate = record.SETT_DATE.ToDateTime("dd/MM/yyyy").Value;
            DateTime commDate = docRecord.CommDate.ToDateTime("dd/MM/yyyy").Value;
            // Only policies enforce the commencement bound; other document types may carry earlier
            // request and settlement dates.
            if (docRecord.IsPolicy)
            {
                if (reqDate < commDate)
                    throw new CustomException("Request Date cannot be less than Commencement Date");
                if (settDate < commDate)
                    throw new CustomException("Settlement Date cannot be less than Commencement Date");
            }
            // Blocks a new regular full surrender when another live one exists for the document,
            // as found by GetDocObj. A record also flagged as any suspense type is let through.
            if (record.IsRegularFullSurrenderExists && !record.IsRegularPMDSuspense && !record.IsAdhocPMDSuspense && !record.IsRegularProposalSuspense && !record.IsAdhocProposalSuspense && record.IsFullSurrenderRegular)
                throw new CustomException("Regular Full Surrender alredy processed on this policy, Not a Valid Document For Settlement");

            if (!record.IsValidDocumentForSettlement)
                throw new CustomException("Not a Valid Document for Settlement. Policy months must be atleast equal to Minimum Months Allowed on this Product.");

            // Everything below is skipped when FromSave is true.
            if (!FromSave)
            {
                // Adhoc-to-suspense surrenders need AutoRenewalTopupTag exactly Y on the document;
                // any other value, including null, is refused.
                if (record.IsPartialSurrenderAdhocToPMDSuspense)
                {
                    if (record.doc.AutoRenewalTopupTag != "Y")
                        throw new CustomException("Not a Valid Settlement Type, Auto Renewal from Top Up is not Enabled on Document");
                }

                // Zero here means the value was never set, because a missing column leaves the
                // numeric field at 0 after GetDocObj.
                if (record.SETT_TYPE == 0)
                    throw new CustomException("Settlement Type Not Found on Settlement");

                if (record.SETT_AMOUNT == 0)
                    throw new CustomException("Settlement Amount Not Found on Settlement");

                if(record.NET_SETTLEMENT_AMOUNT < 0)
                    throw new CustomException("Net Settlement Amount Cannot be Negative ");

                // For money transfers the split must add up exactly to the net amount. Net 9150
                // passes with regular 5000 and topup 4150, and fails with regular 5000 and topup
                // 4000.
                if (record.SETT_CATEGORY == FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.SETTLEMENT_CATEGORY_MONEY_TRANSFER && !(record.REGULAR_AMOUNT + record.TOPUP_AMOUNT == record.NET_SETTLEMENT_AMOUNT))
                    throw new CustomException("(Regular Amount + Topup Amount) must be equal to Net Settlement Amount");

                // GetLastInstallment runs with a null command, outside the caller's transaction. A
                // regular full surrender dated before the last installment due date is refused, as
                // the message says units were already processed for later months.
                DocInstallmentDataModel prevIdm = new DocAllocationService().GetLastInstallment(docRecord, null);
                if (prevIdm != null)
                {
                    DateTime lastInstallmentDate = prevIdm.DUE_DATE.ToDateTime("dd/MM/yyyy").Value;
                    if (lastInstallmentDate > settDate && record.IsFullSurrenderRegular)
                        throw new CustomException("Units Already processed for months after Requested Surrender date. Please change Surennder Date.");
                }

                // The zakat refund rules apply only when PROCESS_TAG_ZAKAT is Y. They reuse
                // reqDate and settDate for the zakat dates and apply the same commencement bound
                // for policies.
                if (record.PROCESS_TAG_ZAKAT == "Y")
                {
                    if (string.IsNullOrEmpty(record.SETT_DATE_ZAKAT))
                        throw new CustomException("Please Enter Zakat Refund Date");
                    if (string.IsNullOrEmpty(record.REQUEST_DATE_ZAKAT))
                        throw new CustomException("Please Enter Zakat Refund Request Date");
                    reqDate = record.REQUEST_DATE_ZAKAT.ToDateTime("dd/MM/yyyy").Value;
                    settDate = record.SETT_DATE_ZAKAT.ToDateTime("dd/MM/yyyy").Value;
                    commDate = docRecord.CommDate.ToDateTime("dd/MM/yyyy").Value;
                    if (docRecord.IsPolicy)
                    {
                        if (reqDate < commDate)
                            throw new CustomException("Zakat Refund Request Date cannot be less than Commencement Date");
                        if (settDate < commDate)
                            throw new CustomException("Zakat Refund Date cannot be less than Commencement Date");
                    }
                    // For a money-transfer zakat refund, REGULAR_AMOUNT_ZAKAT plus
                    // TOPUP_AMOUNT_ZAKAT must equal ZAKAT_CHARGES. These are the amounts
                    // PostZakatRefund adds back to suspense and credits in its voucher.
                    if (record.SETT_CATEGORY_CODE_ZAKAT == FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.SETTLEMENT_CATEGORY_MONEY_TRANSFER && !(record.REGULAR_AMOUNT_ZAKAT + record.TOPUP_AMOUNT_ZAKAT == record.ZAKAT_CHARGES))
                        throw new CustomException("(Regular Amount + Topup Amount) must be equal to Zakat Charges");
                }

                // Proposal suspense types are refused on a policy, and PMD suspense types are
                // refused on a document where IsQuotation is true.
                if (docRecord.IsPolicy && (record.IsRegularProposalSuspense || record.IsAdhocProposalSuspense))
                    throw new CustomException("cannot select Proposal settlement type on Policy");

                if (docRecord.IsQuotation && (record.IsRegularPMDSuspense || record.IsAdhocPMDSuspense))
                    throw new CustomException("cannot select Policy settlement type on Proposal");

                // Each suspense type may take no more than its matching balance: PMD types read
                // the document, proposal types read record.proposal. Example: a regular suspense
                // balance of 3000 allows SETT_AMOUNT up to 3000.
                if (record.IsRegularPMDSuspense && record.SETT_AMOUNT > docRecord.SuspenseAmountRegular)
                    throw new CustomException("Settlement Amount (" + record.SETT_AMOUNT + ") must be less than or equal to Regular Suspense (" + docRecord.SuspenseAmountRegular + ")");
                if (record.IsRegularProposalSuspense && record.SETT_AMOUNT > proposalRecord.SuspenseAmountRegular)
                    throw new CustomException("Settlement Amount (" + record.SETT_AMOUNT + ") must be less than or equal to Proposal Regular Suspense (" + proposalRecord.SuspenseAmountRegular + ")");
                if (record.IsAdhocPMDSuspense && record.SETT_AMOUNT > docRecord.SuspenseAmountTopUp)
                    throw new CustomException("Settlement Amount (" + record.SETT_AMOUNT + ") must be less than or equal to Adhoc Suspense (" + docRecord.SuspenseAmountTopUp + ")");
                if (record.IsAdhocProposalSuspense && record.SETT_AMOUNT > proposalRecord.SuspenseAmountTopUp)
                    throw new CustomException("Settlement Amount (" + record.SETT_AMOUNT + ") must be less than or equal to Proposal Adhoc Suspense (" + proposalRecord.SuspenseAmountTopUp + ")");
                // Partial surrenders need units on the side being surrendered. Zero or negative
                // units stop processing before the cash value checks are reached.
                if (record.IsPartialSurrenderRegular && record.DocAvailableUnitsRegular <= 0)
                    throw new CustomException("Unable to Process, Available Units not found (" + record.DocAvailableUnitsRegular + ") ");
                if ((record.IsPartialSurrenderAdhoc || record.IsPartialSurrenderAdhocToPMDSuspense) && record.DocAvailableUnitsAdhoc <= 0)
                    throw new CustomException("Unable to Process, Available Units not found (" + record.DocAvailableUnitsAdhoc + ") ");
                if (record.IsPartialSurrenderRegular && record.SETT_AMOUNT > record.DocCashValueRegular)
                    throw new CustomException("Settlement Amount (" + record.SETT_AMOUNT + ") must be less than or equal to Cash Value Regular (" + record.DocCashValueRegular + ")");
                if ((record.IsPartialSurrenderAdhoc || record.IsPartialSurrenderAdhocToPMDSuspense) && record.SETT_AMOUNT > record.DocCashValueAdhoc)
                    throw new CustomException("Settlement Amount (" + record.SETT_AMOUNT + ") must be less than or equal to Cash Value Adhoc (" + record.DocCashValueAdhoc + ")");
                // A regular full surrender is refused while adhoc funds exist today but were
                // valued at zero on the settlement date. The exception is when a live adhoc full
                // surrender already exists, so the adhoc side has to be surrendered first.
                if (record.IsFullSurrenderRegular && record.DocCashValueAdhoc == 0 && record.DocCashValueAdhocCurrent > 0 && !record.IsAdhocFullSurrenderExists)
                    throw new CustomException("Adhoc Cash Value found, Please Create Adhoc Full Surrender First");

                // Residual value and percentage limits apply only to the three partial-surrender
                // types.
                if(record.IsPartialSurrenderRegular || record.IsPartialSurrenderAdhoc || record.IsPartialSurrenderAdhocToPMDSuspense)
                    ValidateResidualValue(record);
            }
        }

        /// <summary>
        /// Checks partial surrender limits against product setup: PERCENTAGE at most 100 and at
        /// most MAX_PARTIAL_SURRENDER, SETT_AMOUNT not above that side's cash value, and the
        /// remainder not below MIN_RESIDUAL_VALUE when that value is nonzero. Example: cash value
        /// 10000, SETT_AMOUNT 7000 and minimum residual 5000 leave 3000, which fails. With a
        /// minimum of 0 the residual rule is skipped. record.ProductInfo must be loaded, as
        /// GetDocObj does.
        /// </summary>
        public void ValidateResidualValue(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record)
        {
            // The regular branch wins when both flags are set, so for such a record the adhoc
            // limits are never checked.
            if (record.IsPartialSurrenderRegular)
            {
                double remainingAmountRegular = record.DocCashValueRegular - record.SETT_AMOUNT; 
                if (record.PERCENTAGE > 100) throw new CustomException("Percentage Cannot Be Greater Than 100%");
                if (record.PERCENTAGE > record.ProductInfo.MAX_PARTIAL_SURRENDER) throw new CustomException("Percentage Cannot Be Greater Than Maximum Partial Surrender Percentage (" + record.ProductInfo.MAX_PARTIAL_SURRENDER + "%) On Product Level");
                if (record.SETT_AMOUNT > record.DocCashValueRegular) throw new CustomException("Settlement Amount Cannot Be Greater Than Cash Value Regular (" + record.DocCashValueRegular + ")");
                if (record.ProductInfo.MIN_RESIDUAL_VALUE != 0 && remainingAmountRegular < record.ProductInfo.MIN_RESIDUAL_VALUE) throw new CustomException("Remaining Amount (" + remainingAmountRegular + ") Cannot Be Less Than Minimun Residual Value (" + record.ProductInfo.MIN_RESIDUAL_VALUE + ") on Product Level");
            }
            else if (record.IsPartialSurrenderAdhoc || record.IsPartialSurrenderAdhocToPMDSuspense)
            {
                double remainingAmountAdhoc = record.DocCashValueAdhoc - record.SETT_AMOUNT;
                if (record.PERCENTAGE > 100) throw new CustomException("Percentage Cannot Be Greater Than 100%");
                if (record.PERCENTAGE > record.ProductInfo.MAX_PARTIAL_SURRENDER) throw new CustomException("Percentage Cannot Be Greater Than Maximum Partial Surrender Percentage (" + record.ProductInfo.MAX_PARTIAL_SURRENDER + "%) On Product Level");
                if (record.SETT_AMOUNT > record.DocCashValueAdhoc) throw new CustomException("Settlement Amount Cannot Be Greater Than Cash Value Adhoc (" + record.DocCashValueAdhoc + ")");
                if (record.ProductInfo.MIN_RESIDUAL_VALUE != 0 && remainingAmountAdhoc < record.ProductInfo.MIN_RESIDUAL_VALUE) throw new CustomException("Remaining Amount (" + remainingAmountAdhoc + ") Cannot Be Less Than Minimun Residual Value (" + record.ProductInfo.MIN_RESIDUAL_VALUE + ") on Product Level");
            }
        }

        /// <summary>
        /// Reloads on the caller's command and runs the full rule set with FromSave false. Apart
        /// from the keys, whatever the caller put in the record is ignored.
        /// </summary>
        public void ValidateSettlement(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record, OracleCommand command)
        {
            record = GetDocObj(record, command);
            ValidateSettlement(record, false);
        }

        /// <summary>
        /// Lists settlements for one organisation and branch, with edit and display date formats,
        /// flags, amounts and the type description, ordered by SETT_NO. Optional filters are a
        /// SETT_DATE range when IsVoucherDateSelected is set, a substring match on PMD_REF_NO when
        /// DocNo is given, and otherwise a settlement type when model.SETT_NO is nonzero.
        /// </summary>
        public DataTable GetLookUp(CommonParamsDataModel model)
        {
            List<OracleParameter> lookupParams = new List<OracleParameter>();
            StringBuilder query = new StringBuilder("select SETTIN.SETT_NO ");
            query.Append(" , to_char(SETTIN.SETT_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') SETT_DATE ");
            query.Append(" , to_char(SETTIN.SETT_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') SETT_DATE_DISPLAY ");
            query.Append(" , to_char(SETT_DATE_ZAKAT,'").Append(DateFormats.DD_MM_YYYY).Append("') SETT_DATE_ZAKAT ");
            query.Append(" , to_char(SETT_DATE_ZAKAT,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') SETT_DATE_ZAKAT_DISPLAY ");
            query.Append(" , to_char(REQUEST_DATE_ZAKAT,'").Append(DateFormats.DD_MM_YYYY).Append("') REQUEST_DATE_ZAKAT ");
            query.Append(" , to_char(REQUEST_DATE_ZAKAT,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') REQUEST_DATE_ZAKAT_DISPLAY ");
            query.Append(" , to_char(SETTIN.POST_ZAKAT_REFUND_DATE,'yyyy-mm-dd hh24:mi:ss') POST_ZAKAT_REFUND_DATE_DISPLAY ");
            query.Append(" , SETTIN.SETT_AMOUNT,SETTIN.POST_ZAKAT_REFUND_BY, SETTIN.POST_FLAG,SETTIN.CREATED_BY,SETTIN.LOCK_FLAG");
            query.Append(" , SETTIN.LOCK_FLAG_ZAKAT,SETTIN.POST_FLAG_ZAKAT,SETTIN.SETT_REMARKS,SETTIN.CANCEL_FLAG");
            query.Append(" ,to_char(SETTIN.CANCEL_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') CANCEL_DATE ");
            query.Append(" , SETTIN.PMD_REF_NO, SETTIN.SETT_TYPE,SETTIN.SURRENDER_CHARGES,SETTIN.ZAKAT_CHARGES,SETTIN.NET_SETTLEMENT_AMOUNT");
            query.Append(" ,SETTIN.PMD_REF_NO_KEY,SETTIN.ZAKAT_REFUND_TAG,SETTIN.ZAKAT_REFUND_ID,SETTIN.SETTLEMENT_CATEGORY_CODE ");
            query.Append(" ,SETTIN.SETT_PAYABLE_TO_ZAKAT,SETTIN.PAYER_CODE_ZAKAT,SETTIN.SETT_CATEGORY_CODE_ZAKAT,SETTIN.PAYMENT_TYPE_ZAKAT");
            query.Append(" ,SETTIN.BANK_NAME_ZAKAT,SETTIN.BANK_BRANCH_ZAKAT,SETTIN.BANK_ACCOUNT_ZAKAT ");
            query.Append(" ,SETTIN.REGULAR_AMOUNT_ZAKAT,SETTIN.TOPUP_AMOUNT_ZAKAT,SETTIN.ZAKAT_EXCEMPTION_ZAKAT,SETTIN.ATTACHMENT_ZAKAT_EXEMPT_ZAKAT");
            query.Append(" ,SETTIN.PROCESS_TAG_ZAKAT,SETTIN.PROCESS_TAG, SETTIN.LAPSE_CHARGES_RATE, AUTO_TAG ");
            query.Append(" , ");
            query.Append(DBSyntax.NVL).Append("(SETTIN.REGULAR_AMOUNT,0) REGULAR_AMOUNT, ");
            query.Append(DBSyntax.NVL).Append("(SETTIN.TOPUP_AMOUNT,0) TOPUP_AMOUNT");
            query.Append(",SETTSETUP.TYPE_CODE, SETTSETUP.TYPE_DESCRIPTION SETTLEMENT_TYPE_DESCRIPTION ");
            query.Append(" FROM IL_DOC_SETTLEMENT_HD_T SETTIN ");
            // The left join keeps settlements whose type code has no setup row; their description
            // comes back null.
            query.Append(" LEFT JOIN IL_SETTLEMENT_TYPE_SETUP_T SETTSETUP ON SETTIN.SETT_TYPE = SETTSETUP.TYPE_CODE ");
            query.Append(" where SETTIN.ORG_ID='").Append(model.OrgId).Append("' ");
            query.Append(" and SETTIN.BRANCH_ID='").Append(model.BranchId).Append("' ");
            if (model.IsVoucherDateSelected)
            {
                // trunc drops the time part, so the inclusive BETWEEN covers whole days. FromDate
                // and ToDate are DD_MM_YYYY strings; a null one binds as DBNull, and BETWEEN with
                // a null bound matches no rows.
                query.Append(" AND trunc(SETTIN.SETT_DATE)  ");
                query.Append(" between  TO_DATE(:FROM_DATE, '").Append(DateFormats.DD_MM_YYYY).Append("') ");
                query.Append(" and TO_DATE(:TO_DATE, '").Append(DateFormats.DD_MM_YYYY).Append("')  ");
                lookupParams.Add(new OracleParameter("FROM_DATE", (object)model.FromDate ?? DBNull.Value));
                lookupParams.Add(new OracleParameter("TO_DATE", (object)model.ToDate ?? DBNull.Value));
            }
            // When DocNo is set, the type filter is skipped. Otherwise model.SETT_NO is compared
            // with SETTSETUP.TYPE_CODE, so in this method it carries a settlement type code, not a
            // settlement number.
            if(!string.IsNullOrEmpty(model.DocNo))
            {
                // The document number is bound and wrapped in % on the database side, so 123
                // matches any PMD_REF_NO containing 123.
                query.Append(" and SETTIN.PMD_REF_NO like '%' || :DOC_NO || '%' ");
                lookupParams.Add(new OracleParameter("DOC_NO", model.DocNo));
            }
            else if(model.SETT_NO != 0)
            query.Append(" and SETTSETUP.TYPE_CODE='").Append(model.SETT_NO).Append("' ");
            query.Append("order by SETTIN.SETT_NO");
            DataTable returnTable = DB.ExecuteQuery(query.ToString(), lookupParams.ToArray());
            return returnTable;
        }

        /// <summary>
        /// The five surrender types. GetSettlement uses this list to decide whether PROCESS_TAG or
        /// POST_FLAG marks a settlement as complete.
        /// </summary>
        public int[] GetSurrenderSettlementTypes()
        {
            return new int[] {ProjectGlobalValues.SETTLEMENT_TYPE_ADHOC_PARTIAL_SURRENDER
                                ,ProjectGlobalValues.SETTLEMENT_TYPE_REGULAR_PARTIAL_SURRENDER
                                ,ProjectGlobalValues.SETTLEMENT_TYPE_REGULAR_FULL_SURRENDER
                                ,ProjectGlobalValues.SETTLEMENT_TYPE_ADHOC_FULL_SURRENDER
                                ,ProjectGlobalValues.SETTLEMENT_TYPE_ADHOC_SURRENDER_TO_PMD_SUSPENSE};
        }

        /// <summary>
        /// Lists payable-category settlements that are complete and not fully adjusted, newest
        /// settlement number first.
        /// </summary>
        public DataTable GetSettlement(CommonParamsDataModel model)
        {
            StringBuilder query = new StringBuilder(" SELECT ");
            query.Append(" PMD_REF_NO");
            query.Append(" ,'Sett. No. '||SETT_NO || ' - ' || PMD_REF_NO SETT_NO_DESC");
            query.Append(" , SETT_TYPE, SETT_NO, PMD_REF_NO, PMD_REF_NO_KEY,REGULAR_AMOUNT,TOPUP_AMOUNT  ");
            query.Append(" from IL_DOC_SETTLEMENT_HD_T ");
            query.Append(" where ORG_ID='").Append(model.OrgId).Append("' ");
            query.Append(" and BRANCH_ID='").Append(model.BranchId).Append("' ");
            query.Append(" and SETTLEMENT_CATEGORY_CODE = '").Append(ProjectGlobalValues.SETTLEMENT_CATEGORY_PAYABLE).Append("' ");
            // Surrender types count as complete once PROCESS_TAG is Y, and every other type once
            // POST_FLAG is Y, so each row is judged by the flag its own path sets.
            query.Append(" and (( SETT_TYPE in (").Append(String.Join(",", GetSurrenderSettlementTypes())).Append(") ");
            query.Append(" and "+DBSyntax.NVL+"(PROCESS_TAG,'N') = 'Y') or (SETT_TYPE not in (").Append(String.Join(",", GetSurrenderSettlementTypes())).Append(") AND NVL (POST_FLAG, 'N') = 'Y')) ");
            // Drops settlements whose net amount minus the adjusted amount is zero, treating nulls
            // as 0. Net 9150 with 9150 adjusted is hidden, while 9150 with 5000 adjusted stays.
            query.Append(" and "+DBSyntax.NVL+"(NET_SETTLEMENT_AMOUNT,0)-"+DBSyntax.NVL+"(ADJUSTED_AMOUNT,0) <> 0 ");
            query.Append("order by SETT_NO desc ");
            return DB.ExecuteQuery(query.ToString());
        }


        /// <summary>
        /// Marks the settlement cancelled with the user and time; the row itself stays. GetDocObj's
        /// duplicate-surrender checks then skip it through their CANCEL_FLAG filter.
        /// </summary>
        private void UpdateCancelFlag(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record, OracleCommand command)
        {
            List<OracleParameter> updateParams = new List<OracleParameter>();
            updateParams.Add(new OracleParameter("CANCEL_FLAG", "Y"));
            updateParams.Add(new OracleParameter("CANCEL_BY", UserGlobals.GetUserName()));
            updateParams.Add(new OracleParameter("CANCEL_DATE", DateTime.Now));
            DB.UpdateRecord("IL_DOC_SETTLEMENT_HD_T", updateParams.ToArray(), record.GetWhereParams, command);
        }

        /// <summary>
        /// Refuses cancellation when any IL_MONEY_TRANSFER_DETAIL_T row matches the settlement's
        /// where-parameters, so a settlement used in a money transfer cannot be cancelled.
        /// </summary>
        private void CheckForMoneyTransfer(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record, OracleCommand command)
        {
            StringBuilder query = new StringBuilder("select 'y' from IL_MONEY_TRANSFER_DETAIL_T ");
            query.Append(DB.GetWhereFromParam(record.GetWhereParams));
            DataTable recordsFound = DB.ExecuteQuery(query.ToString(), record.GetWhereParams, command);
            if (recordsFound.Rows.Count > 0)
                throw new CustomException("Unable to Cancel, Settlement Used in Money Transfer");
        }

        /// <summary>
        /// Order matters. The money transfer check throws before anything is written, then posted
        /// suspense deductions are added back, then the cancel flag is set. Advices and vouchers
        /// created on clearing are not touched here.
        /// </summary>
        public void CancelSettlement(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record, OracleCommand command)
        {
            CheckForMoneyTransfer(record, command);
            RevertSuspenseAmount(record, command);
            UpdateCancelFlag(record, command);
        }

        /// <summary>
        /// Runs the cancellation in one transaction, so the suspense restore and the flag are
        /// written together.
        /// </summary>
        public void CancelSettlement(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record)
        {
            TransactionHandler tansHand = new TransactionHandler();
            TransactionHandler.TransactionBody tans = delegate (OracleCommand command)
            {
                CancelSettlement(record, command);
            };
            tansHand.ExecuteTransaction(tans);
        }

        /// <summary>
        /// Inserts a new settlement row. The three keys must be nonzero because SETT_NO is not
        /// generated here. ValidateSettlement(record) resolves to the bool overload with FromSave
        /// false, so the full rule set runs against the record as passed. That record must already
        /// carry doc, proposal, unit values and ProductInfo.
        /// </summary>
        public void CreateSettlement(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record, OracleCommand command)
        {
            if (record.ORG_ID == 0) throw new Exception("ORG_ID not found");
            if (record.BRANCH_ID == 0) throw new Exception("BRANCH_ID not found");
            if (record.SETT_NO == 0) throw new Exception("SETT_NO not found");
            ValidateSettlement(record);
            List<OracleParameter> insertParams = new List<OracleParameter>();
            insertParams.Add(new OracleParameter("ORG_ID", record.ORG_ID));
            insertParams.Add(new OracleParameter("BRANCH_ID", record.BRANCH_ID));
            insertParams.Add(new OracleParameter("SETT_NO", record.SETT_NO));
            // Dates arrive as dd/MM/yyyy strings and are converted before binding.
            insertParams.Add(new OracleParameter("SETT_DATE", record.SETT_DATE.ToDateTime("dd/MM/yyyy")));
            insertParams.Add(new OracleParameter("REQUEST_DATE", record.REQUEST_DATE.ToDateTime("dd/MM/yyyy")));
            insertParams.Add(new OracleParameter("PMD_REF_NO", record.PMD_REF_NO));
            insertParams.Add(new OracleParameter("PMD_REF_NO_KEY", record.PMD_REF_NO_KEY));
            insertParams.Add(new OracleParameter("SETT_TYPE", record.SETT_TYPE));
            insertParams.Add(new OracleParameter("SETT_PAYABLE_TO", record.SETT_PAYABLE_TO));
            insertParams.Add(new OracleParameter("PAYER_CODE", record.PAYER_CODE));
            insertParams.Add(new OracleParameter("AMOUNT_TYPE", record.AMOUNT_TYPE)); //1-percentage,2-fixed
            insertParams.Add(new OracleParameter("SETT_AMOUNT", record.SETT_AMOUNT));
            insertParams.Add(new OracleParameter("NET_SETTLEMENT_AMOUNT", record.NET_SETTLEMENT_AMOUNT));
            insertParams.Add(new OracleParameter("SETTLEMENT_CATEGORY_CODE", record.SETTLEMENT_CATEGORY_CODE));
            insertParams.Add(new OracleParameter("PAYMENT_TYPE", record.PAYMENT_TYPE));
            insertParams.Add(new OracleParameter("SETT_REMARKS", record.SETT_REMARKS));
            insertParams.Add(new OracleParameter("AUTO_TAG", record.AUTO_TAG));
            insertParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
            insertParams.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
            // From here on, zero or empty means not set. An explicit zero cannot be told apart
            // from an omitted value, and the column is simply left out of the insert.
            if (!string.IsNullOrEmpty(record.ZAKAT_EXCEMPTION)) insertParams.Add(new OracleParameter("ZAKAT_EXCEMPTION", record.ZAKAT_EXCEMPTION));
            if (!string.IsNullOrEmpty(record.PROCESS_TAG_ZAKAT)) insertParams.Add(new OracleParameter("PROCESS_TAG_ZAKAT", record.PROCESS_TAG_ZAKAT));
            if (record.PERCENTAGE != 0) insertParams.Add(new OracleParameter("PERCENTAGE", record.PERCENTAGE));
            if (record.SETT_AMOUNT_REGULAR != 0) insertParams.Add(new OracleParameter("SETT_AMOUNT_REGULAR", record.SETT_AMOUNT_REGULAR));
            if (record.SETT_AMOUNT_ADHOC != 0) insertParams.Add(new OracleParameter("SETT_AMOUNT_ADHOC", record.SETT_AMOUNT_ADHOC));
            if (record.SURRENDER_PROCESSING_FEE != 0) insertParams.Add(new OracleParameter("SURRENDER_PROCESSING_FEE", record.SURRENDER_PROCESSING_FEE));
            if (record.ZAKAT_CHARGES != 0) insertParams.Add(new OracleParameter("ZAKAT_CHARGES", record.ZAKAT_CHARGES));
            if (record.SURRENDER_CHARGES_RATE != 0) insertParams.Add(new OracleParameter("SURRENDER_CHARGES_RATE", record.SURRENDER_CHARGES_RATE));
            if (record.SURRENDER_CHARGES != 0) insertParams.Add(new OracleParameter("SURRENDER_CHARGES", record.SURRENDER_CHARGES));
            if (record.LAPSE_CHARGES_RATE != 0) insertParams.Add(new OracleParameter("LAPSE_CHARGES_RATE", record.LAPSE_CHARGES_RATE));
            if (record.LAPSE_CHARGES != 0) insertParams.Add(new OracleParameter("LAPSE_CHARGES", record.LAPSE_CHARGES));
            if (record.REGULAR_AMOUNT != 0) insertParams.Add(new OracleParameter("REGULAR_AMOUNT", record.REGULAR_AMOUNT));
            if (record.TOPUP_AMOUNT != 0) insertParams.Add(new OracleParameter("TOPUP_AMOUNT", record.TOPUP_AMOUNT));
            if (!string.IsNullOrEmpty(record.SETT_REASON)) insertParams.Add(new OracleParameter("SETT_REASON", record.SETT_REASON));
            DB.InsertRecord("IL_DOC_SETTLEMENT_HD_T", insertParams.ToArray(), command);
        }


        /// <summary>
        /// Posts a settlement in the caller's transaction while holding balanceLock. It reloads,
        /// refuses an already posted row, validates fully and lowers document suspense. Then, by
        /// category, it creates a ledger advice and voucher (payable suspense types), runs the
        /// lapse matrix and changes document status (payable full surrender with lapse), or adds
        /// the regular and topup split back to suspense with a money transfer voucher (other
        /// categories, suspense types). Finally POST_FLAG and posting audit are written.
        /// </summary>
        public void ClearSettlement(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record, OracleCommand command)
        {
            lock (balanceLock)
            {
                record = GetDocObj(record, command);
                // Reads POST_FLAG from the database, so a settlement whose earlier clearing has
                // been committed is refused here.
                CheckForAlreadyPosted(record, command);
                PostingDataModel commonParams = new PostingDataModel();
                commonParams.ORG_ID = record.ORG_ID;
                commonParams.BRANCH_ID = record.BRANCH_ID;
                commonParams.MODULE_CODE = ProjectGlobalValues.MODULE_SETTLEMENT;
                // The command overload reloads again and runs every rule, including the suspense
                // limits, before any balance is changed.
                ValidateSettlement(record, command);
                // The returned document replaces record.doc. For non-suspense types
                // UpdateSuspenseAmount changes nothing but still returns the loaded document.
                DocumentHeaderModelILAS doc = UpdateSuspenseAmount(record, command);
                record.doc = doc;


                string SETT_NO = record.SETT_NO.ToString() ?? "";

                // The description and the ST-IL- plus SETT_NO reference use the same formats as
                // CreateAdvice and CreateMoneyTransferVoucher. commonParams carries them into
                // CallMatrix in the lapse branch.
                string ADVICE_DESCRIPTION = "ULIP Settlement No. " + SETT_NO + " for document no. " + doc.MasterRefNo;
                commonParams.REF_NO = ADVICE_DESCRIPTION;
                commonParams.REF_NO_KEY = "ST-IL-" + record.SETT_NO.ToString();
                commonParams.APPLICATION_ID = Convert.ToInt32(doc.ApplicationId);
                commonParams.TAKAFUL_TYPE = doc.InsuType;
                commonParams.APPLICATION_ID = Convert.ToInt32(doc.ApplicationId);
                commonParams.TAKAFUL_TYPE = doc.InsuType;

                // Cost center and dimensions are placed on PostingServiceILAS members before the
                // matrix call further down.
                PostingServiceILAS.CostCenterCode = doc.CostCenterCode;
                PostingServiceILAS.Dimensions = doc.Dimensions;
                string ADVICE_KEY = "";

                // The payable category branches to advice creation or the lapse matrix; every
                // other category goes to the suspense and money transfer branch.
                if (record.SETT_CATEGORY == FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.SETTLEMENT_CATEGORY_PAYABLE)
                {
                    if (record.IsSettTypeSuspense)
                    {
                        CreateAdvice(record, doc, command);
                    }
                    else if (record.SETT_TYPE == ProjectGlobalValues.SETTLEMENT_TYPE_FULL_SURRENDER_WITH_LAPSE)
                    {
                        // ADVICE_KEY is built as BRANCH_ID-ADVICE_TYPE-FISCAL_YEAR-ADVICE_NO with
                        // the year trimmed, the shape GetPaymentInfo matches. It is saved further
                        // down only for this type.
                        AdviceHeaderModel advRecord = DocHeaderUtilityILAS.CallMatrix(commonParams, null, "ULIP_FULL_SURRENDER_WITH_LAPSE", command, false, null, record);
                        ADVICE_KEY = advRecord.BRANCH_ID.ToString() + "-" + advRecord.ADVICE_TYPE + "-" + advRecord.FISCAL_YEAR.Trim() + "-" + advRecord.ADVICE_NO;
                        // The document status moves to surrender with lapse, effective SETT_DATE,
                        // and the status returned is kept on doc.
                        ChangeDocStatusDataModel cmp = new ChangeDocStatusDataModel();
                        cmp.doc = doc;
                        cmp.Remarks = "Status Changed from Settlement No. " + record.SETT_NO.ToString();
                        cmp.StatusId = ProjectGlobalValues.DOC_STATUS_SURRENDER_WITH_LAPSE;
                        cmp.StatusDate = record.SETT_DATE;
                        cmp.FromApprove = false;
                        doc.DocStatus = DocHeaderUtilityILAS.ChangeDocStatus(cmp, command);
                    }
                }
                else
                {
                    // Same statement as UpdateRegularAndAdhocSuspenseAmount, keyed on commonParams
                    // and doc. The amount just deducted by UpdateSuspenseAmount comes back through
                    // the REGULAR_AMOUNT and TOPUP_AMOUNT split.
                    if (record.IsSettTypeSuspense)
                    {
                        StringBuilder query = new StringBuilder("");

                        query = new StringBuilder("update il_doc_header_t set ");
                        query.Append("ADVANCE_AMOUNT=" + DBSyntax.NVL + "(ADVANCE_AMOUNT,0)+" + record.REGULAR_AMOUNT);
                        query.Append(",TOPUP_AMOUNT=" + DBSyntax.NVL + "(TOPUP_AMOUNT,0)+" + record.TOPUP_AMOUNT);
                        query.Append(" where ORG_ID=" + commonParams.ORG_ID + "  ");
                        query.Append("and BRANCH_ID=" + commonParams.BRANCH_ID + "  ");
                        query.Append("and DOCUMENT_TYPE='" + doc.DocType + "'  ");
                        query.Append("AND MASTER_REF_NO='" + doc.MasterRefNo + "'  ");
                        if (doc.IsPolicy)
                            query.Append(" AND ISSUE_COUNT=1 and ENDORSEMENT_NO = 0 ");
                        DB.ExecuteDML(query.ToString(), command);

                        // The voucher records this movement in the ledger and stores its own key
                        // in ADVICE_KEY.
                        CreateMoneyTransferVoucher(record, doc, command);
                    }
                }

                // If no posting date is shared yet, the frozen-period date for SETT_DATE is used.
                // PROCESS_DATE below parses that date as dd/MM/yyyy.
                if (string.IsNullOrEmpty(PostingServiceILAS.PostingDateExternal)) PostingServiceILAS.PostingDateExternal = DocHeaderUtilityILAS.GetFreezedPeriodDate(commonParams.ORG_ID, commonParams.BRANCH_ID, commonParams.APPLICATION_ID, record.SETT_DATE, command);
                List<OracleParameter> updateParams = new List<OracleParameter>();
                updateParams.Add(new OracleParameter("POST_FLAG", "Y"));
                updateParams.Add(new OracleParameter("POSTED_BY", UserGlobals.GetUserName()));
                updateParams.Add(new OracleParameter("POSTED_DATE", DateTime.Now));

                // ADVICE_KEY is written here only for the lapse type, because CreateAdvice and the
                // money transfer voucher already store their own key.
                if (record.IsFullSurrenderWithLapse)
                {
                    updateParams.Add(new OracleParameter("ADVICE_KEY", ADVICE_KEY));
                    updateParams.Add(new OracleParameter("PROCESS_TAG", "Y"));
                    updateParams.Add(new OracleParameter("PROCESS_DATE", PostingServiceILAS.PostingDateExternal.ToDateTime("dd/MM/yyyy").Value));
                }
                else if (record.IsSettTypeSuspense)
                {
                    updateParams.Add(new OracleParameter("PROCESS_TAG", "Y"));
                    updateParams.Add(new OracleParameter("PROCESS_DATE", PostingServiceILAS.PostingDateExternal.ToDateTime("dd/MM/yyyy").Value));
                }
                // Other settlement types get only POST_FLAG and the posting audit here. For them
                // PROCESS_TAG may be set through ProcessSettlement and
                // UpdateProcessTagOnSettlement.
                DB.UpdateRecord("IL_DOC_SETTLEMENT_HD_T", updateParams.ToArray(), record.GetWhereParams, command);
            }
        }

        /// <summary>
        /// Reloads so the answer reflects the stored POST_FLAG, not the caller's copy, and throws
        /// when the settlement is posted.
        /// </summary>
        public void CheckForAlreadyPosted(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record, OracleCommand command)
        {
            record = GetDocObj(record, command);
            if (record.IsPosted)
                throw new CustomException("Settlement is Already Posted");
        }

        /// <summary>
        /// Runs the clear in its own transaction, so the suspense changes, ledger entries and flags
        /// commit together.
        /// </summary>
        public void ClearSettlement(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record)
        {
            TransactionHandler tansHand = new TransactionHandler();
            TransactionHandler.TransactionBody tans = delegate (OracleCommand command)
            {
                ClearSettlement(record, command);
            };
            tansHand.ExecuteTransaction(tans);
        }

        /// <summary>
        /// Returns the settlement types that the logged-in user is mapped to in
        /// IL_SETTLEMENT_USER_MAPPING_T for the organisation; types with no mapping for the user do
        /// not appear.
        /// </summary>
        public DataTable GetSettlementType(CommonParamsDataModel model)
        {
            OracleParameter[] savedParameter = {new OracleParameter("ORG_ID", model.OrgId)
                                            ,new OracleParameter("USERID",model.LoggedUserId)};
            StringBuilder queryRecord = new StringBuilder();
            queryRecord.Append("select * from IL_SETTLEMENT_TYPE_SETUP_T a "+
                " inner join IL_SETTLEMENT_USER_MAPPING_T b on (a.org_id=b.org_id and a.type_code=b.type_code)");
            queryRecord.Append("where a.org_id = :ORG_ID and b.USERID=:USERID ");
            return DB.ExecuteQuery(queryRecord.ToString(), savedParameter);
        }

        /// <summary>
        /// Returns only LOCK_FLAG for the key, as a table; an empty table means no settlement row
        /// exists with that key.
        /// </summary>
        public DataTable CheckLockFlag(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel model)
        {
            OracleParameter[] savedParameter = {new OracleParameter("ORG_ID", model.ORG_ID),
                                                 new OracleParameter("BRANCH_ID",model.BRANCH_ID),
                                                 new OracleParameter("SETT_NO",model.SETT_NO),
                                            };
            StringBuilder queryRecord = new StringBuilder();
            queryRecord.Append("select LOCK_FLAG");
            queryRecord.Append(" FROM IL_DOC_SETTLEMENT_HD_T ");
            queryRecord.Append(" where Org_id=:ORG_ID  and BRANCH_ID=:BRANCH_ID and SETT_NO=:SETT_NO");
            return DB.ExecuteQuery(queryRecord.ToString(), savedParameter);
        }

        /// <summary>
        /// Finds payment instruments for the advice stored in ADVICE_KEY. It follows the approved
        /// advice header to its sub-ledger lines, then to sub-ledger detail rows whose
        /// DOCUMENT_REFERENCE is ORG_ID~BRANCH_ID~ADVICE_TYPE~FISCAL_YEAR~ADVICE_NO~SL_SR_NO, then
        /// to voucher lines carrying an instrument type or number.
        /// </summary>
        public DataTable GetPaymentInfo(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel model)
        {
            OracleParameter[] paymentParams = { new OracleParameter("ADVICE_KEY", (object)model.ADVICE_KEY ?? DBNull.Value) };
            StringBuilder query = new StringBuilder();
            query.Append("SELECT distinct AH.ADVICE_TYPE,");
            query.Append(" AH.FISCAL_YEAR advice_year,");
            query.Append(" AH.ADVICE_NO, ");
            query.Append(" vd.voucher_type,vd.fiscal_year voucher_year,");
            query.Append(" vd.voucher_no, vd.instrument_type,");
            query.Append(" vd.instrument_date,VD.INSTRUMENT_NUMBER");
            query.Append(" FROM gl_advice_header_t AH INNER JOIN gl_advice_sub_ledger_t ASL");
            query.Append(" ON ASL.org_id = ah.org_id");
            query.Append(" AND ASL.BRANCH_ID = AH.BRANCH_ID");
            query.Append(" AND ASL.ADVICE_TYPE = AH.ADVICE_TYPE");
            query.Append(" AND ASL.FISCAL_YEAR = AH.FISCAL_YEAR");
            query.Append(" AND ASL.ADVICE_NO = AH.ADVICE_NO");
            query.Append(" LEFT JOIN GL_SUB_LEDGER_DETAIL_T SL ON SL.DOCUMENT_REFERENCE = ");
            query.Append(" ASL.ORG_ID || '~' || ASL.BRANCH_ID || '~' || ASL.ADVICE_TYPE ");
            query.Append(" || '~' || ASL.FISCAL_YEAR || '~' || ASL.ADVICE_NO || '~' || ASL.SL_SR_NO ");
            query.Append(" LEFT OUTER JOIN GL_VOUCHER_DETAIL_T VD ON VD.ORG_ID = SL.ORG_ID ");
            query.Append(" AND VD.BRANCH_ID = SL.BRANCH_ID ");
            query.Append(" AND VD.FISCAL_YEAR = SL.FISCAL_YEAR ");
            query.Append(" AND VD.VOUCHER_TYPE = SL.VOUCHER_TYPE ");
            query.Append(" AND VD.VOUCHER_NO = SL.VOUCHER_NO ");
            query.Append(" AND (VD.INSTRUMENT_NUMBER IS NOT NULL OR VD.INSTRUMENT_TYPE IS NOT NULL) ");
            query.Append(" LEFT OUTER JOIN GL_VOUCHER_HEADER_T VH ON VD.ORG_ID = VH.ORG_ID ");
            query.Append(" AND VD.BRANCH_ID = VH.BRANCH_ID ");
            query.Append(" AND VD.FISCAL_YEAR = VH.FISCAL_YEAR ");
            query.Append(" AND VD.VOUCHER_TYPE = VH.VOUCHER_TYPE ");
            query.Append(" AND VD.VOUCHER_NO = VH.VOUCHER_NO ");
            // The voucher header joins only when its status is A. The last filter keeps rows with
            // no voucher line, rows whose line found no approved header, and rows whose header has
            // no REVERSED_TAG. An advice with no payment still returns a row with null voucher
            // fields.
            query.Append(" AND VH.VOUCHER_STATUS = 'A' ");
            query.Append(" where AH.ORG_ID=").Append(model.ORG_ID).Append(" ");
            // The key is compared with the header columns joined by '-', matching the key
            // CreateAdvice stores. A null ADVICE_KEY binds as DBNull and returns nothing.
            query.Append(" AND AH.BRANCH_ID || '-' || AH.ADVICE_TYPE || '-' || AH.FISCAL_YEAR || '-' || AH.ADVICE_NO = :ADVICE_KEY ");
            query.Append(" AND "+DBSyntax.NVL+"(AH.ADVICE_STATUS,'N') = 'A' ");
            query.Append(" AND (VH.REVERSED_TAG IS NULL OR vd.org_id IS NULL) ");
            return DB.ExecuteQuery(query.ToString(), paymentParams);
        }

        /// <summary>
        /// Copies the settlement row into IL_DOC_ZAKAT_REFUND_PROCESS_HD_T under a new PROCESS_ID,
        /// then stores that id in ZAKAT_REFUND_ID so the settlement points to its copy.
        /// </summary>
        public void GetZakatRefund(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record, OracleCommand command)
        {

            StringBuilder query = new StringBuilder();
            // The new id is the highest PROCESS_ID matched by record.GetWhereCond plus one, or 1
            // when none exist; with 7 as the highest the copy gets 8.
            string sqlquery = "select  "+DBSyntax.NVL+"(max(PROCESS_ID),0)+1 from IL_DOC_ZAKAT_REFUND_PROCESS_HD_T " + record.GetWhereCond;
            int newProcessId = Convert.ToInt32(DB.ExecuteQuery(sqlquery.ToString(), command).Rows[0][0].ToString());
            query.Append("INSERT INTO IL_DOC_ZAKAT_REFUND_PROCESS_HD_T (ORG_ID,BRANCH_ID,PROCESS_ID,SETT_DATE,SETT_TYPE,SETT_AMOUNT,SETT_REMARKS,SETT_PAYABLE_TO,PMD_REF_NO,PAYER_CODE,CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE,LOCK_FLAG,POST_FLAG,POSTED_DATE,POSTED_BY,CANCEL_FLAG,CANCEL_DATE,");
            query.Append("CANCEL_BY,REQUEST_DATE,SETT_REASON,PERCENTAGE,AMOUNT_TYPE,PMD_REF_NO_KEY,SURRENDER_PROCESSING_FEE,BANK_NAME,BANK_BRANCH,BANK_ACCOUNT,ZAKAT_EXCEMPTION,SETTLEMENT_CATEGORY_CODE,ATTACHMENT_ZAKAT_EXCEMPTION,SETTLEMENT_ATTACHMENT,PAYMENT_TYPE,ZAKAT_CHARGES,NET_SETTLEMENT_AMOUNT,SURRENDER_CHARGES,SETTLED_AMOUNT,");
            query.Append("ADVICE_REF,ADJUSTED_AMOUNT,PROCESS_TAG,PROCESS_DATE,SETT_NO)");
            // INSERT ... SELECT pairs columns by position, so the target and source lists must
            // stay in the same order when columns are added.
            query.Append("SELECT ORG_ID,BRANCH_ID," + newProcessId.ToString() + ",SETT_DATE,SETT_TYPE,SETT_AMOUNT,SETT_REMARKS,SETT_PAYABLE_TO,PMD_REF_NO,PAYER_CODE,CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE,LOCK_FLAG,POST_FLAG,POSTED_DATE,POSTED_BY,CANCEL_FLAG,CANCEL_DATE,");
            query.Append("CANCEL_BY,REQUEST_DATE,SETT_REASON,PERCENTAGE,AMOUNT_TYPE,PMD_REF_NO_KEY,SURRENDER_PROCESSING_FEE,BANK_NAME,BANK_BRANCH,BANK_ACCOUNT,ZAKAT_EXCEMPTION,SETTLEMENT_CATEGORY_CODE,ATTACHMENT_ZAKAT_EXCEMPTION,SETTLEMENT_ATTACHMENT,PAYMENT_TYPE,ZAKAT_CHARGES,NET_SETTLEMENT_AMOUNT,SURRENDER_CHARGES,SETTLED_AMOUNT,");
            query.Append("ADVICE_REF,ADJUSTED_AMOUNT,PROCESS_TAG,PROCESS_DATE,SETT_NO FROM IL_DOC_SETTLEMENT_HD_T ");
            query.Append(DB.GetWhereFromParam(record.GetWhereParams));
            DB.ExecuteDML(query.ToString(), record.GetWhereParams, command);
            query = new StringBuilder("Update IL_DOC_SETTLEMENT_HD_T SET ZAKAT_REFUND_ID = " + newProcessId.ToString() + " ");
            query.Append(DB.GetWhereFromParam(record.GetWhereParams));
            DB.ExecuteDML(query.ToString(), record.GetWhereParams, command);
        }

        public void GetZakatRefund(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record)
        {
            TransactionHandler tansHand = new TransactionHandler();
            TransactionHandler.TransactionBody tans = delegate (OracleCommand command)
            {
                GetZakatRefund(record, command);
            };
            tansHand.ExecuteTransaction(tans);
        }

        /// <summary>
        /// Reloads and runs the full rule set, including the zakat date and split checks when
        /// PROCESS_TAG_ZAKAT is Y, before setting LOCK_FLAG_ZAKAT.
        /// </summary>
        public void LockZakatRefund(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record, OracleCommand command)
        {
            record = GetDocObj(record, command);
            ValidateSettlement(record);
            List<OracleParameter> updateParams = new List<OracleParameter>();
            updateParams.Add(new OracleParameter("LOCK_FLAG_ZAKAT", "Y"));
            updateParams.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
            updateParams.Add(new OracleParameter("LAST_UPDATE_DATE", DateTime.Now));
            DB.UpdateRecord("IL_DOC_SETTLEMENT_HD_T", updateParams.ToArray(), record.GetWhereParams, command);
        }

        /// <summary>
        /// Writes the zakat refund fields in one dynamic UPDATE, then reloads and runs full
        /// validation. Validation runs after the write, so the values checked are the ones just
        /// stored.
        /// </summary>
        public void SaveZakatRefund(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record, OracleCommand command)
        {
            if (string.IsNullOrEmpty(record.SETT_DATE_ZAKAT))
                throw new CustomException("Please Enter Zakat Refund Date");
            if (string.IsNullOrEmpty(record.REQUEST_DATE_ZAKAT))
                throw new CustomException("Please Enter Zakat Refund Request Date");

            List<OracleParameter> updateParams = new List<OracleParameter>();
            StringBuilder query = new StringBuilder("Update IL_DOC_SETTLEMENT_HD_T SET ");
            // Both dates are required above and converted with .Value, so a value that does not
            // convert as dd/MM/yyyy throws here, before any SQL runs.
            OracleParameter[] moduleExistPara ={new OracleParameter("PROCESS_TAG_ZAKAT", record.PROCESS_TAG_ZAKAT),
                                                new OracleParameter("SETT_PAYABLE_TO_ZAKAT", record.SETT_PAYABLE_TO_ZAKAT),
                                                new OracleParameter("PAYER_CODE_ZAKAT", record.PAYER_CODE_ZAKAT),
                                                new OracleParameter("SETT_CATEGORY_CODE_ZAKAT",record.SETT_CATEGORY_CODE_ZAKAT),
                                                new OracleParameter("PAYMENT_TYPE_ZAKAT", record.PAYMENT_TYPE_ZAKAT),
                                                new OracleParameter("BANK_NAME_ZAKAT", record.BANK_NAME_ZAKAT),
                                                new OracleParameter("BANK_BRANCH_ZAKAT", record.BANK_BRANCH_ZAKAT),
                                                new OracleParameter("BANK_ACCOUNT_ZAKAT", record.BANK_ACCOUNT_ZAKAT),
                                                new OracleParameter("REGULAR_AMOUNT_ZAKAT", record.REGULAR_AMOUNT_ZAKAT),
                                                new OracleParameter("TOPUP_AMOUNT_ZAKAT", record.TOPUP_AMOUNT_ZAKAT),
                                                new OracleParameter("ZAKAT_EXCEMPTION_ZAKAT", record.ZAKAT_EXCEMPTION_ZAKAT),
                                                new OracleParameter("ATTACHMENT_ZAKAT_EXEMPT_ZAKAT", record.ATTACHMENT_ZAKAT_EXEMPT_ZAKAT),
                                                new OracleParameter("SETT_DATE_ZAKAT",record.SETT_DATE_ZAKAT.ToDateTime("dd/MM/yyyy").Value),
                                                new OracleParameter("REQUEST_DATE_ZAKAT",record.REQUEST_DATE_ZAKAT.ToDateTime("dd/MM/yyyy").Value)
                                                };
            OracleParameter[] recordPara ={new OracleParameter("ORG_ID", record.ORG_ID),
                                           new OracleParameter("BRANCH_ID", record.BRANCH_ID),
                                           new OracleParameter("SETT_NO", record.SETT_NO)};
            // Each parameter adds NAME=:NAME, so the column name and the bind name are the same.
            // With two parameters the text reads SET A=:A,B=:B, and the trailing comma is cut
            // below.
            foreach (OracleParameter para in moduleExistPara)
            {
                updateParams.Add(para);
                query.Append(para.ParameterName).Append("=:").Append(para.ParameterName).Append(",");
            }
            foreach (OracleParameter para in recordPara)
            {
                updateParams.Add(para);
            }
            // Drops the last character, the comma after the final assignment, before the where
            // clause is appended.
            query = new StringBuilder(query.ToString().Substring(0, query.Length - 1));
            // The key parameters follow the SET parameters in updateParams, so one bind list
            // covers both the SET list and the where clause.
            query.Append(DB.GetWhereFromParam(recordPara));
            DB.ExecuteDML(query.ToString(), updateParams.ToArray(), command);
            record = GetDocObj(record, command);
            ValidateSettlement(record);
        }

        public void LockZakatRefund(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record)
        {
            TransactionHandler tansHand = new TransactionHandler();
            TransactionHandler.TransactionBody tans = delegate (OracleCommand command)
            {
                LockZakatRefund(record, command);
            };
            tansHand.ExecuteTransaction(tans);
        }

        public void SaveZakatRefund(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record)
        {
            TransactionHandler tansHand = new TransactionHandler();
            TransactionHandler.TransactionBody tans = delegate (OracleCommand command)
            {
                SaveZakatRefund(record, command);
            };
            tansHand.ExecuteTransaction(tans);
        }

        /// <summary>
        /// Posts a zakat refund in the caller's transaction. A payable zakat category creates a
        /// ledger advice and voucher for ZAKAT_CHARGES. Any other category adds
        /// REGULAR_AMOUNT_ZAKAT and TOPUP_AMOUNT_ZAKAT to the document's ADVANCE_AMOUNT and
        /// TOPUP_AMOUNT and records a money transfer voucher. The zakat post flags and audit
        /// columns are written in both cases.
        /// </summary>
        public void PostZakatRefund(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record, OracleCommand command)
        {
            record = GetDocObj(record, command);
            if (record.SETT_CATEGORY_CODE_ZAKAT == FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.SETTLEMENT_CATEGORY_PAYABLE)
            {
                CreateAdviceForZakatRefund(record, record.doc, command);
            }
            else
            {
                StringBuilder query = new StringBuilder("");
                query = new StringBuilder("update il_doc_header_t set ");
                query.Append("ADVANCE_AMOUNT=" + DBSyntax.NVL + "(ADVANCE_AMOUNT,0)+" + record.REGULAR_AMOUNT_ZAKAT);
                query.Append(",TOPUP_AMOUNT=" + DBSyntax.NVL + "(TOPUP_AMOUNT,0)+" + record.TOPUP_AMOUNT_ZAKAT);
                query.Append(" where ORG_ID=" + record.ORG_ID + "  ");
                query.Append("and BRANCH_ID=" + record.BRANCH_ID + "  ");
                query.Append("and DOCUMENT_TYPE='" + record.doc.DocType + "'  ");
                query.Append("AND MASTER_REF_NO='" + record.doc.MasterRefNo + "'  ");
                // For a policy only the first-issue, unendorsed row is credited, as in
                // UpdateRegularAndAdhocSuspenseAmount.
                if (record.doc.IsPolicy)
                    query.Append(" AND ISSUE_COUNT=1 and ENDORSEMENT_NO = 0 ");
                DB.ExecuteDML(query.ToString(), command);
                CreateMoneyTransferVoucherForZakatRefund(record, record.doc, command);
            }
            List<OracleParameter> updateParams = new List<OracleParameter>();
            updateParams.Add(new OracleParameter("POST_FLAG_ZAKAT", "Y"));
            updateParams.Add(new OracleParameter("ZAKAT_REFUND_TAG", "Y"));
            updateParams.Add(new OracleParameter("POST_ZAKAT_REFUND_BY", UserGlobals.GetUserName()));
            updateParams.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
            updateParams.Add(new OracleParameter("LAST_UPDATE_DATE", DateTime.Now));
            updateParams.Add(new OracleParameter("POST_ZAKAT_REFUND_DATE", DateTime.Now));
            DB.UpdateRecord("IL_DOC_SETTLEMENT_HD_T", updateParams.ToArray(), record.GetWhereParams, command);
        }

        public void PostZakatRefund(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record)
        {
            TransactionHandler tansHand = new TransactionHandler();
            TransactionHandler.TransactionBody tans = delegate (OracleCommand command)
            {
                PostZakatRefund(record, command);
            };
            tansHand.ExecuteTransaction(tans);
        }

        /// <summary>
        /// Builds an approved ledger advice for a payable suspense settlement. It writes a header
        /// for SETT_AMOUNT, one detail line debiting the suspense account chosen by SETT_TYPE, and
        /// one sub-ledger line crediting the suspense refund account under the document's
        /// MasterRefNo. It then stores the advice key on the settlement and has AdviceHeaderUtility
        /// create the voucher. Debit and credit both equal SETT_AMOUNT.
        /// </summary>
        public void CreateAdvice(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel settRecord, DocumentHeaderModelILAS docHeader, OracleCommand transaction)
        {
            int ORG_ID = settRecord.ORG_ID;
            int BRANCH_ID = settRecord.BRANCH_ID;
            string ADVICE_TYPE = CacheManager.GetReserveWord("ADV_TYPE_SETT_PAYABLE");
            string SUBLEDGER_TYPE = CacheManager.GetReserveWord("SL_TYPE_POLICY");
            string EXCHANGE_RATE = "1";
            // The advice is dated at the frozen-period date for SETT_DATE, and the period for that
            // date goes through CheckForPeriodOpenTakaful before anything is written.
            string ADVICE_DATE = DocHeaderUtilityILAS.GetFreezedPeriodDate(ORG_ID, BRANCH_ID, ProjectGlobalValues.ILASAppId, settRecord.SETT_DATE, transaction);
            PeriodSetupDataModel period = PeriodSetupService.GetPeriodInfoTakaful(ORG_ID, BRANCH_ID, ProjectGlobalValues.ILASAppId, ADVICE_DATE, transaction);
            PeriodSetupService.CheckForPeriodOpenTakaful(period);
            string FISCAL_YEAR = ADVICE_DATE;
            // The advice fiscal year is the calendar year of that dd/MM/yyyy advice date.
            string ADVICE_FISCAL_YEAR = ADVICE_DATE.ToDateTime("dd/MM/yyyy").Value.Year.ToString() ?? "";
            string SETT_NO = settRecord.SETT_NO.ToString() ?? "";
            string ADVICE_DESCRIPTION = "ULIP Settlement No. " + SETT_NO + " for document no. " + settRecord.doc.MasterRefNo;

            AdviceHeaderModel AdvMaster = new AdviceHeaderModel();
            AdvMaster.ORG_ID = ORG_ID;
            AdvMaster.BRANCH_ID = BRANCH_ID;
            AdvMaster.ADVICE_DATE = ADVICE_DATE;
            AdvMaster.ADVICE_TYPE = ADVICE_TYPE;
            AdvMaster.ADVICE_DESCRIPTION = ADVICE_DESCRIPTION;
            AdvMaster.FISCAL_YEAR = ADVICE_FISCAL_YEAR ?? "";
            AdvMaster.ADVICE_NO = AdviceHeaderUtility.GetNewDocNo(AdvMaster, transaction);
            AdvMaster.DOC_REF_NO = "ST-IL-" + settRecord.SETT_NO.ToString();
            AdvMaster.CREATED_BY = UserGlobals.GetUserName();
            AdvMaster.VERIFIED_BY = UserGlobals.GetUserName();
            // Refuses when a non-cancelled advice with the same description and DOC_REF_NO already
            // exists, so the same settlement cannot be cleared twice through this path.
            CheckForSettlementAdvice(ADVICE_DESCRIPTION, AdvMaster.DOC_REF_NO, transaction);

            string query = "select * from GL_ADVICE_TYPE_T where ORG_ID='" + ORG_ID.ToString() + "' and ADVICE_TYPE='" + AdvMaster.ADVICE_TYPE + "'";
            DataTable dtAdviceTypeDetail = DB.ExecuteQuery(query, transaction);

            // The advice type configured as ADV_TYPE_SETT_PAYABLE must exist for the organisation.
            if (dtAdviceTypeDetail.Rows.Count == 0)
            {
                throw new CustomException("Advice Type " + AdvMaster.ADVICE_TYPE + " not found ");
            }

            double ADVICE_AMOUNT = settRecord.SETT_AMOUNT;
            OracleParameter[] para = { new OracleParameter("ORG_ID", AdvMaster.ORG_ID ),
                                new OracleParameter("BRANCH_ID", AdvMaster.BRANCH_ID ),
                                new OracleParameter("ADVICE_TYPE", AdvMaster.ADVICE_TYPE),
                                new OracleParameter("FISCAL_YEAR", AdvMaster.FISCAL_YEAR),
                                new OracleParameter("ADVICE_NO", AdvMaster.ADVICE_NO),
                                new OracleParameter("ADVICE_AMOUNT", ADVICE_AMOUNT ),
                                new OracleParameter("ADVICE_DATE", AdvMaster.ADVICE_DATE.ToDateTime("dd/MM/yyyy").Value ),
                                new OracleParameter("ADVICE_DESCRIPTION", AdvMaster.ADVICE_DESCRIPTION ),
                                new OracleParameter("DOC_REF_NO", AdvMaster.DOC_REF_NO ),
                                new OracleParameter("ADVICE_STATUS", "A" ),
                                new OracleParameter("CREATED_BY", UserGlobals.GetUserName()),
                                new OracleParameter("VERIFIED_BY", UserGlobals.GetUserName()),
                                new OracleParameter("APPROVED_BY", UserGlobals.GetUserName()),
                                new OracleParameter("CREATION_DATE", DateTime.Now),
                                new OracleParameter("VERIFIED_DATE", DateTime.Now),
                                new OracleParameter("APPROVAL_DATE", DateTime.Now)};
            DB.InsertRecord("GL_ADVICE_HEADER_T", para, transaction);

            int SL_SR_NO = 1;
            // Reserve-word lookups give the account codes; regular and topup suspense, each for
            // proposal and policy, have their own codes.
            var ADVICE_TYPE_COA = CacheManager.GetReserveWord("IL_CODE_PROPOSAL_SUSP");
            var ADVICE_TYPE_COA_POLICY = CacheManager.GetReserveWord("IL_CODE_POLICY_SUSP");
            var ADVICE_TYPE_COA_REFUND = CacheManager.GetReserveWord("IL_CODE_SUSP_REFUND");
            var ADVICE_TYPE_COA_TOPUP = CacheManager.GetReserveWord("IL_CODE_TOPUP_PROPOSAL_SUSP");
            var ADVICE_TYPE_COA_TOPUP_POLICY = CacheManager.GetReserveWord("IL_CODE_TOPUP_POLICY_SUSP");

            string COSTCENTERCODE = DocHeaderUtilityILAS.GetCostCenterFromProduct(docHeader, transaction);
            // The cost center comes from the product rather than the document's own
            // CostCenterCode, and the currency from the document; both are required.
            if (String.IsNullOrEmpty(COSTCENTERCODE)) throw new CustomException("Cost Center Not Found on Product");
            string CURRENCYCODE = docHeader.CurrencyCode;
            if (String.IsNullOrEmpty(CURRENCYCODE)) throw new CustomException("Currency not found");
            string ROW_DESCRIPTION = ADVICE_DESCRIPTION;
            string COA_CODE = null;
            double DEBIT_BASE_CURR = ADVICE_AMOUNT;
            double CREDIT_BASE_CURR = 0;
            double DEBIT_FOREIGN_CURR = ADVICE_AMOUNT;
            double CREDIT_FOREIGN_CURR = 0;

            // SETT_TYPE selects the debit account; a type outside these four leaves COA_CODE null
            // on the detail line.
            if (settRecord.SETT_TYPE == ProjectGlobalValues.SETTLEMENT_TYPE_REGULAR_PROPOSAL_SUSPENSE)
            {
                COA_CODE = ADVICE_TYPE_COA;
            }
            else if (settRecord.SETT_TYPE == ProjectGlobalValues.SETTLEMENT_TYPE_REGULAR_PMD_SUSPENSE)
            {
                COA_CODE = ADVICE_TYPE_COA_POLICY;
            }
            else if (settRecord.SETT_TYPE == ProjectGlobalValues.SETTLEMENT_TYPE_ADHOC_PROPOSAL_SUSPENSE)
            {
                COA_CODE = ADVICE_TYPE_COA_TOPUP;
            }
            else if (settRecord.SETT_TYPE == ProjectGlobalValues.SETTLEMENT_TYPE_ADHOC_PMD_SUSPENSE)
            {
                COA_CODE = ADVICE_TYPE_COA_TOPUP_POLICY;
            }

            para = new OracleParameter[] {
                                new OracleParameter("ORG_ID", AdvMaster.ORG_ID ),
                                new OracleParameter("BRANCH_ID", AdvMaster.BRANCH_ID ),
                                new OracleParameter("ADVICE_TYPE", AdvMaster.ADVICE_TYPE),
                                new OracleParameter("FISCAL_YEAR", AdvMaster.FISCAL_YEAR),
                                new OracleParameter("ADVICE_NO", AdvMaster.ADVICE_NO),
                                new OracleParameter("DETAIL_SR_NO", SL_SR_NO ),
                                new OracleParameter("ROW_DESCRIPTION", ROW_DESCRIPTION ),
                                new OracleParameter("COST_CENTER_CODE", COSTCENTERCODE ),
                                new OracleParameter("COA_CODE", COA_CODE ),
                                new OracleParameter("DEBIT_BASE_CURR", DEBIT_BASE_CURR ),
                                new OracleParameter("CREDIT_BASE_CURR", CREDIT_BASE_CURR ),
                                new OracleParameter("CURRENCY_CODE", CURRENCYCODE  ),
                                new OracleParameter("EXCHANGE_RATE", EXCHANGE_RATE  ),
                                new OracleParameter("DEBIT_FOREIGN_CURR", DEBIT_FOREIGN_CURR  ),
                                new OracleParameter("CREDIT_FOREIGN_CURR", CREDIT_FOREIGN_CURR ),
                                new OracleParameter("DOCUMENT_REFERENCE", docHeader.MasterRefNo ) ,
                                new OracleParameter("POLICY_YEAR", docHeader.Dimensions.POLICY_YEAR ),
                                new OracleParameter("POLICY_NO", docHeader.Dimensions.POLICY_NO ),
                                new OracleParameter("ENDORSEMENT_NO", docHeader.Dimensions.ENDORSEMENT_NO ),
                                new OracleParameter("BU", docHeader.Dimensions.BU ),
                                new OracleParameter("LOB", docHeader.Dimensions.LOB ),
                                new OracleParameter("LOCATION", docHeader.Dimensions.LOCATION ),
                                new OracleParameter("AGENT", docHeader.Dimensions.AGENT ),
                                new OracleParameter("CHANNEL", docHeader.Dimensions.CHANNEL ),
                                new OracleParameter("SL_TYPE", SUBLEDGER_TYPE ),
                                new OracleParameter("SL_CODE", docHeader.MasterRefNo ),
                                new OracleParameter("CREATED_BY", UserGlobals.GetUserName()),
                                new OracleParameter("CREATION_DATE", DateTime.Now) 
                                };
            DB.InsertRecord("GL_ADVICE_DETAIL_T", para, transaction);

            // Sub-ledger numbering starts again at 1 in its own table. Its DOCUMENT_REFERENCE is
            // the advice description, not the document number.
            SL_SR_NO = 1;
            var SL_CODE = docHeader.MasterRefNo;
            var SL_DESCRIPTION = ADVICE_DESCRIPTION;
            DEBIT_BASE_CURR = 0;
            CREDIT_BASE_CURR = ADVICE_AMOUNT;
            DEBIT_FOREIGN_CURR = 0;
            CREDIT_FOREIGN_CURR = ADVICE_AMOUNT;
            COA_CODE = ADVICE_TYPE_COA_REFUND;

            para = new OracleParameter[] {
                                new OracleParameter("ORG_ID", AdvMaster.ORG_ID ),
                                new OracleParameter("BRANCH_ID", AdvMaster.BRANCH_ID ),
                                new OracleParameter("ADVICE_TYPE", AdvMaster.ADVICE_TYPE),
                                new OracleParameter("FISCAL_YEAR", AdvMaster.FISCAL_YEAR),
                                new OracleParameter("ADVICE_NO", AdvMaster.ADVICE_NO),
                                new OracleParameter("SL_SR_NO", SL_SR_NO ),
                                new OracleParameter("COST_CENTER_CODE", COSTCENTERCODE ),
                                new OracleParameter("COA_CODE", COA_CODE ),
                                new OracleParameter("SL_TYPE", SUBLEDGER_TYPE ),
                                new OracleParameter("SL_CODE", SL_CODE ),
                                new OracleParameter("SL_DESCRIPTION", SL_DESCRIPTION ),
                                new OracleParameter("DEBIT_BASE_CURR", DEBIT_BASE_CURR ),
                                new OracleParameter("CREDIT_BASE_CURR", CREDIT_BASE_CURR ),
                                new OracleParameter("CURRENCY_CODE", CURRENCYCODE  ),
                                new OracleParameter("EXCHANGE_RATE", EXCHANGE_RATE  ),
                                new OracleParameter("DEBIT_FOREIGN_CURR", DEBIT_FOREIGN_CURR  ),
                                new OracleParameter("CREDIT_FOREIGN_CURR", CREDIT_FOREIGN_CURR ),
                                new OracleParameter("DOCUMENT_REFERENCE", SL_DESCRIPTION ),
                                new OracleParameter("POLICY_YEAR", docHeader.Dimensions.POLICY_YEAR ),
                                new OracleParameter("POLICY_NO", docHeader.Dimensions.POLICY_NO ),
                                new OracleParameter("ENDORSEMENT_NO", docHeader.Dimensions.ENDORSEMENT_NO ),
                                new OracleParameter("BU", docHeader.Dimensions.BU ),
                                new OracleParameter("LOB", docHeader.Dimensions.LOB ),
                                new OracleParameter("LOCATION", docHeader.Dimensions.LOCATION ),
                                new OracleParameter("AGENT", docHeader.Dimensions.AGENT ),
                                new OracleParameter("CHANNEL", docHeader.Dimensions.CHANNEL ),
                                new OracleParameter("CREATED_BY", UserGlobals.GetUserName()),
                                new OracleParameter("CREATION_DATE", DateTime.Now)
                                };
            DB.InsertRecord("GL_ADVICE_SUB_LEDGER_T", para, transaction);

            // Key format BRANCH_ID-ADVICE_TYPE-FISCAL_YEAR-ADVICE_NO with the year trimmed, the
            // same concatenation GetPaymentInfo matches.
            string CURRENT_ADVICE_KEY = new StringBuilder("").Append(AdvMaster.BRANCH_ID).Append("-").Append(AdvMaster.ADVICE_TYPE).Append("-").Append(AdvMaster.FISCAL_YEAR.Trim()).Append("-").Append(AdvMaster.ADVICE_NO).ToString();
            UpdateAdviceInfoOnSettlement(settRecord, CURRENT_ADVICE_KEY, transaction);
            LogHelper.WriteToLog("New Advice Created " + CURRENT_ADVICE_KEY, false);
            // The returned voucher's type and number are used only for the log line.
            VoucherHeaderModel voucherResult = AdviceHeaderUtility.CreateVoucherOnAdvice(AdvMaster, transaction, true);
            LogHelper.WriteToLog("New Voucher Created " + voucherResult.VOUCHER_TYPE + "-" + AdvMaster.FISCAL_YEAR.Trim() + "-" + voucherResult.VOUCHER_NO, false);
        }

        /// <summary>
        /// Stores a key in ADVICE_KEY. CreateAdvice and CreateMoneyTransferVoucher both call this,
        /// so the column holds whichever key was written last.
        /// </summary>
        public void UpdateAdviceInfoOnSettlement(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel settRecord, string adviceKey, OracleCommand command)
        {
            List<OracleParameter> updateParams = new List<OracleParameter>();
            updateParams.Add(new OracleParameter("ADVICE_KEY", adviceKey));
            updateParams.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
            updateParams.Add(new OracleParameter("LAST_UPDATE_DATE", DateTime.Now));
            DB.UpdateRecord("IL_DOC_SETTLEMENT_HD_T", updateParams.ToArray(), settRecord.GetWhereParams, command);
        }

        /// <summary>
        /// Zakat counterpart that writes ADVICE_KEY_ZAKAT_REFUND and leaves the settlement's own
        /// ADVICE_KEY intact.
        /// </summary>
        public void UpdateZakatAdviceInfoOnSettlement(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel settRecord, string adviceKey, OracleCommand command)
        {
            List<OracleParameter> updateParams = new List<OracleParameter>();
            updateParams.Add(new OracleParameter("ADVICE_KEY_ZAKAT_REFUND", adviceKey));
            updateParams.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
            updateParams.Add(new OracleParameter("LAST_UPDATE_DATE", DateTime.Now));
            DB.UpdateRecord("IL_DOC_SETTLEMENT_HD_T", updateParams.ToArray(), settRecord.GetWhereParams, command);
        }

        /// <summary>
        /// Same shape as CreateAdvice, for ZAKAT_CHARGES: the detail line debits the zakat payable
        /// account and the sub-ledger line credits the surrender refund account. DOC_REF_NO is
        /// ST-ZKT-RFND-IL- plus SETT_NO, so its duplicate check is independent of the settlement's
        /// own advice. The key goes to ADVICE_KEY_ZAKAT_REFUND.
        /// </summary>
        public void CreateAdviceForZakatRefund(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel settRecord, DocumentHeaderModelILAS docHeader, OracleCommand transaction)
        {
            int ORG_ID = settRecord.ORG_ID;
            int BRANCH_ID = settRecord.BRANCH_ID;
            string ADVICE_TYPE = CacheManager.GetReserveWord("ADV_TYPE_SETT_PAYABLE");
            string SUBLEDGER_TYPE = CacheManager.GetReserveWord("SL_TYPE_POLICY");
            string EXCHANGE_RATE = "1";
            // The advice date is the first space-separated part of the database date, read as
            // dd/MM/yyyy below. The fiscal year comes from the application server's current year.
            // Unlike CreateAdvice, no frozen-period or open-period check is made.
            string ADVICE_DATE = DBSyntax.GetSysdate(transaction).Split(new char[] { ' ' })[0];
            string FISCAL_YEAR = DateTime.Now.Year.ToString() ?? "";
            string SETT_NO = settRecord.SETT_NO.ToString() ?? "";
            string ADVICE_DESCRIPTION = "Zakat Refund against ULIP Settlement No. " + SETT_NO + " for document no. " + settRecord.doc.MasterRefNo;

            AdviceHeaderModel AdvMaster = new AdviceHeaderModel();
            AdvMaster.ORG_ID = ORG_ID;
            AdvMaster.BRANCH_ID = BRANCH_ID;
            AdvMaster.ADVICE_DATE = ADVICE_DATE;
            AdvMaster.ADVICE_TYPE = ADVICE_TYPE;
            AdvMaster.ADVICE_DESCRIPTION = ADVICE_DESCRIPTION;
            AdvMaster.FISCAL_YEAR = FISCAL_YEAR ?? "";
            AdvMaster.ADVICE_NO = AdviceHeaderUtility.GetNewDocNo(AdvMaster, transaction);
            AdvMaster.DOC_REF_NO = "ST-ZKT-RFND-IL-" + settRecord.SETT_NO.ToString();
            AdvMaster.CREATED_BY = UserGlobals.GetUserName();
            AdvMaster.VERIFIED_BY = UserGlobals.GetUserName();
            CheckForSettlementAdvice(ADVICE_DESCRIPTION, AdvMaster.DOC_REF_NO, transaction);

            string query = "select * from GL_ADVICE_TYPE_T where ORG_ID='" + ORG_ID.ToString() + "' and ADVICE_TYPE='" + AdvMaster.ADVICE_TYPE + "'";
            DataTable dtAdviceTypeDetail = DB.ExecuteQuery(query, transaction);

            if (dtAdviceTypeDetail.Rows.Count == 0)
            {
                throw new CustomException("Advice Type " + AdvMaster.ADVICE_TYPE + " not found ");
            }

            double ADVICE_AMOUNT = settRecord.ZAKAT_CHARGES;

            OracleParameter[] para ={ new OracleParameter("ORG_ID", AdvMaster.ORG_ID ),
                                new OracleParameter("BRANCH_ID", AdvMaster.BRANCH_ID ),
                                new OracleParameter("ADVICE_TYPE", AdvMaster.ADVICE_TYPE),
                                new OracleParameter("FISCAL_YEAR", AdvMaster.FISCAL_YEAR),
                                new OracleParameter("ADVICE_NO", AdvMaster.ADVICE_NO),
                                new OracleParameter("ADVICE_AMOUNT", ADVICE_AMOUNT ),
                                new OracleParameter("ADVICE_DATE", AdvMaster.ADVICE_DATE.ToDateTime("dd/MM/yyyy").Value ),
                                new OracleParameter("ADVICE_DESCRIPTION", AdvMaster.ADVICE_DESCRIPTION ),
                                new OracleParameter("DOC_REF_NO", AdvMaster.DOC_REF_NO ),
                                new OracleParameter("ADVICE_STATUS", "A" ),
                                new OracleParameter("CREATED_BY", UserGlobals.GetUserName()),
                                new OracleParameter("VERIFIED_BY", UserGlobals.GetUserName()),
                                new OracleParameter("APPROVED_BY", UserGlobals.GetUserName()),
                                new OracleParameter("CREATION_DATE", DateTime.Now),
                                new OracleParameter("VERIFIED_DATE", DateTime.Now),
                                new OracleParameter("APPROVAL_DATE", DateTime.Now)};
            DB.InsertRecord("GL_ADVICE_HEADER_T", para, transaction);

            int SL_SR_NO = 1;
            var ADVICE_TYPE_COA = CacheManager.GetReserveWord("IL_CODE_SURR_REFUND");
            var ADVICE_TYPE_COA_REFUND = CacheManager.GetReserveWord("IL_CODE_ZAKAT_PAYABLE");

            string COSTCENTERCODE = DocHeaderUtilityILAS.GetCostCenterFromProduct(docHeader, transaction);
            if (String.IsNullOrEmpty(COSTCENTERCODE)) throw new CustomException("Cost Center Not Found on Product");
            string CURRENCYCODE = docHeader.CurrencyCode;
            if (String.IsNullOrEmpty(CURRENCYCODE)) throw new CustomException("Currency not found");
            string ROW_DESCRIPTION = ADVICE_DESCRIPTION;
            string COA_CODE = null;
            double DEBIT_BASE_CURR = ADVICE_AMOUNT;
            double CREDIT_BASE_CURR = 0;
            double DEBIT_FOREIGN_CURR = ADVICE_AMOUNT;
            double CREDIT_FOREIGN_CURR = 0;
            COA_CODE = ADVICE_TYPE_COA_REFUND;
            para = new OracleParameter[] {
                                new OracleParameter("ORG_ID", AdvMaster.ORG_ID ),
                                new OracleParameter("BRANCH_ID", AdvMaster.BRANCH_ID ),
                                new OracleParameter("ADVICE_TYPE", AdvMaster.ADVICE_TYPE),
                                new OracleParameter("FISCAL_YEAR", AdvMaster.FISCAL_YEAR),
                                new OracleParameter("ADVICE_NO", AdvMaster.ADVICE_NO),
                                new OracleParameter("DETAIL_SR_NO", SL_SR_NO ),
                                new OracleParameter("ROW_DESCRIPTION", ROW_DESCRIPTION ),
                                new OracleParameter("COST_CENTER_CODE", COSTCENTERCODE ),
                                new OracleParameter("COA_CODE", COA_CODE ),
                                new OracleParameter("DEBIT_BASE_CURR", DEBIT_BASE_CURR ),
                                new OracleParameter("CREDIT_BASE_CURR", CREDIT_BASE_CURR ),
                                new OracleParameter("CURRENCY_CODE", CURRENCYCODE  ),
                                new OracleParameter("EXCHANGE_RATE", EXCHANGE_RATE  ),
                                new OracleParameter("DEBIT_FOREIGN_CURR", DEBIT_FOREIGN_CURR  ),
                                new OracleParameter("CREDIT_FOREIGN_CURR", CREDIT_FOREIGN_CURR ),
                                new OracleParameter("DOCUMENT_REFERENCE", docHeader.MasterRefNo ) ,
                                new OracleParameter("POLICY_YEAR", docHeader.Dimensions.POLICY_YEAR ),
                                new OracleParameter("POLICY_NO", docHeader.Dimensions.POLICY_NO ),
                                new OracleParameter("ENDORSEMENT_NO", docHeader.Dimensions.ENDORSEMENT_NO ),
                                new OracleParameter("BU", docHeader.Dimensions.BU ),
                                new OracleParameter("LOB", docHeader.Dimensions.LOB ),
                                new OracleParameter("LOCATION", docHeader.Dimensions.LOCATION ),
                                new OracleParameter("AGENT", docHeader.Dimensions.AGENT ),
                                new OracleParameter("CHANNEL", docHeader.Dimensions.CHANNEL ),
                                new OracleParameter("CREATED_BY", UserGlobals.GetUserName()),
                                new OracleParameter("CREATION_DATE", DateTime.Now)
                                };
            DB.InsertRecord("GL_ADVICE_DETAIL_T", para, transaction);

            SL_SR_NO = 1;
            var SL_CODE = docHeader.MasterRefNo;
            var SL_DESCRIPTION = ADVICE_DESCRIPTION;
            DEBIT_BASE_CURR = 0;
            CREDIT_BASE_CURR = ADVICE_AMOUNT;
            DEBIT_FOREIGN_CURR = 0;
            CREDIT_FOREIGN_CURR = ADVICE_AMOUNT;
            COA_CODE = ADVICE_TYPE_COA;

            para = new OracleParameter[] {
                                new OracleParameter("ORG_ID", AdvMaster.ORG_ID ),
                                new OracleParameter("BRANCH_ID", AdvMaster.BRANCH_ID ),
                                new OracleParameter("ADVICE_TYPE", AdvMaster.ADVICE_TYPE),
                                new OracleParameter("FISCAL_YEAR", AdvMaster.FISCAL_YEAR),
                                new OracleParameter("ADVICE_NO", AdvMaster.ADVICE_NO),
                                new OracleParameter("SL_SR_NO", SL_SR_NO ),
                                new OracleParameter("COST_CENTER_CODE", COSTCENTERCODE ),
                                new OracleParameter("COA_CODE", COA_CODE ),
                                new OracleParameter("SL_TYPE", SUBLEDGER_TYPE ),
                                new OracleParameter("SL_CODE", SL_CODE ),
                                new OracleParameter("SL_DESCRIPTION", SL_DESCRIPTION ),
                                new OracleParameter("DEBIT_BASE_CURR", DEBIT_BASE_CURR ),
                                new OracleParameter("CREDIT_BASE_CURR", CREDIT_BASE_CURR ),
                                new OracleParameter("CURRENCY_CODE", CURRENCYCODE  ),
                                new OracleParameter("EXCHANGE_RATE", EXCHANGE_RATE  ),
                                new OracleParameter("DEBIT_FOREIGN_CURR", DEBIT_FOREIGN_CURR  ),
                                new OracleParameter("CREDIT_FOREIGN_CURR", CREDIT_FOREIGN_CURR ),
                                new OracleParameter("DOCUMENT_REFERENCE", SL_DESCRIPTION ),
                                new OracleParameter("POLICY_YEAR", docHeader.Dimensions.POLICY_YEAR ),
                                new OracleParameter("POLICY_NO", docHeader.Dimensions.POLICY_NO ),
                                new OracleParameter("ENDORSEMENT_NO", docHeader.Dimensions.ENDORSEMENT_NO ),
                                new OracleParameter("BU", docHeader.Dimensions.BU ),
                                new OracleParameter("LOB", docHeader.Dimensions.LOB ),
                                new OracleParameter("LOCATION", docHeader.Dimensions.LOCATION ),
                                new OracleParameter("AGENT", docHeader.Dimensions.AGENT ),
                                new OracleParameter("CHANNEL", docHeader.Dimensions.CHANNEL ),
                                new OracleParameter("CREATED_BY", UserGlobals.GetUserName()),
                                new OracleParameter("CREATION_DATE", DateTime.Now)
                                };
            DB.InsertRecord("GL_ADVICE_SUB_LEDGER_T", para, transaction);


            string CURRENT_ADVICE_KEY = new StringBuilder("").Append(AdvMaster.BRANCH_ID).Append("-").Append(AdvMaster.ADVICE_TYPE).Append("-").Append(AdvMaster.FISCAL_YEAR.Trim()).Append("-").Append(AdvMaster.ADVICE_NO).ToString();
            UpdateZakatAdviceInfoOnSettlement(settRecord, CURRENT_ADVICE_KEY, transaction);
            LogHelper.WriteToLog("New Advice Created " + CURRENT_ADVICE_KEY, false);
            VoucherHeaderModel voucherResult = AdviceHeaderUtility.CreateVoucherOnAdvice(AdvMaster, transaction, true);
            LogHelper.WriteToLog("New Voucher Created " + voucherResult.VOUCHER_TYPE + "-" + AdvMaster.FISCAL_YEAR.Trim() + "-" + voucherResult.VOUCHER_NO, false);
        }

        /// <summary>
        /// Refuses when a non-cancelled voucher with the same description and DOC_REF_NO exists,
        /// naming its VOUCHER_REF_NO; a null status counts as live.
        /// </summary>
        public void CheckForMoneyTransferVoucher(string VoucherDescription, string RefNo, OracleCommand command)
        {
            StringBuilder query = new StringBuilder("select VOUCHER_REF_NO from GL_VOUCHER_HEADER_T where VOUCHER_DESCRIPTION='");
            query.Append(VoucherDescription);
            query.Append("' and DOC_REF_NO = '").Append(RefNo);
            query.Append("' and " + DBSyntax.NVL + "(VOUCHER_STATUS,'N') <> 'C' ");
            DataTable result = DB.ExecuteQuery(query.ToString(), command);
            if (result.Rows.Count > 0)
            {
                throw new CustomException("Already Voucher No. " + result.Rows[0][0].ToString() + " exists on this Settlement.");
            }
        }

        /// <summary>
        /// Refuses when a non-cancelled advice with the same description and DOC_REF_NO exists,
        /// reporting it as ADVICE_TYPE-ADVICE_NO; a null status counts as live.
        /// </summary>
        public void CheckForSettlementAdvice(string AdviceDescription, string DocRefNo, OracleCommand command)
        {
            StringBuilder query = new StringBuilder("select ADVICE_TYPE,ADVICE_NO from GL_ADVICE_HEADER_T where ADVICE_DESCRIPTION='");
            query.Append(AdviceDescription);
            query.Append("' and DOC_REF_NO = '").Append(DocRefNo);
            query.Append("' and " + DBSyntax.NVL + "(ADVICE_STATUS,'N') <> 'C' ");
            DataTable result = DB.ExecuteQuery(query.ToString(), command);
            if (result.Rows.Count > 0)
            {
                throw new CustomException("Already Cleared. Advice No. " + result.Rows[0][0].ToString() + "-" + result.Rows[0][1].ToString() + " exists on this Settlement.");
            }
        }

        /// <summary>
        /// Builds and saves an approved money transfer voucher for a non-payable suspense
        /// settlement. It debits SETT_AMOUNT from the suspense account matching SETT_TYPE and
        /// credits REGULAR_AMOUNT and TOPUP_AMOUNT to the document's regular and topup suspense
        /// accounts, each line only when its amount is above zero. Example: SETT_AMOUNT 10000 with
        /// regular 6000 and topup 4000 gives a 10000 debit and credits of 6000 and 4000. The
        /// voucher key is stored in ADVICE_KEY.
        /// </summary>
        public VoucherHeaderModel CreateMoneyTransferVoucher(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record
                                                                , DocumentHeaderModelILAS docHeader, OracleCommand command)
        {
            int ORG_ID = Convert.ToInt32(record.ORG_ID.ToString());
            int BRANCH_ID = Convert.ToInt32(record.BRANCH_ID.ToString());
            // Voucher date and fiscal year come from the frozen-period date for SETT_DATE and its
            // period, which must pass CheckForPeriodOpenTakaful.
            string DATE = DocHeaderUtilityILAS.GetFreezedPeriodDate(ORG_ID, BRANCH_ID, ProjectGlobalValues.ILASAppId, record.SETT_DATE, command);
            PeriodSetupDataModel period = PeriodSetupService.GetPeriodInfoTakaful(ORG_ID, BRANCH_ID, ProjectGlobalValues.ILASAppId, DATE, command);
            PeriodSetupService.CheckForPeriodOpenTakaful(period);
            string VOUCHER_TYPE = CacheManager.GetReserveWord("VOUCHER_TYPE_MONEY_TRANSFER");
            string VOUCHER_DESCRIPTION = "Money Transfer via Settlement No. " + record.SETT_NO.ToString() + " for document no. " + record.doc.MasterRefNo;

            VoucherHeaderModel voucherMaster = new VoucherHeaderModel()
            {
                ORG_ID = ORG_ID,
                BRANCH_ID = BRANCH_ID,
                VOUCHER_TYPE = VOUCHER_TYPE,
                FISCAL_YEAR = period.FISCAL_YEAR
            };

            voucherMaster.VOUCHER_DATE = DATE;
            voucherMaster.VOUCHER_AMOUNT = record.SETT_AMOUNT;
            voucherMaster.VOUCHER_DESCRIPTION = VOUCHER_DESCRIPTION;
            voucherMaster.VOUCHER_STATUS = "A";
            voucherMaster.MANUAL_TAG = "N";
            voucherMaster.DOC_REF_NO = "ST-IL-" + record.SETT_NO.ToString();
            voucherMaster.VOUCHER_NO = VoucherHeaderUtility.GetNewDocNo(voucherMaster, command);
            voucherMaster.VOUCHER_REF_NO = VoucherHeaderUtility.GetRefNo(voucherMaster, VoucherHeaderUtility.RefNoKey, command);
            voucherMaster.CREATED_BY = UserGlobals.GetUserName();
            voucherMaster.VERIFIED_BY = UserGlobals.GetUserName();
            CheckForMoneyTransferVoucher(VOUCHER_DESCRIPTION, voucherMaster.DOC_REF_NO, command);
            List<VoucherDetailModel> voucherDetailList = new List<VoucherDetailModel>();
            string CURRENCY_CODE_LOCAL = CacheManager.GetReserveWord("LOCAL_CURRENCY_CODE");
            var ADVICE_TYPE_COA = CacheManager.GetReserveWord("IL_CODE_PROPOSAL_SUSP");
            var ADVICE_TYPE_COA_POLICY = CacheManager.GetReserveWord("IL_CODE_POLICY_SUSP");
            var ADVICE_TYPE_COA_TOPUP = CacheManager.GetReserveWord("IL_CODE_TOPUP_PROPOSAL_SUSP");
            var ADVICE_TYPE_COA_TOPUP_POLICY = CacheManager.GetReserveWord("IL_CODE_TOPUP_POLICY_SUSP");
            var SUBLEDGER_TYPE = CacheManager.GetReserveWord("SL_TYPE_POLICY");
            // The exchange rate is fixed at 1 and every line uses the local currency, so foreign
            // amounts equal base amounts.
            string EXCHANGE_RATE = "1";

            double SL_DEBIT = 0, SL_CREDIT = 0;

            double AMOUNT = record.SETT_AMOUNT;
            // A zero or negative SETT_AMOUNT adds no debit line.
            if (AMOUNT > 0)
            {
                VoucherDetailModel debitRecord = new VoucherDetailModel();
                // Agent, business unit and line of business dimensions are required on every line.
                if (String.IsNullOrEmpty(docHeader.Dimensions.AGENT)) throw new CustomException("Primary Agent not Found on Document No. " + docHeader.RefNo);
                if (String.IsNullOrEmpty(docHeader.Dimensions.BU))
                    throw new CustomException("Dimension Business Unit not Found in Branch Setup ");
                if (String.IsNullOrEmpty(docHeader.Dimensions.LOB))
                    throw new CustomException("Dimension Line of Business not Found in Application Setup ");
                if (record.SETT_TYPE == ProjectGlobalValues.SETTLEMENT_TYPE_REGULAR_PROPOSAL_SUSPENSE)
                {
                    debitRecord.COA_CODE = ADVICE_TYPE_COA;
                }
                else if (record.SETT_TYPE == ProjectGlobalValues.SETTLEMENT_TYPE_REGULAR_PMD_SUSPENSE)
                {
                    debitRecord.COA_CODE = ADVICE_TYPE_COA_POLICY;
                }
                else if (record.SETT_TYPE == ProjectGlobalValues.SETTLEMENT_TYPE_ADHOC_PROPOSAL_SUSPENSE)
                {
                    debitRecord.COA_CODE = ADVICE_TYPE_COA_TOPUP;
                }
                else if (record.SETT_TYPE == ProjectGlobalValues.SETTLEMENT_TYPE_ADHOC_PMD_SUSPENSE)
                {
                    debitRecord.COA_CODE = ADVICE_TYPE_COA_TOPUP_POLICY;
                }
                // A document without a cost center gets one from its product, and that code is
                // saved back to the document so later lines and calls reuse it.
                if (String.IsNullOrEmpty(docHeader.CostCenterCode))
                {
                    docHeader.CostCenterCode = DocHeaderUtilityILAS.GetCostCenterFromProduct(docHeader, command);
                    if (String.IsNullOrEmpty(docHeader.CostCenterCode)) throw new CustomException("Cost Center Not Found on Document No. " + docHeader.RefNo);
                    DocHeaderUtilityILAS.UpdateCostCenterOnDoc(docHeader, command);
                }
                debitRecord.COST_CENTER_CODE = docHeader.CostCenterCode;
                debitRecord.CURRENCY_CODE = CURRENCY_CODE_LOCAL;
                debitRecord.CREDIT_BASE_CURR = 0;
                debitRecord.CREDIT_FOREIGN_CURR = 0;
                debitRecord.DEBIT_BASE_CURR = AMOUNT;
                debitRecord.DEBIT_FOREIGN_CURR = debitRecord.DEBIT_BASE_CURR * Convert.ToDouble(EXCHANGE_RATE);
                debitRecord.EXCHANGE_RATE = float.Parse(EXCHANGE_RATE);
                debitRecord.DOCUMENT_REFERENCE = docHeader.MasterRefNo;
                debitRecord.ROW_DESCRIPTION = VOUCHER_DESCRIPTION;
                debitRecord.POLICY_YEAR = docHeader.Dimensions.POLICY_YEAR;
                debitRecord.POLICY_NO = docHeader.Dimensions.POLICY_NO;
                debitRecord.ENDORSEMENT_NO = docHeader.Dimensions.ENDORSEMENT_NO;
                debitRecord.BU = docHeader.Dimensions.BU;
                debitRecord.LOB = docHeader.Dimensions.LOB;
                debitRecord.LOCATION = docHeader.Dimensions.LOCATION;
                debitRecord.AGENT = docHeader.Dimensions.AGENT;
                debitRecord.CHANNEL = docHeader.Dimensions.CHANNEL;

                VoucherSubDetailModel[] subTemp = new VoucherSubDetailModel[1];
                VoucherSubDetailModel subDetail = new VoucherSubDetailModel();
                subDetail.COST_CENTER_CODE = docHeader.CostCenterCode;
                subDetail.COA_CODE = debitRecord.COA_CODE;
                subDetail.CURRENCY_CODE = debitRecord.CURRENCY_CODE;
                subDetail.SL_TYPE = SUBLEDGER_TYPE;
                // The sub-ledger code is the policy number dimension, and CheckAndInsertSubledger
                // is called with that code.
                subDetail.SL_CODE = docHeader.Dimensions.POLICY_NO;
                subDetail.DOCUMENT_REFERENCE = docHeader.RefNo;
                subDetail.DEBIT_BASE_CURR = debitRecord.DEBIT_BASE_CURR;
                subDetail.CREDIT_BASE_CURR = debitRecord.CREDIT_BASE_CURR;
                subDetail.EXCHANGE_RATE = debitRecord.EXCHANGE_RATE;
                subDetail.DEBIT_FOREIGN_CURR = debitRecord.DEBIT_FOREIGN_CURR;
                subDetail.CREDIT_FOREIGN_CURR = debitRecord.CREDIT_FOREIGN_CURR;
                subTemp[0] = subDetail;
                debitRecord.SubDetails = subTemp;

                voucherDetailList.Add(debitRecord);
                SL_DEBIT += debitRecord.DEBIT_FOREIGN_CURR;

                AdviceHeaderUtility.CheckAndInsertSubledger(voucherMaster.ORG_ID, subDetail.SL_TYPE, subDetail.SL_CODE, command);
            }

            AMOUNT = record.REGULAR_AMOUNT;
            if (AMOUNT > 0)
            {
                VoucherDetailModel creditRecord = new VoucherDetailModel();
                if (String.IsNullOrEmpty(docHeader.Dimensions.AGENT)) throw new CustomException("Primary Agent not Found on Document No. " + docHeader.RefNo);
                if (String.IsNullOrEmpty(docHeader.Dimensions.BU))
                    throw new CustomException("Dimension Business Unit not Found in Branch Setup ");
                if (String.IsNullOrEmpty(docHeader.Dimensions.LOB))
                    throw new CustomException("Dimension Line of Business not Found in Application Setup ");

                // Regular credits go to policy suspense for a policy and to proposal suspense for
                // a quotation; a document that is neither leaves COA_CODE unset.
                if (docHeader.IsPolicy)
                {
                    creditRecord.COA_CODE = ADVICE_TYPE_COA_POLICY;
                }
                else if (docHeader.IsQuotation)
                {
                    creditRecord.COA_CODE = ADVICE_TYPE_COA;
                }

                if (String.IsNullOrEmpty(docHeader.CostCenterCode))
                {
                    docHeader.CostCenterCode = DocHeaderUtilityILAS.GetCostCenterFromProduct(docHeader, command);
                    if (String.IsNullOrEmpty(docHeader.CostCenterCode)) throw new CustomException("Cost Center Not Found on Document No. " + docHeader.RefNo);
                    DocHeaderUtilityILAS.UpdateCostCenterOnDoc(docHeader, command);
                }
                creditRecord.COST_CENTER_CODE = docHeader.CostCenterCode;
                creditRecord.CURRENCY_CODE = CURRENCY_CODE_LOCAL;
                creditRecord.CREDIT_BASE_CURR = AMOUNT;
                creditRecord.CREDIT_FOREIGN_CURR = creditRecord.CREDIT_BASE_CURR * Convert.ToDouble(EXCHANGE_RATE);
                creditRecord.DEBIT_BASE_CURR = 0;
                creditRecord.DEBIT_FOREIGN_CURR = 0;
                creditRecord.EXCHANGE_RATE = float.Parse(EXCHANGE_RATE);
                creditRecord.DOCUMENT_REFERENCE = docHeader.MasterRefNo;
                creditRecord.ROW_DESCRIPTION = VOUCHER_DESCRIPTION;
                creditRecord.POLICY_YEAR = docHeader.Dimensions.POLICY_YEAR;
                creditRecord.POLICY_NO = docHeader.Dimensions.POLICY_NO;
                creditRecord.ENDORSEMENT_NO = docHeader.Dimensions.ENDORSEMENT_NO;
                creditRecord.BU = docHeader.Dimensions.BU;
                creditRecord.LOB = docHeader.Dimensions.LOB;
                creditRecord.LOCATION = docHeader.Dimensions.LOCATION;
                creditRecord.AGENT = docHeader.Dimensions.AGENT;
                creditRecord.CHANNEL = docHeader.Dimensions.CHANNEL;

                VoucherSubDetailModel[] subTemp = new VoucherSubDetailModel[1];
                VoucherSubDetailModel subDetail = new VoucherSubDetailModel();
                subDetail.COST_CENTER_CODE = docHeader.CostCenterCode;
                subDetail.COA_CODE = creditRecord.COA_CODE;
                subDetail.CURRENCY_CODE = creditRecord.CURRENCY_CODE;
                subDetail.SL_TYPE = SUBLEDGER_TYPE;
                subDetail.SL_CODE = docHeader.Dimensions.POLICY_NO;
                subDetail.DOCUMENT_REFERENCE = docHeader.RefNo;
                subDetail.DEBIT_BASE_CURR = creditRecord.DEBIT_BASE_CURR;
                subDetail.CREDIT_BASE_CURR = creditRecord.CREDIT_BASE_CURR;
                subDetail.EXCHANGE_RATE = creditRecord.EXCHANGE_RATE;
                subDetail.DEBIT_FOREIGN_CURR = creditRecord.DEBIT_FOREIGN_CURR;
                subDetail.CREDIT_FOREIGN_CURR = creditRecord.CREDIT_FOREIGN_CURR;
                subTemp[0] = subDetail;
                creditRecord.SubDetails = subTemp;

                voucherDetailList.Add(creditRecord);
                SL_CREDIT += creditRecord.CREDIT_FOREIGN_CURR;

                AdviceHeaderUtility.CheckAndInsertSubledger(voucherMaster.ORG_ID, subDetail.SL_TYPE, subDetail.SL_CODE, command);
            }

            AMOUNT = record.TOPUP_AMOUNT;
            if (AMOUNT > 0)
            {
                VoucherDetailModel creditRecord = new VoucherDetailModel();
                if (String.IsNullOrEmpty(docHeader.Dimensions.AGENT)) throw new CustomException("Primary Agent not Found on Document No. " + docHeader.RefNo);
                if (String.IsNullOrEmpty(docHeader.Dimensions.BU))
                    throw new CustomException("Dimension Business Unit not Found in Branch Setup ");
                if (String.IsNullOrEmpty(docHeader.Dimensions.LOB))
                    throw new CustomException("Dimension Line of Business not Found in Application Setup ");

                // Topup credits go to the policy topup account for a policy and to the proposal
                // topup account for any other document.
                if (docHeader.IsPolicy)
                {
                    creditRecord.COA_CODE = ADVICE_TYPE_COA_TOPUP_POLICY;
                }
                else
                {
                    creditRecord.COA_CODE = ADVICE_TYPE_COA_TOPUP;
                }
                if (String.IsNullOrEmpty(docHeader.CostCenterCode))
                {
                    docHeader.CostCenterCode = DocHeaderUtilityILAS.GetCostCenterFromProduct(docHeader, command);
                    if (String.IsNullOrEmpty(docHeader.CostCenterCode)) throw new CustomException("Cost Center Not Found on Document No. " + docHeader.RefNo);
                    DocHeaderUtilityILAS.UpdateCostCenterOnDoc(docHeader, command);
                }
                creditRecord.COST_CENTER_CODE = docHeader.CostCenterCode;
                creditRecord.CURRENCY_CODE = CURRENCY_CODE_LOCAL;
                creditRecord.CREDIT_BASE_CURR = AMOUNT;
                creditRecord.CREDIT_FOREIGN_CURR = creditRecord.CREDIT_BASE_CURR * Convert.ToDouble(EXCHANGE_RATE);
                creditRecord.DEBIT_BASE_CURR = 0;
                creditRecord.DEBIT_FOREIGN_CURR = 0;
                creditRecord.EXCHANGE_RATE = float.Parse(EXCHANGE_RATE);
                creditRecord.DOCUMENT_REFERENCE = docHeader.MasterRefNo;
                creditRecord.ROW_DESCRIPTION = VOUCHER_DESCRIPTION;
                creditRecord.POLICY_YEAR = docHeader.Dimensions.POLICY_YEAR;
                creditRecord.POLICY_NO = docHeader.Dimensions.POLICY_NO;
                creditRecord.ENDORSEMENT_NO = docHeader.Dimensions.ENDORSEMENT_NO;
                creditRecord.BU = docHeader.Dimensions.BU;
                creditRecord.LOB = docHeader.Dimensions.LOB;
                creditRecord.LOCATION = docHeader.Dimensions.LOCATION;
                creditRecord.AGENT = docHeader.Dimensions.AGENT;
                creditRecord.CHANNEL = docHeader.Dimensions.CHANNEL;

                VoucherSubDetailModel[] subTemp = new VoucherSubDetailModel[1];
                VoucherSubDetailModel subDetail = new VoucherSubDetailModel();
                subDetail.COST_CENTER_CODE = docHeader.CostCenterCode;
                subDetail.COA_CODE = creditRecord.COA_CODE;
                subDetail.CURRENCY_CODE = creditRecord.CURRENCY_CODE;
                subDetail.SL_TYPE = SUBLEDGER_TYPE;
                subDetail.SL_CODE = docHeader.Dimensions.POLICY_NO;
                subDetail.DOCUMENT_REFERENCE = docHeader.RefNo;
                subDetail.DEBIT_BASE_CURR = creditRecord.DEBIT_BASE_CURR;
                subDetail.CREDIT_BASE_CURR = creditRecord.CREDIT_BASE_CURR;
                subDetail.EXCHANGE_RATE = creditRecord.EXCHANGE_RATE;
                subDetail.DEBIT_FOREIGN_CURR = creditRecord.DEBIT_FOREIGN_CURR;
                subDetail.CREDIT_FOREIGN_CURR = creditRecord.CREDIT_FOREIGN_CURR;
                subTemp[0] = subDetail;
                creditRecord.SubDetails = subTemp;

                voucherDetailList.Add(creditRecord);
                SL_CREDIT += creditRecord.CREDIT_FOREIGN_CURR;

                AdviceHeaderUtility.CheckAndInsertSubledger(voucherMaster.ORG_ID, subDetail.SL_TYPE, subDetail.SL_CODE, command);
            }

            voucherMaster.Details = voucherDetailList.ToArray();
            // The key saved next uses the voucher's branch, type, trimmed fiscal year and number
            // in the same dash format as advice keys.
            VoucherHeaderUtility.CreateVoucher(voucherMaster, command, false);
            string CURRENT_ADVICE_KEY = new StringBuilder("").Append(voucherMaster.BRANCH_ID).Append("-").Append(voucherMaster.VOUCHER_TYPE).Append("-").Append(voucherMaster.FISCAL_YEAR.Trim()).Append("-").Append(voucherMaster.VOUCHER_NO).ToString();
            UpdateAdviceInfoOnSettlement(record, CURRENT_ADVICE_KEY, command);
            return voucherMaster;
        }

        /// <summary>
        /// Zakat counterpart of CreateMoneyTransferVoucher. It debits ZAKAT_CHARGES to the zakat
        /// payable account and credits REGULAR_AMOUNT_ZAKAT and TOPUP_AMOUNT_ZAKAT to the
        /// document's suspense accounts. DOC_REF_NO is ST-ZKT-RFND-IL- plus SETT_NO and the key
        /// goes to ADVICE_KEY_ZAKAT_REFUND. ValidateSettlement requires the two zakat parts to
        /// equal ZAKAT_CHARGES for money transfers.
        /// </summary>
        public VoucherHeaderModel CreateMoneyTransferVoucherForZakatRefund(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel record, DocumentHeaderModelILAS docHeader, OracleCommand command)
        {
            int ORG_ID = Convert.ToInt32(record.ORG_ID.ToString());
            int BRANCH_ID = Convert.ToInt32(record.BRANCH_ID.ToString());
            // Dated by SETT_DATE through the frozen-period date, not by SETT_DATE_ZAKAT.
            string DATE = DocHeaderUtilityILAS.GetFreezedPeriodDate(ORG_ID, BRANCH_ID, ProjectGlobalValues.ILASAppId, record.SETT_DATE, command);
            PeriodSetupDataModel period = PeriodSetupService.GetPeriodInfoTakaful(ORG_ID, BRANCH_ID, ProjectGlobalValues.ILASAppId, DATE, command);
            PeriodSetupService.CheckForPeriodOpenTakaful(period);
            string VOUCHER_TYPE = CacheManager.GetReserveWord("VOUCHER_TYPE_MONEY_TRANSFER");
            string VOUCHER_DESCRIPTION = "Money Transfer for Zakat Refund via Settlement No. " + record.SETT_NO.ToString() + " for document no. " + record.doc.MasterRefNo;

            VoucherHeaderModel voucherMaster = new VoucherHeaderModel()
            {
                ORG_ID = ORG_ID,
                BRANCH_ID = BRANCH_ID,
                VOUCHER_TYPE = VOUCHER_TYPE,
                FISCAL_YEAR = period.FISCAL_YEAR
            };

            voucherMaster.VOUCHER_DATE = DATE;
            voucherMaster.VOUCHER_AMOUNT = record.ZAKAT_CHARGES;
            voucherMaster.VOUCHER_DESCRIPTION = VOUCHER_DESCRIPTION;
            voucherMaster.VOUCHER_STATUS = "A";
            voucherMaster.MANUAL_TAG = "N";
            voucherMaster.DOC_REF_NO = "ST-ZKT-RFND-IL-" + record.SETT_NO.ToString();
            voucherMaster.VOUCHER_NO = VoucherHeaderUtility.GetNewDocNo(voucherMaster, command);
            voucherMaster.VOUCHER_REF_NO = VoucherHeaderUtility.GetRefNo(voucherMaster, VoucherHeaderUtility.RefNoKey, command);
            voucherMaster.CREATED_BY = UserGlobals.GetUserName();
            voucherMaster.VERIFIED_BY = UserGlobals.GetUserName();
            CheckForMoneyTransferVoucher(VOUCHER_DESCRIPTION, voucherMaster.DOC_REF_NO, command);
            List<VoucherDetailModel> voucherDetailList = new List<VoucherDetailModel>();
            string CURRENCY_CODE_LOCAL = CacheManager.GetReserveWord("LOCAL_CURRENCY_CODE");
            var ADVICE_TYPE_COA = CacheManager.GetReserveWord("IL_CODE_PROPOSAL_SUSP");
            var ADVICE_TYPE_COA_POLICY = CacheManager.GetReserveWord("IL_CODE_POLICY_SUSP");
            var ADVICE_TYPE_COA_REFUND = CacheManager.GetReserveWord("IL_CODE_ZAKAT_PAYABLE");
            var ADVICE_TYPE_COA_TOPUP = CacheManager.GetReserveWord("IL_CODE_TOPUP_PROPOSAL_SUSP");
            var ADVICE_TYPE_COA_TOPUP_POLICY = CacheManager.GetReserveWord("IL_CODE_TOPUP_POLICY_SUSP");
            var SUBLEDGER_TYPE = CacheManager.GetReserveWord("SL_TYPE_POLICY");
            string EXCHANGE_RATE = "1";

            double SL_DEBIT = 0, SL_CREDIT = 0;

            double AMOUNT = record.ZAKAT_CHARGES;
            if (AMOUNT > 0)
            {
                VoucherDetailModel debitRecord = new VoucherDetailModel();
                if (String.IsNullOrEmpty(docHeader.Dimensions.AGENT)) throw new CustomException("Primary Agent not Found on Document No. " + docHeader.RefNo);
                if (String.IsNullOrEmpty(docHeader.Dimensions.BU))
                    throw new CustomException("Dimension Business Unit not Found in Branch Setup ");
                if (String.IsNullOrEmpty(docHeader.Dimensions.LOB))
                    throw new CustomException("Dimension Line of Business not Found in Application Setup ");

                // This debit line gets no sub-detail and no sub-ledger check, unlike the two
                // credit lines below.
                debitRecord.COA_CODE = ADVICE_TYPE_COA_REFUND;
                if (String.IsNullOrEmpty(docHeader.CostCenterCode))
                {
                    docHeader.CostCenterCode = DocHeaderUtilityILAS.GetCostCenterFromProduct(docHeader, command);
                    if (String.IsNullOrEmpty(docHeader.CostCenterCode)) throw new CustomException("Cost Center Not Found on Document No. " + docHeader.RefNo);
                    DocHeaderUtilityILAS.UpdateCostCenterOnDoc(docHeader, command);
                }
                debitRecord.COST_CENTER_CODE = docHeader.CostCenterCode;
                debitRecord.CURRENCY_CODE = CURRENCY_CODE_LOCAL;
                debitRecord.CREDIT_BASE_CURR = 0;
                debitRecord.CREDIT_FOREIGN_CURR = 0;
                debitRecord.DEBIT_BASE_CURR = AMOUNT;
                debitRecord.DEBIT_FOREIGN_CURR = debitRecord.DEBIT_BASE_CURR * Convert.ToDouble(EXCHANGE_RATE);
                debitRecord.EXCHANGE_RATE = float.Parse(EXCHANGE_RATE);
                debitRecord.DOCUMENT_REFERENCE = docHeader.MasterRefNo;
                debitRecord.ROW_DESCRIPTION = VOUCHER_DESCRIPTION;
                debitRecord.POLICY_YEAR = docHeader.Dimensions.POLICY_YEAR;
                debitRecord.POLICY_NO = docHeader.Dimensions.POLICY_NO;
                debitRecord.ENDORSEMENT_NO = docHeader.Dimensions.ENDORSEMENT_NO;
                debitRecord.BU = docHeader.Dimensions.BU;
                debitRecord.LOB = docHeader.Dimensions.LOB;
                debitRecord.LOCATION = docHeader.Dimensions.LOCATION;
                debitRecord.AGENT = docHeader.Dimensions.AGENT;
                debitRecord.CHANNEL = docHeader.Dimensions.CHANNEL;

                voucherDetailList.Add(debitRecord);
                SL_DEBIT += debitRecord.DEBIT_FOREIGN_CURR;
            }

            AMOUNT = record.REGULAR_AMOUNT_ZAKAT;
            if (AMOUNT > 0)
            {
                VoucherDetailModel creditRecord = new VoucherDetailModel();
                if (String.IsNullOrEmpty(docHeader.Dimensions.AGENT)) throw new CustomException("Primary Agent not Found on Document No. " + docHeader.RefNo);
                if (String.IsNullOrEmpty(docHeader.Dimensions.BU))
                    throw new CustomException("Dimension Business Unit not Found in Branch Setup ");
                if (String.IsNullOrEmpty(docHeader.Dimensions.LOB))
                    throw new CustomException("Dimension Line of Business not Found in Application Setup ");

                if (docHeader.IsPolicy)
                {
                    creditRecord.COA_CODE = ADVICE_TYPE_COA_POLICY;
                }
                else if (docHeader.IsQuotation)
                {
                    creditRecord.COA_CODE = ADVICE_TYPE_COA;
                }

                if (String.IsNullOrEmpty(docHeader.CostCenterCode))
                {
                    docHeader.CostCenterCode = DocHeaderUtilityILAS.GetCostCenterFromProduct(docHeader, command);
                    if (String.IsNullOrEmpty(docHeader.CostCenterCode)) throw new CustomException("Cost Center Not Found on Document No. " + docHeader.RefNo);
                    DocHeaderUtilityILAS.UpdateCostCenterOnDoc(docHeader, command);
                }
                creditRecord.COST_CENTER_CODE = docHeader.CostCenterCode;
                creditRecord.CURRENCY_CODE = CURRENCY_CODE_LOCAL;
                creditRecord.CREDIT_BASE_CURR = AMOUNT;
                creditRecord.CREDIT_FOREIGN_CURR = creditRecord.CREDIT_BASE_CURR * Convert.ToDouble(EXCHANGE_RATE);
                creditRecord.DEBIT_BASE_CURR = 0;
                creditRecord.DEBIT_FOREIGN_CURR = 0;
                creditRecord.EXCHANGE_RATE = float.Parse(EXCHANGE_RATE);
                creditRecord.DOCUMENT_REFERENCE = docHeader.MasterRefNo;
                creditRecord.ROW_DESCRIPTION = VOUCHER_DESCRIPTION;
                creditRecord.POLICY_YEAR = docHeader.Dimensions.POLICY_YEAR;
                creditRecord.POLICY_NO = docHeader.Dimensions.POLICY_NO;
                creditRecord.ENDORSEMENT_NO = docHeader.Dimensions.ENDORSEMENT_NO;
                creditRecord.BU = docHeader.Dimensions.BU;
                creditRecord.LOB = docHeader.Dimensions.LOB;
                creditRecord.LOCATION = docHeader.Dimensions.LOCATION;
                creditRecord.AGENT = docHeader.Dimensions.AGENT;
                creditRecord.CHANNEL = docHeader.Dimensions.CHANNEL;

                VoucherSubDetailModel[] subTemp = new VoucherSubDetailModel[1];
                VoucherSubDetailModel subDetail = new VoucherSubDetailModel();
                subDetail.COST_CENTER_CODE = docHeader.CostCenterCode;
                subDetail.COA_CODE = creditRecord.COA_CODE;
                subDetail.CURRENCY_CODE = creditRecord.CURRENCY_CODE;
                subDetail.SL_TYPE = SUBLEDGER_TYPE;
                subDetail.SL_CODE = docHeader.Dimensions.POLICY_NO;
                subDetail.DOCUMENT_REFERENCE = docHeader.RefNo;
                subDetail.DEBIT_BASE_CURR = creditRecord.DEBIT_BASE_CURR;
                subDetail.CREDIT_BASE_CURR = creditRecord.CREDIT_BASE_CURR;
                subDetail.EXCHANGE_RATE = creditRecord.EXCHANGE_RATE;
                subDetail.DEBIT_FOREIGN_CURR = creditRecord.DEBIT_FOREIGN_CURR;
                subDetail.CREDIT_FOREIGN_CURR = creditRecord.CREDIT_FOREIGN_CURR;
                subTemp[0] = subDetail;
                creditRecord.SubDetails = subTemp;

                voucherDetailList.Add(creditRecord);
                SL_CREDIT += creditRecord.CREDIT_FOREIGN_CURR;

                AdviceHeaderUtility.CheckAndInsertSubledger(voucherMaster.ORG_ID, subDetail.SL_TYPE, subDetail.SL_CODE, command);
            }

            AMOUNT = record.TOPUP_AMOUNT_ZAKAT;
            if (AMOUNT > 0)
            {
                VoucherDetailModel creditRecord = new VoucherDetailModel();
                if (String.IsNullOrEmpty(docHeader.Dimensions.AGENT)) throw new CustomException("Primary Agent not Found on Document No. " + docHeader.RefNo);
                if (String.IsNullOrEmpty(docHeader.Dimensions.BU))
                    throw new CustomException("Dimension Business Unit not Found in Branch Setup ");
                if (String.IsNullOrEmpty(docHeader.Dimensions.LOB))
                    throw new CustomException("Dimension Line of Business not Found in Application Setup ");

                if (docHeader.IsPolicy)
                {
                    creditRecord.COA_CODE = ADVICE_TYPE_COA_TOPUP_POLICY;
                }
                else
                {
                    creditRecord.COA_CODE = ADVICE_TYPE_COA_TOPUP;
                }
                if (String.IsNullOrEmpty(docHeader.CostCenterCode))
                {
                    docHeader.CostCenterCode = DocHeaderUtilityILAS.GetCostCenterFromProduct(docHeader, command);
                    if (String.IsNullOrEmpty(docHeader.CostCenterCode)) throw new CustomException("Cost Center Not Found on Document No. " + docHeader.RefNo);
                    DocHeaderUtilityILAS.UpdateCostCenterOnDoc(docHeader, command);
                }
                creditRecord.COST_CENTER_CODE = docHeader.CostCenterCode;
                creditRecord.CURRENCY_CODE = CURRENCY_CODE_LOCAL;
                creditRecord.CREDIT_BASE_CURR = AMOUNT;
                creditRecord.CREDIT_FOREIGN_CURR = creditRecord.CREDIT_BASE_CURR * Convert.ToDouble(EXCHANGE_RATE);
                creditRecord.DEBIT_BASE_CURR = 0;
                creditRecord.DEBIT_FOREIGN_CURR = 0;
                creditRecord.EXCHANGE_RATE = float.Parse(EXCHANGE_RATE);
                creditRecord.DOCUMENT_REFERENCE = docHeader.MasterRefNo;
                creditRecord.ROW_DESCRIPTION = VOUCHER_DESCRIPTION;
                creditRecord.POLICY_YEAR = docHeader.Dimensions.POLICY_YEAR;
                creditRecord.POLICY_NO = docHeader.Dimensions.POLICY_NO;
                creditRecord.ENDORSEMENT_NO = docHeader.Dimensions.ENDORSEMENT_NO;
                creditRecord.BU = docHeader.Dimensions.BU;
                creditRecord.LOB = docHeader.Dimensions.LOB;
                creditRecord.LOCATION = docHeader.Dimensions.LOCATION;
                creditRecord.AGENT = docHeader.Dimensions.AGENT;
                creditRecord.CHANNEL = docHeader.Dimensions.CHANNEL;

                VoucherSubDetailModel[] subTemp = new VoucherSubDetailModel[1];
                VoucherSubDetailModel subDetail = new VoucherSubDetailModel();
                subDetail.COST_CENTER_CODE = docHeader.CostCenterCode;
                subDetail.COA_CODE = creditRecord.COA_CODE;
                subDetail.CURRENCY_CODE = creditRecord.CURRENCY_CODE;
                subDetail.SL_TYPE = SUBLEDGER_TYPE;
                subDetail.SL_CODE = docHeader.Dimensions.POLICY_NO;
                subDetail.DOCUMENT_REFERENCE = docHeader.RefNo;
                subDetail.DEBIT_BASE_CURR = creditRecord.DEBIT_BASE_CURR;
                subDetail.CREDIT_BASE_CURR = creditRecord.CREDIT_BASE_CURR;
                subDetail.EXCHANGE_RATE = creditRecord.EXCHANGE_RATE;
                subDetail.DEBIT_FOREIGN_CURR = creditRecord.DEBIT_FOREIGN_CURR;
                subDetail.CREDIT_FOREIGN_CURR = creditRecord.CREDIT_FOREIGN_CURR;
                subTemp[0] = subDetail;
                creditRecord.SubDetails = subTemp;

                voucherDetailList.Add(creditRecord);
                SL_CREDIT += creditRecord.CREDIT_FOREIGN_CURR;

                AdviceHeaderUtility.CheckAndInsertSubledger(voucherMaster.ORG_ID, subDetail.SL_TYPE, subDetail.SL_CODE, command);
            }

            voucherMaster.Details = voucherDetailList.ToArray();
            VoucherHeaderUtility.CreateVoucher(voucherMaster, command, false);
            string CURRENT_ADVICE_KEY = new StringBuilder("").Append(voucherMaster.BRANCH_ID).Append("-").Append(voucherMaster.VOUCHER_TYPE).Append("-").Append(voucherMaster.FISCAL_YEAR.Trim()).Append("-").Append(voucherMaster.VOUCHER_NO).ToString();
            UpdateZakatAdviceInfoOnSettlement(record, CURRENT_ADVICE_KEY, command);
            return voucherMaster;
        }

        /// <summary>
        /// Lists a settlement's attachments for one application with two setup descriptions,
        /// ATTACHMENT TYPE via ATTACHMENT_TYPE and DOCUMENT FOR via DOCUMENT_FOR, both matched by
        /// abbreviation. These are inner joins written in the where clause, so an attachment whose
        /// type or purpose has no setup entry is dropped.
        /// </summary>
        public DataTable GetSavedAttachments(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel model)
        {
            StringBuilder query = new StringBuilder("select ");
            query.Append(" a.ORG_ID, a.BRANCH_ID, a.SETT_NO, a.APPLICATION_ID,a.FILE_PATH,a.ATTACHMENT_CODE,a.ATTACHMENT_TYPE ");
            query.Append(" ,a.ATTACHMENT_DESC,c.DESCRIPTION Attachment_Description,e.DESCRIPTION DocForDescription");
            query.Append(" ,e.ABBREVIATION,a.DOCUMENT_FOR,a.CREATED_BY,to_char(a.CREATION_DATE,'dd/mm/yyyy hh:mi:ss AM') CREATION_DATE ");
            query.Append(" from IL_DOC_ATTACH_SETT_T a,GEN_PARAM_SETUPHD_T b, GEN_PARAM_SETUP_DTL_T c ,GEN_PARAM_SETUPHD_T d, GEN_PARAM_SETUP_DTL_T e ");
            query.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            query.Append(" and a.APPLICATION_ID=").Append(model.APPLICATION_ID).Append(" ");
            query.Append(" and b.SETUP_NAME='ATTACHMENT TYPE' and b.ORG_ID = a.ORG_ID ");
            query.Append(" and b.ORG_ID = c.ORG_ID and b.SETUP_ID = c.SETUP_ID ");
            query.Append(" and b.APPLICATION_ID = c.APPLICATION_ID and c.ABBREVIATION = a.ATTACHMENT_TYPE ");
            query.Append(" and d.SETUP_NAME='DOCUMENT FOR' and d.ORG_ID = a.ORG_ID ");
            query.Append(" and d.ORG_ID = e.ORG_ID and d.SETUP_ID = e.SETUP_ID ");
            query.Append(" and d.APPLICATION_ID = e.APPLICATION_ID and e.ABBREVIATION = a.DOCUMENT_FOR ");
            query.Append(" order by a.ATTACHMENT_CODE");
            return DB.ExecuteQuery(query.ToString(), model.GetWhereParams);
        }

        /// <summary>
        /// Reads ZAKAT_REFUND_DAYS for the document's product from the sub product setup; an empty
        /// table means no setup row exists.
        /// </summary>
        public DataTable GetZakatRefundDays(DocumentHeaderModelILAS model)
        {

            OracleParameter[] savedParameter = {new OracleParameter("ORG_ID", model.OrgId),
                                                 new OracleParameter("MAIN_PRODUCT_CODE",model.MainProductCode),
                                                 new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode)
                                            };
            StringBuilder queryRecord = new StringBuilder();
            queryRecord.Append("select ZAKAT_REFUND_DAYS");
            queryRecord.Append(" FROM GLAS_SUB_PRODUCT_SETUP_T ");
            queryRecord.Append(" where ORG_ID=:ORG_ID  and MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE and SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE");
            return DB.ExecuteQuery(queryRecord.ToString(), savedParameter);
        }

        /// <summary>
        /// Returns the year-wise surrender charges rate table for the document's product at its
        /// current policy year. The policy year and basic benefit are worked out from the passed
        /// model first. If CommDate is empty, the document is then reloaded and the allocation
        /// model is built from the reloaded object. Only the table is returned; the single current
        /// rate is dropped.
        /// </summary>
        public DataTable GetSurrenderChargesRate(DocumentHeaderModelILAS model, string SettContributionType)
        {
            DocAllocationService service = new DocAllocationService();
            int allocationType = DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION;
            int policyYear = service.GetCurrentPolicyYear(model, allocationType);
            model.BasicBenefitCode = DocHeaderUtilityILAS.GetBasicBenefitCode(model).BENEFIT_CODE;
            if (string.IsNullOrEmpty(model.CommDate)) model = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, model.RecordType, model.DocType, null, false, true);
            AllocationProcessDataModel allocationModel = new AllocationProcessDataModel()
            {
                BasicBenefitCode = model.BasicBenefitCode,
                PolicyYear = policyYear,
                IssueDate = model.CommDate
            };
            var (CurrentRate, rateDt) = RatingService.GetProductWiseRateWithDT(model.OrgId, model.MainProductCode, model.SubProductCode, allocationModel, ProjectGlobalValues.RATE_TYPE_YEAR_WISE_SURRENDER_CHARGES);
            return rateDt;
        }
        /// <summary>
        /// Same steps as GetSurrenderChargesRate, but with RATE_TYPE_LAPSE.
        /// </summary>
        public DataTable GetLapseChargesRate(DocumentHeaderModelILAS model)
        {
            DocAllocationService service = new DocAllocationService();
            int allocationType = DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION;
            int policyYear = service.GetCurrentPolicyYear(model, allocationType);
            model.BasicBenefitCode = DocHeaderUtilityILAS.GetBasicBenefitCode(model).BENEFIT_CODE;
            if (string.IsNullOrEmpty(model.CommDate)) model = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, model.RecordType, model.DocType, null, false, true);
            AllocationProcessDataModel allocationModel = new AllocationProcessDataModel()
            {
                BasicBenefitCode = model.BasicBenefitCode,
                PolicyYear = policyYear,
                IssueDate = model.CommDate
            };
            var (CurrentRate, rateDt) = RatingService.GetProductWiseRateWithDT(model.OrgId, model.MainProductCode, model.SubProductCode, allocationModel, ProjectGlobalValues.RATE_TYPE_LAPSE);
            return rateDt;
        }

        /// <summary>
        /// Lists original, first-issue, unendorsed documents of the ILAS application for a branch
        /// whose POLICY_POSTED is N, with status, decision, client and alteration details. A
        /// nonzero model.SETT_NO restricts the list to the document that settlement references.
        /// </summary>
        public DataTable GetPostedPolicies(CommonParamsDataModel model)
        {
            string ILAS_APP_ID = CacheManager.GetReserveWord("ILAS_APP_ID");
            StringBuilder tableName = new StringBuilder("IL_DOC_HEADER_T a  ");
            tableName.Append(" left outer join IL_DOC_STATUS_SETUP_T c on (a.ORG_ID = c.ORG_ID and a.UNDWT_STATUS = c.STATUS_CODE) ");
            tableName.Append(" left outer join IL_DECISION_SETUP_T d on (a.ORG_ID = d.ORG_ID and a.UNDWT_DECISION = d.DECISION_CODE) ");
            tableName.Append(" left outer join GLAS_CLIENT_SETUP_T f on (a.ORG_ID = f.ORG_ID and a.CLIENT_CODE = f.CLIENT_CODE) ");
            tableName.Append(" left outer join GLAS_ALTERATION_TYPE_SETUP_T T on (T.ORG_ID=a.ORG_ID AND t.application_id = a.application_id and t.ALTERATION_TYPE=a.ALTERATION_TYPE) ");
            tableName.Append(", GLAS_SUB_PRODUCT_SETUP_T b");

            StringBuilder whereCondition = new StringBuilder("where  a.ORG_ID=b.ORG_ID and a.APPLICATION_ID = b.APPLICATION_ID and  a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE AND a.ORG_ID =").Append(model.OrgId);
            whereCondition.Append("  and a.BRANCH_ID=").Append(model.BranchId).Append(" AND a.ISSUE_COUNT=1 and a.ENDORSEMENT_NO =0 and a.MASTER_REF_NO is not null and a.DOC_REFERENCE_KEY is not null  ");
            // POSTING_TAG Y is required only when DOCUMENT_TYPE is P; other document types pass
            // this condition regardless of the tag.
            whereCondition.Append("  AND (a.POSTING_TAG='Y' or a.DOCUMENT_TYPE <> 'P') and a.APPLICATION_ID='").Append(ILAS_APP_ID).Append("' and a.RECORD_TYPE= 'O' AND (").Append(DBSyntax.NVL).Append("(POLICY_POSTED,'N')='N') ");
            // The exists clause matches the settlement's PMD_REF_NO to the header's MASTER_REF_NO
            // within the same organisation and branch.
            if(model.SETT_NO != 0){
                whereCondition.Append(" and exists (select 'y' from IL_DOC_SETTLEMENT_HD_T R");
                whereCondition.Append(" where ");
                whereCondition.Append(" R.ORG_ID = a.ORG_ID ");
                whereCondition.Append(" AND R.BRANCH_ID = a.BRANCH_ID ");
                whereCondition.Append(" AND R.SETT_NO =").Append(model.SETT_NO).Append(" ");
                whereCondition.Append(" AND R.PMD_REF_NO = a.MASTER_REF_NO ) ");
            }
            whereCondition.Append(" order by a.DOCUMENT_YEAR,a.DOCUMENT_NO");

            StringBuilder selectCol = new StringBuilder("a.ORG_ID, a.BRANCH_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO, a.REVISED_TAG,a.REJECTED_TAG");
            selectCol.Append(", a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.BASE_DOC_NO,a.BASE_DOC_NO_KEY");
            selectCol.Append(",a.POSTING_TAG, a.CLIENT_CODE, a.CNIC_NO, a.APPLICATION_ID, ").Append(DBSyntax.NVL).Append("(a.PAYER_SAME_TAG,'Y') PAYER_SAME_TAG");
            selectCol.Append(",a.DOC_REFERENCE_NO, b.DESCRIPTION");
            selectCol.Append(",a.REMARKS, a.PREMIUM_BASIS, a.PRODUCER_CODE, a.CURRENCY_CODE, a.PAYMENT_MODE");
            selectCol.Append(", a.WAKALA_FEE, a.LOADING_OVRD_RATE, a.LOADING_RATE, a.POLICY_FEE, a.OVERRIDING_RATE, a.EXCHANGE_RATE");
            selectCol.Append(",a.LOADING_RATE, a.SUB_DOCUMENT_NO, a.ISSUE_COUNT, a.CREATED_BY ");
            selectCol.Append(",a.SUB_PRODUCT_CODE, a.STANDARD_TREATY ");
            selectCol.Append(",to_char(NEXT_DUE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') NEXT_DUE_DATE");
            selectCol.Append(",to_char(QUOTATION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') QUOTATION_DATE");
            selectCol.Append(",to_char(a.CREATION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') CREATION_DATE");
            selectCol.Append(",to_char(a.DOB1,'").Append(DateFormats.DD_MM_YYYY).Append("') DOB1");
            selectCol.Append(",to_char(a.DOB2,'").Append(DateFormats.DD_MM_YYYY).Append("') DOB2");
            selectCol.Append(",to_char(a.ISSUE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') ISSUE_DATE");
            selectCol.Append(",to_char(a.ISSUE_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') ISSUE_DATE_DISPLAY");
            selectCol.Append(",to_char(a.COMM_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') COMM_DATE");
            selectCol.Append(",to_char(a.COMM_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') COMM_DATE_DISPLAY");
            selectCol.Append(",to_char(a.PROPOSAL_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') PROPOSAL_DATE");
            selectCol.Append(",to_char(a.DOC_DISPATCH_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') DOC_DISPATCH_DATE");
            selectCol.Append(",to_char(a.DOC_RECEIVE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') DOC_RECEIVE_DATE");
            selectCol.Append(",to_char(a.RECEIVE_ACK_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') RECEIVE_ACK_DATE");
            selectCol.Append(",to_char(a.CANCELLATION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') CANCELLATION_DATE");
            selectCol.Append(",to_char(a.CANCEL_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') CANCEL_DATE");
            selectCol.Append(",to_char(a.ALTERATION_ISSUE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') ALTERATION_ISSUE_DATE");
            selectCol.Append(",to_char(a.ALTERATION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') ALTERATION_DATE");
            // SORT_ID joins the day, month and year text of CREATION_DATE; it is returned to the
            // caller, while the query itself orders by DOCUMENT_YEAR and DOCUMENT_NO.
            selectCol.Append(", to_char(a.CREATION_DATE,'dd')||to_char(a.CREATION_DATE,'mm')||to_char(a.CREATION_DATE,'yyyy') SORT_ID");
            selectCol.Append(",a.SECOND_LIFE,a.NAME1, a.NAME2, a.AGE1, a.AGE2, a.GENDER1, a.GENDER2, a.POLICY_TERM, a.SUM_COVERED, a.SUM_COVERED_INDEX");
            selectCol.Append(", a.CONTRIBUTION_INDEX, a.BASIC_CONTRIBUTION, a.GROSS_CONTRIBUTION, a.NET_CONTRIBUTION, a.MASTER_REF_NO MASTER_REF_NO ");
            selectCol.Append(",a.COVER_MULTIPLE, a.CONT_MARGIN, a.LAST_AGE_INDEX, a.EXPECTED_CLAIM, a.INVESTMENT_INCOME,a.BID_OFFER, a.BASIC_CONTRIBUTION_MODAL");
            selectCol.Append(", a.SUM_COVERED_MODAL, a.UNDWT_STATUS, c.STATUS_DESC, d.DECISION_DESC, a.CONVERT_TAG, a.CONVERTED_POLICY_NO, a.SUBMIT_TAG");
            selectCol.Append(", a.UNDWT_DECISION,a.RISK_PROFILE, a.CONTRIBUTION_TYPE, a.RISK_PROFILE_COMMENTS, a.CUSTOMER_PROFILE_COMMENTS, a.ADVANCE_AMOUNT, a.PAYMENT_TERM ");
            selectCol.Append(", f.CLIENT_DESC, f.CLIENT_TYPE, a.ILLUSTRATION_REF_NO,a.ILLUSTRATION_REF_NO_KEY,a.CHANNEL_ID, a.MODEL_ID, a.AGENT_ID, a.PARTNER_ID,a.TOPUP_AMOUNT,a.TOTAL_CONTRIBUTION_MODAL ");
            selectCol.Append(",a.ALTERATION_TYPE,t.DESCRIPTION alteration, a.CANCELLATION_TYPE, a.CHARGEABLE_FROM, a.CHARGEABLE_AMOUNT,a.CANCEL_TAG, a.CANCEL_BY, a.POLICY_POSTED,a.CONSIGNMENT_NO,a.CANCELLATION_REMARKS ");
            string sqlquery = new StringBuilder("select ").Append(selectCol).Append(" from ").Append(tableName).Append(" ").Append(whereCondition).ToString();
            return DB.ExecuteQuery(sqlquery);
        }

        /// <summary>
        /// Each attachment saver opens its own transaction and stores only the given path string on
        /// the settlement row, with audit columns.
        /// </summary>
        public static void SaveZakatExcemptionAttachment(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel model, string file_path)
        {
            TransactionHandler tansHand = new TransactionHandler();
            TransactionHandler.TransactionBody tans = delegate (OracleCommand command)
            {
                List<OracleParameter> updateParams = new List<OracleParameter>();
                updateParams.Add(new OracleParameter("ATTACHMENT_ZAKAT_EXCEMPTION", file_path));
                updateParams.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
                updateParams.Add(new OracleParameter("LAST_UPDATE_DATE", DateTime.Now));
                DB.UpdateRecord("IL_DOC_SETTLEMENT_HD_T", updateParams.ToArray(), model.GetWhereParams, command);
            };
            tansHand.ExecuteTransaction(tans);
        }

        /// <summary>
        /// Stores the zakat refund exemption attachment path in ATTACHMENT_ZAKAT_EXEMPT_ZAKAT,
        /// separate from the settlement's own exemption attachment.
        /// </summary>
        public static void SaveZakatExcemptionAttachment_Zakat(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel model, string file_path)
        {
            TransactionHandler tansHand = new TransactionHandler();
            TransactionHandler.TransactionBody tans = delegate (OracleCommand command)
            {
                List<OracleParameter> updateParams = new List<OracleParameter>();
                updateParams.Add(new OracleParameter("ATTACHMENT_ZAKAT_EXEMPT_ZAKAT", file_path));
                updateParams.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
                updateParams.Add(new OracleParameter("LAST_UPDATE_DATE", DateTime.Now));
                DB.UpdateRecord("IL_DOC_SETTLEMENT_HD_T", updateParams.ToArray(), model.GetWhereParams, command);
            };
            tansHand.ExecuteTransaction(tans);
        }

        /// <summary>
        /// Stores the general settlement attachment path; GetHeaderSavedData returns it trimmed.
        /// </summary>
        public static void SaveSettlementAttachment(FenleRex.WelneLix.Models.ILAS.SettlementEntryILDataModel model, string file_path)
        {
            TransactionHandler tansHand = new TransactionHandler();
            TransactionHandler.TransactionBody tans = delegate (OracleCommand command)
            {
                List<OracleParameter> updateParams = new List<OracleParameter>();
                updateParams.Add(new OracleParameter("SETTLEMENT_ATTACHMENT", file_path));
                updateParams.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
                updateParams.Add(new OracleParameter("LAST_UPDATE_DATE", DateTime.Now));
                DB.UpdateRecord("IL_DOC_SETTLEMENT_HD_T", updateParams.ToArray(), model.GetWhereParams, command);
            };
            tansHand.ExecuteTransaction(tans);
        }

    }
}
