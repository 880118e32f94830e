/*
 * Keeps benefit rate rows in GLAS_TREATY_BENEFIT_RATES_T unique on organisation, treaty, treaty
 * detail, benefit, ACTIVE, GENDER and SMOKER_TYPE. Both hooks throw CustomException when another
 * row matches all of these values. ACTIVE is part of the match, so a row that differs only in
 * ACTIVE does not block.
 */
using System.Linq;
using FenleRex.DordaTia.Services;
using FenleRex.WelneLix.Services.CyveNo;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services;
using System.Data;
using FenleRex.BelvaVia.Utils;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildFlatAmountSlab : DBService
    {
        /// <summary>
        /// Excluding the record's own RATE_CODE lets an edited row keep its combination; only a
        /// different rate row with the same seven values is rejected.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            string SQL = " select *   from GLAS_TREATY_BENEFIT_RATES_T  ";
            SQL += " Where  ";
            SQL = SQL + " Org_ID=:ORG_ID  ";
            SQL = SQL + " AND TREATY_CODE=:TREATY_CODE  ";
            SQL = SQL + " AND TREATY_DETAIL_CODE= :TREATY_DETAIL_CODE  ";
            SQL = SQL + " AND BENEFIT_CODE= :BENEFIT_CODE  ";
            SQL = SQL + " and RATE_CODE ! = :RATE_CODE";
            SQL = SQL + " and ACTIVE = :ACTIVE";
            SQL = SQL + " and GENDER = :GENDER";
            SQL = SQL + " and SMOKER_TYPE = :SMOKER_TYPE";
            OracleParameter[] parameters = GetParameters(record, "ORG_ID", "TREATY_CODE", "TREATY_DETAIL_CODE", "BENEFIT_CODE", "RATE_CODE", "ACTIVE", "GENDER", "SMOKER_TYPE");

            DataTable dt = DB.ExecuteQuery(SQL, parameters, command);
            if (dt.Rows.Count > 0)
            {
                throw new CustomException("This Combination already exists ");
            }
        }

        /// <summary>
        /// On insert there is no row of its own to exclude, so any existing row matching all seven
        /// values rejects the save.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            string SQL = " select *   from GLAS_TREATY_BENEFIT_RATES_T  ";
            SQL += " Where  ";
            SQL = SQL + " Org_ID=:ORG_ID  ";
            SQL = SQL + " AND TREATY_CODE=:TREATY_CODE  ";
            SQL = SQL + " AND TREATY_DETAIL_CODE= :TREATY_DETAIL_CODE  ";
            SQL = SQL + " AND BENEFIT_CODE= :BENEFIT_CODE  ";
            SQL = SQL + " and ACTIVE = :ACTIVE";
            SQL = SQL + " and GENDER = :GENDER";
            SQL = SQL + " and SMOKER_TYPE = :SMOKER_TYPE";
            OracleParameter[] parameters = GetParameters(record, "ORG_ID", "TREATY_CODE", "TREATY_DETAIL_CODE", "BENEFIT_CODE", "ACTIVE", "GENDER", "SMOKER_TYPE");

            DataTable dt = DB.ExecuteQuery(SQL, parameters, command);
            if (dt.Rows.Count > 0)
            {
                throw new CustomException("This Combination already exists ");
            }
        }
    }
}
