/*
 * Builds and runs SQL text for several lookup screens: proposal and policy document headers,
 * payment receipts for a policy, settlement records, and claims registered against a policy. Each
 * public method reads filter values from a model, appends them as literal text into a
 * StringBuilder query, and returns whatever DataTable DB.ExecuteQuery gives back. Text values go
 * through SqlValue or SqlList before they are placed between quotes. Numeric ids are written
 * straight into the query. No state is kept between calls, so the methods can be called in any
 * order.
 */
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.CalvoVio;
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;

namespace FenleRex.WelneLix.Services.ILAS
{
    public class PMDInquiryService
    {

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. A null input stays null, and appending null to a StringBuilder adds
        /// nothing, so the literal comes out as ''.
        /// </summary>
        private static string SqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Turns a comma-separated string into a quoted list for an IN clause. Each item has
        /// whitespace trimmed first, then any surrounding single quotes, and is then escaped, e.g.
        /// "12, '34'" becomes '12','34'. Callers must not pass null, because Split is called on it
        /// directly.
        /// </summary>
        private static string SqlList(string values)
        {
            return string.Join(",", values.Split(',').Select(v => "'" + SqlValue(v.Trim().Trim('\'')) + "'"));
        }

        /// <summary>
        /// Returns header rows of the requested document type that have a reference key. Filters
        /// are added only when the model field is set, so a numeric id of 0 or an empty string
        /// means that field is not filtered. Every added filter narrows the result further, because
        /// they are all joined with AND.
        /// </summary>
        public DataTable GetLookUp(CommonParamsDataModel model)
        {

            // The FROM clause has two parts: the header alias a with its optional lookup joins,
            // then, after a comma, the sub-product table b with its own parameter joins. The WHERE
            // clause below links a and b through ORG_ID, APPLICATION_ID and SUB_PRODUCT_CODE.
            StringBuilder s1 = new StringBuilder("IL_DOC_HEADER_T a  ");
            s1.Append(" LEFT OUTER JOIN AM_PARTNER_BRANCHES_T PB ON (a.ORG_ID = PB.ORG_ID AND a.PARTNER_ID = PB.PARTNER_ID AND a.PARTNER_BRANCH_ID = PB.PARTNER_BRANCH_ID) ");
            s1.Append(" left outer join IL_DOC_STATUS_SETUP_T c on (a.ORG_ID = c.ORG_ID and a.UNDWT_STATUS = c.STATUS_CODE) ");
            s1.Append(" left outer join IL_DECISION_SETUP_T d on (a.ORG_ID = d.ORG_ID and a.UNDWT_DECISION = d.DECISION_CODE) ");
            s1.Append(" left outer join GLAS_CLIENT_SETUP_T f on (a.ORG_ID = f.ORG_ID and a.CLIENT_CODE = f.CLIENT_CODE) ");
            s1.Append(" left outer join GLAS_ALTERATION_TYPE_SETUP_T T on (T.ORG_ID=a.ORG_ID and t.ALTERATION_TYPE=a.ALTERATION_TYPE and t.APPLICATION_ID = a.APPLICATION_ID) ");
            s1.Append(" left outer join NON_FINANCIAL_ACTIVITY_T fin on (fin.ORG_ID=a.ORG_ID and fin.ACTIVITY_CODE=a.NON_FINANCIAL_ACTIVITY) ");
            s1.Append(" left outer join NON_FINANCIAL_SUB_ACTIVITY_T sub on (sub.ORG_ID=a.ORG_ID and sub.SUB_ACTIVITY_CODE=a.NON_FINANCIAL_SUB_ACTIVITY) ");
            s1.Append(" left outer join AM_AGENT_T agent on (agent.ORG_ID=a.ORG_ID and agent.AGENT_ID=a.AGENT_ID) ");
            s1.Append(" , GLAS_SUB_PRODUCT_SETUP_T b");
            // gen_paramhd is limited to the setup named 'MAIN PRODUCT'. The detail row is then
            // matched on its ABBREVIATION against b's main product code converted to text.
            s1.Append(" left outer join GEN_PARAM_SETUPHD_T gen_paramhd on gen_paramhd.ORG_ID=b.ORG_ID AND gen_paramhd.APPLICATION_ID=b.APPLICATION_ID and gen_paramhd.SETUP_NAME='MAIN PRODUCT' ");
            s1.Append(" left outer join GEN_PARAM_SETUP_DTL_T gen_paramdtl on gen_paramhd.ORG_ID= gen_paramdtl.ORG_ID and  gen_paramhd.SETUP_ID=gen_paramdtl.SETUP_ID AND gen_paramhd.APPLICATION_ID=gen_paramdtl.APPLICATION_ID and gen_paramdtl.ABBREVIATION= to_char(b.MAIN_PRODUCT_CODE) ");

            // Only original records are returned, because RECORD_TYPE is fixed to 'O' below.
            StringBuilder s2 = new StringBuilder("where a.ORG_ID=b.ORG_ID and a.APPLICATION_ID = b.APPLICATION_ID and  a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE ");

            s2.Append(" and a.ORG_ID='").Append(SqlValue(Convert.ToString(model.OrgId))).Append("' ");
            s2.Append(" and a.DOCUMENT_TYPE='").Append(SqlValue(Convert.ToString(model.DocType))).Append("' ");
            s2.Append(" and a.BRANCH_ID=").Append(model.BranchId);
            s2.Append(" and a.RECORD_TYPE= 'O' ");
            s2.Append(" and a.TAKAFUL_TYPE='").Append(SqlValue(Convert.ToString(model.TakafulType))).Append("' ");
            s2.Append(" and a.APPLICATION_ID='").Append(SqlValue(Convert.ToString(model.AppId))).Append("' ");
            s2.Append(" and a.DOC_REFERENCE_KEY is not null ");

            if (model.MainProductCode != 0)
                s2.Append(" and a.MAIN_PRODUCT_CODE='").Append(model.MainProductCode).Append("' ");

            if (!string.IsNullOrEmpty(model.BaseDocNumber))
                s2.Append(" and a.BASE_DOC_NO='").Append(SqlValue(model.BaseDocNumber)).Append("' ");
            // The reference-number filter is skipped when the call comes from the decision update.
            // DocNo adds a second LIKE on the same column, so if both are given, DOC_REFERENCE_NO
            // must contain both strings.
            if (!string.IsNullOrEmpty(model.RefNo) && model.IsFromDecisionUpdate == false)
                s2.Append(" and a.DOC_REFERENCE_NO like '%").Append(SqlValue(model.RefNo)).Append("%' ");

            if (!string.IsNullOrEmpty(model.DocNo))
                s2.Append(" and a.DOC_REFERENCE_NO like '%").Append(SqlValue(model.DocNo)).Append("%' ");
            if (!string.IsNullOrEmpty(model.ReferenceKey))
                s2.Append(" and a.DOC_REFERENCE_KEY='").Append(SqlValue(model.ReferenceKey)).Append("' ");
            if (!string.IsNullOrEmpty(model.Name1))
                s2.Append(" and a.CLIENT_CODE='").Append(SqlValue(model.Name1.Trim())).Append("' ");
            if (!string.IsNullOrEmpty(model.CNIC))
                s2.Append(" and a.CNIC_NO='").Append(SqlValue(model.CNIC)).Append("' ");
            if (model.ChannelId != 0)
                s2.Append(" and a.CHANNEL_ID='").Append(model.ChannelId).Append("' ");
            if (model.ModelId != 0)
                s2.Append(" and a.MODEL_ID='").Append(model.ModelId).Append("' ");
            if (model.PartnerId != 0)
                s2.Append(" and a.PARTNER_ID='").Append(model.PartnerId).Append("' ");
            if (model.PartnerBranchId != 0)
                s2.Append(" and a.PARTNER_BRANCH_ID='").Append(model.PartnerBranchId).Append("' ");
            if (!string.IsNullOrEmpty(model.AgentId))
            {
                // An AgentId of "0" means all agents. Any other value may hold several ids, e.g.
                // "5,7" gives AGENT_ID in ('5','7').
                if (model.AgentId != "0")
                s2.Append(" and a.AGENT_ID in (").Append(SqlList(model.AgentId)).Append(") ");
            }
            // The submit-date range is used only when FromDateSubmit is set. The end of the range
            // comes from ToDateSubmit, and both dates are parsed with the DD_MM_YYYY format. trunc
            // removes the time of day, so both end days are included in full.
            if (!string.IsNullOrEmpty(model.FromDateSubmit))
                s2.Append(" and trunc(a.SUBMIT_DATE) BETWEEN to_date('").Append(SqlValue(model.FromDateSubmit)).Append("','" + DateFormats.DD_MM_YYYY + "') AND to_date('").Append(SqlValue(model.ToDateSubmit)).Append("','" + DateFormats.DD_MM_YYYY + "') ");

            if (!string.IsNullOrEmpty(model.Status))
            {
                // When the requested status equals DOC_STATUS_APPROVED, the query checks for an
                // approver being recorded instead of comparing UNDWT_STATUS.
                if (model.Status == ProjectGlobalValues.DOC_STATUS_APPROVED + "")
                    s2.Append(" and a.PROPOSAL_APPROVED_BY is not null ");
                else
                    s2.Append(" and a.UNDWT_STATUS='").Append(SqlValue(model.Status)).Append("' ");
            }
            if (!string.IsNullOrEmpty(model.SubmitTag))
            {
                // A tag of "N" also matches rows whose SUBMIT_TAG is null, so unsubmitted rows
                // without a tag are included.
                if (model.SubmitTag == "N")
                    s2.Append(" and (a.SUBMIT_TAG='").Append(model.SubmitTag).Append("' or a.SUBMIT_TAG IS NULL) ");
                else
                    s2.Append(" and a.SUBMIT_TAG='").Append(SqlValue(model.SubmitTag)).Append("' ");
            }
            // The agent view is limited to documents in DOC_STATUS_REQUIREMENT. This is added on
            // top of any Status filter above.
            if (model.IsFromAgentView)
                s2.Append(" and a.UNDWT_STATUS='").Append(ProjectGlobalValues.DOC_STATUS_REQUIREMENT).Append("' ");

            if (!string.IsNullOrEmpty(model.MasterRefNo))
                s2.Append(" AND  a.MASTER_REF_NO = '").Append(SqlValue(model.MasterRefNo)).Append("' ");

            // Without a master reference, only base documents (ENDORSEMENT_NO '0') are returned.
            // With one, every endorsement of that policy is returned.
            if (string.IsNullOrEmpty(model.MasterRefNo))
                s2.Append(" and a.ENDORSEMENT_NO= '0' ");
            // The creation-date range is applied only when both ends are given; one end alone is
            // ignored.
            if (!string.IsNullOrEmpty(model.FromDate) &&
              !string.IsNullOrEmpty(model.ToDate))
                s2.Append(" AND trunc(a.CREATION_DATE) between  to_date('" + SqlValue(model.FromDate) + "','" + DateFormats.DD_MM_YYYY + "') and to_date('" + SqlValue(model.ToDate) + "','" + DateFormats.DD_MM_YYYY + "') ");
            // The column list comes from the shared header utility, so the SELECT here and the
            // query joined by UNION below must return the same number of columns in a compatible
            // order.
            StringBuilder s3 = new StringBuilder(string.Join(",", DocHeaderUtilityILAS.GetProposalLookUpColumns(false)));
            StringBuilder s5 = new StringBuilder("select ").Append(s3.ToString()).Append(" from ").Append(s1.ToString()).Append(" ").Append(s2.ToString());
            if (model.IsFromAgentView == true)
            {
                // For the agent view, UnderwritingEntryNewService adds a second query. UNION also
                // removes rows that appear in both results.
                s5.Append(" union ");
                s5.Append(UnderwritingEntryNewService.GetLookUpQuery(model, model.IsFromAgentView));
            }
            return DB.ExecuteQuery(s5.ToString());

        }

