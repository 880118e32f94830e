/*
 * Builds document numbers and reference numbers from setup tables. GetNewNumber reads the key
 * columns of a number-generation setup and turns them into a WHERE clause filled from the posted
 * values. GetMaxDocNo then finds the next number within that group, padded to the configured
 * length. GetNewRefNo and GetNewUniqueTicketNumber instead walk the ordered parts of a reference
 * format; each part is fixed text, a posted column value, or a SQL expression selected from dual.
 * Posted values arrive as parallel COLS/VALS arrays, which GetColumnValueFromPostModel reads and
 * ReplacePlaceHolders substitutes into expressions.
 */
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Models.GLAS;

namespace FenleRex.WelneLix.Services.Setups
{
    public class NumberGenerationService
    {
        /// <summary>
        /// Doubles single quotes so a value can go inside a '...' literal; null stays null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value?.Replace("'", "''");
        }

        private static string DecodeAndEscapeSql(string value)
        {
            // Null becomes an empty string, then the value is decoded by RestApiHandler, and only
            // then escaped. Quotes produced by decoding are therefore doubled too.
            return EscapeSql(RestApiHandler.GetDecodedValue(value ?? ""));
        }

        private static string CheckObjectName(string name)
        {
            // Accepts a letter followed by letters, digits, _, $ or #, with at most one
            // dot-qualified second part. For example, SCHEMA_A.TABLE_B passes, while TABLE B,
            // A.B.C or null raise CustomException; an accepted name is returned unchanged.
            if (name == null || !Regex.IsMatch(name, @"^[A-Za-z][A-Za-z0-9_$#]*(\.[A-Za-z][A-Za-z0-9_$#]*)?$"))
                throw new CustomException("Invalid object name.");
            return name;
        }

        /// <summary>
        /// Returns one model per configured key column of the setup. For expression rows, COLUMN_ID
        /// is overwritten with COLUMN_EXPRESSION, so callers read COLUMN_ID as either a column name
        /// or an expression. A setup with no columns raises CustomException naming the key.
        /// </summary>
        public List<NumberGenerationDataModel> GetColumnsFromNumGenSetup(string OrgId, string NumberGenCode, OracleCommand command)
        {
            List<NumberGenerationDataModel> lst = new List<NumberGenerationDataModel>();
            string query = "select COLUMN_ID,COLUMN_TYPE,COLUMN_EXPRESSION from NUM_GEN_SETUP_DTL_T " +
                               " where ORG_ID='" + EscapeSql(OrgId) + "' and NUMGEN_ID='" + EscapeSql(NumberGenCode) + "'";
                        
            DataTable dt = DB.ExecuteQuery(query, command);
    
            foreach (DataRow dr in dt.Rows)
            {
                NumberGenerationDataModel model = new NumberGenerationDataModel();
                model.COLUMN_ID = dr["COLUMN_ID"].ToString();
                model.COLUMN_TYPE = dr["COLUMN_TYPE"].ToString();
                // isExpression is checked only after both COLUMN_ID and COLUMN_TYPE have been set
                // on the model.
                if (model.isExpression)
                    model.COLUMN_ID = dr["COLUMN_EXPRESSION"].ToString();
                lst.Add(model);
            }

            if (lst.Count == 0)
            {
                throw new CustomException("Number Generation Columns not Defined against key: " + NumberGenCode);
            }

            return lst;
        }
        public int GetNumberLength(int OrgId, string NumberGenCode)
        {
            string query = "select NUMBER_LENGTH from NUM_GEN_SETUP_HD_T where ORG_ID='" + OrgId.ToString() +
                                "' and NUMGEN_ID='" + EscapeSql(NumberGenCode) + "'";
            string number_length = DB.ExecuteQuery(query)?.Rows[0][0].ToString();

            // A database null turns into an empty string, which becomes 0 here; a length of 0
            // means the number gets no padding.
            number_length = number_length == string.Empty ? "0" : number_length;

            return Convert.ToInt32(number_length);

        }

