/*
 * Guards and distributes claim reserves. Before a reserve row is saved or updated, RESERVE_AMOUNT
 * is checked against the sum of CLAIM_AMOUNT over all benefits of the claim. It is checked on its
 * own, then as the sum of other reserves for the same benefit and assessment, then as their
 * combined total. After a save, one distribution row per benefit of the claim is inserted into
 * TK_CLAIM_RESERVE_BEN_DIST_T, each with BENEFIT_AMOUNT 0 and its own RESERVE_DIST_ID.
 * GetBenefits, GetTotalBenefitClaimAmount and GetPreviouslySavedReserveAmount supply the rows and
 * sums that both paths use.
 */
using System;
using System.Data;
using System.Linq;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services {
    public class DBServiceChildClaimReserve : DBService {
        public override void BeforeSave(SaveDataModel record, OracleCommand command) {
            ValidateReserveAmountBeforeSaving(record, command, 's');
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command) {
            ValidateReserveAmountBeforeSaving(record, command, 'u');
        }
        /// <summary>
        /// Worked example: benefits with claim amounts 500 and 300 give a ceiling of 800, and other
        /// reserves for this benefit and assessment total 600. Entering 250 makes 850 and is
        /// rejected by the third check, while entering 200 makes exactly 800 and passes. Every
        /// numeric column is parsed with Convert.ToInt32, so null gives 0 and fractional or
        /// non-numeric text throws FormatException.
        /// </summary>
        public void ValidateReserveAmountBeforeSaving(SaveDataModel record, OracleCommand command, char verificationType) {
            int orgId = Convert.ToInt32(GetColumnValue(record, "ORG_ID"));
            string branchId = GetColumnValue(record, "BRANCH_ID");
            string subProductCode = GetColumnValue(record, "SUB_PRODUCT_CODE");
            string claimNo = GetColumnValue(record, "CLAIM_NO");
            string reserveId = GetColumnValue(record, "RESERVE_ID");
            int reserveAmount = Convert.ToInt32(GetColumnValue(record, "RESERVE_AMOUNT"));
            int BENEFIT_CODE = Convert.ToInt32(GetColumnValue(record, "BENEFIT_CODE"));
            int ASSESSMENT_ID = Convert.ToInt32(GetColumnValue(record, "ASSESSMENT_ID"));

            // The ceiling spans every benefit of the claim, not only BENEFIT_CODE, because
            // GetTotalBenefitClaimAmount filters by the claim key alone.
            int totalBenefitClaimAmount = GetTotalBenefitClaimAmount(orgId, branchId,
                 claimNo, subProductCode);

            // Passing reserveId excludes this reserve from the sum, so an update does not count
            // its own earlier amount twice.
            int previousSavedReserveAmount = GetPreviouslySavedReserveAmount(orgId, branchId,
                            claimNo, subProductCode, reserveId, BENEFIT_CODE, ASSESSMENT_ID);
            int totalReserveAmount = previousSavedReserveAmount + reserveAmount;

            // Each comparison is strict, so amounts equal to the ceiling are accepted.
            if (reserveAmount > totalBenefitClaimAmount) {
                throw new CustomException("Entered Reserve Amount is greater than Benefit Claim Amount. It must be smaller than or equal to Total Benefit Claim Amount.");
            }
            if (previousSavedReserveAmount > totalBenefitClaimAmount) {
                throw new CustomException("Sum of previously save Benefit Claim Amount is greater tha Benefit Claim Amount.");
            }

            if (totalReserveAmount > totalBenefitClaimAmount) {
                throw new CustomException("The sum of entered Reserve Amount and Previously saved Reserve amount is greateer than the Benefit Claim Amount.");
            }
        }

        /// <summary>
        /// Inserts one distribution row per benefit of the claim for the reserve just saved, and
        /// none when the claim has no benefits; the inserts run through the passed command.
        /// </summary>
        public override void AfterSave(SaveDataModel record, OracleCommand command) {
            string systemDateTime = DBSyntax.GetSysdateSyntax();
            int reserveId = Convert.ToInt32(GetColumnValue(record, "RESERVE_ID"));
            int orgId = Convert.ToInt32(GetColumnValue(record, "ORG_ID"));
            string branchId = GetColumnValue(record, "BRANCH_ID");
            string sub_product_code = GetColumnValue(record, "SUB_PRODUCT_CODE");
            string claimNo = GetColumnValue(record, "CLAIM_NO");
            string applicationId = GetColumnValue(record, "APPLICATION_ID");
            string insertQry = string.Empty;
            DataRowCollection rows = GetBenefits(orgId, branchId, claimNo, sub_product_code);
            if (rows.Count > 0) {
                int reserveDistId = 0;
                foreach (DataRow item in rows) {
                    // IsNull turns a missing maximum into 0, so the first distribution row of a
                    // reserve gets id 1.
                    string reserveDistSql = "select " + DBSyntax.IsNull("max(RESERVE_DIST_ID)", "0") + "+1 from TK_CLAIM_RESERVE_BEN_DIST_T where ORG_ID=:ORG_ID"
                        + " and BRANCH_ID=:BRANCH_ID"
                        + " and SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE and CLAIM_NO=:CLAIM_NO"
                        + " and RESERVE_ID=:RESERVE_ID";
                    OracleParameter[] distParams = { new OracleParameter("ORG_ID", orgId),
                                                     new OracleParameter("BRANCH_ID", branchId),
                                                     new OracleParameter("SUB_PRODUCT_CODE", sub_product_code),
                                                     new OracleParameter("CLAIM_NO", claimNo),
                                                     new OracleParameter("RESERVE_ID", reserveId)};
                    // The id is read once for the first benefit; later benefits count on from it.
                    if (reserveDistId == 0) {
                        // Example: with an existing maximum of 3 for this reserve, three benefits
                        // receive ids 4, 5 and 6.
                        reserveDistId = Convert.ToInt32(DB.ExecuteQuery(reserveDistSql, distParams).Rows[0][0].ToString());
                    } else {
                        reserveDistId++;
                    }

                    insertQry = "insert into TK_CLAIM_RESERVE_BEN_DIST_T(";
                    insertQry += "ORG_ID, BRANCH_ID, SUB_PRODUCT_CODE, CLAIM_NO, RESERVE_ID, BENEFIT_CODE, RESERVE_DIST_ID, BENEFIT_AMOUNT,APPLICATION_ID,  CREATED_BY,CREATION_DATE) ";
                    insertQry += "values(" + orgId;
                    // Text values are escaped and quoted, while orgId and reserveId are integers
                    // appended as they are.
                    insertQry += ",'" + EscapeSqlValue(branchId) + "'";
                    insertQry += ",'" + EscapeSqlValue(sub_product_code) + "'";
                    insertQry += ",'" + EscapeSqlValue(claimNo) + "'";
                    insertQry += "," + reserveId;
                    // Column 0 is BENEFIT_CODE, the only column GetBenefits selects; rows arrive
                    // ordered by benefit code, so the ids rise in that order.
                    insertQry += "," + Convert.ToInt32(item.ItemArray[0].ToString()).ToString();
                    insertQry += "," + reserveDistId.ToString();
                    // BENEFIT_AMOUNT starts at 0 for every benefit; the reserve amount itself is
                    // not split here.
                    insertQry += ",0";
                    insertQry += ",'" + EscapeSqlValue(applicationId) + "'";
                    insertQry += ",'" + EscapeSqlValue(UserGlobals.GetUserName()) + "'";
                    // The sysdate syntax goes in unquoted so the database supplies the creation
                    // time.
                    insertQry += "," + systemDateTime + ")";
                    DB.ExecuteDML(insertQry, command);
                }
            }
        }

        /// <summary>
        /// Returns the benefit codes of one claim in ascending order, or an empty collection when
        /// the claim has none.
        /// </summary>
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
        /// Sums CLAIM_AMOUNT over every benefit row of the claim, and an empty result gives 0. Each
        /// value goes through Convert.ToInt32 on its text form, so a fractional or null amount
        /// throws.
        /// </summary>
        public int GetTotalBenefitClaimAmount(int orgId, string branchId, string claimNo, string subProductCode) {
            string qry = "select CLAIM_AMOUNT ";
            qry += " from TK_CLAIM_BENEFITS_T a";
            qry += " where a.ORG_ID=:ORG_ID ";
            qry += " and a.BRANCH_ID=:BRANCH_ID ";
            qry += " and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ";
            qry += " and a.CLAIM_NO=:CLAIM_NO ";
            OracleParameter[] orclParams = { new OracleParameter("ORG_ID", orgId),
                                             new OracleParameter("BRANCH_ID", branchId),
                                             new OracleParameter("SUB_PRODUCT_CODE", subProductCode),
                                             new OracleParameter("CLAIM_NO", claimNo)};
            DataRowCollection rows = DB.ExecuteQuery(qry, orclParams).Rows;
            int totalReserveAmount = 0;

            if (rows.Count > 0) {
                for (int i = 0; i < rows.Count; i++) {
                    totalReserveAmount = totalReserveAmount + Convert.ToInt32(rows[i][0].ToString());
                }
            }
            return totalReserveAmount;
        }

        /// <summary>
        /// Sums RESERVE_AMOUNT of the other reserves on this claim for the same benefit and
        /// assessment. The RESERVE_ID filter leaves out the row being saved, and no match gives 0.
        /// The benefit and assessment codes are bound as strings.
        /// </summary>
        public int GetPreviouslySavedReserveAmount(int orgId, string branchId, string claimNo, string subProductCode, string reserveId, int BENEFIT_CODE, int ASSESSMENT_ID) {
            string qry = "select RESERVE_AMOUNT ";
            qry += " from TK_CLAIM_RESERVE_T a";
            qry += " where a.ORG_ID=:ORG_ID ";
            qry += " and a.BRANCH_ID=:BRANCH_ID ";
            qry += " and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ";
            qry += " and a.CLAIM_NO=:CLAIM_NO and a.RESERVE_ID!=:RESERVE_ID";
            qry += " and a.BENEFIT_CODE=:BENEFIT_CODE ";
            qry += " and a.ASSESSMENT_ID=:ASSESSMENT_ID ";
            OracleParameter[] orclParams = { new OracleParameter("ORG_ID", orgId),
                                             new OracleParameter("BRANCH_ID", branchId),
                                             new OracleParameter("SUB_PRODUCT_CODE", subProductCode),
                                             new OracleParameter("CLAIM_NO", claimNo),
                                             new OracleParameter("RESERVE_ID", reserveId),
                                             new OracleParameter("BENEFIT_CODE", BENEFIT_CODE.ToString()),
                                             new OracleParameter("ASSESSMENT_ID", ASSESSMENT_ID.ToString())};

            DataRowCollection rows = DB.ExecuteQuery(qry, orclParams).Rows;
            int totalReserveAmount = 0;

            if (rows.Count > 0) {
                for (int i = 0; i < rows.Count; i++) {
                    totalReserveAmount = totalReserveAmount + Convert.ToInt32(rows[i][0].ToString());
                }
            }
            return totalReserveAmount;
        }

        /// <summary>
        /// Doubles each single quote so a'b becomes a''b and stays inside its quoted literal; null
        /// is returned as null.
        /// </summary>
        private static string EscapeSqlValue(string value) {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
