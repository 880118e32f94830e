/*
 * Moves advance (suspense) money from one or more source documents to a single target document,
 * and reads back the saved transfer headers and details. The query methods read
 * TK_MONEY_TRANSFER_HEADER_T and TK_MONEY_TRANSFER_DETAIL_T, filtered either by the model's
 * where-parameters or by explicit org, branch and document bind variables. PostRecord is the write
 * path, and it runs inside one transaction body. It lowers ADVANCE_AMOUNT on each source document,
 * checks that the sources add up to the target amount, and raises the target's advance. It then
 * stamps the transfer header as posted and calls CreateMoneyTransferVoucher with the same command
 * and posting date. The voucher pairs every document row with an opposite row on the
 * money-transfer suspense account, built by GetMTSuspenseRow, so debits and credits balance.
 */
using System;
using System.Collections.Generic;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using FenleRex.DordaTia.Utils;
using System.Transactions;
using FenleRex.BelvaVia.Utils;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.CalvoVio;
using System.Text;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.WelneLix.Services.GLApp;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Models.GLAS;

namespace FenleRex.WelneLix.Services.GLAS
{
    /// <summary>
    /// Holds no fields, so each method builds its own SQL and works only from the model and, on the
    /// posting path, the command it is given.
    /// </summary>
    public class GLMoneyTransferService
    {
        /// <summary>
        /// Returns every detail column of the transfer detail table, using a WHERE clause built
        /// from model.GetWhereParams against alias a. The same parameter set is then bound to the
        /// query, so the clause and the bind values always come from one source.
        /// </summary>
        public DataTable GetSavedDetail(GLMoneyTransferDataModel model)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("select a.* from TK_MONEY_TRANSFER_DETAIL_T A ");
            sb.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            return DB.ExecuteQuery(sb.ToString(), model.GetWhereParams);
        }

