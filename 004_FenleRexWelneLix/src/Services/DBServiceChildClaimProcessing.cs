/*
 * Validates, numbers and fills in claim intimation records during their save, update and delete
 * hooks, doing all of its database work through the OracleCommand each hook receives. On insert,
 * BeforeSave checks the insured's retirement, joining and effective dates against EVENT_DATE and
 * checks the event date's period with CheckForPeriodOpen. It then assigns CLAIM_NO and
 * CLAIM_REFERENCE_NO, and AfterSave adds one TK_CLAIM_BENEFITS_T row per benefit that matches the
 * loss nature. On update, BeforeUpdate recalculates CLAIM_AMOUNT for benefits whose setup has
 * ttda_flag 'Y', using a monthly maximum and TOTAL_DAYS, and re-derives the reference number.
 * AfterDelete removes the linked registration row and the claim's rows in its child tables.
 */
using System;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models.GLAS;
using System.Data;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using System.Text;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Services.ClaimEntity;
using FenleRex.WelneLix.Models.Claim;


namespace FenleRex.WelneLix.Services
{
    /// <summary>
    /// Hook class for one record type. GetColumnValue, SetColumnValue and DB are not defined in
    /// this class. Each override gets the same OracleCommand the save uses, and the statements
    /// below that pass it along run on that command.
    /// </summary>
    public class DBServiceChildClaimProcessing : DBService
    {
        /// <summary>
        /// Shared by BeforeUpdate and GetMonthlyMaxAmount for policy info and the insured's highest
        /// endorsement number. It is created once per hook instance.
        /// </summary>
        private ClaimRegistrationService claimRegistrationService = new ClaimRegistrationService();
        /// <summary>
        /// Used by BeforeUpdate for the issue count update, the claim amount rounding setting and
        /// the claim break-up lookup.
        /// </summary>
        private ClaimUtilityService utilService = new ClaimUtilityService();
        
        /// <summary>
        /// Runs before an existing intimation is updated. It bumps the issue count, recalculates
        /// the amount for each eligible TTDA benefit, then re-derives CLAIM_REFERENCE_NO on the
        /// record. A failure in any step throws before the update goes ahead.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            // Convert.ToInt32 returns 0 for a null column value but throws on empty or non-numeric
            // text, so ORG_ID and BRANCH_ID must be present as numbers.
            ClaimIntimationDataModel compModel = new ClaimIntimationDataModel();
            compModel.PolicyNo = GetColumnValue(record, "POLICY_NO");
            compModel.SubProductCode = GetColumnValue(record, "SUB_PRODUCT_CODE");
            compModel.InsuredId = GetColumnValue(record, "INSURED_ID");
            compModel.OrgId = Convert.ToInt32(GetColumnValue(record, "ORG_ID"));
            compModel.BranchId = Convert.ToInt32(GetColumnValue(record, "BRANCH_ID"));
            compModel.EventDate = GetColumnValue(record, "EVENT_DATE");
            compModel.AppId = GetColumnValue(record, "APPLICATION_ID").ToInt32();
            compModel.ClaimNo = GetColumnValue(record, "CLAIM_NO");
            compModel.LOSS_TYPE = GetColumnValue(record, "LOSS_TYPE").ToInt32();
            compModel.CLAIM_YEAR = GetColumnValue(record, "CLAIM_YEAR");

            // Carries only the key fields UpdateIssueCount needs to find the claim row.
            ClaimRegistrationDataModel regModel = new ClaimRegistrationDataModel
            {
                OrgId = compModel.OrgId,
                BranchId = compModel.BranchId,
                AppId = compModel.AppId,
                SubProductCode = compModel.SubProductCode,
                ClaimNo = compModel.ClaimNo,
                CLAIM_YEAR = compModel.CLAIM_YEAR

            };
            // This runs before the benefit loop, so the issue count is updated even when no
            // benefit qualifies.
            this.utilService.UpdateIssueCount("TK_CLAIM_INTIMATION_T", regModel, command);

            // Returns one BENEFIT_CODE column per eligible benefit row of this claim. An empty
            // table skips the loop and only the reference number is recomputed.
            DataTable dt = CheckForTTDABenefit(compModel);

