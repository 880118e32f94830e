/*
 * Stops a group health sub-benefit from being saved when the same document already maps that
 * benefit, plan and sub-benefit. BeforeSave runs one count query on GHAS_DOC_SUB_BENEFIT_MAP_T and
 * throws if any matching row exists. The check runs on save only, not on update.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Linq;
using System.Text;
using System.Data;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Services.CyveNo;
namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildGHSubBenefits : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ValidateSubBenefitExist(record, command);
        }
        public void ValidateSubBenefitExist(SaveDataModel record, OracleCommand command)
        {
            StringBuilder Qry = new StringBuilder(" select count(*) from GHAS_DOC_SUB_BENEFIT_MAP_T " );
            Qry.Append(" Where  ");
            Qry.Append(PMDService.GetDocPK(record));
            // GH_BENEFIT_CODE, PLAN_CODE and SUB_BEN_CODE are placed in quotes with their single
            // quotes doubled, and all three must match together.
            Qry.Append(" AND GH_BENEFIT_CODE= '").Append(EscapeSql(GetColumnValue(record, "GH_BENEFIT_CODE"))).Append("'  ");
            Qry.Append(" AND PLAN_CODE='").Append(EscapeSql(GetColumnValue(record, "PLAN_CODE"))).Append("'");
            Qry.Append(" AND SUB_BEN_CODE='").Append(EscapeSql(GetColumnValue(record, "SUB_BEN_CODE"))).Append("'");

            DataTable dt = DB.ExecuteQuery(Qry.ToString(), command);
            // A count query returns one row, so the result depends only on whether the count is
            // above zero.
            if (dt.Rows.Count > 0)
            {
                if (Convert.ToInt32(dt.Rows[0][0].ToString()) > 0)
                    throw new CustomException("Sub Benefit already exist");
            }


        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal; null stays
        /// null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value?.Replace("'", "''");
        }

    }
}
