/*
 * Before a row is saved into GLAS_SUB_PROD_REFUND_PREM_HD_T, builds a WHERE clause for the
 * record's ORG_ID, SUB_PRODUCT_CODE and MAIN_PRODUCT_CODE. It passes that clause, the HD_CODE
 * column and the table name to EffectiveDateService.UpdateEndDateonPreviousRecord along with the
 * caller's command.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildPremium: FenleRex.DordaTia.Services.DBService
    {
        private string SqlValue(SaveDataModel record, string columnName)
        {
            return (GetColumnValue(record, columnName) ?? "").ToString().Replace("'", "''");
        }
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            // The clause carries its own Where keyword, and each value is quote-doubled by
            // SqlValue.
            string where = " Where ORG_ID='" + SqlValue(record, "ORG_ID") + "' AND SUB_PRODUCT_CODE= '" + SqlValue(record, "SUB_PRODUCT_CODE") + "' AND MAIN_PRODUCT_CODE ='" + SqlValue(record, "MAIN_PRODUCT_CODE") + "'";
            string columnFilter = "HD_CODE";
            string tableName = "GLAS_SUB_PROD_REFUND_PREM_HD_T";

            new Setups.EffectiveDateService().UpdateEndDateonPreviousRecord(where, columnFilter, tableName, record, command);

        }
    }
}
