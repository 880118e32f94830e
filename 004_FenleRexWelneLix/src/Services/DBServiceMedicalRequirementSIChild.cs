/*
 * Applies the same slab rules to sum-insured ranges in GLAS_TREATY_REQ_MAP_T, grouped by ORG_ID,
 * TREATY_CODE, TREATY_DETAIL_CODE and UNDWT_BASIS. Before an insert or update, a SUM_INSURED_TO
 * that equals an existing one or is below any existing one is rejected, so ranges are appended in
 * rising order. After an insert, the new row's SUM_INSURED_FROM is set to one more than the
 * highest lower SUM_INSURED_TO. The checks leave HD_CODE out of the group, but the after-insert
 * update uses HD_CODE to pick out the single new row.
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
    public class DBServiceMedicalRequirementSIChild : DBService
    {
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            // Must follow the insert because the target row is found by its HD_CODE.
            UpdateSumAssuredFrom(record, command);
        }

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {

            // The duplicate check runs first, so its message is the one shown when both rules
            // fail.
            CheckForSameCombination(record, command);
            CheckForBiggerSlab(record, command);
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            // Update mode excludes the row's own HD_CODE from both checks.
            CheckForSameCombination(record, command, true);
            CheckForBiggerSlab(record, command, true);
        }

        private void UpdateSumAssuredFrom(SaveDataModel record, OracleCommand command)
        {
            // record.MaxValue is taken as the HD_CODE of the row just inserted. It serves both as
            // the key in the update and as the argument to PReviousSumInsuredFrom, and it must be
            // numeric for Convert.ToInt32.
            string HD_CODE = record.MaxValue.ToString() ?? "";
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")), new OracleParameter("TREATY_CODE", GetColumnValue(record, "TREATY_CODE")), new OracleParameter("TREATY_DETAIL_CODE", GetColumnValue(record, "TREATY_DETAIL_CODE")), new OracleParameter("HD_CODE", HD_CODE) };

            // Example: existing ranges end at 100000 and 250000 and the new row's SUM_INSURED_TO
            // is 500000, so the highest lower value is 250000 and SUM_INSURED_FROM becomes 250001.
            int SUM_INSURE_FROM = PReviousSumInsuredFrom(Convert.ToInt32(HD_CODE), record, command);

            StringBuilder sqlString = new StringBuilder(" Update GLAS_TREATY_REQ_MAP_T");
            sqlString.Append(" Set SUM_INSURED_FROM ='").Append(SUM_INSURE_FROM).Append("'");

            sqlString.Append(DB.GetWhereFromParam(parameters));
            List<OracleParameter> queryParameters = new List<OracleParameter>(parameters);
            // The basis filter is added on top of the key clause, so the update only matches a row
            // with the record's UNDWT_BASIS.
            sqlString.Append(" and UNDWT_BASIS =:UNDWT_BASIS");
            queryParameters.Add(new OracleParameter("UNDWT_BASIS", GetColumnValue(record, "UNDWT_BASIS")));
            DB.ExecuteDML(sqlString.ToString(), queryParameters.ToArray(), command);

        }

        /// <summary>
        /// Counts the ranges for the group and basis whose SUM_INSURED_TO exceeds the record's; a
        /// nonzero count throws. Example: if a range ending at 250000 exists, a new SUM_INSURED_TO
        /// of 200000 is rejected.
        /// </summary>
        private void CheckForBiggerSlab(SaveDataModel record, OracleCommand command, bool UpdateMode = false)
        {
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")), new OracleParameter("TREATY_CODE", GetColumnValue(record, "TREATY_CODE")), new OracleParameter("TREATY_DETAIL_CODE", GetColumnValue(record, "TREATY_DETAIL_CODE")) };
            StringBuilder sqlString = new StringBuilder("select count(*) ROWCOUNT from GLAS_TREATY_REQ_MAP_T  ");
            sqlString.Append(DB.GetWhereFromParam(parameters));
            List<OracleParameter> queryParameters = new List<OracleParameter>(parameters);
            sqlString.Append(" and SUM_INSURED_TO > :SUM_INSURED_TO");
            queryParameters.Add(new OracleParameter("SUM_INSURED_TO", GetColumnValue(record, "SUM_INSURED_TO")));
            sqlString.Append(" and UNDWT_BASIS =:UNDWT_BASIS");
            queryParameters.Add(new OracleParameter("UNDWT_BASIS", GetColumnValue(record, "UNDWT_BASIS")));
            if (UpdateMode)
            {
                sqlString.Append(" and HD_CODE != :HD_CODE");
                queryParameters.Add(new OracleParameter("HD_CODE", GetColumnValue(record, "HD_CODE")));
            }
            DataTable dt = DB.ExecuteQuery(sqlString.ToString(), queryParameters.ToArray(), command);
            if (dt.Rows.Count > 0)
            {

                // count(*) yields one row in every case, so only its value, compared as the text
                // "0", decides.
                if (dt.Rows[0]["ROWCOUNT"].ToString() != "0")
                {
                    throw new CustomException("Bigger slab already exists");
                }

            }

        }

        /// <summary>
        /// Rejects a second range with the same SUM_INSURED_TO in the same group and basis; any
        /// returned row throws.
        /// </summary>
        private void CheckForSameCombination(SaveDataModel record, OracleCommand command, bool UpdateMode = false)
        {
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")), new OracleParameter("TREATY_CODE", GetColumnValue(record, "TREATY_CODE")), new OracleParameter("TREATY_DETAIL_CODE", GetColumnValue(record, "TREATY_DETAIL_CODE")) };
            StringBuilder sqlString = new StringBuilder("select *   from GLAS_TREATY_REQ_MAP_T  ");
            sqlString.Append(DB.GetWhereFromParam(parameters));
            List<OracleParameter> queryParameters = new List<OracleParameter>(parameters);
            sqlString.Append(" and SUM_INSURED_TO = :SUM_INSURED_TO");
            queryParameters.Add(new OracleParameter("SUM_INSURED_TO", GetColumnValue(record, "SUM_INSURED_TO")));
            sqlString.Append(" and UNDWT_BASIS =:UNDWT_BASIS");
            queryParameters.Add(new OracleParameter("UNDWT_BASIS", GetColumnValue(record, "UNDWT_BASIS")));
            if (UpdateMode)
            {
                sqlString.Append(" and HD_CODE != :HD_CODE");
                queryParameters.Add(new OracleParameter("HD_CODE", GetColumnValue(record, "HD_CODE")));
            }
            DataTable dt = DB.ExecuteQuery(sqlString.ToString(), queryParameters.ToArray(), command);
            if (dt.Rows.Count > 0)
            {

                throw new CustomException("This Combination already exists ");

            }
        }

        /// <summary>
        /// Returns the highest SUM_INSURED_TO below the record's value, plus one. When no lower
        /// range exists, the fallback of 0 makes the result 1. The maximum must be a whole number
        /// within Int32 range, or Convert.ToInt32 throws.
        /// </summary>
        public int PReviousSumInsuredFrom(int RATE_CODE, SaveDataModel record, OracleCommand command)
        {
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")), new OracleParameter("TREATY_CODE", GetColumnValue(record, "TREATY_CODE")), new OracleParameter("TREATY_DETAIL_CODE", GetColumnValue(record, "TREATY_DETAIL_CODE")) };
            StringBuilder sqlString = new StringBuilder("select " + DBSyntax.NVL + "(MAX(SUM_INSURED_TO), 0)   SUM_INSURED_TO from GLAS_TREATY_REQ_MAP_T  ");
            sqlString.Append(DB.GetWhereFromParam(parameters));
            List<OracleParameter> queryParameters = new List<OracleParameter>(parameters);
            sqlString.Append(" and SUM_INSURED_TO < :SUM_INSURED_TO");
            queryParameters.Add(new OracleParameter("SUM_INSURED_TO", GetColumnValue(record, "SUM_INSURED_TO")));
            sqlString.Append(" and UNDWT_BASIS =:UNDWT_BASIS");
            queryParameters.Add(new OracleParameter("UNDWT_BASIS", GetColumnValue(record, "UNDWT_BASIS")));
            DataTable dt1 = DB.ExecuteQuery(sqlString.ToString(), queryParameters.ToArray(), command);

            if (dt1.Rows.Count > 0)
            {
                return Convert.ToInt32(dt1.Rows[0][0].ToString()) + 1;
            }
            else
                return 0;
        }
    }
}
