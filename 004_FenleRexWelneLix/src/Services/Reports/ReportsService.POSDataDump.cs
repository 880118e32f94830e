/*
 * Builds one Oracle report query over document headers for an organisation, runs it through
 * DB.ExecuteQuery and returns the resulting DataTable. The method first turns optional model
 * fields into SQL fragments for partner, date column and document status. It then splices them,
 * with the organisation id and the date bounds, into a fixed query text. That query joins
 * nominees, address, contacts, plan, status, partner and next unposted installment. It returns one
 * row per grouped document, sorted by application number.
 */
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using Oracle.ManagedDataAccess.Types;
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
        /// Every filter value comes from the model and is placed directly into the query text;
        /// nothing is bound as a parameter, so the text sent to the database depends entirely on
        /// these fields.
        /// </summary>
        public DataTable GetPOSDataDumpExtract(CommonParamsDataModel model)
        {   
            // orgId appears twice in the query: quoted in the relation lookup subquery and
            // unquoted in the outer WHERE on amt.ORG_ID. Because that WHERE tests a column of the
            // left-joined partner table, documents with no matching partner row drop out.
            int orgId = model.OrgId;
            int PartnerId = model.PartnerId;
            string DateType = model.DateType;

            string StatusType = model.StatusType;
            // The three fragments start empty, so a filter whose condition is not met adds nothing
            // to the query text.
            string stringDateType = "";
            string stringStatus = "";
            string stringPartner = "";

            // A PartnerId of 0 means no partner filter; for example, 5 appends " and
            // amt.Partner_ID = '5'" after the correspondence-address condition.
            if (PartnerId != 0)
            {
                stringPartner = stringPartner + " and amt.Partner_ID = '" + PartnerId + "'";
            }
            // DateType is used as a column name on the header table, so it is accepted only when
            // made of letters, digits and underscores. For example, ISSUE_DATE becomes "
            // nvl(a.ISSUE_DATE,a.PROPOSAL_DATE)", so rows with no value in that column fall back
            // to PROPOSAL_DATE.
            if (DateType != null && Regex.IsMatch(DateType, "^[A-Za-z0-9_]+$"))
            {
                stringDateType = stringDateType + " nvl(a." + DateType + ",a.PROPOSAL_DATE)";
            }
            // "Y" keeps DOCUMENT_TYPE 'P' only. "N" keeps type 'Q' whose CONVERT_TAG is not 'Y'.
            // "A" keeps every type whose CONVERT_TAG is not 'Y', with a null tag counting as 'N'.
            // Any other value adds no status condition.
            if (StatusType == "Y")
            {
                stringStatus = stringStatus + " and a.DOCUMENT_TYPE = 'P' ";
            }
            else if (StatusType == "N")
            {
                stringStatus = stringStatus + " and a.DOCUMENT_TYPE = 'Q' AND nvl(a.CONVERT_TAG ,'N') <> 'Y'";
            }
            else if (StatusType == "A")
            {
                stringStatus = stringStatus + " and nvl(a.CONVERT_TAG ,'N') <> 'Y' ";
            }

            // The bounds are turned into text with single quotes doubled so they can sit inside
            // SQL string literals. TO_DATE reads them with 'DD-MON-YYYY', so the text must be a
            // day, an abbreviated month name and a four-digit year for the comparison to work.
            string dateFrom = Convert.ToString((object)model.DateFrom).Replace("'", "''");
            string dateTo = Convert.ToString((object)model.DateTo).Replace("'", "''");

            // The CTE takes, per document, the earliest PERIOD_END_DATE among installments not
            // yet posted, so RENEWAL_DUE_DATE is blank once every installment is posted. It joins
            // on organisation, branch, products, year and DOCUMENT_NO, so each document gets its
            // own due date.
            string query = $@" 	WITH NextDueDates AS (
                    SELECT
                        ORG_ID,
                        BRANCH_ID,
                        MAIN_PRODUCT_CODE,
                        SUB_PRODUCT_CODE,
                        DOCUMENT_YEAR,
                        DOCUMENT_NO,
                        MIN(PERIOD_END_DATE) AS NEXT_DUE_DATE
                    FROM
                        IL_DOC_INSTALLMENTS_T
                    WHERE
                        NVL(POSTING_TAG, 'N') <> 'Y'
                    GROUP BY
                        ORG_ID,
                        BRANCH_ID,
                        MAIN_PRODUCT_CODE,
                        SUB_PRODUCT_CODE,
                        DOCUMENT_YEAR,
                        DOCUMENT_NO
                )
                SELECT
                    DISTINCT
                    CASE
		                WHEN A.DOCUMENT_TYPE = 'Q' THEN a.Master_ref_No
		                WHEN INSTR(a.BASE_DOC_NO, '-') > 0 THEN SUBSTR(a.BASE_DOC_NO, 1, INSTR(a.BASE_DOC_NO, '-') - 1)
		                ELSE a.BASE_DOC_NO
	                END AS APPLICATION_NO,
                    (a.NAME1 ||' '|| a.MIDDLE_NAME1 ||' '|| a.LAST_NAME1) AS Customer_Name,
                    a.CNIC_NO as Customer_CNIC_Number,
                    LISTAGG(b.BENEFICIARY_NAME, ', ') WITHIN GROUP (ORDER BY b.BENEFICIARY_CODE) AS Nominee_Name,
                    LISTAGG(nob3.DESCRIPTION, ', ') WITHIN GROUP (ORDER BY b.BENEFICIARY_CODE) AS Relation_With_Nominee,
                    ad.ADDRESS_DESCRIPTION AS Address,
                    cont.HOME_PHONE AS Residence_Number,
                    cont.OFFICE_PHONE as Office_Number,
                    cont.MOBILE_PHONE AS Cell_Number,
                    sp.DESCRIPTION AS PLAN_NAME,
                    NVL(a.BASIC_CONTRIBUTION, 0) AS Premium_Amount,
                    CASE
                        WHEN a.PAYMENT_MODE = 'A' THEN 'Annually'
                        WHEN a.PAYMENT_MODE = 'H' THEN 'Half Yearly'
                        WHEN a.PAYMENT_MODE = 'Q' THEN 'Quarterly'
                        WHEN a.PAYMENT_MODE = 'M' THEN 'Monthly'
                    END AS Payment_Mode,
                    a.SUM_COVERED AS Sum_Assured,
                    TO_CHAR(a.DOB1, 'DD-MON-YYYY') AS Date_of_Birth,
                    CASE WHEN a.GENDER1 = 'M' THEN 'MALE' WHEN a.GENDER1 = 'F' THEN 'FEMALE' END AS GENDER,
                    0 AS FAP_Amount,
                    0 AS Counter,
                    CASE
                        WHEN NVL(a.POLICY_POSTED, 'N') = 'Y' THEN 'POSTED'
                    END AS Insurance_Remarks,
                   CASE
		                WHEN A.DOCUMENT_TYPE = 'P' THEN A.DOC_REFERENCE_NO
		                ELSE A.CONVERTED_POLICY_NO
	                END AS Policy_No,
                    dss.STATUS_DESC AS Policy_Status,
                    TO_CHAR(a.COMM_DATE, 'DD-MON-YYYY') AS Commencement_Date,
                    TO_CHAR(ADD_MONTHS(a.comm_date, a.POLICY_TERM * 12) - 1, 'DD-MON-YYYY') AS Maturity_Date,
                    a.POLICY_TERM,
                    TO_CHAR(a.ISSUE_DATE, 'DD-MON-YYYY') AS policy_issue_date,
                    TO_CHAR(nd.NEXT_DUE_DATE, 'DD-MON-YYYY') AS RENEWAL_DUE_DATE,
                    NULL AS BANK_COMM_RATE,
                    NULL AS BANK_COMM
                FROM
                    IL_DOC_HEADER_T a
                LEFT JOIN TK_ILLUSTRATIONHD_POS ILP ON
                    (a.BASE_DOC_NO_KEY = ILP.org_id || ',' || ILP.branch_id || ',' || ILP.main_product_code || ',' || ILP.sub_product_code || ',' || ILP.document_year || ',' || ILP.issue_count || ',' || ILP.application_id || ',' || ILP.document_no)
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
                        AND e.Org_id = '{orgId}'
                ) nob3 ON
                    (nob3.ORG_ID = b.org_id AND nob3.ABBREVIATION = b.RELATION_CODE)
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
                LEFT JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON
                    sp.org_id = a.ORG_ID
                    AND sp.APPLICATION_ID = a.application_id
                    AND sp.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE
                    AND sp.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE
                LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON
                    (a.ORG_ID = dss.ORG_ID AND a.UNDWT_STATUS = dss.STATUS_CODE)
                LEFT OUTER JOIN NextDueDates nd ON
                    a.ORG_ID = nd.ORG_ID
                    AND a.BRANCH_ID = nd.BRANCH_ID
                    AND a.MAIN_PRODUCT_CODE = nd.MAIN_PRODUCT_CODE
                    AND a.SUB_PRODUCT_CODE = nd.SUB_PRODUCT_CODE
                    AND a.DOCUMENT_YEAR = nd.DOCUMENT_YEAR
                    AND a.DOCUMENT_NO = nd.DOCUMENT_NO
                LEFT JOIN AM_PARTNER_T amt ON
	                a.ORG_ID = amt.ORG_ID
	                AND a.PARTNER_ID = amt.PARTNER_ID
                LEFT JOIN AM_PARTNER_BRANCHES_T apbt ON
	                a.ORG_ID = apbt.ORG_ID
	                AND a.PARTNER_ID = apbt.PARTNER_ID
	                AND a.PARTNER_BRANCH_ID = apbt.PARTNER_BRANCH_ID
                WHERE
                     amt.ORG_ID = {orgId}
                    and ad.CORRESPONDENCE_TAG = 'Y'{stringPartner}{stringStatus}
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
	                            AND TRUNC({stringDateType}) BETWEEN TO_DATE('{dateFrom}', 'DD-MON-YYYY') AND TO_DATE('{dateTo}', 'DD-MON-YYYY')
                            GROUP BY 
                    a.MASTER_REF_NO,
                    a.NAME1,
                    a.MIDDLE_NAME1,
                    a.LAST_NAME1,
                    a.CNIC_NO,
                    ad.ADDRESS_DESCRIPTION,
                    cont.HOME_PHONE,
                    cont.OFFICE_PHONE,
                    cont.MOBILE_PHONE,
                    sp.description,
                    a.PAYMENT_MODE,
                    a.SUM_COVERED,
                    a.BASIC_CONTRIBUTION,
                    a.DOB1,
                    a.GENDER1,
                    a.POLICY_POSTED,
                    a.CONVERTED_POLICY_NO,
                    dss.STATUS_DESC,
                    a.COMM_DATE,
                    a.comm_date,
                    a.POLICY_TERM,
                    a.ISSUE_DATE,
                    nd.NEXT_DUE_DATE,A.DOCUMENT_TYPE,a.BASE_DOC_NO,A.DOC_REFERENCE_NO
                ORDER BY
                    APPLICATION_NO ASC 
                            ";

            // Beyond the filters built above, the query keeps only endorsement 0, headers whose
            // REVISED_TAG is not 'Y', and the highest ISSUE_COUNT for each MASTER_REF_NO and
            // document type. It also requires an address row tagged for correspondence. The GROUP
            // BY lets LISTAGG join all nominee names and relations of a document into
            // comma-separated lists ordered by BENEFICIARY_CODE. APPLICATION_NO is Master_ref_No
            // for type 'Q'; otherwise BASE_DOC_NO is cut before its first hyphen, so "ABC-2" gives
            // "ABC". Maturity_Date is POLICY_TERM years after COMM_DATE minus one day; for
            // example, a term of 10 adds 120 months and then subtracts a day.
            DataTable dt = DB.ExecuteQuery(query);
            
            // The table is returned exactly as the query produced it. Its columns carry the
            // aliases from the select list, with FAP_Amount and Counter always 0 and the two bank
            // commission columns always null.
            return dt;
        }
    }
}
