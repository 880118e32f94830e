/*
 * Serves reference lists for the proposal screen: employment classes and types, financial
 * priorities and insurance needs. It has wrappers that set the underwriting module code on a
 * posting model and hand it to PostingServiceILAS, and document operations (revise, copy, quote
 * revision, convert to policy). Each document operation builds a DocumentHeaderModelILAS from the
 * positional p-fields of model.ParamsPost, sets one mode flag on the model and calls
 * DocHeaderUtilityILAS.CreateDocument. The two proposal revisions run inside a TransactionHandler,
 * so an extra document for a new sub product shares the same OracleCommand. It also reads agent
 * designations and level commission rates, and turns treaty medical requirements into a
 * provisional underwriting decision.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.GLAS;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class ProposalEntryService
    {
        /// <summary>
        /// Returns the organisation's employment classes with a description taken from the general
        /// parameter setup named 'TYPE OF EMPLOYMENT' for application 12, matched where the class
        /// equals the detail row's ABBREVIATION. Both joins are left outer, so a class with no
        /// matching setup row is still returned, with a null DESCRIPTION.
        /// </summary>
        public DataTable GetEmploymentClass(int ORG_ID)
        {
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", ORG_ID) };
            string tables = "EMPLOYMENT_CLASS_T E " +
                            "LEFT OUTER JOIN GEN_PARAM_SETUPHD_T A ON E.ORG_ID=A.ORG_ID AND A.SETUP_NAME='TYPE OF EMPLOYMENT' AND A.APPLICATION_ID=12";
            tables += " left outer join GEN_PARAM_SETUP_DTL_T b on a.ORG_ID = b.ORG_ID and a.APPLICATION_ID = b.APPLICATION_ID and a.SETUP_ID = b.SETUP_ID " +
                      " and e.EMPLOYMENT_CLASS = b.ABBREVIATION";
            // Passes alias e, the alias of EMPLOYMENT_CLASS_T here, because ORG_ID also exists on
            // both joined setup tables and the filter has to name one of them.
            string where = DB.GetWhereFromParamWithAlias(parameters, "e");
            string fields = "e.EMPLOYMENT_CLASS_ID,e.EMPLOYMENT_CLASS,b.DESCRIPTION";

            // The query reads as select, fields, from, tables, where; the same parameter array
            // used to build the where clause is passed for binding, so names and values stay in
            // step.
            String query = new StringBuilder("select ").Append(fields).Append(" from ").Append(tables).Append(" ").Append(where).ToString();

            return DB.ExecuteQuery(query, parameters);
        }

        /// <summary>
        /// Lists employment types for one organisation and class; the class id arrives as a string
        /// and is bound as such.
        /// </summary>
        public DataTable GetEmploymentType(int ORG_ID, string EMPLOYMENT_CLASS_ID)
        {
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", ORG_ID), new OracleParameter("EMPLOYMENT_CLASS_ID", EMPLOYMENT_CLASS_ID) };
            string tables = "EMPLOYMENT_TYPE_T";
            string where = DB.GetWhereFromParam(parameters);
            string fields = "EMPLOYMENT_TYPE_ID,EMPLOYMENT_TYPE";

            String query = new StringBuilder("select ").Append(fields).Append(" from ").Append(tables).Append(" ").Append(where).ToString();

            return DB.ExecuteQuery(query, parameters);
        }

        /// <summary>
        /// Plain lookup of priority ids and descriptions for one organisation, built the same way
        /// as the employment type query.
        /// </summary>
        public DataTable GetFinancialPriority(int ORG_ID)
        {
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", ORG_ID) };
            string tables = "FINANCIAL_PRIORITY_T ";
            string where = DB.GetWhereFromParam(parameters);
            string fields = "PRIORITY_ID,DESCRIPTION";

            String query = new StringBuilder("select ").Append(fields).Append(" from ").Append(tables).Append(" ").Append(where).ToString();

            return DB.ExecuteQuery(query, parameters);
        }

        /// <summary>
        /// Plain lookup of insurance need ids and descriptions for one organisation.
        /// </summary>
        public DataTable GetInsuranceNeeds(int ORG_ID)
        {
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", ORG_ID) };
            string tables = "INSURANCE_NEEDS_T ";
            string where = DB.GetWhereFromParam(parameters);
            string fields = "INSURANCE_NEED_ID,DESCRIPTION";

            String query = new StringBuilder("select ").Append(fields).Append(" from ").Append(tables).Append(" ").Append(where).ToString();

            return DB.ExecuteQuery(query, parameters);
        }

        /// <summary>
        /// Overwrites any MODULE_CODE the caller set with the underwriting module before posting.
        /// Every wrapper down to BulkPostPolicyDocument follows this pattern and creates a fresh
        /// PostingServiceILAS per call, so no service state is shared between calls.
        /// </summary>
        public DocAfterPostDataModel PostDocument(PostingDataModel model)
        {
            PostingServiceILAS ps = new PostingServiceILAS();
            model.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;
            return ps.Post(model);
        }

        public string LockDocument(PostingDataModel model)
        {
            PostingServiceILAS ps = new PostingServiceILAS();
            model.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;
            return ps.LockDocument(model);
        }

        
        public string CancelDocument(PostingDataModel model)
        {
            PostingServiceILAS ps = new PostingServiceILAS();
            model.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;
            return ps.CancelDocument(model);
        }

        public string UpdateDispatchInformation(PostingDataModel model)
        {
            PostingServiceILAS ps = new PostingServiceILAS();
            model.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;
            return ps.UpdateDispatchInformation(model);
        }

        public string SaveRejectProposalInfo(PostingDataModel model)
        {
            PostingServiceILAS ps = new PostingServiceILAS();
            model.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;
            return ps.SaveRejectProposalInfo(model);
        }


        public string SaveForwardForCBC(PostingDataModel model)
        {
            PostingServiceILAS ps = new PostingServiceILAS();
            model.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;
            return ps.SaveForwardForCBC(model);
        }

        public string SaveApproveProposal(PostingDataModel model)
        {
            PostingServiceILAS ps = new PostingServiceILAS();
            model.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;
            return ps.SaveApproveProposal(model);
        }


        public string SaveForwardForRBH(PostingDataModel model)
        {
            PostingServiceILAS ps = new PostingServiceILAS();
            model.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;
            return ps.SaveForwardForRBH(model);
        }

        public string UpdateBankRepresentativeInformation(PostingDataModel model)
        {
            PostingServiceILAS ps = new PostingServiceILAS();
            model.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;
            return ps.UpdateBankRepresentativeInformation(model);
        }


        public string WaiveInstallment(PostingDataModel model)
        {
            PostingServiceILAS ps = new PostingServiceILAS();
            model.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;
            return ps.WaiveInstallment(model);
        }

        public string UnWaiveInstallment(PostingDataModel model)
        {
            PostingServiceILAS ps = new PostingServiceILAS();
            model.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;
            return ps.UnWaiveInstallment(model);
        }


        /// <summary>
        /// Same body as PostDocument: both call Post with the underwriting module code.
        /// </summary>
        public DocAfterPostDataModel PostPolicyDocument(PostingDataModel model)
        {
            PostingServiceILAS ps = new PostingServiceILAS();
            model.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;
            return ps.Post(model);
        }

        /// <summary>
        /// Same stamping as the other wrappers, but routes to BulkPost instead of Post.
        /// </summary>
        public DocAfterPostDataModel BulkPostPolicyDocument(PostingDataModel model)
        {
            PostingServiceILAS ps = new PostingServiceILAS();
            model.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;
            return ps.BulkPost(model);
        }

               

        /// <summary>
        /// Selects every column of IL_DOC_AGENT_T. GetWhereParams is read twice, once to build the
        /// where clause and once for binding, so both reads must yield the same parameter names.
        /// </summary>
        public DataTable GetDocAgents(DocumentHeaderModelILAS model)
        {
            String query = "select * from IL_DOC_AGENT_T " + DB.GetWhereFromParam(model.GetWhereParams);
            return DB.ExecuteQuery(query, model.GetWhereParams);
        }


        /// <summary>
        /// In one transaction it creates the revised document, then, when NewSubProductCode is
        /// non-zero, makes a second call with CreateZeroRecord also set. The flags are set on the
        /// caller's model, so the second call sees the first call's settings plus CreateZeroRecord.
        /// Only the first document is returned.
        /// </summary>
        public DocumentHeaderModelILAS ReviseProposalFromUnderwriting(PostingDataModel model)
        {
            DocumentHeaderModelILAS doc = null;

            TransactionHandler tx = new TransactionHandler();
            TransactionHandler.TransactionBody txBody = delegate (OracleCommand command)
            {
                model.FromDocEntry = true;
                doc = ReviseProposalFromUnderwriting(model, command);
                if (model.NewSubProductCode != 0)
                {
                    model.FromDocEntry = true;
                    model.CreateZeroRecord = true;
                    DocumentHeaderModelILAS secondDoc = ReviseProposalFromUnderwriting(model, command);
                }
            };


            // doc is captured by the delegate, so the value assigned inside the transaction body
            // is what this method returns after ExecuteTransaction.
            tx.ExecuteTransaction(txBody);
            return doc;
        }

        /// <summary>
        /// Copies the source document key out of ParamsPost: o is the organisation, p2 branch, p3
        /// main product, p4 sub product, then p5 to p12 for insurance type through application id.
        /// Convert.ToInt32 yields 0 for null and throws FormatException for non-numeric text.
        /// </summary>
        public DocumentHeaderModelILAS ReviseProposalFromUnderwriting(PostingDataModel model, OracleCommand command)
        {
            CommonParamsDataModelForPost ParamsDocumentSelection = model.ParamsPost;

            DocumentHeaderModelILAS DocHeaderModel = new DocumentHeaderModelILAS
            {
                OrgId = Convert.ToInt32(ParamsDocumentSelection.o),
                BranchId = Convert.ToInt32(ParamsDocumentSelection.p2),
                MainProductCode = Convert.ToInt32(ParamsDocumentSelection.p3),
                SubProductCode = Convert.ToInt32(ParamsDocumentSelection.p4),
                InsuType = ParamsDocumentSelection.p5,
                DocType = ParamsDocumentSelection.p6,
                DocNo = ParamsDocumentSelection.p7,
                RecordType = ParamsDocumentSelection.p8,
                Year = ParamsDocumentSelection.p9,
                IssueCount = ParamsDocumentSelection.p10,
                EndorsementNo = ParamsDocumentSelection.p11,
                ApplicationId = ParamsDocumentSelection.p12
            };
            // CreateDocument reads the source key and the ReviseQuotation flag from the model, so
            // both must be set before that call.
            model.PostingDocILAS = DocHeaderModel;
            model.ReviseQuotation = true;

            DocumentHeaderModelILAS newDoc = DocHeaderUtilityILAS.CreateDocument(model, command);

            return newDoc;
        }


        /// <summary>
        /// Same two-step revision as the underwriting variant, then, still inside the transaction
        /// and on the same command, writes the first new document's number onto its illustration
        /// via doc.GetIllustration(command).
        /// </summary>
        public DocumentHeaderModelILAS ReviseProposalFromDocEntry(PostingDataModel model)
        {
            DocumentHeaderModelILAS doc = null;

            TransactionHandler tx = new TransactionHandler();
            TransactionHandler.TransactionBody txBody = delegate (OracleCommand command)
            {

                model.FromDocEntry = true;
                doc = ReviseProposalFromDocEntry(model, command);
                if (model.NewSubProductCode != 0)
                {
                    model.CreateZeroRecord = true;
                    model.FromDocEntry = true;
                    DocumentHeaderModelILAS secondDoc = ReviseProposalFromDocEntry(model, command);
                }

                DocHeaderUtilityILAS.UpdateConvertedDocNoOnIllustration(doc.GetIllustration(command), doc, command);
            };


            tx.ExecuteTransaction(txBody);
            return doc;
        }

        /// <summary>
        /// Uses a different p-field layout from the underwriting variant: SubProductCode comes from
        /// p12, p4 to p11 shift down to insurance type through application id, and p13 gives RefNo.
        /// For example, p4 here is the insurance type, while in ReviseProposalFromUnderwriting p4
        /// is the sub product code.
        /// </summary>
        public DocumentHeaderModelILAS ReviseProposalFromDocEntry(PostingDataModel model, OracleCommand command)
        {
            CommonParamsDataModelForPost ParamsDocumentSelection = model.ParamsPost;

            DocumentHeaderModelILAS DocHeaderModel = new DocumentHeaderModelILAS
            {
                OrgId = Convert.ToInt32(ParamsDocumentSelection.o),
                BranchId = Convert.ToInt32(ParamsDocumentSelection.p2),
                MainProductCode = Convert.ToInt32(ParamsDocumentSelection.p3),
                SubProductCode = Convert.ToInt32(ParamsDocumentSelection.p12),
                InsuType = ParamsDocumentSelection.p4,
                DocType = ParamsDocumentSelection.p5,
                DocNo = ParamsDocumentSelection.p6,
                RecordType = ParamsDocumentSelection.p7,
                Year = ParamsDocumentSelection.p8,
                IssueCount = ParamsDocumentSelection.p9,
                EndorsementNo = ParamsDocumentSelection.p10,
                ApplicationId = ParamsDocumentSelection.p11,
                RefNo = ParamsDocumentSelection.p13,
            };
            // Sets the same source-key and ReviseQuotation pair as the underwriting variant before
            // creation.
            model.PostingDocILAS = DocHeaderModel;
            model.ReviseQuotation = true;

            DocumentHeaderModelILAS newDoc = DocHeaderUtilityILAS.CreateDocument(model, command);

            return newDoc;
        }


        /// <summary>
        /// Hands the whole model to a new DocHeaderUtilityILAS; no transaction or command is opened
        /// at this level.
        /// </summary>
        public void RejectProposal(PostingDataModel model)
        {
            DocHeaderUtilityILAS docUtility = new DocHeaderUtilityILAS();
            docUtility.RejectProposal(model);
        }


        /// <summary>
        /// Reads the product setup on the caller's command. A zero TREATY_DETAIL_CODE raises
        /// CustomException, unless IsFromDecisionUpdateSection is set, in which case 0 is returned.
        /// </summary>
        public int GetTreatyCode(DocumentHeaderModelILAS model, OracleCommand command)
        {
            var ProductInfo = ProductSetupService.GetProductInfo(model, command);
            if (ProductInfo.TREATY_DETAIL_CODE == 0 && !model.IsFromDecisionUpdateSection)
                throw new CustomException("Treaty Not Selected on Product");

            return ProductInfo.TREATY_DETAIL_CODE;
        }

        /// <summary>
        /// Resolves a medical service provider in two steps: the client's business unit row gives
        /// country, state and city, and COUNTRY_CITY_T gives the provider for that place. Only the
        /// first row of each query is used. Null is returned when either query finds nothing, while
        /// a DBNull provider column becomes an empty string through ToString.
        /// </summary>
        public string GetMedicalBody(string ItemBranchId, DocumentHeaderModelILAS model, OracleCommand command)
        {
            OracleParameter[] ClientParams = {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("CLIENT_CODE", model.ClientCode),
                new OracleParameter("BUS_UNIT_CODE", ItemBranchId)
            };
            StringBuilder ClientQuery = new StringBuilder(" select COUNTRY_CODE, STATE_CODE, CITY_CODE from GLAS_CLIENT_BUS_UNIT_T  ");
            ClientQuery.Append(DB.GetWhereFromParam(ClientParams));
            DataTable ClientDt = DB.ExecuteQuery(ClientQuery.ToString(), ClientParams, command);
            if (ClientDt.Rows.Count > 0)
            {
                string Country = ClientDt.Rows[0][0].ToString();
                string State = ClientDt.Rows[0][1].ToString();
                string City = ClientDt.Rows[0][2].ToString();

                // The parameter array is replaced rather than extended, so the second query
                // filters on the three location codes only, not on ORG_ID.
                ClientParams = new OracleParameter[]{
                    new OracleParameter("COUNTRY_CODE", Country),
                    new OracleParameter("STATE_CODE", State),
                    new OracleParameter("CITY_CODE", City)
                };
                ClientQuery = new StringBuilder("select SERVICE_PROVIDER from COUNTRY_CITY_T  ");
                ClientQuery.Append(DB.GetWhereFromParam(ClientParams));
                DataTable MedicalBodyDt = DB.ExecuteQuery(ClientQuery.ToString(), ClientParams, command);

                if (MedicalBodyDt.Rows.Count > 0)
                {
                    return MedicalBodyDt.Rows[0][0].ToString();
                }
            }
            return null;
        }

        /// <summary>
        /// Needs the treaty code first, and GetTreatyCode can throw and stop everything here. It
        /// then finds the medical body, fetches the treaty's requirements and inserts them with
        /// record type 1 and a fixed reason. The insert is called even when no requirements come
        /// back.
        /// </summary>
        public int InsertAutoMedicalRequirements(DocumentHeaderModelILAS model, OracleCommand command, bool IncludeCurrentProposal = false)
        {
            var RecordType = 1;
            var InsuredAge = model.Age1;
            var ItemBranchId = "";

            int TreatyCode = GetTreatyCode(model, command);

            List<string> infoCodes = new List<string>();
            string MedicalBody = GetMedicalBody(ItemBranchId, model, command);
            string AutoRequirementsReason = "Auto Requirements Added During Convert to Proposal";

            // IncludeCurrentProposal is passed straight through to the requirement lookup; all
            // calls here share the caller's command.
            UnderwritingMedicalRequirementsDataModel[] Requirements = new UnderwritingMedicalRequirementsService().GetTreatyRequirements(
                model, MedicalBody, TreatyCode, command, IncludeCurrentProposal);
            new UnderwritingEntryService().InsertRequirements(RecordType, AutoRequirementsReason, Requirements, model, command, true);


            // No requirements means the standard decision; one or more means pending. For example,
            // two requirements returned gives UNDWT_DECISION_PENDING.
            if (Requirements.Length == 0)
            {
                return ProjectGlobalValues.UNDWT_DECISION_STANDARD;
            }
            else return ProjectGlobalValues.UNDWT_DECISION_PENDING;
        }


        /// <summary>
        /// Passes the model to CreateDocument unchanged, with no key mapping or mode flag set here,
        /// and uses the overload without a command.
        /// </summary>
        public DocumentHeaderModelILAS CopyDocument(PostingDataModel model)
        {
            return DocHeaderUtilityILAS.CreateDocument(model);
        }


        /// <summary>
        /// Uses the same p-field layout as ReviseProposalFromDocEntry, including RefNo from p13.
        /// Unlike that method it opens no transaction and calls CreateDocument without a command.
        /// </summary>
        public DocumentHeaderModelILAS ReviseQuote(PostingDataModel model)
        {
            CommonParamsDataModelForPost ParamsDocumentSelection = model.ParamsPost;

            DocumentHeaderModelILAS DocHeaderModel = new DocumentHeaderModelILAS
            {
                OrgId = Convert.ToInt32(ParamsDocumentSelection.o),
                BranchId = Convert.ToInt32(ParamsDocumentSelection.p2),
                MainProductCode = Convert.ToInt32(ParamsDocumentSelection.p3),
                SubProductCode = Convert.ToInt32(ParamsDocumentSelection.p12),
                InsuType = ParamsDocumentSelection.p4,
                DocType = ParamsDocumentSelection.p5,
                DocNo = ParamsDocumentSelection.p6,
                RecordType = ParamsDocumentSelection.p7,
                Year = ParamsDocumentSelection.p8,
                IssueCount = ParamsDocumentSelection.p9,
                EndorsementNo = ParamsDocumentSelection.p10,
                ApplicationId = ParamsDocumentSelection.p11,
                RefNo = ParamsDocumentSelection.p13,
            };
            model.PostingDocILAS = DocHeaderModel;
            model.ReviseQuotation = true;

            return DocHeaderUtilityILAS.CreateDocument(model);
        }


        /// <summary>
        /// Uses the same p-field layout as ReviseProposalFromUnderwriting (sub product from p4),
        /// then flags the model for conversion with new document type "P".
        /// </summary>
        public DocumentHeaderModelILAS ConvertToPolicy(PostingDataModel model)
        {
            CommonParamsDataModelForPost ParamsDocumentSelection = model.ParamsPost;

            DocumentHeaderModelILAS ParentDocumentHeaderModel = new DocumentHeaderModelILAS
            {
                OrgId = Convert.ToInt32(ParamsDocumentSelection.o),
                BranchId = Convert.ToInt32(ParamsDocumentSelection.p2),
                MainProductCode = Convert.ToInt32(ParamsDocumentSelection.p3),
                SubProductCode = Convert.ToInt32(ParamsDocumentSelection.p4),
                InsuType = ParamsDocumentSelection.p5,
                DocType = ParamsDocumentSelection.p6,
                DocNo = ParamsDocumentSelection.p7,
                RecordType = ParamsDocumentSelection.p8,
                Year = ParamsDocumentSelection.p9,
                IssueCount = ParamsDocumentSelection.p10,
                EndorsementNo = ParamsDocumentSelection.p11,
                ApplicationId = ParamsDocumentSelection.p12
            };


            // The conversion flags are written to the model before the product check, so when the
            // check throws, the caller's model is still left changed.
            model.PostingDocILAS = ParentDocumentHeaderModel;
            model.ConvertToPolicy = true;
            model.NEW_DOC_TYPE = "P";

            // The activity check uses the parent document's product key; an inactive product
            // raises CustomException and no document is created.
            var ProductInfo = ProductSetupService.GetProductInfo(ParentDocumentHeaderModel);
            if (!ProductInfo.IsActive)
                throw new CustomException("Product is In-Active, Please Revise Proposal");

            DocumentHeaderModelILAS newModelILAS = DocHeaderUtilityILAS.CreateDocument(model);
            return newModelILAS;
        }


        /// <summary>
        /// Uses the doc-entry p-field layout and sets the CopyProposal flag, then creates the
        /// document without a command.
        /// </summary>
        public DocumentHeaderModelILAS CopyProposal(PostingDataModel model, string NewProductCode)
        {
            CommonParamsDataModelForPost ParamsDocumentSelection = model.ParamsPost;

            DocumentHeaderModelILAS DocHeaderModel = new DocumentHeaderModelILAS
            {
                OrgId = Convert.ToInt32(ParamsDocumentSelection.o),
                BranchId = Convert.ToInt32(ParamsDocumentSelection.p2),
                MainProductCode = Convert.ToInt32(ParamsDocumentSelection.p3),
                SubProductCode = Convert.ToInt32(ParamsDocumentSelection.p12),
                InsuType = ParamsDocumentSelection.p4,
                DocType = ParamsDocumentSelection.p5,
                DocNo = ParamsDocumentSelection.p6,
                RecordType = ParamsDocumentSelection.p7,
                Year = ParamsDocumentSelection.p8,
                IssueCount = ParamsDocumentSelection.p9,
                EndorsementNo = ParamsDocumentSelection.p10,
                ApplicationId = ParamsDocumentSelection.p11,
                RefNo = ParamsDocumentSelection.p13,
            };



            model.PostingDocILAS = DocHeaderModel;
            model.CopyProposal = true;

            return DocHeaderUtilityILAS.CreateDocument(model);
        }

        #region Proposal Info Functions

        /// <summary>
        /// The methods in this region pass the proposal header model to the class's proposalUtility
        /// instance and return its result unchanged.
        /// </summary>
        public string GetSavingNeedField(ProposalEntryHeaderModel model)
        {
            return proposalUtility.GetSavingNeedField(model);
        }

        public DataTable GetSavedFinancialPriorities(ProposalEntryHeaderModel model)
        {
            return proposalUtility.GetSavedFinancialPriorities(model);
        }

        public DataTable GetSavedFinancialDetails(ProposalEntryHeaderModel model)
        {
            return proposalUtility.GetSavedFinancialDetails(model);
        }
        public DataTable GetSavedInsuranceNeeds(ProposalEntryHeaderModel model)
        {
            return proposalUtility.GetSavedInsuranceNeeds(model);   
        }

        public DataTable GetSavedSourceOfIncome(ProposalEntryHeaderModel model)
        {
            return proposalUtility.GetSavedSourceOfIncome(model);
        }



        #endregion

        /// <summary>
        /// Joins agent designation, agent, channel-model and designation master rows for one
        /// organisation, channel, model, agent and partner. The SQL names :ORG_ID and the other
        /// placeholders directly, so the parameter names in the array must match them. All matching
        /// rows are returned for the caller to choose from.
        /// </summary>
        public DataTable GetAgentDesignationInfo(DocumentHeaderModelILAS model, OracleCommand command)
        {
            OracleParameter[] GetWhereParams = {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("CHANNEL_ID", model.ChannelId),
                new OracleParameter("MODEL_ID", model.ModelId),
                new OracleParameter("AGENT_ID", model.AgentId),
                new OracleParameter("PARTNER_ID", model.PartnerId)
            };

            StringBuilder query = new StringBuilder(" SELECT c.SUPERVISOR_LEVEL_ID,c.DESIGNATION_ID,c.SUPERVISOR_ID,a.AGENT_NAME  ");
            query.Append(" FROM AM_AGENT_DESIGNATION_T c, AM_AGENT_T a, AM_AGENT_CHANNEL_MODEL_T b, AM_DESIGNATION_T d ");
            query.Append(" WHERE c.ORG_ID = a.ORG_ID AND c.AGENT_ID = a.AGENT_ID ");
            query.Append(" AND c.ORG_ID = b.ORG_ID AND c.AGENT_ID = b.AGENT_ID AND c.CHANNEL_ID = b.CHANNEL_ID AND c.PARTNER_ID = b.PARTNER_ID AND c.MODEL_ID = b.MODEL_ID ");
            query.Append(" AND c.ORG_ID = d.ORG_ID AND c.DESIGNATION_ID = d.DESIGNATION_ID ");
            query.Append(" AND c.ORG_ID=:ORG_ID AND c.CHANNEL_ID=:CHANNEL_ID AND c.MODEL_ID = :MODEL_ID AND c.AGENT_ID=:AGENT_ID AND c.PARTNER_ID = :PARTNER_ID ");

            return DB.ExecuteQuery(query.ToString(), GetWhereParams, command);
        }


        /// <summary>
        /// Builds one DocCommissionDataModel per setup row whose product, channel, model,
        /// designation and level match, and whose header is in force on the commencement date. An
        /// empty result gives an empty list, never null.
        /// </summary>
        public List<DocCommissionDataModel> GetLevelCommissionRate(DocumentHeaderModelILAS model, DocCommissionDataModel Commission
            , bool IsTermBasedCommissionOnProduct, OracleCommand command)
        {
            List<DocCommissionDataModel> list = new List<DocCommissionDataModel>();
            double ServiceTax = 0;

            OracleParameter[] GetWhereParams = {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode),
                new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                new OracleParameter("DISTRIBUTIN_CHANNEL", Commission.CHANNEL_ID),
                new OracleParameter("CHANNEL_MODEL", Commission.MODEL_ID),
                new OracleParameter("DESIGNATION_MODEL", Commission.DESIGNATION_ID),
                new OracleParameter("DESIGNATION_LEVEL", Commission.DESIGNATION_LEVEL)
            };

            StringBuilder query = new StringBuilder("select  ");
            // NVL turns a missing rate into 0. The two rate columns are read later by position
            // (row[0], row[1]), so they must stay first in the select list.
            query.Append(" ").Append(DBSyntax.NVL).Append("(RATE,0) ");
            query.Append(" ,").Append(DBSyntax.NVL).Append("(RATE_TOPUP,0) ");
            query.Append(" ,POLICY_TERM,JUMP_TAG,COMMISSION_NATURE,COMMISSION_TYPE,BUS_CREDIT_ADHOC ");
            query.Append(" ,BUS_CREDIT_REGULAR,JUMP_TAG_ADHOC,JUMP_TAG_BUS_CREDIT_ADHOC,JUMP_TAG_BUS_CREDIT_REGULAR  ");
            query.Append(" from IL_SUB_PROD_COMM_SETUPHD_T header, ILAS_SUB_PROD_COMM_SETUP_T detail ");
            // The conditions appended next begin with "and", so this call must emit a WHERE
            // clause; the filters are qualified with the detail alias.
            query.Append(DB.GetWhereFromParamWithAlias(GetWhereParams, "detail"));
            // COMM_DATE is bound as text and parsed with the DD_MM_YYYY format, so
            // Convert.ToString(model.CommDate) must produce that format. A header whose end date
            // is null counts as in force up to sysdate, and trunc drops the time part of both
            // bounds.
            query.Append(" and to_date(:COMM_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') ");
            query.Append(" between trunc(header.EFFECTIVE_START_DATE) and trunc(").Append(DBSyntax.NVL).Append("(header.EFFECTIVE_END_DATE,sysdate)) ");
            query.Append(" and header.ORG_ID = detail.ORG_ID ");
            query.Append(" and header.MAIN_PRODUCT_CODE = detail.MAIN_PRODUCT_CODE ");
            query.Append(" and header.SUB_PRODUCT_CODE = detail.SUB_PRODUCT_CODE ");
            query.Append(" and header.CHANNEL_ID = detail.DISTRIBUTIN_CHANNEL ");
            query.Append(" and header.MODEL_ID = detail.CHANNEL_MODEL ");
            query.Append(" and header.HEADER_ID = detail.HEADER_ID ");
            // For products with term-based commission, only rows whose PMD_TERM equals the policy
            // term are kept; otherwise rows for every term come back.
            if (IsTermBasedCommissionOnProduct)
                query.Append(" and PMD_TERM=").Append(model.PolicyTerm);

            // COMM_DATE is added after the seven where parameters, matching the order in which
            // :COMM_DATE appears in the text after the where clause.
            OracleParameter[] QueryParams = GetWhereParams
                .Concat(new[] { new OracleParameter("COMM_DATE", Convert.ToString(model.CommDate)) })
                .ToArray();

            DataTable dt = DB.ExecuteQuery(query.ToString(), QueryParams, command);
            if (dt.Rows.Count > 0)
            {

                foreach (DataRow row in dt.Rows)
                {
                    var commission = new DocCommissionDataModel();
                    // POLICY_TERM is read with no DBNull check; a null becomes an empty string and
                    // Convert.ToInt32 throws FormatException.
                    commission.POLICY_TERM = Convert.ToInt32(row["POLICY_TERM"].ToString());
                    // The optional columns after this are copied only when present, so a DBNull
                    // leaves that property at its default value on the new model.
                    if (row[0] != DBNull.Value)
                        commission.COMMISSION_RATE = Convert.ToDouble(row[0].ToString());
                    if (row[1] != DBNull.Value)
                        commission.COMMISSION_RATE_TOPUP = Convert.ToDouble(row[1].ToString());
                    if (row["JUMP_TAG"] != DBNull.Value)
                        commission.JUMP_TAG = row["JUMP_TAG"].ToString();
                    if (row["COMMISSION_NATURE"] != DBNull.Value)
                        commission.COMMISSION_NATURE = row["COMMISSION_NATURE"].ToString();
                    if (row["COMMISSION_TYPE"] != DBNull.Value)
                        commission.COMMISSION_TYPE = row["COMMISSION_TYPE"].ToString();
                    if (row["JUMP_TAG_ADHOC"] != DBNull.Value)
                        commission.JUMP_TAG_ADHOC = row["JUMP_TAG_ADHOC"].ToString();
                    if (row["JUMP_TAG_BUS_CREDIT_ADHOC"] != DBNull.Value)
                        commission.JUMP_TAG_BUS_CREDIT_ADHOC = row["JUMP_TAG_BUS_CREDIT_ADHOC"].ToString();
                    if (row["JUMP_TAG_BUS_CREDIT_REGULAR"] != DBNull.Value)
                        commission.JUMP_TAG_BUS_CREDIT_REGULAR = row["JUMP_TAG_BUS_CREDIT_REGULAR"].ToString();
                    // The business credit columns are parsed as integers from their string form;
                    // text that is not a whole number throws FormatException.
                    if (row["BUS_CREDIT_ADHOC"] != DBNull.Value)
                        commission.BUS_CREDIT_ADHOC = Convert.ToInt32(row["BUS_CREDIT_ADHOC"].ToString());
                    if (row["BUS_CREDIT_REGULAR"] != DBNull.Value)
                        commission.BUS_CREDIT_REGULAR = Convert.ToInt32(row["BUS_CREDIT_REGULAR"].ToString());

                    list.Add(commission);
                }
            }

            return list;
        }


    }
}
