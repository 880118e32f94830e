/*
 * Before an expense margin is mapped to a document, counts GLAS_DOC_EXPENSE_MARGIN_T rows matching
 * the condition text from CyveNo.PMDService.GetDocPK and the same MARGIN_CODE, and throws if any
 * exist, so each margin code appears once per document. Only inserts are checked.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models;
namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildDocExpenseMarginMapping : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ValidateExpenseMarginExist(record, command);
        }

        public void ValidateExpenseMarginExist(SaveDataModel record, OracleCommand command)
        {
            StringBuilder qGetCount = new StringBuilder(" select count(*) from GLAS_DOC_EXPENSE_MARGIN_T ");
            qGetCount.Append(" Where  ");
            qGetCount.Append(CyveNo.PMDService.GetDocPK(record));
            qGetCount.Append(" AND MARGIN_CODE= '").Append(GetColumnValue(record, "MARGIN_CODE")?.Replace("'", "''")).Append("'  ");
            DataTable dt = DB.ExecuteQuery(qGetCount.ToString(), command);
            // An empty result skips the check; a count such as 1 throws "Expense Margin already
            // exist".
            if (dt.Rows.Count > 0)
            {
                if (Convert.ToInt32(dt.Rows[0][0].ToString()) > 0)
                    throw new CustomException("Expense Margin already exist");
            }
        }
    }
}
