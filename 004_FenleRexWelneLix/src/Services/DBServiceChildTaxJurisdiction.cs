/*
 * Prevents two tax jurisdictions with the same description under one ORG_ID, REGIME_ID and
 * TAX_CODE in GL_TAX_JURISDICTION_SETUP_T. Save and update run the same lookup, and the update
 * also leaves out the row's own JURISDICTION_ID. Any match throws with the
 * Jurisdiction_Name_Exists label text.
 */
using System;
using System.Linq;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildTaxJurisdiction : DBService
    {
        private static string SqlValue(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            // The description is matched ignoring case and surrounding spaces, with trim and
            // upper-casing applied to both the column and the input; for example, ' North '
            // matches 'NORTH'. TAX_CODE is trimmed and uppercased on the input side only.
            var query = "select TAX_CODE from GL_TAX_JURISDICTION_SETUP_T where  ORG_ID='" + SqlValue(GetColumnValue(record, "ORG_ID")) +
                        "' and REGIME_ID='" + SqlValue(GetColumnValue(record, "REGIME_ID")) + "' and TAX_CODE ='" + SqlValue(GetColumnValue(record, "TAX_CODE").Trim().ToUpper()) +
                        "' AND trim(Upper(JURISDICTION_DESCRIPTION))='" + SqlValue(GetColumnValue(record, "JURISDICTION_DESCRIPTION").ToUpper().Trim()) + "'";
            var dataTable = DB.ExecuteQuery(query);
            if (dataTable.Rows.Count > 0)
            {
                throw new CustomException(FenleRex.WelneLix.Labels.Setups.TaxtSetup.Jurisdiction_Name_Exists);
            }
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            // Excluding the current JURISDICTION_ID lets a record be saved again with its own
            // description.
            var query = "select TAX_CODE from GL_TAX_JURISDICTION_SETUP_T where  ORG_ID='" + SqlValue(GetColumnValue(record, "ORG_ID")) +
                       "' and REGIME_ID='" + SqlValue(GetColumnValue(record, "REGIME_ID")) + "' and JURISDICTION_ID !='" + SqlValue(GetColumnValue(record, "JURISDICTION_ID")) + "' and TAX_CODE ='" + SqlValue(GetColumnValue(record, "TAX_CODE").Trim().ToUpper()) +
                       "' AND trim(Upper(JURISDICTION_DESCRIPTION))='" + SqlValue(GetColumnValue(record, "JURISDICTION_DESCRIPTION").ToUpper().Trim()) + "'";
            var dataTable = DB.ExecuteQuery(query);
            if (dataTable.Rows.Count > 0)
            {
                throw new CustomException(FenleRex.WelneLix.Labels.Setups.TaxtSetup.Jurisdiction_Name_Exists);
            }
        }
    }
}
