/*
 * Builds one Oracle SQL string that reports proposal and policy documents: documents that are not
 * yet posted, have endorsement number zero, and are locked or already policies. Each row also
 * carries partner, branch, agent hierarchy, installment, rider, refund, fund and underwriting
 * details. Filter values from ReportParamDataModel pass through EscapeSqlLiteral and become quoted
 * WHERE fragments. The same filters are written twice: once inside the riders common table
 * expression on alias a, and once in the outer WHERE on alias DH. The pieces are joined in a fixed
 * order (CTE filters, CTE tail, joins, WHERE, date, locked, GROUP BY), and the method returns the
 * text without running it.
 */
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using System;

namespace FenleRex.WelneLix.Services.Reports
{
    public partial class ReportsService
    {

        /// <summary>
        /// Returns SQL text only; the caller runs it. Four inputs shape it: OrgId is always
        /// applied, Partner is applied unless it is empty or "0", the date range is applied only
        /// when both ends are present, and ExludeLocked adds a submitted-or-policy condition. Each
        /// input that reaches the SQL is placed inside single quotes.
        /// </summary>
        public string GetDailyBusinessQuery(ReportParamDataModel model)
        {
            // Every value spliced into the SQL, including the org id used both in the CTE and in
            // the outer WHERE, is first passed through EscapeSqlLiteral. Any new input added to
            // this query should follow the same path before it is concatenated.
            string org_id = EscapeSqlLiteral(model.OrgId);
            // Partner is checked against empty and against the literal "0" only after
            // EscapeSqlLiteral has run. Both of those checks therefore compare the processed
            // value, not the raw model field.
            var l_str_partner_id = EscapeSqlLiteral(model.Partner);
            var l_str_partner_name = model.PartnerName;
            // DateFrom and ToDate are used as text and are never parsed here. Whatever format the
            // model holds is lowercased and quoted, and the comparison with the truncated dates is
            // left to the database.
            var dateFrom = EscapeSqlLiteral(model.DateFrom);
            var dateTo = EscapeSqlLiteral(model.ToDate);
            // These three fragments start as a single space rather than empty. When a filter is
            // not set, appending them still yields syntactically harmless whitespace between the
            // joins and the GROUP BY.
            var l_str_strrptname = " ";
            var l_str_issues_date = " ";
            var l_str_locked = " ";
            // The date filter needs both ends. If either DateFrom or ToDate is null or empty, no
            // date restriction is added, both here and at the matching CTE check. The report then
            // covers every qualifying document for the org.
            if (
                !string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                // Each document is dated by its issue date, or by its lock date when there is no
                // issue date, with the time stripped by TRUNC. Because BETWEEN is inclusive, a
                // document issued at any hour on the end day still falls inside the range.
                l_str_issues_date = " and nvl(trunc(DH.ISSUE_DATE),TRUNC(DH.LOCK_DATE))  BETWEEN " + "'" + dateFrom.ToLower() + "'" + " AND " + "'" + dateTo.ToLower() + "'";
            }
            // This is the base WHERE for the outer query, and it always overwrites the initial
            // space. It keeps rows only for the requested org. A row must also be unposted, have
            // endorsement 0, be uncancelled or already posted, and have a document reference key.
            // Finally, it must be locked or of type 'P'. For type 'Q', only the issue count equal
            // to the highest submitted issue for the same master reference is kept, defaulting to
            // 1. Example: issues 1, 2 and 3 with issues 1 and 2 submitted keep only issue 2. If
            // none is submitted, only issue 1 is kept.
            l_str_strrptname = " WHERE amt.ORG_ID =" + "'" + org_id + "' " +
                " AND NVL(DH.POLICY_POSTED, 'N') <> 'Y' and DH.ENDORSEMENT_NO=0 and ( DH.CANCEL_TAG IS NULL or NVL(DH.POSTING_TAG,'N') = 'Y' ) and DH.DOC_REFERENCE_KEY is not null and ( DH.DOCUMENT_TYPE <> 'Q' or DH.ISSUE_COUNT = NVL((SELECT MAX(DH1.ISSUE_COUNT) FROM IL_DOC_HEADER_T DH1 WHERE NVL(DH1.SUBMIT_TAG, 'N') = 'Y' AND DH1.MASTER_REF_NO = DH.MASTER_REF_NO AND DH1.document_type = DH.document_type),1 )) AND (NVL(DH.LOCK_TAG,'N') = 'Y' OR DH.DOCUMENT_TYPE='P')";
            // The partner check is nested: empty or null skips it, and "0" also skips it. Either
            // case means all partners, and the same rule is repeated for the CTE at the later
            // partner check.
            if (!string.IsNullOrEmpty(l_str_partner_id))
            {

                if (l_str_partner_id != "0")
                {
                    // The outer query filters on amt.Partner_ID, where amt is AM_PARTNER_T
                    // left-joined on DH.partner_id. A document whose partner has no matching amt
                    // row therefore drops out whenever a partner is requested.
                    l_str_strrptname = l_str_strrptname +
                        " and amt.Partner_ID = " + "'" + l_str_partner_id + "'";
                }

            }
            // The comparison is exact and case-sensitive. Only the string "Y" turns the condition
            // on; "y", "N", empty or null leave it off, here and in the CTE.
            if (model.ExludeLocked == "Y")
            {
                // When active, a document must have been submitted (SUBMIT_TAG 'Y', with null
                // treated as 'N') or be of type 'P'. The fragment is appended after the date
                // fragment, and it begins with AND so it depends on the base WHERE already being
                // present.
                l_str_locked = " AND (NVL(dh.SUBMIT_TAG,'N')='Y' OR dh.DOCUMENT_TYPE='P' ) AND dh.DOC_REFERENCE_KEY IS NOT NULL ";

            }
            // This opens the riders CTE. It left-joins rider rows to each document header and
            // names them from GLAS_BENEFIT_SETUP_T. The inner join on the product mapping with
            // MAPPING_TYPE 'R' keeps only benefits mapped as riders. Per document key it sums
            // contributions into Tot_Cont and lists names, contributions and sums assured in
            // BENEFIT_CODE order. TO_CHAR pads with spaces, which REPLACE removes, so
            // contributions 1500 and 250000 become "1,500 |  250,000". The string ends mid-WHERE
            // so that the optional filters below can be appended.
            string query = @"
                        WITH 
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
	                        LISTAGG(gbst.BENEFIT_DESC, ', ') WITHIN GROUP (
	                        ORDER BY riderss.BENEFIT_CODE) Rider,
	                        LISTAGG( REPLACE(TO_CHAR(riderss.CONTRIBUTION, '999,999,999,999'), ' ', ''), ' |  ') WITHIN GROUP (
	                        ORDER BY riderss.BENEFIT_CODE) Rider_Contribution,
	                        LISTAGG( REPLACE(TO_CHAR(riderss.SUM_ASSURED, '999,999,999,999'), ' ', ''), ' |  ') WITHIN GROUP (
	                        ORDER BY riderss.BENEFIT_CODE) Rider_Benefit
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
                            AND a.ORG_ID = '" + org_id + @"'
                            AND NVL(a.POLICY_POSTED, 'N') <> 'Y'
                                AND a.ENDORSEMENT_NO = 0
                                AND ( a.CANCEL_TAG IS NULL    OR NVL(a.POSTING_TAG, 'N') = 'Y' )
                            AND (NVL(a.LOCK_TAG, 'N') = 'Y'   OR a.DOCUMENT_TYPE = 'P') ";
            // These filters mirror the outer WHERE on the CTE's alias a, so rider aggregates are
            // computed only for documents that can appear in the report. If a filter is changed in
            // one place, it should be changed in the other too. Because riders is left-joined, a
            // mismatch shows up as empty rider columns rather than as missing rows.
            if (!string.IsNullOrEmpty(l_str_partner_id) && l_str_partner_id != "0")
            {
                // Unlike the outer query, which filters through amt, this condition reads
                // Partner_ID directly from the header alias a. The same sentinel rule applies: a
                // filter is added only for a non-empty value other than "0".
                query = query + " AND a.Partner_ID = " + "'" + l_str_partner_id + "'";
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                // This is the same issue-date-or-lock-date range as the outer filter, with the
                // time truncated and both ends inclusive. It is applied to alias a so that riders
                // are aggregated only for headers inside the requested window.
                query = query + " AND nvl(trunc(a.ISSUE_DATE), TRUNC(a.LOCK_DATE)) BETWEEN " + "'" + dateFrom.ToLower() + "'" + " AND " + "'" + dateTo.ToLower() + "'";
            }
            if (model.ExludeLocked == "Y")
            {
                // This is the CTE counterpart of the locked fragment: the document must be
                // submitted or be a policy. The outer fragment also repeats the reference-key
                // check, while here that check is added unconditionally in the tail that follows.
                query = query + " AND (NVL(a.SUBMIT_TAG, 'N')= 'Y'  OR a.DOCUMENT_TYPE = 'P' )";
            }
            // This tail closes the riders CTE with the reference-key check and a GROUP BY on the
            // twelve-column document key. It then defines min_installment: for each document, the
            // lowest installment that is neither posted nor waived, which is the next one due. The
            // main SELECT joins that installment as idit and the one before it as idit1.
            // PERIOD_END_DATE takes the post date of the installment before idit1, falling back to
            // idit1's own. Example: with next due 5, idit1 is 4, and the date comes from 3, or
            // from 4 if 3 does not exist.
            query = query + @"
                            AND a.DOC_REFERENCE_KEY IS NOT NULL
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
                                    ), 
                                    min_installment AS(
                        SELECT
	                        insta.ORG_ID,
	                        insta.BRANCH_ID ,
	                        insta.MAIN_PRODUCT_CODE ,
	                        insta.SUB_PRODUCT_CODE ,
	                        insta.TAKAFUL_TYPE ,
	                        insta.DOCUMENT_TYPE ,
	                        insta.RECORD_TYPE ,
	                        insta.DOCUMENT_YEAR ,
	                        insta.ISSUE_COUNT ,
	                        insta.ENDORSEMENT_NO ,
	                        insta.APPLICATION_ID ,
	                        insta.DOCUMENT_NO,
	                        MIN (insta.INSTALLMENT_NO) INSTALLMENT_NO
                        FROM
	                        IL_DOC_INSTALLMENTS_ALLOC_T insta
                        WHERE
	                        NVL (insta.POSTING_TAG,
	                        'N') <> 'Y'
		                        AND NVL (insta.WAIVED_TAG,
		                        'N') <> 'Y'
	                        GROUP BY
		                        insta.ORG_ID,
		                        insta.BRANCH_ID ,
		                        insta.MAIN_PRODUCT_CODE ,
		                        insta.SUB_PRODUCT_CODE ,
		                        insta.TAKAFUL_TYPE ,
		                        insta.DOCUMENT_TYPE ,
		                        insta.RECORD_TYPE ,
		                        insta.DOCUMENT_YEAR ,
		                        insta.ISSUE_COUNT ,
		                        insta.ENDORSEMENT_NO ,
		                        insta.APPLICATION_ID ,
		                        insta.DOCUMENT_NO
            
                                    )

