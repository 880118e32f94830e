/*
 * Builds the pending-member report for group policies from posted filter fields. A lookup query
 * first collects the matching master reference numbers, and these become an IN list for two
 * further queries. The detail query returns one row per insured item that has no decision yet and
 * was flagged for age or sum insured, with its approved and pending sums and its outstanding
 * requirements. The summary query counts those items by agent, region and requirement type. Both
 * tables go to a local RDLC report with the filter labels and the session user name. Every posted
 * value is spliced into SQL through EscapeSql.
 */
using DevExpress.XtraPrinting;
using Microsoft.Reporting.WebForms;
using Newtonsoft.Json;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Http;
using System.Text;
using System.Web.UI;
using Form = System.Web.UI.HtmlControls.HtmlForm;

namespace FenleRex.WelneLix.Reports.ListofPendingMemberGL
{
    /// <summary>
    /// Page code-behind whose whole job runs in Page_Load. ASP.NET creates a new instance for each
    /// request, so the two instance fields start empty every time.
    /// </summary>
    public class ListofPendingMember : Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected ReportViewer ReportViewer1;

        /// <summary>
        /// Collects the two result tables in the order they are added, detail first and summary
        /// second, and is handed to Reportmodel just before rendering.
        /// </summary>
        List<ReportDataSource> DataSources = new List<ReportDataSource>();
        RdlcReportModel Reportmodel = new RdlcReportModel();

