/*
 * Holds claim-committee decision helpers. They push a decision status out to the claim's
 * assessment, benefit and intimation rows, stamp a submission date on approval, and, for approved
 * decisions, rebuild the outstanding reserve through ClaimUtilityService. The AfterSave and
 * AfterUpdate overrides in this class have empty bodies, so each helper must be invoked with a
 * record and a command by its caller. UpdateAssessmentAndClaim is the main chain: it writes the
 * assessment status, then the benefit status, then reads the claim status to decide whether the
 * claim itself may change.
 */
using System.Data;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Claim;
using FenleRex.WelneLix.Services.ClaimEntity;


namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildClaimCommitteDecision : DBService
    {
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
        }

        /// <summary>
        /// Filters on org, branch, sub-product and claim number only; claim year is not part of the
        /// key. Every matching intimation row receives the new status.
        /// </summary>
        public void ChangeClaimStatus(string status, string org_id, string branchid, string sub_product_code, string claim_no, OracleCommand command)
        {
            string Query = "update TK_CLAIM_INTIMATION_T set CLAIM_STATUS=:CLAIM_STATUS WHERE ORG_ID=:ORG_ID AND BRANCH_ID=:BRANCH_ID AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE AND CLAIM_NO=:CLAIM_NO";
            OracleParameter[] queryParams = new OracleParameter[] {
                        new OracleParameter("CLAIM_STATUS", status),
                        new OracleParameter("ORG_ID", org_id),
                        new OracleParameter("BRANCH_ID", branchid),
                        new OracleParameter("SUB_PRODUCT_CODE", sub_product_code),
                        new OracleParameter("CLAIM_NO", claim_no)
                    };
            DB.ExecuteDML(Query, queryParams, command);
        }

        /// <summary>
        /// Returns the first row's status as text. A claim with no intimation row throws when
        /// Rows[0] is read. A null status turns into an empty string through DBNull.ToString().
        /// </summary>
        public string GetClaimStatus(string org_id, string branchid, string sub_product_code, string claim_no, OracleCommand command)
        {
            string Query = "select CLAIM_STATUS FROM TK_CLAIM_INTIMATION_T WHERE ORG_ID = :ORG_ID AND BRANCH_ID = :BRANCH_ID AND SUB_PRODUCT_CODE = :SUB_PRODUCT_CODE AND CLAIM_NO = :CLAIM_NO";
            OracleParameter[] queryParams = new OracleParameter[] {
                        new OracleParameter("ORG_ID", org_id),
                        new OracleParameter("BRANCH_ID", branchid),
                        new OracleParameter("SUB_PRODUCT_CODE", sub_product_code),
                        new OracleParameter("CLAIM_NO", claim_no)
                    };
            DataTable dt = DB.ExecuteQuery(Query, queryParams, command);
            return dt.Rows[0][0].ToString();
        }

        /// <summary>
        /// Uses the same keys as ChangeClaimStatus plus BENEFIT_CODE, so only that one benefit's
        /// status changes.
        /// </summary>
        public void ChangeClaimBenefitStatus(string status, string org_id, string branchid, string sub_product_code, string claim_no, string benefit_code, OracleCommand command)
        {
            string Query = "update TK_CLAIM_BENEFITS_T set CLAIM_BENEFIT_STATUS=:CLAIM_BENEFIT_STATUS WHERE ORG_ID=:ORG_ID AND BRANCH_ID=:BRANCH_ID AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE AND CLAIM_NO=:CLAIM_NO AND BENEFIT_CODE=:BENEFIT_CODE";
            OracleParameter[] queryParams = new OracleParameter[] {
                        new OracleParameter("CLAIM_BENEFIT_STATUS", status),
                        new OracleParameter("ORG_ID", org_id),
                        new OracleParameter("BRANCH_ID", branchid),
                        new OracleParameter("SUB_PRODUCT_CODE", sub_product_code),
                        new OracleParameter("CLAIM_NO", claim_no),
                        new OracleParameter("BENEFIT_CODE", benefit_code)
                    };
            DB.ExecuteDML(Query, queryParams, command);
        }

        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
        }

        /// <summary>
        /// Acts only on decision status 'A'. It fills a ClaimModel from the record's key and id
        /// columns, asks the utility service for the claim amount of all approved benefits, and
        /// stores that sum as InitialClaimAmount. It then saves the OS reserve and distributes it,
        /// in that order.
        /// </summary>
        public void SaveClaimOSReserve(SaveDataModel record, OracleCommand command)
        {
            string decision_status = GetColumnValue(record, "DECISION_STATUS");

            if (decision_status == "A")
            {
                ClaimModel obj_claim_model = new ClaimModel();
                obj_claim_model.SubProductCode = GetColumnValue(record, "SUB_PRODUCT_CODE");
                obj_claim_model.OrgId = GetColumnValue(record, "ORG_ID").ToInt32();
                obj_claim_model.BranchId = GetColumnValue(record, "BRANCH_ID").ToInt32();
                obj_claim_model.ClaimNo = GetColumnValue(record, "CLAIM_NO");
                obj_claim_model.AppId = GetColumnValue(record, "APPLICATION_ID").ToInt32();
                obj_claim_model.BENEFIT_CODE = GetColumnValue(record, "BENEFIT_CODE").ToInt32();
                obj_claim_model.ASSESSMENT_ID = GetColumnValue(record, "ASSESSMENT_ID").ToInt32();

                ClaimUtilityService obj_claim_utilty_service = new ClaimUtilityService();
                int sum_amount = obj_claim_utilty_service.GetClaimAmountOfAllApprovedBenefits(obj_claim_model, command);

                obj_claim_model.InitialClaimAmount = sum_amount;
                obj_claim_utilty_service.SaveOSReserve(obj_claim_model, command);
                obj_claim_utilty_service.ClaimDistReserve(obj_claim_model, command);
            }
        }

        public void UpdateAssessmentAndClaim(SaveDataModel record, OracleCommand command)
        {
            string sub_product_code = GetColumnValue(record, "SUB_PRODUCT_CODE");
            string org_id = GetColumnValue(record, "ORG_ID");
            string branchid = GetColumnValue(record, "BRANCH_ID");
            string assessement_id = GetColumnValue(record, "ASSESSMENT_ID");
            string benefit_code = GetColumnValue(record, "BENEFIT_CODE");
            string claim_no = GetColumnValue(record, "CLAIM_NO");
            string decision_status = GetColumnValue(record, "DECISION_STATUS");

            // An empty DECISION_STATUS skips every write, leaving the assessment, benefit and
            // claim rows untouched.
            if (!(string.IsNullOrEmpty(decision_status)))
            {
                string Query = "update TK_CLAIM_ASSESSMENT_T set";
                Query = Query + " ASSESSMENT_STATUS=:ASSESSMENT_STATUS";
                Query = Query + " where ORG_ID=:ORG_ID AND BRANCH_ID=:BRANCH_ID AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE AND CLAIM_NO=:CLAIM_NO and ASSESSMENT_ID=:ASSESSMENT_ID AND BENEFIT_CODE=:BENEFIT_CODE";
                OracleParameter[] queryParams = new OracleParameter[] {
                        new OracleParameter("ASSESSMENT_STATUS", decision_status),
                        new OracleParameter("ORG_ID", org_id),
                        new OracleParameter("BRANCH_ID", branchid),
                        new OracleParameter("SUB_PRODUCT_CODE", sub_product_code),
                        new OracleParameter("CLAIM_NO", claim_no),
                        new OracleParameter("ASSESSMENT_ID", assessement_id),
                        new OracleParameter("BENEFIT_CODE", benefit_code)
                    };
                DB.ExecuteDML(Query, queryParams, command);

                // The benefit takes exactly the decision status, so 'RI' is stored there as-is
                // even though the claim may receive 'IG' below.
                ChangeClaimBenefitStatus(decision_status, org_id, branchid, sub_product_code, claim_no, benefit_code, command);

                // Read after the assessment and benefit updates. The branch below looks only at
                // this claim-level status and the decision.
                string claim_status = GetClaimStatus(org_id, branchid, sub_product_code, claim_no, command);

                // Claims already at 'A' or 'C' are never changed here. Otherwise a decision of
                // 'RI' moves the claim to 'IG', and any other decision is copied unchanged. For
                // example, a claim in 'I' with decision 'R' becomes 'R', while the same claim with
                // 'RI' becomes 'IG'.
                if (decision_status == "RI" && claim_status != "A" && claim_status != "C")
                {
                    ChangeClaimStatus("IG", org_id, branchid, sub_product_code, claim_no, command);
                }
                else if (claim_status != "A" && claim_status != "C")
                {
                    ChangeClaimStatus(decision_status, org_id, branchid, sub_product_code, claim_no, command);
                }
            }
        }

        /// <summary>
        /// Stamps SUBMISSION_DATE with the database date on the one committee-decision row
        /// identified by eight keys, including C_DECISION_ID. This happens only when
        /// DECISION_STATUS is 'A'; any other status leaves the date as it was.
        /// </summary>
        public void UpdateSubmissionDate(SaveDataModel record, OracleCommand command)
        {
            string org_id = GetColumnValue(record, "ORG_ID");
            string branchid = GetColumnValue(record, "BRANCH_ID");
            string sub_product_code = GetColumnValue(record, "SUB_PRODUCT_CODE");
            string claim_no = GetColumnValue(record, "CLAIM_NO");
            string appid = GetColumnValue(record, "APPLICATION_ID");
            string decision_id = GetColumnValue(record, "C_DECISION_ID");
            string bencode = GetColumnValue(record, "BENEFIT_CODE");
            string assessid = GetColumnValue(record, "ASSESSMENT_ID");
            string decsta = GetColumnValue(record, "DECISION_STATUS");

            StringBuilder sqlToBeExecuted = new StringBuilder();

            if (decsta == "A")
            {
                sqlToBeExecuted.Append("update TK_CLAIM_COMMITTE_DECISION_T set SUBMISSION_DATE=" + DBSyntax.GetSysdateSyntax() + " where ORG_ID=:ORG_ID AND BRANCH_ID=:BRANCH_ID AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE AND CLAIM_NO=:CLAIM_NO AND APPLICATION_ID=:APPLICATION_ID AND BENEFIT_CODE=:BENEFIT_CODE AND ASSESSMENT_ID=:ASSESSMENT_ID AND C_DECISION_ID=:C_DECISION_ID ");

                OracleParameter[] queryParams1 = new OracleParameter[] {
                        new OracleParameter("ORG_ID", org_id),
                        new OracleParameter("BRANCH_ID", branchid),
                        new OracleParameter("SUB_PRODUCT_CODE", sub_product_code),
                        new OracleParameter("CLAIM_NO", claim_no),
                        new OracleParameter("APPLICATION_ID", appid),
                        new OracleParameter("BENEFIT_CODE", bencode),
                        new OracleParameter("ASSESSMENT_ID", assessid),
                        new OracleParameter("C_DECISION_ID", decision_id)
                    };
                DB.ExecuteDML(sqlToBeExecuted.ToString(), queryParams1, command);
            }
        }
    }
}
