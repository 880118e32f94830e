/*
 * Builds a document reference number from a stored format. GetReferenceNo reads the format's parts
 * in display order, and GetAllColsValue joins them into one string. For parts drawn from the
 * database, GetDbColsValue fetches one value from GL_VOUCHER_HEADER_T. Each part is carried as a
 * TYPE|VALUE string: type F appends the value literally, and type DB appends the value of the
 * column it names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services.DocumentReference
{
    public class DocumentReferenceService
    {
        private DBService Service = new DBService();

        public string GetReferenceNo(string headerCode)
        {
            var refNo = string.Empty;

            List<string> cols = new List<string>();
            DataTable dt = new DataTable();

            string b = System.Configuration.ConfigurationManager.AppSettings["constr"];
            using (OracleConnection con = new OracleConnection(b))
            {
                con.Open();
                var sql = @" select EXPRESSION_TYPE,EXPRESSION_VALUE from DOC_REF_FORMAT_DTL_T";
                
                // CODE selects the format, with its quotes doubled so it stays inside the literal.
                // ORDER BY DISPLAY_ORDER makes the parts concatenate in their defined sequence.
                sql = sql + " where CODE='" + (headerCode == null ? null : headerCode.Replace("'", "''")) + "' ORDER BY DISPLAY_ORDER ASC";
                OracleCommand command = con.CreateCommand();
                OracleTransaction transaction;
                SaveDataModel transferData = new SaveDataModel();
                transaction = con.BeginTransaction();
                try
                {
                    dt = DB.ExecuteQuery(sql, command);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string type = dt.Rows[i].ItemArray[0].ToString();
                            string value = dt.Rows[i].ItemArray[1].ToString();
                            // Packs each part as, for example, "F|JV-" or "DB|VOUCHER_NO" for
                            // GetAllColsValue to split apart.
                            cols.Add(type + "|" + value);
                        }
                        System.Console.WriteLine();
                    }
                    // Runs even when no rows were found, in which case the list is empty and the
                    // result is an empty string.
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
        /// Parts whose type is neither F nor DB add nothing. For example, F|JV- followed by
        /// DB|VOUCHER_NO yields "JV-" plus that column's fetched value.
        /// </summary>
        public string GetAllColsValue(List<string> cols)
        {
            string refNo = "";

            foreach (string col in cols)
            {
                if(col.Split('|')[0] == "F")
                {
                    refNo = refNo + col.Split('|')[1].Trim();
                }
                if(col.Split('|')[0] == "DB")
                {
                    refNo = refNo + GetDbColsValue(col.Split('|')[1].Trim());
                }
            }

            return refNo;
        }

        /// <summary>
        /// Uses the part's value as a column name and reads it through DBService.GetData. An empty
        /// result returns an empty string.
        /// </summary>
        public string GetDbColsValue(string col)
        {
            string[] cols = { col };
            DataTable dt = new DataTable();
            var refNo = string.Empty;
            SaveDataModel sdm = new SaveDataModel();
            sdm.TableName = "GL_VOUCHER_HEADER_T";
            sdm.Columns = cols;
            // The Oracle rownum = 1 limit returns at most one row and applies no ordering.
            sdm.ExtraClause = " where rownum = 1";

            dt = Service.GetData(sdm);

            if (dt != null && dt.Rows.Count > 0)
            {
                // Because at most one row comes back, the loop just keeps that row's value.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    refNo = dt.Rows[i].ItemArray[0].ToString();
                }
                System.Console.WriteLine();
            }

            return refNo;
        }
    }
}
