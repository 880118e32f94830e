/*
 * Runs the underwriting workflow for policy documents held in Oracle. It builds the underwriting
 * lookup query and opens a numbered underwriting process row when a document is submitted. It then
 * records what the underwriter does on that process: approve, reject, return, risk profile,
 * comments, requirements, riders and loadings. Public entry points wrap their work in a
 * TransactionHandler body, and the helpers take that body's OracleCommand so their writes join the
 * caller's transaction. Requirement changes flow from parent rows in IL_DOC_MED_DTL_UNDWT_T to
 * child and history rows, and most of them end in UpdateDocStatus recomputing the document status.
 * Sysdate values are cached per instance, and InsertHeader serialises process-id allocation with a
 * static lock plus an Oracle table lock.
 */
namespace FenleRex.WelneLix.Services.ILAS
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Data;
    using Oracle.ManagedDataAccess.Client;
    using FenleRex.DordaTia.Utils;
    using FenleRex.WelneLix.Services.GLAS;
    using FenleRex.BelvaVia.Utils;
    using Models;
    using Models.GLAS;
    using FenleRex.WelneLix.Models.ILAS;
    using System.Text;
    using FenleRex.WelneLix.CalvoVio;
    using static FenleRex.WelneLix.CalvoVio.ProjectGlobalValues;
    using System.Diagnostics;
    using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

    /// <summary>
    /// The only per-instance state is the pair of sysdate caches. Once they are filled they are
    /// never cleared, so a long-lived instance keeps returning the first date it read from the
    /// database.
    /// </summary>
    public class UnderwritingEntryNewService
    {
        public UnderwritingEntryNewService()
        {
        }
        /// <summary>
        /// Cached date part of the database sysdate string: the text before the first space of
        /// whatever DBSyntax.GetSysdate returns. Null means it has not been read yet.
        /// </summary>
        string _Sysdate = null;

        /// <summary>
        /// Only the first call queries through the given command. Later calls return the cached
        /// text and ignore their command argument, even if it belongs to a different transaction.
        /// </summary>
        public string GetSysdate(OracleCommand command)
        {
            if (_Sysdate == null)
                _Sysdate = DBSyntax.GetSysdate(command).Split(' ')[0];
            return _Sysdate;
        }
        /// <summary>
        /// Nullable so that "not read yet" differs from any real date. Requirement, child and
        /// history inserts use it for CREATION_DATE, so every row written through one instance
        /// carries the same timestamp.
        /// </summary>
        DateTime? _SysdateObject = null;

        /// <summary>
        /// Same caching rule as GetSysdate: the database is read once per instance and the stored
        /// DateTime is returned from then on.
        /// </summary>
        public DateTime GetSysdateObject(OracleCommand command)
        {
            if (!_SysdateObject.HasValue)
                _SysdateObject = DBSyntax.GetSysdateObject(command);
            return _SysdateObject.Value;
        }


        #region  lookup

        /// <summary>
        /// Builds one SELECT over the underwriting header (und), the document header (a) and the
        /// sub-product setup (b). Each group of ANSI left joins hangs off the table named just
        /// before its comma. The links und-to-a and a-to-b are written as equalities in the WHERE
        /// clause, so they behave as inner joins. Mandatory filters are always added. Optional
        /// filters are added only when their model value is non-zero or non-empty.
        /// </summary>
        public static string GetLookUpQuery(CommonParamsDataModel model, bool IsFromAgentView = false)
        {
            StringBuilder tableInfo = new StringBuilder("IL_DOC_HEADER_UNDWT_T und  ");
            // Left joins keep underwriting rows even when the process type, status, decision or
            // top-up request has no matching setup row; the description columns then come back
            // null.
            tableInfo.Append(" left outer join IL_UNDWT_PROCESS_TYPE_SETUP_T process_type on (process_type.ORG_ID = und.ORG_ID and process_type.PROCESS_TYPE_ID = und.PROCESS_TYPE_ID) ");
            tableInfo.Append(" left outer join IL_DOC_STATUS_SETUP_T c on (und.ORG_ID = c.ORG_ID and und.UNDWT_STATUS = c.STATUS_CODE) ");
            tableInfo.Append(" left outer join IL_DECISION_SETUP_T d on (und.ORG_ID = d.ORG_ID and und.UNDWT_DECISION = d.DECISION_CODE) ");
            tableInfo.Append(" left outer join IL_TOPUP_REQUEST_T tp on (und.ORG_ID = tp.ORG_ID AND und.PROCESS_ID_REF = tp.TOP_UP_ID) ");

            // Comma join. The und-to-a match on DOC_REFERENCE_KEY appears later in the WHERE
            // clause, so an underwriting row without its document header is dropped.
            tableInfo.Append(" , IL_DOC_HEADER_T a ");
            tableInfo.Append(" LEFT OUTER JOIN AM_PARTNER_BRANCHES_T PB ON (a.ORG_ID = PB.ORG_ID AND a.PARTNER_ID = PB.PARTNER_ID AND a.PARTNER_BRANCH_ID = PB.PARTNER_BRANCH_ID) ");
            tableInfo.Append(" left outer join GLAS_CLIENT_SETUP_T f on (a.ORG_ID = f.ORG_ID and a.CLIENT_CODE = f.CLIENT_CODE) ");
            tableInfo.Append(" left outer join GLAS_ALTERATION_TYPE_SETUP_T T on (T.ORG_ID=a.ORG_ID and t.ALTERATION_TYPE=a.ALTERATION_TYPE and t.APPLICATION_ID = a.APPLICATION_ID) ");
            tableInfo.Append(" left outer join NON_FINANCIAL_ACTIVITY_T fin on (fin.ORG_ID=a.ORG_ID and fin.ACTIVITY_CODE=a.NON_FINANCIAL_ACTIVITY) ");
            tableInfo.Append(" left outer join NON_FINANCIAL_SUB_ACTIVITY_T sub on (sub.ORG_ID=a.ORG_ID and sub.SUB_ACTIVITY_CODE=a.NON_FINANCIAL_SUB_ACTIVITY) ");
            tableInfo.Append(" left outer join AM_AGENT_T agent on (agent.ORG_ID=a.ORG_ID and agent.AGENT_ID=a.AGENT_ID) ");
            // The sub-product is matched to the document in the WHERE clause on org, application
            // and sub-product code.
            tableInfo.Append(" , GLAS_SUB_PRODUCT_SETUP_T b");
            // Looks up the MAIN PRODUCT parameter header for b's org and application. The detail
            // join below picks the row whose ABBREVIATION equals the main product code rendered by
            // to_char, because ABBREVIATION is compared as text.
            tableInfo.Append(" left outer join GEN_PARAM_SETUPHD_T gen_paramhd on gen_paramhd.ORG_ID=b.ORG_ID AND gen_paramhd.APPLICATION_ID=b.APPLICATION_ID and gen_paramhd.SETUP_NAME='MAIN PRODUCT' ");
            tableInfo.Append(" left outer join GEN_PARAM_SETUP_DTL_T gen_paramdtl on gen_paramhd.ORG_ID= gen_paramdtl.ORG_ID and  gen_paramhd.SETUP_ID=gen_paramdtl.SETUP_ID AND gen_paramhd.APPLICATION_ID=gen_paramdtl.APPLICATION_ID and gen_paramdtl.ABBREVIATION= to_char(b.MAIN_PRODUCT_CODE) ");

            // The base condition ties a to b. Every later fragment starts with " and", so the
            // order of appends does not matter.
            StringBuilder whereClause = new StringBuilder("where a.ORG_ID=b.ORG_ID and a.APPLICATION_ID = b.APPLICATION_ID and  a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE ");
            // String values go through EscapeLiteral, which doubles single quotes so a value like
            // ab'c becomes 'ab''c' inside the literal.
            whereClause.Append(" and a.ORG_ID='").Append(EscapeLiteral(model.OrgId)).Append("' ");
            whereClause.Append(" and a.DOCUMENT_TYPE='").Append(ProjectGlobalValues.DOC_TYPE_POLICY).Append("' ");
            whereClause.Append(" and a.BRANCH_ID='").Append(EscapeLiteral(model.BranchId)).Append("' ");
            // Restricts the lookup to RECORD_TYPE 'O' document rows.
            whereClause.Append(" and a.RECORD_TYPE= 'O' ");
            whereClause.Append(" and a.TAKAFUL_TYPE='").Append(EscapeLiteral(model.TakafulType)).Append("' ");
            whereClause.Append(" and a.APPLICATION_ID='").Append(EscapeLiteral(model.AppId)).Append("' ");
            // Requires a non-null reference key on the document and links each underwriting row to
            // its document through that key.
            whereClause.Append(" and a.DOC_REFERENCE_KEY is not null and und.DOC_REFERENCE_KEY = a.DOC_REFERENCE_KEY ");

            // Zero means "no filter" for every numeric criterion. A main product code of 0
            // therefore lists all main products.
            if (model.MainProductCode != 0)
                whereClause.Append(" and a.MAIN_PRODUCT_CODE='").Append(model.MainProductCode).Append("' ");
            if (!string.IsNullOrEmpty(model.BaseDocNumber))
                whereClause.Append(" and a.BASE_DOC_NO='").Append(model.BaseDocNumber.Replace("'", "''")).Append("' ");
            // The reference number becomes a substring match, '%' + value + '%'. It is skipped
            // entirely when the call comes from decision update, so that path is filtered by the
            // other criteria only.
            if (!string.IsNullOrEmpty(model.RefNo) && !model.IsFromDecisionUpdate)
                whereClause.Append(" and a.DOC_REFERENCE_NO like '%").Append(model.RefNo.Replace("'", "''")).Append("%' ");
            // Name1 is matched against CLIENT_CODE after trimming spaces, so the caller must pass
            // the client code here, not a display name.
            if (!string.IsNullOrEmpty(model.Name1))
                whereClause.Append(" and a.CLIENT_CODE='").Append(model.Name1.Trim().Replace("'", "''")).Append("' ");
            if (!string.IsNullOrEmpty(model.CNIC))
                whereClause.Append(" and a.CNIC_NO='").Append(model.CNIC.Replace("'", "''")).Append("' ");
            // A ReferenceKey of "0" is treated the same as an empty one and adds no filter.
            if (model.ReferenceKey != "0" && !string.IsNullOrEmpty(model.ReferenceKey))
                whereClause.Append(" and a.DOC_REFERENCE_KEY='").Append(EscapeLiteral(model.ReferenceKey)).Append("' ");
            if (model.ChannelId != 0)
                whereClause.Append(" and a.CHANNEL_ID='").Append(EscapeLiteral(model.ChannelId)).Append("' ");
            if (model.ModelId != 0)
                whereClause.Append(" and a.MODEL_ID='").Append(EscapeLiteral(model.ModelId)).Append("' ");
            if (model.PartnerId != 0)
                whereClause.Append(" and a.PARTNER_ID='").Append(EscapeLiteral(model.PartnerId)).Append("' ");
            if (model.PartnerBranchId != 0)
                whereClause.Append(" and a.PARTNER_BRANCH_ID='").Append(EscapeLiteral(model.PartnerBranchId)).Append("' ");
            // AgentId may be a comma-separated list. Each entry is trimmed of spaces and then of
            // surrounding single quotes before being re-quoted. For example, " 'A1', B2" becomes
            // in ('A1','B2'). An AgentId of "0" adds no filter.
            if (!string.IsNullOrEmpty(model.AgentId) && model.AgentId != "0")
                whereClause.Append(" and a.AGENT_ID in (").Append(string.Join(",", model.AgentId.Split(',')
                    .Select(agent => "'" + EscapeLiteral(agent.Trim().Trim('\'')) + "'"))).Append(") ");
            // Agent view narrows the result to underwriting rows whose status is the requirement
            // status.
            if (model.IsFromAgentView)
                whereClause.Append(" and und.UNDWT_STATUS='").Append(ProjectGlobalValues.DOC_STATUS_REQUIREMENT).Append("' ");


            // The column list comes from GetProposalLookUpColumns(true), so the result schema
            // follows that helper. The assembled text is "select <columns> from <tables> <where>".
            StringBuilder selectClause = new StringBuilder(string.Join(",", DocHeaderUtilityILAS.GetProposalLookUpColumns(true)));
            return new StringBuilder("select ").Append(selectClause.ToString()).Append(" from ").Append(tableInfo.ToString()).Append(" ").Append(whereClause.ToString()).ToString();
        }

        /// <summary>
        /// Runs the lookup with no command argument, so it is not part of any TransactionHandler
        /// body.
        /// </summary>
        public DataTable GetLookUp(CommonParamsDataModel model)
        {
            return DB.ExecuteQuery(GetLookUpQuery(model));
        }

        /// <summary>
        /// Convert.ToString maps a null object to an empty string, so null input gives an empty
        /// literal. Any single quote is doubled to fit inside a quoted SQL literal.
        /// </summary>
        private static string EscapeLiteral(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }


        #endregion

        #region ACTIONS ON Validation and Authorisation

        /// <summary>
        /// Runs two separate transactions. The first writes the alteration type and alteration date
        /// onto IL_DOC_HEADER_T and commits. The second validates the alteration, opens an
        /// underwriting process through InsertHeader and marks the document as submitted. Because
        /// they are separate, a validation failure in the second does not roll back the first
        /// update. The status checks for reinstatement and PMD release run before either
        /// transaction.
        /// </summary>
        public void SubmitToUnderwriterReInstatement(PostingDataModel model)
        {
            TransactionHandler trans = new TransactionHandler();
            CommonParamsDataModelForPost record = model.ParamsPost;
            // Maps posted parameters to key fields. Here SubProductCode comes from p12,
            // ApplicationId from p11 and RefNo from p13, which differs from the p-mapping used by
            // the approve, return and reject methods.
            DocumentHeaderModelILAS doc = new DocumentHeaderModelILAS()
            {
                OrgId = Convert.ToInt32(record.o),

                BranchId = Convert.ToInt32(record.p2),
                MainProductCode = Convert.ToInt32(record.p3),
                SubProductCode = Convert.ToInt32(record.p12),
                InsuType = record.p4,
                DocType = record.p5,
                DocNo = record.p6,
                RecordType = record.p7,
                Year = record.p8,
                IssueCount = record.p9,
                EndorsementNo = record.p10,
                ApplicationId = record.p11,
                RefNo = record.p13,
            };
            // The hand-built object only supplies ReferenceKey, RecordType and DocType. From here
            // on, doc is the record loaded by GetDocObj.
            doc = DocHeaderUtilityILAS.GetDocObj(doc.ReferenceKey, doc.RecordType, doc.DocType);
            // The issue-count-one version of the document is used only for the status checks just
            // below.
            DocumentHeaderModelILAS finalDoc = doc.GetDocOnIssueCountOne();

            {
                // Check for Valid Status For Alteration
                if (record.p18 == ProjectGlobalValues.ALTERATION_TYPE_REINSTATEMENT)
                    DocHeaderUtilityILAS.CheckForValidStatuForReinstatement(finalDoc);
                if (record.p18 == ProjectGlobalValues.ALTERATION_TYPE_PMD_RELEASE)
                    DocHeaderUtilityILAS.CheckForValidStatuForPMDRelease(finalDoc);
            }

            // Update Alteration Date in Document
            TransactionHandler.TransactionBody body = command =>
            {
                // An empty alteration type is rejected inside the first transaction, before the
                // header is written.
                if (String.IsNullOrEmpty(record.p18))
                    throw new CustomException("Please Select Alteration Type");
                // Asks GetFreezedPeriodDate for the date to post against, starting from today's
                // date as dd/MM/yyyy. The result is written back through to_date with the
                // DD_MM_YYYY format, so the returned string must follow that layout.
                string LastPostedDate = DocHeaderUtilityILAS.GetFreezedPeriodDate(doc.OrgId,
                    doc.BranchId, Convert.ToInt32(doc.ApplicationId), DateTime.Now.ToString("dd/MM/yyyy"), command);
                StringBuilder query = new StringBuilder("update IL_DOC_HEADER_T set ");
                query.Append(" ALTERATION_TYPE='").Append(EscapeLiteral(record.p18)).Append("' ");
                query.Append(" ,ALTERATION_ISSUE_DATE= to_date('").Append(LastPostedDate).Append("','").Append(DateFormats.DD_MM_YYYY).Append("') ");
                query.Append(DB.GetWhereFromParam(doc.GetWhereParams));
                DB.ExecuteDML(query.ToString(), doc.GetWhereParams);
            };
            trans.ExecuteTransaction(body);

            TransactionHandler.TransactionBody body1 = command =>
                {
                    // For reinstatement or PMD release, any pending contribution above zero stops
                    // the submission with a type-specific message. Financial alterations instead
                    // go through the ordered checks in the else branch.
                    if (record.p18 == ProjectGlobalValues.ALTERATION_TYPE_REINSTATEMENT ||
                        record.p18 == ProjectGlobalValues.ALTERATION_TYPE_PMD_RELEASE)
                    {
                        // Payment Check 
                        CancellationChargeableDataModel model2 =
                            DocHeaderUtilityILAS.GetReinstatementPaymentInfo(doc, command);
                        if (model2.TotalPendingContributionNew > 0 && record.p18 ==
                            ProjectGlobalValues.ALTERATION_TYPE_REINSTATEMENT)
                        {
                            throw new CustomException("Not Enough Suspense Amount to do Re-Instatement");
                        }

                        if (model2.TotalPendingContributionNew > 0 && record.p18 ==
                            ProjectGlobalValues.ALTERATION_TYPE_PMD_RELEASE)
                        {
                            throw new CustomException("Not Enough Suspense Amount to do Policy Release");
                        }
                    }
                    else
                    {
                        // financial Alteration
                        if (!DocHeaderUtilityILAS.IsFinancialAlteration(doc, command) &&
                            string.IsNullOrEmpty(record.p19))
                            throw new CustomException("Non Financial Sub Activity Not Selected");
                        if (!DocHeaderUtilityILAS.IsUnderwritingDocument(doc, command))
                            throw new CustomException("Underwriting not allowed for this type of document");
                        if (!DocHeaderUtilityILAS.IsFinancialChangeFound(doc, command))
                            throw new CustomException("No Financial Change Found, Unable to Submit");
                        if (DocHeaderUtilityILAS.IsReviseIllustrationRequired(doc, command) &&
                            (doc.IllustrationRevisedTag == "N" || string.IsNullOrEmpty(doc.IllustrationRevisedTag)))
                            throw new CustomException("Please Revise Illustration, Unable to Submit");

                        DocHeaderUtilityILAS.ValidateFinancialAlteration(doc, command);
                    }

                    // The alteration date check applies to every alteration type, after the
                    // type-specific checks.
                    DocHeaderUtilityILAS.CheckForAlterationDate(doc, command);

                    model.PostingDocILAS = doc;
                    // Chooses the process type. Reinstatement keeps PROCESS_REINSTATEMENT. PMD
                    // release fails the first test and is then set to PROCESS_HOLD_RELEASE by the
                    // second. Any other type becomes PROCESS_FINANCIAL_ALTERATION. The test reads
                    // doc.AlterationType from the object loaded before the first transaction.
                    int ProcessTypeId = ProjectGlobalValues.PROCESS_REINSTATEMENT;
                    if (doc.AlterationType !=
                        ProjectGlobalValues.ALTERATION_TYPE_REINSTATEMENT &&
                        doc.AlterationType != ProjectGlobalValues.ALTERATION_TYPE_PMD_RELEASE)
                        ProcessTypeId =
                            ProjectGlobalValues
                                .PROCESS_FINANCIAL_ALTERATION;
                    if (doc.AlterationType == ProjectGlobalValues.ALTERATION_TYPE_PMD_RELEASE)
                        ProcessTypeId =
                            ProjectGlobalValues
                                .PROCESS_HOLD_RELEASE;
                    // The endorsement number is passed as the reference process id. InsertHeader
                    // throws if an unreturned process already exists for that reference and
                    // document.
                    int ProcessId = UnderwritingEntryNewService.InsertHeader(
                        doc, Convert.ToInt32(doc.EndorsementNo), ProcessTypeId, command);
                    // Marks the document as submitted and clears any earlier return tag and
                    // approver, so the document shows as awaiting the underwriter.
                    string query1 = "update IL_DOC_HEADER_T set RETURN_TAG=null, SUBMIT_TAG='Y',PROPOSAL_APPROVED_BY=null " +
                                    DB.GetWhereFromParam(doc.GetWhereParams);
                    DB.ExecuteDML(query1, doc.GetWhereParams, command);
                };
            trans.ExecuteTransaction(body1);
        }

        /// <summary>
        /// Adds up BASIC_CONTRIBUTION_MODAL over the document's installments whose WAIVED_TAG is
        /// 'Y'. NVL treats a null tag as 'N' and turns an empty sum into 0. For example,
        /// installments of 100 waived, 200 not waived and 50 waived give 150.
        /// </summary>
        public double GetWaivedAmount(DocumentHeaderModelILAS doc,OracleCommand command)
        {
            String query = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(sum(BASIC_CONTRIBUTION_MODAL),0) from IL_DOC_INSTALLMENTS_T ")
                .Append(DB.GetWhereFromParam(doc.GetWhereParams)).Append(" and ").Append(DBSyntax.NVL).Append("(WAIVED_TAG,'N')='Y' ").ToString();
            return Convert.ToDouble( DB.ExecuteQuery(query.ToString(), doc.GetWhereParams,command).Rows[0][0].ToString());
        }

        /// <summary>
        /// Creates the next underwriting process for a document and snapshots its exclusions and
        /// conditions under that process id. The static balanceLock serialises callers inside this
        /// process. The Oracle exclusive table lock keeps other sessions from writing to
        /// IL_DOC_HEADER_UNDWT_T until the caller's transaction ends, so the max-plus-one read and
        /// the insert cannot interleave with another submission.
        /// </summary>
        public static int InsertHeader(DocumentHeaderModelILAS model, int ReferenceProcessId, int ProcessTypeId, OracleCommand command)
        {
            int seriRecordType;
            lock (balanceLock)
            {
                // Check Already Submitted
                OracleParameter[] pValues = { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("BRANCH_ID", model.BranchId), new OracleParameter("PROCESS_ID_REF", ReferenceProcessId), new OracleParameter("DOC_REFERENCE_KEY", model.ReferenceKey) };
                // A submission counts as a duplicate when a row with the same org, branch,
                // reference process and document key has RETURN_TAG null or 'N'. After
                // ReturnProposal sets RETURN_TAG to 'Y', the same document can be submitted again.
                StringBuilder query = new StringBuilder("select 'y' from IL_DOC_HEADER_UNDWT_T ")
                    .Append(DB.GetWhereFromParam(pValues)).Append(" and ").Append( DBSyntax.NVL).Append("(RETURN_TAG,'N') = 'N' ");
                DataTable dt = DB.ExecuteQuery(query.ToString(), pValues, command);
                if(dt.Rows.Count>0)
                    throw new CustomException("Already Submitted to Underwriter");

                // The sequence is scoped to org and branch only, so PROCESS_ID is unique per org
                // and branch, not per document.
                pValues = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("BRANCH_ID", model.BranchId) };
                // Reloads the document through the transaction's command, so the decision, status
                // and risk profile written into the new row reflect the current state of the
                // transaction.
                model = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, model.RecordType, model.DocType, command);
                DB.ExecuteDML("LOCK TABLE IL_DOC_HEADER_UNDWT_T IN EXCLUSIVE MODE", new OracleParameter[0], command);
                 // Takes the next process id as max plus one. With existing ids up to 41 the new
                 // id is 42, and an empty table gives NVL(null,0)+1 = 1.
                 query = new StringBuilder("select ").Append( DBSyntax.NVL).Append("(max(PROCESS_ID),0)+1 from IL_DOC_HEADER_UNDWT_T ").Append(DB.GetWhereFromParam(pValues));
                seriRecordType = Convert.ToInt32(DB.ExecuteQuery(query.ToString(), pValues, command).Rows[0][0].ToString());

                // The insert starts from the document's key parameters and adds the process
                // columns. Each parameter is named after an IL_DOC_HEADER_UNDWT_T column.
                List<OracleParameter> whereParams = model.GetWhereParams.ToList();
                whereParams.Add(new OracleParameter("PROCESS_ID", seriRecordType));
                whereParams.Add(new OracleParameter("PROCESS_ID_REF", ReferenceProcessId));
                whereParams.Add(new OracleParameter("PROCESS_TYPE_ID", ProcessTypeId));
                whereParams.Add(new OracleParameter("DOC_REFERENCE_KEY", model.ReferenceKey));
                whereParams.Add(new OracleParameter("UNDWT_DECISION", model.DecisionCode));
                whereParams.Add(new OracleParameter("UNDWT_STATUS", model.DocStatus));
                whereParams.Add(new OracleParameter("RISK_PROFILE", model.RiskProfile));
                whereParams.Add(new OracleParameter("SUBMIT_TAG", "Y"));
                whereParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                whereParams.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                DB.InsertRecord("IL_DOC_HEADER_UNDWT_T", whereParams.ToArray(), command);

                // Duplicating all Conditions + Exclusions
                query = new StringBuilder("Insert into IL_DOC_EXCL_MAP_NEW_T (ORG_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE,DOCUMENT_YEAR,ISSUE_COUNT,ENDORSEMENT_NO,APPLICATION_ID,EX_CODE,CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE,DEFAULT_TAG,NOTES,PROCESS_ID,ENDORSEMENT_TAG)");
                // Copies the document's current exclusion rows into IL_DOC_EXCL_MAP_NEW_T, tagged
                // with the new PROCESS_ID, so the underwriter works on a per-process copy. For the
                // add/remove exclusion alteration, ApproveProposal later copies these rows back
                // into IL_DOC_EXCULUSION_MAP_T.
                query.Append(" select ")
                    .Append("ORG_ID, BRANCH_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, EX_CODE,'")
                    .Append(UserGlobals.GetUserName()).Append("'," + DBSyntax.GetSysdateSyntax() + ",'").Append(UserGlobals.GetUserName()).Append("'," + DBSyntax.GetSysdateSyntax() + ",DEFAULT_TAG,NOTES,'")
                    .Append(seriRecordType).Append("',ENDORSEMENT_TAG from IL_DOC_EXCULUSION_MAP_T ")
                    .Append(model.GetWhereCond);
                DB.ExecuteDML(query.ToString(), command);


                // Same per-process snapshot for conditions: IL_DOC_CONDITIONS_MAP_T rows are
                // copied into IL_DOC_COND_MAP_NEW_T with the new PROCESS_ID.
                query = new StringBuilder("Insert into IL_DOC_COND_MAP_NEW_T (ORG_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE,DOCUMENT_YEAR,ISSUE_COUNT,ENDORSEMENT_NO,APPLICATION_ID,CN_CODE,CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE,DEFAULT_TAG,PROCESS_ID,ENDORSEMENT_TAG)");
                query.Append(" select ")
                    .Append("ORG_ID, BRANCH_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, CN_CODE,'")
                    .Append(UserGlobals.GetUserName()).Append("'," + DBSyntax.GetSysdateSyntax() + ",'").Append(UserGlobals.GetUserName()).Append("'," + DBSyntax.GetSysdateSyntax()  + ",DEFAULT_TAG,'")
                    .Append(seriRecordType).Append("',ENDORSEMENT_TAG from IL_DOC_CONDITIONS_MAP_T ")
                    .Append(model.GetWhereCond);
                DB.ExecuteDML(query.ToString(), command);
            }
            // The id is returned after the lock is released. The table lock stays held until the
            // caller's transaction commits or rolls back.
            return seriRecordType;
        }

        /// <summary>
        /// Reads the requirements mapped to a decision code and returns them as models with code,
        /// type and description filled. Because of the LEFT JOIN, a mapping row with no requirement
        /// setup yields empty strings, since DBNull.ToString returns "". The read runs inside its
        /// own transaction body.
        /// </summary>
        public List<UnderwritingMedicalRequirementsDataModel> GetMappedRequirements(int orgId, int decisionCode)
        {
            List<UnderwritingMedicalRequirementsDataModel> requirements = new List<UnderwritingMedicalRequirementsDataModel>();
            TransactionHandler trans = new TransactionHandler();

            // insert transction logics in lamda expression
            TransactionHandler.TransactionBody body = command =>
            {
                string strQuery = "select B.REQ_CODE,B.REQ_TYPE_CODE,B.DESCRIPTION from IL_DECISION_REQ_MAP_T A";
                strQuery += " LEFT JOIN GLAS_UNDWT_REQ_SETUP_T B ON A.ORG_ID=B.ORG_ID AND A.REQ_CODE=B.REQ_CODE AND A.REQ_TYPE_CODE=B.REQ_TYPE_CODE";
                strQuery = strQuery + " where A.ORG_ID='" + orgId.ToString() + "' and A.DECISION_CODE='" + decisionCode.ToString() + "' ";
                DataTable tbl = DB.ExecuteQuery(strQuery, command);
                foreach (DataRow row in tbl.Rows)
                {
                    UnderwritingMedicalRequirementsDataModel requirement = new UnderwritingMedicalRequirementsDataModel();
                    requirement.Code = row["REQ_CODE"].ToString();
                    requirement.RequirementType = row["REQ_TYPE_CODE"].ToString();
                    requirement.RequirementNotes = row["DESCRIPTION"].ToString();
                    requirements.Add(requirement);
                }
            };
            trans.ExecuteTransaction(body);
            return requirements;
        }

        /// <summary>
        /// Adds each requirement as a parent row under the given process. It then writes a history
        /// entry, expands the child detail rows and recomputes the document status. Every item
        /// receives the same ItemNo, Status 'Y', header and process ids before it is inserted.
        /// </summary>
        public void InsertRequirements(int ItemNo, string Notes, int ProcessId, UnderwritingMedicalRequirementsDataModel[] requirements, DocumentHeaderModelILAS docHeader, int ProcessTypeId, OracleCommand command)
        {
            foreach (UnderwritingMedicalRequirementsDataModel item in requirements)
            {
                item.ItemNo = ItemNo.ToString() ?? "";
                item.Status = "Y";
                item.HeaderILAS = docHeader;
                item.ProcessId = ProcessId;
                item.ProcessTypeId = ProcessTypeId;
                // The next SERIAL_NO is counted per org, branch, process, item and requirement
                // code. For example, the first A under process 7 gets 1, a second A gets 2, and
                // the first B gets 1.
                OracleParameter[] param = { new OracleParameter("ORG_ID", docHeader.OrgId), new OracleParameter("BRANCH_ID", docHeader.BranchId), new OracleParameter("PROCESS_ID", ProcessId), new OracleParameter("ITEM_NO", item.ItemNo), new OracleParameter("UW_CODE", item.Code) };
                StringBuilder query = new StringBuilder("select ").Append( DBSyntax.NVL).Append("(max(SERIAL_NO),0)+1 from IL_DOC_MED_DTL_UNDWT_T ")
                    .Append(DB.GetWhereFromParam(param));
                int serialno = Convert.ToInt32(DB.ExecuteQuery(query.ToString(),param, command).Rows[0][0].ToString());

                List<OracleParameter> record = docHeader.GetWhereParams.ToList();
                record.Add(new OracleParameter("PROCESS_ID", ProcessId));
                record.Add(new OracleParameter("ITEM_NO", item.ItemNo));
                record.Add(new OracleParameter("UW_CODE", item.Code));
                record.Add(new OracleParameter("SERIAL_NO", serialno));
                record.Add(new OracleParameter("REQ_TYPE_CODE", item.RequirementType));
                record.Add(new OracleParameter("REQUIREMENT_NOTES", item.RequirementNotes));
                record.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                // CREATION_DATE comes from the per-instance sysdate cache, so all rows written by
                // one call share one timestamp.
                record.Add(new OracleParameter("CREATION_DATE", GetSysdateObject(command)));
                DB.InsertRecord("IL_DOC_MED_DTL_UNDWT_T", record.ToArray(), command);
                // REQUIREMENT_NUMBER carries the parent's serial, so the history and child inserts
                // that follow link back to this parent row.
                item.REQUIREMENT_NUMBER = serialno.ToString() ?? "";
                InsertRequirementHistory(item, Notes, command);
                InsertChildRecords(item, command);

                // The status is recomputed after every item, so the final status reflects all
                // requirements inserted so far.
                UpdateDocStatus(item, "Status Changed From Requirement", command);
            }
        }

        /// <summary>
        /// Delegates to UnderwritingEntryService after flagging the call as coming from PMD
        /// underwriting. It passes this instance as ServiceNew and takes the process id from p13
        /// and the process type from p14.
        /// </summary>
        public string UpdateDecision(PostingDataModel model)
        {
            UnderwritingEntryService eService = new UnderwritingEntryService();
            model.FromPMDUnderwriting = true;
            model.ServiceNew = this;
            model.UnderwritingProcessId = Convert.ToInt32(model.ParamsPost.p13);
            model.UnderwritingProcessTypeId = Convert.ToInt32(model.ParamsPost.p14);
            return eService.UpdateDecision(model);
        }

        /// <summary>
        /// Reopens an approved underwriting process. It clears the approver, resets the decision to
        /// pending for reinstatement, and adds the posted requirements. All of it runs in one
        /// transaction.
        /// </summary>
        public string ChangeDecision(PostingDataModel model)
        {
            TransactionHandler trans = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                DocHeaderUtilityILAS.FillKeys(model);
                model.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;

                CommonParamsDataModelForPost record = model.ParamsPost;
                // Key fields come from p3 to p12 in this order. The process id comes from p13 and
                // the process type from p14.
                DocumentHeaderModelILAS doc = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o),
                    BranchId = Convert.ToInt32(record.p2),
                    MainProductCode = Convert.ToInt32(record.p3),
                    SubProductCode = Convert.ToInt32(record.p4),
                    InsuType = record.p5,
                    DocType = record.p6,
                    DocNo = record.p7,
                    RecordType = record.p8,
                    Year = record.p9,
                    IssueCount = record.p10,
                    EndorsementNo = record.p11,
                    ApplicationId = record.p12
                };
                model.PostingDocILAS = doc;
                int ProcessId = Convert.ToInt32(record.p13);
                int ProcessTypeId = Convert.ToInt32(record.p14);
                // Reads the document row. Rows[0] throws when nothing matches, so the document
                // must exist before a decision can be changed.
                DataTable dt = new PostingServiceILAS().GetDocData(model, command);
                int orgId = Convert.ToInt32(dt.Rows[0]["ORG_ID"].ToString());
                int branchId = Convert.ToInt32(dt.Rows[0]["BRANCH_ID"].ToString());
                string referenceNo = dt.Rows[0]["DOC_REFERENCE_NO"].ToString();
                


                // get final doc record
                DocumentHeaderModelILAS doc2 = DocHeaderUtilityILAS.GetDocObj(doc.ReferenceKey,"O",model.DOC_TYPE, command);
                // Stops the change when the document has already been converted.
                DocHeaderUtilityILAS.CheckForConverted(doc2, command);

                // cancel  PROPOSAL_APPROVED_BY flag and update modedby
                string query = new StringBuilder("update IL_DOC_HEADER_UNDWT_T set PROPOSAL_APPROVED_BY=null,LAST_UPDATED_BY='")
                    .Append(UserGlobals.GetUserName()).Append("', LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax())
                    .Append(" ").Append(doc2.GetWhereCond).ToString();

                // Clears PROPOSAL_APPROVED_BY on the underwriting rows matching the document's
                // where condition, so they no longer show as approved.
                DB.ExecuteDML(query, command);

                // Change Decision if Already Decision
                if (ProcessTypeId == ProjectGlobalValues.PROCESS_REINSTATEMENT)
                {
                    // Only reinstatement resets the document decision to pending. The value
                    // returned by ChangeDocDecision is kept on doc2.
                    ChangeDocDecisionDataModel model2 = new ChangeDocDecisionDataModel();
                    model2.doc = doc2;
                    model2.Remarks = "Status Changed After Approve";
                    model2.DecisionCode = ProjectGlobalValues.UNDWT_DECISION_PENDING;
                    model2.FromNewUnderwriting = true;
                    doc2.DecisionCode = DocHeaderUtilityILAS.ChangeDocDecision(model2, command);
                }

                // Update Non Medical Requirements
                int ItemNo = 1;
                string Notes = "";
                string Remarks = "New Requirement Added due to Decision";
                // The posted requirements are inserted under item 1 with a fixed remark.
                // InsertRequirements then recomputes the document status for each of them.
                InsertRequirements(ItemNo, Remarks, ProcessId, model.Requirements, doc2, ProcessTypeId, command);
            };
            trans.ExecuteTransaction(body);

            return "Status Updated Successfully";
        }
        /// <summary>
        /// Approves an underwriting process in one transaction. It validates the decision, stamps
        /// the approval on both headers and runs the type-specific follow-ups: top-up approval
        /// message, hold release, and exclusion and condition copy-back.
        /// </summary>
        public string ApproveProposal(PostingDataModel model)
        {
            TransactionHandler trans = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                DocHeaderUtilityILAS.FillKeys(model);
                model.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;

                CommonParamsDataModelForPost record = model.ParamsPost;
                DocumentHeaderModelILAS doc = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o),

                    BranchId = Convert.ToInt32(record.p2),
                    MainProductCode = Convert.ToInt32(record.p3),
                    SubProductCode = Convert.ToInt32(record.p4),
                    InsuType = record.p5,
                    DocType = record.p6,
                    DocNo = record.p7,
                    RecordType = record.p8,
                    Year = record.p9,
                    IssueCount = record.p10,
                    EndorsementNo = record.p11,
                    ApplicationId = record.p12
                };
                // Reads p13 as the process id, p14 as the process type, p15 as the decision code
                // and p16 as the applicant or reference number.
                model.UnderwritingProcessId = Convert.ToInt32(record.p13);
                int ProcessTypeId = Convert.ToInt32(record.p14);
                int DecisionCode = Convert.ToInt32(record.p15);
                int applicant_no = Convert.ToInt32(record.p16);
                // Approval is refused while the posted code p15 equals the requirement status.
                if(DecisionCode == ProjectGlobalValues.DOC_STATUS_REQUIREMENT)
                    throw new CustomException("Please Complete U/W Requirement");
                model.PostingDocILAS = doc;


                DocumentHeaderModelILAS header = DocHeaderUtilityILAS.GetDocObj(doc.ReferenceKey, "O",doc.DocType, command);
                // APPROVED_DATE comes from GetFreezedPeriodDate, called with today's date as
                // dd/MM/yyyy.
                string PostingDate = DocHeaderUtilityILAS.GetFreezedPeriodDate(doc.OrgId,
                    doc.BranchId, Convert.ToInt32(doc.ApplicationId), DateTime.Now.ToString("dd/MM/yyyy"), command);
                // A DocStatus of 0 on the loaded header is treated as "no decision selected".
                if(header.DocStatus == 0)
                    throw new CustomException("Decision Not Selected");
                if(ProcessTypeId == ProjectGlobalValues.PROCESS_TOP_UP_REQUEST)
                    DocHeaderUtilityILAS.CheckValidStatusForTopUpRequest(header, command);
                // p16 is passed as ProcessIdRef. For top-up requests UpdateDocHeader hands it to
                // ApproveTopUp.
                UpdateDocHeader(header, model.UnderwritingProcessId,ProcessTypeId,applicant_no, model.AfterConfirm, model.NewRequestDate, PostingDate, command);

                // The top-up message is sent after the header is updated and inside the
                // transaction, using the same command.
                if (ProcessTypeId == ProjectGlobalValues.PROCESS_TOP_UP_REQUEST)
                    DocMessagingService.SendPolicyTopUpRequestAprovalSMSAndEmail(header, command);

                // GroupPolicyHold
                if (ProcessTypeId == ProjectGlobalValues.PROCESS_HOLD_RELEASE)
                {
                    // Hold release marks the policy with POLICY_HOLD_FLAG 'R' and posts the hold
                    // row. The hold row is found by org and by p16 used as its PROCESS_ID.
                    StringBuilder sb1 = new StringBuilder("UPDATE IL_DOC_HEADER_T SET POLICY_HOLD_FLAG='R' ").Append(DB.GetWhereFromParam(doc.GetWhereParams));
                    StringBuilder sb2 = new StringBuilder("UPDATE IL_POLICY_HOLD_T SET  POST_FLAG='Y',POSTED_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append(",");
                    sb2.Append("POSTED_BY='").Append(UserGlobals.GetUserName()).Append("' WHERE  ORG_ID=").Append(record.o).Append(" AND PROCESS_ID=").Append(record.p16).Append("");
                    DB.ExecuteDML(sb2.ToString(), command);
                    DB.ExecuteDML(sb1.ToString(), command);
                }

                // For the add/remove exclusion alteration, the live exclusion and condition rows
                // are deleted first and then refilled from the per-process copies that
                // InsertHeader made, so only rows under this PROCESS_ID remain.
                if(header.AlterationType == ProjectGlobalValues.ALTERATION_TYPE_ADD_REMOVE_EXCLUSION_INFORMATION)
                {
                    DB.ExecuteDML("delete from IL_DOC_EXCULUSION_MAP_T "+header.GetWhereCond+" ", command);
                    StringBuilder sb3 = new StringBuilder("Insert into IL_DOC_EXCULUSION_MAP_T (ORG_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE,DOCUMENT_YEAR,ISSUE_COUNT,ENDORSEMENT_NO,APPLICATION_ID,EX_CODE,CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE,DEFAULT_TAG,NOTES,ENDORSEMENT_TAG)");
                    sb3.Append(" select ")
                        .Append("ORG_ID, BRANCH_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, EX_CODE,'")
                        .Append(UserGlobals.GetUserName()).Append("'," + DBSyntax.GetSysdateSyntax() +",'").Append(UserGlobals.GetUserName()).Append("'," + DBSyntax.GetSysdateSyntax() +",DEFAULT_TAG,NOTES,ENDORSEMENT_TAG")
                        .Append(" from IL_DOC_EXCL_MAP_NEW_T ").Append(header.GetWhereCond)
                        .Append(" and PROCESS_ID = ").Append(model.UnderwritingProcessId);
                    DB.ExecuteDML(sb3.ToString(), command);
                  
                    DB.ExecuteDML("delete from IL_DOC_CONDITIONS_MAP_T " + header.GetWhereCond + " ",command);
                    StringBuilder sb4 = new StringBuilder("Insert into IL_DOC_CONDITIONS_MAP_T (ORG_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE,DOCUMENT_YEAR,ISSUE_COUNT,ENDORSEMENT_NO,APPLICATION_ID,CN_CODE,CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE,DEFAULT_TAG,ENDORSEMENT_TAG)");
                    sb4.Append(" select ")
                        .Append("ORG_ID, BRANCH_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR, ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, CN_CODE,'")
                        .Append(UserGlobals.GetUserName()).Append("'," + DBSyntax.GetSysdateSyntax() + ",'").Append(UserGlobals.GetUserName()).Append("'," + DBSyntax.GetSysdateSyntax() + ",DEFAULT_TAG,ENDORSEMENT_TAG")
                        .Append(" from IL_DOC_COND_MAP_NEW_T ").Append(header.GetWhereCond)
                        .Append(" and PROCESS_ID = ").Append(model.UnderwritingProcessId);
                    DB.ExecuteDML(sb4.ToString(), command);
                }
            };
            trans.ExecuteTransaction(body);

            return "PMD Approved Successfully";
        }

        /// <summary>
        /// Rejects an underwriting process. It rejects the linked top-up request if there is one,
        /// sets REJECTED_TAG on the process row and, for underwriting documents, on the document
        /// header as well. For hold release it also marks the hold row as rejected.
        /// </summary>
        public string RejectedProposal(PostingDataModel model)
        {
            TransactionHandler trans = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                DocHeaderUtilityILAS.FillKeys(model);
                model.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;

                CommonParamsDataModelForPost record = model.ParamsPost;
                DocumentHeaderModelILAS doc = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o),

                    BranchId = Convert.ToInt32(record.p2),
                    MainProductCode = Convert.ToInt32(record.p3),
                    SubProductCode = Convert.ToInt32(record.p4),
                    InsuType = record.p5,
                    DocType = record.p6,
                    DocNo = record.p7,
                    RecordType = record.p8,
                    Year = record.p9,
                    IssueCount = record.p10,
                    EndorsementNo = record.p11,
                    ApplicationId = record.p12
                };
                model.UnderwritingProcessId = Convert.ToInt32(record.p13);
                int ProcessTypeId = Convert.ToInt32(record.p14);
                int DecisionCode = Convert.ToInt32(record.p15);
                int applicant_no = Convert.ToInt32(record.p16); 
                model.PostingDocILAS = doc;
                DocumentHeaderModelILAS header = DocHeaderUtilityILAS.GetDocObj(doc.ReferenceKey, "O",model.DOC_TYPE, command);
                if (ProcessTypeId == ProjectGlobalValues.PROCESS_TOP_UP_REQUEST)
                    TopUpRequestService.RejectTopUpRequest(doc, applicant_no, command);


                // The process row is matched by the document key plus PROCESS_ID, so only this
                // process is tagged as rejected.
                StringBuilder query = new StringBuilder("update IL_DOC_HEADER_UNDWT_T set ");
                query.Append(" REJECTED_TAG='Y'");
                query.Append(" ,LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("' ");
                query.Append(" , LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append("  ");
                query.Append(" ").Append(DB.GetWhereFromParam(doc.GetWhereParams));
                query.Append(" and PROCESS_ID='").Append(model.UnderwritingProcessId).Append("' ");
                DB.ExecuteDML(query.ToString(), doc.GetWhereParams, command);

                // Change Doc Status From Header
                if (DocHeaderUtilityILAS.IsUnderwritingDocument(header, command))
                {
                    // The document header is set to rejected with the rejected decision only when
                    // the document is an underwriting document.
                    query = new StringBuilder("update IL_DOC_HEADER_T set ");
                    query.Append(" REJECTED_TAG='Y'");
                    query.Append(" ,UNDWT_DECISION='").Append(ProjectGlobalValues.UNDWT_DECISION_REJECTED).Append("'");
                    query.Append(" ,LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("' ");
                    query.Append(" , LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax()  + "  ");
                    query.Append(" ").Append(DB.GetWhereFromParam(doc.GetWhereParams));
                    DB.ExecuteDML(query.ToString(), doc.GetWhereParams, command);
                }

                // GroupPolicyHold
                if (ProcessTypeId == ProjectGlobalValues.PROCESS_HOLD_RELEASE)
                {
                    // The hold row is found by org and by p16 used as its PROCESS_ID, the same as
                    // in ApproveProposal.
                    StringBuilder sb2 = new StringBuilder("UPDATE IL_POLICY_HOLD_T SET  REJECT_TAG='Y',REJECT_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append("");
                    sb2.Append(" WHERE  ORG_ID=").Append(record.o).Append(" AND PROCESS_ID=").Append(record.p16).Append("");
                    DB.ExecuteDML(sb2.ToString(), command);
                }

            };
            trans.ExecuteTransaction(body);

            return "Request Rejected Successfully";
        }
        /// <summary>
        /// Returns an underwriting process to its submitter. It sets RETURN_TAG on the process row
        /// and, except for top-up requests, clears SUBMIT_TAG and sets RETURN_TAG on the document
        /// header. The return tag is what lets InsertHeader accept a later resubmission of the same
        /// document.
        /// </summary>
        public string ReturnProposal(PostingDataModel model)
        {
            TransactionHandler trans = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                DocHeaderUtilityILAS.FillKeys(model);
                model.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;

                CommonParamsDataModelForPost record = model.ParamsPost;
                DocumentHeaderModelILAS doc = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o),

                    BranchId = Convert.ToInt32(record.p2),
                    MainProductCode = Convert.ToInt32(record.p3),
                    SubProductCode = Convert.ToInt32(record.p4),
                    InsuType = record.p5,
                    DocType = record.p6,
                    DocNo = record.p7,
                    RecordType = record.p8,
                    Year = record.p9,
                    IssueCount = record.p10,
                    EndorsementNo = record.p11,
                    ApplicationId = record.p12
                };
                model.UnderwritingProcessId = Convert.ToInt32(record.p13);
                int ProcessTypeId = Convert.ToInt32(record.p14);
                int DecisionCode = Convert.ToInt32(record.p15);
                int applicant_no = Convert.ToInt32(record.p16);
                model.PostingDocILAS = doc;
                DocumentHeaderModelILAS header = DocHeaderUtilityILAS.GetDocObj(doc.ReferenceKey, "O", model.DOC_TYPE, command);
                if (ProcessTypeId == ProjectGlobalValues.PROCESS_TOP_UP_REQUEST)
                    TopUpRequestService.ReturnTopUpRequest(doc, applicant_no, command);


                StringBuilder query = new StringBuilder("update IL_DOC_HEADER_UNDWT_T set ");
                query.Append(" RETURN_TAG='Y'");
                query.Append(" ,LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("' ");
                query.Append(" , LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append("  ");
                query.Append(" ").Append(DB.GetWhereFromParam(doc.GetWhereParams));
                query.Append(" and PROCESS_ID='").Append(model.UnderwritingProcessId).Append("' ");
                DB.ExecuteDML(query.ToString(), doc.GetWhereParams, command);

                // A top-up return leaves the document header unchanged. Its state is handled by
                // ReturnTopUpRequest instead.
                if (ProcessTypeId != ProjectGlobalValues.PROCESS_TOP_UP_REQUEST)
                {
                    query = new StringBuilder("update IL_DOC_HEADER_T set ");
                    query.Append(" SUBMIT_TAG=null");
                    query.Append(" ,RETURN_TAG='Y' ");
                    query.Append(" ,LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("' ");
                    query.Append(" , LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append("  ");
                    query.Append(" ").Append(DB.GetWhereFromParam(doc.GetWhereParams));
                    DB.ExecuteDML(query.ToString(), doc.GetWhereParams, command);
                }

                // GroupPolicyHold
                if (ProcessTypeId == ProjectGlobalValues.PROCESS_HOLD_RELEASE)
                {
                    // The hold row is found by org and by p16 used as its PROCESS_ID, the same as
                    // for approve and reject.
                    StringBuilder sb2 = new StringBuilder("UPDATE IL_POLICY_HOLD_T SET  RETURN_TAG='Y',RETURN_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append("");
                    sb2.Append(" WHERE  ORG_ID=").Append(record.o).Append(" AND PROCESS_ID=").Append(record.p16).Append("");
                    DB.ExecuteDML(sb2.ToString(), command);
                }

            };
            trans.ExecuteTransaction(body);

            return "Request Returned Successfully";
        }

        /// <summary>
        /// Saves risk profile, contribution type and comments on one underwriting process row,
        /// after checking that the document has not been converted.
        /// </summary>
        public string UpdateRiskProfile(PostingDataModel model)
        {
            TransactionHandler trans = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                DocHeaderUtilityILAS.FillKeys(model);
                model.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;

                CommonParamsDataModelForPost record = model.ParamsPost;
                DocumentHeaderModelILAS doc = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o),

                    BranchId = Convert.ToInt32(record.p2),
                    MainProductCode = Convert.ToInt32(record.p3),
                    SubProductCode = Convert.ToInt32(record.p4),
                    InsuType = record.p5,
                    DocType = record.p6,
                    DocNo = record.p7,
                    RecordType = record.p8,
                    Year = record.p9,
                    IssueCount = record.p10,
                    EndorsementNo = record.p11,
                    ApplicationId = record.p12
                };
                model.PostingDocILAS = doc;
                model.UnderwritingProcessId = Convert.ToInt32(record.p13);
                DocumentHeaderModelILAS doc3 = DocHeaderUtilityILAS.GetDocObj(doc.ReferenceKey, "O", doc.DocType, command);
                DocHeaderUtilityILAS.CheckForConverted(doc3, command);
                // The row is matched by org, branch and PROCESS_ID only, which is enough because
                // InsertHeader numbers processes per org and branch.
                OracleParameter[] parameters4 = { new OracleParameter("ORG_ID", doc3.OrgId), new OracleParameter("BRANCH_ID", doc3.BranchId), new OracleParameter("PROCESS_ID", model.UnderwritingProcessId) };
                // Only the comments have their quotes doubled. Apostrophes in them become ''
                // inside the literal.
                StringBuilder query = new StringBuilder("update IL_DOC_HEADER_UNDWT_T set RISK_PROFILE='")
                    .Append(model.RiskProfile).Append("', CONTRIBUTION_TYPE='").Append(model.ContributionType)
                    .Append("', RISK_PROFILE_COMMENTS='").Append(model.RiskProfileComments?.Replace("'", "''")).Append("',LAST_UPDATED_BY='")
                    .Append(UserGlobals.GetUserName()).Append("', LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax())
                    .Append("  ").Append(DB.GetWhereFromParam(parameters4));

                DB.ExecuteDML(query.ToString(), parameters4, command);
            };
            trans.ExecuteTransaction(body);

            return "Risk Profile Updated Successfully";

        }
        //Change Status for Financial Alteration
        private void ChangeStatusFinancialAlteration(DocumentHeaderModelILAS model, int ProcessId
                                    , int ProcessTypeId, OracleCommand command)
        {
            // Asks ChangeDocStatus for the document's own current DocStatus, with a
            // financial-alteration remark and the process ids. Whatever it returns is stored back
            // on the model.
            ChangeDocStatusDataModel model2 = new ChangeDocStatusDataModel();
            model2.doc = model;
            model2.Remarks = "Status Changed from PMD Underwriting Financial Alteration";
            model2.StatusId = model.DocStatus;
            model2.FromNewUnderwriting = true;
            model2.ProcessId = ProcessId;
            model2.ProcessTypeId = ProcessTypeId;
            model.DocStatus = DocHeaderUtilityILAS.ChangeDocStatus(model2, command);
        }

        //Change Status when Reinstatement
        private void ChangeStatusReinstatement(DocumentHeaderModelILAS model, int ProcessId
                                            , int ProcessTypeId, OracleCommand command)
        {
            // Reinstatement always targets DOC_STATUS_INFORCE_REINSTATED. The returned status is
            // kept on the model.
            ChangeDocStatusDataModel model2 = new ChangeDocStatusDataModel();
            model2.doc = model;
            model2.Remarks = "Status Changed from PMD Underwriting ReInstatement Alteration";
            model2.StatusId = DOC_STATUS_INFORCE_REINSTATED;
            model2.FromNewUnderwriting = true;
            model2.ProcessId = ProcessId;
            model2.ProcessTypeId = ProcessTypeId;
            model.DocStatus = DocHeaderUtilityILAS.ChangeDocStatus(model2, command);
        }

        /// <summary>
        /// Completes an approval. It reads the process row and, if one exists, runs the
        /// type-specific status step, then stamps the approver on the process row and on the
        /// document header. When no process row matches, nothing is written.
        /// </summary>
        public void UpdateDocHeader(DocumentHeaderModelILAS model, int ProcessId, int ProcessTypeId, int ProcessIdRef, 
            bool AfterConfirm, String NewRequestDate, String PostingDate, OracleCommand command)
        {
            OracleParameter[] parameters2 = { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("BRANCH_ID", model.BranchId), new OracleParameter("PROCESS_ID", ProcessId) };
            StringBuilder query = new StringBuilder("select RISK_PROFILE,CONTRIBUTION_TYPE,RISK_PROFILE_COMMENTS,UNDWT_DECISION from IL_DOC_HEADER_UNDWT_T ")
                .Append(DB.GetWhereFromParam(parameters2));
            DataTable dt = DB.ExecuteQuery(query.ToString(), parameters2, command);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                string RiskProfile = dr["RISK_PROFILE"].ToString();
                string ContributionType = dr["CONTRIBUTION_TYPE"].ToString();
                string RiskProfileComments = dr["RISK_PROFILE_COMMENTS"].ToString();
                // UNDWT_DECISION from the process row is the value later copied onto the document
                // header.
                string DecisionCode = dr["UNDWT_DECISION"].ToString();
                // Only one branch runs. A top-up request is approved through TopUpRequestService.
                // Reinstatement sets the reinstated status. Any other type changes status only
                // when the document is an underwriting document.
                if (ProcessTypeId == ProjectGlobalValues.PROCESS_TOP_UP_REQUEST)
                    TopUpRequestService.ApproveTopUp(model, ProcessIdRef + "", command);
                else if (ProcessTypeId == ProjectGlobalValues.PROCESS_REINSTATEMENT) 
                    ChangeStatusReinstatement(model, ProcessId, ProcessTypeId, command);
                else if (DocHeaderUtilityILAS.IsUnderwritingDocument(model, command))
                    ChangeStatusFinancialAlteration(model, ProcessId, ProcessTypeId, command);
                OracleParameter[] parameters4 = { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("BRANCH_ID", model.BranchId), new OracleParameter("PROCESS_ID", ProcessId) };
                query = new StringBuilder("update IL_DOC_HEADER_UNDWT_T set ");
                    
                query.Append(" PROPOSAL_APPROVED_BY='").Append(UserGlobals.GetUserName()).Append("' ");
                query.Append(" ,LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("' ");
                query.Append(" , LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + "  ");
                query.Append(" ").Append(DB.GetWhereFromParam(parameters4));
                DB.ExecuteDML(query.ToString(), parameters4, command);
           

            // The document header gets the approver, loses SUBMIT_TAG and receives APPROVED_DATE
            // from PostingDate, which must be in the DD_MM_YYYY layout for to_date.
            query = new StringBuilder("update IL_DOC_HEADER_T set ");
                query.Append(" PROPOSAL_APPROVED_BY='").Append(UserGlobals.GetUserName()).Append("' ");
                query.Append(" ,SUBMIT_TAG=null "); 
                // The decision is copied to the header only for reinstatement or underwriting
                // documents. Other types keep their header decision.
                if(ProcessTypeId == ProjectGlobalValues.PROCESS_REINSTATEMENT || 
                    DocHeaderUtilityILAS.IsUnderwritingDocument(model, command))
                    query.Append(", UNDWT_DECISION='").Append(DecisionCode).Append("' ");
                query.Append(" ,LAST_UPDATED_BY='").Append(UserGlobals.GetUserName()).Append("' ");
                query.Append(" ,LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append("  ");
                query.Append(" ,APPROVED_DATE= to_date('").Append(PostingDate).Append("','").Append(DateFormats.DD_MM_YYYY).Append("')  ");
                query.Append(" ").Append(DB.GetWhereFromParam(model.GetWhereParams));
                DB.ExecuteDML(query.ToString(), model.GetWhereParams, command);

            }
        }

        /// <summary>
        /// Saves customer profile comments on one underwriting process row, matched by org, branch
        /// and PROCESS_ID, after checking that the document has not been converted. Quotes in the
        /// comments are doubled.
        /// </summary>
        public string UpdateCustomerProfileComments(PostingDataModel model)
        {
            TransactionHandler trans = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                DocHeaderUtilityILAS.FillKeys(model);
                model.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;

                CommonParamsDataModelForPost record = model.ParamsPost;
                DocumentHeaderModelILAS doc = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o),

                    BranchId = Convert.ToInt32(record.p2),
                    MainProductCode = Convert.ToInt32(record.p3),
                    SubProductCode = Convert.ToInt32(record.p4),
                    InsuType = record.p5,
                    DocType = record.p6,
                    DocNo = record.p7,
                    RecordType = record.p8,
                    Year = record.p9,
                    IssueCount = record.p10,
                    EndorsementNo = record.p11,
                    ApplicationId = record.p12
                };
                model.PostingDocILAS = doc;
                model.UnderwritingProcessId = Convert.ToInt32(record.p13);
                DocumentHeaderModelILAS doc3 = DocHeaderUtilityILAS.GetDocObj(doc.ReferenceKey, "O", doc.DocType, command);
                DocHeaderUtilityILAS.CheckForConverted(doc3, command);
                OracleParameter[] parameters4 = { new OracleParameter("ORG_ID", doc3.OrgId), new OracleParameter("BRANCH_ID", doc3.BranchId), new OracleParameter("PROCESS_ID", model.UnderwritingProcessId) };
                StringBuilder query = new StringBuilder("update IL_DOC_HEADER_UNDWT_T set CUSTOMER_PROFILE_COMMENTS='")
                    .Append(model.CustomerProfileComments?.Replace("'", "''")).Append("',LAST_UPDATED_BY='")
                    .Append(UserGlobals.GetUserName()).Append("', LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax())
                    .Append("  ")
                    .Append(DB.GetWhereFromParam(parameters4));
                
                DB.ExecuteDML(query.ToString(), parameters4, command);
            };
            trans.ExecuteTransaction(body);

            return "Comments Updated Successfully";

        }

        /// <summary>
        /// Recomputes the document status for a process and records it through ChangeDocStatus. It
        /// starts from pending, takes the current status of the issue-count-one document when one
        /// is found, and switches to the requirement status when any parent requirement row of the
        /// process is still open.
        /// </summary>
        public void UpdateDocStatus(UnderwritingMedicalRequirementsDataModel model, 
            string Remarks, OracleCommand command)
        {

            OracleParameter[] parameters1 = { new OracleParameter("ORG_ID", model.HeaderILAS.OrgId), new OracleParameter("BRANCH_ID", model.HeaderILAS.BranchId), new OracleParameter("PROCESS_ID", model.ProcessId) };
            DocHeaderUtilityILAS.CheckForConverted(model.HeaderILAS, command);
            int StatusId = ProjectGlobalValues.DOC_STATUS_PENDING;
            DataTable dt2 = DocHeaderUtilityILAS.GetDocStatus(model.HeaderILAS.GetDocOnIssueCountOne(command), command);
            if (dt2.Rows.Count > 0)
            {
                DataRow dr = dt2.Rows[0];
                StatusId = Convert.ToInt32(dr[0].ToString());
            }
            // A row is open when UW_STATUS is not C, N or W, and a null status counts as open. For
            // example, statuses N and P give the requirement status, while statuses C and W keep
            // the status read before.
            StringBuilder query = new StringBuilder("select 'y' from IL_DOC_MED_DTL_UNDWT_T ")
                .Append(DB.GetWhereFromParam(parameters1)).Append(" and ").Append(DBSyntax.NVL).Append("(UW_STATUS,'Y') not in ('C','N','W') ")
                ;
            var query1 = query.ToString();
            DataTable dt = DB.ExecuteQuery(query1, parameters1, command);
            if (dt.Rows.Count > 0)
                StatusId = ProjectGlobalValues.DOC_STATUS_REQUIREMENT;

            ChangeDocStatusDataModel model2 = new ChangeDocStatusDataModel();
            model2.doc = model.HeaderILAS;
            model2.Remarks = Remarks;
            model2.StatusId = StatusId;
            model2.FromNewUnderwriting = true;
            model2.ProcessId = model.ProcessId;
            model2.ProcessTypeId = model.ProcessTypeId;
            model2.ProcessIdRef = model.ProcessIdRef;
            // The status returned by ChangeDocStatus is written back onto the shared header
            // object, so later steps in the same call see it.
            model.HeaderILAS.DocStatus = DocHeaderUtilityILAS.ChangeDocStatus(model2, command);
            
        }
        /// <summary>
        /// N, C and W count as closed. The match is case-sensitive, and any other value, including
        /// null, counts as open.
        /// </summary>
        public bool IsStatusCompletedOrWaived(string status)
        {
            return status == "N" || status == "C" || status == "W";
        }

        /// <summary>
        /// Writes the rolled-up status onto one parent requirement row, identified by process,
        /// item, code and SERIAL_NO equal to the requirement number. Status N also stamps
        /// COMPLETION_DATE with sysdate. Any other status clears it. The document status is
        /// recomputed afterwards.
        /// </summary>
        public void UpdateParentStatus(UnderwritingMedicalRequirementsDataModel model, OracleCommand command)
        {

            OracleParameter[] parameters = { new OracleParameter("ORG_ID", model.HeaderILAS.OrgId), new OracleParameter("BRANCH_ID", model.HeaderILAS.BranchId)
                                                    , new OracleParameter("PROCESS_ID", model.ProcessId) };
            StringBuilder query = new StringBuilder("");
            if(model.Status == "N")
            {
                query = new StringBuilder("Update  IL_DOC_MED_DTL_UNDWT_T ");
                query.Append(" set UW_STATUS ='").Append(model.Status).Append("'");
                query.Append(", COMPLETION_DATE = ").Append(DBSyntax.GetSysdateSyntax()).Append("");
                query.Append(", LAST_UPDATED_BY ='").Append(UserGlobals.GetUserName()).Append("'");
                query.Append(", LAST_UPDATE_DATE =").Append(DBSyntax.GetSysdateSyntax()).Append(" ");
                query.Append(DB.GetWhereFromParam(parameters));
                query.Append(" ANd ITEM_NO= '").Append(model.ItemNo).Append("'");
                query.Append(" ANd UW_CODE= '").Append(model.Code).Append("'");
                query.Append(" ANd SERIAL_NO= '").Append(model.REQUIREMENT_NUMBER).Append("'");
            }
            else
            {
                query = new StringBuilder("Update  IL_DOC_MED_DTL_UNDWT_T ");
                query.Append(" set UW_STATUS ='").Append(model.Status).Append("'");
                query.Append(", COMPLETION_DATE = null");
                query.Append(", LAST_UPDATED_BY ='").Append(UserGlobals.GetUserName()).Append("'");
                query.Append(", LAST_UPDATE_DATE =").Append(DBSyntax.GetSysdateSyntax()).Append(" ");
                query.Append(DB.GetWhereFromParam(parameters));
                query.Append(" ANd ITEM_NO= '").Append(model.ItemNo).Append("'");
                query.Append(" ANd UW_CODE= '").Append(model.Code).Append("'");
                query.Append(" ANd SERIAL_NO= '").Append(model.REQUIREMENT_NUMBER).Append("'");
            }

            DB.ExecuteDML(query.ToString(), parameters,command);
            
            UpdateDocStatus(model, "Status Changed from Requirement", command);
        }
        /// <summary>
        /// Same as the overload above, with a converted-document check, inside its own transaction.
        /// </summary>
        public void UpdateParentStatus(UnderwritingMedicalRequirementsDataModel model)
        {
            TransactionHandler trans = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                DocHeaderUtilityILAS.CheckForConverted(model.HeaderILAS, command);
                UpdateParentStatus(model, command);
            };
            trans.ExecuteTransaction(body);
        }
        /// <summary>
        /// Returns true when any child row for the document key, item, code and requirement number
        /// is open, meaning a null status or one not in N, C or W. With no rows it returns false.
        /// For example, statuses C and null give true, and C and W give false. The rows are matched
        /// on the document key, not on PROCESS_ID.
        /// </summary>
        public bool IsPendingRequirementExists(UnderwritingMedicalRequirementsDataModel model, OracleCommand command)
        {
            bool pending = false;
            StringBuilder query2 = new StringBuilder("select UW_STATUS from IL_DOC_MED_DTL_CHLD_UND_T ");
            query2.Append(DB.GetWhereFromParam(model.HeaderILAS.GetWhereParams));
            query2.Append(" ANd ITEM_NO= '").Append(model.ItemNo).Append("'");
            query2.Append(" ANd UW_CODE= '").Append(model.Code).Append("'");
            query2.Append(" AND REQUIREMENT_NUMBER ='").Append(model.REQUIREMENT_NUMBER).Append("'");
            DataTable dt = DB.ExecuteQuery(query2.ToString(), model.HeaderILAS.GetWhereParams, command);
            foreach(DataRow dr in dt.Rows)
            {
                if (dr["UW_STATUS"] != DBNull.Value)
                {
                    string status = dr["UW_STATUS"].ToString();
                    if (!IsStatusCompletedOrWaived(status))
                        pending = true;
                }
                else
                    pending = true;
            }
            return pending;
        }

        /// <summary>
        /// Lists the underwriting comments of one process for the document, with the creation date
        /// and the time of day split into two columns.
        /// </summary>
        public DataTable GetSavedNotes(DocumentHeaderModelILAS model, int ProcessId)
        {
            StringBuilder sb = new StringBuilder("select ");
            sb.Append(" a.ORG_ID, a.BRANCH_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE  ");
            sb.Append("  ,a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID ");
            sb.Append(" , A.SERIAL_NO, a.PROCESS_ID, A.COMMENTS, A.CREATED_BY ");
            sb.Append(" , to_char(A.CREATION_DATE, '").Append(DateFormats.DD_MON_YYYY_DASH).Append("') CREATION_DATE ");
            sb.Append(" , to_char(A.CREATION_DATE, 'hh24:mi:ss') As CREATION_DATE_TIME ");
            sb.Append("  from IL_DOC_UW_COMMENTS_UND_T A ");
            sb.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            sb.Append(" and a.PROCESS_ID='").Append(ProcessId).Append("' ");
            return DB.ExecuteQuery(sb.ToString(), model.GetWhereParams);
        }
        /// <summary>
        /// Alteration notes come from ProposalEntryService rather than from the underwriting
        /// tables.
        /// </summary>
        public DataTable GetAlterationNotes(DocumentHeaderModelILAS model)
        {
           return new ProposalEntryService().GetSavedAlterationNotes(model); 
        }
        public DataTable GetTopUpNotes(ILTopUpRequestModel model)
        {
            return new TopUpRequestService().GetSavedNotes(model);
        }
        /// <summary>
        /// Lists one process's attachments with the descriptions of their type and of the document
        /// they are for. Both lookups are inner joins to the general parameter setup, so an
        /// attachment whose type or document-for code has no setup row is left out. The creation
        /// time is shown on a 12-hour clock with AM/PM.
        /// </summary>
        public DataTable GetSavedAttachments(DocumentHeaderModelILAS model, int ProcessId)
        {
            StringBuilder sb = new StringBuilder("select  ");
            sb.Append(" a.ORG_ID, a.BRANCH_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE ");
            sb.Append(" , a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO,a.APPLICATION_ID,a.FILE_PATH,a.ATTACHMENT_CODE ");
            sb.Append(" ,a.ATTACHMENT_TYPE,a.ATTACHMENT_DESC,c.DESCRIPTION Attachment_Description,e.DESCRIPTION DocForDescription ");
            sb.Append(" ,e.ABBREVIATION,a.DOCUMENT_FOR,a.CREATED_BY ,to_char(a.CREATION_DATE ,'dd/mm/yyyy hh:mi:ss AM') CREATION_DATE ");
            sb.Append(" from IL_DOC_ATTACH_UNDWT_T a,GEN_PARAM_SETUPHD_T b, GEN_PARAM_SETUP_DTL_T c ,GEN_PARAM_SETUPHD_T d, GEN_PARAM_SETUP_DTL_T e ");
            sb.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            sb.Append(" and a.PROCESS_ID='").Append(ProcessId).Append("' ");
            sb.Append(" and b.SETUP_NAME='ATTACHMENT TYPE' and b.ORG_ID = a.ORG_ID ");
            sb.Append(" and b.ORG_ID = c.ORG_ID and b.SETUP_ID = c.SETUP_ID ");
            sb.Append(" and b.APPLICATION_ID = c.APPLICATION_ID and c.ABBREVIATION = a.ATTACHMENT_TYPE ");
            sb.Append(" and d.SETUP_NAME='DOCUMENT FOR' and d.ORG_ID = a.ORG_ID ");
            sb.Append(" and d.ORG_ID = e.ORG_ID and d.SETUP_ID = e.SETUP_ID ");
            sb.Append(" and d.APPLICATION_ID = e.APPLICATION_ID and e.ABBREVIATION = a.DOCUMENT_FOR ");
            sb.Append(" order by a.ATTACHMENT_CODE");
            return DB.ExecuteQuery(sb.ToString(), model.GetWhereParams);
        }
        public DataTable GetAlterationAttachments(DocumentHeaderModelILAS model)
        {
            return new ProposalEntryService().GetSavedAttachments(model, false);
        }
        public DataTable GetTopUpAttachments(ILTopUpRequestModel model)
        {
            return new TopUpRequestService().GetSavedAttachments(model);
        }

        /// <summary>
        /// Updates one child requirement row, writes history, then rolls the result up to the
        /// parent. The parent becomes 'Y' while any child is still open and 'N' once all are
        /// closed. UpdateParentStatus then sets or clears the completion date and recomputes the
        /// document status.
        /// </summary>
        public void UpdateUnerWritingStatus(UnderwritingMedicalRequirementsDataModel model)
        {
            TransactionHandler trans = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                OracleParameter[] parameters = { new OracleParameter("ORG_ID", model.HeaderILAS.OrgId), new OracleParameter("BRANCH_ID", model.HeaderILAS.BranchId)
                                                    , new OracleParameter("PROCESS_ID", model.ProcessId) };
                DocHeaderUtilityILAS.CheckForConverted(model.HeaderILAS, command);
                StringBuilder query = new StringBuilder("Update  IL_DOC_MED_DTL_CHLD_UND_T ");
            query.Append("Set REMARKS ='").Append(model.Remarks?.Replace("'", "''")).Append("'");
            query.Append(", UW_STATUS ='").Append(EscapeLiteral(model.Status)).Append("'");
            query.Append(", IS_LAST_UPDATE_BY_AGENT ='").Append(EscapeLiteral(model.IS_LAST_UPDATE_BY_AGENT)).Append("'");
            // Optional fields are written only when non-empty, so a blank file path or date keeps
            // the stored value instead of clearing it. Dates must be in the DD_MM_YYYY layout.
            if (!string.IsNullOrEmpty(model.FilePath))
                query.Append(", FILE_ATTACHED ='").Append(EscapeLiteral(model.FilePath)).Append("'");
            if (!string.IsNullOrEmpty(model.TEST_DATE))
                query.Append(", TEST_DATE = to_date('").Append(EscapeLiteral(model.TEST_DATE)).Append("','").Append( DateFormats.DD_MM_YYYY).Append("')");
            if (!string.IsNullOrEmpty(model.RECIEVED_DATE))
                query.Append(", RECIEVED_DATE = to_date('").Append(EscapeLiteral(model.RECIEVED_DATE)).Append("','").Append(DateFormats.DD_MM_YYYY).Append("')");
            if (!string.IsNullOrEmpty(model.COMPLETE_DATE))
                query.Append(", COMPLETE_DATE = to_date('").Append(EscapeLiteral(model.COMPLETE_DATE)).Append("','").Append(DateFormats.DD_MM_YYYY).Append("')");
            query.Append(", LAST_UPDATED_BY ='").Append(UserGlobals.GetUserName()).Append("'");
            query.Append(", LAST_UPDATE_DATE =").Append(DBSyntax.GetSysdateSyntax()).Append(" ");
            query.Append(DB.GetWhereFromParam(parameters));
            // The child row is identified by process, item, code, detail code, requirement number
            // and serial.
            query.Append(" ANd ITEM_NO= '").Append(EscapeLiteral(model.ItemNo)).Append("'");
            query.Append(" ANd UW_CODE= '").Append(EscapeLiteral(model.Code)).Append("'");
            query.Append(" AND UW_DTL_CODE ='").Append(EscapeLiteral(model.DetailCode)).Append("'");
            query.Append(" AND REQUIREMENT_NUMBER ='").Append(EscapeLiteral(model.REQUIREMENT_NUMBER)).Append("'");
            query.Append(" AND SERIAL_NO ='").Append(EscapeLiteral(model.SERIAL_NO)).Append("'");
            DB.ExecuteDML(query.ToString(), parameters,command);

                InsertRequirementHistory(model, "Detail Status Updated", command);

                // The pending check runs after the child update in the same transaction, so it
                // sees the status just written.
                if (IsPendingRequirementExists(model, command))
                {
                    model.Status = "Y";
                    UpdateParentStatus(model, command);
                }
                else
                {
                    model.Status = "N";
                    UpdateParentStatus(model, command);
                }

            };
            trans.ExecuteTransaction(body);
        }
        /// <summary>
        /// Adds a new parent requirement or updates an existing one, then records history and
        /// recomputes the document status. A new requirement starts at status P and gets its child
        /// detail rows. An update changes only the notes and, when it is non-zero, the service
        /// provider.
        /// </summary>
        public void InsertUWRequirment(UnderwritingMedicalRequirementsDataModel model)
        {
            TransactionHandler trans = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                DocHeaderUtilityILAS.CheckForConverted(model.HeaderILAS, command);
               
                StringBuilder query = new StringBuilder("");
                DocumentHeaderModelILAS doc = model.HeaderILAS;
                // for child records
                string ColsInsert = DocHeaderUtilityILAS.GetPKColsForInsert();
                string ValsInsert = DocHeaderUtilityILAS.GetPKValsForInsert(doc);
                if (!model.is_update)
                {
                    OracleParameter[] param = { new OracleParameter("ORG_ID", model.HeaderILAS.OrgId), new OracleParameter("BRANCH_ID", model.HeaderILAS.BranchId), new OracleParameter("PROCESS_ID", model.ProcessId) };
                    // The serial for a new requirement is counted per org, branch and process
                    // only, whereas InsertRequirements also scopes it by item and code.
                    query = new StringBuilder("select ").Append( DBSyntax.NVL).Append("(max(SERIAL_NO),0)+1 from IL_DOC_MED_DTL_UNDWT_T ")
                        .Append(DB.GetWhereFromParam(param));
                    int serialno = Convert.ToInt32(DB.ExecuteQuery(query.ToString(), param, command).Rows[0][0].ToString());
                    // The new serial doubles as REQUIREMENT_NUMBER, which links the child and
                    // history rows to this parent.
                    model.REQUIREMENT_NUMBER = serialno.ToString() ?? "";

                    List<OracleParameter> record = model.HeaderILAS.GetWhereParams.ToList();
                    record.Add(new OracleParameter("PROCESS_ID", model.ProcessId));
                    record.Add(new OracleParameter("ITEM_NO", model.ItemNo));
                    record.Add(new OracleParameter("UW_CODE", model.Code));
                    record.Add(new OracleParameter("SERIAL_NO", serialno));
                    record.Add(new OracleParameter("UW_STATUS", "P"));
                    record.Add(new OracleParameter("REQ_TYPE_CODE", model.RequirementType));
                    record.Add(new OracleParameter("REQUIREMENT_NOTES", model.RequirementNotes));
                    record.Add(new OracleParameter("SERVICE_PROVIDER", model.ServiceProvider));
                    record.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                    record.Add(new OracleParameter("CREATION_DATE", GetSysdateObject(command)));
                    DB.InsertRecord("IL_DOC_MED_DTL_UNDWT_T", record.ToArray(), command);
                }
                else
                {
                    OracleParameter[] parameters3 = { new OracleParameter("ORG_ID", model.HeaderILAS.OrgId), new OracleParameter("BRANCH_ID", model.HeaderILAS.BranchId), new OracleParameter("PROCESS_ID", model.ProcessId) };
                    query = new StringBuilder("Update IL_DOC_MED_DTL_UNDWT_T set  ");
                    query.Append(" REQUIREMENT_NOTES='").Append(model.RequirementNotes?.Replace("'", "''")).Append("' ");
                    // A service provider of 0 leaves the stored value as it is.
                    if (model.ServiceProvider != 0)
                        query.Append(" ,SERVICE_PROVIDER='").Append(model.ServiceProvider).Append("' ");
                    query.Append(DB.GetWhereFromParam(parameters3)).Append("  ");
                    query.Append(" and ITEM_NO='").Append(EscapeLiteral(model.ItemNo)).Append("'  ");
                    query.Append(" and UW_CODE='").Append(EscapeLiteral(model.Code)).Append("' ");
                    query.Append(" and SERIAL_NO='").Append(EscapeLiteral(model.SERIAL_NO)).Append("' ");
                    DB.ExecuteDML(query.ToString(), parameters3, command);
                }
                // On update, SERIAL_NO is copied into REQUIREMENT_NUMBER so the history query
                // finds this parent's children. On insert, the children must be created before the
                // history step can copy them.
                if (model.is_update)
                {
                    model.REQUIREMENT_NUMBER = model.SERIAL_NO;
                    InsertRequirementHistory(model, "Requirement Updated", command);
                }
                else
                {
                    InsertChildRecords(model, command);
                    InsertRequirementHistory(model, "New Requirement Added", command);
                }
                UpdateDocStatus(model, "Status Changed from New Requirement", command);
            };
            trans.ExecuteTransaction(body);
        }

        /// <summary>
        /// Flags every unposted requirement row of the process as posted, with the user and
        /// sysdate. NVL treats a null flag as 'N', and rows already at 'Y' are untouched. It then
        /// recomputes the document status from a model that carries only the header and process
        /// ids.
        /// </summary>
        public void PostUWRequirment(DocumentHeaderModelILAS model, int ProcessId, int ProcessTypeId)
        {
            TransactionHandler trans = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                OracleParameter[] param = { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("BRANCH_ID", model.BranchId), new OracleParameter("PROCESS_ID", ProcessId) };
                StringBuilder query = new StringBuilder("");
                query = new StringBuilder("Update IL_DOC_MED_DTL_UNDWT_T set  ");
                query.Append(" POSTING_FLAG='").Append("Y").Append("' ");
                query.Append(" ,POST_BY='").Append(UserGlobals.GetUserName()).Append("' ");
                query.Append(" ,POST_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append("  ");
                query.Append(DB.GetWhereFromParam(param))
                    .Append(" AND ").Append(DBSyntax.NVL).Append("(POSTING_FLAG,'N') ='N' ");
                DB.ExecuteDML(query.ToString(), param, command);
                UnderwritingMedicalRequirementsDataModel model2 = new UnderwritingMedicalRequirementsDataModel();
                model2.ProcessId = ProcessId;
                model2.HeaderILAS = model; // underwriting
                model2.ProcessTypeId = ProcessTypeId;
                UpdateDocStatus(model2, "Status Changed from Requirement", command);
            };
            trans.ExecuteTransaction(body);
        }
        /// <summary>
        /// Deletes one parent requirement row by serial within the process, then recomputes the
        /// document status. This method deletes only from IL_DOC_MED_DTL_UNDWT_T.
        /// </summary>
        public void DeleteUWRequirment(UnderwritingMedicalRequirementsDataModel model)
        {
            TransactionHandler trans = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                OracleParameter[] param = { new OracleParameter("ORG_ID", model.HeaderILAS.OrgId), new OracleParameter("BRANCH_ID", model.HeaderILAS.BranchId), new OracleParameter("PROCESS_ID", model.ProcessId) };
                StringBuilder query = new StringBuilder("");
                DocumentHeaderModelILAS doc = model.HeaderILAS;
                // for child records
                string ColsInsert = DocHeaderUtilityILAS.GetPKColsForInsert();
                string ValsInsert = DocHeaderUtilityILAS.GetPKValsForInsert(doc);
                query = new StringBuilder("DELETE FROM IL_DOC_MED_DTL_UNDWT_T ");
                query.Append(DB.GetWhereFromParam(param));
                query.Append(" and SERIAL_NO='").Append(EscapeLiteral(model.SERIAL_NO)).Append("' ");
                DB.ExecuteDML(query.ToString(), param, command);
                UpdateDocStatus(model, "Status Changed From Requirement", command);
            };
            trans.ExecuteTransaction(body);
        }
        #region history

        /// <summary>
        /// Copies the matching child requirement rows into history, giving each a new history
        /// serial. The first serial is max plus one per org, branch and process, and it increases
        /// by one per row. For example, with a maximum of 9 and three child rows, the entries get
        /// 10, 11 and 12. With no matching child rows, nothing is inserted.
        /// </summary>
        public void InsertRequirementHistory(UnderwritingMedicalRequirementsDataModel model, string HistoryRemarks, OracleCommand command)
        {
            // Process Id and Serial Number Generation
            OracleParameter[] param1 = new OracleParameter[] { new OracleParameter("ORG_ID", model.HeaderILAS.OrgId)
            , new OracleParameter("BRANCH_ID", model.HeaderILAS.BranchId), new OracleParameter("PROCESS_ID",  model.ProcessId) };

            StringBuilder query = new StringBuilder("select ").Append( DBSyntax.NVL).Append("(max(SERIAL_NO),0)+1 from IL_DOC_MED_DTL_HIST_UND_T ")
                .Append(DB.GetWhereFromParam(param1));
            var query1 = query.ToString();
            int serialno = Convert.ToInt32(DB.ExecuteQuery(query1, param1, command).Rows[0][0].ToString());

            string ColsInsert = DocHeaderUtilityILAS.GetPKColsForInsert();
            string ValsInsert = DocHeaderUtilityILAS.GetPKValsForInsert(model.HeaderILAS);

            // inserts records from proposal into History
            query = new StringBuilder("select SERIAL_NO,REQUIREMENT_NUMBER,ITEM_NO, UW_CODE, UW_DTL_CODE, UW_STATUS,REMARKS,").Append( DBSyntax.NVL).Append("(FILE_ATTACHED,'') FILE_ATTACHED");
            // Dates are read as text and later parsed with "dd/MM/yyyy HH:mm:ss", so
            // DateFormats.DD_MM_YYYY has to render day/month/year with slashes for the parse to
            // succeed.
            query.Append(", to_char(TEST_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') TEST_DATE");
            query.Append(", to_char(RECIEVED_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') RECIEVED_DATE");
            query.Append(", to_char(COMPLETE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') COMPLETE_DATE");
            query.Append(" from IL_DOC_MED_DTL_CHLD_UND_T ");
            query.Append(DB.GetWhereFromParam(param1));
            query.Append(" ANd ITEM_NO= '").Append(model.ItemNo).Append("'");
            query.Append(" ANd UW_CODE= '").Append(model.Code).Append("'");
            // The optional filters narrow the copy. Without a detail code, requirement number or
            // serial, every child row for the item and code under the process is copied.
            if (!string.IsNullOrEmpty(model.DetailCode))
                query.Append(" AND UW_DTL_CODE ='").Append(model.DetailCode).Append("'");
            if (!string.IsNullOrEmpty(model.REQUIREMENT_NUMBER))
                query.Append(" AND REQUIREMENT_NUMBER ='").Append(model.REQUIREMENT_NUMBER).Append("'");
            if (!string.IsNullOrEmpty(model.SERIAL_NO))
                query.Append(" AND SERIAL_NO ='").Append(model.SERIAL_NO).Append("'");
            var query2 = query.ToString();
            DataTable dt = DB.ExecuteQuery(query2, param1, command);
            foreach (DataRow dr in dt.Rows)
            {


                DateTime? TEST_DATE = null;
                DateTime? RECEIVED_DATE = null;
                DateTime? COMPLETE_DATE = null;
                // Only the date part is stored on the child row, so the current clock time is
                // appended before parsing. Each date reads the clock separately.
                if (dr["TEST_DATE"] != DBNull.Value)
                {
                    string Time = DateTime.Now.ToString("HH:mm:ss");
                    TEST_DATE = (dr["TEST_DATE"].ToString() + " " + Time).ToDateTime("dd/MM/yyyy HH:mm:ss");
                }
                if (dr["RECIEVED_DATE"] != DBNull.Value)
                {
                    string Time = DateTime.Now.ToString("HH:mm:ss");
                    RECEIVED_DATE = (dr["RECIEVED_DATE"].ToString() + " " + Time).ToDateTime("dd/MM/yyyy HH:mm:ss");
                }
                if (dr["COMPLETE_DATE"] != DBNull.Value)
                {
                    string Time = DateTime.Now.ToString("HH:mm:ss");
                    COMPLETE_DATE = (dr["COMPLETE_DATE"].ToString() + " " + Time).ToDateTime("dd/MM/yyyy HH:mm:ss");
                }

                List<OracleParameter> record = model.HeaderILAS.GetWhereParams.ToList();
                record.Add(new OracleParameter("PROCESS_ID", model.ProcessId));
                record.Add(new OracleParameter("SERIAL_NO", serialno));
                record.Add(new OracleParameter("REQUIREMENT_NUMBER", dr["REQUIREMENT_NUMBER"].ToString()));
                record.Add(new OracleParameter("FILE_ATTACHED", dr["FILE_ATTACHED"].ToString()));
                record.Add(new OracleParameter("REMARKS", dr["REMARKS"].ToString()));
                record.Add(new OracleParameter("ITEM_NO", dr["ITEM_NO"].ToString()));
                record.Add(new OracleParameter("UW_CODE", dr["UW_CODE"].ToString()));
                record.Add(new OracleParameter("UW_DTL_CODE", dr["UW_DTL_CODE"].ToString()));
                record.Add(new OracleParameter("UW_STATUS", dr["UW_STATUS"].ToString()));
                record.Add(new OracleParameter("HISTORY_REMARKS", HistoryRemarks));
                // UW_DETAIL_SRNO keeps the child row's own serial, while SERIAL_NO is the history
                // row's sequence.
                record.Add(new OracleParameter("UW_DETAIL_SRNO", dr["SERIAL_NO"].ToString()));
                record.Add(new OracleParameter("TEST_DATE", TEST_DATE));
                record.Add(new OracleParameter("RECIEVED_DATE", RECEIVED_DATE));
                record.Add(new OracleParameter("COMPLETE_DATE", COMPLETE_DATE));
                record.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                record.Add(new OracleParameter("CREATION_DATE", GetSysdateObject(command)));
                DB.InsertRecord("IL_DOC_MED_DTL_HIST_UND_T", record.ToArray(), command);
                serialno = serialno + 1;
            }
        }
        /// <summary>
        /// Expands a requirement into child rows, one for each active detail row in
        /// GLAS_UNDWT_REQ_DTL_SETUP_T with the same requirement code. Each child starts at status P
        /// and gets a serial scoped by process, item, code and requirement number. A history entry
        /// is written per child.
        /// </summary>
        public void InsertChildRecords(UnderwritingMedicalRequirementsDataModel model, OracleCommand command)
        {
            DocHeaderUtilityILAS.CheckForConverted(model.HeaderILAS, command);
            string tqQuery = "select * from GLAS_UNDWT_REQ_DTL_SETUP_T ";
            tqQuery = tqQuery + " where ORG_ID= '" + model.HeaderILAS.OrgId.ToString() + "'";
            tqQuery = tqQuery + " AND REQ_CODE ='" + model.Code + "'";
            tqQuery += " AND ACTIVE='Y' ";
            // for child records

            DocumentHeaderModelILAS doc = model.HeaderILAS;
            string ColsInsert = DocHeaderUtilityILAS.GetPKColsForInsert();
            string ValsInsert = DocHeaderUtilityILAS.GetPKValsForInsert(doc);
            DataTable tbl = DB.ExecuteQuery(tqQuery, command);
            for (int i = 0; i < tbl.Rows.Count; i++)
            {
                DataRow row = tbl.Rows[i];
                OracleParameter[] param = { new OracleParameter("ORG_ID", model.HeaderILAS.OrgId), new OracleParameter("BRANCH_ID", model.HeaderILAS.BranchId), new OracleParameter("PROCESS_ID", model.ProcessId)
                                                , new OracleParameter("ITEM_NO", model.ItemNo), new OracleParameter("UW_CODE", row["REQ_CODE"].ToString()), new OracleParameter("REQUIREMENT_NUMBER", model.REQUIREMENT_NUMBER)};
                StringBuilder query = new StringBuilder("select ").Append( DBSyntax.NVL).Append("(max(SERIAL_NO),0)+1 from IL_DOC_MED_DTL_CHLD_UND_T ")
                    .Append(DB.GetWhereFromParam(param));
                int serialno = Convert.ToInt32(DB.ExecuteQuery(query.ToString(), param, command).Rows[0][0].ToString());

                List<OracleParameter> record = model.HeaderILAS.GetWhereParams.ToList();
                record.Add(new OracleParameter("PROCESS_ID", model.ProcessId));
                record.Add(new OracleParameter("ITEM_NO", model.ItemNo));
                record.Add(new OracleParameter("UW_CODE", row["REQ_CODE"].ToString()));
                record.Add(new OracleParameter("UW_DTL_CODE", row["REQ_DTL_CODE"].ToString()));
                record.Add(new OracleParameter("REQUIREMENT_NUMBER", model.REQUIREMENT_NUMBER));
                record.Add(new OracleParameter("SERIAL_NO", serialno));
                record.Add(new OracleParameter("UW_STATUS", "P"));
                record.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                record.Add(new OracleParameter("CREATION_DATE", GetSysdateObject(command)));
                DB.InsertRecord("IL_DOC_MED_DTL_CHLD_UND_T", record.ToArray(), command);
                // The model is overwritten with each template row's code, detail code and new
                // serial so that the history call finds exactly that child. After the loop it
                // still holds the last row's values, which narrows any later
                // InsertRequirementHistory call on the same model to that child.
                model.Code= row["REQ_CODE"].ToString();
                model.DetailCode= row["REQ_DTL_CODE"].ToString();
                model.SERIAL_NO = serialno.ToString();
                InsertRequirementHistory(model, "Added Requirement Details", command);
               
            }
        }
        /// <summary>
        /// Same expansion, inside its own transaction.
        /// </summary>
        public void InsertChildRecords(UnderwritingMedicalRequirementsDataModel model)
        {
            TransactionHandler trans = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                InsertChildRecords(model, command);
            };
            trans.ExecuteTransaction(body);
        }
        /// <summary>
        /// Returns the occupation description, or an empty string when the code has no setup row.
        /// It runs outside any transaction.
        /// </summary>
        public  string GetOccupationDesc(string OccupationCode)
        {
            string query = "select OCCUPATION_DESC from GLAS_OCCUPATION_SETUP_T where OCCUPATION_CODE='" + OccupationCode + "' ";
            DataTable dt = DB.ExecuteQuery(query);
            if (dt.Rows.Count > 0)
                return dt.Rows[0][0].ToString();
            else
                return "";
        }


        /// <summary>
        /// Convenience overload that passes a null command to the full version.
        /// </summary>
        public CustomerProfileDataModel GetCustomerProfiles(DocumentHeaderModelILAS doc)
        {
            return GetCustomerProfiles(doc, null);
        }
        /// <summary>
        /// Assembles the customer profile shown to the underwriter. It covers plan and contribution
        /// from the document, personal and occupation details, income, family history,
        /// beneficiaries, the customer's other documents and the derived TSAR, NAR and AP/AI
        /// figures. Only the first row of each single-record query is used.
        /// </summary>
        public CustomerProfileDataModel GetCustomerProfiles(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            CommonParamsService service = new CommonParamsService();
            // Most general-parameter descriptions are looked up under the reserved
            // GENERAL_PARAMETER_APP_ID application. Health status is the exception and uses the
            // document's own AppId.
            int ReserveAppId = Convert.ToInt32(CacheManager.GetReserveWord("GENERAL_PARAMETER_APP_ID"));
            DocumentHeaderModelILAS doc2 = DocHeaderUtilityILAS.GetDocObj(doc.ReferenceKey, "O", doc.DocType, command);
            doc2.PayerCode = DocHeaderUtilityILAS.GetPayerCode( doc2, command);
            // A second copy of the document with IssueCount forced to "1" is used only for the NAR
            // calculation.
            DocumentHeaderModelILAS doc3 = DocHeaderUtilityILAS.GetDocObj(doc.ReferenceKey, "O", doc.DocType, command);
            doc3.IssueCount = "1";
            CustomerProfileDataModel model = new CustomerProfileDataModel();
            model.BasicPlan = doc2.ProductDesc;
            model.BasicSA = doc2.SumCoveredModal;
            // Total modal contribution is the basic contribution plus the modal rider total.
            model.TotalContributionModal = doc2.BasicContributionModal + doc2.TotalRiderContributionModal(null);
            model.PaymentMode = service.GetGeneralParameterDesc(doc2.OrgId, ReserveAppId, "PAYMENT MODE", doc2.PaymentMode);

            StringBuilder query = new StringBuilder("select b.client_desc,a.FIRST_NAME,a.FATHER_NAME,a.MOTHER_NAME,a.AGE,a.BMI,a.CNIC_NO " +
                " ,to_char(a.CNIC_ISSUE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') CNIC_ISSUE_DATE " +
                " ,to_char(a.CNIC_EXPIRY_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') CNIC_EXPIRY_DATE " +
                " from IL_DOC_CLIENT_PERS_INFO_T a ");
            query.Append(" left join GLAS_CLIENT_SETUP_T b on (a.org_id=b.org_id and a.client_code=b.client_code) ");
            query.Append(DB.GetWhereFromParamWithAlias(doc2.GetWhereParams, "a")).Append(" ");
            var query1 = query.ToString();
            DataTable dt = DB.ExecuteQuery(query.ToString(), doc2.GetWhereParams, command);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                model.FirstName = dr["FIRST_NAME"].ToString();
                model.FatherName = dr["FATHER_NAME"].ToString();
                model.MotherName = dr["MOTHER_NAME"].ToString();
                model.ClientDesc = dr["CLIENT_DESC"]?.ToString();
                model.CNICNo = dr["CNIC_NO"].ToString();
                model.CNICIssueDate = dr["CNIC_ISSUE_DATE"].ToString();
                model.CNICExpiryDate = dr["CNIC_EXPIRY_DATE"].ToString();
                if (dr["AGE"] != DBNull.Value)
                    model.CoveredAge = Convert.ToInt32(dr["AGE"].ToString());
                if (dr["BMI"] != DBNull.Value)
                    model.BMI = Convert.ToDouble(dr["BMI"].ToString());
            }

            // Occupation details come from the insured's client code. NVL turns a missing salary
            // into 0 and missing comments into '-'.
            query = new StringBuilder("select OCCUPATION,SOURCE_OF_INCOME,DAILY_DUTIES,").Append(DBSyntax.NVL).Append("(ANNUAL_SALARY,0) ANNUAL_SALARY,").Append(DBSyntax.NVL).Append("(COMMENTS,'-') COMMENTS ");
            query.Append(" from IL_DOC_CLIENT_PROF_INFO_T ");
            query.Append(" ").Append(doc2.GetWhereCond);
            query.Append(" and CLIENT_CODE='").Append(doc2.ClientCode).Append("' ");
            DataTable dt2 = DB.ExecuteQuery(query.ToString(), command);
            if (dt2.Rows.Count > 0)
            {
                DataRow dr = dt2.Rows[0];
                model.Occupation = GetOccupationDesc(dr["OCCUPATION"].ToString());
                model.SourceOfIncome = service.GetGeneralParameterDesc(doc2.OrgId, ReserveAppId, "SOURCE OF INCOME", dr["SOURCE_OF_INCOME"].ToString());
                model.DailyDuties = dr["DAILY_DUTIES"].ToString();

                model.AnnualIncome = Convert.ToDouble(dr["ANNUAL_SALARY"].ToString());

                model.OccupationInfoComments = dr["COMMENTS"].ToString();
            }
            // When the payer differs from the insured, the payer's salary replaces AnnualIncome,
            // which changes the AP/AI ratio computed below.
            if (!doc2.IsPayerSame)
            {
                query = new StringBuilder("select OCCUPATION,SOURCE_OF_INCOME,DAILY_DUTIES,").Append(DBSyntax.NVL).Append("(ANNUAL_SALARY,0) ANNUAL_SALARY,").Append(DBSyntax.NVL).Append("(COMMENTS,'-') COMMENTS ");
                query.Append(" from IL_DOC_CLIENT_PROF_INFO_T ");
                query.Append(" ").Append(doc2.GetWhereCond);
                query.Append(" and CLIENT_CODE='").Append(doc2.PayerCode).Append("' ");
                DataTable dt3 = DB.ExecuteQuery(query.ToString(), command);
                if (dt3.Rows.Count > 0)
                {
                    DataRow dr = dt3.Rows[0];
                    model.AnnualIncome = Convert.ToDouble(dr["ANNUAL_SALARY"].ToString());
                }
            }

            // multiple income sources
            query = new StringBuilder("select INCOME_SOURCE_ID from IL_PROF_INCOME_SOURCE_T ");
            query.Append(" ").Append(doc2.GetWhereCond);
            DataTable dtSources = DB.ExecuteQuery(query.ToString(), command);
            // When income source rows exist, their descriptions are joined with commas and replace
            // the single source read above. For example, two ids give "DescA,DescB". With no rows,
            // the single source stays.
            string SourceOfIncome = "";
            if (dtSources.Rows.Count > 0)
            {

                foreach (DataRow dr in dtSources.Rows)
                {
                    if (!string.IsNullOrEmpty(SourceOfIncome)) SourceOfIncome += ",";
                    SourceOfIncome += service.GetGeneralParameterDesc(doc2.OrgId, ReserveAppId, "SOURCE OF INCOME", dr["INCOME_SOURCE_ID"].ToString());
                }
                model.SourceOfIncome = SourceOfIncome;
            }

            //Family History
            query = new StringBuilder("select * from IL_DOC_CLIENT_FAM_HIST_T ").Append(doc2.GetWhereCond);
            dt = DB.ExecuteQuery(query.ToString(), command);
            List<CustomerProfileFamilyMemberDataModel> list = new List<CustomerProfileFamilyMemberDataModel>();
            foreach (DataRow dr in dt.Rows)
            {
                CustomerProfileFamilyMemberDataModel model2 = new CustomerProfileFamilyMemberDataModel();
                model2.NAME = dr["PERSON_NAME"].ToString();
                model2.RELATION = service.GetGeneralParameterDesc(doc2.OrgId, ReserveAppId, "RELATION", dr["RELATION_CODE"].ToString());
                // Age is filled only when present. A null age keeps the model's default.
                if (dr["AGE"] != DBNull.Value)
                    model2.AGE = Convert.ToInt32(dr["AGE"].ToString());
                model2.HEALTH_STATUS = service.GetGeneralParameterDesc(doc2.OrgId, doc2.AppId, "HEALTH STATUS", dr["STATE_OF_HEALTH"].ToString());
                model2.AGE_AT_DEATH = dr["AGE_AT_DEATH"].ToString();
                model2.OCCUPATION = dr["OCCUPATION"].ToString();
                model2.CAUSE_OF_DEATH = service.GetGeneralParameterDesc(doc2.OrgId, ReserveAppId, "CAUSE OF DEATH", dr["CAUSE_OF_DEATH"].ToString());
                list.Add(model2);
            }
            model.Dependents = list.ToArray();

            //Beneficiaries
            query = new StringBuilder(" select BENEFICIARY_NAME,RELATION_CODE,PERCENTAGE,MOBILE_NO,BENEFICIARY_EMAIL,IS_GUARDIAN,GUARDIAN_NAME,GUARDIAN_RELATION_CODE,GUARDIAN_CNIC_NO,CNIC_NO");
            query.Append(" ,to_char(DOB,'").Append(DateFormats.DD_MM_YYYY).Append("') DOB ");
            query.Append(" ,to_char(GUARDIAN_DOB,'").Append(DateFormats.DD_MM_YYYY).Append("') GUARDIAN_DOB ");
            query.Append(" ,to_char(CNIC_ISSUE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') CNIC_ISSUE_DATE ");
            query.Append(" ,to_char(GUARDIAN_CNIC_ISSUE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') GUARDIAN_CNIC_ISSUE_DATE ");
            query.Append(" ,to_char(CNIC_EXPIRY_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') CNIC_EXPIRY_DATE ");
            query.Append(" ,to_char(GUARDIAN_CNIC_EXPIRY_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') GUARDIAN_CNIC_EXPIRY_DATE ");
            query.Append(" from IL_DOC_BENEFICIARY_T ").Append(doc2.GetWhereCond).Append(" ");
            dt = DB.ExecuteQuery(query.ToString(), command);
            List<CustomerProfileFamilyMemberDataModel> list2 = new List<CustomerProfileFamilyMemberDataModel>();
            foreach (DataRow dr in dt.Rows)
            {
                CustomerProfileFamilyMemberDataModel model2 = new CustomerProfileFamilyMemberDataModel();
                model2.NAME = dr["BENEFICIARY_NAME"].ToString();
                model2.RELATION = service.GetGeneralParameterDesc(doc2.OrgId, ReserveAppId, "RELATION", dr["RELATION_CODE"].ToString());
                if (dr["PERCENTAGE"] != DBNull.Value)
                    model2.SHARE = Convert.ToDouble(dr["PERCENTAGE"].ToString());
                model2.DATE_OF_BIRTH = dr["DOB"].ToString();
                model2.CNIC_NO = dr["CNIC_NO"].ToString();
                model2.CNIC_ISSUE_DATE = dr["CNIC_ISSUE_DATE"].ToString();
                model2.CNIC_EXPIRY_DATE = dr["CNIC_EXPIRY_DATE"].ToString();
                model2.MOBILE_NO = dr["MOBILE_NO"].ToString();
                model2.EMAIL = dr["BENEFICIARY_EMAIL"].ToString();
                model2.IS_GUARDIAN = dr["IS_GUARDIAN"].ToString();
                // Guardian details are attached only when IS_GUARDIAN is exactly "Y".
                if (model2.IS_GUARDIAN == "Y")
                {
                    CustomerProfileFamilyMemberDataModel model3 = new CustomerProfileFamilyMemberDataModel();
                    model3.NAME = dr["GUARDIAN_NAME"].ToString();
                    model3.RELATION = service.GetGeneralParameterDesc(doc2.OrgId, ReserveAppId, "RELATION", dr["GUARDIAN_RELATION_CODE"].ToString());
                    model3.DATE_OF_BIRTH = dr["GUARDIAN_DOB"].ToString();
                    model3.CNIC_NO = dr["GUARDIAN_CNIC_NO"].ToString();
                    model3.CNIC_ISSUE_DATE = dr["GUARDIAN_CNIC_ISSUE_DATE"].ToString();
                    model3.CNIC_EXPIRY_DATE = dr["GUARDIAN_CNIC_EXPIRY_DATE"].ToString();
                    model2.Guardian = model3;
                }
                list2.Add(model2);
            }
            model.Beneficiaries = list2.ToArray();

            // Owner documents are fetched only when a payer code is found. Otherwise
            // ExistingRecordsOwner is an empty array.
            List<DocumentHeaderModelILAS> existingCustomerDocs = DocHeaderUtilityILAS.GetCustomerDocuments(doc2, command, true);
            List<DocumentHeaderModelILAS> existingCustomerDocsOwn = new List<DocumentHeaderModelILAS>();
            doc2.PayerCode = DocHeaderUtilityILAS.GetPayerCode( doc2, command);
            if (!string.IsNullOrEmpty(doc2.PayerCode))
                existingCustomerDocsOwn = DocHeaderUtilityILAS.GetOwnerDocuments(doc2, command);

            double TSAR = DocHeaderUtilityILAS.GetTotalTSAR(existingCustomerDocs, command);
            // NAR is TSAR minus the total NAR of the issue-count-one document against the existing
            // documents. For example, a TSAR of 500000 and a total NAR of 200000 give 300000.
            double NAR = TSAR - DocHeaderUtilityILAS.GetTotalNAR(doc3, existingCustomerDocs, command);

            double totalAnnualPremium = DocHeaderUtilityILAS.GetTotalAnnualPremium(existingCustomerDocs, command);
            double AnnualIncome = model.AnnualIncome;
            // AP/AI is the total annual premium as a percentage of annual income, rounded to two
            // places. For example, 60000 / 400000 * 100 gives 15. With zero income the ratio is
            // left at its default.
            if (AnnualIncome != 0)
                model.AP_AI = RoundingExtensions.Round((totalAnnualPremium / AnnualIncome) * 100.0, 2);
            model.ExistingRecords = existingCustomerDocs.ToArray();
            model.ExistingRecordsOwner = existingCustomerDocsOwn.ToArray();
            // All three totals are set to the same count of existing documents.
            model.TotalInforce = model.ExistingRecords.Length;
            model.TotalExisting = model.ExistingRecords.Length;
            model.TotalNew = model.ExistingRecords.Length;
            model.TSAR = TSAR;
            model.NAR = NAR;

            return model;
        }

        /// <summary>
        /// Deletes the loading rows of one benefit code for the document, through the caller's
        /// command.
        /// </summary>
        public void DeleteLoading(DocumentHeaderModelILAS model, int BENEFIT_CODE, OracleCommand command)
        {
            string deleteQuery = "delete from TK_ILL_DOC_LOADING " + model.GetWhereCond + " and BENEFIT_CODE='" + BENEFIT_CODE.ToString() + "' ";
            DB.ExecuteDML(deleteQuery, command);
        }

        public DataTable GetSavedLoadings(DocumentHeaderModelILAS model)
        {
            return DocHeaderUtilityILAS.GetSavedLoadings(model);
        }
        /// <summary>
        /// Returns one process's comments matched by org, branch and PROCESS_ID only, unlike
        /// GetSavedNotes, which also matches the document key.
        /// </summary>
        public DataTable GetSavedUWNotes(DocumentHeaderModelILAS model, int ProcessId)
        {
            OracleParameter[] parameters1 = { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("BRANCH_ID", model.BranchId)
                                                  , new OracleParameter("PROCESS_ID", ProcessId) };
            String selectQuery = "select to_char(CREATION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') CREATION_DATE,to_char(CREATION_DATE,'hh24:mi:ss') AS CREATION_DATE_TIME, CREATED_BY, COMMENTS from IL_DOC_UW_COMMENTS_UND_T " + DB.GetWhereFromParam(parameters1);
            return DB.ExecuteQuery(selectQuery, parameters1);
        }

        public DataTable GetSavedRiders(DocumentHeaderModelILAS model)
        {
            return DocHeaderUtilityILAS.GetSavedRiders(model);
        }
        /// <summary>
        /// Sets model.RefNo as a side effect, loads the document and returns the rider rows of its
        /// illustration.
        /// </summary>
        public DataTable GetIllustrationRiders(DocumentHeaderModelILAS model)
        {
            model.RefNo = DocHeaderUtilityILAS.GetRefNo(model);
            DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, "O", model.DocType);
            IllustrationHeaderDataModel illustration = doc.GetIllustration();
            string selectQuery = " select BENEFIT_CODE,SUM_ASSURED, CONTRIBUTION,MODE_CONTRIBUTION, RIDER_TERM, PAYMENT_TERM, SA_PERCENT, MONTHLY_AMOUNT, RIDER_RATE from TK_ILL_POS_RIDERS " + illustration.GetWhereCond;
            return DB.ExecuteQuery(selectQuery);
        }

        /// <summary>
        /// Saves riders and loadings in one transaction. The steps run in order: riders, loadings,
        /// decision set to sub-standard, basic benefit and total contribution recalculated,
        /// installments rebuilt. The document is reloaded between steps so each one reads the
        /// values the previous step wrote.
        /// </summary>
        public void SaveLoadings(DocumentHeaderModelILAS model, int ProcessId)
        {
            TransactionHandler trans = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                DocHeaderUtilityILAS.CheckForConverted(model, command);
                string SysDate = DBSyntax.GetSysdateSyntax();
                StringBuilder query = new StringBuilder("");
                //validate loading

                foreach (IllustrationLoadingDataModel row in model.Loadings)
                {
                    // Every loading must have a code. One blank code stops the save before
                    // anything is written.
                    if (string.IsNullOrEmpty(row.LoadingCode))
                    {
                        throw new CustomException("Please select a valid rate against loading.");
                    }
                }

                // GetDocObj returns a fresh object without the posted riders, loadings and benefit
                // code, so they are held here and put back after the reload.
                List<IllustrationRiderDataModel> Riders = model.Riders;
                List<IllustrationLoadingDataModel> Loadings = model.Loadings;
                int BenefitCode = model.BenefitCode;
                model = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, model.RecordType, model.DocType, command);
                model.Riders = Riders;
                model.Loadings = Loadings;
                model.BenefitCode = BenefitCode;
                // Update Rider
                SaveRiders(model, ProcessId, command);

                // Save Loading and Emr
                UnderwritingEntryService service = new UnderwritingEntryService();

                // The loading and EMR rows themselves are written by UnderwritingEntryService,
                // within the same command.
                service.SaveLoadings(model, command);

                // Change Decision
                model = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, model.RecordType, model.DocType, command);
                // Saving loadings always sets the document decision to sub-standard for this
                // process.
                ChangeDocDecisionDataModel model2 = new ChangeDocDecisionDataModel();
                model2.doc = model;
                model2.Remarks = "Decision Changed on Saving Loading";
                model2.DecisionCode = ProjectGlobalValues.UNDWT_DECISION_SUB_STANDARD;
                model2.FromNewUnderwriting = true;
                model2.ProcessId = ProcessId;
                model.DecisionCode = DocHeaderUtilityILAS.ChangeDocDecision(model2, command);


                // Update Total Contribution
                DocHeaderUtilityILAS.UpdateBasicBenefit(model, command);
                // The header total is recalculated after the basic benefit is updated, so it
                // includes the new loading amounts.
                DocHeaderUtilityILAS.UpdateTotalContributionOnHeader(model, command);

                // Update Modals
                model = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, model.RecordType, model.DocType, command);
                // Installments are rebuilt from the reloaded document, using its alteration date.
                new DocAllocationService().UpdateInstallmentsOnFinancialChange(model, command, model.AlterationDate);
            };
            trans.ExecuteTransaction(body);
        }

        /// <summary>
        /// Removes the loading of one benefit, identified by model.BenefitCode, then recalculates
        /// the basic benefit, the header total and the installments in one transaction. The update
        /// uses the model as passed in, and the reload happens only before the installment rebuild.
        /// </summary>
        public void RemoveLoadings(DocumentHeaderModelILAS model)
        {
            TransactionHandler trans = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                DocHeaderUtilityILAS.CheckForConverted(model, command);
                IllustrationRiderDataModel Rider = new IllustrationRiderDataModel();
                Rider.RiderCode = model.BenefitCode;
                DocHeaderUtilityILAS.UpdateRiderRemoveLoading(model, Rider, command);
                DocHeaderUtilityILAS.UpdateBasicBenefit(model, command);
                DocHeaderUtilityILAS.UpdateTotalContributionOnHeader(model, command);

                // Update Modals
                model = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, model.RecordType, model.DocType, command);
                new DocAllocationService().UpdateInstallmentsOnFinancialChange(model, command, model.AlterationDate);
            };
            trans.ExecuteTransaction(body);
        }

        /// <summary>
        /// Applies the posted rider decisions to the document. The basic benefit rider is inserted
        /// first if it has no row yet. Other riders without a row are not inserted but still go
        /// through the updates below. Every rider then has its loading removed or kept according to
        /// its decision, is updated, and has its totals recalculated.
        /// </summary>
        public void SaveRiders(DocumentHeaderModelILAS model, int ProcessId, OracleCommand command)
        {
            DocHeaderUtilityILAS.ValidateDocInputValues(model);

            string SysDate = DBSyntax.GetSysdateSyntax();
            StringBuilder query = new StringBuilder("");
            // header1 holds the stored basic benefit code, term, sum covered and contribution that
            // the inserted basic-benefit row is built from.
            DocumentHeaderModelILAS header1 = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, "O", model.DocType, command);
            DocHeaderUtilityILAS.CheckForConverted(model, command);
            foreach (IllustrationRiderDataModel rider in model.Riders)
            {
                query = new StringBuilder("select 'y' from TK_ILL_DOC_RIDERS ").Append(model.GetWhereCond)
                    .Append(" and BENEFIT_CODE='").Append(rider.RiderCode).Append("' ");
                DataTable dt2 = DB.ExecuteQuery(query.ToString(), command);
                if (dt2.Rows.Count == 0)
                {
                    string ColsInsert = DocHeaderUtilityILAS.GetPKColsForInsert();
                    string ValsInsert = DocHeaderUtilityILAS.GetPKValsForInsert(model);
                    if (rider.RiderCode == header1.BasicBenefitCode)
                    {
                        IllustrationCalculationDataModel calculationDataModel = new IllustrationCalculationDataModel();
                        calculationDataModel.OrgId = model.OrgId;
                        calculationDataModel.MainProductCode = model.MainProductCode;
                        calculationDataModel.SubProductCode = model.SubProductCode;
                        calculationDataModel.Age = header1.Age1;
                        calculationDataModel.Gender = header1.Gender1;
                        calculationDataModel.IssueDate = model.CommDate;
                        calculationDataModel.PaymentTerm = model.PaymentTerm;
                        calculationDataModel.SmokerTag = model.SmokerTag;
                        calculationDataModel.RiderCode = rider.RiderCode;
                        calculationDataModel.EntryAge = model.Age1;
                        BenefitDataModel basicBenefit1 = DocHeaderUtilityILAS.GetBasicBenefitCode(model, command);
                        // The rate is looked up for policy year 1, or for the whole policy term
                        // when the basic benefit is term-wise ("Y"). RiderTerm is then reset to
                        // the header's rider term for the insert.
                        rider.RiderTerm = 1;
                        if (basicBenefit1.TermWiseTag == "Y")
                            rider.RiderTerm = header1.PolicyTerm;
                        calculationDataModel.PolicyYear = rider.RiderTerm;
                        rider.RiderRate = RatingService.GetRiderRate(calculationDataModel, rider, command, false);
                        query = new StringBuilder("insert into TK_ILL_DOC_RIDERS ( ");
                        query.Append(" ").Append(ColsInsert).Append(" ");
                        query.Append(" , BENEFIT_CODE ");
                        query.Append(" ,SUM_ASSURED ");
                        query.Append(" ,CONTRIBUTION ");
                        query.Append(" ,CONTRIBUTION_MODAL ");
                        query.Append(" ,RIDER_TERM ");
                        query.Append(" ,PAYMENT_TERM ");
                        query.Append(" ,SA_PERCENT ");
                        query.Append(" ,MONTHLY_AMOUNT ");
                        query.Append(" ,RIDER_RATE ");
                        query.Append(" ,DECISION_CODE");
                        query.Append(" ,REMARKS");
                        query.Append(" ,CREATED_BY ");
                        query.Append(" ,CREATION_DATE) values ( ");
                        query.Append(ValsInsert).Append(" ");
                        query.Append(" , '").Append(rider.RiderCode).Append("' ");
                        query.Append(" ,'").Append(header1.SumCoveredModal).Append("' ");
                        query.Append(" ,'").Append(header1.BasicContributionAnnual).Append("' ");
                        // The modal contribution is derived from the annual one using the payment
                        // mode through GetModeWiseAmount with "R". The same value is kept on the
                        // rider for later updates.
                        query.Append(" ,'").Append(DocHeaderUtilityILAS.GetModeWiseAmount(header1.BasicContributionAnnual, header1.PaymentMode, 0, "R")).Append("' ");
                        query.Append(" ,'").Append(header1.RiderTerm).Append("' ");
                        query.Append(" ,'").Append(header1.PaymentTerm).Append("' ");
                        query.Append(" ,0 ");
                        query.Append(" ,0 ");
                        query.Append(" ,'").Append(rider.RiderRate).Append("' ");
                        query.Append(" ,'").Append(rider.DecisionCode).Append("' ");
                        query.Append(" ,'").Append(EscapeLiteral(rider.Remarks)).Append("' ");
                        query.Append(" ,'").Append(UserGlobals.GetUserName()).Append("' ");
                        query.Append(" ,").Append(DBSyntax.GetSysdateSyntax()).Append(") ");
                        rider.RiderTerm = header1.RiderTerm;
                        rider.PaymentTerm = header1.PaymentTerm;
                        rider.RiderContribution = header1.BasicContributionAnnual;
                        rider.RiderContributionModal = DocHeaderUtilityILAS.GetModeWiseAmount(header1.BasicContributionAnnual, header1.PaymentMode, 0, "R");
                        DB.ExecuteDML(query.ToString(), command);
                    }

                }
                // Only the basic benefit's decision is pushed to the document decision for this
                // process.
                if (rider.RiderCode == header1.BasicBenefitCode)
                {// Change Decision Code
                    ChangeDocDecisionDataModel model2 = new ChangeDocDecisionDataModel();
                    model2.doc = model;
                    model2.Remarks = "Decision Changed on Saving Riders";
                    model2.DecisionCode = ConversionExtensions.ToInt32(rider.DecisionCode);
                    model2.ProcessId = ProcessId;
                    model2.FromNewUnderwriting = true;
                    model.DecisionCode = DocHeaderUtilityILAS.ChangeDocDecision(model2, command);
                }


                // Any decision other than standard or sub-standard removes the rider's loading.
                if (Convert.ToInt32(rider.DecisionCode) != ProjectGlobalValues.UNDWT_DECISION_SUB_STANDARD &&
                    Convert.ToInt32(rider.DecisionCode) != ProjectGlobalValues.UNDWT_DECISION_STANDARD)
                    DocHeaderUtilityILAS.UpdateRiderRemoveLoading(model, rider, command);

                // Declined and cancel-on-request riders also have their decision written
                // separately, before the general rider update.
                if (Convert.ToInt32(rider.DecisionCode) == ProjectGlobalValues.UNDWT_DECISION_DECLINED ||
                    Convert.ToInt32(rider.DecisionCode) == ProjectGlobalValues.UNDWT_DECISION_CANCEL_ON_REQUEST)
                {
                    DocHeaderUtilityILAS.UpdateRiderDecisionOnly(model, rider, command);
                    DocHeaderUtilityILAS.UpdateRiderRemoveLoading(model, rider, command);
                }
                DocHeaderUtilityILAS.UpdateRider(model, rider, command);

                DocHeaderUtilityILAS.UpdateRiderTotals(model, rider, command);
            }
        }

        /// <summary>
        /// Runs the rider save in its own transaction and then recalculates the header total
        /// contribution.
        /// </summary>
        public void SaveRiders(DocumentHeaderModelILAS model, int ProcessId)
        {
            TransactionHandler trans = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                SaveRiders(model, ProcessId, command);
                DocHeaderUtilityILAS.UpdateTotalContributionOnHeader(model, command);
            };
            trans.ExecuteTransaction(body);
        }

        /// <summary>
        /// Stores the file path on every TK_ILL_DOC_CBC_T row matching the full document key taken
        /// from the model. Numeric key parts are written unquoted and text parts with doubled
        /// quotes.
        /// </summary>
        public void SaveCBCAttachment(CommonParamsDataModel model, string file_path)
        {
            TransactionHandler trans = new TransactionHandler();
            TransactionHandler.TransactionBody body = command =>
            {
                StringBuilder query = new StringBuilder("Update TK_ILL_DOC_CBC_T  ");
                query.Append(" set FILE_PATH='").Append(EscapeLiteral(file_path)).Append("',LAST_UPDATED_BY='")
                    .Append(UserGlobals.GetUserName()).Append("', LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append(" ");
                query.Append(" where org_id=").Append(model.OrgId).Append("");
                query.Append(" and BRANCH_ID=").Append(model.BranchId).Append("");
                query.Append(" and MAIN_PRODUCT_CODE=").Append(model.MainProductCode).Append("");
                query.Append(" and SUB_PRODUCT_CODE=").Append(model.SubProductCode).Append("");
                query.Append(" and TAKAFUL_TYPE='").Append(EscapeLiteral(model.TakafulType)).Append("'");
                query.Append(" and DOCUMENT_TYPE='").Append(EscapeLiteral(model.DocType)).Append("'");
                query.Append(" and RECORD_TYPE='").Append(EscapeLiteral(model.RecordType)).Append("'");
                query.Append(" and DOCUMENT_YEAR='").Append(EscapeLiteral(model.DocYear)).Append("'");
                query.Append(" and ISSUE_COUNT=").Append(model.IssueCount).Append("");
                query.Append(" and ENDORSEMENT_NO='").Append(EscapeLiteral(model.EndorsementNo)).Append("'");
                query.Append(" and APPLICATION_ID=").Append(model.AppId).Append("");
                DB.ExecuteDML(query.ToString(), command);

            };
            trans.ExecuteTransaction(body);
        }

        /// <summary>
        /// Static, so it is shared by every instance in the process. Within this class it is used
        /// only by InsertHeader to serialise process-id allocation.
        /// </summary>
        private static readonly object balanceLock = new object();
        #endregion

        #endregion
    }

}
