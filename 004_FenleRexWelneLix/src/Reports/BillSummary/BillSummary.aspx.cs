/*
 * Renders the BillSummary local report in a ReportViewer on the first page load. Page_Load reads
 * several query-string values and builds eight ReportDataSource objects through GetDataSet. It
 * then sets the .rdlc path and adds all eight sources. GetDataSet clears the viewer's data sources
 * on every call, so all sources have to be built before any is added. If a source were added and
 * GetDataSet called again, that source would be dropped.
 */
using Microsoft.Reporting.WebForms;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;
using Newtonsoft.Json;
using System.Data;
using FenleRex.WelneLix.Models;
using System.Data.OleDb;


namespace FenleRex.WelneLix.Reports.BillSummary
{
    public class BillSummary : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected ReportViewer ReportViewer1;

        /// <summary>
        /// Takes the DataTable returned by DB.ExecuteQuery for the query, names it DataTableName
        /// and wraps it in a ReportDataSource named DataSetName. The viewer binds a source to the
        /// report dataset with that same name.
        /// </summary>
        public ReportDataSource GetDataSet(string query, string DataSetName, string DataTableName)
        {



            DataTable RDT = DB.ExecuteQuery(query);
            RDT.TableName = DataTableName;
            // AcceptChanges marks every row as unchanged, so the table is handed over with no
            // pending row states.
            RDT.AcceptChanges();
            ReportDataSource rpd = new ReportDataSource();
            ReportViewer1.LocalReport.DataSources.Clear();
            rpd.Name = DataSetName;
            rpd.Value = RDT;
        
            return rpd;

        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // The report is built only on the first request, not on postbacks.
            if (this.Page.IsPostBack == false)
            {
                string FromDate = Request.QueryString["r"];
                string ToDate = Request.QueryString["a"];
                string DIST = Request.QueryString["o"];


                string DPC = Request.QueryString["DPC"];
                string IC = Request.QueryString["IC"];

                string DT = Request.QueryString["DT"];


                string CID = Request.QueryString["CID"];


                string query1 = "	SELECT * from dual";
                // The dataset names BillSummary1 through BillSummary8 are what the report binds
                // to, and each is paired with a matching table name from BillSummaryDT1 to
                // BillSummaryDT8.
                ReportDataSource RDTSD = GetDataSet(query1, "BillSummary1", "BillSummaryDT1");


                string query2 = "	SELECT * from dual";
                ReportDataSource RDTSD1 = GetDataSet(query2, "BillSummary2", "BillSummaryDT2");

                string query3 = "	SELECT * from dual";
                ReportDataSource RDTSD2 = GetDataSet(query3, "BillSummary3", "BillSummaryDT3");

                string query4 = "	SELECT * from dual";
                ReportDataSource RDTSD3 = GetDataSet(query4, "BillSummary4", "BillSummaryDT4");

                string query5 = "	SELECT * from dual";
                ReportDataSource RDTSD4 = GetDataSet(query5, "BillSummary5", "BillSummaryDT5");


                string query6 = "	SELECT * from dual";
                ReportDataSource RDTSD5 = GetDataSet(query6, "BillSummary6", "BillSummaryDT6");

                string query7 = "	SELECT * from dual";
                ReportDataSource RDTSD6 = GetDataSet(query7, "BillSummary7", "BillSummaryDT7");

                string query8 = "	SELECT * from dual";
                ReportDataSource RDTSD7 = GetDataSet(query8, "BillSummary8", "BillSummaryDT8");



                ReportViewer1.Visible = true;


                // MapPath resolves relative to this page's folder, so
                // ../BillSummary/BillSummary.rdlc points back into the same BillSummary directory.
                ReportViewer1.LocalReport.ReportPath = Server.MapPath("../BillSummary/BillSummary.rdlc");

                ReportViewer1.LocalReport.DataSources.Add(RDTSD);
                ReportViewer1.LocalReport.DataSources.Add(RDTSD1);
                ReportViewer1.LocalReport.DataSources.Add(RDTSD2);
                ReportViewer1.LocalReport.DataSources.Add(RDTSD3);
                ReportViewer1.LocalReport.DataSources.Add(RDTSD4);
                ReportViewer1.LocalReport.DataSources.Add(RDTSD5);
                ReportViewer1.LocalReport.DataSources.Add(RDTSD6);
                ReportViewer1.LocalReport.DataSources.Add(RDTSD7);


            }
        }
    }
}
