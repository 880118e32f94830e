/*
 * Builds the welcome letter report. On first load the page hands its own path, the posted form,
 * its viewer and the response to ReportHelper.ExecuteReport. The child model class prepares the
 * RDLC path and two data sources: WL, holding address and name, and Other, holding product plan
 * and welcome texts.
 */
using Microsoft.Reporting.WebForms;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using System;
using System.Collections.Specialized;
using System.Data;
using System.Text;
using FenleRex.DordaTia;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Services;
using System.Collections.Generic;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Reports.WelcomeLetter;

namespace FenleRex.WelneLix.Reports.WelcomeLetter
{
    public partial class Welcome_Letter: System.Web.UI.Page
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
            // All further work, including use of ReportViewer1 and Response, is delegated to
            // ReportHelper.ExecuteReport with this page's path.
            ReportHelper.ExecuteReport("Reports/WelcomeLetter/Welcome_Letter.aspx", Request.Form, ReportViewer1, Response);
        }
    }

    public class ReportForWebFormChildWelcome_Letter : ReportDataModelForWebForm
    {
        public override void PrepareModel(NameValueCollection Form, string RDLCPath)
        {
            // A missing TYPE becomes empty, leaving RenderPDFOnly false; any non-empty value makes
            // the report PDF only.
            string TYPE = Form["TYPE"] ?? string.Empty;

            List<ReportDataSource> dataSources = new List<ReportDataSource>();

            // A posted ReferenceKey replaces the form-derived document entirely with the one
            // resolved from that key.
            DocumentHeaderModelILAS model = DocHeaderUtilityILAS.GetDocObjForReport(Form);

            //if reference key is there pls overwrite the data
            if (Form["ReferenceKey"] != null)
                model = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(Form["ReferenceKey"]);

            DataTable dt = ReportsService.GetAddressAndName(model);
            dataSources.Add(ReportHelper.GetDataSet(dt, "WL"));

            // NVL with '-' puts a dash wherever a product text is null or no setup row exists. The
            // left outer join keeps the document row even without a matching sub-product setup.
            StringBuilder sbSql = new StringBuilder("SELECT " + FenleRex.DordaTia.Utils.DBSyntax.NVL + "(sp.description, '-') Plan," + FenleRex.DordaTia.Utils.DBSyntax.NVL + "(sp.SHORT_DESC, '-') Short, ");
            sbSql.Append(" " + FenleRex.DordaTia.Utils.DBSyntax.NVL + "(sp.OTHER_LANG_DESC, '-') OTHER_LANG_DESC, " +
                FenleRex.DordaTia.Utils.DBSyntax.NVL + $"(sp.WELCOME_TEXT, '-')WT" +
                $"" +
                ","  + FenleRex.DordaTia.Utils.DBSyntax.NVL + "(sp.WELCOME_TEXT_OTHER_LANG, '-')WTO");
            sbSql.Append(" FROM IL_DOC_HEADER_T a LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON (sp.org_id = a.ORG_ID AND sp.APPLICATION_ID = a.application_id ");
            // The WHERE clause comes from the model's where parameters under alias a, and those
            // same parameters are bound when the query executes.
            sbSql.Append(" AND sp.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND sp.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE) " + DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));

            DataTable dtOther = DB.ExecuteQuery(sbSql.ToString(), model.GetWhereParams);
            dataSources.Add(ReportHelper.GetDataSet(dtOther, "Other"));

            ReportModel = new RdlcReportModel();
            ReportModel.ReportPath = RDLCPath;
            ReportModel.DataSources = dataSources;
            ReportModel.RenderPDFOnly = !string.IsNullOrEmpty(TYPE);
        }
    }
}
