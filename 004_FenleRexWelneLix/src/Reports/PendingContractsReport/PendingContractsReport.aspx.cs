/*
 * Lists agent contracts of one organisation that were sent but not yet received back, with the
 * number of days each has been pending. Agent, partner, channel, model, designation, mobile phone
 * and partner branch details are attached. On the first request the rows go to a local RDLC
 * report. Any failure is logged and written to the response.
 */
using Microsoft.Reporting.WebForms;
using Newtonsoft.Json;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Http;
using System.Web.UI;
using Form = System.Web.UI.HtmlControls.HtmlForm;

namespace FenleRex.WelneLix.Reports.PendingContractsReport
{
    public class PendingContractsReport : Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected ReportViewer ReportViewer1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Runs one query with the posted organisation ID and renders the result.
        /// </summary>
        [Obsolete]
        private void PrepareReport()
        {
            try
            {
                
                // A missing OrgId makes ToString throw; the catch below handles it.
                String orgId = Request.Form["OrgId"].ToString();
               
                List<ReportDataSource> DataSources = new List<ReportDataSource>();

                RdlcReportModel Reportmodel = new RdlcReportModel();

                // Starts from the agent channel model rows, so each agent/partner/channel/model
                // combination yields its own row. PENDING_DAYS is today minus the sent date, both
                // truncated to whole days: a contract sent ten days ago shows 10, whatever the
                // time of day. The joins are all left outer, so missing lookup data leaves blank
                // columns rather than dropping the contract. An agent with several partner
                // branches or several AGT addresses appears once for each match. The address join
                // keys on the designation row's agent ID, so a row without a designation gets no
                // phone number.
                string query = @"SELECT
                                                    AACMT.ORG_ID,
                                                    AACMT.AGENT_ID,
                                                    AGT.AGENT_CODE,
                                                    AGT.AGENT_NAME,
                                                    AACMT.PARTNER_ID,
                                                    APT.PARTNER_NAME,
                                                    AACMT.CHANNEL_ID,
                                                    ADCT.CHANNEL_NAME,
                                                    AACMT.MODEL_ID,
                                                    ACMT.MODEL_NAME,
                                                    AADT.DESIGNATION_ID,
                                                    ADT.DESIGNATION_NAME,
                                                    AGT.CNIC,
                                                    AACMT.JOINING_DATE,
                                                    AGT.DOJ,
                                                    EAT.MOBILE_PHONE,
                                                    AAPBT.BRANCH_ID,
                                                    APBT.PARTNER_BRANCH_NAME,
	                                                    AACMT.CONTRACT_SENT_DATE,
	                                                    AACMT.CONTRACT_RECEIVE_DATE,
	                                                    TRUNC(SYSDATE) - TRUNC(AACMT.CONTRACT_SENT_DATE) AS PENDING_DAYS
                                                    FROM
	                                                    AM_AGENT_CHANNEL_MODEL_T AACMT
                                                    LEFT OUTER JOIN AM_AGENT_T AGT ON
	                                                    AACMT.ORG_ID = AGT.ORG_ID
	                                                    AND AACMT.AGENT_ID = AGT.AGENT_ID
                                                    LEFT OUTER JOIN AM_PARTNER_T APT ON
	                                                    AACMT.ORG_ID = APT.ORG_ID
	                                                    AND AACMT.PARTNER_ID = APT.PARTNER_ID
                                                    LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T ADCT ON
	                                                    AACMT.ORG_ID = ADCT.ORG_ID
	                                                    AND AACMT.CHANNEL_ID = ADCT.CHANNEL_ID
                                                    LEFT OUTER JOIN AM_CHANNEL_MODEL_T ACMT ON
	                                                    AACMT.ORG_ID = ACMT.ORG_ID
	                                                    AND AACMT.CHANNEL_ID = ACMT.CHANNEL_ID
	                                                    AND AACMT.MODEL_ID = ACMT.MODEL_ID
                                                    LEFT OUTER JOIN AM_AGENT_DESIGNATION_T AADT ON
	                                                    AACMT.ORG_ID = AADT.ORG_ID 
	                                                    AND AACMT.AGENT_ID =AADT.AGENT_ID
 	                                                    AND AACMT.PARTNER_ID =AADT.PARTNER_ID
	                                                    AND AACMT.CHANNEL_ID =AADT.CHANNEL_ID 
	                                                    AND AACMT.MODEL_ID =AADT.MODEL_ID
                                                    LEFT OUTER JOIN AM_DESIGNATION_T ADT ON
	                                                    AACMT.ORG_ID = ADT.ORG_ID 
	                                                    AND AADT.DESIGNATION_ID = ADT.DESIGNATION_ID
                                                    LEFT OUTER JOIN ENTITY_ADDRESS_T EAT ON
	                                                    AACMT.ORG_ID = EAT.ORG_ID 
	                                                    AND AADT.AGENT_ID = EAT.ENTITY_CODE 
	                                                    AND EAT.ENTITY_TYPE ='AGT'
                                                    LEFT OUTER JOIN AM_AGENT_PARTNER_BRANCHES_T AAPBT ON
	                                                    AACMT.ORG_ID = AAPBT.ORG_ID 
	                                                    AND AACMT.AGENT_ID = AAPBT.AGENT_ID 
	                                                    AND AACMT.PARTNER_ID = AAPBT.PARTNER_ID
                                                    LEFT OUTER JOIN AM_PARTNER_BRANCHES_T APBT ON
	                                                    AACMT.ORG_ID =APBT.ORG_ID
	                                                    AND AACMT.PARTNER_ID =APBT.PARTNER_ID 
	                                                    AND AAPBT.BRANCH_ID = APBT.PARTNER_BRANCH_ID
                                                    WHERE
	                                                    AACMT.ORG_ID = '" + EscapeSql(orgId) + @"'
	                                                    AND AACMT.CONTRACT_SENT_DATE IS NOT NULL
	                                                    AND AACMT.CONTRACT_RECEIVE_DATE IS NULL";


                DataTable tranDTL = DB.ExecuteQuery(query);
                // The single table is added under the name PendingContractsReport.
                DataSources.Add(ReportHelper.GetDataSet(tranDTL, "PendingContractsReport"));
    
                // The report path is resolved relative to this page's folder and stored in the
                // model, which ReportHelper then applies to ReportViewer1.
                Reportmodel.ReportPath = Server.MapPath("../PendingContractsReport/PendingContractsReport.rdlc");
                Reportmodel.DataSources = DataSources;
                ReportHelper.PrepareReport(Reportmodel, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                // Catches everything from the form read through the rendering, so the page shows
                // an error report instead of throwing.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }

        /// <summary>
        /// Doubles single quotes so that the organisation ID stays inside its SQL literal; null
        /// passes through unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value?.Replace("'", "''");
        }
    }
}