            foreach (DataRow row in dt.Rows)
            {
                int benefitCode = Convert.ToInt32(row["BENEFIT_CODE"].ToString());
                // Rows whose benefit code converts to 0 get no amount. A null BENEFIT_CODE also
                // lands here, because DBNull turns into an empty string, which Convert.ToInt32
                // would reject instead.
                if (benefitCode == 0)
                    continue;
                ClaimModel claimModel = new ClaimModel();
                claimModel.OrgId = compModel.OrgId;
                claimModel.BranchId = compModel.BranchId;
                claimModel.AppId = compModel.AppId;
                claimModel.SubProductCode = compModel.SubProductCode;
                claimModel.EventDate = compModel.EventDate;
                claimModel.ClaimNo = compModel.ClaimNo;
                claimModel.PolicyNo = GetColumnValue(record, "POLICY_NO");
                claimModel.REPORTING_DATE = GetColumnValue(record, "REPORTING_DATE");
                claimModel.InsuredId = Convert.ToInt32(GetColumnValue(record, "INSURED_ID"));
                // The returned model replaces claimModel, so EndorsmentNo, CLAIM_YEAR and
                // BENEFIT_CODE are set on that returned instance. DocumentNo and DocumentYear,
                // which GetMonthlyMaxAmount reads, are not assigned in this method.
                claimModel = claimRegistrationService.GetPolicyInfo(claimModel, command);
                claimModel.EndorsmentNo = Convert.ToInt32(record.custom_field1);
                claimModel.CLAIM_YEAR = compModel.CLAIM_YEAR;
                // TOTAL_DAYS is only required when at least one benefit qualifies. With none, a
                // blank value passes silently.
                if (GetColumnValue(record, "TOTAL_DAYS") == "" || GetColumnValue(record, "TOTAL_DAYS") == null)
                    throw new CustomException("Total Days not found");
                int totalDays = Convert.ToInt32(GetColumnValue(record, "TOTAL_DAYS"));
                int monthlyMaxAmount = GetMonthlyMaxAmount(claimModel, benefitCode);
                int roundingValue = utilService.GetClaimAmountRounding(compModel.OrgId, Convert.ToInt32(compModel.SubProductCode), compModel.AppId);
                // The monthly maximum is annualised and spread per day. For example, 3000 a month
                // over 30 days gives 3000 × 12 / 365 × 30 ≈ 2958.90. That value is rounded with
                // roundingValue and then rounded again with 0.
                double claimAmount = RoundingExtensions.Round(Convert.ToDouble(monthlyMaxAmount * 12d / 365d * totalDays), roundingValue);
                claimAmount = RoundingExtensions.Round(claimAmount, 0);
                claimModel.BENEFIT_CODE = benefitCode;
                // Needs BENEFIT_CODE set first. Only the first break-up row is used, and each
                // share is overwritten only when its column is not null.
                DataTable breakUpdt = utilService.GetClaimBreakUp(claimModel);
                if (breakUpdt.Rows.Count > 0)
                {
                    if (breakUpdt.Rows[0]["APPROVED_SA"] != DBNull.Value)
                        claimModel.SumInsuredAmount = Convert.ToDouble(breakUpdt.Rows[0]["APPROVED_SA"].ToString());
                    if (breakUpdt.Rows[0]["RETENTION_SA"] != DBNull.Value)
                        claimModel.RETENTION_SA = Convert.ToDouble(breakUpdt.Rows[0]["RETENTION_SA"].ToString());
                    if (breakUpdt.Rows[0]["QUOTA_SHARE_SA"] != DBNull.Value)
                        claimModel.QUOTA_SHARE_SA = Convert.ToDouble(breakUpdt.Rows[0]["QUOTA_SHARE_SA"].ToString());
                }
                // These lines split the claim in proportion to the insured amounts. For example, a
                // claim of 2959 with RETENTION_SA 40000 and SumInsuredAmount 100000 gives 2959 ×
                // 0.4 = 1183.6, rounded with roundingValue. QUOTA_SHARE_AMOUNT is worked out the
                // same way from QUOTA_SHARE_SA.
                claimModel.RETENTION_CLAIM_AMOUNT = Math.Round(claimAmount * Convert.ToDouble(claimModel.RETENTION_SA) / Convert.ToDouble(claimModel.SumInsuredAmount), roundingValue);
                claimModel.QUOTA_SHARE_AMOUNT = Math.Round(claimAmount * Convert.ToDouble(claimModel.QUOTA_SHARE_SA) / Convert.ToDouble(claimModel.SumInsuredAmount), roundingValue);
                // Writes the three amounts to this claim's benefit row inside the caller's
                // command.
                UpdateClaimAmount(claimModel, benefitCode, claimAmount, command);
            }

            string refKey = string.Empty;

            // The reference-number key depends on the model's IsGroupHealth and
            // IsIndividualTakaful flags, and group health is checked first. BeforeSave always uses
            // RefNoKey instead.
            if (compModel.IsGroupHealth)
                refKey = ClaimRegistrationUtility.GHRefNoKey;
            else if (compModel.IsIndividualTakaful)
                refKey = ClaimRegistrationUtility.ILRefNoKey;
            else
                refKey = ClaimRegistrationUtility.RefNoKey;

