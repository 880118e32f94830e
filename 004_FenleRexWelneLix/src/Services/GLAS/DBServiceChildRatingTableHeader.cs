/*
 * Before a rating-table header is deleted, all its bands in IL_RATING_TABLE_BANDS_T are removed,
 * matched on org, main and sub product and rate id, each written as an integer. The bands are
 * removed by one direct statement, not row by row.
 */
using System.Linq;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.BelvaVia.Models;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services.GLAS
{
    public class DBServiceChildRatingTableHeader : DBService
    {
        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            
            // No band id is in the condition, so every band under this rate id goes.
            string deleteQuery = "delete from IL_RATING_TABLE_BANDS_T where ORG_ID =" + GetColumnValue(record, "ORG_ID").ToInt32();
            deleteQuery += " and SUB_PRODUCT_CODE =" + GetColumnValue(record, "SUB_PRODUCT_CODE").ToInt32() + " ";
            deleteQuery += " and MAIN_PRODUCT_CODE =" + GetColumnValue(record, "MAIN_PRODUCT_CODE").ToInt32();
            deleteQuery += " and HD_RATE_ID =" + GetColumnValue(record, "HD_RATE_ID").ToInt32();
            
            FenleRex.DordaTia.Utils.DB.ExecuteDML(deleteQuery, command);
        }
    }
}
