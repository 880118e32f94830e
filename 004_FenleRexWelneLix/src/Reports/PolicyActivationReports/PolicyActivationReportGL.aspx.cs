/*
 * Builds the policy activation report when the page first loads. It reads the organisation,
 * channel, agent, policy and date filters from the query string, or from the posted form when the
 * query string is empty. It then builds an Oracle query with bind variables and adds optional
 * channel, agent and policy conditions. The resulting table goes to the RDLC viewer through
 * ReportHelper. Any exception is logged and written to the response instead of leaving the page.
 */
namespace FenleRex.WelneLix.Reports.PolicyActivationReports
{
    #region USE
    using Microsoft.Reporting.WebForms;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Drawing;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Windows.Forms;
    using FenleRex.DordaTia.Utils;
    using FenleRex.WelneLix;
    using FenleRex.WelneLix.Models;
    using FenleRex.WelneLix.Models.Reports;
    using FenleRex.WelneLix.CalvoVio;
    using Oracle.ManagedDataAccess.Client;

    #endregion USE

    public partial class PolicyActivationReportGL : Page
    {
        int MaxEndNo;
        protected void Page_Load(object sender, EventArgs e)
        {
            // This is skipped on postback, so the query runs once, on the page's first load, and
            // not again when its controls post back.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        [Obsolete]
        private void PrepareReport()
        {
            try
            {
                // Only one data source is added: the query result, under the dataset name the RDLC
                // report binds to.
                List<ReportDataSource> dataSourceQuery = new List<ReportDataSource>();
                RdlcReportModel report = new RdlcReportModel();
                // These defaults stay empty only when neither collection has entries; the channel,
                // agent and policy conditions are then added with empty values, since "" differs
                // from "0" and "All".
                String orgId = String.Empty;
                String channelId = String.Empty;
                String agentId = String.Empty;
                String policyNo = String.Empty;
                String DateF = String.Empty;
                String DateT = String.Empty;
                // The query string wins even if it carries none of these keys; a missing key
                // yields null, and null also passes the "0"/"All" checks below, so its condition
                // is added with a null value.
                if (Request.QueryString.Count != 0)
                {
                    orgId = Request.QueryString["OrgId"];
                    channelId = Request.QueryString["CHANNEL_ID"];
                    agentId = Request.QueryString["AGENT_ID"];
                    policyNo = Request.QueryString["GDH_DOC_REFERENCE_NO"];
                    DateF = Request.QueryString["DateFrom"];
                    DateT = Request.QueryString["DateTo"];
                }
                else if (Request.Form.Count != 0)
                {
                    orgId = Request.Form["OrgId"];
                    channelId = Request.Form["CHANNEL_ID"];
                    agentId = Request.Form["AGENT_ID"];
                    policyNo = Request.Form["GDH_DOC_REFERENCE_NO"];
                    // Unlike the query-string branch, a missing DateFrom or DateTo field here
                    // makes ToString throw; the catch below then reports the error.
                    DateF = Request.Form["DateFrom"].ToString();
                    DateT = Request.Form["DateTo"].ToString();
                }

                // Only constants (DBSyntax.NVL, DateFormats,
                // ProjectGlobalValues.GlobalParameterAppId) are concatenated in; request values
                // enter only through bind variables. Columns selected as NULL still give the
                // result those column names. NoOfLivesPS counts insured-item rows per header, and
                // a header with no items counts 1 because count(*) counts the outer-joined row.
                // For AppTakSum, sum insured 500000, FCL 300000 and approved 100000 give 400000;
                // sum insured 200000 gives 200000. A header with several installment, insured-item
                // or channel rows appears once per combination. The dates are bound as strings, so
                // Oracle converts them with the session date format. trunc drops the time, so the
                // whole DateTo day is included.
                String query = @"SELECT
					NULL LineOfBusiness,
					" + DBSyntax.NVL + @"(hd.MASTER_REF_NO, '-') PolicyNo,
					hd.DOCUMENT_YEAR PolicyYr,
								CASE
									WHEN hd.PAYMENT_MODE = 'A' THEN 'Annually'
						WHEN hd.PAYMENT_MODE = 'H' THEN 'Half Yearly'
						WHEN hd.PAYMENT_MODE = 'M' THEN 'Monthly'
						WHEN hd.PAYMENT_MODE = 'Q' THEN 'Quaterly'
						ELSE '-'
					END AS PaymentMode,
					CLT.CLIENT_DESC Participant,
					(
					SELECT
						max(b.CONTACT_NAME)
					FROM
						GLAS_CLIENT_CONTACTPERSON_T b
					WHERE
						CLT.ORG_ID = b.ORG_ID
						AND CLT.CLIENT_CODE = b.CLIENT_CODE)
							ContactPerson,
					(SELECT max(b.DESIGNATION) FROM GLAS_CLIENT_CONTACTPERSON_T b WHERE
							CLT.ORG_ID = b.ORG_ID AND CLT.CLIENT_CODE = b.CLIENT_CODE) Design, 
					" + DBSyntax.NVL + @"(CLT.VAT_REG_NO, '-') ntnNo,
					NULL accNban,
					INDG.DESCRIPTION || ' ' || IND.DESCRIPTION || ' ' || PARADTL.DESCRIPTION RiskCateg,
					TO_CHAR(HD.GDH_COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') PolStartDate,
					TO_CHAR(HD.GDH_EXPIRY_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') PolEndDate,
					to_char(GDIT.POST_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') PolAppDate,
					CASE WHEN (hd.DOCUMENT_TYPE = 'P') THEN 'Policy' END PolType,
					nob4.GROUP_DESC NatureOfBusiness,
					AGT.AGENT_CODE AgentCode,
					AGT.AGENT_NAME AgentName,
					NULL CommissionPercent,
					expen.LOADING_PERCENT WakalaPercent,
					NULL Region,
					NULL Branch,
					NULL Channel,
					NULL FileNo,
					(
					SELECT
						count(*) totalLives
					FROM
						TK_DOC_HEADER_T a
					LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON
						(a.ORG_ID = i.ORG_ID
							AND a.BRANCH_ID = i.BRANCH_ID
							AND a.product_code = i.product_code
							AND
								a.sub_product_code = i.sub_product_code
							AND a.takaful_type = i.takaful_type
							AND a.document_type = i.document_type
							AND a.record_type = i.record_type
							AND a.document_no = i.document_no
							AND a.document_year = i.document_year
							AND a.issue_count = i.issue_count
							AND a.endorsement_no = i.endorsement_no
							AND a.application_id = i.application_id)
					WHERE a.ORG_ID = HD.ORG_ID AND a.BRANCH_ID = HD.BRANCH_ID AND a.product_code = HD.product_code AND a.sub_product_code = HD.sub_product_code AND a.takaful_type = HD.takaful_type AND a.document_type = HD.document_type AND a.record_type = HD.record_type AND a.document_no = HD.document_no AND a.document_year = HD.document_year AND a.issue_count = HD.issue_count AND a.endorsement_no = HD.endorsement_no AND a.application_id = HD.application_id)
								NoOfLivesPS,
					NULL NoOfLivesPE,
					NULL Hospitalization,
					NULL Maternity,
					NULL Opd,
					NULL ContPS,
					NULL ContPE,
					CASE
						WHEN " + DBSyntax.NVL + @"(i.SUM_INSURED, 0) > " + DBSyntax.NVL + @"(i.FCL, 0) THEN i.FCL + " + DBSyntax.NVL + @"(i.APPROVED_UW_SA, 0)
						ELSE i.SUM_INSURED
					END AS AppTakSum,
					i.SUM_INSURED ReqTakSum,
					NULL Status
                FROM  TK_DOC_HEADER_T HD
				LEFT OUTER JOIN GLAS_DOC_INSTALLMENTS_T gdit ON (HD.ORG_ID = gdit.ORG_ID AND HD.BRANCH_ID = gdit.BRANCH_ID AND HD.product_code = gdit.product_code AND	HD.sub_product_code = gdit.sub_product_code AND HD.takaful_type = gdit.takaful_type AND HD.document_type = gdit.document_type AND HD.record_type = gdit.record_type AND HD.document_no = gdit.document_no AND HD.document_year = gdit.document_year AND HD.issue_count = gdit.issue_count AND HD.endorsement_no = gdit.endorsement_no AND HD.application_id = gdit.application_id)
                LEFT OUTER JOIN GLAS_CLIENT_SETUP_T CLT ON (HD.ORG_ID = CLT.ORG_ID AND HD.PPS_PARTY_CODE = CLT.CLIENT_CODE)
                LEFT OUTER JOIN ENTITY_ADDRESS_T ADDR ON (ADDR.ORG_ID = CLT.ORG_ID AND ADDR.ENTITY_CODE = CLT.CLIENT_CODE AND ADDR.ENTITY_TYPE = 'CLT')
                LEFT OUTER JOIN COUNTRY_CITY_T CTY ON (CTY.CITY_CODE = ADDR.CITY_CODE AND CTY.COUNTRY_CODE = ADDR.COUNTRY_CODE AND  CTY.STATE_CODE = ADDR.STATE_CODE  )
                LEFT OUTER JOIN am_agent_t AGT ON (AGT.ORG_ID = HD.ORG_ID AND  AGT.AGENT_ID = HD.PRODUCER_CODE)
                LEFT OUTER JOIN AM_AGENT_CHANNEL_T chn ON (AGT.ORG_ID = CHN.ORG_ID AND  AGT.AGENT_ID = CHN.AGENT_ID)
                LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T CHANN ON (CHANN.ORG_ID = CHN.ORG_ID AND  CHANN.CHANNEL_ID = CHN.CHANNEL_ID)
                LEFT OUTER JOIN INDUSTRY_DETAIL_T IND ON (IND.org_id = CLT.org_id AND IND.detail_code =CLT.nature_of_business )
                LEFT OUTER JOIN INDUSTRY_GROUP_T INDG ON (INDG.GROUP_CODE = IND.GROUP_CODE AND INDG.ORG_ID = IND.ORG_ID)
                LEFT OUTER JOIN GEN_PARAM_SETUPHD_T PARAHD ON (PARAHD.ORG_ID = IND.ORG_ID AND PARAHD.APPLICATION_ID =HD.APPLICATION_ID  AND PARAHD.SETUP_NAME ='OCCUPATIONAL CLASS')
                LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T PARADTL ON (PARADTL.ORG_ID = PARAHD.ORG_ID AND PARADTL.APPLICATION_ID = PARAHD.APPLICATION_ID AND PARADTL.SETUP_ID = PARAHD.SETUP_ID AND PARADTL.ABBREVIATION = to_char(IND.OCCUPATIONAL_CLASS))
                LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON (HD.ORG_ID = i.ORG_ID and HD.BRANCH_ID = i.BRANCH_ID and HD.product_code = i.product_code AND
				HD.sub_product_code = i.sub_product_code and HD.takaful_type = i.takaful_type and HD.document_type = i.document_type and HD.record_type = i.record_type 
				and HD.document_no = i.document_no and HD.document_year = i.document_year and HD.issue_count = i.issue_count and HD.endorsement_no = i.endorsement_no and HD.application_id = i.application_id)
                LEFT OUTER JOIN (SELECT c.ORG_ID,d.DETAIL_CODE,d.DESCRIPTION, g.DESCRIPTION GROUP_DESC, a.DESCRIPTION Class_Description,ABBREVIATION,a.APPLICATION_ID 				
				FROM INDUSTRY_DETAIL_T d inner join INDUSTRY_GROUP_T g  on (g.GROUP_CODE=d.GROUP_CODE and g.ORG_ID=d.ORG_ID)
				inner join GEN_PARAM_SETUPHD_T c on (c.ORG_ID=d.ORG_ID ) 
				inner join GEN_PARAM_SETUP_DTL_T a  on (a.ORG_ID=c.ORG_ID and a.APPLICATION_ID = c.APPLICATION_ID and a.SETUP_ID=c.SETUP_ID and a.ABBREVIATION=to_char(d.OCCUPATIONAL_CLASS))
				where c.ORG_ID=a.ORG_ID and c.APPLICATION_ID=a.APPLICATION_ID and c.SETUP_ID=a.SETUP_ID
				and c.SETUP_NAME='OCCUPATIONAL CLASS' ) nob4 ON (nob4.ORG_ID = hd.org_id AND nob4.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + @"' AND nob4.ABBREVIATION = hd   .occupational_class)
                LEFT OUTER JOIN GLAS_DOC_EXPENSE_MARGIN_T expen ON (HD.ORG_ID = expen.ORG_ID AND HD.BRANCH_ID = expen.BRANCH_ID AND HD.PRODUCT_CODE = expen.PRODUCT_CODE
				AND HD.SUB_PRODUCT_CODE = expen.SUB_PRODUCT_CODE AND HD.TAKAFUL_TYPE = expen.TAKAFUL_TYPE AND HD.DOCUMENT_TYPE = expen.DOCUMENT_TYPE AND HD.DOCUMENT_NO = expen.DOCUMENT_NO
				AND HD.RECORD_TYPE = expen.RECORD_TYPE AND HD.DOCUMENT_YEAR = expen.DOCUMENT_YEAR AND HD.ISSUE_COUNT = expen.ISSUE_COUNT AND HD.ENDORSEMENT_NO = expen.ENDORSEMENT_NO
				AND HD.APPLICATION_ID = expen.APPLICATION_ID)
                WHERE 
	                HD.ORG_ID = :ORG_ID
	                AND HD.GDH_DOC_REFERENCE_NO IS NOT NULL
	                AND trunc(HD.GDH_ISSUE_DATE) BETWEEN :DATE_FROM AND :DATE_TO";
                // The parameters are added in the same order as their placeholders appear in the
                // final SQL, including the conditional ones appended below. Binding therefore
                // lines up whether the command binds by name or by position.
                List<OracleParameter> parameters = new List<OracleParameter> { new OracleParameter("ORG_ID", orgId), new OracleParameter("DATE_FROM", DateF), new OracleParameter("DATE_TO", DateT) };
                // "0" (channel, agent) and "All" (policy) select every one, as the activation report's parameter page sends.
                if (channelId != "0")
                {
                    // Testing a left-joined column in WHERE drops every row whose agent has no
                    // channel link once a channel is chosen.
                    query += " AND CHANN.CHANNEL_ID = :CHANNEL_ID";
                    parameters.Add(new OracleParameter("CHANNEL_ID", channelId));
                }
                if (agentId != "0")
                {
                    // As with the channel, rows with no matching agent are dropped once an agent
                    // is chosen.
                    query += " AND AGT.AGENT_ID = :AGENT_ID";
                    parameters.Add(new OracleParameter("AGENT_ID", agentId));
                }
                if (policyNo != "All")
                {
                    // This compares the header's reference number, not MASTER_REF_NO, which is
                    // what the report shows as PolicyNo.
                    query += " AND HD.GDH_DOC_REFERENCE_NO = :GDH_DOC_REFERENCE_NO";
                    parameters.Add(new OracleParameter("GDH_DOC_REFERENCE_NO", policyNo));
                }

                // The full parameter array goes to the shared DB helper, which returns the rows as
                // a DataTable.
                DataTable queryData = DB.ExecuteQuery(query, parameters.ToArray());

                // The name passed here must match the dataset name defined in the .rdlc, or the
                // viewer finds no data for it.
                dataSourceQuery.Add(ReportHelper.GetDataSet(queryData, "PolicyActivationReport"));

                // The path is resolved against the request's virtual folder, so stepping up and
                // back into PolicyActivationReports lands on this page's own folder.
                report.ReportPath = Server.MapPath("../PolicyActivationReports/PolicyActivationReportGL.rdlc");
                report.DataSources = dataSourceQuery;
                // The report is rendered into ReportViewer1, the viewer control declared in the
                // page's designer file.
                ReportHelper.PrepareReport(report, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                // The error is logged first and then written to the response, so the user sees an
                // error message instead of an empty report.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
