/*
 * Renders an RDLC report from posted form values on the first page load. A query string from the
 * form is run through DB.ExecuteQuery. The resulting table is renamed to the posted table name so
 * it matches the report's data source name. The report file and any parameters are then attached
 * to ReportViewer1. A separate helper builds a DataTable of string columns from a flat JSON array
 * by splitting text rather than parsing JSON; Page_Load does not call it.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports
{
    public partial class GLReportWithDimensionsViewer : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Setup runs only on the initial request, so postbacks do not re-run the query.
            if (!Page.IsPostBack)
            {
                // Each field is read with ToString, so a missing form field throws before any
                // report is built.
                string ResultSet = Request.Form["ResulSet"].ToString();
                DataSet ds = new ReportsWeb.DataSet1();

                string TbaleName = Request.Form["TableName"].ToString();
                string OrgName = Request.Form["OrgName"].ToString();
                DataTable dt = ds.Tables[TbaleName];
                dt = DB.ExecuteQuery(ResultSet);
                // The table name must match the data source name the report expects; rds.Name gets
                // the same value below.
                dt.TableName = TbaleName;
                dt.AcceptChanges();



                ReportDataSource rds = new ReportDataSource();
                ReportViewer1.LocalReport.DataSources.Clear();


                rds.Name = TbaleName;
                rds.Value = dt;
                ReportViewer1.Visible = true;
                // GetFileName strips any directory part, so only files directly under ~/Reports
                // are loaded.
                ReportViewer1.LocalReport.ReportPath = Server.MapPath("~/Reports/" + System.IO.Path.GetFileName(Request.Form["ReportName"].ToString()));
                if (Request.Form["Params"] != null)
                {
                    // Params holds name=value pairs joined by "|", e.g. "Org=A|Year=B". A pair
                    // without "=" makes p[1] throw, and a value containing "=" keeps only the text
                    // before the second "=".
                    string[] Parameters = Request.Form["Params"].ToString().Split(new string[] { "|" }, StringSplitOptions.None);
                    ReportParameter[] reportParameters = new ReportParameter[Parameters.Length];
                    int plen = Parameters.Length;
                    for (int i = 0; i < Parameters.Length; i++)
                    {
                        string[] p = Parameters[i].Split(new string[] { "=" }, StringSplitOptions.None);
                        reportParameters[i] = new ReportParameter(p[0], p[1]);
                    }
                    ReportViewer1.LocalReport.SetParameters(reportParameters);
                }

                ReportViewer1.LocalReport.DataSources.Add(rds);
            }
        }

        /// <summary>
        /// Expects a flat array such as [{"a":"1","b":"2"}] with no commas, colons, braces or
        /// brackets inside keys or values.
        /// </summary>
        public DataTable JsonStringToDataTable(string jsonString)
        {
            DataTable dt = new DataTable();

            // Once every bracket is removed, splitting on "},{" yields one string per object.
            string[] jsonStringArray = Regex.Split(jsonString.Replace("[", "").Replace("]", ""), "},{");
            List<string> ColumnsName = new List<string>();
            foreach (string jSA in jsonStringArray)
            {
                string[] jsonStringData = Regex.Split(jSA.Replace("{", "").Replace("}", ""), ",");
                foreach (string ColumnsNameData in jsonStringData)
                {
                    try
                    {
                        int idx = ColumnsNameData.IndexOf(":");
                        // The substring stops one character before the colon, dropping the key's
                        // closing quote. For "name":"x" the colon is at index 6, so Substring(0,
                        // 5) gives the key with only its opening quote, and the Replace removes
                        // that.
                        string ColumnsNameString = ColumnsNameData.Substring(0, idx - 1).Replace("\"", "");
                        if (!ColumnsName.Contains(ColumnsNameString))
                        {
                            ColumnsName.Add(ColumnsNameString);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteError(ex);
                        // A segment with no colon gives idx -1 and a negative length, which is
                        // logged and rethrown with the segment text.
                        throw new Exception(string.Format("Error Parsing Column Name : {0}", ColumnsNameData));
                    }
                }
                // Column names come only from the first object, so keys that appear only in later
                // objects never become columns.
                break;
            }
            foreach (string AddColumnName in ColumnsName)
            {
                dt.Columns.Add(AddColumnName);
            }
            foreach (string jSA in jsonStringArray)
            {
                string[] RowData = Regex.Split(jSA.Replace("{", "").Replace("}", ""), ",");
                DataRow nr = dt.NewRow();
                foreach (string rowData in RowData)
                {
                    try
                    {
                        int idx = rowData.IndexOf(":");
                        string RowColumns = rowData.Substring(0, idx - 1).Replace("\"", "");
                        string RowDataString = rowData.Substring(idx + 1).Replace("\"", "");
                        // Values are stored as strings with all quotes removed. Pairs naming no
                        // existing column, or without a colon, are skipped by the empty catch.
                        nr[RowColumns] = RowDataString;
                    }
                    catch (Exception)
                    {
                    }
                }
                // A row is added for every object, even if none of its pairs matched a column.
                dt.Rows.Add(nr);
            }
            return dt;
        }
    }
}
