/*
 * Produces a branch tagging listing for one organization. Each branch of its partners appears with
 * group, area and region, plus a linked branch and region taken from partner rows flagged
 * IS_PARTNER 0. The agents tagged to the branch are listed with their channel, model and
 * supervisor chain. Partner and 5thPillarRegion are optional filters from the posted form, and a
 * second query fetches the organization header that supplies the ImagePath parameter. Any
 * exception, including a missing form field, is logged and written to the response.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;
using System.Text;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Reports.TaggingReport
{
    public partial class TaggingReport : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Doubles single quotes so each posted value stays inside its quoted literal; for example,
        /// A'B becomes A''B.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        [Obsolete]
        private void PrepareReport()
        {
            try
            {
                List<ReportDataSource> dataSourceList = new List<ReportDataSource>();
                var docObj = DocHeaderUtilityILAS.GetDocObjForReport(Request);

                // The indexer returns null for a missing field, and ToString then throws
                // NullReferenceException, which the catch below handles.
                string org_id = Request.Form["OrgId"].ToString();
                string Partner_ID = Request.Form["Partner"].ToString();
                string FifthP_Region_ID = Request.Form["5thPillarRegion"].ToString();
                // Active maps Y to YES, N to NO and anything else to NULL. RMName joins first,
                // middle and last name, adding a space after the middle name only when one exists:
                // first A with last C gives "A C", and with middle B it gives "A B C".
                // FifthPLR_branchCode, BSR_Code, BSR_Name, TL_Code and TL_Name are always NULL
                // here.
                var sbQuery = new StringBuilder(" SELECT DISTINCT apbt.BRANCH_MANUAL_CODE AS Branch_Code, apbt.PARTNER_BRANCH_ID AS Branch_Zeal_ID, amt.PARTNER_NAME, apbt.PARTNER_BRANCH_NAME AS Branch_Name, CASE WHEN apbt.ACTIVE = 'Y' THEN 'YES' WHEN apbt.ACTIVE = 'N' THEN 'NO' ELSE NULL END AS Active, APAT.PARTNER_AREA_NAME AS Area, APRT.PARTNER_REGION_NAME AS Region, APGT.GROUP_NAME AS Groups, apbt.BANCA_BRANCH_CATEGORY AS Category, APRT5.PARTNER_REGION_NAME AS FifthPLR_Region, APRT5.PARTNER_REGION_ID AS FifthPLR_RegionCode, apbt5.PARTNER_BRANCH_NAME AS FifthPLR_Branch, NULL AS FifthPLR_branchCode, MOD.MODEL_DESC AS Model, ADCT.CHANNEL_DESC AS Channel, NULL AS BSR_Code, NULL AS BSR_Name, NULL AS TL_Code, NULL AS TL_Name, CH.AGENT_CODE AS RMCode, nvl(CH.first_name, '') || ' ' || (CASE WHEN nvl(CH.middle_name, '') IS NULL THEN '' ELSE CH.middle_name || ' ' END) || nvl(CH.last_name, '') AS RMName, ");
                // This correlated subquery runs per row, within the org, partner, channel and
                // model of the row's channel model link x. It starts at the row's agent and climbs
                // SUPERVISOR_ID links with CONNECT BY, where LEVEL 1 is the agent itself. LISTAGG
                // joins "code,designation level" entries in level order: agent A1 at level 3 under
                // S1 at level 2 yields "A1,3, S1,2".
                sbQuery.Append(@" ( SELECT LISTAGG(NVL(agent_code || ',' || DESIGNATION_LEVEL, ' '), ', ') WITHIN GROUP (ORDER BY AGENT_LEVEL) FROM (SELECT * FROM (SELECT DISTINCT B.agent_code, B.AGENT_NAME, B.DESIGNATION_LEVEL, LEVEL AS AGENT_LEVEL FROM (SELECT A.AGENT_NAME, A.agent_code, t.SUPERVISOR_ID, t.AGENT_ID, D.DESIGNATION_LEVEL FROM AM_AGENT_DESIGNATION_T t ");

                sbQuery.Append(@" LEFT JOIN AM_AGENT_T A ON A.ORG_ID = t.ORG_ID AND A.AGENT_ID = t.AGENT_ID ");
                sbQuery.Append(@" LEFT OUTER JOIN AM_DESIGNATION_T D ON D.ORG_ID = T.ORG_ID AND D.DESIGNATION_ID = T.DESIGNATION_ID ");
                sbQuery.Append(@" WHERE t.ORG_ID = x.org_id AND T.PARTNER_ID = x.PARTNER_ID AND T.CHANNEL_ID = x.CHANNEL_ID AND T.MODEL_ID = x.MODEL_ID ) B ");
                sbQuery.Append(@" START WITH AGENT_ID = ch.agent_id CONNECT BY AGENT_ID = PRIOR SUPERVISOR_ID ORDER BY LEVEL))) AS SecondManagerCode, ");
                // Same walk as SecondManagerCode, but it lists composed names, built like RMName,
                // with their designation levels.
                sbQuery.Append(@" (SELECT LISTAGG(NVL(AGENT_NAME || ',' || DESIGNATION_LEVEL, ''), ', ') WITHIN GROUP (ORDER BY AGENT_LEVEL) FROM (SELECT * FROM (SELECT DISTINCT B.agent_code, B.AGENT_NAME, B.DESIGNATION_LEVEL, LEVEL AS AGENT_LEVEL FROM (SELECT nvl(A.first_name, '') || ' ' || (CASE WHEN nvl(A.middle_name, '') IS NULL THEN '' ELSE A.middle_name || ' ' END) || nvl(A.last_name, '') AS AGENT_NAME, A.agent_code, t.SUPERVISOR_ID, t.AGENT_ID, D.DESIGNATION_LEVEL FROM AM_AGENT_DESIGNATION_T t ");

                sbQuery.Append(@" LEFT JOIN AM_AGENT_T A ON A.ORG_ID = t.ORG_ID AND A.AGENT_ID = t.AGENT_ID ");
                sbQuery.Append(@" LEFT OUTER JOIN AM_DESIGNATION_T D ON D.ORG_ID = T.ORG_ID AND D.DESIGNATION_ID = T.DESIGNATION_ID ");
                sbQuery.Append(@" WHERE t.ORG_ID = x.org_id AND T.PARTNER_ID = x.PARTNER_ID AND T.CHANNEL_ID = x.CHANNEL_ID AND T.MODEL_ID = x.MODEL_ID ) B ");
                sbQuery.Append(@" START WITH AGENT_ID = ch.agent_id CONNECT BY AGENT_ID = PRIOR SUPERVISOR_ID ORDER BY LEVEL))) AS  SecondManagerName ");



                // Group, region and area join on successively longer keys. Because these are outer
                // joins, a branch missing any of them still appears with NULLs.
                sbQuery.Append(@" FROM AM_PARTNER_T amt ");
                sbQuery.Append(@" INNER JOIN AM_PARTNER_BRANCHES_T apbt ON (amt.ORG_ID = apbt.ORG_ID AND amt.partner_id = apbt.partner_id ) ");
                sbQuery.Append(@" LEFT OUTER JOIN AM_PARTNER_GROUP_T APGT ON (apbt.ORG_ID = APGT.ORG_ID AND apbt.PARTNER_ID = APGT.PARTNER_ID AND apbt.GROUP_ID = APGT.PARTNER_GROUP_ID) ");
                sbQuery.Append(@" LEFT OUTER JOIN AM_PARTNER_REGION_T APRT ON (apbt.ORG_ID = APRT.ORG_ID AND apbt.PARTNER_ID = APRT.PARTNER_ID AND apbt.GROUP_ID = APRT.PARTNER_GROUP_ID AND apbt.REGION_ID = APRT.PARTNER_REGION_ID) ");
                sbQuery.Append(@" LEFT OUTER JOIN AM_PARTNER_AREA_T APAT ON (apbt.ORG_ID = APAT.ORG_ID AND apbt.PARTNER_ID = APAT.PARTNER_ID AND apbt.GROUP_ID = APAT.PARTNER_GROUP_ID AND apbt.REGION_ID = APAT.PARTNER_REGION_ID AND apbt.AREA_ID = APAT.PARTNER_AREA_ID) ");

                // AMT5 matches on organization and IS_PARTNER = 0 alone, and apbt5 then picks that
                // partner's branch whose id equals the row's AGENCY_BRANCH_ID. Several such
                // partner rows would each add a row, and SELECT DISTINCT folds together those that
                // come out identical.
                sbQuery.Append(@" LEFT OUTER JOIN AM_PARTNER_T AMT5 ON (amt.ORG_ID = amt5.ORG_ID AND AMT5.IS_PARTNER = 0) ");
                sbQuery.Append(@" LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt5 ON (amt5.ORG_ID = apbt5.ORG_ID AND amt5.partner_id = apbt5.partner_id AND APBT5.PARTNER_BRANCH_ID = APBT.AGENCY_BRANCH_ID) ");
                sbQuery.Append(@" LEFT OUTER JOIN AM_PARTNER_REGION_T APRT5 ON (apbt5.ORG_ID = APRT5.ORG_ID AND apbt5.PARTNER_ID = APRT5.PARTNER_ID AND apbt5.GROUP_ID = APRT5.PARTNER_GROUP_ID AND apbt5.REGION_ID = APRT5.PARTNER_REGION_ID) ");

                // Adds the agents tagged to the branch, then their channel model link x, channel,
                // model and designation. A branch with no tagged agent keeps one row with these
                // columns NULL.
                sbQuery.Append(@" LEFT OUTER JOIN AM_AGENT_PARTNER_BRANCHES_T AGPB ON (apbt.ORG_ID = AGPB.ORG_ID AND apbt.partner_id = AGPB.partner_id and apbt.partner_branch_id = AGPB.branch_id) ");
                sbQuery.Append(@" LEFT OUTER JOIN am_agent_t ch ON (AGPB.ORG_ID = ch.ORG_ID AND AGPB.AGENT_ID = ch.AGENT_ID) ");
                sbQuery.Append(@" LEFT OUTER JOIN AM_AGENT_CHANNEL_MODEL_T x ON ch.org_id = x.org_id and ch.agent_id = x.agent_id AND amt.PARTNER_ID = x.PARTNER_ID ");
                sbQuery.Append(@" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T ADCT ON x.ORG_ID = ADCT.ORG_ID AND x.CHANNEL_ID = ADCT.CHANNEL_ID ");
                sbQuery.Append(@" LEFT OUTER JOIN AM_CHANNEL_MODEL_T MOD ON (x.ORG_ID = MOD.ORG_ID AND x.CHANNEL_ID = MOD.CHANNEL_ID AND x.MODEL_ID = MOD.MODEL_ID) ");
                sbQuery.Append(@" LEFT OUTER JOIN AM_AGENT_DESIGNATION_T AGD ON AGD.ORG_ID = x.ORG_ID AND AGD.AGENT_ID = x.AGENT_ID AND AGD.PARTNER_ID = x.PARTNER_ID AND AGD.CHANNEL_ID = x.CHANNEL_ID AND AGD.MODEL_ID = x.MODEL_ID ");

                // NOT EXISTS keeps only agents with no subordinate in the same partner, channel
                // and model tagged to the same branch, so each branch lists its lowest-level
                // agents. When AGD is NULL, every comparison in the subquery fails, so untagged
                // branches pass.
                sbQuery.Append(@" WHERE NOT EXISTS ( SELECT AGD1.AGENT_ID FROM AM_AGENT_DESIGNATION_T AGD1 LEFT JOIN AM_AGENT_PARTNER_BRANCHES_T APB1 ON AGD1.ORG_ID = APB1.ORG_ID AND AGD1.AGENT_ID = APB1.AGENT_ID AND AGD1.PARTNER_ID = APB1.PARTNER_ID WHERE  AGD.ORG_ID = AGD1.ORG_ID AND AGD.PARTNER_ID = AGD1.PARTNER_ID AND AGD.CHANNEL_ID = AGD1.CHANNEL_ID AND AGD.MODEL_ID = AGD1.MODEL_ID AND AGD1.SUPERVISOR_ID = AGD.AGENT_ID AND APB1.BRANCH_ID = AGPB.branch_id) AND amt.ORG_ID = '" + EscapeSql(org_id) +"' ");

                // An empty value or "0" leaves the partner unfiltered.
                if (!string.IsNullOrEmpty(Partner_ID))
                {
                    if (Partner_ID != "0")
                    {
                        sbQuery.Append(@" AND amt.Partner_ID = '" + EscapeSql(Partner_ID) +"' ");
                    }
                }

                // The same rule applies to the region. When the filter is applied, the condition
                // on the outer-joined APRT5 also drops branches with no linked region.
                if (!string.IsNullOrEmpty(FifthP_Region_ID))
                {
                    if (FifthP_Region_ID != "0")
                    {
                        sbQuery.Append(@" AND APRT5.PARTNER_REGION_ID = '" + EscapeSql(FifthP_Region_ID) +"' ");
                    }
                }

                DataTable SubRes = DB.ExecuteQuery(sbQuery.ToString());
                dataSourceList.Add(ReportHelper.GetDataSet(SubRes, "TaggingReport"));

                var sbQuery1 = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                sbQuery1.Append(@" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = '" + EscapeSql(org_id) + "' ");

                DataTable Header = DB.ExecuteQuery(sbQuery1.ToString());
                dataSourceList.Add(ReportHelper.GetDataSet(Header, "OrgDataSet"));

                // The header query selects no ImageData column, yet the parameter below reads it
                // from Header after this call, so this step must stay ahead of that read.
                ReportsService.SetImagePath(Header);

                var rd = new RdlcReportModel();
                var rptParam = new List<ReportParameter>();

                // Rows[0] throws if the organization has no setup row, and that ends in the catch.
                rptParam.Add(new ReportParameter("ImagePath", Header.Rows[0]["ImageData"].ToString()));

                rd.ReportPath = Server.MapPath(@"../TaggingReport/TaggingReport.rdlc");
                rd.DataSources = dataSourceList;
                rd.ReportParameters = rptParam.ToArray();
                ReportHelper.PrepareReport(rd, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }

}
