/*
 * Builds a date-of-birth RDLC report on a first load. It reads the document header from the
 * request and queries that organization's setup row, which becomes OrgDataSet and the ImagePath
 * parameter. It then adds address-and-name rows from ReportsService as DateofBData and renders
 * through ReportHelper. Failures are logged and written to the response.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.DateOfBrith
{
    public partial class DateOfBrithRe : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }
        [Obsolete]
        void PrepareReport()
        {
            try
            {
                List<ReportDataSource> DataSources = new List<ReportDataSource>();


                DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjForReport(Request);




                System.Text.StringBuilder sbOrg = new System.Text.StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                // OrgId is appended as an unquoted number, so the column is compared numerically.
                sbOrg.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + docObj.OrgId.ToString());



                DataTable dt = DB.ExecuteQuery(sbOrg.ToString());


                DataSources.Add(ReportHelper.GetDataSet(dt, "OrgDataSet"));


                // The select has no ImageData column, so the ImagePath read below relies on this
                // call having filled one into dt.
                ReportsService.SetImagePath(dt);

                List<ReportParameter> reportParameters = new List<ReportParameter>();
                // Rows[0] needs the organization query to return at least one row; with none, the
                // exception lands in the catch block.
                reportParameters.Add(new ReportParameter("ImagePath", dt.Rows[0]["ImageData"].ToString()));
                DataTable dts = ReportsService.GetAddressAndName(docObj);

                // DateofBData and OrgDataSet must match dataset names declared in
                // DateOfBrithRe.rdlc.
                DataSources.Add(ReportHelper.GetDataSet(dts, "DateofBData"));
                RdlcReportModel model = new RdlcReportModel();
                model.ReportPath = Server.MapPath("../DateOfBrith/DateOfBrithRe.rdlc");
                model.DataSources = DataSources;
                model.ReportParameters = reportParameters.ToArray();

                ReportHelper.PrepareReport(model, ReportViewer1, null);
            }
            catch (System.Exception ex)
            {
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }

        }
    }
}