        public DataTable GetTerms(string tableName)
        {
            // Lists the NOT NULL columns of the named table from Oracle's ALL_TAB_COLUMNS, limited
            // to three owners. DISTINCT merges identical id/name pairs when the table exists under
            // more than one of those owners, and the result is ordered by column name.
            string query = "SELECT DISTINCT COLUMN_ID TERM_ID, COLUMN_NAME TERM_COLUMN_NAME FROM ALL_TAB_COLUMNS WHERE TABLE_NAME='" + EscapeSql(tableName) + "' AND NULLABLE='N' AND (OWNER='FENLEREX' or OWNER='HCM' or OWNER='FENLEREX_UAT'  ) ORDER BY COLUMN_NAME";
            DataTable dt = DB.ExecuteQuery(query);


            return dt;
        }
        public DataTable GetTableData(string tableName)
        {
            // The condition 2=1 is never true, so the result has the table's column layout and no
            // rows.
            string query = "select * from " + CheckObjectName(tableName) + " where 2=1";
            return DB.ExecuteQuery(query);
        }
        /// <summary>
        /// Columns and Values are parallel arrays. When the requested column is snofield and its
        /// value is empty, MaxValue is returned instead; otherwise the matching value comes back,
        /// or null when the column is absent.
        /// </summary>
        public string GetColumnValue(SaveDataModel record, string ColName)
        {
            for (int i = 0; i < record.Columns.Length; i++)
            {
                if (record.Columns[i] == ColName && ColName == record.snofield && string.IsNullOrEmpty(record.Values[i])  )
                {
                    return record.MaxValue.ToString()??"";
                }
                if (record.Columns[i] == ColName)
                {
                    return record.Values[i];
                }
            }
            return null;
        }
        public static string GetColumnValueFromPostModel(PostingDataModel record, string str)
        {
            // Returns the value at the first exact, case-sensitive match in COLS, or null when the
            // name is absent.
            for (int i = 0; i < record.COLS.Length; i++)
            {
                if (record.COLS[i] == str)
                    return record.VALS[i];
            }
            return null;
        }
        // to get sequence no on the basis of next number
        public static string GetNewNumber(TakafulDocDataModel model, PostingDataModel post_model, OracleCommand command)
        {
            // The document-number key names the setup. Failures other than CustomException are
            // logged and rethrown as a CustomException naming this key.
            string NumGenCode = model.DocNoKey;
            string new_number = null;
            try
            {

            
            NumberGenerationService service = new NumberGenerationService();
            List<NumberGenerationDataModel> ls = service.GetColumnsFromNumGenSetup(model.OrgId.ToString()??"", NumGenCode, command);

                string whrStr = string.Empty;
                // count decides whether the next condition starts with where or and.
                int count = 0;
                foreach (NumberGenerationDataModel item in ls)
                {
                    string val = "";
                    string str = item.COLUMN_ID;
                    // The number field itself is left out of the grouping condition, since it is
                    // the value being computed.
                    if (str == model.DocNoFieldName)
                        continue;

                    // A posted NEW_DOC_TYPE takes the place of the type column's posted value in
                    // the condition.
                    if (str == model.DocTypeFieldName && !string.IsNullOrEmpty(post_model.NEW_DOC_TYPE))
                        whrStr += count == 0 ? " where " + str + "='" + DecodeAndEscapeSql(post_model.NEW_DOC_TYPE) + "'" : " and " + str + "='" + DecodeAndEscapeSql(post_model.NEW_DOC_TYPE) + "'";
                    else if (item.isExpression)
                    {
                        // The stored expression is decoded, and a copy with the posted values
                        // substituted becomes the right-hand side. For example, substr(BRANCH,1,2)
                        // with BRANCH=B17 gives where substr(BRANCH,1,2)= substr('B17',1,2), so
                        // rows are grouped by the expression's value.
                        str = RestApiHandler.GetDecodedValue(str);
                        val = ReplacePlaceHolders(post_model, str);

                        whrStr += count == 0 ? " where " + str + "= " + val + " " :
                                " and " + str + "= " + val + " ";
                    }
                    else
                        whrStr += count == 0 ? " where " + str + "='" + DecodeAndEscapeSql(GetColumnValueFromPostModel(post_model, str)) + "'" :
                                " and " + str + "='" + DecodeAndEscapeSql(GetColumnValueFromPostModel(post_model, str)) + "'";

                    count++;

                }
                // The next number is the maximum among the matching rows plus one, padded to this
                // length.
                int number_length = service.GetNumberLength(model.OrgId, NumGenCode);
                new_number = GetMaxDocNo(whrStr,command, model.TableName, model.DocNoFieldName, number_length);
                    }
            catch (CustomException e) { throw e; }
            catch (Exception e)
            {
                LogHelper.WriteError(e);
                throw new CustomException("Problem in Number Generation Setup for " + NumGenCode);
            }
            return new_number;
        }

