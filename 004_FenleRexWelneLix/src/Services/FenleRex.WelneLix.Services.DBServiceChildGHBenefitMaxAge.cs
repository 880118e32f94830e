/*
 * On insert and on update, rejects a benefit age limit row when GHAS_DOC_BEN_AGE_LIMIT_T already
 * holds, for the same document condition from CyveNo.PMDService.GetDocPK, PLAN_CODE and
 * GH_BENEFIT_CODE, a row with the same RELATION but another DETAIL_CODE. Each relation thus has
 * one age limit per plan benefit.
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
    public class DBServiceChildGHBenefitMaxAge : DBService
    {

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ValidateRelationWiseMaxAge(record, command);
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            ValidateRelationWiseMaxAge(record, command);
        }
        

        public void ValidateRelationWiseMaxAge(SaveDataModel record, OracleCommand command)
        {
            string planCode = GetColumnValue(record, "PLAN_CODE")?.Replace("'", "''");
            string ghBenefitCode = GetColumnValue(record, "GH_BENEFIT_CODE")?.Replace("'", "''");
            string detailCode = GetColumnValue(record, "DETAIL_CODE")?.Replace("'", "''");
            string relation = GetColumnValue(record, "RELATION")?.Replace("'", "''");
            StringBuilder qGetCount = new StringBuilder("select count(*) from GHAS_DOC_BEN_AGE_LIMIT_T where ");
            qGetCount.Append(CyveNo.PMDService.GetDocPK(record));
            // Excluding the record's own DETAIL_CODE lets an update match nothing but others;
            // updating detail "D1" with relation "SPOUSE" fails only if another detail such as
            // "D2" already uses "SPOUSE".
            qGetCount.Append(" and PLAN_CODE='" + planCode + "' and GH_BENEFIT_CODE='" + ghBenefitCode + "' and DETAIL_CODE<>'" + detailCode + "' and RELATION='" + relation + "'");
            DataTable dt = DB.ExecuteQuery(qGetCount.ToString(), command);
            if (dt.Rows[0][0].ToString().ToInt32() > 0)
            {
                throw new CustomException("Relation already exists.");
            }
        }
    }
}
