/*
 * Validates illustration terms, ages and contributions against product and rider setup, and writes
 * or cancels the illustration header and its fund and rider rows. Most save methods come in pairs:
 * one opens its own TransactionHandler transaction, and the other takes an OracleCommand and joins
 * the caller's. The header save validates first, assigns IssueCount, DocYear, DocNo and RefNo on
 * the model, inserts the header, and then inserts or updates the adhoc client. The fund and rider
 * saves take their key values from the same model through IllustrationHeaderUtility. Values are
 * built into SQL text, with strings passed through EscapeSqlLiteral.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Services.ILAS;
namespace FenleRex.WelneLix.Services.CyveNo
{
    public partial class IllustrationService
    {
        /// <summary>
        /// Converts any value to text and doubles its single quotes. Null gives null, which
        /// StringBuilder.Append writes as nothing, so a null field becomes an empty quoted literal.
        /// </summary>
        private static string EscapeSqlLiteral(object value)
        {
            return value?.ToString().Replace("'", "''");
        }
        /// <summary>
        /// Throws CustomException at the first rule broken and returns normally if all rules pass.
        /// Basic term and age checks come first, then the limits from the product rider rows.
        /// MAPPING_TYPE B rows set the main plan limits, and other rows check each matching rider
        /// in doc.Riders. When FromCalculationProcess is true and the row's BENEFIT_TERM_TYPE is
        /// EMP, out-of-range rider terms are corrected on the rider objects instead of rejected,
        /// which changes the caller's doc. fromPOS skips the funds check.
        /// </summary>
        public void ValidateFinancialValuesFromProduct(IllustrationHeaderDataModel doc, OracleCommand command,bool fromPOS=false, bool FromCalculationProcess=false)
        {
            var COM = new CommonLabelsDataModel();
            String PT_Term =  COM.PaymentTerm;
            String PolicyTerm = COM.PolicyTerm;
            if (doc.PolicyTerm == 0)
                throw new CustomException(PolicyTerm + " Cannot be Zero ");
            if (doc.PaymentTerm == 0) throw new CustomException(PT_Term + " Cannot be Zero ");
            if (doc.Age1 ==  0)
                throw new CustomException("Age Cannot be Zero ");

            // Example: a payment term of 20 with a policy term of 15 throws here, before any
            // database read.
            if (doc.PaymentTerm > doc.PolicyTerm)
                throw new CustomException($"{PT_Term} ({doc.PaymentTerm}) should be less than or equals to {PolicyTerm} ({doc.PolicyTerm}) ");

            ProductSetupDataModel product = ProductSetupService.GetProductInfo(doc, command);
            // Holds the remaining years to the product's maximum maturity age: MAX_MATURITY_AGE 70
            // and age 45 give 25. A non-zero MATURITY_AGE on a B row replaces it in the same way.
            int maxMaturityAge = product.MAX_MATURITY_AGE-doc.Age1;
            if (!fromPOS)
            {
                // Products not flagged IsProductTermBased need at least one fund.
                if (doc.Funds.Count == 0 && !product.IsProductTermBased)
                    throw new CustomException("Funds not found");
            }
            ProductDTO ProductParams = new ProductDTO()
            {
                OrgId = doc.OrgId,
                AppId = doc.AppId,
                SubProductCode = doc.SubProductCode
            };
            // A value of 0 means no limit for the maximum and payment-term checks, because those
            // checks skip 0. The minimum term and age are compared directly, so 0 lets any
            // positive value pass.
            int Min_POLICY_TERM = 0;
            int Max_POLICY_TERM = 0;
            int Min_PAYMENT_TERM = 0;
            int Max_PAYMENT_TERM = 0;
            int Min_AGE = 0;
            int Max_AGE = 0;
            // The rows come from the RidersData table of the product riders dataset for the org,
            // app and sub product.
            DataTable dt = new CommonParamsILASService().GetProductRiders(ProductParams,command).Tables["RidersData"];
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow Dr in dt.Rows)
                {
                    // B rows carry the main plan limits. If several B rows exist, the last
                    // non-NULL value of each column wins.
                    if (Dr["MAPPING_TYPE"].ToString() == "B")
                    {
                        if (Dr["MIN_PAYMENT_TERM"] != DBNull.Value)
                            Min_PAYMENT_TERM = Convert.ToInt32(Dr["MIN_PAYMENT_TERM"].ToString());

                        if (Dr["MAX_PAYMENT_TERM"] != DBNull.Value)
                            Max_PAYMENT_TERM = Convert.ToInt32(Dr["MAX_PAYMENT_TERM"].ToString());

                        if (Dr["MIN_TERM"] != DBNull.Value)
                            Min_POLICY_TERM = Convert.ToInt32(Dr["MIN_TERM"].ToString());

                        if (Dr["MAX_TERM"] != DBNull.Value)
                            Max_POLICY_TERM = Convert.ToInt32(Dr["MAX_TERM"].ToString());

                        if (Dr["MIN_AGE"] != DBNull.Value)
                            Min_AGE = Convert.ToInt32(Dr["MIN_AGE"].ToString());

                        if (Dr["MAX_AGE"] != DBNull.Value)
                            Max_AGE = Convert.ToInt32(Dr["MAX_AGE"].ToString());
                        // The product-level maturity figure is replaced only when the row's value
                        // is non-zero.
                        if (Dr["MATURITY_AGE"] != DBNull.Value && Convert.ToInt32(Dr["MATURITY_AGE"]) != 0)
                            maxMaturityAge = Convert.ToInt32(Dr["MATURITY_AGE"])- doc.Age1;
                    }
                    else
                    {
                        int RiderMinTerm = 0;
                        int RiderMaxTerm = 0;
                        int RiderMaturityAge = 0;
                        int RiderMinAge = 0;
                        int RiderMaxAge = 0;
                        int RiderMinPaymentTerm = 0;
                        int RiderMaxPaymentTerm = 0;
                        bool ChargableHave = false;
                        // Only the EMP term type allows the automatic term corrections below.
                        if (Dr["BENEFIT_TERM_TYPE"] != DBNull.Value)
                            ChargableHave = Dr["BENEFIT_TERM_TYPE"].ToString() == "EMP";
                        if (Dr["MIN_PAYMENT_TERM"] != DBNull.Value)
                            RiderMinPaymentTerm = Convert.ToInt32(Dr["MIN_PAYMENT_TERM"].ToString());
                        
                        if (Dr["MAX_PAYMENT_TERM"] != DBNull.Value)
                            RiderMaxPaymentTerm = Convert.ToInt32(Dr["MAX_PAYMENT_TERM"].ToString());

                        if (Dr["MIN_AGE"] != DBNull.Value)
                            RiderMinAge = Convert.ToInt32(Dr["MIN_AGE"].ToString());

                        if (Dr["MAX_AGE"] != DBNull.Value)
                            RiderMaxAge = Convert.ToInt32(Dr["MAX_AGE"].ToString());

                        if (Dr["MIN_TERM"] != DBNull.Value)
                            RiderMinTerm = Convert.ToInt32(Dr["MIN_TERM"].ToString());

                        if (Dr["MAX_TERM"] != DBNull.Value)
                            RiderMaxTerm= Convert.ToInt32(Dr["MAX_TERM"].ToString());
                        if (Dr["MATURITY_AGE"] != DBNull.Value && Convert.ToInt32(Dr["MATURITY_AGE"]) != 0)
                            RiderMaturityAge = Convert.ToInt32(Dr["MATURITY_AGE"]);
                        // Each rider row is compared with every rider on the document. Only the
                        // rider whose RiderCode equals BENEFIT_CODE is checked against this row's
                        // limits, while the two zero-term checks run for every rider before that
                        // match.
                        foreach (var rider in doc.Riders)
                        {
                            if (rider.RiderTerm == 0)
                                throw new CustomException("Rider Term can not be Zero/Empty For Rider " + Dr["BENEFIT_DESC"].ToString());
                            if (rider.PaymentTerm == 0 && rider.Chargable)
                                throw new CustomException("Payment Term can not be Zero/Empty For Rider " +  Dr["BENEFIT_DESC"].ToString());
                            if (rider.RiderCode == Convert.ToInt32(Dr["BENEFIT_CODE"]))
                            {
                                if (doc.Age1 < RiderMinAge)
                                    throw new CustomException(new StringBuilder("Minimum Age Allowed on Selected Product Rider ").Append(Dr["BENEFIT_DESC"].ToString()).Append(" is ").Append(RiderMinAge).ToString());
                                if (RiderMaxAge != 0 && doc.Age1 > RiderMaxAge)
                                    throw new CustomException(new StringBuilder("Max Age Allowed on Selected Product Rider ").Append(Dr["BENEFIT_DESC"].ToString()).Append(" is ").Append(RiderMaxAge).ToString());
                                // Example: RiderMaturityAge 65, age 40 and rider term 30 give 70 >
                                // 65. With correction, the term becomes 25 and a payment term of
                                // 30 is cut to 25; without it, the error names 25 as the maximum.
                                if (rider.RiderTerm+doc.Age1 > RiderMaturityAge && RiderMaturityAge != 0)
                                {
                                    if (FromCalculationProcess && ChargableHave)
                                    {
                                        rider.RiderTerm =RiderMaturityAge-doc.Age1;
                                        if (rider.PaymentTerm >rider.RiderTerm) rider.PaymentTerm = rider.RiderTerm;
                                    }
                                    else
                                        throw new CustomException(new StringBuilder("Max Rider Term Allowed as per Maturity Age for Rider ").Append(Dr["BENEFIT_DESC"].ToString()).Append(" is ").Append(RiderMaturityAge - doc.Age1).Append(", please check Rider Term / Age").ToString());
                                }
                                // The corrections run in the order maturity, minimum, maximum, so
                                // a later step can override an earlier one. For example, a minimum
                                // term above the maturity limit raises the term back to that
                                // minimum.
                                if (rider.RiderTerm < RiderMinTerm)
                                {
                                    if (FromCalculationProcess && ChargableHave)
                                    {
                                        rider.RiderTerm = RiderMinTerm;
                                        if (rider.PaymentTerm > rider.RiderTerm) rider.PaymentTerm = rider.RiderTerm;
                                    }
                                    else
                                        throw new CustomException(new StringBuilder("Min Term for Rider ").Append(Dr["BENEFIT_DESC"].ToString()).Append(" is ").Append(RiderMinTerm).ToString());
                                }
                                // Example: RiderMaxTerm 20 and rider term 25: the term is
                                // corrected to 20, or rejected.
                                if (rider.RiderTerm > RiderMaxTerm && RiderMaxTerm != 0)
                                {
                                    if (FromCalculationProcess && ChargableHave)
                                    {
                                        rider.RiderTerm = RiderMaxTerm;
                                        if (rider.PaymentTerm > rider.RiderTerm) rider.PaymentTerm = rider.RiderTerm;
                                    }
                                    else
                                        throw new CustomException(new StringBuilder("Max Term for Rider ").Append(Dr["BENEFIT_DESC"].ToString()).Append(" is ").Append(RiderMaxTerm).ToString());
                                }
                                    
                                // These payment-term checks apply only to chargeable riders and
                                // see any corrected term.
                                if (rider.PaymentTerm > rider.RiderTerm && rider.Chargable)
                                    throw new CustomException(new StringBuilder("Payment Term ").Append(rider.PaymentTerm).Append(" for Rider ").Append(Dr["BENEFIT_DESC"].ToString()).Append(" should be less than Rider Term ").Append(rider.RiderTerm).ToString());
                                if (rider.PaymentTerm < RiderMinPaymentTerm && RiderMinPaymentTerm != 0 && rider.Chargable)
                                    throw new CustomException(new StringBuilder("Minimum Payment Term Allowed on Selected Product Rider ").Append(Dr["BENEFIT_DESC"].ToString()).Append(" is ").Append(RiderMinPaymentTerm).ToString());
                                if (rider.PaymentTerm > RiderMaxPaymentTerm && RiderMaxPaymentTerm != 0 && rider.Chargable)
                                    throw new CustomException(new StringBuilder("Maximum Payment Term Allowed on Selected Product Rider ").Append(Dr["BENEFIT_DESC"].ToString()).Append(" is ").Append(RiderMaxPaymentTerm).ToString());
                            }
                        }
                    }
                    
                }
                
            }
            // The main plan checks run after all rows are read. Example with Min_POLICY_TERM 10
            // and Max_POLICY_TERM 30: terms of 8 and 35 both throw.
            if (doc.PolicyTerm < Min_POLICY_TERM)
                throw new CustomException("Minimum " + PolicyTerm + " Allowed on Selected Product Main Plan is " + Min_POLICY_TERM.ToString());
            if (doc.PaymentTerm < Min_PAYMENT_TERM&& Min_PAYMENT_TERM !=0)
                throw new CustomException("Minimum Payment Term Allowed on Selected Product Main Plan is " + Min_PAYMENT_TERM.ToString());
            if (doc.PaymentTerm > Max_PAYMENT_TERM && Max_PAYMENT_TERM != 0)
                throw new CustomException("Maximum Payment Term Allowed on Selected Product Main Plan is " + Max_PAYMENT_TERM.ToString());

            if (doc.PaymentTerm > doc.PolicyTerm)
                throw new CustomException(PT_Term + " must be less than or Equals " + PolicyTerm + " " + doc.PolicyTerm.ToString());
            if (Max_POLICY_TERM != 0)
            {
                if (doc.PolicyTerm > Max_POLICY_TERM)
                throw new CustomException("Max " + PolicyTerm + " Allowed on Selected Product Main Plan is " + Max_POLICY_TERM.ToString());
            }

                


            // Age limits: Min_AGE 18 and Max_AGE 60 reject 17 and 61. A Max_AGE of 0 skips the
            // upper check.
            if (doc.Age1 < Min_AGE)
                throw new CustomException("Minimum Age Allowed on Selected Product is " + Min_AGE.ToString());
            if (Max_AGE != 0)
            {
                if (doc.Age1 > Max_AGE)
                throw new CustomException("Max Age Allowed on Selected Product is " + Max_AGE.ToString());
            }

            
            // The sum is 0 only when the maturity age in use was 0, which turns this check off.
            // Example: maturity 70, age 45 and term 30 exceeds the 25 remaining years and throws.
            if (maxMaturityAge + doc.Age1 != 0)
            {
                if (doc.PolicyTerm > maxMaturityAge)
                    throw new CustomException("Max " + PolicyTerm + " Allowed as per Maturity Age is " + maxMaturityAge.ToString());

            }
            // Compares against the product's MIN_CONTRIBUTION. This is separate from the
            // payment-mode limits in CheckMinMaxContribution.
            if (doc.BasicContributionModal < product.MIN_CONTRIBUTION)
                throw new CustomException("Basic Contribution Modal cannot be less than Minimum Contribution " + product.MIN_CONTRIBUTION.ToString());
        }
        /// <summary>
        /// Marks the header rows matching the posted key as cancelled by setting CANCEL_TAG to Y in
        /// its own transaction; no detail rows are touched. The key is built from ParamsPost: o to
        /// OrgId, p1 to MainProductCode, p3 to BranchId, p4 to ApplicationId, p5 to DocYear, p6 to
        /// DocNo, p7 to IssueCount and p8 to SubProductCode.
        /// </summary>
        public void CancelIllustration(PostingDataModel model)
        {
            TransactionHandler ZealTransaction = new TransactionHandler();
            TransactionHandler.TransactionBody TransactionBody = (command) =>
            {
                CommonParamsDataModelForPost PostRecArr = model.ParamsPost;
                IllustrationHeaderDataModel PosModel = new IllustrationHeaderDataModel()
                {
                    OrgId = Convert.ToInt32(PostRecArr.o),
                    BranchId = Convert.ToInt32(PostRecArr.p3),
                    MainProductCode = Convert.ToInt32(PostRecArr.p1),
                    SubProductCode = Convert.ToInt32(PostRecArr.p8),
                    DocNo = PostRecArr.p6,
                    DocYear = PostRecArr.p5,
                    IssueCount = PostRecArr.p7,
                    ApplicationId = PostRecArr.p4,
                };

                // GetWhereCond supplies the whole where clause, which is appended to the update
                // text.
                string WhereClause = PosModel.GetWhereCond;
               
                var s = $@"update TK_ILLUSTRATIONHD_POS set CANCEL_TAG='Y' {WhereClause}";
                DB.ExecuteDML(s, command);
            };
            ZealTransaction.ExecuteTransaction(TransactionBody);
        }
       /// <summary>
       /// Own-transaction variant. It runs the term and min/max checks and, only if both return
       /// empty, inserts the header and then the adhoc client. If either check fails, nothing is
       /// inserted, and the messages are appended to model.ErrorRemarks instead of thrown, min/max
       /// first. The model is returned either way, so callers must read ErrorRemarks to detect
       /// failure.
       /// </summary>
       public IllustrationHeaderDataModel SaveIllustrationHeader(IllustrationHeaderDataModel model)
        {
            TransactionHandler ZealTransaction = new TransactionHandler();
            
            TransactionHandler.TransactionBody TransactionBody = (command) =>
            {
                string Result = CheckPolicyAndPaymentTerm(model,command);
                string MinMaxResult = CheckMinMaxContribution(model,command);
                if (string.IsNullOrEmpty(MinMaxResult) && string.IsNullOrEmpty(Result))
                {
                    // A new header always starts at issue count 1 in the current calendar year.
                    // DocYear is set before the document number is obtained, and RefNo is obtained
                    // after it.
                    model.IssueCount = "1";
                    model.DocYear = System.DateTime.Now.Year.ToString();
                    model.DocNo = IllustrationUtil.GetNewDocNo(model, command);
                    model.RefNo = IllustrationUtil.GetRefNo(model, IllustrationHeaderUtility.RefNoKey, command);
                    // Sum covered is derived, not taken from input: an annual contribution of
                    // 120000 with a cover multiple of 5 gives 600000, stored in SUM_COVERED.
                    model.SumCovered = model.BasicContributionAnnual * model.CoverMultiple;
                    var referenceKey = model.ReferenceKey;
                    StringBuilder SaveString = new StringBuilder("INSERT INTO TK_ILLUSTRATIONHD_POS (MAIN_PRODUCT_CODE,ORG_ID,BRANCH_ID,APPLICATION_ID,DOCUMENT_YEAR,DOCUMENT_NO,DOC_REFERENCE_NO,ISSUE_COUNT,CNIC_NO,NAME1,MIDDLE_NAME1,LAST_NAME1,DOB1,AGE1,MOBILE_NO,POLICY_TERM,PAYMENT_TERM,");
                    SaveString.Append("BASIC_CONTRIBUTION_MODAL,SUM_COVERED_MODAL,BASIC_CONTRIBUTION,COMM_DATE,SUB_PRODUCT_CODE,CHANNEL_ID,TOTAL_CONTRIBUTION_MODAL,GENDER1,");
                    SaveString.Append("MODEL_ID,AGENT_ID,PARTNER_ID,PARTNER_BRANCH_ID,TITLE,PAYMENT_MODE,COVER_MULTIPLE,CONTRIBUTION_INDEX,SUM_COVERED_INDEX,NO_OF_PERSONS,TaxStatus,CREATED_BY,CREATION_DATE,SUM_COVERED)");
                    // Numeric fields are appended unquoted and text fields quoted. DOB and
                    // CommDate pass through to_date with the DD_MM_YYYY format plus a time part,
                    // so those strings must match that pattern. AGE1 is written as a quoted
                    // literal.
                    SaveString.Append("VALUES(")
                        .Append(model.MainProductCode).Append(",")
                        .Append(model.OrgId).Append(",").Append(model.BranchId).Append(",'").Append(EscapeSqlLiteral(model.ApplicationId)).
                        Append("','")
                        .Append(model.DocYear).Append("','")
                        .Append(model.DocNo).Append("','")
                        .Append(model.RefNo).Append("',")
                        .Append(model.IssueCount).Append(",'")
                        .Append(EscapeSqlLiteral(model.CNICNo)).Append("','")
                        .Append(EscapeSqlLiteral(model.Name1)).Append("','")
                        .Append(EscapeSqlLiteral(model.MiddleName1)).Append("','")
                        .Append(EscapeSqlLiteral(model.LastName1)).Append("',")
                        .Append("to_date('").Append(EscapeSqlLiteral(model.DOB)).Append("','" + DateFormats.DD_MM_YYYY + " hh:mi:ss AM'),'")
                        .Append(model.Age1).Append("','")
                        .Append(EscapeSqlLiteral(model.MobileNo)).Append("',")
                        .Append(model.PolicyTerm).Append(",")
                        .Append(model.PaymentTerm);
                    SaveString.Append(",").Append(model.BasicContributionModal).Append(",")
                        .Append(model.SumCoveredModal).Append(",")
                        .Append(model.BasicContributionAnnual).Append(",")
                        .Append("to_date('").Append(EscapeSqlLiteral(model.CommDate)).Append("','" + DateFormats.DD_MM_YYYY + " hh:mi:ss AM'),")
                        .Append(model.SubProductCode).Append(",")
                        .Append(model.ChannelId).Append(",")
                        .Append(model.TotalContributionModal).Append(",'")
                        .Append(EscapeSqlLiteral(model.Gender1)).Append("',");
                    // The trailing values are CREATED_BY, the current user, and CREATION_DATE,
                    // built from today's date formatted dd/MM/yyyy, followed by the derived
                    // SumCovered.
                    SaveString.Append(model.ModelId).Append(",")
                    .Append(model.AgentId).Append(",")
                    .Append(model.PartnerId).Append(",")
                    .Append(model.PartnerBranchId).Append(",'")
                    .Append(EscapeSqlLiteral(model.TitleCode)).Append("','")
                    .Append(EscapeSqlLiteral(model.PaymentMode)).Append("',")
                    .Append(model.CoverMultiple).Append(",")
                    .Append(model.ContributionIndexation).Append(",")
                    .Append(model.SumCoveredIndexation).Append(",")
                    .Append(model.NoOfPersons).Append(",'")
                        .Append(EscapeSqlLiteral(model.TaxStatus)).Append("','")
                        .Append(BelvaVia.Utils.UserGlobals.GetUserName())
                        .Append("',")
                        .Append("to_date('").Append(DateTime.Now.ToString("dd/MM/yyyy")).Append("','" + DateFormats.DD_MM_YYYY + " hh:mi:ss AM'),")
                        .Append(model.SumCovered.ToString()+")");
                    DB.ExecuteDML(SaveString.ToString(), command);

                    // The adhoc client is inserted or updated only after the header insert, on the
                    // same command.
                    CheckAndInsertAdhocClient(model,command);
                }
                else
                {
                    // ErrorRemarks is appended to, so text from earlier calls is kept ahead of the
                    // new messages.
                    if (string.IsNullOrEmpty(MinMaxResult) == false)
                        model.ErrorRemarks += MinMaxResult;
                    if (string.IsNullOrEmpty(Result) == false)
                        model.ErrorRemarks += Result;
                }
            };
            ZealTransaction.ExecuteTransaction(TransactionBody);
            return model;
        }
        /// <summary>
        /// Caller-transaction variant with the same insert. Instead of filling ErrorRemarks it
        /// throws, min/max message first, so a term message is raised only when the contribution
        /// passes. Both variants build identical SQL and must be changed together.
        /// </summary>
        public IllustrationHeaderDataModel SaveIllustrationHeader(IllustrationHeaderDataModel model,OracleCommand command)
        {
            string Result = CheckPolicyAndPaymentTerm(model,command);
            string MinMaxResult = CheckMinMaxContribution(model,command);

            if (string.IsNullOrEmpty(MinMaxResult) && string.IsNullOrEmpty(Result))
            {
                model.IssueCount = "1";
                model.DocYear = System.DateTime.Now.Year.ToString();
                model.DocNo = IllustrationUtil.GetNewDocNo(model, command);
                model.RefNo = IllustrationUtil.GetRefNo(model, IllustrationHeaderUtility.RefNoKey, command);
                model.SumCovered = model.BasicContributionAnnual * model.CoverMultiple;
                var referenceKey = model.ReferenceKey;
                StringBuilder SaveString = new StringBuilder("INSERT INTO TK_ILLUSTRATIONHD_POS (MAIN_PRODUCT_CODE,ORG_ID,BRANCH_ID,APPLICATION_ID,DOCUMENT_YEAR,DOCUMENT_NO,DOC_REFERENCE_NO,ISSUE_COUNT,CNIC_NO,NAME1,MIDDLE_NAME1,LAST_NAME1,DOB1,AGE1,MOBILE_NO,POLICY_TERM,PAYMENT_TERM,");
                SaveString.Append("BASIC_CONTRIBUTION_MODAL,SUM_COVERED_MODAL,BASIC_CONTRIBUTION,COMM_DATE,SUB_PRODUCT_CODE,CHANNEL_ID,TOTAL_CONTRIBUTION_MODAL,GENDER1,");
                SaveString.Append("MODEL_ID,AGENT_ID,PARTNER_ID,PARTNER_BRANCH_ID,TITLE,PAYMENT_MODE,COVER_MULTIPLE,CONTRIBUTION_INDEX,SUM_COVERED_INDEX,NO_OF_PERSONS,TaxStatus,CREATED_BY,CREATION_DATE,SUM_COVERED)");
                SaveString.Append("VALUES(")
                    .Append(model.MainProductCode).Append(",")
                    .Append(model.OrgId).Append(",").Append(model.BranchId).Append(",'").Append(EscapeSqlLiteral(model.ApplicationId)).
                    Append("','")
                    .Append(model.DocYear).Append("','")
                    .Append(model.DocNo).Append("','")
                    .Append(model.RefNo).Append("',")
                    .Append(model.IssueCount).Append(",'")
                    .Append(EscapeSqlLiteral(model.CNICNo)).Append("','")
                    .Append(EscapeSqlLiteral(model.Name1)).Append("','")
                    .Append(EscapeSqlLiteral(model.MiddleName1)).Append("','")
                    .Append(EscapeSqlLiteral(model.LastName1)).Append("',")
                    .Append("to_date('").Append(EscapeSqlLiteral(model.DOB)).Append("','" + DateFormats.DD_MM_YYYY + " hh:mi:ss AM'),'")
                    .Append(model.Age1).Append("','")
                    .Append(EscapeSqlLiteral(model.MobileNo)).Append("',")
                    .Append(model.PolicyTerm).Append(",")
                    .Append(model.PaymentTerm);
                SaveString.Append(",").Append(model.BasicContributionModal).Append(",")
                    .Append(model.SumCoveredModal).Append(",")
                    .Append(model.BasicContributionAnnual).Append(",")
                    .Append("to_date('").Append(EscapeSqlLiteral(model.CommDate)).Append("','" + DateFormats.DD_MM_YYYY + " hh:mi:ss AM'),")
                    .Append(model.SubProductCode).Append(",")
                    .Append(model.ChannelId).Append(",")
                    .Append(model.TotalContributionModal).Append(",'")
                    .Append(EscapeSqlLiteral(model.Gender1)).Append("',");
                SaveString.Append(model.ModelId).Append(",")
                .Append(model.AgentId).Append(",")
                .Append(model.PartnerId).Append(",")
                .Append(model.PartnerBranchId).Append(",'")
                .Append(EscapeSqlLiteral(model.TitleCode)).Append("','")
                .Append(EscapeSqlLiteral(model.PaymentMode)).Append("',")
                .Append(model.CoverMultiple).Append(",")
                .Append(model.ContributionIndexation).Append(",")
                .Append(model.SumCoveredIndexation).Append(",")
                .Append(model.NoOfPersons).Append(",'")
                    .Append(EscapeSqlLiteral(model.TaxStatus)).Append("','")
                    .Append(BelvaVia.Utils.UserGlobals.GetUserName())
                    .Append("',")
                    .Append("to_date('").Append(DateTime.Now.ToString("dd/MM/yyyy")).Append("','" + DateFormats.DD_MM_YYYY + " hh:mi:ss AM'),")
                    .Append(model.SumCovered.ToString() + ")");
                DB.ExecuteDML(SaveString.ToString(), command);

                CheckAndInsertAdhocClient(model,command);
            }
            else
            {
                if (string.IsNullOrEmpty(MinMaxResult) == false)
                    throw new CustomException(MinMaxResult);
                if (string.IsNullOrEmpty(Result) == false)
                    throw new CustomException(Result);
            }
            return model;
        } 
        /// <summary>
        /// Replaces the fund rows. Existing rows for the illustration are deleted, then one row is
        /// inserted per model.Funds entry, with SERIAL_NO 1..n in list order. An empty list leaves
        /// no fund rows.
        /// </summary>
        public IllustrationHeaderDataModel SaveIllustrationFunds(IllustrationHeaderDataModel model)
        {
            TransactionHandler ZealTransaction = new TransactionHandler();
            
            TransactionHandler.TransactionBody TransactionBody = (command) =>
            {
                IllustrationHeaderUtility.DeleteFunds(model, command);
                // The date expression and the key columns and values are computed once and shared
                // by every fund row.
                var Sysdate = DBSyntax.GetSysdateSyntax();
                Int32 SrNo = 0;
                StringBuilder strBuilder = new StringBuilder();
                var PKCols = IllustrationHeaderUtility.GetPKCols();
                var pkColNames = string.Join(",", PKCols);
                var pkColValues = IllustrationHeaderUtility.GetPKValsForInsert(model);
                //Funds
                foreach (var fund in model.Funds)
                {
                    strBuilder = new StringBuilder("insert into TK_ILL_POS_FUNDS (");
                    strBuilder.Append(pkColNames);
                    strBuilder.Append(",FUND_CODE");
                    strBuilder.Append(",FUND_SHARE");
                    strBuilder.Append(",SERIAL_NO");
                    strBuilder.Append(",CREATION_DATE");
                    strBuilder.Append(",CREATED_BY");
                    strBuilder.Append(") values (");
                    strBuilder.Append(pkColValues);
                    strBuilder.Append(", '").Append(EscapeSqlLiteral(fund.FundCode)).Append("'");
                    // FundShare and the serial are written as quoted literals; three funds get
                    // SERIAL_NO 1, 2 and 3.
                    strBuilder.Append(", '").Append(fund.FundShare).Append("'");
                    strBuilder.Append(", '").Append((SrNo+1).ToString()).Append("'");
                    strBuilder.Append(", ").Append(Sysdate);
                    strBuilder.Append(", '").Append(BelvaVia.Utils.UserGlobals.GetUserName()).Append("'");
                    strBuilder.Append(")");
                    SrNo++;
                    DB.ExecuteDML(strBuilder.ToString(), command);
                }
            };
            ZealTransaction.ExecuteTransaction(TransactionBody);
            return model;
        }            
        /// <summary>
        /// Caller-transaction copy of the fund save; its SQL must stay in step with the
        /// transactional version above.
        /// </summary>
        public IllustrationHeaderDataModel SaveIllustrationFunds(IllustrationHeaderDataModel model, OracleCommand command)
        {
            
            IllustrationHeaderUtility.DeleteFunds(model, command);
            var Sysdate = DBSyntax.GetSysdateSyntax();
            Int32 SrNo = 0;
            StringBuilder strBuilder = new StringBuilder();
            var PKCols = IllustrationHeaderUtility.GetPKCols();
            var pkColNames = string.Join(",", PKCols);
            var pkColValues = IllustrationHeaderUtility.GetPKValsForInsert(model);
            //Funds
            foreach (var fund in model.Funds)
            {
                strBuilder = new StringBuilder("insert into TK_ILL_POS_FUNDS (");
                strBuilder.Append(pkColNames);
                strBuilder.Append(",FUND_CODE");
                strBuilder.Append(",FUND_SHARE");
                strBuilder.Append(",SERIAL_NO");
                strBuilder.Append(",CREATION_DATE");
                strBuilder.Append(",CREATED_BY");
                strBuilder.Append(") values (");
                strBuilder.Append(pkColValues);
                strBuilder.Append(", '").Append(EscapeSqlLiteral(fund.FundCode)).Append("'");
                strBuilder.Append(", '").Append(fund.FundShare).Append("'");
                strBuilder.Append(", '").Append((SrNo + 1).ToString()).Append("'");
                strBuilder.Append(", ").Append(Sysdate);
                strBuilder.Append(", '").Append(BelvaVia.Utils.UserGlobals.GetUserName()).Append("'");
                strBuilder.Append(")");
                SrNo++;
                DB.ExecuteDML(strBuilder.ToString(), command);
            }
            
            return model;
        }
        /// <summary>
        /// Inserts one TK_ILL_POS_RIDERS row per model.Riders entry in its own transaction, keyed
        /// by the header key values from IllustrationHeaderUtility. No delete runs before the
        /// inserts here, unlike the fund save.
        /// </summary>
        public IllustrationHeaderDataModel SaveIllustrationRiders(IllustrationHeaderDataModel model)
        {
            TransactionHandler ZealTransaction = new TransactionHandler();
            
            TransactionHandler.TransactionBody TransactionBody = (command) =>
            {
                var Sysdate = DBSyntax.GetSysdateSyntax();
                var PKCols = IllustrationHeaderUtility.GetPKCols();
                var pkColNames = string.Join(",", PKCols);
                var pkColValues = IllustrationHeaderUtility.GetPKValsForInsert(model);
                //Riders
                foreach (var rider in model.Riders)
                {
                    StringBuilder strBuilder = new StringBuilder("insert into TK_ILL_POS_RIDERS (");
                    strBuilder.Append(pkColNames);
                    strBuilder.Append(",BENEFIT_CODE");
                    strBuilder.Append(",SUM_ASSURED");
                    strBuilder.Append(",CONTRIBUTION");
                    strBuilder.Append(",RIDER_TERM");
                    strBuilder.Append(",PAYMENT_TERM");
                    strBuilder.Append(",SA_PERCENT");
                    strBuilder.Append(",MONTHLY_AMOUNT");
                    strBuilder.Append(",RIDER_RATE");
                    strBuilder.Append(",RIDER_NET_RATE");
                    strBuilder.Append(",MODE_CONTRIBUTION");
                    strBuilder.Append(",MODE_NET_CONTRIBUTION");
                    strBuilder.Append(",NET_CONTRIBUTION");
                    strBuilder.Append(",CREATION_DATE");
                    strBuilder.Append(",CREATED_BY");
                    strBuilder.Append(") values (");
                    strBuilder.Append(pkColValues);
                    // All rider values go in as quoted literals, in the column order listed above.
                    // MODE_CONTRIBUTION takes RiderContributionModal and MODE_NET_CONTRIBUTION
                    // takes RiderNetContributionModal.
                    strBuilder.Append(", '").Append(rider.RiderCode).Append("'");
                    strBuilder.Append(", '").Append(rider.RiderSA).Append("'");
                    strBuilder.Append(", '").Append(rider.RiderContribution).Append("'");
                    strBuilder.Append(", '").Append(rider.RiderTerm).Append("'");
                    strBuilder.Append(", '").Append(rider.PaymentTerm).Append("'");
                    strBuilder.Append(", '").Append(rider.SAPercent).Append("'");
                    strBuilder.Append(", '").Append(rider.MonthlyAmount).Append("'");
                    strBuilder.Append(", '").Append(rider.RiderRate).Append("'");
                    strBuilder.Append(", '").Append(rider.RiderNetRate).Append("'");
                    strBuilder.Append(", '").Append(rider.RiderContributionModal).Append("'");
                    strBuilder.Append(", '").Append(rider.RiderNetContributionModal).Append("'");
                    strBuilder.Append(", '").Append(rider.RiderNetContribution).Append("'");
                    strBuilder.Append(", ").Append(Sysdate);
                    strBuilder.Append(", '").Append(BelvaVia.Utils.UserGlobals.GetUserName()).Append("'");
                    strBuilder.Append(")");
                    DB.ExecuteDML(strBuilder.ToString(), command);
                }
            };
            ZealTransaction.ExecuteTransaction(TransactionBody);
            return model;
        }
       
    }
}
