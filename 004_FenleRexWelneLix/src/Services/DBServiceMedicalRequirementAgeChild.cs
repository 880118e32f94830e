/*
 * Keeps the age slabs in GLAS_TREATY_REQ_DTL_MAP_T consistent within one ORG_ID, TREATY_CODE,
 * TREATY_DETAIL_CODE, HD_CODE and UW_CODE group. Before an insert or update, it rejects a slab
 * whose AGE_TO equals an existing one or is lower than any existing AGE_TO, so slabs can only be
 * appended in rising order. After an insert it sets the new row's AGE_FROM to one more than the
 * highest lower AGE_TO, so each slab starts right after the previous one ends. Every query runs on
 * the caller's OracleCommand.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceMedicalRequirementAgeChild : DBService
    {
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            // Runs after the insert because the update finds the new row by DTL_CODE, so that row
            // must already exist.
            UpdateAgeFrom(record, command);
        }

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            // The exact-duplicate check runs first, so a value that equals one slab and is also
            // below another reports "This Combination already exists".
            CheckForSameCombination(record, command);
            CheckForBiggerSlab(record, command);
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            // Update mode excludes the row's own DTL_CODE, so its stored AGE_TO does not count
            // against it.
            CheckForSameCombination(record, command, true);
            CheckForBiggerSlab(record, command, true);
        }

        /// <summary>
        /// Returns the start age for a slab: the highest AGE_TO in the group that is below the
        /// record's AGE_TO, plus one. Example: existing AGE_TO values of 20 and 40 with a record
        /// AGE_TO of 60 give a MAX of 40, so the result is 41. With no lower slab, the query's
        /// fallback to 0 makes the result 1.
        /// </summary>
        public int PreviousAgeFrom(int RATE_CODE, SaveDataModel record, OracleCommand command)
        {
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")), new OracleParameter("TREATY_CODE", GetColumnValue(record, "TREATY_CODE")), new OracleParameter("TREATY_DETAIL_CODE", GetColumnValue(record, "TREATY_DETAIL_CODE")), new OracleParameter("HD_CODE", GetColumnValue(record, "HD_CODE")) };

            StringBuilder sqlString = new StringBuilder("select " + DBSyntax.NVL + "(MAX(AGE_TO), 0)   AGE_TO from GLAS_TREATY_REQ_DTL_MAP_T  ");
            sqlString.Append(DB.GetWhereFromParam(parameters));
            List<OracleParameter> queryParameters = new List<OracleParameter>(parameters);
            sqlString.Append(" and AGE_TO < :AGE_TO");
            queryParameters.Add(new OracleParameter("AGE_TO", GetColumnValue(record, "AGE_TO")));
            sqlString.Append(" AND UW_CODE= :UW_CODE ");
            queryParameters.Add(new OracleParameter("UW_CODE", GetColumnValue(record, "UW_CODE")));
            DataTable dt1 = DB.ExecuteQuery(sqlString.ToString(), queryParameters.ToArray(), command);

            if (dt1.Rows.Count > 0)
            {
                // The MAX value must parse as an Int32, or Convert.ToInt32 throws.
                return Convert.ToInt32(dt1.Rows[0][0].ToString()) + 1;
            }
            else
                return 0;
        }

        private void UpdateAgeFrom(SaveDataModel record, OracleCommand command)
        {
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")), new OracleParameter("TREATY_CODE", GetColumnValue(record, "TREATY_CODE")), new OracleParameter("TREATY_DETAIL_CODE", GetColumnValue(record, "TREATY_DETAIL_CODE")), new OracleParameter("HD_CODE", GetColumnValue(record, "HD_CODE")) };
            // record.MaxValue is matched against DTL_CODE in the update below to reach the row
            // just inserted. It must be numeric for Convert.ToInt32 to succeed.
            string UW_CODE = record.MaxValue.ToString() ?? "";
            int RATE_CODE = PreviousAgeFrom(Convert.ToInt32(UW_CODE), record, command);

            StringBuilder sqlString = new StringBuilder(" Update GLAS_TREATY_REQ_DTL_MAP_T");
            sqlString.Append(" Set AGE_FROM ='").Append(RATE_CODE).Append("'");

            sqlString.Append(DB.GetWhereFromParam(parameters));
            // DTL_CODE narrows the update to the single row that was just inserted within the key
            // group.
            sqlString.Append(" AND DTL_CODE=").Append(UW_CODE);
            DB.ExecuteDML(sqlString.ToString(), parameters, command);

        }

        /// <summary>
        /// Counts the slabs in the group whose AGE_TO exceeds the record's; any count above zero
        /// throws. Example: with slabs ending at 40 and 60, a new AGE_TO of 50 counts 1 and is
        /// rejected, while 70 counts 0 and passes.
        /// </summary>
        private void CheckForBiggerSlab(SaveDataModel record, OracleCommand command, bool UpdateMode = false)
        {
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")), new OracleParameter("TREATY_CODE", GetColumnValue(record, "TREATY_CODE")), new OracleParameter("TREATY_DETAIL_CODE", GetColumnValue(record, "TREATY_DETAIL_CODE")), new OracleParameter("HD_CODE", GetColumnValue(record, "HD_CODE")) };
            StringBuilder sqlString = new StringBuilder("select count(*) ROWCOUNT from GLAS_TREATY_REQ_DTL_MAP_T  ");
            sqlString.Append(DB.GetWhereFromParam(parameters));
            List<OracleParameter> queryParameters = new List<OracleParameter>(parameters);
            sqlString.Append(" and AGE_TO > :AGE_TO");
            queryParameters.Add(new OracleParameter("AGE_TO", GetColumnValue(record, "AGE_TO")));
            sqlString.Append(" AND UW_CODE= :UW_CODE ");
            queryParameters.Add(new OracleParameter("UW_CODE", GetColumnValue(record, "UW_CODE")));
            if (UpdateMode)
            {
                sqlString.Append(" and DTL_CODE != :DTL_CODE");
                queryParameters.Add(new OracleParameter("DTL_CODE", GetColumnValue(record, "DTL_CODE")));
            }
            DataTable dt = DB.ExecuteQuery(sqlString.ToString(), queryParameters.ToArray(), command);
            if (dt.Rows.Count > 0)
            {

                // count(*) always returns one row, so the decision rests on the value being "0",
                // not on the row count.
                if (dt.Rows[0]["ROWCOUNT"].ToString() != "0")
                {
                    throw new CustomException("Bigger slab already exists");
                }

            }

        }

        /// <summary>
        /// Throws when another slab in the group already has exactly this AGE_TO; any returned row
        /// is enough.
        /// </summary>
        private void CheckForSameCombination(SaveDataModel record, OracleCommand command, bool UpdateMode = false)
        {
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")), new OracleParameter("TREATY_CODE", GetColumnValue(record, "TREATY_CODE")), new OracleParameter("TREATY_DETAIL_CODE", GetColumnValue(record, "TREATY_DETAIL_CODE")), new OracleParameter("HD_CODE", GetColumnValue(record, "HD_CODE")) };
            StringBuilder sqlString = new StringBuilder("select *   from GLAS_TREATY_REQ_DTL_MAP_T  ");
            sqlString.Append(DB.GetWhereFromParam(parameters));
            List<OracleParameter> queryParameters = new List<OracleParameter>(parameters);
            sqlString.Append(" and AGE_TO = :AGE_TO");
            queryParameters.Add(new OracleParameter("AGE_TO", GetColumnValue(record, "AGE_TO")));
            sqlString.Append(" AND UW_CODE= :UW_CODE ");
            queryParameters.Add(new OracleParameter("UW_CODE", GetColumnValue(record, "UW_CODE")));
            if (UpdateMode)
            {
                sqlString.Append(" and DTL_CODE != :DTL_CODE");
                queryParameters.Add(new OracleParameter("DTL_CODE", GetColumnValue(record, "DTL_CODE")));
            }
            DataTable dt = DB.ExecuteQuery(sqlString.ToString(), queryParameters.ToArray(), command);
            if (dt.Rows.Count > 0)
            {

                throw new CustomException("This Combination already exists ");

            }
        }
    }
}
