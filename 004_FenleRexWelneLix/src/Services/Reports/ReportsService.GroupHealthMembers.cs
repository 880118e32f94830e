/*
 * Builds Oracle SQL for three ReportsService report methods as text, runs each query through
 * DB.ExecuteQuery, and returns the results as a DataTable or as a DataSet of named tables.
 * GetDailyBusinessPremiumData compares installment contributions per partner between a date window
 * and the same window a year earlier. The other two methods read group-health members under a
 * header through the same header-to-insured-item join. Caller values go straight into the SQL:
 * numbers as they are, strings after EscapeSqlLiteral. The methods share no state, and none needs
 * another to be called first.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Services.Reports
{
    public partial class ReportsService
    {
        /// <summary>
        /// Returns one row per partner with rounded sums of TOTAL_CONTRIBUTION_MODAL for a current
        /// window and for the window twelve months earlier, split into F and R columns, plus
        /// percentage changes. model.DateFrom and model.ToDate must be text in DD-MM-YYYY form,
        /// because Oracle's TO_DATE parses them with that mask.
        /// </summary>
        public DataTable GetDailyBusinessPremiumData(CommonParamsDataModel model)
        {
            // Both dates go through EscapeSqlLiteral before being placed inside quoted SQL
            // literals, and each is used several times below.
            string dateFrom = EscapeSqlLiteral(model.DateFrom);
            string toDate = EscapeSqlLiteral(model.ToDate);
            // The percentage rule is 0 when both years are 0, 100 when only last year is 0, and
            // otherwise the rounded relative change. For example, last year 200 and this year 250
            // give (250 - 200) / 200 * 100 = 25.00, and last year 0 with this year 50 gives 100.
            StringBuilder sb = new StringBuilder("SELECT PARTNER_ID,PARTNER_NAME,ROUND(FOR_THE_MONTH_CURRENT_YEAR_F,2) FOR_THE_MONTH_CURRENT_YEAR_F, ROUND(FOR_THE_MONTH_LAST_YEAR_F,2) FOR_THE_MONTH_LAST_YEAR_F, CASE WHEN FOR_THE_MONTH_LAST_YEAR_F = 0 AND FOR_THE_MONTH_CURRENT_YEAR_F = 0 THEN 0 WHEN FOR_THE_MONTH_LAST_YEAR_F = 0 THEN 100 ELSE ROUND((FOR_THE_MONTH_CURRENT_YEAR_F - FOR_THE_MONTH_LAST_YEAR_F) / FOR_THE_MONTH_LAST_YEAR_F * 100, 2) END AS PCT_INCREASE_MONTH_F,");
            // The same rounding and percentage rule is applied to the year-to-date F pair and then
            // to the month R pair.
            sb.Append(" ROUND(YEAR_TO_DATE_CURRENT_YEAR_F,2) YEAR_TO_DATE_CURRENT_YEAR_F, ROUND(YEAR_TO_DATE_LAST_YEAR_F,2) YEAR_TO_DATE_LAST_YEAR_F, CASE WHEN YEAR_TO_DATE_LAST_YEAR_F = 0 AND YEAR_TO_DATE_CURRENT_YEAR_F = 0 THEN 0 WHEN YEAR_TO_DATE_LAST_YEAR_F = 0 THEN 100 ELSE ROUND((YEAR_TO_DATE_CURRENT_YEAR_F - YEAR_TO_DATE_LAST_YEAR_F) / YEAR_TO_DATE_LAST_YEAR_F * 100, 2) END AS PCT_INCREASE_YTD_F, ROUND(FOR_THE_MONTH_CURRENT_YEAR_R,2) FOR_THE_MONTH_CURRENT_YEAR_R, ROUND(FOR_THE_MONTH_LAST_YEAR_R,2) FOR_THE_MONTH_LAST_YEAR_R,");
            sb.Append(" CASE WHEN FOR_THE_MONTH_LAST_YEAR_R = 0 AND FOR_THE_MONTH_CURRENT_YEAR_R = 0 THEN 0 WHEN FOR_THE_MONTH_LAST_YEAR_R = 0 THEN 100 ELSE ROUND((FOR_THE_MONTH_CURRENT_YEAR_R - FOR_THE_MONTH_LAST_YEAR_R) / FOR_THE_MONTH_LAST_YEAR_R * 100, 2) END AS PCT_INCREASE_MONTH_R, ROUND(YEAR_TO_DATE_CURRENT_YEAR_R,2) YEAR_TO_DATE_CURRENT_YEAR_R, ROUND(YEAR_TO_DATE_LAST_YEAR_R,2) YEAR_TO_DATE_LAST_YEAR_R, CASE WHEN YEAR_TO_DATE_LAST_YEAR_R = 0 AND YEAR_TO_DATE_CURRENT_YEAR_R = 0 THEN 0 WHEN YEAR_TO_DATE_LAST_YEAR_R = 0 THEN 100 ELSE ROUND((YEAR_TO_DATE_CURRENT_YEAR_R - YEAR_TO_DATE_LAST_YEAR_R) / YEAR_TO_DATE_LAST_YEAR_R * 100, 2) END AS PCT_INCREASE_YTD_R");
            // This level sums the two UNION ALL branches per partner. Each branch fills only its
            // own year's columns and writes 0 for the other year, so the sum puts both years side
            // by side: a current branch of 250 and 0 plus a last-year branch of 0 and 200 gives
            // 250 and 200.
            sb.Append(" FROM ( SELECT partner_id,    partner_name,SUM(FOR_THE_MONTH_CURRENT_YEAR_F) AS FOR_THE_MONTH_CURRENT_YEAR_F,SUM(FOR_THE_MONTH_LAST_YEAR_F) AS FOR_THE_MONTH_LAST_YEAR_F,SUM(YEAR_TO_DATE_CURRENT_YEAR_F) AS YEAR_TO_DATE_CURRENT_YEAR_F,SUM(YEAR_TO_DATE_LAST_YEAR_F) AS YEAR_TO_DATE_LAST_YEAR_F,SUM(FOR_THE_MONTH_CURRENT_YEAR_R) AS FOR_THE_MONTH_CURRENT_YEAR_R,SUM(FOR_THE_MONTH_LAST_YEAR_R) AS FOR_THE_MONTH_LAST_YEAR_R,SUM(YEAR_TO_DATE_CURRENT_YEAR_R) AS YEAR_TO_DATE_CURRENT_YEAR_R,SUM(YEAR_TO_DATE_LAST_YEAR_R) AS YEAR_TO_DATE_LAST_YEAR_R");
            // ADD_MONTHS(COMM_DATE, 12) - 1 is the day before the first anniversary of COMM_DATE.
            // For a COMM_DATE of 15-03-Y it is 14-03-Y+1, so an installment due on 14-03-Y+1 goes
            // to the F columns and one due on 15-03-Y+1 goes to the R columns. The month columns
            // also require DUE_DATE on or after dateFrom, while the year-to-date columns take
            // every row the WHERE lets through.
            sb.Append(" FROM ( SELECT IDHT.PARTNER_ID,APT.PARTNER_NAME,SUM(CASE WHEN IDIAT.DUE_DATE >= TO_DATE('" + dateFrom + "', 'DD-MM-YYYY')  AND IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN NVL(IDIAT.TOTAL_CONTRIBUTION_MODAL, 0) ELSE 0 END) AS FOR_THE_MONTH_CURRENT_YEAR_F,SUM(CASE WHEN IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN NVL(IDIAT.TOTAL_CONTRIBUTION_MODAL, 0) ELSE 0 END) AS YEAR_TO_DATE_CURRENT_YEAR_F,0 AS FOR_THE_MONTH_LAST_YEAR_F,0 AS YEAR_TO_DATE_LAST_YEAR_F,SUM(CASE WHEN IDIAT.DUE_DATE >= TO_DATE('" + dateFrom + "', 'DD-MM-YYYY')  AND IDIAT.DUE_DATE > ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN NVL(IDIAT.TOTAL_CONTRIBUTION_MODAL, 0) ELSE 0 END) AS FOR_THE_MONTH_CURRENT_YEAR_R,SUM(CASE WHEN IDIAT.DUE_DATE > ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN NVL(IDIAT.TOTAL_CONTRIBUTION_MODAL, 0) ELSE 0 END) AS YEAR_TO_DATE_CURRENT_YEAR_R,0 AS FOR_THE_MONTH_LAST_YEAR_R,0 AS YEAR_TO_DATE_LAST_YEAR_R");
            sb.Append(" FROM IL_DOC_HEADER_T IDHT");
            // The installment join matches on the twelve document key columns, and every matching
            // installment row of a header adds to the sums.
            sb.Append(" LEFT JOIN IL_DOC_INSTALLMENTS_ALLOC_T IDIAT    ON IDHT.ORG_ID = IDIAT.ORG_ID   AND IDHT.BRANCH_ID = IDIAT.BRANCH_ID   AND IDHT.MAIN_PRODUCT_CODE = IDIAT.MAIN_PRODUCT_CODE   AND IDHT.SUB_PRODUCT_CODE = IDIAT.SUB_PRODUCT_CODE   AND IDHT.TAKAFUL_TYPE = IDIAT.TAKAFUL_TYPE   AND IDHT.DOCUMENT_TYPE = IDIAT.DOCUMENT_TYPE   AND IDHT.DOCUMENT_NO = IDIAT.DOCUMENT_NO   AND IDHT.RECORD_TYPE = IDIAT.RECORD_TYPE   AND IDHT.DOCUMENT_YEAR = IDIAT.DOCUMENT_YEAR   AND IDHT.ISSUE_COUNT = IDIAT.ISSUE_COUNT   AND IDHT.ENDORSEMENT_NO = IDIAT.ENDORSEMENT_NO   AND IDHT.APPLICATION_ID = IDIAT.APPLICATION_ID");
            // The partner name comes from a LEFT JOIN, so a partner id with no AM_PARTNER_T row
            // still appears, with a null name.
            sb.Append(" LEFT JOIN AM_PARTNER_T APT ON IDHT.ORG_ID = APT.ORG_ID    AND IDHT.PARTNER_ID = APT.PARTNER_ID");
            // The current window runs from 1 January of dateFrom's year to toDate, inclusive. With
            // dateFrom 10-05-Y and toDate 31-05-Y it is 01-01-Y to 31-05-Y, and the month columns
            // take only dues from 10-05-Y onward. Because this condition tests IDIAT.DUE_DATE,
            // headers without a matching installment row drop out despite the LEFT JOIN.
            sb.Append(" WHERE IDIAT.DUE_DATE BETWEEN TRUNC(TO_DATE('" + dateFrom + "', 'DD-MM-YYYY'), 'YYYY')    AND TO_DATE('" + toDate + "', 'DD-MM-YYYY') GROUP BY IDHT.PARTNER_ID, APT.PARTNER_NAME");
            // In the last-year branch the month columns start at dateFrom moved back twelve months
            // (10-05-Y-1 in the example), with the same anniversary split into F and R as the
            // current branch.
            sb.Append(" UNION ALL   SELECT IDHT.PARTNER_ID,    APT.PARTNER_NAME,    0 AS FOR_THE_MONTH_CURRENT_YEAR_F,    0 AS YEAR_TO_DATE_CURRENT_YEAR_F,    SUM(CASE WHEN IDIAT.DUE_DATE >= ADD_MONTHS(TO_DATE('" + dateFrom + "', 'DD-MM-YYYY'), -12)  AND IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN NVL(IDIAT.TOTAL_CONTRIBUTION_MODAL, 0) ELSE 0 END) AS FOR_THE_MONTH_LAST_YEAR_F,");
            sb.Append(" SUM(CASE WHEN IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN NVL(IDIAT.TOTAL_CONTRIBUTION_MODAL, 0) ELSE 0 END) AS YEAR_TO_DATE_LAST_YEAR_F,    0 AS FOR_THE_MONTH_CURRENT_YEAR_R,    0 AS YEAR_TO_DATE_CURRENT_YEAR_R,");
            sb.Append(" SUM(CASE WHEN IDIAT.DUE_DATE >= ADD_MONTHS(TO_DATE('" + dateFrom + "', 'DD-MM-YYYY'), -12)  AND IDIAT.DUE_DATE > ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN NVL(IDIAT.TOTAL_CONTRIBUTION_MODAL, 0) ELSE 0 END) AS FOR_THE_MONTH_LAST_YEAR_R,    SUM(CASE WHEN IDIAT.DUE_DATE > ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN NVL(IDIAT.TOTAL_CONTRIBUTION_MODAL, 0) ELSE 0 END) AS YEAR_TO_DATE_LAST_YEAR_R");
            sb.Append(" FROM IL_DOC_HEADER_T IDHT");
            sb.Append(" LEFT JOIN IL_DOC_INSTALLMENTS_ALLOC_T IDIAT    ON IDHT.ORG_ID = IDIAT.ORG_ID   AND IDHT.BRANCH_ID = IDIAT.BRANCH_ID   AND IDHT.MAIN_PRODUCT_CODE = IDIAT.MAIN_PRODUCT_CODE   AND IDHT.SUB_PRODUCT_CODE = IDIAT.SUB_PRODUCT_CODE   AND IDHT.TAKAFUL_TYPE = IDIAT.TAKAFUL_TYPE   AND IDHT.DOCUMENT_TYPE = IDIAT.DOCUMENT_TYPE   AND IDHT.DOCUMENT_NO = IDIAT.DOCUMENT_NO   AND IDHT.RECORD_TYPE = IDIAT.RECORD_TYPE   AND IDHT.DOCUMENT_YEAR = IDIAT.DOCUMENT_YEAR   AND IDHT.ISSUE_COUNT = IDIAT.ISSUE_COUNT   AND IDHT.ENDORSEMENT_NO = IDIAT.ENDORSEMENT_NO   AND IDHT.APPLICATION_ID = IDIAT.APPLICATION_ID");
            sb.Append(" LEFT JOIN AM_PARTNER_T APT ON IDHT.ORG_ID = APT.ORG_ID    AND IDHT.PARTNER_ID = APT.PARTNER_ID");
            // The window is the current one shifted back twelve months, 01-01-Y-1 to 31-05-Y-1 in
            // the example. ADD_MONTHS keeps month ends, so a toDate of 29-02 maps to 28-02 of the
            // prior year.
            sb.Append(" WHERE IDIAT.DUE_DATE BETWEEN ADD_MONTHS(TRUNC(TO_DATE('" + dateFrom + "', 'DD-MM-YYYY'), 'YYYY'), -12)    AND ADD_MONTHS(TO_DATE('" + toDate + "', 'DD-MM-YYYY'), -12) GROUP BY IDHT.PARTNER_ID, APT.PARTNER_NAME) A GROUP BY PARTNER_ID, PARTNER_NAME) B");
            // The outer query has no ORDER BY, so partner rows come back in whatever order Oracle
            // yields.
            DataTable dt = DB.ExecuteQuery(sb.ToString());
            return dt;
        }

        /// <summary>
        /// Returns a DataSet holding ListOfAllCoveredMembers, TotalCalculation from
        /// SummarizeCoveredMembers, and TotalCalculationSummary with per-plan head counts by
        /// relation and gender. The member list and the summary use the same joins but are filtered
        /// differently.
        /// </summary>
        public DataSet GetListofAllCoveredMembersGH(CommonParamsDataModel model)
        {
            DataSet ds = new DataSet();
            StringBuilder sb = new StringBuilder();

            // DISTINCT collapses result rows that are identical in every selected column.
            sb.Append("SELECT DISTINCT ");
            sb.Append("GDIT.ITEM_NO CertificateNo, ");
            sb.Append("GDIT.CNIC_NO CnicNo, ");
            sb.Append("GDIT.FIRST_NAME NameOfMember, ");
            // Gender codes M and F become text, and any other code, null included, becomes N/A.
            // Marital status below follows the same pattern with S, M, D and W.
            sb.Append("CASE ");
            sb.Append("WHEN GDIT.GENDER = 'M' THEN 'Male' ");
            sb.Append("WHEN GDIT.GENDER = 'F' THEN 'Female' ");
            sb.Append("ELSE 'N/A' ");
            sb.Append("END Gender, ");
            sb.Append("GDIT.FOLIO_NO FolioId, ");
            sb.Append("GDIT.PERSONAL_ID EmpId, ");
            // Dates are formatted in SQL with the DateFormats.DD_MM_YYYY mask, so these columns
            // arrive as strings, not dates.
            sb.Append("to_char(GDIT.DATE_OF_BIRTH, '" + DateFormats.DD_MM_YYYY + "') DOB,");
            sb.Append("RELA.RELATION_DESC Relationship, ");
            sb.Append("GDIT.AGE Age, ");
            sb.Append("TO_CHAR(GDIT.EFFECTIVE_DATE, '" + DateFormats.DD_MM_YYYY + "') EffectiveDate,");
            sb.Append("PLANS.PLAN_DESCRIPTION Plan, ");
            sb.Append("CASE ");
            sb.Append("WHEN GDIT.MARITAL_STATUS = 'S' THEN 'Single' ");
            sb.Append("WHEN GDIT.MARITAL_STATUS = 'M' THEN 'Married' ");
            sb.Append("WHEN GDIT.MARITAL_STATUS = 'D' THEN 'Divorced' ");
            sb.Append("WHEN GDIT.MARITAL_STATUS = 'W' THEN 'Widowed' ");
            sb.Append("ELSE 'N/A' ");
            sb.Append("END MaritalStatus, ");
            sb.Append("GDIT.ACCOUNT_NO AccountNo, ");
            sb.Append("GDIT.EMPLOYEE_EMAIL_ADDRESS EmailAddress, ");
            sb.Append("GDIT.EMPLOYEE_CONTACT PhoneNumber ");

            // All joins are inner, so a member appears only when its header matches on the twelve
            // document key columns, the party is a client with CLIENT_TYPE 'CO', and the item has
            // both a relation row and a plan row.
            sb.Append("FROM TK_DOC_HEADER_T TDH ");
            sb.Append("INNER JOIN GLAS_DOC_INSURED_ITEMS_T GDIT ON ");
            sb.Append("(TDH.ORG_ID = GDIT.ORG_ID ");
            sb.Append("AND TDH.BRANCH_ID = GDIT.BRANCH_ID ");
            sb.Append("AND TDH.product_code = GDIT.product_code ");
            sb.Append("AND TDH.sub_product_code = GDIT.sub_product_code ");
            sb.Append("AND TDH.takaful_type = GDIT.takaful_type ");
            sb.Append("AND TDH.document_type = GDIT.document_type ");
            sb.Append("AND TDH.record_type = GDIT.record_type ");
            sb.Append("AND TDH.document_no = GDIT.document_no ");
            sb.Append("AND TDH.document_year = GDIT.document_year ");
            sb.Append("AND TDH.issue_count = GDIT.issue_count ");
            sb.Append("AND TDH.endorsement_no = GDIT.endorsement_no ");
            sb.Append("AND TDH.application_id = GDIT.application_id) ");

            sb.Append("INNER JOIN GLAS_CLIENT_SETUP_T CLINT ON ");
            sb.Append("TDH.ORG_ID = CLINT.ORG_ID ");
            sb.Append("AND TDH.PPS_PARTY_CODE = CLINT.CLIENT_CODE ");
            sb.Append("AND CLINT.CLIENT_TYPE = 'CO' ");

            sb.Append("INNER JOIN GLAS_RELATION_SETUP_T RELA ON ");
            sb.Append("GDIT.ORG_ID = RELA.ORG_ID ");
            sb.Append("AND GDIT.RELATION_CODE = RELA.RELATION_CODE ");

            // GetGroupHealthRelationWhere supplies the join condition between the GDIT and PLANS
            // aliases, and the plan code match is added to it.
            sb.Append("INNER JOIN GHAS_DOC_PLANS_T PLANS ON(" + DocHeaderUtilityILAS.GetGroupHealthRelationWhere("GDIT", "PLANS") + " AND GDIT.PLAN_CODE = PLANS.PLAN_CODE) ");

            // OrgId is always applied. A PPSPartyCode of 0, or a null or empty MasterRefNo, leaves
            // that filter out, which widens the list to everything else that matches.
            sb.Append("WHERE TDH.ORG_ID = " + model.OrgId);
            if (model.PPSPartyCode != 0)
                sb.Append(" AND TDH.PPS_PARTY_CODE = " + model.PPSPartyCode);
            if (!string.IsNullOrEmpty(model.MasterRefNo))
                sb.Append(" AND TDH.MASTER_REF_NO = '" + EscapeSqlLiteral(model.MasterRefNo) + "' ");
            DataTable dt = DB.ExecuteQuery(sb.ToString());
            // The name set here is how this table is found in the returned DataSet.
            dt.TableName = "ListOfAllCoveredMembers";
            DataTable dtSummarize = new DataTable();
            // SummarizeCoveredMembers runs only when members were found. For an empty list,
            // TotalCalculation is an empty DataTable with no columns.
            if (dt.Rows.Count > 0)
            {
                dtSummarize = SummarizeCoveredMembers(dt);
            }

            // This query counts members per plan description by relation and gender. COUNT skips
            // the nulls the CASE yields when no branch matches, so each column counts only its own
            // combination; for example, a Son recorded with gender F is counted in no column.
            StringBuilder sbSummary = new StringBuilder();
            sbSummary.Append("SELECT");
            sbSummary.Append(" PLANS.PLAN_DESCRIPTION AS Plan,");
            sbSummary.Append(" count(CASE WHEN RELA.RELATION_DESC = 'Self' AND GDIT.GENDER = 'M' THEN RELA.RELATION_DESC END) AS MaleEmployees,");
            sbSummary.Append(" count(CASE WHEN RELA.RELATION_DESC = 'Self' AND GDIT.GENDER = 'F' THEN RELA.RELATION_DESC END) AS FemaleEmployees,");
            sbSummary.Append(" count(CASE WHEN RELA.RELATION_DESC = 'Spouse' AND GDIT.GENDER = 'M' THEN RELA.RELATION_DESC END) AS MaleSpouses,");
            sbSummary.Append(" count(CASE WHEN RELA.RELATION_DESC = 'Spouse' AND GDIT.GENDER = 'F' THEN RELA.RELATION_DESC END) AS FemaleSpouses,");
            sbSummary.Append(" count(CASE WHEN RELA.RELATION_DESC = 'Son' AND GDIT.GENDER = 'M' THEN RELA.RELATION_DESC END) AS MaleChildren,");
            sbSummary.Append(" count(CASE WHEN RELA.RELATION_DESC = 'Daughter' AND GDIT.GENDER = 'F' THEN RELA.RELATION_DESC END) AS FemaleChildren,");
            sbSummary.Append(" count(CASE WHEN RELA.RELATION_DESC = 'Father' AND GDIT.GENDER = 'M' THEN RELA.RELATION_DESC END) AS MaleParents,");
            sbSummary.Append(" count(CASE WHEN RELA.RELATION_DESC = 'Mother' AND GDIT.GENDER = 'F' THEN RELA.RELATION_DESC END) AS FemaleParents,");
            // MaleTotal adds the four male columns. For example, 3 male Self, 1 male Spouse, 2 Son
            // and 0 Father give 6. FemaleTotal likewise adds Self, Spouse, Daughter and Mother for
            // F.
            sbSummary.Append(" (COUNT(CASE WHEN RELA.RELATION_DESC = 'Self' AND GDIT.GENDER = 'M' THEN RELA.RELATION_DESC END) +");
            sbSummary.Append(" COUNT(CASE WHEN RELA.RELATION_DESC = 'Spouse' AND GDIT.GENDER = 'M' THEN RELA.RELATION_DESC END) +");
            sbSummary.Append(" COUNT(CASE WHEN RELA.RELATION_DESC = 'Son' AND GDIT.GENDER = 'M' THEN RELA.RELATION_DESC END) +");
            sbSummary.Append(" COUNT(CASE WHEN RELA.RELATION_DESC = 'Father' AND GDIT.GENDER = 'M' THEN RELA.RELATION_DESC END)) AS MaleTotal,");
            sbSummary.Append(" (COUNT(CASE WHEN RELA.RELATION_DESC = 'Self' AND GDIT.GENDER = 'F' THEN RELA.RELATION_DESC END) +");
            sbSummary.Append(" COUNT(CASE WHEN RELA.RELATION_DESC = 'Spouse' AND GDIT.GENDER = 'F' THEN RELA.RELATION_DESC END) +");
            sbSummary.Append(" COUNT(CASE WHEN RELA.RELATION_DESC = 'Daughter' AND GDIT.GENDER = 'F' THEN RELA.RELATION_DESC END) +");
            sbSummary.Append(" COUNT(CASE WHEN RELA.RELATION_DESC = 'Mother' AND GDIT.GENDER = 'F' THEN RELA.RELATION_DESC END)) AS FemaleTotal");
            sbSummary.Append(" FROM");
            sbSummary.Append(" TK_DOC_HEADER_T TDH");
            sbSummary.Append(" INNER JOIN GLAS_DOC_INSURED_ITEMS_T GDIT ON");
            sbSummary.Append(" (TDH.ORG_ID = GDIT.ORG_ID");
            sbSummary.Append(" AND TDH.BRANCH_ID = GDIT.BRANCH_ID");
            sbSummary.Append(" AND TDH.product_code = GDIT.product_code");
            sbSummary.Append(" AND TDH.sub_product_code = GDIT.sub_product_code");
            sbSummary.Append(" AND TDH.takaful_type = GDIT.takaful_type");
            sbSummary.Append(" AND TDH.document_type = GDIT.document_type");
            sbSummary.Append(" AND TDH.record_type = GDIT.record_type");
            sbSummary.Append(" AND TDH.document_no = GDIT.document_no");
            sbSummary.Append(" AND TDH.document_year = GDIT.document_year");
            sbSummary.Append(" AND TDH.issue_count = GDIT.issue_count");
            sbSummary.Append(" AND TDH.endorsement_no = GDIT.endorsement_no");
            sbSummary.Append(" AND TDH.application_id = GDIT.application_id)");
            sbSummary.Append(" INNER JOIN GLAS_CLIENT_SETUP_T CLINT ON");
            sbSummary.Append(" TDH.ORG_ID = CLINT.ORG_ID");
            sbSummary.Append(" AND TDH.PPS_PARTY_CODE = CLINT.CLIENT_CODE");
            sbSummary.Append(" AND CLINT.CLIENT_TYPE = 'CO'");
            sbSummary.Append(" INNER JOIN GLAS_RELATION_SETUP_T RELA ON");
            sbSummary.Append(" GDIT.ORG_ID = RELA.ORG_ID");
            sbSummary.Append(" AND GDIT.RELATION_CODE = RELA.RELATION_CODE");
            // Here the plan join is written out column by column instead of being built by
            // GetGroupHealthRelationWhere.
            sbSummary.Append(" INNER JOIN GHAS_DOC_PLANS_T PLANS ON");
            sbSummary.Append(" (GDIT.ORG_ID = PLANS.ORG_ID");
            sbSummary.Append(" AND GDIT.BRANCH_ID = PLANS.BRANCH_ID");
            sbSummary.Append(" AND GDIT.PRODUCT_CODE = PLANS.PRODUCT_CODE");
            sbSummary.Append(" AND GDIT.SUB_PRODUCT_CODE = PLANS.SUB_PRODUCT_CODE");
            sbSummary.Append(" AND GDIT.TAKAFUL_TYPE = PLANS.TAKAFUL_TYPE");
            sbSummary.Append(" AND GDIT.DOCUMENT_TYPE = PLANS.DOCUMENT_TYPE");
            sbSummary.Append(" AND GDIT.RECORD_TYPE = PLANS.RECORD_TYPE");
            sbSummary.Append(" AND GDIT.DOCUMENT_YEAR = PLANS.DOCUMENT_YEAR");
            sbSummary.Append(" AND GDIT.ISSUE_COUNT = PLANS.ISSUE_COUNT");
            sbSummary.Append(" AND GDIT.ENDORSEMENT_NO = PLANS.ENDORSEMENT_NO");
            sbSummary.Append(" AND GDIT.APPLICATION_ID = PLANS.APPLICATION_ID");
            sbSummary.Append(" AND GDIT.DOCUMENT_NO = PLANS.DOCUMENT_NO");
            sbSummary.Append(" AND GDIT.PLAN_CODE = PLANS.PLAN_CODE)");
            // Unlike the member list, all three filters are always applied here: PPSPartyCode is
            // compared even when it is 0, and MasterRefNo even when it is empty.
            sbSummary.Append(" WHERE");
            sbSummary.Append(" TDH.ORG_ID = " + model.OrgId.ToString());
            sbSummary.Append(" AND TDH.PPS_PARTY_CODE = " + model.PPSPartyCode.ToString());
            sbSummary.Append(" AND TDH.MASTER_REF_NO = '" + EscapeSqlLiteral(model.MasterRefNo) + "'");
            sbSummary.Append(" GROUP BY PLANS.PLAN_DESCRIPTION");
            sbSummary.Append(" ORDER BY PLANS.PLAN_DESCRIPTION");

            string query = sbSummary.ToString();

            // The summary query runs whether or not the member list had rows.
            DataTable dt1 = DB.ExecuteQuery(query.ToString());

            dtSummarize.TableName = "TotalCalculation";
            dt1.TableName = "TotalCalculationSummary";

            // The tables are added in a fixed order, so positions 0, 1 and 2 match the three names
            // set above.
            ds.Tables.Add(dt);
            ds.Tables.Add(dtSummarize);
            ds.Tables.Add(dt1);
            return ds;
        }

        /// <summary>
        /// Builds one row per employee PERSONAL_ID for a medical card layout, taking the employee's
        /// own fields from the Self member and one Spouse, Son and Daughter as dependents. The
        /// result is returned alone in a DataSet as ListOfMedicalCardFormat.
        /// </summary>
        public DataSet GetMedicalCardsFormatGH(CommonParamsDataModel model)
        {
            DataSet ds = new DataSet();
            
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT ");
            // Each MAX(CASE ...) reads only rows of one relation and yields null when the employee
            // has no such member. Each column's MAX is taken on its own, so with two Son rows
            // Dependent2 is the greater name and the Son Age is the greater age, which may come
            // from different sons.
            sb.Append("    MAX(CASE WHEN RELA.RELATION_DESC = 'Self' THEN GDIT.FIRST_NAME END) AS EmployeeName, ");
            sb.Append("    MAX(CASE WHEN RELA.RELATION_DESC = 'Self' THEN GDIT.CNIC_NO END) AS CNICNumber, ");
            sb.Append("    MAX(CASE WHEN RELA.RELATION_DESC = 'Self' THEN to_char(GDIT.DATE_OF_BIRTH, '" + DateFormats.DD_MM_YYYY + "') END) AS DOB, ");
            sb.Append("    GDIT.PERSONAL_ID AS EmployeeNo, ");
            sb.Append("    MAX(CASE WHEN RELA.RELATION_DESC = 'Self' THEN GDIT.ITEM_NO  END) AS CertificateNo, ");
            sb.Append("    MAX(CASE WHEN RELA.RELATION_DESC = 'Self' THEN CLINT.CLIENT_DESC  END) AS ParticipentName, ");
            // RoomLimit is the SUB_BEN_LIMIT of the plan's benefit row joined below.
            sb.Append("    MAX(CASE WHEN RELA.RELATION_DESC = 'Self' THEN BENEFIT.SUB_BEN_LIMIT  END) AS RoomLimit, ");
            sb.Append("    MAX(CASE WHEN RELA.RELATION_DESC = 'Self' THEN to_char(TDH.GDH_EXPIRY_DATE, '" + DateFormats.DD_MM_YYYY + "') END) AS DOB, ");

            sb.Append("    MAX(CASE WHEN RELA.RELATION_DESC = 'Spouse' THEN GDIT.FIRST_NAME END) AS Dependent1, ");
            sb.Append("    MAX(CASE WHEN RELA.RELATION_DESC = 'Spouse' THEN GDIT.AGE END) AS Age, ");
            sb.Append("    MAX(CASE WHEN RELA.RELATION_DESC = 'Spouse' THEN GDIT.ITEM_NO  END) AS CertificateNo, ");

            sb.Append("    MAX(CASE WHEN RELA.RELATION_DESC = 'Son' THEN GDIT.FIRST_NAME END) AS Dependent2, ");
            sb.Append("    MAX(CASE WHEN RELA.RELATION_DESC = 'Son' THEN GDIT.AGE END) AS Age, ");
            sb.Append("    MAX(CASE WHEN RELA.RELATION_DESC = 'Son' THEN GDIT.ITEM_NO  END) AS CertificateNo, ");

            sb.Append("    MAX(CASE WHEN RELA.RELATION_DESC = 'Daughter' THEN GDIT.FIRST_NAME END) AS Dependent3, ");
            sb.Append("    MAX(CASE WHEN RELA.RELATION_DESC = 'Daughter' THEN GDIT.AGE END) AS Age, ");
            sb.Append("    MAX(CASE WHEN RELA.RELATION_DESC = 'Daughter' THEN GDIT.ITEM_NO  END) AS CertificateNo ");
            sb.Append("FROM TK_DOC_HEADER_T TDH ");
            sb.Append("INNER JOIN GLAS_DOC_INSURED_ITEMS_T GDIT ON ");
            sb.Append("(TDH.ORG_ID = GDIT.ORG_ID ");
            sb.Append("AND TDH.BRANCH_ID = GDIT.BRANCH_ID ");
            sb.Append("AND TDH.product_code = GDIT.product_code ");
            sb.Append("AND TDH.sub_product_code = GDIT.sub_product_code ");
            sb.Append("AND TDH.takaful_type = GDIT.takaful_type ");
            sb.Append("AND TDH.document_type = GDIT.document_type ");
            sb.Append("AND TDH.record_type = GDIT.record_type ");
            sb.Append("AND TDH.document_no = GDIT.document_no ");
            sb.Append("AND TDH.document_year = GDIT.document_year ");
            sb.Append("AND TDH.issue_count = GDIT.issue_count ");
            sb.Append("AND TDH.endorsement_no = GDIT.endorsement_no ");
            sb.Append("AND TDH.application_id = GDIT.application_id) ");

            sb.Append("INNER JOIN GLAS_CLIENT_SETUP_T CLINT ON ");
            sb.Append("TDH.ORG_ID = CLINT.ORG_ID ");
            sb.Append("AND TDH.PPS_PARTY_CODE = CLINT.CLIENT_CODE ");
            sb.Append("AND CLINT.CLIENT_TYPE = 'CO' ");

            sb.Append("INNER JOIN GLAS_RELATION_SETUP_T RELA ON ");
            sb.Append("GDIT.ORG_ID = RELA.ORG_ID ");
            sb.Append("AND GDIT.RELATION_CODE = RELA.RELATION_CODE ");

            sb.Append("INNER JOIN GHAS_DOC_PLANS_T PLANS ON(" + DocHeaderUtilityILAS.GetGroupHealthRelationWhere("GDIT", "PLANS") + " AND GDIT.PLAN_CODE = PLANS.PLAN_CODE) ");
            // Only benefit mappings with GH_BENEFIT_CODE 19 join. Since this is an inner join,
            // members whose plan has no such row are left off the cards entirely.
            sb.Append("INNER JOIN GHAS_DOC_SUB_BENEFIT_MAP_T BENEFIT ON(" + DocHeaderUtilityILAS.GetGroupHealthRelationWhere("PLANS", "BENEFIT") + " AND PLANS.PLAN_CODE = BENEFIT.PLAN_CODE AND BENEFIT.GH_BENEFIT_CODE =19) ");
            // These are the same optional filters as the member list: a PPSPartyCode of 0 or an
            // empty MasterRefNo is not applied.
            sb.Append("WHERE TDH.ORG_ID = " + model.OrgId);
            if (model.PPSPartyCode != 0)
                sb.Append(" AND TDH.PPS_PARTY_CODE = " + model.PPSPartyCode);
            if (!string.IsNullOrEmpty(model.MasterRefNo))
                sb.Append(" AND TDH.MASTER_REF_NO = '" + EscapeSqlLiteral(model.MasterRefNo) + "' ");

            // Grouping by PERSONAL_ID merges members across every document that passes the
            // filters, so the same employee number on two documents yields a single card row.
            sb.Append("GROUP BY GDIT.PERSONAL_ID ORDER BY GDIT.PERSONAL_ID");

            DataTable dt = DB.ExecuteQuery(sb.ToString());
            // The name set here is how the card table is found in the returned DataSet.
            dt.TableName = "ListOfMedicalCardFormat";
            ds.Tables.Add(dt);
            return ds;
        }
    }
}
