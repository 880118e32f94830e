/*
 * Gathers the data a customer-facing policy response needs for one policy document and writes it
 * onto the policy model. Each public Fill method takes the policy model and the document header,
 * runs its own query or service call, and sets one or more properties. They share no state apart
 * from the DB object, so they can be called in any order. Due amounts come from unposted
 * installments, and fund projections pair month-wise illustration rows with a cash value computed
 * per policy year. Agent, commission hierarchy, reportee and underwriting requirement lists are
 * read from joined tables, and each requirement row triggers a further query for its sub-details.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Services;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.CyveNo;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class CustomerApiService
    {
        /// <summary>
        /// Returns the given dd/mm/yyyy date unchanged when the fund price history has any row on
        /// that calendar day. Otherwise it returns the latest transaction date on or before it,
        /// formatted back as dd/mm/yyyy. For example, a day with no prices falls back to the
        /// nearest earlier day that has prices.
        /// </summary>
        private string GetLastAvailablePriceDate(string PriceDate)
        {
            StringBuilder sbCheckTransactionDateExists = new StringBuilder("select 'y' from IL_FUND_PRICE_HISTORY_T where trunc(TRANSACTION_DATE) = to_date('" + PriceDate + "','dd/mm/yyyy')");
            DataTable dtCheckTransactionDateExists = DB.ExecuteQuery(sbCheckTransactionDateExists.ToString());
            if (dtCheckTransactionDateExists.Rows.Count == 0)
            {
                sbCheckTransactionDateExists = new StringBuilder("select to_char(max(TRANSACTION_DATE),'dd/mm/yyyy') from IL_FUND_PRICE_HISTORY_T where trunc(TRANSACTION_DATE) <= to_date('" + PriceDate + "','dd/mm/yyyy')");
                dtCheckTransactionDateExists = DB.ExecuteQuery(sbCheckTransactionDateExists.ToString());
                // The MAX aggregate yields one row whether or not any earlier date matches, so its
                // value replaces PriceDate whenever this branch runs.
                if (dtCheckTransactionDateExists.Rows.Count > 0)
                {
                    PriceDate = dtCheckTransactionDateExists.Rows[0][0].ToString();
                }
            }
            return PriceDate;
        }
        /// <summary>
        /// Moves the date back to one that has prices, then lets the database function
        /// get_policy_cashvalue_f compute the value for the document's org and master reference on
        /// that date. The header table is queried only so that the document's where condition
        /// selects the policy. The method returns 0 when no header row matches.
        /// </summary>
        private double GetCashValue(DocumentHeaderModelILAS doc, string TransactionDate)
        {
            TransactionDate = GetLastAvailablePriceDate(TransactionDate);
            string queryString = "select DISTINCT get_policy_cashvalue_f('" + doc.OrgId.ToString() + "','" + doc.MasterRefNo + "',1, to_date('" + TransactionDate + "','dd/mm/yyyy')) as CASH_VALUE,A.* from il_doc_header_t a ";
            queryString += doc.GetWhereCondWithAlias("a");
            DataTable dtResult = DB.ExecuteQuery(queryString);
            if (dtResult.Rows.Count > 0) return dtResult.Rows[0]["CASH_VALUE"].ToString().ToDouble();
            else return 0;
        }

        public void FillPolicyDueAmounts(CustomerApiPolicyDocDataModelBase policy, DocumentHeaderModelILAS docObjForSuspense, DocAllocationService ServiceAllocation)
        {
            // The cutoff for due installments is the commencement date plus PaymentTerm years. For
            // example, a 10-year term gives a cutoff ten years after commencement. CommDate must
            // parse as dd/MM/yyyy, because .Value is read from the parsed result.
            List<DocInstallmentDataModel> docInsts = ServiceAllocation. GetDueInstallments(docObjForSuspense, docObjForSuspense.CommDate.ToDateTime("dd/MM/yyyy").Value.AddYears(docObjForSuspense.PaymentTerm).ToString("dd/MM/yyyy"), null, true, false);
            double nextDueAmount = 0;
            double overdueAmount = 0;
            double totalRemainingAmount = 0;
            string nextDueDate = null;
            // An installment counts as unpaid when POSTING_TAG is empty or "N". If none are
            // unpaid, the amounts stay 0 and the date stays null, and this check also keeps
            // First() from throwing on an empty list.
            if(docInsts.Exists(i => string.IsNullOrEmpty(i.POSTING_TAG) || i.POSTING_TAG == "N"))
            {
                totalRemainingAmount = docInsts.FindAll(i => string.IsNullOrEmpty(i.POSTING_TAG) || i.POSTING_TAG == "N").Select(i=>i.TOTAL_CONTRIBUTION_MODAL).Sum();
                // Installments due today count as overdue because the comparison is <=. A due date
                // that fails to parse gives a null, which the lifted comparison treats as false,
                // so that installment is excluded. Example: three unpaid installments of 1000
                // each, one of them already due, give a total of 3000 and an overdue amount of
                // 1000.
                overdueAmount = docInsts.FindAll(i => (string.IsNullOrEmpty(i.POSTING_TAG) || i.POSTING_TAG == "N") && i.DUE_DATE.ToDateTime("dd/MM/yyyy") <= DateTime.Today).Select(i=>i.TOTAL_CONTRIBUTION_MODAL).Sum();
                // The next installment is the unpaid one with the lowest SERIAL_NO. Its
                // GROSS_CONTRIBUTION is reported here, while the two totals above sum
                // TOTAL_CONTRIBUTION_MODAL.
                nextDueAmount = docInsts.FindAll(i => string.IsNullOrEmpty(i.POSTING_TAG) || i.POSTING_TAG == "N").OrderBy(i => i.SERIAL_NO).First().GROSS_CONTRIBUTION;
                nextDueDate = docInsts.FindAll(i => string.IsNullOrEmpty(i.POSTING_TAG) || i.POSTING_TAG == "N").OrderBy(i => i.SERIAL_NO).First().DUE_DATE;
            }
            policy.TotalRemainingContribution = totalRemainingAmount;
            policy.OverDueAmount = overdueAmount;
            policy.NextDueAmount = nextDueAmount;
            policy.NextDueDate = nextDueDate;
        }

        /// <summary>
        /// Builds one projection entry per row of the month-wise illustration linked to the
        /// document. FundStats is always replaced, and it becomes an empty array when the
        /// illustration has no rows.
        /// </summary>
        public void FillPolicyFundStats(CustomerApiPolicyDocDataModelBase policy, DocumentHeaderModelILAS docObjForSuspense)
        {
            List<CustomerApiPolicyProjectionInfo> fundStats = new List<CustomerApiPolicyProjectionInfo>();
            IllustrationHeaderDataModel illusObj = docObjForSuspense.GetIllustration();
            DataTable monthdata = new IllustrationService().GetIllustrationDetailMonthWise(illusObj, true);
            foreach (DataRow row in monthdata.Rows)
            {
                // CashValue1 to CashValue3 are rounded to whole numbers, while TotalPaid is kept
                // unrounded. ClosingCV is computed at commencement plus POLICY_YEAR * 12 months;
                // year 3, for instance, gives 36 months after commencement. Each row therefore
                // costs up to three more queries: the date check, the fallback date and the cash
                // value.
                CustomerApiPolicyProjectionInfo projection = new CustomerApiPolicyProjectionInfo()
                {
                    CashValue1 = RoundingExtensions.Round(row["CASH_VALUE1"].ToString().ToDouble(), 0),
                    CashValue2 = RoundingExtensions.Round(row["CASH_VALUE2"].ToString().ToDouble(), 0),
                    CashValue3 = RoundingExtensions.Round(row["CASH_VALUE3"].ToString().ToDouble(), 0),
                    TotalPaid = row["INVESTED_CONTRIBUTION"].ToString().ToDouble(),
                    ClosingCV = GetCashValue(docObjForSuspense,  docObjForSuspense.CommDate.ToDateTime("dd/MM/yyyy").Value.AddMonths(row["POLICY_YEAR"].ToString().ToInt32() * 12).ToString(DateFormats.DD_MM_YYYY)),
                    Year = row["POLICY_YEAR"].ToString().ToInt32()
                };
                fundStats.Add(projection);
            }
            policy.FundStats = fundStats.ToArray();
        }

        /// <summary>
        /// The primary agent is the first saved commission row whose AGENCY_TYPE is "P". If there
        /// is none, DocAgents is still set to an object, but with all four fields null.
        /// </summary>
        public void FillPolicyAgentInfo(CustomerApiPolicyDocDataModelBase policy, DocumentHeaderModelILAS docObjForSuspense )
        {
            ProposalEntryService commissionService = new ProposalEntryService();
            List<DocCommissionDataModel> commissions = commissionService.GetSavedCommissionsFromProduct(docObjForSuspense, null);
            DocCommissionDataModel primaryAgent = commissions.FirstOrDefault(agent => agent.AGENCY_TYPE == "P");
            CustomerApiPolicyAgentInfo agentInfo = new CustomerApiPolicyAgentInfo()
            {
                Name = primaryAgent?.AGENT_NAME,
                Code = primaryAgent?.AGENT_CODE,
                Email = primaryAgent?.EMAIL_ID,
                Mobile = primaryAgent?.AGENT_MOBILE
            };
            policy.DocAgents = agentInfo;
        }

        /// <summary>
        /// Reads the document's active commission hierarchy, meaning rows whose END_DATE is null.
        /// Left outer joins add agent, channel, model and designation names, so a missing name
        /// becomes an empty string rather than dropping the row. AgentHierarchy is left untouched
        /// when the query returns nothing. It becomes an empty array when every row lacks a
        /// designation level.
        /// </summary>
        public void FillPolicyCommissionHierarchyInfo(CustomerApiPolicyDocDataModelBase policy, DocumentHeaderModelILAS docObjForSuspense)
        {
            List<CustomerApiPolicyCommissionHierarchyInfo> fillDocComHierarchy = new List<CustomerApiPolicyCommissionHierarchyInfo>();
            StringBuilder strQuery = new StringBuilder("select a.CHANNEL_ID, a.MODEL_ID, a.AGENT_ID, a.PARTNER_ID, a.DESIGNATION_ID,a.SERIAL_NO ");
            strQuery.Append(" , b.AGENT_NAME, agc.CHANNEL_NAME, agd.MODEL_NAME, agds.DESIGNATION_NAME, agds.DESIGNATION_LEVEL, a.JUMP_TAG, a.COMMISSION_TYPE,a.DEFERRED_TAG  ");
            strQuery.Append(" from IL_DOC_COMM_HIERARCHY_T a ");
            strQuery.Append(" left outer join AM_AGENT_T b on (a.ORG_ID = b.ORG_ID and a.AGENT_ID = b.AGENT_ID) ");
            strQuery.Append(" left outer join AM_DISTRIBUTION_CHANNEL_T agc on (a.ORG_ID = agc.ORG_ID and a.CHANNEL_ID = agc.CHANNEL_ID) ");
            strQuery.Append(" left outer join AM_CHANNEL_MODEL_T agd on (a.ORG_ID = agd.ORG_ID and a.CHANNEL_ID = agd.CHANNEL_ID and a.MODEL_ID = agd.MODEL_ID) ");
            strQuery.Append(" left outer join AM_DESIGNATION_T agds on (a.ORG_ID = agds.ORG_ID and a.DESIGNATION_ID = agds.DESIGNATION_ID) ");
            // The where clause is built from the document's GetWhereParams, and the same
            // parameters are passed to ExecuteQuery below so that its placeholders bind. Both
            // calls must use the same parameter source.
            strQuery.Append(DB.GetWhereFromParamWithAlias(docObjForSuspense.GetWhereParams, "a")).Append(" and a.END_DATE is null order by agds.DESIGNATION_LEVEL ");

            DataTable dtCommisionHierarchy = DB.ExecuteQuery(strQuery.ToString(), docObjForSuspense.GetWhereParams);
            if (dtCommisionHierarchy.Rows.Count > 0)
            {
                foreach (DataRow dr in dtCommisionHierarchy.Rows)
                {
                    // Rows whose designation join found no level are skipped, because the level
                    // drives the ordering.
                    if (dr["DESIGNATION_LEVEL"] == DBNull.Value)
                        continue;

                    CustomerApiPolicyCommissionHierarchyInfo commissionHierarchy = new CustomerApiPolicyCommissionHierarchyInfo();
                    commissionHierarchy.Channel = dr["CHANNEL_NAME"].ToString();
                    commissionHierarchy.Model = dr["MODEL_NAME"].ToString();
                    commissionHierarchy.Designation = dr["DESIGNATION_NAME"].ToString();
                    commissionHierarchy.Level = dr["DESIGNATION_LEVEL"].ToString().ToInt32();
                    commissionHierarchy.JumpingTag = dr["JUMP_TAG"].ToString();
                    commissionHierarchy.DefferedTag = dr["DEFERRED_TAG"].ToString();
                    commissionHierarchy.Agent = dr["AGENT_NAME"].ToString();
                    fillDocComHierarchy.Add(commissionHierarchy);
                }
                // OrderBy is stable, so rows keep the SQL order among equal levels.
                policy.AgentHierarchy = fillDocComHierarchy.OrderBy(a => a.Level).ToList().ToArray();
            }
        }

        /// <summary>
        /// Lists the document's agent and everyone below that agent, using an Oracle hierarchical
        /// query. The inner query keeps only designations in the document's org, channel, model and
        /// partner. START WITH begins at the document's agent, and CONNECT BY then follows rows
        /// whose SUPERVISOR_ID is the previous row's AGENT_ID. LEVEL is 1 for the agent itself and
        /// 2 for direct reportees, so the agent appears in its own list. DISTINCT drops repeats
        /// only when the agent and the level are both the same.
        /// </summary>
        public void FillPolicyAgentReporteessInfo(CustomerApiPolicyDocDataModelBase policy, DocumentHeaderModelILAS docObjForSuspense)
        {
            List<CustomerApiPolicyAgentReporteesInfo> reporteess = new List<CustomerApiPolicyAgentReporteesInfo>();
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Append("SELECT DISTINCT B.AGENT_ID, B.AGENT_NAME,B.CNIC,B.AGENT_CODE, LEVEL ");
            sbQuery.Append("FROM ( ");
            sbQuery.Append("SELECT A.AGENT_NAME, t.SUPERVISOR_ID, t.AGENT_ID,A.CNIC,A.AGENT_CODE ");
            sbQuery.Append("FROM AM_AGENT_DESIGNATION_T t ");
            sbQuery.Append("LEFT JOIN AM_AGENT_T A ON A.ORG_ID = t.ORG_ID AND A.AGENT_ID = t.AGENT_ID ");
            sbQuery.Append("WHERE t.ORG_ID = '"+ docObjForSuspense.OrgId + "' ");
            sbQuery.Append("AND t.CHANNEL_ID = '"+ docObjForSuspense.ChannelId + "' ");
            sbQuery.Append("AND t.MODEL_ID = '"+ docObjForSuspense.ModelId + "' ");
            sbQuery.Append("AND t.PARTNER_ID = '"+ docObjForSuspense.PartnerId + "' ");
            sbQuery.Append(") B ");
            sbQuery.Append("START WITH AGENT_ID = '"+ docObjForSuspense.AgentId + "' ");
            sbQuery.Append("CONNECT BY SUPERVISOR_ID = PRIOR AGENT_ID ");
            sbQuery.Append("ORDER BY LEVEL");

            DataTable dtAgentReporteess = DB.ExecuteQuery(sbQuery.ToString());
            if (dtAgentReporteess.Rows.Count > 0)
            {
                foreach (DataRow dr in dtAgentReporteess.Rows)
                {
                    CustomerApiPolicyAgentReporteesInfo agentReportees = new CustomerApiPolicyAgentReporteesInfo();
                    agentReportees.AgentCode = dr["AGENT_CODE"].ToString();
                    agentReportees.AgentName = dr["AGENT_NAME"].ToString();
                    agentReportees.AgentCNIC = dr["CNIC"].ToString();
                    agentReportees.AgentLevel = dr["LEVEL"].ToString().ToInt32();
                    reporteess.Add(agentReportees);
                }

                // AgentReportees is set only when the query returns rows, and otherwise keeps its
                // previous value.
                policy.AgentReportees = reporteess.OrderBy(a => a.AgentLevel).ToList().ToArray();
            }
        }

        /// <summary>
        /// Returns the history entries of one underwriting requirement, newest SERIAL_NO first.
        /// Rows are matched to their detail setup by org, requirement code and detail code, and
        /// only item 1 is read. The status code is turned into text in SQL: 'P' and 'Y' both read
        /// Pending, 'N' and 'C' both read Completed, and other codes get no description. When
        /// nothing matches, the result is an empty array, never null.
        /// </summary>
        public CustomerApiPolicyRequirementSubDetailDataModel[] FillPolicyRequirementSubDetailsNew(DocumentHeaderModelILAS docObjForSuspense, int UWCode, int RequirementNumber)
        {
            List <CustomerApiPolicyRequirementSubDetailDataModel> requirmentsSubDetails = new List<CustomerApiPolicyRequirementSubDetailDataModel>();
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Append("SELECT DISTINCT a.BRANCH_ID, ");
            sbQuery.Append("a.REQUIREMENT_NUMBER, ");
            sbQuery.Append("a.UW_DTL_CODE, ");
            sbQuery.Append("a.MAIN_PRODUCT_CODE, ");
            sbQuery.Append("a.SUB_PRODUCT_CODE, ");
            sbQuery.Append("a.TAKAFUL_TYPE, ");
            sbQuery.Append("a.DOCUMENT_TYPE, ");
            sbQuery.Append("a.DOCUMENT_NO, ");
            sbQuery.Append("a.RECORD_TYPE, ");
            sbQuery.Append("a.DOCUMENT_YEAR, ");
            sbQuery.Append("a.ISSUE_COUNT, ");
            sbQuery.Append("a.ENDORSEMENT_NO, ");
            sbQuery.Append("a.APPLICATION_ID, ");
            sbQuery.Append("a.ITEM_NO, ");
            sbQuery.Append("a.ORG_ID, ");
            sbQuery.Append("a.UW_CODE, ");
            sbQuery.Append("a.UW_STATUS, ");
            sbQuery.Append("a.SERIAL_NO, ");
            sbQuery.Append("a.UW_DETAIL_SRNO, ");
            sbQuery.Append("CASE a.UW_STATUS ");
            sbQuery.Append("WHEN 'PC' THEN 'Partially Completed' ");
            sbQuery.Append("WHEN 'W' THEN 'Waive' ");
            sbQuery.Append("WHEN 'P' THEN 'Pending' ");
            sbQuery.Append("WHEN 'Y' THEN 'Pending' ");
            sbQuery.Append("WHEN 'N' THEN 'Completed' ");
            sbQuery.Append("WHEN 'S' THEN 'Submitted' ");
            sbQuery.Append("WHEN 'C' THEN 'Completed' ");
            sbQuery.Append("ELSE '' END AS STATUSDESC, ");
            sbQuery.Append("TO_CHAR(a.TEST_DATE, 'dd/mm/yyyy') AS TEST_DATE, ");
            sbQuery.Append("TO_CHAR(a.RECIEVED_DATE, 'dd/mm/yyyy') AS RECEIVED_DATE, ");
            sbQuery.Append("TO_CHAR(a.COMPLETE_DATE, 'dd/mm/yyyy') AS COMPLETE_DATE, ");
            sbQuery.Append("NVL(a.FILE_ATTACHED, '') AS FILE_ATTACHED, ");
            sbQuery.Append("NVL(a.REMARKS, '') AS REMARKS, ");
            sbQuery.Append("b.DESCRIPTION ");
            sbQuery.Append("FROM IL_DOC_MED_DTL_HIST_T a, GLAS_UNDWT_REQ_DTL_SETUP_T b ");
            // UWCode and RequirementNumber are appended as integers after the parameterised where
            // clause. The caller supplies a requirement's SerialNo as RequirementNumber.
            sbQuery.Append(DB.GetWhereFromParamWithAlias(docObjForSuspense.GetWhereParams, "a"))
                .Append(" AND a.ORG_ID = b.ORG_ID AND a.UW_CODE = b.REQ_CODE ")
                .Append(" AND a.UW_DTL_CODE = b.REQ_DTL_CODE ")
                .Append(" AND a.ITEM_NO = '1' ")
                .Append(" AND a.UW_CODE = ").Append(UWCode)
                .Append(" AND a.REQUIREMENT_NUMBER = ").Append(RequirementNumber)
                .Append(" ORDER BY a.SERIAL_NO DESC");

            DataTable dt = DB.ExecuteQuery(sbQuery.ToString(), docObjForSuspense.GetWhereParams);
            if(dt.Rows.Count > 0)
            {
                foreach(DataRow dr in dt.Rows)
                {
                    CustomerApiPolicyRequirementSubDetailDataModel req = new CustomerApiPolicyRequirementSubDetailDataModel()
                    {
                        SerialNo = dr["SERIAL_NO"].ToString().ToInt32(),
                        Description = dr["DESCRIPTION"].ToString(),
                        Remarks = dr["REMARKS"].ToString(),
                        TestDate = dr["TEST_DATE"].ToString(),
                        ReceiveDate = dr["RECEIVED_DATE"].ToString(),
                        CompletionDate = dr["COMPLETE_DATE"].ToString(),
                        FilePath = dr["FILE_ATTACHED"].ToString(),
                        Status = dr["STATUSDESC"].ToString()
                    };
                    requirmentsSubDetails.Add(req);
                }
            }
            return requirmentsSubDetails.ToArray();
        }

        /// <summary>
        /// Lists the document's underwriting requirements for item 1 in DISPLAY_ORDER, and attaches
        /// each requirement's sub-details. Requirements is left untouched when no rows match. Each
        /// row runs one more query through FillPolicyRequirementSubDetailsNew.
        /// </summary>
        public void FillPolicyRequirementDetails(CustomerApiPolicyDocDataModelBase policy, DocumentHeaderModelILAS docObjForSuspense)
        {

            List<CustomerApiPolicyRequirementsDataModel> policyReqs = new List<CustomerApiPolicyRequirementsDataModel>();
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Append("SELECT ");
            sbQuery.Append("a.BRANCH_ID, ");
            sbQuery.Append("a.ITEM_NO, ");
            sbQuery.Append("a.MAIN_PRODUCT_CODE, ");
            sbQuery.Append("a.SUB_PRODUCT_CODE, ");
            // This completion date uses the dd-Mon-YY format, unlike the dd/mm/yyyy dates returned
            // in sub-details.
            sbQuery.Append("to_char(COMPLETION_DATE, 'dd-Mon-YY') COMPLETION_DATE, ");
            sbQuery.Append("a.TAKAFUL_TYPE, ");
            sbQuery.Append("a.DOCUMENT_TYPE, ");
            sbQuery.Append("a.DOCUMENT_NO, ");
            sbQuery.Append("a.RECORD_TYPE, ");
            sbQuery.Append("a.DOCUMENT_YEAR, ");
            sbQuery.Append("a.ISSUE_COUNT, ");
            sbQuery.Append("a.ENDORSEMENT_NO, ");
            sbQuery.Append("a.APPLICATION_ID, ");
            sbQuery.Append("a.ITEM_NO, ");
            sbQuery.Append("a.ORG_ID, ");
            sbQuery.Append("b.ACTIVE, ");
            sbQuery.Append("b.DESCRIPTION, ");
            sbQuery.Append("a.UW_CODE, ");
            sbQuery.Append("a.REQ_TYPE_CODE, ");
            sbQuery.Append("gen_paramdtl.DESCRIPTION AS RequirementTypeDescription, ");
            sbQuery.Append("a.UW_STATUS, ");
            sbQuery.Append("a.SERIAL_NO, ");
            sbQuery.Append("CASE ");
            sbQuery.Append("WHEN a.UW_STATUS = 'PC' THEN 'Patially Completed' ");
            sbQuery.Append("WHEN a.UW_STATUS = 'W' THEN 'Waive' ");
            sbQuery.Append("WHEN a.UW_STATUS = 'P' THEN 'Pending' ");
            sbQuery.Append("WHEN a.UW_STATUS = 'Y' THEN 'Pending' ");
            sbQuery.Append("WHEN a.UW_STATUS = 'N' THEN 'Completed' ");
            sbQuery.Append("WHEN a.UW_STATUS = 'S' THEN 'Submitted' ");
            sbQuery.Append("WHEN a.UW_STATUS = 'C' THEN 'Completed' ");
            sbQuery.Append("ELSE '' END SATUSDESC, ");
            sbQuery.Append("c.SP_CODE AS SERVICE_PROVIDER, ");
            sbQuery.Append("c.SP_DESC AS SERVICE_PROVIDER_DESC, ");
            sbQuery.Append("a.REQUIREMENT_NOTES, ");
            sbQuery.Append("NVL(a.POSTING_FLAG, 'N') POSTING_FLAG ");
            // The service provider join casts SP_CODE to text so that it can be compared with
            // SERVICE_PROVIDER. Table b is comma-joined, and its match to a on org and UW_CODE is
            // added in the where clause below. The two parameter joins attach only to b and give
            // the requirement type's description.
            sbQuery.Append("FROM IL_DOC_MED_DTL_T a LEFT OUTER JOIN GLAS_SERVICE_PROVIDER_T c ON (a.ORG_ID = c.ORG_ID AND a.SERVICE_PROVIDER = to_char(c.SP_CODE)) ,GLAS_UNDWT_REQ_SETUP_T b ");
            sbQuery.Append("LEFT OUTER JOIN GEN_PARAM_SETUPHD_T gen_paramhd ON ");
            sbQuery.Append("gen_paramhd.ORG_ID = b.ORG_ID ");
            sbQuery.Append("AND gen_paramhd.APPLICATION_ID = b.APPLICATION_ID ");
            sbQuery.Append("AND gen_paramhd.SETUP_NAME = 'REQUIREMENT TYPE' ");
            sbQuery.Append("LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T gen_paramdtl ON ");
            sbQuery.Append("gen_paramhd.ORG_ID = gen_paramdtl.ORG_ID ");
            sbQuery.Append("AND gen_paramhd.SETUP_ID = gen_paramdtl.SETUP_ID ");
            sbQuery.Append("AND gen_paramhd.APPLICATION_ID = gen_paramdtl.APPLICATION_ID ");
            sbQuery.Append("AND gen_paramdtl.ABBREVIATION = TO_CHAR(b.REQ_TYPE_CODE) ");
            sbQuery.Append(DB.GetWhereFromParamWithAlias(docObjForSuspense.GetWhereParams, "a")).Append(" AND a.ORG_ID = b.ORG_ID AND a.UW_CODE = b.REQ_CODE AND a.ITEM_NO = '1' ORDER BY a.DISPLAY_ORDER");

            DataTable dt = DB.ExecuteQuery(sbQuery.ToString(), docObjForSuspense.GetWhereParams);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    CustomerApiPolicyRequirementsDataModel product = new CustomerApiPolicyRequirementsDataModel();
                    product.ItemNo = dr["ITEM_NO"].ToString().ToInt32();
                    product.ReqTypeCode = dr["REQ_TYPE_CODE"].ToString().ToInt32();
                    product.RequirementType = dr["RequirementTypeDescription"].ToString();
                    product.UWCode = dr["UW_CODE"].ToString().ToInt32();
                    product.SerialNo = dr["SERIAL_NO"].ToString().ToInt32();
                    product.Description = dr["DESCRIPTION"].ToString();
                    // The key SATUSDESC must match the alias given to the status CASE in the query
                    // above.
                    product.UnderwritingStatus = dr["SATUSDESC"].ToString();
                    product.MedicalBody = dr["SERVICE_PROVIDER_DESC"].ToString();
                    product.RequirementNotes = dr["REQUIREMENT_NOTES"].ToString();
                    product.Completion = dr["COMPLETION_DATE"].ToString();

                    // The requirement's SerialNo is the value matched against REQUIREMENT_NUMBER
                    // in the history table.
                    CustomerApiPolicyRequirementSubDetailDataModel[] requiremntsSubDetails = FillPolicyRequirementSubDetailsNew(docObjForSuspense, product.UWCode, product.SerialNo);
                    product.RequirementsDetails = requiremntsSubDetails;
                    policyReqs.Add(product);
                }
                policy.Requirements = policyReqs.ToArray();
            }
        }
    }
}
