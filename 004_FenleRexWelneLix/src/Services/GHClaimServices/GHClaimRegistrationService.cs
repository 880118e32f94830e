 /*
  * Builds and runs Oracle SQL for group health claims: it reads a policy's benefit, plan,
  * sub-benefit, exclusion, condition and pool set-up, and it totals earlier claims against
  * benefit, relation, employee and pool limits. Every query is one string assembled in a
  * StringBuilder. Values from the ClaimModel go in either as bare numbers or, after EscapeSql,
  * inside single quotes. Each query picks the policy header by org, policy number, application,
  * issue count and endorsement number, plus the record-type rule tied to the endorsement. The
  * limit and total methods take the caller's OracleCommand and pass it to DB.ExecuteQuery. The
  * set-up lookups use the overload without a command.
  */
 using System;
using System.Data;
using System.Linq;
using System.Text;
using Oracle.ManagedDataAccess.Client;

using FenleRex.DordaTia.Services;
using FenleRex.WelneLix.Models.Claim;
using FenleRex.WelneLix.Services.ClaimEntity;
using FenleRex.WelneLix.Services.CyveNo;
using FenleRex.DordaTia.Utils;
using System.Web;

namespace FenleRex.WelneLix.Services.GHClaimServices
{
    public class GHClaimRegistrationService
    {
        ClaimUtilityService claimUtilService = new ClaimUtilityService();

