/*
 * Reads lookup and setup data for an Oracle schema and returns each result as a DataTable, mostly
 * for dropdowns and product configuration screens. Every read builds SQL text with StringBuilder
 * or string concatenation and passes it to DB.ExecuteQuery, often with an array of OracleParameter
 * values for the :NAME placeholders, and returns whatever table comes back unchanged. Almost every
 * query is scoped to the caller's OrgId. Product lookups combine OrgId, AppId, MainProductCode and
 * SubProductCode. The class holds no state of its own, so the methods can be called in any order.
 * The one write, SaveBeniftMappingAttachments, runs a single UPDATE inside a TransactionHandler
 * body.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.WelneLix.Models;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System.Data.OleDb;
using FenleRex.BelvaVia.Utils;
using Newtonsoft.Json;
using FenleRex.WelneLix.Models.DTO;

namespace FenleRex.WelneLix.Services
{
    public partial class CommonParamsGLASService
    {
        #region CommonStuff

        /// <summary>
        /// Selects every column of an org-scoped table. The public overload takes a
        /// CommonParamsDataModel and the private one takes a BaseDTO, and both build the same text.
        /// ExtraClause is appended right after the ORG_ID condition, so it must begin with "and" or
        /// "order by", or be empty. For example, GetBroker produces "select * from
        /// GLAS_BROKER_SETUP_T where ORG_ID=:ORG_ID and ACTIVE='Y' order by DESCRIPTION".
        /// </summary>
        public DataTable GetOrgParameter(CommonParamsDataModel model, string TableName, string ExtraClause)
        {
            OracleParameter[] oraParam = new[]{
                new OracleParameter("ORG_ID",model.OrgId)
            };
            var sql = new StringBuilder("select * from ").Append(TableName).Append(" where ORG_ID=:ORG_ID ").Append(ExtraClause);
            return DB.ExecuteQuery(sql.ToString(), oraParam);
        }
        /// <summary>
        /// Counterpart of the public overload for callers holding a BaseDTO. GetReInsurer and
        /// GetBroker reach it through this signature.
        /// </summary>
        private DataTable GetOrgParameter(BaseDTO model, string TableName, string ExtraClause)
        {
            OracleParameter[] oraParam = new[]{
                new OracleParameter("ORG_ID",model.OrgId)
            };
            var sql = new StringBuilder("select * from ").Append(TableName).Append(" where ORG_ID=:ORG_ID ").Append(ExtraClause);
            return DB.ExecuteQuery(sql.ToString(), oraParam);
        }
        #endregion CommonStuff

        #region Admin tab
        /// <summary>
        /// Lists the active exclusions (code and description) for one benefit, org and application,
        /// sorted by EXCLUSION_CODE. BenefitCode, OrgId and AppId are formatted directly into the
        /// WHERE clause.
        /// </summary>
        public DataTable GetExclusionsForGHBenefits(CommonParamsDataModel model)
        {
            var param = new[]{
                            new OracleParameter("ORG_ID",model.OrgId),
                            new OracleParameter("BENEFIT_CODE",model.BenefitCode),
                            new OracleParameter("APPLICATION_ID",model.AppId)
            };
            StringBuilder sb = new StringBuilder("SELECT ");
            sb.Append(" a.EXCLUSION_CODE,a.EX_DESC");
            sb.Append(" FROM GLAS_EXCLUTION_T a ");
            sb.Append("where ");
            sb.Append(string.Format("a.BENEFIT_CODE ={0}", model.BenefitCode));
            sb.Append(string.Format(" and a.ORG_ID = {0} ", model.OrgId));
            sb.Append(string.Format(" and a.APPLICATION_ID = {0} AND a.ACTIVE='Y' ", model.AppId));
            sb.Append("ORDER BY EXCLUSION_CODE");
            return DB.ExecuteQuery(sb.ToString());
        }
        /// <summary>
        /// Mirrors GetExclusionsForGHBenefits against GLAS_CONDITION_T. It returns the active
        /// conditions for the benefit, org and application, sorted by COND_CODE.
        /// </summary>
        public DataTable GetConditionsForGHBenefits(CommonParamsDataModel model)
        {
            var param = new[]{
                            new OracleParameter("ORG_ID",model.OrgId),
                            new OracleParameter("APPLICATION_ID",model.AppId),
                            new OracleParameter("BENEFIT_CODE",model.BenefitCode)
            };
            StringBuilder sb = new StringBuilder("SELECT ");
            sb.Append(" a.COND_CODE,a.CN_DESC");
            sb.Append(" FROM GLAS_CONDITION_T a ");
            sb.Append(string.Format("where a.BENEFIT_CODE ={0} ", model.BenefitCode));
            sb.Append(string.Format(" and a.ORG_ID = {0} and a.APPLICATION_ID={1} AND a.ACTIVE='Y' ", model.OrgId, model.AppId));
            sb.Append("ORDER BY COND_CODE");
            return DB.ExecuteQuery(sb.ToString());
        }

        #endregion Admin tab
        #region Doc tab
        /// <summary>
        /// Returns each distinct CREATED_BY value found on voucher headers of the org, so a user
        /// who created many vouchers appears once.
        /// </summary>
        public DataTable GetCreatedBy(BaseDTO model)
        {
            var sql = "SELECT DISTINCT CREATED_BY FROM GL_VOUCHER_HEADER_T WHERE ORG_ID ='" + model.OrgId.ToString() + "'";
            return DB.ExecuteQuery(sql);
        }
        /// <summary>
        /// Chart-of-account rows are limited to COA_TYPE 'D' and ordered by COA_CODE. Nature and
        /// sub-nature columns are returned with each code.
        /// </summary>
        public DataTable GetCoaCode(BaseDTO model)
        {
            var sql = "SELECT COA_CODE,COA_DESC,COA_NATURE,COA_SUB_NATURE FROM CHART_OF_ACCOUNT_GL_T where Org_Id = '" + model.OrgId.ToString() + "' AND COA_TYPE ='D'  order by COA_CODE";
            return DB.ExecuteQuery(sql);
        }

        /// <summary>
        /// The same parameter array is used twice: once to build the WHERE text via
        /// DB.GetWhereFromParam and once to bind the values. Any parameter added to the list
        /// therefore changes both the filter and the bindings.
        /// </summary>
        public DataTable GetClient(CommonParamsDataModel model)
        {
            var comnParam = new List<OracleParameter>();
            comnParam.Add(new OracleParameter("ORG_ID", model.OrgId));
            comnParam.Add(new OracleParameter("CLIENT_TYPE", model.ClientType));

            var sql = new StringBuilder("select * from GLAS_CLIENT_SETUP_T ")
                .Append(DB.GetWhereFromParam(comnParam.ToArray()))
                .Append(" order by CLIENT_DESC ");
            return DB.ExecuteQuery(sql.ToString(), comnParam.ToArray());
        }
        /// <summary>
        /// Returns client setup rows for the org and client type. When a receipt number is given,
        /// the rows are further narrowed to clients that appear as SL_CODE on that provisional
        /// receipt header.
        /// </summary>
        public DataTable GetILClientForPR(ProvisionalReceiptILHeaderDTO model)
        {
            var comnParam = new List<OracleParameter>();
            comnParam.Add(new OracleParameter("ORG_ID", model.OrgId));
            comnParam.Add(new OracleParameter("CLIENT_TYPE", model.ClientType));

            var sql = new StringBuilder("select * from GLAS_CLIENT_SETUP_T TK ")
                .Append(DB.GetWhereFromParamWithAlias(comnParam.ToArray(), "TK"));

            // A null or empty RECEIPT_NO skips the EXISTS subquery entirely, leaving only the
            // ORG_ID and CLIENT_TYPE filter.
            if (!string.IsNullOrEmpty(model.RECEIPT_NO))
            {
                // The subquery starts with "and", so it relies on the alias-based clause already
                // containing a WHERE with at least one condition. TK is the outer alias, which
                // correlates the receipt header to the client row.
                sql.Append(" and exists (select 'y' from IL_PR_HEADER_T R");
                sql.Append(" where ");
                sql.Append(" R.ORG_ID = TK.ORG_ID ");
                sql.Append(" AND R.SL_CODE = TK.CLIENT_CODE ");
                sql.Append(" AND TK.CLIENT_TYPE = :PR_CLIENT_TYPE ");
                sql.Append(" AND R.BRANCH_ID = :BRANCH_ID ");
                sql.Append(" AND R.APPLICATION_ID = :APPLICATION_ID ");
                sql.Append(" AND R.RECEIPT_NO = :RECEIPT_NO ");
                sql.Append(" AND R.PR_MONTH = :PR_MONTH ");
                sql.Append(" AND R.PR_YEAR = :PR_YEAR ");
                // These parameters are added in the same order as their placeholders in the
                // subquery, after ORG_ID and CLIENT_TYPE. PR_CLIENT_TYPE carries the same
                // ClientType value under its own name.
                comnParam.Add(new OracleParameter("PR_CLIENT_TYPE", model.ClientType));
                comnParam.Add(new OracleParameter("BRANCH_ID", model.BranchId));
                comnParam.Add(new OracleParameter("APPLICATION_ID", model.AppId));
                comnParam.Add(new OracleParameter("RECEIPT_NO", model.RECEIPT_NO));
                comnParam.Add(new OracleParameter("PR_MONTH", model.PR_MONTH));
                comnParam.Add(new OracleParameter("PR_YEAR", model.PR_YEAR));

                sql.Append(" ) ");
            }

            // The ORDER BY is appended after the optional subquery closes, so it applies in both
            // branches.
            sql.Append(" order by TK.CLIENT_DESC ");
            return DB.ExecuteQuery(sql.ToString(), comnParam.ToArray());
        }

        /// <summary>
        /// Returns the client's active bank accounts with all columns of GLAS_CLIENT_BANK_T. The
        /// left joins add BANK_NAME and BRANCH_NAME, which come back null when no matching bank or
        /// branch setup row exists for the same org. The account row itself is still kept in that
        /// case.
        /// </summary>
        public DataTable GetClientBankDetail(CommonParamsDataModel model)
        {
            var comnParam = new List<OracleParameter>();
            comnParam.Add(new OracleParameter("ORG_ID", model.OrgId));
            comnParam.Add(new OracleParameter("CLIENT_CODE", model.ClientCode));

            var sql = new StringBuilder("select B.BANK_NAME,C.BRANCH_NAME,A.* from GLAS_CLIENT_BANK_T a  ");
            sql.Append(" left join GL_BANK_SETUP_T B ON (A.ORG_ID=B.ORG_ID AND A.BANK_CODE=B.BANK_CODE)");
            sql.Append(" LEFT JOIN GL_BANK_BRANCH_SETUP_T C ON (A.ORG_ID=C.ORG_ID AND A.BANK_CODE=C.BANK_CODE AND A.BRANCH_CODE=C.BRANCH_CODE)");
            sql.Append("WHERE A.ORG_ID=:ORG_ID AND A.CLIENT_CODE=:CLIENT_CODE AND A.ACTIVE='Y'");
            return DB.ExecuteQuery(sql.ToString(), comnParam.ToArray());
        }
        /// <summary>
        /// Empty ExtraClause: every reinsurer row of the org is returned, with no active filter and
        /// no ordering.
        /// </summary>
        public DataTable GetReInsurer(BaseDTO model)
        {
            return GetOrgParameter(model, "GLAS_REINSURER_SETUP_T", "");
        }
        public DataTable GetBroker(BaseDTO model)
        {
            return GetOrgParameter(model, "GLAS_BROKER_SETUP_T", "and ACTIVE='Y' order by DESCRIPTION");
        }
        #endregion Doc tab
        #region Policy Alteration
        /// <summary>
        /// Only alteration types mapped to the current user through GL_ALT_TYPE_USER_MAPPING_T are
        /// returned, because of the inner join on org, type and application. The user is identified
        /// by the id from UserGlobals.GetLoggedUserId().
        /// </summary>
        public DataTable GetAlterationTypes(CommonParamsDataModel model)
        {
            OracleParameter[] oraParam = new[]{
                            new OracleParameter("ORG_ID",model.OrgId),
                            new OracleParameter("APPLICATION_ID",model.AppId),
                            new OracleParameter("USERID",UserGlobals.GetLoggedUserId())
                        };
            StringBuilder sb = new StringBuilder("SELECT ");
            sb.Append(" a.*");
            // Builds a display label from the description. FINANCIAL_TAG 'Y' turns a description
            // "X" into "X : (Financial)". Any other tag, including null, yields "X :
            // (Non-Financial)". The list is then ordered by this computed label.
            sb.Append(",(CASE WHEN a.FINANCIAL_TAG = 'Y' THEN CONCAT(a.DESCRIPTION, ' : (Financial)') ELSE CONCAT(a.DESCRIPTION, ' : (Non-Financial)') END) AS DESCRIPTIONS ");
            sb.Append(" FROM GLAS_ALTERATION_TYPE_SETUP_T a ");
            sb.Append(" INNER JOIN GL_ALT_TYPE_USER_MAPPING_T B ON (A.ORG_ID=B.ORG_ID AND A.ALTERATION_TYPE=B.ALTERATION_TYPE AND A.APPLICATION_ID=B.APPLICATION_ID) ");
            sb.Append("where ");
            sb.Append("a.ORG_ID = :ORG_ID ");
            sb.Append("and A.APPLICATION_ID = :APPLICATION_ID ");
            sb.Append("AND b.USERID = :USERID ");
            sb.Append("ORDER BY DESCRIPTIONS");
            return DB.ExecuteQuery(sb.ToString(), oraParam);
        }
        #endregion Policy Alteration

        #region Client_Activities
        /// <summary>
        /// Returns all active non-financial activities of the org, with every column.
        /// </summary>
        public DataTable GetNonFinancialActivities(BaseDTO model)
        {
            var sql = "select * from NON_FINANCIAL_ACTIVITY_T where org_id='" + model.OrgId.ToString() + "' and ACTIVE='Y' ";
            return DB.ExecuteQuery(sql.ToString());
        }
        #endregion

        #region Client_SubActivities
        /// <summary>
        /// Sub-activities of one activity, active only, for the org. ACTIVITY_CODE is bound as a
        /// parameter, while the org id is written into the text.
        /// </summary>
        public DataTable GetNonFinancialSubActivities(CommonParamsDataModel model)
        {
            OracleParameter[] oraParam = new[]{
                new OracleParameter("ACTIVITY_CODE",model.ActivityCode)
            };
            // Labels follow the same pattern as alteration types: FINANCIAL_TAG 'Y' gives "desc :
            // (Financial)" and anything else gives "desc : (Non-Financial)". Rows are sorted by
            // that label.
            var sql = "SELECT a.*, (CASE WHEN a.FINANCIAL_TAG = 'Y' THEN CONCAT(a.SUB_ACTIVITY_DESCRIPTION, ' : (Financial)') ELSE CONCAT(a.SUB_ACTIVITY_DESCRIPTION, ' : (Non-Financial)') END) AS SUB_ACTIVITY_DESCRIPTIONS "
                        + " FROM NON_FINANCIAL_SUB_ACTIVITY_T a where org_id='" + model.OrgId.ToString() + "' and ACTIVITY_CODE=:ACTIVITY_CODE and ACTIVE='Y' ORDER BY SUB_ACTIVITY_DESCRIPTIONS";
            return DB.ExecuteQuery(sql.ToString(), oraParam);
        }
        #endregion
        /// <summary>
        /// Sets ATTACHMENT on every GLAS_SUB_PROD_BENEFIT_MAP_T row of the org with the given
        /// benefit code, whatever the product. The UPDATE runs through the command handed to the
        /// transaction body.
        /// </summary>
        public void SaveBeniftMappingAttachments(CommonParamsDataModel model, String file_path)
        {
            var trxn = new TransactionHandler();
            var handler = new TransactionHandler.TransactionBody(command => {
                string sql = @"Update GLAS_SUB_PROD_BENEFIT_MAP_T  ";
                // A null path is stored as an empty string. Single quotes are doubled so the value
                // stays inside the SQL literal, e.g. a'b.pdf becomes 'a''b.pdf'.
                sql += " set ATTACHMENT='"+ (file_path ?? "").Replace("'", "''") + "'";
                sql += " where org_id="+ model.OrgId.ToString() + " and BENEFIT_CODE=" + model.BenefitCode.ToString() ;
                DB.ExecuteDML(sql, command);

            });

            // The UPDATE runs only when ExecuteTransaction invokes the body. Building the handler
            // alone performs nothing.
            trxn.ExecuteTransaction(handler);
        }
        #region Product Wise Activities
        /// <summary>
        /// Lists channels linked to partners of the org through AM_PARTNER_CHANNEL_T. Only channels
        /// whose ACTIVE is '1' are included; this table uses '1' rather than the 'Y' used
        /// elsewhere.
        /// </summary>
        private DataTable GetChannel(BaseDTO model)
        {
            OracleParameter[] oraParam = new[]{
                            new OracleParameter("ORG_ID",model.OrgId)
                        };
            // The displayed name joins channel and partner names with " - ", e.g. channel "C1" of
            // partner "P1" gives "C1 - P1".
            var sql = new StringBuilder("select c.CHANNEL_ID, (c.CHANNEL_NAME || ' - ' || p.PARTNER_NAME) as CHANNEL_NAME from AM_PARTNER_CHANNEL_T cp ")
                            .Append(" inner join AM_DISTRIBUTION_CHANNEL_T c on cp.ORG_ID=c.ORG_ID AND cp.CHANNEL_ID=c.CHANNEL_ID ")
                            .Append(" inner join AM_PARTNER_T p ON cp.PARTNER_ID=p.PARTNER_ID AND cp.ORG_ID=p.ORG_ID ")
                            .Append(" where cp.ORG_ID=:ORG_ID and c.ACTIVE='1'  ");
            return DB.ExecuteQuery(sql.ToString(), oraParam);
        }
        /// <summary>
        /// Returns active occupations of the org, ordered by description, optionally narrowed to
        /// one occupation group.
        /// </summary>
        public DataTable GetOccupationData(CommonParamsDataModel model)
        {
            var tblName = "GLAS_OCCUPATION_SETUP_T a";
            var fields = "a.OCCUPATION_CODE,a.OCCUPATION_DESC, a.CODE ";
            var filter = "where a.ORG_ID='" + model.OrgId.ToString() + "' and ACTIVE='Y' ";

            // An OccupationGroupCode of 0 means no group filter. A value such as 5 adds "and
            // CODE='5'". This must be added before the ORDER BY is appended to the same string.
            if (model.OccupationGroupCode != 0)
                filter += "and CODE='" + model.OccupationGroupCode.ToString() + "' ";

            filter += "order by OCCUPATION_DESC ";

            var sql = new StringBuilder("select ").Append(fields).Append(" from ").Append(tblName).Append(" ").Append(filter).ToString();
            return DB.ExecuteQuery(sql);
        }
        /// <summary>
        /// Returns the exclusions mapped to a sub-product together with their descriptions. The
        /// comma join matches on both ex_code and org_id. SubProductCode is bound to the
        /// SUB_PRODUCT_ID placeholder, and results are ordered by EX_CODE.
        /// </summary>
        public DataTable GetProductExclusions(CommonParamsDataModel model)
        {
            OracleParameter[] oraParam = new[]{
                            new OracleParameter("ORG_ID",model.OrgId),
                            new OracleParameter("SUB_PRODUCT_ID",model.SubProductCode)
                        };
            var tblName = "TK_SUB_PRODUCT_EXCLUSION_MAP_T a, TK_EXCLUSION_SETUP_T b";
            var filter = "where a. org_id= :ORG_ID and  a.ex_code = b.ex_code and a.org_id = b.Org_id  and a.SUB_PRODUCT_ID = :SUB_PRODUCT_ID order by a.EX_CODE";
            var fields = "b.ORG_ID,SUB_PRODUCT_ID, a.EX_CODE, DEFAULT_TAG, b.EX_DESC ";
            var sql = new StringBuilder("select ").Append(fields).Append(" from ").Append(tblName).Append(" ").Append(filter).ToString();
            return DB.ExecuteQuery(sql, oraParam);
        }
        /// <summary>
        /// Same shape as GetProductExclusions, using condition map and setup tables joined on
        /// CN_CODE and org. Rows are ordered by CN_CODE.
        /// </summary>
        public DataTable GetProductConditions(CommonParamsDataModel model)
        {
            OracleParameter[] oraParam = new[]{
                            new OracleParameter("ORG_ID",model.OrgId),
                            new OracleParameter("SUB_PRODUCT_ID",model.SubProductCode)
                        };
            var tblName = "TK_SUB_PRODUCT_CONDITION_MAP_T a, TK_CONDITION_SETUP_T b";
            var filter = "where a.CN_code = b.CN_code and a.org_id = b.Org_id  and  a.ORG_ID =:ORG_ID and  a.SUB_PRODUCT_ID =:SUB_PRODUCT_ID order by a.CN_CODE";
            var fields = "a.ORG_ID,SUB_PRODUCT_ID, a.CN_CODE, DEFAULT_TAG, b.CN_DESC ";
            var sql = new StringBuilder("select ").Append(fields).Append(" from ").Append(tblName).Append(" ").Append(filter).ToString();
            return DB.ExecuteQuery(sql, oraParam);
        }
        /// <summary>
        /// Returns the charges attached to a main/sub product. The rate and flat amount come from
        /// GLAS_SUB_PRODUCT_CHARGES_T (b), not from the general charge setup (a). Rows are sorted
        /// by CHARGE_DESC.
        /// </summary>
        public DataTable GetProductCharges(CommonParamsDataModel model)
        {
            OracleParameter[] oraParam = new[]{
                            new OracleParameter("ORG_ID",model.OrgId),
                            new OracleParameter("MAIN_PRODUCT_CODE",model.MainProductCode),
                            new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode)
                        };
            var tblName = " TK_CHARGES_SETUP_T a, GLAS_SUB_PRODUCT_CHARGES_T b ";
            var filter = " where a.ORG_ID = b.ORG_ID "
                + " and a.CHARGE_CODE = b.CHARGE_CODE and a.ORG_ID=:ORG_ID and b.MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE and b.SUB_PRODUCT_CODE= :SUB_PRODUCT_CODE order by CHARGE_DESC";
            var fields = "a.CHARGE_CODE,a.CHARGE_DESC, b.CHARGE_RATE, b.CHARGE_FLAT_AMT";
            var sql = new StringBuilder("select ").Append(fields).Append(" from ").Append(tblName).Append(" ").Append(filter).ToString();
            return DB.ExecuteQuery(sql, oraParam);
        }
        /// <summary>
        /// Active deduction types of the org. Because of the filter, the returned ACTIVE column is
        /// always 'Y'.
        /// </summary>
        public DataTable GetDeduction(BaseDTO model)
        {
            OracleParameter[] oraParam = new[]{
                            new OracleParameter("ORG_ID",model.OrgId)
                        };
            var tblName = " IL_DEDUCTION_TYPE_SETUP_T a";
            var filter = " where  a.ORG_ID=:ORG_ID and ACTIVE='Y' ";
            var fields = "a.DESCRIPTION,a.DEDUCTION_TYPE_CODE,A.ACTIVE";
            var sql = new StringBuilder("select ").Append(fields).Append(" from ").Append(tblName).Append(" ").Append(filter).ToString();
            return DB.ExecuteQuery(sql, oraParam);
        }
        /// <summary>
        /// Lists the agency types that have commission slab detail rows for a product with
        /// COMM_TYPE 'C'. Each type is paired with the description from the generic parameter setup
        /// named "AGENCY TYPE".
        /// </summary>
        public DataTable GetProductCommissionAgencyType(CommonParamsDataModel model)
        {
            OracleParameter[] oraParam = new[]{
                            new OracleParameter("SETUP_NAME","AGENCY TYPE"),
                            new OracleParameter("ORG_ID",model.OrgId),
                            new OracleParameter("APPLICATION_ID",model.AppId),
                            new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode),
                             new OracleParameter("MAIN_PRODUCT_CODE",model.MainProductCode),
                            new OracleParameter("COMM_TYPE","C")

                        };
            
            string tblName = "   TK_COMM_SLAB_DTL_T  b, GEN_PARAM_SETUPHD_T c, GEN_PARAM_SETUP_DTL_T d ";
            StringBuilder filter = new StringBuilder(" where  ");
            filter.Append(" b.org_id = c.Org_id and c.Org_id = d.Org_id   ");
            filter.Append(" and c.Setup_Id = d.Setup_Id  ");
            filter.Append(" and c.APPLICATION_ID =d.APPLICATION_ID   ");
            filter.Append(" and c.SETUP_NAME =:SETUP_NAME  ");
            // AGENCY_TYPE is converted with to_char so it can be compared to ABBREVIATION in the
            // parameter detail table.
            filter.Append(" and d.ABBREVIATION = to_char(b.AGENCY_TYPE)");
            filter.Append(" and b.ORG_ID=:ORG_ID  ");
            filter.Append(" and c.APPLICATION_ID=:APPLICATION_ID");
            filter.Append(" and b.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE  ");
            filter.Append(" and b.MAIN_PRODUCT_CODE =:MAIN_PRODUCT_CODE  ");
            filter.Append(" and b.COMM_TYPE=:COMM_TYPE");
            
            // DISTINCT is needed because one agency type can appear on several slab detail rows.
            // Without it the same type would repeat once per slab.
            string fields = "Distinct  AGENCY_TYPE, d.DESCRIPTION  ";
            string sql = new StringBuilder("select ")
                .Append(fields)
                .Append(" from ")
                .Append(tblName)
                .Append(" ")
                .Append(filter)
                .ToString();
            return DB.ExecuteQuery(sql, oraParam);
        }
        /// <summary>
        /// Returns the commission percentage for a product, agency type and gross contribution by
        /// finding the slab whose FROM_SIZE..TO_SIZE range contains the contribution.
        /// </summary>
        public DataTable GetProductCommissionRate(CommonParamsDataModel model)
        {
            OracleParameter[] oraParam = new[]{
                            new OracleParameter("ORG_ID",model.OrgId),
                            new OracleParameter("APPLICATION_ID",model.AppId),
                            new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode),
                            new OracleParameter("MAIN_PRODUCT_CODE",model.MainProductCode),
                            new OracleParameter("GROSS_CONTRIBUTION",model.GrossContribution),
                            new OracleParameter("AGENCY_TYPE",model.AgencyType)
                        };
            var tblName = "  TK_COMMISSION_SLAB_T a, TK_COMM_SLAB_DTL_T  b ";
            StringBuilder filter = new StringBuilder(" where  a.Org_id = b.Org_id and a.APPLICATION_ID = b.APPLICATION_ID  "); 
            filter.Append(" and a.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE  "); 
            filter.Append(" and a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE  "); 
            filter.Append(" and b.SLAB_ID = a.SLAB_ID ");
            filter.Append(" and a.ORG_ID=:ORG_ID");
            filter.Append(" and a.APPLICATION_ID=:APPLICATION_ID");
            filter.Append(" and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE  ");
            filter.Append(" and b.MAIN_PRODUCT_CODE = :MAIN_PRODUCT_CODE"); 
            // BETWEEN is inclusive at both ends. For example, with slabs 0–100000 and
            // 100000–500000, a contribution of 150000 matches only the second slab. A contribution
            // of exactly 100000 matches both, and ordering by SLAB_ID puts the lower slab first.
            filter.Append(" AND :GROSS_CONTRIBUTION between  a.FROM_SIZE And  a.TO_SIZE"); 
            filter.Append(" AND b.AGENCY_TYPE=:AGENCY_TYPE"); 
            filter.Append(" order by a.SLAB_ID");
            
            string fields = "b.COMM_PERCENTAGE";
            string sql = new StringBuilder("select ")
                .Append(fields)
                .Append(" from ")
                .Append(tblName)
                .Append(" ")
                .Append(filter)
                .ToString();
            return DB.ExecuteQuery(sql, oraParam);
        }

        /// <summary>
        /// Returns the benefits mapped to a main/sub product, restricted to active benefits of the
        /// application and ordered by the mapping's DISPLAY_ORDER.
        /// </summary>
        public DataTable GetProductBenefits(CommonParamsDataModel model)
        {
            OracleParameter[] oraParam = new[]{
                            new OracleParameter("ORG_ID",model.OrgId),
                            new OracleParameter("MAIN_PRODUCT_CODE",model.MainProductCode),
                            new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode),
                            new OracleParameter("APPLICATION_ID",model.AppId)
                        };
            var tblName = "GLAS_BENEFIT_SETUP_T a, GLAS_SUB_PROD_BENEFIT_MAP_T b";
            // BMF joins mapping type and benefit code, e.g. type B with code 12 gives "B-12".
            // BENEFIT_NAME appends "(Basic)" when MAPPING_TYPE is 'B' and "(Rider)" for any other
            // value.
            var fields = "b.MAPPING_TYPE ||'-'||a.BENEFIT_CODE BMF  ,a.PAYMENT_BASIS, a.*,a.BENEFIT_DESC||' ('||case when b.MAPPING_TYPE='B' then 'Basic' else 'Rider' end||')' BENEFIT_NAME";
            var filter = " where  a.ORG_ID=:ORG_ID and b.MAIN_PRODUCT_CODE =:MAIN_PRODUCT_CODE and b.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE";
            filter += " and a.Org_id = b.Org_id  and a.BENEFIT_CODE = b.BENEFIT_CODE ";
            filter += " and a.APPLICATION_ID = :APPLICATION_ID and a.ACTIVE='Y' order by b.DISPLAY_ORDER";
            var sql = new StringBuilder("select ")
                .Append(fields)
                .Append(" from ")
                .Append(tblName)
                .Append(" ")
                .Append(filter)
                .ToString();
            return DB.ExecuteQuery(sql, oraParam);
        }

        /// <summary>
        /// Reads the age settings of one sub-product. It returns at most the row matching org,
        /// application, main and sub product codes.
        /// </summary>
        public DataTable GetProductAgeBase(CommonParamsDataModel model)
        {
            OracleParameter[] oraParam = new[]{
                            new OracleParameter("ORG_ID",model.OrgId),
                            new OracleParameter("APPLICATION_ID",model.AppId),
                            new OracleParameter("MAIN_PRODUCT_CODE",model.MainProductCode),
                            new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode),
                        };
            var tblName = "GLAS_SUB_PRODUCT_SETUP_T a";
            var filter = " where a.ORG_ID=:ORG_ID and a.APPLICATION_ID=:APPLICATION_ID and a.MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE and SUB_PRODUCT_CODE= :SUB_PRODUCT_CODE ";
            // DBSyntax.NVL supplies the function applied to CALCULATION_AGE_TYPE with 'A' as its
            // second argument. The column keeps its name through the alias.
            var fields = "a.AGE_BASIS," + DBSyntax.NVL + "(CALCULATION_AGE_TYPE ,'A') CALCULATION_AGE_TYPE  ";
            var sql = new StringBuilder("select ")
                .Append(fields)
                .Append(" from ")
                .Append(tblName)
                .Append(" ")
                .Append(filter)
                .ToString();
            return DB.ExecuteQuery(sql, oraParam);
        }
        /// <summary>
        /// Returns all charge setups of the org, ordered by description, with coded columns turned
        /// into labels.
        /// </summary>
        public DataTable GetCharges(BaseDTO model)
        {
            OracleParameter[] oraParam = new[]{
                            new OracleParameter("ORG_ID",model.OrgId)
                        };
            var tblName = " TK_CHARGES_SETUP_T";
            var filter = " where ORG_ID=:ORG_ID order by CHARGE_DESC";
            // Each CASE maps a stored code to a fixed label and falls back to 'N/A' for any other
            // value, including null. For example, CHARGE_NATURE 'L' becomes 'Levy' and
            // CHARGE_RATE_TYPE 'PM' becomes 'PerMil'.
            var fields = "CHARGE_CODE,CHARGE_DESC,CHARGE_RATE,CHARGE_FLAT_AMT, case CHARGE_NATURE when 'I' then 'Takaful Operations' when 'L' then 'Levy'   when 'C' then 'Co Takaful Specific' else 'N/A'  end CHARGE_NATURE,";
            fields += " case CHARGE_FREQUENCY when 'O' then 'One Time' when 'R' then 'Recurring' else 'N/A' end  CHARGE_FREQUENCY,"
                + " case CHARGE_RATE_TYPE when 'PM' then 'PerMil' when 'PC'then 'Percent' else 'N/A' end  CHARGE_RATE_TYPE,"
                + " case CHARGE_GL when 'P' then 'Payable' when 'R'  then 'Receiable' else 'N/A' end CHARGE_GL,  "
                + " PREPAID_TAG, POLICY_TAG ";
            var sql = new StringBuilder("select ")
                .Append(fields)
                .Append(" from ")
                .Append(tblName)
                .Append(" ")
                .Append(filter)
                .ToString();
            return DB.ExecuteQuery(sql, oraParam);
        }
        /// <summary>
        /// Returns distinct clients of type 'CO' that are the PPS party on document headers
        /// produced by the given agent and carrying a MASTER_REF_NO. The agent must also exist in
        /// am_agent_t for the same org.
        /// </summary>
        public DataTable GetClientAgentWise(CommonParamsDataModel model)
        {
            OracleParameter[] oraParam = new[]{
                            new OracleParameter("ORG_ID",model.OrgId),
                            new OracleParameter("AGENT_ID",model.AGENT_ID)
                        };
            var tblName = "GLAS_CLIENT_SETUP_T c, TK_DOC_HEADER_T a, am_agent_t ch";
            // Here filter holds the select list and fields holds the WHERE and ORDER BY text. The
            // builder below places them in that order, so swapping their contents changes the
            // query. DISTINCT collapses clients that appear on several documents.
            var filter = "distinct c.CLIENT_CODE,c.CLIENT_DESC,c.CLIENT_TYPE";
            var fields = " where c.ORG_ID=:ORG_ID and a.PRODUCER_CODE = :AGENT_ID and a.MASTER_REF_NO IS NOT NULL and ch.ORG_ID = a.ORG_ID  AND ch.AGENT_ID = PRODUCER_CODE and c.org_id = a.ORG_ID AND c.CLIENT_CODE = a.PPS_PARTY_CODE and  c.CLIENT_TYPE='CO' order by CLIENT_DESC ";

            var sql = new StringBuilder("select ")
                .Append(filter)
                .Append(" from ")
                .Append(tblName)
                .Append(" ")
                .Append(fields)
                .ToString();
            return DB.ExecuteQuery(sql, oraParam);
        }
        #endregion
    }
}
