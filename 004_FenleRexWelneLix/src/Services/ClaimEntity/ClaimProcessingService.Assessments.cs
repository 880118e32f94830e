/*
 * Saves claim assessments and answers related queries for a claim benefit, which is keyed by org,
 * branch, sub product, claim number, benefit code, claim year and usually application id.
 * SaveAssessment runs one transaction that checks for another open assessment, required
 * attachments and retakaful, and normalises the three split amounts. It then inserts or updates
 * the assessment row, sets benefit and claim statuses, runs the group-health limit checks and
 * settlement, and ends by writing history. ValidateGHLimits and GetGHBenefitsLimits work out
 * available limits through the same member, relation and employee branches. Most SQL is built by
 * concatenating values quoted with SqlLiteral.
 */
using DevExpress.Web;
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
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
        /// Returns the id of the saved assessment. A new row gets an id one above the current
        /// maximum, while an update returns the id it was given. All checks, writes and status
        /// changes run on the single command that the transaction handler passes into the body.
        /// </summary>
        public int SaveAssessment(ClaimModel model)
        {
            int assessment_id = -1;
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody tansactionBody = (command) =>
            {

                // Reads the number used for rounding the retention, quota share and excess amounts
                // below. SubProductCode must parse as an integer, or Convert.ToInt32 throws before
                // anything is written.
                int amountRounding = claimUtilityService.GetClaimAmountRounding(
                     model.OrgId,
                     Convert.ToInt32(model.SubProductCode),
                     model.AppId);


                // Counts assessments for the same claim benefit whose status is not one of A, D, C
                // or R. Any such row blocks the save, so a benefit has at most one open assessment
                // at a time.
                int count = 0;
                StringBuilder exstIstSql = new StringBuilder("select count(*) as count from TK_CLAIM_ASSESSMENT_T");
                exstIstSql.Append(" where ORG_ID=").Append(model.OrgId);
                exstIstSql.Append(" and BRANCH_ID= ").Append(SqlLiteral(model.BranchId));
                exstIstSql.Append(" and SUB_PRODUCT_CODE =").Append(SqlLiteral(model.SubProductCode));
                exstIstSql.Append(" and CLAIM_NO=").Append(SqlLiteral(model.ClaimNo));
                exstIstSql.Append(" and BENEFIT_CODE=").Append(SqlLiteral(model.BENEFIT_CODE));
                exstIstSql.Append(" and CLAIM_YEAR=").Append(SqlLiteral(model.CLAIM_YEAR)); 
                exstIstSql.Append(" and ASSESSMENT_STATUS not in ('A','D','C','R')");
                // On an update the row being edited is left out of the count. Without this,
                // editing the only open assessment would find itself and always be refused.
                if (model.ASSESSMENT_ID != 0)
                {
                    exstIstSql.Append(" and ASSESSMENT_ID<>" + SqlLiteral(model.ASSESSMENT_ID));
                }
                exstIstSql.Append(" and APPLICATION_ID=" + SqlLiteral(model.AppId));
                DataTable exstIstdt = DB.ExecuteQuery(exstIstSql.ToString(), command);
                // A count(*) query returns one row, so this guard only protects against an
                // unexpected empty result; in that case count stays 0.
                if (exstIstdt.Rows.Count > 0)
                {
                    count = Convert.ToInt32(exstIstdt.Rows[0][0].ToString());
                }
                if (count > 0)
                    throw new CustomException("Unapproved Assessment already exists");

                // The save is refused whenever ValidateAttachmentFiles returns false on this
                // command, before any row is written.
                if (!ValidateAttachmentFiles(model, command))
                {
                    throw new CustomException("No required document should be pending before making assessment.");
                }

                // Only non-group-health claims with both a quota share sum assured and a quota
                // share amount that are nonzero need a retakaful record. If either value is 0, the
                // check is skipped.
                if (!model.IsGroupHealth)
                {
                    if (model.QUOTA_SHARE_SA != 0 && model.QUOTA_SHARE_AMOUNT != 0)
                        CheckRetakafulExist(model, command);
                }


                StringBuilder asst_sql = new StringBuilder();
                // NaN amounts are replaced with 0 so that rounding and the SQL literals below
                // receive a real number and not the text NaN.
                model.RETENTION_CLAIM_AMOUNT =
                    double.IsNaN((double)model.RETENTION_CLAIM_AMOUNT) ? 0 : model.RETENTION_CLAIM_AMOUNT;
                model.QUOTA_SHARE_AMOUNT =
                    double.IsNaN((double)model.QUOTA_SHARE_AMOUNT) ? 0 : model.QUOTA_SHARE_AMOUNT;
                model.EXCESS_AMOUNT =
                    double.IsNaN((double)model.EXCESS_AMOUNT) ? 0 : model.EXCESS_AMOUNT;

                // All three amounts are rounded with the same setting, so the stored split uses
                // one precision in both the insert and the update.
                model.RETENTION_CLAIM_AMOUNT = RoundingExtensions.Round((double)model.RETENTION_CLAIM_AMOUNT, amountRounding);
                model.QUOTA_SHARE_AMOUNT = RoundingExtensions.Round((double)model.QUOTA_SHARE_AMOUNT, amountRounding);
                model.EXCESS_AMOUNT = RoundingExtensions.Round((double)model.EXCESS_AMOUNT, amountRounding);

                // An ASSESSMENT_ID of 0 marks a new assessment. Any other value updates that
                // existing row.
                if (model.ASSESSMENT_ID == 0)
                {
                    // The next id is the current maximum plus one; for example, a maximum of 3
                    // gives 4.
                    assessment_id = GetMaxAssessmentId(model, null) + 1;
                    asst_sql.Append("insert into TK_CLAIM_ASSESSMENT_T (ORG_ID,BRANCH_ID,CLAIM_YEAR,SUB_PRODUCT_CODE,PAYCON_NO,CLAIM_NO,ASSESSMENT_ID,ASSESSMENT_STATUS,BENEFIT_CODE,ASSESSMENT_DATE,FILE_NAME,NOTES,INSTALLMENT_TYPE,APPLICATION_ID");
                    asst_sql.Append(",CREATED_BY,CREATION_DATE,ASSESSMENT_AMOUNT,CLAIM_CANCELLATION_REASON");
                    // The cancel columns are added only for status C, and the values at the
                    // matching status check below follow the same condition. This keeps the column
                    // list and the value list the same length.
                    if (model.ASSESSMENT_STATUS == "C")
                        asst_sql.Append(",CANCEL_BY,CANCEL_DATE");
                    asst_sql.Append(",RETENTION_CLAIM_AMOUNT,QUOTA_SHARE_AMOUNT,EXCESS_AMOUNT,ADDITIONAL_PAYMENT) VALUES( ");
                    asst_sql.Append(model.OrgId + "," + SqlLiteral(model.BranchId) + "," + SqlLiteral(model.CLAIM_YEAR) + "," + SqlLiteral(model.SubProductCode) + "," + SqlLiteral(model.PAYCON_NO) + "," + SqlLiteral(model.ClaimNo) + ", ");
                    // ASSESSMENT_DATE is converted by the database with the DD_MM_YYYY pattern, so
                    // the model's date text must match that pattern or the statement fails.
                    asst_sql.Append(assessment_id + "," + SqlLiteral(model.ASSESSMENT_STATUS) + "," + SqlLiteral(model.BENEFIT_CODE) + ",to_date(" + SqlLiteral(model.ASSESSMENT_DATE) + ",'" + DateFormats.DD_MM_YYYY + "')");
                    asst_sql.Append("," + SqlLiteral(model.FILE_NAME) + "," + SqlLiteral(model.NOTES) + "," + SqlLiteral(model.INSTALLMENT_TYPE) + ", " + SqlLiteral(model.AppId) + " ");
                    asst_sql.Append("," + SqlLiteral(UserGlobals.GetUserName()));
                    // DateNow is appended as is, without SqlLiteral. The trailing comma is
                    // followed either by the two cancel values or directly by the four amounts.
                    asst_sql.Append("," + DateNow + "," + SqlLiteral(model.ASSESSMENT_AMOUNT) + "," + SqlLiteral(model.CLAIM_CANCELLATION_REASON) + ",");
                    if (model.ASSESSMENT_STATUS == "C")
                        asst_sql.Append(SqlLiteral(UserGlobals.GetUserName())).Append(",").Append(DateNow).Append(",");

                    asst_sql.Append(string.Format(
                        "{0},{1},{2},{3})",
                        SqlLiteral(model.RETENTION_CLAIM_AMOUNT),
                        SqlLiteral(model.QUOTA_SHARE_AMOUNT),
                        SqlLiteral(model.EXCESS_AMOUNT),
                        SqlLiteral(model.ADDITIONAL_PAYMENT)));

                }
                else
                {
                    // The update leaves the CREATED_BY and CREATION_DATE columns unchanged and
                    // stamps LAST_UPDATED_BY and LAST_UPDATE_DATE instead. Its WHERE clause uses
                    // the full claim benefit key plus ASSESSMENT_ID, so at most the one assessment
                    // is changed.
                    asst_sql.Append("update TK_CLAIM_ASSESSMENT_T set");
                    asst_sql.Append(" ASSESSMENT_DATE=to_date(" + SqlLiteral(model.ASSESSMENT_DATE) + ", '" + DateFormats.DD_MM_YYYY + "')");
                    asst_sql.Append(", FILE_NAME=" + SqlLiteral(model.FILE_NAME));
                    asst_sql.Append(", RETENTION_CLAIM_AMOUNT=" + SqlLiteral(model.RETENTION_CLAIM_AMOUNT));
                    asst_sql.Append(", QUOTA_SHARE_AMOUNT=" + SqlLiteral(model.QUOTA_SHARE_AMOUNT));
                    asst_sql.Append(", EXCESS_AMOUNT=" + SqlLiteral(model.EXCESS_AMOUNT));
                    asst_sql.Append(", PAYCON_NO=" + SqlLiteral(model.PAYCON_NO));
                    asst_sql.Append(", ASSESSMENT_STATUS=" + SqlLiteral(model.ASSESSMENT_STATUS));
                    asst_sql.Append(", INSTALLMENT_TYPE=" + SqlLiteral(model.INSTALLMENT_TYPE));
                    asst_sql.Append(", ADDITIONAL_PAYMENT=" + SqlLiteral(model.ADDITIONAL_PAYMENT));
                    asst_sql.Append(", NOTES=" + SqlLiteral(model.NOTES));
                    asst_sql.Append(", ASSESSMENT_AMOUNT=" + SqlLiteral(model.ASSESSMENT_AMOUNT));
                    asst_sql.Append(", CLAIM_CANCELLATION_REASON=" + SqlLiteral(model.CLAIM_CANCELLATION_REASON));

                    // Cancel user and date are written only when the new status is C. Saving again
                    // with any other status leaves earlier cancel values in place.
                    if (model.ASSESSMENT_STATUS == "C")
                        asst_sql.Append(",CANCEL_BY=" + SqlLiteral(UserGlobals.GetUserName()) + ",CANCEL_DATE=" + DateNow);
                    asst_sql.Append(", LAST_UPDATED_BY=" + SqlLiteral(UserGlobals.GetUserName()));
                    asst_sql.Append(", LAST_UPDATE_DATE=" + DateNow + "");
                    asst_sql.Append(" where ORG_ID=" + model.OrgId);
                    asst_sql.Append(" and BRANCH_ID= " + SqlLiteral(model.BranchId));
                    asst_sql.Append(" and CLAIM_YEAR= " + SqlLiteral(model.CLAIM_YEAR));
                    asst_sql.Append(" and SUB_PRODUCT_CODE=" + SqlLiteral(model.SubProductCode));
                    asst_sql.Append(" and CLAIM_NO=" + SqlLiteral(model.ClaimNo) + " AND ASSESSMENT_ID=" + model.ASSESSMENT_ID);
                    asst_sql.Append(" and BENEFIT_CODE=" + SqlLiteral(model.BENEFIT_CODE));
                    asst_sql.Append(" and APPLICATION_ID=" + SqlLiteral(model.AppId));
                    assessment_id = model.ASSESSMENT_ID;
                }

                // The insert or update is executed on the transaction's command, so every query
                // after it in this body sees the new row.
                DB.ExecuteDML(asst_sql.ToString(), command);

                // The benefit status is changed only when a status was supplied; an empty or null
                // status leaves it as it is.
                if (!string.IsNullOrEmpty(model.ASSESSMENT_STATUS))
                    ChangeClaimBenefitStatus(model, command);
                // The model now carries the saved id, so ValidateAssessmentAmount, settlement and
                // history work on this assessment even when it was just inserted.
                model.ASSESSMENT_ID = assessment_id;
                if (!model.IsGroupHealth)
                    ValidateAssessmentAmount(model, command);

                // Only approved group-health assessments update the benefit intimation amount and
                // then pass through ValidateGHLimits, which can reject the save or record a
                // settlement.
                if (model.IsAssessmentApproved)
                {
                    if (model.IsGroupHealth)
                    {
                        UpdateClaimBenefitIntimationAmout(model, command);
                        ValidateGHLimits(model, command);///it will store claim settlement
                    }
                }

                // When an assessment is declined or cancelled, the claim closes with status C only
                // if no benefits are pending and no settlements are unposted; otherwise it stays
                // I. For example, 0 pending benefits with 1 unposted settlement still gives I.
                // Every other assessment status sets the claim to I.
                if (model.ASSESSMENT_STATUS == "D" || model.ASSESSMENT_STATUS == "C")
                {
                    if (!model.IsGroupHealth)
                        claimUtilityService.CallClaimMatrix(model, ProjectGlobalValues.CLAIM_EVENT_REJECTION, command);

                    if (GetPendingBenefits(model, command) == 0)
                    {
                        if (GetUnpostedSettlements(model, command) == 0)
                            ChangeClaimStatus(model, command, "C");
                        else
                            ChangeClaimStatus(model, command, "I");
                    }
                    else
                        ChangeClaimStatus(model, command, "I");
                }
                else
                {
                    ChangeClaimStatus(model, command, "I");
                }


                // Builds the audit text from the previous values that the model carries. Each
                // change is noted only when a previous value exists and differs, so a first save
                // records just the base text. For example, changing the installment type to X
                // gives "Assessment  Updated, Installment Type changed to X".
                model.AssessmentDescription = "Assessment  Updated";

                if (!string.IsNullOrEmpty(model.PREVIOUS_INSTALLMENT_TYPE) && model.PREVIOUS_INSTALLMENT_TYPE != model.INSTALLMENT_TYPE)
                {
                    model.AssessmentDescription += ", Installment Type changed to " + model.INSTALLMENT_TYPE;
                }

                if (!string.IsNullOrEmpty(model.PREVIOUS_ASSESSMENT_STATUS) && model.PREVIOUS_ASSESSMENT_STATUS != model.ASSESSMENT_STATUS)
                {

                    model.AssessmentDescription += ", Assessment Status changed to " + model.ASSESSMENT_STATUS;
                }

                if (!string.IsNullOrEmpty(model.PREVIOUS_NOTES) && model.PREVIOUS_NOTES != model.NOTES)
                {

                    model.AssessmentDescription += ", Notes Updated  " + model.NOTES;
                }
                if (model.PREVIOUS_ASSESSMENT_AMOUNT != 0
                    && model.PREVIOUS_ASSESSMENT_AMOUNT != null
                    && model.PREVIOUS_ASSESSMENT_AMOUNT != model.ASSESSMENT_AMOUNT)
                {

                    model.AssessmentDescription += ", Assessment Amount Updated  " + model.ASSESSMENT_AMOUNT;
                }
                // History is written last, so it records the final description and the assessment
                // id set above.
                MaintainAssessmentHistory(model, command);
            };
            // Every step in the body shares one transaction, so any CustomException thrown above
            // undoes the insert or update and the status changes.
            transactionHandler.ExecuteTransaction(tansactionBody);
            // Returns the id captured inside the transaction body: the new maximum plus one for an
            // insert, or the model's id for an update.
            return assessment_id;
        }

        /// <summary>
        /// Runs on the caller's command, so a CustomException here rolls back the whole caller
        /// transaction. A benefit type of M checks the member limit. A type of F checks the
        /// relation limit when one is set up, otherwise the employee limit. The available limit is
        /// the limit minus the claimed total, and it must cover ASSESSMENT_AMOUNT; for example, a
        /// limit of 10000 with 7500 claimed leaves 2500, so an assessment of 3000 is refused and
        /// the message reports 2500.
        /// </summary>
        public void ValidateGHLimits(ClaimModel model, OracleCommand command)
        {
            GHClaimServices.GHClaimRegistrationService ghClaimService = new GHClaimServices.GHClaimRegistrationService();
            string memberType = ghClaimService.GetGHBenefitType(model);
            bool IsBenefitTypeMember = (memberType == "M" ? true : false);
            bool IsBenefitTypeFamily = (memberType == "F" ? true : false);
            decimal availableLimit = 0;
            decimal memberBenefitLimit = 0;
            string sql;
            if (model.IsClaimNormal)
            {
                if (IsBenefitTypeMember)
                {

                    // IsEmployeeLimit is set on the model before the model is passed to the limit
                    // lookups. The family branch without a relation limit sets it to true instead.
                    model.IsEmployeeLimit = false;
                    decimal memberTotalClaimAmount = ghClaimService.GetGHMemberTotalClaimAmount(model, command);
                    memberBenefitLimit = ghClaimService.GetMemberBenefitLimit(model, command);
                    availableLimit = memberBenefitLimit - memberTotalClaimAmount;
                    if (availableLimit < Convert.ToDecimal(model.ASSESSMENT_AMOUNT))
                    {
                        throw new CustomException(string.Format("Limit not available for this Member. The pending/remaining limit is {0}", availableLimit));
                    }




                }
                // Types other than M and F skip the limit checks entirely but still reach the
                // claim amount check below.
                if (IsBenefitTypeFamily)
                {
                    decimal relationClaimAmt = ghClaimService.GetGHRelationWiseTotalClaimAmount(model, command);
                    bool IsRelationLimitMaintain = ghClaimService.CheckFamilyBenefitLimitExist(model, command);
                    if (IsRelationLimitMaintain)
                    {
                        decimal relationBenefitLimit = ghClaimService.GetGHRelationWiseBenefitLimit(model, command);
                        availableLimit = relationBenefitLimit - relationClaimAmt;
                        if (availableLimit < Convert.ToDecimal(model.ASSESSMENT_AMOUNT))
                        {
                            throw new CustomException(string.Format("Limit not available for this Relation. The pending/remaining limit is {0}", availableLimit));
                        }
                    }else
                    {
                        model.IsEmployeeLimit = true;
                        decimal memberTotalClaimAmount = ghClaimService.GetGHMemberTotalClaimAmount(model, command);
                        memberBenefitLimit = ghClaimService.GetMemberBenefitLimit(model, command);
                        availableLimit = memberBenefitLimit - memberTotalClaimAmount;
                        if (availableLimit < Convert.ToDecimal(model.ASSESSMENT_AMOUNT))
                        {
                            throw new CustomException(string.Format("Limit not available for this Employee. The pending/remaining limit is {0}", availableLimit));
                        }
                    }
                }

            }else if (model.IsClaimPoolBased)
            {
                decimal poolTotalClaim = ghClaimService.GetGHPoolWiseTotalClaim(model, command);
            }
            // Reads the claim amount of the benefit row. If no such row exists, Rows[0] throws.
            sql = "select CLAIM_AMOUNT from TK_CLAIM_BENEFITS_T WHERE ORG_ID=" + model.OrgId.ToString() + " AND BRANCH_ID=" + SqlLiteral(model.BranchId)
                + " AND SUB_PRODUCT_CODE=" + SqlLiteral(model.SubProductCode) + " AND CLAIM_NO=" + SqlLiteral(model.ClaimNo) + " and BENEFIT_CODE="
                + SqlLiteral(model.BENEFIT_CODE) + " and claim_year=" + SqlLiteral(model.CLAIM_YEAR);
            double claimAmnt = Convert.ToDouble(DB.ExecuteQuery(sql, command).Rows[0][0].ToString());
            // Sums all approved (A) assessments for the benefit, and NVL turns no rows into 0.
            // Because this runs on the same command after SaveAssessment's write, an assessment
            // just saved with status A is already included in the sum.
            sql = "select " + DBSyntax.NVL + "(sum(ASSESSMENT_AMOUNT),0) AS APPROVED_AMOUNT  FROM TK_CLAIM_ASSESSMENT_T WHERE claim_year=" + SqlLiteral(model.CLAIM_YEAR) +" and  ORG_ID=" + model.OrgId.ToString() + " AND BRANCH_ID="
                + SqlLiteral(model.BranchId) + " AND SUB_PRODUCT_CODE=" + SqlLiteral(model.SubProductCode) + " AND CLAIM_NO=" + SqlLiteral(model.ClaimNo) + " and BENEFIT_CODE="
                + SqlLiteral(model.BENEFIT_CODE) + " and assessment_status='A'";
            double approvedAmt = Convert.ToDouble(DB.ExecuteQuery(sql, command).Rows[0][0].ToString());
            // The approved total may equal the claim amount but not exceed it; for example, with a
            // claim amount of 5000, a total of 5000 passes and 5001 throws.
            if (approvedAmt <= claimAmnt)
            {
                sql = "select " + DBSyntax.NVL + "(sum(ASSESSMENT_AMOUNT),0) AS APPROVED_AMOUNT  FROM TK_CLAIM_ASSESSMENT_T WHERE ORG_ID=" + model.OrgId.ToString() + " and claim_year=" + SqlLiteral(model.CLAIM_YEAR) + " AND BRANCH_ID="
                    + SqlLiteral(model.BranchId) + " AND SUB_PRODUCT_CODE=" + SqlLiteral(model.SubProductCode) + " AND CLAIM_NO=" + SqlLiteral(model.ClaimNo) + " and BENEFIT_CODE="
                    + SqlLiteral(model.BENEFIT_CODE) + " and assessment_status='A'";
                double grandTotalAmt = Convert.ToDouble(DB.ExecuteQuery(sql, command).Rows[0][0].ToString());
                // A settlement for the assessment amount is saved only when the assessment is
                // approved and the total check has passed.
                if (model.IsAssessmentApproved)
                    SaveClaimSettlement(model, Convert.ToDouble(model.ASSESSMENT_AMOUNT), command);
            }
            else
            {
                throw new CustomException(
                    "Sum of all  assesments must be less than Claim amount");

            }


        }

        /// <summary>
        /// Returns a one-row table of the pending limit, claimed amount and limit, computed through
        /// the same branches as ValidateGHLimits but without throwing. In the relation branch, the
        /// MEMBER_ columns hold the relation figures. The columns are declared without a type, so
        /// the decimals are stored as strings. If the claim is not normal, or the benefit type is
        /// neither M nor F, the row is added with all three cells empty.
        /// </summary>
        public DataTable GetGHBenefitsLimits(ClaimModel model)
        {
            decimal memberBenefitLimit;
            decimal pendingLimit;
            DataTable ghBenefitLimitTable = new DataTable();

            ghBenefitLimitTable.Columns.Add("PENDING_LIMIT");
            ghBenefitLimitTable.Columns.Add("MEMBER_CLAIM_AMOUNT");
            ghBenefitLimitTable.Columns.Add("MEMBER_BENEFIT_LIMIT");

            DataRow benefitLimitRow = ghBenefitLimitTable.NewRow();

            GHClaimServices.GHClaimRegistrationService ghClaimService = new GHClaimServices.GHClaimRegistrationService();
            string memberType = ghClaimService.GetGHBenefitType(model);
            bool IsBenefitTypeMember = (memberType == "M" ? true : false);
            // The benefit type is read before the transaction starts and is not run on its
            // command.
            bool IsBenefitTypeFamily = (memberType == "F" ? true : false);
            
            pendingLimit = default; memberBenefitLimit = default;
            // The lookups run inside a transaction handled by TransactionHandler, but the body
            // only reads data and fills the row; the row is added to the table only after the
            // transaction returns.
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody tansactionBody = (command) =>
            {
                if (model.IsClaimNormal)
                {
                    if (IsBenefitTypeMember)
                    {

                        model.IsEmployeeLimit = false;
                        decimal memberTotalClaimAmount = ghClaimService.GetGHMemberTotalClaimAmount(model, command);
                        memberBenefitLimit = ghClaimService.GetMemberBenefitLimit(model, command);
                        pendingLimit = memberBenefitLimit - memberTotalClaimAmount;
                        benefitLimitRow["MEMBER_CLAIM_AMOUNT"] = memberTotalClaimAmount;
                        benefitLimitRow["MEMBER_BENEFIT_LIMIT"] = memberBenefitLimit;
                        benefitLimitRow["PENDING_LIMIT"] = pendingLimit;
                    }
                    if (IsBenefitTypeFamily)
                    {
                        decimal relationClaimAmt = ghClaimService.GetGHRelationWiseTotalClaimAmount(model, command);
                        bool IsRelationLimitMaintain = ghClaimService.CheckFamilyBenefitLimitExist(model, command);
                        if (IsRelationLimitMaintain)
                        {
                            decimal relationBenefitLimit = ghClaimService.GetGHRelationWiseBenefitLimit(model, command);
                            pendingLimit = relationBenefitLimit - relationClaimAmt;
                            benefitLimitRow["MEMBER_CLAIM_AMOUNT"] = relationClaimAmt;
                            benefitLimitRow["MEMBER_BENEFIT_LIMIT"] = relationBenefitLimit;
                            benefitLimitRow["PENDING_LIMIT"] = pendingLimit;


                        }
                        else
                        {
                            model.IsEmployeeLimit = true;
                            decimal memberTotalClaimAmount = ghClaimService.GetGHMemberTotalClaimAmount(model, command);
                            decimal employeeBenefitLimit = ghClaimService.GetMemberBenefitLimit(model, command);
                            pendingLimit = employeeBenefitLimit - memberTotalClaimAmount;

                            benefitLimitRow["MEMBER_CLAIM_AMOUNT"] = memberTotalClaimAmount;
                            benefitLimitRow["MEMBER_BENEFIT_LIMIT"] = employeeBenefitLimit;
                            benefitLimitRow["PENDING_LIMIT"] = pendingLimit;
                        }
                    }

                }
            };
            transactionHandler.ExecuteTransaction(tansactionBody);
            ghBenefitLimitTable.Rows.Add(benefitLimitRow);
            return ghBenefitLimitTable;


        }

        /// <summary>
        /// Counts retakaful rows matching the model's benefit where-parameters. This query is
        /// parameterised, unlike the others here, and a count of 0 aborts the surrounding
        /// transaction with a CustomException.
        /// </summary>
        public void CheckRetakafulExist(ClaimModel model, OracleCommand command)
        {
            StringBuilder sql = new StringBuilder("select count(*) from CLAIM_RETAKAFUL_T "
              ).Append(DB.GetWhereFromParam(model.GetWhereParamsWithBenefits));
            DataTable dt = DB.ExecuteQuery(sql.ToString(), model.GetWhereParamsWithBenefits, command);

            if (dt.Rows.Count > 0)
            {
                if (Convert.ToInt32(dt.Rows[0][0].ToString()) == 0)
                    throw new CustomException("Retakaful does not exist for this benefit");
            }
        }


        /// <summary>
        /// Returns the mapping type of the first matching sub product benefit mapping. It runs
        /// without a command, outside any transaction, and throws when no mapping row exists.
        /// </summary>
        public string BeneftiType(int ORG_ID, string SubProductCode, int BenefitCode)
        {
            string sql = "select mapping_type from GLAS_SUB_PROD_BENEFIT_MAP_T where ORG_ID=" + ORG_ID.ToString() + " AND SUB_PRODUCT_CODE=" + SqlLiteral(SubProductCode) +
                " AND BENEFIT_CODE=" + BenefitCode.ToString();
            return DB.ExecuteQuery(sql).Rows[0][0].ToString();
        }

        /// <summary>
        /// Lists the reimbursement rows for one assessment, investigator and serial. The left joins
        /// keep reimbursement rows that have no matching service provider or status setup, in which
        /// case the description columns are null. The status text is looked up in the ASSESSMENT
        /// STATUS setup by matching its abbreviation to the row's STATUS.
        /// </summary>
        public DataTable GetInvestigatorReimbrusement(ClaimModel model)
        {
            StringBuilder sb = new StringBuilder("SELECT ");
            sb.Append(" b.description as R_STATUS,s.sp_desc as investigator_desc");
            sb.Append(" ,to_char(r.POST_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "')POST_DATE,r.* ");
            sb.Append(" FROM TK_INVEST_Reimbursement_T r");
            sb.Append(" LEFT JOIN GLAS_SERVICE_PROVIDER_T s on r.org_id=s.org_id and r.INVESTIGATOR_CODE=s.sp_code");
            sb.Append(" left outer join GEN_PARAM_SETUPHD_T a on a.ORG_ID = r.org_id   AND a.APPLICATION_ID=r.APPLICATION_ID and a.SETUP_NAME='ASSESSMENT STATUS'");
            sb.Append(" left outer join GEN_PARAM_SETUP_DTL_T b on a.ORG_ID= b.ORG_ID and  a.SETUP_ID=b.SETUP_ID AND a.APPLICATION_ID=b.APPLICATION_ID and b.ABBREVIATION=r.STATUS ");
            sb.Append(" where ");
            sb.Append(" r.ORG_ID=").Append(model.OrgId).Append(" ");
            sb.Append(" AND r.BRANCH_ID=").Append(SqlLiteral(model.BranchId)).Append(" ");
            sb.Append(" AND r.SUB_PRODUCT_CODE=").Append(SqlLiteral(model.SubProductCode)).Append(" ");
            sb.Append(" AND r.CLAIM_NO=").Append(SqlLiteral(model.ClaimNo)).Append(" ");
            sb.Append(" AND r.BENEFIT_CODE=").Append(SqlLiteral(model.BENEFIT_CODE)).Append(" ");
            sb.Append(" and r.APPLICATION_ID=").Append(SqlLiteral(model.AppId)).Append(" ");
            sb.Append(" AND r.ASSESSMENT_ID=").Append(model.ASSESSMENT_ID);
            sb.Append(" and r.INVESTIGATOR_CODE=").Append(SqlLiteral(model.INVESTIGATOR_CODE)).Append(" ");
            sb.Append(" and r.SERIAL_CODE=").Append(SqlLiteral(model.SERIAL_CODE)).Append(" ");
            sb.Append(" AND R.CLAIM_YEAR=").Append(SqlLiteral(model.CLAIM_YEAR));
            return DB.ExecuteQuery(sb.ToString());
        }

        /// <summary>
        /// Counts settlements with POST_TAG P for the claim benefit and application. It runs
        /// without a command, so it does not see writes that are still uncommitted in another
        /// transaction.
        /// </summary>
        public int GetPostedClaimSettlement(ClaimModel model)
        {
            StringBuilder whereSql = new StringBuilder("SELECT ");
            whereSql.Append(" COUNT(*) ");
            whereSql.Append(" FROM TK_CLAIM_SETTLEMENT_T ");
            whereSql.Append(" WHERE POST_TAG='P' ");
            whereSql.Append(" AND ORG_ID=").Append(SqlLiteral(model.OrgId)).Append(" ");
            whereSql.Append(" AND BRANCH_ID=").Append(SqlLiteral(model.BranchId)).Append(" ");
            whereSql.Append(" AND SUB_PRODUCT_CODE=").Append(SqlLiteral(model.SubProductCode)).Append(" ");
            whereSql.Append(" AND CLAIM_NO=").Append(SqlLiteral(model.ClaimNo)).Append(" ");
            whereSql.Append(" AND BENEFIT_CODE=").Append(SqlLiteral(model.BENEFIT_CODE)).Append(" ");
            whereSql.Append(" and Application_id=").Append(SqlLiteral(model.AppId)).Append(" ");
            whereSql.Append(" AND CLAIM_YEAR=").Append(SqlLiteral(model.CLAIM_YEAR));
            return Convert.ToInt32(DB.ExecuteQuery(whereSql.ToString()).Rows[0][0].ToString());
        }

        /// <summary>
        /// Deletes every settlement row of the claim benefit and application, whatever its post
        /// tag. It runs on the caller's command, so the deletion commits or rolls back with the
        /// caller's transaction.
        /// </summary>
        public void DeleteClaimSettlement(ClaimModel model, OracleCommand command)
        {
            StringBuilder whereSql = new StringBuilder("delete ");
            whereSql.Append(" from TK_CLAIM_SETTLEMENT_T  ");
            whereSql.Append(" WHERE ORG_ID=").Append(model.OrgId).Append(" ");
            whereSql.Append(" AND BRANCH_ID=").Append(SqlLiteral(model.BranchId)).Append(" ");
            whereSql.Append(" AND SUB_PRODUCT_CODE=").Append(SqlLiteral(model.SubProductCode)).Append(" ");
            whereSql.Append(" AND CLAIM_NO=").Append(SqlLiteral(model.ClaimNo)).Append(" ");
            whereSql.Append(" AND APPLICATION_ID=").Append(SqlLiteral(model.AppId)).Append(" ");
            whereSql.Append(" AND BENEFIT_CODE=").Append(SqlLiteral(model.BENEFIT_CODE)).Append(" ");
            whereSql.Append(" and claim_year=").Append(SqlLiteral(model.CLAIM_YEAR));
            DB.ExecuteDML(whereSql.ToString(), command);
        }

        /// <summary>
        /// Wraps any value in single quotes and doubles the quotes inside it, so O'Neil becomes
        /// 'O''Neil'. A null value becomes an empty quoted literal. Numbers are quoted as well, so
        /// the database converts them when it compares or stores them.
        /// </summary>
        private static string SqlLiteral(object value)
        {
            return "'" + Convert.ToString(value).Replace("'", "''") + "'";
        }


    }
}
