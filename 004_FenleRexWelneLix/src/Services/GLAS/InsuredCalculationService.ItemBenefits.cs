/*
 * Prices each insured item's benefits and carries the results up to the item and document header.
 * InsertItemBenefit splits a benefit's sum assured at the free cover limit (FCL), or moves all of
 * it to underwriting when the age is out of band. The accepted part is priced with the net rate
 * and split between retention and quota share in GLAS_DOC_INSURED_BENEFIT_T. The rest goes,
 * unpriced, to GLAS_DOC_INSURED_BENEFIT_UW_T. InsertMedicalRequirement adds treaty medical codes
 * once per item, using the AddedMedRequirements list that callers pass across benefits. UpdateItem
 * and UpdateItems tag items for age and FCL, and UpdateBenefitContributionUW prices the UW rows
 * later. UpdateItemsContribution must run last: it merges accepted UW rows, then sums benefits
 * into items and items into the header.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Models;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.WelneLix.Models.GLAS;
using HtmlAgilityPack;
using FenleRex.WelneLix.Services.CyveNo;
using Newtonsoft.Json;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Services;
using FenleRex.BelvaVia.Utils;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class InsuredCalculationService
    {
        /// <summary>
        /// Copies the medical underwriting codes that match the item's sum band and age band from
        /// the treaty mapping into GLAS_DOC_MED_DTL_T, each with status 'P'. When
        /// TREATY_REQ_BASED_ON is "A", the band is tested with ActualSA; otherwise with
        /// SA_AboveFCL. This method does not update AddedMedRequirements; the caller does that
        /// after calling it.
        /// </summary>
        public void InsertMedicalRequirement(DocumentHeaderModel model, BenefitDataModel Benefit, string ItemBranchId, int ItemNo, double ActualSA, double SA_AboveFCL, double ItemAge, List<string> AddedMedRequirements, OracleCommand command)
        {
            string service_provider = GetMedicalBody(ItemBranchId, model, command);

            string pkCols = DocHeaderUtility.GetPKColsForInsert();
            string pkVals = DocHeaderUtility.GetPKValsForInsert(model);

            StringBuilder query = new StringBuilder("Insert into GLAS_DOC_MED_DTL_T( ");
            query.Append(pkCols); //HEADER DATA
            query.Append(", ITEM_NO "); // ITEM DATA
            query.Append(", UW_CODE "); // BENEFIT DATA
            query.Append(", UW_STATUS  "); // BENEFIT DATA
            query.Append(", DISPLAY_ORDER  "); // BENEFIT DATA
            // The column and the value below are both tied to the same provider check, so the
            // insert and select lists stay the same length.
            if (!string.IsNullOrEmpty(service_provider))
                query.Append(", SERVICE_PROVIDER");
            query.Append(") ");

            query.Append("select  "); // HEADER + DETAIL DATA

            // HEADER DATA
            query.Append(pkVals); //PRIMARY KEY COLUMNS

            // DETAILS DATA
            query.Append("," + ItemNo.ToString() + " ");
            // UW_CODE and DISPLAY_ORDER come from the matched mapping rows, so one insert can add
            // many rows, or none when no band matches.
            query.Append(", UW_CODE,'P',b.DISPLAY_ORDER ");
            if (!string.IsNullOrEmpty(service_provider))
                query.Append(", '" + service_provider + "'");

            query.Append(" from GLAS_TREATY_REQ_MAP_T a, GLAS_TREATY_REQ_DTL_MAP_T b");

            query.Append(" where a.ORG_ID = b.ORG_ID ");
            query.Append(" and a.TREATY_CODE = b.TREATY_CODE ");
            query.Append(" and a.TREATY_DETAIL_CODE = b.TREATY_DETAIL_CODE ");
            query.Append(" and a.HD_CODE = b.HD_CODE ");
            if (Benefit.TREATY_REQ_BASED_ON == "A")
            {
                // Example: an ActualSA of 250000 matches a band of 200000–500000. The double is
                // embedded as current-culture text.
                query.Append(" and " + ActualSA.ToString() + " between  a.SUM_INSURED_FROM and  a.SUM_INSURED_TO  ");
            }
            else
            {
                query.Append(" and " + SA_AboveFCL.ToString() + " between  a.SUM_INSURED_FROM and  a.SUM_INSURED_TO  ");
            }
            // The age must also fall within the detail row's age band, with both ends inclusive.
            query.Append(" and " + ItemAge.ToString() + " between  b.AGE_FROM AND b.AGE_TO");
            // The treaty detail code and OrgId are compared unquoted, as numbers.
            query.Append(" and a.TREATY_DETAIL_CODE =" + Benefit.TREATY_DETAIL_CODE);
            query.Append(" and a.ORG_ID =" + model.OrgId.ToString());
            DB.ExecuteDML(query.ToString(), command);
        }
        /// <summary>
        /// Inserts one priced benefit row for the item. When part of the sum assured needs
        /// underwriting on a non-proposal, it also inserts an unpriced UW row, and it may add
        /// medical requirements. SA, FCL and NetRate are per benefit. AddedMedRequirements is
        /// changed in place.
        /// </summary>
        public void InsertItemBenefit(int ItemNo, BenefitDataModel Benefit, double SA, double NetRate, DocumentHeaderModel model, OracleCommand command, string ItemBranchId, double ItemAge, double FCL, List<string> AddedMedRequirements, double BasicSA, DateTime ItemEffectiveDate)
        {
            // ITEM BENEFIT COLUMNS [ BASE COLUMN ORDER ]
            // ---------------------------
            //P1 ORG_ID (NUMBER)
            //P2 BRANCH_ID (NUMBER)
            //P3 PRODUCT_CODE (VARCHAR2)
            //P4 SUB_PRODUCT_CODE (VARCHAR2)
            //P5 TAKAFUL_TYPE (VARCHAR2)
            //P6 DOCUMENT_TYPE (VARCHAR2)
            //P7 DOCUMENT_NO (NUMBER)
            //P8 RECORD_TYPE (VARCHAR2)
            //P9 DOCUMENT_YEAR (NUMBER)
            //P10 ISSUE_COUNT (NUMBER)
            //P11 ENDORSEMENT_NO (NUMBER)
            //P12 APPLICATION_ID (NUMBER)
            //P13 ITEM_NO (NUMBER)
            //P14 BENEFIT_CODE (NUMBER)
            //P15 SUM_ASSURED (NUMBER)
            //P16 NET_RATE (NUMBER)
            //P17 NET_CONTRIBUTION (NUMBER)
            //P18 RETENTION_SA (NUMBER)
            //P19 RETENTION_CONTRIBUTION (NUMBER)
            //P20 QUOTA_SHARE_SA (NUMBER)
            //P21 QUOTA_SHARE_CONTRIBUTION (NUMBER)
            //P22 ACTUAL_RI_RATE (NUMBER)

            bool isGeneralTakaful = ConversionExtensions.ToInt32(model.ApplicationId) == ProjectGlobalValues.GeneralTakafulAppId;

            // These treaty values drive the retention and quota-share split below. QUOTA_SHARE is
            // a percentage; the other two are amounts.
            double QuotaSharePer = Benefit.QUOTA_SHARE;
            double RetentionAmt = Benefit.COMPANY_RETENTION;
            double QuotaShareAmtLimit = Benefit.QUOTA_SHARE_LIMIT;
            bool isUWItem = false;

            // The age band is inclusive at both ends, so only ages strictly outside
            // AGE_FROM–AGE_TO count. DocType "Q" marks a proposal.
            bool isOverAge = ItemAge > Benefit.AGE_TO;
            bool isBelowAge = ItemAge < Benefit.AGE_FROM;
            bool isProposal = model.DocType == "Q";

            double actual_SA = SA;
            double UW_SA = 0;


            // Basis "F" asks for medical requirements only when the item goes to underwriting;
            // basis "S" asks for them always.
            bool isMandatory = Benefit.TREATY_UNDWT_BASIS == "F";
            bool isStandard = Benefit.TREATY_UNDWT_BASIS == "S";

            // When ToDateTime yields no value, .Value throws, so both dates must be valid
            // dd/MM/yyyy text.
            DateTime docComDate = model.CommDate.ToDateTime("dd/MM/yyyy").Value;
            DateTime docExpDate = model.ExpiryDate.ToDateTime("dd/MM/yyyy").Value;

            // Both day counts include both ends. Example: a document from 01/01 to 31/12 of a
            // non-leap year gives 365, and an item effective from 01/07 gives 184.
            double itemEffectiveDays = (docExpDate - ItemEffectiveDate).TotalDays + 1;
            double docTotalDays = (docExpDate - docComDate).TotalDays + 1;

            LogHelper.WriteToLog(
              new StringBuilder("Document Total Days: ")
              .Append(docTotalDays)
              .Append(" Item Days: ")
              .Append(itemEffectiveDays)
              .Append(" Period Type: ")
              .Append(model.PeriodType).ToString()
              , false);

            #region [GLAS Item Benefit Calculation] ------------------------------------------------------------------

            SaveDataModel glasDocInsuredBenefitModel = new SaveDataModel();
            glasDocInsuredBenefitModel.Columns = new string[]{
                "ORG_ID" // ORG_ID (NUMBER)
                ,"BRANCH_ID" // BRANCH_ID (NUMBER)
                ,"PRODUCT_CODE" // PRODUCT_CODE (VARCHAR2)
                ,"SUB_PRODUCT_CODE" // SUB_PRODUCT_CODE (VARCHAR2)
                ,"TAKAFUL_TYPE" // TAKAFUL_TYPE (VARCHAR2)
                ,"DOCUMENT_TYPE" // DOCUMENT_TYPE (VARCHAR2)
                ,"DOCUMENT_NO" // DOCUMENT_NO (NUMBER)
                ,"RECORD_TYPE" // RECORD_TYPE (VARCHAR2)
                ,"DOCUMENT_YEAR" // DOCUMENT_YEAR (NUMBER)
                ,"ISSUE_COUNT" // ISSUE_COUNT (NUMBER)
                ,"ENDORSEMENT_NO" // ENDORSEMENT_NO (NUMBER)
                ,"APPLICATION_ID" // APPLICATION_ID (NUMBER)
                ,"ITEM_NO" // ITEM_NO (NUMBER)
                ,"BENEFIT_CODE" // BENEFIT_CODE (NUMBER)
                ,"SUM_ASSURED" // SUM_ASSURED (NUMBER)
                ,"NET_RATE" // NET_RATE (NUMBER)
                ,"NET_CONTRIBUTION" // NET_CONTRIBUTION (NUMBER)
                ,"RETENTION_SA" // RETENTION_SA (NUMBER)
                ,"RETENTION_CONTRIBUTION" // RETENTION_CONTRIBUTION (NUMBER)
                ,"QUOTA_SHARE_SA" // QUOTA_SHARE_SA (NUMBER)
                ,"QUOTA_SHARE_CONTRIBUTION" // QUOTA_SHARE_CONTRIBUTION (NUMBER)
                ,"ACTUAL_RI_RATE" // ACTUAL_RI_RATE (NUMBER)
                ,"BASIC_SA"
                ,"ITEM_EFFECTIVE_DAYS"
                ,"DOC_TOTAL_DAYS"
            };

            // Outside general takaful, an item out of the age band sends its whole SA to
            // underwriting, with nothing priced. It becomes a UW item only when that SA is
            // positive. General takaful skips the age test and goes straight to the FCL split.
            if (!isGeneralTakaful && (isOverAge || isBelowAge))
            {
                UW_SA = SA;
                FCL = 0;
                SA = 0;
                if (UW_SA > 0)
                    isUWItem = true;
            }
            else if (SA != 0 && SA > FCL)
            {
                // Example: SA 300000 with FCL 200000 gives a UW_SA of 100000. Non-proposals price
                // only 200000. A proposal keeps SA at 300000, so the full amount is priced and no
                // UW row is written.
                isUWItem = true;
                UW_SA = SA - FCL;
                if (!isProposal)
                {
                    SA = FCL;
                }
            }

            double NetContribution = 0.0, retentionSaAmt = 0.0;

            double QuotaShareAmt = 0.0;

            // SA - Sum Assured ( FCL check has been applied ) 
            double RetentionSA = 0.0;
            double QuotaShareSA = 0.0;
            double QuotaShareContribution = 0.0;
            // A zero SA leaves every amount at 0, but the benefit row is still inserted.
            if (SA > 0)
            {
                // Example: 60% of 200000 gives 120000. Any positive treaty limit replaces that
                // figure outright, even when the limit is larger; a limit of 100000 gives 100000.
                QuotaShareAmt = RoundingExtensions.Round(QuotaSharePer * SA / 100, 4);
                QuotaShareAmt = QuotaShareAmtLimit > 0 ? QuotaShareAmtLimit : QuotaShareAmt; // treaty limit overrides percentage
                // The rate is per thousand: 200000 × 1.5 / 1000 = 300.
                NetContribution = RoundingExtensions.Round((SA * NetRate / 1000), 2);
                // Credit-shield products charge one twelfth, so 300 becomes 25. Alterations
                // prorate by item days over document days: 300 × 184 / 365 = 151.23. Otherwise the
                // full amount is kept.
                NetContribution = model.IsCreditSheildProduct ? RoundingExtensions.Round(NetContribution / 12, 2) : ( model.IsAlteration ? RoundingExtensions.Round(NetContribution * itemEffectiveDays / docTotalDays, 2) : NetContribution );

                // Retention is the non-quota share, capped at company retention. Example: 40% of
                // 200000 is 80000, and a retention of 50000 caps it at 50000.
                retentionSaAmt = RoundingExtensions.Round((( 100 - QuotaSharePer ) * SA / 100), 4);
                retentionSaAmt = retentionSaAmt > RetentionAmt ? RetentionAmt : retentionSaAmt;
                // The quota share takes the rest, capped at the quota amount: 150000 is capped at
                // 100000. So retention plus quota share can be less than SA, here 150000 of
                // 200000.
                QuotaShareSA = SA - retentionSaAmt;
                QuotaShareSA = QuotaShareSA > QuotaShareAmt ? QuotaShareAmt : QuotaShareSA;
                // The contribution is split in proportion to SA. Example: 300 × 50000 / 200000 =
                // 75 is stored in RETENTION_CONTRIBUTION, and 300 × 100000 / 200000 = 150 in
                // QUOTA_SHARE_CONTRIBUTION. Division by SA is safe because this branch requires SA
                // > 0.
                RetentionSA = RoundingExtensions.Round(NetContribution * retentionSaAmt / SA, 4); // Share of contribution
                QuotaShareContribution = RoundingExtensions.Round(NetContribution * QuotaShareSA / SA, 4); // Share of contribution
            }

            // The values must follow the Columns order exactly. NetRate fills both NET_RATE and
            // ACTUAL_RI_RATE, and the doubles are written as current-culture text.
            glasDocInsuredBenefitModel.Values = new string[]{
                            model.OrgId.ToString() // ORG_ID (NUMBER)
                            ,model.BranchId.ToString() // BRANCH_ID (NUMBER)
                            ,model.MainProductCode // PRODUCT_CODE (VARCHAR2)
                            ,model.SubProductCode // SUB_PRODUCT_CODE (VARCHAR2)
                            ,model.InsuType // TAKAFUL_TYPE (VARCHAR2)
                            ,model.DocType // DOCUMENT_TYPE (VARCHAR2)
                            ,model.DocNo // DOCUMENT_NO (NUMBER)
                            ,model.RecordType // RECORD_TYPE (VARCHAR2)
                            ,model.Year // DOCUMENT_YEAR (NUMBER)
                            ,model.IssueCount // ISSUE_COUNT (NUMBER)
                            ,model.EndorsementNo // ENDORSEMENT_NO (NUMBER)
                            ,model.ApplicationId // APPLICATION_ID (NUMBER)
                            ,ItemNo.ToString() // ITEM_NO (NUMBER)
                            ,Benefit.BENEFIT_CODE.ToString() // BENEFIT_CODE (NUMBER)
                            ,SA.ToString() // SUM_ASSURED (NUMBER)
                            ,NetRate.ToString() // NET_RATE (NUMBER)
                            ,NetContribution.ToString() // NET_CONTRIBUTION (NUMBER)
                            ,retentionSaAmt.ToString() // RETENTION_SA (NUMBER)
                            ,RetentionSA.ToString() // RETENTION_CONTRIBUTION (NUMBER)
                            ,QuotaShareSA.ToString() // QUOTA_SHARE_SA (NUMBER)
                            ,QuotaShareContribution.ToString() // QUOTA_SHARE_CONTRIBUTION (NUMBER)
                            ,NetRate.ToString() // ACTUAL_RI_RATE (NUMBER)
                            ,BasicSA.ToString() // BASIC_SA (NUMBER)
                            ,itemEffectiveDays.ToString() // ITEM_EFFECTIVE_DAYS (NUMBER)
                            ,docTotalDays.ToString() // DOC_TOTAL_DAYS (NUMBER)
            };
            glasDocInsuredBenefitModel.TableName = "GLAS_DOC_INSURED_BENEFIT_T";
            // The insert is built from Columns, Values and TableName. The model is reused for the
            // UW row below, so all three are reassigned there.
            string glasDocInsuredBenefitQuery = new DBService().PrepareInsertQuery(glasDocInsuredBenefitModel);
            DB.ExecuteDML(glasDocInsuredBenefitQuery, command);


            // ITEM BENEFIT UW COLUMNS [ BASE COLUMN ORDER ]
            // ---------------------------
            //P1 ORG_ID (NUMBER)
            //P2 BRANCH_ID (NUMBER)
            //P3 PRODUCT_CODE (VARCHAR2)
            //P4 SUB_PRODUCT_CODE (VARCHAR2)
            //P5 TAKAFUL_TYPE (VARCHAR2)
            //P6 DOCUMENT_TYPE (VARCHAR2)
            //P7 DOCUMENT_NO (NUMBER)
            //P8 RECORD_TYPE (VARCHAR2)
            //P9 DOCUMENT_YEAR (NUMBER)
            //P10 ISSUE_COUNT (NUMBER)
            //P11 ENDORSEMENT_NO (NUMBER)
            //P12 APPLICATION_ID (NUMBER)
            //P13 ITEM_NO (NUMBER)
            //P14 BENEFIT_CODE (NUMBER)
            //P15 SUM_ASSURED  (NUMBER)
            //P16 NET_RATE     (NUMBER)
            //P17 NET_CONTRIBUTION (NUMBER)
            //P18 RETENTION_SA (NUMBER)
            //P19 RETENTION_CONTRIBUTION (NUMBER)
            //P20 QUOTA_SHARE_SA (NUMBER)
            //P21 QUOTA_SHARE_CONTRIBUTION (NUMBER)
            //P22 ACTUAL_RI_RATE (NUMBER)

            glasDocInsuredBenefitModel.Columns = new string[]{
                "ORG_ID" // ORG_ID (NUMBER)
                ,"BRANCH_ID" // BRANCH_ID (NUMBER)
                ,"PRODUCT_CODE" // PRODUCT_CODE (VARCHAR2)
                ,"SUB_PRODUCT_CODE" // SUB_PRODUCT_CODE (VARCHAR2)
                ,"TAKAFUL_TYPE" // TAKAFUL_TYPE (VARCHAR2)
                ,"DOCUMENT_TYPE" // DOCUMENT_TYPE (VARCHAR2)
                ,"DOCUMENT_NO" // DOCUMENT_NO (NUMBER)
                ,"RECORD_TYPE" // RECORD_TYPE (VARCHAR2)
                ,"DOCUMENT_YEAR" // DOCUMENT_YEAR (NUMBER)
                ,"ISSUE_COUNT" // ISSUE_COUNT (NUMBER)
                ,"ENDORSEMENT_NO" // ENDORSEMENT_NO (NUMBER)
                ,"APPLICATION_ID" // APPLICATION_ID (NUMBER)
                ,"ITEM_NO" // ITEM_NO (NUMBER)
                ,"BENEFIT_CODE" // BENEFIT_CODE (NUMBER)
                ,"SUM_ASSURED" // SUM_ASSURED (NUMBER)
                ,"NET_RATE" // NET_RATE (NUMBER)
                ,"NET_CONTRIBUTION" // NET_CONTRIBUTION (NUMBER)
                ,"RETENTION_SA" // RETENTION_SA (NUMBER)
                ,"RETENTION_CONTRIBUTION" // RETENTION_CONTRIBUTION (NUMBER)
                ,"QUOTA_SHARE_SA" // QUOTA_SHARE_SA (NUMBER)
                ,"QUOTA_SHARE_CONTRIBUTION" // QUOTA_SHARE_CONTRIBUTION (NUMBER)
                ,"ACTUAL_RI_RATE" // ACTUAL_RI_RATE (NUMBER)
                ,"ITEM_EFFECTIVE_DAYS"
                ,"DOC_TOTAL_DAYS"
            };

            // Proposals never get a UW row, because their full SA was priced above. The UW row
            // carries UW_SA with zero rates and amounts, and UpdateBenefitContributionUW fills
            // them in later. Its column list has no BASIC_SA.
            if (isUWItem && !isProposal)
            {
                glasDocInsuredBenefitModel.Values = new string[]{
                            model.OrgId.ToString() // ORG_ID (NUMBER)
                            ,model.BranchId.ToString() // BRANCH_ID (NUMBER)
                            ,model.MainProductCode // PRODUCT_CODE (VARCHAR2)
                            ,model.SubProductCode // SUB_PRODUCT_CODE (VARCHAR2)
                            ,model.InsuType // TAKAFUL_TYPE (VARCHAR2)
                            ,model.DocType // DOCUMENT_TYPE (VARCHAR2)
                            ,model.DocNo // DOCUMENT_NO (NUMBER)
                            ,model.RecordType // RECORD_TYPE (VARCHAR2)
                            ,model.Year // DOCUMENT_YEAR (NUMBER)
                            ,model.IssueCount // ISSUE_COUNT (NUMBER)
                            ,model.EndorsementNo // ENDORSEMENT_NO (NUMBER)
                            ,model.ApplicationId // APPLICATION_ID (NUMBER)
                            ,ItemNo.ToString() // ITEM_NO (NUMBER)
                            ,Benefit.BENEFIT_CODE.ToString() // BENEFIT_CODE (NUMBER)
                            ,UW_SA.ToString() // SUM_ASSURED (NUMBER)
                            ,"0" // NET_RATE (NUMBER)
                            ,"0" // NET_CONTRIBUTION (NUMBER)
                            ,"0" // RETENTION_SA (NUMBER)
                            ,"0" // RETENTION_CONTRIBUTION (NUMBER)
                            ,"0" // QUOTA_SHARE_SA (NUMBER)
                            ,"0" // QUOTA_SHARE_CONTRIBUTION (NUMBER)
                            ,"0" // ACTUAL_RI_RATE (NUMBER)
                            ,itemEffectiveDays.ToString() // ITEM_EFFECTIVE_DAYS (NUMBER)
                            ,docTotalDays.ToString() // DOC_TOTAL_DAYS (NUMBER)
                };
                glasDocInsuredBenefitModel.TableName = "GLAS_DOC_INSURED_BENEFIT_UW_T";
                glasDocInsuredBenefitQuery = new DBService().PrepareInsertQuery(glasDocInsuredBenefitModel);
                DB.ExecuteDML(glasDocInsuredBenefitQuery, command);
            }

            // Requirements are added at most once per item, tracked by the item number as a string
            // in the shared list. They are added when a UW item has basis "F", or always for basis
            // "S". They use the original SA and the UW part.
            if (!AddedMedRequirements.Contains(ItemNo.ToString() ?? "") && ( isUWItem && isMandatory || isStandard ))
            {
                InsertMedicalRequirement(model, Benefit, ItemBranchId, ItemNo, actual_SA, UW_SA, ItemAge, AddedMedRequirements, command);
                AddedMedRequirements.Add(ItemNo.ToString() ?? "");
            }
            #endregion --------------------------------------------------------------------------------------------
        }

        /// <summary>
        /// Stores the item's age, SA and age tags. On alterations it also recomputes FCL, the
        /// approved SA and the over-FCL tag in the same statement. Example: SA 300000 with FCL
        /// 200000 and an age in band gives APPROVED_SA 200000 and OVER_FCL_TAG 'Y'.
        /// </summary>
        public void UpdateItem(DocumentHeaderModel model, string cond, double SA, int ItemNo, OracleCommand command, int Age_to, int Age_from, int Item_Age, double FCL)
        {
            StringBuilder query = new StringBuilder("update GLAS_DOC_INSURED_ITEMS_T set ");
            query.Append(" AGE =").Append(Item_Age);
            query.Append(", SUM_INSURED=").Append(SA);
            if ((model.EndorsementNo == "0"))
            {
                // Only the base document (endorsement "0") resets the effective date to CommDate.
                query.Append(", EFFECTIVE_DATE=").Append(DBSyntax.GetStringAsDate(model.CommDate, "dd/mm/yyyy"));
            }
            query.Append(", OVER_AGE_TAG = CASE WHEN  ").Append(Item_Age).Append("> ").Append(Age_to).Append(" THEN 'Y' else 'N' end ");
            query.Append(", BELOW_AGE_TAG = CASE WHEN  ").Append(Item_Age).Append("<").Append(Age_from).Append(" THEN 'Y' else 'N' end ");
            if (model.IsAlteration)
            {
                // Status 'E' or 'U' becomes 'U'; anything else, including null, becomes 'N'.
                query.Append(", ITEM_STATUS = CASE ITEM_STATUS when 'E' THEN 'U' when 'U' then 'U' else 'N' end ");
                // An item out of age, or marked UW-mandatory (null counts as 'N'), gets an FCL of
                // 0 and an approved SA of 0. Otherwise the approved SA is the smaller of SA and
                // FCL.
                query.Append(", FCL= CASE WHEN ").Append(Item_Age).Append("> ").Append(Age_to).Append(" or ").Append(Item_Age).Append("<").Append(Age_from).Append("  OR ").Append(DBSyntax.NVL).Append("(UW_MANDATORY,'N') ='Y' THEN 0 ELSE ").Append(FCL).Append(" end ");
                query.Append(", APPROVED_SA = CASE WHEN ").Append(Item_Age).Append("> ").Append(Age_to).Append(" or ").Append(Item_Age).Append("<").Append(Age_from).Append(" THEN 0 WHEN ").Append(DBSyntax.NVL).Append("(UW_MANDATORY,'N') ='Y' THEN 0 when ").Append(SA).Append(" > ").Append(FCL).Append(" then ").Append(FCL).Append(" else ").Append(SA).Append(" end ");
                query.Append(", OVER_FCL_TAG = CASE WHEN ").Append(SA).Append(" >  ").Append(FCL).Append(" or ").Append(DBSyntax.NVL).Append("(UW_MANDATORY,'N') ='Y'  THEN 'Y' else 'N' end ");
            }
            else
            {
                // Only outside alterations is the item marked as a policy item.
                query.Append(" , POLICY_ITEM ='Y'");
            }
            // cond must be a complete WHERE clause. The item number is compared as a quoted
            // string.
            query.Append(" ").Append(cond).Append(" and ITEM_NO='").Append(ItemNo).Append("' ");
            if (model.IsAlteration)
                query.Append(" and ").Append(DBSyntax.NVL).Append("(ITEM_STATUS,'N') in ('N','U','E') ");
            DB.ExecuteDML(query.ToString(), command);
        }

        /// <summary>
        /// General-takaful version: it writes only SA, the effective date on the base document, and
        /// the policy-item mark. Age and FCL columns are left as they are.
        /// </summary>
        public void UpdateItemForGeneralTakaful(DocumentHeaderModel model, string cond, double SA, int ItemNo, OracleCommand command, double FCL)
        {
            StringBuilder query = new StringBuilder("update GLAS_DOC_INSURED_ITEMS_T set ");
            query.Append(" SUM_INSURED=").Append(SA);
            if ((model.EndorsementNo == "0"))
            {
                query.Append(", EFFECTIVE_DATE=").Append(DBSyntax.GetStringAsDate(model.CommDate, "dd/mm/yyyy"));
            }
            query.Append(" , POLICY_ITEM ='Y'");
            query.Append(" ").Append(cond).Append(" and ITEM_NO='").Append(ItemNo).Append("' ");
            if (model.IsAlteration)
                query.Append(" and ").Append(DBSyntax.NVL).Append("(ITEM_STATUS,'N') in ('N','U','E') ");
            DB.ExecuteDML(query.ToString(), command);
        }

        /// <summary>
        /// Applies the FCL rules to every item in cond, using the stored age tags and SUM_INSURED.
        /// So UpdateItem must already have written those values.
        /// </summary>
        public void UpdateItems(DocumentHeaderModel model, string cond, double FCL, OracleCommand command)
        {
            StringBuilder query = new StringBuilder("update GLAS_DOC_INSURED_ITEMS_T set ");
            query.Append(" FCL= CASE WHEN OVER_AGE_TAG='Y' or BELOW_AGE_TAG='Y' or ").Append(DBSyntax.NVL).Append("(UW_MANDATORY,'N') ='Y' THEN 0 ELSE ").Append(FCL).Append(" end ");
            query.Append(" ,APPROVED_SA = CASE WHEN OVER_AGE_TAG='Y' or BELOW_AGE_TAG='Y' or ").Append(DBSyntax.NVL).Append("(UW_MANDATORY,'N') ='Y' THEN 0 when SUM_INSURED > ").Append(FCL).Append(" then ").Append(FCL).Append(" else SUM_INSURED end ");
            query.Append(", OVER_FCL_TAG = CASE WHEN SUM_INSURED >  ").Append(FCL).Append("  OR ").Append(DBSyntax.NVL).Append("(UW_MANDATORY,'N') ='Y' THEN 'Y' else 'N' end ");
            query.Append(" ").Append(cond);
            if (model.IsAlteration)
                query.Append(" and ").Append(DBSyntax.NVL).Append("(ITEM_STATUS,'N') in ('N','U','E') ");

            DB.ExecuteDML(query.ToString(), command);
        }
        /// <summary>
        /// Rolls contributions upward in three steps: accepted UW rows into benefit rows on
        /// ALT_MODIFY, then benefit rows into items, then items and benefits into the header. Each
        /// step reads what the step before wrote.
        /// </summary>
        public void UpdateItemsContribution(DocumentHeaderModel model, string itemcond, OracleCommand command)
        {
            string approvedJoin = "ib.ORG_ID = ii.ORG_ID and ib.BRANCH_ID = ii.BRANCH_ID and ib.PRODUCT_CODE = ii.PRODUCT_CODE and ib.SUB_PRODUCT_CODE = ii.SUB_PRODUCT_CODE and ib.TAKAFUL_TYPE = ii.TAKAFUL_TYPE and ib.DOCUMENT_TYPE = ii.DOCUMENT_TYPE and ib.DOCUMENT_NO = ii.DOCUMENT_NO and ib.RECORD_TYPE = ii.RECORD_TYPE  and ib.DOCUMENT_YEAR = ii.DOCUMENT_YEAR and ib.ENDORSEMENT_NO = ii.ENDORSEMENT_NO and ib.APPLICATION_ID = ii.APPLICATION_ID and ib.ISSUE_COUNT = ii.ISSUE_COUNT  ";
            string joinStr = approvedJoin + " and ib.ITEM_NO = ii.ITEM_NO  ";

            StringBuilder query = new StringBuilder("");
            string cond = model.GetWhereCond;

            if (model.AlterationType == "ALT_MODIFY")
            {
                // Only UW rows whose decision is 'standard' or 'sub-standard' are merged; a null
                // decision counts as 'N' and is skipped. The match includes the benefit code. In
                // this statement the alias ii stands for the benefit table.
                string subJoin = joinStr + " and ib.BENEFIT_CODE = ii.BENEFIT_CODE  and " + DBSyntax.NVL + "(DECISION_CODE,'N') in('standard', 'sub-standard' ) ";

                query = new StringBuilder("update glas_doc_insured_benefit_t  ii set  ");
                query.Append("SUM_ASSURED = ").Append(DBSyntax.NVL).Append("(SUM_ASSURED,0) + ").Append(DBSyntax.NVL).Append("((select SUM_ASSURED from GLAS_DOC_INSURED_BENEFIT_UW_T ib where ").Append(subJoin).Append(" ),0) ");
                // Basic contribution and quota-share SA are added only for benefit codes of type
                // 'B'. The SA and the total contributions are added for every benefit.
                query.Append(",BASIC_CONTRIBUTION = ").Append(DBSyntax.NVL).Append("( BASIC_CONTRIBUTION,0) + ").Append(DBSyntax.NVL).Append("((select TOTAL_GROSS_CONTRIBUTION from GLAS_DOC_INSURED_BENEFIT_UW_T ib where ").Append(subJoin).Append("and benefit_code in (select benefit_code from glas_doc_benefit_t  ").Append(cond).Append(" and BENEFIT_TYPE = 'B')),0) ");
                query.Append(",QUOTA_SHARE_SA = ").Append(DBSyntax.NVL).Append("( QUOTA_SHARE_SA,0) + ").Append(DBSyntax.NVL).Append("((select QUOTA_SHARE_SA from GLAS_DOC_INSURED_BENEFIT_UW_T ib where ").Append(subJoin).Append("and benefit_code in (select benefit_code from glas_doc_benefit_t  ").Append(cond).Append(" and BENEFIT_TYPE = 'B')) ,0)");
                query.Append(",GROSS_CONTRIBUTION = ").Append(DBSyntax.NVL).Append("( GROSS_CONTRIBUTION,0) + ").Append(DBSyntax.NVL).Append("((select sum(").Append(DBSyntax.NVL).Append("(TOTAL_GROSS_CONTRIBUTION,0)) from GLAS_DOC_INSURED_BENEFIT_UW_T ib where ").Append(subJoin).Append(" ) ,0)");
                query.Append(",net_contribution  = ").Append(DBSyntax.NVL).Append("( net_contribution,0) + ").Append(DBSyntax.NVL).Append("((select sum(").Append(DBSyntax.NVL).Append("(TOTAL_NET_CONTRIBUTION,0)) from GLAS_DOC_INSURED_BENEFIT_UW_T ib where ").Append(subJoin).Append(" ) ,0)");
                query.Append(",QUOTA_SHARE_CONTRIBUTION = ").Append(DBSyntax.NVL).Append("( QUOTA_SHARE_CONTRIBUTION,0) + ").Append(DBSyntax.NVL).Append("((select sum(").Append(DBSyntax.NVL).Append("(QUOTA_SHARE_CONTRIBUTION,0)) from GLAS_DOC_INSURED_BENEFIT_UW_T ib where ").Append(subJoin).Append(" ) ,0)");
                query.Append(cond).Append(itemcond);
                DB.ExecuteDML(query.ToString(), command);
            }

            query = new StringBuilder("update GLAS_DOC_INSURED_ITEMS_T  ii set  ");
            // The item's approved SA grows by the accepted UW sum of its type-'B' benefit. That
            // subquery, and the next two, must find at most one 'B' benefit row per item, or
            // Oracle raises a single-row subquery error.
            query.Append("APPROVED_SA = ").Append(DBSyntax.NVL).Append("(APPROVED_SA,0) + ").Append(DBSyntax.NVL).Append("( (select SUM_ASSURED from GLAS_DOC_INSURED_BENEFIT_UW_T ib where ").Append(joinStr).Append("  and ").Append(DBSyntax.NVL).Append("(DECISION_CODE,'N') in('standard', 'sub-standard' ) and  benefit_code in (select benefit_code from glas_doc_benefit_t  ").Append(cond).Append(" and BENEFIT_TYPE = 'B')) ,0)");
            query.Append(",BASIC_CONTRIBUTION = (select GROSS_CONTRIBUTION from glas_doc_insured_benefit_t ib where ").Append(joinStr).Append("and benefit_code in (select benefit_code from glas_doc_benefit_t  ").Append(cond).Append(" and BENEFIT_TYPE = 'B')) ");
            query.Append(",RETAKAFUL_SA = (select QUOTA_SHARE_SA from glas_doc_insured_benefit_t ib where ").Append(joinStr).Append("and benefit_code in (select benefit_code from glas_doc_benefit_t  ").Append(cond).Append(" and BENEFIT_TYPE = 'B')) ");
            // Item gross, net, wakala and retakaful amounts are summed over all of the item's
            // benefit rows, with no rounding at this level.
            query.Append(",GROSS_CONTRIBUTION = (select sum(").Append(DBSyntax.NVL).Append("(GROSS_CONTRIBUTION,0)) from glas_doc_insured_benefit_t ib where ").Append(joinStr).Append(" )");
            query.Append(",net_contribution  = (select sum(").Append(DBSyntax.NVL).Append("(NET_CONTRIBUTION,0)) from glas_doc_insured_benefit_t ib where ").Append(joinStr).Append(" )");
            query.Append(",WAKALA_FEE  = (select sum(").Append(DBSyntax.NVL).Append("(GROSS_CONTRIBUTION,0))-sum(").Append(DBSyntax.NVL).Append("(NET_CONTRIBUTION,0)) from glas_doc_insured_benefit_t ib where ").Append(joinStr).Append(" )");
            query.Append(",Retakaful_contribution = (select sum(").Append(DBSyntax.NVL).Append("(QUOTA_SHARE_CONTRIBUTION,0)) from glas_doc_insured_benefit_t ib where ").Append(joinStr).Append(" ),LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("', LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append("");
            query.Append(cond).Append(itemcond);
            DB.ExecuteDML(query.ToString(), command);

            query = new StringBuilder("update TK_DOC_HEADER_T  ii set  ");
            // The header sums items over the document key alone. Gross and net are summed from
            // benefit rows; the other totals from items. Contributions are rounded to whole units,
            // while the SA totals are not rounded.
            query.Append("GDH_GROSS_PREMIUM  = (select ROUND(sum(").Append(DBSyntax.NVL).Append("(GROSS_CONTRIBUTION,0)),0) from GLAS_DOC_INSURED_ITEMS_T ib where ").Append(approvedJoin).Append(" )");
            query.Append(",GDH_SUM_INSURED = (select sum(").Append(DBSyntax.NVL).Append("(SUM_INSURED,0)) from GLAS_DOC_INSURED_ITEMS_T ib where ").Append(approvedJoin).Append(") ");
            query.Append(",RETAKAFUL_SA = (select sum(").Append(DBSyntax.NVL).Append("(RETAKAFUL_SA,0)) from GLAS_DOC_INSURED_ITEMS_T ib where ").Append(approvedJoin).Append(") ");
            query.Append(",BASIC_CONTRIBUTION =(select ROUND(sum(").Append(DBSyntax.NVL).Append("(BASIC_CONTRIBUTION,0)),0) from GLAS_DOC_INSURED_ITEMS_T ib where ").Append(approvedJoin).Append(" )");
            query.Append(",GROSS_CONTRIBUTION = (select ROUND(sum(").Append(DBSyntax.NVL).Append("(GROSS_CONTRIBUTION,0)),0) from glas_doc_insured_benefit_t ib where ").Append(approvedJoin).Append(" )");
            query.Append(",NET_CONTRIBUTION = (select ROUND(sum(").Append(DBSyntax.NVL).Append("(NET_CONTRIBUTION,0)),0) from glas_doc_insured_benefit_t ib where ").Append(approvedJoin).Append(" )");
            query.Append(",WAKALA_FEE = (select ROUND(sum(").Append(DBSyntax.NVL).Append("(GROSS_CONTRIBUTION,0))- sum(").Append(DBSyntax.NVL).Append("(NET_CONTRIBUTION,0)),0) from GLAS_DOC_INSURED_ITEMS_T ib where ").Append(approvedJoin).Append(" )");
            query.Append(",Retakaful_contribution = (select ROUND(sum(").Append(DBSyntax.NVL).Append("(Retakaful_contribution,0)),0) from GLAS_DOC_INSURED_ITEMS_T ib where ").Append(approvedJoin).Append(" )");
            query.Append(cond);
            DB.ExecuteDML(query.ToString(), command);
        }

        /// <summary>
        /// Prices one UW benefit row so that it holds only the extra retention and quota share
        /// caused by adding SA_UW to the benefit's existing accepted amounts. The contributions are
        /// split in proportion to SA_UW. oldItemCond picks the accepted rows and itemCond the UW
        /// row; both must be full WHERE clauses.
        /// </summary>
        public void UpdateBenefitContributionUW(BenefitDataModel DocBenefit, InsuredPersonDataModel benefit, double SA_UW, double NetRate, double NetContribution, double ExtraLoadingNetRate, double ExtraLoadingNetContribution, double GrossRate, double GrossContribution, double ExtraLoadingGrossRate, double ExtraLoadingGrossContribution, string itemCond, string oldItemCond, OracleCommand command)
        {
            double QuotaSharePer = DocBenefit.QUOTA_SHARE;
            double QuotaShareAmtLimit = DocBenefit.QUOTA_SHARE_LIMIT;
            double RetentionAmt = DocBenefit.COMPANY_RETENTION;
            double TotalNetContribution = NetContribution + ExtraLoadingNetContribution;
            double TotalGrossContribution = GrossContribution + ExtraLoadingGrossContribution;
            double TotalBenefitSA = 0.0, totRetentionSaAmt = 0.0, totQuotaShareSA = 0.0;
            double RetentionSA = 0.0, QuotaShareSA = 0.0;
            string sql = "select sum(SUM_ASSURED), sum(RETENTION_SA) , sum(QUOTA_SHARE_SA) from glas_doc_insured_benefit_t ib  ";
            sql = sql + oldItemCond + " and BENEFIT_CODE='" + benefit.BENEFIT_CODE.ToString() + "' ";
            // An aggregate with no matching rows still returns one row of nulls, which read as
            // empty strings and so become 0.
            DataTable baseBenefit = DB.ExecuteQuery(sql, command);
            if (baseBenefit.Rows.Count > 0)
            {
                TotalBenefitSA = string.IsNullOrEmpty(baseBenefit.Rows[0][0].ToString()) ? 0 : Convert.ToDouble(baseBenefit.Rows[0][0].ToString());
                totRetentionSaAmt = string.IsNullOrEmpty(baseBenefit.Rows[0][1].ToString()) ? 0 : Convert.ToDouble(baseBenefit.Rows[0][1].ToString());
                totQuotaShareSA = string.IsNullOrEmpty(baseBenefit.Rows[0][2].ToString()) ? 0 : Convert.ToDouble(baseBenefit.Rows[0][2].ToString());
            }
            // Example with no quota limit, a retention of 200000 and a quota share of 60%:
            // existing 200000 plus UW 100000 gives 300000. Retention is 40% of that, 120000, and
            // the quota share SA is 180000.
            double SA = TotalBenefitSA + SA_UW;
            double QuotaShareAmt = RoundingExtensions.Round(QuotaSharePer * SA / 100, 4);
            QuotaShareAmt = QuotaShareAmtLimit > 0 ? QuotaShareAmtLimit : QuotaShareAmt;
            double retentionSaAmt = RoundingExtensions.Round(((100 - QuotaSharePer) * SA / 100), 4);
            // This computes the same rounded retention again and caps it at company retention, so
            // the assignment above is overwritten.
            retentionSaAmt = RoundingExtensions.Round(((100 - QuotaSharePer) * SA / 100), 4) > RetentionAmt ? RetentionAmt : RoundingExtensions.Round(((100 - QuotaSharePer) * SA / 100), 4);
            double QuotaShareAmt_SA = SA - retentionSaAmt;
            QuotaShareAmt_SA = QuotaShareAmt_SA > QuotaShareAmt ? QuotaShareAmt : QuotaShareAmt_SA;

            // Only the increase over the accepted row is kept. With existing retention 80000 and
            // quota 120000, that leaves 40000 and 60000.
            retentionSaAmt = retentionSaAmt - totRetentionSaAmt;
            QuotaShareAmt_SA = QuotaShareAmt_SA - totQuotaShareSA;
            // Continuing the example, a total net of 400 gives 400 × 40000 / 100000 = 160
            // retention and 240 quota share. A zero SA_UW leaves both at 0.
            if (SA_UW != 0)
                RetentionSA = RoundingExtensions.Round(TotalNetContribution * retentionSaAmt / SA_UW, 4);
            if (SA_UW != 0)
                QuotaShareSA = RoundingExtensions.Round(TotalNetContribution * QuotaShareAmt_SA / SA_UW, 4);
            string updateSql = "update GLAS_DOC_INSURED_BENEFIT_UW_T set ";
            updateSql = updateSql + " NET_RATE='" + NetRate.ToString() + "' ";
            updateSql = updateSql + " ,NET_CONTRIBUTION='" + NetContribution.ToString() + "' ";
            updateSql = updateSql + " ,GROSS_RATE='" + GrossRate.ToString() + "' ";
            updateSql = updateSql + " ,GROSS_CONTRIBUTION='" + GrossContribution.ToString() + "' ";
            updateSql = updateSql + " ,RETENTION_SA='" + retentionSaAmt.ToString() + "' ";
            updateSql = updateSql + " ,RETENTION_CONTRIBUTION='" + RetentionSA.ToString() + "' ";
            updateSql = updateSql + " ,QUOTA_SHARE_SA='" + QuotaShareAmt_SA.ToString() + "' ";
            updateSql = updateSql + " ,QUOTA_SHARE_CONTRIBUTION='" + QuotaShareSA.ToString() + "' ";
            updateSql = updateSql + " ,TOTAL_GROSS_CONTRIBUTION='" + TotalGrossContribution.ToString() + "' ";
            updateSql = updateSql + " ,TOTAL_NET_CONTRIBUTION='" + TotalNetContribution.ToString() + "' ";
            updateSql = updateSql + " ,UW_LOADING_RATE='" + benefit.UW_LOADING_RATE.ToString() + "' ";
            updateSql = updateSql + " ,UW_LOADING_GROSS_RATE='" + ExtraLoadingGrossRate.ToString() + "' ";
            updateSql = updateSql + " ,UW_LOADING_NET_RATE='" + ExtraLoadingNetRate.ToString() + "' ";
            // Observation and decision code have their quotes doubled. Numbers are written as
            // quoted current-culture text.
            updateSql = updateSql + " ,OBSERVATION='" + benefit.Observation?.Replace("'", "''") + "' ";
            updateSql = updateSql + " ,SUM_ASSURED=" + SA_UW.ToString() + " ";
            updateSql = updateSql + " ,EFFECTIVE_DATE= " + DBSyntax.GetStringAsDate(benefit.EffectiveDate, "dd/mm/yyyy");
            updateSql = updateSql + " ,UW_LOADING_NET_CONTRIBUTION='" + ExtraLoadingNetContribution.ToString() + "' ";
            updateSql = updateSql + " ,UW_LOADING_CONTRIBUTION='" + ExtraLoadingGrossContribution.ToString() + "' ";
            updateSql = updateSql + " ,DECISION_CODE='" + benefit.DECISION_CODE?.Replace("'", "''") + "' ";
            // WAKALA_FEE takes the item over-age wakala rate value from the insured-person model.
            updateSql = updateSql + " ,WAKALA_FEE='" + benefit.ITEM_OVERAGE_WAKALA_RATE.ToString() + "' ";
            // Only the UW row for this benefit code is updated.
            updateSql = updateSql + itemCond + " and BENEFIT_CODE='" + benefit.BENEFIT_CODE.ToString() + "' ";
            DB.ExecuteDML(updateSql, command);
        }
    }
}
