/*
 * Holds one underwriting check with its int type code, a value type and two numbers, and exposes
 * flags derived from them.
 */
using System;
using System.Web;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Models
{
    public class UnderwritingChecksDataModel
    {
        public int CheckType { get; set; }

        public bool IsAP_AI => CheckType == (int)UndwtCheckType.AnnualPremium_AnnualIncome;
        public bool IsBMI => CheckType == (int)UndwtCheckType.BMI;
        public string ValueType { get; set; }
        public double Value1 { get; set; }
        public double Value2 { get; set; }
        /// <summary>
        /// The comparison is case-sensitive: only "S" or "R" sets a flag, and any other value,
        /// including null, leaves both false.
        /// </summary>
        public bool IsSingleValue => ValueType == "S";
        public bool IsRangeValue => ValueType == "R";
    }
}
