/*
 * Reads and copies takaful document data held under a twelve-column document key. The read methods
 * build SQL that matches that key across tables and run it through DB.ExecuteQuery, using the
 * model's where parameters plus any extra bound values. ClonePolicy and CloneProposal each run
 * inside one TransactionHandler body, and every statement shares that body's OracleCommand. Both
 * start from the old document at issue count one and create a new illustration from it. They
 * convert that illustration to a proposal and copy the old proposal's rows into it. ClonePolicy
 * then submits the proposal, sets its decision and turns it into a policy.
 * GetIllustrationSelectedInfo reloads a document and flattens it and its illustration into one
 * display model.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Services.CyveNo;
using FenleRex.WelneLix.CalvoVio;
using GLApp = FenleRex.WelneLix.Models.GLApp;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class ProposalEntryService
    {
        /// <summary>
        /// Returns the deduction lines of the document(s) matched by model.GetWhereParams, one row
        /// per deduction with its setup description, ordered by SERIAL_NO. Header and deduction
        /// rows are joined on all twelve key columns, from ORG_ID through APPLICATION_ID, so a
        /// deduction only shows against the exact issue and endorsement it was saved under.
        /// </summary>
        public DataTable GetSavedDeductions(DocumentHeaderModelILAS model)
        {

            StringBuilder strSQL = new StringBuilder("select b.SERIAL_NO,a.ORG_ID, a.BRANCH_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE ");
            strSQL.Append(" ,a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID  ");
            // CHARGES_TO_DESC turns 1 into 'Owner' and 2 into 'Agent'; any other value, including
            // null, gives a null description. DEDUCTION_AMOUNT has no alias, so its name has to
            // stay unique across the three joined tables.
            strSQL.Append(" ,b.CHARGES_TO,d.DESCRIPTION DEDUCTION_DESCRIPTION,DEDUCTION_AMOUNT,b.DEDUCTION_TYPE,case b.CHARGES_TO WHEN 1 THEN 'Owner' WHEN 2 THEN 'Agent' END CHARGES_TO_DESC ");
            strSQL.Append(" from IL_DOC_HEADER_T a, IL_DOC_DEDUCTION_T b, IL_DEDUCTION_TYPE_SETUP_T d ");
            // The conditions after this all begin with "and", so the helper's output has to supply
            // the where keyword and at least one condition on alias a. The same GetWhereParams
            // array is passed to ExecuteQuery below.
            strSQL.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            strSQL.Append(" and a.ORG_ID = b.ORG_ID ");
            strSQL.Append(" and a.BRANCH_ID = b.BRANCH_ID  ");
            strSQL.Append(" and a.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE  ");
            strSQL.Append(" and a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE  ");
            strSQL.Append(" and a.TAKAFUL_TYPE = b.TAKAFUL_TYPE  ");
            strSQL.Append(" and a.DOCUMENT_TYPE = b.DOCUMENT_TYPE  ");
            strSQL.Append(" and a.DOCUMENT_NO = b.DOCUMENT_NO  ");
            strSQL.Append(" and a.RECORD_TYPE = b.RECORD_TYPE  ");
            strSQL.Append(" and a.DOCUMENT_YEAR = b.DOCUMENT_YEAR  ");
            strSQL.Append(" and a.ISSUE_COUNT = b.ISSUE_COUNT  ");
            strSQL.Append(" and a.ENDORSEMENT_NO = b.ENDORSEMENT_NO  ");
            strSQL.Append(" and a.APPLICATION_ID = b.APPLICATION_ID  ");
            // This is an inner join to the deduction setup, so a deduction whose type has no setup
            // row for the same org is left out of the result.
            strSQL.Append(" and b.ORG_ID = d.ORG_ID  ");
            strSQL.Append(" and b.DEDUCTION_TYPE = d.DEDUCTION_TYPE_CODE  ");
            strSQL.Append(" order by B.SERIAL_NO ");

            return DB.ExecuteQuery(strSQL.ToString(), model.GetWhereParams);
        }

        /// <summary>
        /// Returns the charge lines of the matched document(s) with each charge's setup
        /// description, ordered by CHARGE_CODE. The header-to-charge join uses the same twelve key
        /// columns as GetSavedDeductions.
        /// </summary>
        public DataTable GetSavedCharges(DocumentHeaderModelILAS model)
        {

            StringBuilder strSQL = new StringBuilder("select a.ORG_ID, a.BRANCH_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE  ");
            strSQL.Append(" ,a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID  ");
            // DBSyntax.NVL is spliced in as the function name, so a charge line with no rate or
            // amount comes back as 0 rather than DBNull. AUTO_INSERT is returned as stored.
            strSQL.Append(" ,b.CHARGE_CODE, c.CHARGE_DESC," + DBSyntax.NVL + "(b.CHARGE_RATE, 0) CHARGE_RATE," + DBSyntax.NVL + "( b.CHARGES_AMOUNT, 0 ) CHARGES_AMOUNT,b.AUTO_INSERT  ");
            strSQL.Append(" from IL_DOC_HEADER_T a, IL_DOC_CHARGES_T b, TK_CHARGES_SETUP_T c  ");
            strSQL.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));

            strSQL.Append(" and a.ORG_ID = b.ORG_ID  ");
            strSQL.Append(" and a.BRANCH_ID = b.BRANCH_ID  ");
            strSQL.Append(" and a.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE  ");
            strSQL.Append(" and a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE  ");
            strSQL.Append(" and a.TAKAFUL_TYPE = b.TAKAFUL_TYPE  ");
            strSQL.Append(" and a.DOCUMENT_TYPE = b.DOCUMENT_TYPE  ");
            strSQL.Append(" and a.DOCUMENT_NO = b.DOCUMENT_NO  ");
            strSQL.Append(" and a.RECORD_TYPE = b.RECORD_TYPE  ");
            strSQL.Append(" and a.DOCUMENT_YEAR = b.DOCUMENT_YEAR  ");
            strSQL.Append(" and a.ISSUE_COUNT = b.ISSUE_COUNT  ");
            strSQL.Append(" and a.ENDORSEMENT_NO = b.ENDORSEMENT_NO  ");
            strSQL.Append(" and a.APPLICATION_ID = b.APPLICATION_ID  ");
            // This is an inner join to TK_CHARGES_SETUP_T on org and code, so a charge code with
            // no setup row is dropped from the result.
            strSQL.Append(" and b.ORG_ID = c.ORG_ID  ");
            strSQL.Append(" and b.CHARGE_CODE = c.CHARGE_CODE  ");
            strSQL.Append(" order by b.CHARGE_CODE ");

            return DB.ExecuteQuery(strSQL.ToString(), model.GetWhereParams);
        }

        /// <summary>
        /// Returns the family-history rows of one client on the matched document, ordered by
        /// PERSON_ID. Each row carries the abbreviation and description of its relation code, taken
        /// from the general parameter setup named RELATION.
        /// </summary>
        public DataTable SetCustomQueryForFamilyHistory(DocumentHeaderModelILAS model, String p14)
        {

            StringBuilder strSQLCOLUMNS = new StringBuilder("select a.ORG_ID, a.BRANCH_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO,a.CLIENT_CODE, a.PERSON_ID, a.PERSON_NAME,a.RELATION_CODE,a.AGE,a.DEPENDENT_TAG,a.CAUSE_OF_DEATH,a.AGE_AT_DEATH,a.DIED_TAG,a.APPLICATION_ID,a.STATE_OF_HEALTH,a.OCCUPATION,a.INDIVIDUAL_INCOME,c.ABBREVIATION,c.DESCRIPTION  ");
            strSQLCOLUMNS.Append(" ");

            strSQLCOLUMNS.Append(" from IL_DOC_CLIENT_FAM_HIST_T a, GEN_PARAM_SETUPHD_T b, GEN_PARAM_SETUP_DTL_T c ");
            strSQLCOLUMNS.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            strSQLCOLUMNS.Append(" and a.ORG_ID = b.ORG_ID");
            // The relation is matched by abbreviation against active detail rows only. A person
            // whose relation code has no active detail row does not appear.
            strSQLCOLUMNS.Append(" and a.RELATION_CODE = c.ABBREVIATION ");
            // The header side b is limited to the global parameter application id and the model's
            // org. Detail rows c must share that header's org, application and setup id.
            strSQLCOLUMNS.Append(" and b.ORG_ID=c.ORG_ID and b.APPLICATION_ID=c.APPLICATION_ID and b.SETUP_ID=c.SETUP_ID and b.APPLICATION_ID='" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' and b.ORG_ID='" + model.OrgId.ToString() + "' ");
            strSQLCOLUMNS.Append(" and b.SETUP_NAME='RELATION' and c.ACTIVE='Y' ");
            strSQLCOLUMNS.Append(" and a.CLIENT_CODE=:CLIENT_CODE ");
            strSQLCOLUMNS.Append(" order by a.PERSON_ID");

            // CLIENT_CODE is bound after the model's where parameters. A null p14 is sent as
            // DBNull, and a comparison with null matches no row, so a null p14 yields an empty
            // table.
            var aPara = model.GetWhereParams.Concat(new[] { new OracleParameter("CLIENT_CODE", (object)p14 ?? DBNull.Value) }).ToArray();
            return DB.ExecuteQuery(strSQLCOLUMNS.ToString(), aPara);
        }

        /// <summary>
        /// Returns the payment modes loaded for one sub product, each with its flat amount, loading
        /// rate and description from the 'PAYMENT MODE' parameter setup. Only ORG_ID and
        /// SUB_PRODUCT_CODE are bound; the application id is written into the SQL text.
        /// </summary>
        public DataTable GetPaymentMode(int ORG_ID, string SUB_PRODUCT_CODE)
        {
            var aPara = new[]{ new OracleParameter("ORG_ID", ORG_ID),
                                new OracleParameter("SUB_PRODUCT_CODE", SUB_PRODUCT_CODE) };

            var fromClause = "GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b, GLAS_SUB_PROD_P_MODE_LOAD_T c";
            var whereClause = "where a.ORG_ID = b.ORG_ID and b.ORG_ID = c.ORG_ID and a.SETUP_ID = b.SETUP_ID and b.ABBREVIATION = c.PAYMENT_MODE and a.ORG_ID=:ORG_ID and a.SETUP_NAME='PAYMENT MODE' and a.APPLICATION_ID= " + ProjectGlobalValues.GlobalParameterAppId.ToString() + " and c.SUB_PRODUCT_CODE= :SUB_PRODUCT_CODE";
            var strSQLColumns = string.Format("c.ORG_ID, c.PAYMENT_MODE, C.FLAT_AMOUNT,c.LOADING_RATE, b.ABBREVIATION,b.DESCRIPTION");
            var strSQL = new StringBuilder("select ").Append(strSQLColumns).Append(" from ").Append(fromClause).Append(" ").Append(whereClause).ToString();
            return DB.ExecuteQuery(strSQL, aPara);
        }

        /// <summary>
        /// Clones an existing policy into a new policy in one transaction and returns the new
        /// header. The reference key is resolved and re-read at issue count one. Its proposal and
        /// illustration become the source for a new illustration, which is converted to a proposal.
        /// That proposal gets the old rows copied in, is submitted with the standard decision, and
        /// is then converted to a policy. Allocation data is cleared and the total contribution is
        /// refreshed last. NewPolicy is set inside the delegate, so it stays null unless the body
        /// reaches CreateDocument.
        /// </summary>
        public DocumentHeaderModelILAS ClonePolicy(string ReferenceKey)
        {
            DocumentHeaderModelILAS NewPolicy = null;
            TransactionHandler zealTransObj = new TransactionHandler();

            TransactionHandler.TransactionBody transactionbody = new TransactionHandler.TransactionBody(delegate (OracleCommand command)
            {
                // The key is first resolved to a document and then reloaded at issue count one, so
                // the clone always starts from the first issue and not from a later one.
                var oldPolicyDoc = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(ReferenceKey);
                var OldPolicy = DocHeaderUtilityILAS.GetDocObjWithIssueCountOne(oldPolicyDoc.ReferenceKey, oldPolicyDoc.RecordType, oldPolicyDoc.DocType, command);
                var originalProposal = OldPolicy.GetProposal(command);

                var illustrationDoc = OldPolicy.GetIllustration(command);

                // This one posting model is used for the illustration, the proposal conversion and
                // the final policy creation. Every field set on it below (ParamsPost, swap arrays,
                // MODULE_CODE, FillPostingModel values) is still present when CreateDocument runs
                // at the end.
                var postingModel = new PostingDataModel()
                {
                    ORG_ID = originalProposal.OrgId,
                    BRANCH_ID = originalProposal.BranchId,
                    REF_NO = originalProposal.BaseDocNo,
                    DOC_TYPE = originalProposal.DocType,
                    CloneDocument = true,
                    PostingDocILAS = originalProposal,
                    PostingDocIllustration = illustrationDoc
                };

                IllustrationHeaderDataModel NewIllustration = IllustrationUtil.CreateDocument(postingModel, command);
                // The created illustration is read back by its reference key, so the values copied
                // into ParamsPost come from the stored record.
                NewIllustration = IllustrationHeaderUtility.GetDocObj(NewIllustration.ReferenceKey, command);

                // This is the same object as postingModel, not a copy, so changes made through
                // either name affect both.
                var oPostingModelForProposal = postingModel;

                // The new illustration's org, branch, product codes, number, year, issue count and
                // application id go into ParamsPost. ConvertToProposal then has these values to
                // work with.
                CommonParamsDataModelForPost oParamsPost = new CommonParamsDataModelForPost();
                oParamsPost.o = NewIllustration.OrgId.ToString() ?? "";
                oParamsPost.p3 = NewIllustration.BranchId.ToString() ?? "";
                oParamsPost.p1 = NewIllustration.MainProductCode.ToString() ?? "";
                oParamsPost.p8 = NewIllustration.SubProductCode.ToString() ?? "";
                oParamsPost.p6 = NewIllustration.DocNo;
                oParamsPost.p5 = NewIllustration.DocYear;
                oParamsPost.p7 = NewIllustration.IssueCount;
                oParamsPost.p4 = NewIllustration.ApplicationId;
                oPostingModelForProposal.ParamsPost = oParamsPost;

                var NewProposal = DocHeaderUtilityILAS.ConvertToProposal(oPostingModelForProposal, command);
                // After conversion, the new header's PAYER_SAME_TAG is overwritten with the old
                // policy's value. A null tag is written as DBNull.
                var strUpdatePayerSame = new StringBuilder("Update IL_DOC_HEADER_T SET PAYER_SAME_TAG = :PAYER_SAME_TAG ")
                    .Append(NewProposal.GetWhereCond);
                var aParaPayerSame = new[] { new OracleParameter("PAYER_SAME_TAG", (object)OldPolicy.PayerSameTag ?? DBNull.Value) };
                DB.ExecuteDML(strUpdatePayerSame.ToString(), aParaPayerSame, command);

                oPostingModelForProposal.SwappingCols = new string[] { };
                oPostingModelForProposal.WithSwappingCols = new string[] { };
                oPostingModelForProposal.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;

                // FillPostingModel is called after the module code and empty swap arrays are set,
                // and it reads from the old issue-one policy.
                DocHeaderUtilityILAS.FillPostingModel(oPostingModelForProposal, OldPolicy);

                // These lists are passed to CopyRecordInternal as the column sets for each table;
                // the installments table uses its own list.
                List<string> ILDocColsToCopied = DocHeaderUtilityILAS.GetIgnoredColumns(oPostingModelForProposal);
                List<string> HeaderColsToCopied = DocHeaderUtilityILAS.GetIgnoredColumnsDocHeader(oPostingModelForProposal);
                List<string> InstallmentColsToCopied = DocHeaderUtilityILAS.GetIgnoredColumnsForInstallment();

                // Contact rows and rows in every table whose name contains IL_DOC_CLIENT_ (for
                // example IL_DOC_CLIENT_FAM_HIST_T) are deleted from the new proposal first.
                // Without this, copied rows could clash with rows the conversion already wrote and
                // be skipped by the unique-constraint catch below.
                SortedDictionary<int, string> ImageTables = DocHeaderUtilityILAS.GetProposalTables();
                foreach (var t in ImageTables)
                {
                    String Value = t.Value;
                    if (Value == "IL_DOC_CONTACT_T" || Value.Contains("IL_DOC_CLIENT_"))
                        DB.DeleteRecord(Value, NewProposal.GetWhereParams, command);

                }
                // LINQ Reverse walks the sorted table map from the highest key to the lowest. The
                // header table is skipped because ConvertToProposal and the updates above already
                // produced the new header.
                foreach (var oItem in DocHeaderUtilityILAS.GetProposalTables().Reverse())
                {
                    string strTableName = oItem.Value;
                    try
                    {
                        if (strTableName == "IL_DOC_HEADER_T")
                        { }
                        else if (strTableName == "IL_DOC_INSTALLMENTS_T")
                            DocHeaderUtilityILAS.CopyRecordInternal(strTableName, oPostingModelForProposal, InstallmentColsToCopied, originalProposal, NewProposal, command);
                        else
                            DocHeaderUtilityILAS.CopyRecordInternal(strTableName, oPostingModelForProposal, ILDocColsToCopied, originalProposal, NewProposal, command);
                    }
                    catch (Exception Ex)
                    {
                        // An error whose message contains "unique constraint" is swallowed, so the
                        // loop goes on to the next table. Any other error is rethrown and ends the
                        // whole transaction.
                        if (!Ex.Message.Contains("unique constraint"))
                            throw Ex;
                    }
                }

                // The checklist is copied by its own helper after the table loop, not as one of
                // the proposal tables.
                DocHeaderUtilityILAS.CopyChecklist(originalProposal, NewProposal, command);

                // The new proposal is marked submitted by the current user with the standard
                // underwriting decision, and the old policy's risk profile is carried over. The
                // current user is also recorded as approver and last updater.
                var strUpdateService = new StringBuilder("update IL_DOC_HEADER_T  ");
                strUpdateService.Append(" set  ");
                strUpdateService.Append(" SUBMIT_TAG='Y', SUBMIT_DATE=sysdate, SUBMIT_BY=:SUBMIT_BY ");
                strUpdateService.Append(" ,UNDWT_DECISION='" + ProjectGlobalValues.UNDWT_DECISION_STANDARD.ToString() + "' ");
                strUpdateService.Append(" ,RISK_PROFILE=:RISK_PROFILE ");
                strUpdateService.Append(" ,PROPOSAL_APPROVED_BY=:PROPOSAL_APPROVED_BY ");
                // The where clause comes from NewProposal.GetWhereParams. Those parameters are
                // appended after the four named ones, so every placeholder in the statement has a
                // value.
                strUpdateService.Append(",LAST_UPDATED_BY=:LAST_UPDATED_BY, LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ").Append(DB.GetWhereFromParam(NewProposal.GetWhereParams));
                var aParaService = new[] {
                    new OracleParameter("SUBMIT_BY", (object)UserGlobals.GetUserName() ?? DBNull.Value),
                    new OracleParameter("RISK_PROFILE", (object)OldPolicy.RiskProfile ?? DBNull.Value),
                    new OracleParameter("PROPOSAL_APPROVED_BY", (object)UserGlobals.GetUserName() ?? DBNull.Value),
                    new OracleParameter("LAST_UPDATED_BY", (object)UserGlobals.GetUserName() ?? DBNull.Value)
                }.Concat(NewProposal.GetWhereParams).ToArray();
                DB.ExecuteDML(strUpdateService.ToString(), aParaService, command);

                // This records the standard decision on the new proposal within the same
                // transaction. FromNewUnderwriting follows the proposal's FromPMDUnderwriting
                // flag.
                var objDecisionProposal = new ChangeDocDecisionDataModel();
                objDecisionProposal.doc = NewProposal;
                objDecisionProposal.Remarks = "Changed from Clone Policy";
                objDecisionProposal.DecisionCode = ProjectGlobalValues.UNDWT_DECISION_STANDARD;
                objDecisionProposal.SystemDecision = false;
                objDecisionProposal.DecisionRemarks = "Changed from Clone Policy";
                objDecisionProposal.StatusDate = DateTime.Now.ToString("dd/MM/yyyy");
                objDecisionProposal.FromNewUnderwriting = NewProposal.FromPMDUnderwriting;

                oldPolicyDoc.DecisionCode = DocHeaderUtilityILAS.ChangeDocDecision(objDecisionProposal, command);
                // until here policy proposed


                // move policy further
                postingModel.PostingDocILAS = NewProposal;
                postingModel.ConvertToPolicy = true;
                postingModel.NEW_DOC_TYPE = "P";
                postingModel.ExpectedCommDate = OldPolicy.CommDate;

                NewPolicy = DocHeaderUtilityILAS.CreateDocument(postingModel, command);

                // This is the same decision step, now applied to the new policy, with
                // FromNewUnderwriting forced to false.
                var objDecisionPolicy = new ChangeDocDecisionDataModel();
                objDecisionPolicy.doc = NewPolicy;
                objDecisionPolicy.Remarks = "Changed from Clone Policy";
                objDecisionPolicy.DecisionCode = ProjectGlobalValues.UNDWT_DECISION_STANDARD;
                objDecisionPolicy.SystemDecision = false;
                objDecisionPolicy.DecisionRemarks = "Changed from Clone Policy";
                objDecisionPolicy.StatusDate = DateTime.Now.ToString("dd/MM/yyyy");
                objDecisionPolicy.FromNewUnderwriting = false;

                oldPolicyDoc.DecisionCode = DocHeaderUtilityILAS.ChangeDocDecision(objDecisionPolicy, command);

                // Allocation data of the new policy is deleted before the total contribution on
                // its header is recomputed. Both run on the transaction's command.
                var objServiceAllocationService = new DocAllocationService();
                objServiceAllocationService.DeleteData(NewPolicy, false, command);
                DocHeaderUtilityILAS.UpdateTotalContributionOnHeader(NewPolicy, command);



            });
            // Runs the delegate with the transaction's command, so every statement above belongs
            // to one unit of work.
            zealTransObj.ExecuteTransaction(transactionbody);

            return NewPolicy;
        }

        /// <summary>
        /// Clones a proposal in one transaction and returns the new proposal header. It follows the
        /// first half of ClonePolicy: new illustration, conversion, payer tag, row copy and
        /// checklist. There is no submit, decision or policy step. With FromProposal true, the
        /// reference key itself is read as the source proposal; otherwise it is treated as a policy
        /// and its proposal is used.
        /// </summary>
        public DocumentHeaderModelILAS CloneProposal(string ReferenceKey,bool FromProposal = false)
        {
            DocumentHeaderModelILAS NewProposal = null;
            TransactionHandler zealTransObj = new TransactionHandler();

            TransactionHandler.TransactionBody transactionbody = new TransactionHandler.TransactionBody(delegate (OracleCommand command)
            {
                var oldPolicyDoc = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(ReferenceKey);
                // OldPolicy is loaded at issue count one in both modes. It still supplies the
                // illustration, PAYER_SAME_TAG and the FillPostingModel values even when
                // FromProposal is true.
                var OldPolicy = DocHeaderUtilityILAS.GetDocObjWithIssueCountOne(oldPolicyDoc.ReferenceKey, oldPolicyDoc.RecordType, oldPolicyDoc.DocType, command);
                DocumentHeaderModelILAS originalProposal = new DocumentHeaderModelILAS();
                // The object created on the line above is replaced in both branches. In proposal
                // mode, GetDocObj re-reads the same key, record type and document type with the
                // flags shown.
                if (FromProposal==false)
                    originalProposal = OldPolicy.GetProposal(command);
                else
                    originalProposal = DocHeaderUtilityILAS.GetDocObj(oldPolicyDoc.ReferenceKey, oldPolicyDoc.RecordType, oldPolicyDoc.DocType, command,false,true,false,false);

                var illustrationDoc = OldPolicy.GetIllustration(command);

                var postingModel = new PostingDataModel()
                {
                    ORG_ID = originalProposal.OrgId,
                    BRANCH_ID = originalProposal.BranchId,
                    REF_NO = originalProposal.BaseDocNo,
                    DOC_TYPE = originalProposal.DocType,
                    CloneDocument = true,
                    PostingDocILAS = originalProposal,
                    PostingDocIllustration = illustrationDoc
                };

                IllustrationHeaderDataModel NewIllustration = IllustrationUtil.CreateDocument(postingModel, command);
                NewIllustration = IllustrationHeaderUtility.GetDocObj(NewIllustration.ReferenceKey, command);


                var oPostingModelForProposal = postingModel;

                CommonParamsDataModelForPost oParamsPost = new CommonParamsDataModelForPost();
                oParamsPost.o = NewIllustration.OrgId.ToString() ?? "";
                oParamsPost.p3 = NewIllustration.BranchId.ToString() ?? "";
                oParamsPost.p1 = NewIllustration.MainProductCode.ToString() ?? "";
                oParamsPost.p8 = NewIllustration.SubProductCode.ToString() ?? "";
                oParamsPost.p6 = NewIllustration.DocNo;
                oParamsPost.p5 = NewIllustration.DocYear;
                oParamsPost.p7 = NewIllustration.IssueCount;
                oParamsPost.p4 = NewIllustration.ApplicationId;
                oPostingModelForProposal.ParamsPost = oParamsPost;

                // NewProposal is the variable this method returns, so it is set here inside the
                // delegate and stays null if the body fails earlier.
                NewProposal = DocHeaderUtilityILAS.ConvertToProposal(oPostingModelForProposal, command);
                var strUpdatePayerSame = new StringBuilder("Update IL_DOC_HEADER_T SET PAYER_SAME_TAG = :PAYER_SAME_TAG ")
                    .Append(NewProposal.GetWhereCond);
                var aParaPayerSame = new[] { new OracleParameter("PAYER_SAME_TAG", (object)OldPolicy.PayerSameTag ?? DBNull.Value) };
                DB.ExecuteDML(strUpdatePayerSame.ToString(), aParaPayerSame, command);

                oPostingModelForProposal.SwappingCols = new string[] { };
                oPostingModelForProposal.WithSwappingCols = new string[] { };
                oPostingModelForProposal.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;

                DocHeaderUtilityILAS.FillPostingModel(oPostingModelForProposal, OldPolicy);

                List<string> ILDocColsToCopied = DocHeaderUtilityILAS.GetIgnoredColumns(oPostingModelForProposal);
                List<string> HeaderColsToCopied = DocHeaderUtilityILAS.GetIgnoredColumnsDocHeader(oPostingModelForProposal);
                List<string> InstallmentColsToCopied = DocHeaderUtilityILAS.GetIgnoredColumnsForInstallment();

                SortedDictionary<int, string> ImageTables = DocHeaderUtilityILAS.GetProposalTables();
                foreach (var t in ImageTables)
                {
                    String Value = t.Value;
                    // These are the same pre-copy deletions as in ClonePolicy, so copied contact
                    // and client rows replace the ones the conversion wrote.
                    if (Value == "IL_DOC_CONTACT_T" || Value.Contains("IL_DOC_CLIENT_"))
                        DB.DeleteRecord(Value, NewProposal.GetWhereParams, command);

                }
                // The copy runs from the highest table key to the lowest, skips the header and
                // swallows unique-constraint errors, as in ClonePolicy.
                foreach (var oItem in DocHeaderUtilityILAS.GetProposalTables().Reverse())
                {
                    string strTableName = oItem.Value;
                    try
                    {
                        if (strTableName == "IL_DOC_HEADER_T")
                        { }
                        else if (strTableName == "IL_DOC_INSTALLMENTS_T")
                            DocHeaderUtilityILAS.CopyRecordInternal(strTableName, oPostingModelForProposal, InstallmentColsToCopied, originalProposal, NewProposal, command);
                        else
                            DocHeaderUtilityILAS.CopyRecordInternal(strTableName, oPostingModelForProposal, ILDocColsToCopied, originalProposal, NewProposal, command);
                    }
                    catch (Exception Ex)
                    {
                        if (!Ex.Message.Contains("unique constraint"))
                            throw Ex;
                    }
                }

                // The body ends after the checklist copy, which leaves the new proposal
                // unsubmitted and without a decision change.
                DocHeaderUtilityILAS.CopyChecklist(originalProposal, NewProposal, command);

            });
            zealTransObj.ExecuteTransaction(transactionbody);

            return NewProposal;
        }

        /// <summary>
        /// Builds the illustration summary shown for a document. It reloads the document, reads its
        /// illustration and product description, and turns stored codes into display labels. It
        /// adds funds, FAP, growth and inflation rates, month-wise illustration data and riders.
        /// Lookups run without a command (null), so they are outside any transaction.
        /// </summary>
        public IllustrationSelectedInfoDataModel GetIllustrationSelectedInfo(DocumentHeaderModelILAS docObj, bool FromCurrentRecord = true)
        {
            // A document counts as a proposal only when RecordType is "O" and EndorsementNo is
            // "0". For example, "O" with endorsement "1" gives false.
            bool FromProposal = (docObj.RecordType == "O" && docObj.EndorsementNo == "0");


            // docObj now refers to the reloaded object, so the later change to RecordType affects
            // that copy and not the caller's argument.
            docObj = DocHeaderUtilityILAS.GetDocObj(docObj.ReferenceKey, docObj.RecordType, docObj.DocType, null, false, !FromProposal, false, FromCurrentRecord);

            IllustrationSelectedInfoDataModel _model = new IllustrationSelectedInfoDataModel();
            var IllustrationDoc = docObj.GetIllustration();

            CommonParamsService oCommonParamsService = new CommonParamsService();
            Int32 p2 = Convert.ToInt32(CacheManager.GetReserveWord("GENERAL_PARAMETER_APP_ID"));

            var mainProduct = ProductSetupService.GetProductInfo(IllustrationDoc.OrgId, IllustrationDoc.MainProductCode, IllustrationDoc.SubProductCode);

            _model.Age = IllustrationDoc.Age1.ToString();
            _model.CNICNo = IllustrationDoc.CNICNo;
            _model.ExpectedCommencementDate = IllustrationDoc.CommDate;
            _model.AnnualBasicContribution = IllustrationDoc.BasicContributionAnnual;
            _model.Gender = IllustrationDoc.Gender1;
            // "M" and "F" become "Male" and "Female"; any other gender code is shown unchanged.
            if (_model.Gender == "M")
                _model.Gender = "Male";
            else if (_model.Gender == "F")
                _model.Gender = "Female";
            _model.PayingTerm = IllustrationDoc.PaymentTerm;
            _model.ReferenceNo = IllustrationDoc.RefNo;
            _model.Name = IllustrationDoc.Name1;
            _model.MiddleName = IllustrationDoc.MiddleName1;
            _model.LastName = IllustrationDoc.LastName1;
            _model.MainPlan = mainProduct.DESCRIPTION;
            _model.SubProductCode = IllustrationDoc.SubProductCode;
            _model.IssueCount = IllustrationDoc.IssueCount;
            _model.Title = IllustrationDoc.TitleDesc;
            _model.DateofBirth = IllustrationDoc.DOB;
            _model.MobileNo = IllustrationDoc.MobileNo;
            _model.ParticipantName = docObj.ClientDesc;

            // Payment mode, participant name and membership term come from the reloaded document,
            // while most other fields come from its illustration.
            _model.ModeOfPayment = docObj.PaymentModeDesc;
            _model.BasicContributionModal = IllustrationDoc.BasicContributionModal;
            _model.TotalContributionModal = IllustrationDoc.TotalContributionModal;
            _model.ExpectedCommencementDate = IllustrationDoc.CommDate;

            // Agent, model, channel, partner and partner branch names use the document's org
            // together with the ids stored on the illustration.
            _model.Agent = DocHeaderUtilityILAS.GetAgentName(docObj.OrgId, IllustrationDoc.AgentId);
            _model.Model = DocHeaderUtilityILAS.GetModelName(docObj.OrgId, IllustrationDoc.ChannelId, IllustrationDoc.ModelId);
            _model.Channel = DocHeaderUtilityILAS.GetChannelName(docObj.OrgId, IllustrationDoc.ChannelId);
            _model.Partner = DocHeaderUtilityILAS.GetPartnerName(docObj.OrgId, IllustrationDoc.PartnerId);
            (_model.SuiteAnalysisTabAllowed, _model.SuiteAnalysisTabShowScore) = DocHeaderUtilityILAS.GetPartnerSuiteAnalysisTag(docObj.OrgId, IllustrationDoc.PartnerId);
            _model.PartnerBranch = DocHeaderUtilityILAS.GetPartnerBranchName(docObj.OrgId, IllustrationDoc.PartnerId, IllustrationDoc.PartnerBranchId);
            _model.TaxStatus = IllustrationDoc.TaxStatus;
            // "A" becomes "Filer" and "IA" becomes "Non-Filer"; any other status is shown
            // unchanged.
            if (_model.TaxStatus == "A")
                _model.TaxStatus = "Filer";
            else if (_model.TaxStatus == "IA")
                _model.TaxStatus = "Non-Filer";
            // The label stays empty when the calculation type is neither "M" nor "A".
            _model.CalculationTypeDesc = "";
            if (IllustrationDoc.CalculationType == "M")
                _model.CalculationTypeDesc = "Define Contribution Manually";
            else if (IllustrationDoc.CalculationType == "A")
                _model.CalculationTypeDesc = "Calculate Contribution based on Target";

            _model.MembershipTerm = docObj.PolicyTerm;
            _model.ModalContribution = IllustrationDoc.BasicContributionModal;
            _model.CoverMultiple = IllustrationDoc.CoverMultiple;
            _model.FaceValue = IllustrationDoc.SumCoveredModal;
            // The indexation rates are scaled for percentage display; for example, a stored 0.05
            // becomes 5.
            _model.FaceValueIndexation = IllustrationDoc.SumCoveredIndexation * 100;
            _model.ContributionIndexation = IllustrationDoc.ContributionIndexation * 100;

            // Funds with a zero share are removed, so only funds that hold part of the allocation
            // are listed.
            _model.FundsDetails = DocHeaderUtilityILAS.GetFunds(docObj, null, false, FromCurrentRecord).Where(f => f.FundShare != 0).ToArray();
            _model.FAPDetails = IllustrationDoc.FAP.ToArray();

            var model = new CommonParamsDataModel()
            {
                OrgId = IllustrationDoc.OrgId,
            };
            // Growth and inflation rates are looked up by the illustration's org alone.
            _model.GrowthRates = new CommonParamsILASService().GetGrowthRates(model);
            _model.InflationRates = new CommonParamsILASService().GetInflationRates(model);

            _model.IllustrationInflationData = new IllustrationService().GetIllustrationInflationDataMonthWise(IllustrationDoc);
            _model.IllustrationDetail = new IllustrationService().GetIllustrationDetailMonthWise(IllustrationDoc);
            _model.RefNo = IllustrationDoc.RefNo;
            _model.RefNoKey = IllustrationDoc.ReferenceKey;

            // An endorsed document's riders are read with RecordType forced to "P" on the reloaded
            // object. An unendorsed one uses its own record type.
            if (docObj.EndorsementNo == "0")
                _model.RidersDetails = DocHeaderUtilityILAS.GetRiders(docObj, null).ToArray();
            else
            {
                docObj.RecordType = "P";

                _model.RidersDetails = DocHeaderUtilityILAS.GetRiders(docObj, null).ToArray();
            }
            // For endorsed documents the illustration rider list is the same array as
            // RidersDetails, not the illustration's own riders.
            if (docObj.EndorsementNo == "0")
                _model.RidersDetailsIllustration = IllustrationDoc.Riders.ToArray();
            else
                _model.RidersDetailsIllustration = _model.RidersDetails;

            return _model;
        }

        /// <summary>
        /// Reads the AUTO_RENEWAL_TOPUP_TAG of one sub product matched on org and both product
        /// codes. A null tag comes back as 'N', and no matching sub product gives an empty table.
        /// </summary>
        public DataTable GetRenewalOnProduct(CommonParamsDataModel model)
        {
            Oracle.ManagedDataAccess.Client.OracleParameter[] aPara = {
                     new OracleParameter("ORG_ID" , model.OrgId),
                     new OracleParameter("MAIN_PRODUCT_CODE" , model.MainProductCode),
                     new OracleParameter("SUB_PRODUCT_CODE" , model.SubProductCode)
            };

            String strSQLFROM = "GLAS_SUB_PRODUCT_SETUP_T ";
            var strSQLWHERE = DB.GetWhereFromParam(aPara);
            var strSQLCOLUMNS = "NVL(AUTO_RENEWAL_TOPUP_TAG,'N') AUTO_RENEWAL_TOPUP_TAG";
            var strSQL = new StringBuilder("select ").Append(strSQLCOLUMNS).Append(" from ").Append(strSQLFROM).Append(" ").Append(strSQLWHERE).ToString();
            return DB.ExecuteQuery(strSQL, aPara);
        }
    }
}
