/*
 * Reads and posts money transfers between policy and proposal documents stored in Oracle. Each
 * transfer has a header naming one destination document and detail rows, where every detail takes
 * a regular and an ad hoc amount from one source: a document's suspense balance (UW) or a
 * settlement's advice (SET). The read methods build SQL over the header, detail, attachment and
 * comment tables, mostly filtered by the model's where-parameters. PostRecord runs inside one
 * TransactionHandler body: it moves the amounts on the source and destination rows, stamps the
 * header as posted, then calls CreateMoneyTransferVoucher with the same OracleCommand. That method
 * builds the voucher in pairs, each document line mirrored on a money-transfer suspense account by
 * GetMTSuspenseRow, and every SQL statement this class issues on the shared command goes through
 * ExecuteBound.
 */
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using System;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.DordaTia.Utils;
using System.Linq;
using System.Text;
using System.Data;
using FenleRex.WelneLix.Services.GLApp;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.GLApp;
using System.Collections.Generic;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.GLAS;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.ILAS
{
    /// <summary>
    /// Holds no fields, so every method works only from its arguments and the database, and the
    /// posting path shares state only through the OracleCommand passed along.
    /// </summary>
    public class ILMoneyTransferService
    {

        #region Model : ILMoneyTransferModel

        /// <summary>
        /// Returns detail rows for the model's where-parameters with TOTAL_AMOUNT prepended; the
        /// WHERE text and the bound values both come from GetWhereParams, so each placeholder in
        /// that text finds its value.
        /// </summary>
        public DataTable GetSavedDetail(ILMoneyTransferModel model)
        {
            StringBuilder sql = new StringBuilder();
            // NVL turns a missing amount into 0 before adding, so reg 500 with a null ad hoc
            // amount gives TOTAL_AMOUNT 500 instead of null.
            sql.Append(" select " + DBSyntax.NVL + "(a.TRANSFER_FROM_REG_AMOUNT,0)+" + DBSyntax.NVL + "(a.TRANSFER_FROM_ADHOC_AMOUNT,0) AS TOTAL_AMOUNT,a.* ");
            sql.Append(" from IL_MONEY_TRANSFER_DETAIL_T A ");
            sql.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));

            return DB.ExecuteQuery(sql.ToString(), model.GetWhereParams);
        }
        /// <summary>
        /// Lists all transfer headers of one org and branch for a lookup, newest MONEY_TRANSFER_ID
        /// first, with the creation date also given as text in CREATION_DATE_H.
        /// </summary>
        public DataTable GetLookUp(ILMoneyTransferModel model)
        {
            OracleParameter[] parameters = {
                                            new OracleParameter("ORG_ID", model.ORG_ID),
                                            new OracleParameter("BRANCH_ID", model.BRANCH_ID)
            };
            StringBuilder sql = new StringBuilder();
            sql.Append("select to_char(a.CREATION_DATE,'yyyy-MM-DD') CREATION_DATE_H,a.* from IL_MONEY_TRANSFER_HEADER_T a ");
            sql.Append("where a.org_id = :ORG_ID and a.branch_id = :BRANCH_ID order by a.MONEY_TRANSFER_ID DESC");
            return DB.ExecuteQuery(sql.ToString(), parameters);
        }
        /// <summary>
        /// Reads only LOCK_FLAG for the headers matching the model's where-parameters; an empty
        /// table means no header matched.
        /// </summary>
        public DataTable GetLockFlag(ILMoneyTransferModel model)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("select a.LOCK_FLAG FROM IL_MONEY_TRANSFER_HEADER_T a ");
            sql.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            return DB.ExecuteQuery(sql.ToString(), model.GetWhereParams);
        }
        /// <summary>
        /// Loads the header fields of a saved transfer, with TRANSFER_DATE and REQUEST_DATE
        /// converted to day-month-year text, so those columns keep their names but hold strings.
        /// </summary>
        public DataTable GetSavedHeader(ILMoneyTransferModel model)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("select to_char(a.TRANSFER_DATE,'" + DateFormats.DD_MM_YYYY + "') TRANSFER_DATE,to_char(a.REQUEST_DATE,'" + DateFormats.DD_MM_YYYY + "') REQUEST_DATE,a.TRANSFER_REASON,a.ORG_ID,a.BRANCH_ID,a.MONEY_TRANSFER_ID,a.TRANSFER_TO_DOC_NO,a.TRANSFER_TO_REG_AMOUNT,a.TRANSFER_TO_ADHOC_AMOUNT,a.MONEY_TRANSFER_DESC,a.LOCK_FLAG,a.POST_FLAG,a.LOCKED_BY_USER_NAME,a.POSTED_USER_NAME FROM IL_MONEY_TRANSFER_HEADER_T a ");
            sql.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            return DB.ExecuteQuery(sql.ToString(), model.GetWhereParams);
        }

        /// <summary>
        /// Lists every detail row that takes money from one source document, joined to its header
        /// so each row also carries the header's POST_FLAG, the flag PostRecord sets when the
        /// transfer is posted.
        /// </summary>
        public DataTable GetSavedDetailAgainstDocument(ILMoneyTransferModel model)
        {
            OracleParameter[] parameters = {
                                            new OracleParameter("ORG_ID", model.ORG_ID),
                                            new OracleParameter("BRANCH_ID", model.BRANCH_ID),
                                            new OracleParameter("TRANSFER_FROM_DOC_NO", model.TRANSFER_FROM_DOC_NO)
                                        };
            StringBuilder SQL = new StringBuilder("");
            SQL.Append("select ");
            SQL.Append(DBSyntax.NVL + "(a.TRANSFER_FROM_REG_AMOUNT,0)+" + DBSyntax.NVL + "(a.TRANSFER_FROM_ADHOC_AMOUNT,0) AS TOTAL_AMOUNT");
            SQL.Append(",a.*, b.POST_FLAG ");
            SQL.Append("from IL_MONEY_TRANSFER_DETAIL_T A,IL_MONEY_TRANSFER_HEADER_T b ");
            // The three fixed parameters feed both the WHERE text on alias a and the bind values;
            // the join conditions below begin with "and", so they rely on this call having opened
            // the WHERE clause.
            SQL.Append(DB.GetWhereFromParamWithAlias(parameters, "a"));
            SQL.Append(" and a.ORG_ID = b.ORG_ID  AND a.BRANCH_ID = b.BRANCH_ID  AND a.MONEY_TRANSFER_ID = b.MONEY_TRANSFER_ID ");
            return DB.ExecuteQuery(SQL.ToString(), parameters);
        }
        /// <summary>
        /// Posts a saved transfer: all updates and the voucher run as one TransactionHandler body
        /// on one command, so a CustomException thrown part way stops every step after it.
        /// </summary>
        public void PostRecord(ILMoneyTransferModel model)
        {
            // Create Transaction handler
            TransactionHandler TRX = new TransactionHandler();

            // Create action to be executed in the transaction
            TransactionHandler.TransactionBody TRX_Body = command =>
            {
                StringBuilder SQL = new StringBuilder("");
                // Takes each source out of its balance first; the destination is credited only
                // after every detail has passed its check, and any SOURCE other than UW or SET
                // stops the post.
                foreach (ILMoneyTransferDetailModel dt in model.ILMoneyTransferDetails)
                {
                    // The reference key is resolved twice: first only to learn DocType, then
                    // GetDocObj loads the document with mode "O" and that DocType, giving the
                    // suspense balances checked below.
                    DocumentHeaderModelILAS DocSourceId = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(dt.TRANSFER_FROM_DOC_NO_KEY);
                    DocumentHeaderModelILAS DocSource = DocHeaderUtilityILAS.GetDocObj(dt.TRANSFER_FROM_DOC_NO_KEY, "O", DocSourceId.DocType, command);

                    // UW takes the amounts from the document's suspense, and regular and top-up
                    // are checked separately: regular 1000 and top-up 200 allow reg 800 with ad
                    // hoc 200, while reg 300 with ad hoc 250 fails on top-up although 550 is below
                    // the total 1200.
                    if (dt.SOURCE == "UW")
                    {
                        /*  OnlyTransfer Proposal Suspense In/Out Here, change if Policy Suspense included. also */
                        if (DocSource.SuspenseAmountRegular >= dt.TRANSFER_FROM_REG_AMOUNT && DocSource.SuspenseAmountTopUp >= dt.TRANSFER_FROM_ADHOC_AMOUNT)
                        {
                            // Subtracts from the source document's header row with ISSUE_COUNT 1
                            // and ENDORSEMENT_NO 0, with null balances treated as 0; the
                            // destination update further down uses the same row filter but adds.
                            SQL = new StringBuilder("update IL_DOC_HEADER_T SET ");
                            SQL.Append("ADVANCE_AMOUNT=" + DBSyntax.NVL + "(ADVANCE_AMOUNT,0)-:REG_AMOUNT");
                            SQL.Append(",TOPUP_AMOUNT=" + DBSyntax.NVL + "(TOPUP_AMOUNT,0)-:ADHOC_AMOUNT ");
                            SQL.Append("where ORG_ID=:ORG_ID  ");
                            SQL.Append("and BRANCH_ID=:BRANCH_ID  ");
                            SQL.Append("and DOCUMENT_TYPE=:DOCUMENT_TYPE  ");
                            SQL.Append("AND MASTER_REF_NO=:MASTER_REF_NO  ");
                            SQL.Append("AND ISSUE_COUNT=1 and ENDORSEMENT_NO =0");
                            ExecuteBound(command, SQL.ToString(), false,
                                new OracleParameter("REG_AMOUNT", dt.TRANSFER_FROM_REG_AMOUNT),
                                new OracleParameter("ADHOC_AMOUNT", dt.TRANSFER_FROM_ADHOC_AMOUNT),
                                new OracleParameter("ORG_ID", model.ORG_ID),
                                new OracleParameter("BRANCH_ID", model.BRANCH_ID),
                                new OracleParameter("DOCUMENT_TYPE", DocSourceId.DocType),
                                new OracleParameter("MASTER_REF_NO", dt.TRANSFER_FROM_DOC_NO));
                        }
                        else
                        {
                            // The transfer stops at the first source short of suspense; details
                            // before it have already run their updates on the command.
                            throw new CustomException("sufficient suspense amount not available for transfer in doucment no. " + dt.TRANSFER_FROM_DOC_NO);
                        }
                    }
                    else if (dt.SOURCE == "SET")
                    {
                        // A settlement detail carries one amount: the regular one when non-zero,
                        // else the ad hoc one, so reg 0 with ad hoc 150 gives 150.
                        double SettAmount = dt.TRANSFER_FROM_REG_AMOUNT != 0 ? dt.TRANSFER_FROM_REG_AMOUNT : dt.TRANSFER_FROM_ADHOC_AMOUNT;
                        try
                        {
                            // Adds the amount to ADJUSTED_AMOUNT of the advice sub-ledger row
                            // whose branch, advice type, fiscal year and advice number, joined
                            // with "-", equal the ADVICE_KEY on the settlement header; a
                            // settlement without an ADVICE_KEY matches no row.
                            SQL = new StringBuilder(" update gl_advice_sub_ledger_t set ADJUSTED_AMOUNT=" + DBSyntax.NVL + "(ADJUSTED_AMOUNT,0)+");
                            if (dt.TRANSFER_FROM_REG_AMOUNT != 0) SQL.Append(":AMOUNT");
                            else if (dt.TRANSFER_FROM_ADHOC_AMOUNT != 0) SQL.Append(":AMOUNT");
                            SQL.Append(" where ORG_ID=:ORG_ID  ");
                            SQL.Append("and branch_id|| '-' || advice_type || '-' || fiscal_year || '-' || advice_no= ( ");
                            SQL.Append(" select ADVICE_KEY from IL_DOC_SETTLEMENT_HD_T where ORG_ID=:ORG_ID and SETT_NO=:SETT_NO and ADVICE_KEY is not null ) ");
                            // :ORG_ID appears twice in this statement; ExecuteBound binds by name,
                            // so one parameter serves both places.
                            ExecuteBound(command, SQL.ToString(), false,
                                new OracleParameter("AMOUNT", SettAmount),
                                new OracleParameter("ORG_ID", model.ORG_ID),
                                new OracleParameter("SETT_NO", dt.SETT_NO));
                        }
                        catch (Exception InnerException)
                        {
                            // The database error is logged in full and then rethrown as a
                            // CustomException carrying only its message.
                            FenleRex.DordaTia.Utils.LogHelper.WriteError(InnerException);
                            throw new CustomException(InnerException.Message);
                        }
                        // Runs after the update, so the balance already includes this transfer:
                        // debit 0, credit 1000 and an adjusted amount now at 1200 give 1000 - 1200
                        // = -200, which stops the post, while exactly 0 passes.
                        SQL = new StringBuilder(" select (debit_base_curr + credit_base_curr) - abs(" + DBSyntax.NVL + "(adjusted_amount, 0)) balance_amount from gl_advice_sub_ledger_t ");
                        SQL.Append("where ORG_ID=:ORG_ID  ");
                        SQL.Append("and branch_id|| '-' || advice_type || '-' || fiscal_year || '-' || advice_no= ( ");
                        SQL.Append(" select ADVICE_KEY from IL_DOC_SETTLEMENT_HD_T where ORG_ID=:ORG_ID and SETT_NO=:SETT_NO and ADVICE_KEY is not null ) ");
                        DataTable BalanceAmount = ExecuteBound(command, SQL.ToString(), true,
                            new OracleParameter("ORG_ID", model.ORG_ID),
                            new OracleParameter("SETT_NO", dt.SETT_NO));
                        Double Balance_Amount = 0;
                        // With no matching advice row the balance check is skipped, and the
                        // settlement header below is still adjusted.
                        if (BalanceAmount.Rows.Count > 0)
                        {
                            Balance_Amount = Convert.ToDouble(BalanceAmount.Rows[0][0].ToString());
                            if (Balance_Amount < 0)
                            {
                                throw new CustomException("sufficient payable amount not available for transfer in settlement no. " + dt.SETT_NO.ToString());
                            }
                        }

                        // Adds the same amount to ADJUSTED_AMOUNT of the settlement header itself,
                        // filtered by org, branch and SETT_NO, so the header and its advice row
                        // grow by equal amounts.
                        SQL = new StringBuilder(" update IL_DOC_SETTLEMENT_HD_T set ADJUSTED_AMOUNT=" + DBSyntax.NVL + "(ADJUSTED_AMOUNT,0)+");
                        if (dt.TRANSFER_FROM_REG_AMOUNT != 0) SQL.Append(":AMOUNT ");
                        else if (dt.TRANSFER_FROM_ADHOC_AMOUNT != 0) SQL.Append(":AMOUNT ");
                        SQL.Append("where ORG_ID=:ORG_ID  ");
                        SQL.Append("and BRANCH_ID=:BRANCH_ID  ");
                        SQL.Append("AND SETT_NO=:SETT_NO  ");                        
                        ExecuteBound(command, SQL.ToString(), false,
                            new OracleParameter("AMOUNT", SettAmount),
                            new OracleParameter("ORG_ID", model.ORG_ID),
                            new OracleParameter("BRANCH_ID", model.BRANCH_ID),
                            new OracleParameter("SETT_NO", dt.SETT_NO));
                    }
                    else
                    {
                        // Only the exact strings UW and SET are accepted; the comparison is
                        // case-sensitive, so "uw" also lands here.
                        throw new CustomException("Not a Valid Source Selection.. for doc no. " + dt.TRANSFER_FROM_DOC_NO);
                    }
                }

                // The destination receives the header's TRANSFER_TO amounts, not a sum of the
                // details, on its ISSUE_COUNT 1, ENDORSEMENT_NO 0 row; an advance of 100 plus a
                // transferred 500 becomes 600.
                DocumentHeaderModelILAS DocDestinationId = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(model.TRANSFER_TO_DOC_NO_KEY);
                SQL = new StringBuilder("update il_doc_header_t set ");
                SQL.Append("ADVANCE_AMOUNT=" + DBSyntax.NVL + "(ADVANCE_AMOUNT,0)+:REG_AMOUNT");
                SQL.Append(",TOPUP_AMOUNT=" + DBSyntax.NVL + "(TOPUP_AMOUNT,0)+:ADHOC_AMOUNT");
                SQL.Append(" where ORG_ID=:ORG_ID  ");
                SQL.Append("and BRANCH_ID=:BRANCH_ID  ");
                SQL.Append("and DOCUMENT_TYPE=:DOCUMENT_TYPE  ");
                SQL.Append("AND MASTER_REF_NO=:MASTER_REF_NO  ");
                SQL.Append("AND ISSUE_COUNT=1 and ENDORSEMENT_NO =0");
                ExecuteBound(command, SQL.ToString(), false,
                    new OracleParameter("REG_AMOUNT", model.TRANSFER_TO_REG_AMOUNT),
                    new OracleParameter("ADHOC_AMOUNT", model.TRANSFER_TO_ADHOC_AMOUNT),
                    new OracleParameter("ORG_ID", model.ORG_ID),
                    new OracleParameter("BRANCH_ID", model.BRANCH_ID),
                    new OracleParameter("DOCUMENT_TYPE", DocDestinationId.DocType),
                    new OracleParameter("MASTER_REF_NO", model.TRANSFER_TO_DOC_NO));

                int ORG_ID = Convert.ToInt32(model.ORG_ID);
                int BRANCH_ID = Convert.ToInt32(model.BRANCH_ID);
                // The posting date comes from the period service given today's date as dd/MM/yyyy;
                // the same string dates the header and the voucher, so both fall on one date.
                string PostingDate = PeriodSetupService.GetFreezedPeriodDateUnderwriting(ORG_ID, BRANCH_ID, ProjectGlobalValues.ILASAppId, DateTime.Now.ToString("dd/MM/yyyy"), command);

                SQL = new StringBuilder("UPDATE IL_MONEY_TRANSFER_HEADER_T  SET  ");
                SQL.Append("POSTED_USER_NAME=:POSTED_USER_NAME, ");
                SQL.Append("POST_FLAG=:POST_FLAG  ");
                // The posting date is written into the SQL as a date expression from DBSyntax
                // rather than bound, which is why it is absent from the parameter list below.
                SQL.Append(",POST_DATE=").Append(DBSyntax.GetStringAsDate(PostingDate, DateFormats.DD_MM_YYYY)).Append("  ");
                SQL.Append("where ORG_ID=:ORG_ID  ");
                SQL.Append("and BRANCH_ID=:BRANCH_ID  ");
                SQL.Append("AND MONEY_TRANSFER_ID=:MONEY_TRANSFER_ID  ");

                // Marks the header with the posting user and the POST_FLAG supplied by the caller;
                // the flag value is taken from the model, not fixed here.
                ExecuteBound(command, SQL.ToString(), false,
                    new OracleParameter("POSTED_USER_NAME", model.POSTED_USER_NAME),
                    new OracleParameter("POST_FLAG", model.POST_FLAG),
                    new OracleParameter("ORG_ID", model.ORG_ID),
                    new OracleParameter("BRANCH_ID", model.BRANCH_ID),
                    new OracleParameter("MONEY_TRANSFER_ID", model.MONEY_TRANSFER_ID));

                // The voucher is built last on the same command, so its statements join the same
                // transaction as the updates above.
                CreateMoneyTransferVoucher(model, PostingDate, command);
            };

            // ExecuteTransaction supplies the command to the body; nothing in the body runs until
            // this call.
            TRX.ExecuteTransaction(TRX_Body);
        }
        /// <summary>
        /// Stops a second voucher for the same transfer: it looks for a header with the same
        /// description and DOC_REF_NO whose status is not 'C', where a null status counts as 'N'
        /// and so as present, and throws naming the first such VOUCHER_REF_NO.
        /// </summary>
        public void CheckForMoneyTransferVoucher(string VoucherDescription, string RefNo, OracleCommand command)
        {
            StringBuilder Sql = new StringBuilder("select VOUCHER_REF_NO from GL_VOUCHER_HEADER_T where VOUCHER_DESCRIPTION = :VOUCHER_DESCRIPTION")
                                                              .Append(" and DOC_REF_NO=:DOC_REF_NO")
                                                              .Append(" and ").Append(DBSyntax.NVL).Append("(VOUCHER_STATUS,'N') <> 'C' ");
            DataTable ret = ExecuteBound(command, Sql.ToString(), true,
                new OracleParameter("VOUCHER_DESCRIPTION", VoucherDescription),
                new OracleParameter("DOC_REF_NO", RefNo));
            if (ret.Rows.Count > 0)
            {
                throw new CustomException("Unable to Process, Voucher No. " + ret.Rows[0][0].ToString() + " exists.");
            }
        }
        /// <summary>
        /// Builds and saves the GL voucher for a posted transfer and returns its header. Each
        /// document line is paired with a mirror line on the money-transfer suspense account, so
        /// every pair balances by itself. PostRecord calls it on its transaction's command after
        /// updating the balances.
        /// </summary>
        public VoucherHeaderModel CreateMoneyTransferVoucher(ILMoneyTransferModel record, string PostingDate, OracleCommand command)
        {
            // The period for the posting date is looked up and checked open before the voucher
            // header is built, so a closed period fails first.
            int ORG_ID = Convert.ToInt32(record.ORG_ID.ToString());
            int BRANCH_ID = Convert.ToInt32(record.BRANCH_ID.ToString());
            // Determine Fiscal Year
            PeriodSetupDataModel Period = PeriodSetupService.GetPeriodInfoTakaful(ORG_ID, BRANCH_ID,
                                               ProjectGlobalValues.ILASAppId, PostingDate, command);
            // Check if Period is Open
            PeriodSetupService.CheckForPeriodOpenTakaful(Period);

            // The voucher type and every account code below come from reserve words in
            // CacheManager, so the voucher's accounts follow that setup rather than this code.
            string VOUCHER_TYPE = CacheManager.GetReserveWord("VOUCHER_TYPE_MONEY_TRANSFER");
            VoucherHeaderModel HeaderModel = new VoucherHeaderModel
            {
                ORG_ID = ORG_ID,
                BRANCH_ID = BRANCH_ID,
                VOUCHER_TYPE = VOUCHER_TYPE,
                FISCAL_YEAR = Period.FISCAL_YEAR
            };
            // The voucher is dated on the posting date and totals the header's TRANSFER_TO_AMOUNT;
            // DOC_REF_NO is MT-IL- plus the transfer ID, such as MT-IL-42, which ties it to the
            // transfer.
            HeaderModel.VOUCHER_DATE = PostingDate;
            HeaderModel.VOUCHER_AMOUNT = record.TRANSFER_TO_AMOUNT;
            HeaderModel.VOUCHER_DESCRIPTION = "Money tranferred To " + record.TRANSFER_TO_DOC_NO;
            HeaderModel.VOUCHER_STATUS = "A";
            HeaderModel.MANUAL_TAG = "N";
            HeaderModel.DOC_REF_NO = "MT-IL-" + record.MONEY_TRANSFER_ID;
            // Number and reference are fetched with the header built so far, so org, branch, type,
            // year and date are set before these calls.
            HeaderModel.VOUCHER_NO = VoucherHeaderUtility.GetNewDocNo(HeaderModel, command);
            HeaderModel.VOUCHER_REF_NO = VoucherHeaderUtility.GetRefNo(HeaderModel, VoucherHeaderUtility.RefNoKey, command);
            HeaderModel.CREATED_BY = UserGlobals.GetUserName();
            HeaderModel.VERIFIED_BY = UserGlobals.GetUserName();
            // The duplicate check runs after the number and reference are fetched and before any
            // line or sub-ledger entry is made; a hit throws and ends the post.
            CheckForMoneyTransferVoucher(HeaderModel.VOUCHER_DESCRIPTION, HeaderModel.DOC_REF_NO, command);

            // I.3 Add new Detail Entries
            List<VoucherDetailModel> Details = new List<VoucherDetailModel>();
            string LocalCurrency = CacheManager.GetReserveWord("LOCAL_CURRENCY_CODE");
            string Dr_COA_CODE_Prop_Susp = CacheManager.GetReserveWord("IL_CODE_PROPOSAL_SUSP");
            string Dr_COA_CODE_Policy_Susp = CacheManager.GetReserveWord("IL_CODE_POLICY_SUSP");
            string Dr_COA_CODE_Susp_Refund = CacheManager.GetReserveWord("IL_CODE_SUSP_REFUND");
            string Dr_COA_CODE_Surr_Refund = CacheManager.GetReserveWord("IL_CODE_SURR_REFUND");
            string Dr_COA_CODE_TopUp_Prop_Susp = CacheManager.GetReserveWord("IL_CODE_TOPUP_PROPOSAL_SUSP");
            string Dr_COA_CODE_TopUp_Policy_Susp = CacheManager.GetReserveWord("IL_CODE_TOPUP_POLICY_SUSP");
            // Cr_COA_CODE is the money-transfer suspense account: credited for each source line
            // and debited for each destination line, so it nets to zero when the sources add up to
            // the destination.
            string Cr_COA_CODE = CacheManager.GetReserveWord("IL_CODE_MONEY_TRANSFER_SUSP");
            string Dr_SL_TYPE = CacheManager.GetReserveWord("SL_TYPE_POLICY");
            // The exchange rate is fixed at 1 and the currency is local, so every foreign amount
            // below equals its base amount: 300 base gives 300 foreign.
            string Exchange_Rate = "1";
            double TOTAL_DEBIT = 0;
            double TOTAL_CREDIT = 0;

            double TramsferAmount = 0;

            // First pass: one pair of lines per detail with a positive regular amount; zero or
            // negative amounts add nothing. Sources A reg 300 and B reg 200 give Dr A 300, Cr
            // suspense 300, Dr B 200, Cr suspense 200.
            foreach (ILMoneyTransferDetailModel dt in record.ILMoneyTransferDetails)
            {
                TramsferAmount = dt.TRANSFER_FROM_REG_AMOUNT;
                if (TramsferAmount > 0)
                {
                    VoucherDetailModel Detail = new VoucherDetailModel();
                    string TRANSFER_FROM_DOC_NO_KEY = dt.TRANSFER_FROM_DOC_NO_KEY;
                    DocumentHeaderModelILAS DocSourceId = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(TRANSFER_FROM_DOC_NO_KEY);
                    // The source is reloaded and narrowed by GetDocOnIssueCountOne, so its
                    // dimensions and references come from the document that call returns.
                    DocumentHeaderModelILAS DocSource = DocHeaderUtilityILAS.GetDocObj(TRANSFER_FROM_DOC_NO_KEY, "O", DocSourceId.DocType, command).GetDocOnIssueCountOne(command, null);

                    // Check If Primary Agent is Found on Document
                    if (string.IsNullOrEmpty(DocSource.Dimensions.AGENT))
                        throw new CustomException("Primary Agent not Found on Document No. " + DocSource.RefNo);

                    // Check If Business Unit is Defined in Branches
                    if (string.IsNullOrEmpty(DocSource.Dimensions.BU))
                        throw new CustomException("Dimension Business Unit not Found in Branch Setup ");

                    // Check If Line of Business is Defined in Application
                    if (string.IsNullOrEmpty(DocSource.Dimensions.LOB))
                        throw new CustomException("Dimension Line of Business not Found in Application Setup ");

                    // For UW the debit account follows the document kind, policy suspense or
                    // proposal suspense, and a document that is neither gets no account here. For
                    // SET, SETT_TYPE up to 4 debits suspense refund and anything above debits
                    // surrender refund: 4 gives suspense refund, 5 surrender refund.
                    if (dt.SOURCE == "UW")
                    {
                        if (DocSource.IsPolicy)
                        {
                            Detail.COA_CODE = Dr_COA_CODE_Policy_Susp;

                        }
                        else if (DocSource.IsQuotation)
                        {
                            Detail.COA_CODE = Dr_COA_CODE_Prop_Susp;
                        }
                    }
                    else if (dt.SOURCE == "SET")
                    {
                        if (dt.SETT_TYPE <= 4)
                        {
                            Detail.COA_CODE = Dr_COA_CODE_Susp_Refund;
                        }
                        else
                        {
                            Detail.COA_CODE = Dr_COA_CODE_Surr_Refund;
                        }
                    }

                    // Check if Cost Center Exists for this Document
                    if (string.IsNullOrEmpty(DocSource.CostCenterCode))
                    {
                        // When the document has no cost center one is taken from its product and
                        // written back to the document so later lookups find it; if the product
                        // gives none the post stops.
                        DocSource.CostCenterCode = DocHeaderUtilityILAS.GetCostCenterFromProduct(DocSource, command);
                        if (string.IsNullOrEmpty(DocSource.CostCenterCode))
                            throw new CustomException("Cost Center Not Found on Document No. " + DocSource.RefNo);

                        // Update the Cost Center Permanently in DB
                        DocHeaderUtilityILAS.UpdateCostCenterOnDoc(DocSource, command);
                    }

                    Detail.COST_CENTER_CODE = DocSource.CostCenterCode;
                    Detail.CURRENCY_CODE = LocalCurrency;
                    Detail.CREDIT_BASE_CURR = 0;
                    Detail.CREDIT_FOREIGN_CURR = 0;
                    // The source line is a pure debit of the regular amount, with both credit
                    // fields zeroed.
                    Detail.DEBIT_BASE_CURR = TramsferAmount;
                    Detail.DEBIT_FOREIGN_CURR = Detail.DEBIT_BASE_CURR * Convert.ToDouble(Exchange_Rate);
                    Detail.EXCHANGE_RATE = float.Parse(Exchange_Rate);
                    // The line references MasterRefNo while its sub-ledger row below uses RefNo,
                    // so the two references can differ.
                    Detail.DOCUMENT_REFERENCE = DocSource.MasterRefNo;
                    Detail.ROW_DESCRIPTION = "Money tranferred From " + DocSource.MasterRefNo;
                    Detail.POLICY_YEAR = DocSource.Dimensions.POLICY_YEAR;
                    Detail.POLICY_NO = DocSource.Dimensions.POLICY_NO;
                    Detail.ENDORSEMENT_NO = DocSource.Dimensions.ENDORSEMENT_NO;
                    Detail.BU = DocSource.Dimensions.BU;
                    Detail.LOB = DocSource.Dimensions.LOB;
                    Detail.LOCATION = DocSource.Dimensions.LOCATION;
                    Detail.AGENT = DocSource.Dimensions.AGENT;
                    Detail.CHANNEL = DocSource.Dimensions.CHANNEL;


                    // Subledger Details Debit Line Item
                    VoucherSubDetailModel[] SubDetails = new VoucherSubDetailModel[1];
                    // One sub-ledger row per line, keyed by the policy sub-ledger type and the
                    // document's POLICY_NO, copying the line's account, currency and amounts.
                    VoucherSubDetailModel SubDetail = new VoucherSubDetailModel();
                    SubDetail.COST_CENTER_CODE = DocSource.CostCenterCode;
                    SubDetail.COA_CODE = Detail.COA_CODE;
                    SubDetail.CURRENCY_CODE = Detail.CURRENCY_CODE;
                    SubDetail.SL_TYPE = Dr_SL_TYPE;
                    SubDetail.SL_CODE = DocSource.Dimensions.POLICY_NO;
                    SubDetail.DOCUMENT_REFERENCE = DocSource.RefNo;
                    SubDetail.DEBIT_BASE_CURR = Detail.DEBIT_BASE_CURR;
                    SubDetail.CREDIT_BASE_CURR = Detail.CREDIT_BASE_CURR;
                    SubDetail.EXCHANGE_RATE = Detail.EXCHANGE_RATE;
                    SubDetail.DEBIT_FOREIGN_CURR = Detail.DEBIT_FOREIGN_CURR;
                    SubDetail.CREDIT_FOREIGN_CURR = Detail.CREDIT_FOREIGN_CURR;
                    SubDetails[0] = SubDetail;
                    Detail.SubDetails = SubDetails;


                    // Add Debit Entry Line Item
                    Details.Add(Detail);
                    TOTAL_DEBIT += Detail.DEBIT_FOREIGN_CURR;


                    // Add Credit Entry Line Item
                    VoucherDetailModel SuspLineItem = GetMTSuspenseRow(Cr_COA_CODE, Detail);
                    // GetMTSuspenseRow copies the line onto the suspense account with its
                    // sub-ledger amounts swapped; the line amounts are set here, crediting the
                    // same 300 that was debited.
                    SuspLineItem.CREDIT_BASE_CURR = TramsferAmount;
                    SuspLineItem.CREDIT_FOREIGN_CURR = SuspLineItem.CREDIT_BASE_CURR * Convert.ToDouble(Exchange_Rate);
                    SuspLineItem.DEBIT_BASE_CURR = 0;
                    SuspLineItem.DEBIT_FOREIGN_CURR = 0;
                    Details.Add(SuspLineItem);


                    // Make Party Subledger Entry, if new party found (Dr)
                    AdviceHeaderUtility.CheckAndInsertSubledger(HeaderModel.ORG_ID, SubDetail.SL_TYPE, SubDetail.SL_CODE, command);

                }
            }

            // Second pass over the same details for ad hoc amounts, built like the first; a detail
            // with both amounts yields two pairs, the regular pair first.
            foreach (ILMoneyTransferDetailModel dt in record.ILMoneyTransferDetails)
            {
                TramsferAmount = dt.TRANSFER_FROM_ADHOC_AMOUNT;
                if (TramsferAmount > 0)
                {
                    VoucherDetailModel Detail = new VoucherDetailModel();
                    string TRANSFER_FROM_DOC_NO_KEY = dt.TRANSFER_FROM_DOC_NO_KEY;
                    DocumentHeaderModelILAS DocSourceId = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(dt.TRANSFER_FROM_DOC_NO_KEY);
                    DocumentHeaderModelILAS DocSource = DocHeaderUtilityILAS.GetDocObj(dt.TRANSFER_FROM_DOC_NO_KEY, "O", DocSourceId.DocType, command).GetDocOnIssueCountOne(command, null);

                    // Check If Primary Agent is Found on Document
                    if (string.IsNullOrEmpty(DocSource.Dimensions.AGENT))
                        throw new CustomException("Primary Agent not Found on Document No. " + DocSource.RefNo);

                    // Check If Business Unit is Defined in Branches
                    if (string.IsNullOrEmpty(DocSource.Dimensions.BU))
                        throw new CustomException("Dimension Business Unit not Found in Branch Setup ");

                    // Check If Line of Business is Defined in Application
                    if (string.IsNullOrEmpty(DocSource.Dimensions.LOB))
                        throw new CustomException("Dimension Line of Business not Found in Application Setup ");

                    // Here UW picks the top-up policy or top-up proposal accounts, matching the
                    // top-up bucket that PostRecord reduced by the ad hoc amount.
                    if (dt.SOURCE == "UW")
                    {
                        if (DocSource.IsPolicy)
                        {
                            Detail.COA_CODE = Dr_COA_CODE_TopUp_Policy_Susp;

                        }
                        else if (DocSource.IsQuotation)
                        {
                            Detail.COA_CODE = Dr_COA_CODE_TopUp_Prop_Susp;
                        }
                    }
                    else if (dt.SOURCE == "SET")
                    {
                        if (dt.SETT_TYPE <= 4)
                        {
                            Detail.COA_CODE = Dr_COA_CODE_Susp_Refund;
                        }
                        else
                        {
                            Detail.COA_CODE = Dr_COA_CODE_Surr_Refund;
                        }
                    }

                    // Check if Cost Center Exists for this Document
                    if (string.IsNullOrEmpty(DocSource.CostCenterCode))
                    {
                        DocSource.CostCenterCode = DocHeaderUtilityILAS.GetCostCenterFromProduct(DocSource, command);
                        if (string.IsNullOrEmpty(DocSource.CostCenterCode))
                            throw new CustomException("Cost Center Not Found on Document No. " + DocSource.RefNo);

                        // Update the Cost Center Permanently in DB
                        DocHeaderUtilityILAS.UpdateCostCenterOnDoc(DocSource, command);
                    }

                    Detail.COST_CENTER_CODE = DocSource.CostCenterCode;
                    Detail.CURRENCY_CODE = LocalCurrency;
                    Detail.CREDIT_BASE_CURR = 0;
                    Detail.CREDIT_FOREIGN_CURR = 0;
                    Detail.DEBIT_BASE_CURR = TramsferAmount;
                    Detail.DEBIT_FOREIGN_CURR = Detail.DEBIT_BASE_CURR * Convert.ToDouble(Exchange_Rate);
                    Detail.EXCHANGE_RATE = float.Parse(Exchange_Rate);
                    Detail.DOCUMENT_REFERENCE = DocSource.MasterRefNo;
                    Detail.ROW_DESCRIPTION = "Money tranferred From " + DocSource.MasterRefNo;
                    Detail.POLICY_YEAR = DocSource.Dimensions.POLICY_YEAR;
                    Detail.POLICY_NO = DocSource.Dimensions.POLICY_NO;
                    Detail.ENDORSEMENT_NO = DocSource.Dimensions.ENDORSEMENT_NO;
                    Detail.BU = DocSource.Dimensions.BU;
                    Detail.LOB = DocSource.Dimensions.LOB;
                    Detail.LOCATION = DocSource.Dimensions.LOCATION;
                    Detail.AGENT = DocSource.Dimensions.AGENT;
                    Detail.CHANNEL = DocSource.Dimensions.CHANNEL;


                    // Subledger Details Debit Line Item
                    VoucherSubDetailModel[] SubDetails = new VoucherSubDetailModel[1];
                    VoucherSubDetailModel SubDetail = new VoucherSubDetailModel();
                    SubDetail.COST_CENTER_CODE = DocSource.CostCenterCode;
                    SubDetail.COA_CODE = Detail.COA_CODE;
                    SubDetail.CURRENCY_CODE = Detail.CURRENCY_CODE;
                    SubDetail.SL_TYPE = Dr_SL_TYPE;
                    SubDetail.SL_CODE = DocSource.Dimensions.POLICY_NO;
                    SubDetail.DOCUMENT_REFERENCE = DocSource.RefNo;
                    SubDetail.DEBIT_BASE_CURR = Detail.DEBIT_BASE_CURR;
                    SubDetail.CREDIT_BASE_CURR = Detail.CREDIT_BASE_CURR;
                    SubDetail.EXCHANGE_RATE = Detail.EXCHANGE_RATE;
                    SubDetail.DEBIT_FOREIGN_CURR = Detail.DEBIT_FOREIGN_CURR;
                    SubDetail.CREDIT_FOREIGN_CURR = Detail.CREDIT_FOREIGN_CURR;
                    SubDetails[0] = SubDetail;
                    Detail.SubDetails = SubDetails;


                    // Add Debit Entry Line Item
                    Details.Add(Detail);
                    TOTAL_DEBIT += Detail.DEBIT_FOREIGN_CURR;


                    // Add Credit Entry Line Item
                    VoucherDetailModel SuspLineItem = GetMTSuspenseRow(Cr_COA_CODE, Detail);
                    SuspLineItem.CREDIT_BASE_CURR = TramsferAmount;
                    SuspLineItem.CREDIT_FOREIGN_CURR = SuspLineItem.CREDIT_BASE_CURR * Convert.ToDouble(Exchange_Rate);
                    SuspLineItem.DEBIT_BASE_CURR = 0;
                    SuspLineItem.DEBIT_FOREIGN_CURR = 0;
                    Details.Add(SuspLineItem);

                    // Make Party Subledger Entry, if new party found (Dr)
                    AdviceHeaderUtility.CheckAndInsertSubledger(HeaderModel.ORG_ID, SubDetail.SL_TYPE, SubDetail.SL_CODE, command);
                }
            }

            // Add Credit Entry Line Item
            TramsferAmount = record.TRANSFER_TO_REG_AMOUNT;
            // Destination side, regular: a credit on the destination's policy or proposal suspense
            // and a debit on the money-transfer suspense; reg 500 gives Cr destination 500 and Dr
            // suspense 500, offsetting the 300 and 200 credited to suspense above.
            if (TramsferAmount > 0)
            {
                VoucherDetailModel Detail = new VoucherDetailModel();
                string TRANSFER_TO_DOC_NO_KEY = record.TRANSFER_TO_DOC_NO_KEY;
                DocumentHeaderModelILAS DocDestinationId = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(TRANSFER_TO_DOC_NO_KEY);
                // Unlike the sources, the destination is loaded without GetDocOnIssueCountOne, so
                // its references and dimensions come straight from the document GetDocObj returns.
                DocumentHeaderModelILAS DocDestination = DocHeaderUtilityILAS.GetDocObj(TRANSFER_TO_DOC_NO_KEY, "O", DocDestinationId.DocType, command);

                // Check If Primary Agent is Found on Document
                if (string.IsNullOrEmpty(DocDestination.Dimensions.AGENT))
                    throw new CustomException("Primary Agent not Found on Document No. " + DocDestination.RefNo);

                // Check If Business Unit is Defined in Branches
                if (string.IsNullOrEmpty(DocDestination.Dimensions.BU))
                    throw new CustomException("Dimension Business Unit not Found in Branch Setup ");

                // Check If Line of Business is Defined in Application
                if (string.IsNullOrEmpty(DocDestination.Dimensions.LOB))
                    throw new CustomException("Dimension Line of Business not Found in Application Setup ");

                if (DocDestination.IsPolicy)
                {
                    Detail.COA_CODE = Dr_COA_CODE_Policy_Susp;

                }
                else if (DocDestination.IsQuotation)
                {
                    Detail.COA_CODE = Dr_COA_CODE_Prop_Susp;
                }

                // Check if Cost Center Exists for this Document
                if (string.IsNullOrEmpty(DocDestination.CostCenterCode))
                {
                    // Same fallback as for the sources: a product cost center is written back to
                    // the destination, and none at all stops the post.
                    DocDestination.CostCenterCode = DocHeaderUtilityILAS.GetCostCenterFromProduct(DocDestination, command);
                    if (string.IsNullOrEmpty(DocDestination.CostCenterCode))
                        throw new CustomException("Cost Center Not Found on Document No. " + DocDestination.RefNo);

                    // Update the Cost Center Permanently in DB
                    DocHeaderUtilityILAS.UpdateCostCenterOnDoc(DocDestination, command);
                }

                Detail.COST_CENTER_CODE = DocDestination.CostCenterCode;
                Detail.CURRENCY_CODE = LocalCurrency;
                // The mirror of the source lines: the credit holds the amount and both debit
                // fields are zeroed.
                Detail.CREDIT_BASE_CURR = TramsferAmount;
                Detail.CREDIT_FOREIGN_CURR = Detail.CREDIT_BASE_CURR * Convert.ToDouble(Exchange_Rate);
                Detail.DEBIT_BASE_CURR = 0;
                Detail.DEBIT_FOREIGN_CURR = 0;
                Detail.EXCHANGE_RATE = float.Parse(Exchange_Rate);
                Detail.DOCUMENT_REFERENCE = DocDestination.MasterRefNo;
                Detail.ROW_DESCRIPTION = "Money tranferred To " + DocDestination.MasterRefNo;
                Detail.POLICY_YEAR = DocDestination.Dimensions.POLICY_YEAR;
                Detail.POLICY_NO = DocDestination.Dimensions.POLICY_NO;
                Detail.ENDORSEMENT_NO = DocDestination.Dimensions.ENDORSEMENT_NO;
                Detail.BU = DocDestination.Dimensions.BU;
                Detail.LOB = DocDestination.Dimensions.LOB;
                Detail.LOCATION = DocDestination.Dimensions.LOCATION;
                Detail.AGENT = DocDestination.Dimensions.AGENT;
                Detail.CHANNEL = DocDestination.Dimensions.CHANNEL;


                // Subledger Details Credit Line Item
                VoucherSubDetailModel[] SubDetails = new VoucherSubDetailModel[1];
                // The destination's sub-ledger row uses the same policy sub-ledger type and
                // POLICY_NO keying as the sources, carrying credit amounts instead of debits.
                VoucherSubDetailModel SubDetail = new VoucherSubDetailModel();
                SubDetail.COST_CENTER_CODE = DocDestination.CostCenterCode;
                SubDetail.COA_CODE = Detail.COA_CODE;
                SubDetail.CURRENCY_CODE = Detail.CURRENCY_CODE;
                SubDetail.SL_TYPE = Dr_SL_TYPE;
                SubDetail.SL_CODE = DocDestination.Dimensions.POLICY_NO;
                SubDetail.DOCUMENT_REFERENCE = DocDestination.RefNo;
                SubDetail.DEBIT_BASE_CURR = Detail.DEBIT_BASE_CURR;
                SubDetail.CREDIT_BASE_CURR = Detail.CREDIT_BASE_CURR;
                SubDetail.EXCHANGE_RATE = Detail.EXCHANGE_RATE;
                SubDetail.DEBIT_FOREIGN_CURR = Detail.DEBIT_FOREIGN_CURR;
                SubDetail.CREDIT_FOREIGN_CURR = Detail.CREDIT_FOREIGN_CURR;
                SubDetails[0] = SubDetail;
                Detail.SubDetails = SubDetails;



                // Add Credit Entry Line Item
                Details.Add(Detail);
                TOTAL_CREDIT += Detail.CREDIT_FOREIGN_CURR;


                // Add Debit Entry Line Item
                VoucherDetailModel SuspLineItem = GetMTSuspenseRow(Cr_COA_CODE, Detail);
                // The suspense mirror is debited by the same amount, so each destination pair also
                // balances on its own.
                SuspLineItem.CREDIT_BASE_CURR = 0;
                SuspLineItem.CREDIT_FOREIGN_CURR = 0;
                SuspLineItem.DEBIT_BASE_CURR = TramsferAmount;
                SuspLineItem.DEBIT_FOREIGN_CURR = SuspLineItem.DEBIT_BASE_CURR * Convert.ToDouble(Exchange_Rate);
                Details.Add(SuspLineItem);


                // Make Party Subledger Entry, if new party found
                AdviceHeaderUtility.CheckAndInsertSubledger(HeaderModel.ORG_ID, SubDetail.SL_TYPE, SubDetail.SL_CODE, command);

            }

            // Destination side, ad hoc: the same pair as the regular one, built only when
            // TRANSFER_TO_ADHOC_AMOUNT is positive.
            TramsferAmount = record.TRANSFER_TO_ADHOC_AMOUNT;

            if (TramsferAmount > 0)
            {
                VoucherDetailModel Detail = new VoucherDetailModel();
                string TRANSFER_TO_DOC_NO_KEY = record.TRANSFER_TO_DOC_NO_KEY;
                DocumentHeaderModelILAS DocDestinationId = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(TRANSFER_TO_DOC_NO_KEY);
                DocumentHeaderModelILAS DocDestination = DocHeaderUtilityILAS.GetDocObj(TRANSFER_TO_DOC_NO_KEY, "O", DocDestinationId.DocType, command);

                // Check If Primary Agent is Found on Document
                if (string.IsNullOrEmpty(DocDestination.Dimensions.AGENT))
                    throw new CustomException("Primary Agent not Found on Document No. " + DocDestination.RefNo);

                // Check If Business Unit is Defined in Branches
                if (string.IsNullOrEmpty(DocDestination.Dimensions.BU))
                    throw new CustomException("Dimension Business Unit not Found in Branch Setup ");

                // Check If Line of Business is Defined in Application
                if (string.IsNullOrEmpty(DocDestination.Dimensions.LOB))
                    throw new CustomException("Dimension Line of Business not Found in Application Setup ");

                if (DocDestination.IsPolicy)
                {
                    // Top-up accounts for the ad hoc credit, matching the second source pass.
                    Detail.COA_CODE = Dr_COA_CODE_TopUp_Policy_Susp;

                }
                else if (DocDestination.IsQuotation)
                {
                    Detail.COA_CODE = Dr_COA_CODE_TopUp_Prop_Susp;
                }

                // Check if Cost Center Exists for this Document
                if (string.IsNullOrEmpty(DocDestination.CostCenterCode))
                {
                    DocDestination.CostCenterCode = DocHeaderUtilityILAS.GetCostCenterFromProduct(DocDestination, command);
                    if (string.IsNullOrEmpty(DocDestination.CostCenterCode))
                        throw new CustomException("Cost Center Not Found on Document No. " + DocDestination.RefNo);

                    // Update the Cost Center Permanently in DB
                    DocHeaderUtilityILAS.UpdateCostCenterOnDoc(DocDestination, command);
                }

                Detail.COST_CENTER_CODE = DocDestination.CostCenterCode;
                Detail.CURRENCY_CODE = LocalCurrency;
                Detail.CREDIT_BASE_CURR = TramsferAmount;
                Detail.CREDIT_FOREIGN_CURR = Detail.CREDIT_BASE_CURR * Convert.ToDouble(Exchange_Rate);
                Detail.DEBIT_BASE_CURR = 0;
                Detail.DEBIT_FOREIGN_CURR = 0;
                Detail.EXCHANGE_RATE = float.Parse(Exchange_Rate);
                Detail.DOCUMENT_REFERENCE = DocDestination.MasterRefNo;
                Detail.ROW_DESCRIPTION = "Money tranferred To " + DocDestination.MasterRefNo;
                Detail.POLICY_YEAR = DocDestination.Dimensions.POLICY_YEAR;
                Detail.POLICY_NO = DocDestination.Dimensions.POLICY_NO;
                Detail.ENDORSEMENT_NO = DocDestination.Dimensions.ENDORSEMENT_NO;
                Detail.BU = DocDestination.Dimensions.BU;
                Detail.LOB = DocDestination.Dimensions.LOB;
                Detail.LOCATION = DocDestination.Dimensions.LOCATION;
                Detail.AGENT = DocDestination.Dimensions.AGENT;
                Detail.CHANNEL = DocDestination.Dimensions.CHANNEL;


                // Subledger Details Credit Line Item
                VoucherSubDetailModel[] SubDetails = new VoucherSubDetailModel[1];
                VoucherSubDetailModel SubDetail = new VoucherSubDetailModel();
                SubDetail.COST_CENTER_CODE = DocDestination.CostCenterCode;
                SubDetail.COA_CODE = Detail.COA_CODE;
                SubDetail.CURRENCY_CODE = Detail.CURRENCY_CODE;
                SubDetail.SL_TYPE = Dr_SL_TYPE;
                SubDetail.SL_CODE = DocDestination.Dimensions.POLICY_NO;
                SubDetail.DOCUMENT_REFERENCE = DocDestination.RefNo;
                SubDetail.DEBIT_BASE_CURR = Detail.DEBIT_BASE_CURR;
                SubDetail.CREDIT_BASE_CURR = Detail.CREDIT_BASE_CURR;
                SubDetail.EXCHANGE_RATE = Detail.EXCHANGE_RATE;
                SubDetail.DEBIT_FOREIGN_CURR = Detail.DEBIT_FOREIGN_CURR;
                SubDetail.CREDIT_FOREIGN_CURR = Detail.CREDIT_FOREIGN_CURR;
                SubDetails[0] = SubDetail;
                Detail.SubDetails = SubDetails;



                // Add Credit Entry Line Item
                Details.Add(Detail);

                // Add Debit Entry Line Item
                VoucherDetailModel SuspLineItem = GetMTSuspenseRow(Cr_COA_CODE, Detail);
                SuspLineItem.CREDIT_BASE_CURR = 0;
                SuspLineItem.CREDIT_FOREIGN_CURR = 0;
                SuspLineItem.DEBIT_BASE_CURR = TramsferAmount;
                SuspLineItem.DEBIT_FOREIGN_CURR = SuspLineItem.DEBIT_BASE_CURR * Convert.ToDouble(Exchange_Rate);

                // Ad hoc 200 gives Cr top-up suspense 200 on the destination and Dr money-transfer
                // suspense 200.
                Details.Add(SuspLineItem);


                // Make Party Subledger Entry, if new party found
                AdviceHeaderUtility.CheckAndInsertSubledger(HeaderModel.ORG_ID, SubDetail.SL_TYPE, SubDetail.SL_CODE, command);

            }
            // Lines keep the order they were added: regular sources, ad hoc sources, then the
            // regular and ad hoc destination, each followed by its suspense mirror.
            HeaderModel.Details = Details.ToArray();
            // Saving happens once, after every line is built, so any check above that throws does
            // so before CreateVoucher is reached.
            VoucherHeaderUtility.CreateVoucher(HeaderModel, command, false);

            // The returned header carries the assigned number and reference; PostRecord does not
            // use the return value.
            return HeaderModel;
        }
        /// <summary>
        /// Runs one statement on a shared command. Bind by name is switched on, so placeholders
        /// match by name, including a repeated one such as :ORG_ID. With query true it fills and
        /// returns a DataTable; otherwise it executes and returns an empty table. The finally block
        /// clears the parameters and restores the previous bind-by-name setting even on failure, so
        /// later users of the command find it as before.
        /// </summary>
        private static DataTable ExecuteBound(OracleCommand command, string sql, bool query, params OracleParameter[] parameters)
        {
            bool bindByName = command.BindByName;
            command.CommandText = sql;
            // Parameters left on the command by an earlier caller are dropped first so they cannot
            // bind into this statement.
            command.Parameters.Clear();
            command.BindByName = true;
            foreach (OracleParameter parameter in parameters)
            {
                // A null Value is replaced by DBNull.Value so the statement receives SQL NULL for
                // that placeholder.
                if (parameter.Value == null) parameter.Value = DBNull.Value;
                command.Parameters.Add(parameter);
            }
            try
            {
                DataTable table = new DataTable();
                if (query) new OracleDataAdapter(command).Fill(table);
                else command.ExecuteNonQuery();
                return table;
            }
            finally
            {
                command.Parameters.Clear();
                command.BindByName = bindByName;
            }
        }
        /// <summary>
        /// Copies the description, cost center, currency, exchange rate, reference and all
        /// dimensions of a line onto a new line with the given account; amounts and sub-ledger rows
        /// are left for the caller.
        /// </summary>
        private VoucherDetailModel GetDetailRow(VoucherDetailModel detail, string MTSuspenseGlCode)
        {
            VoucherDetailModel Detail = new VoucherDetailModel();
            Detail.ROW_DESCRIPTION = detail.ROW_DESCRIPTION;
            Detail.COA_CODE = MTSuspenseGlCode;
            Detail.COST_CENTER_CODE = detail.COST_CENTER_CODE;
            Detail.CURRENCY_CODE = detail.CURRENCY_CODE;
            Detail.EXCHANGE_RATE = detail.EXCHANGE_RATE;
            Detail.DOCUMENT_REFERENCE = detail.DOCUMENT_REFERENCE;
            Detail.POLICY_YEAR = detail.POLICY_YEAR;
            Detail.POLICY_NO = detail.POLICY_NO;
            Detail.ENDORSEMENT_NO = detail.ENDORSEMENT_NO;
            Detail.BU = detail.BU;
            Detail.LOB = detail.LOB;
            Detail.LOCATION = detail.LOCATION;
            Detail.AGENT = detail.AGENT;
            Detail.CHANNEL = detail.CHANNEL;
            return Detail;
        }
        /// <summary>
        /// Copies the account, cost center, currency, and the sub-ledger type, code, description
        /// and reference of the line's first sub-ledger row; index 0 is read, so the line needs at
        /// least one such row.
        /// </summary>
        private VoucherSubDetailModel GetSubDetailRow(VoucherDetailModel detail)
        {
            VoucherSubDetailModel SubDetail = new VoucherSubDetailModel();
            SubDetail.COST_CENTER_CODE = detail.COST_CENTER_CODE;
            SubDetail.COA_CODE = detail.COA_CODE;
            SubDetail.CURRENCY_CODE = detail.CURRENCY_CODE;
            SubDetail.SL_TYPE = detail.SubDetails[0].SL_TYPE;
            SubDetail.SL_CODE = detail.SubDetails[0].SL_CODE;
            SubDetail.SL_DESCRIPTION = detail.SubDetails[0].SL_DESCRIPTION;
            SubDetail.DOCUMENT_REFERENCE = detail.SubDetails[0].DOCUMENT_REFERENCE;
            return SubDetail;
        }
        /// <summary>
        /// Builds the offsetting line on the given suspense account. Its sub-ledger row swaps the
        /// source amounts, so Dr 300 / Cr 0 becomes Dr 0 / Cr 300, and takes the suspense account
        /// as COA_CODE. Line-level amounts are left unset, and callers set them to match.
        /// </summary>
        public VoucherDetailModel GetMTSuspenseRow(string MTSuspenseGlCode, VoucherDetailModel detail)
        {
            VoucherDetailModel Detail = GetDetailRow(detail, MTSuspenseGlCode);

            VoucherSubDetailModel[] SubDetails = new VoucherSubDetailModel[1];
            // Only a line with a sub-ledger row gets one on its mirror; otherwise the new line
            // keeps whatever SubDetails it was created with.
            if (detail.SubDetails.Length > 0)
            {
                VoucherSubDetailModel SubDetail = GetSubDetailRow(detail);

                SubDetail.DEBIT_BASE_CURR = detail.CREDIT_BASE_CURR;
                SubDetail.CREDIT_BASE_CURR = detail.DEBIT_BASE_CURR;

                SubDetail.EXCHANGE_RATE = detail.EXCHANGE_RATE;
                SubDetail.DEBIT_FOREIGN_CURR = detail.CREDIT_FOREIGN_CURR;
                SubDetail.CREDIT_FOREIGN_CURR = detail.DEBIT_FOREIGN_CURR;
                SubDetail.COA_CODE = Detail.COA_CODE;
                SubDetails[0] = SubDetail;
                Detail.SubDetails = SubDetails;
            }

            return Detail;
        }

        /// <summary>
        /// Lists a transfer's attachments with two descriptions from the parameter setup: one under
        /// ATTACHMENT TYPE matched on ATTACHMENT_TYPE and one under DOCUMENT FOR matched on
        /// DOCUMENT_FOR. These are inner joins, so an attachment whose codes have no setup entry is
        /// left out.
        /// </summary>
        public DataTable GetSavedAttachments(ILMoneyTransferModel model)
        {
            var whereParams = model.GetWhereParams;
            StringBuilder sql = new StringBuilder();
            sql.Append("select ");
            sql.Append(" a.ORG_ID, a.BRANCH_ID,a.APPLICATION_ID, a.MONEY_TRANSFER_ID,a.FILE_PATH,a.ATTACHMENT_CODE,a.ATTACHMENT_TYPE ");
            sql.Append(" ,a.ATTACHMENT_DESC,c.DESCRIPTION Attachment_Description,e.DESCRIPTION DocForDescription ");
            sql.Append(" ,e.ABBREVIATION,a.DOCUMENT_FOR,a.CREATED_BY ,to_char(a.CREATION_DATE ,'dd/mm/yyyy hh:mi:ss AM') CREATION_DATE ");
            sql.Append(" from IL_DOC_ATT_MONEY_TR_T a,GEN_PARAM_SETUPHD_T b, GEN_PARAM_SETUP_DTL_T c ,GEN_PARAM_SETUPHD_T d, GEN_PARAM_SETUP_DTL_T e ");
            sql.Append(DB.GetWhereFromParamWithAlias(whereParams, "a"));
            // APPLICATION_ID is appended with "and", so it relies on the generated WHERE clause
            // coming before it.
            sql.Append(" and a.APPLICATION_ID=:P_APPLICATION_ID ");
            sql.Append(" and b.SETUP_NAME='ATTACHMENT TYPE' and b.ORG_ID = a.ORG_ID ");
            sql.Append(" and b.ORG_ID = c.ORG_ID and b.SETUP_ID = c.SETUP_ID ");
            sql.Append(" and b.APPLICATION_ID = c.APPLICATION_ID and c.ABBREVIATION = a.ATTACHMENT_TYPE ");
            sql.Append(" and d.SETUP_NAME='DOCUMENT FOR' and d.ORG_ID = a.ORG_ID ");
            sql.Append(" and d.ORG_ID = e.ORG_ID and d.SETUP_ID = e.SETUP_ID ");
            sql.Append(" and d.APPLICATION_ID = e.APPLICATION_ID and e.ABBREVIATION = a.DOCUMENT_FOR ");
            sql.Append(" order by a.ATTACHMENT_CODE");
            // The bound list is the where-parameters plus P_APPLICATION_ID, with a null
            // APPLICATION_ID sent as DBNull.Value.
            OracleParameter[] parameters = whereParams.Concat(new[] { new OracleParameter("P_APPLICATION_ID", (object)model.APPLICATION_ID ?? DBNull.Value) }).ToArray();
            return DB.ExecuteQuery(sql.ToString(), parameters);

        }

        /// <summary>
        /// Lists the comments of the matching transfers in SERIAL_NO order, with the creation date
        /// split into date text and 24-hour time text; the table has no alias, so GetWhereFromParam
        /// is used instead of the alias form.
        /// </summary>
        public DataTable GetSavedNotes(ILMoneyTransferModel model)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ORG_ID, BRANCH_ID, SERIAL_NO, MONEY_TRANSFER_ID ");
            sql.Append(" ,COMMENTS, CREATED_BY, to_char(CREATION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') CREATION_DATE,to_char(CREATION_DATE,'hh24:mi:ss') As CREATION_DATE_TIME");
            sql.Append(" from IL_DOC_MONEY_TR_COMMENTS_T ");
            sql.Append(DB.GetWhereFromParam(model.GetWhereParams));
            sql.Append(" order by SERIAL_NO ");
            return DB.ExecuteQuery(sql.ToString(), model.GetWhereParams);
        }
        #endregion
    }

}
