/*
 * Validates and prepares an attendance rule before it is written. On insert, it refuses the rule
 * when the organization already has a rule with the same IS_ACTIVE value. On both insert and
 * update, it requires at least one weekend entry in MappingValues1 and joins those entries into
 * the record's two weekend columns. The count query runs through the command handed in by the save
 * pipeline.
 */
using System;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildAttendanceRules : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            string reminderFlag = GetColumnValue(record, "IS_ACTIVE");
            string orgId = GetColumnValue(record, "ORG_ID");
            string[] arrWeekend = record.MappingValues1;

            // Check for an existing attendance rule with the same active flag
            string strSQLD = "select count(*) from ATT_RULES_T a ";
            strSQLD = strSQLD + "WHERE a.ORG_ID=:ORG_ID ";
            strSQLD = strSQLD + " and a.IS_ACTIVE=:IS_ACTIVE ";
            OracleParameter[] queryParams = new OracleParameter[] {
                        new OracleParameter("ORG_ID", orgId),
                        new OracleParameter("IS_ACTIVE", reminderFlag)
                    };

            DataTable reminderResult = DB.ExecuteQuery(strSQLD, queryParams, command);
            // count(*) always returns exactly one row, so Rows[0][0] is present. Any count above
            // zero blocks the insert, whatever the IS_ACTIVE value is.
            int reminderRowCount = Convert.ToInt32(reminderResult.Rows[0][0]);

            if (reminderRowCount > 0)
            {
                throw new CustomException("Unable to save record because an Active Attendance Rule already exists.");
            }

            // This is tested after the duplicate query, so a duplicate rule is reported first even
            // when no weekend was chosen.
            if (arrWeekend.Length == 0)
            {
                throw new CustomException("Select Weekend");
            }

            // For example, entries {"A","B"} become "A,B". The same string is written to both
            // WEEKEND_SET and WEEKEND_SET_VALUES.
            string combinedValues = string.Join(",", arrWeekend);

            // Update the parent field with the child table values
            SetColumnValue(record, "WEEKEND_SET", combinedValues);
            SetColumnValue(record, "WEEKEND_SET_VALUES", combinedValues);
        }

        /// <summary>
        /// Update has no duplicate query, so an edit is never rejected by the rule's own row. It
        /// only re-checks the weekend selection and re-joins it exactly as BeforeSave does.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            string[] arrWeekend = record.MappingValues1;

            if (arrWeekend.Length == 0)
            {
                throw new CustomException("Select Weekend");
            }

            string combinedValues = string.Join(",", arrWeekend);

            // Update the parent field with the child table values
            SetColumnValue(record, "WEEKEND_SET", combinedValues);
            SetColumnValue(record, "WEEKEND_SET_VALUES", combinedValues);
        }
    }
}
