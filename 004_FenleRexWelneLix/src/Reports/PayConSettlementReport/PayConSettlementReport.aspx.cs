/*
 * Produces a report of posted claim settlements from posted form fields, on the first request
 * only. PrepareReport builds one SQL query from organization, branch, claim reference, policy
 * number and an optional date range on a caller-chosen settlement column; ALL switches off the
 * claim or policy filter. Each row carries a running paid total and remaining balance per claim
 * and goes into the SubmitBusiness data source. A second query supplies organization header data
 * and the logo path. Filter values and the user name go to the RDLC as parameters, and failures
 * are logged and written to the response.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Reports.PayConSettlementReport
{
    public partial class PayConSettlementReport : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the initial request builds the report, so later postbacks do not rerun the
            // query.
            if (!Page.IsPostBack)
            {
                this.PrepareReport();
            }
        }

        /// <summary>
        /// Doubles single quotes for use inside quoted SQL literals, so a'b becomes a''b; null
        /// becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Keeps only letters, digits and underscores, because SearchOnBasisOf is pasted after tcs.
        /// as a bare column name that cannot be quoted like a literal. For example SETTLEMENT_DATE
        /// passes through unchanged and SETTLEMENT DATE; becomes SETTLEMENTDATE.
        /// </summary>
        private static string SqlIdentifier(string value)
        {
            return value == null ? string.Empty : new string(value.Where(ch => char.IsLetterOrDigit(ch) || ch == '_').ToArray());
        }

        [System.Obsolete]
        private void PrepareReport()
        {
            try
            {
                List<ReportDataSource> listRpt = new List<ReportDataSource>();
                RdlcReportModel reportData = new RdlcReportModel();
                var listParam = new List<ReportParameter>();
                // All eight fields must be posted: a missing one gives null from Request.Form,
                // ToString throws, and the catch reports it. DateFrom and DateTo may be empty
                // strings, which turns the date filter off.
                string orgId = Request.Form["OrgId"].ToString();
                string branchId = Request.Form["BranchId"].ToString();
                string appId = Request.Form["AppId"].ToString();
                string claimRef = Request.Form["CLAIMREFERENCENO"].ToString();
                string PolicyNo = Request.Form["PolicyNo"].ToString();
                string SearchOnBasisOf = Request.Form["SearchOnBasisOf"].ToString();
                string date_from = Request.Form["DateFrom"].ToString();
                string date_to = Request.Form["DateTo"].ToString();


                // Starts from claim intimations for the posted organization and branch and joins
                // the policy header whose cover dates include the event date, then the insured
                // member, client, claim benefits, assessment and settlements. WHERE conditions on
                // tcs, ci and i keep only posted settlements (POST_TAG P) of benefit code 16 that
                // have an insured item, so those left joins behave as inner joins. Claim reference
                // and policy number must each match exactly unless posted as ALL. The date range
                // is added only when both dates are non-empty and compares the chosen tcs column
                // through TO_DATE with the DD_MM_YYYY format.
                string query = @"
                            SELECT
                                tcs.SETTLEMENT_ID,  
                                tcs.SETTLEMENT_DATE as Settlement_Date,
                                NVL(cs.CLIENT_DESC, '-') AS Participant_Name,
                                NVL(ant.Policy_no, '-') AS Policy_no,
                                NVL(ant.CLAIM_REFERENCE_NO, '-') AS Claim_Ref,
                                NVL(TO_CHAR(ant.EVENT_DATE, 'dd/Mon/yyyy'), '-') AS Event_Date,
                                NVL(i.FIRST_Name || ' ' || i.Last_Name, '-') AS Covered_member,
                                NVL(TO_CHAR(tcs.SETTLEMENT_DATE, 'Mon/yyyy'), '-') AS Due_Peried,
                                NVL(tcs.SETTLEMENT_AMOUNT, 0) AS Due_Amount,

                                 NVL(ass.ASSESSMENT_AMOUNT, 0) AS Total_amount,

                                (SELECT TO_CHAR(max(tcs1.SETTLEMENT_DATE),'dd/Mon/yyyy') FROM TK_CLAIM_SETTLEMENT_T tcs1 
								WHERE tcs1.ORG_ID = ass.ORG_ID
                                AND tcs1.BRANCH_ID = ass.BRANCH_ID
                                AND tcs1.SUB_PRODUCT_CODE = ass.SUB_PRODUCT_CODE
                                AND tcs1.APPLICATION_ID = ass.APPLICATION_ID
                                AND tcs1.CLAIM_NO = ass.CLAIM_NO 
                                AND tcs1.CLAIM_YEAR = ass.CLAIM_YEAR        
                                AND tcs1.BENEFIT_CODE = ass.BENEFIT_CODE) AS end_date,

                                CASE 
                                    WHEN ass.INSTALLMENT_TYPE = 'H' THEN 'Half Yearly'
                                    WHEN ass.INSTALLMENT_TYPE = 'L' THEN 'Lump Sum'
                                    WHEN ass.INSTALLMENT_TYPE = 'M' THEN 'Monthly'
                                    WHEN ass.INSTALLMENT_TYPE = 'Q' THEN 'Quarterly'
                                    ELSE '-'
                                END AS Mode_payment,
                           NVL(ass.ASSESSMENT_AMOUNT, 0) AS Total_amount,                        



                           CASE 
                                WHEN COUNT(tcs.Settlement_Id) OVER (PARTITION BY tcs.Claim_No, ass.CLAIM_YEAR) > 1 THEN 
                                    SUM(tcs.SETTLEMENT_AMOUNT) OVER (PARTITION BY tcs.Claim_No, ass.CLAIM_YEAR ORDER BY tcs.Settlement_Id ROWS BETWEEN UNBOUNDED PRECEDING AND CURRENT ROW)
                                ELSE 
                                    tcs.SETTLEMENT_AMOUNT
                           END AS Amount_Paid_Till_Date,

                           CASE 
                                WHEN COUNT(tcs.Settlement_Id) OVER (PARTITION BY tcs.Claim_No, ass.CLAIM_YEAR) > 1 THEN
                                    (NVL(ass.ASSESSMENT_AMOUNT, 0) - SUM(tcs.SETTLEMENT_AMOUNT) OVER (PARTITION BY tcs.Claim_No, ass.CLAIM_YEAR ORDER BY tcs.Settlement_Id ROWS BETWEEN UNBOUNDED PRECEDING AND CURRENT ROW))
                                ELSE
                                    NVL(ass.ASSESSMENT_AMOUNT, 0) - tcs.SETTLEMENT_AMOUNT
                           END AS Blance_Amount,



                            i.ITEM_NO

                            FROM TK_CLAIM_INTIMATION_T ant 
                            LEFT OUTER JOIN TK_DOC_HEADER_T A ON
                                ant.ORG_ID = A.ORG_ID
                                AND ant.BRANCH_ID = A.BRANCH_ID
                                AND ant.sub_product_code = A.sub_product_code
                                AND ant.policy_no = A.MASTER_REF_NO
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
                            LEFT OUTER JOIN GLAS_CLIENT_SETUP_T cs ON
                                a.ORG_ID = cs.ORG_ID 
                                AND a.PPS_PARTY_CODE = cs.CLIENT_CODE 
                                AND ant.POLICY_HOLDER = cs.CLIENT_CODE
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
                            LEFT OUTER JOIN TK_CLAIM_SETTLEMENT_T tcs ON
                                tcs.ORG_ID = ass.ORG_ID
                                AND tcs.BRANCH_ID = ass.BRANCH_ID
                                AND tcs.SUB_PRODUCT_CODE = ass.SUB_PRODUCT_CODE
                                AND tcs.APPLICATION_ID = ass.APPLICATION_ID
                                AND tcs.CLAIM_NO = ass.CLAIM_NO 
                                AND tcs.CLAIM_YEAR = ass.CLAIM_YEAR        
                                AND tcs.BENEFIT_CODE = ass.BENEFIT_CODE
                            WHERE
                                 ant.ORG_ID = '" + SqlText(orgId) + @"'
                                AND ant.BRANCH_ID = '" + SqlText(branchId) + @"'
                                AND (ant.CLAIM_REFERENCE_NO = '" + SqlText(claimRef) + @"' OR '" + SqlText(claimRef) + @"' = 'ALL')
                                AND (ant.POLICY_NO = '" + SqlText(PolicyNo) + @"' OR '" + SqlText(PolicyNo) + @"' = 'ALL')
                                " + ((!string.IsNullOrEmpty(date_from) && !string.IsNullOrEmpty(date_to)) ? ("AND (tcs." + SqlIdentifier(SearchOnBasisOf) + " BETWEEN TO_DATE('" + SqlText(date_from) + "','" + FenleRex.DordaTia.Utils.DateFormats.DD_MM_YYYY + "') AND TO_DATE('" + SqlText(date_to) + "','" + FenleRex.DordaTia.Utils.DateFormats.DD_MM_YYYY + "'))") : "") + @"
                                AND tcs.POST_TAG = 'P'                            
                                AND ci.Benefit_code = 16
                                AND i.ITEM_NO IS NOT NULL
GROUP BY 
                               cs.CLIENT_DESC,
                                ant.Policy_no,
                                ant.CLAIM_REFERENCE_NO,
                                ant.EVENT_DATE,
                                tcs.SETTLEMENT_DATE,
                                i.FIRST_Name || ' ' || i.Last_Name,
                                tcs.SETTLEMENT_AMOUNT,
                                ass.INSTALLMENT_TYPE,
                                tcs.POST_TAG,
                                ass.ASSESSMENT_AMOUNT,
                                i.ITEM_NO,
                                ass.ORG_ID,
                                ass.BRANCH_ID,
                                ass.SUB_PRODUCT_CODE,
                                ass.APPLICATION_ID,
                                ass.CLAIM_NO ,
                                ass.CLAIM_YEAR,
                                ass.BENEFIT_CODE,
                                tcs.SETTLEMENT_ID,
                                tcs.Claim_No
                                ORDER BY ant.Policy_no ASC,tcs.SETTLEMENT_ID ASC";

                // Each row is one settlement. Paid till date is a running sum over claim number
                // and year ordered by settlement id, and balance is the assessment amount minus
                // that sum. With an assessment of 5000 and settlements of 1000, 1000 and 1500, the
                // rows show paid 1000, 2000, 3500 and balance 4000, 3000, 1500; a lone settlement
                // of 1000 shows 1000 and 4000. Window functions run after WHERE and GROUP BY, so a
                // date range starts the sum at the first settlement inside it.
                DataTable dt = DB.ExecuteQuery(query);
                // The rows become the SubmitBusiness data source, whose name must match a dataset
                // in the RDLC. Grouping in the query keeps every settlement id on its own row and
                // collapses exact repeats that arise when several joined rows match. end_date is
                // the latest settlement date of the same assessment, taken without the POST_TAG or
                // date filters. Installment codes H, L, M and Q become Half Yearly, Lump Sum,
                // Monthly and Quarterly; anything else becomes a dash.
                listRpt.Add(ReportHelper.GetDataSet(dt, "SubmitBusiness"));


                // Claim and policy values are passed as posted, so ALL reaches the report
                // unchanged when that filter was switched off.
                listParam.Add(new ReportParameter("PolicyNo", PolicyNo));
                listParam.Add(new ReportParameter("ClaimNo", claimRef));
                // An empty date is shown as All. If only one date is posted, the query applies no
                // date filter, yet that date is still shown: a DateFrom with an empty DateTo
                // prints that DateFrom and All while the rows cover every date.
                if (!string.IsNullOrEmpty(date_from))
                {
                    listParam.Add(new ReportParameter("DateFrom", date_from));
                }
                else
                {
                    listParam.Add(new ReportParameter("DateFrom", "All"));
                }
                if (!string.IsNullOrEmpty(date_to))
                {
                    listParam.Add(new ReportParameter("DateTo", date_to));
                }
                else
                {
                    listParam.Add(new ReportParameter("DateTo", "All"));
                }

                // Organization data for the report header, filtered by the posted OrgId.
                string query2 = @" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER
                FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = '" + SqlText(orgId) + "'";
                DataTable logoImg = DB.ExecuteQuery(query2);
                listRpt.Add(ReportHelper.GetDataSet(logoImg, "OrgDataSet"));
                // Has to run before ImagePath is read, since the selected columns include no
                // ImageData; Rows[0] also throws when OrgId matches no organization, sending
                // control to the catch.
                ReportsService.SetImagePath(logoImg);


                // The user name comes from the BelvaVia UserGlobals helper named by the alias
                // among the usings.
                listParam.Add(new ReportParameter("UserName", UserGlobals.GetUserName()));
                listParam.Add(new ReportParameter("ImagePath", logoImg.Rows[0]["ImageData"].ToString()));



                // The path resolves relative to this page's folder.
                reportData.ReportPath = Server.MapPath("../PayConSettlementReport/PayConSettlementReport.rdlc");
                reportData.DataSources = listRpt;
                reportData.ReportParameters = listParam.ToArray();
                ReportHelper.PrepareReport(reportData, ReportViewer1, null);

            }
            catch (Exception ex)
            {
                // Errors from any step, including missing form fields and an empty organization
                // result, are logged first and then written to the response.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }



        }
    }
}
