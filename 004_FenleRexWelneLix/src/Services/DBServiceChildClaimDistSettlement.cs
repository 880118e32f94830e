/*
 * Keeps a claim settlement's SETTLEMENT_AMOUNT equal to the total of its benefit distribution
 * rows. After each insert or update of a distribution row, UpdateSettlementAmount sums
 * BENEFIT_AMOUNT over all rows for the same settlement and writes that sum back to the settlement
 * header through the caller's command. ValidateBenefitAmount applies a three-step limit check
 * against the settlement amount, using two readers that build their filters from literals quoted
 * by QuoteLiteral and are called without the command.
 */
using System;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildClaimDistSettlement : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {

        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {

        }

        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            // Runs after the distribution row is written, and the sum is read through the same
            // command. The recomputed total therefore takes the new or changed amount into
            // account.
            UpdateSettlementAmount(record, command);
        }

        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            UpdateSettlementAmount(record, command);
        }


        public void UpdateSettlementAmount(SaveDataModel record, OracleCommand command)
        {
            int setlementId = Convert.ToInt32(GetColumnValue(record, "SETTLEMENT_ID"));
            int orgId = Convert.ToInt32(GetColumnValue(record, "ORG_ID"));
            string branchId = GetColumnValue(record, "BRANCH_ID");
            string subProductCode = GetColumnValue(record, "SUB_PRODUCT_CODE");
            string claimNo = GetColumnValue(record, "CLAIM_NO");

            // For example, rows of 200 and 350 for one settlement give 550, which replaces
            // whatever SETTLEMENT_AMOUNT held before.
            int SettlementAmount = GetSumBenefit(setlementId, orgId, branchId, subProductCode, claimNo, command);

            UpdateBenefitAmount(setlementId, orgId, branchId, subProductCode, claimNo, SettlementAmount, command);
        }

        /// <summary>
        /// SUM over no matching rows yields NULL. That becomes an empty string, which
        /// Convert.ToInt32 rejects, and a non-integer sum also fails to convert.
        /// </summary>
        public int GetSumBenefit(int settlemnetId, int orgId, string branchId, string subProductCode, string claimNo, OracleCommand command)
        {
            string sql = "SELECT SUM(BENEFIT_AMOUNT) FROM TK_CLAIM_SETT_BNF_DIST_T WHERE ORG_ID= :ORG_ID AND BRANCH_ID=:BRANCH_ID AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE AND CLAIM_NO=:CLAIM_NO AND SETTLEMENT_ID=:SETTLEMENT_ID";
            OracleParameter[] queryParams = new OracleParameter[] {
                        new OracleParameter("ORG_ID", orgId.ToString()),
                        new OracleParameter("BRANCH_ID", branchId),
                        new OracleParameter("SUB_PRODUCT_CODE", subProductCode),
                        new OracleParameter("CLAIM_NO", claimNo),
                        new OracleParameter("SETTLEMENT_ID", settlemnetId.ToString())
                    };
            return Convert.ToInt32(DB.ExecuteQuery(sql, queryParams, command).Rows[0][0].ToString());
        }

        /// <summary>
        /// Ids and the amount are bound as strings. Only the settlement header matching org,
        /// branch, sub-product, claim number and settlement id is updated.
        /// </summary>
        public void UpdateBenefitAmount(int settlemnetId, int orgId, string branchId, string subProductCode, string claimNo, int settlementAmount, OracleCommand command)
        {
            string sql = "Update TK_CLAIM_SETTLEMENT_T set SETTLEMENT_AMOUNT=:SETTLEMENT_AMOUNT WHERE ORG_ID = :ORG_ID AND BRANCH_ID=:BRANCH_ID AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE AND CLAIM_NO=:CLAIM_NO AND SETTLEMENT_ID=:SETTLEMENT_ID";
            OracleParameter[] queryParams = new OracleParameter[] {
                        new OracleParameter("SETTLEMENT_AMOUNT", settlementAmount.ToString()),
                        new OracleParameter("ORG_ID", orgId.ToString()),
                        new OracleParameter("BRANCH_ID", branchId),
                        new OracleParameter("SUB_PRODUCT_CODE", subProductCode),
                        new OracleParameter("CLAIM_NO", claimNo),
                        new OracleParameter("SETTLEMENT_ID", settlemnetId.ToString())
                    };
            DB.ExecuteDML(sql, queryParams, command);
        }

        /// <summary>
        /// Three checks in order, each against the settlement amount: the entered amount alone, the
        /// stored total alone, then their sum. The stored total covers every row for the settlement
        /// as it currently stands in the table.
        /// </summary>
        public void ValidateBenefitAmount(SaveDataModel record, OracleCommand command)
        {
            int setlementId = Convert.ToInt32(GetColumnValue(record, "SETTLEMENT_ID"));
            int orgId = Convert.ToInt32(GetColumnValue(record, "ORG_ID"));
            string branchId = GetColumnValue(record, "BRANCH_ID");
            string subProductCode = GetColumnValue(record, "SUB_PRODUCT_CODE");
            string claimNo = GetColumnValue(record, "CLAIM_NO");
            int benefitAmount = Convert.ToInt32(GetColumnValue(record, "BENEFIT_AMOUNT"));

            int settlementAmount = GetSettlementAmount(orgId, branchId, subProductCode, claimNo, setlementId);
            if (benefitAmount > settlementAmount)
            {
                throw new CustomException("Benefit Amount must be less than Settlement Amount.");
            }
            int previouslyBenefitAmount = GetTotalBenefitAmount(orgId, branchId, subProductCode, claimNo, setlementId);
            if (previouslyBenefitAmount > settlementAmount)
            {
                throw new CustomException("Cannot save because the previously saved Benefit amount is greater than the Settlement Amount.");
            }
            // Example: settlement 1000, stored total 600, entered 300. The checks compare 300, 600
            // and 900 against 1000, so all pass. Entering 500 instead gives 1100 and throws.
            int sumBenefitAmount = previouslyBenefitAmount + benefitAmount;
            if (sumBenefitAmount > settlementAmount)
            {
                throw new CustomException("Cannot Save because the Entered Benefit Amount and the Sum of Previously Saved Benefit Amount is greater than the Settlement Amount.");
            }
        }

        /// <summary>
        /// A missing settlement row throws on Rows[0]. A null amount fails to convert from an empty
        /// string.
        /// </summary>
        public int GetSettlementAmount(int orgId, string branchId, string subProductCode, string claimNo, int settlementId)
        {
            string sql = "select SETTLEMENT_AMOUNT from TK_CLAIM_SETTLEMENT_T where ORG_ID='" + orgId.ToString() + "' and BRANCH_ID='" + QuoteLiteral(branchId) + "' and SUB_PRODUCT_CODE='" + QuoteLiteral(subProductCode) + "' and SETTLEMENT_ID='" + settlementId.ToString() + "' and CLAIM_NO='" + QuoteLiteral(claimNo) + "' ";
            return Convert.ToInt32(DB.ExecuteQuery(sql).Rows[0][0].ToString());
        }

        /// <summary>
        /// Sums each row's BENEFIT_AMOUNT in C#. No rows gives 0, and a null amount in any row
        /// throws during conversion.
        /// </summary>
        public int GetTotalBenefitAmount(int orgId, string branchId, string subProductCode, string claimNo, int settlementId)
        {
            string sql = "select BENEFIT_AMOUNT from TK_CLAIM_SETT_BNF_DIST_T where ORG_ID='" + orgId.ToString() + "' and BRANCH_ID='" + QuoteLiteral(branchId) + "' and SUB_PRODUCT_CODE='" + QuoteLiteral(subProductCode) + "' and SETTLEMENT_ID='" + settlementId.ToString() + "' and CLAIM_NO='" + QuoteLiteral(claimNo) + "' ";
            int sum = 0;
            DataRowCollection rows = DB.ExecuteQuery(sql).Rows;
            if (rows.Count > 0)
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    sum += Convert.ToInt32(rows[i][0].ToString());
                }
            }
            return sum;
        }

        /// <summary>
        /// Doubles embedded single quotes for the literals above. Null is returned unchanged and
        /// concatenates as an empty literal.
        /// </summary>
        private static string QuoteLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
