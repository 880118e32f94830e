/*
 * Renders an acceptance letter in a ReportViewer on the first load of the page. The document keys
 * come from the request, and four data sources are gathered from them: the rating-class loadings
 * of the matching quotation record, one row per rider of the document, the name and address from
 * ReportsService, and the organization row with its logo. These sources and an ImagePath parameter
 * go into a model for Acceptance.rdlc, which ReportHelper binds to ReportViewer1. Any exception
 * along the way is logged and written to the response in place of the report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Models.Reports;

namespace FenleRex.WelneLix.Reports.OccupationalAcceptance
{
    public partial class AcceptanceLetter : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip this, so the data sources are gathered and the queries run only on
            // the initial request.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }

        }

        public void PrepareReport()
        {
            try
            {

                List<Microsoft.Reporting.WebForms.ReportDataSource> dataSources = new List<Microsoft.Reporting.WebForms.ReportDataSource>();

                // The document object supplies the where parameters used by the first two queries
                // and the OrgId used for the organization lookup.
                DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObjForReport(Request);

                // Yields one row per rider of the document. The where clause built from the
                // document's parameters with alias a follows the last join, and rows follow the
                // benefit map's display order. PLAN_RIDER is the sub-product description ('-' when
                // null) for benefits mapped as 'B', and the benefit description otherwise.
                // ExtraLoading lists the rider's loadings matched on every document key plus its
                // benefit code, in RT, OC, CTRY, AL order. 'RT' shows its rating class, and others
                // show a code and value, e.g. OC with 2.5 gives 'OE 2.5%o'. GROSS_CONTRIBUTION
                // treats nulls as zero, so 1000 and null give 1000.
                String q = $@" SELECT
	                            A.MASTER_REF_NO DataColumn1,
                                CASE WHEN SPBM.MAPPING_TYPE = 'B' THEN {DBSyntax.NVL}(gspst.description, '-') ELSE c.BENEFIT_DESC END PLAN_RIDER,
	                            gspst.DESCRIPTION Plan,
                                X.DECISION_DESC TERMS_OF_ACCEPTANCE,
	                            a.policy_term || ' Years' Term,
	                            riders.SUM_ASSURED Face,
	                (
	                SELECT
		                listagg(CASE LOADING_TYPE WHEN 'RT' THEN RATING_CLASS_DESC ELSE CASE LOADING_TYPE WHEN 'CTRY' THEN 'RE' WHEN 'OC' THEN 'OE' ELSE 'FE' END || ' ' || b.LOADING_VALUE || '%o' END, ', ') 
                WITHIN GROUP (
	                ORDER BY
		                CASE
			                WHEN B.LOADING_TYPE = 'RT' THEN '1'
			                WHEN B.LOADING_TYPE = 'OC' THEN '2'
			                WHEN B.LOADING_TYPE = 'CTRY' THEN '3'
			                WHEN B.LOADING_TYPE = 'AL' THEN '4'
		                END)
	                FROM
		                TK_ILL_DOC_LOADING B
		                LEFT OUTER JOIN IL_RATING_CLASS_SETUP_T rt ON
		                (rt.org_id = b.org_id
			                AND rt.RATING_CLASS_CODE = b.LOADING_CODE)
	                WHERE
		                a.ORG_ID = b.ORG_ID
		                AND a.BRANCH_ID = b.BRANCH_ID
		                AND a.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE
		                AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE
		                AND a.TAKAFUL_TYPE = b.TAKAFUL_TYPE
		                AND a.DOCUMENT_TYPE = b.DOCUMENT_TYPE
		                AND a.RECORD_TYPE = b.RECORD_TYPE
		                AND a.DOCUMENT_YEAR = b.DOCUMENT_YEAR
		                AND a.ISSUE_COUNT = b.ISSUE_COUNT
		                AND a.ENDORSEMENT_NO = b.ENDORSEMENT_NO
		                AND a.APPLICATION_ID = b.APPLICATION_ID
		                AND a.DOCUMENT_NO = b.DOCUMENT_NO
		                AND b.BENEFIT_CODE = riders.BENEFIT_CODE
		                )
	                            AS ExtraLoading,
	                            riders.REMARKS Loading,
                                {DBSyntax.NVL}(riders.LOADING_CONTRIBUTION_MODAL, 0) EXTRA_LOADING_VALUE,
                                {DBSyntax.NVL}(riders.CONTRIBUTION_MODAL, 0)  BASIC_CONTRIBUTION,
                                {DBSyntax.NVL}(riders.CONTRIBUTION_MODAL, 0) + {DBSyntax.NVL}(riders.LOADING_CONTRIBUTION_MODAL, 0) GROSS_CONTRIBUTION
	                --	,
	                --	CASE
	                --		WHEN b.LOADING_TYPE = 'RT' THEN rtc_loading.LOADING_PERCENT || '%'
	                --		WHEN b.LOADING_CODE IS NOT NULL THEN b.LOADING_CODE || ' (per milli)'
	                --		ELSE '-'
	                --	END AS ExtraLoadingDescription
                FROM
	                            IL_DOC_HEADER_T A
                INNER JOIN TK_ILL_DOC_RIDERS riders ON
	                            (a.ORG_ID = riders.ORG_ID
		                AND a.BRANCH_ID = riders.BRANCH_ID
		                AND a.MAIN_PRODUCT_CODE = riders.MAIN_PRODUCT_CODE
		                AND a.SUB_PRODUCT_CODE = riders.SUB_PRODUCT_CODE
		                AND a.TAKAFUL_TYPE = riders.TAKAFUL_TYPE
		                AND a.DOCUMENT_TYPE = riders.DOCUMENT_TYPE
		                AND a.RECORD_TYPE = riders.RECORD_TYPE
		                AND a.DOCUMENT_YEAR = riders.DOCUMENT_YEAR
		                AND a.ISSUE_COUNT = riders.ISSUE_COUNT
		                AND a.ENDORSEMENT_NO = riders.ENDORSEMENT_NO
		                AND a.APPLICATION_ID = riders.APPLICATION_ID
		                AND a.DOCUMENT_NO = riders.DOCUMENT_NO)
                LEFT OUTER JOIN IL_DECISION_SETUP_T X
                                      ON (X.ORG_ID = riders.ORG_ID AND X.DECISION_CODE = riders.DECISION_CODE  )
                LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T c
                                      ON (    c.ORG_ID = riders.ORG_ID
                                          AND c.BENEFIT_CODE = riders.BENEFIT_CODE
                                          AND c.APPLICATION_ID = riders.APPLICATION_ID)
                LEFT OUTER JOIN GLAS_SUB_PROD_BENEFIT_MAP_T SPBM ON
		                            (riders.ORG_ID = SPBM.ORG_ID
			                            AND riders.MAIN_PRODUCT_CODE = SPBM.MAIN_PRODUCT_CODE
			                            AND riders.SUB_PRODUCT_CODE = SPBM.SUB_PRODUCT_CODE
			                            AND riders.BENEFIT_CODE = SPBM.BENEFIT_CODE)
                INNER JOIN GLAS_SUB_PRODUCT_SETUP_T gspst ON
	                            (gspst.ORG_ID = a.ORG_ID
		                AND gspst.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE
		                AND gspst.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE){DB.GetWhereFromParamWithAlias(doc.GetWhereParams, "a")} ORDER BY SPBM.DISPLAY_ORDER ";

                // Rating-class descriptions of 'RT' loadings on the requested document's type 'Q'
                // record (its other keys). The inner join to the rating class setup drops loadings
                // whose code has no class.
                string res_q = $@"SELECT RATING_CLASS_DESC ExtraLoad FROM il_doc_header_t dh INNER JOIN TK_ILL_DOC_LOADING loading ON (loading.ORG_ID = dh.ORG_ID AND loading.BRANCH_ID = dh.BRANCH_ID AND loading.MAIN_PRODUCT_CODE = dh.MAIN_PRODUCT_CODE AND loading.SUB_PRODUCT_CODE = dh.SUB_PRODUCT_CODE AND loading.TAKAFUL_TYPE = dh.TAKAFUL_TYPE ";
                // The loading is tied to the header on every document key, so only loadings of
                // that exact header record qualify.
                res_q += "AND loading.DOCUMENT_TYPE = dh.DOCUMENT_TYPE AND loading.DOCUMENT_NO = dh.DOCUMENT_NO AND loading.RECORD_TYPE = dh.RECORD_TYPE AND loading.DOCUMENT_YEAR = dh.DOCUMENT_YEAR AND loading.ISSUE_COUNT = dh.ISSUE_COUNT AND loading.ENDORSEMENT_NO = dh.ENDORSEMENT_NO AND loading.APPLICATION_ID = dh.APPLICATION_ID) ";
                res_q += "INNER JOIN IL_RATING_CLASS_SETUP_T rt ON (rt.org_id = loading.org_id AND rt.RATING_CLASS_CODE = loading.LOADING_CODE) ";
                // DOCUMENT_TYPE is dropped because the type is fixed to 'Q' below. The same
                // filtered array builds the where text and supplies the values at execution, so
                // placeholders and parameters stay in step.
                var quotationParams = doc.GetWhereParams.Where(p => p.ParameterName != "DOCUMENT_TYPE").ToArray();
                // The type and loading-type filters extend the ON clause of the rating-class inner
                // join, which for an inner join removes rows just as a WHERE condition would.
                res_q += $"AND dh.document_type = 'Q' AND loading.LOADING_TYPE = 'RT'{DB.GetWhereFromParamWithAlias(quotationParams, "dh")} ";

                // Run with the filtered array rather than the full parameter set, matching the
                // clause built above.
                DataTable dt1 = DB.ExecuteQuery(res_q, quotationParams);
                // Each table is added to the report's sources under its own name; this one is EL.
                dataSources.Add(ReportHelper.GetDataSet(dt1, "EL"));


                // The rider query uses the unfiltered parameters, so it keeps the request's own
                // document type.
                DataTable dt = DB.ExecuteQuery(q, doc.GetWhereParams);
                dataSources.Add(ReportHelper.GetDataSet(dt, "A"));

                // The name and address come from ReportsService for the same document object,
                // added as WL.
                var dtWL = ReportsService.GetAddressAndName(doc);
                dataSources.Add(ReportHelper.GetDataSet(dtWL, "WL"));

                #region [Organi]
                StringBuilder sbOrgLogo = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.OTHER_LANG_ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER");
                // The organization row is selected by the document's OrgId, with the value placed
                // directly into the SQL text.
                sbOrgLogo.Append("  FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + doc.OrgId.ToString());
                var orgLogoDT = DB.ExecuteQuery(sbOrgLogo.ToString());
                dataSources.Add(ReportHelper.GetDataSet(orgLogoDT, "OrgDataSet"));
                // ImageData is not among the selected columns, yet the parameter below reads it
                // from this table. That read comes after this call, so the order must stay.
                ReportsService.SetImagePath(orgLogoDT);
                #endregion

                #region Report Parameters
                List<Microsoft.Reporting.WebForms.ReportParameter> reportParameter = new List<Microsoft.Reporting.WebForms.ReportParameter>();
                // The only report parameter, taken from the first organization row. If no row
                // matches the OrgId, this throws and the catch below handles it.
                reportParameter.Add(new Microsoft.Reporting.WebForms.ReportParameter("ImagePath", orgLogoDT.Rows[0]["ImageData"].ToString()));
                #endregion

                RdlcReportModel rdlcReportModel = new RdlcReportModel();
                // The path is relative, so it is resolved against this page's folder on the
                // server.
                rdlcReportModel.ReportPath = Server.MapPath("../OccupationalAcceptance/Acceptance.rdlc");
                rdlcReportModel.DataSources = dataSources;
                rdlcReportModel.ReportParameters = reportParameter.ToArray();

                // ReportViewer1 is the viewer declared on the page. The model must have its path,
                // sources and parameters set before this call.
                ReportHelper.PrepareReport(rdlcReportModel, ReportViewer1);


            }
            catch (Exception ex)
            {
                // Exceptions from the queries, the row lookup or report preparation all end here.
                // They are logged first and then written to the response.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }

}
