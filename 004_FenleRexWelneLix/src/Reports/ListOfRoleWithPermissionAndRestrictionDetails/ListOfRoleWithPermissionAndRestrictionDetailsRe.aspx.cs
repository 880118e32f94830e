/*
 * Lists, for every active role, the restrictions mapped to it in each application. PrepareReport
 * runs one fixed query with no parameters and wraps the table as the ListOfBusinessDD data source.
 * It then passes that source with the RDLC path to ReportHelper.PrepareReport for ReportViewer1,
 * and errors are logged and written to the response.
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

namespace FenleRex.WelneLix.Reports.ListOfRoleWithPermissionAndRestrictionDetails
{
    public partial class ListOfRoleWithPermissionAndRestrictionDetailsRe : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form2;
		protected Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Builds the report only on the first request, not on postbacks.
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
                // The inner joins drop roles with no restriction mappings, and drop mappings whose
                // restriction or application row is missing. Only roles with ACTIVE = 1 and
                // restrictions with ACTIVE = 'Y' appear, ordered by application and then by role.
                string query = @"SELECT 
                                       AP.APPLICATION_DESC,
                                       R.ROLE_DESC,
                                       SM.RESTRICTION_DESC
                                     --RM.CONTROL_APPROVE as APPROVE_RIGHTS
                                    FROM SM_ROLE_SETUP_T R 
                                    INNER JOIN  SM_RESTRICTIONS_ROLE_MAPPING_T RM ON ( R.ROLE_ID = RM.ROLE_ID) 
                                    INNER JOIN  SM_RESTRICTIONS_T SM ON ( RM.APPLICATION_ID = SM.APPLICATION_ID AND RM.RESTRICTION_ID = SM.RESTRICTION_ID ) 
                                    INNER JOIN  SM_APPLICATION_SETUPHD_T AP ON ( RM.APPLICATION_ID = AP.APPLICATION_ID ) 
                                    where R.ACTIVE =1 and SM.ACTIVE ='Y'
                                    ORDER BY AP.APPLICATION_DESC,R.ROLE_DESC";
                DataTable dbData = DB.ExecuteQuery(query);
                reportDataSource.Add(ReportHelper.GetDataSet(dbData, "ListOfBusinessDD"));
                // The path is relative to this page's folder; it climbs out and back into the same
                // folder.
                parameter.ReportPath = Server.MapPath(@"../ListOfRoleWithPermissionAndRestrictionDetails/ListOfRoleWithPermissionAndRestrictionDetailsRe.rdlc");
                parameter.DataSources = reportDataSource;
                ReportHelper.PrepareReport(parameter, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                // Any exception from the query or rendering is logged first, then written to the
                // response for the user.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
