/*
 * Records provisional receipts against insurance documents and later clears, cancels, unlocks or
 * reverses them. Detail lines are stored per receipt, keyed by organisation, branch, receipt
 * number, month and year. Clearing a receipt adds each line's received amount to the document's
 * ADVANCE_AMOUNT and then posts a balanced voucher: a suspense credit and a bank debit for every
 * line. Reversal subtracts the same amounts, reverses that voucher and marks the receipt
 * OR-REVERSED. Each public write method without an OracleCommand opens its own TransactionHandler
 * transaction. The overloads that take a command run inside the caller's transaction, so several
 * receipts can share one.
 */
using System.Data;
using System.Text;

using Oracle.ManagedDataAccess.Client;

using FenleRex.BelvaVia.Utils;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLApp;
using System;
using System.Collections.Generic;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.WelneLix.Models;

namespace FenleRex.WelneLix.Services.GLApp
{
    /// <summary>
    /// The only state held is the two service instances below, so one instance can serve many
    /// calls; each method builds its SQL from the model it is given.
    /// </summary>
    public class ProvisionalReceiptService
    {

        /// <summary>
        /// Used only in UpdateBulkReversal, to reverse the voucher that clearance posted.
        /// </summary>
        private GLService GLService = new GLService();
        /// <summary>
        /// Used only in UpdateBulkReversal, to find the voucher type that the reversal voucher is
        /// given.
        /// </summary>
        private KnockOffPaymentService paymentService = new KnockOffPaymentService();

        /// <summary>
        /// Appends all of record.Details to the receipt inside one transaction. Serial numbers
        /// continue after the highest S_NO already stored for the same org, branch, receipt number,
        /// month and year. Details must not be null, because the foreach would throw; an empty
        /// array inserts nothing.
        /// </summary>
        public void SaveProvisonalReceiptDetail(ProvisionalReceiptHeaderModel record)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody((command) =>
            {
                string SQL = "select to_number(" + DBSyntax.NVL + "(max(S_NO),0)) from provisional_receipt_detail_t  ";
                SQL += " where org_id= '" + record.ORG_ID.ToString() + "'  ";
                SQL += " and branch_id='" + record.BRANCH_ID.ToString() + "'  ";
                SQL += " AND RECEIPT_NO='" + record.RECEIPT_NO.ToString() + "'  ";
                SQL += " AND PR_MONTH='" + record.PR_MONTH + "'  ";
                SQL += " AND PR_YEAR='" + record.PR_YEAR + "'  ";

                DataTable dt = DB.ExecuteQuery(SQL, command);
                // The aggregate query always returns exactly one row, so Rows[0][0] is present
                // even for a new receipt.
                int i = int.Parse(dt.Rows[0][0].ToString());
                i++;

                // Every detail row takes the receipt keys and the month and year from the header
                // record, not from the detail, so all inserted rows belong to this one receipt.
                foreach (ProvisionalReceiptDetailModel model in record.Details)
                {
                    SQL = "insert into PROVISIONAL_RECEIPT_DETAIL_T ( ";
                    SQL += "S_NO ";
                    SQL += ",ORG_ID ";
                    SQL += ",BRANCH_ID ";
                    SQL += ",DOCUMENT_NO ";
                    SQL += ",DOCUMENT_TYPE ";
                    SQL += ",ENDORSEMENT_NO ";
                    SQL += ",GDH_DOC_REFERENCE_NO ";
                    SQL += ",MASTER_REF_NO";
                    SQL += ",RECEIVED_AMOUNT ";
                    SQL += ",ISSUE_COUNT ";
                    SQL += ",RECEIPT_NO ";
                    SQL += ",GDH_GROSS_PREMIUM ";
                    SQL += ",PR_MONTH ";
                    SQL += ",PR_YEAR ";
                    SQL += ",ADVANCE_AMOUNT)  ";
                    SQL += " values (  ";
                    // Every value, numeric ones included, is written as a quoted literal, so the
                    // database converts the text to the column type.
                    SQL += "'" + i.ToString() + "'  ";
                    SQL += ",'" + record.ORG_ID.ToString() + "'  ";
                    SQL += ",'" + record.BRANCH_ID.ToString() + "'  ";
                    SQL += ",'" + SqlText.Literal(model.DOCUMENT_NO) + "'  ";
                    SQL += ",'" + SqlText.Literal(model.DOCUMENT_TYPE) + "'  ";
                    SQL += ",'" + model.ENDORSEMENT_NO.ToString() + "'  ";
                    SQL += ",'" + SqlText.Literal(model.GDH_DOC_REFERENCE_NO) + "'  ";
                    SQL += ",'" + SqlText.Literal(model.MASTER_REF_NO) + "'  ";
                    SQL += ",'" + model.RECEIVED_AMOUNT.ToString() + "'  ";
                    SQL += ",'" + model.ISSUE_COUNT.ToString() + "'  ";
                    SQL += ",'" + record.RECEIPT_NO.ToString() + "',  ";
                    SQL += "'" + model.GDH_GROSS_PREMIUM.ToString() + "'  ";
                    SQL += ",'" + SqlText.Literal(record.PR_MONTH) + "'  ";
                    SQL += ",'" + SqlText.Literal(record.PR_YEAR) + "'  ";
                    SQL += ",'" + model.ADVANCE_AMOUNT.ToString() + "'  ";
                    SQL += ")";
                    DB.ExecuteDML(SQL, command);
                    // Incremented after each insert, so serial numbers stay consecutive and unique
                    // within this batch.
                    i++;
                }

            });
            handler.ExecuteTransaction(body);
        }

        public DataTable GetProvisionalDetailData(ProvisionalReceiptHeaderModel model, OracleCommand command)
        {
            string tblName = "PROVISIONAL_RECEIPT_DETAIL_T PRD";
            string fieldNames = "PRD.ORG_ID,PRD.BRANCH_ID,PRD.DOCUMENT_NO,PRD.DOCUMENT_TYPE, PRD.ENDORSEMENT_NO,PRD.GDH_DOC_REFERENCE_NO," + DBSyntax.NVL + "(PRD.GDH_GROSS_PREMIUM,0) GDH_GROSS_PREMIUM";
            fieldNames += " ," + DBSyntax.NVL + "(PRD.ADVANCE_AMOUNT,0) ADVANCE_AMOUNT";
            fieldNames += "," + DBSyntax.NVL + "(PRD.RECEIVED_AMOUNT,0) RECEIVED_AMOUNT,PRD.ISSUE_COUNT,PRD.MASTER_REF_NO";
            // ORG_ID, BRANCH_ID, RECEIPT_NO, PR_MONTH and PR_YEAR are placed here without quotes,
            // so they are compared as numbers.
            string whereCond = " WHERE ORG_ID=" + model.ORG_ID.ToString() + " AND BRANCH_ID=" + model.BRANCH_ID.ToString() + " AND RECEIPT_NO=" + model.RECEIPT_NO.ToString() + " AND PR_MONTH=" + model.PR_MONTH + " AND PR_YEAR=" + model.PR_YEAR;

            string queryString = new StringBuilder("select ").Append(fieldNames).Append(" from ").Append(tblName).Append(whereCond).ToString();

            return DB.ExecuteQuery(queryString, command);
        }