        public static string GetMaxDocNo(string cond, OracleCommand comand, string TableName, string columnName, int numberLength = 0)
        {
            // Both names are checked before use. cond is appended as given, so it must be either a
            // complete WHERE clause or empty. For example, numbers up to 41 with length 6 give
            // 000042; a negative length, or one shorter than the digit count, leaves the number
            // unpadded.
            CheckObjectName(TableName);
            CheckObjectName(columnName);
            string query = "select " + DBSyntax.IsNull("max(to_number(" + columnName + "))", "0") + "+1 from " + TableName + " " + cond;
            // For GL_VOUCHER_HEADER_T, numbering starts at the third character, so a stored JV0041
            // counts as 41. The value returned does not carry those first two characters.
            if(TableName == "GL_VOUCHER_HEADER_T")  query = "select " + DBSyntax.IsNull("max(to_number(substr(" + columnName + ",3)))", "0") + "+1 from " + TableName + " " + cond;
            string max_no = DB.ExecuteQuery(query, comand).Rows[0][0].ToString();   
            
            return max_no.PadLeft(Math.Max(numberLength, 0), '0');
        }



        /// <summary>
        /// Replaces, in COLS order, every occurrence of each column name in the expression with its
        /// escaped value in quotes; for example, O'K becomes 'O''K'. The replacement is plain text,
        /// so a name that also appears inside a longer name or a literal is replaced there too. The
        /// result is trimmed.
        /// </summary>
        public static string ReplacePlaceHolders(PostingDataModel model, string ExpressionValue)
        {

            for (int i = 0; i < model.COLS.Length; i++)
            {
                    ExpressionValue = ExpressionValue.Replace(model.COLS[i], "'" + EscapeSql(model.VALS[i]) + "'");
            }
            return ExpressionValue.Trim();
        }

