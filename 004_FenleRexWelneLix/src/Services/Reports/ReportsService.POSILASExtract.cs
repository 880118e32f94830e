/*
 * Builds one Oracle SQL report query over insurance document headers and returns its result as a
 * DataTable. The method reads the filters from the model and turns the optional partner, status
 * and date-column choices into SQL fragments. It splices those fragments, the organisation id and
 * the date range into a single query text, then runs it with DB.ExecuteQuery. Two CTEs in the
 * query compute per-document values first: the earliest unposted installment end date, and rider
 * contribution totals with a joined benefit list. The main SELECT joins these to client, bank,
 * address, contact, beneficiary, partner and product data.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using FenleRex.WelneLix.Models;
using FenleRex.DordaTia.Utils;


namespace FenleRex.WelneLix.Services.Reports
{
    public partial class ReportsService
    {
        /// <summary>
        /// Returns the DataTable exactly as DB.ExecuteQuery produces it, with no further
        /// processing. OrgId is applied in three places: the Rider CTE, the relation lookup
        /// subquery and the main WHERE clause.
        /// </summary>
        public DataTable GetPOSDataILASExtract(CommonParamsDataModel model)
        {
            // org_id is an int, so its text is only digits and possibly a leading minus sign. It
            // is placed unquoted in the Rider CTE and the main WHERE, and quoted in the relation
            // subquery.
            int org_id = model.OrgId;
            int PartnerId = model.PartnerId;
            string DateType = model.DateType;
            string StatusType = model.StatusType;
            // All three fragments start empty. An empty partner or status fragment leaves that
            // filter out of the query.
            string DateWhere = "";
            string StatusTypeWhere = "";
            string PartnerWhere = "";

            // A PartnerId of zero means every partner is included. Otherwise, for example, 7
            // appends " and amt.Partner_ID = '7'", which filters on the left-joined partner row.
            if (PartnerId != 0)
            {
                PartnerWhere += " and amt.Partner_ID = '" + PartnerId.ToString() + "'";
            }
            // Only a name that starts with a letter or underscore and continues with letters,
            // digits or underscores is spliced in as a column of a. For example, "ISSUE_DATE"
            // gives " nvl(a.ISSUE_DATE, a.PROPOSAL_DATE)", so rows where the chosen column is null
            // are dated by PROPOSAL_DATE. A value such as "ISSUE_DATE x" fails the pattern and
            // adds nothing.
            if (DateType != null && Regex.IsMatch(DateType, "^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                DateWhere += " nvl(a." + DateType + ", a.PROPOSAL_DATE)";
            }
            // Only "Y", "N" and "A" add a status filter; any other value, including null, adds
            // none. Each fragment begins with "and" because it is appended directly after the
            // CORRESPONDENCE_TAG condition.
            if (StatusType == "Y")
            {
                StatusTypeWhere += " and a.DOCUMENT_TYPE = 'P' ";
            }
            else if (StatusType == "N")
            {
                // nvl treats a null CONVERT_TAG as 'N', so rows with no tag are kept. Only rows
                // explicitly tagged 'Y' are excluded.
                StatusTypeWhere += " and a.DOCUMENT_TYPE = 'Q' AND nvl(a.CONVERT_TAG ,'N') <> 'Y'";
            }
            else if (StatusType == "A")
            {
                // This option applies no DOCUMENT_TYPE limit and only drops rows whose CONVERT_TAG
                // is 'Y'.
                StatusTypeWhere += " and nvl(a.CONVERT_TAG ,'N') <> 'Y' ";
            }
            // Concatenating with "" turns a null into an empty string before the Replace call.
            // Doubling single quotes keeps the value inside its SQL literal, so O'X becomes O''X.
            // TO_DATE later reads these values with the DD-MON-YYYY mask: a two-digit day, an
            // abbreviated month name and a four-digit year, separated by hyphens.
            string DateFrom = (model.DateFrom + "").Replace("'", "''");
            string DateTo = (model.DateTo + "").Replace("'", "''");
            // NextDueDates takes, per ORG_ID and DOCUMENT_NO, the smallest PERIOD_END_DATE among
            // installments whose POSTING_TAG is not 'Y', with null counted as unposted. Rider
            // joins headers to their riders, benefit descriptions and mapping rows of type 'R'.
            // Because SPBM is an inner join on rider columns, a header without a mapped rider
            // yields no Rider row. Each group gives TotCont, the summed contributions with null
            // counted as zero, and BENEFIT_Riders, text like "DescA (12.5), DescB (3)" ordered by
            // BENEFIT_CODE. Only endorsement 0, uncancelled headers with a DOC_REFERENCE_KEY are
            // used.
            string SqlQuery = @" WITH NextDueDates AS (
                    SELECT
                        ORG_ID,
                        DOCUMENT_NO,
                        MIN(PERIOD_END_DATE) AS NEXT_DUE_DATE
                    FROM
                        IL_DOC_INSTALLMENTS_T
                    WHERE
                        NVL(POSTING_TAG, 'N') <> 'Y'
                    GROUP BY
                        ORG_ID,
                        DOCUMENT_NO
                ),
                Rider AS (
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
	        Sum(nvl(riderss.CONTRIBUTION, 0)) AS TotCont,
	        LISTAGG( gbst.BENEFIT_DESC || '' || ' (' || (riderss.CONTRIBUTION) || ')' , ', ') 
                WITHIN GROUP (
        ORDER BY
	        riderss.BENEFIT_CODE) AS BENEFIT_Riders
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
	        AND a.ORG_ID = " + org_id.ToString() + @"
	        AND a.ENDORSEMENT_NO = 0
		    AND a.CANCEL_TAG IS NULL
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

                )
                SELECT
                    DISTINCT
                    CASE
		                WHEN A.DOCUMENT_TYPE = 'Q' THEN a.Master_ref_No
		                WHEN INSTR(a.BASE_DOC_NO, '-') > 0 THEN SUBSTR(a.BASE_DOC_NO, 1, INSTR(a.BASE_DOC_NO, '-') - 1)
		                ELSE a.BASE_DOC_NO
	                END AS Proposal,
                    CASE
		                WHEN A.DOCUMENT_TYPE = 'P' THEN A.DOC_REFERENCE_NO
		                ELSE A.CONVERTED_POLICY_NO
	                END AS Policy,
                    a.CLIENT_CODE AS CLIENT_CODE,
                    (a.NAME1 ||' '|| a.MIDDLE_NAME1 ||' '|| a.LAST_NAME1) AS CUSTOMER_NAME,
                    TO_CHAR(a.DOB1, 'DD-MON-YYYY') AS CUSTOMER_DOB,
                    a.AGE1 AS CUSTOMER_AGE,
                    a.CNIC_NO AS CNIC,
                    g.ACCOUNT_NO AS ACCOUNT_NO,
                    cont.OFFICE_PHONE AS Office_No,
                    cont.HOME_PHONE AS Residence_No,
                    CASE
                        WHEN ad.current_address = 'Y' THEN ad.current_address_desc
                        ELSE ad.address_description
                    END AS AddressA,
                    CASE
                        WHEN ad.current_address = 'N' THEN ad.current_address_desc
                        ELSE ad.address_description
                    END AS AddressB,
                    cont.MOBILE_PHONE as Mobile_No,
                    LISTAGG( b.BENEFICIARY_NAME, ', ') WITHIN GROUP (
                    ORDER BY
	                    b.BENEFICIARY_CODE) AS Beneficiary,
	                    LISTAGG( nob3.DESCRIPTION, ', ') WITHIN GROUP (
                    ORDER BY
	                    b.BENEFICIARY_CODE) AS RELATION_To_Customer,
	                    LISTAGG( b.CNIC_NO, ', ') WITHIN GROUP (
                    ORDER BY
	                    b.BENEFICIARY_CODE) AS CNIC_B_FormNo_of_beneficiary,
                    dss.STATUS_DESC AS Status,
                    TO_CHAR(a.ISSUE_DATE, 'DD-MON-YYYY') AS ISSUE_DATE,
                    TO_CHAR(a.COMM_DATE, 'DD-MON-YYYY') AS COMNC_DATE,
                    TO_CHAR(nd.NEXT_DUE_DATE, 'DD-MON-YYYY') AS NEXTDUEDATES,
                    a.BANK_REF_NO AS PROPOSAL_REF,
                    a.CURRENCY_CODE AS PAYMENT_REF,
                    CASE
                        WHEN a.PAYMENT_MODE = 'A' THEN 'Annually'
                        WHEN a.PAYMENT_MODE = 'H' THEN 'Half Yearly'
                        WHEN a.PAYMENT_MODE = 'Q' THEN 'Quarterly'
                        WHEN a.PAYMENT_MODE = 'M' THEN 'Monthly'
                        ELSE ''
                    END AS PayFreq,
                    apbt.branch_manual_code AS Branch_Code,
                    CASE
                        WHEN GB.ABBREVIATION IS NOT NULL THEN GB.ABBREVIATION || '-' || APBT.PARTNER_BRANCH_NAME
                        ELSE apbt.PARTNER_BRANCH_NAME
                    END AS Colct_Branch,
                    GB.ABBREVIATION AS BANK_NAME,
                    NULL AS FirstYearComm,
                    sp.DESCRIPTION AS PROD,
                    Rct.BENEFIT_Riders AS Riders_Detail,
                    a.POLICY_TERM AS BnftTerm,
                    a.PAYMENT_TERM AS PayTerm,
                    a.SUM_COVERED AS Prod_SmAsurd,
                    a.BASIC_CONTRIBUTION_MODAL AS Basic_Premium,
                    NVL(Rct.TotCont, 0) AS Rider_Premium,
                    a.BASIC_CONTRIBUTION_MODAL + NVL(Rct.TotCont, 0) AS Modal_Premium,
                    NVL('0.00', Rct.TotCont) AS CREDIT_BALANCE
                FROM
                    IL_DOC_HEADER_T a
                LEFT OUTER JOIN Rider Rct ON
	            (Rct.ORG_ID = a.ORG_ID
		            AND Rct.BRANCH_ID = a.BRANCH_ID
		            AND Rct.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE
		            AND Rct.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE
		            AND Rct.TAKAFUL_TYPE = a.TAKAFUL_TYPE
		            AND Rct.DOCUMENT_TYPE = a.DOCUMENT_TYPE
		            AND Rct.RECORD_TYPE = a.RECORD_TYPE
		            AND Rct.DOCUMENT_YEAR = a.DOCUMENT_YEAR
		            AND Rct.ISSUE_COUNT = a.ISSUE_COUNT
		            AND Rct.ENDORSEMENT_NO = a.ENDORSEMENT_NO
		            AND Rct.APPLICATION_ID = a.APPLICATION_ID
		            AND Rct.DOCUMENT_NO = a.DOCUMENT_NO )
                LEFT JOIN IL_DOC_CLIENT_BANK_T g ON
	                (
    		                a.ORG_ID = g.ORG_ID
		                AND a.BRANCH_ID = g.BRANCH_ID
		                AND a.MAIN_PRODUCT_CODE = g.MAIN_PRODUCT_CODE
		                AND a.SUB_PRODUCT_CODE = g.SUB_PRODUCT_CODE
		                AND a.TAKAFUL_TYPE = g.TAKAFUL_TYPE
		                AND a.DOCUMENT_TYPE = g.DOCUMENT_TYPE
		                AND a.DOCUMENT_NO = g.DOCUMENT_NO
		                AND a.RECORD_TYPE = g.RECORD_TYPE
		                AND a.DOCUMENT_YEAR = g.DOCUMENT_YEAR
		                AND a.ISSUE_COUNT = g.ISSUE_COUNT
		                AND a.ENDORSEMENT_NO = g.ENDORSEMENT_NO
		                AND a.APPLICATION_ID = g.APPLICATION_ID
		                AND a.CLIENT_CODE = g.CLIENT_CODE
                )
                LEFT JOIN GL_BANK_SETUP_T GB ON
	                g.ORG_ID = GB.ORG_ID
	                AND g.BANK_CODE = GB.BANK_CODE
                LEFT JOIN IL_DOC_ADDRESS_T ad ON
	                (a.ORG_ID = ad.ORG_ID
		                AND a.BRANCH_ID = ad.BRANCH_ID
		                AND a.MAIN_PRODUCT_CODE = ad.MAIN_PRODUCT_CODE
		                AND a.SUB_PRODUCT_CODE = ad.SUB_PRODUCT_CODE
		                AND a.TAKAFUL_TYPE = ad.TAKAFUL_TYPE
		                AND a.DOCUMENT_TYPE = ad.DOCUMENT_TYPE
		                AND a.DOCUMENT_NO = ad.DOCUMENT_NO
		                AND a.RECORD_TYPE = ad.RECORD_TYPE
		                AND a.DOCUMENT_YEAR = ad.DOCUMENT_YEAR
		                AND a.ISSUE_COUNT = ad.ISSUE_COUNT
		                AND a.ENDORSEMENT_NO = ad.ENDORSEMENT_NO
		                AND a.APPLICATION_ID = ad.APPLICATION_ID
		                AND a.CLIENT_CODE = ad.CLIENT_CODE)
                LEFT JOIN IL_DOC_CONTACT_T cont ON
	                a.ORG_ID = cont.ORG_ID
	                AND a.BRANCH_ID = cont.BRANCH_ID
	                AND a.MAIN_PRODUCT_CODE = cont.MAIN_PRODUCT_CODE
	                AND a.SUB_PRODUCT_CODE = cont.SUB_PRODUCT_CODE
	                AND a.TAKAFUL_TYPE = cont.TAKAFUL_TYPE
	                AND a.DOCUMENT_TYPE = cont.DOCUMENT_TYPE
	                AND a.DOCUMENT_NO = cont.DOCUMENT_NO
	                AND a.RECORD_TYPE = cont.RECORD_TYPE
	                AND a.DOCUMENT_YEAR = cont.DOCUMENT_YEAR
	                AND a.ISSUE_COUNT = cont.ISSUE_COUNT
	                AND a.ENDORSEMENT_NO = cont.ENDORSEMENT_NO
	                AND a.APPLICATION_ID = cont.APPLICATION_ID
	                AND cont.CLIENT_CODE = a.CLIENT_CODE
                LEFT OUTER JOIN IL_DOC_BENEFICIARY_T b ON
		                a.ORG_ID = b.ORG_ID
	                AND a.BRANCH_ID = b.BRANCH_ID
	                AND a.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE
	                AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE
	                AND a.TAKAFUL_TYPE = b.TAKAFUL_TYPE
	                AND a.DOCUMENT_TYPE = b.DOCUMENT_TYPE
	                AND a.DOCUMENT_NO = b.DOCUMENT_NO
	                AND a.RECORD_TYPE = b.RECORD_TYPE
	                AND a.DOCUMENT_YEAR = b.DOCUMENT_YEAR
	                AND a.ISSUE_COUNT = b.ISSUE_COUNT
	                AND a.ENDORSEMENT_NO = b.ENDORSEMENT_NO
	                AND a.APPLICATION_ID = b.APPLICATION_ID
                LEFT JOIN (
	                SELECT
		                e.APPLICATION_ID,
		                e.ORG_ID,
		                ABBREVIATION,
		                DESCRIPTION
	                FROM
		                GEN_PARAM_SETUPHD_T e,
		                GEN_PARAM_SETUP_DTL_T f
	                WHERE
		                e.ORG_ID = f.ORG_ID
		                AND e.APPLICATION_ID = f.APPLICATION_ID
		                AND e.SETUP_ID = f.SETUP_ID
		                AND e.SETUP_NAME = 'RELATION'
		                AND e.Org_id = '" + org_id.ToString() + @"') nob3 ON
		                (nob3.ORG_ID = b.org_id
		                AND nob3.ABBREVIATION = b.RELATION_CODE
		                )
                LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON
	                (a.ORG_ID = dss.ORG_ID
		                AND a.UNDWT_STATUS = dss.STATUS_CODE)
                LEFT OUTER JOIN NextDueDates nd ON
	                a.ORG_ID = nd.ORG_ID
	                AND
	                a.DOCUMENT_NO = nd.DOCUMENT_NO
                LEFT JOIN TK_ILLUSTRATIONHD_POS ILP ON
	                (a.BASE_DOC_NO_KEY = ILP.org_id || ',' || ILP.branch_id || ',' || ILP.main_product_code || ',' || ILP.sub_product_code || ',' || ILP.document_year || ',' || ILP.issue_count || ',' || ILP.application_id || ',' || ILP.document_no)
                LEFT JOIN AM_PARTNER_T amt ON
	                a.ORG_ID = amt.ORG_ID
	                AND a.PARTNER_ID = amt.PARTNER_ID
                LEFT JOIN AM_PARTNER_BRANCHES_T apbt ON
	                a.ORG_ID = apbt.ORG_ID
	                AND a.PARTNER_ID = apbt.PARTNER_ID
	                AND a.PARTNER_BRANCH_ID = apbt.PARTNER_BRANCH_ID
                LEFT JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON
	                sp.org_id = a.ORG_ID
	                AND sp.APPLICATION_ID = a.application_id
	                AND sp.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE
	                AND sp.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE
                WHERE
                    amt.ORG_ID = " + org_id.ToString() + @"
                    and ad.CORRESPONDENCE_TAG = 'Y'" + PartnerWhere + StatusTypeWhere + @"
	                AND a.ENDORSEMENT_NO = 0
	                AND NVL(a.REVISED_TAG, 'N') <> 'Y'
	                AND a.ISSUE_COUNT = (
	                SELECT
		                MAX(DH1.ISSUE_COUNT)
	                FROM
		                IL_DOC_HEADER_T DH1
	                WHERE
		                DH1.MASTER_REF_NO = a.MASTER_REF_NO
		                AND DH1.document_type = a.document_type
                    )
                    AND TRUNC(" + DateWhere + ") BETWEEN TO_DATE('" + DateFrom +"', 'DD-MON-YYYY') AND TO_DATE('" + DateTo + @"', 'DD-MON-YYYY')
                GROUP BY
	                a.MASTER_REF_NO,
	                a.CONVERTED_POLICY_NO,
	                a.CLIENT_CODE,
	                a.NAME1,
	                a.MIDDLE_NAME1,
	                a.LAST_NAME1,
	                apbt.branch_manual_code,
	                a.DOB1,
	                a.AGE1,
	                a.CNIC_NO,
	                g.ACCOUNT_NO,
	                cont.OFFICE_PHONE,
	                cont.HOME_PHONE,
	                CASE
		                WHEN ad.current_address = 'Y' THEN ad.current_address_desc
		                ELSE ad.address_description
	                END,
	                CASE
		                WHEN ad.current_address = 'N' THEN ad.current_address_desc
		                ELSE ad.address_description
	                END,
	                cont.MOBILE_PHONE,
	                dss.STATUS_DESC,
	                a.ISSUE_DATE,
	                ad.current_address,
	                ad.current_address_desc,
	                ad.address_description,
	                a.COMM_DATE,
	                nd.NEXT_DUE_DATE,
	                a.BANK_REF_NO,
	                a.PAYMENT_MODE,
	                amt.BRANCH_CODE,
	                APBT.PARTNER_BRANCH_NAME,
	                GB.ABBREVIATION,
	                sp.DESCRIPTION,
	                a.DOCUMENT_NO,
	                a.PAYMENT_TERM,
	                a.POLICY_TERM,
	                a.SUM_COVERED,
	                a.BASIC_CONTRIBUTION_MODAL,
	                Rct.BENEFIT_Riders,
	                Rct.TotCont,a.CURRENCY_CODE,A.DOCUMENT_TYPE,a.BASE_DOC_NO,A.DOC_REFERENCE_NO
                ORDER BY
	                Proposal
             ";
            // Row selection: the conditions on amt.ORG_ID and ad.CORRESPONDENCE_TAG in WHERE
            // discard headers with no matching partner or correspondence address, even though
            // those are left joins. The ISSUE_COUNT subquery keeps only the highest issue for each
            // MASTER_REF_NO and document type, so older issues disappear. TRUNC removes the time
            // of day, so a row stamped late on the DateTo day still falls inside the inclusive
            // BETWEEN. GROUP BY is needed for the three beneficiary LISTAGG columns. All three are
            // ordered by BENEFICIARY_CODE, so their entries line up by position. DISTINCT then
            // removes identical rows, and the result is sorted by Proposal.
            DataTable dt = DB.ExecuteQuery(SqlQuery);
            // Derived columns: Proposal is Master_ref_No for DOCUMENT_TYPE 'Q'; otherwise it is
            // BASE_DOC_NO cut before its first hyphen, so "AB12-3" becomes "AB12". Policy is
            // DOC_REFERENCE_NO for type 'P', else CONVERTED_POLICY_NO. AddressA and AddressB pick
            // opposite fields depending on current_address. PayFreq maps A, H, Q and M to words
            // and anything else to empty text. Modal_Premium adds the basic contribution to the
            // rider total, so 1000 plus 250 gives 1250, and a header without riders gives 1000.
            // Colct_Branch prefixes the bank abbreviation and a hyphen when one exists.
            return dt;
        }
    }

}
