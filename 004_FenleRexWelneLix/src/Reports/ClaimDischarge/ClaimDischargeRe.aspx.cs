/*
 * Builds the claim discharge report when the page is first requested. On that first load it reads
 * the organisation, branch, sub-product, claim number and claim reference from the posted form. It
 * then runs three Oracle queries: claim and member details, the approved payment vouchers for the
 * claim, and the organisation header. Each result becomes a named data source, and the logo path
 * becomes a report parameter. All of these go into an RDLC model that is handed to ReportViewer1.
 * Any failure along the way is logged and written to the response instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Reporting.WebForms;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Services.Reports;
using System.Data;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Reports.ClaimDischarge
{
    public partial class ClaimDischargeRe : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The report is built only on the initial request, so postbacks do not run the queries
            // again or rebuild the viewer.
            if (!this.Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Any exception in the body, such as a missing form field or an empty organisation table,
        /// goes to the catch at the end, and the viewer is left unprepared.
        /// </summary>
        [Obsolete]
        private void PrepareReport()
        {
            try
            {
                // Data sources are collected in order: claim details, then payment details, then
                // organisation.
                var reportDataSourceList = new List<ReportDataSource>();
                var reportModel = new WelneLix.Models.Reports.RdlcReportModel();
                // Each form value has its single quotes doubled before being spliced into a quoted
                // literal in the SQL text. A field that was not posted makes ToString throw, which
                // lands in the catch.
                string _orgId_ = Request.Form["OrgId"].ToString().Replace("'", "''");
                string _branchId_ = Request.Form["BranchId"].ToString().Replace("'", "''");
                string _ClaimRefernceNo_ = Request.Form["ClaimRefernceNo"].ToString().Replace("'", "''");
                string _ClaimNo_ = Request.Form["ClaimNo"].ToString().Replace("'", "''");
                string _subProductCode_ = Request.Form["SubProductCode"].ToString().Replace("'", "''");
                // The claim intimation is matched on all five posted keys. The document header
                // join picks record type 'O' when the claim's endorsement number is 0 and 'P'
                // otherwise. It also requires the header's endorsement number to be the highest
                // one among insured items for that document and insured item, and the event date
                // to fall between commencement and expiry. DISTINCT collapses repeated rows from
                // the one-to-many joins. Because BENEFIT_CODE is selected, a claim with two
                // benefits still yields two rows, each carrying the same member and policy fields.
                string SqlComand = @"SELECT DISTINCT

                                INITCAP(NVL(b.client_desc, '-')) Participant_Name,
                                A.POLICY_NO AS Policy_No,
                                TO_CHAR(dt.GDH_COMM_DATE,'dd/Mon/yyyy') AS Policy_Commencement_Date,
                                INITCAP(LOWER(i.FIRST_NAME) || ' ' || LOWER(i.LAST_NAME)) AS Member_Name,
                                i.CNIC_NO as CNIC, 
                                i.item_no Certificate_No,
                                TO_CHAR(A.event_date,'dd/Mon/yyyy') AS Event_Date,
                                A.CLAIM_REFERENCE_NO AS Claim_No,
                                ci.BENEFIT_CODE,
                                ben.BENEFIT_DESC AS Claim_Benefit
    
       
                            FROM TK_CLAIM_INTIMATION_T A
                       LEFT OUTER JOIN TK_DOC_HEADER_T dt ON
    
			                A.ORG_ID = dt.ORG_ID
					    AND A.BRANCH_ID = dt.BRANCH_ID
					    AND A.sub_product_code = dt.sub_product_code
					    AND A.policy_no = dt.MASTER_REF_NO
			    	    AND dt.RECORD_TYPE = CASE WHEN A.endorsement_no = 0 THEN 'O' ELSE 'P' END
					    and dt.ENDORSEMENT_NO=(SELECT MAX(H.ENDORSEMENT_NO) FROM GLAS_DOC_INSURED_ITEMS_T H WHERE dt.ORG_ID=H.ORG_ID AND dt.BRANCH_ID=H.BRANCH_ID 
					    AND dt.PRODUCT_CODE=H.PRODUCT_CODE AND dt.SUB_PRODUCT_CODE=H.SUB_PRODUCT_CODE AND dt.TAKAFUL_TYPE=H.TAKAFUL_TYPE AND dt.DOCUMENT_TYPE=H.DOCUMENT_TYPE 
					    AND dt.DOCUMENT_NO=H.DOCUMENT_NO AND dt.RECORD_TYPE=H.RECORD_TYPE AND dt.DOCUMENT_YEAR=H.DOCUMENT_YEAR AND dt.ISSUE_COUNT=H.ISSUE_COUNT AND dt.APPLICATION_ID=H.APPLICATION_ID 
                        AND A.INSURED_ID=H.ITEM_NO)
					    AND TRUNC(A.EVENT_DATE) BETWEEN TRUNC(dt.GDH_COMM_DATE) AND TRUNC(dt.GDH_EXPIRY_DATE)



                            LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b 
                                ON dt.ORG_ID = b.ORG_ID 
                                AND dt.PPS_PARTY_CODE = b.CLIENT_CODE
                            LEFT OUTER JOIN TK_CLAIM_BENEFITS_T ci 
                                ON A.ORG_ID=ci.ORG_ID 
                                AND A.BRANCH_ID=ci.BRANCH_ID 
                                AND A.SUB_PRODUCT_CODE=ci.SUB_PRODUCT_CODE 
                                AND A.APPLICATION_ID=ci.APPLICATION_ID
                                AND A.CLAIM_NO=ci.CLAIM_NO 
                                AND A.CLAIM_YEAR=ci.CLAIM_YEAR
                            LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i 
                                ON dt.ORG_ID = i.ORG_ID
                                AND dt.BRANCH_ID = i.BRANCH_ID
                                AND dt.PRODUCT_CODE = i.product_code
                                AND dt.sub_product_code = i.sub_product_code
                                AND dt.takaful_type = i.takaful_type
                                AND dt.document_type = i.document_type
                                AND dt.record_type = i.record_type
                                AND dt.document_no = i.document_no
                                AND dt.document_year = i.document_year
                                AND dt.issue_count = i.issue_count
                                AND dt.endorsement_no = i.endorsement_no
                                AND dt.application_id = i.application_id
                                AND i.ITEM_NO = A.INSURED_ID
                            LEFT OUTER JOIN gl_voucher_detail_t vd 
                                ON A.ORG_ID = vd.ORG_ID
                                AND A.BRANCH_ID = vd.BRANCH_ID
                                AND A.Policy_No = vd.Policy_No
                                AND A.CLAIM_NO = vd.CLAIM_NO
                            LEFT OUTER JOIN tk_claim_settlement_t tcs 
                                ON tcs.ORG_ID = A.ORG_ID
                                AND tcs.BRANCH_ID = A.BRANCH_ID
                                AND tcs.SUB_PRODUCT_CODE = A.SUB_PRODUCT_CODE
                                AND tcs.APPLICATION_ID = A.APPLICATION_ID
                                AND tcs.CLAIM_NO = A.CLAIM_NO         
                                AND tcs.CLAIM_YEAR=A.CLAIM_YEAR
                            LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T ben 
                                ON ci.ORG_ID = ben.ORG_ID
                                AND ci.BENEFIT_CODE = ben.BENEFIT_CODE
                                AND ci.APPLICATION_ID = ben.APPLICATION_ID
						                                            
		   WHERE A.ORG_ID = '" + _orgId_ + @"' 
           AND A.BRANCH_ID ='" + _branchId_ + @"'
	       AND A.SUB_PRODUCT_CODE ='" + _subProductCode_ + @"'
		   AND A.CLAIM_NO='" + _ClaimNo_ + @"'
   		   AND A.CLAIM_REFERENCE_NO='" + _ClaimRefernceNo_ + @"'";

                //main report sql

                DataTable dtTable = DB.ExecuteQuery(SqlComand);
                // The second argument labels the claim-detail table as PayAutoMem in the list
                // passed to the report model.
                reportDataSourceList.Add(ReportHelper.GetDataSet(dtTable, "PayAutoMem"));

                //............PaymentDetailsofClaim
                string SqlCommandPaymentDetailsofClaim = @"SELECT 
                                    VD.VOUCHER_TYPE,
                                    VD.VOUCHER_NO,
                                    VD.FISCAL_YEAR,
                                    VD.INSTRUMENT_TYPE, 
                                    TO_CHAR(VD.INSTRUMENT_DATE, 'dd/Mon/yyyy') AS INSTRUMENT_DATE,
                                    VD.INSTRUMENT_NUMBER,
                                    NVL(VH.REVERSED_TAG, 'N') AS REVERSED_TAG,
                                    SUM(VD.DEBIT_BASE_CURR + VD.CREDIT_BASE_CURR) AS PAYMENT_AMOUNT
                                FROM gl_voucher_detail_t VD 
                                INNER JOIN gl_voucher_header_t VH 
                                    ON VD.ORG_ID = VH.ORG_ID 
                                    AND VD.BRANCH_ID = VH.BRANCH_ID 
                                    AND VD.VOUCHER_TYPE = VH.VOUCHER_TYPE 
                                    AND VD.FISCAL_YEAR = VH.FISCAL_YEAR 
                                    AND VD.VOUCHER_NO = VH.VOUCHER_NO
                                WHERE VD.INSTRUMENT_TYPE IS NOT NULL 
                                    AND NVL(VH.VOUCHER_STATUS, 'N') = 'A' 
                                    AND VH.ORG_ID = :ORG_ID 
                                    AND VH.BRANCH_ID = :BRANCH_ID 
                                    AND NVL(VH.REVERSED_TAG, 'N') <> 'R'
                                    AND EXISTS (
                                        SELECT 'x' 
                                        FROM gl_voucher_detail_t VD1 
                                        WHERE VD1.CLAIM_NO = '" + _ClaimRefernceNo_ + @"'
                                          AND VD1.ORG_ID = VH.ORG_ID 
                                          AND VD1.BRANCH_ID = VH.BRANCH_ID 
                                          AND VD1.VOUCHER_TYPE = VH.VOUCHER_TYPE 
                                          AND VD1.FISCAL_YEAR = VH.FISCAL_YEAR 
                                          AND VD1.VOUCHER_NO = VH.VOUCHER_NO
                                    )
                                GROUP BY 
                                    VD.VOUCHER_TYPE,
                                    VD.VOUCHER_NO,
                                    VD.FISCAL_YEAR,
                                    VD.INSTRUMENT_TYPE,
                                    VD.INSTRUMENT_DATE,
                                    VD.INSTRUMENT_NUMBER,
                                    VH.REVERSED_TAG";

                // Organisation and branch are passed as Oracle parameters in the same order as the
                // :ORG_ID and :BRANCH_ID placeholders appear in the text. The claim reference is
                // already part of the string.
                DataTable dtPaymentDetailsTable = DB.ExecuteQuery(SqlCommandPaymentDetailsofClaim, new OracleParameter("ORG_ID", _orgId_), new OracleParameter("BRANCH_ID", _branchId_));
                // An empty payment result still adds a data source, just one with no rows.
                reportDataSourceList.Add(ReportHelper.GetDataSet(dtPaymentDetailsTable, "PaymentDetailsofClaim"));

                // Fetches the logo and contact fields for the posted organisation only. Branch
                // does not narrow this query.
                string sqlOrgCommand = @" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER
                FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = '" + _orgId_ + "'";
                DataTable dtOrgTable = DB.ExecuteQuery(sqlOrgCommand);
                reportDataSourceList.Add(ReportHelper.GetDataSet(dtOrgTable, "OrgDataSet"));

                // Must run before the parameter below is read. The query above does not select an
                // ImageData column, so that read depends on the table as SetImagePath leaves it.
                ReportsService.SetImagePath(dtOrgTable);

                //Report parameter
                var reportParameterList = new List<ReportParameter>();
                // Takes the first organisation row only. If no row came back, the indexer throws
                // and the catch handles it.
                reportParameterList.Add(new ReportParameter("ImagePath", dtOrgTable.Rows[0]["ImageData"].ToString()));
                //Setting up report viewer.... 
                reportModel.ReportPath = Server.MapPath("../ClaimDischarge/ClaimDischargeRe.rdlc");
                // The model carries the three data sources and the single ImagePath parameter.
                // Everything is assigned before PrepareReport reads it.
                reportModel.DataSources = reportDataSourceList;
                reportModel.ReportParameters = reportParameterList.ToArray();
                // The model is passed to ReportViewer1, the viewer declared in the designer file.
                // The third argument is null.
                ReportHelper.PrepareReport(reportModel, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                // The error is logged first and then written to the response, so the caller sees
                // the failure in place of the report.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
