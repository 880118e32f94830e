/*
 * Rejects an objective mapping when the same plan already has another mapping of the same
 * OBJECIVE_TYPE in the same organisation. GetCount runs that count as a bound query on the
 * caller's connection and transaction, and BeforeSave throws on any result above zero. Only
 * inserts go through this check.
 */
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Models;
using Oracle.ManagedDataAccess.Client;
using FenleRex.BelvaVia.Utils;
using System.Data;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildPlanObjectiveMapping : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            if (GetCount(record, command) > 0)
                throw new CustomException("Can't contain same objective twice");
        }

        public int GetCount(SaveDataModel record, OracleCommand command)
        {
            string ORG_ID = GetColumnValue(record, "ORG_ID");
            string PLAN_SETUP_ID = GetColumnValue(record, "PLAN_SETUP_ID");
            string OBJECIVE_TYPE = GetColumnValue(record, "OBJECIVE_TYPE");
            string MAPPING_ID = GetColumnValue(record, "MAPPING_ID");

            // MAPPING_ID!=:p3 keeps the record's own row out of the count, so only other mappings
            // of the same type count as duplicates.
            string sql = "SELECT count(*) FROM HR_PLAN_OBJETIVE_MAPPING_T where org_id=:p0 and plan_setup_id=:p1 and OBJECIVE_TYPE=:p2 AND MAPPING_ID!=:p3";
            // count(*) always returns a single row, so Rows[0][0] exists even when nothing
            // matches.
            return System.Convert.ToInt32(ExecuteBoundQuery(command, sql, ORG_ID, PLAN_SETUP_ID, OBJECIVE_TYPE, MAPPING_ID).Rows[0][0].ToString());
        }

        private static DataTable ExecuteBoundQuery(OracleCommand command, string sql, params string[] values)
        {
            using (OracleCommand query = new OracleCommand(sql, command.Connection))
            {
                query.Transaction = command.Transaction;
                for (int i = 0; i < values.Length; i++)
                    query.Parameters.Add(new OracleParameter("p" + i, (object)values[i] ?? System.DBNull.Value));
                DataTable table = new DataTable();
                using (OracleDataAdapter adapter = new OracleDataAdapter(query))
                    adapter.Fill(table);
                return table;
            }
        }
    }
}
