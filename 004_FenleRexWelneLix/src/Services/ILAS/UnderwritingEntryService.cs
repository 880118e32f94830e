/*
 * Runs the underwriting side of a document: medical requirements with their detail rows and
 * history, decisions, rider and loading amounts, customer profile data, and the read queries
 * behind the underwriting screens. Public methods that take only a model open a transaction
 * through TransactionHandler and call the overloads that take an OracleCommand, so every statement
 * of one request shares that command; UpdateDecision opens its own connection and transaction
 * instead. Requirement changes end in UpdateDocStatus, which re-derives the document status from
 * open requirement rows. Loading changes end in LoadingAfterProcess, which rewrites rider and
 * header totals.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Controllers.ILAS;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.CyveNo;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Services.GLAS;
using DevExpress.XtraPrinting;
using FenleRex.WelneLix.Models.CyveNo;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.ILAS
{  
    /// <summary>
    /// Keeps only an illustration service and two date caches as state, so repeated calls on one
    /// instance reuse the first database date they read.
    /// </summary>
    public class UnderwritingEntryService
    {
        /// <summary>
        /// Shared by UpdateDecision for reverse calculation, illustration calculation and
        /// illustration regeneration, and by PrepareIllustrationRiderModel to read the saved
        /// illustration riders.
        /// </summary>
        private IllustrationService illustrationService = new IllustrationService();
        /// <summary>
        /// Text form of the database date, cut at the first space; stays null until GetSysdate
        /// first runs and is never refreshed for this instance afterwards.
        /// </summary>
        private string _Sysdate = null;
        /// <summary>
        /// Cached database date used as CREATION_DATE and POST_DATE on inserted rows; null until
        /// GetSysdateObject first runs.
        /// </summary>
        private DateTime? _SysdateObject = null;
        /// <summary>
        /// Returns the cached date text; the command is only used on the first call, so later calls
        /// ignore whatever command they pass.
        /// </summary>
        public string GetSysdate(OracleCommand command)
        {
            if (_Sysdate == null)
                _Sysdate= DBSyntax.GetSysdate(command).Split(' ')[0];
            return _Sysdate;
        }
        /// <summary>
        /// Same caching as GetSysdate but as a DateTime, so every row stamped through this instance
        /// carries the same creation time, even across separate transactions that reuse the
        /// instance.
        /// </summary>
        public DateTime GetSysdateObject(OracleCommand command)
        {
            if (!_SysdateObject.HasValue)
                _SysdateObject = DBSyntax.GetSysdateObject(command);
            return _SysdateObject.Value;
        }
        /// <summary>
        /// Reports whether a pending requirement with the given code and item already exists on the
        /// document, and returns the setup description of the first match so the caller can name it
        /// in its error message.
        /// </summary>
        public (string AlreadyAddedRequirement, bool IsRequirementAlreadyAdded) RequirementAlreadyAdded(DocumentHeaderModelILAS docHeader, OracleCommand command, string req_code, string item_no)
        {
            // Only rows with UW_STATUS 'P' count, so a requirement that has moved to another
            // status can be added again. The left join keeps the detail row even without a setup
            // row, in which case the description comes back as an empty string.
            string query = "select A.DESCRIPTION from IL_DOC_MED_DTL_T B LEFT JOIN GLAS_UNDWT_REQ_SETUP_T A ON(A.ORG_ID = B.ORG_ID AND A.REQ_CODE = B.UW_CODE) " + DB.GetWhereFromParamWithAlias(docHeader.GetWhereParams, "B") + " AND B.UW_CODE=:UW_CODE"
            + " AND B.ITEM_NO=:ITEM_NO AND B.UW_STATUS = 'P'";
            // The header's where parameters are copied into a new list so UW_CODE and ITEM_NO can
            // be appended; they are appended in the same order their placeholders appear in the
            // text above.
            List<OracleParameter> parameters = docHeader.GetWhereParams.ToList();
            parameters.Add(new OracleParameter("UW_CODE", req_code));
            parameters.Add(new OracleParameter("ITEM_NO", item_no));
            DataTable table = DB.ExecuteQuery(query, parameters.ToArray(), command);
            // With several matching rows only the first row's description is returned.
            if (table.Rows.Count > 0)
            {
                return (AlreadyAddedRequirement: table.Rows[0][0].ToString(), IsRequirementAlreadyAdded: true);
            }
            return (AlreadyAddedRequirement: null, IsRequirementAlreadyAdded: false);
        }

        /// <summary>
        /// Looks up the requirements mapped to one decision code and returns them as requirement
        /// models with code, type and notes filled. It runs in its own transaction through
        /// TransactionHandler rather than on a caller's command.
        /// </summary>
        public List<UnderwritingMedicalRequirementsDataModel> GetMappedRequirements(int orgId, int decisionCode)
        {
            List<UnderwritingMedicalRequirementsDataModel> requirements = new List<UnderwritingMedicalRequirementsDataModel>();
            TransactionHandler _transactionHandler = new TransactionHandler();
            // The delegate fills the list declared outside it; the list is returned only after
            // ExecuteTransaction finishes and is empty when the decision has no mapping rows.
            TransactionHandler.TransactionBody TransBody = delegate (OracleCommand command)
            {
                string querynew = "select B.REQ_CODE,B.REQ_TYPE_CODE,B.DESCRIPTION from IL_DECISION_REQ_MAP_T A";
                // A left join, so a mapping with no setup row still yields a model, with empty
                // code, type and notes because DBNull turns into an empty string.
                querynew += " LEFT JOIN GLAS_UNDWT_REQ_SETUP_T B ON A.ORG_ID=B.ORG_ID AND A.REQ_CODE=B.REQ_CODE AND A.REQ_TYPE_CODE=B.REQ_TYPE_CODE";
                querynew = querynew + " where A.ORG_ID=:ORG_ID and A.DECISION_CODE=:DECISION_CODE ";
                // Both values are bound as strings, e.g. org 1 and decision 3 are sent as "1" and
                // "3".
                OracleParameter[] parameters = new OracleParameter[]
                {
                    new OracleParameter("ORG_ID", orgId.ToString()),
                    new OracleParameter("DECISION_CODE", decisionCode.ToString())
                };

                DataTable t = DB.ExecuteQuery(querynew, parameters, command);

                foreach (DataRow DataRow in t.Rows)
                {
                    UnderwritingMedicalRequirementsDataModel data = new UnderwritingMedicalRequirementsDataModel();
                    data.Code = DataRow["REQ_CODE"].ToString();
                    data.RequirementType = DataRow["REQ_TYPE_CODE"].ToString();
                    data.RequirementNotes = DataRow["DESCRIPTION"].ToString();
                    requirements.Add(data);
                }
            };
            _transactionHandler.ExecuteTransaction(TransBody);
            return requirements;
        }
        /// <summary>
        /// Adds each requirement as a pending parent row, writes its history and detail rows, and
        /// refreshes the document status. With AutoRequirement a duplicate pending requirement is
        /// skipped and new rows are stamped as already posted; without it a duplicate stops the
        /// loop with a CustomException, and rows inserted for earlier array entries stay on the
        /// command for the caller's transaction to keep or roll back.
        /// </summary>
        public void InsertRequirements(int ItemNo,string Notes,UnderwritingMedicalRequirementsDataModel[] requirements, DocumentHeaderModelILAS docHeader, OracleCommand command,bool AutoRequirement = false)
        {

            // The array objects themselves are changed: ItemNo, Status, HeaderILAS and
            // REQUIREMENT_NUMBER are set here, and InsertChildRecords later overwrites Code,
            // DetailCode and SERIAL_NO, so callers see those values after the call.
            foreach (UnderwritingMedicalRequirementsDataModel t in requirements)
            {
                t.ItemNo = ItemNo.ToString()??"";
                t.Status = "Y";
                t.HeaderILAS = docHeader;

                // Next parent serial across the whole document, not per item or code: with no rows
                // yet the missing max is treated as 0 and the result is 1; with rows up to 7 it is
                // 8. It is read on the same command, so rows inserted earlier in this loop are
                // counted.
                StringBuilder q = new StringBuilder("select " + DBSyntax.NVL + "(max(SERIAL_NO),0)+1 from IL_DOC_MED_DTL_T ");
                q.Append(DB.GetWhereFromParam(t.HeaderILAS.GetWhereParams));
                int requirementNo = Convert.ToInt32(DB.ExecuteQuery(q.ToString(), t.HeaderILAS.GetWhereParams, command).Rows[0][0].ToString());

                // Checked per requirement against stored rows, including those inserted earlier in
                // this loop, so two entries with the same code in one array count as a duplicate
                // of each other.
                var (AlreadyAddedRequirement, IsRequirementAlreadyAdded) = RequirementAlreadyAdded(docHeader, command, t.Code, t.ItemNo);
                // Automatic inserts skip a duplicate silently; the serial read above is simply
                // left unused for that entry.
                if(IsRequirementAlreadyAdded && AutoRequirement)
                {
                    continue;
                }
                // Manual inserts reject the duplicate and name it by the description
                // RequirementAlreadyAdded returned.
                if (IsRequirementAlreadyAdded) throw new CustomException(AlreadyAddedRequirement + " is already added.");

                // New rows start with UW_STATUS 'P', the status RequirementAlreadyAdded looks for,
                // so the row just inserted blocks a second insert of the same code and item.
                List<OracleParameter> parameters = docHeader.GetWhereParams.ToList();
                parameters.Add(new OracleParameter("ITEM_NO", t.ItemNo));
                parameters.Add(new OracleParameter("UW_CODE", t.Code));
                parameters.Add(new OracleParameter("SERIAL_NO", requirementNo));
                parameters.Add(new OracleParameter("UW_STATUS", "P"));
                parameters.Add(new OracleParameter("REQ_TYPE_CODE", t.RequirementType));
                parameters.Add(new OracleParameter("REQUIREMENT_NOTES", t.RequirementNotes));
                parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                parameters.Add(new OracleParameter("CREATION_DATE", GetSysdateObject(command)));
                // Automatic rows are inserted as already posted by the current user at the cached
                // date, so PostUWRequirment, which only touches rows whose flag is unset or 'N',
                // leaves them alone.
                if (AutoRequirement)
                {
                    parameters.Add(new OracleParameter("POSTING_FLAG", "Y"));
                    parameters.Add(new OracleParameter("POST_BY", UserGlobals.GetUserName()));
                    parameters.Add(new OracleParameter("POST_DATE", GetSysdateObject(command)));
                }
                DB.InsertRecord("IL_DOC_MED_DTL_T", parameters.ToArray(), command);
                // The parent serial becomes the requirement number that detail and history rows
                // are keyed by; it has to be set before the two calls below because both filter on
                // it.
                t.REQUIREMENT_NUMBER = requirementNo.ToString()??"";

                //Insert History
                InsertRequirementHistory(t, Notes, command); 

                //Insert Child Record
                InsertChildRecords(t, command);
                // Runs once per requirement; a freshly inserted 'P' row counts as open, so after
                // the first insert the document is already in the requirement status.
                UpdateDocStatus(t.HeaderILAS, "Status Changed From Requirement", command);
            }
        }

        // change doc decision
        public void ChangeDecision(PostingDataModel model,string Remarks, DocumentHeaderModelILAS docHeader, OracleCommand command,bool isFromPMDUnderwriting = false,int ProcessId = 0)
        {
            // With isFromPMDUnderwriting the notes go to IL_DOC_HEADER_UNDWT_T, otherwise to
            // IL_DOC_HEADER_T; the where clause is built from the same header keys in both cases.
            string docHeaderTable = isFromPMDUnderwriting ? "IL_DOC_HEADER_UNDWT_T" : "IL_DOC_HEADER_T";

            // Writes the underwriter notes and exclusions text; LAST_UPDATE_DATE comes from the
            // database date syntax inside the statement, not from the cached date of this
            // instance.
            StringBuilder q = new StringBuilder("update " + docHeaderTable +" set UNDWT_NOTES=:UNDWT_NOTES")
                .Append(",UNDWT_OTHER_EXCULUSIONS=:UNDWT_OTHER_EXCULUSIONS,")
                .Append("LAST_UPDATED_BY=:LAST_UPDATED_BY, LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ")
                .Append(DB.GetWhereFromParam(docHeader.GetWhereParams));

            // Parameters are added in placeholder order: the three set values first, then the
            // header key values used by the where clause.
            List<OracleParameter> parameters = new List<OracleParameter>();
            parameters.Add(new OracleParameter("UNDWT_NOTES", model.UNDWT_NOTES));
            parameters.Add(new OracleParameter("UNDWT_OTHER_EXCULUSIONS", model.UNDWT_OTHER_EXCULUSIONS));
            parameters.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
            parameters.AddRange(docHeader.GetWhereParams);
            DB.ExecuteDML(q.ToString(), parameters.ToArray(), command);
            // The flag is stored on the header object before ChangeDocDecision receives it, so the
            // decision change gets a header that records which flow it came from.
            docHeader.FromPMDUnderwriting = isFromPMDUnderwriting;
            // The new decision is the posted DECISION_CODE; ProcessId stays 0 for callers outside
            // the PMD flow.
            DocHeaderUtilityILAS.ChangeDocDecision(docHeader, Remarks, model.DECISION_CODE, false,"",null,command,ProcessId);
      

            //When the decision is neither standard nor sub-standard, remove rider loadings and reset the riders to standard
            if (model.DECISION_CODE != ProjectGlobalValues.UNDWT_DECISION_SUB_STANDARD && !(model.DECISION_CODE == ProjectGlobalValues.UNDWT_DECISION_STANDARD))
            {
                // UpdateRiderRemoveLoadingOnDoc runs on the whole document before the riders are
                // read, so the riders read next already reflect it; each rider is then reset and
                // its decision and totals written one by one.
                DocHeaderUtilityILAS.UpdateRiderRemoveLoadingOnDoc(docHeader, command);
                List <IllustrationRiderDataModel>riders = DocHeaderUtilityILAS.GetRiders(docHeader, command);
               
                foreach (var rider in riders)
                {
                    // Remarks are nulled and the decision forced to the standard code for every
                    // rider, whatever decision each rider held before.
                    rider.Remarks = null;
                    rider.DecisionCode = ProjectGlobalValues.UNDWT_DECISION_STANDARD.ToString()??"";
                    DocHeaderUtilityILAS.UpdateRiderDecisionOnly(docHeader, rider, command);
                    DocHeaderUtilityILAS.UpdateRiderTotals(docHeader, rider, command);
                }
                
            }
            

        }

        /// <summary>
        /// Applies an underwriter's decision end to end on its own connection and transaction:
        /// rebuilds the document key from the posted parameters, changes the decision and status,
        /// inserts the decision's requirements, and for standard or sub-standard decisions revises
        /// the illustration from the proposal and recalculates contributions and riders. Returns a
        /// fixed success text; a CustomException comes back as a CustomException with a prefix,
        /// anything else as a plain Exception built from PelnoLor.GetGeneralErrorMessage.
        /// </summary>
        public string UpdateDecision(PostingDataModel model)
        {
            string _ConnectionString = ProjectGlobalValues.GetConnectionString();
            using (OracleConnection connection = new OracleConnection(_ConnectionString))
            {
                // open the db connection
                connection.Open();
                //two lines of line interacts with the db to start "TRANSACTION"
                OracleCommand command = connection.CreateCommand();
                // Only the transaction is begun here; the same command is passed to every step
                // below, including the steps that follow the commit further down.
                OracleTransaction transaction = connection.BeginTransaction();
                try
                {
                    //next two lines of code is used to pass the web parms to the common index DTO that is used by the rest pages
                    CommonParamsDataModelForPost _TemporaryParams = model.ParamsPost;
                    // Copies the posted positional fields into header keys; the integer keys go
                    // through Convert.ToInt32, so a null field becomes 0 and a non-numeric one
                    // throws FormatException, which the generic catch turns into the general error
                    // message.
                    DocumentHeaderModelILAS _TemporaryModel = new DocumentHeaderModelILAS { OrgId = Convert.ToInt32(_TemporaryParams.o), BranchId = Convert.ToInt32(_TemporaryParams.p2), MainProductCode = Convert.ToInt32(_TemporaryParams.p3), SubProductCode = Convert.ToInt32(_TemporaryParams.p4), InsuType = _TemporaryParams.p5, DocType = _TemporaryParams.p6, DocNo = _TemporaryParams.p7, RecordType = _TemporaryParams.p8, Year = _TemporaryParams.p9, IssueCount = _TemporaryParams.p10, EndorsementNo = _TemporaryParams.p11, ApplicationId = _TemporaryParams.p12 };
                    model.PostingDocILAS = _TemporaryModel;
                    //take whatever is on document header against the productcode, this property is actually for IL module naming, as it is used on Doc object
                    model.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;
                    // FillKeys fills model.keys and ISSUE_COUNT is then removed, so the keys
                    // handed to GetDocData no longer include the issue count.
                    DocHeaderUtilityILAS.FillKeys(model);
                    model.keys.Remove("ISSUE_COUNT");
                    DataTable dt = new PostingServiceILAS().GetDocData(model, command);
                    // GetDocData must return at least one row; with none, Rows[0] throws
                    // IndexOutOfRangeException and the whole update is rolled back through the
                    // generic catch.
                    int OrgId = Convert.ToInt32(dt.Rows[0]["ORG_ID"].ToString());
                    int BranchId = Convert.ToInt32(dt.Rows[0]["BRANCH_ID"].ToString());
                    string DocRefNo = dt.Rows[0]["DOC_REFERENCE_NO"].ToString();

                    // Loads the full header by reference key with record type "O", passing the PMD
                    // flag so the loaded header matches the flow that will be updated.
                    DocumentHeaderModelILAS docHeader = DocHeaderUtilityILAS.GetDocObj(_TemporaryModel.ReferenceKey, "O", _TemporaryModel.DocType, command, false, true, model.FromPMDUnderwriting, false,null);
                    docHeader.FromPMDUnderwriting = model.FromPMDUnderwriting;
                    _TemporaryModel.FromPMDUnderwriting = model.FromPMDUnderwriting;
                    // The converted-document check runs only outside the PMD flow.
                    if(!model.FromPMDUnderwriting) DocHeaderUtilityILAS.CheckForConverted(docHeader, command);

                    // The decision changes first, then the status is re-set to the header's
                    // current status; both carry the same remark built from the underwriter notes,
                    // e.g. notes "see report" give "Decision Changed by Underwriter - see report".
                    ChangeDecision(model, "Decision Changed by Underwriter - " + model.UNDWT_NOTES, docHeader, command, model.FromPMDUnderwriting, model.UnderwritingProcessId);
                    DocHeaderUtilityILAS.ChangeDocStatus(docHeader, "Decision Changed by Underwriter - " + model.UNDWT_NOTES,docHeader.DocStatus, null, command, false, false);


                    //Insert Requirements
                    int ItemNo = 1;
                    // Every decision requirement goes in as item 1. The PMD flow hands them to
                    // model.ServiceNew with the process id and process type; otherwise
                    // InsertRequirements runs without AutoRequirement, so a requirement already
                    // pending on item 1 aborts the whole update.
                    string Notes = "New Requirement Added due to Decision";

                    if (model.FromPMDUnderwriting)
                        model.ServiceNew.InsertRequirements(ItemNo, Notes,model.UnderwritingProcessId,model.Requirements, docHeader, model.UnderwritingProcessTypeId, command);
                    else
                        InsertRequirements(ItemNo, Notes, model.Requirements, docHeader, command);

                    //Update Doc Status based on Requirements
                    UpdateDocStatus(docHeader, "Status Changed Update Decision", command);

                    // Product settings are read before the branch because both the
                    // reverse-calculation and the face-value choice below depend on them.
                    ProductSetupDataModel ProductInfo = ProductSetupService.GetProductInfo(docHeader, command);
                    //Generate Illustration for substandard and standard
                    if (model.DECISION_CODE == ProjectGlobalValues.UNDWT_DECISION_SUB_STANDARD || model.DECISION_CODE == ProjectGlobalValues.UNDWT_DECISION_STANDARD)
                    {
                        //Revises Proposal to Illustration
                        IllustrationHeaderDataModel generateNewIllustration = DocHeaderUtilityILAS.ReviseIllustrationFromProposal(docHeader, command);
                        // The commit happens here, after the illustration revision and before the
                        // recalculation steps below, so the decision, requirements and revised
                        // illustration are already stored if a later step throws and the catch
                        // blocks attempt their rollback.
                        transaction.Commit();
                        // Copies each underwriting rider's loading amounts and decision onto the
                        // revised illustration: the main plan onto the illustration header, other
                        // riders onto their rider rows.
                        UpdateIllustrationRidersFromUWRiders(docHeader, generateNewIllustration, command);

                        // Calculation input keyed by the revised illustration; age, gender,
                        // riders, payment mode and contribution values are added after the
                        // recalculation below.
                        IllustrationCalculationDataModel dataModel = new IllustrationCalculationDataModel
                        {
                            OrgId = generateNewIllustration.OrgId,
                            BranchId = generateNewIllustration.BranchId,
                            MainProductCode = generateNewIllustration.MainProductCode,
                            SubProductCode = generateNewIllustration.SubProductCode,
                            DocNo = generateNewIllustration.DocNo,
                            DocYear = generateNewIllustration.DocYear.ToInt32(),
                            IssueCount = generateNewIllustration.IssueCount.ToInt32(),
                            ApplicationId = generateNewIllustration.ApplicationId.ToInt32(),
                            RefNo = generateNewIllustration.RefNo,
                            PolicyTerm = generateNewIllustration.PolicyTerm,
                        };

                        // Reinstatement processes skip both the recalculation and the reload, so
                        // the objects used below keep the values they had right after the
                        // revision.
                        if (model.UnderwritingProcessTypeId != ProjectGlobalValues.PROCESS_REINSTATEMENT)//skipped in case of reinstatement
                        {
                            // Reverse calculation is used only outside the PMD flow; in the PMD
                            // flow a face-value product still takes the face-value path below.
                            if (ProductInfo.IsReverseCalculationEnabled && !model.FromPMDUnderwriting)
                                illustrationService.RunReverseCalculationProcess(dataModel, command);
                            else if (ProductInfo.IsProductFaceValueBased)
                            {
                                // The model gets the header's loadings, then the main plan
                                // contribution is recomputed before its loading, because
                                // ReCalculateMainPlanLoading reads the main plan rider after
                                // ReCalculateMainPlanContribution has rewritten it.
                                model.Loadings = docHeader.Loadings.ToArray();
                                ReCalculateMainPlanContribution(docHeader, generateNewIllustration, command);
                                ReCalculateMainPlanLoading(ProductInfo, docHeader, generateNewIllustration, command);
                            }

                            // Both objects are reloaded so values written by the recalculation on
                            // this command replace the ones held in memory.
                            generateNewIllustration = IllustrationHeaderUtility.GetDocObj(generateNewIllustration.ReferenceKey, command);
                            docHeader = DocHeaderUtilityILAS.GetDocObj(_TemporaryModel.ReferenceKey, "O", _TemporaryModel.DocType, command, false, true, model.FromPMDUnderwriting, false,null);

                        }
                        // Copies the stored illustration values back onto the underwriting
                        // document and its basic benefit, then recomputes the header total
                        // contribution.
                        UpdateMainPlanFromPOSToDocRider(docHeader, generateNewIllustration, command);

                        //Refresh the state
                        docHeader = DocHeaderUtilityILAS.GetDocObj(docHeader.ReferenceKey, docHeader.RecordType, docHeader.DocType, command, false, true);
                        // The basic contributions come from the illustration object as last
                        // loaded, which for reinstatement is still the object returned by the
                        // revision.
                        model.BasicContributionAnnual = generateNewIllustration.BasicContributionAnnual;
                        model.BasicContributionModal = generateNewIllustration.BasicContributionModal;

                        dataModel.Age = model.Age;
                        dataModel.Gender = model.Gender;
                        // Riders for the calculation come from the saved illustration riders, each
                        // filled with product settings through PrepareIllustrationRiderModel.
                        dataModel.Riders = PrepareIllustrationRiderModel(generateNewIllustration, _TemporaryModel, command).ToArray();
                        dataModel.PaymentMode = model.PaymentMode;
                        dataModel.BasicContributionModal = model.BasicContributionModal;
                        dataModel.BasicContributionAnnual = model.BasicContributionAnnual;

                        dataModel.ILDocReferenceKey = _TemporaryModel.ReferenceKey;
                        // The main plan sum covered is read from the stored illustration header
                        // and is 0 when it is missing or null.
                        dataModel.MainPlanSA = GetMainPlanSAFromIllustration(generateNewIllustration, command);
                        dataModel.ContributionIndexation = model.ContributionIndexation;
                        dataModel.SumCoveredIndexation = model.SumCoveredIndexation;
                        dataModel.FromPMDUnderwriting = model.FromPMDUnderwriting;
                        // Runs the illustration calculation on the assembled input with the same
                        // command, after the rider and contribution fields above are set.
                        IllustrationCalculationDataModel _RegenerateIllustration = illustrationService.CalculationProcess(dataModel, command, false);

                        //Copy Old Ref No/ Old Ref Key to New IL DOC
                        docHeader.BaseDocNo = generateNewIllustration.RefNo;
                        // The document records the revised illustration's reference number and key
                        // as its base document before the illustration data is regenerated.
                        docHeader.BaseDocNoKey = generateNewIllustration.ReferenceKey;

                        //update IL Object IL_DOC_HEADER_T
                        if (model.FromPMDUnderwriting)
                            illustrationService.GenerateIllustrationFromIllustrationObject(generateNewIllustration, command);
                        else
                            illustrationService.GenerateIllustrationDataForProposal(docHeader, command);

                        // Reverse-calculation products copy the illustration values onto the
                        // document a second time, after the illustration data has been
                        // regenerated.
                        if (ProductInfo.IsReverseCalculationEnabled)
                            UpdateMainPlanFromPOSToDocRider(docHeader, generateNewIllustration, command);

                    }
                    else
                    {
                        //Else commit the changes made for Requirement/Decision
                        transaction.Commit();
                    }




                    return "Status Updated Successfully";
                }
                catch (CustomException ze)
                {
                    // A CustomException is written to the console, the rollback is attempted with
                    // its own failure only written out, the error goes to LogHelper, and a new
                    // CustomException prefixed with "Unable to Update Decision, " carries the
                    // original message.
                    Console.WriteLine("Commit Exception Type: {0}", ze.GetType());
                    Console.WriteLine("  Message: {0}", ze.Message);

                    try
                    {
                        transaction.Rollback();
                    }
                    catch (Exception ex2)
                    {
                        Console.WriteLine("Rollback Exception Type: {0}", ex2.GetType());
                        Console.WriteLine("  Message: {0}", ex2.Message);
                    }
                    LogHelper.WriteError(ze);
                    throw new CustomException("Unable to Update Decision, " + ze.Message);
                }
                catch (Exception e)
                {
                    // Any other exception follows the same rollback and logging steps but surfaces
                    // only the text returned by PelnoLor.GetGeneralErrorMessage, not the original
                    // exception object.
                    Console.WriteLine("Commit Exception Type: {0}", e.GetType());
                    Console.WriteLine("  Message: {0}", e.Message);

                    try
                    {
                        transaction.Rollback();
                    }
                    catch (Exception ex2)
                    {
                        Console.WriteLine("Rollback Exception Type: {0}", ex2.GetType());
                        Console.WriteLine("  Message: {0}", ex2.Message);
                    }
                    LogHelper.WriteError(e);
                    throw new Exception(PelnoLor.GetGeneralErrorMessage(e));
                }
                finally
                {
                    try
                    {
                        // Runs on every path, including after a successful commit; any exception
                        // from this rollback is swallowed so it cannot replace the returned text
                        // or the exception already being thrown.
                        transaction.Rollback();
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Recomputes the main plan contribution from the revised illustration's sum covered and
        /// writes it to the illustration riders, the illustration header, the document header and
        /// the document's main plan rider, in that order.
        /// </summary>
        public void ReCalculateMainPlanContribution(DocumentHeaderModelILAS doc,IllustrationHeaderDataModel generateNewIllustration,OracleCommand command)
        {
            // Packs the illustration's product codes, policy term, age, modal sum covered, payment
            // mode and term, occupation, entry date, smoker tag, gender and application id into
            // the positional parameter object that CalculateContributionOnSA takes.
            CommonParamsDataModelForPost _tempParams = new CommonParamsDataModelForPost
            {
                o = generateNewIllustration.OrgId.ToString(),
                p1 = generateNewIllustration.MainProductCode.ToString(),
                p2 = generateNewIllustration.SubProductCode.ToString(),
                p3 = generateNewIllustration.PolicyTerm.ToString(),
                p4 = generateNewIllustration.Age1.ToString(),
                p5 = generateNewIllustration.SumCoveredModal.ToString(),
                p6 = generateNewIllustration.PaymentMode,
                p7 = generateNewIllustration.Occupation,
                p8 = generateNewIllustration.IllustrationEntryDate,
                p9 = generateNewIllustration.PaymentTerm.ToString(),
                p10 = generateNewIllustration.SmokerTag,
                p11 = generateNewIllustration.Gender1,
                p12 = generateNewIllustration.ApplicationId
            };
            // Static call; its result supplies the modal and annual contribution, the contribution
            // rate, the policy fee and the before-fee amounts written below.
            ProductContributionRateDataModel contributionObj = IllustrationService.CalculateContributionOnSA(_tempParams);
            // this value needs to be updated on pos illustration base record, so that we can update uw & il doc again from illustration
            StringBuilder q = new StringBuilder(" update TK_ILL_POS_RIDERS ");
            q.Append(" set MODE_CONTRIBUTION='").Append(contributionObj.BasicContributionModal).Append("' ");
            q.Append(" ,CONTRIBUTION='").Append(contributionObj.BasicContributionAnnual).Append("' ");
            q.Append(DB.GetWhereFromParam(generateNewIllustration.GetWhereParams));
            // Only the illustration rider row whose BENEFIT_CODE equals the basic benefit code is
            // changed, which is the main plan line among the illustration riders.
            q.Append(" and BENEFIT_CODE ='").Append(generateNewIllustration.BasicBenefitCode).Append("' ");
            DB.ExecuteDML(q.ToString(), generateNewIllustration.GetWhereParams, command);
            q = new StringBuilder(" update TK_ILL_POS_RIDERS ");
            q.Append(" set MODE_CONTRIBUTION='").Append(contributionObj.BasicContributionModal).Append("' ");
            q.Append(" ,CONTRIBUTION='").Append(contributionObj.BasicContributionAnnual).Append("' ");
            q.Append(DB.GetWhereFromParam(generateNewIllustration.GetWhereParams));
            q.Append(" and BENEFIT_CODE ='").Append(generateNewIllustration.BasicBenefitCode).Append("' ");
            DB.ExecuteDML(q.ToString(), generateNewIllustration.GetWhereParams, command);
            // The illustration header receives the rate, the policy fee, both before-fee amounts
            // and both basic contributions from the same result.
            q = new StringBuilder(" update TK_ILLUSTRATIONHD_POS ");
            q.Append(" set CONTRIBUTION_RATE='").Append(contributionObj.ContributionRate).Append("' ");
            q.Append(" ,POLICY_FEE='").Append(contributionObj.PolicyFeeAmount).Append("' ");
            q.Append(" ,BASIC_CONT_MOD_BEFORE_FEE='").Append(contributionObj.BasicContributionModalBefore).Append("' ");
            q.Append(" ,BASIC_CONT_ANN_BEFORE_FEE='").Append(contributionObj.BasicContributionAnnualBefore).Append("' ");
            q.Append(" ,BASIC_CONTRIBUTION='").Append(contributionObj.BasicContributionAnnual).Append("' ");
            q.Append(" ,BASIC_CONTRIBUTION_MODAL='").Append(contributionObj.BasicContributionModal).Append("' ");
            q.Append(DB.GetWhereFromParam(generateNewIllustration.GetWhereParams));
            DB.ExecuteDML(q.ToString(), generateNewIllustration.GetWhereParams, command);
            // The document header gets only the two basic contribution amounts and is keyed by the
            // document's where parameters, not the illustration's.
            q = new StringBuilder(" update IL_DOC_HEADER_T ");
            q.Append(" set BASIC_CONTRIBUTION_MODAL='").Append(contributionObj.BasicContributionModal).Append("' ");
            q.Append(" ,BASIC_CONTRIBUTION='").Append(contributionObj.BasicContributionAnnual).Append("' ");
            q.Append(DB.GetWhereFromParam(doc.GetWhereParams));
            DB.ExecuteDML(q.ToString(), doc.GetWhereParams, command);

            //update the main plan rider's contribution fields
            IllustrationRiderDataModel riderObj = new IllustrationRiderDataModel
            {
                RiderCode= generateNewIllustration.BasicBenefitCode,
                RiderContribution= contributionObj.BasicContributionAnnual,
                RiderContributionModal = contributionObj.BasicContributionModal,
                PaymentTerm = generateNewIllustration.PaymentTerm,
                RiderTerm = generateNewIllustration.PolicyTerm
            };
            // A rider model carrying only the basic benefit code, the new amounts and the terms
            // goes to UpdateRider and then UpdateRiderTotals, so the totals step sees the
            // contribution just written.
            DocHeaderUtilityILAS.UpdateRider(doc, riderObj, command);
            DocHeaderUtilityILAS.UpdateRiderTotals(doc, riderObj, command);
        }

        /// <summary>
        /// Re-rates the main plan's loadings using the document's saved loadings, writes each rated
        /// loading back to TK_ILL_DOC_LOADING, and hands the summed amounts to LoadingAfterProcess
        /// for the main plan rider row.
        /// </summary>
        public void ReCalculateMainPlanLoading(ProductSetupDataModel ProductInfo, DocumentHeaderModelILAS docHeader, IllustrationHeaderDataModel generateNewIllustration, OracleCommand command)
        {
            // Needs a rider flagged IsMainPlan; First throws InvalidOperationException when none
            // exists, before anything is written.
            IllustrationRiderDataModel MainPlan = DocHeaderUtilityILAS.GetRiders(docHeader, command).Where(r => r.IsMainPlan == true).First();
            IllustrationCalculationDataModel model = new IllustrationCalculationDataModel
            {
                OrgId = generateNewIllustration.OrgId,
                BranchId = generateNewIllustration.BranchId,
                MainProductCode = generateNewIllustration.MainProductCode,
                SubProductCode = generateNewIllustration.SubProductCode,
                RiderSA = MainPlan.RiderSA,
                Age = generateNewIllustration.Age1,
                Gender = generateNewIllustration.Gender1,
                RiderCode = MainPlan.RiderCode,
                RiderDesc = MainPlan.RiderDesc,
                RiderTerm = MainPlan.RiderTerm,
                Loadings = docHeader.Loadings.ToArray(),
                IndexationOn = MainPlan.IndexationOn,
                SumCoveredIndexation = generateNewIllustration.SumCoveredIndexation,
                ContributionIndexation = generateNewIllustration.ContributionIndexation,
                PaymentMode = generateNewIllustration.PaymentMode,
                IssueDate = generateNewIllustration.IllustrationEntryDate,
                ReferenceKey = docHeader.ReferenceKey,
                LoadingFactorAmount = MainPlan.LoadingFactorAmount,
                LoadingFactorType = MainPlan.LoadingFactorType
            };

            // Face-value products are rated for policy year 1; otherwise PolicyYear keeps whatever
            // default the model has.
            if (ProductInfo.IsProductFaceValueBased)
                model.PolicyYear = 1;
            // Static rating call; each loading in its result is written back in the loop below.
            IllustrationCalculationDataModel _tempResult = RatingService.GetLoadingRate(model);
            //updating mainplan contribution on the loading
            double tempMainPlanLoadingAnnual = 0;
            double tempMainPlanLoadingModal = 0;
            foreach (IllustrationLoadingDataModel LoadingRes in _tempResult.Loadings)
            {
                // Each rated loading updates the row for its benefit code and loading type, so the
                // rating result must carry the same benefit code and type pairs that are stored.
                List<OracleParameter> wparams = docHeader.GetWhereParams.ToList();
                wparams.Add(new OracleParameter("BENEFIT_CODE", LoadingRes.BenefitCode));
                wparams.Add(new OracleParameter("LOADING_TYPE", LoadingRes.LoadingType));
                List<OracleParameter> Column_parameters = new List<OracleParameter>();
                Column_parameters.Add(new OracleParameter("LOADING_CODE", LoadingRes.LoadingCode));
                // Rating-class loadings store their total percentage as LOADING_VALUE; any other
                // loading stores its loading code there instead.
                if (LoadingRes.IsRatingClass)
                    Column_parameters.Add(new OracleParameter("LOADING_VALUE", LoadingRes.LoadingPercentTotal));
                else
                    Column_parameters.Add(new OracleParameter("LOADING_VALUE", LoadingRes.LoadingCode));

                Column_parameters.Add(new OracleParameter("LOADING_CONTRIBUTION", LoadingRes.LoadingContribution));
                Column_parameters.Add(new OracleParameter("LOADING_CONTRIBUTION_MODAL", LoadingRes.LoadingContributionModal));
                Column_parameters.Add(new OracleParameter("LOADING_NET_RATE", LoadingRes.LoadingPercentRI));
                Column_parameters.Add(new OracleParameter("LOADING_NET_CONTRIBUTION", LoadingRes.LoadingNetContribution));
                Column_parameters.Add(new OracleParameter("NET_CONTRIBUTION_MODAL", LoadingRes.LoadingNetContributionModal));

                Column_parameters.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
                // LAST_UPDATE_DATE uses the application server clock through DateTime.Now, not the
                // cached database date used for creation dates.
                Column_parameters.Add(new OracleParameter("LAST_UPDATE_DATE", System.DateTime.Now));
                DB.UpdateRecord("TK_ILL_DOC_LOADING", Column_parameters.ToArray(), wparams.ToArray(), command);
                // Running totals across all loadings: annual loadings of 120 and 30 give 150,
                // which LoadingAfterProcess then writes as the main plan's loading contribution.
                tempMainPlanLoadingAnnual += LoadingRes.LoadingContribution;
                tempMainPlanLoadingModal += LoadingRes.LoadingContributionModal;
            }

            // LoadingAfterProcess finds the rider row by the header's BenefitCode, so it is
            // pointed at the main plan code first.
            docHeader.BenefitCode = MainPlan.RiderCode;
            LoadingAfterProcess(docHeader, tempMainPlanLoadingAnnual, tempMainPlanLoadingModal, command);
        }

        /// <summary>
        /// Same re-rating as ReCalculateMainPlanLoading but for one rider and only that rider's
        /// saved loadings; FromCalculationProcess is passed on to LoadingAfterProcess, where true
        /// skips the contribution-based sum assured step.
        /// </summary>
        public void ReCalculateLoadingOnRider(IllustrationRiderDataModel RiderObj, ProductSetupDataModel ProductInfo, DocumentHeaderModelILAS docHeader, IllustrationHeaderDataModel generateNewIllustration, OracleCommand command,bool FromCalculationProcess = false)
        {
            // Keeps only loadings whose BenefitCode text equals the rider code, e.g. rider 12
            // keeps the loadings with BenefitCode "12".
            List<IllustrationLoadingDataModel> RiderLoading = docHeader.Loadings.Where(L => L.BenefitCode == RiderObj.RiderCode.ToString()).ToList();
            IllustrationCalculationDataModel model = new IllustrationCalculationDataModel
            {
                OrgId = generateNewIllustration.OrgId,
                BranchId = generateNewIllustration.BranchId,
                MainProductCode = generateNewIllustration.MainProductCode,
                SubProductCode = generateNewIllustration.SubProductCode,
                RiderSA = RiderObj.RiderSA,
                Age = generateNewIllustration.Age1,
                Gender = generateNewIllustration.Gender1,
                RiderCode = RiderObj.RiderCode,
                RiderDesc = RiderObj.RiderDesc,
                RiderTerm = RiderObj.RiderTerm,
                Loadings = RiderLoading.ToArray(),
                IndexationOn = RiderObj.IndexationOn,
                SumCoveredIndexation = generateNewIllustration.SumCoveredIndexation,
                ContributionIndexation = generateNewIllustration.ContributionIndexation,
                PaymentMode = generateNewIllustration.PaymentMode,
                IssueDate = generateNewIllustration.IllustrationEntryDate,
                ReferenceKey = docHeader.ReferenceKey,
                LoadingFactorAmount = RiderObj.LoadingFactorAmount,
                LoadingFactorType = RiderObj.LoadingFactorType
            };

            if (ProductInfo.IsProductFaceValueBased)
                model.PolicyYear = 1;
            IllustrationCalculationDataModel _tempResult = RatingService.GetLoadingRate(model);

            double tempRiderLoadingAnnual = 0;
            double tempRiderLoadingModal = 0;
            foreach (IllustrationLoadingDataModel LoadingRes in _tempResult.Loadings)
            {
                List<OracleParameter> wparams = docHeader.GetWhereParams.ToList();
                wparams.Add(new OracleParameter("BENEFIT_CODE", LoadingRes.BenefitCode));
                wparams.Add(new OracleParameter("LOADING_TYPE", LoadingRes.LoadingType));
                List<OracleParameter> Column_parameters = new List<OracleParameter>();
                Column_parameters.Add(new OracleParameter("LOADING_CODE", LoadingRes.LoadingCode));
                if (LoadingRes.IsRatingClass)
                    Column_parameters.Add(new OracleParameter("LOADING_VALUE", LoadingRes.LoadingPercentTotal));
                else
                    Column_parameters.Add(new OracleParameter("LOADING_VALUE", LoadingRes.LoadingCode));

                Column_parameters.Add(new OracleParameter("LOADING_CONTRIBUTION", LoadingRes.LoadingContribution));
                Column_parameters.Add(new OracleParameter("LOADING_CONTRIBUTION_MODAL", LoadingRes.LoadingContributionModal));
                Column_parameters.Add(new OracleParameter("LOADING_NET_RATE", LoadingRes.LoadingPercentRI));
                Column_parameters.Add(new OracleParameter("LOADING_NET_CONTRIBUTION", LoadingRes.LoadingNetContribution));
                Column_parameters.Add(new OracleParameter("NET_CONTRIBUTION_MODAL", LoadingRes.LoadingNetContributionModal));


                Column_parameters.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
                Column_parameters.Add(new OracleParameter("LAST_UPDATE_DATE", System.DateTime.Now));
                DB.UpdateRecord("TK_ILL_DOC_LOADING", Column_parameters.ToArray(), wparams.ToArray(), command);
                tempRiderLoadingAnnual += LoadingRes.LoadingContribution;
                tempRiderLoadingModal += LoadingRes.LoadingContributionModal;
            }
            // The header's BenefitCode is left set to this rider after the call, replacing
            // whatever benefit it held before.
            docHeader.BenefitCode = RiderObj.RiderCode;
            LoadingAfterProcess(docHeader, tempRiderLoadingAnnual, tempRiderLoadingModal, command, FromCalculationProcess);
        }

        /// <summary>
        /// Copies the stored illustration back onto the underwriting document: header values first,
        /// then the basic benefit, then the header total contribution.
        /// </summary>
        public void UpdateMainPlanFromPOSToDocRider(DocumentHeaderModelILAS model, IllustrationHeaderDataModel NewIllustration, OracleCommand command)
        {
            //update uw doc from il illustration
            NewIllustration = IllustrationHeaderUtility.GetDocObj(NewIllustration.ReferenceKey, command);
            // The illustration is reloaded by key just above, so the values copied are those
            // written earlier on the same command rather than the caller's object.
            DocHeaderUtilityILAS.UpdateDocHeaderFromIllustration(NewIllustration, model, command);
            DocHeaderUtilityILAS.UpdateBasicBenefit(model, command);
            DocHeaderUtilityILAS.UpdateTotalContributionOnHeader(model, command);
        }

        /// <summary>
        /// Reads the modal sum covered from the illustration header; returns 0 when no row exists
        /// or the column is null.
        /// </summary>
        public double GetMainPlanSAFromIllustration(IllustrationHeaderDataModel illustrationHeader, OracleCommand command)
        {
            double mainPlanSA = 0;
            StringBuilder query = new StringBuilder("select " + DBSyntax.NVL + "(SUM_COVERED_MODAL,0) from TK_ILLUSTRATIONHD_POS ").Append(DB.GetWhereFromParam(illustrationHeader.GetWhereParams));
            DataTable data = DB.ExecuteQuery(query.ToString(), illustrationHeader.GetWhereParams, command);

            if (data.Rows.Count > 0)
            {
                if (data.Rows[0][0] != DBNull.Value)
                {
                    mainPlanSA = data.Rows[0][0].ToString().ToDouble();
                }
            }
            return mainPlanSA;
        }



        /// <summary>
        /// Builds calculation rider models from the saved illustration riders, filling
        /// product-driven settings through SetRiderValuesFromProduct for each row on the given
        /// command.
        /// </summary>
        public List<IllustrationRiderDataModel> PrepareIllustrationRiderModel(IllustrationHeaderDataModel illustrationHeader, DocumentHeaderModelILAS model, OracleCommand command = null)
        {
            DataTable dt = illustrationService.GetSavedRiders(illustrationHeader, command);
            List<IllustrationRiderDataModel> Riders = new List<IllustrationRiderDataModel>();
            foreach (DataRow drt in dt.Rows)
            {
                IllustrationRiderDataModel IDODoc = new IllustrationRiderDataModel();
                // The passed header's BenefitCode is overwritten with each row's code before
                // SetRiderValuesFromProduct receives it, so after the loop it holds the last row's
                // code.
                model.BenefitCode = drt["BENEFIT_CODE"].ToString().ToInt32();
                IDODoc.DecisionCode = drt["DECISION_CODE"].ToString();
                IDODoc.RiderCode = drt["BENEFIT_CODE"].ToString().ToInt32();
                IDODoc.MonthlyAmount = drt["MONTHLY_AMOUNT"].ToString().ToDouble();
                IDODoc.SAPercent = drt["SA_PERCENT"].ToString().ToDouble();
                IDODoc.RiderTerm = drt["RIDER_TERM"].ToString().ToInt32();
                IDODoc.PaymentTerm = drt["PAYMENT_TERM"].ToString().ToInt32();
                IDODoc.LoadingContribution = drt["ANNUAL_LOADING_CONTRIBUTION"].ToString().ToDouble();
                IDODoc.LoadingContributionModal = drt["MODE_LOADING_CONTRIBUTION"].ToString().ToDouble();
                IDODoc.SAType = drt["SA_TYPE"].ToString();
                IDODoc.MinSACap = drt["MIN_SA_CAP"].ToString().ToDouble();
                IDODoc.MaxSACap = drt["MAX_SA_CAP"].ToString().ToDouble();
                DocHeaderUtilityILAS.SetRiderValuesFromProduct(model, IDODoc, command);
                Riders.Add(IDODoc);
            }
            return Riders;
        }

        /// <summary>
        /// For each underwriting rider, copies its loading amounts and decision to the
        /// illustration: the main plan (mapping type "B") onto the illustration header, any other
        /// benefit onto its row among the illustration riders.
        /// </summary>
        public void UpdateIllustrationRidersFromUWRiders(DocumentHeaderModelILAS docHeaderObject, IllustrationHeaderDataModel illustrationObject, OracleCommand command)
        {
            DataRowCollection drc = GetSavedRiders(docHeaderObject).Rows;
            foreach (DataRow dr in drc)
            {
                // One mapping lookup per saved rider, run on the same command.
                bool isMainPlan = IsMainPlan(docHeaderObject.OrgId, docHeaderObject.MainProductCode, docHeaderObject.SubProductCode, dr["BENEFIT_CODE"].ToString(), command);
                string decisionCode = dr["DECISION_CODE"].ToString();

                // Loading amounts are copied as stored, whatever the rider's decision.
                double loadingAnnualContribution = dr["LOADING_CONTRIBUTION"].ToString().ToDouble();
                double loadingModalContribution = dr["LOADING_CONTRIBUTION_MODAL"].ToString().ToDouble();
                if (!isMainPlan)
                {
                    StringBuilder q = new StringBuilder("update TK_ILL_POS_RIDERS set ANNUAL_LOADING_CONTRIBUTION=:ANNUAL_LOADING_CONTRIBUTION, ")
                                          .Append("MODE_LOADING_CONTRIBUTION=:MODE_LOADING_CONTRIBUTION,DECISION_CODE=:DECISION_CODE ")
                                          .Append(DB.GetWhereFromParam(illustrationObject.GetWhereParams)).Append(" and BENEFIT_CODE=:BENEFIT_CODE");

                    List<OracleParameter> parameters = new List<OracleParameter>();
                    parameters.Add(new OracleParameter("ANNUAL_LOADING_CONTRIBUTION", loadingAnnualContribution));
                    parameters.Add(new OracleParameter("MODE_LOADING_CONTRIBUTION", loadingModalContribution));
                    parameters.Add(new OracleParameter("DECISION_CODE", decisionCode));
                    parameters.AddRange(illustrationObject.GetWhereParams);
                    parameters.Add(new OracleParameter("BENEFIT_CODE", dr["BENEFIT_CODE"].ToString()));
                    DB.ExecuteDML(q.ToString(), parameters.ToArray(), command);
                }
                else if (isMainPlan)
                {
                    // The main plan has no rider-row update here; its amounts go onto
                    // TK_ILLUSTRATIONHD_POS, which is why this statement has no benefit code
                    // filter.
                    StringBuilder q = new StringBuilder("update TK_ILLUSTRATIONHD_POS set ANNUAL_LOADING_CONTRIBUTION=:ANNUAL_LOADING_CONTRIBUTION, ")
                                          .Append("MODE_LOADING_CONTRIBUTION=:MODE_LOADING_CONTRIBUTION,DECISION_CODE=:DECISION_CODE ")
                                          .Append(DB.GetWhereFromParam(illustrationObject.GetWhereParams));

                    List<OracleParameter> parameters = new List<OracleParameter>();
                    parameters.Add(new OracleParameter("ANNUAL_LOADING_CONTRIBUTION", loadingAnnualContribution));
                    parameters.Add(new OracleParameter("MODE_LOADING_CONTRIBUTION", loadingModalContribution));
                    parameters.Add(new OracleParameter("DECISION_CODE", decisionCode));
                    parameters.AddRange(illustrationObject.GetWhereParams);
                    DB.ExecuteDML(q.ToString(), parameters.ToArray(), command);
                }
            }
        }

        /// <summary>
        /// Refreshes one rider on the illustration from the saved underwriting riders, choosing
        /// each value either from the stored row or from the passed rider object.
        /// </summary>
        public void UpdateSelectedIllustrationRiderFromUWRider(DocumentHeaderModelILAS docHeaderObject, IllustrationHeaderDataModel illustrationObject, IllustrationRiderDataModel riderObject, OracleCommand command)
        {
            DataRowCollection drc = GetSavedRiders(docHeaderObject).Rows;
            foreach (DataRow dr in drc)
            {
                // Matches by numeric benefit code; Convert.ToInt32 throws FormatException for a
                // non-numeric stored code, and without a match nothing is written.
                if (Convert.ToInt32(dr["BENEFIT_CODE"].ToString()) == riderObject.RiderCode)
                {
                    bool isMainPlan = riderObject.IsMainPlan;
                    string decisionCode = dr["DECISION_CODE"].ToString();
                    // Sum assured prefers the passed rider and falls back to the stored row when
                    // it is 0; rate and net rate prefer the stored row and fall back to the passed
                    // rider when 0. Example: rider SA 0 with stored 50000 gives 50000; stored rate
                    // 0 with rider rate 1.5 gives 1.5.
                    double SAR = riderObject.RiderSA;
                    if (SAR == 0)
                        SAR = dr["SUM_ASSURED"].ToString().ToDouble();
                    double rate = dr["RIDER_RATE"].ToString().ToDouble();
                    if (rate == 0)
                        rate = riderObject.RiderRate;
                    double NetRate = dr["RIDER_NET_RATE"].ToString().ToDouble();
                    if (NetRate == 0)
                        NetRate = riderObject.RiderNetRate;


                    double loadingAnnualContribution = 0;
                    double loadingModalContribution = 0;
                    // Loading amounts are copied only for riders valid for loading; any other
                    // rider gets 0 written for both amounts.
                    if (riderObject.IsValidForLoading)
                    {
                        loadingAnnualContribution = dr["LOADING_CONTRIBUTION"].ToString().ToDouble();
                        loadingModalContribution = dr["LOADING_CONTRIBUTION_MODAL"].ToString().ToDouble();
                    }


                    // Non-main riders go through IllustrationHeaderUtility.UpdateRider with the
                    // updated object; the main plan's amounts and decision go straight onto the
                    // illustration header.
                    if (!isMainPlan)
                    {
                        riderObject.TotalAnnualLoadingContribution = loadingAnnualContribution;
                        riderObject.TotalModeLoadingContribution = loadingModalContribution;
                        riderObject.RiderSA = SAR;
                        riderObject.DecisionCode = decisionCode;
                        riderObject.RiderRate = rate;
                        riderObject.RiderNetRate = NetRate;

                        IllustrationHeaderUtility.UpdateRider(illustrationObject, riderObject, command);
                    }
                    else if (isMainPlan)
                    {
                        StringBuilder q = new StringBuilder("update TK_ILLUSTRATIONHD_POS set ANNUAL_LOADING_CONTRIBUTION=:ANNUAL_LOADING_CONTRIBUTION, ")
                                              .Append("MODE_LOADING_CONTRIBUTION=:MODE_LOADING_CONTRIBUTION,DECISION_CODE=:DECISION_CODE ")
                                              .Append(DB.GetWhereFromParam(illustrationObject.GetWhereParams));

                        List<OracleParameter> parameters = new List<OracleParameter>();
                        parameters.Add(new OracleParameter("ANNUAL_LOADING_CONTRIBUTION", loadingAnnualContribution));
                        parameters.Add(new OracleParameter("MODE_LOADING_CONTRIBUTION", loadingModalContribution));
                        parameters.Add(new OracleParameter("DECISION_CODE", decisionCode));
                        parameters.AddRange(illustrationObject.GetWhereParams);
                        DB.ExecuteDML(q.ToString(), parameters.ToArray(), command);
                    }
                }
            }

        }
        /// <summary>
        /// True only when the benefit's mapping row for the org and product has MAPPING_TYPE "B";
        /// no mapping row, or any other type, gives false.
        /// </summary>
        public bool IsMainPlan(int orgId, int mainProductCode, int subProductCode, string benefitCode, OracleCommand command)
        {
            bool isMainPlan = false;
            string q = "select " + DBSyntax.NVL + "(MAPPING_TYPE,'') as MAPPING_TYPE FROM GLAS_SUB_PROD_BENEFIT_MAP_T where ORG_ID=:ORG_ID AND MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE AND BENEFIT_CODE=:BENEFIT_CODE ";

            OracleParameter[] Parameters = new OracleParameter[]
            {
                new OracleParameter("ORG_ID",orgId),
                new OracleParameter("MAIN_PRODUCT_CODE",mainProductCode),
                new OracleParameter("SUB_PRODUCT_CODE",subProductCode),
                new OracleParameter("BENEFIT_CODE",benefitCode)
            };

            DataTable data = DB.ExecuteQuery(q, Parameters, command);
            if (data.Rows.Count > 0)
            {
                if (data.Rows[0][0].ToString() == "B")
                    isMainPlan = true;
            }
            return isMainPlan;
        }

        public bool IsReverseCalculationEnabled(DocumentHeaderModelILAS model, OracleCommand command)
        {
            ProductSetupDataModel ProductInfo = ProductSetupService.GetProductInfo(model, command);
            return ProductInfo.IsReverseCalculationEnabled;
        }
        /// <summary>
        /// Stores the cover multiple and derives the modal sum covered from the modal basic
        /// contribution: 2000 times 10 gives 20000. Returns the computed amount as well as storing
        /// it.
        /// </summary>
        public double UpdateSumCovered(IllustrationHeaderDataModel model, double coverMultiple, OracleCommand command)
        {
            double sumCovered = model.BasicContributionModal * coverMultiple;

            string q = "update TK_ILLUSTRATIONHD_POS set COVER_MULTIPLE=:COVER_MULTIPLE, SUM_COVERED_MODAL=:SUM_COVERED_MODAL " + DB.GetWhereFromParam(model.GetWhereParams);
            List<OracleParameter> parameters = new List<OracleParameter>();
            parameters.Add(new OracleParameter("COVER_MULTIPLE", coverMultiple));
            parameters.Add(new OracleParameter("SUM_COVERED_MODAL", sumCovered));
            parameters.AddRange(model.GetWhereParams);
            DB.ExecuteDML(q, parameters.ToArray(), command);
            return sumCovered;
        }

        /// <summary>
        /// Finds the treaty slab whose sum-insured range contains the amount; BETWEEN includes both
        /// ends, so 100000 matches a range that ends at 100000.
        /// </summary>
        public int GetTreatySlabCodeBasedOnSumCovered(int treatyDetailCode, int orgId, double sumCovered, OracleCommand command)
        {
            string q = "select HD_CODE FROM GLAS_TREATY_REQ_MAP_T WHERE TREATY_DETAIL_CODE=:TREATY_DETAIL_CODE AND ORG_ID=:ORG_ID AND :SUM_COVERED BETWEEN SUM_INSURED_FROM AND SUM_INSURED_TO";

            OracleParameter[] Parameters = new OracleParameter[]
            {
                new OracleParameter("TREATY_DETAIL_CODE",treatyDetailCode),
                new OracleParameter("ORG_ID",orgId),
                new OracleParameter("SUM_COVERED",sumCovered)
            };

            DataTable dt = DB.ExecuteQuery(q,Parameters,command);
            // With no matching slab, Rows[0] throws IndexOutOfRangeException; with overlapping
            // slabs the first row returned is used, and no ORDER BY fixes which one that is.
            return dt.Rows[0][0].ToString().ToInt32();
        }
        /// <summary>
        /// Reopens an approved proposal: clears PROPOSAL_APPROVED_BY, changes the document decision
        /// using the pending status constant, and inserts the posted requirements, all within one
        /// transaction.
        /// </summary>
        public string ChangeDecision(PostingDataModel model)
        {
            TransactionHandler _transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody TransBody = delegate (OracleCommand command)
             {

                 // Keys are filled before the header is built from the posted parameters.
                 DocHeaderUtilityILAS.FillKeys(model);
                 //take whatever is on document header against the productcode, this property is actually for IL module naming, as it is used on Doc object
                 model.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;
                 CommonParamsDataModelForPost _TemporaryParams = model.ParamsPost;
                 DocumentHeaderModelILAS _TemporaryModel = new DocumentHeaderModelILAS { OrgId = Convert.ToInt32(_TemporaryParams.o), BranchId = Convert.ToInt32(_TemporaryParams.p2), MainProductCode = Convert.ToInt32(_TemporaryParams.p3), SubProductCode = Convert.ToInt32(_TemporaryParams.p4), InsuType = _TemporaryParams.p5, DocType = _TemporaryParams.p6, DocNo = _TemporaryParams.p7, RecordType = _TemporaryParams.p8, Year = _TemporaryParams.p9, IssueCount = _TemporaryParams.p10, EndorsementNo = _TemporaryParams.p11, ApplicationId = _TemporaryParams.p12 };
                 model.PostingDocILAS = _TemporaryModel;
                 DataTable dt = new PostingServiceILAS().GetDocData(model, command);
                 int OrgId = Convert.ToInt32(dt.Rows[0]["ORG_ID"].ToString());
                 int BranchId = Convert.ToInt32(dt.Rows[0]["BRANCH_ID"].ToString());
                 string DocRefNo = dt.Rows[0]["DOC_REFERENCE_NO"].ToString();

                 // Unlike UpdateDecision, the document type comes from model.DOC_TYPE and the
                 // converted check always runs.
                 DocumentHeaderModelILAS docHeader = DocHeaderUtilityILAS.GetDocObj(_TemporaryModel.ReferenceKey, "O", model.DOC_TYPE, command, false, true);
                 DocHeaderUtilityILAS.CheckForConverted(docHeader, command);

                 StringBuilder q = new StringBuilder("update IL_DOC_HEADER_T set PROPOSAL_APPROVED_BY=null,")
                    .Append("LAST_UPDATED_BY=:LAST_UPDATED_BY, LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ")
                    .Append(DB.GetWhereFromParam(docHeader.GetWhereParams));

                 List<OracleParameter> parameters = new List<OracleParameter>();
                 parameters.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
                 parameters.AddRange(docHeader.GetWhereParams);
                 DB.ExecuteDML(q.ToString(), parameters.ToArray(), command);


                 // The value passed as the decision is ProjectGlobalValues.DOC_STATUS_PENDING,
                 // with the remark "Status Changed After Approve".
                 DocHeaderUtilityILAS.ChangeDocDecision(docHeader, "Status Changed After Approve", ProjectGlobalValues.DOC_STATUS_PENDING, false,"",null,command,0);


                 //Insert Requirements
                 int ItemNo = 1;
                 string Notes = "";
                 Notes = "New Requirement Added due to Decision";

                 // Inserted as item 1 without AutoRequirement, so a requirement already pending on
                 // item 1 throws and the transaction body fails.
                 InsertRequirements(ItemNo,Notes,model.Requirements, docHeader, command);


             };

            _transactionHandler.ExecuteTransaction(TransBody);
            return "Status Updated Successfully";
        }

        /// <summary>
        /// Approves a proposal: validates it, applies the posted decision through ChangeDecision,
        /// sets the document status mapped to that decision, resets the revise tag and calls the
        /// approval messaging, all inside one TransactionHandler transaction.
        /// </summary>
        public string ApproveProposal(PostingDataModel model)
        {
            TransactionHandler _transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody TransBody = delegate (OracleCommand command)
            {
                DocHeaderUtilityILAS.FillKeys(model);

                //take whatever is on document header against the productcode, this property is actually for IL module naming, as it is used on Doc object
                model.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;
                CommonParamsDataModelForPost _TemporaryParams = model.ParamsPost;
                DocumentHeaderModelILAS _TemporaryModel = new DocumentHeaderModelILAS { OrgId = Convert.ToInt32(_TemporaryParams.o), BranchId = Convert.ToInt32(_TemporaryParams.p2), MainProductCode = Convert.ToInt32(_TemporaryParams.p3), SubProductCode = Convert.ToInt32(_TemporaryParams.p4), InsuType = _TemporaryParams.p5, DocType = _TemporaryParams.p6, DocNo = _TemporaryParams.p7, RecordType = _TemporaryParams.p8, Year = _TemporaryParams.p9, IssueCount = _TemporaryParams.p10, EndorsementNo = _TemporaryParams.p11, ApplicationId = _TemporaryParams.p12 };
                model.PostingDocILAS = _TemporaryModel;



                #region validations
                DocumentHeaderModelILAS docHeader = DocHeaderUtilityILAS.GetDocObj(_TemporaryModel.ReferenceKey, "O", model.DOC_TYPE, command, false, true);
                // FromApproveProposal is set before ValidateProposal receives the header.
                docHeader.FromApproveProposal = true;
                DocHeaderUtilityILAS.ValidateProposal(docHeader, command);
                #endregion

                //Change Doc decision
                ChangeDecision(model, "Decision Changed on Approve", docHeader, command);

                //Change doc Status
                int docStatus = DocHeaderUtilityILAS.GetDecisionStatus(model.ORG_ID, model.DECISION_CODE, command);
                // The status is looked up from the posted org and decision; this call passes true
                // where the other ChangeDocStatus calls in this class pass false.
                DocHeaderUtilityILAS.ChangeDocStatus(docHeader,"Status Changed on Document Approve",docStatus,null,command,true,false);

                // The illustration is read on the same command, so the reset sees the changes made
                // earlier in this transaction.
                DocHeaderUtilityILAS.ResetReviseTag(docHeader,docHeader.GetIllustration(command),command);
                // Called from inside the transaction body, after every database step of the
                // approval.
                DocMessagingService.SendProposalAprovalSMSAndEmail(docHeader, command);
            };
            _transactionHandler.ExecuteTransaction(TransBody);
            return "Proposal Approved Successfully";
        }


        /// <summary>
        /// Writes risk profile, contribution type and risk profile comments to the document header
        /// after the converted check, in one transaction.
        /// </summary>
        public string UpdateRiskProfile(PostingDataModel model)
        {
            TransactionHandler _transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody TransBody = delegate (OracleCommand command)
            {
                DocHeaderUtilityILAS.FillKeys(model);

                //take whatever is on document header against the productcode, this property is actually for IL module naming, as it is used on Doc object
                model.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;
                CommonParamsDataModelForPost _TemporaryParams = model.ParamsPost;
                DocumentHeaderModelILAS _TemporaryModel = new DocumentHeaderModelILAS { OrgId = Convert.ToInt32(_TemporaryParams.o), BranchId = Convert.ToInt32(_TemporaryParams.p2), MainProductCode = Convert.ToInt32(_TemporaryParams.p3), SubProductCode = Convert.ToInt32(_TemporaryParams.p4), InsuType = _TemporaryParams.p5, DocType = _TemporaryParams.p6, DocNo = _TemporaryParams.p7, RecordType = _TemporaryParams.p8, Year = _TemporaryParams.p9, IssueCount = _TemporaryParams.p10, EndorsementNo = _TemporaryParams.p11, ApplicationId = _TemporaryParams.p12 };
                model.PostingDocILAS = _TemporaryModel;
                DataTable dt = new PostingServiceILAS().GetDocData(model, command);
                int OrgId = Convert.ToInt32(dt.Rows[0]["ORG_ID"].ToString());
                int BranchId = Convert.ToInt32(dt.Rows[0]["BRANCH_ID"].ToString());
                string DocRefNo = dt.Rows[0]["DOC_REFERENCE_NO"].ToString();

                DocumentHeaderModelILAS docHeader = DocHeaderUtilityILAS.GetDocObj(_TemporaryModel.ReferenceKey, "O", model.DOC_TYPE, command, false, true);

                DocHeaderUtilityILAS.CheckForConverted(docHeader, command);
                StringBuilder q = new StringBuilder("update IL_DOC_HEADER_T set RISK_PROFILE=:RISK_PROFILE, ")
                    .Append("CONTRIBUTION_TYPE=:CONTRIBUTION_TYPE, ")
                    .Append("RISK_PROFILE_COMMENTS=:RISK_PROFILE_COMMENTS,")
                    .Append("LAST_UPDATED_BY=:LAST_UPDATED_BY, LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + "  ")
                    .Append(DB.GetWhereFromParam(docHeader.GetWhereParams));

                List<OracleParameter> parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("RISK_PROFILE", model.RiskProfile));
                parameters.Add(new OracleParameter("CONTRIBUTION_TYPE", model.ContributionType));
                parameters.Add(new OracleParameter("RISK_PROFILE_COMMENTS", model.RiskProfileComments));
                parameters.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
                parameters.AddRange(docHeader.GetWhereParams);
                DB.ExecuteDML(q.ToString(), parameters.ToArray(), command);

            };
            _transactionHandler.ExecuteTransaction(TransBody);
            return "Risk Profile Updated Successfully";

        }


        /// <summary>
        /// Same shape as UpdateRiskProfile but writes only CUSTOMER_PROFILE_COMMENTS and the
        /// last-update columns.
        /// </summary>
        public string UpdateCustomerProfileComments(PostingDataModel model)
        {
            TransactionHandler _transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody TransBody = delegate (OracleCommand command)
             {
                 DocHeaderUtilityILAS.FillKeys(model);

                 //take whatever is on document header against the productcode, this property is actually for IL module naming, as it is used on Doc object
                 model.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;
                 CommonParamsDataModelForPost _TemporaryParams = model.ParamsPost;
                 DocumentHeaderModelILAS _TemporaryModel = new DocumentHeaderModelILAS { OrgId = Convert.ToInt32(_TemporaryParams.o), BranchId = Convert.ToInt32(_TemporaryParams.p2), MainProductCode = Convert.ToInt32(_TemporaryParams.p3), SubProductCode = Convert.ToInt32(_TemporaryParams.p4), InsuType = _TemporaryParams.p5, DocType = _TemporaryParams.p6, DocNo = _TemporaryParams.p7, RecordType = _TemporaryParams.p8, Year = _TemporaryParams.p9, IssueCount = _TemporaryParams.p10, EndorsementNo = _TemporaryParams.p11, ApplicationId = _TemporaryParams.p12 };
                 model.PostingDocILAS = _TemporaryModel;
                 DataTable dt = new PostingServiceILAS().GetDocData(model, command);
                 int OrgId = Convert.ToInt32(dt.Rows[0]["ORG_ID"].ToString());
                 int BranchId = Convert.ToInt32(dt.Rows[0]["BRANCH_ID"].ToString());
                 string DocRefNo = dt.Rows[0]["DOC_REFERENCE_NO"].ToString();

                 DocumentHeaderModelILAS docHeader = DocHeaderUtilityILAS.GetDocObj(_TemporaryModel.ReferenceKey, "O", model.DOC_TYPE, command, false, true);

                 DocHeaderUtilityILAS.CheckForConverted(docHeader, command);

                 StringBuilder q = new StringBuilder("update IL_DOC_HEADER_T set CUSTOMER_PROFILE_COMMENTS=:CUSTOMER_PROFILE_COMMENTS,")
                    .Append("LAST_UPDATED_BY=:LAST_UPDATED_BY, LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + "  ")
                    .Append(DB.GetWhereFromParam(docHeader.GetWhereParams));

                 List<OracleParameter> parameters = new List<OracleParameter>();
                 parameters.Add(new OracleParameter("CUSTOMER_PROFILE_COMMENTS", model.CustomerProfileComments));
                 parameters.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
                 parameters.AddRange(docHeader.GetWhereParams);
                 DB.ExecuteDML(q.ToString(), parameters.ToArray(), command);

             };
            _transactionHandler.ExecuteTransaction(TransBody);
            return "Comments Updated Successfully";
        }

        /// <summary>
        /// Sets the document to the requirement status when any requirement row is still open,
        /// otherwise to pending. A row is open unless its status is C, N or W, and a null status is
        /// read as 'Y', so it counts as open. Example: statuses P and C give the requirement
        /// status; C and W give pending.
        /// </summary>
        public void UpdateDocStatus(DocumentHeaderModelILAS doc, string Remarks, OracleCommand command)
        {
            DocHeaderUtilityILAS.CheckForConverted(doc, command);
            int DocStatus = ProjectGlobalValues.DOC_STATUS_PENDING;

            string q = new StringBuilder("select 'y' from IL_DOC_MED_DTL_T ").Append(DB.GetWhereFromParam(doc.GetWhereParams)).Append(" and " + DBSyntax.NVL + "(UW_STATUS,'Y') not in ('C','N','W') ").ToString();
            DataTable data = DB.ExecuteQuery(q, doc.GetWhereParams, command);
            if (data.Rows.Count > 0)
                DocStatus = ProjectGlobalValues.DOC_STATUS_REQUIREMENT;
            DocHeaderUtilityILAS.ChangeDocStatus(doc, Remarks,DocStatus,null, command,false,false);

        }

        /// <summary>
        /// True for N, C and W, the same three statuses UpdateDocStatus treats as closed; the check
        /// is case-sensitive and null gives false.
        /// </summary>
        public bool IsStatusCompletedOrWaived(string status)
        {
            if (status == "N" || status == "C" || status == "W")
                return true;
            return false;
        }

        /// <summary>
        /// Writes the parent requirement's status, stamping COMPLETION_DATE with the server time
        /// for N and clearing it for any other status, then re-derives the document status.
        /// </summary>
        public void UpdateParentStatus(UnderwritingMedicalRequirementsDataModel model, OracleCommand command)
        {
            List<OracleParameter> UpdateParams = new List<OracleParameter>();
            UpdateParams.Add(new OracleParameter("UW_STATUS", model.Status));
            UpdateParams.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
            UpdateParams.Add(new OracleParameter("LAST_UPDATE_DATE", System.DateTime.Now));
            if (model.Status == "N")
                UpdateParams.Add(new OracleParameter("COMPLETION_DATE", System.DateTime.Now));
            else
                UpdateParams.Add(new OracleParameter("COMPLETION_DATE", System.DBNull.Value));
            // The parent row is found by its SERIAL_NO, which must equal the requirement number
            // its detail rows carry.
            List<OracleParameter> WhereParams = model.HeaderILAS.GetWhereParams.ToList();
            WhereParams.Add(new OracleParameter("ITEM_NO", model.ItemNo));
            WhereParams.Add(new OracleParameter("UW_CODE", model.Code));
            WhereParams.Add(new OracleParameter("SERIAL_NO", model.REQUIREMENT_NUMBER));

            DB.UpdateRecord("IL_DOC_MED_DTL_T", UpdateParams.ToArray(), WhereParams.ToArray(), command);
            UpdateDocStatus(model.HeaderILAS, "Status Changed from Requirement", command);

        }

        /// <summary>
        /// Transactional wrapper that runs the converted check before the status update.
        /// </summary>
        public void UpdateParentStatus(UnderwritingMedicalRequirementsDataModel model)
        {
            TransactionHandler _transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody TransBody = delegate (OracleCommand command)
             {
                 DocHeaderUtilityILAS.CheckForConverted(model.HeaderILAS, command);
                 UpdateParentStatus(model, command);
             };

            _transactionHandler.ExecuteTransaction(TransBody);

        }

        /// <summary>
        /// True when any detail row of this requirement is still open: a null status, or one other
        /// than N, C or W. With no detail rows it returns false.
        /// </summary>
        public bool IsPendingRequirementExists(UnderwritingMedicalRequirementsDataModel model, OracleCommand command)
        {
            bool result = false;
            StringBuilder q = new StringBuilder("select UW_STATUS from IL_DOC_MED_DTL_CHLD_T ");
            q.Append(DB.GetWhereFromParam(model.HeaderILAS.GetWhereParams));
            q.Append(" ANd ITEM_NO= :ITEM_NO");
            q.Append(" ANd UW_CODE= :UW_CODE");
            q.Append(" AND REQUIREMENT_NUMBER =:REQUIREMENT_NUMBER");
            List<OracleParameter> parameters = model.HeaderILAS.GetWhereParams.ToList();
            parameters.Add(new OracleParameter("ITEM_NO", model.ItemNo));
            parameters.Add(new OracleParameter("UW_CODE", model.Code));
            parameters.Add(new OracleParameter("REQUIREMENT_NUMBER", model.REQUIREMENT_NUMBER));
            DataTable res = DB.ExecuteQuery(q.ToString(), parameters.ToArray(), command);
            foreach (DataRow drt in res.Rows)
            {
                if (drt["UW_STATUS"] != DBNull.Value)
                {
                    if (!IsStatusCompletedOrWaived(drt["UW_STATUS"].ToString()))
                        result = true;
                }
                else
                    result = true;
            }
            return result;
        }

        /// <summary>
        /// Saves one detail row's status and dates, writes a history entry, and then sets the
        /// parent to 'Y' while any detail row stays open or to 'N' once all are closed, which also
        /// stamps the parent's COMPLETION_DATE and recomputes the document status.
        /// </summary>
        public void UpdateUnerWritingStatus(UnderwritingMedicalRequirementsDataModel model)
        {
            TransactionHandler _transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody TransBody = delegate (OracleCommand command)
             {

                 DocHeaderUtilityILAS.CheckForConverted(model.HeaderILAS, command);

                 List<OracleParameter> UpdateParams = new List<OracleParameter>();
                 UpdateParams.Add(new OracleParameter("REMARKS", model.Remarks));
                 UpdateParams.Add(new OracleParameter("UW_STATUS", model.Status));
                 UpdateParams.Add(new OracleParameter("IS_LAST_UPDATE_BY_AGENT", model.IS_LAST_UPDATE_BY_AGENT));

                 // File path and the three dates are included only when non-empty; the dates are
                 // parsed with the "dd/MM/yyyy" pattern, so the day comes before the month.
                 if (!string.IsNullOrEmpty(model.FilePath))
                 {
                     UpdateParams.Add(new OracleParameter("FILE_ATTACHED", model.FilePath));
                 }

                 if (!string.IsNullOrEmpty(model.TEST_DATE))
                 {
                     UpdateParams.Add(new OracleParameter("TEST_DATE", ConversionExtensions.ToDateTime(model.TEST_DATE, "dd/MM/yyyy")));
                 }
                 if (!string.IsNullOrEmpty(model.RECIEVED_DATE))
                 {
                     UpdateParams.Add(new OracleParameter("RECIEVED_DATE", ConversionExtensions.ToDateTime(model.RECIEVED_DATE, "dd/MM/yyyy")));
                 }
                 if (!string.IsNullOrEmpty(model.COMPLETE_DATE))
                 {
                     UpdateParams.Add(new OracleParameter("COMPLETE_DATE", ConversionExtensions.ToDateTime(model.COMPLETE_DATE, "dd/MM/yyyy")));
                 }

                 List<OracleParameter> WhereParams = model.HeaderILAS.GetWhereParams.ToList();
                 WhereParams.Add(new OracleParameter("ITEM_NO", model.ItemNo));
                 WhereParams.Add(new OracleParameter("UW_CODE", model.Code));
                 // The detail row is keyed by item, code, detail code, requirement number and its
                 // own serial.
                 WhereParams.Add(new OracleParameter("UW_DTL_CODE", model.DetailCode));
                 WhereParams.Add(new OracleParameter("REQUIREMENT_NUMBER", model.REQUIREMENT_NUMBER));
                 WhereParams.Add(new OracleParameter("SERIAL_NO", model.SERIAL_NO));

                 DB.UpdateRecord("IL_DOC_MED_DTL_CHLD_T", UpdateParams.ToArray(), WhereParams.ToArray(), command);
                 // Status 'S' calls the requirement-submitted messaging before the history and
                 // parent updates.
                 if(model.Status == "S")
                 {
                     DocMessagingService.SendProposalRequirementSubmitSMSAndEmail(model.HeaderILAS, command);
                 }
                 // History is written after the update, so it copies the values just saved.
                 InsertRequirementHistory(model, "Detail Status Updated", command);
                 // The parent's status depends on every detail row, including the one just
                 // updated, so one closed detail cannot close a requirement whose other details
                 // are still open.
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

            _transactionHandler.ExecuteTransaction(TransBody);
        }

        /// <summary>
        /// Adds or edits one requirement chosen on the screen. A new requirement gets the next
        /// parent serial, its detail rows and history; an edit changes only notes and, when
        /// non-zero, the service provider, then writes history. The document status is recomputed
        /// either way.
        /// </summary>
        public void InsertUWRequirment(UnderwritingMedicalRequirementsDataModel model)
        {
            TransactionHandler _transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody TransBody = delegate (OracleCommand command)
             {
                 DocHeaderUtilityILAS.CheckForConverted(model.HeaderILAS, command);
                 StringBuilder q = new StringBuilder("");
                 string RKeyForInsert = DocHeaderUtilityILAS.GetReferenceKey(model.HeaderILAS);
                 // The reload below replaces model.HeaderILAS, so every statement after it uses
                 // the reloaded keys rather than those posted by the screen.
                 DocumentHeaderModelILAS obj = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(RKeyForInsert);
                 //for getting the most upto date app id,recordtype..
                 //some intertwined levels of conversion, records get converted at document levels, so app id does not reflect UW
                 model.HeaderILAS = DocHeaderUtilityILAS.GetDocObj(obj.ReferenceKey, obj.RecordType, obj.DocType, command, false, true);
                 string PKColsForInsert = DocHeaderUtilityILAS.GetPKColsForInsert();
                 string PKValsForInsert = DocHeaderUtilityILAS.GetPKValsForInsert(model.HeaderILAS);


                 if (model.is_update == false)
                 {
                     // Same document-wide serial as InsertRequirements: the next value after the
                     // current maximum, 1 for the first requirement.
                     q = new StringBuilder("select " + DBSyntax.NVL + "(max(SERIAL_NO),0)+1 from IL_DOC_MED_DTL_T ").Append(DB.GetWhereFromParam(model.HeaderILAS.GetWhereParams));
                     int REQUIREMENT_NUMBER = Convert.ToInt32(DB.ExecuteQuery(q.ToString(), model.HeaderILAS.GetWhereParams, command).Rows[0][0].ToString());
                     model.REQUIREMENT_NUMBER = REQUIREMENT_NUMBER.ToString()??"";

                     List<OracleParameter> Insert_Params = model.HeaderILAS.GetWhereParams.ToList();
                     Insert_Params.Add(new OracleParameter("ITEM_NO", model.ItemNo));
                     Insert_Params.Add(new OracleParameter("UW_CODE", model.Code));
                     Insert_Params.Add(new OracleParameter("SERIAL_NO", REQUIREMENT_NUMBER));
                     Insert_Params.Add(new OracleParameter("UW_STATUS", "P"));
                     Insert_Params.Add(new OracleParameter("REQ_TYPE_CODE", model.RequirementType));
                     Insert_Params.Add(new OracleParameter("REQUIREMENT_NOTES", model.RequirementNotes));
                     Insert_Params.Add(new OracleParameter("SERVICE_PROVIDER", model.ServiceProvider));
                     Insert_Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                     Insert_Params.Add(new OracleParameter("CREATION_DATE", GetSysdateObject(command)));

                     DB.InsertRecord("IL_DOC_MED_DTL_T", Insert_Params.ToArray(), command);

                 }
                 else
                 {
                     List<OracleParameter> Update_Params = new List<OracleParameter>();
                     Update_Params.Add(new OracleParameter("REQUIREMENT_NOTES", model.RequirementNotes));
                     // A service provider of 0 is left out of the update.
                     if(model.ServiceProvider != 0)
                        Update_Params.Add(new OracleParameter("SERVICE_PROVIDER", model.ServiceProvider));
                     List<OracleParameter> Where_Param = model.HeaderILAS.GetWhereParams.ToList();
                     Where_Param.Add(new OracleParameter("ITEM_NO", model.ItemNo));
                     Where_Param.Add(new OracleParameter("UW_CODE", model.Code));
                     Where_Param.Add(new OracleParameter("SERIAL_NO", model.SERIAL_NO));
                     DB.UpdateRecord("IL_DOC_MED_DTL_T", Update_Params.ToArray(), Where_Param.ToArray(), command);

                 }
                 if (model.is_update == true)
                 {
                     // For edits the requirement number is taken from SERIAL_NO, so the history
                     // copies this requirement's detail rows.
                     model.REQUIREMENT_NUMBER = model.SERIAL_NO;
                     InsertRequirementHistory(model, "Requirement Updated", command);

                 }
                 else
                 {
                     // New requirements get their detail rows first; the history call after it
                     // runs with the Code, DetailCode and SERIAL_NO that InsertChildRecords last
                     // set, which narrows it to the last detail row added.
                     InsertChildRecords(model, command);
                     InsertRequirementHistory(model, "New Requirement Added", command);
                 }
                 UpdateDocStatus(model.HeaderILAS, "Status Changed from New Requirement", command);
             };
            _transactionHandler.ExecuteTransaction(TransBody);
        }
        /// <summary>
        /// Marks every not-yet-posted requirement row of the document as posted by the current user
        /// at the database date, then calls the requirement-posted messaging.
        /// </summary>
        public void PostUWRequirment(PostingDataModel model)
        {
            TransactionHandler _transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody TransBody = delegate (OracleCommand command)
            {
                DocHeaderUtilityILAS.FillKeys(model);

                //take whatever is on document header against the productcode, this property is actually for IL module naming, as it is used on Doc object
                model.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;
                CommonParamsDataModelForPost _TemporaryParams = model.ParamsPost;
                DocumentHeaderModelILAS _TemporaryModel = new DocumentHeaderModelILAS { OrgId = Convert.ToInt32(_TemporaryParams.o), BranchId = Convert.ToInt32(_TemporaryParams.p2), MainProductCode = Convert.ToInt32(_TemporaryParams.p3), SubProductCode = Convert.ToInt32(_TemporaryParams.p4), InsuType = _TemporaryParams.p5, DocType = _TemporaryParams.p6, DocNo = _TemporaryParams.p7, RecordType = _TemporaryParams.p8, Year = _TemporaryParams.p9, IssueCount = _TemporaryParams.p10, EndorsementNo = _TemporaryParams.p11, ApplicationId = _TemporaryParams.p12 };
                model.PostingDocILAS = _TemporaryModel;
                StringBuilder q = new StringBuilder("");
                q = new StringBuilder("Update IL_DOC_MED_DTL_T set  ");
                q.Append(" POSTING_FLAG='").Append("Y").Append("' ");
                q.Append(" ,POST_BY=:POST_BY ");
                q.Append(" ,POST_DATE=" + DBSyntax.GetSysdateSyntax() + "  ");
                // Only rows whose flag is null or 'N' change, so rows already posted keep their
                // original POST_BY and POST_DATE.
                q.Append(DB.GetWhereFromParam(model.PostingDocILAS.GetWhereParams)).Append(" AND " + DBSyntax.NVL + "(POSTING_FLAG,'N') ='N' ");
                List<OracleParameter> parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("POST_BY", UserGlobals.GetUserName()));
                parameters.AddRange(model.PostingDocILAS.GetWhereParams);
                DB.ExecuteDML(q.ToString(), parameters.ToArray(), command);

                DocMessagingService.SendProposalRequirementPostSMSAndEmail(_TemporaryModel, command);
            };
            _transactionHandler.ExecuteTransaction(TransBody);


        }
        /// <summary>
        /// Removes one requirement with its history and detail rows; model.SERIAL_NO is the parent
        /// serial and is matched against REQUIREMENT_NUMBER in the history and detail tables.
        /// </summary>
        public void DeleteUWRequirment(UnderwritingMedicalRequirementsDataModel model)
        {
            TransactionHandler _transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody TransBody = delegate (OracleCommand command)
            {
                StringBuilder q = new StringBuilder("");
                DocumentHeaderModelILAS docHeader = model.HeaderILAS;

                string PKColsForInsert = DocHeaderUtilityILAS.GetPKColsForInsert();
                string PKValsForInsert = DocHeaderUtilityILAS.GetPKValsForInsert(docHeader);

                // History and details are deleted before the parent row, all on one command; the
                // document status is then recomputed from whatever requirements remain.
                q = new StringBuilder("DELETE FROM IL_DOC_MED_DTL_HIST_T ");
                q.Append(DB.GetWhereFromParam(model.HeaderILAS.GetWhereParams));
                q.Append(" and REQUIREMENT_NUMBER=:REQUIREMENT_NUMBER ");
                List<OracleParameter> deleteParams = model.HeaderILAS.GetWhereParams.ToList();
                deleteParams.Add(new OracleParameter("REQUIREMENT_NUMBER", model.SERIAL_NO));
                DB.ExecuteDML(q.ToString(), deleteParams.ToArray(), command);

                q = new StringBuilder("DELETE FROM IL_DOC_MED_DTL_CHLD_T ");
                q.Append(DB.GetWhereFromParam(model.HeaderILAS.GetWhereParams));
                q.Append(" and REQUIREMENT_NUMBER=:REQUIREMENT_NUMBER ");
                deleteParams = model.HeaderILAS.GetWhereParams.ToList();
                deleteParams.Add(new OracleParameter("REQUIREMENT_NUMBER", model.SERIAL_NO));
                DB.ExecuteDML(q.ToString(), deleteParams.ToArray(), command);

                q = new StringBuilder("DELETE FROM IL_DOC_MED_DTL_T ");
                q.Append(DB.GetWhereFromParam(model.HeaderILAS.GetWhereParams));
                q.Append(" and SERIAL_NO=:SERIAL_NO ");
                deleteParams = model.HeaderILAS.GetWhereParams.ToList();
                deleteParams.Add(new OracleParameter("SERIAL_NO", model.SERIAL_NO));
                DB.ExecuteDML(q.ToString(), deleteParams.ToArray(), command);

                UpdateDocStatus(model.HeaderILAS, "Status Changed From Requirement", command);
            };

            _transactionHandler.ExecuteTransaction(TransBody);
        }



        /// <summary>
        /// Copies matching detail rows into the history table, one history row per detail row, each
        /// tagged with HistoryRemarks and numbered from the next free history serial.
        /// </summary>
        public void InsertRequirementHistory(UnderwritingMedicalRequirementsDataModel model, string HistoryRemarks, OracleCommand command)
        {
            // History serials are document-wide: with a current maximum of 9 and three matching
            // detail rows, the new rows get 10, 11 and 12.
            StringBuilder q = new StringBuilder("select " + DBSyntax.NVL + "(max(SERIAL_NO),0)+1 from IL_DOC_MED_DTL_HIST_T ").Append(DB.GetWhereFromParam(model.HeaderILAS.GetWhereParams));
            int REQUIREMENT_SERIAL = Convert.ToInt32(DB.ExecuteQuery(q.ToString(), model.HeaderILAS.GetWhereParams, command).Rows[0][0].ToString());

            string PKColsForInsert = DocHeaderUtilityILAS.GetPKColsForInsert();
            string PKValsForInsert = DocHeaderUtilityILAS.GetPKValsForInsert(model.HeaderILAS);
            // Dates are read as text in the DD_MM_YYYY format and parsed back below with
            // "dd/MM/yyyy", so those two formats must agree.
            q = new StringBuilder("select SERIAL_NO,REQUIREMENT_NUMBER,ITEM_NO, UW_CODE, UW_DTL_CODE, UW_STATUS,REMARKS," + DBSyntax.NVL + "(FILE_ATTACHED,'') FILE_ATTACHED");
            q.Append(", to_char(TEST_DATE,'" + DateFormats.DD_MM_YYYY + "') TEST_DATE");
            q.Append(", to_char(RECIEVED_DATE,'" + DateFormats.DD_MM_YYYY + "') RECIEVED_DATE");
            q.Append(", to_char(COMPLETE_DATE,'" + DateFormats.DD_MM_YYYY + "') COMPLETE_DATE");
            q.Append(" from IL_DOC_MED_DTL_CHLD_T ");
            q.Append(DB.GetWhereFromParam(model.HeaderILAS.GetWhereParams));
            List<OracleParameter> selectParams = model.HeaderILAS.GetWhereParams.ToList();
            q.Append(" ANd ITEM_NO= :ITEM_NO");
            selectParams.Add(new OracleParameter("ITEM_NO", model.ItemNo));
            q.Append(" ANd UW_CODE= :UW_CODE");
            selectParams.Add(new OracleParameter("UW_CODE", model.Code));
            // Each optional filter is added only when set; an empty requirement number or serial
            // widens the copy to every detail row of the item and code.
            if (!string.IsNullOrEmpty(model.DetailCode))
            {
                q.Append(" AND UW_DTL_CODE =:UW_DTL_CODE");
                selectParams.Add(new OracleParameter("UW_DTL_CODE", model.DetailCode));
            }
            if (!string.IsNullOrEmpty(model.REQUIREMENT_NUMBER))
            {
                q.Append(" AND REQUIREMENT_NUMBER =:REQUIREMENT_NUMBER");
                selectParams.Add(new OracleParameter("REQUIREMENT_NUMBER", model.REQUIREMENT_NUMBER));
            }
            if (!string.IsNullOrEmpty(model.SERIAL_NO))
            {
                q.Append(" AND SERIAL_NO =:SERIAL_NO");
                selectParams.Add(new OracleParameter("SERIAL_NO", model.SERIAL_NO));
            }

            DataTable data = DB.ExecuteQuery(q.ToString(), selectParams.ToArray(), command);

            List<OracleParameter> Insert_Params = new List<OracleParameter>();
            // No matching detail rows means no history rows are written.
            foreach (DataRow drt in data.Rows)
            {
                // The parameter list is rebuilt for each row from the header keys.
                Insert_Params = model.HeaderILAS.GetWhereParams.ToList();
                Insert_Params.Add(new OracleParameter("SERIAL_NO", REQUIREMENT_SERIAL));
                Insert_Params.Add(new OracleParameter("REQUIREMENT_NUMBER", drt["REQUIREMENT_NUMBER"].ToString()));
                Insert_Params.Add(new OracleParameter("FILE_ATTACHED", drt["FILE_ATTACHED"].ToString()));
                Insert_Params.Add(new OracleParameter("REMARKS", drt["REMARKS"].ToString()));
                Insert_Params.Add(new OracleParameter("ITEM_NO", drt["ITEM_NO"].ToString()));
                Insert_Params.Add(new OracleParameter("UW_CODE", drt["UW_CODE"].ToString()));
                Insert_Params.Add(new OracleParameter("UW_DTL_CODE", drt["UW_DTL_CODE"].ToString()));
                Insert_Params.Add(new OracleParameter("UW_STATUS", drt["UW_STATUS"].ToString()));
                Insert_Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Insert_Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                Insert_Params.Add(new OracleParameter("HISTORY_REMARKS", HistoryRemarks));
                // The detail row's own serial is kept in UW_DETAIL_SRNO, while SERIAL_NO holds the
                // history serial.
                Insert_Params.Add(new OracleParameter("UW_DETAIL_SRNO", drt["SERIAL_NO"].ToString()));
                // A date is bound only when the detail row has one; a null date is left out of the
                // insert.
                if (drt["TEST_DATE"] != DBNull.Value)
                    Insert_Params.Add(new OracleParameter("TEST_DATE", ConversionExtensions.ToDateTime(drt["TEST_DATE"].ToString(), "dd/MM/yyyy")));
                if (drt["RECIEVED_DATE"] != DBNull.Value)
                    Insert_Params.Add(new OracleParameter("RECIEVED_DATE", ConversionExtensions.ToDateTime(drt["RECIEVED_DATE"].ToString(), "dd/MM/yyyy")));
                if (drt["COMPLETE_DATE"] != DBNull.Value)
                    Insert_Params.Add(new OracleParameter("COMPLETE_DATE", ConversionExtensions.ToDateTime(drt["COMPLETE_DATE"].ToString(), "dd/MM/yyyy")));

                DB.InsertRecord("IL_DOC_MED_DTL_HIST_T", Insert_Params.ToArray(), command);
                REQUIREMENT_SERIAL++;
            }
        }
        /// <summary>
        /// Creates a pending detail row for every active setup detail of the requirement code and
        /// writes a history entry for each new detail.
        /// </summary>
        public void InsertChildRecords(UnderwritingMedicalRequirementsDataModel model, OracleCommand command)
        {
            DocHeaderUtilityILAS.CheckForConverted(model.HeaderILAS, command);
            // Setup details are matched by org and code only, so a code with no active details
            // creates nothing.
            string q = "select * from GLAS_UNDWT_REQ_DTL_SETUP_T ";
            q = q + " where ORG_ID= :ORG_ID";
            q = q + " AND REQ_CODE =:REQ_CODE";
            q = q + " AND ACTIVE='Y' ";
            DocumentHeaderModelILAS doc = model.HeaderILAS;

            OracleParameter[] setupParams = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", doc.OrgId),
                new OracleParameter("REQ_CODE", model.Code)
            };

            DataTable t = new DataTable();
            t = DB.ExecuteQuery(q, setupParams, command);
            for (int i = 0; i < t.Rows.Count; i++)
            {
                DataRow dr = t.Rows[i];
                // Detail serials restart per item, code and requirement number: the first detail
                // gets 1, the next 2.
                string serialQuery = "select " + DBSyntax.NVL + "(max(SERIAL_NO),0)+1 from IL_DOC_MED_DTL_CHLD_T " + DB.GetWhereFromParam(model.HeaderILAS.GetWhereParams);
                serialQuery = serialQuery + " and ITEM_NO=:ITEM_NO ";
                serialQuery = serialQuery + " and UW_CODE=:UW_CODE ";
                serialQuery = serialQuery + " and REQUIREMENT_NUMBER=:REQUIREMENT_NUMBER ";
                List<OracleParameter> serialParams = model.HeaderILAS.GetWhereParams.ToList();
                serialParams.Add(new OracleParameter("ITEM_NO", model.ItemNo));
                serialParams.Add(new OracleParameter("UW_CODE", dr["REQ_CODE"].ToString()));
                serialParams.Add(new OracleParameter("REQUIREMENT_NUMBER", model.REQUIREMENT_NUMBER));
                int SerialNo = Convert.ToInt32(DB.ExecuteQuery(serialQuery, serialParams.ToArray(), command).Rows[0][0].ToString());

                List<OracleParameter> insertParams = model.HeaderILAS.GetWhereParams.ToList();
                insertParams.Add(new OracleParameter("REQUIREMENT_NUMBER", model.REQUIREMENT_NUMBER));
                insertParams.Add(new OracleParameter("SERIAL_NO", SerialNo));
                insertParams.Add(new OracleParameter("ITEM_NO", model.ItemNo));
                insertParams.Add(new OracleParameter("UW_CODE", dr["REQ_CODE"].ToString()));
                insertParams.Add(new OracleParameter("UW_DTL_CODE", dr["REQ_DTL_CODE"].ToString()));
                insertParams.Add(new OracleParameter("UW_STATUS", "P"));
                insertParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                insertParams.Add(new OracleParameter("CREATION_DATE", GetSysdateObject(command)));
                DB.InsertRecord("IL_DOC_MED_DTL_CHLD_T", insertParams.ToArray(), command);
                // The model is pointed at the detail just inserted so the history call copies only
                // that row; after the loop these fields keep the last detail's values.
                model.Code = dr["REQ_CODE"].ToString();
                model.DetailCode = dr["REQ_DTL_CODE"].ToString();
                model.SERIAL_NO = SerialNo.ToString();

                //We send SerialNo as request details serial no here - SERIAL_NO used in SP so no need to change any sp code
                InsertRequirementHistory(model, "Added Requirement Details", command);


            }
        }
        /// <summary>
        /// Transactional wrapper for callers that have no command.
        /// </summary>
        public void InsertChildRecords(UnderwritingMedicalRequirementsDataModel model)
        {
            TransactionHandler _transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody TransBody = delegate (OracleCommand command)
           {
              InsertChildRecords(model, command);
           };
            _transactionHandler.ExecuteTransaction(TransBody);
        }
        /// <summary>
        /// Looks up the occupation description by code alone, with no org filter; returns an empty
        /// string when the code is unknown. Runs without a command.
        /// </summary>
        public string GetOccupationDesc(string OccupationCode)
        {
            string q;
            q = "select OCCUPATION_DESC from GLAS_OCCUPATION_SETUP_T where OCCUPATION_CODE=:OCCUPATION_CODE ";
            DataTable data = DB.ExecuteQuery(q, new OracleParameter[] { new OracleParameter("OCCUPATION_CODE", OccupationCode) });
            if (data.Rows.Count > 0)
                return data.Rows[0][0].ToString();
            else
                return "";
        }
        /// <summary>
        /// Overload that passes a null command to the full version.
        /// </summary>
        public CustomerProfileDataModel GetCustomerProfiles(DocumentHeaderModelILAS doc)
        { 
            return GetCustomerProfiles(doc, null);
        }
        /// <summary>
        /// Lists the document's requirement rows for one item with status text, setup description
        /// and service provider, ordered by DISPLAY_ORDER; no command is passed.
        /// </summary>
        public DataTable GetSavedMedicalRequirementsHeader(string ReferenceKey, int ItemNo, string PostingFlag=null)
        {
            DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(ReferenceKey);
            StringBuilder q = new StringBuilder();
            q.Append(" SELECT a.BRANCH_ID, a.ITEM_NO, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE ");
            q.Append(", TO_CHAR(COMPLETION_DATE, 'dd-Mon-YY') COMPLETION_DATE ");
            q.Append(", a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO ");
            q.Append(", a.APPLICATION_ID, a.ITEM_NO, a.ORG_ID, b.ACTIVE, b.DESCRIPTION, a.UW_CODE, a.REQ_TYPE_CODE ");
            q.Append(", a.UW_STATUS, a.SERIAL_NO ");
            // Maps status codes to labels: 'P' and 'Y' both read as pending, 'N' and 'C' both as
            // completed, and an unknown code gives an empty label.
            q.Append(", CASE a.UW_STATUS ");
            q.Append("WHEN 'PC' THEN 'Patially Completed' ");
            q.Append("WHEN 'W' THEN 'Waive' ");
            q.Append("WHEN 'P' THEN 'Pending' ");
            q.Append("WHEN 'Y' THEN 'Pending' ");
            q.Append("when 'N' then 'Completed' ");
            q.Append("when 'S' then 'Submitted' ");
            q.Append("when 'C' then 'Completed' else '' end SATUSDESC  ");
            q.Append(" ,c.SP_CODE as SERVICE_PROVIDER, c.SP_DESC as SERVICE_PROVIDER_DESC, a.REQUIREMENT_NOTES,NVL(a.POSTING_FLAG,'N') POSTING_FLAG ");
            q.Append(" from IL_DOC_MED_DTL_T a  ");
            // The provider join compares the stored provider with the provider code converted to
            // text and is an outer join, so rows without a provider keep empty provider columns.
            q.Append(" left outer join GLAS_SERVICE_PROVIDER_T c on (a.ORG_ID=c.ORG_ID and a.SERVICE_PROVIDER = to_char(c.SP_CODE)) ");
            // The setup table is joined through the where clause, so a requirement row without a
            // setup row for its code is not listed.
            q.Append(" , GLAS_UNDWT_REQ_SETUP_T b");
            q.Append(" ").Append(DB.GetWhereFromParamWithAlias(docObj.GetWhereParams, "a")).Append("");
            q.Append(" and a.ORG_ID = b.ORG_ID and a.UW_CODE = b.REQ_CODE ");
            q.Append(" and a.ITEM_NO=:ITEM_NO ");
            // With PostingFlag "Y" only rows whose flag is set are listed, including a flag of
            // 'N'; any other value lists every row.
            if (!string.IsNullOrEmpty(PostingFlag) && PostingFlag == "Y")
                q.Append(" AND POSTING_FLAG IS NOT NULL ");
            q.Append(" order by a.DISPLAY_ORDER");

            List<OracleParameter> parameters = docObj.GetWhereParams.ToList();
            parameters.Add(new OracleParameter("ITEM_NO", ItemNo.ToString()));
            DataTable data = DB.ExecuteQuery(q.ToString(), parameters.ToArray());

            return data;
        }

        /// <summary>
        /// Lists the detail rows of one requirement code on an item, with status text and the setup
        /// description and attachment setting; no command is passed.
        /// </summary>
        public DataTable GetSavedMedicalRequirementsDetail(string ReferenceKey, int ItemNo, int UWCode, int RequirementNumber)
        {
            DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(ReferenceKey);
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT DISTINCT a.BRANCH_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO ");
            sb.Append(", a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID, a.ITEM_NO, a.ORG_ID, a.SERIAL_NO, a.REQUIREMENT_NUMBER, a.IS_LAST_UPDATE_BY_AGENT ");
            sb.Append(", a.UW_CODE, a.UW_STATUS ");
            sb.Append(", CASE a.UW_STATUS ");
            sb.Append("WHEN 'PC' THEN 'Partially Completed' ");
            sb.Append("WHEN 'W' THEN 'Waive' ");
            sb.Append("WHEN 'P' THEN 'Pending' ");
            sb.Append("WHEN 'Y' THEN 'Pending' ");
            sb.Append("WHEN 'N' THEN 'Completed' ");
            sb.Append("WHEN 'S' THEN 'Submitted' ");
            sb.Append("WHEN 'C' THEN 'Completed' ELSE '' END AS SATUSDESC ");
            sb.Append(", NVL(a.FILE_ATTACHED, '') AS FILE_ATTACHED, NVL(a.REMARKS, '') AS REMARKS, b.DESCRIPTION, UW_DTL_CODE, b.ATTACHMENT ");
            sb.Append(", TO_CHAR(a.TEST_DATE, 'dd/mm/yyyy') AS TEST_DATE ");
            sb.Append(", TO_CHAR(a.RECIEVED_DATE, 'dd/mm/yyyy') AS RECIEVED_DATE ");
            sb.Append(", TO_CHAR(a.COMPLETE_DATE, 'dd/mm/yyyy') AS COMPLETE_DATE ");
            sb.Append("FROM IL_DOC_MED_DTL_CHLD_T a ");
            sb.Append("LEFT OUTER JOIN GLAS_UNDWT_REQ_DTL_SETUP_T b ON (a.ORG_ID = b.ORG_ID AND a.UW_CODE = b.REQ_CODE AND a.UW_DTL_CODE = b.REQ_DTL_CODE) ");
            sb.Append(" ").Append(DB.GetWhereFromParamWithAlias(docObj.GetWhereParams, "a")).Append("");
            sb.Append(" AND a.ITEM_NO = :ITEM_NO ");
            sb.Append(" AND a.UW_CODE = :UW_CODE");
            List<OracleParameter> parameters = docObj.GetWhereParams.ToList();
            parameters.Add(new OracleParameter("ITEM_NO", ItemNo.ToString()));
            parameters.Add(new OracleParameter("UW_CODE", UWCode));

            // A requirement number of 0 drops this filter, listing details of every requirement
            // with that code on the item.
            if (RequirementNumber != 0)
            {
                sb.Append(" AND a.REQUIREMENT_NUMBER = :REQUIREMENT_NUMBER ");
                parameters.Add(new OracleParameter("REQUIREMENT_NUMBER", RequirementNumber.ToString()));
            }

            sb.Append(" ORDER BY a.UW_CODE");

            DataTable dataTable = DB.ExecuteQuery(sb.ToString(), parameters.ToArray());
            return dataTable;
        }


        //populates the customer profile section shown on underwriting screens
        public CustomerProfileDataModel GetCustomerProfiles(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            // Gathers the underwriting profile: plan and contribution summary, insured person
            // details, occupation and income, family history, beneficiaries with guardians, and
            // the client's other documents with sum-at-risk totals. Every lookup runs on the given
            // command, which is null when called through the short overload.
            CommonParamsService service = new CommonParamsService();
            // Most general-parameter descriptions below use the application id from the
            // GENERAL_PARAMETER_APP_ID reserve word.
            int appId = Convert.ToInt32(CacheManager.GetReserveWord("GENERAL_PARAMETER_APP_ID"));
            DocumentHeaderModelILAS doc1 = DocHeaderUtilityILAS.GetDocObj(doc.ReferenceKey, "O", doc.DocType, command, false, true);
            doc1.PayerCode = DocHeaderUtilityILAS.GetPayerCode(doc1, command);

            // A second copy of the header with issue count "1" is used only for the NAR total
            // further down.
            DocumentHeaderModelILAS _tempDoc = DocHeaderUtilityILAS.GetDocObj(doc.ReferenceKey, "O", doc.DocType, command, false, true);
            _tempDoc.IssueCount = "1";
            CustomerProfileDataModel data = new CustomerProfileDataModel();
            data.BasicPlan = doc1.ProductDesc;
            data.BasicSA = doc1.SumCoveredModal;
            // Total modal contribution is the basic modal contribution plus the riders' modal
            // total.
            data.TotalContributionModal = doc1.BasicContributionModal + doc1.TotalRiderContributionModal(null);
            data.PaymentMode = service.GetGeneralParameterDesc(doc1.OrgId, appId, "PAYMENT MODE", doc1.PaymentMode);

            StringBuilder q = new StringBuilder("select b.client_desc,a.FIRST_NAME,a.FATHER_NAME,a.MOTHER_NAME,a.AGE,a.BMI,a.CNIC_NO ");
            q.Append(" ,to_char(a.CNIC_ISSUE_DATE,'"+DateFormats.DD_MM_YYYY+"') CNIC_ISSUE_DATE ");
            q.Append(" ,to_char(a.CNIC_EXPIRY_DATE,'" + DateFormats.DD_MM_YYYY + "') CNIC_EXPIRY_DATE ");
            q.Append(" from IL_DOC_CLIENT_PERS_INFO_T a ");
            q.Append(" left join GLAS_CLIENT_SETUP_T b on (a.org_id=b.org_id and a.client_code=b.client_code) ");
            q.Append(DB.GetWhereFromParamWithAlias(doc1.GetWhereParams,"a")).Append(" ");
            string SQ = q.ToString();
            DataTable dt = DB.ExecuteQuery(q.ToString(), doc1.GetWhereParams, command);
            // Insured details come from the first matching personal-info row; age and BMI stay
            // unset when null.
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                data.FirstName = dr["FIRST_NAME"].ToString();
                data.FatherName = dr["FATHER_NAME"].ToString();
                data.MotherName = dr["MOTHER_NAME"].ToString();
                data.ClientDesc = dr["CLIENT_DESC"]?.ToString();
                data.CNICNo = dr["CNIC_NO"].ToString();
                data.CNICIssueDate = dr["CNIC_ISSUE_DATE"].ToString();
                data.CNICExpiryDate = dr["CNIC_EXPIRY_DATE"].ToString();
                if (dr["AGE"] != DBNull.Value)
                    data.CoveredAge = Convert.ToInt32(dr["AGE"].ToString());
                if (dr["BMI"] != DBNull.Value)
                    data.BMI = Convert.ToDouble(dr["BMI"].ToString());
            }

            // Occupation and income for the insured client code; a null salary reads as 0 and null
            // comments as '-'.
            q = new StringBuilder("select OCCUPATION,SOURCE_OF_INCOME,DAILY_DUTIES," + DBSyntax.NVL + "(ANNUAL_SALARY,0) ANNUAL_SALARY," + DBSyntax.NVL + "(COMMENTS,'-') COMMENTS ");
            q.Append(" from IL_DOC_CLIENT_PROF_INFO_T ");
            q.Append(" ").Append(DB.GetWhereFromParam(doc1.GetWhereParams));
            q.Append(" and CLIENT_CODE=:CLIENT_CODE ");
            List<OracleParameter> clientParams = doc1.GetWhereParams.ToList();
            clientParams.Add(new OracleParameter("CLIENT_CODE", doc1.ClientCode));
            dt = DB.ExecuteQuery(q.ToString(), clientParams.ToArray(), command);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];

                data.Occupation = GetOccupationDesc(dr["OCCUPATION"].ToString());
                data.SourceOfIncome = service.GetGeneralParameterDesc(doc1.OrgId, appId, "SOURCE OF INCOME", dr["SOURCE_OF_INCOME"].ToString());
                data.DailyDuties = dr["DAILY_DUTIES"].ToString();
                data.AnnualIncome = Convert.ToDouble(dr["ANNUAL_SALARY"].ToString());
                data.OccupationInfoComments = dr["COMMENTS"].ToString();
            }

            // When the payer differs from the insured, the payer's salary replaces the annual
            // income, which the AP/AI ratio below is based on.
            if (!doc1.IsPayerSame)
            {
                q = new StringBuilder("select OCCUPATION,SOURCE_OF_INCOME,DAILY_DUTIES," + DBSyntax.NVL + "(ANNUAL_SALARY,0) ANNUAL_SALARY," + DBSyntax.NVL + "(COMMENTS,'-') COMMENTS ");
                q.Append(" from IL_DOC_CLIENT_PROF_INFO_T ");
                q.Append(" ").Append(DB.GetWhereFromParam(doc1.GetWhereParams));
                q.Append(" and CLIENT_CODE=:CLIENT_CODE ");
                List<OracleParameter> payerParams = doc1.GetWhereParams.ToList();
                payerParams.Add(new OracleParameter("CLIENT_CODE", doc1.PayerCode));
                dt = DB.ExecuteQuery(q.ToString(), payerParams.ToArray(), command);
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    data.AnnualIncome = Convert.ToDouble(dr["ANNUAL_SALARY"].ToString());
                }
            }

            // When income source rows exist, their descriptions joined with commas replace the
            // single source read above, e.g. two rows with descriptions A and B give "A,B".
            q = new StringBuilder("select INCOME_SOURCE_ID from IL_PROF_INCOME_SOURCE_T ");
            q.Append(" ").Append(DB.GetWhereFromParam(doc1.GetWhereParams));
            DataTable dataIncomeSource = DB.ExecuteQuery(q.ToString(), doc1.GetWhereParams, command);
            string NewString = "";
            if (dataIncomeSource.Rows.Count > 0)
            {
                foreach (DataRow dr in dataIncomeSource.Rows)
                {
                    if (!string.IsNullOrEmpty(NewString))
                        NewString += ",";
                    NewString += service.GetGeneralParameterDesc(doc1.OrgId, appId, "SOURCE OF INCOME", dr["INCOME_SOURCE_ID"].ToString());
                }
                data.SourceOfIncome = NewString;
            }

            // Family history rows become dependents; relation and cause of death use the
            // reserve-word application id, while health status uses the document's AppId.
            q = new StringBuilder("select * from IL_DOC_CLIENT_FAM_HIST_T ").Append(DB.GetWhereFromParam(doc1.GetWhereParams));
            dt = DB.ExecuteQuery(q.ToString(), doc1.GetWhereParams, command);

            List<CustomerProfileFamilyMemberDataModel> tempList = new List<CustomerProfileFamilyMemberDataModel>();
            foreach (DataRow dr in dt.Rows)
            {
                CustomerProfileFamilyMemberDataModel tempObj = new CustomerProfileFamilyMemberDataModel();
                tempObj.NAME = dr["PERSON_NAME"].ToString();
                tempObj.RELATION = service.GetGeneralParameterDesc(doc1.OrgId, appId, "RELATION", dr["RELATION_CODE"].ToString());
                if (dr["AGE"] != DBNull.Value)
                    tempObj.AGE = Convert.ToInt32(dr["AGE"].ToString());
                tempObj.HEALTH_STATUS = service.GetGeneralParameterDesc(doc1.OrgId, doc1.AppId, "HEALTH STATUS", dr["STATE_OF_HEALTH"].ToString());
                tempObj.AGE_AT_DEATH = dr["AGE_AT_DEATH"].ToString();
                tempObj.OCCUPATION = dr["OCCUPATION"].ToString();
                tempObj.CAUSE_OF_DEATH = service.GetGeneralParameterDesc(doc1.OrgId, appId, "CAUSE OF DEATH", dr["CAUSE_OF_DEATH"].ToString());
                tempList.Add(tempObj);
            }
            data.Dependents = tempList.ToArray();

            // Beneficiaries with their dates as text; a beneficiary marked IS_GUARDIAN 'Y' gets a
            // nested guardian entry built from the guardian columns of the same row.
            q = new StringBuilder(" select BENEFICIARY_NAME,RELATION_CODE,PERCENTAGE,MOBILE_NO,BENEFICIARY_EMAIL,IS_GUARDIAN,GUARDIAN_NAME,GUARDIAN_RELATION_CODE,GUARDIAN_CNIC_NO,CNIC_NO");
            q.Append(" ,to_char(DOB,'"+DateFormats.DD_MM_YYYY+"') DOB ");
            q.Append(" ,to_char(GUARDIAN_DOB,'" + DateFormats.DD_MM_YYYY + "') GUARDIAN_DOB ");
            q.Append(" ,to_char(CNIC_ISSUE_DATE,'" + DateFormats.DD_MM_YYYY + "') CNIC_ISSUE_DATE ");
            q.Append(" ,to_char(GUARDIAN_CNIC_ISSUE_DATE,'" + DateFormats.DD_MM_YYYY + "') GUARDIAN_CNIC_ISSUE_DATE ");
            q.Append(" ,to_char(CNIC_EXPIRY_DATE,'" + DateFormats.DD_MM_YYYY + "') CNIC_EXPIRY_DATE ");
            q.Append(" ,to_char(GUARDIAN_CNIC_EXPIRY_DATE,'" + DateFormats.DD_MM_YYYY + "') GUARDIAN_CNIC_EXPIRY_DATE ");
            q.Append(" from IL_DOC_BENEFICIARY_T ").Append(DB.GetWhereFromParam(doc1.GetWhereParams)).Append(" ");
            dt = DB.ExecuteQuery(q.ToString(), doc1.GetWhereParams, command);
            tempList = new List<CustomerProfileFamilyMemberDataModel>();
            foreach (DataRow dr in dt.Rows)
            {
                CustomerProfileFamilyMemberDataModel tempObj = new CustomerProfileFamilyMemberDataModel();
                tempObj.NAME = dr["BENEFICIARY_NAME"].ToString();
                tempObj.RELATION = service.GetGeneralParameterDesc(doc1.OrgId, appId, "RELATION", dr["RELATION_CODE"].ToString());
                if (dr["PERCENTAGE"] != DBNull.Value)
                    tempObj.SHARE = Convert.ToDouble(dr["PERCENTAGE"].ToString());

                tempObj.DATE_OF_BIRTH = dr["DOB"].ToString();
                tempObj.CNIC_NO= dr["CNIC_NO"].ToString();
                tempObj.CNIC_ISSUE_DATE = dr["CNIC_ISSUE_DATE"].ToString();
                tempObj.CNIC_EXPIRY_DATE = dr["CNIC_EXPIRY_DATE"].ToString();
                tempObj.MOBILE_NO =dr["MOBILE_NO"].ToString();
                tempObj.EMAIL = dr["BENEFICIARY_EMAIL"].ToString();

                tempObj.IS_GUARDIAN = dr["IS_GUARDIAN"].ToString();
                if (tempObj.IS_GUARDIAN == "Y")
                {
                    CustomerProfileFamilyMemberDataModel tempObj2 = new CustomerProfileFamilyMemberDataModel();
                    tempObj2.NAME = dr["GUARDIAN_NAME"].ToString();
                    tempObj2.RELATION = service.GetGeneralParameterDesc(doc1.OrgId, appId, "RELATION", dr["GUARDIAN_RELATION_CODE"].ToString());
                    tempObj2.DATE_OF_BIRTH = dr["GUARDIAN_DOB"].ToString();
                    tempObj2.CNIC_NO = dr["GUARDIAN_CNIC_NO"].ToString();
                    tempObj2.CNIC_ISSUE_DATE = dr["GUARDIAN_CNIC_ISSUE_DATE"].ToString();
                    tempObj2.CNIC_EXPIRY_DATE = dr["GUARDIAN_CNIC_EXPIRY_DATE"].ToString();

                    tempObj.Guardian = tempObj2;
                }

                tempList.Add(tempObj);
            }
            data.Beneficiaries = tempList.ToArray();

            // The customer's other documents feed the counts and the sum-at-risk and premium
            // totals below.
            List<DocumentHeaderModelILAS> records = DocHeaderUtilityILAS.GetCustomerDocuments(doc1, command, true);
            List<DocumentHeaderModelILAS> records_owner = new List<DocumentHeaderModelILAS>();
            doc1.PayerCode = DocHeaderUtilityILAS.GetPayerCode(doc1, command);
            // Owner documents load only when the document has a payer code.
            if (!String.IsNullOrEmpty(doc1.PayerCode))
                records_owner = DocHeaderUtilityILAS.GetOwnerDocuments(doc1, command, true);

            // NAR is the total TSAR minus GetTotalNAR computed for the issue-count-1 header copy.
            double TSAR = DocHeaderUtilityILAS.GetTotalTSAR(records, command);
            double nar = TSAR - DocHeaderUtilityILAS.GetTotalNAR(_tempDoc, records, command);
            double TotalAnnualPremium = DocHeaderUtilityILAS.GetTotalAnnualPremium(records, command);

            double annualincome = data.AnnualIncome;
            // AP/AI is total annual premium over annual income as a percentage rounded to 2
            // places: 60000 over 300000 gives 20; with income 0 it stays unset.
            if (annualincome != 0)
                data.AP_AI = RoundingExtensions.Round((TotalAnnualPremium / annualincome) * 100, 2);
            data.ExistingRecords = records.ToArray();
            data.ExistingRecordsOwner = records_owner.ToArray();
            // All three counts are set to the number of customer documents found.
            data.TotalInforce = data.ExistingRecords.Length;
            data.TotalExisting = data.ExistingRecords.Length;
            data.TotalNew = data.ExistingRecords.Length;
            data.TSAR = TSAR;
            data.NAR = nar;
            return data;
        }
        /// <summary>
        /// Deletes every loading row of one benefit on the document.
        /// </summary>
        public void DeleteLoading(DocumentHeaderModelILAS model, int BENEFIT_CODE, OracleCommand command)
        {
            string q = "delete from TK_ILL_DOC_LOADING " + DB.GetWhereFromParam(model.GetWhereParams) + " and BENEFIT_CODE=:BENEFIT_CODE ";
            List<OracleParameter> parameters = model.GetWhereParams.ToList();
            parameters.Add(new OracleParameter("BENEFIT_CODE", BENEFIT_CODE.ToString()));
            DB.ExecuteDML(q, parameters.ToArray(), command);
        }
        public DataTable GetSavedLoadings(DocumentHeaderModelILAS model)
        {
            return DocHeaderUtilityILAS.GetSavedLoadings(model);
        }
        /// <summary>
        /// Underwriting comments with creation date and time as separate text columns, in the order
        /// the query returns them.
        /// </summary>
        public DataTable GetSavedUWNotes(DocumentHeaderModelILAS model)
        {
            string q = "select to_char(CREATION_DATE,'"+DateFormats.DD_MON_YYYY_DASH+"') CREATION_DATE,to_char(CREATION_DATE,'hh24:mi:ss') AS CREATION_DATE_TIME, CREATED_BY, COMMENTS from IL_DOC_UW_COMMENTS_T " + DB.GetWhereFromParam(model.GetWhereParams);
            return DB.ExecuteQuery(q, model.GetWhereParams);
        }
        public DataTable GetSavedRiders(DocumentHeaderModelILAS model)
        {
            return DocHeaderUtilityILAS.GetSavedRiders(model);
        }
        /// <summary>
        /// Sets model.RefNo, then reads the document and its illustration without a command to list
        /// the illustration's rider rows.
        /// </summary>
        public DataTable GetIllustrationRiders(DocumentHeaderModelILAS model)
        {
            model.RefNo = DocHeaderUtilityILAS.GetRefNo(model, null);
            DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, "O", model.DocType, null, false, true);
            IllustrationHeaderDataModel illustrationHeader = docObj.GetIllustration(null);
            string q = " select BENEFIT_CODE,SUM_ASSURED, CONTRIBUTION,MODE_CONTRIBUTION, RIDER_TERM, PAYMENT_TERM, SA_PERCENT, MONTHLY_AMOUNT, RIDER_RATE from TK_ILL_POS_RIDERS " + DB.GetWhereFromParam(illustrationHeader.GetWhereParams);
            return DB.ExecuteQuery(q, illustrationHeader.GetWhereParams);
        }
        /// <summary>
        /// Pass-through to RatingService.GetLoadingRate.
        /// </summary>
        public IllustrationCalculationDataModel GetLoadingRate(IllustrationCalculationDataModel model)
        {
            return RatingService.GetLoadingRate(model);
        }
        /// <summary>
        /// Replaces all loadings of model.BenefitCode with model.Loadings and pushes their totals
        /// through LoadingAfterProcess. With no loadings the old rows are still deleted and zero
        /// totals are written.
        /// </summary>
        public void SaveLoadings(DocumentHeaderModelILAS model, OracleCommand command)
        {
            double tempTotalLoadingAnnual = 0;
            double tempTotalLoadingModal = 0;
            // Deleting first means saving the same list twice replaces the rows rather than adding
            // a second set.
            DeleteLoading(model, model.BenefitCode, command);
            if (model.Loadings != null && model.Loadings.Count > 0)
            {
                foreach (IllustrationLoadingDataModel loading in model.Loadings)
                {
                    List<OracleParameter> insertParams = model.GetWhereParams.ToList();
                    insertParams.Add(new OracleParameter("BENEFIT_CODE", model.BenefitCode));
                    insertParams.Add(new OracleParameter("LOADING_TYPE", loading.LoadingType));
                    insertParams.Add(new OracleParameter("LOADING_CODE", loading.LoadingCode));
                    // Here LOADING_VALUE is the loading percent, whereas the re-rating methods
                    // write the total percent or the loading code.
                    insertParams.Add(new OracleParameter("LOADING_VALUE", loading.LoadingPercent));
                    insertParams.Add(new OracleParameter("LOADING_CONTRIBUTION", loading.LoadingContribution));
                    insertParams.Add(new OracleParameter("LOADING_CONTRIBUTION_MODAL", loading.LoadingContributionModal));
                    insertParams.Add(new OracleParameter("LOADING_NET_RATE", loading.LoadingPercentRI));
                    insertParams.Add(new OracleParameter("LOADING_NET_CONTRIBUTION", loading.LoadingNetContribution));
                    insertParams.Add(new OracleParameter("NET_CONTRIBUTION_MODAL", loading.LoadingNetContributionModal));
                    insertParams.Add(new OracleParameter("CREATION_DATE", GetSysdateObject(command)));
                    insertParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                    DB.InsertRecord("TK_ILL_DOC_LOADING", insertParams.ToArray(), command);
                    tempTotalLoadingAnnual += loading.LoadingContribution;
                    tempTotalLoadingModal += loading.LoadingContributionModal;
                }

            }

            LoadingAfterProcess(model, tempTotalLoadingAnnual, tempTotalLoadingModal, command);
        }
        /// <summary>
        /// Stores a rider's loading totals, recomputes its total contribution, reloads the riders
        /// into the model and rolls totals up to the document; then recalculates contribution-based
        /// rider sums assured unless FromCalculationProcess is set or the document has no riders.
        /// </summary>
        public void LoadingAfterProcess(DocumentHeaderModelILAS model, double TotalLoading, double TotalModeLoading, OracleCommand command, bool FromCalculationProcess=false)
        {
            StringBuilder q = new StringBuilder("update TK_ILL_DOC_RIDERS  ");
            q.Append(" set LOADING_CONTRIBUTION=:LOADING_CONTRIBUTION  ");
            q.Append(" , LOADING_CONTRIBUTION_MODAL=:LOADING_CONTRIBUTION_MODAL  ");
            q.Append(" ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" and BENEFIT_CODE=:BENEFIT_CODE ");
            List<OracleParameter> loadingParams = new List<OracleParameter>();
            loadingParams.Add(new OracleParameter("LOADING_CONTRIBUTION", TotalLoading));
            loadingParams.Add(new OracleParameter("LOADING_CONTRIBUTION_MODAL", TotalModeLoading));
            loadingParams.AddRange(model.GetWhereParams);
            loadingParams.Add(new OracleParameter("BENEFIT_CODE", model.BenefitCode.ToString()));
            DB.ExecuteDML(q.ToString(), loadingParams.ToArray(), command);

            // Must follow the first update: it adds the loading just stored to the base
            // contribution, e.g. contribution 1000 plus loading 150 gives 1150, with nulls counted
            // as 0.
            q = new StringBuilder("update TK_ILL_DOC_RIDERS  ");
            q.Append(" set TOTAL_CONTRIBUTION = " + DBSyntax.NVL + "(CONTRIBUTION,0)+" + DBSyntax.NVL + "(LOADING_CONTRIBUTION,0)  ");
            q.Append(" , TOTAL_CONTRIBUTION_MODAL = " + DBSyntax.NVL + "(CONTRIBUTION_MODAL,0)+" + DBSyntax.NVL + "(LOADING_CONTRIBUTION_MODAL,0) ");
            q.Append(" ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" and BENEFIT_CODE=:BENEFIT_CODE ");
            List<OracleParameter> totalParams = model.GetWhereParams.ToList();
            totalParams.Add(new OracleParameter("BENEFIT_CODE", model.BenefitCode.ToString()));
            DB.ExecuteDML(q.ToString(), totalParams.ToArray(), command);

            // model.Riders is replaced by what is stored, so the roll-up and the sum assured step
            // below see the updated totals.
            model.Riders = DocHeaderUtilityILAS.GetRiders(model, command);
            DocHeaderUtilityILAS.UpdateRiderTotalsOnDoc(model, command);
            DocHeaderUtilityILAS.UpdateTotalContributionOnHeader(model, command);

            if (model.Riders.Any() && !FromCalculationProcess)
                CalculateContributionBasedRiderSAR(model, command);

        }

        /// <summary>
        /// Scales the original sum covered by the share of the modal contribution that is not
        /// loading, and stores the result as the basic benefit sum assured.
        /// </summary>
        public void ReverseCalculateContribution(PostingDataModel model)
        {
            TransactionHandler _transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody TransBody = delegate (OracleCommand command)
            {
                CommonParamsDataModelForPost _TemporaryParams = model.ParamsPost;
                // This key copy also takes the payment mode from the posted fields; the header is
                // then reloaded on the command.
                DocumentHeaderModelILAS _TemporaryModel = new DocumentHeaderModelILAS { OrgId = Convert.ToInt32(_TemporaryParams.o), BranchId = Convert.ToInt32(_TemporaryParams.p2), MainProductCode = Convert.ToInt32(_TemporaryParams.p3), SubProductCode = Convert.ToInt32(_TemporaryParams.p4), InsuType = _TemporaryParams.p5, DocType = _TemporaryParams.p6, DocNo = _TemporaryParams.p7, RecordType = _TemporaryParams.p8, Year = _TemporaryParams.p9, IssueCount = _TemporaryParams.p10, EndorsementNo = _TemporaryParams.p11, ApplicationId = _TemporaryParams.p12, PaymentMode = _TemporaryParams.p14 };
                model.PostingDocILAS = _TemporaryModel;
                _TemporaryModel = DocHeaderUtilityILAS.GetDocObj(_TemporaryModel.ReferenceKey, _TemporaryModel.RecordType, _TemporaryModel.DocType, command, false, true);


                // Example: total modal contribution 1000 with main-plan loading 100 and rider
                // loadings 50 leaves 850, a factor of 0.85, so an original sum covered of 500000
                // becomes 425000 after rounding to whole units. A total of 0 makes the double
                // division give NaN or infinity instead of throwing.
                double totalAmountForCalculation = (_TemporaryModel.TotalContributionModal - _TemporaryModel.TotalMainPlanLoadingContributionModal - _TemporaryModel.TotalRidersLoadingContributionModal);//exclude all loadings on rider as well, these are flat amount deductions
                double totalAmountCollected = _TemporaryModel.TotalContributionModal;
                double divisionFactor = (totalAmountForCalculation / totalAmountCollected);
                double discountEnhancementSArValue = (RoundingExtensions.Round(_TemporaryModel.SumCoveredOriginal * divisionFactor, 0));
                DocHeaderUtilityILAS.UpdateBasicBenefitSAOnly(_TemporaryModel, discountEnhancementSArValue, command);
            };
            _transactionHandler.ExecuteTransaction(TransBody);
        }

        /// <summary>
        /// Restores the basic benefit sum assured to the stored original sum covered.
        /// </summary>
        public void UndoReverseCalculateContribution(PostingDataModel model)
        {
            TransactionHandler _transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody TransBody = delegate (OracleCommand command)
            {
                CommonParamsDataModelForPost _TemporaryParams = model.ParamsPost;
                DocumentHeaderModelILAS _TemporaryModel = new DocumentHeaderModelILAS { OrgId = Convert.ToInt32(_TemporaryParams.o), BranchId = Convert.ToInt32(_TemporaryParams.p2), MainProductCode = Convert.ToInt32(_TemporaryParams.p3), SubProductCode = Convert.ToInt32(_TemporaryParams.p4), InsuType = _TemporaryParams.p5, DocType = _TemporaryParams.p6, DocNo = _TemporaryParams.p7, RecordType = _TemporaryParams.p8, Year = _TemporaryParams.p9, IssueCount = _TemporaryParams.p10, EndorsementNo = _TemporaryParams.p11, ApplicationId = _TemporaryParams.p12, PaymentMode = _TemporaryParams.p14 };
                model.PostingDocILAS = _TemporaryModel;
                _TemporaryModel = DocHeaderUtilityILAS.GetDocObj(_TemporaryModel.ReferenceKey, _TemporaryModel.RecordType, _TemporaryModel.DocType, command, false, true);
                DocHeaderUtilityILAS.UpdateBasicBenefitSAOnly(_TemporaryModel, _TemporaryModel.SumCoveredOriginal, command);
            };
            _transactionHandler.ExecuteTransaction(TransBody);
        }

        /// <summary>
        /// Checks that every loading has a code before anything is written, then saves riders, then
        /// loadings, then sets the document decision to sub-standard.
        /// </summary>
        public void SaveLoadingsInternal(DocumentHeaderModelILAS model, OracleCommand command)
        {
            DocHeaderUtilityILAS.CheckForConverted(model, command);
            foreach (IllustrationLoadingDataModel temp in model.Loadings)
            {
                // One missing code stops the save with a CustomException before the reference
                // number lookup or any write.
                if (string.IsNullOrEmpty(temp.LoadingCode))
                {
                    throw new CustomException("Please select a valid rate against loading.");
                }
            }
            model.RefNo = DocHeaderUtilityILAS.GetDocRefNo(model, command);

            // Riders go first so a missing basic benefit row is inserted before
            // LoadingAfterProcess updates rider rows by benefit code.
            SaveRiders(model, command);
            SaveLoadings(model, command);
            // Saving loadings through this path always moves the document decision to
            // sub-standard.
            DocHeaderUtilityILAS.ChangeDocDecision(model, "Decision Changed on Saving Loading", ProjectGlobalValues.UNDWT_DECISION_SUB_STANDARD, false,"",null,command,0);

        }

        public void SaveLoadings(DocumentHeaderModelILAS model)
        {
            TransactionHandler _transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody TransBody = delegate (OracleCommand command)
             {
                 SaveLoadingsInternal(model, command);
             };
            _transactionHandler.ExecuteTransaction(TransBody);
        }

        /// <summary>
        /// For each rider flagged as contribution-based, derives its sum assured from the modal
        /// contributions of its mapped riders that come before it in display order, and stores it
        /// through UpdateWOCRiderSAR.
        /// </summary>
        public void CalculateContributionBasedRiderSAR(DocumentHeaderModelILAS model, OracleCommand command)
        {
            foreach(IllustrationRiderDataModel rider in model.Riders)
            {
                if (rider.IsCalculationTypeBasedOnContribution)
                {
                    CommonParamsGLASService commonParamsGLAS = new CommonParamsGLASService();
                    CommonParamsDataModel cpObj = new CommonParamsDataModel();
                    cpObj.OrgId = model.OrgId;
                    cpObj.AppId= ConversionExtensions.ToInt32(model.ApplicationId);
                    cpObj.MainProductCode = model.MainProductCode;
                    cpObj.SubProductCode = model.SubProductCode;
                    cpObj.CalculationOrder = rider.CalculationOrder;
                    cpObj.BenefitCode = rider.RiderCode;
                    // Each rider's mapping rows come from the setup for its benefit code and
                    // calculation order; a new service and parameter object are made per rider.
                    DataRowCollection data = commonParamsGLAS.GetSavedBenefitWiseRidersAndPlans(cpObj).Rows;

                    List<int> mappedRiderIDs = new List<int>();

                    foreach (DataRow row in data)
                    {
                        mappedRiderIDs.Add(ConversionExtensions.ToInt32(row["RIDER_MAPPING_CODE"].ToString()));
                    }

                    // Only riders present on the document and listed in the mapping count; a
                    // mapped code the document lacks adds nothing.
                    List<IllustrationRiderDataModel> mappedRidersList = model.Riders.Where(c => mappedRiderIDs.Contains(c.RiderCode)).ToList();
                    double previousRidersContribution = GetModeWiseRunningContribution(mappedRidersList.ToArray(), rider.DISPLAY_ORDER, model.PaymentMode);
                    // The modal sum is converted to an annual amount for the payment mode, and for
                    // term-wise riders multiplied by the payment term. Example: if the conversion
                    // gives 1800 and the term is 10, then 18000 minus the modal sum 150 gives
                    // 17850 as the new sum assured.
                    double contribution_AnnualMode = DocHeaderUtilityILAS.GetModeWiseAmountAnnual(previousRidersContribution, model.PaymentMode);
                    if (rider.TermWiseTag == "Y")
                        contribution_AnnualMode *= rider.PaymentTerm;
                    double calculatedSARFromContribution = contribution_AnnualMode - previousRidersContribution;
                    UpdateWOCRiderSAR(model, rider.RiderCode, calculatedSARFromContribution, command);
                }
                
            }
        }

        /// <summary>
        /// Sums modal contributions of riders strictly before the display order, so the rider at
        /// that order is excluded. Orders 1 and 2 with 100 and 50 and a limit of 3 give 150; a
        /// limit of 1 gives 0.
        /// </summary>
        public double GetModeWiseRunningContribution(IllustrationRiderDataModel[] riders,int DisplayOrder,string PaymentMode)
        {
            double contribution = 0;
            foreach(IllustrationRiderDataModel rider in riders)
            {
                if(rider.DISPLAY_ORDER<DisplayOrder)
                {
                    contribution += rider.RiderContributionModal;
                }
            }
            return contribution;
        }
        /// <summary>
        /// Overwrites only SUM_ASSURED of one rider row; no totals are recomputed here.
        /// </summary>
        public void UpdateWOCRiderSAR(DocumentHeaderModelILAS model, int riderCode, double updatedSAR, OracleCommand command)
        {
            StringBuilder q = new StringBuilder("update TK_ILL_DOC_RIDERS set SUM_ASSURED=:SUM_ASSURED ");
            q.Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" and BENEFIT_CODE=:BENEFIT_CODE");
            List<OracleParameter> parameters = new List<OracleParameter>();
            parameters.Add(new OracleParameter("SUM_ASSURED", updatedSAR));
            parameters.AddRange(model.GetWhereParams);
            parameters.Add(new OracleParameter("BENEFIT_CODE", riderCode));
            DB.ExecuteDML(q.ToString(), parameters.ToArray(), command);
        }

        /// <summary>
        /// Removes the loading of the rider identified by model.BenefitCode and recomputes the
        /// header total contribution.
        /// </summary>
        public void RemoveLoadings(DocumentHeaderModelILAS model)
        {
            TransactionHandler _transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody TransBody = delegate (OracleCommand command)
             {
                 DocHeaderUtilityILAS.CheckForConverted(model, command);
                 // The rider object carries only its code, which is all the removal call is given.
                 IllustrationRiderDataModel rider = new IllustrationRiderDataModel();
                 rider.RiderCode = model.BenefitCode;
                 DocHeaderUtilityILAS.UpdateRiderRemoveLoading(model, rider, command);
                 DocHeaderUtilityILAS.UpdateTotalContributionOnHeader(model, command);
             };
            _transactionHandler.ExecuteTransaction(TransBody);
        }
        /// <summary>
        /// Saves each posted rider: inserts a missing basic benefit row built from the document,
        /// then applies decision side effects and writes the rider and its totals.
        /// </summary>
        public void SaveRiders(DocumentHeaderModelILAS model, OracleCommand command)
        {
            string SysDateSyntax = DBSyntax.GetSysdateSyntax();
            StringBuilder q = new StringBuilder("");
            // docT is the stored header with record type "O", the source of the basic benefit
            // code, terms and contributions for an inserted row.
            DocumentHeaderModelILAS docT = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, "O", model.DocType, command, false, true);
            DocHeaderUtilityILAS.CheckForConverted(model, command);
            foreach (var Rider in model.Riders)
            {
                // Existence check per rider; only a missing row for the basic benefit code is
                // inserted, other missing riders are only passed to the update calls below.
                q = new StringBuilder("select 'y' from TK_ILL_DOC_RIDERS ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" and BENEFIT_CODE=:BENEFIT_CODE ");
                List<OracleParameter> riderParams = model.GetWhereParams.ToList();
                riderParams.Add(new OracleParameter("BENEFIT_CODE", Rider.RiderCode.ToString()));
                DataTable t = DB.ExecuteQuery(q.ToString(), riderParams.ToArray(), command);

                if (t.Rows.Count == 0)
                {
                    if (Rider.RiderCode == docT.BasicBenefitCode)
                    {
                        IllustrationCalculationDataModel dataModel = new IllustrationCalculationDataModel();
                        dataModel.OrgId = model.OrgId;
                        dataModel.MainProductCode = model.MainProductCode;
                        dataModel.SubProductCode = model.SubProductCode;
                        dataModel.Age = docT.Age1;
                        dataModel.Gender = docT.Gender1;
                        dataModel.IssueDate = model.CommDate;
                        dataModel.PolicyTerm = model.PolicyTerm;
                        dataModel.PaymentTerm = model.PaymentTerm;
                        dataModel.SmokerTag = model.SmokerTag;
                        dataModel.RiderCode = Rider.RiderCode;
                        dataModel.EntryAge = model.Age1;


                        BenefitDataModel benefitInformation = DocHeaderUtilityILAS.GetBasicBenefitCode(model, command);
                        // Rating uses 1, or the policy term when the basic benefit is term-wise,
                        // as the policy year; after rating, RiderTerm is replaced by the
                        // document's rider term.
                        Rider.RiderTerm = 1;
                        if (benefitInformation.TermWiseTag == "Y")
                            Rider.RiderTerm = docT.PolicyTerm;
                        dataModel.PolicyYear = Rider.RiderTerm;
                        Rider.RiderRate = RatingService.GetRiderRate(dataModel, Rider, command, false);

                        List<OracleParameter> insertParams = model.GetWhereParams.ToList();
                        insertParams.Add(new OracleParameter("BENEFIT_CODE", Rider.RiderCode));
                        insertParams.Add(new OracleParameter("SUM_ASSURED", docT.SumCoveredModal));
                        insertParams.Add(new OracleParameter("CONTRIBUTION", docT.BasicContributionAnnual));
                        // The modal contribution is derived from the annual basic contribution and
                        // the payment mode through GetModeWiseAmount with 0 and "R".
                        insertParams.Add(new OracleParameter("CONTRIBUTION_MODAL", DocHeaderUtilityILAS.GetModeWiseAmount(docT.BasicContributionAnnual, docT.PaymentMode, 0, "R")));
                        insertParams.Add(new OracleParameter("RIDER_TERM", docT.RiderTerm));
                        insertParams.Add(new OracleParameter("PAYMENT_TERM", docT.PaymentTerm));
                        insertParams.Add(new OracleParameter("SA_PERCENT", 0d));
                        insertParams.Add(new OracleParameter("MONTHLY_AMOUNT", 0d));
                        insertParams.Add(new OracleParameter("RIDER_RATE", Rider.RiderRate));
                        insertParams.Add(new OracleParameter("DECISION_CODE", Rider.DecisionCode));
                        insertParams.Add(new OracleParameter("REMARKS", Rider.Remarks));
                        insertParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                        insertParams.Add(new OracleParameter("CREATION_DATE", GetSysdateObject(command)));

                        Rider.RiderTerm = docT.RiderTerm;
                        Rider.PaymentTerm = docT.PaymentTerm;
                        Rider.RiderContribution = docT.BasicContributionAnnual;
                        Rider.RiderContributionModal = DocHeaderUtilityILAS.GetModeWiseAmount(docT.BasicContributionAnnual, docT.PaymentMode, 0, "R");
                        DB.InsertRecord("TK_ILL_DOC_RIDERS", insertParams.ToArray(), command);
                    }
                }

                // The basic benefit's decision becomes the document decision, passed as the
                // integer form of its code.
                if (Rider.RiderCode == docT.BasicBenefitCode)
                    DocHeaderUtilityILAS.ChangeDocDecision(model, "Decision Changed on Saving Riders", Rider.DecisionCode.ToInt32(), false, "", null, command, 0);

                //When the decision is neither standard nor sub-standard, remove the rider loading
                if (Convert.ToInt32(Rider.DecisionCode) != ProjectGlobalValues.UNDWT_DECISION_SUB_STANDARD && !(Convert.ToInt32(Rider.DecisionCode) == ProjectGlobalValues.UNDWT_DECISION_STANDARD))
                    DocHeaderUtilityILAS.UpdateRiderRemoveLoading(model, Rider, command);

                //on decline or cancel on request, update the rider decision and remove its loading
                if (Convert.ToInt32(Rider.DecisionCode) == ProjectGlobalValues.UNDWT_DECISION_DECLINED || Convert.ToInt32(Rider.DecisionCode) == ProjectGlobalValues.UNDWT_DECISION_CANCEL_ON_REQUEST)
                {
                    // Declined and cancel-on-request riders also get a decision-only update before
                    // their loading removal.
                    DocHeaderUtilityILAS.UpdateRiderDecisionOnly(model, Rider, command);
                    DocHeaderUtilityILAS.UpdateRiderRemoveLoading(model, Rider, command);
                }
                // Every rider, whatever its decision, is finally written through UpdateRider and
                // then UpdateRiderTotals.
                DocHeaderUtilityILAS.UpdateRider(model, Rider, command);
                DocHeaderUtilityILAS.UpdateRiderTotals(model, Rider, command);
            }
        }
        /// <summary>
        /// Transactional save from the screen: a freshly loaded header takes the posted loadings,
        /// riders and benefit code, loadings are saved before riders, and the header total is
        /// recomputed using the posted model.
        /// </summary>
        public void SaveRiders(DocumentHeaderModelILAS model)
        {
            TransactionHandler _transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody TransBody = delegate (OracleCommand command)
            {
                DocumentHeaderModelILAS docModel = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, model.RecordType, model.DocType, command, false, true);

                //user might have removed and added rider back again
                docModel.Loadings = model.Loadings;
                docModel.Riders = model.Riders;
                docModel.BenefitCode = model.BenefitCode;

                SaveLoadings(docModel, command);
                SaveRiders(docModel, command);
                DocHeaderUtilityILAS.UpdateTotalContributionOnHeader(model, command);
            };
            _transactionHandler.ExecuteTransaction(TransBody);
        }

        /// <summary>
        /// Stores an attachment file path on the document's CBC rows, with the key columns spelled
        /// out one by one; the year and application id come from DocumentYear and AppId.
        /// </summary>
        public void SaveCBCAttachment(DocumentHeaderModelILAS model, string file_path)
        {
            TransactionHandler _transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody TransBody = delegate (OracleCommand command)
            {
                StringBuilder q = new StringBuilder("Update TK_ILL_DOC_CBC_T  ");
                q.Append(" set FILE_PATH=:FILE_PATH,")
                .Append("LAST_UPDATED_BY=:LAST_UPDATED_BY, LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ");
                q.Append(" where org_id=:ORG_ID");
                q.Append(" and BRANCH_ID=:BRANCH_ID");
                q.Append(" and MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE");
                q.Append(" and SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE");
                q.Append(" and TAKAFUL_TYPE=:TAKAFUL_TYPE");
                q.Append(" and DOCUMENT_TYPE=:DOCUMENT_TYPE");
                q.Append(" and DOCUMENT_NO=:DOCUMENT_NO");
                q.Append(" and RECORD_TYPE=:RECORD_TYPE");
                q.Append(" and DOCUMENT_YEAR=:DOCUMENT_YEAR");
                q.Append(" and ISSUE_COUNT=:ISSUE_COUNT");
                q.Append(" and ENDORSEMENT_NO=:ENDORSEMENT_NO");
                q.Append(" and APPLICATION_ID=:APPLICATION_ID");
                OracleParameter[] parameters = new OracleParameter[]
                {
                    new OracleParameter("FILE_PATH", file_path),
                    new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()),
                    new OracleParameter("ORG_ID", model.OrgId),
                    new OracleParameter("BRANCH_ID", model.BranchId),
                    new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode),
                    new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                    new OracleParameter("TAKAFUL_TYPE", model.InsuType),
                    new OracleParameter("DOCUMENT_TYPE", model.DocType),
                    new OracleParameter("DOCUMENT_NO", model.DocNo),
                    new OracleParameter("RECORD_TYPE", model.RecordType),
                    new OracleParameter("DOCUMENT_YEAR", model.DocumentYear),
                    new OracleParameter("ISSUE_COUNT", model.IssueCount),
                    new OracleParameter("ENDORSEMENT_NO", model.EndorsementNo),
                    new OracleParameter("APPLICATION_ID", model.AppId)
                };
                DB.ExecuteDML(q.ToString(), parameters, command);
            };
            _transactionHandler.ExecuteTransaction(TransBody);
        }

        //CBC Process and Status report
        public DataTable GetCBCProcessSavedData(DocumentHeaderModelILAS model)
        {
            // CBC history rows with status and reason descriptions; the outer joins keep rows
            // whose codes have no setup, and FILE_PATH is returned twice under two names.
            StringBuilder q = new StringBuilder();
            q.Append(" select a.ORG_ID, a.BRANCH_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO,a.APPLICATION_ID,a.SERIAL_NO,a.CBC_STATUS_CODE,a.CBC_REASON_CODE ");
            q.Append(" ,TO_CHAR(a.REMINDER_DATE, '"+DateFormats.DD_MM_YYYY+"') REMINDER_DATE,a.REMARKS ");
            q.Append(" ,b.STATUS_DESC,c.REASON_DESC,FILE_PATH,FILE_PATH FILE_PATH_FORMATTED ");
            q.Append(" from TK_ILL_DOC_CBC_T a  ");
            q.Append(" left outer join IL_CBC_STATUS_SETUP_T b on (a.ORG_ID = b.ORG_ID and a.CBC_STATUS_CODE=b.STATUS_ID) ");
            q.Append(" left outer join IL_CBC_REASON_SETUP_T c on ( a.ORG_ID = c.ORG_ID and a.CBC_REASON_CODE=c.REASON_ID) ");
            q.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            q.Append(" order by a.SERIAL_NO");

            return DB.ExecuteQuery(q.ToString(), model.GetWhereParams);
        }

        //Decision Reasons
        public DataTable GetDocDecisionProcessSavedData(DocumentHeaderModelILAS model)
        {
            StringBuilder q = new StringBuilder();
            // The inner join keeps only reasons present in the reason setup; REASON_DESC is the
            // document's own text and REASON_DESC1 the setup text.
            q.Append("SELECT  b.REASON_CODE ,a.REASON_DESC,b.REASON_DESC REASON_DESC1,a.* FROM TK_ILL_DOC_UNDWT_REASONS a INNER JOIN IL_DECISION_REASON_SETUP_T b ON a.ORG_ID =b.ORG_ID AND a.REASON_CODE = b.REASON_CODE  ");
            q.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            q.Append(" order by a.REASON_CODE");
            return DB.ExecuteQuery(q.ToString(), model.GetWhereParams);
        }

        //Exclusions CN_CODE
        public DataTable SetCustomQueryForExclusionMapping(DocumentHeaderModelILAS model)
        {
            StringBuilder q = new StringBuilder();
            // Exclusions mapped to the document with their descriptions; header, mapping and setup
            // rows are linked in the where clause through GetRelationWhere and the code match, so
            // unmatched rows drop out.
            q.Append("select a.ORG_ID, a.BRANCH_ID, b.EX_CODE, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE ");
            q.Append(" ,a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID ");
            q.Append(" ,c.EX_DESC,b.CREATED_BY,to_char(b.CREATION_DATE,'"+DateFormats.DD_MON_YYYY_DASH+"') CREATION_DATE, b.DEFAULT_TAG, b.ENDORSEMENT_TAG ");
            q.Append(" from IL_DOC_HEADER_T a, IL_DOC_EXCULUSION_MAP_T b, TK_EXCLUSION_SETUP_T c ");
            q.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            q.Append(" AND ");
            q.Append(DocHeaderUtilityILAS.GetRelationWhere("a", "b"));
            q.Append(" and b.ORG_ID = c.ORG_ID  ");
            q.Append(" and b.EX_CODE = c.EX_CODE  ");
            q.Append(" order by b.EX_CODE ");
            return DB.ExecuteQuery(q.ToString(), model.GetWhereParams);
        }

        //UW Notes 
        public DataTable SetCustomQueryForUWNotes(DocumentHeaderModelILAS model)
        {
            StringBuilder q = new StringBuilder();
            q.Append(" select a.ORG_ID, a.BRANCH_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE ");
            q.Append(" ,a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID, b.SERIAL_NO ");
            // COMMENTS has 'amp;' removed, turning "&amp;" into "&", and line feeds replaced with
            // <br /> for display.
            q.Append(" ,REPLACE(REPLACE(b.COMMENTS,'amp;',''),chr(10),'<br />') COMMENTS, b.CREATED_BY, to_char(b.CREATION_DATE,'"+DateFormats.DD_MON_YYYY_DASH+"') CREATION_DATE,to_char(b.CREATION_DATE,'hh24:mi:ss') As CREATION_DATE_TIME");
            q.Append(" from IL_DOC_HEADER_T a, IL_DOC_UW_COMMENTS_T b ");
            q.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            q.Append(" AND ");
            q.Append(DocHeaderUtilityILAS.GetRelationWhere("a", "b"));
            // Only notes without a top-up id are listed, ordered by serial.
            q.Append(" and b.TOPUP_ID IS NULL  ");
            q.Append(" order by b.SERIAL_NO ");
            return DB.ExecuteQuery(q.ToString(), model.GetWhereParams);
        }

        //Conditions CN_CODE
        public DataTable SetCustomQueryForCondtionMapping(DocumentHeaderModelILAS model)
        {
            // Conditions mapped to the document, joined the same way as the exclusion list and
            // ordered by condition code.
            StringBuilder q = new StringBuilder();
            q.Append(" select a.ORG_ID, a.BRANCH_ID, b.CN_CODE, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE ");
            q.Append(" ,a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID ");
            q.Append(" ,c.CN_DESC, b.ENDORSEMENT_TAG, b.CREATED_BY, to_char(b.CREATION_DATE,'"+DateFormats.DD_MON_YYYY_DASH+"') CREATION_DATE,to_char(b.CREATION_DATE,'hh24:mi:ss') As CREATION_DATE_TIME ");
            q.Append(" from IL_DOC_HEADER_T a, IL_DOC_CONDITIONS_MAP_T b, TK_CONDITION_SETUP_T c ");
            q.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            q.Append(" AND ");
            q.Append(DocHeaderUtilityILAS.GetRelationWhere("a", "b"));
            q.Append(" and b.ORG_ID = c.ORG_ID  ");
            q.Append(" and b.CN_CODE = c.CN_CODE  ");
            q.Append(" order by b.CN_CODE ");
            return DB.ExecuteQuery(q.ToString(), model.GetWhereParams);
        }

        //Attachments
        public DataTable SetCustomQueryForAttachment(DocumentHeaderModelILAS model)
        {
            // Attachments with two general-parameter descriptions: the attachment type matched by
            // abbreviation under ATTACHMENT TYPE and the document-for value under DOCUMENT FOR.
            StringBuilder q = new StringBuilder("select a.ORG_ID, a.BRANCH_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO,a.APPLICATION_ID,a.FILE_PATH,a.ATTACHMENT_CODE,a.ATTACHMENT_TYPE,a.ATTACHMENT_DESC,c.DESCRIPTION Attachment_Description,e.DESCRIPTION DocForDescription,e.ABBREVIATION,a.DOCUMENT_FOR,a.UW_TAG,a.TOPUP_TAG,a.CREATED_BY ,to_char(a.CREATION_DATE ,'"+DateFormats.DD_MM_YYYY+"') CREATION_DATE,to_char(a.CREATION_DATE,'hh24:mi:ss') As CREATION_DATE_TIME ");
            q.Append(" from IL_DOC_ATTACH_T a,GEN_PARAM_SETUPHD_T b, GEN_PARAM_SETUP_DTL_T c ,GEN_PARAM_SETUPHD_T d, GEN_PARAM_SETUP_DTL_T e ");
            q.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            q.Append(" and b.SETUP_NAME='ATTACHMENT TYPE' and b.ORG_ID = a.ORG_ID ");
            // Top-up and settlement attachments are excluded, and an attachment lacking either
            // setup match is not listed.
            q.Append(" and NVL(a.TOPUP_TAG, 'N') = 'N' ");
            q.Append(" and b.ORG_ID = c.ORG_ID and b.SETUP_ID = c.SETUP_ID ");
            q.Append(" and b.APPLICATION_ID = c.APPLICATION_ID and c.ABBREVIATION = a.ATTACHMENT_TYPE ");
            q.Append(" and d.SETUP_NAME='DOCUMENT FOR' and d.ORG_ID = a.ORG_ID ");
            q.Append(" and d.ORG_ID = e.ORG_ID and d.SETUP_ID = e.SETUP_ID ");
            q.Append(" and d.APPLICATION_ID = e.APPLICATION_ID and e.ABBREVIATION = a.DOCUMENT_FOR ");
            q.Append(" and a.SETTLEMENT_TAG IS NULL ");
            q.Append(" order by a.ATTACHMENT_CODE");
            return DB.ExecuteQuery(q.ToString(), model.GetWhereParams);
        }



        //Delete All Decisions
        public void DeleteDecisions(DocumentHeaderModelILAS model)
        {
            // Deletes every decision reason row of the document in one transaction.
            TransactionHandler _transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody TransBody = delegate (OracleCommand command)
            {
                StringBuilder q = new StringBuilder("DELETE FROM TK_ILL_DOC_UNDWT_REASONS a").Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
                DB.ExecuteDML(q.ToString(), model.GetWhereParams, command);
            };
            _transactionHandler.ExecuteTransaction(TransBody);
        }
    }
}
