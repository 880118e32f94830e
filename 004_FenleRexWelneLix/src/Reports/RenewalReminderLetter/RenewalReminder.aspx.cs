/*
 * Renders the renewal reminder letter on first load through ReportHelper.ExecuteReport, logging
 * any failure and writing it to the response. A separate data model builds what the RDLC needs
 * from the posted form: a name-and-address table, the organization setup row and an ImagePath
 * parameter.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;

using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using System.Collections.Specialized;

namespace FenleRex.WelneLix.Reports.RenewalReminderLetter
{
    public partial class RenewalReminder : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        public void PrepareReport()
        {
            try
            {
                ReportHelper.ExecuteReport("Reports/RenewalReminderLetter/RenewalReminder.aspx", Request.Form, ReportViewer1, Response);
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }

    public class ReportForWebFormChildRenewalReminder : ReportDataModelForWebForm //To Generate data for RDLC Report
    {
        /// <summary>
        /// Fills the inherited ReportModel and stores RDLCPath unchanged. Nothing here catches
        /// exceptions, so a failed lookup or query reaches the caller.
        /// </summary>
        public override void PrepareModel(NameValueCollection Form, string RDLCPath)
        {
            List<ReportDataSource> reportDataSourcesList = new List<ReportDataSource>();

            DocumentHeaderModelILAS documentHeaderModel = DocHeaderUtilityILAS.GetDocObjForReport(Form);

            var WL = ReportsService.GetAddressAndName(documentHeaderModel);

            reportDataSourcesList.Add(ReportHelper.GetDataSet(WL, "WL"));

            var sqlOrgData = new System.Text.StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.OTHER_LANG_ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER");

            // The organization id comes from the header built from the form, not from a raw form
            // field.
            sqlOrgData.Append("  FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + documentHeaderModel.OrgId.ToString());
            System.Data.DataTable orgDataSetTable = DB.ExecuteQuery(sqlOrgData.ToString());

            reportDataSourcesList.Add(ReportHelper.GetDataSet(orgDataSetTable, "OrgDataSet"));
            // The SELECT has no ImageData column, so the read below relies on this call running
            // first, and an organization with no setup row makes Rows[0] throw.
            ReportsService.SetImagePath(orgDataSetTable);
            List<ReportParameter> parameterList = new List<ReportParameter>();

            parameterList.Add(new ReportParameter("ImagePath", orgDataSetTable.Rows[0]["ImageData"].ToString()));

            ReportModel = new RdlcReportModel();

            ReportModel.ReportPath = RDLCPath;
            ReportModel.DataSources = reportDataSourcesList;
            ReportModel.ReportParameters = parameterList.ToArray();
        }
    }
}
