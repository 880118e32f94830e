/*
 * Before a client header record is saved, builds a where clause from the record's ORG_ID and
 * CLIENT_CODE. It passes that clause, with key column HEADER_ID and table
 * GLAS_CLIENT_RECORDS_HEADER_T, to EffectiveDateService.UpdateEndDateonPreviousRecord on the same
 * command.
 */
using System;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.Setups;

namespace FenleRex.WelneLix.Services {
    public class DBServiceChildClientSetupEffectiveFrom : DBService {
        public override void BeforeSave(SaveDataModel record, OracleCommand command) {
            string KeyCond = " where ORG_ID='" + EscapeSqlValue(GetColumnValue(record, "ORG_ID")) + "' and CLIENT_CODE='" + EscapeSqlValue(GetColumnValue(record, "CLIENT_CODE")) + "'";
            string keyCol = "HEADER_ID";
            string tableName = "GLAS_CLIENT_RECORDS_HEADER_T";
            new EffectiveDateService().UpdateEndDateonPreviousRecord(KeyCond, keyCol, tableName, record, command);
        }

        /// <summary>
        /// Doubles single quotes so values stay inside their quoted literals.
        /// </summary>
        private static string EscapeSqlValue(string value) {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
