/*
 * Builds a tax certificate report on first load of the page. It reads the document header from the
 * request and runs three queries: the address and name, one settlement row, and the organisation
 * header. Each result is wrapped as a named report data source, and an image path from the
 * organisation table is added as a parameter. The data and parameters are then handed to
 * ReportHelper together with the viewer control. Any exception raised along the way is logged and
 * written to the response instead of the report.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using System.Web.Http;
using System.Net.Http;
using Microsoft.Reporting.WebForms;
using Newtonsoft.Json;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Services;
using System.Security.Policy;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Reports.TaxCertificate
{
    public partial class TaxCertificate : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Skipping postbacks keeps them from rerunning the queries and rebuilding the report.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }

        }
        public void PrepareReport()
        {
            try
            {
                String WL = String.Empty, ORG_ID = String.Empty, BRANCH_ID = String.Empty, REQUEST_DATE = String.Empty, SETT_NO = String.Empty, fromDate = String.Empty, toDate = String.Empty; ;
                // Any non-empty TYPE value, whatever its text, later switches rendering to PDF
                // only.
                String RenderAsPdf = Request.Form["TYPE"] ?? String.Empty;
                List<ReportDataSource> reportDataSourceCol = new List<ReportDataSource>();
                var document = DocHeaderUtilityILAS.GetDocObjForReport(Request);
                ORG_ID = document.OrgId.ToString();
                BRANCH_ID = document.BranchId.ToString();
                // The settlement number comes from the posted form, while the org and branch come
                // from the document header.
                SETT_NO = Request.Form["SettNo"];
                DataTable dtWL = ReportsService.GetAddressAndName(document);
                reportDataSourceCol.Add(ReportHelper.GetDataSet(dtWL, "WL"));
 
                // Settlment Date
                StringBuilder sb = new StringBuilder(" SELECT  TO_CHAR(REQUEST_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "'),TO_CHAR(SETT_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "'), SETT_AMOUNT ");
                sb.Append(" FROM IL_DOC_SETTLEMENT_HD_T ");
                sb.Append(" WHERE org_id =:ORG_ID AND BRANCH_ID =:BRANCH_ID AND SETT_NO =:SETT_NO ");

                // Returns the request and settlement dates as text in the DateFormats pattern,
                // plus the amount, with all three filters bound as Oracle parameters.
                DataTable dt = DB.ExecuteQuery(sb.ToString(), new OracleParameter("ORG_ID", ORG_ID), new OracleParameter("BRANCH_ID", BRANCH_ID), new OracleParameter("SETT_NO", SETT_NO));
                reportDataSourceCol.Add(ReportHelper.GetDataSet(dt, "A"));

                // Headers Query
                StringBuilder Headersb = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                Headersb.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + document.OrgId.ToString());

                DataTable ds = DB.ExecuteQuery(Headersb.ToString());
                // The table is added as a data source before SetImagePath runs on it, and
                // ImagePath is then read from the ImageData column of its first row.
                reportDataSourceCol.Add(ReportHelper.GetDataSet(ds, "OrgDataSet"));
                //OrgPath 
                ReportsService.SetImagePath(ds);
                //End

                List<ReportParameter> reportParams = new List<ReportParameter>();
                // Header


                reportParams.Add(new ReportParameter("ImagePath", ds.Rows[0]["ImageData"].ToString()));

                RdlcReportModel rdlcDataModel = new RdlcReportModel();
                rdlcDataModel.ReportPath = Server.MapPath("../TaxCertificate/TaxCertificate.rdlc");
                rdlcDataModel.DataSources = reportDataSourceCol;
                rdlcDataModel.ReportParameters = reportParams.ToArray();
                // An empty or absent TYPE gives false, so the interactive viewer is used.
                rdlcDataModel.RenderPDFOnly = !string.IsNullOrEmpty(RenderAsPdf);
                ReportHelper.PrepareReport(rdlcDataModel, ReportViewer1);
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                // The error goes to the response after logging, so the caller sees it in place of
                // the report.
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
