/*
 * Builds and runs two report queries that start from claim intimations.
 * ClaimInvestigatorResgisterReport lists investigator appointments per claim benefit, with
 * reimbursement amounts and payment voucher details. PayConSettlementReport lists the posted
 * settlements of one benefit, with running paid and balance amounts. Both start from fixed SQL
 * text and add optional filters that are skipped when a value is "ALL" or a date range is
 * incomplete. EscapeSqlLiteral prepares values that go inside quotes. IsSqlIdentifier must approve
 * SearchOnBasisOf first, because that column name is spliced in bare and cannot be escaped.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using FenleRex.DordaTia.Utils;

using FenleRex.WelneLix.Models.Claim;


namespace FenleRex.WelneLix.Services.ClaimEntity
{
    public partial class ClaimProcessingService
    {
        /// <summary>
        /// Returns one row for each combination of intimation, claim benefit, assessment,
        /// investigator appointment and reimbursement row for the model's organisation, branch and
        /// application. Everything is left-joined to the intimation, so missing policy or client
        /// data shows as nulls or "-". The closing SP_DESC filter, however, keeps only rows whose
        /// investigator matched a service provider. The status column maps 'S' to Submitted and
        /// 'NS' to Non Submitted; any other status gives null.
        /// </summary>
        public DataTable ClaimInvestigatorResgisterReport(ClaimModel model)
        {
            // Deducted_amount is claim minus approved, e.g. 1000 and 800 give 200. ServiceAmount
            // is approved minus the sum of debit plus credit on approved, unreversed 'SER' voucher
            // lines for the claim reference, e.g. 800 minus 300 gives 500. A null in either amount
            // gives 0. The four later subqueries repeat that voucher filter and take each MAX on
            // its own, so the date, amount, number and type can come from different lines. OrgId,
            // BranchId and AppId are appended without quotes, so they must be numeric text.
            string query = @"SELECT  
                   
                                      
                                            cit.CLAIM_REFERENCE_NO AS Claim_Ref,
                                            gsp.DESCRIPTION AS LOB,
                                            cit.CLAIM_NO AS Ref_No,
                                            i.FIRST_Name || ' ' || i.LAST_Name AS Insured_Name,
                                            ben.benefit_desc Claim_Benefit,
                                            NVL(ci.CLAIM_AMOUNT, 0) AS sum_covred,
                                            initcap(nvl(b.client_desc, '-')) Participant_Name,
                                            REGEXP_REPLACE(kji.SP_DESC,'amp;','') AS investigator_name,
                                            to_char(tki.APPOINTMENT_DATE,'dd/Mon/yyyy') AS assigned_date,
                                            to_char(tki.SUBMISSION_DATE,'dd/Mon/yyyy') AS target_date,
                                            CASE	
                                                WHEN tki.SUBMISSION_STATUS = 'S' THEN 'Submitted'
                                                WHEN tki.SUBMISSION_STATUS = 'NS' THEN 'Non Submitted ' 
                                            ELSE NULL
                                            END AS status,
                                            NVL(TO_CHAR(tki.SUBMISSION_DATE, 'dd/Mon/yyyy'), '-') AS Closed_Date,
                                            NVL(abc.CLAIM_AMOUNT, 0) AS CLAIM_AMOUNT,
                                            NVL(abc.APPROVE_AMOUNT, 0) AS Approved_Amount,
                                            NVL(abc.CLAIM_AMOUNT - abc.APPROVE_AMOUNT,0) AS Deducted_amount,
                                            NVL((abc.APPROVE_AMOUNT - (SELECT
                                            NVL(SUM(vd.DEBIT_BASE_CURR + VD.CREDIT_BASE_CURR), 0) AS PAYMENT_AMOUNT
                                            FROM gl_voucher_detail_t vd
                                            INNER JOIN gl_voucher_header_t vh 
                                            ON vd.org_id = vh.org_id 
                                            AND vd.BRANCH_ID = vh.BRANCH_ID 
                                            AND vd.VOUCHER_TYPE = vh.VOUCHER_TYPE 
                                            AND vd.FISCAL_YEAR = vh.FISCAL_YEAR 
                                            AND vd.VOUCHER_NO = vh.VOUCHER_NO
                                            INNER JOIN gl_sub_ledger_detail_t sl 
                                            ON vd.org_id = sl.org_id 
                                            AND vd.BRANCH_ID = sl.BRANCH_ID 
                                            AND vd.VOUCHER_TYPE = sl.VOUCHER_TYPE 
                                            AND vd.FISCAL_YEAR = sl.FISCAL_YEAR 
                                            AND vd.VOUCHER_NO = sl.VOUCHER_NO
                                            WHERE vd.INSTRUMENT_TYPE IS NOT NULL 
                                            AND NVL(vh.VOUCHER_STATUS, 'N') = 'A' 
                                            AND vh.org_id = 5 
                                            AND vh.branch_id = 14
                                            AND EXISTS (
                                            SELECT 'x' 
                                            FROM gl_voucher_detail_t vd1
                                            WHERE vd1.claim_no = cit.CLAIM_REFERENCE_NO
                                            AND sl.sl_type = 'SER'
                                            AND NVL(VH.REVERSED_TAG, 'N') <> 'R'
                                            AND vd1.org_id = vh.org_id 
                                            AND vd1.BRANCH_ID = vh.BRANCH_ID 
                                            AND vd1.VOUCHER_TYPE = vh.VOUCHER_TYPE 
                                            AND vd1.FISCAL_YEAR = vh.FISCAL_YEAR 
                                            AND vd1.VOUCHER_NO = vh.VOUCHER_NO))),0) AS ServiceAmount,
                                        
                                        (SELECT 
                                        to_char(MAX(trunc(instrument_date)),'dd/Mon/yyyy') AS instDate

                                        FROM gl_voucher_detail_t vd

                                        inner JOIN gl_voucher_header_t vh 
                                        on (vd.org_id = vh.org_id and vd.BRANCH_ID = vh.BRANCH_ID and vd.VOUCHER_TYPE = vh.VOUCHER_TYPE and vd.FISCAL_YEAR = vh.FISCAL_YEAR and 
                                        vd.VOUCHER_NO = vh.VOUCHER_NO)
                                        inner join gl_sub_ledger_detail_t sl    on (vd.org_id = sl.org_id and vd.BRANCH_ID = sl.BRANCH_ID and vd.VOUCHER_TYPE = sl.VOUCHER_TYPE and vd.FISCAL_YEAR = sl.FISCAL_YEAR and 
                                        vd.VOUCHER_NO = sl.VOUCHER_NO  )
                                        WHERE vd.INSTRUMENT_TYPE is not null and NVL(vh.VOUCHER_STATUS,'N') ='A' and vh.org_id=5 and vh.branch_id=14
                                        and exists (select 'x' from 

                                                    gl_voucher_detail_t vd1
 
                                                    where vd1.claim_no=cit.CLAIM_REFERENCE_NO 
                                        and sl.sl_type='SER'
                                        and nvl(VH.REVERSED_TAG,'N')<>'R'
                                        AND vd1.org_id = vh.org_id 
                                        and vd1.BRANCH_ID = vh.BRANCH_ID 
                                        and vd1.VOUCHER_TYPE = vh.VOUCHER_TYPE 
                                        and vd1.FISCAL_YEAR  = vh.FISCAL_YEAR 
                                        and vd1.VOUCHER_NO = vh.VOUCHER_NO)) AS instDate,
            
                                            (SELECT 
           
                                          MAX(vd.DEBIT_BASE_CURR + VD.CREDIT_BASE_CURR) PAYMENT_AMOUNT


                                        FROM gl_voucher_detail_t vd

                                        inner JOIN gl_voucher_header_t vh 
                                        on (vd.org_id = vh.org_id and vd.BRANCH_ID = vh.BRANCH_ID and vd.VOUCHER_TYPE = vh.VOUCHER_TYPE and vd.FISCAL_YEAR = vh.FISCAL_YEAR and 
                                        vd.VOUCHER_NO = vh.VOUCHER_NO)
                                        inner join gl_sub_ledger_detail_t sl    on (vd.org_id = sl.org_id and vd.BRANCH_ID = sl.BRANCH_ID and vd.VOUCHER_TYPE = sl.VOUCHER_TYPE and vd.FISCAL_YEAR = sl.FISCAL_YEAR and 
                                        vd.VOUCHER_NO = sl.VOUCHER_NO  )
                                        WHERE vd.INSTRUMENT_TYPE is not null and NVL(vh.VOUCHER_STATUS,'N') ='A' and vh.org_id=5 and vh.branch_id=14
                                        and exists (select 'x' from 

                                                    gl_voucher_detail_t vd1
 
                                                    where vd1.claim_no=cit.CLAIM_REFERENCE_NO
                                        and sl.sl_type='SER'
                                        and nvl(VH.REVERSED_TAG,'N')<>'R'
                                        AND vd1.org_id = vh.org_id 
                                        and vd1.BRANCH_ID = vh.BRANCH_ID 
                                        and vd1.VOUCHER_TYPE = vh.VOUCHER_TYPE 
                                        and vd1.FISCAL_YEAR  = vh.FISCAL_YEAR 
                                        and vd1.VOUCHER_NO = vh.VOUCHER_NO)) AS PAYMENT_AMOUNT,
            
                                     (SELECT 
                                        MAX(vd.INSTRUMENT_NUMBER)
                                        FROM gl_voucher_detail_t vd
                                        inner JOIN gl_voucher_header_t vh 
                                        on (vd.org_id = vh.org_id and vd.BRANCH_ID = vh.BRANCH_ID and vd.VOUCHER_TYPE = vh.VOUCHER_TYPE and vd.FISCAL_YEAR = vh.FISCAL_YEAR and 
                                        vd.VOUCHER_NO = vh.VOUCHER_NO)
                                        inner join gl_sub_ledger_detail_t sl    on (vd.org_id = sl.org_id and vd.BRANCH_ID = sl.BRANCH_ID and vd.VOUCHER_TYPE = sl.VOUCHER_TYPE and vd.FISCAL_YEAR = sl.FISCAL_YEAR and 
                                        vd.VOUCHER_NO = sl.VOUCHER_NO  )
                                        WHERE vd.INSTRUMENT_TYPE is not null and NVL(vh.VOUCHER_STATUS,'N') ='A' and vh.org_id=5 and vh.branch_id=14
                                        and exists (select 'x' from 

                                        gl_voucher_detail_t vd1
                                        where vd1.claim_no=cit.CLAIM_REFERENCE_NO 
                                        and sl.sl_type='SER'
                                        and nvl(VH.REVERSED_TAG,'N')<>'R'
                                        AND vd1.org_id = vh.org_id 
                                        and vd1.BRANCH_ID = vh.BRANCH_ID 
                                        and vd1.VOUCHER_TYPE = vh.VOUCHER_TYPE 
                                        and vd1.FISCAL_YEAR  = vh.FISCAL_YEAR 
                                        and vd1.VOUCHER_NO = vh.VOUCHER_NO)) AS INSTRUMENT_NUMBER,
            
                                        (SELECT 

                                       MAX(vd.INSTRUMENT_TYPE)

                                        FROM gl_voucher_detail_t vd

                                        inner JOIN gl_voucher_header_t vh 
                                        on (vd.org_id = vh.org_id and vd.BRANCH_ID = vh.BRANCH_ID and vd.VOUCHER_TYPE = vh.VOUCHER_TYPE and vd.FISCAL_YEAR = vh.FISCAL_YEAR and 
                                        vd.VOUCHER_NO = vh.VOUCHER_NO)
                                        inner join gl_sub_ledger_detail_t sl    on (vd.org_id = sl.org_id and vd.BRANCH_ID = sl.BRANCH_ID and vd.VOUCHER_TYPE = sl.VOUCHER_TYPE and vd.FISCAL_YEAR = sl.FISCAL_YEAR and 
                                        vd.VOUCHER_NO = sl.VOUCHER_NO  )
                                        WHERE vd.INSTRUMENT_TYPE is not null and NVL(vh.VOUCHER_STATUS,'N') ='A' and vh.org_id=5 and vh.branch_id=14
                                        and exists (select 'x' from 

                                                    gl_voucher_detail_t vd1
 
                                        where vd1.claim_no=cit.CLAIM_REFERENCE_NO
                                        and sl.sl_type='SER'
                                        and nvl(VH.REVERSED_TAG,'N')<>'R'
                                        AND vd1.org_id = vh.org_id 
                                        and vd1.BRANCH_ID = vh.BRANCH_ID 
                                        and vd1.VOUCHER_TYPE = vh.VOUCHER_TYPE 
                                        and vd1.FISCAL_YEAR  = vh.FISCAL_YEAR 
                                        and vd1.VOUCHER_NO = vh.VOUCHER_NO)) AS INSTRUMENT_TYPE
            

                   FROM TK_CLAIM_INTIMATION_T cit

                                          LEFT OUTER JOIN TK_DOC_HEADER_T A

                                                ON A.ORG_ID = cit.ORG_ID 
                                                AND A.BRANCH_ID = cit.BRANCH_ID 
                                                AND A.SUB_PRODUCT_CODE = cit.SUB_PRODUCT_CODE 
                                                AND A.MASTER_REF_NO = cit.POLICY_NO 
                                                AND A.ENDORSEMENT_NO = cit.ENDORSEMENT_NO 
                                                AND A.APPLICATION_ID = cit.APPLICATION_ID
                                                AND A.RECORD_TYPE = CASE WHEN A.endorsement_no = 0 THEN 'O' ELSE 'P' END 
                                                AND TRUNC(cit.EVENT_DATE) BETWEEN TRUNC(A.GDH_COMM_DATE) AND TRUNC(A.GDH_EXPIRY_DATE)

                                          LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON 
              
                                                    A.ORG_ID = i.ORG_ID 
                                                AND A.BRANCH_ID = i.BRANCH_ID 
                                                AND A.PRODUCT_CODE = i.product_code 
                                                AND A.SUB_PRODUCT_CODE = i.sub_product_code 
                                                AND A.TAKAFUL_TYPE = i.takaful_type 
                                                AND A.DOCUMENT_TYPE = i.document_type 
                                                AND A.RECORD_TYPE = i.record_type
                                                AND A.DOCUMENT_NO = i.document_no 
                                                AND A.DOCUMENT_YEAR = i.document_year 
                                                AND A.ISSUE_COUNT = i.issue_count 
                                                AND A.ENDORSEMENT_NO = i.endorsement_no 
                                                AND A.APPLICATION_ID = i.application_id 
                                                AND i.ITEM_NO = cit.INSURED_ID
                
                                          LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b ON 
 
                                                    A.ORG_ID = b.ORG_ID 
                                                AND A.PPS_PARTY_CODE = b.CLIENT_CODE 
                                                AND CIT.POLICY_HOLDER = b.CLIENT_CODE
   
  		                                  LEFT OUTER JOIN TK_CLAIM_BENEFITS_T ci
			
		                                        ON cit.ORG_ID=ci.ORG_ID 
		                                    AND cit.BRANCH_ID=ci.BRANCH_ID 
		                                    AND cit.SUB_PRODUCT_CODE=ci.SUB_PRODUCT_CODE 
		                                    AND cit.APPLICATION_ID=ci.APPLICATION_ID
		                                    AND cit.CLAIM_NO=ci.CLAIM_NO 
		                                    AND cit.CLAIM_YEAR=ci.CLAIM_YEAR                  

                                      LEFT OUTER JOIN TK_CLAIM_ASSESSMENT_T ass ON

			                                     (ass.ORG_ID = cit.ORG_ID
			                                 AND ass.BRANCH_ID = cit.BRANCH_ID
			                                 AND ass.SUB_PRODUCT_CODE = cit.SUB_PRODUCT_CODE
			                                 AND ass.APPLICATION_ID = cit.APPLICATION_ID
			                                 AND ass.CLAIM_NO = cit.CLAIM_NO
			                                 AND ass.CLAIM_YEAR = cit.CLAIM_YEAR
			                                 AND ass.BENEFIT_CODE = ci.BENEFIT_CODE)		    		    
			    
	                                LEFT OUTER JOIN tk_claim_settlement_t tcs ON
	
			                                     (tcs.ORG_ID = ass.ORG_ID
			                                 AND tcs.BRANCH_ID = ass.BRANCH_ID
			                                 AND tcs.SUB_PRODUCT_CODE = ass.SUB_PRODUCT_CODE
			                                 AND tcs.APPLICATION_ID = ass.APPLICATION_ID
			                                 AND tcs.CLAIM_NO = ass.CLAIM_NO 
			                                 AND tcs.CLAIM_YEAR = ass.CLAIM_YEAR        
			                                 AND tcs.BENEFIT_CODE = ci.BENEFIT_CODE)		    
			
                                    LEFT OUTER JOIN  glas_sub_product_setup_t gsp on 

                                                    gsp.ORG_ID = A.ORG_ID
                                                AND gsp.sub_product_code = A.sub_product_code
                                                AND gsp.application_id = A.application_id
                                                AND gsp.main_product_code=A.product_code

                                    LEFT OUTER JOIN glas_benefit_setup_t ben ON

		                                            (ci.org_id = ben.org_id
		                                        AND ci.application_id = ben.application_id
		                                        AND ci.benefit_code = ben.BENEFIT_CODE)
			        
			        
                                     LEFT OUTER JOIN  tk_claim_investigator_t tki ON

                                                    tki.ORG_ID=cit.ORG_ID 
                                                and tki.application_id=cit.application_id
                                                AND tki.BRANCH_ID=cit.BRANCH_ID 
                                                AND tki.SUB_PRODUCT_CODE=cit.SUB_PRODUCT_CODE 
                                                AND tki.CLAIM_NO=cit.CLAIM_NO
                                                and tki.benefit_code=ben.benefit_code
                                                AND tki.ASSESSMENT_ID=ass.ASSESSMENT_ID
      
                                     LEFT OUTER JOIN   TK_INVEST_Reimbursement_T abc ON 
  
		                                            cit.ORG_ID = abc.ORG_ID 
		                                        AND cit.BRANCH_ID = abc.BRANCH_ID 
		                                        AND cit.SUB_PRODUCT_CODE = abc.SUB_PRODUCT_CODE 
		                                        AND cit.CLAIM_NO = abc.CLAIM_NO
		                                        AND cit.CLAIM_YEAR=abc.CLAIM_YEAR
		                                        AND cit.APPLICATION_ID=abc.APPLICATION_ID
		                                        AND ass.ASSESSMENT_ID=abc.ASSESSMENT_ID
		                                        AND tki.INVESTIGATOR_CODE=abc.INVESTIGATOR_CODE
		                                        AND tki.SERIAL_CODE=abc.SERIAL_CODE
		                                

                                     LEFT OUTER JOIN   GLAS_SERVICE_PROVIDER_T kji ON 

                                                  tki.ORG_ID = kji.ORG_ID 
                                              AND tki.INVESTIGATOR_CODE = kji.Sp_Code
                    WHERE                                                                                                                             
		                            cit.ORG_ID = " + model.OrgId + @"
                                AND cit.BRANCH_ID = " + model.BranchId + @"
                                AND cit.APPLICATION_ID = " + model.AppId;

            // Any code other than "ALL" filters on the investigator. Because the test sits in the
            // WHERE on a left-joined table, intimations with no appointment drop out.
            if (model.INVESTIGATOR_CODE != "ALL")
            {
                // The code is escaped and quoted as text.
                query = query + @" AND tki.INVESTIGATOR_CODE='" + EscapeSqlLiteral(model.INVESTIGATOR_CODE) + @"'";
            }
            // An empty, null or "ALL" status leaves every claim status in the result.
            if (model.ClaimStatus != "" && model.ClaimStatus != null && model.ClaimStatus != "ALL")
            {
                // The filter tests the intimation's CLAIM_STATUS, not the investigator's
                // submission status.
                query = query + @" AND cit.CLAIM_STATUS='" + EscapeSqlLiteral(model.ClaimStatus) + @"'";
            }
            // SearchOnBasisOf names a column of the investigator table and is spliced in without
            // quotes, so it must pass the identifier check. A value like "APPOINTMENT_DATE"
            // passes. Any value with a space, dot or quote fails, and the date filter is then
            // dropped without error.
            if (IsSqlIdentifier(model.SearchOnBasisOf))
            {
                // Both ends of the range are required; with only one of them, no date filter is
                // added.
                if (model.DateFrom != "" && model.DateFrom != null && model.DateTo != "" && model.DateTo != null)
                {
                    // BETWEEN includes both ends, and TO_DATE without a time gives midnight. A
                    // column holding 15:00 on the DateTo day therefore falls outside, while the
                    // whole of the DateFrom day counts.
                    query = query + @" AND tki." + model.SearchOnBasisOf + " BETWEEN TO_DATE('" + EscapeSqlLiteral(model.DateFrom) + @"','" + DateFormats.DD_MM_YYYY + @"') AND  TO_DATE('" + EscapeSqlLiteral(model.DateTo) + @"','" + DateFormats.DD_MM_YYYY + @"')";
                }
            }
            // The claim filter compares CLAIM_REFERENCE_NO, not CLAIM_NO, so the caller must pass
            // the reference form.
            if (model.ClaimNo != "ALL")
            {
                // The claim reference is escaped and quoted as text.
                query = query + @" AND cit.CLAIM_REFERENCE_NO = '" + EscapeSqlLiteral(model.ClaimNo) + @"'";
            }
            
            // Added last and always, so even an "ALL" investigator search returns only rows with a
            // named service provider.
            query += " AND kji.SP_DESC IS NOT NULL";
            // The statement runs as plain text and the result comes back as a DataTable.
            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Lists posted settlements (POST_TAG 'P') for benefit code 16, restricted to claims whose
        /// insured item resolved. Claim reference and policy number each filter unless the value is
        /// "ALL". An optional date range applies to the settlement column named by SearchOnBasisOf.
        /// Rows are ordered by covered member name and then settlement date. The tests on tcs, ci
        /// and i sit in the WHERE, so intimations without those rows are dropped despite the left
        /// joins.
        /// </summary>
        public DataTable PayConSettlementReport(ClaimModel model)
        {
            // Amount_Paid_Till_Date sums settlements per claim number and claim year in
            // settlement-id order, up to the current row. Balance_Amount subtracts that running
            // sum from the assessment amount. With an assessment of 1000 and settlements of 100,
            // 150 and 200, the paid amounts are 100, 250 and 450 and the balances are 900, 750 and
            // 550. GROUP BY merges identical rows from the joins before these windows count and
            // sum. end_date is the latest settlement date for the same assessment.
            string query = @"SELECT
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
                                AND tcs1.BENEFIT_CODE = ass.BENEFIT_CODE) as end_date,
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
                            END AS Balance_Amount,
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
                                (ant.CLAIM_REFERENCE_NO = '" + EscapeSqlLiteral(model.ClaimNo) + @"' OR '" + EscapeSqlLiteral(model.ClaimNo) + @"' = 'ALL')
                                AND (ant.POLICY_NO = '" + EscapeSqlLiteral(model.PolicyNo) + @"' OR '" + EscapeSqlLiteral(model.PolicyNo) + @"' = 'ALL')
                                " + (string.IsNullOrEmpty(model.DateFrom) == false && string.IsNullOrEmpty(model.DateTo) == false && IsSqlIdentifier(model.SearchOnBasisOf) ? @"AND (tcs." + model.SearchOnBasisOf + " BETWEEN TO_DATE('" + EscapeSqlLiteral(model.DateFrom) + @"','" + DateFormats.DD_MM_YYYY + @"') AND TO_DATE('" + EscapeSqlLiteral(model.DateTo) + @"','" + DateFormats.DD_MM_YYYY + @"'))" : "") + @"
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
                                ORDER BY i.FIRST_NAME || ' ' || i.LAST_NAME ASC,tcs.SETTLEMENT_DATE ASC";



            // The statement runs unchanged and its rows come back as a DataTable.
            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, e.g. D'Souza
        /// becomes D''Souza. Unlike ToSqlText, a null stays null, and string concatenation then
        /// adds nothing, so the literal ends up with no characters between its quotes. It adds no
        /// surrounding quotes itself.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Accepts only text that can stand as a bare column name: a letter or underscore first,
        /// then letters, digits or underscores. "SETTLEMENT_DATE" and "_X1" pass; "1DATE", "A.B",
        /// "A B", an empty string and null all fail. Callers use it to decide whether
        /// SearchOnBasisOf may be spliced into the query.
        /// </summary>
        private static bool IsSqlIdentifier(string value)
        {
            // The empty check runs first, so Regex.IsMatch never receives null. The ^ and $
            // anchors make the whole string match, not just part of it.
            return !string.IsNullOrEmpty(value) && Regex.IsMatch(value, "^[A-Za-z_][A-Za-z0-9_]*$");
        }
    }
}
