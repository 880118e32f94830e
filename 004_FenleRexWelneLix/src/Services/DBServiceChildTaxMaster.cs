/*
 * Keeps TAX_NAME unique within a REGIME_ID in GL_TAX_SETUP_T, ignoring case. Any matching row
 * throws with the Tax_Name_Exists label text, and the update hook also leaves out the row being
 * edited.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildTaxMaster : DBService
    {
        private static string SqlValue(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            // The input is trimmed and uppercased, then compared with UPPER(TAX_NAME); for
            // example, 'vat ' matches a stored 'VAT'.
            var query = "select TAX_NAME from GL_TAX_SETUP_T where UPPER(TAX_NAME)='" + SqlValue(GetColumnValue(record, "TAX_NAME").Trim().ToUpper()) + "' AND REGIME_id='" + SqlValue(GetColumnValue(record, "REGIME_ID")) + "'";
            var dataTable = DB.ExecuteQuery(query);
            if (dataTable.Rows.Count > 0)
            {
                throw new CustomException(FenleRex.WelneLix.Labels.Setups.TaxtSetup.Tax_Name_Exists);
            }
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            // The row's own TAX_CODE is excluded so an unchanged name does not match itself. Here
            // the column is trimmed as well as uppercased before the comparison.
            var query = "select TAX_NAME from GL_TAX_SETUP_T where trim(UPPER(TAX_NAME))='" + SqlValue(GetColumnValue(record, "TAX_NAME").Trim().ToUpper()) + "' and TAX_CODE !='" + SqlValue(GetColumnValue(record, "TAX_CODE")) + "' and REGIME_iD='" + SqlValue(GetColumnValue(record, "REGIME_ID")) + "'";
            var dataTable = DB.ExecuteQuery(query);
            if (dataTable.Rows.Count > 0)
            {
                throw new CustomException(FenleRex.WelneLix.Labels.Setups.TaxtSetup.Tax_Name_Exists);
            }
        }
    }
}
