/*
 * After a salary slab is saved, sets its MIN_SALARY to one above the MAX_SALARY of the slab
 * numbered one lower for the same org and client, so consecutive slabs meet without gaps. The
 * first slab gets 0.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildSalarySLab : DBService
    {
        /// <summary>
        /// Looks up slab SLAB_CODE-1. For example, for new slab 3 whose slab 2 has MAX_SALARY
        /// 50000, the result is 50001. If no earlier slab exists, the result is 0.
        /// </summary>
        public int PreviousSalaryMax(int SLAB_CODE, SaveDataModel record, OracleCommand command)
        {

            string sql = "select MAX_SALARY  from GLAS_CLIENT_SALARY_SLAB_T  ";
            sql += " Where  ";
            sql += " Org_ID='" + Quote(GetColumnValue(record, "ORG_ID")) + "'  ";
            sql += " AND CLIENT_CODE= '" + Quote(GetColumnValue(record, "CLIENT_CODE")) + "'  ";
            sql += " and SLAB_CODE=" + (SLAB_CODE - 1);
            DataTable dt = DB.ExecuteQuery(sql, command);
            if (dt.Rows.Count > 0)
            {
                return Convert.ToInt32(dt.Rows[0][0].ToString()) + 1;
            }
            else
                return 0;
        }

        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {

            // record.MaxValue serves as the SLAB_CODE of the new row, both for the lookup and in
            // the WHERE clause below.
            string MaxValueStr = record.MaxValue.ToString() ?? "";

            int PreviousAgeToInt = PreviousSalaryMax(Convert.ToInt32(MaxValueStr), record, command);


            string sql = " Update GLAS_CLIENT_SALARY_SLAB_T";
            sql += " Set MIN_SALARY ='" + PreviousAgeToInt.ToString() + "'";
            sql += " Where Org_ID='" + Quote(GetColumnValue(record, "ORG_ID")) + "' AND CLIENT_CODE= '" + Quote(GetColumnValue(record, "CLIENT_CODE")) + "'";
            sql += " AND SLAB_CODE=" + MaxValueStr;
            DB.ExecuteDML(sql, command);
        }

        private static string Quote(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
