/*
 * Guards reserve benefit distribution rows against adding up to more than the claim's reserve.
 * Before insert and update, ValidateBenefitAmount reads the reserve amount and sums the stored
 * distribution rows for the same reserve. It rejects the record with a CustomException if the
 * entered amount alone, the stored total, or both combined exceed the reserve. The two readers
 * build their filters from quoted literals through QuoteLiteral; only the replaced-amount query
 * uses the caller's command and bound where parameters.
 */
using System;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildClaimDistReserve : DBService
    {
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            ValidateBenefitAmount(record, command, true);
        }

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ValidateBenefitAmount(record, command);
        }

        public void ValidateBenefitAmount(SaveDataModel record, OracleCommand command, bool isUpdate = false)
        {
            // Convert.ToInt32 on the column strings means amounts and ids must be whole numbers. A
            // value such as "10.5" throws a FormatException before any check runs.
            int reserveId = Convert.ToInt32(GetColumnValue(record, "RESERVE_ID"));
            int orgId = Convert.ToInt32(GetColumnValue(record, "ORG_ID"));
            string branchId = GetColumnValue(record, "BRANCH_ID");
            string subProductCode = GetColumnValue(record, "SUB_PRODUCT_CODE");
            string claimNo = GetColumnValue(record, "CLAIM_NO");
            string benefitCode = GetColumnValue(record, "BENEFIT_CODE");
            int benefitAmount = Convert.ToInt32(GetColumnValue(record, "BENEFIT_AMOUNT"));

            // The entered amount is checked on its own first. With a reserve of 1000, an entry of
            // 1200 fails here even when nothing else is stored.
            int reserveAmount = GetReserveAmount(orgId, branchId, subProductCode, claimNo, reserveId);
            if (benefitAmount > reserveAmount)
            {
                throw new CustomException("Benefit Amount must be less than Reserve Amount.");
            }

            int previouslyBenefitAmount = GetTotalBenefitAmount(orgId, branchId, subProductCode, claimNo, reserveId);
            // An update replaces the stored amount of the rows it overwrites, so that amount is not counted twice.
            if (isUpdate)
                previouslyBenefitAmount -= GetReplacedBenefitAmount(record, orgId, branchId, subProductCode, claimNo, reserveId, command);
            // This trips only when the stored rows, after any update adjustment, already exceed
            // the reserve by themselves.
            if (previouslyBenefitAmount > reserveAmount)
            {
                throw new CustomException("Cannot save because the previously saved Benefit amount is greater than the Reserve Amount.");
            }

            // Worked update: reserve 1000, stored rows 300 and 400, the edited row currently holds
            // 400, and the new amount is 500. The stored total is 700 − 400 = 300, and 300 + 500 =
            // 800, which passes. Without the adjustment the sum would be 1200, and the save would
            // fail.
            int sumBenefitAmount = previouslyBenefitAmount + benefitAmount;
            if (sumBenefitAmount > reserveAmount)
            {
                throw new CustomException("Cannot Save because the Entered Benefit Amount and the Sum of Previously Saved Benefit Amount is greater than the Reserve Amount.");
            }
        }

        /// <summary>
        /// Called without the command argument. A missing reserve row throws on Rows[0]. A null
        /// amount becomes an empty string, which Convert.ToInt32 rejects.
        /// </summary>
        public int GetReserveAmount(int orgId, string branchId, string subProductCode, string claimNo, int reserveId)
        {
            string sql = "select RESERVE_AMOUNT from TK_CLAIM_RESERVE_T where ORG_ID='" + orgId.ToString() + "' and BRANCH_ID='" + QuoteLiteral(branchId) + "' and SUB_PRODUCT_CODE='" + QuoteLiteral(subProductCode) + "' and RESERVE_ID='" + reserveId.ToString() + "' and CLAIM_NO='" + QuoteLiteral(claimNo) + "' ";
            return Convert.ToInt32(DB.ExecuteQuery(sql).Rows[0][0].ToString());
        }

        /// <summary>
        /// Adds up every stored distribution row for the reserve in C#. No rows gives 0, and a null
        /// amount in any row throws during conversion.
        /// </summary>
        public int GetTotalBenefitAmount(int orgId, string branchId, string subProductCode, string claimNo, int reserveId)
        {
            string sql = "select BENEFIT_AMOUNT from TK_CLAIM_RESERVE_BEN_DIST_T where ORG_ID='" + orgId.ToString() + "' and BRANCH_ID='" + QuoteLiteral(branchId) + "' and SUB_PRODUCT_CODE='" + QuoteLiteral(subProductCode) + "' and RESERVE_ID='" + reserveId.ToString() + "' and CLAIM_NO='" + QuoteLiteral(claimNo) + "' ";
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
        /// Doubles embedded single quotes, so A'B becomes A''B inside the quoted literal. Null is
        /// returned unchanged, and concatenation then produces an empty literal ''.
        /// </summary>
        private static string QuoteLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Stored amount of this reserve's rows that the update overwrites, selected by its where
        /// clause (the row's RESERVE_DIST_ID is there, not among the columns).
        /// </summary>
        private int GetReplacedBenefitAmount(SaveDataModel record, int orgId, string branchId, string subProductCode, string claimNo, int reserveId, OracleCommand command)
        {
            OracleParameter[] where = GetUpdateWhereParams(record);
            // The bound where clause from the update is combined with the literal reserve keys, so
            // only rows matched by both are summed. nvl turns "no match" into 0, which leaves the
            // stored total unchanged.
            string sql = "select nvl(sum(BENEFIT_AMOUNT),0) from TK_CLAIM_RESERVE_BEN_DIST_T" + DB.GetWhereFromParam(where) + " and ORG_ID='" + orgId.ToString() + "' and BRANCH_ID='" + QuoteLiteral(branchId) + "' and SUB_PRODUCT_CODE='" + QuoteLiteral(subProductCode) + "' and RESERVE_ID='" + reserveId.ToString() + "' and CLAIM_NO='" + QuoteLiteral(claimNo) + "' ";
            return Convert.ToInt32(DB.ExecuteQuery(sql, where, command).Rows[0][0].ToString());
        }
    }
}
