/*
 * Shows the search history report. On the first request, Page_Load reads every row of
 * AML_SEARCH_HISTORY in ascending serial_no order into a table named SearchHistoryDT. It binds
 * that table as data source SearchHistoryDS and loads SearchHistory.rdlc, resolved relative to
 * this page.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;

namespace FenleRex.WelneLix.Reports.WebSearch
{
    public partial class WebSearch : Page
    {
        /// <summary>
        /// Runs the query and returns its table wrapped as data source DataSetName, with rows
        /// marked unchanged. It also clears ReportViewer1's data sources, so the caller adds the
        /// result afterwards.
        /// </summary>
        public ReportDataSource GetDataSet(string query, string DataSetName, string DataTableName)
        {
            DataTable dtJson = DB.ExecuteQuery(query);
            dtJson.TableName = DataTableName;
            dtJson.AcceptChanges();
            ReportDataSource datasource = new ReportDataSource();

            ReportViewer1.LocalReport.DataSources.Clear();

            datasource.Name = DataSetName;
            datasource.Value = dtJson;

            return datasource;
        }

        protected void Page_Load(object sender, EventArgs e)
        {

            #region Search History Report
            if (!Page.IsPostBack)
            {
                string query = " select * from AML_SEARCH_HISTORY order by serial_no asc";
                ReportDataSource datasource = GetDataSet(query, "SearchHistoryDS", "SearchHistoryDT");
                ReportViewer1.Visible = true;
                ReportViewer1.LocalReport.ReportPath = Server.MapPath("../WebSearch/SearchHistory.rdlc");
                ReportViewer1.LocalReport.DataSources.Add(datasource);


            }

            #endregion

        }
    }
}
