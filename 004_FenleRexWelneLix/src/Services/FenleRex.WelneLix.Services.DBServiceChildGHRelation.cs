/*
 * Keeps at most one relation per ORG_ID in GLAS_RELATION_SETUP_T marked SELF_RELATION 'Y'. When
 * the incoming record is flagged "Y" on insert or update, it counts other relation codes already
 * flagged and throws if any exist; records not flagged "Y" are never checked.
 */
using LinqToExcel;
using LinqToExcel.Domain;
using Oracle.ManagedDataAccess.Client;
using Oracle.ManagedDataAccess.Types;
using System;
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models;
using FenleRex.BelvaVia.Services;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildGHRelation : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)

        {
            ValidateMultipleSelfRelation(record, command);
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)

        {
            ValidateMultipleSelfRelation(record, command);
        }

        public void ValidateMultipleSelfRelation(SaveDataModel record, OracleCommand command)
        {
            string orgID = GetColumnValue(record, "ORG_ID")?.Replace("'", "''");
            string relationCode = GetColumnValue(record, "RELATION_CODE")?.Replace("'", "''");
            string SelfRelation = GetColumnValue(record, "SELF_RELATION");

            if (SelfRelation == "Y")
            {
                string qGetCount = " select count(*) from GLAS_RELATION_SETUP_T ";
                // Excluding the record's own RELATION_CODE lets an already-flagged self relation
                // be re-saved; saving "SELF" as Y fails when "SPOUSE" is already Y, while
                // re-saving "SELF" itself passes.
                qGetCount = qGetCount + " where  ORG_ID='" + orgID + "' and RELATION_CODE<> '" + relationCode + "' AND SELF_RELATION='Y'  ";
                DataTable dt = DB.ExecuteQuery(qGetCount, command);
                if (dt.Rows[0][0].ToString().ToInt32() > 0)
                {
                    throw new CustomException("Self is already defined. There can only be a single relation with Self Relation marked as Yes.");

                }
            }

        }
    }
}
