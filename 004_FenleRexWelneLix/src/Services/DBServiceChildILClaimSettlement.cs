/*
 * Guards claim settlement writes and keeps the claim's status in step with its settlements. Before
 * a settlement is inserted or updated, ValidateSettlements adds the amounts of the claim's other
 * settlements for the same benefit and assessment to the entered amount. ValidateSettlementAmount
 * then requires that assessment to be approved and the total to stay within its amount. After the
 * write, ClaimStatusChange sets the claim's status through ChangeClaimStatus: to "A" when the
 * settlement is tagged "P", or to "D" once no open settlements and no open benefits remain.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildILClaimSettlement : DBService
    {
        /// <summary>
        /// The same check runs before insert and update, and a failing check throws CustomException
        /// out of the hook.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ValidateSettlements(record, command);
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            ValidateSettlements(record, command);
        }

        /// <summary>
        /// The status is recomputed only after the row has been written, on both insert and update.
        /// </summary>
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            ClaimStatusChange(record, command);
        }

        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            ClaimStatusChange(record, command);
        }

        /// <summary>
        /// Only two outcomes change the claim: a settlement tagged "P" sets it to "A"; otherwise it
        /// becomes "D" only when both counts below are zero, and in every other case the claim
        /// status is left as it is.
        /// </summary>
        public void ClaimStatusChange(SaveDataModel record, OracleCommand command)
        {
            string POST_TAG = GetColumnValue(record, "POST_TAG");

            if (POST_TAG == "P")
            {
                ChangeClaimStatus(record, "A", command);
            }
            else
            {
                string ORG_ID = GetColumnValue(record, "ORG_ID");
                string BRANCH_ID = GetColumnValue(record, "BRANCH_ID");
                string APPLICATION_ID = GetColumnValue(record, "APPLICATION_ID");
                string BENEFIT_CODE = GetColumnValue(record, "BENEFIT_CODE");
                string SUB_PRODUCT_CODE = GetColumnValue(record, "SUB_PRODUCT_CODE");
                string CLAIM_NO = GetColumnValue(record, "CLAIM_NO");

                // The Func builds a fresh parameter array for each of the two queries, so no
                // OracleParameter object is reused between executions; the filters cover the whole
                // claim, not a single benefit.
                Func<OracleParameter[]> param = () => new OracleParameter[]
                {
                    new OracleParameter("ORG_ID",ORG_ID),
                    new OracleParameter("BRANCH_ID",BRANCH_ID),
                    new OracleParameter("APPLICATION_ID",APPLICATION_ID),
                    new OracleParameter("SUB_PRODUCT_CODE",SUB_PRODUCT_CODE),
                    new OracleParameter("CLAIM_NO",CLAIM_NO),
                };

                // Counts this claim's settlements whose POST_TAG is null or 'P'; rows carrying any
                // other tag are not counted.
                string sql = "select COUNT(*) from tk_claim_settlement_t where ORG_ID=:ORG_ID AND BRANCH_ID=:BRANCH_ID AND APPLICATION_ID=:APPLICATION_ID AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE AND CLAIM_NO=:CLAIM_NO AND (POST_TAG is null or post_tag='P')";
                if (Convert.ToInt32(DB.ExecuteQuery(sql, param(), command).Rows[0][0].ToString()) == 0)
                {
                    sql = "SELECT COUNT(*) FROM TK_CLAIM_BENEFITS_T where ORG_ID=:ORG_ID AND BRANCH_ID=:BRANCH_ID AND APPLICATION_ID=:APPLICATION_ID AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE" + @"
                    AND CLAIM_NO = :CLAIM_NO AND CLAIM_BENEFIT_STATUS NOT IN('A','C','D')";
                    // Example: no settlements counted and every benefit in 'A', 'C' or 'D' give 0
                    // and 0, so the claim is set to "D"; a single benefit in another status gives
                    // 1 and leaves the claim unchanged.
                    if (Convert.ToInt32(DB.ExecuteQuery(sql, param(), command).Rows[0][0].ToString()) == 0)
                    {
                        ChangeClaimStatus(record, "D", command);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the entered amount to the stored total of the claim's other settlements for the
        /// same benefit and assessment, then passes the combined figure to
        /// ValidateSettlementAmount.
        /// </summary>
        public void ValidateSettlements(SaveDataModel record, OracleCommand command)
        {
            String SysDate = DBSyntax.GetSysdateSyntax();

            int SETTLEMENT_ID = Convert.ToInt32(GetColumnValue(record, "SETTLEMENT_ID"));
            int ORG_ID = Convert.ToInt32(GetColumnValue(record, "ORG_ID"));
            string BRANCH_ID = GetColumnValue(record, "BRANCH_ID");
            string SUB_PRODUCT_CODE = GetColumnValue(record, "SUB_PRODUCT_CODE");
            string CLAIM_NO = GetColumnValue(record, "CLAIM_NO");
            string APPLICATION_ID = GetColumnValue(record, "APPLICATION_ID");
            double SETTLEMENT_AMOUNT = Convert.ToDouble(GetColumnValue(record, "SETTLEMENT_AMOUNT"));
            int BENEFIT_CODE = Convert.ToInt32(GetColumnValue(record, "BENEFIT_CODE"));
            string SETTLEMENT_DATE = string.Empty;
            string ASSESSMENT_ID = GetColumnValue(record, "ASSESSMENT_ID");

            OracleParameter[] param = new OracleParameter[]
            {
                new OracleParameter("ORG_ID",ORG_ID),
                new OracleParameter("BRANCH_ID",BRANCH_ID),
                new OracleParameter("SUB_PRODUCT_CODE",SUB_PRODUCT_CODE),
                new OracleParameter("CLAIM_NO",CLAIM_NO),
                new OracleParameter("APPLICATION_ID",APPLICATION_ID),
                new OracleParameter("BENEFIT_CODE",BENEFIT_CODE),
                new OracleParameter("SETTLEMENT_ID",SETTLEMENT_ID),
                new OracleParameter("ASSESSMENT_ID",ASSESSMENT_ID),
            };
            // NVL turns the null sum of zero matching rows into 0, so the first settlement adds
            // nothing to the entered amount.
            var query = new System.Text.StringBuilder("select " + DBSyntax.NVL + "(sum(SETTLEMENT_AMOUNT),0) SETTLEMENT_AMOUT FROM TK_CLAIM_SETTLEMENT_T ");
            // SETTLEMENT_ID<>:SETTLEMENT_ID leaves out the row being saved, so on update its old
            // amount is not counted along with its new one.
            query.Append(" where ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE AND CLAIM_NO=:CLAIM_NO AND APPLICATION_ID=:APPLICATION_ID AND BENEFIT_CODE=:BENEFIT_CODE AND SETTLEMENT_ID<>:SETTLEMENT_ID AND ASSESSMENT_ID=:ASSESSMENT_ID");
            var sReturn = Convert.ToDouble(DB.ExecuteQuery(query.ToString(), param).Rows[0][0].ToString());
            // Example: entering 300 when the other settlements already total 500 gives 800, and
            // 800 is what the assessment is checked against.
            SETTLEMENT_AMOUNT += sReturn;

            // BRANCH_ID is converted to int here, so a non-numeric branch throws FormatException
            // before the assessment lookup.
            ValidateSettlementAmount(ORG_ID, Convert.ToInt32(BRANCH_ID), CLAIM_NO, SUB_PRODUCT_CODE, BENEFIT_CODE, SETTLEMENT_AMOUNT, ASSESSMENT_ID, command);
        }
        /// <summary>
        /// Returns the claim's benefit codes in ascending order, filtered by org, branch,
        /// sub-product and claim number, with the org id bound as text.
        /// </summary>
        public DataRowCollection GetBenefits(int orgId, string branchId, string claimNo, string subProductCode)
        {
            string strSelect = "select BENEFIT_CODE ";
            strSelect += " from TK_CLAIM_BENEFITS_T a";
            strSelect += " where a.ORG_ID=:ORG_ID ";
            strSelect += " and a.BRANCH_ID=:BRANCH_ID ";
            strSelect += " and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ";
            strSelect += " and a.CLAIM_NO=:CLAIM_NO ";
            strSelect += " order by a.BENEFIT_CODE";

            OracleParameter[] param = new OracleParameter[]
            {
                new OracleParameter("ORG_ID",orgId.ToString()),
                new OracleParameter("BRANCH_ID",branchId),
                new OracleParameter("SUB_PRODUCT_CODE",subProductCode),
                new OracleParameter("CLAIM_NO",claimNo),
            };

            DataRowCollection dt = DB.ExecuteQuery(strSelect, param).Rows;
            return dt;
        }
        /// <summary>
        /// Reads the assessment row for the claim, benefit and assessment id, and rejects the
        /// settlement unless that assessment is approved and its amount covers the total.
        /// </summary>
        public void ValidateSettlementAmount(int org_id, int branchId, string claimNo, string subProductCode, int benefitCode, double settlementAmount, string ASSESSMENT_ID, OracleCommand command)
        {
            string strSelect = "select ASSESSMENT_AMOUNT,ASSESSMENT_STATUS  FROM TK_CLAIM_ASSESSMENT_T WHERE ORG_ID=:ORG_ID AND BRANCH_ID=:BRANCH_ID AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE AND CLAIM_NO=:CLAIM_NO and BENEFIT_CODE=:BENEFIT_CODE AND ASSESSMENT_ID=:ASSESSMENT_ID";
            Func<OracleParameter[]> param = () => new OracleParameter[]
            {
                new OracleParameter("ORG_ID",org_id.ToString()),
                new OracleParameter("BRANCH_ID",branchId.ToString()),
                new OracleParameter("SUB_PRODUCT_CODE",subProductCode),
                new OracleParameter("CLAIM_NO",claimNo),
                new OracleParameter("BENEFIT_CODE",benefitCode.ToString()),
                new OracleParameter("ASSESSMENT_ID",ASSESSMENT_ID),
            };
            // Column 1 is ASSESSMENT_STATUS; the code reads the first row and requires that at
            // least one row matches.
            string Status = DB.ExecuteQuery(strSelect, param(), command).Rows[0][1].ToString();

            // Any status other than "A", including an empty one, throws before the amount is read.
            if (Status != "A")
            {
                throw new CustomException("Claim Assessment must be approved in order to create Assessment.");
            }

            // The same query runs a second time to read column 0, ASSESSMENT_AMOUNT.
            double assessmentAmount = Convert.ToDouble(DB.ExecuteQuery(strSelect, param(), command).Rows[0][0].ToString());

            // A total equal to the assessment passes: with 1000 assessed, a total of 1000 is
            // accepted and 1000.01 throws.
            if (settlementAmount > assessmentAmount)
                throw new CustomException("Settlement Amount or Sum of All Settlement Amounts must be less than approved assessment Amount");
        }

        /// <summary>
        /// Writes the given status to the TK_CLAIM_INTIMATION_T rows that match org, branch,
        /// sub-product, claim number and application id, running the statement as DML on the
        /// caller's command.
        /// </summary>
        public void ChangeClaimStatus(SaveDataModel record, string status, OracleCommand command)
        {
            int ORG_ID = Convert.ToInt32(GetColumnValue(record, "ORG_ID"));
            string BRANCH_ID = GetColumnValue(record, "BRANCH_ID");
            string SUB_PRODUCT_CODE = GetColumnValue(record, "SUB_PRODUCT_CODE");
            string CLAIM_NO = GetColumnValue(record, "CLAIM_NO");
            string APPLICATION_ID = GetColumnValue(record, "APPLICATION_ID");

            // Values are joined into the statement text; each string goes through EscapeQuotes so
            // that an embedded quote stays inside its literal, and ORG_ID is already an int.
            string query = "update TK_CLAIM_INTIMATION_T set CLAIM_STATUS='" + EscapeQuotes(status) + "' WHERE ORG_ID=" + ORG_ID.ToString() + " AND BRANCH_ID='" + EscapeQuotes(BRANCH_ID) + "' AND SUB_PRODUCT_CODE='" + EscapeQuotes(SUB_PRODUCT_CODE) + "' AND CLAIM_NO='" + EscapeQuotes(CLAIM_NO) + "' and APPLICATION_ID='" + EscapeQuotes(APPLICATION_ID) + "' ";
            DB.ExecuteDML(query, command);
        }

        /// <summary>
        /// Doubles every single quote, so a'b becomes a''b; null is returned as null and then joins
        /// the text as an empty string.
        /// </summary>
        private static string EscapeQuotes(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
