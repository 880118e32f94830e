/*
 * Rejects saving or updating a claim reopen reason whose TITLE is already used in the same ORG_ID
 * by a different CLAIM_REOPEN_CODE.
 */
using System;
using System.Data;
using System.Linq;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services {
    public class DBServiceChildClaimReopenReason : DBService {
        public void CheckForDuplicateClaimReopen(SaveDataModel record, OracleCommand command) {


            string qry = " select count(*) from CLAIM_REOPEN_REASON_SETUP_T ";
            qry = qry + " where ORG_ID='" + EscapeSqlValue(GetColumnValue(record, "ORG_ID")) + "' ";
            qry = qry + " and TITLE='" + EscapeSqlValue(GetColumnValue(record, "TITLE")) + "' ";
            // Leaving out the record's own code lets an update keep its current title while still
            // catching a clash with any other code.
            qry = qry + " and CLAIM_REOPEN_CODE<>'" + EscapeSqlValue(GetColumnValue(record, "CLAIM_REOPEN_CODE")) + "' ";
            DataTable dt = DB.ExecuteQuery(qry,command);
            // count(*) always returns one row, so Rows[0][0] exists; any count above zero is a
            // clash.
            if (Convert.ToInt32(dt.Rows[0][0].ToString()) > 0) {
                throw new CustomException("Title already exists. Please enter some other title.");
            }
        }
        public override void BeforeSave(SaveDataModel record, OracleCommand command) {
            CheckForDuplicateClaimReopen(record, command);
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command) {
            CheckForDuplicateClaimReopen(record, command);
        }

        /// <summary>
        /// Doubles single quotes so a value such as a'b stays inside the quoted literal.
        /// </summary>
        private static string EscapeSqlValue(string value) {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
