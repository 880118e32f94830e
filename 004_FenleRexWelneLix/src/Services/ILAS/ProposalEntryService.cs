/*
 * Builds Oracle SQL text over the document header table and its setup tables, runs it through
 * DB.ExecuteQuery and returns DataTables for lookup and display screens. GetLookUp is the central
 * search: it joins the header to status, decision, client, alteration, activity, agent and product
 * setup tables, adds one WHERE condition per filled filter, and uses a flag to decide whether a
 * creation-date range is required. String filter values are embedded as quoted literals after
 * EscapeSqlLiteral doubles their single quotes. The allocation, reversal and suspense methods set
 * options on a new DocAllocationService, let it do the work, and then return
 * PostingServiceILAS.GetAfterPostData for the same model with a fixed message.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.CalvoVio;


namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class ProposalEntryService
    {
        /// <summary>
        /// Sets IsFromAgentView on the caller's own model object, so the flag stays set after the
        /// call. GetLookUp reads it to add the requirement-status filter, skip the extra submit-tag
        /// conditions and append the union query.
        /// </summary>
        public DataTable GetLookUpForAgentView(CommonParamsDataModel model)
        {
            model.IsFromAgentView = true;
            return this.GetLookUp(model);
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal; for
        /// example, O'Neil becomes O''Neil. A null input returns null, and StringBuilder.Append
        /// writes nothing for a null string.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private static string ToSqlInList(string values)
        {
            // Splits on commas, trims spaces and any surrounding single quotes from each item,
            // then escapes and re-quotes it. For example, "12, '34'" becomes '12','34'. An empty
            // item between two commas becomes '' and is not dropped.
            return string.Join(",", values.Split(',').Select(v => "'" + EscapeSqlLiteral(v.Trim().Trim('\'')) + "'"));
        }

        public DataTable GetLookUp(CommonParamsDataModel model)
        {
            // Becomes true as soon as any optional filter below is applied. If it stays false and
            // no complete From/To creation-date pair is given, the search throws instead of
            // scanning every header for the org.
            bool bReverseSearch = false;
            System.Text.StringBuilder lsTables = new System.Text.StringBuilder("IL_DOC_HEADER_T a  ");
            lsTables.Append(" LEFT OUTER JOIN AM_PARTNER_BRANCHES_T PB ON (a.ORG_ID = PB.ORG_ID AND a.PARTNER_ID = PB.PARTNER_ID AND a.PARTNER_BRANCH_ID = PB.PARTNER_BRANCH_ID) ");
            lsTables.Append(" left outer join IL_DOC_STATUS_SETUP_T c on (a.ORG_ID = c.ORG_ID and a.UNDWT_STATUS = c.STATUS_CODE) ");
            lsTables.Append(" left outer join IL_DECISION_SETUP_T d on (a.ORG_ID = d.ORG_ID and a.UNDWT_DECISION = d.DECISION_CODE) ");
            lsTables.Append(" left outer join GLAS_CLIENT_SETUP_T f on (a.ORG_ID = f.ORG_ID and a.CLIENT_CODE = f.CLIENT_CODE) ");
            lsTables.Append(" left outer join GLAS_ALTERATION_TYPE_SETUP_T T on (T.ORG_ID=a.ORG_ID and t.ALTERATION_TYPE=a.ALTERATION_TYPE and t.APPLICATION_ID = a.APPLICATION_ID) ");
            lsTables.Append(" left outer join NON_FINANCIAL_ACTIVITY_T fin on (fin.ORG_ID=a.ORG_ID and fin.ACTIVITY_CODE=a.NON_FINANCIAL_ACTIVITY) ");
            lsTables.Append(" left outer join NON_FINANCIAL_SUB_ACTIVITY_T sub on (sub.ORG_ID=a.ORG_ID and sub.SUB_ACTIVITY_CODE=a.NON_FINANCIAL_SUB_ACTIVITY) ");
            lsTables.Append(" left outer join AM_AGENT_T agent on (agent.ORG_ID=a.ORG_ID and agent.AGENT_ID=a.AGENT_ID) ");
            // GLAS_SUB_PRODUCT_SETUP_T is added as a comma join, so it is tied to the header only
            // through the first conditions of the WHERE clause. The two gen_param joins that
            // follow attach to this alias b and not to a.
            lsTables.Append(" , GLAS_SUB_PRODUCT_SETUP_T b");
            lsTables.Append(" left outer join GEN_PARAM_SETUPHD_T gen_paramhd on gen_paramhd.ORG_ID=b.ORG_ID AND gen_paramhd.APPLICATION_ID=b.APPLICATION_ID and gen_paramhd.SETUP_NAME='MAIN PRODUCT' ");
            // The detail row is matched by comparing ABBREVIATION with the text form of the
            // sub-product's MAIN_PRODUCT_CODE. This only works inside the 'MAIN PRODUCT' setup
            // header selected above.
            lsTables.Append(" left outer join GEN_PARAM_SETUP_DTL_T gen_paramdtl on gen_paramhd.ORG_ID= gen_paramdtl.ORG_ID and  gen_paramhd.SETUP_ID=gen_paramdtl.SETUP_ID AND gen_paramhd.APPLICATION_ID=gen_paramdtl.APPLICATION_ID and gen_paramdtl.ABBREVIATION= to_char(b.MAIN_PRODUCT_CODE) ");

            // These three equalities complete the comma join to b. Removing them would turn it
            // into a cross product with every sub-product row.
            System.Text.StringBuilder lsWhere = new System.Text.StringBuilder("where a.ORG_ID=b.ORG_ID and a.APPLICATION_ID = b.APPLICATION_ID and  a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE ");
            lsWhere.Append(" and a.ORG_ID='").Append(EscapeSqlLiteral(Convert.ToString(model.OrgId))).Append("' ");
            lsWhere.Append(" and a.DOCUMENT_TYPE='").Append(EscapeSqlLiteral(Convert.ToString(model.DocType))).Append("' ");
            // BranchId is written as a bare number, unlike the quoted string filters around it.
            lsWhere.Append(" and a.BRANCH_ID=").Append(model.BranchId);
            lsWhere.Append(" and a.RECORD_TYPE= 'O' ");
            lsWhere.Append(" and a.TAKAFUL_TYPE='").Append(EscapeSqlLiteral(Convert.ToString(model.TakafulType))).Append("' ");
            lsWhere.Append(" and a.APPLICATION_ID='").Append(EscapeSqlLiteral(Convert.ToString(model.AppId))).Append("' ");
            lsWhere.Append(" and a.DOC_REFERENCE_KEY is not null ");
            // Zero means "no filter" here and for ChannelId, ModelId and PartnerId. Numeric IDs
            // are written inside quotes and compared as strings.
            if (model.MainProductCode != 0)
            {
                lsWhere.Append(" and a.MAIN_PRODUCT_CODE='").Append(model.MainProductCode).Append("' ");
            }
            if (!string.IsNullOrEmpty(model.BaseDocNumber))
            {
                bReverseSearch = true;
                lsWhere.Append(" and a.BASE_DOC_NO='").Append(EscapeSqlLiteral(model.BaseDocNumber)).Append("' ");
            }
            // RefNo is ignored when the call comes from decision update. RefNo and DocNo both do
            // substring matches on DOC_REFERENCE_NO, so if both are given the reference must
            // contain both values.
            if (!string.IsNullOrEmpty(model.RefNo) && !model.IsFromDecisionUpdate)
            {
                bReverseSearch = true;
                lsWhere.Append(" and a.DOC_REFERENCE_NO like '%").Append(EscapeSqlLiteral(model.RefNo)).Append("%' ");
            }
            if (!string.IsNullOrEmpty(model.DocNo))
            {
                bReverseSearch = true;
                lsWhere.Append(" and a.DOC_REFERENCE_NO like '%").Append(EscapeSqlLiteral(model.DocNo)).Append("%' ");
            }
            if (!string.IsNullOrEmpty(model.ReferenceKey))
            
            {
                bReverseSearch = true;
                lsWhere.Append(" and a.DOC_REFERENCE_KEY='").Append(EscapeSqlLiteral(model.ReferenceKey)).Append("' ");
            }
            if (!string.IsNullOrEmpty(model.Name1))
            
            {
                bReverseSearch = true;
                // Name1 is matched exactly against CLIENT_CODE after trimming, not against a
                // client name.
                lsWhere.Append(" and a.CLIENT_CODE='").Append(EscapeSqlLiteral(model.Name1.Trim())).Append("' ");
            }
            if (!string.IsNullOrEmpty(model.CNIC))
            
            {
                bReverseSearch = true;
                lsWhere.Append(" and a.CNIC_NO='").Append(EscapeSqlLiteral(model.CNIC)).Append("' ");
            }
            if (model.ChannelId != 0)
            {
                bReverseSearch = true;
                lsWhere.Append(" and a.CHANNEL_ID='").Append(model.ChannelId).Append("' ");
            }
            if (model.ModelId != 0)
            {
                bReverseSearch = true;
                lsWhere.Append(" and a.MODEL_ID='").Append(model.ModelId).Append("' ");
            }
            if (model.PartnerId != 0)
            {
                bReverseSearch = true;
                lsWhere.Append(" and a.PARTNER_ID='").Append(model.PartnerId).Append("' ");
            }
            if (model.PartnerBranchId != 0)
            {
                bReverseSearch = true;
                lsWhere.Append(" and a.PARTNER_BRANCH_ID='").Append(model.PartnerBranchId).Append("' ");
            }
            // An AgentId of "0" counts as no filter. A comma-separated list is turned into an IN
            // list by ToSqlInList, so several agents can be searched at once.
            if (!string.IsNullOrEmpty(model.AgentId) && model.AgentId != "0")
            {
                bReverseSearch = true;
                lsWhere.Append(" and a.AGENT_ID in (").Append(ToSqlInList(model.AgentId)).Append(") ");
            }
            // Only FromDateSubmit decides whether the submit-date range is added; ToDateSubmit is
            // then used as given. Both dates go through to_date with the DD_MM_YYYY format, and
            // trunc drops the time part, so the end day is included.
            if (!string.IsNullOrEmpty(model.FromDateSubmit))
            {
                bReverseSearch = true;
                lsWhere.Append(" and trunc(a.SUBMIT_DATE) BETWEEN to_date('").Append(EscapeSqlLiteral(model.FromDateSubmit)).Append("','" + DateFormats.DD_MM_YYYY + "') AND to_date('").Append(EscapeSqlLiteral(model.ToDateSubmit)).Append("','" + DateFormats.DD_MM_YYYY + "') ");
            }
            // The value "All" means no status filter. The approved status is stored as an approver
            // on the header rather than as a status code, so it is tested through
            // PROPOSAL_APPROVED_BY instead of UNDWT_STATUS.
            if (!string.IsNullOrEmpty(model.Status) && model.Status != "All")
            {
                bReverseSearch = true;
                /*Added because the Status APPR is Dynamic and is only compatible with Current Table*/
                if (model.Status == ProjectGlobalValues.DOC_STATUS_APPROVED.ToString())
                    lsWhere.Append(" and a.PROPOSAL_APPROVED_BY is not null ");
                else
                    lsWhere.Append(" and a.UNDWT_STATUS='").Append(EscapeSqlLiteral(model.Status)).Append("' ");
            }
            if (!string.IsNullOrEmpty(model.SubmitTag))
            {
                bReverseSearch = true;
                // A tag of "N" also matches headers whose SUBMIT_TAG was never set (null).
                if (model.SubmitTag == "N")
                    lsWhere.Append(" and (a.SUBMIT_TAG='").Append(model.SubmitTag).Append("' or a.SUBMIT_TAG IS NULL) ");
                else
                {
                    lsWhere.Append(" and a.SUBMIT_TAG='").Append(EscapeSqlLiteral(model.SubmitTag)).Append("' ");
                    // When a non-"N" tag is given without a status outside the agent view, results
                    // are narrowed further to submitted headers that are not converted, not
                    // approved, and not in the requirement or any of the three cancellation
                    // statuses. Those status constants are written unquoted into the IN list.
                    if (string.IsNullOrEmpty(model.Status) && !model.IsFromAgentView)
                    {
                        lsWhere.Append(" and a.SUBMIT_TAG='Y' and CONVERTED_POLICY_NO is null and PROPOSAL_APPROVED_BY is null and UNDWT_STATUS not in (").
                            Append(ProjectGlobalValues.DOC_STATUS_REQUIREMENT).Append(",").
                            Append(ProjectGlobalValues.DOC_STATUS_NTU_CANCEL).Append(",").
                            Append(ProjectGlobalValues.DOC_STATUS_CANCELLED).Append(",").
                            Append(ProjectGlobalValues.DOC_STATUS_CANCELLED_BY_UNDERWRITER).Append(") ");
                    }
                }
            }
            if (!string.IsNullOrEmpty(model.DecisionCode))
            {
                bReverseSearch = true;
                lsWhere.Append(" and a.UNDWT_DECISION='").Append(EscapeSqlLiteral(model.DecisionCode)).Append("' ");
            }
            // The agent view always limits results to headers in requirement status whose
            // REVISED_TAG is null or 'N'. It also sets the flag, so no date range is needed.
            if (model.IsFromAgentView)
            {
                bReverseSearch = true;
                lsWhere.Append(" and a.UNDWT_STATUS='").Append(ProjectGlobalValues.DOC_STATUS_REQUIREMENT);
                lsWhere.Append("' and ").Append(DBSyntax.NVL).Append("(REVISED_TAG,'N')='N' ");
            }
            // Both dates must be present. Math.Abs makes their order irrelevant. For example,
            // 01/01/2024 to 31/01/2024 is 30 days and passes, but 01/01/2024 to 01/02/2024 is 31
            // days and throws.
            if (!string.IsNullOrEmpty(model.FromDate) && !string.IsNullOrEmpty(model.ToDate))
            {
                DateTime ldtFromDate = model.FromDate.ToDateTime("dd/MM/yyyy").Value;
                DateTime ldtToDate = model.ToDate.ToDateTime("dd/MM/yyyy").Value;
                if (Math.Abs((ldtFromDate - ldtToDate).TotalDays) > 30)
                {
                    throw new CustomException("Not a Valid From and To Date, only 30 days records are allowed, please check dates ");
                }
                lsWhere.Append(" AND trunc(a.CREATION_DATE) between  to_date('" + EscapeSqlLiteral(model.FromDate) + "','" + DateFormats.DD_MM_YYYY + "') and to_date('" + EscapeSqlLiteral(model.ToDate) + "','" + DateFormats.DD_MM_YYYY + "') ");
            }
            else
            {
                // Supplying only one of FromDate or ToDate is treated the same as supplying
                // neither. The unit simulator is exempt from the date requirement.
                if (!bReverseSearch && !model.FromUnitSimulator)
                    throw new CustomException("Please Enter From and To Date");
            }
            // A null VALID_TAG counts as valid, so only rows explicitly tagged something other
            // than 'Y' are excluded.
            lsWhere.Append(" and ").Append(DBSyntax.NVL).Append("(a.VALID_TAG,'Y') = 'Y' ");
            var selectCols = new System.Text.StringBuilder(string.Join(",", DocHeaderUtilityILAS.GetProposalLookUpColumns(false)));
            System.Text.StringBuilder lsSQLBuilder = new System.Text.StringBuilder("select ").Append(selectCols.ToString()).Append(" from ").Append(lsTables.ToString()).Append(" ").Append(lsWhere.ToString());

            // UNION removes duplicate rows across both parts. The query from
            // UnderwritingEntryNewService must therefore return the same number of columns, with
            // compatible types, as GetProposalLookUpColumns(false).
            if (model.IsFromAgentView)
            {
                lsSQLBuilder.Append(" union ");
                lsSQLBuilder.Append(UnderwritingEntryNewService.GetLookUpQuery(model, model.IsFromAgentView));
            }

            DataTable ldtbDetail = DB.ExecuteQuery(lsSQLBuilder.ToString());
            // The limit is checked only after the whole result has been fetched. A search
            // returning 1001 rows throws instead of returning a partial list.
            if (ldtbDetail.Rows.Count > 1000)
            {
                throw new CustomException("More than 1000 Documents Found, Please change your searching values to narrow down Documents.");
            }
            return ldtbDetail;
        }
        /// <summary>
        /// Load PolicyHold information for a document.
        /// </summary>
        /// <param name="model">CommonParamsDataModel</param>
        /// <returns>Returns the policy hold status of a document. </returns>
        public DataTable GetPolicyHold(CommonParamsDataModel model)
        {
            //Load Status Flag for a Document.
            StringBuilder lsSQL = new StringBuilder("SELECT POLICY_HOLD_FLAG FROM IL_DOC_HEADER_T WHERE ORG_ID =").Append(model.OrgId);
                           // OrgId, BranchId, DocYear and EndorsementNo are written as bare
                           // numbers, while DOCUMENT_TYPE and DOCUMENT_NO are quoted and escaped.
                           // Together they pick the header row or rows whose POLICY_HOLD_FLAG is
                           // returned.
                           lsSQL.Append(" AND BRANCH_ID = ").Append(model.BranchId);
                           lsSQL.Append(" AND DOCUMENT_YEAR = ").Append(model.DocYear);
                           lsSQL.Append(" AND DOCUMENT_TYPE = '").Append(EscapeSqlLiteral(Convert.ToString(model.DocType))).Append("'");
                           lsSQL.Append(" AND DOCUMENT_NO= '").Append(EscapeSqlLiteral(Convert.ToString(model.DocNo))).Append("'");
                           lsSQL.Append(" AND ENDORSEMENT_NO= ").Append(model.EndorsementNo);

            return DB.ExecuteQuery(lsSQL.ToString());

        }
        /// <summary>
        /// Lists each distinct reference number and key of type 'P' headers for the org and
        /// application, taking only rows with a null REVISED_TAG and a reference key.
        /// </summary>
        public DataTable GetPolicies(BaseDTO model)
        {
            System.Text.StringBuilder lsTables = new System.Text.StringBuilder("il_doc_header_t");
            System.Text.StringBuilder lsColumns = new System.Text.StringBuilder("Distinct DOC_REFERENCE_NO POLICYNUMBER, DOC_REFERENCE_KEY");
            System.Text.StringBuilder lsWhere = new System.Text.StringBuilder(" Where org_Id ='").Append(model.OrgId).Append("' and APPLICATION_ID='").Append(model.AppId).Append("' AND DOCUMENT_TYPE='P' AND REVISED_TAG IS NULL AND DOC_REFERENCE_KEY IS NOT null ");
            
            string lsSQL = new System.Text.StringBuilder("select ").Append(lsColumns).Append(" from ").Append(lsTables).Append(" ").Append(lsWhere).ToString();
            return DB.ExecuteQuery(lsSQL);
        }

        /// <summary>
        /// Returns the distinct POLICY values of IL_PR_HEADER_T for the org in ascending order. The
        /// ORDER BY is part of the WHERE text, so any new condition must go before it.
        /// </summary>
        public DataTable GetPRREFNO(BaseDTO model)
        {
            System.Text.StringBuilder lsTables = new System.Text.StringBuilder("IL_PR_HEADER_T");
            System.Text.StringBuilder lsColumns = new System.Text.StringBuilder("DISTINCT POLICY");
            System.Text.StringBuilder lsWhere = new System.Text.StringBuilder(" Where org_Id ='").Append(model.OrgId).Append("' ORDER BY POLICY ASC");

            string lsSQL = new System.Text.StringBuilder("select ").Append(lsColumns).Append(" from ").Append(lsTables).Append(" ").Append(lsWhere).ToString();
            return DB.ExecuteQuery(lsSQL);
        }

        /// <summary>
        /// Same shape as GetPRREFNO, but lists distinct PR_REF_NO values in ascending order.
        /// </summary>
        public DataTable GetRECEIPT_NO(BaseDTO model)
        {

            System.Text.StringBuilder lsTables = new System.Text.StringBuilder("IL_PR_HEADER_T");
            System.Text.StringBuilder lsColumns = new System.Text.StringBuilder("DISTINCT PR_REF_NO ");
            System.Text.StringBuilder lsWhere = new System.Text.StringBuilder(" Where org_Id ='").Append(model.OrgId).Append("' ORDER BY PR_REF_NO ASC ");

            string lsSQL = new System.Text.StringBuilder("select ").Append(lsColumns).Append(" from ").Append(lsTables).Append(" ").Append(lsWhere).ToString();
            return DB.ExecuteQuery(lsSQL);
        }


        /// <summary>
        /// Filters clients by the model's ClientType. A null ClientType is appended as nothing and
        /// becomes CLIENT_TYPE=''.
        /// </summary>
        public DataTable GetClientName(CommonParamsDataModel model)
        {
            System.Text.StringBuilder lsTables = new System.Text.StringBuilder("GLAS_CLIENT_SETUP_T");
            System.Text.StringBuilder lsColumns = new System.Text.StringBuilder(" Distinct CLIENT_CODE ,CLIENT_DESC ");
            System.Text.StringBuilder lsWhere = new System.Text.StringBuilder(" Where org_Id ='").Append(model.OrgId).Append("' ");

            lsWhere.Append(" and CLIENT_TYPE='").Append(EscapeSqlLiteral(model.ClientType)).Append("' ");
            lsWhere.Append(" ORDER BY CLIENT_CODE ASC ");

            string lsSQL = new System.Text.StringBuilder("select ").Append(lsColumns).Append(" from ").Append(lsTables).Append(" ").Append(lsWhere).ToString();
            return DB.ExecuteQuery(lsSQL);

        }

        /// <summary>
        /// Same client list as GetClientName, but with the client type fixed to 'ID'.
        /// </summary>
        public DataTable GetIndividualClientName(CommonParamsDataModel model)
        {
            System.Text.StringBuilder lsTables = new System.Text.StringBuilder("GLAS_CLIENT_SETUP_T");
            System.Text.StringBuilder lsColumns = new System.Text.StringBuilder(" Distinct CLIENT_CODE ,CLIENT_DESC ");
            System.Text.StringBuilder lsWhere = new System.Text.StringBuilder(" Where org_Id ='").Append(model.OrgId).Append("' AND CLIENT_TYPE = 'ID'");

            string lsSQL = new System.Text.StringBuilder("select ").Append(lsColumns).Append(" from ").Append(lsTables).Append(" ").Append(lsWhere).ToString();
            return DB.ExecuteQuery(lsSQL);

        }
        /// <summary>
        /// The suspense update runs inside the delegate, so it uses the transaction's
        /// OracleCommand. The false flag is passed on to UpdateRegularSuspenseAmount. The
        /// after-post data is read only once ExecuteTransaction has returned.
        /// </summary>
        public DocAfterPostDataModel UpdateSuspenseAmt(DocumentHeaderModelILAS model, double SuspenseAmount)
        {
            TransactionHandler oTranHandler = new TransactionHandler();
            TransactionHandler.TransactionBody objTransaction = delegate (Oracle.ManagedDataAccess.Client.OracleCommand command)
            {
                DocAllocationService allocationService = new DocAllocationService();
                allocationService.UpdateRegularSuspenseAmount(model, SuspenseAmount, command,false);
            };
            oTranHandler.ExecuteTransaction(objTransaction);

            return new PostingServiceILAS().GetAfterPostData(model,"Suspense Amount Updated");
        }
        /// <summary>
        /// Mirrors UpdateSuspenseAmt but calls the top-up variant. It returns the same "Suspense
        /// Amount Updated" message.
        /// </summary>
        public DocAfterPostDataModel UpdateTopupSuspenseAmount(DocumentHeaderModelILAS model, double topUpSuspenseAmount)
        {
            TransactionHandler oTranHandler = new TransactionHandler();
            TransactionHandler.TransactionBody objTransaction = delegate (Oracle.ManagedDataAccess.Client.OracleCommand command)
            {
                DocAllocationService allocationService = new DocAllocationService();
                allocationService.UpdateTopUpSuspenseAmount(model, topUpSuspenseAmount, command, false);
            };
            oTranHandler.ExecuteTransaction(objTransaction);

            return new PostingServiceILAS().GetAfterPostData(model,"Suspense Amount Updated");
        }
        /// <summary>
        /// AccountingType "WA" runs with accounting and any other value runs without it. BasedOn
        /// "DD" clears BasedOnUpToDate and any other value keeps it true. Simulator runs first
        /// check for pending fund-change or cancellation alterations and use CurrentDueDate as
        /// given. Other runs skip that check and replace the due date with GetFreezedPeriodDate for
        /// the model's org, branch and application before RunMonthlyProcess.
        /// </summary>
        public DocAfterPostDataModel RunAllocationProcess(DocumentHeaderModelILAS model, string CurrentDueDate, string AccountingType = "WA",string BasedOn="UD",bool FromSimulator = false)
        {
            DocAllocationService allocationService = new DocAllocationService();
            allocationService.FromUnitSimulator = FromSimulator;
            allocationService.RunProcessWithAcounting = false;
            allocationService.BasedOnUpToDate = true;
            if (AccountingType == "WA")
                allocationService.RunProcessWithAcounting = true;
            if (BasedOn == "DD")
                allocationService.BasedOnUpToDate = false;
            if (FromSimulator)
                CheckForUnProcessedAlterations(model,null);
            if (!FromSimulator)
                CurrentDueDate = DocHeaderUtilityILAS.GetFreezedPeriodDate(model.OrgId,model.BranchId, Convert.ToInt32(model.ApplicationId), CurrentDueDate, null);
            allocationService.RunMonthlyProcess(model, CurrentDueDate);

            return new PostingServiceILAS().GetAfterPostData(model, "Unit Allocation Processed Successfully");
        }
        /// <summary>
        /// Adding Check for fund alteration and Cancellation Alteration to check of there is any pending alteration 
        /// for Fund and Cancellation, If Exists, so stop further allocation.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="command"></param>
        public void CheckForUnProcessedAlterations(DocumentHeaderModelILAS doc, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            // Finds posted type 'P' alterations of fund-change or cancellation type that have a
            // reference key, are not revised, have not been day-end processed, and still have fund
            // rows with a null or 'N' ALLOCATION_TAG. It throws on the first one found. The
            // command may be null, as in RunAllocationProcess, and is passed straight to
            // DB.ExecuteQuery.
            System.Text.StringBuilder lsSQLBuilder = new System.Text.StringBuilder("");
            lsSQLBuilder.Append("SELECT a.*, f.CLIENT_DESC ");
            lsSQLBuilder.Append(" ,to_char(ALTERATION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') ALTERATION_DATE_FORMATTED ");
            lsSQLBuilder.Append(" ,to_char(CANCELLATION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') CANCELLATION_DATE_FORMATTED ");
            lsSQLBuilder.Append(" ,DESCRIPTION ALTERATION_DESCRIPTION");
            lsSQLBuilder.Append(" from IL_DOC_HEADER_T a ");
            lsSQLBuilder.Append("	left join GLAS_CLIENT_SETUP_T f on (a.ORG_ID = f.ORG_ID and a.CLIENT_CODE = f.CLIENT_CODE)  ");
            lsSQLBuilder.Append("	left join GLAS_ALTERATION_TYPE_SETUP_T alt on (a.ORG_ID = alt.ORG_ID and a.APPLICATION_ID = alt.APPLICATION_ID and a.ALTERATION_TYPE = alt.ALTERATION_TYPE)  ");
            // TK_ILL_DOC_FUNDS is comma-joined. GetRelationWhere supplies the conditions linking
            // it to the header, so this line must stay directly after the WHERE keyword.
            lsSQLBuilder.Append(" , TK_ILL_DOC_FUNDS b where ");
            lsSQLBuilder.Append(DocHeaderUtilityILAS.GetRelationWhere("a", "b"));
            lsSQLBuilder.Append(" and a.DOCUMENT_TYPE='P' and a.ALTERATION_TYPE in ('");
            lsSQLBuilder.Append(ProjectGlobalValues.ALTERATION_TYPE_FUND_CHANGE);
            lsSQLBuilder.Append("','");
            lsSQLBuilder.Append(ProjectGlobalValues.ALTERATION_TYPE_CANCELLATION);
            lsSQLBuilder.Append("') and ").Append(DBSyntax.NVL).Append("(b.ALLOCATION_TAG,'N')='N' ");
            lsSQLBuilder.Append(" and ").Append(DBSyntax.NVL).Append("(a.POSTING_TAG,'N')='Y' ");
            lsSQLBuilder.Append(" and a.DOC_REFERENCE_KEY IS NOT NULL ");
            lsSQLBuilder.Append(" AND a.REVISED_TAG IS NULL  ");
            lsSQLBuilder.Append(" and ").Append(DBSyntax.NVL).Append("(a.DAY_END_PROCESS_TAG,'N')='N'  ");
            // The document's own key condition limits the check to that document while ignoring
            // issue count and endorsement. Only the lowercase word "where" is replaced with " and
            // ".
            lsSQLBuilder.Append(doc.GetWhereCondWihoutIssueCountAndEndorsementWithAlias("a").Replace("where", " and "));
            // Because rows are sorted by year and numeric document number, the oldest pending
            // alteration decides which of the two messages is thrown.
            lsSQLBuilder.Append("  order by a.DOCUMENT_YEAR,to_number(a.DOCUMENT_NO) ");
            DataTable ldtbDetail = DB.ExecuteQuery(lsSQLBuilder.ToString(), command);
            foreach (DataRow ldrAlteration in ldtbDetail.Rows)
            {
                DocumentHeaderModelILAS oAlterationHeader = new DocumentHeaderModelILAS();
                // FillHeader loads the row into a fresh header so its IsAlterationType flags can
                // be read. Any matching row throws, so the loop never finishes with a pending
                // alteration left unreported.
                oAlterationHeader = DocHeaderUtilityILAS.FillHeader(ldrAlteration, oAlterationHeader, null);
                if (oAlterationHeader.IsAlterationTypeFundChange)
                   throw new CustomException("Un-Processed Fund Change Alteration found, Please Run Day End First");
                if (oAlterationHeader.IsAlterationTypeCancellation)
                    throw new CustomException("Un-Processed Cancellation Alteration found, Please Run Day End First");
            }  
        }
        /// <summary>
        /// Reverses the allocation identified by AllocationId and SubSerialNo. Accounting is on
        /// only when AccountingType is "WA".
        /// </summary>
        public DocAfterPostDataModel RunReversalProcess(DocumentHeaderModelILAS model,int AllocationId, int SubSerialNo, string AccountingType="WA")
        {
            DocAllocationService allocationService = new DocAllocationService();
            if (AccountingType == "WA")
                allocationService.RunProcessWithAcounting = true;
            else
                allocationService.RunProcessWithAcounting = false;
            allocationService.RunMonthlyProcessReversal(model, AllocationId, SubSerialNo);

            return new PostingServiceILAS().GetAfterPostData(model, "Unit Allocation Reversal Processed Successfully");
        }
        /// <summary>
        /// Delegates to DocAllocationService.RefreshAllocationData. The returned message reports
        /// the allocation as deleted.
        /// </summary>
        public DocAfterPostDataModel RefreshAllocationData(DocumentHeaderModelILAS model)
        {
            DocAllocationService allocationService = new DocAllocationService();
            allocationService.RefreshAllocationData(model);

            return new PostingServiceILAS().GetAfterPostData(model, "Unit Allocation Deleted Successfully");
        }

        /// <summary>
        /// ClearCache is called on the new service before RunAllocationOnExisting, which gets false
        /// as its last argument. The simulator flag is copied over first so the run can tell where
        /// it was started from.
        /// </summary>
        public DocAfterPostDataModel RunAllocationOnExisting(DocumentHeaderModelILAS model,string CurrentDueDate,bool FromUnitSimulator=false)
        {
            DocAllocationService allocationService = new DocAllocationService();
            allocationService.FromUnitSimulator = FromUnitSimulator;
            allocationService.ClearCache();
            allocationService.RunAllocationOnExisting(model, CurrentDueDate, false);

            return new PostingServiceILAS().GetAfterPostData(model, "Unit Allocation Processed Successfully");
        }
        public DataTable GetSavedFunds(DocumentHeaderModelILAS model)
        {

            // FUND_SHARE_OLD falls back to the current FUND_SHARE when no old share is saved;
            // every other listed column falls back to 0.
            String[] columnNames = { "FUND_SHARE_OLD", "NO_OF_UNITS", "NO_OF_UNITS_OLD", "NO_OF_UNITS_NEW","NO_OF_UNITS_DIFF", "CASH_VALUE", "CASH_VALUE_OLD", "CASH_VALUE_NEW", "CASH_VALUE_DIFF", "FUND_SHARE_DIFF","FUND_SHARE_NEW", "BID_PRICE" };
            System.Text.StringBuilder lsSQL = new System.Text.StringBuilder(" select  ");
            lsSQL.Append(" a.FUND_CODE,a.FUND_DESC, c.FUND_SHARE, c.FUND_SHARE_MAX,").Append(DBSyntax.NVL).Append("(c.DEFAULT_TAG,'N') DEFAULT_TAG, b.SERIAL_NO  ");
            //Loop on all Column Requred for display
            foreach (string column in columnNames)
            {
                if (column == "FUND_SHARE_OLD")
                    lsSQL.Append(" ,").Append(DBSyntax.NVL).Append("(b.").Append(column).Append(", b.FUND_SHARE) ").Append(column).Append("  ");
                else     
                    lsSQL.Append(" ,").Append(DBSyntax.NVL).Append("(b.").Append(column).Append(", 0) ").Append(column).Append("  ");
            }
            lsSQL.Append(" from FUND_SETUP_T a  ");
            // The document's key parameters sit inside the ON clause of the left join. Funds
            // configured for the sub-product therefore appear even when this document has no saved
            // fund row, and show the NVL defaults.
            lsSQL.Append(" left outer join TK_ILL_DOC_FUNDS b on (a.ORG_ID = b.ORG_ID and a.FUND_CODE=b.FUND_CODE ").Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "b").Replace("where"," and ")).Append(")  ");
            // The inner join keeps only funds set up for the model's main and sub product. Funds
            // with no saved row have a null SERIAL_NO, which Oracle sorts last in ascending order.
            lsSQL.Append(" inner join GLAS_SUB_PRODUCT_FUND_T c on (a.ORG_ID = c.ORG_ID and a.FUND_CODE = c.FUND_CODE) and c.MAIN_PRODUCT_CODE='").Append(model.MainProductCode).Append("' and c.SUB_PRODUCT_CODE='").Append(model.SubProductCode).Append("' order by b.SERIAL_NO ");

            DataTable ldtbData = DB.ExecuteQuery(lsSQL.ToString(), model.GetWhereParams);
            DataTable ldtbDataFromFundSummary = new WelneLix.Services.Reports.ReportsService
                            ().GetReportFundWiseSummary(model, 0, null, null, null);
            // Columns added by name alone are string-typed, so every merged value, including
            // numbers, is stored as text.
            DataTable ldtbMerged = new DataTable();
            //Create Columns
            ldtbMerged.Columns.Add("FUND_CODE");
            ldtbMerged.Columns.Add("FUND_DESC");
            ldtbMerged.Columns.Add("FUND_SHARE");
            ldtbMerged.Columns.Add("DEFAULT_TAG");
            ldtbMerged.Columns.Add("FUND_SHARE_MAX");
            ldtbMerged.Columns.Add("SERIAL_NO");
            foreach (string column in columnNames)
                ldtbMerged.Columns.Add(column);
            // Loop and Create Merged Set
            foreach(DataRow ldrSaved in ldtbData.Rows)
            {
                DataRow ldrMerged = ldtbMerged.NewRow();
                ldrMerged["FUND_CODE"]= ldrSaved["FUND_CODE"];
                ldrMerged["FUND_DESC"] = ldrSaved["FUND_DESC"];
                ldrMerged["FUND_SHARE"] = ldrSaved["FUND_SHARE"];
                ldrMerged["DEFAULT_TAG"] = ldrSaved["DEFAULT_TAG"];
                ldrMerged["FUND_SHARE_MAX"] = ldrSaved["FUND_SHARE_MAX"];
                ldrMerged["SERIAL_NO"] = ldrSaved["SERIAL_NO"];
                foreach (string column in columnNames)
                    ldrMerged[column] = ldrSaved[column];
                ldtbMerged.Rows.Add(ldrMerged);
                
            }
            // Overlays live values from the fund-wise summary report onto each saved fund with the
            // same FUND_CODE. Funds missing from the summary keep their saved or defaulted values.
            // If a fund appears twice in the summary, the last matching row wins.
            foreach(DataRow ldrMerged in ldtbMerged.Rows)
            {
                foreach (DataRow ldrSummary  in ldtbDataFromFundSummary.Rows)
                {
                    if(ldrMerged["FUND_CODE"].ToString()==ldrSummary["FUND_CODE"].ToString())
                    {
                        ldrMerged["CASH_VALUE"] = ldrSummary["CURRENT_CASH_VALUE"];
                        ldrMerged["NO_OF_UNITS"] = ldrSummary["REGULAR_UNITS"];
                        ldrMerged["BID_PRICE"] = ldrSummary["CURRENT_BID_PRICE"];
                    }
                }
            }
            return ldtbMerged;
            

        }
        /// <summary>
        /// Reads this document's saved fund rows for endorsement 0 only, returning NO_OF_UNITS_DIFF
        /// under the alias NIV. A null FUND_SHARE is returned as 0.
        /// </summary>
        public DataTable GetSavedUnitNAVAdjustments(DocumentHeaderModelILAS model)
        {
            System.Text.StringBuilder lsSQLBuilder = new System.Text.StringBuilder("SELECT a.FUND_CODE, nvl(a.FUND_SHARE, 0) FUND_SHARE, b.FUND_DESC, a.NO_OF_UNITS_DIFF NIV ");
            lsSQLBuilder.Append(" FROM TK_ILL_DOC_FUNDS a, FUND_SETUP_T b ");
            lsSQLBuilder.Append(" WHERE a.ORG_ID = ").Append(model.OrgId); 
            lsSQLBuilder.Append(" AND a.BRANCH_ID  = ").Append(model.BranchId); 
            lsSQLBuilder.Append(" AND a.MAIN_PRODUCT_CODE  = ").Append(model.MainProductCode); 
            lsSQLBuilder.Append(" AND a.SUB_PRODUCT_CODE = ").Append(model.SubProductCode); 
            lsSQLBuilder.Append(" AND a.TAKAFUL_TYPE  = '").Append(EscapeSqlLiteral(Convert.ToString(model.InsuType)));
            lsSQLBuilder.Append("' AND a.DOCUMENT_TYPE  = '").Append(EscapeSqlLiteral(Convert.ToString(model.DocType)));
            lsSQLBuilder.Append("' AND a.DOCUMENT_NO  = '").Append(EscapeSqlLiteral(Convert.ToString(model.DocNo)));
            lsSQLBuilder.Append("' AND a.RECORD_TYPE = '").Append(EscapeSqlLiteral(Convert.ToString(model.RecordType)));
            lsSQLBuilder.Append("' AND a.DOCUMENT_YEAR = '").Append(EscapeSqlLiteral(Convert.ToString(model.Year)));
            lsSQLBuilder.Append("' AND a.ISSUE_COUNT = ").Append(model.IssueCount);
            lsSQLBuilder.Append(" AND a.ENDORSEMENT_NO = 0 AND a.APPLICATION_ID = ").Append(model.ApplicationId);
            lsSQLBuilder.Append(" AND a.ORG_ID = b.ORG_ID AND a.FUND_CODE = b.FUND_CODE order by b.FUND_CODE  ");
            return DB.ExecuteQuery(lsSQLBuilder.ToString(), model.GetWhereParams);

        }

        /// <summary>
        /// Returns every log row matching the document's GetWhereCond text, in SERIAL_NO order.
        /// </summary>
        public DataTable GetBankRepresentativeHistory(DocumentHeaderModelILAS model)
        {
            System.Text.StringBuilder lsSQLBuilder = new System.Text.StringBuilder("SELECT * FROM IL_BANK_REP_LOGS_T ")
                        .Append(model.GetWhereCond).Append(" ORDER BY SERIAL_NO");
            return DB.ExecuteQuery(lsSQLBuilder.ToString());
        }

        /// <summary>
        /// Because rows are sorted by INSTALLMENT_NO descending, row 0 is the highest-numbered
        /// installment that is posted and has a post date. Its date is returned as DD_MM_YYYY text;
        /// null is returned when there is none.
        /// </summary>
        public string GetLastInstallmentPostingDate(DocumentHeaderModelILAS model)
        {
            string result = null;
            string lsSQL = new System.Text.StringBuilder("select to_char(POST_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') from IL_DOC_INSTALLMENTS_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" and ").Append(DBSyntax.NVL).Append("(POSTING_TAG,'N')='Y' and POST_DATE is not null order by INSTALLMENT_NO desc ").ToString();
            DataTable ldtbData = DB.ExecuteQuery(lsSQL, model.GetWhereParams);
            if (ldtbData.Rows.Count > 0)
            {
                return ldtbData.Rows[0][0].ToString();
            }
            return result;
        }

    }
}
