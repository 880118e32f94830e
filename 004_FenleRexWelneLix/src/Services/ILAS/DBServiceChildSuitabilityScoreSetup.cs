/*
 * Fills in SCORE_FROM on a new suitability score row so that it starts one above the highest
 * SCORE_TO already stored for the same org, which makes each score band follow on from the last.
 * The value is written into the record before the insert and replaces whatever was entered.
 * Updates do nothing here, so SCORE_FROM is only set on insert.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;

namespace FenleRex.WelneLix.Services.ILAS
{
    public class DBServiceChildSuitabilityScoreSetup : DBService
    {
        #region public override void BeforeSave(SaveDataModel record)

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            SetScoreFromValue(record, command);
        }
        #endregion

        public void SetScoreFromValue(SaveDataModel record, OracleCommand command)
        {
            // NVL(MAX(SCORE_TO)+1,0) gives 0 when the org has no rows, since MAX is then null. If
            // the highest SCORE_TO is 40, it gives 41.
            StringBuilder stQuery = new StringBuilder("select NVL(MAX(SCORE_TO)+1,0) SCORE_FROM from SUITABILITY_SCORE_LABELING_T ");
            stQuery.Append(" Where  ");

            stQuery.Append(" ORG_ID= '").Append((GetColumnValue(record, "ORG_ID") ?? string.Empty).Replace("'", "''")).Append("'");
         
            DataTable dtCount = DB.ExecuteQuery(stQuery.ToString(), command);
            // An aggregate without GROUP BY always returns exactly one row, so this branch is
            // always taken.
            if (dtCount.Rows.Count > 0)
            {
                int SCORE_FROM = Convert.ToInt32(dtCount.Rows[0][0]);
                // Stored as text because record columns are set through strings.
                base.SetColumnValue(record, "SCORE_FROM", SCORE_FROM.ToString());
            }
        }

        #region public override void BeforeUpdate(SaveDataModel record)
        /// <summary>
        /// BeforeUpdate trigger
        /// </summary>
        /// <param name="record">SaveDataModel</param>
        /// <param name="command">OracleCommand</param>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
        }
        #endregion
    }
}
