/*
 * Builds two Oracle report queries as SQL text from a CommonParamsDataModel, runs each through
 * DB.ExecuteQuery and returns the raw DataTable. The general ledger query lists voucher lines for
 * one organisation, branch and fiscal year within a date range. Each line carries its account's
 * opening balance, and the query adds one summary row for each account that has an opening balance
 * but no voucher in the range. The surrender query lists settlements of two settlement types with
 * policy, owner, contribution and agency details, optionally limited by settlement date. Neither
 * method keeps state, and every filter value is spliced straight into the SQL text, so the two
 * methods can be called in any order.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.ILAS;


namespace FenleRex.WelneLix.Services.Reports
{
	public partial class ReportsService
	{
		#region  General Ledger
		/// <summary>
		/// Returns ledger rows ordered by account code, then raw voucher date, then voucher number.
		/// DateFrom and DateTo must be text that TO_DATE can read in the format from
		/// PelnoLor.GetGlobalInputDateFormat, which is lower-cased before use. Both dates are
		/// always applied here.
		/// </summary>
		public DataTable GetGeneralLedgerReportData(CommonParamsDataModel model)
		{
			// Only the two date strings go through EscapeSqlLiteral; OrgId, BranchId, FiscalYear
			// and AppId are appended further down through ToString.
			var dateFrom = EscapeSqlLiteral(model.DateFrom);
			var dateTo = EscapeSqlLiteral(model.DateTo);
			// VOUCHER_DATE_orignal keeps the raw date so the final ORDER BY sorts in date order.
			// VOUCHER_DATE and VOUCHER_DATE_EXCEL hold the same date as text in
			// DateFormats.DD_MM_YYYY, and sorting on that text would put the day first.
			var query = new StringBuilder("SELECT VOUCHER_DATE VOUCHER_DATE_orignal,to_char(VOUCHER_DATE,'" + DateFormats.DD_MM_YYYY + "') VOUCHER_DATE_EXCEL,to_char(VOUCHER_DATE,'" + DateFormats.DD_MM_YYYY + "') VOUCHER_DATE, org.org_desc,BRANCHTAB.BRANCH_ID, BranchTab.BRANCH_DESC,det3.DESCRIPTION VOUCHER_STATUS, VD.VOUCHER_TYPE, STH2.VOUCHER_DESCRIPTION VOUCHER_DESCRITION,vd.COST_CENTER_CODE,");

			// SLBREAKUP is the constant 'N' on every voucher row.
			query.Append(" VD.VOUCHER_NO,STH.COST_CENTER_DESCRIPTION COST_CENTER,COA.COA_CODE,COA.COA_DESC,ROW_DESCRIPTION,SA.SL_DESC,'N' SLBREAKUP,");

			// Each CASE in this block compares the literals 'N' and 'Y', so the test is always
			// false. SL_TYPE and SL_CODE come out empty, and the debit and credit columns take the
			// voucher-detail amounts rather than sub-ledger amounts.
			query.Append(" CASE WHEN 'N' = 'Y' THEN SL.SL_TYPE ELSE '' END SL_TYPE,");
			query.Append(" CASE WHEN 'N' = 'Y' THEN case WHEN sl.sl_type='AGT' AND SL.SL_CODE IS NOT NULL THEN 'AGT-'||LPAD(SL.SL_CODE,7,'0')  ELSE SL.SL_CODE END ELSE '' END SL_CODE ,");

			query.Append(" CASE WHEN 'N' = 'Y' THEN NVL(SL.DEBIT_BASE_CURR,VD.DEBIT_BASE_CURR) ELSE VD.DEBIT_BASE_CURR END DEBIT_BASE_CURR ,");
			query.Append(" CASE WHEN 'N' = 'Y' THEN NVL(SL.CREDIT_BASE_CURR,vd.CREDIT_BASE_CURR) ELSE vd.CREDIT_BASE_CURR END CREDIT_BASE_CURR ,");
			// Accounts with no row in the opening subquery get nulls from the outer join, and NVL
			// turns those into 0.
			query.Append(" nvl(opening_DEBIT_BASE_CURR, 0) OPENING_DEBIT_BASE_CURR,  nvl(opening_CREDIT_BASE_CURR, 0) opening_CREDIT_BASE_CURR,VD.INSTRUMENT_TYPE,VD.INSTRUMENT_NUMBER,VD.INSTRUMENT_NARRATION,");


			// The agent number gets the AGT- prefix and is left-padded with zeros to seven
			// characters, so 42 becomes AGT-0000042. A null BU shows as '-', and a null agent
			// stays null.
			query.Append(" VD.POLICY_YEAR,VD.POLICY_NO,VD.ENDORSEMENT_NO,VD.CLAIM_NO,NVL(VD.BU,'-') BU,VD.LOB,VD.LOCATION,VD.EMPLOYEE, case when VD.AGENT is not null then 'AGT-'||LPAD(VD.AGENT,7,'0') else NULL END AGENT, DC.CHANNEL_SHORT_CODE CHANNEL ");

			query.Append(" FROM GL_VOUCHER_HEADER_T wht");
			query.Append(" INNER JOIN GL_VOUCHER_DETAIL_T VD ON VD.ORG_ID = wht.org_id ");
			query.Append(" AND Vd.BRANCH_ID = WHT.BRANCH_ID AND VD.VOUCHER_TYPE = WHT.VOUCHER_TYPE");
			query.Append(" AND VD.FISCAL_YEAR = WHT.FISCAL_YEAR AND VD.VOUCHER_NO = wht.VOUCHER_NO");
			// These outer joins keep voucher lines that have no sub-ledger entry or no sub-ledger
			// account; SL_DESC is then null.
			query.Append(" LEFT OUTER JOIN GL_SUB_LEDGER_DETAIL_T SL ON VD.ORG_ID = SL.org_id AND Vd.BRANCH_ID = SL.BRANCH_ID AND VD.VOUCHER_TYPE = SL.VOUCHER_TYPE");
			query.Append(" AND VD.FISCAL_YEAR = SL.FISCAL_YEAR AND VD.VOUCHER_NO = SL.VOUCHER_NO AND VD.DETAIL_SR_NO = SL.DETAIL_SR_NO");
			query.Append(" LEFT OUTER JOIN GL_SUBLEDGER_ACCOUNTS SA ON (SA.ORG_ID=SL.ORG_ID AND SA.SL_CODE=SL.SL_CODE AND SA.SL_TYPE=SL.SL_TYPE)");
			// The TAB subquery gives the opening balance per organisation, branch and account. It
			// adds voucher totals from the start of period 1 up to the day before DateFrom to the
			// period 0 rows of GL_BALANCES_HEADER_T. For example, a period 0 debit of 500 plus
			// earlier voucher debits of 200 gives an opening debit of 700.
			query.Append(" LEFT OUTER JOIN (SELECT  org_id, branch_id,COA_CODE,SUM(opening_DEBIT_BASE_CURR) opening_DEBIT_BASE_CURR,SUM(opening_CREDIT_BASE_CURR) opening_CREDIT_BASE_CURR from (SELECT wht.org_id,wht.branch_id, VD.COA_CODE, SUM(VD.DEBIT_BASE_CURR) opening_DEBIT_BASE_CURR, SUM(VD.CREDIT_BASE_CURR) opening_CREDIT_BASE_CURR");
			query.Append(" FROM GL_VOUCHER_HEADER_T wht INNER JOIN GL_VOUCHER_DETAIL_T VD  ON VD.ORG_ID = wht.org_id  AND Vd.BRANCH_ID = WHT.BRANCH_ID");
			query.Append(" AND VD.VOUCHER_TYPE = WHT.VOUCHER_TYPE AND VD.FISCAL_YEAR = WHT.FISCAL_YEAR AND VD.VOUCHER_NO = wht.VOUCHER_NO");
			// The opening range starts at period 1's from-date for this fiscal year, organisation
			// and branch. If no such period row exists, the subquery yields null, BETWEEN matches
			// no vouchers, and only the period 0 balances count.
			query.Append(" AND trunc(wht.voucher_date) between (SELECT trunc(from_dATE) FROM GL_PERIOD_SETUP_T WHERE FISCAL_YEAR = '" + model.FiscalYear.ToString() + "' AND PERIOND_NUMBER = 1 ");
			// Subtracting 1 from the Oracle date steps back one day. A DateFrom of day 15
			// therefore stops the opening totals at day 14, so no voucher is counted both as
			// opening and as a row in the range.
			query.Append(" and Org_Id=" + model.OrgId.ToString() + "  and branch_id = " + model.BranchId.ToString() + " ) AND TO_DATE('" + dateFrom + "', '" + PelnoLor.GetGlobalInputDateFormat().ToLower() + "')" + "-1");
			// BETWEEN with BranchId on both ends matches just that one branch.
			query.Append(" AND wht.ORG_ID = " + model.OrgId.ToString() + " AND wht.branch_id BETWEEN " + model.BranchId.ToString() + " AND " + model.BranchId.ToString() + " AND WHT.FISCAL_YEAR = '" + model.FiscalYear.ToString() + "'");
			query.Append(" GROUP BY wht.org_id,wht.branch_id, VD.COA_CODE");
			query.Append(" UNION ALL SELECT wht.org_id,wht.branch_id, COA_CODE, SUM(DEBIT_BASE_CURR) OPENING_DEBIT_BASE_CURR,  SUM(CREDIT_BASE_CURR) opening_CREDIT_BASE_CURR");
			query.Append(" FROM GL_BALANCES_HEADER_T wht ");
			query.Append(" WHERE wht.ORG_ID = " + model.OrgId.ToString() + " AND wht.branch_id  BETWEEN " + model.BranchId.ToString() + " AND " + model.BranchId.ToString() + " AND WHT.FISCAL_YEAR = '" + model.FiscalYear.ToString() + "'");
			// UNION ALL keeps both sources even when the same account appears in each, and the
			// outer GROUP BY adds them into one row per account.
			query.Append(" AND wht.period_no = '0' GROUP BY  wht.org_id, wht.branch_id ,COA_CODE ) opening  GROUP BY org_id,branch_id, COA_CODE) TAB");
			query.Append(" ON vd.org_id=tab.org_id and Vd.BRANCH_ID = Tab.BRANCH_ID and Vd.COA_CODE = Tab.COA_CODE");
			// These inner joins drop any voucher line whose account, branch, cost centre, voucher
			// type or organisation has no setup row.
			query.Append(" INNER JOIN CHART_OF_ACCOUNT_GL_T COA ON COA.ORG_ID = VD.ORG_ID AND coa.COA_CODE = VD.COA_CODE");
			query.Append(" INNER JOIN TK_BRANCH_SETUP_T BranchTab  ON branchtab.org_id = vd.org_id AND BranchTab.Branch_Id = vd.BRANCH_ID");
			query.Append(" Inner join TK_COST_CENTER_SETUP_T STH on STH.ORG_ID = WHT.ORG_ID AND STH.COST_CENTER_CODE = VD.COST_CENTER_CODE");
			query.Append(" INNER JOIN GL_VOUCHER_TYPE_T STH2 ON STH2.ORG_ID = vd.ORG_ID AND STH2.VOUCHER_TYPE =  VD.VOUCHER_TYPE");
			query.Append(" INNER JOIN TK_ORGANIZATION_SETUP_T org ON (org.ORG_ID = wht.org_id)");
			// CHANNEL_ID is converted with to_char so it can be compared with VD.CHANNEL. Because
			// this is a left join, lines with no matching channel keep a null CHANNEL.
			query.Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T DC ON DC.ORG_ID=VD.ORG_ID AND to_char(DC.CHANNEL_ID)=VD.CHANNEL");
			// The status text comes from the 'VOUCHER STATUS' parameter setup for AppId. Vouchers
			// whose status abbreviation has no entry there are dropped by these inner joins.
			query.Append(" INNER JOIN GEN_PARAM_SETUPHD_T STH3  ON STH3.ORG_ID = vd.ORG_ID ");
			query.Append("  AND STH3.Application_id = " + model.AppId.ToString() + " AND(STH3.SETUP_NAME = 'VOUCHER STATUS')");
			query.Append(" INNER JOIN GEN_PARAM_SETUP_DTL_T det3  ON det3.ORG_ID = sth3.ORG_ID AND det3.Application_id = STH3.Application_ID   AND det3.SETUP_ID = sth3.SETUP_ID  AND det3.ABBREVIATION = wht.VOUCHER_STATUS");

			// Main rows are vouchers dated from DateFrom to DateTo inclusive; TRUNC removes the
			// time of day before the comparison.
			query.Append(" WHERE trunc(wht.voucher_date) between " +
				" TO_DATE('" + dateFrom + "','" + PelnoLor.GetGlobalInputDateFormat().ToLower() + "')" +
				" " +
				" AND TO_DATE('" + dateTo + "', '" + PelnoLor.GetGlobalInputDateFormat().ToLower() + "')");
			query.Append(" AND wht.ORG_ID = " + model.OrgId.ToString() + " AND wht.branch_id BETWEEN " + model.BranchId.ToString() + " AND " + model.BranchId.ToString() + " AND WHT.FISCAL_YEAR = '" + model.FiscalYear.ToString() + "'");

			// This branch adds one row per account that has an opening balance but no voucher in
			// the range, so such accounts still appear. Its columns must match the first SELECT in
			// count and position, with nulls for voucher fields and 0 for the period debit and
			// credit.
			query.Append(" union all SELECT NULL,NULL ,NULL , NULL , NULL , NULL , NULL , NULL , NULL , NULL , NULL , NULL ,COA.COA_CODE, COA.COA_DESC, NULL, NULL, NULL, NULL, NULL, 0, 0,");
			query.Append(" sum(NVL(opening_DEBIT_BASE_CURR, 0)) OPENING_DEBIT_BASE_CURR, sum(NVL(opening_CREDIT_BASE_CURR, 0)) opening_CREDIT_BASE_CURR,NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL");
			query.Append(" from ( SELECT wht.org_id,wht.branch_id, VD.COA_CODE, SUM(VD.DEBIT_BASE_CURR) opening_DEBIT_BASE_CURR, SUM(VD.CREDIT_BASE_CURR) opening_CREDIT_BASE_CURR");
			query.Append(" FROM GL_VOUCHER_HEADER_T wht");
			query.Append(" INNER JOIN GL_VOUCHER_DETAIL_T VD  ON VD.ORG_ID = wht.org_id  AND Vd.BRANCH_ID = WHT.BRANCH_ID AND VD.VOUCHER_TYPE = WHT.VOUCHER_TYPE AND VD.FISCAL_YEAR = WHT.FISCAL_YEAR AND VD.VOUCHER_NO = wht.VOUCHER_NO");

			query.Append(" WHERE trunc(wht.voucher_date) between   (SELECT trunc(from_dATE) FROM GL_PERIOD_SETUP_T WHERE FISCAL_YEAR = '" + model.FiscalYear.ToString() + "' AND PERIOND_NUMBER = 1  AND Org_Id= " + model.OrgId.ToString() + " and branch_id = " + model.BranchId.ToString() + " )" +
				" AND TO_DATE('" + dateFrom + "', '" + PelnoLor.GetGlobalInputDateFormat().ToLower() + "')" + "-1 AND wht.ORG_ID = " + model.OrgId.ToString() + " AND wht.branch_id BETWEEN " + model.BranchId.ToString() + " AND " + model.BranchId.ToString() + " AND WHT.FISCAL_YEAR = '" + model.FiscalYear.ToString() + "'");
			query.Append(" GROUP BY wht.org_id,wht.branch_id, VD.COA_CODE");
			query.Append(" UNION ALL SELECT wht.org_id,wht.branch_id, COA_CODE, SUM(DEBIT_BASE_CURR) OPENING_DEBIT_BASE_CURR,  SUM(CREDIT_BASE_CURR) opening_CREDIT_BASE_CURR FROM GL_BALANCES_HEADER_T wht");
			query.Append(" WHERE wht.ORG_ID =" + model.OrgId.ToString() + " AND wht.branch_id  BETWEEN " + model.BranchId.ToString() + " AND " + model.BranchId.ToString() + " AND WHT.FISCAL_YEAR = '" + model.FiscalYear.ToString() + "'");
			query.Append(" AND wht.period_no = '0' GROUP BY  wht.org_id, wht.branch_id ,COA_CODE ) opening");
			query.Append(" INNER JOIN CHART_OF_ACCOUNT_GL_T COA ON COA.ORG_ID = opening.ORG_ID AND coa.COA_CODE = opening.COA_CODE");
			// The NOT IN list holds every account that had a voucher in the range, so accounts
			// already shown with voucher rows are not repeated as summary rows.
			query.Append(" WHERE opening.COA_CODE NOT IN (");
			query.Append(" SELECT distinct coa_code from  GL_VOUCHER_HEADER_T wht");
			query.Append(" INNER JOIN  GL_VOUCHER_DETAIL_T VD ON VD.ORG_ID = wht.org_id  AND Vd.BRANCH_ID = WHT.BRANCH_ID	AND VD.VOUCHER_TYPE = WHT.VOUCHER_TYPE  AND VD.FISCAL_YEAR = WHT.FISCAL_YEAR   AND VD.VOUCHER_NO = wht.VOUCHER_NO");
			query.Append(" where trunc(wht.voucher_date) between  TO_DATE('" + dateFrom + "','" + PelnoLor.GetGlobalInputDateFormat().ToLower() + "')" +
				"  AND TO_DATE('" + dateTo + "', '" + PelnoLor.GetGlobalInputDateFormat().ToLower() + "') AND wht.ORG_ID = " + model.OrgId.ToString() + " AND wht.branch_id BETWEEN " + model.BranchId.ToString() + " AND " + model.BranchId.ToString() + " AND WHT.FISCAL_YEAR = " + model.FiscalYear.ToString()
				+ ")");
			// The GROUP BY belongs to the second branch only. The ORDER BY sorts the whole union
			// using the column names of the first SELECT.
			query.Append(" group by COA.COA_CODE,COA.COA_DESC ORDER BY COA_CODE, VOUCHER_DATE_orignal,voucher_no");
			// Callers read the columns by the SQL aliases exactly as spelled above.
			var dt = DB.ExecuteQuery(query.ToString());
			return dt;

		}
		#endregion
		#region Surender

		/// <summary>
		/// Returns one row per matching settlement, with the highest settlement number first.
		/// Unlike the ledger report, the date range is optional: it is applied only when both
		/// DateFrom and DateTo are non-empty.
		/// </summary>
		public DataTable GetSurrenderReportQuery(CommonParamsDataModel model)
		{
			// The riders CTE sums rider contributions per document key for benefits mapped with
			// type 'R'. Joining it later then adds one total per document instead of one row per
			// rider.
			var query = new StringBuilder("WITH riders AS (SELECT riderss.ORG_ID, riderss.BRANCH_ID, riderss.MAIN_PRODUCT_CODE, riderss.SUB_PRODUCT_CODE, riderss.TAKAFUL_TYPE, riderss.DOCUMENT_TYPE, riderss.RECORD_TYPE, riderss.DOCUMENT_YEAR, riderss.ISSUE_COUNT, riderss.ENDORSEMENT_NO, riderss.APPLICATION_ID, riderss.DOCUMENT_NO, Sum(nvl(riderss.CONTRIBUTION, 0)) AS Tot_Cont ");
			query.Append(" FROM IL_DOC_HEADER_T a\tLEFT OUTER JOIN TK_ILL_DOC_RIDERS riderss ON (a.ORG_ID = riderss.ORG_ID AND a.BRANCH_ID = riderss.BRANCH_ID AND a.MAIN_PRODUCT_CODE = riderss.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = riderss.SUB_PRODUCT_CODE AND a.TAKAFUL_TYPE = riderss.TAKAFUL_TYPE AND a.DOCUMENT_TYPE = riderss.DOCUMENT_TYPE AND a.RECORD_TYPE = riderss.RECORD_TYPE AND a.DOCUMENT_YEAR = riderss.DOCUMENT_YEAR AND a.ISSUE_COUNT = riderss.ISSUE_COUNT AND a.ENDORSEMENT_NO = riderss.ENDORSEMENT_NO AND a.APPLICATION_ID = riderss.APPLICATION_ID AND a.DOCUMENT_NO = riderss.DOCUMENT_NO)");
			query.Append(" LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T gbst ON riderss.ORG_ID = gbst.ORG_ID AND riderss.BENEFIT_CODE = gbst.BENEFIT_CODE AND riderss.APPLICATION_ID = gbst.APPLICATION_ID ");
			query.Append(" INNER JOIN GLAS_SUB_PROD_BENEFIT_MAP_T SPBM ON (riderss.ORG_ID = SPBM.ORG_ID AND riderss.MAIN_PRODUCT_CODE = SPBM.MAIN_PRODUCT_CODE AND riderss.SUB_PRODUCT_CODE = SPBM.SUB_PRODUCT_CODE AND riderss.BENEFIT_CODE = SPBM.BENEFIT_CODE) ");
			query.Append(" WHERE SPBM.MAPPING_TYPE = 'R' ");
			query.Append(" GROUP BY riderss.ORG_ID, riderss.BRANCH_ID, riderss.MAIN_PRODUCT_CODE, riderss.SUB_PRODUCT_CODE, riderss.TAKAFUL_TYPE, riderss.DOCUMENT_TYPE, riderss.RECORD_TYPE, riderss.DOCUMENT_YEAR, riderss.ISSUE_COUNT, riderss.ENDORSEMENT_NO, riderss.APPLICATION_ID, riderss.DOCUMENT_NO) ");
			// Payment mode codes A, H, M and Q map to display text, and any other code shows '-'.
			// comm_date is filled only for document type 'P' and uses a fixed format. The other
			// dates use DateFormats.DD_MON_YYYY_DASH.
			query.Append(" SELECT SETT.SETT_NO settlement_number,SETT_T.TYPE_DESCRIPTION settlement_type, rn.PARTNER_REGION_NAME Region, apbt.PARTNER_BRANCH_NAME branchname, ch.agent_code DataColumn11, a.master_ref_no MembershipNumber, CASE WHEN a.document_type = 'P' THEN TO_CHAR(a.comm_Date,'DD-Mon-YYYY') ELSE NULL END AS comm_date, " + DBSyntax.NVL + "(clt_OW.CLIENT_DESC, '') AS OwnerName, " + DBSyntax.NVL + "(clnt.CLIENT_DESC, '') InsuredPerson, ow.CNIC_NO  MemberCNIC, " + DBSyntax.NVL + "(clnt.CLIENT_DESC, '') InsuredName, a.CNIC_NO , cty.city_name City, CASE WHEN sett.POST_FLAG = 'Y' THEN 'POSTED' ELSE 'NOT POSTED' END Post_Tag, TO_CHAR(a.ISSUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') MembershipIssueDate, dss.STATUS_DESC MembershipStatus, CASE WHEN a.PAYMENT_MODE = 'A' THEN 'ANNUALLY' WHEN a.PAYMENT_MODE = 'H' THEN 'HALF YEARLY' WHEN a.PAYMENT_MODE = 'M' THEN 'MONTHLY' WHEN a.PAYMENT_MODE = 'Q' THEN 'QUATERLY' \tELSE '-' END AS ModeofContribution,");
			// TotalContribution sums modal basic contribution over installments whose posting tag
			// is 'Y', with a null tag counted as not posted. AdhocContribution sums allocation
			// amounts of type '2'. Each is null when no row matches.
			query.Append(" (SELECT SUM(inst.BASIC_CONTRIBUTION_MODAL) FROM IL_DOC_INSTALLMENTS_ALLOC_T inst WHERE " + DocHeaderUtilityILAS.GetRelationWhere("inst", "a") + " AND " + DBSyntax.NVL + "(inst.POSTING_TAG, 'N') = 'Y') TotalContribution, ");
			query.Append(" (SELECT SUM(IDAHD.AMOUNT) from IL_DOC_ALLOCATIONHD_T IDAHD WHERE " + DocHeaderUtilityILAS.GetRelationWhere("IDAHD", "a") + " AND IDAHD.ALLOCATION_TYPE = '2' ) AdhocContribution, a.BASIC_CONTRIBUTION_MODAL BasicContribution,");
			// AnnualContribution adds the rider total from the CTE to the contribution of the base
			// benefit joined as e, counting each null as 0; a rider total of 300 and a base of
			// 1200 give 1500. SurrenderValue and NET_SETTLEMENT_AMOUNT read the same column.
			query.Append(" sett.NET_SETTLEMENT_AMOUNT AS SurrenderValue, CASE WHEN sett.SETTLEMENT_CATEGORY_CODE = 1 THEN 'Money Transfer' ELSE 'Payable' END Settlement_Category, sett.ZAKAT_CHARGES AS Zakat_Deduction, sett.SURRENDER_CHARGES, sett.SURRENDER_PROCESSING_FEE AS Processing_fee, sett.NET_SETTLEMENT_AMOUNT, CASE WHEN sett.SETT_PAYABLE_TO = 1 THEN 'Owner' WHEN sett.SETT_PAYABLE_TO = 2 THEN 'Member' ELSE 'Beneficiary' END AS Payable_To, CASE WHEN sett.PAYMENT_TYPE = 'C' THEN 'Cheque' ELSE 'Online' END AS Payment_Method, g.description AS PLAN, ITST.TOPUP_AMOUNT TopUpContribution, nvl(r.Tot_Cont, 0) + nvl(e.CONTRIBUTION, 0) AS AnnualContribution, to_char(sett.SETT_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') AS SurrenderDate, z.channel_name AgencyName, CASE  WHEN sett_t.CONTRIBUTION_TYPE = 'R' THEN 'Basic' ELSE 'Topup' END Basicortopup FROM IL_DOC_SETTLEMENT_HD_T sett ");
			query.Append(" LEFT OUTER JOIN il_doc_header_t a ON (a.ORG_ID = sett.ORG_ID AND a.BRANCH_ID = sett.BRANCH_ID AND a.DOC_REFERENCE_KEY = sett.PMD_REF_NO_KEY)");
			// The owner is the 'CL' client entry when PAYER_SAME_TAG is 'Y' or null, and the 'PY'
			// entry otherwise. DocHeaderUtilityILAS.GetRelationWhere supplies the condition
			// relating each alias to a.
			query.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_T clt_ow ON (" + DocHeaderUtilityILAS.GetRelationWhere("clt_ow", "a") + " AND clt_ow.ENTRY_TYPE = CASE WHEN " + DBSyntax.NVL + "(a.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END )");
			query.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T ow ON (" + DocHeaderUtilityILAS.GetRelationWhere("ow", "a") + " AND OW.CLIENT_CODE = clt_ow.CLIENT_CODE)");
			// City comes only from the client's correspondence address with entry type 'CL'.
			query.Append(" LEFT OUTER JOIN il_doc_address_t b ON (" + DocHeaderUtilityILAS.GetRelationWhere("b", "a") + " AND b.CLIENT_CODE = a.CLIENT_CODE AND b.CORRESPONDENCE_TAG = 'Y' AND b.ENTRY_TYPE = 'CL' )");
			query.Append(" LEFT OUTER JOIN COUNTRY_city_t CTY ON (CTY.COUNTRY_CODE = B.COUNTRY_CODE AND CTY.STATE_CODE = B.STATE_CODE AND CTY.CITY_CODE = B.CITY_CODE)");
			query.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_T clnt ON (" + DocHeaderUtilityILAS.GetRelationWhere("clnt", "a") + " AND clnt.CLIENT_CODE = a.CLIENT_CODE)");
			query.Append(" LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON (dss.ORG_ID = a.ORG_ID AND dss.STATUS_CODE = a.undwt_status)");
			query.Append(" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T z ON (a.org_id = z.ORG_ID AND a.channel_id = z.CHANNEL_ID)");
			query.Append(" LEFT OUTER JOIN am_agent_t ch ON (a.ORG_ID = ch.ORG_ID AND a.AGENT_ID = ch.AGENT_ID)");
			query.Append(" LEFT OUTER JOIN riders R ON (R.ORG_ID = a.ORG_ID AND R.BRANCH_ID = a.BRANCH_ID AND R.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND R.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND R.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND R.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND R.RECORD_TYPE = a.RECORD_TYPE AND R.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND R.ISSUE_COUNT = a.ISSUE_COUNT AND R.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND R.APPLICATION_ID = a.APPLICATION_ID AND R.DOCUMENT_NO = a.DOCUMENT_NO) ");
			// za picks the product's benefit mapped with type 'B', and e is that benefit's rider
			// row on the same document.
			query.Append(" LEFT OUTER JOIN GLAS_SUB_PROD_BENEFIT_MAP_T za ON (a.ORG_ID = za.ORG_ID AND a.MAIN_PRODUCT_CODE = za.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = za.SUB_PRODUCT_CODE AND za.MAPPING_TYPE = 'B')");
			query.Append(" LEFT OUTER JOIN TK_ILL_DOC_RIDERS e ON (a.ORG_ID = e.ORG_ID AND a.BRANCH_ID = e.BRANCH_ID AND a.MAIN_PRODUCT_CODE = e.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = e.SUB_PRODUCT_CODE AND a.TAKAFUL_TYPE = e.TAKAFUL_TYPE AND a.DOCUMENT_TYPE = e.DOCUMENT_TYPE AND a.RECORD_TYPE = e.RECORD_TYPE AND a.DOCUMENT_YEAR = e.DOCUMENT_YEAR AND a.ISSUE_COUNT = e.ISSUE_COUNT AND a.ENDORSEMENT_NO = e.ENDORSEMENT_NO AND a.APPLICATION_ID = e.APPLICATION_ID AND a.DOCUMENT_NO = e.DOCUMENT_NO AND e.BENEFIT_CODE = za.BENEFIT_CODE) ");
			query.Append(" LEFT OUTER JOIN IL_TOPUP_SUSPENSE_T ITST ON (ITST.ORG_ID = a.ORG_ID AND ITST.BRANCH_ID = a.BRANCH_ID AND ITST.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND ITST.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND ITST.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND ITST.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND ITST.RECORD_TYPE = a.RECORD_TYPE AND ITST.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND ITST.ISSUE_COUNT = a.ISSUE_COUNT AND ITST.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND ITST.APPLICATION_ID = a.APPLICATION_ID AND ITST.DOCUMENT_NO = a.DOCUMENT_NO )");
			query.Append(" LEFT OUTER JOIN IL_SETTLEMENT_TYPE_SETUP_T sett_t ON (sett.ORG_ID = sett_t.ORG_ID and sett.SETT_TYPE = sett_t.TYPE_CODE)");
			query.Append(" LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (apbt.ORG_ID = a.ORG_ID AND apbt.partner_id = a.partner_id AND apbt.PARTNER_BRANCH_ID = A.partner_branch_id)");
			query.Append(" LEFT OUTER JOIN AM_PARTNER_REGION_T RN ON (apbt.ORG_ID = RN.ORG_ID AND apbt.PARTNER_ID = RN.PARTNER_ID AND apbt.GROUP_ID = RN.PARTNER_GROUP_ID AND apbt.REGION_ID = RN.PARTNER_REGION_ID)");
			query.Append(" LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T g ON (g.ORG_ID = a.org_id AND g.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE AND g.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE)");
			// These conditions test columns of a, so settlements with no matching header row are
			// excluded even though a is joined with an outer join.
			query.Append(" WHERE a.DOC_REFERENCE_KEY IS NOT NULL and a.REVISED_TAG IS NULL and a.ENDORSEMENT_NO = 0 AND sett.SETT_TYPE IN (7,8) and a.undwt_status = '22'");
			// The date strings are escaped and added only when both are present; if either is
			// empty, settlements of every date are returned.
			if (!string.IsNullOrEmpty(model.DateFrom) && !string.IsNullOrEmpty(model.DateTo))
			{
				query.Append(" AND TRUNC(sett.SETT_DATE) BETWEEN TO_DATE('" + EscapeSqlLiteral(model.DateFrom) + "','" + PelnoLor.GetGlobalInputDateFormat().ToLower() + "')" +
					" " +
					" AND TO_DATE('" + EscapeSqlLiteral(model.DateTo) + "', '" + PelnoLor.GetGlobalInputDateFormat().ToLower() + "')");
			}
			// The highest settlement numbers come first.
			query.Append(" order by SETT.SETT_NO desc ");

			// Result column names follow the aliases above, for example DataColumn11 for the agent
			// code.
			var dt = DB.ExecuteQuery(query.ToString());
			return dt;
		}

		#endregion
	}
}
