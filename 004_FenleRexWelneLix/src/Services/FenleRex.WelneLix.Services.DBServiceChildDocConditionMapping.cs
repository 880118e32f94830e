/*
 * Before a condition row is added to a document, counts GLAS_DOC_CONDITIONS_MAP_T rows matching
 * the condition text from CyveNo.PMDService.GetDocPK and the same CN_CODE, and throws if any
 * exist, so each condition code is mapped once per document. Only inserts are checked, through the
 * save's command.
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
    public class DBServiceChildDocConditionMapping : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ValidateConditionExist(record, command);
        }

        public void ValidateConditionExist(SaveDataModel record, OracleCommand command)
        {
            StringBuilder qGetCount = new StringBuilder(" select count(*) from GLAS_DOC_CONDITIONS_MAP_T ");
            qGetCount.Append(" Where  ");
            qGetCount.Append(CyveNo.PMDService.GetDocPK(record));
            qGetCount.Append(" AND CN_CODE= '").Append(GetColumnValue(record, "CN_CODE")?.Replace("'", "''")).Append("'  ");
            DataTable dt = DB.ExecuteQuery(qGetCount.ToString(), command);
            // If no row came back the check is skipped; a count of 0 lets the save go on.
            if (dt.Rows.Count > 0)
            {
                if (Convert.ToInt32(dt.Rows[0][0].ToString()) > 0)
                    throw new CustomException("Condition already exist");
            }
        }
    }
}
