/*
 * Keeps three child lists of a sub class (factors, clauses and charges) in step with the values
 * sent from the form. Each save method deletes every row of its table for the record's ORG_ID,
 * B_CLASS_CODE and SUB_CLASS_CODE. It then inserts one row per value, stamped with the creation
 * time and the current user. AfterSave and AfterUpdate run all three methods the same way on the
 * caller's command. Either way, the stored lists end up equal to the arrays sent, whether the
 * parent row is new or edited.
 */
using System;
using System.Linq;
using System.Web;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildSubClassFactorMapping : DBService
    {
        /// <summary>
        /// Replaces the factor list with record.MappingValues1. The delete runs first and
        /// unconditionally, so a null or empty array leaves the sub class with no factors. For
        /// example, ['F1','F2'] gives one delete and two inserts. Duplicate entries in the array
        /// are inserted as separate rows. The variable deleteQuery is reused to hold each insert
        /// statement.
        /// </summary>
        public void SaveFactorMapping(SaveDataModel record, OracleCommand command)
        {
            ////***************to insert sysdate instead of literal(due to multidatase support)*************//
            string currentdatesyntax = DBSyntax.GetSysdateSyntax();

            //***************delete existing class mapping for this category*******************//
            string deleteQuery = "delete from TK_SUB_CLASS_FACTORS_T where ";
            deleteQuery += " ORG_ID='" + SqlText.Literal(GetColumnValue(record, "ORG_ID")) + "' ";
            deleteQuery += " and  B_CLASS_CODE='" + SqlText.Literal(GetColumnValue(record, "B_CLASS_CODE")) + "' ";
            deleteQuery += " and  SUB_CLASS_CODE='" + SqlText.Literal(GetColumnValue(record, "SUB_CLASS_CODE")) + "' ";
            DB.ExecuteDML(deleteQuery, command);

            //***************insert new class mapping for this category*******************//
            string[] factorValues = record.MappingValues1;
            // Null and empty arrays both skip the loop, and the earlier delete has already cleared
            // the old rows.
            if (factorValues != null && factorValues.Length > 0)
            {
                for (int i = 0; i < factorValues.Length; i++)
                {
                    deleteQuery = "insert into TK_SUB_CLASS_FACTORS_T (";
                    deleteQuery += "ORG_ID";
                    deleteQuery += ",B_CLASS_CODE";
                    deleteQuery += ",SUB_CLASS_CODE";
                    deleteQuery += ",FACTOR_CODE";
                    deleteQuery += ",CREATION_DATE";
                    deleteQuery += ",CREATED_BY";
                    deleteQuery += ") values (";

                    deleteQuery = deleteQuery + "'" + SqlText.Literal(GetColumnValue(record, "ORG_ID")) + "'";
                    deleteQuery = deleteQuery + ", '" + SqlText.Literal(GetColumnValue(record, "B_CLASS_CODE")) + "'";
                    deleteQuery = deleteQuery + ", '" + SqlText.Literal(GetColumnValue(record, "SUB_CLASS_CODE")) + "'";
                    // A null entry is stored as an empty code, and single quotes are doubled so
                    // the value stays inside its SQL literal.
                    deleteQuery = deleteQuery + ", '" + (factorValues[i] ?? "").Replace("'", "''") + "'";
                    // Inserted without quotes because it is SQL syntax for the database's current
                    // date, not a value.
                    deleteQuery = deleteQuery + ", " + currentdatesyntax;
                    deleteQuery = deleteQuery + ", '" + UserGlobals.GetUserName() + "'";
                    deleteQuery += ")";
                    DB.ExecuteDML(deleteQuery, command);
                }
            }
        }

        /// <summary>
        /// Same delete-then-insert pattern as SaveFactorMapping, applied to TK_SUB_CLASS_CLAUSES_T
        /// with the codes in record.MappingValues2. Null or empty input clears the clause list.
        /// </summary>
        public void SaveClauseMapping(SaveDataModel record, OracleCommand command)
        {
            ////***************to insert sysdate instead of literal(due to multidatase support)*************//
            string currentdatesyntax = DBSyntax.GetSysdateSyntax();

            //***************delete existing class mapping for this category*******************//
            string deleteQuery = "delete from TK_SUB_CLASS_CLAUSES_T where ";
            deleteQuery += " ORG_ID='" + SqlText.Literal(GetColumnValue(record, "ORG_ID")) + "' ";
            deleteQuery += " and  B_CLASS_CODE='" + SqlText.Literal(GetColumnValue(record, "B_CLASS_CODE")) + "' ";
            deleteQuery += " and  SUB_CLASS_CODE='" + SqlText.Literal(GetColumnValue(record, "SUB_CLASS_CODE")) + "' ";
            DB.ExecuteDML(deleteQuery, command);

            //***************insert new class mapping for this category*******************//
            string[] pCode = record.MappingValues2;
            if (pCode != null && pCode.Length > 0)
            {
                for (int i = 0; i < pCode.Length; i++)
                {
                    deleteQuery = "insert into TK_SUB_CLASS_CLAUSES_T (";
                    deleteQuery += "ORG_ID";
                    deleteQuery += ",B_CLASS_CODE";
                    deleteQuery += ",SUB_CLASS_CODE";
                    deleteQuery += ",CLAUSE_CODE";
                    deleteQuery += ",CREATION_DATE";
                    deleteQuery += ",CREATED_BY";
                    deleteQuery += ") values (";

                    deleteQuery = deleteQuery + "'" + SqlText.Literal(GetColumnValue(record, "ORG_ID")) + "'";
                    deleteQuery = deleteQuery + ", '" + SqlText.Literal(GetColumnValue(record, "B_CLASS_CODE")) + "'";
                    deleteQuery = deleteQuery + ", '" + SqlText.Literal(GetColumnValue(record, "SUB_CLASS_CODE")) + "'";
                    // Null codes become empty strings and quotes are doubled, as in the factor
                    // inserts.
                    deleteQuery = deleteQuery + ", '" + (pCode[i] ?? "").Replace("'", "''") + "'";
                    deleteQuery = deleteQuery + ", " + currentdatesyntax;
                    deleteQuery = deleteQuery + ", '" + UserGlobals.GetUserName() + "'";
                    deleteQuery += ")";
                    DB.ExecuteDML(deleteQuery, command);
                }
            }
        }

        /// <summary>
        /// Same pattern again for TK_SUB_CLASS_CHARGES_T, fed by record.MappingValues3. Each array
        /// entry becomes one CHARGE_CODE row.
        /// </summary>
        public void SaveChargeMapping(SaveDataModel record, OracleCommand command)
        {
            ////***************to insert sysdate instead of literal(due to multidatase support)*************//
            string currentdatesyntax = DBSyntax.GetSysdateSyntax();

            //***************delete existing class mapping for this category*******************//
            string deleteQuery = "delete from TK_SUB_CLASS_CHARGES_T where ";
            deleteQuery += " ORG_ID='" + SqlText.Literal(GetColumnValue(record, "ORG_ID")) + "' ";
            deleteQuery += " and  B_CLASS_CODE='" + SqlText.Literal(GetColumnValue(record, "B_CLASS_CODE")) + "' ";
            deleteQuery += " and  SUB_CLASS_CODE='" + SqlText.Literal(GetColumnValue(record, "SUB_CLASS_CODE")) + "' ";
            DB.ExecuteDML(deleteQuery, command);

            //***************insert new class mapping for this category*******************//
            string[] ChargCode = record.MappingValues3;
            if (ChargCode != null && ChargCode.Length > 0)
            {
                for (int i = 0; i < ChargCode.Length; i++)
                {
                    deleteQuery = "insert into TK_SUB_CLASS_CHARGES_T (";
                    deleteQuery += "ORG_ID";
                    deleteQuery += ",B_CLASS_CODE";
                    deleteQuery += ",SUB_CLASS_CODE";
                    deleteQuery += ",CHARGE_CODE";
                    deleteQuery += ",CREATION_DATE";
                    deleteQuery += ",CREATED_BY";
                    deleteQuery += ") values (";

                    deleteQuery = deleteQuery + "'" + SqlText.Literal(GetColumnValue(record, "ORG_ID")) + "'";
                    deleteQuery = deleteQuery + ", '" + SqlText.Literal(GetColumnValue(record, "B_CLASS_CODE")) + "'";
                    deleteQuery = deleteQuery + ", '" + SqlText.Literal(GetColumnValue(record, "SUB_CLASS_CODE")) + "'";
                    deleteQuery = deleteQuery + ", '" + (ChargCode[i] ?? "").Replace("'", "''") + "'";
                    deleteQuery = deleteQuery + ", " + currentdatesyntax;
                    deleteQuery = deleteQuery + ", '" + UserGlobals.GetUserName() + "'";
                    deleteQuery += ")";
                    DB.ExecuteDML(deleteQuery, command);
                }
            }
        }

        /// <summary>
        /// Runs after the parent row is written, so the three lists are rebuilt against keys that
        /// now exist. All deletes and inserts go through the caller's command, so any transaction
        /// that command carries covers them as well.
        /// </summary>
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            SaveFactorMapping(record, command);
            SaveClauseMapping(record, command);
            SaveChargeMapping(record, command);
        }

        /// <summary>
        /// Identical to AfterSave. Because each method deletes before inserting, an update replaces
        /// the lists instead of adding to them.
        /// </summary>
        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            SaveFactorMapping(record, command);
            SaveClauseMapping(record, command);
            SaveChargeMapping(record, command);
        }
    }
}
