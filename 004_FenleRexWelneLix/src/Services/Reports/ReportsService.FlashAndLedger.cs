/*
 * Builds Oracle SQL report queries as text, splices in date, fiscal-year and organisation values
 * from a CommonParamsDataModel, and hands each finished string to DB.ExecuteQuery, returning its
 * DataTable unchanged. There is a partner flash summary, a dimensional trial balance and two
 * general-ledger roll-ups that differ only in whether posting dimensions are kept. Every quoted
 * text value goes through EscapeReportSqlLiteral before it is concatenated. Fiscal years are
 * inserted unquoted through ToString. The methods share no state beyond the partial class, so they
 * can be called in any order.
 */
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using System.Data;
using System.Text;

namespace FenleRex.WelneLix.Services.Reports
{
    public partial class ReportsService
    {

        #region REPORTS

        /// <summary>
        /// Returns one row per partner with quotation counts, policy installment counts and
        /// contribution totals, built from three CTEs (QRYA, QRYB, QRYC) that are joined on partner
        /// id and name.
        /// </summary>
        public DataTable GetFlashReportData(CommonParamsDataModel model)
        {
            // QRYA counts submitted quotation headers per partner. The "current month" column also
            // requires SUBMIT_DATE on or after model.DateFrom. Both columns require SUBMIT_DATE no
            // later than one day before the commencement date's first anniversary: COMM_DATE
            // 15-03-2023 gives an upper limit of 14-03-2024.
            StringBuilder stb = new StringBuilder("WITH QRYA AS ( SELECT  IDHT.PARTNER_ID,  APT.PARTNER_NAME,  SUM( CASE WHEN IDHT.SUBMIT_DATE >= TO_DATE('" + EscapeReportSqlLiteral(model.DateFrom) + "', 'DD-MM-YYYY') AND IDHT.SUBMIT_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN 1 ELSE 0 END ) AS NO_OF_PROPOSAL_CURRENT_MONTH,  SUM( CASE WHEN IDHT.SUBMIT_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN 1 ELSE 0 END ) AS NO_OF_PROPOSAL_CURRENT_YEAR");
            stb.Append(" FROM  IL_DOC_HEADER_T IDHT");
            // The installment table is left-joined on the full document key. SUM counts one per
            // joined row, so a header with three installment rows adds 3 rather than 1 to each
            // count it qualifies for.
            stb.Append(" LEFT JOIN  IL_DOC_INSTALLMENTS_ALLOC_T IDIAT  ON IDHT.ORG_ID = IDIAT.ORG_ID AND IDHT.BRANCH_ID = IDIAT.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = IDIAT.MAIN_PRODUCT_CODE AND IDHT.SUB_PRODUCT_CODE = IDIAT.SUB_PRODUCT_CODE AND IDHT.TAKAFUL_TYPE = IDIAT.TAKAFUL_TYPE AND IDHT.DOCUMENT_TYPE = IDIAT.DOCUMENT_TYPE AND IDHT.DOCUMENT_NO = IDIAT.DOCUMENT_NO AND IDHT.RECORD_TYPE = IDIAT.RECORD_TYPE AND IDHT.DOCUMENT_YEAR = IDIAT.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT = IDIAT.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = IDIAT.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = IDIAT.APPLICATION_ID");
            stb.Append(" LEFT JOIN  AM_PARTNER_T APT  ON IDHT.ORG_ID = APT.ORG_ID AND IDHT.PARTNER_ID = APT.PARTNER_ID");
            // The scan window starts twelve months before DateFrom and ends at ToDate. For
            // example, DateFrom 01-06-2024 and ToDate 30-06-2024 cover 01-06-2023 to 30-06-2024.
            // Dates must be in DD-MM-YYYY text.
            stb.Append(" WHERE  IDHT.SUBMIT_DATE BETWEEN ADD_MONTHS(TO_DATE('" + EscapeReportSqlLiteral(model.DateFrom) + "', 'DD-MM-YYYY'),-12)    AND TO_DATE('" + EscapeReportSqlLiteral(model.ToDate) + "', 'DD-MM-YYYY')  AND IDHT.DOCUMENT_TYPE = 'Q'  AND IDHT.SUBMIT_TAG = 'Y'");
            stb.Append(" GROUP BY  IDHT.PARTNER_ID,  APT.PARTNER_NAME ),");
            // QRYB applies the same two-tier counting to installment DUE_DATE instead of submit
            // date, so it counts installment rows rather than documents.
            stb.Append(" QRYB AS (SELECT  IDHT.PARTNER_ID,  APT.PARTNER_NAME,  SUM( CASE WHEN IDIAT.DUE_DATE >= TO_DATE('" + EscapeReportSqlLiteral(model.DateFrom) + "', 'DD-MM-YYYY') AND IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN 1 ELSE 0 END ) AS NO_OF_POLICIES_CURRENT_MONTH,  SUM( CASE WHEN IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN 1 ELSE 0 END ) AS NO_OF_POLICIES_CURRENT_YEAR");
            stb.Append(" FROM  IL_DOC_HEADER_T IDHT");
            stb.Append(" LEFT JOIN  IL_DOC_INSTALLMENTS_ALLOC_T IDIAT  ON IDHT.ORG_ID = IDIAT.ORG_ID AND IDHT.BRANCH_ID = IDIAT.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = IDIAT.MAIN_PRODUCT_CODE AND IDHT.SUB_PRODUCT_CODE = IDIAT.SUB_PRODUCT_CODE AND IDHT.TAKAFUL_TYPE = IDIAT.TAKAFUL_TYPE AND IDHT.DOCUMENT_TYPE = IDIAT.DOCUMENT_TYPE AND IDHT.DOCUMENT_NO = IDIAT.DOCUMENT_NO AND IDHT.RECORD_TYPE = IDIAT.RECORD_TYPE AND IDHT.DOCUMENT_YEAR = IDIAT.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT = IDIAT.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = IDIAT.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = IDIAT.APPLICATION_ID");
            stb.Append(" LEFT JOIN  AM_PARTNER_T APT  ON IDHT.ORG_ID = APT.ORG_ID AND IDHT.PARTNER_ID = APT.PARTNER_ID");
            // Filtering on IDIAT.DUE_DATE discards headers with no installment row, because their
            // DUE_DATE is null. This makes the left join act as an inner join. Only type 'P'
            // documents with endorsement 0 are kept.
            stb.Append(" WHERE  IDIAT.DUE_DATE BETWEEN ADD_MONTHS(TO_DATE('" + EscapeReportSqlLiteral(model.DateFrom) + "', 'DD-MM-YYYY'),-12)    AND TO_DATE('" + EscapeReportSqlLiteral(model.ToDate) + "', 'DD-MM-YYYY')  AND IDHT.DOCUMENT_TYPE = 'P'  AND IDHT.ENDORSEMENT_NO = 0");
            stb.Append(" GROUP BY  IDHT.PARTNER_ID,  APT.PARTNER_NAME ),");
            // QRYC sums TOTAL_CONTRIBUTION_MODAL with the same date tiers. NVL turns a null
            // contribution into 0, so one missing amount does not blank the partner's total.
            stb.Append(" QRYC AS (SELECT  IDHT.PARTNER_ID,  APT.PARTNER_NAME,  SUM( CASE WHEN IDIAT.DUE_DATE >= TO_DATE('" + EscapeReportSqlLiteral(model.DateFrom) + "', 'DD-MM-YYYY') AND IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN NVL(IDIAT.TOTAL_CONTRIBUTION_MODAL, 0) ELSE 0 END ) AS FOR_THE_MONTH_CURRENT_YEAR_F,  SUM( CASE WHEN IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN NVL(IDIAT.TOTAL_CONTRIBUTION_MODAL, 0) ELSE 0 END ) AS YEAR_TO_DATE_CURRENT_YEAR_F");
            stb.Append(" FROM  IL_DOC_HEADER_T IDHT");
            stb.Append(" LEFT JOIN  IL_DOC_INSTALLMENTS_ALLOC_T IDIAT  ON IDHT.ORG_ID = IDIAT.ORG_ID AND IDHT.BRANCH_ID = IDIAT.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = IDIAT.MAIN_PRODUCT_CODE AND IDHT.SUB_PRODUCT_CODE = IDIAT.SUB_PRODUCT_CODE AND IDHT.TAKAFUL_TYPE = IDIAT.TAKAFUL_TYPE AND IDHT.DOCUMENT_TYPE = IDIAT.DOCUMENT_TYPE AND IDHT.DOCUMENT_NO = IDIAT.DOCUMENT_NO AND IDHT.RECORD_TYPE = IDIAT.RECORD_TYPE AND IDHT.DOCUMENT_YEAR = IDIAT.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT = IDIAT.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = IDIAT.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = IDIAT.APPLICATION_ID");
            stb.Append(" LEFT JOIN  AM_PARTNER_T APT  ON IDHT.ORG_ID = APT.ORG_ID AND IDHT.PARTNER_ID = APT.PARTNER_ID");
            // Unlike QRYA and QRYB, this filter has no document-type condition, so contributions
            // from every document type in the window are summed.
            stb.Append(" WHERE  IDIAT.DUE_DATE BETWEEN ADD_MONTHS(TO_DATE('" + EscapeReportSqlLiteral(model.DateFrom) + "', 'DD-MM-YYYY'),-12)    AND TO_DATE('" + EscapeReportSqlLiteral(model.ToDate) + "', 'DD-MM-YYYY')");
            stb.Append("  GROUP BY  IDHT.PARTNER_ID,  APT.PARTNER_NAME )");
            // Column aliases here are the names callers read from the returned DataTable.
            stb.Append(" SELECT A.PARTNER_ID, A.PARTNER_NAME, A.NO_OF_PROPOSAL_CURRENT_MONTH, A.NO_OF_PROPOSAL_CURRENT_YEAR, B.NO_OF_POLICIES_CURRENT_MONTH, B.NO_OF_POLICIES_CURRENT_YEAR, C.FOR_THE_MONTH_CURRENT_YEAR_F, C.YEAR_TO_DATE_CURRENT_YEAR_F FROM QRYA A");
            // Both joins are inner and compare PARTNER_NAME as well as PARTNER_ID. A partner
            // missing from any one CTE, or with a null name because AM_PARTNER_T had no match, is
            // left out of the result.
            stb.Append(" INNER JOIN QRYB B ON A.PARTNER_ID = B.PARTNER_ID AND A.PARTNER_NAME = B.PARTNER_NAME");
            stb.Append(" INNER JOIN QRYC C ON A.PARTNER_ID = C.PARTNER_ID AND A.PARTNER_NAME = C.PARTNER_NAME");
            // The assembled statement is passed to DB.ExecuteQuery as one string.
            DataTable dt = DB.ExecuteQuery(stb.ToString());

            return dt;

        }

