/*
 * Supplies GL screens with lookup data read from an Oracle database: banks, branches and accounts,
 * voucher and advice types, cost centers, sub-ledgers, chart of accounts, tax setup, periods and
 * user branches. Each method builds a SELECT string, usually with a StringBuilder from column,
 * table and clause pieces. It wraps the inputs in OracleParameter objects and hands both to
 * DB.ExecuteQuery. Most methods return the DataTable unchanged, and one reduces it to a single
 * string. Most queries are limited to one organisation through an ORG_ID bind value taken from the
 * model. The class keeps no state, so calls can come in any order; GetPartnerMappingBank runs a
 * probe query whose result picks the join of its second query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using FenleRex.WelneLix.Models;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.DTO;
using System.Data;
using System.Text;
namespace FenleRex.WelneLix.Services
{
    /// <summary>
    /// Holds no fields; every method opens its own query through the static DB helper. Across the
    /// methods, the order of each parameter array follows the order of the placeholders in its SQL,
    /// so keep the two aligned when editing, since how binding is done is left to DB.ExecuteQuery.
    /// </summary>
    public class CommonParamsGLService
    {
        /// <summary>
        /// get data with where clause on org id 
        /// </summary>
        /// <param name="model"></param>
        /// <param name="TableName"></param>
        /// <param name="ExtraClause"></param>
        /// <param name="Columns"></param>
        /// <returns></returns>
        private DataTable GetOrgParameter(CommonParamsDataModel model, string TableName, string ExtraClause, string Columns = "*")
        {
            // Produces "select <Columns> from <TableName> where ORG_ID=:ORG_ID <ExtraClause>". All
            // three strings go in verbatim, so ExtraClause must continue the WHERE with "and ..."
            // or start an ORDER BY. For example, GetChartOfAccountGLAll passes "and COA_TYPE ='D'
            // order by COA_CODE", which gives "... where ORG_ID=:ORG_ID and COA_TYPE ='D' order by
            // COA_CODE". The space after :ORG_ID keeps this valid even when ExtraClause has no
            // leading space.
            OracleParameter[] param = { new OracleParameter("ORG_ID", model.OrgId)
                                    };
            var sb = new StringBuilder("select ").Append(Columns).Append(" from ").Append(TableName).Append(" where ORG_ID=:ORG_ID ").Append(ExtraClause);
            string sql = sb.ToString();
            return DB.ExecuteQuery(sql, param);
        }

        /// <summary>
        /// Builds the same SQL as the overload above but reads OrgId from a BaseDTO; every public
        /// caller of the helper in this class passes a BaseDTO and binds here.
        /// </summary>
        private DataTable GetOrgParameter(BaseDTO model, string TableName, string ExtraClause, string Columns = "*")
        {
            OracleParameter[] param = { new OracleParameter("ORG_ID", model.OrgId) };
            var sb = new StringBuilder("select ").Append(Columns).Append(" from ").Append(TableName).Append(" where ORG_ID=:ORG_ID ").Append(ExtraClause);
            string sql = sb.ToString();
            return DB.ExecuteQuery(sql, param);
        }

        public DataTable GetBank(BaseDTO model)
        {
            // Returns every column of each bank set up for the organisation, sorted by bank name.
            return GetOrgParameter(model, "GL_BANK_SETUP_T", "ORDER BY BANK_NAME", "*");
        }

        // GL AM_PARTNER_BANK_MAP_T
        public DataTable GetPartnerMappingBank(CommonParamsDataModel model)
        {
            // The first query only checks whether this partner has any bank mapping rows in the
            // organisation; the 'y' it selects is never read, only the row count.
            OracleParameter[] param = { new OracleParameter("ORG_ID", model.OrgId),
                                       new OracleParameter("PARTNER_ID", model.PartnerId)
                                    };

            var sb = new StringBuilder(" select 'y' from AM_PARTNER_BANK_MAP_T a");
            sb.Append(" where a.ORG_ID =:ORG_ID AND a.PARTNER_ID =:PARTNER_ID");

            bool partnerExist = DB.ExecuteQuery(sb.ToString(), param).Rows.Count > 0;
            // The join type is chosen from the probe. With mapping rows present, INNER drops any
            // mapped BANK_ID that has no GL_BANK_SETUP_T row. Otherwise LEFT OUTER keeps such rows
            // with a null BANK_NAME.
            var jType = "LEFT OUTER";
            if (partnerExist)
                jType = "INNER";

            // New parameter objects are created for the second query, carrying the same org and
            // partner values, instead of reusing the first array.
            param = new OracleParameter[] {
                        new OracleParameter("ORG_ID", model.OrgId),
                         new OracleParameter("PARTNER_ID", model.PartnerId)
                                    };
            // BANK_ID is returned under the name BANK_CODE, next to the bank name from setup and
            // the DEFAULT_TAG stored on the mapping row.
            sb = new StringBuilder("SELECT a.BANK_ID BANK_CODE,b.BANK_NAME,a.DEFAULT_TAG FROM AM_PARTNER_BANK_MAP_T a ");
                sb.Append(jType).Append(" JOIN GL_BANK_SETUP_T  b ON a.ORG_ID = b.ORG_ID AND a.BANK_ID = b.BANK_CODE");
                sb.Append(" where a.ORG_ID =:ORG_ID AND a.PARTNER_ID =:PARTNER_ID");

            return DB.ExecuteQuery(sb.ToString(), param);
        }

        // GL GEN_PARAM_SETUPHD_T,GEN_PARAM_SETUP_DTL_T
        public DataTable GetBankAccountType(BaseDTO model)
        {
            // Reads the detail rows of the parameter group whose SETUP_ID is the fixed value in
            // the WHERE. Because of the LEFT JOIN, a header with no detail rows still yields one
            // row with null CODE and DESCRIPTION.
            StringBuilder sb = new StringBuilder("SELECT b.CODE ,b.DESCRIPTION  FROM GEN_PARAM_SETUPHD_T a");
            sb.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T b ON a.ORG_ID =b.ORG_ID AND a.APPLICATION_ID =b.APPLICATION_ID AND a.SETUP_ID =b.SETUP_ID ");
            sb.Append(" WHERE a.ORG_ID = :ORG_ID AND a.SETUP_ID = 477 ");
            OracleParameter[] param = { new OracleParameter("ORG_ID", model.OrgId) };
            return DB.ExecuteQuery(sb.ToString(), param);
        }

        // GL GL_VOUCHER_TYPE_T
        public DataTable GetManualVoucherType(BaseDTO model)
        {
            // Restricted to voucher types with AUTO_TAG 'N' and ACTIVE 'Y'. The columns use the
            // ABBREVIATION/DESCRIPTION aliases, the same shape that GetVoucherType returns.
            StringBuilder sb = new StringBuilder("Select VOUCHER_TYPE ABBREVIATION, VOUCHER_DESCRIPTION DESCRIPTION FROM GL_VOUCHER_TYPE_T");
            sb.Append(" WHERE ORG_ID = :ORG_ID AND AUTO_TAG = 'N' AND ACTIVE = 'Y' order by VOUCHER_TYPE asc");
            OracleParameter[] param = { new OracleParameter("ORG_ID", model.OrgId) };
            return DB.ExecuteQuery(sb.ToString(), param);
        }

        // GL bank_setup
        public DataTable GetBankHavingAccount(BaseDTO model)
        {
            // The inner join keeps only banks that own at least one account. DISTINCT folds the
            // join back to one row per bank, so a bank with three accounts gives three joined rows
            // and one result row.
            string tablesList = "gl_bank_account_t a INNER JOIN gl_bank_setup_t b on(b.ORG_ID=a.ORG_ID AND a.BANK_CODE=b.BANK_CODE) ";
            string clause = " where b.org_id=:ORG_ID ORDER BY b.BANK_NAME";
            string columns = "distinct b.BANK_CODE,b.BANK_NAME";
            var sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(tablesList).Append(" ").Append(clause);
            string sql = sb.ToString();
            OracleParameter[] param = { new OracleParameter("ORG_ID", model.OrgId) };
            return DB.ExecuteQuery(sql, param);
        }

        //GL GL_BANK_BRANCH_SETUP_T
        public DataTable GetBankBranch(CommonParamsDataModel model)
        {
            // Lists the branches of one bank in the organisation, by branch name. DISTINCT removes
            // repeated name and code pairs.
            OracleParameter[] param = { new OracleParameter("BANK_CODE", Convert.ToString(model.BankCode)),
                                      new OracleParameter("ORG_ID", model.OrgId) };
            string tablesList = " GL_BANK_BRANCH_SETUP_T BST  ";
            string clause = " Where BST.BANK_CODE=:BANK_CODE and BST.ORG_ID=:ORG_ID   ORDER BY BST.BRANCH_NAME ASC";
            string columns = "distinct BST.BRANCH_NAME,  BST.BRANCH_CODE ";
            var sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(tablesList).Append(" ").Append(clause);
            string sql = sb.ToString();
            return DB.ExecuteQuery(sql, param);
        }

        //GL GL_BANK_BRANCH_SETUP_T
        public DataTable GetAllBankBranch(BaseDTO model)
        {
            // Returns every branch of the organisation with its BANK_CODE, without DISTINCT, so
            // callers can group or filter branches by bank themselves.
            string tablesList = " GL_BANK_BRANCH_SETUP_T BST  ";
            string clause = " Where BST.ORG_ID=:ORG_ID   ORDER BY BST.BRANCH_NAME ASC";
            string columns = "BST.BRANCH_NAME,BST.BRANCH_CODE,BST.BANK_CODE ";
            var sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(tablesList).Append(" ").Append(clause);
            string sql = sb.ToString();
            OracleParameter[] param = { new OracleParameter("ORG_ID", model.OrgId) };
            return DB.ExecuteQuery(sql, param);
        }

        //GL GL_PERIOD_SETUP_T
        public DataTable GetFreezedPeriod(CommonParamsDataModel model)
        {
            string tablesList = "GL_PERIOD_SETUP_T";
            // Formats each frozen period's FREEZE_DATE three ways: a 'dd-Mon-yy' text, a text in
            // the DateFormats.DD_MM_YYYY pattern, and the four-digit year alone. The alias TO_DATE
            // is only a column name here. A branch with several frozen periods returns several
            // rows.
            string columns = " to_char(FREEZE_DATE, 'dd-Mon-yy') TO_DATE,to_char(FREEZE_DATE, '" + DateFormats.DD_MM_YYYY + "') TO_DATE_FOR_PR,to_char(FREEZE_DATE,'YYYY') TO_DATE_YEAR ";
            string clause = " where FREEZE_TAG='Y' and ORG_ID=:ORG_ID AND BRANCH_ID=:BRANCH_ID";
            var sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(tablesList).Append(" ").Append(clause);
            string sql = sb.ToString();
            OracleParameter[] param = { new OracleParameter("ORG_ID", model.OrgId),
                                      new OracleParameter("BRANCH_ID", model.BranchId) };
            return DB.ExecuteQuery(sql, param);
        }

        //GL GL_PERIOD_SETUP_T
        public DataTable GetOpenPeriods(CommonParamsDataModel model)
        {
            // DateFrom is sent as text and parsed in SQL with the 'DD-MM-yyyy' mask, so its string
            // form must be day-month-year with dashes; any other shape makes Oracle raise a
            // conversion error.
            OracleParameter[] param = { new OracleParameter("DATE_FROM", Convert.ToString(model.DateFrom)),
                                      new OracleParameter("ORG_ID", model.OrgId) };
            string tablesList = "GL_PERIOD_SETUP_T";
            string columns = " to_char(FROM_DATE,'Mon') || '-' || to_char(FROM_DATE,'YYYY') OPEN_MONTH ";
            // trunc strips the time from both period bounds. A date on the period's last day still
            // matches even if TO_DATE carries a time, because both ends of BETWEEN are inclusive.
            // Only periods with STATUS 'O' are returned, labelled as abbreviated month, dash,
            // four-digit year.
            string clause = " where  TO_DATE(:DATE_FROM, 'DD-MM-yyyy') BETWEEN trunc(FROM_DATE) AND trunc(TO_DATE) And STATUS='O' and ORG_ID=:ORG_ID";
            var sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(tablesList).Append(" ").Append(clause);
            string sql = sb.ToString();
            return DB.ExecuteQuery(sql, param);
        }

        // GL gl_tax
        public DataTable GetTaxCodes(BaseDTO model)
        {
            // Chains the tax tables: detail to chart of accounts, detail to jurisdiction,
            // jurisdiction to tax setup, tax setup to regime. All are inner joins, so a tax detail
            // missing any link in the chain does not appear.
            string tablesList = "GL_TAX_SETUP_DETAIL_T TAX Inner join CHART_OF_ACCOUNT_GL_T COA on COA.ORG_ID = TAX.ORG_ID and TAX.COA_CODE = COA.COA_CODE ";
            tablesList += " Inner join GL_TAX_JURISDICTION_SETUP_T JUR on JUR.ORG_ID = TAX.ORG_ID  AND  JUR.TAX_CODE = TAX.TAX_CODE AND  JUR.JURISDICTION_ID = TAX.JURISDICTION_ID";
            tablesList += " Inner join GL_TAX_SETUP_T TAXG  on TAXG.ORG_ID = JUR.ORG_ID  AND  TAXG.REGIME_ID = JUR.REGIME_ID AND  TAXG.TAX_CODE = JUR.TAX_CODE";
            tablesList += " Inner join GL_TAX_REGIME_SETUP_T RGM on RGM.ORG_ID = TAXG.ORG_ID AND  RGM.REGIME_ID = TAXG.REGIME_ID";

            // Builds the display text TAXDESCRITION as "detail-jurisdiction-tax name-regime( Rate
            // : r% EXEMPTED AMOUNT : e FLAT AMOUNT : f)". DBSyntax.NVL is concatenated in front of
            // each argument list so that null amounts read as 0; a null rate gives "Rate : 0%".
            // The raw RATE column itself is not defaulted.
            string columns = "TAX.DESCRIPTION||'-'|| JUR.JURISDICTION_DESCRIPTION|| '-'|| TAXG.TAX_NAME|| '-'|| RGM.DESCRIPTION || '( Rate : ' || " + DBSyntax.NVL + "(TAX.RATE, 0) || '% EXEMPTED AMOUNT : ' || " + DBSyntax.NVL + "(EXEMPTED_AMOUNT, 0) || ' FLAT AMOUNT : ' || " + DBSyntax.NVL + "(FLAT_AMOUNT, 0) || ')' TAXDESCRITION,";
            columns = columns + "TAX.TAX_DETAIL_CODE, COA.COA_CODE, COA.COA_DESC, TAX.RATE, " + DBSyntax.NVL + "(EXEMPTED_AMOUNT, 0) EXEMPTED_AMOUNT, " + DBSyntax.NVL + "(FLAT_AMOUNT, 0) FLAT_AMOUNT";
            string clause = " Where TAX.ORG_ID =:ORG_ID";
            var sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(tablesList).Append(" ").Append(clause);
            string sql = sb.ToString();
            OracleParameter[] param = { new OracleParameter("ORG_ID", model.OrgId) };
            return DB.ExecuteQuery(sql, param);
        }

        // GL AdviceType
        public DataTable GetAdviceType(BaseDTO model)
        {
            // Returns every column of each advice type of the organisation, ordered by
            // description.
            return GetOrgParameter(model, "GL_ADVICE_TYPE_T", " order by ADVICE_DESCRIPTION ", "*");
        }
      
        // GL VoucherType
        public DataTable GetVoucherType(BaseDTO model)
        {
            // Returns all voucher types of the organisation with no AUTO_TAG or ACTIVE filter. The
            // aliases match GetManualVoucherType.
            return GetOrgParameter(model, "GL_VOUCHER_TYPE_T", " order by VOUCHER_TYPE asc ", "VOUCHER_TYPE ABBREVIATION, VOUCHER_DESCRIPTION DESCRIPTION");
        }

        // GL CostCenter
        public DataTable GetCostCenterAll(BaseDTO model)
        {
            // Returns the code and description twice: under their own names and under the
            // ABBREVIATION/DESCRIPTION pair that the voucher lookups use.
            return GetOrgParameter(model, "TK_COST_CENTER_SETUP_T", " order by COST_CENTER_DESCRIPTION asc ",
                    "COST_CENTER_CODE, COST_CENTER_DESCRIPTION, COST_CENTER_CODE ABBREVIATION, COST_CENTER_DESCRIPTION DESCRIPTION");
        }

        // GL CostCenter
        public DataTable GetCostCenterManual(BaseDTO model)
        {
            // AUTO_TAG is compared without a null default here. SQL treats NULL='N' as not true,
            // so cost centers with a null AUTO_TAG are left out. The sub-ledger and
            // chart-of-accounts manual lookups, by contrast, count null as 'N'.
            OracleParameter[] param = { new OracleParameter("ORG_ID", model.OrgId)};
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT COST_CENTER_CODE, COST_CENTER_DESCRIPTION, COST_CENTER_CODE ABBREVIATION, COST_CENTER_DESCRIPTION DESCRIPTION FROM TK_COST_CENTER_SETUP_T ");
            sb.Append("WHERE Org_id =:ORG_ID AND AUTO_TAG='N' order by COST_CENTER_DESCRIPTION  ");
            return DB.ExecuteQuery(sb.ToString(), param);
        }

        // GL Branch
        public DataTable GetUserBranches(CommonParamsDataModel model)
        {
            // Returns branches mapped to model.User through SM_USER_BRANCH_MAPPING_T, ordered by
            // branch id. DISTINCT collapses repeated mapping rows for the same branch.
            OracleParameter[] param = { new OracleParameter("USER_ID", Convert.ToString(model.User)),
                                      new OracleParameter("ORG_ID", model.OrgId) };
            string columns = "distinct BRANCH_DESC, TBT.BRANCH_ID";
            string tablesList = "TK_BRANCH_SETUP_T TBT Inner join SM_USER_BRANCH_MAPPING_T SMT on SMT.BRANCH_ID = TBT.BRANCH_ID and SMT.ORG_ID = TBT.ORG_ID";
            string clause = " where SMT.USERID =:USER_ID and SMT.Org_ID =:ORG_ID order by TBT.BRANCH_ID asc";
            var sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(tablesList).Append(" ").Append(clause);
            string sql = sb.ToString();
            return DB.ExecuteQuery(sql, param);
        }

        // GL SubLedger
        public DataTable GetSubledgerAccountAll(SubLedgerAccountDTO model)
        {
            // Filters only by sub-ledger type and takes no ORG_ID, so it returns accounts of that
            // type from every organisation.
            OracleParameter[] param = { new OracleParameter("SL_TYPE", model.SubledgerType) };
            string columns = "distinct SL_CODE, SL_DESC";
            string tablesList = "GL_SUBLEDGER_ACCOUNTS ";
            string clause = " where sl_type  =:SL_TYPE ORDER BY SL_DESC";
            var sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(tablesList).Append(" ").Append(clause);
            string sql = sb.ToString();
            return DB.ExecuteQuery(sql, param);
        }

        // GL SubLedger
        public DataTable GetSubledgerAccountManual(SubLedgerAccountDTO model)
        {
            OracleParameter[] param = { new OracleParameter("SL_TYPE", model.SubledgerType) };
            string columns = "distinct SL_CODE, SL_DESC";
            string tablesList = "GL_SUBLEDGER_ACCOUNTS";
            // NVL(AUTO_TAG,'N')='N' treats untagged accounts as manual.
            string clause = " where sl_type  =:SL_TYPE AND " + DBSyntax.NVL + "(AUTO_TAG,'N')='N' ORDER BY SL_DESC";
            // For type "AGT" the query changes shape. It adds AGENT_CODE through a LEFT JOIN to
            // AM_AGENT_T on SL_CODE = AGENT_ID, and the filter flips to AUTO_TAG 'Y'. The string
            // test is exact, so "agt" takes the default path.
            if (model.SubledgerType == "AGT")
            {
                columns += ",AGT.AGENT_CODE";
                tablesList = "GL_SUBLEDGER_ACCOUNTS  A LEFT JOIN AM_AGENT_T AGT ON A.ORG_ID = AGT.ORG_ID AND A.SL_CODE = AGT.AGENT_ID";
                clause = " where sl_type  =:SL_TYPE AND " + DBSyntax.NVL + "(AUTO_TAG,'N')='Y' ORDER BY SL_DESC";
            }
            var sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(tablesList).Append(" ").Append(clause);
            string sql = sb.ToString();
            return DB.ExecuteQuery(sql, param);
        }

        // GL CHART_OF_ACCOUNT_GL_T
        public DataTable GetChartOfAccountGLAll(BaseDTO model)
        {
            // Returns the organisation's accounts whose COA_TYPE is 'D', ordered by code.
            return GetOrgParameter(model, "CHART_OF_ACCOUNT_GL_T", "and COA_TYPE ='D' order by COA_CODE", "*");
        }

        // GL CHART_OF_ACCOUNT_GL_T
        public DataTable GetChartOfAccountGLManual(BaseDTO model)
        {
            // Applies the same 'D' filter and also drops auto-tagged accounts; a null AUTO_TAG
            // counts as 'N' and is kept.
            return GetOrgParameter(model, "CHART_OF_ACCOUNT_GL_T", "and COA_TYPE ='D' and " + DBSyntax.NVL + "(AUTO_TAG,'N')='N' order by COA_CODE", "*");
        }

        public DataTable GetAdviceTypeByAutoTag(CommonParamsDataModel model)
        {
            OracleParameter[] param = { new OracleParameter("ORG_ID", model.OrgId) };
            string columns = "distinct ADVICE_TYPE,ADVICE_DESCRIPTION";
            string tablesList = "GL_ADVICE_TYPE_T";
            string clause = " where " + DBSyntax.NVL + "(ACTIVE,'Y')='Y' AND ORG_ID=:ORG_ID";
            // RecordType "A" skips the AUTO_TAG filter. Any other value is bound and compared
            // against NVL(AUTO_TAG,'N'), so "N" returns untagged and 'N' rows and "Y" returns only
            // 'Y' rows. The array is rebuilt with AUTO_TAG first, which matches the placeholder
            // order.
            if (model.RecordType != "A")
            {
                param = new OracleParameter[] { new OracleParameter("AUTO_TAG", model.RecordType), new OracleParameter("ORG_ID", model.OrgId) };
                clause = " where " + DBSyntax.NVL + "(AUTO_TAG,'N')=:AUTO_TAG AND " + DBSyntax.NVL + "(ACTIVE,'Y')='Y' AND ORG_ID=:ORG_ID";
            }
            // Appended after both branches, so each form of the WHERE ends with the same ordering.
            clause = clause + " order by ADVICE_DESCRIPTION";

            var sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(tablesList).Append(" ").Append(clause);
            string sql = sb.ToString();
            return DB.ExecuteQuery(sql, param);
        }

        public DataTable GetVoucherTypeByAutoTag(CommonParamsDataModel model)
        {
            OracleParameter[] param = { new OracleParameter("ORG_ID", model.OrgId) };
            string columns = "distinct VOUCHER_TYPE,VOUCHER_DESCRIPTION";
            string tablesList = "GL_VOUCHER_TYPE_T";
            string clause = " where " + DBSyntax.NVL + "(ACTIVE,'Y')='Y' AND ORG_ID=:ORG_ID";
            // Uses the same RecordType rule as GetAdviceTypeByAutoTag. No ORDER BY is added here,
            // so row order is left to the database.
            if (model.RecordType != "A")
            {
                param = new OracleParameter[] { new OracleParameter("AUTO_TAG", model.RecordType), new OracleParameter("ORG_ID", model.OrgId) };
                clause = " where " + DBSyntax.NVL + "(AUTO_TAG,'N')=:AUTO_TAG AND " + DBSyntax.NVL + "(ACTIVE,'Y')='Y' AND ORG_ID=:ORG_ID";
            }
            var sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(tablesList).Append(" ").Append(clause);
            string sql = sb.ToString();
            return DB.ExecuteQuery(sql, param);
        }

        public DataTable GetAdviceGroupType(BaseDTO model)
        {
            string columns = "ABBREVIATION,DESCRIPTION";
            string tablesList = "GEN_PARAM_SETUP_DTL_T";
            // Reads GEN_PARAM_SETUP_DTL_T directly for the fixed SETUP_ID, with no header join. A
            // null ACTIVE counts as active.
            string clause = " where " + DBSyntax.NVL + "(ACTIVE,'Y')='Y' AND ORG_ID=:ORG_ID AND SETUP_ID=470";
            var sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(tablesList).Append(" ").Append(clause);
            string sql = sb.ToString();
            OracleParameter[] param = { new OracleParameter("ORG_ID", model.OrgId) };
            return DB.ExecuteQuery(sql, param);
        }

        public DataTable GetOpenPeriodsOnYear(CommonParamsDataModel model)
        {
            OracleParameter[] param = { new OracleParameter("ORG_ID", model.OrgId),new OracleParameter("FISCAL_YEAR", model.FiscalYear) };
            string tablesList = "GL_PERIOD_SETUP_T";
            string columns = " to_char(FROM_DATE,'Mon-YYYY') OPEN_MONTH ";
            // The WHERE part comes from DB.GetWhereFromParam, built from the parameter array, and
            // then " And STATUS='O' " is added. The single 'Mon-YYYY' mask gives the same text
            // shape as the concatenated form in GetOpenPeriods.
            string clause = DB.GetWhereFromParam(param) + " And STATUS='O' ";
            var sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(tablesList).Append(" ").Append(clause);
            string sql = sb.ToString();
            return DB.ExecuteQuery(sql, param);
        }

        //GL GL_PERIOD_SETUP_T
        public DataTable GetOpenPeriodsOnYearBranch(CommonParamsDataModel model)
        {
            // Same as GetOpenPeriodsOnYear, with BRANCH_ID added to the parameters that
            // DB.GetWhereFromParam turns into conditions.
            OracleParameter[] param = { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("BRANCH_ID", model.BranchId)
                    , new OracleParameter("FISCAL_YEAR", model.FiscalYear) };
            string tablesList = "GL_PERIOD_SETUP_T";
            string columns = " to_char(FROM_DATE,'Mon') || '-' || to_char(FROM_DATE,'YYYY') OPEN_MONTH ";
            string clause = DB.GetWhereFromParam(param) + " And STATUS='O' ";
            var sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(tablesList).Append(" ").Append(clause);
            string sql = sb.ToString();
            return DB.ExecuteQuery(sql, param);
        }

       

        public DataTable GetMatrix(BaseDTO model)
        {
            string tablesList = "GL_ACCOUNT_MATRIX_HD_T a";
            // Returns only active matrix headers of the organisation, ordered by id.
            string clause = "where a.ORG_ID=:ORG_ID and a.ACTIVE='Y'  order by a.MATRIX_ID ";
            string columns = "a.MATRIX_ID,a.MATRIX_DESC ";
            var sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(tablesList).Append(" ").Append(clause);
            string sql = sb.ToString();
            OracleParameter[] param = { new OracleParameter("ORG_ID", model.OrgId) };
            return DB.ExecuteQuery(sql, param);
        }
        public DataTable GetBankAccount(CommonParamsDataModel model)
        {
            OracleParameter[] param = { new OracleParameter("ORG_ID", model.OrgId),
                                      new OracleParameter("BANK_CODE", model.BankCode),
                                      new OracleParameter("BRANCH_CODE", model.BankBranch)
                                    };

            // ACCOUNT_TITLE is replaced by "title (code)", so title Main with code 1001 becomes
            // "Main (1001)". ACCOUNT_CODE is selected twice. The branch filter takes
            // model.BankBranch, whereas GetBankAccounts uses model.BranchCode.
            StringBuilder sb = new StringBuilder("SELECT ACCOUNT_CODE, ACCOUNT_TITLE ||' (' ||ACCOUNT_CODE ||')' as ACCOUNT_TITLE,ACCOUNT_CODE FROM Gl_BANK_ACCOUNT_T");
            sb.Append(" where Org_id =:ORG_ID and BANK_CODE =:BANK_CODE and BRANCH_CODE=:BRANCH_CODE");
            return DB.ExecuteQuery(sb.ToString(), param);
        }

        //GL Currency setup
        public DataTable GetCurrency(BaseDTO model)
        {
            // Currency setup has no organisation filter and no bind values, so the one-argument
            // ExecuteQuery overload is used and all currencies come back ordered by code.
            string tablesList = "CURRENCY_SETUP_T";
            string clause = " order by CURRENCY_CODE ";
            string columns = "CURRENCY_CODE, CURRENCY_NAME";
            var sb = new StringBuilder("select ").Append(columns).Append(" from ").Append(tablesList).Append(" ").Append(clause);
            string sql = sb.ToString();
            return DB.ExecuteQuery(sql);
        }

        public DataTable CheckMandatorySl(CommonParamsDataModel model)
        {
            OracleParameter[] param = { new OracleParameter("ORG_ID", model.OrgId),
                                       new OracleParameter("COA_CODE", model.COA_CODE)
                                    };
            // Returns the SL_MANDATORY_TAG of one account. An unknown COA_CODE gives an empty
            // table, and reading the tag's value is left to the caller.
            var sb = new StringBuilder("SELECT SL_MANDATORY_TAG FROM CHART_OF_ACCOUNT_GL_T");
            sb.Append(" where ORG_ID =:ORG_ID AND COA_CODE =:COA_CODE");
            return DB.ExecuteQuery(sb.ToString(), param);
        }

        public DataTable GetVoucherRefNo(CommonParamsDataModel model)
        {
            var param = new List<OracleParameter> { new OracleParameter("ORG_ID", model.OrgId) };
            // The voucher reference is built as VOUCHER_TYPE-FISCAL_YEAR-VOUCHER_NO, for example
            // type JV, year Y and number 15 give "JV-Y-15". The same expression is matched against
            // the advice header's VOUCHER_REF_NO, so only vouchers with an advice in the same org
            // and branch are listed.
            StringBuilder sb = new StringBuilder("SELECT VOUCHER_TYPE || '-' || A.FISCAL_YEAR|| '-' || VOUCHER_NO VOUCHER_REF_NO_ADVICE,  A.VOUCHER_REF_NO, A.VOUCHER_TYPE,B.ADVICE_TYPE FROM GL_VOUCHER_HEADER_T A");
            sb.Append(" INNER JOIN GL_ADVICE_HEADER_T B ON A.ORG_ID = B.ORG_ID AND A.BRANCH_ID = B.BRANCH_ID AND VOUCHER_TYPE || '-' || A.FISCAL_YEAR|| '-' || VOUCHER_NO = B.VOUCHER_REF_NO ");
            sb.Append(" where A.ORG_ID =:ORG_ID");
            // A FiscalYear of 0 or less leaves the year unfiltered. A positive year is written
            // into the SQL as a number literal rather than bound.
            if (model.FiscalYear > 0)
            {
                sb.Append(" AND A.FISCAL_YEAR =" + model.FiscalYear.ToString());
            }
            // The advice-type filter is added only when VoucherType is non-empty and not the
            // literal text "null". Its value is compared with B.ADVICE_TYPE, and a parameter is
            // appended to the list only in this case.
            if (!String.IsNullOrEmpty(model.VoucherType) && model.VoucherType != "null")
            {
                param.Add(new OracleParameter("ADVICE_TYPE", model.VoucherType));
                sb.Append(" AND B.ADVICE_TYPE =:ADVICE_TYPE");
            }
            return DB.ExecuteQuery(sb.ToString(), param.ToArray());
        }

        public DataTable GetBankAccountCode(BaseDTO model)
        {
            OracleParameter[] param = {
                                      new OracleParameter("ORG_ID", model.OrgId)
                                    };
            // Returns only accounts whose BANK_ACCOUNT_TYPE is exactly 'Collection', with their
            // bank, branch and bank account codes.
            StringBuilder sb = new StringBuilder("SELECT ACCOUNT_CODE,ACCOUNT_TITLE,BANK_CODE,BRANCH_CODE,BANK_ACCOUNT_CODE FROM Gl_BANK_ACCOUNT_T");
            sb.Append(" where Org_id =:ORG_ID AND BANK_ACCOUNT_TYPE = 'Collection'");
            return DB.ExecuteQuery(sb.ToString(), param);
        }
        public string GetPolicyHolderAgainstPolicy(string orgId, string masterRefNo)
        {
            // Stays empty when no header matches or its party code is null. When several headers
            // share the ref no, only the first returned row is read.
            string pphCode = string.Empty;
            // Get PPH Code against master ref no from tk_doc_header_t 
            string str = "select PPS_PARTY_CODE from tk_doc_header_t where master_ref_no=:MASTER_REF_NO and org_id=:ORG_ID ";
            OracleParameter[] param = { new OracleParameter("MASTER_REF_NO", masterRefNo),new OracleParameter("ORG_ID", orgId)
                                      };

            DataTable dtPPH = DB.ExecuteQuery(str.ToString(), param);
            if (dtPPH.Rows.Count > 0)
            {

                if (dtPPH.Rows[0][0] != System.DBNull.Value)
                {
                    pphCode = dtPPH.Rows[0][0].ToString();
                }
            }
            return pphCode;
        }

        /// <summary>
        /// get Service Provider type 'MB' Name
        /// </summary>
        public DataTable GetHospitalName(string orgId)
        {
            OracleParameter[] param = { new OracleParameter("ORG_ID", orgId) };
            // Returns the organisation's service providers whose SP_TYPE is 'MB'.
            StringBuilder sb = new StringBuilder("SELECT SP_CODE ,SP_DESC ,SP_TYPE FROM GLAS_SERVICE_PROVIDER_T WHERE SP_TYPE='MB' and org_id=:ORG_ID ");
            return DB.ExecuteQuery(sb.ToString(), param);
        }

        //GL CostCenterSetup
        public DataTable GetCostCenterSetupData(BaseDTO model)
        {
            // Returns every cost center of the organisation with its AUTO_TAG and ACTIVE flags,
            // unfiltered and unordered, for the setup screen.
            StringBuilder sb = new StringBuilder("select  ORG_ID,  COST_CENTER_CODE, COST_CENTER_DESCRIPTION, AUTO_TAG, ACTIVE  ");
            sb.Append(" from TK_COST_CENTER_SETUP_T WHT where WHT.Org_Id =:ORG_ID ");
            OracleParameter[] param = { new OracleParameter("ORG_ID", model.OrgId) };
            return DB.ExecuteQuery(sb.ToString(), param);
        }
        /// <summary>
        /// get branches mapped to the logged in user
        /// </summary>
        /// <returns></returns>
        public DataTable GetBranches(CommonParamsDataModel model)
        {
            // Runs the same branch query as GetUserBranches but takes the user from
            // model.LoggedUserId, with ORG_ID bound first to match this SQL's placeholder order.
            OracleParameter[] param = { new OracleParameter("ORG_ID", model.OrgId),
                                      new OracleParameter("USER_ID", Convert.ToString(model.LoggedUserId)) };
            StringBuilder sb = new StringBuilder("select distinct BRANCH_DESC, TBT.BRANCH_ID ");
            sb.Append(" from TK_BRANCH_SETUP_T TBT Inner join SM_USER_BRANCH_MAPPING_T SMT on SMT.ORG_ID = TBT.ORG_ID and SMT.BRANCH_ID = TBT.BRANCH_ID ");
            sb.Append("where tbt.org_id= :ORG_ID and  SMT.USERID = :USER_ID order by TBT.BRANCH_ID");
            return DB.ExecuteQuery(sb.ToString(), param);
        }
        /// <summary>
        /// This method will fetch the REGIME_ID and DESCRIPTION
        /// </summary>
        /// <param name="model">BaseDTO</param>
        /// <returns>REGIME_ID and DESCRIPTION</returns>
        public DataTable GetRegimeIds(BaseDTO model)
        {
            // This is one of the three lookups GetOrgParameterNew can dispatch to. It returns
            // every regime of the organisation.
            StringBuilder sb = new StringBuilder("select REGIME_ID,DESCRIPTION ");
            sb.Append(" from GL_TAX_REGIME_SETUP_T ");
            sb.Append("where Org_id = :ORG_ID");
            OracleParameter[] param = { new OracleParameter("ORG_ID", model.OrgId) };
            return DB.ExecuteQuery(sb.ToString(), param);
        }
        /// <summary>
        /// This method will fetch the Tax_Code and Tax_name
        /// </summary>
        /// <param name="model">BaseDTO</param>
        /// <returns>Tax_Code and Tax_name</returns>
        public DataTable GetTaxCode(BaseDTO model)
        {
            // Reached from GetOrgParameterNew when SetupName is "GetTaxCodes"; it returns code and
            // name from GL_TAX_SETUP_T, which differs from the joined GetTaxCodes.
            StringBuilder sb = new StringBuilder("select TAX_CODE,TAX_NAME ");
            sb.Append(" from GL_TAX_SETUP_T ");
            sb.Append("where Org_id = :ORG_ID");
            OracleParameter[] param = { new OracleParameter("ORG_ID", model.OrgId) };
            return DB.ExecuteQuery(sb.ToString(), param);
        }
        /// <summary>
        /// This method will fetch the JURISDICTION_ID
        /// </summary>
        /// <param name="model">BaseDTO</param>
        /// <returns>JURISDICTION_ID</returns>
        public DataTable GetJURISDICTIONID(BaseDTO model)
        {
            // Returns only the jurisdiction ids of the organisation, with no description column.
            StringBuilder sb = new StringBuilder("select JURISDICTION_ID ");
            sb.Append(" from GL_TAX_JURISDICTION_SETUP_T ");
            sb.Append("where Org_id = :ORG_ID");
            OracleParameter[] param = { new OracleParameter("ORG_ID", model.OrgId) };
            return DB.ExecuteQuery(sb.ToString(), param);
        }
        /// <summary>
        /// This method will load the SubLedger
        /// </summary>
        /// <param name="model">CommonParamsDataModel</param>
        /// <returns>SL_CODE and SL_DESC</returns>
        public DataTable LoadSLData(CommonParamsDataModel model)
        {
            // The sort puts the default type first. NVL(DEFAULT_TAG,'E') desc orders by character,
            // so tags Y, null and N come out Y, N, then the null rows (as 'E'); ties are broken by
            // description descending.
            OracleParameter[] param = { new OracleParameter("APPLICATION_ID", Convert.ToString(model.AppId)),
                                      new OracleParameter("ORG_ID", model.OrgId) };
            StringBuilder sb = new StringBuilder("select ABBREVIATION SL_CODE, DESCRIPTION SL_DESC ");
            sb.Append(" from GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b ");
            sb.Append(" where a.ORG_ID=b.ORG_ID and a.APPLICATION_ID=b.APPLICATION_ID and a.SETUP_ID=b.SETUP_ID and a.APPLICATION_ID=:APPLICATION_ID and a.ORG_ID=:ORG_ID");
            sb.Append(" and a.SETUP_NAME='SUBLEDGER TYPE' and b.ACTIVE='Y'  order by  nvl(DEFAULT_TAG,'E') desc , description desc");
            return DB.ExecuteQuery(sb.ToString(), param);
        }

        /// <summary>
        /// This method will fetch the SubLedger Types
        /// </summary>
        /// <param name="model">CommonParamsDataModel</param>
        /// <returns>SL_TYPE and DESCRIPTION</returns>
        public DataTable GetSubledgerTypes(CommonParamsDataModel model)
        {
            // The ANSI join links GL_SUBLEDGER_ACCOUNTS to the detail rows by type. Only types
            // with at least one account appear, and DISTINCT folds the one-row-per-account result
            // back to one row per type.
            OracleParameter[] param = { new OracleParameter("APPLICATION_ID", Convert.ToString(model.AppId)),
                                      new OracleParameter("ORG_ID", model.OrgId) };
            StringBuilder sb = new StringBuilder("select Distinct  SL_TYPE, DESCRIPTION ");
            sb.Append(" from GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b inner join GL_SUBLEDGER_ACCOUNTS STH on sth.SL_Type = b.ABBREVIATION  ");
            sb.Append(" where a.ORG_ID=b.ORG_ID and a.APPLICATION_ID=b.APPLICATION_ID and a.SETUP_ID=b.SETUP_ID and a.APPLICATION_ID=:APPLICATION_ID and a.ORG_ID=:ORG_ID ");
            sb.Append(" and a.SETUP_NAME='SUBLEDGER TYPE' and b.ACTIVE='Y' order by DESCRIPTION ");
            return DB.ExecuteQuery(sb.ToString(), param);
        }

        /// <summary>
        /// Get Receipt No data
        /// </summary>
        /// <returns></returns>
        public DataTable GetReceiptNo()
        {
            // Covers every organisation and branch. MAX over no rows is null, which NVL turns into
            // 0. to_number makes the maximum numeric, so "10" beats "9", and a non-numeric
            // RECEIPT_NO raises an Oracle error.
            StringBuilder sb = new StringBuilder("select nvl(MAX(to_number(RECEIPT_NO)),0) As ID from PROVISIONAL_RECEIPT_HEADER_T ");
            return DB.ExecuteQuery(sb.ToString());
        }

        /// <summary>
        /// Get Bank account data
        /// </summary>
        /// <param name="model"></param>
        public DataTable GetBankAccounts(CommonParamsDataModel model)
        {
            // Returns the organisation's accounts at one bank branch; both codes are passed
            // through Convert.ToString before binding.
            OracleParameter[] param = { new OracleParameter("ORG_ID", model.OrgId),
                                      new OracleParameter("BANK_CODE", Convert.ToString(model.BankCode)),
                                      new OracleParameter("BRANCH_CODE", Convert.ToString(model.BranchCode))
                                    };
            StringBuilder sb = new StringBuilder("select ACCOUNT_CODE,ACCOUNT_TITLE  from Gl_BANK_ACCOUNT_T where  Org_id =:ORG_ID  and BANK_CODE = :BANK_CODE and BRANCH_CODE=:BRANCH_CODE");
            return DB.ExecuteQuery(sb.ToString(), param);
        }
        /// <summary>
        /// Get Receivable Amount data
        /// </summary>
        /// <param name="model"></param>
        public DataTable GetTotalAmount(CommonParamsDataModel model)
        {
            OracleParameter[] param = { new OracleParameter("ORG_ID", model.OrgId),
                                      new OracleParameter("BRANCH_ID", Convert.ToString(model.BranchId)),
                                      new OracleParameter("RECEIPT_NO", Convert.ToString(model.ReceiptNo)),
                                      new OracleParameter("PR_MONTH", Convert.ToString(model.PR_MONTH)),
                                      new OracleParameter("PR_YEAR", Convert.ToString(model.PR_YEAR))
                                    };
            // SUM with no GROUP BY always returns one row. When no detail matches, TotalAmount in
            // that row is null rather than 0; NVL only defaults null amounts inside matching rows.
            StringBuilder sb = new StringBuilder("select SUM(NVL(RECEIVED_AMOUNT,0)) TotalAmount from PROVISIONAL_RECEIPT_DETAIL_T where ORG_ID =:ORG_ID  and BRANCH_ID=:BRANCH_ID And RECEIPT_NO=:RECEIPT_NO And PR_MONTH=:PR_MONTH And PR_YEAR=:PR_YEAR");
            return DB.ExecuteQuery(sb.ToString(), param);
        }

        /// <summary>
        /// get Blacklist info against service provider code
        /// </summary>
        public DataTable GetBlackListHospital(string orgId, string SP_CODE)
        {
            OracleParameter[] param = { new OracleParameter("ORG_ID", orgId),
                                      new OracleParameter("SP_CODE", SP_CODE)
                                    };
            // A null blacklist flag reads as 'N'. The LEFT JOIN keeps a provider with no tariff
            // row, with null contact and tariff columns. A provider with several tariff rows
            // returns one row per tariff.
            StringBuilder sb = new StringBuilder("SELECT nvl(a.blacklist,'N') as blacklist,a.PHONE,B.CONTACT_PERSON,B.TARIFF_NAME,B.DESIGNATION  FROM GLAS_SERVICE_PROVIDER_T a left join TARIFF_SETUP_T b on a.org_id=b.org_id and a.sp_code=b.sp_code WHERE a.SP_TYPE='MB' and a.org_id=:ORG_ID and a.SP_CODE=:SP_CODE");

            return DB.ExecuteQuery(sb.ToString(), param);
        }

        /// <summary>
        /// The SetupName comparisons are exact and case-sensitive, so a differently cased name also
        /// falls through to the exception.
        /// </summary>
        public DataTable GetOrgParameterNew(BaseDTO model)
        {
            // The SetupName value picks one of the three lookups. Note that "GetTaxCodes" maps to
            // GetTaxCode, not to GetTaxCodes. Any other value, including null, throws a
            // CustomException.
            if (model.SetupName == "GetRegimeIds") return GetRegimeIds(model);
            else if (model.SetupName == "GetTaxCodes") return GetTaxCode(model);
            else if (model.SetupName == "GetJURISDICTIONID") return GetJURISDICTIONID(model);
            else
                throw new CustomException("Not a valid Parameter Type: " + model.SetupName);
        }
    }
}
