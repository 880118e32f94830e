/*
 * Produces a customer master listing of posted policy documents. The page reads its filters from
 * the query string or, if that is empty, from posted form fields. It appends each active filter to
 * one large SQL text as a quoted literal, runs it and binds the rows as data source CM to an RDLC
 * report. The same raw inputs, plus display names for the chosen agent, channel, participant and
 * region, go to the report as parameters. Errors at any step are logged and reported through
 * ReportHelper instead of the viewer.
 */
using System;
using System.Data;
using System.Collections.Generic;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using Microsoft.Reporting.WebForms;


namespace FenleRex.WelneLix.Reports.CustomerMasterGL
{
    public partial class CustomerMaster : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip the rebuild, so the query runs once per fresh request.
            if (!IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Doubles every single quote so a value can sit between quotes in the SQL text without
        /// ending the literal early; for example O'Neil becomes O''Neil. Null passes through as
        /// null, which string concatenation then renders as nothing.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Each call rebuilds the query and the report from the current request; nothing is kept
        /// between requests.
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
                string Participant = string.Empty;
                string DateFrom = string.Empty;
                string DateTo = string.Empty;
                string SelectedAgent = string.Empty;
                string SelectedChannel = string.Empty;
                string SelectedParticipate = string.Empty;
                string PolicyType = string.Empty;
                string SelectedRegion = string.Empty;
                string RegionID = string.Empty;
                string REGION_ID = string.Empty;
                string SelectedPolicyType = string.Empty;
                // The query string wins whenever it has any key, and form fields are read only
                // when it is empty. With neither, every filter stays an empty string.
                if (Request.QueryString.Count != 0)
                {
                    OrgId = Request.QueryString["OrgId"];
                    CHANNEL_ID = Request.QueryString["CHANNEL_ID"];
                    SelectedAgent = Request.QueryString["SelectedAgent"];
                    SelectedChannel = Request.QueryString["SelectedChannel"];
                    AGENT_ID = Request.QueryString["AGENT_ID"];
                    GDH_DOC_REFERENCE_NO = Request.QueryString["GDH_DOC_REFERENCE_NO"];
                    Participant = Request.QueryString["Participant"];
                    SelectedParticipate = Request.QueryString["SelectedParticipate"];
                    DateFrom = Request.QueryString["DateFrom"];
                    DateTo = Request.QueryString["DateTo"];
                    PolicyType = Request.QueryString["PolicyType"];
                    SelectedRegion = Request.QueryString["SelectedRegion"];
                    RegionID = Request.QueryString["RegionID"];
                    PolicyType = Request.QueryString["PolicyType"];
                }
                else if (Request.Form.Count != 0)
                {
                    OrgId = Request.Form["OrgId"];
                    CHANNEL_ID = Request.Form["CHANNEL_ID"];
                    AGENT_ID = Request.Form["AGENT_ID"];
                    GDH_DOC_REFERENCE_NO = Request.Form["GDH_DOC_REFERENCE_NO"];
                    Participant = Request.Form["Participant"];
                    // Unlike the other fields, a missing DateFrom or DateTo throws here on
                    // ToString, and the catch below turns that into an error response.
                    DateFrom = Request.Form["DateFrom"].ToString();
                    DateTo = Request.Form["DateTo"].ToString();
                    SelectedAgent = Request.Form["SelectedAgent"];
                    SelectedChannel = Request.Form["SelectedChannel"];
                    SelectedParticipate = Request.Form["SelectedParticipate"];
                    PolicyType = Request.Form["PolicyType"];
                    SelectedRegion = Request.Form["SelectedRegion"];
                    RegionID = Request.Form["RegionID"];
                    PolicyType = Request.Form["PolicyType"];
                }
                // Each row is one policy header grouped with its contact, address and agent
                // details. NoofLives counts distinct insured items, and GrossCont sums
                // contributions from the installment rows. POLICYSTATUS compares expiry with
                // today: an expiry five days ahead is Active, one ten days ago falls within the
                // one-month ADD_MONTHS window and is Grace, and one two months ago is In-Active.
                // FirstStartDate is filled only when ISSUE_COUNT is 1.
                string query =
  @"SELECT a.AML_RISK_PROFILE risk_Categorization,  MASTER_REF_NO SCHEME_ID,   b.VAT_REG_NO NTN, CASE WHEN a.ISSUE_COUNT = 1 then to_char(a.GDH_COMM_DATE,'dd-Mon-yyyy') ELSE null END AS FirstStartDate, ea.zip_code PostalCode,  case 
                when trunc(a.GDH_EXPIRY_DATE) >= trunc(sysdate) then 'Active' 
                when ADD_MONTHS(trunc(a.GDH_EXPIRY_DATE), 1) >= TRUNC(SYSDATE) then 'Grace' 
                else 'In-Active' end as POLICYSTATUS,
                b.CLIENT_DESC as participantName,
                to_char(a.GDH_COMM_DATE,'dd-Mon-yyyy') AS PolStartDate, 
                to_char(a.GDH_EXPIRY_DATE,'dd-Mon-yyyy') AS PolEndDate,
                e.CONTACT_NAME ContactPersonName,
                e.EMAIL CPEmail,
                bus.BUS_UNIT_DESC ClientBranchName,
                e.MOBILE_NO CPContactNo,
                ea.ADDRESS1 || ' ' || ea.ADDRESS2  cpaddress,      
                c.CITY_NAME CPCITY,
                ea.FAX1 || ' , ' || ea.FAX2 CPFax,
                e.landline_no CPTel,
                count(DISTINCT i.ITEM_NO) NoofLives,
                CASE a.PAYMENT_MODE WHEN 'M' THEN 'Monthly' WHEN 'Q' THEN 'Quarterly' WHEN 'H' THEN 'Half Yearly' ELSE 'Annually' END AS PaymentMode, 
                ch.AGENT_ID AgentCode,
                ch.AGENT_NAME AgentName,
                sum(ins1.GROSS_CONT_AFTER_DISC * 1) GrossCont
                FROM 
                tk_doc_header_t a
                LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b ON (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE)
                LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID AND a.BRANCH_ID = i.BRANCH_ID AND a.product_code = i.product_code AND a.sub_product_code = i.sub_product_code
                AND a.takaful_type = i.takaful_type AND a.document_type = i.document_type AND a.record_type = i.record_type AND a.document_no = i.document_no AND a.document_year = i.document_year
                AND a.issue_count = i.issue_count AND a.endorsement_no = i.endorsement_no AND a.application_id = i.application_id)
                LEFT OUTER JOIN GLAS_DOC_ITEM_INSTALLMENTS_T ins ON (I.ORG_ID = ins.ORG_ID AND I.BRANCH_ID = ins.BRANCH_ID AND I.product_code = ins.product_code AND i.sub_product_code = ins.sub_product_code AND i.takaful_type = ins.takaful_type AND i.document_type = ins.document_type AND ins.record_type  = 'O' AND i.document_no = ins.document_no AND i.document_year = ins.document_year AND i.issue_count = ins.issue_count AND i.endorsement_no = iNS.endorsement_no AND i.application_id = ins.application_id AND ins.ITEM_NO = i.ITEM_NO)
                LEFT OUTER JOIN GLAS_DOC_ITEM_INSTALLMENTS_T ins1 ON (ins.ORG_ID = ins1.ORG_ID AND ins.BRANCH_ID = ins1.BRANCH_ID AND ins.product_code = ins1.product_code AND ins.sub_product_code = ins1.sub_product_code AND ins.takaful_type = ins1.takaful_type AND ins.document_type = ins1.document_type AND i.RECORD_TYPE = ins1.record_type AND ins.document_no = ins1.document_no AND ins.document_year = ins1.document_year AND ins.issue_count = ins1.issue_count AND ins.endorsement_no = iNS1.endorsement_no AND ins.application_id = ins1.application_id AND ins.ITEM_NO  = ins1.ITEM_NO and ins.serial_no=ins1.serial_no)
                LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bus ON (bus.ORG_ID = a.ORG_ID AND bus.CLIENT_CODE = a.PPS_PARTY_CODE) 
                LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON (e.ORG_ID = a.ORG_ID AND e.CLIENT_CODE = a.PPS_PARTY_CODE AND e.BUS_UNIT_CODE = bus.BUS_UNIT_CODE)
                LEFT OUTER JOIN ENTITY_ADDRESS_T ea ON (a.org_id = ea.org_id AND e.BUS_UNIT_CODE = ea.ENTITY_CODE AND ea.ENTITY_TYPE = 'CLTBR')
                LEFT OUTER JOIN COUNTRY_CITY_T c ON (c.COUNTRY_CODE = ea.COUNTRY_CODE AND c.STATE_CODE = ea.STATE_CODE AND c.CITY_CODE = ea.CITY_CODE) 
                LEFT OUTER JOIN am_agent_t ch ON (a.ORG_ID = ch.ORG_ID AND a.PRODUCER_CODE = ch.AGENT_ID)
                LEFT OUTER JOIN AM_AGENT_PARTNER_BRANCHES_T ap ON (ap.ORG_ID = a.ORG_ID AND ap.AGENT_ID = a.PRODUCER_CODE)
                LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (apbt.ORG_ID = a.ORG_ID AND apbt.partner_id = ap.partner_id AND apbt.PARTNER_BRANCH_ID = ap.branch_id)
                LEFT OUTER JOIN AM_PARTNER_REGION_T re ON (re.ORG_ID = a.ORG_ID AND re.PARTNER_ID = apbt.PARTNER_ID AND re.PARTNER_REGION_ID = APBT.REGION_ID)
                LEFT OUTER JOIN AM_AGENT_CHANNEL_MODEL_T acm ON (acm.ORG_ID = APBT.ORG_ID AND ACM.AGENT_ID = CH.AGENT_ID AND acm.PARTNER_ID = re.PARTNER_ID)
                LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T dc ON (dc.ORG_ID = ACM.ORG_ID AND dc.CHANNEL_ID = ACM.CHANNEL_ID)
                WHERE a.Document_type = 'P' AND a.POSTING_TAG = 'Y'";
                // Any other PolicyType, including empty or null, applies no issue-count filter, so
                // both first-issue and later-issue documents appear.
                if (PolicyType == "New Business")
                {
                    query = query + " AND a.ISSUE_COUNT = 1";

                }
                if (PolicyType == "Renewal")
                {
                    query = query + " AND a.ISSUE_COUNT > 1";
                }
                // The sentinels All and 0 mean no filter. Only RegionID is also checked for null;
                // for the other filters a missing value differs from every sentinel, so the
                // condition is appended comparing against an empty literal.
                if (RegionID != "All" && RegionID != null && RegionID != "0")
                {
                    query = query + " AND re.PARTNER_REGION_ID ='" + EscapeSql(RegionID) + "'";
                }
                if (CHANNEL_ID != "All" && CHANNEL_ID != "0")
                {
                    query = query + " AND dc.CHANNEL_ID ='" + EscapeSql(CHANNEL_ID) + "'";
                }
                if (Participant != "All" && Participant != "0")
                {
                    query = query + " AND b.client_code ='" + EscapeSql(Participant) + "'";
                }
                // AGENT_ID is left unfiltered only for 0, and the document reference only for All;
                // each check uses its own sentinel set.
                if (AGENT_ID != "0")
                {
                    query = query + " AND ch.AGENT_ID ='" + EscapeSql(AGENT_ID) + "'";
                }
                if (GDH_DOC_REFERENCE_NO != "All")
                {
                    query = query + " AND a.MASTER_REF_NO ='" + EscapeSql(GDH_DOC_REFERENCE_NO) + "' ";
                }
                // The expiry range includes both ends, and the bounds go in as quoted text,
                // leaving their conversion to a date to the database. The GROUP BY must list every
                // selected column that is not aggregated, which is why the status CASE expression
                // is repeated in full; if one copy changes, the other must match.
                query = query + " AND a.GDH_EXPIRY_DATE BETWEEN '" + EscapeSql(DateFrom) + "' AND '" + EscapeSql(DateTo) + @"'
                GROUP BY a.PAYMENT_MODE,bus.BUS_UNIT_DESC,ea.FAX1,ea.FAX2,c.CITY_NAME,ea.ADDRESS1,ea.ADDRESS2,a.AML_RISK_PROFILE, e.landline_no, a.MASTER_REF_NO, b.CLIENT_DESC, to_char(a.GDH_COMM_DATE,'dd-Mon-yyyy'), to_char(a.GDH_EXPIRY_DATE,'dd-Mon-yyyy'),
                ch.AGENT_ID, ch.AGENT_NAME, e.CONTACT_NAME, e.EMAIL, e.MOBILE_NO, ea.zip_code, a.ISSUE_COUNT, b.VAT_REG_NO,
                case when trunc(a.GDH_EXPIRY_DATE) >= trunc(sysdate) then 'Active' 
                when ADD_MONTHS(trunc(a.GDH_EXPIRY_DATE), 1) >= TRUNC(SYSDATE) then 'Grace' 
                else 'In-Active' end";

