/*
 * Reads claim-related data from Oracle tables: settled and approved amounts, active investigators,
 * endorsement numbers, required documents, insured beneficiaries, assessments and payment
 * vouchers. Each method builds one SQL text, binds values taken mostly from a ClaimModel as named
 * OracleParameters, and returns what DB.ExecuteQuery gives back for that text and array. The
 * methods share no state with each other beyond the DB member they all call, so they can be called
 * in any order. CheckInvestigatorPaymentVoucher is the one method that runs two queries in
 * sequence, feeding a value read by the first into the second. It turns the outcome into a bool.
 */
using System;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using System.Data;
using FenleRex.WelneLix.Models.Claim;
using FenleRex.BelvaVia.Models;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.ClaimEntity
{
    public partial class ClaimProcessingService
    {
        /// <summary>
        /// Totals BENEFIT_AMOUNT over settlement distribution rows for one insured and benefit in a
        /// claim year, across every accepted claim of that insured rather than one claim. No
        /// CLAIM_NO filter is applied. Because SUM is an aggregate without GROUP BY, the result has
        /// one row; when nothing matches, SETTLEMENT_AMOUNT in that row is DBNull rather than 0, so
        /// callers must handle both.
        /// </summary>
        public DataTable GetSettledAmount(ClaimModel model)
        {

            StringBuilder strCmdText = new StringBuilder("select ");
            strCmdText.Append(" SUM(bds.BENEFIT_AMOUNT)SETTLEMENT_AMOUNT ");
            strCmdText.Append(" from TK_CLAIM_SETT_BNF_DIST_T bds ");
            // The join is written as LEFT, but the WHERE tests on ci.APPLICATION_ID,
            // ci.INSURED_ID, ci.CLAIM_STATUS and ci.CLAIM_YEAR drop every distribution row that
            // has no matching intimation. In effect only rows whose claim intimation exists and
            // matches are summed.
            strCmdText.Append(" left join TK_CLAIM_INTIMATION_T ci on ci.ORG_ID = bds.ORG_ID and ci.BRANCH_ID = bds.BRANCH_ID and ci.SUB_PRODUCT_CODE = bds.SUB_PRODUCT_CODE and bds.CLAIM_NO=ci.CLAIM_NO ");
            strCmdText.Append(" where ");
            strCmdText.Append(" bds.ORG_ID=:ORG_ID");
            strCmdText.Append(" and bds.BRANCH_ID=:BRANCH_ID ");
            strCmdText.Append(" AND CI.APPLICATION_ID=:APPLICATION_ID ");
            strCmdText.Append(" and bds.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE");
            strCmdText.Append(" AND ci.INSURED_ID = :INSURED_ID ");
            strCmdText.Append(" AND bds.BENEFIT_CODE = :BENEFIT_CODE ");
            // Only intimations with status 'A' count toward the settled total; distributions under
            // claims in any other status are ignored.
            strCmdText.Append(" AND ci.CLAIM_STATUS='A' ");
            strCmdText.Append(" AND CI.CLAIM_YEAR=:CLAIM_YEAR");

            OracleParameter[] objOraParameters = new OracleParameter[]{
                                                     new OracleParameter("ORG_ID", model.OrgId),
                                                     new OracleParameter("BRANCH_ID", model.BranchId),
                                                     new OracleParameter("APPLICATION_ID", model.APPLICATION_ID),
                                                     new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                                                     new OracleParameter("INSURED_ID", model.InsuredId),
                                                     new OracleParameter("BENEFIT_CODE", model.BENEFIT_CODE),
                                                     new OracleParameter("CLAIM_YEAR", model.CLAIM_YEAR)
                                                };

            return DB.ExecuteQuery(strCmdText.ToString(), objOraParameters);
        }

        /// <summary>
        /// Sums ASSESSMENT_AMOUNT for one claim and benefit, counting only assessments in status
        /// 'A'. Like GetSettledAmount, the query always yields a single row.
        /// PREVIOUSLY_APPROVED_AMOUNT is DBNull when the claim has no accepted assessment for that
        /// benefit.
        /// </summary>
        public DataTable GetPreviouslyApprovedAmount(ClaimModel model)
        {
            StringBuilder strCmdText = new StringBuilder("SELECT ");

            strCmdText.Append(" SUM(ASSESSMENT_AMOUNT)AS PREVIOUSLY_APPROVED_AMOUNT ");
            strCmdText.Append(" FROM TK_CLAIM_ASSESSMENT_T ");
            strCmdText.Append(" WHERE ORG_ID=:ORG_ID ");
            strCmdText.Append(" and BRANCH_ID=:BRANCH_ID ");
            strCmdText.Append(" and APPLICATION_ID=:APPLICATION_ID ");
            strCmdText.Append(" and SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ");
            strCmdText.Append(" and CLAIM_NO=:CLAIM_NO");
            strCmdText.Append(" and BENEFIT_CODE=:BENEFIT_CODE ");
            strCmdText.Append(" AND ASSESSMENT_STATUS='A' ");
            strCmdText.Append(" AND CLAIM_YEAR=:CLAIM_YEAR");

            OracleParameter[] objOraParameters = new OracleParameter[]{
                                                     new OracleParameter("ORG_ID", model.OrgId),
                                                     new OracleParameter("BRANCH_ID", model.BranchId),
                                                     new OracleParameter("APPLICATION_ID", model.APPLICATION_ID),
                                                     new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                                                     new OracleParameter("CLAIM_NO", model.ClaimNo),
                                                     new OracleParameter("BENEFIT_CODE", model.BENEFIT_CODE),
                                                     new OracleParameter("CLAIM_YEAR", model.CLAIM_YEAR)
                                                };

            return DB.ExecuteQuery(strCmdText.ToString(), objOraParameters);
        }

        /// <summary>
        /// Lists service providers of type 'I' with ACTIVE = 'Y' for one organisation, returning
        /// SP_CODE and the cleaned SP_DESC. Inactive providers never appear here.
        /// GetClaimInvestigator, by contrast, joins the provider table without the ACTIVE test, so
        /// an already assigned investigator still shows after deactivation.
        /// </summary>
        public DataTable GetInvestigatorCode(string OrgId)
        {
            // Strips the text 'amp;' from descriptions, so an HTML-escaped "&amp;" shows as "&".
            // The same text is removed anywhere else it occurs.
            string strCmdText = "SELECT a.SP_CODE,REGEXP_REPLACE(a.SP_DESC,'amp;','') AS SP_DESC FROM GLAS_SERVICE_PROVIDER_T a " +
                                " where a.ORG_ID=:ORG_ID " +
                                " and a.SP_TYPE='I' and ACTIVE='Y'";

            OracleParameter[] objOraParameters = new OracleParameter[]{
                                                     new OracleParameter("ORG_ID", OrgId)
                                                };

            return DB.ExecuteQuery(strCmdText, objOraParameters);
        }

        /// <summary>
        /// Returns the highest endorsement number of posted ('Y') documents of record type 'P'
        /// under one master reference and issue count, issued on or before the event date. NVL
        /// around MAX means one row always comes back. When no document qualifies, ENDORSEMENT_NO
        /// is 0 rather than null.
        /// </summary>
        public DataTable GetMaxEndorsementNo(string OrgId, string EventDate, string MasterReference, string IssueCount)
        {
            StringBuilder strCmdText = new StringBuilder("SELECT ");
            strCmdText.Append(" nvl(MAX(endorsement_no),0) as ENDORSEMENT_NO ");
            strCmdText.Append(" FROM tk_doc_header_t");
            strCmdText.Append(" where org_id=:ORG_ID ");
            // EventDate is bound as a string and parsed by TO_DATE using the
            // DateFormats.DD_MM_YYYY mask, which is concatenated into the SQL text. A caller must
            // pass the date in that same format, or Oracle raises a conversion error. The <=
            // comparison includes documents issued on the event date itself.
            strCmdText.Append(" and gdh_issue_date <= to_date(:EVENT_DATE,'"+DateFormats.DD_MM_YYYY+"') ");
            strCmdText.Append(" AND record_type='P' ");
            strCmdText.Append(" and MASTER_REF_NO=:MASTER_REF_NO ");
            strCmdText.Append(" AND POSTING_TAG='Y' ");
            strCmdText.Append(" and issue_count=:ISSUE_COUNT");

            OracleParameter[] objOraParameters = new OracleParameter[]{
                                                     new OracleParameter("ORG_ID", OrgId),
                                                     new OracleParameter("EVENT_DATE", EventDate),
                                                     new OracleParameter("MASTER_REF_NO", MasterReference),
                                                     new OracleParameter("ISSUE_COUNT", IssueCount)
                                                };

          return  DB.ExecuteQuery(strCmdText.ToString(), objOraParameters);
        }

        /// <summary>
        /// Lists the documents required for one loss type under an organisation and application,
        /// from the requirement map table. The alias columns code and description repeat
        /// DOC_REQUIREMENT_CODE and REQUIRED_DOCUMENT under generic names, so the result has both
        /// the original and the aliased column for each value. No rows come back when the loss type
        /// has no mapping.
        /// </summary>
        public DataTable GetRequiredAttachmentType(string OrgId,string AppId,string LossType)
        {
            StringBuilder strCmdText = new StringBuilder("select ");
            strCmdText.Append(" ORG_ID,LOSS_TYPE_CODE,DOC_REQUIREMENT_CODE,REQUIRED_DOCUMENT,DOC_REQUIREMENT_CODE code,REQUIRED_DOCUMENT description ");
            strCmdText.Append(" from LT_DOCUMENT_REQUIREMENT_MAP_T");
            strCmdText.Append(" where ");
            strCmdText.Append(" ORG_ID=:ORG_ID ");
            strCmdText.Append(" AND LOSS_TYPE_CODE=:LOSS_TYPE_CODE ");
            strCmdText.Append(" and application_id=:APPLICATION_ID");

            OracleParameter[] objOraParameters = new OracleParameter[]{
                                                     new OracleParameter("ORG_ID", OrgId),
                                                     new OracleParameter("LOSS_TYPE_CODE", LossType),
                                                     new OracleParameter("APPLICATION_ID", AppId)
                                                };

            return DB.ExecuteQuery(strCmdText.ToString(), objOraParameters);
        }

        /// <summary>
        /// Lists beneficiary codes and names recorded for one insured item on a policy. The policy
        /// is identified by model.PolicyNo, matched against the header's MASTER_REF_NO, and the
        /// item by model.InsuredId, matched as ITEM_NO. Beneficiary rows are tied to their document
        /// header through the full document key, including endorsement and issue count.
        /// </summary>
        public DataTable GetInsuredBeneficiary(ClaimModel model)
        {
            StringBuilder strCmdText = new StringBuilder(" SELECT A.BENEFICIARY_CODE,A.BENEFICIARY_NAME FROM  GLAS_DOC_INSURED_BENEFICIARY_T A ");
            strCmdText.Append(" INNER JOIN TK_DOC_HEADER_T H ON A.ORG_ID=H.ORG_ID AND A.BRANCH_ID=H.BRANCH_ID AND A.PRODUCT_CODE=H.PRODUCT_CODE AND A.TAKAFUL_TYPE=H.TAKAFUL_TYPE AND A.DOCUMENT_TYPE=H.DOCUMENT_TYPE");
            strCmdText.Append(" AND A.DOCUMENT_NO=H.DOCUMENT_NO AND A.RECORD_TYPE=H.RECORD_TYPE AND A.DOCUMENT_YEAR=H.DOCUMENT_YEAR AND A.ENDORSEMENT_NO=H.ENDORSEMENT_NO AND A.APPLICATION_ID=H.APPLICATION_ID ");
            strCmdText.Append(" AND A.ISSUE_COUNT=H.ISSUE_COUNT AND A.SUB_PRODUCT_CODE=H.SUB_PRODUCT_CODE");
            // There is no endorsement filter and no DISTINCT. A beneficiary recorded on several
            // endorsements or issues of the same policy therefore comes back once per matching
            // header row.
            strCmdText.Append(" WHERE A.ORG_ID=:ORG_ID ");
            strCmdText.Append(" AND A.BRANCH_ID=:BRANCH_ID ");
            strCmdText.Append(" AND A.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ");
            strCmdText.Append(" AND A.APPLICATION_ID=:APPLICATION_ID ");
            strCmdText.Append(" AND H.MASTER_REF_NO=:MASTER_REF_NO  ");
            strCmdText.Append(" AND A.ITEM_NO=:ITEM_NO ");

            OracleParameter[] objOraParameters = new OracleParameter[]{
                                                     new OracleParameter("ORG_ID", model.OrgId),
                                                     new OracleParameter("BRANCH_ID", model.BranchId),
                                                     new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                                                     new OracleParameter("APPLICATION_ID", model.AppId),
                                                     new OracleParameter("MASTER_REF_NO", model.PolicyNo),
                                                     new OracleParameter("ITEM_NO", model.InsuredId)
                                                };

            return DB.ExecuteQuery(strCmdText.ToString(), objOraParameters);
        }

        /// <summary>
        /// Returns the investigator rows for one claim assessment, together with the provider's
        /// description and type and a readable submission status. Investigator, provider and
        /// parameter tables are joined with comma syntax and WHERE conditions. An investigator row
        /// is left out if its code has no provider row, or if its SUBMISSION_STATUS has no matching
        /// 'SUBMISSION STATUS' abbreviation in the parameter setup.
        /// </summary>
        public DataTable GetClaimInvestigator(ClaimModel model)
        {
            StringBuilder strCmdText = new StringBuilder("SELECT ");
            strCmdText.Append(" i.ORG_ID,i.BRANCH_ID,i.BENEFIT_CODE,i.ASSESSMENT_ID,i.SUBMISSION_STATUS,i.SUB_PRODUCT_CODE,i.CLAIM_NO");
            strCmdText.Append(" ,i.SERIAL_CODE,i.INVESTIGATOR_CODE,i.claim_year,");
            // The appointment date is emitted twice: once in the DD_MM_YYYY form that the
            // EVENT_DATE style parameters elsewhere use, and once in the DD_MON_YYYY_DASH form
            // under the _DISPLAY alias. Callers pick whichever column they need.
            strCmdText.Append(" to_char(i.APPOINTMENT_DATE, '"+DateFormats.DD_MM_YYYY+"') APPOINTMENT_DATE");
            strCmdText.Append(" ,to_char(i.APPOINTMENT_DATE, '"+DateFormats.DD_MON_YYYY_DASH+"') APPOINTMENT_DATE_DISPLAY");
            strCmdText.Append(" , to_char(i.SUBMISSION_DATE, '"+DateFormats.DD_MM_YYYY+"') SUBMISSION_DATE_FORMATTED");
            strCmdText.Append(" , i.FILE_NAME, sp.SP_DESC,sp.SP_TYPE,(b.DESCRIPTION)STATUS");
            strCmdText.Append(" FROM TK_CLAIM_INVESTIGATOR_T i, GLAS_SERVICE_PROVIDER_T sp,GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b");

            strCmdText.Append(" where a.ORG_ID=b.ORG_ID and a.APPLICATION_ID=b.APPLICATION_ID and a.SETUP_ID=b.SETUP_ID ");
            strCmdText.Append(" and a.APPLICATION_ID=:APPLICATION_ID");
            strCmdText.Append(" and a.ORG_ID=i.ORG_ID AND i.ORG_ID = sp.ORG_ID AND i.INVESTIGATOR_CODE = sp.SP_CODE ");
            strCmdText.Append(" AND i.CLAIM_NO =:CLAIM_NO ");
            strCmdText.Append(" and i.ORG_ID = :ORG_ID ");
            strCmdText.Append(" and i.BRANCH_ID = :BRANCH_ID ");
            strCmdText.Append(" and i.SUB_PRODUCT_CODE = :SUB_PRODUCT_CODE ");
            strCmdText.Append(" and i.BENEFIT_CODE=:BENEFIT_CODE ");
            strCmdText.Append(" AND i.ASSESSMENT_ID=:ASSESSMENT_ID ");
            // Status text comes from the parameter detail row whose ABBREVIATION equals the stored
            // code. If two setups named 'SUBMISSION STATUS' exist for the same organisation and
            // application, each investigator row would come back once per setup.
            strCmdText.Append(" and a.SETUP_NAME='SUBMISSION STATUS' AND b.ABBREVIATION=i.SUBMISSION_STATUS ");
            strCmdText.Append(" AND i.CLAIM_YEAR=:CLAIM_YEAR");

            OracleParameter[] objOraParameters = new OracleParameter[]{
                                                     new OracleParameter("APPLICATION_ID", model.AppId),
                                                     new OracleParameter("CLAIM_NO", model.ClaimNo),
                                                     new OracleParameter("ORG_ID", model.OrgId),
                                                     new OracleParameter("BRANCH_ID", model.BranchId),
                                                     new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                                                     new OracleParameter("BENEFIT_CODE", model.BENEFIT_CODE),
                                                     new OracleParameter("ASSESSMENT_ID", model.ASSESSMENT_ID),
                                                     new OracleParameter("CLAIM_YEAR", model.CLAIM_YEAR)
                                                };

            return DB.ExecuteQuery(strCmdText.ToString(), objOraParameters);
        }

        /// <summary>
        /// Returns the settlement voucher for one claim, benefit and settlement id, shaped like a
        /// payment row. Oracle treats the empty string literal as NULL, so CHEQUE_AMOUNT and
        /// CHEQUE_DATE are always null columns here. They are present only so the shape lines up
        /// with rows that do carry cheque data. An unknown SETTLEMENT_ID gives an empty table.
        /// </summary>
        public DataTable GetSettlementPaymentDetail(ClaimModel model)
        {
            StringBuilder strCmdText = new StringBuilder("select ");
            strCmdText.Append(" VOUCHER_NO AS VOUCHER_REF_NO");
            strCmdText.Append(" ,to_char(CREATION_DATE,'"+DateFormats.DD_MM_YYYY+"') AS VOUCHER_DATE");
            strCmdText.Append(" , SETTLEMENT_AMOUNT AS VOUCHER_AMOUNT,'' AS CHEQUE_AMOUNT ,'' AS CHEQUE_DATE ");
            strCmdText.Append(" from tk_claim_settlement_t");
            strCmdText.Append(" where ORG_ID=:ORG_ID ");
            strCmdText.Append(" AND BRANCH_ID=:BRANCH_ID ");
            strCmdText.Append(" AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ");
            strCmdText.Append(" AND CLAIM_NO=:CLAIM_NO ");
            strCmdText.Append(" AND APPLICATION_ID=:APPLICATION_ID ");
            strCmdText.Append(" AND BENEFIT_CODE=:BENEFIT_CODE ");
            strCmdText.Append(" AND SETTLEMENT_ID=:SETTLEMENT_ID");

            OracleParameter[] objOraParameters = new OracleParameter[]{
                                                     new OracleParameter("ORG_ID", model.OrgId),
                                                     new OracleParameter("BRANCH_ID", model.BranchId),
                                                     new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                                                     new OracleParameter("CLAIM_NO", model.ClaimNo),
                                                     new OracleParameter("APPLICATION_ID", model.AppId),
                                                     new OracleParameter("BENEFIT_CODE", model.BENEFIT_CODE),
                                                     new OracleParameter("SETTLEMENT_ID", model.SETTLEMENT_ID)
                                                };

            return DB.ExecuteQuery(strCmdText.ToString(), objOraParameters);
        }

        /// <summary>
        /// Lists approved general-ledger voucher lines tied to a claim intimation number, with
        /// instrument details and the reversal flag. PAYMENT_AMOUNT adds debit and credit base
        /// amounts of each line, so a line that carries only one side yields that side's value.
        /// DISTINCT collapses detail lines that are identical across all selected columns.
        /// </summary>
        public DataTable GetClaimPaymentDetail(ClaimModel model)
        {
            StringBuilder strCmdText = new StringBuilder("SELECT ");
            strCmdText.Append(" distinct VD.VOUCHER_TYPE,VD.VOUCHER_NO,VD.FISCAL_YEAR ");
            strCmdText.Append(" ,nvl(VH.REVERSED_TAG,'N') REVERSED_TAG,  vd.instrument_type,instrument_date,instrument_number");
            strCmdText.Append(" ,nvl(VH.REVERSED_TAG,'N') REVERSED_TAG, vd.DEBIT_BASE_CURR+VD.CREDIT_BASE_CURR PAYMENT_AMOUNT");
            strCmdText.Append(" FROM gl_voucher_detail_t vd ");
            strCmdText.Append(" inner join gl_voucher_header_t vh ");
            strCmdText.Append(" on (vd.org_id = vh.org_id and vd.BRANCH_ID = vh.BRANCH_ID and vd.VOUCHER_TYPE = vh.VOUCHER_TYPE and vd.FISCAL_YEAR = vh.FISCAL_YEAR and ");
            strCmdText.Append(" vd.VOUCHER_NO = vh.VOUCHER_NO )");
            // NVL maps a null VOUCHER_STATUS to 'N', so vouchers without a status are excluded
            // along with every status other than 'A'. A line qualifies only if it has an
            // instrument type or an instrument number.
            strCmdText.Append(" WHERE (vd.INSTRUMENT_TYPE is not null or vd.INSTRUMENT_NUMBER is not null ) and NVL(vh.VOUCHER_STATUS,'N') ='A' ");
            strCmdText.Append(" and vh.org_id=:ORG_ID ");
                    strCmdText.Append(" and vh.branch_id=:BRANCH_ID");
                    // The EXISTS subquery keeps a voucher only if at least one of its detail lines
                    // carries the same claim number. The intimation number is bound twice, once as
                    // CLAIM_INTIMATION_NO and once as VD1_CLAIM_NO, each for its own placeholder.
                    strCmdText.Append(" and (vd.claim_no=:CLAIM_INTIMATION_NO or vd.fiscal_year>=2024) and exists (select 'x' from ");
                    strCmdText.Append(" gl_voucher_detail_t vd1 ");
                    strCmdText.Append(" where vd1.claim_no=:VD1_CLAIM_NO and ");
                    strCmdText.Append(" vd1.org_id = vh.org_id and vd1.BRANCH_ID = vh.BRANCH_ID and vd1.VOUCHER_TYPE = vh.VOUCHER_TYPE ");
                    strCmdText.Append(" and vd1.FISCAL_YEAR  = vh.FISCAL_YEAR and vd1.VOUCHER_NO = vh.VOUCHER_NO)");

            OracleParameter[] objOraParameters = new OracleParameter[]{
                                                     new OracleParameter("ORG_ID", model.OrgId),
                                                     new OracleParameter("BRANCH_ID", model.BranchId),
                                                     new OracleParameter("CLAIM_INTIMATION_NO", model.ClaimIntimationNo),
                                                     new OracleParameter("VD1_CLAIM_NO", model.ClaimIntimationNo)
                                                };

            return DB.ExecuteQuery(strCmdText.ToString(), objOraParameters);
        }

        /// <summary>
        /// Despite returning a DataTable, this only looks up vouchers: approved ones posted to the
        /// claim subledger ('CLM') under the intimation number, with an instrument type and not
        /// reversed. A caller can test Rows.Count to know whether the claim has a live payment. The
        /// three-way join repeats a voucher line once per matching subledger row, and DISTINCT then
        /// removes repeats that are identical in every selected column.
        /// </summary>
        public DataTable CheckPaymentVoucher(ClaimModel model)
        {
            StringBuilder strCmdText = new StringBuilder("SELECT distinct VD.VOUCHER_TYPE,VD.VOUCHER_NO,VD.FISCAL_YEAR ,  vd.instrument_type,instrument_date");
            strCmdText.Append(" ,instrument_number,nvl(VH.REVERSED_TAG,'N') REVERSED_TAG, vd.DEBIT_BASE_CURR+VD.CREDIT_BASE_CURR PAYMENT_AMOUNT");
            strCmdText.Append(" FROM GL_SUB_LEDGER_DETAIL_T sl ");
            strCmdText.Append(" inner join gl_voucher_detail_t vd ");
            strCmdText.Append(" on (vd.org_id = sl.org_id and vd.BRANCH_ID = sl.BRANCH_ID and vd.VOUCHER_TYPE = sl.VOUCHER_TYPE and vd.FISCAL_YEAR = sl.FISCAL_YEAR and ");
            strCmdText.Append(" vd.VOUCHER_NO = sl.VOUCHER_NO )");
            strCmdText.Append(" inner join gl_voucher_header_t vh ");
            strCmdText.Append(" on (vd.org_id = vh.org_id and vd.BRANCH_ID = vh.BRANCH_ID and vd.VOUCHER_TYPE = vh.VOUCHER_TYPE and vd.FISCAL_YEAR = vh.FISCAL_YEAR and ");
            strCmdText.Append(" vd.VOUCHER_NO = vh.VOUCHER_NO )");
            strCmdText.Append(" WHERE sl.SL_TYPE='CLM' ");
            strCmdText.Append(" AND sl.SL_CODE=:SL_CODE ");
            strCmdText.Append(" and vd.INSTRUMENT_TYPE is not null and NVL(vh.VOUCHER_STATUS,'N') ='A' ");
            strCmdText.Append(" and sl.org_id=:ORG_ID ");
            strCmdText.Append(" and sl.branch_id=:BRANCH_ID");
            // NVL maps a null REVERSED_TAG to 'N', so vouchers with no tag are kept. Only an
            // explicit 'R' excludes a voucher.
            strCmdText.Append("  AND nvl(VH.REVERSED_TAG,'N')<>'R'");

            OracleParameter[] objOraParameters = new OracleParameter[]{
                                                     new OracleParameter("SL_CODE", model.ClaimIntimationNo),
                                                     new OracleParameter("ORG_ID", model.OrgId),
                                                     new OracleParameter("BRANCH_ID", model.BranchId)
                                                };

            return DB.ExecuteQuery(strCmdText.ToString(), objOraParameters);
        }

        /// <summary>
        /// Decides whether an investigator's reimbursement has been paid, in two steps. First it
        /// reads the ADVICE_REFERENCE_NO of the reimbursement row keyed by the ten model values. If
        /// that reference exists, it then looks for an approved, unreversed voucher with an
        /// instrument on the investigator's service subledger referencing it. It returns false when
        /// there is no reimbursement row, when the reference is null, or when no such voucher
        /// exists.
        /// </summary>
        public bool CheckInvestigatorPaymentVoucher(ClaimModel model)
        {
            OracleParameter[] objOraParameters = new OracleParameter[]{
                                                     new OracleParameter("ORG_ID", model.OrgId),
                                                     new OracleParameter("BRANCH_ID", model.BranchId),
                                                     new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                                                     new OracleParameter("CLAIM_NO", model.ClaimNo),
                                                    new OracleParameter("CLAIM_YEAR", model.CLAIM_YEAR),
                                                    new OracleParameter("APPLICATION_ID", model.AppId),
                                                     new OracleParameter("BENEFIT_CODE", model.BENEFIT_CODE),
                                                     new OracleParameter("ASSESSMENT_ID",model.ASSESSMENT_ID),
                                                     new OracleParameter("SERIAL_CODE",model.SERIAL_CODE),
                new OracleParameter("INVESTIGATOR_CODE",model.INVESTIGATOR_CODE)
                                                };

            StringBuilder strQuery = new StringBuilder("SELECT ADVICE_REFERENCE_NO FROM TK_INVEST_REIMBURSEMENT_T");
            // The filter text is whatever DB.GetWhereFromParam returns for this array, and the
            // same array is then bound to the query. Adding, removing or renaming an entry here
            // therefore changes both the condition and the binds together.
            strQuery.Append(DB.GetWhereFromParam(objOraParameters));
            
            DataTable dtbl = DB.ExecuteQuery(strQuery.ToString(), objOraParameters);

            if (dtbl.Rows.Count > 0)
            {
                // Only the first row's first column is inspected. If several reimbursement rows
                // match, the advice references of the others are not considered.
                if (dtbl.Rows[0][0] != DBNull.Value)
                {
                    strQuery = new StringBuilder("SELECT ");
                    strQuery.Append(" distinct VD.VOUCHER_TYPE,VD.VOUCHER_NO,SL.*,VD.FISCAL_YEAR ");
                    strQuery.Append(" ,  vd.instrument_type,instrument_date,instrument_number");
                    strQuery.Append(" ,nvl(VH.REVERSED_TAG,'N') REVERSED_TAG, vd.DEBIT_BASE_CURR+VD.CREDIT_BASE_CURR PAYMENT_AMOUNT");
                    strQuery.Append(" FROM GL_SUB_LEDGER_DETAIL_T sl ");
                    strQuery.Append(" inner join gl_voucher_detail_t vd ");
                    strQuery.Append(" on (vd.org_id = sl.org_id and vd.BRANCH_ID = sl.BRANCH_ID and vd.VOUCHER_TYPE = sl.VOUCHER_TYPE and vd.FISCAL_YEAR = sl.FISCAL_YEAR and ");
                    strQuery.Append(" vd.VOUCHER_NO = sl.VOUCHER_NO  )");
                    strQuery.Append(" inner join gl_voucher_header_t vh on (vd.org_id = vh.org_id and vd.BRANCH_ID = vh.BRANCH_ID and vd.VOUCHER_TYPE = vh.VOUCHER_TYPE and vd.FISCAL_YEAR = vh.FISCAL_YEAR and ");
                    strQuery.Append(" vd.VOUCHER_NO = vh.VOUCHER_NO  )");
                    strQuery.Append(" WHERE sl.SL_TYPE='SER' ");
                    strQuery.Append(" AND sl.SL_CODE=:SL_CODE ");
                    // Appending '~' to both sides matches a document reference that equals the
                    // advice reference, or begins with it followed by '~'. For example, with
                    // advice 'AR12', the reference 'AR12~3' becomes 'AR12~3~', which is LIKE
                    // 'AR12~%'. 'AR123' becomes 'AR123~', which is not, so a longer reference
                    // sharing the prefix is not counted.
                    strQuery.Append(" and SL.DOCUMENT_REFERENCE || '~' LIKE :DOCUMENT_REFERENCE || '~%' ");
                    strQuery.Append(" and vd.INSTRUMENT_TYPE is not null and NVL(vh.VOUCHER_STATUS,'N') ='A' ");
                    strQuery.Append(" and sl.org_id=:ORG_ID ");
                    strQuery.Append(" and sl.branch_id=:BRANCH_ID");
                    strQuery.Append(" AND nvl(VH.REVERSED_TAG,'N')<>'R'");

                    // The second query reuses only organisation and branch from the model, and
                    // takes the investigator code as the subledger code for subledger type 'SER'.
                    // Claim, benefit and assessment are not rechecked here; they were already
                    // applied in the first lookup.
                    OracleParameter[] objVoucherParameters = new OracleParameter[]{
                                                     new OracleParameter("SL_CODE", model.INVESTIGATOR_CODE),
                                                     new OracleParameter("DOCUMENT_REFERENCE", dtbl.Rows[0][0].ToString()),
                                                     new OracleParameter("ORG_ID", model.OrgId),
                                                     new OracleParameter("BRANCH_ID", model.BranchId)
                                                };

                    // Any returned row means true; the number of matching vouchers and their
                    // amounts are not examined.
                    dtbl = DB.ExecuteQuery(strQuery.ToString(), objVoucherParameters);
                    if (dtbl.Rows.Count > 0)
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Returns assessments for one claim, year and benefit, with the claim's benefit row, the
        /// insured's retention and quota-share sums from the policy document, and a readable
        /// assessment status. The policy header is chosen through the intimation's endorsement
        /// number and policy number, and must be in force on the event date: trunc(event_date)
        /// between commencement and expiry dates. That header then leads to the insured benefit row
        /// for the same item and benefit code.
        /// </summary>
        public DataTable GetClaimAssessment(ClaimModel model)
        {
            StringBuilder strCmdText = new StringBuilder("SELECT ");
            strCmdText.Append(" distinct i.RETENTION_CLAIM_AMOUNT,i.QUOTA_SHARE_AMOUNT,i.EXCESS_AMOUNT,i.ORG_ID,i.BRANCH_ID,i.SUB_PRODUCT_CODE");
            strCmdText.Append(" ,i.NOTES,i.CLAIM_NO,i.BENEFIT_CODE,i.PAYCON_NO, i.ASSESSMENT_ID,i.ASSESSMENT_AMOUNT,ib.RETENTION_SA,ib.QUOTA_SHARE_SA,");
            strCmdText.Append(" to_char(i.ASSESSMENT_DATE, '" + DateFormats.DD_MM_YYYY + "') ASSESSMENT_DATE");
            strCmdText.Append(" ,to_char(i.ASSESSMENT_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') ASSESSMENT_DATE_DISPLAY");
            // The '9,999,999.999' mask gives ASSESSMENT_AMOUNT_DISPLAY three decimals and group
            // separators. A value too wide for the mask is rendered by Oracle as a run of '#'
            // characters instead of digits.
            strCmdText.Append(" ,to_char(i.ASSESSMENT_AMOUNT,'9,999,999.999')ASSESSMENT_AMOUNT_DISPLAY");
            strCmdText.Append(" , i.CLAIM_CANCELLATION_REASON,BEN.*, i.ASSESSMENT_STATUS, i.FILE_NAME, (b.DESCRIPTION)STATUS, i.INSTALLMENT_TYPE");
            strCmdText.Append(" FROM TK_CLAIM_ASSESSMENT_T i");
            strCmdText.Append(" left join tk_claim_intimation_t ci on i.org_id = ci.org_id and i.claim_year=ci.claim_year and i.branch_id = ci.branch_id and i.sub_product_code = ci.sub_product_code and");
            strCmdText.Append(" i.claim_no = ci.claim_no and i.application_id = ci.application_id");
            strCmdText.Append(" LEFT JOIN TK_CLAIM_BENEFITS_T BEN ON I.ORG_ID=BEN.ORG_ID and i.claim_year=ben.claim_year AND I.BRANCH_ID=BEN.BRANCH_ID AND I.SUB_PRODUCT_CODE=BEN.SUB_PRODUCT_CODE AND I.CLAIM_NO=BEN.CLAIM_NO AND I.BENEFIT_CODE=BEN.BENEFIT_CODE AND I.APPLICATION_ID=BEN.APPLICATION_ID");
            strCmdText.Append(" left join tk_doc_header_t tk ON ci.org_id = tk.org_id and ci.branch_id = tk.branch_id and ci.sub_product_code = tk.sub_product_code and ci.application_id = tk.application_id");
            strCmdText.Append(" and ci.endorsement_no = tk.endorsement_no  and ci.policy_no = tk.master_ref_no AND trunc(ci.event_date) between trunc(tk.GDH_COMM_DATE) AND TRUNC(tk.GDH_EXPIRY_DATE) ");
            strCmdText.Append(" left join GLAS_DOC_INSURED_BENEFIT_T ib on ib.org_id = tk.org_id and ib.branch_id = tk.branch_id and ib.sub_product_code = tk.sub_product_code"); 
            strCmdText.Append(" and ib.takaful_type = tk.takaful_type and ib.document_type = tk.document_type  and ib.record_type = tk.record_type and ib.document_no = tk.document_no");
            strCmdText.Append(" and ib.document_year = tk.document_year and ib.issue_count = tk.issue_count and ib.endorsement_no = tk.endorsement_no");
            strCmdText.Append(" and ib.application_id = tk.application_id  and ib.benefit_code = i.benefit_code  and ib.item_no=ci.insured_id and ib.product_code=tk.product_code ");
            strCmdText.Append(" left join GEN_PARAM_SETUPHD_T a on(");
            // The same application id is bound twice, as JOIN_APPLICATION_ID inside the join
            // condition and as APPLICATION_ID in the WHERE clause, because each placeholder needs
            // its own parameter.
            strCmdText.Append(" a.APPLICATION_ID = :JOIN_APPLICATION_ID ");
            strCmdText.Append(" and a.ORG_ID = i.ORG_ID ");
            strCmdText.Append(" and a.SETUP_NAME = 'ASSESSMENT STATUS')");
            strCmdText.Append(" left join GEN_PARAM_SETUP_DTL_T b on(a.ORG_ID = b.ORG_ID and a.APPLICATION_ID = b.APPLICATION_ID and a.SETUP_ID = b.SETUP_ID AND b.ABBREVIATION = i.ASSESSMENT_STATUS)");
            // These WHERE conditions require matched rows from a, b and ib. An assessment whose
            // status has no 'ASSESSMENT STATUS' description, or whose insured benefit row on the
            // in-force document cannot be found, is dropped even though those tables are joined
            // with LEFT JOIN.
            strCmdText.Append(" WHERE a.ORG_ID = b.ORG_ID and a.APPLICATION_ID = b.APPLICATION_ID and a.SETUP_ID = b.SETUP_ID ");
            strCmdText.Append(" and a.APPLICATION_ID = :APPLICATION_ID");
            strCmdText.Append(" and a.ORG_ID=i.ORG_ID ");
            strCmdText.Append(" AND i.CLAIM_NO = :CLAIM_NO ");
            strCmdText.Append(" AND I.CLAIM_YEAR=:CLAIM_YEAR ");
            strCmdText.Append(" and i.ORG_ID = :ORG_ID ");
            strCmdText.Append(" and i.BRANCH_ID = :BRANCH_ID ");
            strCmdText.Append(" and i.SUB_PRODUCT_CODE = :SUB_PRODUCT_CODE ");
            strCmdText.Append(" AND i.BENEFIT_CODE = :BENEFIT_CODE");
            strCmdText.Append(" and a.SETUP_NAME='ASSESSMENT STATUS' AND b.ABBREVIATION=i.ASSESSMENT_STATUS");
            strCmdText.Append(" and ib.record_type is not null");

            OracleParameter[] objOraParameters = new OracleParameter[]{
                                                     new OracleParameter("JOIN_APPLICATION_ID", model.AppId),
                                                     new OracleParameter("APPLICATION_ID", model.AppId),
                                                     new OracleParameter("CLAIM_NO", model.ClaimNo),
                                                     new OracleParameter("CLAIM_YEAR", model.CLAIM_YEAR),
                                                     new OracleParameter("ORG_ID", model.OrgId),
                                                     new OracleParameter("BRANCH_ID", model.BranchId),
                                                     new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                                                     new OracleParameter("BENEFIT_CODE", model.BENEFIT_CODE)
                                                };

            return DB.ExecuteQuery(strCmdText.ToString(), objOraParameters);
        }

        /// <summary>
        /// Returns every column of every investigator row for one claim assessment, highest
        /// SERIAL_CODE first. Row 0 of the result is therefore the most recent serial for that
        /// assessment, and an empty table means no investigator has been appointed.
        /// </summary>
        public DataTable GetInvestigatorStatus(ClaimModel model)
        {
            StringBuilder strCmdText = new StringBuilder("SELECT * ");
            strCmdText.Append(" FROM TK_CLAIM_INVESTIGATOR_T ");
            strCmdText.Append(" WHERE ORG_ID=:ORG_ID ");
            strCmdText.Append(" AND BRANCH_ID=:BRANCH_ID ");
            strCmdText.Append(" AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE");
            strCmdText.Append(" AND CLAIM_NO=:CLAIM_NO ");
            strCmdText.Append(" AND CLAIM_YEAR=:CLAIM_YEAR ");
            strCmdText.Append(" AND APPLICATION_ID=:APPLICATION_ID ");
            strCmdText.Append(" AND BENEFIT_CODE=:BENEFIT_CODE ");
            strCmdText.Append(" AND ASSESSMENT_ID=:ASSESSMENT_ID ");
            strCmdText.Append(" ORDER BY SERIAL_CODE DESC");

            OracleParameter[] objOraParameters = new OracleParameter[]{
                                                     new OracleParameter("ORG_ID", model.OrgId),
                                                     new OracleParameter("BRANCH_ID", model.BranchId),
                                                     new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                                                     new OracleParameter("CLAIM_NO", model.ClaimNo),
                                                     new OracleParameter("CLAIM_YEAR", model.CLAIM_YEAR),
                                                     new OracleParameter("APPLICATION_ID", model.AppId),
                                                     new OracleParameter("BENEFIT_CODE", model.BENEFIT_CODE),
                                                     new OracleParameter("ASSESSMENT_ID", model.ASSESSMENT_ID)
                                                };

            return DB.ExecuteQuery(strCmdText.ToString(), objOraParameters);
        }

        /// <summary>
        /// Maps each investigator row's SUBMISSION_STATUS code to text: 'S' becomes 'Submitted',
        /// 'NS' becomes 'Non Submitted', and any other code or a null becomes NULL. Only
        /// organisation and branch are filtered. The table therefore holds one status per
        /// investigator row across every claim of the branch, ordered by SERIAL_CODE descending,
        /// rather than one claim's status.
        /// </summary>
        public DataTable GetInvestigatorStatuscode(ClaimModel model)
        {
            StringBuilder strCmdText = new StringBuilder("SELECT ");
            strCmdText.Append(" CASE ");
            strCmdText.Append(" WHEN SUBMISSION_STATUS = 'S' THEN 'Submitted' ");
            strCmdText.Append(" WHEN SUBMISSION_STATUS = 'NS' THEN 'Non Submitted' ");
            strCmdText.Append(" ELSE NULL END AS SUBMISSION_STATUS ");
            strCmdText.Append(" FROM TK_CLAIM_INVESTIGATOR_T ");
            strCmdText.Append(" WHERE ORG_ID=:ORG_ID ");
            strCmdText.Append(" and Branch_id=:BRANCH_ID ");
            strCmdText.Append(" ORDER BY SERIAL_CODE DESC");

            OracleParameter[] objOraParameters = new OracleParameter[]{
                                                     new OracleParameter("ORG_ID", model.OrgId),
                                                     new OracleParameter("BRANCH_ID", model.BranchId)
                                                };

            return DB.ExecuteQuery(strCmdText.ToString(), objOraParameters);
        }

    }
}
