/*
 * Produces an agent reinstatement letter from a single joined query, keyed on the posted
 * ReinstateId and OrgId. On the first request, PrepareReport builds the SQL with a StringBuilder
 * and runs it. The result becomes the only data source, "Reinstatement_Letter", and the RDLC is
 * bound and rendered through ReportHelper. Unlike the other letter pages, this one passes no
 * report parameters and no organisation dataset. Failures are logged and then written to the
 * response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web.UI.HtmlControls;
using Microsoft.Reporting.WebForms;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports.ReinstatementLetter
{
    public class Reinstatement_Letter : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected ReportViewer ReportViewer1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
                this.PrepareReport();
        }

        /// <summary>
        /// The report path and the single data source must both be set on reportModel before
        /// ReportHelper.PrepareReport renders it.
        /// </summary>
        public void PrepareReport()
        {
            try
            {
                // Both fields must be posted; if either is missing, ToString on null throws and
                // the catch block handles it.
                var OrgId = Request.Form["OrgId"].ToString();
                var ReinstateId = Request.Form["ReinstateId"].ToString();

                List<ReportDataSource> reportSources = new List<ReportDataSource>();

                RdlcReportModel reportModel = new RdlcReportModel();

                DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjForReport(Request);

                // REINSTATE_DATE is formatted in the database with DateFormats.DD_MM_YYYY, so the
                // report receives a string rather than a date. The supervisor name passes through
                // initcap.
                StringBuilder sbMainQuery = new StringBuilder("SELECT AARH.ORG_ID,AARH.REINSTATE_ID,AARH.AGENT_ID,AAT.AGENT_CODE AGENT_CODE,to_char(REINSTATE_DATE,'" + DateFormats.DD_MM_YYYY + "') REINSTATE_DATE,AAT.AGENT_NAME," +
                                                                "ACMT.MODEL_NAME AS CHANNEL_MODEL,ACT.CHANNEL_NAME CHANNEL,APBT.PARTNER_BRANCH_NAME BRANCH_NAME," +
                                                                "nob3.DESCRIPTION DESIGNATION_NAME,AGT_LM.AGENT_ID SupervisorCode,initcap(agt_lm.AGENT_NAME) SupervisorName," +
                                                                "GPSDT.DESCRIPTION AS AGENT_TITLE FROM AM_AGENT_REINSTATE_HEADER_T AARH");
                sbMainQuery.Append(" LEFT JOIN AM_AGENT_T AAT ON AARH.AGENT_ID = AAT.AGENT_ID AND AARH.ORG_ID = AAT.ORG_ID");
                // The agent's PREFIX is matched against ABBREVIATION in parameter setup 137 to
                // produce AGENT_TITLE.
                sbMainQuery.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T GPSDT ON AARH.ORG_ID = GPSDT.ORG_ID AND AAT.PREFIX = GPSDT.ABBREVIATION AND GPSDT.SETUP_ID = 137");
                // The channel model rows are matched on REINSTATE_ID as well as on the agent, so
                // the query picks up the channel recorded for this reinstatement.
                sbMainQuery.Append(" LEFT JOIN AM_REINSTATE_CHANNEL_MODEL_T AMT ON AMT.AGENT_ID = AARH.AGENT_ID AND AMT.ORG_ID = AARH.ORG_ID AND AMT.REINSTATE_ID=AARH.REINSTATE_ID");
                sbMainQuery.Append(" LEFT JOIN AM_PARTNER_T APT ON APT.PARTNER_ID = AMT.PARTNER_ID AND APT.ORG_ID = AARH.ORG_ID");
                sbMainQuery.Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T ACT ON ACT.CHANNEL_ID = AMT.CHANNEL_ID AND ACT.ORG_ID = AARH.ORG_ID");
                sbMainQuery.Append(" LEFT JOIN AM_CHANNEL_MODEL_T ACMT ON ACMT.MODEL_ID = AMT.MODEL_ID AND ACMT.ORG_ID = AARH.ORG_ID AND ACMT.CHANNEL_ID=ACT.CHANNEL_ID");
                // A designation row matches only when partner, model, channel and agent all agree,
                // so a gap anywhere in that chain leaves the designation and supervisor columns
                // null.
                sbMainQuery.Append(" LEFT JOIN AM_AGENT_DESIGNATION_T AAGT ON AAGT.PARTNER_ID = APT.PARTNER_ID AND AAGT.MODEL_ID = AMT.MODEL_ID AND AAGT.ORG_ID = AARH.ORG_ID AND AAGT.CHANNEL_ID=ACT.CHANNEL_ID AND AAGT.AGENT_ID = AAT.AGENT_ID");
                // A second alias of AM_AGENT_T, agt_lm, resolves the designation's SUPERVISOR_ID
                // to the supervisor's name.
                sbMainQuery.Append(" LEFT OUTER JOIN AM_AGENT_T agt_lm ON (aagt.ORG_ID = agt_lm.ORG_ID AND aagt.SUPERVISOR_ID= agt_lm.AGENT_ID)");
                sbMainQuery.Append(" LEFT JOIN AM_DESIGNATION_T ADT ON ADT.DESIGNATION_ID = AAGT.DESIGNATION_ID AND ADT.ORG_ID = AARH.ORG_ID");
                sbMainQuery.Append(" LEFT JOIN AM_AGENT_PARTNER_BRANCHES_T AAPBT ON AAPBT.PARTNER_ID = APT.PARTNER_ID AND AAPBT.ORG_ID = AARH.ORG_ID AND AAPBT.AGENT_ID = AAT.AGENT_ID");
                sbMainQuery.Append(" LEFT JOIN AM_PARTNER_BRANCHES_T APBT ON APBT.PARTNER_BRANCH_ID=AAPBT.BRANCH_ID AND APBT.ORG_ID=AARH.ORG_ID AND APBT.PARTNER_ID = AAPBT.PARTNER_ID");
                // nob3 turns the designation name into its description from the 'DESIGNATION'
                // parameter setup, limited to application '20'.
                sbMainQuery.Append(" LEFT OUTER JOIN (SELECT p.APPLICATION_ID, p.ORG_ID, ABBREVIATION,DESCRIPTION" +
                                                            " FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f" +
                                                                " WHERE p.ORG_ID = f.ORG_ID AND p.APPLICATION_ID = f.APPLICATION_ID AND p.SETUP_ID = f.SETUP_ID" +
                                                                " AND p.SETUP_NAME = 'DESIGNATION' )" +
                                                            " nob3 ON (nob3.ORG_ID = aagt.org_id AND nob3.APPLICATION_ID = '20' AND nob3.ABBREVIATION = adt.DESIGNATION_NAME)");
                // Both filter values are quoted literals with their apostrophes doubled; this
                // WHERE clause must be appended last, after all the joins.
                sbMainQuery.Append(" WHERE AARH.REINSTATE_ID = '" + ReinstateId.Replace("'", "''") + "' and AARH.Org_id = '" + OrgId.Replace("'", "''") + "'");

                DataTable dt = DB.ExecuteQuery(sbMainQuery.ToString());

                // "Reinstatement_Letter" must match the dataset name declared in the RDLC.
                reportSources.Add(ReportHelper.GetDataSet(dt, "Reinstatement_Letter"));

                reportModel.ReportPath = Server.MapPath("../ReinstatementLetter/Reinstatement_Letter.rdlc");
                reportModel.DataSources = reportSources;
                ReportHelper.PrepareReport(reportModel, ReportViewer1);
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(this.Response, ex);
            }
        }
    }
}
