/*
 * Applies benefit-level claim rules: counting other pending benefits, refusing a second
 * death-benefit claim for the same insured, reopening benefits, and checking assessment totals
 * against the sum insured. It also writes approved amounts back to TK_CLAIM_BENEFITS_T. Methods
 * that take an OracleCommand run inside the caller's transaction. ReopenClaim and
 * SaveCheckListValidation open their own transaction through TransactionHandler and pass its
 * command to the command-taking helpers. Checks report failure by throwing CustomException, which
 * ends the surrounding transaction body at that point. The remaining methods read checklist,
 * assessment history, medical requirement and condition rows.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.Claim;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.ClaimEntity
{
    public partial class ClaimProcessingService
    {
        /// <summary>
        /// Counts the claim's other benefits, meaning every code except model.BENEFIT_CODE, whose
        /// status is not C, D or A. COUNT without GROUP BY always returns one row, so a claim with
        /// no such benefits yields 0 from the first branch. Rows with a null status are never
        /// counted.
        /// </summary>
        public int GetPendingBenefits(ClaimModel model, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            StringBuilder sb = new StringBuilder("select  ");
            sb.Append(" count(CLAIM_BENEFIT_STATUS)  ");
            sb.Append(" from tk_claim_benefits_t  ");
            sb.Append(" where ORG_ID=" + model.OrgId + "  ");
            sb.Append(" AND BRANCH_ID=" + model.BranchId + "  ");
            sb.Append(" AND SUB_PRODUCT_CODE=" + model.SubProductCode + " ");
            sb.Append(" AND CLAIM_NO = '" + model.ClaimNo + "'  ");
            sb.Append(" AND APPLICATION_ID = " + model.AppId + "  ");
            sb.Append(" AND BENEFIT_CODE!= '" + model.BENEFIT_CODE + "'  ");
            sb.Append(" AND CLAIM_BENEFIT_STATUS NOT IN('C','D','A')  ");
            sb.Append(" AND CLAIM_YEAR='" + model.CLAIM_YEAR + "'");

            DataTable result = DB.ExecuteQuery(sb.ToString(), command);
            if (result.Rows.Count > 0)
                return result.Rows[0][0].ToString().ToInt32();
            else
                return 0;

        }

        /// <summary>
        /// Throws when another claim on the same insured and policy still has a benefit whose
        /// status is not C or D, and that claim's loss type maps to a benefit type flagged
        /// death_benefit = 'Y'. Here TT is the claim being checked and T is every other claim (a
        /// different CLAIM_NO) of that insured.
        /// </summary>
        public void CheckDeathBenefit(ClaimModel model)
        {
            StringBuilder sb = new StringBuilder("select B.BENEFIT_TYPE_CODE ,C.* from TK_CLAIM_INTIMATION_T TT ");
            sb.Append(" INNER JOIN TK_CLAIM_INTIMATION_T T ON (T.ORG_ID=TT.ORG_ID AND T.BRANCH_ID=TT.BRANCH_ID AND T.APPLICATION_ID=TT.APPLICATION_ID AND T.SUB_PRODUCT_CODE=TT.SUB_PRODUCT_CODE AND T.INSURED_ID=TT.INSURED_ID AND T.POLICY_NO=TT.POLICY_NO AND T.CLAIM_NO!=TT.CLAIM_NO )");
            sb.Append(" INNER JOIN TK_CLAIM_BENEFITS_T C ON C.ORG_ID = T.ORG_ID AND T.BRANCH_ID = C.BRANCH_ID AND T.SUB_PRODUCT_CODE = C.SUB_PRODUCT_CODE and t.claim_year=c.claim_year AND T.CLAIM_NO = C.CLAIM_NO AND T.APPLICATION_ID = C.APPLICATION_ID and C.CLAIM_BENEFIT_STATUS not in ('C','D')");
            sb.Append(" INNER JOIN GP_LOSS_TYPE_SETUP_T LOSS ON (T.ORG_ID=LOSS.ORG_ID AND T.LOSS_TYPE=LOSS.LOSS_TYPE_CODE AND T.APPLICATION_ID=LOSS.APPLICATION_ID)");
            sb.Append(" INNER JOIN LOSS_TYPE_BENEFIT_TYPE_MAP_T Lb on (loss.ORG_ID=LB.ORG_ID AND LOSS.LOSS_TYPE_CODE=LB.LOSS_TYPE_CODE AND LOSS.APPLICATION_ID=LB.APPLICATION_ID)");
            sb.Append(" iNNER JOIN BENEFIT_TYPE_T B ON B.ORG_ID = LB.ORG_ID AND B.BENEFIT_TYPE_CODE = LB.BENEFIT_NAME AND B.death_benefit = 'Y' AND B.APPLICATION_ID=T.APPLICATION_ID");
            sb.Append(" where  ");
            sb.Append(" TT.org_id = " + model.OrgId + "  ");
            sb.Append(" and TT.branch_id = " + model.BranchId + "  ");
            sb.Append(" and TT.sub_product_code =" + model.SubProductCode + "  ");
            sb.Append(" and TT.claim_no='" + SqlText.Literal(model.ClaimNo) + "'  ");
            sb.Append(" and TT.claim_year='" + SqlText.Literal(model.CLAIM_YEAR) + "' ");

            // Runs without a command, so it does not use the transaction's command even when
            // ReopenClaim calls it. Any single returned row is enough to reject.
            DataTable result = DB.ExecuteQuery(sb.ToString());
            if (result.Rows.Count > 0)
            {
                throw new CustomException("There is already a claim which covered death benefit for this Insured Person.");
            }

        }

        /// <summary>
        /// Reopens every benefit code in model.Benefits and then the intimation header, all inside
        /// one transaction. A CustomException from a check ends the loop, so later benefits and the
        /// header update are not reached.
        /// </summary>
        public void ReopenClaim(ClaimModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                StringBuilder sb = new StringBuilder();
                string reopenedBenefit = "";
                string isAdditionalPayemnt = "N";
                DataTable dtDataTable = new DataTable();
                foreach (int BENEFIT_CODE in model.Benefits)
                {
                    // Reset for each benefit, so a Y from an approved benefit does not carry over
                    // to the next one.
                    isAdditionalPayemnt = "N";
                    // The model is overwritten on each pass so that ValidateAssessmentAmountWithSA
                    // and CallClaimMatrix, which read BENEFIT_CODE from it, act on the current
                    // benefit. After the loop it holds the last code.
                    model.BENEFIT_CODE = BENEFIT_CODE;

                    sb = new StringBuilder(" select  ");
                    sb.Append(" A.CLAIM_BENEFIT_STATUS,A.SUM_INSURED,B.BENEFIT_DESC  ");
                    sb.Append(" from TK_CLAIM_BENEFITS_T A ");
                    sb.Append(" left join GLAS_BENEFIT_SETUP_T B ON (A.ORG_ID=B.ORG_ID AND A.APPLICATION_ID=B.APPLICATION_ID AND A.BENEFIT_CODE=B.BENEFIT_CODE)");
                    sb.Append(" WHERE  ");
                    sb.Append(" A.CLAIM_YEAR='" + SqlText.Literal(model.CLAIM_YEAR) + "'  ");
                    sb.Append(" AND A.ORG_ID=" + model.OrgId + "  ");
                    sb.Append(" AND A.BRANCH_ID='" + model.BranchId + "'  ");
                    sb.Append(" AND A.SUB_PRODUCT_CODE='" + model.SubProductCode + "'  ");
                    sb.Append(" AND A.CLAIM_NO='" + SqlText.Literal(model.ClaimNo) + "'  ");
                    sb.Append(" and A.BENEFIT_CODE='" + BENEFIT_CODE + "'  ");
                    sb.Append(" and A.APPLICATION_ID= " + model.AppId);
                    dtDataTable = DB.ExecuteQuery(sb.ToString(), command);
                    // When no benefit row is found, the flag stays N and the status update below
                    // still runs, matching no rows.
                    if (dtDataTable.Rows.Count > 0)
                    {
                        DataRow dr = dtDataTable.Rows[0];
                        string BenefitName = dr["BENEFIT_DESC"].ToString();

                        string status = dr["CLAIM_BENEFIT_STATUS"].ToString();
                        if (!string.IsNullOrEmpty(status))
                        {
                            // Status A means reopening counts as an additional payment (Y), unless
                            // the benefit's approved assessments already equal its sum insured,
                            // which throws. Status C or D runs the death-benefit check with the
                            // flag at N. Any other status, or an empty one, goes straight to the
                            // update with N.
                            bool IsApproved = status == "A";
                            bool IsDeathBenefit = status == "C" || status == "D";

                            if (IsApproved)
                            {
                                // A null SUM_INSURED skips the paid-in-full check, but the benefit
                                // is still flagged as an additional payment.
                                if (dr["SUM_INSURED"] != DBNull.Value)
                                {
                                    double SA = Convert.ToDouble(dr["SUM_INSURED"].ToString());
                                    ValidateAssessmentAmountWithSA(model, SA, BenefitName, command);
                                }
                                isAdditionalPayemnt = "Y";
                            }
                            else if (IsDeathBenefit)
                            {
                                isAdditionalPayemnt = "N";
                                //function to check death
                                CheckDeathBenefit(model);
                            }
                        }

                    }

                    //update claim to reopen
                    sb = new StringBuilder("update TK_CLAIM_BENEFITS_T  ");
                    // Every listed benefit gets RO, whatever its previous status was.
                    sb.Append(" set CLAIM_BENEFIT_STATUS='RO' ");
                    sb.Append(" ,ADDITIONAL_PAYMENT='" + isAdditionalPayemnt + "'  ");
                    sb.Append(" WHERE CLAIM_YEAR='" + SqlText.Literal(model.CLAIM_YEAR) + "'  ");
                    sb.Append(" AND ORG_ID=" + model.OrgId + "  ");
                    sb.Append(" AND BRANCH_ID='" + model.BranchId + "'  ");
                    sb.Append(" AND SUB_PRODUCT_CODE='" + model.SubProductCode + "'  ");
                    sb.Append(" AND CLAIM_NO='" + SqlText.Literal(model.ClaimNo) + "'  ");
                    sb.Append(" and BENEFIT_CODE='" + model.BENEFIT_CODE + "'  ");
                    sb.Append(" and APPLICATION_ID= " + model.AppId);

                    DB.ExecuteDML(sb.ToString(), command);

                    // The claim matrix runs only for claims that are not group health and whose
                    // benefit is not an additional payment. It uses the intimation event and the
                    // same command.
                    if (!model.IsGroupHealth && isAdditionalPayemnt == "N")
                        claimUtilityService.CallClaimMatrix(model, ProjectGlobalValues.CLAIM_EVENT_INTIMATION, command);
                    // Builds a comma-separated list, so codes 101 and then 205 give "101,205".
                    if (!string.IsNullOrEmpty(reopenedBenefit))
                        reopenedBenefit += ",";
                    reopenedBenefit += BENEFIT_CODE;
                }

                //update Intimation status
                sb = new StringBuilder("update TK_CLAIM_INTIMATION_T  ");
                sb.Append(" set CLAIM_STATUS='I' ");
                sb.Append(" ,RE_OPEN_DATE=" + DBSyntax.GetSysdateSyntax() + " ");
                sb.Append(" ,REOPEN_REASON=:REOPEN_REASON ");
                sb.Append(" ,REOPENED_BENEFIT='" + reopenedBenefit + "'  ");
                sb.Append(" WHERE ORG_ID=" + model.OrgId + "  ");
                sb.Append(" AND BRANCH_ID='" + model.BranchId + "'  ");

                sb.Append(" AND SUB_PRODUCT_CODE='" + model.SubProductCode + "'  ");
                sb.Append(" AND CLAIM_NO='" + SqlText.Literal(model.ClaimNo) + "'  ");
                sb.Append(" AND CLAIM_YEAR='" + SqlText.Literal(model.CLAIM_YEAR) + "'  ");
                sb.Append(" and APPLICATION_ID= " + model.AppId);

                var reopenParams = new Oracle.ManagedDataAccess.Client.OracleParameter[]
                                  {
                    new Oracle.ManagedDataAccess.Client.OracleParameter("REOPEN_REASON", (object)model.REOPEN_REASON ?? DBNull.Value)
                                };
                DB.ExecuteDML(sb.ToString(), reopenParams, command);
            };
            transactionHandler.ExecuteTransaction(body);


        }

        /// <summary>
        /// Throws when the benefit's approved (A) assessments already add up to exactly the sum
        /// insured. Example: SA 50000 with approved assessments of 20000 and 30000 sums to 50000
        /// and is rejected, while a total of 45000 passes. NVL turns "no approved assessments" into
        /// 0.
        /// </summary>
        public void ValidateAssessmentAmountWithSA(ClaimModel model, double SA, string BenefitDesc, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            StringBuilder sb = new StringBuilder(" select  ");
            sb.Append(" " + DBSyntax.NVL + " (SUM(ASSESSMENT_AMOUNT),0) AS APPROVED_ASSESSMENT_AMOUNT  ");
            sb.Append(" from TK_CLAIM_ASSESSMENT_T  ");
            sb.Append(" WHERE CLAIM_YEAR='" + SqlText.Literal(model.CLAIM_YEAR) + "'  ");
            sb.Append(" AND ORG_ID=" + model.OrgId + "  ");
            sb.Append(" AND BRANCH_ID='" + model.BranchId + "'  ");
            sb.Append(" AND SUB_PRODUCT_CODE='" + model.SubProductCode + "'  ");
            sb.Append(" AND CLAIM_NO='" + SqlText.Literal(model.ClaimNo) + "'  ");
            sb.Append(" and BENEFIT_CODE='" + model.BENEFIT_CODE + "'  ");
            sb.Append(" and APPLICATION_ID= " + model.AppId + "  ");
            sb.Append(" AND ASSESSMENT_STATUS='A'");
            DataTable result = DB.ExecuteQuery(sb.ToString(), command);
            if (result.Rows.Count > 0)
            {
                DataRow dr = result.Rows[0];
                // Only an exact match rejects, so a total above or below SA lets the reopen go on.
                if (Convert.ToDouble(dr["APPROVED_ASSESSMENT_AMOUNT"]) == SA)
                    throw new CustomException("Full Sum Insured payed of against benefit " + BenefitDesc + ". It can't be reopen.");


            }

        }


        /// <summary>
        /// Copies the assessment status onto the benefit rows matched by
        /// GetWhereParamsWithBenefits, on the caller's command.
        /// </summary>
        public void ChangeClaimBenefitStatus(ClaimModel model, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {

            var updatingColumns = new Oracle.ManagedDataAccess.Client.OracleParameter[]
                                  {
                    new Oracle.ManagedDataAccess.Client.OracleParameter("CLAIM_BENEFIT_STATUS", model.ASSESSMENT_STATUS)
                                };
            DB.UpdateRecord("TK_CLAIM_BENEFITS_T", updatingColumns, model.GetWhereParamsWithBenefits, command);
        }

        /// <summary>
        /// Sets the benefit's INTIMATION_AMOUNT to the assessment amount, using the same key
        /// parameters and the caller's command.
        /// </summary>
        public void UpdateClaimBenefitIntimationAmout(ClaimModel model, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            var updatingColumns = new Oracle.ManagedDataAccess.Client.OracleParameter[]
                                  {
                    new Oracle.ManagedDataAccess.Client.OracleParameter("INTIMATION_AMOUNT", model.ASSESSMENT_AMOUNT)
                                };
            DB.UpdateRecord("TK_CLAIM_BENEFITS_T", updatingColumns, model.GetWhereParamsWithBenefits, command);
        }

        /// <summary>
        /// Stores the approved, retention and quota-share totals on the benefit. For annuity
        /// benefits the same three values also overwrite the intimation columns.
        /// </summary>
        public void UpdateClaimBenefitAmount(ClaimModel model, double ApprovedAmountTotal, double RetentionAmount, double QuotaShareAmount, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            StringBuilder sb = new StringBuilder("update  ");
            sb.Append(" TK_CLAIM_BENEFITS_T  ");
            sb.Append(" set claim_amount=" + ApprovedAmountTotal + " ");
            sb.Append(" ,QUOTA_SHARE_AMOUNT=" + QuotaShareAmount + " ");
            sb.Append(" ,RETENTION_CLAIM_AMOUNT=" + RetentionAmount);


            if (claimUtilityService.IsAnnuityBenefit(model.OrgId, model.BENEFIT_CODE, model.AppId))
            {
                sb.Append(" ,INTIMATION_AMOUNT=" + ApprovedAmountTotal + " ");
                sb.Append(" ,RETENTION_INTIMATION_AMOUNT=" + RetentionAmount + " ");
                sb.Append(" ,QUOTA_INTIMATION_AMOUNT=" + QuotaShareAmount);
            }

            // The WHERE clause is generated from GetWhereParamsWithBenefits, and those same
            // parameters are passed on for binding.
            sb.Append(DB.GetWhereFromParam(model.GetWhereParamsWithBenefits));
            DB.ExecuteDML(sb.ToString(), model.GetWhereParamsWithBenefits, command);
        }

        /// <summary>
        /// Returns the benefit's (SUM_INSURED, INTIMATION_AMOUNT), or (0, 0) when no benefit row
        /// matches.
        /// </summary>
        private (double, double) GetClaimAmount(ClaimModel model, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {

            StringBuilder sb = new StringBuilder("select ");
            sb.Append(" SUM_INSURED,INTIMATION_AMOUNT ");
            sb.Append(" from TK_CLAIM_BENEFITS_T ");
            sb.Append(" WHERE ORG_ID=" + model.OrgId + " ");
            sb.Append(" AND BRANCH_ID='" + model.BranchId + "' ");
            sb.Append(" AND SUB_PRODUCT_CODE='" + model.SubProductCode + "' ");
            sb.Append(" AND CLAIM_NO='" + model.ClaimNo + "' ");
            sb.Append(" and BENEFIT_CODE='" + model.BENEFIT_CODE + "' ");
            sb.Append(" and claim_year='" + model.CLAIM_YEAR + "'");
            DataTable result = DB.ExecuteQuery(sb.ToString(), command);


            if (result.Rows.Count > 0)
            {
                DataRow dr1 = result.Rows[0];
                double SUM_INSURED = dr1[0].ToString().ToDouble();
                double INTIMATION_AMOUNT = dr1[1].ToString().ToDouble();

                return (SUM_INSURED, INTIMATION_AMOUNT);
            }
            else
            {
                return (0.0, 0.0);
            }
        }

        /// <summary>
        /// Checks the running total of live assessments against the benefit's sum insured. When the
        /// assessment is approved, it writes the totals, the quota share and the settlement.
        /// </summary>
        public void ValidateAssessmentAmount(ClaimModel model, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            // The sum insured and every total are rounded to the claim rounding precision before
            // they are compared, so both sides are at the same scale.
            int PRECISION = claimUtilityService.GetClaimAmountRounding(model.OrgId, Convert.ToInt32(model.SubProductCode), model.AppId);
            var (SUM_INSURED, INTIMATION_AMOUNT) = GetClaimAmount(model, command);
            SUM_INSURED = RoundingExtensions.Round(SUM_INSURED, PRECISION);
            INTIMATION_AMOUNT = RoundingExtensions.Round(INTIMATION_AMOUNT, PRECISION);

            double AssessmentTotal = 0;
            double ApprovedClaimabelAmount = 0;
            double quotaShareTotal = 0.0;
            StringBuilder sb = new StringBuilder("select  ");
            sb.Append(" " + DBSyntax.NVL + "(sum(ASSESSMENT_AMOUNT),0) AS APPROVED_AMOUNT ");
            sb.Append(" ,nvl(sum(RETENTION_CLAIM_AMOUNT),0) RETENTION_CLAIM_AMOUNT ");
            sb.Append(" ,nvl(sum(QUOTA_SHARE_AMOUNT),0) QUOTA_SHARE_AMOUNT  ");
            sb.Append(" FROM TK_CLAIM_ASSESSMENT_T  ");
            sb.Append(" WHERE claim_year='" + model.CLAIM_YEAR + "'  ");
            sb.Append(" and  ORG_ID=" + model.OrgId + "  ");
            sb.Append(" AND BRANCH_ID='" + model.BranchId + "'  ");
            sb.Append(" AND SUB_PRODUCT_CODE='" + model.SubProductCode + "'  ");
            sb.Append(" AND CLAIM_NO='" + model.ClaimNo + "'  ");
            sb.Append(" and BENEFIT_CODE='" + model.BENEFIT_CODE + "'  ");
            // Assessments with status C, D or R are left out of all three sums. Each sum falls
            // back to 0 when nothing matches.
            sb.Append(" and assessment_status not in ('C','D','R')");
            DataTable result = DB.ExecuteQuery(sb.ToString(), command);


            if (result.Rows.Count > 0)
            {
                DataRow dr1 = result.Rows[0];
                AssessmentTotal = RoundingExtensions.Round(Convert.ToDouble(dr1[0].ToString()), PRECISION);
                // ApprovedClaimabelAmount holds the summed RETENTION_CLAIM_AMOUNT and is passed on
                // as the retention amount.
                ApprovedClaimabelAmount = RoundingExtensions.Round(Convert.ToDouble(dr1["RETENTION_CLAIM_AMOUNT"].ToString()), PRECISION);
                quotaShareTotal = RoundingExtensions.Round(Convert.ToDouble(dr1["QUOTA_SHARE_AMOUNT"].ToString()), PRECISION);
            }

            // Equality passes, so with a sum insured of 100000 a total of 100000 is accepted and
            // 100001 throws. The check runs before any write, so a rejected total changes nothing
            // here.
            if (AssessmentTotal <= SUM_INSURED)
            {
                if (model.IsAssessmentApproved)
                {

                    // Only approved assessments reach these writes. The settlement is saved for
                    // this assessment's own ASSESSMENT_AMOUNT, not for the running total.
                    UpdateClaimBenefitAmount(model, AssessmentTotal, ApprovedClaimabelAmount, quotaShareTotal, command);

                    UpdateRetakafulQuotaShareAmount(model, quotaShareTotal, command);
                    SaveClaimSettlement(model, Convert.ToDouble(model.ASSESSMENT_AMOUNT), command);
                }
            }
            else
                throw new CustomException("Sum of all assesments must be less than Sum Insured Amount");

        }

        /// <summary>
        /// Counts investigators on this claim, benefit and assessment whose SUBMISSION_STATUS is
        /// NS. COUNT always returns a row, and the query runs without a transaction command.
        /// </summary>
        public int GetActiveInvestigatorCount(ClaimModel model)
        {
            StringBuilder sb = new StringBuilder("select count(*) from TK_CLAIM_INVESTIGATOR_T ");
            sb.Append(" where ORG_ID=" + model.OrgId + "  ");
            sb.Append(" and BRANCH_ID=" + model.BranchId + "  ");
            sb.Append(" and SUB_PRODUCT_CODE='" + model.SubProductCode + "'  ");
            sb.Append(" and CLAIM_NO='" + model.ClaimNo + "'  ");
            sb.Append(" and SUBMISSION_STATUS='NS'  ");
            sb.Append(" AND BENEFIT_CODE='" + model.BENEFIT_CODE + "'  ");
            sb.Append(" and ASSESSMENT_ID='" + model.ASSESSMENT_ID + "'");

            DataTable result = DB.ExecuteQuery(sb.ToString());
            if (result.Rows.Count > 0)
                return result.Rows[0][0].ToString().ToInt32();
            else
                return 0;
        }

        /// <summary>
        /// Returns the checklist mappings for a loss type within the org and application.
        /// </summary>
        public DataTable GetCheckListValidation(string OrgId, string appId, string LossType)
        {
            string strsql = "SELECT * FROM LT_CHKLST_FOR_VALID_MAPPING_T where ORG_ID=" + OrgId + " and application_id=" + appId + " and LOSS_TYPE_CODE='" + SqlText.Literal(LossType) + "'";
            return DB.ExecuteQuery(strsql);
        }

        /// <summary>
        /// Replaces the claim's saved checklist with SelectedValidationCheckList in one
        /// transaction. It deletes every existing row for the claim, then inserts one row per
        /// selected code.
        /// </summary>
        public void SaveCheckListValidation(ClaimModel model)
        {
            TransactionHandler tr = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                string strsql = "";
                // An empty list skips both the delete and the inserts, so the earlier selection
                // stays. A code that appears twice in the list is inserted twice.
                if (model.SelectedValidationCheckList.Count > 0)
                {
                    strsql = "delete from TK_CLAIM_VALID_CHECKLIST_T where ORG_ID='" + model.OrgId.ToString() + "' and BRANCH_ID='" + model.BranchId.ToString() + "' and APPLICATION_ID='" + model.APPLICATION_ID + "' AND CLAIM_NO='" + model.ClaimNo + "' AND SUB_PRODUCT_CODE='" + model.SubProductCode + "' AND CLAIM_YEAR='" + model.CLAIM_YEAR + "'";
                    DB.ExecuteDML(strsql, command);
                    foreach (int checkId in model.SelectedValidationCheckList)
                    {

                        strsql = "INSERT INTO TK_CLAIM_VALID_CHECKLIST_T(ORG_ID,BRANCH_ID,CLAIM_YEAR,SUB_PRODUCT_CODE,CLAIM_NO,APPLICATION_ID,CHECKLIST_CODE,CREATED_BY,CREATION_DATE) VALUES(";
                        strsql = strsql + "'" + model.OrgId.ToString() + "','" + model.BranchId.ToString() + "','" + model.CLAIM_YEAR + "','" + model.SubProductCode + "','" + model.ClaimNo + "','" + model.APPLICATION_ID + "','" + checkId.ToString() + "','" + UserGlobals.GetUserName() + "'," + DBSyntax.GetSysdateSyntax() + ")";
                        DB.ExecuteDML(strsql, command);
                    }


                }
            };
            tr.ExecuteTransaction(body);

        }

        public DataTable GetSavedCheckLists(ClaimModel model)
        {
            // Reads back the rows written by SaveCheckListValidation, using the same claim key.
            string strsql = "select * from TK_CLAIM_VALID_CHECKLIST_T where ORG_ID='" + model.OrgId.ToString() + "' and BRANCH_ID='" + model.BranchId.ToString() + "' and APPLICATION_ID='" + model.APPLICATION_ID + "' AND CLAIM_NO='" + model.ClaimNo + "' AND SUB_PRODUCT_CODE='" + model.SubProductCode + "' and claim_year='" + model.CLAIM_YEAR + "'";
            return DB.ExecuteQuery(strsql);

        }

        /// <summary>
        /// Returns the history of one assessment with a readable status. The outer joins keep
        /// history rows whose status has no CLAIM_STATUS setup entry, leaving ASSESSMENT_STATUS
        /// null.
        /// </summary>
        public DataTable GetAssessmentHistory(string orgId, string applicationId, string branchId, string subProductCode, string claimNo, string benefitCode, string assessment, string Claim_year)
        {
            StringBuilder sb = new StringBuilder("select  ");
            sb.Append(" B.description as ASSESSMENT_STATUS,H.CREATED_BY,h.description,H.CODE ");
            // CREATION_DATE comes back as text with a 12-hour clock and AM/PM, not as a date
            // value.
            sb.Append(" ,TO_CHAR(H.CREATION_DATE,'DD-Mon-YYYY HH12:MI:SS AM')CREATION_DATE  ");
            sb.Append(" from TK_CLAIM_ASSESSMENT_HISTORY_T h  ");
            sb.Append("  left outer join GEN_PARAM_SETUPHD_T a on a.ORG_ID = h.org_id   AND a.APPLICATION_ID=h.APPLICATION_ID and a.SETUP_NAME='CLAIM_STATUS' ");
            sb.Append("  left outer join GEN_PARAM_SETUP_DTL_T b on a.ORG_ID= b.ORG_ID and  a.SETUP_ID=b.SETUP_ID AND a.APPLICATION_ID=b.APPLICATION_ID and b.ABBREVIATION=H.ASSESSMENT_STATUS ");
            sb.Append("  where  ");
            sb.Append(" h.Org_id='" + SqlText.Literal(orgId) + "'  ");
            sb.Append(" AND H.BRANCH_ID='" + SqlText.Literal(branchId) + "'  ");
            sb.Append(" AND H.SUB_PRODUCT_CODE='" + SqlText.Literal(subProductCode) + "'  ");
            sb.Append(" AND H.CLAIM_NO='" + SqlText.Literal(claimNo) + "'  ");
            sb.Append(" AND H.BENEFIT_CODE='" + SqlText.Literal(benefitCode) + "'  ");
            sb.Append(" AND H.ASSESSMENT_ID='" + SqlText.Literal(assessment) + "'  ");
            sb.Append(" AND H.APPLICATION_ID='" + SqlText.Literal(applicationId) + "'  ");
            sb.Append(" and claim_year='" + SqlText.Literal(Claim_year) + "'");

            return DB.ExecuteQuery(sb.ToString());

        }

        /// <summary>
        /// Lists the underwriting requirements for the insured item on the claim's document. The
        /// comma join acts as an inner join, so requirements with no matching REQ_CODE in the setup
        /// table are left out.
        /// </summary>
        public DataTable GetMedicalRequirements(ClaimModel model)
        {
            StringBuilder sb = new StringBuilder("select  ");
            sb.Append(" a.BRANCH_ID, a.PRODUCT_CODE,a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE,a.DOCUMENT_TYPE,a.DOCUMENT_NO, a.RECORD_TYPE ");
            sb.Append(" , a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID, a.ITEM_NO, a.ORG_ID ");
            sb.Append(" ,    b.ACTIVE, b.DESCRIPTION ,  a.UW_CODE, a.UW_STATUS ");
            // SATUSDESC turns PC, W, P and C into labels, and any other status into an empty
            // string.
            sb.Append(" , case a.UW_STATUS  ");
            sb.Append(" when 'PC' then 'Patially Completed'  ");
            sb.Append(" when 'W' then 'Waive'  ");
            sb.Append(" when 'P' then 'Pending'  ");
            sb.Append(" when 'C' then 'Complete'  ");
            sb.Append(" else '' end SATUSDESC ");
            sb.Append(" from GLAS_DOC_MED_DTL_T a, GLAS_UNDWT_REQ_SETUP_T b  ");
            sb.Append(" where  a.ORG_ID = b.ORG_ID and a.UW_CODE = b.REQ_CODE  ");
            sb.Append(" and a.ORG_ID='" + model.OrgId + "'  ");
            sb.Append(" AND a.BRANCH_ID='" + model.BranchId + "'  ");
            sb.Append(" AND a.PRODUCT_CODE='" + model.ProductCode + "'  ");
            sb.Append(" AND a.SUB_PRODUCT_CODE='" + model.SubProductCode + "'  ");
            sb.Append(" AND a.TAKAFUL_TYPE='" + model.TakafulType + "'  ");
            sb.Append(" AND a.DOCUMENT_TYPE='" + model.DocumentType + "'  ");
            sb.Append(" AND a.DOCUMENT_NO='" + model.DocumentNo + "'  ");
            sb.Append(" AND a.RECORD_TYPE='" + model.RecordType + "'  ");
            sb.Append(" AND a.DOCUMENT_YEAR='" + model.DocumentYear + "'  ");
            sb.Append(" AND a.ISSUE_COUNT='" + model.IssueCount + "'  ");
            sb.Append(" AND a.ENDORSEMENT_NO='" + model.EndorsmentNo + "'  ");
            sb.Append(" AND a.APPLICATION_ID='" + model.AppId + "'  ");
            // ITEM_NO is matched against the model's InsuredId, which narrows the rows to one
            // insured item.
            sb.Append(" and a.ITEM_NO=" + model.InsuredId + "  ");
            sb.Append(" order by a.UW_CODE");


            return DB.ExecuteQuery(sb.ToString());
        }


        /// <summary>
        /// Lists the conditions attached to the document by joining the header, the
        /// document-condition map and the condition setup on the full document key. The inner joins
        /// drop map entries that have no setup row, and rows come back ordered by condition code.
        /// </summary>
        public DataTable GetCondition(ClaimModel model)
        {
            StringBuilder sb = new StringBuilder("select  ");
            sb.Append(" a.ORG_ID, a.BRANCH_ID, b.CN_CODE, a.PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE ");
            sb.Append(" , a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID  ");
            sb.Append(" , c.CN_DESC from TK_DOC_HEADER_T a, GLAS_DOC_CONDITIONS_MAP_T b, TK_CONDITION_SETUP_T c  where a.ORG_ID = b.ORG_ID  ");
            sb.Append(" and a.BRANCH_ID = b.BRANCH_ID  and a.PRODUCT_CODE = b.PRODUCT_CODE  and a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE  and a.TAKAFUL_TYPE = b.TAKAFUL_TYPE  ");
            sb.Append(" and a.DOCUMENT_TYPE = b.DOCUMENT_TYPE  and a.DOCUMENT_NO = b.DOCUMENT_NO and a.RECORD_TYPE = b.RECORD_TYPE  and a.DOCUMENT_YEAR = b.DOCUMENT_YEAR  ");
            sb.Append(" and a.ISSUE_COUNT = b.ISSUE_COUNT  and a.ENDORSEMENT_NO = b.ENDORSEMENT_NO  and a.APPLICATION_ID = b.APPLICATION_ID  and b.ORG_ID = c.ORG_ID  and b.CN_CODE = c.CN_CODE  ");
            sb.Append(" and a.ORG_ID='" + model.OrgId + "'  ");
            sb.Append(" AND a.BRANCH_ID='" + model.BranchId + "'  ");
            sb.Append(" AND a.PRODUCT_CODE='" + model.ProductCode + "'  ");
            sb.Append(" AND a.SUB_PRODUCT_CODE='" + model.SubProductCode + "'  ");
            sb.Append(" AND a.TAKAFUL_TYPE='" + model.TakafulType + "'  ");
            sb.Append(" AND a.DOCUMENT_TYPE='" + model.DocumentType + "'  ");
            sb.Append(" AND a.DOCUMENT_NO='" + model.DocumentNo + "'  ");
            sb.Append(" AND a.RECORD_TYPE='" + model.RecordType + "'  ");
            sb.Append(" AND a.DOCUMENT_YEAR='" + model.DocumentYear + "'  ");
            sb.Append(" AND a.ISSUE_COUNT='" + model.IssueCount + "'  ");
            sb.Append(" AND a.ENDORSEMENT_NO='" + model.EndorsmentNo + "'  ");
            sb.Append(" AND a.APPLICATION_ID='" + model.AppId + "' ");
            sb.Append(" order by b.CN_CODE");

            return DB.ExecuteQuery(sb.ToString());

        }
    }



}
