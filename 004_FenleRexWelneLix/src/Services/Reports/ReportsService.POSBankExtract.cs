/*
 * Builds one Oracle query for the bancassurance point-of-sale extract from a
 * CommonParamsDataModel, runs it through DB.ExecuteQuery and returns the raw DataTable. First the
 * model values are copied into locals. Then PartnerId, DateType and StatusType are each turned
 * into a SQL fragment, which stays empty when it does not apply, and the two dates are
 * quote-escaped. The fragments must be complete before DataQuery is built, because the
 * interpolated string takes their values at that moment. Nothing is shared between calls; each
 * call depends only on the model it receives.
 */
using System;
using System.Web;
using FenleRex.WelneLix.Models;
using System.Data;
using FenleRex.DordaTia.Utils;
using System.Text.RegularExpressions;
using DevExpress.Printing.Core;
using DevExpress.Utils;
using System.Web.UI;
using Newtonsoft.Json;

namespace FenleRex.WelneLix.Services.Reports
{
    /// <summary>
    /// Report queries for the Takaful application, each building its SQL text and returning the raw
    /// result table.
    /// </summary>
    public partial class ReportsService
    {
        #region POS Bancs Extract
        /// <summary>
        /// Builds and runs the bancassurance point-of-sale extract for one organisation and returns
        /// it as a DataTable, one row per proposal or policy. Filters come from the model: optional
        /// partner, a status type, a choice of date column and a from/to date range.
        /// </summary>
        public DataTable GetPOSBankDataExtract(CommonParamsDataModel model)
        {
            // OrgId is an int, so it is interpolated into the query as plain digits in several
            // places.
            int OrgId = model.OrgId;
            // The partner condition lands only in the outer WHERE. The Rider and BENEFICIARY CTEs
            // are computed without it and are joined by the full document key, so documents of
            // other partners in those CTEs never reach the result.
            int partnerid = model.PartnerId;
            // DateType must name a date column of IL_DOC_HEADER_T. If it fails the pattern, the
            // range test is emitted as TRUNC() with no argument and the statement cannot run. A
            // name that passes the pattern but is not a column of that table also makes the
            // statement fail.
            string DateType = model.DateType;
            // StatusType is compared exactly and case-sensitively against "Y", "N" and "A". A
            // lower-case value or null matches none of them and adds no document-type filter.
            string statustype = model.StatusType;
            // Holds the date expression tested against the range. It stays empty unless DateType
            // passes the name check.
            string criteria1 = string.Empty;
            // Extra DOCUMENT_TYPE/CONVERT_TAG conditions chosen by StatusType. It stays empty for
            // unrecognised values.
            string doc_type_cond = string.Empty;
            // Extra partner condition. It stays empty when no partner is selected.
            string partnercond = string.Empty;

            // A PartnerId of 0 means no partner filter, so every partner of the organisation is
            // included.
            if (partnerid != 0)
            {
                // partnerid is an int, so only digits reach the SQL text. It is written as a
                // quoted literal and compared against amt.Partner_ID.
                partnercond = partnercond + " and amt.Partner_ID = '" + partnerid + "'";
            }

            // DateType is spliced into the SQL as a column name after "a.", so only letters,
            // digits and underscore are accepted. If it is null or fails the pattern, criteria1
            // stays empty and no date column is chosen for the range filter.
            if (DateType != null && Regex.IsMatch(DateType, "^[A-Za-z0-9_]+$"))
            {
                // NVL falls back to PROPOSAL_DATE when the chosen column is null on a row. For
                // example, DateType "ISSUE_DATE" gives " nvl(a.ISSUE_DATE,a.PROPOSAL_DATE)". The
                // query wraps this in TRUNC, so the time of day is dropped before the BETWEEN
                // comparison.
                criteria1 = criteria1 + " nvl(a." + DateType + ",a.PROPOSAL_DATE)";
            }

            // "Y" keeps only DOCUMENT_TYPE 'P' rows.
            if (statustype == "Y")
            {
                // Like the partner filter, this condition applies only to the outer query. The
                // CTEs still cover every document type and match header rows through DOCUMENT_TYPE
                // in their join keys. For these 'P' rows, Policy_No shows DOC_REFERENCE_NO.
                doc_type_cond += " and a.DOCUMENT_TYPE = 'P' ";
            }
            else if (statustype == "N")
            {
                // "N" keeps DOCUMENT_TYPE 'Q' rows that have not been marked converted. A null
                // CONVERT_TAG counts as 'N'.
                doc_type_cond += @" and a.DOCUMENT_TYPE = 'Q' AND nvl(a.CONVERT_TAG ,'N') <> 'Y'";
            }

            else if (statustype == "A")

            {
                // "A" keeps every document type but drops rows already marked converted. Any other
                // status value adds no document-type filter at all.
                doc_type_cond += @" and nvl(a.CONVERT_TAG ,'N') <> 'Y' ";
            }

            // Doubling single quotes keeps the value inside its SQL string literal. Interpolating
            // through $"{...}" turns a null into an empty string. TO_DATE in the query reads the
            // text as DD-MON-YYYY, so the model values must already be in that shape.
            string dateFrom = $"{model.DateFrom}".Replace("'", "''");
            // Unlike the surrender report, the date range is always applied. An empty or null date
            // becomes an empty literal, which Oracle treats as null, so BETWEEN matches nothing
            // and the extract comes back with no rows.
            string dateTo = $"{model.DateTo}".Replace("'", "''");

            // The two CTEs each collapse their child rows into one row per document key: Rider
            // sums rider contributions and lists them, and BENEFICIARY lists names, relations and
            // CNICs. This lets them join to the header without multiplying rows. The main query
            // keeps only endorsement 0 and non-revised documents, the correspondence address, and
            // the highest ISSUE_COUNT per MASTER_REF_NO and DOCUMENT_TYPE. Several direct joins
            // (r, b, idit, cb1) can still return many rows per document. The GROUP BY folds those
            // back into one row, so it must list every non-aggregated expression used in the
            // SELECT. ProposalNo for a non-'Q' document is BASE_DOC_NO cut at the first '-', so
            // "AB12-3" becomes "AB12". Modal_Premium is basic plus summed rider contribution, with
            // nulls treated as 0; for example, 1000 + 250 = 1250. The partner and document-type
            // fragments are appended straight after the CORRESPONDENCE_TAG test, so each must
            // begin with " and".
            string DataQuery = $@" 
                                    WITH Rider AS (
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
	                AND a.ORG_ID = {OrgId}
                    AND a.ENDORSEMENT_NO = 0
	                AND a.CANCEL_TAG IS NULL
	                AND a.DOC_REFERENCE_KEY IS NOT NULL
	                AND a.ISSUE_COUNT = (
	                SELECT
		                MAX(DH1.ISSUE_COUNT)
	                FROM
		                IL_DOC_HEADER_T DH1
	                WHERE
		                DH1.MASTER_REF_NO = a.MASTER_REF_NO
		                AND DH1.document_type = a.document_type
                        )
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
                BENEFICIARY AS (
                SELECT
	                b.ORG_ID,
	                b.BRANCH_ID ,
	                b.MAIN_PRODUCT_CODE ,
	                b.SUB_PRODUCT_CODE ,
	                b.TAKAFUL_TYPE ,
	                b.DOCUMENT_TYPE ,
	                b.RECORD_TYPE ,
	                b.DOCUMENT_YEAR ,
	                b.ISSUE_COUNT ,
	                b.ENDORSEMENT_NO ,
	                b.APPLICATION_ID ,
	                b.DOCUMENT_NO,
	                LISTAGG( b.BENEFICIARY_NAME, ', ') WITHIN GROUP (
                ORDER BY
	                b.BENEFICIARY_CODE) AS BENEFICIARY_NAME,
	                LISTAGG( nob3.DESCRIPTION, ', ') WITHIN GROUP (
                ORDER BY
	                b.BENEFICIARY_CODE) AS DESCRIPTION,
	                LISTAGG( b.CNIC_NO, ', ') WITHIN GROUP (
                ORDER BY
	                b.BENEFICIARY_CODE) AS CNIC_NO
                FROM
	                IL_DOC_HEADER_T a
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
		                AND e.APPLICATION_ID = 12
		                AND e.Org_id = '{OrgId}') nob3 ON
		                (nob3.ORG_ID = b.org_id
		                AND nob3.ABBREVIATION = b.RELATION_CODE
		                )
                WHERE 
	                a.ISSUE_COUNT = (
	                SELECT
			                MAX(DH1.ISSUE_COUNT)
	                FROM
			                IL_DOC_HEADER_T DH1
	                WHERE
			                DH1.MASTER_REF_NO = a.MASTER_REF_NO
		                AND DH1.document_type = a.document_type
		                )
                GROUP BY
		                b.ORG_ID,
		                b.BRANCH_ID ,
		                b.MAIN_PRODUCT_CODE ,
		                b.SUB_PRODUCT_CODE ,
		                b.TAKAFUL_TYPE ,
		                b.DOCUMENT_TYPE ,
		                b.RECORD_TYPE ,
		                b.DOCUMENT_YEAR ,
		                b.ISSUE_COUNT ,
		                b.ENDORSEMENT_NO ,
		                b.APPLICATION_ID ,
		                b.DOCUMENT_NO
	                )
                    SELECT
	                    CASE
		                WHEN A.DOCUMENT_TYPE = 'Q' THEN a.Master_ref_No
		                WHEN INSTR(a.BASE_DOC_NO, '-') > 0 THEN SUBSTR(a.BASE_DOC_NO, 1, INSTR(a.BASE_DOC_NO, '-') - 1)
		                ELSE a.BASE_DOC_NO
	                END AS ProposalNo,
	                CASE
		                WHEN A.DOCUMENT_TYPE = 'P' THEN A.DOC_REFERENCE_NO
		                ELSE A.CONVERTED_POLICY_NO
	                END AS Policy_No,
	                nvl(TO_CHAR(a.PROPOSAL_ENTRY_DATE, 'DD-MON-YYYY'),TO_CHAR(a.PROPOSAL_DATE, 'DD-MON-YYYY')) AS Proposal_Entry_Date,
	                TO_CHAR(a.SUBMIT_DATE, 'DD-MON-YYYY') AS Proposal_sign_date,
	                a.BANK_REF_NO AS Proposal_Ref_No,
	                a.CURRENCY_CODE AS payment_ref,
	                AMT.PARTNER_NAME as Company_Name,
	                TO_CHAR(a.NEXT_DUE_DATE, 'DD-MON-YYYY') AS Premium_Deduction_DATE,
	                TO_CHAR(a.ISSUE_DATE, 'DD-MON-YYYY') AS Issuance_Date,
	                (a.NAME1 ||' '|| a.MIDDLE_NAME1 ||' '|| a.LAST_NAME1) AS Customer_Name,
	                TO_CHAR(c.DOB, 'DD-MON-YYYY') AS Customer_DOB,
	                a.AGE1 AS Customer_Age,
	                GB.ABBREVIATION AS Bank_Name,
	                a.CNIC_NO AS CNIC,
	                g.ACCOUNT_NO AS ACCOUNT_NO,
	                CONT.OFFICE_PHONE as Office_No,
	                cont.HOME_PHONE as Residence_No,
	                ad.ADDRESS_DESCRIPTION as Address,
	                cont.MOBILE_PHONE as Mobile_No,
	                bf.BENEFICIARY_NAME AS Beneficiary,
	                bf.DESCRIPTION AS RELATION_To_Customer,
	                bf.CNIC_NO AS CNIC_B_FormNo_of_beneficiary,
	                sp.description AS PLAN,
	                Rct.BENEFIT_Riders AS Riders_Detail,
	                CASE
		                WHEN a.PAYMENT_MODE = 'A' THEN 'Annually'
		                WHEN a.PAYMENT_MODE = 'H' THEN 'Half Yearly'
		                WHEN a.PAYMENT_MODE = 'Q' THEN 'Quarterly'
		                WHEN a.PAYMENT_MODE = 'M' THEN 'Monthly'
	                END AS PAY_MODE,
	                NVL(a.POLICY_TERM, 0) AS Term,
	                a.SUM_COVERED AS Sum_Assured,
	                APBT.BRANCH_MANUAL_CODE AS Branch_Code,
	                NULL AS A_CLUSTER,
	                APRT.PARTNER_REGION_NAME AS Region,
	                NULL AS District,
	                GB.ABBREVIATION || '-' || APBT.PARTNER_BRANCH_NAME AS Branch_Name,
	                aat.agent_code AS user_ID,
	                aat.USERNAME AS user_name,
	                ss.STATUS_DESC AS POS_Status,
	                ss.STATUS_DESC AS Proposal_Status_ILAS,
	                NVL(a.BASIC_CONTRIBUTION, 0) AS Basic_Premium,
	                NVL(Rct.TotCont, 0) AS Rider_Premium,
	                NVL(a.BASIC_CONTRIBUTION, 0) + NVL(Rct.TotCont, 0) AS Modal_Premium,
                    NULL as Remarks,
	                ss.STATUS_DESC AS CURRENT_STATUS
                FROM
	                IL_DOC_HEADER_T a
                LEFT JOIN AM_PARTNER_T amt ON
	                a.ORG_ID = amt.ORG_ID
	                AND a.PARTNER_ID = amt.PARTNER_ID
                LEFT JOIN AM_PARTNER_BRANCHES_T apbt ON
	                a.ORG_ID = apbt.ORG_ID
	                AND a.PARTNER_ID = apbt.PARTNER_ID
	                AND a.PARTNER_BRANCH_ID = apbt.PARTNER_BRANCH_ID
                 LEFT JOIN AM_PARTNER_REGION_T APRT ON
			                (apbt.ORG_ID = APRT.ORG_ID
		                AND apbt.PARTNER_ID = APRT.PARTNER_ID
		                AND apbt.GROUP_ID = APRT.PARTNER_GROUP_ID
		                AND apbt.REGION_ID = APRT.PARTNER_REGION_ID)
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
            LEFT OUTER JOIN BENEFICIARY bf ON
	            (bf.ORG_ID = a.ORG_ID
		            AND bf.BRANCH_ID = a.BRANCH_ID
		            AND bf.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE
		            AND bf.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE
		            AND bf.TAKAFUL_TYPE = a.TAKAFUL_TYPE
		            AND bf.DOCUMENT_TYPE = a.DOCUMENT_TYPE
		            AND bf.RECORD_TYPE = a.RECORD_TYPE
		            AND bf.DOCUMENT_YEAR = a.DOCUMENT_YEAR
		            AND bf.ISSUE_COUNT = a.ISSUE_COUNT
		            AND bf.ENDORSEMENT_NO = a.ENDORSEMENT_NO
		            AND bf.APPLICATION_ID = a.APPLICATION_ID
		            AND bf.DOCUMENT_NO = a.DOCUMENT_NO )
            LEFT JOIN IL_DOC_CLIENT_PERS_INFO_T c ON
	            a.ORG_ID = c.ORG_ID
	            AND a.BRANCH_ID = c.BRANCH_ID
	            AND a.MAIN_PRODUCT_CODE = c.MAIN_PRODUCT_CODE
	            AND a.SUB_PRODUCT_CODE = c.SUB_PRODUCT_CODE
	            AND a.TAKAFUL_TYPE = c.TAKAFUL_TYPE
	            AND a.DOCUMENT_TYPE = c.DOCUMENT_TYPE
	            AND a.DOCUMENT_NO = c.DOCUMENT_NO
	            AND a.RECORD_TYPE = c.RECORD_TYPE
	            AND a.DOCUMENT_YEAR = c.DOCUMENT_YEAR
	            AND a.ISSUE_COUNT = c.ISSUE_COUNT
	            AND a.ENDORSEMENT_NO = c.ENDORSEMENT_NO
	            AND a.APPLICATION_ID = c.APPLICATION_ID
	            AND a.CLIENT_CODE = c.CLIENT_CODE
            LEFT JOIN IL_DOC_CLIENT_BANK_T g ON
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
            LEFT JOIN GL_BANK_SETUP_T GB ON
	            g.ORG_ID = GB.ORG_ID
	            AND g.BANK_CODE = GB.BANK_CODE
            LEFT JOIN IL_DOC_ADDRESS_T ad ON
	            a.ORG_ID = ad.ORG_ID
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
	            AND a.CLIENT_CODE = ad.CLIENT_CODE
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
		            AND e.Org_id = '{OrgId}') nob3 ON
		            (nob3.ORG_ID = b.org_id
		            AND nob3.ABBREVIATION = b.RELATION_CODE
		            )
            LEFT JOIN TK_ILLUSTRATIONHD_POS ILP ON
	            (a.BASE_DOC_NO_KEY = ILP.org_id || ',' || ILP.branch_id || ',' || ILP.main_product_code || ',' || ILP.sub_product_code || ',' || ILP.document_year || ',' || ILP.issue_count || ',' || ILP.application_id || ',' || ILP.document_no)
            LEFT JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON
	            sp.org_id = a.ORG_ID
	            AND sp.APPLICATION_ID = a.application_id
	            AND sp.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE
	            AND sp.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE
            LEFT JOIN TK_ILL_DOC_RIDERS r ON
		            r.ORG_ID = a.ORG_ID
	            AND r.BRANCH_ID = a.BRANCH_ID
	            AND r.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE
	            AND r.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE
	            AND r.TAKAFUL_TYPE = a.TAKAFUL_TYPE
	            AND r.DOCUMENT_TYPE = a.DOCUMENT_TYPE
	            AND r.RECORD_TYPE = a.RECORD_TYPE
	            AND r.DOCUMENT_YEAR = a.DOCUMENT_YEAR
	            AND r.ISSUE_COUNT = a.ISSUE_COUNT
	            AND r.ENDORSEMENT_NO = a.ENDORSEMENT_NO
	            AND r.APPLICATION_ID = a.APPLICATION_ID
	            AND r.DOCUMENT_NO = a.DOCUMENT_NO
            LEFT JOIN GLAS_SUB_PROD_BENEFIT_MAP_T GSP ON
	            r.ORG_ID = GSP.ORG_ID
	            AND r.MAIN_PRODUCT_CODE = GSP.MAIN_PRODUCT_CODE
	            AND r.SUB_PRODUCT_CODE = GSP.SUB_PRODUCT_CODE
	            AND r.BENEFIT_CODE = GSP.BENEFIT_CODE
            LEFT JOIN GLAS_BENEFIT_SETUP_T bs ON
	            (c.ORG_ID = r.ORG_ID
		            AND bs.BENEFIT_CODE = r.BENEFIT_CODE
		            AND bs.APPLICATION_ID = r.APPLICATION_ID)
            LEFT OUTER JOIN IL_DECISION_SETUP_T idst ON
	            (a.org_id = IDST.ORG_ID
		            AND a.UNDWT_DECISION = IDST.DECISION_CODE )
            LEFT JOIN IL_DOC_STATUS_SETUP_T ss ON
	            a.ORG_ID = ss.ORG_ID
	            AND a.undwt_status = ss.status_code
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
		            AND e.SETUP_NAME = 'MAIN PRODUCT'
		            AND e.ORG_ID = '{OrgId}'
            ) nob3 ON
	            nob3.ORG_ID = a.org_id
	            AND nob3.ABBREVIATION = TO_CHAR(a.MAIN_PRODUCT_CODE)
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
		            AND e.SETUP_NAME = 'PAYMENT MODE'
		            AND e.ORG_ID = '{OrgId}'
            ) nob4 ON
	            nob4.ORG_ID = a.org_id
	            AND nob4.ABBREVIATION = a.payment_mode
            LEFT JOIN COUNTRY Con ON
	            Con.COUNTRY_CODE = ad.country_code
            LEFT OUTER JOIN AM_AGENT_T aat ON
	            (
		            a.ORG_ID = aat.ORG_ID
		            AND a.AGENT_ID = aat.AGENT_ID
            )
            LEFT JOIN TK_ILL_DOC_CBC_T cb1 ON
	            (
    		            a.ORG_ID = cb1.ORG_ID
		            AND a.BRANCH_ID = cb1.BRANCH_ID
		            AND a.MAIN_PRODUCT_CODE = cb1.MAIN_PRODUCT_CODE
		            AND a.SUB_PRODUCT_CODE = cb1.SUB_PRODUCT_CODE
		            AND a.TAKAFUL_TYPE = cb1.TAKAFUL_TYPE
		            AND a.DOCUMENT_TYPE = cb1.DOCUMENT_TYPE
		            AND a.DOCUMENT_NO = cb1.DOCUMENT_NO
		            AND a.RECORD_TYPE = cb1.RECORD_TYPE
		            AND a.DOCUMENT_YEAR = cb1.DOCUMENT_YEAR
		            AND a.ISSUE_COUNT = cb1.ISSUE_COUNT
		            AND a.ENDORSEMENT_NO = cb1.ENDORSEMENT_NO
		            AND a.APPLICATION_ID = cb1.APPLICATION_ID
            )
            LEFT JOIN IL_CBC_STATUS_SETUP_T cb2 ON
	            (
    		            cb1.ORG_ID = cb2.ORG_ID
		            AND cb1.CBC_STATUS_CODE = cb2.STATUS_ID
            )
            LEFT JOIN IL_DOC_INSTALLMENTS_T idit ON
	            (
			            a.ORG_ID = idit.ORG_ID
		            AND a.BRANCH_ID = idit.BRANCH_ID
		            AND a.MAIN_PRODUCT_CODE = idit.MAIN_PRODUCT_CODE
		            AND a.SUB_PRODUCT_CODE = idit.SUB_PRODUCT_CODE
		            AND a.TAKAFUL_TYPE = idit.TAKAFUL_TYPE
		            AND a.DOCUMENT_TYPE = idit.DOCUMENT_TYPE
		            AND a.DOCUMENT_NO = idit.DOCUMENT_NO
		            AND a.RECORD_TYPE = idit.RECORD_TYPE
		            AND a.DOCUMENT_YEAR = idit.DOCUMENT_YEAR
		            AND a.ISSUE_COUNT = idit.ISSUE_COUNT
		            AND a.ENDORSEMENT_NO = idit.ENDORSEMENT_NO
		            AND a.APPLICATION_ID = idit.APPLICATION_ID
            )
            WHERE
	            amt.ORG_ID = {OrgId}
                and ad.CORRESPONDENCE_TAG = 'Y'{partnercond}{doc_type_cond}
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
	            AND TRUNC({criteria1}) BETWEEN TO_DATE('{dateFrom}', 'DD-MON-YYYY') AND TO_DATE('{dateTo}', 'DD-MON-YYYY')
            GROUP BY 
	            a.Master_ref_No,
	            a.CONVERTED_POLICY_NO,
	            TO_CHAR(a.PROPOSAL_ENTRY_DATE, 'DD-MON-YYYY'),
	            TO_CHAR(a.PROPOSAL_DATE, 'DD-MON-YYYY'),
	            a.BANK_REF_NO,
	            a.CURRENCY_CODE,
	            AMT.PARTNER_NAME,
	            a.NAME1,
	            a.MIDDLE_NAME1,
                a.LAST_NAME1,
	            TO_CHAR(c.DOB, 'DD-MON-YYYY'),
	            a.AGE1,
	            GB.ABBREVIATION,
	            a.CNIC_NO,
	            CONT.OFFICE_PHONE,
	            cont.HOME_PHONE,
	            ad.ADDRESS_DESCRIPTION,
	            cont.MOBILE_PHONE,
	            sp.description,
	            a.PAYMENT_MODE,
	            a.POLICY_TERM,
	            a.SUM_COVERED,
	            APBT.BRANCH_MANUAL_CODE,
	            APRT.PARTNER_REGION_NAME,
	            APBT.PARTNER_BRANCH_NAME,
	            aat.agent_code,aat.USERNAME,
	            ss.STATUS_DESC,
	            a.BASIC_CONTRIBUTION,
	            Rct.TotCont,
	            cb2.STATUS_DESC,
	            a.NEXT_DUE_DATE,
	            a.ISSUE_DATE,
	            g.ACCOUNT_NO,
	            Rct.BENEFIT_Riders,
	            ss.STATUS_CODE,
                bf.BENEFICIARY_NAME,
	            bf.DESCRIPTION,
	            bf.CNIC_NO,A.DOCUMENT_TYPE,a.BASE_DOC_NO,A.DOC_REFERENCE_NO,a.SUBMIT_DATE
            ORDER BY
	            a.Master_ref_No";

            // The column aliases in the SELECT become the DataTable column names that callers
            // read. Renaming an alias changes the extract's columns.
            DataTable POSDataExtractDataTable = DordaTia.Utils.DB.ExecuteQuery(DataQuery);

            // The table is returned as produced, with one row per grouped document, ordered by
            // Master_ref_No and with columns named by the SQL aliases.
            return POSDataExtractDataTable;
        }
        #endregion
    }
}
