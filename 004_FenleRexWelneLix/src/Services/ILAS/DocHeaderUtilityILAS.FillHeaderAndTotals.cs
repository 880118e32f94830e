/*
 * Builds and reads insurance document headers, plus the key values that posting expressions and
 * number generation use. FillPostingModel picks column names and values for the module, FillKeys
 * turns them into a lookup, and ReplacePlaceHolders puts them into expression text, so COLS and
 * VALS must be set before either of the last two runs. Header objects come from a save record, a
 * posted form or a DataRow, where FillHeader layers numbers and mapped text columns over the keys
 * that FillPKOnlyFromRow reads. The remaining methods sum installment, top-up and deduction
 * amounts for one document, each filtered by the header's own where parameters.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Text;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Services.Setups;
using FenleRex.WelneLix.CalvoVio;
using Oracle.ManagedDataAccess.Client;
using System.Linq;
using System.Data.SqlClient;
using Oracle.ManagedDataAccess.Types;
using DevExpress.Data.NetCompatibility.Extensions;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocHeaderUtilityILAS
    {
        /// <summary>
        /// Fills COLS and VALS as parallel arrays for the model's module, then rebuilds keys from
        /// them and merges extra placeholders. Only the object matching the module is read: DocObj
        /// for underwriting, SettObj for settlement and receipt for the provisional receipt module,
        /// so the others may be null. When MODULE_CODE matches none of the three, COLS and VALS
        /// keep whatever the model already held.
        /// </summary>
        public static void FillPostingModel(PostingDataModel model, Dictionary<string, string> ExtraPlaceHolders, DocumentHeaderModelILAS DocObj, SettlementEntryILDataModel SettObj = null, ProvisionalReceiptILHeaderModel receipt =null)
        {
            if (model.MODULE_CODE == ProjectGlobalValues.MODULE_UNDERWRITING)
            {
                // Each name's position here must match its value's position in VALS below, because
                // FillKeys and ReplacePlaceHolders pair them by index. A new column needs its
                // value added at the same place.
                model.COLS = new string[] { "ORG_ID", "BRANCH_ID","MAIN_PRODUCT_CODE", "SUB_PRODUCT_CODE", "TAKAFUL_TYPE", "DOCUMENT_TYPE", "RECORD_TYPE","DOCUMENT_YEAR","ISSUE_COUNT","ENDORSEMENT_NO" ,"APPLICATION_ID","ISSUE_DATE","DOCUMENT_NO", "BASE_DOC_NO"};
                model.VALS = new string[] { DocObj.OrgId.ToString() ?? "", DocObj.BranchId.ToString() ?? "", DocObj.MainProductCode.ToString() ?? ""
      ,                                      DocObj.SubProductCode.ToString() ?? "",
                                             DocObj.InsuType,
                                             DocObj.DocType,
                                             DocObj.RecordType,
                                             DocObj.Year,
                                             DocObj.IssueCount,
                                             DocObj.EndorsementNo,
                                             DocObj.ApplicationId,
                                             DocObj.IssueDate,
                                             DocObj.DocNo,
                                             DocObj.BaseDocNo
                };
            }
            else if (model.MODULE_CODE == ProjectGlobalValues.MODULE_SETTLEMENT)
            {
                // Settlement documents are keyed by organisation, branch and settlement number
                // only, all read from SettObj.
                model.COLS = new string[] { "ORG_ID", "BRANCH_ID", "SETT_NO" };
                model.VALS = new string[] { SettObj.ORG_ID.ToString() ?? "", SettObj.BRANCH_ID.ToString() ?? "", SettObj.SETT_NO.ToString() ?? "" };
            }
            else if(model.MODULE_CODE == ProjectGlobalValues.MODULE_PR_IL)
            {
                // Receipt keys mix numbers turned into text with PR_YEAR and PR_MONTH, which are
                // already text and become empty strings when null.
                model.COLS = new string[] { "ORG_ID", "BRANCH_ID", "RECEIPT_NO", "PR_YEAR" , "PR_MONTH"};
                model.VALS = new string[] { receipt.ORG_ID.ToString() ?? "", receipt.BRANCH_ID.ToString() ?? "", receipt.RECEIPT_NO.ToString() ?? "", receipt.PR_YEAR ?? "", receipt.PR_MONTH ?? ""};
            }
            // FillKeys replaces model.keys with a new dictionary, so it has to run before the
            // extra placeholders are merged. Calling it afterwards would discard them.
            FillKeys(model);
            if (ExtraPlaceHolders != null)
            {
                foreach (string k in ExtraPlaceHolders.Keys)
                {
                    // Column keys win over extra placeholders with the same name: a caller passing
                    // ORG_ID here still gets the value from COLS and VALS.
                    if (!model.keys.ContainsKey(k)) model.keys.Add(k, ExtraPlaceHolders[k]);
                }
            }
        }

        /// <summary>
        /// Swaps every occurrence of each column name in the expression for its value in single
        /// quotes, working in COLS order, then trims. For example, with ORG_ID 1 and BRANCH_ID 5,
        /// "ORG_ID=ORG_ID and BRANCH_ID=BRANCH_ID" becomes "'1'='1' and '5'='5'". The replace is
        /// plain substring matching, so any text in the expression that contains a column name is
        /// replaced as well.
        /// </summary>
        public static string ReplacePlaceHolders(PostingDataModel model, string ExpressionValue)
        {
            for (int i = 0; i < model.COLS.Length; i++)
            {
                ExpressionValue = ExpressionValue.Replace(model.COLS[i], "'" + model.VALS[i] + "'");
            }
            return ExpressionValue.Trim();
        }

        /// <summary>
        /// Turns the parallel COLS and VALS arrays into the model's keys dictionary. VALS must be
        /// at least as long as COLS, since each value is taken by the same index. When a column
        /// name repeats, the first value is kept and later ones are skipped while the index still
        /// advances.
        /// </summary>
        public static void FillKeys(PostingDataModel model)
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            int i = 0;
            foreach (string s in model.COLS)
            {
                if (!d.ContainsKey(s)) d.Add(s, model.VALS[i]);
                i++;
            }
            // Underwriting documents also expose the model's REF_NO under two key names, so
            // placeholders written with either name resolve to the same reference number. Keys of
            // those names that already came from COLS are not overwritten.
            if (model.MODULE_CODE == ProjectGlobalValues.MODULE_UNDERWRITING)
            {
                if (!d.ContainsKey("DOC_REFERENCE_NO")) d.Add("DOC_REFERENCE_NO", model.REF_NO);
                if (!d.ContainsKey("GDH_DOC_REFERENCE_NO")) d.Add("GDH_DOC_REFERENCE_NO", model.REF_NO);
            }
            // The dictionary is assigned whole, replacing any keys set earlier on the model.
            model.keys = d;
        }

        /// <summary>
        /// Produces the next document number for an underwriting header. A fresh posting model is
        /// set to the underwriting module and filled from the header before the header, the posting
        /// model and the caller's command are handed to NumberGenerationService.GetNewNumber.
        /// </summary>
        public static string GetNewDocNo(DocumentHeaderModelILAS model, OracleCommand command)
        {
            PostingDataModel pmodel = new PostingDataModel();
            pmodel.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;
            FillPostingModel(pmodel, model, null, null);
            return NumberGenerationService.GetNewNumber(model, pmodel, command);
        }

        /// <summary>
        /// Builds a header holding only key fields from a save record, reading each column through
        /// DBService.GetColumnValue. The integer fields go through Convert.ToInt32, which gives 0
        /// for a null value and throws FormatException for text that is not a whole number. The
        /// other fields stay as text, and IssueDate and BaseDocNo are not set.
        /// </summary>
        public static DocumentHeaderModelILAS GetDocObjForDBService(SaveDataModel record)
        {
            DBService service = new DBService();
            DocumentHeaderModelILAS DocObj = new DocumentHeaderModelILAS();
            DocObj.OrgId = Convert.ToInt32(service.GetColumnValue(record, "ORG_ID"));
            DocObj.BranchId = Convert.ToInt32(service.GetColumnValue(record, "BRANCH_ID"));
            DocObj.Year = service.GetColumnValue(record, "DOCUMENT_YEAR");
            DocObj.DocType = service.GetColumnValue(record, "DOCUMENT_TYPE");
            DocObj.SubProductCode = Convert.ToInt32(service.GetColumnValue(record, "SUB_PRODUCT_CODE"));
            DocObj.MainProductCode = Convert.ToInt32(service.GetColumnValue(record, "MAIN_PRODUCT_CODE"));
            DocObj.InsuType = service.GetColumnValue(record, "TAKAFUL_TYPE");
            DocObj.RecordType = service.GetColumnValue(record, "RECORD_TYPE");
            DocObj.ApplicationId = service.GetColumnValue(record, "APPLICATION_ID");
            DocObj.IssueCount = service.GetColumnValue(record, "ISSUE_COUNT");
            DocObj.EndorsementNo = service.GetColumnValue(record, "ENDORSEMENT_NO");
            DocObj.DocNo = service.GetColumnValue(record, "DOCUMENT_NO");
            return DocObj;
        }
        /// <summary>
        /// Reads the same key fields as GetDocObjForDBService, but from the posted form of an HTTP
        /// request. A missing form field becomes null for text fields and 0 for integer fields.
        /// </summary>
        public static DocumentHeaderModelILAS GetDocObjForReport(HttpRequest Request)
        {
            DocumentHeaderModelILAS DocObj = new DocumentHeaderModelILAS();
            DocObj.OrgId = Convert.ToInt32(Request.Form["ORG_ID"]);
            DocObj.BranchId = Convert.ToInt32(Request.Form["BRANCH_ID"]);
            DocObj.Year = Request.Form["DOCUMENT_YEAR"];
            DocObj.DocType = Request.Form["DOCUMENT_TYPE"];
            DocObj.SubProductCode = Convert.ToInt32(Request.Form["SUB_PRODUCT_CODE"]);
            DocObj.MainProductCode = Convert.ToInt32(Request.Form["MAIN_PRODUCT_CODE"]);
            DocObj.InsuType = Request.Form["TAKAFUL_TYPE"];
            DocObj.RecordType = Request.Form["RECORD_TYPE"];
            DocObj.ApplicationId = Request.Form["APPLICATION_ID"];
            DocObj.IssueCount = Request.Form["ISSUE_COUNT"];
            DocObj.EndorsementNo = Request.Form["ENDORSEMENT_NO"];
            DocObj.DocNo = Request.Form["DOCUMENT_NO"];
            return DocObj;
        }
        /// <summary>
        /// Reads the key fields from a form collection. When a ReferenceKey entry is present it
        /// takes precedence: the header comes from GetDocObjFromReferenceKey and the individual
        /// fields are not read. Otherwise each field is read as in the HttpRequest overload.
        /// </summary>
        public static DocumentHeaderModelILAS GetDocObjForReport(NameValueCollection Form)
        {
            DocumentHeaderModelILAS DocObj = new DocumentHeaderModelILAS();
            if (Form["ReferenceKey"] != null)
            {
                DocObj = GetDocObjFromReferenceKey(Form["ReferenceKey"]);
                return DocObj;
            }
            else
            {
                DocObj.OrgId = Convert.ToInt32(Form["ORG_ID"]);
                DocObj.BranchId = Convert.ToInt32(Form["BRANCH_ID"]);
                DocObj.Year = Form["DOCUMENT_YEAR"];
                DocObj.DocType = Form["DOCUMENT_TYPE"];
                DocObj.SubProductCode = Convert.ToInt32(Form["SUB_PRODUCT_CODE"]);
                DocObj.MainProductCode = Convert.ToInt32(Form["MAIN_PRODUCT_CODE"]);
                DocObj.InsuType = Form["TAKAFUL_TYPE"];
                DocObj.RecordType = Form["RECORD_TYPE"];
                DocObj.ApplicationId = Form["APPLICATION_ID"];
                DocObj.IssueCount = Form["ISSUE_COUNT"];
                DocObj.EndorsementNo = Form["ENDORSEMENT_NO"];
                DocObj.DocNo = Form["DOCUMENT_NO"];
                return DocObj;
            }
        }
        /// <summary>
        /// Looks up the product setup by organisation, main product code and sub product code, with
        /// no command, and returns its description.
        /// </summary>
        public static string GetProductDesc(int OrgId, int AppId, int MainProductCode, int SubProductCode)
        {
            ProductSetupDataModel model = ProductSetupService.GetProductInfo(OrgId, MainProductCode, SubProductCode, null);
            return model.DESCRIPTION;
        }

        /// <summary>
        /// Returns a new header built only from the row's key columns. Each integer column is
        /// converted from its text form, so a null or empty value throws FormatException.
        /// APPLICATION_ID is stored twice, as text in ApplicationId and as a number in AppId. Every
        /// column named here must exist in the row, or the DataRow indexer throws.
        /// </summary>
        public static DocumentHeaderModelILAS FillPKOnlyFromRow(DataRow row, DocumentHeaderModelILAS model, OracleCommand transaction = null)
        {
            model = new DocumentHeaderModelILAS
            {
                OrgId = Convert.ToInt32(row["ORG_ID"].ToString()),
                BranchId = Convert.ToInt32(row["BRANCH_ID"].ToString()),
                MainProductCode = Convert.ToInt32(row["MAIN_PRODUCT_CODE"].ToString()),
                SubProductCode = Convert.ToInt32(row["SUB_PRODUCT_CODE"].ToString()),
                InsuType = row["TAKAFUL_TYPE"].ToString(),
                DocType = row["DOCUMENT_TYPE"].ToString(),
                DocNo = row["DOCUMENT_NO"].ToString(),
                RecordType = row["RECORD_TYPE"].ToString(),
                Year = row["DOCUMENT_YEAR"].ToString(),
                IssueCount = row["ISSUE_COUNT"].ToString(),
                ApplicationId = row["APPLICATION_ID"].ToString(),
                AppId = Convert.ToInt32(row["APPLICATION_ID"].ToString()),
                EndorsementNo = row["ENDORSEMENT_NO"].ToString()
            };

            return model;
        }

        /// <summary>
        /// Maps header property names to the row column each is read from. The dictionary is built
        /// once on the first call and then reused from the static field. FillHeader copies each
        /// listed column as text through the model's string indexer, so a column added here is
        /// loaded without further code there.
        /// </summary>
        static Dictionary<string, string> GetStringColsForHeader()
        {
            if (_StringColsForHeader == null)
            {
                _StringColsForHeader = new Dictionary<string, string>();
                _StringColsForHeader.Add("ClientCode", "CLIENT_CODE"); 
                _StringColsForHeader.Add("RefNo", "DOC_REFERENCE_NO"); 
                _StringColsForHeader.Add("IssueDate", "ISSUE_DATE"); 
                _StringColsForHeader.Add("CommDate", "COMM_DATE"); 
                _StringColsForHeader.Add("ExpiryDate", "EXPIRY_DATE"); 
                _StringColsForHeader.Add("AlterationDate", "ALTERATION_DATE"); 
                _StringColsForHeader.Add("MasterRefNo", "MASTER_REF_NO"); 
                _StringColsForHeader.Add("PostingTag", "POSTING_TAG"); 
                _StringColsForHeader.Add("Gender1", "GENDER1"); 
                _StringColsForHeader.Add("ClientDesc", "CLIENT_DESC"); 
                _StringColsForHeader.Add("PayerSameTag", "PAYER_SAME_TAG"); 
                _StringColsForHeader.Add("NonFinancialActivityCode", "NON_FINANCIAL_ACTIVITY"); 
                _StringColsForHeader.Add("NonFinancialSubActivityCode", "NON_FINANCIAL_SUB_ACTIVITY"); 
                _StringColsForHeader.Add("AutoRenewalTopupTag", "AUTO_RENEWAL_TOPUP_TAG"); 
                // AutoRenewalTopupEffectiveDate reads the same ALTERATION_DATE column as
                // AlterationDate, so both properties receive the same value when that column is
                // filled.
                _StringColsForHeader.Add("AutoRenewalTopupEffectiveDate", "ALTERATION_DATE"); 
                _StringColsForHeader.Add("AutoRenewalTopupTagOld", "AUTO_RENEWAL_TOPUP_TAG_OLD"); 
                _StringColsForHeader.Add("FaceValueIncreaseFromContributionAlteration", "FACE_VALUE_INCREASE_TAG"); 
                _StringColsForHeader.Add("SmokerTag", "SMOKER_TAG"); 
                _StringColsForHeader.Add("CurrencyCode", "CURRENCY_CODE"); 
                _StringColsForHeader.Add("BaseDocNo", "BASE_DOC_NO"); 
                _StringColsForHeader.Add("AlterationType", "ALTERATION_TYPE"); 
                _StringColsForHeader.Add("CostCenterCode", "COST_CENTER_CODE"); 
                _StringColsForHeader.Add("ConvertTag", "CONVERT_TAG"); 
                _StringColsForHeader.Add("ReviseTag", "REVISED_TAG"); 
                _StringColsForHeader.Add("PaymentMode", "PAYMENT_MODE"); 
                _StringColsForHeader.Add("SubmitTag", "SUBMIT_TAG"); 
                _StringColsForHeader.Add("IllustrationRefNo", "ILLUSTRATION_REF_NO"); 
                _StringColsForHeader.Add("RiskProfile", "RISK_PROFILE"); 
                _StringColsForHeader.Add("ContributionType", "CONTRIBUTION_TYPE"); 
                _StringColsForHeader.Add("RiskProfileComments", "RISK_PROFILE_COMMENTS"); 
                _StringColsForHeader.Add("CustomerProfileComments", "CUSTOMER_PROFILE_COMMENTS"); 
                _StringColsForHeader.Add("ConvertProposalTag", "CONVERT_PROPOSAL"); 
                _StringColsForHeader.Add("DOB1", "DOB1"); 
                _StringColsForHeader.Add("FirstName1", "NAME1"); 
                _StringColsForHeader.Add("MiddleName1", "MIDDLE_NAME1"); 
                _StringColsForHeader.Add("LastName1", "LAST_NAME1"); 
                _StringColsForHeader.Add("CNICNo", "CNIC_NO"); 
                _StringColsForHeader.Add("ConvertedDocNo", "CONVERTED_POLICY_NO"); 
                _StringColsForHeader.Add("AgentBranchId", "AGENT_BRANCH_ID"); 
                _StringColsForHeader.Add("DecisionReason", "UNDWT_DECISION_REASON"); 
                _StringColsForHeader.Add("CancelTag", "CANCEL_TAG"); 
                _StringColsForHeader.Add("RejectTag", "REJECTED_TAG"); 
                _StringColsForHeader.Add("ApprovedBy", "PROPOSAL_APPROVED_BY"); 
                _StringColsForHeader.Add("BaseDocNoKey", "BASE_DOC_NO_KEY"); 
                _StringColsForHeader.Add("IllustrationRefNoKey", "ILLUSTRATION_REF_NO_KEY"); 
                _StringColsForHeader.Add("ConvertedDocNoKey", "CONVERTED_DOC_NO_KEY"); 
                _StringColsForHeader.Add("DocDispatchDate", "DOC_DISPATCH_DATE"); 
                _StringColsForHeader.Add("DocReceivingDate", "DOC_RECEIVE_DATE");
                _StringColsForHeader.Add("DocReceivingAcknowledgementDate", "RECEIVE_ACK_DATE");
                _StringColsForHeader.Add("CancellationRequestDate", "CANCELLATION_DATE");
                _StringColsForHeader.Add("DOB1Old", "DOB1_OLD"); 
                _StringColsForHeader.Add("Gender1Old", "GENDER1_OLD"); 
                _StringColsForHeader.Add("PaymentModeOld", "PAYMENT_MODE_OLD"); 
                _StringColsForHeader.Add("FundSwitchChargesTag", "FUND_CHANGE_TAG");
                _StringColsForHeader.Add("IllustrationRevisedTag", "UNDERWRITING_IL_CREATE");
                _StringColsForHeader.Add("CNICNoOld", "CNIC_NO_OLD");
                _StringColsForHeader.Add("FirstName1Old", "NAME1_OLD");
                _StringColsForHeader.Add("MiddleName1Old", "MIDDLE_NAME1_OLD");
                _StringColsForHeader.Add("LastName1Old", "LAST_NAME1_OLD");
                _StringColsForHeader.Add("RevisedTagIllustration", "IL_REVISE_TAG");
                _StringColsForHeader.Add("FirstSubmissionDate", "FIRST_SUBMISSION_DATE");
                _StringColsForHeader.Add("PolicyHoldFlag", "POLICY_HOLD_FLAG");
                _StringColsForHeader.Add("AssighneeTag", "ASSIGNEE_TAG");
                _StringColsForHeader.Add("ConsignmentNo", "CONSIGNMENT_NO");
            }
            return _StringColsForHeader;
        }
        /// <summary>
        /// Fills a full header from a row in three steps: key fields first, then integer and double
        /// fields, then the mapped text columns. Every column named must exist in the row, or the
        /// DataRow indexer throws ArgumentException.
        /// </summary>
        public static DocumentHeaderModelILAS FillHeader(DataRow row, DocumentHeaderModelILAS model, OracleCommand transaction = null)
        {
            // Starting from FillPKOnlyFromRow replaces the model passed in with a new object, so
            // every later assignment lands on that new header.
            model = FillPKOnlyFromRow(row, model, transaction);
            model.Age1 = row["AGE1"].ToString().ToInt32();
            model.CancellationType = row["CANCELLATION_TYPE"].ToString().ToInt32();
            model.ChargeableFrom = row["CHARGEABLE_FROM"].ToString().ToInt32();
            model.DocStatus = row["UNDWT_STATUS"].ToString().ToInt32();
            model.DecisionCode = row["UNDWT_DECISION"].ToString().ToInt32();
            model.DecisionCodeSystem = row["UNDWT_DECISION_SYSTEM"].ToString().ToInt32();
            model.PolicyTerm = row["POLICY_TERM"].ToString().ToInt32();
            model.CoverMultiple = row["COVER_MULTIPLE"].ToString().ToInt32();
            model.PaymentTerm = row["PAYMENT_TERM"].ToString().ToInt32();
            model.ChannelId = row["CHANNEL_ID"].ToString().ToInt32();
            model.ModelId = row["MODEL_ID"].ToString().ToInt32();
            model.PartnerId = row["PARTNER_ID"].ToString().ToInt32();
            // AGENT_ID feeds both AgentIdOnHeader and AgentId, so the two start equal after
            // loading.
            model.AgentIdOnHeader = row["AGENT_ID"].ToString().ToInt32();
            model.AgentId = row["AGENT_ID"].ToString().ToInt32();
            model.Age1Old = row["AGE1_OLD"].ToString().ToInt32();
            model.PolicyTermOld = row["POLICY_TERM_OLD"].ToString().ToInt32();
            model.PaymentTermOld = row["PAYMENT_TERM_OLD"].ToString().ToInt32();
            model.CoverMultipleOld = row["COVER_MULTIPLE_OLD"].ToString().ToInt32();
            model.TotalScore = row["TOTAL_SCORE"].ToString().ToInt32();
            model.SuspenseAmountRegular = row["ADVANCE_AMOUNT"].ToString().ToDouble();
            model.ChargeableAmount = row["CHARGEABLE_AMOUNT"].ToString().ToDouble();
            model.SuspenseAmountTopUp = row["TOPUP_AMOUNT"].ToString().ToDouble();
            model.SumCoveredModal = row["SUM_COVERED_MODAL"].ToString().ToDouble();
            model.SumCoveredAnnual = row["SUM_COVERED"].ToString().ToDouble();
            model.BasicContributionModal = row["BASIC_CONTRIBUTION_MODAL"].ToString().ToDouble();
            model.BasicContributionAnnual = row["BASIC_CONTRIBUTION"].ToString().ToDouble();
            model.ContributionIndexation = row["CONTRIBUTION_INDEX"].ToString().ToDouble();
            model.SumCoveredIndexation = row["SUM_COVERED_INDEX"].ToString().ToDouble();
            model.TotalContributionModal = row["TOTAL_CONTRIBUTION_MODAL"].ToString().ToDouble();
            model.SumCoveredModalOld = row["SUM_COVERED_MODAL_OLD"].ToString().ToDouble();
            model.BasicContributionModalOld = row["BASIC_CONTRIBUTION_MODAL_OLD"].ToString().ToDouble();
            model.FundSwitchCharges = row["FUND_SWITCH_CHARGES"].ToString().ToDouble();
            model.ContributionIndexationOld = row["CONTRIBUTION_INDEX_OLD"].ToString().ToDouble();
            model.SumCoveredIndexationOld = row["SUM_COVERED_INDEX_OLD"].ToString().ToDouble();
            model.NIVAdjustmentAmountRegular = row["NIV_ADJUSTMENT_AMOUNT"].ToString().ToDouble();
            model.NIVAdjustmentAmountAdhoc = row["NIV_ADJUSTMENT_AMOUNT_ADHOC"].ToString().ToDouble();
            model.SumCoveredOriginal = row["SUM_COVERED_ORIG"].ToString().ToDouble();

            var kv = GetStringColsForHeader();
            foreach(string k in kv.Keys)
            {
                // A text column is copied only when it is neither DBNull nor empty. A blank column
                // therefore leaves the property at the value the new header already had, instead
                // of setting an empty string.
                if (!Convert.IsDBNull(row[kv[k]]) && !String.IsNullOrEmpty(row[kv[k]].ToString())) model[k] = row[kv[k]].ToString();
            }
            // PeriodType and PaymentMode default to "A" when nothing above set them. PAYMENT_MODE
            // is in the mapped text columns, so a filled column keeps its own value.
            if (string.IsNullOrEmpty(model.PeriodType)) model.PeriodType = "A";
            if (string.IsNullOrEmpty(model.PaymentMode)) model.PaymentMode = "A";
            return model;
        }
        /// <summary>
        /// Looks up the alteration type for the organisation and application. The service takes the
        /// type before the application id, unlike this method's parameter order.
        /// </summary>
        public static string GetAlterationTypeDesc(int Orgid, int ApplicationId, string AlterationType, OracleCommand command)
        {
            return AlterationTypeService.GetAlterationTypeInfo(Orgid, AlterationType, ApplicationId, command).DESCRIPTION;
        }

        /// <summary>
        /// Sums TOTAL_CONTRIBUTION_MODAL over the document's allocated installments whose
        /// POSTING_TAG is Y, treating a null tag as N. NVL around the sum makes the query return 0
        /// rather than null when no rows match, so the conversion below gets a number.
        /// </summary>
        public static double GetTotalPaidInstallmentsAmount(DocumentHeaderModelILAS doc, OracleCommand command = null)
        {
            double amt = 0;
            // The posting condition is appended after the where clause built from the header's
            // where parameters, and the same parameters are bound when the query runs.
            string sql = "select " + DBSyntax.NVL + "(sum(TOTAL_CONTRIBUTION_MODAL),0) from IL_DOC_INSTALLMENTS_ALLOC_T " + DB.GetWhereFromParam(doc.GetWhereParams) +
                " and " + DBSyntax.NVL + "(POSTING_TAG,'N')='Y' ";            
            DataTable dt = DB.ExecuteQuery(sql, doc.GetWhereParams, command);
            // An aggregate query returns one row even when nothing matches. The count check only
            // guards an empty result table, and the amount stays 0 in that case.
            if (dt.Rows.Count > 0)
            {
                amt = Convert.ToDouble(dt.Rows[0][0].ToString());
            }
            return amt;
        }
        /// <summary>
        /// Works like GetTotalPaidInstallmentsAmount but also counts waived allocations. For
        /// example, allocations of 500 posted, 300 waived but not posted, and 200 neither give 800.
        /// A row that is both posted and waived is counted once.
        /// </summary>
        public static double GetTotalPaidORWaivedInstallmentsAmount(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            double amt = 0;
            // The parentheses keep the OR inside the document filter. Without them the OR would
            // bind at the top level, and waived rows of other documents would be summed.
            string sql = "select " + DBSyntax.NVL + "(sum(TOTAL_CONTRIBUTION_MODAL),0) from IL_DOC_INSTALLMENTS_ALLOC_T " + DB.GetWhereFromParam(doc.GetWhereParams) +
                " and (" + DBSyntax.NVL + "(POSTING_TAG,'N')='Y' OR " + DBSyntax.NVL +"(WAIVED_TAG, 'N') = 'Y' )";           
            DataTable dt = DB.ExecuteQuery(sql, doc.GetWhereParams, command);
            if (dt.Rows.Count > 0)
            {
                amt = Convert.ToDouble(dt.Rows[0][0].ToString());
            }
            return amt;
        }
        /// <summary>
        /// Sums waived contribution from IL_DOC_INSTALLMENTS_T, not from the allocation table that
        /// the two methods above read. Its total therefore comes from different rows than the
        /// waived part of GetTotalPaidORWaivedInstallmentsAmount.
        /// </summary>
        public static double GetTotalWaivedInstallmentsAmount(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            double amt = 0;
            string sql = "select " + DBSyntax.NVL + "(sum(TOTAL_CONTRIBUTION_MODAL),0) from IL_DOC_INSTALLMENTS_T " + DB.GetWhereFromParam(doc.GetWhereParams) +
                " and " + DBSyntax.NVL + "(WAIVED_TAG,'N')='Y' "; 
            DataTable dt = DB.ExecuteQuery(sql, doc.GetWhereParams, command);
            if (dt.Rows.Count > 0)
            {
                amt = Convert.ToDouble(dt.Rows[0][0].ToString());
            }
            return amt;
        }
        /// <summary>
        /// Sums every top-up amount recorded in IL_TOPUP_SUSPENSE_T for the document, with no tag
        /// filter. NVL turns an empty set into 0.
        /// </summary>
        public static double GetTotalTopUpAllocated(DocumentHeaderModelILAS doc, OracleCommand command = null)
        {
            double amt = 0;
            string sql = "select " + DBSyntax.NVL + "(sum(TOPUP_AMOUNT),0) from IL_TOPUP_SUSPENSE_T " + DB.GetWhereFromParam(doc.GetWhereParams) +" ";            
            DataTable dt = DB.ExecuteQuery(sql, doc.GetWhereParams, command);
            if (dt.Rows.Count > 0)
            {
                amt = Convert.ToDouble(dt.Rows[0][0].ToString());
            }
            return amt;
        }
        /// <summary>
        /// Sums deduction amounts with CHARGES_TO code 1 for the document. The result column is
        /// aliased DEDUCTION_AMOUNT so it can be read by name below.
        /// </summary>
        public static double GetTotalChargableToCustomer(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            double amt = 0;
            string sql = new StringBuilder("select " +DBSyntax.NVL + "(SUM(DEDUCTION_AMOUNT),0)  DEDUCTION_AMOUNT from IL_DOC_DEDUCTION_T ")
                            .Append(DB.GetWhereFromParam(doc.GetWhereParams)).ToString() +
                                " and CHARGES_TO=1 ";
            DataTable dt = DB.ExecuteQuery(sql.ToString(), doc.GetWhereParams, command);
            if (dt.Rows.Count > 0)
            {
                amt = Convert.ToDouble(dt.Rows[0]["DEDUCTION_AMOUNT"].ToString());
            }
            return amt;
        }
        /// <summary>
        /// Runs the same deduction sum, restricted to CHARGES_TO code 2.
        /// </summary>
        public static double GetTotalChargableToAgent(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            double amt = 0;
            string sql = new StringBuilder("select " +DBSyntax.NVL + "(SUM(DEDUCTION_AMOUNT),0)  DEDUCTION_AMOUNT from IL_DOC_DEDUCTION_T ")
                            .Append(DB.GetWhereFromParam(doc.GetWhereParams)).ToString() +
                                " and CHARGES_TO=2 ";
            DataTable dt = DB.ExecuteQuery(sql.ToString(), doc.GetWhereParams, command);
            if (dt.Rows.Count > 0)
            {
                amt = Convert.ToDouble(dt.Rows[0]["DEDUCTION_AMOUNT"].ToString());
            }
            return amt;
        }
        /// <summary>
        /// Sums the document's deductions across all CHARGES_TO codes. For example, 150 under code
        /// 1 and 50 under code 2 give 200 here. This total equals the two filtered totals added
        /// together only when no other code is present.
        /// </summary>
        public static double GetTotalChargable(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            double amt = 0;
            string sql = new StringBuilder("select " + DBSyntax.NVL + "(SUM(DEDUCTION_AMOUNT),0)  DEDUCTION_AMOUNT from IL_DOC_DEDUCTION_T ")
                            .Append(DB.GetWhereFromParam(doc.GetWhereParams)).ToString() + " ";
            DataTable dt = DB.ExecuteQuery(sql.ToString(), doc.GetWhereParams, command);
            if (dt.Rows.Count > 0)
            {
                amt = Convert.ToDouble(dt.Rows[0]["DEDUCTION_AMOUNT"].ToString());
            }
            return amt;
        }


    }

}
