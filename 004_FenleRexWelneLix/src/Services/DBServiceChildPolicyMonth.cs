/*
 * Refuses an update that would leave a second open period for the same document. Inserts go
 * straight to the base hook. On update, a record whose STATUS is "O" is checked by counting other
 * rows in TK_DOC_HEADER_MONTH_T that share its org, branch, product, document, issue, endorsement
 * and application key and are also open. Any match throws. The count runs on the caller's
 * connection and transaction.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System.Data;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildPolicyMonth : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            base.BeforeSave(record, command);
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            string STATUS = GetColumnValue(record, "STATUS");

            // Records that are not open skip the check, so closing a month or saving a closed one
            // goes through.
            if (STATUS == "O")
            {
                string ORG_ID = GetColumnValue(record, "ORG_ID");
                string BRANCH_ID = GetColumnValue(record, "BRANCH_ID");
                string TAKAFUL_TYPE = GetColumnValue(record, "TAKAFUL_TYPE");
                string PRODUCT_CODE = GetColumnValue(record, "PRODUCT_CODE");
                string SUB_PRODUCT_CODE = GetColumnValue(record, "SUB_PRODUCT_CODE");
                string ISSUE_COUNT = GetColumnValue(record, "ISSUE_COUNT");
                string DOCUMENT_TYPE = GetColumnValue(record, "DOCUMENT_TYPE");
                string DOCUMENT_NO = GetColumnValue(record, "DOCUMENT_NO");
                string RECORD_TYPE = GetColumnValue(record, "RECORD_TYPE");
                string DOCUMENT_YEAR = GetColumnValue(record, "DOCUMENT_YEAR");
                string ENDORSEMENT_NO = GetColumnValue(record, "ENDORSEMENT_NO");
                string APPLICATION_ID = GetColumnValue(record, "APPLICATION_ID");
                string MONTH_ID = GetColumnValue(record, "MONTH_ID");



                string sql = "select COUNT(*) from  TK_DOC_HEADER_MONTH_T where ORG_ID=:p0 AND BRANCH_ID=:p1 AND PRODUCT_CODE=:p2 AND SUB_PRODUCT_CODE=:p3 AND TAKAFUL_TYPE=:p4 AND DOCUMENT_TYPE=:p5 AND DOCUMENT_NO=:p6" +
                    " AND RECORD_TYPE=:p7 AND DOCUMENT_YEAR=:p8 AND ISSUE_COUNT=:p9 AND ENDORSEMENT_NO=:p10 AND APPLICATION_ID=:p11 AND STATUS='O'";

                // Values are bound in order to :p0 through :p12. This array must follow the
                // placeholder order in the SQL, not the order in which the columns were read.
                string[] values = { ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, MONTH_ID };
                // The month being updated is excluded, so an open month saved again is not its own open period.
                if (!string.IsNullOrEmpty(MONTH_ID))
                    sql += " AND MONTH_ID<>:p12";
                else
                    System.Array.Resize(ref values, values.Length - 1);

                // COUNT(*) always returns one row. For example, one other open month for the key
                // gives 1, and the update is refused.
                int i = System.Convert.ToInt32(ExecuteBoundQuery(command, sql, values).Rows[0][0].ToString());
                if (i > 0)
                    throw new CustomException("There is already an open period exist.");

            }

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
