/*
 * Serves the claim registration screens and their move into claim intimation, reading from and
 * writing to Oracle tables. Query methods build SQL in strings or StringBuilders, bind part of
 * their values as OracleParameter objects and return DataTable results from DB.ExecuteQuery. Write
 * methods run inside a TransactionHandler body that receives an OracleCommand, and helpers that
 * accept a command join that caller's work. SaveClaimIntimation drives the main sequence: read the
 * registration, validate it, get an open-period issue date, insert the intimation, replace its
 * required documents, mark the registration transferred, find the insured's endorsement, then
 * insert benefits. The shared claimUtilService supplies breakups, rounding, reserves and issue
 * counts.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Models;
using FenleRex.WelneLix.Models.Claim;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.BelvaVia.Services;
using FenleRex.BelvaVia.Utils;
using Microsoft;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.GLAS;


namespace FenleRex.WelneLix.Services.ClaimEntity
{
    /// <summary>
    /// Service class for Claim Intimation
    /// </summary>
    public class ClaimRegistrationService
    {
        /// <summary>
        /// Obj for Claim Utility Services
        /// </summary>
        ClaimUtilityService claimUtilService = new ClaimUtilityService();

        /// <summary>
        /// To get LookUp
        /// </summary>
        /// <returns></returns>
        public DataTable GetLookUp(ClaimModel model)
        {
            // The parameter list is filled in the same order as the placeholders are appended, so
            // the SQL and its values match one-to-one whichever optional filters end up in the
            // text.
            List<OracleParameter> queryParams = new List<OracleParameter>();
            StringBuilder sbQuery = new StringBuilder("SELECT  ");

            // SR_NO is numbered over the same claim_year desc, claim_no desc order as the final
            // ORDER BY, so the grid's serial 1 is the newest claim by year and then by number.
            sbQuery.Append(" DISTINCT  row_number() over (order by  ");
            sbQuery.Append(" a.claim_year desc,a.claim_no desc)as SR_NO, dh.product_code, a.CLAIM_PAYMENT_TYPE,(s.DESCRIPTION) SUB_PRODUCT ");
            sbQuery.Append(" ,a.reporting_time,NVL(A.CANCEL_TAG,'N')CANCEL_TAG,a.CANCEL_BY,a.EMPLOYEE_ID,cl.CLIENT_DESC, A.CLAIM_YEAR,A.FAX_NO ");
            sbQuery.Append(" ,a.ORG_ID,a.BRANCH_ID,a.SUB_PRODUCT_CODE,a.CLAIM_NO, a.APPLICATION_ID,a.INITIAL_CLAIM_AMOUNT, a.CLAIM_INTIMATION_NM,a.TOTAL_DAYS, ");
            sbQuery.Append(" a.REPORTED_MOB_NM, a.REPORTED_CNIC,a.CAUSE_DETAIL,a.REPORTED_EMAIL,A.DISTRICT,a.REPORTED_RELATION ");
            sbQuery.Append(" ,a.CLAIM_REGISTRATION_NO,a.REPORTED_BY,a.POLICY_HOLDER ");
            // Dates are mostly returned as text in two forms: a DD_MM_YYYY value for edit fields
            // and a DD_MON_YYYY_DASH value for display, so the grid needs no date parsing of its
            // own.
            sbQuery.Append(" , TO_CHAR (REPORTING_DATE, '").Append(DateFormats.DD_MM_YYYY).Append("') REPORTING_DATE ");
            sbQuery.Append(" , TO_CHAR (REPORTING_DATE, '").Append(DateFormats.DD_MON_YYYY_DASH).Append("') REPORTING_DATE_DISPLAY ");
            sbQuery.Append(" ,TO_CHAR (A.EVENT_DATE, '").Append(DateFormats.DD_MM_YYYY).Append("') EVENT_DATE ");
            sbQuery.Append(" ,TO_CHAR (A.EVENT_DATE, '").Append(DateFormats.DD_MM_YYYY).Append("') EVENT_DATE_DISPLAY ");
            sbQuery.Append(" ,a.INSURED_NAME_REPORTED, a.POLICY_NO,a.ENDORSEMENT_NO,a.INSURED_ID,(i.FIRST_NAME||i.last_name) INSURED_PERSON ");
            sbQuery.Append(" ,a.LOSS_NATURE,a.LOSS_TYPE,A.PROXIMATE_CAUSE,a.CAUSE_OF_LOSS,a.REMARKS,a.CREATED_BY,a.IS_TRANSFERRED ");
            sbQuery.Append(" ,a.CLAIM_INTIMATION_NM ");
            sbQuery.Append(" , TO_CHAR (a.CREATION_DATE, '").Append(DateFormats.DD_MM_YYYY).Append("') CREATION_DATE ");
            sbQuery.Append(" , TO_CHAR (a.CREATION_DATE, '").Append(DateFormats.DD_MON_YYYY_DASH).Append("') CREATION_DATE_DISPLAY ");
            sbQuery.Append(" ,TO_CHAR (a.ADMISSION_DATE, '").Append(DateFormats.DD_MM_YYYY).Append("') ADMISSION_DATE ");
            sbQuery.Append(" ,TO_CHAR (a.DISCHARGE_DATE, '").Append(DateFormats.DD_MM_YYYY).Append("') DISCHARGE_DATE ");
            sbQuery.Append(" ,TO_CHAR (a.ISSUE_DATE, '").Append(DateFormats.DD_MM_YYYY).Append("') ISSUE_DATE ");
            sbQuery.Append(" ,TO_CHAR(a.LAST_ACTIVE_AT_WORK_DATE, '").Append(DateFormats.DD_MM_YYYY).Append("') LAST_ACTIVE_AT_WORK_DATE ");
            sbQuery.Append(" , TO_CHAR(a.LAST_SALARY_PAID_DATE, '").Append(DateFormats.DD_MM_YYYY).Append("') LAST_SALARY_PAID_DATE ");
            sbQuery.Append(" , a.EVENT_PLACE,a.REPORTED_MOB_NM,a.EVENT_COUNTRY,a.EVENT_STATE,a.HOSPITAL_TYPE,a.PANEL_HOSPITAL,a.NON_PANEL_HOSPITAL  ");
            // Every join is a LEFT join, so a registration is still listed when no client, sub
            // product, policy header or insured item matches; those columns then come back null,
            // for example INSURED_PERSON and product_code.
            sbQuery.Append(" FROM CLAIM_REGISTRATION_T a  ");
            sbQuery.Append(" left join GLAS_CLIENT_SETUP_T cl on a.org_id=cl.org_id and a.POLICY_HOLDER=cl.client_code  ");
            sbQuery.Append(" LEFT JOIN GLAS_SUB_PRODUCT_SETUP_T s  ON s.ORG_ID = a.ORG_ID AND s.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE  ");
            // The policy header must match the policy and endorsement and also have a
            // commencement-to-expiry window that holds the event date; a claim whose event falls
            // outside every window keeps its row but gets no header or insured data.
            sbQuery.Append(" LEFT JOIN TK_DOC_HEADER_T dh ON  dh.ORG_ID = a.ORG_ID AND dh.BRANCH_ID = a.BRANCH_ID AND dh.master_ref_no = a.policy_no AND dh.endorsement_no = a.endorsement_no  ");
            // The record type rule picks the header version: endorsement 0 must be record type
            // 'O', and any other endorsement number, say 3, must be record type 'P'.
            sbQuery.Append(" AND dh.record_type= case dh.endorsement_no when  0 then 'O' else 'P' end and trunc(A.EVENT_DATE) between trunc(dh.gdh_comm_date) and trunc(dh.gdh_expiry_date) ");
            // The insured item is matched on the full document key of the chosen header plus
            // ITEM_NO equal to the registration's INSURED_ID, which supplies the insured's first
            // and last name.
            sbQuery.Append(" LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON (i.ORG_ID = dh.ORG_ID AND i.BRANCH_ID = dh.BRANCH_ID AND i.product_code = dh.product_code ");
            sbQuery.Append(" AND i.sub_product_code = dh.sub_product_code AND i.takaful_type = dh.takaful_type AND i.document_type = dh.document_type AND i.record_type = dh.record_type ");
            sbQuery.Append(" AND i.document_no = dh.document_no AND i.document_year = dh.document_year AND i.issue_count = dh.issue_count AND i.endorsement_no = dh.endorsement_no ");
            sbQuery.Append(" AND i.application_id = dh.application_id AND i.ITEM_NO = a.INSURED_ID) ");

            // Organisation, branch, sub product and application are always applied; the remaining
            // filters below are added only when the model carries a value for them.
            sbQuery.Append(" where a.ORG_ID='").Append(model.OrgId).Append("'  ");
            sbQuery.Append(" and a.BRANCH_ID=").Append(model.BranchId).Append("  ");
            sbQuery.Append(" and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE  ");
            queryParams.Add(new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode));
            sbQuery.Append(" and a.APPLICATION_ID='").Append(model.AppId).Append("'");

            // A null or empty claim number adds no filter; otherwise only the registration with
            // that exact registration number is returned.
            if (!string.IsNullOrEmpty(model.ClaimNo))
            {
                sbQuery.Append(" and a.CLAIM_REGISTRATION_NO=:CLAIM_REGISTRATION_NO ");
                queryParams.Add(new OracleParameter("CLAIM_REGISTRATION_NO", model.ClaimNo));
            }

            // An empty or null policy number leaves the search open across all policies of the sub
            // product.
            if (!string.IsNullOrEmpty(model.PolicyNo))
            {
                sbQuery.Append(" and a.POLICY_NO=:POLICY_NO ");
                queryParams.Add(new OracleParameter("POLICY_NO", model.PolicyNo));
            }
            // A PolicyHolderId of 0 means no policy holder filter, and an EmployeeId of 0 below
            // likewise means no employee filter.
            if (model.PolicyHolderId != 0)
            {
                sbQuery.Append(string.Format(" and a.POLICY_HOLDER='{0}' ", model.PolicyHolderId));
            }
            if (model.EmployeeId != 0)
            {
                sbQuery.Append(string.Format(" and a.EMPLOYEE_ID='{0}' ", model.EmployeeId));
            }
            // The name search is case-insensitive and substring-based: the upper-cased text is
            // looked for in the reported name or in the insured's first and last name joined with
            // no space between them.
            if (!string.IsNullOrEmpty(model.INSURED_REPORTED))
            { 
                // Because FIRST_NAME and LAST_NAME are concatenated directly, a search that spans
                // both parts must leave out the space between them to match the second branch.
                sbQuery.Append(" AND (UPPER(A.INSURED_NAME_REPORTED) LIKE '%' || :INSURED_REPORTED || '%' OR upper(I.FIRST_NAME)|| upper(I.LAST_NAME) LIKE '%' || :INSURED_REPORTED2 || '%') ");
                // The same upper-cased text is bound twice under two names because the placeholder
                // appears twice in the condition.
                queryParams.Add(new OracleParameter("INSURED_REPORTED", model.INSURED_REPORTED.ToUpper()));
                queryParams.Add(new OracleParameter("INSURED_REPORTED2", model.INSURED_REPORTED.ToUpper()));
            }

            // The creation date range applies only when both ends are given; one end alone adds no
            // filter at all.
            if (!string.IsNullOrEmpty(model.DateFrom) && !string.IsNullOrEmpty(model.DateTo))
            {
                // TRUNC removes the time of day from CREATION_DATE, so a record created late on
                // the DateTo day still falls inside the range; both strings must follow the
                // DD_MM_YYYY pattern for TO_DATE to read them.
                sbQuery.Append(" AND trunc(a.CREATION_DATE) between  to_date(:DATE_FROM,'").Append(DateFormats.DD_MM_YYYY).Append("') and to_date(:DATE_TO,'").Append(DateFormats.DD_MM_YYYY).Append("')  ");
                queryParams.Add(new OracleParameter("DATE_FROM", model.DateFrom));
                queryParams.Add(new OracleParameter("DATE_TO", model.DateTo));
            }

            // The same ordering as SR_NO keeps the serial numbers ascending down the grid.
            sbQuery.Append(" order by a.claim_year desc,a.claim_no desc");
            DataTable dt = DB.ExecuteQuery(sbQuery.ToString(), queryParams.ToArray());
            return dt;
        }

        public DataTable GetSchemePayment(string OrgId, string SchemeCode)
        {

            // Lists the sub schemes of one scheme with their percentages, numbered in
            // SUB_SCHEME_CODE order so SR_NO runs 1, 2, 3 down the sorted result.
            string query = "SELECT ROW_NUMBER() over (order by SUB_SCHEME_CODE asc) AS SR_NO, SUB_SCHEME_CODE,DESCRIPTION,PERCENTAGE FROM GLAS_SUB_SCHEME_SETUP_T WHERE ORG_ID=:ORG_ID AND SCHEME_CODE=:SCHEME_CODE";
            query += " order by SUB_SCHEME_CODE asc";
            // Both the organisation and the scheme code are bound as parameters; an unknown scheme
            // code yields an empty table rather than an error.
            DataTable dt = DB.ExecuteQuery(query, new OracleParameter[] { new OracleParameter("ORG_ID", OrgId), new OracleParameter("SCHEME_CODE", SchemeCode) });
            return dt;
        }

        /// <summary>
        /// to get ClaimRegNo
        /// </summary>
        /// <returns></returns>
        public DataTable GetClaimRegNo(FenleRex.WelneLix.Models.CommonParamsDataModel model)
        {
            // Returns the distinct registration numbers for one organisation, application, branch
            // and sub product, used as a dropdown list; the query is assembled from separate
            // column, source and filter pieces.
            StringBuilder sbFrom = new StringBuilder("CLAIM_REGISTRATION_T a");
            StringBuilder sbWhere = new StringBuilder(" where a.ORG_ID=:ORG_ID and a.APPLICATION_ID='").Append(model.AppId).Append("' and a.BRANCH_ID='").Append(model.BranchId).Append("' and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ");
            // Descending order puts the highest registration number first, compared by the
            // column's own type.
            sbWhere.Append(" ORDER BY a.CLAIM_REGISTRATION_NO DESC");

            StringBuilder sbColumns = new StringBuilder("distinct a.CLAIM_REGISTRATION_NO");

            // The pieces are joined as select, columns, from, source, then the filter clause that
            // already carries ORDER BY, so ORDER BY must stay at the end of sbWhere.
            string strSQl = new StringBuilder("select ").Append(sbColumns).Append(" from ").Append(sbFrom).Append(" ").Append(sbWhere).ToString();
            DataTable dt = DB.ExecuteQuery(strSQl, new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode) });
            return dt;
        }

        public DataTable GetFilterPolicyNoForClaimRegistration(FenleRex.WelneLix.Models.CommonParamsDataModel model)
        {
            // Same shape as GetClaimRegNo, but lists the distinct policy numbers that have
            // registrations, in ascending order.
            StringBuilder sbFrom = new StringBuilder("CLAIM_REGISTRATION_T a");
            StringBuilder sbWhere = new StringBuilder(" where a.ORG_ID=:ORG_ID and a.APPLICATION_ID='").Append(model.AppId).Append("' and a.BRANCH_ID='").Append(model.BranchId).Append("' and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ");
            sbWhere.Append(" ORDER BY a.POLICY_NO ");

            StringBuilder sbColumns = new StringBuilder("distinct a.POLICY_NO");

            string strSQl = new StringBuilder("select ").Append(sbColumns).Append(" from ").Append(sbFrom).Append(" ").Append(sbWhere).ToString();
            DataTable dt = DB.ExecuteQuery(strSQl, new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode) });
            return dt;
        }
        public DataTable GetFilterPolicyHolderForClaimRegistration(FenleRex.WelneLix.Models.CommonParamsDataModel model)
        {
            // The inner join keeps only registrations whose policy holder exists in the client
            // setup, and the filter below narrows those to clients of type 'CO'.
            StringBuilder sbFrom = new StringBuilder("CLAIM_REGISTRATION_T a inner join GLAS_CLIENT_SETUP_T b on a.org_id=b.org_id and a.policy_holder=b.CLIENT_CODE ");
            StringBuilder sbWhere = new StringBuilder(" where a.ORG_ID=:ORG_ID and a.APPLICATION_ID='").Append(model.AppId).Append("' and a.BRANCH_ID='").Append(model.BranchId).Append("' and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE and b.CLIENT_TYPE='CO' ");
          
            sbWhere.Append(" ORDER BY B.CLIENT_DESC ");

            // Each distinct description and code pair becomes one dropdown entry, sorted by
            // description.
            StringBuilder sbColumns = new StringBuilder("distinct B.CLIENT_DESC,B.CLIENT_CODE ");

            string strSQl = new StringBuilder("select ").Append(sbColumns).Append(" from ").Append(sbFrom).Append(" ").Append(sbWhere).ToString();
            DataTable dt = DB.ExecuteQuery(strSQl, new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode) });
            return dt;
        }

        /// <summary>
        /// to get Claim Number
        /// </summary>
        /// <returns></returns>
        public DataTable GetClaimNumber(ClaimModel model)
        {
            List<OracleParameter> queryParams = new List<OracleParameter>();
            // Reads claim reference numbers from the intimation table, so only claims already
            // moved into intimation appear; organisation and branch are always applied.
            string query = "select distinct CLAIM_REFERENCE_NO from TK_CLAIM_INTIMATION_T where   ORG_ID=" + model.OrgId.ToString() + " and branch_id=" + model.BranchId.ToString();

            // A null or empty sub product code leaves all sub products in the list.
            if (!string.IsNullOrEmpty(model.SubProductCode))
            {
                query += " and SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE";
                queryParams.Add(new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode));
            }


            // The text "ALL" means no policy filter; any other value restricts the list to that
            // policy number.
            if (model.PolicyNo !="ALL") { 
            query += " and Policy_no=:POLICY_NO";
            queryParams.Add(new OracleParameter("POLICY_NO", model.PolicyNo));
            }


            DataTable dt = DB.ExecuteQuery(query, queryParams.ToArray());
            return dt;
        }

        public DataTable ClaimRegisterExcelReport(ClaimModel model)
        {
            // Builds the claims register export: one row per intimation and benefit, joined to
            // required documents, policy header, insured item, agent, channel, client contact and
            // address, assessment, settlement and committee decision, with status codes turned
            // into labels. Ages are rendered as 'N years, N months, N days' with MONTHS_BETWEEN:
            // an event falling 15 whole months and 5 days after the effective date gives
            // FLOOR(15/12) = 1 year, MOD(15, 12) = 3 months and event minus ADD_MONTHS(effective,
            // 15) = 5 days. The reporting-to-event age is shown as zeros when reporting precedes
            // the event.
            string query = @"SELECT 
                                        NVL(TO_CHAR(ant.ISSUE_DATE, 'dd/Mon/yyyy'), '-') AS Activity_Date,
										MAX(TCRDD.ATTACHMENT_CODE) AS maxcode,
										apct.Channel_name AS channel,
										'South' AS Region,
										agtt.AGENT_NAME AS Marketing_Executive,
										INITCAP(NVL(b.client_desc, '-')) AS Participant_Name,
										ant.POLICY_NO AS POLICY_NO,
										i.FCL AS Free_Cover_Limit_FCL,
										TO_CHAR(A.GDH_COMM_DATE, 'dd/Mon/yyyy') AS Policy_Start_Date,
										TO_CHAR(A.GDH_EXPIRY_DATE, 'dd/Mon/yyyy') AS Policy_End_Date,
										e.CONTACT_NAME AS Contact_Person,
										e.DESIGNATION AS designation,
										e.MOBILE_NO AS contect,
										e.Email AS email,
										NVL(ea.address1, '-') AS address1,
										NVL(ea.address2, '-') AS Address2,
										NVL(tt.city_name, '-') AS City,
										ant.CLAIM_REFERENCE_NO AS System_Claim,
										i.FIRST_Name || ' ' || i.Last_Name AS Member_Name,
                                       Case
                                             When i.Gender='M' then 'Male'
                                             When i.Gender='F' then 'Female'
                                        else ''
                                        End As Gender,
                                        
									       CASE
										WHEN TCRDD.STATUS = 'P' THEN TCRDD.ATTACHMENT_DESC
										WHEN TCRDD.STATUS = 'C' THEN 
											CASE 
												WHEN ci.CLAIM_BENEFIT_STATUS IN ('C', 'D') THEN 
													CASE ass.CLAIM_CANCELLATION_REASON
														WHEN 1 THEN 'Cancel Claim'
														WHEN 2 THEN 'Declined Claim'
														ELSE '-'  -- Optional: What to return for other cancellation reasons
													END
												ELSE ''  -- Optional: What to return if none of the CLAIM_BENEFIT_STATUS matches
											END
										ELSE ''  -- Optional: What to return if none of the previous conditions match
									    END AS Document_Attach,
										TO_CHAR(i.DATE_OF_BIRTH, 'dd/Mon/yyyy') AS DATE_OF_BIRTH,
										i.AGE AS age,
										i.CNIC_NO AS CNIC,
										i.PERSONAL_ID AS E_ID,
										i.ITEM_NO AS Cert_ID,
										i.ITEM_STATUS AS Status_Insured,
										TO_CHAR(i.EFFECTIVE_DATE, 'dd/Mon/yyyy') AS Effective_Date,
										FLOOR(MONTHS_BETWEEN(ant.EVENT_DATE, i.EFFECTIVE_DATE) / 12) || ' years, ' ||
										MOD(FLOOR(MONTHS_BETWEEN(ant.EVENT_DATE, i.EFFECTIVE_DATE)),
										12) || ' months, ' ||
										TRUNC(ant.EVENT_DATE - ADD_MONTHS(i.EFFECTIVE_DATE, FLOOR(MONTHS_BETWEEN(ant.EVENT_DATE, i.EFFECTIVE_DATE)))) || ' days' AS Aging_Effective_Event,
										ben.BENEFIT_CODE AS Benefit_Code,
										ben.BENEFIT_DESC AS Benefit_Desc,
										b.DESCRIPTION AS Proximate_Cause, 
										CASE
											WHEN ant.LOSS_NATURE = 'L' THEN 'Life'
											WHEN ant.LOSS_NATURE = 'A' THEN 'Accident'
											WHEN ant.LOSS_NATURE = 'N' THEN 'Natural'
											ELSE ant.LOSS_NATURE
										END AS Cause_of_Event,
										TO_CHAR(ant.EVENT_DATE, 'dd/Mon/yyyy') AS Date_of_Event,
										NVL(t.city_name, '-') AS Place_of_Event,
										TO_CHAR(ant.REPORTING_DATE, 'dd/Mon/yyyy') AS Claim_Intimation_Date,
										TO_CHAR(ant.RE_OPEN_DATE, 'dd/Mon/yyyy') AS Claim_Reopen_Date,
										CASE
											WHEN ant.REPORTING_DATE >= ant.EVENT_DATE THEN
											FLOOR(MONTHS_BETWEEN(ant.REPORTING_DATE, ant.EVENT_DATE) / 12) || ' years, ' ||
											MOD(FLOOR(MONTHS_BETWEEN(ant.REPORTING_DATE, ant.EVENT_DATE)),
											12) || ' months, ' ||
											TRUNC(ant.REPORTING_DATE - ADD_MONTHS(ant.EVENT_DATE, FLOOR(MONTHS_BETWEEN(ant.REPORTING_DATE, ant.EVENT_DATE)))) || ' days'
											ELSE
											'0 years, 0 months, 0 days'
										END AS Intimation_EventEvent_Date,
										CASE
											WHEN ci.CLAIM_BENEFIT_STATUS = 'A' THEN 'Approved'
											WHEN ci.CLAIM_BENEFIT_STATUS = 'P' THEN 'Pending'
											WHEN ci.CLAIM_BENEFIT_STATUS = 'C' THEN 'Cancelled'
											WHEN ci.CLAIM_BENEFIT_STATUS = 'CD' THEN 'Commite Decision'
											WHEN ci.CLAIM_BENEFIT_STATUS = 'D' THEN 'Declind'
											WHEN ci.CLAIM_BENEFIT_STATUS = 'RI' THEN 'Investigate'
											ELSE ' '
										END AS claim_benefit_desc,
										CASE
											TO_CHAR(i.CATEGORY_CODE)
											WHEN '63' THEN 'A-1.5M'
											WHEN '64' THEN 'B-1M'
											WHEN '65' THEN 'C-850K'
											WHEN '66' THEN 'D-800K'
											WHEN '67' THEN 'E-750K'
											WHEN '68' THEN 'F-600K'
											WHEN '69' THEN 'G-500K'								
											ELSE 'A'
										END AS category,				
									CASE
									WHEN ci.CLAIM_BENEFIT_STATUS = 'A' THEN 
										(SELECT
											TO_CHAR(MAX(TRUNC(instrument_date)), 'dd/Mon/yyyy')
										FROM 
											gl_voucher_detail_t vd
										INNER JOIN 
											gl_voucher_header_t vh 
											ON (vd.org_id = vh.org_id 
											AND vd.BRANCH_ID = vh.BRANCH_ID 
											AND vd.VOUCHER_TYPE = vh.VOUCHER_TYPE 
											AND vd.FISCAL_YEAR = vh.FISCAL_YEAR 
											AND vd.VOUCHER_NO = vh.VOUCHER_NO)
										INNER JOIN 
											gl_sub_ledger_detail_t sl    
											ON (vd.org_id = sl.org_id 
											AND vd.BRANCH_ID = sl.BRANCH_ID 
											AND vd.VOUCHER_TYPE = sl.VOUCHER_TYPE 
											AND vd.FISCAL_YEAR = sl.FISCAL_YEAR 
											AND vd.VOUCHER_NO = sl.VOUCHER_NO)
										WHERE 
											vd.INSTRUMENT_TYPE IS NOT NULL 
											AND NVL(vh.VOUCHER_STATUS, 'N') = 'A' 
											AND vh.org_id = 5 
											AND vh.branch_id = 14
											AND EXISTS (
												SELECT 'x' 
												FROM gl_voucher_detail_t vd1
												WHERE 
													vd1.claim_no = ant.CLAIM_REFERENCE_NO
													AND sl.sl_type = 'SER'
													AND NVL(VH.REVERSED_TAG, 'N') <> 'R'
													AND vd1.org_id = vh.org_id 
													AND vd1.BRANCH_ID = vh.BRANCH_ID 
													AND vd1.VOUCHER_TYPE = vh.VOUCHER_TYPE 
													AND vd1.FISCAL_YEAR = vh.FISCAL_YEAR 
													AND vd1.VOUCHER_NO = vh.VOUCHER_NO
											)
										)
										ELSE 
											TO_CHAR(TRUNC(ass.ASSESSMENT_DATE), 'dd/Mon/yyyy')
										END AS settlement_date,
										-- Aging calculation using the Settlemet_date
										CASE
											WHEN (CASE
													WHEN ci.CLAIM_BENEFIT_STATUS = 'A' THEN 
														(SELECT MAX(instrument_date)
															FROM gl_voucher_detail_t vd
															INNER JOIN gl_voucher_header_t vh 
															ON (vd.org_id = vh.org_id 
															AND vd.BRANCH_ID = vh.BRANCH_ID 
															AND vd.VOUCHER_TYPE = vh.VOUCHER_TYPE 
															AND vd.FISCAL_YEAR = vh.FISCAL_YEAR 
															AND vd.VOUCHER_NO = vh.VOUCHER_NO)
															WHERE vd.INSTRUMENT_TYPE IS NOT NULL 
															AND NVL(vh.VOUCHER_STATUS, 'N') = 'A' 
															AND vh.org_id = 5 
															AND vh.branch_id = 14)
													ELSE ass.ASSESSMENT_DATE
													END) >= ant.REPORTING_DATE
											THEN
												-- Calculate years
												FLOOR(MONTHS_BETWEEN(
													(CASE
														WHEN ci.CLAIM_BENEFIT_STATUS = 'A' THEN 
															(SELECT MAX(instrument_date)
																FROM gl_voucher_detail_t vd
																INNER JOIN gl_voucher_header_t vh 
																ON (vd.org_id = vh.org_id 
																AND vd.BRANCH_ID = vh.BRANCH_ID 
																AND vd.VOUCHER_TYPE = vh.VOUCHER_TYPE 
																AND vd.FISCAL_YEAR = vh.FISCAL_YEAR 
																AND vd.VOUCHER_NO = vh.VOUCHER_NO)
																WHERE vd.INSTRUMENT_TYPE IS NOT NULL 
																AND NVL(vh.VOUCHER_STATUS, 'N') = 'A' 
																AND vh.org_id = 5 
																AND vh.branch_id = 14)
														ELSE ass.ASSESSMENT_DATE
														END),
														ant.REPORTING_DATE
												) / 12) || ' years, ' ||
        
												-- Calculate months (truncate fractional part)
												TRUNC(MOD(MONTHS_BETWEEN(
													(CASE
														WHEN ci.CLAIM_BENEFIT_STATUS = 'A' THEN 
															(SELECT MAX(instrument_date)
																FROM gl_voucher_detail_t vd
																INNER JOIN gl_voucher_header_t vh 
																ON (vd.org_id = vh.org_id 
																AND vd.BRANCH_ID = vh.BRANCH_ID 
																AND vd.VOUCHER_TYPE = vh.VOUCHER_TYPE 
																AND vd.FISCAL_YEAR = vh.FISCAL_YEAR 
																AND vd.VOUCHER_NO = vh.VOUCHER_NO)
																WHERE vd.INSTRUMENT_TYPE IS NOT NULL 
																AND NVL(vh.VOUCHER_STATUS, 'N') = 'A' 
																AND vh.org_id = 5 
																AND vh.branch_id = 14)
														ELSE ass.ASSESSMENT_DATE
														END),
														ant.REPORTING_DATE
												), 12)) || ' months, ' ||

												-- Calculate days
												TRUNC(
													(CASE
														WHEN ci.CLAIM_BENEFIT_STATUS = 'A' THEN 
															(SELECT MAX(instrument_date)
																FROM gl_voucher_detail_t vd
																INNER JOIN gl_voucher_header_t vh 
																ON (vd.org_id = vh.org_id 
																AND vd.BRANCH_ID = vh.BRANCH_ID 
																AND vd.VOUCHER_TYPE = vh.VOUCHER_TYPE 
																AND vd.FISCAL_YEAR = vh.FISCAL_YEAR 
																AND vd.VOUCHER_NO = vh.VOUCHER_NO)
																WHERE vd.INSTRUMENT_TYPE IS NOT NULL 
																AND NVL(vh.VOUCHER_STATUS, 'N') = 'A' 
																AND vh.org_id = 5 
																AND vh.branch_id = 14)
														ELSE ass.ASSESSMENT_DATE
														END)
														- ADD_MONTHS(ant.REPORTING_DATE, FLOOR(MONTHS_BETWEEN(
															(CASE
																WHEN ci.CLAIM_BENEFIT_STATUS = 'A' THEN 
																	(SELECT MAX(instrument_date)
																		FROM gl_voucher_detail_t vd
																		INNER JOIN gl_voucher_header_t vh 
																		ON (vd.org_id = vh.org_id 
																		AND vd.BRANCH_ID = vh.BRANCH_ID 
																		AND vd.VOUCHER_TYPE = vh.VOUCHER_TYPE 
																		AND vd.FISCAL_YEAR = vh.FISCAL_YEAR 
																		AND vd.VOUCHER_NO = vh.VOUCHER_NO)
																		WHERE vd.INSTRUMENT_TYPE IS NOT NULL 
																		AND NVL(vh.VOUCHER_STATUS, 'N') = 'A' 
																		AND vh.org_id = 5 
																		AND vh.branch_id = 14)
																ELSE ass.ASSESSMENT_DATE
																END),
																ant.REPORTING_DATE
															)))
												) || ' days'
											ELSE
												'0 years, 0 months, 0 days'
										END AS DecisionIntimation,

										ci.INTIMATION_AMOUNT AS Provisional_Amount,

										CASE
											WHEN ci.CLAIM_BENEFIT_STATUS = 'A' THEN ass.ASSESSMENT_AMOUNT
											ELSE 0
										END AS Approved_Paid_Amount,

										CASE
											WHEN ci.CLAIM_BENEFIT_STATUS = 'C' THEN ass.ASSESSMENT_AMOUNT
											ELSE 0
										END AS Cancelled_Amount,

										CASE
											WHEN ci.CLAIM_BENEFIT_STATUS = 'D' THEN ass.ASSESSMENT_AMOUNT
											ELSE 0
										END AS Declined_Amount,
										CASE
											WHEN ci.CLAIM_BENEFIT_STATUS NOT IN ('A', 'C', 'D') THEN 
												COALESCE(ass.ASSESSMENT_AMOUNT, ci.CLAIM_AMOUNT, 0)
											ELSE 0
										END AS OutStanding_Amount,

										CASE
											WHEN ci.CLAIM_BENEFIT_STATUS = 'D' THEN ci.INTIMATION_AMOUNT - ass.ASSESSMENT_AMOUNT
											WHEN ci.CLAIM_BENEFIT_STATUS = 'C' THEN ci.INTIMATION_AMOUNT - ass.ASSESSMENT_AMOUNT
											WHEN ci.CLAIM_BENEFIT_STATUS = 'A' THEN ci.INTIMATION_AMOUNT - ass.ASSESSMENT_AMOUNT
											ELSE ci.INTIMATION_AMOUNT - COALESCE(ass.ASSESSMENT_AMOUNT, 0)
										END AS Excess_Short_Amount,

										CASE
											WHEN ass.RETENTION_CLAIM_AMOUNT IS NOT NULL THEN ass.RETENTION_CLAIM_AMOUNT
											ELSE ci.RETENTION_CLAIM_AMOUNT
										END AS retention_amount,

										CASE
											WHEN ass.QUOTA_SHARE_AMOUNT IS NOT NULL THEN ass.QUOTA_SHARE_AMOUNT
											ELSE ci.QUOTA_SHARE_AMOUNT
										END AS Queta_share_amount,

										CASE
											WHEN ci.CLAIM_BENEFIT_STATUS IN ('A', 'C', 'D') THEN ass.ASSESSMENT_AMOUNT
											ELSE COALESCE(ass.ASSESSMENT_AMOUNT, ci.INTIMATION_AMOUNT)
										END AS Final_Amount,
										----------------------------------------------------Requirements Dates / Aging	
					                NVL(TO_CHAR(ant.ISSUE_DATE, 'dd/Mon/yyyy'), '-') AS Activity_Date,
                                    TO_CHAR(MAX(TCRDD.RECEIVE_DATE), 'dd/Mon/yyyy') AS MaxDocReceivedDate,
                                    TO_CHAR(NVL(TRUNC(ant.ISSUE_DATE) - TRUNC(MAX(TCRDD.RECEIVE_DATE)), 0)) AS Requirement_Date_Difference,
                                    --------------------------------------------------------------Claims Committee Dates / Aging    
                                    TO_CHAR(TCC.SUBMISSION_DATE, 'dd/Mon/yyyy') AS Submission_Date,
                                    to_char(trunc(TCC.DECISION_DATE), 'dd/Mon/yyyy') AS Decision_DATE, 
                                    trunc(TCC.DECISION_DATE) - trunc(TCC.SUBMISSION_DATE) AS Committee_date_difference,
                                    --------------------------------------------------------------Finance Dates / Aging
                                    TO_CHAR(tcs.POST_DATE, 'dd/mm/yyyy') AS Post_Date,

										(SELECT
										   to_char(MAX(trunc(instrument_date)),'dd/Mon/yyyy') AS instDate
										FROM gl_voucher_detail_t vd
										INNER JOIN gl_voucher_header_t vh 
										   ON (vd.org_id = vh.org_id 
										   AND vd.BRANCH_ID = vh.BRANCH_ID 
										   AND vd.VOUCHER_TYPE = vh.VOUCHER_TYPE 
										   AND vd.FISCAL_YEAR = vh.FISCAL_YEAR 
										   AND vd.VOUCHER_NO = vh.VOUCHER_NO)
										INNER JOIN gl_sub_ledger_detail_t sl 
										   ON (vd.org_id = sl.org_id 
										   AND vd.BRANCH_ID = sl.BRANCH_ID 
										   AND vd.VOUCHER_TYPE = sl.VOUCHER_TYPE 
										   AND vd.FISCAL_YEAR = sl.FISCAL_YEAR 
										   AND vd.VOUCHER_NO = sl.VOUCHER_NO)
										WHERE vd.INSTRUMENT_TYPE IS NOT NULL 
										   AND NVL(vh.VOUCHER_STATUS,'N') = 'A' 
										   AND vh.org_id = 5 
										   AND vh.branch_id = 14
										   AND EXISTS (SELECT 'x' 
													   FROM gl_voucher_detail_t vd1
													   WHERE vd1.claim_no = ant.CLAIM_REFERENCE_NO
													   AND sl.sl_type = 'SER'
													   AND NVL(VH.REVERSED_TAG,'N') <> 'R'
													   AND vd1.org_id = vh.org_id 
													   AND vd1.BRANCH_ID = vh.BRANCH_ID 
													   AND vd1.VOUCHER_TYPE = vh.VOUCHER_TYPE 
													   AND vd1.FISCAL_YEAR = vh.FISCAL_YEAR 
													   AND vd1.VOUCHER_NO = vh.VOUCHER_NO)) AS Chaque_Date,

					                   ((SELECT  
					                    
                                        MAX(trunc(instrument_date)) AS instDate

                                        FROM gl_voucher_detail_t vd

                                        inner JOIN gl_voucher_header_t vh 
                                        on (vd.org_id = vh.org_id and vd.BRANCH_ID = vh.BRANCH_ID and vd.VOUCHER_TYPE = vh.VOUCHER_TYPE and vd.FISCAL_YEAR = vh.FISCAL_YEAR and 
                                        vd.VOUCHER_NO = vh.VOUCHER_NO)
                                        inner join gl_sub_ledger_detail_t sl    on (vd.org_id = sl.org_id and vd.BRANCH_ID = sl.BRANCH_ID and vd.VOUCHER_TYPE = sl.VOUCHER_TYPE and                                         vd.FISCAL_YEAR = sl.FISCAL_YEAR and 
                                        vd.VOUCHER_NO = sl.VOUCHER_NO  )
                                        WHERE vd.INSTRUMENT_TYPE is not null and NVL(vh.VOUCHER_STATUS,'N') ='A' and vh.org_id=5 and vh.branch_id=14
                                        and exists (select 'x' from 

                                         gl_voucher_detail_t vd1
 
                                        where vd1.claim_no= ant.CLAIM_REFERENCE_NO
                                        and sl.sl_type='SER'
                                        and nvl(VH.REVERSED_TAG,'N')<>'R'
                                        AND vd1.org_id = vh.org_id 
                                        and vd1.BRANCH_ID = vh.BRANCH_ID 
                                        and vd1.VOUCHER_TYPE = vh.VOUCHER_TYPE 
                                        and vd1.FISCAL_YEAR  = vh.FISCAL_YEAR 
                                        and vd1.VOUCHER_NO = vh.VOUCHER_NO)) - tcs.POST_DATE) AS Finace_Date_Diff,

                                        --------------------------------------------------------------Cheque / Settlement Details
                                            (SELECT 

	                                           max(vd.INSTRUMENT_NUMBER)
		
	                                        FROM gl_voucher_detail_t vd
		
	                                        inner JOIN gl_voucher_header_t vh 
	                                        on (vd.org_id = vh.org_id and vd.BRANCH_ID = vh.BRANCH_ID and vd.VOUCHER_TYPE = vh.VOUCHER_TYPE and vd.FISCAL_YEAR = vh.FISCAL_YEAR and 
	                                        vd.VOUCHER_NO = vh.VOUCHER_NO)
	                                        inner join gl_sub_ledger_detail_t sl    on (vd.org_id = sl.org_id and vd.BRANCH_ID = sl.BRANCH_ID and vd.VOUCHER_TYPE = sl.VOUCHER_TYPE and vd.FISCAL_YEAR = sl.FISCAL_YEAR and 
	                                        vd.VOUCHER_NO = sl.VOUCHER_NO  )
	                                        WHERE vd.INSTRUMENT_TYPE is not null and NVL(vh.VOUCHER_STATUS,'N') ='A' and vh.org_id=5 and vh.branch_id=14
	                                        and exists (select 'x' from 
		
	                                            gl_voucher_detail_t vd1
		 
	                                         where vd1.claim_no= ant.CLAIM_REFERENCE_NO
	                                        and sl.sl_type='SER'
	                                        and nvl(VH.REVERSED_TAG,'N')<>'R'
	                                        AND vd1.org_id = vh.org_id 
	                                        and vd1.BRANCH_ID = vh.BRANCH_ID 
	                                        and vd1.VOUCHER_TYPE = vh.VOUCHER_TYPE 
	                                        and vd1.FISCAL_YEAR  = vh.FISCAL_YEAR 
	                                        and vd1.VOUCHER_NO = vh.VOUCHER_NO)) AS Chaque_No,
		  
                                                    (SELECT 
				                                        to_char(MAX(trunc(instrument_date)),'dd/Mon/yyyy') AS instDate
				
				                                        FROM gl_voucher_detail_t vd
				
				                                        inner JOIN gl_voucher_header_t vh 
				                                        on (vd.org_id = vh.org_id and vd.BRANCH_ID = vh.BRANCH_ID and vd.VOUCHER_TYPE = vh.VOUCHER_TYPE and vd.FISCAL_YEAR = vh.FISCAL_YEAR and 
				                                        vd.VOUCHER_NO = vh.VOUCHER_NO)
				                                        inner join gl_sub_ledger_detail_t sl    on (vd.org_id = sl.org_id and vd.BRANCH_ID = sl.BRANCH_ID and vd.VOUCHER_TYPE = sl.VOUCHER_TYPE and vd.FISCAL_YEAR = sl.FISCAL_YEAR and 
				                                        vd.VOUCHER_NO = sl.VOUCHER_NO  )
				                                        WHERE vd.INSTRUMENT_TYPE is not null and NVL(vh.VOUCHER_STATUS,'N') ='A' and vh.org_id=5 and vh.branch_id=14
				                                        and exists (select 'x' from 
				
				                                        gl_voucher_detail_t vd1
				 
				                                        where vd1.claim_no=ant.CLAIM_REFERENCE_NO 
				                                        and sl.sl_type='SER'
				                                        and nvl(VH.REVERSED_TAG,'N')<>'R'
				                                        AND vd1.org_id = vh.org_id 
				                                        and vd1.BRANCH_ID = vh.BRANCH_ID 
				                                        and vd1.VOUCHER_TYPE = vh.VOUCHER_TYPE 
				                                        and vd1.FISCAL_YEAR  = vh.FISCAL_YEAR 
				                                        and vd1.VOUCHER_NO = vh.VOUCHER_NO)) AS Chaque_Date,
				 
                                               ((SELECT 
                                               
		                                       MAX(trunc(instrument_date)) AS instDate
		
		                                        FROM gl_voucher_detail_t vd
		
		                                        inner JOIN gl_voucher_header_t vh 
		                                        on (vd.org_id = vh.org_id and vd.BRANCH_ID = vh.BRANCH_ID and vd.VOUCHER_TYPE = vh.VOUCHER_TYPE and vd.FISCAL_YEAR = vh.FISCAL_YEAR and 
		                                        vd.VOUCHER_NO = vh.VOUCHER_NO)
		                                        inner join gl_sub_ledger_detail_t sl    on (vd.org_id = sl.org_id and vd.BRANCH_ID = sl.BRANCH_ID and vd.VOUCHER_TYPE = sl.VOUCHER_TYPE and vd.FISCAL_YEAR = sl.FISCAL_YEAR and 
		                                        vd.VOUCHER_NO = sl.VOUCHER_NO  )
		                                        WHERE vd.INSTRUMENT_TYPE is not null and NVL(vh.VOUCHER_STATUS,'N') ='A' and vh.org_id=5 and vh.branch_id=14
		                                        and exists (select 'x' from 
		                                        gl_voucher_detail_t vd1		 
		                                        where vd1.claim_no = ant.CLAIM_REFERENCE_NO 
		                                        and sl.sl_type='SER'
		                                        and nvl(VH.REVERSED_TAG,'N')<>'R'
		                                        AND vd1.org_id = vh.org_id 
		                                        and vd1.BRANCH_ID = vh.BRANCH_ID 
		                                        and vd1.VOUCHER_TYPE = vh.VOUCHER_TYPE 
		                                        and vd1.FISCAL_YEAR  = vh.FISCAL_YEAR 
		                                        and vd1.VOUCHER_NO = vh.VOUCHER_NO)) - TRUNC(max(TCRDD.RECEIVE_DATE))) AS ChequeDateDifference

									FROM
										
										TK_CLAIM_INTIMATION_T ant
											
						LEFT OUTER JOIN   TK_CLAIM_REQ_DOCUMENTS_T  TCRDD ON
										
											ant.ORG_ID = TCRDD.ORG_ID
										AND ant.BRANCH_ID = TCRDD.BRANCH_ID
										AND ant.SUB_PRODUCT_CODE = TCRDD.SUB_PRODUCT_CODE
										AND ant.APPLICATION_ID = TCRDD.APPLICATION_ID
										AND ant.CLAIM_NO = TCRDD.CLAIM_NO
										AND ant.CLAIM_YEAR = TCRDD.CLAIM_YEAR
						
										LEFT OUTER JOIN TK_DOC_HEADER_T A ON
							    
										    ant.ORG_ID = A.ORG_ID
										AND ant.BRANCH_ID = A.BRANCH_ID
										AND ant.sub_product_code = A.sub_product_code
										AND ant.policy_no = A.MASTER_REF_NO
										AND A.record_type = 'O'
										--   AND TRUNC (I.EFFECTIVE_DATE) <= TRUNC (ant.EVENT_DATE)
										-- AND A.RECORD_TYPE = CASE WHEN A.endorsement_no = 0 THEN 'O' ELSE 'P' END
										AND A.ENDORSEMENT_NO =(
										SELECT
											MAX(H.ENDORSEMENT_NO)
										FROM
											GLAS_DOC_INSURED_ITEMS_T H
										WHERE
											A.ORG_ID = H.ORG_ID
											AND A.BRANCH_ID = H.BRANCH_ID
											AND A.PRODUCT_CODE = H.PRODUCT_CODE
											AND A.SUB_PRODUCT_CODE = H.SUB_PRODUCT_CODE
											AND A.TAKAFUL_TYPE = H.TAKAFUL_TYPE
											AND A.DOCUMENT_TYPE = H.DOCUMENT_TYPE
											AND A.DOCUMENT_NO = H.DOCUMENT_NO
											AND A.RECORD_TYPE = H.RECORD_TYPE
											AND A.DOCUMENT_YEAR = H.DOCUMENT_YEAR
											AND A.ISSUE_COUNT = H.ISSUE_COUNT
											AND A.APPLICATION_ID = H.APPLICATION_ID
											AND ant.INSURED_ID = H.ITEM_NO)
										AND TRUNC(ant.EVENT_DATE) BETWEEN TRUNC(A.GDH_COMM_DATE) AND TRUNC(A.GDH_EXPIRY_DATE)
										
									LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON
										A.ORG_ID = i.ORG_ID
										AND A.BRANCH_ID = i.BRANCH_ID
										AND A.PRODUCT_CODE = i.product_code
										AND A.sub_product_code = i.sub_product_code
										AND A.takaful_type = i.takaful_type
										AND A.document_type = i.document_type
										AND A.record_type = i.record_type
										AND A.document_no = i.document_no
										AND A.document_year = i.document_year
										AND A.issue_count = i.issue_count
										AND A.endorsement_no = i.endorsement_no
										AND A.application_id = i.application_id
										AND ant.INSURED_ID = i.ITEM_NO
									LEFT OUTER JOIN GLAS_DOC_AGENT_T GDA ON
										A.ORG_ID = GDA.ORG_ID
										AND A.BRANCH_ID = GDA.BRANCH_ID
										AND A.PRODUCT_CODE = GDA.product_code
										AND A.sub_product_code = GDA.sub_product_code
										AND A.takaful_type = GDA.takaful_type
										AND A.document_type = GDA.document_type
										AND A.record_type = GDA.record_type
										AND A.document_no = GDA.document_no
										AND A.document_year = GDA.document_year
										AND A.issue_count = GDA.issue_count
										AND A.endorsement_no = GDA.endorsement_no
										AND A.application_id = GDA.application_id
										AND GDA.Agency_Type = 'P'
									LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T apct ON
										apct.org_id = GDA.org_id
										AND apct.CHANNEL_ID = GDA.CHANNEL_ID
									LEFT OUTER JOIN AM_AGENT_T agtt ON
										A.org_id = agtt.org_id
										AND A.PRODUCER_CODE = agtt.AGENT_Id
									LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b ON
										A.ORG_ID = b.ORG_ID
										AND A.PPS_PARTY_CODE = b.CLIENT_CODE

									LEFT OUTER JOIN TK_CLAIM_BENEFITS_T ci ON

										ant.ORG_ID = ci.ORG_ID
										AND ant.BRANCH_ID = ci.BRANCH_ID
										AND ant.SUB_PRODUCT_CODE = ci.SUB_PRODUCT_CODE
										AND ant.APPLICATION_ID = ci.APPLICATION_ID
										AND ant.CLAIM_NO = ci.CLAIM_NO
										AND ant.CLAIM_YEAR = ci.CLAIM_YEAR

									LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T ben ON
										ci.ORG_ID = ben.ORG_ID
										AND ci.BENEFIT_CODE = ben.BENEFIT_CODE
										AND ci.APPLICATION_ID = ben.APPLICATION_ID
									LEFT OUTER JOIN TK_CLAIM_ASSESSMENT_T ass ON
										ass.ORG_ID = ci.ORG_ID
										AND ass.BRANCH_ID = ci.BRANCH_ID
										AND ass.SUB_PRODUCT_CODE = ci.SUB_PRODUCT_CODE
										AND ass.APPLICATION_ID = ci.APPLICATION_ID
										AND ass.CLAIM_NO = ci.CLAIM_NO
										AND ass.CLAIM_YEAR = ci.CLAIM_YEAR
										AND ass.BENEFIT_CODE = ci.BENEFIT_CODE
									LEFT OUTER JOIN tk_claim_settlement_t tcs ON
										tcs.ORG_ID = ass.ORG_ID
										AND tcs.BRANCH_ID = ass.BRANCH_ID
										AND tcs.SUB_PRODUCT_CODE = ass.SUB_PRODUCT_CODE
										AND tcs.APPLICATION_ID = ass.APPLICATION_ID
										AND tcs.CLAIM_NO = ass.CLAIM_NO
										AND tcs.CLAIM_YEAR = ass.CLAIM_YEAR
										AND tcs.BENEFIT_CODE = ci.BENEFIT_CODE
									LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON
										e.ORG_ID = b.ORG_ID
										AND e.CLIENT_CODE = b.CLIENT_CODE
										AND e.BUS_UNIT_CODE = i.item_branch_id
									LEFT OUTER JOIN ENTITY_ADDRESS_T ea ON
										a.ORG_ID = ea.ORG_ID
										AND e.BUS_UNIT_CODE = ea.ENTITY_CODE
										AND ea.ENTITY_TYPE = 'CLTBR'
									LEFT OUTER JOIN COUNTRY_STATE_T s ON
										a.ORG_ID = ea.ORG_ID
										AND s.STATE_CODE = ea.STATE_CODE
									LEFT OUTER JOIN COUNTRY_CITY_T t ON
										a.ORG_ID = ea.ORG_ID
										AND t.STATE_CODE = ant.EVENT_STATE
										AND t.CITY_CODE = ant.EVENT_PLACE
									LEFT OUTER JOIN COUNTRY_CITY_T tt ON
										a.ORG_ID = ea.ORG_ID
										AND tt.STATE_CODE = s.STATE_CODE
										AND tt.CITY_CODE = ea.CITY_CODE

									LEFT OUTER JOIN (
										SELECT
											p.APPLICATION_ID,
											p.ORG_ID,
											ABBREVIATION,
											DESCRIPTION
										FROM
											GEN_PARAM_SETUPHD_T p,
											GEN_PARAM_SETUP_DTL_T f
										WHERE
											p.ORG_ID = f.ORG_ID
											AND p.APPLICATION_ID = f.APPLICATION_ID
											AND p.SETUP_ID = f.SETUP_ID
											AND p.SETUP_NAME = 'CLAIM BENEFIT STATUS') nob3 ON
										nob3.ORG_ID = a.ORG_ID
										AND nob3.APPLICATION_ID = a.APPLICATION_ID
										AND nob3.ABBREVIATION = ci.CLAIM_BENEFIT_STATUS
									
									LEFT OUTER JOIN GLAS_ICD10_SETUP b ON
										ant.ORG_ID = b.ORG_ID
										AND ant.PROXIMATE_CAUSE = b.CODE
								
									LEFT OUTER JOIN  TK_CLAIM_COMMITTE_DECISION_T TCC ON
										
										TCC.ORG_ID = ass.ORG_ID
										AND TCC.BRANCH_ID = ass.BRANCH_ID
										AND TCC.SUB_PRODUCT_CODE = ass.SUB_PRODUCT_CODE
										AND TCC.APPLICATION_ID = ass.APPLICATION_ID
										AND TCC.CLAIM_NO = ass.CLAIM_NO
										AND TCC.CLAIM_YEAR = ass.CLAIM_YEAR
										AND TCC.BENEFIT_CODE = ci.BENEFIT_CODE
										AND TCC.ASSESSMENT_ID = ass.ASSESSMENT_ID

         WHERE

                                                    ant.ORG_ID = " + model.OrgId.ToString() + @"
                                                AND i.ITEM_NO IS NOT NULL
					   		                    AND ant.BRANCH_ID = " + model.BranchId.ToString();

            // The base text ends with the organisation, branch and i.ITEM_NO IS NOT NULL; that
            // last condition drops any intimation for which no insured item was found, even though
            // the insured item join itself is a left join.
            List<OracleParameter> queryParams = new List<OracleParameter>();

            // A claim status that is empty, null or "ALL" adds no filter; otherwise only benefits
            // in that exact CLAIM_BENEFIT_STATUS are exported.
            if (model.ClaimStatus != "" &&  model.ClaimStatus != null && model.ClaimStatus != "ALL")
            {
                query += " AND ci.CLAIM_BENEFIT_STATUS=:CLAIM_STATUS";
                queryParams.Add(new OracleParameter("CLAIM_STATUS", model.ClaimStatus));
            }

            // SearchOnBasisOf names the intimation date column to filter on and is placed directly
            // into the SQL text, so it is accepted only when it is one identifier: a letter or
            // underscore followed by letters, digits or underscores, so "EVENT_DATE" passes while
            // "ant.EVENT_DATE" or a name with a space does not.
            if (!string.IsNullOrEmpty(model.SearchOnBasisOf) && Regex.IsMatch(model.SearchOnBasisOf, "^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                // The date filter needs both ends; if either is missing, or the column name fails
                // the pattern above, the export covers all dates.
                if (model.DateFrom != "" && model.DateFrom != null && model.DateTo != "" && model.DateTo != null)
                {
                    // The chosen column is compared without TRUNC, so a stored time of day on the
                    // DateTo day places a row after the upper bound.
                    query += " AND ant." + model.SearchOnBasisOf + " BETWEEN TO_DATE(:DATE_FROM,'" + DateFormats.DD_MM_YYYY + "') AND TO_DATE(:DATE_TO,'" + DateFormats.DD_MM_YYYY + "')";
                    queryParams.Add(new OracleParameter("DATE_FROM", model.DateFrom));
                    queryParams.Add(new OracleParameter("DATE_TO", model.DateTo));
                }
            }

            // "ALL" is the sentinel for every policy; any other value restricts the export to that
            // policy number.
            if (model.PolicyNo != "ALL")
            {
                query += " AND ant.POLICY_NO = :POLICY_NO";
                queryParams.Add(new OracleParameter("POLICY_NO", model.PolicyNo));
            }

            // Same sentinel rule for the claim reference number.
            if (model.ClaimNo != "ALL")
            {
                query += " AND ant.CLAIM_REFERENCE_NO = :CLAIM_REFERENCE_NO";
                queryParams.Add(new OracleParameter("CLAIM_REFERENCE_NO", model.ClaimNo));
            }
            
            // Benefit code 16 passes only together with the ROWNUM condition, while other codes
            // pass freely; a row with no benefit at all has a null code, fails both branches and
            // is left out.
            query += " AND (ben.BENEFIT_CODE != 16 OR (ben.BENEFIT_CODE = 16 AND ROWNUM = 1))";
            // GROUP BY is required because of the MAX aggregates over required documents; since
            // TCRDD.STATUS and ATTACHMENT_DESC are grouping keys, documents with different status
            // or description still give separate rows, and only repeats with equal values merge.
            query += " GROUP BY ass.CLAIM_CANCELLATION_REASON,ant.claim_no,ant.ISSUE_DATE,TCRDD.STATUS,TCRDD.ATTACHMENT_DESC,apct.Channel_name, agtt.AGENT_NAME, INITCAP(NVL(b.client_desc, '-')), ant.POLICY_NO, TO_CHAR(A.GDH_COMM_DATE, 'dd/mm/yyyy'), TO_CHAR(A.GDH_EXPIRY_DATE, 'dd/mm/yyyy'), A.GDH_EXPIRY_DATE, e.CONTACT_NAME, e.DESIGNATION, e.MOBILE_NO, e.Email, NVL(ea.address1, '-') || ' ' || NVL(ea.address2, '-'), NVL(tt.city_name, '-'), ant.CLAIM_REFERENCE_NO, i.FIRST_NAME || ' ' || i.LAST_NAME, i.Gender, TO_CHAR(i.DATE_OF_BIRTH, 'dd/mm/yyyy'), i.CNIC_NO, i.PERSONAL_ID, i.ITEM_NO, i.ITEM_STATUS,ci.CLAIM_AMOUNT, TO_CHAR(i.EFFECTIVE_DATE, 'dd/mm/yyyy'), ben.BENEFIT_CODE, ben.BENEFIT_DESC, ant.LOSS_NATURE, TO_CHAR(ant.EVENT_DATE, 'dd/mm/yyyy'), NVL(t.city_name, '-'), TO_CHAR(ant.REPORTING_DATE, 'dd/mm/yyyy'), TO_CHAR(ant.RE_OPEN_DATE, 'dd/mm/yyyy'), nob3.description, i.CATEGORY_CODE, tcs.Settlement_date, ci.INTIMATION_AMOUNT, ci.CLAIM_BENEFIT_STATUS, ass.ASSESSMENT_AMOUNT, ass.RETENTION_CLAIM_AMOUNT, ci.RETENTION_CLAIM_AMOUNT, ass.QUOTA_SHARE_AMOUNT, ci.QUOTA_SHARE_AMOUNT, ant.EVENT_DATE, i.DATE_OF_BIRTH, i.EFFECTIVE_DATE, ant.REPORTING_DATE, ass.ASSESSMENT_DATE, TCC.DECISION_DATE, A.org_id, A.branch_id, TCC.SUBMISSION_DATE, tcs.POST_DATE, ea.address1, ea.address2, A.GDH_COMM_DATE, i.AGE, b.DESCRIPTION, ant.RE_OPEN_DATE,i.FCL";
            // Rows are sorted by claim reference number so all benefits of one claim sit together
            // in the sheet.
            query += " ORDER BY ant.CLAIM_REFERENCE_NO ASC";
           
            // Settlement date for an approved benefit is the latest instrument date of an
            // approved, non-reversed voucher that carries this claim number on an 'SER' sub
            // ledger; for other statuses it is the assessment date.
            DataTable dt = DB.ExecuteQuery(query, queryParams.ToArray());
             

            // Amount columns split by status: with intimation 100000 and assessment 80000, status
            // 'A' gives approved 80000, outstanding 0 and excess/short 20000. For statuses outside
            // A, C and D, outstanding falls back from assessment to claim amount to 0, and final
            // falls back from assessment to intimation amount.
            return dt;
        }


        public DataTable GetPolicies(ClaimModel model)
        {
            // Lists policy numbers from policy headers that have at least one registration on the
            // same organisation, branch and sub product, since the join is an inner join.
            List<OracleParameter> queryParams = new List<OracleParameter>();
            StringBuilder sbColumns = new StringBuilder("select  ");
            sbColumns.Append(" distinct a.MASTER_REF_NO as PolicyNumber  ");

            StringBuilder sbFrom = new StringBuilder(" from TK_DOC_HEADER_T a ");
            sbFrom.Append(" inner join claim_registration_t b on (a.org_id=b.org_id and a.branch_id=b.branch_id and a.sub_product_code=b.sub_product_code and b.policy_no=a.master_ref_no)  ");
            StringBuilder sbWhere = new StringBuilder(" where   ");
            sbWhere.Append(" a.ORG_ID=").Append(model.OrgId).Append("  ");
            sbWhere.Append(" and a.branch_id=").Append(model.BranchId);
            // A null or empty sub product code returns matching policies across all sub products
            // of the branch.
            if (!string.IsNullOrEmpty(model.SubProductCode))
            {
                sbWhere.Append(" and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE");
                queryParams.Add(new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode));
            }
            // The columns builder receives the source and the filter in turn, so the final text
            // reads select, columns, from, joins, where.
            DataTable dt = DB.ExecuteQuery(sbColumns.Append(sbFrom).Append(sbWhere).ToString(), queryParams.ToArray());
            return dt;

        }



        /// <summary>
        /// To Get Insured Max Endorsement No
        /// </summary>
        /// <param name="model"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public int GetInsuredMaxEndorsementNo(ClaimModel model,OracleCommand command=null)
        {
            // Finds the highest endorsement of the policy on which the insured item is present and
            // not marked deleted, whose header period holds the event date and whose item is
            // effective on or before that date; if the insured has qualifying rows on endorsements
            // 2, 3 and 4, the result is 4.
            StringBuilder sbQuery = new StringBuilder(" select  ");
            // NVL turns "no qualifying row" into 0, which matches the fallback at the end of the
            // method.
            sbQuery.Append(" NVL(max(A.ENDORSEMENT_NO),0)  ");
            sbQuery.Append(" from GLAS_DOC_INSURED_ITEMS_T a    ");
            sbQuery.Append(" INNER join  TK_DOC_HEADER_T b   on a.ORG_ID = b.ORG_ID and a.BRANCH_ID = b.BRANCH_ID and a.PRODUCT_CODE = b.PRODUCT_CODE and a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE  and a.TAKAFUL_TYPE = b.TAKAFUL_TYPE ");
            sbQuery.Append(" and a.DOCUMENT_TYPE = b.DOCUMENT_TYPE and a.DOCUMENT_NO = b.DOCUMENT_NO and a.DOCUMENT_YEAR = b.DOCUMENT_YEAR and a.RECORD_TYPE = b.RECORD_TYPE and a.BRANCH_ID = b.BRANCH_ID");
            sbQuery.Append(" and a.ISSUE_COUNT = b.ISSUE_COUNT AND a.ENDORSEMENT_NO = b.ENDORSEMENT_NO");
            sbQuery.Append(" where  ");
            sbQuery.Append(" a.ORG_ID='").Append(model.OrgId).Append("'  ");
            sbQuery.Append(" and a.BRANCH_ID=").Append(model.BranchId).Append("  ");
            sbQuery.Append(" and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE");
            sbQuery.Append(" and a.ITEM_NO='").Append(model.InsuredId).Append("'   ");
            // A null ITEM_TYPE is treated as 'N', so only items explicitly typed 'D' are excluded.
            sbQuery.Append(" and nvl(a.ITEM_TYPE,'N')<>'D'   ");
            sbQuery.Append(" AND b.record_type= case b.endorsement_no when  0 then 'O' else 'P' end  ");
            sbQuery.Append(" and b.MASTER_REF_NO=:POLICY_NO  ");
            // The event date is bound twice, under EVENT_DATE and EVENT_DATE2, because it appears
            // in two conditions; the value must be readable with the dd/mm/yyyy mask.
            sbQuery.Append(" and TRUNC(TO_DATE(:EVENT_DATE,'dd/mm/yyyy'))  ");
            sbQuery.Append(" BETWEEN TRUNC(B.GDH_COMM_DATE) AND TRUNC(B.GDH_EXPIRY_DATE)   ");
            sbQuery.Append(" and trunc(a.effective_date)<= to_date(:EVENT_DATE2, 'dd/mm/yyyy')");
            OracleParameter[] queryParams = { new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                new OracleParameter("POLICY_NO", model.PolicyNo),
                new OracleParameter("EVENT_DATE", model.EventDate),
                new OracleParameter("EVENT_DATE2", model.EventDate) };
            // SaveClaimIntimation passes its transaction command here; other callers may leave
            // command as null.
            DataTable dt = DB.ExecuteQuery(sbQuery.ToString(), queryParams, command);
            // Only the first row's first column is read, since the aggregate query returns a
            // single value.
            if (dt.Rows.Count > 0)
                return dt.Rows[0][0].ToString().ToInt32();
            return 0;
        }

        public DataTable GetBenefitDetail(ClaimModel model)
        {
            // Lists the benefits an insured can claim under one policy endorsement for a loss type
            // and nature: the loss type maps to benefit types, those map to benefit setups, and
            // the policy's benefit and insured-benefit rows add amounts. The monthly maximum is
            // picked by SUM_INSURED_BASIS: '5' reads the category table, '4' and '7' the
            // salary-category row whose salary band holds the insured's salary, and '1', '2', '3'
            // or '6' the policy benefit row; any other basis gives null.
            StringBuilder sbQuery = new StringBuilder(@"SELECT DISTINCT a.PRODUCT_CODE,A.SUB_PRODUCT_CODE,b.EDIT_CLAIM_AMOUNT,B.TTDA_FLAG,P.CATEGORY_CODE, case when ben.SUM_INSURED_BASIS='5' then CAT.MONTHLY_MAX_AMOUNT
            when ben.SUM_INSURED_BASIS='7' THEN SALARY_CAT.MONTHLY_MAX_AMOUNT when ben.SUM_INSURED_BASIS='4' THEN SALARY_CAT.MONTHLY_MAX_AMOUNT            
            when (ben.sum_insured_basis='2' or ben.sum_insured_basis='1'  or ben.sum_insured_basis='6'  or ben.sum_insured_basis='3') then ben.MONTHLY_MAX_AMOUNT end as monthly_max_amount,B.PAYMENT_BASIS,B.SCHEME_CODE,i.SUM_ASSURED,b.BENEFIT_CODE,ben.PAYMENT_BASIS, b.BENEFIT_DESC,bt.DEATH_BENEFIT, ben.AGE_FROM, ben.AGE_TO, b.NATURE_CODE,
            CASE b.NATURE_CODE WHEN 'LA' THEN 'Life Accident' WHEN 'L' THEN 'Life' WHEN 'A' THEN 'Accident' END NatureDescription  FROM TK_DOC_HEADER_T a
            inner join GP_LOSS_TYPE_SETUP_T lt on lt.ORG_ID = A.ORG_ID AND LT.APPLICATION_ID=A.APPLICATION_ID
            INNER JOIN LOSS_TYPE_BENEFIT_TYPE_MAP_T benM on(LT.ORG_ID = benM.org_id and LT.LOSS_TYPE_CODE = benM.Loss_type_code AND BENM.APPLICATION_ID=LT.APPLICATION_ID)
            LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T b ON ( A.ORG_ID = b.ORG_ID  and benM.BENEFIT_NAME=b.BENEFIT_TYPE_CODE AND A.APPLICATION_ID = b.APPLICATION_ID)
            LEFT OUTER JOIN GLAS_DOC_BENEFIT_T ben ON ( a.ORG_ID = ben.ORG_ID AND a.BRANCH_ID = ben.BRANCH_ID AND a.product_code = ben.product_code AND a.sub_product_code = ben.sub_product_code
            AND a.takaful_type = ben.takaful_type AND a.document_type = ben.document_type AND a.document_no = ben.document_no AND a.record_type = ben.record_type AND a.document_year = ben.document_year
            AND a.issue_count = ben.issue_count AND a.endorsement_no = ben.endorsement_no AND a.application_id = ben.application_id AND  B.BENEFIT_CODE=BEN.BENEFIT_CODE)
            LEFT OUTER JOIN GLAS_DOC_INSURED_BENEFIT_T i ON ( ben.ORG_ID = i.ORG_ID AND ben.BRANCH_ID = i.BRANCH_ID AND ben.product_code = i.product_code
            AND ben.sub_product_code = i.sub_product_code AND ben.takaful_type = i.takaful_type AND ben.document_type = i.document_type AND ben.record_type = i.record_type
            AND ben.document_no = i.document_no AND ben.document_year = i.document_year AND ben.issue_count = i.issue_count AND ben.endorsement_no = i.endorsement_no
            AND ben.application_id = i.application_id AND b.benefit_code = i.benefit_code)
            LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T p on (i.ORG_ID=P.ORG_ID AND p.BRANCH_ID = i.BRANCH_ID AND p.product_code = i.product_code
            AND p.sub_product_code = i.sub_product_code AND p.takaful_type = i.takaful_type AND P.document_type = i.document_type AND p.record_type = i.record_type
            AND p.document_no = i.document_no AND p.document_year = i.document_year AND p.issue_count = i.issue_count AND p.endorsement_no = i.endorsement_no
            AND p.application_id = i.application_id AND P.ITEM_NO = i.ITEM_NO)
            lEFT OUTER JOIN BENEFIT_TYPE_T bt ON (b.ORG_ID=bt.ORG_ID AND b.BENEFIT_TYPE_CODE=bt.BENEFIT_TYPE_CODE AND b.APPLICATION_ID=bt.APPLICATION_ID)
            LEFT OUTER JOIN GLAS_DOC_BENEFIT_CAT_T cat on (i.ORG_ID=cat.ORG_ID AND cat.BRANCH_ID = i.BRANCH_ID AND cat.product_code = i.product_code
            AND cat.sub_product_code = i.sub_product_code AND cat.takaful_type = i.takaful_type AND cat.document_type = i.document_type AND cat.record_type = i.record_type
            AND cat.document_no = i.document_no AND cat.document_year = i.document_year AND cat.issue_count = i.issue_count AND cat.endorsement_no = i.endorsement_no
            AND cat.application_id = i.application_id AND cat.BENEFIT_CODE=ben.BENEFIT_CODE AND cat.CATEGORY_CODE = P.CATEGORY_CODE)
            LEFT OUTER JOIN GLAS_DOC_BENEFIT_CAT_SALARY_T salary_cat on (i.ORG_ID=salary_cat.ORG_ID AND salary_cat.BRANCH_ID = i.BRANCH_ID AND salary_cat.product_code = i.product_code
            AND salary_cat.sub_product_code = i.sub_product_code AND salary_cat.takaful_type = i.takaful_type AND salary_cat.document_type = i.document_type AND salary_cat.record_type = i.record_type
            AND salary_cat.document_no = i.document_no AND salary_cat.document_year = i.document_year AND salary_cat.issue_count = i.issue_count AND salary_cat.endorsement_no = i.endorsement_no
            AND salary_cat.application_id = i.application_id AND salary_cat.BENEFIT_CODE=ben.BENEFIT_CODE
            AND  P.SALARY>=SALARY_CAT.MIN_SALARY AND P.SALARY<=SALARY_CAT.MAX_SALARY
            AND P.CATEGORY_CODE=salary_cat.CATEGORY_CODE)
            LEFT OUTER JOIN GLAS_DOC_BENEFIT_CAT_SALARY_T salary_slab on (i.ORG_ID=salary_slab.ORG_ID AND salary_slab.BRANCH_ID = i.BRANCH_ID AND salary_slab.product_code = i.product_code
            AND salary_slab.sub_product_code = i.sub_product_code AND salary_slab.takaful_type = i.takaful_type AND salary_slab.document_type = i.document_type AND salary_slab.record_type = i.record_type
            AND salary_slab.document_no = i.document_no AND salary_slab.document_year = i.document_year AND salary_slab.issue_count = i.issue_count AND salary_slab.endorsement_no = i.endorsement_no
            AND salary_slab.application_id = i.application_id AND salary_slab.BENEFIT_CODE=ben.BENEFIT_CODE
            AND  P.SALARY>=salary_slab.MIN_SALARY AND P.SALARY<=salary_slab.MAX_SALARY)
            WHERE a.ORG_ID = " + model.OrgId.ToString() + " AND a.master_ref_no = :POLICY_NO AND a.APPLICATION_ID =" + model.AppId.ToString() + " AND a.issue_count = :ISSUE_COUNT  AND LT.LOSS_TYPE_CODE = '" + model.LOSS_TYPE_CODE.ToString() + "' AND LT.LOSS_NATURE = :LOSS_NATURE  " +
            "AND a.ENDORSEMENT_NO =" + model.EndorsmentNo.ToString() + "  AND i.ITEM_NO = " + model.InsuredId.ToString() + " and a.record_type = case A.endorsement_no when  0 then 'O' else 'P' end  and TRUNC(TO_DATE(:EVENT_DATE,'DD/MM/YYYY')) BETWEEN TRUNC(A.GDH_COMM_DATE) AND TRUNC(A.GDH_EXPIRY_DATE)");

            // Outside the General Takaful application, loss nature 'A' keeps benefits whose nature
            // is accident or both, and 'N' keeps life or both; other natures, or the General
            // Takaful application, add no nature filter.
            if (model.LossNature == "A" && model.AppId != FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.GeneralTakafulAppId)
            {
                sbQuery.Append(" and (b.NATURE_CODE='" + ProjectGlobalValues.BENEFIT_NATURE_ACCIDENT + "' OR b.NATURE_CODE='" + ProjectGlobalValues.BENEFIT_NATURE_BOTH + "') ");
            }
            else if (model.LossNature == "N" && model.AppId != FenleRex.WelneLix.CalvoVio.ProjectGlobalValues.GeneralTakafulAppId)
            {
                sbQuery.Append(" and (b.NATURE_CODE='" + ProjectGlobalValues.BENEFIT_NATURE_LIFE + "' OR b.NATURE_CODE='" + ProjectGlobalValues.BENEFIT_NATURE_BOTH + "') ");
            }

            // The four bound values follow the order of their placeholders in the text above.
            OracleParameter[] queryParams = { new OracleParameter("POLICY_NO", model.PolicyNo),
                new OracleParameter("ISSUE_COUNT", model.IssueCount),
                new OracleParameter("LOSS_NATURE", model.LossNature),
                new OracleParameter("EVENT_DATE", model.EventDate) };
            DataTable dt = DB.ExecuteQuery(sbQuery.ToString(), queryParams);
            // Each benefit row is priced through GetClaimBreakUp with this row's benefit and
            // product codes set on the model, so the caller's model ends the loop holding the last
            // row's codes.
            foreach (DataRow dr in dt.Rows)
            {
                // A row with a null BENEFIT_CODE becomes an empty string here, which
                // Convert.ToInt32 rejects with a FormatException.
                model.BENEFIT_CODE = Convert.ToInt32(dr["BENEFIT_CODE"].ToString());
                model.MainProductCode = dr["PRODUCT_CODE"].ToString();
                model.SubProductCode = dr["SUB_PRODUCT_CODE"].ToString();
                DataTable dtBreakUp = claimUtilService.GetClaimBreakUp(model);

                // When the breakup has a row, its APPROVED_SA replaces the policy's SUM_ASSURED in
                // the returned table; otherwise the policy value stays.
                if (dtBreakUp.Rows.Count > 0)
                {
                    dr["SUM_ASSURED"] = dtBreakUp.Rows[0]["APPROVED_SA"].ToString();
                }

            }

            return dt;
        }

        public void CancelClaimRegistration(ClaimModel model)
        {
            // Cancellation only flags the registration row; no rows are deleted, and a key that
            // matches nothing updates nothing without an error in this code.
            TransactionHandler txnHandler = new TransactionHandler();
            TransactionHandler.TransactionBody myTxnBody = new TransactionHandler.TransactionBody(delegate(OracleCommand command)
            {
                StringBuilder sbQuery = new StringBuilder("update claim_registration_t set CANCEL_TAG=:CANCEL_TAG , CANCEL_BY=:CANCEL_BY, CANCEL_DATE=:CANCEL_DATE WHERE");
                sbQuery.Append(" ORG_ID=:ORG_ID AND BRANCH_ID=:BRANCH_ID AND APPLICATION_ID=:APPLICATION_ID AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE");
                sbQuery.Append(" AND CLAIM_NO=:CLAIM_NO AND CLAIM_YEAR=:CLAIM_YEAR");
                // The cancelling user comes from the current HTTP request, so this method needs a
                // live web request; HttpContext.Current is null outside one.
                string status = System.Web.HttpContext.Current.User.Identity.Name;
                OracleParameter[] parameters = new OracleParameter[] {new OracleParameter("CANCEL_TAG","Y"),
                new OracleParameter("CANCEL_BY",status),new OracleParameter("CANCEL_DATE",DBSyntax.GetSysdateObject()),
                new OracleParameter("ORG_ID",model.OrgId),new OracleParameter("BRANCH_ID",model.BranchId),new OracleParameter("APPLICATION_ID",model.AppId),
                new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode),new OracleParameter("CLAIM_NO",model.ClaimNo),
                new OracleParameter("CLAIM_YEAR",model.CLAIM_YEAR)};
                // The update runs through the transaction's command with the database system date
                // as CANCEL_DATE.
                DB.ExecuteDML(sbQuery.ToString(), parameters, command);
            });
            txnHandler.ExecuteTransaction(myTxnBody);
        }

        private void CreateClaimIntimation(DataRow row, ClaimModel claimModel, ClaimIntimationDataModel model, string issueDate, OracleCommand command)
        {
            // Group health claims use a separate reference-number key, so their reference numbers
            // come from a different series.
            string sourceCode = model.IsGroupHealth ? ClaimRegistrationUtility.GHRefNoKey : ClaimRegistrationUtility.RefNoKey;
            // The claim year is the year of the period issue date, which arrives as dd/MM/yyyy
            // text from SaveClaimIntimation.
            model.CLAIM_YEAR = issueDate.ToDateTime("dd/MM/yyyy").Value.Year.ToString() ?? "";
            // ClaimNo is generated through the transaction's command and set on the model before
            // GetRefNo is called, so the reference number is built from a model that already holds
            // the new number.
            model.ClaimNo = ClaimRegistrationUtility.GetNewDocNo(model, command);
            model.ClaimRegNo = ClaimRegistrationUtility.GetRefNo(model, sourceCode);

            // Each parameter's name doubles as the target column of TK_CLAIM_INTIMATION_T, so a
            // column is written only if a parameter for it is added to this list.
            List<OracleParameter> oracleColumns = new List<OracleParameter>();

            oracleColumns.Add(new OracleParameter("ORG_ID", model.OrgId));
            oracleColumns.Add(new OracleParameter("BRANCH_ID", model.BranchId));
            oracleColumns.Add(new OracleParameter("APPLICATION_ID", row["APPLICATION_ID"].ToString()));
            // CLAIM_YEAR here is taken from claimModel rather than from model.CLAIM_YEAR set
            // above.
            oracleColumns.Add(new OracleParameter("CLAIM_YEAR", claimModel.CLAIM_YEAR));
            oracleColumns.Add(new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode));
            oracleColumns.Add(new OracleParameter("CLAIM_NO", model.ClaimNo));
            // CLAIM_REFERENCE_NO holds the new intimation reference, while CLAIM_REQUEST_NO keeps
            // the registration number it came from.
            oracleColumns.Add(new OracleParameter("CLAIM_REFERENCE_NO", model.ClaimRegNo));
            oracleColumns.Add(new OracleParameter("CLAIM_REQUEST_NO", claimModel.ClaimRegistrationNo));
            oracleColumns.Add(new OracleParameter("INSURED_NAME_REPORTED", row["INSURED_NAME_REPORTED"].ToString()));
            oracleColumns.Add(new OracleParameter("REPORTING_TIME", row["REPORTING_TIME"].ToString()));
            oracleColumns.Add(new OracleParameter("FAX_NO", row["FAX_NO"].ToString()));
            oracleColumns.Add(new OracleParameter("ENDORSEMENT_NO", row["ENDORSEMENT_NO"].ToString()));
            oracleColumns.Add(new OracleParameter("REPORTED_BY", row["REPORTED_BY"].ToString()));
            oracleColumns.Add(new OracleParameter("POLICY_HOLDER", row["POLICY_HOLDER"].ToString()));
            // Registration dates arrive as text in DD_MON_YYYY_DASH form from
            // GetClaimRegistrationDetail and are parsed back with dd-MMM-yyyy, so those two
            // formats must stay in step.
            oracleColumns.Add(new OracleParameter("REPORTING_DATE", row["REPORTING_DATE"].ToString().ToDateTime("dd-MMM-yyyy")));
            oracleColumns.Add(new OracleParameter("EVENT_DATE", row["EVENT_DATE"].ToString().ToDateTime("dd-MMM-yyyy")));
            oracleColumns.Add(new OracleParameter("POLICY_NO", row["POLICY_NO"].ToString()));
            oracleColumns.Add(new OracleParameter("INSURED_ID", row["INSURED_ID"].ToString()));
            oracleColumns.Add(new OracleParameter("REPORTED_MOB_NM", row["REPORTED_MOB_NM"].ToString()));
            oracleColumns.Add(new OracleParameter("REPORTED_EMAIL", row["REPORTED_EMAIL"].ToString()));
            oracleColumns.Add(new OracleParameter("REPORTED_CNIC", row["REPORTED_CNIC"].ToString()));
            oracleColumns.Add(new OracleParameter("REPORTED_RELATION", row["REPORTED_RELATION"].ToString()));
            oracleColumns.Add(new OracleParameter("HOSPITAL_TYPE", row["HOSPITAL_TYPE"].ToString()));
            oracleColumns.Add(new OracleParameter("PANEL_HOSPITAL", row["PANEL_HOSPITAL"].ToString()));
            oracleColumns.Add(new OracleParameter("NON_PANEL_HOSPITAL", row["NON_PANEL_HOSPITAL"].ToString()));
            oracleColumns.Add(new OracleParameter("REMARKS", row["REMARKS"].ToString()));
            oracleColumns.Add(new OracleParameter("EVENT_PLACE", row["EVENT_PLACE"].ToString()));
            oracleColumns.Add(new OracleParameter("EVENT_COUNTRY", row["EVENT_COUNTRY"].ToString()));
            oracleColumns.Add(new OracleParameter("EVENT_STATE", row["EVENT_STATE"].ToString()));
            oracleColumns.Add(new OracleParameter("DISTRICT", row["DISTRICT"].ToString()));
            oracleColumns.Add(new OracleParameter("CAUSE_DETAIL", row["CAUSE_DETAIL"].ToString()));
            oracleColumns.Add(new OracleParameter("CLAIM_PAYMENT_TYPE", row["CLAIM_PAYMENT_TYPE"].ToString()));
            oracleColumns.Add(new OracleParameter("PROXIMATE_CAUSE", row["PROXIMATE_CAUSE"].ToString()));
            // EMPLOYEE_ID is converted to an integer before binding, while most other registration
            // values are bound as text.
            oracleColumns.Add(new OracleParameter("EMPLOYEE_ID", row["EMPLOYEE_ID"].ToString().ToInt32()));

            // Optional columns are added only when the registration has a value, so a null source
            // leaves that column out of the insert instead of binding an empty string.
            if (row["LOSS_TYPE"] != System.DBNull.Value)
                oracleColumns.Add(new OracleParameter("LOSS_TYPE", row["LOSS_TYPE"].ToString()));
            if (row["LOSS_NATURE"] != System.DBNull.Value)
                oracleColumns.Add(new OracleParameter("LOSS_NATURE", row["LOSS_NATURE"].ToString()));
            if (row["CAUSE_OF_LOSS"] != System.DBNull.Value)
                oracleColumns.Add(new OracleParameter("CAUSE_OF_LOSS", row["CAUSE_OF_LOSS"].ToString()));
            if (row["ADMISSION_DATE"] != System.DBNull.Value)
                oracleColumns.Add(new OracleParameter("ADMISSION_DATE", row["ADMISSION_DATE"].ToString().ToDateTime("dd-MMM-yyyy")));
            if (row["DISCHARGE_DATE"] != System.DBNull.Value)
                oracleColumns.Add(new OracleParameter("DISCHARGE_DATE", row["DISCHARGE_DATE"].ToString().ToDateTime("dd-MMM-yyyy")));
            if (row["LAST_ACTIVE_AT_WORK_DATE"] != System.DBNull.Value)
                oracleColumns.Add(new OracleParameter("LAST_ACTIVE_AT_WORK_DATE", row["LAST_ACTIVE_AT_WORK_DATE"].ToString().ToDateTime("dd-MMM-yyyy")));
            if (row["LAST_SALARY_PAID_DATE"] != System.DBNull.Value)
                oracleColumns.Add(new OracleParameter("LAST_SALARY_PAID_DATE", row["LAST_SALARY_PAID_DATE"].ToString().ToDateTime("dd-MMM-yyyy")));
            // An empty issue date leaves ISSUE_DATE out of the insert.
            if (!string.IsNullOrEmpty(issueDate))
                oracleColumns.Add(new OracleParameter("ISSUE_DATE", issueDate.ToDateTime("dd/MM/yyyy")));

            // Every new intimation starts in status 'P', stamped with the current user and the
            // database date read through the same command.
            oracleColumns.Add(new OracleParameter("CLAIM_STATUS", "P"));
            oracleColumns.Add(new OracleParameter("CREATED_BY", FenleRex.BelvaVia.Utils.UserGlobals.GetUserName()));
            oracleColumns.Add(new OracleParameter("CREATION_DATE", DBSyntax.GetSysdateObject(command)));

            DB.InsertRecord("TK_CLAIM_INTIMATION_T", oracleColumns.ToArray(), command);
        }

        private void ValidateClaimRegistration(DataRow row, ClaimModel claimModel, ClaimIntimationDataModel model, OracleCommand command)
        {

            // Reads the benefits saved against the registration's claim key inside the running
            // transaction.
            DataTable dt = GetSavedClaimRequestBenefits(claimModel, command);

            
           
            // Apart from the General Takaful application, a registration with no saved request
            // benefits cannot be moved into intimation.
            if (dt.Rows.Count == 0 && (model.AppId != ProjectGlobalValues.GeneralTakafulAppId))
                throw new CustomException("Please Save Benefits from Insured Tab under Claim Entry tab.");

            // The insured id and policy number checked here were copied from the registration row
            // just before this call, so an insured id of 0 or an empty policy stops the save.
            if (claimModel.InsuredId == 0 || string.IsNullOrEmpty(claimModel.PolicyNo))
                throw new CustomException("Policy Number and insured id can't be null.");

            // Plain life claims get the death benefit check, group health claims get the maternity
            // check, and General Takaful claims get neither.
            if (!model.IsGeneralTakaful && !model.IsGroupHealth)
                CheckDeathBenefit(model.OrgId, model.BranchId, model.SubProductCode, row["POLICY_HOLDER"].ToString(), row["POLICY_NO"].ToString(), row["INSURED_ID"].ToString(), command);

            if (model.IsGroupHealth)
                CheckMaternityBenefitWithinAYear(claimModel, command);
        }

        public void SaveClaimIntimation(ClaimModel claimModel)
        {
            // All registration rows for the claim are processed within a single TransactionHandler
            // body and its command.
            TransactionHandler txnHandler = new TransactionHandler();

            TransactionHandler.TransactionBody myTxnBody = delegate(OracleCommand command)
            {


                // An empty claim number makes the body do nothing.
                if (!string.IsNullOrEmpty(claimModel.ClaimNo))
                {
                    // The registration rows are read through the transaction command; the loop
                    // handles every row matching the claim key.
                    DataRowCollection claimRegistrationRows = GetClaimRegistrationDetail(claimModel, command);
                    foreach (DataRow row in claimRegistrationRows)
                    {
                        ClaimIntimationDataModel model = new ClaimIntimationDataModel();

                        // A fresh intimation model is built per row, while the shared claimModel
                        // is overwritten with this row's insured, policy and holder so later steps
                        // and validation see the row's values.
                        model.OrgId = Convert.ToInt32(row["ORG_ID"].ToString());
                        model.BranchId = Convert.ToInt32(row["BRANCH_ID"].ToString());
                        model.SubProductCode = row["SUB_PRODUCT_CODE"].ToString();
                        model.AppId = row["APPLICATION_ID"].ToString().ToInt32();
                        model.CLAIM_YEAR = claimModel.CLAIM_YEAR;
                        claimModel.InsuredId = Convert.ToInt32(row["INSURED_ID"].ToString());
                        claimModel.PolicyNo = row["POLICY_NO"].ToString();
                        claimModel.PolicyHolderId = Convert.ToInt32(row["POLICY_HOLDER"].ToString());
                        // TOTAL_DAYS is copied only when present; otherwise claimModel keeps
                        // whatever value it already held, which the TTD calculation later reads.
                        if (row["TOTAL_DAYS"] != System.DBNull.Value)
                            claimModel.TotalDays = Convert.ToInt32(row["TOTAL_DAYS"].ToString());
                        claimModel.ClaimRegistrationNo = row["CLAIM_REGISTRATION_NO"].ToString();
                        claimModel.EventDate = row["EVENT_DATE"].ToString();

                        // Validation runs before anything is written, so a rejected registration
                        // leaves no intimation rows behind from this iteration.
                        ValidateClaimRegistration(row, claimModel, model, command);
                        //-------Getting Period Info as per the Current Date and Checking the Period is Open------------

                        string issueDate = PeriodSetupService.GetFreezedPeriodDateClaim(model.OrgId, model.BranchId, model.AppId,
                            DBSyntax.GetSysdate(command).Split(' ')[0], command);

                        // issueDate is the date PeriodSetupService returns for the database's
                        // current day, the text before the first space of GetSysdate; the period
                        // holding it must be open or CheckForPeriodOpen stops the save.
                        PeriodSetupDataModel objPeriodInfo = DocHeaderUtility.GetPeriodInfo(model.OrgId, model.BranchId, model.AppId, issueDate, command);
                        ClaimRegistrationUtility.CheckForPeriodOpen(objPeriodInfo);
                        // Loss type and cause of loss are kept on the model as integers for the
                        // required-document step below.
                        model.LOSS_TYPE = row["LOSS_TYPE"].ToString().ToInt32();
                        model.CAUSE_OF_LOSS = row["CAUSE_OF_LOSS"].ToString().ToInt32();
                        // CreateClaimIntimation sets model.ClaimNo and model.ClaimRegNo, which
                        // every later step in this loop relies on.
                        CreateClaimIntimation(row, claimModel, model, issueDate, command);
                        // These copies set the claim model to the row's keys before the policy
                        // lookup and benefit save, which filter on them.
                        claimModel.SubProductCode = row["SUB_PRODUCT_CODE"].ToString();
                        claimModel.OrgId = Convert.ToInt32(row["ORG_ID"].ToString());
                        claimModel.BranchId = Convert.ToInt32(row["BRANCH_ID"].ToString());
                        claimModel.InitialClaimAmount = Convert.ToInt32(row["INITIAL_CLAIM_AMOUNT"].ToString());
                        claimModel.AppId = Convert.ToInt32(row["APPLICATION_ID"].ToString());
                        claimModel.LOSS_TYPE_CODE = model.LOSS_TYPE;
                        // GetPolicyInfo fills document number, year, record type and product code,
                        // which the benefit query in SaveClaimBenefit filters on.
                        claimModel = GetPolicyInfo(claimModel, command);
                        claimModel.REPORTING_DATE = row["REPORTING_DATE"].ToString();
                        // The reporting date may not be after the issue date; a claim reported on
                        // the 20th of a month with an issue date of the 18th of that month is
                        // rejected.
                        if (claimModel.REPORTING_DATE.ToDateTime("dd-MMM-yyyy") > issueDate.ToDateTime("dd/MM/yyyy"))
                            throw new CustomException("Reporting Time can't be greater than " + issueDate);
                        claimModel.AppId = model.AppId;
                        // This key carries the new intimation number and the issue-date claim
                        // year, so the issue count update and document replacement act on the
                        // intimation just inserted.
                        ClaimRegistrationDataModel modelClaim = new ClaimRegistrationDataModel() { OrgId = model.OrgId, BranchId = model.BranchId, AppId = model.AppId, SubProductCode = model.SubProductCode, ClaimNo = model.ClaimNo, CLAIM_YEAR = model.CLAIM_YEAR };
                        //Update Issue Count
                        claimUtilService.UpdateIssueCount("TK_CLAIM_INTIMATION_T", modelClaim, command);
                        // Existing required documents for the key are deleted before
                        // SaveRequiredAttachments inserts them, so a repeat run does not leave
                        // duplicates.
                        DB.DeleteRecord("TK_CLAIM_REQ_DOCUMENTS_T", modelClaim.GetWhereParams, command);
                        claimUtilService.SaveRequiredAttachments(model, command, "TK_CLAIM_REQ_DOCUMENTS_T");
                        // Marks the registration as transferred and records the new intimation
                        // reference on it.
                        UpdateClaimRegistrationStatus(claimModel.ClaimRegistrationNo, model.ClaimRegNo, claimModel, command);
                        // The endorsement is computed just before the benefit save because both
                        // benefit methods filter policy rows on claimModel.EndorsmentNo.
                        claimModel.EndorsmentNo = GetInsuredMaxEndorsementNo(claimModel,command);
                        //Insert allocated benefit in tk_claim_benefits_t

                        if (model.IsGroupHealth)
                            SaveGHClaimBenefit(claimModel, model.ClaimNo, command);
                        else
                            SaveClaimBenefit(claimModel, model.ClaimNo, command);

                    }




                }
            };
            // The body is handed to the handler, which supplies the command it runs on.
            txnHandler.ExecuteTransaction(myTxnBody);
        }

        #region GetPolicyInformation
        public DataTable GetPolicyDetail(ClaimModel model)
        {
            List<OracleParameter> queryParams = new List<OracleParameter>();
            // Reads policy headers whose document reference or master reference equals the given
            // policy number, with the client description joined through PPS_PARTY_CODE; the number
            // is bound twice because it appears twice.
            string query = "SELECT a.ORG_ID, a.BRANCH_ID,a.ISSUE_COUNT,a.MASTER_REF_NO, a.PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR\r\n            ,a.POSTING_TAG,a.GDH_DOC_REFERENCE_NO, a.PPS_PARTY_CODE,GDH_SUM_INSURED,GDH_GROSS_PREMIUM,GDH_NET_PREMIUM\r\n            ,to_char(GDH_ISSUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') GDH_ISSUE_DATE_DISPLAY,to_char(GDH_ISSUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') GDH_ISSUE_DATE\r\n            ,to_char(GDH_COMM_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') GDH_COMM_DATE_DISPLAY,to_char(GDH_COMM_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') GDH_COMM_DATE\r\n            ,to_char(GDH_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') GDH_EXPIRY_DATE_DISPLAY,to_char(GDH_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') GDH_EXPIRY_DATE,s.CLIENT_DESC\r\n            from TK_DOC_HEADER_T a,GLAS_CLIENT_SETUP_T s\r\n            where a.ORG_ID='" + model.OrgId.ToString() + "' AND a.BRANCH_ID=" + model.BranchId.ToString() + " and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE\r\n            and (a.GDH_DOC_REFERENCE_NO=:POLICY_NO or a.MASTER_REF_NO=:POLICY_NO2) and a.PPS_PARTY_CODE=s.CLIENT_CODE and a.ORG_ID=s.ORG_ID ";
            queryParams.Add(new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode));
            queryParams.Add(new OracleParameter("POLICY_NO", model.PolicyNo));
            queryParams.Add(new OracleParameter("POLICY_NO2", model.PolicyNo));

            // Record type and endorsement narrow the result only when supplied; without them every
            // matching header version is returned.
            if (!string.IsNullOrEmpty(model.RecordType))
            {
                query += "and a.RECORD_TYPE=:RECORD_TYPE ";
                queryParams.Add(new OracleParameter("RECORD_TYPE", model.RecordType));
            }
            // A null endorsement number returns headers across all endorsements.
            if (model.EndorsmentNo != null)
                query += string.Format("and a.ENDORSEMENT_NO='{0}' ", model.EndorsmentNo);
            DataTable dtPolicy = DB.ExecuteQuery(query, queryParams.ToArray());
            return dtPolicy;
        }

        #region GetInsuredSummary
        public DataTable GetSummaryInsuredDetail(ClaimModel model)
        {
            // Reads the insured's dates from the claim insured items table, each in display form,
            // for one organisation, branch, sub product and item number.
            string query = "select a.ITEM_NO, a.DESIGNATION_CODE, a.AGE, a.RETIREMENT_DATE,to_char(DATE_OF_BIRTH,'" + DateFormats.DD_MON_YYYY_DASH + "') DATE_OF_BIRTH\r\n            ,to_char(DATE_OF_BIRTH,'" + DateFormats.DD_MON_YYYY_DASH + "') DATE_OF_BIRTH_DISPLAY,to_char(JOINING_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') JOINING_DATE\r\n            ,to_char(JOINING_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') JOINING_DATE_DISPLAY,to_char(EFFECTIVE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') EFFECTIVE_DATE\r\n            ,to_char(EFFECTIVE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') EFFECTIVE_DATE_DISPLAY,to_char(RETIREMENT_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') RETIREMENT_DATE_D\r\n            from CL_DOC_CLAIM_INSURED_ITEMS_T a where a.ORG_ID='" + model.OrgId.ToString() + "' \r\n            and a.BRANCH_ID=" + model.BranchId.ToString() + " and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE\r\n            and a.ITEM_NO='" + model.InsuredId.ToString() + "' ";

            DataTable dtInsured = DB.ExecuteQuery(query, new OracleParameter[] { new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode) });
            return dtInsured;
        }

        public DataTable GetSavedClaimRequestBenefits(ClaimModel model,OracleCommand command=null)
        {
            // The claim key fields become the filter: GetWhereFromParam turns the same parameter
            // set into the WHERE text that is then bound, so the filter and its values come from
            // one source.
            ClaimRegistrationDataModel modelH = new ClaimRegistrationDataModel() { OrgId =model.OrgId, BranchId = model.BranchId, AppId = model.AppId, SubProductCode = model.SubProductCode,ClaimNo=model.ClaimNo, CLAIM_YEAR = model.CLAIM_YEAR };
            StringBuilder sbQuery =new StringBuilder( "select * from TK_CLAIM_REQUEST_BENEFITS_T ");
            sbQuery.Append(DB.GetWhereFromParam(modelH.GetWhereParams));
            DataTable dtBenefits =DB.ExecuteQuery(sbQuery.ToString(), modelH.GetWhereParams,command);
            return dtBenefits;
        }

        public DataTable GetInsuredBranch(ClaimModel model)
        {
            // Returns the business units of the insured item on one endorsement; the client_code
            // condition in WHERE removes rows where no business unit matched, so the left join
            // acts as an inner join here.
            string query = "select distinct b.BUS_UNIT_CODE,b.BUS_UNIT_DESC from GLAS_DOC_INSURED_ITEMS_T a \r\n            left join GLAS_CLIENT_BUS_UNIT_T b on a.org_id=b.org_id and a.item_branch_id=b.BUS_UNIT_CODE \r\n            where a.ORG_ID='" + model.OrgId.ToString() + "' and a.BRANCH_ID=" + model.BranchId.ToString() + " and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE \r\n             and a.ITEM_NO='" + model.InsuredId.ToString() + "' and a.ENDORSEMENT_NO='" + model.EndorsmentNo.ToString() + "' and nvl(a.ITEM_TYPE,'N')<>'D'  AND a.record_type= case a.endorsement_no when  0 then 'O' else 'P' end and b.client_code='" + model.PolicyHolderId.ToString() + "'";
            DataTable dtBranch = DB.ExecuteQuery(query, new OracleParameter[] { new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode) });
            return dtBranch;
        }

        public DataTable GetInsuredDetail(ClaimModel model)
        {
            // Reads the insured's details with designation, category, plan, relation and
            // underwriting status, where UW_STATUS 'N' is shown as 'Completed' and any other value
            // as blank.
            StringBuilder sbQuery = new StringBuilder("select A.ITEM_BRANCH_ID,PROD.AGE_BASIS,PROD.CALCULATION_AGE_TYPE,CASE m.UW_STATUS WHEN 'N' THEN 'Completed' else  '' END AS UW_STATUS,a.ITEM_NO, a.PLAN_CODE,p.PLAN_DESCRIPTION,a.DESIGNATION_CODE,A.ITEM_NO,a.CNIC_NO,a.EMPLOYEE_EMAIL_ADDRESS,a.GENDER,a.AGE, a.RETIREMENT_DATE,d.DESIGNATION_DESC,c.CATEGORY_DESC,(a.FIRST_NAME||' '|| a.LAST_NAME)FULLNAME");
            sbQuery.Append(",to_char(a.DATE_OF_BIRTH,'" + DateFormats.DD_MM_YYYY + "') DATE_OF_BIRTH");
            sbQuery.Append(", to_char(a.DATE_OF_BIRTH,'" + DateFormats.DD_MON_YYYY_DASH + "') DATE_OF_BIRTH_DISPLAY");
            sbQuery.Append(",to_char(a.JOINING_DATE,'" + DateFormats.DD_MM_YYYY + "') JOINING_DATE");
            sbQuery.Append(", to_char(a.JOINING_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') JOINING_DATE_DISPLAY");
            sbQuery.Append(",to_char(a.EFFECTIVE_DATE,'" + DateFormats.DD_MM_YYYY + "') EFFECTIVE_DATE");
            sbQuery.Append(", to_char(a.EFFECTIVE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') EFFECTIVE_DATE_DISPLAY");
            sbQuery.Append(",to_char(a.RETIREMENT_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') RETIREMENT_DATE_D,");
            sbQuery.Append("a.FOLIO_NO,a.PERSONAL_ID,");
            sbQuery.Append("a.FCL,a.SUM_INSURED,rel.RELATION_DESC,rel.relation_code as dependent_relation,a.BANK_NAME,a.ACCOUNT_NO,a.EMPLOYEE_CONTACT,a.EMPLOYEE_EMAIL_ADDRESS ");
            // For group health, alias a is the employee's item and alias i is the member's item on
            // the same folio, so member-specific columns come from i.
            if(model.IsGroupHealth)
                sbQuery.Append(",I.CNIC_NO AS MEMBER_CNIC_NO,I.AGE AS MEMBER_AGE_AT_ENTRY,to_char(I.DATE_OF_BIRTH,'dd-Mon-yyyy') MEMBER_DOB_DISPLAY,to_char(I.JOINING_DATE,'dd/MM/yyyy') MEMBER_JOINING_DATE,I.GENDER AS MEMBER_GENDER,i.item_no as MEMEBER_CERT_ID");
            sbQuery.Append(" from GLAS_DOC_INSURED_ITEMS_T a left join GLAS_CLIENT_DESIGNATION_T d on d.DESIGNATION_CODE=a.DESIGNATION_CODE and d.ORG_ID=a.ORG_ID and d.CLIENT_CODE=" + model.PolicyHolderId.ToString() + "  LEFT JOIN GLAS_CLIENT_CATEGORY_T c ON c.ORG_ID = a.ORG_ID AND c.CATEGORY_CODE = a.CATEGORY_CODE");
            if (model.IsGroupHealth)
            {
                sbQuery.Append("  left join  GLAS_DOC_INSURED_ITEMS_T i   on a.ORG_ID=i.ORG_ID and a.BRANCH_ID=i.BRANCH_ID and a.PRODUCT_CODE=i.PRODUCT_CODE and a.SUB_PRODUCT_CODE=i.SUB_PRODUCT_CODE  and a.TAKAFUL_TYPE=i.TAKAFUL_TYPE  and a.DOCUMENT_TYPE = i.DOCUMENT_TYPE and a.DOCUMENT_NO = i.DOCUMENT_NO and a.DOCUMENT_YEAR = i.DOCUMENT_YEAR and a.RECORD_TYPE = i.RECORD_TYPE and a.BRANCH_ID = i.BRANCH_ID");
                sbQuery.Append("  and a.ISSUE_COUNT = i.ISSUE_COUNT AND a.ENDORSEMENT_NO = i.ENDORSEMENT_NO and a.folio_no=i.folio_no and i.item_no=").Append(model.InsuredId);
            }
            sbQuery.Append(" left join  TK_DOC_HEADER_T b   on a.ORG_ID=b.ORG_ID and a.BRANCH_ID=b.BRANCH_ID and a.PRODUCT_CODE=b.PRODUCT_CODE and a.SUB_PRODUCT_CODE=b.SUB_PRODUCT_CODE  and a.TAKAFUL_TYPE=b.TAKAFUL_TYPE");
            sbQuery.Append(" and a.DOCUMENT_TYPE = b.DOCUMENT_TYPE and a.DOCUMENT_NO = b.DOCUMENT_NO and a.DOCUMENT_YEAR = b.DOCUMENT_YEAR and a.RECORD_TYPE = b.RECORD_TYPE and a.BRANCH_ID = b.BRANCH_ID");
            sbQuery.Append(" and a.ISSUE_COUNT = b.ISSUE_COUNT AND a.ENDORSEMENT_NO = b.ENDORSEMENT_NO  ");
            sbQuery.Append(" left outer join GLAS_SUB_PRODUCT_SETUP_T prod on (prod.ORG_ID=a.ORG_ID AND prod.SUB_PRODUcT_CODE=B.SUB_PRODUCT_CODE)  ");
            sbQuery.Append(" LEFT JOIN GLAS_DOC_MED_DTL_T M ON  a.ORG_ID = m.ORG_ID AND a.BRANCH_ID = m.BRANCH_ID AND a.PRODUCT_CODE = m.PRODUCT_CODE AND a.SUB_PRODUCT_CODE = m.SUB_PRODUCT_CODE");
            sbQuery.Append(" AND a.TAKAFUL_TYPE = m.TAKAFUL_TYPE AND a.DOCUMENT_TYPE = m.DOCUMENT_TYPE  AND a.DOCUMENT_NO = m.DOCUMENT_NO AND a.RECORD_TYPE = m.RECORD_TYPE AND a.DOCUMENT_YEAR = m.DOCUMENT_YEAR  AND a.ENDORSEMENT_NO = m.ENDORSEMENT_NO AND a.ISSUE_COUNT = m.ISSUE_COUNT AND a.APPLICATION_ID = m.APPLICATION_ID");
            sbQuery.Append(" AND a.ITEM_NO = m.ITEM_NO");
            // The relation description follows the member's relation for group health and the
            // insured item's own relation otherwise.
            sbQuery.Append(" left join GLAS_RELATION_SETUP_T rel on rel.org_id=a.org_id and rel.relation_code=   ").Append(model.IsGroupHealth? "i.relation_code" : "a.relation_code");
            sbQuery.Append(" LEFT JOIN GHAS_DOC_PLANS_T p on  a.ORG_ID = p.ORG_ID and a.PLAN_CODE = p.PLAN_CODE and a.BRANCH_ID = p.BRANCH_ID AND a.PRODUCT_CODE = p.PRODUCT_CODE AND a.SUB_PRODUCT_CODE = p.SUB_PRODUCT_CODE and a.TAKAFUL_TYPE=p.TAKAFUL_TYPE AND a.DOCUMENT_TYPE = p.DOCUMENT_TYPE  AND a.DOCUMENT_NO = p.DOCUMENT_NO AND a.RECORD_TYPE = p.RECORD_TYPE AND a.DOCUMENT_YEAR = p.DOCUMENT_YEAR  AND a.ENDORSEMENT_NO = p.ENDORSEMENT_NO AND a.ISSUE_COUNT = p.ISSUE_COUNT AND a.APPLICATION_ID = p.APPLICATION_ID");

            sbQuery.Append(" where a.ORG_ID='" + model.OrgId.ToString() + "' and a.BRANCH_ID=" + model.BranchId.ToString() + " and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ");
            // Group health looks up the employee's item as the main row; other products look up
            // the insured directly.
            if(model.IsGroupHealth)
                sbQuery.Append("and a.ITEM_NO='").Append(model.EmployeeId).Append("'");
            else
                sbQuery.Append("and a.ITEM_NO='").Append(model.InsuredId).Append("'");
            // The endorsement, record type rule and event date window select the policy version in
            // force on the event date; EventDate must be readable as dd/mm/yyyy.
            sbQuery.Append(" and a.ENDORSEMENT_NO=" + model.EndorsmentNo.ToString() + " and nvl(a.ITEM_TYPE,'N')<>'D'  AND b.record_type= case b.endorsement_no when  0 then 'O' else 'P' end and b.MASTER_REF_NO=:POLICY_NO and TRUNC(TO_DATE(:EVENT_DATE,'dd/mm/yyyy')) BETWEEN TRUNC(B.GDH_COMM_DATE) AND TRUNC(B.GDH_EXPIRY_DATE)  ");
            OracleParameter[] queryParams = { new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                new OracleParameter("POLICY_NO", model.PolicyNo),
                new OracleParameter("EVENT_DATE", model.EventDate) };
            DataTable dtInsured = DB.ExecuteQuery(sbQuery.ToString(), queryParams);
            return dtInsured;
        }
        #endregion
        #endregion

        public void CheckMaternityBenefitWithinAYear(ClaimModel model, OracleCommand command)
        {
            // The policy issue count at the event date stands for the policy year; any earlier
            // intimation for the same insured, holder and policy in that issue count that includes
            // a maternity benefit stops the save.
            int issueCount = claimUtilService.GetPolicyIssueCount(model.OrgId, model.BranchId,model.AppId, model.SubProductCode, model.PolicyNo, model.EventDate);
            StringBuilder query = new StringBuilder(" SELECT T.* FROM TK_CLAIM_INTIMATION_T T");
            query.Append("  INNER JOIN TK_CLAIM_BENEFITS_T C ON C.ORG_ID = T.ORG_ID and t.claim_year=c.claim_year and t.sub_product_code=c.sub_product_code");
            query.Append("  AND T.BRANCH_ID = C.BRANCH_ID AND T.SUB_PRODUCT_CODE = C.SUB_PRODUCT_CODE AND T.CLAIM_NO = C.CLAIM_NO AND T.APPLICATION_ID = C.APPLICATION_ID");
            query.Append(" inner join glas_benefit_setup_t B on b.org_id=c.org_id and b.benefit_code=c.benefit_code and b.application_id=c.application_id AND B.IS_MATERNITY='Y' ");
            query.Append("  WHERE T.ORG_ID=:ORG_ID AND T.BRANCH_ID=:BRANCH_ID AND T.APPLICATION_ID=:APPLICATION_ID AND T.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ");
            query.Append("  AND T.POLICY_HOLDER=:POLICY_HOLDER AND T.POLICY_NO=:POLICY_NO AND T.INSURED_ID=:INSURED_ID AND t.ISSUE_COUNT=:ISSUE_COUNT");
            OracleParameter[] queryParams = { new OracleParameter("ORG_ID", model.OrgId),
                 new OracleParameter("BRANCH_ID", model.BranchId),
                    new OracleParameter("APPLICATION_ID", model.AppId),
                    new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                    new OracleParameter("POLICY_HOLDER", model.PolicyHolderId),
                    new OracleParameter("POLICY_NO", model.PolicyNo),
                    new OracleParameter("INSURED_ID", model.InsuredId),
                    new OracleParameter("ISSUE_COUNT", issueCount),
            };
            // The current claim's intimation is not yet inserted when this runs from validation,
            // so it does not count against itself.
            DataTable dt = DB.ExecuteQuery(query.ToString(), queryParams, command);
            if (dt.Rows.Count > 0)
                throw new CustomException("Maternity benefit availed in this year");
        }

        public void CheckDeathBenefit(int org_id, int branch_id, string sub_product_code, string policyHolder, string policyNo, string insuredPerson, OracleCommand command)
        {
            // Finds earlier intimations for the same insured and policy that still have a benefit
            // not cancelled or declined and whose loss type maps to a benefit type flagged as
            // death benefit.
            string query = @"select B.BENEFIT_TYPE_CODE ,C.* from TK_CLAIM_INTIMATION_T T 
 INNER JOIN TK_CLAIM_BENEFITS_T C ON C.ORG_ID = T.ORG_ID and t.claim_year=c.claim_year and t.sub_product_code=c.sub_product_code AND T.BRANCH_ID = C.BRANCH_ID AND T.SUB_PRODUCT_CODE = C.SUB_PRODUCT_CODE AND T.CLAIM_NO = C.CLAIM_NO AND T.APPLICATION_ID = C.APPLICATION_ID and C.CLAIM_BENEFIT_STATUS not in ('C','D')
INNER JOIN GP_LOSS_TYPE_SETUP_T LOSS ON (T.ORG_ID=LOSS.ORG_ID AND T.LOSS_TYPE=LOSS.LOSS_TYPE_CODE AND T.APPLICATION_ID=LOSS.APPLICATION_ID)
INNER JOIN LOSS_TYPE_BENEFIT_TYPE_MAP_T Lb on (loss.ORG_ID=LB.ORG_ID AND LOSS.LOSS_TYPE_CODE=LB.LOSS_TYPE_CODE AND LOSS.APPLICATION_ID=LB.APPLICATION_ID)
iNNER JOIN BENEFIT_TYPE_T B ON B.ORG_ID = LB.ORG_ID AND B.BENEFIT_TYPE_CODE = LB.BENEFIT_NAME AND B.death_benefit = 'Y' AND B.APPLICATION_ID=T.APPLICATION_ID
                        where T.org_id = " + org_id.ToString() + " and T.branch_id = " + branch_id.ToString() + " and T.sub_product_code =:SUB_PRODUCT_CODE AND T.POLICY_NO = :POLICY_NO and INSURED_ID=:INSURED_ID";
            OracleParameter[] queryParams = { new OracleParameter("SUB_PRODUCT_CODE", sub_product_code),
                new OracleParameter("POLICY_NO", policyNo),
                new OracleParameter("INSURED_ID", insuredPerson) };
            DataTable dt = DB.ExecuteQuery(query, queryParams, command);
            // Any such row rejects the claim with a message asking for another benefit.
            if (dt.Rows.Count > 0)
            {
                throw new CustomException("There is already a claim which covered death benefit for this Insured Person. Please choose another benefit to continue.");
            }
        }

        public bool CheckMemberClaimAlreadyExists(int org_id, int branch_id, string sub_product_code, string policyHolder, string policyNo, string insuredPerson,string application_id, OracleCommand command)
        {
            // Returns true when any registration exists for the insured under the policy and
            // application; cancelled registrations also count, since CANCEL_TAG is not checked.
            string query = @"select t.* from claim_registration_t T 
                        where T.org_id = " + org_id.ToString() + " and T.branch_id = " + branch_id.ToString() + " and T.sub_product_code =:SUB_PRODUCT_CODE AND T.POLICY_NO = :POLICY_NO and t.INSURED_ID=:INSURED_ID and t.application_id=:APPLICATION_ID";
            OracleParameter[] queryParams = { new OracleParameter("SUB_PRODUCT_CODE", sub_product_code),
                new OracleParameter("POLICY_NO", policyNo),
                new OracleParameter("INSURED_ID", insuredPerson),
                new OracleParameter("APPLICATION_ID", application_id) };
            DataTable dt = DB.ExecuteQuery(query, queryParams, command);
            return dt.Rows.Count > 0;
        }

        #region GetPolicyInfo
        public ClaimModel GetPolicyInfo(ClaimModel claimModel, OracleCommand command)
        {
            // Looks up the policy header by master reference number; with no ORDER BY, when
            // several versions match, which one is read first is left to the database.
            StringBuilder sbColumns = new StringBuilder("select  ");
            sbColumns.Append(" DOCUMENT_NO,DOCUMENT_YEAR,RECORD_TYPE,PRODUCT_CODE  ");
            sbColumns.Append(" from tk_doc_header_t  ");
            sbColumns.Append(" where master_ref_no=:POLICY_NO  ");
            sbColumns.Append(" and ORG_ID='").Append(claimModel.OrgId).Append("'  ");
            sbColumns.Append(" and BRANCH_ID='").Append(claimModel.BranchId).Append("' ");
            sbColumns.Append(" and SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE  ");
            sbColumns.Append(" AND APPLICATION_ID='").Append(claimModel.AppId).Append("' ");
            OracleParameter[] queryParams = { new OracleParameter("POLICY_NO", claimModel.PolicyNo),
                new OracleParameter("SUB_PRODUCT_CODE", claimModel.SubProductCode) };
            
            DataTable dt = DB.ExecuteQuery(sbColumns.ToString(), queryParams, command);
            if (dt.Rows.Count > 0)
            {
                // Fields are set only when DOCUMENT_NO is present; otherwise the model is returned
                // unchanged.
                if (dt.Rows[0][0] != System.DBNull.Value)
                {
                    claimModel.DocumentNo = dt.Rows[0][0].ToString();
                    claimModel.DocumentYear = dt.Rows[0][1].ToString();
                    claimModel.RecordType = dt.Rows[0][2].ToString();
                    claimModel.MainProductCode = dt.Rows[0][3].ToString();
                }
            }
            return claimModel;
        }
        #endregion

        public DataRowCollection GetClaimRegistrationDetail(ClaimModel model, OracleCommand command = null)
        {
            // Selects one registration's fields for the intimation step, with dates turned to text
            // so CreateClaimIntimation can parse them back.
            StringBuilder query = new StringBuilder("select  ");
            query.Append(" ORG_ID,EMPLOYEE_ID,BRANCH_ID,SUB_PRODUCT_CODE,reporting_time,PROXIMATE_CAUSE,TOTAL_DAYS,CLAIM_NO ");
            query.Append(" ,CLAIM_REGISTRATION_NO,CAUSE_DETAIL,REPORTED_BY,POLICY_HOLDER ");
            query.Append(" ,TO_CHAR(REPORTING_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') AS REPORTING_DATE ");
            query.Append(" ,TO_CHAR(EVENT_DATE, '").Append(DateFormats.DD_MON_YYYY_DASH).Append("') AS EVENT_DATE ");
            query.Append(" , INSURED_NAME_REPORTED, POLICY_NO, LOSS_TYPE, INSURED_ID, LOSS_NATURE ");
            query.Append(" , CAUSE_OF_LOSS, REMARKS ");
            // NVL makes a missing initial claim amount 0, so the Convert.ToInt32 calls on
            // INITIAL_CLAIM_AMOUNT receive a number rather than an empty string.
            query.Append(" ,").Append(DBSyntax.NVL).Append("(INITIAL_CLAIM_AMOUNT,0) INITIAL_CLAIM_AMOUNT ");
            query.Append(" , IS_TRANSFERRED, ");
            query.Append(" TO_CHAR (ADMISSION_DATE, '").Append(DateFormats.DD_MON_YYYY_DASH).Append("') ADMISSION_DATE ");
            query.Append(" ,TO_CHAR (DISCHARGE_DATE, '").Append(DateFormats.DD_MON_YYYY_DASH).Append("') DISCHARGE_DATE ");
            query.Append(" ,TO_CHAR (ISSUE_DATE, '").Append(DateFormats.DD_MON_YYYY_DASH).Append("') ISSUE_DATE, ");
            query.Append(" TO_CHAR(LAST_ACTIVE_AT_WORK_DATE, '").Append(DateFormats.DD_MM_YYYY).Append("') LAST_ACTIVE_AT_WORK_DATE ");
            query.Append(" , TO_CHAR(LAST_SALARY_PAID_DATE, '").Append(DateFormats.DD_MM_YYYY).Append("') LAST_SALARY_PAID_DATE ");
            query.Append(" , EVENT_PLACE, ");
            query.Append(" CLAIM_INTIMATION_NM, REPORTED_MOB_NM, EVENT_COUNTRY,EVENT_STATE,REPORTED_CNIC,CLAIM_PAYMENT_TYPE,DISTRICT ");
            query.Append(" , REPORTED_EMAIL, REPORTED_RELATION,FAX_NO, APPLICATION_ID, ENDORSEMENT_NO,HOSPITAL_TYPE,PANEL_HOSPITAL ");
            query.Append(" ,NON_PANEL_HOSPITAL  ");
            query.Append(" from CLAIM_REGISTRATION_T  ");
            query.Append(" where  ");
            query.Append(" CLAIM_NO=:CLAIM_NO  ");
            query.Append(" and ORG_ID=").Append(model.OrgId).Append("  ");
            query.Append(" and BRANCH_ID=").Append(model.BranchId).Append("  ");
            query.Append(" and SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE  ");
            query.Append(" and Application_id=").Append(model.AppId).Append("  ");
            query.Append(" AND CLAIM_YEAR=:CLAIM_YEAR");
            OracleParameter[] queryParams = { new OracleParameter("CLAIM_NO", model.ClaimNo),
                new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                new OracleParameter("CLAIM_YEAR", model.CLAIM_YEAR) };
            // Only the Rows collection is returned; callers iterate it directly.
            DataRowCollection claimRegistrationRows = DB.ExecuteQuery(query.ToString(), queryParams, command).Rows;
            return claimRegistrationRows;
        }

        public void SaveClaimBenefit(ClaimModel model, string claimIntimationNumber, OracleCommand command)
        {
            // The rounding digits come from the sub product, so SubProductCode must be numeric
            // text for Convert.ToInt32.
            int rounding = claimUtilService.GetClaimAmountRounding(model.OrgId,  Convert.ToInt32(model.SubProductCode), model.AppId);
            
            // Each selected benefit produces one claim benefit row, an outstanding reserve, an
            // optional retakaful split and a claim matrix event.
            foreach (BenefitModel row in model.SelectedBenefitList)
            {
                // benefitSA starts at 0 for each benefit, so a benefit with no breakup row is
                // priced on a sum insured of 0.
                double benefitSA = 0;
                model.BENEFIT_CODE = row.BENEFIT_CODE;
                DataTable dtBreakUp = claimUtilService.GetClaimBreakUp(model);

                if (dtBreakUp.Rows.Count > 0)
                {
                    if (dtBreakUp.Rows[0]["APPROVED_SA"] != System.DBNull.Value)
                        benefitSA += Convert.ToDouble(dtBreakUp.Rows[0]["APPROVED_SA"].ToString());

                    // Retention and quota share figures are overwritten only when the breakup has
                    // a value, so otherwise an earlier benefit's figures stay on the model.
                    if (dtBreakUp.Rows[0]["RETENTION_SA"] != System.DBNull.Value)
                        model.RETENTION_SA = Convert.ToDouble(dtBreakUp.Rows[0]["RETENTION_SA"].ToString());

                    if (dtBreakUp.Rows[0]["QUOTA_SHARE_SA"] != System.DBNull.Value)
                        model.QUOTA_SHARE_SA = Convert.ToDouble(dtBreakUp.Rows[0]["QUOTA_SHARE_SA"].ToString());
                }
                // Total days are copied to the benefit so GetTTDCalculatedAmount can read them
                // from the benefit alone.
                row.TotalDays = model.TotalDays;
                model.SumInsuredAmount = RoundingExtensions.Round(benefitSA,rounding);
                
                // Fetches the insured's benefit row under the policy version in force on the event
                // date, with its treaty, TTD flag, payment basis and the monthly maximum picked by
                // the same SUM_INSURED_BASIS rules as GetBenefitDetail.
                StringBuilder sbQuery = new StringBuilder(@"select ir.REINSURER_CODE,  DB.TREATY_TYPE,DB.TREATY_DETAIL_CODE,B.ttda_flag,a.RETENTION_SA,a.QUOTA_SHARE_SA,nvl(a.sum_assured,0)sum_assured,case when db.SUM_INSURED_BASIS='5' then CAT.MONTHLY_MAX_AMOUNT when (db.sum_insured_basis='2' or db.sum_insured_basis='1'  or db.sum_insured_basis='6'  or db.sum_insured_basis='3') then db.MONTHLY_MAX_AMOUNT  when db.SUM_INSURED_BASIS='7' THEN SALARY_CAT.MONTHLY_MAX_AMOUNT when db.SUM_INSURED_BASIS='4' THEN SALARY_CAT.MONTHLY_MAX_AMOUNT     end as monthly_max_amount,b.PAYMENT_BASIS from GLAS_DOC_INSURED_BENEFIT_T a
                inner join tk_doc_header_t tk ON a.org_id=tk.org_id and a.branch_id=tk.branch_id and a.sub_product_code=tk.sub_product_code and a.application_id=tk.application_id AND tk.takaful_type = a.takaful_type  
                 and a.document_no=tk.document_no and tk.endorsement_no=a.endorsement_no and a.document_year=tk.document_year and a.record_type=tk.record_type  and a.issue_count=tk.issue_count  AND trunc(to_date(:EVENT_DATE,'dd/mm/yyyy')) between trunc(tk.GDH_COMM_DATE) AND TRUNC(tk.GDH_EXPIRY_DATE)                " +
"LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T b on" +
"( A.ORG_ID = b.ORG_ID  and a.BENEFIT_CODE=b.BENEFIT_CODE AND A.APPLICATION_ID = b.APPLICATION_ID)" +
"LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T p on (a.ORG_ID=P.ORG_ID AND p.BRANCH_ID = a.BRANCH_ID AND p.product_code = a.product_code" +
"                AND p.sub_product_code = a.sub_product_code AND p.takaful_type = a.takaful_type AND P.document_type = a.document_type AND p.record_type = a.record_type" +
"                AND p.document_no = a.document_no AND p.document_year = a.document_year AND p.issue_count = a.issue_count AND p.endorsement_no = a.endorsement_no" +
"                AND p.application_id = a.application_id AND P.ITEM_NO = a.ITEM_NO)" +
"                left join GLAS_DOC_BENEFIT_T db on db.org_id=p.org_id and db.branch_id=p.branch_id and db.sub_product_code=p.sub_product_code and db.takaful_type=p.takaful_type and db.document_type=p.document_type  " +
"                 and db.record_type=p.record_type and db.document_no=p.document_no and db.document_year=p.document_year and db.issue_count=p.issue_count and db.endorsement_no=p.endorsement_no and db.application_id=p.application_id  " +
"                and db.benefit_code=b.benefit_code" +
"                left join GLAS_TREATY_DTL_SETUP_T tr on db.org_id=tr.org_id and db.TREATY_DETAIL_CODE=tr.TREATY_DETAIL_CODE and db.treaty_type=tr.treaty_type and db.application_id=tr.application_id" +
"                left join GLAS_TREATY_INSU_POOL_MAP_T ir on tr.org_id=ir.org_id and tr.treaty_code=ir.treaty_code and tr.treaty_detail_code=ir.treaty_detail_code and tr.treaty_detail_code=ir.treaty_detail_code                " +
"                LEFT OUTER JOIN GLAS_DOC_BENEFIT_CAT_T cat on (a.ORG_ID=cat.ORG_ID AND a.BRANCH_ID = cat.BRANCH_ID AND cat.product_code = a.product_code" +
"                AND cat.sub_product_code = a.sub_product_code AND cat.takaful_type = a.takaful_type AND cat.document_type = a.document_type AND cat.record_type = a.record_type" +
"                 AND cat.document_no = a.document_no AND cat.document_year = a.document_year AND cat.issue_count = a.issue_count AND cat.endorsement_no = a.endorsement_no  " +
"                 AND cat.application_id = a.application_id AND cat.BENEFIT_CODE=a.BENEFIT_CODE AND cat.CATEGORY_CODE = P.CATEGORY_CODE) " +
"            LEFT OUTER JOIN GLAS_DOC_BENEFIT_CAT_SALARY_T salary_cat on (a.ORG_ID=salary_cat.ORG_ID AND salary_cat.BRANCH_ID = a.BRANCH_ID AND salary_cat.product_code = a.product_code" +
"            AND salary_cat.sub_product_code = a.sub_product_code AND salary_cat.takaful_type = a.takaful_type AND salary_cat.document_type = a.document_type AND salary_cat.record_type = a.record_type" +
"            AND salary_cat.document_no = a.document_no AND salary_cat.document_year = a.document_year AND salary_cat.issue_count = a.issue_count AND salary_cat.endorsement_no = a.endorsement_no" +
"            AND salary_cat.application_id = a.application_id AND salary_cat.BENEFIT_CODE=a.BENEFIT_CODE" +
"            AND  P.SALARY>=SALARY_CAT.MIN_SALARY AND P.SALARY<=SALARY_CAT.MAX_SALARY" +
"            AND P.CATEGORY_CODE=salary_cat.CATEGORY_CODE)" +
"            LEFT OUTER JOIN GLAS_DOC_BENEFIT_CAT_SALARY_T salary_slab on (a.ORG_ID=salary_slab.ORG_ID AND salary_slab.BRANCH_ID = a.BRANCH_ID AND salary_slab.product_code = a.product_code" +
"            AND salary_slab.sub_product_code = a.sub_product_code AND salary_slab.takaful_type = a.takaful_type AND salary_slab.document_type = a.document_type AND salary_slab.record_type = a.record_type" +
"            AND salary_slab.document_no = a.document_no AND salary_slab.document_year = a.document_year AND salary_slab.issue_count = a.issue_count AND salary_slab.endorsement_no = a.endorsement_no" +
"            AND salary_slab.application_id = a.application_id AND salary_slab.BENEFIT_CODE=a.BENEFIT_CODE" +
"            AND  P.SALARY>=salary_slab.MIN_SALARY AND P.SALARY<=salary_slab.MAX_SALARY)");

                // The filter ties the benefit row to this insured, document and endorsement, with
                // endorsement 0 needing record type 'O' and others 'P'.
                sbQuery.Append("WHERE a.benefit_code='" + row.BENEFIT_CODE.ToString() + @"' and a.ORG_ID=" + model.OrgId.ToString() + " AND a.BRANCH_ID =" + model.BranchId.ToString() + " AND a.ITEM_NO='" + model.InsuredId.ToString() + "' AND a.DOCUMENT_TYPE='P' AND a.DOCUMENT_NO=:DOCUMENT_NO AND a.DOCUMENT_YEAR=:DOCUMENT_YEAR AND a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE AND a.ENDORSEMENT_NO = " + model.EndorsmentNo.ToString() + " and a.record_type = case A.endorsement_no when  0 then 'O' else 'P' end ");
                OracleParameter[] benefitParams = { new OracleParameter("EVENT_DATE", model.EventDate),
                    new OracleParameter("DOCUMENT_NO", model.DocumentNo),
                    new OracleParameter("DOCUMENT_YEAR", model.DocumentYear),
                    new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode) };

                DataTable dtInsuredBenefits = DB.ExecuteQuery(sbQuery.ToString(), benefitParams, command);

                // Without a benefit row the claim amount stays 0; with one, the order is manual
                // amount, then TTD calculation, then a scheme percentage, then the full sum
                // insured.
                double sumAssured = 0;

                if (dtInsuredBenefits.Rows.Count > 0)
                {
                    if (dtInsuredBenefits.Rows[0]["MONTHLY_MAX_AMOUNT"] != System.DBNull.Value)
                    {
                        // The monthly maximum is stored on the benefit before the TTD branch runs,
                        // because that calculation reads it.
                        row.MonthlyMaxAmount = Convert.ToDouble(dtInsuredBenefits.Rows[0]["MONTHLY_MAX_AMOUNT"].ToString());
                    }
                    // A manual tag of 'M' uses the amount the user entered, ignoring the policy
                    // amounts.
                    if (row.MANUAL_TAG == "M")
                    {
                        sumAssured = row.INITIAL_CLAIM_AMOUNT;
                    }
                    else if (dtInsuredBenefits.Rows[0]["TTDA_FLAG"] != System.DBNull.Value && dtInsuredBenefits.Rows[0]["TTDA_FLAG"].ToString() == "Y")
                    {
                        // TTD benefits pay per day from the monthly maximum, and the result is
                        // rounded again to the sub product's digits.
                        sumAssured = RoundingExtensions.Round(GetTTDCalculatedAmount(row),rounding); // Super class BenefitModel has required paarameter for TTD
                    }
                    else if (dtInsuredBenefits.Rows[0]["PAYMENT_BASIS"] != System.DBNull.Value && dtInsuredBenefits.Rows[0]["PAYMENT_BASIS"].ToString() == "SB")
                    {
                        // Scheme-based benefits pay a percentage of the sum insured: 25 percent of
                        // 400000 gives 100000.
                        sumAssured = RoundingExtensions.Round((Convert.ToDouble(row.PERCENTAGE) * model.SumInsuredAmount / 100).Value, rounding);
                    }
                    else
                    {
                        sumAssured = RoundingExtensions.Round(Convert.ToDouble(model.SumInsuredAmount), rounding);
                    }
                }

                // Retention and quota share are split in proportion to the sum insured: claim
                // 100000 on a sum insured of 400000 with retention 300000 and quota 100000 gives
                // 75000 and 25000. A sum insured of 0 makes both doubles NaN or infinite.
                double retentionAmount =RoundingExtensions.Round((sumAssured * Convert.ToDouble(model.RETENTION_SA)) / Convert.ToDouble(model.SumInsuredAmount),rounding);
                double quotaShareAmount =RoundingExtensions.Round((sumAssured * Convert.ToDouble(model.QUOTA_SHARE_SA)) / Convert.ToDouble(model.SumInsuredAmount), rounding);
                // The excess is what remains after retention and quota share, rounded to whole
                // units; in the example above it is 0.
                double excessAmount = RoundingExtensions.Round(sumAssured - retentionAmount - quotaShareAmount,0);



                // CLAIM_AMOUNT and INTIMATION_AMOUNT both start at the computed amount, and the
                // retention and quota figures are written to both their claim and intimation
                // columns.
                StringBuilder query = new StringBuilder("insert into TK_CLAIM_BENEFITS_T(ORG_ID");
                query.Append(",BRANCH_ID");
                query.Append(",SUB_PRODUCT_CODE");
                query.Append(",CLAIM_NO,claim_year");
                query.Append(",BENEFIT_CODE");
                query.Append(",CLAIM_AMOUNT,INTIMATION_AMOUNT,RETENTION_CLAIM_AMOUNT,QUOTA_SHARE_AMOUNT,EXCESS_AMOUNT,RETENTION_INTIMATION_AMOUNT,QUOTA_INTIMATION_AMOUNT");
                query.Append(",APPLICATION_ID");
                query.Append(",SUM_INSURED,CLAIM_BENEFIT_STATUS");
                query.Append(",CREATION_DATE");
                query.Append(",CREATED_BY,TREATY_CODE,MANUAL_TAG) ");
                query.Append("values(" + model.OrgId);
                query.Append(",'" + model.BranchId + "'");
                query.Append(",:SUB_PRODUCT_CODE");
                query.Append(",:CLAIM_NO,:CLAIM_YEAR");
                query.Append("," + row.BENEFIT_CODE);
                query.Append("," + sumAssured + "," + sumAssured + "," + retentionAmount);
                query.Append("," + quotaShareAmount + "," + excessAmount + "," + retentionAmount + "," + quotaShareAmount);
                query.Append("," + model.AppId);
                query.Append("," + model.SumInsuredAmount);
                query.Append(",'P'," + DBSyntax.GetSysdateSyntax());
                query.Append(",:CREATED_BY");
                query.Append(",:TREATY_CODE");
                query.Append(",:MANUAL_TAG)");
                // With no benefit row the treaty code is stored as an empty string.
                OracleParameter[] insertParams = { new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                    new OracleParameter("CLAIM_NO", claimIntimationNumber),
                    new OracleParameter("CLAIM_YEAR", model.CLAIM_YEAR),
                    new OracleParameter("CREATED_BY", UserGlobals.GetUserName()),
                    new OracleParameter("TREATY_CODE", dtInsuredBenefits.Rows.Count > 0 ? dtInsuredBenefits.Rows[0]["TREATY_DETAIL_CODE"].ToString() : String.Empty),
                    new OracleParameter("MANUAL_TAG", row.MANUAL_TAG) };
                // The new intimation number is set on the model before SaveOSReserve, which reads
                // the model.
                model.ClaimNo = claimIntimationNumber;
                //Save OsReserve
                claimUtilService.SaveOSReserve(model,command);
                
                DB.ExecuteDML(query.ToString(), insertParams, command);
                // Retakaful rows are written only when both the quota share sum insured and the
                // computed quota amount are non-zero; with a non-zero sum insured, a non-zero
                // amount requires a benefit row, so Rows[0] exists.
                if (model.QUOTA_SHARE_SA != 0 && quotaShareAmount!=0)
                    SaveRetakaful(model, row.BENEFIT_CODE, dtInsuredBenefits.Rows[0]["TREATY_DETAIL_CODE"].ToString(), quotaShareAmount, command);
                // CallClaimMatrix gets the model with this benefit's code and the new claim number
                // for the intimation event.
                model.BENEFIT_CODE = row.BENEFIT_CODE;
                //call claim event onSave
                claimUtilService.CallClaimMatrix(model, ProjectGlobalValues.CLAIM_EVENT_INTIMATION, command);
            }
        }

        public void SaveGHClaimBenefit(ClaimModel model, string claimIntimationNumber, OracleCommand command)
        {
            foreach (BenefitModel row in model.SelectedBenefitList)
            {
                // Group health amounts are whole numbers read from the insured's plan benefit
                // whose gh_benefit_code matches the selected benefit.
                int sumAssured = 0;
                DataTable dtBenefits = new DataTable();
                // The policy benefit row is matched through the insured's plan code, and the
                // insured benefit row through gh_benefit_code and item number.
                StringBuilder sbInsuredBenefits = new StringBuilder("select distinct ben.*,nvl(I.sum_assured,0)SUM_ASSURED from tk_doc_header_t  a left outer join GLAS_DOC_INSURED_ITEMS_T ii on (a.ORG_ID = ii.ORG_ID and a.BRANCH_ID = ii.BRANCH_ID and\r\n                a.PRODUCT_CODE = ii.PRODUCT_CODE\r\n                and a.SUB_PRODUCT_CODE = ii.SUB_PRODUCT_CODE and a.TAKAFUL_TYPE = ii.TAKAFUL_TYPE and a.DOCUMENT_TYPE = ii.DOCUMENT_TYPE \r\n                and a.RECORD_TYPE = ii.RECORD_TYPE and a.DOCUMENT_YEAR = ii.DOCUMENT_YEAR and a.ISSUE_COUNT = ii.ISSUE_COUNT \r\n                and a.ENDORSEMENT_NO = ii.ENDORSEMENT_NO and a.APPLICATION_ID = ii.APPLICATION_ID and a.DOCUMENT_NO = ii.DOCUMENT_NO)" +
                    "                LEFT OUTER JOIN GHAS_DOC_BENEFIT_T ben on  a.ORG_ID = ben.ORG_ID and a.BRANCH_ID = ben.BRANCH_ID and " +
                    "                a.PRODUCT_CODE = ben.PRODUCT_CODE and a.SUB_PRODUCT_CODE = ben.SUB_PRODUCT_CODE and a.TAKAFUL_TYPE = ben.TAKAFUL_TYPE and " +
                    "                a.DOCUMENT_TYPE = ben.DOCUMENT_TYPE and a.RECORD_TYPE = ben.RECORD_TYPE and a.DOCUMENT_YEAR = ben.DOCUMENT_YEAR and " +
                    "                a.ISSUE_COUNT = ben.ISSUE_COUNT and a.ENDORSEMENT_NO = ben.ENDORSEMENT_NO and a.APPLICATION_ID = ben.APPLICATION_ID " +
                    "                and a.DOCUMENT_NO = ben.DOCUMENT_NO and ben.plan_code=ii.plan_code" +
                    "                LEFT OUTER JOIN glas_doc_insured_benefit_t i on ( ben.ORG_ID = i.ORG_ID and ben.BRANCH_ID = i.BRANCH_ID and ben.PRODUCT_CODE = i.PRODUCT_CODE" +
                    "                and ben.SUB_PRODUCT_CODE = i.SUB_PRODUCT_CODE and ben.TAKAFUL_TYPE = i.TAKAFUL_TYPE and ben.DOCUMENT_TYPE = i.DOCUMENT_TYPE " +
                    "                and ben.RECORD_TYPE = i.RECORD_TYPE and ben.DOCUMENT_YEAR = i.DOCUMENT_YEAR and ben.ISSUE_COUNT = i.ISSUE_COUNT " +
                    "                and ben.ENDORSEMENT_NO = i.ENDORSEMENT_NO and ben.APPLICATION_ID = i.APPLICATION_ID and ben.DOCUMENT_NO = i.DOCUMENT_NO" +
                    "                AND ben.gh_benefit_code = i.benefit_code and i.item_no=ii.item_no) ");
                sbInsuredBenefits.Append(string.Format(" WHERE  a.org_id ={0} AND a.master_ref_no =:POLICY_NO AND a.application_id ={1}  AND a.endorsement_no ={2} ", model.OrgId, model.AppId, model.EndorsmentNo));
                sbInsuredBenefits.Append(string.Format(" AND ii.ITEM_NO={0}  and a.record_type = case A.endorsement_no when  0 then 'O' else 'P' end and ben.gh_benefit_code={1}", model.InsuredId,row.BENEFIT_CODE));

                dtBenefits = DB.ExecuteQuery(sbInsuredBenefits.ToString(), new OracleParameter[] { new OracleParameter("POLICY_NO", model.PolicyNo) }, command);
                // Only the first matching row's sum assured is used; with no match, the sum
                // insured stays 0.
                if (dtBenefits.Rows.Count > 0)
                {
                    if (dtBenefits.Rows[0]["SUM_ASSURED"] != System.DBNull.Value)
                        sumAssured += Convert.ToInt32(dtBenefits.Rows[0]["SUM_ASSURED"].ToString());
                }

                model.SumInsuredAmount = sumAssured;

                double actualClaim = 0;

                // A NaN initial amount means none was entered, so the claim takes the full sum
                // insured: with NaN and a sum insured of 50000, the claim is 50000.
                if (!double.IsNaN(row.INITIAL_CLAIM_AMOUNT))
                    actualClaim = row.INITIAL_CLAIM_AMOUNT;
                else
                    actualClaim = Convert.ToDouble(model.SumInsuredAmount);

                {
                    // Group health rows carry no retention, quota share, treaty or manual tag
                    // columns, and this method writes no reserve or matrix event.
                    StringBuilder query = new StringBuilder("insert into TK_CLAIM_BENEFITS_T(ORG_ID");
                    query.Append(",BRANCH_ID");
                    query.Append(",SUB_PRODUCT_CODE");
                    query.Append(",CLAIM_NO,claim_year");
                    query.Append(",BENEFIT_CODE");
                    query.Append(",CLAIM_AMOUNT,INTIMATION_AMOUNT");
                    query.Append(",APPLICATION_ID");
                    query.Append(",SUM_INSURED,CLAIM_BENEFIT_STATUS");
                    query.Append(",CREATION_DATE");
                    query.Append(",CREATED_BY) ");
                    query.Append("values(" + model.OrgId);
                    query.Append(",'" + model.BranchId + "'");
                    query.Append(",:SUB_PRODUCT_CODE");
                    query.Append(",:CLAIM_NO,:CLAIM_YEAR");
                    query.Append("," + row.BENEFIT_CODE);
                    query.Append("," + actualClaim + "," + actualClaim);
                    query.Append("," + model.AppId);
                    query.Append("," + model.SumInsuredAmount);
                    query.Append(",'P'," + DBSyntax.GetSysdateSyntax());
                    query.Append(",:CREATED_BY)");
                    OracleParameter[] insertParams = { new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                        new OracleParameter("CLAIM_NO", claimIntimationNumber),
                        new OracleParameter("CLAIM_YEAR", model.CLAIM_YEAR),
                        new OracleParameter("CREATED_BY", UserGlobals.GetUserName()) };
                    // The model's claim number is set to the new intimation number for the
                    // caller's later use.
                    model.ClaimNo = claimIntimationNumber;

                    DB.ExecuteDML(query.ToString(), insertParams, command);
                }
            }
        }

        public void SaveRetakaful(ClaimModel model, int BenefitCode, string Treaty_code, double QuotaShareAmount, OracleCommand command)
        {
            // Reads the pool members of the treaty detail and writes one retakaful row per member.
            StringBuilder sbQuery=new StringBuilder("SELECT A.* FROM GLAS_TREATY_INSU_POOL_MAP_T A ");
            sbQuery.Append("WHERE A.ORG_ID =").Append(model.OrgId).Append(" AND A.TREATY_DETAIL_CODE = :TREATY_DETAIL_CODE");
            DataTable dt =DB.ExecuteQuery(sbQuery.ToString(), new OracleParameter[] { new OracleParameter("TREATY_DETAIL_CODE", Treaty_code) });
                foreach (DataRow row in dt.Rows)
                {
                 // Each row stores the member's POOL_SHARE as RI_SHARE and the whole
                 // QuotaShareAmount as RI_CLAIM_AMOUNT.
                 sbQuery = new StringBuilder("INSERT INTO claim_retakaful_t (ORG_ID,BRANCH_ID,SUB_PRODUCT_CODE,CLAIM_NO,BENEFIT_CODE,APPLICATION_ID,TREATY_CODE,RETAKAFUL_CODE,CREATED_BY,CREATION_DATE,CLAIM_YEAR,RI_SHARE,RI_CLAIM_AMOUNT) VALUES(");
                 sbQuery.Append(model.OrgId).Append(",").Append(model.BranchId).Append(",:SUB_PRODUCT_CODE,:CLAIM_NO,");
                 sbQuery.Append(BenefitCode).Append(",").Append(model.AppId).Append(",:TREATY_CODE,:RETAKAFUL_CODE,:CREATED_BY,");
                 sbQuery.Append(DBSyntax.GetSysdateSyntax()).Append(",:CLAIM_YEAR,:RI_SHARE,").Append(QuotaShareAmount).Append(")");
                 OracleParameter[] insertParams = { new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                     new OracleParameter("CLAIM_NO", model.ClaimNo),
                     new OracleParameter("TREATY_CODE", Treaty_code),
                     new OracleParameter("RETAKAFUL_CODE", row["REINSURER_CODE"].ToString()),
                     new OracleParameter("CREATED_BY", UserGlobals.GetUserName()),
                     new OracleParameter("CLAIM_YEAR", model.CLAIM_YEAR),
                     new OracleParameter("RI_SHARE", row["POOL_SHARE"].ToString()) };
                 DB.ExecuteDML(sbQuery.ToString(), insertParams, command);
                }
        }

        public double GetTTDCalculatedAmount(BenefitModel model)
        {
            double sumAssured;

            // A missing day count stops the save with a message pointing at the admission and
            // discharge dates.
            if (model.TotalDays == null)
            {
                throw new CustomException("Total days not found. Please check Admission date and Discharge date.");
            }
            // The monthly maximum is converted to a daily rate over 365 days: 36500 a month gives
            // 1200 a day, so 10 days pay 12000.
            double dailyMaxAmount = model.MonthlyMaxAmount * 12 / 365;
            sumAssured = Convert.ToDouble(dailyMaxAmount * model.TotalDays);

            // Rounded to three decimals here; SaveClaimBenefit rounds again to the sub product's
            // digits.
            return RoundingExtensions.Round(sumAssured,3);
        }

        #region Update Calim Registration Status
        public void UpdateClaimRegistrationStatus(string claimRegistrationNumber, string claimReferenceNm, ClaimModel model, OracleCommand command)
        {
            // These values form the key of the registration row to update.
            List<OracleParameter> columns = new List<OracleParameter>();
            columns.Add(new OracleParameter("ORG_ID", model.OrgId));
            columns.Add(new OracleParameter("BRANCH_ID", model.BranchId));
            columns.Add(new OracleParameter("CLAIM_YEAR", model.CLAIM_YEAR));
            columns.Add(new OracleParameter("APPLICATION_ID", model.AppId));
            columns.Add(new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode));
            columns.Add(new OracleParameter("CLAIM_REGISTRATION_NO", claimRegistrationNumber));

            // These values are written: transferred flag 'Y', the new intimation reference, and
            // who changed it and when.
            List<OracleParameter> updateColumns = new List<OracleParameter>();
            updateColumns.Add(new OracleParameter("IS_TRANSFERRED", "Y"));
            updateColumns.Add(new OracleParameter("CLAIM_INTIMATION_NM", claimReferenceNm));
            updateColumns.Add(new OracleParameter("LAST_UPDATED_BY", FenleRex.BelvaVia.Utils.UserGlobals.GetUserName()));
            updateColumns.Add(new OracleParameter("LAST_UPDATE_DATE", DBSyntax.GetSysdateObject(command)));

            // The update runs through the caller's command, so it belongs to SaveClaimIntimation's
            // transaction.
            DB.UpdateRecord("CLAIM_REGISTRATION_T", updateColumns.ToArray(), columns.ToArray(), command);
        }
        #endregion

        public void DeleteClaimRequestBenefits(ClaimModel claimModel)
        {
            TransactionHandler txnHandler = new TransactionHandler();
            TransactionHandler.TransactionBody myTxnBody = new TransactionHandler.TransactionBody(delegate(OracleCommand command)
            {
                // Removes every saved request benefit for the claim key in its own transaction;
                // the application filter uses claimModel.APPLICATION_ID, not AppId.
                string query = "delete from TK_CLAIM_REQUEST_BENEFITS_T where org_id='" + claimModel.OrgId.ToString() + "' and branch_id='" + claimModel.BranchId.ToString() + "' and sub_product_code=:SUB_PRODUCT_CODE ";
                query += " and claim_no=:CLAIM_NO and application_id=:APPLICATION_ID AND CLAIM_YEAR=:CLAIM_YEAR";
                OracleParameter[] queryParams = { new OracleParameter("SUB_PRODUCT_CODE", claimModel.SubProductCode),
                    new OracleParameter("CLAIM_NO", claimModel.ClaimNo),
                    new OracleParameter("APPLICATION_ID", claimModel.APPLICATION_ID),
                    new OracleParameter("CLAIM_YEAR", claimModel.CLAIM_YEAR) };

                DB.ExecuteDML(query, queryParams, command);
            });
            txnHandler.ExecuteTransaction(myTxnBody);
        }

        public void DeleteClaimRequestRequiredDocuments(ClaimModel claimModel)
        {
            TransactionHandler txnHandler = new TransactionHandler();
            TransactionHandler.TransactionBody myTxnBody = new TransactionHandler.TransactionBody(delegate(OracleCommand command)
            {
                // Removes every registration-stage required document for the claim key in its own
                // transaction, keyed the same way.
                string query = "delete from TK_CLAIM_REGIS_DOCUMENTS_T where org_id='" + claimModel.OrgId.ToString() + "' and branch_id='" + claimModel.BranchId.ToString() + "' and sub_product_code=:SUB_PRODUCT_CODE ";
                query += " and claim_no=:CLAIM_NO and application_id=:APPLICATION_ID AND CLAIM_YEAR=:CLAIM_YEAR";
                OracleParameter[] queryParams = { new OracleParameter("SUB_PRODUCT_CODE", claimModel.SubProductCode),
                    new OracleParameter("CLAIM_NO", claimModel.ClaimNo),
                    new OracleParameter("APPLICATION_ID", claimModel.APPLICATION_ID),
                    new OracleParameter("CLAIM_YEAR", claimModel.CLAIM_YEAR) };
                DB.ExecuteDML(query, queryParams, command);
            });
            txnHandler.ExecuteTransaction(myTxnBody);
        }


        public DataTable CustomQueryRegRequiredDocuments(ClaimModel model)
        {
            // Lists registration-stage documents with a status description from the 'REQUIRED
            // DOCUMENT STATUS' setup; the inner join through the registration's loss type drops
            // documents not mapped to that loss type.
            StringBuilder columns = new StringBuilder("select ROW_NUMBER() over (order by a.ATTACHMENT_CODE asc) AS SR_NO,BG.DESCRIPTION AS DOC_STATUS,to_char(A.RECEIVE_DATE,'" + DateFormats.DD_MM_YYYY  + "') as RECEIVE_DATE,to_char(A.CREATION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') as REQUEST_DATE,to_char(A.RECEIVE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') as RECEIVE_DATE_FORMATTED,A.*,D.REQUIRED_DOCUMENT from TK_CLAIM_REGIS_DOCUMENTS_T A\r\n            left outer join GEN_PARAM_SETUPHD_T AG on AG.ORG_ID = A.org_id   AND AG.APPLICATION_ID = A.APPLICATION_ID and AG.SETUP_NAME = 'REQUIRED DOCUMENT STATUS'\r\n            left outer join GEN_PARAM_SETUP_DTL_T BG on AG.ORG_ID = BG.ORG_ID and  AG.SETUP_ID = BG.SETUP_ID AND AG.APPLICATION_ID = BG.APPLICATION_ID and BG.ABBREVIATION = A.STATUS\r\n\r\n             INNER JOIN CLAIM_REGISTRATION_T C ON A.ORG_ID = C.ORG_ID AND A.BRANCH_ID = C.BRANCH_ID AND A.SUB_PRODUCT_CODE = C.SUB_PRODUCT_CODE AND A.APPLICATION_ID = C.APPLICATION_ID AND A.CLAIM_NO = C.CLAIM_NO and a.claim_year=c.claim_year\r\n            INNER JOIN LT_DOCUMENT_REQUIREMENT_MAP_T D ON A.ORG_ID = D.ORG_ID AND A.ATTACHMENT_CODE = D.DOC_REQUIREMENT_CODE AND D.LOSS_TYPE_CODE = C.LOSS_TYPE\r\n             WHERE A.ORG_ID=" + model.OrgId.ToString() + " AND A.APPLICATION_ID=" + model.AppId.ToString() +" AND A.CLAIM_NO=:CLAIM_NO and a.claim_year=:CLAIM_YEAR");
            columns.Append(" and a.BRANCH_ID=").Append(model.BranchId).Append(" and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE");
            // Claim number, year and sub product are bound; the other keys are in the text.
            OracleParameter[] queryParams = { new OracleParameter("CLAIM_NO", model.ClaimNo),
                new OracleParameter("CLAIM_YEAR", model.CLAIM_YEAR),
                new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode) };
            DataTable dt = DB.ExecuteQuery(columns.ToString(), queryParams);
            return dt;
        }

        public void SaveClaimRequestBenefits(ClaimModel claimModel)
        {
            TransactionHandler txnHandler = new TransactionHandler();
            TransactionHandler.TransactionBody myTxnBody = new TransactionHandler.TransactionBody(delegate(OracleCommand command)
            {
                // An empty claim number saves nothing.
                if (!string.IsNullOrEmpty(claimModel.ClaimNo))
                {
                    DataRowCollection claimRegistrationRows = GetClaimRegistrationDetail(claimModel);
                    foreach (DataRow row in claimRegistrationRows)
                    {
                        ClaimIntimationDataModel model = new ClaimIntimationDataModel();

                        model.OrgId = Convert.ToInt32(row["ORG_ID"].ToString());
                        model.BranchId = Convert.ToInt32(row["BRANCH_ID"].ToString());
                        model.SubProductCode = row["SUB_PRODUCT_CODE"].ToString();
                        model.AppId = row["APPLICATION_ID"].ToString().ToInt32();
                        // The claim model takes the registration's keys so the delete and inserts
                        // below use them.
                        claimModel.SubProductCode = row["SUB_PRODUCT_CODE"].ToString();
                        claimModel.OrgId = Convert.ToInt32(row["ORG_ID"].ToString());
                        claimModel.BranchId = Convert.ToInt32(row["BRANCH_ID"].ToString());
                        claimModel.InitialClaimAmount = Convert.ToInt32(row["INITIAL_CLAIM_AMOUNT"].ToString());
                        claimModel.AppId = Convert.ToInt32(row["APPLICATION_ID"].ToString());
                        // All saved request benefits for the claim are deleted first, so the
                        // inserts below replace the list rather than add to it.
                        string query = "delete from TK_CLAIM_REQUEST_BENEFITS_T where org_id='" + claimModel.OrgId.ToString() + "' and branch_id='" + claimModel.BranchId.ToString() + "' and sub_product_code=:SUB_PRODUCT_CODE ";
                        query += " and claim_no=:CLAIM_NO and application_id='" + model.AppId.ToString() + "' AND CLAIM_YEAR=:CLAIM_YEAR";
                        OracleParameter[] deleteParams = { new OracleParameter("SUB_PRODUCT_CODE", claimModel.SubProductCode),
                            new OracleParameter("CLAIM_NO", claimModel.ClaimNo),
                            new OracleParameter("CLAIM_YEAR", claimModel.CLAIM_YEAR) };

                        DB.ExecuteDML(query, deleteParams, command);

                        // Each selected benefit becomes one request benefit row.
                        foreach (BenefitModel claimModelRow in claimModel.SelectedBenefitList)
                        {
                            string query_ = string.Empty;
                            query_ = "insert into TK_CLAIM_REQUEST_BENEFITS_T(ORG_ID";
                            query_ += ",BRANCH_ID";
                            query_ += ",SUB_PRODUCT_CODE";
                            query_ += ",CLAIM_NO";
                            query_ += ",BENEFIT_CODE";
                            query_ += ",SCHEME_LIST";
                            query_ += ",PERCENTAGE,CLAIM_YEAR";
                            // INITIAL_CLAIM_AMOUNT is added to both the column list and the value
                            // list only when the benefit has an amount, keeping the two lists the
                            // same length.
                            if (claimModelRow.ClaimAmount.HasValue)
                                query_ += ",INITIAL_CLAIM_AMOUNT";
                            query_ += ",APPLICATION_ID";
                            query_ += ",CREATION_DATE";
                            query_ += ",CREATED_BY,MANUAL_TAG) ";
                            query_ += "values(" + claimModel.OrgId.ToString();
                            query_ += ",'" + claimModel.BranchId.ToString() + "'";
                            query_ += ",:SUB_PRODUCT_CODE";
                            query_ += ",:CLAIM_NO";
                            query_ += "," + claimModelRow.BENEFIT_CODE.ToString();
                            query_ += ",:SCHEME_LIST";
                            query_ += ",:PERCENTAGE,:CLAIM_YEAR";
                            if (claimModelRow.ClaimAmount.HasValue)
                                query_ += "," + claimModelRow.ClaimAmount.ToString();
                            query_ += "," + model.AppId.ToString();
                            query_ += "," + DBSyntax.GetSysdateSyntax();
                            query_ += ",:CREATED_BY,:MANUAL_TAG)";
                            // The scheme list, percentage and manual tag are bound as parameters,
                            // the percentage as text.
                            OracleParameter[] insertParams = { new OracleParameter("SUB_PRODUCT_CODE", claimModel.SubProductCode),
                                new OracleParameter("CLAIM_NO", claimModel.ClaimNo),
                                new OracleParameter("SCHEME_LIST", claimModelRow.SCHEME_LIST),
                                new OracleParameter("PERCENTAGE", claimModelRow.PERCENTAGE.ToString()),
                                new OracleParameter("CLAIM_YEAR", claimModel.CLAIM_YEAR),
                                new OracleParameter("CREATED_BY", UserGlobals.GetUserName()),
                                new OracleParameter("MANUAL_TAG", claimModelRow.MANUAL_TAG) };

                            DB.ExecuteDML(query_, insertParams, command);
                        }
                    }
                }
            });
            txnHandler.ExecuteTransaction(myTxnBody);
        }

        public DataTable GetContactPersonDetail(ClaimModel model)
        {
            DataTable dt = new DataTable();
            // Reads the policy holder's contact persons of type 'P' and category 'P', with all
            // columns of the contact and client tables.
            StringBuilder query = new StringBuilder("select * from GLAS_CLIENT_CONTACTPERSON_T CP LEFT JOIN GLAS_CLIENT_SETUP_T C ON CP.ORG_ID=C.ORG_ID AND CP.CLIENT_CODE=C.CLIENT_CODE ");
            query.Append("WHERE CP.ORG_ID=:ORG_ID AND CP.CLIENT_CODE=:CLIENT_CODE and CP.CONTACT_TYPE='P' AND CP.CATEGORY='P' ");
            OracleParameter[] query_param ={ new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("CLIENT_CODE",model.PolicyHolderId)};
            // The query runs inside a transaction body that assigns the outer dt; if the body does
            // not run, the empty table created above is returned.
            TransactionHandler txnHandler = new TransactionHandler();
            TransactionHandler.TransactionBody myTxnBody = new TransactionHandler.TransactionBody(delegate (OracleCommand command)
            {
                dt = DB.ExecuteQuery(query.ToString(), query_param, command);
            });
            txnHandler.ExecuteTransaction(myTxnBody);
            return dt;
        }

        public int GetBenefitFCLForClaim(ClaimModel model)
        {
            DataTable dt = new DataTable();
            // Reads the free cover limit from the policy's benefit rows of type 'B' for the
            // endorsement in force on the event date, with NVL turning a missing limit into 0.
            StringBuilder query = new StringBuilder("select DISTINCT " + DBSyntax.NVL + "(B.FREE_COVER_LIMIT,0) FCL from GLAS_DOC_BENEFIT_T B LEFT JOIN TK_DOC_HEADER_T A ON a.ORG_ID = b.ORG_ID and a.BRANCH_ID = b.BRANCH_ID and a.PRODUCT_CODE = b.PRODUCT_CODE and a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE and a.TAKAFUL_TYPE = b.TAKAFUL_TYPE and a.DOCUMENT_TYPE = b.DOCUMENT_TYPE and a.DOCUMENT_NO = b.DOCUMENT_NO and a.RECORD_TYPE = b.RECORD_TYPE and a.DOCUMENT_YEAR = b.DOCUMENT_YEAR and a.ISSUE_COUNT = b.ISSUE_COUNT and a.ENDORSEMENT_NO = b.ENDORSEMENT_NO and a.APPLICATION_ID = b.APPLICATION_ID  ");
            query.Append("WHERE B.BENEFIT_TYPE='B' AND A.ORG_ID=:ORG_ID AND A.MASTER_REF_NO=:POLICY_NO AND A.ENDORSEMENT_NO=:ENDORSEMENT_NO ");
            query.Append("and b.record_type= case A.endorsement_no when  0 then 'O' else 'P' end  ");
            query.Append("and trunc(to_date(:EVENT_DATE,'"+DateFormats.DD_MM_YYYY+"')) between trunc(a.GDH_COMM_DATE) AND TRUNC(a.GDH_EXPIRY_DATE) ");
            OracleParameter[] query_param = {new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("POLICY_NO",model.PolicyNo),
                new OracleParameter("ENDORSEMENT_NO", model.EndorsmentNo),
                new OracleParameter("EVENT_DATE", model.EventDate)};
            TransactionHandler txnHandler = new TransactionHandler();
            TransactionHandler.TransactionBody myTxnBody = new TransactionHandler.TransactionBody(delegate (OracleCommand command)
            {
                dt = DB.ExecuteQuery(query.ToString(), query_param, command);
            });
            txnHandler.ExecuteTransaction(myTxnBody);
            // The first row's value is returned, or 0 when no row matches.
            return dt.Rows.Count > 0 ? dt.Rows[0][0].ToString().ToInt32() : 0;
        }

        public static ClaimRegistrationDataModel GetDocObjForDBService(SaveDataModel record)
        {
            // Builds a claim key model from a saved record's column values, converting
            // organisation, branch and application to integers.
            FenleRex.DordaTia.Services.DBService dbService = new FenleRex.DordaTia.Services.DBService();

            ClaimRegistrationDataModel model = new ClaimRegistrationDataModel();
            model.OrgId = Convert.ToInt32(dbService.GetColumnValue(record, "ORG_ID"));
            model.BranchId = Convert.ToInt32(dbService.GetColumnValue(record, "BRANCH_ID"));
            model.SubProductCode = dbService.GetColumnValue(record, "SUB_PRODUCT_CODE");
            model.AppId = dbService.GetColumnValue(record, "APPLICATION_ID").ToInt32();
            model.ClaimNo = dbService.GetColumnValue(record, "CLAIM_NO");
            model.CLAIM_YEAR = dbService.GetColumnValue(record, "CLAIM_YEAR");

            return model;
        }
    }
}
