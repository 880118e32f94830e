/*
 * Builds a commission report, broken down by agent, for a Web Forms page that hosts a
 * ReportViewer. On the first load the page reads its filter values from the query string, or from
 * posted form fields when the query string is empty. It splices those values into one SQL
 * statement that uses Oracle functions such as nvl and to_char. It runs that statement through
 * DB.ExecuteQuery and hands the table and display parameters to ReportHelper, which renders them
 * against a local .rdlc file. The statement has two parts, installment billing per policy and
 * commission sums per agent and installment, which are joined at the end. Any exception is logged
 * and written to the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Reporting.WebForms;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports.GroupCommissionAgentWise
{

    public partial class GroupCommissionAgentWise : System.Web.UI.Page
    {
        /// <summary>
        /// Builds the report only on the initial request; on postbacks PrepareReport is not called
        /// again.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Prepares a value for use inside a single-quoted SQL literal by doubling each apostrophe,
        /// so ab'c becomes ab''c; null becomes an empty string, so the callers' concatenation never
        /// receives null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Gathers the filters, assembles the SQL text piece by piece, runs it, and passes the rows
        /// and parameters to the viewer. The order matters: each optional filter must be appended
        /// before the GROUP BY text that closes its block.
        /// </summary>
        public void PrepareReport()
        {
            try
            {
                List<ReportDataSource> dataSources = new List<ReportDataSource>();
                List<ReportParameter> paramList = new List<ReportParameter>();

                // Every filter starts as an empty string, so a request with neither query string
                // nor form fields still reaches the query-building code.
                string OrgId = string.Empty;
                string AppId = string.Empty;
                string CHANNEL_ID = string.Empty;
                string AGENT_ID = string.Empty;
                string GDH_DOC_REFERENCE_NO = string.Empty;
                string Participant = string.Empty;
                string FromDate = string.Empty;
                string ToDate = string.Empty;
                string ChannelName = string.Empty;
                string AgentName = string.Empty;
                string SelectedParticipate = string.Empty;
                string PolType = string.Empty;
                string Region = string.Empty;
                string RegionId = string.Empty;

                // The query string wins over the form: form fields are read only when the query
                // string has no keys at all. A key that is absent returns null.
                if (Request.QueryString.Count != 0)
                {
                    OrgId = Request.QueryString["OrgId"];
                    AppId = Request.QueryString["AppId"];
                    CHANNEL_ID = Request.QueryString["CHANNEL_ID"];
                    AgentName = Request.QueryString["SelectedAgent"];
                    ChannelName = Request.QueryString["SelectedChannel"];
                    AGENT_ID = Request.QueryString["AGENT_ID"];
                    GDH_DOC_REFERENCE_NO = Request.QueryString["GDH_DOC_REFERENCE_NO"];
                    Participant = Request.QueryString["Participant"];
                    SelectedParticipate = Request.QueryString["SelectedParticipate"];
                    FromDate = Request.QueryString["DateFrom"];
                    ToDate = Request.QueryString["DateTo"];
                    PolType = Request.QueryString["PolicyType"];
                    Region = Request.QueryString["SelectedRegion"];
                    RegionId = Request.QueryString["RegionID"];
                    PolType = Request.QueryString["PolicyType"];
                }
                else
                {
                    if (Request.Form.Count != 0)
                    {
                        OrgId = Request.Form["OrgId"];
                        AppId = Request.Form["AppId"];
                        CHANNEL_ID = Request.Form["CHANNEL_ID"];
                        AGENT_ID = Request.Form["AGENT_ID"];
                        GDH_DOC_REFERENCE_NO = Request.Form["GDH_DOC_REFERENCE_NO"];
                        Participant = Request.Form["Participant"];
                        // If DateFrom or DateTo is absent from the form, calling ToString on null
                        // throws, and the catch block at the end reports the error.
                        FromDate = Request.Form["DateFrom"].ToString();
                        ToDate = Request.Form["DateTo"].ToString();
                        AgentName = Request.Form["SelectedAgent"];
                        ChannelName = Request.Form["SelectedChannel"];
                        SelectedParticipate = Request.Form["SelectedParticipate"];
                        PolType = Request.Form["PolicyType"];
                        Region = Request.Form["SelectedRegion"];
                        RegionId = Request.Form["RegionID"];
                        PolType = Request.Form["PolicyType"];
                    }
                }

                // The first block yields one row per policy header and installment serial, limited
                // to posted installments on type 'P', record type 'O' documents whose due date
                // falls between the two dates. The dates are inserted as text, so their format
                // must be one the database can compare with DUE_DATE. ISSUE_COUNT 1 is labelled
                // New Business and anything else Renewal. BalCont is billed minus received; for
                // example, 1000 billed and 600 received gives 400. PreviousBal is always 0.
                string dataQuery = @"WITH itemData1 AS (SELECT 
				0 PreviousBal,
                CASE WHEN a.ISSUE_COUNT = 1 then 'New Business' ELSE 'Renewal' END AS TypeofBusiness,
				app.APPLICATION_DESC LOB, 
				i.SERIAL_NO InstallmentNo, a.MASTER_REF_NO PolicyNo,
				b.CLIENT_DESC as participantName,
				to_char(a.GDH_COMM_DATE,'dd-Mon-yyyy') AS PolStartDate, 
                to_char(a.GDH_EXPIRY_DATE,'dd-Mon-yyyy') AS PolEndDate,
                initcap( nvl(nob3.description, '-')) PaymentMode,
				a.ORG_ID, a.BRANCH_ID, a.PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.APPLICATION_ID,
				nvl(max(i.GROSS_CONTRIBUTION),0) BilledCont, nvl(max(i.RECEIVED_AMOUNT),0) ReceivedCont, 
				nvl(max(i.GROSS_CONTRIBUTION),0) - nvl(max(i.RECEIVED_AMOUNT),0) BalCont
				FROM 
                tk_doc_header_t a
                LEFT OUTER JOIN am_partner_t ap ON (a.ORG_ID = ap.ORG_ID AND ap.is_partner = 0)
                LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (apbt.ORG_ID = ap.ORG_ID AND apbt.partner_id = ap.partner_id AND apbt.PARTNER_BRANCH_ID = 14)
                LEFT OUTER JOIN AM_PARTNER_REGION_T re ON (re.ORG_ID = a.ORG_ID AND re.PARTNER_ID = apbt.PARTNER_ID AND re.PARTNER_REGION_ID = APBT.REGION_ID)
                LEFT OUTER JOIN glas_doc_agent_t ch ON ( a.ORG_ID = ch.ORG_ID AND a.BRANCH_ID = ch.BRANCH_ID AND a.product_code = ch.product_code AND a.sub_product_code = ch.sub_product_code
                AND a.takaful_type = ch.takaful_type AND a.document_type = ch.document_type AND a.record_type = ch.record_type AND a.document_no = ch.document_no AND a.document_year = ch.document_year
                AND a.issue_count = ch.issue_count AND a.endorsement_no = ch.endorsement_no AND a.application_id = ch.application_id  and ch.AGENCY_TYPE not in ('O1','O2') )  
				LEFT OUTER JOIN AM_AGENT_CHANNEL_MODEL_T acm ON (acm.ORG_ID = CH.ORG_ID AND ACM.AGENT_ID = CH.AGENT_CODE AND acm.PARTNER_ID = CH.PARTNER_ID AND acm.CHANNEL_ID = ch.CHANNEL_ID )
                LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T dc ON (dc.ORG_ID = ACM.ORG_ID AND dc.CHANNEL_ID = ACM.CHANNEL_ID)
                LEFT OUTER JOIN (SELECT e.APPLICATION_ID,e.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f where e.ORG_ID=f.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID and e.SETUP_NAME='PAYMENT MODE' ) nob3 ON (nob3.ORG_ID = a.org_id AND nob3.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId.ToString() + @"' AND nob3.ABBREVIATION = a.payment_mode)
                LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b ON (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE)
                LEFT OUTER JOIN GLAS_DOC_INSTALLMENTS_T i ON (a.ORG_ID = i.ORG_ID AND a.BRANCH_ID = i.BRANCH_ID AND a.product_code = i.product_code AND a.sub_product_code = i.sub_product_code
                AND a.takaful_type = i.takaful_type AND a.document_type = i.document_type AND a.record_type = i.record_type AND a.document_no = i.document_no AND a.document_year = i.document_year
                AND a.issue_count = i.issue_count AND a.endorsement_no = i.endorsement_no AND a.application_id = i.application_id) 
                LEFT OUTER JOIN SM_APPLICATION_SETUPHD_T app ON (app.APPLICATION_ID = a.APPLICATION_ID)
                WHERE i.POSTING_TAG = 'Y' AND a.Document_type = 'P' AND i.DUE_DATE BETWEEN '" + SqlText(FromDate) + @"' AND '" + SqlText(ToDate) + @"' AND a.RECORD_TYPE = 'O'" ;

                // The value "New Business" keeps only first issues (ISSUE_COUNT = 1). Any other
                // PolType, including null, adds nothing, so renewals stay in the result.
                if ( PolType == "New Business")
                {
                     dataQuery += " AND a.ISSUE_COUNT = 1";
                }

                // "All", "0" and null all mean that no region filter is applied. Any other value
                // is compared as text with PARTNER_REGION_ID.
                if (RegionId != "All" && RegionId != null && RegionId != "0" )
                {
                    dataQuery = dataQuery + " AND re.PARTNER_REGION_ID ='" + SqlText(RegionId) + "'";
                }
                // "All" and "0" skip the channel filter. There is no null test here, so a missing
                // value reaches SqlText and becomes an empty literal.
                if (CHANNEL_ID != "All" && CHANNEL_ID != "0")
                {
                    dataQuery = dataQuery + " AND dc.CHANNEL_ID ='" + SqlText(CHANNEL_ID) + "'";
                }  
                // Participant filters on the client code, with "All" and "0" meaning no filter.
                if (Participant != "All" && Participant != "0")
                {
                    dataQuery = dataQuery + " AND b.client_code ='" + SqlText(Participant) + "'";
                }
                // Only "0" disables the agent filter. The filter applies to the agent joined in
                // the first block, which excludes agency types O1 and O2.
                if (AGENT_ID != "0")
                {
                    dataQuery = dataQuery + " AND ch.AGENT_CODE ='" + SqlText(AGENT_ID) + "'";
                }
                // Only "All" disables the reference filter. A concrete value restricts the result
                // to a single MASTER_REF_NO.
                if (GDH_DOC_REFERENCE_NO != "All")
                {
                    dataQuery = dataQuery + " AND a.MASTER_REF_NO ='" + SqlText(GDH_DOC_REFERENCE_NO) + "' ";                  
                }

                // This closes the first block's grouping and opens the second, which sums
                // commission per agent and installment. Rows with agency type O1 or O2 go into the
                // Override columns and every other row goes into the Primary columns. For example,
                // a rate of 2 on another type plus 0.5 on O1 gives PrimaryComm 2 and OverrideComm
                // 0.5. The date, region, channel, participant and agent filters are not applied in
                // this block; they shape the output only through the left join from the first
                // block.
                dataQuery += @" GROUP BY app.APPLICATION_DESC, i.SERIAL_NO,
                a.MASTER_REF_NO, b.CLIENT_DESC, a.GDH_COMM_DATE, a.GDH_EXPIRY_DATE, nob3.description,
                a.ORG_ID, a.BRANCH_ID, a.PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.APPLICATION_ID
                ), itemData2 AS (SELECT ch.AGENT_NAME AgentName, a.ORG_ID, a.BRANCH_ID, a.PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, 
				--a.ENDORSEMENT_NO,
				a.APPLICATION_ID, c.AGENT_CODE AGENTCODE, c.INSTALLMENT_NO, 
                sum(CASE WHEN c.AGENCY_TYPE  NOT IN ('O1','O2') THEN nvl(c.COMMISSION_RATE,0) ELSE 0 END) AS PrimaryComm,
                sum(CASE WHEN c.AGENCY_TYPE  IN ('O1','O2') THEN nvl(c.COMMISSION_RATE,0) ELSE 0 END) AS OverrideComm,
                sum(CASE WHEN c.AGENCY_TYPE  NOT IN ('O1','O2') THEN nvl(c.COMMISSION_AMOUNT,0)  ELSE 0 END) AS PrimaryCommAmt,
                sum(CASE WHEN c.AGENCY_TYPE  IN ('O1','O2') THEN nvl(c.COMMISSION_AMOUNT,0) ELSE 0 END) AS OverrideCommAmt	
				FROM 
                tk_doc_header_t a
                LEFT OUTER JOIN GLAS_DOC_COMMISSION_CYCLE_T c ON (a.ORG_ID = c.ORG_ID AND a.BRANCH_ID = c.BRANCH_ID AND a.product_code = c.product_code AND a.sub_product_code = c.sub_product_code
                AND a.takaful_type = c.takaful_type AND a.document_type = c.document_type AND a.record_type = c.record_type AND a.document_no = c.document_no AND a.document_year = c.document_year
                AND a.issue_count = c.issue_count AND a.endorsement_no = c.endorsement_no AND a.application_id = c.application_id )
                LEFT OUTER JOIN am_agent_t ch ON (ch.ORG_ID = c.ORG_ID AND ch.AGENT_ID  = c.AGENT_CODE)
                WHERE a.Document_type = 'P' AND a.POSTING_TAG = 'Y' AND a.Document_type = 'P' AND a.RECORD_TYPE = 'O'";

                // The same first-issue restriction is repeated in the second block, so both sides
                // of the final join cover the same set of documents.
                if (PolType == "New Business")
                {
                    dataQuery += " AND a.ISSUE_COUNT = 1";
                }

                // The reference filter is repeated here so that commission rows for other policies
                // are not aggregated before the join.
                if (GDH_DOC_REFERENCE_NO != "All")
                {
                    dataQuery = dataQuery + " AND a.MASTER_REF_NO ='" + SqlText(GDH_DOC_REFERENCE_NO) + "' ";
                }

                // The final select left-joins the blocks on the document key plus installment
                // number, leaving out endorsement_no because the second block does not select it.
                // Installments with no commission rows still appear, with null agent and
                // commission values. The outer GROUP BY then totals the installments for each
                // policy and agent.
                dataQuery += @" GROUP BY ch.AGENT_NAME, c.INSTALLMENT_NO, a.ORG_ID, a.BRANCH_ID, a.PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, 
				a.APPLICATION_ID, c.AGENT_CODE  
                )
                SELECT TypeofBusiness,LOB,PolicyNo,participantName,PolStartDate,PolEndDate,PaymentMode,
                AGENTCODE,AgentName, PreviousBal,
                sum(PrimaryComm) PrimaryComm,sum(OverrideComm) OverrideComm,sum(PrimaryCommAmt) PrimaryCommAmt,sum(OverrideCommAmt) OverrideCommAmt,sum(BilledCont) BilledCont,sum(ReceivedCont) ReceivedCont,sum(BalCont) BalCont
                FROM itemData1 a LEFT JOIN itemData2 c on (a.ORG_ID = c.ORG_ID AND a.BRANCH_ID = c.BRANCH_ID AND a.product_code = c.product_code AND a.sub_product_code = c.sub_product_code
                AND a.takaful_type = c.takaful_type AND a.document_type = c.document_type AND a.record_type = c.record_type AND a.document_no = c.document_no AND a.document_year = c.document_year
                AND a.issue_count = c.issue_count AND a.application_id = c.application_id AND a.InstallmentNo = c.INSTALLMENT_NO)
                GROUP BY TypeofBusiness,LOB,PolicyNo,participantName,PolStartDate,PolEndDate,PaymentMode,AGENTCODE,AGENTNAME,PreviousBal";


                // Runs the assembled statement; the resulting columns feed the report's dataset.
                DataTable dt = DB.ExecuteQuery(dataQuery);
                // The table is wrapped by ReportHelper under the dataset name "CM".
                dataSources.Add(ReportHelper.GetDataSet(dt, "CM"));

                RdlcReportModel dataModel = new RdlcReportModel();
                // The report path is resolved relative to this page's folder, so moving the page
                // or the .rdlc file changes which file is found.
                dataModel.ReportPath = Server.MapPath("../GroupCommissionAgentWise/GroupCommissionAgentWise.rdlc");
                dataModel.DataSources = dataSources;

                // The parameters carry the raw filter values and display names, not the escaped
                // ones. Their names must match the parameters declared in the .rdlc file.
                paramList.Add(new ReportParameter("DateFrom", FromDate));
                paramList.Add(new ReportParameter("DateTo", ToDate));
                paramList.Add(new ReportParameter("DOC_REFERENCE_NO", GDH_DOC_REFERENCE_NO));
                paramList.Add(new ReportParameter("PolType", PolType));
                paramList.Add(new ReportParameter("ChannelCode", CHANNEL_ID));
                paramList.Add(new ReportParameter("AgentCode", AGENT_ID));
                paramList.Add(new ReportParameter("ChannelName", ChannelName));
                paramList.Add(new ReportParameter("AgentName", AgentName));
                paramList.Add(new ReportParameter("ParticipateName", SelectedParticipate));
                paramList.Add(new ReportParameter("Region", Region));

                if (paramList.Count > 0)
                    dataModel.ReportParameters = paramList.ToArray();

                // ReportHelper binds the model, with its path, dataset and parameters, to the
                // page's ReportViewer1 control.
                ReportHelper.PrepareReport(dataModel, ReportViewer1, null);

            }
            catch (Exception ex)
            {
                // Any failure while reading inputs, querying or binding is logged first and then
                // written to the response, so the user sees the error instead of a report.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