        /// <summary>
        /// Does the clearance work inside the caller's transaction. When STATUS is exactly "Clear",
        /// it adds every detail's RECEIVED_AMOUNT to the matching document's ADVANCE_AMOUNT and
        /// posts the clearance voucher. For any status, it then writes the clearance fields onto
        /// the header row.
        /// </summary>
        public void ClearReceipt(ProvisionalReceiptHeaderModel record, OracleCommand command)
        {

            // This is SQL text for the database's current date, not a value, so the database
            // stamps the update time when the statement runs.
            string DateNow = DBSyntax.GetSysdateSyntax();
            string SQL = "";
            string QuotationConvertStatus = "No";

            // The comparison is case-sensitive. Any other status skips the advance updates and the
            // voucher and only rewrites the header.
            if (record.STATUS == "Clear")
            {
                foreach (ProvisionalReceiptDetailModel model in record.Details)
                {
                    // Reset for each detail so that a converted policy number found for one
                    // quotation is never carried into the next detail.
                    QuotationConvertStatus = "N";

                    // Only quotations ("Q") can have been converted. GetQuotationStatus returns
                    // "No" or the converted policy number.
                    if (model.DOCUMENT_TYPE == "Q")
                    {
                        QuotationConvertStatus = GetQuotationStatus(record.ORG_ID.ToString() ?? "", model.MASTER_REF_NO, command);

                        SQL = "UPDATE TK_DOC_HEADER_T SET  ";
                        SQL += " ADVANCE_AMOUNT=" + DBSyntax.NVL + "(ADVANCE_AMOUNT,0)+" + model.RECEIVED_AMOUNT.ToString() + "  ";
                        SQL += " ,LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DateNow;
                        SQL += " where ORG_ID=" + record.ORG_ID.ToString() + "  ";
                        SQL += " and BRANCH_ID=" + record.BRANCH_ID.ToString() + "  ";

                        // There is no converted policy, so only the quotation's own base row
                        // receives the amount.
                        if (QuotationConvertStatus == "No")
                        {
                            SQL += " AND MASTER_REF_NO='" + SqlText.Literal(model.MASTER_REF_NO) + "'  ";
                            SQL += " AND DOCUMENT_TYPE='" + SqlText.Literal(model.DOCUMENT_TYPE) + "'  ";
                        }
                        else
                        {
                            // For a converted quotation, the amount also goes to the policy row.
                            // For example, master ref Q1 converted to P9 updates both the row with
                            // MASTER_REF_NO Q1 and type Q and the row with GDH_DOC_REFERENCE_NO P9
                            // and type P.
                            SQL += " AND ( ( MASTER_REF_NO='" + SqlText.Literal(model.MASTER_REF_NO) + "'  ";
                            SQL += " AND DOCUMENT_TYPE='" + SqlText.Literal(model.DOCUMENT_TYPE) + "') OR  ";
                            SQL += " ( GDH_DOC_REFERENCE_NO='" + QuotationConvertStatus + "'  ";
                            SQL += " AND DOCUMENT_TYPE='P' )) ";
                        }
                        // Restricts the update to the base document; endorsements keep their own
                        // ADVANCE_AMOUNT.
                        SQL += " AND endorsement_no=0 ";

                    }
                    else
                    {
                        // Other document types update only the first issue of the base document,
                        // with ISSUE_COUNT 1 and endorsement 0.
                        SQL = "UPDATE TK_DOC_HEADER_T SET  ";
                        SQL += " ADVANCE_AMOUNT=" + DBSyntax.NVL + "(ADVANCE_AMOUNT,0)+" + model.RECEIVED_AMOUNT.ToString() + "  ";
                        SQL += " ,LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DateNow;
                        SQL += " where ORG_ID=" + record.ORG_ID.ToString() + "  ";
                        SQL += " and BRANCH_ID=" + record.BRANCH_ID.ToString() + "  ";
                        SQL += " AND MASTER_REF_NO='" + SqlText.Literal(model.MASTER_REF_NO) + "'  ";
                        SQL += " AND DOCUMENT_TYPE='" + SqlText.Literal(model.DOCUMENT_TYPE) + "'  ";
                        SQL += " AND ISSUE_COUNT = 1 AND endorsement_no=0 ";
                    }
                    // Each detail gets its own UPDATE. Two details that point at the same document
                    // therefore add both amounts, for example 100 and 50 raise its advance by 150.
                    DB.ExecuteDML(SQL, command);

                }
                // This must run before the header update below. CreateClearanceVoucher re-reads
                // the header STATUS from the database, and CheckAlreadyCleared would throw once
                // "Clear " had been written there.
                VoucherHeaderModel VoucherNumber = CreateClearanceVoucher(record, command);
                // The log entry identifies the voucher as type-fiscal year-number. Fiscal year is
                // trimmed because it comes from the period setup.
                LogHelper.WriteToLog("New Voucher Created " + VoucherNumber.VOUCHER_TYPE + "-" + VoucherNumber.FISCAL_YEAR.Trim() + "-" + VoucherNumber.VOUCHER_NO, false);
            }
            // Runs for every status, so a receipt given another status still records its reason,
            // comments, voucher type and who changed it.
            SQL = "update PROVISIONAL_RECEIPT_HEADER_T SET ";
            // CLEARENCE_DATE arrives as day-month-year text and is turned into a date by the
            // database.
            SQL += " CLEARENCE_DATE=" + DBSyntax.GetStringAsDate(record.CLEARENCE_DATE, DateFormats.DD_MM_YYYY) + ",  ";
            SQL += " VOUCHER_TYPE='" + SqlText.Literal(record.VOUCHER_TYPE) + "',  ";
            SQL += " STATUS='" + SqlText.Literal(record.STATUS) + " ' ,";
            SQL += " REASON='" + SqlText.Literal(record.REASON) + " ' ,";
            SQL += " COMMENTS='" + SqlText.Literal(record.COMMENTS) + "' , ";
            SQL += " CLEAR_BY='" + UserGlobals.GetUserName() + "'  ";
            // The WHERE clause comes from the model; CreateClearanceVoucher uses the same
            // condition to read this header.
            SQL += record.GetWhereCond;

            DB.ExecuteDML(SQL, command);
        }
        /// <summary>
        /// Clears many receipts in one transaction. For each header, it reloads the saved detail
        /// lines from the database, appends them to model.Details and calls ClearReceipt. Whether
        /// amounts are posted still depends on each model's STATUS being "Clear". The caller's
        /// models are modified in place.
        /// </summary>
        public void ClearReceiptBulk(ProvisionalReceiptHeaderModel[] record)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody((command) =>
            {
                foreach (ProvisionalReceiptHeaderModel model in record)
                {
                    DataTable dtProvisionalDetailData = GetProvisionalDetailData(model, command);
                    foreach (DataRow row in dtProvisionalDetailData.Rows)
                    {
                        ProvisionalReceiptDetailModel localModel = new ProvisionalReceiptDetailModel();

                        // The amount columns are read through NVL in GetProvisionalDetailData, so
                        // the Convert calls for them never see an empty value.
                        localModel.ORG_ID = Convert.ToInt32(row["ORG_ID"].ToString() ?? "0");
                        localModel.BRANCH_ID = 0;
                        localModel.DOCUMENT_NO = row["DOCUMENT_NO"].ToString() ?? "0";
                        localModel.DOCUMENT_TYPE = row["DOCUMENT_TYPE"].ToString() ?? "0";
                        localModel.ENDORSEMENT_NO = Convert.ToInt32(row["ENDORSEMENT_NO"].ToString() ?? "0");
                        localModel.GDH_DOC_REFERENCE_NO = row["GDH_DOC_REFERENCE_NO"].ToString() ?? "0";
                        localModel.GDH_GROSS_PREMIUM = Convert.ToDouble(row["GDH_GROSS_PREMIUM"].ToString() ?? "0");
                        localModel.ADVANCE_AMOUNT = Convert.ToDouble(row["ADVANCE_AMOUNT"].ToString() ?? "0");
                        localModel.RECEIVED_AMOUNT = Convert.ToDouble(row["RECEIVED_AMOUNT"].ToString() ?? "0");
                        localModel.ISSUE_COUNT = Convert.ToInt32(row["ISSUE_COUNT"].ToString() ?? "0");
                        localModel.MASTER_REF_NO = row["MASTER_REF_NO"].ToString() ?? "0";
                        // ClearReceipt reads only DOCUMENT_TYPE, MASTER_REF_NO and RECEIVED_AMOUNT
                        // from a detail. Receipt keys and dates come from the header, so these
                        // fixed values never reach its SQL.
                        localModel.DUE_DATE = "0";
                        localModel.PR_MONTH = "0";
                        localModel.PR_YEAR = "0";
                        localModel.RECEIPT_NO = 0;
                        localModel.ADVANCE_AMOUNT_ADHOC = 0;

                        // The array grows by one element for each row, and entries already present
                        // stay first. A model with 2 details and 3 saved rows ends with 5 details,
                        // and ClearReceipt processes all of them.
                        if (model.Details == null)
                        {
                            model.Details = new ProvisionalReceiptDetailModel[] { localModel };
                        }
                        else
                        {
                            ProvisionalReceiptDetailModel[] NewArray = new ProvisionalReceiptDetailModel[model.Details.Length + 1];
                            Array.Copy(model.Details, NewArray, model.Details.Length);
                            NewArray[NewArray.Length - 1] = localModel;
                            model.Details = NewArray;
                        }
                    }

                    // The same command is passed on, so the advance updates, the voucher and the
                    // header update for every receipt in the batch share this transaction.
                    ClearReceipt(model, command);
                }
            });