            compModel.ClaimRegNo = ClaimRegistrationUtility.GetRefNo(compModel, refKey);
            // This overwrites whatever CLAIM_REFERENCE_NO the record held before the update.
            SetColumnValue(record, "CLAIM_REFERENCE_NO", compModel.ClaimRegNo);
        }
        /// <summary>
        /// Sets CLAIM_AMOUNT, RETENTION_CLAIM_AMOUNT and QUOTA_SHARE_AMOUNT on TK_CLAIM_BENEFITS_T
        /// rows. The rows are matched on org, branch, sub-product, claim number, application,
        /// benefit code and claim year. The amounts go into the SQL as the text from
        /// double.ToString().
        /// </summary>
        public void UpdateClaimAmount(ClaimModel model, int BenefitCode, double ClaimAmount, OracleCommand command)
        {
            string strQueryBenefit = @"update TK_CLAIM_BENEFITS_T set CLAIM_AMOUNT=" + ClaimAmount.ToString() + ",RETENTION_CLAIM_AMOUNT=" + model.RETENTION_CLAIM_AMOUNT.ToString() + " ,QUOTA_SHARE_AMOUNT=" + model.QUOTA_SHARE_AMOUNT.ToString() + @"
                   where org_id=" + model.OrgId + " and branch_id=" + model.BranchId + " and sub_product_code=" + model.SubProductCode + " and claim_no=" + model.ClaimNo + " and application_id=" + model.AppId + " AND BENEFIT_CODE=" + BenefitCode + " AND CLAIM_YEAR=" + model.CLAIM_YEAR + "";

            DB.ExecuteDML(strQueryBenefit, command);

        }
        /// <summary>
        /// Looks up the monthly maximum benefit amount for one insured and benefit on the policy's
        /// latest endorsement. It returns 0 when no row is found or the first column is null.
        /// </summary>
        public int GetMonthlyMaxAmount(ClaimModel model, int BenefitCode)
        {
            // It is called with a null command, and the query below also runs through the
            // DB.ExecuteQuery overload that takes no command.
            int endorsementNo = claimRegistrationService.GetInsuredMaxEndorsementNo(model, null);
            // The source of MONTHLY_MAX_AMOUNT depends on SUM_INSURED_BASIS. Basis '5' reads the
            // category row, '4' and '7' read the salary-band category row, and '1', '2', '3' and
            // '6' read the policy benefit row. Any other basis gives null, and the method then
            // returns 0. The header join also requires EVENT_DATE, read as dd/mm/yyyy, to fall
            // within the document's commencement and expiry dates.
            string claimAmountQuery = @"SELECT case when db.SUM_INSURED_BASIS='5' then CAT.MONTHLY_MAX_AMOUNT 
        when db.SUM_INSURED_BASIS='7' THEN SALARY_CAT.MONTHLY_MAX_AMOUNT when db.SUM_INSURED_BASIS='4' THEN SALARY_CAT.MONTHLY_MAX_AMOUNT 
            when (db.sum_insured_basis='2' or db.sum_insured_basis='1'  or db.sum_insured_basis='6'  or db.sum_insured_basis='3') then db.MONTHLY_MAX_AMOUNT end as monthly_max_amount FROM GLAS_DOC_INSURED_BENEFIT_T A 
                inner join tk_doc_header_t tk ON a.org_id=tk.org_id and a.branch_id=tk.branch_id and a.sub_product_code=tk.sub_product_code and a.application_id=tk.application_id AND tk.takaful_type = a.takaful_type  
                     and a.document_no=tk.document_no and tk.endorsement_no=a.endorsement_no and a.document_year=tk.document_year and a.record_type=tk.record_type  and a.issue_count=tk.issue_count  AND trunc(to_date('" + model.EventDate + @"','dd/mm/yyyy')) between trunc(tk.GDH_COMM_DATE) AND TRUNC(tk.GDH_EXPIRY_DATE)                
        LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T p on (a.ORG_ID=P.ORG_ID AND p.BRANCH_ID = a.BRANCH_ID AND p.product_code = a.product_code
                AND p.sub_product_code = a.sub_product_code AND p.takaful_type = a.takaful_type AND P.document_type = a.document_type AND p.record_type = a.record_type
                AND p.document_no = a.document_no AND p.document_year = a.document_year AND p.issue_count = a.issue_count AND p.endorsement_no = a.endorsement_no
                AND p.application_id = a.application_id AND P.ITEM_NO = a.ITEM_NO)
            left join GLAS_DOC_BENEFIT_T db on db.org_id=p.org_id and db.branch_id=p.branch_id and db.sub_product_code=p.sub_product_code and db.takaful_type=p.takaful_type and db.document_type=p.document_type  
            and db.record_type=p.record_type and db.document_no=p.document_no and db.document_year=p.document_year and db.issue_count=p.issue_count and db.endorsement_no=p.endorsement_no and db.application_id=p.application_id  
            and db.benefit_code=" + BenefitCode + @"
                LEFT OUTER JOIN GLAS_DOC_BENEFIT_CAT_T cat on (a.ORG_ID=cat.ORG_ID AND a.BRANCH_ID = cat.BRANCH_ID AND cat.product_code = a.product_code
                AND cat.sub_product_code = a.sub_product_code AND cat.takaful_type = a.takaful_type AND cat.document_type = a.document_type AND cat.record_type = a.record_type
                 AND cat.document_no = a.document_no AND cat.document_year = a.document_year AND cat.issue_count = a.issue_count AND cat.endorsement_no = a.endorsement_no  
                 AND cat.application_id = a.application_id AND cat.BENEFIT_CODE=a.BENEFIT_CODE AND cat.CATEGORY_CODE = P.CATEGORY_CODE) 
            LEFT OUTER JOIN GLAS_DOC_BENEFIT_CAT_SALARY_T salary_cat on (a.ORG_ID=salary_cat.ORG_ID AND salary_cat.BRANCH_ID = a.BRANCH_ID AND salary_cat.product_code = a.product_code
            AND salary_cat.sub_product_code = a.sub_product_code AND salary_cat.takaful_type = a.takaful_type AND salary_cat.document_type = a.document_type AND salary_cat.record_type = a.record_type
            AND salary_cat.document_no = a.document_no AND salary_cat.document_year = a.document_year AND salary_cat.issue_count = a.issue_count AND salary_cat.endorsement_no = a.endorsement_no
            AND salary_cat.application_id = a.application_id AND salary_cat.BENEFIT_CODE=a.BENEFIT_CODE
            AND  P.SALARY>=SALARY_CAT.MIN_SALARY AND P.SALARY<=SALARY_CAT.MAX_SALARY
            AND P.CATEGORY_CODE=salary_cat.CATEGORY_CODE)
            LEFT OUTER JOIN GLAS_DOC_BENEFIT_CAT_SALARY_T salary_slab on (a.ORG_ID=salary_slab.ORG_ID AND salary_slab.BRANCH_ID = a.BRANCH_ID AND salary_slab.product_code = a.product_code
            AND salary_slab.sub_product_code = a.sub_product_code AND salary_slab.takaful_type = a.takaful_type AND salary_slab.document_type = a.document_type AND salary_slab.record_type = a.record_type
            AND salary_slab.document_no = a.document_no AND salary_slab.document_year = a.document_year AND salary_slab.issue_count = a.issue_count AND salary_slab.endorsement_no = a.endorsement_no
            AND salary_slab.application_id = a.application_id AND salary_slab.BENEFIT_CODE=a.BENEFIT_CODE
            AND  P.SALARY>=salary_slab.MIN_SALARY AND P.SALARY<=salary_slab.MAX_SALARY)
            
            WHERE a.benefit_code='" + BenefitCode + @"' and a.ORG_ID=" + model.OrgId + " AND a.BRANCH_ID =" + model.BranchId + " AND a.ITEM_NO='" + model.InsuredId + @"' AND a.DOCUMENT_TYPE='P' AND a.DOCUMENT_NO='" + model.DocumentNo + @"' AND a.DOCUMENT_YEAR='" + model.DocumentYear + @"' AND a.SUB_PRODUCT_CODE=" + model.SubProductCode + " AND a.ENDORSEMENT_NO = " + endorsementNo.ToString() + " ";

            DataTable claimAmountDt = DB.ExecuteQuery(claimAmountQuery);
            // Only the first row is read. If the joins produce several rows, the rest are ignored.
            if (claimAmountDt.Rows.Count > 0)
            {
                if (claimAmountDt.Rows[0][0] != DBNull.Value)
                {
                    // This goes through ToString and Convert.ToInt32, so a value with a fractional
                    // part throws instead of being truncated.
                    return Convert.ToInt32(claimAmountDt.Rows[0][0].ToString());

                }
            }
            return 0;
        }
        /// <summary>
        /// Lists this claim's benefits whose setup has ttda_flag 'Y' and whose claim_benefit_status
        /// is not C, D or A. Because the flag is tested in WHERE, a benefit with no setup row is
        /// dropped despite the left join.
        /// </summary>
        public DataTable CheckForTTDABenefit(ClaimIntimationDataModel model)
        {
            StringBuilder strQuery = new StringBuilder(@"select a.benefit_code from TK_CLAIM_BENEFITS_T a
            left join glas_benefit_setup_t b on (a.org_id=b.org_id and a.benefit_code=b.benefit_code and a.application_id=b.application_id)
            where a.org_id=" + model.OrgId + " and a.branch_id=" + model.BranchId + " and a.claim_year=" + model.CLAIM_YEAR + " and a.sub_product_code=" + model.SubProductCode + " and a.claim_no=" + model.ClaimNo + " and a.application_id=" + model.AppId + " and b.ttda_flag='Y'  and a.claim_benefit_status not in ('C','D','A')");
            // A null MANUAL_TAG counts as 'N', so only rows tagged 'M' are excluded.
            strQuery.Append(" and ").Append(DBSyntax.NVL).Append("(a.MANUAL_TAG,'N')!='M'");

            DataTable dt = DB.ExecuteQuery(strQuery.ToString());
            return dt;

        }
        /// <summary>
        /// Runs before a new intimation is inserted. Each check throws a CustomException that stops
        /// the save. CLAIM_NO and CLAIM_REFERENCE_NO are only generated and set on the record after
        /// every check passes.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ClaimIntimationDataModel compModel = new ClaimIntimationDataModel();
            compModel.PolicyNo = GetColumnValue(record, "POLICY_NO");
            compModel.SubProductCode = GetColumnValue(record, "SUB_PRODUCT_CODE");
            compModel.InsuredId = GetColumnValue(record, "INSURED_ID");
            compModel.OrgId = Convert.ToInt32(GetColumnValue(record, "ORG_ID"));
            compModel.BranchId = Convert.ToInt32(GetColumnValue(record, "BRANCH_ID"));
            compModel.EventDate = GetColumnValue(record, "EVENT_DATE");
            compModel.AppId = GetColumnValue(record, "APPLICATION_ID").ToInt32();

            // A null data type becomes empty, which makes the date checks read
            // GLAS_DOC_INSURED_ITEMS_T. Only "2" switches them to the CL_DOC table.
            string policyDataType = DocHeaderUtility.GetPolicyDataType(compModel, command) ?? string.Empty;

            bool isAlreadyRetired = IsAlreadyRetired(compModel.InsuredId, compModel.OrgId, compModel.BranchId, compModel.EventDate, policyDataType, command);
            if (isAlreadyRetired)
            {
                throw new CustomException("Claim Registration Cancelled because the Insured Person is already retired.");
            }

            // hasJoinedAfterEvent holds the result of IsJoinedBeforeEvent, so true here means the
            // joining date is missing or earlier than the event.
            bool hasJoinedAfterEvent = IsJoinedBeforeEvent(compModel.InsuredId, compModel.OrgId, compModel.BranchId, compModel.EventDate, policyDataType, command);
            if (!hasJoinedAfterEvent)
            {
                throw new CustomException("Claim Registration Cancelled because the Insured Person has joined after the Event has happened.");
            }

            // hasEffectiveAfterEvent is true when the effective date is on or before the event
            // date.
            bool hasEffectiveAfterEvent = IsEffectiveBeforeEvent(compModel.InsuredId, compModel.OrgId, compModel.BranchId, compModel.EventDate, policyDataType, command);
            if (!hasEffectiveAfterEvent)
            {
                throw new CustomException("Claim Registration Cancelled because the Effective Date of Insured Person is later than the Event Date. Effective Date must be earlier than the Event Date.");
            }

            PeriodSetupDataModel period = DocHeaderUtility.GetPeriodInfo(compModel.OrgId, compModel.BranchId, compModel.AppId, compModel.EventDate, command);
            // This runs after the insured checks but before the claim number is drawn.
            ClaimRegistrationUtility.CheckForPeriodOpen(period);

            // The new claim number is needed on compModel before GetRefNo builds the reference
            // from it.
            compModel.ClaimNo = ClaimRegistrationUtility.GetNewDocNo(compModel, command);
            compModel.ClaimRegNo = ClaimRegistrationUtility.GetRefNo(compModel, ClaimRegistrationUtility.RefNoKey);
            SetColumnValue(record, "CLAIM_NO", compModel.ClaimNo);
            SetColumnValue(record, "CLAIM_REFERENCE_NO", compModel.ClaimRegNo);

        }
        /// <summary>
        /// Runs after the intimation row is saved, and creates its benefit rows. Each benefit gets
        /// the sum insured less what earlier live claims have already used for the same insured and
        /// benefit. When no benefit matches, nothing is inserted.
        /// </summary>
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            string CLAIM_NO = GetColumnValue(record, "CLAIM_NO");
            string SUB_PRODUCT_CODE = GetColumnValue(record, "SUB_PRODUCT_CODE");
            string INSURED_ID = GetColumnValue(record, "INSURED_ID");
            string ORG_ID = GetColumnValue(record, "ORG_ID");
            string BRANCH_ID = GetColumnValue(record, "BRANCH_ID");
            string CLAIM_NATURE = GetColumnValue(record, "CLAIM_NATURE");
            string sysdateSyntax = DBSyntax.GetSysdateSyntax();
            string LOSS_NATURE = GetColumnValue(record, "LOSS_NATURE");
            string insuredId = GetColumnValue(record, "INSURED_ID");
            string appId = GetColumnValue(record, "APPLICATION_ID");
            string policyNo = GetColumnValue(record, "POLICY_NO");
            string query = string.Empty;

