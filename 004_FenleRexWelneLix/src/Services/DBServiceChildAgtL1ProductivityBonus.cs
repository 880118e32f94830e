/*
 * Rejects insert or update of a productivity bonus row whose BONUS_PERCENTAGE is above 100 by
 * throwing a CustomException. Both hooks run the same check.
 */
using System;

using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Models;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildAgtL1ProductivityBonus : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            // Convert.ToInt32 on text needs a whole number, so "12.5" throws a FormatException.
            // 100 passes, and negative values are not rejected.
            if (Convert.ToInt32(GetColumnValue(record, "BONUS_PERCENTAGE")) > 100) // Check Commission persantage is greater than 100
            {
                throw new FenleRex.DordaTia.Utils.CustomException("Commission Percentage value cannot be greater than 100");
            }

        }
        /// <summary>
        /// Repeats the insert check, so an edit cannot raise the percentage above 100.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            if (Convert.ToInt32(GetColumnValue(record, "BONUS_PERCENTAGE")) > 100) // Check Commission persantage is greater than 100
            {
                throw new FenleRex.DordaTia.Utils.CustomException("Commission Percentage value cannot be greater than 100");
            }
        }
    }
}
