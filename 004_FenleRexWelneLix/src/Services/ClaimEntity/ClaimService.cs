/*
 * Generates claim numbers and reference strings from an Oracle database. The two max-number
 * methods run on a caller-supplied command, add one to the highest CLAIM_NO, and zero-pad the
 * result. The two reference builders join the organisation id, a branch short code looked up on
 * each call, and the model's claim number.
 */
using System;
using System.Linq;
using FenleRex.WelneLix.Models.Claim;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.ClaimEntity
{
    public class ClaimService
    {
        public string GetMaxClaimRegNo(string cond, OracleCommand comand, int numberLength = 0)
        {
            // cond is appended verbatim, so it must be empty or carry its own where clause.
            string sqlQuery = "select " + DBSyntax.IsNull("max(CLAIM_NO)", "0") + "+1 from CLAIM_REGISTRATION_T " + cond;
            string findMaxQuery = DB.ExecuteQuery(sqlQuery, comand).Rows[0][0].ToString();
            string zeroStr = "0000000000" + findMaxQuery;
            // Ten zeros are prefixed and the last numberLength characters kept, so a result of 42
            // with numberLength 6 gives "000042".
            return zeroStr.Substring(zeroStr.Length - numberLength);
        }

        public string GetRegNo(ClaimModel model) {
            return "C/Org-" + model.OrgId.ToString() + "/" + GetBranchShortCode(model.OrgId.ToString()??"", model.BranchId.ToString()??"") + "/" + model.ClaimNo;
        }

        public string GetBranchShortCode(string Org, string BranchCode) {
            // Single quotes are doubled so the values stay inside their SQL string literals.
            string query = "select BRANCH_SHORT_CODE from TK_BRANCH_SETUP_T where ORG_ID='" + (Org ?? "").Replace("'", "''") + "' and BRANCH_ID='" + (BranchCode ?? "").Replace("'", "''") + "' ";
            // Only the first matching row is read.
            return DB.ExecuteQuery(query).Rows[0][0].ToString();
        }


        public string GetMaxClaimProcNo(string cond, OracleCommand comand, int numberLength = 0)
        {
            // Same numbering as GetMaxClaimRegNo, over intimation records.
            string sqlQuery = "select " + DBSyntax.IsNull("max(CLAIM_NO)", "0") + "+1 from TK_CLAIM_INTIMATION_T " + cond;
            string findMaxQuery = DB.ExecuteQuery(sqlQuery, comand).Rows[0][0].ToString();
            string zeroStr = "0000000000" + findMaxQuery;
            return zeroStr.Substring(zeroStr.Length - numberLength);
        }

        public string GetRefNo(ClaimModel model)
        {
            // Same layout as GetRegNo, with the "CI" prefix.
            return "CI/Org-" + model.OrgId.ToString() + "/" + GetBranchShortCode(model.OrgId.ToString() ?? "", model.BranchId.ToString() ?? "") + "/" + model.ClaimNo;
        }
    }
}