        protected void Page_Load(object sender, EventArgs e)
        {
            // The report is built only on the first request to this page; postbacks raised from
            // the page itself leave the viewer as it is.
            if (!Page.IsPostBack)
            {
                
               
              
             // All nine form fields must be posted, since ToString on a missing field throws.
             // There is no catch in this method, so such a failure reaches ASP.NET's own error
             // handling.
             string orgId = Request.Form["OrgId"].ToString();
             string MasterRefNo = Request.Form["MASTER_REF_NO"].ToString();
             string applicationId = Request.Form["AppId"].ToString();
             string AsAtDate = Request.Form["AsAtDate"].ToString();
             string AGENTNAME = Request.Form["AGENT_NAME"].ToString();
             string AGENTID = Request.Form["AGENT_ID"].ToString();
             string PolicyHoldername = Request.Form["PolicyHolderName"].ToString();
             string PolicyHolderID = Request.Form["PolicyHolderID"].ToString();
             string Category = Request.Form["Category"].ToString();



                StringBuilder values = new StringBuilder();
                StringBuilder values1 = new StringBuilder();
                // Counts master reference numbers already appended to values; it decides where
                // commas go and where a new IN group starts.
                int l = 0;
                // Lists each policy master reference number of the organisation with its highest
                // endorsement number. This narrows the later queries to policies that match the
                // chosen agent and policy holder.
                string selquery = " SELECT a.MASTER_REF_NO, max(endorsement_no) ENDORSEMENT_NO FROM TK_DOC_HEADER_T a " +
                    @" LEFT OUTER JOIN am_agent_t ch ON (a.ORG_ID = ch.ORG_ID AND a.PRODUCER_CODE  = ch.AGENT_ID)
                                                LEFT OUTER JOIN  GLAS_CLIENT_SETUP_T b on (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE)                                               
                                                WHERE a.ORG_ID='" + EscapeSql(orgId) + "' and a.Document_type = 'P'";

                // "Select" and "All" are the two values that mean no filter. Any other value is
                // taken as a real choice.
                if (MasterRefNo != "Select" && MasterRefNo != "All")
                {
                    selquery = selquery + " and a.MASTER_REF_NO ='" + EscapeSql(MasterRefNo) + "'";
                }
               
                // The test is on the posted agent name, but the filter uses the posted agent ID,
                // so both fields must agree.
                if (AGENTNAME != "Select" && AGENTNAME != "All")
                {
                    selquery = selquery + " and ch.AGENT_ID = '" + EscapeSql(AGENTID) + "'";
                }
                if (PolicyHoldername != "Select" && PolicyHoldername != "All")
                {
                    selquery = selquery + " and b.CLIENT_CODE = '" + EscapeSql(PolicyHolderID) + "'";
                }

                selquery = selquery + " GROUP BY a.MASTER_REF_NO ";

                System.Data.DataTable paymentstatus = DB.ExecuteQuery(selquery);

                // Builds a quoted, comma-separated list of master reference numbers. If no policy
                // matches, values becomes NULL, and "IN (NULL)" is never true, so the later
                // queries return no rows.
                if (paymentstatus.Rows.Count > 0)
                {

                    foreach (var dataRow in paymentstatus.AsEnumerable())
                    {


                        if (l == 0)
                        {
                            values.Append("'" + EscapeSql(dataRow["MASTER_REF_NO"].ToString()) + "'");
                            values1.Append("'" + dataRow["ENDORSEMENT_NO"] + "'");
                        }
                        else
                        {
                            // Starts a new OR'ed IN group every 1000 values, because Oracle allows
                            // at most 1000 items per IN list. With 2500 rows the text becomes
                            // 'r1',…,'r1000') or a.MASTER_REF_NO in ('r1001',…,'r2000') or
                            // a.MASTER_REF_NO in ('r2001',…,'r2500'. The callers wrap this in
                            // "(a.MASTER_REF_NO in (" … "))", which closes the last group.
                            values.Append(l % 1000 == 0 ? ") or a.MASTER_REF_NO in (" : ",");
                            values1.Append(',');
                            values.Append("'" + EscapeSql(dataRow["MASTER_REF_NO"].ToString()) + "'");
                            values1.Append("'" + dataRow["ENDORSEMENT_NO"] + "'");
                        }
                        l++;
                    }
                }
                else { values.Append("NULL"); }


                // Shows one row per insured item. Approved sum is the lower of sum insured and
                // FCL, and pending is the excess: sum insured 500000 with FCL 300000 gives
                // approved 300000 and pending 200000, while 200000 against 300000 gives 200000 and
                // 0. LISTAGG joins the distinct requirement descriptions in display order. Only
                // the latest endorsement of each master reference and issue count is kept, with
                // record type O for endorsement 0 and P otherwise. The WHERE tests on e drop items
                // that have no contact person of type and category P.
                string Agentwise = @"SELECT 
	            initcap(" + DBSyntax.NVL + @"(i.FIRST_NAME, '-')) EmployeeName,
	            i.item_no CertificateNo,
                to_char(i.DATE_OF_BIRTH, '" + DateFormats.DD_MON_YYYY_DASH + @"') DOB,
	            i.age Age,
	            i.SUM_INSURED RequestedTakafulSum,
	            CASE WHEN " + DBSyntax.NVL + @"(i.SUM_INSURED,0) > " + DBSyntax.NVL + @"(i.FCL,0) THEN i.FCL ELSE i.SUM_INSURED END AS ApprovedTakafulSum,
                CASE WHEN " + DBSyntax.NVL + @"(i.SUM_INSURED,0) > " + DBSyntax.NVL + @"(i.FCL,0) THEN (i.SUM_INSURED - i.FCL) ELSE 0 END AS PendingTakaful,
                ben.gross_rate GrossRate,
                b.CLIENT_DESC ParticipantName,
                to_char(a.GDH_COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') PolicyStartDate,
                to_char(a.GDH_EXPIRY_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"')  PolicyEndDate,
                ch.AGENT_NAME agentname,
	            LISTAGG(DISTINCT SHORT_DESC, ', ') WITHIN GROUP (ORDER BY med.display_order ASC) AS InfoReq
                FROM TK_DOC_HEADER_T a 
	            LEFT OUTER JOIN am_agent_t ch ON (a.ORG_ID = ch.ORG_ID AND a.PRODUCER_CODE  = ch.AGENT_ID)
	            left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id)
            	left outer join  GLAS_DOC_BENEFIT_T ben ON (ben.ORG_ID = a.ORG_ID and ben.BRANCH_ID = a.BRANCH_ID and ben.product_code = a.product_code and ben.sub_product_code = a.sub_product_code and ben.takaful_type = a.takaful_type and ben.document_type = a.document_type and ben.record_type = a.record_type and ben.document_no = a.document_no and ben.document_year = a.document_year and ben.issue_count = a.issue_count and ben.endorsement_no = a.endorsement_no and ben.application_id = a.application_id AND ben.BENEFIT_TYPE='B')
	            LEFT OUTER JOIN  GLAS_CLIENT_SETUP_T b on (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE)
                LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON (e.ORG_ID = a.ORG_ID 	AND e.CLIENT_CODE = a.PPS_PARTY_CODE  AND e.BUS_UNIT_CODE = i.item_branch_id)
                left outer join  GLAS_DOC_MED_DTL_T med ON (a.ORG_ID = med.ORG_ID and a.BRANCH_ID = med.BRANCH_ID and a.product_code = med.product_code and a.sub_product_code = med.sub_product_code and a.takaful_type = med.takaful_type and a.document_type = med.document_type and a.record_type = med.record_type and a.document_no = med.document_no and a.document_year = med.document_year and a.issue_count = med.issue_count and a.endorsement_no = med.endorsement_no and a.application_id = med.application_id AND i.item_no = med.ITEM_NO AND med.UW_STATUS <> 'N') 
                LEFT OUTER JOIN glas_undwt_req_setup_t u ON (a.org_id = u.org_id AND u.REQ_CODE = MED.UW_CODE)
                WHERE i.DECISION_CODE IS NULL and e.CONTACT_TYPE = 'P' AND e.CATEGORY = 'P' AND a.ORG_ID ='" + EscapeSql(orgId) + "' and a.Document_type = 'P' " +
                @"and trunc(a.gdh_expiry_date) >= '" + EscapeSql(AsAtDate) + "' AND ((i.over_age_tag= 'Y') OR (i.over_fcl_tag = 'Y') OR (i.below_age_tag = 'Y'))"
                 + @"  and a.RECORD_TYPE = case a.Endorsement_No when 0 then 'O' ELSE 'P' END and a.Endorsement_No = (select max(dh.endorsement_no) from TK_DOC_HEADER_T dh where dh.master_ref_no = a.master_ref_no and dh.issue_count = a.issue_count ) ";
                
                
                // Agent-wise mode filters by agent and ignores the policy holder. Any other
                // category filters by policy holder and ignores the agent.
                if (Category == "Agent Wise")
                {
                    if (AGENTNAME != "Select" && AGENTNAME != "All")
                    {
                        Agentwise = Agentwise + " and ch.AGENT_ID = '"+EscapeSql(AGENTID)+"'";
                    }
                    // In agent-wise mode both "Select" and "All" fall to the IN list, so the
                    // lookup query's agent filter still applies.
                    if (MasterRefNo != "Select" && MasterRefNo != "All")
                    {
                        Agentwise = Agentwise + " and a.MASTER_REF_NO ='" + EscapeSql(MasterRefNo) + "'";
                    }
                    else 
                    { 
                        Agentwise= Agentwise + " and (a.MASTER_REF_NO in ("+values+"))";
                    }
                }
                else
                {
                   
                    if (PolicyHoldername != "Select" && PolicyHoldername != "All")
                    {
                        Agentwise = Agentwise + " and b.CLIENT_CODE = '" + EscapeSql(PolicyHolderID) + "'";
                    }

                    // Here "All" adds no master reference condition at all, unlike agent-wise
                    // mode. Only "Select" uses the IN list.
                    if (MasterRefNo != "Select" && MasterRefNo != "All")
                    {
                        Agentwise = Agentwise + " and a.MASTER_REF_NO ='" + EscapeSql(MasterRefNo) + "'";
                    }
                    else if (MasterRefNo == "All")
                    {
                        Agentwise = Agentwise + " ";
                    }
                    else
                    {
                        Agentwise = Agentwise + " and (a.MASTER_REF_NO in (" + values + "))";
                    }
                }
                // Groups by every selected item column so that the several requirement rows joined
                // per item collapse into one row for LISTAGG. Rows are sorted by participant name.
                Agentwise = Agentwise + " GROUP BY i.item_no,b.CLIENT_DESC,"+
                @"i.DATE_OF_BIRTH,i.age ,i.SUM_INSURED ,a.GDH_COMM_DATE ,
                a.GDH_EXPIRY_DATE  ,i.FCL,ben.gross_rate,
                ch.AGENT_NAME,i.FIRST_NAME  ORDER BY b.CLIENT_DESC  ";
                
                System.Data.DataTable TaskWise = DB.ExecuteQuery(Agentwise);

                // The detail table is added under the name ListofPMAgentWise.
                DataSources.Add(ReportHelper.GetDataSet(TaskWise, "ListofPMAgentWise"));

                // The inner query sums the pending amount per item, agent, region and requirement
                // description. Every description except "counteroffer acceptance required" and
                // "mq" (compared trimmed and lower-case) is reported as MED. The outer query
                // regroups the rows and counts how many inner rows fall into each group; it counts
                // RECORD_COUNT rather than adding it up.
                string query2 =  "SELECT ITEM_NO, PendingTakaful amt, approved_sa amtt, partner_region_name, AGENT_NAME agentname, count(RECORD_COUNT) RECORD_COUNT, SHORT_DESC FROM ( "+
                @" SELECT i.ITEM_NO, CASE WHEN sum(nvl(i.SUM_INSURED,0)) > sum(nvl(i.FCL,0)) THEN sum((i.SUM_INSURED - i.FCL)) ELSE 0 END AS PendingTakaful, i.approved_sa,"+
                "count (short_desc) RECORD_COUNT, ch.AGENT_NAME,re.PARTNER_REGION_NAME, CASE WHEN LOWER(TRIM(SHORT_DESC)) NOT IN ('counteroffer acceptance required','mq') THEN 'MED' ELSE SHORT_DESC END SHORT_DESC " ;
                query2 = query2+ @"FROM TK_DOC_HEADER_T a ";
                query2 = query2 + @"LEFT OUTER JOIN am_agent_t ch ON (a.ORG_ID = ch.ORG_ID AND a.PRODUCER_CODE  = ch.AGENT_ID) ";
                // Partner branch and region are joined only for this summary, to supply the region
                // name.
                query2 = query2 + @"LEFT OUTER JOIN AM_AGENT_PARTNER_BRANCHES_T ap ON (ap.ORG_ID = a.ORG_ID AND ap.AGENT_ID = a.PRODUCER_CODE) ";
                query2 = query2 + @"LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (apbt.ORG_ID = a.ORG_ID  and apbt.partner_id = ap.partner_id  AND apbt.PARTNER_BRANCH_ID  = ap.branch_id) ";
                query2 = query2 + @"LEFT OUTER JOIN AM_PARTNER_REGION_T re ON (re.ORG_ID = a.ORG_ID AND re.PARTNER_ID = apbt.PARTNER_ID AND re.PARTNER_REGION_ID  = APBT.REGION_ID) ";
                query2 = query2 + @"left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code and a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id) ";
                query2 = query2 + @"LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON (e.ORG_ID = a.ORG_ID 	AND e.CLIENT_CODE = a.PPS_PARTY_CODE  AND e.BUS_UNIT_CODE = i.item_branch_id) ";
                query2 = query2 + @"left outer join  GLAS_DOC_MED_DTL_T med ON (a.ORG_ID = med.ORG_ID and a.BRANCH_ID = med.BRANCH_ID and a.product_code = med.product_code and a.sub_product_code = med.sub_product_code and a.takaful_type = med.takaful_type and a.document_type = med.document_type and a.record_type = med.record_type and a.document_no = med.document_no and a.document_year = med.document_year and a.issue_count = med.issue_count and a.endorsement_no = med.endorsement_no and a.application_id = med.application_id AND i.item_no = med.ITEM_NO AND med.UW_STATUS <> 'N') ";
                query2 = query2 + @"LEFT OUTER JOIN glas_undwt_req_setup_t u ON (a.org_id = u.org_id AND u.REQ_CODE = MED.UW_CODE) ";
                // Applies the same base conditions as the detail query: no decision yet, contact
                // person P/P, the organisation, document type P, and expiry on or after the as-at
                // date.
                query2 = query2 + @"WHERE i.DECISION_CODE IS NULL and e.CONTACT_TYPE = 'P' AND e.CATEGORY = 'P' AND a.ORG_ID = '" + EscapeSql(orgId) + "' and a.Document_type = 'P' and trunc(a.gdh_expiry_date) >= '" + EscapeSql(AsAtDate) + @"' ";


                if (Category == "Agent Wise" && AGENTNAME != "Select" && AGENTNAME != "All")
                {
                    query2 = query2 + " and ch.AGENT_ID = '" + EscapeSql(AGENTID) + "'";
                }
                // This query does not join the client setup table, so the policy-holder filter
                // checks the document's party code directly.
                if (Category != "Agent Wise" && PolicyHoldername != "Select" && PolicyHoldername != "All")
                {
                    query2 = query2 + " and a.PPS_PARTY_CODE = '" + EscapeSql(PolicyHolderID) + "'";
                }
                // Master reference handling matches the non-agent branch of the detail query: a
                // value filters on it, "All" adds nothing, and anything else uses the IN list.
                // Here this rule holds for both categories.
                if (MasterRefNo != "Select" && MasterRefNo != "All")
                {
                    query2 = query2 + " and a.MASTER_REF_NO = '" + EscapeSql(MasterRefNo) + "'";
                }
                else if (MasterRefNo == "All")
                {
                    query2 = query2 + " ";
                }
                else
                {

                    query2 = query2 + " AND (a.MASTER_REF_NO IN ( " + values + "\t))";

                }
                
                // Adds the age/FCL flag conditions and the latest-endorsement rule after the
                // master reference condition, so both queries select the same set of items.
                query2 = query2 + @"AND ((i.over_age_tag= 'Y') OR (i.over_fcl_tag = 'Y') OR (i.below_age_tag = 'Y'))"
                                 + @"  and a.RECORD_TYPE = case a.Endorsement_No when 0 then 'O' ELSE 'P' END and a.Endorsement_No = (select max(dh.endorsement_no) from TK_DOC_HEADER_T dh where dh.master_ref_no = a.master_ref_no and dh.issue_count = a.issue_count ) ";

                query2 = query2 + @"GROUP BY ch.AGENT_NAME ,SHORT_DESC ,re.PARTNER_REGION_NAME,i.approved_sa,i.ITEM_NO ";

                query2 = query2 + @") GROUP BY AGENT_NAME ,SHORT_DESC ,PARTNER_REGION_NAME,approved_sa,PendingTakaful,ITEM_NO ";

              
                
                System.Data.DataTable Summary = DB.ExecuteQuery(query2);
                // The summary table is added second, under the name ListofPMAgentWiseSummary.
                DataSources.Add(ReportHelper.GetDataSet(Summary, "ListofPMAgentWiseSummary"));

                // The report path is set on the viewer's LocalReport directly.
                // Reportmodel.ReportPath is not set here.
                ReportViewer1.LocalReport.ReportPath = Server.MapPath("../ListofPendingMemberGL/ListofPendingMember.rdlc");

                List<ReportParameter> parameters = new List<ReportParameter>();
                // The posted labels, not the IDs, are passed for display. The name filter text
                // goes in as Company.
                parameters.Add(new ReportParameter("DateTo", AsAtDate));
                parameters.Add(new ReportParameter("Agent", AGENTNAME));
                parameters.Add(new ReportParameter("Category", Category));
                parameters.Add(new ReportParameter("Company", PolicyHoldername));
                // Requires a USERNAME entry in the session; without one, ToString throws.
                parameters.Add(new ReportParameter("UserName", Session["USERNAME"].ToString()));
                Reportmodel.DataSources = DataSources;
                Reportmodel.ReportParameters = parameters.ToArray();
                ReportHelper.PrepareReport(Reportmodel, ReportViewer1, null);
            }
        }

        /// <summary>
        /// Doubles each single quote so that the value stays inside a single-quoted SQL literal;
        /// for example, O'Neil becomes O''Neil. A null value comes back as null, and concatenation
        /// then adds nothing.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value?.Replace("'", "''");
        }
    }
}
