/*
 * Drives a rule engine from database setup. Variable definitions and conditions are loaded for one
 * organisation and transaction type. A condition is then evaluated by finding its variable and
 * comparing that variable's value with the stored operands. GetAttributes resolves each query-type
 * variable as it loads, by filling placeholders into the variable's stored SQL and running it on
 * the caller's OracleCommand. All of these lookups share the caller's command. An empty rule set
 * and a variable query that returns nothing both throw CustomException, which aborts the whole
 * load.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLAS;

namespace FenleRex.WelneLix.Services.GLAS
{
    public class AutomationEngineService
    {

        /// <summary>
        /// Returns one model per GLAS_RULE_ATTRIBUTES_T row, with VARIABLE_VALUE already resolved
        /// from the supplied placeholder values.
        /// </summary>
        public VariableSetupDataModel[] GetAttributes(int org, string TransactionType, Dictionary<string, string> Placeholders, OracleCommand transaction)
        {
            string query = "SELECT * FROM GLAS_RULE_ATTRIBUTES_T  ";
            query += " where ORG_ID='" + org.ToString() + "' ";
            // A null transaction type becomes an empty string, and quotes are doubled to keep the
            // value inside its literal.
            query += " AND TRANSACTION_TYPE='" + (TransactionType ?? "").Replace("'", "''") + "' ";


            DataTable dt = DB.ExecuteQuery(query, transaction);
            // No setup rows for this organisation and transaction type is treated as an error
            // rather than returning an empty array.
            if (dt.Rows.Count == 0)
            {
                throw new CustomException("Attributes Not Found for Transaction Type: " + TransactionType);
            }

            VariableSetupDataModel[] attributes = new VariableSetupDataModel[dt.Rows.Count];

            int count = 0;
            foreach (DataRow dr in dt.Rows)
            {
                VariableSetupDataModel model = new VariableSetupDataModel();
                model.ORG_ID = org;
                model.VARIABLE_NAME = dr["VARIABLE_NAME"].ToString();
                model.VARIABLE_TYPE = dr["VARIABLE_TYPE"].ToString();
                model.VARIABLE_QUERY = dr["VARIABLE_QUERY"].ToString();
                model.VARIABLE_FORMULA = dr["VARIABLE_FORMULA"].ToString();
                // Values are resolved one row at a time, so one failing variable query throws
                // before the later variables are read.
                model.VARIABLE_VALUE = GetVariableValue(model, Placeholders, transaction);
                attributes[count] = model;
                count++;
            }
            return attributes;
        }

        /// <summary>
        /// Loads every condition row for the organisation and transaction type, in the order the
        /// query returns them.
        /// </summary>
        public ConditionDataModel[] GetConditions(int org, string TransactionType, OracleCommand transaction)
        {
            string query = "SELECT * FROM GLAS_RULE_CONDITIONS_T  ";
            query += " where ORG_ID='" + org.ToString() + "' ";
            query += " AND TRANSACTION_TYPE='" + (TransactionType ?? "").Replace("'", "''") + "' ";

            DataTable dt = DB.ExecuteQuery(query, transaction);
            if (dt.Rows.Count == 0)
            {
                throw new CustomException("Attributes Not Found for Transaction Type: " + TransactionType);
            }

            ConditionDataModel[] conditions = new ConditionDataModel[dt.Rows.Count];

            int count = 0;
            foreach (DataRow dr in dt.Rows)
            {
                ConditionDataModel model = new ConditionDataModel();
                model.ORG_ID = org;
                // CONDITION_CODE goes through Convert.ToInt32 on its text, so a non-numeric value
                // throws.
                model.CONDITION_CODE = Convert.ToInt32(dr["CONDITION_CODE"].ToString());
                model.VARIABLE_NAME = dr["VARIABLE_NAME"].ToString();
                model.COND_OPERATOR = dr["COND_OPERATOR"].ToString();
                model.CONDITION_VALUE1 = dr["CONDITION_VALUE1"].ToString();
                model.CONDITION_VALUE2 = dr["CONDITION_VALUE2"].ToString();
                conditions[count] = model;
                count++;
            }
            return conditions;
        }


        public GroupDataModel[] GetGroups(int org, string TransactionType, OracleCommand transaction)
        {
            string query = "SELECT * FROM GLAS_RULE_CONDITIONS_T  ";
            query += " where ORG_ID='" + org.ToString() + "' ";
            query += " AND TRANSACTION_TYPE='" + (TransactionType ?? "").Replace("'", "''") + "' ";

            DataTable dt = DB.ExecuteQuery(query, transaction);
            if (dt.Rows.Count == 0)
            {
                throw new CustomException("Attributes Not Found for Transaction Type: " + TransactionType);
            }

            GroupDataModel[] attributes = new GroupDataModel[dt.Rows.Count];

            int count = 0;
            foreach (DataRow dr in dt.Rows)
            {
                count++;
            }
            return attributes;
        }

        /// <summary>
        /// A linear, case-sensitive search that returns the first model whose name matches, or null
        /// when none does.
        /// </summary>
        public VariableSetupDataModel GetAttribute(string VariableName, VariableSetupDataModel[] attributes)
        {

            foreach (VariableSetupDataModel model in attributes)
            {
                if (model.VARIABLE_NAME == VariableName)
                {
                    return model;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first condition with the given code, or null when no condition has it.
        /// </summary>
        public ConditionDataModel GetCondition(int ConditionCode, ConditionDataModel[] conditions)
        {
            foreach (ConditionDataModel model in conditions)
            {
                if (model.CONDITION_CODE == ConditionCode)
                {
                    return model;
                }
            }

            return null;
        }

        /// <summary>
        /// The named variable must exist in attributes. Any VARIABLE_DATA_TYPE other than "string"
        /// or "number" leaves the result false.
        /// </summary>
        public bool EvaluateCondition(ConditionDataModel model, VariableSetupDataModel[] attributes)
        {
            VariableSetupDataModel attribute = GetAttribute(model.VARIABLE_NAME, attributes);
            bool returnType = false;
            switch (attribute.VARIABLE_DATA_TYPE)
            {
                case "string":
                    returnType = EvaluateString(attribute.VARIABLE_VALUE, model.COND_OPERATOR, model.CONDITION_VALUE1);
                    break;
                case "number":
                    // Both condition values are passed so that "between" has a lower and an upper
                    // bound. The other operators use only the first.
                    returnType = EvaluateNumber(attribute.VARIABLE_VALUE, model.COND_OPERATOR, model.CONDITION_VALUE1, model.CONDITION_VALUE2);
                    break;
            }

            return returnType;
        }

        /// <summary>
        /// Every comparison is case-insensitive via ToLower. An unrecognised operator returns
        /// false.
        /// </summary>
        public bool EvaluateString(string value1, string op, string value2)
        {
            bool b = false;
            switch (op)
            {
                case "equals":
                    b = value1.ToLower() == value2.ToLower();
                    break;
                case "not-equals":
                    b = value1.ToLower() != value2.ToLower();
                    break;
                // "in" means value1 contains any comma-separated word as a substring. For example,
                // "Karachi" against "lahore,kar" gives true because "karachi" contains "kar".
                // Words are not trimmed, and an empty word, as from a trailing comma, matches any
                // value.
                case "in":
                    var words = value2.Split(',');
                    foreach (string w in words)
                    {

                        if (value1.ToLower().Contains(w.ToLower()))
                        {
                            b = true;
                        }
                    }
                    break;
                case "begins":
                    b = value1.ToLower().StartsWith(value2.ToLower());
                    break;
                case "ends":
                    b = value1.ToLower().EndsWith(value2.ToLower());
                    break;
            }
            return b;
        }

        public bool EvaluateNumber(string value1, string op, string value2, string value3)
        {
            bool b = false;
            switch (op)
            {
                case ">":
                    b = Convert.ToDouble(value1) > Convert.ToDouble(value2);
                    break;
                case "<":
                    b = Convert.ToDouble(value1) < Convert.ToDouble(value2);
                    break;
                case ">=":
                    b = Convert.ToDouble(value1) >= Convert.ToDouble(value2);
                    break;
                case "<=":
                    b = Convert.ToDouble(value1) <= Convert.ToDouble(value2);
                    break;
                case "=":
                    b = Convert.ToDouble(value1) == Convert.ToDouble(value2);
                    break;
                case "!=":
                    b = !(Convert.ToDouble(value1) == Convert.ToDouble(value2));
                    break;
                case "between":
                    b = (Convert.ToDouble(value1) >= Convert.ToDouble(value2) && Convert.ToDouble(value1) <= Convert.ToDouble(value3));
                    break;
            }
            return b;
        }

        public string GetVariableValue(VariableSetupDataModel VariableInfo, Dictionary<string, string> Placeholders, OracleCommand transaction)
        {
            // Only a VARIABLE_TYPE of "query", in any letter case, is resolved. Every other type
            // returns null.
            if (VariableInfo.VARIABLE_TYPE.ToLower() == "query")
            {
                StringBuilder query = new StringBuilder(VariableInfo.VARIABLE_QUERY);

                var val1 = query.ToString();
                foreach (KeyValuePair<string, string> entry in Placeholders)
                {
                    // Each key K replaces the text "P_K" with its value, quotes doubled. For
                    // example, key ORG_ID with value 1 turns "WHERE ORG_ID = P_ORG_ID" into "WHERE
                    // ORG_ID = 1". Replacement follows dictionary enumeration order, so a key that
                    // is a prefix of another key, such as ORG and ORG_ID, can rewrite part of the
                    // longer placeholder.
                    val1 = val1.Replace("P_" + entry.Key, (entry.Value ?? "").Replace("'", "''"));
                }

                DataTable dt = DB.ExecuteQuery(val1, transaction);
                if (dt.Rows.Count == 0)
                {
                    throw new CustomException("No Data found for Variable: " + VariableInfo.VARIABLE_NAME);
                }
                else
                {
                    // The value is the first column of the first row as text. Any further rows are
                    // ignored.
                    return dt.Rows[0][0].ToString();
                }
            }

            return null;

        }
    }
}
