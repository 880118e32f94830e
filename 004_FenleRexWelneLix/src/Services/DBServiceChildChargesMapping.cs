/*
 * On insert and update, requires MIN_AMOUNT to be strictly below MAX_AMOUNT whenever both are
 * filled in, and throws a CustomException otherwise.
 */
using System;

using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildChargesMapping : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckMinMaxAmount(record, command);
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            CheckMinMaxAmount(record, command);
        }

        public void CheckMinMaxAmount(SaveDataModel record, OracleCommand command)
        {
            // If either amount is null or empty, the check is skipped, so a row with only one
            // bound set is accepted.
            if (!string.IsNullOrEmpty(GetColumnValue(record, "MAX_AMOUNT")) && !string.IsNullOrEmpty(GetColumnValue(record, "MIN_AMOUNT")))
            {
                double max = Convert.ToDouble(GetColumnValue(record, "MAX_AMOUNT"));
                double min = Convert.ToDouble(GetColumnValue(record, "MIN_AMOUNT"));

                // Equal amounts are rejected: min 100 with max 100 throws, and min 99 with max 100
                // passes.
                if (min >= max)
                    throw new CustomException("Minimum amount must always be less than the Maximum Amount.");
            }

        }
    }
}
