/*
 * Blocks saving a commission setup header when another row in IL_SUB_PROD_COMM_SETUPHD_T has the
 * same org, main product, sub product, channel, model and effective start date. BeforeSave and
 * BeforeUpdate both call one shared check, and only the flag they pass differs. In update mode the
 * record's own HEADER_ID is left out, so an edited row never matches itself. The lookup runs
 * through the command passed in by the save pipeline and stops the save by throwing
 * CustomException.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.ILAS
{
    /// <summary>
    /// child trigger class
    /// </summary>
    public class DBServiceChildProductSetupCommissionWiseRatesChannelModel : DBService
    {
        #region public override void BeforeSave(SaveDataModel record)
        /// <summary>
        /// trigger function, before saving.
        /// </summary>
        /// <param name="record">meta info of record</param>
        /// <param name="command">current command</param>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            // Insert mode leaves no row out, so any existing header with the same keys and date
            // blocks the save.
            CheckEffectiveDateExists(record, false, command);
        }
        #endregion

        #region public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            // Update mode leaves out the row being edited, so saving an unchanged date on the same
            // header still passes.
            CheckEffectiveDateExists(record, true, command);
        }
        #endregion

        #region private void CheckEffectiveDateExists(SaveDataModel record, bool UpdateMode, OracleCommand command)
        private void CheckEffectiveDateExists(SaveDataModel record, bool UpdateMode, OracleCommand command)
        {
            // Each matching row returns only a constant, because the check needs only the row
            // count.
            StringBuilder stQuery = new StringBuilder("select 'y' from IL_SUB_PROD_COMM_SETUPHD_T ");
            stQuery.Append(" where ORG_ID='");
            // Each value has its single quotes doubled so an apostrophe stays inside the SQL
            // literal, and a null column becomes an empty literal.
            stQuery.Append((GetColumnValue(record, "ORG_ID") ?? string.Empty).Replace("'", "''"));
            stQuery.Append("' and MAIN_PRODUCT_CODE='");
            stQuery.Append((GetColumnValue(record, "MAIN_PRODUCT_CODE") ?? string.Empty).Replace("'", "''"));
            stQuery.Append("' and SUB_PRODUCT_CODE='");
            stQuery.Append((GetColumnValue(record, "SUB_PRODUCT_CODE") ?? string.Empty).Replace("'", "''"));
            stQuery.Append("' and CHANNEL_ID='");
            stQuery.Append((GetColumnValue(record, "CHANNEL_ID") ?? string.Empty).Replace("'", "''"));
            stQuery.Append("' and MODEL_ID='");
            stQuery.Append((GetColumnValue(record, "MODEL_ID") ?? string.Empty).Replace("'", "''"));
            // trunc drops the stored time of day, so any time on the same calendar day counts as a
            // match. The record's date text must follow DD_MM_YYYY, or to_date raises a database
            // error.
            stQuery.Append("' and trunc(EFFECTIVE_START_DATE) = to_date('");
            stQuery.Append((GetColumnValue(record, "EFFECTIVE_START_DATE") ?? string.Empty).Replace("'", "''"));
            stQuery.Append("','").Append(DateFormats.DD_MM_YYYY).Append("') ");
            if (UpdateMode)
            {
                stQuery.Append(" and HEADER_ID <> '");
                stQuery.Append((GetColumnValue(record, "HEADER_ID") ?? string.Empty).Replace("'", "''")).Append("'");
            }
            DataTable dtCount = DB.ExecuteQuery(stQuery.ToString(), command);
            if (dtCount.Rows.Count > 0)
            {
                // Zero matches let the save go ahead, and one or more matches abort it with this
                // message.
                throw new CustomException("Record with Effective Date " + GetColumnValue(record, "EFFECTIVE_START_DATE") + " already Exists, Please Enter Different Effective Date");
            }
        }
        #endregion
    }
}
