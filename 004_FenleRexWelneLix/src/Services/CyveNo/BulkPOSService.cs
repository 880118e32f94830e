/*
 * Runs a bulk issuance batch kept in BULK_POSHD_T (a header row) and BULK_POSDTL_T (detail rows
 * keyed by DTL_SR_NO). SaveHeader allocates the batch id. SaveIllustrationRecords then runs three
 * stages in order: create an illustration with its default funds, convert it to a proposal, then
 * write need-analysis rows. Each stage re-queries the detail rows through GetBulkDetailQuery with
 * its own filters. In those stages each detail row runs in its own transaction, and a failing row
 * gets ERROR_REMARKS and REPROCESS_TAG='Y' written back instead of stopping the batch. The
 * remaining methods read headers and details for display, insert a beneficiary and check
 * beneficiary and guardian ages.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Policy;
using System.Text;
using System.Web.Http.Results;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Services.ILAS;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.CyveNo
{
    /// <summary>
    /// The only instance state is _IllustrationService. Each public method builds its own SQL text
    /// and runs it either directly through DB or inside a TransactionHandler body that receives the
    /// OracleCommand to use.
    /// </summary>
    public class BulkPosService
    {
        /// <summary>
        /// Shared by CreateIllustrations, SaveIllustration and SaveIllustrationFunds. Each call
        /// passes in the current transaction's command, so one instance serves every row and every
        /// transaction.
        /// </summary>
        private IllustrationService _IllustrationService = new IllustrationService();
        /// <summary>
        /// Request model passed through the batch methods. OrgId and BulkPosId together select the
        /// header row and its detail rows. ApplicationId is copied onto each illustration in
        /// CreateIllustrations, and SaveHeader reads the product codes and ProcessRemarks.
        /// </summary>
        public class BulkPosHeaderModel
        {
            public int OrgId { get; set; }
            public int BulkPosId { get; set; }
            public string ProcessDate { get; set; }
            public string ProcessRemarks { get; set; }
            public int MainProductCode { get; set; }
            public int SubProductCode { get; set; }
            public string ApplicationId { get; set; }

            public int BranchId { get; set; }
            public string MasterRefNo { get; set; }
            public BulkPosHeaderModel[] BulkPosHeadersData { get; set; }
        }
        /// <summary>
        /// Allocates the next BULK_POS_ID and inserts the header in one transaction. It returns
        /// that id so the caller can attach detail rows and later pass it back as BulkPosId.
        /// MaxRecordNumber is assigned inside the delegate and read after ExecuteTransaction
        /// returns, so the result is whatever value the body assigned.
        /// </summary>
        public int SaveHeader(BulkPosHeaderModel ReqModel)
        {
            int MaxRecordNumber = 0;
            TransactionHandler trns = new TransactionHandler();
            TransactionHandler.TransactionBody trnsDef = delegate (OracleCommand command)
            {
                string SysDate = DBSyntax.GetSysdateSyntax();
                // The exclusive lock is taken before the maximum is read, so two concurrent calls
                // cannot both read the same maximum and insert the same id. Oracle holds a table
                // lock until the transaction ends, which covers the INSERT that follows.
                DB.ExecuteDML("LOCK TABLE BULK_POSHD_T IN EXCLUSIVE MODE", command);
                // NVL turns the NULL from an empty table into 0. With no headers the new id is 1;
                // with a highest id of 41 it is 42.
                DataTable dt = DB.ExecuteQuery("SELECT " + DBSyntax.NVL + "(max(BULK_POS_ID),0)+1 FROM BULK_POSHD_T", command);

                MaxRecordNumber = Convert.ToInt32(dt.Rows[0][0].ToString());
                // Single quotes are doubled because the remarks are spliced into a quoted SQL
                // literal: it's becomes it''s. A null ProcessRemarks becomes an empty string.
                string Remarks = (ReqModel.ProcessRemarks ?? string.Empty).Replace("'", "''");
                StringBuilder Query_header = new StringBuilder("INSERT INTO BULK_POSHD_T (ORG_ID,BULK_POS_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,PROCESS_DATE,REMARKS,CREATED_BY,CREATED_AT) VALUES");
                // PROCESS_DATE and CREATED_AT both use the database's current-date syntax rather
                // than a client value. CREATED_BY is the logged-in user name.
                Query_header.Append(" (" + ReqModel.OrgId.ToString() + "," + MaxRecordNumber.ToString() + "," + ReqModel.MainProductCode.ToString() + "," + ReqModel.SubProductCode.ToString() + "," + SysDate + ",'" + Remarks + "','" + UserGlobals.GetUserName() + "'," + SysDate + ")");

                DB.ExecuteDML(Query_header.ToString(), command);
            };
            trns.ExecuteTransaction(trnsDef);
            return MaxRecordNumber;
        }

        /// <summary>
        /// This runs a parameterised DML statement on the given command. A duplicate key surfaces
        /// as a CustomException, and any other error is logged and rethrown unchanged.
        /// </summary>
        public void ExecuteQuery(string query, OracleParameter[] query_params, OracleCommand command)
        {
            try
            {

                DB.ExecuteDML(query.ToString(), query_params, command);
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                // The duplicate test is a substring match on Message, so it depends on the Oracle
                // error code appearing in the message text.
                if (ex.Message.Contains("ORA-00001"))
                {
                    throw new CustomException("Record Already Exists");
                }
                throw;
            }
        }

        /// <summary>
        /// Runs the three stages strictly in this order. Each stage queries BULK_POSDTL_T afresh,
        /// so a row that gets DOCUMENT_NO in CreateIllustrations is picked up by ConvertToProposal
        /// in the same call, and one that gets MASTER_REF_NO is picked up by ProposalSubmit.
        /// Per-row failures are caught inside the stages, so the fixed message comes back even when
        /// rows failed; only ERROR_REMARKS shows which ones. A rerun skips work a row has already
        /// completed, because each stage's filter excludes rows that already carry that stage's
        /// output.
        /// </summary>
        public string SaveIllustrationRecords(BulkPosHeaderModel ReqModel)
        {
            CreateIllustrations(ReqModel);
            ConvertToProposal(ReqModel);
            ProposalSubmit(ReqModel);
            return "Records has been processed";
        }
        /// <summary>
        /// Reads the IS_PROCESS flag that UpdateRecord sets to 'Y'. The table comes back empty when
        /// no header matches ProcessId, so callers must check the row count before reading a value.
        /// </summary>
        public DataTable CheckFlag(CommonParamsDataModel model)
        {
            StringBuilder quer = new StringBuilder("Select IS_PROCESS FROM BULK_POSHD_T WHERE ORG_ID = ").Append(model.OrgId).Append(" AND BULK_POS_ID = ").Append(model.ProcessId);
            return DB.ExecuteQuery(quer.ToString());
        }
        /// <summary>
        /// Marks the batch header as processed by setting IS_PROCESS to 'Y'. Detail rows are not
        /// touched, and the returned message is fixed.
        /// </summary>
        public string UpdateRecord(BulkPosHeaderModel ReqModel)
        {
            TransactionHandler trns = new TransactionHandler();
            TransactionHandler.TransactionBody trnsDef = delegate (OracleCommand command)
            {
                StringBuilder Query_header = new StringBuilder("UPDATE BULK_POSHD_T SET IS_PROCESS='Y'").Append(" WHERE ORG_ID=").Append(ReqModel.OrgId)
                    .Append(" AND BULK_POS_ID=").Append(ReqModel.BulkPosId);
                DB.ExecuteDML(Query_header.ToString());
            };
            trns.ExecuteTransaction(trnsDef);
            return "Record Has Been Locked";
        }

        /// <summary>
        /// Builds the shared SELECT over a batch's detail rows and returns the StringBuilder
        /// unfinished, so each stage can append its own AND filters. ERROR_REMARKS IS NULL excludes
        /// any row an earlier failure has marked, which keeps a failed row out of every later stage
        /// until its remarks are cleared. The column list must include every column the stages
        /// index by name. The need-analysis methods only see columns listed here, because they walk
        /// the result's own column set.
        /// </summary>
        public StringBuilder GetBulkDetailQuery(string OrgId, string BulkPosId)
        {

            StringBuilder QueryDetail = new StringBuilder();
            // DOB1 and COMM_DATE come back as dd/MM/yyyy text through TO_CHAR, and
            // CreateIllustrations copies these strings into model.DOB and model.CommDate.
            // BENEFICIARY_DOB and GUARDIAN_DOB are selected without TO_CHAR.
            QueryDetail.Append("SELECT ORG_ID,BRANCH_ID,BULK_POS_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,DOCUMENT_NO,DOCUMENT_YEAR,APPLICATION_ID,DOC_REFERENCE_NO,ISSUE_COUNT,CNIC_NO,NAME1,MIDDLE_NAME1,LAST_NAME1,TO_CHAR(DOB1,'dd/MM/yyyy') DOB1,AGE1,MOBILE_NO,");
            QueryDetail.Append("PAYMENT_TERM,POLICY_TERM,BASIC_CONTRIBUTION_MODAL,SUM_COVERED_MODAL,BASIC_CONTRIBUTION,TO_CHAR(COMM_DATE,'dd/MM/yyyy') COMM_DATE,TOTAL_CONTRIBUTION_MODAL,CHANNEL_ID,GENDER1,MODEL_ID,AGENT_ID,PARTNER_ID,PARTNER_BRANCH_ID,");
            QueryDetail.Append("TITLE,PAYMENT_MODE,COVER_MULTIPLE,SUM_COVERED_INDEX,CONTRIBUTION_INDEX,NO_OF_PERSONS,TAXSTATUS,DTL_SR_NO,CONVERT_TO_PROPOSAL,BENEFICIARY_NAME,BENEFICIARY_PERCENTAGE,BENEFICIARY_CNIC,BENEFICIARY_RELATION,BENEFICIARY_DOB,GUARDIAN_NAME,GUARDIAN_DOB,GUARDIAN_CNIC_NO,GUARDIAN_RELATION_CODE,");
            QueryDetail.Append("LIFE_STAGE_RECOM,PROTECTION_NEED_RECOM,APPETITE_FOR_RISK_RECOM, POLICY_RECOMMENDATION, YEAR_COMMITMENT, RISK_ELEMENTS, MEMBERSHIP_RECOM, CONSULTANT_NAME, CONSULTANT_CODE, COLD_CONTACT, KNOWN_DURATION, IS_RELATIVE, RELATION_STATE, TAKAFUL_PURPOSE, APPLICATION_PENDING, COVERED_INCOME, UNFAVORABLE_INFO, UNFAVORABLE_DETAIL");
            QueryDetail.Append(",ASSETS_BONUSES_LAST_YEAR, ASSETS_BONUSES_CURRENT_YEAR, ASSETS_PROPERTY_LAST_YEAR, ASSETS_PROPERTY_CURRENT_YEAR, ASSETS_ANNUAL_LAST_YEAR, ASSETS_ANNUAL_CURRENT_YEAR, ASSETS_INHERITANCE_LAST_YEAR, ASSETS_INHERITANCE_CURRENT_YEAR, LIABILITY_LOAN_LAST_YEAR, LIABILITY_LOAN_CURRENT_YEAR, LIABILITY_EXPENSES_LAST_YEAR, LIABILITY_EXPENSES_CURRENT_YEAR, SAVING_AND_INVESTMENT, HEALTH_INSURANCE, DESIRABLE_RETURNS, DESIRABLE_PENSION, LIFE_INSURANCE, DESIRABLE_SUM_ASSURED, DESIRABLE_LIMIT_COVERAGE, PENSION_PLANNING,SAVING_NEED")
     .Append(",BUILDING_CAPITAL,PLANNING_CHILDREN_WEDDING,PLANNING_CHILDREN_EDUCATION,RETIREMENT_INCOME,FINANCIAL_SECURITY_IN_EVENT_OF_DEATH,FINANCIAL_SECURITY_IN_EVENT_OF_ILLNESS,INVESTING_CAPITAL,SAVING_NEEDS,ILLUSTRATION_REF_NO_KEY,PROPOSAL_NO_KEY");
            // OrgId and BulkPosId are appended as text, so callers pass the numeric ids already
            // converted with ToString.
            QueryDetail.Append(" FROM BULK_POSDTL_T WHERE ERROR_REMARKS IS NULL AND ORG_ID=").Append(OrgId).Append(" AND BULK_POS_ID=").Append(BulkPosId);

            return QueryDetail;
        }

        /// <summary>
        /// Stage one. For each pending row it builds an illustration model, saves it through
        /// IllustrationService, stamps the returned document numbers back onto the detail row, and
        /// saves the product's default funds.
        /// </summary>
        public void CreateIllustrations(BulkPosHeaderModel ReqModel)
        {
            StringBuilder QueryDetail = GetBulkDetailQuery(ReqModel.OrgId.ToString(), ReqModel.BulkPosId.ToString());
            // Only rows with no illustration yet and flagged for processing qualify. A successful
            // row gets REPROCESS_TAG='N' and a DOCUMENT_NO, so it is not selected again. A failed
            // row gets REPROCESS_TAG='Y' but also ERROR_REMARKS, which the base query filters out.
            QueryDetail.Append(" AND DOCUMENT_NO IS NULL AND REPROCESS_TAG='Y'");
            DataTable DtRecords = DB.ExecuteQuery(QueryDetail.ToString());
            foreach (DataRow Row in DtRecords.Rows)
            {
                try
                {
                    // A new handler per row gives each row its own transaction, so one row's
                    // failure does not undo rows already saved in earlier iterations.
                    TransactionHandler trns = new TransactionHandler();
                    TransactionHandler.TransactionBody trnsDef = delegate (OracleCommand command)
                    {
                        IllustrationHeaderDataModel model = new IllustrationHeaderDataModel();
                        model.OrgId = Convert.ToInt32(Row["ORG_ID"]);
                        model.BranchId = Convert.ToInt32(Row["BRANCH_ID"]);
                        // ApplicationId comes from the request, not from the detail row's
                        // APPLICATION_ID column.
                        model.ApplicationId = ReqModel.ApplicationId;
                        model.MainProductCode = Convert.ToInt32(Row["MAIN_PRODUCT_CODE"]);
                        model.SubProductCode = Convert.ToInt32(Row["SUB_PRODUCT_CODE"]);
                        model.Age1 = Convert.ToInt32(Row["AGE1"]);
                        model.Name1 = Row["NAME1"].ToString();
                        model.MiddleName1 = Row["MIDDLE_NAME1"].ToString();
                        model.LastName1 = Row["LAST_NAME1"].ToString();
                        model.Gender1 = Row["GENDER1"].ToString();
                        model.MobileNo = Row["MOBILE_NO"].ToString();
                        model.DOB = Row["DOB1"].ToString();
                        model.PaymentMode = Row["PAYMENT_MODE"].ToString();
                        model.PolicyTerm = Convert.ToInt32(Row["POLICY_TERM"]);
                        model.PaymentTerm = Convert.ToInt32(Row["PAYMENT_TERM"]);
                        model.PartnerId = Convert.ToInt32(Row["PARTNER_ID"]);
                        model.ChannelId = Convert.ToInt32(Row["CHANNEL_ID"]);
                        model.ModelId = Convert.ToInt32(Row["MODEL_ID"]);
                        model.AgentId = Convert.ToInt32(Row["AGENT_ID"]);
                        model.PartnerBranchId = Convert.ToInt32(Row["PARTNER_BRANCH_ID"]);
                        model.TitleCode = Row["TITLE"].ToString();
                        model.BasicContributionModal = Convert.ToDouble(Row["BASIC_CONTRIBUTION_MODAL"].ToString());
                        model.BasicContributionAnnual = Convert.ToDouble(Row["BASIC_CONTRIBUTION"].ToString());
                        model.CommDate = Row["COMM_DATE"].ToString();
                        model.NoOfPersons = Convert.ToInt32(Row["NO_OF_PERSONS"]);
                        model.CoverMultiple = Convert.ToInt32(Row["COVER_MULTIPLE"]);
                        model.ContributionIndexation = Convert.ToDouble(Row["CONTRIBUTION_INDEX"].ToString());
                        model.SumCoveredIndexation = Convert.ToDouble(Row["SUM_COVERED_INDEX"].ToString());
                        model.SumCovered = Convert.ToDouble(Row["SUM_COVERED_MODAL"].ToString());
                        model.SumCoveredModal = Convert.ToDouble(Row["SUM_COVERED_MODAL"].ToString());
                        model.TotalContributionModal = Convert.ToDouble(Row["TOTAL_CONTRIBUTION_MODAL"].ToString());
                        model.CNICNo = Row["CNIC_NO"].ToString();

                        var ConvertToProposal = Row["CONVERT_TO_PROPOSAL"].ToString();
                        // Beneficiary details are only attached when the row is flagged for
                        // conversion to a proposal; otherwise this block sets nothing on
                        // BeneficiaryModel. IsGuardian is derived rather than read: 'Y' when
                        // GUARDIAN_NAME is non-empty, else 'N'. A NULL name reads as an empty
                        // string through ToString.
                        if (ConvertToProposal == "Y")
                        {
                            if (model.BeneficiaryModel == null) { model.BeneficiaryModel = new BeneficiaryInfo(); }
                            model.BeneficiaryModel.BeneficiaryName = Row["BENEFICIARY_NAME"].ToString();
                            // BENEFICIARY_PERCENTAGE must be an integer string here. A NULL, or a
                            // value such as 12.5, makes Convert.ToInt32 throw and fails the whole
                            // row.
                            model.BeneficiaryModel.Percentage = Convert.ToInt32(Row["BENEFICIARY_PERCENTAGE"].ToString());
                            model.BeneficiaryModel.DOB = Row["BENEFICIARY_DOB"].ToString();
                            model.BeneficiaryModel.CNIC = Row["BENEFICIARY_CNIC"].ToString();
                            model.BeneficiaryModel.RelationCode = Row["BENEFICIARY_RELATION"].ToString();
                            model.BeneficiaryModel.GuardianName = Row["GUARDIAN_NAME"].ToString();
                            model.BeneficiaryModel.GuardianDOB = Row["GUARDIAN_DOB"].ToString();
                            model.BeneficiaryModel.GuardianCNIC = Row["GUARDIAN_CNIC_NO"].ToString();
                            model.BeneficiaryModel.GuardianRelationCode = Row["GUARDIAN_RELATION_CODE"].ToString();
                            model.BeneficiaryModel.IsGuardian = "N";
                            if (!string.IsNullOrEmpty(model.BeneficiaryModel.GuardianName))
                            {
                                model.BeneficiaryModel.IsGuardian = "Y";
                            }
                        }

                        // The response model, not the input, supplies DocumentNo, DocumentYear,
                        // RefNo, ReferenceKey and OrgId for the write-back, so these are the
                        // values the save assigned.
                        IllustrationHeaderDataModel ResModel = _IllustrationService.SaveIllustrationHeader(model, command);
                        // The update runs on the transaction's command, so it sits in the same
                        // transaction as the illustration save. The ILLUSTRATION_REF_NO_KEY stored
                        // here is what ConvertToProposal later reads to reload the illustration.
                        StringBuilder QueryUpdate = new StringBuilder("UPDATE BULK_POSDTL_T SET DOCUMENT_NO='").Append(ResModel.DocumentNo).Append("',DOCUMENT_YEAR='").Append(ResModel.DocumentYear).Append("',");
                        QueryUpdate.Append("DOC_REFERENCE_NO='").Append(ResModel.RefNo).Append("',ILLUSTRATION_REF_NO_KEY='")
                                   .Append(ResModel.ReferenceKey).Append("',")
                                   .Append("REPROCESS_TAG='N'")
                                   .Append(" WHERE ORG_ID=").Append(ResModel.OrgId).Append(" AND BULK_POS_ID=").Append(Row["BULK_POS_ID"])
                                   .Append(" AND DTL_SR_NO=").Append(Row["DTL_SR_NO"]);
                        DB.ExecuteDML(QueryUpdate.ToString(), command);

                        // Called after the update and on the same command, so its query on
                        // DOCUMENT_NO and DOCUMENT_YEAR can find the numbers this row just
                        // received.
                        SaveIllustrationFunds(ResModel, ReqModel, command);
                    };
                    trns.ExecuteTransaction(trnsDef);

                }
                catch (Exception ex)
                {
                    // The error update runs without the transaction's command, so it is issued
                    // separately from the failed transaction. Quotes in the message are doubled
                    // for the SQL literal, for example it's becomes it''s. ORG_ID, BULK_POS_ID and
                    // DTL_SR_NO select the failing detail row.
                    StringBuilder QueryUpdate = new StringBuilder("UPDATE BULK_POSDTL_T SET ERROR_REMARKS='").Append(ex.Message.Replace("'", "''")).Append("',")
                                  .Append("REPROCESS_TAG='Y'")
                                  .Append(" WHERE ORG_ID=").Append(ReqModel.OrgId).Append(" AND BULK_POS_ID=").Append(Row["BULK_POS_ID"])
                                  .Append(" AND DTL_SR_NO=").Append(Row["DTL_SR_NO"]);
                    DB.ExecuteDML(QueryUpdate.ToString());
                }
            }
        }

        /// <summary>
        /// Stage two. For each illustrated row flagged for conversion, it reloads the illustration
        /// from its stored reference key, builds posting parameters and converts the illustration
        /// through DocHeaderUtilityILAS. It then writes MASTER_REF_NO and PROPOSAL_NO_KEY back.
        /// Each row has its own transaction, and failures are recorded as in CreateIllustrations.
        /// </summary>
        public void ConvertToProposal(BulkPosHeaderModel ReqModel)
        {

            StringBuilder QueryDetail = GetBulkDetailQuery(ReqModel.OrgId.ToString(), ReqModel.BulkPosId.ToString());
            // This stage takes illustrated rows that are flagged for conversion and have no
            // MASTER_REF_NO yet.
            QueryDetail.Append(" AND DOCUMENT_NO IS NOT NULL AND CONVERT_TO_PROPOSAL='Y'");
            QueryDetail.Append(" AND MASTER_REF_NO IS NULL");
            DataTable DtRecords = DB.ExecuteQuery(QueryDetail.ToString());
            foreach (DataRow Row in DtRecords.Rows)
            {
                try
                {
                    TransactionHandler trns = new TransactionHandler();
                    TransactionHandler.TransactionBody trnsDef = delegate (OracleCommand command)
                    {
                        var ReferenceKey = Row["ILLUSTRATION_REF_NO_KEY"].ToString();
                        // If the key finds no illustration, IllModel is null and ParamsPost keeps
                        // whatever values its constructor gives. The conversion is still attempted
                        // with those values.
                        IllustrationHeaderDataModel IllModel = IllustrationHeaderUtility.GetDocObjFromReferenceKey(ReferenceKey);
                        PostingDataModel PostModel = new PostingDataModel();

                        // ParamsPost is created only when the new PostingDataModel does not
                        // already provide one.
                        if (PostModel.ParamsPost == null) { PostModel.ParamsPost = new CommonParamsDataModelForPost(); }
                        if (IllModel != null)
                        {
                            // ParamsPost is filled with string copies of the illustration's
                            // organisation, product, branch, application, document year and
                            // number, issue count and sub product.
                            PostModel.ParamsPost.o = IllModel.OrgId.ToString();
                            PostModel.ParamsPost.p1 = IllModel.MainProductCode.ToString();
                            PostModel.ParamsPost.p3 = IllModel.BranchId.ToString();
                            PostModel.ParamsPost.p4 = IllModel.ApplicationId.ToString();
                            PostModel.ParamsPost.p5 = IllModel.DocumentYear.ToString();
                            PostModel.ParamsPost.p6 = IllModel.DocumentNo.ToString();
                            PostModel.ParamsPost.p7 = IllModel.IssueCount.ToString();
                            PostModel.ParamsPost.p8 = IllModel.SubProductCode.ToString();
                        }
                        // Runs on the row's command, so the proposal creation and the write-back
                        // below share one transaction.
                        var DocModel = DocHeaderUtilityILAS.ConvertToProposal(PostModel, command);
                        // MASTER_REF_NO marks the row as converted for this stage's filter and
                        // links it to IL_DOC_HEADER_T for the NOT EXISTS test in ProposalSubmit.
                        // PROPOSAL_NO_KEY is what ProposalSubmit uses to reload the proposal.
                        StringBuilder QueryUpdate = new StringBuilder("UPDATE BULK_POSDTL_T SET MASTER_REF_NO='").Append(DocModel.MasterRefNo).Append("'")
                            .Append(",PROPOSAL_NO_KEY='")
                                   .Append(DocModel.ReferenceKey).Append("',")
                                  .Append("REPROCESS_TAG='N'")
                                  .Append(" WHERE ORG_ID=").Append(DocModel.OrgId).Append(" AND BULK_POS_ID=").Append(Row["BULK_POS_ID"])
                                  .Append(" AND DTL_SR_NO=").Append(Row["DTL_SR_NO"]);
                        DB.ExecuteDML(QueryUpdate.ToString(), command);
                    };
                    trns.ExecuteTransaction(trnsDef);

                }
                catch (Exception ex)
                {
                    // Same error recording as in CreateIllustrations: outside the row's
                    // transaction, with quotes doubled and REPROCESS_TAG set to 'Y'.
                    StringBuilder QueryUpdate = new StringBuilder("UPDATE BULK_POSDTL_T SET ERROR_REMARKS='").Append(ex.Message.Replace("'", "''")).Append("',")
                                  .Append("REPROCESS_TAG='Y'")
                                  .Append(" WHERE ORG_ID=").Append(ReqModel.OrgId).Append(" AND BULK_POS_ID=").Append(Row["BULK_POS_ID"])
                                  .Append(" AND DTL_SR_NO=").Append(Row["DTL_SR_NO"]);
                    DB.ExecuteDML(QueryUpdate.ToString());
                }
            }

        }


        /// <summary>
        /// Stage three. For each converted row it reloads the proposal from PROPOSAL_NO_KEY and
        /// writes the need analysis from the row's own columns, one transaction per row.
        /// </summary>
        public void ProposalSubmit(BulkPosHeaderModel ReqModel)
        {

            StringBuilder QueryDetail = GetBulkDetailQuery(ReqModel.OrgId.ToString(), ReqModel.BulkPosId.ToString());
            QueryDetail.Append(" AND MASTER_REF_NO IS NOT NULL");
            // The NOT EXISTS subquery matches the proposal header by ORG_ID and MASTER_REF_NO, and
            // the need-analysis header by ORG_ID, DOCUMENT_NO and DOCUMENT_YEAR. Once a row's need
            // analysis is committed the row stops matching, so a rerun does not insert it twice.
            QueryDetail.Append(" AND NOT EXISTS (SELECT 'x' FROM IL_DOC_HEADER_T H, IL_NEED_ANALYSIS_HD_T N WHERE H.ORG_ID=BULK_POSDTL_T.ORG_ID AND H.MASTER_REF_NO=BULK_POSDTL_T.MASTER_REF_NO AND N.ORG_ID=H.ORG_ID AND N.DOCUMENT_NO=H.DOCUMENT_NO AND N.DOCUMENT_YEAR=H.DOCUMENT_YEAR)");
            DataTable DtRecords = DB.ExecuteQuery(QueryDetail.ToString());
            foreach (DataRow Row in DtRecords.Rows)
            {
                try
                {
                    TransactionHandler trns = new TransactionHandler();
                    TransactionHandler.TransactionBody trnsDef = delegate (OracleCommand command)
                    {
                        var ReferenceKey = Row["PROPOSAL_NO_KEY"].ToString();
                        // The reloaded DocModel supplies the document keys that the need-analysis
                        // header and every child insert repeat.
                        DocumentHeaderModelILAS DocModel = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(ReferenceKey);
                        SaveNeedAnalysis(Row, DocModel, command);
                    };
                    trns.ExecuteTransaction(trnsDef);

                }
                catch (Exception ex)
                {
                    // A failure here is recorded the same way as in the other two stages. The
                    // ERROR_REMARKS it writes also removes the row from later runs of every stage.
                    StringBuilder QueryUpdate = new StringBuilder("UPDATE BULK_POSDTL_T SET ERROR_REMARKS='").Append(ex.Message.Replace("'", "''")).Append("',")
                                  .Append("REPROCESS_TAG='Y'")
                                  .Append(" WHERE ORG_ID=").Append(ReqModel.OrgId).Append(" AND BULK_POS_ID=").Append(Row["BULK_POS_ID"])
                                  .Append(" AND DTL_SR_NO=").Append(Row["DTL_SR_NO"]);
                    DB.ExecuteDML(QueryUpdate.ToString());
                }
            }

        }
        /// <summary>
        /// Saves an illustration for every row of a caller-supplied DataTable in one transaction.
        /// It returns the response of the last row saved; with no rows it returns the empty model
        /// created at the start. There is no per-row catch, so an exception in any row leaves the
        /// loop and reaches ExecuteTransaction.
        /// </summary>
        public IllustrationHeaderDataModel SaveIllustration(DataTable DtRecords, string ApplicationId)
        {
            IllustrationHeaderDataModel ResponseHeaderModel = new IllustrationHeaderDataModel();
            TransactionHandler trns = new TransactionHandler();
            TransactionHandler.TransactionBody trnsDef = delegate (OracleCommand command)
            {
                foreach (DataRow Row in DtRecords.Rows)
                {
                    IllustrationHeaderDataModel model = new IllustrationHeaderDataModel();
                    model.OrgId = Convert.ToInt32(Row["ORG_ID"]);
                    model.BranchId = Convert.ToInt32(Row["BRANCH_ID"]);
                    model.ApplicationId = ApplicationId;
                    model.MainProductCode = Convert.ToInt32(Row["MAIN_PRODUCT_CODE"]);
                    model.SubProductCode = Convert.ToInt32(Row["SUB_PRODUCT_CODE"]);
                    model.Age1 = Convert.ToInt32(Row["AGE1"]);
                    model.Name1 = Row["NAME1"].ToString();
                    model.MiddleName1 = Row["MIDDLE_NAME1"].ToString();
                    model.LastName1 = Row["LAST_NAME1"].ToString();
                    model.Gender1 = Row["GENDER1"].ToString();
                    model.MobileNo = Row["MOBILE_NO"].ToString();
                    model.DOB = Row["DOB1"].ToString();
                    model.PaymentMode = Row["PAYMENT_MODE"].ToString();
                    model.PolicyTerm = Convert.ToInt32(Row["POLICY_TERM"]);
                    model.PaymentTerm = Convert.ToInt32(Row["PAYMENT_TERM"]);
                    model.PartnerId = Convert.ToInt32(Row["PARTNER_ID"]);
                    model.ChannelId = Convert.ToInt32(Row["CHANNEL_ID"]);
                    model.ModelId = Convert.ToInt32(Row["MODEL_ID"]);
                    model.AgentId = Convert.ToInt32(Row["AGENT_ID"]);
                    model.PartnerBranchId = Convert.ToInt32(Row["PARTNER_BRANCH_ID"]);
                    model.TitleCode = Row["TITLE"].ToString();
                    model.BasicContributionModal = Convert.ToDouble(Row["BASIC_CONTRIBUTION_MODAL"].ToString());
                    model.BasicContributionAnnual = Convert.ToDouble(Row["BASIC_CONTRIBUTION"].ToString());
                    model.CommDate = Row["COMM_DATE"].ToString();
                    model.NoOfPersons = Convert.ToInt32(Row["NO_OF_PERSONS"]);
                    model.CoverMultiple = Convert.ToInt32(Row["COVER_MULTIPLE"]);
                    model.ContributionIndexation = Convert.ToDouble(Row["CONTRIBUTION_INDEX"].ToString());
                    model.SumCoveredIndexation = Convert.ToDouble(Row["SUM_COVERED_INDEX"].ToString());
                    model.SumCovered = Convert.ToDouble(Row["SUM_COVERED_MODAL"].ToString());
                    model.SumCoveredModal = Convert.ToDouble(Row["SUM_COVERED_MODAL"].ToString());
                    model.TotalContributionModal = Convert.ToDouble(Row["TOTAL_CONTRIBUTION_MODAL"].ToString());
                    model.CNICNo = Row["CNIC_NO"].ToString();
                    // BeneficiaryModel is created if missing, so the assignments below have an
                    // object to write into.
                    if (model.BeneficiaryModel == null) { model.BeneficiaryModel = new BeneficiaryInfo(); }
                    // ResponseHeaderModel is replaced on each pass, which is why only the last
                    // row's result is returned.
                    ResponseHeaderModel = _IllustrationService.SaveIllustrationHeader(model, command);
                    model.BeneficiaryModel.BeneficiaryName = Row["BENEFICIARY_NAME"].ToString();
                    model.BeneficiaryModel.Percentage = Convert.ToInt32(Row["BENEFICIARY_PERCENTAGE"].ToString());
                    model.BeneficiaryModel.DOB = Row["BENEFICIARY_DOB"].ToString();
                    model.BeneficiaryModel.CNIC = Row["BENEFICIARY_CNIC"].ToString();
                    model.BeneficiaryModel.RelationCode = Row["BENEFICIARY_RELATION"].ToString();
                    model.BeneficiaryModel.GuardianName = Row["GUARDIAN_NAME"].ToString();
                    model.BeneficiaryModel.GuardianDOB = Row["GUARDIAN_DOB"].ToString();
                    model.BeneficiaryModel.GuardianCNIC = Row["GUARDIAN_CNIC_NO"].ToString();
                    model.BeneficiaryModel.GuardianRelationCode = Row["GUARDIAN_RELATION_CODE"].ToString();
                    model.BeneficiaryModel.IsGuardian = "N";
                    if (!string.IsNullOrEmpty(model.BeneficiaryModel.GuardianName))
                    {
                        model.BeneficiaryModel.IsGuardian = "Y";
                    }
                    // A non-empty ErrorRemarks on the response selects the error path: the row
                    // gets ERROR_REMARKS instead of document numbers, inside the same transaction,
                    // and the loop moves on. Unlike CreateIllustrations, neither branch sets
                    // REPROCESS_TAG or ILLUSTRATION_REF_NO_KEY.
                    if (string.IsNullOrEmpty(ResponseHeaderModel.ErrorRemarks))
                    {
                        StringBuilder QueryUpdate = new StringBuilder("UPDATE BULK_POSDTL_T SET DOCUMENT_NO='").Append(ResponseHeaderModel.DocumentNo).Append("',DOCUMENT_YEAR='").Append(ResponseHeaderModel.DocumentYear).Append("',");
                        QueryUpdate.Append("DOC_REFERENCE_NO='").Append(ResponseHeaderModel.RefNo)
                                   .Append("' WHERE ORG_ID=").Append(ResponseHeaderModel.OrgId).Append(" AND BULK_POS_ID=").Append(Row["BULK_POS_ID"])
                                   .Append(" AND DTL_SR_NO=").Append(Row["DTL_SR_NO"]);
                        DB.ExecuteDML(QueryUpdate.ToString(), command);
                    }
                    else
                    {
                        StringBuilder QueryUpdate = new StringBuilder("UPDATE BULK_POSDTL_T SET ERROR_REMARKS='").Append(ResponseHeaderModel.ErrorRemarks.Replace("'", "''"))
                                   .Append("' WHERE ORG_ID=").Append(ResponseHeaderModel.OrgId).Append(" AND BULK_POS_ID=").Append(Row["BULK_POS_ID"])
                                   .Append(" AND DTL_SR_NO=").Append(Row["DTL_SR_NO"]);
                        DB.ExecuteDML(QueryUpdate.ToString(), command);
                    }


                }
            };
            trns.ExecuteTransaction(trnsDef);
            return ResponseHeaderModel;
        }

        /// <summary>
        /// Loads the sub product's default fund split from GLAS_SUB_PRODUCT_FUND_T and saves it
        /// against the illustration in HeaderModel, using the caller's command. The fund query uses
        /// only HeaderModel's org and product codes; the detail query decides only how many times
        /// that lookup and save run. With no default funds nothing is saved. Funds is replaced with
        /// a new list before filling, so earlier contents of HeaderModel.Funds are dropped.
        /// </summary>
        public void SaveIllustrationFunds(IllustrationHeaderDataModel HeaderModel, BulkPosHeaderModel ReqModel, OracleCommand command)
        {
            StringBuilder QueryDetail = GetBulkDetailQuery(ReqModel.OrgId.ToString(), ReqModel.BulkPosId.ToString());
            QueryDetail.Append(" AND DOCUMENT_NO IS NOT NULL");
            QueryDetail.Append(" AND DOCUMENT_NO='").Append(HeaderModel.DocumentNo).Append("' AND DOCUMENT_YEAR='").Append(HeaderModel.DocumentYear).Append("'");
            DataTable DtRecords = DB.ExecuteQuery(QueryDetail.ToString(), command);
            foreach (DataRow Row in DtRecords.Rows)
            {
                StringBuilder QueryDetail1 = new StringBuilder();
                QueryDetail1.Append("SELECT FUND_CODE,FUND_SHARE FROM GLAS_SUB_PRODUCT_FUND_T WHERE ORG_ID = ").Append(HeaderModel.OrgId);
                QueryDetail1.Append(" AND MAIN_PRODUCT_CODE =").Append(HeaderModel.MainProductCode);
                QueryDetail1.Append(" AND SUB_PRODUCT_CODE =").Append(HeaderModel.SubProductCode);
                QueryDetail1.Append(" AND DEFAULT_TAG = 'Y'");

                // Runs on the caller's command, like the detail query above, so both read inside
                // the caller's transaction.
                DataTable DtFunds = DB.ExecuteQuery(QueryDetail1.ToString(), command);
                if (DtFunds.Rows.Count > 0)
                {
                    HeaderModel.Funds = new List<IllustrationFundsDataModel>();
                    foreach (DataRow DtRowFund in DtFunds.Rows)
                    {
                        // FUND_CODE and FUND_SHARE go through their string form into
                        // Convert.ToInt32. A fractional share such as 33.5 throws and, when called
                        // from CreateIllustrations, fails the whole row.
                        IllustrationFundsDataModel model1 = new IllustrationFundsDataModel()
                        {
                            FundCode = Convert.ToInt32(DtRowFund["FUND_CODE"].ToString()),
                            FundShare = Convert.ToInt32(DtRowFund["FUND_SHARE"].ToString())
                        };
                        HeaderModel.Funds.Add(model1);
                    }
                    _IllustrationService.SaveIllustrationFunds(HeaderModel, command);
                }
            }
        }

        /// <summary>
        /// Inserts one IL_DOC_BENEFICIARY_T row from model.BeneficiaryModel, keyed by the document
        /// in model1. It returns model with BeneficiaryCode set and the dates rewritten.
        /// BeneficiaryModel must not be null, because it is read and written without a check.
        /// </summary>
        public IllustrationHeaderDataModel SaveIllustrationBeneficiary(IllustrationHeaderDataModel model, DocumentHeaderModelILAS model1, OracleCommand command)
        {
            CultureInfo enUS = new CultureInfo("en-US");
            int policySrNo = 0;


            // The code is the maximum over the whole table plus one, not per document. A highest
            // code of 17 gives 18, and an empty table gives 1. Because of to_number, every stored
            // code must be numeric for the query to run.
            var QueryBene = "select nvl(max(to_number(BENEFICIARY_CODE)),0)+1 BENEFICIARY_CODE  from IL_DOC_BENEFICIARY_T";
            DataTable dt = DB.ExecuteQuery(QueryBene.ToString(), command);
            // An aggregate without GROUP BY returns one row, so this count check only guards the
            // indexer.
            if (dt.Rows.Count > 0)
            {
                model.BeneficiaryModel.BeneficiaryCode = Convert.ToInt32(dt.Rows[0][0]);
            }
            var bQueryBuilder = new List<OracleParameter>();
            bQueryBuilder.Add(new OracleParameter("ORG_ID", model1.OrgId));
            bQueryBuilder.Add(new OracleParameter("BRANCH_ID", model1.BranchId));
            bQueryBuilder.Add(new OracleParameter("MAIN_PRODUCT_CODE", model1.MainProductCode));
            bQueryBuilder.Add(new OracleParameter("SUB_PRODUCT_CODE", model1.SubProductCode));
            bQueryBuilder.Add(new OracleParameter("TAKAFUL_TYPE", model1.InsuType));
            bQueryBuilder.Add(new OracleParameter("DOCUMENT_TYPE", "Q"));
            bQueryBuilder.Add(new OracleParameter("DOCUMENT_NO", model1.DocumentNo));
            bQueryBuilder.Add(new OracleParameter("RECORD_TYPE", model1.RecordType));
            bQueryBuilder.Add(new OracleParameter("DOCUMENT_YEAR", model1.DocumentYear));
            bQueryBuilder.Add(new OracleParameter("ISSUE_COUNT", model1.IssueCount));
            bQueryBuilder.Add(new OracleParameter("ENDORSEMENT_NO", model1.EndorsementNo));
            bQueryBuilder.Add(new OracleParameter("BENEFICIARY_CODE", model.BeneficiaryModel.BeneficiaryCode));
            bQueryBuilder.Add(new OracleParameter("APPLICATION_ID", model1.ApplicationId));
            bQueryBuilder.Add(new OracleParameter("BENEFICIARY_NAME", model.BeneficiaryModel.BeneficiaryName));
            bQueryBuilder.Add(new OracleParameter("PERCENTAGE", model.BeneficiaryModel.Percentage));
            bQueryBuilder.Add(new OracleParameter("AMOUNT", model.BeneficiaryModel.Amount));
            bQueryBuilder.Add(new OracleParameter("GUARDIAN_NAME", model.BeneficiaryModel.GuardianName));
            bQueryBuilder.Add(new OracleParameter("GUARDIAN_CNIC_NO", model.BeneficiaryModel.GuardianCNIC));
            bQueryBuilder.Add(new OracleParameter("GUARDIAN_RELATION_CODE", model.BeneficiaryModel.GuardianRelationCode));
            bQueryBuilder.Add(new OracleParameter("IS_GUARDIAN", model.BeneficiaryModel.IsGuardian));
            if (!string.IsNullOrEmpty(model.BeneficiaryModel.DOB))
            {
                // Dates are parsed with en-US rules and then stored on the model as dd/MM/yyyy:
                // 03/04/1990 parses as 4 March 1990 and becomes 04/03/1990. The DateTime itself is
                // bound as the parameter. When DOB is empty, no DOB entry is added to the list
                // passed to GetInsertQueryFromParam.
                DateTime DOB = Convert.ToDateTime(model.BeneficiaryModel.DOB, enUS);
                model.BeneficiaryModel.DOB = DOB.ToString("dd/MM/yyyy");
                bQueryBuilder.Add(new OracleParameter("DOB", DOB));
            }
            if (!string.IsNullOrEmpty(model.BeneficiaryModel.GuardianDOB))
            {
                // The guardian's date gets the same parse and reformat. The rewritten strings
                // match the dd/MM/yyyy format that CheckForCNIC, CheckForMinorBeneficiary and
                // CheckForMinorGuardian parse.
                DateTime GuardianDOB = Convert.ToDateTime(model.BeneficiaryModel.GuardianDOB, enUS);
                model.BeneficiaryModel.GuardianDOB = GuardianDOB.ToString("dd/MM/yyyy");
                bQueryBuilder.Add(new OracleParameter("GUARDIAN_DOB", GuardianDOB));
            }
            bQueryBuilder.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
            bQueryBuilder.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

            // The same parameter array builds the INSERT and is bound to it, so the column list
            // and the bound values come from one list.
            var QueryBuilder = DB.GetInsertQueryFromParam("IL_DOC_BENEFICIARY_T", bQueryBuilder.ToArray());
            DB.ExecuteDML(QueryBuilder.ToString(), bQueryBuilder.ToArray(), command);
            return model;
        }

        /// <summary>
        /// Requires a beneficiary CNIC once the beneficiary is 18 or older: age 18 with an empty
        /// CNIC throws, and age 17 passes. The age comes from InsuredCalculationService.GetItemAge
        /// between the DOB and now. The DOB must be a dd/MM/yyyy string for ToDateTime to read it.
        /// </summary>
        public void CheckForCNIC(IllustrationHeaderDataModel model, OracleCommand command)
        {
            CommonLabelsDataModel label = new CommonLabelsDataModel();
            string cnic = model.BeneficiaryModel.CNIC;
            string Beneficiarydob = model.BeneficiaryModel.DOB;
            InsuredCalculationService Calc = new InsuredCalculationService();
            int Age = ConversionExtensions.ToInt32(Calc.GetItemAge(ConversionExtensions.ToDateTime(Beneficiarydob, "dd/MM/yyyy").Value, DateTime.Now, "NA", "A").ToString());
            if (string.IsNullOrEmpty(cnic) && Age >= 18)
            {
                // The message is built from the CNICNo label text in CommonLabelsDataModel.
                throw new CustomException("Please Enter " + label.CNICNo);
            }
        }

        /// <summary>
        /// Throws when the beneficiary is under 18 and IsGuardian is exactly 'N'. Any other
        /// IsGuardian value, including null, lets a minor pass. Age is computed the same way as in
        /// CheckForCNIC.
        /// </summary>
        public void CheckForMinorBeneficiary(IllustrationHeaderDataModel model, OracleCommand command)
        {
            string Beneficiarydob = model.BeneficiaryModel.DOB;
            InsuredCalculationService Calc = new InsuredCalculationService();
            int Age = ConversionExtensions.ToInt32(Calc.GetItemAge(ConversionExtensions.ToDateTime(Beneficiarydob, "dd/MM/yyyy").Value, DateTime.Now, "NA", "A").ToString());
            if (Age < 18 && model.BeneficiaryModel.IsGuardian == "N")
            {
                throw new CustomException("Age is less than 18, Guardian is required ");
            }
        }

        /// <summary>
        /// Checks the guardian's age only when GuardianDOB is present. A guardian aged 17 throws,
        /// one aged 18 passes, and a missing date means no check.
        /// </summary>
        public void CheckForMinorGuardian(IllustrationHeaderDataModel model, OracleCommand command)
        {
            string Beneficiaryguardiandob = model.BeneficiaryModel.GuardianDOB;
            if (!string.IsNullOrEmpty(Beneficiaryguardiandob))
            {
                InsuredCalculationService Calc = new InsuredCalculationService();
                int guardianage = ConversionExtensions.ToInt32(Calc.GetItemAge(ConversionExtensions.ToDateTime(Beneficiaryguardiandob, "dd/MM/yyyy").Value, DateTime.Now, "NA", "A").ToString());
                if (guardianage < 18)
                {
                    throw new CustomException("Unable to Save/Update, Guardian Age is less than 18");
                }
            }
        }
        /// <summary>
        /// Returns the batch header. PROCESS_DATE comes back both as the raw date and as display
        /// text formatted with DateFormats.DD_MON_YYYY_DASH.
        /// </summary>
        public DataTable GetHeaderRecord(BulkPosHeaderModel ReqModel)
        {
            StringBuilder QueryDetail = new StringBuilder();
            QueryDetail.Append("SELECT");
            QueryDetail.Append(" BPHT.ORG_ID,");
            QueryDetail.Append(" BPHT.BULK_POS_ID,");
            QueryDetail.Append(" BPHT.PROCESS_DATE,");
            QueryDetail.Append(" to_char(BPHT.PROCESS_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') AS PROCESS_DATE_DISP,");
            QueryDetail.Append(" BPHT.MAIN_PRODUCT_CODE,");
            QueryDetail.Append(" BPHT.SUB_PRODUCT_CODE,");
            QueryDetail.Append(" BPHT.IS_PROCESS,");
            QueryDetail.Append(" BPHT.REMARKS");
            QueryDetail.Append(" FROM");
            QueryDetail.Append(" BULK_POSHD_T BPHT");
            QueryDetail.Append(" WHERE BPHT.ORG_ID=").Append(ReqModel.OrgId);
            QueryDetail.Append(" AND BULK_POS_ID=").Append(ReqModel.BulkPosId);
            DataTable dt = DB.ExecuteQuery(QueryDetail.ToString());
            return dt;
        }
        /// <summary>
        /// Returns every detail row of the batch for display, including rows with ERROR_REMARKS,
        /// which GetBulkDetailQuery would exclude. All lookups are LEFT JOINs, so a row whose
        /// product, agent, channel, model, partner or relation code has no match still appears,
        /// with NULL descriptions.
        /// </summary>
        public DataTable GetBulkPOSDetail(BulkPosHeaderModel ReqModel)
        {
            StringBuilder QueryDetail = new StringBuilder();
            QueryDetail.Append("SELECT");
            QueryDetail.Append(" BPDT.ORG_ID,");
            QueryDetail.Append(" BPDT.BULK_POS_ID,");
            QueryDetail.Append(" BPDT.DTL_SR_NO,");
            QueryDetail.Append(" BPDT.BRANCH_ID,");
            QueryDetail.Append(" BPDT.MAIN_PRODUCT_CODE,");
            QueryDetail.Append(" BPDT.SUB_PRODUCT_CODE,");
            // Oracle treats NULL as empty inside ||, so a missing main product description gives '
            // - ' followed by the sub product text rather than NULL.
            QueryDetail.Append(" c.DESCRIPTION||' - '||a.DESCRIPTION as DESCRIPTION,");
            QueryDetail.Append(" BPDT.DOCUMENT_NO,");
            QueryDetail.Append(" BPDT.DOCUMENT_YEAR,");
            QueryDetail.Append(" BPDT.APPLICATION_ID,");
            QueryDetail.Append(" BPDT.DOC_REFERENCE_NO,");
            QueryDetail.Append(" BPDT.ISSUE_COUNT,");
            QueryDetail.Append(" BPDT.NAME1,");
            QueryDetail.Append(" BPDT.MIDDLE_NAME1,");
            QueryDetail.Append(" BPDT.LAST_NAME1,");
            QueryDetail.Append(" BPDT.DOB1,");
            QueryDetail.Append(" BPDT.GENDER1,");
            QueryDetail.Append(" BPDT.CNIC_NO,");
            QueryDetail.Append(" BPDT.AGE1,");
            QueryDetail.Append(" BPDT.MOBILE_NO,");
            QueryDetail.Append(" BPDT.PAYMENT_TERM,");
            QueryDetail.Append(" BPDT.POLICY_TERM,");
            QueryDetail.Append(" BPDT.BASIC_CONTRIBUTION_MODAL,");
            QueryDetail.Append(" BPDT.SUM_COVERED_MODAL,");
            QueryDetail.Append(" BPDT.BASIC_CONTRIBUTION,");
            QueryDetail.Append(" BPDT.COMM_DATE,");
            QueryDetail.Append(" BPDT.TOTAL_CONTRIBUTION_MODAL,");
            QueryDetail.Append(" BPDT.CHANNEL_ID,");
            QueryDetail.Append(" ADCT.CHANNEL_NAME,");
            QueryDetail.Append(" BPDT.MODEL_ID,");
            QueryDetail.Append(" ACMT.MODEL_NAME,");
            QueryDetail.Append(" BPDT.AGENT_ID,");
            QueryDetail.Append(" AGT.AGENT_NAME,");
            QueryDetail.Append(" BPDT.PARTNER_ID,");
            QueryDetail.Append(" APT.PARTNER_NAME,");
            QueryDetail.Append(" BPDT.PARTNER_BRANCH_ID,");
            QueryDetail.Append(" BPDT.TITLE,");
            // Title codes 1 to 5 map to fixed labels; any other value, NULL included, falls to the
            // ELSE label.
            QueryDetail.Append(" CASE WHEN BPDT.TITLE = 1 THEN 'Mr.'");
            QueryDetail.Append(" WHEN BPDT.TITLE = 2 THEN 'Mrs.'");
            QueryDetail.Append(" WHEN BPDT.TITLE = 3 THEN 'Ms.'");
            QueryDetail.Append(" WHEN BPDT.TITLE = 4 THEN 'Dr.'");
            QueryDetail.Append(" WHEN BPDT.TITLE = 5 THEN 'Pr.'");
            QueryDetail.Append(" ELSE 'Eng.' END AS TITLE_DISP,");
            QueryDetail.Append(" BPDT.PAYMENT_MODE,");
            QueryDetail.Append(" CASE");
            QueryDetail.Append(" WHEN BPDT.PAYMENT_MODE = 'A' THEN 'Annualy'");
            QueryDetail.Append(" WHEN BPDT.PAYMENT_MODE = 'H' THEN 'Half Yearly'");
            QueryDetail.Append(" WHEN BPDT.PAYMENT_MODE = 'A' THEN 'Quaterly'");
            QueryDetail.Append(" ELSE 'Monthly'");
            QueryDetail.Append(" END AS PAYMENT_MODE_DISP,");
            QueryDetail.Append(" BPDT.COVER_MULTIPLE,");
            QueryDetail.Append(" BPDT.CONTRIBUTION_INDEX,");
            QueryDetail.Append(" BPDT.SUM_COVERED_INDEX,");
            QueryDetail.Append(" BPDT.NO_OF_PERSONS,");
            QueryDetail.Append(" BPDT.TAXSTATUS,");
            QueryDetail.Append(" BPDT.SUM_COVERED,");
            QueryDetail.Append(" BPDT.ERROR_REMARKS,");
            QueryDetail.Append(" BPDT.BENEFICIARY_NAME,");
            QueryDetail.Append(" BPDT.BENEFICIARY_CNIC,");
            QueryDetail.Append(" BPDT.BENEFICIARY_DOB,");
            QueryDetail.Append(" BPDT.BENEFICIARY_PERCENTAGE,");
            QueryDetail.Append(" BPDT.BENEFICIARY_RELATION,");
            QueryDetail.Append(" b2.DESCRIPTION BENEFICIARY_RELATION_DESC,");
            QueryDetail.Append(" GUARDIAN_NAME,");
            QueryDetail.Append(" GUARDIAN_DOB,");
            QueryDetail.Append(" GUARDIAN_CNIC_NO,");
            QueryDetail.Append(" GUARDIAN_RELATION_CODE,");
            QueryDetail.Append(" b1.DESCRIPTION GUARDIAN_RELATION_DESC,");
            QueryDetail.Append(" BPDT.MASTER_REF_NO,");
            QueryDetail.Append(" BPDT.LIABILITY_EXPENSES_CURRENT_YEAR,");
            QueryDetail.Append(" BPDT.LIABILITY_EXPENSES_LAST_YEAR,");
            QueryDetail.Append(" BPDT.ASSETS_INHERITANCE_CURRENT_YEAR,");
            QueryDetail.Append(" BPDT.ASSETS_INHERITANCE_LAST_YEAR,");
            QueryDetail.Append(" BPDT.ASSETS_ANNUAL_CURRENT_YEAR,");
            QueryDetail.Append(" BPDT.ASSETS_ANNUAL_LAST_YEAR,");
            QueryDetail.Append(" BPDT.ASSETS_PROPERTY_CURRENT_YEAR,");
            QueryDetail.Append(" BPDT.ASSETS_PROPERTY_LAST_YEAR,");
            QueryDetail.Append(" BPDT.ASSETS_BONUSES_CURRENT_YEAR,");
            QueryDetail.Append(" BPDT.ASSETS_BONUSES_LAST_YEAR,");
            QueryDetail.Append(" BPDT.LIABILITY_LOAN_CURRENT_YEAR,");
            QueryDetail.Append(" BPDT.LIABILITY_LOAN_LAST_YEAR,");
            QueryDetail.Append(" BPDT.PENSION_PLANNING,");
            QueryDetail.Append(" BPDT.DESIRABLE_LIMIT_COVERAGE,");
            QueryDetail.Append(" BPDT.DESIRABLE_SUM_ASSURED,");
            QueryDetail.Append(" BPDT.LIFE_INSURANCE,");
            QueryDetail.Append(" BPDT.DESIRABLE_PENSION,");
            QueryDetail.Append(" BPDT.DESIRABLE_RETURNS,");
            QueryDetail.Append(" BPDT.CONVERT_TO_PROPOSAL,");
            QueryDetail.Append(" BPDT.HEALTH_INSURANCE,");
            QueryDetail.Append(" BPDT.SAVING_AND_INVESTMENT,");
            QueryDetail.Append(" BPDT.UNFAVORABLE_DETAIL,");
            QueryDetail.Append(" BPDT.UNFAVORABLE_INFO,");
            QueryDetail.Append(" BPDT.UNFAVORABLE_INFO,");
            QueryDetail.Append(" BPDT.APPLICATION_PENDING,");
            QueryDetail.Append(" BPDT.TAKAFUL_PURPOSE,");
            QueryDetail.Append(" BPDT.RELATION_STATE,");
            QueryDetail.Append(" BPDT.IS_RELATIVE,");
            QueryDetail.Append(" BPDT.KNOWN_DURATION,");
            QueryDetail.Append(" BPDT.COLD_CONTACT,");
            QueryDetail.Append(" BPDT.CONSULTANT_CODE,");
            QueryDetail.Append(" BPDT.CONSULTANT_NAME,");
            QueryDetail.Append(" BPDT.MEMBERSHIP_RECOM,");
            QueryDetail.Append(" BPDT.RISK_ELEMENTS,");
            QueryDetail.Append(" BPDT.YEAR_COMMITMENT,");
            QueryDetail.Append(" BPDT.POLICY_RECOMMENDATION,");
            QueryDetail.Append(" BPDT.APPETITE_FOR_RISK_RECOM,");
            QueryDetail.Append(" BPDT.PROTECTION_NEED_RECOM,");
            QueryDetail.Append(" BPDT.COVERED_INCOME,");
            QueryDetail.Append(" BPDT.LIFE_STAGE_RECOM,");
            QueryDetail.Append(" BPDT.SAVING_NEEDS,");
            QueryDetail.Append(" BPDT.BUILDING_CAPITAL,");
            QueryDetail.Append(" BPDT.INVESTING_CAPITAL,");
            QueryDetail.Append(" BPDT.PLANNING_CHILDREN_WEDDING,");
            QueryDetail.Append(" BPDT.PLANNING_CHILDREN_EDUCATION,");
            QueryDetail.Append(" BPDT.RETIREMENT_INCOME,");
            QueryDetail.Append(" BPDT.FINANCIAL_SECURITY_IN_EVENT_OF_DEATH,");
            QueryDetail.Append(" BPDT.FINANCIAL_SECURITY_IN_EVENT_OF_ILLNESS,");
            QueryDetail.Append(" BPDT.EMAIL_ADDRESS,");
            QueryDetail.Append(" BPDT.REPROCESS_TAG");

            QueryDetail.Append(" FROM");
            QueryDetail.Append(" BULK_POSDTL_T BPDT");
            // Product description: a supplies the sub product, b finds the 'MAIN PRODUCT' setup
            // for the same application, and c matches its ABBREVIATION to the main product code as
            // text.
            QueryDetail.Append(" LEFT JOIN GLAS_SUB_PRODUCT_SETUP_T a ");
            QueryDetail.Append(" ON BPDT.ORG_ID = a.ORG_ID ");
            QueryDetail.Append(" AND BPDT.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE ");
            QueryDetail.Append(" AND BPDT.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE");
            QueryDetail.Append(" LEFT OUTER JOIN GEN_PARAM_SETUPHD_T b ON");
            QueryDetail.Append(" a.ORG_ID = b.ORG_ID");
            QueryDetail.Append(" AND a.APPLICATION_ID = b.APPLICATION_ID");
            QueryDetail.Append(" AND b.SETUP_NAME = 'MAIN PRODUCT'");
            QueryDetail.Append(" LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T c ON");
            QueryDetail.Append(" B.ORG_ID = c.ORG_ID");
            QueryDetail.Append(" AND b.SETUP_ID = c.SETUP_ID");
            QueryDetail.Append(" AND b.APPLICATION_ID = c.APPLICATION_ID");
            QueryDetail.Append(" AND c.ABBREVIATION = to_char(BPDT.MAIN_PRODUCT_CODE)");
            QueryDetail.Append(" LEFT JOIN AM_AGENT_T AGT ON ");
            QueryDetail.Append(" BPDT.ORG_ID = AGT.ORG_ID ");
            QueryDetail.Append(" AND BPDT.AGENT_ID = AGT.AGENT_ID");
            QueryDetail.Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T ADCT ON ");
            QueryDetail.Append(" BPDT.ORG_ID = ADCT.ORG_ID ");
            QueryDetail.Append(" AND BPDT.CHANNEL_ID = ADCT.CHANNEL_ID");
            QueryDetail.Append(" LEFT JOIN AM_CHANNEL_MODEL_T ACMT ON ");
            QueryDetail.Append(" BPDT.ORG_ID = ACMT.ORG_ID ");
            QueryDetail.Append(" AND BPDT.CHANNEL_ID = ACMT.CHANNEL_ID");
            QueryDetail.Append(" AND BPDT.MODEL_ID = ACMT.MODEL_ID");
            QueryDetail.Append(" LEFT JOIN AM_PARTNER_T APT ON ");
            QueryDetail.Append(" BPDT.ORG_ID = APT.ORG_ID ");
            QueryDetail.Append(" AND BPDT.PARTNER_ID = APT.PARTNER_ID");
            // The RELATION setup is joined twice under different aliases, a2/b2 for the
            // beneficiary and a1/b1 for the guardian, so each relation code gets its own
            // description column.
            QueryDetail.Append(" LEFT JOIN  GEN_PARAM_SETUPHD_T a2 ON");
            QueryDetail.Append(" BPDT.ORG_ID = a2.ORG_ID");
            QueryDetail.Append(" AND a2.SETUP_NAME = 'RELATION'");
            QueryDetail.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T b2 ON");
            QueryDetail.Append(" a2.ORG_ID = b2.ORG_ID");
            QueryDetail.Append(" AND a2.SETUP_ID = b2.SETUP_ID");
            QueryDetail.Append(" AND TO_CHAR(BPDT.BENEFICIARY_RELATION)  = b2.ABBREVIATION");
            QueryDetail.Append(" LEFT JOIN  GEN_PARAM_SETUPHD_T a1 ON");
            QueryDetail.Append(" BPDT.ORG_ID = a1.ORG_ID");
            QueryDetail.Append(" AND a1.SETUP_NAME = 'RELATION'");
            QueryDetail.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T b1 ON");
            QueryDetail.Append(" a1.ORG_ID = b1.ORG_ID");
            QueryDetail.Append(" AND a1.SETUP_ID = b1.SETUP_ID");
            QueryDetail.Append(" AND TO_CHAR(BPDT.GUARDIAN_RELATION_CODE)  = b1.ABBREVIATION");
            QueryDetail.Append(" WHERE BPDT.ORG_ID=").Append(ReqModel.OrgId);
            QueryDetail.Append(" AND BULK_POS_ID=").Append(ReqModel.BulkPosId);
            DataTable dt = DB.ExecuteQuery(QueryDetail.ToString());
            return dt;
        }
        /// <summary>
        /// Lists an organisation's batch headers in BULK_POS_ID order with their product
        /// descriptions. The process-date range is applied only when both FromDate and ToDate are
        /// given, and BETWEEN includes both ends.
        /// </summary>
        public DataTable GetBulkPOSInquiryLookup(CommonParamsDataModel ReqModel)
        {
            StringBuilder QueryDetail = new StringBuilder();
            QueryDetail.Append("SELECT");
            QueryDetail.Append(" BPHT.ORG_ID,");
            QueryDetail.Append(" BPHT.BULK_POS_ID,");
            QueryDetail.Append(" to_char(BPHT.PROCESS_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') AS PROCESS_DATE,");
            QueryDetail.Append(" BPHT.MAIN_PRODUCT_CODE,");
            QueryDetail.Append(" BPHT.SUB_PRODUCT_CODE,");
            QueryDetail.Append(" c.DESCRIPTION||' - '||a.DESCRIPTION as DESCRIPTION,");
            QueryDetail.Append(" BPHT.IS_PROCESS,");
            QueryDetail.Append(" BPHT.REMARKS");
            QueryDetail.Append(" FROM");
            QueryDetail.Append(" BULK_POSHD_T BPHT");
            QueryDetail.Append(" LEFT JOIN GLAS_SUB_PRODUCT_SETUP_T a ");
            QueryDetail.Append(" ON BPHT.ORG_ID = a.ORG_ID ");
            QueryDetail.Append(" AND BPHT.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE ");
            QueryDetail.Append(" AND BPHT.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE");
            QueryDetail.Append(" LEFT OUTER JOIN GEN_PARAM_SETUPHD_T b ON");
            QueryDetail.Append(" a.ORG_ID = b.ORG_ID");
            QueryDetail.Append(" AND a.APPLICATION_ID = b.APPLICATION_ID");
            QueryDetail.Append(" AND b.SETUP_NAME = 'MAIN PRODUCT'");
            QueryDetail.Append(" LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T c ON");
            QueryDetail.Append(" B.ORG_ID = c.ORG_ID");
            QueryDetail.Append(" AND b.SETUP_ID = c.SETUP_ID");
            QueryDetail.Append(" AND b.APPLICATION_ID = c.APPLICATION_ID");
            QueryDetail.Append(" AND c.ABBREVIATION = to_char(BPHT.MAIN_PRODUCT_CODE)");
            QueryDetail.Append(" WHERE BPHT.ORG_ID=").Append(ReqModel.OrgId);
            if (!string.IsNullOrEmpty(ReqModel.FromDate) && !string.IsNullOrEmpty(ReqModel.ToDate))
            {
                // The dates are quoted into TO_DATE with DateFormats.DD_MM_YYYY, so callers must
                // send them in that format. Quotes are doubled first.
                QueryDetail.Append(" AND BPHT.PROCESS_DATE BETWEEN TO_DATE('").Append(ReqModel.FromDate.Replace("'", "''")).Append("', '" + DateFormats.DD_MM_YYYY + "') and TO_DATE('").Append(ReqModel.ToDate.Replace("'", "''")).Append("', '" + DateFormats.DD_MM_YYYY + "')");
            }
            QueryDetail.Append(" order by BPHT.BULK_POS_ID");
            DataTable dt = DB.ExecuteQuery(QueryDetail.ToString());
            return dt;
        }

        /// <summary>
        /// Writes the need-analysis header for the proposal in DocModel from the bulk row's answer
        /// columns, then the three child sets that share its NA_CODE, all on the caller's command.
        /// Each named column must exist in the row's table, because the DataRow indexer throws for
        /// an unknown name. NULL values become empty strings through ToString.
        /// </summary>
        public void SaveNeedAnalysis(DataRow DtRow, DocumentHeaderModelILAS DocModel, OracleCommand command)
        {
            string LIFE_STAGE_RECOM = DtRow["LIFE_STAGE_RECOM"].ToString();
            string PROTECTION_NEED_RECOM = DtRow["PROTECTION_NEED_RECOM"].ToString();
            string APPETITE_FOR_RISK_RECOM = DtRow["APPETITE_FOR_RISK_RECOM"].ToString();
            string POLICY_RECOMMENDATION = DtRow["POLICY_RECOMMENDATION"].ToString();
            string YEAR_COMMITMENT = DtRow["YEAR_COMMITMENT"].ToString();
            string RISK_ELEMENTS = DtRow["RISK_ELEMENTS"].ToString();
            string MEMBERSHIP_RECOM = DtRow["MEMBERSHIP_RECOM"].ToString();
            string CONSULTANT_NAME = DtRow["CONSULTANT_NAME"].ToString();
            string CONSULTANT_CODE = DtRow["CONSULTANT_CODE"].ToString();
            string COLD_CONTACT = DtRow["COLD_CONTACT"].ToString();
            string KNOWN_DURATION = DtRow["KNOWN_DURATION"].ToString();
            string IS_RELATIVE = DtRow["IS_RELATIVE"].ToString();
            string RELATION_STATE = DtRow["RELATION_STATE"].ToString();
            string TAKAFUL_PURPOSE = DtRow["TAKAFUL_PURPOSE"].ToString();
            string APPLICATION_PENDING = DtRow["APPLICATION_PENDING"].ToString();
            string COVERED_INCOME = DtRow["COVERED_INCOME"].ToString();
            string UNFAVORABLE_INFO = DtRow["UNFAVORABLE_INFO"].ToString();
            string UNFAVORABLE_DETAIL = DtRow["UNFAVORABLE_DETAIL"].ToString();




            string SAVING_NEED = DtRow["SAVING_NEED"].ToString();

            // NA_CODE is fixed at 1, so each proposal gets one need-analysis header, and the three
            // child inserts reuse that value as a string.
            int NA_CODE = 1;


            var QueryBuilder1 = new List<OracleParameter>();
            QueryBuilder1.Add(new OracleParameter("ORG_ID", DocModel.OrgId));
            QueryBuilder1.Add(new OracleParameter("BRANCH_ID", DocModel.BranchId));
            QueryBuilder1.Add(new OracleParameter("MAIN_PRODUCT_CODE", DocModel.MainProductCode));
            QueryBuilder1.Add(new OracleParameter("SUB_PRODUCT_CODE", DocModel.SubProductCode));
            QueryBuilder1.Add(new OracleParameter("TAKAFUL_TYPE", DocModel.InsuType));
            // DOCUMENT_TYPE is the literal 'Q' here and in every child insert, while the other
            // document keys come from DocModel.
            QueryBuilder1.Add(new OracleParameter("DOCUMENT_TYPE", "Q"));
            QueryBuilder1.Add(new OracleParameter("DOCUMENT_NO", DocModel.DocumentNo));
            QueryBuilder1.Add(new OracleParameter("RECORD_TYPE", DocModel.RecordType));
            QueryBuilder1.Add(new OracleParameter("DOCUMENT_YEAR", DocModel.DocumentYear));
            QueryBuilder1.Add(new OracleParameter("ISSUE_COUNT", DocModel.IssueCount));
            QueryBuilder1.Add(new OracleParameter("ENDORSEMENT_NO", DocModel.EndorsementNo));
            QueryBuilder1.Add(new OracleParameter("APPLICATION_ID", DocModel.ApplicationId));
            QueryBuilder1.Add(new OracleParameter("NA_CODE", NA_CODE));
            QueryBuilder1.Add(new OracleParameter("SAVING_NEED", SAVING_NEED));
            QueryBuilder1.Add(new OracleParameter("LIFE_STAGE_RECOM", LIFE_STAGE_RECOM));
            QueryBuilder1.Add(new OracleParameter("PROTECTION_NEED_RECOM", PROTECTION_NEED_RECOM));
            QueryBuilder1.Add(new OracleParameter("APPETITE_FOR_RISK_RECOM", APPETITE_FOR_RISK_RECOM));
            QueryBuilder1.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
            QueryBuilder1.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
            QueryBuilder1.Add(new OracleParameter("POLICY_RECOMMENDATION", POLICY_RECOMMENDATION));
            QueryBuilder1.Add(new OracleParameter("YEAR_COMMITMENT", YEAR_COMMITMENT));
            QueryBuilder1.Add(new OracleParameter("RISK_ELEMENTS", RISK_ELEMENTS));
            QueryBuilder1.Add(new OracleParameter("MEMBERSHIP_RECOM", MEMBERSHIP_RECOM));
            QueryBuilder1.Add(new OracleParameter("CONSULTANT_NAME", CONSULTANT_NAME));
            QueryBuilder1.Add(new OracleParameter("CONSULTANT_CODE", CONSULTANT_CODE));
            QueryBuilder1.Add(new OracleParameter("COLD_CONTACT", COLD_CONTACT));
            QueryBuilder1.Add(new OracleParameter("KNOWN_DURATION", KNOWN_DURATION));
            QueryBuilder1.Add(new OracleParameter("IS_RELATIVE", IS_RELATIVE));
            QueryBuilder1.Add(new OracleParameter("RELATION_STATE", RELATION_STATE));
            QueryBuilder1.Add(new OracleParameter("TAKAFUL_PURPOSE", TAKAFUL_PURPOSE));
            QueryBuilder1.Add(new OracleParameter("APPLICATION_PENDING", APPLICATION_PENDING));
            QueryBuilder1.Add(new OracleParameter("COVERED_INCOME", COVERED_INCOME));
            QueryBuilder1.Add(new OracleParameter("UNFAVORABLE_INFO", UNFAVORABLE_INFO));
            QueryBuilder1.Add(new OracleParameter("UNFAVORABLE_DETAIL", UNFAVORABLE_DETAIL));


            // The header is inserted before the children, which carry its NA_CODE and document
            // keys.
            var QueryBuilder = DB.GetInsertQueryFromParam("IL_NEED_ANALYSIS_HD_T", QueryBuilder1.ToArray());
            DB.ExecuteDML(QueryBuilder.ToString(), QueryBuilder1.ToArray(), command);

            SaveNeedAnalysisInsuranceNeed(DtRow, DocModel, command, NA_CODE.ToString());
            SaveNeedAnalysisFinancePriority(DtRow, DocModel, command, NA_CODE.ToString());
            SaveNeedAnalysisFinancial(DtRow, DocModel, command, NA_CODE.ToString());
        }
        /// <summary>
        /// Inserts one IL_NA_INSURANCE_NEED_T row for each non-empty insurance-need column. Columns
        /// are visited in the row table's order, which is the select order of GetBulkDetailQuery.
        /// index numbers the inserted lines from 1 in that order.
        /// </summary>
        public void SaveNeedAnalysisInsuranceNeed(DataRow DtRow, DocumentHeaderModelILAS DocModel, OracleCommand command, string NA_CODE)
        {
            int index = 0;
            // Maps each column to its INSURANCE_NEED_ID. Example: with only HEALTH_INSURANCE and
            // LIFE_INSURANCE filled, HEALTH_INSURANCE comes first in the select list and is
            // inserted as SERIAL_CODE 1 with ID 3; LIFE_INSURANCE follows as SERIAL_CODE 2 with ID
            // 1.
            Dictionary<string, int> dicLIne = new Dictionary<string, int>
            {
                { "SAVING_AND_INVESTMENT", 5 },
                { "HEALTH_INSURANCE", 3 },
                { "DESIRABLE_RETURNS", 6 },
                { "DESIRABLE_PENSION", 8 },
                { "LIFE_INSURANCE", 1 },
                { "DESIRABLE_SUM_ASSURED", 2 },
                { "DESIRABLE_LIMIT_COVERAGE", 4 },
                { "PENSION_PLANNING", 7 }
            };
            foreach (DataColumn dc in DtRow.Table.Columns)
            {
                string columnName = dc.ColumnName;
                var columnValue = DtRow[dc];
                // DBNull.ToString() is empty, so NULL and empty cells are skipped before the
                // column tests and do not use up a serial number.
                if (!string.IsNullOrEmpty(columnValue.ToString()))
                {
                    // The hash set and the dictionary hold the same eight names, so a column that
                    // passes this test always has a dictionary entry.
                    if (!GetExcelInsuranceNeedColumn().Contains(dc.ColumnName))
                    {
                        continue;
                    }
                    if (dicLIne.ContainsKey(columnName))
                    {
                        index++;
                        var SrCode = dicLIne[columnName];
                        var QueryBuilder1 = new List<OracleParameter>();
                        QueryBuilder1.Add(new OracleParameter("ORG_ID", DocModel.OrgId));
                        QueryBuilder1.Add(new OracleParameter("BRANCH_ID", DocModel.BranchId));
                        QueryBuilder1.Add(new OracleParameter("MAIN_PRODUCT_CODE", DocModel.MainProductCode));
                        QueryBuilder1.Add(new OracleParameter("SUB_PRODUCT_CODE", DocModel.SubProductCode));
                        QueryBuilder1.Add(new OracleParameter("TAKAFUL_TYPE", DocModel.InsuType));
                        QueryBuilder1.Add(new OracleParameter("DOCUMENT_TYPE", "Q"));
                        QueryBuilder1.Add(new OracleParameter("DOCUMENT_NO", DocModel.DocumentNo));
                        QueryBuilder1.Add(new OracleParameter("RECORD_TYPE", DocModel.RecordType));
                        QueryBuilder1.Add(new OracleParameter("DOCUMENT_YEAR", DocModel.DocumentYear));
                        QueryBuilder1.Add(new OracleParameter("ISSUE_COUNT", DocModel.IssueCount));
                        QueryBuilder1.Add(new OracleParameter("ENDORSEMENT_NO", DocModel.EndorsementNo));
                        QueryBuilder1.Add(new OracleParameter("APPLICATION_ID", DocModel.ApplicationId));
                        QueryBuilder1.Add(new OracleParameter("NA_CODE", NA_CODE));
                        QueryBuilder1.Add(new OracleParameter("SERIAL_CODE", index));
                        QueryBuilder1.Add(new OracleParameter("INSURANCE_NEED_ID", SrCode));
                        // INSURANCE_OPTION is always 'Y', bound as a char. The cell's own text
                        // goes into INSURANCE_VALUE.
                        QueryBuilder1.Add(new OracleParameter("INSURANCE_OPTION", 'Y'));
                        QueryBuilder1.Add(new OracleParameter("INSURANCE_VALUE", columnValue.ToString()));
                        QueryBuilder1.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                        QueryBuilder1.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                        var QueryBuilder = DB.GetInsertQueryFromParam("IL_NA_INSURANCE_NEED_T", QueryBuilder1.ToArray());
                        DB.ExecuteDML(QueryBuilder.ToString(), QueryBuilder1.ToArray(), command);
                    }

                }
            }
        }
        /// <summary>
        /// Lists the columns treated as insurance needs; a new set is built on each call.
        /// </summary>
        public HashSet<string> GetExcelInsuranceNeedColumn()
        {
            var hashSetAll = new HashSet<string>
            {
                "SAVING_AND_INVESTMENT",
                "HEALTH_INSURANCE",
                "DESIRABLE_RETURNS",
                "DESIRABLE_PENSION",
                "LIFE_INSURANCE",
                "DESIRABLE_SUM_ASSURED",
                "DESIRABLE_LIMIT_COVERAGE",
                "PENSION_PLANNING"
            };
            return hashSetAll;
        }
        /// <summary>
        /// Inserts one IL_NA_FINANCIAL_PRIORITY_T row per non-empty priority column, with
        /// PRIORITY_ID from the dictionary and the cell text as VALUE. Unlike the other two child
        /// writers, it keeps no running serial. Example: a filled RETIREMENT_INCOME gives a row
        /// with PRIORITY_ID 5.
        /// </summary>
        public void SaveNeedAnalysisFinancePriority(DataRow DtRow, DocumentHeaderModelILAS DocModel, OracleCommand command, string NA_CODE)
        {
            Dictionary<string, int> dicLIne = new Dictionary<string, int>
            {
                { "BUILDING_CAPITAL", 1 },
                { "INVESTING_CAPITAL", 2 },
                { "PLANNING_CHILDREN_WEDDING", 3 },
                { "PLANNING_CHILDREN_EDUCATION", 4 },
                { "RETIREMENT_INCOME", 5 },
                { "FINANCIAL_SECURITY_IN_EVENT_OF_DEATH", 6 },
                { "FINANCIAL_SECURITY_IN_EVENT_OF_ILLNESS", 7 },
            };
            foreach (DataColumn dc in DtRow.Table.Columns)
            {
                string columnName = dc.ColumnName;
                var columnValue = DtRow[dc];
                if (!string.IsNullOrEmpty(columnValue.ToString()))
                {
                    // SAVING_NEEDS is selected by the detail query but appears in neither this set
                    // nor the dictionary, so it is never written here.
                    if (!GetExcelFinancePriorityColumn().Contains(dc.ColumnName))
                    {
                        continue;
                    }
                    if (dicLIne.ContainsKey(columnName))
                    {
                        var SrCode = dicLIne[columnName];
                        var QueryBuilder1 = new List<OracleParameter>();
                        QueryBuilder1.Add(new OracleParameter("ORG_ID", DocModel.OrgId));
                        QueryBuilder1.Add(new OracleParameter("BRANCH_ID", DocModel.BranchId));
                        QueryBuilder1.Add(new OracleParameter("MAIN_PRODUCT_CODE", DocModel.MainProductCode));
                        QueryBuilder1.Add(new OracleParameter("SUB_PRODUCT_CODE", DocModel.SubProductCode));
                        QueryBuilder1.Add(new OracleParameter("TAKAFUL_TYPE", DocModel.InsuType));
                        QueryBuilder1.Add(new OracleParameter("DOCUMENT_TYPE", "Q"));
                        QueryBuilder1.Add(new OracleParameter("DOCUMENT_NO", DocModel.DocumentNo));
                        QueryBuilder1.Add(new OracleParameter("RECORD_TYPE", DocModel.RecordType));
                        QueryBuilder1.Add(new OracleParameter("DOCUMENT_YEAR", DocModel.DocumentYear));
                        QueryBuilder1.Add(new OracleParameter("ISSUE_COUNT", DocModel.IssueCount));
                        QueryBuilder1.Add(new OracleParameter("ENDORSEMENT_NO", DocModel.EndorsementNo));
                        QueryBuilder1.Add(new OracleParameter("APPLICATION_ID", DocModel.ApplicationId));
                        QueryBuilder1.Add(new OracleParameter("NA_CODE", NA_CODE));
                        QueryBuilder1.Add(new OracleParameter("PRIORITY_ID", SrCode));
                        QueryBuilder1.Add(new OracleParameter("VALUE", columnValue.ToString()));
                        QueryBuilder1.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                        QueryBuilder1.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                        var QueryBuilder = DB.GetInsertQueryFromParam("IL_NA_FINANCIAL_PRIORITY_T", QueryBuilder1.ToArray());
                        DB.ExecuteDML(QueryBuilder.ToString(), QueryBuilder1.ToArray(), command);
                    }

                }
            }

        }
        /// <summary>
        /// Column names accepted as financial priorities. They match the seven dictionary keys in
        /// SaveNeedAnalysisFinancePriority.
        /// </summary>
        public HashSet<string> GetExcelFinancePriorityColumn()
        {
            var hashSetAll = new HashSet<string>
            {
                "BUILDING_CAPITAL",
                "INVESTING_CAPITAL",
                "PLANNING_CHILDREN_WEDDING",
                "PLANNING_CHILDREN_EDUCATION",
                "RETIREMENT_INCOME",
                "FINANCIAL_SECURITY_IN_EVENT_OF_DEATH",
                "FINANCIAL_SECURITY_IN_EVENT_OF_ILLNESS"
            };
            return hashSetAll;
        }
        /// <summary>
        /// Inserts one IL_NA_FINANCIAL_T row per non-empty asset or liability column. The last-year
        /// and current-year columns of an item map to the same FINANCIAL_ID, but each filled cell
        /// becomes its own row. The column name decides whether the text goes to CURRENT_YEAR_VALUE
        /// or LAST_YEAR_VALUE, with an empty string in the other.
        /// </summary>
        public void SaveNeedAnalysisFinancial(DataRow DtRow, DocumentHeaderModelILAS DocModel, OracleCommand command, string NA_CODE)
        {
            int Srcode = 0;
            // Example: with ASSETS_BONUSES_LAST_YEAR = 1000, ASSETS_BONUSES_CURRENT_YEAR = 1200
            // and nothing else, the select order visits last year first. That gives SR_CODE 1,
            // FINANCIAL_ID 2, LAST_YEAR_VALUE 1000, then SR_CODE 2, FINANCIAL_ID 2,
            // CURRENT_YEAR_VALUE 1200.
            Dictionary<string, int> dicAll = new Dictionary<string, int>
            {
                { "ASSETS_BONUSES_CURRENT_YEAR", 2 },
                { "LIABILITY_EXPENSES_CURRENT_YEAR", 3 },
                { "ASSETS_PROPERTY_CURRENT_YEAR", 4 },
                { "ASSETS_ANNUAL_CURRENT_YEAR", 5 },
                { "ASSETS_INHERITANCE_CURRENT_YEAR", 6 },
                { "LIABILITY_LOAN_CURRENT_YEAR", 7 },
                { "ASSETS_BONUSES_LAST_YEAR", 2 },
                { "LIABILITY_EXPENSES_LAST_YEAR", 3 },
                { "ASSETS_PROPERTY_LAST_YEAR", 4 },
                { "ASSETS_ANNUAL_LAST_YEAR", 5 },
                { "ASSETS_INHERITANCE_LAST_YEAR", 6 },
                { "LIABILITY_LOAN_LAST_YEAR", 7 }
            };
            foreach (DataColumn dc in DtRow.Table.Columns)
            {
                string columnName = dc.ColumnName;
                var columnValue = DtRow[dc];
                if (!string.IsNullOrEmpty(columnValue.ToString()))
                {
                    if (!GetExcelNAFinancialColumn().Contains(dc.ColumnName))
                    {
                        continue;
                    }
                    if (dicAll.ContainsKey(columnName))
                    {
                        // Srcode counts inserted rows only. The similarly named SrCode on the next
                        // line is the dictionary's FINANCIAL_ID.
                        Srcode++;
                        var SrCode = dicAll[columnName];
                        var QueryBuilder1 = new List<OracleParameter>();
                        QueryBuilder1.Add(new OracleParameter("ORG_ID", DocModel.OrgId));
                        QueryBuilder1.Add(new OracleParameter("BRANCH_ID", DocModel.BranchId));
                        QueryBuilder1.Add(new OracleParameter("MAIN_PRODUCT_CODE", DocModel.MainProductCode));
                        QueryBuilder1.Add(new OracleParameter("SUB_PRODUCT_CODE", DocModel.SubProductCode));
                        QueryBuilder1.Add(new OracleParameter("TAKAFUL_TYPE", DocModel.InsuType));
                        QueryBuilder1.Add(new OracleParameter("DOCUMENT_TYPE", "Q"));
                        QueryBuilder1.Add(new OracleParameter("DOCUMENT_NO", DocModel.DocumentNo));
                        QueryBuilder1.Add(new OracleParameter("RECORD_TYPE", DocModel.RecordType));
                        QueryBuilder1.Add(new OracleParameter("DOCUMENT_YEAR", DocModel.DocumentYear));
                        QueryBuilder1.Add(new OracleParameter("ISSUE_COUNT", DocModel.IssueCount));
                        QueryBuilder1.Add(new OracleParameter("ENDORSEMENT_NO", DocModel.EndorsementNo));
                        QueryBuilder1.Add(new OracleParameter("APPLICATION_ID", DocModel.ApplicationId));
                        QueryBuilder1.Add(new OracleParameter("NA_CODE", NA_CODE));
                        QueryBuilder1.Add(new OracleParameter("SR_CODE", Srcode));
                        QueryBuilder1.Add(new OracleParameter("FINANCIAL_ID", SrCode));
                        // This is a substring match on CURRENT. Every key ends in either
                        // CURRENT_YEAR or LAST_YEAR, so the else branch means last year.
                        if (columnName.Contains("CURRENT"))
                        {
                            QueryBuilder1.Add(new OracleParameter("CURRENT_YEAR_VALUE", columnValue.ToString()));
                            QueryBuilder1.Add(new OracleParameter("LAST_YEAR_VALUE", string.Empty));
                        }
                        else
                        {
                            QueryBuilder1.Add(new OracleParameter("CURRENT_YEAR_VALUE", string.Empty));
                            QueryBuilder1.Add(new OracleParameter("LAST_YEAR_VALUE", columnValue.ToString()));
                        }

                        QueryBuilder1.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                        QueryBuilder1.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                        var QueryBuilder = DB.GetInsertQueryFromParam("IL_NA_FINANCIAL_T", QueryBuilder1.ToArray());
                        DB.ExecuteDML(QueryBuilder.ToString(), QueryBuilder1.ToArray(), command);
                    }

                }
            }
        }
        /// <summary>
        /// The twelve financial columns, six items each with a last-year and a current-year column.
        /// The set matches the dictionary keys in SaveNeedAnalysisFinancial.
        /// </summary>
        public HashSet<string> GetExcelNAFinancialColumn()
        {
            var hashSetAll = new HashSet<string>
            {
                "ASSETS_BONUSES_LAST_YEAR",
                "ASSETS_BONUSES_CURRENT_YEAR",
                "ASSETS_PROPERTY_LAST_YEAR",
                "ASSETS_PROPERTY_CURRENT_YEAR",
                "ASSETS_ANNUAL_LAST_YEAR",
                "ASSETS_ANNUAL_CURRENT_YEAR",
                "ASSETS_INHERITANCE_LAST_YEAR",
                "ASSETS_INHERITANCE_CURRENT_YEAR",
                "LIABILITY_EXPENSES_LAST_YEAR",
                "LIABILITY_EXPENSES_CURRENT_YEAR",
                "LIABILITY_LOAN_LAST_YEAR",
                "LIABILITY_LOAN_CURRENT_YEAR"
            };
            return hashSetAll;
        }
    }

}
