/*
 * Keeps the SUBLEDGER_FLAG of GL voucher detail rows in line with their sub-ledger entries. Saves
 * and updates first fill foreign-currency values. A save sets the flag to 'Y' on the rows that
 * record.ExtraClause selects, and a delete may set it back to 'N'.
 */
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models;
using FenleRex.BelvaVia.Services;
using FenleRex.BelvaVia.Utils;
using System.Dynamic;
using FenleRex.WelneLix.Services.GLApp;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildSubLedgerVoucher : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            AdviceHeaderUtility.SetForeignCurrencyValues(record, command);
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            AdviceHeaderUtility.SetForeignCurrencyValues(record, command);
        }
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            string updateSql;
            updateSql = " update GL_VOUCHER_DETAIL_T set SUBLEDGER_FLAG = 'Y' " + record.ExtraClause;
            DB.ExecuteDML(updateSql, command);
        }
        /// <summary>
        /// Builds a copy of the record without its first column and value; for example, columns
        /// [A,B,C] become [B,C]. The copy's ExtraClause is used both to count and to flag detail
        /// rows. The flag goes to 'N' only when that count is above 1, so a count of 0 or 1 leaves
        /// it unchanged. An empty Columns or Values array makes RemoveAt throw.
        /// </summary>
        public override void AfterDelete(SaveDataModel record, OracleCommand command)
        {
            var columns = record.Columns.ToList();
            columns.RemoveAt(0);

            var values = record.Values.ToList();
            values.RemoveAt(0);

            SaveDataModel record1 = new SaveDataModel();
            record1.Columns = columns.ToArray();
            record1.Values = values.ToArray();

            var sql = new StringBuilder("SELECT COUNT(*) FROM GL_VOUCHER_DETAIL_T ").Append(record1.ExtraClause);
            DataTable result = DB.ExecuteQuery(sql.ToString(), command);
            if (int.Parse(result.Rows[0][0].ToString()) > 1)
            {
                string updateSql;
                updateSql = " update GL_VOUCHER_DETAIL_T set SUBLEDGER_FLAG = 'N' " + record1.ExtraClause;
                DB.ExecuteDML(updateSql, command);
            }
        }
    }
}
