/*
 * Shows the GL AML risk assessment form in a ReportViewer, pointing it at its report definition on
 * the first load.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Microsoft.Reporting.WebForms;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports.GLAMLRiskAssessmentForm
{  
    public partial class GLAMLRiskAssessmentForm : System.Web.UI.Page
    {
        /// <summary>
        /// Runs the query, names the resulting table and returns it wrapped as a data source with
        /// the given name. It clears the viewer's current data sources but does not add the new
        /// one; the caller must do that.
        /// </summary>
        public ReportDataSource GetDataSet(string query, string DataSetName, string DataTableName)
        {
            DataTable dt = DB.ExecuteQuery(query);
            dt.TableName = DataTableName;
            dt.AcceptChanges();
            ReportDataSource Dataset = new ReportDataSource();
            this.ReportViewer1.LocalReport.DataSources.Clear();
            Dataset.Name = DataSetName;
            Dataset.Value = dt;
            return Dataset;
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                ReportViewer1.Visible = true;
                // The report path is mapped from a relative path in a sibling folder under this
                // page's directory.
                ReportViewer1.LocalReport.ReportPath = Server.MapPath(@"../GLAMLRiskAssessmentForm/GL-AMLRiskAssessmentForm.rdlc");
            }
        }       
        
    }   
}
