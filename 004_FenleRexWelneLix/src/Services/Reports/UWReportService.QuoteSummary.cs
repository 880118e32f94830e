/*
 * Builds, but does not run, Oracle query text for a benefit-level extract: one row per insured
 * item and installment, with each benefit's figures spread into its own columns. A lookup first
 * fetches the benefit codes and short names set up for the application. The text is then assembled
 * in order: an ordinary-posting branch, its date filter, an underwriting-alteration branch joined
 * by union all, a second date filter that also closes the outer subquery, and a pivot whose value
 * list is the looked-up benefits. Each piece continues the clause the previous one left open, so
 * their order cannot change.
 */
using System;
using System.Data;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services.Reports
{
    public partial class UWReportService
    {

        /// <summary>
        /// Returns SQL text for the caller to execute. DateFrom is the lower bound and DateTo the
        /// upper bound of the posting-date range, despite the parameter order. Both are pasted in
        /// as quoted literals, so they must be in a form Oracle converts implicitly to a date under
        /// the session settings.
        /// </summary>
        public string GLDataExtractwithReTakaful(string DateTo, string DateFrom)
        {
            // Stays empty when the lookup yields nothing, which leaves the pivot IN list at the
            // end with no entries.
            string listagg = "";

            // Lists every benefit as "code shortname", joined with commas and ordered by code. For
            // example, rows (D1, DEATH) and (A2, ADB) give "A2 ADB,D1 DEATH". Inside the pivot
            // each entry reads as a value followed by its alias, so the short names become the
            // column prefixes.
            string String = "select listagg(benefit_code||' '||short_name ,',') WITHIN GROUP (ORDER BY benefit_code) benefit_code_list from glas_benefit_setup_t where application_id= " + CalvoVio.ProjectGlobalValues.GroupLifeAppId;
            DataTable Table = DB.ExecuteQuery(String);

            // An aggregate without GROUP BY returns one row even when no setup rows match, and its
            // null cell then converts through ToString to an empty string.
            if (Table.Rows.Count > 0)
                listagg = Table.Rows[0][0].ToString();

            // First union branch: ordinary documents, with benefit details from
            // GLAS_DOC_INSURED_BENEFIT_T and posting columns taken from the installment rows with
            // record_type 'O', matched on serial number. The WHERE keeps endorsement 0 or any
            // endorsement that has an alteration type. The month table is left-joined with status
            // 'O' only, and a null status counts as 'N' and is dropped. MONTH_START and MONTH_END
            // are therefore null when no open month row exists.
            string SQL =
            @"select  * from 
(
SELECT i.POLICY_ITEM ISCOMMITEM,
            CL.CLIENT_DESC,
     dh.master_ref_no POLICYNO,
         dh.alteration_type,
         dh.record_type,
         i.item_No,
         i.first_name,
         i.cnic_no,
         i.date_of_birth,
         i.age,
         dh.gdh_comm_date POLICYSTARTDATE,
         dh.gdh_expiry_date POLICYENDDATE,
         i.effective_date CONTRACTSTARTDATE,
         dh.gdh_expiry_date CONTRACTENDDATE,
         TRUNC(DHM.MONTH_START) MONTH_START,
         TRUNC(DHM.MONTH_END) MONTH_END,
         dh.payment_mode,
         dh.endorsement_no,
         b.LOADING_PERCENT,
         ib.BENEFIT_CODE,
         bs.BENEFIT_DESC,
         b.BENEFIT_TYPE,
         ibs.SUM_ASSURED,
         ibs.NET_RATE,
         ibs.GROSS_RATE,
         ibs.RETENTION_SA,
         ibs.QUOTA_SHARE_SA,
         ib.SERIAL_NO installment_no,
         ib.DUE_DATE inst_date_from,
         ib.PERIOD_END_DATE inst_date_to,
         ib.INSTALLMENT_DAYS,
         ib.GROSS_CONTRIBUTION,
         ib.WAKALA_AMOUNT,
         ib.SPECIAL_DISCOUNT,
         ib.GROSS_CONT_AFTER_DISC,
         ib.QUOTA_SHARE_CONTRIBUTION,
         ib.OSF,
         ib.PTF,
         ibo.POSTING_TAG,
         ibo.POST_USER,
         ibo.POST_DATE
    FROM tk_doc_header_t dh
         INNER JOIN GLAS_DOC_INSURED_ITEMS_T i
            ON (    dh.org_id = i.org_id
                AND dh.branch_id = i.branch_id
                AND dh.product_code = i.product_code
                AND dh.SUB_PRODUCT_CODE = i.SUB_PRODUCT_CODE
                AND dh.TAKAFUL_TYPE = i.TAKAFUL_TYPE
                AND dh.DOCUMENT_TYPE = i.DOCUMENT_TYPE
                AND dh.DOCUMENT_NO = i.DOCUMENT_NO
                AND dh.record_type = i.record_type
                AND dh.DOCUMENT_YEAR = i.DOCUMENT_YEAR
                AND dh.ISSUE_COUNT = i.ISSUE_COUNT
                AND dh.ENDORSEMENT_NO = i.ENDORSEMENT_NO
                AND dh.APPLICATION_ID = i.APPLICATION_ID)
         INNER JOIN GLAS_DOC_ITEM_BENEFIT_INSTMT_T ib
            ON (    i.org_id = ib.org_id
                AND i.branch_id = ib.branch_id
                AND i.product_code = ib.product_code
                AND i.SUB_PRODUCT_CODE = ib.SUB_PRODUCT_CODE
                AND i.TAKAFUL_TYPE = ib.TAKAFUL_TYPE
                AND i.DOCUMENT_TYPE = ib.DOCUMENT_TYPE
                AND i.DOCUMENT_NO = ib.DOCUMENT_NO
                AND i.record_type = ib.record_type
                AND i.DOCUMENT_YEAR = ib.DOCUMENT_YEAR
                AND i.ISSUE_COUNT = ib.ISSUE_COUNT
                AND i.ENDORSEMENT_NO = ib.ENDORSEMENT_NO
                AND i.APPLICATION_ID = ib.APPLICATION_ID
                AND i.item_no = ib.item_no)
         INNER JOIN GLAS_DOC_INSURED_BENEFIT_T ibs
            ON (    ib.org_id = ibs.org_id
                AND ib.branch_id = ibs.branch_id
                AND ib.product_code = ibs.product_code
                AND ib.SUB_PRODUCT_CODE = ibs.SUB_PRODUCT_CODE
                AND ib.TAKAFUL_TYPE = ibs.TAKAFUL_TYPE
                AND ib.DOCUMENT_TYPE = ibs.DOCUMENT_TYPE
                AND ib.DOCUMENT_NO = ibs.DOCUMENT_NO
                AND ib.record_type = ibs.record_type
                AND ib.DOCUMENT_YEAR = ibs.DOCUMENT_YEAR
                AND ib.ISSUE_COUNT = ibs.ISSUE_COUNT
                AND ib.ENDORSEMENT_NO = ibs.ENDORSEMENT_NO
                AND ib.APPLICATION_ID = ibs.APPLICATION_ID
                AND ib.item_no = ibs.item_no
                AND ib.benefit_code = ibs.benefit_code)
        INNER JOIN GLAS_DOC_ITEM_INSTALLMENTS_T ibo
            ON (    ib.org_id = ibo.org_id
                AND ib.branch_id = ibo.branch_id
                AND ib.product_code = ibo.product_code
                AND ib.SUB_PRODUCT_CODE = ibo.SUB_PRODUCT_CODE
                AND ib.TAKAFUL_TYPE = ibo.TAKAFUL_TYPE
                AND ib.DOCUMENT_TYPE = ibo.DOCUMENT_TYPE
                AND ib.DOCUMENT_NO = ibo.DOCUMENT_NO
                AND  ibo.record_type ='O'
                AND ib.DOCUMENT_YEAR = ibo.DOCUMENT_YEAR
                AND ib.ISSUE_COUNT = ibo.ISSUE_COUNT
                AND ib.ENDORSEMENT_NO = ibo.ENDORSEMENT_NO
                AND ib.APPLICATION_ID = ibo.APPLICATION_ID
                AND ib.item_no = ibo.item_no
                and IB.SERIAL_NO = ibo.SERIAL_NO
                )
         INNER JOIN GLAS_DOC_BENEFIT_T b
            ON (    ibs.org_id = b.org_id
                AND ibs.branch_id = b.branch_id
                AND ibs.product_code = b.product_code
                AND ibs.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE
                AND ibs.TAKAFUL_TYPE = b.TAKAFUL_TYPE
                AND ibs.DOCUMENT_TYPE = b.DOCUMENT_TYPE
                AND ibs.DOCUMENT_NO = b.DOCUMENT_NO
                AND ibs.record_type = b.record_type
                AND ibs.DOCUMENT_YEAR = b.DOCUMENT_YEAR
                AND ibs.ISSUE_COUNT = b.ISSUE_COUNT
                AND ibs.ENDORSEMENT_NO = b.ENDORSEMENT_NO
                AND ibs.APPLICATION_ID = b.APPLICATION_ID
                AND ibs.benefit_code = b.benefit_code)
         INNER JOIN GLAS_BENEFIT_SETUP_T bs
            ON (bs.org_id = b.org_id and bs.application_id=b.application_id
AND bs.benefit_code = b.benefit_code )
         INNER JOIN GLAS_CLIENT_SETUP_T cl
            ON (dh.org_id=cl.org_id and dh.pps_party_code = cl.client_code)
    left outer JOIN TK_DOC_HEADER_MONTH_T DHM
            ON (    dh.org_id = dhm.org_id
                AND dh.branch_id = dhm.branch_id
                AND dh.product_code = dhm.product_code
                AND dh.SUB_PRODUCT_CODE = dhm.SUB_PRODUCT_CODE
                AND dh.TAKAFUL_TYPE = dhm.TAKAFUL_TYPE
                AND dh.DOCUMENT_TYPE = dhm.DOCUMENT_TYPE
                AND dh.DOCUMENT_NO = dhm.DOCUMENT_NO
                AND dh.record_type = dhm.record_type
                AND dh.DOCUMENT_YEAR = dhm.DOCUMENT_YEAR
                AND dh.ISSUE_COUNT = dhm.ISSUE_COUNT
                AND dh.ENDORSEMENT_NO = dhm.ENDORSEMENT_NO
                AND dh.APPLICATION_ID = dhm.APPLICATION_ID
                AND NVL(dhm.STATUS,'N') = 'O'
                )           
                 WHERE     (dh.endorsement_no = 0 OR dh.alteration_type IS NOT NULL) ";

            // Filters this branch on the posting date of the 'O' installment row. Single quotes in
            // the inputs are doubled so they stay inside the literal, and a null input becomes an
            // empty literal instead of throwing.
            SQL = SQL + " and ibo.post_date between '" + (DateFrom ?? "").Replace("'", "''") + "' and '" + (DateTo ?? "").Replace("'", "''") + "' ";

            // Excludes ALT_UNDWT documents here because the second branch, after union all, takes
            // exactly those. Both branches must keep the same column count and order for the union
            // to work. The second branch reads benefit figures from GLAS_DOC_INSURED_BENEFIT_uw_T
            // and adds the underwriting loading rates onto the base rates, with nulls treated as
            // zero: a null loading and a net rate of 1.2 give 1.2. It takes posting tag, user and
            // date from the benefit installment rows.
            SQL = SQL + @" and NVL(dh.alteration_type,'N')<>'ALT_UNDWT'

            union all
            SELECT i.POLICY_ITEM ISCOMMITEM,
            CL.CLIENT_DESC,
         dh.master_ref_no POLICYNO,
         dh.alteration_type,
         dh.record_type,
         i.item_No,
         i.first_name,
         i.cnic_no,
         i.date_of_birth,
         i.age,
         dh.gdh_comm_date POLICYSTARTDATE,
         dh.gdh_expiry_date POLICYENDDATE,
         i.effective_date CONTRACTSTARTDATE,
         dh.gdh_expiry_date CONTRACTENDDATE,
         TRUNC(DHM.MONTH_START) MONTH_START,
         TRUNC(DHM.MONTH_END) MONTH_END,
         dh.payment_mode,
         dh.endorsement_no,
         b.LOADING_PERCENT,
         ib.BENEFIT_CODE,
         bs.BENEFIT_DESC,
         b.BENEFIT_TYPE,
   ibs.SUM_ASSURED,
   nvl(ibs.UW_LOADING_NET_RATE,0) + nvl(ibs.NET_RATE ,0)NET_RATE,
   nvl(ibs.UW_LOADING_GROSS_RATE,0) + nvl(ibs.GROSS_RATE ,0)GROSS_RATE,
   ibs.RETENTION_SA,
   ibs.QUOTA_SHARE_SA,

         ib.SERIAL_NO installment_no,
         ib.DUE_DATE inst_date_from,
         ib.PERIOD_END_DATE inst_date_to,
         ib.INSTALLMENT_DAYS,
         ib.GROSS_CONTRIBUTION,
         ib.WAKALA_AMOUNT,
         ib.SPECIAL_DISCOUNT,
         ib.GROSS_CONT_AFTER_DISC,
         ib.QUOTA_SHARE_CONTRIBUTION,
         ib.OSF,
         ib.PTF,
         ib.POSTING_TAG,
         ib.POST_USER,
         ib.POST_DATE
    FROM tk_doc_header_t dh
         INNER JOIN GLAS_DOC_INSURED_ITEMS_T i
            ON (    dh.org_id = i.org_id
                AND dh.branch_id = i.branch_id
                AND dh.product_code = i.product_code
                AND dh.SUB_PRODUCT_CODE = i.SUB_PRODUCT_CODE
                AND dh.TAKAFUL_TYPE = i.TAKAFUL_TYPE
                AND dh.DOCUMENT_TYPE = i.DOCUMENT_TYPE
                AND dh.DOCUMENT_NO = i.DOCUMENT_NO
                AND dh.record_type = i.record_type
                AND dh.DOCUMENT_YEAR = i.DOCUMENT_YEAR
                AND dh.ISSUE_COUNT = i.ISSUE_COUNT
                AND dh.ENDORSEMENT_NO = i.ENDORSEMENT_NO
                AND dh.APPLICATION_ID = i.APPLICATION_ID)
         INNER JOIN GLAS_DOC_ITEM_BENEFIT_INSTMT_T ib
            ON (    i.org_id = ib.org_id
                AND i.branch_id = ib.branch_id
                AND i.product_code = ib.product_code
                AND i.SUB_PRODUCT_CODE = ib.SUB_PRODUCT_CODE
                AND i.TAKAFUL_TYPE = ib.TAKAFUL_TYPE
                AND i.DOCUMENT_TYPE = ib.DOCUMENT_TYPE
                AND i.DOCUMENT_NO = ib.DOCUMENT_NO
                AND i.record_type = ib.record_type
                AND i.DOCUMENT_YEAR = ib.DOCUMENT_YEAR
                AND i.ISSUE_COUNT = ib.ISSUE_COUNT
                AND i.ENDORSEMENT_NO = ib.ENDORSEMENT_NO
                AND i.APPLICATION_ID = ib.APPLICATION_ID
                AND i.item_no = ib.item_no)
         INNER JOIN GLAS_DOC_INSURED_BENEFIT_uw_T ibs
            ON (    ib.org_id = ibs.org_id
                AND ib.branch_id = ibs.branch_id
                AND ib.product_code = ibs.product_code
                AND ib.SUB_PRODUCT_CODE = ibs.SUB_PRODUCT_CODE
                AND ib.TAKAFUL_TYPE = ibs.TAKAFUL_TYPE
                AND ib.DOCUMENT_TYPE = ibs.DOCUMENT_TYPE
                AND ib.DOCUMENT_NO = ibs.DOCUMENT_NO
                AND ib.record_type = ibs.record_type
                AND ib.DOCUMENT_YEAR = ibs.DOCUMENT_YEAR
                AND ib.ISSUE_COUNT = ibs.ISSUE_COUNT
                AND ib.ENDORSEMENT_NO = ibs.ENDORSEMENT_NO
                AND ib.APPLICATION_ID = ibs.APPLICATION_ID
                AND ib.item_no = ibs.item_no
                AND ib.benefit_code = ibs.benefit_code)
         INNER JOIN GLAS_DOC_BENEFIT_T b
            ON (    ibs.org_id = b.org_id
                AND ibs.branch_id = b.branch_id
                AND ibs.product_code = b.product_code
                AND ibs.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE
                AND ibs.TAKAFUL_TYPE = b.TAKAFUL_TYPE
                AND ibs.DOCUMENT_TYPE = b.DOCUMENT_TYPE
                AND ibs.DOCUMENT_NO = b.DOCUMENT_NO
                AND ibs.record_type = b.record_type
                AND ibs.DOCUMENT_YEAR = b.DOCUMENT_YEAR
                AND ibs.ISSUE_COUNT = b.ISSUE_COUNT
                AND ibs.ENDORSEMENT_NO = b.ENDORSEMENT_NO
                AND ibs.APPLICATION_ID = b.APPLICATION_ID
                AND ibs.benefit_code = b.benefit_code)
         INNER JOIN GLAS_BENEFIT_SETUP_T bs
            ON (bs.org_id = b.org_id and bs.application_id=b.application_id
AND bs.benefit_code = b.benefit_code )
         INNER JOIN GLAS_CLIENT_SETUP_T cl
            ON (dh.org_id=cl.org_id and dh.pps_party_code = cl.client_code)
    left outer JOIN TK_DOC_HEADER_MONTH_T DHM
            ON (    dh.org_id = dhm.org_id
                AND dh.branch_id = dhm.branch_id
                AND dh.product_code = dhm.product_code
                AND dh.SUB_PRODUCT_CODE = dhm.SUB_PRODUCT_CODE
                AND dh.TAKAFUL_TYPE = dhm.TAKAFUL_TYPE
                AND dh.DOCUMENT_TYPE = dhm.DOCUMENT_TYPE
                AND dh.DOCUMENT_NO = dhm.DOCUMENT_NO
                AND dh.record_type = dhm.record_type
                AND dh.DOCUMENT_YEAR = dhm.DOCUMENT_YEAR
                AND dh.ISSUE_COUNT = dhm.ISSUE_COUNT
                AND dh.ENDORSEMENT_NO = dhm.ENDORSEMENT_NO
                AND dh.APPLICATION_ID = dhm.APPLICATION_ID
                AND NVL(dhm.STATUS,'N') = 'O'
                )
   WHERE     (dh.endorsement_no = 0 OR dh.alteration_type IS NOT NULL)
        and NVL(dh.alteration_type,'N')='ALT_UNDWT'";

            // Filters the second branch on the benefit installment's own post date. The trailing
            // parenthesis closes the "select * from (" opened at the start, so the pivot that
            // follows applies to the whole union.
            SQL = SQL + " and ib.post_date between '" + (DateFrom ?? "").Replace("'", "''") + "' and '" + (DateTo ?? "").Replace("'", "''") + "')  ";

            // The pivot implicitly groups by every column it does not name, such as policy, item,
            // endorsement, installment and posting fields, so rows differing only by benefit merge
            // into one. For each listed benefit it adds columns named alias_measure, e.g.
            // DEATH_SUM_ASSURED and DEATH_NET_RATE. Sum assured is summed and every other measure
            // takes the maximum. Hyphens anywhere in the list, codes included, become underscores,
            // since an unquoted Oracle identifier cannot contain a hyphen.
            SQL = SQL + @"pivot 
(
max(BENEFIT_DESC) BENEFIT_DESC, max(BENEFIT_TYPE) BENEFIT_TYPE
,sum(SUM_ASSURED)SUM_ASSURED,max(NET_RATE)NET_RATE,max(GROSS_RATE)GROSS_RATE,max(LOADING_PERCENT)LOADING_PERCENT
,max(RETENTION_SA)RETENTION_SA,max(QUOTA_SHARE_SA)QUOTA_SHARE_SA,
max(GROSS_CONTRIBUTION)GROSS_CONTRIBUTION,max(WAKALA_AMOUNT)WAKALA_AMOUNT,max(SPECIAL_DISCOUNT)SPECIAL_DISCOUNT,
max(GROSS_CONT_AFTER_DISC)GROSS_CONT_AFTER_DISC,max(QUOTA_SHARE_CONTRIBUTION)QUOTA_SHARE_CONTRIBUTION,max(OSF)OSF,max(PTF)PTF
for benefit_code in ( " + listagg.Replace("-","_")+"))";


            // ToString on a string returns the same text. Nothing beyond the benefit lookup has
            // run by this point.
            return SQL.ToString();
        }
    }

}
