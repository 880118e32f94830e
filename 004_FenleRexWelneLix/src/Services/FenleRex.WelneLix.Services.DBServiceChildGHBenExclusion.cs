/*
 * Before a group health benefit exclusion is saved, counts GHAS_DOC_BEN_EXCLUSION_T rows for the
 * same document condition from CyveNo.PMDService.GetDocPK, GH_BENEFIT_CODE, EXCLUSION_CODE and
 * PLAN_CODE, and throws if any exist. The same exclusion may therefore repeat under a different
 * plan or benefit, but not twice under one pair.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models;
namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildGHBenExclusion : DBService
    {

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            string qGetCount = " select count(*) from GHAS_DOC_BEN_EXCLUSION_T ";
            qGetCount += " Where  ";
            qGetCount += CyveNo.PMDService.GetDocPK(record);
            qGetCount = qGetCount + " AND GH_BENEFIT_CODE= '" + GetColumnValue(record, "GH_BENEFIT_CODE")?.Replace("'", "''") + "'  ";
            qGetCount = qGetCount + " AND EXCLUSION_CODE= '" + GetColumnValue(record, "EXCLUSION_CODE")?.Replace("'", "''") + "'  ";
            qGetCount = qGetCount + " AND PLAN_CODE= '" + GetColumnValue(record, "PLAN_CODE")?.Replace("'", "''") + "'  ";

            DataTable dt = DB.ExecuteQuery(qGetCount, command);
            // Unlike the other mapping checks there is no row-count guard; count(*) always yields
            // one row, so Rows[0] is read directly.
            if (Convert.ToInt32(dt.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("This Exclusion already exists.");
            }
        }
    }
}
