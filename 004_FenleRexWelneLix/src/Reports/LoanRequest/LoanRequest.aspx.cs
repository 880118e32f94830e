/*
 * Renders a loan request report into the page's ReportViewer from posted form values.
 * PrepareReport gathers four data sets (loan request data, reporting line, supervisor approver
 * group, organisation with logo) and hands them with the RDLC path to ReportHelper.PrepareReport.
 * Any exception is logged and written to the response instead.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.LeaveManagement;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.HCM;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.LeaveManagement;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.LoanRequest
{
    public partial class LoanRequest : System.Web.UI.Page
    {

        /// <summary>
        /// Builds only on a non-postback request, so postbacks do not rerun the queries.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                this.PrepareReport();
            }
        }


        [System.Obsolete]
        private void PrepareReport()
        {

            try
            {

                // These keys must be posted, since ToString on a missing entry throws into the
                // catch below. App_id may be absent here, but appid.ToString() further down then
                // throws the same way.
                string orgid = Request.Form["org_id"].ToString();
                string appid = Request.Form["App_id"];
                string loan_req_id = Request.Form["loan_req_id"].ToString();
                string employeename = Request.Form["EMPLOYEENAME"].ToString();
                string fullEmpId = Request.Form["FullEmpID"].ToString();
                string employeeId = Request.Form["employee_id"].ToString();

                #region Prepare Report

                List<ReportDataSource> reportDataSource = new List<ReportDataSource>();

                DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjForReport(Request);
                CommonParamsHRMSService leaveservice = new CommonParamsHRMSService();
                EmployeeSetupService service = new EmployeeSetupService();
                NotificationService Notiservice = new NotificationService();
                CommonParamsDataModel debitNoteRptBaseModel = new CommonParamsDataModel() { OrgId = orgid.ToInt32(), Loan_Req_Id = loan_req_id.ToInt32(), EmployeeID = employeeId.ToInt32() };
                // Carries the org id and loan request id as text, with application type "Loan".
                NotificationModel notificationModel = new NotificationModel() { ORG_ID = orgid, APPLC_ID = loan_req_id, APP_TYPE = "Loan" };
                #region data source for loan-approval report
                DataTable tbl_empdetails = leaveservice.GetLoanRequestData(debitNoteRptBaseModel);
                reportDataSource.Add(ReportHelper.GetDataSet(tbl_empdetails, "LoanApproveDataSet"));
                #endregion

                #region data source for reportingto
                DataTable reportingdetails = service.GetReporteeData(orgid, employeeId, appid.ToString());
                reportDataSource.Add(ReportHelper.GetDataSet(reportingdetails, "LoanDataSet"));
                #endregion

                #region data source for supervisor approver group
                DataTable supervisorDetails = Notiservice.GetSupervisorDetail(notificationModel);
                reportDataSource.Add(ReportHelper.GetDataSet(supervisorDetails, "SupDataSet"));
                #endregion

                #region Data Source - Organization & Logo
                int orgIdValue;
                // A non-numeric org_id leaves 0 for the organisation query, while the services
                // above got the raw text.
                int.TryParse(orgid, out orgIdValue);
                StringBuilder qryOrgSelect = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                qryOrgSelect.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + orgIdValue + "");
                DataTable tbl_orgdata = DB.ExecuteQuery(qryOrgSelect.ToString());
                reportDataSource.Add(ReportHelper.GetDataSet(tbl_orgdata, "OrgDataSet"));

                // Must run before ImagePath reads ImageData, which the SELECT does not return;
                // Rows[0] also needs an organisation row.
                ReportsService.SetImagePath(tbl_orgdata);
                #endregion Data Source - Organization & Logo

                #region ReportParameters

                List<ReportParameter> reportParameters = new List<ReportParameter>();
                reportParameters.Add(new ReportParameter("ImagePath", tbl_orgdata.Rows[0]["ImageData"].ToString()));
                var ReportModel = new RdlcReportModel();
                // Resolved relative to this page's location on the server.
                ReportModel.ReportPath = Server.MapPath("../LoanRequest/LoanRequest.rdlc");
                ReportModel.DataSources = reportDataSource;
                ReportModel.ReportParameters = reportParameters.ToArray();

                #endregion ReportParameters

                ReportHelper.PrepareReport(ReportModel, ReportViewer1, null);


                #endregion Prepare Report
            }
            catch (Exception ex)
            {
                // Logged first, then written to the response through ReportHelper.WriteError.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }

        }
    }
}
