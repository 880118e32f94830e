/*
 * Reads and updates duplicate policy-document process records in IL_DUPLICATE_POLICY_HD_T,
 * together with their attachments and notes. Listing and detail reads build Oracle SQL text. Most
 * of them bind key values from the model's GetWhereParams. Clearing a process reloads the row
 * through GetDocObj and checks it against the linked policy document. It then sets the post flag
 * and, for charges marked "O", lowers the document's advance amount and writes an advice (header,
 * one detail line, one sub-ledger line), stamps ADVICE_KEY and creates a voucher from that advice.
 * Because every step uses the same OracleCommand, the steps commit or roll back together.
 */
using System;
using System.Linq;
using System.Text;

using System.Data;
using FenleRex.DordaTia.Utils;
using System.Data.OleDb;
using System.Data.SqlClient;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Services.GLApp;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models.ILAS;

namespace FenleRex.WelneLix.Services.ILAS
{
    /// <summary>
    /// Service for duplicate policy-document requests held in IL_DUPLICATE_POLICY_HD_T. The
    /// overloads that take an OracleCommand run inside the caller's transaction. The overloads
    /// without one open their own transaction through TransactionHandler.
    /// </summary>
    public class DuplicatePMDILService
    {
        #region "Lookup Fetch"
        /// <summary>
        /// Builds the list query. Left outer joins keep process rows that have no matching document
        /// header, status or decision; those rows come back with null document columns. Org and
        /// branch always filter the rows. The date range, document number, product and channel
        /// filters are added only when set, and a zero product or channel means no filter.
        /// </summary>
        public DataTable GetLookUp(CommonParamsDataModel model)
        {

            // Each date is selected twice: once in DD_MM_YYYY for editing and once in
            // DD_MON_YYYY_DASH for display.
            StringBuilder sb = new StringBuilder("select a.PROCESS_ID,a.LOCK_FLAG,a.POST_FLAG,a.CANCEL_FLAG,to_char(a.SETT_DATE,'" + DateFormats.DD_MM_YYYY + "') SETT_DATE, to_char(a.SETT_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') PROCESS_DATE_DISPLAY");
            sb.Append(" ,a.SETT_AMOUNT,a.PMD_REF_NO,a.PMD_REF_NO_KEY,to_char(a.REQUEST_DATE,'" + DateFormats.DD_MM_YYYY + "') REQUEST_DATE, to_char(a.REQUEST_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') REQUEST_DATE_DISPLAY,a.CHARGES_APPLICABLE_TAG,a.SURRENDER_CHARGES,a.CREATED_BY,b.*,c.STATUS_DESC, d.DECISION_DESC, d.DECISION_CODE ");
            sb.Append(" from IL_DUPLICATE_POLICY_HD_T a LEFT OUTER JOIN IL_DOC_HEADER_T b");
            sb.Append(" ON a.ORG_ID = b.ORG_ID ");
            sb.Append(" AND a.BRANCH_ID = b.BRANCH_ID ");
            sb.Append(" AND a.PMD_REF_NO = b.MASTER_REF_NO ");
            sb.Append(" AND a.PMD_REF_NO_KEY = b.DOC_REFERENCE_KEY ");
            sb.Append(@" LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T c ON (b.ORG_ID = c.ORG_ID 
                                                                        AND b.UNDWT_STATUS = c.STATUS_CODE) ");
            sb.Append(@" LEFT OUTER JOIN IL_DECISION_SETUP_T d ON (b.ORG_ID = d.ORG_ID 
                                                                        AND b.UNDWT_DECISION = d.DECISION_CODE) ");
            // Values are written straight into the SQL text, so each one goes through SqlLiteral
            // to keep quotes balanced inside the literal.
            sb.Append(" where a.ORG_ID='").Append(SqlLiteral(model.OrgId)).Append("' and a.BRANCH_ID='").Append(SqlLiteral(model.BranchId)).Append("' ");
            if (model.IsVoucherDateSelected)
            {
                // FromDate and ToDate must be strings in DD_MM_YYYY form for TO_DATE. BETWEEN
                // includes both end dates.
                sb.Append(" AND a.SETT_DATE between TO_DATE('").Append(SqlLiteral(model.FromDate)).Append("', '" + DateFormats.DD_MM_YYYY + "') and TO_DATE('").Append(SqlLiteral(model.ToDate)).Append("', '" + DateFormats.DD_MM_YYYY + "')  ");
            }
            if (!string.IsNullOrEmpty(model.DocNo))
            {
                // Substring match: a DocNo of "A1" becomes like '%A1%'. Quotes are doubled here
                // the same way as in SqlLiteral, and Oracle LIKE still treats any % or _ in DocNo
                // as wildcards.
                sb.Append(" and a.PMD_REF_NO like '%").Append(model.DocNo.Replace("'", "''")).Append("%' ");
            }
            if (model.MainProductCode != 0)
            {
                sb.Append(" and b.MAIN_PRODUCT_CODE = '").Append(model.MainProductCode).Append("'");
            }
            if (model.ChannelId != 0)
            {
                sb.Append(" and b.CHANNEL_ID = '").Append(model.ChannelId).Append("'");
            }
            sb.Append("order by a.PROCESS_ID");

            return DB.ExecuteQuery(sb.ToString());
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted literal: O'Neil becomes
        /// O''Neil. Convert.ToString turns a null object into an empty string, which gives the
        /// literal ''.
        /// </summary>
        private static string SqlLiteral(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }


        #endregion


        /// <summary>
        /// Loads the full saved header for editing. The where clause and its bind values both come
        /// from the same GetWhereParams, so they always match in number and order. The attachment
        /// column is trimmed before it is returned.
        /// </summary>
        public DataTable GetHeaderSavedData(DuplicatePMDILDataModel record)
        {
            //Get Details
            StringBuilder sb = new StringBuilder("select  ");
            sb.Append(" ORG_ID,BRANCH_ID,PROCESS_ID,SETT_NO,to_char(SETT_DATE,'" + DateFormats.DD_MM_YYYY + "') SETT_DATE,SETT_TYPE,SETT_AMOUNT,SETT_REMARKS,SETT_PAYABLE_TO,PMD_REF_NO,PMD_REF_NO_KEY,PAYER_CODE ");
            sb.Append(" ,LOCK_FLAG,CANCEL_FLAG,POST_FLAG,LOCK_FLAG_ZAKAT,POSTED_DATE,POSTED_BY,to_char(REQUEST_DATE,'" + DateFormats.DD_MM_YYYY + "') REQUEST_DATE,SETT_REASON,AMOUNT_TYPE,PERCENTAGE,BANK_NAME ");
            sb.Append(" ,BANK_BRANCH,BANK_ACCOUNT,ZAKAT_EXCEMPTION,SETTLEMENT_CATEGORY_CODE,PAYMENT_TYPE,CHARGES_APPLICABLE_TAG,CHARGES_TO,SURRENDER_CHARGES,ZAKAT_CHARGES,NET_SETTLEMENT_AMOUNT,ATTACHMENT_ZAKAT_EXCEMPTION ");
            sb.Append(" ,trim(SETTLEMENT_ATTACHMENT) SETTLEMENT_ATTACHMENT,REGULAR_AMOUNT,TOPUP_AMOUNT from IL_DUPLICATE_POLICY_HD_T ");
            sb.Append(DB.GetWhereFromParam(record.GetWhereParams));

            return DB.ExecuteQuery(sb.ToString(), record.GetWhereParams);
        }


        /// <summary>
        /// The record is reloaded first, so only its keys matter and the checks use stored values
        /// read through the caller's transaction. Quotation documents are rejected. Non-zero
        /// charges must be covered by the regular suspense amount unless the reloaded model says
        /// they are chargeable to the agent. Example: charges 500 with suspense 300 throws, while
        /// suspense 500 passes because the test is strictly less-than.
        /// </summary>
        public void ValidateDuplicatePMD(DuplicatePMDILDataModel record, OracleCommand command)
        {
            record = GetDocObj(record, command);
            if (record.doc.IsQuotation) throw new CustomException("This Process is only valid for Policy.");
            if (record.SURRENDER_CHARGES != 0 && record.doc.SuspenseAmountRegular < record.SURRENDER_CHARGES && !record.IsChargeableToAgent)
                throw new CustomException("Sufficient suspense amount not available to deduct Charges.");


        }

        /// <summary>
        /// Builds a fresh model that carries only ORG_ID, BRANCH_ID and PROCESS_ID, so GetWhereCond
        /// is built from these keys and nothing else the caller set leaks in. The read runs on the
        /// caller's command, so it sees uncommitted changes made earlier in the same transaction.
        /// </summary>
        public DuplicatePMDILDataModel GetDocObj(DuplicatePMDILDataModel record, OracleCommand command)
        {
            DuplicatePMDILDataModel model = new DuplicatePMDILDataModel();
            model.ORG_ID = record.ORG_ID;
            model.BRANCH_ID = record.BRANCH_ID;
            model.PROCESS_ID = record.PROCESS_ID;
            StringBuilder sb = new StringBuilder("select ");
            sb.Append(" PMD_REF_NO_KEY, CHARGES_TO, nvl(SETT_AMOUNT,0) SETT_AMOUNT,nvl(SURRENDER_CHARGES,0) SURRENDER_CHARGES ");
            sb.Append(" from IL_DUPLICATE_POLICY_HD_T ");
            sb.Append(model.GetWhereCond);
            DataTable dt = DB.ExecuteQuery(sb.ToString(), command);
            // When no row matches, the model comes back holding only its keys, and doc is left
            // unset.
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                model.PMD_REF_NO_KEY = dr["PMD_REF_NO_KEY"].ToString();
                model.CHARGES_TO = dr["CHARGES_TO"].ToString();
                model.SETT_AMOUNT = Convert.ToDouble(dr["SURRENDER_CHARGES"].ToString());
                model.SURRENDER_CHARGES = Convert.ToDouble(dr["SURRENDER_CHARGES"].ToString());
                if (!string.IsNullOrEmpty(model.PMD_REF_NO_KEY))
                {
                    // The document is loaded in two steps. The first lookup by reference key
                    // supplies only DocType. The second call loads the document with "O" and that
                    // type inside the transaction, and its result becomes doc.
                    DocumentHeaderModelILAS Tempdoc = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(model.PMD_REF_NO_KEY);
                    model.doc = DocHeaderUtilityILAS.GetDocObjWithIssueCountOne(model.PMD_REF_NO_KEY, "O", Tempdoc.DocType, command, null);
                }
            }


            return model;
        }


