/*
 * Builds the summary model shown for one takaful document: its status and decision, underwriting
 * stage, suspense amounts, contributions, cash values, paid totals, lapse amounts, report path,
 * last day-end date and assignee. GetDocSelectedInfo reloads the document header and picks a
 * second header record from which suspense, installments, cash values and lapse figures are read.
 * It then calls SetConditionalValues to derive three parallel status and decision sets (main, PMD
 * and underwriting). GetStatusCSSClass maps each final status code to a display class. All queries
 * run on the caller's OracleCommand.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.CalvoVio;


namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class ProposalEntryService
    {
        #region[Common Methods]

        /// <summary>
        /// Fills the three status sets in a fixed order, with each later step overriding earlier
        /// ones. First, PMD defaults come from the status query. Next, main status and decision are
        /// copied from doc. Then one state branch applies (revised, cancelled, rejected, otherwise
        /// common). After that, the underwriting stage table may override the underwriting values.
        /// CSS classes are set last. Later steps copy from fields set earlier, so reordering the
        /// steps changes the result.
        /// </summary>
        private void SetConditionalValues(TakafulDocSelectedInfoModel SelectedInfo, DocumentHeaderModelILAS docObjForSuspense, DocumentHeaderModelILAS doc, OracleCommand command,string UnderwritingProcessId= null, bool FromCurrentRecord = false)
        {
            DataTable DtDocStatus = new DataTable();
            // A quotation reads its own status; every other document reads the status of the
            // record chosen by the caller for suspense figures.
            if (doc.IsQuotation)
                DtDocStatus = DocHeaderUtilityILAS.GetDocStatus(doc, command);
            else
                DtDocStatus = DocHeaderUtilityILAS.GetDocStatus(docObjForSuspense, command);

            #region [set default pmd status and underwriting status for proposal entry , ignore any values for quotation ]
            // With no row, the PMD fields keep whatever the model already holds.
            if (DtDocStatus.Rows.Count > 0)
            {
                DataRow dr = DtDocStatus.Rows[0];
                // Status code and description are read by column position (0 and 1), so the status
                // query's column order must not change.
                if (dr[0] != DBNull.Value)
                {
                    SelectedInfo.StatusCodePMD = Convert.ToInt32(dr[0].ToString());
                    SelectedInfo.StatusDescPMD = dr[1].ToString();
                }

                // When FromCurrentRecord is set, the PMD decision is ignored here and taken from
                // doc further down instead.
                if (dr[("DECISION_DESC")] != DBNull.Value && !FromCurrentRecord)
                {
                    SelectedInfo.DecisionDescPMD = dr[("DECISION_DESC")].ToString();
                    SelectedInfo.DecisionCodePMD = Convert.ToInt32(dr[("DECISION_CODE")].ToString());
                }

                if (dr["CREATION_DATE_DISPLAY"] != DBNull.Value)
                {
                    // The parse expects "dd/MM/yyyy HH:mm:ss" and takes .Value, so text in another
                    // format is not tolerated; the output uses a three-letter month and keeps a
                    // trailing space.
                    DateTime PolicyStatusDatePmd = dr["CREATION_DATE_DISPLAY"].ToString().ToDateTime("dd/MM/yyyy HH:mm:ss").Value;
                    SelectedInfo.StatusDatePMD = PolicyStatusDatePmd.ToString("dd-MMM-yyyy HH:mm:ss ");
                }
            }
            #endregion

            if (FromCurrentRecord)
            {
                SelectedInfo.DecisionDescPMD = doc.DecisionDesc;
                SelectedInfo.DecisionCodePMD = doc.DecisionCode;
            }
            //main status and decision
            SelectedInfo.DecisionDesc = doc.DecisionDesc;
            // These main values are the inputs for the branches below; the cancelled
            // non-forfeiture branch looks up descriptions from these exact codes.
            SelectedInfo.DecisionCode = doc.DecisionCode;
            SelectedInfo.StatusCode = doc.DocStatus;
            SelectedInfo.StatusDesc = doc.StatusDesc;

            // The branches are checked in order revised, cancelled, rejected, then the rest, so a
            // revised document that is also cancelled is shown only as revised.
            if (doc.IsRevised)
            {
                // -4 is a local code with no setup row; GetStatusCSSClass maps it to "danger".
                SelectedInfo.StatusCode = -4;
                SelectedInfo.DecisionCode = ProjectGlobalValues.UNDWT_DECISION_REJECTED;
                SelectedInfo.DecisionDesc = "Revised";
                SelectedInfo.StatusDesc = SelectedInfo.DecisionDesc;

                SelectedInfo.StatusCodePMD = SelectedInfo.StatusCode;
                SelectedInfo.StatusDescPMD = SelectedInfo.DecisionDesc;
                // StatusDesc already equals "Revised" from the line above, so every description in
                // all three sets ends up as "Revised".
                SelectedInfo.DecisionDescPMD = SelectedInfo.StatusDesc;
                SelectedInfo.StatusCodeUnderwriting = SelectedInfo.StatusCode;
                SelectedInfo.StatusDescUnderwriting = SelectedInfo.DecisionDesc;
                SelectedInfo.DecisionCodeUnderwriting = SelectedInfo.DecisionCode;
                SelectedInfo.DecisionDescUnderwriting = SelectedInfo.DecisionDesc;
            }
            else if (doc.IsCancelled)
            {
                #region [Cancelled Proposals]
                // For any other tag value, the stored status and decision codes are kept, and only
                // their descriptions are looked up.
                if (doc.CancelTag == "Y")//forfeiter
                {
                    SelectedInfo.DecisionCode = ProjectGlobalValues.UNDWT_DECISION_REJECTED;
                    SelectedInfo.StatusCode = -4;
                    SelectedInfo.DecisionDesc = "Cancelled";
                    SelectedInfo.StatusDescPMD = SelectedInfo.DecisionDesc;
                    SelectedInfo.StatusDesc = SelectedInfo.DecisionDesc;
                }
                else
                {
                    SelectedInfo.DecisionDesc = DocHeaderUtilityILAS.GetDecisionDesc(doc.OrgId, SelectedInfo.DecisionCode, command);
                    SelectedInfo.StatusDescPMD = DocHeaderUtilityILAS.GetStatusDescription(doc.OrgId, SelectedInfo.StatusCode, command);
                    SelectedInfo.StatusDesc = SelectedInfo.StatusDescPMD;
                }

                // Runs for both cancellation cases, copying the final main code and decision into
                // the PMD and underwriting sets.
                SelectedInfo.StatusCodePMD = SelectedInfo.StatusCode;
                SelectedInfo.StatusCodeUnderwriting = SelectedInfo.StatusCode;
                SelectedInfo.StatusDescUnderwriting = SelectedInfo.DecisionDesc;
                SelectedInfo.DecisionCodeUnderwriting = SelectedInfo.DecisionCode;
                SelectedInfo.DecisionDescUnderwriting = SelectedInfo.DecisionDesc;
                #endregion
            }
            else if (doc.IsRejected)
            {
                #region [Rejected Proposals]
                // A rejected document always gets the local code -4 and the rejected decision
                // code; only the decision description comes from setup.
                SelectedInfo.StatusCode = -4;
                SelectedInfo.DecisionCode = ProjectGlobalValues.UNDWT_DECISION_REJECTED;
                SelectedInfo.DecisionDesc = DocHeaderUtilityILAS.GetDecisionDesc(doc.OrgId, SelectedInfo.DecisionCode, command);
                SelectedInfo.StatusDesc = SelectedInfo.DecisionDesc;
                SelectedInfo.StatusCodeUnderwriting = SelectedInfo.StatusCode;
                SelectedInfo.StatusDescUnderwriting = SelectedInfo.DecisionDesc;
                SelectedInfo.DecisionCodeUnderwriting = SelectedInfo.DecisionCode;
                SelectedInfo.DecisionDescUnderwriting = SelectedInfo.DecisionDesc;
                #endregion
            }
            else
            {
                #region [Common Proposals]
                // Submitted work still in requirement status or already approved skips this
                // branch. For proposals, the PMD values from the status query are left as they
                // are; only quotations have them overwritten.
                if (doc.IsSubmittedToUnderWriter && doc.DocStatus != ProjectGlobalValues.DOC_STATUS_REQUIREMENT && !doc.IsApproved)
                {
                    SelectedInfo.StatusCode = -1;
                    SelectedInfo.StatusDesc = "Submitted to Underwriter";
                    SelectedInfo.DecisionDesc = SelectedInfo.StatusDesc;
                    SelectedInfo.StatusCodeUnderwriting = SelectedInfo.StatusCode;
                    SelectedInfo.StatusDescUnderwriting = SelectedInfo.StatusDesc;

                    if (doc.IsQuotation)
                    {
                        SelectedInfo.StatusDescPMD = SelectedInfo.DecisionDesc;
                        SelectedInfo.DecisionDescPMD = SelectedInfo.DecisionDesc;
                    }
                }
                else if (doc.IsQuotation && !doc.IsSubmittedToUnderWriter)
                {
                    // -3 marks a quotation never sent to underwriting, and the same "Not
                    // Submitted" text is pushed into the PMD and underwriting fields.
                    SelectedInfo.StatusCode = -3;
                    SelectedInfo.StatusDesc = "Not Submitted";
                    SelectedInfo.StatusCodePMD = SelectedInfo.StatusCode;
                    SelectedInfo.StatusCodeUnderwriting = SelectedInfo.StatusCode;
                    SelectedInfo.StatusDescUnderwriting = SelectedInfo.StatusDesc;
                    SelectedInfo.DecisionDescUnderwriting = SelectedInfo.StatusDesc;
                    SelectedInfo.DecisionDescPMD = SelectedInfo.StatusDesc;
                    SelectedInfo.StatusDescPMD = SelectedInfo.StatusDesc;

                    //check for suite analysis 
                    string SuiteAnalysisFlagYN = CacheManager.GetReserveWord("SUITE_ANALYSIS");
                    // Suitability analysis is on only when the reserve word is exactly "Y". In
                    // that case the system decision and reason come from doc; otherwise they
                    // mirror "Not Submitted", and the PMD date shows "-".
                    if (SuiteAnalysisFlagYN == "Y")
                    {
                        SelectedInfo.DecisionDescSystem = doc.DecisionDescSystem;
                        SelectedInfo.DecisionReason = doc.DecisionReason;
                    }
                    else
                    {
                        SelectedInfo.DecisionDescSystem = SelectedInfo.StatusDesc;
                        SelectedInfo.StatusDescUnderwriting = SelectedInfo.StatusDesc;
                        SelectedInfo.StatusDatePMD = "-";
                    }
                }
                else if (doc.IsApproved)
                {
                    // -2 is the local approved code. The underwriting decision reuses the PMD
                    // decision read from the status query, or from doc when FromCurrentRecord is
                    // set.
                    SelectedInfo.StatusCodeUnderwriting = -2;
                    SelectedInfo.StatusDescUnderwriting = "Approved by Underwriter";
                    SelectedInfo.DecisionCodeUnderwriting = SelectedInfo.DecisionCodePMD;
                    SelectedInfo.DecisionDescUnderwriting = SelectedInfo.DecisionDescPMD;
                }

                #endregion
            }

            #region[Get Underwriting Stage Status]

            // This lookup runs when doc is an underwriting document or a process id is supplied.
            // Any row it finds overrides the underwriting values set above.
            if (DocHeaderUtilityILAS.IsUnderwritingDocument(doc, command) || !string.IsNullOrEmpty(UnderwritingProcessId))
            {
                
                
                OracleParameter[] P = new OracleParameter[] {
                    new OracleParameter("ORG_ID", doc.OrgId),
                    new OracleParameter("BRANCH_ID", doc.BranchId),
                    new OracleParameter("DOC_REFERENCE_KEY", doc.ReferenceKey)
                };
                // Adding PROCESS_ID narrows the query to that single underwriting process, instead
                // of every process for the reference key.
                if (!string.IsNullOrEmpty(UnderwritingProcessId))
                {
                    P = new OracleParameter[]{
                        new OracleParameter("ORG_ID", doc.OrgId),
                        new OracleParameter("BRANCH_ID", doc.BranchId),
                        new OracleParameter("DOC_REFERENCE_KEY", doc.ReferenceKey),
                        new OracleParameter("PROCESS_ID", UnderwritingProcessId)
                    };
                }

                StringBuilder SBUndw = new StringBuilder("  SELECT DOC_REFERENCE_KEY, UNDWT_DECISION,UNDWT_STATUS,PROPOSAL_APPROVED_BY,RETURN_TAG,REJECTED_TAG,SUBMIT_TAG from IL_DOC_HEADER_UNDWT_T ");
                SBUndw.Append(DB.GetWhereFromParam(P));
                // Descending PROCESS_ID makes row 0 the highest process id among the matches,
                // which is the only row read.
                SBUndw.Append(" order by PROCESS_ID desc ");
                DtDocStatus = DB.ExecuteQuery(SBUndw.ToString(), P, command);
                if (DtDocStatus.Rows.Count > 0)
                {
                    DataRow dr = DtDocStatus.Rows[0];
                    if (dr["UNDWT_STATUS"] != DBNull.Value)
                        SelectedInfo.StatusCodeUnderwriting = Convert.ToInt32(dr["UNDWT_STATUS"].ToString());

                    if (dr["UNDWT_DECISION"] != DBNull.Value)
                        SelectedInfo.DecisionCodeUnderwriting = Convert.ToInt32(dr["UNDWT_DECISION"].ToString());

                    // This uses the status just read from the row, or the earlier underwriting
                    // status when that column is null.
                    bool IsRequirement = SelectedInfo.StatusCodeUnderwriting == ProjectGlobalValues.DOC_STATUS_REQUIREMENT;
                    bool IsApprovedByUnderwriter = dr["PROPOSAL_APPROVED_BY"] != DBNull.Value;

                    bool IsReturned = dr["RETURN_TAG"] != DBNull.Value && dr["RETURN_TAG"].ToString() == "Y";
                    bool IsRejected = dr["REJECTED_TAG"] != DBNull.Value && dr["REJECTED_TAG"].ToString() == "Y";
                    bool IsUnderwriter = dr["SUBMIT_TAG"] != DBNull.Value && dr["SUBMIT_TAG"].ToString() == "Y";

                    // A row tagged both rejected and returned is treated as returned (-5), because
                    // returned wins whenever RETURN_TAG is "Y".
                    if (IsRejected && !IsReturned)
                    {
                        SelectedInfo.StatusCodeUnderwriting = -4;
                        SelectedInfo.StatusDescUnderwriting = "Rejected";
                        SelectedInfo.DecisionDescUnderwriting = SelectedInfo.StatusDescUnderwriting;
                    }
                    else if (IsReturned)
                    {
                        // -5 is the local returned code, shown as "warning".
                        SelectedInfo.StatusCodeUnderwriting = -5;
                        SelectedInfo.StatusDescUnderwriting = "Returned";
                        SelectedInfo.DecisionDescUnderwriting = SelectedInfo.StatusDescUnderwriting;
                    }
                    else if (IsApprovedByUnderwriter)
                    {
                        // Any approver value counts as approval, whatever the decision code. The
                        // decision description is still looked up from the underwriting decision
                        // code.
                        SelectedInfo.StatusCodeUnderwriting = -2;
                        SelectedInfo.StatusDescUnderwriting = "Approved by Underwriter";
                        SelectedInfo.DecisionDescUnderwriting = DocHeaderUtilityILAS.GetDecisionDesc(doc.OrgId, SelectedInfo.DecisionCodeUnderwriting, command);
                    }
                    else if ((IsUnderwriter || doc.IsSubmittedToUnderWriter) && doc.DocStatus != ProjectGlobalValues.DOC_STATUS_REQUIREMENT && !IsRequirement)
                    {
                        // Either the row's SUBMIT_TAG or the document flag marks submission, but
                        // only outside requirement status on both the document and the
                        // underwriting row.
                        SelectedInfo.StatusCodeUnderwriting = -1;
                        SelectedInfo.StatusDescUnderwriting = "Submitted to Underwriter";
                        SelectedInfo.DecisionDescUnderwriting = DocHeaderUtilityILAS.GetDecisionDesc(doc.OrgId, SelectedInfo.DecisionCodeUnderwriting, command);
                    }
                    else
                    {
                        // Otherwise the setup descriptions for the row's own codes are used.
                        SelectedInfo.StatusDescUnderwriting = DocHeaderUtilityILAS.GetStatusDescription(doc.OrgId, SelectedInfo.StatusCodeUnderwriting, command);
                        SelectedInfo.DecisionDescUnderwriting = DocHeaderUtilityILAS.GetDecisionDesc(doc.OrgId, SelectedInfo.DecisionCodeUnderwriting, command);
                    }
                }
            }

            #endregion

            // Computed after every override, so the classes match the final codes.
            SelectedInfo.StatusCSSClassPMD = GetStatusCSSClass(SelectedInfo.StatusCodePMD);
            SelectedInfo.StatusCSSClass = GetStatusCSSClass(SelectedInfo.StatusCode);
            SelectedInfo.StatusCSSClassUnderwriting = GetStatusCSSClass(SelectedInfo.StatusCodeUnderwriting);
        }

        /// <summary>
        /// Maps a status code to one of four display classes. The checks run in order warning,
        /// danger, success, and the first match wins; any unlisted code, including every positive
        /// code not named here, gets "secondary". The local codes map as follows: -1, -3 and -5 are
        /// warning, -4 is danger, and -2 is success.
        /// </summary>
        private string GetStatusCSSClass(int StatusCode)
        {
            string StatusCSSClass = "secondary";
            if (StatusCode == -1 || StatusCode == -3
                || StatusCode == -5
                || StatusCode == ProjectGlobalValues.DOC_STATUS_PENDING
                || StatusCode == ProjectGlobalValues.DOC_STATUS_ISSUANCE_PENDING
                || StatusCode == ProjectGlobalValues.DOC_STATUS_PAID_UP_AUTO
                || StatusCode == ProjectGlobalValues.DOC_STATUS_LAPSE_NON_PAYMENT
                || StatusCode == ProjectGlobalValues.DOC_STATUS_PAID_UP_REQUESTED || StatusCode == ProjectGlobalValues.DOC_STATUS_PMD_HOLD
                )
            {
                StatusCSSClass = "warning";
            }
            else if (StatusCode == -4 || StatusCode == ProjectGlobalValues.DOC_STATUS_REQUIREMENT
                    || StatusCode == ProjectGlobalValues.DOC_STATUS_ANF
                    || StatusCode == ProjectGlobalValues.DOC_STATUS_CANCELLED
                    || StatusCode == ProjectGlobalValues.DOC_STATUS_CANCELLED_BY_UNDERWRITER
                    || StatusCode == ProjectGlobalValues.DOC_STATUS_NTU_CANCEL
                    || StatusCode == ProjectGlobalValues.DOC_STATUS_LAPSE_FORFEITED
                    || StatusCode == ProjectGlobalValues.DOC_STATUS_NTU_CANCEL
                    || ProjectGlobalValues.IsStatusSurrender(StatusCode)
                    )
            {
                // Surrender statuses are matched through ProjectGlobalValues.IsStatusSurrender,
                // not listed one by one.
                StatusCSSClass = "danger";
            }
            else if (StatusCode == -2 || StatusCode == ProjectGlobalValues.DOC_STATUS_INFORCE
                || StatusCode == ProjectGlobalValues.DOC_STATUS_INFORCE_INFORCE
                || StatusCode == ProjectGlobalValues.DOC_STATUS_INFORCE_ANF ||
                StatusCode == ProjectGlobalValues.DOC_STATUS_INFORCE_REINSTATED)
            {
                // -2 is the local "Approved by Underwriter" code.
                StatusCSSClass = "success";
            }
            else
            {
                StatusCSSClass = "secondary";
            }
            return StatusCSSClass;
        }

        /// <summary>
        /// Returns the latest DAYEND_DATE as text in the DD_MON_YYYY_DASH format, optionally
        /// limited to one document's reference key. MAX without GROUP BY returns one row even when
        /// nothing matches, so the result is then an empty string (DBNull's text) rather than null.
        /// </summary>
        public string GetLastDayEndDate(OracleCommand command, DocumentHeaderModelILAS doc = null)
        {
            StringBuilder SB = new StringBuilder(@"SELECT TO_CHAR(MAX(DAYEND_DATE), '" + DateFormats.DD_MON_YYYY_DASH + @"') AS DAYEND_DATE FROM IL_DAY_END_PROCESS_T ");
            OracleParameter[] P = new OracleParameter[0];
            if (doc != null)
            {
                // The clause is added only with a document, and the parameter array gets its one
                // entry at the same time, so the SQL and parameters stay in step.
                SB.Append(" WHERE DOC_REFERENCE_KEY = :DOC_REFERENCE_KEY ");
                P = new OracleParameter[] { new OracleParameter("DOC_REFERENCE_KEY", doc.ReferenceKey) };
            }

            DataTable dtLastDayEnd = DB.ExecuteQuery(SB.ToString(), P, command);
            if (dtLastDayEnd.Rows.Count > 0)
            {
                return dtLastDayEnd.Rows[0][0].ToString();
            }
            return null;
        }

        public TakafulDocSelectedInfoModel GetDocSelectedInfo(DocumentHeaderModelILAS docObj, OracleCommand command, string UnderwritingProcessId = null, string SettlementDate = null, bool FetchReinstementAmounts = false, bool FromCurrentRecord = false,bool FromUnitSimulator=false)
        {
            // Only the original record type "O" with endorsement "0" counts as first issuance.
            bool isFirstIssuance = docObj.RecordType == "O" && docObj.EndorsementNo == "0";
            if(FromUnitSimulator)
            {
                // The unit simulator always works from the current record and is never treated as
                // first issuance.
                FromCurrentRecord = true;
                isFirstIssuance = false;
            }
            // The passed object is replaced here, so after this line only the reloaded header is
            // used; the argument supplied just the reference key and document type.
            docObj = DocHeaderUtilityILAS.GetDocObj(docObj.ReferenceKey, "O", docObj.DocType, command, false, !isFirstIssuance, false,FromCurrentRecord);
            // Alterations read suspense, status, installments, cash values and lapse amounts from
            // the issue-count-one record of the base document, not from the alteration itself.
            // Every other document type uses its own issue-count-one record.
            DocumentHeaderModelILAS docObjForSuspense = null; // use this model to get Suspense Amounts because when saving alteration theres no data yet in for suspense table
            if (docObj.IsAlteration)
                docObjForSuspense = DocHeaderUtilityILAS.GetDocObj(docObj.BaseDocNoKey, "O", docObj.DocType, command).GetDocOnIssueCountOne(command);
            else
                docObjForSuspense = docObj.GetDocOnIssueCountOne(command);

            // The model starts empty, and every field left unset below keeps its default.
            TakafulDocSelectedInfoModel SelectedInfo = new TakafulDocSelectedInfoModel();

            var P = new DocAllocationService();
            // Set before any call on P, so every price lookup below uses it.
            P.ShowLastEnteredDatePrice = true;
            // The rate is one minus the offer spread, rounded to two places. For example, a spread
            // of 0.05 gives 0.95, which is then passed to both cash value calls.
            double ExchangeRate = RoundingExtensions.Round(1 - P.GetOfferSpread(docObj, command), 2);
            double firstYearTopUp = 0;

            // Get Doc Type Description
            StringBuilder Sql = new StringBuilder(@"select * from DOCUMENT_TYPE_SETUP_T ");
            // Parameters are bound by name and match the ORG_ID and DOCUMENT_TYPE placeholders.
            Sql.Append(" WHERE ORG_ID=:ORG_ID");
            Sql.Append(" and DOCUMENT_TYPE=:DOCUMENT_TYPE ");
            OracleParameter[] DocTypeParams = new OracleParameter[] {
                new OracleParameter("ORG_ID", docObj.OrgId),
                new OracleParameter("DOCUMENT_TYPE", docObj.DocType)
            };
            // Rows[0] is read without a count check, so a setup row must exist for the org and
            // document type.
            docObj.DocTypeDesc = DB.ExecuteQuery(Sql.ToString(), DocTypeParams, command).Rows[0]["DESCRIPTION"].ToString();

            SelectedInfo.RefNo = docObj.RefNo;
            SelectedInfo.IllustrationRefNo = docObj.IllustrationRefNo;
            // For a quotation, the illustration reference shown is its base document number.
            if (docObj.IsQuotation)
                SelectedInfo.IllustrationRefNo = docObj.BaseDocNo;
            SelectedInfo.PolicyHoldFlag = docObjForSuspense.PolicyHoldFlag;
            SelectedInfo.ProposalRefNo = docObj.BaseDocNo;
            SelectedInfo.DocumentTypeCode = docObj.DocType;
            SelectedInfo.DocTypeDesc = docObj.DocTypeDesc;

            SelectedInfo.DecisionCode = docObj.DecisionCode;
            SelectedInfo.DecisionCodeSystem = docObj.DecisionCodeSystem;
            SelectedInfo.DecisionDesc = docObj.DecisionDesc;
            SelectedInfo.DecisionDescSystem = docObj.DecisionDescSystem;
            SelectedInfo.DecisionReason = docObj.DecisionReason;
            SelectedInfo.GracePeriodDays = P.GetGracePeriodDays(docObj);
            // The main status date always shows "-"; only the PMD date gets a real value.
            SelectedInfo.StatusDate = "-";

            //set conditional values
            SetConditionalValues(SelectedInfo, docObjForSuspense, docObj, command, UnderwritingProcessId, FromCurrentRecord);


            #region GET DOC INFO BASED ON TRANSACTION TYPE
            // Suspense amounts go into policy or proposal slots depending on document kind. An
            // alteration shows its base document's figures as policy amounts.
            if (docObj.IsAlteration)
            {
                SelectedInfo.SuspenseAmountRegularPolicy = docObjForSuspense.SuspenseAmountRegular;
                SelectedInfo.SuspenseAmountTopUpPolicy = docObjForSuspense.SuspenseAmountTopUp;

            }
            else if (docObj.IsPolicy)
            {
                // The first-year top-up is looked up by the illustration reference for a policy,
                // and by BaseDocNo for a quotation.
                firstYearTopUp = IllustrationHeaderUtility.GetFirstYearTOPUP(docObj.OrgId, docObj.BranchId, docObj.IllustrationRefNo, command);
                SelectedInfo.SuspenseAmountRegularPolicy = docObjForSuspense.SuspenseAmountRegular;
                SelectedInfo.SuspenseAmountTopUpPolicy = docObjForSuspense.SuspenseAmountTopUp;

                // A policy that is not yet posted also shows the suspense still held on its
                // proposal.
                if (!docObj.IsPosted) //policy suspense amount
                {
                    DocumentHeaderModelILAS ProposalDocObj = docObj.GetProposal(command).GetDocOnIssueCountOne(command); //get proposal suspense amount for policy
                    SelectedInfo.SuspenseAmountRegularProposal = ProposalDocObj.SuspenseAmountRegular;
                    SelectedInfo.SuspenseAmountTopUpProposal = ProposalDocObj.SuspenseAmountTopUp;
                }
                

            }
            else if (docObj.IsQuotation)
            {
                // A quotation's own suspense is shown as proposal suspense.
                firstYearTopUp = IllustrationHeaderUtility.GetFirstYearTOPUP(docObj.OrgId, docObj.BranchId, docObj.BaseDocNo, command);
                SelectedInfo.SuspenseAmountRegularProposal = docObjForSuspense.SuspenseAmountRegular;
                SelectedInfo.SuspenseAmountTopUpProposal = docObjForSuspense.SuspenseAmountTopUp;

                // Policy suspense is fetched only when the quotation has a converted key and is
                // not revised.
                if (docObj.IsConvertedToPolicy && !string.IsNullOrEmpty(docObj.ConvertedDocNoKey) && !docObj.IsRevised)
                {
                    DocumentHeaderModelILAS docObjPolicy = docObj.GetPolicy(command);
                    SelectedInfo.SuspenseAmountRegularPolicy = docObjPolicy.SuspenseAmountRegular;
                    SelectedInfo.SuspenseAmountTopUpPolicy = docObjPolicy.SuspenseAmountTopUp;
                }
            }

            //set from last alteration for Unit simulator based on current date
            if (FromUnitSimulator)
                DocHeaderUtilityILAS.SetFinancialValuesFromLastAlteration(docObj, command);


            // This runs after the simulator call above, so the simulator sees the figures that
            // call set on docObj.
            SelectedInfo.PaymentMode = docObj.PaymentMode;
            SelectedInfo.PaymentModeDesc = docObj.PaymentModeDesc;
            SelectedInfo.CNICNo = docObj.CNICNo;
            // The three name parts are joined with single spaces, so an empty middle name leaves
            // two spaces.
            SelectedInfo.Name = docObj.PersonalInfoMember.FirstName + " " + docObj.PersonalInfoMember.MiddleName + " " + docObj.PersonalInfoMember.LastName;
            SelectedInfo.BasicContributionModal = docObj.BasicContributionModal;
            SelectedInfo.RiderContributionModal = docObj.TotalRiderContributionModal();
            SelectedInfo.MainPlanLoading = docObj.TotalMainPlanLoadingContributionModal;
            SelectedInfo.RiderLoading = docObj.TotalRidersLoadingContributionModal;
            // Quotations have no installments and keep the contributions from the header.
            if (!docObj.IsQuotation)
            {
                List<DocInstallmentDataModel> _docInstallments = DocHeaderUtilityILAS.GetInstallments(docObj, command);
                // The list is refetched from the record chosen for suspense when working from the
                // current record, in the simulator, or when the endorsement number is zero.
                if (FromCurrentRecord || FromUnitSimulator || docObj.EndorsementNo.ToInt32() == 0)
                    _docInstallments = DocHeaderUtilityILAS.GetInstallments(docObjForSuspense, command, true);

                // The next unpaid installment (lowest SERIAL_NO not posted) sets the
                // contributions. Rider contribution has loadings removed: for example, 1500 minus
                // a main loading of 200 and a rider loading of 100 gives 1200.
                if (_docInstallments.Exists(d => !d.IsPosted))
                {
                    var NextInstToPay = _docInstallments.OrderBy(d => d.SERIAL_NO).Where(d => !d.IsPosted).First();
                    SelectedInfo.BasicContributionModal = NextInstToPay.GROSS_CONTRIBUTION;
                    SelectedInfo.RiderContributionModal = NextInstToPay.RIDER_CONTRIBUTION_MODAL - SelectedInfo.MainPlanLoading - SelectedInfo.RiderLoading;
                }
                else
                {
                    // With every installment posted, the last posted one is used instead. An empty
                    // list leaves the header values.
                    if (_docInstallments.Exists(d => d.IsPosted))
                    {
                        var LastInst = _docInstallments.OrderBy(d => d.SERIAL_NO).Where(d => d.IsPosted).Last();
                        SelectedInfo.BasicContributionModal = LastInst.GROSS_CONTRIBUTION;
                        SelectedInfo.RiderContributionModal = LastInst.RIDER_CONTRIBUTION_MODAL - SelectedInfo.MainPlanLoading - SelectedInfo.RiderLoading;
                    }
                }
            }

            // The commencement date must be in "dd/MM/yyyy" and is redisplayed with a three-letter
            // month.
            SelectedInfo.CommDate = docObj.CommDate.ToDateTime("dd/MM/yyyy").Value.ToString("dd-MMM-yyyy");
            SelectedInfo.SubProductDesc = docObj.ProductDesc;
            // Cash values are taken at today's date unless a settlement date is given. In that
            // case P's cache is cleared first, and the date string is passed as given.
            string DateFormat = DateTime.Now.ToString("dd/MM/yyyy");
            if (!string.IsNullOrEmpty(SettlementDate))
            {
                P.ClearCache();
                DateFormat = SettlementDate;
            }
            // Regular and ad hoc cash values are read separately from the record chosen for
            // suspense, each giving a total value and a unit count.
            var RegularCashValueModel = P.GetTotalCashValue(docObjForSuspense, ExchangeRate, command, DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION, DateFormat);
            var AdhocCashValueModel = P.GetTotalCashValue(docObjForSuspense, ExchangeRate, command, DocAllocationService.ALLOCATION_TYPE_ADHOC_CONTRIBUTION, DateFormat);
            SelectedInfo.CashValueRegular = RegularCashValueModel.GrandTotalCashValue;
            SelectedInfo.CashValueAdhoc = AdhocCashValueModel.GrandTotalCashValue;
            SelectedInfo.TotalUnitsAvailableRegular = RegularCashValueModel.TotalNoOfUnits;
            SelectedInfo.TotalUnitsAvailableAdhoc = AdhocCashValueModel.TotalNoOfUnits;
            SelectedInfo.PolicyTerm = docObj.PolicyTerm;
            SelectedInfo.PaymentTerm = docObj.PaymentTerm;
            SelectedInfo.FirstYearTopUp = firstYearTopUp;
            SelectedInfo.TotalPaidContributionRegular = DocHeaderUtilityILAS.GetTotalPaidInstallmentsAmount(docObjForSuspense, command);
            SelectedInfo.TotalPaidContributionAdhoc = DocHeaderUtilityILAS.GetTotalTopUpAllocated(docObjForSuspense, command);
            // The total is simply regular installments paid plus top-ups allocated.
            SelectedInfo.TotalPaidContribution = SelectedInfo.TotalPaidContributionRegular + SelectedInfo.TotalPaidContributionAdhoc;
            SelectedInfo.CurrentMemberAge = P.GetCurrentMemberAge(docObjForSuspense, DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION, command);

            // A nonzero TotalScore on the header is kept; only a zero score is recalculated, and a
            // result that is still zero skips the suitability lookup.
            string SuiteAnalysisFlagYN = CacheManager.GetReserveWord("SUITE_ANALYSIS");
            if (SuiteAnalysisFlagYN == "Y")
            {
                if (docObj.TotalScore != 0)
                    SelectedInfo.TotalScore = docObj.TotalScore;
                else
                    SelectedInfo.TotalScore = DocHeaderUtilityILAS.GetTotalScore(docObj);

                if (SelectedInfo.TotalScore != 0)
                {
                    SelectedInfo.SuitabilityAnalysisResult = DocHeaderUtilityILAS.GetSuitabilityAnalysis(docObj);
                }
            }


            // Lapse figures are fetched only on request and reported as absolute values.
            if (FetchReinstementAmounts)
            {
                SelectedInfo.TotalLapsedAmountRegular = Math.Abs(P.GetLapsedAmount(docObjForSuspense, DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION, command));
                SelectedInfo.TotalLapsedAmountAdhoc = Math.Abs(P.GetLapsedAmount(docObjForSuspense, DocAllocationService.ALLOCATION_TYPE_ADHOC_CONTRIBUTION, command));
                SelectedInfo.TotalLapsedChargesAmount = Math.Abs(P.GetLapseChargesAmount(docObjForSuspense, command));


                // An in-force document reports zero lapse amounts, whatever the lookups returned.
                if (docObjForSuspense.DocStatus == ProjectGlobalValues.DOC_STATUS_INFORCE || docObjForSuspense.DocStatus == ProjectGlobalValues.DOC_STATUS_INFORCE_INFORCE ||
                    docObjForSuspense.DocStatus == ProjectGlobalValues.DOC_STATUS_INFORCE_ANF || docObjForSuspense.DocStatus == ProjectGlobalValues.DOC_STATUS_INFORCE_REINSTATED)
                {
                    SelectedInfo.TotalLapsedAmountRegular = 0;
                    SelectedInfo.TotalLapsedAmountAdhoc = 0;
                    SelectedInfo.TotalLapsedChargesAmount = 0;
                }

            }

            //get report path
            StringBuilder SBRepoPath = new StringBuilder(@"select REPORT_PATH from IL_DOC_STATUS_SETUP_T ");
            // The report path is keyed by the reloaded header's own status, not by the local codes
            // set above, and the status is passed as text.
            SBRepoPath.Append(" WHERE ORG_ID=:ORG_ID");
            SBRepoPath.Append(" and STATUS_CODE=:STATUS_CODE ");
            OracleParameter[] RepoPathParams = new OracleParameter[] {
                new OracleParameter("ORG_ID", docObj.OrgId),
                new OracleParameter("STATUS_CODE", docObj.DocStatus.ToString())
            };
            DataTable DocReport = DB.ExecuteQuery(SBRepoPath.ToString(), RepoPathParams, command);
            if (DocReport.Rows.Count > 0)
            {
                SelectedInfo.StatusReportPath = DocReport.Rows[0][0].ToString();
            }

            // By default this is the latest day-end across all documents. The simulator replaces
            // it with the latest day-end for the record chosen for suspense.
            SelectedInfo.LastDayEndDate = GetLastDayEndDate(command);
            if (FromUnitSimulator)
                SelectedInfo.LastDayEndDate = GetLastDayEndDate(command, docObjForSuspense);



            // The filter comes from the header's GetWhereCondWithAlias on alias "a". Only the
            // first assignee row is used, and the name stays unset when there is none.
            StringBuilder SBAssigneeData = new StringBuilder(@"SELECT ast.ASSIGNEE_NAME FROM IL_DOC_ASSIGNEE_T a INNER JOIN IL_ASSIGNEE_SETUP_T AST ON a.ORG_ID = ast.ORG_ID AND a.ASSIGNEE_CODE = ast.ASSIGNEE_CODE ").Append(
                    docObj.GetWhereCondWithAlias("a"));

            DataTable dtAssigneeData = DB.ExecuteQuery(SBAssigneeData.ToString(), command);
            if (dtAssigneeData.Rows.Count > 0)
            {

                SelectedInfo.AssigneeName = dtAssigneeData.Rows[0][0].ToString();

            }
            // Indexation rates are stored as fractions and shown as percentages; for example, 0.05
            // becomes 5.
            SelectedInfo.ContributionIndex = docObj.ContributionIndexation * 100;
            SelectedInfo.SumCoveredIndex = docObj.SumCoveredIndexation * 100;
            #endregion

            return SelectedInfo;

        }
        #endregion
    }
}
