/*
 * Helpers for travel documents. A TravelModel is built from a saved record, and its fields are
 * copied into a PostingDataModel of parallel column and value arrays. GetRefNo then assembles a
 * reference number segment by segment from the DOC_REF_FORMAT_DTL_T rows for a format code. A
 * segment can be fixed text, a posting column's value, or a SQL expression evaluated against dual
 * after the column names in it are replaced by quoted values.
 */
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.Travel;
namespace FenleRex.WelneLix.Services.Travel
{
    public class TravelUtility
    {
        public static TravelModel GetDocObjForDBService(SaveDataModel record)
        {
            LogHelper.WriteToLog("record: " + JsonConvert.SerializeObject(record), false);
            var dbService = new DBService();
            var docObj = new TravelModel();
            {
                // Convert.ToInt32 gives 0 for a null column value and throws on non-numeric text.
                docObj.OrgId = Convert.ToInt32(dbService.GetColumnValue(record, "ORG_ID"));
                docObj.BranchId = Convert.ToInt32(dbService.GetColumnValue(record, "BRANCH_ID"));
                docObj.START_DATE = dbService.GetColumnValue(record, "START_DATE");
            }
            return docObj;
        }
        public static string RefNoKey = "TRAVEL_POLICY_NO";
        public static string MasterRefNoKey = "";
        public static string DocNoKey = "TRAVEL_POLICY_NO";
        public static string GetRefNo(TravelModel model, string key, OracleCommand command)
        {
            PostingDataModel postingModel = new PostingDataModel();
            FillPostingModel(postingModel, model);
            string refNo = "";
            // Rows are read in DISPLAY_ORDER and their segments appended in that order.
            // EXPRESSION_TYPE values other than DB, F and S add nothing.
            string sql = "SELECT EXPRESSION_TYPE, EXPRESSION_VALUE FROM DOC_REF_FORMAT_DTL_T WHERE ORG_ID = '" + model.OrgId.ToString() + "' AND CODE = '" + EscapeSql(key) + "' ORDER BY DISPLAY_ORDER";
            DataTable dt = DB.ExecuteQuery(sql, command);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow refNoDtlRow in dt.Rows)
                {
                    string format = refNoDtlRow["EXPRESSION_VALUE"].ToString().Trim();
                    if (refNoDtlRow["EXPRESSION_TYPE"].ToString() == "DB")
                    {
                        format = ReplacePlaceHolders(postingModel, format);
                        sql = " select " + format + " from dual ";
                        string dbValue = DB.ExecuteQuery(sql, command).Rows[0][0].ToString();
                        // Column 1 is EXPRESSION_VALUE. When it is exactly START_DATE, the result
                        // is parsed as dd/MM/yyyy and appended as year/month/day without zero
                        // padding, so a day of 05 becomes 5.
                        if (!string.IsNullOrEmpty(dbValue) && refNoDtlRow[1].ToString() == "START_DATE")
                        {
                            DateTime startDate = dbValue.ToDateTime("dd/MM/yyyy").Value;
                            refNo = refNo + startDate.Year.ToString() + "/" + startDate.Month.ToString() + "/" + startDate.Day.ToString();
                        }
                        else
                        {
                            refNo = refNo + dbValue;
                        }
                    }
                    else if (refNoDtlRow["EXPRESSION_TYPE"].ToString() == "F")
                    {
                        refNo = refNo + format;
                    }
                    else if (refNoDtlRow["EXPRESSION_TYPE"].ToString() == "S")
                    {
                        // An S segment names a posting column; an unknown name yields null, which
                        // appends nothing.
                        refNo = refNo + GetColumnValue(postingModel, format);
                    }
                }
            }
            // An empty result, whether from no rows or only empty segments, is reported as a
            // misconfigured format.
            if (string.IsNullOrEmpty(refNo))
                throw new CustomException("Reference No. Format is not Configured Correctly.. ");
            return refNo;
        }
        public static void FillPostingModel(PostingDataModel model, TravelModel DocObj)
        {
            String[] str = { "ORG_ID", "START_DATE", "DOCUMENT_NUMBER" };
            String[] str2 = new String[str.Length];
            str2[0] = DocObj.OrgId.ToString() ?? "";
            str2[1] = DocObj.START_DATE;
            str2[2] = DocObj.DOCUMENT_NUMBER;
            model.COLS = str;
            model.VALS = str2;
            FillKeys(model);
        }
        /// <summary>
        /// Dictionary.Add throws on a repeated column name. REF_NO is added under
        /// GDH_DOC_REFERENCE_NO even when it is null.
        /// </summary>
        public static void FillKeys(PostingDataModel model)
        {
            var keyValues = new System.Collections.Generic.Dictionary<string, string>();
            int i = 0;
            foreach (var cols in model.COLS)
            {
                keyValues.Add(cols, model.VALS[i]);
                i++;
            }
            keyValues.Add("GDH_DOC_REFERENCE_NO", model.REF_NO);
            model.keys = keyValues;
        }
        #region Util functions
        /// <summary>
        /// Linear search that returns the first matching value, or null when the column is absent.
        /// </summary>
        public static string GetColumnValue(PostingDataModel record, string str)
        {
            for (int i = 0; i < record.COLS.Length; i++)
            {
                if (record.COLS[i] == str)
                    return record.VALS[i];
            }
            return null;
        }
        public static string ReplacePlaceHolders(PostingDataModel model, string ExpressionValue)
        {
            for (int i = 0; i < model.COLS.Length; i++)
            {
                // Plain text replacement in COLS order, so a column name also matches inside
                // longer text in the expression; null values become ''.
                ExpressionValue = ExpressionValue.Replace(model.COLS[i], "'" + EscapeSql(model.VALS[i]) + "'");
            }
            
            return ExpressionValue.Trim();
        }
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
    }

}
