/*
 * Renders a demotion letter for one agent level change as an RDLC report. On the first request,
 * PrepareReport reads an organisation id and a level change id from the posted form and runs one
 * parameterised Oracle query. It passes the resulting table to ReportHelper under a fixed dataset
 * name, together with the .rdlc path, to fill ReportViewer1. Any exception is logged and then
 * written to the response, so the page shows no report in that case.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Reports.DemotionLetter
{
    public partial class DemotionLetterRe : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip this, so the query and report binding run only on the initial
            // request.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        [Obsolete]
        void PrepareReport()
        {
            try
            {
              
                // Both values must be present in the posted form; if either is missing, ToString
                // throws and the catch below handles it.
                string OrgId = Request.Form["OrgId"].ToString();
                string LevelChangeId = Request.Form["LevelChangeId"].ToString();


                List<ReportDataSource> DataSources = new List<ReportDataSource>();
                RdlcReportModel model = new RdlcReportModel();

                // Every join is a LEFT JOIN on the level-change row, so lookups that find nothing
                // still return the row with null columns. Old and new levels are resolved from
                // designation id to designation name, and then to the DESIGNATION setup detail
                // whose abbreviation matches that name. The name prefixes come from setup 137,
                // matched on each agent's PREFIX. Only the date format is interpolated into the
                // SQL; the ids go in as bind variables.
                string query = $@"SELECT
	to_char(ALCMT.CREATION_DATE, '{DateFormats.DD_MON_YYYY_DASH}') CREATION_DATE,
	ALCMT.LEVEL_CHANGE_ID,
	GPSDT.DESCRIPTION PREVIOUS_LEVEL,
	GPSDT1.DESCRIPTION NEW_LEVEL,
	GPSDT2.DESCRIPTION || ' ' || AGT.AGENT_NAME AGENT_NAME,
	AGT.AGENT_CODE,
	ADCT.CHANNEL_NAME,
	ACMT.MODEL_NAME,
	GPSDT3.DESCRIPTION || ' ' || AGT1.AGENT_NAME MANAGER_NAME,
	APBT.PARTNER_BRANCH_NAME Branch_Name
FROM
	AM_LEVEL_CHANNEL_MODEL_T ALCMT
LEFT JOIN AM_AGENT_LEVEL_CHANGE_T AALCT ON
	ALCMT.ORG_ID = AALCT.ORG_ID
	AND ALCMT.AGENT_ID = AALCT.AGENT_ID
	AND ALCMT.LEVEL_CHANGE_ID = AALCT.LEVEL_CHANGE_ID
LEFT JOIN AM_AGENT_T AGT ON
	AALCT.ORG_ID = AGT.ORG_ID
	AND AALCT.AGENT_ID = AGT.AGENT_ID
LEFT JOIN AM_DISTRIBUTION_CHANNEL_T ADCT ON
	ALCMT.ORG_ID = ADCT.ORG_ID
	AND ALCMT.CHANNEL_ID = ADCT.CHANNEL_ID
LEFT JOIN AM_CHANNEL_MODEL_T ACMT ON
	ALCMT.ORG_ID = ACMT.ORG_ID
	AND ALCMT.CHANNEL_ID = ACMT.CHANNEL_ID
	AND ALCMT.MODEL_ID = ACMT.MODEL_ID
LEFT JOIN AM_AGENT_DESIGNATION_T AGD ON
	ALCMT.ORG_ID = AGD.ORG_ID
	AND ALCMT.AGENT_ID = AGD.AGENT_ID
	AND ALCMT.PARTNER_ID = AGD.PARTNER_ID
	AND ALCMT.CHANNEL_ID = AGD.CHANNEL_ID
	AND ALCMT.MODEL_ID = AGD.MODEL_ID
LEFT JOIN AM_AGENT_T AGT1 ON
	AGD.ORG_ID = AGT1.ORG_ID
	AND AGD.SUPERVISOR_ID = AGT1.AGENT_ID
LEFT JOIN AM_DESIGNATION_T adt ON
	ALCMT.ORG_ID = ADT.ORG_ID
	AND ALCMT.PREVIOUS_LEVEL = ADT.DESIGNATION_ID
LEFT JOIN AM_DESIGNATION_T adts ON
	ALCMT.ORG_ID = adts.ORG_ID
	AND ALCMT.NEW_LEVEL = adts.DESIGNATION_ID
LEFT JOIN GEN_PARAM_SETUPHD_T GPST ON
	AALCT.ORG_ID = GPST.ORG_ID
	AND GPST.APPLICATION_ID = 20
	AND GPST.SETUP_NAME = 'DESIGNATION'
LEFT JOIN GEN_PARAM_SETUP_DTL_T GPSDT ON
	GPST.ORG_ID = GPSDT.ORG_ID
	AND GPST.APPLICATION_ID = GPSDT.APPLICATION_ID
	AND GPST.SETUP_ID = GPSDT.SETUP_ID
	AND GPSDT.ABBREVIATION = ADT.DESIGNATION_NAME
LEFT JOIN GEN_PARAM_SETUP_DTL_T GPSDT1 ON
	GPST.ORG_ID = GPSDT1.ORG_ID
	AND GPST.APPLICATION_ID = GPSDT1.APPLICATION_ID
	AND GPST.SETUP_ID = GPSDT1.SETUP_ID
	AND GPSDT1.ABBREVIATION = adts.DESIGNATION_NAME
LEFT JOIN GEN_PARAM_SETUP_DTL_T GPSDT2 
        ON
	AGT.ORG_ID = GPSDT2.ORG_ID
	AND AGT.PREFIX = GPSDT2.ABBREVIATION
	AND GPSDT2.SETUP_ID = 137
LEFT JOIN GEN_PARAM_SETUP_DTL_T GPSDT3 
        ON
	AGT1.ORG_ID = GPSDT3.ORG_ID
	AND AGT1.PREFIX = GPSDT3.ABBREVIATION
	AND GPSDT3.SETUP_ID = 137
LEFT OUTER JOIN AM_PARTNER_T AAPT ON
	ALCMT.ORG_ID = AAPT.ORG_ID
	AND ALCMT.PARTNER_ID = AAPT.PARTNER_ID
LEFT JOIN AM_AGENT_PARTNER_BRANCHES_T AAPBRT ON
	ALCMT.ORG_ID = AAPBRT.ORG_ID
	AND ALCMT.AGENT_ID = AAPBRT.AGENT_ID
	AND ALCMT.PARTNER_ID = AAPBRT.PARTNER_ID
LEFT JOIN AM_PARTNER_BRANCHES_T APBT ON
	AAPBRT.ORG_ID = APBT.ORG_ID
	AND AAPBRT.PARTNER_ID = APBT.PARTNER_ID
	AND AAPBRT.BRANCH_ID = APBT.PARTNER_BRANCH_ID
                            WHERE ALCMT.ORG_ID = :ORG_ID AND ALCMT.LEVEL_CHANGE_ID = :LEVEL_CHANGE_ID";

                // The parameter names match the :ORG_ID and :LEVEL_CHANGE_ID placeholders in the
                // query text.
                DataTable dt = DB.ExecuteQuery(query, new OracleParameter("ORG_ID", OrgId), new OracleParameter("LEVEL_CHANGE_ID", LevelChangeId));

                // ReportViewer binds data sources by name, so this name must match the dataset
                // declared in the .rdlc.
                DataSources.Add(ReportHelper.GetDataSet(dt, "DateofBData"));
                 // MapPath resolves this path against the folder of the current page.
                 model.ReportPath = Server.MapPath("../DemotionLetter/DemotionLetterRe.rdlc");
                model.DataSources = DataSources;
                ReportHelper.PrepareReport(model, ReportViewer1, null);
            }
            catch (System.Exception ex)
            {
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }

        }
    }
}
