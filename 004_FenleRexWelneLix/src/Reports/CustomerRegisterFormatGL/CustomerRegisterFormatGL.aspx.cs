/*
 * Produces a customer register of issued documents for one organisation. Filters are read from the
 * query string, or from posted form fields when it is empty, and inlined into a single SQL query.
 * That query joins each document header to its client, address, agent, channel and industry data,
 * and the rows are bound as PolicyActivationReport to an RDLC report. Codes and display names for
 * the chosen agent and channel are passed on as report parameters. Any exception is logged and
 * written out through ReportHelper.
 */
using System;
using System.Data;
using System.Collections.Generic;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using Microsoft.Reporting.WebForms;

namespace FenleRex.WelneLix.Reports.CustomerRegisterFormatGL
{
    public partial class CustomerRegisterFormatGL : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Doubles single quotes, turning a'b into a''b, so the value stays inside its quoted
        /// literal. Null stays null and concatenates as empty.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Runs once per first request; every call builds the query afresh from the current
        /// request.
        /// </summary>
        public void PrepareReport()
        {
            try
            {

                List<ReportDataSource> dataSource = new List<ReportDataSource>();
                List<ReportParameter> reportParameter = new List<ReportParameter>();
                string OrgId = string.Empty;
                string CHANNEL_ID = string.Empty;
                string AGENT_ID = string.Empty;
                string GDH_DOC_REFERENCE_NO = string.Empty;
                string DateFrom = string.Empty;
                string DateTo = string.Empty;
                string AGENT_NAME = string.Empty;
                string CHANNEL_NAME = string.Empty;
                // The query string takes precedence whenever it holds any key; with no query
                // string and no form fields, every value remains empty.
                if (Request.QueryString.Count != 0)
                {
                    OrgId = Request.QueryString["OrgId"];
                    CHANNEL_ID = Request.QueryString["CHANNEL_ID"];
                    AGENT_NAME = Request.QueryString["AGENT_NAME"];
                    CHANNEL_NAME = Request.QueryString["CHANNEL_NAME"];
                    AGENT_ID = Request.QueryString["AGENT_ID"];
                    GDH_DOC_REFERENCE_NO = Request.QueryString["GDH_DOC_REFERENCE_NO"];
                    DateFrom = Request.QueryString["DateFrom"];
                    DateTo = Request.QueryString["DateTo"];

                }
                else if (Request.Form.Count != 0)
                {
                    OrgId = Request.Form["OrgId"];
                    CHANNEL_ID = Request.Form["CHANNEL_ID"];
                    AGENT_ID = Request.Form["AGENT_ID"];
                    GDH_DOC_REFERENCE_NO = Request.Form["GDH_DOC_REFERENCE_NO"];
                    // A missing DateFrom or DateTo throws on ToString, which lands in the catch
                    // and produces an error response instead of a report.
                    DateFrom = Request.Form["DateFrom"].ToString();
                    DateTo = Request.Form["DateTo"].ToString();
                    AGENT_NAME = Request.Form["AGENT_NAME"];
                    CHANNEL_NAME = Request.Form["CHANNEL_NAME"];
                }
                // NoofLives counts joined rows with count(*), so a header with no insured items
                // still yields 1 through the outer join's null row, while three items yield 3.
                // ContactPerson takes the max over the client's contacts, so when there are
                // several, only the one sorting last appears. RiskCategorization joins the group,
                // industry and occupational-class descriptions with spaces. The DBSyntax.NVL
                // wrappers supply '-' or 0 as the fallback values.
                string query =
                   @"SELECT
                            CHANN.CHANNEL_NAME CHANNEL,
                            CHANN.CHANNEL_ID CHANNELID,
                            IND.DETAIL_CODE,
                            INDG.DESCRIPTION || ' ' || IND.DESCRIPTION || ' ' || PARADTL.DESCRIPTION AS RiskCategorization,
                            TO_CHAR(HD.GDH_COMM_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') PolStartDate,
                            TO_CHAR(HD.GDH_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') PolEndDate,
                            HD.GDH_DOC_REFERENCE_NO SchemeID,
                            " + DBSyntax.NVL + @"(HD.GDH_GROSS_PREMIUM,0) GrossContribution,
                            (SELECT count(*) totalLives
             	FROM TK_DOC_HEADER_T a left outer join  GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code AND
				a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type 
				and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no and a.application_id = i.application_id)
				WHERE a.ORG_ID = HD.ORG_ID and a.BRANCH_ID = HD.BRANCH_ID and a.product_code = HD.product_code and a.sub_product_code = HD.sub_product_code and a.takaful_type = HD.takaful_type and a.document_type = HD.document_type and a.record_type = HD.record_type and a.document_no = HD.document_no and a.document_year = HD.document_year and a.issue_count = HD.issue_count and a.endorsement_no = HD.endorsement_no and a.application_id = HD.application_id)
				NoofLives,
                            (SELECT max(b.CONTACT_NAME) FROM GLAS_CLIENT_CONTACTPERSON_T b where CLT.ORG_ID = b.ORG_ID AND CLT.CLIENT_CODE = b.CLIENT_CODE)
                            ContactPerson,
                            " + DBSyntax.NVL + @"(CLT.VAT_REG_NO,'-') NTN,
                            CLT.CLIENT_DESC ParticipantName,
                            " + DBSyntax.NVL + @"(ADDR.PHONE1,'-') PHONE,
                            " + DBSyntax.NVL + @"(ADDR.FAX1, '-') Fax,
                            ADDR.email EmailAddress,
                            ADDR.ZIP_CODE PostalCode,
                            ADDR.ADDRESS1 Address,
                            ADDR.MOBILE_PHONE Cell,
                            CTY.CITY_NAME City,
                            AGT.AGENT_NAME Agent,
                            AGT.AGENT_ID AgentCode 
                FROM  TK_DOC_HEADER_T HD
                LEFT OUTER JOIN GLAS_CLIENT_SETUP_T CLT ON (HD.ORG_ID = CLT.ORG_ID AND HD.PPS_PARTY_CODE = CLT.CLIENT_CODE)
                LEFT OUTER JOIN ENTITY_ADDRESS_T ADDR ON (ADDR.ORG_ID = CLT.ORG_ID AND ADDR.ENTITY_CODE = CLT.CLIENT_CODE AND ADDR.ENTITY_TYPE = 'CLT')
                LEFT OUTER JOIN COUNTRY_CITY_T CTY ON (CTY.CITY_CODE = ADDR.CITY_CODE AND CTY.COUNTRY_CODE = ADDR.COUNTRY_CODE AND  CTY.STATE_CODE = ADDR.STATE_CODE  )
                LEFT OUTER JOIN am_agent_t AGT ON (AGT.ORG_ID = HD.ORG_ID AND  AGT.AGENT_ID = HD.PRODUCER_CODE)
                LEFT OUTER JOIN AM_AGENT_CHANNEL_T chn ON (AGT.ORG_ID = CHN.ORG_ID AND  AGT.AGENT_ID = CHN.AGENT_ID)
                LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T CHANN ON (CHANN.ORG_ID = CHN.ORG_ID AND  CHANN.CHANNEL_ID = CHN.CHANNEL_ID)
                LEFT OUTER JOIN INDUSTRY_DETAIL_T IND ON (IND.org_id = CLT.org_id AND IND.detail_code =CLT.nature_of_business )
                LEFT OUTER JOIN INDUSTRY_GROUP_T INDG ON (INDG.GROUP_CODE = IND.GROUP_CODE AND INDG.ORG_ID = IND.ORG_ID)
                LEFT OUTER JOIN GEN_PARAM_SETUPHD_T PARAHD ON (PARAHD.ORG_ID = IND.ORG_ID AND PARAHD.APPLICATION_ID =HD.APPLICATION_ID  AND PARAHD.SETUP_NAME ='OCCUPATIONAL CLASS')
                LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T PARADTL ON (PARADTL.ORG_ID = PARAHD.ORG_ID AND PARADTL.APPLICATION_ID = PARAHD.APPLICATION_ID AND PARADTL.SETUP_ID = PARAHD.SETUP_ID AND PARADTL.ABBREVIATION = to_char(IND.OCCUPATIONAL_CLASS))
                WHERE HD.ORG_ID='" + EscapeSql(OrgId) + "' and HD.GDH_DOC_REFERENCE_NO IS NOT NULL AND  trunc(HD.GDH_ISSUE_DATE) BETWEEN '" + EscapeSql(DateFrom) + "' AND '" + EscapeSql(DateTo) + "'";

                // Filters added below narrow the base WHERE, which already requires the
                // organisation, a non-null reference number and a truncated issue date inside the
                // inclusive range. CHANNEL_ID 0 means every channel.
                if (CHANNEL_ID != "0")
                {
                    query = query + "and  CHANN.CHANNEL_ID='" + EscapeSql(CHANNEL_ID) + "'";
                }
                // AGENT_ID 0 means all agents, and GDH_DOC_REFERENCE_NO All means all documents.
                // Any other value, including an empty one, filters by exact match.
                if (AGENT_ID != "0")
                {
                    query = query + " AND AGT.AGENT_ID ='" + EscapeSql(AGENT_ID) + "'";
                }
                if (GDH_DOC_REFERENCE_NO != "All")
                {
                    query = query + " AND HD.GDH_DOC_REFERENCE_NO ='" + EscapeSql(GDH_DOC_REFERENCE_NO) + "' ";
                }

                // The query runs without bind parameters because the values are already in the
                // text.
                DataTable dataTable = DB.ExecuteQuery(query);
                // The rows are labelled PolicyActivationReport, the name under which the report
                // definition looks them up.
                dataSource.Add(ReportHelper.GetDataSet(dataTable, "PolicyActivationReport"));

                RdlcReportModel reportData = new RdlcReportModel();
                /*
                 * Report Path
                 */
                reportData.ReportPath = Server.MapPath("../CustomerRegisterFormatGL/CustomerRegisterFormatGL.rdlc"); ;
                /*
                 * Report Parameter
                 */
                reportData.DataSources = dataSource;
                // Both codes and names go to the report so it can show the chosen channel and
                // agent; the dates are passed as received.
                reportParameter.Add(new ReportParameter("DateFrom", DateFrom));
                reportParameter.Add(new ReportParameter("DateTo", DateTo));
                reportParameter.Add(new ReportParameter("GDH_DOC_REFERENCE_NO", GDH_DOC_REFERENCE_NO));
                reportParameter.Add(new ReportParameter("Channel", CHANNEL_ID));
                reportParameter.Add(new ReportParameter("Agent", AGENT_ID));
                reportParameter.Add(new ReportParameter("ChannelName", CHANNEL_NAME));
                reportParameter.Add(new ReportParameter("AgentName", AGENT_NAME));

                // Seven parameters were added above, so the array is always assigned.
                if (reportParameter.Count > 0)
                    reportData.ReportParameters = reportParameter.ToArray();
                /*
                 * Prepare Report
                 */
                ReportHelper.PrepareReport(reportData, ReportViewer1);
            }
            catch(Exception ex)
            {
                // The error is logged before the response is written, so the cause is recorded
                // even if writing the response fails.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response,ex);
            }
            
        }


    }
}
