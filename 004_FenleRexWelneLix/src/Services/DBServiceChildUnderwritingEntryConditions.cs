/*
 * Guards condition rows of an underwriting document. An insert is rejected if
 * IL_DOC_CONDITIONS_MAP_T already holds the same CN_CODE under the document's where-condition, and
 * it is also checked with CheckForPosted. An update only runs CheckForPosted, so it does not check
 * for duplicates.
 */
using System;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Services;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildUnderwritingEntryConditions : DBService
    {

        public override void BeforeSave(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            var docObj = DocHeaderUtilityILAS.GetDocObjForDBService(record);
            var code = GetColumnValue(record, "CN_CODE");

            // Single quotes are doubled so the code stays inside the literal. The ?? "" turns a
            // null code into an empty string before Replace is called, so a null code cannot cause
            // a NullReferenceException there.
            var sql = "SELECT CN_CODE FROM IL_DOC_CONDITIONS_MAP_T " + docObj.GetWhereCond + " and CN_CODE = '" + (Convert.ToString(code) ?? "").Replace("'", "''") + "'" ;         

            var dt = DB.ExecuteQuery(sql, command);

            if (dt.Rows.Count > 0)
            {
                throw new CustomException("Condition already added.");
            }
            // The duplicate check comes before this call, so a repeated code reports "Condition
            // already added." even on a document that CheckForPosted would reject.
            DocHeaderUtilityILAS.CheckForPosted(docObj, command, true);
        }


        public override void BeforeUpdate(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            var docObj = DocHeaderUtilityILAS.GetDocObjForDBService(record);
            DocHeaderUtilityILAS.CheckForPosted(docObj, command, true);
        }
    }
}
