/*
 * Takes insurance documents (quotations, proposals, policies and their alterations) through
 * locking, supervisor decisions, submission to underwriting and posting, and writes the accounting
 * advices, vouchers and history rows that posting produces. Each public entry point that takes
 * only a PostingDataModel rebuilds a DocumentHeaderModelILAS key from the posted parameters and
 * runs its work in one TransactionHandler body. That body passes a single OracleCommand to every
 * helper, so all reads and writes join the same transaction. Posting runs from Post into
 * SubmitToUnderwriter for quotations or CallPostingProcess for other documents, and both end in
 * UpdatePostingTag. Database time is read once per instance and cached, and two static fields give
 * CreateAdvice its default dimensions and cost center outside the underwriting module.
 */
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.AgencyManagement;
using FenleRex.WelneLix.Services.GLApp;
using FenleRex.WelneLix.Services.GLAS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using static FenleRex.WelneLix.CalvoVio.ProjectGlobalValues;

namespace FenleRex.WelneLix.Services.ILAS
{
    public class PostingServiceILAS
    {
        #region Variables

        /// <summary>
        /// Holds the date part of the database sysdate string. It is filled on the first GetSysdate
        /// call and never refreshed while this instance lives, so every posting date taken from it
        /// by one instance is the same day, even when a long run crosses midnight.
        /// </summary>
        private string _Sysdate = null;
        /// <summary>
        /// Holds the database sysdate as a DateTime, filled on the first GetSysdateObject call and
        /// never refreshed. As a result, LAST_UPDATE_DATE, LOCK_DATE, CANCEL_DATE and CREATION_DATE
        /// values written by one instance through GetSysdateObject all carry the same timestamp.
        /// </summary>
        private DateTime? _SysdateObject = null;
        /// <summary>
        /// Static, so one value is shared by every instance and every caller. CreateAdvice uses it
        /// as the cost center only when the module is not underwriting. Underwriting postings
        /// replace it with the cost center read from the product. UpdateCostCenterCodeOnDoc has a
        /// parameter with the same name, which hides this field inside that method.
        /// </summary>
        public static string CostCenterCode = null;
        /// <summary>
        /// Static default dimensions shared by all instances. CreateAdvice passes them to the
        /// advice only outside the underwriting module. For underwriting it uses the dimensions of
        /// the document it loads.
        /// </summary>
        public static DimensionDataModel Dimensions;
        public static string PostingDateExternal = null;

        #endregion

        #region Sysdate
        /// <summary>
        /// The first call runs the sysdate query through the given command and keeps only the text
        /// before the first space, which drops the time of day. Later calls ignore the command
        /// argument entirely, even when it belongs to a different transaction, and return the
        /// cached string.
        /// </summary>
        public string GetSysdate(OracleCommand command)
        {

            if (_Sysdate == null)
                _Sysdate = DBSyntax.GetSysdate(command).Split(' ')[0];

            return _Sysdate;
        }

        /// <summary>
        /// Works like GetSysdate but keeps the full DateTime, time of day included. The value is
        /// fetched once per instance through the first command passed in, and later commands are
        /// ignored.
        /// </summary>
        public DateTime GetSysdateObject(OracleCommand command)
        {
            if (_SysdateObject == null)
                _SysdateObject = DBSyntax.GetSysdateObject(command);

            return _SysdateObject.Value;
        }
        #endregion

        #region For Call Posting Process
        /// <summary>
        /// Builds one SELECT per module code and filters it by the entries in model.keys. The
        /// returned table is empty and has no columns when the module code matches none of the
        /// three branches. CallPostingProcess and Post read Rows[0] straight away, so an unmatched
        /// module or a filter that finds no row makes them throw IndexOutOfRangeException.
        /// </summary>
        public DataTable GetDocData(PostingDataModel model, OracleCommand transaction)
        {
            DataTable dt = new DataTable();

            // Keys named in this list are never turned into WHERE filters, even when model.keys
            // holds a value for them. A model that carries FUND_CODE or ISSUE_DATE is therefore
            // matched only on its other keys.
            List<string> DateKeys = new List<string> { "ALLOCATION_ID","SUB_SERIAL_NO","TRANSACTION_TYPE","ALLOCATION_TYPE","FUND_CODE","ISSUE_DATE","GDH_DOC_REFERENCE_NO"};
            // The three module checks are separate if statements rather than an else chain.
            // Because each compares the same MODULE_CODE, at most one branch runs, and dt keeps
            // the result of that branch.
            if (model.MODULE_CODE == MODULE_UNDERWRITING)
            {
                //////////////////////////////////////////////////////////////
                //////INSURANCE DOCUMENT FOR UNDERWRITING MODULE//////////////
                //////////////////////////////////////////////////////////////
                StringBuilder sqlSelect = new StringBuilder("select ");
                sqlSelect.Append(@"  ORG_ID,
	                        BRANCH_ID,
	                        MAIN_PRODUCT_CODE,
	                        SUB_PRODUCT_CODE,
	                        TAKAFUL_TYPE,
	                        DOCUMENT_TYPE,
	                        DOCUMENT_NO,
	                        RECORD_TYPE,
	                        DOCUMENT_YEAR,
	                        ISSUE_COUNT,
	                        ENDORSEMENT_NO,
	                        DOC_REFERENCE_NO,
	                        CLIENT_CODE,
	                        FOLIO_CODE,
	                        to_char(ISSUE_DATE, '" + DateFormats.DD_MM_YYYY + @"') ISSUE_DATE ,
	                        to_char(ISSUE_DATE, 'yyyy') ISSUE_DATE_YEAR ,
	                        to_char(COMM_DATE, '" + DateFormats.DD_MM_YYYY + @"') COMM_DATE ,
	                        to_char(EXPIRY_DATE, '" + DateFormats.DD_MM_YYYY + @"') EXPIRY_DATE ,
	                        to_char(CREATION_DATE, '" + DateFormats.DD_MM_YYYY + @"') CREATION_DATE ,
	                        CREATED_BY,
	                        to_char(LAST_UPDATE_DATE, '" + DateFormats.DD_MM_YYYY + @"') LAST_UPDATE_DATE ,
	                        LAST_UPDATED_BY,
	                        REMARKS,
	                        PREMIUM_BASIS,
	                        PRODUCER_CODE,
	                        'PKR' CURRENCY_CODE,
	                        PAYMENT_MODE,
	                        WAKALA_FEE,
	                        EXCHANGE_RATE,
	                        to_char(NEXT_DUE_DATE, '" + DateFormats.DD_MM_YYYY + @"') NEXT_DUE_DATE ,
	                        to_char(QUOTATION_DATE, '" + DateFormats.DD_MM_YYYY + @"') QUOTATION_DATE ,
	                        SUB_DOCUMENT_NO,
	                        ISSUE_COUNT,
	                        STANDARD_TREATY,
	                        to_char(POST_DATE, '" + DateFormats.DD_MM_YYYY + @"') POST_DATE ,
	                        POSTING_TAG,
	                        POST_USER,
	                        'PKR' BASE_CURRENCY_CODE");

                string fromTable = model.FromPMDUnderwriting ? "IL_DOC_HEADER_UNDWT_T" : "IL_DOC_HEADER_T";
                sqlSelect.Append(" from IL_DOC_HEADER_T where 1=1 ");

                // This removes entries from the caller's own model.keys dictionary. Any later use
                // of the same model therefore no longer filters on DOC_REFERENCE_NO or PROCESS_ID.
                if (model.FromPMDUnderwriting) //to remove unnecessary params from the model
                {
                    model.keys.Remove("DOC_REFERENCE_NO");
                    model.keys.Remove("PROCESS_ID");
                }
                List<OracleParameter> whereParams = new List<OracleParameter>();
                // Each key with a non-empty value adds " and KEY = :KEY " and a parameter bound to
                // its value. For example, keys {ORG_ID:"1", BRANCH_ID:"", DOCUMENT_NO:"55"} add
                // filters on ORG_ID and DOCUMENT_NO only, because the empty BRANCH_ID is skipped.
                // When no key qualifies, only "where 1=1" remains and every header row is
                // returned.
                foreach (var item in model.keys)
                    if (!string.IsNullOrEmpty(item.Value) && !DateKeys.Contains(item.Key))
                    {
                        sqlSelect.Append(" and " + item.Key + " = :" + item.Key + " ");
                        whereParams.Add(new OracleParameter(item.Key, item.Value));
                    }

                dt = DB.ExecuteQuery(sqlSelect.ToString(), whereParams.ToArray(), transaction);
            }

            if (model.MODULE_CODE == MODULE_SETTLEMENT)
            {

                // The settlement header query adds the same fixed currency columns as the other
                // branches, so code that reads CURRENCY_CODE and BASE_CURRENCY_CODE finds them for
                // every module. The key filtering below follows the same rules as the underwriting
                // branch.
                StringBuilder sqlSelect = new StringBuilder("select ORG_ID, BRANCH_ID, SETT_NO, PMD_REF_NO, SETT_TYPE, SETT_AMOUNT, SETT_REMARKS, 'PKR' CURRENCY_CODE, 'PKR' BASE_CURRENCY_CODE from IL_DOC_SETTLEMENT_HD_T where 1=1 ");

                List<OracleParameter> whereParams = new List<OracleParameter>();
                foreach (var item in model.keys)
                    if (!string.IsNullOrEmpty(item.Value) && !DateKeys.Contains(item.Key))
                    {
                        sqlSelect.Append(" and " + item.Key + " = :" + item.Key + " ");
                        whereParams.Add(new OracleParameter(item.Key, item.Value));
                    }

                dt = DB.ExecuteQuery(sqlSelect.ToString(), whereParams.ToArray(), transaction);
            }
            if (model.MODULE_CODE == MODULE_PR_IL)
            {
                // NVL turns a null LOCK_CHECK into 'N', so readers of this column never see null.
                // The date columns come back as formatted strings, not DateTime values.
                StringBuilder sqlSelect = new StringBuilder("select " + DBSyntax.NVL + "(LOCK_CHECK, 'N') LOCK_CHECK, SL_TYPE,SL_CODE,POLICY,BANK_CODE,BRANCH_CODE,BANK_ACCOUNT,INSTRUMENT_TYPE,INSTRUMENT_AMOUNT,INSTRUMENT_NUMBER,DRAWN_ON,to_char(KNOCKOFF_DATE, '" + DateFormats.DD_MM_YYYY + @"') KNOCKOFF_DATE,to_char(FROM_DATE, 'DD-MM-yyyy') FROM_DATE,to_char(TO_DATE, 'DD-MM-yyyy') TO_DATE,to_char(INSTRUMENT_DATE, '" + DateFormats.DD_MM_YYYY + @"') INSTRUMENT_DATE,DRAWN_ON_BANK,REMARKS,PR_YEAR,PR_MONTH,PR_REF_NO,BANK_ACCOUNT_CODE, 'PKR' CURRENCY_CODE, 'PKR' BASE_CURRENCY_CODE from IL_PR_HEADER_T where 1=1 ");

                List<OracleParameter> whereParams = new List<OracleParameter>();
                foreach (var item in model.keys)
                    if (!string.IsNullOrEmpty(item.Value) && !DateKeys.Contains(item.Key))
                    {
                        sqlSelect.Append(" and " + item.Key + " = :" + item.Key + " ");
                        whereParams.Add(new OracleParameter(item.Key, item.Value));
                    }

                dt = DB.ExecuteQuery(sqlSelect.ToString(), whereParams.ToArray(), transaction);
            }
            return dt;
        }

        /// <summary>
        /// Writes the cost center, the user and the cached sysdate to the IL_DOC_HEADER_T row
        /// matched by the document's full where parameters, which include issue count and
        /// endorsement. The in-memory docHeader keeps its old CostCenterCode, so later reads of
        /// docHeader.CostCenterCode in the same call still see the previous value.
        /// </summary>
        public void UpdateCostCenterCodeOnDoc(DocumentHeaderModelILAS docHeader, string CostCenterCode, OracleCommand transaction)
        {
            var updateParams = new OracleParameter[] {
                new OracleParameter("COST_CENTER_CODE", CostCenterCode),
                new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()),
                new OracleParameter("LAST_UPDATE_DATE", GetSysdateObject(transaction))
            };
            DB.UpdateRecord("IL_DOC_HEADER_T", updateParams, docHeader.GetWhereParams, transaction);
        }

        /// <summary>
        /// Hands the mapping to the AccountingMatrixService singleton. Matrix results may come from
        /// that service's cache, which CallPostingProcess clears before each posting run.
        /// </summary>
        public SortedList<int, AccountingMatrixDataModel> GetMatrix(PostingDataModel model, OracleCommand transaction)
        {
            AccountingMatrixService ser = AccountingMatrixService.GetInstance();
            return ser.GetMappedMatrix(model, transaction);
        }
        /// <summary>
        /// Joins the placeholder values in dictionary order, each one preceded by "~", and ignores
        /// the keys. For example, {A:"1", B:"X"} gives "~1~X". An empty dictionary gives an empty
        /// string.
        /// </summary>
        public string GetRefKey(Dictionary<string, string> Placeholders)
        {
            string RefKey = "";
            foreach (var item in Placeholders)
            {
                RefKey = RefKey + "~" + item.Value;
            }
            return RefKey;
        }
        /// <summary>
        /// Passes the cached sysdate date part, together with the model's org, branch and
        /// application, to the freezed-period helper. That helper decides the date the document is
        /// actually posted on. The model must already carry ORG_ID, BRANCH_ID and APPLICATION_ID,
        /// which is why callers fill the model before they call this.
        /// </summary>
        public string GetPostingDate(PostingDataModel model, OracleCommand command)
        {
            return DocHeaderUtilityILAS.GetFreezedPeriodDate(model.ORG_ID, model.BRANCH_ID, model.APPLICATION_ID, GetSysdate(command), command);
        }