        /// <summary>
        /// Lists all transfer headers for the model's org and branch, newest MONEY_TRANSFER_ID
        /// first. It adds CREATION_DATE_H, the creation date as year-month-day text, ahead of the
        /// raw columns.
        /// </summary>
        public DataTable GetLookUp(GLMoneyTransferDataModel model)
        {
            OracleParameter[] parameter = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.ORG_ID),
                new OracleParameter("BRANCH_ID", model.BRANCH_ID),
            };

            StringBuilder sb = new StringBuilder();
            sb.Append("select to_char(a.CREATION_DATE,'yyyy-MM-DD') CREATION_DATE_H,a.* from TK_MONEY_TRANSFER_HEADER_T  a ");
            sb.Append("where a.org_id = :ORG_ID and a.branch_id = :BRANCH_ID order by a.MONEY_TRANSFER_ID DESC");

            return DB.ExecuteQuery(sb.ToString(), parameter);
        }
        /// <summary>
        /// Same header lookup, but narrowed to posted transfers (POST_FLAG = 'Y') whose
        /// TRANSFER_TO_DOC_NO equals model.MASTER_REF_NO. This lists the transfers already made
        /// into a given document.
        /// </summary>
        public DataTable GetLookUpMoneyTransferto(GLMoneyTransferDataModel model)
        {
            OracleParameter[] parameter = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.ORG_ID),
                new OracleParameter("BRANCH_ID", model.BRANCH_ID),
                new OracleParameter("TRANSFER_TO_DOC_NO", model.MASTER_REF_NO),
            };

            StringBuilder sb = new StringBuilder();
            sb.Append("select to_char(a.CREATION_DATE,'yyyy-MM-DD') CREATION_DATE_H,a.* from TK_MONEY_TRANSFER_HEADER_T  a ");
            sb.Append("where a.org_id = :ORG_ID and a.branch_id = :BRANCH_ID and a.TRANSFER_TO_DOC_NO = :TRANSFER_TO_DOC_NO and POST_FLAG = 'Y' order by a.MONEY_TRANSFER_ID DESC");

            return DB.ExecuteQuery(sb.ToString(), parameter);
        }
        /// <summary>
        /// Reads only LOCK_FLAG from the headers matched by the model's where-parameters, and
        /// returns an empty table when none match.
        /// </summary>
        public DataTable GetLockFlag(GLMoneyTransferDataModel model)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("select a.LOCK_FLAG FROM TK_MONEY_TRANSFER_HEADER_T a ");
            sb.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            return DB.ExecuteQuery(sb.ToString(), model.GetWhereParams);
        }

        /// <summary>
        /// Lists the detail rows whose TRANSFER_FROM_DOC_NO is the given document, together with
        /// each row's header POST_FLAG and description.
        /// </summary>
        public DataTable GetSavedDetailAgainstDocument(GLMoneyTransferDataModel model)
        {
            OracleParameter[] parameter = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.ORG_ID),
                new OracleParameter("BRANCH_ID", model.BRANCH_ID),
                new OracleParameter("TRANSFER_FROM_DOC_NO", model.TRANSFER_FROM_DOC_NO),
            };

            StringBuilder sb = new StringBuilder("");
            sb.Append("select ");
            sb.Append(" a.*, b.POST_FLAG,b.MONEY_TRANSFER_DESC ");
            sb.Append("from TK_MONEY_TRANSFER_DETAIL_T A,TK_MONEY_TRANSFER_HEADER_T b ");
            // The helper turns the three bind parameters into the opening WHERE clause on alias a,
            // which is why the join conditions appended next begin with "and" rather than "where".
            sb.Append(DB.GetWhereFromParamWithAlias(parameter, "a"));
            sb.Append(" and a.ORG_ID = b.ORG_ID  AND a.BRANCH_ID = b.BRANCH_ID  AND a.MONEY_TRANSFER_ID = b.MONEY_TRANSFER_ID ");

            return DB.ExecuteQuery(sb.ToString(), parameter);
        }

        /// <summary>
        /// Runs the same org/branch header query as GetLookUp, newest transfer first.
        /// </summary>
        public DataTable GetLookUpPaymentReciept(GLMoneyTransferDataModel model)
        {
            OracleParameter[] parameter = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.ORG_ID),
                new OracleParameter("BRANCH_ID", model.BRANCH_ID),
            };

            StringBuilder sb = new StringBuilder();
            sb.Append("select to_char(a.CREATION_DATE,'yyyy-MM-DD') CREATION_DATE_H,a.* from TK_MONEY_TRANSFER_HEADER_T a ");
            sb.Append("where a.org_id = :ORG_ID and a.branch_id = :BRANCH_ID order by a.MONEY_TRANSFER_ID DESC");

            return DB.ExecuteQuery(sb.ToString(), parameter);
        }
        

        /// <summary>
        /// Returns one header's display fields, with TRANSFER_DATE and REQUEST_DATE rendered in the
        /// DD_MM_YYYY format so the caller gets text instead of Oracle dates.
        /// </summary>
        public DataTable GetSavedHeader(GLMoneyTransferDataModel model)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("select to_char(a.TRANSFER_DATE,'" + DateFormats.DD_MM_YYYY + "') TRANSFER_DATE,a.ORG_ID,a.BRANCH_ID,a.MONEY_TRANSFER_ID,a.TRANSFER_TO_DOC_NO,a.TRANSFER_TO_AMOUNT,a.MONEY_TRANSFER_DESC,a.LOCK_FLAG,a.POST_FLAG,to_char(REQUEST_DATE,'" + DateFormats.DD_MM_YYYY + "') REQUEST_DATE,SETT_REASON FROM TK_MONEY_TRANSFER_HEADER_T a ");
            sb.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            return DB.ExecuteQuery(sb.ToString(), model.GetWhereParams);
        }
        /// <summary>
        /// Posts a saved transfer. Every statement in the body runs on the command that
        /// ExecuteTransaction passes in, so the balance updates, the header stamp and the voucher
        /// all belong to that one transaction call.
        /// </summary>
        public void PostRecord(GLMoneyTransferDataModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {
                StringBuilder sb = new StringBuilder("");

                ProposalEntryService service = new ProposalEntryService();
                CommonParamsDataModel commModel = new CommonParamsDataModel();
                double totalFromAmount = 0;
                // Each source row is validated and debited in turn, and the first invalid row
                // stops the body by throwing.
                foreach (var item in model.MoneyTransferDetails)
                {
                    // Negative amounts are rejected here. A zero amount is accepted, adds nothing
                    // to the total, and is later skipped when voucher rows are built.
                    if (item.TRANSFER_FROM_AMOUNT < 0)
                    {
                        throw new CustomException("Transfer amount cannot be negative for doc no. " + item.TRANSFER_FROM_DOC_NO);
                    }
                    totalFromAmount += item.TRANSFER_FROM_AMOUNT;

                    commModel.OrgId = Convert.ToInt32(model.ORG_ID);
                    commModel.RefNo = item.TRANSFER_FROM_DOC_NO;
                    // The source document is loaded through the transaction's command, and its
                    // AdvanceAmount decides whether the transfer can go ahead.
                    DocumentHeaderModel docInfo = new InsuredItemsUploadService().GetDocObjFromMasterRefNo(commModel.OrgId, Convert.ToInt32(model.BRANCH_ID), item.TRANSFER_FROM_DOC_NO, command);

                    // Only underwriting ("UW") sources are supported; any other SOURCE value
                    // throws below.
                    if (item.SOURCE == "UW")
                    {
                        // The advance must cover the amount. With an advance of 500 and a transfer
                        // of 200, the update leaves 300; a transfer of 600 throws instead.
                        if (docInfo.AdvanceAmount >= item.TRANSFER_FROM_AMOUNT)
                        {
                            // The update touches only the document's base row (ENDORSEMENT_NO 0,
                            // ISSUE_COUNT 1), and nvl treats a null advance as 0.
                            sb = new StringBuilder("update tk_doc_header_t SET ");
                            sb.Append("ADVANCE_AMOUNT=nvl(ADVANCE_AMOUNT,0) -").Append(item.TRANSFER_FROM_AMOUNT);
                            sb.Append("where ORG_ID=").Append(Convert.ToInt32(model.ORG_ID)).Append("  ");
                            sb.Append("and BRANCH_ID=").Append(Convert.ToInt32(model.BRANCH_ID)).Append("  ");
                            sb.Append("AND MASTER_REF_NO='").Append(EscapeSql(item.TRANSFER_FROM_DOC_NO)).Append("'  AND ENDORSEMENT_NO =0 AND ISSUE_COUNT =1 ");
                            DB.ExecuteDML(sb.ToString(), command);
                        }
                        else
                        {
                            throw new CustomException("sufficient suspense amount not available for transfer in doucment no. " + item.TRANSFER_FROM_DOC_NO);
                        }

                    }
                    else
                    {
                        throw new CustomException("Not a Valid Source Selection.. for doc no. " + item.TRANSFER_FROM_DOC_NO);
                    }
                }

                // The sum of the source amounts must equal TRANSFER_TO_AMOUNT within 0.0001, which
                // allows for double rounding. Sources of 100.25 and 49.75 against a target of 150
                // pass; a target of 150.01 throws.
                if (Math.Abs(totalFromAmount - Convert.ToDouble(model.TRANSFER_TO_AMOUNT)) > 0.0001)
                {
                    throw new CustomException("Transfer to amount does not match the total transfer from amount for doc no. " + model.TRANSFER_TO_DOC_NO);
                }

                //Update Money Transfer 
                sb = new StringBuilder("update tk_doc_header_t set ");
                // Credits the whole TRANSFER_TO_AMOUNT to the target document's base row,
                // mirroring the per-source debits above.
                sb.Append("ADVANCE_AMOUNT=nvl(ADVANCE_AMOUNT,0)+").Append(model.TRANSFER_TO_AMOUNT);
                sb.Append(" where ORG_ID=").Append(Convert.ToInt32(model.ORG_ID)).Append("  ");
                sb.Append("and BRANCH_ID=").Append(Convert.ToInt32(model.BRANCH_ID)).Append("  ");
                sb.Append("AND MASTER_REF_NO='").Append(EscapeSql(model.TRANSFER_TO_DOC_NO)).Append("'  AND ENDORSEMENT_NO =0 AND ISSUE_COUNT =1 ");
                DB.ExecuteDML(sb.ToString(), command);

                int orgId = Convert.ToInt32(model.ORG_ID);
                int branchID = Convert.ToInt32(model.BRANCH_ID);
                // The posting date is derived from today's date (as dd/MM/yyyy) by the period
                // service. The same string becomes POST_DATE here and VOUCHER_DATE in the voucher,
                // so both always agree.
                string postingDate = PeriodSetupService.GetFreezedPeriodDateUnderwriting(orgId, branchID, ProjectGlobalValues.GroupLifeAppId, DateTime.Now.ToString("dd/MM/yyyy"), command);

                sb = new StringBuilder(" UPDATE TK_MONEY_TRANSFER_HEADER_T  SET  ");
                sb.Append("POSTED_USER_NAME='").Append(EscapeSql(model.POSTED_USER_NAME)).Append("', ");
                // POST_FLAG is taken from the model rather than forced to 'Y', so the caller
                // decides the value written.
                sb.Append("POST_FLAG='").Append(EscapeSql(model.POST_FLAG)).Append("'  ");
                sb.Append(",POST_DATE=").Append(DBSyntax.GetStringAsDate(postingDate, DateFormats.DD_MM_YYYY)).Append("  ");
                sb.Append(" where ORG_ID='").Append(EscapeSql(Convert.ToString(model.ORG_ID))).Append("'  ");
                sb.Append("and BRANCH_ID='").Append(EscapeSql(Convert.ToString(model.BRANCH_ID))).Append("'  ");
                sb.Append("AND MONEY_TRANSFER_ID='").Append(EscapeSql(Convert.ToString(model.MONEY_TRANSFER_ID))).Append("'  ");
                DB.ExecuteDML(sb.ToString(), command);

                // The voucher is built last, after both sides' balances and the header have been
                // updated on the same command.
                CreateMoneyTransferVoucher(model, postingDate, command);
            };
            transactionHandler.ExecuteTransaction(transactionBody);
        }

        /// <summary>
        /// Throws if a voucher with this description and DOC_REF_NO already exists. Only vouchers
        /// whose status is not 'C' count, and a null status is read as 'N' and so counts. The
        /// message names the first match's VOUCHER_REF_NO.
        /// </summary>
        public void CheckForMoneyTransferVoucher(string VoucherDescription, string RefNo, OracleCommand command)
        {
            string sql = "select VOUCHER_REF_NO from GL_VOUCHER_HEADER_T where VOUCHER_DESCRIPTION = '" + EscapeSql(VoucherDescription) + "' and DOC_REF_NO='" + EscapeSql(RefNo) + "' and " + DBSyntax.NVL + "(VOUCHER_STATUS,'N') <> 'C' ";
            DataTable dt = DB.ExecuteQuery(sql, command);
            if (dt.Rows.Count > 0)
            {
                throw new CustomException("Unable to Process, Voucher No. " + dt.Rows[0][0].ToString() + " exists.");
            }
        }

        /// <summary>
        /// Builds and saves a balanced GL voucher for a transfer. For each source with an amount
        /// above 0 there is a debit on its policy or proposal suspense account and a matching
        /// credit on the money-transfer suspense account. The target gets the reverse pair. With
        /// sources 100 and 50 and a target of 150, the rows are Dr 100 / Cr 100, Dr 50 / Cr 50 and
        /// Cr 150 / Dr 150, totalling 300 on each side.
        /// </summary>
        public VoucherHeaderModel CreateMoneyTransferVoucher(GLMoneyTransferDataModel record, string PostingDate, OracleCommand command)
        {
            int orgId = Convert.ToInt32(record.ORG_ID.ToString());
            int branchId = Convert.ToInt32(record.BRANCH_ID.ToString());
            // Looks up the fiscal period that holds the posting date and validates it before any
            // row is built; the period's FISCAL_YEAR goes into the header.
            PeriodSetupDataModel periodInfo = PeriodSetupService.GetPeriodInfoTakaful(orgId, branchId, ProjectGlobalValues.GroupLifeAppId, PostingDate, command);
            PeriodSetupService.CheckForPeriodOpenTakaful(periodInfo);

            string voucherType = CacheManager.GetReserveWord("VOUCHER_TYPE_MONEY_TRANSFER"); // create transaction word for MT voucher

            VoucherHeaderModel headerModel = new VoucherHeaderModel
            {
                ORG_ID = orgId,
                BRANCH_ID = branchId,
                VOUCHER_TYPE = voucherType,
                FISCAL_YEAR = periodInfo.FISCAL_YEAR,
            };
            headerModel.VOUCHER_DATE = PostingDate;
            headerModel.VOUCHER_AMOUNT = record.TRANSFER_TO_AMOUNT;
            headerModel.VOUCHER_DESCRIPTION = "Money tranferred To " + record.TRANSFER_TO_DOC_NO;
            headerModel.VOUCHER_STATUS = "A";
            headerModel.MANUAL_TAG = "N";
            headerModel.DOC_REF_NO = "MT-GL-" + record.MONEY_TRANSFER_ID;
            // Numbering depends on the header fields set above (org, branch, type, fiscal year),
            // so those must be filled in first.
            headerModel.VOUCHER_NO = VoucherHeaderUtility.GetNewDocNo(headerModel, command);
            headerModel.VOUCHER_REF_NO = VoucherHeaderUtility.GetRefNo(headerModel, VoucherHeaderUtility.RefNoKey, command);
            headerModel.CREATED_BY = UserGlobals.GetUserName();
            headerModel.VERIFIED_BY = UserGlobals.GetUserName();
            // The duplicate check runs on the description and the "MT-GL-" plus MONEY_TRANSFER_ID
            // reference, so the same transfer cannot gain a second voucher that is not in status
            // 'C'.
            CheckForMoneyTransferVoucher(headerModel.VOUCHER_DESCRIPTION, headerModel.DOC_REF_NO, command);

            List<VoucherDetailModel> details = new List<VoucherDetailModel>();

            // Account codes, currency and subledger type come from reserve words, so the GL
            // mapping is configured outside this code.
            string currencyCode = CacheManager.GetReserveWord("LOCAL_CURRENCY_CODE");
            string ProSuspCoaCode = CacheManager.GetReserveWord("GL_CODE_PROPOSAL_SUSP");
            string PolicyCoaCode = CacheManager.GetReserveWord("GL_CODE_POLICY_SUSP");
            string MTSuspenseGlCode = CacheManager.GetReserveWord("IL_CODE_MONEY_TRANSFER_SUSP");
            string sl_type_policy = CacheManager.GetReserveWord("SL_TYPE_POLICY");

            // The rate is fixed at "1", so every foreign-currency amount below equals its base
            // amount (for example, 150 × 1 = 150).
            string ExchangeRate = "1";
            double DebitForiegnAmt = 0;
            double CreditForiegnAmt = 0;
            string isNegation = "No";
            double amount = 0;
            double docAmount = 0;
            string billCeded = "";

            // Rows with an amount of 0 or less are skipped, so they add no voucher lines.
            foreach (var item in record.MoneyTransferDetails)
            {
                amount = item.TRANSFER_FROM_AMOUNT;
                if (amount > 0)
                {
                    VoucherDetailModel detailModel = new VoucherDetailModel();

                    string docRefNo = item.TRANSFER_FROM_DOC_NO;
                    DocumentHeaderModel docInfo = new InsuredItemsUploadService().GetDocObjFromMasterRefNo(orgId, branchId, docRefNo, command);

                    // Agent, business unit and line of business must all be present on the
                    // document's dimensions. Each missing one throws before any row for this item
                    // is added.
                    if (string.IsNullOrEmpty(docInfo.Dimensions.AGENT))
                        throw new CustomException("Primary Agent not Found on Document No. " + docInfo.RefNo);
                    if (string.IsNullOrEmpty(docInfo.Dimensions.BU))
                        throw new CustomException("Dimension Business Unit not Found in Branch Setup ");
                    if (string.IsNullOrEmpty(docInfo.Dimensions.LOB))
                        throw new CustomException("Dimension Line of Business not Found in Application Setup ");


                    // Policies post to the policy suspense code and proposals (quotations) to the
                    // proposal suspense code. If neither flag is set, COA_CODE stays at the
                    // model's default.
                    if (item.SOURCE == "UW")
                    {
                        if (docInfo.IsPolicy)    // for policies
                        {
                            detailModel.COA_CODE = PolicyCoaCode;
                        }
                        else if (docInfo.IsQuotation)  // for proposals
                        {
                            detailModel.COA_CODE = ProSuspCoaCode;
                        }
                    }

                    // A document without a cost center gets one derived from its product, and the
                    // value is written back to the document. If none can be derived, this throws.
                    if (string.IsNullOrEmpty(docInfo.CostCenterCode))
                    {
                        docInfo.CostCenterCode = DocHeaderUtility.GetCostCenterFromProduct(docInfo, command);
                        if (string.IsNullOrEmpty(docInfo.CostCenterCode))
                            throw new CustomException("Cost Center Not Found on Document No. " + docInfo.RefNo);

                        DocHeaderUtility.UpdateCostCenterOnDoc(docInfo, command);
                    }

                    detailModel.COST_CENTER_CODE = docInfo.CostCenterCode;
                    detailModel.CURRENCY_CODE = currencyCode;
                    detailModel.CREDIT_BASE_CURR = 0;
                    detailModel.CREDIT_FOREIGN_CURR = 0;
                    detailModel.DEBIT_BASE_CURR = amount;
                    detailModel.DEBIT_FOREIGN_CURR = detailModel.DEBIT_BASE_CURR * Convert.ToDouble(ExchangeRate);
                    detailModel.EXCHANGE_RATE = float.Parse(ExchangeRate);
                    detailModel.DOCUMENT_REFERENCE = docInfo.MasterRefNo;
                    detailModel.ROW_DESCRIPTION = "Money tranferred From " + docInfo.MasterRefNo;
                    detailModel.POLICY_YEAR = docInfo.Dimensions.POLICY_YEAR;
                    detailModel.POLICY_NO = docInfo.Dimensions.POLICY_NO;
                    detailModel.ENDORSEMENT_NO = docInfo.Dimensions.ENDORSEMENT_NO;
                    detailModel.BU = docInfo.Dimensions.BU;
                    detailModel.LOB = docInfo.Dimensions.LOB;
                    detailModel.LOCATION = docInfo.Dimensions.LOCATION;
                    detailModel.AGENT = docInfo.Dimensions.AGENT;
                    detailModel.CHANNEL = docInfo.Dimensions.CHANNEL;

                    // Each document row carries exactly one sub-detail: subledger type policy,
                    // with the policy number as SL code and the same amounts as the row.
                    // GetMTSuspenseRow copies that single entry.
                    VoucherSubDetailModel[] subDetailModelPro = new VoucherSubDetailModel[1];
                    VoucherSubDetailModel subDetailModel = new VoucherSubDetailModel();
                    subDetailModel.COST_CENTER_CODE = docInfo.CostCenterCode;
                    subDetailModel.COA_CODE = detailModel.COA_CODE;
                    subDetailModel.CURRENCY_CODE = detailModel.CURRENCY_CODE;
                    subDetailModel.SL_TYPE = sl_type_policy;
                    subDetailModel.SL_CODE = docInfo.Dimensions.POLICY_NO;
                    subDetailModel.DOCUMENT_REFERENCE = docInfo.RefNo;
                    subDetailModel.DEBIT_BASE_CURR = detailModel.DEBIT_BASE_CURR;
                    subDetailModel.CREDIT_BASE_CURR = detailModel.CREDIT_BASE_CURR;
                    subDetailModel.EXCHANGE_RATE = detailModel.EXCHANGE_RATE;
                    subDetailModel.DEBIT_FOREIGN_CURR = detailModel.DEBIT_FOREIGN_CURR;
                    subDetailModel.CREDIT_FOREIGN_CURR = detailModel.CREDIT_FOREIGN_CURR;
                    subDetailModelPro[0] = subDetailModel;
                    detailModel.SubDetails = subDetailModelPro;
                    details.Add(detailModel);

                    DebitForiegnAmt = DebitForiegnAmt + detailModel.DEBIT_FOREIGN_CURR;

                    // Creates the balancing row on the money-transfer suspense account. Its
                    // row-level amounts are then set to credit the same amount, so this source
                    // pair nets to zero.
                    VoucherDetailModel pshDr1 = GetMTSuspenseRow(MTSuspenseGlCode, detailModel);
                    pshDr1.CREDIT_BASE_CURR = amount;
                    pshDr1.CREDIT_FOREIGN_CURR = pshDr1.CREDIT_BASE_CURR * Convert.ToDouble(ExchangeRate);
                    pshDr1.DEBIT_BASE_CURR = 0;
                    pshDr1.DEBIT_FOREIGN_CURR = 0;
                    details.Add(pshDr1);

                    // Ensures the policy subledger referenced by the sub-detail exists before the
                    // voucher that uses it is saved.
                    AdviceHeaderUtility.CheckAndInsertSubledger(headerModel.ORG_ID, subDetailModel.SL_TYPE, subDetailModel.SL_CODE, command);
                }
            }

            // Target side: a single credit to the receiving document's suspense account, built
            // with the same checks and dimensions as the source rows.
            amount = record.TRANSFER_TO_AMOUNT;

            if (amount > 0)
            {
                VoucherDetailModel detailModel = new VoucherDetailModel();

                string docRefNo = record.TRANSFER_TO_DOC_NO;
                DocumentHeaderModel docInfo = new InsuredItemsUploadService().GetDocObjFromMasterRefNo(orgId, branchId, docRefNo, command);

                if (string.IsNullOrEmpty(docInfo.Dimensions.AGENT))
                    throw new CustomException("Primary Agent not Found on Document No. " + docInfo.RefNo);
                if (string.IsNullOrEmpty(docInfo.Dimensions.BU))
                    throw new CustomException("Dimension Business Unit not Found in Branch Setup ");
                if (string.IsNullOrEmpty(docInfo.Dimensions.LOB))
                    throw new CustomException("Dimension Line of Business not Found in Application Setup ");


                if (docInfo.IsPolicy)    // for policies
                {
                    detailModel.COA_CODE = PolicyCoaCode;
                }
                else if (docInfo.IsQuotation)  // for proposals
                {
                    detailModel.COA_CODE = ProSuspCoaCode;
                }
                if (string.IsNullOrEmpty(docInfo.CostCenterCode))
                {
                    docInfo.CostCenterCode = DocHeaderUtility.GetCostCenterFromProduct(docInfo, command);
                    if (string.IsNullOrEmpty(docInfo.CostCenterCode))
                        throw new CustomException("Cost Center Not Found on Document No. " + docInfo.RefNo);

                    DocHeaderUtility.UpdateCostCenterOnDoc(docInfo, command);
                }

                detailModel.COST_CENTER_CODE = docInfo.CostCenterCode;
                detailModel.CURRENCY_CODE = currencyCode;
                detailModel.CREDIT_BASE_CURR = amount;
                detailModel.CREDIT_FOREIGN_CURR = detailModel.CREDIT_BASE_CURR * Convert.ToDouble(ExchangeRate);
                detailModel.DEBIT_BASE_CURR = 0;
                detailModel.DEBIT_FOREIGN_CURR = 0;
                detailModel.EXCHANGE_RATE = float.Parse(ExchangeRate);
                detailModel.DOCUMENT_REFERENCE = docInfo.MasterRefNo;
                detailModel.ROW_DESCRIPTION = "Money tranferred To " + docInfo.MasterRefNo;
                detailModel.POLICY_YEAR = docInfo.Dimensions.POLICY_YEAR;
                detailModel.POLICY_NO = docInfo.Dimensions.POLICY_NO;
                detailModel.ENDORSEMENT_NO = docInfo.Dimensions.ENDORSEMENT_NO;
                detailModel.BU = docInfo.Dimensions.BU;
                detailModel.LOB = docInfo.Dimensions.LOB;
                detailModel.LOCATION = docInfo.Dimensions.LOCATION;
                detailModel.AGENT = docInfo.Dimensions.AGENT;
                detailModel.CHANNEL = docInfo.Dimensions.CHANNEL;

                VoucherSubDetailModel[] subDetailModelPro = new VoucherSubDetailModel[1];
                VoucherSubDetailModel subDetailModel = new VoucherSubDetailModel();
                subDetailModel.COST_CENTER_CODE = docInfo.CostCenterCode;
                subDetailModel.COA_CODE = detailModel.COA_CODE;
                subDetailModel.CURRENCY_CODE = detailModel.CURRENCY_CODE;
                subDetailModel.SL_TYPE = sl_type_policy;
                subDetailModel.SL_CODE = docInfo.Dimensions.POLICY_NO;
                subDetailModel.DOCUMENT_REFERENCE = docInfo.RefNo;
                subDetailModel.DEBIT_BASE_CURR = detailModel.DEBIT_BASE_CURR;
                subDetailModel.CREDIT_BASE_CURR = detailModel.CREDIT_BASE_CURR;
                subDetailModel.EXCHANGE_RATE = detailModel.EXCHANGE_RATE;
                subDetailModel.DEBIT_FOREIGN_CURR = detailModel.DEBIT_FOREIGN_CURR;
                subDetailModel.CREDIT_FOREIGN_CURR = detailModel.CREDIT_FOREIGN_CURR;
                subDetailModelPro[0] = subDetailModel;
                detailModel.SubDetails = subDetailModelPro;
                details.Add(detailModel);

                CreditForiegnAmt = CreditForiegnAmt + detailModel.CREDIT_FOREIGN_CURR;

                // The mirror row debits the money-transfer suspense account by the target amount,
                // the reverse of the source pairs.
                VoucherDetailModel pshDr1 = GetMTSuspenseRow(MTSuspenseGlCode, detailModel);
                pshDr1.CREDIT_BASE_CURR = 0;
                pshDr1.CREDIT_FOREIGN_CURR = 0;
                pshDr1.DEBIT_BASE_CURR = amount;
                pshDr1.DEBIT_FOREIGN_CURR = pshDr1.DEBIT_BASE_CURR * Convert.ToDouble(ExchangeRate);
                details.Add(pshDr1);

                AdviceHeaderUtility.CheckAndInsertSubledger(headerModel.ORG_ID, subDetailModel.SL_TYPE, subDetailModel.SL_CODE, command);
            }


            // All rows are attached at once, and the voucher is saved on the transaction's
            // command.
            headerModel.Details = details.ToArray();
            VoucherHeaderUtility.CreateVoucher(headerModel, command, false);

            return headerModel;


        }

        /// <summary>
        /// Copies a detail row's description, currency, rate, document reference and all dimensions
        /// into a new row with the suspense COA code. Amounts and sub-details are left for the
        /// caller to set.
        /// </summary>
        private VoucherDetailModel GetDetailRow(VoucherDetailModel detail, string MTSuspenseGlCode)
        {
            VoucherDetailModel rowModel = new VoucherDetailModel();
            rowModel.ROW_DESCRIPTION = detail.ROW_DESCRIPTION;
            rowModel.COA_CODE = MTSuspenseGlCode;
            rowModel.COST_CENTER_CODE = detail.COST_CENTER_CODE;
            rowModel.CURRENCY_CODE = detail.CURRENCY_CODE;
            rowModel.EXCHANGE_RATE = detail.EXCHANGE_RATE;
            rowModel.DOCUMENT_REFERENCE = detail.DOCUMENT_REFERENCE;
            rowModel.POLICY_YEAR = detail.POLICY_YEAR;
            rowModel.POLICY_NO = detail.POLICY_NO;
            rowModel.ENDORSEMENT_NO = detail.ENDORSEMENT_NO;
            rowModel.BU = detail.BU;
            rowModel.LOB = detail.LOB;
            rowModel.LOCATION = detail.LOCATION;
            rowModel.AGENT = detail.AGENT;
            rowModel.CHANNEL = detail.CHANNEL;
            return rowModel;

        }

        /// <summary>
        /// Copies cost center, COA code and currency from the detail row, and subledger fields and
        /// document reference from its first sub-detail only. SubDetails must therefore hold at
        /// least one entry.
        /// </summary>
        private VoucherSubDetailModel GetSubDetailRow(VoucherDetailModel detail)
        {
            VoucherSubDetailModel subRow = new VoucherSubDetailModel();
            subRow.COST_CENTER_CODE = detail.COST_CENTER_CODE;
            subRow.COA_CODE = detail.COA_CODE;
            subRow.CURRENCY_CODE = detail.CURRENCY_CODE;
            subRow.SL_TYPE = detail.SubDetails[0].SL_TYPE; 
            subRow.SL_CODE = detail.SubDetails[0].SL_CODE;
            subRow.SL_DESCRIPTION = detail.SubDetails[0].SL_DESCRIPTION;
            subRow.DOCUMENT_REFERENCE = detail.SubDetails[0].DOCUMENT_REFERENCE;
            return subRow;

        }

        /// <summary>
        /// Returns a copy of the detail row moved to the suspense account, with its sub-detail
        /// amounts swapped: the detail's debit becomes the sub-row's credit and vice versa. If the
        /// detail has no sub-details, the returned row keeps its default SubDetails.
        /// </summary>
        public VoucherDetailModel GetMTSuspenseRow(string MTSuspenseGlCode, VoucherDetailModel detail)
        {
            VoucherDetailModel pshRow = GetDetailRow(detail, MTSuspenseGlCode);
            VoucherSubDetailModel[] subDetails = new VoucherSubDetailModel[1];
            if (detail.SubDetails.Length > 0)
            {
                VoucherSubDetailModel psdRow = GetSubDetailRow(detail);
                psdRow.DEBIT_BASE_CURR = detail.CREDIT_BASE_CURR;
                psdRow.CREDIT_BASE_CURR = detail.DEBIT_BASE_CURR;
                psdRow.EXCHANGE_RATE = detail.EXCHANGE_RATE;
                psdRow.DEBIT_FOREIGN_CURR = detail.CREDIT_FOREIGN_CURR;
                psdRow.CREDIT_FOREIGN_CURR = detail.DEBIT_FOREIGN_CURR;
                // The sub-row takes the suspense COA code instead of the code copied from the
                // original detail, so it posts to the same account as its parent row.
                psdRow.COA_CODE = pshRow.COA_CODE;
                subDetails[0] = psdRow;
                pshRow.SubDetails = subDetails;
            }
            return pshRow;

        }

        /// <summary>
        /// Doubles every single quote so a value can sit inside a quoted SQL literal (AB'C becomes
        /// AB''C). A null input returns null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
