/*
 * Builds a commission summary report for one organisation and issue-date range, grouped by
 * channel, agent, city and bank account. On first page load, PrepareReport reads filters from the
 * query string or, failing that, the posted form. It builds an Oracle SQL query by appending each
 * filter to a fixed SELECT, runs it through DB.ExecuteQuery and hands the table to ReportHelper.
 * Report parameters and the RDLC path go through an RdlcReportModel to the ReportViewer1 control,
 * and any failure is logged and written to the response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;

using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using Microsoft.Reporting.WebForms;

namespace FenleRex.WelneLix.Reports.CommissionSummary
{
    public partial class CommissionSummary : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The report is built only on the first request; postbacks keep the viewer's existing
            // state rather than re-running the query.
            if (!this.Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null passes through as null, and string concatenation then turns it
        /// into an empty literal.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        [Obsolete]
        private void PrepareReport()
        {
            try
            {
                List<Microsoft.Reporting.WebForms.ReportDataSource> PassDataSource = new List<Microsoft.Reporting.WebForms.ReportDataSource>();
                List<Microsoft.Reporting.WebForms.ReportParameter> Parameters = new List<Microsoft.Reporting.WebForms.ReportParameter>();
                string OrgId = string.Empty;
                string ChannelId = string.Empty;
                string AgentId = string.Empty;
                string SelectedChannel = string.Empty;
                string SelectedAgent = string.Empty;
                string GDH_DOC_REFERENCE_NO = string.Empty;
                string DateFrom = string.Empty;
                string DateTo = string.Empty;
                string Policy_Type = string.Empty;

                // Query string takes priority: if it has any key, form fields are ignored even
                // when posted. SelectedChannel and SelectedAgent are only read from the form, so
                // on a query-string request the Channel and Agent report parameters stay empty.
                if (Request.QueryString.Count != 0)
                {
                    OrgId = Request.QueryString["OrgId"];
                    ChannelId = Request.QueryString["CHANNEL_ID"];
                    AgentId = Request.QueryString["AGENT_ID"];
                    GDH_DOC_REFERENCE_NO = Request.QueryString["GDH_DOC_REFERENCE_NO"];
                    DateFrom = Request.QueryString["DateFrom"];
                    DateTo = Request.QueryString["DateTo"];
                    Policy_Type = Request.QueryString["Policy_Type"];

                }
                else if (Request.Form.Count != 0)
                {
                    OrgId = Request.Form["OrgId"];
                    ChannelId = Request.Form["CHANNEL_ID"];
                    SelectedChannel = Request.Form["SelectedChannel"];
                    AgentId = Request.Form["AGENT_ID"];
                    SelectedAgent = Request.Form["SelectedAgent"];
                    GDH_DOC_REFERENCE_NO = Request.Form["GDH_DOC_REFERENCE_NO"];
                    DateFrom = Request.Form["DateFrom"].ToString();
                    DateTo = Request.Form["DateTo"].ToString();
                    Policy_Type = Request.Form["Policy_Type"].ToString();

                }

                // OCC sums, per commission row, the rounded percentage of gross contribution still
                // unreceived: gross 200 and received 150 gives (200-150)*100/200 = 25. NULLIF
                // makes a zero gross give null instead of a division error. PAYABLE is commission
                // minus settled, with nulls as 0, e.g. 1000-400 = 600. PC takes that amount for
                // agency type 'P', OC for any other non-null type. A null AGENCY_TYPE fails both
                // tests, so PC+OC can be below PAYABLE.
                string Query = " SELECT CHANN.CHANNEL_NAME,\r\n         AGT.AGENT_NAME,\r\n         AGT.AGENT_ID,\r\n         AGT.CNIC LOB,\r\n         CTY.CITY_NAME,\r\n         BN.ACCOUNT_NO,\r\n         sum(ROUND (\r\n              ( nvl(COM.GROSS_CONTRIBUTION,0) - nvl(COM.CONTRIBUTION_RECEIVED,0) )\r\n            * 100\r\n            / NULLIF(COM.GROSS_CONTRIBUTION, 0))\r\n           ) AS OCC,\r\n         sum(nvl(COM.COMMISSION_AMOUNT,0) - nvl(COM.COMM_SETTLED,0) ) AS PAYABLE,\r\n         sum( CASE\r\n            WHEN COM.AGENCY_TYPE = 'P'\r\n            THEN\r\n                nvl(COM.COMMISSION_AMOUNT,0) - nvl(COM.COMM_SETTLED,0) \r\n            ELSE\r\n               0\r\n         END )\r\n            AS PC,\r\n         sum( CASE\r\n            WHEN COM.AGENCY_TYPE <> 'P'\r\n            THEN\r\n               nvl(COM.COMMISSION_AMOUNT ,0) - nvl(COM.COMM_SETTLED,0) \r\n            ELSE\r\n               0\r\n         END )\r\n            AS OC\r\n    FROM TK_DOC_HEADER_T HD\r\n LEFT OUTER JOIN glas_doc_agent_t ag\r\n            ON (    ag.ORG_ID = HD.ORG_ID\r\n                AND ag.SUB_PRODUCT_CODE = HD.SUB_PRODUCT_CODE\r\n                AND ag.TAKAFUL_TYPE = HD.TAKAFUL_TYPE\r\n                AND ag.DOCUMENT_TYPE = HD.DOCUMENT_TYPE\r\n                AND ag.RECORD_TYPE = HD.RECORD_TYPE\r\n                AND ag.DOCUMENT_YEAR = HD.DOCUMENT_YEAR\r\n                AND ag.ISSUE_COUNT = HD.ISSUE_COUNT\r\n                AND ag.ENDORSEMENT_NO = HD.ENDORSEMENT_NO\r\n                AND ag.APPLICATION_ID = HD.APPLICATION_ID\r\n                AND ag.DOCUMENT_NO = HD.DOCUMENT_NO\r\n                and ag.agency_type='P' \r\n                )\r\n         LEFT OUTER JOIN am_agent_t AGT\r\n            ON (AGT.ORG_ID = HD.ORG_ID AND AGT.AGENT_ID = HD.PRODUCER_CODE)\r\n                  \r\n         LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T CHANN\r\n            ON (CHANN.ORG_ID = AG.ORG_ID AND CHANN.CHANNEL_ID = AG.CHANNEL_ID)\r\n            \r\n         LEFT OUTER JOIN AM_AGENT_BANK_T BN\r\n            ON (BN.ORG_ID = AG.ORG_ID AND BN.AGENT_ID = AG.AGENT_CODE)\r\n         LEFT OUTER JOIN GLAS_CLIENT_SETUP_T CLT\r\n            ON (HD.ORG_ID = CLT.ORG_ID AND HD.PPS_PARTY_CODE = CLT.CLIENT_CODE)\r\n         LEFT OUTER JOIN ENTITY_ADDRESS_T ADDR\r\n            ON (    ADDR.ORG_ID = CLT.ORG_ID\r\n                AND ADDR.ENTITY_CODE = CLT.CLIENT_CODE\r\n                AND ADDR.ENTITY_TYPE = 'CLT')\r\n         LEFT OUTER JOIN COUNTRY_CITY_T CTY\r\n            ON (    CTY.CITY_CODE = ADDR.CITY_CODE\r\n                AND CTY.COUNTRY_CODE = ADDR.COUNTRY_CODE\r\n                AND CTY.STATE_CODE = ADDR.STATE_CODE)\r\n         LEFT OUTER JOIN glas_doc_commission_cycle_t com\r\n            ON (    com.ORG_ID = HD.ORG_ID\r\n                AND com.SUB_PRODUCT_CODE = HD.SUB_PRODUCT_CODE\r\n                AND com.TAKAFUL_TYPE = HD.TAKAFUL_TYPE\r\n                AND com.DOCUMENT_TYPE = HD.DOCUMENT_TYPE\r\n                AND com.RECORD_TYPE = HD.RECORD_TYPE\r\n                AND com.DOCUMENT_YEAR = HD.DOCUMENT_YEAR\r\n                AND com.ISSUE_COUNT = HD.ISSUE_COUNT\r\n                AND com.ENDORSEMENT_NO = HD.ENDORSEMENT_NO\r\n                AND com.APPLICATION_ID = HD.APPLICATION_ID\r\n                AND com.DOCUMENT_NO = HD.DOCUMENT_NO)";
                // The date bounds go in as quoted text, so the database converts them against
                // trunc(GDH_ISSUE_DATE) and the strings must be in a form it accepts. Only headers
                // with a document reference number are counted.
                Query += "\t\t\t\tWHERE HD.ORG_ID='" + EscapeSqlLiteral(OrgId) + "' AND HD.GDH_DOC_REFERENCE_NO IS NOT NULL AND  trunc(HD.GDH_ISSUE_DATE) BETWEEN '" + EscapeSqlLiteral(DateFrom) + "' AND '" + EscapeSqlLiteral(DateTo) + "'";
                // Only the exact value "0" skips the channel filter; any other value, including a
                // missing one, adds a CHANNEL_ID condition.
                if (ChannelId != "0")
                {
                    Query = Query + "and  CHANN.CHANNEL_ID='" + EscapeSqlLiteral(ChannelId) + "'";
                }
                // As with the channel, "0" means all agents.
                if (AgentId != "0")
                {
                    Query = Query + " AND AGT.AGENT_ID ='" + EscapeSqlLiteral(AgentId) + "'";
                }
                // The literal "All" means no filter on the document reference number.
                if (GDH_DOC_REFERENCE_NO != "All")
                {
                    Query = Query + " AND HD.GDH_DOC_REFERENCE_NO ='" + EscapeSqlLiteral(GDH_DOC_REFERENCE_NO) + "' ";
                }
                // The GROUP BY must list every non-aggregated column in the SELECT. AGT.CNIC
                // appears here under its own name although it is selected as LOB.
                Query += " GROUP BY  CHANN.CHANNEL_NAME,AGT.AGENT_NAME,AGT.AGENT_ID,AGT.CNIC,CTY.CITY_NAME,BN.ACCOUNT_NO";

                System.Data.DataTable CommissionSummary = FenleRex.DordaTia.Utils.DB.ExecuteQuery(Query);

                // The table is registered under the name CommissionWiseReport, which the report
                // definition is expected to use for its dataset.
                PassDataSource.Add(ReportHelper.GetDataSet(CommissionSummary, "CommissionWiseReport"));

                RdlcReportModel ReportModel = new RdlcReportModel();
                // The path is resolved relative to the current page, so it depends on where this
                // page sits.
                ReportModel.ReportPath = Server.MapPath("../CommissionSummary/CommissionSummary.rdlc");
                ReportModel.DataSources = PassDataSource;
                // Each parameter name has to match one declared in the RDLC, or the viewer will
                // reject the parameter list.
                Parameters.Add(new Microsoft.Reporting.WebForms.ReportParameter("DateFrom", DateFrom));
                Parameters.Add(new Microsoft.Reporting.WebForms.ReportParameter("DateTo", DateTo));
                Parameters.Add(new Microsoft.Reporting.WebForms.ReportParameter("GDH_DOC_REFERENCE_NO", GDH_DOC_REFERENCE_NO));
                Parameters.Add(new Microsoft.Reporting.WebForms.ReportParameter("Channel", SelectedChannel));
                Parameters.Add(new Microsoft.Reporting.WebForms.ReportParameter("Agent", SelectedAgent));
                Parameters.Add(new Microsoft.Reporting.WebForms.ReportParameter("Policy_Type", Policy_Type));
                if (Parameters.Count > 0)
                    ReportModel.ReportParameters = Parameters.ToArray();

                // ReportHelper applies the model's path, data sources and parameters to
                // ReportViewer1.
                ReportHelper.PrepareReport(ReportModel, ReportViewer1);

            }
            catch (Exception ex)
            {
                // Any failure in reading input, querying or rendering is logged first and then
                // written to the response, so the exception does not propagate out of Page_Load.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
