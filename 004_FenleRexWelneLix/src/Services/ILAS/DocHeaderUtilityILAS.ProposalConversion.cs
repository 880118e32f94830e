/*
 * Turns a saved illustration into a new proposal document and later pushes illustration changes
 * back into an existing proposal or alteration. Every read, delete, insert and update goes through
 * the caller's OracleCommand, so all the work shares one connection and whatever transaction the
 * caller holds. ConvertToProposal loads and validates the illustration, builds the proposal's key
 * fields, and resolves or creates the client. It then copies riders, loadings, funds, contact and
 * illustration-detail rows with insert-select statements. The update paths delete and re-copy
 * child rows, reload both documents, and refresh the header. They then recalculate the basic
 * benefit and total contribution. The child-row copiers all take the primary-key column list and
 * value list built once from the target document, so every copied row carries the same document
 * key.
 */
using System;
using System.Data;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System.Collections.Generic;
using System.Text;
using FenleRex.WelneLix.Services.CyveNo;
using System.Linq;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.GLAS;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocHeaderUtilityILAS
    {
        /// <summary>
        /// Writes the illustration's term, payment, cover, contribution, indexation and
        /// channel/model/agent/partner ids onto the proposal row in IL_DOC_HEADER_T, selected by
        /// proposal.GetWhereParams. Only the stored row changes here; the proposal object in memory
        /// is left as it was.
        /// </summary>
        public static void UpdateFinancialValuesFromIllustration(IllustrationHeaderDataModel illustration, DocumentHeaderModelILAS proposal, OracleCommand command)
        {
            List<OracleParameter> paramList = new List<OracleParameter>();
            paramList.Add(new OracleParameter("POLICY_TERM", illustration.PolicyTerm));
            
            paramList.Add(new OracleParameter("PAYMENT_TERM", illustration.PaymentTerm));
            paramList.Add(new OracleParameter("PAYMENT_MODE", illustration.PaymentMode));
            paramList.Add(new OracleParameter("SUM_COVERED", illustration.SumCoveredModal));
            paramList.Add(new OracleParameter("SUM_COVERED_MODAL", illustration.SumCoveredModal));
            paramList.Add(new OracleParameter("COVER_MULTIPLE", illustration.CoverMultiple));
            paramList.Add(new OracleParameter("BASIC_CONTRIBUTION_MODAL", illustration.BasicContributionModal));
            paramList.Add(new OracleParameter("BASIC_CONTRIBUTION", illustration.BasicContributionAnnual));
            paramList.Add(new OracleParameter("CONTRIBUTION_INDEX", illustration.ContributionIndexation));
            paramList.Add(new OracleParameter("SUM_COVERED_INDEX", illustration.SumCoveredIndexation));
            paramList.Add(new OracleParameter("CHANNEL_ID", illustration.ChannelId));
            paramList.Add(new OracleParameter("MODEL_ID", illustration.ModelId));
            paramList.Add(new OracleParameter("AGENT_ID", illustration.AgentId));
            paramList.Add(new OracleParameter("PARTNER_ID", illustration.PartnerId));
            paramList.Add(new OracleParameter("PARTNER_BRANCH_ID", illustration.PartnerBranchId));
            DB.UpdateRecord("IL_DOC_HEADER_T", paramList.ToArray(), proposal.GetWhereParams, command);
        }

        /// <summary>
        /// Validation runs first, so an illustration missing a mandatory value throws before any
        /// column is written. After both database updates, the same values are copied onto the
        /// proposal object so callers that keep using it see them without reloading.
        /// PartnerBranchId is written to the row but not onto the object.
        /// </summary>
        public static void UpdateDocHeaderFromIllustration(IllustrationHeaderDataModel illustration, DocumentHeaderModelILAS proposal, OracleCommand command)
        {
            CheckIllustrationMandatoryValues(illustration);
            UpdateMemberPersonalInfoFromIllustration(illustration, proposal, command);
            UpdateFinancialValuesFromIllustration(illustration, proposal, command);
            
            // Mirrors what UpdateFinancialValuesFromIllustration and the member-info update just
            // stored. Any field added to those updates needs a matching assignment here, or the
            // object and the row will disagree.
            proposal.Age1 = illustration.Age1;
            proposal.DOB1 = illustration.DOB;
            proposal.Gender1 = illustration.Gender1;
            proposal.PolicyTerm = illustration.PolicyTerm;
            proposal.PaymentTerm = illustration.PaymentTerm;
            proposal.PaymentMode = illustration.PaymentMode;
            proposal.SumCoveredAnnual = illustration.SumCoveredModal;
            proposal.SumCoveredModal = illustration.SumCoveredModal;
            proposal.CoverMultiple = illustration.CoverMultiple;
            proposal.BasicContributionModal = illustration.BasicContributionModal;
            proposal.BasicContributionAnnual = illustration.BasicContributionAnnual;
            proposal.ContributionIndexation = illustration.ContributionIndexation;
            proposal.SumCoveredIndexation = illustration.SumCoveredIndexation;
            proposal.CNICNo = illustration.CNICNo;
            proposal.FirstName1 = illustration.Name1;
            proposal.MiddleName1 = illustration.MiddleName1;
            proposal.LastName1 = illustration.LastName1;
            proposal.ChannelId = illustration.ChannelId;
            proposal.ModelId = illustration.ModelId;
            proposal.AgentId = illustration.AgentId;
            proposal.PartnerId = illustration.PartnerId;
            
        }
        
        /// <summary>
        /// Only the ReferenceKey of the passed illustration is used: it is reloaded from the
        /// database, and the proposal is reached through the illustration's own link, not passed
        /// in.
        /// </summary>
        public static void UpdateProposalFromIllustration(IllustrationHeaderDataModel illustration, OracleCommand command)
        {
            UnderwritingEntryService service = new UnderwritingEntryService();
            IllustrationService serviceIllu = new IllustrationService();
            illustration = IllustrationHeaderUtility.GetDocObj(illustration.ReferenceKey, command);
            DocumentHeaderModelILAS proposal = (DocumentHeaderModelILAS)illustration.GetProposal(command);
            
            // Child rows are deleted before the re-insert because the copiers only insert. Without
            // the delete, every refresh would add a second set of riders, loadings and funds.
            DB.DeleteRecord("TK_ILL_DOC_FUNDS", proposal.GetWhereParams, command);
            DB.DeleteRecord("TK_ILL_DOC_LOADING", proposal.GetWhereParams, command);
            DB.DeleteRecord("TK_ILL_DOC_RIDERS", proposal.GetWhereParams, command);
            // Built once from the proposal so the three copiers stamp the same document key on
            // every inserted row.
            string pkCols = GetPKColsForInsert();
            string pkVals = GetPKValsForInsert(proposal);
            CreateRidersFromIllustration(proposal, illustration, pkCols, pkVals, command);
            CreateLoadingFromIllustration(proposal, illustration, pkCols, pkVals, command);
            CreateFundsFromIllustration(proposal, illustration, pkCols, pkVals, command);

            // Reloaded after the child rows are rewritten, so the header update works from the
            // illustration as it is now stored.
            illustration = IllustrationHeaderUtility.GetDocObj(illustration.ReferenceKey, command);
            UpdateDocHeaderFromIllustration(illustration, proposal, command);
            UpdateMemberPersonalInfoFromIllustration(illustration, proposal, command);
            UpdateOccupationFromIllustration(proposal, illustration, proposal.ClientCode, command);
            // The proposal is read again after the header and occupation updates, so
            // UpdateBasicBenefit and UpdateTotalContributionOnHeader work from the stored values
            // rather than the object edited above.
            proposal = (DocumentHeaderModelILAS)illustration.GetProposal(command);
            UpdateBasicBenefit(proposal, command);
            UpdateTotalContributionOnHeader(proposal, command);
            bool IsFromReturnProposal = true;
            (string ClientCode, bool NewClientCreated, ClientSetupDataModel ClientInfo) = GetNewClientCode(illustration, command, proposal);
            // The return-proposal flag is forwarded to the personal-info comparison in
            // ValidateClient.
            ValidateClient(illustration, ClientCode, NewClientCreated, ClientInfo, command, IsFromReturnProposal, proposal);
            
            
            // Clearing the revise markers comes last, after every other update in this method has
            // run on the same command.
            ResetReviseTag(proposal, illustration,  command);
        }
        /// <summary>
        /// Recalculates an alteration from a revised illustration and then rewrites the
        /// alteration's header from it. Unlike the proposal path, child rows are not deleted or
        /// re-copied here. The riders fed to the calculation come from the alteration document
        /// itself.
        /// </summary>
        public static void UpdateProposalFromAlteration(IllustrationHeaderDataModel NewIllustration,  DocumentHeaderModelILAS AlterationObj, OracleCommand command)
        {
            NewIllustration = IllustrationHeaderUtility.GetDocObj(NewIllustration.ReferenceKey, command);
            string pkCols = GetPKColsForInsert();
            string pkVals = GetPKValsForInsert(AlterationObj);
            IllustrationRiderDataModel basicBenefit = IllustrationHeaderUtility.GetBasicBenefit(NewIllustration, command);
            DocAllocationService daService = new DocAllocationService();

            #region CalculateProcess
            IllustrationService serviceIllu = new IllustrationService();
            // The calculation input uses the illustration's keys and financial values. Age is the
            // alteration member's current age for regular-contribution allocation, not the
            // illustration's Age1. ILDocReferenceKey points the calculation at the alteration
            // document.
            IllustrationCalculationDataModel calcModel = new IllustrationCalculationDataModel
            {
                OrgId = NewIllustration.OrgId,
                BranchId = NewIllustration.BranchId,
                MainProductCode = NewIllustration.MainProductCode,
                SubProductCode = NewIllustration.SubProductCode,
                DocNo = NewIllustration.DocNo,
                DocYear = Convert.ToInt32(NewIllustration.DocYear),
                IssueCount = Convert.ToInt32(NewIllustration.IssueCount),
                ApplicationId = Convert.ToInt32(NewIllustration.ApplicationId),
                Age = new DocAllocationService().GetCurrentMemberAge(AlterationObj, DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION, command),
                Gender = NewIllustration.Gender1,
                MainPlanSA = NewIllustration.SumCoveredModal,
                BasicContributionModal = NewIllustration.BasicContributionModal,
                BasicContributionAnnual = NewIllustration.BasicContributionAnnual,
                ContributionIndexation = NewIllustration.ContributionIndexation,
                SumCoveredIndexation = NewIllustration.SumCoveredIndexation,
                PaymentMode = NewIllustration.PaymentMode, 
                ILDocReferenceKey = AlterationObj.ReferenceKey,
                Riders = GetRiders((DocumentHeaderModelILAS)AlterationObj, command, false).ToArray(),
            };
            // The calculation runs before the illustration is reloaded below, so the header update
            // reads the illustration as stored after this call.
            IllustrationCalculationDataModel resultModel = serviceIllu.CalculationProcess(calcModel, command);
            #endregion CalculateProcess
            
            
            NewIllustration = IllustrationHeaderUtility.GetDocObj(NewIllustration.ReferenceKey, command);
            UpdateDocHeaderFromIllustration(NewIllustration, AlterationObj, command);
            UpdateMemberPersonalInfoFromIllustration(NewIllustration, AlterationObj, command);
            // Reloaded by reference key, record type and doc type so the benefit and contribution
            // totals start from the stored header.
            AlterationObj = GetDocObj(AlterationObj.ReferenceKey, AlterationObj.RecordType, AlterationObj.DocType, command);
            UpdateBasicBenefit(AlterationObj, command);
            UpdateTotalContributionOnHeader(AlterationObj, command);
        }
        
        
        /// <summary>
        /// Clears REVISED_FROM_PROPOSAL on the illustration and IL_REVISE_TAG on the proposal. Each
        /// WHERE clause is generated from that object's where-params, and the same params are
        /// bound, so each update touches only its own document's rows.
        /// </summary>
        public static void ResetReviseTag(DocumentHeaderModelILAS proposal, IllustrationHeaderDataModel illustration, OracleCommand command)
        {
            StringBuilder dmlSb = new StringBuilder("update TK_ILLUSTRATIONHD_POS set REVISED_FROM_PROPOSAL=null ").Append(DB.GetWhereFromParam(illustration.GetWhereParams));
            DB.ExecuteDML(dmlSb.ToString(), illustration.GetWhereParams, command);
            dmlSb = new StringBuilder("update IL_DOC_HEADER_T set IL_REVISE_TAG=null ").Append(DB.GetWhereFromParam(proposal.GetWhereParams));
            DB.ExecuteDML(dmlSb.ToString(), proposal.GetWhereParams, command);
        }


        

        /// <summary>
        /// Resolves the client in three steps. First, a client already set up with the
        /// illustration's CNIC in the organisation wins, and its code is returned. Otherwise, if
        /// the proposal carries a client code, that client is updated from the illustration.
        /// Otherwise a new client is inserted and NewClientCreated is set. For example, with no
        /// CNIC match and proposal.ClientCode "1024", the result is ("1024", false, the info for
        /// 1024).
        /// </summary>
        public static (string ClientCode, bool NewClientCreated, ClientSetupDataModel ClientInfo) GetNewClientCode(IllustrationHeaderDataModel Illustration, OracleCommand command, DocumentHeaderModelILAS proposal = null)
        {
            string ClientCode = "";
            bool NewClientCreated = false;
            
            ClientSetupDataModel ClientInfo = ClientSetupService.GetClientInfoByCNIC(Illustration.OrgId, Illustration.CNICNo, command);
            if (ClientInfo == null)
            {
                // ClientCode is still empty here, so the test passes only when proposal.ClientCode
                // is non-null and non-empty.
                if (proposal != null && ClientCode != proposal.ClientCode && proposal.ClientCode != null)
                {
                    ClientCode = proposal.ClientCode;
                    ClientSetupService.UpdateClientSetupFromIllustration(ClientCode, Illustration, command);
                }
                else
                {
                    ClientCode = CheckAndInsertClient(Illustration.OrgId, Illustration.Name1, Illustration.MiddleName1, Illustration.LastName1, Illustration.CNICNo, Illustration.Gender, Illustration.CNIC_EXPIRY_DATE, Illustration.CNIC_ISSUE_DATE, Illustration.AGE, Illustration.DOB, Illustration.TitleCode, command);
                    NewClientCreated = true;
                }
                
                // Client info is loaded again by code so the caller always receives a filled
                // ClientInfo; this needs ClientCode to be numeric.
                ClientInfo = ClientSetupService.GetClientInfo(Illustration.OrgId, ClientCode.ToInt32(), command);
            }
            else
            {
                ClientCode = ClientInfo.CLIENT_CODE.ToString();
            }

            return (ClientCode, NewClientCreated, ClientInfo);
        }

        
        /// <summary>
        /// A newly created client skips every check and its code comes back unchanged. For an
        /// existing client, it throws if the client already has submitted proposals or if the
        /// personal details differ from the client setup. It then updates the client setup from the
        /// illustration. When a proposal is given with a different client code, the update and the
        /// returned code switch to the proposal's client.
        /// </summary>
        public static string ValidateClient(IllustrationHeaderDataModel Illustration, string ClientCode, bool NewClientCreated, ClientSetupDataModel ClientInfo, OracleCommand command, bool isFromReturnProposal = false, DocumentHeaderModelILAS proposal = null)
        {
            if (!NewClientCreated)
            {
                ClientSetupService.CheckForSubmittedProposalsOnClient(Illustration.OrgId, ClientCode.ToInt32(), Illustration.CNICNo, command);
                ClientSetupService.CheckForPersonalInfoSameWithClientSetup(Illustration, ClientInfo, isFromReturnProposal, command);
                bool clientChanged = proposal != null && ClientCode != proposal.ClientCode;
                if (clientChanged)
                    ClientCode = proposal.ClientCode;
                ClientSetupService.UpdateClientSetupFromIllustration(ClientCode, Illustration, command);
            }
            return ClientCode;
        }

        
        /// <summary>
        /// Refuses conversion in three cases, each one throwing: the illustration was revised from
        /// a proposal; it already records a converted doc number; or some header row already points
        /// to it through BASE_DOC_NO_KEY or ILLUSTRATION_REF_NO_KEY. The database check catches
        /// conversions that were never written back onto the illustration.
        /// </summary>
        public static void CheckIllustrationAlreadyConvertedToProposal(IllustrationHeaderDataModel Illustration, OracleCommand command)
        {
            if (Illustration.IsRevisedFromProposal)
                throw new CustomException("Unable to Convert to Proposal, Illustration is Already Revised from Proposal");
            
            if (!string.IsNullOrEmpty(Illustration.ConvertedDocNo))
                throw new CustomException("Illustration is Already Converted to Proposal no. " + Illustration.ConvertedDocNo);

            string sql;
            sql = "select DOC_REFERENCE_NO from IL_DOC_HEADER_T where BASE_DOC_NO_KEY=:REF_KEY or ILLUSTRATION_REF_NO_KEY=:REF_KEY ";
            DataTable dt = new DataTable();
            // BindByName lets the single REF_KEY parameter fill both placeholders. A separate
            // command on the same connection leaves the caller's command and its parameters
            // untouched.
            using (OracleCommand queryCmd = new OracleCommand(sql, command.Connection))
            {
                queryCmd.BindByName = true;
                queryCmd.Parameters.Add(new OracleParameter("REF_KEY", Illustration.ReferenceKey));
                using (OracleDataAdapter adapter = new OracleDataAdapter(queryCmd))
                {
                    adapter.Fill(dt);
                }
            }
            // Only the first matching proposal number is reported, even if several rows match.
            if (dt.Rows.Count > 0)
                throw new CustomException("Illustration is Already Converted to Proposal no. " + dt.Rows[0][0].ToString());
        }
        
        /// <summary>
        /// Throws on the first missing value, checked in this order: modal or total contribution of
        /// zero, then channel, model, agent, partner, partner branch, and funds.
        /// </summary>
        private static void CheckIllustrationMandatoryValues(IllustrationHeaderDataModel Illustration)
        {
            // The product setup is needed only for the last check: term-based products may have no
            // funds, while other products must have at least one.
            ProductSetupDataModel prodInfo = ProductSetupService.GetProductInfo(Illustration);
            if (Illustration.BasicContributionModal == 0 || Illustration.TotalContributionModal == 0)
                throw new CustomException("Unable to continue. Total Contribution Modal is equal to 0, Please Click View Illustration once and then process again.");
            
            if (Illustration.ChannelId == 0)
                throw new CustomException("Please Select Channel");
            if (Illustration.ModelId == 0)
                throw new CustomException("Please Select Model");
            
            if (Illustration.AgentId == 0)
                throw new CustomException("Please Select Agent");
            
            if (Illustration.PartnerId == 0)
                throw new CustomException("Please Select Partner");
            if (Illustration.PartnerBranchId == 0)
                throw new CustomException("Please Select Partner Branch");
            
            if (Illustration.Funds.Count == 0 && !prodInfo.IsProductTermBased)
                throw new CustomException("Funds Not Found");
        }
        
        /// <summary>
        /// Creates a proposal from the illustration named by the posted parameters and returns it
        /// reloaded from the database. Order matters. Validation comes first; document number and
        /// reference numbers follow the final year; the header is inserted before the child rows;
        /// the client code returned by ValidateClient is the one used for contact and client-setup
        /// copies.
        /// </summary>
        public static DocumentHeaderModelILAS ConvertToProposal(PostingDataModel model, OracleCommand command)
        {
            CommonParamsDataModelForPost PostParams = model.ParamsPost;
            // Only the key fields are filled so that ReferenceKey can be formed. The full
            // illustration is then loaded by that key.
            IllustrationHeaderDataModel Illustration = new IllustrationHeaderDataModel()
            {
                OrgId = Convert.ToInt32(PostParams.o),
                BranchId = Convert.ToInt32(PostParams.p3),
                MainProductCode = Convert.ToInt32(PostParams.p1),
                SubProductCode = Convert.ToInt32(PostParams.p8),
                DocNo = PostParams.p6,
                DocYear = PostParams.p5,
                IssueCount = PostParams.p7,
                ApplicationId = PostParams.p4
            };
            model.PostingDocIllustration = Illustration;

            Illustration = IllustrationHeaderUtility.GetDocObj(model.PostingDocIllustration.ReferenceKey, command);
            
            CheckIllustrationMandatoryValues(Illustration);
            CheckIllustrationAlreadyConvertedToProposal(Illustration, command);
            IllustrationService.ValidateReverseCalculation(Illustration, command);
            // New proposals start with fixed type codes, issue count 1, endorsement 0, and the
            // illustration as base document. Year is provisional and is replaced in both branches
            // below.
            DocumentHeaderModelILAS proposalItem = new DocumentHeaderModelILAS();
            proposalItem.OrgId = Illustration.OrgId;
            proposalItem.BranchId = Illustration.BranchId;
            proposalItem.MainProductCode = Illustration.MainProductCode;
            proposalItem.SubProductCode = Illustration.SubProductCode;
            proposalItem.InsuType = "D";
            proposalItem.DocType = "Q";
            proposalItem.RecordType = "O";
            proposalItem.Year = System.DateTime.Now.Year.ToString() ?? "";
            proposalItem.IssueCount = "1";
            proposalItem.EndorsementNo = "0";
            proposalItem.ApplicationId = Illustration.ApplicationId;
            proposalItem.BaseDocNo = Illustration.RefNo;
            proposalItem.BaseDocNoKey = Illustration.ReferenceKey;
            proposalItem.CommDate = Illustration.CommDate;
            proposalItem.ExpiryDate = Illustration.ExpiryDate;
            proposalItem.BaseDocNo = Illustration.RefNo;
            // Keeps only the date part of the database sysdate, the text before the first space.
            string sysdate = FenleRex.DordaTia.Utils.DBSyntax.GetSysdate(command).Split(' ')[0];
            string backLogEntry = new SiteMasterDataModel().BackLogEntry;
            
            // In backlog entry, manual year, document number and issue date must all be posted.
            // The manual date becomes both the issue and commencement date. Otherwise, the issue
            // date comes from the freeze-period rule applied to today's date, and the year is
            // taken from it as dd/MM/yyyy.
            if (backLogEntry == "Y")
            {
                if (string.IsNullOrEmpty(PostParams.p9))
                    throw new CustomException("Manual Year not found");
                if (string.IsNullOrEmpty(PostParams.p10))
                    throw new CustomException("Manual Document no not found");
                if (string.IsNullOrEmpty(PostParams.p11))
                    throw new CustomException("Manual Issue Date not found");
                model.NewNo = PostParams.p10;
                proposalItem.Year = PostParams.p9;
                sysdate = PostParams.p11;
                proposalItem.CommDate = sysdate;
                proposalItem.IssueDate = sysdate;
            }
            else
            {
                proposalItem.IssueDate = GetFreezedPeriodDate(Illustration.OrgId, Illustration.BranchId, Convert.ToInt32(proposalItem.ApplicationId), sysdate, command);
                proposalItem.Year = proposalItem.IssueDate.ToDateTime("dd/MM/yyyy").Value.Year.ToString() ?? "";
            }
            
            // Needed for the backlog path, where the manual year and manual issue date are entered
            // separately. In the other path, the year was just derived from the issue date, so the
            // two always agree.
            if (proposalItem.Year.ToInt32() !=  proposalItem.IssueDate.ToDateTime("dd/MM/yyyy").Value.Year)
                throw new CustomException($"Issue Date Year {proposalItem.IssueDate.ToDateTime("dd/MM/yyyy").Value.Year} not equal to document year {proposalItem.Year.ToInt32()}");

            // A manual number, set only in the backlog branch, is used as given; otherwise a new
            // number is generated from the proposal's keys.
            if (!string.IsNullOrEmpty(model.NewNo))
                proposalItem.DocNo = model.NewNo;
            else
                proposalItem.DocNo = GetNewDocNo(proposalItem, command);

            // Generated only after DocNo and Year are final.
            proposalItem.RefNo = GetRefNo(proposalItem, ProposalRefNoKey, command);
            proposalItem.MasterRefNo = GetRefNo(proposalItem, ProposalMasterRefNoKey, command);
            // Taken after every key field is set, so the header and child rows share the final
            // key.
            string pkCols = GetPKColsForInsert();
            string pkVals = GetPKValsForInsert(proposalItem);
            (string ClientCode, bool NewClientCreated, ClientSetupDataModel ClientInfo) = GetNewClientCode(Illustration, command, proposalItem);
            
            // The header is inserted before ValidateClient. ValidateClient gets no proposal here,
            // so it never switches the client code; it can only return the code it was given.
            CreateDocHeaderFromIllustration(proposalItem, Illustration, backLogEntry, ClientCode, PostParams.p12, pkCols, pkVals, command);
            ClientCode = ValidateClient(Illustration, ClientCode, NewClientCreated, ClientInfo, command);


            CreateRidersFromIllustration(proposalItem, Illustration, pkCols, pkVals, command);
            CreateLoadingFromIllustration(proposalItem, Illustration, pkCols, pkVals, command);
            CreateFundsFromIllustration(proposalItem, Illustration, pkCols, pkVals, command);
            CreateContactFromIllustration(proposalItem, Illustration, ClientCode, pkCols, pkVals, command);
            CreateIllustrationDetailFromIllustration(proposalItem, Illustration, pkCols, pkVals, command);
            CopyRecordFromClientSetup(Illustration.OrgId, pkCols, pkVals, ClientCode, proposalItem, command);
            UpdateOccupationFromIllustration(proposalItem, Illustration, ClientCode, command);
            // Reloaded so the product limits are checked against the header as stored, with the
            // copied rows in place.
            proposalItem = GetDocObj(proposalItem.ReferenceKey, proposalItem.RecordType, proposalItem.DocType, command);
            ValidateFinancialValuesFromProduct(proposalItem, command);

            UpdateTags(Illustration, proposalItem, command);
            return proposalItem;
        }

        
        

        

        
        /// <summary>
        /// Copies every TK_ILLUSTRATIONDTL_POS row of the illustration into
        /// IL_DOC_ILLUSTRATION_DTL_T. Each copied row gets the target document's key values, the
        /// current user and the database sysdate. An illustration with no detail rows inserts
        /// nothing.
        /// </summary>
        private static void CreateIllustrationDetailFromIllustration(DocumentHeaderModelILAS NewDocObj, IllustrationHeaderDataModel Illustration, string PKCols, string PKVals, OracleCommand command)
        {
            // ILLUSTRATION
            StringBuilder insertIllustrationSb = new StringBuilder("insert into IL_DOC_ILLUSTRATION_DTL_T ("
                + PKCols + @", ILLUSTRATION_ID,
                            EFFECTIVE_AGE,POLICY_YEAR,BASIC_CONTRIBUTION,INVESTED_CONTRIBUTION,
                            ALLOCATION_PERCENTAGE,ALLOCATION_CONTRIBUTION,MORTALITY_RATE1,MORTALITY_RATE2,
                            SUM_ASSURED,SUM_ASSURED_AT_RISK,MORTALITY_CHARGES,PTF_SURPLUS,WAQALA_CHARGES,
                            CONTINGENCY_MARGIN,REINS_AMOUNT,ADMIN_CHARGES,CASH_VALUE1,CASH_VALUE2,CASH_VALUE3,
                            CREATED_BY,CREATION_DATE) ");
            insertIllustrationSb.Append(" select ").Append(PKVals).Append(@", ILLUSTRATION_ID,EFFECTIVE_AGE,POLICY_YEAR,BASIC_CONTRIBUTION,INVESTED_CONTRIBUTION,
                                                ALLOCATION_PERCENTAGE,ALLOCATION_CONTRIBUTION,MORTALITY_RATE1,MORTALITY_RATE2,
                                                SUM_ASSURED,SUM_ASSURED_AT_RISK,MORTALITY_CHARGES,PTF_SURPLUS,WAQALA_CHARGES,
                                                CONTINGENCY_MARGIN,REINS_AMOUNT,ADMIN_CHARGES,CASH_VALUE1,CASH_VALUE2,CASH_VALUE3,");
            // The user name is written as a quoted literal and the sysdate as database syntax, so
            // every copied row carries the same stamp.
            insertIllustrationSb.Append("'").Append(FenleRex.BelvaVia.Utils.UserGlobals.GetUserName()).Append("',").Append(DBSyntax.GetSysdateSyntax());
            insertIllustrationSb.Append(" from TK_ILLUSTRATIONDTL_POS ");
            insertIllustrationSb.Append(Illustration.GetWhereCond);

            DB.ExecuteDML(insertIllustrationSb.ToString(), command);
        }
        private static void CreateContactFromIllustration(DocumentHeaderModelILAS NewDocObj, IllustrationHeaderDataModel Illustration, string ClientCode, string PKCols, string PKVals, OracleCommand command)
        {
            // The next CODE is MAX(CODE)+1 over the whole org and branch, with NVL making the
            // first contact 1. For example, a maximum of 41 gives 42. It is read before the
            // insert, on the same command.
            StringBuilder getCodeSb = new StringBuilder("SELECT to_number(").Append(DBSyntax.NVL).Append("(MAX(CODE),0)+1) FROM IL_DOC_CONTACT_T  where ORG_ID= '")
                .Append(Illustration.OrgId).Append("' and BRANCH_ID= '").Append(Illustration.BranchId).Append("' ");
            DataTable dt = DB.ExecuteQuery(getCodeSb.ToString(), command);
            int blNextCode = int.Parse(dt.Rows[0][0].ToString());

            StringBuilder insertSb = new StringBuilder("insert into IL_DOC_CONTACT_T ("
                + PKCols + @", CLIENT_CODE,CODE,MOBILE_PHONE,ENTRY_TYPE,
                                CREATED_BY,CREATION_DATE) ");
            insertSb.Append(" select ").Append(PKVals).Append(", ").Append("'").Append(ClientCode).Append("', ");                
            // The mobile number comes from the illustration header row, and the entry type is the
            // constant 'CL'.
            insertSb.Append("'").Append(blNextCode).Append("', MOBILE_NO,'CL',");
            insertSb.Append("'").Append(FenleRex.BelvaVia.Utils.UserGlobals.GetUserName()).Append("',").Append(DBSyntax.GetSysdateSyntax());
            insertSb.Append(" from TK_ILLUSTRATIONHD_POS ");
            insertSb.Append(Illustration.GetWhereCond);

            DB.ExecuteDML(insertSb.ToString(), command);
        }
        /// <summary>
        /// Copies the illustration's fund codes, shares and serial numbers under the proposal key.
        /// The caller must clear old rows first when re-copying, as UpdateProposalFromIllustration
        /// does.
        /// </summary>
        private static void CreateFundsFromIllustration(DocumentHeaderModelILAS NewDocObj, IllustrationHeaderDataModel Illustration, string PKCols, string PKVals, OracleCommand command)
        {
            // Funds
            StringBuilder insertFundSb = new StringBuilder("insert into TK_ILL_DOC_FUNDS ("
                + PKCols + @", FUND_CODE,FUND_SHARE,SERIAL_NO,
                                CREATED_BY,CREATION_DATE) ");
            insertFundSb.Append(" select ").Append(PKVals).Append(", FUND_CODE,FUND_SHARE,SERIAL_NO,");
            insertFundSb.Append("'").Append(FenleRex.BelvaVia.Utils.UserGlobals.GetUserName()).Append("',").Append(DBSyntax.GetSysdateSyntax());
            insertFundSb.Append(" from TK_ILL_POS_FUNDS ");
            insertFundSb.Append(Illustration.GetWhereCond);
            DB.ExecuteDML(insertFundSb.ToString(), command);
        }
        /// <summary>
        /// Inserts the illustration's rider rows plus one built row for the basic benefit. That row
        /// takes the code, sum covered, contributions and terms from the illustration header, and
        /// its rates and net modal contribution from the stored basic benefit. UNION removes
        /// identical rows between the two selects.
        /// </summary>
        private static void CreateRidersFromIllustration(DocumentHeaderModelILAS NewDocObj, IllustrationHeaderDataModel Illustration, string PKCols, string PKVals, OracleCommand command)
        {
            IllustrationRiderDataModel basicBenefit = IllustrationHeaderUtility.GetBasicBenefit(Illustration, command);
            // Riders
            StringBuilder insertRidersSb = new StringBuilder("insert into TK_ILL_DOC_RIDERS ("
                + PKCols + @",BENEFIT_CODE,SUM_ASSURED,CONTRIBUTION,CONTRIBUTION_MODAL,
                                RIDER_TERM,PAYMENT_TERM,SA_PERCENT,MONTHLY_AMOUNT,RIDER_RATE,RIDER_NET_RATE,NET_CONTRIBUTION_MODAL,CREATED_BY,CREATION_DATE) ");
            // Columns map by position, so MODE_CONTRIBUTION fills CONTRIBUTION_MODAL and
            // MODE_NET_CONTRIBUTION fills NET_CONTRIBUTION_MODAL. The built row below must list
            // its values in the same order.
            insertRidersSb.Append(" select ").Append(PKVals).Append(@", BENEFIT_CODE,SUM_ASSURED,CONTRIBUTION,MODE_CONTRIBUTION,
                                RIDER_TERM,PAYMENT_TERM,SA_PERCENT,MONTHLY_AMOUNT,RIDER_RATE,RIDER_NET_RATE,MODE_NET_CONTRIBUTION,");
            insertRidersSb.Append("'").Append(FenleRex.BelvaVia.Utils.UserGlobals.GetUserName()).Append("',").Append(DBSyntax.GetSysdateSyntax());
            insertRidersSb.Append(" from TK_ILL_POS_RIDERS ");
            insertRidersSb.Append(Illustration.GetWhereCond);
            insertRidersSb.Append(" union ");
            // The header and benefit values are written into the SQL as literals and selected from
            // dual, producing exactly one extra row.
            insertRidersSb.Append(" select ").Append(PKVals).Append(@$", {Illustration.BasicBenefitCode} BENEFIT_CODE,
                                {Illustration.SumCoveredModal} SUM_ASSURED,
                                {Illustration.BasicContributionAnnual} CONTRIBUTION,
                                {Illustration.BasicContributionModal} MODE_CONTRIBUTION,
                                {Illustration.PolicyTerm} RIDER_TERM,
                                {Illustration.PaymentTerm} PAYMENT_TERM,
                                0 SA_PERCENT,
                                0 MONTHLY_AMOUNT,
                                {basicBenefit.RiderRate} RIDER_RATE,
                                {basicBenefit.RiderNetRate} RIDER_NET_RATE,
                                {basicBenefit.RiderNetContributionModal} MODE_NET_CONTRIBUTION,
                                '{FenleRex.BelvaVia.Utils.UserGlobals.GetUserName()}',{DBSyntax.GetSysdateSyntax()} from dual ");
            DB.ExecuteDML(insertRidersSb.ToString(), command);
        }
    }
}