        /// <summary>
        /// Posts a process inside the caller's transaction. If PostingDateExternal is empty, it is
        /// first filled with today's date in dd/MM/yyyy form from the application clock. That value
        /// goes into POSTED_DATE.
        /// </summary>
        public void ClearDuplicatePMD(DuplicatePMDILDataModel record, OracleCommand command)
        {
            if (string.IsNullOrEmpty(PostingServiceILAS.PostingDateExternal)) PostingServiceILAS.PostingDateExternal = DateTime.Now.ToString("dd/MM/yyyy");
            // The record is reloaded here and reloaded again inside ValidateDuplicatePMD. All
            // later steps use the reloaded copy, including CHARGES_TO, SETT_AMOUNT and doc.
            record = GetDocObj(record, command);
            ValidateDuplicatePMD(record, command);
            StringBuilder sb = new StringBuilder("update IL_DUPLICATE_POLICY_HD_T SET ");
            sb.Append("POST_FLAG = 'Y', ");
            sb.Append("POSTED_DATE=to_date('" + PostingServiceILAS.PostingDateExternal + "','" + DateFormats.DD_MM_YYYY + "'),  ");
            sb.Append("POSTED_BY='").Append(UserGlobals.GetUserName()).Append("'  ");
            sb.Append(record.GetWhereCond);
            // The post flag is written before the ledger work. It is undone only if the owner of
            // the command rolls back after a later step throws.
            DB.ExecuteDML(sb.ToString(), command);

            // Only charges marked "O" touch the document and create an advice; for any other value
            // only the flag update above runs.
            if (record.CHARGES_TO == "O")
            {
                // Subtracts the amount from the document's advance, with null treated as 0.
                // Example: a null ADVANCE_AMOUNT and a SETT_AMOUNT of 200 leave -200.
                StringBuilder strUpDoc = new StringBuilder("update IL_DOC_HEADER_T set ADVANCE_AMOUNT = " + DBSyntax.NVL + "(ADVANCE_AMOUNT,0)-").Append(record.SETT_AMOUNT).Append(" ").Append(record.doc.GetWhereCond);
                DB.ExecuteDML(strUpDoc.ToString(), command);
                //Generate Advice HeaderBody
                CreateAdvice(record, record.doc, command);
            }


        }
        /// <summary>
        /// Runs the posting inside a transaction opened by TransactionHandler, which passes its
        /// command to the body.
        /// </summary>
        public void ClearDuplicatePMD(DuplicatePMDILDataModel record)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody body = (command) =>
            {
                ClearDuplicatePMD(record, command);

            };
            handler.ExecuteTransaction(body);

        }

