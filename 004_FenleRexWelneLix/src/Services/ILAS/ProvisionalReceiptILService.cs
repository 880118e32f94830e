/*
 * Manages receipts recorded against insurance documents, across a receipt header (IL_PR_HEADER_T),
 * its detail rows (IL_PR_DETAIL_T) and the document headers they reference (IL_DOC_HEADER_T).
 * Lookup queries feed the entry screens, and the save and update methods write detail rows.
 * ClearReceipt then adds the received amounts to the documents, builds a balanced GL voucher,
 * stamps the header status and runs the posting matrix. UpdateBulkReversal undoes a clearance: it
 * subtracts the amounts again, reverses the voucher found by PR_REF_NO and marks the header
 * OR-REVERSED. Every write method takes an OracleCommand, or passes a body to TransactionHandler,
 * so the statements of one operation share a single command.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.GLApp;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.ILAS
{
    /// <summary>
    /// Holds no per-call state apart from two helper services. Each write operation builds its SQL,
    /// binds parameters by name and runs them on the command that TransactionHandler supplies to
    /// the body delegate.
    /// </summary>
    public class ProvisionalReceiptILService
    {
        /// <summary>
        /// Used only by UpdateBulkReversal, to reverse the clearance voucher of each receipt.
        /// </summary>
        GLService GLService = new GLService();
        /// <summary>
        /// Used only by UpdateBulkReversal, to look up the reverse voucher type that matches the
        /// original voucher type.
        /// </summary>
        KnockOffPaymentService paymentService = new KnockOffPaymentService();
        /// <summary>
        /// Returns the candidate documents that can be added to a receipt. These are document
        /// headers for the org and branch that have a master reference, a non-zero basic
        /// contribution, POLICY_POSTED not 'Y' and endorsement 0, taken at their highest issue
        /// count. Documents already on the receipt given by model.PRReceiptIL are left out, so
        /// model.PRReceiptIL must not be null.
        /// </summary>
        public DataTable GetLookUpForEntry(CommonParamsDataModel model)
        {
            StringBuilder baseQry = new StringBuilder("IL_DOC_HEADER_T TK");
            // rownum is assigned before the ORDER BY at the end of the where clause, so sr_no
            // follows retrieval order and not the sorted document_type order.
            StringBuilder colNames = new StringBuilder("rownum as sr_no ");
            colNames.Append(" , ");
            colNames.Append(DocHeaderUtilityILAS.GetPKColsForInsert());
            colNames.Append(" ,MASTER_REF_NO ,ADVANCE_AMOUNT,TOPUP_AMOUNT,ISSUE_COUNT,DOC_REFERENCE_NO ");
            colNames.Append(" , to_char(ISSUE_DATE,'DD-MM-yyyy') as ISSUE_DATE, ");
            // For DOCUMENT_TYPE 'P' the due date is the earliest due date among installments whose
            // POSTING_TAG is not 'Y'; other types show COMM_DATE. Example: installments due 01-02
            // and 01-03 with the first already posted give 01-03. The DD-MM-yyyy text is the
            // format SaveProvisonalReceiptDetail later parses back.
            colNames.Append(" CASE WHEN DOCUMENT_TYPE<>'P' THEN to_char(COMM_DATE, 'DD-MM-yyyy') ELSE (select to_char(min(DUE_DATE), 'DD-MM-yyyy') AS DUE_DATE from IL_DOC_INSTALLMENTS_T inst where inst.ORG_ID = tk.ORG_ID   and inst.BRANCH_ID = tk.BRANCH_ID and inst.MAIN_PRODUCT_CODE = tk.MAIN_PRODUCT_CODE ");
            colNames.Append(" and inst.SUB_PRODUCT_CODE = tk.SUB_PRODUCT_CODE and inst.TAKAFUL_TYPE = tk.TAKAFUL_TYPE and inst.DOCUMENT_TYPE = tk.DOCUMENT_TYPE and inst.DOCUMENT_NO = tk.DOCUMENT_NO");
            colNames.Append(" and inst.RECORD_TYPE = tk.RECORD_TYPE  and inst.DOCUMENT_YEAR = tk.DOCUMENT_YEAR  and inst.ISSUE_COUNT = tk.ISSUE_COUNT and inst.ENDORSEMENT_NO = tk.ENDORSEMENT_NO");
            colNames.Append(" and inst.APPLICATION_ID = tk.APPLICATION_ID and " + DBSyntax.NVL + "(inst.POSTING_TAG, 'N') <> 'Y') END due_date, ");
            // GROSS_PREMIUM is chosen the same way: type 'P' takes the smallest
            // BASIC_CONTRIBUTION_MODAL among unposted installments, and other types take
            // TOTAL_CONTRIBUTION_MODAL. If every installment is posted, both subqueries return
            // null for that row.
            colNames.Append(" CASE WHEN DOCUMENT_TYPE<>'P' THEN TOTAL_CONTRIBUTION_MODAL ELSE (select min(to_number(BASIC_CONTRIBUTION_MODAL)) from IL_DOC_INSTALLMENTS_T inst where inst.ORG_ID = tk.ORG_ID   and inst.BRANCH_ID = tk.BRANCH_ID and inst.MAIN_PRODUCT_CODE = tk.MAIN_PRODUCT_CODE ");
            colNames.Append(" and inst.SUB_PRODUCT_CODE = tk.SUB_PRODUCT_CODE and inst.TAKAFUL_TYPE = tk.TAKAFUL_TYPE and inst.DOCUMENT_TYPE = tk.DOCUMENT_TYPE and inst.DOCUMENT_NO = tk.DOCUMENT_NO");
            colNames.Append(" and inst.RECORD_TYPE = tk.RECORD_TYPE  and inst.DOCUMENT_YEAR = tk.DOCUMENT_YEAR  and inst.ISSUE_COUNT = tk.ISSUE_COUNT and inst.ENDORSEMENT_NO = tk.ENDORSEMENT_NO");
            colNames.Append(" and inst.APPLICATION_ID = tk.APPLICATION_ID and " + DBSyntax.NVL + "(inst.POSTING_TAG, 'N') <> 'Y') END GROSS_PREMIUM ");

            List<OracleParameter> paramList = new List<OracleParameter>();
            // ORG_ID and BRANCH_ID are written into the SQL text as literals. Only the client
            // code, the dates and the receipt keys are bound parameters.
            StringBuilder whereClause = new StringBuilder(" where ORG_ID='" + model.OrgId + "' ");
            whereClause.Append(" and BRANCH_ID='" + model.BranchId + "' ");
            if (!String.IsNullOrEmpty(model.SubledgerAccountCode))
            {
                whereClause.Append(" and CLIENT_CODE=:CLIENT_CODE ");
                paramList.Add(new OracleParameter("CLIENT_CODE", model.SubledgerAccountCode));
            }
            // The date range applies only when both ends are given. A single date on its own is
            // ignored and no date filter is added.
            if (!String.IsNullOrEmpty(model.FromDate) && !String.IsNullOrEmpty(model.ToDate))
            {
                whereClause.Append(" AND TRUNC(ISSUE_DATE)  ");
                whereClause.Append(" BETWEEN TO_DATE(:FROM_DATE,'" + DateFormats.DD_MM_YYYY + "')  ");
                whereClause.Append(" AND TO_DATE(:TO_DATE,'" + DateFormats.DD_MM_YYYY + "')");
                paramList.Add(new OracleParameter("FROM_DATE", model.FromDate.ToLower()));
                paramList.Add(new OracleParameter("TO_DATE", model.ToDate.ToLower()));
            }
            whereClause.Append(" AND MASTER_REF_NO is not null  ");
            whereClause.Append(" and " + DBSyntax.NVL + "(BASIC_CONTRIBUTION,0) <> 0  ");
            whereClause.Append(" AND " + DBSyntax.NVL + "(POLICY_POSTED,'N')='N'  ");
            // Type 'P' documents qualify only once their POSTING_TAG is 'Y'. Other document types
            // pass whatever their tag is.
            whereClause.Append(" AND ( " + DBSyntax.NVL + "(posting_tag,'N')='Y' OR DOCUMENT_TYPE <>'P')  ");
            whereClause.Append(" AND ENDORSEMENT_NO=0 ");
            // Correlated on every key column except ISSUE_COUNT, so only the latest issue of each
            // document appears.
            whereClause.Append(" and ISSUE_COUNT = ( SELECT MAX(ISSUE_COUNT) FROM IL_DOC_HEADER_T DH  ");
            whereClause.Append(" WHERE DH.ORG_ID = tk.ORG_ID AND DH.BRANCH_ID = tk.BRANCH_ID AND DH.MAIN_PRODUCT_CODE = tk.MAIN_PRODUCT_CODE AND DH.SUB_PRODUCT_CODE = tk.SUB_PRODUCT_CODE AND DH.TAKAFUL_TYPE = tk.TAKAFUL_TYPE AND DH.DOCUMENT_TYPE = tk.DOCUMENT_TYPE AND DH.DOCUMENT_NO = tk.DOCUMENT_NO ");
            whereClause.Append(" AND DH.RECORD_TYPE = tk.RECORD_TYPE AND DH.DOCUMENT_YEAR = tk.DOCUMENT_YEAR AND DH.ENDORSEMENT_NO = tk.ENDORSEMENT_NO AND DH.APPLICATION_ID = tk.APPLICATION_ID )");
            // Excludes documents that already have a detail row on this receipt number, month and
            // year. A document can therefore be picked again on a different receipt, but not twice
            // on the same one.
            whereClause.Append(" AND NOT EXISTS (SELECT 'X' FROM IL_PR_DETAIL_T RD WHERE RD.ORG_ID=TK.ORG_ID AND RD.BRANCH_ID=TK.BRANCH_ID AND RD.GDH_DOC_REFERENCE_NO=TK.DOC_REFERENCE_NO AND RD.RECEIPT_NO=:RECEIPT_NO AND RD.PR_MONTH=:PR_MONTH AND RD.PR_YEAR=:PR_YEAR)");
            // Null receipt keys are bound as DBNull. The equality in the NOT EXISTS then never
            // matches, so no document is excluded.
            paramList.Add(new OracleParameter("RECEIPT_NO", (object)model.PRReceiptIL.RECEIPT_NO ?? DBNull.Value));
            paramList.Add(new OracleParameter("PR_MONTH", (object)model.PRReceiptIL.PR_MONTH ?? DBNull.Value));
            paramList.Add(new OracleParameter("PR_YEAR", (object)model.PRReceiptIL.PR_YEAR ?? DBNull.Value));
            whereClause.Append(" order by document_type,DOC_REFERENCE_NO ");
            String strQuery = new StringBuilder("select ").Append(colNames.ToString()).Append(" from ").Append(baseQry.ToString()).Append(" ").Append(whereClause.ToString()).ToString();
            return DB.ExecuteQuery(strQuery, paramList.ToArray());
        }
        /// <summary>
        /// Loads the saved header of one receipt. The same GetWhereILParams array builds the WHERE
        /// text and supplies the bound values, so both come from one place and stay in step.
        /// </summary>
        public DataTable GetSavedHeaderData(ProvisionalReceiptILHeaderModel record)
        {
            StringBuilder Query = new StringBuilder("select ");
            Query.Append(DBSyntax.NVL).Append("(LOCK_CHECK,'N') LOCK_CHECK");
            Query.Append(", SL_TYPE,SL_CODE,POLICY,BANK_CODE,BRANCH_CODE,BANK_ACCOUNT,INSTRUMENT_TYPE,INSTRUMENT_AMOUNT");
            // KNOCKOFF_DATE and INSTRUMENT_DATE use the DateFormats.DD_MM_YYYY pattern, while
            // FROM_DATE and TO_DATE use a literal DD-MM-yyyy pattern.
            Query.Append(",INSTRUMENT_NUMBER,DRAWN_ON,to_char(KNOCKOFF_DATE");
            Query.Append(",'" + DateFormats.DD_MM_YYYY + "') KNOCKOFF_DATE");
            Query.Append(",to_char(FROM_DATE,'DD-MM-yyyy') FROM_DATE");
            Query.Append(",to_char(TO_DATE,'DD-MM-yyyy') TO_DATE");
            Query.Append(",to_char(INSTRUMENT_DATE,'" + DateFormats.DD_MM_YYYY + "') INSTRUMENT_DATE");
            Query.Append(",DRAWN_ON_BANK,REMARKS,PR_YEAR,PR_MONTH,PR_REF_NO,BANK_ACCOUNT_CODE");
            Query.Append(" from "); Query.Append("IL_PR_HEADER_T");
            Query.Append(" "); Query.Append(DB.GetWhereFromParam(record.GetWhereILParams)).ToString();
            return DB.ExecuteQuery(Query.ToString(), record.GetWhereILParams);
        }

        /// <summary>
        /// Returns the regular and ad hoc received amounts of the detail rows that match the
        /// receipt keys. Nulls are turned into 0, so callers can total the columns without null
        /// checks.
        /// </summary>
        public DataTable GetRegulerandAdhocAmount(ProvisionalReceiptILHeaderModel record)
        {
            string tableName = "IL_PR_DETAIL_T ";
            string whereClause = DB.GetWhereFromParam(record.GetWhereILParams);
            string SelectionColumns = DBSyntax.NVL + "(RECEIVED_AMOUNT,0) RECEIVED_AMOUNT," + DBSyntax.NVL + "(RECEIVED_AMOUNT_ADHOC,0) RECEIVED_AMOUNT_ADHOC";
            string Query = new StringBuilder("select ").Append(SelectionColumns).Append(" from ").Append(tableName).Append(" ").Append(whereClause).ToString();
            return DB.ExecuteQuery(Query, record.GetWhereILParams);
        }

        /// <summary>
        /// Returns the saved detail rows of a receipt. The key, premium, advance and received
        /// columns feed back into the model used by the update and delete methods.
        /// </summary>
        public DataTable GetSavedDetailData(ProvisionalReceiptILHeaderModel record)
        {
            StringBuilder Query = new StringBuilder("select ");
            Query.Append(" rownum as sr_no,RECEIPT_NO,DOCUMENT_NO,DOCUMENT_TYPE,ISSUE_COUNT,ENDORSEMENT_NO,GDH_DOC_REFERENCE_NO ");
            Query.Append(" ,GDH_DOC_REF_NO_KEY,GDH_GROSS_PREMIUM ");
            Query.Append(" ,ADVANCE_AMOUNT,ADVANCE_AMOUNT_ADHOC ");
            Query.Append(" ,RECEIVED_AMOUNT,RECEIVED_AMOUNT_ADHOC ");
            Query.Append(" ,PR_MONTH,PR_YEAR");
            Query.Append(" from ");
            Query.Append(" IL_PR_DETAIL_T ").Append(" ");
            Query.Append(DB.GetWhereFromParam(record.GetWhereILParams));
            return DB.ExecuteQuery(Query.ToString(), record.GetWhereILParams);
        }

        /// <summary>
        /// Reads TRAVEL_INVOICE_HEADER_T rows whose SETTLED_TAG is not 'Y'. SQL's three-valued
        /// comparison means rows with a null SETTLED_TAG are excluded too. The record argument does
        /// not narrow the query.
        /// </summary>
        public DataTable GetSavedData(ProvisionalReceiptILHeaderModel record)
        {
            StringBuilder baseQry = new StringBuilder("select ");
            baseQry.Append(" ORG_ID,INVOICE_NO,INVOICE_DATE,FROM_DATE,TO_DATE,AGENT,TOTAL_CONTRIBUTION,TOTAL_PAYABLE ");
            baseQry.Append(" ,LOCK_FLAG,POSTED_USER_NAME,POST_FLAG,POST_DATE,CREATED_BY,CREATION_DATE,LAST_UPDATED_BY ");
            baseQry.Append(" ,LAST_UPDATE_DATE,SETTLED_TAG");
            baseQry.Append(" from ");
            baseQry.Append(" TRAVEL_INVOICE_HEADER_T ");
            StringBuilder whereClause = baseQry.Append(" ").Append(" where settled_tag <> 'Y' ");
            return DB.ExecuteQuery(baseQry.ToString());
        }

        /// <summary>
        /// Rewrites RECEIVED_AMOUNT and RECEIVED_AMOUNT_ADHOC on each existing detail row inside
        /// one transaction body. A detail whose keys match no row updates nothing and raises no
        /// error.
        /// </summary>
        public void UpdateProvisonalReceiptDetail(ProvisionalReceiptILHeaderModel record)
        {
            TransactionHandler transHandler = new TransactionHandler();
            TransactionHandler.TransactionBody myBody = new TransactionHandler.TransactionBody((command) =>
            {
                foreach (var model in record.Details)
                {
                    StringBuilder strquery = new StringBuilder("UPDATE IL_PR_DETAIL_T SET  ");
                    strquery.Append(" RECEIVED_AMOUNT=:RECEIVED_AMOUNT  ");
                    strquery.Append(", RECEIVED_AMOUNT_ADHOC=:RECEIVED_AMOUNT_ADHOC  ");
                    // Org, branch and application come from the header and are written as
                    // literals. The document and receipt keys come from each detail and are bound.
                    strquery.Append(" where ORG_ID=" + record.ORG_ID + "  ");
                    strquery.Append(" and BRANCH_ID=" + record.BRANCH_ID + "  ");
                    strquery.Append(" and APPLICATION_ID=" + record.APPLICATION_ID + "  ");
                    strquery.Append(" AND DOCUMENT_NO=:DOCUMENT_NO  ");
                    strquery.Append(" AND DOCUMENT_TYPE=:DOCUMENT_TYPE  ");
                    strquery.Append(" AND GDH_DOC_REFERENCE_NO=:GDH_DOC_REFERENCE_NO  ");
                    strquery.Append(" AND GDH_DOC_REF_NO_KEY=:GDH_DOC_REF_NO_KEY  ");
                    strquery.Append(" AND RECEIPT_NO=:RECEIPT_NO  ");
                    strquery.Append(" AND PR_MONTH=:PR_MONTH  ");
                    strquery.Append(" AND PR_YEAR=:PR_YEAR  ");
                    OracleParameter[] paramList = new OracleParameter[]
                    {
                        new OracleParameter("RECEIVED_AMOUNT", (object)model.RECEIVED_AMOUNT ?? DBNull.Value),
                        new OracleParameter("RECEIVED_AMOUNT_ADHOC", (object)model.RECEIVED_AMOUNT_ADHOC ?? DBNull.Value),
                        new OracleParameter("DOCUMENT_NO", (object)model.DOCUMENT_NO ?? DBNull.Value),
                        new OracleParameter("DOCUMENT_TYPE", (object)model.DOCUMENT_TYPE ?? DBNull.Value),
                        new OracleParameter("GDH_DOC_REFERENCE_NO", (object)model.GDH_DOC_REFERENCE_NO ?? DBNull.Value),
                        new OracleParameter("GDH_DOC_REF_NO_KEY", (object)model.GDH_DOC_REF_NO_KEY ?? DBNull.Value),
                        new OracleParameter("RECEIPT_NO", (object)model.RECEIPT_NO ?? DBNull.Value),
                        new OracleParameter("PR_MONTH", (object)model.PR_MONTH ?? DBNull.Value),
                        new OracleParameter("PR_YEAR", (object)model.PR_YEAR ?? DBNull.Value)
                    };
                    // All iterations reuse the same command. ExecuteDMLWithParams clears its
                    // parameters before and after each call, so values from one detail cannot
                    // carry over to the next.
                    ExecuteDMLWithParams(strquery.ToString(), paramList, command);
                }
            });
            transHandler.ExecuteTransaction(myBody);
        }

        /// <summary>
        /// Inserts one IL_PR_DETAIL_T row per detail and sends a receipt-creation message for each
        /// document. The inserts and messages all run on the command passed to the body.
        /// </summary>
        public void SaveProvisonalReceiptDetail(ProvisionalReceiptILHeaderModel record)
        {
            TransactionHandler transHandler = new TransactionHandler();
            TransactionHandler.TransactionBody myBody = new TransactionHandler.TransactionBody((command) =>
            {
                // Finds the current highest S_NO within the scope of record.GetWhereCond, using 0
                // when there are no rows. Example: a max of 7 gives 8 to the first new detail and
                // 9 to the second.
                StringBuilder tempQry = new StringBuilder("select to_number(").Append(DBSyntax.NVL).Append("(max(S_NO),0)) from IL_PR_DETAIL_T  ");
                tempQry.Append(record.GetWhereCond);
                DataTable dtMax = DB.ExecuteQuery(tempQry.ToString(), command);
                // The query always returns one row because MAX over no rows yields null and NVL
                // turns it into 0, so Rows[0] exists.
                int sNo = int.Parse(dtMax.Rows[0][0].ToString());
                sNo++;
                foreach (var model in record.Details)
                {
                    List<OracleParameter> paramCollList = new List<OracleParameter>();
                    paramCollList.Add(new OracleParameter("S_NO", sNo));
                    paramCollList.Add(new OracleParameter("ORG_ID", record.ORG_ID));
                    paramCollList.Add(new OracleParameter("BRANCH_ID", record.BRANCH_ID));
                    paramCollList.Add(new OracleParameter("APPLICATION_ID", record.APPLICATION_ID));
                    paramCollList.Add(new OracleParameter("DOCUMENT_NO", model.DOCUMENT_NO));
                    paramCollList.Add(new OracleParameter("DOCUMENT_TYPE", model.DOCUMENT_TYPE));
                    paramCollList.Add(new OracleParameter("ENDORSEMENT_NO", model.ENDORSEMENT_NO));
                    paramCollList.Add(new OracleParameter("GDH_DOC_REFERENCE_NO", model.GDH_DOC_REFERENCE_NO));
                    paramCollList.Add(new OracleParameter("GDH_DOC_REF_NO_KEY", model.GDH_DOC_REF_NO_KEY));
                    paramCollList.Add(new OracleParameter("MASTER_REF_NO", model.MASTER_REF_NO));
                    paramCollList.Add(new OracleParameter("ISSUE_COUNT", model.ISSUE_COUNT));
                    paramCollList.Add(new OracleParameter("RECEIPT_NO", record.RECEIPT_NO));
                    paramCollList.Add(new OracleParameter("GDH_GROSS_PREMIUM", model.GDH_GROSS_PREMIUM));
                    paramCollList.Add(new OracleParameter("ADVANCE_AMOUNT_ADHOC", model.ADVANCE_AMOUNT_ADHOC));
                    // DUE_DATE is expected in dd-MM-yyyy form, the format GetLookUpForEntry
                    // produces.
                    paramCollList.Add(new OracleParameter("DUE_DATE", model.DUE_DATE.ToDateTime("dd-MM-yyyy")));
                    paramCollList.Add(new OracleParameter("PR_MONTH", record.PR_MONTH));
                    paramCollList.Add(new OracleParameter("PR_YEAR", record.PR_YEAR));
                    paramCollList.Add(new OracleParameter("ADVANCE_AMOUNT", model.ADVANCE_AMOUNT));
                    DB.InsertRecord("IL_PR_DETAIL_T", paramCollList.ToArray(), command);
                    sNo += 1;
                    // The document header is loaded from the reference key so that the messaging
                    // service receives the document's details. It runs after the insert for the
                    // same detail.
                    DocumentHeaderModelILAS header = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(model.GDH_DOC_REF_NO_KEY);
                    DocMessagingService.SendReceiptCreationSMSAndEMail(header, command);
                }
            });
            transHandler.ExecuteTransaction(myBody);
        }

        /// <summary>
        /// Deletes the detail row identified by the first element of record.Details only. Further
        /// details are ignored, and an empty Details array throws IndexOutOfRangeException.
        /// RECEIPT_NO is not part of the match, so the document, reference keys, month and year
        /// decide which rows go.
        /// </summary>
        public void DeleteFromProvisionalReceiptDetail(ProvisionalReceiptHeaderModel record)
        {
            TransactionHandler transHandler = new TransactionHandler();
            TransactionHandler.TransactionBody myBody = new TransactionHandler.TransactionBody((command) =>
            {
                StringBuilder strquery = new StringBuilder("delete from IL_PR_DETAIL_T  ");
                strquery.Append(" where ORG_ID=" + record.ORG_ID + "  ");
                strquery.Append(" and BRANCH_ID=" + record.BRANCH_ID + "  ");
                strquery.Append(" and APPLICATION_ID=" + record.APPLICATION_ID + "  ");
                strquery.Append(" and DOCUMENT_TYPE=:DOCUMENT_TYPE  ");
                strquery.Append(" and GDH_DOC_REFERENCE_NO=:GDH_DOC_REFERENCE_NO  ");
                strquery.Append(" and GDH_DOC_REF_NO_KEY=:GDH_DOC_REF_NO_KEY  ");
                strquery.Append(" and PR_YEAR=:PR_YEAR  ");
                strquery.Append(" and PR_MONTH=:PR_MONTH  ");
                strquery.Append(" AND DOCUMENT_NO=:DOCUMENT_NO");
                OracleParameter[] paramList = new OracleParameter[]
                {
                    new OracleParameter("DOCUMENT_TYPE", (object)record.Details[0].DOCUMENT_TYPE ?? DBNull.Value),
                    new OracleParameter("GDH_DOC_REFERENCE_NO", (object)record.Details[0].GDH_DOC_REFERENCE_NO ?? DBNull.Value),
                    new OracleParameter("GDH_DOC_REF_NO_KEY", (object)record.Details[0].GDH_DOC_REF_NO_KEY ?? DBNull.Value),
                    new OracleParameter("PR_YEAR", (object)record.Details[0].PR_YEAR ?? DBNull.Value),
                    new OracleParameter("PR_MONTH", (object)record.Details[0].PR_MONTH ?? DBNull.Value),
                    new OracleParameter("DOCUMENT_NO", (object)record.Details[0].DOCUMENT_NO ?? DBNull.Value)
                };
                ExecuteDMLWithParams(strquery.ToString(), paramList, command);
            });
            transHandler.ExecuteTransaction(myBody);
        }

        /// <summary>
        /// Runs one DML statement on a shared command. Parameters are cleared first so names left
        /// by an earlier statement cannot clash. BindByName is switched on because ODP.NET binds by
        /// position by default, and these parameter arrays are not in placeholder order
        /// (RECEIVED_AMOUNT comes before the WHERE keys). They are cleared again afterwards for the
        /// next caller.
        /// </summary>
        private static void ExecuteDMLWithParams(string query, OracleParameter[] paramList, OracleCommand command)
        {
            command.Parameters.Clear();
            command.BindByName = true;
            command.CommandText = query;
            command.Parameters.AddRange(paramList);
            command.ExecuteNonQuery();
            command.Parameters.Clear();
        }

        /// <summary>
        /// Wraps the command-taking ClearReceipt overload in its own transaction body, for callers
        /// that have no command yet.
        /// </summary>
        public void ClearReceipt(ProvisionalReceiptILHeaderModel record)
        {
            TransactionHandler transHandler = new TransactionHandler();
            TransactionHandler.TransactionBody myBody = new TransactionHandler.TransactionBody((command) =>
            {
                ClearReceipt(record, command);
            });
            transHandler.ExecuteTransaction(myBody);
        }

        /// <summary>
        /// Stops a second clearance. It throws if the stored status already reads "clear" (trimmed,
        /// any case). It also throws if any GL voucher whose status is not 'C' has DOC_REF_NO equal
        /// to the receipt's PR_REF_NO, naming the first such voucher. A null PRRefNo is bound as
        /// DBNull and matches no voucher.
        /// </summary>
        public void CheckAlreadyCleared(String PRRefNo, string PRStatus, OracleCommand command)
        {
            if (!String.IsNullOrEmpty(PRStatus) && PRStatus.ToLower().Trim() == "clear")
                throw new CustomException("Receipt Already Cleared");

            StringBuilder strQuery = new StringBuilder("select VOUCHER_REF_NO from GL_VOUCHER_HEADER_T where DOC_REF_NO = :DOC_REF_NO and ")
              .Append(DBSyntax.NVL).Append("(VOUCHER_STATUS,'N')<> 'C' ");
            OracleParameter[] paramList = new OracleParameter[] { new OracleParameter("DOC_REF_NO", (object)PRRefNo ?? DBNull.Value) };
            DataTable dtCount = DB.ExecuteQuery(strQuery.ToString(), paramList, command);
            if (dtCount.Rows.Count > 0)
            {
                throw new CustomException("Already Cleared. Voucher No. " + dtCount.Rows[0][0].ToString() + " exists on this Receipt.");
            }
        }
        /// <summary>
        /// Applies a status change to a receipt. "Clear" adds the amounts to the documents,
        /// notifies the holders and creates the voucher. Every status, "Clear" included, then
        /// updates the header and runs the posting matrix. "Disowner" also sends bounce messages.
        /// </summary>
        public void ClearReceipt(ProvisionalReceiptILHeaderModel record, OracleCommand command)
        {
            String Now = FenleRex.DordaTia.Utils.DBSyntax.GetSysdateSyntax();
            StringBuilder strquery = new StringBuilder("");
            string IsQuoation = "No";
            // The comparison is exact and case-sensitive. Only "Clear" triggers the document
            // updates and the voucher, although CheckAlreadyCleared accepts any case.
            if (record.STATUS == "Clear")
            {
                foreach (var model in record.Details)
                {
                    DocumentHeaderModelILAS DocHeaderObj = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(model.GDH_DOC_REF_NO_KEY);
                    // For quotations, GetQuotationStatus throws if a proposal with the same master
                    // reference has already been converted and posted. That blocks the clearance
                    // before any amount is added.
                    if (DocHeaderObj.IsQuotation)
                        IsQuoation = GetQuotationStatus(record.ORG_ID.ToString() ?? "", model.MASTER_REF_NO, command);

                    strquery = new StringBuilder("UPDATE IL_DOC_HEADER_T SET  ");
                    // The amounts are added to what is already there, with null treated as 0.
                    // Example: ADVANCE_AMOUNT 1,000 and RECEIVED_AMOUNT 300 give 1,300.
                    // UpdateBulkReversal subtracts the same figures.
                    strquery.Append(" ADVANCE_AMOUNT=" + DBSyntax.NVL + "(ADVANCE_AMOUNT,0)+:RECEIVED_AMOUNT  ");
                    strquery.Append(" ,TOPUP_AMOUNT   = " + DBSyntax.NVL + "(TOPUP_AMOUNT,0)+:RECEIVED_AMOUNT_ADHOC  ");
                    strquery.Append(" ,LAST_UPDATED_BY=:LAST_UPDATED_BY, LAST_UPDATE_DATE=" + Now);
                    strquery.Append(" where ORG_ID=" + record.ORG_ID + "  ");
                    strquery.Append(" and BRANCH_ID=" + record.BRANCH_ID + "  ");
                    strquery.Append(" AND MASTER_REF_NO=:MASTER_REF_NO  ");
                    strquery.Append(" AND DOCUMENT_TYPE=:DOCUMENT_TYPE  ");
                    // Policies update only the first issue with endorsement 0. Other document
                    // types update every row with the same master reference and type.
                    if (DocHeaderObj.IsPolicy)
                        strquery.Append(" AND ISSUE_COUNT = 1 AND endorsement_no=0 ");
                    OracleParameter[] updateParams = new OracleParameter[]
                    {
                        new OracleParameter("RECEIVED_AMOUNT", (object)model.RECEIVED_AMOUNT ?? DBNull.Value),
                        new OracleParameter("RECEIVED_AMOUNT_ADHOC", (object)model.RECEIVED_AMOUNT_ADHOC ?? DBNull.Value),
                        new OracleParameter("LAST_UPDATED_BY", (object)BelvaVia.Utils.UserGlobals.GetUserName() ?? DBNull.Value),
                        new OracleParameter("MASTER_REF_NO", (object)model.MASTER_REF_NO ?? DBNull.Value),
                        new OracleParameter("DOCUMENT_TYPE", (object)model.DOCUMENT_TYPE ?? DBNull.Value)
                    };
                    ExecuteDMLWithParams(strquery.ToString(), updateParams, command);

                    DocMessagingService.SendReceiptClearanceSMSAndEMail(DocHeaderObj, model.RECEIVED_AMOUNT, record.RECEIPT_NO.ToString() ?? "", command);
                }

                // The voucher must be created before the header update below. That update writes
                // record.STATUS ("Clear") into IL_PR_HEADER_T, and CreateClearanceVoucher reads
                // that column through CheckAlreadyCleared, which would then reject the receipt.
                var HeaderModel = CreateClearanceVoucher(record, command);
                LogHelper.WriteToLog("New Voucher Created " + HeaderModel.VOUCHER_TYPE + "-" + HeaderModel.FISCAL_YEAR.Trim() + "-" + HeaderModel.VOUCHER_NO, false);
            }

            List<OracleParameter> paramCollList = new List<OracleParameter>();
            paramCollList.Add(new OracleParameter("STATUS", record.STATUS));
            paramCollList.Add(new OracleParameter("REASON", record.REASON));
            paramCollList.Add(new OracleParameter("COMMENTS", record.COMMENTS));
            // CLEARENCE_DATE is parsed as dd/MM/yyyy, unlike the dd-MM-yyyy used for detail due
            // dates.
            paramCollList.Add(new OracleParameter("CLEARENCE_DATE", record.CLEARENCE_DATE.ToDateTime("dd/MM/yyyy")));
            paramCollList.Add(new OracleParameter("VOUCHER_TYPE", record.VOUCHER_TYPE));
            paramCollList.Add(new OracleParameter("LAST_UPDATED_BY", BelvaVia.Utils.UserGlobals.GetUserName()));
            paramCollList.Add(new OracleParameter("LAST_UPDATE_DATE", DateTime.Now));
            DB.UpdateRecord("IL_PR_HEADER_T", paramCollList.ToArray(), record.GetWhereILParams, command);

            if (record.STATUS == "Disowner")
            {
                foreach (var model in record.Details)
                {
                    DocumentHeaderModelILAS DocHeaderObj = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(model.GDH_DOC_REF_NO_KEY);
                    DocMessagingService.SendReceiptBounceSMSAndEMail(DocHeaderObj, model.RECEIVED_AMOUNT, record.RECEIPT_NO.ToString() ?? "", command);
                }
            }

            // Runs for every status. It reads receipt.Details[0], so a receipt with no details
            // throws here.
            CallMatrix(record, command);

        }
        /// <summary>
        /// Feeds the receipt into the accounting matrix named ULIP_PR_CUSTOM_ACCOUNTING. The
        /// document from the first detail is reloaded with its full data to supply the cost center,
        /// dimensions and takaful type. The reference text and key are built from PR_NO.
        /// </summary>
        public void CallMatrix(ProvisionalReceiptILHeaderModel receipt, OracleCommand command)
        {
            PostingDataModel PostingDataModel = new PostingDataModel();
            PostingDataModel.ORG_ID = receipt.ORG_ID;
            PostingDataModel.BRANCH_ID = receipt.BRANCH_ID;
            PostingDataModel.MODULE_CODE = ProjectGlobalValues.MODULE_PR_IL;
            DocumentHeaderModelILAS HeaderModelTemp = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(receipt.Details[0].GDH_DOC_REF_NO_KEY);
            var HeaderModel = DocHeaderUtilityILAS.GetDocObj(HeaderModelTemp.ReferenceKey, HeaderModelTemp.RecordType, HeaderModelTemp.DocType, command, false, true, false, false, null);
            PostingDataModel.APPLICATION_ID = Convert.ToInt32(HeaderModel.ApplicationId);
            PostingDataModel.TAKAFUL_TYPE = HeaderModel.InsuType;
            PostingDataModel.APPLICATION_ID = Convert.ToInt32(HeaderModel.ApplicationId);
            PostingDataModel.TAKAFUL_TYPE = HeaderModel.InsuType;
            string sourceRefNo = "Provisional Receipt No. " + receipt.PR_NO;
            PostingDataModel.REF_NO = sourceRefNo;
            PostingDataModel.REF_NO_KEY = "PR-IL-" + receipt.PR_NO;
            // This later assignment replaces the application id taken from the document, so the
            // matrix always receives ProjectGlobalValues.ILASAppId.
            PostingDataModel.APPLICATION_ID = ProjectGlobalValues.ILASAppId;
            // These are static members of PostingServiceILAS, set before the matrix call. The
            // values stay set after this method returns.
            PostingServiceILAS.CostCenterCode = HeaderModel.CostCenterCode;
            PostingServiceILAS.Dimensions = HeaderModel.Dimensions;
            AdviceHeaderModel Advice = DocHeaderUtilityILAS.CallMatrix(PostingDataModel, null, "ULIP_PR_CUSTOM_ACCOUNTING", command, false, null, null, receipt);

        }


        /// <summary>
        /// Fills KNOCKOFF_DATE on the given record from its saved header and returns the same
        /// instance. If no header row matches, the record comes back unchanged.
        /// </summary>
        public static ProvisionalReceiptILHeaderModel GetDocObj(ProvisionalReceiptILHeaderModel record, OracleCommand command)
        {
            StringBuilder strbQuery = new StringBuilder(" select ");
            strbQuery.Append(" ORG_ID,BRANCH_ID,RECEIPT_NO,PR_YEAR,PR_MONTH ");
            strbQuery.Append(" , to_char(KNOCKOFF_DATE,'" + DateFormats.DD_MM_YYYY + "') KNOCKOFF_DATE ");
            strbQuery.Append(" from IL_PR_HEADER_T ");
            strbQuery.Append(DB.GetWhereFromParam(record.GetWhereILParams));
            DataTable dt = DB.ExecuteQuery(strbQuery.ToString(), record.GetWhereILParams, command);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                record.KNOCKOFF_DATE = dr["KNOCKOFF_DATE"].ToString();

            }

            return record;
        }

        /// <summary>
        /// Builds and saves the GL voucher for a cleared receipt. The voucher date comes from the
        /// freeze-period helper, and the period for that date must be open. Pass CheckVoucher =
        /// false to skip the duplicate-clearance check. The voucher number and reference are
        /// allocated before any lines are built, so a later exception in line building leaves them
        /// drawn within the same command.
        /// </summary>
        public VoucherHeaderModel CreateClearanceVoucher(ProvisionalReceiptILHeaderModel record, OracleCommand command, bool CheckVoucher = true)
        {
            string DocumentDate = AdviceHeaderUtility.GetFreezedPeriodDate(record.ORG_ID, record.BRANCH_ID, record.CLEARENCE_DATE, command);
            PeriodSetupDataModel PeriodObj = AdviceHeaderUtility.GetPeriodInfo(record.ORG_ID, record.BRANCH_ID, DocumentDate, command);
            PeriodSetupService.CheckForPeriodOpenFinancials(PeriodObj);

            string voucherType = record.VOUCHER_TYPE;
            VoucherHeaderModel voucher = new VoucherHeaderModel()
            {
                ORG_ID = record.ORG_ID,
                BRANCH_ID = record.BRANCH_ID,
                VOUCHER_TYPE = voucherType,
                FISCAL_YEAR = PeriodObj.FISCAL_YEAR,
            };

            // Reads the stored PR_REF_NO and STATUS. Rows[0] assumes the header exists; a missing
            // header throws IndexOutOfRangeException.
            string Ser = " select PR_REF_NO,STATUS from IL_PR_HEADER_T a ";
            Ser += record.GetWhereCond;
            DataTable dtSet = DB.ExecuteQuery(Ser, command);
            string PRRefNo = dtSet.Rows[0][0].ToString();
            string PRStatus = dtSet.Rows[0][1].ToString();
            if (CheckVoucher)
            {
                CheckAlreadyCleared(PRRefNo, PRStatus, command);
            }
            voucher.VOUCHER_DATE = DocumentDate;
            voucher.VOUCHER_AMOUNT = record.INSTRUMENT_AMOUNT;
            // The description embeds the policy holder name, the PR_REF_NO and the clearance date
            // as given.
            voucher.VOUCHER_DESCRIPTION = new StringBuilder("Received with thanks from ").Append(record.POLICY_HOLDER_NAME).Append(
                " against PR number (").Append(PRRefNo).Append(") On ").Append(record.CLEARENCE_DATE).ToString();
            voucher.VOUCHER_STATUS = "A";
            voucher.MANUAL_TAG = "N";
            voucher.DOC_REF_NO = PRRefNo;
            // The number and reference come from VoucherHeaderUtility using the org, branch, type
            // and fiscal year already set on the voucher. That is why those fields are filled
            // first.
            voucher.VOUCHER_NO = VoucherHeaderUtility.GetNewDocNo(voucher, command);
            voucher.VOUCHER_REF_NO = VoucherHeaderUtility.GetRefNo(voucher, VoucherHeaderUtility.RefNoKey, command);
            voucher.CREATED_BY = UserGlobals.GetUserName();
            voucher.VERIFIED_BY = UserGlobals.GetUserName();

            // select * is used because the loops below read columns by name, including ORG_ID,
            // BRANCH_ID, MASTER_REF_NO and both received amounts.
            StringBuilder Query = new StringBuilder(" select * from IL_PR_DETAIL_T a ");
            Query.Append(record.GetWhereCond);
            DataTable dt = DB.ExecuteQuery(Query.ToString(), command);

            List<VoucherDetailModel> details = new List<VoucherDetailModel>();
            string localCurrencyCode = CacheManager.GetReserveWord("LOCAL_CURRENCY_CODE");

            // GL account codes come from reserve words. Regular money goes to a policy or proposal
            // code, and top-up money to the matching TOPUP code.
            string PoliceySuspenseGlCode = CacheManager.GetReserveWord("IL_CODE_PROPOSAL_SUSP");
            string PoliceyTakefulGlCode = CacheManager.GetReserveWord("IL_CODE_POLICY_SUSP");
            string TopupPoliceySuspenseGlCode = CacheManager.GetReserveWord("IL_CODE_TOPUP_PROPOSAL_SUSP");
            string TopupPoliceyTakefulGlCode = CacheManager.GetReserveWord("IL_CODE_TOPUP_POLICY_SUSP");

            string PolicyType = CacheManager.GetReserveWord("SL_TYPE_CLIENT");
            string QuoationType = CacheManager.GetReserveWord("SL_TYPE_POLICY");

            // The rate is fixed at 1, so every foreign-currency amount equals the base amount.
            string ExchangeRate = "1";
            double TotalCreditBaseCurr = 0;
            double TotalDebitBaseCurr = 0;

            string Status = "No";

            // Resolved once for the whole receipt, since every debit line goes to the same bank
            // account. A missing account throws before any line is built.
            string glCode = GetBankAccountGLCode(record.ORG_ID.ToString() ?? "", record.BANK_ACCOUNT_CODE, command);
            double debit = (double)0;
            double Credit = (double)0;
            // First pass: regular amounts. Rows with a null or non-positive RECEIVED_AMOUNT add no
            // lines. Each qualifying row adds a credit line and a matching debit line. Example: a
            // row with 500 adds credit 500 to the policy or proposal code and debit 500 to the
            // bank GL code.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                if (row["RECEIVED_AMOUNT"] != DBNull.Value)
                {
                    debit = Convert.ToDouble(row["RECEIVED_AMOUNT"].ToString());
                }
                else
                {
                    debit = 0;
                }
                if (debit > 0)
                {
                    VoucherDetailModel vouchDtlmodel = new VoucherDetailModel();
                    int Org_ID = Convert.ToInt32(row["ORG_ID"].ToString());
                    int BranchId = Convert.ToInt32(row["BRANCH_ID"].ToString());
                    string ILReferenceKey = row["GDH_DOC_REF_NO_KEY"].ToString();
                    string MasterRefNo = row["MASTER_REF_NO"].ToString();
                    string DocType = row["DOCUMENT_TYPE"].ToString();

                    // The document is loaded as record type "O" for the detail's reference key and
                    // type. Its dimensions and cost center label both voucher lines.
                    DocumentHeaderModelILAS Header = DocHeaderUtilityILAS.GetDocObj(ILReferenceKey, "O", DocType, command, false, true, false, false, null);

                    Status = "No";
                    #region Get QuotationNo

                    if (DocType == "Q")
                    {

                        Status = GetQuotationStatus(Org_ID.ToString() ?? "", MasterRefNo, command);

                        if (Status != "No")
                        {
                            ILReferenceKey = Status;
                            Header = DocHeaderUtilityILAS.GetDocObj(ILReferenceKey, "O", DocType, command, false, true, false, false, null);

                        }
                    }
                    #endregion

                    // Agent, business unit and line of business are required dimensions. If any is
                    // missing, the whole voucher fails before it is saved.
                    if (String.IsNullOrEmpty(Header.Dimensions.AGENT))
                        throw new CustomException("Primary Agent not Found on Document No. " + Header.RefNo);
                    if (String.IsNullOrEmpty(Header.Dimensions.BU))
                        throw new CustomException("Dimension Business Unit not Found in Branch Setup ");
                    if (String.IsNullOrEmpty(Header.Dimensions.LOB))
                        throw new CustomException("Dimension Line of Business not Found in Application Setup ");

                    // A document that is neither a policy nor a quotation leaves COA_CODE unset on
                    // this line.
                    if (Header.IsPolicy)
                    {
                        vouchDtlmodel.COA_CODE = PoliceyTakefulGlCode;
                    }
                    else if (Header.IsQuotation)
                    {
                        vouchDtlmodel.COA_CODE = PoliceySuspenseGlCode;
                    }

                    #region Get Cost Center
                    // If the document has no cost center, one is derived from its product and
                    // written back to the document on the same command. Later receipts then find
                    // it already set.
                    if (String.IsNullOrEmpty(Header.CostCenterCode))
                    {
                        Header.CostCenterCode = DocHeaderUtilityILAS.GetCostCenterFromProduct(Header, command);
                        if (String.IsNullOrEmpty(Header.CostCenterCode))
                            throw new CustomException("Cost Center Not Found on Document No. " + Header.RefNo);
                        DocHeaderUtilityILAS.UpdateCostCenterOnDoc(Header, command);
                    }
                    #endregion

                    vouchDtlmodel.COST_CENTER_CODE = Header.CostCenterCode;
                    vouchDtlmodel.CURRENCY_CODE = localCurrencyCode;
                    vouchDtlmodel.CREDIT_BASE_CURR = debit;
                    vouchDtlmodel.CREDIT_FOREIGN_CURR = vouchDtlmodel.CREDIT_BASE_CURR * Convert.ToDouble(ExchangeRate);
                    vouchDtlmodel.DEBIT_BASE_CURR = 0;
                    vouchDtlmodel.DEBIT_FOREIGN_CURR = 0;
                    vouchDtlmodel.EXCHANGE_RATE = float.Parse(ExchangeRate);
                    vouchDtlmodel.DOCUMENT_REFERENCE = Header.MasterRefNo;
                    vouchDtlmodel.POLICY_YEAR = Header.Dimensions.POLICY_YEAR;
                    vouchDtlmodel.POLICY_NO = Header.Dimensions.POLICY_NO;
                    vouchDtlmodel.ENDORSEMENT_NO = Header.Dimensions.ENDORSEMENT_NO;
                    vouchDtlmodel.BU = Header.Dimensions.BU;
                    vouchDtlmodel.LOB = Header.Dimensions.LOB;
                    vouchDtlmodel.LOCATION = Header.Dimensions.LOCATION;
                    vouchDtlmodel.AGENT = Header.Dimensions.AGENT;
                    vouchDtlmodel.CHANNEL = Header.Dimensions.CHANNEL;

                    VoucherSubDetailModel[] newSubDetail = new VoucherSubDetailModel[1];
                    VoucherSubDetailModel detail = new VoucherSubDetailModel();
                    detail.COST_CENTER_CODE = Header.CostCenterCode;
                    detail.COA_CODE = vouchDtlmodel.COA_CODE;
                    detail.CURRENCY_CODE = vouchDtlmodel.CURRENCY_CODE;
                    // The subledger type is the SL_TYPE_POLICY reserve word and the code is the
                    // policy number. CheckAndInsertSubledger is called with exactly these before
                    // the line is kept.
                    detail.SL_TYPE = QuoationType;
                    detail.SL_CODE = Header.Dimensions.POLICY_NO;
                    detail.DOCUMENT_REFERENCE = Header.RefNo;
                    detail.DEBIT_BASE_CURR = vouchDtlmodel.DEBIT_BASE_CURR;
                    detail.CREDIT_BASE_CURR = vouchDtlmodel.CREDIT_BASE_CURR;
                    detail.EXCHANGE_RATE = vouchDtlmodel.EXCHANGE_RATE;
                    detail.DEBIT_FOREIGN_CURR = vouchDtlmodel.DEBIT_FOREIGN_CURR;
                    detail.CREDIT_FOREIGN_CURR = vouchDtlmodel.CREDIT_FOREIGN_CURR;
                    AdviceHeaderUtility.CheckAndInsertSubledger(voucher.ORG_ID, detail.SL_TYPE, detail.SL_CODE, command);
                    newSubDetail[0] = detail;
                    vouchDtlmodel.SubDetails = newSubDetail;
                    details.Add(vouchDtlmodel);
                    TotalDebitBaseCurr += vouchDtlmodel.CREDIT_FOREIGN_CURR;

                    // The debit counterpart mirrors the credit amount, so each pair nets to zero.
                    // It also carries the receipt's instrument type, number, date and drawn-on
                    // details, which the credit line does not.
                    VoucherDetailModel newdetail = new VoucherDetailModel();
                    newdetail.COA_CODE = glCode;
                    newdetail.CURRENCY_CODE = localCurrencyCode;
                    newdetail.CREDIT_BASE_CURR = 0;
                    newdetail.CREDIT_FOREIGN_CURR = 0;
                    newdetail.INSTRUMENT_TYPE = record.INSTRUMENT_TYPE;
                    newdetail.INSTRUMENT_NUMBER = record.INSTRUMENT_NUMBER;
                    newdetail.INSTRUMENT_DATE = record.INSTRUMENT_DATE;
                    newdetail.DRAWN_ON = record.DRAWN_ON;
                    newdetail.EXCHANGE_RATE = float.Parse(ExchangeRate);
                    newdetail.DEBIT_BASE_CURR = vouchDtlmodel.CREDIT_BASE_CURR;
                    newdetail.DEBIT_FOREIGN_CURR = vouchDtlmodel.CREDIT_FOREIGN_CURR;
                    newdetail.COST_CENTER_CODE = Header.CostCenterCode;
                    newdetail.DOCUMENT_REFERENCE = Header.MasterRefNo;
                    newdetail.POLICY_YEAR = Header.Dimensions.POLICY_YEAR;
                    newdetail.POLICY_NO = Header.Dimensions.POLICY_NO;
                    newdetail.ENDORSEMENT_NO = Header.Dimensions.ENDORSEMENT_NO;
                    newdetail.BU = Header.Dimensions.BU;
                    newdetail.LOB = Header.Dimensions.LOB;
                    newdetail.LOCATION = Header.Dimensions.LOCATION;
                    newdetail.AGENT = Header.Dimensions.AGENT;
                    newdetail.CHANNEL = Header.Dimensions.CHANNEL;
                    details.Add(newdetail);
                    TotalCreditBaseCurr += newdetail.DEBIT_BASE_CURR;
                }
            }

            // Second pass: ad hoc amounts, built the same way as the first pass but with the TOPUP
            // GL codes. A row with both amounts adds four lines. Example: 500 regular and 200 ad
            // hoc give credit 500/debit 500 from the first pass and credit 200/debit 200 from this
            // one.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                if (row["RECEIVED_AMOUNT_ADHOC"] != DBNull.Value)
                {
                    Credit = Convert.ToDouble(row["RECEIVED_AMOUNT_ADHOC"].ToString());
                }
                else
                {
                    Credit = 0;
                }
                if (Credit > 0)
                {
                    VoucherDetailModel vouchDtlmodel = new VoucherDetailModel();
                    int Org_ID = Convert.ToInt32(row["ORG_ID"].ToString());
                    int BranchId = Convert.ToInt32(row["BRANCH_ID"].ToString());
                    string ILReferenceKey = row["GDH_DOC_REF_NO_KEY"].ToString();
                    string MasterRefNo = row["MASTER_REF_NO"].ToString();
                    string DocType = row["DOCUMENT_TYPE"].ToString();

                    DocumentHeaderModelILAS Header = DocHeaderUtilityILAS.GetDocObj(ILReferenceKey, "O", DocType, command, false, true, false, false, null);

                    Status = "No";
                    #region Get QuotationNo

                    if (DocType == "Q")
                    {

                        Status = GetQuotationStatus(Org_ID.ToString() ?? "", MasterRefNo, command);

                        if (Status != "No")
                        {
                            ILReferenceKey = Status;
                            Header = DocHeaderUtilityILAS.GetDocObj(ILReferenceKey, "O", DocType, command, false, true, false, false, null);

                        }
                    }
                    #endregion

                    if (String.IsNullOrEmpty(Header.Dimensions.AGENT))
                        throw new CustomException("Primary Agent not Found on Document No. " + Header.RefNo);
                    if (String.IsNullOrEmpty(Header.Dimensions.BU))
                        throw new CustomException("Dimension Business Unit not Found in Branch Setup ");
                    if (String.IsNullOrEmpty(Header.Dimensions.LOB))
                        throw new CustomException("Dimension Line of Business not Found in Application Setup ");

                    if (Header.IsPolicy)
                    {
                        vouchDtlmodel.COA_CODE = TopupPoliceyTakefulGlCode;
                    }
                    else if (Header.IsQuotation)
                    {
                        vouchDtlmodel.COA_CODE = TopupPoliceySuspenseGlCode;
                    }

                    #region Get Cost Center
                    if (String.IsNullOrEmpty(Header.CostCenterCode))
                    {
                        Header.CostCenterCode = DocHeaderUtilityILAS.GetCostCenterFromProduct(Header, command);
                        if (String.IsNullOrEmpty(Header.CostCenterCode))
                            throw new CustomException("Cost Center Not Found on Document No. " + Header.RefNo);
                        DocHeaderUtilityILAS.UpdateCostCenterOnDoc(Header, command);
                    }
                    #endregion

                    vouchDtlmodel.COST_CENTER_CODE = Header.CostCenterCode;
                    vouchDtlmodel.CURRENCY_CODE = localCurrencyCode;
                    vouchDtlmodel.CREDIT_BASE_CURR = Credit;
                    vouchDtlmodel.CREDIT_FOREIGN_CURR = vouchDtlmodel.CREDIT_BASE_CURR * Convert.ToDouble(ExchangeRate);
                    vouchDtlmodel.DEBIT_BASE_CURR = 0;
                    vouchDtlmodel.DEBIT_FOREIGN_CURR = 0;
                    vouchDtlmodel.EXCHANGE_RATE = float.Parse(ExchangeRate);
                    vouchDtlmodel.DOCUMENT_REFERENCE = Header.MasterRefNo;
                    vouchDtlmodel.POLICY_YEAR = Header.Dimensions.POLICY_YEAR;
                    vouchDtlmodel.POLICY_NO = Header.Dimensions.POLICY_NO;
                    vouchDtlmodel.ENDORSEMENT_NO = Header.Dimensions.ENDORSEMENT_NO;
                    vouchDtlmodel.BU = Header.Dimensions.BU;
                    vouchDtlmodel.LOB = Header.Dimensions.LOB;
                    vouchDtlmodel.LOCATION = Header.Dimensions.LOCATION;
                    vouchDtlmodel.AGENT = Header.Dimensions.AGENT;
                    vouchDtlmodel.CHANNEL = Header.Dimensions.CHANNEL;

                    VoucherSubDetailModel[] newSubDetail = new VoucherSubDetailModel[1];
                    VoucherSubDetailModel detail = new VoucherSubDetailModel();
                    detail.COST_CENTER_CODE = Header.CostCenterCode;
                    detail.COA_CODE = vouchDtlmodel.COA_CODE;
                    detail.CURRENCY_CODE = vouchDtlmodel.CURRENCY_CODE;
                    detail.SL_TYPE = QuoationType;
                    detail.SL_CODE = Header.Dimensions.POLICY_NO;
                    detail.DOCUMENT_REFERENCE = Header.RefNo;
                    detail.DEBIT_BASE_CURR = vouchDtlmodel.DEBIT_BASE_CURR;
                    detail.CREDIT_BASE_CURR = vouchDtlmodel.CREDIT_BASE_CURR;
                    detail.EXCHANGE_RATE = vouchDtlmodel.EXCHANGE_RATE;
                    detail.DEBIT_FOREIGN_CURR = vouchDtlmodel.DEBIT_FOREIGN_CURR;
                    detail.CREDIT_FOREIGN_CURR = vouchDtlmodel.CREDIT_FOREIGN_CURR;
                    newSubDetail[0] = detail;
                    vouchDtlmodel.SubDetails = newSubDetail;
                    details.Add(vouchDtlmodel);
                    TotalDebitBaseCurr += vouchDtlmodel.CREDIT_FOREIGN_CURR;
                    AdviceHeaderUtility.CheckAndInsertSubledger(voucher.ORG_ID, detail.SL_TYPE, detail.SL_CODE, command);
                    VoucherDetailModel newdetail = new VoucherDetailModel();
                    newdetail.COA_CODE = glCode;
                    newdetail.CURRENCY_CODE = localCurrencyCode;
                    newdetail.CREDIT_BASE_CURR = 0;
                    newdetail.CREDIT_FOREIGN_CURR = 0;
                    newdetail.INSTRUMENT_TYPE = record.INSTRUMENT_TYPE;
                    newdetail.INSTRUMENT_NUMBER = record.INSTRUMENT_NUMBER;
                    newdetail.INSTRUMENT_DATE = record.INSTRUMENT_DATE;
                    newdetail.DRAWN_ON = record.DRAWN_ON;
                    newdetail.EXCHANGE_RATE = float.Parse(ExchangeRate);
                    newdetail.DEBIT_BASE_CURR = vouchDtlmodel.CREDIT_BASE_CURR;
                    newdetail.DEBIT_FOREIGN_CURR = vouchDtlmodel.CREDIT_FOREIGN_CURR;
                    newdetail.COST_CENTER_CODE = Header.CostCenterCode;
                    newdetail.DOCUMENT_REFERENCE = Header.MasterRefNo;
                    newdetail.POLICY_YEAR = Header.Dimensions.POLICY_YEAR;
                    newdetail.POLICY_NO = Header.Dimensions.POLICY_NO;
                    newdetail.ENDORSEMENT_NO = Header.Dimensions.ENDORSEMENT_NO;
                    newdetail.BU = Header.Dimensions.BU;
                    newdetail.LOB = Header.Dimensions.LOB;
                    newdetail.LOCATION = Header.Dimensions.LOCATION;
                    newdetail.AGENT = Header.Dimensions.AGENT;
                    newdetail.CHANNEL = Header.Dimensions.CHANNEL;
                    details.Add(newdetail);
                    TotalCreditBaseCurr += newdetail.DEBIT_BASE_CURR;
                }
            }

            // Only lines with positive amounts were added, so a receipt whose amounts are all zero
            // produces a voucher with no detail lines.
            voucher.Details = details.ToArray();
            VoucherHeaderUtility.CreateVoucher(voucher, command, false);

            return voucher;

        }

        /// <summary>
        /// Despite the string return, this method either returns "No" or throws. It throws when a
        /// proposal-type document (ProjectGlobalValues.DOC_TYPE_PROPOSAL) with this master
        /// reference has a converted policy number and POLICY_POSTED 'Y'. Otherwise it returns
        /// "No".
        /// </summary>
        public string GetQuotationStatus(String OrgId, String QuotationNo, OracleCommand command)
        {
            String IsQuoation = "No";
            StringBuilder Query = new StringBuilder(" select CONVERTED_POLICY_NO from IL_DOC_HEADER_T  ");
            Query.Append(" where ORG_ID= :ORG_ID  ");
            Query.Append(" and MASTER_REF_NO= :MASTER_REF_NO  ");
            Query.Append(" and DOCUMENT_TYPE ='" + ProjectGlobalValues.DOC_TYPE_PROPOSAL + "'");
            Query.Append(" and CONVERTED_POLICY_NO IS NOT NULL");
            Query.Append(" and " + DBSyntax.NVL + "(POLICY_POSTED,'N') = 'Y'");
            OracleParameter[] paramList = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", (object)OrgId ?? DBNull.Value), new OracleParameter("MASTER_REF_NO", (object)QuotationNo ?? DBNull.Value)
            };
            DataTable ResultData = DB.ExecuteQuery(Query.ToString(), paramList, command);
            if (ResultData.Rows.Count == 0)
            {
                return "No";
            }
            else
            {
                throw new CustomException("Cannot proceed. Policy already issued on Proposal no. " + QuotationNo);
            }


        }

        /// <summary>
        /// Returns the COA_CODE of the bank account, and throws "Bank Account Not Found" when no
        /// row matches. With several rows, the first returned is used.
        /// </summary>
        public string GetBankAccountGLCode(String OrgId, String BankAccountCode, OracleCommand command)
        {

            StringBuilder Query = new StringBuilder(" select COA_CODE from GL_BANK_ACCOUNT_T  ");
            Query.Append(" where ORG_ID= :ORG_ID  ");
            Query.Append(" and BANK_ACCOUNT_CODE= :BANK_ACCOUNT_CODE");
            OracleParameter[] paramList = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", (object)OrgId ?? DBNull.Value), new OracleParameter("BANK_ACCOUNT_CODE", (object)BankAccountCode ?? DBNull.Value)
            };
            DataTable ResultData = DB.ExecuteQuery(Query.ToString(), paramList, command);
            if (ResultData.Rows.Count == 0)
            {
                throw new CustomException("Bank Account Not Found");
            }
            return ResultData.Rows[0][0].ToString();
        }
        /// <summary>
        /// Lists first-issue, unendorsed documents not yet policy-posted. Type 'P' documents need
        /// POSTING_TAG 'Y', and all other types need an active sub-product setup. Because the join
        /// is a left join, a document with no setup row gets NVL(ACTIVE,'N') = 'N' and passes only
        /// when its type is 'P'.
        /// </summary>
        public DataTable GetILPolicy(Models.DTO.BaseDTO model)
        {
            OracleParameter[] paramCollList = new OracleParameter[3]
            {
                 new OracleParameter("ORG_ID",model.OrgId),  new OracleParameter("BRANCH_ID",model.BranchId) ,  new OracleParameter("APPLICATION_ID",model.AppId)
            };
            string TableNames = "IL_DOC_HEADER_T TK";
            string WhereClause = " LEFT JOIN GLAS_SUB_PRODUCT_SETUP_T GLS ON TK.ORG_ID=GLS.ORG_ID AND TK.MAIN_PRODUCT_CODE=GLS.MAIN_PRODUCT_CODE AND TK.SUB_PRODUCT_CODE " +
                " =GLS.SUB_PRODUCT_CODE where TK.ORG_ID=:ORG_ID ";

            WhereClause += " and TK.BRANCH_ID=:BRANCH_ID and TK.APPLICATION_ID=:APPLICATION_ID and TK.MASTER_REF_NO IS NOT null " +
                "AND " + DBSyntax.NVL + "(POLICY_POSTED,'N')='N' AND ( " + DBSyntax.NVL + "(posting_tag,'N')='Y' OR DOCUMENT_TYPE <>'P') and TK.ISSUE_COUNT=1 and TK.ENDORSEMENT_NO=0" +
                " and ( NVL(GLS.ACTIVE,'N')='Y' OR DOCUMENT_TYPE ='P' ) order by TK.MASTER_REF_NO desc ";

            string SelctionCols = " * ";
            String strQuery = new StringBuilder("select ").Append(SelctionCols).Append(" from ").Append(TableNames).Append(" ").Append(WhereClause).ToString();
            return DB.ExecuteQuery(strQuery, paramCollList);
        }

        /// <summary>
        /// Works in two modes. With a RECEIPT_NO, it returns the documents whose master reference
        /// equals the POLICY stored on that receipt header. Without one, it applies the same
        /// open-document filters as GetILPolicy. The inner join to client setup drops documents
        /// whose client has no setup row in both modes.
        /// </summary>
        public DataTable GetILPolicyForPR(Models.DTO.ProvisionalReceiptILHeaderDTO model)
        {
            OracleParameter[] paramCollList = new OracleParameter[3]
            {
                 new OracleParameter("ORG_ID",model.OrgId),  new OracleParameter("BRANCH_ID",model.BranchId) ,  new OracleParameter("APPLICATION_ID",model.AppId)
            };

            // The parameter array grows to six only in receipt mode, because the three receipt
            // placeholders appear in the SQL only when a receipt number is given.
            if (!String.IsNullOrEmpty(model.RECEIPT_NO))
            {
                paramCollList = new OracleParameter[6]
                {
                 new OracleParameter("ORG_ID",model.OrgId),  new OracleParameter("BRANCH_ID",model.BranchId) ,  new OracleParameter("APPLICATION_ID",model.AppId)
                 ,new OracleParameter("RECEIPT_NO",model.RECEIPT_NO) ,  new OracleParameter("PR_MONTH",model.PR_MONTH) ,  new OracleParameter("PR_YEAR",model.PR_YEAR)
                };
            }

            StringBuilder Query = new StringBuilder(" select ");
            Query.Append(" * ");
            Query.Append(" from ");
            Query.Append(" IL_DOC_HEADER_T TK ");
            Query.Append(" LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T GLS ON (TK.ORG_ID=GLS.ORG_ID AND TK.MAIN_PRODUCT_CODE=GLS.MAIN_PRODUCT_CODE AND TK.SUB_PRODUCT_CODE = GLS.SUB_PRODUCT_CODE) ");
            Query.Append(" INNER JOIN GLAS_CLIENT_SETUP_T f on (TK.ORG_ID = f.ORG_ID and TK.CLIENT_CODE = f.CLIENT_CODE) ");
            Query.Append(" where TK.ORG_ID=:ORG_ID ");
            Query.Append(" and TK.BRANCH_ID=:BRANCH_ID ");
            Query.Append(" and TK.APPLICATION_ID=:APPLICATION_ID ");
            Query.Append(" and TK.MASTER_REF_NO IS NOT null ");
            Query.Append(" and TK.ISSUE_COUNT=1 and TK.ENDORSEMENT_NO=0 ");

            if (!String.IsNullOrEmpty(model.RECEIPT_NO))
            {
                Query.Append(" and exists (select 'y' from IL_PR_HEADER_T R");
                Query.Append("  ");
                Query.Append(" where ");
                Query.Append(" R.ORG_ID = TK.ORG_ID ");
                Query.Append(" AND R.BRANCH_ID = TK.BRANCH_ID ");
                Query.Append(" AND R.APPLICATION_ID = TK.APPLICATION_ID ");
                Query.Append(" AND R.RECEIPT_NO = :RECEIPT_NO ");
                Query.Append(" AND R.PR_MONTH = :PR_MONTH ");
                Query.Append(" AND R.PR_YEAR = :PR_YEAR ");
                Query.Append(" AND R.POLICY = TK.MASTER_REF_NO ) ");

            }
            else
            {
                Query.Append(" AND " + DBSyntax.NVL + "(POLICY_POSTED,'N')='N' ");
                Query.Append(" AND ( " + DBSyntax.NVL + "(posting_tag,'N')='Y' OR DOCUMENT_TYPE <>'P') ");
                Query.Append(" and ( NVL(GLS.ACTIVE,'N')='Y' OR DOCUMENT_TYPE ='P' )  ");
            }
            Query.Append(" order by TK.MASTER_REF_NO desc  ");
            return DB.ExecuteQuery(Query.ToString(), paramCollList);
        }

        /// <summary>
        /// Searches receipts for the lookup grid, joining each header to its details, documents,
        /// the chosen contact, and the bank and client setup. A header with several detail rows
        /// yields one row per detail, differing in POLICY. DISTINCT removes only rows that are
        /// identical in every column.
        /// </summary>
        public DataTable GetLookUp(CommonParamsDataModel model)
        {
            List<OracleParameter> paramList = new List<OracleParameter>();
            StringBuilder Query = new StringBuilder("SELECT ");
            Query.Append(" DISTINCT ORIGINAL_TAG,PR_ORIGINAL_TAG,APPLICATION_ID,CLIENT_DESC,SL_TYPE,SL_CODE,BANK_CODE,BRANCH_CODE,VOUCHER_TYPE");
            Query.Append(" ,SL_DESC,KODATE_AS_DATE,KNOCKOFF_DATE,KNOCKOFF_DATE_DISPLAY,BANK_NAME,BRANCH_NAME,ACCOUNT_TITLE,INSTRUMENT_NUMBER");
            Query.Append(" ,INSTRUMENT_TYPE,INSTRUMENT_DATE,DRAWN_ON,INSTRUMENT_AMOUNT,LOCK_CHECK,ORG_ID,BRANCH_ID,RECEIPT_NO,STATUS");
            Query.Append(" ,PR_REF_NO,PR_MONTH,PR_YEAR,PARTNER_ID,PARTNER_BRANCH_ID,PR_TYPE,POLICY,CHANNEL_ID,PARTNER_ID,BANK_ACCOUNT_CODE,ENTRY_TYPE FROM");
            Query.Append(" (SELECT " + DBSyntax.NVL + "(R.ORIGINAL_TAG, 'N') ORIGINAL_TAG");
            Query.Append(" ," + DBSyntax.NVL + "(R.PR_ORIGINAL_TAG, 'N') PR_ORIGINAL_TAG");
            Query.Append(" ,R.APPLICATION_ID, CL.CLIENT_DESC, R.SL_TYPE,R.SL_CODE,bs.BANK_CODE, br.BRANCH_CODE");
            Query.Append(" ,R.VOUCHER_TYPE,CL.CLIENT_DESC SL_DESC,R.KNOCKOFF_DATE KODATE_AS_DATE");
            Query.Append(" ,to_char(R.KNOCKOFF_DATE,'DD-MM-yyyy') KNOCKOFF_DATE");
            // KNOCKOFF_DATE is returned twice as text in different patterns. The raw date is also
            // kept as KODATE_AS_DATE, so the final ORDER BY sorts by real date rather than by
            // text.
            Query.Append(" ,to_char(R.KNOCKOFF_DATE,'yyyy/mm/dd') KNOCKOFF_DATE_DISPLAY");
            Query.Append(" ,bs.BANK_NAME,br.BRANCH_NAME,ba.ACCOUNT_TITLE,R.INSTRUMENT_TYPE,R.INSTRUMENT_NUMBER");
            Query.Append(" ,to_char(R.INSTRUMENT_DATE,'DD-MM-yyyy') INSTRUMENT_DATE,DRAWN_ON");
            Query.Append(" ,R.INSTRUMENT_AMOUNT");
            Query.Append(" , " + DBSyntax.NVL + "(R.LOCK_CHECK,'N') LOCK_CHECK");
            Query.Append(" ,R.ORG_ID,R.BRANCH_ID,R.RECEIPT_NO");
            // A null or blank status shows as 'Pending'.
            Query.Append(" ," + DBSyntax.NVL + "(TRIM(R.STATUS),'Pending') STATUS");
            Query.Append(" ,PR_REF_NO,R.PR_MONTH,R.PR_YEAR, R.PARTNER_ID, R.PARTNER_BRANCH_ID,R.PR_TYPE");
            Query.Append(" ,IPDT.MASTER_REF_NO AS POLICY");
            Query.Append(" ,IDHT.CHANNEL_ID,ba.ACCOUNT_CODE,IDHT.CNIC_NO,IDHT.PAYER_SAME_TAG,IDCT.MOBILE_PHONE,R.BANK_ACCOUNT_CODE");
            // The payer contact ('PY') is used when PAYER_SAME_TAG is 'N'. Any other non-null tag
            // uses the client contact ('CL'). A null tag matches neither branch, so ENTRY_TYPE is
            // null and no contact row joins.
            Query.Append(" ,CASE WHEN IDHT.PAYER_SAME_TAG='N' THEN 'PY' WHEN IDHT.PAYER_SAME_TAG !='N' THEN 'CL' END AS ENTRY_TYPE");

            Query.Append(" FROM IL_PR_HEADER_T R");
            Query.Append(" LEFT OUTER JOIN IL_PR_DETAIL_T IPDT ON (R.ORG_ID = IPDT.ORG_ID AND R.BRANCH_ID = IPDT.BRANCH_ID AND R.APPLICATION_ID = IPDT.APPLICATION_ID AND R.RECEIPT_NO = IPDT.RECEIPT_NO AND R.PR_MONTH = IPDT.PR_MONTH AND R.PR_YEAR  = IPDT.PR_YEAR) ");
            Query.Append(" LEFT OUTER JOIN IL_DOC_HEADER_T IDHT ON (R.ORG_ID = IDHT.ORG_ID AND R.BRANCH_ID = IDHT.BRANCH_ID AND R.APPLICATION_ID = IDHT.APPLICATION_ID AND IPDT.DOCUMENT_NO  = IDHT.DOCUMENT_NO AND IPDT.DOCUMENT_TYPE  = IDHT.DOCUMENT_TYPE AND IPDT.ISSUE_COUNT = IDHT.ISSUE_COUNT AND IPDT.ENDORSEMENT_NO = IDHT.ENDORSEMENT_NO AND IPDT.MASTER_REF_NO = IDHT.MASTER_REF_NO AND IDHT.RECORD_TYPE = 'O' )");
            Query.Append(" LEFT OUTER JOIN IL_DOC_CONTACT_T IDCT ON (" + DocHeaderUtilityILAS.GetRelationWhere("IDHT", "IDCT") + "  AND IDCT.ENTRY_TYPE = CASE WHEN  IDHT.PAYER_SAME_TAG='N' THEN  'PY' WHEN IDHT.PAYER_SAME_TAG !='N' THEN 'CL' END) ");

            // These are inner joins, so a receipt whose bank, bank branch, bank account or client
            // setup is missing never appears in the lookup.
            Query.Append(" INNER JOIN GL_BANK_SETUP_T bs on (bs.ORG_ID=R.ORG_ID  and bs.BANK_CODE = R.BANK_CODE) ");
            Query.Append(" Inner join GL_BANK_BRANCH_SETUP_T br on (br.ORG_ID=R.ORG_ID and br.BANK_CODE=R.BANK_CODE and br.BRANCH_CODE=R.BRANCH_CODE) ");
            Query.Append(" Inner join Gl_BANK_ACCOUNT_T ba on (ba.ORG_ID=R.ORG_ID   and ba.BANK_CODE=R.BANK_CODE and ba.BRANCH_CODE=R.BRANCH_CODE and BA.ACCOUNT_CODE = r.bank_account) ");
            Query.Append(" Inner join GLAS_CLIENT_SETUP_T CL on (CL.ORG_ID=R.ORG_ID  AND CL.CLIENT_CODE=R.SL_CODE)");
            // Org, branch, application, client, partner, channel and fiscal year are numeric
            // values written into the SQL text. Policy range, account, dates, CNIC and phone are
            // bound.
            Query.Append(" WHERE R.ORG_ID =" + model.OrgId + " ");
            Query.Append(" AND R.BRANCH_ID = " + model.BranchId + " ");
            Query.Append(" AND R.APPLICATION_ID = " + model.ApplicationId);
            if (!String.IsNullOrEmpty(model.PolicyNoFrom) && !String.IsNullOrEmpty(model.PolicyNoTo))
            {
                Query.Append(" AND R.POLICY BETWEEN :POLICY_NO_FROM AND :POLICY_NO_TO");
                paramList.Add(new OracleParameter("POLICY_NO_FROM", model.PolicyNoFrom));
                paramList.Add(new OracleParameter("POLICY_NO_TO", model.PolicyNoTo));
            }
            // Each numeric filter applies only when its value is above 0, so 0 means no filter.
            if (model.ClientCode > 0)
                Query.Append(" AND R.SL_CODE = " + model.ClientCode);
            if (model.PartnerId > 0)
                Query.Append(" AND IDHT.PARTNER_ID = " + model.PartnerId);
            if (model.ChannelId > 0)
                Query.Append(" AND IDHT.CHANNEL_ID = " + model.ChannelId);
            if (!String.IsNullOrEmpty(model.AccountCode))
            {
                Query.Append(" AND ba.ACCOUNT_CODE = :ACCOUNT_CODE");
                paramList.Add(new OracleParameter("ACCOUNT_CODE", model.AccountCode));
            }
            if (!String.IsNullOrEmpty(model.DateFrom) && !String.IsNullOrEmpty(model.DateTo))
            {
                Query.Append(" AND TRUNC(R.KNOCKOFF_DATE) BETWEEN TO_DATE(:DATE_FROM,'" + DateFormats.DD_MM_YYYY + "') AND TO_DATE(:DATE_TO,'" + DateFormats.DD_MM_YYYY + "')");
                paramList.Add(new OracleParameter("DATE_FROM", model.DateFrom.ToLower()));
                paramList.Add(new OracleParameter("DATE_TO", model.DateTo.ToLower()));
            }
            if (!String.IsNullOrEmpty(model.ClearTag))
            {
                // "C" lists only cleared receipts. "N" lists receipts still open, meaning not
                // Disowner, Clear, Cancel or OR-REVERSED, and also locked (LOCK_CHECK 'Y'). Any
                // other tag adds no status filter.
                if (model.ClearTag == "C")
                {
                    Query.Append(" AND trim(R.STATUS) = 'Clear' ");
                }
                if (model.ClearTag == "N")
                {
                    Query.Append(" AND " + DBSyntax.NVL + "(TRIM(R.STATUS), 'Pending') NOT IN ('Disowner','Clear','Cancel','OR-REVERSED') AND R.LOCK_CHECK = 'Y' ");
                }
            }

            if (model.FiscalYear > 0)
            {
                Query.Append(" AND R.PR_YEAR = " + model.FiscalYear);
            }
            if (!String.IsNullOrEmpty(model.CNIC))
            {
                Query.Append(" AND IDHT.CNIC_NO = :CNIC_NO");
                paramList.Add(new OracleParameter("CNIC_NO", model.CNIC));
            }
            if (!String.IsNullOrEmpty(model.PhoneNo))
            {
                Query.Append(" AND IDCT.MOBILE_PHONE = :MOBILE_PHONE");
                paramList.Add(new OracleParameter("MOBILE_PHONE", model.PhoneNo));
            }
            if (!String.IsNullOrEmpty(model.MontBatchNo))
            {

            }

            // Closes the inline view opened after FROM.
            Query.Append(") ORDER BY KODATE_AS_DATE DESC");

            return DB.ExecuteQuery(Query.ToString(), paramList.ToArray());
        }
        /// <summary>
        /// Sets LOCK_CHECK to 'N' on the matching header. This removes the receipt from GetLookUp's
        /// "N" (open) list, which requires LOCK_CHECK 'Y'.
        /// </summary>
        public void UnLockedPrvisionalReceipt(ProvisionalReceiptILHeaderModel record)
        {
            TransactionHandler transHandler = new TransactionHandler();
            TransactionHandler.TransactionBody myBody = new TransactionHandler.TransactionBody((command) =>
            {
                StringBuilder Query = new StringBuilder("update IL_PR_HEADER_T SET ");
                Query.Append("LOCK_CHECK='N' ");
                Query.Append(record.GetWhereCond);
                DB.ExecuteDML(Query.ToString(), command);
            });
            transHandler.ExecuteTransaction(myBody);
        }
        /// <summary>
        /// Marks the header 'Cancel' with the user's comments. GetLookUp's open list excludes that
        /// status. The details, document amounts and vouchers are not touched.
        /// </summary>
        public void CancelReceipt(ProvisionalReceiptILHeaderModel record)
        {
            TransactionHandler transHandler = new TransactionHandler();
            TransactionHandler.TransactionBody myBody = new TransactionHandler.TransactionBody((command) =>
            {
                List<OracleParameter> paramCollList = new List<OracleParameter>();
                paramCollList.Add(new OracleParameter("STATUS", "Cancel"));
                paramCollList.Add(new OracleParameter("COMMENTS", record.COMMENTS));
                paramCollList.Add(new OracleParameter("LAST_UPDATED_BY", BelvaVia.Utils.UserGlobals.GetUserName()));
                paramCollList.Add(new OracleParameter("LAST_UPDATE_DATE", DateTime.Now));
                DB.UpdateRecord("IL_PR_HEADER_T", paramCollList.ToArray(),
                            record.GetWhereILParams, command);
            });
            transHandler.ExecuteTransaction(myBody);
        }

        public DataTable GetProvisionalDetailData(ProvisionalReceiptILHeaderModel model, OracleCommand command)
        {
            StringBuilder Query = new StringBuilder("select ");
            Query.Append(" PRD.ORG_ID,PRD.APPLICATION_ID,PRD.DOCUMENT_NO,PRD.DOCUMENT_TYPE ");
            Query.Append(" , PRD.ENDORSEMENT_NO,PRD.GDH_DOC_REFERENCE_NO ");
            Query.Append(" ," + DBSyntax.NVL + "(PRD.GDH_GROSS_PREMIUM,0) GDH_GROSS_PREMIUM ");
            Query.Append(" ," + DBSyntax.NVL + "(PRD.ADVANCE_AMOUNT,0) ADVANCE_AMOUNT ");
            Query.Append(" ," + DBSyntax.NVL + "(PRD.RECEIVED_AMOUNT,0) RECEIVED_AMOUNT ");
            Query.Append(" ," + DBSyntax.NVL + "(PRD.RECEIVED_AMOUNT_ADHOC,0) RECEIVED_AMOUNT_ADHOC ");
            Query.Append(" ,PRD.ISSUE_COUNT,PRD.MASTER_REF_NO, PRD.GDH_DOC_REF_NO_KEY,PRD.BRANCH_ID ");
            Query.Append(" ").Append(" from ");
            Query.Append(" ").Append("IL_PR_DETAIL_T PRD ");
            Query.Append(" ").Append(" WHERE  ");
            Query.Append(" ORG_ID=" + model.ORG_ID + "  ");
            Query.Append(" AND BRANCH_ID=" + model.BRANCH_ID + "  ");
            Query.Append(" AND APPLICATION_ID=" + model.APPLICATION_ID + "  ");
            Query.Append(" AND RECEIPT_NO=:RECEIPT_NO  ");
            Query.Append(" AND PR_MONTH=:PR_MONTH  ");
            Query.Append(" AND PR_YEAR=:PR_YEAR");
            OracleParameter[] paramList = new OracleParameter[]
            {
                new OracleParameter("RECEIPT_NO", (object)model.RECEIPT_NO ?? DBNull.Value),
                new OracleParameter("PR_MONTH", (object)model.PR_MONTH ?? DBNull.Value),
                new OracleParameter("PR_YEAR", (object)model.PR_YEAR ?? DBNull.Value)
            };

            return DB.ExecuteQuery(Query.ToString(), paramList, command);
        }
        /// <summary>
        /// Clears several receipts in one transaction body. For each receipt it appends the stored
        /// detail rows to any Details already on the model, then calls ClearReceipt on the shared
        /// command. An exception on any receipt aborts the whole body.
        /// </summary>
        public void ClearReceiptBulk(ProvisionalReceiptILHeaderModel[] record)
        {
            TransactionHandler transHandler = new TransactionHandler();
            TransactionHandler.TransactionBody myBody = new TransactionHandler.TransactionBody((command) =>
            {
                foreach (var modelPR in record)
                {
                    DataTable DTable=GetProvisionalDetailData(modelPR, command);

                    foreach (DataRow row in DTable.Rows)
                    {
                        ProvisionalReceiptDetailModel model = new ProvisionalReceiptDetailModel();

                        model.ORG_ID = Convert.ToInt32(row["ORG_ID"].ToString()??"0");
                        model.BRANCH_ID = 0;
                        model.APPLICATION_ID = Convert.ToInt32(row["APPLICATION_ID"].ToString()??"0");
                        model.DOCUMENT_NO = row["DOCUMENT_NO"].ToString() ?? "0";
                        model.DOCUMENT_TYPE = row["DOCUMENT_TYPE"].ToString() ?? "0";
                        model.ENDORSEMENT_NO = Convert.ToInt32(row["ENDORSEMENT_NO"].ToString() ?? "0");
                        model.GDH_DOC_REFERENCE_NO = row["GDH_DOC_REFERENCE_NO"].ToString() ?? "0";
                        model.GDH_DOC_REF_NO_KEY = row["GDH_DOC_REF_NO_KEY"].ToString() ?? "0";
                        model.GDH_GROSS_PREMIUM = Convert.ToDouble(row["GDH_GROSS_PREMIUM"].ToString() ?? "0");
                        model.ADVANCE_AMOUNT = Convert.ToDouble(row["ADVANCE_AMOUNT"].ToString() ?? "0");
                        model.RECEIVED_AMOUNT = Convert.ToDouble(row["RECEIVED_AMOUNT"].ToString() ?? "0");
                        model.RECEIVED_AMOUNT_ADHOC = Convert.ToDouble(row["RECEIVED_AMOUNT_ADHOC"].ToString() ?? "0");
                        model.ISSUE_COUNT = Convert.ToInt32(row["ISSUE_COUNT"].ToString() ?? "0");
                        model.MASTER_REF_NO = row["MASTER_REF_NO"].ToString() ?? "0";

                        // The receipt keys on the built detail are set to placeholder zeros.
                        // ClearReceipt takes the receipt number and keys from modelPR itself.
                        model.DUE_DATE = "0";
                        model.PR_MONTH = "0";
                        model.PR_YEAR = "0";
                        model.RECEIPT_NO = 0;
                        model.ADVANCE_AMOUNT_ADHOC = 0;

                        if (modelPR.Details == null)
                        {
                            modelPR.Details = new ProvisionalReceiptDetailModel[] { model };
                        }
                        else
                        {
                            // The array grows by one slot per row: the existing details are copied
                            // and the new one goes in the last position. Example: Details of
                            // length 2 plus one row gives length 3, with the new row at index 2.
                            ProvisionalReceiptDetailModel[] newDetail = new ProvisionalReceiptDetailModel[modelPR.Details.Length + 1];
                            Array.Copy(modelPR.Details, newDetail, modelPR.Details.Length);
                            newDetail[newDetail.Length - 1] = model; // update last

                            modelPR.Details = newDetail;
                        }
                    }
                    ClearReceipt(modelPR, command);
                }
            });
            transHandler.ExecuteTransaction(myBody);
        }
        /// <summary>
        /// Reverses cleared receipts in one transaction body. For each receipt it loads the stored
        /// details and subtracts their amounts from the documents. It then reverses the GL voucher
        /// whose DOC_REF_NO equals PR_REF_NO and sets the header status to OR-REVERSED. Any failed
        /// check throws, and the body ends with the exception.
        /// </summary>
        public void UpdateBulkReversal(ProvisionalReceiptILHeaderModel[] record)
        {
            StringBuilder query = new StringBuilder("");
            string Status = "No";
            string DateNow = DBSyntax.GetSysdateSyntax();
            TransactionHandler transHandler = new TransactionHandler();
            TransactionHandler.TransactionBody myBody = new TransactionHandler.TransactionBody((command) =>
            {
                foreach (var modelPR in record)
                {
                    DataTable DTable = GetProvisionalDetailData(modelPR, command);

                    foreach (DataRow row in DTable.Rows)
                    {
                        ProvisionalReceiptDetailModel model = new ProvisionalReceiptDetailModel();

                        model.ORG_ID = Convert.ToInt32(row["ORG_ID"].ToString() ?? "0");
                        model.BRANCH_ID = Convert.ToInt32(row["BRANCH_ID"].ToString() ?? "0");
                        model.APPLICATION_ID = Convert.ToInt32(row["APPLICATION_ID"].ToString() ?? "0");
                        model.DOCUMENT_NO = row["DOCUMENT_NO"].ToString() ?? "0";
                        model.DOCUMENT_TYPE = row["DOCUMENT_TYPE"].ToString() ?? "0";
                        model.ENDORSEMENT_NO = Convert.ToInt32(row["ENDORSEMENT_NO"].ToString() ?? "0");
                        model.GDH_DOC_REFERENCE_NO = row["GDH_DOC_REFERENCE_NO"].ToString() ?? "0";
                        model.GDH_DOC_REF_NO_KEY = row["GDH_DOC_REF_NO_KEY"].ToString() ?? "0";
                        model.GDH_GROSS_PREMIUM = Convert.ToDouble(row["GDH_GROSS_PREMIUM"].ToString() ?? "0");
                        model.ADVANCE_AMOUNT = Convert.ToDouble(row["ADVANCE_AMOUNT"].ToString() ?? "0");
                        model.RECEIVED_AMOUNT = Convert.ToDouble(row["RECEIVED_AMOUNT"].ToString() ?? "0");
                        model.RECEIVED_AMOUNT_ADHOC = Convert.ToDouble(row["RECEIVED_AMOUNT_ADHOC"].ToString() ?? "0");
                        model.ISSUE_COUNT = Convert.ToInt32(row["ISSUE_COUNT"].ToString() ?? "0");
                        model.MASTER_REF_NO = row["MASTER_REF_NO"].ToString() ?? "0";


                        model.DUE_DATE = "0";
                        model.PR_MONTH = "0";
                        model.PR_YEAR = "0";
                        model.RECEIPT_NO = 0;
                        model.ADVANCE_AMOUNT_ADHOC = 0;

                        if (modelPR.Details == null)
                        {
                            modelPR.Details = new ProvisionalReceiptDetailModel[] { model };
                        }
                        else
                        {
                            ProvisionalReceiptDetailModel[] newDetail = new ProvisionalReceiptDetailModel[modelPR.Details.Length + 1];
                            Array.Copy(modelPR.Details, newDetail, modelPR.Details.Length);
                            newDetail[newDetail.Length - 1] = model; // update last

                            modelPR.Details = newDetail;
                        }
                    }
                    // Iterates all Details on the model, so details the caller already supplied
                    // are processed along with those just loaded.
                    foreach (var model in modelPR.Details)
                    {
                        DocumentHeaderModelILAS Header = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(model.GDH_DOC_REF_NO_KEY);
                        DocumentHeaderModelILAS DocHeaderObj = DocHeaderUtilityILAS.GetDocObjWithIssueCountOne(model.GDH_DOC_REF_NO_KEY, "O", Header.DocType, null, null);
                        // A reversal is allowed only if the document still holds at least the
                        // received amounts in suspense. Example: SuspenseAmountRegular 1,000 and
                        // TopUp 100 allow 400 regular and 50 ad hoc. 150 ad hoc throws "This
                        // voucher cannot reverse".
                        if (DocHeaderObj.SuspenseAmountRegular >= model.RECEIVED_AMOUNT && DocHeaderObj.SuspenseAmountTopUp >= model.RECEIVED_AMOUNT_ADHOC)
                        {
                            query = new StringBuilder("UPDATE IL_DOC_HEADER_T SET  ");
                            // This mirrors the addition in ClearReceipt, with the same
                            // null-as-zero rule and the same first-issue restriction for policies.
                            query.Append(" ADVANCE_AMOUNT=" + DBSyntax.NVL + "(ADVANCE_AMOUNT,0)-:RECEIVED_AMOUNT  ");
                            query.Append(" ,TOPUP_AMOUNT   = " + DBSyntax.NVL + "(TOPUP_AMOUNT,0)-:RECEIVED_AMOUNT_ADHOC  ");
                            query.Append(" ,LAST_UPDATED_BY=:LAST_UPDATED_BY,LAST_UPDATE_DATE=" + DateNow);
                            query.Append(" where ORG_ID=" + model.ORG_ID + " ");
                            query.Append(" and BRANCH_ID=" + model.BRANCH_ID + "");
                            query.Append(" AND MASTER_REF_NO=:MASTER_REF_NO");
                            query.Append(" AND DOCUMENT_TYPE=:DOCUMENT_TYPE");
                            if (Header.IsPolicy)
                                query.Append(" AND ISSUE_COUNT = 1 AND endorsement_no=0 ");
                            OracleParameter[] updateParams = new OracleParameter[]
                            {
                                new OracleParameter("RECEIVED_AMOUNT", (object)model.RECEIVED_AMOUNT ?? DBNull.Value),
                                new OracleParameter("RECEIVED_AMOUNT_ADHOC", (object)model.RECEIVED_AMOUNT_ADHOC ?? DBNull.Value),
                                new OracleParameter("LAST_UPDATED_BY", (object)UserGlobals.GetUserName() ?? DBNull.Value),
                                new OracleParameter("MASTER_REF_NO", (object)model.MASTER_REF_NO ?? DBNull.Value),
                                new OracleParameter("DOCUMENT_TYPE", (object)model.DOCUMENT_TYPE ?? DBNull.Value)
                            };
                            ExecuteDMLWithParams(query.ToString(), updateParams, command);
                        }
                        else
                        {
                            throw new CustomException("This voucher cannot reverse");
                        }
                    }
                    StringBuilder Querys = new StringBuilder("SELECT ");
                    Querys.Append("ORG_ID,BRANCH_ID,VOUCHER_NO,VOUCHER_TYPE,VOUCHER_REF_NO,FISCAL_YEAR");
                    Querys.Append(",TO_CHAR (VOUCHER_DATE,'" + DateFormats.DD_MM_YYYY + "') VOUCHER_DATE ");
                    Querys.Append("FROM GL_VOUCHER_HEADER_T");
                    // Rows[0] below assumes a voucher with this DOC_REF_NO exists; none throws
                    // IndexOutOfRangeException. Columns are read by position: 2 is VOUCHER_NO, 3
                    // is VOUCHER_TYPE and 5 is FISCAL_YEAR, so the SELECT list order must not
                    // change.
                    Querys.Append(" WHERE ORG_ID = " + modelPR.ORG_ID + " AND BRANCH_ID = " + modelPR.BRANCH_ID+ " AND DOC_REF_NO=:DOC_REF_NO");
                    OracleParameter[] voucherParams = new OracleParameter[] { new OracleParameter("DOC_REF_NO", (object)modelPR.PR_REF_NO ?? DBNull.Value) };
                    DataTable VawCustomer = DB.ExecuteQuery(Querys.ToString(), voucherParams, command);
                    CommonParamsDataModel model1 = new CommonParamsDataModel()
                    {
                        OrgId = modelPR.ORG_ID,
                        VoucherType = VawCustomer.Rows[0][3].ToString()
                    };
                    var Model = new VoucherHeaderModel();
                    Model.ORG_ID = modelPR.ORG_ID;
                    Model.BRANCH_ID = modelPR.BRANCH_ID;
                    Model.REVERSAL_REF_VCH_NO = VawCustomer.Rows[0][2].ToString();
                    Model.VOUCHER_TYPE = VawCustomer.Rows[0][3].ToString();
                    // The reverse voucher type is the first cell returned by GetTargetVoucher for
                    // the original voucher type, and must exist.
                    Model.REVERSE_VOUCHER_TYPE = paymentService.GetTargetVoucher(model1).Rows[0][0].ToString();
                    Model.FISCAL_YEAR = VawCustomer.Rows[0][5].ToString();
                    // The reversal is dated today, not the original voucher date.
                    Model.VOUCHER_DATE = DateTime.Now.ToString("dd/MM/yyyy");

                    GLService.ReverseVouhcerHeader(Model, command);

                    // The header is matched on org, branch, application, receipt number and
                    // PR_REF_NO, not on receipt month and year.
                    OracleParameter[] paramColList = new OracleParameter[5]
                    {
                 new OracleParameter("ORG_ID",modelPR.ORG_ID),  new OracleParameter("BRANCH_ID",modelPR.BRANCH_ID) ,  new OracleParameter("APPLICATION_ID",modelPR.APPLICATION_ID) ,  new OracleParameter("RECEIPT_NO",modelPR.RECEIPT_NO)
                 ,  new OracleParameter("PR_REF_NO",modelPR.PR_REF_NO)
                    };
                    List<OracleParameter> paramCollList = new List<OracleParameter>();
                    paramCollList.Add(new OracleParameter("STATUS","OR-REVERSED"));
                    paramCollList.Add(new OracleParameter("LAST_UPDATED_BY", BelvaVia.Utils.UserGlobals.GetUserName()));
                    paramCollList.Add(new OracleParameter("LAST_UPDATE_DATE", DateTime.Now));
                    DB.UpdateRecord("IL_PR_HEADER_T", paramCollList.ToArray(),
                paramColList , command);
                }
            });
            transHandler.ExecuteTransaction(myBody);
        }

        /// <summary>
        /// Returns one row whose TotalAmount sums both received amounts over the receipt's details,
        /// counting nulls as 0. Example: rows 500+200 and 300+0 give 1,000. With no detail rows,
        /// SUM yields null.
        /// </summary>
        public DataTable GetTotalAmount(ProvisionalReceiptILHeaderModel model)
        {
            StringBuilder Query = new StringBuilder("select  ");
            Query.Append(" Sum(NVL(RECEIVED_AMOUNT, 0) + NVL(RECEIVED_AMOUNT_ADHOC, 0)) TotalAmount ");
            Query.Append(" from IL_PR_DETAIL_T ");
            Query.Append(model.GetWhereCond);
            return DB.ExecuteQuery(Query.ToString());
        }
        /// <summary>
        /// Returns the accounts of the given bank and bank branch for the org. The org id is a
        /// literal in the SQL text; the bank and branch codes are bound.
        /// </summary>
        public DataTable GetBankAccount(ProvisionalReceiptILHeaderModel model)
        {
            StringBuilder Query = new StringBuilder("select ACCOUNT_CODE,ACCOUNT_TITLE ");
            Query.Append(" from Gl_BANK_ACCOUNT_T ");
            Query.Append(" where  ");
            Query.Append(" ORG_ID ='" + model.OrgId + "'  ");
            Query.Append(" and BANK_CODE = :BANK_CODE  ");
            Query.Append(" and BRANCH_CODE=:BRANCH_CODE");
            OracleParameter[] paramList = new OracleParameter[]
            {
                new OracleParameter("BANK_CODE", (object)model.BANK_CODE ?? DBNull.Value), new OracleParameter("BRANCH_CODE", (object)model.BRANCH_CODE ?? DBNull.Value)
            };
            return DB.ExecuteQuery(Query.ToString(), paramList);
        }
        /// <summary>
        /// Returns the highest receipt number within the model's scope, or 0 when none exist.
        /// to_number makes the comparison numeric, so '10' beats '9'.
        /// </summary>
        public DataTable GetReceiptNo(ProvisionalReceiptILHeaderModel model)
        {
            StringBuilder Query = new StringBuilder("select nvl(MAX(to_number(RECEIPT_NO)),0) As ID");
            Query.Append(" from IL_PR_HEADER_T ");
            Query.Append(model.GetWhereCond);
            return DB.ExecuteQuery(Query.ToString());
        }
        /// <summary>
        /// Lists the distinct non-null subledger types configured on the POLICY_CONTRIBUTION
        /// matrix. The model argument is not used.
        /// </summary>
        public DataTable GetSubledgerTypes(ProvisionalReceiptILHeaderModel model)
        {
            StringBuilder Query = new StringBuilder("select  ");
            Query.Append(" distinct SUBLEDGER_TYPE  ");
            Query.Append(" FROM GL_ACCOUNT_MATRIX_DTL_T  ");
            Query.Append(" where matrix_id = 'POLICY_CONTRIBUTION'  ");
            Query.Append(" and SUBLEDGER_TYPE is not null");
            return DB.ExecuteQuery(Query.ToString());
        }

        /// <summary>
        /// Returns a receipt's raw detail rows. Unlike GetProvisionalDetailData, amounts are not
        /// passed through NVL, so nulls reach the caller.
        /// </summary>
        public DataTable GetDataFromProvisionalDetail(ProvisionalReceiptILHeaderModel model)
        {
            StringBuilder Query = new StringBuilder("select  ");
            Query.Append(" PRD.DOCUMENT_NO,PRD.DOCUMENT_TYPE, PRD.ENDORSEMENT_NO,PRD.GDH_DOC_REFERENCE_NO,PRD.GDH_GROSS_PREMIUM ");
            Query.Append(" ,PRD.ADVANCE_AMOUNT,PRD.RECEIVED_AMOUNT,PRD.RECEIVED_AMOUNT_ADHOC,PRD.ISSUE_COUNT ");
            Query.Append(" ,PRD.MASTER_REF_NO, PRD.GDH_DOC_REF_NO_KEY ");
            Query.Append(" from IL_PR_DETAIL_T PRD");
            Query.Append(model.GetWhereCond);
            return DB.ExecuteQuery(Query.ToString());
        }

        /// <summary>
        /// Reads the bulk-upload log for an org. With both dates given, it filters by creation date
        /// within that range. Otherwise it returns only rows created on the current database day.
        /// </summary>
        public DataTable GetBulkPRLog(CommonParamsDataModel model)
        {
            List<OracleParameter> paramList = new List<OracleParameter>();
            StringBuilder Query = new StringBuilder("SELECT ");
            Query.Append(" PULT.ORG_ID ,PULT.RECORD_ID,TO_CHAR(PULT.PR_DATE");
            Query.Append(" ,'" + DateFormats.DD_MM_YYYY + "') AS PR_DATE");
            Query.Append(" ,PULT.POLICY_NO,ERROR_MESSAGE");
            Query.Append(" ,TO_CHAR(PULT.CREATION_DATE,'" + DateFormats.DD_MM_YYYY + "') AS CREATION_DATE  ");
            Query.Append(" FROM IL_PR_UPLOAD_LOG_T PULT ");
            Query.Append(" WHERE PULT.ORG_ID =" + model.OrgId);
            if (!String.IsNullOrEmpty(model.DateFrom) && !String.IsNullOrEmpty(model.DateTo))
            {
                Query.Append(" AND TRUNC(PULT.CREATION_DATE)  ");
                Query.Append(" BETWEEN TO_DATE(:DATE_FROM,'" + DateFormats.DD_MM_YYYY + "')  ");
                Query.Append(" AND TO_DATE(:DATE_TO,'" + DateFormats.DD_MM_YYYY + "')");
                paramList.Add(new OracleParameter("DATE_FROM", model.DateFrom.ToLower()));
                paramList.Add(new OracleParameter("DATE_TO", model.DateTo.ToLower()));
            }
            else
            {
                Query.Append(" AND TRUNC(PULT.CREATION_DATE) = TRUNC(SYSDATE)");
            }
            return DB.ExecuteQuery(Query.ToString(), paramList.ToArray());
        }
    }
}
