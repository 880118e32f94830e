/*
 * Builds a reinstatement requirements letter for the document described by the posted request.
 * Page_Load calls PrepareReport only on the first request. PrepareReport first loads the document
 * headers and the reinstatement payment figures. It then runs a financial-obligations query and
 * overwrites that query's amounts with the computed figures. Two more queries list the pending
 * medical and financial requirements. These are combined with an address dataset and an
 * organisation dataset, plus the ImagePath and hide parameters, and rendered through ReportHelper.
 * The order of the steps matters, because the mainTable variable is reused for two different
 * tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.HtmlControls;
using Microsoft.Reporting.WebForms;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports.ReinstatementReq
{
    public class ReinstatementReq : System.Web.UI.Page
    {
        protected HtmlForm form2;
        protected ReportViewer ReportViewer1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
                this.PrepareReport();
        }

        /// <summary>
        /// 
        ///  retrieve  data from database   and pass  it to the report 
        /// 
        /// </summary>
        [Obsolete]
        void PrepareReport()
        {
            try
            {
                // The posted "hide" value is not interpreted here; it is passed straight through
                // as the report parameter of the same name.
                var frm = Request.Form["hide"].ToString();

                List<ReportDataSource> reportSources = new List<ReportDataSource>();
                var reportParameter = new List<ReportParameter>();

                var reportModel = new RdlcReportModel();

                DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjForReport(Request);
                // The document fetched by the same ReferenceKey and DocType supplies
                // SuspenseAmountRegular, and it is also the document whose history is searched for
                // the lapse date.
                DocumentHeaderModelILAS latestDocObj = DocHeaderUtilityILAS.GetDocObj(docObj.ReferenceKey, "O", docObj.DocType, null, false, true, false, false).GetDocOnIssueCountOne(null);
                CancellationChargeableDataModel inst = DocHeaderUtilityILAS.GetReinstatementPaymentInfo(docObj, null);
                // This returns a nullable date; when no lapse-for-non-payment status is found in
                // the history, the letter shows an empty CURR_STATUS_DATE.
                var newDate = DocHeaderUtilityILAS.GetStatusDateFromHistory(latestDocObj, ProjectGlobalValues.DOC_STATUS_LAPSE_NON_PAYMENT);
                string newDateString = "";

                if (newDate != null)
                    newDateString = newDate.Value.ToString("dd-MMM-yyyy");

                string sql;
                DataTable mainTable;

                // ADVANCE_AMOUNT, DIFF_AMOUNT and TOTAL_DUE_CONTRIBUTUION are only placeholders
                // filled in from C# below. The Replace pins the installment join to ENDORSEMENT_NO
                // = 0, but only if the relation text contains that exact lowercase fragment. The
                // subquery counts only unposted installments that are due before today.
                sql = @"SELECT
                    a.ADVANCE_AMOUNT as ADVANCE_AMOUNT, 0 DIFF_AMOUNT, to_char(a.ALTERATION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') ALTERATION_DATE,a.master_ref_no membership_number,
                    '"+ newDateString + @"' CURR_STATUS_DATE,
                    (SELECT NVL(SUM(inst.BASIC_CONTRIBUTION_MODAL), 0) AS TOTAL_DUE_CONTRIBUTUION
                    FROM IL_DOC_INSTALLMENTS_ALLOC_T inst WHERE " + DocHeaderUtilityILAS.GetRelationWhere("inst", "a").Replace("and inst.ENDORSEMENT_NO = a.ENDORSEMENT_NO", "and inst.ENDORSEMENT_NO = 0") + " AND NVL(inst.POSTING_TAG, 'N') <> 'Y' AND trunc(DUE_DATE) < trunc(" + DBSyntax.GetSysdateSyntax() + @")) TOTAL_DUE_CONTRIBUTUION
                        FROM il_doc_header_t a" + docObj.GetWhereCondWithAlias("a") + @" and a.DOC_REFERENCE_KEY IS NOT NULL and a.REVISED_TAG IS NULL ";
                
                mainTable = DB.ExecuteQuery(sql);

                // The overwrites apply only to the first row; an empty result is left empty, and
                // the dataset then has no rows.
                if(mainTable.Rows.Count > 0)
                {
                    mainTable.Rows[0]["ADVANCE_AMOUNT"] = latestDocObj.SuspenseAmountRegular;
                    mainTable.Rows[0]["DIFF_AMOUNT"] = inst.TotalPendingContribution;
                    // For example, a due amount of 1000, minus 300 paid or waived and minus 100
                    // waived, gives 600.
                    mainTable.Rows[0]["TOTAL_DUE_CONTRIBUTUION"] = inst.TotalDueContribution - inst.TotalPaidORWaivedAmount - inst.TotalWaivedContribution;
                }
                // Only child underwriting rows with UW_STATUS 'P' are kept, and DISTINCT collapses
                // duplicate test descriptions that come from the tariff joins.
                sql = @"SELECT DISTINCT uwdtl.DESCRIPTION MedTests
                    FROM il_doc_header_t a
					LEFT OUTER JOIN IL_DOC_MED_DTL_UNDWT_T dmed ON (" + DocHeaderUtilityILAS.GetRelationWhere("dmed", "a") + @" AND dmed.REQ_TYPE_CODE = 1 )
					LEFT OUTER JOIN IL_DOC_MED_DTL_CHLD_UND_T dmdc ON (" + DocHeaderUtilityILAS.GetRelationWhere("dmed", "dmdc") + @" AND dmed.ITEM_NO = dmdc.ITEM_NO AND dmed.UW_CODE = dmdc.UW_CODE )
					LEFT OUTER JOIN GLAS_UNDWT_REQ_DTL_SETUP_T uwdtl ON (uwdtl.ORG_ID = dmdc.ORG_ID AND uwdtl.REQ_CODE = dmdc.UW_CODE AND uwdtl.REQ_DTL_CODE = dmdc.UW_DTL_CODE )
					LEFT OUTER JOIN GLAS_SERVICE_PROVIDER_T srv ON (srv.ORG_ID = dmed.ORG_ID AND srv.SP_CODE = dmed.SERVICE_PROVIDER)
					LEFT OUTER JOIN TARIFF_SETUP_T th ON (th.ORG_ID = srv.ORG_ID AND th.SP_CODE = srv.SP_CODE)
                    LEFT OUTER JOIN (SELECT e.* FROM TARIFF_EFFECTIVE_DATE_T e WHERE e.EFFECTIVE_DATE = (SELECT MAX(x.EFFECTIVE_DATE) FROM TARIFF_EFFECTIVE_DATE_T x WHERE x.ORG_ID = e.ORG_ID AND x.TARIFF_CODE = e.TARIFF_CODE AND x.SP_CODE = e.SP_CODE AND x.EFFECTIVE_DATE <= TRUNC(" + DBSyntax.GetSysdateSyntax() + @"))) the ON (the.ORG_ID = th.ORG_ID AND the.TARIFF_CODE = th.TARIFF_CODE AND the.SP_CODE = srv.SP_CODE AND the.EFFECTIVE_DATE <= TRUNC(" + DBSyntax.GetSysdateSyntax() + @"))
                    LEFT OUTER JOIN MEDICAL_TEST_TARIFF_T tmeddtl ON (tmeddtl.ORG_ID = the.ORG_ID AND tmeddtl.EFFECTIVE_DATE_CODE = the.EFFECTIVE_DATE_CODE AND tmeddtl.MEDICAL_TEST_NAME = to_char(uwdtl.MEDICAL_TEST_CODE))
                    LEFT OUTER JOIN IL_MEDICAL_TEST_SETUP_T medhd ON (medhd.ORG_ID = a.ORG_ID AND to_char(medhd.MEDICAL_TEST_CODE) = uwdtl.MEDICAL_TEST_CODE ) 
                    LEFT OUTER JOIN ( SELECT p.APPLICATION_ID, p.ORG_ID, ABBREVIATION, DESCRIPTION
	                    FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f WHERE p.ORG_ID = f.ORG_ID AND p.APPLICATION_ID = f.APPLICATION_ID
		                AND p.SETUP_ID = f.SETUP_ID AND p.SETUP_NAME = 'MEDICAL TYPE' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '"+ ProjectGlobalValues.GlobalParameterAppId.ToString() + @"' AND nob3.ABBREVIATION = medhd.MEDICAL_TYPE)
                     " + docObj.GetWhereCondWithAlias("a") + @" and a.DOC_REFERENCE_KEY IS NOT NULL and a.REVISED_TAG IS NULL AND dmdc.UW_STATUS = 'P' ";

                // This matches the medical query except that it drops REQ_TYPE_CODE = 1 and keeps
                // only rows with no service-provider description.
                string sql2 = @"SELECT DISTINCT uwdtl.DESCRIPTION FinancialReq
                    FROM il_doc_header_t a
					LEFT OUTER JOIN IL_DOC_MED_DTL_UNDWT_T dmed ON (" + DocHeaderUtilityILAS.GetRelationWhere("dmed", "a") + @")
					LEFT OUTER JOIN IL_DOC_MED_DTL_CHLD_UND_T dmdc ON (" + DocHeaderUtilityILAS.GetRelationWhere("dmed", "dmdc") + @" AND dmed.ITEM_NO = dmdc.ITEM_NO AND dmed.UW_CODE = dmdc.UW_CODE )
					LEFT OUTER JOIN GLAS_UNDWT_REQ_DTL_SETUP_T uwdtl ON (uwdtl.ORG_ID = dmdc.ORG_ID AND uwdtl.REQ_CODE = dmdc.UW_CODE AND uwdtl.REQ_DTL_CODE = dmdc.UW_DTL_CODE )
					LEFT OUTER JOIN GLAS_SERVICE_PROVIDER_T srv ON (srv.ORG_ID = dmed.ORG_ID AND srv.SP_CODE = dmed.SERVICE_PROVIDER)
					LEFT OUTER JOIN TARIFF_SETUP_T th ON (th.ORG_ID = srv.ORG_ID AND th.SP_CODE = srv.SP_CODE)
                    LEFT OUTER JOIN (SELECT e.* FROM TARIFF_EFFECTIVE_DATE_T e WHERE e.EFFECTIVE_DATE = (SELECT MAX(x.EFFECTIVE_DATE) FROM TARIFF_EFFECTIVE_DATE_T x WHERE x.ORG_ID = e.ORG_ID AND x.TARIFF_CODE = e.TARIFF_CODE AND x.SP_CODE = e.SP_CODE AND x.EFFECTIVE_DATE <= TRUNC(" + DBSyntax.GetSysdateSyntax() + @"))) the ON (the.ORG_ID = th.ORG_ID AND the.TARIFF_CODE = th.TARIFF_CODE AND the.SP_CODE = srv.SP_CODE AND the.EFFECTIVE_DATE <= TRUNC(" + DBSyntax.GetSysdateSyntax() + @"))
                    LEFT OUTER JOIN MEDICAL_TEST_TARIFF_T tmeddtl ON (tmeddtl.ORG_ID = the.ORG_ID AND tmeddtl.EFFECTIVE_DATE_CODE = the.EFFECTIVE_DATE_CODE AND tmeddtl.MEDICAL_TEST_NAME = to_char(uwdtl.MEDICAL_TEST_CODE))
                    LEFT OUTER JOIN IL_MEDICAL_TEST_SETUP_T medhd ON (medhd.ORG_ID = a.ORG_ID AND to_char(medhd.MEDICAL_TEST_CODE) = uwdtl.MEDICAL_TEST_CODE ) 
                    LEFT OUTER JOIN ( SELECT p.APPLICATION_ID, p.ORG_ID, ABBREVIATION, DESCRIPTION
	                    FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f WHERE p.ORG_ID = f.ORG_ID AND p.APPLICATION_ID = f.APPLICATION_ID
		                AND p.SETUP_ID = f.SETUP_ID AND p.SETUP_NAME = 'MEDICAL TYPE' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + @"' AND nob3.ABBREVIATION = medhd.MEDICAL_TYPE)" +
                    docObj.GetWhereCondWithAlias("a") + @" and a.DOC_REFERENCE_KEY IS NOT NULL and a.REVISED_TAG IS NULL AND dmdc.UW_STATUS = 'P' AND srv.SP_DESC IS null";



                // The address and name for the letter come from ReportsService rather than from an
                // inline query.
                DataTable dt = ReportsService.GetAddressAndName(docObj);

                // adds datasource to report
                reportSources.Add(ReportHelper.GetDataSet(dt, "ReinstatementReq"));
                // The financial-obligations table is added before mainTable is reassigned below.
                // Rebinding the variable does not replace the table that was already passed here.
                reportSources.Add(ReportHelper.GetDataSet(mainTable, "FinancialObligations"));

                // The variable now holds the medical-requirements result; from here on, the
                // earlier table is reachable only through its data source.
                mainTable = DB.ExecuteQuery(sql);

                reportSources.Add(ReportHelper.GetDataSet(mainTable, "MedicalRequirements"));
                reportSources.Add(ReportHelper.GetDataSet(DB.ExecuteQuery(sql2), "FinancialRequirements"));

                System.Text.StringBuilder sbImage = new System.Text.StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                // The organisation is taken from docObj.OrgId, not from a form field, and it is
                // appended without quotes.
                sbImage.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + docObj.OrgId.ToString());
                DataTable dt1 = DB.ExecuteQuery(sbImage.ToString());

                reportSources.Add(ReportHelper.GetDataSet(dt1, "OrgDataSet"));
                // ImageData is not in the SELECT, so the read of that column at the next step
                // relies on this call having run first.
                ReportsService.SetImagePath(dt1);

                // Rows[0] throws when no organisation row matches, and the catch block handles it.
                reportParameter.Add(new ReportParameter("ImagePath", dt1.Rows[0]["ImageData"].ToString()));

                reportModel.ReportPath = Server.MapPath("../ReinstatementReq/ReinstatementReqLetter.rdlc");
                reportParameter.Add(new ReportParameter("hide", frm));
                reportModel.DataSources = reportSources;
                reportModel.ReportParameters = reportParameter.ToArray();

                // All five data sources and both parameters are set before rendering; the report
                // cannot bind a dataset name that was never added.
                ReportHelper.PrepareReport(reportModel, ReportViewer1);
            }
            catch (Exception ex)
            {
                // The error is logged first and then written to the response, so nothing is
                // rendered when any step fails.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(this.Response, ex);
            }
        }
    }
}