        #region Create Advice
        //************** Advice Create ****************
        public void CreateAdvice(DuplicatePMDILDataModel DPCrecord, DocumentHeaderModelILAS docHeader, OracleCommand transaction)
        {
            // Nothing is written when the amount is zero or negative.
            double ADV_AMT = DPCrecord.SETT_AMOUNT;
            if (ADV_AMT > 0)
            {
                int OrgId = docHeader.OrgId;
                int BranchId = docHeader.BranchId;
                string Adv_CODE = CacheManager.GetReserveWord("ADV_TYPE_PMD_CHARGE");
                string SL_TYPE = CacheManager.GetReserveWord("SL_TYPE_POLICY");
                string EXCHANGE_RATE = "1";

                // The advice date is the database sysdate text up to its first space. The
                // ADVICE_DATE parameter below parses it with the dd/MM/yyyy pattern, so GetSysdate
                // must return that form.
                string ADV_DATE = DBSyntax.GetSysdate(transaction).Split(' ')[0];
                // The fiscal year is the calendar year of the application server clock, not of the
                // advice date.
                string FISCALYEAR = DateTime.Now.Year.ToString() ?? "";


                string AdvDESC = "Duplicate PMD Charges for process id  " + DPCrecord.PROCESS_ID + " against document no. " + docHeader.MasterRefNo;


                AdviceHeaderModel model = new AdviceHeaderModel();
                model.ORG_ID = OrgId;
                model.BRANCH_ID = BranchId;
                model.ADVICE_DATE = ADV_DATE;
                model.ADVICE_TYPE = Adv_CODE;
                model.ADVICE_DESCRIPTION = AdvDESC;
                model.FISCAL_YEAR = FISCALYEAR ?? "";
                // The advice number is requested before the duplicate check below, so it is taken
                // even when that check then throws.
                model.ADVICE_NO = AdviceHeaderUtility.GetNewDocNo(model, transaction);
                // Example: process id 57 gives "DPC-IL-57". CheckForExistingAdvice matches this
                // value together with the description, so clearing the same process again throws
                // unless the earlier advice has status C.
                model.DOC_REF_NO = "DPC-IL-" + DPCrecord.PROCESS_ID;
                model.CREATED_BY = UserGlobals.GetUserName();
                model.VERIFIED_BY = UserGlobals.GetUserName();
                CheckForExistingAdvice(AdvDESC, model.DOC_REF_NO, transaction);
                // The advice type must exist for the organisation; otherwise the whole clear
                // fails.
                string sqlAdviceType = "select * from GL_ADVICE_TYPE_T where ORG_ID='" + OrgId + "' and ADVICE_TYPE='" + model.ADVICE_TYPE + "'";
                DataTable dtAdviceType = DB.ExecuteQuery(sqlAdviceType, transaction);
                if (dtAdviceType.Rows.Count == 0)
                {
                    throw new CustomException("Advice Type " + model.ADVICE_TYPE + " not found ");
                }

                // The header is inserted as status "A", and the current user is recorded as
                // creator, verifier and approver.
                OracleParameter[] Parameters =
                 {
                                                  new OracleParameter("ORG_ID",model.ORG_ID),
                new OracleParameter("BRANCH_ID",model.BRANCH_ID),
                new OracleParameter("ADVICE_TYPE",model.ADVICE_TYPE),
                new OracleParameter("FISCAL_YEAR",model.FISCAL_YEAR),
                new OracleParameter("ADVICE_NO",model.ADVICE_NO),
                new OracleParameter("ADVICE_AMOUNT",ADV_AMT),
                new OracleParameter("ADVICE_DATE",model.ADVICE_DATE.ToDateTime("dd/MM/yyyy")),
                new OracleParameter("ADVICE_DESCRIPTION",model.ADVICE_DESCRIPTION),
                new OracleParameter("DOC_REF_NO",model.DOC_REF_NO),
                new OracleParameter("ADVICE_STATUS","A"),
                new OracleParameter("CREATED_BY",UserGlobals.GetUserName()),
                new OracleParameter("VERIFIED_BY",UserGlobals.GetUserName()),
                new OracleParameter("APPROVED_BY",UserGlobals.GetUserName()),
                new OracleParameter("CREATION_DATE",DateTime.Now),
                new OracleParameter("VERIFIED_DATE",DateTime.Now),
                new OracleParameter("APPROVAL_DATE",DateTime.Now)                
            };
                DB.InsertRecord("GL_ADVICE_HEADER_T", Parameters, transaction);
                //---------- Save in Advice Detail Table -------


                int DETAIL_SR_NO = 1;
                // Two account codes come from reserve words. The charge account is credited on the
                // detail line, and the policy suspense account is debited on the sub-ledger line.
                string ReceivablePolicy = CacheManager.GetReserveWord("IL_CODE_POLICY_SUSP");

                string ReceivableDuplicatePMD = CacheManager.GetReserveWord("IL_CODE_DUPLICATE_PMD_CHARGE");


                // Missing cost centre or currency stops the advice before any detail row is
                // written. The header insert above is still in the transaction.
                string COST_CENTER_CODE = DocHeaderUtilityILAS.GetCostCenterFromProduct(docHeader, transaction);
                if (string.IsNullOrEmpty(COST_CENTER_CODE))
                    throw new CustomException("Cost Center Not Found on Product");
                string CURRENCY_CODE = docHeader.CurrencyCode;
                if (string.IsNullOrEmpty(CURRENCY_CODE))
                    throw new CustomException("Currency not found");



                string AdvDisplayDESC = AdvDESC;

                //-- Amount Receivable By us

                string RecordReceivableCode = ReceivableDuplicatePMD;
                // The detail line credits the full amount to the charge account. Base and foreign
                // amounts are equal because the exchange rate is fixed at "1": an amount of 150
                // gives credit 150 in both currencies and debit 0.
                double DEBIT_AMOUNT_RIR = 0;
                double CREDIT_AMOUNT_RIR = ADV_AMT;
                double DEBIT_FOREIGN_RIR = 0;
                double CREDIT_FOREIGN_RIR = ADV_AMT;

                Parameters =
                 new OracleParameter[]{new OracleParameter("ORG_ID",model.ORG_ID),
                new OracleParameter("BRANCH_ID",model.BRANCH_ID),
                new OracleParameter("ADVICE_TYPE",model.ADVICE_TYPE),
                new OracleParameter("FISCAL_YEAR",model.FISCAL_YEAR),
                new OracleParameter("ADVICE_NO",model.ADVICE_NO),
                new OracleParameter("DETAIL_SR_NO",DETAIL_SR_NO),
                new OracleParameter("ROW_DESCRIPTION",AdvDisplayDESC),
                new OracleParameter("COST_CENTER_CODE",COST_CENTER_CODE),
                new OracleParameter("COA_CODE",RecordReceivableCode),
                new OracleParameter("DEBIT_BASE_CURR",DEBIT_AMOUNT_RIR),
                new OracleParameter("CREDIT_BASE_CURR",CREDIT_AMOUNT_RIR),
                new OracleParameter("CURRENCY_CODE",CURRENCY_CODE),
                new OracleParameter("EXCHANGE_RATE",EXCHANGE_RATE),
                new OracleParameter("DEBIT_FOREIGN_CURR",DEBIT_FOREIGN_RIR),
                new OracleParameter("CREDIT_FOREIGN_CURR",CREDIT_FOREIGN_RIR),                
                new OracleParameter("DOCUMENT_REFERENCE",docHeader.MasterRefNo),
                new OracleParameter("POLICY_YEAR",docHeader.Dimensions.POLICY_YEAR),
                new OracleParameter("POLICY_NO",docHeader.Dimensions.POLICY_NO),
                new OracleParameter("ENDORSEMENT_NO",docHeader.Dimensions.ENDORSEMENT_NO),
                new OracleParameter("BU",docHeader.Dimensions.BU),
                new OracleParameter("LOB",docHeader.Dimensions.LOB),
                new OracleParameter("LOCATION",docHeader.Dimensions.LOCATION),
                new OracleParameter("AGENT",docHeader.Dimensions.AGENT),
                new OracleParameter("CHANNEL",docHeader.Dimensions.CHANNEL),                
                new OracleParameter("CREATED_BY",UserGlobals.GetUserName()),
                new OracleParameter("CREATION_DATE",DateTime.Now)
                                          };
                // This is the only detail line, numbered 1.
                DB.InsertRecord("GL_ADVICE_DETAIL_T", Parameters, transaction);



                //-------------- Save in Advice SubLedger Table ---------------------
                int AdviceSubLedgerSrNo = 1;

                string DocRefNo = docHeader.MasterRefNo;
                string DocDesc = AdvDESC;
                // The sub-ledger line takes the opposite side: it debits the amount to policy
                // suspense, with the document's master reference as the sub-ledger code. Its
                // DOCUMENT_REFERENCE is the advice description, not the master reference used on
                // the detail line.
                DEBIT_AMOUNT_RIR = ADV_AMT;
                CREDIT_AMOUNT_RIR = 0;
                DEBIT_FOREIGN_RIR = ADV_AMT;
                CREDIT_FOREIGN_RIR = 0;
                RecordReceivableCode = ReceivablePolicy;
                Parameters =
                 new OracleParameter[]{
                new OracleParameter("ORG_ID",model.ORG_ID),
                new OracleParameter("BRANCH_ID",model.BRANCH_ID),
                new OracleParameter("ADVICE_TYPE",model.ADVICE_TYPE),
                new OracleParameter("FISCAL_YEAR",model.FISCAL_YEAR),
                new OracleParameter("ADVICE_NO",model.ADVICE_NO),
                new OracleParameter("SL_SR_NO",AdviceSubLedgerSrNo),
                new OracleParameter("COST_CENTER_CODE",COST_CENTER_CODE),
                new OracleParameter("COA_CODE",RecordReceivableCode),
                new OracleParameter("SL_TYPE",SL_TYPE),
                new OracleParameter("SL_CODE",DocRefNo),
                new OracleParameter("SL_DESCRIPTION",DocDesc),
                new OracleParameter("DEBIT_BASE_CURR",DEBIT_AMOUNT_RIR),
                new OracleParameter("CREDIT_BASE_CURR",CREDIT_AMOUNT_RIR),
                new OracleParameter("CURRENCY_CODE",CURRENCY_CODE),
                new OracleParameter("EXCHANGE_RATE",EXCHANGE_RATE),
                new OracleParameter("DEBIT_FOREIGN_CURR",DEBIT_FOREIGN_RIR),
                new OracleParameter("CREDIT_FOREIGN_CURR",CREDIT_FOREIGN_RIR),
                new OracleParameter("DOCUMENT_REFERENCE",DocDesc),
                new OracleParameter("POLICY_YEAR",docHeader.Dimensions.POLICY_YEAR),
                new OracleParameter("POLICY_NO",docHeader.Dimensions.POLICY_NO),
                new OracleParameter("ENDORSEMENT_NO",docHeader.Dimensions.ENDORSEMENT_NO),
                new OracleParameter("BU",docHeader.Dimensions.BU),
                new OracleParameter("LOB",docHeader.Dimensions.LOB),
                new OracleParameter("LOCATION",docHeader.Dimensions.LOCATION),
                new OracleParameter("AGENT",docHeader.Dimensions.AGENT),
                new OracleParameter("CHANNEL",docHeader.Dimensions.CHANNEL),
                new OracleParameter("CREATED_BY",UserGlobals.GetUserName()),
                new OracleParameter("CREATION_DATE",DateTime.Now)
                                                       };
                DB.InsertRecord("GL_ADVICE_SUB_LEDGER_T", Parameters, transaction);



                //Update Advice Reference in Document
                string AdviceReference = model.BRANCH_ID + "-" + model.ADVICE_TYPE + "-" + (model.FISCAL_YEAR).Trim() + "-" + model.ADVICE_NO;
                // Links the process row to the advice with a branch-type-fiscal year-advice number
                // key. The key is a literal in the SQL text, while the where condition is bound
                // from DPCrecord, the reloaded model.
                string strInDoc = "Update IL_DUPLICATE_POLICY_HD_T set ADVICE_KEY = '" + AdviceReference + "' " + DPCrecord.GetWhereCond;
                DB.ExecuteDML(strInDoc, DPCrecord.GetWhereParams, transaction);

                DordaTia.Utils.LogHelper.WriteToLog("New Advice Created " + AdviceReference, false);
                //-------------- Voucher Logic ----------------
                VoucherHeaderModel vModel = AdviceHeaderUtility.CreateVoucherOnAdvice(model, transaction, true);
                DordaTia.Utils.LogHelper.WriteToLog("New Voucher Created " + vModel.VOUCHER_TYPE + "-" + (model.FISCAL_YEAR).Trim() + "-" + vModel.VOUCHER_NO, false);
            }
        }
        public void CheckForExistingAdvice(string AdviceDescription, string DocRefNo, OracleCommand command)
        {
            // An advice counts as existing when both the description and the reference match and
            // its status is anything but C. A null status is read as N, so it also blocks.
            StringBuilder sbAdviceCheck = new StringBuilder("select ADVICE_TYPE,ADVICE_NO from GL_ADVICE_HEADER_T where ADVICE_DESCRIPTION='").Append(SqlLiteral(AdviceDescription)).Append("' and DOC_REF_NO = '").Append(SqlLiteral(DocRefNo)).Append("' and ").Append(DBSyntax.NVL).Append("(ADVICE_STATUS,'N') <> 'C' ");
            DataTable dtAdviceCheck = DB.ExecuteQuery(sbAdviceCheck.ToString(), command);
            if (dtAdviceCheck.Rows.Count > 0)
            {
                // The message shows the first match as type-number.
                throw new CustomException("Already Advice No. " + dtAdviceCheck.Rows[0][0].ToString() + "-" + dtAdviceCheck.Rows[0][1].ToString() + " exists on this process id.");
            }
        }


