/*
 * Rejects saving a claim retakaful row when CLAIM_RETAKAFUL_T already holds a row with the same
 * seven key values from the record. BeforeSave calls ValidateReTakafulExist, which counts matches
 * through the caller's OracleCommand and throws a CustomException on any match.
 */
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using System;
using System.Linq;
using System.Text;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildReTakaful : DBService
    {
        /// <summary>
        /// All seven columns must match for a row to count as existing, so a record that differs in
        /// any one of them, for example BRANCH_ID, passes. Values are bound as parameters exactly
        /// as read from the record, so their text must equal the stored values.
        /// </summary>
        public void ValidateReTakafulExist(SaveDataModel record, OracleCommand command)
        {
            // Extract data from the record
            string orgId = GetColumnValue(record, "ORG_ID");
            string claimNo = GetColumnValue(record, "CLAIM_NO");
            string treatyCode = GetColumnValue(record, "TREATY_CODE");
            string benefitCode = GetColumnValue(record, "BENEFIT_CODE");
            string subProductCode = GetColumnValue(record, "SUB_PRODUCT_CODE");
            string branchId = GetColumnValue(record, "BRANCH_ID");
            string applicationId = GetColumnValue(record, "APPLICATION_ID");

            // Construct the SQL query with named parameters
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT COUNT(*) FROM CLAIM_RETAKAFUL_T WHERE ");
            sql.Append("ORG_ID = :ORG_ID AND ");
            sql.Append("CLAIM_NO = :CLAIM_NO AND ");
            sql.Append("TREATY_CODE = :TREATY_CODE AND ");
            sql.Append("BENEFIT_CODE = :BENEFIT_CODE AND ");
            sql.Append("SUB_PRODUCT_CODE = :SUB_PRODUCT_CODE AND ");
            sql.Append("BRANCH_ID = :BRANCH_ID AND ");
            sql.Append("APPLICATION_ID = :APPLICATION_ID");

            string strQuery = sql.ToString();

            // Create parameters array with actual value
            var paramArray = new[] {
        new OracleParameter("ORG_ID",orgId),
        new OracleParameter("CLAIM_NO", claimNo),
        new OracleParameter("TREATY_CODE", treatyCode),
        new OracleParameter("BENEFIT_CODE", benefitCode),
        new OracleParameter("SUB_PRODUCT_CODE", subProductCode),
        new OracleParameter("BRANCH_ID", branchId),
        new OracleParameter("APPLICATION_ID", applicationId)
    };


            // count(*) returns exactly one row, so Rows[0][0] is always present, and any count
            // above zero, including 1, throws.
            if (Convert.ToInt32(DB.ExecuteQuery(strQuery, paramArray, command).Rows[0][0].ToString()) > 0)
                throw new CustomException("Record already exist");
        }

        /// <summary>
        /// The check runs only on save, because this class defines no update hook, so edited rows
        /// are not rechecked here.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ValidateReTakafulExist(record, command);
        }
    }
}
