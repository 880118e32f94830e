/*
 * Runs read-only Oracle lookups and returns each result as a DataTable: a filtered search of
 * document headers, the settlement rows for a reference number, and the provisional receipts for a
 * master reference number. Each method builds its SQL text in StringBuilders, collects
 * OracleParameter objects for the values it binds, and hands both to DB.ExecuteQuery in one call.
 * No state is kept between calls, so the methods can be called in any order.
 */
using Oracle.ManagedDataAccess.Client;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.GLAS;

namespace FenleRex.WelneLix.Services.GTAS
{
    public class PMDInquiryGTASService
    {
        /// <summary>
        /// Joins the header, sub-product, client and payment-mode parameter tables and adds one
        /// bound condition for each filter in the model; the three builders are joined only at the
        /// end as select + from + where.
        /// </summary>
        public DataTable GetLookUp(DocumentEntryDataModel model)
        {
            // Both reserve words go into the SQL as quoted literals, not as bind parameters, so
            // their cached values become part of the query text.
            string GLAS_APP_ID = FenleRex.DordaTia.Utils.CacheManager.GetReserveWord("GLAS_APP_ID");
            string GENERAL_PARAMETER_APP_ID = FenleRex.DordaTia.Utils.CacheManager.GetReserveWord("GENERAL_PARAMETER_APP_ID");
            // Only the alteration-type setup is outer-joined, so headers with no matching
            // alteration type are still returned, with a null alteration description; the other
            // tables are comma-joined and matched in the WHERE clause.
            StringBuilder from = new StringBuilder(
                "TK_DOC_HEADER_T a left outer join GLAS_ALTERATION_TYPE_SETUP_T T on (T.ORG_ID=a.ORG_ID and t.ALTERATION_TYPE=a.ALTERATION_TYPE AND t.application_id = '" + GLAS_APP_ID + "'), GLAS_SUB_PRODUCT_SETUP_T b, GLAS_CLIENT_SETUP_T p ,GEN_PARAM_SETUPHD_T g ,GEN_PARAM_SETUP_DTL_T gp "
            );
            // This base clause holds the comma-join conditions and must come first, because every
            // later condition is appended with a leading "and".
            StringBuilder where = new StringBuilder(
                "WHERE a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE AND a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = p.CLIENT_CODE AND a.ORG_ID = p.ORG_ID AND g.ORG_ID = gp.ORG_ID AND g.SETUP_ID = gp.SETUP_ID AND gp.ORG_ID = a.ORG_ID AND gp.APPLICATION_ID = g.APPLICATION_ID AND a.APPLICATION_ID  = b.APPLICATION_ID "
            );
            // ORG_ID is bound from the model without the DBNull fallback that the other mandatory
            // filters use.
            List<OracleParameter> parameters = new List<OracleParameter> { new OracleParameter("ORG_ID", model.OrgId) };
            where.Append(" and a.ORG_ID=:ORG_ID "); //implicit variable concept
            where.Append(" and a.DOCUMENT_TYPE=:DOCUMENT_TYPE ");
            // A null filter value is bound as DBNull, and in SQL "column = NULL" never matches, so
            // a missing document type, branch, application, takaful type or record type returns no
            // rows rather than all rows.
            parameters.Add(new OracleParameter("DOCUMENT_TYPE", (object)model.DocType ?? DBNull.Value));
            where.Append(" and a.BRANCH_ID=:BRANCH_ID");
            parameters.Add(new OracleParameter("BRANCH_ID", (object)model.BranchId ?? DBNull.Value));
            where.Append(" and a.APPLICATION_ID=:APPLICATION_ID ");
            parameters.Add(new OracleParameter("APPLICATION_ID", (object)model.AppId ?? DBNull.Value));
            where.Append(" and a.TAKAFUL_TYPE=:TAKAFUL_TYPE ");
            parameters.Add(new OracleParameter("TAKAFUL_TYPE", (object)model.InsuType ?? DBNull.Value));
            where.Append(" and a.RECORD_TYPE=:RECORD_TYPE ");
            parameters.Add(new OracleParameter("RECORD_TYPE", (object)model.RecordType ?? DBNull.Value));
            where.Append(" and gp.ABBREVIATION = a.PAYMENT_MODE ");
            where.Append(" and g.SETUP_NAME='PAYMENT MODE' AND g.APPLICATION_ID  = '").Append(GENERAL_PARAMETER_APP_ID).Append("' ");
            // The date range applies only when both ends are given; a lone FromDate or ToDate is
            // ignored. trunc drops the time of day, so a header created late on the ToDate day
            // still falls inside the range.
            if (!string.IsNullOrEmpty(model.FromDate) && !string.IsNullOrEmpty(model.ToDate))
            {
                where.Append(" AND trunc(a.CREATION_DATE) between  to_date(:FROM_DATE,'" + DateFormats.DD_MM_YYYY + "') and to_date(:TO_DATE,'" + DateFormats.DD_MM_YYYY + "') ");
                parameters.Add(new OracleParameter("FROM_DATE", model.FromDate));
                parameters.Add(new OracleParameter("TO_DATE", model.ToDate));
            }
            // The policy holder filter is added only when a value is given, so an empty string
            // here means any client.
            if (!string.IsNullOrEmpty(model.PolicyHolder))
            {
                where.Append(" and a.PPS_PARTY_CODE=:PPS_PARTY_CODE ");
                parameters.Add(new OracleParameter("PPS_PARTY_CODE", model.PolicyHolder));
            }
            // The master reference filter is optional in the same way; when present it narrows the
            // result to one policy's headers.
            if (!string.IsNullOrEmpty(model.MasterRef))
            {
                where.Append(" and a.MASTER_REF_NO=:MASTER_REF_NO ");
                parameters.Add(new OracleParameter("MASTER_REF_NO", model.MasterRef));
            }
            where.Append(" order by DOCUMENT_YEAR,DOCUMENT_NO,endorsement_no");

            // Most dates come back twice: a _DISPLAY copy in the dash month-name format for
            // showing and a day-month-year copy for editing. POLICY_STATUS is Active while the
            // expiry date is today or later and Grace for one month after it, so a policy that
            // expired ten days ago still satisfies ADD_MONTHS(expiry,1) >= today and shows as
            // Grace. SORT_ID joins day, month and year digits into one string. The approval
            // subqueries give one pending approver (ROWNUM=1 with no ordering picks any one), a
            // count of rows whose status is 'N' or null, and a count of all approval rows for the
            // same document key.
            StringBuilder select = new StringBuilder(
                "to_char(a.IFRS_DATE,'" + DateFormats.DD_MM_YYYY + "') IFRS_DATE, a.CONVERT_TAG, a.REVISED_TAG, a.OCCUPATIONAL_CLASS, a.COVER_TYPE,a.CONVERTED_POLICY_NO, a.DOCUMENT_DAYS,a.PERIOD_TYPE" +
                " ,a.ORG_ID, a.BRANCH_ID, a.PRODUCT_CODE,a.RECEIVABLE_FROM, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO" +
                " ,a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID, p.CLIENT_DESC as PolicyHolder" +
                " ,a.POSTING_TAG,a.ORG_BRANCH_ID" +
                " ,a.GDH_DOC_REFERENCE_NO, a.PPS_PARTY_CODE,GDH_SUM_INSURED," + DBSyntax.NVL + "(GDH_GROSS_PREMIUM,0) GDH_GROSS_PREMIUM,GDH_NET_PREMIUM, b.DESCRIPTION" +
                " ,to_char(GDH_ISSUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') GDH_ISSUE_DATE_DISPLAY" +
                " ,to_char(GDH_ISSUE_DATE,'" + DateFormats.DD_MM_YYYY + "') GDH_ISSUE_DATE" +
                " ,to_char(GDH_COMM_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') GDH_COMM_DATE_DISPLAY" +
                " ,to_char(GDH_COMM_DATE,'" + DateFormats.DD_MM_YYYY + "') GDH_COMM_DATE" +
                " ,to_char(ALTERATION_DATE,'" + DateFormats.DD_MM_YYYY + "') ALTERATION_DATE" +
                " ,to_char(ALTERATION_ISSUE_DATE,'" + DateFormats.DD_MM_YYYY + "') ALTERATION_ISSUE_DATE" +
                " ,to_char(GDH_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') GDH_EXPIRY_DATE_DISPLAY" +
                " ,to_char(GDH_EXPIRY_DATE,'" + DateFormats.DD_MM_YYYY + "') GDH_EXPIRY_DATE" +
                " ,to_char(GDH_EXPIRY_DATE,'" + DateFormats.DD_MM_YYYY + "') GDH_EXPIRY_DATE_FORMATTED" +
                " ,a.REMARKS, a.MEMBER_ID_TYPE, a.PREMIUM_BASIS, a.PRODUCER_CODE, a.CURRENCY_CODE, a.PAYMENT_MODE, a.PAYER_TYPE, a.RATE_BASED_ON, a.DATA_TYPE,a.COST_CENTER_CODE" +
                " ,a.MEMBER_ID_LABEL, a.WAKALA_FEE, a.LOADING_OVRD_RATE, a.LOADING_RATE, a.POLICY_FEE, a.OVERRIDING_RATE, a.EXCHANGE_RATE" +
                " ,a.LOADING_RATE, a.SUB_DOCUMENT_NO, a.CREATED_BY, a.SPECIALDISCOUNT, a.SPECIALDISCOUNTAMOUNT, a.BASE_DOC_NO, a.MAX_AGE_LIMIT,a.CLASS_LOAD_BASIS,a.MASTER_REF_NO " +
                " ,a.SUB_PRODUCT_CODE, a.STANDARD_TREATY " +
                " ,to_char(NEXT_DUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') NEXT_DUE_DATE" +
                " ,to_char(QUOTATION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') QUOTATION_DATE" +
                " ,to_char(a.CREATION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') CREATION_DATE" +
                " ,to_char(a.POST_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') POST_DATE" +
                " ,a.LAST_UPDATED_BY ,to_char(a.LAST_UPDATE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') LAST_UPDATE_DATE" +
                " ,to_char(a.CREATION_DATE,'dd')||to_char(a.CREATION_DATE,'mm')||to_char(a.CREATION_DATE,'yyyy') SORT_ID , a.CREATED_BY, a.BASE_DOC_NO, a.ALTERATION_TYPE,t.DESCRIPTION alteration,gp.ABBREVIATION,gp.DESCRIPTION Payment_Type ,DISCOUNT_PCT_NO_WAKALA ,DISCOUNT_AMOUNT_NO_WAKALA,BUSINESS_TYPE" +
                " ,case when trunc(GDH_EXPIRY_DATE)>=trunc(sysdate) then 'Active' when ADD_MONTHS(trunc(GDH_EXPIRY_DATE),1)>=TRUNC(SYSDATE) THEN 'Grace' else 'In-Active' end as POLICY_STATUS,LOCK_TAG,LOCK_USER,LOCK_DATE,APPROVE_TAG " +
                " ,(SELECT approver FROM GLAS_DOC_APPROVAL_T da WHERE NVL(da.APPROVAL_STATUS,'N')<>'Y' AND ROWNUM=1 and da.org_id=a.org_id and da.branch_id=a.branch_id and da.product_code=a.product_code and da.sub_product_code=a.sub_product_code and da.takaful_type=a.takaful_type and da.document_type=a.document_type and da.document_no=a.document_no and da.record_type=a.record_type and da.document_year=a.document_year and da.issue_count=a.issue_count and da.endorsement_no=a.endorsement_no and da.application_id=a.application_id) as APPROVER " +
                " ,(SELECT COUNT(*) FROM GLAS_DOC_APPROVAL_T da WHERE NVL(da.APPROVAL_STATUS,'N')='N' and da.org_id=a.org_id and da.branch_id=a.branch_id and da.product_code=a.product_code and da.sub_product_code=a.sub_product_code and da.takaful_type=a.takaful_type and da.document_type=a.document_type and da.document_no=a.document_no and da.record_type=a.record_type and da.document_year=a.document_year and da.issue_count=a.issue_count and da.endorsement_no=a.endorsement_no and da.application_id=a.application_id) as NON_APPROVED_COUNT " +
                " ,(SELECT COUNT(*) FROM GLAS_DOC_APPROVAL_T da WHERE da.org_id=a.org_id and da.branch_id=a.branch_id and da.product_code=a.product_code and da.sub_product_code=a.sub_product_code and da.takaful_type=a.takaful_type and da.document_type=a.document_type and da.document_no=a.document_no and da.record_type=a.record_type and da.document_year=a.document_year and da.issue_count=a.issue_count and da.endorsement_no=a.endorsement_no and da.application_id=a.application_id) as ALL_APPROVAL_COUNT "
                );
            // StringBuilder operands are turned into strings by the concatenation. The where
            // builder already ends with ORDER BY, so any new condition must be appended before
            // that ORDER BY line, not after it.
            string Query = "select " + select + " from " + from + where;
            // Parameters are added in the same order as their placeholders appear in the text, and
            // FROM_DATE/TO_DATE and the optional filters are added only when their placeholders
            // are.
            return DB.ExecuteQuery(Query, parameters.ToArray());
        }

