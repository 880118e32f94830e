/*
 * Validates claim settlements before save and update, and the after-save and after-update hooks
 * have empty bodies. ValidateSettlements adds the entered SETTLEMENT_AMOUNT to the sum of other
 * non-reversed settlements on the same claim, application, benefit, claim year and assessment.
 * ValidateSettlementAmount then requires the matching assessment to have status A and the combined
 * amount to stay within its ASSESSMENT_AMOUNT. ChangeClaimStatus writes a status onto the claim's
 * TK_CLAIM_INTIMATION_T row, using the record's keys.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services {
    public class DBServiceChildClaimSettlement : DBService {
        public override void BeforeSave(SaveDataModel record, OracleCommand command) {
            ValidateSettlements(record, command);
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command) {
            ValidateSettlements(record, command);
        }
        public override void AfterSave(SaveDataModel record, OracleCommand command) {

        }
        public override void AfterUpdate(SaveDataModel record, OracleCommand command) {

        }
        /// <summary>
        /// Example: earlier settlements of 400 plus an entry of 150 give 550, which an approved
        /// assessment of 500 rejects; an entry of 100 gives exactly 500 and passes.
        /// </summary>
        public void ValidateSettlements(SaveDataModel record, OracleCommand command) {
            string systemDateTime = DBSyntax.GetSysdateSyntax();
            int settlementId = Convert.ToInt32(GetColumnValue(record, "SETTLEMENT_ID"));
            int orgId = Convert.ToInt32(GetColumnValue(record, "ORG_ID"));
            string branchId = GetColumnValue(record, "BRANCH_ID");
            string subProductCode = GetColumnValue(record, "SUB_PRODUCT_CODE");
            string claimNo = GetColumnValue(record, "CLAIM_NO");
            string applicationId = GetColumnValue(record, "APPLICATION_ID");
            double settlementAmount = Convert.ToDouble(GetColumnValue(record, "SETTLEMENT_AMOUNT"));
            int BENEFIT_CODE = Convert.ToInt32(GetColumnValue(record, "BENEFIT_CODE"));
            int ASSESSMENT_ID = Convert.ToInt32(GetColumnValue(record, "ASSESSMENT_ID"));
            string CLAIM_YEAR = GetColumnValue(record, "CLAIM_YEAR");
            string insertQry = string.Empty;
            // One parameter set serves the sum query; SETTLEMENT_ID is bound so the row being
            // updated is left out of its own total.
            OracleParameter[] orclParams = { new OracleParameter("ORG_ID", orgId), new OracleParameter("BRANCH_ID",branchId),
                                            new OracleParameter("SUB_PRODUCT_CODE", subProductCode),
                                            new OracleParameter("CLAIM_NO", claimNo),
                                            new OracleParameter("APPLICATION_ID", applicationId),
                                            new OracleParameter("BENEFIT_CODE", BENEFIT_CODE),
                                            new OracleParameter("SETTLEMENT_ID", settlementId),
                                            new OracleParameter("CLAIM_YEAR", CLAIM_YEAR),
                                            new OracleParameter("ASSESSMENT_ID", ASSESSMENT_ID)};

            // NVL over the sum yields 0 when no other settlement matches, so the query always
            // returns one row; rows whose reverse_tag is null count as not reversed.
            StringBuilder qry = new StringBuilder("select " + DBSyntax.NVL + "(sum(SETTLEMENT_AMOUNT),0) SETTLEMENT_AMOUT FROM TK_CLAIM_SETTLEMENT_T ");
            qry.Append(" where ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE AND CLAIM_NO=:CLAIM_NO AND APPLICATION_ID=:APPLICATION_ID AND BENEFIT_CODE=:BENEFIT_CODE AND SETTLEMENT_ID<>:SETTLEMENT_ID AND  NVL(reverse_tag,'N')='N' AND CLAIM_YEAR=:CLAIM_YEAR AND ASSESSMENT_ID=:ASSESSMENT_ID ");
            double previousSavedSettlement = DB.ExecuteQuery(qry.ToString(), orclParams).Rows[0][0].ToString().ToDouble();
            settlementAmount += previousSavedSettlement;

            // branchId must be numeric here, because Convert.ToInt32 throws FormatException
            // otherwise.
            ValidateSettlementAmount(orgId, Convert.ToInt32(branchId), claimNo, subProductCode, BENEFIT_CODE, ASSESSMENT_ID, settlementAmount, command);
        }

        public DataRowCollection GetBenefits(int orgId, string branchId, string claimNo, string subProductCode) {
            string qry = "select BENEFIT_CODE ";
            qry += " from TK_CLAIM_BENEFITS_T a";
            qry += " where a.ORG_ID=:ORG_ID ";
            qry += " and a.BRANCH_ID=:BRANCH_ID ";
            qry += " and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ";
            qry += " and a.CLAIM_NO=:CLAIM_NO ";
            qry += " order by a.BENEFIT_CODE";
            OracleParameter[] orclParams = { new OracleParameter("ORG_ID", orgId),
                                             new OracleParameter("BRANCH_ID", branchId),
                                             new OracleParameter("SUB_PRODUCT_CODE", subProductCode),
                                             new OracleParameter("CLAIM_NO", claimNo)};
            DataRowCollection rows = DB.ExecuteQuery(qry, orclParams).Rows;
            return rows;
        }

        /// <summary>
        /// Reads the assessment row for the claim, benefit and assessment, and Rows[0] expects that
        /// row to exist. The status check comes first, so an unapproved assessment fails whatever
        /// the amount.
        /// </summary>
        public void ValidateSettlementAmount(int org_id, int branchId, string claimNo, string subProductCode, int benefitCode, int ASSESSMENT_ID, double settlementAmount, OracleCommand command) {

            string qry = "select ASSESSMENT_AMOUNT,ASSESSMENT_STATUS  FROM TK_CLAIM_ASSESSMENT_T " +
                        "WHERE ORG_ID=" + org_id.ToString() + " AND BRANCH_ID='" + branchId.ToString() + "' AND SUB_PRODUCT_CODE='"
                        + EscapeSqlValue(subProductCode) + "' AND CLAIM_NO='" + EscapeSqlValue(claimNo) + "' and BENEFIT_CODE='" + benefitCode.ToString()
                        + "' AND ASSESSMENT_ID=" + ASSESSMENT_ID.ToString();
            string status = DB.ExecuteQuery(qry, command).Rows[0][1].ToString();

            // Only the exact value A is accepted; any other status, including an empty one, stops
            // the save.
            if (status != "A") {
                throw new CustomException("Claim Assessment must be approved in order to create Assessment.");
            }

            double claimAmount = Convert.ToDouble(DB.ExecuteQuery(qry, command).Rows[0][0].ToString());
            // The comparison is strict, so a combined amount equal to the assessment amount
            // passes.
            if (settlementAmount > claimAmount)
                throw new CustomException("Settlement Amount or Sum of All Settlement Amounts must be less than approved assessment Amount");
        }

        /// <summary>
        /// Sets CLAIM_STATUS on the intimation row matching the record's org, branch, sub-product,
        /// claim number and application; text values have their quotes doubled before being placed
        /// in the literal.
        /// </summary>
        public void ChangeClaimStatus(SaveDataModel record, string status, OracleCommand command) {
            int orgId = Convert.ToInt32(GetColumnValue(record, "ORG_ID"));
            string branchId = GetColumnValue(record, "BRANCH_ID");
            string subProductCode = GetColumnValue(record, "SUB_PRODUCT_CODE");
            string claimNo = GetColumnValue(record, "CLAIM_NO");
            string applicationId = GetColumnValue(record, "APPLICATION_ID");
            string qry = "update TK_CLAIM_INTIMATION_T set CLAIM_STATUS='" + EscapeSqlValue(status) + "' WHERE ORG_ID=" + orgId.ToString() + " AND BRANCH_ID='" + EscapeSqlValue(branchId) + "' AND SUB_PRODUCT_CODE='" + EscapeSqlValue(subProductCode) + "' AND CLAIM_NO='" + EscapeSqlValue(claimNo) + "' and APPLICATION_ID='" + EscapeSqlValue(applicationId) + "' ";
            DB.ExecuteDML(qry, command);
        }

        /// <summary>
        /// Returns null for null and otherwise doubles every single quote.
        /// </summary>
        private static string EscapeSqlValue(string value) {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