        /// <summary>
        /// Returns the payment receipts recorded against one policy (MasterRefNo) in the model's
        /// org and branch. Every join is an inner join, so a receipt with no matching bank, bank
        /// branch, bank account, client or detail row is left out.
        /// </summary>
        public DataTable GetPolicyPR(DocumentHeaderModelILAS model)
        {
            StringBuilder s3 = new StringBuilder("select ");
            // DISTINCT removes duplicate rows that the detail join can produce. NVL fills in
            // defaults, so missing tags read as 'N', a missing lock reads as 'N' and a missing
            // status reads as 'Pending'. The knockoff date is returned three ways: as a raw date,
            // as DD-MM-yyyy text, and as yyyy/mm/dd text for display.
            s3.Append(" DISTINCT  " + DBSyntax.NVL + "(ORIGINAL_TAG, 'N') ORIGINAL_TAG," + DBSyntax.NVL + "(R.PR_ORIGINAL_TAG, 'N') PR_ORIGINAL_TAG, CL.CLIENT_DESC, R.SL_TYPE,R.SL_CODE,bs.BANK_CODE, br.BRANCH_CODE,R.VOUCHER_TYPE,CL.CLIENT_DESC SL_DESC,R.KNOCKOFF_DATE KODATE_AS_DATE,to_char(R.KNOCKOFF_DATE,'DD-MM-yyyy') KNOCKOFF_DATE,to_char(R.KNOCKOFF_DATE,'yyyy/mm/dd') KNOCKOFF_DATE_DISPLAY,bs.BANK_NAME,br.BRANCH_NAME,ba.ACCOUNT_TITLE,R.INSTRUMENT_TYPE,R.INSTRUMENT_NUMBER,to_char(R.INSTRUMENT_DATE,'DD-MM-yyyy') INSTRUMENT_DATE,DRAWN_ON,R.INSTRUMENT_AMOUNT, " + DBSyntax.NVL + "(R.LOCK_CHECK,'N') LOCK_CHECK,R.ORG_ID,R.BRANCH_ID,R.RECEIPT_NO," + DBSyntax.NVL + "(R.STATUS,'Pending') STATUS,PRD.RECEIVED_AMOUNT,PRD.RECEIVED_AMOUNT_ADHOC ,R.REMARKS");
            s3.Append(" from  IL_PR_HEADER_T R ");
            s3.Append(" Inner join GL_BANK_SETUP_T bs on  bs.ORG_ID=R.ORG_ID  and bs.BANK_CODE=R.BANK_CODE ");
            s3.Append(" Inner join GL_BANK_BRANCH_SETUP_T br on  br.ORG_ID=R.ORG_ID and br.BANK_CODE=R.BANK_CODE and br.BRANCH_CODE=R.BRANCH_CODE  ");
            s3.Append(" Inner join Gl_BANK_ACCOUNT_T ba on  ba.ORG_ID=R.ORG_ID   and ba.BANK_CODE=R.BANK_CODE and ba.BRANCH_CODE=R.BRANCH_CODE and BA.ACCOUNT_CODE = r.bank_account  ");
            s3.Append(" Inner join GLAS_CLIENT_SETUP_T CL on CL.ORG_ID=R.ORG_ID  AND CL.CLIENT_CODE=R.SL_CODE  ");
            // Detail rows are matched on the receipt number and also on the receipt's month and
            // year.
            s3.Append(" Inner join IL_PR_DETAIL_T PRD on PRD.ORG_ID=R.ORG_ID  AND PRD.BRANCH_ID=R.BRANCH_ID AND PRD.RECEIPT_NO=R.RECEIPT_NO AND R.PR_MONTH =PRD.PR_MONTH AND R.PR_YEAR = PRD.PR_YEAR ");
            s3.Append(" where R.ORG_ID='").Append(SqlValue(Convert.ToString(model.OrgId))).Append("' and R.BRANCH_ID='").Append(SqlValue(Convert.ToString(model.BranchId))).Append("' AND R.POLICY='").Append(SqlValue(model.MasterRefNo)).Append("' ");
            // Newest knockoff date comes first. Multiplying RECEIPT_NO by 1 makes the database
            // sort it as a number, so receipt 10 comes before receipt 9 rather than after it.
            s3.Append("ORDER BY R.KNOCKOFF_DATE desc,R.RECEIPT_NO*1 DESC ");
            return DB.ExecuteQuery(s3.ToString());
        }


