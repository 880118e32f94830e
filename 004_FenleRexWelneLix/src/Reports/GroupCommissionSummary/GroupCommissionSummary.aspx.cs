/*
 * Builds a commission summary for documents whose posted installments fall due in a date range,
 * and shows it in a report viewer. On the first request Page_Load calls PrepareReport, which reads
 * the filters from the query string or else the posted form. It splices them into one SQL
 * statement with two common table expressions and runs it through DB.ExecuteQuery. Text values
 * pass through SqlText and numeric ones through SqlNumber before being joined in. The result table
 * and a set of display parameters go to ReportHelper with the .rdlc path, and any exception is
 * logged and written to the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.Reports;
using System.Data.SqlClient;
using Microsoft.Reporting.WebForms;
using System.Windows.Forms;
using FenleRex.DordaTia;
using System.Linq;

namespace FenleRex.WelneLix.Reports.GroupCommissionSummary
{
    public class GroupCommissionSummary : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request, so postbacks, such as those raised by the report
            // viewer, don't run the query again.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }

        }
        /// <summary>
        /// Gathers the filters, then builds and runs the query, then binds the result and
        /// parameters to ReportViewer1. Every step sits in one try block, so a failure anywhere
        /// ends in the catch below and no report is bound.
        /// </summary>
        public void PrepareReport()
        {
            try
            {
                List<ReportDataSource> dataSets = new List<ReportDataSource>();
                List<ReportParameter> par = new List<ReportParameter>();
                // Every filter starts as an empty string; a key missing from the collection that
                // is read becomes null instead.
                String orgId = string.Empty;
                String appId = string.Empty;
                String channelId = string.Empty;
                string dteDateFrom = string.Empty;
                string dtDateTo = string.Empty;
                string AgentCode = string.Empty;
                string DOC_REFERENCE_NO = string.Empty;
                string ChannelName = string.Empty;
                string AgentName = string.Empty;
                string Participant = string.Empty;
                string ParticipateName = string.Empty;
                string txtBatchTo = string.Empty;
                string txtBatchFrom = string.Empty;
                string BatchTo = string.Empty;
                string BatchFrom = string.Empty;
                string PolType = string.Empty;
                string Region = string.Empty;
                string RegionID = string.Empty;


                // The query string wins whenever it has any key, and the form is read only when
                // the query string is empty. The batch selections are read from the form alone, so
                // on the query-string path they stay empty.
                if (Request.QueryString.Count != 0)
                {
                    orgId = Request.QueryString["OrgId"];
                    appId = Request.QueryString["AppId"];
                    channelId = Request.QueryString["CHANNEL_ID"];
                    AgentName = Request.QueryString["SelectedAgent"];
                    ChannelName = Request.QueryString["SelectedChannel"];
                    AgentCode = Request.QueryString["AGENT_ID"];
                    DOC_REFERENCE_NO = Request.QueryString["GDH_DOC_REFERENCE_NO"];
                    Participant = Request.QueryString["Participant"];
                    ParticipateName = Request.QueryString["SelectedParticipate"];
                    dteDateFrom = Request.QueryString["DateFrom"];
                    dtDateTo = Request.QueryString["DateTo"];
                    PolType = Request.QueryString["PolicyType"];
                    Region = Request.QueryString["SelectedRegion"];
                    RegionID = Request.QueryString["RegionID"];
                    PolType = Request.QueryString["PolicyType"];
                }
                else if (Request.Form.Count != 0)
                {
                    orgId = Request.Form["OrgId"];
                    appId = Request.Form["AppId"];
                    channelId = Request.Form["CHANNEL_ID"];
                    AgentCode = Request.Form["AGENT_ID"];
                    DOC_REFERENCE_NO = Request.Form["GDH_DOC_REFERENCE_NO"];
                    Participant = Request.Form["Participant"];
                    // ToString on a missing DateFrom or DateTo field throws a
                    // NullReferenceException, which the catch below reports.
                    dteDateFrom = Request.Form["DateFrom"].ToString();
                    dtDateTo = Request.Form["DateTo"].ToString();
                    AgentName = Request.Form["SelectedAgent"];
                    ChannelName = Request.Form["SelectedChannel"];
                    ParticipateName = Request.Form["SelectedParticipate"];
                    BatchTo = Request.Form["SelectedBatchNoTo"];
                    BatchFrom = Request.Form["SelectedBatchNoFrom"];
                    txtBatchTo = Request.Form["BatchNoTo"];
                    txtBatchFrom = Request.Form["BatchNoFrom"];
                    PolType = Request.Form["PolicyType"];
                    Region = Request.Form["SelectedRegion"];
                    RegionID = Request.Form["RegionID"];
                    PolType = Request.Form["PolicyType"];
                }


               


                // itemData1 gives one row per policy, batch and installment. The agent join repeats
                // an installment once per primary agent, so its amounts are taken once (MAX), not
                // summed. Billed is gross, but balance is contribution after discount minus
                // received, e.g. 1000 after discount and 600 received gives 400. Due dates are
                // compared with the raw date text as quoted literals.
                var sqlCMRPT = "WITH itemData1 AS (SELECT " +
                "\t\t\t\tCCH.BATCH_NO BATCHNO,\r\n                0 PreviousBal,\r\n                CASE WHEN a.ISSUE_COUNT = 1 then 'New Business' ELSE 'Renewal' END AS TypeofBusiness,\r\n\t\t\t\tapp.APPLICATION_DESC LOB, \r\n\t\t\t\ti.SERIAL_NO InstallmentNo, a.MASTER_REF_NO PolicyNo,\r\n\t\t\t\tb.CLIENT_DESC as participantName,\r\n\t\t\t\tto_char(a.GDH_COMM_DATE,'dd-Mon-yyyy') AS PolStartDate, \r\n                to_char(a.GDH_EXPIRY_DATE,'dd-Mon-yyyy') AS PolEndDate,\r\n                initcap( nvl(nob3.description, '-')) PaymentMode,\r\n\t\t\t\ta.ORG_ID, a.BRANCH_ID, a.PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.APPLICATION_ID,\r\n\t\t\t\tnvl(max(i.GROSS_CONTRIBUTION),0) BilledCont, nvl(max(i.RECEIVED_AMOUNT),0) ReceivedCont, \r\n\t\t\t\tnvl(max(i.GROSS_CONT_AFTER_DISC),0) - nvl(max(i.RECEIVED_AMOUNT),0) BalCont\r\n\t\t\t\tFROM " +
                "tk_doc_header_t a\r\n                " +
                "LEFT OUTER JOIN COMM_CYCLE_HEADER_T  cch ON (cch.ORG_ID = a.ORG_ID AND cch.BRANCH_ID = a.BRANCH_ID )" +
                "\r\n                LEFT OUTER JOIN am_partner_t ap ON (a.ORG_ID = ap.ORG_ID AND ap.is_partner = 0)\r\n                LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (apbt.ORG_ID = ap.ORG_ID AND apbt.partner_id = ap.partner_id AND apbt.PARTNER_BRANCH_ID = 14)\r\n                LEFT OUTER JOIN AM_PARTNER_REGION_T re ON (re.ORG_ID = a.ORG_ID AND re.PARTNER_ID = apbt.PARTNER_ID AND re.PARTNER_REGION_ID = APBT.REGION_ID)" +
                "\r\n                " +
                "LEFT OUTER JOIN glas_doc_agent_t ch ON ( a.ORG_ID = ch.ORG_ID AND a.BRANCH_ID = ch.BRANCH_ID AND a.product_code = ch.product_code AND a.sub_product_code = ch.sub_product_code\r\n                " +
                "AND a.takaful_type = ch.takaful_type AND a.document_type = ch.document_type AND a.record_type = ch.record_type AND a.document_no = ch.document_no AND a.document_year = ch.document_year\r\n                AND a.issue_count = ch.issue_count AND a.endorsement_no = ch.endorsement_no AND a.application_id = ch.application_id  and ch.AGENCY_TYPE not in ('O1','O2') )" +
                "  \r\n\t\t\t\tLEFT OUTER JOIN AM_AGENT_CHANNEL_MODEL_T acm ON (acm.ORG_ID = CH.ORG_ID AND ACM.AGENT_ID = CH.AGENT_CODE AND acm.PARTNER_ID = CH.PARTNER_ID AND acm.CHANNEL_ID = ch.CHANNEL_ID )\r\n                LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T dc ON (dc.ORG_ID = ACM.ORG_ID AND dc.CHANNEL_ID = ACM.CHANNEL_ID)\r\n                " +
                "LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID and e.SETUP_NAME='PAYMENT MODE' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + "' AND nob3.ABBREVIATION = a.payment_mode)" +
                " \r\n                LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b ON (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE)" +
                "\r\n                " +
                "LEFT OUTER JOIN GLAS_DOC_INSTALLMENTS_T i ON (a.ORG_ID = i.ORG_ID AND a.BRANCH_ID = i.BRANCH_ID AND a.product_code = i.product_code AND a.sub_product_code = i.sub_product_code\r\n                " +
                "AND a.takaful_type = i.takaful_type AND a.document_type = i.document_type AND a.record_type = i.record_type AND a.document_no = i.document_no AND a.document_year = i.document_year\r\n                " +
                "AND a.issue_count = i.issue_count AND a.endorsement_no = i.endorsement_no AND a.application_id = i.application_id) \r\n                " +
                "LEFT OUTER JOIN SM_APPLICATION_SETUPHD_T app ON (app.APPLICATION_ID = a.APPLICATION_ID)" +
                "\r\n                WHERE i.POSTING_TAG = 'Y' AND a.Document_type = 'P' AND i.DUE_DATE BETWEEN '" + SqlText(dteDateFrom) + "' AND '" + SqlText(dtDateTo) + "' " 
                + "AND a.RECORD_TYPE = 'O'";
                // The batch range is added only when neither selected batch is "All". It compares
                // cch.batch_no with the typed BatchNoFrom and BatchNoTo values as quoted literals,
                // not with the selections.
                if (BatchFrom != "All" && BatchTo != "All")
                {
                    sqlCMRPT += " AND cch.batch_no between '" + SqlText(txtBatchFrom) + "' AND '" + SqlText(txtBatchTo) + "' ";
                }

                // Only the exact value "New Business" narrows the rows, to issue count 1. Any
                // other policy type adds nothing, so every issue count remains.
                if (PolType == "New Business")
                {
                    sqlCMRPT += " AND a.ISSUE_COUNT = 1";
                }
                // RegionID is skipped for "All", null or "0". A non-numeric value becomes NULL
                // through SqlNumber, and "= NULL" is never true in SQL, so the report then comes
                // back empty.
                if (RegionID != "All" && RegionID != null && RegionID != "0")
                {
                    sqlCMRPT = sqlCMRPT + " AND re.PARTNER_REGION_ID =" + SqlNumber(RegionID);
                }
                // Only "All" and "0" skip the channel filter; null or any other non-numeric value
                // becomes NULL and matches no row.
                if (channelId != "All" && channelId != "0")
                {
                    sqlCMRPT = sqlCMRPT + " AND dc.CHANNEL_ID =" + SqlNumber(channelId);
                }
                // Participant is matched against b.client_code, the client joined through the
                // header's party code, with the same skip values as the channel.
                if (Participant != "All" && Participant != "0")
                {
                    sqlCMRPT = sqlCMRPT + " AND b.client_code =" + SqlNumber(Participant);
                }
                // Only "0" skips the agent filter. The condition is on itemData1's agent join,
                // which excludes O1 and O2 agency types, so it keeps installments where the chosen
                // agent is on one of the other types.
                if (AgentCode != "0")
                {
                    sqlCMRPT = sqlCMRPT + " AND ch.AGENT_CODE =" + SqlNumber(AgentCode);
                }
                // The reference number is compared as a quoted literal after SqlText doubles any
                // single quotes.
                if (DOC_REFERENCE_NO != "All")
                {
                    sqlCMRPT = sqlCMRPT + " AND a.MASTER_REF_NO ='" + SqlText(DOC_REFERENCE_NO) + "' ";
                }

                // itemData2 sums commission per agent and installment, splitting rows by agency
                // type: O1 and O2 count as override, every other type as primary. For example, an
                // O1 row with amount 10 and a row of another type with amount 50 for one agent
                // give PrimaryCommAmt 50 and OverrideCommAmt 10. It applies no date, batch,
                // region, channel, participant or agent filter; those reach the result through the
                // left join from itemData1, which drives the final select.
                sqlCMRPT += " GROUP BY CCH.BATCH_NO,app.APPLICATION_DESC, i.SERIAL_NO,\r\n                a.MASTER_REF_NO, b.CLIENT_DESC, a.GDH_COMM_DATE, a.GDH_EXPIRY_DATE, nob3.description,\r\n                a.ORG_ID, a.BRANCH_ID, a.PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.APPLICATION_ID\r\n                ), itemData2 AS (SELECT ch.AGENT_NAME AgentName, a.ORG_ID, a.BRANCH_ID, a.PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, \r\n\t\t\t\t--a.ENDORSEMENT_NO,\r\n\t\t\t\ta.APPLICATION_ID, c.AGENT_CODE AGENTCODE, c.INSTALLMENT_NO, \r\n                sum(CASE WHEN c.AGENCY_TYPE  NOT IN ('O1','O2') THEN nvl(c.COMMISSION_RATE,0) ELSE 0 END) AS PrimaryComm,\r\n                sum(CASE WHEN c.AGENCY_TYPE  IN ('O1','O2') THEN nvl(c.COMMISSION_RATE,0) ELSE 0 END) AS OverrideComm,\r\n                sum(CASE WHEN c.AGENCY_TYPE  NOT IN ('O1','O2') THEN nvl(c.COMMISSION_AMOUNT,0)  ELSE 0 END) AS PrimaryCommAmt,\r\n                sum(CASE WHEN c.AGENCY_TYPE  IN ('O1','O2') THEN nvl(c.COMMISSION_AMOUNT,0) ELSE 0 END) AS OverrideCommAmt\t\r\n\t\t\t\tFROM " +
                "tk_doc_header_t a\r\n                " +
                "LEFT OUTER JOIN GLAS_DOC_COMMISSION_CYCLE_T c ON (a.ORG_ID = c.ORG_ID AND a.BRANCH_ID = c.BRANCH_ID AND a.product_code = c.product_code AND a.sub_product_code = c.sub_product_code\r\n                " +
                "AND a.takaful_type = c.takaful_type AND a.document_type = c.document_type AND a.record_type = c.record_type AND a.document_no = c.document_no AND a.document_year = c.document_year\r\n                " +
                "AND a.issue_count = c.issue_count AND a.endorsement_no = c.endorsement_no AND a.application_id = c.application_id )\r\n                " +
                "LEFT OUTER JOIN am_agent_t ch ON (ch.ORG_ID = c.ORG_ID AND ch.AGENT_ID  = c.AGENT_CODE)\r\n                " +
                "WHERE a.Document_type = 'P' AND a.POSTING_TAG = 'Y' AND a.Document_type = 'P' AND a.RECORD_TYPE = 'O'";
                // The policy-type and reference-number filters are repeated here so itemData2
                // aggregates commission over the same documents as itemData1.
                if (PolType == "New Business")
                {
                    sqlCMRPT += " AND a.ISSUE_COUNT = 1";
                }
                if (DOC_REFERENCE_NO != "All")
                {
                    sqlCMRPT = sqlCMRPT + " AND a.MASTER_REF_NO ='" + SqlText(DOC_REFERENCE_NO) + "' ";
                }

                // The final select left-joins each installment row of itemData1 to the commission
                // rows of the same document and installment number, then sums per policy, batch
                // and agent. An installment with two agents yields a row for each agent, each
                // carrying that installment's full amounts, e.g. 1000 billed appears under both.
                // Installments without commission rows keep a null agent.
                sqlCMRPT += " GROUP BY ch.AGENT_NAME, c.INSTALLMENT_NO, a.ORG_ID, a.BRANCH_ID, a.PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, \r\n\t\t\t\ta.APPLICATION_ID, c.AGENT_CODE  \r\n                )\r\n                SELECT BATCHNO,TypeofBusiness,LOB,PolicyNo,participantName,PolStartDate,PolEndDate,PaymentMode,\r\n                AGENTCODE,AgentName, PreviousBal,\r\n                sum(PrimaryComm) PrimaryComm,sum(OverrideComm) OverrideComm,sum(PrimaryCommAmt) PrimaryCommAmt,sum(OverrideCommAmt) OverrideCommAmt,sum(BilledCont) BilledCont,sum(ReceivedCont) ReceivedCont,sum(BalCont) BalCont\r\n                FROM itemData1 a LEFT JOIN itemData2 c on (a.ORG_ID = c.ORG_ID AND a.BRANCH_ID = c.BRANCH_ID AND a.product_code = c.product_code AND a.sub_product_code = c.sub_product_code\r\n                AND a.takaful_type = c.takaful_type AND a.document_type = c.document_type AND a.record_type = c.record_type AND a.document_no = c.document_no AND a.document_year = c.document_year\r\n                AND a.issue_count = c.issue_count AND a.application_id = c.application_id AND a.InstallmentNo = c.INSTALLMENT_NO)\r\n                GROUP BY TypeofBusiness,LOB,PolicyNo,participantName,PolStartDate,PolEndDate,PaymentMode,AGENTCODE,AGENTNAME,PreviousBal,BATCHNO";

              

                // The statement is run as one text, with no bound parameters; the filter values
                // already sit inside it.
                DataTable dtCM = DB.ExecuteQuery(sqlCMRPT);



                // The table is wrapped as a report data source under the name "CM".
                dataSets.Add(ReportHelper.GetDataSet(dtCM, "CM"));

                RdlcReportModel r = new RdlcReportModel();

                // The .rdlc path is resolved relative to this page's folder on the server.
                r.ReportPath = Server.MapPath("../GroupCommissionSummary/GroupCommissionSummary.rdlc");

                r.DataSources = dataSets;
                // Parameters carry the raw filter strings for display, sentinels such as "All" or
                // "0" included. BatchFrom and BatchTo get the typed batch numbers, not the
                // selections.
                par.Add(new ReportParameter("DateFrom", dteDateFrom));
                par.Add(new ReportParameter("DateTo", dtDateTo));
                par.Add(new ReportParameter("DOC_REFERENCE_NO", DOC_REFERENCE_NO));
                par.Add(new ReportParameter("PolType", PolType));
                par.Add(new ReportParameter("ChannelCode", channelId));
                par.Add(new ReportParameter("AgentCode", AgentCode));
                par.Add(new ReportParameter("ChannelName", ChannelName));
                par.Add(new ReportParameter("AgentName", AgentName));
                par.Add(new ReportParameter("ParticipateName", ParticipateName));
                par.Add(new ReportParameter("Region", Region));
                par.Add(new ReportParameter("BatchFrom", txtBatchFrom));
                par.Add(new ReportParameter("BatchTo", txtBatchTo));
                // par always holds twelve entries here, so the parameters are always set.
                if (par.Count > 0) r.ReportParameters = par.ToArray();
                ReportHelper.PrepareReport(r, this.ReportViewer1, null);

            }
            catch (Exception ex)
            {

                // Errors are logged first and then written into the response in place of the
                // report.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted SQL literal, e.g. it's
        /// becomes it''s. Null comes back as null, which concatenates as an empty string, giving ''
        /// in the statement.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Parses the value as a whole number with the invariant culture and returns its plain
        /// digits, e.g. " 42" or "+42" becomes "42". Null, empty, non-numeric text such as "All",
        /// decimals, or values beyond the range of long return the literal NULL.
        /// </summary>
        private static string SqlNumber(string value)
        {
            long number;
            if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }
            return "NULL";
        }

        /// <summary>
        /// Control fields for the page; ReportViewer1 is the viewer that ReportHelper.PrepareReport
        /// fills.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