        /// <summary>
        /// Allow Financial Alteration or Not
        /// </summary>
        /// <param name="model"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public bool GetFinancial(DocumentHeaderModelILAS model, OracleCommand command)
        {
            string AllowFinancial = "";
            StringBuilder sql = new StringBuilder("select * from DOCUMENT_TYPE_SETUP_T ");
            sql = sql.Append(" WHERE ORG_ID=:ORG_ID and DOCUMENT_TYPE=:DOCUMENT_TYPE ");
            OracleParameter[] param = new OracleParameter[2];
            param[0] = new OracleParameter("ORG_ID", model.OrgId);
            param[1] = new OracleParameter("DOCUMENT_TYPE", model.DocType);
            if (model.IsAlteration)
                AllowFinancial = AlterationTypeService.GetAlterationTypeInfo(model.OrgId, model.AlterationType, 0, null).FINANCIAL_TAG;
            else
            {
                DataTable dt = DB.ExecuteQuery(sql.ToString(), param, command);
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    AllowFinancial = dr["FINANCIAL_TAG"].ToString();
                }
            }
            return AllowFinancial == "Y";
        }
        /// <summary>
        /// Returns true as soon as IL_DOC_CHARGES_T has at least one row for this document key. The
        /// content of the charge rows is not inspected. CallPostingProcess uses the result to
        /// decide whether the stamp duty matrix runs during first policy posting.
        /// </summary>
        public bool GetCharges(DocumentHeaderModelILAS model, OracleCommand command)
        {
            string FINANCIAL_TAG = "";
            string sql = @" SELECT * FROM IL_DOC_CHARGES_T " + model.GetWhereCond;
            DataTable dt = DB.ExecuteQuery(sql, command);
            if (dt.Rows.Count > 0)
            {
                FINANCIAL_TAG = "Y";
            }
            return FINANCIAL_TAG == "Y";
        }
        /// <summary>
        /// Validated Benificiary Percentages Total
        /// </summary>
        /// <param name="model"></param>
        /// <param name="docHeader"></param>
        /// <param name="IsFinancialDocType"></param>
        /// <param name="command"></param>
        public void ValidateBeneficiaryPercentage(PostingDataModel model, DocumentHeaderModelILAS docHeader, bool IsFinancialDocType, OracleCommand command)
        {
            bool IsFinancialAlteration = false;
            if (docHeader.IsAlteration)
            {
                if (model.NON_FINANCIAL_ACTIVITY == "1")
                {
                    IsFinancialAlteration = true;
                }
            }
            // This condition reduces to "not an alteration, or NON_FINANCIAL_ACTIVITY is 1".
            // IsFinancialAlteration can only be true when docHeader.IsAlteration is already true.
            if ((IsFinancialAlteration && docHeader.IsAlteration) || !docHeader.IsAlteration)
            {
                StringBuilder sql = new StringBuilder("select " + DBSyntax.NVL + "(SUM(PERCENTAGE),0) from IL_DOC_BENEFICIARY_T ");
                sql.Append(docHeader.GetWhereCondWihoutRecordType);
                sql.Append(" and RECORD_TYPE='O' ");
                double PercTotal = 0;
                // NVL makes the sum 0 when the document has no beneficiary rows, so the query
                // always returns a value. The empty-string guard leaves PercTotal at 0 if that
                // value ever converts to empty text.
                var sqlvalue = DB.ExecuteQuery(sql.ToString(), command).Rows[0][0].ToString();
                if (!string.IsNullOrEmpty(sqlvalue))
                    PercTotal = Convert.ToDouble(sqlvalue);

                // Only a total below 100 throws. For example, beneficiaries at 60 and 30 sum to 90
                // and are rejected, while 60 and 40 pass. Only rows with RECORD_TYPE 'O' are
                // summed, whatever the document's own record type.
                if (PercTotal < 100)
                    throw new CustomException("Total Beneficiary percentage must be 100");
            }
        }
        /// <summary>
        /// Validated Document before posting
        /// </summary>
        /// <param name="docHeader"></param>
        /// <param name="command"></param>
        public void ValidateDocument(DocumentHeaderModelILAS docHeader, bool IsFinancialDocType, OracleCommand command)
        {

            DocHeaderUtilityILAS.CheckForPosted(docHeader, command, false);
            ProductSetupDataModel productInfo = ProductSetupService.GetProductInfo(docHeader, command);
            // A document with no funds passes only when its product is term based. Any other
            // product needs at least one fund before posting.
            if (docHeader.Funds.Count == 0 && !productInfo.IsProductTermBased)
                throw new CustomException("Funds not found");

            // A missing cost center is not an error. It is filled from the product setup and
            // written back to the header row before the remaining checks run.
            if (string.IsNullOrEmpty(docHeader.CostCenterCode))
            {
                var CostCenter = DocHeaderUtilityILAS.GetCostCenterFromProduct(docHeader, command);
                UpdateCostCenterCodeOnDoc(docHeader, CostCenter, command);

            }

            (string Prt_SuitAna, string Prt_ConsentForm) PartnerSuitAnaDeclForm = DocHeaderUtilityILAS.GetPartnerSuiteAnalysisTag(docHeader.OrgId, docHeader.PartnerId, command);
            string Prt_SuitAna = PartnerSuitAnaDeclForm.Prt_SuitAna;
            string Prt_ConsentForm = PartnerSuitAnaDeclForm.Prt_ConsentForm;
            // The authority-limit score check runs only for quotations whose partner has the
            // suitability-analysis tag set to "Y". The consent-form value returned with that tag
            // is not used here.
            if (docHeader.IsQuotation && Prt_SuitAna == "Y")
                DocHeaderUtilityILAS.CheckForAuthorityLimitScore(docHeader, command);

            if (docHeader.IsAlteration)
            {
                //main doc validations
                if (string.IsNullOrEmpty(docHeader.AlterationType))
                    throw new CustomException("Alteration Type Not Selected ");

                // Cancellation alterations must also pass the cancellation request date and
                // dispatch date checks. Other alteration types stop after the alteration-type
                // check.
                if (docHeader.IsAlterationTypeCancellation)
                {
                    //other validations
                    DocHeaderUtilityILAS.ValidateCancellationRequestDate(docHeader);
                    DocHeaderUtilityILAS.ValidateDispatchDates(docHeader);
                }
            }
        }
        /// <summary>
        /// Submit To UnderWriting
        /// </summary>
        /// <param name="model"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public string SubmitToUnderwriter(PostingDataModel model, OracleCommand command)
        {
            int DocStatus = DOC_STATUS_PENDING;
            // The header is reread from the tables using only the reference key, record type "O"
            // and the proposal document type. The model is then synced from it, so the helpers
            // that follow, such as GetPostingDate and UpdatePostingTag, read the stored document
            // type, alteration type and application id.
            DocumentHeaderModelILAS docHeader = DocHeaderUtilityILAS.GetDocObj(model.PostingDocILAS.ReferenceKey, "O", DOC_TYPE_PROPOSAL, command);
            model.DOC_TYPE = docHeader.DocType;
            model.ALTERATION_TYPE = docHeader.AlterationType;
            model.APPLICATION_ID = docHeader.ApplicationId.ToInt32();
            model.IsAlteration = docHeader.IsAlteration;
            model.PostingDocILAS = docHeader;

            // The posting date is computed before validation, and the same value later becomes
            // POST_DATE, SUBMIT_DATE and the first-submission date in UpdatePostingTag.
            string PostingDate = GetPostingDate(model, command);
            bool IsFinancialDocType = GetFinancial(docHeader, command);
            ValidateDocument(docHeader, IsFinancialDocType, command);

            if (docHeader.IsSubmittedToUnderWriter)
                throw new CustomException("Document Already Submitted to Underwriter");

            ProductSetupDataModel ProductInfo = ProductSetupService.GetProductInfo(docHeader, command);
            if (!ProductInfo.IsActive)
                throw new CustomException("Product is In-Active, Please Revise Proposal");

            // The illustration's sub-product must equal the proposal's sub-product. Otherwise
            // submission stops before anything is written.
            if (docHeader.GetIllustration().SubProductCode != docHeader.SubProductCode)
                throw new CustomException("Product not same on Illustration, Please Revise Illustration First");

            string message = "";

            // With automatic underwriting, the proposal is marked submitted with the standard
            // decision, run through automatic underwriting, and converted straight to a policy
            // ("P") in the same transaction. The final message names the new policy's reference
            // number instead of the submission message.
            if (ProductInfo.AUTO_UNDERWRITING_TAG == "Y")
            {
                InsertClientAddress(docHeader, command);
                int DecisionCode = UNDWT_DECISION_STANDARD;
                message = UpdatePostingTag(model, DecisionCode, DocStatus, PostingDate, command);
                // FromApproveProposal is true only while AutoUnderwritingOfProposal runs on this
                // object and is set back to false afterwards. Code that reads the flag inside that
                // helper can therefore tell this path apart from a normal approval.
                docHeader.FromApproveProposal = true;
                DocHeaderUtilityILAS.AutoUnderwritingOfProposal(model, command);
                docHeader.FromApproveProposal = false;

                // The header is reloaded because UpdatePostingTag and automatic underwriting have
                // written to its rows. CreateDocument must see the stored state, not the copy
                // loaded at the start.
                docHeader = DocHeaderUtilityILAS.GetDocObj(docHeader.ReferenceKey, docHeader.RecordType, docHeader.DocType, command);

                model.PostingDocILAS = docHeader;
                model.ConvertToPolicy = true;
                model.NEW_DOC_TYPE = "P";
                // The expected commencement date comes from the application server clock in
                // dd/MM/yyyy format, not from the cached database sysdate.
                model.ExpectedCommDate = DateTime.Now.ToString("dd/MM/yyyy");
                if (!ProductInfo.IsActive)
                    throw new CustomException("Product is In-Active, Please Revise Proposal");

                DocumentHeaderModelILAS PolicyDoc = DocHeaderUtilityILAS.CreateDocument(model, command);
                message = "PMD no. " + PolicyDoc.RefNo + " Created Successfully";
            }
            else
            {
                // Without automatic underwriting, the automatic medical requirements are inserted
                // first, and their result decides the status. A pending decision moves the
                // document to the requirement status, and any other decision keeps the pending
                // status. Both values are then written by UpdatePostingTag.
                int UnderwritingDecision = new ProposalEntryService().InsertAutoMedicalRequirements(docHeader, command, true);
                if (UnderwritingDecision == UNDWT_DECISION_PENDING) DocStatus = DOC_STATUS_REQUIREMENT;
                InsertClientAddress(docHeader, command);
                message = UpdatePostingTag(model, UnderwritingDecision, DocStatus, PostingDate, command);

                if (docHeader.IsQuotation)
                {
                    // NVL treats a null UW_STATUS as 'Y', so medical rows without a status count
                    // as outstanding. Any row whose status is not C, N or W moves the document to
                    // the requirement status.
                    StringBuilder query = new StringBuilder("select 'y' from IL_DOC_MED_DTL_T ")
                        .Append(DB.GetWhereFromParam(docHeader.GetWhereParams))
                        .Append(" and ").Append(DBSyntax.NVL).Append(@"(UW_STATUS,'Y') not in ('C','N','W') ");
                    DataTable medical = DB.ExecuteQuery(query.ToString(), docHeader.GetWhereParams, command);

                    if (medical.Rows.Count > 0)
                        DocHeaderUtilityILAS.ChangeDocStatus(docHeader, "Changed Due to Pending Requirements on Submit", DOC_STATUS_REQUIREMENT, null, command);

                    // Both sums are NVL'd to 0, so a document without loading rows gives 0 and
                    // skips the loading step. The same query text runs twice: column 0 gives the
                    // loading total and column 1 gives the modal total.
                    query = new StringBuilder("select ");
                    query.Append(DBSyntax.NVL).Append(@"(sum(LOADING_CONTRIBUTION),0) ");
                    query.Append(@",").Append(DBSyntax.NVL).Append(@"(sum(LOADING_CONTRIBUTION_MODAL),0) ");
                    query.Append(" from TK_ILL_DOC_LOADING ").Append(DB.GetWhereFromParam(docHeader.GetWhereParams));
                    double Batotal = Convert.ToDouble(DB.ExecuteQuery(query.ToString(), docHeader.GetWhereParams, command).Rows[0][0].ToString());
                    double modalBatotal = Convert.ToDouble(DB.ExecuteQuery(query.ToString(), docHeader.GetWhereParams, command).Rows[0][1].ToString());
                    // A non-zero loading total runs the after-loading process against the basic
                    // benefit code and then forces the sub-standard decision. BenefitCode is
                    // overwritten on the in-memory header only for that call.
                    if (Batotal != 0)
                    {
                        docHeader.BenefitCode = docHeader.BasicBenefitCode;
                        new UnderwritingEntryService().LoadingAfterProcess(docHeader, Batotal, modalBatotal, command, false);
                        DocHeaderUtilityILAS.ChangeDocDecision(docHeader, "Decision Changed during Convert to Proposal due to Loading Found", UNDWT_DECISION_SUB_STANDARD, false, "", null, command);
                    }

                }
            }
            return message;
        }
        public void DeleteNotCompletedRequirements(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            StringBuilder sql = new StringBuilder(" delete from IL_DOC_MED_DTL_HIST_T ");
            sql.Append(doc.GetWhereCond);
            sql.Append(@" and UW_DTL_CODE not in (select UW_DTL_CODE from IL_DOC_MED_DTL_CHLD_T ");
            sql.Append(doc.GetWhereCond);
            sql.Append(@" and UW_STATUS='C' ").Append(")");
            DB.ExecuteDML(sql.ToString(), command);

            sql = new StringBuilder(" delete from IL_DOC_MED_DTL_CHLD_T ");
            sql.Append(doc.GetWhereCond);
            sql.Append(@" and nvl(UW_STATUS,'N') <> 'C' ");
            DB.ExecuteDML(sql.ToString(), command);

            sql = new StringBuilder(" delete from IL_DOC_MED_DTL_T ");
            sql.Append(doc.GetWhereCond);
            sql.Append(@" and COMPLETION_DATE is null ");
            DB.ExecuteDML(sql.ToString(), command);
        }

        public void ProcessForAlteration(DocumentHeaderModelILAS docHeader, DocAllocationService ServiceAllocation, PostingDataModel model, string PostingDate, OracleCommand command)
        {
            ServiceAllocation.EndorsementNo = Convert.ToInt32(docHeader.EndorsementNo);
            AlterationServiceILAS ServiceAlteration = new AlterationServiceILAS();
            ServiceAllocation.AlterationObj = docHeader;
            ServiceAllocation.AlterationType = DocHeaderUtilityILAS.GetAlterationTypeDesc(docHeader.OrgId, Convert.ToInt32(docHeader.ApplicationId), docHeader.AlterationType, command);
            model.ALTERATION_TYPE_DESC = ServiceAllocation.AlterationType;
            model.ALTERATION_TYPE = docHeader.AlterationType;
            DocumentHeaderModelILAS ParentDocObj = docHeader.GetDocOnIssueCountOne(command);
            // When the base document (issue count one) is lapsed and the alteration is not a
            // reinstatement, a copy of the parent is forced to issue 1, endorsement 0 and the
            // requested alteration type. That copy is used to ask whether the alteration is
            // financial, and a financial one throws. Non-financial alterations on lapsed documents
            // continue.
            if (ParentDocObj.IsStatusLapsed && !docHeader.IsAlterationTypeReinstatement)
            {
                ParentDocObj.IssueCount = "1";
                ParentDocObj.EndorsementNo = "0";
                ParentDocObj.AlterationType = docHeader.AlterationType;
                bool Finanacial = DocHeaderUtilityILAS.IsFinancialAlteration(ParentDocObj, command);
                if (Finanacial)
                    throw new CustomException("PMD is Lapsed, Only Reinstatement Alteration is Allowed");
            }

            // The global last day-end date is always read first. When ALT_DAY_END_CHECK is not
            // "Y", it is replaced by the day-end date for the parent document, so the cut-off then
            // follows that document rather than the system-wide run.
            bool AlterationDayEndCheck = CacheManager.GetReserveWord("ALT_DAY_END_CHECK") == "Y";
            var LastDayEndDate = new ProposalEntryService().GetLastDayEndDate(command);
            if (!AlterationDayEndCheck)
                LastDayEndDate = new ProposalEntryService().GetLastDayEndDate(command, ParentDocObj);
            //day end check
            if (!string.IsNullOrEmpty(LastDayEndDate))
            {
                // The day-end date is parsed as dd-MMM-yyyy and the alteration date as dd/MM/yyyy.
                // Only a day-end date strictly later than the alteration date throws, so an
                // alteration dated on the last day-end day is accepted. An empty day-end date
                // skips the check.
                if (LastDayEndDate.ToDateTime("dd-MMM-yyyy").Value > docHeader.AlterationDate.ToDateTime("dd/MM/yyyy").Value)
                    throw new CustomException("Not a Valid Effective Date. Day End Run for " + docHeader.AlterationDate);
            }


            // The first matching type wins, so the order of these tests matters. A document
            // matching none of them runs no type-specific posting process, but still gets the
            // alteration message below.
            if (docHeader.IsAlteration && docHeader.IsAlterationTypePaidUpRequested)
                ServiceAlteration.PostingProcessForAlterationPaidUp(docHeader, ServiceAllocation, model, PostingDate, command);
            else if (docHeader.IsAlteration && docHeader.IsAlterationTypeCancellation)
                ServiceAlteration.PostingProcessForAlterationCancellation(docHeader, ServiceAllocation, model, PostingDate, command);
            else if (docHeader.IsAlteration && docHeader.IsAlterationTypeReinstatement)
                ServiceAlteration.PostingProcessForAlterationReinstatement(docHeader, ServiceAllocation, model, PostingDate, command);
            else if (docHeader.IsAlteration && docHeader.IsAlterationTypePMDRelease)
                ServiceAlteration.PostingProcessForAlterationPMDRelease(docHeader, ServiceAllocation, model, PostingDate, command);
            else if (docHeader.IsAlteration && docHeader.IsAlterationTypeFundChange)
                ServiceAlteration.PostingProcessForAlterationFundChange(docHeader, ServiceAllocation, model, PostingDate, command);
            else if (docHeader.IsAlteration && docHeader.IsAlterationAddRemoveExclusionCondition)
                ServiceAlteration.PostingProcessForAlterationAddRemoveExc(docHeader, ServiceAllocation, model, PostingDate, command);
            else if (docHeader.IsAlteration && (docHeader.IsAlterationTypeAssigneeInformationChange || docHeader.IsAlterationTypeAssigneeInformationDelete))
                ServiceAlteration.PostingProcessForAlterationAssigneeInformationChange(docHeader, ServiceAllocation, model, PostingDate, command);
            else if (docHeader.IsAlteration && docHeader.IsAlterationTypeUnitAdjustment)
                ServiceAlteration.PostingProcessForAlterationUnitAdjustment(docHeader, ServiceAllocation, model, PostingDate, command);
            else if (docHeader.IsAlteration && (docHeader.IsAlterationTypeNonFinancialChange || DocHeaderUtilityILAS.IsFinancialActivity(docHeader, command)))
                ServiceAlteration.PostingProcessForAlterationNonFinancial(docHeader, ServiceAllocation, model, PostingDate, command);


            // The alteration SMS and email are sent on every path through this method, including
            // when no alteration branch matched.
            DocMessagingService.SendAlterationSMSAndEmail(docHeader, command);
        }
        static void ResetSuspenseAmounts(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            OracleParameter[] updateParams = new OracleParameter[4];
            updateParams[0] = new OracleParameter("ADVANCE_AMOUNT", "0");
            updateParams[1] = new OracleParameter("TOPUP_AMOUNT", "0");
            updateParams[2] = new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName());
            updateParams[3] = new OracleParameter("LAST_UPDATE_DATE", DateTime.Now);

