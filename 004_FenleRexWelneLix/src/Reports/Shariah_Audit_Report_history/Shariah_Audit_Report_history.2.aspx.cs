/*
 * Shows an RDLC report of company setup lock-year rows whose verified date lies between the FD and
 * TD query-string dates. On first load, Page_Load normalizes both dates through ToSqlDate and
 * builds the query. GetDataSet runs the query and wraps the result table as a report source, which
 * the page attaches after setting three parameters.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;
using System.Data;
using Microsoft.Reporting.WebForms;

namespace FenleRex.WelneLix.Reports.Shariah_Audit_Report_history
{
    public partial class Shariah_Audit_Report_history : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request, so postbacks from the viewer keep the configured
            // report instead of rebuilding it.
            if (!Page.IsPostBack)
            {
                string FD = Request.QueryString["FD"];
                string TD = Request.QueryString["TD"];
                string username = "demo_user";
                string query = "SELECT * FROM xbrl.company_setup_lock_year WHERE  VERIFIED_DATE BETWEEN to_date ( '" + ToSqlDate(FD) + "','yyyy-mm-dd') and to_date ( '" + ToSqlDate(TD) + "','yyyy-mm-dd')  ";
                var ds = GetDataSet(query, "LyDS", "LyDS");
               
                ReportViewer1.Visible = true;
                ReportViewer1.LocalReport.ReportPath = Server.MapPath("../ShariahAuditReporthistory/Shariah_Audit_Report_history.rdlc");
                ReportParameter[] reportParameter = new ReportParameter[3];
                // Passes the raw query-string text, not the value normalized by ToSqlDate for the
                // query.
                reportParameter[0] = new ReportParameter("fromdate", FD);
                reportParameter[1] = new ReportParameter("todate", TD);
                reportParameter[2] = new ReportParameter("username", username);
                ReportViewer1.LocalReport.SetParameters(reportParameter);
                ReportViewer1.LocalReport.DataSources.Add(ds);
            }
        }

        private static string ToSqlDate(string value)
        {
            DateTime date;
            // Needs a four-digit year and a two-digit month and day, so a one-digit month fails
            // and yields an empty string.
            if (DateTime.TryParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            return string.Empty;
        }

        public ReportDataSource GetDataSet(string query, string DataSetName, string DataTableName)
        {
            DataTable dt = DB.ExecuteQuery(query);
            dt.TableName = DataTableName;
            dt.AcceptChanges();
            ReportDataSource rds = new ReportDataSource();
            // Clears earlier sources as a side effect, so it must run before the Add in Page_Load,
            // leaving exactly one source.
            ReportViewer1.LocalReport.DataSources.Clear();
            rds.Name = DataSetName;
            rds.Value = dt;
            return rds;
        }
    }
}
