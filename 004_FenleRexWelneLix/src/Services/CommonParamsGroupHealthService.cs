/*
 * Builds and runs raw Oracle SQL for group-health plan benefits: it resets benefit limits inside
 * one transaction, totals contributions per benefit, lists benefit exclusions and conditions, and
 * works out an anti-money-laundering risk label for a document. Every method splices a
 * caller-supplied filter fragment straight into its SQL, so callers must pass text that fits the
 * spot where it lands. Scalar values are wrapped in single quotes, with any embedded quote doubled
 * so it stays inside the literal.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.CyveNo;
using static FenleRex.DordaTia.Utils.TransactionHandler;

namespace FenleRex.WelneLix.Services
{
    public class CommonParamsGroupHealthService
    {
        /// <summary>
        /// whereCondition is appended right after the table name, so it must carry its own WHERE
        /// keyword.
        /// </summary>
        public void ResetGhBenefitLimit(string whereCondition, string benefitLimitType)
        {
            string query = string.Empty;
            TransactionHandler handler = new TransactionHandler();
            // Both statements run on the same command inside one transaction, so the limit reset
            // and the type change commit or fail together.
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {
                // "M" removes the family limit rows, while "F" only nulls the per-benefit limit
                // column.
                if (benefitLimitType == "M")
                {
                    query = "delete from GHAS_DOC_BENEFIT_FAM_LIMIT_T " + whereCondition;
                }
                else if (benefitLimitType == "F")
                {
                    query = "update GHAS_DOC_BENEFIT_T set BENEFIT_LIMIT=NULL " + whereCondition;
                }
                DB.ExecuteDML(query, command);


                // The type update always runs after the limit reset, and stores the same code that
                // chose which reset ran.
                query = "update GHAS_DOC_BENEFIT_T set BENEFIT_TYPE='" + (benefitLimitType ?? "").Replace("'", "''") + "' " + whereCondition;
                DB.ExecuteDML(query, command);
            };
            handler.ExecuteTransaction(transactionBody);
        }
        /// <summary>
        /// Sums contributions per benefit code, counting each insured benefit row as one life.
        /// </summary>
        public DataTable GetGHBenefitWiseContributionsAgainstPlan(string whereCondition, string planCode = null)
        {
            // The fee for each benefit is the gross minus the net contribution, with nulls read as
            // 0; for example, gross 1000 and net 850 gives 150.
            StringBuilder query = new StringBuilder("select b.benefit_code,c.benefit_desc,count(b.BENEFIT_CODE)AS NO_OF_LIVES,Sum(B.gross_contribution) GROSS_CONTRIBUTION,Sum(B.net_contribution) NET_CONTRIBUTION,SUM(Nvl(b.gross_contribution, 0) - Nvl(b.net_contribution, 0)) AS wakala_fee ,SUM(B.COMMISSION_AMOUNT) AS TOTAL_COMMISSION_AMOUNT ");
            query.Append("FROM glas_doc_insured_items_t a inner join glas_doc_insured_benefit_t b on ").Append(PMDService.GetRelativeCond("a", "b")).Append(" AND a.item_no= b.item_no ");
            // The age-limit join matches on plan, benefit and relation, so a benefit row with no
            // matching age-limit row is dropped.
            query.Append("inner join GHAS_DOC_BEN_AGE_LIMIT_T BA on ").Append(PMDService.GetRelativeCond("BA", "b")).Append(" and a.PLAN_CODE=BA.PLAN_CODE AND B.BENEFIT_CODE=BA.GH_BENEFIT_CODE AND BA.RELATION=a.RELATION_CODE ");
            query.Append("inner join glas_benefit_setup_t c on b.org_id=c.org_id and b.benefit_code=c.benefit_code and b.application_id=c.application_id ");
            query.Append("WHERE ");
            // Here whereCondition is a bare predicate, because WHERE is already written before it.
            query.Append(whereCondition);
            // The plan filter is added only when a plan code is given; otherwise every plan the
            // predicate matches is grouped together.
            if (!string.IsNullOrEmpty(planCode)) query.Append(" AND A.PLAN_CODE='").Append(planCode.Replace("'", "''")).Append("'");
            // A null MAX_AGE means no age cap, and any insured older than the cap is left out of
            // the totals.
            query.Append(" AND (BA.MAX_AGE IS NULL OR A.AGE<=BA.MAX_AGE)  group by b.benefit_code,c.benefit_desc ");
            return DB.ExecuteQuery(query.ToString());
        }
        public DataTable GHBenefitExclusionCustomQuery(string whereCondition, string planCode,string benefitCode)
        {
            StringBuilder query = new StringBuilder("select a.*,b.EX_DESC from GHAS_DOC_BEN_EXCLUSION_T a  ");
            query.Append("left join GLAS_EXCLUTION_T b on a.ORG_ID = b.ORG_ID and a.EXCLUSION_CODE = b.EXCLUSION_CODE  and a.gh_benefit_code=b.benefit_code and a.application_id=b.application_id  ");
            // The left join keeps exclusions that have no description row, in which case EX_DESC
            // comes back null; whereCondition must be a bare predicate after the trailing AND.
            query.Append("where a.PLAN_CODE='" + (planCode ?? "").Replace("'", "''") + "' AND a.GH_BENEFIT_CODE='" + (benefitCode ?? "").Replace("'", "''") + "' AND ");
            query.Append(whereCondition);
            return DB.ExecuteQuery(query.ToString());
        }
        public DataTable GHBenefitConditionCustomQuery(string whereCondition, string planCode, string benefitCode)
        {
            StringBuilder query = new StringBuilder("select a.*,b.CN_DESC from GHAS_DOC_BEN_CONDITION_T a ");
            // Works the same way as the exclusion query, matching conditions to descriptions on
            // org, code, application and benefit.
            query.Append("left join GLAS_CONDITION_T b on a.ORG_ID = b.ORG_ID and a.COND_CODE = b.COND_CODE and a.application_id=b.application_id and a.gh_benefit_code=b.benefit_code  ");
            query.Append("where a.PLAN_CODE='" + (planCode ?? "").Replace("'", "''") + "' AND a.GH_BENEFIT_CODE='" + (benefitCode ?? "").Replace("'", "''") + "' AND ");
            query.Append(whereCondition);
            return DB.ExecuteQuery(query.ToString());
        }
        public string GetAMLCFTRiskProfile(Models.CyveNo.DocumentHeaderModel DocObj)
        {
            // This text is returned only when neither the header column nor the checklist gives an
            // answer.
            string amlRiskProfile = "AML Checklist not Filled Yet.";
            StringBuilder query = new StringBuilder("SELECT AML_RISK_PROFILE FROM TK_DOC_HEADER_T ").Append(DocObj.GetWhereCond).Append(" and AML_RISK_PROFILE IS NOT NULL");
            DataTable dt = DB.ExecuteQuery(query.ToString());
            if (dt.Rows.Count > 0)
            {
                // Every row overwrites the label, so the last row decides; any stored code other
                // than M or L becomes High.
                foreach (DataRow row in dt.Rows)
                {
                    if (row["AML_RISK_PROFILE"] != DBNull.Value && row["AML_RISK_PROFILE"].ToString() == "M")
                    {
                        amlRiskProfile = "Medium";
                    }
                    else if (row["AML_RISK_PROFILE"] != DBNull.Value && row["AML_RISK_PROFILE"].ToString() == "L")
                    {
                        amlRiskProfile = "Low";
                    }
                    else
                    {
                        amlRiskProfile = "High";
                    }
                }
            }
            else
            {
                //if AML_RISK_PROFILE  is empty it will check Checklist AMLCFT
                StringBuilder getCheckListKey = new StringBuilder(DocObj.OrgId.ToString() ?? "").Append(",").Append(DocObj.BranchId).Append(",")
                 .Append(DocObj.MainProductCode).Append(",").Append(DocObj.InsuType).Append(",").Append(DocObj.DocType).Append(",")
                 .Append(DocObj.DocNo).Append(",").Append(DocObj.RecordType).Append(",").Append(DocObj.Year).Append(",")
                 .Append(DocObj.EndorsementNo).Append(",").Append(DocObj.ApplicationId).Append(",").Append(DocObj.IssueCount).Append(",")
                 .Append(DocObj.SubProductCode).Append("-AMLCFT_RISK");

                // The key is the document's identifying fields joined by commas, with the
                // sub-product code followed by the "-AMLCFT_RISK" suffix.
                StringBuilder query1 = new StringBuilder("SELECT * FROM CHECKLIST_ANSWERS_T WHERE CHECKLIST_KEY ='").Append(getCheckListKey.ToString().Replace("'", "''")).Append("'");
                DataTable dt1 = DB.ExecuteQuery(query1.ToString());
                if (dt1.Rows.Count > 0)
                {
                    foreach (DataRow row in dt1.Rows)
                    {
                        // Any answer equal to 300 fixes the result at High and ends the scan.
                        if (row["ANSWER"] != DBNull.Value && Convert.ToInt32(row["ANSWER"]) == 300)
                        {
                            amlRiskProfile = "High";
                            break;
                        }
                        // Low holds only if no row reaches the 300 check before the loop ends.
                        amlRiskProfile = "Low";
                    }
                }
            }
            return amlRiskProfile;
        }
    }
}
