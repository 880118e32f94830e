/*
 * Builds a document reference number from the format rows stored for a header code. GetReferenceNo
 * reads each row's expression type and value in DISPLAY_ORDER and packs them into "type|value"
 * strings. GetAllColsValue then joins fixed text with values read from GL_VOUCHER_HEADER_T through
 * GetDbColsValue. An unknown code yields an empty string.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.SystemParameters;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.SystemParameters
{
    public class DocumentReferenceService
    {

        DBService Service = new DBService();

        public string GetReferenceNo(string headerCode) {
            string refNo = string.Empty;
            List<string> cols = new List<string>();
            DataTable dt = new DataTable();

            // The connection string comes from the "constr" app setting and is opened here,
            // separately from the DB helper's own connections.
            string connectionString = ConfigurationManager.AppSettings["constr"];
            using (OracleConnection con = new OracleConnection(connectionString))
            { 
                con.Open();

                string query = " select EXPRESSION_TYPE,EXPRESSION_VALUE from DOC_REF_FORMAT_DTL_T";
                // A null header code puts '' in the filter, which matches no rows, so the result
                // is empty.
                query += " where CODE='" + (headerCode == null ? null : headerCode.Replace("'", "''")) + "' ORDER BY DISPLAY_ORDER ASC";

                OracleCommand command = con.CreateCommand();
                OracleTransaction transaction;

                SaveDataModel record = new SaveDataModel();
                transaction = con.BeginTransaction();

                    try {
                        dt = DB.ExecuteQuery(query, command);

                        if (dt != null && dt.Rows.Count != 0)
                        {
                            for (var i = 0; i < dt.Rows.Count; i++)
                            {
                                var exprType = dt.Rows[i].ItemArray[0].ToString();
                                var exprVal = dt.Rows[i].ItemArray[1].ToString();

                                // The pipe separates type from value. A value that itself contains
                                // '|' is cut at its first pipe when it is split later.
                                cols.Add(exprType + "|" + exprVal);
                            }
                            Console.WriteLine("");
                        }

                        refNo = GetAllColsValue(cols);
                    }
                    catch (Exception)
                    {
                        throw;
                    }

                }       

            return refNo;
        }

        /// <summary>
        /// "F" parts add their text trimmed, "DB" parts add a looked-up column value, and any other
        /// type is skipped. For example, F|INV- followed by DB|VOUCHER_NO gives "INV-" followed by
        /// that column's value.
        /// </summary>
        public string GetAllColsValue(List<string> cols)
        {
            string colValues = "";

            foreach (var col in cols)
            {
                if (col.Split('|')[0] == "F")
                {
                    colValues += col.Split('|')[1].Trim();
                }

                if (col.Split('|')[0] == "DB")
                {
                    colValues += GetDbColsValue(col.Split('|')[1].Trim());
                }
            }
            return colValues;
        }

        /// <summary>
        /// The column name is used as the only selected column of GL_VOUCHER_HEADER_T, and
        /// ExtraClause carries a rownum filter so that at most one row comes back.
        /// </summary>
        public string GetDbColsValue(string col)
        {
            string[] cols = new string[] { col };
            string exprValue = string.Empty;
            
            SaveDataModel record = new SaveDataModel();
            record.TableName = "GL_VOUCHER_HEADER_T";
            record.Columns = cols;
            record.ExtraClause = " where rownum = 1";

            DataTable dt = Service.GetData(record);

            if (dt != null && dt.Rows.Count != 0)
            {
                // Each pass overwrites exprValue, so the last row read wins. When no rows come
                // back, the result stays empty.
                for (var i = 0; i < dt.Rows.Count; i++)
                {
                    exprValue = dt.Rows[i].ItemArray[0].ToString();
                }
                Console.WriteLine("");
            }

            return exprValue;
        }
    }
}
