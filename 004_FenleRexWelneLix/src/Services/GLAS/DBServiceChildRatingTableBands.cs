/*
 * Before a rating-table band is deleted, its rows in IL_RATING_TABLE_DETAIL_T are removed, matched
 * on org, main and sub product, rate id, band id and benefit code. Each key passes through ToInt32
 * before it is placed in the statement, so all six are written as numbers.
 */
using System.Linq;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services.GLAS
{
    public class DBServiceChildRatingTableBands : DBService
    {
        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {

            // All six conditions are joined with AND, so only details of this one band and benefit
            // are removed.
            string deleteQuery = "delete from IL_RATING_TABLE_DETAIL_T where ORG_ID =" + GetColumnValue(record, "ORG_ID").ToInt32();
            deleteQuery += " and SUB_PRODUCT_CODE =" + GetColumnValue(record, "SUB_PRODUCT_CODE").ToInt32() + " ";
            deleteQuery += " and MAIN_PRODUCT_CODE =" + GetColumnValue(record, "MAIN_PRODUCT_CODE").ToInt32();
            deleteQuery += " and HD_RATE_ID =" + GetColumnValue(record, "HD_RATE_ID").ToInt32();
            deleteQuery += " and HD_RATE_BAND_ID =" + GetColumnValue(record, "HD_RATE_BAND_ID").ToInt32();
            deleteQuery += " and BENEFIT_CODE =" + GetColumnValue(record, "BENEFIT_CODE").ToInt32() + " ";

            FenleRex.DordaTia.Utils.DB.ExecuteDML(deleteQuery, command);
        }
    }
}
