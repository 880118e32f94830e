/*
 * Keeps DISPLAY_ORDER unique among plan benefit mappings that share an organisation, TP_ID and
 * branch, checking before both insert and update. CheckOrderExist counts the other mappings with
 * the same order through a bound query on the caller's transaction, and both hooks throw when any
 * exist.
 */
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Models;
using System.Data;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildPlanBenefitMapping : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            if (CheckOrderExist(record, command))
                throw new CustomException("Order already exist");
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            if (CheckOrderExist(record, command))
                throw new CustomException("Order already exist");
        }

        public bool CheckOrderExist(SaveDataModel record, OracleCommand command)
        {
            string ORG_ID = GetColumnValue(record, "ORG_ID");
            string TAKAFUL_TYPE_ID = GetColumnValue(record, "TP_ID");
            string PLAN_BENEFIT_MAPPING_ID = GetColumnValue(record, "PB_MAP_ID");
            string BRANCH_ID = GetColumnValue(record, "BRANCH_ID");
            string DISPLAY_ORDER = GetColumnValue(record, "DISPLAY_ORDER");

            // PB_MAP_ID!=:p3 leaves the record itself out, so saving a mapping without changing
            // its order does not clash with its own stored row.
            string sql = "select count(*) from PLAN_BENEFIT_MAPPING_T where ORG_ID=:p0 AND TP_ID=:p1 AND DISPLAY_ORDER=:p2 AND PB_MAP_ID!=:p3 AND BRANCH_ID=:p4";
            // Values must be passed in the order :p0 to :p4 appear in the SQL, with DISPLAY_ORDER
            // third and PB_MAP_ID fourth, because ExecuteBoundQuery names each parameter after its
            // position in the argument list.
            DataTable dt = ExecuteBoundQuery(command, sql, ORG_ID, TAKAFUL_TYPE_ID, DISPLAY_ORDER, PLAN_BENEFIT_MAPPING_ID, BRANCH_ID);
            int i = System.Convert.ToInt32(dt.Rows[0][0].ToString());

            // Record already exist with same org,takaful,order
            if (i > 0)
                return true;
            else
                return false;
        }

        private static DataTable ExecuteBoundQuery(OracleCommand command, string sql, params string[] values)
        {
            using (OracleCommand query = new OracleCommand(sql, command.Connection))
            {
                // Binding to the caller's transaction lets the count see rows written earlier on
                // that transaction.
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
