/*
 * Builds the welcome letter report with organisation details. On first load the page hands its own
 * path, the posted form, its viewer and the response to ReportHelper.ExecuteReport. The child
 * model class prepares the RDLC path and three data sources, WL, Other and OrgDataSet, for the
 * document identified in the form.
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
using FenleRex.WelneLix.Reports.VELMEBEXWelcomeLetter;

namespace FenleRex.WelneLix.Reports.VELMEBEXWelcomeLetter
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
            ReportHelper.ExecuteReport("Reports/VELMEBEXWelcomeLetter/VELMEBEXWelcomeLetter.aspx", Request.Form, ReportViewer1, Response);
        }
    }

    public class ReportForWebFormChildVELMEBEXWelcomeLetter : ReportDataModelForWebForm
    {
        /// <summary>
        /// Fills ReportModel with the RDLC path and the data sources in the order WL, Other,
        /// OrgDataSet. These names must match the datasets defined in the RDLC.
        /// </summary>
        public override void PrepareModel(NameValueCollection Form, string RDLCPath)
        {
            // A missing TYPE becomes empty, which leaves RenderPDFOnly false at the end; any
            // non-empty TYPE sets it true.
            string TYPE = Form["TYPE"] ?? string.Empty;

            List<ReportDataSource> dataSources = new List<ReportDataSource>();

            // The document comes from the form, but a posted ReferenceKey replaces it entirely
            // with the document resolved from that key.
            DocumentHeaderModelILAS model = DocHeaderUtilityILAS.GetDocObjForReport(Form);

            //if reference key is there pls overwrite the data
            if (Form["ReferenceKey"] != null)
                model = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(Form["ReferenceKey"]);

            DataTable dt = ReportsService.GetAddressAndName(model);
            dataSources.Add(ReportHelper.GetDataSet(dt, "WL"));

            // Each product text is wrapped in the DBSyntax NVL function with '-' as the fallback,
            // so the letter shows '-' wherever the setup value is null or missing. The left outer
            // join keeps the document row even when no sub-product setup matches.
            StringBuilder sbSql = new StringBuilder("SELECT " + FenleRex.DordaTia.Utils.DBSyntax.NVL + "(sp.description, '-') Plan," + FenleRex.DordaTia.Utils.DBSyntax.NVL + "(sp.SHORT_DESC, '-') Short, ");
            sbSql.Append(" " + FenleRex.DordaTia.Utils.DBSyntax.NVL + "(sp.OTHER_LANG_DESC, '-') OTHER_LANG_DESC, " +
                FenleRex.DordaTia.Utils.DBSyntax.NVL + $"(sp.WELCOME_TEXT, '-')WT" +
                $"" +
                ","  + FenleRex.DordaTia.Utils.DBSyntax.NVL + "(sp.WELCOME_TEXT_OTHER_LANG, '-')WTO");
            sbSql.Append(" FROM IL_DOC_HEADER_T a LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON (sp.org_id = a.ORG_ID AND sp.APPLICATION_ID = a.application_id ");
            // The WHERE clause is built from the model's where parameters with alias a, and the
            // same parameters are passed to ExecuteQuery when it runs.
            sbSql.Append(" AND sp.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND sp.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE) " + DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));

            DataTable dtOther = DB.ExecuteQuery(sbSql.ToString(), model.GetWhereParams);
            dataSources.Add(ReportHelper.GetDataSet(dtOther, "Other"));

            sbSql = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER,org.OTHER_LANG_ORG_DESC ");
            // The organisation id is written into the SQL text by replacing the $$ORG_ID$$ token
            // with model.OrgId, so this query runs without bound parameters.
            sbSql.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = $$ORG_ID$$".Replace("$$ORG_ID$$", model.OrgId.ToString()));
		
		    dtOther = DB.ExecuteQuery(sbSql.ToString());
            dataSources.Add(ReportHelper.GetDataSet(dtOther, "OrgDataSet"));


            ReportModel = new RdlcReportModel();
            ReportModel.ReportPath = RDLCPath;
            ReportModel.DataSources = dataSources;
            ReportModel.RenderPDFOnly = !string.IsNullOrEmpty(TYPE);
        }
    }
}
