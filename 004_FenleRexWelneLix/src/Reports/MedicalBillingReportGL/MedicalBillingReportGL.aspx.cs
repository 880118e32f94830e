/*
 * Builds a hospital billing report in the RDLC viewer when the page is first loaded. PrepareReport
 * reads the organisation, hospital and date range from posted form fields. It runs two queries: a
 * pivoted list of insured items and their benefits for one hospital, and the organisation's header
 * details. Both tables, plus four parameters, go to ReportHelper.PrepareReport. Any failure along
 * the way is logged and written to the response instead of the report.
 */
using System;
using System.Linq;
using System.Data;
using System.Globalization;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;
using Microsoft.Reporting.WebForms;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;

namespace FenleRex.WelneLix.Reports.MedicalBillingReportGL
{
    public partial class MedicalBillingReportGL : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Builds only on the first request; postbacks from ReportViewer1 itself, such as
            // paging, reuse the viewer's existing state instead of running the queries again.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        public void PrepareReport()
        {
            try
            {
 
                List<ReportDataSource> ZealDataSource = new List<ReportDataSource>();
                List<ReportParameter> ZealParameters = new List<ReportParameter>();
                RdlcReportModel ZealDataModel = new RdlcReportModel();
                // Missing form fields come back as null, so ToString throws here; the catch block
                // below reports that like any other failure.
                string orgid = Request.Form["OrgId"].ToString();
                string HospitalName = Request.Form["HospitalName"].ToString();
                string HospitalId = Request.Form["HospitalId"].ToString();
                string DateFrom = Request.Form["DateFrom"].ToString();
                string DateTo = Request.Form["DateTo"].ToString();

                decimal HospitalCode;
                // The id is parsed to a number before it goes into the SQL. Only surrounding
                // spaces, a sign and a decimal point are allowed: " 12 " gives 12, "1.5" gives
                // 1.5, but "1,200" fails and ends in the ArgumentException below.
                if (!decimal.TryParse(HospitalId, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out HospitalCode))
                {
                    throw new ArgumentException("Invalid hospital id.");
                }

                // Single quotes in orgid are doubled so the value stays inside its SQL string
                // literal, for example O'X becomes 'O''X'.
                string OrgDetail = " SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = '" + orgid.Replace("'", "''") + "' ";
                
                
                // The inner query yields one row per insured item and benefit code. FCL is capped
                // at the sum insured, with the excess in AboveFCLTakafulSum: sum 500000 and FCL
                // 300000 give 300000 and 200000, while sum 200000 gives 200000 and 0. LISTAGG
                // joins the distinct SHORT_DESC values into one comma list ordered by
                // display_order.
                string Query = @"
                            SELECT * FROM (
SELECT
gsp.sp_desc Hospital_Name,
	I.CNIC_NO CNIC,
	a.GDH_DOC_REFERENCE_NO Policyno,
	i.DECISION_CODE UWStatus ,
	initcap(nvl(i.FIRST_NAME, '-')) Name,
	i.item_no CertificateNo,
	to_char(i.DATE_OF_BIRTH, '" + DateFormats.DD_MON_YYYY_DASH + @"') DOB,
	i.age Age,
	i.SUM_INSURED RequestedTakafulSum,
	CASE
		WHEN nvl(i.SUM_INSURED, 0) > nvl(i.FCL, 0) THEN i.FCL
		ELSE i.SUM_INSURED
	END AS FCL,
	CASE
		WHEN nvl(i.SUM_INSURED, 0) > nvl(i.FCL, 0) THEN (i.SUM_INSURED - i.FCL)
		ELSE 0
	END AS AboveFCLTakafulSum,
	b.CLIENT_DESC ParticipantName,
	to_char(a.GDH_COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') StartDate,
	to_char(a.GDH_EXPIRY_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') EndDate,
	ch.AGENT_NAME Agent,
	LISTAGG(DISTINCT SHORT_DESC, ', ') WITHIN GROUP (
	ORDER BY med.display_order ASC) AS InfoReq,
		                    IBU.BENEFIT_CODE,
	                        gbst.BENEFIT_DESC,
	                        	IBU.DECISION_CODE,
	                        IBU.UW_LOADING_RATE,
	                        IBU.GROSS_RATE + IBU.UW_LOADING_GROSS_RATE TotalGrossRate,
	                        IBU.TOTAL_GROSS_CONTRIBUTION TotalContribution
FROM
	TK_DOC_HEADER_T a
LEFT OUTER JOIN am_agent_t ch ON
	(a.ORG_ID = ch.ORG_ID
		AND a.PRODUCER_CODE = ch.AGENT_ID)
LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON
	(a.ORG_ID = i.ORG_ID
		AND a.BRANCH_ID = i.BRANCH_ID
		AND a.product_code = i.product_code
		AND a.sub_product_code = i.sub_product_code
		AND a.takaful_type = i.takaful_type
		AND a.document_type = i.document_type
		AND a.record_type = i.record_type
		AND a.document_no = i.document_no
		AND a.document_year = i.document_year
		AND a.issue_count = i.issue_count
		AND a.endorsement_no = i.endorsement_no
		AND a.application_id = i.application_id)
LEFT OUTER JOIN glas_doc_insured_benefit_uw_t IBU ON
	                                   (IBU.ORG_ID = i.ORG_ID
		AND IBU.BRANCH_ID = i.BRANCH_ID
		AND IBU.product_code = i.product_code
		AND IBU.sub_product_code = i.sub_product_code
		AND IBU.takaful_type = i.takaful_type
		AND IBU.document_type = i.document_type
		AND IBU.record_type = i.record_type
		AND IBU.document_no = i.document_no
		AND IBU.document_year = i.document_year
		AND IBU.issue_count = i.issue_count
		AND IBU.endorsement_no = i.endorsement_no
		AND IBU.application_id = i.application_id
		AND IBU.ITEM_NO = I.ITEM_NO)
LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T gbst ON
	(gbst.ORG_ID = IBU.ORG_ID
		AND gbst.application_id = IBU.application_id
		AND gbst.BENEFIT_CODE = IBU.BENEFIT_CODE)
LEFT OUTER JOIN GLAS_DOC_BENEFIT_T ben ON
	(ben.ORG_ID = a.ORG_ID
		AND ben.BRANCH_ID = a.BRANCH_ID
		AND ben.product_code = a.product_code
		AND ben.sub_product_code = a.sub_product_code
		AND ben.takaful_type = a.takaful_type
		AND ben.document_type = a.document_type
		AND ben.record_type = a.record_type
		AND ben.document_no = a.document_no
		AND ben.document_year = a.document_year
		AND ben.issue_count = a.issue_count
		AND ben.endorsement_no = a.endorsement_no
		AND ben.application_id = a.application_id
		AND ben.BENEFIT_TYPE = 'B')
LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b ON
	(a.ORG_ID = b.ORG_ID
		AND a.PPS_PARTY_CODE = b.CLIENT_CODE)
LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON
	(e.ORG_ID = a.ORG_ID
		AND e.CLIENT_CODE = a.PPS_PARTY_CODE
		AND e.BUS_UNIT_CODE = i.item_branch_id)
LEFT OUTER JOIN GLAS_DOC_MED_DTL_T med ON
	(a.ORG_ID = med.ORG_ID
		AND a.BRANCH_ID = med.BRANCH_ID
		AND a.product_code = med.product_code
		AND a.sub_product_code = med.sub_product_code
		AND a.takaful_type = med.takaful_type
		AND a.document_type = med.document_type
		AND a.record_type = med.record_type
		AND a.document_no = med.document_no
		AND a.document_year = med.document_year
		AND a.issue_count = med.issue_count
		AND a.endorsement_no = med.endorsement_no
		AND a.application_id = med.application_id
		AND i.item_no = med.ITEM_NO
		AND med.UW_STATUS <> 'N')
LEFT OUTER JOIN GLAS_SERVICE_PROVIDER_T gsp ON
	(med.ORG_ID = gsp.ORG_ID
		AND med.SERVICE_PROVIDER = gsp.SP_CODE)
LEFT OUTER JOIN glas_undwt_req_setup_t u ON
	(a.org_id = u.org_id
		AND u.REQ_CODE = MED.UW_CODE)
WHERE
	i.DECISION_CODE IS NOT NULL
	AND e.CONTACT_TYPE = 'P'
	AND e.CATEGORY = 'P'
    AND a.ORG_ID = '" + orgid.Replace("'", "''") + @"' AND a.Document_type = 'P' AND ((i.over_age_tag = 'Y') OR (i.over_fcl_tag = 'Y')) AND a.RECORD_TYPE = CASE a.Endorsement_No WHEN 0 THEN 'O' ELSE 'P' END AND a.Endorsement_No = (SELECT max(dh.endorsement_no) FROM TK_DOC_HEADER_T dh WHERE dh.master_ref_no = a.master_ref_no AND dh.issue_count = a.issue_count ) AND a.GDH_COMM_DATE BETWEEN '" + DateFrom.Replace("'", "''") + "' AND '" + DateTo.Replace("'", "''") + "' AND gsp.SP_CODE=" + HospitalCode.ToString(CultureInfo.InvariantCulture);
                // Every non-aggregated select column must appear here. ben.gross_rate is grouped
                // but not selected, so items that differ only in that rate stay as separate rows.
                Query += @" GROUP BY i.DECISION_CODE,i.item_no,b.CLIENT_DESC,i.DATE_OF_BIRTH,i.age,i.SUM_INSURED,a.GDH_COMM_DATE,a.GDH_EXPIRY_DATE,i.FCL,ben.gross_rate,ch.AGENT_NAME,i.FIRST_NAME,a.GDH_DOC_REFERENCE_NO,IBU.BENEFIT_CODE,gbst.BENEFIT_DESC,IBU.UW_LOADING_RATE,IBU.GROSS_RATE,IBU.UW_LOADING_GROSS_RATE,IBU.TOTAL_GROSS_CONTRIBUTION,I.CNIC_NO,gsp.sp_desc,IBU.DECISION_CODE ";
                // The pivot folds each item's benefit rows into one row with a column set per
                // listed code. For example, code 2 gives ADB, ADB_DECISION_CODE,
                // ADB_UW_LOADING_RATE and so on. Codes not in the list are dropped, and the report
                // layout depends on these column names.
                Query += @" ) pivot (MAX(BENEFIT_DESC),MAX(DECISION_CODE) DECISION_CODE,MAX(UW_LOADING_RATE) UW_LOADING_RATE,MAX(TotalGrossRate) TotalGrossRate,MAX(TotalContribution) TotalContribution for benefit_code in (1    DAC, 2    ADB, 3    TTDS, 5    TTDA, 6    ND, 7    MEDEX, 9    AD, 12   TI, 13   CI, 14   FE, 15   PPD_S ) )";
                // The path is relative to this page, so it assumes the .rdlc sits beside the
                // .aspx.
                ZealDataModel.ReportPath = Server.MapPath("../MedicalBillingReportGL/MedicalBillingReportGL.rdlc");


                System.Data.DataTable dtPrint = DB.ExecuteQuery(Query.ToString());
                // The name given here is the dataset name the report definition binds to, so
                // changing it breaks the layout's bindings.
                ZealDataSource.Add(ReportHelper.GetDataSet(dtPrint, "MedicalBRGL"));

                System.Data.DataTable dsImgPath = DB.ExecuteQuery(OrgDetail.ToString());
                ZealDataSource.Add(ReportHelper.GetDataSet(dsImgPath, "ORG_DATASET"));
                // SetImagePath must run before the ImageData read below, because the OrgDetail
                // query does not select an ImageData column.
                ReportsService.SetImagePath(dsImgPath);
                
                ZealDataModel.DataSources = ZealDataSource;
                
                ZealParameters.Add(new ReportParameter("HospitalName", HospitalName));
                ZealParameters.Add(new ReportParameter("DateFrom", DateFrom));
                ZealParameters.Add(new ReportParameter("DateTo", DateTo));
                // Reads only the first row, so an organisation id with no setup row leaves the
                // table empty and throws here.
                ZealParameters.Add(new ReportParameter("ImagePath", dsImgPath.Rows[0]["ImageData"].ToString()));

                ZealDataModel.ReportParameters = ZealParameters.ToArray();

                // The data sources and parameters must be fully set on the model before this call.
                ReportHelper.PrepareReport(ZealDataModel, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                // The error is logged first, then written to the response, so the page shows the
                // failure in place of a report.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        } // end of prepare report
    }


}
