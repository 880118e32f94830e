/*
 * Lists the view, add, update and delete menu rights of every active role in each application.
 * PrepareReport runs a single unparameterised query and binds it as the ListOfBusinessDD data
 * source. It hands that source with the RDLC path to ReportHelper.PrepareReport, and failures are
 * logged and written to the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Reporting.WebForms;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.CalvoVio;
namespace FenleRex.WelneLix.Reports.ListOfRolesWithRights
{
    public partial class ListOfRolesWithRightsRe : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form2;
		protected Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first request builds the report; postbacks keep what the viewer already
            // holds.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        [Obsolete]
        private void PrepareReport()
        {
            try
            {
                List<ReportDataSource> reportDataSource = new List<ReportDataSource>();
                RdlcReportModel parameter = new RdlcReportModel();
                // The inner joins keep only roles with menu mappings whose menu and application
                // rows exist. Only roles are filtered on ACTIVE = 1, not menus, and rows sort by
                // application and then by role. The aliases become the column names the data
                // source exposes.
                string query = @"SELECT 
                AP.APPLICATION_DESC, R.ROLE_DESC, SM.MENU_DESC, RM.CONTROL_VIEW as VIEW_RIGHTS,RM.CONTROL_ADD AS  ADD_RIGHTS, RM.CONTROL_UPDATE as UPDATE_RIGHTS, RM.CONTROL_DELETE as DELETE_RIGHTS 
             --,RM.CONTROL_VERIFY VERIFY_RIGHTS, RM.CONTROL_APPROVE APPROVE_RIGHTS
                FROM SM_ROLE_SETUP_T R 
                INNER JOIN SM_APP_MENU_ROLE_MAPPING_T RM ON ( R.ROLE_ID = RM.ROLE_ID) 
                INNER JOIN SM_APPLICATION_MENU_T SM ON ( RM.APPLICATION_ID = SM.APPLICATION_ID AND RM.MENU_ID = SM.MENU_ID ) 
                INNER JOIN SM_APPLICATION_SETUPHD_T AP ON ( RM.APPLICATION_ID = AP.APPLICATION_ID ) 
                where R.ACTIVE =1
                ORDER BY AP.APPLICATION_DESC ,R.ROLE_DESC";
                DataTable dbData = DB.ExecuteQuery(query);
                reportDataSource.Add(ReportHelper.GetDataSet(dbData, "ListOfBusinessDD"));
                parameter.ReportPath = Server.MapPath(@"../ListOfRolesWithRights/ListOfRolesWithRightsRe.rdlc");
                parameter.DataSources = reportDataSource;
                ReportHelper.PrepareReport(parameter, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
