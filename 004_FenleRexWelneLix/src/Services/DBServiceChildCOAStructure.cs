/*
 * Enforces on both insert and update that a chart-of-accounts level's LEVEL_LENGTH is strictly
 * greater than the LEVEL_LENGTH of the level numbered one below it in the same ORG_ID; the two
 * hooks run the same check.
 */
using System;
using System.Data;
using System.Linq;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services {
    public class DBServiceChildCOAStructure : DBService {

        public override void BeforeSave(SaveDataModel record, OracleCommand command) {
            string qry = "Select LEVEL_LENGTH from COA_LEVEL_DEFINITION_T where org_id =:ORG_ID And LEVEL_ID = :LEVEL_ID";
            // LEVEL_ID minus one selects the preceding level; Int32.Parse throws if LEVEL_ID is
            // empty or not numeric.
            OracleParameter[] orclParams = { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")),
                                             new OracleParameter("LEVEL_ID", Int32.Parse(GetColumnValue(record, "LEVEL_ID")) - 1)};
            DataTable dt = DB.ExecuteQuery(qry, orclParams);
            // No row means there is no preceding level, as for the first level, so any length is
            // accepted.
            if (dt.Rows.Count > 0) {
                // Example: a previous length of 2 with a new length of 2 is rejected, while a new
                // length of 3 passes.
                if (Int32.Parse(dt.Rows[0]["LEVEL_LENGTH"].ToString())>=Int32.Parse(GetColumnValue(record, "LEVEL_LENGTH"))) {
                    throw new CustomException("Level Lenght must be greater than previous level's level length");
                }
            }
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command) {
            string qry = "Select LEVEL_LENGTH from COA_LEVEL_DEFINITION_T where org_id =:ORG_ID And LEVEL_ID = :LEVEL_ID";
            OracleParameter[] orclParams = { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")),
                                             new OracleParameter("LEVEL_ID", Int32.Parse(GetColumnValue(record, "LEVEL_ID")) - 1)};
            DataTable dt =DB.ExecuteQuery(qry, orclParams);
            if (dt.Rows.Count > 0) {
                if (Int32.Parse(dt.Rows[0]["LEVEL_LENGTH"].ToString()) >= Int32.Parse(GetColumnValue(record, "LEVEL_LENGTH"))) {
                    throw new CustomException("Level Lenght must be greater than previous level's level length");
                }
            }
        }
    }
}
