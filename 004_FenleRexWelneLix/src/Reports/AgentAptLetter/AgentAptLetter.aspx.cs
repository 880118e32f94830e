/*
 * Renders an appointment letter for one agent, partner, channel and model posted from a form. On a
 * request that is not a postback of this page, PrepareReport builds a detail query over the
 * agent's designation record. That query joins the agent, supervisor, partner, channel, model,
 * joining date, designation text and partner branch. A second query reads the organisation header
 * and logo. Both results become named report datasets, and the organisation table goes through
 * ReportsService.SetImagePath before its ImageData value is passed as ImagePath.
 * ReportHelper.PrepareReport then loads AgentAptLetter.rdlc into the viewer, and any failure is
 * logged and written to the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Reporting.WebForms;
using Newtonsoft.Json;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using System.Text;

namespace FenleRex.WelneLix.Reports.AgentAptLetter
{
    public partial class AgentAptLetter : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only when this request is not a postback of this page, since the inputs come
            // from the posted form.
            if (!this.Page.IsPostBack)
            {
                PrepareReport();
            }
        }
        /// Change Status:: 21-May-2022 Add logo in report header
        [Obsolete]
        private void PrepareReport()
        {
            try
            {
                List<ReportDataSource> dataSourceList = new List<ReportDataSource>();
                // All four fields are required: a missing key makes ToString throw
                // NullReferenceException, which ends in the catch block. The form key is spelled
                // Channal.
                String AgentCode = Request.Form["Agent"].ToString();
                String PartnerId = Request.Form["Partner"].ToString();
                String ChannalId = Request.Form["Channal"].ToString();
                String ModelId = Request.Form["Model"].ToString();


                RdlcReportModel rptData = new RdlcReportModel();

                // The organisation row is chosen by a literal org_id rather than a posted value,
                // so every letter carries the same header.
                StringBuilder sqlLogo = new StringBuilder(@" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                sqlLogo.Append(@" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = 5 ");


                // Each posted value is placed in a quoted SQL literal with its single quotes
                // doubled, so an agent code A'1 becomes 'A''1'. The supervisor comes from a second
                // join on AM_AGENT_T through SUPERVISOR_ID, and the designation text comes from
                // the DESIGNATION parameter setup. The branch join matches on organisation and
                // partner only, so a partner with several branches yields one row per branch.
                string sql = @"SELECT
 					GPSDT.DESCRIPTION DataColumn2,
					agt.AGENT_CODE AgCode,
					agt.AGENT_NAME AgentName,
					AGT_LM.AGENT_ID SupervisorCode,
                    initcap(agt_lm.AGENT_NAME) SupervisorName,
					a.PARTNER_ID,
					agt_partner.PARTNER_NAME,
					a.CHANNEL_ID,
					adc.CHANNEL_NAME Channel,
					a.MODEL_ID,
					acm.MODEL_NAME Model,
					to_char(aacmt.JOINING_DATE,'dd-mm-yyyy') JoiningDate,
					nob3.DESCRIPTION Design,
					pt_branch.PARTNER_BRANCH_NAME BranchName
                FROM
					                AM_AGENT_DESIGNATION_T a 
                LEFT OUTER JOIN AM_AGENT_T agt ON (a.ORG_ID = agt.ORG_ID AND a.AGENT_ID = agt.AGENT_ID)
                LEFT OUTER JOIN AM_AGENT_T agt_lm ON (a.ORG_ID = agt_lm.ORG_ID AND a.SUPERVISOR_ID= agt_lm.AGENT_ID)
                LEFT JOIN GEN_PARAM_SETUP_DTL_T GPSDT ON a.ORG_ID = GPSDT.ORG_ID AND AGT.PREFIX = GPSDT.ABBREVIATION AND GPSDT.SETUP_ID = 137
                LEFT OUTER JOIN AM_PARTNER_T agt_partner ON (a.ORG_ID = agt_partner.ORG_ID AND a.PARTNER_ID = agt_partner.PARTNER_ID)
                LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T adc ON (a.ORG_ID = adc.ORG_ID AND a.CHANNEL_ID = adc.CHANNEL_ID )
                LEFT OUTER JOIN AM_CHANNEL_MODEL_T acm ON (a.ORG_ID = acm.ORG_ID AND a.CHANNEL_ID = acm.CHANNEL_ID AND a.MODEL_ID = acm.MODEL_ID )
                LEFT OUTER JOIN AM_AGENT_CHANNEL_MODEL_T aacmt ON (a.ORG_ID = aacmt.ORG_ID and a.AGENT_ID = aacmt.AGENT_ID and a.PARTNER_ID = aacmt.PARTNER_ID and a.CHANNEL_ID = aacmt.CHANNEL_ID and a.MODEL_ID = aacmt.MODEL_ID)  
                LEFT OUTER JOIN AM_DESIGNATION_T adt ON (a.ORG_ID = adt.ORG_ID AND a.DESIGNATION_ID = adt.DESIGNATION_ID)
                LEFT OUTER JOIN (
						SELECT
							p.APPLICATION_ID,
							p.ORG_ID,
							ABBREVIATION,
							DESCRIPTION
						FROM
							GEN_PARAM_SETUPHD_T p,
							GEN_PARAM_SETUP_DTL_T f
						WHERE
							p.ORG_ID = f.ORG_ID
							AND p.APPLICATION_ID = f.APPLICATION_ID
							AND p.SETUP_ID = f.SETUP_ID
							AND p.SETUP_NAME = 'DESIGNATION' ) nob3 ON
						(nob3.ORG_ID = a.org_id
							AND nob3.APPLICATION_ID = '" + 20 + @"'
							AND nob3.ABBREVIATION = adt.DESIGNATION_NAME)
                LEFT OUTER JOIN AM_PARTNER_BRANCHES_T pt_branch ON (
                a.ORG_ID = PT_BRANCH.ORG_ID 
                AND a.PARTNER_ID = PT_BRANCH.partner_Id
                )
				WHERE
				a.AGENT_ID = '" + AgentCode.Replace("'", "''") + "'" +
                "\nAND a.PARTNER_ID = '" + PartnerId.Replace("'", "''") + @"'  
				AND a.CHANNEL_ID = '" + ChannalId.Replace("'", "''") + @"' 
				AND a.MODEL_ID = '" + ModelId.Replace("'", "''") + "'";

                // Despite its name, dtOrgDataSet holds the agent detail rows and is bound as
                // AgentAgtLetter; the organisation rows are in dtOrgSet.
                DataTable dtOrgDataSet = DB.ExecuteQuery(sql);
                dataSourceList.Add(ReportHelper.GetDataSet(dtOrgDataSet, "AgentAgtLetter"));
                // The null is cast to OracleParameter[] so the call resolves to the overload that
                // takes a parameter array, with no parameters given.
                DataTable dtOrgSet = DB.ExecuteQuery(sqlLogo.ToString(), (Oracle.ManagedDataAccess.Client.OracleParameter[])null);
                dataSourceList.Add(ReportHelper.GetDataSet(dtOrgSet, "ORG_DATASET"));

                // SetImagePath handles the organisation table before its ImageData value is read.
                // Rows[0] needs at least one organisation row, or the IndexOutOfRangeException
                // goes to the catch block.
                ReportsService.SetImagePath(dtOrgSet);
                List<ReportParameter> parameters = new List<ReportParameter>();
                parameters.Add(new ReportParameter("ImagePath", dtOrgSet.Rows[0]["ImageData"].ToString()));

                // Server.MapPath resolves the relative path against this page's folder.
                rptData.ReportPath = Server.MapPath("../AgentAptLetter/AgentAptLetter.rdlc");
                rptData.DataSources = dataSourceList;
                rptData.ReportParameters = parameters.ToArray();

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