        /// <summary>
        /// Returns trial-balance lines per account and posting dimension. Each line carries opening
        /// and period debit/credit plus a closing debit or credit. It is built from three unioned
        /// sources, then labelled from setup tables.
        /// </summary>
        public DataTable GetTrialBalanceData(CommonParamsDataModel model)
        {
            StringBuilder stb = new StringBuilder("SELECT org.ORG_DESC,STH.COST_CENTER_DESCRIPTION,vd.COST_CENTER_CODE,VD.BU,BU.BU_NAME,VD.LOB,LOB.LOB_NAME,VD.LOCATION,");
            stb.Append(" BS.SL_DESC LOCATION_NAME,BS.SL_CODE LOCATION_CODE, NVL(SA.SL_DESC,'  ') EMPLOYEE_NAME,VD.EMPLOYEE,NVL(VD.POLICY_NO, ' ') POLICY_NO,NVL(VD.POLICY_YEAR, ' ') POLICY_YEAR,");
            // A non-null agent is shown as 'AGT-' plus the id left-padded with zeros to seven
            // characters, so agent 42 appears as AGT-0000042. Missing channel, policy and claim
            // values become a single space rather than null.
            stb.Append(" NVL(TO_CHAR(DC.CHANNEL_SHORT_CODE),' ') CHANNEL,NVL(DC.CHANNEL_NAME,' ') CHANNEL_NAME,CASE WHEN VD.AGENT IS NOT NULL THEN 'AGT-'||LPAD(VD.AGENT,7,'0')");
            stb.Append(" ELSE NULL END AGENT,A.AGENT_NAME,NVL(VD.CLAIM_NO, ' ') CLAIM_NO,COA.COA_CODE,COA.COA_DESC,SUM(OPENING_DEBIT_BASE_CURR)  OPENING_DEBIT_BASE_CURR,");
            stb.Append(" SUM(opening_CREDIT_BASE_CURR) opening_CREDIT_BASE_CURR,SUM(DEBIT_BASE_CURR) DEBIT_BASE_CURR,SUM(CREDIT_BASE_CURR) CREDIT_BASE_CURR,");
            // The net is opening debit plus period debit minus opening credit minus period credit.
            // A positive net goes to CLOSING_DEBIT and the other column is 0. Opening 100 Dr, 50
            // Dr, 30 Cr and 40 Cr give a net of 80, so CLOSING_DEBIT is 80. A net of -20 gives
            // CLOSING_CREDIT 20 and CLOSING_DEBIT 0.
            stb.Append(" CASE WHEN SUM(OPENING_DEBIT_BASE_CURR) + SUM(DEBIT_BASE_CURR) - SUM(opening_CREDIT_BASE_CURR) - SUM(CREDIT_BASE_CURR) > 0 THEN SUM(OPENING_DEBIT_BASE_CURR) + SUM(DEBIT_BASE_CURR) - SUM(opening_CREDIT_BASE_CURR) -");
            stb.Append(" SUM(CREDIT_BASE_CURR) ELSE 0 END CLOSING_DEBIT,CASE WHEN SUM(OPENING_DEBIT_BASE_CURR) + SUM(DEBIT_BASE_CURR) - SUM(opening_CREDIT_BASE_CURR) - ");
            stb.Append(" SUM(CREDIT_BASE_CURR) > 0 THEN 0 ELSE ABS( SUM(OPENING_DEBIT_BASE_CURR) + SUM(DEBIT_BASE_CURR) - SUM (opening_CREDIT_BASE_CURR) - SUM(CREDIT_BASE_CURR) ) ");
            // The first branch supplies period movement only. Its opening columns are fixed at 0,
            // so it adds to DEBIT/CREDIT_BASE_CURR alone.
            stb.Append(" END CLOSING_CREDIT FROM (SELECT VD.COA_CODE,0 opening_DEBIT_BASE_CURR,0 opening_CREDIT_BASE_CURR,SUM(VD.DEBIT_BASE_CURR)  DEBIT_BASE_CURR,");
            stb.Append(" SUM(VD.CREDIT_BASE_CURR) CREDIT_BASE_CURR,wht.org_id,VD.COST_CENTER_CODE,VD.BU,VD.LOB,VD.LOCATION,VD.EMPLOYEE,VD.POLICY_NO,VD.POLICY_YEAR,");
            stb.Append(" VD.CHANNEL,VD.AGENT,VD.CLAIM_NO FROM GL_VOUCHER_HEADER_T wht INNER JOIN GL_VOUCHER_DETAIL_T VD ON VD.ORG_ID = wht.org_id AND Vd.BRANCH_ID = WHT.BRANCH_ID");
            stb.Append(" AND VD.VOUCHER_TYPE = WHT.VOUCHER_TYPE AND VD.FISCAL_YEAR = WHT.FISCAL_YEAR AND VD.VOUCHER_NO = wht.VOUCHER_NO WHERE wht.VOUCHER_STATUS='A'");
            // Only vouchers with status 'A', dated between DateFrom and ToDate inclusive after
            // TRUNC, are taken, with ORG_ID fixed at 5. Dates are parsed as dd/mm/yyyy here.
            stb.Append(" AND TRUNC(wht.voucher_date) BETWEEN TO_DATE('" + EscapeReportSqlLiteral(model.DateFrom) + "', 'dd/mm/yyyy') AND TO_DATE ('" + EscapeReportSqlLiteral(model.ToDate) + "', 'dd/mm/yyyy') AND wht.ORG_ID = 5");
            // FiscalYear is inserted as bare text. It must therefore render as a number, or the
            // statement will not parse.
            stb.Append(" AND WHT.FISCAL_YEAR = " + model.FiscalYear.ToString() + " GROUP BY VD.COA_CODE,wht.org_id,VD.COST_CENTER_CODE, VD.BU,VD.LOB,VD.LOCATION,VD.EMPLOYEE,VD.POLICY_NO ,");
            // The second branch turns earlier vouchers of the same fiscal year into opening
            // amounts. It is combined with the first by UNION, which removes identical rows.
            stb.Append(" VD.POLICY_YEAR,VD.CHANNEL,VD.AGENT,VD.CLAIM_NO UNION SELECT VD.COA_CODE,SUM(VD.DEBIT_BASE_CURR)  opening_DEBIT_BASE_CURR,SUM(VD.CREDIT_BASE_CURR) opening_CREDIT_BASE_CURR,");
            stb.Append(" 0 DEBIT_BASE_CURR,0 CREDIT_BASE_CURR,wht.org_id,VD.COST_CENTER_CODE,VD.BU,VD.LOB,VD.LOCATION,VD.EMPLOYEE,VD.POLICY_NO,VD.POLICY_YEAR,");
            stb.Append(" VD.CHANNEL,VD.AGENT,VD.CLAIM_NO FROM GL_VOUCHER_HEADER_T wht INNER JOIN GL_VOUCHER_DETAIL_T VD ON VD.ORG_ID = wht.org_id AND Vd.BRANCH_ID = WHT.BRANCH_ID");
            stb.Append(" AND VD.VOUCHER_TYPE = WHT.VOUCHER_TYPE AND VD.FISCAL_YEAR = WHT.FISCAL_YEAR AND VD.VOUCHER_NO = wht.VOUCHER_NO WHERE wht.VOUCHER_STATUS='A'");
            // The opening window runs from the start of period 1 of the fiscal year, read from
            // GL_PERIOD_SETUP_T for org 5 and branch 14, to the day before model.FromDate. That
            // subquery must return exactly one row for the BETWEEN to work.
            stb.Append(" AND TRUNC(wht.voucher_date) BETWEEN (SELECT TRUNC(from_dATE) FROM GL_PERIOD_SETUP_T WHERE FISCAL_YEAR = " + model.FiscalYear.ToString() + " AND PERIOND_NUMBER = 1");
            stb.Append(" AND Org_Id=5 AND BRANCH_ID= 14 ) AND TO_DATE('" + EscapeReportSqlLiteral(model.FromDate) + "', 'dd/mm/yyyy') -1 AND wht.ORG_ID = 5 AND WHT.FISCAL_YEAR = " + model.FiscalYear.ToString() + " GROUP BY");
            stb.Append(" VD.COA_CODE,wht.org_id,VD.COST_CENTER_CODE,VD.BU,VD.LOB,VD.LOCATION,VD.EMPLOYEE,VD.POLICY_NO,VD.POLICY_YEAR ,VD.CHANNEL,VD.AGENT,");
            // The third branch adds carried-forward balances from GL_BALANCES_DIMENSIONS_T period
            // '0' as opening amounts. UNION ALL keeps all of its rows.
            stb.Append(" VD.CLAIM_NO UNION ALL SELECT COA_CODE,SUM(DEBIT_BASE_CURR)  OPENING_DEBIT_BASE_CURR,SUM(CREDIT_BASE_CURR) opening_CREDIT_BASE_CURR,");
            stb.Append(" 0 DEBIT_BASE_CURR,0 CREDIT_BASE_CURR,VD.org_id,VD.COST_CENTER_CODE,VD.BU,VD.LOB,VD.LOCATION,VD.EMPLOYEE,VD.POLICY_NO,VD.POLICY_YEAR,");
            // The inline view adds a NULL POLICY_YEAR column. This gives the balances source the
            // same column list as the voucher branches, which the union requires.
            stb.Append(" VD.CHANNEL,VD.AGENT,VD.CLAIM_NO FROM (SELECT a.*,NULL POLICY_YEAR FROM GL_BALANCES_DIMENSIONS_T a) VD WHERE VD.ORG_ID = 5 AND VD.FISCAL_YEAR = " + model.FiscalYear.ToString());
            stb.Append(" AND VD.period_no = '0' GROUP BY COA_CODE,VD.org_id,VD.COST_CENTER_CODE,VD.BU,VD.LOB,VD.LOCATION,VD.EMPLOYEE,VD.POLICY_NO,VD.POLICY_YEAR,");
            // The organisation, cost-centre and chart-of-account joins are inner, so lines whose
            // codes have no setup row are dropped. Business unit, line of business, location,
            // employee, channel and agent are only looked up, so a missing lookup leaves a null
            // name.
            stb.Append(" VD.CHANNEL,VD.AGENT,VD.CLAIM_NO ) VD INNER JOIN TK_ORGANIZATION_SETUP_T org ON (org.ORG_ID = VD.org_id) INNER JOIN TK_COST_CENTER_SETUP_T STH");
            stb.Append(" ON STH.ORG_ID = VD.ORG_ID AND STH.COST_CENTER_CODE = VD.COST_CENTER_CODE LEFT JOIN BUSINESS_UNIT_T BU ON BU.ORG_ID=VD.ORG_ID AND BU.BU_REF=VD.BU");
            stb.Append(" LEFT JOIN LINE_OF_BUSINESS_T LOB ON LOB.ORG_ID=VD.ORG_ID AND LOB.LOB_REF=VD.LOB LEFT JOIN GL_SUBLEDGER_ACCOUNTS BS ON BS.ORG_ID=VD.ORG_ID");
            stb.Append(" AND BS.SL_CODE=VD.LOCATION AND BS.SL_TYPE='LOC' LEFT JOIN GL_SUBLEDGER_ACCOUNTS SA ON SA.ORG_ID=VD.ORG_ID AND SA.SL_CODE=VD.EMPLOYEE");
            // Channel and agent ids are converted with TO_CHAR to compare against the dimension
            // columns on VD.
            stb.Append(" AND sa.sl_type='EMP' LEFT JOIN AM_DISTRIBUTION_CHANNEL_T DC ON DC.ORG_ID=VD.ORG_ID AND TO_CHAR(DC.CHANNEL_ID)=VD.CHANNEL LEFT JOIN ");
            stb.Append(" AM_AGENT_T A ON A.ORG_ID=VD.ORG_ID AND TO_CHAR(A.AGENT_ID)=VD.AGENT INNER JOIN CHART_OF_ACCOUNT_GL_T COA ON COA.ORG_ID = vd.ORG_ID ");
            stb.Append(" AND coa.COA_CODE = VD.COA_CODE GROUP BY COA.COA_CODE,COA.COA_DESC,org.ORG_DESC,STH.COST_CENTER_DESCRIPTION,vd.COST_CENTER_CODE,VD.BU,");
            stb.Append(" BU.BU_NAME,VD.LOB,LOB.LOB_NAME,VD.LOCATION,BS.SL_DESC,BS.SL_CODE,SA.SL_DESC,VD.EMPLOYEE,VD.POLICY_NO,VD.POLICY_YEAR,VD.CHANNEL,DC.CHANNEL_NAME,");
            // The agent CASE expression is repeated exactly in GROUP BY, as Oracle requires for a
            // grouped computed column.
            stb.Append(" DC.CHANNEL_SHORT_CODE,CASE WHEN VD.AGENT IS NOT NULL THEN 'AGT-'||LPAD(VD.AGENT,7,'0') ELSE NULL END,A.AGENT_NAME,VD.CLAIM_NO");
            stb.Append(" ORDER BY COA.COA_CODE ASC");

            DataTable dt = DB.ExecuteQuery(stb.ToString());

            return dt;

        }