                // No bind parameters are passed, since every filter value is already inlined in
                // the text.
                DataTable dataTable = DB.ExecuteQuery(query);
                // The label CM is the name under which the report definition finds these rows.
                dataSource.Add(ReportHelper.GetDataSet(dataTable, "CM"));

                RdlcReportModel reportData = new RdlcReportModel();
                /*
                 * Report Path
                 */
                reportData.ReportPath = Server.MapPath("../CustomerMasterGL/CustomerMaster.rdlc"); ;
                /*
                 * Report Parameter
                 */
                reportData.DataSources = dataSource;
                // The parameters carry the raw inputs for display, pairing codes such as
                // CHANNEL_ID and AGENT_ID with the names the caller sent separately; the query
                // itself used only the codes.
                reportParameter.Add(new ReportParameter("DateFrom", DateFrom));
                reportParameter.Add(new ReportParameter("DateTo", DateTo));
                reportParameter.Add(new ReportParameter("DOC_REFERENCE_NO", GDH_DOC_REFERENCE_NO));
                reportParameter.Add(new ReportParameter("PolType", PolicyType));
                reportParameter.Add(new ReportParameter("ChannelCode", CHANNEL_ID));
                reportParameter.Add(new ReportParameter("AgentCode", AGENT_ID));
                reportParameter.Add(new ReportParameter("ChannelName", SelectedChannel));
                reportParameter.Add(new ReportParameter("AgentName", SelectedAgent));
                reportParameter.Add(new ReportParameter("ParticipateName", SelectedParticipate));
                reportParameter.Add(new ReportParameter("Region", SelectedRegion));
                // Ten parameters were just added, so this test always passes.
                if (reportParameter.Count > 0)
                    reportData.ReportParameters = reportParameter.ToArray();
                /*
                 * Prepare Report
                 */
                ReportHelper.PrepareReport(reportData, ReportViewer1);
            }
            catch (Exception ex)
            {
                // The error is logged first and a response is then written through ReportHelper,
                // so the page still returns a readable message.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }

        }



    }
}
