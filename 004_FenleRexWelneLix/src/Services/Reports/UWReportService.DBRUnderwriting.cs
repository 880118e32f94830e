/*
 * Builds one Oracle SQL query for a family of underwriting reports and returns it as text.
 * GetDBR_UNDQuery appends the parts in a fixed order: a WITH clause (latest fund price dates, one
 * rider summary per document, and a basic benefit list for four variants), a SELECT list with
 * variant columns around a shared core, shared and variant joins, and a variant WHERE into which
 * caller fragments are pasted verbatim. An optional status filter, the matching GROUP BY and the
 * ordering close it. ReportParam is compared exactly at each stage, so a column, alias or GROUP BY
 * entry added for one variant must be added under the same test at every stage.
 */
using System;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Services.Reports
{
    public partial class UWReportService
    {
        /// <summary>
        /// ReportParam picks the variant by exact, case-sensitive match. "SD", "DD", "PR Report",
        /// "ISSUENCEREPORT", "EM", "NPR" and "PR" each have branches, and "PR" and "PR Report" are
        /// separate variants. Any other value, null included, takes the default WHERE and GROUP BY.
        /// The WHERE* arguments are raw SQL fragments appended after fixed conditions, so each must
        /// be empty or start with its own AND, and may name only aliases in scope where it lands.
        /// Status is the one value this method quotes itself; "All" skips the trailing status
        /// filter.
        /// </summary>
        public string GetDBR_UNDQuery(
string query_UAL, string WHEREDateFromProposal, string WHEREDateFrom, string WHEREPolicies, string Status,
            string WHEREChannal, string WHEREAgent, string WHEREPartner, string WHERECity, string WHEREState, string WHERECountryCode, string WHERERegion,
            string ReportParam)
        {
            // CashValue finds, for each organisation and fund, the latest price transaction date
            // on or before today. Because trunc is applied on both sides, a price stamped later
            // today still qualifies. The main query reaches it through the document's funds (k,
            // then L) and passes trunc(CV.TransactionDate) to get_policy_cashvalue_f. The riders
            // CTE condenses a document's rider rows into one row on the twelve key columns that
            // identify a document throughout this query. Its LISTAGG lists all sort by
            // BENEFIT_CODE, so the description, amount and benefit lists follow the same rider
            // order.
            query_UAL = @"WITH 
                            CashValue AS 
				                (SELECT FPH.ORG_ID,
				                FPH.FUND_CODE,
				                MAX(FPH.TRANSACTION_DATE) AS TransactionDate
			                FROM IL_FUND_PRICE_HISTORY_T FPH
			                WHERE trunc(FPH.TRANSACTION_DATE) <= trunc(SYSDATE)
			                GROUP BY FPH.ORG_ID,FPH.FUND_CODE),

                        riders AS 
                                (
                                    SELECT
	                                    riderss.ORG_ID,
	                                    riderss.BRANCH_ID ,
	                                    riderss.MAIN_PRODUCT_CODE ,
	                                    riderss.SUB_PRODUCT_CODE ,
	                                    riderss.TAKAFUL_TYPE ,
	                                    riderss.DOCUMENT_TYPE ,
	                                    riderss.RECORD_TYPE ,
	                                    riderss.DOCUMENT_YEAR ,
	                                    riderss.ISSUE_COUNT ,
	                                    riderss.ENDORSEMENT_NO ,
	                                    riderss.APPLICATION_ID ,
	                                    riderss.DOCUMENT_NO,
	                        
	                                    Sum(nvl(riderss.CONTRIBUTION, 0)) AS Tot_Cont,
	                                    LISTAGG(gbst.BENEFIT_DESC, ', ') WITHIN GROUP (ORDER BY riderss.BENEFIT_CODE) Rider_Desc,
	                                    LISTAGG( REPLACE(TO_CHAR(riderss.CONTRIBUTION, '999,999,999,999'), ' ', ''), ' |  ') WITHIN GROUP (ORDER BY riderss.BENEFIT_CODE) Rider_Contribution,
	                                    LISTAGG( REPLACE(TO_CHAR(riderss.SUM_ASSURED, '999,999,999,999'), ' ', ''), ' |  ') WITHIN GROUP (ORDER BY riderss.BENEFIT_CODE) Rider_Benefit,
	                                    LISTAGG( DISTINCT nvl(riderss.RIDER_TERM, 0) || ' / ' || nvl(riderss.PAYMENT_TERM, 0), ', ') WITHIN GROUP (ORDER BY riderss.BENEFIT_CODE) AS Rider_Paying_Term
                                    FROM
	                                    IL_DOC_HEADER_T a
                                    LEFT OUTER JOIN TK_ILL_DOC_RIDERS riderss ON
	                                    (
                                        a.ORG_ID = riderss.ORG_ID
		                                AND a.BRANCH_ID = riderss.BRANCH_ID
		                                AND a.MAIN_PRODUCT_CODE = riderss.MAIN_PRODUCT_CODE
		                                AND a.SUB_PRODUCT_CODE = riderss.SUB_PRODUCT_CODE
		                                AND a.TAKAFUL_TYPE = riderss.TAKAFUL_TYPE
		                                AND a.DOCUMENT_TYPE = riderss.DOCUMENT_TYPE
		                                AND a.RECORD_TYPE = riderss.RECORD_TYPE
		                                AND a.DOCUMENT_YEAR = riderss.DOCUMENT_YEAR
		                                AND a.ISSUE_COUNT = riderss.ISSUE_COUNT
		                                AND a.ENDORSEMENT_NO = riderss.ENDORSEMENT_NO
		                                AND a.APPLICATION_ID = riderss.APPLICATION_ID
		                                AND a.DOCUMENT_NO = riderss.DOCUMENT_NO )
                                    LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T gbst ON
	                                    riderss.ORG_ID = gbst.ORG_ID
	                                    AND riderss.BENEFIT_CODE = gbst.BENEFIT_CODE
	                                    AND riderss.APPLICATION_ID = gbst.APPLICATION_ID
                                    INNER JOIN GLAS_SUB_PROD_BENEFIT_MAP_T SPBM ON
	                                    (riderss.ORG_ID = SPBM.ORG_ID
		                                AND riderss.MAIN_PRODUCT_CODE = SPBM.MAIN_PRODUCT_CODE
		                                AND riderss.SUB_PRODUCT_CODE = SPBM.SUB_PRODUCT_CODE
		                                AND riderss.BENEFIT_CODE = SPBM.BENEFIT_CODE)
								    WHERE
										SPBM.MAPPING_TYPE = 'R'	
                                        AND NVL(a.POLICY_POSTED, 'N') <> 'Y'
                                        AND a.ENDORSEMENT_NO=0 
                                        AND a.DOC_REFERENCE_KEY is not null 
                                        AND a.ISSUE_COUNT = NVL((SELECT MAX(DH1.ISSUE_COUNT) FROM IL_DOC_HEADER_T DH1 WHERE NVL(DH1.SUBMIT_TAG, 'N') = 'Y' AND DH1.MASTER_REF_NO = a.MASTER_REF_NO AND DH1.document_type = a.document_type),1) ";
            // The riders CTE reads only unposted endorsement-0 proposals with a reference key. It
            // also requires the highest ISSUE_COUNT among submitted rows for the same master
            // reference and document type, or 1 when none is submitted. The caller's proposal date
            // fragment is appended to this same WHERE for every variant, so it may only use
            // aliases in scope here (a, riderss, gbst, SPBM). The default variant reuses the same
            // fragment in the outer WHERE, where a names the same header table.
            query_UAL += WHEREDateFromProposal;
            // Grouping on the rider key columns gives one row per document. The amount lists pass
            // through TO_CHAR with a digit-group mask, which pads with spaces, and REPLACE removes
            // the padding: contributions 1500 and 250000 become "1,500 |  250,000".
            // Rider_Paying_Term lists each distinct term pair once, such as "10 / 5", showing 0
            // for a missing term. Only benefits mapped with type 'R' survive the inner join to
            // SPBM. A document with no rider rows therefore has no riders row, and the main
            // query's r columns come back NULL.
            query_UAL += @"     
                                    GROUP BY    
                                        riderss.ORG_ID,
										riderss.BRANCH_ID ,
										riderss.MAIN_PRODUCT_CODE ,
										riderss.SUB_PRODUCT_CODE ,
										riderss.TAKAFUL_TYPE ,
										riderss.DOCUMENT_TYPE ,
										riderss.RECORD_TYPE ,
										riderss.DOCUMENT_YEAR ,
										riderss.ISSUE_COUNT ,
										riderss.ENDORSEMENT_NO ,
										riderss.APPLICATION_ID ,
										riderss.DOCUMENT_NO
											) ";
            // The four variants that join bb need the basic_benefit CTE. Its text starts with a
            // comma because it extends the WITH list after riders, so it must stay between the
            // riders text and the SELECT. It lists, per product, the benefit codes mapped with
            // type 'B', read for ORG_ID 5 only.
            if (ReportParam == "ISSUENCEREPORT" || ReportParam == "EM" || ReportParam == "NPR" || ReportParam == "PR")
            {
                // The bb join branches and the bb loading filter refer to this CTE by name. The
                // conditions guarding them must therefore match this four-way test exactly, or the
                // query names a CTE that was never defined.
                query_UAL += @" ,
                                basic_benefit AS (
                                SELECT
	                                BENEFIT_CODE,
	                                MAIN_PRODUCT_CODE,
	                                SUB_PRODUCT_CODE
                                FROM
	                                GLAS_SUB_PROD_BENEFIT_MAP_T spb
                                WHERE
	                                MAPPING_TYPE = 'B'
	                                AND ORG_ID = 5)";
            }

            // The SELECT list is built in pieces: optional leading columns for SD and "PR Report",
            // the columns every variant shares, variant blocks, then the long shared tail. Each
            // piece ends with a comma because another piece always follows, and the tail supplies
            // the final column without one.
            query_UAL += @" SELECT";
            // SD and "PR Report" put their own columns ahead of the shared Illustration_No column.
            // An else-if is enough here because one ReportParam can equal only one of these
            // strings.
            if (ReportParam == "SD")
            {
                // Place of issue comes from the branch setup bs, and the stamp duty rate and
                // amount come from the charge row IDCT. Both aliases exist only through the SD
                // join branch. All three columns are repeated in the SD GROUP BY, so moving or
                // renaming one means changing those places too.
                query_UAL += @" bs.BRANCH_DESC PlaceOfIssue, idct.CHARGE_RATE StampDutyRate, idct.CHARGES_AMOUNT StampDutyAmount, ";
            }
            else if (ReportParam == "PR Report")
            {
                // The commission model comes from ch and the due date from the installment alias
                // xx; both are joined only in the "PR Report" join block.
                // DateFormats.DD_MON_YYYY_DASH is spliced into TO_CHAR as its format mask inside
                // single quotes. The constant must therefore be a valid Oracle date format
                // containing no quote of its own.
                query_UAL += @" ch.MODEL_NAME CommissionModel, TO_CHAR(xx.DUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') DUEDATE, ";
            }
            // These columns are shared by every variant. MemberName joins first, middle and last
            // name with single spaces and drops an empty middle part: first "A" and last "B" with
            // no middle give "A B", and middle "M" gives "A M B". The name parts come from c,
            // reached through b and b1's client code. OWNER is 'YES' only when b1 is the payer row
            // 'PY', which the b1 join picks when PAYER_SAME_TAG is 'N'. COMMUNICATION_CHANNEL
            // shows EMAIL for 'E' and POSTAL for any other value, NULL included.
            query_UAL += @" a.ILLUSTRATION_REF_NO AS Illustration_No,

                                        g.description AS subproductname,
								        NVL(c.first_name, '') || ' ' || (CASE WHEN NVL(c.middle_name, '') IS NULL THEN '' ELSE c.middle_name || ' ' END) || NVL(c.last_name, '') AS MemberName,
								        CASE WHEN b1.ENTRY_TYPE = 'PY' THEN 'YES' ELSE 'No' END AS OWNER,  -- NEW column
								        XYZ.ADDRESS_DESCRIPTION,  
                                        CTY.CITY_NAME City,
								        b1.CLIENT_DESC AS OwnerName, 
								        cont.mobile_phone mobile, 
							        	nob3.description RELATION_DESC, 
							        	cont.EMAIL, 
                                        CBC1.STATUS_DESC,
							        	CASE WHEN cont.COMMUNICATION_CHANNEL = 'E' THEN 'EMAIL' ELSE 'POSTAL' END AS COMMUNICATION_CHANNEL, 
							        	prof_info.ANNUAL_SALARY,
                                        a.CNIC_NO MemberCNIC,
								        a.AGE1 AS AGE,
                                        TO_CHAR(a.ISSUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') MembershipIssueDate, ";
            // SD and DD share these membership and receipt columns. The two variants differ in
            // their leading columns and WHERE clause, and DD falls through to the default GROUP
            // BY.
            if (ReportParam == "SD" || ReportParam == "DD")
            {
                // AckDate wraps RECEIVE_ACK_DATE in max, which lets DD leave that column out of
                // its GROUP BY; SD lists it there anyway. MembershipStatus is the status setup
                // description matched on a.undwt_status, and is NULL when no setup row matches.
                query_UAL += @" i.STATUS_DESC MembershipStatus,
                        TO_CHAR(a.COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') RiskCommencementDate,
                                                TO_CHAR(a.DOC_RECEIVE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') ReceiveDate,
                                                TO_CHAR(max(a.RECEIVE_ACK_DATE), '" + DateFormats.DD_MON_YYYY_DASH + @"') AckDate,
                                                a.consignment_no ConsignmentNumber, 
                                                a.Master_ref_no AS MembershipNumber, ";
            }
            // These columns read aliases that exist only in the "PR Report" join block (xx, ch,
            // alloc, AMT5, apbt5, APRT5), so this test must match that block's test.
            if (ReportParam == "PR Report")
            {
                // fpRegion and fpBranch read AMT5 rows, which match any partner of the
                // organisation flagged IS_PARTNER = 0, narrowed by apbt5 to the branch in
                // j.AGENCY_BRANCH_ID. When several rows match, max returns the alphabetically
                // greatest non-null name. TransactionDate comes from the inner-joined allocation
                // header and is grouped, so one document can yield a row per allocation date.
                query_UAL += @" a.Master_ref_no AS MembershipNumber,
                                ch.Model_Name CommisionModel,
                                TO_CHAR(xx.DUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') DUEDATE,
                                xx.INSTALLMENT_NO InstallmentNo,
                                TO_CHAR(alloc.TRANSACTION_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') TransactionDate,
                                TO_CHAR(a.COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') CommencementDate,
                                y.CHANNEL_NAME Channel,
                                a.DOCUMENT_YEAR MembershipYear, 
                                i.STATUS_DESC MembershipStatus,
                                a.BASIC_CONTRIBUTION_MODAL AS BasicContribution,
                                max(APRT5.PARTNER_REGION_NAME) fpRegion,
                                max(APBT5.PARTNER_BRANCH_NAME) fpBranch,
                                a.SUM_COVERED AS FaceValue, ";
            }
            // These four variants share extra columns. The same four-way test guards the
            // basic_benefit CTE and the bb loading filter, and the IDST alias used here is joined
            // only in the branches for these variants, so all of these lists must stay in step.
            if (ReportParam == "ISSUENCEREPORT" || ReportParam == "EM" || ReportParam == "NPR" || ReportParam == "PR")
            {
                // Reason lists the underwriting reason descriptions stored for this exact document
                // version, comma separated and sorted alphabetically, and is NULL when there are
                // none. DataColumn6 to DataColumn9 carry policy term, decision description, post
                // date and payment term. Renaming an alias changes the column name in the result.
                // StatusChangeDate and DataColumn8 use a literal 'dd-Mon-yyyy' mask rather than
                // the DateFormats constant.
                query_UAL += @" TO_CHAR(a.LAST_UPDATE_DATE, 'dd-Mon-yyyy') StatusChangeDate,
                                TO_CHAR(A.POST_DATE, 'dd-Mon-yyyy') DataColumn8,
                                A.ADVANCE_AMOUNT SuspenseAmount,
                                TO_CHAR(a.COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') RiskCommencementDate,
                                a.Master_ref_no AS MembershipNumber,
                                i.STATUS_DESC MembershipStatus,
                                A.PAYMENT_TERM DataColumn9,
                                A.POLICY_TERM DataColumn6,
                                IDST.DECISION_DESC DataColumn7,
                                a.BASIC_CONTRIBUTION_MODAL AS BasicContribution,
                                ( SELECT LISTAGG(REASON_DESC, ', ' ) WITHIN GROUP ( ORDER BY REASON_DESC) REASON_DESC FROM ( SELECT REASON_DESC FROM  TK_ILL_DOC_UNDWT_REASONS loading
                            WHERE 
                                loading.ORG_ID = a.ORG_ID 
                                AND loading.BRANCH_ID = a.BRANCH_ID
                                AND loading.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE 
                                AND loading.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE 
                                AND loading.TAKAFUL_TYPE = a.TAKAFUL_TYPE 
                                AND loading.DOCUMENT_TYPE = a.DOCUMENT_TYPE 
                                AND loading.RECORD_TYPE = a.RECORD_TYPE 
                                AND loading.DOCUMENT_YEAR = a.DOCUMENT_YEAR 
                                AND loading.ISSUE_COUNT = a.ISSUE_COUNT 
                                AND loading.ENDORSEMENT_NO = a.ENDORSEMENT_NO 
                                AND loading.APPLICATION_ID = a.APPLICATION_ID 
                                AND loading.DOCUMENT_NO = a.DOCUMENT_NO) ) Reason,";
            }
            // Only the pending variant "PR" adds these two aggregates. They read dmed and uwdtl,
            // which are joined only in its join branch.
            if (ReportParam == "PR")
            {
                // AgingDayWise is the largest whole-day gap between today and a medical
                // requirement's post_date: requirements posted 3 and 12 days ago give 12, and no
                // requirement rows give NULL. PendingReq lists each distinct requirement
                // description once, in REQ_CODE order. The sysdate text comes from
                // DBSyntax.GetSysdateSyntax and is wrapped in trunc, so it must be an expression
                // trunc accepts.
                query_UAL += "max((trunc(" + DBSyntax.GetSysdateSyntax() + @") - trunc(dmed.post_date))) AgingDayWise,
                                LISTAGG(DISTINCT uwdtl.DESCRIPTION, ', ') WITHIN GROUP (ORDER BY uwdtl.REQ_CODE ASC) AS PendingReq, ";
            }
            // Annual_Contribution adds the riders CTE total to the basic benefit row e: riders
            // 1,200 plus basic 10,000 give 11,200, and a document with neither gives 0.
            // Receivedcontribution_Regular sums cleared receipts by master reference and is NULL
            // when none exist, whereas Receivedcontribution_Adhoc wraps its sum in NVL and shows
            // 0. Illustration_Status takes the first matching WHEN; with no x row every tag reads
            // 'N', so it falls to 'Converted To Proposal'. Medical_NonMedical takes MIN, and
            // 'Medical' sorts before 'Non-Medical', so one medical requirement decides it.
            query_UAL += @"        a.TOPUP_AMOUNT TopUpContribution,
								        --a.BASIC_CONTRIBUTION_MODAL AS Basic_Contribution,
								        a.TOTAL_CONTRIBUTION_MODAL AS TotalContribution,
								        nvl(r.Tot_Cont, 0) + nvl(e.CONTRIBUTION, 0) AS Annual_Contribution,
                                        get_policy_cashvalue_f (a.ORG_ID,a.master_ref_no,1,trunc(CV.TransactionDate)) cash_value_regular,
                                    (
									SELECT
										sum(nvl(IPDT.RECEIVED_AMOUNT, 0))
									FROM
										IL_PR_DETAIL_T ipdt
									INNER JOIN IL_PR_HEADER_T ipht ON
										IPDT.ORG_ID = IPHT.ORG_ID
										AND IPDT.BRANCH_ID = IPHT.BRANCH_ID
										AND IPDT.PR_MONTH = IPHT.PR_MONTH
										AND IPDT.PR_YEAR = IPHT.PR_YEAR
										AND IPDT.RECEIPT_NO = IPHT.RECEIPT_NO
									WHERE
										TRIM(BOTH ' ' FROM ipht.STATUS) = 'Clear'
										AND ipdt.MASTER_REF_NO = a.MASTER_REF_NO) Receivedcontribution_Regular,
									(SELECT NVL(sum(IDI.AMOUNT),0)
										from IL_DOC_ALLOCATIONHD_T IDI
									    WHERE 
										IDI.ORG_ID = a.ORG_ID
                                        AND IDI.BRANCH_ID = a.BRANCH_ID
                                        AND IDI.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE
                                        AND IDI.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE
                                        AND IDI.TAKAFUL_TYPE = a.TAKAFUL_TYPE
                                        AND IDI.DOCUMENT_TYPE = a.DOCUMENT_TYPE
                                        AND IDI.DOCUMENT_NO = a.DOCUMENT_NO
                                        AND IDI.RECORD_TYPE = a.RECORD_TYPE
                                        AND IDI.DOCUMENT_YEAR = a.DOCUMENT_YEAR
                                        AND IDI.ISSUE_COUNT = a.ISSUE_COUNT
                                        AND IDI.ENDORSEMENT_NO = a.ENDORSEMENT_NO
                                        AND IDI.APPLICATION_ID = a.APPLICATION_ID
                                        AND IDI.ALLOCATION_TYPE = '2') Receivedcontribution_Adhoc,
                                    (SELECT TO_CHAR(MAX(idit.POST_DATE),'DD-MM-YYYY') FROM
	                                     IL_DOC_INSTALLMENTS_ALLOC_T idit
	                                     WHERE
                                            a.ORG_ID = idit.ORG_ID
                                                AND a.BRANCH_ID = idit.BRANCH_ID
                                                AND a.MAIN_PRODUCT_CODE = idit.MAIN_PRODUCT_CODE
                                                AND a.SUB_PRODUCT_CODE = idit.SUB_PRODUCT_CODE
                                                AND a.TAKAFUL_TYPE = idit.TAKAFUL_TYPE
                                                AND a.DOCUMENT_TYPE = idit.DOCUMENT_TYPE
                                                AND a.RECORD_TYPE = idit.RECORD_TYPE
                                                AND a.DOCUMENT_YEAR = idit.DOCUMENT_YEAR
                                                AND a.ISSUE_COUNT = idit.ISSUE_COUNT
                                                AND a.ENDORSEMENT_NO = idit.ENDORSEMENT_NO
                                                AND a.APPLICATION_ID = idit.APPLICATION_ID
                                                AND a.DOCUMENT_NO = idit.DOCUMENT_NO
                                                AND NVL(idit.POSTING_TAG, 'N') = 'Y') AS LAST_CONTRIBUTION_RECIEVED_DATE,
                                        --idit.POST_DATE AS LAST_CONTRIBUTION_RECIEVED_DATE,
								        CASE
									        WHEN a.PAYMENT_MODE = 'A' THEN 'ANNUALLY'
									        WHEN a.PAYMENT_MODE = 'H' THEN 'HALF YEARLY'
									        WHEN a.PAYMENT_MODE = 'M' THEN 'MONTHLY'
									        WHEN a.PAYMENT_MODE = 'Q' THEN 'QUATERLY'
									    ELSE '-' END AS ModeofContribution,
								        a.PAYMENT_TERM AS Paying_Term,
								        a.POLICY_TERM AS Membership_Term,
								        a.COVER_MULTIPLE,
								        a.SUM_COVERED AS Face,
								        nvl(a.CONTRIBUTION_INDEX, 0) Contribution_Indexation,
								        nvl(a.SUM_COVERED_INDEX, 0) AS Face_Value_Indexation,
								        r.Rider_Desc,
								        r.Rider_Paying_Term,
								        r.Rider_Contribution,
								        r.Tot_Cont AS Total_Rider_Contribution,
								        r.Rider_Benefit as Rider_FaceValue,
								        LISTAGG(DISTINCT L.FUND_DESC || ' ' || k.FUND_SHARE || '' || '%', ', ') WITHIN GROUP (ORDER BY L.FUND_CODE ASC) AS Funds,
								        NVL(FAP.FAP_AMOUNT,0) AS Topup,
								        NVL(FAP.FAP_YEAR,0) AS Topup_Year,
								        y.CHANNEL_NAME AS AgencyName,
								        nvl(h.first_name, '') || ' ' || (CASE WHEN nvl(h.middle_name, '') IS NULL THEN '' ELSE h.middle_name || ' ' END) || nvl(h.last_name, '') AS AgentName,
										h.AGENT_CODE AS AgentCode,
										amt.PARTNER_NAME,
										j.PARTNER_BRANCH_NAME AS branchname,
										CASE WHEN NVL(x.CONVERT_TAG,'N') = 'Y' AND NVL(x.REVISED_TAG,'N') = 'N'  AND x.CONVERTED_DOC_NO IS NOT NULL THEN 'Converted To Proposal' 
											WHEN NVL(x.REVISED_TAG,'N') = 'Y' AND NVL(x.CONVERT_TAG,'N') <> 'Y' AND NVL(x.CANCEL_TAG,'N') <> 'Y' THEN 'Revised'
											WHEN NVL(x.PROJECTION_TAG,'N') = 'Y' THEN 'Projection Illustration' 
											WHEN NVL(x.CANCEL_TAG,'N') = 'Y' THEN 'Cancelled' ELSE 'Converted To Proposal' END AS Illustration_Status,
										RN.PARTNER_REGION_NAME RegionName,
										a1.CREATED_BY AS Create_User,
										(x.COMM_DATE - 15) AS Illustration_Create_Date,
								        a.DOC_REFERENCE_NO AS Proposal_No,
								        TO_CHAR(a1.PROPOSAL_DATE, 'DD-Mon-YYYY') AS Proposal_Date,
								        Trunc(SYSDATE) - Trunc(a1.FIRST_SUBMISSION_DATE) AS Proposal_Aging,		
								        TO_CHAR(a1.ISSUE_DATE, 'DD-Mon-YYYY') AS Proposal_Issue_Date,
								        TO_CHAR(a1.COMM_DATE, 'DD-Mon-YYYY') AS Proposal_Commencement_Date,
								        CASE 
									        WHEN a.DOCUMENT_TYPE = 'Q'
									        AND a.lock_tag IS NULL
									        AND a.submit_tag IS NULL
									        AND NVL(a.CANCEL_TAG, 'N') = 'Y' THEN 'Cancelled'
									        WHEN a.DOCUMENT_TYPE = 'Q'
									        AND NVL(a.REVISED_TAG, 'N') = 'Y' THEN 'Revised'
									        WHEN a.DOCUMENT_TYPE = 'Q'
									        AND a.lock_tag IS NULL
									        AND a.submit_tag IS NULL THEN 'Not Locked'
									        WHEN a.DOCUMENT_TYPE = 'Q'
									        AND NVL(a.lock_tag, 'N') = 'Y'
									        AND (NVL(a.submit_tag, 'N') = 'Y'
										        OR NVL(a.CONVERT_TAG, 'N') = 'Y') THEN 'Locked'
									        ELSE 'Locked'
								        END AS Validate_and_Lock,
								        CASE 
									        WHEN a1.DOCUMENT_TYPE = 'Q' AND NVL(a1.CANCEL_TAG, 'N') = 'Y' 
									        THEN 'Cancelled'
									        WHEN a1.DOCUMENT_TYPE = 'Q' AND (NVL(a1.submit_tag,'N') <> 'Y')
									        THEN 'Not Submitted'
									        WHEN 
										        NVL(a1.submit_tag, 'N') = 'Y'
										        AND NVL(a1.rejected_tag,'N') <> 'Y'
										        AND a.undwt_status = 1
										        AND NVL(a1.cancel_tag,'N') <> 'Y'  
									        THEN 'Submitted To Underwriter'
									        WHEN NVL(a1.submit_tag, 'N') = 'Y' AND a.undwt_status = 2 
									        THEN 'Requirement'
									        WHEN  a1.DOCUMENT_TYPE = 'Q' AND a1.converted_doc_no_key IS NOT NULL   
									        THEN 'Converted To Policy'
									        WHEN a1.DOCUMENT_TYPE = 'Q'
									 	        AND NVL(a1.submit_tag, 'N') = 'Y'
									 	        AND NVL(a1.lock_tag, 'N') = 'Y'
									 	        AND a1.Proposal_Approved_By IS NOT NULL 
									 	        THEN 'Approved By Underwriter'					
									        ELSE ' '
								        END AS Proposal_Status,
								        TO_CHAR(a1.FIRST_SUBMISSION_DATE, 'DD-Mon-YYYY') AS SUBMITTED_To_UND_DATE,
								        TO_CHAR(a1.FIRST_SUBMISSION_DATE, 'YYYY') AS Submit_Year,
								        CASE WHEN a.document_type = 'P' THEN a.DOC_REFERENCE_NO ELSE '' END  AS membership_No,
                                        CASE WHEN a.RISK_PROFILE = 'L' THEN 'LOW'
							        	WHEN a.RISK_PROFILE = 'M' THEN 'MEDIUM'
							        	WHEN a.RISK_PROFILE = 'H' THEN 'HIGH'
							        	WHEN a.RISK_PROFILE = 'ML' THEN 'MEDIUM LOW'
							        	ELSE ''
						        	END AS RISK_PROFILE,
								        (SELECT min(CASE 
									        WHEN a.document_type = 'P' THEN (NVL(CASE WHEN U.REQ_TYPE_CODE = 1 THEN 'Medical'
									        ELSE 'Non-Medical' END ,'Non-Medical')) ELSE ''
								        END )
								        FROM IL_DOC_MED_DTL_T U where
								        a.ORG_ID = u.ORG_ID
										        AND a.BRANCH_ID = u.BRANCH_ID
										        AND a.MAIN_PRODUCT_CODE = u.MAIN_PRODUCT_CODE
										        AND a.SUB_PRODUCT_CODE = u.SUB_PRODUCT_CODE
										        AND a.TAKAFUL_TYPE = u.TAKAFUL_TYPE	
										        AND a.DOCUMENT_TYPE = u.DOCUMENT_TYPE
										        AND a.RECORD_TYPE = u.RECORD_TYPE
										        AND a.DOCUMENT_YEAR = u.DOCUMENT_YEAR
										        AND a.ISSUE_COUNT = u.ISSUE_COUNT
										        AND a.ENDORSEMENT_NO = u.ENDORSEMENT_NO
										        AND a.APPLICATION_ID = u.APPLICATION_ID
										        AND a.DOCUMENT_NO = u.DOCUMENT_NO) AS Medical_NonMedical,
								        CASE WHEN a.document_type = 'P' THEN S.DECISION_DESC ELSE '' END AS Decision,
								        (
	                                    SELECT 
									        NVL(LISTAGG(RATING_CLASS_DESC, ', ') WITHIN GROUP (ORDER BY ORDER_BY_ON), '-') RATING_CLASS_DESC
	                                    FROM
		                                (
		                                SELECT
			                                DISTINCT 
										        CASE
				                                    LOADING_TYPE 
											        WHEN 'RT' THEN 1
				                                    WHEN 'CTRY' THEN 2
				                                    WHEN 'OC' THEN 3
				                                    ELSE 4
			                                    END ORDER_BY_ON,
										        CASE
				                                    LOADING_TYPE 
											        WHEN 'RT' THEN RATING_CLASS_DESC
				                                    ELSE 
										        CASE
					                                LOADING_TYPE 
											        WHEN 'CTRY' THEN 'RE'
					                                WHEN 'OC' THEN 'OE'
					                                ELSE 'FE'
				                                END || ' ' || loading.LOADING_VALUE || '%o'
			                            END RATING_CLASS_DESC
		                                FROM
			                            TK_ILL_DOC_LOADING loading
		                                LEFT OUTER JOIN IL_RATING_CLASS_SETUP_T rt ON 
											(rt.org_id = loading.org_id
				                            AND rt.RATING_CLASS_CODE = loading.LOADING_CODE)
		                                WHERE
											loading.ORG_ID = a.ORG_ID
			                                AND loading.BRANCH_ID = a.BRANCH_ID
			                                AND loading.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE
			                                AND loading.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE
			                                AND loading.TAKAFUL_TYPE = a.TAKAFUL_TYPE
			                                AND loading.DOCUMENT_TYPE = a.DOCUMENT_TYPE
			                                AND loading.DOCUMENT_NO = a.DOCUMENT_NO
			                                AND loading.RECORD_TYPE = a.RECORD_TYPE
			                                AND loading.DOCUMENT_YEAR = a.DOCUMENT_YEAR
			                                AND loading.ISSUE_COUNT = a.ISSUE_COUNT
			                                AND loading.ENDORSEMENT_NO = a.ENDORSEMENT_NO
			                                AND loading.APPLICATION_ID = a.APPLICATION_ID ";
            // Rating lists a document's loadings in the order RT, CTRY, OC, then others. RT rows
            // show the rating class description; the rest show RE, OE or FE, the LOADING_VALUE and
            // a literal %o, so an OC loading of 2.5 reads "OE 2.5%o". With no loading rows, NVL
            // returns '-'. For the four variants that carry the basic_benefit CTE, loadings are
            // narrowed to the row's bb.benefit_code. Other variants have no bb alias in scope and
            // must not receive that condition.
            if (ReportParam == "ISSUENCEREPORT" || ReportParam == "EM" || ReportParam == "NPR" || ReportParam == "PR")
            {
                // bb.benefit_code is also in these variants' GROUP BY lists. A product with
                // several type 'B' mappings therefore yields one output row per basic benefit,
                // each with the Rating for that benefit alone.
                query_UAL += @" AND loading.BENEFIT_CODE = bb.benefit_code";
            }
            // TOTAL_CONTRIBUTION_LOADING sums the riders' TOTAL_CONTRIBUTION_MODAL for 'P'
            // documents and is NULL for others. Policy_Status shows the status setup description
            // when a.undwt_status matched a row in i, and otherwise repeats the Proposal_Status
            // ladder, where the first matching WHEN wins. Status_Date and Status_Aging take the
            // latest history date in P, for 'P' documents only. The a1 join compares a stored key
            // string with a1's twelve key columns joined by commas in the listed order. That key
            // is BASE_DOC_NO_KEY for 'P' documents and DOC_REFERENCE_KEY otherwise, so stored keys
            // must use exactly that order and separator.
            query_UAL += @"  )) AS Rating,
							                (SELECT CASE WHEN a.document_type = 'P' THEN SUM(RI.TOTAL_CONTRIBUTION_MODAL) ELSE NULL END  FROM TK_ILL_DOC_RIDERS RI
							                WHERE (a.ORG_ID = RI.ORG_ID
									                AND a.BRANCH_ID = RI.BRANCH_ID
									                AND a.MAIN_PRODUCT_CODE = RI.MAIN_PRODUCT_CODE
									                AND a.SUB_PRODUCT_CODE = RI.SUB_PRODUCT_CODE
									                AND a.TAKAFUL_TYPE = RI.TAKAFUL_TYPE
									                AND a.DOCUMENT_TYPE = RI.DOCUMENT_TYPE
									                AND a.RECORD_TYPE = RI.RECORD_TYPE
									                AND a.DOCUMENT_YEAR = RI.DOCUMENT_YEAR
									                AND a.ISSUE_COUNT = RI.ISSUE_COUNT
									                AND a.ENDORSEMENT_NO = RI.ENDORSEMENT_NO
									                AND a.APPLICATION_ID = RI.APPLICATION_ID
									                AND a.DOCUMENT_NO = RI.DOCUMENT_NO
									                 ) ) AS TOTAL_CONTRIBUTION_LOADING,
							
        									
								        CASE WHEN i.STATUS_DESC IS NULL THEN 
								        CASE 
									        WHEN a1.DOCUMENT_TYPE = 'Q'
										    AND NVL(a1.CANCEL_TAG, 'N') = 'Y' 
									        THEN 'Cancelled'
									        WHEN a1.DOCUMENT_TYPE = 'Q'
										    AND (NVL(a1.submit_tag,'N') <> 'Y')
									        THEN 'Not Submitted'
									        WHEN 
										    NVL(a1.submit_tag, 'N') = 'Y'
										    AND NVL(a1.rejected_tag,'N') <> 'Y'
										    AND a.undwt_status = 1
										    AND NVL(a1.cancel_tag,'N') <> 'Y'  
									        THEN 'Submitted To Underwriter'
									        WHEN NVL(a1.submit_tag, 'N') = 'Y' 
									        AND a.undwt_status = 2 
									        THEN 'Requirement'
									        WHEN  a1.DOCUMENT_TYPE = 'Q'
										    AND a1.converted_doc_no_key IS NOT NULL   
									        THEN 'Converted To Policy'
									        WHEN a1.DOCUMENT_TYPE = 'Q'
									 	    AND NVL(a1.submit_tag, 'N') = 'Y'
									 	    AND NVL(a1.lock_tag, 'N') = 'Y'
									 	    AND a1.Proposal_Approved_By IS NOT NULL 
									 	        THEN 'Approved By Underwriter'					
									        ELSE ' '
								        END ELSE i.STATUS_DESC END AS Policy_Status,
								        CASE WHEN a.document_type = 'P' THEN to_char(max(p.STATUS_DATE), 'DD-Mon-YYYY') ELSE '' END AS Status_Date,
								        CASE WHEN a.document_type = 'P' THEN nvl(trunc(SYSDATE) - max(trunc(p.STATUS_DATE)),'') ELSE NULL END  AS Status_Aging,
								        CASE WHEN a.document_type = 'P' THEN TO_CHAR(a.COMM_DATE, 'DD-Mon-YYYY') ELSE '' END AS  Policy_Commencement_Date,
								        CASE WHEN a.document_type = 'P' THEN TO_CHAR(a.ISSUE_DATE, 'DD-Mon-YYYY') ELSE '' END AS Policy_Issue_Date,
								        to_char(a.DOC_DISPATCH_DATE, 'DD-Mon-YYYY') AS DocumentDeliveryDate
								FROM 
									IL_DOC_HEADER_T a
                                LEFT OUTER JOIN IL_DOC_HEADER_T a1 ON
	                                (CASE WHEN a.DOCUMENT_TYPE = 'P' THEN a.BASE_DOC_NO_KEY ELSE a.DOC_REFERENCE_KEY END = a1.ORG_ID||','|| a1.BRANCH_ID||','|| a1.MAIN_PRODUCT_CODE||','|| a1.SUB_PRODUCT_CODE
		                                        ||','|| a1.TAKAFUL_TYPE ||','|| a1.DOCUMENT_TYPE ||','|| a1.RECORD_TYPE ||','||
		                                        a1.DOCUMENT_YEAR||','|| a1.ISSUE_COUNT ||','|| a1.ENDORSEMENT_NO ||','|| a1.APPLICATION_ID ||','|| a1.DOCUMENT_NO)
		                                	
                                LEFT OUTER JOIN IL_DOC_CLIENT_T b ON
								        (a.ORG_ID = b.ORG_ID
		                                AND a.BRANCH_ID = b.BRANCH_ID
		                                AND a.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE
		                                AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE
		                                AND a.TAKAFUL_TYPE = b.TAKAFUL_TYPE
		                                AND a.DOCUMENT_TYPE = b.DOCUMENT_TYPE
		                                AND a.RECORD_TYPE = b.RECORD_TYPE
		                                AND a.DOCUMENT_YEAR = b.DOCUMENT_YEAR
		                                AND a.ISSUE_COUNT = b.ISSUE_COUNT
		                                AND a.ENDORSEMENT_NO = b.ENDORSEMENT_NO
		                                AND a.APPLICATION_ID = b.APPLICATION_ID
		                                AND a.DOCUMENT_NO = b.DOCUMENT_NO
		                                AND a.CLIENT_CODE = b.CLIENT_CODE
		                                AND b.ENTRY_TYPE = 'CL') ";
            // The SD join branch supplies IDCT and bs for the SD columns. Because this is an
            // else-if chain, SD never receives idst or bb, which is why the Reason column and the
            // bb loading filter are kept out of SD as well.
            if (ReportParam == "SD")
            {
                // IDCT is an outer join, but the SD WHERE tests IDCT.CHARGE_CODE = '2', which
                // rejects rows with no matching charge. SD therefore keeps only documents carrying
                // that charge, and a document with several charge rows is narrowed to its code '2'
                // rows before grouping.
                query_UAL += @"
                                LEFT OUTER JOIN IL_DOC_CHARGES_T IDCT ON
                                    (a.ORG_ID = IDCT.ORG_ID
                                        AND a.BRANCH_ID = IDCT.BRANCH_ID
                                        AND a.MAIN_PRODUCT_CODE = IDCT.MAIN_PRODUCT_CODE
                                        AND a.SUB_PRODUCT_CODE = IDCT.SUB_PRODUCT_CODE
                                        AND a.TAKAFUL_TYPE = IDCT.TAKAFUL_TYPE
                                        AND a.DOCUMENT_TYPE = IDCT.DOCUMENT_TYPE
                                        AND a.RECORD_TYPE = IDCT.RECORD_TYPE
                                        AND a.DOCUMENT_YEAR = IDCT.DOCUMENT_YEAR
                                        AND a.ISSUE_COUNT = IDCT.ISSUE_COUNT
                                        AND a.ENDORSEMENT_NO = IDCT.ENDORSEMENT_NO
                                        AND a.APPLICATION_ID = IDCT.APPLICATION_ID
                                        AND a.DOCUMENT_NO = IDCT.DOCUMENT_NO) 
                                LEFT OUTER JOIN tk_branch_setup_t bs ON ( bs.ORG_ID = a.ORG_ID  AND bs.BRANCH_ID = a.BRANCH_ID ) ";
            }
            else if (ReportParam == "ISSUENCEREPORT" || ReportParam == "EM" || ReportParam == "NPR")
            {
                // ISSUENCEREPORT, EM and NPR add the decision lookup idst and the basic_benefit
                // CTE as bb. bb is an inner join on product codes: a product with no type 'B'
                // mapping in the CTE yields no rows in these reports, and a product with several
                // mappings yields one group per benefit code.
                query_UAL += @" 
                                LEFT OUTER JOIN IL_DECISION_SETUP_T idst ON (a.org_id = IDST.ORG_ID AND a.UNDWT_DECISION = IDST.DECISION_CODE )
                                INNER JOIN BASIC_BENEFIT bb ON ( bb.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND bb.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE )";
            }
            else if (ReportParam == "PR")
            {
                // "PR" repeats the idst and bb joins and adds the medical requirement rows dmed.
                // The ON condition for dmed is the text returned by
                // DocHeaderUtilityILAS.GetRelationWhere for aliases dmed and a. The requirement
                // header and detail setups follow. Each requirement multiplies the rows before
                // grouping, and the GROUP BY folds them back; AgingDayWise and PendingReq are the
                // aggregates that read them.
                query_UAL += @" 
                                LEFT OUTER JOIN IL_DECISION_SETUP_T idst ON (a.org_id = IDST.ORG_ID AND a.UNDWT_DECISION = IDST.DECISION_CODE )
                                INNER JOIN BASIC_BENEFIT bb ON ( bb.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND bb.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE )
                    LEFT OUTER JOIN IL_DOC_MED_DTL_T dmed ON (" + DocHeaderUtilityILAS.GetRelationWhere("dmed", "a") + @")
					LEFT OUTER JOIN GLAS_UNDWT_REQ_SETUP_T uwhd ON (uwhd.ORG_ID = dmed.ORG_ID AND uwhd.REQ_TYPE_CODE = dmed.REQ_TYPE_CODE AND uwhd.REQ_CODE = dmed.UW_CODE )
					LEFT OUTER JOIN GLAS_UNDWT_REQ_DTL_SETUP_T uwdtl ON (uwdtl.ORG_ID = uwhd.ORG_ID AND uwdtl.REQ_CODE = uwhd.REQ_CODE )";
            }
            // These shared joins come in an order their ON clauses depend on. b1 is the payer row
            // 'PY' when PAYER_SAME_TAG is 'N', and the 'CL' row otherwise, NULL included. XYZ,
            // prof_info, cont and c read b1.CLIENT_CODE, so they must follow b1, and XYZ keeps
            // only the correspondence address. z picks the product's type 'B' mapping before e
            // reads its benefit code; likewise RN needs j, L needs k, and CV needs L. nob3 turns
            // c.relation_code into a description from the RELATION parameter setup.
            query_UAL += @"
                                    LEFT OUTER JOIN IL_DOC_CLIENT_T b1 ON
								        (a.ORG_ID = b1.ORG_ID
		                                AND a.BRANCH_ID = b1.BRANCH_ID
		                                AND a.MAIN_PRODUCT_CODE = b1.MAIN_PRODUCT_CODE
		                                AND a.SUB_PRODUCT_CODE = b1.SUB_PRODUCT_CODE
		                                AND a.TAKAFUL_TYPE = b1.TAKAFUL_TYPE
		                                AND a.DOCUMENT_TYPE = b1.DOCUMENT_TYPE
		                                AND a.RECORD_TYPE = b1.RECORD_TYPE
		                                AND a.DOCUMENT_YEAR = b1.DOCUMENT_YEAR
		                                AND a.ISSUE_COUNT = b1.ISSUE_COUNT
		                                AND a.ENDORSEMENT_NO = b1.ENDORSEMENT_NO
		                                AND a.APPLICATION_ID = b1.APPLICATION_ID
		                                AND a.DOCUMENT_NO = b1.DOCUMENT_NO
		                                --AND a.CLIENT_CODE = b1.CLIENT_CODE
		                                AND b1.ENTRY_TYPE = CASE WHEN NVL(a.PAYER_SAME_TAG, 'Y') = 'N' THEN 'PY' ELSE 'CL' END)

                                LEFT OUTER JOIN il_doc_address_t XYZ ON
                                    (b1.ORG_ID = XYZ.ORG_ID
	                                    AND b1.BRANCH_ID = XYZ.BRANCH_ID
	                                    AND b1.MAIN_PRODUCT_CODE = XYZ.MAIN_PRODUCT_CODE
	                                    AND b1.SUB_PRODUCT_CODE = XYZ.SUB_PRODUCT_CODE
	                                    AND b1.TAKAFUL_TYPE = XYZ.TAKAFUL_TYPE
	                                    AND b1.DOCUMENT_TYPE = XYZ.DOCUMENT_TYPE
	                                    AND b1.RECORD_TYPE = XYZ.RECORD_TYPE
	                                    AND b1.DOCUMENT_YEAR = XYZ.DOCUMENT_YEAR
	                                    AND b1.ISSUE_COUNT = XYZ.ISSUE_COUNT
	                                    AND b1.ENDORSEMENT_NO = XYZ.ENDORSEMENT_NO
	                                    AND b1.APPLICATION_ID = XYZ.APPLICATION_ID
	                                    AND b1.DOCUMENT_NO = XYZ.DOCUMENT_NO
	                                    AND XYZ.CORRESPONDENCE_TAG = 'Y'
	                                    AND XYZ.CLIENT_CODE = b1.CLIENT_CODE)

                                LEFT OUTER JOIN COUNTRY_CITY_T CTY ON
                                    CTY.COUNTRY_CODE = XYZ.COUNTRY_CODE
                                        AND CTY.STATE_CODE = XYZ.STATE_CODE
                                        AND CTY.CITY_CODE = XYZ.CITY_CODE

                                LEFT JOIN IL_DOC_CLIENT_PROF_INFO_T prof_info ON
                                        prof_info.ORG_ID = a.ORG_ID
                                        AND prof_info.BRANCH_ID = a.BRANCH_ID
                                        AND prof_info.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE
                                        AND prof_info.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE
                                        AND prof_info.TAKAFUL_TYPE = a.TAKAFUL_TYPE
                                        AND prof_info.DOCUMENT_TYPE = a.DOCUMENT_TYPE
                                        AND prof_info.RECORD_TYPE = a.RECORD_TYPE
                                        AND prof_info.DOCUMENT_YEAR = a.DOCUMENT_YEAR
                                        AND prof_info.ISSUE_COUNT = a.ISSUE_COUNT
                                        AND prof_info.ENDORSEMENT_NO = a.ENDORSEMENT_NO
                                        AND prof_info.APPLICATION_ID = a.APPLICATION_ID
                                        AND prof_info.DOCUMENT_NO = a.DOCUMENT_NO
                                        AND prof_info.CLIENT_CODE = b1.CLIENT_CODE

                                        LEFT JOIN IL_DOC_CLIENT_FAM_HIST_T fam_hist ON
                                        fam_hist.ORG_ID = a.ORG_ID
                                        AND fam_hist.BRANCH_ID = a.BRANCH_ID
                                        AND fam_hist.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE
                                        AND fam_hist.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE
                                        AND fam_hist.TAKAFUL_TYPE = a.TAKAFUL_TYPE
                                        AND fam_hist.DOCUMENT_TYPE = a.DOCUMENT_TYPE
                                        AND fam_hist.RECORD_TYPE = a.RECORD_TYPE
                                        AND fam_hist.DOCUMENT_YEAR = a.DOCUMENT_YEAR
                                        AND fam_hist.ISSUE_COUNT = a.ISSUE_COUNT
                                        AND fam_hist.ENDORSEMENT_NO = a.ENDORSEMENT_NO
                                        AND fam_hist.APPLICATION_ID = a.APPLICATION_ID
                                        AND fam_hist.DOCUMENT_NO = a.DOCUMENT_NO
                                        AND fam_hist.CLIENT_CODE = b1.CLIENT_CODE
	

                                        LEFT OUTER JOIN il_doc_contact_t cont ON
                                        (cont.ORG_ID = a.ORG_ID
	                                        AND cont.BRANCH_ID = a.BRANCH_ID
	                                        AND cont.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE
	                                        AND cont.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE
	                                        AND cont.TAKAFUL_TYPE = a.TAKAFUL_TYPE
	                                        AND cont.DOCUMENT_TYPE = a.DOCUMENT_TYPE
	                                        AND cont.RECORD_TYPE = a.RECORD_TYPE
	                                        AND cont.DOCUMENT_YEAR = a.DOCUMENT_YEAR
	                                        AND cont.ISSUE_COUNT = a.ISSUE_COUNT
	                                        AND cont.ENDORSEMENT_NO = a.ENDORSEMENT_NO
	                                        AND cont.APPLICATION_ID = a.APPLICATION_ID
	                                        AND cont.DOCUMENT_NO = a.DOCUMENT_NO
	                                        AND cont.CLIENT_CODE = b1.CLIENT_CODE)

--                                    LEFT OUTER JOIN IL_DOC_INSTALLMENTS_ALLOC_T idit ON
--                                        (a.ORG_ID = idit.ORG_ID
--	                                        AND a.BRANCH_ID = idit.BRANCH_ID
--	                                        AND a.MAIN_PRODUCT_CODE = idit.MAIN_PRODUCT_CODE
--	                                        AND a.SUB_PRODUCT_CODE = idit.SUB_PRODUCT_CODE
--	                                        AND a.TAKAFUL_TYPE = idit.TAKAFUL_TYPE
--	                                        AND a.DOCUMENT_TYPE = idit.DOCUMENT_TYPE
--	                                        AND a.RECORD_TYPE = idit.RECORD_TYPE
--	                                        AND a.DOCUMENT_YEAR = idit.DOCUMENT_YEAR
--	                                        AND a.ISSUE_COUNT = idit.ISSUE_COUNT
--	                                        AND a.ENDORSEMENT_NO = idit.ENDORSEMENT_NO
--	                                        AND a.APPLICATION_ID = idit.APPLICATION_ID
--	                                        AND a.DOCUMENT_NO = idit.DOCUMENT_NO
--	                                        AND NVL(idit.POSTING_TAG, 'N') = 'Y')

                                LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T c ON
								        (b.ORG_ID = c.ORG_ID
		                                AND b.BRANCH_ID = c.BRANCH_ID
		                                AND b.MAIN_PRODUCT_CODE = c.MAIN_PRODUCT_CODE
		                                AND b.SUB_PRODUCT_CODE = c.SUB_PRODUCT_CODE
		                                AND b.TAKAFUL_TYPE = c.TAKAFUL_TYPE
		                                AND b.DOCUMENT_TYPE = c.DOCUMENT_TYPE
		                                AND b.RECORD_TYPE = c.RECORD_TYPE
		                                AND b.DOCUMENT_YEAR = c.DOCUMENT_YEAR
		                                AND b.ISSUE_COUNT = c.ISSUE_COUNT
		                                AND b.ENDORSEMENT_NO = c.ENDORSEMENT_NO
		                                AND b.APPLICATION_ID = c.APPLICATION_ID
		                                AND b.DOCUMENT_NO = c.DOCUMENT_NO
		                                AND b1.CLIENT_CODE = c.CLIENT_CODE )

                                LEFT OUTER JOIN (
                                    SELECT
	                                    p.APPLICATION_ID,
	                                    p.ORG_ID,
	                                    ABBREVIATION,
	                                    DESCRIPTION
                                    FROM
	                                    GEN_PARAM_SETUPHD_T p,
	                                    GEN_PARAM_SETUP_DTL_T f
                                    WHERE
	                                    p.ORG_ID = f.ORG_ID
	                                    AND p.APPLICATION_ID = f.APPLICATION_ID
	                                    AND p.SETUP_ID = f.SETUP_ID
	                                    AND p.SETUP_NAME = 'RELATION' ) nob3 ON
                                    (nob3.ORG_ID = a.org_id
	                                    AND nob3.APPLICATION_ID = 12
	                                    AND nob3.ABBREVIATION = c.relation_code)

                                LEFT OUTER JOIN GLAS_SUB_PROD_BENEFIT_MAP_T z ON
								        (a.ORG_ID = z.ORG_ID
		                                AND a.MAIN_PRODUCT_CODE = z.MAIN_PRODUCT_CODE
		                                AND a.SUB_PRODUCT_CODE = z.SUB_PRODUCT_CODE
		                                AND z.MAPPING_TYPE = 'B' )
                                LEFT OUTER JOIN riders R ON
	                                    (R.ORG_ID = a.ORG_ID
		                                AND R.BRANCH_ID = a.BRANCH_ID
		                                AND R.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE
		                                AND R.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE
		                                AND R.TAKAFUL_TYPE = a.TAKAFUL_TYPE
		                                AND R.DOCUMENT_TYPE = a.DOCUMENT_TYPE
		                                AND R.RECORD_TYPE = a.RECORD_TYPE
		                                AND R.DOCUMENT_YEAR = a.DOCUMENT_YEAR
		                                AND R.ISSUE_COUNT = a.ISSUE_COUNT
		                                AND R.ENDORSEMENT_NO = a.ENDORSEMENT_NO
		                                AND R.APPLICATION_ID = a.APPLICATION_ID
		                                AND R.DOCUMENT_NO = a.DOCUMENT_NO )
                                LEFT OUTER JOIN TK_ILL_DOC_RIDERS e ON
								        (a.ORG_ID = e.ORG_ID
		                                AND a.BRANCH_ID = e.BRANCH_ID
		                                AND a.MAIN_PRODUCT_CODE = e.MAIN_PRODUCT_CODE
		                                AND a.SUB_PRODUCT_CODE = e.SUB_PRODUCT_CODE
		                                AND a.TAKAFUL_TYPE = e.TAKAFUL_TYPE
		                                AND a.DOCUMENT_TYPE = e.DOCUMENT_TYPE
		                                AND a.RECORD_TYPE = e.RECORD_TYPE
		                                AND a.DOCUMENT_YEAR = e.DOCUMENT_YEAR
		                                AND a.ISSUE_COUNT = e.ISSUE_COUNT
		                                AND a.ENDORSEMENT_NO = e.ENDORSEMENT_NO
		                                AND a.APPLICATION_ID = e.APPLICATION_ID
		                                AND a.DOCUMENT_NO = e.DOCUMENT_NO
		                                AND e.BENEFIT_CODE = z.BENEFIT_CODE )

                                LEFT OUTER JOIN IL_DECISION_SETUP_T S ON 
									    (S.ORG_ID = a.ORG_ID
		                                AND S.DECISION_CODE = e.DECISION_CODE )

                                LEFT OUTER JOIN glas_sub_product_setup_t g ON
								        (a.org_id = g.org_id
		                                AND a.main_product_code = g.main_product_code
		                                AND a.sub_product_code = g.sub_product_code)
                                LEFT OUTER JOIN am_agent_t h ON
								        (a.ORG_ID = h.ORG_ID
		                                AND a.AGENT_ID = h.AGENT_ID)
                                LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T i ON
								        (a.ORG_ID = i.ORG_ID
		                                AND a.undwt_status = i.STATUS_CODE)
		                                
                                LEFT OUTER JOIN AM_PARTNER_T amt ON 
                                        (a.ORG_ID = amt.ORG_ID 
                                        AND a.partner_id = amt.partner_id)
                                LEFT OUTER JOIN AM_PARTNER_BRANCHES_T j ON
								        (a.ORG_ID = j.ORG_ID
		                                AND a.partner_id = j.partner_id
		                                AND a.PARTNER_BRANCH_ID = j.PARTNER_BRANCH_ID)
                                LEFT OUTER JOIN AM_PARTNER_REGION_T RN ON 
	                                    (j.ORG_ID = RN.ORG_ID 
	                                    AND j.PARTNER_ID = RN.PARTNER_ID 
	                                    AND j.GROUP_ID = RN.PARTNER_GROUP_ID 
	                                    AND j.REGION_ID = RN.PARTNER_REGION_ID)
                                LEFT OUTER JOIN TK_ILL_DOC_FUNDS k ON
								        (a.ORG_ID = k.ORG_ID
		                                AND a.BRANCH_ID = k.BRANCH_ID
		                                AND a.MAIN_PRODUCT_CODE = k.MAIN_PRODUCT_CODE
		                                AND a.SUB_PRODUCT_CODE = k.SUB_PRODUCT_CODE
		                                AND a.TAKAFUL_TYPE = k.TAKAFUL_TYPE
		                                AND a.DOCUMENT_TYPE = k.DOCUMENT_TYPE
		                                AND a.RECORD_TYPE = k.RECORD_TYPE
		                                AND a.DOCUMENT_YEAR = k.DOCUMENT_YEAR
		                                AND a.ISSUE_COUNT = k.ISSUE_COUNT
		                                AND a.ENDORSEMENT_NO = k.ENDORSEMENT_NO
		                                AND a.APPLICATION_ID = k.APPLICATION_ID
		                                AND a.DOCUMENT_NO = k.DOCUMENT_NO)
                                LEFT OUTER JOIN fund_setup_t L ON 
								        (k.ORG_ID = L.ORG_ID
		                                AND k.FUND_CODE = L.FUND_CODE)

                                LEFT OUTER JOIN CashValue CV ON
	                                    (CV.ORG_ID = a.ORG_ID
	                                    AND CV.FUND_CODE = L.FUND_CODE)
                                LEFT OUTER JOIN TK_ILLUSTRATIONHD_POS x ON
								        ( x.ORG_ID = a.ORG_ID
		                                AND x.CONVERTED_DOC_NO = a.DOC_REFERENCE_NO)
                                LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T y ON
	                                    (a.org_id = y.ORG_ID
		                                AND a.channel_id = y.CHANNEL_ID )

                                LEFT OUTER JOIN IL_DOC_HISTORY_T P ON
								        (a.ORG_ID = p.ORG_ID
		                                AND a.BRANCH_ID = p.BRANCH_ID
		                                AND a.MAIN_PRODUCT_CODE = p.MAIN_PRODUCT_CODE
		                                AND a.SUB_PRODUCT_CODE = p.SUB_PRODUCT_CODE
		                                AND a.TAKAFUL_TYPE = p.TAKAFUL_TYPE
		                                AND a.DOCUMENT_TYPE = p.DOCUMENT_TYPE
		                                AND a.RECORD_TYPE = p.RECORD_TYPE
		                                AND a.DOCUMENT_YEAR = p.DOCUMENT_YEAR
		                                AND a.ISSUE_COUNT = p.ISSUE_COUNT
		                                AND a.ENDORSEMENT_NO = p.ENDORSEMENT_NO
		                                AND a.APPLICATION_ID = p.APPLICATION_ID
		                                AND a.DOCUMENT_NO = p.DOCUMENT_NO)
                                LEFT OUTER JOIN TK_ILL_POS_FAP FAP ON
	                                    (FAP.ORG_ID = a.ORG_ID
	                                    AND FAP.BRANCH_ID = a.BRANCH_ID
	                                    AND FAP.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE
	                                    AND FAP.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE
	                                    AND FAP.DOCUMENT_NO = a.DOCUMENT_NO
	                                    AND FAP.DOCUMENT_YEAR = a.DOCUMENT_YEAR
	                                    AND FAP.APPLICATION_ID = a.APPLICATION_ID
	                                    AND FAP.ISSUE_COUNT = a.ISSUE_COUNT)

                                LEFT OUTER JOIN TK_ILL_DOC_CBC_T CBC ON
	                                a.ORG_ID = CBC.ORG_ID
		                                AND a.BRANCH_ID = CBC.BRANCH_ID
		                                AND a.MAIN_PRODUCT_CODE = CBC.MAIN_PRODUCT_CODE
		                                AND a.SUB_PRODUCT_CODE = CBC.SUB_PRODUCT_CODE
		                                AND a.TAKAFUL_TYPE = CBC.TAKAFUL_TYPE
		                                AND a.DOCUMENT_TYPE = CBC.DOCUMENT_TYPE
		                                AND a.RECORD_TYPE = CBC.RECORD_TYPE
		                                AND a.DOCUMENT_YEAR = CBC.DOCUMENT_YEAR
		                                AND a.ISSUE_COUNT = CBC.ISSUE_COUNT
		                                AND a.ENDORSEMENT_NO = CBC.ENDORSEMENT_NO
		                                AND a.APPLICATION_ID = CBC.APPLICATION_ID
		                                AND a.DOCUMENT_NO = CBC.DOCUMENT_NO
		                                AND a.undwt_status = CBC.CBC_STATUS_CODE
                                LEFT OUTER JOIN IL_CBC_STATUS_SETUP_T CBC1 ON
	                                CBC.ORG_ID = CBC1.ORG_ID
	                                AND CBC.CBC_STATUS_CODE = CBC1.STATUS_ID ";
            // after the joins above, as its own joins read their y and j
            if (ReportParam == "PR Report")
            {
                // Adds the installment rows xx, one per installment of the document, which the due
                // date and installment number columns and the GROUP BY rely on. Also adds the
                // commission model ch for the document's model and channel. alloc is an INNER
                // JOIN, so a document without an allocation header row does not appear in this
                // variant. AMT5, apbt5 and APRT5 feed the fpBranch and fpRegion maxima.
                query_UAL += @"LEFT OUTER JOIN IL_DOC_INSTALLMENTS_ALLOC_T xx ON 
                                    (xx.ORG_ID=a.ORG_ID 
                                        and xx.BRANCH_ID=a.BRANCH_ID 
                                        and xx.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE 
                                        and xx.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE 
                                        and xx.TAKAFUL_TYPE=a.TAKAFUL_TYPE 
                                        and xx.DOCUMENT_TYPE=a.DOCUMENT_TYPE 
                                        and xx.RECORD_TYPE=a.RECORD_TYPE 
                                        and xx.DOCUMENT_YEAR=a.DOCUMENT_YEAR 
                                        and xx.ISSUE_COUNT=a.ISSUE_COUNT 
                                        and xx.ENDORSEMENT_NO=a.ENDORSEMENT_NO 
                                        and xx.APPLICATION_ID=a.APPLICATION_ID 
                                        and xx.DOCUMENT_NO=a.DOCUMENT_NO)
				               LEFT OUTER JOIN AM_CHANNEL_MODEL_T ch ON 
                                    (ch.ORG_ID = a.ORG_ID 
                                        AND ch.MODEL_ID = a.MODEL_ID 
                                        AND ch.CHANNEL_ID = y.CHANNEL_ID)
                                INNER JOIN IL_DOC_ALLOCATIONHD_T alloc ON 
                                    (alloc.ORG_ID=a.ORG_ID 
                                        and alloc.BRANCH_ID=a.BRANCH_ID 
                                        and alloc.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE 
                                        and alloc.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE 
                                        and alloc.TAKAFUL_TYPE=a.TAKAFUL_TYPE 
                                        and alloc.DOCUMENT_TYPE=a.DOCUMENT_TYPE 
                                        and alloc.RECORD_TYPE=a.RECORD_TYPE 
                                        and alloc.DOCUMENT_YEAR=a.DOCUMENT_YEAR 
                                        and alloc.ISSUE_COUNT=a.ISSUE_COUNT 
                                        and alloc.ENDORSEMENT_NO=a.ENDORSEMENT_NO 
                                        and alloc.APPLICATION_ID=a.APPLICATION_ID 
                                        and alloc.DOCUMENT_NO=a.DOCUMENT_NO)
                                LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T i ON
								        (a.ORG_ID = i.ORG_ID
		                                AND a.undwt_status = i.STATUS_CODE)
                                LEFT OUTER JOIN  AM_PARTNER_T AMT5 ON
	                                        (a.ORG_ID = amt5.ORG_ID
	                                        AND AMT5.IS_PARTNER=0)  
                        LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt5 ON
	                                        (amt5.ORG_ID = apbt5.ORG_ID
	                                        AND amt5.partner_id = apbt5.partner_id
	                                        AND APBT5.PARTNER_BRANCH_ID=j.AGENCY_BRANCH_ID)	                                        
                        LEFT OUTER JOIN AM_PARTNER_REGION_T APRT5 ON
	                                        (apbt5.ORG_ID = APRT5.ORG_ID
		                                        AND apbt5.PARTNER_ID = APRT5.PARTNER_ID
		                                        AND apbt5.GROUP_ID = APRT5.PARTNER_GROUP_ID
		                                        AND apbt5.REGION_ID = APRT5.PARTNER_REGION_ID)";
            }

            // Each variant starts its WHERE with fixed conditions and then appends only the caller
            // fragments it uses. Fragments passed for other filters are ignored by that variant.
            if (ReportParam == "SD")
            {
                // SD keeps documents of type 'P' with endorsement 0, no revised tag, a reference
                // key and underwriting status 8 or 10. They must also have the charge row with
                // code '2' that the stamp duty columns read.
                query_UAL += @" WHERE a.DOC_REFERENCE_KEY is not null AND a.REVISED_TAG IS NULL AND a.UNDWT_STATUS in (8,10) AND IDCT.CHARGE_CODE = '2' AND a.DOCUMENT_TYPE = 'P' AND a.ENDORSEMENT_NO = 0 ";
                // Fragments land after every join, so they may name any alias from the shared
                // joins or the SD joins, such as IDCT or bs.
                query_UAL += WHEREChannal;
                // SD reads only the channel and date fragments. Agent, city, state, country,
                // region and policies fragments have no effect on it.
                query_UAL += WHEREDateFrom;
            }

            else if (ReportParam == "DD")
            {
                // DD applies the same status 8 or 10, endorsement and revision tests as SD. It has
                // no charge requirement and no POLICY_POSTED test.
                query_UAL += @" WHERE a.DOC_REFERENCE_KEY IS NOT NULL and a.REVISED_TAG IS NULL AND a.ENDORSEMENT_NO = '0' and a.undwt_status IN(8,10) ";
                // DD takes channel, agent, city, state, country and date fragments in that order.
                // All are ANDed, so the order does not change which rows match.
                query_UAL += WHEREChannal;
                query_UAL += WHEREAgent;
                query_UAL += WHERECity;
                query_UAL += WHEREState;
                query_UAL += WHERECountryCode;
                query_UAL += WHEREDateFrom;
                // The document type test is appended after the caller fragments, so the last
                // fragment must end in a complete condition for this AND to follow it.
                query_UAL += @" AND a.document_type='P'";
            }
            else if (ReportParam == "PR Report")
            {
                // "PR Report" writes the status into its own WHERE, doubling single quotes so the
                // value stays one SQL literal. "3" gives a.UNDWT_STATUS = '3', a value with one
                // quote such as O'K gives 'O''K', and null gives ''. The text of DBSyntax.NVL is
                // placed where the function name goes, just before the parenthesis.
                query_UAL += @" WHERE a.REVISED_TAG IS NULL and " + DBSyntax.NVL + @"(a.POLICY_POSTED, 'N') <> 'Y'  and a.UNDWT_STATUS = '" + (Status ?? string.Empty).Replace("'", "''") + @"' and a.document_type = 'P' AND a.ENDORSEMENT_NO = 0  ";
                // Only the date fragment applies to "PR Report".
                query_UAL += WHEREDateFrom;
            }
            // Membership ISSUANCE REPORT
            else if (ReportParam == "ISSUENCEREPORT")
            {
                // ISSUENCEREPORT keeps 'P' documents with status 8 or 10 that have no convert,
                // revise or posted tag at all. WHERERegion is appended straight onto this literal,
                // ahead of the other fragments; this is the only variant that reads the region
                // fragment.
                query_UAL += @" WHERE a.DOC_REFERENCE_KEY IS NOT NULL AND a.REVISED_TAG IS NULL AND " + DBSyntax.NVL + @"(a.POLICY_POSTED, 'N') <> 'Y' AND a.ENDORSEMENT_NO = 0  AND a.convert_tag IS NULL AND a.revised_tag IS null AND a.policy_posted IS NULL and a.undwt_status IN (8,10) and a.document_type='P' AND a.ENDORSEMENT_NO = 0 " + WHERERegion;
                // Channel, agent, city, state, country and date fragments follow. Because they are
                // ANDed, their order does not affect which rows match.
                query_UAL += WHEREChannal;
                query_UAL += WHEREAgent;
                query_UAL += WHERECity;
                query_UAL += WHEREState;
                query_UAL += WHERECountryCode;
                query_UAL += WHEREDateFrom;
            }
            //EXTERNAL Membership MOVEMENT REPORT
            else if (ReportParam == "EM")
            {
                // EM keeps rows with underwriting decision '2' in any of the listed statuses, with
                // the same untagged and unposted tests. Unlike ISSUENCEREPORT, it does not
                // restrict document type.
                query_UAL += @" WHERE a.DOC_REFERENCE_KEY IS NOT NULL AND a.REVISED_TAG IS NULL AND " + DBSyntax.NVL + @"(a.POLICY_POSTED, 'N') <> 'Y' AND a.ENDORSEMENT_NO = 0  AND a.convert_tag IS NULL AND a.revised_tag IS null AND a.policy_posted IS NULL AND a.UNDWT_DECISION = '2' AND a.undwt_status IN (1,2,3,4,5,6,7,8,9,10,12,13) ";
                // EM reads the same fragments as ISSUENCEREPORT except the region fragment.
                query_UAL += WHEREChannal;
                query_UAL += WHEREAgent;
                query_UAL += WHERECity;
                query_UAL += WHEREState;
                query_UAL += WHERECountryCode;
                query_UAL += WHEREDateFrom;
            }
            //Non Premium Register
            else if (ReportParam == "NPR")
            {
                // NPR keeps documents whose type is not 'P', in statuses 4 to 7, 12 or 13, with
                // the same untagged and unposted tests.
                query_UAL += @" WHERE a.DOC_REFERENCE_KEY IS NOT NULL AND a.REVISED_TAG IS NULL AND " + DBSyntax.NVL + @"(a.POLICY_POSTED, 'N') <> 'Y' AND a.ENDORSEMENT_NO = 0  AND a.convert_tag IS NULL AND a.revised_tag IS null AND a.policy_posted IS NULL AND a.document_type <> 'P' AND a.undwt_status IN (4,5,6,7,12,13) ";
                // The fragment set is the same as EM's: channel, agent, city, state, country and
                // date.
                query_UAL += WHEREChannal;
                query_UAL += WHEREAgent;
                query_UAL += WHERECity;
                query_UAL += WHEREState;
                query_UAL += WHERECountryCode;
                query_UAL += WHEREDateFrom;
            }
            // Pending ReportData
            else if (ReportParam == "PR")
            {
                // PR keeps untagged, unposted endorsement-0 documents in statuses 1, 2, 3 or 9.
                // Unlike the other named variants, it also reads WHEREPolicies.
                query_UAL += @" WHERE a.DOC_REFERENCE_KEY IS NOT NULL and a.REVISED_TAG IS NULL AND a.convert_tag IS NULL AND a.revised_tag IS null AND a.policy_posted IS NULL
					and a.undwt_status IN (1,2,3,9) AND " + DBSyntax.NVL + @"(a.POLICY_POSTED, 'N') <> 'Y' AND a.ENDORSEMENT_NO = 0 ";
                // The policies fragment comes first, followed by the same channel, agent, city,
                // state, country and date fragments as EM.
                query_UAL += WHEREPolicies;
                query_UAL += WHEREChannal;
                query_UAL += WHEREAgent;
                query_UAL += WHERECity;
                query_UAL += WHEREState;
                query_UAL += WHERECountryCode;
                query_UAL += WHEREDateFrom;
            }
            else
            {
                // Any other ReportParam gets this WHERE. It keeps the row whose ISSUE_COUNT equals
                // the highest submitted issue for the same master reference and document type.
                // When none is submitted, it falls back to the row's own issue count, so an
                // unsubmitted document is kept whatever its issue count. Revised rows stay only if
                // submitted: revised 'Y' with submit 'Y' passes, revised 'Y' with submit 'N' is
                // dropped.
                query_UAL += @"    WHERE 
                                        NVL(a.POLICY_POSTED, 'N') <> 'Y'
 										AND a.ENDORSEMENT_NO=0 
 										AND a.DOC_REFERENCE_KEY is not null 
                                        AND a.ISSUE_COUNT = NVL((SELECT MAX(DH1.ISSUE_COUNT) FROM IL_DOC_HEADER_T DH1 WHERE NVL(DH1.SUBMIT_TAG, 'N') = 'Y' AND DH1.MASTER_REF_NO = a.MASTER_REF_NO and DH1.document_type = a.document_type ),a.issue_count)
                                        AND (NVL(a.revised_tag, 'N') <> 'Y' OR NVL(a.SUBMIT_TAG, 'N') = 'Y') ";
                // The proposal date fragment used inside the riders CTE is applied again here. For
                // the default variant, the rider totals and the main rows are therefore limited by
                // the same condition.
                query_UAL += WHEREDateFromProposal;
                // The default variant reads the policies, channel and agent fragments only. City,
                // state, country, region and the plain date fragment have no effect on it.
                query_UAL += WHEREPolicies;
                query_UAL += WHEREChannal;
                query_UAL += WHEREAgent;
            }

            // This applies to every variant: any Status other than "All", null included, adds an
            // equality test on a.undwt_status. Because it is ANDed with the variant's fixed status
            // list, the two must overlap for rows to appear. For example, ISSUENCEREPORT with
            // Status "3" asks for status in (8,10) and equal to '3', and returns nothing.
            if (Status != "All")
            {
                // Single quotes are doubled so the value stays inside one SQL literal, and the
                // column is compared with a quoted value as in the "PR Report" branch.
                query_UAL += " and a.undwt_status = '" + (Status ?? string.Empty).Replace("'", "''") + "'";
            }
            // Oracle rejects the query unless every non-aggregated select column appears in the
            // GROUP BY. Each variant selects different columns, so each has its own list, and a
            // column added to a variant's SELECT block must be added to the matching list here.
            // The correlated subqueries in the select list read a's key columns, which every list
            // includes.
            if (ReportParam == "SD")
            {
                // SD's list is the shared list plus its place of issue, charge rate and amount,
                // and acknowledgement date columns.
                query_UAL += @" GROUP BY bs.BRANCH_DESC,idct.CHARGE_RATE,idct.CHARGES_AMOUNT, a.RECEIVE_ACK_DATE,a.DOC_RECEIVE_DATE,a.consignment_no,a.master_ref_no,a.DOC_REFERENCE_NO,a.ILLUSTRATION_REF_NO,a1.lock_tag,a.lock_tag,a1.submit_tag,a1.Proposal_Approved_By,a1.Approved_Date,a.submit_tag,a1.CONVERT_TAG,a.CONVERT_TAG,a1.CANCEL_TAG,a1.UNDWT_STATUS,a.CANCEL_TAG,a1.REVISED_TAG,a.REVISED_TAG,a1.RETURN_TAG,a1.PROPOSAL_DATE,a.COMM_DATE,a1.COMM_DATE,a1.ISSUE_DATE,a.ISSUE_DATE,a1.FIRST_SUBMISSION_DATE,a1.CONVERTED_POLICY_NO,a.DOC_DISPATCH_DATE,c.first_name,c.middle_name,c.last_name,a.CNIC_NO,a.AGE1,g.description,a.BASIC_CONTRIBUTION_MODAL,a.BASIC_CONTRIBUTION,a.TOTAL_CONTRIBUTION_MODAL ,e.CONTRIBUTION,a.PAYMENT_MODE,a.PAYMENT_TERM,a.POLICY_TERM,a.COVER_MULTIPLE,a.SUM_COVERED,a.TOPUP_AMOUNT,a.CONTRIBUTION_INDEX,a.SUM_COVERED_INDEX,a1.posting_tag,a1.IL_REVISE_TAG,a1.rejected_tag,a1.converted_doc_no_key,a1.convert_proposal,a1.document_type,a.policy_posted,a1.policy_posted,h.first_name,a.ISSUE_COUNT,h.middle_name,h.last_name,h.AGENT_CODE,i.STATUS_DESC,j.PARTNER_BRANCH_NAME,a1.CREATED_BY,x.COMM_DATE,y.CHANNEL_NAME,S.DECISION_DESC,a.ORG_ID,a.BRANCH_ID,a.undwt_status,a.MAIN_PRODUCT_CODE,a.SUB_PRODUCT_CODE,a.TAKAFUL_TYPE,a.DOCUMENT_TYPE,a.DOCUMENT_NO,a.RECORD_TYPE,a.DOCUMENT_YEAR,a.ISSUE_COUNT,a.ENDORSEMENT_NO,a.APPLICATION_ID,a.endorsement_no,a.record_type,r.Rider_Desc,r.Rider_Contribution,r.Rider_Benefit,r.Rider_Paying_Term,r.Tot_Cont,a.ISSUE_DATE,a1.ORG_ID,a1.BRANCH_ID, a1.MAIN_PRODUCT_CODE,  a1.SUB_PRODUCT_CODE ,a1.TAKAFUL_TYPE , a1.DOCUMENT_TYPE , a1.RECORD_TYPE ,a1.DOCUMENT_YEAR , a1.ISSUE_COUNT ,a1.ENDORSEMENT_NO, a1.APPLICATION_ID ,a1.DOCUMENT_NO,RN.PARTNER_REGION_NAME, FAP.FAP_AMOUNT,FAP.FAP_YEAR,amt.PARTNER_NAME,x.CONVERT_TAG,x.REVISED_TAG,x.PROJECTION_TAG,x.CONVERTED_DOC_NO,x.CANCEL_TAG,b1.ENTRY_TYPE,XYZ.ADDRESS_DESCRIPTION, b1.CLIENT_DESC,nob3.description,cont.mobile_phone,cont.EMAIL,cont.COMMUNICATION_CHANNEL,prof_info.ANNUAL_SALARY,a.RISK_PROFILE,CV.TransactionDate,CBC1.STATUS_DESC,CTY.CITY_NAME ";
            }
            else if (ReportParam == "PR Report")
            {
                // "PR Report" adds commission model, installment due date and number, and
                // allocation transaction date. A document therefore yields one row per combination
                // of installment and allocation date.
                query_UAL += @" GROUP BY ch.Model_Name, xx.Due_Date, xx.Installment_No, Alloc.Transaction_Date,a.RECEIVE_ACK_DATE,a.DOC_RECEIVE_DATE,a.consignment_no,a.master_ref_no,a.DOC_REFERENCE_NO,a.ILLUSTRATION_REF_NO,a1.lock_tag,a.lock_tag,a1.submit_tag,a1.Proposal_Approved_By,a1.Approved_Date,a.submit_tag,a1.CONVERT_TAG,a.CONVERT_TAG,a1.CANCEL_TAG,a1.UNDWT_STATUS,a.CANCEL_TAG,a1.REVISED_TAG,a.REVISED_TAG,a1.RETURN_TAG,a1.PROPOSAL_DATE,a.COMM_DATE,a1.COMM_DATE,a1.ISSUE_DATE,a.ISSUE_DATE,a1.FIRST_SUBMISSION_DATE,a1.CONVERTED_POLICY_NO,a.DOC_DISPATCH_DATE,c.first_name,c.middle_name,c.last_name,a.CNIC_NO,a.AGE1,g.description,a.BASIC_CONTRIBUTION_MODAL,a.BASIC_CONTRIBUTION,a.TOTAL_CONTRIBUTION_MODAL ,e.CONTRIBUTION,a.PAYMENT_MODE,a.PAYMENT_TERM,a.POLICY_TERM,a.COVER_MULTIPLE,a.SUM_COVERED,a.TOPUP_AMOUNT,a.CONTRIBUTION_INDEX,a.SUM_COVERED_INDEX,a1.posting_tag,a1.IL_REVISE_TAG,a1.rejected_tag,a1.converted_doc_no_key,a1.convert_proposal,a1.document_type,a.policy_posted,a1.policy_posted,h.first_name,a.ISSUE_COUNT,h.middle_name,h.last_name,h.AGENT_CODE,i.STATUS_DESC,j.PARTNER_BRANCH_NAME,a1.CREATED_BY,x.COMM_DATE,y.CHANNEL_NAME,S.DECISION_DESC,a.ORG_ID,a.BRANCH_ID,a.undwt_status,a.MAIN_PRODUCT_CODE,a.SUB_PRODUCT_CODE,a.TAKAFUL_TYPE,a.DOCUMENT_TYPE,a.DOCUMENT_NO,a.RECORD_TYPE,a.DOCUMENT_YEAR,a.ISSUE_COUNT,a.ENDORSEMENT_NO,a.APPLICATION_ID,a.endorsement_no,a.record_type,r.Rider_Desc,r.Rider_Contribution,r.Rider_Benefit,r.Rider_Paying_Term,r.Tot_Cont,a.ISSUE_DATE,a1.ORG_ID,a1.BRANCH_ID, a1.MAIN_PRODUCT_CODE,  a1.SUB_PRODUCT_CODE ,a1.TAKAFUL_TYPE , a1.DOCUMENT_TYPE , a1.RECORD_TYPE ,a1.DOCUMENT_YEAR , a1.ISSUE_COUNT ,a1.ENDORSEMENT_NO, a1.APPLICATION_ID ,a1.DOCUMENT_NO,RN.PARTNER_REGION_NAME, FAP.FAP_AMOUNT,FAP.FAP_YEAR,amt.PARTNER_NAME,x.CONVERT_TAG,x.REVISED_TAG,x.PROJECTION_TAG,x.CONVERTED_DOC_NO,x.CANCEL_TAG,b1.ENTRY_TYPE,XYZ.ADDRESS_DESCRIPTION, b1.CLIENT_DESC,nob3.description,cont.mobile_phone,cont.EMAIL,cont.COMMUNICATION_CHANNEL,prof_info.ANNUAL_SALARY,a.RISK_PROFILE,CV.TransactionDate,CBC1.STATUS_DESC,CTY.CITY_NAME ";
            }
            else if (ReportParam == "ISSUENCEREPORT" || ReportParam == "EM" || ReportParam == "NPR")
            {
                // ISSUENCEREPORT, EM and NPR add bb.benefit_code plus their extra decision,
                // advance amount, post date and last update columns. The bb entry gives one row
                // per basic benefit of the product.
                query_UAL += @" GROUP BY bb.benefit_code,IDST.DECISION_DESC,A.ADVANCE_AMOUNT,A.POST_DATE,a.LAST_UPDATE_DATE,a.DOC_RECEIVE_DATE,a.consignment_no,a.master_ref_no,a.DOC_REFERENCE_NO,a.ILLUSTRATION_REF_NO,a1.lock_tag,a.lock_tag,a1.submit_tag,a1.Proposal_Approved_By,a1.Approved_Date,a.submit_tag,a1.CONVERT_TAG,a.CONVERT_TAG,a1.CANCEL_TAG,a1.UNDWT_STATUS,a.CANCEL_TAG,a1.REVISED_TAG,a.REVISED_TAG,a1.RETURN_TAG,a1.PROPOSAL_DATE,a.COMM_DATE,a1.COMM_DATE,a1.ISSUE_DATE,a.ISSUE_DATE,a1.FIRST_SUBMISSION_DATE,a1.CONVERTED_POLICY_NO,a.DOC_DISPATCH_DATE,c.first_name,c.middle_name,c.last_name,a.CNIC_NO,a.AGE1,g.description,a.BASIC_CONTRIBUTION_MODAL,a.BASIC_CONTRIBUTION,a.TOTAL_CONTRIBUTION_MODAL ,e.CONTRIBUTION,a.PAYMENT_MODE,a.PAYMENT_TERM,a.POLICY_TERM,a.COVER_MULTIPLE,a.SUM_COVERED,a.TOPUP_AMOUNT,a.CONTRIBUTION_INDEX,a.SUM_COVERED_INDEX,a1.posting_tag,a1.IL_REVISE_TAG,a1.rejected_tag,a1.converted_doc_no_key,a1.convert_proposal,a1.document_type,a.policy_posted,a1.policy_posted,h.first_name,a.ISSUE_COUNT,h.middle_name,h.last_name,h.AGENT_CODE,i.STATUS_DESC,j.PARTNER_BRANCH_NAME,a1.CREATED_BY,x.COMM_DATE,y.CHANNEL_NAME,S.DECISION_DESC,a.ORG_ID,a.BRANCH_ID,a.undwt_status,a.MAIN_PRODUCT_CODE,a.SUB_PRODUCT_CODE,a.TAKAFUL_TYPE,a.DOCUMENT_TYPE,a.DOCUMENT_NO,a.RECORD_TYPE,a.DOCUMENT_YEAR,a.ISSUE_COUNT,a.ENDORSEMENT_NO,a.APPLICATION_ID,a.endorsement_no,a.record_type,r.Rider_Desc,r.Rider_Contribution,r.Rider_Benefit,r.Rider_Paying_Term,r.Tot_Cont,a.ISSUE_DATE,a1.ORG_ID,a1.BRANCH_ID, a1.MAIN_PRODUCT_CODE,  a1.SUB_PRODUCT_CODE ,a1.TAKAFUL_TYPE , a1.DOCUMENT_TYPE , a1.RECORD_TYPE ,a1.DOCUMENT_YEAR , a1.ISSUE_COUNT ,a1.ENDORSEMENT_NO, a1.APPLICATION_ID ,a1.DOCUMENT_NO,RN.PARTNER_REGION_NAME, FAP.FAP_AMOUNT,FAP.FAP_YEAR,amt.PARTNER_NAME,x.CONVERT_TAG,x.REVISED_TAG,x.PROJECTION_TAG,x.CONVERTED_DOC_NO,x.CANCEL_TAG,b1.ENTRY_TYPE,XYZ.ADDRESS_DESCRIPTION, b1.CLIENT_DESC,nob3.description,cont.mobile_phone,cont.EMAIL,cont.COMMUNICATION_CHANNEL,prof_info.ANNUAL_SALARY,a.RISK_PROFILE,CV.TransactionDate,CBC1.STATUS_DESC,CTY.CITY_NAME ";

            }
            else if (ReportParam == "PR")
            {
                // PR's list matches the previous one. AgingDayWise and PendingReq are aggregates
                // and need no entry, so requirement rows from dmed fold into each group.
                query_UAL += @" GROUP BY bb.benefit_code,IDST.DECISION_DESC,A.ADVANCE_AMOUNT,A.POST_DATE,a.LAST_UPDATE_DATE,a.DOC_RECEIVE_DATE,a.consignment_no,a.master_ref_no,a.DOC_REFERENCE_NO,a.ILLUSTRATION_REF_NO,a1.lock_tag,a.lock_tag,a1.submit_tag,a1.Proposal_Approved_By,a1.Approved_Date,a.submit_tag,a1.CONVERT_TAG,a.CONVERT_TAG,a1.CANCEL_TAG,a1.UNDWT_STATUS,a.CANCEL_TAG,a1.REVISED_TAG,a.REVISED_TAG,a1.RETURN_TAG,a1.PROPOSAL_DATE,a.COMM_DATE,a1.COMM_DATE,a1.ISSUE_DATE,a.ISSUE_DATE,a1.FIRST_SUBMISSION_DATE,a1.CONVERTED_POLICY_NO,a.DOC_DISPATCH_DATE,c.first_name,c.middle_name,c.last_name,a.CNIC_NO,a.AGE1,g.description,a.BASIC_CONTRIBUTION_MODAL,a.BASIC_CONTRIBUTION,a.TOTAL_CONTRIBUTION_MODAL ,e.CONTRIBUTION,a.PAYMENT_MODE,a.PAYMENT_TERM,a.POLICY_TERM,a.COVER_MULTIPLE,a.SUM_COVERED,a.TOPUP_AMOUNT,a.CONTRIBUTION_INDEX,a.SUM_COVERED_INDEX,a1.posting_tag,a1.IL_REVISE_TAG,a1.rejected_tag,a1.converted_doc_no_key,a1.convert_proposal,a1.document_type,a.policy_posted,a1.policy_posted,h.first_name,a.ISSUE_COUNT,h.middle_name,h.last_name,h.AGENT_CODE,i.STATUS_DESC,j.PARTNER_BRANCH_NAME,a1.CREATED_BY,x.COMM_DATE,y.CHANNEL_NAME,S.DECISION_DESC,a.ORG_ID,a.BRANCH_ID,a.undwt_status,a.MAIN_PRODUCT_CODE,a.SUB_PRODUCT_CODE,a.TAKAFUL_TYPE,a.DOCUMENT_TYPE,a.DOCUMENT_NO,a.RECORD_TYPE,a.DOCUMENT_YEAR,a.ISSUE_COUNT,a.ENDORSEMENT_NO,a.APPLICATION_ID,a.endorsement_no,a.record_type,r.Rider_Desc,r.Rider_Contribution,r.Rider_Benefit,r.Rider_Paying_Term,r.Tot_Cont,a.ISSUE_DATE,a1.ORG_ID,a1.BRANCH_ID, a1.MAIN_PRODUCT_CODE,  a1.SUB_PRODUCT_CODE ,a1.TAKAFUL_TYPE , a1.DOCUMENT_TYPE , a1.RECORD_TYPE ,a1.DOCUMENT_YEAR , a1.ISSUE_COUNT ,a1.ENDORSEMENT_NO, a1.APPLICATION_ID ,a1.DOCUMENT_NO,RN.PARTNER_REGION_NAME, FAP.FAP_AMOUNT,FAP.FAP_YEAR,amt.PARTNER_NAME,x.CONVERT_TAG,x.REVISED_TAG,x.PROJECTION_TAG,x.CONVERTED_DOC_NO,x.CANCEL_TAG,b1.ENTRY_TYPE,XYZ.ADDRESS_DESCRIPTION, b1.CLIENT_DESC,nob3.description,cont.mobile_phone,cont.EMAIL,cont.COMMUNICATION_CHANNEL,prof_info.ANNUAL_SALARY,a.RISK_PROFILE,CV.TransactionDate,CBC1.STATUS_DESC,CTY.CITY_NAME ";
            }
            else
            {
                // DD and every unrecognised variant use the shared list. DD's extra columns are
                // either already in it or wrapped in max.
                query_UAL += @" GROUP BY a.DOC_RECEIVE_DATE,a.consignment_no,a.master_ref_no,a.DOC_REFERENCE_NO,a.ILLUSTRATION_REF_NO,a1.lock_tag,a.lock_tag,a1.submit_tag,a1.Proposal_Approved_By,a1.Approved_Date,a.submit_tag,a1.CONVERT_TAG,a.CONVERT_TAG,a1.CANCEL_TAG,a1.UNDWT_STATUS,a.CANCEL_TAG,a1.REVISED_TAG,a.REVISED_TAG,a1.RETURN_TAG,a1.PROPOSAL_DATE,a.COMM_DATE,a1.COMM_DATE,a1.ISSUE_DATE,a.ISSUE_DATE,a1.FIRST_SUBMISSION_DATE,a1.CONVERTED_POLICY_NO,a.DOC_DISPATCH_DATE,c.first_name,c.middle_name,c.last_name,a.CNIC_NO,a.AGE1,g.description,a.BASIC_CONTRIBUTION_MODAL,a.BASIC_CONTRIBUTION,a.TOTAL_CONTRIBUTION_MODAL ,e.CONTRIBUTION,a.PAYMENT_MODE,a.PAYMENT_TERM,a.POLICY_TERM,a.COVER_MULTIPLE,a.SUM_COVERED,a.TOPUP_AMOUNT,a.CONTRIBUTION_INDEX,a.SUM_COVERED_INDEX,a1.posting_tag,a1.IL_REVISE_TAG,a1.rejected_tag,a1.converted_doc_no_key,a1.convert_proposal,a1.document_type,a.policy_posted,a1.policy_posted,h.first_name,a.ISSUE_COUNT,h.middle_name,h.last_name,h.AGENT_CODE,i.STATUS_DESC,j.PARTNER_BRANCH_NAME,a1.CREATED_BY,x.COMM_DATE,y.CHANNEL_NAME,S.DECISION_DESC,a.ORG_ID,a.BRANCH_ID,a.undwt_status,a.MAIN_PRODUCT_CODE,a.SUB_PRODUCT_CODE,a.TAKAFUL_TYPE,a.DOCUMENT_TYPE,a.DOCUMENT_NO,a.RECORD_TYPE,a.DOCUMENT_YEAR,a.ISSUE_COUNT,a.ENDORSEMENT_NO,a.APPLICATION_ID,a.endorsement_no,a.record_type,r.Rider_Desc,r.Rider_Contribution,r.Rider_Benefit,r.Rider_Paying_Term,r.Tot_Cont,a.ISSUE_DATE,a1.ORG_ID,a1.BRANCH_ID, a1.MAIN_PRODUCT_CODE,  a1.SUB_PRODUCT_CODE ,a1.TAKAFUL_TYPE , a1.DOCUMENT_TYPE , a1.RECORD_TYPE ,a1.DOCUMENT_YEAR , a1.ISSUE_COUNT ,a1.ENDORSEMENT_NO, a1.APPLICATION_ID ,a1.DOCUMENT_NO,RN.PARTNER_REGION_NAME, FAP.FAP_AMOUNT,FAP.FAP_YEAR,amt.PARTNER_NAME,x.CONVERT_TAG,x.REVISED_TAG,x.PROJECTION_TAG,x.CONVERTED_DOC_NO,x.CANCEL_TAG,b1.ENTRY_TYPE,XYZ.ADDRESS_DESCRIPTION, b1.CLIENT_DESC,nob3.description,cont.mobile_phone,cont.EMAIL,cont.COMMUNICATION_CHANNEL,prof_info.ANNUAL_SALARY,a.RISK_PROFILE,CV.TransactionDate,CBC1.STATUS_DESC,CTY.CITY_NAME ";
            }
            // Ordering is on the illustration reference only. Rows that share one reference, such
            // as several rows for one document, come back in no guaranteed order among themselves.
            query_UAL += " ORDER BY a.ILLUSTRATION_REF_NO";
            // The caller receives the finished text and runs it; this method itself never touches
            // the database.
            return query_UAL;
        }

    }
}
