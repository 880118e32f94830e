/*
 * Builds a change-of-reporting-line letter for one agent hierarchy change as an RDLC report in
 * ReportViewer1. On the first request PrepareReport takes the organisation id and change id from
 * the posted form. It assembles a single query that joins the change to the agent, the new
 * supervisor, their partner branches, channel, model and designation. The resulting table is bound
 * as the report's only data source. Failures are logged and written to the response.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.ChangeOfReportingLineLetter
{
    public partial class ChangeOfReportingLineLetter : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the initial request builds the report; postbacks do not rerun the query.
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
                // Both ids pass through long.Parse, so only integer text reaches the concatenated
                // WHERE clause. Anything else throws into the catch block.
                string orgId = long.Parse(Request.Form["OrgId"].ToString()).ToString();
                string changeId = long.Parse(Request.Form["ChangeId"].ToString()).ToString();

                List<ReportDataSource> ListDataSources = new List<ReportDataSource>();
                RdlcReportModel model = new RdlcReportModel();


                // EffectiveDate is formatted in the database with to_char and the shared
                // DD_MM_YYYY pattern, so the report receives text rather than a date.
                StringBuilder sqlBuider = new StringBuilder(@"SELECT  AGT.PREFIX AS AgentPrefix,AGT.GENDER AS AgentGender,AGT.AGENT_CODE AgentCode,AGT.AGENT_NAME AS AgentName,SPRVSR.AGENT_CODE AS NewManagerCode,SPRVSR.AGENT_NAME AS NewManagerName,AAPT.PARTNER_NAME,ADCT.CHANNEL_NAME Channel, ACMT.MODEL_NAME Model, AHCMT.CHANGE_ID,to_char(AAHCT.CHANGE_DATE,'" + DateFormats.DD_MM_YYYY + "') AS EffectiveDate,nob3.DESCRIPTION AS Designation,APBT.PARTNER_BRANCH_NAME AS BranchName,SPRAPBT.PARTNER_BRANCH_NAME AS ManagerBranchName, GPSDT.DESCRIPTION AS gender   FROM AM_HIERARCHY_CHANNEL_MODEL_T AHCMT ");
                sqlBuider.Append(" LEFT JOIN AM_AGENT_T AGT ON AHCMT.ORG_ID=AGT.ORG_ID AND AHCMT.AGENT_ID=AGT.AGENT_ID");
                // The agent table is joined twice: once for the agent whose line changes, and
                // once, through NEW_SUPERVISOR_ID, for the new manager.
                sqlBuider.Append(" LEFT JOIN AM_AGENT_T SPRVSR ON AHCMT.ORG_ID=SPRVSR.ORG_ID AND AHCMT.NEW_SUPERVISOR_ID=SPRVSR.AGENT_ID ");
                sqlBuider.Append(" LEFT OUTER JOIN AM_PARTNER_T AAPT ON AHCMT.ORG_ID = AAPT.ORG_ID AND AHCMT.PARTNER_ID = AAPT.PARTNER_ID ");
                sqlBuider.Append(" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T ADCT ON AHCMT.ORG_ID=ADCT.ORG_ID AND AHCMT.CHANNEL_ID=ADCT.CHANNEL_ID ");
                sqlBuider.Append(" LEFT OUTER JOIN AM_CHANNEL_MODEL_T ACMT ON AHCMT.ORG_ID=ACMT.ORG_ID AND AHCMT.CHANNEL_ID=ACMT.CHANNEL_ID AND AHCMT.MODEL_ID=ACMT.MODEL_ID ");
                // This is the only inner join, so a hierarchy row with no matching change record
                // yields no output.
                sqlBuider.Append(" INNER JOIN AM_AGENT_HIERARCHY_CHANGE_T AAHCT ON AHCMT.ORG_ID=AAHCT.ORG_ID AND AHCMT.CHANGE_ID=AAHCT.CHANGE_ID ");
                sqlBuider.Append(" LEFT JOIN AM_AGENT_DESIGNATION_T AADT ON AHCMT.ORG_ID = AADT.ORG_ID AND AHCMT.AGENT_ID=AADT.AGENT_ID AND AHCMT.PARTNER_ID = AADT.PARTNER_ID AND AHCMT.CHANNEL_ID = AADT.CHANNEL_ID AND AHCMT.MODEL_ID = AADT.MODEL_ID ");
                sqlBuider.Append(" LEFT JOIN AM_DESIGNATION_T ADT ON AADT.ORG_ID=ADT.ORG_ID AND AADT.DESIGNATION_ID=ADT.DESIGNATION_ID ");
                sqlBuider.Append(" LEFT JOIN AM_AGENT_PARTNER_BRANCHES_T AAPBRT ON AHCMT.ORG_ID=AAPBRT.ORG_ID AND AHCMT.AGENT_ID=AAPBRT.AGENT_ID AND AHCMT.PARTNER_ID=AAPBRT.PARTNER_ID ");
                sqlBuider.Append(" LEFT JOIN AM_PARTNER_BRANCHES_T APBT ON AAPBRT.ORG_ID=APBT.ORG_ID AND AAPBRT.PARTNER_ID=APBT.PARTNER_ID AND AAPBRT.BRANCH_ID=APBT.PARTNER_BRANCH_ID ");
                // The new supervisor's branch is found the same way as the agent's, through the
                // supervisor's own partner-branch link for the same partner.
                sqlBuider.Append(" LEFT JOIN AM_AGENT_PARTNER_BRANCHES_T SPRPBRT ON AHCMT.ORG_ID=SPRPBRT.ORG_ID AND AHCMT.NEW_SUPERVISOR_ID=SPRPBRT.AGENT_ID AND AHCMT.PARTNER_ID=SPRPBRT.PARTNER_ID ");
                sqlBuider.Append(" LEFT JOIN AM_PARTNER_BRANCHES_T SPRAPBT ON SPRPBRT.ORG_ID=SPRAPBT.ORG_ID AND SPRPBRT.PARTNER_ID=SPRAPBT.PARTNER_ID AND SPRPBRT.BRANCH_ID=SPRAPBT.PARTNER_BRANCH_ID");
                // The agent's prefix is matched against the abbreviations of parameter setup 137
                // to fill the gender column.
                sqlBuider.Append("  LEFT JOIN GEN_PARAM_SETUP_DTL_T GPSDT ON AHCMT.ORG_ID = GPSDT.ORG_ID AND AGT.PREFIX = GPSDT.ABBREVIATION AND GPSDT.SETUP_ID = 137");
                // Designation names are translated to descriptions from the parameter setup named
                // 'DESIGNATION' under application '20'.
                sqlBuider.Append("  LEFT OUTER JOIN (SELECT p.APPLICATION_ID,p.ORG_ID,ABBREVIATION,DESCRIPTION FROM GEN_PARAM_SETUPHD_T p, GEN_PARAM_SETUP_DTL_T f WHERE p.ORG_ID = f.ORG_ID AND p.APPLICATION_ID = f.APPLICATION_ID AND p.SETUP_ID = f.SETUP_ID AND p.SETUP_NAME = 'DESIGNATION' ) nob3 ON (nob3.ORG_ID = aadt.org_id AND nob3.APPLICATION_ID = '20' AND nob3.ABBREVIATION = adt.DESIGNATION_NAME)");
                // Filtering on AADT.ORG_ID in WHERE drops rows that found no agent designation,
                // even though that join is a left join.
                sqlBuider.Append(" WHERE AADT.ORG_ID = " + orgId + " AND AAHCT.CHANGE_ID = " + changeId);
                DataTable tableEmployeeId = DB.ExecuteQuery(sqlBuider.ToString());
                // The dataset name ties this table to the report definition's data set.
                ListDataSources.Add(ReportHelper.GetDataSet(tableEmployeeId, "ChangeOfReportingLineLetter"));
                
                model.ReportPath = Server.MapPath("../ChangeOfReportingLineLetter/ChangeOfReportingLineLetter.rdlc");
                model.DataSources = ListDataSources;

                // The model carries no report parameters, so the report draws everything from this
                // single table.
                ReportHelper.PrepareReport(model, this.ReportViewer1, null);
            }
            catch (Exception ex)
            {
                // The error is logged first and then reported to the caller through the response.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }


    }
}
