/*
 * Builds a payment authorization memo report for one claim from posted form fields, on the first
 * request only. PrepareReport runs two SQL queries. The first gathers the claim, its policy
 * period, the covered member, the benefit and the settlement amount. The second fetches
 * organization details for the header and logo. Each result becomes a named report data source,
 * the logo path becomes the ImagePath parameter, and all of it goes with the RDLC path to
 * ReportHelper.PrepareReport for ReportViewer1. Any exception along the way is logged and written
 * to the response in place of the report.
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

namespace FenleRex.WelneLix.Reports.PamentAuthorizationMemo
{
    public partial class PamentAuthorizationMemoRe : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The report is built only on the initial request, so postbacks raised by the page do
            // not rerun both queries.
            if (!Page.IsPostBack)
            {
                this.PrepareReport();
            }
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal; for example
        /// a'b becomes a''b, and null becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        [System.Obsolete]
        private void PrepareReport()
        {
            try
            {
                List<ReportDataSource> listRpt = new List<ReportDataSource>();
                RdlcReportModel reportData = new RdlcReportModel();

                // Each field must be present in the posted form: a missing key gives null,
                // ToString then throws, and the catch below reports the error.
                string orgId = Request.Form["OrgId"].ToString();
                string claimRef = Request.Form["ClaimRefernceNo"].ToString();
                string appId = Request.Form["AppId"].ToString();

                // Starts from the claim intimation row with this reference. It attaches the policy
                // header whose cover dates include the event date, with record type O for
                // endorsement 0 and P otherwise, limited to the highest endorsement in which the
                // claimant appears as an insured item. Client, insured member, benefits,
                // assessment, settlement and benefit description are left-joined. One claim can
                // therefore yield one row per benefit and settlement, and a missing link leaves
                // columns null instead of dropping the claim.
                string query=@"SELECT 
                                    cit.CLAIM_REFERENCE_NO AS Claim_Reference,
                                    GCS.CLIENT_DESC AS Client_Desc,
                                    initcap(nvl(i.FIRST_NAME, '-'))|| ' ' || initcap(nvl(i.LAST_NAME, '')) member_name,
                                    nvl(i.CNIC_NO, '-') CNIC,
                                    i.item_no Certificate_id,
                                    cit.POLICY_NO AS Policy_No,
                                    to_char(A.GDH_COMM_DATE,'dd/Mon/yyyy') AS firstDate,
                                    to_char(A.GDH_EXPIRY_DATE,'dd/Mon/yyyy') AS SecondDate,
                                    ben.BENEFIT_DESC AS Claim_Benefit,
                                    tcs.SETTLEMENT_AMOUNT AS Claim_Amount


	
						FROM TK_CLAIM_INTIMATION_T cit
						
           LEFT OUTER JOIN TK_DOC_HEADER_T A ON
    
			                cit.ORG_ID = A.ORG_ID
					    AND cit.BRANCH_ID = A.BRANCH_ID
					    AND cit.sub_product_code = A.sub_product_code
					    AND cit.policy_no = A.MASTER_REF_NO
			    	    AND A.RECORD_TYPE = CASE WHEN A.endorsement_no = 0 THEN 'O' ELSE 'P' END
					    and A.ENDORSEMENT_NO=(SELECT MAX(H.ENDORSEMENT_NO) FROM GLAS_DOC_INSURED_ITEMS_T H WHERE A.ORG_ID=H.ORG_ID AND A.BRANCH_ID=H.BRANCH_ID 
					    AND A.PRODUCT_CODE=H.PRODUCT_CODE AND A.SUB_PRODUCT_CODE=H.SUB_PRODUCT_CODE AND A.TAKAFUL_TYPE=H.TAKAFUL_TYPE AND A.DOCUMENT_TYPE=H.DOCUMENT_TYPE 
					    AND A.DOCUMENT_NO=H.DOCUMENT_NO AND A.RECORD_TYPE=H.RECORD_TYPE AND A.DOCUMENT_YEAR=H.DOCUMENT_YEAR AND A.ISSUE_COUNT=H.ISSUE_COUNT AND A.APPLICATION_ID=H.APPLICATION_ID 
                        AND cit.INSURED_ID=H.ITEM_NO)
					    AND TRUNC(cit.EVENT_DATE) BETWEEN TRUNC(A.GDH_COMM_DATE) AND TRUNC(A.GDH_EXPIRY_DATE)

							LEFT OUTER JOIN GLAS_CLIENT_SETUP_T GCS
							
							    ON A.ORG_ID =  GCS.ORG_ID 
							    AND A.PPS_PARTY_CODE =  GCS.CLIENT_CODE
							    
							LEFT OUTER JOIN TK_CLAIM_BENEFITS_T tcb
							
									    ON cit.ORG_ID=tcb.ORG_ID 
									    AND cit.BRANCH_ID=tcb.BRANCH_ID 
									    AND cit.SUB_PRODUCT_CODE=tcb.SUB_PRODUCT_CODE 
									    AND cit.APPLICATION_ID=tcb.APPLICATION_ID
									    AND cit.CLAIM_NO=tcb.CLAIM_NO 
									    AND cit.CLAIM_YEAR=tcb.CLAIM_YEAR
									    
							LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i
							
							    ON A.ORG_ID = i.ORG_ID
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
							    AND i.ITEM_NO = cit.INSURED_ID
							

    
						LEFT OUTER JOIN TK_CLAIM_ASSESSMENT_T ass ON

								     (ass.ORG_ID = cit.ORG_ID
								 AND ass.BRANCH_ID = cit.BRANCH_ID
								 AND ass.SUB_PRODUCT_CODE = cit.SUB_PRODUCT_CODE
								 AND ass.APPLICATION_ID = cit.APPLICATION_ID
								 AND ass.CLAIM_NO = cit.CLAIM_NO
								 AND ass.CLAIM_YEAR = cit.CLAIM_YEAR
								 AND ass.BENEFIT_CODE = tcb.BENEFIT_CODE)		    		    
								    
						LEFT OUTER JOIN tk_claim_settlement_t tcs ON
						
								     (tcs.ORG_ID = ass.ORG_ID
								 AND tcs.BRANCH_ID = ass.BRANCH_ID
								 AND tcs.SUB_PRODUCT_CODE = ass.SUB_PRODUCT_CODE
								 AND tcs.APPLICATION_ID = ass.APPLICATION_ID
								 AND tcs.CLAIM_NO = ass.CLAIM_NO 
								 AND tcs.CLAIM_YEAR = ass.CLAIM_YEAR        
								 AND tcs.BENEFIT_CODE = tcb.BENEFIT_CODE)		    
									    									    
							LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T ben 
							
							    ON tcb.ORG_ID = ben.ORG_ID
							    AND tcb.BENEFIT_CODE = ben.BENEFIT_CODE
							    AND tcb.APPLICATION_ID = ben.APPLICATION_ID

			                      WHERE 
			  
			                       CIT.CLAIM_REFERENCE_NO = '" + SqlText(claimRef) + @"'";

                DataTable dt = DB.ExecuteQuery(query);
                // The rows become the PayAutoMem data source, and that name has to match a dataset
                // defined in the RDLC.
                listRpt.Add(ReportHelper.GetDataSet(dt, "PayAutoMem"));

                // Organization query for the header block, filtered by the posted OrgId.
                string query2 = @" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER
                FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = '" + SqlText(orgId) + "'";
                DataTable logoImg = DB.ExecuteQuery(query2);
                listRpt.Add(ReportHelper.GetDataSet(logoImg, "OrgDataSet"));
                // Must run before the ImagePath parameter is read, because the query selects no
                // ImageData column and the read below relies on this call having supplied it.
                ReportsService.SetImagePath(logoImg);


                var listParam = new List<ReportParameter>();
                // Only the first organization row is used; if OrgId matches nothing, Rows[0]
                // throws and the error path runs.
                listParam.Add(new ReportParameter("ImagePath", logoImg.Rows[0]["ImageData"].ToString()));

                // The path resolves relative to this page's folder, so moving the page or the
                // .rdlc file breaks it.
                reportData.ReportPath = Server.MapPath("../PamentAuthorizationMemo/PamentAuthorizationMemoRe.rdlc");
                reportData.DataSources = listRpt;
                reportData.ReportParameters = listParam.ToArray();
                ReportHelper.PrepareReport(reportData, ReportViewer1, null);

            }
            catch (Exception ex)
            {
                // Records the exception first, then writes it out through ReportHelper so the user
                // sees the failure instead of the report.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }


        }
    }
}
