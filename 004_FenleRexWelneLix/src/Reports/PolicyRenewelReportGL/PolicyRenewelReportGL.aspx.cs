/*
 * Builds a renewal listing of policies whose expiry date falls in a requested range and renders it
 * through the ReportViewer1 control. Page_Load calls PrepareReport on the first request only.
 * PrepareReport reads the filter values from the query string or else from the posted form,
 * splices them into one Oracle-style query, and hands the rows to ReportHelper along with the RDLC
 * file beside the page and the filter values as report parameters. The query uses three CTEs
 * (claim totals, insured-life counts and contribution totals) left-joined to the policy header.
 * Every request value placed in the SQL text passes through EscapeSql first. Any exception along
 * that path is logged and written to the response instead of the report.
 */
using System;
using System.Collections.Generic;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports.PolicyRenewelReportGL
{
    public partial class PolicyRenewelReportGL : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip PrepareReport, so the query and report setup run once, on the initial
            // request, and not again on later postbacks of the page.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. Null comes back as null, which string concatenation then inserts as
        /// nothing, leaving an empty literal ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Takes no arguments: it reads everything it needs from Request and writes only to
        /// ReportViewer1, or to Response on failure.
        /// </summary>
        public void PrepareReport()
        {
            try
            {
                // The report gets exactly one data source and nine parameters; both lists are
                // filled below and handed over through RdlcReportModel.
                List<Microsoft.Reporting.WebForms.ReportDataSource> dataSources = new List<Microsoft.Reporting.WebForms.ReportDataSource>();
                List<Microsoft.Reporting.WebForms.ReportParameter> reportParameters = new List<Microsoft.Reporting.WebForms.ReportParameter>();

                // Every filter starts empty, so a request with neither query string nor form
                // values still builds a query. OrgId and the dates then become empty literals, and
                // the agent and reference filters are still added, because "" differs from both
                // "0" and "All".
                string OrgId = string.Empty;
                string CHANNEL_ID = string.Empty;
                string AGENT_ID = string.Empty;
                string GDH_DOC_REFERENCE_NO = string.Empty;
                string DateFrom = string.Empty;
                string DateTo = string.Empty;
                string SelectedAgent = string.Empty;
                string SelectedChannel = string.Empty;
                string Participant = string.Empty;
                string SelectedParticipate = string.Empty;

                // The query string wins whenever it has any key at all, and the form is read only
                // when the query string is empty, so the two sources are never merged. A key
                // missing from the chosen source leaves its variable null.
                if (Request.QueryString.Count != 0)
                {
                    OrgId = Request.QueryString["OrgId"];
                    // CHANNEL_ID, Participant and the three Selected* names are only passed to the
                    // report as parameters; the query never filters on them.
                    CHANNEL_ID = Request.QueryString["CHANNEL_ID"];
                    SelectedAgent = Request.QueryString["SelectedAgent"];
                    SelectedChannel = Request.QueryString["SelectedChannel"];
                    AGENT_ID = Request.QueryString["AGENT_ID"];
                    GDH_DOC_REFERENCE_NO = Request.QueryString["GDH_DOC_REFERENCE_NO"];
                    Participant = Request.QueryString["Participant"];
                    SelectedParticipate = Request.QueryString["SelectedParticipate"];
                    // Both dates are compared as quoted text with GDH_EXPIRY_DATE in the BETWEEN
                    // clauses, so their format is left to the database's implicit conversion;
                    // nothing here parses or checks them.
                    DateFrom = Request.QueryString["DateFrom"];
                    DateTo = Request.QueryString["DateTo"];
                }
                else if (Request.Form.Count != 0)
                {
                    OrgId = Request.Form["OrgId"];
                    CHANNEL_ID = Request.Form["CHANNEL_ID"];
                    AGENT_ID = Request.Form["AGENT_ID"];
                    GDH_DOC_REFERENCE_NO = Request.Form["GDH_DOC_REFERENCE_NO"];
                    Participant = Request.Form["Participant"];
                    // Unlike the other form reads, these call ToString, so a post without DateFrom
                    // or DateTo throws here and the catch block reports the error instead of
                    // building the report.
                    DateFrom = Request.Form["DateFrom"].ToString();
                    DateTo = Request.Form["DateTo"].ToString();
                    SelectedAgent = Request.Form["SelectedAgent"];
                    SelectedChannel = Request.Form["SelectedChannel"];
                    SelectedParticipate = Request.Form["SelectedParticipate"];
                }

                // The three CTEs all filter on the same OrgId, DOC_INSURED and DOC_Contribution
                // also on the expiry range, and each is left-joined to tk_doc_header_t. Those two
                // group by document keys without ENDORSEMENT_NO, so their totals span all
                // qualifying endorsements, while the final WHERE keeps only ENDORSEMENT_NO = 0
                // headers. totalLives adds 1 per item and -1 per 'D' item: N, N, D gives 1.
                // NetContribution is gross minus WAKALA_AMOUNT: 2000 - 300 = 1700. The ratio
                // columns are claims/contribution*100: 500/2000*100 = 25, and NULL when the
                // contribution is 0 or absent.
                string sqlCommand = @"WITH 
                
                CLAIM_INTIMATION AS (
                SELECT
                    C_INT.ORG_ID,
                    C_INT.BRANCH_ID,
                    C_INT.SUB_PRODUCT_CODE,
                    C_INT.APPLICATION_ID,
                    C_INT.POLICY_HOLDER,
                    C_INT.POLICY_NO,
                    SUM(C_ASS.ASSESSMENT_AMOUNT) AS ASSESSMENT_AMOUNT
                FROM
                    TK_CLAIM_INTIMATION_T C_INT
                LEFT OUTER JOIN TK_CLAIM_ASSESSMENT_T C_ASS ON
                    (C_INT.ORG_ID = C_ASS.ORG_ID
                        AND C_INT.BRANCH_ID = C_ASS.BRANCH_ID
                        AND C_INT.SUB_PRODUCT_CODE = C_ASS.SUB_PRODUCT_CODE
                        AND C_INT.APPLICATION_ID = C_ASS.APPLICATION_ID
                        AND C_INT.CLAIM_NO = C_ASS.CLAIM_NO
                        AND C_ASS.ASSESSMENT_STATUS IN ('A'))
                WHERE
                    C_INT.ORG_ID = '" + EscapeSql(OrgId) + @"'
                    AND C_INT.SUB_PRODUCT_CODE = 1
                    AND C_INT.APPLICATION_ID = 11
                GROUP BY
                    C_INT.ORG_ID,
                    C_INT.BRANCH_ID,
                    C_INT.SUB_PRODUCT_CODE,
                    C_INT.APPLICATION_ID,
                    C_INT.POLICY_HOLDER,
                    C_INT.POLICY_NO
                    ),

                DOC_INSURED AS (
                SELECT
                     sum(CASE nvl(i.ITEM_STATUS, 'N') WHEN 'D' THEN -1 ELSE 1 END) AS totalLives,
                     a.ORG_ID, a.BRANCH_ID, a.PRODUCT_CODE, 
                   a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, 
                   a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, 
                   a.ISSUE_COUNT, a.APPLICATION_ID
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
                        AND a.application_id = i.application_id)
                 where 
                 a.ORG_ID = '" + EscapeSql(OrgId) + @"'
                    AND a.Document_type = 'P'
                    AND a.POSTING_TAG = 'Y'
                    AND a.record_type = 'O'
                    AND (nvl(i.ITEM_STATUS, 'N') IN ('D', 'N') OR a.ENDORSEMENT_NO=0)
                    AND ((a.ENDORSEMENT_NO=0) OR (a.ALTERATION_TYPE IN ('ALT_MODIFY','ALT_ADD')))
                        AND a.Application_Id = '11'
                        AND a.GDH_EXPIRY_DATE BETWEEN '" + EscapeSql(DateFrom) + @"' AND '" + EscapeSql(DateTo) + @"'
                    GROUP BY
        
                    a.ORG_ID, a.BRANCH_ID, a.PRODUCT_CODE, 
                   a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, 
                   a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, 
                   a.ISSUE_COUNT, a.APPLICATION_ID),
                DOC_Contribution AS (
                SELECT
                    sum(nvl(i.gross_cont_after_disc, 0)) GrossContribution,
                    sum(nvl(i.gross_cont_after_disc, 0))-sum(nvl(i.WAKALA_AMOUNT, 0)) AS NetContribution,
                    a.ORG_ID, a.BRANCH_ID, a.PRODUCT_CODE, 
                   a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, 
                   a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, 
                   a.ISSUE_COUNT, a.APPLICATION_ID 
                   FROM
                    TK_DOC_HEADER_T a
                LEFT OUTER JOIN GLAS_DOC_INSTALLMENTS_T i ON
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
                WHERE
                    a.ORG_ID = '" + EscapeSql(OrgId) + @"'
                    AND a.Document_type = 'P'
                    AND a.POSTING_TAG = 'Y'
                    AND a.record_type = 'O'
                    AND a.Application_Id = '11'
                    AND a.GDH_EXPIRY_DATE BETWEEN '" + EscapeSql(DateFrom) + @"' AND '" + EscapeSql(DateTo) + @"'
                GROUP BY
                       a.ORG_ID, a.BRANCH_ID, a.PRODUCT_CODE, 
                   a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, 
                   a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, 
                   a.ISSUE_COUNT, a.APPLICATION_ID)

                SELECT
                    Dcc.NetContribution,
                    Dcc.GrossContribution,
                    CASE WHEN GrossContribution != 0 THEN nvl(c_intm.assessment_amount,0)/GrossContribution*100 ELSE NULL END AS Gross_Amount_with_cal,
                    CASE WHEN NetContribution != 0 THEN nvl(c_intm.assessment_amount,0)/NetContribution*100 ELSE NULL END AS net_amount_with_cal,
                    ag.commission_rate Commission,
                    hd.POLICY_RENEWAL_REFERENCE_NO,
                    hd.record_type,
                    HD.producer_code,
                    ag.commission_rate,
                    hd.pps_party_code,
                    nvl(Dcc.GrossContribution,0) AS Annualized,
                    hd.master_ref_no PolicyNo,
                    TO_CHAR(HD.GDH_EXPIRY_DATE + 1, '" + DateFormats.DD_MON_YYYY_DASH + @"') AS Renewal,
                    INS.totalLives ,
                    hd.ISSUE_COUNT,
                    CASE
                        hd.PAYMENT_MODE  
                WHEN 'M' THEN 'MONTHLY'
                        WHEN 'Q' THEN 'QUATERLY'
                        WHEN 'H' THEN 'HALF_YEARLY'
                        ELSE 'ANUALLY'
                    END AS PaymentMode,
                    CLT.CLIENT_DESC Participant,
                    TO_CHAR(HD.GDH_COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') PolStartDate,
                    TO_CHAR(HD.GDH_EXPIRY_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') PolEndDate,
                    
                    nvl(CLT.VAT_REG_NO, '-') ntnNo,
                    AGT.AGENT_NAME Marketing,
                    AGT.AGENT_ID AgentCode
                  ,  NVL(c_intm.assessment_amount,0) ClaimsAmount
                FROM
                    tk_doc_header_t hd
                LEFT OUTER JOIN claim_intimation c_intm ON
                     (C_INTM.ORG_ID = HD.org_id
                        AND C_INTM.BRANCH_ID = HD.BRANCH_ID
                        AND C_INTM.SUB_PRODUCT_CODE = HD.SUB_PRODUCT_CODE
                        AND C_INTM.APPLICATION_ID = HD.APPLICATION_ID
                        and c_intm.policy_no = HD.MASTER_REF_NO 
                        )
                LEFT OUTER JOIN DOC_INSURED INS ON
                    (hd.ORG_ID = INS.ORG_ID
                        AND hd.BRANCH_ID = INS.BRANCH_ID
                        AND hd.product_code = INS.product_code
                        AND hd.sub_product_code = INS.sub_product_code
                        AND hd.takaful_type = INS.takaful_type
                        AND hd.document_type = INS.document_type
                        AND hd.record_type = INS.record_type
                        AND hd.document_no = INS.document_no
                        AND hd.document_year = INS.document_year
                        AND hd.issue_count = INS.issue_count
                        AND hd.application_id = INS.application_id)
                LEFT JOIN DOC_Contribution Dcc ON
                    (hd.ORG_ID = Dcc.ORG_ID
                        AND hd.BRANCH_ID = Dcc.BRANCH_ID
                        AND hd.product_code = Dcc.product_code
                        AND hd.sub_product_code = Dcc.sub_product_code
                        AND hd.takaful_type = Dcc.takaful_type
                        AND hd.document_type = Dcc.document_type
                        AND hd.record_type = Dcc.record_type
                        AND hd.document_no = Dcc.document_no
                        AND hd.document_year = Dcc.document_year
                        AND hd.issue_count = Dcc.issue_count
                        AND hd.application_id = Dcc.application_id)
                LEFT OUTER JOIN GLAS_CLIENT_SETUP_T CLT ON
                        (HD.ORG_ID = CLT.ORG_ID
                         AND HD.PPS_PARTY_CODE = CLT.CLIENT_CODE)
                LEFT OUTER JOIN GLAS_DOC_AGENT_T ag ON
                    (ag.ORG_ID = hd.ORG_ID
                        AND ag.BRANCH_ID = hd.BRANCH_ID
                        AND ag.PRODUCT_CODE = HD.PRODUCT_CODE
                        AND ag.SUB_PRODUCT_CODE = hd.SUB_PRODUCT_CODE
                        AND ag.TAKAFUL_TYPE = hd.TAKAFUL_TYPE
                        AND ag.DOCUMENT_TYPE = hd.DOCUMENT_TYPE
                        AND ag.RECORD_TYPE = hd.RECORD_TYPE
                        AND ag.DOCUMENT_YEAR = hd.DOCUMENT_YEAR
                        AND ag.ISSUE_COUNT = hd.ISSUE_COUNT
                        AND ag.APPLICATION_ID = hd.APPLICATION_ID
                        AND ag.DOCUMENT_NO = hd.DOCUMENT_NO
                        AND hd.ENDORSEMENT_NO = ag.ENDORSEMENT_NO
                        AND AG.AGENCY_TYPE = 'P')
                LEFT OUTER JOIN am_agent_t AGT ON
                    AG.ORG_ID = agt.ORG_ID
                    AND ag.agent_code = agt.agent_id

                 WHERE HD.GDH_DOC_REFERENCE_NO IS NOT NULL AND HD.DOCUMENT_TYPE = 'P'
                 AND HD.POSTING_TAG = 'Y' AND HD.ENDORSEMENT_NO = 0 AND AG.AGENCY_TYPE='P' 
                 and HD.ORG_ID='" + EscapeSql(OrgId) + @"'  AND  HD.GDH_EXPIRY_DATE BETWEEN '" + EscapeSql(DateFrom) + @"' AND '" + EscapeSql(DateTo) + @"'";

                // "0" means no agent filter. Any other value, including null from a missing key,
                // adds an exact match on AGT.AGENT_ID, and a null value turns into the literal ''.
                if (AGENT_ID != "0")
                {
                    sqlCommand += " AND AGT.AGENT_ID ='" + EscapeSql(AGENT_ID) + "'";
                }
                // "All" disables the policy-number filter; otherwise rows are limited to one
                // MASTER_REF_NO, the same column the query outputs as PolicyNo.
                if (GDH_DOC_REFERENCE_NO != "All")
                {
                    sqlCommand += " AND HD.MASTER_REF_NO ='" + EscapeSql(GDH_DOC_REFERENCE_NO) + "' ";
                }
                // Appended last so the agent and reference conditions stay inside the WHERE
                // clause. Sorting on expiry + 1 gives the same order as expiry itself and lines up
                // with the Renewal column.
                sqlCommand += " ORDER BY HD.GDH_EXPIRY_DATE + 1";

                // ReportData is passed on unchanged; nothing here checks whether any rows came
                // back.
                var ReportData = FenleRex.DordaTia.Utils.DB.ExecuteQuery(sqlCommand);

                // Report Viewer binds data sources by name, so "PolicyActivationReport" has to
                // match the dataset name declared in PolicyRenewelReportGL.rdlc.
                dataSources.Add(ReportHelper.GetDataSet(ReportData, "PolicyActivationReport"));

                RdlcReportModel data = new RdlcReportModel();
                // MapPath resolves relative to this page's folder, so the RDLC is expected in the
                // PolicyRenewelReportGL directory itself.
                data.ReportPath = Server.MapPath("../PolicyRenewelReportGL/PolicyRenewelReportGL.rdlc");
                data.DataSources = dataSources;
                // These parameters carry the raw request values, not the escaped ones. Their names
                // must match the parameters declared in the RDLC. Channel and Agent carry IDs,
                // while ChannelName and AgentName carry display text.
                reportParameters.Add(new Microsoft.Reporting.WebForms.ReportParameter("DateFrom", DateFrom));
                reportParameters.Add(new Microsoft.Reporting.WebForms.ReportParameter("DateTo", DateTo));
                reportParameters.Add(new Microsoft.Reporting.WebForms.ReportParameter("GDH_DOC_REFERENCE_NO", GDH_DOC_REFERENCE_NO));
                reportParameters.Add(new Microsoft.Reporting.WebForms.ReportParameter("Participant", Participant));
                reportParameters.Add(new Microsoft.Reporting.WebForms.ReportParameter("Channel", CHANNEL_ID));
                reportParameters.Add(new Microsoft.Reporting.WebForms.ReportParameter("Agent", AGENT_ID));
                reportParameters.Add(new Microsoft.Reporting.WebForms.ReportParameter("ChannelName", SelectedChannel));
                reportParameters.Add(new Microsoft.Reporting.WebForms.ReportParameter("AgentName", SelectedAgent));
                reportParameters.Add(new Microsoft.Reporting.WebForms.ReportParameter("ParticipateName", SelectedParticipate));

                // Nine parameters are always added above, so this guard always passes here.
                if (reportParameters.Count > 0) data.ReportParameters = reportParameters.ToArray();
                // Receives the model, the viewer control and null as its third argument; it is
                // reached only when input reading and the query raised no exception.
                ReportHelper.PrepareReport(data, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                // The error is both logged and written to the response, so a failure in reading
                // input, running the query or setting up the report shows up in the page instead
                // of escaping as an unhandled exception.
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
