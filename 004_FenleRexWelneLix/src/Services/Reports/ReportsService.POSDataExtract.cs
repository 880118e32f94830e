/*
 * Produces a point-of-sale extract of takaful proposal and policy documents by building one Oracle
 * SQL statement as text and running it. GetPOSDataExtract reads the organisation, partner, date
 * column, date range and status choice from the model and turns each into a WHERE-clause fragment.
 * It then splices those fragments and the organisation id into a fixed query. That query first
 * totals rider contributions per document in a common table expression, then joins the document
 * header to contact, bank, address, underwriting, agent and installment data. The resulting
 * DataTable is returned as received, with no further shaping in C#.
 */
namespace FenleRex.WelneLix.Services.Reports
{
	using FenleRex.DordaTia.Utils;
    using System.Data;
    using System.Diagnostics.Contracts;
    using System.Text.RegularExpressions;
    using FenleRex.WelneLix.Models;
    using Oracle.ManagedDataAccess.Client;
    using System;

    public partial class ReportsService
    {
        /// <summary>
        /// The statement is built in a fixed order: copy the model values, build the partner,
        /// date-column and status fragments, then concatenate everything into the query. Nothing
        /// reaches the database until the string is complete. Rows are limited to ENDORSEMENT_NO 0,
        /// to headers not marked revised, and to the highest ISSUE_COUNT for each MASTER_REF_NO and
        /// document type, so earlier issues of the same document are left out.
        /// </summary>
        public DataTable GetPOSDataExtract(CommonParamsDataModel model)
        {
            // OrgId is concatenated straight into the SQL twice: in the Rider expression's WHERE
            // and against amt.ORG_ID in the main WHERE. Because the main test is on the
            // left-joined partner table, a header with no matching AM_PARTNER_T row fails it and
            // is dropped.
            int _OrgId = model.OrgId;
            // A PartnerId of 0 means no partner filter; any other value restricts rows to that
            // partner.
            int _PartnerId = model.PartnerId;
            // DateType is used as a column name, so it is not quote-doubled like the dates but
            // stripped to identifier characters further down.
            string dateType = model.DateType;
            // StatusType is compared with exactly "Y", "N" and "A". The comparison is
            // case-sensitive, so any other value, including null or a lowercase letter, adds no
            // status condition.
            string statusType = model.StatusType;
            // Each single quote is doubled, which is how an Oracle string literal holds a quote
            // character, so the text stays inside the quotes that surround it in the TO_DATE call.
            // The ?. operator leaves a null DateFrom as null instead of throwing. The text must be
            // in the DD-MON-YYYY form that TO_DATE parses.
            string datefrom = model.DateFrom?.Replace("'", "''");
            // DateTo gets the same quote doubling. BETWEEN includes both ends, and TRUNC drops the
            // time part of the tested date, so a row timed late on the DateTo day still qualifies.
            string dateTo = model.DateTo?.Replace("'", "''");
            // DateCheck is placed inside TRUNC() in the WHERE clause and is filled only by the
            // DateType branch below, so the date range filter depends on DateType being set.
            string DateCheck = "";
            // StatusCheck holds at most one status fragment, chosen by the if/else chain below;
            // each fragment starts with a space and the keyword and, so it can follow the previous
            // condition directly.
            string StatusCheck = "";
            // _where and then StatusCheck are appended right after ad.CORRESPONDENCE_TAG = 'Y',
            // which keeps only address rows tagged for correspondence.
            string _where = "";
            if (_PartnerId != 0)
            {
                // For PartnerId 42 this appends " and amt.Partner_ID = '42'"; the int is written
                // inside quotes.
                _where = _where + " and amt.Partner_ID = '" + _PartnerId + "'";
            }

            if (dateType != null)
            {
                // The regex removes every character other than letters, digits and underscore, so
                // only a bare column name follows "a."; for example "COMM_DATE" passes unchanged
                // and "COMM DATE;" becomes "COMMDATE". nvl falls back to PROPOSAL_DATE for rows
                // where the chosen column is null, so those rows are still tested against the
                // range.
                DateCheck = DateCheck + " nvl(a." + Regex.Replace(dateType, "[^A-Za-z0-9_]", "") + ",a.PROPOSAL_DATE)";
            }
            // Y keeps only documents of type P. N keeps type Q documents that have not been
            // converted. A keeps documents of any type that have not been converted.
            if (statusType == "Y")
            {
                // Y adds no CONVERT_TAG test, so P documents are included whatever their
                // conversion flag.
                StatusCheck += " and a.DOCUMENT_TYPE = 'P' ";
            }
            else if (statusType == "N")
            {
                // nvl turns a null CONVERT_TAG into 'N'. Without it, NULL <> 'Y' would evaluate to
                // unknown and every row that was never flagged would be dropped.
                StatusCheck += " and a.DOCUMENT_TYPE = 'Q' AND nvl(a.CONVERT_TAG ,'N') <> 'Y'";
            }
            else if (statusType == "A")
            {
                // The unconverted test is the same as for N but has no document-type restriction,
                // so both P and Q rows pass as long as CONVERT_TAG is not 'Y'.
                StatusCheck += " and nvl(a.CONVERT_TAG ,'N') <> 'Y' ";
            }

            // Rider groups each document's riders by the twelve-column document key and yields two
            // values. TotCont is the sum of rider contributions with nulls counted as 0.
            // BENEFIT_Riders is a comma-separated "description (contribution)" list ordered by
            // benefit code; for riders of 100 and 50, TotCont is 150 and the list reads "X (100),
            // Y (50)". The inner join to the benefit map, limited to MAPPING_TYPE 'R', leaves
            // headers without riders out of Rider. Inside Rider, gbst is GLAS_BENEFIT_SETUP_T,
            // while the main query reuses gbst for GL_BANK_SETUP_T.
            string query = @" WITH Rider AS (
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
		                    AND a.ORG_ID = " + _OrgId + @"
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
		                WHEN A.DOCUMENT_TYPE = 'P' THEN A.DOC_REFERENCE_NO
		                ELSE A.CONVERTED_POLICY_NO
	                END as Policy_Number,
	            APBT.BRANCH_MANUAL_CODE AS Branch_Code,
	            GBST.ABBREVIATION || '-' || APBT.PARTNER_BRANCH_NAME AS Branch_Name,
	            GBST.ABBREVIATION AS Bank_Name,
	            (a.NAME1 ||' '|| a.MIDDLE_NAME1 ||' '|| a.LAST_NAME1) AS Client_Name,
	            a.CNIC_NO as CNIC,
	            g.ACCOUNT_NO AS Account_No,
	            gbst.BANK_CODE AS AC_Branch_Code,
	            gbst.BANK_NAME AS AC_Branch_Name,
	            CASE
		                WHEN A.DOCUMENT_TYPE = 'Q' THEN a.Master_ref_No
		                WHEN INSTR(a.BASE_DOC_NO, '-') > 0 THEN SUBSTR(a.BASE_DOC_NO, 1, INSTR(a.BASE_DOC_NO, '-') - 1)
		                ELSE a.BASE_DOC_NO
	                END AS Proposal_Number ,
	            IDCONTACTT.MOBILE_PHONE AS Cell_No,
	            ad.ADDRESS_DESCRIPTION AS Address,
	            TO_CHAR(a.DOB1, 'DD-MON-YYYY') AS Client_DOB,
	            a.AGE1 AS Client_Age,
	            TO_CHAR(a.POST_DATE, 'DD-MON-YYYY') as POSTING_DATE,
	            NULL AS RBH_Decision,
	            NULL AS RBH_Decision_Date,
	            cb2.STATUS_DESC AS CBC_Decision,
	            cb1.CREATION_DATE AS CBC_Decision_Date,
	            cb1.CREATED_BY AS CBC_User,
	            NULL AS BM_SUPERVISION_DATE,
	            NULL AS Commission_Percentage,
	            a.BASIC_CONTRIBUTION AS Premium_Amount,
	            a.PR_DATE AS Premium_CR_Date_SLIC_Account,
	            a.SUM_COVERED AS Sum_Assured,
	            COUNT(DISTINCT CASE 
		            WHEN idit.POSTING_TAG = 'Y' THEN idit.INSTALLMENT_NO 
		            END) AS Total_No_of_Premiums_Received,
	            SUM(CASE 
		            WHEN idit.POSTING_TAG = 'Y' THEN 1 
		            ELSE 0 END) AS Total_Premium_Amount_Recived,
	            a.DOCUMENT_YEAR AS Policy_Year,
                Null as Premium_Remarks,
	            MAX(idit.LAST_UPDATE_DATE) AS Last_Premium_Received,
                'Takaful' as Conventional_OR_Takaful,
	            sp.DESCRIPTION AS PLAN_DESC,
	            a.POLICY_TERM AS Term,
	            CASE
		            WHEN a.PAYMENT_MODE = 'A' THEN 'Annually'
		            WHEN a.PAYMENT_MODE = 'H' THEN 'Half Yearly'
		            WHEN a.PAYMENT_MODE = 'Q' THEN 'Quarterly'
		            WHEN a.PAYMENT_MODE = 'M' THEN 'Monthly'
	            END AS Payment_Mode,
	            nvl(TO_CHAR(a.PROPOSAL_ENTRY_DATE, 'DD-MON-YYYY'), TO_CHAR(a.PROPOSAL_DATE, 'DD-MON-YYYY')) AS ProposalEntryDate,
	            TO_CHAR(a.SUBMIT_DATE, 'DD-MON-YYYY') AS Proposal_sign_date,
	            a.BANK_REF_NO AS Proposal_ref,
	            a.CURRENCY_CODE AS Payment_Ref,
	            TO_CHAR(a.COMM_DATE, 'DD-MON-YYYY') AS COMMENCENT_DATE,
	            aat.AGENT_ID AS Satff_ID,
	            aat.AGENT_NAME AS Staff_Name,
	            dss.STATUS_DESC AS Policy_status,
	            Rct.BENEFIT_Riders AS Riders_Detail,
	            nvl(a.BASIC_CONTRIBUTION, 0) AS Basic_Premium,
	            NVL(Rct.TotCont, 0) AS Rider_Premium,
	            nvl(a.BASIC_CONTRIBUTION, 0) + NVL(Rct.TotCont, 0) AS Modal_Premium,
	            aat.USERNAME AS User_Name,
	            dss.STATUS_DESC AS CURRENTSTATUS,
                NULL as OPD_Dispatch_Date,
                NULL as Consign_NO_AND_Courier_Company,
                NULL as OPD_Rec_By_Customer_Date,
                NULL as Receive_By,
                NULL AS Bank_Commission_Payment_Month
            FROM
	            IL_DOC_HEADER_T a
            LEFT JOIN TK_ILLUSTRATIONHD_POS ILP ON
	            (a.BASE_DOC_NO_KEY = ILP.org_id || ',' || ILP.branch_id || ',' || ILP.main_product_code || ',' || ILP.sub_product_code || ',' || ILP.document_year || ',' || ILP.issue_count || ',' || ILP.application_id || ',' || ILP.document_no)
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
                LEFT OUTER JOIN il_doc_contact_t IDCONTACTT ON
                (
   	                a.ORG_ID = IDCONTACTT.ORG_ID
                AND a.BRANCH_ID = IDCONTACTT.BRANCH_ID
                AND a.MAIN_PRODUCT_CODE = IDCONTACTT.MAIN_PRODUCT_CODE
                AND a.SUB_PRODUCT_CODE = IDCONTACTT.SUB_PRODUCT_CODE
                AND a.TAKAFUL_TYPE = IDCONTACTT.TAKAFUL_TYPE
                AND a.DOCUMENT_TYPE = IDCONTACTT.DOCUMENT_TYPE
                AND a.DOCUMENT_NO = IDCONTACTT.DOCUMENT_NO
                AND a.RECORD_TYPE = IDCONTACTT.RECORD_TYPE
                AND a.DOCUMENT_YEAR = IDCONTACTT.DOCUMENT_YEAR
                AND a.ISSUE_COUNT = IDCONTACTT.ISSUE_COUNT
                AND a.ENDORSEMENT_NO = IDCONTACTT.ENDORSEMENT_NO
                AND a.APPLICATION_ID = IDCONTACTT.APPLICATION_ID
                AND a.CLIENT_CODE = IDCONTACTT.CLIENT_CODE
                )
                LEFT JOIN IL_DOC_CLIENT_PERS_INFO_T c ON
                (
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
                )
                LEFT OUTER JOIN AM_PARTNER_T amt ON
                (
                a.ORG_ID = amt.ORG_ID
                AND a.PARTNER_ID = amt.PARTNER_ID
                )
                LEFT JOIN AM_PARTNER_BRANCHES_T apbt ON
                (
                a.ORG_ID = apbt.ORG_ID
                AND a.PARTNER_ID = apbt.PARTNER_ID
                AND a.PARTNER_BRANCH_ID = apbt.PARTNER_BRANCH_ID
                )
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
                LEFT OUTER JOIN GL_BANK_SETUP_T gbst ON
                (
                g.ORG_ID = gbst.ORG_ID
                AND g.BANK_CODE = gbst.BANK_CODE
                )
                LEFT JOIN IL_DOC_ADDRESS_T ad ON
                (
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
                LEFT OUTER JOIN TK_ILL_DOC_RIDERS r ON
                (
                a.ORG_ID = r.ORG_ID
                AND a.BRANCH_ID = r.BRANCH_ID
                AND a.MAIN_PRODUCT_CODE = r.MAIN_PRODUCT_CODE
                AND a.SUB_PRODUCT_CODE = r.SUB_PRODUCT_CODE
                AND a.TAKAFUL_TYPE = r.TAKAFUL_TYPE
                AND a.DOCUMENT_TYPE = r.DOCUMENT_TYPE
                AND a.DOCUMENT_NO = r.DOCUMENT_NO
                AND a.RECORD_TYPE = r.RECORD_TYPE
                AND a.DOCUMENT_YEAR = r.DOCUMENT_YEAR
                AND a.ISSUE_COUNT = r.ISSUE_COUNT
                AND a.ENDORSEMENT_NO = r.ENDORSEMENT_NO
                AND a.APPLICATION_ID = r.APPLICATION_ID
                )
                LEFT JOIN GLAS_SUB_PROD_BENEFIT_MAP_T GSP ON
                (r.ORG_ID = GSP.ORG_ID
                AND r.MAIN_PRODUCT_CODE = GSP.MAIN_PRODUCT_CODE
                AND r.SUB_PRODUCT_CODE = GSP.SUB_PRODUCT_CODE
                AND r.BENEFIT_CODE = GSP.BENEFIT_CODE
                )
                LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sp ON
                (sp.org_id = a.ORG_ID
                AND sp.APPLICATION_ID = a.application_id
                AND sp.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE
                AND sp.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE
                )
                LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T bs ON
                (bs.ORG_ID = r.ORG_ID
                AND bs.BENEFIT_CODE = r.BENEFIT_CODE
                AND bs.APPLICATION_ID = r.APPLICATION_ID
                )
                LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON
                (a.ORG_ID = dss.ORG_ID
                AND a.UNDWT_STATUS = dss.STATUS_CODE)
                LEFT OUTER JOIN IL_DECISION_SETUP_T ds ON
                (a.ORG_ID = ds.ORG_ID
                AND a.UNDWT_DECISION = ds.DECISION_CODE)
                LEFT OUTER JOIN AM_AGENT_T aat ON
                (
                a.ORG_ID = aat.ORG_ID
                AND a.AGENT_ID = aat.AGENT_ID
                )
                WHERE
                   amt.ORG_ID = " + _OrgId + @"
                and ad.CORRESPONDENCE_TAG = 'Y'" + _where + StatusCheck + @"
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
                AND TRUNC(" + DateCheck + ") BETWEEN TO_DATE('" + datefrom + "', 'DD-MON-YYYY') AND TO_DATE('" + dateTo + @"', 'DD-MON-YYYY')
                GROUP BY
                	CONVERTED_POLICY_NO,
	                a.DOC_REFERENCE_NO,
	                APBt.BRANCH_MANUAL_CODE,
	                APBT.PARTNER_BRANCH_NAME,
	                GBST.ABBREVIATION,
	                a.NAME1,
                    a.MIDDLE_NAME1,
                    a.LAST_NAME1,
	                a.CNIC_NO,
	                g.ACCOUNT_NO,
	                a.CONVERTED_DOC_NO,
	                IDCONTACTT.MOBILE_PHONE,
	                ad.ADDRESS_DESCRIPTION,
	                a.DOB1,
	                a.AGE1,
	                a.POST_DATE,
	                cb2.STATUS_DESC,
	                cb1.CREATION_DATE,
	                cb1.CREATED_BY,
	                a.BASIC_CONTRIBUTION,
	                a.BASIC_CONTRIBUTION_MODAL,
	                a.SUM_COVERED,
	                a.DOCUMENT_YEAR,
	                sp.description,
	                a.PAYMENT_MODE,
	                a.PROPOSAL_ENTRY_DATE,
	                a.SUBMIT_DATE,
	                a.BANK_REF_NO,
	                a.CURRENCY_CODE,
	                a.COMM_DATE,
	                a.POLICY_TERM,
	                dss.STATUS_DESC,
	                aat.AGENT_CODE,
	                aat.AGENT_ID,
	                aat.AGENT_NAME,
	                dss.STATUS_DESC_PRINT,
	                g.BRANCH_CODE,
	                GBST.BANK_CODE,
	                gbst.BANK_NAME,
	                a.PR_DATE,
	                a.MASTER_REF_NO,
	                Rct.BENEFIT_Riders,
	                Rct.TotCont,aat.USERNAME,A.DOCUMENT_TYPE,a.BASE_DOC_NO,A.DOC_REFERENCE_NO,PROPOSAL_DATE
            ORDER BY
	            Proposal_Number";

            // Several output columns are derived in the SELECT. Policy_Number is DOC_REFERENCE_NO
            // for type P and CONVERTED_POLICY_NO otherwise. Proposal_Number is Master_ref_No for
            // type Q; otherwise it is BASE_DOC_NO cut before its first hyphen, so "AB12-3" gives
            // "AB12" and a value with no hyphen is kept whole. Modal_Premium adds basic and rider
            // contributions with nulls as 0, so 1000 with riders totalling 150 gives 1150, and no
            // riders gives 1000. Payment_Mode maps A, H, Q and M to words and is null for any
            // other code.
            DataTable dt = DB.ExecuteQuery(query);

            // Total_No_of_Premiums_Received counts each posted INSTALLMENT_NO once.
            // Total_Premium_Amount_Recived adds 1 for every joined row whose POSTING_TAG is 'Y',
            // so the two differ whenever the joins repeat an installment row. Several columns are
            // always NULL, and rows come back sorted by Proposal_Number.
            return dt;
        }


    }
}