            handler.ExecuteTransaction(body);
        }
        /// <summary>
        /// Single-receipt entry point that opens its own transaction and runs the command-based
        /// overload inside it.
        /// </summary>
        public void ClearReceipt(ProvisionalReceiptHeaderModel record)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody((command) =>
            {
                ClearReceipt(record, command);
            });

            handler.ExecuteTransaction(body);
        }
        /// <summary>
        /// Looks up whether a quotation was converted (conert_proposal = 'Y'). It returns the
        /// literal "No" when there is no such row; otherwise it returns the first row's
        /// CONVERTED_POLICY_NO as text. Callers treat any value other than "No" as a policy
        /// reference number.
        /// </summary>
        public string GetQuotationStatus(string OrgId, string QuotationNo, OracleCommand command)
        {
            string SQL = " select CONVERTED_POLICY_NO from TK_DOC_HEADER_T  ";
            SQL += " where ORG_ID= '" + OrgId + "'  ";
            SQL += " and MASTER_REF_NO= '" + QuotationNo + "'  ";
            SQL += " and conert_proposal = 'Y'";

            DataTable dtTransactionData = DB.ExecuteQuery(SQL, command);
            if (dtTransactionData.Rows.Count == 0)
            {
                return "No";
            }

            return dtTransactionData.Rows[0][0].ToString();

        }
        /// <summary>
        /// Finds the chart-of-accounts code of the receipt's bank account from bank code and bank
        /// branch code. It throws a CustomException when none exists, so no voucher can be built
        /// without a bank account.
        /// </summary>
        public string GetBankAccountGLCode(string OrgId, string BankCode, string BankBranchCode, OracleCommand command)
        {
            string SQL = " select COA_CODE from GL_BANK_ACCOUNT_T  ";
            SQL += " where ORG_ID= '" + OrgId + "'  ";
            SQL += " and BANK_CODE= '" + BankCode + "'  ";
            SQL += " and BRANCH_CODE= '" + BankBranchCode + "'";

            DataTable dtTransactionData = DB.ExecuteQuery(SQL, command);
            if (dtTransactionData.Rows.Count == 0)
            {
                throw new CustomException("Bank Account Not Found");
            }

            return dtTransactionData.Rows[0][0].ToString();
        }
        /// <summary>
        /// Blocks a second clearance in two ways. The header status is compared after trimming and
        /// lower-casing, so "Clear " or "CLEAR" both throw. Then any voucher whose DOC_REF_NO is
        /// the receipt reference and whose status is not 'C' also throws. NVL makes a null voucher
        /// status count as 'N', which is active.
        /// </summary>
        public void CheckAlreadyCleared(string PRRefNo, string PRStatus, OracleCommand command)
        {
            if (!string.IsNullOrEmpty(PRStatus) && PRStatus.ToLower().Trim() == "clear")
                throw new CustomException("Receipt Already Cleared");

            StringBuilder builder = new StringBuilder("select VOUCHER_REF_NO from GL_VOUCHER_HEADER_T where DOC_REF_NO = '").Append(PRRefNo).Append("' and ").Append(DBSyntax.NVL).Append("(VOUCHER_STATUS,'N')<> 'C' ");
            DataTable dataTable = DB.ExecuteQuery(builder.ToString(), command);
            if (dataTable.Rows.Count > 0)
            {
                throw new CustomException("Already Cleared. Voucher No. " + dataTable.Rows[0][0].ToString() + " exists on this Receipt.");
            }
        }

        /// <summary>
        /// Builds and posts the clearance voucher for one receipt with the caller's command and
        /// returns the header, with VOUCHER_NO and VOUCHER_REF_NO filled in. The steps are: period
        /// check, read and check the receipt header, number the voucher, build two lines per saved
        /// detail row, then call VoucherHeaderUtility.CreateVoucher.
        /// </summary>
        public VoucherHeaderModel CreateClearanceVoucher(ProvisionalReceiptHeaderModel record, OracleCommand command)
        {
            #region Check Period Freezed

            // The voucher is dated with this derived date, not with the raw clearance date. The
            // period lookup and the fiscal year also use it.
            string FreezeDate = AdviceHeaderUtility.GetFreezedPeriodDate(record.ORG_ID, record.BRANCH_ID, record.CLEARENCE_DATE, command);

            PeriodSetupDataModel pModel = AdviceHeaderUtility.GetPeriodInfo(record.ORG_ID, record.BRANCH_ID, FreezeDate, command);
            // The period is checked before any voucher number is taken or any detail is built.
            PeriodSetupService.CheckForPeriodOpenFinancials(pModel);

            #endregion

            string voucherType = record.VOUCHER_TYPE;

            VoucherHeaderModel obj = new VoucherHeaderModel()
            {
                ORG_ID = record.ORG_ID,
                BRANCH_ID = record.BRANCH_ID,
                VOUCHER_TYPE = voucherType,
                FISCAL_YEAR = pModel.FISCAL_YEAR
            };


            // The header must exist: Rows[0] throws on an empty result. Column 0 is the receipt
            // reference and column 1 is the stored status.
            string SQL = " select PR_REF_NO,STATUS from PROVISIONAL_RECEIPT_HEADER_T a " + record.GetWhereCond;
            DataTable dtPReceipt = DB.ExecuteQuery(SQL, command);
            string DocNo = dtPReceipt.Rows[0][0].ToString();
            string PrStatus = dtPReceipt.Rows[0][1].ToString();

            // Runs before numbering, so an already-cleared receipt never uses up a voucher number.
            CheckAlreadyCleared(DocNo, PrStatus, command);


            obj.VOUCHER_DATE = FreezeDate;
            // The header amount is the instrument amount entered on the receipt, not a sum of the
            // detail lines built below.
            obj.VOUCHER_AMOUNT = record.INSTRUMENT_AMOUNT;
            obj.VOUCHER_DESCRIPTION = "Received with thanks from " + record.POLICY_HOLDER_NAME + " against PR number (" + DocNo + ") On " + record.CLEARENCE_DATE;
            obj.VOUCHER_STATUS = "A";
            obj.MANUAL_TAG = "N";
            obj.DOC_REF_NO = DocNo;
            // Numbering receives obj after ORG_ID, BRANCH_ID, VOUCHER_TYPE and FISCAL_YEAR have
            // been set, and VOUCHER_REF_NO is derived after VOUCHER_NO; this order must be kept.
            obj.VOUCHER_NO = VoucherHeaderUtility.GetNewDocNo(obj, command);
            obj.VOUCHER_REF_NO = VoucherHeaderUtility.GetRefNo(obj, VoucherHeaderUtility.RefNoKey, command);
            obj.CREATED_BY = UserGlobals.GetUserName();
            obj.VERIFIED_BY = UserGlobals.GetUserName();


            // The voucher lines come from the detail rows saved in the database, not from
            // record.Details.
            SQL = " select * from PROVISIONAL_RECEIPT_DETAIL_T a ";
            SQL += " where ORG_ID=" + record.ORG_ID.ToString() + " ";
            SQL += " and BRANCH_ID=" + record.BRANCH_ID.ToString() + " ";
            SQL += " and RECEIPT_NO=" + record.RECEIPT_NO.ToString() + " ";
            SQL += " and PR_MONTH=" + record.PR_MONTH + " ";
            SQL += " and PR_YEAR=" + record.PR_YEAR;

            DataTable AdviceDetails = DB.ExecuteQuery(SQL, command);
            List<VoucherDetailModel> VoucherDetails = new List<VoucherDetailModel>();

            string localCurrCode = CacheManager.GetReserveWord("LOCAL_CURRENCY_CODE");
            string GlQuotaion = CacheManager.GetReserveWord("GL_CODE_PROPOSAL_SUSP");
            string GlPolicy = CacheManager.GetReserveWord("GL_CODE_POLICY_SUSP");
            string slType = CacheManager.GetReserveWord("SL_TYPE_CLIENT");
            string slTypePolicy = CacheManager.GetReserveWord("SL_TYPE_POLICY");
            // The rate is fixed at 1, so foreign-currency amounts always equal base amounts. For
            // example, 500 base gives 500 foreign.
            string ExchangeRate = "1";

            double TotalDebit = 0;
            double TotalCredit = 0;
            string ConvertQuotationStatus = "No";

            // Read once before the loop, so a missing bank account fails before any line is built,
            // and every debit line uses this one account.
            string AccountCode = GetBankAccountGLCode(record.ORG_ID.ToString() ?? "", record.BANK_CODE, record.BRANCH_CODE, command);

            // Each row yields a pair of lines with the same amount. Rows of 300 and 200 give four
            // lines: credit suspense 300, debit bank 300, credit suspense 200, debit bank 200.
            // Credits and debits total 500 each.
            for (int i = 0; i < AdviceDetails.Rows.Count; i++)
            {
                DataRow row = AdviceDetails.Rows[i];
                VoucherDetailModel detail = new VoucherDetailModel();
                int OrgId = Convert.ToInt32(row["ORG_ID"].ToString());
                int BranchId = Convert.ToInt32(row["BRANCH_ID"].ToString());
                string DocRefNo = row["GDH_DOC_REFERENCE_NO"].ToString();
                string MasterRefNo = row["MASTER_REF_NO"].ToString();
                string DocType = row["DOCUMENT_TYPE"].ToString();

                // First loads the document by the detail's GDH_DOC_REFERENCE_NO; quotations are
                // loaded again below.
                DocumentHeaderModel TempDoc = new InsuredItemsUploadService().GetDocObj(OrgId, BranchId, DocRefNo);
                ConvertQuotationStatus = "No";

                // A converted quotation is posted against its policy: DocRefNo becomes the
                // converted number, and the document is loaded again through the overload that
                // takes "O" and the command.
                if (DocType == "Q")
                {
                    ConvertQuotationStatus = GetQuotationStatus(OrgId.ToString() ?? "", MasterRefNo, command);
                    if (ConvertQuotationStatus != "No")
                    {
                        DocRefNo = ConvertQuotationStatus;
                    }
                    TempDoc = new InsuredItemsUploadService().GetDocObj(OrgId, BranchId, DocRefNo, "O", command);
                }

                // Posting needs agent, business unit and line of business dimensions; a document
                // missing any of them stops the whole clearance with a CustomException.
                if (String.IsNullOrEmpty(TempDoc.Dimensions.AGENT)) throw new CustomException("Primary Agent not Found on Document No. " + TempDoc.RefNo);
                if (String.IsNullOrEmpty(TempDoc.Dimensions.BU)) throw new CustomException("Dimension Business Unit not Found in Branch Setup ");
                if (String.IsNullOrEmpty(TempDoc.Dimensions.LOB)) throw new CustomException("Dimension Line of Business not Found in Application Setup ");

                // A policy posts to the policy suspense account and a quotation to the proposal
                // suspense account. Both codes come from cached reserve words.
                if (TempDoc.IsPolicy)
                {
                    detail.COA_CODE = GlPolicy;
                }
                else if (TempDoc.IsQuotation)
                {
                    detail.COA_CODE = GlQuotaion;
                }

                if (String.IsNullOrEmpty(TempDoc.CostCenterCode)) throw new CustomException("Cost Center Not Found on Document No. " + TempDoc.RefNo);
                detail.COST_CENTER_CODE = TempDoc.CostCenterCode;
                detail.CURRENCY_CODE = localCurrCode;
                // The received amount goes in as a credit on the suspense account.
                detail.CREDIT_BASE_CURR = Convert.ToDouble(row["RECEIVED_AMOUNT"].ToString());
                detail.CREDIT_FOREIGN_CURR = detail.CREDIT_BASE_CURR * Convert.ToDouble(ExchangeRate);
                detail.DEBIT_BASE_CURR = 0;
                detail.DEBIT_FOREIGN_CURR = 0;
                detail.EXCHANGE_RATE = float.Parse(ExchangeRate);
                detail.DOCUMENT_REFERENCE = TempDoc.MasterRefNo;
                detail.POLICY_YEAR = TempDoc.Dimensions.POLICY_YEAR;
                detail.POLICY_NO = TempDoc.Dimensions.POLICY_NO;
                detail.ENDORSEMENT_NO = TempDoc.Dimensions.ENDORSEMENT_NO;
                detail.BU = TempDoc.Dimensions.BU;
                detail.LOB = TempDoc.Dimensions.LOB;
                detail.LOCATION = TempDoc.Dimensions.LOCATION;
                detail.AGENT = TempDoc.Dimensions.AGENT;
                // Each suspense line carries a single sub-detail in the policy subledger, coded by
                // the document's policy number, with the same amounts as its parent line.
                VoucherSubDetailModel[] subDetails = new VoucherSubDetailModel[1];
                VoucherSubDetailModel subDetail = new VoucherSubDetailModel();
                subDetail.COST_CENTER_CODE = TempDoc.CostCenterCode;
                subDetail.COA_CODE = detail.COA_CODE;
                subDetail.CURRENCY_CODE = detail.CURRENCY_CODE;
                subDetail.SL_TYPE = slTypePolicy;
                subDetail.SL_CODE = TempDoc.Dimensions.POLICY_NO;


                subDetail.DOCUMENT_REFERENCE = TempDoc.RefNo;

                subDetail.DEBIT_BASE_CURR = detail.DEBIT_BASE_CURR;
                subDetail.CREDIT_BASE_CURR = detail.CREDIT_BASE_CURR;
                subDetail.EXCHANGE_RATE = detail.EXCHANGE_RATE;
                subDetail.DEBIT_FOREIGN_CURR = detail.DEBIT_FOREIGN_CURR;
                subDetail.CREDIT_FOREIGN_CURR = detail.CREDIT_FOREIGN_CURR;
                subDetails[0] = subDetail;
                detail.SubDetails = subDetails;
                VoucherDetails.Add(detail);
                TotalCredit = TotalCredit + detail.CREDIT_FOREIGN_CURR;

                // Makes sure the policy subledger entry used by the sub-detail is present before
                // the voucher is created.
                AdviceHeaderUtility.CheckAndInsertSubledger(OrgId, subDetail.SL_TYPE, subDetail.SL_CODE, command);

                // Despite the variable name, this line debits the bank account with exactly the
                // amount credited to suspense above. It carries the receipt's instrument details
                // and the same dimensions.
                VoucherDetailModel creditDetail = new VoucherDetailModel();

                creditDetail.COA_CODE = AccountCode;
                creditDetail.CURRENCY_CODE = localCurrCode;
                creditDetail.CREDIT_BASE_CURR = 0;
                creditDetail.CREDIT_FOREIGN_CURR = 0;
                creditDetail.INSTRUMENT_TYPE = record.INSTRUMENT_TYPE;
                creditDetail.INSTRUMENT_NUMBER = record.INSTRUMENT_NUMBER;
                creditDetail.INSTRUMENT_DATE = record.INSTRUMENT_DATE;
                creditDetail.DRAWN_ON = record.DRAWN_ON;
                creditDetail.EXCHANGE_RATE = float.Parse(ExchangeRate);
                creditDetail.DEBIT_BASE_CURR = detail.CREDIT_BASE_CURR;
                creditDetail.DEBIT_FOREIGN_CURR = detail.CREDIT_FOREIGN_CURR;
                creditDetail.COST_CENTER_CODE = TempDoc.CostCenterCode;
                creditDetail.DOCUMENT_REFERENCE = TempDoc.MasterRefNo;
                creditDetail.POLICY_YEAR = TempDoc.Dimensions.POLICY_YEAR;
                creditDetail.POLICY_NO = TempDoc.Dimensions.POLICY_NO;
                creditDetail.ENDORSEMENT_NO = TempDoc.Dimensions.ENDORSEMENT_NO;
                creditDetail.BU = TempDoc.Dimensions.BU;
                creditDetail.LOB = TempDoc.Dimensions.LOB;
                creditDetail.LOCATION = TempDoc.Dimensions.LOCATION;
                creditDetail.AGENT = TempDoc.Dimensions.AGENT;

                VoucherDetails.Add(creditDetail);
                TotalDebit = TotalDebit + creditDetail.DEBIT_BASE_CURR;
            }

            // Lines are stored in the order they were added: suspense line first, then its bank
            // line, row by row.
            obj.Details = VoucherDetails.ToArray();

            VoucherHeaderUtility.CreateVoucher(obj, command, false);
            return obj;
        }

        /// <summary>
        /// Rewrites RECEIVED_AMOUNT on existing detail lines inside one transaction. Unlike the
        /// insert, the receipt number, month and year are taken from each detail, not from the
        /// header. A line is found by document number, type and GDH reference within those keys.
        /// </summary>
        public void UpdateProvisonalReceiptDetail(ProvisionalReceiptHeaderModel record)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody((command) =>
            {
                foreach (ProvisionalReceiptDetailModel model in record.Details)
                {
                    string SQL = "UPDATE PROVISIONAL_RECEIPT_DETAIL_T SET  ";
                    SQL += " RECEIVED_AMOUNT=" + model.RECEIVED_AMOUNT.ToString() + "  ";
                    SQL += " where ORG_ID=" + record.ORG_ID.ToString() + "  ";
                    SQL += " and BRANCH_ID=" + record.BRANCH_ID.ToString() + "  ";
                    SQL += " AND DOCUMENT_NO='" + SqlText.Literal(model.DOCUMENT_NO) + "'  ";
                    SQL += " AND DOCUMENT_TYPE='" + model.DOCUMENT_TYPE + "'  ";
                    SQL += " AND GDH_DOC_REFERENCE_NO='" + model.GDH_DOC_REFERENCE_NO + "'  ";
                    SQL += " AND RECEIPT_NO='" + model.RECEIPT_NO.ToString() + "'  ";
                    SQL += " AND PR_MONTH='" + model.PR_MONTH + "'  ";
                    SQL += " AND PR_YEAR='" + model.PR_YEAR + "'  ";
                    DB.ExecuteDML(SQL, command);
                }
            });
            handler.ExecuteTransaction(body);
        }


        /// <summary>
        /// Deletes a single document line from a receipt, identified only by Details[0]. Details
        /// must hold at least one element, or indexing throws. Any further elements are ignored.
        /// </summary>
        public void DeleteFromProvisionalReceiptDetail(ProvisionalReceiptHeaderModel record)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody((command) =>
            {
                string SQL = "delete from PROVISIONAL_RECEIPT_DETAIL_T  ";
                SQL += " where ORG_ID=" + record.ORG_ID.ToString() + "  ";
                SQL += " and BRANCH_ID=" + record.BRANCH_ID.ToString() + "  ";
                SQL += " and DOCUMENT_TYPE='" + record.Details[0].DOCUMENT_TYPE + "'  ";
                SQL += " and GDH_DOC_REFERENCE_NO='" + record.Details[0].GDH_DOC_REFERENCE_NO + "'  ";
                SQL += " and PR_YEAR='" + record.Details[0].PR_YEAR + "'  ";
                SQL += " and PR_MONTH='" + record.Details[0].PR_MONTH + "'  ";
                // DOCUMENT_NO is placed without quotes, so it is compared as a number.
                SQL += " AND DOCUMENT_NO=" + record.Details[0].DOCUMENT_NO;
                DB.ExecuteDML(SQL, command);
            });
            handler.ExecuteTransaction(body);
        }

        /// <summary>
        /// Sets LOCK_CHECK to 'N' on one receipt header. GetLookUp lists pending receipts only when
        /// LOCK_CHECK is 'Y', so an unlocked receipt drops out of that list.
        /// </summary>
        public void UnLockedPrvisionalReceipt(ProvisionalReceiptHeaderModel record)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody((command) =>
            {
                string SQL = "update PROVISIONAL_RECEIPT_HEADER_T SET ";
                SQL += "LOCK_CHECK='N' ";

                SQL += "where ORG_ID=" + record.ORG_ID.ToString() + "  ";
                SQL += "and BRANCH_ID=" + record.BRANCH_ID.ToString() + "  ";
                SQL += "AND RECEIPT_NO='" + record.RECEIPT_NO.ToString() + "'  ";
                SQL += "AND PR_MONTH='" + record.PR_MONTH + "'  ";
                SQL += "AND PR_YEAR='" + record.PR_YEAR + "'  ";
                DB.ExecuteDML(SQL, command);
            });
            handler.ExecuteTransaction(body);
        }

        /// <summary>
        /// Marks one receipt header 'Cancel' and stores the comments. Detail lines and document
        /// advances are left unchanged. The pending filter in GetLookUp excludes 'Cancel'.
        /// </summary>
        public void CancelPrvisionalReceipt(ProvisionalReceiptHeaderModel record)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody((command) =>
            {
                string DateNow = DBSyntax.GetSysdateSyntax();
                string SQL = "update PROVISIONAL_RECEIPT_HEADER_T SET ";
                SQL += "STATUS='Cancel' ";
                SQL += " ,COMMENTS='" + SqlText.Literal(record.COMMENTS) + "'  ";
                SQL += " ,LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DateNow;
                SQL += " where ORG_ID=" + record.ORG_ID.ToString() + "  ";
                SQL += "and BRANCH_ID=" + record.BRANCH_ID.ToString() + "  ";
                SQL += "AND RECEIPT_NO='" + record.RECEIPT_NO.ToString() + "'  ";
                SQL += "AND PR_MONTH='" + record.PR_MONTH + "'  ";
                SQL += "AND PR_YEAR='" + record.PR_YEAR + "'  ";
                DB.ExecuteDML(SQL, command);
            });
            handler.ExecuteTransaction(body);
        }

        /// <summary>
        /// Lists receipt headers for an org and branch, with bank, client and formatted date
        /// columns. Optional filters are added only when their values are given. The query runs
        /// without a transaction command.
        /// </summary>
        public DataTable GetLookUp(CommonParamsDataModel model)
        {
            StringBuilder strSQL = new StringBuilder("SELECT " + DBSyntax.NVL + "(ORIGINAL_TAG, 'N') ORIGINAL_TAG, " + DBSyntax.NVL + "(PR_ORIGINAL_TAG, 'N') PR_ORIGINAL_TAG, CL.CLIENT_DESC, R.SL_TYPE, R.SL_CODE, bs.BANK_CODE, br.BRANCH_CODE, R.VOUCHER_TYPE, CL.CLIENT_DESC SL_DESC, R.KNOCKOFF_DATE KODATE_AS_DATE, to_char(R.KNOCKOFF_DATE, 'DD-MM-yyyy') KNOCKOFF_DATE, to_char(R.KNOCKOFF_DATE, 'yyyy/mm/dd') KNOCKOFF_DATE_DISPLAY, bs.BANK_NAME, br.BRANCH_NAME, ba.ACCOUNT_TITLE, R.INSTRUMENT_TYPE, R.INSTRUMENT_NUMBER, to_char(R.INSTRUMENT_DATE, 'DD-MM-yyyy') INSTRUMENT_DATE, DRAWN_ON, R.INSTRUMENT_AMOUNT, " + DBSyntax.NVL + "(R.LOCK_CHECK, 'N') LOCK_CHECK, R.ORG_ID, R.BRANCH_ID, R.RECEIPT_NO, " + DBSyntax.NVL + "(TRIM(R.STATUS), 'Pending') STATUS, PR_REF_NO, R.PR_TYPE, R.PR_MONTH, R.PR_YEAR, ba.ACCOUNT_CODE,ba.BANK_ACCOUNT_CODE");
            strSQL.Append(" FROM PROVISIONAL_RECEIPT_HEADER_T R");
            // These joins to detail lines and document headers are LEFT joins, so a header with
            // three detail lines appears three times. The inner join to client setup drops
            // receipts whose SL_CODE has no client.
            strSQL.Append(" LEFT JOIN PROVISIONAL_RECEIPT_DETAIL_T PRDT ON R.ORG_ID = PRDT.ORG_ID  AND R.BRANCH_ID = PRDT.BRANCH_ID  AND R.RECEIPT_NO = PRDT.RECEIPT_NO  AND R.PR_MONTH = PRDT.PR_MONTH  AND R.PR_YEAR = PRDT.PR_YEAR");
            strSQL.Append(" LEFT JOIN TK_DOC_HEADER_T IDHT ON  R.ORG_ID = IDHT.ORG_ID  AND R.BRANCH_ID = IDHT.BRANCH_ID  AND PRDT.DOCUMENT_NO = IDHT.DOCUMENT_NO  AND PRDT.DOCUMENT_TYPE = IDHT.DOCUMENT_TYPE  AND PRDT.ISSUE_COUNT = IDHT.ISSUE_COUNT  AND PRDT.ENDORSEMENT_NO = IDHT.ENDORSEMENT_NO  AND PRDT.MASTER_REF_NO = IDHT.MASTER_REF_NO");
            strSQL.Append(" LEFT OUTER JOIN GL_BANK_SETUP_T bs on  bs.ORG_ID=R.ORG_ID  and bs.BANK_CODE = R.BANK_CODE");
            strSQL.Append(" LEFT OUTER JOIN GL_BANK_BRANCH_SETUP_T br on  br.ORG_ID=R.ORG_ID and br.BANK_CODE=R.BANK_CODE and br.BRANCH_CODE=R.BRANCH_CODE");
            strSQL.Append(" LEFT OUTER JOIN Gl_BANK_ACCOUNT_T ba on  ba.ORG_ID=R.ORG_ID   and ba.BANK_CODE=R.BANK_CODE and ba.BRANCH_CODE=R.BRANCH_CODE and BA.ACCOUNT_CODE = r.bank_account");
            strSQL.Append(" Inner join GLAS_CLIENT_SETUP_T CL on CL.ORG_ID=R.ORG_ID  AND CL.CLIENT_CODE=R.SL_CODE");
            strSQL.Append(" WHERE R.ORG_ID =" + model.OrgId.ToString() + " AND R.BRANCH_ID = " + model.BranchId.ToString());
            // The policy range is applied only when both bounds are given; one bound alone is
            // ignored.
            if (!string.IsNullOrEmpty(model.PolicyNoFrom) && !string.IsNullOrEmpty(model.PolicyNoTo))
            {
                strSQL.Append(" AND R.POLICY BETWEEN '" + SqlText.Literal(model.PolicyNoFrom) + "' AND '" + SqlText.Literal(model.PolicyNoTo) + "'");
            }
            // Zero or a negative ClientCode means no client filter.
            if (model.ClientCode > 0)
            {
                strSQL.Append(" AND R.SL_CODE = " + model.ClientCode.ToString());
            }
            if (!string.IsNullOrEmpty(model.AccountCode))
            {
                strSQL.Append(" AND ba.ACCOUNT_CODE = '" + model.AccountCode + "'");
            }
            // TRUNC removes the time, so receipts on both end dates are included.
            if (!string.IsNullOrEmpty(model.DateFrom) && !string.IsNullOrEmpty(model.DateTo))
            {
                strSQL.Append(" AND TRUNC(R.KNOCKOFF_DATE) BETWEEN TO_DATE('" + SqlText.Literal(model.DateFrom.ToLower()) + "','" + DateFormats.DD_MM_YYYY + "') AND TO_DATE('" + SqlText.Literal(model.DateTo.ToLower()) + "','" + DateFormats.DD_MM_YYYY + "')");
            }
            if (!string.IsNullOrEmpty(model.ClearTag))
            {
                // "C" lists cleared receipts, and "N" lists locked receipts that are still
                // pending; any other tag adds no status filter.
                if (model.ClearTag == "C")
                {
                    strSQL.Append(" AND trim(R.STATUS) = 'Clear' ");
                }

                if (model.ClearTag == "N")
                {
                    // NVL treats a null status as 'Pending', so never-touched receipts count as
                    // pending. LOCK_CHECK must also be 'Y'.
                    strSQL.Append(" AND " + DBSyntax.NVL + "(TRIM(R.STATUS), 'Pending') NOT IN ('Disowner','Clear','Cancel','OR-REVERSED') AND R.LOCK_CHECK = 'Y' ");
                }
            }
            if (model.FiscalYear > 0)
            {
                strSQL.Append(" AND R.PR_YEAR = " + model.FiscalYear.ToString());
            }
            // Multiplying by 1 makes the receipt-number sort numeric, so 10 comes before 9 in
            // descending order.
            strSQL.Append(" ORDER BY R.KNOCKOFF_DATE DESC,R.RECEIPT_NO * 1 DESC");

            return DB.ExecuteQuery(strSQL.ToString());
        }
        /// <summary>
        /// Loads the saved header fields for the receipt edit form. The filter is built from
        /// record.GetWhereParams and executed with the same parameters.
        /// </summary>
        public DataTable GetSavedHeaderData(ProvisionalReceiptILHeaderModel record)
        {
            string tblName = "PROVISIONAL_RECEIPT_HEADER_T ";
            string whereCond = DB.GetWhereFromParam(record.GetWhereParams);
            string fieldNames = DBSyntax.NVL + "(LOCK_CHECK,'N') LOCK_CHECK, SL_TYPE,SL_CODE,POLICY,BANK_CODE,BRANCH_CODE,BANK_ACCOUNT,INSTRUMENT_TYPE,INSTRUMENT_AMOUNT,INSTRUMENT_NUMBER,DRAWN_ON,to_char(KNOCKOFF_DATE,'" + DateFormats.DD_MM_YYYY + "') KNOCKOFF_DATE,to_char(FROM_DATE,'DD-MM-yyyy') FROM_DATE,to_char(TO_DATE,'DD-MM-yyyy') TO_DATE,to_char(INSTRUMENT_DATE,'" + DateFormats.DD_MM_YYYY + "') INSTRUMENT_DATE,DRAWN_ON_BANK,PR_YEAR,PR_MONTH,PR_REF_NO,BANK_ACCOUNT_CODE,CLIENT_BRANCH_CODE";

            string queryString = new StringBuilder("select ").Append(fieldNames).Append(" from ").Append(tblName).Append(" ").Append(whereCond).ToString();

            return DB.ExecuteQuery(queryString, record.GetWhereParams);
        }


        /// <summary>
        /// Loads every column of the saved detail lines, filtered by the same parameters as the
        /// header query.
        /// </summary>
        public DataTable GetDetailSavedData(ProvisionalReceiptILHeaderModel record)
        {
            string tblName = "PROVISIONAL_RECEIPT_DETAIL_T ";
            string whereCond = DB.GetWhereFromParam(record.GetWhereParams);
            string fieldNames = "*";

            string queryString = new StringBuilder("select ").Append(fieldNames).Append(" from ").Append(tblName).Append(" ").Append(whereCond).ToString();

            return DB.ExecuteQuery(queryString, record.GetWhereParams);
        }

        /// <summary>
        /// Lists documents a receipt can still be applied to. They must be posted, not converted,
        /// on their first issue without endorsement, and not already lines of this receipt. rownum
        /// numbers the rows in the order returned.
        /// </summary>
        public DataTable LoadReceiptGrid(ProvisionalReceiptILHeaderModel record)
        {
            StringBuilder builder = new StringBuilder("SELECT rownum as sr_no,ORG_ID,BRANCH_ID,PRODUCT_CODE,DOCUMENT_NO,DOCUMENT_TYPE,ENDORSEMENT_NO,MASTER_REF_NO , GDH_DOC_REFERENCE_NO,GDH_GROSS_PREMIUM,ADVANCE_AMOUNT,ISSUE_COUNT, to_char(GDH_ISSUE_DATE,'DD-MM-yyyy') as GDH_ISSUE_DATE ");
            builder.Append(" FROM TK_DOC_HEADER_T TK");
            builder.Append(" WHERE ORG_ID = ").Append(record.ORG_ID);
            builder.Append(" AND BRANCH_ID = ").Append(record.BRANCH_ID);
            if (!string.IsNullOrEmpty(record.SL_CODE))
            {
                // The client filter matches the document's party code against the receipt's
                // SL_CODE.
                builder.Append(" AND PPS_PARTY_CODE = '").Append(SqlText.Literal(record.SL_CODE)).Append("'");
            }
            if (!string.IsNullOrEmpty(record.DateFrom) && !string.IsNullOrEmpty(record.DateTo))
            {
                builder.Append(" AND GDH_ISSUE_DATE between to_date('").Append(record.DateFrom).Append("','" + DateFormats.DD_MM_YYYY + "') and to_date('").Append(record.DateTo).Append("','" + DateFormats.DD_MM_YYYY + "') ");
            }
            builder.Append(" AND " + DBSyntax.NVL + "(POSTING_TAG, 'N') = 'Y'");
            builder.Append(" AND " + DBSyntax.NVL + "(convert_tag,'N')<>'Y' AND ISSUE_COUNT = 1 AND ENDORSEMENT_NO=0");
            // NOT EXISTS drops any document already on this receipt number, month and year, so one
            // document cannot be added twice to the same receipt.
            builder.Append(" AND NOT EXISTS (SELECT 'X' FROM PROVISIONAL_RECEIPT_DETAIL_T RD WHERE RD.ORG_ID=TK.ORG_ID AND RD.BRANCH_ID=TK.BRANCH_ID and rd.GDH_DOC_REFERENCE_NO=tk.GDH_DOC_REFERENCE_NO AND RD.RECEIPT_NO = '").Append(record.RECEIPT_NO).Append("' AND RD.PR_MONTH = '").Append(record.PR_MONTH).Append("' AND RD.PR_YEAR = '").Append(record.PR_YEAR).Append("')");

            return DB.ExecuteQuery(builder.ToString());
        }

        /// <summary>
        /// Shows the saved detail lines of a receipt. When RECEIPT_NO is 0 or less, a fixed filter
        /// on zero values is used, so the grid gets the same columns without this receipt's lines.
        /// </summary>
        public DataTable LoadReceiptDetailGrid(ProvisionalReceiptILHeaderModel record)
        {
            StringBuilder builder = new StringBuilder("SELECT rownum as sr_no,RECEIPT_NO,DOCUMENT_NO,DOCUMENT_TYPE,ISSUE_COUNT,ENDORSEMENT_NO,GDH_DOC_REFERENCE_NO,GDH_GROSS_PREMIUM,ADVANCE_AMOUNT,RECEIVED_AMOUNT,PR_MONTH,PR_YEAR ");
            builder.Append(" FROM PROVISIONAL_RECEIPT_DETAIL_T");
            if (record.RECEIPT_NO > 0)
            {
                builder.Append(" WHERE ORG_ID = ").Append(record.ORG_ID);
                builder.Append(" AND BRANCH_ID = ").Append(record.BRANCH_ID);
                builder.Append(" AND RECEIPT_NO = ").Append(record.RECEIPT_NO).Append(" AND PR_MONTH = ").Append(record.PR_MONTH).Append(" AND PR_YEAR = ").Append(record.PR_YEAR).Append("");
            }
            else
            {
                builder.Append(" WHERE ORG_ID='0'");
                builder.Append(" AND BRANCH_ID = '0'");
                builder.Append(" AND RECEIPT_NO = '000'");
            }


            return DB.ExecuteQuery(builder.ToString());
        }

        /// <summary>
        /// Returns the type, references and received amount of each line of one receipt; the keys
        /// are placed as numbers, without quotes.
        /// </summary>
        public DataTable GetDataFromProvisionalDetail(ProvisionalReceiptILHeaderModel record)
        {
            StringBuilder builder = new StringBuilder("SELECT PRD.DOCUMENT_TYPE, PRD.GDH_DOC_REFERENCE_NO, PRD.MASTER_REF_NO,PRD.RECEIVED_AMOUNT");
            builder.Append(" FROM PROVISIONAL_RECEIPT_DETAIL_T PRD");
            builder.Append(" WHERE ORG_ID = ").Append(record.ORG_ID);
            builder.Append(" AND BRANCH_ID = ").Append(record.BRANCH_ID);
            builder.Append(" AND RECEIPT_NO = ").Append(record.RECEIPT_NO).Append(" AND PR_MONTH = ").Append(record.PR_MONTH).Append(" AND PR_YEAR = ").Append(record.PR_YEAR).Append("");


            return DB.ExecuteQuery(builder.ToString());
        }

        /// <summary>
        /// Reverses cleared receipts in one transaction. For each header it reloads the detail
        /// lines and checks every document still holds enough advance. It then subtracts the
        /// received amounts, reverses the voucher linked to the receipt reference and sets the
        /// header to OR-REVERSED.
        /// </summary>
        public void UpdateBulkReversal(ProvisionalReceiptHeaderModel[] record)
        {
            StringBuilder builder = new StringBuilder("");
            string UpdateQuery = "";
            string QuotationConvertStatus = "No";
            // SQL date text, not a value, so every statement in the batch uses the database time
            // at which it runs.
            string DateNow = DBSyntax.GetSysdateSyntax();

            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody((command) =>
            {
                foreach (ProvisionalReceiptHeaderModel model in record)
                {
                    #region knockoff doc update

                    DataTable dtProvisionalDetailData = GetProvisionalDetailData(model, command);

                    foreach (DataRow row in dtProvisionalDetailData.Rows)
                    {
                        ProvisionalReceiptDetailModel localModel = new ProvisionalReceiptDetailModel();

                        localModel.ORG_ID = Convert.ToInt32(row["ORG_ID"].ToString() ?? "0");
                        localModel.BRANCH_ID = Convert.ToInt32(row["BRANCH_ID"].ToString() ?? "0");
                        localModel.DOCUMENT_NO = row["DOCUMENT_NO"].ToString() ?? "0";
                        localModel.DOCUMENT_TYPE = row["DOCUMENT_TYPE"].ToString() ?? "0";
                        localModel.ENDORSEMENT_NO = Convert.ToInt32(row["ENDORSEMENT_NO"].ToString() ?? "0");
                        localModel.GDH_DOC_REFERENCE_NO = row["GDH_DOC_REFERENCE_NO"].ToString() ?? "0";
                        localModel.GDH_GROSS_PREMIUM = Convert.ToDouble(row["GDH_GROSS_PREMIUM"].ToString() ?? "0");
                        localModel.ADVANCE_AMOUNT = Convert.ToDouble(row["ADVANCE_AMOUNT"].ToString() ?? "0");
                        localModel.RECEIVED_AMOUNT = Convert.ToDouble(row["RECEIVED_AMOUNT"].ToString() ?? "0");
                        localModel.ISSUE_COUNT = Convert.ToInt32(row["ISSUE_COUNT"].ToString() ?? "0");
                        localModel.MASTER_REF_NO = row["MASTER_REF_NO"].ToString() ?? "0";
                        localModel.DUE_DATE = "0";
                        localModel.PR_MONTH = "0";
                        localModel.PR_YEAR = "0";
                        localModel.RECEIPT_NO = 0;

                        if (model.Details == null)
                        {
                            model.Details = new ProvisionalReceiptDetailModel[] { localModel };
                        }
                        else
                        {
                            ProvisionalReceiptDetailModel[] NewArray = new ProvisionalReceiptDetailModel[model.Details.Length + 1];
                            Array.Copy(model.Details, NewArray, model.Details.Length);
                            NewArray[NewArray.Length - 1] = localModel;
                            model.Details = NewArray;
                        }
                    }

                    foreach (ProvisionalReceiptDetailModel model1 in model.Details)
                    {
                        // Each document's current ADVANCE_AMOUNT must cover the amount being
                        // reversed. An advance of 150 against a received 200 throws, which stops
                        // the batch.
                        DocumentHeaderModel TempDoc = new InsuredItemsUploadService().GetDocObj(model1.ORG_ID, model1.BRANCH_ID, model1.GDH_DOC_REFERENCE_NO);
                        if (!(TempDoc.AdvanceAmount >= model1.RECEIVED_AMOUNT))
                        {
                            throw new CustomException("Cannot reverse due to insufficient amount in\u00A0suspense");
                        }

                        // Same matching rules as clearance, but the amount is subtracted. A
                        // converted quotation therefore also reduces the advance on its policy
                        // row.
                        QuotationConvertStatus = "N";
                        if (model1.DOCUMENT_TYPE == "Q")
                        {
                            QuotationConvertStatus = GetQuotationStatus(model1.ORG_ID.ToString() ?? "", model1.MASTER_REF_NO, command);

                            UpdateQuery = "UPDATE TK_DOC_HEADER_T SET  ";
                            UpdateQuery += " ADVANCE_AMOUNT=" + DBSyntax.NVL + "(ADVANCE_AMOUNT,0)-" + model1.RECEIVED_AMOUNT.ToString() + "  ";
                            UpdateQuery += " ,LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DateNow;
                            UpdateQuery += " where ORG_ID=" + model1.ORG_ID.ToString() + "  ";
                            UpdateQuery += " and BRANCH_ID=" + model1.BRANCH_ID.ToString() + "  ";

                            if (QuotationConvertStatus == "No")
                            {
                                UpdateQuery += " AND MASTER_REF_NO='" + model1.MASTER_REF_NO + "'  ";
                                UpdateQuery += " AND DOCUMENT_TYPE='" + model1.DOCUMENT_TYPE + "'  ";
                            }
                            else
                            {
                                UpdateQuery += " AND ( ( MASTER_REF_NO='" + model1.MASTER_REF_NO + "'  ";
                                UpdateQuery += " AND DOCUMENT_TYPE='" + model1.DOCUMENT_TYPE + "') OR  ";
                                UpdateQuery += " ( GDH_DOC_REFERENCE_NO='" + QuotationConvertStatus + "'  ";
                                UpdateQuery += " AND DOCUMENT_TYPE='P' )) ";
                            }
                            UpdateQuery += " AND endorsement_no=0 ";

                        }
                        else
                        {
                            UpdateQuery = "UPDATE TK_DOC_HEADER_T SET  ";
                            UpdateQuery += " ADVANCE_AMOUNT=" + DBSyntax.NVL + "(ADVANCE_AMOUNT,0)-" + model1.RECEIVED_AMOUNT.ToString() + "  ";
                            UpdateQuery += " ,LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DateNow;
                            UpdateQuery += " where ORG_ID=" + model1.ORG_ID.ToString() + "  ";
                            UpdateQuery += " and BRANCH_ID=" + model1.BRANCH_ID.ToString() + "  ";
                            UpdateQuery += " AND MASTER_REF_NO='" + model1.MASTER_REF_NO + "'  ";
                            UpdateQuery += " AND DOCUMENT_TYPE='" + model1.DOCUMENT_TYPE + "'  ";
                            UpdateQuery += " AND ISSUE_COUNT = 1 AND endorsement_no=0 ";
                        }
                        DB.ExecuteDML(UpdateQuery, command);
                    }

                    #endregion

                    #region Reversal Voucher Creation

                    // Finds the voucher posted for this receipt through DOC_REF_NO = PR_REF_NO. At
                    // least one must exist, because Rows[0] is read; when there are several, the
                    // first returned is used.
                    builder = new StringBuilder("SELECT ORG_ID,BRANCH_ID,VOUCHER_NO,VOUCHER_TYPE,VOUCHER_REF_NO,FISCAL_YEAR,TO_CHAR (VOUCHER_DATE,'" + DateFormats.DD_MM_YYYY + "') VOUCHER_DATE FROM GL_VOUCHER_HEADER_T");
                    builder.Append(" WHERE ORG_ID = " + model.ORG_ID.ToString() + " AND BRANCH_ID = " + model.BRANCH_ID.ToString() + " AND DOC_REF_NO='" + model.PR_REF_NO + "'");

                    DataTable dt = DB.ExecuteQuery(builder.ToString(), command);

                    //get target voucher type
                    CommonParamsDataModel commonParamsDataModel = new CommonParamsDataModel()
                    {
                        OrgId = model.ORG_ID,
                        VoucherType = dt.Rows[0][3].ToString(),
                    };

                    VoucherHeaderModel voucherHeaderModel = new VoucherHeaderModel();
                    voucherHeaderModel.ORG_ID = model.ORG_ID;
                    voucherHeaderModel.BRANCH_ID = model.BRANCH_ID;
                    voucherHeaderModel.REVERSAL_REF_VCH_NO = dt.Rows[0][2].ToString();
                    voucherHeaderModel.VOUCHER_TYPE = dt.Rows[0][3].ToString();
                    // The reversal voucher type comes from the payment service's target-voucher
                    // lookup for the original type, and it takes the first row.
                    voucherHeaderModel.REVERSE_VOUCHER_TYPE = paymentService.GetTargetVoucher(commonParamsDataModel).Rows[0][0].ToString();
                    voucherHeaderModel.FISCAL_YEAR = dt.Rows[0][5].ToString();
                    // The reversal is dated with the application machine's current date, not the
                    // original voucher date.
                    voucherHeaderModel.VOUCHER_DATE = DateTime.Now.ToString("dd/MM/yyyy");

                    // Reverses the found voucher, identified by REVERSAL_REF_VCH_NO and its type
                    // and fiscal year, with the transaction's command.
                    this.GLService.ReverseVouhcerHeader(voucherHeaderModel, command);

                    #endregion

                    #region Receipt Status Reversal

                    builder = new StringBuilder("update PROVISIONAL_RECEIPT_HEADER_T SET ");
                    builder.Append(" LAST_UPDATE_DATE=").Append(DateNow).Append(",");
                    builder.Append(" STATUS='").Append("OR-REVERSED").Append("',");
                    builder.Append(" LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("'  ");


                    // The header is found by receipt number and PR_REF_NO, without month and year;
                    // this status is what GetLookUp's filters exclude from the pending list.
                    builder.Append(" WHERE ORG_ID=" + model.ORG_ID.ToString() + " AND BRANCH_ID=" + model.BRANCH_ID.ToString() + " AND RECEIPT_NO=" + model.RECEIPT_NO.ToString() + " AND PR_REF_NO='" + model.PR_REF_NO + "' ");

                    DB.ExecuteDML(builder.ToString(), command);

                    #endregion
                }
            });
            handler.ExecuteTransaction(body);
        }

    }

}