            DB.UpdateRecord("IL_DOC_HEADER_T", updateParams, doc.GetWhereParams, command);
        }

        /// <summary>
        /// Main Posting Process Document Based
        /// </summary>
        /// <param name="model"></param>
        /// <param name="command"></param>
        public string CallPostingProcess(PostingDataModel model, OracleCommand command)
        {

            DataTable dt = GetDocData(model, command);
            DataRow dr = dt.Rows[0];
            string RefNo = null;
            // The posting date starts as the cached sysdate date part, and a simulator date on the
            // model replaces it. For underwriting it is recomputed below, after the model holds
            // the document's org, branch and application.
            string PostingDate = GetSysdate(command);
            if (!string.IsNullOrEmpty(model.PostingDateSimulator))
                PostingDate = model.PostingDateSimulator;


            DocAllocationService ServiceAllocation = new DocAllocationService();
            ServiceAllocation.RunProcessWithAcounting = model.RunProcessWithAcounting;
            ServiceAllocation.FromPostingInternal = true;
            // The matrix variable cache is cleared before every posting run, so values resolved
            // for a previous document are not reused for this one.
            AccountingMatrixService.ClearVariablesCache();

            if (model.MODULE_CODE == MODULE_UNDERWRITING)
            {
                RefNo = dr["DOC_REFERENCE_NO"].ToString();
                model.REF_NO = RefNo;
                model.DOC_TYPE = dr["DOCUMENT_TYPE"].ToString();
                // A missing document type raises a plain Exception, not a CustomException. The UI
                // entry point therefore rethrows it without the "Unable to Post Ref No." prefix.
                if (string.IsNullOrEmpty(model.DOC_TYPE)) throw new Exception("DOC_TYPE not set ");
                DocumentHeaderModelILAS docHeader = DocHeaderUtilityILAS.GetDocObj(model.PostingDocILAS.ReferenceKey, "O", model.DOC_TYPE, command);

                // The client check runs before the posted check. A second unconverted submitted
                // quotation for the same client blocks posting even of a document that would
                // otherwise pass.
                ValidateDocumentPostingForClient(docHeader, command);

                DocumentHeaderModelILAS ParentDocObj = docHeader.GetDocOnIssueCountOne(command);

                if (docHeader.IsPosted)
                    throw new CustomException("Document Already Posted");

                model.ORG_ID = docHeader.OrgId;
                model.BRANCH_ID = docHeader.BranchId;
                model.DOC_TYPE = docHeader.DocType;
                model.ALTERATION_TYPE = docHeader.AlterationType;
                model.IsAlteration = docHeader.IsAlteration;
                model.APPLICATION_ID = Convert.ToInt32(docHeader.ApplicationId);
                model.PostingDocILAS = docHeader;

                // The freezed-period posting date needs the org, branch and application copied
                // onto the model just above, so it is computed only after those assignments. A
                // simulator date still overrides it.
                PostingDate = GetPostingDate(model, command);
                if (!string.IsNullOrEmpty(model.PostingDateSimulator))
                    PostingDate = model.PostingDateSimulator;

                bool IsFinancialDocType = GetFinancial(docHeader, command);
                bool IsCharges = GetCharges(docHeader, command);


                ValidateDocument(docHeader, IsFinancialDocType, command);
                ValidateBeneficiaryPercentage(model, docHeader, IsFinancialDocType, command);

                if (!docHeader.IsAlteration)
                {
                    // First posting of a policy moves the proposal's suspense onto the policy. The
                    // model is switched to the proposal for the matrix calls and switched back to
                    // the policy afterwards, because CallMatrix reads the posting document and
                    // keys from the model.
                    if (docHeader.IsPolicy)
                    {
                        ServiceAllocation.FromPMDPosting = true;
                        DocumentHeaderModelILAS ProposalParentDocObj = docHeader.GetProposal(command).GetDocOnIssueCountOne(command);

                        // A proposal with no regular suspense amount cannot be turned into a
                        // posted policy, so posting stops before any accounting runs.
                        if (ProposalParentDocObj.SuspenseAmountRegular == 0)
                            throw new CustomException("Suspense Not Found on Proposal ");

                        // The proposal object is forced to issue count 1 and endorsement 0, and
                        // its POLICY_YEAR dimension is set to that issue count, so the matrix
                        // entries are posted against policy year 1.
                        ProposalParentDocObj.IssueCount = "1";
                        ProposalParentDocObj.EndorsementNo = "0";
                        ProposalParentDocObj.Dimensions.POLICY_YEAR = ProposalParentDocObj.IssueCount;
                        model.REF_NO = ProposalParentDocObj.RefNo;
                        model.DOC_TYPE = ProposalParentDocObj.DocType;
                        model.APPLICATION_ID = Convert.ToInt32(ProposalParentDocObj.ApplicationId);
                        model.TAKAFUL_TYPE = ProposalParentDocObj.InsuType;
                        model.PostingDocILAS = ProposalParentDocObj;
                        DocHeaderUtilityILAS.CallMatrix(model, ProposalParentDocObj, "ULIP_PROPOSAL_TO_POLICY_SUSPENSE", command);
                        if (IsCharges)
                            DocHeaderUtilityILAS.CallMatrix(model, ProposalParentDocObj, "ULIP_STAMP_DUTY", command);

                        // The proposal's advance and top-up amounts are zeroed in the table after
                        // the transfer matrices have run. The in-memory ProposalParentDocObj still
                        // holds the amounts read earlier, and the next two calls move exactly
                        // those values onto the policy.
                        ResetSuspenseAmounts(ProposalParentDocObj, command);

                        ServiceAllocation.UpdateRegularSuspenseAmount(ParentDocObj, ProposalParentDocObj.SuspenseAmountRegular, command, true);
                        ServiceAllocation.UpdateTopUpSuspenseAmount(ParentDocObj, ProposalParentDocObj.SuspenseAmountTopUp, command, true);

                        // The policy's suspense amounts are reread from the tables after the
                        // transfer, so the allocation steps below use the stored values and not
                        // the stale in-memory ones.
                        ParentDocObj.SuspenseAmountRegular = DocAllocationService.GetRegularSuspenseAmount(ParentDocObj, command);
                        ParentDocObj.SuspenseAmountTopUp = DocAllocationService.GetTopUpAmount(ParentDocObj, command);

                        // The model points back at the policy base document, with the policy's
                        // document type, so the installment, allocation and posting-tag steps all
                        // act on the policy.
                        model.REF_NO = ParentDocObj.RefNo;
                        model.DOC_TYPE = docHeader.DocType;
                        model.PostingDocILAS = ParentDocObj;

                        // Records the face value with the remark "From 1st Posting" as the
                        // starting point of the policy's face value history.
                        FaceValueDataModel model0 = new FaceValueDataModel();
                        model0.SumCovered = DocHeaderUtilityILAS.GetFaceValue(ParentDocObj, command);
                        model0.Remarks = "From 1st Posting";
                        DocHeaderUtilityILAS.InsertFaceValueHistory(ParentDocObj, model0, command);
                    }

                    // The order matters. Top-up is allocated first, the allocation data is
                    // deleted, and the installments are recreated and copied into the allocation
                    // installments. The monthly process then runs on that freshly built schedule
                    // from the posting date.
                    ServiceAllocation.AutoAllocateTopUp(ParentDocObj, command);
                    ServiceAllocation.DeleteData(ParentDocObj, true, command);

                    ServiceAllocation.CreateInstallments(ParentDocObj, command, true);
                    ServiceAllocation.CopyDocInstallmentsToAllocationInstallments(ParentDocObj, command);

                    string Date = PostingDate;
                    if (!string.IsNullOrEmpty(model.PostingDateSimulator))
                        Date = model.PostingDateSimulator;
                    ServiceAllocation.PostingDatePMD = Date;
                    // PostingDatePMD and the monthly process both receive the same date: the
                    // freezed-period posting date, or the simulator date when the model has one.
                    ServiceAllocation.RunMonthlyProcess(ParentDocObj, Date, true, command, false);
                }
                else
                {
                    // Alterations skip the installment rebuild. They run the type-specific
                    // alteration process and then copy the correspondence addresses into the
                    // client's entity addresses.
                    ProcessForAlteration(docHeader, ServiceAllocation, model, PostingDate, command);
                    InsertClientAddress(docHeader, command);//insert client address from back office
                }

                model.PostingDocILAS = docHeader;

            }
            // Called with decision 0 and status 0, so the quotation decision logic in
            // UpdatePostingTag applies only to submissions, not to this posting path.
            return UpdatePostingTag(model, PostingDate, command);
        }
        public int GetEntityAddressMaxSerialNo(int orgId, string entityType, string entityCode, string addressType, OracleCommand command)
        {
            StringBuilder sql = new StringBuilder("select " + DBSyntax.IsNull("max(" + DBSyntax.GetStringAsNumber("SERIAL_NO") + ")", "0") + "+1 from ENTITY_ADDRESS_T ");
            sql.Append("where ORG_ID=:ORG_ID AND ENTITY_TYPE=:ENTITY_TYPE AND ENTITY_CODE=:ENTITY_CODE AND ADDRESS_TYPE=:ADDRESS_TYPE");

            OracleParameter[] param = new OracleParameter[4];
            param[0] = new OracleParameter("ORG_ID", orgId);
            param[1] = new OracleParameter("ENTITY_TYPE", entityType);
            param[2] = new OracleParameter("ENTITY_CODE", entityCode);
            param[3] = new OracleParameter("ADDRESS_TYPE", addressType);
            return DB.ExecuteQuery(sql.ToString(), param, command).Rows[0][0].ToString().ToInt32();
        }
        /// <summary>
        /// Call from Back Office Add Client Address on posting via ADDRESS_TYPE
        /// </summary>
        /// <param name="docObj"></param>
        /// <param name="command"></param>
        public void InsertClientAddress(DocumentHeaderModelILAS docObj, OracleCommand command)
        {
            StringBuilder sql = new StringBuilder("select * from IL_DOC_ADDRESS_T ");
            sql.Append(docObj.GetWhereCond);
            DataTable dt = DB.ExecuteQuery(sql.ToString(), command);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow item in dt.Rows)
                {
                    string EntityType = "CLT";//aet type for Client
                    string EntityCode = item["CLIENT_CODE"].ToString();
                    string AddressType = item["ADDRESS_TYPE"].ToString();
                    string Address = item["ADDRESS_DESCRIPTION"].ToString();
                    string Country = item["COUNTRY_CODE"].ToString();
                    string State = item["STATE_CODE"].ToString();
                    string City = item["CITY_CODE"].ToString();
                    string ZipCode = item["ZIP_CODE"].ToString();
                    string Correspondence = item["CORRESPONDENCE_TAG"].ToString();
                    if (Correspondence == "Y")
                    {
                        sql = new StringBuilder("delete from ENTITY_ADDRESS_T where ORG_ID=:ORG_ID AND ENTITY_TYPE=:ENTITY_TYPE AND ENTITY_CODE=:ENTITY_CODE AND ADDRESS_TYPE=:ADDRESS_TYPE");
                        OracleParameter[] deleteParams = new OracleParameter[4];
                        deleteParams[0] = new OracleParameter("ORG_ID", docObj.OrgId);
                        deleteParams[1] = new OracleParameter("ENTITY_TYPE", EntityType);
                        deleteParams[2] = new OracleParameter("ENTITY_CODE", EntityCode);
                        deleteParams[3] = new OracleParameter("ADDRESS_TYPE", AddressType);
                        DB.ExecuteDML(sql.ToString(), deleteParams, command);
                        // The serial lookup runs after the delete with the same four filters, so
                        // it sees no remaining rows for this key and gives 1 for each replaced
                        // address.
                        int SerialNo = GetEntityAddressMaxSerialNo(docObj.OrgId, EntityType, EntityCode, AddressType, command);
                        sql = new StringBuilder("insert into ENTITY_ADDRESS_T(SERIAL_NO,ORG_ID,ENTITY_TYPE,ENTITY_CODE,ADDRESS_TYPE,ADDRESS1,COUNTRY_CODE,STATE_CODE,CITY_CODE,ZIP_CODE,CREATED_BY,CREATION_DATE) VALUES(");
                        sql.Append(":SERIAL_NO ,:ORG_ID ,:ENTITY_TYPE ,:ENTITY_CODE ,:ADDRESS_TYPE, :ADDRESS1 ,:COUNTRY_CODE,:STATE_CODE,:CITY_CODE,:ZIP_CODE,:CREATED_BY," + DBSyntax.GetSysdateSyntax() + ")");
                        OracleParameter[] insertParams = new OracleParameter[11];
                        insertParams[0] = new OracleParameter("SERIAL_NO", SerialNo.ToString());
                        insertParams[1] = new OracleParameter("ORG_ID", docObj.OrgId.ToString());
                        insertParams[2] = new OracleParameter("ENTITY_TYPE", EntityType);
                        insertParams[3] = new OracleParameter("ENTITY_CODE", EntityCode);
                        insertParams[4] = new OracleParameter("ADDRESS_TYPE", AddressType);
                        insertParams[5] = new OracleParameter("ADDRESS1", Address);
                        insertParams[6] = new OracleParameter("COUNTRY_CODE", Country);
                        insertParams[7] = new OracleParameter("STATE_CODE", State);
                        insertParams[8] = new OracleParameter("CITY_CODE", City);
                        insertParams[9] = new OracleParameter("ZIP_CODE", ZipCode);
                        insertParams[10] = new OracleParameter("CREATED_BY", UserGlobals.GetUserName());
                        DB.ExecuteDML(sql.ToString(), insertParams, command);
                    }
                }
            }
        }
        /// <summary>
        /// Validation if already one unposted document is available
        /// </summary>
        /// <param name="model"></param>
        /// <param name="command"></param>
        public void ValidateDocumentPostingForClient(DocumentHeaderModelILAS model, OracleCommand command)
        {
            bool ValidDocument = false;
            StringBuilder sql = new StringBuilder("select count(*) from IL_DOC_HEADER_T WHERE DOCUMENT_TYPE='Q' AND CLIENT_CODE=:CLIENT_CODE AND ORG_ID=:ORG_ID AND APPLICATION_ID=:APPLICATION_ID ");
            sql.Append("AND SUBMIT_TAG='Y' AND CONVERT_TAG IS NULL and CANCEL_TAG IS NULL");
            OracleParameter[] param = new OracleParameter[3];
            param[0] = new OracleParameter("ORG_ID", model.OrgId);
            param[1] = new OracleParameter("CLIENT_CODE", model.ClientCode);
            param[2] = new OracleParameter("APPLICATION_ID", model.AppId);
            DataTable dt = DB.ExecuteQuery(sql.ToString(), param, command);
            if (dt.Rows.Count > 0)
            {
                // count(*) always returns one row. The null guard only matters if that value is
                // null, and in that case ValidDocument stays false and posting is refused.
                if (dt.Rows[0][0] != DBNull.Value)
                    ValidDocument = dt.Rows[0][0].ToString().ToInt32() == 0;//no record found
            }

            if (!ValidDocument)
                throw new CustomException("Can not post document. Unposted document for this client already exist.");
        }
        /// <summary>
        /// Call from UI for call posting process
        /// </summary>
        /// <param name="model"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public string Post(PostingDataModel model, DocumentHeaderModelILAS doc, bool RunWithoutAccounting, string PostingDate, OracleCommand command)
        {
            string message = "";
            model.PostingDocILAS = doc;
            model.RunProcessWithAcounting = true;
            model.PostingDateSimulator = PostingDate;
            // RunWithoutAccounting only switches the flag off. CallPostingProcess copies it to
            // DocAllocationService.RunProcessWithAcounting.
            if (RunWithoutAccounting)
                model.RunProcessWithAcounting = false;

            // GetDocData must return at least one row for the model's keys. Otherwise reading
            // Rows[0] throws before any posting starts.
            var dt = GetDocData(model, command);
            DataRow dr = dt.Rows[0];
            string Ref_No = dr["DOC_REFERENCE_NO"].ToString();
            string DocumentType = dr["DOCUMENT_TYPE"].ToString();
            int OrgId = Convert.ToInt32(model.ORG_ID);

            int BranchId = Convert.ToInt32(model.BRANCH_ID);
            // Quotations have their names validated and are submitted. The document is then
            // reloaded so the optional provisional receipt and the submit notification use the
            // stored state. The "P" supervisor history row is written against the document as
            // passed in.
            if (doc.IsQuotation)
            {
                DocHeaderUtilityILAS.ValidateNames(doc, command);
                message = SubmitToUnderwriter(model, command);

                var doc1 = DocHeaderUtilityILAS.GetDocObj(model.PostingDocILAS.ReferenceKey, "O", model.PostingDocILAS.DocType, command);
                if (model.PR_ENABLE)
                {
                    CreatePrFromComplianceCheck(doc1, command);
                }
                InsertSupervisorApprovalHistory(doc, "Document Authorized", "P", command);
                DocMessagingService.SendProposalSubmitSMSAndEmail(doc1, command);

            }
            else
            {
                // After posting, the document is reloaded by reference key, and the post
                // notification goes out only when the reloaded document is a policy. Alterations
                // and other types get no message here.
                message = CallPostingProcess(model, command);
                DocumentHeaderModelILAS doc0 = DocHeaderUtilityILAS.GetDocObj(model.PostingDocILAS.ReferenceKey, "O", model.PostingDocILAS.DocType, command);
                if (doc0.IsPolicy)
                    DocMessagingService.SendPolicyPostSMSAndEmail(doc0, command);
            }


            return message;
        }
        /// <summary>
        /// Post call For posting from UI
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DocAfterPostDataModel Post(PostingDataModel model)
        {
            string message = "";
            CommonParamsDataModelForPost param = model.ParamsPost;
            DocumentHeaderModelILAS doc = new DocumentHeaderModelILAS()
            {
                OrgId = Convert.ToInt32(param.o),
                BranchId = Convert.ToInt32(param.p2),
                MainProductCode = Convert.ToInt32(param.p3),
                SubProductCode = Convert.ToInt32(param.p12),
                InsuType = param.p4,
                DocType = param.p5,
                DocNo = param.p6,
                RecordType = param.p7,
                Year = param.p8,
                IssueCount = param.p9,
                EndorsementNo = param.p10,
                ApplicationId = param.p11,
                RefNo = param.p13
            };
            try
            {
                TransactionHandler transaction = new TransactionHandler();
                transaction.PrintTransactionErrorLog = true;
                TransactionHandler.TransactionBody body = delegate (OracleCommand command)
                {
                    // The document is posted without accounting only when the parameter equals the
                    // literal "WTA". Any other value, null included, posts with accounting.
                    Post(model, doc, param.p15 == "WTA", param.p16, command);
                };

                transaction.ExecuteTransaction(body);

            }
            catch (CustomException ex)
            {
                throw new CustomException("Unable to Post Ref No. " + model.REF_NO + ", " + ex.Message);
            }
            catch (Exception)
            {
                throw;
            }
            // The after-post data is gathered only after the transaction body has finished. It is
            // read through helpers that take no command, so it reflects what the transaction
            // wrote.
            DocAfterPostDataModel data = GetAfterPostData(doc, message);
            return data;
        }
        /// <summary>
        /// Bulk Posting Call at First Posting (PMD)
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DocAfterPostDataModel BulkPost(PostingDataModel model)
        {
            var bulkPoster = new Controllers.ILAS.BulkPMDPostingService();
            var DTO = new BulkPMDPostingDTO
            {
                FromDate = model.FROM_DATE,
                ToDate = model.TO_DATE,
                OrgId = model.ORG_ID,
                ProcessId = model.PROCESS_ID,
                ProcessDate = model.PROCESS_DATE,
            };

            DataTable unpostedPolicies = bulkPoster.GetUnpostedPolicies(DTO);

            if (unpostedPolicies.Rows.Count > 0)
            {
                List<DocAfterPostDataModel> postedData = new List<DocAfterPostDataModel>();

                foreach (DataRow row in unpostedPolicies.Rows)
                {
                    var doc = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(row["DOC_REFERENCE_KEY"].ToString());

                    try
                    {
                        DTO.DocReferenceKey = doc.ReferenceKey;
                        // The reference key is split on commas, and the twelve parts map
                        // positionally to ORG_ID, BRANCH_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE,
                        // TAKAFUL_TYPE, DOCUMENT_TYPE, RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT,
                        // ENDORSEMENT_NO, APPLICATION_ID and DOCUMENT_NO. A key with fewer than
                        // twelve parts throws IndexOutOfRangeException, which the general catch
                        // records as an error for that policy.
                        var referencedKeys = doc.ReferenceKey.Split(',');
                        model.keys = new Dictionary<string, string>
                        {
                            { "ORG_ID", referencedKeys[0]},
                            { "BRANCH_ID", referencedKeys[1]},
                            { "MAIN_PRODUCT_CODE", referencedKeys[2]},
                            { "SUB_PRODUCT_CODE", referencedKeys[3]},
                            { "TAKAFUL_TYPE", referencedKeys[4]},
                            { "DOCUMENT_TYPE", referencedKeys[5]},
                            { "RECORD_TYPE", referencedKeys[6]},
                            { "DOCUMENT_YEAR", referencedKeys[7]},
                            { "ISSUE_COUNT", referencedKeys[8]},
                            { "ENDORSEMENT_NO", referencedKeys[9]},
                            { "APPLICATION_ID", referencedKeys[10]},
                            { "DOCUMENT_NO", referencedKeys[11]},
                        };


                        // A separate transaction per policy means one policy's failure leaves the
                        // others unaffected.
                        TransactionHandler transaction = new TransactionHandler();
                        transaction.PrintTransactionErrorLog = true;

                        TransactionHandler.TransactionBody body = delegate (OracleCommand command)
                        {

                            Post(model, doc, true, model.PROCESS_DATE, command);
                        };
                        transaction.ExecuteTransaction(body);

                        var successMessage = "Successfully posted";
                        // Only the success path passes the process date and the current user to
                        // the detail update. Error updates pass just the message and the two
                        // status flags.
                        bulkPoster.UpdateBulkPostingDetail(DTO, successMessage, "S", "Y", DTO.ProcessDate, UserGlobals.GetUserName());
                        postedData.Add(GetAfterPostData(doc, successMessage));
                    }
                    catch (CustomException ex)
                    {
                        // Business errors reuse the "Unable to Post Ref No." prefix with
                        // model.REF_NO, which holds whatever the last posting call set on the
                        // shared model.
                        var errorMessage = "Unable to Post Ref No. " + model.REF_NO + ", " + ex.Message;

                        bulkPoster.UpdateBulkPostingDetail(DTO, errorMessage, "E", "N");
                        postedData.Add(new DocAfterPostDataModel { message = errorMessage });
                    }
                    catch (Exception ex)
                    {
                        var errorMessage = "An error occurred: " + ex.Message;
                        bulkPoster.UpdateBulkPostingDetail(DTO, errorMessage, "E", "N");
                        postedData.Add(new DocAfterPostDataModel { message = errorMessage });
                    }
                }

                bulkPoster.UpdateProcessTagHeader(DTO);
                // Results for every policy are collected, but only the first one is returned. When
                // at least one policy was found, the caller sees the first policy's message or
                // data.
                return postedData.FirstOrDefault();

            }
            else
            {
                return new DocAfterPostDataModel { message = "No pending policies found for posting." };
            }
            
        }
        /// <summary>
        /// With a null document, only the message is returned. Otherwise the DataSet holds
        /// installments, product riders, saved riders, saved loadings and lookups, with the unit
        /// allocations alongside. None of these calls takes a command, so they run outside the
        /// caller's transaction.
        /// </summary>
        public DocAfterPostDataModel GetAfterPostData(DocumentHeaderModelILAS model, string message)
        {
            DocAfterPostDataModel data = new DocAfterPostDataModel();

            if (model == null)
            {
                data.message = message;
                return data;
            }
            ProposalEntryService ServiceProposalEntry = new ProposalEntryService();
            CommonParamsILASService CommonService = new CommonParamsILASService();

            DataSet ds = new DataSet();
            List<DataSet> lst = new List<DataSet>();

            DataTable dt_Installment = ServiceProposalEntry.GetInstallments(model, false);
            dt_Installment.TableName = "Installments";

            // The rider table is copied because a DataTable that already belongs to one DataSet
            // cannot be added to another. The copy is renamed so that every table in ds has a
            // distinct name.
            DataTable dt_ProductRider = CommonService.GetProductRiders(new ProductDTO
            {
                OrgId = model.OrgId,
                AppId = model.AppId,
                SubProductCode = model.SubProductCode
            }).Tables["RidersData"].Copy();
            dt_ProductRider.TableName = "ProductRiders";

            DataTable dt_SavedRiders = DocHeaderUtilityILAS.GetSavedRiders(model);
            dt_SavedRiders.TableName = "SavedRiders";

            DataTable dt_SavedLoadings = DocHeaderUtilityILAS.GetSavedLoadings(model);
            dt_SavedLoadings.TableName = "SavedLoadings";

            CommonParamsDataModel CommParams = new CommonParamsDataModel
            {
                OrgId = model.OrgId,
                DocType = model.DocType,
                BranchId = model.BranchId,
                MainProductCode = model.MainProductCode,
                AppId = Convert.ToInt32(model.ApplicationId),
                TakafulType = model.InsuType,
                DocNo = model.DocNo
            };
            DataTable dt_Lookup = ServiceProposalEntry.GetLookUp(CommParams);
            dt_Lookup.TableName = "LookUp";

            ds.Tables.Add(dt_Installment);
            ds.Tables.Add(dt_ProductRider);
            ds.Tables.Add(dt_SavedRiders);
            ds.Tables.Add(dt_SavedLoadings);
            ds.Tables.Add(dt_Lookup);

            data.data = ds;
            data.UnitAllocations = ServiceProposalEntry.GetUnitAllocation(model);
            data.message = message;

            return data;
        }
        #endregion

        #region For Locking Document
        /// <summary>
        /// Not Allow for the Cancelled Document to Lock
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="command"></param>
        public static void IsValidDocument(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            if (doc.IsCancelled)
                throw new CustomException("Document is Cancelled");
        }
        /// <summary>
        /// Validation For Payer Mandatory Fields
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="command"></param>
        public static void ValidateOwnerInformation(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            StringBuilder sql = new StringBuilder("select count(*) from IL_DOC_CLIENT_T ");
            sql.Append(DB.GetWhereFromParam(doc.GetWhereParams));
            sql.Append(" and ENTRY_TYPE= 'PY' ");
            DataTable dt = DB.ExecuteQuery(sql.ToString(), doc.GetWhereParams, command);
            if (dt.Rows[0][0].ToString().ToInt32() == 0)
            {
                throw new CustomException("Please Fill Profile Details on Owner Tab.");
            }


            sql = new StringBuilder("select count(*) from IL_DOC_CLIENT_PERS_INFO_T ");
            sql.Append(DB.GetWhereFromParam(doc.GetWhereParams));
            sql.Append(" and CLIENT_CODE='" + doc.PayerCode + "' ");
            DataTable dt1 = DB.ExecuteQuery(sql.ToString(), doc.GetWhereParams, command);
            if (dt1.Rows[0][0].ToString().ToInt32() == 0)
            {
                throw new CustomException("Please fill Personal details on Owner Tab.");
            }

            sql = new StringBuilder("select count(*) from IL_DOC_CLIENT_PROF_INFO_T ");
            sql.Append(DB.GetWhereFromParam(doc.GetWhereParams));
            sql.Append(" and CLIENT_CODE='" + doc.PayerCode + "' ");
            DataTable dt2 = DB.ExecuteQuery(sql.ToString(), doc.GetWhereParams, command);
            if (dt2.Rows[0][0].ToString().ToInt32() == 0)
            {
                throw new CustomException("Please fill Occupational details on Owner Tab.");
            }
            // Bank details are required only when the partner's IS_BANK_ACC_MANDATORY flag is
            // exactly "Y".
            if (CheckParnterBankMandatory(doc, command))
            {
                sql = new StringBuilder("select count(*) from IL_DOC_CLIENT_BANK_T ");
                sql.Append(DB.GetWhereFromParam(doc.GetWhereParams));
                sql.Append(" and CLIENT_CODE='" + doc.PayerCode + "' ");
                DataTable dt3 = DB.ExecuteQuery(sql.ToString(), doc.GetWhereParams, command);
                if (dt3.Rows[0][0].ToString().ToInt32() == 0)
                {
                    throw new CustomException("Please fill Bank details on Owner Tab.");
                }
            }
            sql = new StringBuilder("select count(*) from IL_DOC_ADDRESS_T ");
            sql.Append(DB.GetWhereFromParam(doc.GetWhereParams));
            sql.Append(" and CLIENT_CODE='" + doc.PayerCode + "' ");
            DataTable dt4 = DB.ExecuteQuery(sql.ToString(), doc.GetWhereParams, command);
            if (dt4.Rows[0][0].ToString().ToInt32() == 0)
            {
                throw new CustomException("Please fill Address details on Owner Tab.");
            }
            sql = new StringBuilder("select COMMUNICATION_CHANNEL, EMAIL from IL_DOC_CONTACT_T ");
            sql.Append(DB.GetWhereFromParam(doc.GetWhereParams));
            sql.Append(" and CLIENT_CODE='" + doc.PayerCode + "' ");
            DataTable dtContact = DB.ExecuteQuery(sql.ToString(), doc.GetWhereParams, command);
            if (dtContact.Rows.Count == 0)
            {
                throw new CustomException("Please fill Contact details.");
            }

            var dr = dtContact.Rows[0];
            string CommType = dr["COMMUNICATION_CHANNEL"].ToString();
            string Email = dr["EMAIL"].ToString();
            if (string.IsNullOrEmpty(CommType))
                throw new CustomException("Communication Channel not Selected in Contact Details");

            // An email address is required only when the communication channel is "E". Other
            // channels pass with an empty email.
            if (!string.IsNullOrEmpty(CommType) && CommType == "E" && string.IsNullOrEmpty(Email))
            {
                throw new CustomException("Please fill Contact details (with Email).");
            }

            string FamilyHistory = CacheManager.GetReserveWord("MANDATORY_FAMILY_HISTORY");
            if (FamilyHistory == "Y")
            {
                sql = new StringBuilder("select count(*) from IL_DOC_CLIENT_FAM_HIST_T ");
                sql.Append(DB.GetWhereFromParam(doc.GetWhereParams));
                sql.Append(" and CLIENT_CODE='" + doc.PayerCode + "' ");
                DataTable dtFH = DB.ExecuteQuery(sql.ToString(), doc.GetWhereParams, command);
                if (dtFH.Rows[0][0].ToString().ToInt32() == 0)
                {
                    throw new CustomException("Please fill Family History details on Owner Tab");
                }
            }

            //check Medical Questionare form
            string ChkLstKey = DocHeaderUtilityILAS.GetChecklistKeyForMedicalQuestionnairePayer(doc);
            sql = new StringBuilder("select count(*) from CHECKLIST_ANSWERS_T where CHECKLIST_KEY='" + ChkLstKey + "' ");
            DataTable dtMedical = DB.ExecuteQuery(sql.ToString(), command);
            if (dtMedical.Rows[0][0].ToString().ToInt32() == 0)
            {
                throw new CustomException("Please fill Medical Questionnaire form on Owner Tab.");
            }

        }

        /// <summary>
        /// Returns true only when the partner row exists and its IS_BANK_ACC_MANDATORY value is
        /// exactly "Y". A missing partner row, a null value or any other text returns false.
        /// </summary>
        public static bool CheckParnterBankMandatory(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("select IS_BANK_ACC_MANDATORY  from AM_PARTNER_T WHERE ORG_ID = " + doc.OrgId + " AND PARTNER_ID = " + doc.PartnerId);
            DataTable dt = DB.ExecuteQuery(sql.ToString(), command);
            if (dt.Rows.Count > 0)
            {
                if (!string.IsNullOrEmpty(dt.Rows[0][0].ToString()))
                {
                    var Prt = dt.Rows[0][0].ToString();
                    if (Prt == "Y")
                    {
                        return true;

                    }
                }
            }
            return false;
        }
        /// <summary>
        /// For Locking UnderWriiting Proposal
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="command"></param>
        /// 
        public void LockDocument(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            doc = DocHeaderUtilityILAS.GetDocObj(doc.ReferenceKey, doc.RecordType, doc.DocType, command);
            DocHeaderUtilityILAS.ValidateNames(doc, command);
            IsValidDocument(doc, command);

            // A zero total or basic modal contribution blocks locking before any other check runs.
            if (doc.TotalContributionModal == 0 || doc.BasicContributionModal == 0)
                throw new CustomException("Contribution is Zero");

            if (doc.GetIllustration().SubProductCode != doc.SubProductCode)
                throw new CustomException("Product not same on Illustration, Please Revise Illustration First");


            ProductSetupDataModel ProductInfo = ProductSetupService.GetProductInfo(doc, command);



            //check Member owner information
            if (doc.PayerSameTag == "N")
            {
                ValidateOwnerInformation(doc, command);
            }
            else
            {
                if (CheckParnterBankMandatory(doc, command))
                {
                    StringBuilder sqlBank = new StringBuilder("select count(*) from IL_DOC_CLIENT_BANK_T ");
                    sqlBank.Append(DB.GetWhereFromParam(doc.GetWhereParams));
                    sqlBank.Append(" and CLIENT_CODE='" + doc.ClientCode + "' ");
                    DataTable dt = DB.ExecuteQuery(sqlBank.ToString(), doc.GetWhereParams, command);
                    if (dt.Rows[0][0].ToString().ToInt32() == 0)
                    {
                        throw new CustomException("Please fill Bank details on Member Tab.");
                    }
                }
            }
            StringBuilder sql1 = new StringBuilder("select count(*) from IL_DOC_CLIENT_PROF_INFO_T ");
            sql1.Append(DB.GetWhereFromParam(doc.GetWhereParams));
            sql1.Append(" and CLIENT_CODE='").Append(doc.ClientCode).Append("' ");
            DataTable dt0 = DB.ExecuteQuery(sql1.ToString(), doc.GetWhereParams, command);
            if (dt0.Rows[0][0].ToString().ToInt32() == 0)
            {
                throw new CustomException("Please fill Occupation details.");
            }
            sql1 = new StringBuilder("select count(*) from IL_DOC_ADDRESS_T ");
            sql1.Append(DB.GetWhereFromParam(doc.GetWhereParams));
            sql1.Append(" and CLIENT_CODE='").Append(doc.ClientCode).Append("' ");
            DataTable dt1 = DB.ExecuteQuery(sql1.ToString(), doc.GetWhereParams, command);
            if (dt1.Rows[0][0].ToString().ToInt32() == 0)
            {
                throw new CustomException("Please fill Address details.");
            }

            // At least one address on the document must carry CORRESPONDENCE_TAG 'Y'. That is the
            // address InsertClientAddress later copies to the client.
            sql1 = new StringBuilder("select 'Y' from IL_DOC_ADDRESS_T ");
            sql1.Append(DB.GetWhereFromParam(doc.GetWhereParams));
            sql1.Append(" and CORRESPONDENCE_TAG= 'Y' ");
            DataTable dt41 = DB.ExecuteQuery(sql1.ToString(), doc.GetWhereParams, command);
            if (dt41.Rows.Count == 0)
            {
                throw new CustomException("Address with Correspondence not found");
            }

            sql1 = new StringBuilder("select COMMUNICATION_CHANNEL, EMAIL, MOBILE_PHONE from IL_DOC_CONTACT_T ");
            sql1.Append(DB.GetWhereFromParam(doc.GetWhereParams));
            sql1.Append(" and CLIENT_CODE='").Append(doc.ClientCode).Append("' ");
            DataTable dtContact = DB.ExecuteQuery(sql1.ToString(), doc.GetWhereParams, command);
            if (dtContact.Rows.Count == 0)
            {
                throw new CustomException("Please fill Contact details.");
            }


            var dr = dtContact.Rows[0];
            string CommType = dr["COMMUNICATION_CHANNEL"].ToString();
            string Email = dr["EMAIL"].ToString();
            string Mobile = dr["MOBILE_PHONE"].ToString();

            //Addedd for new mandatory field
            if (string.IsNullOrEmpty(Mobile))
                throw new CustomException("Mobile No not Entered in Contact Details");

            // The length check counts characters of the stored string. For example, a 9-character
            // number is rejected and an 11-character number passes.
            if (Mobile.Length < 10)
                throw new CustomException("Incomplete Mobile No in Contact Details, must be at least 10 digits ");

            //Addedd for new mandatory field
            if (string.IsNullOrEmpty(CommType))
                throw new CustomException("Communication Channel not Selected in Contact Details");

            if (!string.IsNullOrEmpty(CommType) && CommType == "E" && string.IsNullOrEmpty(Email))
            {
                throw new CustomException("Please fill Contact details (with Email).");
            }

            string FamilyHistory = CacheManager.GetReserveWord("MANDATORY_FAMILY_HISTORY");
            if (FamilyHistory == "Y")
            {
                sql1 = new StringBuilder("select count(*) from IL_DOC_CLIENT_FAM_HIST_T ");
                sql1.Append(DB.GetWhereFromParam(doc.GetWhereParams));
                sql1.Append(" and CLIENT_CODE='").Append(doc.ClientCode).Append("' ");
                DataTable dt6 = DB.ExecuteQuery(sql1.ToString(), doc.GetWhereParams, command);
                if (dt6.Rows[0][0].ToString().ToInt32() == 0)
                {
                    throw new CustomException("Please fill Family History details.");
                }
            }

            // When MANDATORY_INSURANCE_HISTORY is "Y", a history row is required. If its first row
            // answers QUESTION_1_STATUS with "Y", at least one detail row is also required.
            string InsuranceHistory = CacheManager.GetReserveWord("MANDATORY_INSURANCE_HISTORY");
            if (InsuranceHistory == "Y")
            {
                sql1 = new StringBuilder("select count(*) from INSURANCE_HISTORY_T ");
                sql1.Append(DB.GetWhereFromParam(doc.GetWhereParams));
                sql1.Append(" and CLIENT_CODE='").Append(doc.ClientCode).Append("' ");
                DataTable dt6InsHistory = DB.ExecuteQuery(sql1.ToString(), doc.GetWhereParams, command);
                if (dt6InsHistory.Rows[0][0].ToString().ToInt32() == 0)
                {
                    throw new CustomException("Please fill Insurance History details.");
                }

                //Select Question_1_Status from Insurance_History
                sql1 = new StringBuilder("SELECT QUESTION_1_STATUS FROM INSURANCE_HISTORY_T ");
                sql1.Append(DB.GetWhereFromParam(doc.GetWhereParams));
                sql1.Append(" and CLIENT_CODE='").Append(doc.ClientCode).Append("' ");
                DataTable dt7 = DB.ExecuteQuery(sql1.ToString(), doc.GetWhereParams, command);

                if (dt7.Rows.Count > 0)
                {
                    var dr1= dt7.Rows[0];
                    string Question1Status = dr1["QUESTION_1_STATUS"].ToString();

                    if (!string.IsNullOrEmpty(Question1Status) && Question1Status == "Y")
                    {
                        sql1 = new StringBuilder("SELECT * FROM INSURANCE_HISTORY_DETAIL_T ");
                        sql1.Append(DB.GetWhereFromParam(doc.GetWhereParams));
                        sql1.Append(" and CLIENT_CODE='").Append(doc.ClientCode).Append("' ");
                        DataTable dt8 = DB.ExecuteQuery(sql1.ToString(), doc.GetWhereParams, command);
                        if (dt8.Rows.Count == 0)
                        {
                            throw new CustomException("Please Enter atleast 1 record in Insurance Takaful History Detail Tab.");
                        }
                    }
                }
            }

            //check Medical Questionare form
            string ChkLstKey = DocHeaderUtilityILAS.GetChecklistKeyForMedicalQuestionnaireMember(doc);
            sql1 = new StringBuilder("select count(*) from CHECKLIST_ANSWERS_T where CHECKLIST_KEY='").Append(ChkLstKey).Append("' ");
            DataTable dt51 = DB.ExecuteQuery(sql1.ToString(), command);
            if (dt51.Rows[0][0].ToString().ToInt32() == 0)
            {
                throw new CustomException("Please fill Medical Questionnaire form.");
            }

            //Beneficiary Informtion
            string CheckBenfCNIc = CacheManager.GetReserveWord("BENEFICIARY_CNIC_MANDATORY");
            sql1 = new StringBuilder("select * from IL_DOC_BENEFICIARY_T ");
            sql1.Append(DB.GetWhereFromParam(doc.GetWhereParams));
            DataTable dt2 = DB.ExecuteQuery(sql1.ToString(), doc.GetWhereParams, command);
            if (dt2.Rows.Count > 0)
            {
                // The CNIC check runs only when the first column of the first beneficiary row
                // converts to a value above zero. It then requires a CNIC for every beneficiary,
                // and only when BENEFICIARY_CNIC_MANDATORY is "Y". A document with no beneficiary
                // rows is rejected by the else branch.
                if (dt2.Rows[0][0].ToString().ToInt32() > 0)
                {
                    for (int j = 0; j < dt2.Rows.Count; j++)
                    {
                        string CNICNo = dt2.Rows[j]["CNIC_NO"].ToString();
                        string BenName = dt2.Rows[j]["BENEFICIARY_NAME"].ToString();
                        if (string.IsNullOrEmpty(CNICNo) && CheckBenfCNIc == "Y")
                        {
                            throw new CustomException("Please fill CNIC for the " + BenName + " Beneficiary");
                        }
                    }
                }
            }
            else
            {
                throw new CustomException("Please fill Beneficiary details.");

            }
            //Beneficiary Percentage
            StringBuilder sql = new StringBuilder("select " + DBSyntax.NVL + "(SUM(PERCENTAGE),0) from IL_DOC_BENEFICIARY_T ");
            sql.Append(doc.GetWhereCondWihoutRecordType);
            sql.Append(" and RECORD_TYPE='O' ");
            double PercTotal = 0;
            var sqlvalue = DB.ExecuteQuery(sql.ToString(), command).Rows[0][0].ToString();
            if (!string.IsNullOrEmpty(sqlvalue))
                PercTotal = Convert.ToDouble(sqlvalue);

            if (PercTotal < 100)
                throw new CustomException("Total Beneficiary percentage must be 100");

            //Need Analysis Checking
            string NeedAnalysis = CacheManager.GetReserveWord("NEED_ANALYSIS");
            string NeedAnalysisMandatory = CacheManager.GetReserveWord("MANDATORY_NEED_ANALYSIS");
            // Need analysis sections are required only when both reserve words are "Y" and the
            // product itself requires need analysis. Header, financial priority, financial info
            // and insurance needs each need at least one row.
            if (NeedAnalysis == "Y" && NeedAnalysisMandatory == "Y" && ProductInfo.NEED_ANALYSIS_REQD == "Y")
            {
                //Need Analysis Header
                sql1 = new StringBuilder("select count(*) from IL_NEED_ANALYSIS_HD_T ");
                sql1.Append(DB.GetWhereFromParam(doc.GetWhereParams));
                DataTable dt8 = DB.ExecuteQuery(sql1.ToString(), doc.GetWhereParams, command);
                if (dt8.Rows[0][0].ToString().ToInt32() == 0)
                {
                    throw new CustomException("Please fill Need Analysis form.");
                }

                //Need Analysis Financial Priority
                sql1 = new StringBuilder("select count(*) from IL_NA_FINANCIAL_PRIORITY_T ");
                sql1.Append(doc.GetWhereCond);
                DataTable dt9 = DB.ExecuteQuery(sql1.ToString(), doc.GetWhereParams, command);
                if (dt9.Rows[0][0].ToString().ToInt32() == 0)
                {
                    throw new CustomException("Please fill Financial Priority section in Need Analysis form.");
                }

                //Need Analysis Financial Info
                sql1 = new StringBuilder("select count(*) from IL_NA_FINANCIAL_T ");
                sql1.Append(DB.GetWhereFromParam(doc.GetWhereParams));
                DataTable dt10 = DB.ExecuteQuery(sql1.ToString(), doc.GetWhereParams, command);
                if (dt10.Rows[0][0].ToString().ToInt32() == 0)
                {
                    throw new CustomException("Please fill Fiancial Info section in Need Analysis form.");
                }

                //Need Analysis Insurance Needs
                sql1 = new StringBuilder("select count(*) from IL_NA_INSURANCE_NEED_T ");
                sql1.Append(DB.GetWhereFromParam(doc.GetWhereParams));
                DataTable dt11 = DB.ExecuteQuery(sql1.ToString(), doc.GetWhereParams, command);
                if (dt11.Rows[0][0].ToString().ToInt32() == 0)
                {
                    throw new CustomException("Please fill Insurance Needs section in Need Analysis form.");
                }
            }

            //Suite Analysis Checking
            string CheckSuiteAnalysis = CacheManager.GetReserveWord("SUITE_ANALYSIS");
            // The reserve word read here is used only after the header update. The mandatory
            // questionnaire check depends on the partner's SUITE_ANALYSIS_ALLOW flag instead.
            CheckSuiteAnalysisMandatory(doc, command);

            DocHeaderUtilityILAS.ValidateProposalMandatoryFields(doc, command);

            // The document is reread so the sum-covered check and the score use the stored rows,
            // not the copy loaded at the start of the method.
            doc = DocHeaderUtilityILAS.GetDocObj(doc.ReferenceKey, doc.RecordType, doc.DocType, command);

            if (doc.SumCoveredAnnual == 0 || doc.SumCoveredModal == 0)
                throw new CustomException("Sum Covered cannot be Zero");

            int TotalScore = DocHeaderUtilityILAS.GetTotalScore(doc, command);
            List<OracleParameter> updateParams = new List<OracleParameter>() { new OracleParameter("TOTAL_SCORE", DocHeaderUtilityILAS.GetTotalScore(doc, command)), new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()), new OracleParameter("LAST_UPDATE_DATE", GetSysdateObject(command)) };
            // The score selects a partner approval band. With no active matching band, PartAction
            // is null and the document is locked without approval.
            string PartAction = GetPartnerApprovalAction(doc.OrgId, doc.PartnerId, TotalScore, command);

            // "R" means rejection. "SL1", "SL2" or "SL3" mean forwarding to a supervisor. For
            // example, a score that falls in a band tagged "SL2" takes the supervisor branch, and
            // one in an "R" band takes the rejection branch.
            bool Is4R = (PartAction == "R");
            bool Is5R = (PartAction == "SL1" || PartAction == "SL2" || PartAction == "SL3");
            // A single answer on the suitability questionnaire that matches its question's
            // sub-standard value is enough to force supervisor approval, whatever the score band
            // says.
            bool IsSuitAnaSupervise = IsSubStandardAnswerFound(doc, DocHeaderUtilityILAS.GetChecklistKeyForSuitabilityAnalysisQuestionnaire(doc), command);

            // Rejection writes the comment, leaves LOCK_TAG at 'N', records who forwarded it, and
            // adds an "R" history row. LOCK_BY and LOCK_DATE are not set.
            if (Is4R)
            {
                var reason = "Rejected Due to Partner Approval Setup Configuration";
                updateParams.Add(new OracleParameter("REJECT_COMMENTS", reason));

                updateParams.Add(new OracleParameter("LOCK_TAG", 'N'));
                updateParams.Add(new OracleParameter("FORWARDED_BY", UserGlobals.GetUserName()));
                InsertSupervisorApprovalHistory(doc, reason, "R", command);
            }
            else if (Is5R || IsSuitAnaSupervise) //all 5R SCORE OR ONE SUITABILITY ANALYSIS WITH SCORE 3
            {
                updateParams.Add(new OracleParameter("SUPR_APPROVAL_REQD", "Y"));
                updateParams.Add(new OracleParameter("FORWARDED_BY", UserGlobals.GetUserName()));

                updateParams.Add(new OracleParameter("LOCK_TAG", "Y"));
                updateParams.Add(new OracleParameter("LOCK_BY", UserGlobals.GetUserName()));
                updateParams.Add(new OracleParameter("LOCK_DATE", GetSysdateObject(command)));
                if (IsSuitAnaSupervise) InsertSupervisorApprovalHistory(doc, "Forward to Supervisor due to Suitability Analysis", "F", command);
                else InsertSupervisorApprovalHistory(doc, "Forward to Supervisor", "F", command);
            }
            else
            {
                updateParams.Add(new OracleParameter("LOCK_TAG", "Y"));
                updateParams.Add(new OracleParameter("LOCK_BY", UserGlobals.GetUserName()));
                updateParams.Add(new OracleParameter("LOCK_DATE", GetSysdateObject(command)));
                InsertSupervisorApprovalHistory(doc, "Document Locked without Approval", "L", command);
            }

            DocHeaderUtilityILAS.UpdateTotalContributionOnHeader(doc, command);
            ClientSetupService.UpdateClientSetupFromDoc(doc, command);

            // The update uses the key without issue count and endorsement, so every issue and
            // endorsement row of the document gets the same lock state and score.
            DB.UpdateRecord("IL_DOC_HEADER_T", updateParams.ToArray(), doc.GetWhereParamsWihoutIssueCountAndEndorsement, command);
            // When SUITE_ANALYSIS is "Y", all medical requirement rows for the document are
            // deleted and the automatic requirements are inserted again. A pending outcome sets
            // the status passed to UpdateUnderwritingFlags to the requirement status. Otherwise
            // the document's current DocStatus is passed.
            if (CheckSuiteAnalysis == "Y")
            {
                int DecisionCode = doc.DocStatus;
                DB.DeleteRecord("IL_DOC_MED_DTL_HIST_T", doc.GetWhereParams, command);
                DB.DeleteRecord("IL_DOC_MED_DTL_CHLD_T", doc.GetWhereParams, command);
                DB.DeleteRecord("IL_DOC_MED_DTL_T", doc.GetWhereParams, command);
                int UnderwritingDecision = new ProposalEntryService().InsertAutoMedicalRequirements(doc, command, true);
                if (UnderwritingDecision == UNDWT_DECISION_PENDING) DecisionCode = DOC_STATUS_REQUIREMENT;
                UpdateUnderwritingFlags(doc, DecisionCode, command);
                List<IllustrationLoadingDataModel> loadings = DocHeaderUtilityILAS.GetLoadings(doc, command);
                // Any loading row forces the sub-standard decision with the remark "Loading
                // Found". It is applied once with the flag argument true and once with false.
                if (loadings.Count > 0)
                {
                    DocHeaderUtilityILAS.ChangeDocDecision(doc, "Decision Changed during Underwriting Flags Checking - Loading Found", UNDWT_DECISION_SUB_STANDARD, true, "Loading Found", null, command);
                    DocHeaderUtilityILAS.ChangeDocDecision(doc, "Decision Changed during Underwriting Flags Checking - Loading Found", UNDWT_DECISION_SUB_STANDARD, false, "Loading Found", null, command);
                }
            }
        }
        public void InsertSupervisorApprovalHistory(DocumentHeaderModelILAS model, string Remarks, string ActionTaken, OracleCommand command)
        {
            int SupervisorId = AgentSetupService.GetLoggedUserAgentId();
            StringBuilder sql = new StringBuilder("SELECT " + DBSyntax.NVL + "(MAX(SERIAL_NO),0)+1 FROM IL_DOC_SUPR_APPROVAL_HIST_T ");
            sql.Append(DB.GetWhereFromParam(model.GetWhereParams));
            DataTable dt = DB.ExecuteQuery(sql.ToString(), model.GetWhereParams, command);
            int SerialNo = Convert.ToInt32(dt.Rows[0][0].ToString());
            List<OracleParameter> parms = new List<OracleParameter>(model.GetWhereParams);
            parms.Add(new OracleParameter("SERIAL_NO", SerialNo));
            parms.Add(new OracleParameter("SUPERVISOR_ID", SupervisorId));
            parms.Add(new OracleParameter("SUPR_ACTION_TAKEN", ActionTaken));
            parms.Add(new OracleParameter("REMARKS", Remarks));
            parms.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
            parms.Add(new OracleParameter("CREATION_DATE", GetSysdateObject(command)));
            DB.InsertRecord("IL_DOC_SUPR_APPROVAL_HIST_T", parms.ToArray(), command);
        }

        /// <summary>
        /// Partner Approval Action for Locking
        /// </summary>
        /// <param name="OrgId"></param>
        /// <param name="PartnerId"></param>
        /// <param name="TotalScore"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public string GetPartnerApprovalAction(int OrgId, int PartnerId, int TotalScore, OracleCommand command)
        {
            OracleParameter[] param = new OracleParameter[2];
            param[0] = new OracleParameter("ORG_ID", OrgId);
            param[1] = new OracleParameter("PARTNER_ID", PartnerId);
            StringBuilder query = new StringBuilder(" select SUP_APPROVAL_TAG from PARTNER_APPROVAL_SETUP_T ");
            query.Append(DB.GetWhereFromParam(param));
            query.Append(" and ").Append(TotalScore).Append(" between SCORE_FROM and SCORE_TO and EFFECTIVE_END_DATE is null ");
            DataTable dt = DB.ExecuteQuery(query.ToString(), param, command);

            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0][0].ToString();
            }
            return null;
        }
        public void CheckSuiteAnalysisMandatory(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            string sCheckSuiteAnalysis = "N";
            StringBuilder query = new StringBuilder("SELECT ").Append(DBSyntax.NVL).Append("(SUITE_ANALYSIS_ALLOW,'N') FROM AM_PARTNER_T WHERE ORG_ID = ").Append(doc.OrgId).Append(" AND PARTNER_ID = ").Append(doc.PartnerId);

            DataTable dt = DB.ExecuteQuery(query.ToString(), command);
            if (dt.Rows.Count > 0)
            {
                sCheckSuiteAnalysis = dt.Rows[0][0].ToString();
            }
            if (sCheckSuiteAnalysis == "Y")
            {
                string ChkLstKey = DocHeaderUtilityILAS.GetChecklistKeyForSuitabilityAnalysisQuestionnaire(doc);
                string strCheckAnsSuiteAnalysisQuery = "select count(*) from CHECKLIST_ANSWERS_T where CHECKLIST_KEY='" + ChkLstKey + "' ";
                DataTable dtSuiteAnalysis = DB.ExecuteQuery(strCheckAnsSuiteAnalysisQuery, command);
                if (dtSuiteAnalysis.Rows[0][0].ToString().ToInt32() == 0)
                {
                    throw new CustomException("Please fill Suitability Analysis Questionnaire form.");
                }
            }

        }
        /// <summary>
        /// Main Call for Locking Document. 2 Step Operation one for validation
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public string LockDocument(PostingDataModel model)
        {
            string message = "";
            try
            {
                TransactionHandler transaction = new TransactionHandler();
                TransactionHandler.TransactionBody body = delegate (OracleCommand command)
                {
                    CommonParamsDataModelForPost param = model.ParamsPost;
                    DocumentHeaderModelILAS doc = new DocumentHeaderModelILAS()
                    {
                        OrgId = Convert.ToInt32(param.o),
                        BranchId = Convert.ToInt32(param.p2),
                        MainProductCode = Convert.ToInt32(param.p3),
                        SubProductCode = Convert.ToInt32(param.p12),
                        InsuType = param.p4,
                        DocType = param.p5,
                        DocNo = param.p6,
                        RecordType = param.p7,
                        Year = param.p8,
                        IssueCount = param.p9,
                        EndorsementNo = param.p10,
                        ApplicationId = param.p11,
                        RefNo = param.p13
                    };
                    LockDocument(doc, command);
                    message = "Document Locked Successfully";
                };
                transaction.ExecuteTransaction(body);
            }
            catch (CustomException ex)
            {
                throw new CustomException("Unable to Lock Ref No. " + model.REF_NO + ", " + ex.Message);
            }
            catch (Exception)
            {
                throw;
            }
            return message;
        }
        #endregion

        #region For Cancel Policy
        public string CancelDocument(PostingDataModel model)
        {
            string message = "";
            try
            {
                TransactionHandler transaction = new TransactionHandler();
                TransactionHandler.TransactionBody body = delegate (OracleCommand command)
                {
                    CommonParamsDataModelForPost param = model.ParamsPost;
                    DocumentHeaderModelILAS doc = new DocumentHeaderModelILAS()
                    {
                        OrgId = Convert.ToInt32(param.o),
                        BranchId = Convert.ToInt32(param.p2),
                        MainProductCode = Convert.ToInt32(param.p3),
                        SubProductCode = Convert.ToInt32(param.p12),
                        InsuType = param.p4,
                        DocType = param.p5,
                        DocNo = param.p6,
                        RecordType = param.p7,
                        Year = param.p8,
                        IssueCount = param.p9,
                        EndorsementNo = param.p10,
                        ApplicationId = param.p11,
                        RefNo = param.p13
                    };
                    OracleParameter[] updateParams = new OracleParameter[6];
                    updateParams[0] = new OracleParameter("SUBMIT_TAG", DBNull.Value);
                    updateParams[1] = new OracleParameter("CANCEL_TAG", "Y");
                    updateParams[2] = new OracleParameter("CANCEL_BY", UserGlobals.GetUserName());
                    updateParams[3] = new OracleParameter("CANCEL_DATE", GetSysdateObject(command));
                    updateParams[4] = new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName());
                    updateParams[5] = new OracleParameter("LAST_UPDATE_DATE", GetSysdateObject(command));
                    DB.UpdateRecord("IL_DOC_HEADER_T", updateParams, doc.GetWhereParamsWihoutIssueCountAndEndorsement, command);
                    message = "Document Cancelled Successfully";
                };
                transaction.ExecuteTransaction(body);
            }
            catch (CustomException ex)
            {
                throw new CustomException("Unable to Lock Ref No. " + model.REF_NO + ", " + ex.Message);
            }
            catch (Exception)
            {
                throw;
            }
            return message;
        }
        #endregion

        #region For Doc Details using Proposal
        /// <summary>
        /// Update Doc Dispatche Information
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public string UpdateDispatchInformation(PostingDataModel model)
        {
            string message = "";
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {
                CommonParamsDataModelForPost param = model.ParamsPost;
                DocumentHeaderModelILAS doc = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(param.o),
                    BranchId = Convert.ToInt32(param.p2),
                    MainProductCode = Convert.ToInt32(param.p3),
                    SubProductCode = Convert.ToInt32(param.p12),
                    InsuType = param.p4,
                    DocType = param.p5,
                    DocNo = param.p6,
                    RecordType = param.p7,
                    Year = param.p8,
                    IssueCount = param.p9,
                    EndorsementNo = param.p10,
                    ApplicationId = param.p11,
                    RefNo = param.p13
                };

                string strQry = string.Empty;
                string DispatchDate = param.p14;
                string ReceivedDate = param.p15;
                string ReceivedAckDate = param.p16;
                string ConsignmentNo = param.p17;
                var Send = (param.p18 == "Y");
                // All three dates get the same time of day from the application server clock. The
                // dates arrive as dd/mm/yyyy text and are parsed together with this time.
                var Time = DateTime.Now.ToString("HH:mm:ss");
                List<OracleParameter> queryParams = new List<OracleParameter>();

                strQry = "update IL_DOC_HEADER_T set  ";

                if (!string.IsNullOrEmpty(DispatchDate))
                {
                    strQry = strQry + " DOC_DISPATCH_DATE = to_date(:DOC_DISPATCH_DATE,'dd/mm/yyyy hh24:mi:ss'), ";
                    queryParams.Add(new OracleParameter("DOC_DISPATCH_DATE", DispatchDate + " " + Time));
                }
                else strQry = strQry + " DOC_DISPATCH_DATE = null, ";

                if (!string.IsNullOrEmpty(ReceivedDate))
                {
                    strQry = strQry + " DOC_RECEIVE_DATE = to_date(:DOC_RECEIVE_DATE,'dd/mm/yyyy hh24:mi:ss'), ";
                    queryParams.Add(new OracleParameter("DOC_RECEIVE_DATE", ReceivedDate + " " + Time));
                }
                else strQry = strQry + " DOC_RECEIVE_DATE = null, ";

                if (!string.IsNullOrEmpty(ReceivedAckDate))
                {
                    strQry = strQry + " RECEIVE_ACK_DATE = to_date(:RECEIVE_ACK_DATE,'dd/mm/yyyy hh24:mi:ss'), ";
                    queryParams.Add(new OracleParameter("RECEIVE_ACK_DATE", ReceivedAckDate + " " + Time));
                }
                else strQry = strQry + " RECEIVE_ACK_DATE = null, ";

                if (!string.IsNullOrEmpty(ConsignmentNo))
                {
                    strQry = strQry + " CONSIGNMENT_NO = :CONSIGNMENT_NO, ";
                    queryParams.Add(new OracleParameter("CONSIGNMENT_NO", ConsignmentNo));
                }
                else strQry = strQry + " CONSIGNMENT_NO = null, ";

                strQry = strQry + " LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ";
                strQry = strQry + " ";
                strQry = strQry + DB.GetWhereFromParam(doc.GetWhereParamsWihoutIssueCountAndEndorsement);
                // The where parameters are added after the SET parameters, so the parameter list
                // follows the order in which the placeholders appear in strQry.
                queryParams.AddRange(doc.GetWhereParamsWihoutIssueCountAndEndorsement);
                DB.ExecuteDML(strQry, queryParams.ToArray(), command);

                DocumentHeaderModelILAS doc0 = DocHeaderUtilityILAS.GetDocObj(doc.ReferenceKey, doc.RecordType, doc.DocType, command);
                DocHeaderUtilityILAS.ValidateDispatchDates(doc0);
                if (Send) DocMessagingService.SendDispatchInfoMessage(doc0, command);
            };
            transaction.ExecuteTransaction(body);
            return message;
        }
        /// <summary>
        /// Update Name of Bank/Insurance/Takaful Representative if specific changes occur in documents
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public string UpdateBankRepresentativeInformation(PostingDataModel model)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {
                CommonParamsDataModelForPost param = model.ParamsPost;
                DocumentHeaderModelILAS doc = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(param.o),
                    BranchId = Convert.ToInt32(param.p2),
                    MainProductCode = Convert.ToInt32(param.p3),
                    SubProductCode = Convert.ToInt32(param.p12),
                    InsuType = param.p4,
                    DocType = param.p5,
                    DocNo = param.p6,
                    RecordType = param.p7,
                    Year = param.p8,
                    IssueCount = param.p9,
                    EndorsementNo = param.p10,
                    ApplicationId = param.p11,
                    RefNo = param.p13
                };
                string BankRepresentativeCode = param.p14;
                string BankRepresentativeName = param.p15;
                string Remarks = param.p16;


                OracleParameter[] updateParams = new OracleParameter[4];
                updateParams[0] = new OracleParameter("BANK_REPRESENTATIVE_CODE", BankRepresentativeCode);
                updateParams[1] = new OracleParameter("BANK_REPRESENTATIVE_NAME", BankRepresentativeName);
                updateParams[2] = new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName());
                updateParams[3] = new OracleParameter("LAST_UPDATE_DATE", GetSysdateObject(command));
                DB.UpdateRecord("IL_DOC_HEADER_T", updateParams, doc.GetWhereParamsWihoutIssueCountAndEndorsement, command);

                string strSQL = "SELECT " + DBSyntax.NVL + "(MAX(SERIAL_NO),0)+1 FROM IL_BANK_REP_LOGS_T";
                int serialno = Convert.ToInt32(DB.ExecuteQuery(strSQL, command).Rows[0][0].ToString());

                List<OracleParameter> param1 = new List<OracleParameter>(doc.GetWhereParams);

                param1.Add(new OracleParameter("SERIAL_NO", serialno));
                param1.Add(new OracleParameter("BANK_REPRESENTATIVE_CODE", BankRepresentativeCode));
                param1.Add(new OracleParameter("BANK_REPRESENTATIVE_NAME", BankRepresentativeName));
                param1.Add(new OracleParameter("REMARKS", Remarks));
                param1.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                param1.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                DB.InsertRecord("IL_BANK_REP_LOGS_T", param1.ToArray(), command);
            };
            transaction.ExecuteTransaction(body);


            return "Information Updated Successfully";
        }
        #endregion

        #region Supervisor Approval Save
        public string SaveRejectProposalInfo(PostingDataModel model)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {
                CommonParamsDataModelForPost param = model.ParamsPost;
                DocumentHeaderModelILAS doc = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(param.o),
                    BranchId = Convert.ToInt32(param.p2),
                    MainProductCode = Convert.ToInt32(param.p3),
                    SubProductCode = Convert.ToInt32(param.p12),
                    InsuType = param.p4,
                    DocType = param.p5,
                    DocNo = param.p6,
                    RecordType = param.p7,
                    Year = param.p8,
                    IssueCount = param.p9,
                    EndorsementNo = param.p10,
                    ApplicationId = param.p11,
                    RefNo = param.p13
                };

                string Remarks = param.p14;
                OracleParameter[] updateParams = new OracleParameter[7];
                updateParams[0] = new OracleParameter("REJECT_COMMENTS", Remarks);
                updateParams[1] = new OracleParameter("SUPR_APPROVAL_REQD", "N");
                updateParams[2] = new OracleParameter("SUPR_FORWARD_TAG", "N");
                updateParams[3] = new OracleParameter("SUPR_ACTION_TAKEN", "N");

                updateParams[4] = new OracleParameter("LOCK_TAG", 'N');

                updateParams[5] = new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName());
                updateParams[6] = new OracleParameter("LAST_UPDATE_DATE", GetSysdateObject(command));
                DB.UpdateRecord("IL_DOC_HEADER_T", updateParams, doc.GetWhereParamsWihoutIssueCountAndEndorsement, command);
                InsertSupervisorApprovalHistory(doc, Remarks, "R", command);

            };
            transaction.ExecuteTransaction(body);
            return "Information Updated Successfully";
        }
        public string SaveForwardForCBC(PostingDataModel model)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {
                CommonParamsDataModelForPost param = model.ParamsPost;
                DocumentHeaderModelILAS doc = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(param.o),
                    BranchId = Convert.ToInt32(param.p2),
                    MainProductCode = Convert.ToInt32(param.p3),
                    SubProductCode = Convert.ToInt32(param.p12),
                    InsuType = param.p4,
                    DocType = param.p5,
                    DocNo = param.p6,
                    RecordType = param.p7,
                    Year = param.p8,
                    IssueCount = param.p9,
                    EndorsementNo = param.p10,
                    ApplicationId = param.p11,
                    RefNo = param.p13
                };


                OracleParameter[] updateParams = new OracleParameter[3];
                updateParams[0] = new OracleParameter("CBC_REQUIRED_TAG", 'Y');
                updateParams[1] = new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName());
                updateParams[2] = new OracleParameter("LAST_UPDATE_DATE", GetSysdateObject(command));
                DB.UpdateRecord("IL_DOC_HEADER_T", updateParams, doc.GetWhereParamsWihoutIssueCountAndEndorsement, command);
                InsertSupervisorApprovalHistory(doc, "Forward to CBC", "F", command);
            };
            transaction.ExecuteTransaction(body);


            return "Forwrad To CBC Successfully";
        }
        public string SaveApproveProposal(PostingDataModel model)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {
                CommonParamsDataModelForPost param = model.ParamsPost;
                DocumentHeaderModelILAS doc = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(param.o),
                    BranchId = Convert.ToInt32(param.p2),
                    MainProductCode = Convert.ToInt32(param.p3),
                    SubProductCode = Convert.ToInt32(param.p12),
                    InsuType = param.p4,
                    DocType = param.p5,
                    DocNo = param.p6,
                    RecordType = param.p7,
                    Year = param.p8,
                    IssueCount = param.p9,
                    EndorsementNo = param.p10,
                    ApplicationId = param.p11,
                    RefNo = param.p13
                };

                OracleParameter[] updateParams = new OracleParameter[4];
                updateParams[0] = new OracleParameter("SUPR_ACTION_TAKEN", 'Y');
                updateParams[1] = new OracleParameter("FORWARDED_BY", UserGlobals.GetUserName());
                updateParams[2] = new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName());
                updateParams[3] = new OracleParameter("LAST_UPDATE_DATE", GetSysdateObject(command));
                DB.UpdateRecord("IL_DOC_HEADER_T", updateParams, doc.GetWhereParamsWihoutIssueCountAndEndorsement, command);
                InsertSupervisorApprovalHistory(doc, "Supervisor Approved", "A", command);

            };
            transaction.ExecuteTransaction(body);
            return "Approved Successfully";
        }
        public string SaveForwardForRBH(PostingDataModel model)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {
                CommonParamsDataModelForPost param = model.ParamsPost;
                DocumentHeaderModelILAS doc = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(param.o),
                    BranchId = Convert.ToInt32(param.p2),
                    MainProductCode = Convert.ToInt32(param.p3),
                    SubProductCode = Convert.ToInt32(param.p12),
                    InsuType = param.p4,
                    DocType = param.p5,
                    DocNo = param.p6,
                    RecordType = param.p7,
                    Year = param.p8,
                    IssueCount = param.p9,
                    EndorsementNo = param.p10,
                    ApplicationId = param.p11,
                    RefNo = param.p13
                };

                OracleParameter[] updateParams = new OracleParameter[4];
                updateParams[0] = new OracleParameter("SUPR_FORWARD_TAG", 'Y');
                updateParams[1] = new OracleParameter("FORWARDED_BY", UserGlobals.GetUserName());
                updateParams[2] = new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName());
                updateParams[3] = new OracleParameter("LAST_UPDATE_DATE", GetSysdateObject(command));
                DB.UpdateRecord("IL_DOC_HEADER_T", updateParams, doc.GetWhereParamsWihoutIssueCountAndEndorsement, command);
                InsertSupervisorApprovalHistory(doc, "Forward to RBH", "F", command);
            };
            transaction.ExecuteTransaction(body);
            return "Forward To RBH Successfully";
        }
        #endregion

        #region For Waive Installments

        public string WaiveInstallment(PostingDataModel model)
        {
            string message = "";
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {
                CommonParamsDataModelForPost param = model.ParamsPost;
                DocumentHeaderModelILAS doc = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(param.o),
                    BranchId = Convert.ToInt32(param.p2),
                    MainProductCode = Convert.ToInt32(param.p3),
                    SubProductCode = Convert.ToInt32(param.p12),
                    InsuType = param.p4,
                    DocType = param.p5,
                    DocNo = param.p6,
                    RecordType = param.p7,
                    Year = param.p8,
                    IssueCount = param.p9,
                    EndorsementNo = param.p10,
                    ApplicationId = param.p11,
                    RefNo = param.p13
                };

                string strQry = string.Empty;
                string InstallmentNo = param.p13;

                OracleParameter[] updateParams = new OracleParameter[5];
                updateParams[0] = new OracleParameter("WAIVED_TAG", "Y");
                updateParams[1] = new OracleParameter("WAIVED_BY", UserGlobals.GetUserName());
                updateParams[2] = new OracleParameter("WAIVED_DATE", GetSysdateObject(command));
                updateParams[3] = new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName());
                updateParams[4] = new OracleParameter("LAST_UPDATE_DATE", GetSysdateObject(command));

                // where parameters
                List<OracleParameter> whereParams = new List<OracleParameter>(doc.GetWhereParamsWihoutIssueCountAndEndorsement);
                whereParams.Add(new OracleParameter("INSTALLMENT_NO", InstallmentNo));

                DB.UpdateRecord("IL_DOC_INSTALLMENTS_T", updateParams, whereParams.ToArray(), command);
            };
            transaction.ExecuteTransaction(body);
            return message;
        }

        public string UnWaiveInstallment(PostingDataModel model)
        {
            string message = "";
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {
                CommonParamsDataModelForPost param = model.ParamsPost;
                DocumentHeaderModelILAS doc = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(param.o),
                    BranchId = Convert.ToInt32(param.p2),
                    MainProductCode = Convert.ToInt32(param.p3),
                    SubProductCode = Convert.ToInt32(param.p12),
                    InsuType = param.p4,
                    DocType = param.p5,
                    DocNo = param.p6,
                    RecordType = param.p7,
                    Year = param.p8,
                    IssueCount = param.p9,
                    EndorsementNo = param.p10,
                    ApplicationId = param.p11,
                    RefNo = param.p13
                };

                string strQry = string.Empty;
                string InstallmentNo = param.p13;

                OracleParameter[] updateParams = new OracleParameter[5];
                updateParams[0] = new OracleParameter("WAIVED_TAG", DBNull.Value);
                updateParams[1] = new OracleParameter("WAIVED_BY", DBNull.Value);
                updateParams[2] = new OracleParameter("WAIVED_DATE", DBNull.Value);
                updateParams[3] = new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName());
                updateParams[4] = new OracleParameter("LAST_UPDATE_DATE", GetSysdateObject(command));

                // where parameters
                List<OracleParameter> whereParams = new List<OracleParameter>(doc.GetWhereParamsWihoutIssueCountAndEndorsement);
                whereParams.Add(new OracleParameter("INSTALLMENT_NO", InstallmentNo));

                DB.UpdateRecord("IL_DOC_INSTALLMENTS_T", updateParams, whereParams.ToArray(), command);
            };
            transaction.ExecuteTransaction(body);
            return message;
        }

        #endregion

        #region For Waive Installments

        public List<int> GetValidInstallments(DocumentHeaderModelILAS docHeader, OracleCommand command)
        {
            string Sysdate = DBSyntax.GetSysdateSyntax();
            string UserName = UserGlobals.GetUserName();
            List<int> InstallmentNos = new List<int>();
            //Get 1st participant
            string sql = "select INSTALLMENT_NO from IL_DOC_INSTALLMENTS_T " + DB.GetWhereFromParam(docHeader.GetWhereParams) + " and DUE_DATE <= trunc(" + DBSyntax.GetSysdateSyntax() + ") ";
            DataTable dtParticipant = DB.ExecuteQuery(sql, docHeader.GetWhereParams, command);
            foreach (DataRow item in dtParticipant.Rows)
            {
                InstallmentNos.Add(Convert.ToInt32(item["INSTALLMENT_NO"].ToString()));
                OracleParameter[] updateParams3 = new OracleParameter[5];
                updateParams3[0] = new OracleParameter("POSTING_TAG", "Y");
                updateParams3[1] = new OracleParameter("POST_USER", UserGlobals.GetUserName());
                updateParams3[2] = new OracleParameter("POST_DATE", GetSysdateObject(command));
                updateParams3[3] = new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName());
                updateParams3[4] = new OracleParameter("LAST_UPDATE_DATE", GetSysdateObject(command));

                List<OracleParameter> whereParams = new List<OracleParameter>(docHeader.GetWhereParams);
                whereParams.Add(new OracleParameter("INSTALLMENT_NO", item["INSTALLMENT_NO"].ToString()));
                DB.UpdateRecord("IL_DOC_INSTALLMENTS_T", updateParams3, whereParams.ToArray(), command);
            }
            return InstallmentNos;
        }

        #endregion

        #region For Posting Variables and Instances
        /// <summary>
        /// Save(Create) document values of all posting variables for the future use to bypass process on Advice
        /// </summary>
        /// <param name="dt_DocInfo"></param>
        /// <param name="MatrixDetails"></param>
        /// <param name="transaction"></param>
        public void UpdateUnderwritingDocVariables(DataTable dt_DocInfo, AccountingMatrixDetailDataModel[] MatrixDetails, OracleCommand transaction)
        {
            DocumentHeaderModelILAS docHeader = new DocumentHeaderModelILAS();
            docHeader = DocHeaderUtilityILAS.FillHeader(dt_DocInfo.Rows[0], docHeader, transaction);
            DB.DeleteRecord("GLAS_DOC_VARIABLE_VALUES_T", docHeader.GetWhereParams, transaction); // delete exsiting rows

            StringBuilder sqlVariables = new StringBuilder("");

            List<string> VariblesCalculated = new List<string>();
            // The first detail carrying a given variable name wins, and later details with the
            // same name are skipped. For example, details with variables A=10, B=5 and A=12 store
            // A=10 and B=5.
            foreach (var item in MatrixDetails)
            {
                if (VariblesCalculated.Contains(item.Variable.VARIABLE_NAME))
                {
                    continue;
                }
                List<OracleParameter> parms = new List<OracleParameter>(docHeader.GetWhereParams);
                parms.Add(new OracleParameter("VARIABLE_NAME", item.Variable.VARIABLE_NAME));
                parms.Add(new OracleParameter("VARIABLE_VALUE", item.Variable.VARIABLE_VALUE));
                parms.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                parms.Add(new OracleParameter("CREATION_DATE", GetSysdateObject(transaction)));
                DB.InsertRecord("GLAS_DOC_VARIABLE_VALUES_T", parms.ToArray(), transaction);
                VariblesCalculated.Add(item.Variable.VARIABLE_NAME);
            }
        }
        /// <summary>
        /// New advice inserted while resolving frequency with unique reference
        /// </summary>
        /// <param name="MatrixDetails"></param>
        /// <param name="RefKey"></param>
        /// <param name="transaction"></param>
        public void UpdateMatrixVariables(AccountingMatrixDetailDataModel[] MatrixDetails, string RefKey, OracleCommand transaction)
        {
            // The org and matrix for the delete come only from the first detail, so every detail
            // is expected to share them. An empty array throws IndexOutOfRangeException here.
            OracleParameter[] whereParams = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", MatrixDetails[0].ORG_ID),
                new OracleParameter("MATRIX_ID", MatrixDetails[0].MATRIX_ID),
                new OracleParameter("REF_KEY",RefKey),
            };
            StringBuilder sqlVariables = new StringBuilder("");

            //update all existing values one time        
            int RowsDeleted = DB.DeleteRecord("GL_ACCOUNT_MATRIX_VALUES_T", whereParams, transaction);
            int RowsDeleted0 = DB.DeleteRecord("GL_ACCOUNT_MATRIX_SL_VALUES_T", whereParams, transaction);
            LogHelper.WriteToLog(RowsDeleted.ToString() + " deleted from GL_ACCOUNT_MATRIX_VALUES_T ");
            LogHelper.WriteToLog(RowsDeleted0.ToString() + " deleted from GL_ACCOUNT_MATRIX_SL_VALUES_T ");
            string Sysdate = DBSyntax.GetSysdateSyntax();

            foreach (var item in MatrixDetails)
            {

                // The duplicate guard is rebuilt for each detail, so the same SL_TYPE~SL_CODE pair
                // is skipped only within one detail. For example, a detail listing (C, 7) twice
                // inserts one row, while two details each listing (C, 7) insert one row each.
                List<string> SlUpdated = new List<string>();
                try
                {
                    if (item.Variable.IsSubLedger)
                    {
                        foreach (var vl in item.Variable.VARIABLE_VALUES_FOR_SL)
                        {
                            string SlRefId = vl.SL_TYPE + "~" + vl.SL_CODE;
                            if (SlUpdated.Contains(SlRefId)) continue;
                            SlUpdated.Add(SlRefId);

                            List<OracleParameter> parms0 = new List<OracleParameter>();
                            parms0.Add(new OracleParameter("ORG_ID", item.ORG_ID));
                            parms0.Add(new OracleParameter("MATRIX_DETAIL_ID", item.MATRIX_DETAIL_ID));
                            parms0.Add(new OracleParameter("MATRIX_ID", item.MATRIX_ID));
                            parms0.Add(new OracleParameter("REF_KEY", RefKey));
                            parms0.Add(new OracleParameter("VARIABLE_NAME", item.Variable.VARIABLE_NAME));
                            parms0.Add(new OracleParameter("SL_TYPE", vl.SL_TYPE));
                            parms0.Add(new OracleParameter("SL_CODE", vl.SL_CODE));
                            parms0.Add(new OracleParameter("VARIABLE_VALUE", vl.AMOUNT));
                            parms0.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                            parms0.Add(new OracleParameter("CREATION_DATE", GetSysdateObject(transaction)));
                            DB.InsertRecord("GL_ACCOUNT_MATRIX_SL_VALUES_T", parms0.ToArray(), transaction);
                        }
                    }
                    else
                    {
                        List<OracleParameter> parms = new List<OracleParameter>();
                        parms.Add(new OracleParameter("ORG_ID", item.ORG_ID));
                        parms.Add(new OracleParameter("MATRIX_DETAIL_ID", item.MATRIX_DETAIL_ID));
                        parms.Add(new OracleParameter("MATRIX_ID", item.MATRIX_ID));
                        parms.Add(new OracleParameter("REF_KEY", RefKey));

                        parms.Add(new OracleParameter("VARIABLE_NAME", item.Variable.VARIABLE_NAME));

                        parms.Add(new OracleParameter("VARIABLE_VALUE", item.Variable.VARIABLE_VALUE));
                        parms.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                        parms.Add(new OracleParameter("CREATION_DATE", GetSysdateObject(transaction)));
                        DB.InsertRecord("GL_ACCOUNT_MATRIX_VALUES_T", parms.ToArray(), transaction);
                    }

                }
                catch (Exception ex) { LogHelper.WriteError(ex); }
            }

        }
        /// <summary>
        /// Get value of variable using Matrix control class
        /// </summary>
        /// <param name="Matrix"></param>
        /// <param name="VariableName"></param>
        /// <returns></returns>
        public string GetVariableValueFromMatrix(AccountingMatrixDataModel Matrix, string VariableName)
        {
            string value = null;
            foreach (AccountingMatrixDetailDataModel item in Matrix.MatrixDetails)
            {
                if (item.Variable.VARIABLE_NAME == VariableName)
                    value = item.Variable.VARIABLE_VALUE;
            }

            if (string.IsNullOrEmpty(value)) throw new CustomException("Variable Value not found for: " + VariableName);
            return value;
        }
        /// <summary>
        /// Get value of variable from Document Query
        /// </summary>
        /// <param name="dt_DocInfo"></param>
        /// <param name="VariableName"></param>
        /// <returns></returns>
        public string GetValueFromDocInfo(DataTable dt_DocInfo, string VariableName)
        {
            VariableName = VariableName.ToUpper();
            string value = null;
            foreach (DataRow dr in dt_DocInfo.Rows)
            {
                if (dr[VariableName] == DBNull.Value || string.IsNullOrEmpty(dr[VariableName].ToString()))
                    throw new CustomException("Value not found in Document Query for: " + VariableName);

                value = dr[VariableName].ToString();
            }
            return value;
        }


        /// <summary>
        /// New Logic for reduce num of queries
        /// </summary>
        /// <param name="Placeholders"></param>
        /// <param name="RefNo"></param>
        /// <returns></returns>
        public string CheckAndInsertSubledger(int OrgId, string SubledgerType, string SubledgerCode, Dictionary<string, string> Placeholders, string RefNo, bool ResolveVariable, OracleCommand command)
        {
            AccountingMatrixService ServiceMatrixCache = AccountingMatrixService.GetInstance();

            Dictionary<string, string> DocKeysCheckVariable = new Dictionary<string, string>();
            DocKeysCheckVariable.Add("DOC_REFERENCE_NO", RefNo);
            string RefCode = SubledgerCode;
            if (ResolveVariable)
            {
                VariableSetupDataModel Variable = ServiceMatrixCache.GetVariableInfo(OrgId, SubledgerCode, command);
                RefCode = ServiceMatrixCache.GetVariableValue(Variable, Placeholders, DocKeysCheckVariable, command);
            }
            AdviceHeaderUtility.CheckAndInsertSubledger(OrgId, SubledgerType, RefCode, command);
            return RefCode;
        }

        /// <summary>
        /// advicemodel created from voucher service advice  call from underwriting after resolving matrix with frequency
        /// </summary>
        /// <param name="model"></param>
        /// <param name="Matrix"></param>
        /// <param name="PostingYear"></param>
        /// <param name="PostingDate"></param>
        /// <param name="RefKey"></param>
        /// <param name="RefNo"></param>
        /// <param name="dt_DocInfo"></param>
        /// <param name="transaction"></param>
        /// <param name="SingleAdvice"></param>
        /// <returns></returns>
        public AdviceHeaderModel CreateAdvice(AdviceHeaderModel record, PostingDataModel model, AccountingMatrixDataModel Matrix, int PostingYear, string PostingDate, string RefKey, string RefNo, DataTable dt_DocInfo, OracleCommand transaction, bool SingleAdvice = false)
        {
            int OrgId = Convert.ToInt32(model.ORG_ID);
            int BranchId = Convert.ToInt32(model.BRANCH_ID);

            DocumentHeaderModelILAS doc = null;
            DimensionDataModel docDimensions = Dimensions;
            string docCostCenterCode = CostCenterCode;
            if (model.MODULE_CODE == MODULE_UNDERWRITING)
            {
                DocHeaderUtilityILAS.ValidatePostingModel(model);
                doc = DocHeaderUtilityILAS.GetDocObj(model.PostingDocILAS.ReferenceKey, "O", model.DOC_TYPE, transaction);

                // A non-zero PolicyYear on the model overrides the document's POLICY_YEAR
                // dimension. For example, 3 becomes "3".
                if (model.PolicyYear != 0)
                    doc.Dimensions.POLICY_YEAR = model.PolicyYear + "";

                docDimensions = doc.Dimensions;
                docCostCenterCode = DocHeaderUtilityILAS.GetCostCenterFromProduct(doc, transaction);
                // Underwriting postings must have a cost center on the product. The static
                // CostCenterCode is not used as a fallback for them.
                if (string.IsNullOrEmpty(docCostCenterCode))
                    throw new CustomException("Cost Center Not Found on Product");
            }

            // The period is looked up for the org, branch and posting date and must be open for
            // financials before any advice is written.
            PeriodSetupDataModel periodInfo = AdviceHeaderUtility.GetPeriodInfo(OrgId, BranchId, PostingDate, transaction);
            PeriodSetupService.CheckForPeriodOpenFinancials(periodInfo);
            record = AdviceHeaderUtility.CreateAdvice(record, model, docDimensions, Matrix, PostingYear, PostingDate, RefKey, RefNo, docCostCenterCode, dt_DocInfo, transaction);

            // The header update, voucher and history run only when the advice produced detail
            // lines and SingleAdvice is false. A single-advice caller gets the advice back without
            // a voucher or history row.
            if (record.AdviceDetailFound && !SingleAdvice)
            {
                StringBuilder updateCommand = new StringBuilder("Update GL_ADVICE_HEADER_T ");
                updateCommand.Append(" set DOC_REF_NO = '").Append(RefNo).Append("' ");
                updateCommand.Append(" , ADVICE_AMOUNT='").Append(record.TotalDebitAmount).Append("' ");
                updateCommand.Append(" , MATRIX_ID='").Append(Matrix.MATRIX_ID).Append("' ");
                updateCommand.Append(record.GetWhereCond);
                DB.ExecuteDML(updateCommand.ToString(), transaction);
                LogHelper.WriteToLog("New Advice Created " + record.ADVICE_TYPE + "-" + record.FISCAL_YEAR.Trim() + "-" + record.ADVICE_NO);

                // The voucher is created from the stamped advice. For underwriting, its key and
                // the advice key are then stored in IL_DOC_POSTING_HISTORY_T through
                // InsertPostingHistory.
                VoucherHeaderModel VoucherInfo = AdviceHeaderUtility.CreateVoucherOnAdvice(record, transaction, true);

                LogHelper.WriteToLog("New Voucher Created " + VoucherInfo.VOUCHER_TYPE + "-" + record.FISCAL_YEAR.Trim() + "-" + VoucherInfo.VOUCHER_NO);
                if (model.MODULE_CODE == MODULE_UNDERWRITING)
                    InsertPostingHistory(doc, VoucherInfo, record, transaction);

            }
            return record;
        }
        #endregion

        #region Functions after posting

        public string UpdatePostingTag(PostingDataModel model, string PostingDate, OracleCommand transaction)
        {
            return UpdatePostingTag(model, 0, 0, PostingDate, transaction);
        }
        public List<UnderwritingChecksDataModel> GetUnderwritingChecks(DocumentHeaderModelILAS model, OracleCommand command)
        {
            List<UnderwritingChecksDataModel> lst = new List<UnderwritingChecksDataModel>();
            OracleParameter[] param = new OracleParameter[3];
            param[0] = new OracleParameter("ORG_ID", model.OrgId);
            param[1] = new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode);
            param[2] = new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode);

            string strQry = "select * from GLAS_SUB_PROD_UNDWT_CHECKS_T " + DB.GetWhereFromParam(param);
            DataTable dt = DB.ExecuteQuery(strQry, param, command);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow item in dt.Rows)
                {
                    UnderwritingChecksDataModel check = new UnderwritingChecksDataModel();
                    check.CheckType = Convert.ToInt32(item["CHECK_TYPE"].ToString());
                    check.ValueType = item["VALUE_TYPE"].ToString();

                    //1 single value, 2 is range
                    if (check.IsSingleValue)
                        check.Value1 = Convert.ToDouble(item["STANDARD_VALUE1"].ToString());
                    if (check.IsRangeValue)
                    {
                        check.Value1 = Convert.ToDouble(item["STANDARD_VALUE1"].ToString());
                        check.Value2 = Convert.ToDouble(item["STANDARD_VALUE2"].ToString());
                    }
                    lst.Add(check);
                }
            }
            return lst;
        }




        private bool IsFlagStandard(UnderwritingChecksDataModel check, double DocValue)
        {
            if (check.IsSingleValue)
            {
                if (DocValue > check.Value1)
                {
                    return false;
                }
            }
            if (check.IsRangeValue)
            {
                if (DocValue > check.Value2 || DocValue < check.Value1)
                {
                    return false;
                }
            }
            return true;
        }
        private bool IsSubStandardAnswerFound(DocumentHeaderModelILAS docHeader, string CheckListKey, OracleCommand transaction)
        {
            //get medical questions
            var sql = new StringBuilder(" SELECT * FROM PF_RISK_PROF_QUESTION_SETUP_T a, CHECKLIST_ANSWERS_T b ");
            sql.Append("WHERE a.ORG_ID = b.ORG_ID ");
            sql.Append("AND a.QUESTION_ID  = b.QUESTION_ID ");
            sql.Append("AND a.ORG_ID='" + docHeader.OrgId + "' AND CHECKLIST_KEY='" + CheckListKey + "'");
            // Answers stored as '300' compare as 'Y' and '301' as 'N'. Any other answer is
            // compared as stored.
            sql.Append("AND CASE WHEN b.ANSWER ='300' THEN 'Y' WHEN b.ANSWER ='301' THEN 'N' ELSE b.ANSWER END = a.SUB_STANDARD_ON ");
            DataTable dt = DB.ExecuteQuery(sql.ToString(), transaction);
            return dt.Rows.Count > 0;
        }
        public static bool IsOccupationalLoadingExists(DocumentHeaderModelILAS docHeader, OracleCommand command)
        {
            StringBuilder strQuery = new StringBuilder("select 'y' from TK_ILL_DOC_LOADING ");
            strQuery.Append(DB.GetWhereFromParam(docHeader.GetWhereParams));
            strQuery.Append(" and LOADING_TYPE='OC' ");
            DataTable table = DB.ExecuteQuery(strQuery.ToString(), docHeader.GetWhereParams, command);
            return table.Rows.Count > 0;
        }
        private bool UpdateUnderwritingFlags(DocumentHeaderModelILAS docHeader, int DocStatus, OracleCommand transaction)
        {
            if (docHeader.IsQuotation)
            {
                // The reset to the standard decision runs before any check, so a quotation with no
                // flags ends up standard even if it was sub-standard before.
                DocHeaderUtilityILAS.ChangeDocDecision(docHeader, "Decision Changed during Underwriting Flags Checking - Default", UNDWT_DECISION_STANDARD, true, "", null, transaction);
                CustomerProfileDataModel profile = new UnderwritingEntryService().GetCustomerProfiles(docHeader, transaction);
                List<UnderwritingChecksDataModel> lst = GetUnderwritingChecks(docHeader, transaction);
                List<string> Flags = new List<string>();
                bool HasFlags = false;
                foreach (UnderwritingChecksDataModel item in lst)
                {

                    if (item.IsAP_AI)
                    {
                        if (!IsFlagStandard(item, profile.AP_AI))
                        {
                            HasFlags = true;
                            Flags.Add("AP/AI above standard value");
                        }
                    }
                    if (item.IsBMI)
                    {
                        if (!IsFlagStandard(item, profile.BMI))
                        {
                            HasFlags = true;
                            Flags.Add("BMI not between standard value");
                        }
                    }
                }

                if (IsSubStandardAnswerFound(docHeader, DocHeaderUtilityILAS.GetChecklistKeyForMedicalQuestionnaireMember(docHeader), transaction))
                {
                    HasFlags = true;
                    Flags.Add("Medical Questionnaire");
                }
                if (IsOccupationalLoadingExists(docHeader, transaction))
                {
                    HasFlags = true;
                    Flags.Add("Occupational Loading Found");
                }
                if (DocStatus == DOC_STATUS_REQUIREMENT)
                {
                    HasFlags = true;
                    Flags.Add("Auto Requirements");
                }
                // For example, a BMI flag and an occupational loading give the decision text
                // "...Checking - BMI not between standard value,Occupational Loading Found" and
                // the remark "BMI not between standard value, Occupational Loading Found".
                if (HasFlags)
                {
                    string CheckSuiteAnalysis = CacheManager.GetReserveWord("SUITE_ANALYSIS");
                    if (CheckSuiteAnalysis == "Y") docHeader.DecisionCode = UNDWT_DECISION_SUB_STANDARD;
                    DocHeaderUtilityILAS.ChangeDocDecision(docHeader, "Decision Changed during Underwriting Flags Checking - " + string.Join(",", Flags), UNDWT_DECISION_SUB_STANDARD, true, string.Join(", ", Flags), null, transaction);
                }
                return HasFlags;
            }
            else return false;
        }
        /// <summary>
        /// Update Trnsaction Tag to Y on POST After advice and voucher created
        /// </summary>
        /// <param name="model"></param>
        /// <param name="transaction"></param>
        public string UpdatePostingTag(PostingDataModel model, int DecisionCode, int DocStatus, string PostingDate, OracleCommand transaction)
        {
            string Sysdate = DBSyntax.GetSysdateSyntax();
            string UserName = UserGlobals.GetUserName();
            if (model.MODULE_CODE == MODULE_UNDERWRITING)
            {
                DocHeaderUtilityILAS.ValidatePostingModel(model);
                DocumentHeaderModelILAS doc = model.PostingDocILAS;
                // The header is reloaded only when the model's document has no BaseDocNo.
                // Otherwise the object already on the model is used as is.
                if (string.IsNullOrEmpty(doc.BaseDocNo))
                    doc = DocHeaderUtilityILAS.GetDocObj(doc.ReferenceKey, doc.RecordType, doc.DocType, transaction);

                StringBuilder updateToPosted = new StringBuilder("update IL_DOC_HEADER_T set  ");
                updateToPosted.Append(" POSTING_TAG='Y' ");
                updateToPosted.Append(" , POST_USER='").Append(UserName).Append("',LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ");
                List<OracleParameter> postParams = new List<OracleParameter>();
                // PostingDate must be in the DD_MM_YYYY format used by to_date here. The same text
                // feeds POST_DATE, ISSUE_DATE, SUBMIT_DATE and FIRST_SUBMISSION_DATE.
                updateToPosted.Append(" , POST_DATE= to_date(:POST_DATE,'" + DateFormats.DD_MM_YYYY + "') ");
                postParams.Add(new OracleParameter("POST_DATE", PostingDate));
                SiteMasterDataModel site = new SiteMasterDataModel();
                // ISSUE_DATE is overwritten with the posting date only when the site's
                // BackLogEntry is "N". Any other value keeps the stored issue date.
                if (site.BackLogEntry == "N")
                {
                    updateToPosted.Append(" , ISSUE_DATE= to_date(:ISSUE_DATE,'" + DateFormats.DD_MM_YYYY + "') ");
                    postParams.Add(new OracleParameter("ISSUE_DATE", PostingDate));
                }
                updateToPosted.Append(" , DOC_REFERENCE_NO= '").Append(doc.RefNo).Append("' ");
                // With SUITE_ANALYSIS "Y", the passed decision is kept unless the status is the
                // requirement status, which forces sub-standard. With any other setting, the
                // decision is always standard. For example, SUITE_ANALYSIS "N" with a pending
                // decision still writes the standard decision.
                if (doc.IsQuotation)
                {
                    string CheckSuiteAnalysis = CacheManager.GetReserveWord("SUITE_ANALYSIS");
                    if (CheckSuiteAnalysis == "Y")
                    {  if(DocStatus == DOC_STATUS_REQUIREMENT) DecisionCode = UNDWT_DECISION_SUB_STANDARD; }
                    else
                        DecisionCode = UNDWT_DECISION_STANDARD;


                    updateToPosted.Append(" , UNDWT_STATUS = '").Append(DocStatus).Append("' ");
                    updateToPosted.Append(" , SUBMIT_TAG = 'Y'");
                    updateToPosted.Append(" , SUBMIT_DATE = to_date(:SUBMIT_DATE,'" + DateFormats.DD_MM_YYYY + "')").Append("");
                    postParams.Add(new OracleParameter("SUBMIT_DATE", PostingDate));
                    updateToPosted.Append(" , SUBMIT_BY = '").Append(UserName).Append("'");
                    // FIRST_SUBMISSION_DATE is written only while it is null, so resubmissions
                    // keep the original first date and SUBMIT_DATE moves forward.
                    updateToPosted.Append(" , FIRST_SUBMISSION_DATE = CASE WHEN FIRST_SUBMISSION_DATE IS NULL THEN to_date(:FIRST_SUBMISSION_DATE,'" + DateFormats.DD_MM_YYYY + "') ELSE FIRST_SUBMISSION_DATE END ");
                    postParams.Add(new OracleParameter("FIRST_SUBMISSION_DATE", PostingDate));
                    updateToPosted.Append(" , UNDWT_DECISION = '").Append(DecisionCode).Append("' ");

                    //Update Underwriting flags
                    bool HasFlags = UpdateUnderwritingFlags(doc, DocStatus, transaction);
                    if (!HasFlags)
                        DocHeaderUtilityILAS.ChangeDocDecision(doc, "Decision Changed during Convert to Proposal", DecisionCode, false, "", null, transaction);
                    DocHeaderUtilityILAS.ChangeDocStatus(doc, "Status Changed during Convert to Proposal", DocStatus, null, transaction);
                }

                updateToPosted.Append(" ");
                updateToPosted.Append(DB.GetWhereFromParam(doc.GetWhereParams));
                postParams.AddRange(doc.GetWhereParams);
                DB.ExecuteDML(updateToPosted.ToString(), postParams.ToArray(), transaction);

                // Alterations also mark the parent record "P" of the policy document type as
                // posted. Its POST_DATE is parsed from PostingDate as dd/MM/yyyy.
                if (model.IsAlteration)
                {
                    DocumentHeaderModelILAS ParentDoc = DocHeaderUtilityILAS.GetDocObj(doc.ReferenceKey, "P", DOC_TYPE_POLICY, transaction);
                    OracleParameter[] updateParams1 = new OracleParameter[5];
                    updateParams1[0] = new OracleParameter("POSTING_TAG", "Y");
                    updateParams1[1] = new OracleParameter("POST_USER", UserGlobals.GetUserName());
                    updateParams1[2] = new OracleParameter("POST_DATE", PostingDate.ToDateTime("dd/MM/yyyy").Value);
                    updateParams1[3] = new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName());
                    updateParams1[4] = new OracleParameter("LAST_UPDATE_DATE", GetSysdateObject(transaction));
                    DB.UpdateRecord("IL_DOC_HEADER_T", updateParams1, ParentDoc.GetWhereParams, transaction);
                }

                // The first posting of a policy sets POLICY_POSTED on every issue and endorsement
                // row of its proposal. CreatePrFromComplianceCheck later uses that flag to decide
                // whether a receipt targets the policy or the quotation.
                if (doc.IsPolicy && !doc.IsAlteration)
                {
                    var mainDoc = doc.GetProposal(transaction);
                    OracleParameter[] updateParams1 = new OracleParameter[3];
                    updateParams1[0] = new OracleParameter("POLICY_POSTED", "Y");
                    updateParams1[1] = new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName());
                    updateParams1[2] = new OracleParameter("LAST_UPDATE_DATE", GetSysdateObject(transaction));
                    DB.UpdateRecord("IL_DOC_HEADER_T", updateParams1, mainDoc.GetWhereParamsWihoutIssueCountAndEndorsement, transaction);
                }

                LogHelper.WriteToLog("Document " + doc.RefNo + " Posted Successfully by " + UserName);
                string message = "Document " + doc.RefNo + " Posted Successfully";
                if (doc.IsQuotation)
                    message = "Document " + doc.RefNo + " Submitted to Underwriter Successfully";
                return message;
            }
            return null;
        }

        public bool UpdatePolicyPostingTag(DocumentHeaderModelILAS docHeader, OracleCommand transaction)
        {
            string Sysdate = DBSyntax.GetSysdate(transaction).Split(' ')[0];
            string UserName = UserGlobals.GetUserName();

            StringBuilder updateToPosted = new StringBuilder("update IL_DOC_HEADER_T set  ");
            updateToPosted.Append(" POSTING_TAG='Y' ");
            updateToPosted.Append(" , POST_USER='").Append(UserName).Append("',LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("', LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append(" ");
            updateToPosted.Append(" , POST_DATE= to_date('").Append(Sysdate).Append("','" + DateFormats.DD_MM_YYYY + "') ");
            updateToPosted.Append(" ");
            updateToPosted.Append(docHeader.GetWhereCond);
            DB.ExecuteDML(updateToPosted.ToString(), transaction);
            return true;
        }

        /// <summary>
        /// Maintaining Posting History and Documents in one Transaction -- CALLED FROM MATRIX CONTROLLER
        /// </summary>
        /// <param name="docHeader"></param>
        /// <param name="VoucherInfo"></param>
        /// <param name="AdviceInfo"></param>
        /// <param name="command"></param>
        public void InsertPostingHistory(DocumentHeaderModelILAS docHeader, VoucherHeaderModel VoucherInfo, AdviceHeaderModel AdviceInfo, OracleCommand command)
        {
            string VoucherKey = new StringBuilder("").Append(VoucherInfo.ORG_ID).Append("-").Append(VoucherInfo.BRANCH_ID).Append("-").Append(VoucherInfo.VOUCHER_TYPE).Append("-").Append(VoucherInfo.FISCAL_YEAR).Append("-").Append(VoucherInfo.VOUCHER_NO).ToString();
            string AdviceKey = new StringBuilder("").Append(AdviceInfo.ORG_ID).Append("-").Append(AdviceInfo.BRANCH_ID).Append("-").Append(AdviceInfo.ADVICE_TYPE).Append("-").Append(AdviceInfo.FISCAL_YEAR).Append("-").Append(AdviceInfo.ADVICE_NO).ToString();
            string Sysdate = DBSyntax.GetSysdateSyntax();

            // SERIAL_NO is the document's current maximum plus 1, or 1 when the document has no
            // history rows yet.
            string sql = "SELECT " + DBSyntax.NVL + "(MAX(SERIAL_NO),0)+1 FROM IL_DOC_POSTING_HISTORY_T ";
            sql += docHeader.GetWhereCond;
            DataTable dt0 = DB.ExecuteQuery(sql, command);
            int SerialNo = Convert.ToInt32(dt0.Rows[0][0].ToString());

            string PKCols = DocHeaderUtilityILAS.GetPKColsForInsert();
            string PKVals = DocHeaderUtilityILAS.GetPKValsForInsert(docHeader);
            StringBuilder sqlInsert = new StringBuilder("Insert into IL_DOC_POSTING_HISTORY_T  (")
                .Append(PKCols).Append(",SERIAL_NO,POST_BY, POST_DATE,MATRIX_ID,VOUCHER_NO,ADVICE_NO,CREATED_BY,CREATION_DATE) ");
            sqlInsert.Append("values(").Append(PKVals).Append(" ,'").Append(SerialNo).Append("' ,'").Append(UserGlobals.GetUserName()).Append("' , to_date('").Append(VoucherInfo.VOUCHER_DATE).Append("','" + DateFormats.DD_MM_YYYY + "'),'").Append(VoucherInfo.MATRIX_ID).Append("', '").Append(VoucherKey).Append("','").Append(AdviceKey).Append("','").Append(UserGlobals.GetUserName()).Append("',").Append(Sysdate).Append(")");
            DB.ExecuteDML(sqlInsert.ToString(), command);
        }

        public void InsertDocumentTracking(DocumentHeaderModelILAS docHeader, OracleCommand command)
        {
            string PKCols = DocHeaderUtilityILAS.GetPKColsForInsert();
            string PKVals = DocHeaderUtilityILAS.GetPKValsForInsert(docHeader);

            string sqlInsert = "Insert into  ILAS_DOCUMENT_TRACKING_T  (" + PKCols + ") values(" + PKVals + ")";
            DB.ExecuteDML(sqlInsert, command);
        }
        #endregion

        #region Create PR From Compliance Check
        public void CreatePrFromComplianceCheck(DocumentHeaderModelILAS DocHeaderModel, OracleCommand command)
        {
            StringBuilder sql = new StringBuilder($"SELECT PR_AMOUNT,PR_DATE,PARTNER_ID FROM IL_DOC_HEADER_T");
            sql.Append(DocHeaderModel.GetWhereCondForQoutation);
            DataTable dt = DB.ExecuteQuery(sql.ToString(), command);
            if (dt.Rows.Count > 0)
            {
                var PRAmount = dt.Rows[0][0].ToString() != "" ? dt.Rows[0][0].ToString() : string.Empty;
                var PRDate = dt.Rows[0][1].ToString() != "" ? dt.Rows[0][1].ToString() : string.Empty;
                var PartnerId= dt.Rows[0][2].ToString() != "" ? dt.Rows[0][2].ToString() : string.Empty;
                // A missing amount or a missing date skips the whole receipt silently. The partner
                // row read next must exist, because its first row is read without a count check.
                if (!string.IsNullOrEmpty(PRDate) && !string.IsNullOrEmpty(PRAmount))
                {
                    StringBuilder sql1 = new StringBuilder($"SELECT PARTNER_ID,PARTNER_NAME,BANK_CODE,BRANCH_CODE,BANK_ACCOUNT FROM AM_PARTNER_T WHERE ORG_ID={DocHeaderModel.OrgId.ToString()} AND PARTNER_ID={PartnerId??""}");
                    DataTable dt1 = DB.ExecuteQuery(sql1.ToString(), command);

                    string BranchId = DocHeaderModel.BranchId.ToString();
                    string Ref_No = "";
                    string CLIENT_CODE = "";
                    string SL_TYPE = "";
                    string FROM_DATE = "";
                    string ACCOUNT_CODE = "";
                    string DOCUMENT_TYPE = "";

                    CultureInfo provider = new CultureInfo("en-US");
                    // The receipt date is parsed with en-US culture, so a text date is read month
                    // first. The receipt month and year come from the parsed date.
                    DateTime DueDate = Convert.ToDateTime(PRDate, provider);
                    string Month = DueDate.Month.ToString();
                    string Year = DueDate.Year.ToString();

                    string MonthA = Month;
                    // Single-digit months are left-padded, so month 3 becomes "03", and PR_MONTH
                    // is always two characters.
                    if (MonthA.Length == 1)
                    {
                        Month = MonthA.PadLeft(2, '0');

                    }

                    string MASTER_REF_NO = DocHeaderModel.MasterRefNo.ToString().Trim();
                    // Apostrophes are stripped from the master reference number because it is
                    // placed inside quoted SQL literals in the queries below.
                    if (MASTER_REF_NO.Contains("'"))
                    {
                        MASTER_REF_NO = MASTER_REF_NO.Replace("'", "");
                    }
                    string KNOCKOFF_DATE = null;
                    DateTime? KnockOffDate = null;
                    if (!string.IsNullOrEmpty(KNOCKOFF_DATE))
                    {
                        KnockOffDate = Convert.ToDateTime(KNOCKOFF_DATE, provider);
                    }
                    string BANK_CODE = dt1.Rows[0][2].ToString().Trim();
                    string BRANCH_CODE = dt1.Rows[0][3].ToString().Trim();
                    string BANK_ACCOUNT_CODE1 = dt1.Rows[0][4].ToString().Trim();

                    #region NEW CODE

                    string INSTRUMENT_AMOUNT = PRAmount;
                    string PRIORITY_FLAG = "0";
                    string SL0 = "Y";
                    string VoucherNumber = "-", VOUCHER_TYPE1 = "Clear", CLEAR_BY1 = UserGlobals.GetUserName(), VOUCHER_TYPE = CacheManager.GetReserveWord("PROV_RECEIPT_VOUCHER_TYPE");
                    string LOCK_CHECK = "Y";
                    if ((SL0 == "N" || SL0 == "") || SL0 == "null")
                    {
                        VOUCHER_TYPE1 = "";
                        CLEAR_BY1 = "";
                        VOUCHER_TYPE = "";
                        VoucherNumber = "";
                    }

                    // A proposal with the same master reference that has a converted policy number
                    // and POLICY_POSTED 'Y' makes the target type "P". Otherwise the receipt
                    // targets the quotation ("Q").
                    StringBuilder docTypeQuery = new StringBuilder(" select DOCUMENT_TYPE from IL_DOC_HEADER_T  ");
                    docTypeQuery.Append(" where ORG_ID= '").Append(DocHeaderModel.OrgId).Append("'  ");
                    docTypeQuery.Append(" and MASTER_REF_NO= '").Append(MASTER_REF_NO).Append("'  ");
                    docTypeQuery.Append(" and DOCUMENT_TYPE ='").Append(DOC_TYPE_PROPOSAL).Append("'");
                    docTypeQuery.Append(" and CONVERTED_POLICY_NO IS NOT NULL");
                    docTypeQuery.Append(" and " + DBSyntax.NVL + "(POLICY_POSTED,'N') = 'Y'");
                    DataTable dtDocType = DB.ExecuteQuery(docTypeQuery.ToString(), command);
                    if (dtDocType.Rows.Count == 0)
                    {
                        DOCUMENT_TYPE = "Q";
                    }
                    else
                    {
                        DOCUMENT_TYPE = "P";
                    }

                    StringBuilder sqlQr1 = new StringBuilder(" where ORG_ID= '" + DocHeaderModel.OrgId + "' and BRANCH_ID = '" + BranchId + "' and MASTER_REF_NO = '" + MASTER_REF_NO + "' and DOCUMENT_TYPE = '" + DOCUMENT_TYPE + "'");
                    StringBuilder costCCenterDataQuery = new StringBuilder("SELECT CLIENT_CODE,DOC_REFERENCE_KEY FROM IL_DOC_HEADER_T ")
                    .Append(sqlQr1);


                    DataTable costCCenterData = DB.ExecuteQuery(costCCenterDataQuery.ToString(), command);
                    if (costCCenterData.Rows.Count > 0)
                    {
                        CLIENT_CODE = costCCenterData.Rows[0][0].ToString();
                        Ref_No = costCCenterData.Rows[0][1].ToString();
                    }
                    // The receipt is created only when a header of the chosen type was found for
                    // the master reference. Its DOC_REFERENCE_KEY then supplies the document
                    // object and the key segments used below.
                    if (!string.IsNullOrEmpty(Ref_No))
                    {
                        string[] keys0 = Ref_No.Split(',');
                        DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(Ref_No);
                        // The sub-ledger type is the first distinct non-null one configured on the
                        // POLICY_CONTRIBUTION matrix. With none configured it stays empty.
                        StringBuilder ClientCodeQry = new StringBuilder("SELECT distinct SUBLEDGER_TYPE FROM GL_ACCOUNT_MATRIX_DTL_T  where matrix_id = 'POLICY_CONTRIBUTION' and SUBLEDGER_TYPE is not null");
                        DataTable costCCenterData0 = DB.ExecuteQuery(ClientCodeQry.ToString(), command);
                        if (costCCenterData0.Rows.Count > 0)
                        {
                            SL_TYPE = costCCenterData0.Rows[0][0].ToString();
                        }


                        StringBuilder bankBranchAccQuery = new StringBuilder(" where ORG_ID= '" + DocHeaderModel.OrgId + "' AND BANK_CODE ='" + BANK_CODE + "' and BRANCH_CODE = '" + BRANCH_CODE + "' AND ACCOUNT_CODE='" + BANK_ACCOUNT_CODE1 + "' ");
                        StringBuilder BANK_ACCOUNT_CODE = new StringBuilder("SELECT BANK_ACCOUNT_CODE FROM Gl_BANK_ACCOUNT_T ")
                        .Append(bankBranchAccQuery);


                        DataTable bankBranchACC = DB.ExecuteQuery(BANK_ACCOUNT_CODE.ToString(), command);
                        if (bankBranchACC.Rows.Count > 0)
                        {
                            ACCOUNT_CODE = bankBranchACC.Rows[0][0].ToString();
                        }


                        ProvisionalReceiptILHeaderModel PR = new ProvisionalReceiptILHeaderModel
                        {
                            ORG_ID = Convert.ToInt32(DocHeaderModel.OrgId),
                            BRANCH_ID = Convert.ToInt32(BranchId),

                            KNOCKOFF_DATE = DueDate.ToString()
                        };
                        PR.PR_YEAR = Year;
                        PR.PR_MONTH = Month;
                        // The receipt number and reference number are generated from the org,
                        // branch, year and month set on PR just above, so those fields must be
                        // filled first.
                        PR.RECEIPT_NO = Convert.ToInt32(VoucherHeaderUtility.GetNewPRILNo(PR, command));
                        PR.PR_REF_NO = VoucherHeaderUtility.GetPRILRefNo(PR, "IL_PR_REFERENCE", command);

                        OracleParameter[] updateParams0 = new OracleParameter[27];
                        updateParams0[0] = new OracleParameter("RECEIPT_NO", PR.RECEIPT_NO);
                        updateParams0[1] = new OracleParameter("ORG_ID", DocHeaderModel.OrgId);
                        updateParams0[2] = new OracleParameter("BRANCH_ID", BranchId);
                        updateParams0[3] = new OracleParameter("SL_TYPE", SL_TYPE);
                        updateParams0[4] = new OracleParameter("SL_CODE", CLIENT_CODE);
                        updateParams0[5] = new OracleParameter("KNOCKOFF_DATE", DueDate);
                        updateParams0[6] = new OracleParameter("BANK_CODE", BANK_CODE);
                        updateParams0[7] = new OracleParameter("BRANCH_CODE", BRANCH_CODE);
                        updateParams0[8] = new OracleParameter("BANK_ACCOUNT_CODE", ACCOUNT_CODE);
                        updateParams0[9] = new OracleParameter("BANK_ACCOUNT", BANK_ACCOUNT_CODE1);
                        updateParams0[10] = new OracleParameter("LOCK_CHECK", LOCK_CHECK);
                        updateParams0[11] = new OracleParameter("INSTRUMENT_AMOUNT", INSTRUMENT_AMOUNT);
                        updateParams0[12] = new OracleParameter("CLEARENCE_CHECK", SL0);
                        updateParams0[13] = new OracleParameter("VOUCHER_TYPE", VOUCHER_TYPE);
                        updateParams0[14] = new OracleParameter("STATUS", VOUCHER_TYPE1);
                        updateParams0[15] = new OracleParameter("COMMENTS", VoucherNumber);
                        updateParams0[16] = new OracleParameter("CLEAR_BY", CLEAR_BY1);
                        updateParams0[17] = new OracleParameter("LOCK_DATE", DateTime.Now);
                        updateParams0[18] = new OracleParameter("LOCK_BY", UserGlobals.GetUserName());
                        updateParams0[19] = new OracleParameter("POLICY", MASTER_REF_NO);
                        updateParams0[20] = new OracleParameter("PR_YEAR", PR.PR_YEAR);
                        updateParams0[21] = new OracleParameter("PR_MONTH", PR.PR_MONTH);
                        updateParams0[22] = new OracleParameter("PR_REF_NO", PR.PR_REF_NO);
                        updateParams0[23] = new OracleParameter("PR_TYPE", "S");
                        updateParams0[24] = new OracleParameter("APPLICATION_ID", WelneLix.CalvoVio.ProjectGlobalValues.ILASAppId);//IL APPLICATION ADDED
                        updateParams0[25] = new OracleParameter("CREATED_BY", UserGlobals.GetUserName());
                        updateParams0[26] = new OracleParameter("CREATION_DATE", DateTime.Now);

                        DB.InsertRecord("IL_PR_HEADER_T", updateParams0, command);

                        StringBuilder sqlqry;

                        string Date = "";

                        // The detail's due date is the commencement date for a non-policy document
                        // and the earliest installment due date for a policy. With no row it stays
                        // empty.
                        if (!docObj.IsPolicy)
                        {
                            StringBuilder sql0 = new StringBuilder("select  to_char(COMM_DATE, 'DD-MM-yyyy')  AS DUE_DATE from IL_DOC_HEADER_T ");
                            sql0.Append(DB.GetWhereFromParam(docObj.GetWhereParams));
                            DataTable dt0 = DB.ExecuteQuery(sql0.ToString(), docObj.GetWhereParams, command);
                            if (dt0.Rows.Count > 0)
                            {
                                Date = dt0.Rows[0][0].ToString();
                            }

                        }
                        else
                        {
                            StringBuilder sql01 = new StringBuilder("select  to_char(min(DUE_DATE), 'DD-MM-yyyy') AS DUE_DATE from IL_DOC_INSTALLMENTS_T ");
                            sql01.Append(DB.GetWhereFromParam(docObj.GetWhereParams));
                            DataTable dt01 = DB.ExecuteQuery(sql01.ToString(), docObj.GetWhereParams, command);
                            if (dt01.Rows.Count > 0)
                            {
                                Date = dt01.Rows[0][0].ToString();
                            }

                        }


                        // S_NO is the next serial within this receipt's org, branch, receipt
                        // number, month and year. A fresh receipt therefore starts at 1.
                        sqlqry = new StringBuilder("select " + DBSyntax.NVL + "(max(S_NO),0)+1 from IL_PR_DETAIL_T where ORG_ID='" + DocHeaderModel.OrgId + "' and BRANCH_ID='" + BranchId + "' and RECEIPT_NO='" + PR.RECEIPT_NO + "' and PR_MONTH='" + PR.PR_MONTH + "' and PR_YEAR='" + PR.PR_YEAR + "' ");
                        int SNOPRHE1 = Convert.ToInt32(DB.ExecuteQuery(sqlqry.ToString(), command).Rows[0][0].ToString());
                        // The detail line is copied from the target header row by INSERT ...
                        // SELECT. The receipt fields and amounts come from here, and the document
                        // numbers and advance amounts come from the header itself.
                        string queryinst1 = "insert into IL_PR_DETAIL_T (S_NO,ORG_ID, BRANCH_ID, RECEIPT_NO, PR_YEAR,PR_MONTH, DOCUMENT_NO, DOCUMENT_TYPE, ENDORSEMENT_NO,GDH_DOC_REFERENCE_NO, ADVANCE_AMOUNT, ADVANCE_AMOUNT_ADHOC, ISSUE_COUNT, MASTER_REF_NO,RECEIVED_AMOUNT,RECEIVED_AMOUNT_ADHOC,GDH_DOC_REF_NO_KEY,DUE_DATE,APPLICATION_ID)";
                        queryinst1 += "SELECT " + SNOPRHE1 + ",'" + DocHeaderModel.OrgId + "', '" + BranchId + "', '" + PR.RECEIPT_NO + "', '" + PR.PR_YEAR + "', '" + PR.PR_MONTH + "',DOCUMENT_NO,DOCUMENT_TYPE, ENDORSEMENT_NO,";
                        queryinst1 += "DOC_REFERENCE_NO, ADVANCE_AMOUNT, TOPUP_AMOUNT, ISSUE_COUNT, MASTER_REF_NO,'" + INSTRUMENT_AMOUNT + "','" + PRIORITY_FLAG + "','" + Ref_No + "', " + DBSyntax.GetStringAsDate(Date, DateFormats.DD_MM_YYYY) + "," + WelneLix.CalvoVio.ProjectGlobalValues.ILASAppId;
                        queryinst1 += " FROM IL_DOC_HEADER_T " + DB.GetWhereFromParam(docObj.GetWhereParams) + " and MASTER_REF_NO  = '" + MASTER_REF_NO + "' ";
                        DB.ExecuteDML(queryinst1, docObj.GetWhereParams, command);
                        if (SL0 == "Y")
                        {
                            var sysdate = DBSyntax.GetSysdateSyntax();

                            ProvisionalReceiptILHeaderModel pr = new ProvisionalReceiptILHeaderModel();
                            pr.ORG_ID = Convert.ToInt32(DocHeaderModel.OrgId);
                            pr.BRANCH_ID = Convert.ToInt32(BranchId);

                            pr.PR_YEAR = PR.PR_YEAR;
                            pr.PR_MONTH = PR.PR_MONTH;
                            pr.APPLICATION_ID = ILASAppId;// IL APPLICATION ADDED

                            pr.CLEARENCE_DATE = DateTime.Now.ToString("dd/MM/yyyy");
                            pr.VOUCHER_TYPE = VOUCHER_TYPE;
                            pr.POLICY_HOLDER_NAME = null;
                            pr.INSTRUMENT_AMOUNT = 0;
                            pr.BANK_CODE = BANK_CODE;
                            pr.BRANCH_CODE = BRANCH_CODE;
                            pr.BANK_ACCOUNT_CODE = ACCOUNT_CODE;
                            pr.INSTRUMENT_TYPE = null;
                            if (KnockOffDate != null)
                                pr.INSTRUMENT_DATE = ((DateTime)KnockOffDate).ToString("dd/MM/yyyy");
                            pr.INSTRUMENT_NUMBER = null;
                            pr.DRAWN_ON = null;
                            pr.RECEIPT_NO = PR.RECEIPT_NO;

                            ProvisionalReceiptILService PRilService = new ProvisionalReceiptILService();
                            string quotationStatus = "No";
                            docObj = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(Ref_No);
                            if (docObj.IsQuotation)
                                quotationStatus = PRilService.GetQuotationStatus(DocHeaderModel.OrgId.ToString() ?? "", MASTER_REF_NO, command);

                            StringBuilder updateQry = new StringBuilder("UPDATE IL_DOC_HEADER_T SET  ");
                            // The receipt amount is added to ADVANCE_AMOUNT, with null treated as
                            // 0, but only on the issue 1, endorsement 0 row. keys0[5] is the
                            // document-type segment of the reference key.
                            updateQry.Append(" ADVANCE_AMOUNT=" + DBSyntax.NVL + "(ADVANCE_AMOUNT,0)+").Append(INSTRUMENT_AMOUNT).Append("  ");
                            updateQry.Append(" ,LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("', LAST_UPDATE_DATE=").Append(sysdate);
                            updateQry.Append(" where ORG_ID=").Append(DocHeaderModel.OrgId).Append("  ");
                            updateQry.Append(" and BRANCH_ID=").Append(BranchId).Append("  ");
                            updateQry.Append(" AND MASTER_REF_NO='").Append(MASTER_REF_NO).Append("'  ");
                            updateQry.Append(" AND DOCUMENT_TYPE='").Append(keys0[5]).Append("'  ");
                            updateQry.Append(" AND ISSUE_COUNT = 1 AND endorsement_no=0 ");
                            DB.ExecuteDML(updateQry.ToString(), command);

                            if (string.IsNullOrEmpty(INSTRUMENT_AMOUNT)) INSTRUMENT_AMOUNT = "0";
                            DocMessagingService.SendReceiptClearanceSMSAndEMail(docObj, Convert.ToDouble(INSTRUMENT_AMOUNT), PR.RECEIPT_NO.ToString() ?? "", command);


                            // The clearance voucher is created first. The matrix then runs on the
                            // receipt with a single detail keyed by the originating quotation's
                            // reference key.
                            VoucherHeaderModel voucher = PRilService.CreateClearanceVoucher(pr, command);
                            ProvisionalReceiptDetailModel detail = new ProvisionalReceiptDetailModel();
                            detail.GDH_DOC_REF_NO_KEY = DocHeaderModel.ReferenceKey;

                            pr.Details = new ProvisionalReceiptDetailModel[] { detail };


                            PRilService.CallMatrix(pr, command);

                            LogHelper.WriteToLog("New Voucher Created " + voucher.VOUCHER_TYPE + "-" + voucher.FISCAL_YEAR.Trim() + "-" + voucher.VOUCHER_NO);
                        }
                    }
                    #endregion
                }
            }
        }
        #endregion
        #region ExportToExcel
        public string GetBulkPostingDocuments(CommonParamsDataModel model)
        {
            StringBuilder sql = new StringBuilder("select ");
            sql.Append(" DOC_REFERENCE_KEY ");
            sql.Append(" from IL_DOC_HEADER_T ");
            sql.Append(" where nvl(POSTING_TAG, 'N')='N' ");
            sql.Append(" AND DOCUMENT_TYPE='P' and trunc(CREATION_DATE) between ");
            sql.Append(" to_date(:FROM_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') ");
            sql.Append(" and to_date(:TO_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') ");
            OracleParameter[] dateParams = new OracleParameter[2];
            dateParams[0] = new OracleParameter("FROM_DATE", model.FromDate);
            dateParams[1] = new OracleParameter("TO_DATE", model.ToDate);
            DataTable dt = null;
            TransactionHandler queryTransaction = new TransactionHandler();
            TransactionHandler.TransactionBody queryBody = delegate (OracleCommand command)
            {
                dt = DB.ExecuteQuery(sql.ToString(), dateParams, command);
            };
            queryTransaction.ExecuteTransaction(queryBody);
            string message;
            foreach (DataRow item in dt.Rows)
            {
                string REF_NO = item[0].ToString();
                DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(REF_NO);
                // The model is built from the document's own keys with the underwriting module
                // code, and FillKeys derives model.keys from it. REF_NO comes from the request,
                // not from the document.
                PostingDataModel PostModel = new PostingDataModel { ORG_ID = doc.OrgId, BRANCH_ID = doc.BranchId, TAKAFUL_TYPE = doc.InsuType, COLS = DocHeaderUtilityILAS.GetPKColsArray(), VALS = DocHeaderUtilityILAS.GetPKValsArray(doc), REF_NO = model.RefNo, MODULE_CODE = MODULE_UNDERWRITING };
                DocHeaderUtilityILAS.FillKeys(PostModel);
                TransactionHandler transaction = new TransactionHandler();
                TransactionHandler.TransactionBody body = delegate (OracleCommand command)
                {
                    Post(PostModel, doc, false, null, command);
                };
                transaction.ExecuteTransaction(body);

            }
            message = "Posting Successfull";
            return message;
        }
        #endregion
    }
}
