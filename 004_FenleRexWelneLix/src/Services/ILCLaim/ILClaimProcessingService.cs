/*
 * Reads and writes claim records for the claim module through SQL run by DB: lookups for
 * intimations, benefits, assessments and required documents, plus the write path for assessments
 * and their settlement schedules. SaveAssessment is the main entry point. Inside one transaction
 * it rejects a second open assessment, inserts or updates the assessment row and copies its status
 * onto the benefit. ValidateAssessmentAmount then checks approved totals against the benefit's
 * claim amount and, for status 'A', calls SaveClaimSettlement, which deletes and rebuilds the
 * settlement rows; MaintainAssessmentHistory logs the change last. ReprocessAnnuities and
 * ReopenClaim open their own transactions, and the helpers that take an OracleCommand run on the
 * caller's transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.Claim;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.ILCLaim
{

    /// <summary>
    /// Holds no state besides DateNow. Methods that take an OracleCommand run their SQL on that
    /// command, so they join the caller's transaction; the others call DB without a command.
    /// </summary>
    public class ILClaimProcessingService
    {

        /// <summary>
        /// Returns one row per claim intimation for the organisation, branch and application in the
        /// model, with display-formatted dates and descriptions resolved from parameter setup
        /// tables. MainProductCode, SubProductCode, ClaimNo and CLAIM_YEAR narrow the result only
        /// when they are non-empty.
        /// </summary>
        public DataTable GetILClaimProcessingLookUp(ClaimModel model)
        {
            // The il_doc_header_t join keeps only the policy header ('P', record type 'O') whose
            // ENDORSEMENT_NO is the highest for that document, so product, takaful type and
            // insured person come from the latest endorsement. Every join is LEFT, so a claim with
            // no matching header or setup rows still appears with nulls in those columns.
            string sql = @"SELECT s.description as SUB_PRODUCT,per.first_name||' '||per.middle_name||' '||per.last_name as INSURED_PERSON,A.ITEM_CNIC_NO,a.claim_year,CC.DESCRIPTION AS MAIN_PRODUCT,a.EVENT_COUNTRY,a.EVENT_STATE, a.ORG_ID,a.BRANCH_ID,DH.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE,a.CLAIM_NO,a.CLAIM_REQUEST_NO,a.APPLICATION_ID,a.CLAIM_STATUS,a.TOTAL_DAYS,
            a.REPORTED_CNIC, a.PROXIMATE_CAUSE,a.district,a.REPORTED_MOB_NM,a.REPORTED_RELATION,dh.TAKAFUL_TYPE,dh.RECORD_TYPE,dh.DOCUMENT_NO,dh.DOCUMENT_YEAR,dh.ISSUE_COUNT,dh.ENDORSEMENT_NO,a.REPORTED_EMAIL,a.INSURED_ADDRESS,a.EVENT_PLACE,TO_CHAR (a.ISSUE_DATE, '" + DateFormats.DD_MM_YYYY + @"') ISSUE_DATE,
            TO_CHAR (a.ADMISSION_DATE, '" + DateFormats.DD_MM_YYYY + @"') ADMISSION_DATE,TO_CHAR (a.LAST_SALARY_PAID_DATE, '" + DateFormats.DD_MM_YYYY + @"') LAST_SALARY_PAID_DATE,TO_CHAR (a.LAST_ACTIVE_AT_WORK_DATE, '" + DateFormats.DD_MM_YYYY + @"') LAST_ACTIVE_AT_WORK_DATE,TO_CHAR (a.DISCHARGE_DATE, '" + DateFormats.DD_MM_YYYY + @"') DISCHARGE_DATE, a.CAUSE_DETAIL,TO_CHAR (a.CREATION_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') CREATION_DATE_DISPLAY,
            a.CLAIM_REFERENCE_NO,a.REPORTED_BY,A.FAX_NO,a.POLICY_HOLDER,(c.DESCRIPTION) C_STATUS,TO_CHAR (REPORTING_DATE, '" + DateFormats.DD_MM_YYYY + @"') REPORTING_DATE,TO_CHAR (REPORTING_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') REPORTING_DATE_DISPLAY, TO_CHAR (EVENT_DATE, '" + DateFormats.DD_MM_YYYY + @"') EVENT_DATE,TO_CHAR (EVENT_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') EVENT_DATE_DISPLAY,
            TO_CHAR (a.CREATION_DATE, '" + DateFormats.DD_MM_YYYY + @"') CREATION_DATE,TO_CHAR (a.RE_OPEN_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') RE_OPEN_DATE_DISPLAY,TO_CHAR (a.RE_OPEN_DATE, '" + DateFormats.DD_MM_YYYY + @"') RE_OPEN_DATE,a.ENDORSEMENT_NO,a.POLICY_NO, a.LOSS_TYPE,a.INSURED_ID,a.LOSS_NATURE,a.CAUSE_OF_LOSS,a.REMARKS,a.CREATED_BY
            FROM TK_CLAIM_INTIMATION_T a  
            LEFT JOIN GEN_PARAM_SETUPHD_T b ON b.ORG_ID = a.ORG_ID AND b.APPLICATION_ID = a.APPLICATION_ID AND b.SETUP_NAME = 'CLAIM_STATUS'
            LEFT JOIN GEN_PARAM_SETUP_DTL_T c ON  c.ORG_ID = a.ORG_ID AND c.APPLICATION_ID = a.APPLICATION_ID AND b.SETUP_ID = c.SETUP_ID AND c.ABBREVIATION = A.CLAIM_STATUS
            left JOIN il_doc_header_t dh ON dh.ORG_ID = a.ORG_ID AND dh.BRANCH_ID = a.BRANCH_ID AND dh.master_ref_no = a.policy_no AND DH.DOCUMENT_TYPE='P'   AND DH.RECORD_type='O' AND DH.ENDORSEMENT_NO=(SELECT MAX(ENDORSEMENT_NO) FROM IL_DOC_HEADER_T WHERE ORG_ID=DH.ORG_ID
            AND BRANCH_ID=DH.BRANCH_ID AND MAIN_PRODUCT_CODE=DH.MAIN_PRODUCT_CODE AND SUB_PRODUCT_CODE=DH.SUB_PRODUCT_CODE AND 
            TAKAFUL_TYPE=DH.TAKAFUL_TYPE AND DOCUMENT_TYPE=DH.DOCUMENT_TYPE AND DOCUMENT_NO=DH.DOCUMENT_NO AND RECORD_TYPE=DH.RECORD_TYPE AND 
            DH.DOCUMENT_YEAR=DOCUMENT_YEAR AND DH.ISSUE_COUNT=ISSUE_COUNT AND DH.APPLICATION_ID=APPLICATION_ID)
             LEFT JOIN glas_sub_product_setup_t s ON s.org_id = a.org_id AND s.sub_product_code = a.sub_product_code and a.application_id=s.application_id  
            LEFT JOIN GEN_PARAM_SETUPHD_T bb ON bb.ORG_ID = a.ORG_ID AND bb.APPLICATION_ID = a.APPLICATION_ID AND bb.SETUP_NAME = 'MAIN PRODUCT'
            LEFT JOIN GEN_PARAM_SETUP_DTL_T cc ON  cc.ORG_ID = a.ORG_ID AND cc.APPLICATION_ID = a.APPLICATION_ID AND bb.SETUP_ID = cc.SETUP_ID AND cc.ABBREVIATION = to_char(dh.MAIN_PRODUCT_CODE)
            left join IL_DOC_CLIENT_PERS_INFO_T per on per.org_id=a.org_id and per.branch_id=a.branch_id and per.application_id=a.application_id and 
            per.main_product_code=dh.main_product_code and per.sub_product_code=a.sub_product_code and per.takaful_type=dh.takaful_type 
            and per.document_type=dh.document_type and per.document_no=dh.document_no and per.record_type=dh.record_type and
            per.document_year=dh.document_year and per.issue_count=dh.issue_count and per.endorsement_no=dh.endorsement_no 
            and per.client_code=dh.client_code    
            where a.ORG_ID=" + model.OrgId + " and a.BRANCH_ID=" + model.BranchId + " and a.APPLICATION_ID =" + model.AppId + "";

            // Each filter is appended only when its value is non-empty. With all four empty, every
            // intimation for the org/branch/app is returned.
            if (!String.IsNullOrEmpty(model.MainProductCode))
            {
                sql = sql + " and dh.Main_product_code='" + SqlText.Literal(model.MainProductCode) + "'";
            }
            if (!String.IsNullOrEmpty(model.SubProductCode))
            {
                sql = sql + " and a.sub_product_code='" + SqlText.Literal(model.SubProductCode) + "'";
            }
            if (!String.IsNullOrEmpty(model.ClaimNo))
            {
                sql = sql + " and a.claim_no='" + SqlText.Literal(model.ClaimNo) + "'";
            }
            if (!String.IsNullOrEmpty(model.CLAIM_YEAR))
            {
                sql = sql + " and a.claim_year='" + SqlText.Literal(model.CLAIM_YEAR) + "'";
            }
            return DB.ExecuteQuery(sql);
        }
        /// <summary>
        /// Lists the benefit rows of one claim (org, branch, sub product, claim number,
        /// application, claim year) with the benefit status description and the benefit name.
        /// </summary>
        public DataTable CustomQueryForBenefit(ClaimModel model)
        {
            // CALCULATION_TYPE_IL is turned into a label. A value equal to
            // CALCULATION_TYPE_BASED_ON_CONTRIBUTION shows 'Contribution', one equal to
            // CALCULATION_TYPE_BASED_ON_MONTHLY_INCOME shows 'Monthly Income', and any other value
            // shows an empty string.
            string sql = @"select C.DESCRIPTION AS BENEFIT_STATUS,CASE WHEN CALCULATION_TYPE_IL='" + ProjectGlobalValues.CALCULATION_TYPE_BASED_ON_CONTRIBUTION + "' THEN 'Contribution' WHEN CALCULATION_TYPE_IL='" + ProjectGlobalValues.CALCULATION_TYPE_BASED_ON_MONTHLY_INCOME + @"' THEN 'Monthly Income' else '' end as CALCULATION_TYPE ,ben.BENEFIT_DESC,a.* from TK_CLAIM_BENEFITS_T a
LEFT JOIN GEN_PARAM_SETUPHD_T b ON b.ORG_ID = a.ORG_ID AND b.APPLICATION_ID = a.APPLICATION_ID AND b.SETUP_NAME = 'CLAIM_STATUS'
LEFT JOIN GEN_PARAM_SETUP_DTL_T c ON  c.ORG_ID = a.ORG_ID AND c.APPLICATION_ID = a.APPLICATION_ID AND b.SETUP_ID = c.SETUP_ID AND c.ABBREVIATION = A.CLAIM_BENEFIT_STATUS
left join GLAS_BENEFIT_SETUP_T ben on (a.ORG_ID=ben.ORG_ID AND A.BENEFIT_CODE=ben.BENEFIT_CODE AND a.APPLICATION_ID=ben.APPLICATION_ID)
where a.Org_id=" + model.OrgId + " and a.BRANCH_ID=" + model.BranchId + " AND a.SUB_PRODUCT_CODE='" + SqlText.Literal(model.SubProductCode) + "' AND a.CLAIM_NO='" + SqlText.Literal(model.ClaimNo) + "' AND a.application_id=" + model.AppId + " AND A.CLAIM_YEAR='" + SqlText.Literal(model.CLAIM_YEAR) + "'";

            return DB.ExecuteQuery(sql);
        }
        /// <summary>
        /// Returns the highest ASSESSMENT_ID for the claim and benefit, or 0 when none exists, so
        /// SaveAssessment's +1 gives 1 for a first assessment. The filter does not include
        /// CLAIM_YEAR or APPLICATION_ID.
        /// </summary>
        public int GetMaxAssessmentId(ClaimModel model)
        {
            string sql = "select " + DBSyntax.IsNull("max(ASSESSMENT_ID)", "0") + " from TK_CLAIM_ASSESSMENT_T";
            sql = sql + " where ORG_ID=" + model.OrgId.ToString() + " and BRANCH_ID=" + model.BranchId.ToString() + " and SUB_PRODUCT_CODE='" + SqlText.Literal(model.SubProductCode) + "' and CLAIM_NO='" + SqlText.Literal(model.ClaimNo) + "' and BENEFIT_CODE=" + model.BENEFIT_CODE.ToString() + "";

            return Convert.ToInt32(DB.ExecuteQuery(sql).Rows[0][0].ToString());
        }
        /// <summary>
        /// Returns the highest history CODE for one assessment of a claim benefit, or 0 when none
        /// exists. MaintainAssessmentHistory adds 1 to it, so history codes run 1, 2, 3… per
        /// assessment.
        /// </summary>
        public int GetMaxAssessmentHistoryId(ClaimModel model)
        {
            string sql = "select " + DBSyntax.IsNull("max(CODE)", "0") + " from TK_CLAIM_ASSESSMENT_HISTORY_T";
            sql = sql + " where ORG_ID=" + model.OrgId.ToString() + " and BRANCH_ID=" + model.BranchId.ToString() + " and SUB_PRODUCT_CODE='" + SqlText.Literal(model.SubProductCode) + "' and CLAIM_NO='" + SqlText.Literal(model.ClaimNo) + "' and BENEFIT_CODE=" + model.BENEFIT_CODE.ToString() + " AND ASSESSMENT_ID=" + model.ASSESSMENT_ID + "";

            return Convert.ToInt32(DB.ExecuteQuery(sql).Rows[0][0].ToString());
        }
        /// <summary>
        /// Returns every document requirement row configured for one activity in an organisation
        /// and application. All three arguments are compared as quoted text.
        /// </summary>
        public DataTable GetRequiredAttachmentType(string OrgId, string AppId, string Activity)
        {
            string sql = "select * from IL_ACTIVITY_DOCUMENT_REQ_T where ORG_ID='" + SqlText.Literal(OrgId) + "' AND ACTIVITY_ID='" + SqlText.Literal(Activity) + "'  AND APPLICATION_ID='" + SqlText.Literal(AppId) + "'";
            return DB.ExecuteQuery(sql);
        }
        /// <summary>
        /// Lists the documents requested for a claim, numbered in SR_NO by ascending
        /// ATTACHMENT_CODE. The inner joins drop any request whose code has no mapping for the
        /// claim's LOSS_TYPE.
        /// </summary>
        public DataTable CustomQueryILRequiredDocuments(ClaimModel model)
        {
            string sql = @"select ROW_NUMBER() over (order by a.ATTACHMENT_CODE asc) AS SR_NO,to_char(A.CREATION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') as REQUEST_DATE,to_char(A.RECEIVE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') as RECEIVE_DATE_FORMATTED,A.*,D.REQUIRED_DOCUMENT from TK_CLAIM_REQ_DOCUMENTS_T A
             INNER JOIN TK_CLAIM_INTIMATION_T C ON A.ORG_ID = C.ORG_ID AND A.BRANCH_ID = C.BRANCH_ID AND A.SUB_PRODUCT_CODE = C.SUB_PRODUCT_CODE AND A.APPLICATION_ID = C.APPLICATION_ID AND A.CLAIM_NO = C.CLAIM_NO
            INNER JOIN LT_DOCUMENT_REQUIREMENT_MAP_T D ON A.ORG_ID = D.ORG_ID AND A.ATTACHMENT_CODE = D.DOC_REQUIREMENT_CODE  AND D.LOSS_TYPE_CODE=C.LOSS_TYPE
             WHERE A.ORG_ID=" + model.OrgId + " AND A.APPLICATION_ID=" + model.AppId + " AND A.CLAIM_NO='" + SqlText.Literal(model.ClaimNo) + "' and a.CLAIM_YEAR='" + SqlText.Literal(model.CLAIM_YEAR) + "'";

            return DB.ExecuteQuery(sql);
        }
        /// <summary>
        /// Rebuilds the unposted part of a monthly-income schedule for one assessment in a single
        /// transaction. Rows with POST_TAG set are kept, and the removed rows are regenerated from
        /// the earliest unposted date for the remaining policy term.
        /// </summary>
        public void ReprocessAnnuities(ClaimModel model)
        {
            var trans = new TransactionHandler();
            var body = new TransactionHandler.TransactionBody((OracleCommand command) =>
            {
                // The MIN aggregate always returns one row, so it is the null check on
                // SETTLEMENT_DATE further down that detects "no unposted rows".
                var sql = new StringBuilder(@"select TO_CHAR(min(settlement_date),'DD/MM/YYYY')AS SETTLEMENT_DATE from tk_claim_settlement_t ")
                    .Append(DB.GetWhereFromParam(model.GetWhereParamsWithBenefits));
                sql.Append(" and ASSESSMENT_ID=:ASSESSMENT_ID AND  POST_TAG IS NULL ");


                // The model's where parameters are copied into a new list before ASSESSMENT_ID is
                // added. The same array then serves the select, the delete and the max query,
                // which all use the same placeholders.
                var where_params = new List<OracleParameter>();
                foreach (OracleParameter param in model.GetWhereParamsWithBenefits)
                {
                    where_params.Add(param);
                }
                where_params.Add(new OracleParameter("ASSESSMENT_ID", model.ASSESSMENT_ID));
                DataTable dt = DB.ExecuteQuery(sql.ToString(), where_params.ToArray(), command);
                // The delete runs before the max query below, so only rows with a POST_TAG are
                // left. New SETTLEMENT_IDs continue after the highest of those rows, or start at 1
                // when none remain.
                sql = new StringBuilder(@"delete from tk_claim_settlement_t ").Append(DB.GetWhereFromParam(model.GetWhereParamsWithBenefits));
                sql.Append(" and ASSESSMENT_ID=:ASSESSMENT_ID AND POST_TAG IS NULL ");
                DB.ExecuteDML(sql.ToString(), where_params.ToArray(), command);
                sql = new StringBuilder(@"select nvl(max(settlement_id),0) from tk_claim_settlement_t ").Append(DB.GetWhereFromParam(model.GetWhereParamsWithBenefits));
                sql.Append(" and ASSESSMENT_ID=:ASSESSMENT_ID ");
                int settlement_count = Convert.ToInt32(DB.ExecuteQuery(sql.ToString(), where_params.ToArray(), command).Rows[0][0].ToString());
                if (dt.Rows.Count > 0)
                {
                    if (dt.Rows[0]["SETTLEMENT_DATE"] != DBNull.Value)
                    {
                        // Endorsement number 0 points the ILAS lookups at the policy's base
                        // header. The monthly amount and remaining term are computed as of the
                        // earliest unposted settlement date, not the event date.
                        DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(model.DOC_REFERENCE_KEY);
                        docObj.EndorsementNo = "0";
                        DateTime settlement_date = dt.Rows[0]["SETTLEMENT_DATE"].ToString().ToDateTime("dd/MM/yyyy").Value;
                        DataTable ilasData = DocHeaderUtilityILAS.GetFIBMonthlyAmountAndRemainingTerm(docObj, model.BENEFIT_CODE.ToString(), dt.Rows[0]["SETTLEMENT_DATE"].ToString(), command);
                        double monthlyamount = Convert.ToDouble(ilasData.Rows[0]["MONTHLY_AMOUNT"].ToString());
                        int remainingterm = Convert.ToInt32(ilasData.Rows[0]["REMAINING_POLICY_MONTHS"].ToString());
                        var filterModel = new CommonParamsDataModel();
                        filterModel.ReferenceKey = model.DOC_REFERENCE_KEY;
                        var serv = new ILCLaimService();
                        DataTable dtBeneficiaries = serv.GetPoliciesBeneficiaries(filterModel);
                        double amount = 0;
                        // The schedule has one pass per remaining month. In each pass, every
                        // beneficiary with both DOB and PERCENTAGE gets one row, and beneficiaries
                        // missing either are skipped without error. With no beneficiaries at all
                        // the loop throws, but only when remainingterm is at least 1.
                        for (int i = 1; i <= remainingterm; i++)
                        {
                            if (dtBeneficiaries.Rows.Count == 0)
                                throw new CustomException(" No beneficiary is found");
                            foreach (DataRow bene in dtBeneficiaries.Rows)
                            {
                                if (bene["DOB"] != DBNull.Value)
                                {
                                    if (bene["PERCENTAGE"] != DBNull.Value)
                                    {
                                        // Each beneficiary gets their share of the monthly amount;
                                        // e.g. 10,000 × 40 / 100 gives a row of 4,000.
                                        amount = monthlyamount * Convert.ToDouble(bene["PERCENTAGE"].ToString()) / 100;
                                        sql = new StringBuilder("INSERT INTO TK_CLAIM_SETTLEMENT_T (ORG_ID,BRANCH_ID,CLAIM_YEAR,SUB_PRODUCT_CODE,ASSESSMENT_ID,CLAIM_NO,SETTLEMENT_ID,");
                                        sql.Append(" SETTLEMENT_AMOUNT,SETTLEMENT_DATE,CREATED_BY,CREATION_DATE,APPLICATION_ID,BENEFIT_CODE,SYSTEM_GENERATED,EXGRATIA_TAG,PAYEE_TYPE,BENEFICIARY_CODE)");
                                        // settlement_count is incremented inside the VALUES text,
                                        // so IDs rise by one per inserted row across all months
                                        // and beneficiaries. With max 5 and two beneficiaries,
                                        // month one gets 6 and 7, and month two gets 8 and 9.
                                        sql.Append(" VALUES(").Append(model.OrgId).Append(", ").Append(model.BranchId).Append(",'").Append(model.CLAIM_YEAR).Append("' ,").Append(model.SubProductCode).Append(", ").Append(model.ASSESSMENT_ID).Append(",'").Append(model.ClaimNo).Append("', ").Append(settlement_count = settlement_count + 1).Append(",");
                                        sql.Append(amount).Append(", TO_DATE('").Append(settlement_date.ToString("dd-MM-yyyy")).Append("', 'dd-MM-yyyy'), '").Append(UserGlobals.GetUserName()).Append("', ").Append(DBSyntax.GetSysdateSyntax()).Append(", ").Append(model.AppId).Append(", ").Append(model.BENEFIT_CODE).Append(",'Y','N' ");
                                        // Age is measured on the row's own settlement date. A
                                        // beneficiary can therefore get 'G' in early months and
                                        // 'B' once CalculateAge reaches 18.
                                        int age = CalculateAge(bene["DOB"].ToString(), settlement_date);
                                        if (age < 18)
                                            sql.Append(",'G','").Append(bene["BENEFICIARY_CODE"].ToString()).Append("') ");
                                        else
                                            sql.Append(",'B','").Append(bene["BENEFICIARY_CODE"].ToString()).Append("') ");
                                        DB.ExecuteDML(sql.ToString(), command);
                                    }
                                }
                            }
                            // The month advances after all beneficiaries of the current month are
                            // written, so every beneficiary in one pass shares the same date.
                            settlement_date = settlement_date.AddMonths(1);
                        }
                    }
                }

            });
            trans.ExecuteTransaction(body);
        }
        /// <summary>
        /// Inserts a new assessment when model.ASSESSMENT_ID is 0 and updates the existing one
        /// otherwise, then runs the benefit status update, the amount check, settlement generation
        /// and history on one transaction command. Returns the new or existing assessment id; it
        /// stays -1 if the transaction body throws before assigning it.
        /// </summary>
        public int SaveAssessment(ClaimModel model)
        {
            int assessment_id = -1;
            var trans = new TransactionHandler();
            var body = new TransactionHandler.TransactionBody((OracleCommand command) =>
            {
                // Counts assessments for the same claim, benefit and year whose status is outside
                // 'A','D','C','R'. When editing, the assessment being saved is excluded so it does
                // not block itself.
                int count = 0;
                StringBuilder sql = new StringBuilder("select count(*) as count from TK_CLAIM_ASSESSMENT_T");
                sql.Append(" where ORG_ID=").Append(model.OrgId);
                sql.Append(" and BRANCH_ID= '").Append(model.BranchId).Append("'");
                sql.Append(" and SUB_PRODUCT_CODE ='").Append(SqlText.Literal(model.SubProductCode)).Append("'");
                sql.Append(" and CLAIM_NO='").Append(SqlText.Literal(model.ClaimNo)).Append("'");
                sql.Append(" and BENEFIT_CODE=").Append(model.BENEFIT_CODE);
                sql.Append(" and CLAIM_YEAR=").Append(model.CLAIM_YEAR);
                sql.Append(" and ASSESSMENT_STATUS not in ('A','D','C','R')");
                if (model.ASSESSMENT_ID != 0)
                {
                    sql.Append(" and ASSESSMENT_ID<>'" + model.ASSESSMENT_ID + "'");
                }
                sql.Append(" and APPLICATION_ID='" + model.AppId + "'");
                DataTable dt = DB.ExecuteQuery(sql.ToString(), command);
                if (dt.Rows.Count > 0)
                {
                    count = Convert.ToInt32(dt.Rows[0][0].ToString());
                }
                // Any such assessment stops the save before anything is written.
                if (count > 0)
                {
                    throw new CustomException("Unapproved Assessment already exists");
                }

                sql = new StringBuilder();
                if (model.ASSESSMENT_ID == 0)
                {
                    // The new id is max + 1 for the claim and benefit. GetMaxAssessmentId is
                    // called without the transaction command.
                    assessment_id = GetMaxAssessmentId(model) + 1;
                    sql.Append("insert into TK_CLAIM_ASSESSMENT_T (ORG_ID,BRANCH_ID,CLAIM_YEAR,SUB_PRODUCT_CODE,PAYCON_NO,CLAIM_NO,ASSESSMENT_ID,ASSESSMENT_STATUS,BENEFIT_CODE,ASSESSMENT_DATE,FILE_NAME,NOTES,INSTALLMENT_TYPE,APPLICATION_ID");
                    sql.Append(",CREATED_BY,CREATION_DATE,ASSESSMENT_AMOUNT,CLAIM_CANCELLATION_REASON,RETENTION_CLAIM_AMOUNT,QUOTA_SHARE_AMOUNT,EXCESS_AMOUNT) VALUES(");
                    sql.Append(model.OrgId + ",'" + model.BranchId + @"','" + SqlText.Literal(model.CLAIM_YEAR) + @"','" + SqlText.Literal(model.SubProductCode) + @"','" + model.PAYCON_NO + @"','" + SqlText.Literal(model.ClaimNo) + @"', ");
                    sql.Append(assessment_id + @",'" + SqlText.Literal(model.ASSESSMENT_STATUS) + @"'," + model.BENEFIT_CODE + @",to_date('" + model.ASSESSMENT_DATE + @"','" + DateFormats.DD_MM_YYYY + @"')");
                    // FILE_NAME, NOTES and CLAIM_CANCELLATION_REASON are bound as parameters
                    // rather than concatenated. The dml_params array below serves both the insert
                    // and the update, since both use the same three placeholders.
                    sql.Append(@",:FILE_NAME,:NOTES,'" + SqlText.Literal(model.INSTALLMENT_TYPE) + "', '" + model.AppId + "' ");
                    sql.Append(@",'" + UserGlobals.GetUserName() + @"'");
                    sql.Append(@"," + DateNow + ",'" + model.ASSESSMENT_AMOUNT + "',:CLAIM_CANCELLATION_REASON,'" + model.RETENTION_CLAIM_AMOUNT + @"','" + model.QUOTA_SHARE_AMOUNT + @"','" + model.EXCESS_AMOUNT + @"')");
                }
                else
                {
                    // The update rewrites every editable column. The key columns CLAIM_YEAR,
                    // BENEFIT_CODE and ASSESSMENT_ID appear only in the WHERE clause, so they
                    // cannot change here.
                    sql.Append("update TK_CLAIM_ASSESSMENT_T set");
                    sql.Append(@" ASSESSMENT_DATE=to_date('" + model.ASSESSMENT_DATE + @"', '" + DateFormats.DD_MM_YYYY + @"')");
                    sql.Append(@", FILE_NAME=:FILE_NAME");
                    sql.Append(", RETENTION_CLAIM_AMOUNT='" + model.RETENTION_CLAIM_AMOUNT + @"'");
                    sql.Append(", QUOTA_SHARE_AMOUNT='" + model.QUOTA_SHARE_AMOUNT + @"'");
                    sql.Append(", EXCESS_AMOUNT='" + model.EXCESS_AMOUNT + @"'");

                    sql.Append(", PAYCON_NO='" + model.PAYCON_NO + @"'");
                    sql.Append(", ASSESSMENT_STATUS='" + SqlText.Literal(model.ASSESSMENT_STATUS) + @"'");
                    sql.Append(", INSTALLMENT_TYPE='" + SqlText.Literal(model.INSTALLMENT_TYPE) + @"'");
                    sql.Append(", NOTES=:NOTES");
                    sql.Append(", ASSESSMENT_AMOUNT='" + model.ASSESSMENT_AMOUNT + @"'");
                    sql.Append(", CLAIM_CANCELLATION_REASON=:CLAIM_CANCELLATION_REASON");
                    sql.Append(", LAST_UPDATED_BY='" + UserGlobals.GetUserName() + @"'");
                    sql.Append(@", LAST_UPDATE_DATE=" + DateNow + "");
                    sql.Append(" where ORG_ID=" + model.OrgId);
                    sql.Append(" and BRANCH_ID= '" + model.BranchId + @"'");
                    sql.Append(" and SUB_PRODUCT_CODE='" + SqlText.Literal(model.SubProductCode) + "'");
                    sql.Append(" and CLAIM_NO='" + SqlText.Literal(model.ClaimNo) + "' and claim_year='" + SqlText.Literal(model.CLAIM_YEAR) + "' AND ASSESSMENT_ID=" + model.ASSESSMENT_ID);
                    sql.Append(" and BENEFIT_CODE=" + model.BENEFIT_CODE);
                    sql.Append(" and APPLICATION_ID=" + model.AppId);
                    assessment_id = model.ASSESSMENT_ID;
                }
                // A null model value is sent as DBNull.Value, so the column is stored as NULL
                // instead of the call failing on a null parameter value.
                var dml_params = new OracleParameter[]
                {
                    new OracleParameter("FILE_NAME", (object)model.FILE_NAME ?? DBNull.Value),
                    new OracleParameter("NOTES", (object)model.NOTES ?? DBNull.Value),
                    new OracleParameter("CLAIM_CANCELLATION_REASON", (object)model.CLAIM_CANCELLATION_REASON ?? DBNull.Value)
                };
                DB.ExecuteDML(sql.ToString(), dml_params, command);

                // The benefit's CLAIM_BENEFIT_STATUS mirrors the assessment status, but only when
                // a status was supplied.
                if (!String.IsNullOrEmpty(model.ASSESSMENT_STATUS))
                    ChangeClaimBenefitStatus(model, command);
                // The id must be written back to the model before ValidateAssessmentAmount.
                // SaveClaimSettlement stamps model.ASSESSMENT_ID into every settlement row, and
                // MaintainAssessmentHistory keys the history on it; for a new assessment the model
                // still held 0.
                model.ASSESSMENT_ID = assessment_id;
                ValidateAssessmentAmount(model, command);
                // The history text starts from a fixed phrase. A clause is appended for each field
                // whose PREVIOUS_ value is present and differs. For example, a status change from
                // 'P' to 'A' adds ", Assessment Status changed to A".
                model.AssessmentDescription = "Assessment  Updated";
                if (!String.IsNullOrEmpty(model.PREVIOUS_INSTALLMENT_TYPE) && model.PREVIOUS_INSTALLMENT_TYPE != model.INSTALLMENT_TYPE)
                {
                    model.AssessmentDescription = model.AssessmentDescription + ", Installment Type changed to " + model.INSTALLMENT_TYPE;
                }
                if (!String.IsNullOrEmpty(model.PREVIOUS_ASSESSMENT_STATUS) && model.PREVIOUS_ASSESSMENT_STATUS != model.ASSESSMENT_STATUS)
                {
                    model.AssessmentDescription = model.AssessmentDescription + ", Assessment Status changed to " + model.ASSESSMENT_STATUS;
                }
                if (!String.IsNullOrEmpty(model.PREVIOUS_NOTES) && model.PREVIOUS_NOTES != model.NOTES)
                {
                    model.AssessmentDescription = model.AssessmentDescription + ", Notes Updated  " + model.NOTES;
                }
                // A previous amount of 0 or null is treated as "no previous amount", so the first
                // amount set on an assessment is not logged as an update.
                if (model.PREVIOUS_ASSESSMENT_AMOUNT != 0 && model.PREVIOUS_ASSESSMENT_AMOUNT != null && model.PREVIOUS_ASSESSMENT_AMOUNT != model.ASSESSMENT_AMOUNT)
                {
                    model.AssessmentDescription = model.AssessmentDescription + ", Assessment Amount Updated  " + model.ASSESSMENT_AMOUNT;
                }
                // History is written last so its row carries the final description and the
                // assessment id assigned above.
                MaintainAssessmentHistory(model, command);
            });
            trans.ExecuteTransaction(body);
            // assessment_id was captured and set inside the transaction body, so its value here
            // reflects what that body assigned.
            return assessment_id;
        }
        /// <summary>
        /// Lists all assessments for one claim benefit with the status description, two date
        /// formats and an amount formatted with thousands separators.
        /// </summary>
        public DataTable GetILClaimAssessment(ClaimModel model)
        {
            string sql = @"select C.DESCRIPTION AS STATUS,TO_CHAR(A.ASSESSMENT_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') AS ASSESSMENT_DATE_DISPLAY,TO_CHAR(A.ASSESSMENT_DATE,'" + DateFormats.DD_MM_YYYY + @"') AS ASSESSMENT_DATE,TO_CHAR(A.ASSESSMENT_AMOUNT,'999,999,999.999')AS ASSESSMENT_AMOUNT_DISPLAY,a.* from TK_CLAIM_ASSESSMENT_T a 
            LEFT JOIN GEN_PARAM_SETUPHD_T b ON b.ORG_ID = a.ORG_ID AND b.APPLICATION_ID = a.APPLICATION_ID AND b.SETUP_NAME = 'ASSESSMENT STATUS'
            LEFT JOIN GEN_PARAM_SETUP_DTL_T c ON  c.ORG_ID = a.ORG_ID AND c.APPLICATION_ID = a.APPLICATION_ID AND b.SETUP_ID = c.SETUP_ID AND c.ABBREVIATION = A.ASSESSMENT_STATUS
            where a.ORG_ID=" + model.OrgId + " AND A.BRANCH_ID=" + model.BranchId + " and a.claim_year='" + model.CLAIM_YEAR + "' AND A.SUB_PRODUCT_CODE=" + model.SubProductCode + " AND A.CLAIM_NO='" + model.ClaimNo + "' AND A.BENEFIT_CODE=" + model.BENEFIT_CODE + " AND a.application_id=" + model.AppId;
            return DB.ExecuteQuery(sql);
        }
        /// <summary>
        /// Removes every settlement row of the claim benefit, across all assessments and whether
        /// posted or not. It runs on the caller's command.
        /// </summary>
        public void DeleteClaimSettlement(ClaimModel model, OracleCommand command)
        {
            string sql = "delete from TK_CLAIM_SETTLEMENT_T  WHERE ORG_ID=" + model.OrgId + " AND BRANCH_ID=" + model.BranchId + " AND SUB_PRODUCT_CODE=" + model.SubProductCode + " AND CLAIM_NO='" + model.ClaimNo + "' AND APPLICATION_ID=" + model.AppId + " AND BENEFIT_CODE=" + model.BENEFIT_CODE + " and claim_year='" + model.CLAIM_YEAR + "'";
            DB.ExecuteDML(sql, command);
        }
        /// <summary>
        /// Rebuilds the whole settlement schedule of a claim benefit. It deletes the existing rows
        /// and then chooses one of four layouts, in this order: contribution-based (one row per
        /// unposted installment), monthly income (one row per beneficiary per remaining month),
        /// annuity (sum_approved split over equal installments), or otherwise a single lump-sum
        /// row. Rows are written on the caller's command.
        /// </summary>
        public void SaveClaimSettlement(ClaimModel model, double sum_approved, OracleCommand command)
        {
            // The annuity flag is read first but is only consulted when the benefit's calculation
            // type matches neither constant. A benefit with a contribution or monthly-income type
            // follows that branch even if it is annuity based.
            bool isAnnuity = ClaimRegistrationUtility.IsAnnuityBased(model.OrgId, model.BENEFIT_CODE, model.AppId);
            DeleteClaimSettlement(model, command);
            DataTable dt = new DataTable();
            StringBuilder sql = new StringBuilder("select CALCULATION_TYPE_IL AS CALCULATION_TYPE from glas_benefit_setup_t where application_id=")
                .Append(model.AppId).Append(" and org_id=").Append(model.OrgId).Append(" and benefit_code=").Append(model.BENEFIT_CODE);
            dt = DB.ExecuteQuery(sql.ToString(), command);
            // calc_type stays empty when the benefit has no setup row, which leads to the annuity
            // or lump-sum branch.
            string calc_type = "";
            if (dt.Rows.Count > 0)
                calc_type = dt.Rows[0][0].ToString();

            int settlement_count = 0;
            // Columns 0 and 1 are read by position (event date as dd/mm/yyyy, policy number) and
            // LOSS_TYPE by name. If no intimation matches, Rows[0] throws after the delete above
            // has already run on the command.
            sql = new StringBuilder("select TO_CHAR(EVENT_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("'),POLICY_NO,LOSS_TYPE FROM TK_CLAIM_INTIMATION_T WHERE ORG_ID=").Append(model.OrgId).Append(" and BRANCH_ID=").Append(model.BranchId).Append(" and SUB_PRODUCT_CODE=").Append(model.SubProductCode).Append(" and claim_no='").Append(model.ClaimNo).Append("' and claim_year='").Append(model.CLAIM_YEAR).Append("'");
            dt = DB.ExecuteQuery(sql.ToString());
            string eventdate = dt.Rows[0][0].ToString();

            string loss_type = dt.Rows[0]["LOSS_TYPE"].ToString();
            string masterrefno = dt.Rows[0][1].ToString();

            // A null or zero SumInsuredAmount is replaced with 1 on the model.
            model.SumInsuredAmount =
                (model.SumInsuredAmount == null || model.SumInsuredAmount == 0) ? 1 : model.SumInsuredAmount;
            // Scheduled dates start on the first day of the month after the event; e.g. an event
            // on 15/03 gives a first settlement date of 01/04.
            DateTime settlement_date = eventdate.ToDateTime("dd/MM/yyyy").Value;
            var FirstDayOfMonth = new DateTime(settlement_date.Year, settlement_date.Month, 1);
            settlement_date = FirstDayOfMonth.AddMonths(1);
            DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(model.DOC_REFERENCE_KEY);
            docObj.EndorsementNo = "0";
            // One row is written per installment returned by GetUnPostedInstallments for the event
            // date. The amount comes from the BASIC_CONTRIBUTION_MODAL column when the loss type
            // is a death benefit, and from TOTAL_CONTRIBUTION_MODAL otherwise. The date comes from
            // the installment's DUE_DATE, not from settlement_date.
            if (calc_type == ProjectGlobalValues.CALCULATION_TYPE_BASED_ON_CONTRIBUTION)
            {
                dt = DocHeaderUtilityILAS.GetUnPostedInstallments(docObj, eventdate, command);

                string ContriAmount = "";
                if (ClaimRegistrationUtility.IsDeathBenefit(model.OrgId, model.AppId, Convert.ToInt32(loss_type)))
                    ContriAmount = "BASIC_CONTRIBUTION_MODAL";
                else ContriAmount = "TOTAL_CONTRIBUTION_MODAL";

                foreach (DataRow dr in dt.Rows)
                {
                    sql = new StringBuilder("INSERT INTO TK_CLAIM_SETTLEMENT_T (ORG_ID,BRANCH_ID,CLAIM_YEAR,SUB_PRODUCT_CODE,ASSESSMENT_ID,CLAIM_NO,SETTLEMENT_ID,");
                    sql.Append(" SETTLEMENT_AMOUNT,SETTLEMENT_DATE,CREATED_BY,CREATION_DATE,APPLICATION_ID,BENEFIT_CODE,SYSTEM_GENERATED,EXGRATIA_TAG,PAYEE_TYPE,PAYEE_NAME)");
                    sql.Append("   VALUES(").Append(model.OrgId).Append(", ").Append(model.BranchId).Append(", '").Append(model.CLAIM_YEAR).Append("',").Append(model.SubProductCode).Append(",").Append(model.ASSESSMENT_ID).Append(" ,'").Append(model.ClaimNo).Append("', ").Append(settlement_count = settlement_count + 1).Append(",");
                    sql.Append(dr[ContriAmount].ToString()).Append(", TO_DATE('").Append(dr["DUE_DATE"].ToString()).Append("', '" + DateFormats.DD_MM_YYYY).Append("'), '").Append(UserGlobals.GetUserName()).Append("', ").Append(DBSyntax.GetSysdateSyntax()).Append(", ").Append(model.AppId).Append(", ").Append(model.BENEFIT_CODE);
                    sql.Append(",'Y','N'");
                    // Contribution rows get payee type 'A', with the policy number (masterrefno)
                    // as PAYEE_NAME.
                    sql.Append(",'A','").Append(masterrefno).Append("') ");

                    DB.ExecuteDML(sql.ToString(), command);
                }
            }
            else if (calc_type == ProjectGlobalValues.CALCULATION_TYPE_BASED_ON_MONTHLY_INCOME)
            {
                // This branch repeats the beneficiary schedule of ReprocessAnnuities. Here the
                // monthly amount and remaining term are computed as of the event date, and IDs
                // start from 1 because all earlier rows were deleted.
                dt = DocHeaderUtilityILAS.GetFIBMonthlyAmountAndRemainingTerm(docObj, model.BENEFIT_CODE + "", eventdate, command);
                double monthlyamount = Convert.ToDouble(dt.Rows[0]["MONTHLY_AMOUNT"].ToString());
                int remainingterm = Convert.ToInt32(dt.Rows[0]["REMAINING_POLICY_MONTHS"].ToString());
                var filterModel = new CommonParamsDataModel();
                filterModel.ReferenceKey = model.DOC_REFERENCE_KEY;
                var serv = new ILCLaimService();
                DataTable dtBeneficiaries = serv.GetPoliciesBeneficiaries(filterModel);
                double amount = 0;
                for (int i = 1; i <= remainingterm; i++)
                {
                    if (dtBeneficiaries.Rows.Count == 0)
                        throw new CustomException(" No beneficiary is found");
                    foreach (DataRow bene in dtBeneficiaries.Rows)
                    {
                        if (bene["DOB"] != DBNull.Value)
                        {
                            if (bene["PERCENTAGE"] != DBNull.Value)
                            {
                                amount = monthlyamount * Convert.ToDouble(bene["PERCENTAGE"].ToString()) / 100;
                                sql = new StringBuilder("INSERT INTO TK_CLAIM_SETTLEMENT_T (ORG_ID,BRANCH_ID,CLAIM_YEAR,SUB_PRODUCT_CODE,ASSESSMENT_ID,CLAIM_NO,SETTLEMENT_ID,");
                                sql.Append(" SETTLEMENT_AMOUNT,SETTLEMENT_DATE,CREATED_BY,CREATION_DATE,APPLICATION_ID,BENEFIT_CODE,SYSTEM_GENERATED,EXGRATIA_TAG,PAYEE_TYPE,BENEFICIARY_CODE)");
                                sql.Append(" VALUES(").Append(model.OrgId).Append(", ").Append(model.BranchId).Append(",'").Append(model.CLAIM_YEAR).Append("' ,").Append(model.SubProductCode).Append(", ").Append(model.ASSESSMENT_ID).Append(",'").Append(model.ClaimNo).Append("', ").Append(settlement_count = settlement_count + 1).Append(",");
                                sql.Append(amount).Append(", TO_DATE('").Append(settlement_date.ToString("dd-MM-yyyy")).Append("', 'dd-MM-yyyy'), '").Append(UserGlobals.GetUserName()).Append("', ").Append(DBSyntax.GetSysdateSyntax()).Append(", ").Append(model.AppId).Append(", ").Append(model.BENEFIT_CODE).Append(",'Y','N' ");
                                int age = CalculateAge(bene["DOB"].ToString(), settlement_date);
                                if (age < 18)
                                    sql.Append(",'G','").Append(bene["BENEFICIARY_CODE"].ToString()).Append("') ");
                                else
                                    sql.Append(",'B','").Append(bene["BENEFICIARY_CODE"].ToString()).Append("') ");
                                DB.ExecuteDML(sql.ToString(), command);


                            }
                        }
                    }
                    settlement_date = settlement_date.AddMonths(1);
                }
            }
            else if (isAnnuity)
            {
                // Remaining months are the days between the event and the policy expiry (COMM_DATE
                // + POLICY_TERM × 12 months), divided by 30.437 and truncated. For example, 3,000
                // days / 30.437 ≈ 98.56 gives 98.
                sql = new StringBuilder("SELECT COMM_DATE, POLICY_TERM, ADD_MONTHS(COMM_DATE, POLICY_TERM * 12)expiry_date,MASTER_REF_NO,");
                sql.Append("trunc((ADD_MONTHS(COMM_DATE, POLICY_TERM * 12) - TO_DATE('").Append(eventdate).Append("', '")
                    .Append(DateFormats.DD_MM_YYYY).Append(@"')) / 30.437)REMAINING_POLICY_MONTHS,PAYMENT_MODE");
                sql.Append("   FROM IL_DOC_HEADER_T WHERE ORG_ID = ").Append(model.OrgId).Append(" AND BRANCH_ID = ").Append(model.BranchId).Append(" AND SUB_PRODUCT_CODE = ").Append(model.SubProductCode);
                sql.Append("     AND MASTER_REF_NO = '").Append(masterrefno).Append("' AND ENDORSEMENT_NO = 0 AND RECORD_TYPE = 'O' AND DOCUMENT_TYPE = 'P' and application_id=").Append(model.AppId);
                dt = DB.ExecuteQuery(sql.ToString());
                // PAYMENT_MODE overwrites model.INSTALLMENT_TYPE and sets the installment count.
                // 'A' divides the remaining months by 12, 'Q' by 3, 'H' by 6 and any other mode
                // uses the months as they are. With integer division, 98 months under 'Q' gives
                // 32.
                model.INSTALLMENT_TYPE = dt.Rows[0]["PAYMENT_MODE"].ToString();
                int remainingpolicymonths = Convert.ToInt32(dt.Rows[0]["REMAINING_POLICY_MONTHS"].ToString());

                if (model.INSTALLMENT_TYPE == "A")
                    model.PAYCON_NO = remainingpolicymonths / 12;
                else if (model.INSTALLMENT_TYPE == "Q")
                    model.PAYCON_NO = remainingpolicymonths / 3;
                else if (model.INSTALLMENT_TYPE == "H")
                    model.PAYCON_NO = remainingpolicymonths / 6;
                else
                    model.PAYCON_NO = remainingpolicymonths;

                // A count of 0, e.g. 10 remaining months under 'A', writes no settlement rows.
                if (model.PAYCON_NO != null && model.PAYCON_NO != 0)
                {
                    // Each installment is sum_approved / count rounded to a whole number. The last
                    // one absorbs the rounding difference: 1,000 over 3 gives 333, 333, then 333 +
                    // (1,000 − 3 × 333) = 334.
                    double amountpay = RoundingExtensions.Round(Convert.ToDouble(sum_approved) / Convert.ToDouble(model.PAYCON_NO), 0);
                    for (int i = 1; i <= model.PAYCON_NO; i++)
                    {
                        if (i == model.PAYCON_NO)
                        {
                            amountpay += Convert.ToDouble(sum_approved) - Convert.ToDouble(model.PAYCON_NO) * amountpay;
                        }
                        sql = new StringBuilder("INSERT INTO TK_CLAIM_SETTLEMENT_T (ORG_ID,BRANCH_ID,CLAIM_YEAR,SUB_PRODUCT_CODE,ASSESSMENT_ID,CLAIM_NO,SETTLEMENT_ID,");
                        sql.Append(" SETTLEMENT_AMOUNT,SETTLEMENT_DATE,CREATED_BY,CREATION_DATE,APPLICATION_ID,BENEFIT_CODE,SYSTEM_GENERATED,EXGRATIA_TAG)");
                        sql.Append(" VALUES(").Append(model.OrgId).Append(", ").Append(model.BranchId).Append(",'").Append(model.CLAIM_YEAR).Append("' ,").Append(model.SubProductCode).Append(", ").Append(model.ASSESSMENT_ID).Append(",'").Append(model.ClaimNo).Append("', ").Append(settlement_count = settlement_count + 1).Append(",");
                        sql.Append(amountpay).Append(", TO_DATE('").Append(settlement_date.ToString("dd-MM-yyyy")).Append("', 'dd-MM-yyyy'), '").Append(UserGlobals.GetUserName()).Append("', ").Append(DBSyntax.GetSysdateSyntax()).Append(", ").Append(model.AppId).Append(", ").Append(model.BENEFIT_CODE).Append(",'Y','N' ) ");
                        DB.ExecuteDML(sql.ToString(), command);
                        // The next date steps by the same period used to derive the count: 12, 3
                        // or 6 months, or 1 month for any other mode.
                        if (model.INSTALLMENT_TYPE == "A")
                            settlement_date = settlement_date.AddMonths(12);
                        else if (model.INSTALLMENT_TYPE == "Q")
                            settlement_date = settlement_date.AddMonths(3);
                        else if (model.INSTALLMENT_TYPE == "H")
                            settlement_date = settlement_date.AddMonths(6);
                        else
                            settlement_date = settlement_date.AddMonths(1);
                        // After the loop, model.SETTLEMENT_ID holds the last ID written, which
                        // equals the number of installments.
                        model.SETTLEMENT_ID = settlement_count;
                    }
                }
            }
            else
            {
                // The lump-sum row pays the full sum_approved in one installment.
                double amount = sum_approved;
                string freezed_date = PeriodSetupService.GetFreezedPeriodDateClaim(model.OrgId, model.BranchId, model.AppId, DBSyntax.GetSysdate(command).Split(' ')[0], command);
                settlement_date = settlement_date.AddDays(DateTime.DaysInMonth(settlement_date.Year, settlement_date.Month));
                sql = new StringBuilder("INSERT INTO TK_CLAIM_SETTLEMENT_T (ORG_ID,BRANCH_ID,CLAIM_YEAR,SUB_PRODUCT_CODE,ASSESSMENT_ID,CLAIM_NO,SETTLEMENT_ID,");
                sql.Append(" SETTLEMENT_AMOUNT,SETTLEMENT_DATE,CREATED_BY,CREATION_DATE,APPLICATION_ID,BENEFIT_CODE,SYSTEM_GENERATED,EXGRATIA_TAG)");
                sql.Append(" VALUES(").Append(model.OrgId).Append(", ").Append(model.BranchId).Append(",'").Append(model.CLAIM_YEAR).Append("' ,").Append(model.SubProductCode).Append(", ").Append(model.ASSESSMENT_ID).Append(",'").Append(model.ClaimNo).Append("', ").Append(settlement_count = settlement_count + 1).Append(",");
                // The settlement date is the frozen-period date that PeriodSetupService returns
                // for today's date, parsed with a 12-hour clock and AM/PM format. The date derived
                // from the event is not used in this row.
                sql.Append(amount).Append(", TO_DATE('").Append(freezed_date).Append("', 'dd/mm/yyyy hh:mi:ss am'), '").Append(UserGlobals.GetUserName()).Append("', ").Append(DBSyntax.GetSysdateSyntax()).Append(", ").Append(model.AppId).Append(", ").Append(model.BENEFIT_CODE).Append(",'Y','N' ) ");
                DB.ExecuteDML(sql.ToString(), command);

                model.SETTLEMENT_ID = settlement_count;
            }
        }
        /// <summary>
        /// Returns whole years as days elapsed divided by 365 with integer truncation. For example,
        /// 6,574 days gives 18 and 6,569 days gives 17. DateOfBirth must parse as dd/MM/yyyy,
        /// otherwise .Value throws.
        /// </summary>
        public static int CalculateAge(string DateOfBirth, DateTime ToDate)
        {
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.InvariantCulture;

            DateTime dtDOB = DateOfBirth.ToDateTime("dd/MM/yyyy").Value;
            TimeSpan timespan = ToDate.Subtract(dtDOB);

            int days = (int)timespan.TotalDays;
            int age = days / 365;
            return age;
        }
        /// <summary>
        /// Compares two amounts for the claim benefit. approved_amount holds the benefit's
        /// CLAIM_AMOUNT, and claim_amount holds the sum of its status-'A' assessments. It throws
        /// when the sum exceeds the benefit amount and otherwise, for status 'A', rebuilds
        /// settlements. Running on the same command, the sum includes the assessment just saved.
        /// </summary>
        public void ValidateAssessmentAmount(ClaimModel model, OracleCommand command)
        {
            string sql = "select CLAIM_AMOUNT from TK_CLAIM_BENEFITS_T WHERE ORG_ID=" + model.OrgId + " AND BRANCH_ID='" + model.BranchId + "' AND SUB_PRODUCT_CODE='" + SqlText.Literal(model.SubProductCode) + "' AND CLAIM_NO='" + SqlText.Literal(model.ClaimNo) + "' and BENEFIT_CODE='" + model.BENEFIT_CODE + "' and claim_year='" + SqlText.Literal(model.CLAIM_YEAR) + "'";
            // Rows[0] assumes a matching benefit row exists. The claim_year and BENEFIT_CODE
            // filters mirror those in ChangeClaimBenefitStatus.
            double approved_amount = Convert.ToDouble(DB.ExecuteQuery(sql, command).Rows[0][0].ToString());
            // NVL turns an empty sum into 0, so a benefit with no approved assessments passes the
            // check.
            sql = "select " + DBSyntax.NVL + "(sum(ASSESSMENT_AMOUNT),0) AS APPROVED_AMOUNT  FROM TK_CLAIM_ASSESSMENT_T WHERE claim_year='" + SqlText.Literal(model.CLAIM_YEAR) + "' and  ORG_ID=" + model.OrgId + " AND BRANCH_ID='" + model.BranchId + "' AND SUB_PRODUCT_CODE='" + SqlText.Literal(model.SubProductCode) + "' AND CLAIM_NO='" + SqlText.Literal(model.ClaimNo) + "' and BENEFIT_CODE='" + model.BENEFIT_CODE + "' and assessment_status='A'";
            double claim_amount = Convert.ToDouble(DB.ExecuteQuery(sql, command).Rows[0][0].ToString());
            // Equality passes: assessments totalling exactly the benefit's CLAIM_AMOUNT are
            // accepted.
            if (claim_amount <= approved_amount)
            {
                sql = "select " + DBSyntax.NVL + "(sum(ASSESSMENT_AMOUNT),0) AS APPROVED_AMOUNT  FROM TK_CLAIM_ASSESSMENT_T WHERE ORG_ID=" + model.OrgId + " and claim_year='" + SqlText.Literal(model.CLAIM_YEAR) + "' AND BRANCH_ID='" + model.BranchId + "' AND SUB_PRODUCT_CODE='" + SqlText.Literal(model.SubProductCode) + "' AND CLAIM_NO='" + SqlText.Literal(model.ClaimNo) + "' and BENEFIT_CODE='" + model.BENEFIT_CODE + "' and assessment_status='A'";
                double sum_approved = Convert.ToDouble(DB.ExecuteQuery(sql, command).Rows[0][0].ToString());
                // Settlements use this assessment's own amount, not the total approved, and are
                // regenerated only when this assessment is approved.
                if (model.ASSESSMENT_STATUS == "A")
                    SaveClaimSettlement(model, Convert.ToDouble(model.ASSESSMENT_AMOUNT), command);
            }
            else
            {
                throw new CustomException("Sum of all  assesments must be less than Claim amount");
            }
        }
        /// <summary>
        /// Sets CLAIM_STATUS on the intimation to the given status for every claim year matching
        /// org, branch, sub product and claim number.
        /// </summary>
        public void ChangeClaimStatus(ClaimModel model, OracleCommand command, string status)
        {
            string sql = "update TK_CLAIM_INTIMATION_T set CLAIM_STATUS='" + status + "' WHERE ORG_ID=" + model.OrgId + " AND BRANCH_ID='" + model.BranchId + "' AND SUB_PRODUCT_CODE='" + model.SubProductCode + "' AND CLAIM_NO='" + model.ClaimNo + "'";
            DB.ExecuteDML(sql, command);
        }
        /// <summary>
        /// Copies the assessment status onto the claim benefit row identified by org, branch, sub
        /// product, claim number, benefit code and claim year.
        /// </summary>
        public void ChangeClaimBenefitStatus(ClaimModel model, OracleCommand command)
        {
            string sql = "update TK_CLAIM_BENEFITS_T set CLAIM_BENEFIT_STATUS='" + SqlText.Literal(model.ASSESSMENT_STATUS) + "' WHERE ORG_ID=" + model.OrgId + " AND BRANCH_ID='" + model.BranchId + "' AND SUB_PRODUCT_CODE='" + SqlText.Literal(model.SubProductCode) + "' AND CLAIM_NO='" + SqlText.Literal(model.ClaimNo) + "' and BENEFIT_CODE='" + model.BENEFIT_CODE + "' and claim_year='" + SqlText.Literal(model.CLAIM_YEAR) + "'";
            DB.ExecuteDML(sql, command);
        }
        /// <summary>
        /// Counts the claim's other benefits, every benefit except the one in the model, whose
        /// status is not 'C', 'D' or 'A'. Rows with a null status are not counted. The query runs
        /// without the passed command.
        /// </summary>
        public int GetPendingBenefits(ClaimModel model, OracleCommand command)
        {
            string sql = "select count(CLAIM_BENEFIT_STATUS) from tk_claim_benefits_t where ORG_ID=" + model.OrgId + " AND BRANCH_ID=" + model.BranchId + " AND SUB_PRODUCT_CODE=" + model.SubProductCode + "\r\n                AND CLAIM_NO = '" + model.ClaimNo + "' AND APPLICATION_ID = " + model.AppId + " AND BENEFIT_CODE!= '" + model.BENEFIT_CODE + "' AND CLAIM_BENEFIT_STATUS NOT IN('C','D','A')";
            return Convert.ToInt32(DB.ExecuteQuery(sql).Rows[0][0].ToString());
        }
        /// <summary>
        /// Reopens the listed benefits and the claim in one transaction. Each benefit in
        /// model.Benefits is set to 'RO', then the intimation gets status 'RO', the current date,
        /// the reason and the benefit list.
        /// </summary>
        public void ReopenClaim(ClaimModel model)
        {
            var trans = new TransactionHandler();
            var body = new TransactionHandler.TransactionBody((OracleCommand command) =>
            {

                string sql = "";
                string benefits = "";
                // benefits collects the codes with commas between them; e.g. [3, 7] becomes "3,7"
                // in REOPENED_BENEFIT. An empty list updates no benefit rows and stores an empty
                // string.
                foreach (int benefit in model.Benefits)
                {
                    sql = "update TK_CLAIM_BENEFITS_T set CLAIM_BENEFIT_STATUS='RO' WHERE ORG_ID=" + model.OrgId + " AND BRANCH_ID='" + model.BranchId + "' AND SUB_PRODUCT_CODE='" + model.SubProductCode + "' AND CLAIM_NO='" + SqlText.Literal(model.ClaimNo) + "' and BENEFIT_CODE='" + benefit + "' and claim_year='" + SqlText.Literal(model.CLAIM_YEAR) + "' ";
                    DB.ExecuteDML(sql, command);
                    if (!String.IsNullOrEmpty(benefits))
                    {
                        benefits += ",";
                    }
                    benefits += benefit;
                }
                sql = "update TK_CLAIM_INTIMATION_T set CLAIM_STATUS='RO',RE_OPEN_DATE=" + DBSyntax.GetSysdateSyntax() + ",REOPEN_REASON=:REOPEN_REASON, REOPENED_BENEFIT='" + benefits + "' WHERE ORG_ID=" + model.OrgId + " AND BRANCH_ID='" + model.BranchId + "' AND SUB_PRODUCT_CODE='" + model.SubProductCode + "' AND CLAIM_NO='" + SqlText.Literal(model.ClaimNo) + "' and claim_year='" + SqlText.Literal(model.CLAIM_YEAR) + "'";
                // A null reason is sent as DBNull.Value, which clears REOPEN_REASON.
                var reopen_params = new OracleParameter[] { new OracleParameter("REOPEN_REASON", (object)model.REOPEN_REASON ?? DBNull.Value) };
                DB.ExecuteDML(sql, reopen_params, command);
            });
            trans.ExecuteTransaction(body);
        }
        /// <summary>
        /// Appends one history row for the assessment in the model. The row carries
        /// AssessmentDescription as bound text and the next CODE for that assessment, and it runs
        /// on the caller's command.
        /// </summary>
        public void MaintainAssessmentHistory(ClaimModel model, OracleCommand command)
        {
            string sql = "insert into TK_CLAIM_ASSESSMENT_HISTORY_T (ORG_ID,CLAIM_YEAR,BRANCH_ID,SUB_PRODUCT_CODE,CLAIM_NO,ASSESSMENT_ID,ASSESSMENT_STATUS,BENEFIT_CODE,CODE,APPLICATION_ID,DESCRIPTION";
            sql = sql + ",CREATED_BY,CREATION_DATE) VALUES(";
            sql = sql + model.OrgId.ToString() + ",'" + SqlText.Literal(model.CLAIM_YEAR) + "','" + model.BranchId.ToString() + "','" + SqlText.Literal(model.SubProductCode) + "','" + SqlText.Literal(model.ClaimNo) + "', ";
            // The CODE is computed at call time as max + 1 from GetMaxAssessmentHistoryId, which
            // queries without the transaction command. model.ASSESSMENT_ID must already hold the
            // saved id.
            sql = sql + model.ASSESSMENT_ID.ToString() + ",'" + SqlText.Literal(model.ASSESSMENT_STATUS) + "','" + model.BENEFIT_CODE.ToString() + "'," + (GetMaxAssessmentHistoryId(model) + 1).ToString() + "," + model.AppId + ",:DESCRIPTION";
            sql = sql + ",'" + UserGlobals.GetUserName() + "'";
            sql = sql + "," + DateNow + ")";
            var history_params = new OracleParameter[] { new OracleParameter("DESCRIPTION", (object)model.AssessmentDescription ?? DBNull.Value) };
            DB.ExecuteDML(sql, history_params, command);
        }
        /// <summary>
        /// Holds the text returned by DBSyntax.GetSysdateSyntax() once per instance. SaveAssessment
        /// and MaintainAssessmentHistory splice it into their statements as the CREATION_DATE and
        /// LAST_UPDATE_DATE values.
        /// </summary>
        private string DateNow = DBSyntax.GetSysdateSyntax();

    }
}
