/*
 * Builds a report of claim benefits whose status is 'C' or 'D' for one organisation, branch and
 * application within a reporting-date range. On the first request Page_Load calls PrepareReport.
 * PrepareReport reads the filters from the posted form and runs the claim query and an
 * organisation header query. It then packs both result tables, with the date, user and image
 * parameters, into an RdlcReportModel that ReportHelper.PrepareReport renders in ReportViewer1.
 * Form values reach the SQL text only through ToSqlNumber for ids and ToSqlText for dates, and any
 * exception is logged and written to the response in place of a report.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Web.UI;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Reports.LifeDisabilityClaimsServiceReport
{
    public partial class LifeDisabilityClaimsServiceReport : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request, so postbacks raised by the viewer itself do not
            // re-run the queries or rebuild the data sources.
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

                // These three collections gather everything the viewer needs and are handed over
                // only at the end, so a failure part-way leaves ReportViewer1 without data.
                List<ReportDataSource> dsList = new List<ReportDataSource>();
                RdlcReportModel ReportModel = new RdlcReportModel();
                List<ReportParameter> ReportParams = new List<ReportParameter>();

                // ToString is called on the indexer result, so a missing form field throws
                // NullReferenceException and ends in the catch block, while a present but empty
                // field continues as an empty string.
                var OrgId = Request.Form["OrgId"].ToString();
                var BranchId = Request.Form["BranchId"].ToString();
                var AppId = Request.Form["AppId"].ToString();

                // The dates stay as posted text and are parsed by the query with the day first
                // (DD/MM/YYYY).
                var DateFrom = Request.Form["DateFrom"].ToString();
                var DateTo = Request.Form["DateTo"].ToString();

                // Starts from claim intimations and left-joins the header whose cover period
                // contains the event date (record type 'O' for endorsement 0, otherwise 'P'), the
                // insured item, client, each benefit, its assessment unless assessment status is
                // 'R', settlements not marked reversed, the benefit description, agent and contact
                // person. The WHERE keeps only benefits with status 'C' or 'D', and DISTINCT
                // collapses rows repeated by the extra joins. Remarks is 'Claim Cancel' only when
                // the cancellation reason is 1, otherwise '-'. settlement_date is the truncated
                // assessment date formatted dd/Mon/yyyy when one exists.
                String sqlString = $@"SELECT DISTINCT
                                        initcap(nvl(b.client_desc, '-')) Participant_Name,
                                        ant.CLAIM_REFERENCE_NO,
                                        i.FIRST_Name || ' ' || i.Last_Name AS Member_Name,
                                        i.CNIC_NO AS cnic,
                                        ben.benefit_desc Claim_Benefit,
                                        TO_CHAR(TRUNC(ant.REPORTING_DATE), 'dd/Mon/yyyy') AS Claim_Intimation_Date,
                                        CASE
                                            WHEN ci.CLAIM_BENEFIT_STATUS = 'C' THEN 'Cancelled'
                                            WHEN ci.CLAIM_BENEFIT_STATUS = 'D' THEN 'Declind'
                                        ELSE ''
                                        END AS claim_benefit_desc,
                                        
                                        CASE 
							            WHEN ci.CLAIM_BENEFIT_STATUS IN ('C', 'D') AND ass.CLAIM_CANCELLATION_REASON = 1 THEN 'Claim Cancel'
			                            ELSE '-'
							            END AS Remarks,
							 
                                        CASE
                                        WHEN ci.CLAIM_BENEFIT_STATUS IN ('C', 'D') THEN ass.ASSESSMENT_AMOUNT
                                        ELSE COALESCE(ass.ASSESSMENT_AMOUNT, ci.INTIMATION_AMOUNT)
                                        END AS Final_Amount,
                                        CASE 
                                        WHEN ass.ASSESSMENT_DATE IS NOT NULL AND ci.CLAIM_BENEFIT_STATUS IN ('C', 'D') THEN 
                                        TO_CHAR(TRUNC(ass.ASSESSMENT_DATE), 'dd/Mon/yyyy')
                                        ELSE NULL
                                        END AS settlement_date
                                        
                                    FROM

                                        TK_CLAIM_INTIMATION_T ant
    
                                    LEFT OUTER JOIN TK_DOC_HEADER_T A

                                        ON A.ORG_ID = ant.ORG_ID 
                                        AND A.BRANCH_ID = ant.BRANCH_ID 
                                        AND A.SUB_PRODUCT_CODE = ant.SUB_PRODUCT_CODE 
                                        AND A.MASTER_REF_NO = ant.POLICY_NO 
                                        AND A.ENDORSEMENT_NO = ant.ENDORSEMENT_NO 
                                        AND A.APPLICATION_ID = ant.APPLICATION_ID
                                        AND A.RECORD_TYPE = CASE WHEN A.endorsement_no = 0 THEN 'O' ELSE 'P' END 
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
                    
                                            ass.ORG_ID = ci.ORG_ID
                                        AND ass.BRANCH_ID = ci.BRANCH_ID
                                        AND ass.SUB_PRODUCT_CODE = ci.SUB_PRODUCT_CODE
                                        AND ass.APPLICATION_ID = ci.APPLICATION_ID
                                        AND ass.CLAIM_NO = ci.CLAIM_NO
                                        AND ass.CLAIM_YEAR = ci.CLAIM_YEAR
                                        AND ass.BENEFIT_CODE = ci.BENEFIT_CODE
                                        AND nvl(ass.assessment_status,'N') <>'R'
					                    
                                   LEFT OUTER JOIN tk_claim_settlement_t tcs ON
                        
                                            tcs.ORG_ID = ass.ORG_ID
                                         AND tcs.BRANCH_ID = ass.BRANCH_ID
                                         AND tcs.SUB_PRODUCT_CODE = ass.SUB_PRODUCT_CODE
                                         AND tcs.APPLICATION_ID = ass.APPLICATION_ID
                                         AND tcs.CLAIM_NO = ass.CLAIM_NO
                                         AND tcs.CLAIM_YEAR = ass.CLAIM_YEAR
                                         AND tcs.BENEFIT_CODE = ass.BENEFIT_CODE
                                         and NVL(reverse_tag,'N') <> 'Y'
                              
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
                            ant.ORG_ID = {ToSqlNumber(OrgId)}
                            AND ant.BRANCH_ID = {ToSqlNumber(BranchId)}
                            AND ant.APPLICATION_ID = {ToSqlNumber(AppId)}
                            AND TRUNC(ant.REPORTING_DATE) BETWEEN TO_DATE('{ToSqlText(DateFrom)}', 'DD/MM/YYYY') 
                                                       AND TO_DATE('{ToSqlText(DateTo)}', 'DD/MM/YYYY')
                            AND ci.CLAIM_BENEFIT_STATUS IN ('C', 'D')";


                // Dates are bound as 'DD/MM/YYYY' text with no time part and the reporting date is
                // truncated, so rows reported at any time on DateTo fall inside the range. An empty date makes TO_DATE
                // return NULL and the query returns no rows.
                DataTable _data = DB.ExecuteQuery(sqlString);
                // The claim rows are registered under the name "SubmitBusiness", which the report
                // definition must use for its dataset.
                dsList.Add(ReportHelper.GetDataSet(_data, "SubmitBusiness"));
                // An empty DateFrom is shown as the text "All" in the report header; any other
                // value is shown exactly as posted.
                if (!string.IsNullOrEmpty(DateFrom))
                {
                    ReportParams.Add(new ReportParameter("DateFrom", DateFrom));
                }
                else
                {
                    ReportParams.Add(new ReportParameter("DateFrom", "All"));
                }

                // Same rule for DateTo: empty shows "All", anything else passes through unchanged.
                if (!string.IsNullOrEmpty(DateTo))
                {
                    ReportParams.Add(new ReportParameter("DateTo", DateTo));
                }
                else
                {
                    ReportParams.Add(new ReportParameter("DateTo", "All"));
                }


                // Header data comes from one organisation row selected by OrgId, which goes
                // through ToSqlNumber like the claim filters.
                string query =
                    $@" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER
                FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = {ToSqlNumber(OrgId)}";
                DataTable OrgData = DB.ExecuteQuery(query);
                dsList.Add(ReportHelper.GetDataSet(OrgData, "OrgDataSet"));
                // The SELECT returns no ImageData column, so SetImagePath has to run on OrgData
                // before the ImageData read below; swapping the order breaks that lookup.
                ReportsService.SetImagePath(OrgData);
                ReportParams.Add(new ReportParameter("UserName", UserGlobals.GetUserName()));
                // Rows[0] needs at least one organisation row; an unknown or non-numeric OrgId
                // yields an empty table, the index throws, and the catch reports the error.
                ReportParams.Add(new ReportParameter("ImagePath", OrgData.Rows[0]["ImageData"].ToString()));
                // MapPath resolves this relative path against the current request's folder, so the
                // path depends on where the page sits.
                ReportModel.ReportPath = Server.MapPath("../LifeDisabilityClaimsServiceReport/LifeDisabilityClaimsServiceReport.rdlc");
                ReportModel.DataSources = dsList;
                ReportModel.ReportParameters = ReportParams.ToArray();
                ReportHelper.PrepareReport(ReportModel, ReportViewer1);
            }
            catch (Exception ex)
            {
                // The error is logged first and then written to the response, so the user sees the
                // failure where the report would be.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }

        /// <summary>
        /// Turns a posted id into a bare integer literal for the SQL text. NumberStyles.Integer
        /// allows surrounding whitespace and a leading sign, so " 42 " becomes "42" and "-7" stays
        /// "-7". Null, "" and "4a" fail to parse and, like values outside the long range, become
        /// NULL. A condition such as ORG_ID = NULL is never true, so the query then returns no
        /// rows.
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out long number)
                ? number.ToString(CultureInfo.InvariantCulture)
                : "NULL";
        }

        /// <summary>
        /// Prepares text for a single-quoted SQL literal: null becomes an empty string and each
        /// quote is doubled, so ab'c becomes ab''c and the literal cannot end early.
        /// </summary>
        private static string ToSqlText(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }
    }
}