        /// <summary>
        /// Returns the settlement headers for one org, branch and reference number, with each
        /// settlement's type code and description and a day-month-year copy of its date.
        /// </summary>
        public DataTable GetLookUpSettlement(CommonParamsDataModel model)
        {
            StringBuilder query = new StringBuilder(
            "select SETTIN.*, SETTIN.SETT_NO ");
            query.Append(" , to_char(SETTIN.SETT_DATE,'" + DateFormats.DD_MM_YYYY + "') SETT_DATE_DISPLAY ,SETTSETUP.TYPE_CODE, SETTSETUP.TYPE_DESCRIPTION SETTLEMENT_TYPE_DESCRIPTION ");
            // A LEFT JOIN keeps settlements whose type code has no setup row; their TYPE_CODE and
            // SETTLEMENT_TYPE_DESCRIPTION come back null.
            query.Append(" FROM TK_DOC_SETTLEMENT_HD_T SETTIN LEFT JOIN IL_SETTLEMENT_TYPE_SETUP_T SETTSETUP ON SETTIN.SETT_TYPE = SETTSETUP.TYPE_CODE where SETTIN.ORG_ID=:ORG_ID");
            query.Append(" and SETTIN.BRANCH_ID=:BRANCH_ID");
            // PMD_REF_NO is bound from model.MasterRefNo; if it is null, the comparison never
            // matches and the table is empty.
            query.Append(" AND SETTIN.PMD_REF_NO = :PMD_REF_NO ");
            // No leading space is needed here because the previous fragment ends with one.
            query.Append("order by SETTIN.SETT_NO");

            return DB.ExecuteQuery(query.ToString(), new OracleParameter[] {
                new OracleParameter("ORG_ID", (object)model.OrgId ?? DBNull.Value),
                new OracleParameter("BRANCH_ID", (object)model.BranchId ?? DBNull.Value),
                new OracleParameter("PMD_REF_NO", (object)model.MasterRefNo ?? DBNull.Value) });
        }

