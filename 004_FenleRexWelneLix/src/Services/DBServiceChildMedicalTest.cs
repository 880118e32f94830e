/*
 * Keeps MEDICAL_TEST_TARIFF_T from holding a second test code with the same MEDICAL_TEST_NAME and
 * EFFECTIVE_DATE_CODE within an ORG_ID, checking on both save and update.
 */
using System.Data;
using System.Linq;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System;
namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildMedicalTest: FenleRex.DordaTia.Services.DBService
    {
        /// <summary>
        /// Null becomes an empty string and single quotes are doubled for the quoted SQL literal.
        /// </summary>
        private string SqlValue(SaveDataModel record, string columnName)
        {
            return (GetColumnValue(record, columnName) ?? "").ToString().Replace("'", "''");
        }
        /// <summary>
        /// A name may repeat across different EFFECTIVE_DATE_CODE values; only a match on org, name
        /// and effective date under another MEDICAL_TEST_CODE counts and throws, so an update of
        /// the same code passes.
        /// </summary>
        public void CheckForDuplicateMedicalTest(SaveDataModel record, OracleCommand command)
        {
            string query = " select count(*) from MEDICAL_TEST_TARIFF_T ";
            query += " where ORG_ID='" + SqlValue(record, "ORG_ID") + "' ";
            query += " and MEDICAL_TEST_NAME='" + SqlValue(record, "MEDICAL_TEST_NAME") + "' ";
            query += " and EFFECTIVE_DATE_CODE='" + SqlValue(record, "EFFECTIVE_DATE_CODE") + "' ";
            query += " and MEDICAL_TEST_CODE<>'" + SqlValue(record, "MEDICAL_TEST_CODE") + "' ";

            DataTable dataTable = DB.ExecuteQuery(query, command);

            if (Convert.ToInt32(dataTable.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("Medical Service already exists. Please add some other service.");
            }
        }
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckForDuplicateMedicalTest(record, command);
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            CheckForDuplicateMedicalTest(record, command);
        }
    }
}
