/*
 * Plain data classes describe an accounting matrix: a header keyed by organisation and matrix id,
 * holding an array of detail lines. Each detail line names a debit and a credit GL code and can
 * carry one variable setup, which itself can hold per-subledger amounts. Condition and group
 * records are keyed by transaction type. Apart from read-only flags that turn a "Y" tag or a type
 * string into a boolean, the classes hold no logic.
 */
using System;
using System.Collections.Generic;

namespace FenleRex.WelneLix.Models.GLAS
{

    public class AccountingMatrixDataModel
    {
        public int ORG_ID { get; set; }

        public string MATRIX_ID { get; set; }

        public string DOC_TYPE { get; set; }

        public string TAKAFUL_TYPE { get; set; }

        public string ADVICE_CODE { get; set; }

        public string FUND_WISE_TAG { get; set; }

        public bool IsAlteration { get; set; }

        public string ReversalTag { get; set; }

        /// <summary>
        /// Case-sensitive exact match, so "y", null or any other text gives false, and there is no
        /// setter.
        /// </summary>
        public bool IsReversalAllowed { get { return (ReversalTag == "Y"); } }

        public string ALTERATION_TYPE { get; set; }

        public bool IsUnitAllocation { get; set; }

        public int TransactionType { get; set; }

        /// <summary>
        /// Independent of FUND_WISE_TAG above: setting one leaves the other unchanged, so a reader
        /// must use the one its writer filled.
        /// </summary>
        public string FundWiseTag { get; set; }

        public Dictionary<string, string> PlaceHolders { get; set; }

        /// <summary>
        /// The header's ORG_ID is an int, while each detail's ORG_ID is a string, so matching a
        /// detail to its header needs a conversion.
        /// </summary>
        public AccountingMatrixDetailDataModel[] MatrixDetails { get; set; }
    }

    public class AccountingMatrixDetailDataModel
    {
        public string ORG_ID { get; set; }

        public string MATRIX_ID { get; set; }

        public string MATRIX_DETAIL_ID { get; set; }

        public string MATRIX_DETAIL_DESC { get; set; }

        public string GL_CODE_DEBIT { get; set; }

        public string GL_CODE_CREDIT { get; set; }

        public string SUBLEDGER_TYPE { get; set; }

        public string SUBLEDGER_CODE { get; set; }

        public string IGNORE_ZERO_VARIABLE { get; set; }

        public string IGNORE_KNOCKOFF { get; set; }

        public int DISPLAY_ORDER { get; set; }
        /// <summary>
        /// True only for the exact tag "Y"; null or lowercase gives false.
        /// </summary>
        public bool IsIgnoreZeroVariable { get { return IGNORE_ZERO_VARIABLE == "Y"; } }

        public VariableSetupDataModel Variable { get; set; }
    }

    public class VariableSetupDataModel
    {

        public int ORG_ID { get; set; }

        public string VARIABLE_NAME { get; set; }

        public string VARIABLE_TYPE { get; set; }

        public string VARIABLE_DATA_TYPE { get; set; }

        public string VARIABLE_QUERY { get; set; }

        public string VARIABLE_FORMULA { get; set; }

        public string VARIABLE_VALUE { get; set; }

        public string VARIABLE_EXTRA_KEYS { get; set; }

        public List<VariableSetupSubledger> VARIABLE_VALUES_FOR_SL { get; set; }

        /// <summary>
        /// The type string is lower-cased before comparison, so "Query" and "QUERY" both match;
        /// null or empty gives false. IsQuery, IsSubLedger and IsFormula test different strings, so
        /// at most one of them is true.
        /// </summary>
        public bool IsQuery { get { return (!string.IsNullOrEmpty(VARIABLE_TYPE) && VARIABLE_TYPE.ToLower() == "query"); } }

        public bool IsSubLedger { get { return (!string.IsNullOrEmpty(VARIABLE_TYPE) && VARIABLE_TYPE.ToLower() == "sl"); } }

        public bool IsFormula { get { return (!string.IsNullOrEmpty(VARIABLE_TYPE) && VARIABLE_TYPE.ToLower() == "formula"); } }

    }

    public class VariableSetupSubledger
    {
        public string SL_TYPE { get; set; }

        public string SL_CODE { get; set; }

        public double AMOUNT { get; set; }
    }

    public class ConditionDataModel
    {
        public int ORG_ID { get; set; }

        public int TRANSACTION_TYPE { get; set; }

        public int CONDITION_CODE { get; set; }

        public string VARIABLE_NAME { get; set; }

        public string COND_OPERATOR { get; set; }

        public string CONDITION_VALUE1 { get; set; }

        public string CONDITION_VALUE2 { get; set; }
    }

    public class GroupDataModel
    {
        public int ORG_ID { get; set; }

        public int TRANSACTION_TYPE { get; set; }

        public int GROUP_CODE { get; set; }

        public string GROUP_TYPE { get; set; }

        /// <summary>
        /// Group codes listed here are plain ints; nothing checks that they name existing detail
        /// lines.
        /// </summary>
        public int[] DETAIL_CODES { get; set; }
    }
}
