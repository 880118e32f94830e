/*
 * Hosts a report viewer whose Page_Load does no work. It also provides JsonStringToDataTable,
 * which converts a flat JSON array of objects into a DataTable of string columns named after the
 * first object's keys, and which logs and rethrows on any malformed pair.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports
{
    public partial class KnockoffViewer : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {                
            }
        }

        public DataTable JsonStringToDataTable(string jsonString)
        {
            DataTable dt = new DataTable();

            // Brackets are removed everywhere, and objects are split on the literal },{.
            string[] jsonStringArray = Regex.Split(jsonString.Replace("[", "").Replace("]", ""), "},{");
            System.Collections.Generic.List<string> ColumnsName = new System.Collections.Generic.List<string>();
            foreach (string jSA in jsonStringArray)
            {
                // The lookahead splits only at commas followed by an even number of quotes, which
                // means commas outside quoted strings: {"a":"1,2","b":"3"} yields two pairs, not
                // three.
                string[] jsonStringData = Regex.Split(jSA.Replace("{", "").Replace("}", ""), ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
                foreach (string ColumnsNameData in jsonStringData)
                {
                    try
                    {
                        int idx = ColumnsNameData.IndexOf(":");
                        // Here idx - 1 removes the key's closing quote before the remaining quotes
                        // are stripped; a pair without a colon makes idx -1, and Substring throws.
                        string ColumnsNameString = ColumnsNameData.Substring(0, idx - 1).Replace("\"", "");
                        if (!ColumnsName.Contains(ColumnsNameString))
                        {
                            ColumnsName.Add(ColumnsNameString);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteError(ex);
                        throw new Exception(string.Format("Error Parsing Column Name : {0}", ColumnsNameData));
                    }
                }
                // Only the first object defines the columns.
                break;
            }
            foreach (string AddColumnName in ColumnsName)
            {
                dt.Columns.Add(AddColumnName);
            }
            foreach (string jSA in jsonStringArray)
            {
                string[] RowData = Regex.Split(jSA.Replace("{", "").Replace("}", ""), ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
                DataRow nr = dt.NewRow();
                foreach (string rowData in RowData)
                {
                    try
                    {
                        int idx = rowData.IndexOf(":");
                        string RowColumns = rowData.Substring(0, idx - 1).Replace("\"", "");
                        string RowDataString = rowData.Substring(idx + 1).Replace("\"", "");
                        // A key absent from the first object throws here, and every row error is
                        // logged and rethrown with the offending pair.
                        nr[RowColumns] = RowDataString;
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteError(ex);
                        throw new Exception(string.Format("Error Parsing Row Data : {0}", rowData));
                    }
                }
                dt.Rows.Add(nr);
            }
            return dt;
        }
    }
}
