/*
 * Validates a position setup record before it is written. The save and update hooks both run the
 * same two checks in the same order, the head-of-department check first and then the date range,
 * so a record failing both reports the position-count message. Each check reads only the record's
 * column values and stops the write by throwing CustomException.
 */
namespace FenleRex.WelneLix.Services
{
    using System;
    using FenleRex.DordaTia.Models;
    using FenleRex.DordaTia.Services;
    using FenleRex.DordaTia.Utils;
    using System.ComponentModel.Design;
    using Oracle.ManagedDataAccess.Client;
    using System.Data.Common;

    public class DBServiceChildPositionSetup : DBService
    {
        /// <summary>
        /// Compares the dates only when both FromDate and ToDate are filled in, so one or both
        /// being blank passes. Both are parsed as dd/MM/yyyy. Equal dates pass. A From of 05/03
        /// against a To of 01/03 in the same year throws.
        /// </summary>
        public void ValidateDates(SaveDataModel record, OracleCommand command)
        {
            string effectiveFrom = GetColumnValue(record, "FromDate");
            string effectiveTo = GetColumnValue(record, "ToDate");
            if (!string.IsNullOrEmpty(effectiveFrom) && !string.IsNullOrEmpty(effectiveTo))
            {
                DateTime effectiveFromDt = effectiveFrom.ToDateTime("dd/MM/yyyy").Value;
                DateTime effectiveToDt = effectiveTo.ToDateTime("dd/MM/yyyy").Value;
                if (effectiveFromDt > effectiveToDt)
                {
                    throw new CustomException("Date From cannot be greater than Date To");
                }
            }
        }
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ValidateHODPosition(record, command);
            ValidateDates(record, command);
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            ValidateHODPosition(record, command);
            ValidateDates(record, command);
        }
        /// <summary>
        /// The HOD flag counts as set when it is exactly "Y" or "1". With the flag set,
        /// PositionCount 2 throws, while 1 or 0 passes. Without the flag, any count is accepted.
        /// </summary>
        public void ValidateHODPosition(SaveDataModel record, OracleCommand command)
        {
            int iPositionCount = GetColumnValue(record, "PositionCount").ToInt32();
            string sHOD = GetColumnValue(record, "HOD");
            if ((sHOD == "Y" || sHOD == "1") && iPositionCount > 1)
            {
                throw new CustomException("Position count for HOD can't be greater than 1");
            }
        }
    }
}
