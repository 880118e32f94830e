/*
 * Before a medical entity category is mapped to a plan, counts GHAS_MED_ENTITY_PLAN_MAP_T rows for
 * the same document condition from CyveNo.PMDService.GetDocPK, PLAN_CODE and
 * MEDICAL_ENTITY_CATEGORY, and throws if any exist, so a category appears once per plan in a
 * document. Only inserts are checked.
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
    public class DBServiceChildGHMedEntity : DBService
    {

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ValidateAlreadyInserted(record, command);
        }

        public void ValidateAlreadyInserted(SaveDataModel record, OracleCommand command)
        {
            string planCode = GetColumnValue(record, "PLAN_CODE")?.Replace("'", "''");
            string medEntity = GetColumnValue(record, "MEDICAL_ENTITY_CATEGORY")?.Replace("'", "''");
            // Counting the column rather than rows gives the same result here, since the WHERE
            // clause already requires the column to equal the given category.
            StringBuilder qGetCount = new StringBuilder("select count(MEDICAL_ENTITY_CATEGORY) FROM GHAS_MED_ENTITY_PLAN_MAP_T WHERE ");
            qGetCount.Append(CyveNo.PMDService.GetDocPK(record));
            qGetCount.Append(" AND PLAN_CODE='" + planCode + "' AND MEDICAL_ENTITY_CATEGORY='" + medEntity+"'");
            DataTable dt = DB.ExecuteQuery(qGetCount.ToString(), command);
            if (dt.Rows[0][0].ToString().ToInt32() > 0)
            {
                throw new CustomException("This Medical Entity already exists.");
            }
        }
    }
}
