/*
 * Builds one of several agency-management RDLC reports from form fields posted to the page and
 * shows it in ReportViewer1. On first load PrepareReport reads the posted filters and turns each
 * chosen one into a quoted SQL fragment. It then calls the Get...ReportQuery builder picked by the
 * ReportParam code, which appends those fragments to a fixed SELECT. The result and an
 * organization header row are run through DB.ExecuteQuery and bound to the viewer as named data
 * sources, together with display parameters. Only the date fragment opens a WHERE clause, so every
 * builder that takes it falls back to WHERE 1=1 when it is empty and can then append the AND
 * fragments.
 */
using DevExpress.Office.Utils;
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
using FenleRex.BelvaVia.Models;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.AgencyManagment.Report.AMReportParameter
{
    public partial class AMReport : System.Web.UI.Page
    {
        readonly ReportZipService ReportService = new ReportZipService();
        /// <summary>
        /// Runs the report only when the request is not a postback of this page, so postbacks do
        /// not re-read the form or run the queries again.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }
        /// <summary>
        /// Reads the posted filters, builds the filter fragments, and picks the report file, query
        /// and parameters from ReportParam. It then hands the model to ReportHelper.PrepareReport.
        /// Any exception from a missing field, a bad agent id, a failed query or a missing
        /// organization row ends in the catch block, so no partial report is bound.
        /// </summary>
        public void PrepareReport()
        {
            try
            {
                // Collects the report's data sources: the report's own rows first, then the
                // organization header table under ORG_DATASET.
                List<ReportDataSource> dataSource = new List<ReportDataSource>();
                RdlcReportModel dataModel = new RdlcReportModel();
                // Display parameters for the report; each branch below adds only the names its
                // report definition uses.
                List<ReportParameter> rptParams = new List<ReportParameter>();

                // Request.Form returns null for a field that was not posted, and ToString on it
                // throws, so the calling form must post every field below, even as an empty
                // string.
                string ReportParam = Request.Form["ReportParam"].ToString();
                string Status = Request.Form["Status"].ToString();
                string StatusName = Request.Form["StatusName"].ToString();
                string Channel = Request.Form["Channel"].ToString();
                string ChannelName = Request.Form["ChannelName"].ToString();
                string Model = Request.Form["Model"].ToString();
                string ModelName = Request.Form["ModelName"].ToString();
                string Agent = Request.Form["Agent"].ToString();
                string AgentName = Request.Form["AgentName"].ToString();
                // Stays empty when no agent is posted, becomes the padded code for a single agent,
                // or keeps the value "All".
                string AgentWithCode = "";
                string Partner = Request.Form["Partner"].ToString();
                string PartnerName = Request.Form["PartnerName"].ToString();
                string PartnerBranch = Request.Form["PartnerBranch"].ToString();
                string PartnerBranchName = Request.Form["PartnerBranchName"].ToString();
                string DateFrom = Request.Form["DateFrom"].ToString();
                string DateTo = Request.Form["DateTo"].ToString();
                string OrgId = Request.Form["OrgId"].ToString();

                // Passed to every query builder.
                string query_UAL = "";

                // Each fragment stays empty when its filter is not chosen. The date fragment
                // starts with " WHERE" and all others start with " AND", so the builders append
                // the date fragment first.
                string WHEREDateFrom = "";
                string WHEREChannel = "";
                string WHEREModel = "";
                string WHEREPartner = "";
                string WHEREPartnerBranch = "";
                string WHEREAgent = "";

                // Both ends of the range are required; a single date posted alone applies no date
                // filter at all.
                if (!string.IsNullOrEmpty(DateFrom) && !string.IsNullOrEmpty(DateTo))
                {
                    // AJS and PC read from the agent channel model table aliased AACMT, so their
                    // date filter uses that table's creation date; every other report reads the
                    // document header IDHT.
                    if (ReportParam == "AJS" || ReportParam == "PC")
                    {
                        // The lowercased, quote-escaped date text is compared as a string literal,
                        // so the database must convert it with its own date handling. TRUNC drops
                        // the time, so a row created late on the DateTo day still falls inside the
                        // inclusive BETWEEN.
                        WHEREDateFrom = " WHERE TRUNC(AACMT.CREATION_DATE) BETWEEN '" + EscapeSql(DateFrom.ToLower()) + "' AND '" + EscapeSql(DateTo.ToLower()) + "'";
                    }
                    else
                    {
                        WHEREDateFrom = " WHERE TRUNC(IDHT.CREATION_DATE) BETWEEN '" + EscapeSql(DateFrom.ToLower()) + "' AND '" + EscapeSql(DateTo.ToLower()) + "'";
                    }
                }
                // "All" means no channel filter, the same as an empty value.
                if (!string.IsNullOrEmpty(Channel) && Channel != "All")
                {
                    // Only AJS gets the AACMT alias here; AH and PC receive the IDHT form and
                    // rewrite the alias inside their own builders.
                    if (ReportParam == "AJS")
                    {
                        WHEREChannel = " AND AACMT.CHANNEL_ID = '" + EscapeSql(Channel) + "'";
                    }
                    else
                    {
                        WHEREChannel = " AND IDHT.CHANNEL_ID = '" + EscapeSql(Channel) + "'";
                    }
                }
                // Model follows the same rule as Channel: empty or "All" applies no filter, and
                // AJS uses the AACMT alias.
                if (!string.IsNullOrEmpty(Model) && Model != "All")
                {
                    if (ReportParam == "AJS")
                    {
                        WHEREModel = " AND AACMT.Model_ID = '" + EscapeSql(Model) + "'";
                    }
                    else
                    {
                        WHEREModel = " AND IDHT.Model_ID = '" + EscapeSql(Model) + "'";
                    }
                }
                // Always written with the IDHT alias; GetAHReportQuery and GetPCReportQuery
                // replace it before use.
                if (!string.IsNullOrEmpty(Partner) && Partner != "All")
                {
                    WHEREPartner = " AND IDHT.PARTNER_ID = '" + EscapeSql(Partner) + "'";
                }
                // An empty Agent sets nothing, so AgentWithCode stays empty and no agent filter is
                // applied.
                if (!string.IsNullOrEmpty(Agent))
                {
                    if (Agent != "All")
                    {
                        // Convert.ToInt32 throws on text that is not an integer, which ends in the
                        // catch block. For example, "42" becomes 42, "D5" pads it to "00042", and
                        // AgentWithCode becomes "AGT-00042".
                        int agentCode = Convert.ToInt32(Agent);
                        AgentWithCode = "AGT-" + agentCode.ToString("D5");
                        // The raw Agent text is placed in the fragment as posted; it only reaches
                        // this line after Convert.ToInt32 has accepted it as an integer.
                        WHEREAgent = " AND IDHT.AGENT_ID = '" + Agent + "'";
                    }
                    else
                    {
                        // Passes "All" through unchanged, so the AgentCode parameter shows "All"
                        // instead of a code.
                        AgentWithCode = Agent;
                    }
                }
                // A partner branch filter with the IDHT alias; GetAHReportQuery rewrites it to
                // APBT.
                if (!string.IsNullOrEmpty(PartnerBranch) && PartnerBranch != "All")
                {
                    WHEREPartnerBranch = " AND IDHT.PARTNER_BRANCH_ID = '" + EscapeSql(PartnerBranch) + "'";
                }

                DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjForReport(Request);
                var headerParams = new Dictionary<string, ReportQueryModel>();
                RdlcReportModel dataModelo = new RdlcReportModel();
                string _factoryName = "";
                string param = ReportParam;

                // Each branch follows the same order: set the report file, run its query, fetch
                // the organization header, set the image path, then add parameters. A ReportParam
                // that matches no branch leaves dataModelo without a path or data sources.
                if (ReportParam == "BWB")
                {
                    // Server.MapPath resolves the relative path against this page's folder, so the
                    // report file has to stay one folder up under AgencyManagement.
                    dataModelo.ReportPath = Server.MapPath("../AgencyManagement/Branch_Wise_Bussiness.rdlc");
                    // Branch-wise business uses the channel, model, partner, branch and date
                    // fragments; the agent fragment is not passed.
                    DataTable Sp_BWBData = FenleRex.DordaTia.Utils.DB.ExecuteQuery(GetBWBReportQuery(query_UAL, Status, WHEREChannel, WHEREModel, WHEREPartner, WHEREPartnerBranch, WHEREDateFrom));
                    // The name given here is the dataset name the report definition binds to, so
                    // renaming either side breaks the binding.
                    dataSource.Add(ReportHelper.GetDataSet(Sp_BWBData, "AMReport"));
                    // Fetches the logo and contact details for the posted OrgId. The ImagePath
                    // parameter below reads Rows[0], so OrgId must match an organization row or
                    // the indexer throws.
                    DataTable headerData = FenleRex.DordaTia.Utils.DB.ExecuteQuery(query_logo(OrgId));
                    dataSource.Add(ReportHelper.GetDataSet(headerData, "ORG_DATASET"));
                    // ImageData is not among the columns query_logo selects, so the ImagePath
                    // value read below depends on this call having run on headerData first.
                    ReportsService.SetImagePath(headerData);
                    dataModelo.DataSources = dataSource;
                    // Parameters carry the posted display names, not the ids used in the filters.
                    // Each name must be declared as a parameter in the report definition.
                    rptParams.Add(new ReportParameter("DateFrom", DateFrom));
                    rptParams.Add(new ReportParameter("DateTo", DateTo));
                    rptParams.Add(new ReportParameter("ChannelName", ChannelName));
                    rptParams.Add(new ReportParameter("PartnerName", PartnerName));
                    rptParams.Add(new ReportParameter("ModelName", ModelName));
                    rptParams.Add(new ReportParameter("PartnerBranchName", PartnerBranchName));
                    rptParams.Add(new ReportParameter("ImagePath", headerData.Rows[0]["ImageData"].ToString()));
                }


                else if (ReportParam == "CD")
                {
                    // Commission detail uses channel, model, partner and date; GetCDReportQuery
                    // moves the date filter onto the commission transaction date.
                    dataModelo.ReportPath = Server.MapPath("../AgencyManagement/Commission_Detail.rdlc");

                    DataTable Sp_CDData = FenleRex.DordaTia.Utils.DB.ExecuteQuery(GetCDReportQuery(query_UAL, Status, WHEREChannel, WHEREModel, WHEREPartner, WHEREDateFrom));
                    dataSource.Add(ReportHelper.GetDataSet(Sp_CDData, "AMReport"));
                    DataTable headerData = FenleRex.DordaTia.Utils.DB.ExecuteQuery(query_logo(OrgId));
                    dataSource.Add(ReportHelper.GetDataSet(headerData, "ORG_DATASET"));
                    ReportsService.SetImagePath(headerData);
                    dataModelo.DataSources = dataSource;
                    rptParams.Add(new ReportParameter("DateFrom", DateFrom));
                    rptParams.Add(new ReportParameter("DateTo", DateTo));
                    rptParams.Add(new ReportParameter("ImagePath", headerData.Rows[0]["ImageData"].ToString()));
                    rptParams.Add(new ReportParameter("ChannelName", ChannelName));
                    rptParams.Add(new ReportParameter("ModelName", ModelName));
                    rptParams.Add(new ReportParameter("PartnerName", PartnerName));
                }
                else if (ReportParam == "BWCC")
                {
                    // Branch-wise commission circulation filters by agent, partner, branch and
                    // date, and takes no channel or model filter.
                    dataModelo.ReportPath = Server.MapPath("../AgencyManagement/Branch_Wise_Commission_Circulation.rdlc");
                    DataTable Sp_BWCCData = FenleRex.DordaTia.Utils.DB.ExecuteQuery(GetBWCCReportQuery(query_UAL, WHEREAgent, WHEREPartner, WHEREPartnerBranch, WHEREDateFrom));
                    dataSource.Add(ReportHelper.GetDataSet(Sp_BWCCData, "AMReport"));
                    DataTable headerData = FenleRex.DordaTia.Utils.DB.ExecuteQuery(query_logo(OrgId));
                    dataSource.Add(ReportHelper.GetDataSet(headerData, "ORG_DATASET"));
                    ReportsService.SetImagePath(headerData);
                    dataModelo.DataSources = dataSource;
                    rptParams.Add(new ReportParameter("DateFrom", DateFrom));
                    rptParams.Add(new ReportParameter("DateTo", DateTo));
                    rptParams.Add(new ReportParameter("ImagePath", headerData.Rows[0]["ImageData"].ToString()));
                }
                else if (ReportParam == "AWB")
                {
                    // Agent-wise business is the only report that receives every fragment,
                    // including the agent one.
                    dataModelo.ReportPath = Server.MapPath("../AgencyManagement/AgentWiseBusiness.rdlc");
                    DataTable Sp_AWBData = FenleRex.DordaTia.Utils.DB.ExecuteQuery(GetAWBReportQuery(query_UAL, WHEREChannel, WHEREModel, WHEREPartner, WHEREPartnerBranch, WHEREAgent, WHEREDateFrom));
                    dataSource.Add(ReportHelper.GetDataSet(Sp_AWBData, "AMReport"));
                    DataTable headerData = FenleRex.DordaTia.Utils.DB.ExecuteQuery(query_logo(OrgId));
                    dataSource.Add(ReportHelper.GetDataSet(headerData, "ORG_DATASET"));
                    ReportsService.SetImagePath(headerData);
                    dataModelo.DataSources = dataSource;
                    rptParams.Add(new ReportParameter("DateFrom", DateFrom));
                    rptParams.Add(new ReportParameter("DateTo", DateTo));
                    // The report's Branch parameter is filled from PartnerBranchName.
                    rptParams.Add(new ReportParameter("Branch", PartnerBranchName));
                    rptParams.Add(new ReportParameter("ChannelName", ChannelName));
                    rptParams.Add(new ReportParameter("ModelName", ModelName));
                    // Carries the padded agent code, "All", or an empty string, depending on the
                    // posted Agent value.
                    rptParams.Add(new ReportParameter("AgentCode", AgentWithCode));
                    rptParams.Add(new ReportParameter("ImagePath", headerData.Rows[0]["ImageData"].ToString()));
                }
                else if (ReportParam == "PWB")
                {
                    // Plan-wise business runs a fixed query with no filters and binds it under the
                    // PlanWiseBusinessReport dataset name; only ImagePath is passed as a
                    // parameter.
                    dataModelo.ReportPath = Server.MapPath("../PlanWiseBusinessReport/PlanWiseBusinessReport.rdlc");
                    DataTable Sp_PWBData = FenleRex.DordaTia.Utils.DB.ExecuteQuery("Select * from dual");
                    dataSource.Add(ReportHelper.GetDataSet(Sp_PWBData, "PlanWiseBusinessReport"));
                    DataTable headerData = FenleRex.DordaTia.Utils.DB.ExecuteQuery(query_logo(OrgId));
                    dataSource.Add(ReportHelper.GetDataSet(headerData, "ORG_DATASET"));
                    ReportsService.SetImagePath(headerData);
                    dataModelo.DataSources = dataSource;
                    rptParams.Add(new ReportParameter("ImagePath", headerData.Rows[0]["ImageData"].ToString()));
                }

                else if (ReportParam == "AJS")
                {
                    // Joining and separation reads agent channel model rows; OrgId is passed so
                    // the builder can restrict rows to the posted organization.
                    dataModelo.ReportPath = Server.MapPath("../AgencyManagement/AgentJoiningAndSepration.rdlc");
                    DataTable Sp_AJSData = FenleRex.DordaTia.Utils.DB.ExecuteQuery(GetAJSReportQuery(query_UAL, WHEREChannel, WHEREModel, WHEREDateFrom, OrgId));
                    dataSource.Add(ReportHelper.GetDataSet(Sp_AJSData, "AMReport"));
                    DataTable headerData = FenleRex.DordaTia.Utils.DB.ExecuteQuery(query_logo(OrgId));
                    dataSource.Add(ReportHelper.GetDataSet(headerData, "ORG_DATASET"));
                    ReportsService.SetImagePath(headerData);
                    dataModelo.DataSources = dataSource;
                    rptParams.Add(new ReportParameter("DateFrom", DateFrom));
                    rptParams.Add(new ReportParameter("DateTo", DateTo));
                    rptParams.Add(new ReportParameter("ChannelName", ChannelName));
                    rptParams.Add(new ReportParameter("ModelName", ModelName));
                    // A fixed label for the report header, not taken from the form.
                    rptParams.Add(new ReportParameter("AgentType", "Joining / Sepration"));
                    rptParams.Add(new ReportParameter("ImagePath", headerData.Rows[0]["ImageData"].ToString()));
                }
                else if (ReportParam == "AH")
                {
                    // The hierarchy report binds its rows under the HierarchyReport dataset name,
                    // not AMReport.
                    dataModelo.ReportPath = Server.MapPath("../HierarchyReport/HierarchyReport.rdlc");
                    DataTable Sp_AHData = FenleRex.DordaTia.Utils.DB.ExecuteQuery(GetAHReportQuery(query_UAL, WHEREChannel, WHEREModel, WHEREPartner, WHEREPartnerBranch, WHEREDateFrom, OrgId));
                    dataSource.Add(ReportHelper.GetDataSet(Sp_AHData, "HierarchyReport"));
                    DataTable headerData = FenleRex.DordaTia.Utils.DB.ExecuteQuery(query_logo(OrgId));
                    dataSource.Add(ReportHelper.GetDataSet(headerData, "ORG_DATASET"));
                    ReportsService.SetImagePath(headerData);
                    dataModelo.DataSources = dataSource;
                    rptParams.Add(new ReportParameter("PartnerName", PartnerName));
                    rptParams.Add(new ReportParameter("ImagePath", headerData.Rows[0]["ImageData"].ToString()));
                    rptParams.Add(new ReportParameter("ChannelName", ChannelName));
                    rptParams.Add(new ReportParameter("ModelName", ModelName));
                }
                else if (ReportParam == "PC")
                {
                    // The pending contracts report receives OrgId, channel, model and partner; no
                    // date fragment is passed to it.
                    dataModelo.ReportPath = Server.MapPath("../PendingContractsReport/PendingContractsReport.rdlc");
                    DataTable Sp_PendingContractsReport = FenleRex.DordaTia.Utils.DB.ExecuteQuery(GetPCReportQuery(query_UAL, OrgId, WHEREChannel, WHEREModel, WHEREPartner));
                    dataSource.Add(ReportHelper.GetDataSet(Sp_PendingContractsReport, "PendingContractsReport"));
                    DataTable headerData = FenleRex.DordaTia.Utils.DB.ExecuteQuery(query_logo(OrgId));
                    dataSource.Add(ReportHelper.GetDataSet(headerData, "ORG_DATASET"));
                    ReportsService.SetImagePath(headerData);
                    dataModelo.DataSources = dataSource;
                    rptParams.Add(new ReportParameter("ChannelName", ChannelName));
                    rptParams.Add(new ReportParameter("ModelName", ModelName));
                    rptParams.Add(new ReportParameter("PartnerName", PartnerName));
                    rptParams.Add(new ReportParameter("ImagePath", headerData.Rows[0]["ImageData"].ToString()));
                }

                // Parameters are only set when at least one was added, which happens in every
                // matching branch; an unknown ReportParam leaves them unset.
                if (rptParams.Count > 0)
                    dataModelo.ReportParameters = rptParams.ToArray();
                // Hands the finished model to the shared helper, which loads it into
                // ReportViewer1.
                ReportHelper.PrepareReport(dataModelo, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                // Logs the exception first, then writes the error to the response instead of
                // showing a report.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }

        /// <summary>
        /// Builds per-branch submission, issuance, cancellation and pending totals from document
        /// headers. Rows are grouped by organization, model, partner, branch and document type, and
        /// the closing filter keeps only type 'P' documents.
        /// </summary>
        public string GetBWBReportQuery(string query_UAL, string Status, string WHEREChannel, string WHEREModel, string WHEREPartner, string WHEREPartnerBranch, string WHEREDateFrom)
        {
            StringBuilder query = new StringBuilder(" SELECT IDHT.ORG_ID,");
            query.Append(" IDHT.MODEL_ID,");
            query.Append(" ACMT.MODEL_NAME,");
            query.Append(" IDHT.PARTNER_ID,");
            query.Append(" APT.PARTNER_NAME,");
            query.Append(" IDHT.PARTNER_BRANCH_ID,");
            query.Append(" APBT.PARTNER_BRANCH_NAME,");
            query.Append(" IDHT.DOCUMENT_TYPE,");
            // DBSyntax.NVL wraps each total so that an empty result reads 0. COUNT is never null,
            // but SUM over no matching rows is null; for example, a group with no cancelled rows
            // gets CANCELLATION_AMOUNT 0.
            query.Append(" " + DBSyntax.NVL + "(COUNT(CASE WHEN IDHT.DOCUMENT_TYPE = 'P' THEN IDHT.DOCUMENT_TYPE END), 0) AS SUBMISSION_COUNT, ");
            // The CASE wraps the SUM instead of sitting inside it; this is valid only because
            // IDHT.DOCUMENT_TYPE is one of the GROUP BY columns.
            query.Append(" " + DBSyntax.NVL + "(CASE WHEN IDHT.DOCUMENT_TYPE = 'P'THEN SUM(IDHT.BASIC_CONTRIBUTION) END, 0) AS SUBMISSION_AMOUNT, ");
            query.Append(" " + DBSyntax.NVL + "(COUNT(CASE WHEN IDHT.POSTING_TAG = 'Y'THEN IDHT.POSTING_TAG END), 0) AS ISSUANCE_COUNT, ");
            query.Append(" " + DBSyntax.NVL + "(SUM(CASE WHEN IDHT.POSTING_TAG = 'Y' THEN IDHT.BASIC_CONTRIBUTION END), 0) AS ISSUANCE_AMOUNT, ");
            query.Append(" " + DBSyntax.NVL + "(COUNT(CASE WHEN IDHT.CANCEL_TAG = 'Y' THEN IDHT.CANCEL_TAG END), 0) AS CANCELLATION_COUNT, ");
            query.Append(" " + DBSyntax.NVL + "(SUM(CASE WHEN IDHT.CANCEL_TAG = 'Y' THEN IDHT.BASIC_CONTRIBUTION END), 0) AS CANCELLATION_AMOUNT, ");
            // A document counts as pending when it is locked but has no posting tag yet. For
            // example, in a group of three documents where one is locked and unposted with
            // contribution 500, PENDING_COUNT is 1 and PENDING_AMOUNT is 500.
            query.Append(" " + DBSyntax.NVL + "(COUNT(CASE WHEN IDHT.LOCK_TAG = 'Y' AND IDHT.POSTING_TAG IS NULL THEN IDHT.LOCK_TAG END), 0) AS PENDING_COUNT, ");
            query.Append(" " + DBSyntax.NVL + "(SUM(CASE WHEN IDHT.LOCK_TAG = 'Y' AND IDHT.POSTING_TAG IS NULL THEN IDHT.BASIC_CONTRIBUTION END), 0) AS PENDING_AMOUNT");
            // Left joins keep documents whose agent, partner, channel, model or branch lookup row
            // is missing; those name columns then read null.
            query.Append(" FROM IL_DOC_HEADER_T IDHT ");
            query.Append(" LEFT JOIN AM_AGENT_T AGT ON IDHT.ORG_ID=AGT.ORG_ID AND IDHT.AGENT_ID=AGT.AGENT_ID  ");
            query.Append(" LEFT JOIN AM_PARTNER_T APT ON IDHT.ORG_ID=APT.ORG_ID  AND  IDHT.PARTNER_ID=APT.PARTNER_ID");
            query.Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T ADC ON IDHT.ORG_ID=ADC.ORG_ID AND  IDHT.CHANNEL_ID=ADC.CHANNEL_ID ");
            query.Append(" LEFT JOIN AM_CHANNEL_MODEL_T ACMT  ON IDHT.ORG_ID=ACMT.ORG_ID AND IDHT.CHANNEL_ID=ACMT.CHANNEL_ID AND IDHT.MODEL_ID=ACMT.MODEL_ID ");
            query.Append(" LEFT JOIN AM_PARTNER_BRANCHES_T APBT ON IDHT.ORG_ID = APBT.ORG_ID AND IDHT.PARTNER_ID = APBT.PARTNER_ID AND IDHT.PARTNER_BRANCH_ID=APBT.PARTNER_BRANCH_ID");

            // The date fragment opens the WHERE clause; without it, WHERE 1=1 gives the following
            // AND fragments something to attach to.
            if (!string.IsNullOrEmpty(WHEREDateFrom))
            {
                query.Append(WHEREDateFrom);
            }
            else
            {
                query.Append(" WHERE 1=1");
            }

            if (!string.IsNullOrEmpty(WHEREChannel))
            {
                query.Append(WHEREChannel);
            }

            if (!string.IsNullOrEmpty(WHEREModel))
            {
                query.Append(WHEREModel);
            }

            if (!string.IsNullOrEmpty(WHEREPartner))
            {
                query.Append(WHEREPartner);
            }

            if (!string.IsNullOrEmpty(WHEREPartnerBranch))
            {
                query.Append(WHEREPartnerBranch);
            }
            // Appended after every optional filter, so it relies on the WHERE opened above. The
            // GROUP BY must list every non-aggregated column in the select list.
            query.Append(" AND DOCUMENT_TYPE = 'P' GROUP BY IDHT.MODEL_ID,ACMT.MODEL_NAME,IDHT.PARTNER_ID,IDHT.PARTNER_BRANCH_ID,IDHT.DOCUMENT_TYPE,APT.PARTNER_NAME,IDHT.ORG_ID,APBT.PARTNER_BRANCH_NAME ");
            return query.ToString();
        }
        /// <summary>
        /// Lists each commission line per document with product, branch, agent, designation,
        /// channel, payment mode and commission type. Rows are not aggregated, so one document
        /// yields one row per commission line.
        /// </summary>
        public string GetCDReportQuery(string query_UAL, string Status, string WHEREChannel, string WHEREModel, string WHEREPartner, string WHEREDateFrom)
        {
            // Moves the date range from the header creation date to the commission transaction
            // date. An empty fragment stays empty, so no date filter is added.
            WHEREDateFrom = WHEREDateFrom.Replace("IDHT.CREATION_DATE", "IDACT.TRANSACTION_DATE");
            StringBuilder query = new StringBuilder("  SELECT IDHT.MASTER_REF_NO, GPSDT.DESCRIPTION AS PRODUCT,");
            query.Append(" IDACT.BRANCH_ID,");
            query.Append(" IDHT.PARTNER_BRANCH_ID, IDACT.COMMISSION_RATE, IDACT.COMMISSION_AMOUNT, IDAT.CONTRIBUTION_PAID_AMT,");
            query.Append(" AAT.AGENT_CODE, AAT.AGENT_NAME, ");
            // A null agent status is shown as ACTIVE, 'T' as TERMINATE, and any other value as
            // '-'.
            query.Append(" CASE WHEN AAT.AGENT_STATUS = 'A' OR AAT.AGENT_STATUS IS NULL THEN 'ACTIVE' WHEN AAT.AGENT_STATUS = 'T' THEN 'TERMINATE'  ");
            query.Append(" ELSE '-' END AS AGENT_STATUS,");
            query.Append(" IDACT.COMMISSION_TYPE AS STATUS_TYPE,");
            query.Append(" APBT.PARTNER_BRANCH_NAME,ADT.DESIGNATION_NAME, ADCT.CHANNEL_NAME,");
            // Payment mode codes A, H, M and Q map to the printed labels; any other code prints
            // '-'.
            query.Append(" CASE WHEN IDHT.PAYMENT_MODE = 'A' THEN 'ANNUALLY' WHEN IDHT.PAYMENT_MODE = 'H' THEN 'HALF YEARLY' WHEN IDHT.PAYMENT_MODE = 'M' THEN 'MONTHLY' WHEN IDHT.PAYMENT_MODE = 'Q' THEN 'QUATERLY' ELSE '-' END AS PAYMENT_MODE,IDACT.POLICY_TERM AS CONTRIBUTION_YEAR,");
            // Allocation type '1' prints REGULAR and '2' prints ADHOC; anything else prints '-'.
            query.Append(" CASE WHEN IDACT.ALLOCATION_TYPE = '1' THEN 'REGULAR' WHEN IDACT.ALLOCATION_TYPE = '2' THEN 'ADHOC' ELSE '-' END AS COMMISSION_TYPE ");
            query.Append(" FROM IL_DOC_HEADER_T IDHT ");
            // The allocation detail joins the header on the full composite document key, so the
            // key must be matched column by column.
            query.Append(" INNER JOIN IL_DOC_ALLOCATIONDTL_T IDAT ON(IDHT.ORG_ID = IDAT.ORG_ID AND ");
            query.Append(" IDHT.BRANCH_ID = IDAT.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = IDAT.MAIN_PRODUCT_CODE AND ");
            query.Append(" IDHT.SUB_PRODUCT_CODE = IDAT.SUB_PRODUCT_CODE AND IDHT.TAKAFUL_TYPE = IDAT.TAKAFUL_TYPE AND ");
            query.Append(" IDHT.DOCUMENT_TYPE = IDAT.DOCUMENT_TYPE AND IDHT.DOCUMENT_NO = IDAT.DOCUMENT_NO AND ");
            query.Append(" IDHT.RECORD_TYPE = IDAT.RECORD_TYPE AND IDHT.DOCUMENT_YEAR = IDAT.DOCUMENT_YEAR AND ");
            query.Append(" IDHT.ISSUE_COUNT = IDAT.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = IDAT.ENDORSEMENT_NO AND ");
            query.Append(" IDHT.APPLICATION_ID = IDAT.APPLICATION_ID)");
            // Commission lines join the allocation on the same key plus ALLOCATION_ID and
            // SUB_SERIAL_NO, which gives one row per commission line within an allocation.
            query.Append(" INNER JOIN IL_DOC_ALLOC_DTL_COMM_T IDACT ON(IDAT.ORG_ID = IDACT.ORG_ID AND IDAT.BRANCH_ID = IDACT.BRANCH_ID AND ");
            query.Append(" IDAT.MAIN_PRODUCT_CODE = IDACT.MAIN_PRODUCT_CODE AND IDAT.SUB_PRODUCT_CODE = IDACT.SUB_PRODUCT_CODE AND ");
            query.Append(" IDAT.TAKAFUL_TYPE = IDACT.TAKAFUL_TYPE AND IDAT.DOCUMENT_TYPE = IDACT.DOCUMENT_TYPE  AND IDAT.DOCUMENT_NO = IDACT.DOCUMENT_NO  AND ");
            query.Append(" IDAT.RECORD_TYPE = IDACT.RECORD_TYPE AND IDAT.DOCUMENT_YEAR = IDACT.DOCUMENT_YEAR  AND ");
            query.Append(" IDAT.ISSUE_COUNT = IDACT.ISSUE_COUNT  AND IDAT.ENDORSEMENT_NO = IDACT.ENDORSEMENT_NO  AND ");
            query.Append(" IDAT.APPLICATION_ID = IDACT.APPLICATION_ID  AND IDAT.ALLOCATION_ID = IDACT.ALLOCATION_ID AND ");
            query.Append(" IDAT.SUB_SERIAL_NO = IDACT.SUB_SERIAL_NO) ");
            // The agent here comes from the commission line, not from the document header as in
            // the other document reports.
            query.Append(" LEFT OUTER JOIN AM_AGENT_T AAT ON IDACT.ORG_ID = AAT.ORG_ID AND IDACT.AGENT_ID = AAT.AGENT_ID"); 
            query.Append(" LEFT OUTER JOIN AM_PARTNER_BRANCHES_T APBT ON IDHT.ORG_ID = APBT.ORG_ID AND IDHT.PARTNER_BRANCH_ID = APBT.PARTNER_BRANCH_ID AND IDHT.PARTNER_ID = APBT.PARTNER_ID ");
            query.Append(" LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T GPSDT ON IDACT.SUB_PRODUCT_CODE = GPSDT.SUB_PRODUCT_CODE AND IDACT.ORG_ID = GPSDT.ORG_ID");
            query.Append(" LEFT JOIN AM_DESIGNATION_T ADT ON IDACT.DESIGNATION_ID = ADT.DESIGNATION_ID AND IDACT.ORG_ID = ADT.ORG_ID ");
            query.Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T ADCT ON IDHT.ORG_ID = ADCT.ORG_ID AND IDHT.CHANNEL_ID = ADCT.CHANNEL_ID");

            // The same WHERE 1=1 fallback keeps the AND fragments below valid when no date range
            // is posted.
            if (!string.IsNullOrEmpty(WHEREDateFrom)) query.Append(WHEREDateFrom);
            else query.Append(" WHERE 1=1");
            // Appended without checks, because appending an empty string adds nothing.
            query.Append(WHEREChannel);
            query.Append(WHEREModel);
            query.Append(WHEREPartner);
            return query.ToString();
        }
        /// <summary>
        /// Lists each commission line per document with participant, submit and issue dates,
        /// installment number and agent details, with no aggregation.
        /// </summary>
        public string GetBWCCReportQuery(string query_UAL, string WHEREAgent, string WHEREPartner, string WHEREPartnerBranch, string WHEREDateFrom)
        {
            StringBuilder query = new StringBuilder(" SELECT IDHT.MASTER_REF_NO,");
            query.Append(" GPSDT.DESCRIPTION AS PRODUCT,");
            query.Append(" IDACT.BRANCH_ID, IDHT.PARTNER_BRANCH_ID, IDACT.COMMISSION_RATE, IDACT.COMMISSION_AMOUNT, IDAT.CONTRIBUTION_PAID_AMT, IDHT.SUBMIT_DATE,IDHT.ISSUE_DATE,IDCT.CLIENT_DESC AS PARTICIPANTNAME, AAT.AGENT_CODE, AAT.AGENT_NAME,");
            // Only 'A' and 'T' have their own labels; every other status, null included, prints
            // RESIGN.
            query.Append(" CASE WHEN AAT.AGENT_STATUS = 'A' THEN 'ACTIVE' WHEN AAT.AGENT_STATUS = 'T' THEN 'TERMINATE' ELSE 'RESIGN' END AS AGENT_STATUS,IDACT.COMMISSION_TYPE,IDACT.INSTALLMENT_NO,IDACT.POLICY_TERM AS COMMISSION_YEAR, ");
            // There is no ELSE here, so agent types other than 'P' and 'T' give a null AGENT_TYPE.
            query.Append(" CASE WHEN AAT.AGENT_TYPE = 'P' THEN 'PRIMARY' WHEN AAT.AGENT_TYPE = 'T' THEN 'OVERRIDE' END AS AGENT_TYPE,");
            query.Append(" APBT.PARTNER_BRANCH_NAME, ADT.DESIGNATION_NAME,CASE WHEN IDHT.PAYMENT_MODE = 'A' THEN 'ANNUALLY' WHEN IDHT.PAYMENT_MODE = 'H' THEN 'HALF YEARLY' WHEN IDHT.PAYMENT_MODE = 'M' THEN 'MONTHLY' WHEN IDHT.PAYMENT_MODE =         'Q' THEN 'QUATERLY' ELSE '-' END AS PAYMENT_MODE ");
            query.Append(" FROM IL_DOC_HEADER_T IDHT ");
            query.Append(" INNER JOIN IL_DOC_ALLOCATIONDTL_T IDAT ON (IDHT.ORG_ID = IDAT.ORG_ID AND IDHT.BRANCH_ID = IDAT.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = IDAT.MAIN_PRODUCT_CODE AND IDHT.SUB_PRODUCT_CODE = IDAT.SUB_PRODUCT_CODE AND IDHT.TAKAFUL_TYPE = IDAT.TAKAFUL_TYPE AND IDHT.DOCUMENT_TYPE = IDAT.DOCUMENT_TYPE AND IDHT.DOCUMENT_NO = IDAT.DOCUMENT_NO AND IDHT.RECORD_TYPE = IDAT.RECORD_TYPE AND IDHT.DOCUMENT_YEAR = IDAT.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT = IDAT.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = IDAT.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = IDAT.APPLICATION_ID)");
            query.Append(" INNER JOIN IL_DOC_ALLOC_DTL_COMM_T IDACT ON (IDAT.ORG_ID = IDACT.ORG_ID AND IDAT.BRANCH_ID = IDACT.BRANCH_ID AND IDAT.MAIN_PRODUCT_CODE = IDACT.MAIN_PRODUCT_CODE AND IDAT.SUB_PRODUCT_CODE = IDACT.SUB_PRODUCT_CODE AND IDAT.TAKAFUL_TYPE = IDACT.TAKAFUL_TYPE AND IDAT.DOCUMENT_TYPE = IDACT.DOCUMENT_TYPE AND IDAT.DOCUMENT_NO = IDACT.DOCUMENT_NO AND IDAT.RECORD_TYPE = IDACT.RECORD_TYPE AND IDAT.DOCUMENT_YEAR = IDACT.DOCUMENT_YEAR AND IDAT.ISSUE_COUNT = IDACT.ISSUE_COUNT AND IDAT.ENDORSEMENT_NO = IDACT.ENDORSEMENT_NO AND IDAT.APPLICATION_ID = IDACT.APPLICATION_ID  AND IDAT.ALLOCATION_ID = IDACT.ALLOCATION_ID AND IDAT.SUB_SERIAL_NO = IDACT.SUB_SERIAL_NO)");
            // The participant name is joined on the full document key plus CLIENT_CODE, so
            // documents without a client row still appear with a null name.
            query.Append(" LEFT JOIN IL_DOC_CLIENT_T IDCT ON IDHT.ORG_ID = IDCT.ORG_ID AND IDHT.BRANCH_ID = IDCT.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = IDCT.MAIN_PRODUCT_CODE AND IDHT.SUB_PRODUCT_CODE = IDCT.SUB_PRODUCT_CODE AND IDHT.TAKAFUL_TYPE = IDCT.TAKAFUL_TYPE AND IDHT.DOCUMENT_NO = IDCT.DOCUMENT_NO AND IDHT.DOCUMENT_TYPE = IDCT.DOCUMENT_TYPE AND IDHT.RECORD_TYPE = IDCT.RECORD_TYPE AND IDHT.DOCUMENT_YEAR = IDCT.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT = IDCT.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = IDCT.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = IDCT.APPLICATION_ID AND IDHT.CLIENT_CODE = IDCT.CLIENT_CODE");
            // The agent is taken from the document header, so every commission line of a document
            // shows the same agent.
            query.Append(" LEFT JOIN AM_AGENT_T AAT ON IDHT.ORG_ID = AAT.ORG_ID AND IDHT.AGENT_ID = AAT.AGENT_ID");
            query.Append(" LEFT JOIN AM_PARTNER_BRANCHES_T APBT ON IDHT.ORG_ID = APBT.ORG_ID AND IDHT.PARTNER_ID = APBT.PARTNER_ID AND IDHT.PARTNER_BRANCH_ID = APBT.PARTNER_BRANCH_ID");
            query.Append(" LEFT JOIN GLAS_SUB_PRODUCT_SETUP_T GPSDT ON IDACT.SUB_PRODUCT_CODE = GPSDT.SUB_PRODUCT_CODE AND IDACT.ORG_ID = GPSDT.ORG_ID");
            query.Append(" LEFT JOIN AM_DESIGNATION_T ADT ON IDACT.DESIGNATION_ID = ADT.DESIGNATION_ID AND IDACT.ORG_ID = ADT.ORG_ID");

            // Date, agent, partner and branch fragments follow the same WHERE-first order as the
            // other builders.
            if (!string.IsNullOrEmpty(WHEREDateFrom)) query.Append(WHEREDateFrom);
            else query.Append(" WHERE 1=1");

            if (!string.IsNullOrEmpty(WHEREAgent)) query.Append(WHEREAgent);

            if (!string.IsNullOrEmpty(WHEREPartner)) query.Append(WHEREPartner);

            if (!string.IsNullOrEmpty(WHEREPartnerBranch)) query.Append(WHEREPartnerBranch);
            return query.ToString();
        }
        /// <summary>
        /// Totals submissions and issuances per agent and partner branch from document headers,
        /// with the agent's designation for that partner, channel and model.
        /// </summary>
        public string GetAWBReportQuery(string query_UAL, string WHEREChannel, string WHEREModel, string WHEREPartner, string WHEREPartnerBranch, string WHEREAgent, string WHEREDateFrom)
        {
            StringBuilder query = new StringBuilder(" SELECT AGT.AGENT_CODE,AGT.AGENT_NAME,ADT.DESIGNATION_NAME as Designation,APBT.PARTNER_BRANCH_ID AS BRANCH_CODE,APBT.PARTNER_BRANCH_NAME AS BRANCH_NAME,");
            // Because NVL turns every non-matching value into 0, this COUNT counts every row in
            // the group. The closing DOCUMENT_TYPE = 'P' filter makes that equal to the number of
            // submissions.
            query.Append(" count(" + DBSyntax.NVL + "((CASE WHEN IDHT.DOCUMENT_TYPE = 'P' THEN IDHT.DOCUMENT_TYPE END), 0)) AS SUBMISSION_COUNT, ");
            query.Append(" SUM(" + DBSyntax.NVL + "(CASE WHEN IDHT.DOCUMENT_TYPE = 'P' THEN(IDHT.BASIC_CONTRIBUTION) END, 0)) AS SUBMISSION_AMOUNT,");
            // Without NVL, this COUNT skips rows whose posting tag is not 'Y'; an unposted group
            // yields 0, not null.
            query.Append(" count(CASE WHEN IDHT.POSTING_TAG = 'Y'  THEN IDHT.POSTING_TAG END) AS ISSUANCE_COUNT,");
            query.Append(" SUM(" + DBSyntax.NVL + "(CASE WHEN IDHT.POSTING_TAG = 'Y' AND IDHT.DOCUMENT_TYPE = 'P' THEN(IDHT.BASIC_CONTRIBUTION) END, 0)) AS ISSUANCE_AMOUNT ");
            query.Append(" FROM IL_DOC_HEADER_T IDHT");
            query.Append(" LEFT JOIN AM_AGENT_T AGT ON IDHT.ORG_ID = AGT.ORG_ID AND IDHT.AGENT_ID = AGT.AGENT_ID");
            // The channel join matches on AGT.ORG_ID, and partner, model and branch chain from it.
            // A document whose agent row is missing therefore gets null branch and designation
            // columns too.
            query.Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T adct ON (ADCT.ORG_ID = AGT.ORG_ID AND IDHT.CHANNEL_ID=ADCT.CHANNEL_ID)");
            query.Append(" LEFT JOIN AM_PARTNER_T apt ON (apt.ORG_ID = ADCT.ORG_ID AND apt.PARTNER_ID=idht.PARTNER_ID)");
            query.Append(" LEFT JOIN AM_CHANNEL_MODEL_T acmt ON (acmt.ORG_ID = ADCT.ORG_ID AND ACMT.CHANNEL_ID = ADCT.CHANNEL_ID AND ACMT.MODEL_ID=idht.MODEL_ID)");
            query.Append(" LEFT JOIN AM_PARTNER_BRANCHES_T APBT ON APT.ORG_ID = APBT.ORG_ID AND APT.PARTNER_ID = APBT.PARTNER_ID AND IDHT.PARTNER_BRANCH_ID = APBT.PARTNER_BRANCH_ID");
            // The designation is looked up for the exact agent, partner, channel and model
            // combination of the document.
            query.Append(" LEFT JOIN AM_AGENT_DESIGNATION_T aadt ON (AADT.ORG_ID=idht.ORG_ID AND AADT.AGENT_ID=idht.AGENT_ID AND AADT.PARTNER_ID=idht.PARTNER_ID AND AADT.CHANNEL_ID=idht.CHANNEL_ID AND AADT.MODEL_ID=idht.MODEL_ID)");
            query.Append(" LEFT JOIN AM_DESIGNATION_T ADT ON (ADT.ORG_ID = aadt.ORG_ID AND ADT.DESIGNATION_ID=AADT.DESIGNATION_ID)");
            if (!string.IsNullOrEmpty(WHEREDateFrom))
            {
                query.Append(WHEREDateFrom);
            }
            else
            {
                query.Append(" WHERE 1=1");
            }
            if (!string.IsNullOrEmpty(WHEREChannel))
            {
                query.Append(WHEREChannel);
            }
            if (!string.IsNullOrEmpty(WHEREModel))
            {
                query.Append(WHEREModel);
            }
            if (!string.IsNullOrEmpty(WHEREPartner))
            {
                query.Append(WHEREPartner);
            }
            if (!string.IsNullOrEmpty(WHEREPartnerBranch))
            {
                query.Append(WHEREPartnerBranch);
            }
            if (!string.IsNullOrEmpty(WHEREAgent))
            {
                query.Append(WHEREAgent);
            }
            // The type 'P' filter and the GROUP BY close the query after all optional filters. The
            // GROUP BY columns must match the non-aggregated select columns.
            query.Append(" AND IDHT.DOCUMENT_TYPE = 'P' GROUP BY AGT.AGENT_CODE,AGT.AGENT_NAME,ADT.DESIGNATION_NAME, APBT.PARTNER_BRANCH_ID,APBT.PARTNER_BRANCH_NAME");
            return query.ToString();
        }
        /// <summary>
        /// Lists agent channel model rows with agent names, identity, partner, joining date and
        /// termination date, so joiners and leavers appear on one report.
        /// </summary>
        public string GetAJSReportQuery(string query_UAL, string WHEREChannel, string WHEREModal, string WHEREDateFrom, string OrgId)
        {
            StringBuilder query = new StringBuilder(" SELECT AACMT.ORG_ID, AACMT.AGENT_ID, AAT.CNIC, AAT.AGENT_NAME, AAT.FIRST_NAME, AAT.MIDDLE_NAME, AAT.LAST_NAME, AAT.AGENT_CODE , AAT.AGENT_TYPE, AACMT.PARTNER_ID, APT.PARTNER_NAME, AACMT.CHANNEL_ID, AACMT.MODEL_ID, AACMT.JOINING_DATE, AACMT.TERMINATION_DATE AS DEPARTURE_DATE ");
            query.Append(" FROM AM_AGENT_CHANNEL_MODEL_T AACMT ");
            query.Append(" LEFT JOIN AM_AGENT_T AAT ON AACMT.ORG_ID = AAT.ORG_ID AND AACMT.AGENT_ID = AAT.AGENT_ID ");
            query.Append(" LEFT JOIN AM_PARTNER_T APT ON AACMT.ORG_ID = APT.ORG_ID AND AACMT.PARTNER_ID = APT.PARTNER_ID");
            // The empty-date fallback is written inline here; the channel and model fragments
            // arrive with the AACMT alias from PrepareReport.
            query.Append(string.IsNullOrEmpty(WHEREDateFrom) ? " WHERE 1=1" : WHEREDateFrom);
            query.Append(WHEREChannel);
            query.Append(WHEREModal);
            // The organization filter is always added last and always begins with AND, so it
            // depends on the WHERE written above.
            query.Append(" AND AACMT.ORG_ID = '" + EscapeSql(OrgId) + "'");
            return query.ToString();
        }
        /// <summary>
        /// Lists each agent under its partner branch with manager, designation, bank, phone,
        /// contract dates and last designation change date. Rows start from partner branches, not
        /// from documents.
        /// </summary>
        public string GetAHReportQuery(string query_UAL, string WHEREChannel, string WHEREModel, string WHEREPartner, string WHEREPartnerBranch, string WHEREDateFrom, string OrgId)
        {
            // The fragments arrive with the IDHT alias and are rewritten for this query's tables;
            // for example " AND IDHT.PARTNER_ID = 'X'" becomes " AND APBT.PARTNER_ID = 'X'".
            WHEREPartner = WHEREPartner.Replace("IDHT", "APBT");
            WHEREPartnerBranch = WHEREPartnerBranch.Replace("IDHT", "APBT");
            WHEREChannel = WHEREChannel.Replace("IDHT", "AACMT");
            WHEREModel = WHEREModel.Replace("IDHT", "AACMT");

            StringBuilder query = new StringBuilder(" SELECT APBT.PARTNER_ID, APBT.PARTNER_BRANCH_ID, APBT.PARTNER_BRANCH_NAME,");
            query.Append(" AAPBT.AGENT_ID,AAT.AGENT_CODE,AAT.AGENT_NAME, AAT2.AGENT_CODE AS MANAGER_ID,AAT2.AGENT_NAME AS MANAGER_NAME,AAT.CNIC,AAT.EMAIL_ID,");
            // All dates are formatted with DateFormats.DD_MM_YYYY in SQL, so the report receives
            // text, not date values.
            query.Append(" AACMT.CHANNEL_ID,AACMT.MODEL_ID,to_char(AACMT.JOINING_DATE, '" + DateFormats.DD_MM_YYYY + "') AS JOINING_DATE,CASE WHEN AACMT.ACTIVE = 'Y' THEN 'ACTIVE' ELSE 'NO ACTIVE' END AS COMMISSION_STATUS, to_char(AAT.NIC_EXPIRY_DATE, '" + DateFormats.DD_MM_YYYY + "') AS NIC_EXPIRY_DATE,");
            query.Append(" to_char(AACMT.CONTRACT_SENT_DATE, '" + DateFormats.DD_MM_YYYY + "') AS CONTRACT_SENT_DATE,to_char(AACMT.CONTRACT_RECEIVE_DATE, '" + DateFormats.DD_MM_YYYY + "') AS CONTRACT_RECEIVE_DATE,");
            // LAST_DESIGNATION_DATE is the latest posted level change date in each group, which is
            // why the query needs a GROUP BY.
            query.Append(" ADT.DESIGNATION_NAME,  AABT.ACCOUNT_NO, GBST.BANK_NAME,  EAT.MOBILE_PHONE, to_char(MAX(ALCT.POSTED_DATE), '" + DateFormats.DD_MM_YYYY + "') LAST_DESIGNATION_DATE");
            query.Append(" FROM AM_PARTNER_BRANCHES_T apbt ");
            query.Append(" LEFT JOIN AM_AGENT_PARTNER_BRANCHES_T aapbt ON APBT.ORG_ID = AAPBT.ORG_ID AND APBT.PARTNER_ID = AAPBT.PARTNER_ID AND APBT.PARTNER_BRANCH_ID = AAPBT.BRANCH_ID");
            query.Append(" LEFT JOIN AM_AGENT_T aat ON APBT.ORG_ID = AAT.ORG_ID AND AAPBT.AGENT_ID = AAT.AGENT_ID");
            query.Append(" LEFT JOIN AM_AGENT_CHANNEL_MODEL_T AACMT ON APBT.ORG_ID = AACMT.ORG_ID  AND AAT.AGENT_ID =AACMT.AGENT_ID AND APBT.PARTNER_ID = AACMT.PARTNER_ID");
            query.Append(" LEFT JOIN AM_AGENT_DESIGNATION_T AADT ON APBT.ORG_ID = AADT.ORG_ID AND AACMT.AGENT_ID = AADT.AGENT_ID AND AACMT.PARTNER_ID = AADT.PARTNER_ID AND AACMT.CHANNEL_ID  = AADT.CHANNEL_ID  AND AACMT.MODEL_ID  = AADT.MODEL_ID ");
            query.Append(" LEFT JOIN AM_DESIGNATION_T ADT ON AADT.ORG_ID = ADT.ORG_ID AND AADT.DESIGNATION_ID = ADT.DESIGNATION_ID");
            // The manager is the agent named by SUPERVISOR_ID in the designation row; agents
            // without one get null manager columns.
            query.Append(" LEFT JOIN AM_AGENT_T AAT2 ON AADT.ORG_ID = AAT2.ORG_ID AND AADT.SUPERVISOR_ID = AAT2.AGENT_ID");
            query.Append(" LEFT JOIN AM_AGENT_BANK_T AABT ON AADT.ORG_ID = AABT.ORG_ID AND AADT.AGENT_ID = AABT.AGENT_ID");
            query.Append(" LEFT JOIN GL_BANK_SETUP_T GBST ON AABT.ORG_ID = GBST.ORG_ID AND AABT.BANK_CODE = GBST.BANK_CODE");
            query.Append(" LEFT JOIN ENTITY_ADDRESS_T EAT ON AAT.ORG_ID = EAT.ORG_ID  AND AAT.AGENT_ID = EAT.ENTITY_CODE AND EAT.ENTITY_TYPE = 'AGT' AND EAT.SERIAL_NO = 1");
            query.Append(" LEFT JOIN AM_LEVEL_CHANNEL_MODEL_T ALCMT ON APBT.ORG_ID = AADT.ORG_ID AND ALCMT.AGENT_ID = AADT.AGENT_ID AND ALCMT.PARTNER_ID = AADT.PARTNER_ID AND ALCMT.CHANNEL_ID  = AADT.CHANNEL_ID  AND ALCMT.MODEL_ID  = AADT.MODEL_ID AND ALCMT.NEW_LEVEL = ADT.DESIGNATION_ID ");
            // An inner join, so agents without a matching level change record are left out of the
            // report.
            query.Append(" INNER JOIN AM_AGENT_LEVEL_CHANGE_T ALCT ON ALCMT.ORG_ID = ALCT.ORG_ID AND ALCMT.LEVEL_CHANGE_ID = ALCT.LEVEL_CHANGE_ID ");
            // Only posted level changes count. This WHERE always exists, so the rewritten
            // fragments below can be appended directly.
            query.Append(" WHERE APBT.ORG_ID = '" + EscapeSql(OrgId) + "' AND ALCT.POST_FLAG = 'Y'");
            query.Append(WHEREChannel);
            query.Append(WHEREModel);
            query.Append(WHEREPartner);
            query.Append(WHEREPartnerBranch);

            // The GROUP BY repeats every non-aggregated select expression, including each TO_CHAR
            // call with the same format. Adding a select column means adding it here too.
            query.Append(" GROUP BY APBT.PARTNER_ID,APBT.PARTNER_BRANCH_ID,APBT.PARTNER_BRANCH_NAME,AAPBT.AGENT_ID,AAT.AGENT_CODE,AAT.AGENT_NAME,AAT2.AGENT_CODE,AAT2.AGENT_NAME,AAT.CNIC,");
            query.Append(" AAT.EMAIL_ID,AACMT.CHANNEL_ID,AACMT.MODEL_ID,TO_CHAR(AACMT.JOINING_DATE, '" + DateFormats.DD_MM_YYYY + "'),AACMT.ACTIVE,");
            query.Append(" TO_CHAR(AAT.NIC_EXPIRY_DATE, '" + DateFormats.DD_MM_YYYY + "'),TO_CHAR(AACMT.CONTRACT_SENT_DATE, '" + DateFormats.DD_MM_YYYY + "'),TO_CHAR(AACMT.CONTRACT_RECEIVE_DATE, '" + DateFormats.DD_MM_YYYY + "'),ADT.DESIGNATION_NAME,AABT.ACCOUNT_NO,GBST.BANK_NAME,EAT.MOBILE_PHONE");
            return query.ToString();
        }
        /// <summary>
        /// Lists agent contracts that were sent but not yet received back, with agent, partner,
        /// channel, model, designation, branch and the number of days pending.
        /// </summary>
        public string GetPCReportQuery(string query_UAL, string OrgId, string WHEREChannel, string WHEREModel, string WHEREPartner)
        {
            // Rewrites the IDHT alias to AACMT, so the channel, model and partner filters apply to
            // the agent channel model row.
            WHEREChannel = WHEREChannel.Replace("IDHT", "AACMT");
            WHEREModel = WHEREModel.Replace("IDHT", "AACMT");
            WHEREPartner = WHEREPartner.Replace("IDHT", "AACMT");

            StringBuilder query = new StringBuilder(" SELECT AACMT.ORG_ID,AACMT.AGENT_ID,AGT.AGENT_CODE,AGT.AGENT_NAME,AACMT.PARTNER_ID,APT.PARTNER_NAME,AACMT.CHANNEL_ID,ADCT.CHANNEL_NAME,");
            query.Append(" AACMT.MODEL_ID, ACMT.MODEL_NAME,ADT.DESIGNATION_ID,ADT.DESIGNATION_NAME,AGT.CNIC,AACMT.JOINING_DATE,");
            query.Append(" AGT.DOJ,EAT.MOBILE_PHONE,AAPBT.BRANCH_ID,APBT.PARTNER_BRANCH_NAME,AACMT.CONTRACT_SENT_DATE,AACMT.CONTRACT_RECEIVE_DATE,");
            // Subtracting truncated dates gives whole days; a contract sent ten days ago shows 10,
            // whatever the time of day it was sent.
            query.Append(" TRUNC(SYSDATE) - TRUNC(AACMT.CONTRACT_SENT_DATE) AS PENDING_DAYS FROM AM_AGENT_CHANNEL_MODEL_T AACMT ");
            query.Append(" LEFT OUTER JOIN AM_AGENT_T AGT ON AACMT.ORG_ID = AGT.ORG_ID AND AACMT.AGENT_ID = AGT.AGENT_ID ");
            query.Append(" LEFT OUTER JOIN AM_PARTNER_T APT ON AACMT.ORG_ID = APT.ORG_ID AND AACMT.PARTNER_ID = APT.PARTNER_ID ");
            query.Append(" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T ADCT ON AACMT.ORG_ID = ADCT.ORG_ID AND AACMT.CHANNEL_ID = ADCT.CHANNEL_ID ");
            query.Append(" LEFT OUTER JOIN AM_CHANNEL_MODEL_T ACMT ON AACMT.ORG_ID = ACMT.ORG_ID  AND AACMT.CHANNEL_ID = ACMT.CHANNEL_ID AND AACMT.MODEL_ID = ACMT.MODEL_ID ");
            query.Append(" LEFT OUTER JOIN AM_AGENT_DESIGNATION_T AADT ON AACMT.ORG_ID = AADT.ORG_ID AND AACMT.AGENT_ID =AADT.AGENT_ID AND AACMT.PARTNER_ID =AADT.PARTNER_ID AND AACMT.CHANNEL_ID =AADT.CHANNEL_ID  AND AACMT.MODEL_ID =AADT.MODEL_ID ");
            query.Append(" LEFT OUTER JOIN AM_DESIGNATION_T ADT ON AACMT.ORG_ID = ADT.ORG_ID  AND AADT.DESIGNATION_ID = ADT.DESIGNATION_ID  ");
            query.Append(" LEFT OUTER JOIN ENTITY_ADDRESS_T EAT ON AACMT.ORG_ID = EAT.ORG_ID  AND AADT.AGENT_ID = EAT.ENTITY_CODE  AND EAT.ENTITY_TYPE ='AGT' ");
            // An agent linked to several branches of the same partner appears once per branch.
            query.Append(" LEFT OUTER JOIN AM_AGENT_PARTNER_BRANCHES_T AAPBT ON AACMT.ORG_ID = AAPBT.ORG_ID  AND AACMT.AGENT_ID = AAPBT.AGENT_ID  AND AACMT.PARTNER_ID = AAPBT.PARTNER_ID ");
            query.Append(" LEFT OUTER JOIN AM_PARTNER_BRANCHES_T APBT ON AACMT.ORG_ID =APBT.ORG_ID AND AACMT.PARTNER_ID =APBT.PARTNER_ID AND AAPBT.BRANCH_ID = APBT.PARTNER_BRANCH_ID ");
            // A sent date with no receive date defines a pending contract; the organization
            // condition opens the WHERE for the filters below.
            query.Append(" WHERE AACMT.ORG_ID = '" + EscapeSql(OrgId) + "' AND AACMT.CONTRACT_SENT_DATE IS NOT NULL AND AACMT.CONTRACT_RECEIVE_DATE IS NULL");
            query.Append(WHEREChannel);
            query.Append(WHEREModel);
            query.Append(WHEREPartner);
            return query.ToString();
        }
        /// <summary>
        /// Returns the query for the organization's logo and contact details that every report
        /// binds as ORG_DATASET.
        /// </summary>
        public string query_logo(string OrgId)
        {
            StringBuilder builder = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
            builder.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = '" + EscapeSql(OrgId) + "'");
            return builder.ToString();
        }
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example,
        /// a'b becomes a''b. A null input returns null, and concatenating null adds nothing to the
        /// query text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
