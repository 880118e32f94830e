/*
 * Searches proposal documents for a lookup grid, filtering by CNIC and many other optional
 * criteria. GetLookUp joins IL_DOC_HEADER_T to its setup tables and always restricts results to
 * the caller's org, branch, document type, takaful type and application. It then adds one
 * condition for each filled field of CommonParamsDataModel. A search must give either a creation
 * date range of at most 30 days or at least one narrowing filter, and more than 1000 results are
 * refused. In agent view, the result is combined by UNION with UnderwritingEntryNewService's
 * lookup query.
 */
using System;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLAS;
using System.Data;
using System.Text;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services.ILAS
{
    public class CNICInquiryService
    {
        private static string EscapeSql(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        public DataTable GetLookUp(CommonParamsDataModel model)
        {
            // Records whether any narrowing filter was applied. It decides below whether a search
            // without a creation date range is accepted.
            bool IsDocNoGiven = false;

            StringBuilder fromTable = new StringBuilder("IL_DOC_HEADER_T a  ");
            fromTable.Append(" LEFT OUTER JOIN AM_PARTNER_BRANCHES_T PB ON (a.ORG_ID = PB.ORG_ID AND a.PARTNER_ID = PB.PARTNER_ID AND a.PARTNER_BRANCH_ID = PB.PARTNER_BRANCH_ID) ");
            fromTable.Append(" left outer join IL_DOC_STATUS_SETUP_T c on (a.ORG_ID = c.ORG_ID and a.UNDWT_STATUS = c.STATUS_CODE) ");
            fromTable.Append(" left outer join IL_DECISION_SETUP_T d on (a.ORG_ID = d.ORG_ID and a.UNDWT_DECISION = d.DECISION_CODE) ");
            fromTable.Append(" left outer join GLAS_CLIENT_SETUP_T f on (a.ORG_ID = f.ORG_ID and a.CLIENT_CODE = f.CLIENT_CODE) ");
            fromTable.Append(" left outer join GLAS_ALTERATION_TYPE_SETUP_T T on (T.ORG_ID=a.ORG_ID and t.ALTERATION_TYPE=a.ALTERATION_TYPE and t.APPLICATION_ID = a.APPLICATION_ID) ");
            fromTable.Append(" left outer join NON_FINANCIAL_ACTIVITY_T fin on (fin.ORG_ID=a.ORG_ID and fin.ACTIVITY_CODE=a.NON_FINANCIAL_ACTIVITY) ");
            fromTable.Append(" left outer join NON_FINANCIAL_SUB_ACTIVITY_T sub on (sub.ORG_ID=a.ORG_ID and sub.SUB_ACTIVITY_CODE=a.NON_FINANCIAL_SUB_ACTIVITY) ");
            fromTable.Append(" left outer join AM_AGENT_T agent on (agent.ORG_ID=a.ORG_ID and agent.AGENT_ID=a.AGENT_ID) ");
            // The sub-product table is joined by comma and tied to a in the WHERE clause on org,
            // application and sub-product code. The two outer joins after it attach to b and fetch
            // the 'MAIN PRODUCT' parameter row whose abbreviation equals b.MAIN_PRODUCT_CODE.
            fromTable.Append(" , GLAS_SUB_PRODUCT_SETUP_T b");
            fromTable.Append(" left outer join GEN_PARAM_SETUPHD_T gen_paramhd on gen_paramhd.ORG_ID=b.ORG_ID AND gen_paramhd.APPLICATION_ID=b.APPLICATION_ID and gen_paramhd.SETUP_NAME='MAIN PRODUCT' ");
            fromTable.Append(" left outer join GEN_PARAM_SETUP_DTL_T gen_paramdtl on gen_paramhd.ORG_ID= gen_paramdtl.ORG_ID and  gen_paramhd.SETUP_ID=gen_paramdtl.SETUP_ID AND gen_paramhd.APPLICATION_ID=gen_paramdtl.APPLICATION_ID and gen_paramdtl.ABBREVIATION= to_char(b.MAIN_PRODUCT_CODE) ");


            // Every search applies these fixed conditions: RECORD_TYPE 'O' only, a non-null
            // DOC_REFERENCE_KEY, and ENDORSEMENT_NO 0.
            StringBuilder whereQuery = new StringBuilder("where a.ORG_ID=b.ORG_ID and a.APPLICATION_ID = b.APPLICATION_ID and  a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE ");
            whereQuery.Append(" and a.ORG_ID='").Append(model.OrgId).Append("' ");
            whereQuery.Append(" and a.DOCUMENT_TYPE='").Append(EscapeSql(model.DocType)).Append("' ");
            whereQuery.Append(" and a.BRANCH_ID=").Append(model.BranchId);
            whereQuery.Append(" and a.RECORD_TYPE= 'O' ");
            whereQuery.Append(" and a.TAKAFUL_TYPE='").Append(EscapeSql(model.TakafulType)).Append("' ");
            whereQuery.Append(" and a.APPLICATION_ID='").Append(EscapeSql(model.AppId)).Append("' ");
            whereQuery.Append(" and a.DOC_REFERENCE_KEY is not null ");
            whereQuery.Append(" and a.ENDORSEMENT_NO = 0 ");

            // This filter narrows results but does not set IsDocNoGiven, so on its own it still
            // requires a date range.
            if (model.MainProductCode != 0)
                whereQuery.Append(" and a.MAIN_PRODUCT_CODE='").Append(model.MainProductCode).Append("' ");
            if (!string.IsNullOrEmpty(model.BaseDocNumber))
            {
                IsDocNoGiven = true;
                whereQuery.Append(" and a.BASE_DOC_NO='").Append(EscapeSql(model.BaseDocNumber)).Append("' ");
            }

            // Reference and document numbers match as substrings through LIKE. The reference
            // number is ignored when the search comes from decision update.
            if (!string.IsNullOrEmpty(model.RefNo) && !model.IsFromDecisionUpdate)
            {
                IsDocNoGiven = true;
                whereQuery.Append(" and a.DOC_REFERENCE_NO like '%").Append(EscapeSql(model.RefNo)).Append("%' ");
            }
            if (!string.IsNullOrEmpty(model.DocNo))
            {
                IsDocNoGiven = true;
                whereQuery.Append(" and a.DOC_REFERENCE_NO like '%").Append(EscapeSql(model.DocNo)).Append("%' ");
            }
            if (!string.IsNullOrEmpty(model.ReferenceKey))
            {
                IsDocNoGiven = true;
                whereQuery.Append(" and a.DOC_REFERENCE_KEY='").Append(EscapeSql(model.ReferenceKey)).Append("' ");
            }
            if (!string.IsNullOrEmpty(model.Name1))
            {
                IsDocNoGiven = true;
                whereQuery.Append(" and a.CLIENT_CODE='").Append(EscapeSql(model.Name1.Trim())).Append("' ");
            }
            if (!string.IsNullOrEmpty(model.CNIC))
            {
                IsDocNoGiven = true;
                whereQuery.Append(" and a.CNIC_NO='").Append(EscapeSql(model.CNIC)).Append("' ");
            }
            if (model.ChannelId != 0)
            {
                IsDocNoGiven = true;
                whereQuery.Append(" and a.CHANNEL_ID='").Append(model.ChannelId).Append("' ");
            }
            if (model.ModelId != 0)
            {
                IsDocNoGiven = true;
                whereQuery.Append(" and a.MODEL_ID='").Append(model.ModelId).Append("' ");
            }
            if (model.PartnerId != 0)
            {
                IsDocNoGiven = true;
                whereQuery.Append(" and a.PARTNER_ID='").Append(model.PartnerId).Append("' ");
            }
            if (model.PartnerBranchId != 0)
            {
                IsDocNoGiven = true;
                whereQuery.Append(" and a.PARTNER_BRANCH_ID='").Append(model.PartnerBranchId).Append("' ");
            }
            // AgentId may hold several comma-separated ids, each trimmed and quoted, so '12, 34'
            // yields AGENT_ID in ('12','34'). The value '0' means no agent filter.
            if (!string.IsNullOrEmpty(model.AgentId) && model.AgentId != "0")
            {
                IsDocNoGiven = true;
                whereQuery.Append(" and a.AGENT_ID in (").Append(string.Join(",", model.AgentId.Split(',').Select(id => "'" + EscapeSql(id.Trim()) + "'"))).Append(") ");
            }
            // Only FromDateSubmit is tested here; ToDateSubmit goes into the second to_date as
            // given.
            if (!string.IsNullOrEmpty(model.FromDateSubmit))
            {
                IsDocNoGiven = true;
                whereQuery.Append(" and trunc(a.SUBMIT_DATE) BETWEEN to_date('")
                .Append(EscapeSql(model.FromDateSubmit)).Append("','" + DateFormats.DD_MM_YYYY + "') AND to_date('")
                .Append(EscapeSql(model.ToDateSubmit)).Append("','" + DateFormats.DD_MM_YYYY + "') ");
            }
            // 'All' means no status filter. The approved status is matched by PROPOSAL_APPROVED_BY
            // being set, not by UNDWT_STATUS.
            if (!string.IsNullOrEmpty(model.Status) && model.Status != "All")
            {
                IsDocNoGiven = true;
                if (model.Status == ProjectGlobalValues.DOC_STATUS_APPROVED.ToString())
                    whereQuery.Append(" and a.PROPOSAL_APPROVED_BY is not null ");
                else
                    whereQuery.Append(" and a.UNDWT_STATUS='").Append(EscapeSql(model.Status)).Append("' ");
            }
            if (!string.IsNullOrEmpty(model.SubmitTag))
            {
                IsDocNoGiven = true;
                // 'N' also matches rows whose SUBMIT_TAG is null.
                if (model.SubmitTag == "N")
                    whereQuery.Append(" and (a.SUBMIT_TAG='").Append(model.SubmitTag).Append("' or a.SUBMIT_TAG IS NULL) ");
                else
                {
                    whereQuery.Append(" and a.SUBMIT_TAG='").Append(EscapeSql(model.SubmitTag)).Append("' ");
                    // Outside agent view, a submitted-tag search with no status is narrowed to
                    // pending items: not converted to a policy, not approved, and not in
                    // requirement status.
                    if (string.IsNullOrEmpty(model.Status) && !model.IsFromAgentView)
                        whereQuery.Append(" and a.SUBMIT_TAG='Y' and CONVERTED_POLICY_NO is null and PROPOSAL_APPROVED_BY is null and UNDWT_STATUS <> ")
                        .Append(ProjectGlobalValues.DOC_STATUS_REQUIREMENT).Append(" ");
                }
            }

            if (!string.IsNullOrEmpty(model.DecisionCode))
            {
                IsDocNoGiven = true;
                whereQuery.Append(" and a.UNDWT_DECISION='").Append(EscapeSql(model.DecisionCode)).Append("' ");
            }
            // Agent view shows only documents in requirement status that have not been revised; a
            // null REVISED_TAG counts as 'N'.
            if (model.IsFromAgentView)
            {
                IsDocNoGiven = true;
                whereQuery.Append(" and a.UNDWT_STATUS='").Append(ProjectGlobalValues.DOC_STATUS_REQUIREMENT);
                whereQuery.Append("' and ").Append(DBSyntax.NVL).Append("(REVISED_TAG,'N')='N' ");
            }

            // Both dates are parsed as dd/MM/yyyy, and the span is taken as an absolute value, so
            // their order does not matter. Dates 31 days apart throw; dates 30 days apart pass.
            if (!string.IsNullOrEmpty(model.FromDate) && !string.IsNullOrEmpty(model.ToDate))
            {
                DateTime fromDate = (model.FromDate).ToDateTime("dd/MM/yyyy").Value;
                DateTime toDate = (model.ToDate).ToDateTime("dd/MM/yyyy").Value;
                TimeSpan dif = (fromDate - toDate);
                if (Math.Abs(dif.TotalDays) > 30)
                    throw new CustomException("Not a Valid From and To Date, only 30 days records are allowed, please check dates ");
                whereQuery.Append(" AND trunc(a.CREATION_DATE) between  to_date('" + EscapeSql(model.FromDate) + "','" + DateFormats.DD_MM_YYYY);
                whereQuery.Append("') and to_date('" + EscapeSql(model.ToDate) + "','" + DateFormats.DD_MM_YYYY + "') ");
            }
            else
            {
                // Without a full date range, at least one filter must have set IsDocNoGiven. The
                // only exception is a call from the unit simulator.
                if (!IsDocNoGiven && !model.FromUnitSimulator)
                    throw new CustomException("Please Enter From and To Date");
            }

           // A null VALID_TAG counts as valid.
           whereQuery.Append(" and ").Append(DBSyntax.NVL).Append("(a.VALID_TAG,'Y') = 'Y' ");

            // The column names must resolve against the aliases joined in fromTable, because they
            // are placed directly before it in the SELECT.
            var columns = DocHeaderUtilityILAS.GetProposalLookUpColumns(false);
            StringBuilder cols = new StringBuilder(string.Join(",", columns));
            StringBuilder query = new StringBuilder("select ").Append(cols.ToString()).Append(" from ")
                .Append(fromTable.ToString()).Append(" ").Append(whereQuery.ToString());

            if (model.IsFromAgentView)
            {
                // UNION needs the other query to return the same number and order of columns, and
                // it removes duplicate rows across both parts.
                query.Append(" union ");
                query.Append(UnderwritingEntryNewService.GetLookUpQuery(model, model.IsFromAgentView));
            }
            DataTable dt = DB.ExecuteQuery(query.ToString());
            // The limit is checked after the full fetch: 1000 rows are returned, while 1001 rows
            // throw.
            if (dt.Rows.Count > 1000)
                throw new CustomException("More than 1000 Documents Found, Please change your searching values to narrow down Documents.");
            return dt;
        }
    }
}
