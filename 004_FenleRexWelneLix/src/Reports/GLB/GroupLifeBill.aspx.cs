/*
 * Shows a group life bill through a local RDLC report whose data comes only from constant rows
 * selected from Oracle's dual table, so every request shows the same fixed values. Page_Load calls
 * getdata on the first request only. getdata runs two queries through GetDataSet, which returns
 * each result as a named ReportDataSource. It then points the viewer at the report file and
 * attaches both sources.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Oracle.ManagedDataAccess.Client;
using Microsoft.Reporting.WebForms;
using System.Data;

namespace FenleRex.WelneLix.Reports.GLB
{
    public partial class GroupLifeBill : System.Web.UI.Page
    {
        /// <summary>
        /// Runs the query on a new connection built from the constr app setting, fills a DataTable
        /// with the result and wraps that table in a ReportDataSource named TableName.
        /// </summary>
        public ReportDataSource GetDataSet(string query, string TableName)
        {
            OracleConnection myConnection = new OracleConnection(ConfigurationManager.AppSettings["constr"].ToString());
            OracleDataAdapter myCommand = new OracleDataAdapter(query, myConnection);
            DataTable dsAPI = new DataTable();
            myCommand.Fill(dsAPI);
            dsAPI.TableName = TableName;
            dsAPI.AcceptChanges();
            ReportDataSource rds1;
            rds1 = new ReportDataSource();

            // Every call empties the viewer's data sources. Callers must therefore make all their
            // calls first and add the sources only after the last one, as getdata does.
            ReportViewer1.LocalReport.DataSources.Clear();
            // The datasource name that you gave in the report when you created the data source.
            rds1.Name = TableName;
            rds1.Value = dsAPI;
            return rds1;
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Skipping postbacks keeps the report from being rebuilt and queried again on each
                // round trip.
                getdata();
            }
        }
        public void getdata()
        {
            try
            {
                //--------------------------For Master Table Providing CustomerDetails


                string Query = "Select 'Sample Contact' Customer_Name, 'Manager Training Development'Customer_Destignation ,'Sample Company'Company_Name ,'1 Example Street Sample City'Company_Address " +
                    " ,'GL202200742808/31/03/2022' Bill_No,'31/03/2022' Bill_Date,'28 Mar 2022' DateFrom,'31 Mar 2022' DateTo,'Sample' Participant_Name,'28-Mar-2022' Sceheme_Period " +
                    " ,'Yearly' Mode_of_Paymen,'Head Office' Branch,'5,000,000' Free_Cover_Limit from dual";
                ReportDataSource rds1 = GetDataSet(Query, "Customer_Details");


                //---------------------Work For DataSet 2

                string Query2 = "select '50' Lives,'50000' Amount from dual";
                ReportDataSource rds2 = GetDataSet(Query2, "Company_DetailsDS");



                ReportViewer1.Visible = true;
                // The .rdlc path starts at the physical application root and then goes one
                // directory up through "../".
                ReportViewer1.LocalReport.ReportPath = Request.MapPath(Request.ApplicationPath) + "../Reports/GLB/GroupLifeBill.rdlc";
                ReportViewer1.LocalReport.DataSources.Add(rds1);
                ReportViewer1.LocalReport.DataSources.Add(rds2);
            }
            catch (Exception)
            {

                throw;
            }
        }
    }
}
