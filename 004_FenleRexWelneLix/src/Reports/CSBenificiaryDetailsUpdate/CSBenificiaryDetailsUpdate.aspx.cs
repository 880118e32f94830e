/*
 * Builds the beneficiary report for one document from three data sources: address and name, the
 * beneficiary rows, and organization details. It also passes an ImagePath parameter read from the
 * organization row. Every query is filtered by the same WHERE parameters from the request, applied
 * to the document header under alias a. The sources and the parameter go with the RDLC path to
 * ReportHelper for rendering in ReportViewer1. Any exception is logged and written to the
 * response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using System.Text;

using Microsoft.Reporting.WebForms;



namespace FenleRex.WelneLix.Reports.CSBenificiaryDetailsUpdate
{
    public partial class CSBenificiaryDetailsUpdate : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first request builds the report; postbacks do not rerun the queries.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }





        public void PrepareReport()
        {
            try
            {
                List<Microsoft.Reporting.WebForms.ReportDataSource> lReportDataSources = new List<Microsoft.Reporting.WebForms.ReportDataSource>();

                // This model's parameter list is reused by every query below, so each WHERE clause
                // and the values bound to it stay in step.
                DocumentHeaderModelILAS lDocHeaderModel = DocHeaderUtilityILAS.GetDocObjForReport(Request);

                DataTable table1 = ReportsService.GetAddressAndName(lDocHeaderModel);
                // "WL" is the name the report definition uses for the address-and-name table.
                lReportDataSources.Add(ReportHelper.GetDataSet(table1, "WL"));

                // One row per beneficiary; a document with none still gives one row with null
                // beneficiary columns. A relation code missing from the RELATION setup leaves
                // Relation null but keeps the row. The personal info join adds no columns, and
                // DISTINCT drops the repeated beneficiary rows it would otherwise give.
                string q = @"  SELECT DISTINCT
                        to_char(trunc(a.ALTERATION_DATE),'" + DateFormats.DD_MON_YYYY_DASH + @"')  AS Datee,
					    a.document_no,
						nob3.Description AS Relation,
						BEN.BENEFICIARY_NAME BenificiaryName,
						BEN.CNIC_NO CNIC_NO,
                        BEN.PERCENTAGE
       FROM
						il_doc_header_t a
	    LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T pers_info ON
	              (pers_info.ORG_ID = a.ORG_ID
		           AND pers_info.BRANCH_ID = a.BRANCH_ID
		           AND pers_info.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE
		           AND pers_info.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE
		           AND pers_info.TAKAFUL_TYPE = a.TAKAFUL_TYPE
		           AND pers_info.DOCUMENT_TYPE = a.DOCUMENT_TYPE
		           AND pers_info.RECORD_TYPE = a.RECORD_TYPE
		           AND pers_info.DOCUMENT_YEAR = a.DOCUMENT_YEAR
		           AND pers_info.ISSUE_COUNT = a.ISSUE_COUNT
		           AND pers_info.ENDORSEMENT_NO = a.ENDORSEMENT_NO
		           AND pers_info.APPLICATION_ID = a.APPLICATION_ID
		           AND pers_info.DOCUMENT_NO = a.DOCUMENT_NO)
--		           AND pers_info.CLIENT_CODE = '1438' 

		LEFT OUTER JOIN IL_DOC_BENEFICIARY_T BEN ON
	              (BEN.ORG_ID = a.ORG_ID
		           AND BEN.BRANCH_ID = a.BRANCH_ID
		           AND BEN.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE
		           AND BEN.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE
		           AND BEN.TAKAFUL_TYPE = a.TAKAFUL_TYPE
		           AND BEN.DOCUMENT_TYPE = a.DOCUMENT_TYPE
		           AND BEN.RECORD_TYPE = a.RECORD_TYPE
		           AND BEN.DOCUMENT_YEAR = a.DOCUMENT_YEAR
		           AND BEN.ISSUE_COUNT = a.ISSUE_COUNT
		           AND BEN.ENDORSEMENT_NO = a.ENDORSEMENT_NO
		           AND BEN.APPLICATION_ID = a.APPLICATION_ID
		           AND BEN.DOCUMENT_NO = a.DOCUMENT_NO)

         LEFT OUTER JOIN(          
	          SELECT
					 p.APPLICATION_ID,
					 p.ORG_ID,
					 ABBREVIATION,
					 DESCRIPTION
	          FROM
					 GEN_PARAM_SETUPHD_T p,
					 GEN_PARAM_SETUP_DTL_T f
              WHERE
			    p.ORG_ID = f.ORG_ID
			AND p.APPLICATION_ID = f.APPLICATION_ID
			AND p.SETUP_ID = f.SETUP_ID
			AND p.SETUP_NAME = 'RELATION' AND p.APPLICATION_ID = '" + FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.GlobalParameterAppId.ToString() + @"') nob3 
			ON(nob3.ORG_ID = BEN.org_id
			AND nob3.ORG_ID = a.ORG_ID
			AND nob3.ABBREVIATION = BEN.RELATION_CODE) " + DB.GetWhereFromParamWithAlias(lDocHeaderModel.GetWhereParams, "a");


                // The parameters bound here are the same ones whose WHERE text was appended to the
                // query above.
                DataTable dt1 = DB.ExecuteQuery(q, lDocHeaderModel.GetWhereParams);

                // The beneficiary rows are registered as "BDU", the name the report definition
                // reads them by.
                lReportDataSources.Add(ReportHelper.GetDataSet(dt1, "BDU"));

                // Reads the organization's logo, names, address and contact columns for the report
                // heading.
                StringBuilder lOrgDSBuilder = new StringBuilder(@" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.OTHER_LANG_ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER");
                // Finds the organization through the document header rather than directly. The
                // subquery applies the document WHERE clause to il_doc_header_t, and IN matches
                // each ORG_ID once. So several header rows of one organization still yield a
                // single organization row.
                lOrgDSBuilder.Append(@"  FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id IN (SELECT a.ORG_ID FROM il_doc_header_t a " + DB.GetWhereFromParamWithAlias(lDocHeaderModel.GetWhereParams, "a") + ")");
                // Runs with the document parameter list, because the clause built from it sits
                // inside the subquery.
                DataTable lOrgDetailsDataTable = DB.ExecuteQuery(lOrgDSBuilder.ToString(), lDocHeaderModel.GetWhereParams);


                /// Add DataSet
                lReportDataSources.Add(ReportHelper.GetDataSet(lOrgDetailsDataTable, "OrgDataSet"));
                // Runs on the organization table before its first row is read for the ImagePath
                // parameter.
                ReportsService.SetImagePath(lOrgDetailsDataTable);

                List<Microsoft.Reporting.WebForms.ReportParameter> lReportParameters = new List<Microsoft.Reporting.WebForms.ReportParameter>();
                // Only the first organization row is read. With no row, Rows[0] throws, the catch
                // block reports the error and no report is shown. A DBNull value becomes an empty
                // string through ToString.
                lReportParameters.Add(new Microsoft.Reporting.WebForms.ReportParameter("ImagePath", lOrgDetailsDataTable.Rows[0]["ImageData"].ToString()));

                RdlcReportModel lReportRDCLDataModel = new RdlcReportModel();
                lReportRDCLDataModel.ReportPath = Server.MapPath("../CSBenificiaryDetailsUpdate/BenificiaryDetailsUpdate.rdlc");
                lReportRDCLDataModel.DataSources = lReportDataSources;
                // The parameter list travels with the model as an array alongside the three data
                // sources.
                lReportRDCLDataModel.ReportParameters = lReportParameters.ToArray();



                // ReportHelper receives the path, sources and parameters together and loads them
                // into ReportViewer1.
                ReportHelper.PrepareReport(lReportRDCLDataModel, ReportViewer1);


            }
            catch (Exception lException)
            {
                // Any failure in any of the three queries, or in reading Rows[0], ends up here.
                LogHelper.WriteError(lException);
               // The exception is written to the response after it is logged, instead of a report.
               ReportHelper.WriteError(Response, lException);

            }

        }


    }
}
