/*
 * Produces the internal termination letter for one agent termination and shows it in the page's
 * ReportViewer. It reads the posted termination and organisation ids and runs a header query for
 * agent, partner, channel, model, address, line manager and termination reason. It then runs the
 * same document title query as the client letter, filtered by the request's document parameters.
 * Both tables are bound to one RDLC file, and errors are logged and written to the response.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.TerminationLetter
{
    public partial class Termination_Letter : System.Web.UI.Page
    {
        /// <summary>
        /// Runs the report build only on a non-postback request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Public, unlike the client page's version, so other code in the application can call it;
        /// it always binds to this page's ReportViewer1.
        /// </summary>
        public void PrepareReport()
        {
            try
            {
                // A missing form field makes ToString throw, and the catch block reports it.
                string TransferId = Request.Form["TerminationId"].ToString();
                string OrgId = (Request.Form["OrgId"]).ToString();
                List<ReportDataSource> reportDataSources = new List<ReportDataSource>();
                DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjForReport(Request);

                // The StringBuilder holds the header query, which has one row per termination and
                // channel-model combination; the joins appended below add agent, partner, channel,
                // model, address, city and supervisor details.
                var queryHeader = new System.Text.StringBuilder(@"SELECT AMT.ORG_ID,AGT.AGENT_CODE AS AGENT_CODE,AGTT.TERMINATION_ID, to_char(AGTT.TERMINATION_DATE,'" + DateFormats.DD_MM_YYYY + @"') AS SYSTEM_PROCESSING_DATE, ATR.TERMINATE_TYPE AS TERMINATION_TYPE, AGTT.CREATED_BY AS TERMINATION_BY, EAT.ADDRESS1 AS ADDRESS,  EAT.PHONE1 AS CONTACT_NO,AGT.AGENT_NAME,APT.PARTNER_NAME, ACT.CHANNEL_NAME as CHANNEL_NAME,CCT.CITY_NAME,ACMT.MODEL_NAME AS CHANNEL_MODEL,AAT.AGENT_NAME AS LINE_MANAGER_NAME  FROM AM_AGENT_TERMINATION_T AGTT");
                queryHeader.Append(" LEFT JOIN AM_TERMINATION_CHANNEL_MODEL_T AMT ON  AGTT.ORG_ID = AMT.ORG_ID  AND AGTT.TERMINATION_ID = AMT.TERMINATED_ID  AND AGTT.AGENT_ID = AMT.AGENT_ID");
                queryHeader.Append(" LEFT JOIN AM_AGENT_T AGT ON   AGT.AGENT_ID = AMT.AGENT_ID   AND AGT.ORG_ID = AMT.ORG_ID");
                queryHeader.Append(" LEFT JOIN AM_PARTNER_T APT ON   AMT.PARTNER_ID = APT.PARTNER_ID   AND AMT.ORG_ID = APT.ORG_ID");
                queryHeader.Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T ACT ON  AMT.CHANNEL_ID = ACT.CHANNEL_ID   AND AMT.ORG_ID = ACT.ORG_ID");
                queryHeader.Append(" LEFT JOIN AM_CHANNEL_MODEL_T ACMT ON   AMT.MODEL_ID = ACMT.MODEL_ID  AND AMT.ORG_ID = ACMT.ORG_ID   AND AMT.CHANNEL_ID = ACMT.CHANNEL_ID");
                // No serial number is filtered here, so an agent with several 'AGT' address rows
                // produces one header row per address.
                queryHeader.Append(" LEFT JOIN ENTITY_ADDRESS_T EAT ON  AMT.ORG_ID = EAT.ORG_ID   AND EAT.ENTITY_TYPE = 'AGT'  AND EAT.ENTITY_CODE = AGT.AGENT_ID");
                queryHeader.Append(" LEFT JOIN COUNTRY_CITY_T CCT ON   EAT.CITY_CODE = CCT.CITY_CODE  AND EAT.COUNTRY_CODE = CCT.COUNTRY_CODE   AND EAT.STATE_CODE = CCT.STATE_CODE");
                queryHeader.Append(" LEFT JOIN AM_AGENT_DESIGNATION_T AGDT ON  AGDT.ORG_ID = AMT.ORG_ID  AND AGDT.AGENT_ID = AMT.AGENT_ID  AND AGDT.PARTNER_ID = AMT.PARTNER_ID  AND AGDT.CHANNEL_ID = AMT.CHANNEL_ID   AND AGDT.MODEL_ID = AMT.MODEL_ID");
                // The line manager is the agent whose id is the supervisor recorded on the
                // designation row that matches the agent, partner, channel and model.
                queryHeader.Append(" LEFT JOIN AM_AGENT_T AAT ON  AGDT.ORG_ID = AAT.ORG_ID AND AGDT.SUPERVISOR_ID = AAT.AGENT_ID");
                queryHeader.Append(" LEFT JOIN AM_TERMINATION_REASON_T ATR ON  AGTT.ORG_ID=ATR.ORG_ID AND AGTT.TERMINATION_REASON=ATR.CODE");
                // The organisation filter is on the joined channel-model table rather than the
                // termination table, so a termination with no channel-model row returns no header
                // row at all.
                queryHeader.Append(" WHERE  AGTT.TERMINATION_ID='" + TransferId.Replace("'", "''") + "' AND AMT.ORG_ID = '" + OrgId.Replace("'", "''") + "'");

                DataTable headerTable = DB.ExecuteQuery(queryHeader.ToString(), docObj.GetWhereParams);

                reportDataSources.Add(ReportHelper.GetDataSet(headerTable, "TerminationLetterReport"));

                // Same title and illustration lookup as the client letter, built piece by piece;
                // the WHERE clause comes from docObj with alias "a".
                var queryHeader1 = new System.Text.StringBuilder(@"SELECT  nob6.description Agent_Title,   a.ILLUSTRATION_REF_NO   from IL_DOC_HEADER_T A");
                queryHeader1.Append(" LEFT JOIN IL_DOC_CLIENT_PERS_INFO_T C ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "c") + " AND A.CLIENT_CODE=C.CLIENT_CODE)");
                queryHeader1.Append(" LEFT OUTER JOIN  (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f ");
                queryHeader1.Append(" where p.ORG_ID=f.ORG_ID and p.APPLICATION_ID=f.APPLICATION_ID and p.SETUP_ID=f.SETUP_ID and p.SETUP_NAME='CLIENT TITLE' ) nob6 ON (nob6.ORG_ID = a.org_id AND nob6.APPLICATION_ID = '" + ProjectGlobalValues.GlobalParameterAppId + @"' AND nob6.ABBREVIATION = c.title)");
                queryHeader1.Append(DB.GetWhereFromParamWithAlias(docObj.GetWhereParams, "a"));
                DataTable headerTable1 = DB.ExecuteQuery(queryHeader1.ToString(), docObj.GetWhereParams);
                reportDataSources.Add(ReportHelper.GetDataSet(headerTable1, "TerminationLetterReport1"));
                RdlcReportModel rptParams = new RdlcReportModel();
                // The path is resolved relative to this page's folder and must point to the RDLC
                // that declares both dataset names used above.
                rptParams.ReportPath = Server.MapPath("../TerminationLetter/Termination_Letter.rdlc");
                rptParams.DataSources = reportDataSources;
                ReportHelper.PrepareReport(rptParams, this.ReportViewer1);
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
