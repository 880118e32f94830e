/*
 * Builds a project task register report from posted form fields. Page_Load calls getdata only on
 * the first request. getdata parses the project, organisation and application ids and queries each
 * task of that project with its assignee and its category, priority and status descriptions. It
 * then binds the rows to the page's ReportViewer1 control through a local .rdlc report.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports.TaskRegister
{
    public partial class ProjectReportViewer : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip the query, so the viewer keeps the data bound on the first request.
            if (!IsPostBack)
            {
                getdata();
            }
        }

        public void getdata()
        {
            try
            {

                // If a field is missing, Request.Form returns null and ToString throws, which the
                // catch below rethrows.
                String PROJECT_ID = Request.Form["ProjectId"].ToString();
                String ORG_ID = Request.Form["OrgName"].ToString();
                String APPLICATION_ID = Request.Form["ApplicationId"].ToString();

                long projectId, orgId, applicationId;
                // If any id fails to parse as a long, the method returns early and binds no data
                // to the viewer.
                if (!long.TryParse(PROJECT_ID, out projectId) || !long.TryParse(ORG_ID, out orgId) || !long.TryParse(APPLICATION_ID, out applicationId))
                {
                    return;
                }
                // Only the parsed numbers go into the SQL text, so a posted " 42" becomes "42".
                PROJECT_ID = projectId.ToString();
                ORG_ID = orgId.ToString();
                APPLICATION_ID = applicationId.ToString();

                Microsoft.Reporting.WebForms.ReportViewer xReportViewer = new Microsoft.Reporting.WebForms.ReportViewer();
                xReportViewer.ProcessingMode = Microsoft.Reporting.WebForms.ProcessingMode.Local;
                xReportViewer.SizeToReportContent = true;


                // Uses the setup header and detail tables three times, once each for TASK
                // CATEGORY, TASK PRIORITY and TASK STATUS. Each task code is matched to an active
                // detail row's ABBREVIATION, so a task whose code has no active row is left out.
                string sql_xReportQuery = "SELECT p.PROJECT_ID,p.PROJECT_NAME,p.PROJECT_START_DATE, t.TASK_ID,t.TASK_NAME,t.TASK_DESC,(t.CREATED_BY)ASSIGNED_BY,(u.USERNAME)ASSIGNED_TO,(b.DESCRIPTION)CATEGORY,(d.DESCRIPTION)PRIORITY,(f.DESCRIPTION)STATUS FROM USER_PROJECT_T p,TASK_MANAGER_T t, SM_USERS_T u,GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b,GEN_PARAM_SETUPHD_T c, GEN_PARAM_SETUP_DTL_T d, GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where a.ORG_ID = b.ORG_ID and a.APPLICATION_ID = b.APPLICATION_ID and a.SETUP_ID = b.SETUP_ID and a.APPLICATION_ID = " + APPLICATION_ID + "  and a.ORG_ID = " + ORG_ID + " and a.SETUP_NAME = 'TASK CATEGORY' and b.ACTIVE = '1' and a.ORG_ID = t.ORG_ID AND t.TASK_CATEGORY = b.ABBREVIATION AND c.ORG_ID = d.ORG_ID and c.APPLICATION_ID = d.APPLICATION_ID and c.SETUP_ID = d.SETUP_ID and c.APPLICATION_ID = a.APPLICATION_ID  and c.SETUP_NAME = 'TASK PRIORITY' and d.ACTIVE = '1' and c.ORG_ID = t.ORG_ID AND t.TASK_PRIORITY = d.ABBREVIATION AND e.ORG_ID = f.ORG_ID and e.APPLICATION_ID = f.APPLICATION_ID and e.SETUP_ID = f.SETUP_ID and e.APPLICATION_ID = a.APPLICATION_ID  and e.SETUP_NAME = 'TASK STATUS' and f.ACTIVE = '1' and e.ORG_ID = t.ORG_ID AND t.TASK_STATUS = f.ABBREVIATION AND p.ORG_ID = t.ORG_ID AND p.PROJECT_ID = t.PROJECT_ID AND u.USERID = t.TASK_ASSIGNEE AND p.ORG_ID =" + ORG_ID + " AND p.PROJECT_ID =  " + PROJECT_ID ;


                DataTable dt = DB.ExecuteQuery(sql_xReportQuery);

                xReportViewer.LocalReport.DataSources.Clear();
                Microsoft.Reporting.WebForms.ReportDataSource rds_xReport = new Microsoft.Reporting.WebForms.ReportDataSource();

                //Create an instance of DataSource Object of the Report

                ReportViewer1.LocalReport.DataSources.Clear();

                //Give name to the returned DataTable Object, same as declared in the .rdlc File
                rds_xReport.Name = "ProjectReport";
                rds_xReport.Value = dt;
                ReportViewer1.Visible = true;
                // The path is resolved from the application's physical root, so the .rdlc must sit
                // under Reports\TaskRegister.
                ReportViewer1.LocalReport.ReportPath = Request.MapPath(Request.ApplicationPath) + "\\Reports\\TaskRegister\\ProjectReport.rdlc";

                ReportViewer1.LocalReport.DataSources.Add(rds_xReport);

                xReportViewer.LocalReport.Refresh();
            }

            catch (Exception)
            {
                // A bare throw keeps the original stack trace.
                throw;
            }
        }


    }
}
