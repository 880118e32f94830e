/*
 * Runs the month-by-month unit allocation for a document and keeps its suspense balances in the
 * header table. RunMonthlyProcess first reloads the document at issue count one, fixes the date up
 * to which allocation runs, and counts the months from commencement to that date. It then walks
 * those months, choosing a due installment (or the last installment when none is due). It skips
 * months already allocated, calls RunMonthlyProcessInternal, and carries the suspense amounts it
 * returns into the next month. The reversal and gain-and-loss entry points each handle regular
 * contributions before ad hoc ones. The suspense getters and updaters read and write
 * ADVANCE_AMOUNT (regular) and TOPUP_AMOUNT (top-up) on IL_DOC_HEADER_T.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocAllocationService
    {
        /// <summary>
        /// CurrentDueDate is a "dd/MM/yyyy" string and may be empty. The shared alteration flags
        /// and AlterationEffectiveDate must be set on this instance before the call, because they
        /// change the end date, bypass the status check and force re-allocation of months already
        /// run.
        /// </summary>
        public void RunMonthlyProcess(DocumentHeaderModelILAS model, string CurrentDueDate, bool FromPosting, OracleCommand command, bool FromTopUp = false)
        {
            ClearCache();
            FromTopUpRequest = FromTopUp;
            DocHeaderUtilityILAS.ValidateDocInputValues(model);

            int LastAlterationNo = AlterationServiceILAS.GetLastAlterationDocNo(model, command);
            if (LastAlterationNo > 0)
            {
                string LastAlterationRefNo = AlterationServiceILAS.GetLastAlterationRefNo(model, LastAlterationNo, model.RefNo);
            }

            if (FromUnitSimulator)
            {
                // When driven from the unit simulator, an unposted alteration stops the run before
                // any installments are created.
                if (DocHeaderUtilityILAS.IsUnPostedAlterationFound(model, command)) throw new CustomException("Un-Posted Alteration Exist, Please Delete Alteration First");
            }

            // With no due date supplied, allocation runs up to the database system date.
            if (string.IsNullOrEmpty(CurrentDueDate))
                CurrentDueDate = GetSysdate(command);

            // For reinstatement and PMD release, the run ends one month before the alteration
            // effective date. For example, 15/06/2023 gives 15/05/2023.
            if (IsAlterationTypeReInstatement || IsAlterationTypePMDRelease)
            {
                DateTime ReInstatementStartDate = AlterationEffectiveDate.ToDateTime("dd/MM/yyyy").Value;
                ReInstatementStartDate = ReInstatementStartDate.AddMonths(-1);
                CurrentDueDate = ReInstatementStartDate.ToString("dd/MM/yyyy");
            }
            if (IsAlterationTypeReInstatementAfterProcess)
                CurrentDueDate = AlterationEffectiveDate;
            // The model is replaced by the issue-count-one version valid on the chosen date, so
            // everything below reads that version.
            model = model.GetDocOnIssueCountOne(command, CurrentDueDate);

            if (model.IsCancelled) throw new CustomException("Document is Cancelled");

            IllustrationHeaderDataModel illustration = model.GetIllustration(command);
            // The policy term comes from the illustration, not the header, and it caps the payment
            // date a few lines below.
            model.PolicyTerm = illustration.PolicyTerm;

            AllocationProcessDataModel ctx = GetInitialProcessModel(model, command);

            DateTime MonthAllocationDate = model.CommDate.ToDateTime("dd/MM/yyyy").Value;

            ctx.MonthAllocationDate = MonthAllocationDate.ToString("dd/MM/yyyy");

            ctx.TotalSuspenseAmount = model.SuspenseAmountRegular;
            ctx.FromPosting = FromPosting;
            DateTime CommDate = model.CommDate.ToDateTime("dd/MM/yyyy").Value;
            DateTime CurrentPaymentDate = CurrentDueDate.ToDateTime("dd/MM/yyyy").Value;
            DateTime PolicyTermDate = CommDate.AddYears(model.PolicyTerm);
            // The end date never passes term expiry. For example, commencement 01/01/2020 with a
            // 10-year term caps any later date at 01/01/2030.
            if (CurrentPaymentDate > PolicyTermDate) CurrentPaymentDate = PolicyTermDate;
            ctx.CurrentPaymentDate = CurrentPaymentDate.ToString("dd/MM/yyyy");
            // This counts calendar months inclusively and ignores the day. For example,
            // commencement 15/01/2020 and payment 10/04/2020 give |0*12 + 1 - 4| + 1 = 4 loop
            // passes. Because of Math.Abs, a payment date before commencement also gives a
            // positive count.
            int EntireTermMonth = Math.Abs((CommDate.Year - CurrentPaymentDate.Year) * 12 + CommDate.Month - CurrentPaymentDate.Month) + 1;
            // Installments are created before the status check and before the loop, so
            // GetDueInstallments below can find them.
            CreateInstallments(model, command, FromPosting);
            // A status missing from the dictionary counts as invalid, the same as a status mapped
            // to false.
            bool DocStatusValidForMonthlyProcess = ctx.DocStatusValidForMonthlyProcess.ContainsKey(model.DocStatus) && ctx.DocStatusValidForMonthlyProcess[model.DocStatus];
            // Posting and the three alteration kinds may run on a document whose status is
            // otherwise not allowed.
            if (FromPosting == false
                && DocStatusValidForMonthlyProcess == false
                && IsAlterationTypeReInstatement == false
                && IsAlterationTypeReInstatementAfterProcess == false
                && IsAlterationTypePMDRelease == false) throw new CustomException("Document Status not Valid for Monthly Process");

            // InstallmentSerialNumber is the index into the due list of the next installment to
            // take. RerunDates holds the due dates already taken. dInst keeps its value across
            // months.
            int InstallmentSerialNumber = 0;
            List<string> RerunDates = new List<string>();
            DocInstallmentDataModel dInst = null;
            for (int m = 1; m < EntireTermMonth + 1; m++)
            {
                // Due installments are looked up as of the start of the current month, so the list
                // can grow as the loop moves on.
                List<DocInstallmentDataModel> dues = GetDueInstallments(model, MonthAllocationDate.ToString("dd/MM/yyyy"), command);
                if (dues.Count > 0)
                {
                    if (dInst == null) dInst = dues[InstallmentSerialNumber];
                    // The next entry is taken only when the current installment's date is new, or
                    // when the due list's last index equals the counter. Otherwise the same
                    // installment is reused for this month. For example, with monthly dues of 1,
                    // then 2, then 3 entries, the picks are dues[0], dues[1] and dues[2]. If the
                    // list stays at one entry, dues[0] is reused.
                    if (RerunDates.Contains(dInst.DUE_DATE) == false || dues.Count - 1 == InstallmentSerialNumber)
                    {
                        dInst = dues[InstallmentSerialNumber];
                        RerunDates.Add(dInst.DUE_DATE);
                        InstallmentSerialNumber++;
                    }
                    // Only when posting the first installment must the regular suspense cover the
                    // whole due amount. Otherwise the run stops before any allocation.
                    if (FromPosting && dInst.SERIAL_NO == 1)
                    {
                        if (model.SuspenseAmountRegular < model.TotalDueSuspenseAmount(dInst))
                            throw new CustomException("Not Enough Suspense Amount to Allocate Units, Suspense Amount: " + model.SuspenseAmountRegular + ", Due Amount: " + model.TotalDueSuspenseAmount(dInst));
                    }
                    ctx.Existing = false;
                    ctx.MonthNo = m;
                    ctx.SumCovered = dInst.SUM_COVERED;
                    ctx.InstallmentNo = dInst.SERIAL_NO;
                    ctx.DueDate = dInst.DUE_DATE;
                    ctx.TransactionDate = ctx.MonthAllocationDate;
                    ctx.TransactionDateRequested = ctx.MonthAllocationDate;
                    ctx.InstallmentIsDue = true;
                    // When this month is already allocated, only the month date is advanced. The
                    // continue also skips the accounting call at the end of the loop.
                    // Reinstatement and PMD release ignore this check and reallocate.
                    bool AllocationAlreadyRun = UnitAllocationAlreadyRunForMonth(model, m, ctx, dInst, ctx.Existing, command);
                    if (AllocationAlreadyRun == true && IsAlterationTypeReInstatement == false && IsAlterationTypePMDRelease == false)
                    {
                        // The month date is always rebuilt from the commencement date, not from
                        // the previous month, so end-of-month clamping does not build up. For
                        // example, commencement 31/01/2021 gives 28/02/2021 and then 31/03/2021,
                        // not 28/03/2021.
                        MonthAllocationDate = ConversionExtensions.ToDateTime(model.CommDate, "dd/MM/yyyy").Value.AddMonths(ctx.MonthNo);
                        ctx.MonthAllocationDate = MonthAllocationDate.ToString("dd/MM/yyyy");
                        if (MonthAllocationDate > CurrentPaymentDate)
                            return;
                        else
                            continue;
                    }
                    // Cash values for regular and ad hoc units are taken as of this month's
                    // transaction date, before the allocation changes them.
                    ctx.PreviousCashValue = GetTotalCashValue(model, ctx.OfferSpread, command, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, ctx.TransactionDate).GrandTotalCashValue;
                    ctx.PreviousCashValueAdhoc = GetTotalCashValue(model, ctx.OfferSpread, command, ALLOCATION_TYPE_ADHOC_CONTRIBUTION, ctx.TransactionDate).GrandTotalCashValue;
                    // Suspense left over from this month becomes the starting balance for the next
                    // month.
                    AllocationResultDataModel result = RunMonthlyProcessInternal(model, ctx, dInst, command);
                    //--------- Add Suspense Balance from Previous Installment
                    ctx.TotalSuspenseAmount = result.TotalSuspenseAmount;
                    ctx.TopUpSuspenseAmount = result.TopUpSuspenseAmount;
                }
                else
                {
                    // With nothing due this month, the latest installment (which may be null)
                    // still supplies the sum covered and installment number. The month is marked
                    // as existing and not due, and its due date is the run's end date.
                    DocInstallmentDataModel installmentDataModel = GetLastInstallment(model, command);

                    ctx.Existing = true;
                    ctx.MonthNo = m;
                    if (installmentDataModel != null)
                    {
                        ctx.SumCovered = installmentDataModel.SUM_COVERED;
                        ctx.InstallmentNo = installmentDataModel.SERIAL_NO;
                    }
                    ctx.InstallmentIsDue = false;
                    ctx.DueDate = ctx.CurrentPaymentDate;
                    ctx.TransactionDate = ctx.MonthAllocationDate;
                    ctx.TransactionDateRequested = ctx.MonthAllocationDate;
                    bool AllocationAlreadyRun = UnitAllocationAlreadyRunForMonth(model, m, ctx, dInst, ctx.Existing, command);
                    if (AllocationAlreadyRun == true && IsAlterationTypeReInstatement == false && IsAlterationTypePMDRelease == false)
                    {
                        MonthAllocationDate = ConversionExtensions.ToDateTime(model.CommDate, "dd/MM/yyyy").Value.AddMonths(ctx.MonthNo);
                        ctx.MonthAllocationDate = MonthAllocationDate.ToString("dd/MM/yyyy");
                        if (MonthAllocationDate > CurrentPaymentDate)
                            return;
                        else
                            continue;
                    }
                    ctx.PreviousCashValue = GetTotalCashValue(model, ctx.OfferSpread, command, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, ctx.TransactionDate).GrandTotalCashValue;
                    ctx.PreviousCashValueAdhoc = GetTotalCashValue(model, ctx.OfferSpread, command, ALLOCATION_TYPE_ADHOC_CONTRIBUTION, ctx.TransactionDate).GrandTotalCashValue;
                    AllocationResultDataModel result = RunMonthlyProcessInternal(model, ctx, installmentDataModel, command);
                    //--------- Add Suspense Balance from Previous Installment
                    ctx.TotalSuspenseAmount = result.TotalSuspenseAmount;
                    ctx.TopUpSuspenseAmount = result.TopUpSuspenseAmount;
                }
                
                // Accounting runs once per processed month, after allocation, using the
                // transaction types collected in ctx.
                if (RunProcessWithAcounting) CallAccountingProcess(model, ctx, ctx.TransTypes, command);
                MonthAllocationDate = ConversionExtensions.ToDateTime(model.CommDate, "dd/MM/yyyy").Value.AddMonths(ctx.MonthNo);
                ctx.MonthAllocationDate = MonthAllocationDate.ToString("dd/MM/yyyy");

                // The loop stops once the next month would start after the end date, even if
                // months remain in the counted range.
                if (MonthAllocationDate > CurrentPaymentDate)
                    return;
            }
        }

        /// <summary>
        /// Returns true when a unit-posted premium transaction exists on the due date of the
        /// lowest-numbered installment. First() throws if the document has no installments.
        /// </summary>
        public bool IsPolicyFirstDayEndRun(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            DocInstallmentDataModel firstInstallment = (from i in DocHeaderUtilityILAS.GetInstallments(doc, command) orderby i.SERIAL_NO select i).First();

            StringBuilder sb = new StringBuilder("select 'y' from IL_DOC_ALLOC_DTL_BREAKUP_T ");
            sb.Append(DB.GetWhereFromParam(doc.GetWhereParams));
            sb.Append(" and trunc(TRANSACTION_DATE) = to_date('").Append(firstInstallment.DUE_DATE).Append("','").Append(DateFormats.DD_MM_YYYY).Append("') ");
            sb.Append(" and TRANSACTION_TYPE='").Append(TRANSACTION_TYPE_PREMIUM).Append("' ");
            // A null UNIT_POSTING_TAG is treated as 'N', so only rows explicitly tagged 'Y' count.
            sb.Append(" and ").Append(DBSyntax.NVL).Append("(UNIT_POSTING_TAG,'N')='Y' ");
            DataTable dt = DB.ExecuteQuery(sb.ToString(), doc.GetWhereParams, command);
            return dt.Rows.Count > 0;
        }

        /// <summary>
        /// Reverses every allocation of the given type for the document, one by one through
        /// RunMonthlyProcessReversal. When there are none, nothing happens.
        /// </summary>
        public void CallReversalProcess(DocumentHeaderModelILAS model, int AllocationType, OracleCommand command, bool IsCancellationAlteration = false)
        {
          
            bool Done = false;
            // Descending ALLOCATION_ID order means the most recent allocation is reversed first.
            StringBuilder sb = new StringBuilder("select ALLOCATION_ID from IL_DOC_ALLOCATIONHD_T ").Append(DB.GetWhereFromParam(model.GetWhereParams))
                .Append(" and ALLOCATION_TYPE='").Append(AllocationType).Append("' order by ALLOCATION_ID desc ");
            DataTable dt = DB.ExecuteQuery(sb.ToString(), model.GetWhereParams, command);
            foreach (DataRow dr in dt.Rows)
            {
                int AllocationId = Convert.ToInt32(dr["ALLOCATION_ID"].ToString());
                RunMonthlyProcessReversal(model, AllocationId, 0, command);
                Done = true;
            }
        }
        /// <summary>
        /// Reloads the document as of the alteration effective date, then reverses regular
        /// allocations before ad hoc ones.
        /// </summary>
        public void CallReversalProcessForCancellation(DocumentHeaderModelILAS model, OracleCommand command)
        {
            DocHeaderUtilityILAS.ValidateDocInputValues(model);
            model = model.GetDocOnIssueCountOne(command, AlterationEffectiveDate);
            CallReversalProcess(model, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, command, true);
            CallReversalProcess(model, ALLOCATION_TYPE_ADHOC_CONTRIBUTION, command, true);
        }

        /// <summary>
        /// Reloads the document as of the posting date, then runs the cancellation gain-and-loss
        /// step for regular and then ad hoc allocations with that same date.
        /// </summary>
        public void ProcessForCancellationGainAndLoss(DocumentHeaderModelILAS model, string PostingDate, OracleCommand command)
        {
            DocHeaderUtilityILAS.ValidateDocInputValues(model);
            model = model.GetDocOnIssueCountOne(command, PostingDate);
            ProcessForCancellationGainAndLossInternal(model, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, command, PostingDate);
            ProcessForCancellationGainAndLossInternal(model, ALLOCATION_TYPE_ADHOC_CONTRIBUTION, command, PostingDate);
        }

        /// <summary>
        /// Passing a null proposal lets the inner overload look up the proposal itself when it
        /// needs to write to it.
        /// </summary>
        public void UpdateRegularSuspenseAmount(DocumentHeaderModelILAS model, double SuspenseAmount, OracleCommand command, bool FromPosting = false)
        {
            // This overload passes FromPosting through to the inner call.
            UpdateRegularSuspenseAmount(model, null, SuspenseAmount, command, FromPosting);
        }

        /// <summary>
        /// Writes the regular suspense amount to ADVANCE_AMOUNT. For an issuance-pending document
        /// outside posting, it writes to the proposal. In every other case, it writes to the
        /// issue-count-one, endorsement-zero header of the model.
        /// </summary>
        public void UpdateRegularSuspenseAmount(DocumentHeaderModelILAS model, DocumentHeaderModelILAS proposal, double SuspenseAmount, OracleCommand command, bool FromPosting = false)
        {
            // A model without a base document key is replaced by the policy found through its
            // reference key.
            if (string.IsNullOrEmpty(model.BaseDocNoKey))
                model = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, "O", ProjectGlobalValues.DOC_TYPE_POLICY, command, false).GetDocOnIssueCountOne(command);

            // A quotation is its own proposal, so no lookup is made for it.
            if (model.IsQuotation) proposal = model;

            // Both the FromPosting argument and the instance's FromPostingInternal flag must be
            // false to take the proposal path.
            if (model.DocStatus == ProjectGlobalValues.DOC_STATUS_ISSUANCE_PENDING && !FromPosting && !FromPostingInternal)
            {
                if(proposal == null) proposal = model.GetProposal(command).GetDocOnIssueCountOne(command);

                // The proposal update also clears POLICY_POSTED. Its filter leaves out issue count
                // and endorsement, so it is not narrowed to one issue or endorsement.
                StringBuilder sb = new StringBuilder("update IL_DOC_HEADER_T  ");
                sb.Append(" set POLICY_POSTED=null ");
                sb.Append(" , ADVANCE_AMOUNT='").Append(SuspenseAmount).Append("' ");
                // Single quotes in the user name are doubled so the name stays inside the SQL
                // string literal.
                sb.Append(" ,LAST_UPDATED_BY='").Append((UserGlobals.GetUserName() ?? "").Replace("'", "''")).Append("' ");
                sb.Append(" , LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append("  ").Append(DB.GetWhereFromParam(proposal.GetWhereParamsWihoutIssueCountAndEndorsement));
                DB.ExecuteDML(sb.ToString(), proposal.GetWhereParamsWihoutIssueCountAndEndorsement, command);
            }
            else
            {
                // This changes the passed model's IssueCount and EndorsementNo, so the caller sees
                // issue count one and endorsement zero afterwards.
                model.IssueCount = "1";
                model.EndorsementNo = "0";
                StringBuilder sb = new StringBuilder("update IL_DOC_HEADER_T  ");
                sb.Append(" set ADVANCE_AMOUNT='").Append(SuspenseAmount).Append("' ");
                sb.Append(" ,LAST_UPDATED_BY='").Append((UserGlobals.GetUserName() ?? "").Replace("'", "''")).Append("' ");
                sb.Append(" , LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append("  ").Append(DB.GetWhereFromParam(model.GetWhereParams));
                DB.ExecuteDML(sb.ToString(), model.GetWhereParams, command);
            }
        }

        /// <summary>
        /// Reads TOPUP_AMOUNT from the issue-count-one, endorsement-zero header, with null read as
        /// 0 and no matching row giving 0.
        /// </summary>
        public static double GetTopUpAmount(DocumentHeaderModelILAS model, OracleCommand command)
        {
            double SuspenseAmount = 0;
            // The model is changed in place so that GetWhereParams selects that header.
            model.IssueCount = "1";
            model.EndorsementNo = "0";
            string query = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(TOPUP_AMOUNT,0) FROM IL_DOC_HEADER_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).ToString();
            DataTable dt = DB.ExecuteQuery(query, model.GetWhereParams, command);
            if (dt.Rows.Count > 0)
            {
                SuspenseAmount = Convert.ToDouble(dt.Rows[0][0].ToString());
            }
            return SuspenseAmount;
        }


        /// <summary>
        /// Reads ADVANCE_AMOUNT the same way as GetTopUpAmount reads TOPUP_AMOUNT. It also sets the
        /// model to issue count one and endorsement zero, and returns 0 for a null value or a
        /// missing row.
        /// </summary>
        public static double GetRegularSuspenseAmount(DocumentHeaderModelILAS model, OracleCommand command)
        {
            double SuspenseAmount = 0;
            model.IssueCount = "1";
            model.EndorsementNo = "0";
            string query = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(ADVANCE_AMOUNT,0) FROM IL_DOC_HEADER_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).ToString();
            DataTable dt = DB.ExecuteQuery(query, model.GetWhereParams, command);
            if (dt.Rows.Count > 0)
            {
                SuspenseAmount = Convert.ToDouble(dt.Rows[0][0].ToString());
            }
            return SuspenseAmount;
        }

        /// <summary>
        /// Passing a null proposal lets the inner overload look up the proposal itself when it
        /// needs to write to it.
        /// </summary>
        public void UpdateTopUpSuspenseAmount(DocumentHeaderModelILAS model, double SuspenseAmount, OracleCommand command, bool FromPosting = false)
        {
            // As with the regular overload, FromPosting is passed through to the inner call.
            UpdateTopUpSuspenseAmount(model, null, SuspenseAmount, command, FromPosting);
        }

        /// <summary>
        /// Follows the same branching as the regular-suspense update, but writes TOPUP_AMOUNT
        /// instead of ADVANCE_AMOUNT.
        /// </summary>
        public void UpdateTopUpSuspenseAmount(DocumentHeaderModelILAS model, DocumentHeaderModelILAS proposal, double SuspenseAmount, OracleCommand command, bool FromPosting = false)
        {
            if (string.IsNullOrEmpty(model.BaseDocNoKey))
                model = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, "O", ProjectGlobalValues.DOC_TYPE_POLICY, command, false).GetDocOnIssueCountOne(command);
            if (model.IsQuotation) proposal = model; 

            if (model.DocStatus == ProjectGlobalValues.DOC_STATUS_ISSUANCE_PENDING && !FromPosting && !FromPostingInternal)
            {

                if (proposal == null) proposal = model.GetProposal(command).GetDocOnIssueCountOne(command);
                // Unlike the regular update, this leaves POLICY_POSTED alone and filters with the
                // proposal's full where parameters, including issue count.
                StringBuilder sb = new StringBuilder("update IL_DOC_HEADER_T set TOPUP_AMOUNT='").Append(SuspenseAmount).Append("',LAST_UPDATED_BY='").Append((UserGlobals.GetUserName() ?? "").Replace("'", "''")).Append("', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + "  ").Append(DB.GetWhereFromParam(proposal.GetWhereParams));
                DB.ExecuteDML(sb.ToString(), proposal.GetWhereParams, command);
            }
            else
            {
                // This changes the caller's model to issue count one and endorsement zero before
                // it builds the filter.
                model.IssueCount = "1";
                model.EndorsementNo = "0";
                StringBuilder sb = new StringBuilder("update IL_DOC_HEADER_T  ");
                sb.Append(" set TOPUP_AMOUNT='").Append(SuspenseAmount).Append("' ");
                sb.Append(" ,LAST_UPDATED_BY='").Append((UserGlobals.GetUserName() ?? "").Replace("'", "''")).Append("' ");
                sb.Append(" , LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax()).Append("  ").Append(DB.GetWhereFromParam(model.GetWhereParams));
                DB.ExecuteDML(sb.ToString(), model.GetWhereParams, command);
            }
        }
    }
}
