/*
 * Creates a new proposal or policy document by copying an existing one, and also holds helpers for
 * accounting-matrix postings, rejection, status changes and face-value arithmetic. CreateDocument
 * loads the base document and a second copy of it as the new header. It then sets that header's
 * issue date, issue count, document number and reference numbers according to the revise, convert,
 * clone, alteration and zero-record flags on the PostingDataModel. Next it copies every proposal
 * table into the new keys and patches IL_DOC_HEADER_T with one built UPDATE. The overloads without
 * a command open their own transaction through TransactionHandler. The others run on the caller's
 * OracleCommand, so every statement shares that caller's transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models;
using FenleRex.BelvaVia.Services;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocHeaderUtilityILAS
    {
        public static DocumentHeaderModelILAS CreateDocument(PostingDataModel model, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            ValidatePostingModel(model);
            // The reserve word is read once and used in two places. "N" gives a converted policy a
            // Year taken from its issue date. "Y" makes it reuse the proposal's DocNo. Any other
            // value takes neither path.
            string sameDocNoPolicy = CacheManager.GetReserveWord("SAME_DOC_NO_POLICY");
            // baseObj is the source whose rows are copied and whose keys are written into
            // BASE_DOC_NO. It is loaded with record type "O" and is only replaced by the "P"
            // record in the alteration case below.
            DocumentHeaderModelILAS baseObj = GetDocObj(model.PostingDocILAS.ReferenceKey, "O", model.DOC_TYPE, command);

            //For Alteration & Clone Number of the Original Document is necessary as it will be used in finding Gross Premium and other values
            if (model.IsAlteration && Convert.ToInt32(model.NewEndorsementNo) > 1 && !model.CloneDocument)
                baseObj = GetDocObj(model.PostingDocILAS.ReferenceKey, "P", model.DOC_TYPE, command);

            // Runs before anything is written, so an exception from it leaves nothing of this call
            // in the tables.
            if (model.ReviseQuotation)
                CheckForConverted(baseObj, command);

            // MODULE_CODE is set before FillPostingModel receives the model, so whatever that fill
            // derives sees the underwriting module.
            model.MODULE_CODE = ProjectGlobalValues.MODULE_UNDERWRITING;
            FillPostingModel(model, baseObj, (SettlementEntryILDataModel)null, (ProvisionalReceiptILHeaderModel)null);

            // Keeps only the text before the first space of the database sysdate string, dropping
            // any time part. This is the default issue date.
            string issueDate = DBSyntax.GetSysdate(command).Split(' ')[0];
            // In backlog-entry sites, calls that do not come from document entry must supply
            // ManualIssueDate, otherwise creation stops here.
            if (new SiteMasterDataModel().BackLogEntry == "Y" && !model.FromDocEntry)
            {
                if (string.IsNullOrEmpty(model.ManualIssueDate))
                    throw new CustomException("Manual Issue Date not found");
                issueDate = model.ManualIssueDate;
            }

            // creates new doc object
            DocumentHeaderModelILAS doc = GetDocObj(model.PostingDocILAS.ReferenceKey, "O", model.DOC_TYPE, command);

            doc.DocType = GetColumnValue(model, "DOCUMENT_TYPE");

            // Backlog sites store issueDate unchanged. Other sites pass it through
            // GetFreezedPeriodDate with the base document's application id.
            if (new SiteMasterDataModel().BackLogEntry == "Y")
                doc.IssueDate = issueDate;
            else
                doc.IssueDate = GetFreezedPeriodDate(model.ORG_ID, model.BRANCH_ID, Convert.ToInt32(baseObj.ApplicationId), issueDate, command);

            doc.BaseDocNo = baseObj.RefNo;

            // Changing Plan from Revise Quotation Form
            if (model.ReviseQuotation && model.NewSubProductCode != 0)
                doc.SubProductCode = model.NewSubProductCode;

            // Conversion first checks that the period of ExpectedCommDate is open and validates
            // the proposal. Only then is the commencement date copied onto the new header.
            if (model.ConvertToPolicy)
            {
                // Calculating Commencing date based on Period 
                PeriodSetupDataModel period = GetPeriodInfo(model.ORG_ID, model.BRANCH_ID, baseObj.ApplicationId.ToInt32(), model.ExpectedCommDate, command);
                CheckForPeriodOpen(period);

                ValidateProposalForPolicy(model, baseObj, command);
                doc.CommDate = model.ExpectedCommDate;

                if(sameDocNoPolicy == "N")
                    doc.Year = doc.IssueDate.ToDateTime("dd/MM/yyyy").Value.Year.ToString() ?? "";
            }

            // IssueCount starts as the copied ISSUE_COUNT, and a revision adds one to it (2
            // becomes 3). Zero records, conversions and clones later force it to "1". Because each
            // assignment overwrites the last, a converted revision also ends at "1".
            doc.IssueCount = GetColumnValue(model, "ISSUE_COUNT");

            if (model.ReviseQuotation)
                doc.IssueCount = (Convert.ToInt32(GetColumnValue(model, "ISSUE_COUNT")) + 1).ToString() ?? "";

            if(model.CreateZeroRecord)
            {
                // If IsAlteration is also set, this EndorsementNo is overwritten below by
                // NewEndorsementNo.
                doc.EndorsementNo = "0";
                doc.IssueCount = "1";
            }

            if (model.ConvertToPolicy)
            {
                CheckForAlreadyConverted(baseObj, command);

                // Zero is checked on the base document, because the new header's sums come from
                // copying it.
                if (baseObj.SumCoveredModal == 0 || baseObj.SumCoveredAnnual == 0)
                    throw new CustomException("Sum Covered Cannot be Zero");
                doc.IssueCount = "1";
            }

            if(model.CloneDocument)
                doc.IssueCount = "1";

            // The override is applied before GetNewDocNo and the IsPolicy test read doc, so both
            // see the new type.
            if (!String.IsNullOrEmpty(model.NEW_DOC_TYPE))
                doc.DocType = model.NEW_DOC_TYPE;

            // Alterations take DocNo, EndorsementNo and RecordType straight from the model. A
            // revision keeps the DocNo loaded from the base row. Every other document gets
            // ManualDocNo in backlog sites (outside document entry), or else a fresh number from
            // GetNewDocNo.
            if (model.IsAlteration)
            {
                doc.EndorsementNo = model.NewEndorsementNo.ToString() ?? "";
                doc.RecordType = model.NewRecordType;
                doc.DocNo = model.NewDocNo;
            }
            else
            {
                if (!model.ReviseQuotation)
                {
                    if (new SiteMasterDataModel().BackLogEntry == "Y" && !model.FromDocEntry)
                    {
                        if (string.IsNullOrEmpty(model.ManualDocNo))
                            throw new CustomException("Manual Document no. Not Found");
                        doc.DocNo = model.ManualDocNo;
                    }
                    else
                        doc.DocNo = GetNewDocNo(doc, command);
                }
            }

            // Non-policy documents always draw new proposal reference numbers. A policy draws
            // policy reference numbers only when converting; otherwise it keeps the values loaded
            // from the base row. With "Y", the converted policy also takes the proposal's DocNo,
            // replacing the one just generated.
            if (doc.IsPolicy)
            {
                if (model.ConvertToPolicy)
                {
                    if (sameDocNoPolicy == "Y")
                    {
                        doc.DocNo = baseObj.DocNo;
                        doc.RefNo = GetRefNo(doc, PolicyRefNoKey, command);
                        doc.MasterRefNo = GetRefNo(doc, PolicyMasterRefNoKey, command);
                    }
                    else
                    {
                        doc.RefNo = GetRefNo(doc, PolicyRefNoKey, command);
                        doc.MasterRefNo = GetRefNo(doc, PolicyMasterRefNoKey, command);
                    }
                }
            }
            else
            {
                doc.RefNo = GetRefNo(doc, ProposalRefNoKey, command);
                doc.MasterRefNo = GetRefNo(doc, ProposalMasterRefNoKey, command);
            }

            // Three exclusion lists are built: one for the header table, one shared by
            // installments and attachments, and one for every other table.
            List<string> ignoredColumns = GetIgnoredColumns(model);
            List<string> ignoredColumnsForHeader = GetIgnoredColumnsDocHeader(model);
            List<string> ignoredColumnsForInstallment = GetIgnoredColumnsForInstallment();

            var proposalTables = GetProposalTables();

            // Tables are visited in the reverse of the order GetProposalTables yields them. Each
            // table is copied from baseObj's keys to doc's keys.
            foreach (KeyValuePair<int, string> item in proposalTables.Reverse())
            {
                string tableName = item.Value;
                try
                {
                    // Clones skip case management, and every conversion or copy skips the
                    // allocation tables.
                    if (tableName.Contains("IL_DOC_CASE_MANAGEMENT_T") && model.CloneDocument)
                        continue;

                    if (tableName.Contains("IL_DOC_ALLOC_DTL_") || tableName == "IL_DOC_ALLOCATIONDTL_T" || tableName == "IL_DOC_ALLOCATIONHD_T" || tableName == "IL_DOC_INSTALLMENTS_ALLOC_T")
                        continue;

                    if (tableName == "IL_DOC_HEADER_T")
                        CopyRecordInternal(tableName, model, ignoredColumnsForHeader, baseObj, doc, command);
                    else if (tableName == "IL_DOC_INSTALLMENTS_T" || tableName == "IL_DOC_ATTACH_T")
                        CopyRecordInternal(tableName, model, ignoredColumnsForInstallment, baseObj, doc, command);
                    else
                    {
                        if (tableName == "IL_DOC_CHARGES_T")
                            DB.DeleteRecord(tableName, doc.GetWhereParams, command);
                        CopyRecordInternal(tableName, model, ignoredColumns, baseObj, doc, command);
                    }
                }
                catch (Exception ex)
                {
                    // An error whose message mentions a unique constraint is ignored for that
                    // table, and the loop moves to the next one. Any other error ends creation.
                    if (!ex.Message.Contains("unique constraint"))
                        throw ex;
                }

            }

            CopyChecklist(baseObj, doc, command);

            // Conversions copy charges a second time here, after the table loop and the checklist
            // copy.
            if (model.ConvertToPolicy)
                CopyCharges(baseObj, doc, command);

            // The header patch is assembled as one UPDATE with literal values and filtered by
            // doc.GetWhereParams. It writes the reference numbers just generated, which the copied
            // header row would otherwise hold from the base.
            StringBuilder sb = new StringBuilder("update IL_DOC_HEADER_T set ");
            sb.Append(" DOC_REFERENCE_NO='").Append(doc.RefNo).Append("' ");
            sb.Append(", MASTER_REF_NO='").Append(doc.MasterRefNo).Append("' ");

            if (doc.IsAlteration)
            {
                int underStatus = 0;

                // An alteration takes UNDWT_STATUS from the first column of the issue-count-one
                // document's status row, or 0 when no row exists.
                DataTable tbl = GetDocStatus(doc.GetDocOnIssueCountOne(command), command);
                if (tbl.Rows.Count > 0)
                {
                    DataRow r = tbl.Rows[0];
                    underStatus = Convert.ToInt32(r[0].ToString());
                }
                
                sb.Append(", UNDWT_STATUS='").Append(underStatus).Append("' ");
            }
            
            if (model.CreateZeroRecord)
                sb.Append(", VALID_TAG='N', REVISED_TAG='Y' ");

            sb.Append(", DOC_REFERENCE_KEY='").Append(doc.ReferenceKey).Append("' ");

            // A revision inherits baseObj's own base document, so a chain of revisions keeps
            // pointing at the same ancestor. Example: revising Q2, whose base is Q1, writes Q1.
            // Every other case points at baseObj itself.
            if (model.ReviseQuotation && !model.CreateZeroRecord)
            {
                sb.Append(", BASE_DOC_NO='").Append(baseObj.BaseDocNo).Append("', BASE_DOC_NO_KEY='").Append(baseObj.BaseDocNoKey).Append("' ");
            }
            else
            {
                sb.Append(", BASE_DOC_NO='").Append(baseObj.RefNo).Append("', BASE_DOC_NO_KEY='").Append(baseObj.ReferenceKey).Append("' ");
            }

            // The converted policy records baseObj's base document as its illustration. COMM_DATE
            // is parsed with the DD_MM_YYYY format.
            if (model.ConvertToPolicy)
            {
                // making LV Policy
                // Setting IL ref. no and new document ref. no for tracking converted proposal
                sb.Append(", ILLUSTRATION_REF_NO='").Append(baseObj.BaseDocNo).Append("', ILLUSTRATION_REF_NO_KEY='")
                    .Append(baseObj.BaseDocNoKey)
                    .Append("', COMM_DATE=to_date('").Append(doc.CommDate).Append("','" + DateFormats.DD_MM_YYYY + "') ");
            }

            sb.Append("  ").Append(DB.GetWhereFromParam(doc.GetWhereParams));

            DB.ExecuteDML(sb.ToString(), doc.GetWhereParams, command);

            // Make Proposal to LV Policy and inactive it
            if (model.ConvertToPolicy)
            {
                // CONVERT_TAG is set on the proposal through a condition that leaves out issue
                // count and endorsement. The next update marks only baseObj's exact row with the
                // new policy number and key.
                sb = new StringBuilder("update IL_DOC_HEADER_T set CONVERT_TAG='Y',LAST_UPDATED_BY='")
                    .Append(UserGlobals.GetUserName()).Append("', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ").Append(baseObj.GetWhereCondWihoutIssueCountAndEndorsement);
                DB.ExecuteDML(sb.ToString(), command);

                sb = new StringBuilder("update IL_DOC_HEADER_T set CONVERT_PROPOSAL ='Y', CONVERTED_POLICY_NO='").Append(doc.RefNo)
                    .Append("', CONVERTED_DOC_NO_KEY='").Append(doc.ReferenceKey).Append("' ")
                .Append(DB.GetWhereFromParam(baseObj.GetWhereParams));
                DB.ExecuteDML(sb.ToString(), baseObj.GetWhereParams, command);

                if (doc.IsPolicy) // only purging the riders for LV Policy
                {
                    // For a policy, rider rows whose decision code is 3 or 9 are deleted; a null
                    // decision code counts as 0 and is kept.
                    sb = new StringBuilder(" delete from TK_ILL_DOC_RIDERS ").Append(DB.GetWhereFromParam(doc.GetWhereParams));
                         sb.Append(" and ").Append(DBSyntax.NVL).Append("(DECISION_CODE,0) in (3,9) "); //First Time Purging Rejected / Cancelled
                    DB.ExecuteDML(sb.ToString(), doc.GetWhereParams, command);
                }
            }

            //Recording Revision
            if (model.ReviseQuotation && !model.CreateZeroRecord)
            {
                // A revision flags the base row as revised and sets SUBMIT_TAG to 'N' on the new
                // document.
                sb = new StringBuilder("update IL_DOC_HEADER_T set REVISED_TAG='Y',LAST_UPDATED_BY='")
                .Append(UserGlobals.GetUserName()).Append("', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ").Append(DB.GetWhereFromParam(baseObj.GetWhereParams));
                DB.ExecuteDML(sb.ToString(), baseObj.GetWhereParams, command);

                sb = new StringBuilder("update IL_DOC_HEADER_T set SUBMIT_TAG='N',LAST_UPDATED_BY='")
                    .Append(UserGlobals.GetUserName()).Append("', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ").Append(DB.GetWhereFromParam(doc.GetWhereParams));
                DB.ExecuteDML(sb.ToString(), doc.GetWhereParams, command);
            }

            // Update Charges on Header
            if (model.ConvertToPolicy)
            {
                // Runs after CopyCharges, so the header total is recalculated from the charges
                // just copied.
                UpdateTotalContributionOnHeader(doc, command);
            }

            // The document is reloaded so the returned object carries every value written above,
            // not the in-memory edits.
            doc = GetDocObj(doc.ReferenceKey, doc.RecordType, doc.DocType, command);

            LogHelper.WriteToLog("** New Document Created with Ref. No " + doc.RefNo);

            return doc;
        }

        public static DocumentHeaderModelILAS CreateDocument(PostingDataModel model)
        {
            DocumentHeaderModelILAS NewDoc = null;

            TransactionHandler transHandler = new TransactionHandler();
            // NewDoc is captured by the delegate, so it stays null if the transaction body throws
            // before the assignment.
            TransactionHandler.TransactionBody transBody = delegate (Oracle.ManagedDataAccess.Client.OracleCommand command)
            {
                NewDoc = CreateDocument(model, command);
                // The SMS is sent on the same command after the document exists, so it is part of
                // the same transaction body.
                if (model.ConvertToPolicy)
                    DocMessagingService.SendConvertToPolicySMS(NewDoc, command);
            };
            transHandler.ExecuteTransaction(transBody);

            return NewDoc;
        }

        /// <summary>
        /// Auto-underwriting acts only when the product's AUTO_UNDERWRITING_TAG is "Y"; otherwise
        /// the method changes nothing.
        /// </summary>
        public static void AutoUnderwritingOfProposal(PostingDataModel model, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            UnderwritingEntryService objUnderwrittingEntryService = new UnderwritingEntryService();

            DocumentHeaderModelILAS DocObj = GetDocObj(model.PostingDocILAS.ReferenceKey, "O", model.DOC_TYPE, command);
            ProductSetupDataModel ProductInfo = ProductSetupService.GetProductInfo(DocObj, command);
            if (ProductInfo.AUTO_UNDERWRITING_TAG == "Y")
            {
                // The decision code is set on the model first. This is because both ChangeDecision
                // and GetDecisionStatus read it, and the status id is derived from that decision.
                model.DECISION_CODE = ProjectGlobalValues.UNDWT_DECISION_STANDARD;
                objUnderwrittingEntryService.ChangeDecision(model, "Decision Changed on Approve", DocObj, command);

                int docStatusTag = GetDecisionStatus(model.ORG_ID, model.DECISION_CODE, command);
                ChangeDocStatus(DocObj, "Status Changed on Document Approve", docStatusTag, null, command, FromApprove: true);

                ResetReviseTag(DocObj, DocObj.GetIllustration(command), command);

                DocMessagingService.SendProposalAprovalSMSAndEmail(DocObj, command);
            }
        }

        /// <summary>
        /// Marks the row whose DOC_REFERENCE_NO equals model.REF_NO as rejected, in its own
        /// transaction. Null values are sent as DBNull.
        /// </summary>
        public void RejectProposal(PostingDataModel model)
        {
            TransactionHandler transHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = delegate (Oracle.ManagedDataAccess.Client.OracleCommand command)
            {
                StringBuilder sb = new StringBuilder("update IL_DOC_HEADER_T set REJECTED_TAG='Y', UNDWT_DECISION=:UNDWT_DECISION ")
                    .Append(",LAST_UPDATED_BY=:LAST_UPDATED_BY")
                    .Append(", LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " where DOC_REFERENCE_NO=:DOC_REFERENCE_NO ");
                command.CommandText = sb.ToString();
                // The parameter list is cleared before and after the statement, so parameters
                // already on the command cannot bind here, and these do not leak into later
                // statements.
                command.Parameters.Clear();
                command.Parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("UNDWT_DECISION", (object)model.UnderwritingStatus ?? DBNull.Value));
                command.Parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("LAST_UPDATED_BY", (object)UserGlobals.GetUserName() ?? DBNull.Value));
                command.Parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("DOC_REFERENCE_NO", (object)model.REF_NO ?? DBNull.Value));
                command.ExecuteNonQuery();
                command.Parameters.Clear();
            };
            transHandler.ExecuteTransaction(transBody);
        }

        public static AdviceHeaderModel CallMatrix(PostingDataModel model, DocumentHeaderModelILAS DocObj, string MatrixId, Oracle.ManagedDataAccess.Client.OracleCommand transaction, bool SingleAdvice = false, AdviceHeaderModel AdviceHeader = null, SettlementEntryILDataModel SettObj = null, ProvisionalReceiptILHeaderModel receipt = null)
        {
            // Delegates with no posting date and no extra placeholders; the posting date is then
            // resolved inside the loop.
            return CallMatrix(model, DocObj, MatrixId, null, null, transaction, SingleAdvice, AdviceHeader, SettObj, receipt);
        }

        public static AdviceHeaderModel CallMatrix(PostingDataModel model, DocumentHeaderModelILAS DocObj, string MatrixId, string PostingDate, Dictionary<string, string> ExtraPlaceHolders, Oracle.ManagedDataAccess.Client.OracleCommand transaction, bool SingleAdvice = false, AdviceHeaderModel AdviceHeader = null, SettlementEntryILDataModel SettObj = null, ProvisionalReceiptILHeaderModel receipt = null)
        {
            LogHelper.WriteToLog(" ******* Calling Matrix: " + MatrixId);
            try
            {
                // All three identifiers must be set before any matrix work. A zero or empty value
                // raises a CustomException, which the catch below rewraps.
                if (model.ORG_ID == 0) throw new CustomException("ORG_ID not found");
                if (model.BRANCH_ID == 0) throw new CustomException("BRANCH_ID not found");
                if (String.IsNullOrEmpty(model.MODULE_CODE)) throw new CustomException("MODULE_CODE not found");

                AccountingMatrixService accountMatSrv = AccountingMatrixService.GetInstance();
                PostingServiceILAS serviceObj = new PostingServiceILAS();

                FillPostingModel(model, ExtraPlaceHolders, DocObj, SettObj, receipt);
                DataTable docObj = serviceObj.GetDocData(model, transaction);

                DataTable headerDt = accountMatSrv.GetMatrixHeader(model.ORG_ID.ToString(), MatrixId, transaction);

                string docno = "not_defined";
                string docKey = "not_defined";

                // Underwriting keys use the document reference key. When TransTypeDesc is set, the
                // key becomes a dash-joined composite; for example, ReferenceKey K1, allocation
                // type A, trans type T, allocation id 5 and sub-serial 2 give "K1-A-T-5-2".
                // Settlement and provisional-receipt postings use REF_NO for both the number and
                // the key. Other modules keep "not_defined".
                if (model.MODULE_CODE == ProjectGlobalValues.MODULE_UNDERWRITING)
                {
                    docKey = DocObj.ReferenceKey;
                    docno = DocObj.RefNo;

                    if (!String.IsNullOrEmpty(model.TransTypeDesc))
                        docKey = new StringBuilder(DocObj.ReferenceKey).Append("-").Append(model.AllocationTypeDesc).Append("-")
                        .Append(model.TransTypeDesc).Append("-").Append(model.AllocationId).Append("-").Append(model.SubSerialNo).ToString();
                    else if (!String.IsNullOrEmpty(model.FundDesc))
                        docKey = new StringBuilder(DocObj.ReferenceKey).Append("-").Append(model.AllocationTypeDesc).Append("-")
                        .Append(model.TransTypeDesc).Append("-").Append(model.FundDesc).Append("-").Append(model.AllocationId)
                        .Append("-").Append(model.SubSerialNo).ToString();
                }
                else if (model.MODULE_CODE == ProjectGlobalValues.MODULE_SETTLEMENT || model.MODULE_CODE == ProjectGlobalValues.MODULE_PR_IL)
                {
                    docno = model.REF_NO;
                    docKey = model.REF_NO;
                }

                // Each header row gives one advice code. Its matrix details are filled with the
                // model's placeholder keys.
                foreach (DataRow row in headerDt.Rows)
                {
                    string AdviceCode = row["ADVICE_CODE"].ToString();
                    AccountingMatrixDataModel MatrixModel = new AccountingMatrixDataModel();
                    MatrixModel.MATRIX_ID = MatrixId;

                    MatrixModel.ORG_ID = model.ORG_ID;

                    if (model.MODULE_CODE == ProjectGlobalValues.MODULE_UNDERWRITING)
                    {
                        // For underwriting, each row writes the document type and number back into
                        // the model, so the caller's model is changed by this call.
                        model.DOC_TYPE = DocObj.DocType;
                        model.REF_NO = docno;
                        MatrixModel.DOC_TYPE = DocObj.DocType;
                        MatrixModel.TAKAFUL_TYPE = DocObj.InsuType;
                    }

                    MatrixModel.ADVICE_CODE = AdviceCode;
                    MatrixModel.PlaceHolders = model.keys;
                    accountMatSrv.FillMatrixDetails(MatrixModel, transaction);

                    // Advice codes without matrix details create no advice.
                    if (MatrixModel.MatrixDetails != null && MatrixModel.MatrixDetails.Length > 0)
                    {
                        string RefKey = serviceObj.GetRefKey(model.keys);
                        // The posting date is looked up only once, at the first advice with
                        // details. It is reused for the remaining rows and also stored in
                        // PostingServiceILAS.PostingDateExternal.
                        if (string.IsNullOrEmpty(PostingDate))
                        {
                            PostingDate = serviceObj.GetPostingDate(model, transaction);
                            PostingServiceILAS.PostingDateExternal = PostingDate;
                        }

                        int Year = PostingDate.ToDateTime("dd/MM/yyyy").Value.Year;

                        serviceObj.UpdateMatrixVariables(MatrixModel.MatrixDetails, docKey, transaction);
                        // AdviceHeader is passed in and reassigned on each call, so later advice
                        // codes build on the header returned by earlier ones.
                        AdviceHeader = serviceObj.CreateAdvice(AdviceHeader, model, MatrixModel, Year, PostingDate, RefKey, docno, docObj, transaction, SingleAdvice);
                        LogHelper.WriteToLog(" ******* Calling Matrix Successfull for " + MatrixId);
                    }
                }
            }
            catch (CustomException ex)
            {
                LogHelper.WriteError(ex);
                throw new CustomException("Problem in Accounting Matrix: " + MatrixId + ", Message: " + ex.Message);
            }

            return AdviceHeader;
        }

        /// <summary>
        /// Reads rows of the given table for endorsement 0 of the document identified by record.
        /// These rows are optionally narrowed by one primary-key value and by client code.
        /// </summary>
        public DataTable GetClientSpecificForOriginalDocument(string tableName, string clientCode, Dictionary<string, string> primaryKeyDictionary, SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            string extraWhere = string.Empty;
            if (primaryKeyDictionary.Count > 0)
            {
                // A non-empty dictionary must hold both "PkField" and "PkValue" entries. A null
                // value compares against an empty string, and single quotes are doubled.
                extraWhere = " and " + primaryKeyDictionary["PkField"] + " = '" + (primaryKeyDictionary["PkValue"] ?? "").Replace("'", "''") + "' ";
            }

            var whereCondition = $"select * from {tableName} " + GetDocObjForDBService(record).GetWhereCondWihoutEndorsement +
                $"  and ENDORSEMENT_NO=0 " + extraWhere;

            if (!String.IsNullOrEmpty(clientCode))
                whereCondition += "AND  CLIENT_CODE='" + clientCode.Replace("'", "''") + "'";

            return DB.ExecuteQuery(whereCondition, command);
        }

        public DataTable GetClientSpecificForAlteredDocument(string tableName, string clientCode, 
             Dictionary<string, string> primaryKeyDictionary, SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            var docObj = GetDocObjForDBService(record);

            string extraWhere = string.Empty;

            if (primaryKeyDictionary.Count > 0)
            {
                extraWhere = " and " + primaryKeyDictionary["PkField"] + " = '" + (primaryKeyDictionary["PkValue"] ?? "").Replace("'", "''") + "' ";
            }
            // Unlike the original-document query, this one binds the document's own where
            // parameters, so it reads the current endorsement rather than endorsement 0.
            var whereCondition = $"select * from {tableName} " + DB.GetWhereFromParam(docObj.GetWhereParams) + " " + extraWhere;

            if (!String.IsNullOrEmpty(clientCode))
                whereCondition += "AND  CLIENT_CODE='" + clientCode.Replace("'", "''") + "'";

            return DB.ExecuteQuery(whereCondition, docObj.GetWhereParams, command);
        }

        public static void ChangeDocStatusFromMonthlyProcess(DocumentHeaderModelILAS model, int StatusId, AllocationProcessDataModel ProcessModel, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            // Uses the allocation process's transaction date as the status date.
            ChangeDocStatus(model, "Status Changed During Monthly Process", StatusId, ProcessModel.TransactionDate, command);
        }

        public static void ChangeDocStatus(DocumentHeaderModelILAS doc, string Remarks, int StatusId, string StatusDate, Oracle.ManagedDataAccess.Client.OracleCommand command, bool FromApprove = false, bool FromReinstatement = false)
        {
            var changeModel = new ChangeDocStatusDataModel();
            changeModel.doc = doc;
            changeModel.Remarks = Remarks;
            changeModel.StatusId = StatusId;
            changeModel.StatusDate = StatusDate;
            changeModel.FromApprove = FromApprove;
            // The status returned by the model overload is stored back on doc, so callers see the
            // new status without reloading.
            doc.DocStatus = ChangeDocStatus(changeModel, command);
        }

        public static double GetFaceValue(DocumentHeaderModelILAS model, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            double SumCovered = model.SumCoveredModal;

            // Rows are read newest serial first, so the first row is the latest sum covered. With
            // no history rows, the header's SumCoveredModal is returned.
            StringBuilder sb = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(SUM_COVERED,0) from IL_DOC_SUM_COVERED_HISTORY_T ");
            sb.Append(DB.GetWhereFromParam(model.GetWhereParams));

            sb.Append(" order by SERIAL_NO desc ");

            var datatable = DB.ExecuteQuery(sb.ToString(), model.GetWhereParams, command);
            if (datatable.Rows.Count > 0)
                SumCovered = Convert.ToDouble(datatable.Rows[0][0].ToString());
            return SumCovered;
        }

        public static int GetPaymentModeVal(DocumentHeaderModelILAS model)
        {
            var obj = new PaymentModeDataModel(model.PaymentMode);
            return obj.GetPaymentModeVal();
        }
        /// <summary>
        /// Reduces the face value in proportion to the share of total term contribution being
        /// surrendered. Example: face value 120000, modal contribution 1000, term 10, mode value 12
        /// give a total of 120000 and a ratio of 1; surrendering 30000 leaves 90000, rounded to 0
        /// decimals. A zero total makes the double division give Infinity or NaN rather than throw.
        /// </summary>
        public static FaceValueDataModel GetFaceValueFromSurrender(DocumentHeaderModelILAS model, double SurrenderAmount  ,Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            double SumCovered = 0;
            double FaceValue = DocHeaderUtilityILAS.GetFaceValue(model, command);

            int TermPayment = model.PaymentTerm;
            int PaymentMode = DocHeaderUtilityILAS.GetPaymentModeVal(model);
            double TotalTermContribution = model.BasicContributionModal * TermPayment * PaymentMode;

            double SumCoveredRatio = FaceValue / TotalTermContribution;
            double SumCoveredAmount = SurrenderAmount * SumCoveredRatio;

            SumCovered = RoundingExtensions.Round(FaceValue - SumCoveredAmount,0);

            FaceValueDataModel obj = new FaceValueDataModel();
            obj.SumCovered = SumCovered;
            obj.SumCoveredRatio= SumCoveredRatio;
            obj.TotalTermContribution= TotalTermContribution;
            return obj;
        }
        public static double GetTotalTermContributionFromInstallments(DocumentHeaderModelILAS model, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            // Sums the modal contributions over the allocated installments, with a null sum read
            // as 0.
            StringBuilder sb = new StringBuilder("Select ").Append(DBSyntax.NVL).Append("(sum(BASIC_CONTRIBUTION_MODAL),0) from IL_DOC_INSTALLMENTS_ALLOC_T "); 
            sb.Append(DB.GetWhereFromParam(model.GetWhereParams));
           DataTable dt =  DB.ExecuteQuery(sb.ToString(), model.GetWhereParams, command);
            if (dt.Rows.Count > 0) return Convert.ToDouble(dt.Rows[0][0].ToString());
            else return 0;

        }

        /// <summary>
        /// Scales the sum covered by how the allocated installment total changed since the
        /// issue-count-one document. Example: face value 100000 against an original total of 50000
        /// gives a ratio of 2. A current total of 60000 then gives 120000, which is left unrounded.
        /// </summary>
        public static FaceValueDataModel GetFaceValueFromFinancialAlteration(DocumentHeaderModelILAS model,Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            DocumentHeaderModelILAS origModel = model.GetDocOnIssueCountOne(command);
            double FaceValue = model.SumCoveredModal;
            double PreviousTotalTermContribution = GetTotalTermContributionFromInstallments(origModel,command);
            double InstalmentTotalTermContribution = GetTotalTermContributionFromInstallments(model, command);

            double SumCoveredRatio = FaceValue / PreviousTotalTermContribution;
            double SumCoveredAmount = InstalmentTotalTermContribution * SumCoveredRatio;

            FaceValueDataModel obj = new FaceValueDataModel();
            obj.SumCovered = SumCoveredAmount;
            obj.SumCoveredRatio = SumCoveredRatio;
            obj.TotalTermContribution = InstalmentTotalTermContribution;
            return obj;
        }
    }
}
