/*
 * Works out which accounting matrices apply to a posting and loads each matrix's detail lines with
 * their evaluated variable values. GetMappedMatrix builds criteria from a PostingDataModel.
 * GetMatrixHeader then picks a mapping table by unit allocation, alteration or document type and
 * returns headers sorted by execution order. For each header, FillMatrixDetails reads the detail
 * rows, loads the variable setup through GetVariableInfo and evaluates it. Variable query text is
 * decoded, its placeholders are replaced with quoted values, and it runs on the caller's
 * OracleCommand, so every lookup shares one transaction. The singleton instance starts with
 * StopLogs on, which makes queries run silently and suppresses placeholder logging.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLAS;

namespace FenleRex.WelneLix.Services.GLAS
{
    public class AccountingMatrixService
    {
        /// <summary>
        /// Creates the shared instance on first call and turns StopLogs on for it. Callers using
        /// the singleton therefore get silent query execution, while instances made with new start
        /// with StopLogs false.
        /// </summary>
        public static AccountingMatrixService GetInstance()
        {
            if (_AccountingMatrixService == null)
            {
                _AccountingMatrixService = new AccountingMatrixService();
                _AccountingMatrixService.StopLogs = true;
            }
            return _AccountingMatrixService;
        }
        private static AccountingMatrixService _AccountingMatrixService = null;
        public bool StopLogs { set; get; }
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. A null value is returned as null.
        /// </summary>
        private static string ToSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// Replaces every key in a single regex pass, so a substituted value is never scanned
        /// again. Keys are joined longest first, so P_POLICY_NO matches before P_POLICY can claim
        /// its prefix. Empty keys are dropped, and with no keys left the formula is returned
        /// unchanged. When a key appears twice, First takes the earliest entry added, so caller
        /// placeholders win over extra placeholders and extra keys. Matching is case-sensitive.
        /// </summary>
        private static string ReplacePlaceholders(string formula, List<KeyValuePair<string, string>> substitutions)
        {
            List<KeyValuePair<string, string>> items = substitutions.Where(s => !string.IsNullOrEmpty(s.Key)).ToList();
            if (items.Count == 0) return formula;
            string pattern = string.Join("|", items.OrderByDescending(s => s.Key.Length).Select(s => Regex.Escape(s.Key)));
            return Regex.Replace(formula, pattern, m => items.First(s => s.Key == m.Value).Value);
        }
        /// <summary>
        /// Branch priority is unit allocation, then alteration, then document type. Only the
        /// unit-allocation branch reads and filters on the map's FUND_WISE_TAG; the other two
        /// always report it as 'N'.
        /// </summary>
        public DataTable GetMatrixHeader(int ApplicationId, AccountingMatrixDataModel record,  OracleCommand command, string FundWiseTag = null)
        {
            StringBuilder strQry = new StringBuilder("");
            if (record.IsUnitAllocation)
            {
                strQry = new StringBuilder("select a.MATRIX_ID, a.ADVICE_CODE,b.EXECUTION_ORDER," + DBSyntax.NVL + "(a.REVERSAL_TAG,'N') REVERSAL_TAG, " + DBSyntax.NVL + "(b.FUND_WISE_TAG,'N') FUND_WISE_TAG from GL_ACCOUNT_MATRIX_HD_T a, IL_TRANS_TYPE_MATRIX_MAP_T b");
                strQry.Append(" where a.ORG_ID='" + record.ORG_ID + "' ");
                strQry.Append(" and b.TAKAFUL_TYPE='" + ToSqlText(record.TAKAFUL_TYPE) + "' ");
                strQry.Append(" and b.TRANSACTION_TYPE='" + ToSqlText(record.TransactionType.ToString()) + "' ");
                strQry.Append(" and b.APPLICATION_ID='" + ApplicationId + "' ");
                // NVL treats an untagged map row as 'N', so a FundWiseTag of 'N' selects untagged
                // rows as well as rows tagged 'N'.
                strQry.Append(" and " + DBSyntax.NVL + "(b.FUND_WISE_TAG,'N')='" + ToSqlText(FundWiseTag) + "' ");
                strQry.Append(" and a.ORG_ID = b.ORG_ID and a.MATRIX_ID = b.MATRIX_ID ");
                strQry.Append(" order by b.EXECUTION_ORDER ");
            }
            else if (record.IsAlteration)
            {
                strQry = new StringBuilder("select a.MATRIX_ID, a.ADVICE_CODE,b.EXECUTION_ORDER," + DBSyntax.NVL + "(a.REVERSAL_TAG,'N') REVERSAL_TAG, 'N' FUND_WISE_TAG  from GL_ACCOUNT_MATRIX_HD_T a, GL_ALT_TYPE_MATRIX_MAP_T b");
                strQry.Append(" where a.ORG_ID='" + record.ORG_ID + "' ");
                strQry.Append(" and b.TAKAFUL_TYPE='" + ToSqlText(record.TAKAFUL_TYPE) + "' ");
                strQry.Append(" and b.ALTERATION_TYPE='" + ToSqlText(record.ALTERATION_TYPE) + "' ");
                strQry.Append(" and b.APPLICATION_ID='" + ApplicationId + "' ");
                strQry.Append(" and a.ORG_ID = b.ORG_ID and a.MATRIX_ID = b.MATRIX_ID ");
                strQry.Append(" order by b.EXECUTION_ORDER ");
            }
            else
            { 
                strQry = new StringBuilder("select a.MATRIX_ID, a.ADVICE_CODE,b.EXECUTION_ORDER," + DBSyntax.NVL + "(a.REVERSAL_TAG,'N') REVERSAL_TAG, 'N' FUND_WISE_TAG from GL_ACCOUNT_MATRIX_HD_T a, GL_DOC_TYPE_MATRIX_MAP_T b");
                strQry.Append(" where a.ORG_ID='" + record.ORG_ID + "' ");
                strQry.Append(" and b.TAKAFUL_TYPE='" + ToSqlText(record.TAKAFUL_TYPE) + "' ");
                strQry.Append(" and b.DOC_TYPE='" + ToSqlText(record.DOC_TYPE) + "' ");
                strQry.Append(" and b.APPLICATION_ID='" + ApplicationId + "' ");
                strQry.Append(" and a.ORG_ID = b.ORG_ID and a.MATRIX_ID = b.MATRIX_ID ");
                strQry.Append(" order by b.EXECUTION_ORDER ");
            }



        DataTable dt = DB.ExecuteQuery(strQry.ToString(), command);
            // An empty result throws only when no FundWiseTag was given. With a tag, an empty
            // table is returned, so a fund-wise lookup that finds nothing does not fail.
            if (dt.Rows.Count == 0 && string.IsNullOrEmpty(FundWiseTag))
            {
                throw new CustomException("Accounting Matrix Mapping Not Found");
            }
            return dt;
        }
        /// <summary>
        /// Fetches one matrix header by organisation and matrix id and throws when it does not
        /// exist.
        /// </summary>
        public DataTable GetMatrixHeader(string OrgId, string MartixId, OracleCommand command)
        {
            StringBuilder strQry = new StringBuilder("select a.MATRIX_ID, a.ADVICE_CODE from GL_ACCOUNT_MATRIX_HD_T a ");
            strQry.Append(" where a.ORG_ID='" + ToSqlText(OrgId) + "' ");
            strQry.Append(" and a.MATRIX_ID='" + ToSqlText(MartixId) + "' ");
            DataTable dt = DB.ExecuteQuery(strQry.ToString(), command);
            if (dt.Rows.Count == 0)
            {
                throw new CustomException("Accounting Matrix " + MartixId + " Not Found");
            }
            return dt;
        }
        /// <summary>
        /// Returns all detail lines of one matrix, sorted by DISPLAY_ORDER with MATRIX_DETAIL_ID
        /// breaking ties. An unknown matrix yields an empty table rather than an error.
        /// </summary>
        public DataTable GetMatrixDetail(AccountingMatrixDataModel record, string MatrixID, OracleCommand transaction)
        {
            StringBuilder strQry = new StringBuilder("SELECT b.* FROM GL_ACCOUNT_MATRIX_HD_T a, GL_ACCOUNT_MATRIX_DTL_T b ");
            strQry.Append(" where a.ORG_ID='" + record.ORG_ID + "' ");
            strQry.Append(" and a.MATRIX_ID='" + ToSqlText(MatrixID) + "' ");
            strQry.Append(" and a.ORG_ID = b.ORG_ID AND a.MATRIX_ID = b.MATRIX_ID ");
            strQry.Append(" order by DISPLAY_ORDER , MATRIX_DETAIL_ID ");

            DataTable detailRow = DB.ExecuteQuery(strQry.ToString(), transaction);
            return detailRow;
        }
        /// <summary>
        /// Throws when the variable is not set up for the organisation, so a detail row naming an
        /// unknown variable aborts FillMatrixDetails. Only the first matching row is read.
        /// </summary>
        public VariableSetupDataModel GetVariableInfo(int org, string VariableName, OracleCommand transaction = null)
        {
            StringBuilder strQry = new StringBuilder("SELECT * FROM TK_VARIABLE_SETUP_T  ");
            strQry.Append(" where ORG_ID='" + org + "' ");
            strQry.Append(" AND VARIABLE_NAME='" + ToSqlText(VariableName) + "' ");
            DataTable detailRow = DB.ExecuteQuery(strQry.ToString(), transaction);
            if (detailRow.Rows.Count == 0)
            {
                throw new CustomException("Variable Not Found for Name: " + VariableName);
            }
            VariableSetupDataModel model = new VariableSetupDataModel();
            model.ORG_ID = org;
            model.VARIABLE_NAME = VariableName;
            model.VARIABLE_TYPE = detailRow.Rows[0]["VARIABLE_TYPE"].ToString();
            // The executable text comes from the VARIABLE_QUERY_DETAIL column and goes into
            // VARIABLE_QUERY, which is the field both evaluation methods run. The VARIABLE_QUERY
            // column is kept in VARIABLE_FORMULA.
            model.VARIABLE_QUERY = detailRow.Rows[0]["VARIABLE_QUERY_DETAIL"].ToString();
            model.VARIABLE_FORMULA = detailRow.Rows[0]["VARIABLE_QUERY"].ToString();
            return model;
        }
        /// <summary>
        /// Builds the detail array in the order GetMatrixDetail returns rows. Each row costs one
        /// setup query, plus one evaluation query for query or subledger variables.
        /// </summary>
        public void FillMatrixDetails(AccountingMatrixDataModel model, OracleCommand transaction)
        {
            DataTable detailRow = GetMatrixDetail(model, model.MATRIX_ID, transaction);
            AccountingMatrixDetailDataModel[] Details = new AccountingMatrixDetailDataModel[detailRow.Rows.Count];
            int index = 0;
            foreach (DataRow row in detailRow.Rows)
            {
                AccountingMatrixDetailDataModel detailData = new AccountingMatrixDetailDataModel();
                // The DBNull checks leave the GL codes at their default when the column is empty.
                if (row["COA_CODE_DEBIT"] != DBNull.Value) detailData.GL_CODE_DEBIT = row["COA_CODE_DEBIT"].ToString();
                if (row["COA_CODE_CREDIT"] != DBNull.Value) detailData.GL_CODE_CREDIT = row["COA_CODE_CREDIT"].ToString();
                detailData.ORG_ID = model.ORG_ID.ToString() ?? "";
                detailData.MATRIX_ID = model.MATRIX_ID;
                detailData.MATRIX_DETAIL_ID = row["MATRIX_DETAIL_ID"].ToString();
                detailData.MATRIX_DETAIL_DESC = row["MATRIX_DETAIL_DESC"].ToString();
                detailData.SUBLEDGER_TYPE = row["SUBLEDGER_TYPE"].ToString();
                detailData.SUBLEDGER_CODE = row["SUBLEDGER_CODE"].ToString();
                detailData.IGNORE_ZERO_VARIABLE = row["IGNORE_ZERO_VARIABLE"].ToString();
                detailData.DISPLAY_ORDER = ConversionExtensions.ToInt32(row["DISPLAY_ORDER"].ToString());
                detailData.IGNORE_KNOCKOFF = row["IGNORE_KNOCKOFF"].ToString();
                // Blank flags get defaults: IGNORE_KNOCKOFF becomes N and IGNORE_ZERO_VARIABLE
                // becomes Y.
                if (string.IsNullOrEmpty(detailData.IGNORE_KNOCKOFF))
                    detailData.IGNORE_KNOCKOFF = "N";
                if (string.IsNullOrEmpty(detailData.IGNORE_ZERO_VARIABLE))
                    detailData.IGNORE_ZERO_VARIABLE = "Y";
                detailData.Variable = GetVariableInfo(model.ORG_ID, row["VARIABLE_NAME"].ToString(), transaction);
                // Must be set before evaluation, because GetVariableValue substitutes these pairs
                // into the query text. The subledger path does not read them.
                detailData.Variable.VARIABLE_EXTRA_KEYS = row["VARIABLE_EXTRA_KEYS"].ToString();
                // Query variables get one scalar VARIABLE_VALUE and subledger variables get a list
                // of typed amounts. Any other variable type is left unevaluated.
                if (detailData.Variable.IsQuery)
                {
                    detailData.Variable.VARIABLE_VALUE = GetVariableValue(detailData.Variable, model.PlaceHolders, transaction);
                }
                else if (detailData.Variable.IsSubLedger)
                {
                    detailData.Variable.VARIABLE_VALUES_FOR_SL = GetVariableValueForSL(detailData.Variable, model.PlaceHolders, transaction);
                }
                Details[index] = detailData;
                index++;
            }
            model.MatrixDetails = Details;
        }
        /// <summary>
        /// Returns matrices keyed by EXECUTION_ORDER, so iterating the SortedList visits them in
        /// that order. Matrices without detail lines are skipped. SortedList.Add throws
        /// ArgumentException if two mapped matrices share an execution order.
        /// </summary>
        public SortedList<int, AccountingMatrixDataModel> GetMappedMatrix(PostingDataModel model, OracleCommand transaction)
        {
            AccountingMatrixDataModel criteria = new AccountingMatrixDataModel();
            criteria.ORG_ID = model.ORG_ID;
            criteria.TAKAFUL_TYPE = model.TAKAFUL_TYPE;
            criteria.DOC_TYPE = model.DOC_TYPE;
            // The posting's keys become the placeholder values for every variable query of every
            // matrix. The same dictionary instance is handed to each matrix model.
            criteria.PlaceHolders = model.keys;
            criteria.IsAlteration = model.IsAlteration;
            criteria.ALTERATION_TYPE = model.ALTERATION_TYPE;
            criteria.IsUnitAllocation = model.IsUnitAllocation;
            criteria.TransactionType = model.TransactionType;
            criteria.FundWiseTag = model.FundWiseTag;

            SortedList<int, AccountingMatrixDataModel> AccountingMatrix = new SortedList<int, AccountingMatrixDataModel>();
            DataTable headerRow = GetMatrixHeader(model.APPLICATION_ID, criteria, transaction, model.FundWiseTag);
            foreach (DataRow row in headerRow.Rows)
            {
                // A null EXECUTION_ORDER turns into an empty string here, and Convert.ToInt32 then
                // throws FormatException.
                int excuteOrder = Convert.ToInt32((row["EXECUTION_ORDER"].ToString()));
                AccountingMatrixDataModel matrixModel = new AccountingMatrixDataModel();
                matrixModel.MATRIX_ID = row["MATRIX_ID"].ToString();
                matrixModel.ORG_ID = criteria.ORG_ID;
                matrixModel.DOC_TYPE = criteria.DOC_TYPE;
                matrixModel.TAKAFUL_TYPE = criteria.TAKAFUL_TYPE;
                matrixModel.ADVICE_CODE = row["ADVICE_CODE"].ToString();
                matrixModel.FUND_WISE_TAG = row["FUND_WISE_TAG"].ToString();
                matrixModel.ReversalTag = row["REVERSAL_TAG"].ToString();
                matrixModel.PlaceHolders = criteria.PlaceHolders;
                FillMatrixDetails(matrixModel, transaction);
                if(matrixModel.MatrixDetails==null || matrixModel.MatrixDetails.Length==0)
                {
                    continue;
                }
                AccountingMatrix.Add(excuteOrder, matrixModel);
            }
            return AccountingMatrix;
        }

        /// <summary>
        /// Empties the static dictionary, which is shared by every instance, including the
        /// singleton.
        /// </summary>
        public static void ClearVariablesCache()
        {
            VariableValuesInfo.Clear();
        }

        static Dictionary<string, VariableSetupDataModel> VariableValuesInfo = new Dictionary<string, VariableSetupDataModel>();
        /// <summary>
        /// Overload with no extra placeholders.
        /// </summary>
        public string GetVariableValue(VariableSetupDataModel VariableInfo, Dictionary<string,string> Placeholders, OracleCommand transaction = null)
        {
            return GetVariableValue(VariableInfo, Placeholders, null, transaction);
        }
        /// <summary>
        /// Returns "0" for variables that are not query type. Substitutions are added in this
        /// order: Placeholders, then PlaceholdersExtra (both get the P_ prefix), then
        /// VARIABLE_EXTRA_KEYS. For example, Placeholders {POLICY_NO: A'1} turns P_POLICY_NO into
        /// 'A''1'.
        /// </summary>
        public string GetVariableValue(VariableSetupDataModel VariableInfo, Dictionary<string, string> Placeholders, Dictionary<string, string> PlaceholdersExtra, OracleCommand transaction)
        {
            string res = "0";
            if (VariableInfo.IsQuery)
            {
                string formula = new StringBuilder(VariableInfo.VARIABLE_QUERY).ToString();
                formula = RestApiHandler.GetDecodedValue(formula);
                List<KeyValuePair<string, string>> substitutions = new List<KeyValuePair<string, string>>();
                foreach (KeyValuePair<string, string> entry in Placeholders)
                {
                    string code = "P_" + entry.Key;
                    if (!StopLogs) LogHelper.WriteToLog("code " + code + " value " + entry.Value, false);
                    substitutions.Add(new KeyValuePair<string, string>(code, "'" + ToSqlText(entry.Value) + "'"));
                }
                if (PlaceholdersExtra != null)
                {
                    foreach (KeyValuePair<string, string> entry in PlaceholdersExtra)
                    {
                        string code = "P_" + entry.Key;
                        string value = entry.Value;
                        if (!StopLogs) LogHelper.WriteToLog("code " + code + " value " + value, false);
                        substitutions.Add(new KeyValuePair<string, string>(code, "'" + ToSqlText(value) + "'"));
                    }
                }
                if (!string.IsNullOrEmpty(VariableInfo.VARIABLE_EXTRA_KEYS))
                {
                    // Extra keys take the form CODE:VALUE,CODE2:VALUE2, and CODE is used verbatim
                    // without a P_ prefix. A pair with no colon throws IndexOutOfRangeException.
                    // Anything after a second colon is dropped.
                    string[] keys = VariableInfo.VARIABLE_EXTRA_KEYS.Split(',');
                    foreach (string key in keys)
                    {
                        string code = key.Split(':')[0];
                        string value = key.Split(':')[1];
                        if (!StopLogs) LogHelper.WriteToLog("extra key: code " + code + " value " + value, false);
                        substitutions.Add(new KeyValuePair<string, string>(code, "'" + ToSqlText(value) + "'"));
                    }
                }
                formula = ReplacePlaceholders(formula, substitutions);

                DataTable dtData = new DataTable();
                // StopLogs chooses between silent and logged execution. Errors from running the
                // query are outside the try below, so they reach the caller.
                if (StopLogs) dtData = DB.ExecuteQuerySilent(formula, transaction); else dtData = DB.ExecuteQuery(formula, transaction);
                // An empty result or a failed read is only logged, and the method then returns
                // "0".
                try
                {
                    if (dtData.Rows.Count == 0)
                    {
                        throw new CustomException("No Data found for Variable: " + VariableInfo.VARIABLE_NAME);
                    }
                    res = dtData.Rows[0][0].ToString();
                }
                catch (Exception ex)
                {
                    LogHelper.WriteError(ex.Message);
                }
            }
            return res;
        }
        /// <summary>
        /// Overload with no extra placeholders.
        /// </summary>
        public List<VariableSetupSubledger> GetVariableValueForSL(VariableSetupDataModel VariableInfo, Dictionary<string, string> Placeholders, OracleCommand transaction)
        {
            return GetVariableValueForSL(VariableInfo, Placeholders, null, transaction);
        }
        /// <summary>
        /// Substitutes placeholders the same way as GetVariableValue, minus the extra keys. Unlike
        /// GetVariableValue, an empty result throws instead of returning a default, and every row
        /// must supply SL_TYPE, SL_CODE and AMOUNT. Variables that are not subledger type get an
        /// empty list.
        /// </summary>
        public List<VariableSetupSubledger> GetVariableValueForSL(VariableSetupDataModel VariableInfo, Dictionary<string, string> Placeholders, Dictionary<string, string> PlaceholdersExtra, OracleCommand transaction)
        {
            List<VariableSetupSubledger> list = new List<VariableSetupSubledger>();
            if (VariableInfo.IsSubLedger)
            {
                string formula = new StringBuilder(VariableInfo.VARIABLE_QUERY).ToString();
                formula = RestApiHandler.GetDecodedValue(formula);
                List<KeyValuePair<string, string>> substitutions = new List<KeyValuePair<string, string>>();
                foreach (KeyValuePair<string, string> entry in Placeholders)
                {
                    substitutions.Add(new KeyValuePair<string, string>("P_" + entry.Key, "'" + ToSqlText(entry.Value) + "'"));
                }
                if (PlaceholdersExtra != null)
                {
                    foreach (KeyValuePair<string, string> entry in PlaceholdersExtra)
                    {
                        substitutions.Add(new KeyValuePair<string, string>("P_" + entry.Key, "'" + ToSqlText(entry.Value) + "'"));
                    }
                }
                formula = ReplacePlaceholders(formula, substitutions);
                DataTable dtData = new DataTable();
                if (StopLogs) dtData = DB.ExecuteQuerySilent(formula, transaction); else dtData = DB.ExecuteQuery(formula, transaction);
                if (dtData.Rows.Count == 0)
                {
                    throw new CustomException("No Data found for Variable: " + VariableInfo.VARIABLE_NAME);
                }
                foreach (DataRow dr in dtData.Rows)
                {
                    VariableSetupSubledger sl = new VariableSetupSubledger();
                    sl.SL_TYPE = dr["SL_TYPE"].ToString();
                    sl.SL_CODE = dr["SL_CODE"].ToString();
                    sl.AMOUNT = Convert.ToDouble(dr["AMOUNT"].ToString());
                    list.Add(sl);
                }
                return list;
            }
            else
                return list;

        }

    }
}
