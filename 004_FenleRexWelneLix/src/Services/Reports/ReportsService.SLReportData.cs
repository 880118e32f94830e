/*
 * Builds and runs one large SQL text for a sub-ledger report that lists transactions with their
 * dimensions alongside opening balances. The public method first checks the required inputs. It
 * then assembles three pieces (a column list, a FROM clause with joins and an opening-balance
 * derived table, and a WHERE clause followed by a UNION ALL branch) and concatenates them. The
 * query text is returned together with the rows. The two private helpers turn every user-supplied
 * value into SQL text, either as a quoted string with doubled quotes or as an invariant-culture
 * number.
 */
using System;
using System.Linq;
using System.Globalization;
using FenleRex.DordaTia.Utils;
using System.Text;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Models;
using System.Web;
namespace FenleRex.WelneLix.Services.Reports
{
    public partial class ReportsService
    {
        /// <summary>
        /// Returns a ReportQueryModel whose data holds the rows from DB.ExecuteQuery and whose
        /// query holds the exact SQL that was run. A null model fails with a NullReferenceException
        /// at the first check. Each missing required field raises a CustomException before any SQL
        /// is built.
        /// </summary>
        public  ReportQueryModel  GetSLReportWithDimensionData(CommonParamsDataModel model)
        {
            ReportQueryModel d = new ReportQueryModel();

            // A FiscalYear of 0 counts as not selected. Any non-zero value is accepted here and
            // reaches the SQL through SqlNumber.
            if (model.FiscalYear is 0)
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
            // This check runs before the filters below, so by the time the SL_CODE conditions are
            // built SubledgerAccountCode is never null or empty. It can still be "0".
            if (string.IsNullOrEmpty(model.SubledgerAccountCode))
            {
                throw new CustomException("Please Select Sub Ledger Code");
            }

            // Each fragment starts with a space so appending it never fuses with the preceding SQL
            // token. They stay a bare space when no filter applies.
            string voucherStatus1 = " ";
            string slfilter = " ";
            string slfilter2 = " ";
            // voucherStatus1 carries the WHERE keyword itself, and every later condition starts
            // with AND. It must therefore be appended first in each query block that uses it. With
            // no status given, the default excludes rows whose VOUCHER_STATUS is 'C'. Otherwise
            // only the requested status is kept.
            if (!string.IsNullOrEmpty(model.VoucherStatus))
            {
                voucherStatus1 = voucherStatus1 + " where  wht.VOUCHER_STATUS='" + EscapeSqlLiteral(model.VoucherStatus) + "'";
            }
            else
            {
                voucherStatus1 += " where  wht.VOUCHER_STATUS!='C'";
            }

            // SLBreakUp is not a filter. It is written as a quoted literal column, so every detail
            // row echoes the same value back under SLBREAKUP.
            string slbreakUp = EscapeSqlLiteral(model.SLBreakUp);

            // An SLFrom of "0" means no sub-ledger type restriction. slfilter targets the alias
            // sl, which names GL_SUB_LEDGER_DETAIL_T in one opening subquery and
            // GL_BALANCES_SUBLEDGER_T in the other. It is used only inside the opening-balance
            // derived table.
            if (model.SLFrom != "0")
            {
                slfilter = slfilter + " AND sl.SL_TYPE ='" + EscapeSqlLiteral(model.SLFrom) + "'";
            }
            // The code restriction is added only when a type is also chosen and the code is not
            // "0". It compares the raw stored SL_CODE, not the 'AGT-' padded form produced
            // elsewhere.
            if (model.SLFrom != "0" && !string.IsNullOrEmpty(model.SubledgerAccountCode) && model.SubledgerAccountCode != "0")
            {
                slfilter = slfilter + " AND sl.SL_CODE ='" + EscapeSqlLiteral(model.SubledgerAccountCode) + "'";

                }
            // slfilter2 applies the same type and code rules against the alias SA
            // (GL_SUBLEDGER_ACCOUNTS). It is used in the main WHERE and in the opening-only
            // branch, where SA is joined.
            if (model.SLFrom != "0")
            {
                slfilter2 = slfilter2 + " AND SA.SL_TYPE ='" + EscapeSqlLiteral(model.SLFrom) + "'";
            }
            if (model.SLFrom != "0" && !string.IsNullOrEmpty(model.SubledgerAccountCode) && model.SubledgerAccountCode != "0")
            {
                slfilter2 = slfilter2 + " AND SA.SL_CODE ='" + EscapeSqlLiteral(model.SubledgerAccountCode) + "'";
            }
            // The 35 output columns. VOUCHER_DATE_orignal keeps the real date for sorting, while
            // VOUCHER_DATE is the text form. For type AGT with a non-null code, SL_CODE is
            // rendered as 'AGT-' plus the code left-padded to 7 digits, so 123 becomes
            // AGT-0000123. The AGENT column uses the same padding. The UNION ALL branch below must
            // keep this column count and order.
            StringBuilder columns = new StringBuilder(" VOUCHER_DATE VOUCHER_DATE_orignal,to_char(VOUCHER_DATE,'"+DateFormats.DD_MM_YYYY+ "') VOUCHER_DATE, org.org_desc,BRANCHTAB.BRANCH_ID, BranchTab.BRANCH_DESC,det3.DESCRIPTION VOUCHER_STATUS, VD.VOUCHER_TYPE, STH2.VOUCHER_DESCRIPTION VOUCHER_DESCRIPTION,vd.COST_CENTER_CODE,")
                .Append(" VD.VOUCHER_NO,    STH.COST_CENTER_DESCRIPTION COST_CENTER, COA.COA_CODE,     COA.COA_DESC,   ROW_DESCRIPTION,SA.SL_DESC,'").Append(slbreakUp).Append("' SLBREAKUP,")
                 .Append("SL.SL_TYPE SL_TYPE,")
                .Append("	case WHEN sl.sl_type='AGT' AND SL.SL_CODE IS NOT NULL THEN 'AGT-'||LPAD(SL.SL_CODE,7,'0')  ELSE SL.SL_CODE END SL_CODE ,")
 
                .Append("	" + DBSyntax.NVL + "(SL.DEBIT_BASE_CURR,0) DEBIT_BASE_CURR ,")
                .Append("	" + DBSyntax.NVL + "(SL.CREDIT_BASE_CURR,0) CREDIT_BASE_CURR ,")
                .Append(" "+ DBSyntax.NVL + "(opening_DEBIT_BASE_CURR, 0) OPENING_DEBIT_BASE_CURR,  " + DBSyntax.NVL + "(opening_CREDIT_BASE_CURR, 0) opening_CREDIT_BASE_CURR,VD.INSTRUMENT_TYPE,VD.INSTRUMENT_NUMBER,VD.INSTRUMENT_NARRATION,")
                .Append(" VD.POLICY_YEAR,VD.POLICY_NO,VD.ENDORSEMENT_NO,VD.CLAIM_NO,"+ DBSyntax.NVL + "(VD.BU,'-') BU,VD.LOB,VD.LOCATION,VD.EMPLOYEE, case when VD.AGENT is not null then 'AGT-'||LPAD(VD.AGENT,7,'0') else NULL END AGENT, DC.CHANNEL_SHORT_CODE CHANNEL ");

            // FROM clause for the detail rows: voucher header to detail to sub-ledger detail, with
            // optional account names from SA. The derived table TAB supplies opening balances per
            // org, branch, COA, SL type and formatted SL code. TAB has two parts. The first sums
            // posted sub-ledger amounts dated from the start of period 1 of the fiscal year up to
            // the day before DateFrom. The second adds the period_no '0' rows of
            // GL_BALANCES_SUBLEDGER_T. The outer GROUP BY adds both parts into one total per key.
            // TAB is joined on the formatted SL_CODE expression because that is how its SL_CODE
            // was produced. As a LEFT join, detail rows without an opening total still appear,
            // with NVL turning their opening amounts into 0. The remaining inner joins drop any
            // detail row lacking matching COA, branch, cost centre, voucher type, organisation or
            // voucher-status setup entries. The channel is optional.
            StringBuilder fromQry = new StringBuilder(" GL_VOUCHER_HEADER_T wht "
                + "       INNER JOIN "
                + "        GL_VOUCHER_DETAIL_T VD "
                + "    ON     VD.ORG_ID = wht.org_id "
                + "  AND Vd.BRANCH_ID = WHT.BRANCH_ID    "
                + "     AND VD.VOUCHER_TYPE = WHT.VOUCHER_TYPE ")
                .Append(" AND VD.FISCAL_YEAR = WHT.FISCAL_YEAR   AND VD.VOUCHER_NO = wht.VOUCHER_NO   ")
                     .Append(" inner JOIN GL_SUB_LEDGER_DETAIL_T SL ON VD.ORG_ID = SL.org_id "
                    + "	AND Vd.BRANCH_ID = SL.BRANCH_ID "
                    + "	AND VD.VOUCHER_TYPE = SL.VOUCHER_TYPE "
                    + "	AND VD.FISCAL_YEAR = SL.FISCAL_YEAR "
                    + "	AND VD.VOUCHER_NO = SL.VOUCHER_NO AND VD.DETAIL_SR_NO = SL.DETAIL_SR_NO ")
                .Append(" LEFT OUTER JOIN GL_SUBLEDGER_ACCOUNTS SA ON (SA.ORG_ID=SL.ORG_ID AND SA.SL_CODE=SL.SL_CODE AND SA.SL_TYPE=SL.SL_TYPE)")
                .Append(" LEFT OUTER JOIN(")
                .Append(" SELECT  org_id, branch_id,COA_CODE,SL_TYPE , SL_CODE,        SUM(opening_DEBIT_BASE_CURR) opening_DEBIT_BASE_CURR,       SUM(opening_CREDIT_BASE_CURR) opening_CREDIT_BASE_CURR ")
                .Append(" from ( ")
                .Append(" SELECT wht.org_id,wht.branch_id, VD.COA_CODE, SUM(SL.DEBIT_BASE_CURR) opening_DEBIT_BASE_CURR, SUM(SL.CREDIT_BASE_CURR) opening_CREDIT_BASE_CURR")
                .Append(" ,SL.SL_TYPE SL_TYPE,")
                .Append("	case WHEN sl.sl_type='AGT' AND SL.SL_CODE IS NOT NULL THEN 'AGT-'||LPAD(SL.SL_CODE,7,'0')  ELSE SL.SL_CODE END SL_CODE ")
                .Append(" FROM    GL_VOUCHER_HEADER_T wht         INNER JOIN        GL_VOUCHER_DETAIL_T VD  ON     VD.ORG_ID = wht.org_id "
                    + " AND Vd.BRANCH_ID = WHT.BRANCH_ID   ")
                .Append(" AND VD.VOUCHER_TYPE = WHT.VOUCHER_TYPE        AND VD.FISCAL_YEAR = WHT.FISCAL_YEAR AND VD.VOUCHER_NO = wht.VOUCHER_NO")
                .Append(" inner JOIN GL_SUB_LEDGER_DETAIL_T SL ON VD.ORG_ID = SL.org_id "
                    + "	AND Vd.BRANCH_ID = SL.BRANCH_ID "
                    + "	AND VD.VOUCHER_TYPE = SL.VOUCHER_TYPE "
                    + "	AND VD.FISCAL_YEAR = SL.FISCAL_YEAR "
                    + "	AND VD.VOUCHER_NO = SL.VOUCHER_NO AND VD.DETAIL_SR_NO = SL.DETAIL_SR_NO ")
                .Append(voucherStatus1)
                .Append(" AND trunc(wht.voucher_date) BETWEEN   "
                + "	(SELECT trunc(from_dATE) FROM GL_PERIOD_SETUP_T "
                + "	WHERE FISCAL_YEAR = '").Append(SqlNumber(model.FiscalYear)).Append("' AND PERIOND_NUMBER = 1 ")
                .Append(" and Org_Id=").Append(SqlNumber(model.OrgId)).Append("  and branch_id = ").Append(SqlNumber(model.BranchId)).Append(" ) AND TO_DATE('")
                .Append(EscapeSqlLiteral(model.DateFrom)).Append("', '" + DateFormats.DD_MM_YYYY + "')-1")
                .Append(" AND wht.ORG_ID = ").Append(SqlNumber(model.OrgId))
                .Append(" AND wht.branch_id BETWEEN ").Append(SqlNumber(model.BranchFrom)).Append(" AND ").Append(SqlNumber(model.BranchTo))
                .Append(" AND WHT.FISCAL_YEAR = '").Append(SqlNumber(model.FiscalYear)).Append("' ")
                 .Append(" AND vd.COST_CENTER_CODE BETWEEN '").Append(EscapeSqlLiteral(model.CostCenterFrom)).Append("' AND '").Append(EscapeSqlLiteral(model.CostCenterTo)).Append("'")
                 .Append(" AND vd.COA_CODE BETWEEN '").Append(EscapeSqlLiteral(model.COACodeFrom)).Append("' AND '").Append(EscapeSqlLiteral(model.COACodeTo)).Append("'")
                 .Append(slfilter)
                .Append(" GROUP BY wht.org_id,wht.branch_id, VD.COA_CODE, ")
                .Append("SL.SL_TYPE ,")
                .Append("	case WHEN sl.sl_type='AGT' AND SL.SL_CODE IS NOT NULL THEN 'AGT-'||LPAD(SL.SL_CODE,7,'0')  ELSE SL.SL_CODE END ")

                .Append(" UNION ALL ")
                .Append(" SELECT sl.org_id,sl.branch_id, COA_CODE, SUM(DEBIT_BASE_CURR) OPENING_DEBIT_BASE_CURR,  SUM(CREDIT_BASE_CURR) opening_CREDIT_BASE_CURR ,")
                .Append(" SL_TYPE ,")
                .Append("	case WHEN  sl_type='AGT' AND  SL_CODE IS NOT NULL THEN 'AGT-'||LPAD(SL_CODE,7,'0')  ELSE SL_CODE END SL_CODE ")
                .Append(" FROM GL_BALANCES_SUBLEDGER_T sl ")
                .Append(" WHERE sl.ORG_ID =  ").Append(SqlNumber(model.OrgId))
                .Append(" AND sl.branch_id  BETWEEN ").Append(SqlNumber(model.BranchFrom)).Append(" AND ").Append(SqlNumber(model.BranchTo))
                .Append(" AND sl.FISCAL_YEAR = '").Append(SqlNumber(model.FiscalYear)).Append("' ")
                .Append(" AND sl.COST_CENTER_CODE BETWEEN '").Append(EscapeSqlLiteral(model.CostCenterFrom)).Append("' AND '").Append(EscapeSqlLiteral(model.CostCenterTo)).Append("'")
                .Append(" AND sl.COA_CODE BETWEEN '").Append(EscapeSqlLiteral(model.COACodeFrom)).Append("' AND '").Append(EscapeSqlLiteral(model.COACodeTo)).Append("'")
                .Append(" AND sl.period_no = '0' ")
                .Append(slfilter)
                .Append(" GROUP BY  sl.org_id, sl.branch_id, COA_CODE, ")
                .Append(" SL_TYPE ,")
                .Append("	case WHEN  sl_type='AGT' AND  SL_CODE IS NOT NULL THEN 'AGT-'||LPAD(SL_CODE,7,'0')  ELSE SL_CODE END ")
                .Append(" ) opening  ")
                .Append(" GROUP BY org_id,branch_id, COA_CODE, SL_TYPE , SL_CODE ")

                .Append(" ) TAB ")
                .Append("  ON sl.org_id=tab.org_id and sl.BRANCH_ID = Tab.BRANCH_ID and sl.COA_CODE = Tab.COA_CODE AND sl.SL_TYPE = Tab.SL_TYPE AND (case WHEN sl.sl_type='AGT' AND SL.SL_CODE IS NOT NULL THEN 'AGT-'||LPAD(SL.SL_CODE,7,'0')  ELSE SL.SL_CODE END) = Tab.SL_CODE")
                .Append(" INNER JOIN CHART_OF_ACCOUNT_GL_T COA    ON COA.ORG_ID = VD.ORG_ID AND coa.COA_CODE = VD.COA_CODE ")
                .Append(" INNER JOIN TK_BRANCH_SETUP_T BranchTab "
                    + " ON branchtab.org_id = vd.org_id        AND BranchTab.Branch_Id = vd.BRANCH_ID ")
                .Append(" Inner join TK_COST_CENTER_SETUP_T STH  "
                    + " on STH.ORG_ID = WHT.ORG_ID AND STH.COST_CENTER_CODE = VD.COST_CENTER_CODE")
                .Append(" INNER JOIN GL_VOUCHER_TYPE_T STH2"
                    + "       ON STH2.ORG_ID = vd.ORG_ID AND STH2.VOUCHER_TYPE =  VD.VOUCHER_TYPE ")
                .Append(" INNER JOIN TK_ORGANIZATION_SETUP_T org ON (org.ORG_ID = wht.org_id) ")
                .Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T DC ON DC.ORG_ID=VD.ORG_ID AND to_char(DC.CHANNEL_ID)=VD.CHANNEL ")
                .Append(" INNER JOIN GEN_PARAM_SETUPHD_T STH3"
                    + "  ON     STH3.ORG_ID = vd.ORG_ID   AND STH3.Application_id = ").Append(SqlNumber(model.AppId)).Append(" "
                    + "AND(STH3.SETUP_NAME = 'VOUCHER STATUS') ")
                .Append(" INNER JOIN GEN_PARAM_SETUP_DTL_T det3"
                    + "  ON     det3.ORG_ID = sth3.ORG_ID AND det3.Application_id = STH3.Application_ID  "
                    + " AND det3.SETUP_ID = sth3.SETUP_ID "
                    + " AND det3.ABBREVIATION = wht.VOUCHER_STATUS");

            // Main WHERE for the detail rows. It keeps vouchers whose truncated date lies between
            // DateFrom and DateTo, both ends inclusive, plus the same org, branch, fiscal year,
            // cost-centre and COA ranges as the opening subqueries. Ranges are BETWEEN
            // comparisons, so string codes are compared as text.
            StringBuilder whereCondition1 = new StringBuilder(voucherStatus1)
                .Append(" AND trunc(wht.voucher_date) BETWEEN  TO_DATE('").Append(EscapeSqlLiteral(model.DateFrom)).Append("','" + DateFormats.DD_MM_YYYY + "') ")
                .Append(" AND TO_DATE('"+ EscapeSqlLiteral(model.DateTo) + "', '" + DateFormats.DD_MM_YYYY + "')")
                .Append(" AND wht.ORG_ID = ").Append(SqlNumber(model.OrgId))
                .Append(" AND wht.branch_id BETWEEN ").Append(SqlNumber(model.BranchFrom)).Append(" AND ").Append(SqlNumber(model.BranchTo))
                .Append(slfilter2)
                .Append(" AND WHT.FISCAL_YEAR = '").Append(SqlNumber(model.FiscalYear)).Append("' ")
                 .Append(" AND vd.COST_CENTER_CODE BETWEEN '").Append(EscapeSqlLiteral(model.CostCenterFrom)).Append("' AND '").Append(EscapeSqlLiteral(model.CostCenterTo)).Append("'")
                 .Append(" AND vd.COA_CODE BETWEEN '").Append(EscapeSqlLiteral(model.COACodeFrom)).Append("' AND '").Append(EscapeSqlLiteral(model.COACodeTo)).Append("'");

            // The second UNION ALL branch yields one opening-only row per sub-ledger and COA that
            // has an opening balance but no transaction in the chosen date range. Without it, such
            // accounts would vanish from the report.
            whereCondition1.Append(" union all ");

            // These placeholders line up position for position with the 35 columns above. Here 11
            // NULLs come first, COA code and description fill positions 12 and 13, SL_TYPE and
            // SL_CODE fill 17 and 18, and zeros stand in for period debit and credit. Only the
            // opening sums carry values.
            whereCondition1.Append(" SELECT NULL ,NULL , NULL , NULL , NULL , NULL , NULL , NULL , NULL , NULL , NULL ,");
            whereCondition1.Append(" COA.COA_CODE, COA.COA_DESC, NULL, SL_DESC, NULL, SL_TYPE,SL_CODE, 0, 0, ");
            whereCondition1.Append(" sum("+ DBSyntax.NVL + "(opening_DEBIT_BASE_CURR, 0)) OPENING_DEBIT_BASE_CURR, sum("+ DBSyntax.NVL + "(opening_CREDIT_BASE_CURR, 0)) opening_CREDIT_BASE_CURR, ");
            whereCondition1.Append(" NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL  ");
            // Builds the same two-part opening total as TAB, but it also carries SA.SL_DESC in
            // each grouping so the row can show the account name. The balances part reuses the
            // alias wht for GL_BALANCES_SUBLEDGER_T.
            whereCondition1.Append(" from ( ")
                .Append(" SELECT wht.org_id,wht.branch_id, VD.COA_CODE, SUM(SL.DEBIT_BASE_CURR) opening_DEBIT_BASE_CURR, SUM(SL.CREDIT_BASE_CURR) opening_CREDIT_BASE_CURR,")
                .Append(" SL.SL_TYPE ,")
                .Append("	case WHEN  SL.sl_type='AGT' AND  SL.SL_CODE IS NOT NULL THEN 'AGT-'||LPAD(SL.SL_CODE,7,'0')  ELSE SL.SL_CODE END SL_CODE ,SA.SL_DESC")
                .Append(" FROM    GL_VOUCHER_HEADER_T wht         INNER JOIN        GL_VOUCHER_DETAIL_T VD  ON     VD.ORG_ID = wht.org_id "
                    + " AND Vd.BRANCH_ID = WHT.BRANCH_ID   ")
                .Append(" AND VD.VOUCHER_TYPE = WHT.VOUCHER_TYPE        AND VD.FISCAL_YEAR = WHT.FISCAL_YEAR AND VD.VOUCHER_NO = wht.VOUCHER_NO")
                .Append(" inner JOIN GL_SUB_LEDGER_DETAIL_T SL ON VD.ORG_ID = SL.org_id "
                    + "	AND Vd.BRANCH_ID = SL.BRANCH_ID "
                    + "	AND VD.VOUCHER_TYPE = SL.VOUCHER_TYPE "
                    + "	AND VD.FISCAL_YEAR = SL.FISCAL_YEAR "
                    + "	AND VD.VOUCHER_NO = SL.VOUCHER_NO AND VD.DETAIL_SR_NO = SL.DETAIL_SR_NO ")
                .Append(" LEFT OUTER JOIN GL_SUBLEDGER_ACCOUNTS SA ON (SA.ORG_ID=SL.ORG_ID AND SA.SL_CODE=SL.SL_CODE AND SA.SL_TYPE=SL.SL_TYPE)")
                .Append(voucherStatus1)
                .Append(" AND trunc(wht.voucher_date) BETWEEN   "
                + "	(SELECT trunc(from_dATE) FROM GL_PERIOD_SETUP_T PS "
                + "	WHERE PS.FISCAL_YEAR = '").Append(SqlNumber(model.FiscalYear)).Append("' AND PS.PERIOND_NUMBER = 1 ")
                .Append(" AND PS.Org_Id= ").Append(SqlNumber(model.OrgId)).Append(" and PS.branch_id = ").Append(SqlNumber(model.BranchId)).Append(" ) AND TO_DATE('")
                .Append(EscapeSqlLiteral(model.DateFrom)).Append("', '" + DateFormats.DD_MM_YYYY + "')-1")
                .Append(" AND wht.ORG_ID = ").Append(SqlNumber(model.OrgId))
                .Append(" AND wht.branch_id BETWEEN ").Append(SqlNumber(model.BranchFrom)).Append(" AND ").Append(SqlNumber(model.BranchTo))
                .Append(" AND WHT.FISCAL_YEAR = '").Append(SqlNumber(model.FiscalYear)).Append("' ")
             .Append(" AND vd.COST_CENTER_CODE BETWEEN '").Append(EscapeSqlLiteral(model.CostCenterFrom)).Append("' AND '").Append(EscapeSqlLiteral(model.CostCenterTo)).Append("'")
             .Append(" AND vd.COA_CODE BETWEEN '").Append(EscapeSqlLiteral(model.COACodeFrom)).Append("' AND '").Append(EscapeSqlLiteral(model.COACodeTo)).Append("'")
             .Append(slfilter2)
                .Append(" GROUP BY wht.org_id,wht.branch_id, VD.COA_CODE, ")
                .Append("SL.SL_TYPE ,")
                .Append("	case WHEN sl.sl_type='AGT' AND SL.SL_CODE IS NOT NULL THEN 'AGT-'||LPAD(SL.SL_CODE,7,'0')  ELSE SL.SL_CODE END, SA.SL_DESC ")

                .Append(" UNION ALL ")
                .Append(" SELECT wht.org_id,wht.branch_id, COA_CODE, SUM(DEBIT_BASE_CURR) OPENING_DEBIT_BASE_CURR,  SUM(CREDIT_BASE_CURR) opening_CREDIT_BASE_CURR, ")
                .Append(" wht.SL_TYPE ,")
                .Append("	case WHEN  wht.sl_type='AGT' AND  wht.SL_CODE IS NOT NULL THEN 'AGT-'||LPAD(wht.SL_CODE,7,'0')  ELSE wht.SL_CODE END SL_CODE, SA.SL_DESC ")
                .Append(" FROM GL_BALANCES_SUBLEDGER_T wht ")
                .Append(" LEFT OUTER JOIN GL_SUBLEDGER_ACCOUNTS SA ON (SA.ORG_ID=wht.ORG_ID AND SA.SL_CODE=wht.SL_CODE AND SA.SL_TYPE=wht.SL_TYPE)")
                .Append(" WHERE wht.ORG_ID =  ").Append(SqlNumber(model.OrgId))
                .Append(" AND wht.branch_id  BETWEEN ").Append(SqlNumber(model.BranchFrom)).Append(" AND ").Append(SqlNumber(model.BranchTo))
                .Append(" AND WHT.FISCAL_YEAR = '").Append(SqlNumber(model.FiscalYear)).Append("' ")
                .Append(" AND WHT.COST_CENTER_CODE BETWEEN '").Append(EscapeSqlLiteral(model.CostCenterFrom)).Append("' AND '").Append(EscapeSqlLiteral(model.CostCenterTo)).Append("'")
                .Append(" AND WHT.COA_CODE BETWEEN '").Append(EscapeSqlLiteral(model.COACodeFrom)).Append("' AND '").Append(EscapeSqlLiteral(model.COACodeTo)).Append("'")
                .Append(" AND wht.period_no = '0'  ")
                .Append(slfilter2)
                .Append(" GROUP BY  wht.org_id, wht.branch_id ,wht.COA_CODE,")
                .Append(" wht.SL_TYPE ,")
                .Append("	case WHEN  wht.sl_type='AGT' AND  wht.SL_CODE IS NOT NULL THEN 'AGT-'||LPAD(wht.SL_CODE,7,'0')  ELSE wht.SL_CODE END, SA.SL_DESC ")
                .Append(" ) opening ")

                .Append(" INNER JOIN CHART_OF_ACCOUNT_GL_T COA    ON COA.ORG_ID = opening.ORG_ID AND coa.COA_CODE = opening.COA_CODE ")
                .Append(" WHERE opening.SL_TYPE||opening.SL_CODE||opening.COA_CODE NOT IN  ")
                .Append(" ( ")
                .Append(" SELECT distinct SL.SL_TYPE ||case WHEN  SL.sl_type='AGT' AND  SL.SL_CODE IS NOT NULL THEN 'AGT-'||LPAD(SL.SL_CODE,7,'0')  ELSE SL.SL_CODE END||SL.coa_code from ")
                .Append(" GL_VOUCHER_HEADER_T wht "
                + " INNER JOIN "
                + " GL_VOUCHER_DETAIL_T VD "
                + "ON VD.ORG_ID = wht.org_id " 
                 + " AND Vd.BRANCH_ID = WHT.BRANCH_ID "
                + "AND VD.VOUCHER_TYPE = WHT.VOUCHER_TYPE ")
                .Append(" AND VD.FISCAL_YEAR = WHT.FISCAL_YEAR   AND VD.VOUCHER_NO = wht.VOUCHER_NO  ")
                .Append(" inner JOIN GL_SUB_LEDGER_DETAIL_T SL ON VD.ORG_ID = SL.org_id "
                    + "	AND Vd.BRANCH_ID = SL.BRANCH_ID "
                    + "	AND VD.VOUCHER_TYPE = SL.VOUCHER_TYPE "
                    + "	AND VD.FISCAL_YEAR = SL.FISCAL_YEAR "
                    + "	AND VD.VOUCHER_NO = SL.VOUCHER_NO AND VD.DETAIL_SR_NO = SL.DETAIL_SR_NO ")
                .Append(voucherStatus1)
                .Append(" AND trunc(wht.voucher_date) BETWEEN  TO_DATE('").Append(EscapeSqlLiteral(model.DateFrom)).Append("','" + DateFormats.DD_MM_YYYY + "') ")
                .Append(" AND TO_DATE('").Append(EscapeSqlLiteral(model.DateTo)).Append("', '" + DateFormats.DD_MM_YYYY + "')")
                .Append(" AND wht.branch_id BETWEEN ").Append(SqlNumber(model.BranchFrom)).Append(" AND ").Append(SqlNumber(model.BranchTo))
                .Append(" AND wht.ORG_ID = ").Append(SqlNumber(model.OrgId)).Append(" AND WHT.FISCAL_YEAR = ").Append(SqlNumber(model.FiscalYear)).Append(""
                  + " AND vd.COST_CENTER_CODE BETWEEN '").Append(EscapeSqlLiteral(model.CostCenterFrom)).Append("' AND '").Append(EscapeSqlLiteral(model.CostCenterTo)).Append("'")
                 .Append(" AND vd.COA_CODE BETWEEN '").Append(EscapeSqlLiteral(model.COACodeFrom)).Append("' AND '").Append(EscapeSqlLiteral(model.COACodeTo)).Append("' ")
                .Append(" )")
            .Append(" group by SL_TYPE,SL_CODE,COA.COA_CODE,COA.COA_DESC,SL_DESC ");



            // The ORDER BY applies to the whole union, so opening-only rows sort among the
            // transaction rows by SL type, SL code and COA code. Inside each group, rows follow
            // the real voucher date and then the voucher number.
            whereCondition1.Append(" ORDER BY SL_TYPE,SL_CODE,COA_CODE, VOUCHER_DATE_orignal,voucher_no");
            // Final text is "select" plus columns, FROM and WHERE/UNION, in that order.
            // whereCondition1 begins with the WHERE carried by voucherStatus1.
            string query = new StringBuilder("select ")
                .Append(columns).Append(" from ").Append(fromQry)
                .Append(" ").Append(whereCondition1).ToString();

            // Both the result and the generated SQL are handed back, so a caller can inspect the
            // exact statement behind the rows.
            d.data = DB.ExecuteQuery(query);
            d.query = query;
            return d;
        }

        /// <summary>
        /// Turns any value into text for a single-quoted SQL literal by doubling each apostrophe,
        /// so O'Neil becomes O''Neil. Convert.ToString turns a null object into an empty string, so
        /// null input becomes ''. Callers must supply the surrounding quotes themselves.
        /// </summary>
        private static string EscapeSqlLiteral(object value)
        {
            return Convert.ToString(value)?.Replace("'", "''");
        }

        /// <summary>
        /// Renders a value as a plain number using the invariant culture, so 2024 gives "2024" and
        /// a decimal always uses '.' as its separator. A value that cannot be converted to decimal
        /// throws during conversion. Null yields null, which StringBuilder.Append writes as
        /// nothing.
        /// </summary>
        private static string SqlNumber(object value)
        {
            if (value == null)
            {
                return null;
            }
            return Convert.ToDecimal(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }
    }
    
}