        /// <summary>
        /// Returns every settlement header for the model's org and branch, ordered by settlement
        /// number, with no further filtering. Most dates are returned twice: once in DD_MM_YYYY
        /// format for input fields and once in DD_MON_YYYY_DASH format for display.
        /// </summary>
        public DataTable GetLookUpSettlement(CommonParamsDataModel model)
        {
            StringBuilder s3 = new StringBuilder("select SETTIN.SETT_NO ");
            s3.Append(" , to_char(SETTIN.SETT_DATE,'" + DateFormats.DD_MM_YYYY + "') SETT_DATE ");
            s3.Append(" , to_char(SETTIN.SETT_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') SETT_DATE_DISPLAY ");
            s3.Append(" , to_char(SETT_DATE_ZAKAT,'" + DateFormats.DD_MM_YYYY + "') SETT_DATE_ZAKAT ");
            s3.Append(" , to_char(SETT_DATE_ZAKAT,'" + DateFormats.DD_MON_YYYY_DASH + "') SETT_DATE_ZAKAT_DISPLAY ");
            s3.Append(" , to_char(REQUEST_DATE_ZAKAT,'" + DateFormats.DD_MM_YYYY + "') REQUEST_DATE_ZAKAT ");
            s3.Append(" , to_char(REQUEST_DATE_ZAKAT,'" + DateFormats.DD_MON_YYYY_DASH + "') REQUEST_DATE_ZAKAT_DISPLAY ");
            // The zakat refund posting time keeps hours, minutes and seconds, unlike the other
            // dates, which are returned as dates only.
            s3.Append(" , to_char(SETTIN.POST_ZAKAT_REFUND_DATE,'yyyy-mm-dd hh24:mi:ss') POST_ZAKAT_REFUND_DATE_DISPLAY ");
            s3.Append(" , SETTIN.SETT_AMOUNT,SETTIN.POST_ZAKAT_REFUND_BY, SETTIN.POST_FLAG,SETTIN.CREATED_BY,SETTIN.LOCK_FLAG, SETTIN.LOCK_FLAG_ZAKAT,SETTIN.POST_FLAG_ZAKAT,SETTIN.SETT_REMARKS,SETTIN.CANCEL_FLAG,to_char(SETTIN.CANCEL_DATE,'" + DateFormats.DD_MM_YYYY + "') CANCEL_DATE ");
            s3.Append(" , SETTIN.PMD_REF_NO, SETTIN.SETT_TYPE,SETTIN.SURRENDER_CHARGES,SETTIN.ZAKAT_CHARGES,SETTIN.NET_SETTLEMENT_AMOUNT,SETTIN.PMD_REF_NO_KEY,SETTIN.ZAKAT_REFUND_TAG,SETTIN.ZAKAT_REFUND_ID,SETTIN.SETTLEMENT_CATEGORY_CODE ");
            s3.Append(" ,SETTIN.SETT_PAYABLE_TO_ZAKAT,SETTIN.PAYER_CODE_ZAKAT,SETTIN.SETT_CATEGORY_CODE_ZAKAT,SETTIN.PAYMENT_TYPE_ZAKAT,SETTIN.BANK_NAME_ZAKAT,SETTIN.BANK_BRANCH_ZAKAT,SETTIN.BANK_ACCOUNT_ZAKAT ");
            s3.Append(" ,SETTIN.REGULAR_AMOUNT_ZAKAT,SETTIN.TOPUP_AMOUNT_ZAKAT,SETTIN.ZAKAT_EXCEMPTION_ZAKAT,SETTIN.ATTACHMENT_ZAKAT_EXEMPT_ZAKAT,SETTIN.PROCESS_TAG_ZAKAT,SETTIN.PROCESS_TAG ");
            // Null regular and top-up amounts are returned as 0.
            s3.Append(" , " + DBSyntax.NVL + "(SETTIN.REGULAR_AMOUNT,0) REGULAR_AMOUNT, " + DBSyntax.NVL + "(SETTIN.TOPUP_AMOUNT,0) TOPUP_AMOUNT,SETTSETUP.TYPE_CODE, SETTSETUP.TYPE_DESCRIPTION SETTLEMENT_TYPE_DESCRIPTION ");
            // The settlement-type setup is joined on the type code alone, without the org. A
            // settlement whose type has no setup row still appears, with null type columns.
            s3.Append(" FROM IL_DOC_SETTLEMENT_HD_T SETTIN LEFT JOIN IL_SETTLEMENT_TYPE_SETUP_T SETTSETUP ON SETTIN.SETT_TYPE = SETTSETUP.TYPE_CODE where SETTIN.ORG_ID='").Append(SqlValue(Convert.ToString(model.OrgId))).Append("' and SETTIN.BRANCH_ID='").Append(SqlValue(Convert.ToString(model.BranchId))).Append("' ");
            s3.Append("order by SETTIN.SETT_NO");
            return DB.ExecuteQuery(s3.ToString());
        }