            // The result is ordered by benefit code, and only the first column, BENEFIT_CODE, is
            // used below.
            DataRowCollection benefitCode = GetBenefitCode(INSURED_ID, ORG_ID, LOSS_NATURE, appId, command);
            if (benefitCode.Count > 0)
            {
                foreach (DataRow row in benefitCode)
                {
                    // This totals the amounts of earlier claims for the same benefit. The rows
                    // added in this loop carry other benefit codes, so they never count towards
                    // it.
                    int sumbenefitAmount = GetSumBenefitAmount(ORG_ID, BRANCH_ID, appId, SUB_PRODUCT_CODE, insuredId, row.ItemArray[0].ToString(), command);

                    // Requires a TK_DOC_HEADER_T row for the policy number, because GetDocumentNo
                    // throws when none exists.
                    int sumInsuredAmount = GetSumInsuredAmount(policyNo, INSURED_ID, ORG_ID, BRANCH_ID, SUB_PRODUCT_CODE, appId, Convert.ToInt32(row.ItemArray[0].ToString()), command);

                    int claimAmount = sumInsuredAmount - sumbenefitAmount;

                    // The remaining amount is floored at 0. For example, a sum insured of 50000
                    // with 60000 already claimed gives -10000, which becomes 0, while 20000
                    // claimed leaves 30000.
                    if (claimAmount < 0)
                    {
                        claimAmount = 0;
                    }
                    // Only the listed columns are filled, and CREATION_DATE takes the database's
                    // current date from sysdateSyntax.
                    query = "insert into TK_CLAIM_BENEFITS_T(ORG_ID";
                    query += ",BRANCH_ID";
                    query += ",SUB_PRODUCT_CODE";
                    query += ",CLAIM_NO";
                    query += ",BENEFIT_CODE";
                    query += ",SUM_INSURED";
                    query += ",CLAIM_AMOUNT";
                    query += ",CREATION_DATE";
                    query += ",CREATED_BY) ";
                    query += "values(" + ORG_ID;
                    query += ",'" + BRANCH_ID + "'";
                    query += ",'" + SUB_PRODUCT_CODE + "'";
                    query += ",'" + CLAIM_NO + "'";
                    query += "," + Convert.ToInt32(row.ItemArray[0].ToString()).ToString();
                    query += "," + sumInsuredAmount.ToString();
                    query += "," + claimAmount.ToString();
                    query += "," + sysdateSyntax;
                    query += ",'" + UserGlobals.GetUserName() + "')";
                    DB.ExecuteDML(query, command);
                }
            }
        }
        /// <summary>
        /// Runs after an intimation is deleted. It removes the registration row linked by reference
        /// number, then every child row for the claim, all on the same command.
        /// </summary>
        public override void AfterDelete(SaveDataModel record, OracleCommand command)
        {
            string CLAIM_NO = GetColumnValue(record, "CLAIM_NO");
            string SUB_PRODUCT_CODE = GetColumnValue(record, "SUB_PRODUCT_CODE");
            string ORG_ID = GetColumnValue(record, "ORG_ID");
            string BRANCH_ID = GetColumnValue(record, "BRANCH_ID");
            string CLAIM_REFERENCE_NO = GetColumnValue(record, "CLAIM_REFERENCE_NO");
            // Registration rows are matched by CLAIM_INTIMATION_NM against this intimation's
            // reference number, not by claim number.
            string query = "DELETE FROM CLAIM_REGISTRATION_T WHERE  CLAIM_INTIMATION_NM='" + CLAIM_REFERENCE_NO + "'";
            DB.ExecuteDML(query, command);

            // Each child table is cleared by org, branch, sub-product and claim number.
            // Application ID and claim year are not part of the match.
            DeleteChildTables("TK_CLAIM_BENEFITS_T", ORG_ID, BRANCH_ID, SUB_PRODUCT_CODE, CLAIM_NO, command);
            DeleteChildTables("TK_CLAIM_ASSESSMENT_T", ORG_ID, BRANCH_ID, SUB_PRODUCT_CODE, CLAIM_NO, command);
            DeleteChildTables("TK_CLAIM_COMMITTE_DECISION_T", ORG_ID, BRANCH_ID, SUB_PRODUCT_CODE, CLAIM_NO, command);
            DeleteChildTables("TK_CLAIM_SETTLEMENT_T", ORG_ID, BRANCH_ID, SUB_PRODUCT_CODE, CLAIM_NO, command);
            DeleteChildTables("TK_CLAIM_SETT_BNF_DIST_T", ORG_ID, BRANCH_ID, SUB_PRODUCT_CODE, CLAIM_NO, command);
            DeleteChildTables("TK_CLAIM_RESERVE_T", ORG_ID, BRANCH_ID, SUB_PRODUCT_CODE, CLAIM_NO, command);
            DeleteChildTables("TK_CLAIM_RESERVE_BEN_DIST_T", ORG_ID, BRANCH_ID, SUB_PRODUCT_CODE, CLAIM_NO, command);
            DeleteChildTables("TK_CLAIM_INVESTIGATOR_T", ORG_ID, BRANCH_ID, SUB_PRODUCT_CODE, CLAIM_NO, command);
            DeleteChildTables("TK_CLAIM_INVESTIGATOR_SETT_T", ORG_ID, BRANCH_ID, SUB_PRODUCT_CODE, CLAIM_NO, command);
        }
        /// <summary>
        /// Returns the distinct setup rows for benefits attached to this insured item, org and
        /// application, filtered by loss nature.
        /// </summary>
        public DataRowCollection GetBenefitCode(string insuredId, string orgId, string lossNature, string appId, OracleCommand command)
        {
            string query = "select DISTINCT b.BENEFIT_CODE, b.BENEFIT_DESC, b.AGE_FROM, b.AGE_TO, b.NATURE_CODE  ";
            query += " from GLAS_DOC_INSURED_BENEFIT_T a, GLAS_BENEFIT_SETUP_T b ";
            query += " where a.ORG_ID = b.ORG_ID ";
            query += " and a.BENEFIT_CODE = b.BENEFIT_CODE";
            query += " and a.APPLICATION_ID = b.APPLICATION_ID";
            query += " and a.ITEM_NO='" + insuredId + "' ";
            query += " and a.ORG_ID='" + orgId + "' ";
            query += " and a.APPLICATION_ID='" + appId + "' ";

            // Loss nature "A" keeps accident and both-nature benefits, and "N" keeps life and
            // both-nature benefits. Any other value, including empty, applies no nature filter.
            if (lossNature == "A")
            {
                query += " and (b.NATURE_CODE='" + ProjectGlobalValues.BENEFIT_NATURE_ACCIDENT + "' OR b.NATURE_CODE='" + ProjectGlobalValues.BENEFIT_NATURE_BOTH + "') ";
            }
            else if (lossNature == "N")
            {
                query += " and (b.NATURE_CODE='" + ProjectGlobalValues.BENEFIT_NATURE_LIFE + "'  OR b.NATURE_CODE='" + ProjectGlobalValues.BENEFIT_NATURE_BOTH + "') ";
            }
            query += " order by b.BENEFIT_CODE";

            DataRowCollection dr = DB.ExecuteQuery(query, command).Rows;



            return dr;
        }
        /// <summary>
        /// Totals CLAIM_AMOUNT on benefit rows of this insured's live claims for one benefit code.
        /// It returns 0 when the total is null, which is the case when no rows match.
        /// </summary>
        public int GetSumBenefitAmount(string ORG_ID, string BRANCH_ID, string APPLICATION_ID, string SUB_PRODUCT_CODE, string INSURED_ID, string BENEFIT_CODE, OracleCommand command)
        {
            string query = "select SUM(CLAIM_AMOUNT)";

            query += " from TK_CLAIM_BENEFITS_T cb";
            query += " INNER JOIN TK_CLAIM_INTIMATION_T ct ON ct.ORG_ID = cb.ORG_ID AND ct.BRANCH_ID = cb.BRANCH_ID and ct.SUB_PRODUCT_CODE = cb.SUB_PRODUCT_CODE AND ct.CLAIM_NO = cb.CLAIM_NO";

            query += " WHERE ct.INSURED_ID = " + INSURED_ID + " AND ct.ORG_ID = " + ORG_ID + " AND ct.BRANCH_ID =" + BRANCH_ID + " AND ct.SUB_PRODUCT_CODE = " + SUB_PRODUCT_CODE + " ";

            // AND binds tighter than OR, so a claim counts when its status is neither D nor C, or
            // when the status is null.
            query += "and ct.APPLICATION_ID = " + APPLICATION_ID + " and(ct.CLAIM_STATUS <> 'D' AND ct.CLAIM_STATUS <> 'C' OR(ct.CLAIM_STATUS is null)) AND cb.BENEFIT_CODE = '" + BENEFIT_CODE + "'";

            if (DB.ExecuteQuery(query).Rows.Count > 0)
            {
                // The same query runs a second time to read the value. A SUM always returns one
                // row, so the check above always passes.
                string result = DB.ExecuteQuery(query).Rows[0][0].ToString();
                if (!string.IsNullOrEmpty(result))
                    return Convert.ToInt32(result);
                else
                    return 0;
            }
            else
                return 0;
        }

        /// <summary>
        /// Returns SUM_ASSURED for the insured's benefit on the policy's document, or 0 when no row
        /// exists or the value is null. Only the first matching row is read, with no endorsement
        /// filter.
        /// </summary>
        public int GetSumInsuredAmount(string policyNo, string insuredId, string orgId, string branchId, string subProductCode, string appId, int benefitCode, OracleCommand command)
        {
            // Translates the policy reference number into the internal DOCUMENT_NO used by the
            // benefit table.
            string documentNo = GetDocumentNo(policyNo, orgId, branchId, command);
            string query = "select SUM_ASSURED FROM GLAS_DOC_INSURED_BENEFIT_T WHERE ORG_ID='" + orgId + "' and BRANCH_ID='" + branchId + "' AND SUB_PRODUCT_CODE='" + subProductCode + "' AND APPLICATION_ID='" + appId + "' and DOCUMENT_NO='" + documentNo + "' and ITEM_NO='" + insuredId + "' and BENEFIT_CODE='" + benefitCode.ToString() + "' ";
            DataTable dt = DB.ExecuteQuery(query, command);
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0] != DBNull.Value)
                    return Convert.ToInt32(dt.Rows[0][0].ToString());
            }
            return 0;
        }
        public string GetDocumentNo(string policyNo, string orgId, string branchId, OracleCommand command)
        {
            string query = "select DOCUMENT_NO FROM TK_DOC_HEADER_T WHERE GDH_DOC_REFERENCE_NO='" + policyNo + "' and ORG_ID='" + orgId + "' and BRANCH_ID='" + branchId + "' ";
            // Reads the first matching header row. No match makes Rows[0] throw, and a null
            // DOCUMENT_NO yields an empty string.
            string result = DB.ExecuteQuery(query, command).Rows[0][0].ToString();
            return result;
        }
        /// <summary>
        /// The table name goes straight into the SQL. ORG_ID is compared as a bare number, while
        /// the other keys are quoted as text.
        /// </summary>
        public void DeleteChildTables(string TABLE_NAME, string ORG_ID, string BRANCH_ID, string SUB_PRODUCT_CODE, string CLAIM_NO, OracleCommand command)
        {
            string query = "DELETE FROM " + TABLE_NAME + " WHERE ORG_ID=" + ORG_ID + " AND BRANCH_ID='" + BRANCH_ID + "' AND SUB_PRODUCT_CODE='" + SUB_PRODUCT_CODE + "' AND CLAIM_NO='" + CLAIM_NO + "'";
            DB.ExecuteDML(query, command);
        }

        /// <summary>
        /// Returns true only when the insured's retirement date is strictly earlier than the event
        /// date. A missing date, or retirement on the event day itself, counts as not retired.
        /// </summary>
        public bool IsAlreadyRetired(string insuredId, int orgId, int branchId, string eventDate, string policyDataType, OracleCommand command)
        {
            string insuredTable = policyDataType == "2" ? "CL_DOC_CLAIM_INSURED_ITEMS_T" : "GLAS_DOC_INSURED_ITEMS_T";

            // check retirement date
            string retirementDate = "select RETIREMENT_DATE from " + insuredTable + " where ORG_ID='" + orgId + "' and BRANCH_ID='" + branchId + "' and ITEM_NO='" + insuredId + "' ";
            // The first row matching org, branch and item is used. No matching row makes Rows[0]
            // throw, and a null date becomes an empty string.
            string retDt = DB.ExecuteQuery(retirementDate, command).Rows[0][0].ToString();
            if (string.IsNullOrEmpty(retDt))
            {
                return false;
            }
            else
            {
                DateTime retDate = Convert.ToDateTime(retDt);
                // EVENT_DATE must parse as dd/MM/yyyy. Otherwise .Value on the empty result
                // throws.
                DateTime eventdate = eventDate.ToDateTime("dd/MM/yyyy").Value;
                // For example, retirement on 31/12/2020 with an event on 01/01/2021 compares below
                // zero, so the method returns true.
                int result = DateTime.Compare(retDate, eventdate);
                if (result < 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns true when the joining date is missing or strictly earlier than the event date.
        /// Joining on the event day itself returns false, which rejects the registration in
        /// BeforeSave.
        /// </summary>
        public bool IsJoinedBeforeEvent(string insuredId, int orgId, int branchId, string eventDate, string policyDataType, OracleCommand command)
        {
            string insuredTable = policyDataType == "2" ? "CL_DOC_CLAIM_INSURED_ITEMS_T" : "GLAS_DOC_INSURED_ITEMS_T";

            // check joining date
            string joinDate = "select JOINING_DATE from " + insuredTable + " where ORG_ID='" + orgId + "' and BRANCH_ID='" + branchId + "' and ITEM_NO='" + insuredId + "' ";
            string joinDt = DB.ExecuteQuery(joinDate, command).Rows[0][0].ToString();
            if (string.IsNullOrEmpty(joinDt))
            {
                return true;
            }
            else
            {
                // The stored date text is parsed with the current culture's format rules. The
                // event date uses the explicit dd/MM/yyyy pattern.
                DateTime joinDate_dt = Convert.ToDateTime(joinDt);
                DateTime eventdate = eventDate.ToDateTime("dd/MM/yyyy").Value;
                int result = DateTime.Compare(joinDate_dt, eventdate);
                if (result < 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns true when the effective date is on or before the event date. Unlike the two
        /// checks above, there is no empty check, so a null EFFECTIVE_DATE makes Convert.ToDateTime
        /// throw a FormatException.
        /// </summary>
        public bool IsEffectiveBeforeEvent(string insuredId, int orgId, int branchId, string eventDate, string policyDataType, OracleCommand command)
        {
            string insuredTable = policyDataType == "2" ? "CL_DOC_CLAIM_INSURED_ITEMS_T" : "GLAS_DOC_INSURED_ITEMS_T";

            // check effective date
            string effectiveDateQry = "select EFFECTIVE_DATE from " + insuredTable + " where ORG_ID='" + orgId + "' and BRANCH_ID='" + branchId + "' and ITEM_NO='" + insuredId + "' ";
            DateTime effectiveDate = Convert.ToDateTime(DB.ExecuteQuery(effectiveDateQry, command).Rows[0][0].ToString());
            DateTime eventdate = eventDate.ToDateTime("dd/MM/yyyy").Value;
            int result = DateTime.Compare(effectiveDate, eventdate);
            // Equal dates pass here. For example, an effective date and an event both on
            // 01/03/2021 compare to 0, so the method returns true.
            if (result < 0 || result == 0)
            {
                return true;
            }
            return false;
        }
    }
}