                            SELECT
	                            
                            DH.BANK_REPRESENTATIVE_CODE BranchRMCode,
	                            DH.BANK_REPRESENTATIVE_NAME BranchRMName,
	                            CASE
		                            WHEN DH.DOCUMENT_Type = 'P' THEN DH.master_ref_no
		                            ELSE ' '
	                            END AS Policy_No,
	                            APRT5.PARTNER_REGION_NAME pillarregion,
	                            idit1.TOTAL_CONTRIBUTION_MODAL InstallmentAmount,
	                            CASE
		                            WHEN DH.GENDER1 = 'M' THEN 'Male'
		                            WHEN DH.GENDER1 = 'F' THEN 'Female'
		                            ELSE ' '
	                            END AS GENDER,
	                            pers_info.AGE,
	                            (
	                            SELECT
		                            LISTAGG(NVL(agent_code || ',' ||DESIGNATION_LEVEL,' '),', ') WITHIN GROUP (
	                            ORDER BY
		                            AGENT_LEVEL)
	                            FROM
		                            (
		                            SELECT
			                            *
		                            FROM
			                            (
			                            SELECT
				                            DISTINCT
                                    B.agent_code,
				                            B.AGENT_NAME,
                                            B.DESIGNATION_LEVEL,
				                            LEVEL AS AGENT_LEVEL
			                            FROM
				                            (
				                            SELECT
					                            A.AGENT_NAME,
					                            A.agent_code,
					                            t.SUPERVISOR_ID,
					                            t.AGENT_ID,
                                                D.DESIGNATION_LEVEL
				                            FROM
					                            AM_AGENT_DESIGNATION_T t
				                            LEFT JOIN AM_AGENT_T A ON
					                            A.ORG_ID = t.ORG_ID
					                            AND A.AGENT_ID = t.AGENT_ID
                                            LEFT OUTER JOIN AM_DESIGNATION_T D ON
			                                    D.ORG_ID = T.ORG_ID
			                                    AND D.DESIGNATION_ID = T.DESIGNATION_ID
				                            WHERE
					                            t.ORG_ID = dh.org_id
					                            AND T.PARTNER_ID = DH.PARTNER_ID
					                            AND T.CHANNEL_ID = DH.CHANNEL_ID
					                            AND T.MODEL_ID = DH.MODEL_ID 
                                ) B
			                            START WITH
				                            AGENT_ID = dh.agent_id
			                            CONNECT BY
				                            AGENT_ID = PRIOR SUPERVISOR_ID
			                            ORDER BY
				                            LEVEL))
                                ) SecondManagerCode,
	                            (
	                            SELECT

		                            listagg(NVL(AGENT_NAME || ',' || DESIGNATION_LEVEL , '')
				                            ,', ')WITHIN GROUP(
                                    ORDER BY
		                                                                AGENT_LEVEL)
                                    FROM
		                                                                (
	                                    SELECT
		                                                                *
	                                    FROM
		                                                                (
		                                    SELECT
			                                                                DISTINCT
                                                                        B.agent_code,
			                                                                B.AGENT_NAME,
			                                                                B.DESIGNATION_LEVEL,
			                                                                LEVEL AS AGENT_LEVEL
		                                    FROM
			                                                                (
			                                    SELECT
				                                                                nvl(A.first_name, '') || ' ' || (CASE
						                                                                WHEN nvl(A.middle_name, '') IS NULL THEN ''
					                                    ELSE A.middle_name || ' '
				                                    END) || nvl(A.last_name, '') AS AGENT_NAME,
				                                                                A.agent_code,
				                                                                t.SUPERVISOR_ID,
				                                                                t.AGENT_ID,
				                                                                D.DESIGNATION_LEVEL
			                                    FROM
				                                                                AM_AGENT_DESIGNATION_T t
			                                    LEFT JOIN AM_AGENT_T A ON
				                                                                A.ORG_ID = t.ORG_ID
				                                    AND A.AGENT_ID = t.AGENT_ID
			                                    LEFT OUTER JOIN AM_DESIGNATION_T D ON
			                                    D.ORG_ID = T.ORG_ID
			                                    AND D.DESIGNATION_ID = T.DESIGNATION_ID
				                            WHERE
					                            t.ORG_ID = dh.org_id
					                            AND T.PARTNER_ID = DH.PARTNER_ID
					                            AND T.CHANNEL_ID = DH.CHANNEL_ID
					                            AND T.MODEL_ID = DH.MODEL_ID 
                                ) B
			                            START WITH
				                            AGENT_ID = dh.agent_id
			                            CONNECT BY
				                            AGENT_ID = PRIOR SUPERVISOR_ID
			                            ORDER BY
				                            LEVEL))
                                ) SecondManagerName,
	                            (
	                            SELECT
		                            listagg(b.NET_SETTLEMENT_AMOUNT,', ')WITHIN GROUP(
	                            ORDER BY
		                            b.SETT_NO)
	                            FROM
		                            IL_DOC_SETTLEMENT_HD_T b
	                            WHERE
		                            b.SETT_TYPE IN (3, 4, 6, 8)
			                            AND b.PMD_REF_NO = DH.master_ref_no
			                            AND b.ORG_ID = DH.ORG_ID
			                            AND B.BRANCH_ID = DH.BRANCH_ID) Refundreceivedtopup,
	                            (
	                            SELECT
		                            listagg(a.NET_SETTLEMENT_AMOUNT, ', ') WITHIN GROUP(
	                            ORDER BY
		                            a.SETT_NO)
	                            FROM
		                            IL_DOC_SETTLEMENT_HD_T a
	                            WHERE
		                            a.SETT_TYPE IN (1, 2, 5, 7)
			                            AND a.PMD_REF_NO = DH.master_ref_no
			                            AND a.ORG_ID = DH.ORG_ID
			                            AND a.BRANCH_ID = DH.BRANCH_ID) Refundcontribution,
	                            LISTAGG(DISTINCT dmed.REQUIREMENT_NOTES, ', ') WITHIN GROUP (
                            ORDER BY
	                            dmed.UW_CODE) RMNote,
	                            (
	                            SELECT
		                            sum(instp.TOTAL_CONTRIBUTION_MODAL)
	                            FROM
		                            IL_DOC_INSTALLMENTS_ALLOC_T instp
	                            WHERE
		                            DH.ORG_ID = instp.ORG_ID
		                            AND DH.BRANCH_ID = instp.BRANCH_ID
		                            AND DH.MAIN_PRODUCT_CODE = instp.MAIN_PRODUCT_CODE
		                            AND DH.SUB_PRODUCT_CODE = instp.SUB_PRODUCT_CODE
		                            AND DH.TAKAFUL_TYPE = instp.TAKAFUL_TYPE
		                            AND DH.DOCUMENT_TYPE = instp.DOCUMENT_TYPE
		                            AND DH.DOCUMENT_NO = instp.DOCUMENT_NO
		                            AND DH.RECORD_TYPE = instp.RECORD_TYPE
		                            AND DH.DOCUMENT_YEAR = instp.DOCUMENT_YEAR
		                            AND DH.ISSUE_COUNT = instp.ISSUE_COUNT
		                            AND DH.ENDORSEMENT_NO = instp.ENDORSEMENT_NO
		                            AND DH.APPLICATION_ID = instp.APPLICATION_ID
		                            AND NVL (instp.POSTING_TAG,
		                            'N') <> 'Y'
			                            AND NVL (instp.WAIVED_TAG,
			                            'N')<> 'Y') Pendingduescontribution,
	                            DH.ORG_ID,
	                            DH.AGENT_ID,
	                            DH.MODEL_ID,
	                            DH.CHANNEL_ID,
	                            DH.PARTNER_ID,
	                            TO_CHAR(DH.FIRST_SUBMISSION_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"')SUBMIT_DATE,
	                            TO_CHAR(DH.LOCK_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"')LOCK_DATE,
	                            TO_CHAR(idit1.POST_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') POST_DATE,
	                            To_char(idit.DUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') AS NextDue,
                                (    SELECT
		                            instp.TOTAL_CONTRIBUTION_MODAL
	FROM
		                 IL_DOC_INSTALLMENTS_ALLOC_T  instp         
	WHERE 
		                            ( DH.ORG_ID = instp.ORG_ID
		AND DH.BRANCH_ID = instp.BRANCH_ID
		AND DH.MAIN_PRODUCT_CODE = instp.MAIN_PRODUCT_CODE
		AND DH.SUB_PRODUCT_CODE = instp.SUB_PRODUCT_CODE
		AND DH.TAKAFUL_TYPE = instp.TAKAFUL_TYPE
		AND DH.DOCUMENT_TYPE = instp.DOCUMENT_TYPE
		AND DH.DOCUMENT_NO = instp.DOCUMENT_NO
		AND DH.RECORD_TYPE = instp.RECORD_TYPE
		AND DH.DOCUMENT_YEAR = instp.DOCUMENT_YEAR
		AND DH.ISSUE_COUNT = instp.ISSUE_COUNT
		AND DH.ENDORSEMENT_NO = instp.ENDORSEMENT_NO
		AND DH.APPLICATION_ID = instp.APPLICATION_ID	
		AND instp.INSTALLMENT_NO = idit.INSTALLMENT_NO
		AND NVL (instp.POSTING_TAG, 'N') <> 'Y'
		AND NVL (instp.WAIVED_TAG,'N')<> 'Y')) AS NextDueInstallment,
	                            idit1.INSTALLMENT_NO,
	                            nvl(
                                                            (
                                                            SELECT
                                                            TO_CHAR(idiat.POST_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"')
                                                            FROM
                                                                IL_DOC_INSTALLMENTS_ALLOC_T idiat
                                                            WHERE
                                                                DH.ORG_ID = idiat.ORG_ID
                                                                AND DH.BRANCH_ID = idiat.BRANCH_ID
                                                                AND DH.MAIN_PRODUCT_CODE = idiat.MAIN_PRODUCT_CODE
                                                                AND DH.SUB_PRODUCT_CODE = idiat.SUB_PRODUCT_CODE
                                                                AND DH.TAKAFUL_TYPE = idiat.TAKAFUL_TYPE
                                                                AND DH.DOCUMENT_TYPE = idiat.DOCUMENT_TYPE
                                                                AND DH.RECORD_TYPE = idiat.RECORD_TYPE
                                                                AND DH.DOCUMENT_YEAR = idiat.DOCUMENT_YEAR
                                                                AND DH.ISSUE_COUNT = idiat.ISSUE_COUNT
                                                                AND DH.ENDORSEMENT_NO = idiat.ENDORSEMENT_NO
                                                                AND DH.APPLICATION_ID = idiat.APPLICATION_ID
                                                                AND DH.DOCUMENT_NO = idiat.DOCUMENT_NO
                                                                AND idiat.INSTALLMENT_NO = idit1.INSTALLMENT_NO - 1
                                                          ), TO_CHAR(idit1.POST_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"')) AS PERIOD_END_DATE,
	                            DH.master_ref_no ProposalNo,
	                            amt.PARTNER_NAME PartnerName,
	                            LISTAGG(DISTINCT IDBT.BENEFICIARY_NAME, ', ') WITHIN GROUP(
                            ORDER BY
	                            IDBT.BENEFICIARY_CODE) BENEFICIARY_NAME,
	                            LISTAGG(DISTINCT IDBT.GUARDIAN_NAME, ', ') WITHIN GROUP (
                            ORDER BY
	                            IDBT.BENEFICIARY_CODE) GUARDIAN_NAME,
	                            LISTAGG(DISTINCT FF.FUND_DESC, ', ') WITHIN GROUP (
                            ORDER BY
	                            FF.FUND_CODE ASC) AS FundName,
	                            LISTAGG(DISTINCT IDCBT.ACCOUNT_TITLE, ', ') WITHIN GROUP (
                            ORDER BY
	                            IDCBT.BANK_CODE) ACCOUNT_TITLE,
	                            LISTAGG(DISTINCT IDCBT.ACCOUNT_NO, ', ') WITHIN GROUP(
                            ORDER BY
	                            IDCBT.BANK_CODE) Accontno,
	                            CASE
		                            WHEN LISTAGG(DISTINCT dmed.UW_STATUS, ', ') WITHIN GROUP (
	                            ORDER BY
		                            uwdtl.REQ_CODE ASC) = 'N' THEN NULL
		                            ELSE LISTAGG(DISTINCT uwdtl.DESCRIPTION, ', ') WITHIN GROUP (
	                            ORDER BY
		                            uwdtl.REQ_CODE ASC)
	                            END AS Requirements,
	                            SUM(idit.TOTAL_CONTRIBUTION_MODAL) Pendingduescontribution,
	                            CASE
		                            WHEN dss.STATUS_CODE IN (1, 9, 2) THEN NULL
		                            WHEN dss.STATUS_CODE IS NULL THEN NULL
		                            ELSE TO_CHAR(EXTRACT(YEAR FROM DH.ISSUE_DATE), '9999')
	                            END AS Certificateyear,
	                            (
	                            SELECT
		                            SUM(NVL(IPDT.RECEIVED_AMOUNT_ADHOC, 0))
	                            FROM
		                            IL_PR_DETAIL_T IPDT
	                            INNER JOIN IL_PR_HEADER_T ipht ON
		                            (IPDT.ORG_ID = IPHT.ORG_ID
			                            AND IPDT.BRANCH_ID = IPHT.BRANCH_ID
			                            AND IPDT.PR_MONTH = IPHT.PR_MONTH
			                            AND IPDT.PR_YEAR = IPHT.PR_YEAR
			                            AND IPDT.RECEIPT_NO = IPHT.RECEIPT_NO)
	                            WHERE
		                            ipdt.MASTER_REF_NO = DH.MASTER_REF_NO) Receivedtopupamount,
	                            DH.ADVANCE_AMOUNT CreditBalance,
	                            get_policy_cashvalue_f (DH.ORG_ID,
	                            DH.master_ref_no,
	                            1,
	                            TRUNC (sysdate)) Cashvalue,
	                            get_policy_cashvalue_f (DH.ORG_ID,
	                            DH.master_ref_no,
	                            2,
	                            TRUNC (sysdate)) TopupCashvalue,
	                            TO_CHAR(DH.DOC_DISPATCH_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') DispatchDate,
	                            DH.CONSIGNMENT_NO CNNO,
	                            DH.COVER_MULTIPLE CoverMultiple,
	                            TO_CHAR(DH.DOC_RECEIVE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') Documentdeliverydate,
	                            TO_CHAR(DH.RECEIVE_ACK_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') ReceiveacknowledgementDate,
	                            DH.ADVANCE_AMOUNT CreditBalanceRegular,
	                            DH.CANCEL_DATE PolicyCancellationDate,
	                            to_char(DH.COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') CommencementDate,
	                            DH.CNIC_NO MemberCNIC,
	                            DH.POLICY_TERM Contributionterm,
	                            DH.PAYMENT_TERM BenefitTerm,
	                            DH.TOPUP_AMOUNT TopUpContribution,
	                            CASE
		                            WHEN DH.PAYMENT_MODE = 'A' THEN 'ANNUALLY'
		                            WHEN DH.PAYMENT_MODE = 'H' THEN 'HALF YEARLY'
		                            WHEN DH.PAYMENT_MODE = 'M' THEN 'MONTHLY'
		                            WHEN DH.PAYMENT_MODE = 'Q' THEN 'QUATERLY'
		                            ELSE '-'
	                            END AS PremiumMode,
	                            DH.TOTAL_CONTRIBUTION_MODAL AS TotContribution,
	                            CASE
		                            WHEN 
                                                            DH.DOCUMENT_TYPE = 'Q' THEN NULL
		                            ELSE to_char(DH.ISSUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"')
	                            END IssuedDate,
	                            to_char(DH.DOB1, '" + DateFormats.DD_MON_YYYY_DASH + @"') DateofBirth,
	                            TO_CHAR(DH.CREATION_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') SubmissionDate,
	                            DH.SUM_COVERED_MODAL SumCovered,
	                            TO_CHAR(DH.NEXT_DUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') AS NextDueDate,
	                            TO_CHAR(DH.APPROVED_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') AS Approved_by_UND_Date,
	                            CASE
		                            WHEN dss.STATUS_CODE IN (1, 9, 2) THEN NULL
		                            WHEN dss.STATUS_CODE IS NULL THEN NULL
		                            ELSE TO_CHAR(ADD_MONTHS(DH.COMM_DATE, DH.POLICY_TERM * 12), '" + DateFormats.DD_MON_YYYY_DASH + @"' )
	                            END MaturityDate,
	                            IDCONTACTT.HOME_PHONE Telephone,
	                            IDCONTACTT.phone1 phone,
	                            IDCONTACTT.mobile_phone mobile,
	                            IDCONTACTT.EMAIL MailingAddress,
	                            GSPST.DESCRIPTION PRODUCT_TYPE,
	                            nvl(pers_info.first_name, '') || ' ' || (CASE
		                            WHEN nvl(pers_info.middle_name, '') IS NULL THEN ''
		                            ELSE pers_info.middle_name || ' '
	                            END) || nvl(pers_info.last_name, '') AS Certificateownername,
	                            nvl(pers_infos.first_name, '') || ' ' || (CASE
		                            WHEN nvl(pers_infos.middle_name, '') IS NULL THEN ''
		                            ELSE pers_infos.middle_name || ' '
	                            END) || nvl(pers_infos.last_name, '') AS LifeAssuredName,
	                            pers_infos.CNIC_NO CNICNo,
	                            pers_infos.FATHER_NAME FatherName,
	                            APBT.PARTNER_BRANCH_NAME Branchname,
	                            APGT.GROUP_NAME Groups,
	                            APRT.PARTNER_REGION_NAME RegionName,
	                            APAT.PARTNER_AREA_NAME Area,
	                            LISTAGG(DISTINCT xy.REASON_DESC, ', ') WITHIN GROUP (
                            ORDER BY
	                            XY.REASON_CODE) Notissuereason,
	                            IDST.DECISION_DESC,
	                            CASE
		                            WHEN dss.STATUS_CODE = '1'
		                            AND NVL(DH.LOCK_TAG, 'N') = 'Y'
		                            AND NVL(DH.SUBMIT_TAG, 'N') = 'Y'
		                            AND DH.DOCUMENT_TYPE = 'Q' THEN 'Submitted To Underwriter'
		                            WHEN dss.STATUS_DESC IS NULL THEN 'Not Submitted'
		                            ELSE dss.STATUS_DESC
	                            END AS Policystatus,
	                            DH.CONSIGNMENT_NO,
	                            r.Rider_Contribution,
	                            r.Rider_Benefit,
	                            r.Rider,
	                            DH.BASIC_CONTRIBUTION_MODAL Basic_Contribution,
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
		                            AND ipdt.MASTER_REF_NO = DH.MASTER_REF_NO
                            ) Receivedcontribution,
	                            nvl(DH.CONTRIBUTION_INDEX, 0) Contribution_Indexation,
	                            tidrss.SUM_ASSURED SUM_ASSURED,
	                            idit.BASIC_CONTRIBUTION_MODAL,
                                CH1.AGENT_NAME AS Initial_Agent,
                                CH1.AGENT_CODE AS Initial_Agent_Code,
	                            nvl(CH.first_name, '') || ' ' || (CASE
		                            WHEN nvl(CH.middle_name, '') IS NULL THEN ''
		                            ELSE CH.middle_name || ' '
	                            END) || nvl(CH.last_name, '') AS AGENT_NAME,
	                            CH.AGENT_CODE,
	                            APBT.BRANCH_MANUAL_CODE,
	                            nvl(r.Tot_Cont,0) + nvl(tidrss.TOTAL_CONTRIBUTION, 0) AS Annualizedcontribution   
                        FROM
	                        il_doc_header_t DH
                        LEFT OUTER JOIN IL_DOC_BENEFICIARY_T IDBT ON " + DocHeaderUtilityILAS.GetRelationWhere("DH", "IDBT") + @" 
                         LEFT OUTER JOIN glas_sub_product_setup_t GSPST ON DH.org_id = GSPST.org_id AND DH.main_product_code = GSPST.main_product_code AND DH.sub_product_code = GSPST.sub_product_code
                        LEFT OUTER JOIN IL_DOC_CLIENT_T IDCT ON " + DocHeaderUtilityILAS.GetRelationWhere("DH", "idct") + " AND DH.CLIENT_CODE=idct.CLIENT_CODE AND IDCT.ENTRY_TYPE = 'CL'" + @"
                        LEFT OUTER JOIN IL_DOC_CLIENT_T IDCTs ON " + DocHeaderUtilityILAS.GetRelationWhere("DH", "idcts") + @" AND IDCTs.ENTRY_TYPE = CASE WHEN " + DBSyntax.NVL + @"(DH.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END
                        LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T pers_info ON idcts.ORG_ID = pers_info.ORG_ID AND idcts.BRANCH_ID = pers_info.BRANCH_ID AND idcts.MAIN_PRODUCT_CODE = pers_info.MAIN_PRODUCT_CODE AND idcts.SUB_PRODUCT_CODE = pers_info.SUB_PRODUCT_CODE AND idcts.TAKAFUL_TYPE = pers_info.TAKAFUL_TYPE AND idcts.DOCUMENT_TYPE = pers_info.DOCUMENT_TYPE AND idcts.RECORD_TYPE = pers_info.RECORD_TYPE AND idcts.DOCUMENT_YEAR = pers_info.DOCUMENT_YEAR AND idcts.ISSUE_COUNT = pers_info.ISSUE_COUNT AND idcts.ENDORSEMENT_NO = pers_info.ENDORSEMENT_NO AND idcts.APPLICATION_ID = pers_info.APPLICATION_ID AND idcts.DOCUMENT_NO = pers_info.DOCUMENT_NO AND idcts.CLIENT_CODE = pers_info.CLIENT_CODE 
                        LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T pers_infos ON IDCT.ORG_ID = pers_infos.ORG_ID AND IDCT.BRANCH_ID = pers_infos.BRANCH_ID AND IDCT.MAIN_PRODUCT_CODE = pers_infos.MAIN_PRODUCT_CODE AND IDCT.SUB_PRODUCT_CODE = pers_infos.SUB_PRODUCT_CODE AND IDCT.TAKAFUL_TYPE = pers_infos.TAKAFUL_TYPE AND IDCT.DOCUMENT_TYPE = pers_infos.DOCUMENT_TYPE AND IDCT.RECORD_TYPE = pers_infos.RECORD_TYPE AND IDCT.DOCUMENT_YEAR = pers_infos.DOCUMENT_YEAR AND IDCT.ISSUE_COUNT = pers_infos.ISSUE_COUNT AND IDCT.ENDORSEMENT_NO = pers_infos.ENDORSEMENT_NO AND IDCT.APPLICATION_ID = pers_infos.APPLICATION_ID AND IDCT.DOCUMENT_NO = pers_infos.DOCUMENT_NO AND IDCT.CLIENT_CODE = pers_infos.CLIENT_CODE                        
                        
                        LEFT OUTER JOIN IL_DOC_CLIENT_BANK_T IDCBT ON IDCTS.ORG_ID=IDCBT.ORG_ID and IDCTS.BRANCH_ID=IDCBT.BRANCH_ID and IDCTS.MAIN_PRODUCT_CODE=IDCBT.MAIN_PRODUCT_CODE and IDCTS.SUB_PRODUCT_CODE=IDCBT.SUB_PRODUCT_CODE and IDCTS.TAKAFUL_TYPE=IDCBT.TAKAFUL_TYPE and IDCTS.DOCUMENT_TYPE=IDCBT.DOCUMENT_TYPE and IDCTS.RECORD_TYPE=IDCBT.RECORD_TYPE and IDCTS.DOCUMENT_YEAR=IDCBT.DOCUMENT_YEAR and IDCTS.ISSUE_COUNT=IDCBT.ISSUE_COUNT and IDCTS.ENDORSEMENT_NO=IDCBT.ENDORSEMENT_NO and IDCTS.APPLICATION_ID=IDCBT.APPLICATION_ID and IDCTS.DOCUMENT_NO=IDCBT.DOCUMENT_NO AND IDCTS.CLIENT_CODE = IDCBT.CLIENT_CODE
                        
                        LEFT OUTER JOIN il_doc_contact_t IDCONTACTT ON (" + DocHeaderUtilityILAS.GetRelationWhere("DH", "IDCONTACTT") + " AND DH.CLIENT_CODE=IDCONTACTT.CLIENT_CODE )	" + @"
                        LEFT OUTER JOIN AM_CHANNEL_MODEL_T MOD ON (DH.ORG_ID = MOD.ORG_ID AND DH.CHANNEL_ID = MOD.CHANNEL_ID AND DH.MODEL_ID = MOD.MODEL_ID)
                        LEFT OUTER JOIN AM_PARTNER_T amt ON (DH.ORG_ID = amt.ORG_ID AND DH.partner_id = amt.partner_id)
                        LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (DH.ORG_ID = apbt.ORG_ID AND DH.partner_id = apbt.partner_id AND DH.PARTNER_BRANCH_ID = APBT.PARTNER_BRANCH_ID)
                        LEFT OUTER JOIN AM_PARTNER_GROUP_T APGT ON (apbt.ORG_ID = APGT.ORG_ID AND apbt.PARTNER_ID = APGT.PARTNER_ID AND apbt.GROUP_ID = APGT.PARTNER_GROUP_ID)
                        LEFT OUTER JOIN AM_PARTNER_REGION_T APRT ON (apbt.ORG_ID = APRT.ORG_ID AND apbt.PARTNER_ID = APRT.PARTNER_ID AND apbt.GROUP_ID = APRT.PARTNER_GROUP_ID AND apbt.REGION_ID = APRT.PARTNER_REGION_ID)
                        LEFT OUTER JOIN AM_PARTNER_AREA_T APAT ON (apbt.ORG_ID = APAT.ORG_ID AND apbt.PARTNER_ID = APAT.PARTNER_ID AND apbt.GROUP_ID = APAT.PARTNER_GROUP_ID AND apbt.REGION_ID = APAT.PARTNER_REGION_ID AND apbt.AREA_ID = APAT.PARTNER_AREA_ID)		

                        LEFT OUTER JOIN min_installment iditm ON
	                                                (DH.ORG_ID = iditm.ORG_ID
		                                                AND DH.BRANCH_ID = iditm.BRANCH_ID
		                                                AND DH.MAIN_PRODUCT_CODE = iditm.MAIN_PRODUCT_CODE
		                                                AND DH.SUB_PRODUCT_CODE = iditm.SUB_PRODUCT_CODE
		                                                AND DH.TAKAFUL_TYPE = iditm.TAKAFUL_TYPE
		                                                AND DH.DOCUMENT_TYPE = iditm.DOCUMENT_TYPE
		                                                AND DH.RECORD_TYPE = iditm.RECORD_TYPE
		                                                AND DH.DOCUMENT_YEAR = iditm.DOCUMENT_YEAR
		                                                AND DH.ISSUE_COUNT = iditm.ISSUE_COUNT
		                                                AND DH.ENDORSEMENT_NO = iditm.ENDORSEMENT_NO
		                                                AND DH.APPLICATION_ID = iditm.APPLICATION_ID
		                                                AND DH.DOCUMENT_NO = iditm.DOCUMENT_NO)
                        LEFT OUTER JOIN IL_DOC_INSTALLMENTS_ALLOC_T idit ON
	                                                (iditm.ORG_ID = idit.ORG_ID
		                                                AND iditm.BRANCH_ID = idit.BRANCH_ID
		                                                AND iditm.MAIN_PRODUCT_CODE = idit.MAIN_PRODUCT_CODE
		                                                AND iditm.SUB_PRODUCT_CODE = idit.SUB_PRODUCT_CODE
		                                                AND iditm.TAKAFUL_TYPE = idit.TAKAFUL_TYPE
		                                                AND iditm.DOCUMENT_TYPE = idit.DOCUMENT_TYPE
		                                                AND iditm.RECORD_TYPE = idit.RECORD_TYPE
		                                                AND iditm.DOCUMENT_YEAR = idit.DOCUMENT_YEAR
		                                                AND iditm.ISSUE_COUNT = idit.ISSUE_COUNT
		                                                AND iditm.ENDORSEMENT_NO = idit.ENDORSEMENT_NO
		                                                AND iditm.APPLICATION_ID = idit.APPLICATION_ID
		                                                AND iditm.DOCUMENT_NO = idit.DOCUMENT_NO
		                                                AND iditm.Installment_no = idit.Installment_no)
                        LEFT OUTER JOIN IL_DOC_INSTALLMENTS_ALLOC_T idit1 ON (" + DocHeaderUtilityILAS.GetRelationWhere("DH", "idit1") + " AND idit1.Installment_no=idit.Installment_no -1 )" + @"
                        LEFT OUTER JOIN TK_ILL_DOC_UNDWT_REASONS xy ON (" + DocHeaderUtilityILAS.GetRelationWhere("DH", "xy") + ")" + @"
                        LEFT OUTER JOIN IL_DECISION_SETUP_T idst ON (DH.org_id = IDST.ORG_ID AND DH.UNDWT_DECISION = IDST.DECISION_CODE )
                        LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON (DH.ORG_ID = dss.ORG_ID AND DH.undwt_status = dss.STATUS_CODE)
                        LEFT OUTER JOIN TK_ILL_DOC_FUNDS TIDF ON (" + DocHeaderUtilityILAS.GetRelationWhere("DH", "TIDF") + ")" + @"
                        LEFT OUTER JOIN fund_setup_t FF ON TIDF.ORG_ID = FF.ORG_ID AND TIDF.FUND_CODE=FF.FUND_CODE
                        LEFT OUTER JOIN IL_DOC_MED_DTL_T dmed ON (" + DocHeaderUtilityILAS.GetRelationWhere("DH", "dmed") + ")" + @"
                        LEFT OUTER JOIN GLAS_UNDWT_REQ_SETUP_T uwhd ON (dmed.ORG_ID = uwhd.ORG_ID AND dmed.REQ_TYPE_CODE = uwhd.REQ_TYPE_CODE AND dmed.UW_CODE =uwhd.REQ_CODE)
                        LEFT OUTER JOIN GLAS_UNDWT_REQ_DTL_SETUP_T uwdtl ON uwhd.ORG_ID = uwdtl.ORG_ID AND uwhd.REQ_CODE = uwdtl.REQ_CODE
                        LEFT OUTER JOIN IL_DOC_UW_COMMENTS_T IDUCT ON (" + DocHeaderUtilityILAS.GetRelationWhere("DH", "IDUCT") + ") " + @"
		                LEFT OUTER JOIN GLAS_SUB_PROD_BENEFIT_MAP_T gbstm ON   DH.ORG_ID = gbstm.ORG_ID AND DH.MAIN_PRODUCT_CODE = gbstm.MAIN_PRODUCT_CODE AND DH.SUB_PRODUCT_CODE = gbstm.SUB_PRODUCT_CODE and gbstm.MAPPING_TYPE='B'
                        LEFT OUTER JOIN riders R ON
	                                    (R.ORG_ID = DH.ORG_ID
		                                    AND R.BRANCH_ID = DH.BRANCH_ID
		                                    AND R.MAIN_PRODUCT_CODE = DH.MAIN_PRODUCT_CODE
		                                    AND R.SUB_PRODUCT_CODE = DH.SUB_PRODUCT_CODE
		                                    AND R.TAKAFUL_TYPE = DH.TAKAFUL_TYPE
		                                    AND R.DOCUMENT_TYPE = DH.DOCUMENT_TYPE
		                                    AND R.RECORD_TYPE = DH.RECORD_TYPE
		                                    AND R.DOCUMENT_YEAR = DH.DOCUMENT_YEAR
		                                    AND R.ISSUE_COUNT = DH.ISSUE_COUNT
		                                    AND R.ENDORSEMENT_NO = DH.ENDORSEMENT_NO
		                                    AND R.APPLICATION_ID = DH.APPLICATION_ID
		                                    AND R.DOCUMENT_NO = DH.DOCUMENT_NO )
                        LEFT OUTER JOIN TK_ILL_DOC_RIDERS tidrss ON (" + DocHeaderUtilityILAS.GetRelationWhere("DH", "tidrss") + " AND tidrss.BENEFIT_CODE = gbstm.BENEFIT_CODE ) " + @"
		                LEFT OUTER JOIN am_agent_t ch ON (DH.ORG_ID = ch.ORG_ID AND DH.AGENT_ID = ch.AGENT_ID)
                        LEFT OUTER JOIN IL_DOC_ALLOC_DTL_COMM_T DCC ON
	                                (DH.ORG_ID = DCC.ORG_ID
		                                AND DH.BRANCH_ID = DCC.BRANCH_ID
		                                AND DH.MAIN_PRODUCT_CODE = DCC.MAIN_PRODUCT_CODE
		                                AND DH.SUB_PRODUCT_CODE = DCC.SUB_PRODUCT_CODE
		                                AND DH.TAKAFUL_TYPE = DCC.TAKAFUL_TYPE
		                                AND DH.DOCUMENT_TYPE = DCC.DOCUMENT_TYPE
		                                AND DH.RECORD_TYPE = DCC.RECORD_TYPE
		                                AND DH.DOCUMENT_YEAR = DCC.DOCUMENT_YEAR
		                                AND DH.ISSUE_COUNT = DCC.ISSUE_COUNT
		                                AND DH.ENDORSEMENT_NO = DCC.ENDORSEMENT_NO
		                                AND DH.APPLICATION_ID = DCC.APPLICATION_ID
		                                AND DH.DOCUMENT_NO = DCC.DOCUMENT_NO
		                                AND DCC.AGENCY_TYPE = 'P'
		                                AND DCC.INSTALLMENT_NO = 1)
                                LEFT OUTER JOIN am_agent_t ch1 ON
	                                (DCC.ORG_ID = ch1.ORG_ID
		                                AND DCC.AGENT_ID = ch1.AGENT_ID)
                        LEFT OUTER JOIN  AM_PARTNER_T AMT5 ON
	                                        (DH.ORG_ID = amt5.ORG_ID
	                                        AND AMT5.IS_PARTNER=0)  
                        LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt5 ON
	                                        (amt5.ORG_ID = apbt5.ORG_ID
	                                        AND amt5.partner_id = apbt5.partner_id
	                                        AND APBT5.PARTNER_BRANCH_ID=APBT.AGENCY_BRANCH_ID)	                                        
                        LEFT OUTER JOIN AM_PARTNER_REGION_T APRT5 ON
	                                        (apbt5.ORG_ID = APRT5.ORG_ID
		                                        AND apbt5.PARTNER_ID = APRT5.PARTNER_ID
		                                        AND apbt5.GROUP_ID = APRT5.PARTNER_GROUP_ID
		                                        AND apbt5.REGION_ID = APRT5.PARTNER_REGION_ID)";
            // The base WHERE must come first because it supplies the WHERE keyword. It must also
            // come right after the final join, since the joins above end the string with no clause
            // of their own.
            query += l_str_strrptname;
            // This is appended after the base WHERE because the fragment begins with "and". If the
            // date range was not given, it is a single space and changes nothing.
            query += l_str_issues_date;
            // The locked-documents fragment comes last among the filters, before GROUP BY. When
            // ExludeLocked is not "Y" it contributes only a space.
            query += l_str_locked;
            // Every non-aggregated column or expression input used in the SELECT must appear in
            // this list, or Oracle rejects the statement. A new plain column added to the outer
            // SELECT has to be added here as well. Some columns are listed more than once, which
            // Oracle accepts. Results are sorted by master reference number, which is the
            // ProposalNo column.
            query += @" GROUP BY DH.BANK_REPRESENTATIVE_CODE,DH.BANK_REPRESENTATIVE_NAME,DH.APPROVED_DATE, APRT5.PARTNER_REGION_NAME,tidrss.TOTAL_CONTRIBUTION,idit1.TOTAL_CONTRIBUTION_MODAL,DH.GENDER1,pers_info.AGE,DH.LOCK_TAG,DH.MODEL_ID,DH.CHANNEL_ID,DH.PARTNER_ID, dh.agent_id,tidrss.SUM_ASSURED,DH.ORG_ID,DH.AGENT_ID,DH.CHANNEL_ID,DH.PARTNER_ID,DH.MODEL_ID,DH.AGENT_ID,dh.MODEL_ID,dh.CHANNEL_ID,dh.NET_CONTRIBUTION,APBT.BRANCH_MANUAL_CODE,CH1.AGENT_NAME,CH1.AGENT_CODE,CH.AGENT_CODE,CH.first_name,CH.middle_name,CH.last_name,DH.CONSIGNMENT_NO,DH.SUBMIT_TAG,DH.CONTRIBUTION_INDEX,DH.BASIC_CONTRIBUTION, DH.LOCK_DATE,DH.FIRST_SUBMISSION_DATE,DH.DOC_RECEIVE_DATE,DH.RECEIVE_ACK_DATE,dss.STATUS_CODE,DH.ORG_ID,DH.master_ref_no,amt.PARTNER_NAME,DH.ISSUE_DATE,idit.INSTALLMENT_NO,idit.BASIC_CONTRIBUTION_MODAL,idit.POST_DATE,idit.DUE_DATE,DH.INITIAL_TOPUP,DH.SUM_COVERED,DH.TOPUP_AMOUNT,DH.CREATION_DATE,DH.DOB1,DH.TOTAL_CONTRIBUTION_MODAL,DH.BASIC_CONTRIBUTION_MODAL,DH.PAYMENT_MODE,DH.PAYMENT_TERM,DH.POLICY_TERM,DH.CNIC_NO,DH.COMM_DATE,DH.CANCEL_DATE,DH.ADVANCE_AMOUNT,DH.DOC_RECEIVE_DATE,DH.DOC_DISPATCH_DATE,DH.COVER_MULTIPLE,DH.CONSIGNMENT_NO,DH.NEXT_DUE_DATE,DH.SUM_COVERED_MODAL,IDCONTACTT.EMAIL,IDCONTACTT.mobile_phone,IDCONTACTT.phone1,IDCONTACTT.HOME_PHONE,GSPST.DESCRIPTION,pers_infos.CNIC_NO,pers_info.first_name,pers_info.middle_name,pers_infos.FATHER_NAME,pers_info.last_name,APBT.PARTNER_ID,APBT.PARTNER_BRANCH_NAME,APGT.GROUP_NAME,APRT.PARTNER_REGION_NAME,APAT.PARTNER_AREA_NAME,IDST.DECISION_DESC,dss.STATUS_DESC,DH.BRANCH_ID,DH.MAIN_PRODUCT_CODE,DH.SUB_PRODUCT_CODE,DH.TAKAFUL_TYPE,DH.DOCUMENT_TYPE,DH.RECORD_TYPE,DH.DOCUMENT_YEAR,DH.ISSUE_COUNT,DH.ENDORSEMENT_NO,DH.APPLICATION_ID,DH.DOCUMENT_NO,idit1.POST_DATE,idit1.INSTALLMENT_NO,idit.DUE_DATE,pers_infos.last_name,pers_infos.middle_name,pers_infos.first_name,r.Rider_Contribution,r.Rider_Benefit,r.Rider,r.Tot_Cont ORDER BY DH.master_ref_no ";

            // The assembled text is returned as is, with nothing cached or executed. Each call
            // rebuilds it from the model, so two calls with the same model produce identical SQL.
            return query;

        }

    }
}