        /// <summary>
        /// Doubles each single quote so the value can sit between quotes in the SQL text, for
        /// example O'Neil becomes O''Neil. A null argument returns null, which string.Format and
        /// concatenation write as nothing, leaving an empty quoted literal.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Returns one row per matching benefit for a single insured item on a single plan. Each
        /// row carries sum assured, net and gross contribution, the benefit's configured limit, the
        /// amount already intimated and every GHAS_DOC_BENEFIT_T column. The WHERE clause tests
        /// pl.plan_code and i.ITEM_NO, so a header row with no matching plan or insured benefit row
        /// drops out even though those tables are outer-joined.
        /// </summary>
        public DataTable GetGHBenefitDetail(ClaimModel model)
        {
            // AVAILABLE_AMOUNT is a constant empty column. WAKALA_FEE is gross minus net
            // contribution with nulls taken as zero: gross 1200 and net 1000 give 200.
            StringBuilder _sbQuery = new StringBuilder("select '' AS AVAILABLE_AMOUNT,i.item_no,gen_paramdtl.DESCRIPTION as BENEFIT_TYPE_DESC,pl.plan_description,b.benefit_desc,b.benefit_code,nvl(i.SUM_ASSURED,0) AS SUM_ASSURED,nvl(i.NET_CONTRIBUTION,0) AS NET_CONTRIBUTION,NVL(i.GROSS_CONTRIBUTION,0) GROSS_CONTRIBUTION,NVL(i.GROSS_CONTRIBUTION,0) - nvl(i.NET_CONTRIBUTION,0) WAKALA_FEE,nvl(i.sum_assured,0) as BEN_SUM_ASSURED,ben.* ");
            // Sums INTIMATION_AMOUNT, not CLAIM_AMOUNT, over this insured's claims on this benefit
            // and policy. Benefit rows whose status is C, D or R are skipped, and rows with a null
            // status are counted.
            _sbQuery.Append(",(SELECT sum(nvl(INTIMATION_AMOUNT,0)) AS TOTAL_CLAIM_AMOUNT FROM tk_claim_benefits_t CB LEFT JOIN TK_CLAIM_INTIMATION_T CI ON cb.ORG_ID=ci.ORG_ID AND cb.BRANCH_ID=ci.BRANCH_ID AND cb.SUB_PRODUCT_CODE=ci.SUB_PRODUCT_CODE AND cb.CLAIM_NO=ci.CLAIM_NO AND cb.APPLICATION_ID=ci.APPLICATION_ID WHERE cb.ORG_ID=a.org_id and cb.branch_id=a.branch_id and cb.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and cb.BENEFIT_CODE=ben.gh_benefit_code and cb.application_id=a.application_id and ci.POLICY_NO=a.master_ref_no and (cb.CLAIM_BENEFIT_STATUS IS NULL OR cb.CLAIM_BENEFIT_STATUS NOT IN ('C','D','R')) and ci.INSURED_ID=i.item_no ) as total_claim_amount,");
            // Scalar subquery for the limit set on this plan and benefit. It follows the same
            // endorsement record-type rule as the outer query, and it must return at most one row
            // or Oracle raises an error.
            _sbQuery.Append("(SELECT nvl(BENEFIT_LIMIT,0) BENEFIT_LIMIT from GHAS_DOC_BENEFIT_T db LEFT OUTER JOIN tk_doc_header_t td on " + PMDService.GetRelativeCond("db", "td") + " where db.org_id=a.org_id and td.master_ref_no=a.master_ref_no and td.application_id=a.application_id and td.issue_count=a.issue_count and td.endorsement_no=a.endorsement_no and db.plan_code=pl.plan_code and db.GH_BENEFIT_CODE=ben.gh_benefit_code AND DB.record_type = case DB.endorsement_no when  0 then 'O' else 'P' end ) AS TOTAL_BENEFIT_LIMIT ");
            _sbQuery.Append("from tk_doc_header_t a LEFT OUTER JOIN GHAS_DOC_BENEFIT_T ben on " + PMDService.GetRelativeCond("a", "ben"));
            _sbQuery.Append(" left outer join GEN_PARAM_SETUPHD_T gen_paramhd on gen_paramhd.ORG_ID=ben.ORG_ID AND gen_paramhd.APPLICATION_ID=ben.APPLICATION_ID and gen_paramhd.SETUP_NAME='BENEFIT TYPE' ");
            _sbQuery.Append("left outer join GEN_PARAM_SETUP_DTL_T gen_paramdtl on gen_paramhd.ORG_ID= gen_paramdtl.ORG_ID and  gen_paramhd.SETUP_ID=gen_paramdtl.SETUP_ID AND gen_paramhd.APPLICATION_ID=gen_paramdtl.APPLICATION_ID and gen_paramdtl.ABBREVIATION=ben.BENEFIT_TYPE ");
            _sbQuery.Append(" left join glas_benefit_setup_t b on ( A.org_id = b.org_id AND b.benefit_code= ben.gh_benefit_code AND A.application_id = b.application_id ) ");
            _sbQuery.Append(" LEFT OUTER JOIN glas_doc_insured_benefit_t i on (" + PMDService.GetRelativeCond("ben", "i") + " AND ben.gh_benefit_code = i.benefit_code) ");
            _sbQuery.Append(" LEFT OUTER JOIN GHAS_DOC_PLANS_T pl on (" + PMDService.GetRelativeCond("BEN", "pl") + " and BEN.PLAN_CODE=pl.PLAN_CODE) ");
            _sbQuery.Append(string.Format(" WHERE  a.org_id ={0} AND a.master_ref_no ='{1}' AND a.application_id ={2} AND a.issue_count ={3} AND a.endorsement_no ={4} ",
                 model.OrgId, EscapeSql(model.PolicyNo), model.AppId, model.IssueCount, model.EndorsmentNo));
            // With a plan code the filter matches that plan. Without one, the code appends a
            // comparison with an empty literal instead of leaving the filter out.
            if (!string.IsNullOrEmpty(model.PlanCode))
            {
                _sbQuery.Append(" AND pl.plan_code = '" + EscapeSql(model.PlanCode) + "' ");
            }
            else
            {
                _sbQuery.Append(" AND pl.plan_code = '' ");
            }
            // Endorsement 0 selects header rows of record type O, and any other endorsement (for
            // example 3) selects type P. The same CASE recurs in every query below.
            _sbQuery.Append(string.Format(" AND i.ITEM_NO='{0}'  and a.record_type = case A.endorsement_no when  0 then 'O' else 'P' end", EscapeSql(model.InsuredId)));

            return DB.ExecuteQuery(_sbQuery.ToString());
        }
        /// <summary>
        /// Lists the benefits defined for one plan on the policy, with benefit descriptions and
        /// type descriptions. Unlike GetGHBenefitDetail, it does not join insured items or claims,
        /// so it is not tied to any member.
        /// </summary>
        public DataTable GetPlanWiseGHBenefitDetail(ClaimModel model)
        {
            StringBuilder _sbQuery = new StringBuilder("select b.benefit_desc,gen_paramdtl.DESCRIPTION as BENEFIT_TYPE_DESC,b.benefit_code,ben.* ");
            _sbQuery.Append("from tk_doc_header_t a LEFT OUTER JOIN GHAS_DOC_BENEFIT_T ben on " + PMDService.GetRelativeCond("a", "ben"));
            _sbQuery.Append(" left outer join GEN_PARAM_SETUPHD_T gen_paramhd on gen_paramhd.ORG_ID=ben.ORG_ID AND gen_paramhd.APPLICATION_ID=ben.APPLICATION_ID and gen_paramhd.SETUP_NAME='BENEFIT TYPE' ");
            _sbQuery.Append("left outer join GEN_PARAM_SETUP_DTL_T gen_paramdtl on gen_paramhd.ORG_ID= gen_paramdtl.ORG_ID and  gen_paramhd.SETUP_ID=gen_paramdtl.SETUP_ID AND gen_paramhd.APPLICATION_ID=gen_paramdtl.APPLICATION_ID and gen_paramdtl.ABBREVIATION=ben.BENEFIT_TYPE ");
            _sbQuery.Append(" left join glas_benefit_setup_t b on ( A.org_id = b.org_id AND b.benefit_code= ben.gh_benefit_code AND A.application_id = b.application_id ) ");
            _sbQuery.Append(string.Format(" WHERE  a.org_id ={0} AND a.master_ref_no ='{1}' AND a.application_id ={2} AND a.issue_count ={3} AND a.endorsement_no ={4} ",
                 model.OrgId, EscapeSql(model.PolicyNo), model.AppId, model.IssueCount, model.EndorsmentNo));
            if (!string.IsNullOrEmpty(model.PlanCode))
            {
                _sbQuery.Append(" AND ben.plan_code = '" + EscapeSql(model.PlanCode) + "' ");
            }
            else
            {
                _sbQuery.Append(" AND ben.plan_code = '' ");
            }
            _sbQuery.Append(" AND a.record_type = case A.endorsement_no when  0 then 'O' else 'P' end");
            return DB.ExecuteQuery(_sbQuery.ToString());
        }
        /// <summary>
        /// Returns the sub-benefits mapped to one plan and benefit on the policy. Each row has the
        /// room-limit flag (N when missing) and the room-type description.
        /// </summary>
        public DataTable GetSubBenefits(ClaimModel model)
        {
            StringBuilder sbQuery = new StringBuilder("select nvl(b.IS_ROOM_LIMIT,'N') AS IS_ROOM_LIMIT,gen_paramdtl.DESCRIPTION AS ROOM_TYPE_DESC,a.*, b.SUB_BENEFIT_DESC from GHAS_DOC_SUB_BENEFIT_MAP_T a left join GLAS_SUB_BENEFITS_T b on a.ORG_ID = b.ORG_ID and a.GH_BENEFIT_CODE = b.BENEFIT_CODE AND A.APPLICATION_ID=B.APPLICATION_ID ");
            // The room-type lookup header is matched on model.GlobalParamAppId, not on the row's
            // own application id as the other lookups are.
            sbQuery.Append(string.Format("left outer join GEN_PARAM_SETUPHD_T gen_paramhd on gen_paramhd.ORG_ID=a.ORG_ID AND gen_paramhd.APPLICATION_ID={0} and gen_paramhd.SETUP_NAME='ROOM TYPE' ",model.GlobalParamAppId));
            sbQuery.Append("left outer join GEN_PARAM_SETUP_DTL_T gen_paramdtl on gen_paramhd.ORG_ID= gen_paramdtl.ORG_ID and  gen_paramhd.SETUP_ID=gen_paramdtl.SETUP_ID AND gen_paramhd.APPLICATION_ID=gen_paramdtl.APPLICATION_ID and gen_paramdtl.ABBREVIATION=a.ROOM_TYPE ");
            sbQuery.Append(string.Format(" WHERE  a.org_id ={0} AND A.RECORD_TYPE=case A.endorsement_no when  0 then 'O' else 'P' end  AND a.document_no ='{1}' AND a.application_id ={2} and a.document_type='P' AND a.issue_count ={3} AND a.endorsement_no ={4} ",
                  model.OrgId, EscapeSql(model.PolicyNo), model.AppId, model.IssueCount, model.EndorsmentNo));
            // Because the sub-benefit code equality sits in the WHERE clause, mapping rows with no
            // GLAS_SUB_BENEFITS_T match are dropped despite the left join.
            sbQuery.Append(string.Format(" and a.PLAN_CODE='{0}' and A.GH_BENEFIT_CODE='{1}' and   a.SUB_BEN_CODE =b.SUB_BENEFIT_CODE", EscapeSql(model.PlanCode), EscapeSql(model.BENEFIT_CODE)));
            return DB.ExecuteQuery(sbQuery.ToString());
        }
        /// <summary>
        /// Reads the exclusion mappings for one plan and benefit on the policy document and adds
        /// each exclusion's description. It filters on document_no, not on a header join, and the
        /// record-type rule is applied to the mapping rows themselves.
        /// </summary>
        public DataTable GetExclusionMapping(ClaimModel model)
        {
            StringBuilder sbQuery = new StringBuilder("select a.*,b.EX_DESC from GHAS_DOC_BEN_EXCLUSION_T a ");
            sbQuery.Append("left join GLAS_EXCLUTION_T b on a.ORG_ID = b.ORG_ID and a.EXCLUSION_CODE = b.EXCLUSION_CODE  and a.gh_benefit_code=b.benefit_code and a.application_id=b.application_id  ");

            sbQuery.Append(string.Format(" WHERE  a.org_id ={0} AND a.document_no ='{1}' AND a.application_id ={2} AND a.issue_count ={3} AND a.endorsement_no ={4} ",
                 model.OrgId, EscapeSql(model.PolicyNo), model.AppId, model.IssueCount, model.EndorsmentNo));

            sbQuery.Append(string.Format(" and a.PLAN_CODE='{0}' AND a.GH_BENEFIT_CODE='{1}' AND A.RECORD_TYPE=case A.endorsement_no when  0 then 'O' else 'P' end ", EscapeSql(model.PlanCode),EscapeSql(model.BENEFIT_CODE)));
           
            return(DB.ExecuteQuery(sbQuery.ToString()));
        }