        /// <summary>
        /// Produces the same ledger roll-up as GetAllGeneralLedgerReportData, but also keeps
        /// policy, claim, business unit, line of business, location, employee, channel and agent.
        /// The result has one row per combination of these, so it is larger.
        /// </summary>
        public DataTable GetAllGeneralLedgerReportDataWithDimension(CommonParamsDataModel model)
        {
            StringBuilder stb = new StringBuilder();
            stb.Append("SELECT ");
            stb.Append("COA1.COA_CODE, ");
            stb.Append("COA1.COA_DESC, ");
            stb.Append("COA1.COA_LEVEL, ");
            stb.Append("VD.FISCAL_YEAR, ");
            stb.Append("VD.VCH_MONTH, ");
            stb.Append("VD.BRANCH_ID, ");
            stb.Append("BranchTab.BRANCH_DESC, ");

            stb.Append("VD.COST_CENTER_CODE, ");
            stb.Append("STH.COST_CENTER_DESCRIPTION AS COST_CENTER, ");
            // GL_AMOUNT drops the sign. Debits of 200 against credits of 350 give 150, the same as
            // debits of 350 against credits of 200.
            stb.Append("ABS(SUM(VD.DEBIT_BASE_CURR) - SUM(VD.CREDIT_BASE_CURR)) AS GL_AMOUNT, ");

            stb.Append("VD.POLICY_NO, ");
            stb.Append("VD.CLAIM_NO, ");
            stb.Append("VD.BU, ");
            stb.Append("VD.LOB, ");
            stb.Append("VD.LOCATION, ");
            stb.Append("VD.EMPLOYEE, ");
            stb.Append("VD.CHANNEL, ");
            stb.Append("VD.AGENT ");

            stb.Append("FROM ");
            // The inner query first totals detail lines per branch, year, voucher month, account,
            // cost centre and dimension. The outer query then rolls those totals up the account
            // tree.
            stb.Append("(SELECT ");
            stb.Append("WHT.ORG_ID, ");
            stb.Append("WHT.BRANCH_ID, ");
            stb.Append("WHT.FISCAL_YEAR, ");
            // The month is kept as two-character text, for example '03', so it sorts correctly as
            // text.
            stb.Append("TO_CHAR(WHT.VOUCHER_DATE, 'MM') AS VCH_MONTH, ");
            stb.Append("VD.COA_CODE, ");
            stb.Append("VD.COST_CENTER_CODE, ");
            stb.Append("SUM(VD.DEBIT_BASE_CURR) AS DEBIT_BASE_CURR, ");
            stb.Append("SUM(VD.CREDIT_BASE_CURR) AS CREDIT_BASE_CURR, ");
            stb.Append("VD.POLICY_NO, ");
            stb.Append("VD.CLAIM_NO, ");
            stb.Append("VD.BU, ");
            stb.Append("VD.LOB, ");
            stb.Append("VD.LOCATION, ");
            stb.Append("VD.EMPLOYEE, ");
            stb.Append("VD.CHANNEL, ");
            stb.Append("VD.AGENT ");
            stb.Append("FROM ");
            stb.Append("GL_VOUCHER_HEADER_T WHT ");
            stb.Append("INNER JOIN ");
            stb.Append("GL_VOUCHER_DETAIL_T VD ");
            stb.Append("ON ");
            stb.Append("VD.ORG_ID = WHT.ORG_ID AND ");
            stb.Append("VD.BRANCH_ID = WHT.BRANCH_ID AND ");
            stb.Append("VD.VOUCHER_TYPE = WHT.VOUCHER_TYPE AND ");
            stb.Append("VD.FISCAL_YEAR = WHT.FISCAL_YEAR AND ");
            stb.Append("VD.VOUCHER_NO = WHT.VOUCHER_NO ");
            stb.Append("WHERE ");
            // OrgId is compared as a quoted string after quotes are doubled.
            stb.Append("WHT.ORG_ID = '" + EscapeReportSqlLiteral(model.OrgId) + "' AND ");
            // NVL maps a null status to 'N', so only vouchers explicitly marked 'A' are included.
            stb.Append("NVL(WHT.VOUCHER_STATUS, 'N') = 'A' AND ");
            // All fiscal years up to the current calendar year taken from SYSDATE are included;
            // there is no lower bound.
            stb.Append("WHT.FISCAL_YEAR <= TO_CHAR(SYSDATE,'YYYY') ");
            stb.Append("GROUP BY ");
            stb.Append("WHT.ORG_ID, ");
            stb.Append("WHT.BRANCH_ID, ");
            stb.Append("WHT.FISCAL_YEAR, ");
            stb.Append("TO_CHAR(WHT.VOUCHER_DATE, 'MM'), ");
            stb.Append("VD.COA_CODE, ");
            stb.Append("VD.COST_CENTER_CODE, ");
            stb.Append("VD.POLICY_NO, ");
            stb.Append("VD.CLAIM_NO, ");
            stb.Append("VD.BU, ");
            stb.Append("VD.LOB, ");
            stb.Append("VD.LOCATION, ");
            stb.Append("VD.EMPLOYEE, ");
            stb.Append("VD.CHANNEL, ");
            stb.Append("VD.AGENT ");
            stb.Append(") VD ");
            stb.Append("INNER JOIN ");
            stb.Append("CHART_OF_ACCOUNT_GL_T COA ");
            stb.Append("ON ");
            stb.Append("COA.ORG_ID = VD.ORG_ID AND ");
            stb.Append("COA.COA_CODE = VD.COA_CODE ");
            stb.Append("INNER JOIN ");
            stb.Append("CHART_OF_ACCOUNT_GL_T COA1 ");
            stb.Append("ON ");
            stb.Append("COA1.ORG_ID = VD.ORG_ID AND ");
            // COA1 matches every chart account whose code is a prefix of the posted account. A
            // posting to 1101001 is therefore counted under 1, 11, 1101 and 1101001 wherever those
            // codes exist, which gives totals at each level.
            stb.Append("COA1.COA_CODE = SUBSTR(COA.COA_CODE, 1, LENGTH(COA1.COA_CODE)) ");
            stb.Append("INNER JOIN ");
            stb.Append("TK_BRANCH_SETUP_T BranchTab ");
            stb.Append("ON ");
            stb.Append("BranchTab.ORG_ID = VD.ORG_ID AND ");
            stb.Append("BranchTab.BRANCH_ID = VD.BRANCH_ID ");
            stb.Append("INNER JOIN ");
            stb.Append("TK_COST_CENTER_SETUP_T STH ");
            stb.Append("ON ");
            stb.Append("STH.ORG_ID = VD.ORG_ID AND ");
            stb.Append("STH.COST_CENTER_CODE = VD.COST_CENTER_CODE ");

            // Grouping by the COA1 ancestor merges every posted child account into that ancestor's
            // row. The dimension columns keep rows apart when their values differ.
            stb.Append("GROUP BY ");
            stb.Append("COA1.COA_CODE, ");
            stb.Append("COA1.COA_DESC, ");
            stb.Append("COA1.COA_LEVEL, ");
            stb.Append("VD.FISCAL_YEAR, ");
            stb.Append("VD.VCH_MONTH, ");
            stb.Append("VD.BRANCH_ID, ");
            stb.Append("BranchTab.BRANCH_DESC, ");
            stb.Append("VD.COST_CENTER_CODE, ");
            stb.Append("STH.COST_CENTER_DESCRIPTION, ");
            stb.Append("VD.POLICY_NO, ");
            stb.Append("VD.CLAIM_NO, ");
            stb.Append("VD.BU, ");
            stb.Append("VD.LOB, ");
            stb.Append("VD.LOCATION, ");
            stb.Append("VD.EMPLOYEE, ");
            stb.Append("VD.CHANNEL, ");
            stb.Append("VD.AGENT ");
            stb.Append("ORDER BY ");
            stb.Append("COA1.COA_CODE, ");
            stb.Append("COA1.COA_DESC, ");
            stb.Append("COA1.COA_LEVEL, ");
            stb.Append("VD.FISCAL_YEAR, ");
            stb.Append("VD.VCH_MONTH, ");
            stb.Append("VD.BRANCH_ID, ");
            stb.Append("BranchTab.BRANCH_DESC, ");
            stb.Append("VD.COST_CENTER_CODE, ");
            stb.Append("STH.COST_CENTER_DESCRIPTION ");

            DataTable dt = DB.ExecuteQuery(stb.ToString());

            return dt;
        }