        #endregion


        /// <summary>
        /// Runs in its own transaction and only sets LOCK_FLAG to 'N'. This code does not check
        /// whether the process is posted or cancelled.
        /// </summary>
        public void UnLockDuplicatePMD(DuplicatePMDILDataModel record)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody body = (command) =>
            {
                StringBuilder sb = new StringBuilder("update IL_DUPLICATE_POLICY_HD_T SET ");
                sb.Append("LOCK_FLAG='N' ");
                sb.Append(DB.GetWhereFromParam(record.GetWhereParams));
                DB.ExecuteDML(sb.ToString(), record.GetWhereParams, command);
            };
            handler.ExecuteTransaction(body);


        }

        public void CancelDuplicatePMD(DuplicatePMDILDataModel record, OracleCommand command)
        {

            // Marks the process cancelled, with the database sysdate and the current user, inside
            // the caller's transaction. This code does not check the post flag first.
            string sb = "update IL_DUPLICATE_POLICY_HD_T SET ";
            sb += "CANCEL_FLAG= 'Y', ";
            sb += "CANCEL_DATE=" + DBSyntax.GetSysdateSyntax() + ",  ";
            sb += "CANCEL_BY='" + UserGlobals.GetUserName() + "'  ";
            sb += record.GetWhereCond;
            DB.ExecuteDML(sb, command);

        }
        /// <summary>
        /// Opens its own transaction through TransactionHandler and runs the cancel in it.
        /// </summary>
        public void CancelDuplicatePMD(DuplicatePMDILDataModel record)
        {
            TransactionHandler handler = new TransactionHandler();
            TransactionHandler.TransactionBody body = (command) =>
            {
                CancelDuplicatePMD(record, command);

            };
            handler.ExecuteTransaction(body);
        }

        /// <summary>
        /// Returns the lock and cancel flags for one process, or an empty table when no row matches
        /// the keys.
        /// </summary>
        public DataTable CheckLockFlag(DuplicatePMDILDataModel record)
        {
            StringBuilder sb = new StringBuilder("select");
            sb.Append(" LOCK_FLAG,CANCEL_FLAG");
            sb.Append(" FROM IL_DUPLICATE_POLICY_HD_T");
            sb.Append(DB.GetWhereFromParam(record.GetWhereParams));

            return DB.ExecuteQuery(sb.ToString(), record.GetWhereParams);

        }

        /// <summary>
        /// Uses comma joins with conditions in the where clause, so these are inner joins. An
        /// attachment whose type or DOCUMENT_FOR has no entry in the setup tables is left out.
        /// </summary>
        public DataTable GetSavedAttachments(DuplicatePMDILDataModel model)
        {
            StringBuilder sb = new StringBuilder("select ");
            sb.Append(" a.ORG_ID, a.BRANCH_ID, a.PROCESS_ID,a.FILE_PATH,a.ATTACHMENT_CODE,a.ATTACHMENT_TYPE ");
            sb.Append(" ,a.ATTACHMENT_DESC,c.DESCRIPTION Attachment_Description,e.DESCRIPTION DocForDescription");
            // The creation time uses a 12-hour clock with an AM/PM marker.
            sb.Append(" ,e.ABBREVIATION,a.DOCUMENT_FOR,a.CREATED_BY ,to_char(a.CREATION_DATE ,'dd/mm/yyyy hh:mi:ss AM') CREATION_DATE ");
            sb.Append(" from IL_DOC_ATTACH_DUP_PMD_T a,GEN_PARAM_SETUPHD_T b, GEN_PARAM_SETUP_DTL_T c ,GEN_PARAM_SETUPHD_T d, GEN_PARAM_SETUP_DTL_T e ");
            // The "and" conditions that follow assume this call produces a where clause on alias
            // a.
            sb.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            sb.Append(" and b.SETUP_NAME='ATTACHMENT TYPE' and b.ORG_ID = a.ORG_ID ");
            sb.Append(" and b.ORG_ID = c.ORG_ID and b.SETUP_ID = c.SETUP_ID ");
            sb.Append(" and b.APPLICATION_ID = c.APPLICATION_ID and c.ABBREVIATION = a.ATTACHMENT_TYPE ");
            sb.Append(" and d.SETUP_NAME='DOCUMENT FOR' and d.ORG_ID = a.ORG_ID ");
            sb.Append(" and d.ORG_ID = e.ORG_ID and d.SETUP_ID = e.SETUP_ID ");
            sb.Append(" and d.APPLICATION_ID = e.APPLICATION_ID and e.ABBREVIATION = a.DOCUMENT_FOR ");
            sb.Append(" order by a.ATTACHMENT_CODE");
            return DB.ExecuteQuery(sb.ToString(), model.GetWhereParams);
        }

        /// <summary>
        /// Returns the process notes ordered by SERIAL_NO, with the creation date and the 24-hour
        /// time in separate columns.
        /// </summary>
        public DataTable GetSavedNotes(DuplicatePMDILDataModel model)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" select ORG_ID, BRANCH_ID, SERIAL_NO, PROCESS_ID ");
            sb.Append(" ,COMMENTS, CREATED_BY, to_char(CREATION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') CREATION_DATE,to_char(CREATION_DATE,'hh24:mi:ss') As CREATION_DATE_TIME");
            sb.Append(" from IL_DOC_DUP_PMD_COMMENTS_T ");
            sb.Append(DB.GetWhereFromParam(model.GetWhereParams));
            sb.Append(" order by SERIAL_NO ");
            return DB.ExecuteQuery(sb.ToString(), model.GetWhereParams);
        }
    }
}
