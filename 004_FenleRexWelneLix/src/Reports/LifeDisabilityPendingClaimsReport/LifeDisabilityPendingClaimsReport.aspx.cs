/*
 * Lists claims whose benefit status is still open (pending, committee decision, investigate or
 * reopen) in an RDLC report, for one organisation, branch and application and a range of reporting
 * dates. On the first load the page reads the filter fields from the posted form and runs two
 * queries through DB.ExecuteQuery: the claims query and an organisation header query. Each result
 * table is wrapped as a named report data source. The dates, the user name and an image path taken
 * from the organisation row become report parameters, and ReportHelper.PrepareReport binds
 * everything to ReportViewer1. SqlNumber and SqlText turn the posted values into SQL text before
 * they are joined into the query strings, and any exception is logged and written to the response
 * instead of the report.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.UI;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;


namespace FenleRex.WelneLix.Reports.LifeDisabilityPendingClaimsReport
{
    /// <summary>
    /// Page whose load handler does nothing; all report work happens in
    /// LifeDisabilityPendingClaimsReport below.
    /// </summary>
    public class LifeDisabilityPendingClaimsReportParams : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
    /// <summary>
    /// Page that renders the pending-claims report into ReportViewer1 on its first load.
    /// </summary>
    public class LifeDisabilityPendingClaimsReport : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form2;
        /// <summary>
        /// Viewer control that ReportHelper.PrepareReport fills with the report definition, data
        /// sources and parameters.
        /// </summary>
        protected ReportViewer ReportViewer1;

        protected void Page_Load(object sender, EventArgs e)
        {
           
            // Runs the queries only when the request is not a postback of this page, so events
            // raised by the page's own controls do not rebuild the report.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Reads the filters, runs both queries, then collects data sources and parameters; the
        /// parameter list has to be complete before it is copied into model.ReportParameters and
        /// handed to ReportHelper.
        /// </summary>
        [Obsolete]
        private void PrepareReport()
        {
            try
            {
                List<ReportDataSource> ldts = new List<ReportDataSource>();
                RdlcReportModel model = new RdlcReportModel();
                List<ReportParameter> p = new List<ReportParameter>();

                // The indexer yields null when a form field is absent, and ToString then throws;
                // control goes to the catch block and no report is shown.
                string OrgId = Request.Form["OrgId"].ToString();
                string BranchId = Request.Form["BranchId"].ToString();
                string AppId = Request.Form["AppId"].ToString();
                string DateFrom = Request.Form["DateFrom"].ToString(); 
                string DateTo = Request.Form["DateTo"].ToString();  


                // Starts from claim intimations and left-joins the policy header whose endorsement
                // number is the highest found in GLAS_DOC_INSURED_ITEMS_T for that document and
                // insured item, and whose cover period contains the event date. It then joins the
                // insured member, the policy holder, the claim benefits, the assessment,
                // settlements, benefit names, the producing agent and the holder's contact person
                // for the member's branch. The WHERE clause tests ci.CLAIM_BENEFIT_STATUS, so
                // intimations with no matching benefit row drop out even though that join is an
                // outer join.
                string query = @"SELECT 
                                    ant.CLAIM_REFERENCE_NO,
                                    ant.POLICY_NO AS Policy_no,
                                    INITCAP(NVL(b.client_desc, '-')) AS Participant_Name,
                                    TO_CHAR(A.GDH_COMM_DATE, 'dd/Mon/yyyy') AS Policy_Start_Date,
                                    TO_CHAR(A.GDH_EXPIRY_DATE, 'dd/Mon/yyyy') AS Policy_End_Date,
                                    i.FIRST_Name || ' ' || i.Last_Name AS Member_Name,
                                    TO_CHAR(ant.EVENT_DATE, 'dd/Mon/yyyy') AS Date_of_Event,
                                    TO_CHAR(TRUNC(ant.REPORTING_DATE), 'dd/MM/yyyy') AS Claim_Intimation_Date,
                                    CASE
                                        WHEN ASSESSMENT_AMOUNT IS NOT NULL THEN ASSESSMENT_AMOUNT
                                        ELSE ci.Claim_AMOUNT
                                    END AS claimamount,
                                    ben.benefit_desc AS Claim_Benefit,
                                    agtt.AGENT_NAME AS Marketing_Executive,
                                    e.CONTACT_NAME AS Contact_Person,
                                    e.MOBILE_NO AS Contact,
                                    CASE      
                                        WHEN ci.CLAIM_BENEFIT_STATUS = 'P' THEN 'Pending'
                                        WHEN ci.CLAIM_BENEFIT_STATUS = 'CD' THEN 'Committee Decision'
                                        WHEN ci.CLAIM_BENEFIT_STATUS = 'RI' THEN 'Investigate'
                                        WHEN ci.CLAIM_BENEFIT_STATUS = 'RO' THEN 'Reopen'
                                    END AS claim_benefit_desc,
                                    CASE
                                        WHEN TRUNC(SYSDATE) - TRUNC(ant.REPORTING_DATE) <= 30 THEN 'Less than 1 Month'
                                        WHEN TRUNC(SYSDATE) - TRUNC(ant.REPORTING_DATE) BETWEEN 31 AND 90 THEN '1 - 3 Months'
                                        WHEN TRUNC(SYSDATE) - TRUNC(ant.REPORTING_DATE) BETWEEN 91 AND 180 THEN '4 - 6 Months'
                                        WHEN TRUNC(SYSDATE) - TRUNC(ant.REPORTING_DATE) BETWEEN 181 AND 360 THEN '7 - 12 Months'
                                        ELSE '> 12 Months'
                                    END AS Aging

                                    FROM

                                        TK_CLAIM_INTIMATION_T ant

                                    LEFT OUTER JOIN TK_DOC_HEADER_T A ON

                                            ant.ORG_ID = A.ORG_ID
                                        AND ant.BRANCH_ID = A.BRANCH_ID
                                        AND ant.sub_product_code = A.sub_product_code
                                        AND ant.policy_no = A.MASTER_REF_NO
                                        AND A.record_type = 'O'
                                        AND A.ENDORSEMENT_NO = (
                                            SELECT MAX(H.ENDORSEMENT_NO)
                                            FROM GLAS_DOC_INSURED_ITEMS_T H
                                            WHERE A.ORG_ID = H.ORG_ID
                                            AND A.BRANCH_ID = H.BRANCH_ID
                                            AND A.PRODUCT_CODE = H.PRODUCT_CODE
                                            AND A.SUB_PRODUCT_CODE = H.SUB_PRODUCT_CODE
                                            AND A.TAKAFUL_TYPE = H.TAKAFUL_TYPE
                                            AND A.DOCUMENT_TYPE = H.DOCUMENT_TYPE
                                            AND A.DOCUMENT_NO = H.DOCUMENT_NO
                                            AND A.RECORD_TYPE = H.RECORD_TYPE
                                            AND A.DOCUMENT_YEAR = H.DOCUMENT_YEAR
                                            AND A.ISSUE_COUNT = H.ISSUE_COUNT
                                            AND A.APPLICATION_ID = H.APPLICATION_ID
                                            AND ant.INSURED_ID = H.ITEM_NO)
                                            AND TRUNC(ant.EVENT_DATE) BETWEEN TRUNC(A.GDH_COMM_DATE) AND TRUNC(A.GDH_EXPIRY_DATE)

                                    LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON

                                            A.ORG_ID = i.ORG_ID
                                        AND A.BRANCH_ID = i.BRANCH_ID
                                        AND A.PRODUCT_CODE = i.product_code
                                        AND A.sub_product_code = i.sub_product_code
                                        AND A.takaful_type = i.takaful_type
                                        AND A.document_type = i.document_type
                                        AND A.record_type = i.record_type
                                        AND A.document_no = i.document_no
                                        AND A.document_year = i.document_year
                                        AND A.issue_count = i.issue_count
                                        AND A.endorsement_no = i.endorsement_no
                                        AND A.application_id = i.application_id
                                        AND ant.INSURED_ID = i.ITEM_NO 

                                    LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b ON

                                            A.ORG_ID = b.ORG_ID 
                                        AND A.PPS_PARTY_CODE = b.CLIENT_CODE 
                                        AND ant.POLICY_HOLDER = b.CLIENT_CODE

                                    LEFT OUTER JOIN TK_CLAIM_BENEFITS_T ci ON

                                            ant.ORG_ID = ci.ORG_ID 
                                        AND ant.BRANCH_ID = ci.BRANCH_ID 
                                        AND ant.SUB_PRODUCT_CODE = ci.SUB_PRODUCT_CODE 
                                        AND ant.APPLICATION_ID = ci.APPLICATION_ID
                                        AND ant.CLAIM_NO = ci.CLAIM_NO 
                                        AND ant.CLAIM_YEAR = ci.CLAIM_YEAR

                                    LEFT OUTER JOIN TK_CLAIM_ASSESSMENT_T ass ON

                                            ass.ORG_ID = ant.ORG_ID
                                        AND ass.BRANCH_ID = ant.BRANCH_ID
                                        AND ass.SUB_PRODUCT_CODE = ant.SUB_PRODUCT_CODE
                                        AND ass.APPLICATION_ID = ant.APPLICATION_ID
                                        AND ass.CLAIM_NO = ant.CLAIM_NO
                                        AND ass.CLAIM_YEAR = ant.CLAIM_YEAR
                                        AND ass.BENEFIT_CODE = ci.BENEFIT_CODE

                                    LEFT OUTER JOIN tk_claim_settlement_t tcs ON

                                            tcs.ORG_ID = ass.ORG_ID
                                        AND tcs.BRANCH_ID = ass.BRANCH_ID
                                        AND tcs.SUB_PRODUCT_CODE = ass.SUB_PRODUCT_CODE
                                        AND tcs.APPLICATION_ID = ass.APPLICATION_ID
                                        AND tcs.CLAIM_NO = ass.CLAIM_NO 
                                        AND tcs.CLAIM_YEAR = ass.CLAIM_YEAR        
                                        AND tcs.BENEFIT_CODE = ci.BENEFIT_CODE		

                                    LEFT OUTER JOIN glas_benefit_setup_t ben ON 

                                            ci.org_id = ben.org_id
                                        AND ci.application_id = ben.application_id
                                        AND ci.benefit_code = ben.BENEFIT_CODE    

                                    LEFT OUTER JOIN AM_AGENT_T agtt ON

                                            A.org_id = agtt.org_id
                                        AND A.PRODUCER_CODE = agtt.AGENT_Id

                                    LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON

                                            e.ORG_ID = b.ORG_ID
                                        AND e.CLIENT_CODE = b.CLIENT_CODE
                                        AND e.BUS_UNIT_CODE = i.item_branch_id
                     WHERE
                            ant.ORG_ID = " + SqlNumber(OrgId) + @"
                            AND ant.BRANCH_ID = " + SqlNumber(BranchId) + @"
                            AND ant.APPLICATION_ID = " + SqlNumber(AppId) + @"
                            AND TRUNC(ant.REPORTING_DATE) BETWEEN TO_DATE('" + SqlText(DateFrom) + @"', 'DD/MM/YYYY') 
                            AND TO_DATE('" + SqlText(DateTo) + @"', 'DD/MM/YYYY')
                            AND ci.CLAIM_BENEFIT_STATUS IN ('P','CD', 'RI', 'RO')";

                // Each row carries two derived values. claimamount takes the assessment amount
                // when one exists and otherwise the benefit's claimed amount. Aging buckets whole
                // days since the reporting date: 30 days gives 'Less than 1 Month', 45 gives '1 -
                // 3 Months', 200 gives '7 - 12 Months', and 361 or more falls to '> 12 Months'.
                System.Data.DataTable dataTable = DB.ExecuteQuery(query);
                // The data source name must match a data set name in the RDLC definition for the
                // report to find these rows.
                ldts.Add(ReportHelper.GetDataSet(dataTable, "SubmitBusiness"));

                // Add filter parameters
                if (!string.IsNullOrEmpty(DateFrom))
                {
                    // The date parameters echo the posted strings as typed; an empty value is
                    // shown as 'All' instead.
                    p.Add(new ReportParameter("DateFrom", DateFrom));
                }
                else
                {
                    p.Add(new ReportParameter("DateFrom", "All"));
                }
                if (!string.IsNullOrEmpty(DateTo))
                {
                    p.Add(new ReportParameter("DateTo", DateTo));
                }
                else
                {
                    p.Add(new ReportParameter("DateTo", "All"));
                }

                // Organization Logo
                string orgQry = @" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER
                FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + SqlNumber(OrgId) + "";
                // Returns the header details (logo, name, address and contact fields) for the
                // posted OrgId; the table becomes a second data source named OrgDataSet.
                System.Data.DataTable orgQryDataTable = DB.ExecuteQuery(orgQry);
                ldts.Add(ReportHelper.GetDataSet(orgQryDataTable, "OrgDataSet"));
                // SetImagePath runs on the same DataTable before the ImagePath parameter is read
                // from it, so this call must stay ahead of the Rows[0] access below.
                ReportsService.SetImagePath(orgQryDataTable);

                // Add Parameter for username
                p.Add(new ReportParameter("UserName", UserGlobals.GetUserName()));
                // ImageData is not among the columns orgQry selects; it is read from the table
                // after SetImagePath has run. When no organisation row matches, Rows[0] throws and
                // the catch block reports the error.
                p.Add(new ReportParameter("ImagePath", orgQryDataTable.Rows[0]["ImageData"].ToString()));

                // Set report path and parameters
                model.ReportPath = Server.MapPath("../LifeDisabilityPendingClaimsReport/LifeDisabilityPendingClaimsReport.rdlc");
                model.DataSources = ldts;
                model.ReportParameters = p.ToArray();

                // Hands the finished model to ReportHelper, which loads it into ReportViewer1.
                ReportHelper.PrepareReport(model, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                // Failures from any step, including missing form fields and SQL errors, are logged
                // first and then written to the response through ReportHelper.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }

        /// <summary>
        /// Doubles every single quote so the value stays inside one SQL string literal, e.g. O'Neil
        /// becomes O''Neil; null stays null and concatenates as empty text.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Turns a posted value into a plain invariant-culture number for SQL, or the word NULL
        /// when it does not parse.
        /// </summary>
        private static string SqlNumber(string value)
        {
            decimal number;
            // Accepts a leading sign, a decimal point and surrounding spaces, but not thousands
            // separators or exponents. For example, ' -12.50 ' gives -12.50, while '1,000', '' and
            // null all fail.
            if (decimal.TryParse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out number))
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }
            // In SQL an equality test such as ant.ORG_ID = NULL is never true, so an unparseable
            // id yields no rows rather than an error.
            return "NULL";
        }

    }
}