        //For getting new reference no.
        public static string GetNewRefNo(TakafulDocDataModel model, PostingDataModel post_model, string key)
        {
            // Format parts are appended in DISPLAY_ORDER. Type DB selects the HTML-decoded
            // expression from dual with posted values substituted, type F adds the text as is,
            // type S adds the posted value of the named column, and any other type is skipped. For
            // example, F INV/ followed by S BRANCH with B17 gives INV/B17.
            string ref_no = string.Empty;
            string db_query = string.Empty;           
            try
            {
                DataTable dt = GetRefNoFormater(model.OrgId, key);

                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        string ExpressionValue = HttpUtility.HtmlDecode(dr["EXPRESSION_VALUE"].ToString().Trim());

                        if (dr["EXPRESSION_TYPE"].ToString() == "DB")
                        {
                            ExpressionValue = ReplacePlaceHolders(post_model, ExpressionValue);
                            db_query = " select " + ExpressionValue + " from dual ";
                            ref_no += DB.ExecuteQuery(db_query).Rows[0][0].ToString();
                        }
                        else if (dr["EXPRESSION_TYPE"].ToString() == "F")
                        {
                            ref_no += ExpressionValue;
                        }
                        else if (dr["EXPRESSION_TYPE"].ToString() == "S")
                        {
                            ref_no += GetColumnValueFromPostModel(post_model, ExpressionValue);
                        }
                    }
                }
                // An empty result raises CustomException, whether it comes from there being no
                // format rows or from parts that all yielded nothing.
                if (string.IsNullOrEmpty(ref_no)) throw new CustomException("Reference No. Format for " + key + " is not Configured Correctly.. ");
            }
            catch (CustomException e) { throw e; }
            catch (Exception e)
            {
                // Any other error is logged and replaced by a CustomException naming the key.
                LogHelper.WriteError(e);
                throw new CustomException("Problem in Reference No. Format Setup for " + key);                  
            }
            return ref_no;
        }

        //get new unique ticket no
        public static string GetNewUniqueTicketNumber(TakafulDocDataModel model, PostingDataModel post_model, string key, string ticketNumber)
        {
            // Follows the same part rules as GetNewRefNo, but expressions are decoded with
            // RestApiHandler instead of HTML decoding. There is no catch here, so database errors
            // reach the caller unwrapped.
            string ref_no = string.Empty;
            string db_query = string.Empty;

            DataTable dt = GetRefNoFormater(model.OrgId, key);

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    string ExpressionValue = RestApiHandler.GetDecodedValue(dr["EXPRESSION_VALUE"].ToString().Trim());

                    if (dr["EXPRESSION_TYPE"].ToString() == "DB")
                    {
                        
                        // A DB part of exactly DOCUMENT_NO is not queried. Instead the posted
                        // document number is substituted in and cut down by GetTrimmedTicketDocNo.
                        if(ExpressionValue == "DOCUMENT_NO")
                        {
                            ref_no += GetTrimmedTicketDocNo(ReplacePlaceHolders(post_model, ExpressionValue));
                        }
                        else
                        {
                            // A DB part of exactly TICKET_ID selects the given ticket number as a
                            // quoted literal. Any other expression is filled from the posted
                            // values before it is selected.
                            ExpressionValue = ExpressionValue == "TICKET_ID" ? "'" + EscapeSql(ticketNumber) + "'" : ReplacePlaceHolders(post_model, ExpressionValue);
                            db_query = " select " + ExpressionValue + " from dual ";
                            ref_no += DB.ExecuteQuery(db_query).Rows[0][0].ToString();
                        }
                        
                    }
                    else if (dr["EXPRESSION_TYPE"].ToString() == "F")
                    {
                        ref_no += ExpressionValue;
                    }
                    else if (dr["EXPRESSION_TYPE"].ToString() == "S")
                    {
                        ref_no += GetColumnValueFromPostModel(post_model, ExpressionValue);
                    }
                }
            }
            if (string.IsNullOrEmpty(ref_no)) throw new CustomException("Reference No. Format is not Configured Correctly.. ");
            return ref_no;
        }

        public static string GetTrimmedTicketDocNo(string docNm)
        {
            // Takes the second slash-separated piece, or the whole text when there is no slash,
            // and keeps what comes before its first hyphen. Quotes then become spaces and the
            // result is trimmed. For example, 'ABC/00042-1' gives 00042, and '00042-2' also gives
            // 00042.
            string[] parts = docNm.Split('/');
            int index = 0;

            if (parts.Length > 1)
                index = 1;

            string docNo = parts[index].Split('-')[0];

            docNo = docNo.Replace('\'', ' ');
            docNo = docNo.Trim();
            return docNo;
        }
        public static DataTable GetRefNoFormater(int orgId, string key)
        {
            // Returns a key's format parts for one organisation in DISPLAY_ORDER, which is the
            // order the builders concatenate them.
            string en_query = "SELECT EXPRESSION_TYPE, EXPRESSION_VALUE FROM DOC_REF_FORMAT_DTL_T" +
                               " WHERE ORG_ID = '" + orgId.ToString() + "'" +
                               " AND CODE = '" + EscapeSql(key) + "' ORDER BY DISPLAY_ORDER";
            DataTable dt = DB.ExecuteQuery(en_query);
            return dt;
        }
    }
}
