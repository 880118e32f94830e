/*
 * On the first request, the page reads the organisation, agent and date-range values from the
 * posted form and builds four SQL queries over the policy header, insured item, benefit and
 * decision tables. It runs them and hands the resulting tables, with an RDLC layout and a
 * user-name parameter, to ReportViewer1 through ReportHelper. Three queries feed the report
 * header: the agent name with the benefit description, and counts of 'standard' and 'sub-standard'
 * decisions. The fourth returns detail rows with requested, pending and approved sums. All four
 * share the same organisation, commencement-date and optional producer-code filter. Any exception
 * is logged and written back to the response instead.
 */
using Microsoft.Reporting.WebForms;
using Newtonsoft.Json;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FenleRex.WelneLix.Reports.UndActivity
{
    public partial class UndActivity : System.Web.UI.Page
    {

        int MaxEndNo = 0;
        /// <summary>
        /// Holds the report settings that PrepareReport gathers before ReportHelper.PrepareReport
        /// applies them to ReportViewer1; ASP.NET creates a new page instance per request, so
        /// nothing carries over between requests.
        /// </summary>
        RdlcReportModel Reportmodel = new RdlcReportModel();

        /// <summary>
        /// Wraps a DataTable as a named report data source. The table is renamed to TableName and
        /// the same string becomes the source Name, which ReportViewer uses to bind the table to
        /// the report dataset of that name.
        /// </summary>
        public static ReportDataSource GetDataSet(DataTable dt, string TableName)
        {
            dt.TableName = TableName;
            // Commits any pending row changes, so every row is in the Unchanged state before the
            // table is handed over.
            dt.AcceptChanges();
            ReportDataSource reportDataSource = new ReportDataSource();
            reportDataSource.Name = TableName;
            reportDataSource.Value = dt;
            return reportDataSource;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; a null input is returned as null rather than throwing.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            if (value == null)
            {
                return null;
            }
            return value.Replace("'", "''");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The report is built only on the initial request; a postback to the same page skips
            // PrepareReport, so the four queries are not run again.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }
        public void PrepareReport()
        {
            try
            {
                List<ReportDataSource> reportDataSources = new List<ReportDataSource>();
                // A missing OrgId form field makes ToString throw here, which the catch below
                // turns into a logged error response.
                string OrgId = EscapeSqlLiteral(Request.Form["OrgId"].ToString());
                string Policy = Request.Form["Policy"];
                // A missing Agent field yields null, which EscapeSqlLiteral passes through
                // unchanged and which matches neither the empty nor the ALL test later on.
                string Agent = EscapeSqlLiteral(Request.Form["Agent"]);
                // Both dates are spliced in as plain string literals in an inclusive BETWEEN
                // against trunc(GDH_COMM_DATE), so their text must be in a form the database
                // converts to a date implicitly.
                string DateFrom = EscapeSqlLiteral(Request.Form["DateFrom"]);
                string DateTo = EscapeSqlLiteral(Request.Form["DateTo"]);
                //header
                string sqlagentheader = ($@"SELECT
					agt.AGENT_NAME agentname,
					UPPER(BS.BENEFIT_DESC) benifitname
				FROM
					TK_DOC_HEADER_T a
				INNER JOIN AM_AGENT_T agt ON
					(agt.ORG_ID = a.ORG_ID
						AND agt.AGENT_ID = a.PRODUCER_CODE)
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
						AND a.application_id = i.application_id
						)
				LEFT OUTER JOIN GLAS_DOC_BENEFIT_T BE ON
										(a.ORG_ID = be.ORG_ID
						AND a.BRANCH_ID = BE.BRANCH_ID
						AND a.product_code = BE.product_code
						AND a.sub_product_code = BE.sub_product_code
						AND a.takaful_type = BE.takaful_type
						AND a.document_type = BE.document_type
						AND a.record_type = BE.record_type
						AND a.document_no = BE.document_no
						AND a.document_year = BE.document_year
						AND a.issue_count = BE.issue_count
						AND a.endorsement_no = BE.endorsement_no
						AND a.application_id = BE.application_id
						AND BE.BENEFIT_TYPE = 'B'
						)
				LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T BS ON 
										(BS.ORG_ID = BE.ORG_ID
						AND BS.APPLICATION_ID = BE.APPLICATION_ID
						AND BS.BENEFIT_CODE = BE.BENEFIT_CODE
										)
				LEFT OUTER JOIN GLAS_DOC_INSURED_BENEFIT_UW_T iB ON
										(a.ORG_ID = ib.ORG_ID
						AND a.BRANCH_ID = ib.BRANCH_ID
						AND a.product_code = ib.product_code
						AND a.sub_product_code = ib.sub_product_code
						AND a.takaful_type = ib.takaful_type
						AND a.document_type = ib.document_type
						AND a.record_type = ib.record_type
						AND a.document_no = ib.document_no
						AND a.document_year = ib.document_year
						AND a.issue_count = ib.issue_count
						AND a.endorsement_no = ib.endorsement_no
						AND a.application_id = ib.application_id
						AND i.ITEM_NO = ib.ITEM_NO
						AND be.BENEFIT_CODE = ib.BENEFIT_CODE )
				WHERE
				a.ORG_ID = '{OrgId}'
				AND trunc(a.GDH_COMM_DATE) between '{DateFrom}' AND '{DateTo}'
				AND IB.DECISION_CODE IN ('standard','sub-standard')");
                // The header query above returns the agent name and upper-cased benefit
                // description for each matching policy; its agent join is INNER, so a header with
                // no matching AM_AGENT_T row is dropped. An empty Agent or ALL keeps every
                // producer, while any other value is appended as an extra WHERE condition, which
                // works only because the WHERE clause is the last part of the query text.
                if (Agent == "" || Agent == "ALL")
                {
                    // Appending an empty string leaves the query unchanged, so every producer in
                    // the organisation is included.
                    sqlagentheader = sqlagentheader + "";
                }
                else
                {
                    // Agent has already had its quotes doubled, so a code such as AB'1 is sent as
                    // 'AB''1'; a null Agent concatenates as an empty string, giving PRODUCER_CODE
                    // = ''.
                    sqlagentheader = sqlagentheader + " AND a.PRODUCER_CODE = '" + Agent + "'";
                }
                //header end
                //header values standard
                string sqlstandardheader = ($@"SELECT           
				count(IB.DECISION_CODE) standardvalue
                FROM
	                TK_DOC_HEADER_T a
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
		                AND a.application_id = i.application_id	
		                )
                LEFT OUTER JOIN GLAS_DOC_BENEFIT_T BE ON
	                (a.ORG_ID = i.ORG_ID
		                AND a.BRANCH_ID = BE.BRANCH_ID
		                AND a.product_code = BE.product_code
		                AND a.sub_product_code = BE.sub_product_code
		                AND a.takaful_type = BE.takaful_type
		                AND a.document_type = BE.document_type
		                AND a.record_type = BE.record_type
		                AND a.document_no = BE.document_no
		                AND a.document_year = BE.document_year
		                AND a.issue_count = BE.issue_count
		                AND a.endorsement_no = BE.endorsement_no
		                AND a.application_id = BE.application_id
		                AND BE.BENEFIT_TYPE ='B'
		                )	
                LEFT OUTER JOIN GLAS_DOC_INSURED_BENEFIT_UW_T iB ON
	                (a.ORG_ID = ib.ORG_ID
		                AND a.BRANCH_ID = ib.BRANCH_ID
		                AND a.product_code = ib.product_code
		                AND a.sub_product_code = ib.sub_product_code
		                AND a.takaful_type = ib.takaful_type
		                AND a.document_type = ib.document_type
		                AND a.record_type = ib.record_type
		                AND a.document_no = ib.document_no
		                AND a.document_year = ib.document_year
		                AND a.issue_count = ib.issue_count
		                AND a.endorsement_no = ib.endorsement_no
		                AND a.application_id = ib.application_id
		                AND i.ITEM_NO = ib.ITEM_NO 
		                AND be.BENEFIT_CODE =ib.BENEFIT_CODE 
		                )
                LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b ON
	                (a.ORG_ID = b.ORG_ID
		                AND a.PPS_PARTY_CODE = b.CLIENT_CODE)
				WHERE
				a.ORG_ID = '{OrgId}'
				AND trunc(a.GDH_COMM_DATE) between '{DateFrom}' AND '{DateTo}'
				AND IB.DECISION_CODE IN ('standard')");
                // The count query above counts rows whose decision code is exactly 'standard'.
                // Because the WHERE clause tests IB.DECISION_CODE, rows where the outer join to iB
                // found nothing carry a null code and are excluded, so that join acts like an
                // inner join. The same producer filter keeps the count on the same policy set as
                // the detail query.
                if (Agent == "" || Agent == "ALL")
                {
                    sqlstandardheader = sqlstandardheader + "";
                }
                else
                {
                    sqlstandardheader = sqlstandardheader + " AND a.PRODUCER_CODE = '" + Agent + "'";
                }
                //header values standard end
                //header values subStandard
                string sqlsubstandardheader = ($@"SELECT           
				count(IB.DECISION_CODE) substandardvalue
				FROM
									TK_DOC_HEADER_T a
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
						AND a.application_id = i.application_id	
										)
				LEFT OUTER JOIN GLAS_DOC_BENEFIT_T BE ON
									(a.ORG_ID = i.ORG_ID
						AND a.BRANCH_ID = BE.BRANCH_ID
						AND a.product_code = BE.product_code
						AND a.sub_product_code = BE.sub_product_code
						AND a.takaful_type = BE.takaful_type
						AND a.document_type = BE.document_type
						AND a.record_type = BE.record_type
						AND a.document_no = BE.document_no
						AND a.document_year = BE.document_year
						AND a.issue_count = BE.issue_count
						AND a.endorsement_no = BE.endorsement_no
						AND a.application_id = BE.application_id
						AND BE.BENEFIT_TYPE = 'B'
										)
				LEFT OUTER JOIN GLAS_DOC_INSURED_BENEFIT_UW_T iB ON
									(a.ORG_ID = ib.ORG_ID
						AND a.BRANCH_ID = ib.BRANCH_ID
						AND a.product_code = ib.product_code
						AND a.sub_product_code = ib.sub_product_code
						AND a.takaful_type = ib.takaful_type
						AND a.document_type = ib.document_type
						AND a.record_type = ib.record_type
						AND a.document_no = ib.document_no
						AND a.document_year = ib.document_year
						AND a.issue_count = ib.issue_count
						AND a.endorsement_no = ib.endorsement_no
						AND a.application_id = ib.application_id
						AND i.ITEM_NO = ib.ITEM_NO
						AND be.BENEFIT_CODE = ib.BENEFIT_CODE 
										)
				LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b ON
									(a.ORG_ID = b.ORG_ID
						AND a.PPS_PARTY_CODE = b.CLIENT_CODE)
				WHERE
				a.ORG_ID = '{OrgId}'
				AND trunc(a.GDH_COMM_DATE) between '{DateFrom}' AND '{DateTo}'
				AND IB.DECISION_CODE IN ('sub-standard')");
                // The sub-standard count has the same shape as the standard count but keeps only
                // 'sub-standard' decisions; together the two counts cover both values the detail
                // query's IN list accepts.
                if (Agent == "" || Agent == "ALL")
                {
                    sqlsubstandardheader = sqlsubstandardheader + "";
                }
                else
                {
                    sqlsubstandardheader = sqlsubstandardheader + " AND a.PRODUCER_CODE = '" + Agent + "'";
                }
                //header values subStandard end
                //table
                string sqlUndActivity = ($@"SELECT           
	                {DBSyntax.NVL}(a.MASTER_REF_NO, '-') policyNumber,
	                initcap({DBSyntax.NVL}(b.client_desc, '-')) participantName,
	                i.item_no cNo,
	                initcap({DBSyntax.NVL}(i.FIRST_NAME, '-')) memName,
	                            {DBSyntax.NVL}(to_char(i.DATE_OF_BIRTH, '{DateFormats.DD_MON_YYYY_DASH}'), '-') dob,
	                            {DBSyntax.NVL}(i.age, 0) age,
	                            {DBSyntax.NVL}(i.CNIC_NO, '-') crNo,
	                i.SUM_INSURED AS reqTakSum,
	                CASE
		                WHEN {DBSyntax.NVL}(i.SUM_INSURED, 0) > {DBSyntax.NVL}(i.FCL, 0) THEN i.SUM_INSURED - i.FCL
		                ELSE 0
	                END penTakSum,
	                CASE
		                WHEN {DBSyntax.NVL}(i.SUM_INSURED, 0) > {DBSyntax.NVL}(i.FCL, 0) THEN i.FCL
		                ELSE i.SUM_INSURED
	                END appTakSum,
	                a.gdh_comm_date || ' TO ' || a.gdh_expiry_date schemePeriod,
	                IB.UW_LOADING_RATE loading,
		                TO_CHAR( IB.EFFECTIVE_DATE,'{DateFormats.DD_MM_YYYY}') effdate, 
		                IB.DECISION_CODE decision
                FROM
	                TK_DOC_HEADER_T a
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
		                AND a.application_id = i.application_id
		                )
                LEFT OUTER JOIN GLAS_DOC_BENEFIT_T BE ON
	                (a.ORG_ID = i.ORG_ID
		                AND a.BRANCH_ID = BE.BRANCH_ID
		                AND a.product_code = BE.product_code
		                AND a.sub_product_code = BE.sub_product_code
		                AND a.takaful_type = BE.takaful_type
		                AND a.document_type = BE.document_type
		                AND a.record_type = BE.record_type
		                AND a.document_no = BE.document_no
		                AND a.document_year = BE.document_year
		                AND a.issue_count = BE.issue_count
		                AND a.endorsement_no = BE.endorsement_no
		                AND a.application_id = BE.application_id
		                AND BE.BENEFIT_TYPE ='B'
		                )	
                LEFT OUTER JOIN GLAS_DOC_INSURED_BENEFIT_UW_T iB ON
	                (a.ORG_ID = ib.ORG_ID
		                AND a.BRANCH_ID = ib.BRANCH_ID
		                AND a.product_code = ib.product_code
		                AND a.sub_product_code = ib.sub_product_code
		                AND a.takaful_type = ib.takaful_type
		                AND a.document_type = ib.document_type
		                AND a.record_type = ib.record_type
		                AND a.document_no = ib.document_no
		                AND a.document_year = ib.document_year
		                AND a.issue_count = ib.issue_count
		                AND a.endorsement_no = ib.endorsement_no
		                AND a.application_id = ib.application_id
		                AND i.ITEM_NO = ib.ITEM_NO 
		                AND be.BENEFIT_CODE =ib.BENEFIT_CODE 
		                )
                LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b ON
	                (a.ORG_ID = b.ORG_ID
		                AND a.PPS_PARTY_CODE = b.CLIENT_CODE)
				WHERE
				a.ORG_ID = '{OrgId}'
				AND trunc(a.GDH_COMM_DATE) between '{DateFrom}' AND '{DateTo}'
				AND IB.DECISION_CODE IN ('standard','sub-standard')");
                // The detail query splits the requested sum against FCL. For SUM_INSURED 500000
                // and FCL 300000, penTakSum is 200000 and appTakSum is 300000. For SUM_INSURED
                // 200000 and FCL 300000, penTakSum is 0 and appTakSum is 200000. schemePeriod
                // joins the commencement and expiry dates with ' TO '.
                if (Agent == "" || Agent == "ALL")
                {
                    sqlUndActivity = sqlUndActivity + "";
                }
                else
                {
                    sqlUndActivity = sqlUndActivity + " AND a.PRODUCER_CODE = '" + Agent + "'";
                }
                // The queries run one after another; their order only sets the order of sources in
                // the list, since the report finds each source by its name.
                DataTable dt1 = DB.ExecuteQuery(sqlagentheader);
                // Each source name here must match a dataset name in UndActivity.rdlc; renaming
                // one side without the other leaves that dataset without data.
                reportDataSources.Add(ReportHelper.GetDataSet(dt1, "agentdata"));

                DataTable dt2 = DB.ExecuteQuery(sqlstandardheader);
                reportDataSources.Add(ReportHelper.GetDataSet(dt2, "standardvalue"));

                DataTable dt3 = DB.ExecuteQuery(sqlsubstandardheader);
                reportDataSources.Add(ReportHelper.GetDataSet(dt3, "substandardvalue"));

                //data/details
                DataTable dt = DB.ExecuteQuery(sqlUndActivity);

                reportDataSources.Add(ReportHelper.GetDataSet(dt, "UndActivity"));
                // MapPath resolves this relative path against the current request's folder, going
                // up one level and back into UndActivity, so the layout file is expected beside
                // this page.
                Reportmodel.ReportPath = Server.MapPath("../UndActivity/UndActivity.rdlc");
                List<ReportParameter> reportParameters = new List<ReportParameter>();
                // UserName comes from session state; if USERNAME is absent, ToString throws and
                // the catch below replaces the report with error output.
                reportParameters.Add(new ReportParameter("UserName", Session["USERNAME"].ToString()));
                Reportmodel.ReportParameters = reportParameters.ToArray();
                Reportmodel.DataSources = reportDataSources;
                // Every setting must be on Reportmodel before this call, which hands the layout,
                // parameters and data sources to ReportViewer1.
                ReportHelper.PrepareReport(Reportmodel, ReportViewer1);
            }
            catch (Exception ex)
            {
                // Exceptions from any query, a missing form or session value, or the viewer setup
                // end here; the error is both logged and written to the response.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }

    }

    /// <summary>
    /// A second page class in this file with an empty Page_Load, so a request to it runs only the
    /// base page lifecycle.
    /// </summary>
    public class UndActivityParam : System.Web.UI.Page
    {

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
