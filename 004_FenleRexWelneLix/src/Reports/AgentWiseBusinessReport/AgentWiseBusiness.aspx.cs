/*
 * Renders an agent-wise summary of submitted and issued documents. On requests that are not
 * postbacks of this page, PrepareReport builds a DocumentHeaderModelILAS from the request through
 * DocHeaderUtilityILAS.GetDocObjForReport. It then runs an aggregate query over document headers
 * together with that model's GetWhereParams. The result is bound as the AgentwiseDT dataset of
 * AgentWiseBusiness.rdlc, and errors are logged and written to the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Reporting.WebForms;
using Newtonsoft.Json;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.AgentWiseBusinessReport
{
    public partial class AgentWiseBusiness : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only when this request is not a postback of this page, so postbacks do not
            // repeat the aggregate query.
            if (!this.Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        public void PrepareReport()
        {
            try
            {
                List<ReportDataSource> dataSourceList = new List<ReportDataSource>();               
                // The model is built from the incoming request. Only its GetWhereParams is used,
                // as the parameter set passed to ExecuteQuery with the query text.
                DocumentHeaderModelILAS objDocHdr =  DocHeaderUtilityILAS.GetDocObjForReport(Request);
                // DBSyntax.NVL supplies the null-replacement function name spliced into the text.
                // Rows are grouped by agent, partner, channel, model, branch and also
                // DOCUMENT_TYPE, so one agent gets a row per document type. Example: an agent has
                // three unposted type Q documents of 100, 200 and 300, plus two posted documents
                // of another type worth 50 each. The Q row shows SUBMISSION_COUNT 3,
                // SUBMISSION_AMOUNT 600 and zero issuance. The other row shows zero submission,
                // ISSUANCE_COUNT 2 and ISSUANCE_AMOUNT 100. A posted Q document counts in both
                // submission and issuance.
                string سqry = @"SELECT

	                                            AGT.AGENT_CODE,
	                                            AGT.AGENT_NAME,
	                                            IDHT.PARTNER_ID,
	                                            IDHT.CHANNEL_ID,
	                                            IDHT.MODEL_ID,
	                                            apt.PARTNER_NAME,
	                                            adct.CHANNEL_NAME,
	                                            ACMT.MODEL_NAME,
	                                            APBT.PARTNER_BRANCH_NAME AS BRANCH_NAME,
	
	
	                                            " + DBSyntax.NVL + @"(COUNT(CASE WHEN IDHT.DOCUMENT_TYPE = 'Q' THEN IDHT.DOCUMENT_TYPE END), 0) AS SUBMISSION_COUNT,
	                                            " + DBSyntax.NVL + @"(CASE WHEN IDHT.DOCUMENT_TYPE = 'Q' THEN SUM(IDHT.BASIC_CONTRIBUTION) END, 0) AS SUBMISSION_AMOUNT ,
	                                            " + DBSyntax.NVL + @"(COUNT(CASE WHEN IDHT.POSTING_TAG = 'Y' THEN IDHT.POSTING_TAG END), 0) AS ISSUANCE_COUNT,
	                                            " + DBSyntax.NVL + @"(SUM(CASE WHEN IDHT.POSTING_TAG = 'Y' THEN IDHT.BASIC_CONTRIBUTION END), 0) AS ISSUANCE_AMOUNT
	
                                            FROM
	                                               IL_DOC_HEADER_T IDHT
                                            LEFT JOIN AM_AGENT_T AGT ON
                                                   IDHT.ORG_ID = AGT.ORG_ID
                                                   AND IDHT.AGENT_ID = AGT.AGENT_ID

                                             LEFT JOIN AM_DISTRIBUTION_CHANNEL_T adct ON
                                              (ADCT.ORG_ID=IDHT.ORG_ID AND ADCT.CHANNEL_ID=IDHT.CHANNEL_ID)
  
				                              LEFT JOIN AM_PARTNER_T apt  ON
				                              (apt.ORG_ID =IDHT.ORG_ID AND apt.PARTNER_ID =IDHT.PARTNER_ID)
  
				                              LEFT JOIN AM_CHANNEL_MODEL_T acmt ON
				                              (acmt.ORG_ID=IDHT.ORG_ID AND acmt.CHANNEL_ID=IDHT.CHANNEL_ID AND acmt.MODEL_ID=IDHT.MODEL_ID)
  
				                              LEFT JOIN
				                              AM_PARTNER_BRANCHES_T APBT ON 
				                              IDHT.PARTNER_BRANCH_ID = APBT.PARTNER_BRANCH_ID 
				                              AND IDHT.ORG_ID = APBT.ORG_ID 
				                              AND IDHT.PARTNER_ID = APBT.PARTNER_ID

                                            GROUP BY
	                                            agt.AGENT_CODE,
	                                            agt.AGENT_NAME,
	                                            DOCUMENT_TYPE,
	                                            IDHT.PARTNER_ID,
	                                            IDHT.MODEL_ID,
	                                            IDHT.CHANNEL_ID,
	                                            apt.PARTNER_NAME,
	                                            adct.CHANNEL_NAME,
	                                            ACMT.MODEL_NAME,
	                                            APBT.PARTNER_BRANCH_NAME
                                                ";

                // The dataset name AgentwiseDT is the name the report definition binds to, so it
                // changes together with the .rdlc file.
                DataTable AgentwiseDT = DB.ExecuteQuery(سqry,objDocHdr.GetWhereParams);
                dataSourceList.Add(ReportHelper.GetDataSet(AgentwiseDT, "AgentwiseDT"));
                RdlcReportModel rptData = new RdlcReportModel();
                rptData.ReportPath = Server.MapPath("../AgentWiseBusinessReport/AgentWiseBusiness.rdlc");
                rptData.DataSources = dataSourceList;
                ReportHelper.PrepareReport(rptData, this.ReportViewer1);
            }
            catch (Exception ex)
            {
                // Errors are logged and also written to the response in place of the report.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