        /// <summary>
        /// Returns the claims registered against one policy for the model's org, branch,
        /// application, main product and sub-product, newest claim number first.
        /// </summary>
        public DataTable GetClaimLookUp(CommonParamsDataModel model)
        {
            StringBuilder s3 = new StringBuilder("SELECT DISTINCT s.description as SUB_PRODUCT,A.CLAIM_YEAR ,a.CANCEL_TAG,A.CANCEL_BY,TO_CHAR(A.CANCEL_DATE,'" + DateFormats.DD_MM_YYYY + "')CANCEL_DATE,A.fax_no,a.org_id,a.branch_id,a.sub_product_code,a.claim_no,a.application_id,a.initial_claim_amount,a.claim_intimation_nm,a.total_days,a.reported_mob_nm,a.reported_cnic,a.reported_email,A.district,a.reported_relation,a.claim_registration_no,a.reported_by,a.policy_holder,To_char (reporting_date, '" + DateFormats.DD_MM_YYYY + "') REPORTING_DATE,To_char (reporting_date, '" + DateFormats.DD_MON_YYYY_DASH + "') REPORTING_DATE_DISPLAY,To_char (A.event_date, '" + DateFormats.DD_MM_YYYY + "') EVENT_DATE,To_char (A.event_date, '" + DateFormats.DD_MM_YYYY + "') EVENT_DATE_DISPLAY,a.insured_name_reported,a.policy_no,a.endorsement_no,a.insured_id, ");
            s3.Append(" a.loss_nature,a.loss_type,A.proximate_cause,a.cause_of_loss,a.remarks,a.created_by,a.is_transferred,a.claim_intimation_nm, ");
            s3.Append("  To_char (a.creation_date, '" + DateFormats.DD_MM_YYYY + "') CREATION_DATE,To_char (a.creation_date, '" + DateFormats.DD_MON_YYYY_DASH + "') CREATION_DATE_DISPLAY,To_char (a.admission_date, '" + DateFormats.DD_MM_YYYY + "') ADMISSION_DATE,To_char (a.discharge_date, '" + DateFormats.DD_MM_YYYY + "') DISCHARGE_DATE,To_char (a.issue_date, '" + DateFormats.DD_MM_YYYY + "') ISSUE_DATE,To_char(a.last_active_at_work_date, '" + DateFormats.DD_MM_YYYY + "') LAST_ACTIVE_AT_WORK_DATE,To_char(a.last_salary_paid_date, '" + DateFormats.DD_MM_YYYY + "') LAST_SALARY_PAID_DATE,a.event_place,a.reported_mob_nm,a.event_country,a.event_state,a.item_cnic_no,per.first_name||' '||per.middle_name||' '||per.last_name as INSURED_PERSON ");
            s3.Append("  FROM CLAIM_REGISTRATION_T a ");
            s3.Append("  LEFT JOIN glas_sub_product_setup_t s ON s.org_id = a.org_id AND s.sub_product_code = a.sub_product_code and a.application_id=s.application_id ");
            // dh is the policy header for the claim's policy, limited to its latest endorsement.
            // The correlated subquery finds MAX(ENDORSEMENT_NO) among header rows that share dh's
            // keys. Its unqualified columns refer to the inner IL_DOC_HEADER_T.
            s3.Append("  LEFT JOIN il_doc_header_t dh ON dh.org_id = a.org_id AND dh.branch_id = a.branch_id AND dh.master_ref_no = a.policy_no  AND DH.DOCUMENT_TYPE='P'  AND DH.RECORD_type='O'  and dh.application_id=a.application_id AND DH.ENDORSEMENT_NO=(SELECT MAX(ENDORSEMENT_NO) FROM IL_DOC_HEADER_T WHERE ORG_ID=DH.ORG_ID ");
            s3.Append("  AND BRANCH_ID=DH.BRANCH_ID AND MAIN_PRODUCT_CODE=DH.MAIN_PRODUCT_CODE AND SUB_PRODUCT_CODE=DH.SUB_PRODUCT_CODE AND ");
            s3.Append("  TAKAFUL_TYPE =DH.TAKAFUL_TYPE AND DOCUMENT_TYPE=DH.DOCUMENT_TYPE AND DOCUMENT_NO=DH.DOCUMENT_NO AND RECORD_TYPE=DH.RECORD_TYPE AND ");
            s3.Append("  DH.DOCUMENT_YEAR=DOCUMENT_YEAR AND DH.ISSUE_COUNT=ISSUE_COUNT AND DH.APPLICATION_ID=APPLICATION_ID) ");
            // The insured person's name is built from the first, middle and last name, each
            // separated by a single space. The match uses dh's keys, including the endorsement and
            // the client code.
            s3.Append("  left join IL_DOC_CLIENT_PERS_INFO_T per on per.org_id=a.org_id and per.branch_id=a.branch_id and per.application_id=a.application_id and per.main_product_code=dh.main_product_code and per.sub_product_code=a.sub_product_code and per.takaful_type=dh.takaful_type and per.document_type=dh.document_type and per.document_no=dh.document_no and per.record_type=dh.record_type and per.document_year=dh.document_year and per.issue_count=dh.issue_count and per.endorsement_no=dh.endorsement_no and per.client_code=dh.client_code ");

            s3.Append("  where a.ORG_ID='" + SqlValue(model.OrgId.ToString()) + "'  and a.BRANCH_ID=" + model.BranchId.ToString() + "  and a.APPLICATION_ID='" + SqlValue(model.AppId.ToString()) + "' ");
            // Because this condition is on dh, a claim with no matching policy header fails the
            // comparison against null and is dropped, even though dh is joined with LEFT JOIN.
            s3.Append(" and dh.Main_product_code='" + model.MainProductCode.ToString() + "'");
            s3.Append(" and a.sub_product_code='" + model.SubProductCode.ToString() + "'");
            s3.Append(" and a.POLICY_NO='" + SqlValue(model.MasterRefNo) + "'");
            s3.Append(" order by a.claim_no desc");
            return DB.ExecuteQuery(s3.ToString());
        }
    }
}