        /// <summary>
        /// Returns ledger totals per account level, fiscal year, voucher month, branch and cost
        /// centre, with no posting dimensions.
        /// </summary>
        public DataTable GetAllGeneralLedgerReportData(CommonParamsDataModel model)
        {
            StringBuilder stb = new StringBuilder();
            stb.Append("SELECT ");
            stb.Append("COA1.COA_CODE, ");
            stb.Append("COA1.COA_DESC, ");
            stb.Append("COA1.COA_LEVEL, ");
            stb.Append("VD.FISCAL_YEAR, ");
            stb.Append("VD.VCH_MONTH, ");
            stb.Append("VD.BRANCH_ID, ");
            stb.Append("BranchTab.BRANCH_DESC, ");

            stb.Append("VD.COST_CENTER_CODE, ");
            stb.Append("STH.COST_CENTER_DESCRIPTION AS COST_CENTER, ");
            // As in the dimension version, GL_AMOUNT is the absolute net, so debit-heavy and
            // credit-heavy totals look alike.
            stb.Append("ABS(SUM(VD.DEBIT_BASE_CURR) - SUM(VD.CREDIT_BASE_CURR)) AS GL_AMOUNT ");

            stb.Append("FROM ");
            stb.Append("(SELECT ");
            stb.Append("WHT.ORG_ID, ");
            stb.Append("WHT.BRANCH_ID, ");
            stb.Append("WHT.FISCAL_YEAR, ");
            stb.Append("TO_CHAR(WHT.VOUCHER_DATE, 'MM') AS VCH_MONTH, ");
            stb.Append("VD.COA_CODE, ");
            stb.Append("VD.COST_CENTER_CODE, ");
            stb.Append("SUM(VD.DEBIT_BASE_CURR) AS DEBIT_BASE_CURR, ");
            stb.Append("SUM(VD.CREDIT_BASE_CURR) AS CREDIT_BASE_CURR ");
            stb.Append("FROM ");
            stb.Append("GL_VOUCHER_HEADER_T WHT ");
            stb.Append("INNER JOIN ");
            stb.Append("GL_VOUCHER_DETAIL_T VD ");
            stb.Append("ON ");
            stb.Append("VD.ORG_ID = WHT.ORG_ID AND ");
            stb.Append("VD.BRANCH_ID = WHT.BRANCH_ID AND ");
            stb.Append("VD.VOUCHER_TYPE = WHT.VOUCHER_TYPE AND ");
            stb.Append("VD.FISCAL_YEAR = WHT.FISCAL_YEAR AND ");
            stb.Append("VD.VOUCHER_NO = WHT.VOUCHER_NO ");
            stb.Append("WHERE ");
            // The organisation and status filters match the dimension version; only the filter
            // order differs.
            stb.Append("WHT.ORG_ID = '" + EscapeReportSqlLiteral(model.OrgId) + "' AND ");
            stb.Append("WHT.FISCAL_YEAR <= TO_CHAR(SYSDATE,'YYYY') AND ");
            stb.Append("NVL(WHT.VOUCHER_STATUS, 'N') = 'A'");
            stb.Append("GROUP BY ");
            stb.Append("WHT.ORG_ID, ");
            stb.Append("WHT.BRANCH_ID, ");
            stb.Append("WHT.FISCAL_YEAR, ");
            stb.Append("TO_CHAR(WHT.VOUCHER_DATE, 'MM'), ");
            stb.Append("VD.COA_CODE, ");
            stb.Append("VD.COST_CENTER_CODE ");
            stb.Append(") VD ");
            stb.Append("INNER JOIN ");
            stb.Append("CHART_OF_ACCOUNT_GL_T COA ");
            stb.Append("ON ");
            stb.Append("COA.ORG_ID = VD.ORG_ID AND ");
            stb.Append("COA.COA_CODE = VD.COA_CODE ");
            stb.Append("INNER JOIN ");
            stb.Append("CHART_OF_ACCOUNT_GL_T COA1 ");
            stb.Append("ON ");
            stb.Append("COA1.ORG_ID = VD.ORG_ID AND ");
            // The prefix join repeats each posted amount under every ancestor code, so summing
            // GL_AMOUNT across all levels counts it more than once.
            stb.Append("COA1.COA_CODE = SUBSTR(COA.COA_CODE, 1, LENGTH(COA1.COA_CODE)) ");
            stb.Append("INNER JOIN ");
            stb.Append("TK_BRANCH_SETUP_T BranchTab ");
            stb.Append("ON ");
            stb.Append("BranchTab.ORG_ID = VD.ORG_ID AND ");
            stb.Append("BranchTab.BRANCH_ID = VD.BRANCH_ID ");
            stb.Append("INNER JOIN ");
            stb.Append("TK_COST_CENTER_SETUP_T STH ");
            stb.Append("ON ");
            stb.Append("STH.ORG_ID = VD.ORG_ID AND ");
            stb.Append("STH.COST_CENTER_CODE = VD.COST_CENTER_CODE ");

            stb.Append("GROUP BY ");
            stb.Append("COA1.COA_CODE, ");
            stb.Append("COA1.COA_DESC, ");
            stb.Append("COA1.COA_LEVEL, ");
            stb.Append("VD.FISCAL_YEAR, ");
            stb.Append("VD.VCH_MONTH, ");
            stb.Append("VD.BRANCH_ID, ");
            stb.Append("BranchTab.BRANCH_DESC, ");
            stb.Append("VD.COST_CENTER_CODE, ");
            stb.Append("STH.COST_CENTER_DESCRIPTION ");
            stb.Append("ORDER BY ");
            stb.Append("COA1.COA_CODE, ");
            stb.Append("COA1.COA_DESC, ");
            stb.Append("COA1.COA_LEVEL, ");
            stb.Append("VD.FISCAL_YEAR, ");
            stb.Append("VD.VCH_MONTH, ");
            stb.Append("VD.BRANCH_ID, ");
            stb.Append("BranchTab.BRANCH_DESC, ");
            stb.Append("VD.COST_CENTER_CODE, ");
            stb.Append("STH.COST_CENTER_DESCRIPTION ");

            DataTable dt = DB.ExecuteQuery(stb.ToString());

            return dt;
        }

        #endregion

        /// <summary>
        /// Converts a value to text with every single quote doubled, so a quote in the value stays
        /// inside the surrounding quoted SQL literal. A null value returns null.
        /// </summary>
        private static string EscapeReportSqlLiteral(object value)
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }
    }
}
