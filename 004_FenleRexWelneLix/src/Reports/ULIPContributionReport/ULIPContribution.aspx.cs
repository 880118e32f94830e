/*
 * Renders a ULIP contribution report into the page's ReportViewer on its first request, choosing
 * one of two report layouts from the posted ReportType. Page_Load hands control to PrepareReport,
 * which reads dates and an organization id from the posted form, runs SQL through DB.ExecuteQuery,
 * and wraps each resulting DataTable as a named ReportDataSource. Both branches also load the
 * organization's header row, pass its ImageData value as the ImagePath parameter, and give the
 * data sources, parameters and an .rdlc path to ReportHelper.PrepareReport. Any exception is
 * logged and written to the response instead of propagating.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;

using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.CalvoVio;
using System.Web.Configuration;

#pragma warning disable
namespace FenleRex.WelneLix.Reports.ULIPContributionReport
{
    public partial class ULIPContribution : System.Web.UI.Page
    {
        /// <summary>
        /// Builds the report only when IsPostBack is false. A form posted here from another page,
        /// without this page's view state, counts as a first request, so that is when the posted
        /// fields are read. Postbacks raised by this page's own controls skip PrepareReport and do
        /// not read the form again.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Dispatches on the posted ReportType. "S" runs the detailed pivoted query and binds
        /// ULIPContribution.rdlc. "D" binds ULIPContributionAllPolicies.rdlc. Any other value
        /// matches neither if, and no report is prepared. Both branches fill the same two data
        /// source names, ULIPCont and then ORG_DATASET, and set only the ImagePath parameter. A
        /// missing form field makes ToString throw, and a non-numeric OrgId makes long.Parse throw;
        /// in either case the catch block reports the error.
        /// </summary>
        [Obsolete]
        private void PrepareReport()
        {
            try
            {
                // Request.Form returns null for an absent key, so a post without ReportType fails
                // here with a NullReferenceException, which the catch block handles.
                string _Reptype = Request.Form["ReportType"].ToString();
                // The == comparison is case-sensitive, so a posted "s" selects neither branch.
                if (_Reptype == "S")
                {
                    // The S branch's main query returns header fields, installment values, and
                    // per-rider loadings rendered as text. For example, LOADING_TYPE 'OC' with
                    // value 2.5 becomes 'OE 2.5%o', while 'RT' shows the rating class description.
                    // Only loading types RT, CTRY, OC and AL reach the ExtraMortality,
                    // Residential, Occupational and FlatExtra columns. BasicContAsAt and
                    // SumCovAsAt are the largest installment values due by today whose POSTING_TAG
                    // is null or not 'Y'.
                    List<ReportDataSource> _DataSource = new List<ReportDataSource>();
                    DocumentHeaderModelILAS model = DocHeaderUtilityILAS.GetDocObjForReport(Request);
                    // Single quotes are doubled because the value is spliced into a quoted SQL
                    // literal, so ab'c becomes ab''c. dtfrm is the lower bound of the outer
                    // BETWEEN on the chosen transaction date. Both bounds are compared with
                    // TRUNC'd dates, so the posted strings must be in a form the database session
                    // converts to a date.
                    string dtfrm = Request.Form["ddlDateFrom"].ToString().Replace("'", "''");
                    // dtto is used twice. The Retakaful CTE takes the type-23 rows with a nonzero
                    // rider_code dated on or before dtto. For each document and rider, it keeps
                    // the highest APPLICATION_ID*1000+SUB_SERIAL_NO. APPLICATION_ID is a grouping
                    // key, so this always picks the highest SUB_SERIAL_NO: for application 5 with
                    // serials 1, 2 and 3 the values are 5001, 5002 and 5003, and serial 3 wins. If
                    // that latest row is dated before dtfrm, the outer filter drops the rider.
                    string dtto = Request.Form["ddlDateTo"].ToString().Replace("'", "''");
                    // Parsing to long and back leaves only plain digits in the appended id. For
                    // example, " 0042 " becomes "42". Text that is not an integer, or that lies
                    // outside the Int64 range, throws before any query runs.
                    string _OrgId = long.Parse(Request.Form["OrgId"].ToString()).ToString();
                    // Get Organization info Datatable
                    StringBuilder _query = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                    // The main query's inner join keeps only headers with a matching Retakaful
                    // row. Its outer filter keeps only document type 'P' with endorsement 0. The
                    // organization query built here is used through Rows[0] alone, so OrgId must
                    // match at least one row.
                    _query.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + _OrgId);

                    // Main report query
                    string _q = @"WITH Retakaful AS 
                                                (SELECT 
                                                    b.ORG_ID,
                                                    b.BRANCH_ID,
                                                    b.MAIN_PRODUCT_CODE,
                                                    b.SUB_PRODUCT_CODE,
                                                    b.TAKAFUL_TYPE,
                                                    b.DOCUMENT_TYPE,
                                                    b.DOCUMENT_NO,
                                                    b.RECORD_TYPE,
                                                    b.DOCUMENT_YEAR,
                                                    b.ISSUE_COUNT,
                                                    b.ENDORSEMENT_NO,
                                                    b.APPLICATION_ID,
                                                    b.TRANSACTION_TYPE,
                                                    b.rider_code,
                                                    MAX((b.APPLICATION_ID * 1000) + b.SUB_SERIAL_NO) AS MAX_No
                                                 FROM 
             	                                    IL_DOC_ALLOC_DTL_REINS_T b
         	                                    WHERE 
				                                    TRUNC(b.transaction_date) <= '" + dtto + @"'
                                                    AND b.TRANSACTION_TYPE = 23
				                                    AND b.rider_code <> 0
                                                GROUP BY    
                                                    b.ORG_ID,
				                                    b.BRANCH_ID ,
				                                    b.MAIN_PRODUCT_CODE ,
				                                    b.SUB_PRODUCT_CODE ,
				                                    b.TAKAFUL_TYPE ,
				                                    b.DOCUMENT_TYPE ,
				                                    b.RECORD_TYPE ,
				                                    b.DOCUMENT_YEAR ,
				                                    b.ISSUE_COUNT ,
				                                    b.ENDORSEMENT_NO ,
				                                    b.APPLICATION_ID ,
				                                    b.DOCUMENT_NO,
				                                    b.TRANSACTION_TYPE,
				                                    b.rider_code)

                                    SELECT * FROM (

                                                SELECT
	                                                a.Master_ref_no AS MembershipNumber,
	                                                DADR.SUM_COVERED SAR,
	                                                DADR.QUOTA_SHARE_SA RI_SUMCOVERED,
	                                                DADR.TRANSACTION_DATE,
	                                                DADR.TRANSACTION_TYPE,
	                                                DADR.NET_CONTRIBUTION AS RIDERCONT,
	                                                B.SHORT_NAME AS KEY_CODE,
	                                                loading.ExtraMortality,
	                                                loading.Residential, 
	                                                loading.Occupational, 
	                                                loading.FlatExtra,
                                                    TO_CHAR(a.ISSUE_DATE, 'DD-Mon-YYYY') AS IssueDate,
                                                    CASE
                                                        WHEN a.GENDER1 = 'M' THEN 'MALE'
                                                        WHEN a.GENDER1 = 'F' THEN 'FEMALE'
                                                        ELSE ' '
                                                    END AS GENDER,
                                                    a.AGE1 AS AgeAtIssue,
                                                    a.BASIC_CONTRIBUTION_MODAL AS BasicCont,
                                                    (
                                                    SELECT MAX(inst.BASIC_CONTRIBUTION_MODAL) FROM IL_DOC_INSTALLMENTS_T inst
                                                    WHERE a.ORG_ID = inst.ORG_ID
                                                            AND a.BRANCH_ID = inst.BRANCH_ID
                                                            AND a.MAIN_PRODUCT_CODE = inst.MAIN_PRODUCT_CODE
                                                            AND a.SUB_PRODUCT_CODE = inst.SUB_PRODUCT_CODE
                                                            AND a.TAKAFUL_TYPE = inst.TAKAFUL_TYPE
                                                            AND a.DOCUMENT_TYPE = inst.DOCUMENT_TYPE
                                                            AND a.RECORD_TYPE = inst.RECORD_TYPE
                                                            AND a.DOCUMENT_YEAR = inst.DOCUMENT_YEAR
                                                            AND a.ISSUE_COUNT = inst.ISSUE_COUNT
                                                            AND a.ENDORSEMENT_NO = inst.ENDORSEMENT_NO
                                                            AND a.APPLICATION_ID = inst.APPLICATION_ID
                                                            AND a.DOCUMENT_NO = inst.DOCUMENT_NO
                                                            AND trunc(inst.DUE_DATE) <= trunc(SYSDATE)
                                                            AND NVL(inst.POSTING_TAG,'N') <> 'Y' ) AS BasicContAsAt,
                                                        NVL(a.CONTRIBUTION_INDEX,0) * 100 CONTRIBUTIONINDEX,
                                                        g.description AS subproductname,
                                                        CASE
                                                            WHEN a.PAYMENT_MODE = 'A' THEN 'ANNUALLY'
                                                            WHEN a.PAYMENT_MODE = 'H' THEN 'HALF YEARLY'
                                                            WHEN a.PAYMENT_MODE = 'M' THEN 'MONTHLY'
                                                            WHEN a.PAYMENT_MODE = 'Q' THEN 'QUATERLY'
                                                        ELSE '-' END AS ModeofContribution,
                                                        a.PAYMENT_TERM AS Paying_Term,
                                                        i.STATUS_DESC MembershipStatus,
                                                        NVL(a.SUM_COVERED_INDEX,0) * 100 AS FaceValueIndexation,
                                                        a.SUM_COVERED AS MainPlanSumCovered,
                                                        (
                                                        SELECT MAX(inst.SUM_COVERED) FROM IL_DOC_INSTALLMENTS_T inst
                                                        WHERE a.ORG_ID = inst.ORG_ID
                                                                AND a.BRANCH_ID = inst.BRANCH_ID
                                                                AND a.MAIN_PRODUCT_CODE = inst.MAIN_PRODUCT_CODE
                                                                AND a.SUB_PRODUCT_CODE = inst.SUB_PRODUCT_CODE
                                                                AND a.TAKAFUL_TYPE = inst.TAKAFUL_TYPE
                                                                AND a.DOCUMENT_TYPE = inst.DOCUMENT_TYPE
                                                                AND a.RECORD_TYPE = inst.RECORD_TYPE
                                                                AND a.DOCUMENT_YEAR = inst.DOCUMENT_YEAR
                                                                AND a.ISSUE_COUNT = inst.ISSUE_COUNT
                                                                AND a.ENDORSEMENT_NO = inst.ENDORSEMENT_NO
                                                                AND a.APPLICATION_ID = inst.APPLICATION_ID
                                                                AND a.DOCUMENT_NO = inst.DOCUMENT_NO
                                                                AND trunc(inst.DUE_DATE) <= trunc(SYSDATE)
                                                                AND NVL(inst.POSTING_TAG,'N') <> 'Y' ) AS SumCovAsAt,
                                                        R.SUM_ASSURED Rider_SumCovered_AtIssue
                                                        FROM
                                                            IL_DOC_HEADER_T a
                                                        LEFT OUTER JOIN glas_sub_product_setup_t g ON
                                                            (a.org_id = g.org_id
                                                            AND a.main_product_code = g.main_product_code
                                                            AND a.sub_product_code = g.sub_product_code)
                                                        LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T i ON
                                                            (a.ORG_ID = i.ORG_ID
                                                            AND a.undwt_status = i.STATUS_CODE)                           
                                                        INNER JOIN RETAKAFUL b1 ON
						                                    (b1.ORG_ID = a.ORG_ID
						                                    AND b1.BRANCH_ID = a.BRANCH_ID
						                                    AND b1.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE
						                                    AND b1.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE
						                                    AND b1.TAKAFUL_TYPE = a.TAKAFUL_TYPE
						                                    AND b1.DOCUMENT_TYPE = a.DOCUMENT_TYPE
						                                    AND b1.DOCUMENT_NO = a.DOCUMENT_NO
						                                    AND b1.RECORD_TYPE = a.RECORD_TYPE
						                                    AND b1.DOCUMENT_YEAR = a.DOCUMENT_YEAR
						                                    AND b1.ISSUE_COUNT = a.ISSUE_COUNT
						                                    AND b1.ENDORSEMENT_NO = a.ENDORSEMENT_NO
						                                    AND b1.APPLICATION_ID = a.APPLICATION_ID
						                                    )
					                                    LEFT OUTER JOIN IL_DOC_ALLOC_DTL_REINS_T DADR ON
						                                    (b1.ORG_ID = DADR.ORG_ID
						                                    AND b1.BRANCH_ID = DADR.BRANCH_ID
						                                    AND b1.MAIN_PRODUCT_CODE = DADR.MAIN_PRODUCT_CODE
						                                    AND b1.SUB_PRODUCT_CODE = DADR.SUB_PRODUCT_CODE
						                                    AND b1.TAKAFUL_TYPE = DADR.TAKAFUL_TYPE
						                                    AND b1.DOCUMENT_TYPE = DADR.DOCUMENT_TYPE
						                                    AND b1.DOCUMENT_NO = DADR.DOCUMENT_NO
						                                    AND b1.RECORD_TYPE = DADR.RECORD_TYPE
						                                    AND b1.DOCUMENT_YEAR = DADR.DOCUMENT_YEAR
						                                    AND b1.ISSUE_COUNT = DADR.ISSUE_COUNT
						                                    AND b1.ENDORSEMENT_NO = DADR.ENDORSEMENT_NO
						                                    AND b1.APPLICATION_ID = DADR.APPLICATION_ID
						                                    AND b1.TRANSACTION_TYPE = DADR.TRANSACTION_TYPE
						                                    AND b1.rider_code = DADR.rider_code
						                                    AND ((DADR.APPLICATION_ID * 1000) + DADR.SUB_SERIAL_NO) = MAX_No)
						
						                                    LEFT OUTER JOIN IL_ALLOC_TRANS_TYPE_T abc ON
						                                    b1.org_id = abc.org_id
						                                    AND abc.Type_code = b1.TRANSACTION_TYPE
						                                    LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T B ON
						                                    (B.ORG_ID = b1.org_id
						                                    AND B.APPLICATION_ID = b1.application_id
						                                    AND b.benefit_code = b1.rider_code)
						
					
					
					                                    LEFT OUTER JOIN TK_ILL_DOC_RIDERS R ON
                                                            (R.ORG_ID = b1.ORG_ID
                                                            AND R.BRANCH_ID = b1.BRANCH_ID
                                                            AND R.MAIN_PRODUCT_CODE = b1.MAIN_PRODUCT_CODE
                                                            AND R.SUB_PRODUCT_CODE = b1.SUB_PRODUCT_CODE
                                                            AND R.TAKAFUL_TYPE = b1.TAKAFUL_TYPE
                                                            AND R.DOCUMENT_TYPE = b1.DOCUMENT_TYPE
                                                            AND R.RECORD_TYPE = b1.RECORD_TYPE
                                                            AND R.DOCUMENT_YEAR = b1.DOCUMENT_YEAR
                                                            AND R.ISSUE_COUNT = b1.ISSUE_COUNT
                                                            AND R.ENDORSEMENT_NO = b1.ENDORSEMENT_NO
                                                            AND R.APPLICATION_ID = b1.APPLICATION_ID
                                                            AND R.DOCUMENT_NO = b1.DOCUMENT_NO 
                                                            AND R.BENEFIT_CODE = b1.Rider_Code)
	                                                   LEFT OUTER JOIN (SELECT * FROM (
									                                    SELECT loading.org_id,
									                                    loading.branch_id,
									                                    loading.main_product_code,
									                                    loading.sub_product_code,
									                                    loading.takaful_type,
									                                    loading.document_type,
									                                    loading.document_no,
									                                    loading.record_type,
									                                    loading.document_year,
									                                    loading.issue_count,
									                                    '0' AS endorsement_no,
									                                    loading.application_id,
									                                    loading.benefit_code,
									                                    loading.LOADING_TYPE ,
									                                    CASE
										                                            loading.LOADING_TYPE 
										                                            WHEN 'RT' THEN rt.RATING_CLASS_DESC
										                                            ELSE 
										                                        CASE
										                                            loading.LOADING_TYPE 
										                                            WHEN 'CTRY' THEN 'RE'
										                                            WHEN 'OC' THEN 'OE'
										                                            ELSE 'FE'
										    									    END || ' ' || loading.LOADING_VALUE || '%o'
													                                    END Loading
									                                    FROM TK_ILL_DOC_LOADING loading
									                                    LEFT OUTER JOIN IL_RATING_CLASS_SETUP_T rt ON 
											                                    (rt.org_id = loading.org_id
									                                            AND rt.RATING_CLASS_CODE = loading.LOADING_CODE)
									                                    WHERE loading.endorsement_no = 0
									                                    AND loading.Document_Type = 'P')
									                                    pivot 
														                                    (
														                                    max(loading)
														                                    FOR loading_type IN ('RT' ExtraMortality, 'CTRY' Residential, 'OC' Occupational, 'AL' FlatExtra)
														                                    )) loading ON
					                                        loading.ORG_ID = DADR.ORG_ID
                                                            AND loading.BRANCH_ID = DADR.BRANCH_ID
                                                            AND loading.MAIN_PRODUCT_CODE = DADR.MAIN_PRODUCT_CODE
                                                            AND loading.SUB_PRODUCT_CODE = DADR.SUB_PRODUCT_CODE
                                                            AND loading.TAKAFUL_TYPE = DADR.TAKAFUL_TYPE
                                                            AND loading.DOCUMENT_TYPE = DADR.DOCUMENT_TYPE
                                                            AND loading.DOCUMENT_NO = DADR.DOCUMENT_NO
                                                            AND loading.RECORD_TYPE = DADR.RECORD_TYPE
                                                            AND loading.DOCUMENT_YEAR = DADR.DOCUMENT_YEAR
                                                            AND loading.ISSUE_COUNT = DADR.ISSUE_COUNT
                                                            AND loading.ENDORSEMENT_NO = DADR.ENDORSEMENT_NO
                                                            AND loading.APPLICATION_ID = DADR.APPLICATION_ID
                                                            AND loading.benefit_code = DADR.rider_code

					                                    WHERE
						                                    a.document_Type = 'P' 
						                                    AND a.endorsement_no = 0
						                                    AND TRUNC(DADR.TRANSACTION_DATE) BETWEEN '" + dtfrm + "' AND '" + dtto + @"' 
                                                        ORDER BY a.Master_ref_no)
						                                pivot 
						                                (
						                                max(Rider_SumCovered_AtIssue) SAR_AtIssue,
						                                max(SAR) SAR_AS_AT,
	            		                                MAX(RI_SUMCOVERED) RI_SUMCOVERED,
	            		                                MAX(RIDERCONT) Rider_Cont,
	            		                                MAX(ExtraMortality) EM,
							                            MAX(Residential) RE, 
							                            MAX(Occupational) OC, 
							                            MAX(FlatExtra) FE
	            
	            		
						                                FOR KEY_CODE IN ('ADD' ADANDD, 'FIB' FIB, 'WOCD' WOCD, 'WOC-DIS' WOC_DIS, 'CI' CI, 'WOCDS' WOCDS, 'ADB' ADB))";

                    // Execute both queries
                    DataTable _DT = DB.ExecuteQuery(_q.ToString());
                    // ULIPCont receives the main query's rows. The final PIVOT spreads riders into
                    // columns by benefit SHORT_NAME. For example, a 'CI' rider fills
                    // CI_SAR_ATISSUE, CI_SAR_AS_AT, CI_RI_SUMCOVERED, CI_RIDER_CONT, CI_EM, CI_RE,
                    // CI_OC and CI_FE, and short names outside the seven listed add nothing. Rows
                    // are grouped on every column the pivot does not consume, including
                    // TRANSACTION_DATE. One MembershipNumber can therefore yield several rows when
                    // its riders' latest transactions carry different dates.
                    _DataSource.Add(ReportHelper.GetDataSet(_DT, "ULIPCont"));

                    // The organization query runs after the main query. Its table feeds
                    // ORG_DATASET and also supplies the ImagePath parameter below.
                    DataTable _ORGDT = DB.ExecuteQuery(_query.ToString());
                    _DataSource.Add(ReportHelper.GetDataSet(_ORGDT, "ORG_DATASET"));

                    // The organization table is passed here before its ImageData column is read.
                    // The SELECT above does not list ImageData, and the value is read from this
                    // same table only after this call.
                    ReportsService.SetImagePath(_ORGDT);
                    // Reading Rows[0] below throws when the organization query returns no rows,
                    // and the catch block then reports the failure.
                    RdlcReportModel reportModelParams = new RdlcReportModel();
                    //Declare the Report Parameters.
                    List<ReportParameter> reportParameters = new List<ReportParameter>();
                    //Set the Local Parameters.
                    reportParameters.Add(new ReportParameter("ImagePath", _ORGDT.Rows[0]["ImageData"].ToString()));
                    
                    // Server.MapPath resolves the relative path against this page's folder: it
                    // steps up one level and back into ULIPContributionReport, so the .rdlc is
                    // expected beside this page.
                    reportModelParams.ReportPath = Server.MapPath("../ULIPContributionReport/ULIPContribution.rdlc");
                    // The names ULIPCont and ORG_DATASET are the dataset names the report
                    // definition binds to. Renaming either here needs the same change in the
                    // .rdlc.
                    reportModelParams.DataSources = _DataSource;
                    // ImagePath is the only parameter supplied, so every parameter the .rdlc
                    // requires must be covered by it or have a default there.
                    reportModelParams.ReportParameters = reportParameters.ToArray();

                    //Prepare Report
                    ReportHelper.PrepareReport(reportModelParams, ReportViewer1, null);
                }

                // This is a separate if rather than an else-if. Because _Reptype cannot equal both
                // "S" and "D", at most one branch runs.
                if (_Reptype == "D")
                {
                    List<ReportDataSource> _DataSource = new List<ReportDataSource>();
                    DocumentHeaderModelILAS _Obj = DocHeaderUtilityILAS.GetDocObjForReport(Request);
                    string dtfrm = Request.Form["ddlDateFrom"].ToString();
                    string dtto = Request.Form["ddlDateTo"].ToString();
                    // The same long round-trip as in the S branch applies. Here the two date reads
                    // above run first, so a missing date field throws before OrgId is parsed.
                    string _OrgId = long.Parse(Request.Form["OrgId"].ToString()).ToString();
                    // Get Organization info Datatable
                    StringBuilder _query = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                    _query.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + _OrgId);

                    //Temp to retrieve the Followingv DT
                    string _q = "SELECT * FROM DUAL";

                    // Execute both queries
                    DataTable _DT = DB.ExecuteQuery(_q.ToString());
                    // Oracle's DUAL returns exactly one row with the single column DUMMY, so
                    // ULIPCont holds one row in this branch.
                    _DataSource.Add(ReportHelper.GetDataSet(_DT, "ULIPCont"));

                    DataTable _ORGDT = DB.ExecuteQuery(_query.ToString());
                    // ORG_DATASET is filled exactly as in the S branch. The same Rows[0] read
                    // below requires at least one organization row.
                    _DataSource.Add(ReportHelper.GetDataSet(_ORGDT, "ORG_DATASET"));

                    ReportsService.SetImagePath(_ORGDT);
                    RdlcReportModel reportModelParams = new RdlcReportModel();
                    //Declare the Report Parameters.
                    List<ReportParameter> reportParameters = new List<ReportParameter>();
                    //Set the Local Parameters.
                    reportParameters.Add(new ReportParameter("ImagePath", _ORGDT.Rows[0]["ImageData"].ToString()));
                    //Populate Report Model Object
                    reportModelParams.ReportPath = Server.MapPath("../ULIPContributionReport/ULIPContributionAllPolicies.rdlc");
                    // The data source names match the S branch, while the report definition is
                    // ULIPContributionAllPolicies.rdlc, so that file binds to the same two dataset
                    // names.
                    reportModelParams.DataSources = _DataSource;
                    reportModelParams.ReportParameters = reportParameters.ToArray();

                    //Prepare Report
                    ReportHelper.PrepareReport(reportModelParams, ReportViewer1, null);
                }
            }
            catch(Exception ex)
            {
                // Every failure in either branch ends here. This includes absent form fields, a
                // bad OrgId, query errors, an empty organization table, and errors raised while
                // preparing the viewer. No further report setup runs after the exception.
                LogHelper.WriteError(ex);
                // The same exception is first logged and then written to the response through
                // ReportHelper, so the user sees the error in place of the report.
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