        /// <summary>
        /// Returns provisional receipts that have at least one detail line carrying the given
        /// master reference number, with bank, branch, account and client descriptions joined in.
        /// </summary>
        public DataTable GetPolicyPR(FenleRex.WelneLix.Models.ILAS.DocumentHeaderModelILAS model)
        {
            StringBuilder query = new StringBuilder("select ");
            // Null tags read as 'N' and a null status reads as 'Pending'. The knock-off date comes
            // back as a raw date (KODATE_AS_DATE) plus two formatted strings. DISTINCT removes
            // rows that the joins repeat with identical values.
            query.Append(" DISTINCT  " + DBSyntax.NVL + "(ORIGINAL_TAG, 'N') ORIGINAL_TAG," + DBSyntax.NVL + "(R.PR_ORIGINAL_TAG, 'N') PR_ORIGINAL_TAG, CL.CLIENT_DESC, R.SL_TYPE,R.SL_CODE,bs.BANK_CODE, br.BRANCH_CODE,R.VOUCHER_TYPE,CL.CLIENT_DESC SL_DESC,R.KNOCKOFF_DATE KODATE_AS_DATE,to_char(R.KNOCKOFF_DATE,'DD-MM-yyyy') KNOCKOFF_DATE,to_char(R.KNOCKOFF_DATE,'yyyy/mm/dd') KNOCKOFF_DATE_DISPLAY,bs.BANK_NAME,br.BRANCH_NAME,ba.ACCOUNT_TITLE,R.INSTRUMENT_TYPE,R.INSTRUMENT_NUMBER,to_char(R.INSTRUMENT_DATE,'DD-MM-yyyy') INSTRUMENT_DATE,DRAWN_ON,R.INSTRUMENT_AMOUNT, " + DBSyntax.NVL + "(R.LOCK_CHECK,'N') LOCK_CHECK,R.ORG_ID,R.BRANCH_ID,R.RECEIPT_NO," + DBSyntax.NVL + "(R.STATUS,'Pending') STATUS,PRD.RECEIVED_AMOUNT,PRD.ADVANCE_AMOUNT ");
            query.Append(" from  PROVISIONAL_RECEIPT_HEADER_T R ");
            // These are inner joins, so a receipt whose bank, branch, account or client has no
            // setup row is left out of the result.
            query.Append(" Inner join GL_BANK_SETUP_T bs on  bs.ORG_ID=R.ORG_ID  and bs.BANK_CODE=R.BANK_CODE ");
            query.Append(" Inner join GL_BANK_BRANCH_SETUP_T br on  br.ORG_ID=R.ORG_ID and br.BANK_CODE=R.BANK_CODE and br.BRANCH_CODE=R.BRANCH_CODE  ");
            query.Append(" Inner join Gl_BANK_ACCOUNT_T ba on  ba.ORG_ID=R.ORG_ID   and ba.BANK_CODE=R.BANK_CODE and ba.BRANCH_CODE=R.BRANCH_CODE and BA.ACCOUNT_CODE = r.bank_account  ");
            query.Append(" Inner join GLAS_CLIENT_SETUP_T CL on CL.ORG_ID=R.ORG_ID  AND CL.CLIENT_CODE=R.SL_CODE  ");
            query.Append(" Inner join PROVISIONAL_RECEIPT_DETAIL_T PRD on PRD.ORG_ID=R.ORG_ID  AND PRD.BRANCH_ID=R.BRANCH_ID AND PRD.RECEIPT_NO=R.RECEIPT_NO AND R.PR_MONTH =PRD.PR_MONTH AND R.PR_YEAR = PRD.PR_YEAR ");
            query.Append(" where R.ORG_ID=:ORG_ID");
            query.Append(" and R.BRANCH_ID=:BRANCH_ID");
            query.Append(" AND PRD.MASTER_REF_NO=:MASTER_REF_NO ");
            // Multiplying by 1 makes Oracle sort receipt numbers as numbers, so in descending
            // order "10" comes before "9", where a text sort would put "9" first. A receipt number
            // that cannot be read as a number raises an Oracle conversion error.
            query.Append("ORDER BY R.KNOCKOFF_DATE desc,R.RECEIPT_NO*1 DESC ");
            return DB.ExecuteQuery(query.ToString(), new OracleParameter[] {
                new OracleParameter("ORG_ID", (object)model.OrgId ?? DBNull.Value),
                new OracleParameter("BRANCH_ID", (object)model.BranchId ?? DBNull.Value),
                new OracleParameter("MASTER_REF_NO", (object)model.MasterRefNo ?? DBNull.Value) });
        }
    }
}
