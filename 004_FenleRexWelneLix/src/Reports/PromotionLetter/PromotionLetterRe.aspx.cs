/*
 * Renders a promotion letter for one agent level change. On the first request it takes the
 * organisation id and level change id from the posted form. It then queries that level change
 * together with the agent, channel, model, supervisor, designation descriptions and partner
 * branch. The rows reach ReportViewer1 as the only data source, and no report parameters are set.
 * Failures are logged and written to the response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Reporting.WebForms;
using System.Text;
using FenleRex.DordaTia.Utils;
using System.Data;

namespace FenleRex.WelneLix.Reports.PromotionLetter
{
    public partial class PromotionLetterRe : System.Web.UI.Page
    {
        /// <summary>
        /// The letter is built only on the initial request; postbacks skip it.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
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
                // Both OrgId and LevelChangeId must be posted. A missing field makes ToString
                // throw, and the catch block reports it.
                string OrgId = Request.Form["OrgId"].ToString();
                string levelchnageid = Request.Form["LevelChangeId"].ToString();
                List<ReportDataSource> dataSources = new List<ReportDataSource>();
            WelneLix.Models.Reports.RdlcReportModel model = new WelneLix.Models.Reports.RdlcReportModel();
                // CREATION_DATE is formatted in the query with DateFormats.DD_MON_YYYY_DASH. Agent
                // and manager names join the prefix description and the name with a space, so a
                // missing prefix leaves a leading space under Oracle's null concatenation.
                StringBuilder sb = new StringBuilder("SELECT to_char(ALCMT.CREATION_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') CREATION_DATE,ALCMT.LEVEL_CHANGE_ID,GPSDT.DESCRIPTION PREVIOUS_LEVEL,GPSDT1.DESCRIPTION NEW_LEVEL,GPSDT2.DESCRIPTION || ' ' || AGT.AGENT_NAME AGENT_NAME,AGT.AGENT_CODE,ADCT.CHANNEL_NAME,ACMT.MODEL_NAME,GPSDT3.DESCRIPTION || ' ' || AGT1.AGENT_NAME MANAGER_NAME,APBT.PARTNER_BRANCH_NAME Branch_Name FROM AM_LEVEL_CHANNEL_MODEL_T ALCMT");
                sb.Append(" LEFT JOIN AM_AGENT_LEVEL_CHANGE_T AALCT ON ALCMT.ORG_ID = AALCT.ORG_ID AND ALCMT.AGENT_ID = AALCT.AGENT_ID AND ALCMT.LEVEL_CHANGE_ID = AALCT.LEVEL_CHANGE_ID");
                sb.Append(" LEFT JOIN AM_AGENT_T AGT ON AALCT.ORG_ID = AGT.ORG_ID AND AALCT.AGENT_ID = AGT.AGENT_ID");
                sb.Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T ADCT ON ALCMT.ORG_ID = ADCT.ORG_ID AND ALCMT.CHANNEL_ID = ADCT.CHANNEL_ID");
                sb.Append(" LEFT JOIN AM_CHANNEL_MODEL_T ACMT ON ALCMT.ORG_ID = ACMT.ORG_ID AND ALCMT.CHANNEL_ID = ACMT.CHANNEL_ID AND ALCMT.MODEL_ID = ACMT.MODEL_ID");
                sb.Append(" LEFT JOIN AM_AGENT_DESIGNATION_T AGD ON ALCMT.ORG_ID = AGD.ORG_ID AND ALCMT.AGENT_ID = AGD.AGENT_ID AND ALCMT.PARTNER_ID = AGD.PARTNER_ID AND ALCMT.CHANNEL_ID = AGD.CHANNEL_ID AND ALCMT.MODEL_ID = AGD.MODEL_ID");
                sb.Append(" LEFT JOIN AM_AGENT_T AGT1 ON AGD.ORG_ID = AGT1.ORG_ID AND AGD.SUPERVISOR_ID = AGT1.AGENT_ID");
                sb.Append(" LEFT JOIN AM_DESIGNATION_T adt ON ALCMT.ORG_ID = ADT.ORG_ID AND ALCMT.PREVIOUS_LEVEL = ADT.DESIGNATION_ID");
                sb.Append(" LEFT JOIN AM_DESIGNATION_T adts ON ALCMT.ORG_ID = adts.ORG_ID AND ALCMT.NEW_LEVEL = adts.DESIGNATION_ID");
                // Previous and new level descriptions come from the DESIGNATION parameter setup
                // for application 20, matched by ABBREVIATION against the designation name. The
                // adt and adts aliases resolve PREVIOUS_LEVEL and NEW_LEVEL separately.
                sb.Append(" LEFT JOIN GEN_PARAM_SETUPHD_T GPST ON AALCT.ORG_ID = GPST.ORG_ID AND GPST.APPLICATION_ID = 20 AND GPST.SETUP_NAME = 'DESIGNATION'");
                sb.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T GPSDT ON GPST.ORG_ID = GPSDT.ORG_ID AND GPST.APPLICATION_ID = GPSDT.APPLICATION_ID AND GPST.SETUP_ID = GPSDT.SETUP_ID AND GPSDT.ABBREVIATION = ADT.DESIGNATION_NAME");
                sb.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T GPSDT1 ON GPST.ORG_ID = GPSDT1.ORG_ID AND GPST.APPLICATION_ID = GPSDT1.APPLICATION_ID AND GPST.SETUP_ID = GPSDT1.SETUP_ID AND GPSDT1.ABBREVIATION = adts.DESIGNATION_NAME");
                // Name prefixes for the agent and the supervisor are looked up in parameter setup
                // 137 by ABBREVIATION.
                sb.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T GPSDT2   ON AGT.ORG_ID = GPSDT2.ORG_ID AND AGT.PREFIX = GPSDT2.ABBREVIATION AND GPSDT2.SETUP_ID = 137");
                sb.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T GPSDT3  ON AGT1.ORG_ID = GPSDT3.ORG_ID AND AGT1.PREFIX = GPSDT3.ABBREVIATION AND GPSDT3.SETUP_ID = 137");
                sb.Append(" LEFT OUTER JOIN AM_PARTNER_T AAPT ON ALCMT.ORG_ID = AAPT.ORG_ID AND ALCMT.PARTNER_ID = AAPT.PARTNER_ID");
                // Every join is outer, so the level change row returns even without agent,
                // supervisor or branch data. An agent linked to several partner branches yields
                // one row per branch.
                sb.Append(" LEFT JOIN AM_AGENT_PARTNER_BRANCHES_T AAPBRT ON ALCMT.ORG_ID = AAPBRT.ORG_ID AND ALCMT.AGENT_ID = AAPBRT.AGENT_ID AND ALCMT.PARTNER_ID = AAPBRT.PARTNER_ID");
                sb.Append(" LEFT JOIN AM_PARTNER_BRANCHES_T APBT ON AAPBRT.ORG_ID = APBT.ORG_ID AND AAPBRT.PARTNER_ID = APBT.PARTNER_ID AND AAPBRT.BRANCH_ID = APBT.PARTNER_BRANCH_ID");
                // Rows are limited to the given org and level change id, both quote-escaped.
                sb.Append(" WHERE ALCMT.ORG_ID ='" + SqlText(OrgId) + "' AND ALCMT.LEVEL_CHANGE_ID ='" + SqlText(levelchnageid) + "'");
                DataTable dtpayresult = DB.ExecuteQuery(sb.ToString());
                // The rows are bound under the data set name DateofBData.
                dataSources.Add(CalvoVio.ReportHelper.GetDataSet(dtpayresult, "DateofBData"));
                
                model.ReportPath = Server.MapPath("../PromotionLetter/PromotionLetterRe.rdlc");
                model.DataSources = dataSources;

                CalvoVio.ReportHelper.PrepareReport(model, ReportViewer1, null);
            }
            catch (Exception Ex)
            {
                // The failure is logged first, then written to the Response in place of the
                // letter.
                LogHelper.WriteError(Ex);
                CalvoVio.ReportHelper.WriteError(Response, Ex);
            }
        }

        /// <summary>
        /// Doubles single quotes so a posted value stays inside its quoted literal; null is
        /// returned unchanged.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
