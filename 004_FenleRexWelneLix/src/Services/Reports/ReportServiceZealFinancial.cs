/*
 * Builds Oracle SQL text for two general-ledger transaction reports from a CommonParamsDataModel
 * of filters, passes it to DB.ExecuteQuery and returns the SQL text, the result and a filter label
 * together in a ReportQueryModel. Each public method first checks the fiscal year and dates, then
 * grows one WHERE fragment of voucher-status and dimension filters while building a readable label
 * of the chosen dimensions, with names looked up through DimensionService. That same fragment is
 * spliced into the opening-balance subqueries and into the main filter, so opening totals and
 * period rows pass the same voucher filters. Every string taken from the model goes through
 * EscapeLiteral before it is placed between quotes, while OrgId, BranchId, AppId and FiscalYear
 * are concatenated as they are.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services;
using System.Text;

namespace FenleRex.WelneLix.Services.Reports
{
    /// <summary>
    /// Stateless: each call creates its own DimensionService and keeps nothing between calls, so
    /// the two report methods can be called in any order.
    /// </summary>
    public class ReportServiceZealFinancial
    {
        /// <summary>
        /// Doubles each single quote, so a value such as O'Neil becomes O''Neil and stays one SQL
        /// string literal once the caller wraps it in quotes. The caller adds the surrounding
        /// quotes. A null value comes back from Convert.ToString as an empty string.
        /// </summary>
        private static string EscapeLiteral(object value)
        {
            return Convert.ToString(value)?.Replace("'", "''");
        }

        /// <summary>
        /// Returns one row per voucher detail line in the date range, joined to organisation,
        /// branch, account, cost center, voucher type and voucher status description. Each row also
        /// carries its account's opening debit and credit totals. Rows are ordered by account code,
        /// then branch.
        /// </summary>
        public ReportQueryModel GetGLReport(CommonParamsDataModel model)
        {
            // Only used to turn dimension codes into display names for the label. It is called
            // once for each dimension that is set.
            DimensionService _dimension = new DimensionService();
            // These checks run before any SQL is built, so a missing fiscal year (0) or an empty
            // DateFrom or DateTo stops the call with a CustomException and no query is run.
            if (model.FiscalYear == 0)
            {
                throw new CustomException("Please Select Fiscal Year");
            }
            if (string.IsNullOrEmpty(model.DateFrom))
            {
                throw new CustomException("Please Enter Date From");
            }
            if (string.IsNullOrEmpty(model.DateTo))
            {
                throw new CustomException("Please Enter Date To");
            }
            // Every later filter is appended to this fragment as "AND ...", and the fragment is
            // itself appended straight after a join's ON condition. It must therefore always begin
            // with a where clause, which the if/else below guarantees.
            string voucherwhereCondition = " ";
            // "0" selects all statuses except C. Any other value is matched exactly: VoucherStatus
            // "P" gives " where  wht.VOUCHER_STATUS='P'".
            if (model.VoucherStatus != "0")
            {
                voucherwhereCondition = voucherwhereCondition + " where  wht.VOUCHER_STATUS='" + EscapeLiteral(model.VoucherStatus) + "'";
            }
            else
            {
                voucherwhereCondition += " where  wht.VOUCHER_STATUS!='C'";
            }
            // Collects "Label:value, " pairs for each dimension that is set and is returned as
            // Atrribute1. With only BU set, it reads "Business Unit:" plus the name from
            // GetBUName, followed by ", ".
            string policy = "";
            
            // Each dimension is filtered only when its code is non-empty, so an empty dimension
            // adds no condition and no label text. The filter uses the escaped code from
            // model.Dimensions, while some labels show other model fields such as PolicyYear,
            // PolicyNo and EndorsementNo.
            if (!string.IsNullOrEmpty(model.Dimensions.POLICY_YEAR))
            {
                voucherwhereCondition = voucherwhereCondition + "AND VD.POLICY_YEAR ='" + EscapeLiteral(model.Dimensions.POLICY_YEAR) + "'";
                policy = "Policy Year:" + model.PolicyYear.ToString() + ", ";
            }
            if (!string.IsNullOrEmpty(model.Dimensions.POLICY_NO))
            {
                voucherwhereCondition = voucherwhereCondition + "AND VD.POLICY_NO ='" + EscapeLiteral(model.Dimensions.POLICY_NO) + "'";
                policy = policy + "Policy No:" + model.PolicyNo + ", ";
            }
            if (!string.IsNullOrEmpty(model.Dimensions.ENDORSEMENT_NO))
            {
                voucherwhereCondition = voucherwhereCondition + "AND VD.ENDORSEMENT_NO ='" + EscapeLiteral(model.Dimensions.ENDORSEMENT_NO) + "'";
                policy = policy + "Endorement  No:" + model.EndorsementNo + ", ";
            }
            // The claim filter reads model.ClaimNo directly rather than a field of
            // model.Dimensions.
            if (!string.IsNullOrEmpty(model.ClaimNo))
            {
                voucherwhereCondition = voucherwhereCondition + "AND VD.CLAIM_NO ='" + EscapeLiteral(model.ClaimNo) + "'";
                policy = policy + "Claim  No:" + model.ClaimNo + ", ";
            }
            // From here on, the label shows a looked-up name rather than the raw code. Each lookup
            // receives model.OrgId together with the code.
            if (!string.IsNullOrEmpty(model.Dimensions.BU))
            {
                voucherwhereCondition = voucherwhereCondition + "AND VD.BU ='" + EscapeLiteral(model.Dimensions.BU) + "'";
                policy = policy + "Business Unit:" + _dimension.GetBUName(model.OrgId, model.Dimensions.BU) + ", ";

            }
            if (!string.IsNullOrEmpty(model.Dimensions.LOB))
            {
                voucherwhereCondition = voucherwhereCondition + "AND VD.LOB ='" + EscapeLiteral(model.Dimensions.LOB) + "'";
                policy = policy + "Lob:" + _dimension.GetLOBName(model.OrgId, model.Dimensions.LOB) + ", ";
            }
            if (!string.IsNullOrEmpty(model.Dimensions.LOCATION))
            {
                voucherwhereCondition = voucherwhereCondition + "AND VD.LOCATION ='" + EscapeLiteral(model.Dimensions.LOCATION) + "'";
                policy = policy + "Location:" + _dimension.GetBRANCHName(model.OrgId, model.Dimensions.LOCATION) + ", ";
            }
            if (!string.IsNullOrEmpty(model.Dimensions.EMPLOYEE))
            {
                voucherwhereCondition = voucherwhereCondition + "AND VD.EMPLOYEE ='" + EscapeLiteral(model.Dimensions.EMPLOYEE) + "'";
                policy = policy + "Employee:" + _dimension.GetEMPLOYEEName(model.OrgId, model.Dimensions.EMPLOYEE) + ", ";
            }
            if (!string.IsNullOrEmpty(model.Dimensions.CHANNEL))
            {
                voucherwhereCondition = voucherwhereCondition + "AND VD.CHANNEL ='" + EscapeLiteral(model.Dimensions.CHANNEL) + "'";
                policy = policy + "Diemnsion:" + _dimension.GetCHANNELName(model.OrgId, model.Dimensions.CHANNEL) + ", ";
            }
            if (!string.IsNullOrEmpty(model.Dimensions.AGENT))
            {
                voucherwhereCondition = voucherwhereCondition + "AND VD.AGENT ='" + EscapeLiteral(model.Dimensions.AGENT) + "'";
                policy = policy + "Agent:" + _dimension.GetAGENTName(model.OrgId, model.Dimensions.AGENT) + ", ";
            }

            // The opening columns come from the TAB subquery through a left join, so NVL turns a
            // missing opening total into 0. Every detail row of one account repeats the same
            // opening totals.
            string dsqColumns = " VOUCHER_DATE"
                + ", org.org_desc,BRANCHTAB.BRANCH_ID, BranchTab.BRANCH_DESC"
                + ",det3.DESCRIPTION VOUCHER_STATUS, VD.VOUCHER_TYPE, STH2.VOUCHER_DESCRIPTION VOUCHER_DESCRITION, VD.VOUCHER_NO,    STH.COST_CENTER_DESCRIPTION COST_CENTER, COA.COA_CODE, " +
                 "    COA.COA_DESC,   ROW_DESCRIPTION, VD.DEBIT_BASE_CURR, vd.CREDIT_BASE_CURR, " +
                " nvl(opening_DEBIT_BASE_CURR, 0) OPENING_DEBIT_BASE_CURR, " +
                " nvl(opening_CREDIT_BASE_CURR, 0) opening_CREDIT_BASE_CURR";
            // TAB holds one opening total per org, branch and account code. It adds two sources.
            // The first is voucher lines dated from the start of period 1 of the fiscal year up to
            // the day before DateFrom, using the same status and dimension filters as the main
            // rows. The second is rows of GL_BALANCES_HEADER_T with period_no '0', which are
            // filtered only by org, branch, year, cost center range and account range. The outer
            // GROUP BY merges the two UNION ALL halves into one row per key. Branch BETWEEN
            // BranchId AND BranchId limits everything to that single branch.
            string dsqTable = " GL_VOUCHER_HEADER_T wht "
                  + "     INNER JOIN "
                  + "         GL_VOUCHER_DETAIL_T VD "
                  + "    ON "
                  + "     VD.ORG_ID = wht.org_id  AND Vd.BRANCH_ID = WHT.BRANCH_ID "
                  + "     AND VD.VOUCHER_TYPE = WHT.VOUCHER_TYPE  AND VD.FISCAL_YEAR = WHT.FISCAL_YEAR "
                  + "   AND VD.VOUCHER_NO = wht.VOUCHER_NO "
                  + "    LEFT OUTER JOIN( "
                  + " SELECT  org_id, branch_id,COA_CODE, "
                  + "        SUM(opening_DEBIT_BASE_CURR) opening_DEBIT_BASE_CURR, "
                  + "       SUM(opening_CREDIT_BASE_CURR) opening_CREDIT_BASE_CURR "
                   + "  from ("
                  + " SELECT wht.org_id,wht.branch_id, VD.COA_CODE, SUM(VD.DEBIT_BASE_CURR) opening_DEBIT_BASE_CURR, SUM(VD.CREDIT_BASE_CURR) opening_CREDIT_BASE_CURR FROM "
                  + "    GL_VOUCHER_HEADER_T wht "
                  + "        INNER JOIN "
                  + "       GL_VOUCHER_DETAIL_T VD "



                  + " ON     VD.ORG_ID = wht.org_id  AND Vd.BRANCH_ID = WHT.BRANCH_ID   "
                  + "    AND VD.VOUCHER_TYPE = WHT.VOUCHER_TYPE "
                  + "       AND VD.FISCAL_YEAR = WHT.FISCAL_YEAR AND VD.VOUCHER_NO = wht.VOUCHER_NO"

                  + voucherwhereCondition

                  + " AND trunc(wht.voucher_date) between   " +
                 " (SELECT trunc(from_dATE) FROM GL_PERIOD_SETUP_T "
                 + " WHERE FISCAL_YEAR = " + model.FiscalYear
                 + " AND PERIOND_NUMBER = 1 and Org_Id=" + model.OrgId + " and branch_id = " + model.BranchId + ")"
                 + " AND TO_DATE('" + EscapeLiteral(model.DateFrom) + "', '" + PelnoLor.GetGlobalInputDateFormat().ToLower() + "')-1 "
                 + " AND wht.ORG_ID = " + model.OrgId + " AND wht.branch_id BETWEEN " + model.BranchId + " AND " + model.BranchId
                 + " AND WHT.FISCAL_YEAR = " + model.FiscalYear
                 + " AND vd.COST_CENTER_CODE BETWEEN '" + EscapeLiteral(model.CostCenterFrom) + "' AND '" + EscapeLiteral(model.CostCenterTo) + "' "
                 + " AND vd.COA_CODE BETWEEN '" + EscapeLiteral(model.COACodeFrom) + "' AND '" + EscapeLiteral(model.COACodeTo) + "' "
                 + " GROUP BY wht.org_id,wht.branch_id, VD.COA_CODE "
                 + "  UNION ALL "
                 + "  SELECT wht.org_id,wht.branch_id, COA_CODE, SUM(DEBIT_BASE_CURR) OPENING_DEBIT_BASE_CURR,  SUM(CREDIT_BASE_CURR) opening_CREDIT_BASE_CURR "
                 + " FROM GL_BALANCES_HEADER_T wht "
                 + " WHERE wht.ORG_ID =  " + model.OrgId + " AND wht.branch_id  BETWEEN " + model.BranchId + " AND " + model.BranchId
                 + " AND WHT.FISCAL_YEAR = " + model.FiscalYear
                 + " AND WHT.COST_CENTER_CODE BETWEEN '" + EscapeLiteral(model.CostCenterFrom) + "' AND '" + EscapeLiteral(model.CostCenterTo) + "' "
                 + " AND WHT.COA_CODE BETWEEN '" + EscapeLiteral(model.COACodeFrom) + "' AND '" + EscapeLiteral(model.COACodeTo) + "' "
                 + " AND wht.period_no = '0' "
                 + " GROUP BY  wht.org_id, wht.branch_id ,COA_CODE "
                 + " ) opening "


                  + "   GROUP BY org_id,branch_id, COA_CODE "
                  + " ) TAB ";





            // The voucher status text comes from inner joins through the GEN_PARAM setup tables
            // for the VOUCHER STATUS setup of model.AppId. With inner joins, a detail line is
            // returned only if its cost center, voucher type, account, branch, organisation and
            // status abbreviation each find a matching row.
            dsqTable += "   ON "
                  + " vd.org_id=tab.org_id and Vd.BRANCH_ID = Tab.BRANCH_ID and Vd.COA_CODE = Tab.COA_CODE "
                  + "  INNER JOIN CHART_OF_ACCOUNT_GL_T COA "
                   + "   ON "
                  + "COA.ORG_ID = VD.ORG_ID AND coa.COA_CODE = VD.COA_CODE "
                  + " INNER JOIN TK_BRANCH_SETUP_T BranchTab " + "  ON branchtab.org_id = vd.org_id " + "       AND BranchTab.Branch_Id = vd.BRANCH_ID "




                   + "  Inner join TK_COST_CENTER_SETUP_T STH "
                   + "   on STH.ORG_ID = WHT.ORG_ID AND STH.COST_CENTER_CODE = VD.COST_CENTER_CODE"
                                + " INNER JOIN GL_VOUCHER_TYPE_T STH2 "
                  + "      ON STH2.ORG_ID = vd.ORG_ID AND STH2.VOUCHER_TYPE =  VD.VOUCHER_TYPE "



                  + " INNER JOIN TK_ORGANIZATION_SETUP_T org ON (org.ORG_ID = wht.org_id) "

                  + " INNER JOIN GEN_PARAM_SETUPHD_T STH3 " + " ON " + "     STH3.ORG_ID = vd.ORG_ID " + "   AND STH3.Application_id = " + model.AppId + " " + " AND(STH3.SETUP_NAME = 'VOUCHER STATUS') "


                  + " INNER JOIN GEN_PARAM_SETUP_DTL_T det3 " + " ON " + "     det3.ORG_ID = sth3.ORG_ID " + "AND det3.Application_id = STH3.Application_ID " + "   AND det3.SETUP_ID = sth3.SETUP_ID " + " AND det3.ABBREVIATION = wht.VOUCHER_STATUS"
                  ;
            // The period filter: voucher dates from DateFrom to DateTo inclusive, with both parsed
            // by TO_DATE using the lowercased format from PelnoLor.GetGlobalInputDateFormat(). The
            // dates are compared after trunc, so the time of day is ignored. The fiscal year,
            // single branch, cost center range and account range match the opening subquery.
            string dsqWhere = voucherwhereCondition


              + " AND trunc(wht.voucher_date) between " +
             " TO_DATE('" + EscapeLiteral(model.DateFrom) + "','" + PelnoLor.GetGlobalInputDateFormat().ToLower() + "') " +
             " AND TO_DATE('" + EscapeLiteral(model.DateTo) + "', '" + PelnoLor.GetGlobalInputDateFormat().ToLower() + "')" +
             " AND wht.ORG_ID = " + model.OrgId + " AND wht.branch_id BETWEEN " + model.BranchId + " AND " + model.BranchId + "" +
             " AND WHT.FISCAL_YEAR = " + model.FiscalYear + " AND vd.COST_CENTER_CODE BETWEEN '" + EscapeLiteral(model.CostCenterFrom) + "' AND " +
             "'" + EscapeLiteral(model.CostCenterTo) + "' AND vd.COA_CODE BETWEEN '" + EscapeLiteral(model.COACodeFrom) + "' AND '" + EscapeLiteral(model.COACodeTo) + "'";

            // ORDER BY is appended last, after the whole WHERE text, because it must close the
            // statement.
            dsqWhere += " ORDER BY coa.COA_CODE, wht.Branch_id";

            // Joins the pieces as "select columns from tables where...". No WHERE keyword is added
            // here because dsqWhere already starts with the one from voucherwhereCondition.
            String sqlText = new StringBuilder("select ").Append(dsqColumns).Append(" from ").Append(dsqTable).Append(" ").Append(dsqWhere).ToString();

            // The SQL text is kept next to the result, and policy is passed back as Atrribute1 for
            // display with the report.
            ReportQueryModel dataModel = new ReportQueryModel
            {
                query = sqlText.ToString(),
                data = DB.ExecuteQuery(sqlText),
                Atrribute1 = policy
            };
            return dataModel;
        }
        /// <summary>
        /// Extends the GL report with sub-ledger, instrument and dimension columns, and adds rows
        /// for accounts that have an opening balance but no vouchers in the range. The opening
        /// totals are moved into a WITH clause named openingbal. Lookup descriptions come from
        /// scalar subqueries, so a missing lookup gives a null column instead of dropping the row.
        /// </summary>
        public ReportQueryModel GetGLReportWithDimension(CommonParamsDataModel model)
        {
            DimensionService _dimension = new DimensionService();
            if (model.FiscalYear == 0)
            {
                throw new CustomException("Please Select Fiscal Year");
            }
            if (string.IsNullOrEmpty(model.DateFrom))
            {
                throw new CustomException("Please Enter Date From");
            }
            if (string.IsNullOrEmpty(model.DateTo))
            {
                throw new CustomException("Please Enter Date To");
            }
            // Built exactly as in GetGLReport. Here it is spliced into four places: the openingbal
            // CTE, the main filter, the opening-only branch and its NOT IN subquery.
            string voucherwhereCondition = " ";
            if (model.VoucherStatus != "0")
            {
                voucherwhereCondition = voucherwhereCondition + " where  wht.VOUCHER_STATUS='" + EscapeLiteral(model.VoucherStatus) + "'";
            }
            else
            {
                voucherwhereCondition += " where  wht.VOUCHER_STATUS!='C'";
            }
            string policy = "";

            if (!string.IsNullOrEmpty(model.Dimensions.POLICY_YEAR))
            {
                voucherwhereCondition = voucherwhereCondition + "AND VD.POLICY_YEAR ='" + EscapeLiteral(model.Dimensions.POLICY_YEAR) + "'";
                policy = "Policy Year:" + model.PolicyYear.ToString() + ", ";
            }
            if (!string.IsNullOrEmpty(model.Dimensions.POLICY_NO))
            {
                voucherwhereCondition = voucherwhereCondition + "AND VD.POLICY_NO ='" + EscapeLiteral(model.Dimensions.POLICY_NO) + "'";
                policy = policy + "Policy No:" + model.PolicyNo + ", ";
            }
            if (!string.IsNullOrEmpty(model.Dimensions.ENDORSEMENT_NO))
            {
                voucherwhereCondition = voucherwhereCondition + "AND VD.ENDORSEMENT_NO ='" + EscapeLiteral(model.Dimensions.ENDORSEMENT_NO) + "'";
                policy = policy + "Endorement  No:" + model.EndorsementNo + ", ";
            }
            if (!string.IsNullOrEmpty(model.ClaimNo))
            {
                voucherwhereCondition = voucherwhereCondition + "AND VD.CLAIM_NO ='" + EscapeLiteral(model.ClaimNo) + "'";
                policy = policy + "Claim  No:" + model.ClaimNo + ", ";
            }
            if (!string.IsNullOrEmpty(model.Dimensions.BU))
            {
                voucherwhereCondition = voucherwhereCondition + "AND VD.BU ='" + EscapeLiteral(model.Dimensions.BU) + "'";
                policy = policy + "Business Unit:" + _dimension.GetBUName(model.OrgId, model.Dimensions.BU) + ", ";

            }
            if (!string.IsNullOrEmpty(model.Dimensions.LOB))
            {
                voucherwhereCondition = voucherwhereCondition + "AND VD.LOB ='" + EscapeLiteral(model.Dimensions.LOB) + "'";
                policy = policy + "Lob:" + _dimension.GetLOBName(model.OrgId, model.Dimensions.LOB) + ", ";
            }
            if (!string.IsNullOrEmpty(model.Dimensions.LOCATION))
            {
                voucherwhereCondition = voucherwhereCondition + "AND VD.LOCATION ='" + EscapeLiteral(model.Dimensions.LOCATION) + "'";
                policy = policy + "Location:" + _dimension.GetBRANCHName(model.OrgId, model.Dimensions.LOCATION) + ", ";
            }
            if (!string.IsNullOrEmpty(model.Dimensions.EMPLOYEE))
            {
                voucherwhereCondition = voucherwhereCondition + "AND VD.EMPLOYEE ='" + EscapeLiteral(model.Dimensions.EMPLOYEE) + "'";
                policy = policy + "Employee:" + _dimension.GetEMPLOYEEName(model.OrgId, model.Dimensions.EMPLOYEE) + ", ";
            }
            if (!string.IsNullOrEmpty(model.Dimensions.CHANNEL))
            {
                voucherwhereCondition = voucherwhereCondition + "AND VD.CHANNEL ='" + EscapeLiteral(model.Dimensions.CHANNEL) + "'";
                policy = policy + "Diemnsion:" + _dimension.GetCHANNELName(model.OrgId, model.Dimensions.CHANNEL) + ", ";
            }
            if (!string.IsNullOrEmpty(model.Dimensions.AGENT))
            {
                voucherwhereCondition = voucherwhereCondition + "AND VD.AGENT ='" + EscapeLiteral(model.Dimensions.AGENT) + "'";
                policy = policy + "Agent:" + _dimension.GetAGENTName(model.OrgId, model.Dimensions.AGENT) + ", ";
            }

            // Escaped once and reused as a quoted literal in several CASE tests, so the choice of
            // sub-ledger breakdown is made inside the database for every row. Only the exact value
            // 'Y' turns it on.
            string slBreakUp = EscapeLiteral(model.SubledgerBreakUp);

            // The raw date is kept as VOUCHER_DATE_orignal so the final ORDER BY sorts by date,
            // not by the to_char text that would sort as a string. Each scalar subquery must
            // return at most one row, or Oracle raises an error for the whole query. With
            // breakdown on, sub-ledger amounts replace the line amounts, and NVL falls back to the
            // line amount when there is no sub-ledger row. Agent codes are padded to seven digits,
            // so type AGT with code 123 shows as AGT-0000123, and the AGENT column is padded the
            // same way.
            string dsqColumns = " VOUCHER_DATE VOUCHER_DATE_orignal,to_char(VOUCHER_DATE,'" + DateFormats.DD_MM_YYYY + "') VOUCHER_DATE_EXCEL,to_char(VOUCHER_DATE,'" + DateFormats.DD_MM_YYYY + "') VOUCHER_DATE"
                + ", org.org_desc,BRANCHTAB.BRANCH_ID, BranchTab.BRANCH_DESC"
                +
                    ", ( SELECT det3.DESCRIPTION " +
                       "FROM GEN_PARAM_SETUPHD_T STH3 " +
                   "INNER JOIN GEN_PARAM_SETUP_DTL_T det3 " +
                       "ON det3.ORG_ID = sth3.ORG_ID " +
                       "AND det3.Application_id = STH3.Application_ID " +
                       "AND det3.SETUP_ID = sth3.SETUP_ID " +
                    "WHERE STH3.ORG_ID = wht.ORG_ID AND STH3.Application_id = " + model.AppId + " " +
                       "AND STH3.SETUP_NAME = 'VOUCHER STATUS' AND det3.ABBREVIATION = wht.VOUCHER_STATUS " +
                " ) VOUCHER_STATUS, VD.VOUCHER_TYPE, " +
                    "(SELECT STH2.VOUCHER_DESCRIPTION " +
                          "FROM GL_VOUCHER_TYPE_T STH2 " +
                        "WHERE STH2.ORG_ID = wht.ORG_ID AND STH2.VOUCHER_TYPE = wht.VOUCHER_TYPE) VOUCHER_DESCRITION,"+
                       "vd.COST_CENTER_CODE, VD.VOUCHER_NO,  " +
                         "( SELECT STH.COST_CENTER_DESCRIPTION " +
                               "FROM TK_COST_CENTER_SETUP_T STH " +
                              "WHERE STH.ORG_ID = VD.ORG_ID AND STH.COST_CENTER_CODE = VD.COST_CENTER_CODE) " +
                       " COST_CENTER, " +



                   " COA.COA_CODE,     COA.COA_DESC,   ROW_DESCRIPTION," +

                    "SA.SL_DESC," +
                    "'" + slBreakUp + "' SLBREAKUP," +

                    "CASE WHEN '" + slBreakUp + "' = 'Y' THEN SL.SL_TYPE ELSE '' END SL_TYPE," +
                    "\t" +
                    "CASE WHEN '" + slBreakUp + "' = 'Y' THEN case WHEN sl.sl_type='AGT' AND SL.SL_CODE IS NOT NULL THEN 'AGT-'||LPAD(SL.SL_CODE,7,'0') " +
                    " ELSE SL.SL_CODE END ELSE '' END SL_CODE ," +
                    "\t" +
                    "CASE WHEN '" + slBreakUp + "' = 'Y' THEN NVL(SL.DEBIT_BASE_CURR,VD.DEBIT_BASE_CURR) ELSE VD.DEBIT_BASE_CURR END DEBIT_BASE_CURR ," +
                    "\t" +
                    "CASE WHEN '" + slBreakUp + "' = 'Y' THEN NVL(SL.CREDIT_BASE_CURR,vd.CREDIT_BASE_CURR) ELSE vd.CREDIT_BASE_CURR END CREDIT_BASE_CURR , " +

                " nvl(opening_DEBIT_BASE_CURR, 0) OPENING_DEBIT_BASE_CURR, " +
                " nvl(opening_CREDIT_BASE_CURR, 0) opening_CREDIT_BASE_CURR" +
                ",VD.INSTRUMENT_TYPE,VD.INSTRUMENT_NUMBER,VD.INSTRUMENT_NARRATION," +
                " VD.POLICY_YEAR,VD.POLICY_NO,VD.ENDORSEMENT_NO,VD.CLAIM_NO,NVL(VD.BU,'-') BU,VD.LOB,VD.LOCATION,VD.EMPLOYEE, " +
                    "case when VD.AGENT is not null then 'AGT-'||LPAD(VD.AGENT,7,'0') else NULL END AGENT, " +
                    "DC.CHANNEL_SHORT_CODE CHANNEL ";

            // A voucher line with several rows in GL_SUB_LEDGER_DETAIL_T, matched on DETAIL_SR_NO,
            // appears once for each of those rows. A line with none appears once with null
            // sub-ledger columns. openingbal is the CTE added in front of the query at assembly.
            // It is left-joined, so accounts without opening totals still appear. The channel join
            // is also a left join, so lines without a matching channel keep a null CHANNEL.
            string dsqTable = " GL_VOUCHER_HEADER_T wht "
                  + "     INNER JOIN "
                  + "         GL_VOUCHER_DETAIL_T VD "
                  + "    ON "
                  + "     VD.ORG_ID = wht.org_id  AND Vd.BRANCH_ID = WHT.BRANCH_ID "
                  + "     AND VD.VOUCHER_TYPE = WHT.VOUCHER_TYPE  AND VD.FISCAL_YEAR = WHT.FISCAL_YEAR "
                  + "   AND VD.VOUCHER_NO = wht.VOUCHER_NO "
                  + "  LEFT OUTER JOIN GL_SUB_LEDGER_DETAIL_T SL " +
                    "ON VD.ORG_ID = SL.org_id \t" +
                    "AND Vd.BRANCH_ID = SL.BRANCH_ID \t" +
                    "AND VD.VOUCHER_TYPE = SL.VOUCHER_TYPE \t" +
                    "AND VD.FISCAL_YEAR = SL.FISCAL_YEAR \t" +
                    "AND VD.VOUCHER_NO = SL.VOUCHER_NO AND VD.DETAIL_SR_NO = SL.DETAIL_SR_NO" +
                    "" +
                    "  LEFT OUTER JOIN GL_SUBLEDGER_ACCOUNTS SA" +
                    " ON (SA.ORG_ID=SL.ORG_ID " +
                    "AND SA.SL_CODE=SL.SL_CODE AND SA.SL_TYPE=SL.SL_TYPE)" +

                   " LEFT OUTER JOIN  openingbal TAB" +
                  "   ON tab.org_id = vd.org_id *1 AND tab.BRANCH_ID = vd.BRANCH_ID AND tab.COA_CODE = vd.COA_CODE "
                  +
                   "  INNER JOIN CHART_OF_ACCOUNT_GL_T COA "
                   + "   ON "
                  + "COA.ORG_ID = VD.ORG_ID AND coa.COA_CODE = VD.COA_CODE "



                   + " INNER JOIN TK_BRANCH_SETUP_T BranchTab " + "  ON branchtab.org_id = vd.org_id " + "  AND BranchTab.Branch_Id = vd.BRANCH_ID "



                  + " INNER JOIN TK_ORGANIZATION_SETUP_T org ON (org.ORG_ID = wht.org_id) "
                  +
                  " LEFT JOIN AM_DISTRIBUTION_CHANNEL_T DC ON DC.ORG_ID=VD.ORG_ID AND DC.CHANNEL_ID=VD.CHANNEL ";
            // This is the same period filter as GetGLReport, except that the fiscal year is
            // compared as a quoted value. It ends without ORDER BY because a second SELECT follows
            // through UNION ALL.
            string dsqWhere = voucherwhereCondition


              + " AND trunc(wht.voucher_date) between " +
             " TO_DATE('" + EscapeLiteral(model.DateFrom) + "','" + PelnoLor.GetGlobalInputDateFormat().ToLower() + "') " +
             " AND TO_DATE('" + EscapeLiteral(model.DateTo) + "', '" + PelnoLor.GetGlobalInputDateFormat().ToLower() + "')" +
             " AND wht.ORG_ID = " + model.OrgId + " AND wht.branch_id BETWEEN " + model.BranchId + " AND " + model.BranchId + "" +
             " AND WHT.FISCAL_YEAR = '" + model.FiscalYear + "' " +
             " AND vd.COST_CENTER_CODE BETWEEN '" + EscapeLiteral(model.CostCenterFrom) + "' AND " +
             "'" + EscapeLiteral(model.CostCenterTo) + "' AND vd.COA_CODE BETWEEN '" + EscapeLiteral(model.COACodeFrom) + "' AND '" + EscapeLiteral(model.COACodeTo) + "'";


            // The second branch must match the first SELECT position by position: 36 columns. Here
            // that is 12 nulls (date to cost center), COA code and description, 5 nulls (row
            // description to SL code), 0 and 0 for period debit and credit, the two opening sums,
            // and 13 nulls (instrument fields to channel). Adding or removing a column in
            // dsqColumns requires the same change here.
            dsqWhere += " union all ";
            dsqWhere += " SELECT NULL,NULL ,NULL , NULL , NULL , NULL , NULL , NULL , NULL , NULL , NULL , NULL ,";
            dsqWhere += " COA.COA_CODE, COA.COA_DESC, NULL, NULL, NULL, NULL, NULL, 0, 0, ";
            dsqWhere += " sum(NVL(opening_DEBIT_BASE_CURR, 0)) OPENING_DEBIT_BASE_CURR, sum(NVL(opening_CREDIT_BASE_CURR, 0)) opening_CREDIT_BASE_CURR, " +
                " NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL ";
            // Adds one row per account that has opening activity, worked out the same way as the
            // openingbal CTE, but whose code does not appear among voucher lines in the selected
            // period under the same filters. These accounts would otherwise be missing, because
            // the main branch only starts from voucher lines in range. The NOT IN subquery repeats
            // the main period filter so that the two branches split accounts cleanly.
            dsqWhere += " from (" +
                " SELECT wht.org_id,wht.branch_id, VD.COA_CODE, SUM(VD.DEBIT_BASE_CURR) opening_DEBIT_BASE_CURR, SUM(VD.CREDIT_BASE_CURR) opening_CREDIT_BASE_CURR FROM " +
                "    GL_VOUCHER_HEADER_T wht " +
                "        INNER JOIN " +
                "       GL_VOUCHER_DETAIL_T VD " +

                " ON     VD.ORG_ID = wht.org_id  AND Vd.BRANCH_ID = WHT.BRANCH_ID  " +
                  "    AND VD.VOUCHER_TYPE = WHT.VOUCHER_TYPE " +
                  "       AND VD.FISCAL_YEAR = WHT.FISCAL_YEAR AND VD.VOUCHER_NO = wht.VOUCHER_NO" +

                   voucherwhereCondition +

                    " AND trunc(wht.voucher_date) between   " +
                   " (SELECT trunc(from_dATE) FROM GL_PERIOD_SETUP_T " +
                   " WHERE FISCAL_YEAR = '" + model.FiscalYear + "' " +
                   " AND PERIOND_NUMBER = 1 "
                   + " AND Org_Id= " + model.OrgId + " and branch_id = " + model.BranchId + " ) " +
                   " AND TO_DATE('" + EscapeLiteral(model.DateFrom) + "', '" + PelnoLor.GetGlobalInputDateFormat().ToLower() + "')-1 " +
                   " AND wht.ORG_ID = " + model.OrgId + " AND wht.branch_id BETWEEN " + model.BranchId + " AND " + model.BranchId +
                   " AND WHT.FISCAL_YEAR = '" + model.FiscalYear + "' " +
                   " AND vd.COST_CENTER_CODE BETWEEN '" + EscapeLiteral(model.CostCenterFrom) + "' AND '" + EscapeLiteral(model.CostCenterTo) + "' " +
                   " AND vd.COA_CODE BETWEEN '" + EscapeLiteral(model.COACodeFrom) + "' AND '" + EscapeLiteral(model.COACodeTo) + "' " +
                   " GROUP BY wht.org_id,wht.branch_id, VD.COA_CODE " +
                   "  UNION ALL " +
                   "  SELECT wht.org_id,wht.branch_id, COA_CODE, SUM(DEBIT_BASE_CURR) OPENING_DEBIT_BASE_CURR,  SUM(CREDIT_BASE_CURR) opening_CREDIT_BASE_CURR " +
                   " FROM GL_BALANCES_HEADER_T wht " +
                   " WHERE wht.ORG_ID =  " + model.OrgId + " AND wht.branch_id  BETWEEN " + model.BranchId + " AND " + model.BranchId +
                   " AND WHT.FISCAL_YEAR = '" + model.FiscalYear + "' " +
                   " AND WHT.COST_CENTER_CODE BETWEEN '" + EscapeLiteral(model.CostCenterFrom) + "' AND '" + EscapeLiteral(model.CostCenterTo) + "' " +
                   " AND WHT.COA_CODE BETWEEN '" + EscapeLiteral(model.COACodeFrom) + "' AND '" + EscapeLiteral(model.COACodeTo) + "' " +
                   " AND wht.period_no = '0' " +
                   " GROUP BY  wht.org_id, wht.branch_id ,COA_CODE " +
                   " ) opening " +
                  "   INNER JOIN " + "CHART_OF_ACCOUNT_GL_T COA" + "   ON COA.ORG_ID = opening.ORG_ID AND coa.COA_CODE = opening.COA_CODE"
                  + "  WHERE opening.COA_CODE NOT IN" +
                  "   ( " +
                  " SELECT distinct coa_code from  GL_VOUCHER_HEADER_T wht " +
                  " INNER JOIN " +
                  " GL_VOUCHER_DETAIL_T VD " +
                  " ON VD.ORG_ID = wht.org_id  AND Vd.BRANCH_ID = WHT.BRANCH_ID " +
                  " AND VD.VOUCHER_TYPE = WHT.VOUCHER_TYPE  AND VD.FISCAL_YEAR = WHT.FISCAL_YEAR "+
                  "   AND VD.VOUCHER_NO = wht.VOUCHER_NO " +
                   voucherwhereCondition +
 
                    " AND trunc(wht.voucher_date) between " +
                    " TO_DATE('" + EscapeLiteral(model.DateFrom) + "','" + PelnoLor.GetGlobalInputDateFormat().ToLower() + "') " +
                    " AND TO_DATE('" + EscapeLiteral(model.DateTo) + "', '" + PelnoLor.GetGlobalInputDateFormat().ToLower() + "')" +
                    " AND wht.ORG_ID = " + model.OrgId + " AND wht.branch_id BETWEEN " + model.BranchId + " AND " + model.BranchId + " " +
                    " AND WHT.FISCAL_YEAR = " + model.FiscalYear + " " +
                    " AND vd.COST_CENTER_CODE BETWEEN '" + EscapeLiteral(model.CostCenterFrom) + "' AND " +
                    "'" + EscapeLiteral(model.CostCenterTo) + "' AND vd.COA_CODE BETWEEN '" + EscapeLiteral(model.COACodeFrom) + "' AND '" + EscapeLiteral(model.COACodeTo) + "' " +
                    " " +
                    " )";

            // Groups only this second branch, so an account's opening totals come out as a single
            // row. The sums are taken before the COA description is attached.
            dsqWhere += " group by COA.COA_CODE,COA.COA_DESC ";
            // This ORDER BY applies to the whole UNION result and uses the first branch's column
            // names. Rows are sorted by account, then by raw date, then by voucher number.
            dsqWhere += " ORDER BY COA_CODE, VOUCHER_DATE_orignal,voucher_no";

            // Builds the openingbal CTE from the same two sources as TAB in GetGLReport. These are
            // filtered voucher lines from the start of period 1 up to the day before DateFrom, and
            // period '0' balance rows. They are regrouped to one row per org, branch and account.
            // It must be placed before the select, which happens at assembly.
            String openingBalUnionText = "with openingbal as ( SELECT  org_id, branch_id,COA_CODE, " +
                    "        SUM(opening_DEBIT_BASE_CURR) opening_DEBIT_BASE_CURR, " +
                    "       SUM(opening_CREDIT_BASE_CURR) opening_CREDIT_BASE_CURR " +
 
                     "  from (" +
                    " SELECT wht.org_id,wht.branch_id, VD.COA_CODE, SUM(VD.DEBIT_BASE_CURR) opening_DEBIT_BASE_CURR, SUM(VD.CREDIT_BASE_CURR) opening_CREDIT_BASE_CURR FROM " +
                    "    GL_VOUCHER_HEADER_T wht " +
                    "        INNER JOIN " +
                    "       GL_VOUCHER_DETAIL_T VD " +
 
 
                   "" + 

                     " ON     VD.ORG_ID = wht.org_id  AND Vd.BRANCH_ID = WHT.BRANCH_ID  " +
                      "    AND VD.VOUCHER_TYPE = WHT.VOUCHER_TYPE " +
                      "       AND VD.FISCAL_YEAR = WHT.FISCAL_YEAR AND VD.VOUCHER_NO = wht.VOUCHER_NO"+ 
 
                       voucherwhereCondition +
 
                        " AND trunc(wht.voucher_date) between   " +
                       " (SELECT trunc(from_dATE) FROM GL_PERIOD_SETUP_T " +
                       " WHERE FISCAL_YEAR = '" + model.FiscalYear + "' " +
                       " AND PERIOND_NUMBER = 1 " + 
                       " and Org_Id=" + model.OrgId + "  and branch_id = " + model.BranchId + " )"+ 
                       " AND TO_DATE('" + EscapeLiteral(model.DateFrom) + "', '" + PelnoLor.GetGlobalInputDateFormat().ToLower() + "')-1 " +
                       " AND wht.ORG_ID = " + model.OrgId + " AND wht.branch_id BETWEEN " + model.BranchId + " AND " + model.BranchId +
                       " AND WHT.FISCAL_YEAR = '" + model.FiscalYear + "' " +
                       " AND vd.COST_CENTER_CODE BETWEEN '" + EscapeLiteral(model.CostCenterFrom) + "' AND '" + EscapeLiteral(model.CostCenterTo) + "' " +
                       " AND vd.COA_CODE BETWEEN '" + EscapeLiteral(model.COACodeFrom) + "' AND '" + EscapeLiteral(model.COACodeTo) + "' " +
                       " GROUP BY wht.org_id,wht.branch_id, VD.COA_CODE " +
                       "  UNION ALL " +
                       "  SELECT wht.org_id,wht.branch_id, COA_CODE, SUM(DEBIT_BASE_CURR) OPENING_DEBIT_BASE_CURR,  SUM(CREDIT_BASE_CURR) opening_CREDIT_BASE_CURR " +
                       " FROM GL_BALANCES_HEADER_T wht " +
                       " WHERE wht.ORG_ID =  " + model.OrgId + " AND wht.branch_id  BETWEEN " + model.BranchId + " AND " + model.BranchId +
                       " AND WHT.FISCAL_YEAR = '" + model.FiscalYear + "' " +
                       " AND WHT.COST_CENTER_CODE BETWEEN '" + EscapeLiteral(model.CostCenterFrom) + "' AND '" + EscapeLiteral(model.CostCenterTo) + "' " +
                       " AND WHT.COA_CODE BETWEEN '" + EscapeLiteral(model.COACodeFrom) + "' AND '" + EscapeLiteral(model.COACodeTo) + "' " +
                       " AND wht.period_no = '0' " +
                       " GROUP BY  wht.org_id, wht.branch_id ,COA_CODE " +
                       " ) opening " +
 
                  "   GROUP BY org_id,branch_id, COA_CODE " +
                  " ) ";

            // The WITH clause goes first, followed by "select columns from tables where ... union
            // all ... order by". Any text placed before openingBalUnionText would break the
            // statement's structure.
            String sqlText = new StringBuilder(" ").Append(openingBalUnionText).Append(" select ").Append(dsqColumns).Append(" from ").Append(dsqTable).Append(" ").Append(dsqWhere).ToString();

            // As in GetGLReport, the full SQL text, the DB.ExecuteQuery result and the dimension
            // label are returned together.
            ReportQueryModel dataModel = new ReportQueryModel
            {
                query = sqlText.ToString(),
                data = DB.ExecuteQuery(sqlText),
                Atrribute1 = policy
            };
            return dataModel;
        }
    }
}
