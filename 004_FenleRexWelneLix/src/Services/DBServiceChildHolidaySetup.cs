/*
 * After a holiday is saved, marks every attendance row of that organisation on that date with
 * DAY_COUNT 1 and EXCEPTION_CODE '17'. The match converts WEEK_DATE to text with the shared
 * DD_MM_YYYY format and compares it with HOLD_DATE, so HOLD_DATE must use the same format.
 */
using System;
using FenleRex.DordaTia.Models;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildHolidaySetup : DBService
    {
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            int orgId = Convert.ToInt32(GetColumnValue(record, "ORG_ID"));
            string holiDate = GetColumnValue(record, "HOLD_DATE");
            // ORG_ID goes into the query as an integer, and HOLD_DATE is quoted with its single
            // quotes doubled.
            string query = "update HR_EMPLOYEE_ATTENDANCE_T set DAY_COUNT = 1, EXCEPTION_CODE = '17' WHERE ORG_ID = " + orgId + " and to_char(WEEK_DATE,'" + DateFormats.DD_MM_YYYY + "') ='" + EscapeSql(holiDate) + "'";
            DB.ExecuteDML(query, command);
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal; null stays
        /// null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value?.Replace("'", "''");
        }
    }
}