        /// <summary>
        /// Same shape as GetExclusionMapping, but for condition mappings and their CN_DESC
        /// descriptions.
        /// </summary>
        public DataTable GetConditionMapping(ClaimModel model)
        {
            StringBuilder sbQuery = new StringBuilder("select a.*,b.CN_DESC from GHAS_DOC_BEN_CONDITION_T a ");
            sbQuery.Append("left join GLAS_CONDITION_T b on a.ORG_ID = b.ORG_ID and a.COND_CODE = b.COND_CODE and a.application_id=b.application_id and a.gh_benefit_code=b.benefit_code  ");

            sbQuery.Append(string.Format(" WHERE  a.org_id ={0} AND a.document_no ='{1}' AND a.application_id ={2} AND a.issue_count ={3} AND a.endorsement_no ={4} ",
                 model.OrgId, EscapeSql(model.PolicyNo), model.AppId, model.IssueCount, model.EndorsmentNo));

            sbQuery.Append(string.Format(" and a.PLAN_CODE='{0}' AND a.GH_BENEFIT_CODE='{1}' AND A.RECORD_TYPE=case A.endorsement_no when  0 then 'O' else 'P' end ", EscapeSql(model.PlanCode), EscapeSql(model.BENEFIT_CODE)));
            return (DB.ExecuteQuery(sbQuery.ToString()));
        }
        /// <summary>
        /// Lists the pools defined on the policy: code, name, type, limit, admin percentage,
        /// contribution and category description. Unlike the benefit queries it also filters the
        /// header on model.BranchId.
        /// </summary>
        public DataTable GetPolicyPools(ClaimModel model)
        {
            StringBuilder sbQuery = new StringBuilder("select gen_paramdtl.DESCRIPTION AS POOL_CATEGORY_DESC,POOL_CODE,POOL_NAME,POOL_TYPE,POOL_LIMIT,ADMIN_PERCENTAGE,CONTRIBUTION_AMOUNT ");
            sbQuery.Append("from tk_doc_header_t a LEFT OUTER JOIN GHAS_DOC_POOL_T P on " + PMDService.GetRelativeCond("a", "P"));
            sbQuery.Append(" left outer join GEN_PARAM_SETUPHD_T gen_paramhd on gen_paramhd.ORG_ID=p.ORG_ID AND gen_paramhd.APPLICATION_ID=p.APPLICATION_ID and gen_paramhd.SETUP_NAME='POOL CATEGORY' ");
            sbQuery.Append(" left outer join GEN_PARAM_SETUP_DTL_T gen_paramdtl on gen_paramhd.ORG_ID= gen_paramdtl.ORG_ID and  gen_paramhd.SETUP_ID=gen_paramdtl.SETUP_ID AND gen_paramhd.APPLICATION_ID=gen_paramdtl.APPLICATION_ID and gen_paramdtl.ABBREVIATION= p.POOL_CATEGORY ");
            sbQuery.Append(string.Format(" WHERE  a.org_id ={0} AND a.master_ref_no ='{1}' and a.branch_id={2} AND a.application_id ={3} AND a.issue_count ={4} AND a.endorsement_no ={5} ",
                 model.OrgId, EscapeSql(model.PolicyNo), model.BranchId, model.AppId, model.IssueCount, model.EndorsmentNo));
            sbQuery.Append(" AND a.record_type = case A.endorsement_no when  0 then 'O' else 'P' end");

            return (DB.ExecuteQuery(sbQuery.ToString()));
        }
        /// <summary>
        /// Returns each relation's share of the policy's pool limits (POOL_BENEFIT_LIMIT per
        /// relation code). The inner joins mean only distribution rows whose pool and header both
        /// match the filter appear.
        /// </summary>
        public DataTable GetPoolDistribution(ClaimModel model)
        {
            StringBuilder sbQuery = new StringBuilder("select rel.relation_desc,pd.POOL_RELATION_CODE,pd.POOL_BENEFIT_LIMIT from GHAS_DOC_POOL_DIST_T PD ");
            sbQuery.Append("inner join GHAS_DOC_POOL_T p ON " + PMDService.GetRelativeCond("PD", "p") + " and  pd.pool_code=p.pool_code ");
            sbQuery.Append("left join GLAS_RELATION_SETUP_T rel on pd.POOL_RELATION_CODE=rel.relation_code and pd.org_id=rel.org_id ");
            sbQuery.Append("inner JOIN  tk_doc_header_t a on " + PMDService.GetRelativeCond("a", "p"));
            sbQuery.Append(string.Format(" WHERE  a.org_id ={0} AND a.master_ref_no ='{1}' and a.branch_id={2} AND a.application_id ={3} AND a.issue_count ={4} AND a.endorsement_no ={5} ",
                 model.OrgId, EscapeSql(model.PolicyNo), model.BranchId, model.AppId, model.IssueCount, model.EndorsmentNo));
            sbQuery.Append(" AND a.record_type = case A.endorsement_no when  0 then 'O' else 'P' end");
            return (DB.ExecuteQuery(sbQuery.ToString()));
        }
        /// <summary>
        /// Returns the maximum age per relation and gender for the policy's pools.
        /// </summary>
        public DataTable PoolRelationWiseMaxAge(ClaimModel model)
        {
            // Gender M is shown as Male and F as Female. Any other value, including null, comes
            // back null.
            StringBuilder sbQuery = new StringBuilder("select rel.relation_desc,case when pd.gender='M' then 'Male' when pd.gender='F' then 'Female' end as gender,pd.max_age from GHAS_DOC_POOL_MAX_AGE_T PD ");
            sbQuery.Append("inner join GHAS_DOC_POOL_T p ON " + PMDService.GetRelativeCond("PD", "p") + " and  pd.pool_code=p.pool_code ");
            sbQuery.Append("left join GLAS_RELATION_SETUP_T rel on pd.relation=rel.relation_code and pd.org_id=rel.org_id ");
            sbQuery.Append("inner JOIN  tk_doc_header_t a on " + PMDService.GetRelativeCond("a", "p"));
            sbQuery.Append(string.Format(" WHERE  a.org_id ={0} AND a.master_ref_no ='{1}' and a.branch_id={2} AND a.application_id ={3} AND a.issue_count ={4} AND a.endorsement_no ={5} ",
                 model.OrgId, EscapeSql(model.PolicyNo), model.BranchId, model.AppId, model.IssueCount, model.EndorsmentNo));
            sbQuery.Append(" AND a.record_type = case A.endorsement_no when  0 then 'O' else 'P' end");
            return (DB.ExecuteQuery(sbQuery.ToString()));
        }
        /// <summary>
        /// Reads BENEFIT_TYPE for one plan and benefit on the policy. It returns an empty string
        /// when no row is found or the value is null.
        /// </summary>
        public string GetGHBenefitType(ClaimModel model)
        {
            string GH_BENEFIT_TYPE = string.Empty;
            StringBuilder _sbQuery = new StringBuilder("select ben.BENEFIT_TYPE ");
            _sbQuery.Append("from tk_doc_header_t a LEFT OUTER JOIN GHAS_DOC_BENEFIT_T ben on " + PMDService.GetRelativeCond("a", "ben"));
            _sbQuery.Append(" left join glas_benefit_setup_t b on ( A.org_id = b.org_id AND b.benefit_code= ben.gh_benefit_code AND A.application_id = b.application_id ) ");
            _sbQuery.Append(string.Format(" WHERE  a.org_id ={0} AND a.master_ref_no ='{1}' AND a.application_id ={2} AND a.issue_count ={3} AND a.endorsement_no ={4} ",
                 model.OrgId, EscapeSql(model.PolicyNo), model.AppId, model.IssueCount, model.EndorsmentNo));
            _sbQuery.Append(string.Format(" AND ben.plan_code = '{0}' and ben.GH_BENEFIT_CODE='{1}' ", EscapeSql(model.PlanCode), EscapeSql(model.BENEFIT_CODE)));
            _sbQuery.Append(" AND a.record_type = case A.endorsement_no when  0 then 'O' else 'P' end");



            DataTable _dt = DB.ExecuteQuery(_sbQuery.ToString());
            // Only the first row is read. If several header or benefit rows match, the others are
            // ignored.
            if (_dt.Rows.Count > 0)
            {
                if (_dt.Rows[0][0] != DBNull.Value)
                {
                    GH_BENEFIT_TYPE = _dt.Rows[0][0].ToString();
                }
            }
            return GH_BENEFIT_TYPE;
        }
        /// <summary>
        /// Totals CLAIM_AMOUNT already booked on this benefit and policy for one insured. The claim
        /// in model.ClaimNo is left out, and so are benefit rows with status C, D or R. A SUM over
        /// no rows returns null, which this method reports as 0.
        /// </summary>
        public decimal GetGHMemberTotalClaimAmount(ClaimModel model, OracleCommand command)
        {
            decimal _dTotalClaimAmount = default(decimal);
            StringBuilder _sbQuery = new StringBuilder("select sum(nvl(CLAIM_AMOUNT,0)) AS TOTAL_CLAIM_AMOUNT FROM tk_claim_benefits_t B LEFT JOIN TK_CLAIM_INTIMATION_T C ON B.ORG_ID=C.ORG_ID AND B.BRANCH_ID=C.BRANCH_ID AND B.SUB_PRODUCT_CODE=C.SUB_PRODUCT_CODE AND B.CLAIM_NO=C.CLAIM_NO AND B.APPLICATION_ID=c.APPLICATION_ID ");
            _sbQuery.Append(string.Format("WHERE B.ORG_ID={0} AND B.BRANCH_ID={1} AND B.SUB_PRODUCT_CODE={2} AND nvl(B.CLAIM_NO,'')<>'{3}' AND B.BENEFIT_CODE='{4}' and b.application_id={5} AND POLICY_NO='{6}' ",
                model.OrgId, model.BranchId, model.SubProductCode, EscapeSql(model.ClaimNo), EscapeSql(model.BENEFIT_CODE), model.AppId, EscapeSql(model.PolicyNo)));
            _sbQuery.Append("and (b.CLAIM_BENEFIT_STATUS IS NULL OR b.CLAIM_BENEFIT_STATUS NOT IN ('C','D','R')) ");
            // When IsEmployeeLimit is set the total is taken against the employee's id, otherwise
            // against the insured member's id. GetMemberBenefitLimit makes the matching switch to
            // PERIL_LIMIT.
            if (model.IsEmployeeLimit)
                _sbQuery.Append(string.Format("and c.INSURED_ID='{0}'", EscapeSql(model.EmployeeId)));
            else
                _sbQuery.Append(string.Format("and c.INSURED_ID='{0}'", EscapeSql(model.InsuredId)));

            DataTable _dt = DB.ExecuteQuery(_sbQuery.ToString(), command);
            if (_dt.Rows.Count > 0)
            {
                if (_dt.Rows[0][0] != DBNull.Value)
                {
                    _dTotalClaimAmount = Convert.ToDecimal(_dt.Rows[0][0].ToString());
                }
            }
            return _dTotalClaimAmount;
        }
        /// <summary>
        /// Reads the limit for one plan and benefit from the policy's benefit rows, taking the
        /// first row and returning 0 when none exists or the value is null.
        /// </summary>
        public decimal GetMemberBenefitLimit(ClaimModel model, OracleCommand command)
        {
            decimal _dBENEFIT_LIMIT = default(decimal);
            // Selects PERIL_LIMIT for an employee-level check and BENEFIT_LIMIT otherwise. This
            // pairs with the insured-id switch in GetGHMemberTotalClaimAmount, so limit and usage
            // come from the same level.
            string BENIFIT_COL = model.IsEmployeeLimit ? "PERIL_LIMIT" : "BENEFIT_LIMIT";
            StringBuilder _sbQuery = new StringBuilder("select nvl(" + BENIFIT_COL + ",0) BENEFIT_LIMIT from GHAS_DOC_BENEFIT_T a ");
            _sbQuery.Append(" LEFT OUTER JOIN tk_doc_header_t ben on " + PMDService.GetRelativeCond("a", "ben"));
            _sbQuery.Append(string.Format(" WHERE  a.org_id ={0} AND ben.master_ref_no ='{1}' AND ben.application_id ={2} AND ben.issue_count ={3} AND ben.endorsement_no ={4} ",
                 model.OrgId, EscapeSql(model.PolicyNo), model.AppId, model.IssueCount, model.EndorsmentNo));
            _sbQuery.Append(string.Format(" AND a.plan_code = '{0}' and a.GH_BENEFIT_CODE='{1}' ", EscapeSql(model.PlanCode), EscapeSql(model.BENEFIT_CODE)));
            _sbQuery.Append(" AND ben.record_type = case ben.endorsement_no when  0 then 'O' else 'P' end");
            DataTable _dt = DB.ExecuteQuery(_sbQuery.ToString(), command);

            if (_dt.Rows.Count > 0)
            {
                if (_dt.Rows[0][0] != DBNull.Value)
                {
                    _dBENEFIT_LIMIT = Convert.ToDecimal(_dt.Rows[0][0].ToString());
                }
            }
            return _dBENEFIT_LIMIT;
        }
        /// <summary>
        /// Reports whether any family (relation-wise) limit rows exist for the plan and benefit on
        /// this policy endorsement.
        /// </summary>
        public bool CheckFamilyBenefitLimitExist(ClaimModel model, OracleCommand command)
        {
            StringBuilder _sbQuery = new StringBuilder("select count(*) BENEFIT_LIMIT from GHAS_DOC_BENEFIT_FAM_LIMIT_T a ");
            _sbQuery.Append(" LEFT OUTER JOIN tk_doc_header_t ben on " + PMDService.GetRelativeCond("a", "ben"));
            _sbQuery.Append(string.Format(" WHERE  a.org_id ={0} AND ben.master_ref_no ='{1}' AND ben.application_id ={2} AND ben.issue_count ={3} AND ben.endorsement_no ={4} ",
                 model.OrgId, EscapeSql(model.PolicyNo), model.AppId, model.IssueCount, model.EndorsmentNo));
            _sbQuery.Append(string.Format(" AND a.plan_code = '{0}' and a.GH_BENEFIT_CODE='{1}' ", EscapeSql(model.PlanCode), EscapeSql(model.BENEFIT_CODE)));
            _sbQuery.Append(" AND ben.record_type = case ben.endorsement_no when  0 then 'O' else 'P' end ");
            DataTable _dt = DB.ExecuteQuery(_sbQuery.ToString(), command);
            // A COUNT(*) query always returns exactly one row, so reading row 0 without a count
            // check holds here. The method returns true for any count of 1 or more.
            return (_dt.Rows[0][0].ToString()).ToInt32() > 0;
        }
        /// <summary>
        /// Adds up FAM_BENEFIT_LIMIT over the family-limit rows for the plan, benefit and
        /// model.RelationCode. Null limits count as 0, and the method returns 0 when no row
        /// matches.
        /// </summary>
        public decimal GetGHRelationWiseBenefitLimit(ClaimModel model, OracleCommand command)
        {
            decimal _dBENEFIT_RELATION_WISE_LIMIT = default(decimal);
            StringBuilder _sbQuery = new StringBuilder("select sum(nvl(FAM_BENEFIT_LIMIT,0)) BENEFIT_LIMIT from GHAS_DOC_BENEFIT_FAM_LIMIT_T a ");
            _sbQuery.Append(" LEFT OUTER JOIN tk_doc_header_t ben on " + PMDService.GetRelativeCond("a", "ben"));
            _sbQuery.Append(string.Format(" WHERE  a.org_id ={0} AND ben.master_ref_no ='{1}' AND ben.application_id ={2} AND ben.issue_count ={3} AND ben.endorsement_no ={4} ",
                 model.OrgId, EscapeSql(model.PolicyNo), model.AppId, model.IssueCount, model.EndorsmentNo));
            _sbQuery.Append(string.Format(" AND a.plan_code = '{0}' and a.GH_BENEFIT_CODE='{1}' ", EscapeSql(model.PlanCode), EscapeSql(model.BENEFIT_CODE)));
            // The relation code filter is what turns the family-limit table into a single
            // relation's limit. Two rows for the same relation, 5000 and 3000, give 8000.
            _sbQuery.Append(" AND ben.record_type = case ben.endorsement_no when  0 then 'O' else 'P' end and a.relation_code='" + EscapeSql(model.RelationCode) + "' ");
            DataTable _dt = DB.ExecuteQuery(_sbQuery.ToString(), command);

            if (_dt.Rows.Count > 0)
            {
                if (_dt.Rows[0][0] != DBNull.Value)
                {
                    _dBENEFIT_RELATION_WISE_LIMIT = Convert.ToDecimal(_dt.Rows[0][0].ToString());
                }
            }
            return _dBENEFIT_RELATION_WISE_LIMIT;
        }
        /// <summary>
        /// Totals prior CLAIM_AMOUNT on this benefit and policy, using the same claim-number and
        /// status exclusions as GetGHMemberTotalClaimAmount, gated by the insured's relation.
        /// </summary>
        public decimal GetGHRelationWiseTotalClaimAmount(ClaimModel model, OracleCommand command)
        {
            decimal _dTotalClaimAmount = default(decimal);
            StringBuilder _sbQuery = new StringBuilder("select sum(nvl(CLAIM_AMOUNT,0)) AS TOTAL_CLAIM_AMOUNT FROM tk_claim_benefits_t B LEFT JOIN TK_CLAIM_INTIMATION_T C ON B.ORG_ID=C.ORG_ID AND B.BRANCH_ID=C.BRANCH_ID AND B.SUB_PRODUCT_CODE=C.SUB_PRODUCT_CODE AND B.CLAIM_NO=C.CLAIM_NO AND B.APPLICATION_ID=c.APPLICATION_ID ");
            _sbQuery.Append(string.Format("WHERE B.ORG_ID={0} AND B.BRANCH_ID={1} AND B.SUB_PRODUCT_CODE={2} AND nvl(B.CLAIM_NO,'')<>'{3}' AND B.BENEFIT_CODE='{4}' and b.application_id={5} AND POLICY_NO='{6}' ",
                model.OrgId, model.BranchId, model.SubProductCode, EscapeSql(model.ClaimNo), EscapeSql(model.BENEFIT_CODE), model.AppId, EscapeSql(model.PolicyNo)));
            _sbQuery.Append("and (b.CLAIM_BENEFIT_STATUS IS NULL OR b.CLAIM_BENEFIT_STATUS NOT IN ('C','D','R')) ");
            // The subquery does not refer to B or C. It looks up the relation code of
            // model.InsuredId on this plan and policy issue and compares it with
            // model.RelationCode. If they match, every qualifying claim on the policy and benefit
            // is summed; if not, the sum is null and 0 is returned. The subquery must yield at
            // most one row.
            _sbQuery.Append("and (select nvl(I.RELATION_CODE,'') FROM GLAS_DOC_INSURED_ITEMS_T I JOIN TK_DOC_HEADER_T DOC ON " + PMDService.GetRelativeCond("I", "DOC") + " ");
            _sbQuery.Append(string.Format("where i.item_no='{0}' and i.plan_code='{1}' and i.application_id={2} and i.org_id={3} and i.branch_id={4} and doc.master_ref_no='{5}' and  DOC.issue_count ={6} AND DOC.endorsement_no ={7} AND DOC.record_type = case DOC.endorsement_no when  0 then 'O' else 'P' end) ='{8}' ",
                EscapeSql(model.InsuredId), EscapeSql(model.PlanCode), model.AppId, model.OrgId, model.BranchId, EscapeSql(model.PolicyNo), model.IssueCount, model.EndorsmentNo, EscapeSql(model.RelationCode)));

            DataTable _dt = DB.ExecuteQuery(_sbQuery.ToString(), command);
            if (_dt.Rows.Count > 0)
            {
                if (_dt.Rows[0][0] != DBNull.Value)
                {
                    _dTotalClaimAmount = Convert.ToDecimal(_dt.Rows[0][0].ToString());
                }
            }
            return _dTotalClaimAmount;
        }
        /// <summary>
        /// Totals prior CLAIM_AMOUNT across all members whose intimation names the same pool on
        /// this policy, leaving out the current claim and benefit rows with status C, D or R.
        /// </summary>
        public decimal GetGHPoolWiseTotalClaim(ClaimModel model, OracleCommand command)
        {
            // A pool-based check cannot run without a pool, so an empty or null ClaimPool stops
            // here with a CustomException before any query runs.
            if (string.IsNullOrEmpty(model.ClaimPool))
            {
                throw new CustomException("The claim type is Pool Based but Pool not selected. Please select and update a pool from Claim Detail screen");
            }
            decimal _dTotalClaimAmount = default(decimal);
            StringBuilder _sbQuery = new StringBuilder("select sum(nvl(CLAIM_AMOUNT,0)) AS TOTAL_CLAIM_AMOUNT FROM tk_claim_benefits_t B LEFT JOIN TK_CLAIM_INTIMATION_T C ON B.ORG_ID=C.ORG_ID AND B.BRANCH_ID=C.BRANCH_ID AND B.SUB_PRODUCT_CODE=C.SUB_PRODUCT_CODE AND B.CLAIM_NO=C.CLAIM_NO AND B.APPLICATION_ID=c.APPLICATION_ID ");
            // Each intimation is tied to the header of its own endorsement. The inner join to
            // ghas_doc_pool_t keeps only claims whose pool code exists on that header.
            _sbQuery.Append("LEFT JOIN  tk_doc_header_t A on (a.org_id=c.org_id and a.branch_id=c.branch_id and a.sub_product_code=c.sub_product_code and a.master_ref_no=c.policy_no and a.application_id=c.application_id and a.endorsement_no=c.endorsement_no) ");
            _sbQuery.Append("INNER JOIN ghas_doc_pool_t I on " + PMDService.GetRelativeCond("I", "A") + " and i.pool_code=c.claim_pool ");
            _sbQuery.Append(string.Format("WHERE B.ORG_ID={0} AND B.BRANCH_ID={1} AND B.SUB_PRODUCT_CODE={2} AND nvl(B.CLAIM_NO,'')<>'{3}' AND nvl(c.claim_pool,'')='{4}' and b.application_id={5} AND POLICY_NO='{6}' ",
                model.OrgId, model.BranchId, model.SubProductCode, EscapeSql(model.ClaimNo), EscapeSql(model.ClaimPool), model.AppId, EscapeSql(model.PolicyNo)));
            _sbQuery.Append("and (b.CLAIM_BENEFIT_STATUS IS NULL OR b.CLAIM_BENEFIT_STATUS NOT IN ('C','D','R')) ");
            DataTable _dt = DB.ExecuteQuery(_sbQuery.ToString(), command);
            if (_dt.Rows.Count > 0)
            {
                if (_dt.Rows[0][0] != DBNull.Value)
                {
                    _dTotalClaimAmount = Convert.ToDecimal(_dt.Rows[0][0].ToString());
                }
            }
            return _dTotalClaimAmount;
        }
        /// <summary>
        /// Returns one row per earlier claim on this benefit and policy, gated by the same relation
        /// test as GetGHRelationWiseTotalClaimAmount. Each row is paired with the relation's family
        /// limit, and the remaining limit is repeated on every row.
        /// </summary>
        public DataTable GetRelationWiseClaimAndBenefitLimits(ClaimModel model, OracleCommand command)
        {
            StringBuilder _sbQuery = new StringBuilder(@"with t1 as (select nvl(CLAIM_AMOUNT,0) AS CLAIM_AMOUNT,CLAIM_REFERENCE_NO,POLICY_NO  FROM tk_claim_benefits_t B LEFT JOIN TK_CLAIM_INTIMATION_T C ON B.ORG_ID=C.ORG_ID AND B.BRANCH_ID=C.BRANCH_ID AND B.SUB_PRODUCT_CODE=C.SUB_PRODUCT_CODE AND B.CLAIM_NO=C.CLAIM_NO AND B.APPLICATION_ID=c.APPLICATION_ID ");
            _sbQuery.Append(string.Format("WHERE B.ORG_ID={0} AND B.BRANCH_ID={1} AND B.SUB_PRODUCT_CODE={2} AND nvl(B.CLAIM_NO,'')<>'{3}' AND B.BENEFIT_CODE='{4}' and b.application_id={5} AND POLICY_NO='{6}' ",
                model.OrgId, model.BranchId, model.SubProductCode, EscapeSql(model.ClaimNo), EscapeSql(model.BENEFIT_CODE), model.AppId, EscapeSql(model.PolicyNo)));
            _sbQuery.Append("and (b.CLAIM_BENEFIT_STATUS IS NULL OR b.CLAIM_BENEFIT_STATUS NOT IN ('C','D','R')) ");
            _sbQuery.Append("and (select nvl(I.RELATION_CODE,'') FROM GLAS_DOC_INSURED_ITEMS_T I JOIN TK_DOC_HEADER_T DOC ON " + PMDService.GetRelativeCond("I", "DOC") + " ");
            _sbQuery.Append(string.Format("where i.item_no='{0}' and i.plan_code='{1}' and i.application_id={2} and i.org_id={3} and i.branch_id={4} and doc.master_ref_no='{5}' and  DOC.issue_count ={6} AND DOC.endorsement_no ={7} AND DOC.record_type = case DOC.endorsement_no when  0 then 'O' else 'P' end) ='{8}' ), ",
                EscapeSql(model.InsuredId), EscapeSql(model.PlanCode), model.AppId, model.OrgId, model.BranchId, EscapeSql(model.PolicyNo), model.IssueCount, model.EndorsmentNo, EscapeSql(model.RelationCode)));
            _sbQuery.Append(" t2 as (select nvl(FAM_BENEFIT_LIMIT,0) BENEFIT_LIMIT,ben.master_ref_no AS POLICY_NO from GHAS_DOC_BENEFIT_FAM_LIMIT_T a ");
            _sbQuery.Append(" LEFT OUTER JOIN tk_doc_header_t ben on " + PMDService.GetRelativeCond("a", "ben"));
            _sbQuery.Append(string.Format(" WHERE  a.org_id ={0} AND ben.master_ref_no ='{1}' AND ben.application_id ={2} AND ben.issue_count ={3} AND ben.endorsement_no ={4} ",
                 model.OrgId, EscapeSql(model.PolicyNo), model.AppId, model.IssueCount, model.EndorsmentNo));
            _sbQuery.Append(string.Format(" AND a.plan_code = '{0}' and a.GH_BENEFIT_CODE='{1}' ", EscapeSql(model.PlanCode), EscapeSql(model.BENEFIT_CODE)));
            _sbQuery.Append(" AND ben.record_type = case ben.endorsement_no when  0 then 'O' else 'P' end and a.relation_code='" + EscapeSql(model.RelationCode) + "' ) ");

            // PENDING_LIMIT subtracts the sum of all t1 claim amounts from the limit. With a limit
            // of 10000 and claims of 2000 and 3000, both rows show 5000. An empty t1 gives no rows
            // at all, because of the inner join. Several t2 rows for one policy repeat each claim
            // once per t2 row.
            _sbQuery.Append("select t1.claim_amount as MEMBER_CLAIM_AMOUNT,t1.claim_reference_no,t2.POLICY_NO,t2.BENEFIT_LIMIT MEMBER_BENEFIT_LIMIT,(select t2.BENEFIT_LIMIT-sum(t1.claim_amount) from t1) as PENDING_LIMIT ");
            _sbQuery.Append("from t1 INNER JOIN t2 on t1.POLICY_NO=t2.POLICY_NO");
            DataTable _dt = DB.ExecuteQuery(_sbQuery.ToString(), command);
            return _dt;
        }
        /// <summary>
        /// Works like GetRelationWiseClaimAndBenefitLimits at member or employee level. t1 holds
        /// the earlier claims of the chosen insured on this benefit, and t2 holds the plan's
        /// benefit or peril limit.
        /// </summary>
        public DataTable GetGHMemberWiseClaimAndBenefitAmount(ClaimModel model, OracleCommand command)
        {
            StringBuilder _sbQuery = new StringBuilder(@"with t1 as(select nvl(CLAIM_AMOUNT,0) AS CLAIM_AMOUNT,CLAIM_REFERENCE_NO,POLICY_NO FROM tk_claim_benefits_t B LEFT JOIN TK_CLAIM_INTIMATION_T C ON B.ORG_ID=C.ORG_ID AND B.BRANCH_ID=C.BRANCH_ID AND B.SUB_PRODUCT_CODE=C.SUB_PRODUCT_CODE AND B.CLAIM_NO=C.CLAIM_NO AND B.APPLICATION_ID=c.APPLICATION_ID ");
            _sbQuery.Append(string.Format("WHERE B.ORG_ID={0} AND B.BRANCH_ID={1} AND B.SUB_PRODUCT_CODE={2} AND nvl(B.CLAIM_NO,'')<>'{3}' AND B.BENEFIT_CODE='{4}' and b.application_id={5} AND POLICY_NO='{6}' ",
                model.OrgId, model.BranchId, model.SubProductCode, EscapeSql(model.ClaimNo), EscapeSql(model.BENEFIT_CODE), model.AppId, EscapeSql(model.PolicyNo)));
            _sbQuery.Append("and (b.CLAIM_BENEFIT_STATUS IS NULL OR b.CLAIM_BENEFIT_STATUS NOT IN ('C','D','R')) ");
            // The closing parenthesis and comma written here end the t1 block, so t2 must be
            // appended straight after it.
            if (model.IsEmployeeLimit)
                _sbQuery.Append(string.Format("and c.INSURED_ID='{0}' ),", EscapeSql(model.EmployeeId)));
            else
                _sbQuery.Append(string.Format("and c.INSURED_ID='{0}' ),", EscapeSql(model.InsuredId)));

            // As in GetMemberBenefitLimit, an employee-level check reads PERIL_LIMIT and a
            // member-level one reads BENEFIT_LIMIT.
            var BENIFIT_COL = model.IsEmployeeLimit ? "PERIL_LIMIT" : "BENEFIT_LIMIT";
            _sbQuery.Append("t2 as(select nvl(" + BENIFIT_COL + ",0) BENEFIT_LIMIT,ben.master_ref_no POLICY_NO  from GHAS_DOC_BENEFIT_T a ");
            _sbQuery.Append(" LEFT OUTER JOIN tk_doc_header_t ben on " + PMDService.GetRelativeCond("a", "ben"));
            _sbQuery.Append(string.Format(" WHERE  a.org_id ={0} AND ben.master_ref_no ='{1}' AND ben.application_id ={2} AND ben.issue_count ={3} AND ben.endorsement_no ={4} ",
                 model.OrgId, EscapeSql(model.PolicyNo), model.AppId, model.IssueCount, model.EndorsmentNo));
            _sbQuery.Append(string.Format(" AND a.plan_code = '{0}' and a.GH_BENEFIT_CODE='{1}' ", EscapeSql(model.PlanCode), EscapeSql(model.BENEFIT_CODE)));
            _sbQuery.Append(" AND ben.record_type = case ben.endorsement_no when  0 then 'O' else 'P' end) ");

            // Output columns match GetRelationWiseClaimAndBenefitLimits, so callers can read
            // either result the same way. PENDING_LIMIT is computed the same way, as the limit
            // minus the sum of every t1 claim.
            _sbQuery.Append("select t1.claim_amount as MEMBER_CLAIM_AMOUNT,t1.claim_reference_no,t2.POLICY_NO,t2.BENEFIT_LIMIT MEMBER_BENEFIT_LIMIT");
            _sbQuery.Append(",(select t2.BENEFIT_LIMIT-sum(t1.claim_amount) from t1) as PENDING_LIMIT ");
            _sbQuery.Append("from t1 INNER JOIN t2 on t1.POLICY_NO=t2.POLICY_NO");
            return DB.ExecuteQuery(_sbQuery.ToString(), command);
        }
    }
}
