/*
 * Runs the monthly allocation for one document and moves it between status codes, and separately
 * allocates a top-up contribution. RunMonthlyProcessAfterStatusChecking reads dates, the grace
 * period, the count of paid contributions and the total cash value. It then picks a status change
 * (ANF, lapse for non-payment, lapse charged, paid-up auto or forfeited) and calls
 * RunMonthlyProcessFinal, which inserts the allocations and packs them with the suspense amounts.
 * RunAllocationProcessForTopUp loads the policy, builds a process model, lets ProcessForTopUp
 * insert an adhoc header and detail and tag the top-up suspense rows, then adds a unit adjustment,
 * commissions and accounting. The GetMaxSerialNo helpers return the next free number (max + 1) in
 * several allocation tables. The same OracleCommand is passed to every query and change, so they
 * all run on one command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;
using System.Web;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models.GLAS;
using System.Data.SqlClient;


namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocAllocationService
    {

        /// <summary>
        /// Chooses one path in this order: a call from posting, a paid-up request, reinstatement,
        /// PMD release, or the status checks for an ordinary month. The result starts with null
        /// allocations and the suspense amounts of ProcessModel. Allocations are filled in only
        /// where RunMonthlyProcessFinal runs, so a path that only changes status returns null
        /// allocations. Examples are the paid-up request and a lapse where the installment stays
        /// unposted.
        /// </summary>
        public WelneLix.Models.ILAS.AllocationResultDataModel RunMonthlyProcessAfterStatusChecking(Models.ILAS.DocumentHeaderModelILAS model, Models.ILAS.AllocationProcessDataModel ProcessModel, Models.GLAS.DocInstallmentDataModel installment, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            AllocationResultDataModel ResultModel = new AllocationResultDataModel();
            ResultModel.allocations = null;
            ResultModel.TotalSuspenseAmount = ProcessModel.TotalSuspenseAmount;
            ResultModel.TopUpSuspenseAmount = ProcessModel.TopUpSuspenseAmount;
            // Each of the three strings must be in dd/MM/yyyy form, and .Value assumes the
            // conversion produced a date. issueDate is the commencement date, tDate the current
            // payment date and actDate the due date.
            DateTime issueDate = model.CommDate.ToDateTime("dd/MM/yyyy").Value;
            DateTime tDate = ProcessModel.CurrentPaymentDate.ToDateTime("dd/MM/yyyy").Value;
            DateTime actDate = ProcessModel.DueDate.ToDateTime("dd/MM/yyyy").Value;

            // When the document has no last due installment date, diffInMonths_GracePeriod stays 0
            // and isGracePeriodReached stays false. The lapse branch below then cannot be entered.
            DateTime? lastDueDate = GetLastDueInstallmentDueDate(model, command);

            bool isGracePeriodReached = false;
            int diffInMonths_GracePeriod = 0;
            if (lastDueDate.HasValue)
            {
                diffInMonths_GracePeriod = GetDiffInMonths(tDate, lastDueDate.Value);

                DateTime lastActualDueDate = lastDueDate.Value;
                if (!installment.IsPosted)
                {
                    if (BasedOnUpToDate)
                    {
                        // Grace is reached when there are no grace days and the payment date
                        // equals the due date, or when the day count since the last due date,
                        // counted inclusively, exceeds the grace days. Example: last due
                        // 01/03/2023, tDate 31/03/2023 gives 30 days + 1 = 31, which is over 30
                        // grace days. This is only evaluated for an unposted installment and when
                        // BasedOnUpToDate is set.
                        isGracePeriodReached = (ProcessModel.GracePeriodDays == 0 && actDate == tDate) || (RoundingExtensions.Round((tDate - lastActualDueDate).TotalDays + 1, 0) > ProcessModel.GracePeriodDays);
                    }
                }
            }

            DateTime annExcessEffectiveDate = issueDate.AddMonths(ProcessModel.ProductInfo.ANF_MONTHS_AFTER_COMM);

            // Integer division truncates, so 25 / 12 gives 2. A divisor of 0 would throw
            // DivideByZeroException.
            int totalP_ANFMonths = ProcessModel.ProductInfo.ANF_MONTHS_AFTER_COMM / GetPaymentModeDivisorPerYear(model);
            // The paid count is compared with totalP_ANFMonths to decide whether the document may
            // move to ANF. It is read again after every allocation, because the allocation can
            // change it.
            int contCount = GetPaidContributions(model, command);
            bool HasPaidAllP_ANFInstalls = contCount >= totalP_ANFMonths;

            int diffInMonths_ANF = GetDiffInMonths(tDate, issueDate);
            // Math.Abs makes the test independent of the sign GetDiffInMonths returns for these
            // argument orders.
            bool ANF_EffectiveDateReached = Math.Abs(diffInMonths_ANF) >= ProcessModel.ProductInfo.ANF_MONTHS_AFTER_COMM;
            bool ValidationPeriodExpired = diffInMonths_GracePeriod >= ProcessModel.ProductInfo.ANF_VALID_MONTHS;
            // This first cash value test uses a strict greater-than. Inside the ANF branch the
            // test is greater-or-equal, and in the paid-up-auto branch it is strict again, so a
            // value equal to MIN_RESIDUAL_VALUE counts differently in each place.
            bool MinCashValueChecksConditionMet = GetTotalCashValue(model, ProcessModel, command) > ProcessModel.ProductInfo.MIN_RESIDUAL_VALUE;
            int YearsFor_Reinstatement = ProcessModel.ProductInfo.LAPSE_REINSTATE_YEARS;
            int diffInYearsFromLapse_ReInstateCheck = GetDiffInYears(GetDateFromHistory(model, ProjectGlobalValues.DOC_STATUS_LAPSE_FORFEITED, command), tDate);

            // A call from posting skips every status check. It allocates, recounts the paid
            // contributions and clears FromPosting, so a later call with the same ProcessModel
            // takes the status path. Then it stores the regular and adhoc cash values as of
            // TransactionDate, after this allocation, as the previous values.
            if (ProcessModel.FromPosting)
            {
                ResultModel = RunMonthlyProcessFinal(model, ProcessModel, installment, command);
                contCount = GetPaidContributions(model, command);
                HasPaidAllP_ANFInstalls = contCount >= totalP_ANFMonths;
                ProcessModel.FromPosting = false;
                ProcessModel.PreviousCashValue = GetTotalCashValue(model, ProcessModel.OfferSpread, command, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, ProcessModel.TransactionDate).GrandTotalCashValue;
                ProcessModel.PreviousCashValueAdhoc = GetTotalCashValue(model, ProcessModel.OfferSpread, command, ALLOCATION_TYPE_ADHOC_CONTRIBUTION, ProcessModel.TransactionDate).GrandTotalCashValue;
            }
            else if (ProcessModel.IsAlterationTypePaidUpRequested)
            {

                // A paid-up request only changes the status; no allocation is inserted here.
                DocHeaderUtilityILAS.ChangeDocStatusFromMonthlyProcess(model, ProjectGlobalValues.DOC_STATUS_PAID_UP_REQUESTED, ProcessModel, command);
            }
            else if (ProcessModel.IsAlterationTypeReInstatement)
            {
                // ReinstatementEntered makes the reinstatement processing run once per
                // ProcessModel, even when this method is called for several months. The PMD
                // release branch uses the same flag, so either step marks both as done.
                if (!ProcessModel.ReinstatementEntered)
                {
                    ProcessForReInstatementProcess(model, ProcessModel.MonthNo, command);
                    ProcessModel.ReinstatementEntered = true;
                }

                // The requested transaction date is set to the alteration effective date before
                // allocating, so RunMonthlyProcessFinal sees it.
                ProcessModel.TransactionDateRequested = AlterationEffectiveDate;

                ResultModel = RunMonthlyProcessFinal(model, ProcessModel, installment, command);
            }
            else if (ProcessModel.IsAlterationTypePMDRelease)
            {

                // This works like the reinstatement branch above, but runs the PMD release
                // processing instead.
                if (!ProcessModel.ReinstatementEntered)
                {
                    ProcessForPMDReleaseProcess(model, command);
                    ProcessModel.ReinstatementEntered = true;
                }
                ProcessModel.TransactionDateRequested = AlterationEffectiveDate;

                ResultModel = RunMonthlyProcessFinal(model, ProcessModel, installment, command);
            }
            else
            {

                // Refreshes the paid count before the status checks, because earlier calls in the
                // same run may have added contributions.
                contCount = GetPaidContributions(model, command);
                HasPaidAllP_ANFInstalls = contCount >= totalP_ANFMonths;

                // Entered when the status is INFORCE_INFORCE, INFORCE, INFORCE_REINSTATED or
                // INFORCE_ANF. The outer negation of the three inequalities is the same as "status
                // is one of them".
                if (!(model.DocStatus != ProjectGlobalValues.DOC_STATUS_INFORCE_INFORCE && model.DocStatus != ProjectGlobalValues.DOC_STATUS_INFORCE
                    && model.DocStatus != ProjectGlobalValues.DOC_STATUS_INFORCE_REINSTATED)
                 || model.DocStatus == ProjectGlobalValues.DOC_STATUS_INFORCE_ANF)
                {
                    // With a partial surrender, any in-force status other than plain INFORCE is
                    // reset to INFORCE before allocating.
                    if (ProcessModel.PartialSurrenderExists && !(model.DocStatus == ProjectGlobalValues.DOC_STATUS_INFORCE))
                    {

                        DocHeaderUtilityILAS.ChangeDocStatusFromMonthlyProcess(model, ProjectGlobalValues.DOC_STATUS_INFORCE, ProcessModel, command);
                        ResultModel = RunMonthlyProcessFinal(model, ProcessModel, installment, command);
                        contCount = GetPaidContributions(model, command);
                        HasPaidAllP_ANFInstalls = contCount >= totalP_ANFMonths;
                    }
                    else
                    {
                        // This is the lapse test. The installment is unposted, something is due,
                        // the suspense is short of the due amount, and grace is reached. If any
                        // part is false, the else branch simply allocates.
                        if ((!installment.IsPosted &&
                        model.TotalDueSuspenseAmount(installment,false) > 0 && ProcessModel.TotalSuspenseAmount < model.TotalDueSuspenseAmount(installment, false)) && isGracePeriodReached)
                        {


                            // The document moves to ANF instead of lapsing only when it is not
                            // already ANF, the product's non-payment status is ANF, enough
                            // contributions are paid and the ANF month count has passed since
                            // issue.
                            if (model.DocStatus != ProjectGlobalValues.DOC_STATUS_ANF && ProcessModel.ProductInfo.NON_PAYMENT_STATUS == ProjectGlobalValues.DOC_STATUS_ANF && HasPaidAllP_ANFInstalls && ANF_EffectiveDateReached)
                            {

                                // The ANF effective date is the issue date plus
                                // ANF_MONTHS_AFTER_COMM months plus the grace days. Example: issue
                                // 15/01/2020, 24 months and 30 grace days give 15/01/2022 + 30
                                // days = 14/02/2022.
                                DocHeaderUtilityILAS.ChangeDocStatus(model, "Status Changed During Monthly Process", ProjectGlobalValues.DOC_STATUS_ANF, issueDate.AddMonths(ProcessModel.ProductInfo.ANF_MONTHS_AFTER_COMM).AddDays(ProcessModel.GracePeriodDays).ToString("dd/MM/yyyy"), command);
                                ResultModel = RunMonthlyProcessFinal(model, ProcessModel, installment, command);
                                contCount = GetPaidContributions(model, command);
                                HasPaidAllP_ANFInstalls = contCount >= totalP_ANFMonths;
                            }
                            else
                            {

                                if (!installment.IsPosted)
                                {
                                    // The lapse takes effect at the transaction date plus the
                                    // grace days, not at the payment date.
                                    DateTime tDateStatusUpdation = ProcessModel.TransactionDate.ToDateTime("dd/MM/yyyy").Value;
                                    DateTime newStatusEffDate = tDateStatusUpdation.AddDays(ProcessModel.GracePeriodDays);
                                    // The allocation runs before the lapse. IsPosted is read again
                                    // afterwards, so if the allocation posts the installment,
                                    // neither the lapse status nor the lapse processing is
                                    // applied.
                                    ResultModel = RunMonthlyProcessFinal(model, ProcessModel, installment, command);

                                    if (!installment.IsPosted)
                                    {
                                        // The status is changed before ProcessForLapseProcess
                                        // runs, and the same effective date string is passed to
                                        // both.
                                        DocHeaderUtilityILAS.ChangeDocStatus(model, "Status Changed During Monthly Process", ProjectGlobalValues.DOC_STATUS_LAPSE_NON_PAYMENT, newStatusEffDate.ToString("dd/MM/yyyy"), command);
                                        diffInYearsFromLapse_ReInstateCheck = GetDiffInYears(GetDateFromHistory(model, ProjectGlobalValues.DOC_STATUS_LAPSE_NON_PAYMENT, command), tDate);
                                        ProcessForLapseProcess(model, newStatusEffDate.ToString("dd/MM/yyyy"), ProcessModel.MonthNo, command);
                                    }
                                }

                            }

                        }
                        else
                        {
                            ResultModel = RunMonthlyProcessFinal(model, ProcessModel, installment, command);
                            contCount = GetPaidContributions(model, command);
                            HasPaidAllP_ANFInstalls = contCount >= totalP_ANFMonths;
                        }
                    }
                }

                // Lapse charges apply to documents that have lapsed for non-payment and are not
                // yet charged. The months since the lapse are measured from the lapse date in the
                // status history.
                if (model.DocStatus == ProjectGlobalValues.DOC_STATUS_LAPSE_NON_PAYMENT || model.DocStatus == ProjectGlobalValues.DOC_STATUS_LAPSE_CHARGED)
                {
                    DateTime? lDate = GetDateFromHistory(model, ProjectGlobalValues.DOC_STATUS_LAPSE_NON_PAYMENT, command);
                    diffInYearsFromLapse_ReInstateCheck = GetDiffInYears(lDate, tDate);
                    // Whole years are turned into months, so 1 year and 5 months counts as 12.
                    // Only when fewer than one whole year has passed are the months counted
                    // directly.
                    int AmtCalc = diffInYearsFromLapse_ReInstateCheck * 12;
                    // Example: with 0 years, if GetDiffInMonths returns 4 and LAPSE_CHARGES_MONTHS
                    // is 3, AmtCalc is 4 and the charge test below passes.
                    if (diffInYearsFromLapse_ReInstateCheck == 0 && ProcessModel.ProductInfo.LAPSE_CHARGES_MONTHS != 0 && lDate.HasValue)
                        AmtCalc = Math.Abs(GetDiffInMonths(lDate.Value, tDate));
                    // A LAPSE_CHARGES_MONTHS of 0 turns charges off. The LAPSE_CHARGED check stops
                    // a second charge once the status has changed.
                    if (ProcessModel.ProductInfo.LAPSE_CHARGES_MONTHS != 0 && AmtCalc >= ProcessModel.ProductInfo.LAPSE_CHARGES_MONTHS &&
                        !(model.DocStatus == ProjectGlobalValues.DOC_STATUS_LAPSE_CHARGED))
                    {
                        DateTime baseDate = ProcessModel.TransactionDate.ToDateTime("dd/MM/yyyy").Value;
                        // The charge date is the lapse date plus LAPSE_CHARGES_MONTHS. The
                        // transaction date is used as the base only when the history has no lapse
                        // date.
                        DateTime newStatusEffDate_Charges = (baseDate).AddMonths(ProcessModel.ProductInfo.LAPSE_CHARGES_MONTHS);
                        if (lDate.HasValue)
                            newStatusEffDate_Charges = lDate.Value.AddMonths(ProcessModel.ProductInfo.LAPSE_CHARGES_MONTHS);

                        // With no day-end posting date the date check passes. Otherwise the
                        // day-end date must be on or after the charge date.
                        bool IsDtLesser = true;
                        if (!string.IsNullOrEmpty(PostingDateDayEnd))
                        {
                            IsDtLesser = PostingDateDayEnd.ToDateTime("dd/MM/yyyy").Value.Date >= newStatusEffDate_Charges.Date;
                        }
                        // This compares the calendar months, year and month together, of the two dates.
                        if ((tDate.Year * 12 + tDate.Month) >= (newStatusEffDate_Charges.Year * 12 + newStatusEffDate_Charges.Month) && IsDtLesser)
                        {
                            // Example: tDate 05/04/2023 and charge date 28/04/2023 are in the same
                            // month, so this runs even though the day is later. The charges are
                            // processed before the status becomes LAPSE_CHARGED.
                            ProcessForLapseCharges(model, newStatusEffDate_Charges.ToString("dd/MM/yyyy"), ProcessModel.MonthNo, command, null);
                            DocHeaderUtilityILAS.ChangeDocStatus(model, "Status Changed During Monthly Process", ProjectGlobalValues.DOC_STATUS_LAPSE_CHARGED, newStatusEffDate_Charges.ToString("dd/MM/yyyy"), command);
                        }

                    }
                }

                // The last due date is read again because the allocations and status changes above
                // may have changed the installments. ValidationPeriodExpired is recomputed from
                // it.
                lastDueDate = GetLastDueInstallmentDueDate(model, command);
                if (lastDueDate.HasValue)
                {
                    diffInMonths_GracePeriod = GetDiffInMonths(tDate, lastDueDate.Value);

                    ValidationPeriodExpired = diffInMonths_GracePeriod >= ProcessModel.ProductInfo.ANF_VALID_MONTHS;
                }

                // This check and the paid-up-auto and forfeited checks below are separate ifs. A
                // document that changes status here is checked again by the later blocks in the
                // same call.
                if (model.DocStatus == ProjectGlobalValues.DOC_STATUS_ANF)
                {

                    // The suspense covers the amount due, so the allocation runs first. What
                    // follows depends on how the payment date compares with the new last due date.
                    if (model.TotalDueSuspenseAmount(installment, false) > 0 && ProcessModel.TotalSuspenseAmount >= model.TotalDueSuspenseAmount(installment, false))
                    {


                        ResultModel = RunMonthlyProcessFinal(model, ProcessModel, installment, command);
                        contCount = GetPaidContributions(model, command);
                        HasPaidAllP_ANFInstalls = contCount >= totalP_ANFMonths;

                        lastDueDate = GetLastDueInstallmentDueDate(model, command);
                        bool CurrentDate_Less_LastDueDate = false;
                        if (lastDueDate.HasValue)
                            CurrentDate_Less_LastDueDate = tDate < lastDueDate.Value;

                        if (lastDueDate.HasValue)
                        {
                            diffInMonths_GracePeriod = GetDiffInMonths(tDate, lastDueDate.Value);
                            ValidationPeriodExpired = diffInMonths_GracePeriod >= ProcessModel.ProductInfo.ANF_VALID_MONTHS;
                        }

                        // If the payment date is now before the last due date, the arrears are
                        // cleared and the document returns to INFORCE_ANF.
                        if (CurrentDate_Less_LastDueDate)
                        {
                            // This overwrites TransactionDate on the shared ProcessModel. The
                            // caller sees the day-end posting date afterwards.
                            ProcessModel.TransactionDate = PostingDateDayEnd;
                            DocHeaderUtilityILAS.ChangeDocStatusFromMonthlyProcess(model, ProjectGlobalValues.DOC_STATUS_INFORCE_ANF, ProcessModel, command);
                        }
                        else
                        {
                            // The validation period has run out. A document whose cash value is at
                            // least the minimum becomes paid-up auto; otherwise it is forfeited
                            // and the lapse processing runs.
                            if (ValidationPeriodExpired)
                            {
                                MinCashValueChecksConditionMet = GetTotalCashValue(model, ProcessModel, command) >= ProcessModel.ProductInfo.MIN_RESIDUAL_VALUE;
                                if (MinCashValueChecksConditionMet)
                                {
                                    DateTime? ANF_Date = GetDateFromHistory(model, ProjectGlobalValues.DOC_STATUS_ANF, command);
                                    DateTime ANFExpDate = ProcessModel.TransactionDate.ToDateTime("dd/MM/yyyy").Value;
                                    if (ANF_Date.HasValue)
                                        ANFExpDate = ANF_Date.Value.AddMonths(ProcessModel.ProductInfo.ANF_VALID_MONTHS);
                                    DocHeaderUtilityILAS.ChangeDocStatus(model, "Status Changed During Monthly Process", ProjectGlobalValues.DOC_STATUS_PAID_UP_AUTO, ANFExpDate.ToString("dd/MM/yyyy"), command);
                                    ResultModel = RunMonthlyProcessFinal(model, ProcessModel, installment, command);
                                    contCount = GetPaidContributions(model, command);
                                    HasPaidAllP_ANFInstalls = contCount >= totalP_ANFMonths;
                                }
                                else
                                {
                                    // The forfeit uses the transaction date of the process model,
                                    // which ChangeDocStatusFromMonthlyProcess receives through
                                    // ProcessModel.
                                    DocHeaderUtilityILAS.ChangeDocStatusFromMonthlyProcess(model, ProjectGlobalValues.DOC_STATUS_LAPSE_FORFEITED, ProcessModel, command);
                                    diffInYearsFromLapse_ReInstateCheck = GetDiffInYears(GetDateFromHistory(model, ProjectGlobalValues.DOC_STATUS_LAPSE_FORFEITED, command), tDate);
                                    ProcessForLapseProcess(model, ProcessModel.TransactionDate, ProcessModel.MonthNo, command);
                                }
                            }
                        }
                    }
                    else
                    {

                        // The suspense does not cover the amount due, but the allocation still
                        // runs. Only the expiry check follows; there is no return to INFORCE_ANF
                        // on this path.
                        ResultModel = RunMonthlyProcessFinal(model, ProcessModel, installment, command);
                        contCount = GetPaidContributions(model, command);
                        HasPaidAllP_ANFInstalls = contCount >= totalP_ANFMonths;


                        lastDueDate = GetLastDueInstallmentDueDate(model, command);
                        bool CurrentDate_Less_LastDueDate = false;
                        if (lastDueDate.HasValue)
                            CurrentDate_Less_LastDueDate = tDate < lastDueDate.Value;

                        if (lastDueDate.HasValue)
                        {
                            diffInMonths_GracePeriod = GetDiffInMonths(tDate, lastDueDate.Value);
                            ValidationPeriodExpired = diffInMonths_GracePeriod >= ProcessModel.ProductInfo.ANF_VALID_MONTHS;
                        }


                        if (ValidationPeriodExpired)
                        {

                            MinCashValueChecksConditionMet = GetTotalCashValue(model, ProcessModel, command) >= ProcessModel.ProductInfo.MIN_RESIDUAL_VALUE;
                            if (MinCashValueChecksConditionMet)
                            {
                                DateTime? ANF_Date = GetDateFromHistory(model, ProjectGlobalValues.DOC_STATUS_ANF, command);
                                DateTime ANFExpDate = ProcessModel.TransactionDate.ToDateTime("dd/MM/yyyy").Value;
                                if (ANF_Date.HasValue)
                                    ANFExpDate = ANF_Date.Value.AddMonths(ProcessModel.ProductInfo.ANF_VALID_MONTHS);

                                // This uses the same paid-up date rule as the covered branch: the
                                // ANF history date plus ANF_VALID_MONTHS.
                                DocHeaderUtilityILAS.ChangeDocStatus(model, "Status Changed During Monthly Process", ProjectGlobalValues.DOC_STATUS_PAID_UP_AUTO, ANFExpDate.ToString("dd/MM/yyyy"), command);
                                ResultModel = RunMonthlyProcessFinal(model, ProcessModel, installment, command);
                                contCount = GetPaidContributions(model, command);
                                HasPaidAllP_ANFInstalls = contCount >= totalP_ANFMonths;
                            }
                            else
                            {
                                DocHeaderUtilityILAS.ChangeDocStatusFromMonthlyProcess(model, ProjectGlobalValues.DOC_STATUS_LAPSE_FORFEITED, ProcessModel, command);
                                diffInYearsFromLapse_ReInstateCheck = GetDiffInYears(GetDateFromHistory(model, ProjectGlobalValues.DOC_STATUS_LAPSE_FORFEITED, command), tDate);
                                ProcessForLapseProcess(model, ProcessModel.TransactionDate, ProcessModel.MonthNo, command);
                            }
                        }
                    }
                }

                // A paid-up-auto document keeps being allocated while its cash value is strictly
                // above the minimum. At or below it, the document is forfeited. A document that
                // became paid-up auto earlier in this call is tested and allocated again here.
                if (model.DocStatus == ProjectGlobalValues.DOC_STATUS_PAID_UP_AUTO)
                {
                    MinCashValueChecksConditionMet = GetTotalCashValue(model, ProcessModel, command) > ProcessModel.ProductInfo.MIN_RESIDUAL_VALUE;
                    if (MinCashValueChecksConditionMet)
                    {
                        ResultModel = RunMonthlyProcessFinal(model, ProcessModel, installment, command);
                        contCount = GetPaidContributions(model, command);
                        HasPaidAllP_ANFInstalls = contCount >= totalP_ANFMonths;
                    }
                    else
                    {
                        DocHeaderUtilityILAS.ChangeDocStatusFromMonthlyProcess(model, ProjectGlobalValues.DOC_STATUS_LAPSE_FORFEITED, ProcessModel, command);
                        diffInYearsFromLapse_ReInstateCheck = GetDiffInYears(GetDateFromHistory(model, ProjectGlobalValues.DOC_STATUS_LAPSE_FORFEITED, command), tDate);
                        ProcessForLapseProcess(model, ProcessModel.TransactionDate, ProcessModel.MonthNo, command);
                    }
                }

                if (model.DocStatus == ProjectGlobalValues.DOC_STATUS_LAPSE_FORFEITED)
                {
                    diffInYearsFromLapse_ReInstateCheck = GetDiffInYears(GetDateFromHistory(model, ProjectGlobalValues.DOC_STATUS_LAPSE_FORFEITED, command), tDate);
                }
            }

            return ResultModel;
        }

        /// <summary>
        /// Looks up the date the document entered the given status code in its status history. The
        /// result is null-able, and the callers fall back to the transaction date or skip the step
        /// when it has no value.
        /// </summary>
        private DateTime? GetDateFromHistory(Models.ILAS.DocumentHeaderModelILAS model, int StatusCode, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            return DocHeaderUtilityILAS.GetStatusDateFromHistory(model, StatusCode, command);
        }

        /// <summary>
        /// Inserts the allocations through PrepareAndInsertAllocations and wraps them with the
        /// suspense amounts. Those amounts are read from ProcessModel after the insert, so any
        /// change the insert makes to them is returned.
        /// </summary>
        public WelneLix.Models.ILAS.AllocationResultDataModel RunMonthlyProcessFinal(Models.ILAS.DocumentHeaderModelILAS model, Models.ILAS.AllocationProcessDataModel ProcessModel, Models.GLAS.DocInstallmentDataModel installment, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            List<AllocationHeaderDataModel> AllocationHeaderModel = PrepareAndInsertAllocations(model, ProcessModel, installment, command);

            AllocationResultDataModel ResultModel = new AllocationResultDataModel();
            ResultModel.allocations = AllocationHeaderModel;
            ResultModel.TotalSuspenseAmount = ProcessModel.TotalSuspenseAmount;
            ResultModel.TopUpSuspenseAmount = ProcessModel.TopUpSuspenseAmount;
            return ResultModel;
        }

        /// <summary>
        /// Entry point that passes straight through to the status-checking process with the same
        /// arguments.
        /// </summary>
        public WelneLix.Models.ILAS.AllocationResultDataModel RunMonthlyProcessInternal(Models.ILAS.DocumentHeaderModelILAS model, Models.ILAS.AllocationProcessDataModel ProcessModel, Models.GLAS.DocInstallmentDataModel installment, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            AllocationResultDataModel ResultModel = RunMonthlyProcessAfterStatusChecking(model, ProcessModel, installment, command);
            return ResultModel;
        }

        /// <summary>
        /// The RefNo is set on the caller's object. The document is then reloaded by ReferenceKey,
        /// so every later change affects only the reloaded object, with IssueCount and
        /// EndorsementNo fixed to "1" and "0".
        /// </summary>
        public void RunAllocationProcessForTopUp(Models.ILAS.DocumentHeaderModelILAS model, bool fromSeparateTopupAllocation, string TopUpDate, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            model.RefNo = DocHeaderUtilityILAS.GetDocRefNo(model, command);
            model = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, "O", ProjectGlobalValues.DOC_TYPE_POLICY, command);
            model.IssueCount = "1";
            model.EndorsementNo = "0";

            AllocationProcessDataModel ProcessModel = GetInitialProcessModel(model, command, fromSeparateTopupAllocation);

            // The day-end posting date is used when present. Otherwise the date comes from
            // GetFreezedPeriodDate for TopUpDate. Convert.ToInt32 throws FormatException when
            // ApplicationId is not numeric.
            ProcessModel.TransactionDate = PostingDateDayEnd;
            if(string.IsNullOrEmpty(PostingDateDayEnd))
            ProcessModel.TransactionDate = DocHeaderUtilityILAS.GetFreezedPeriodDate(model.OrgId, model.BranchId, Convert.ToInt32(model.ApplicationId), TopUpDate, command);
            // Due date and transaction date are the same for a top-up. Surrender and AllocateTupUp
            // are set on the process model.
            ProcessModel.DueDate = ProcessModel.TransactionDate;
            ProcessModel.Surrender = true;
            ProcessModel.AllocateTupUp = true;

            // The previous cash values are taken before ProcessForTopUp inserts anything, with a
            // null date, so they describe the position before this top-up.
            ProcessModel.PreviousCashValue = GetTotalCashValue(model, ProcessModel.OfferSpread, command, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, (string)null).GrandTotalCashValue;
            ProcessModel.PreviousCashValueAdhoc = GetTotalCashValue(model, ProcessModel.OfferSpread, command, ALLOCATION_TYPE_ADHOC_CONTRIBUTION, (string)null).GrandTotalCashValue;

            SetMonthWiseValuesForProcessModel(model, ProcessModel, command);
            AllocationHeaderDataModel AllocationModelHeaderAdhoc = ProcessForTopUp(model, ProcessModel, command);

            // The unit adjustment gets the next sub serial number under the new adhoc header. It
            // is inserted only when the requested transaction date differs from the one used.
            int MaxSubSerialNo = GetMaxSubSerialNo(model, AllocationModelHeaderAdhoc.AllocationId, command);

            if (ProcessModel.TransactionDateRequested != ProcessModel.TransactionDate)
                InsertUnitAllocationSpecial(TRANSACTION_TYPE_UNIT_ADJUSTMENT, model, ProcessModel, AllocationModelHeaderAdhoc, MaxSubSerialNo, command);

            // Commissions are worked out on TopUpSuspenseAmount. The accounting process then runs
            // for the transaction types gathered in ProcessModel.TransTypes.
            ProcessCommissionsAdhoc(model, AllocationModelHeaderAdhoc, ProcessModel, ProcessModel.TopUpSuspenseAmount, command);
            CallAccountingProcess(model, ProcessModel, ProcessModel.TransTypes, command, false, false);
        }

        /// <summary>
        /// Inserts an adhoc header for the top-up suspense amount and its contribution detail. It
        /// then sets ALLOCATION_TAG to 'Y' on every top-up suspense row matching the document's
        /// key, not only the rows behind this amount. Finally it updates the header.
        /// </summary>
        public AllocationHeaderDataModel ProcessForTopUp(Models.ILAS.DocumentHeaderModelILAS model, Models.ILAS.AllocationProcessDataModel ProcessModel, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            AllocationHeaderDataModel AllocationHeaderModel = PrepareAndInsertHeader(model, ProcessModel, ALLOCATION_TYPE_ADHOC_CONTRIBUTION, ProcessModel.TopUpSuspenseAmount, command);
            AllocationDetailDataModel AllocationModelDetail = PrepareAndInsertContributionAdhoc(model, ProcessModel, AllocationHeaderModel, command);

            string updateSuspensesStatus = "update IL_TOPUP_SUSPENSE_T set ALLOCATION_TAG='Y' "
                                                + DB.GetWhereFromParam(model.GetWhereParams) + " ";
            DB.ExecuteDML(updateSuspensesStatus, model.GetWhereParams, command);

            UpdateAllocationHeader(model, AllocationHeaderModel, command);
            return AllocationHeaderModel;
        }

        /// <summary>
        /// Returns the next ALLOCATION_ID for the document as max + 1. NVL turns an empty table
        /// into 0 + 1 = 1, and existing ids 1 to 3 give 4.
        /// </summary>
        public int GetMaxSerialNo(Models.ILAS.DocumentHeaderModelILAS model, int AllocationType, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            StringBuilder qry = new StringBuilder("select " + DBSyntax.NVL + "(max(ALLOCATION_ID),0)+1  ");

            qry.Append(" from IL_DOC_ALLOCATIONHD_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" ");

            string maxSr = DB.ExecuteQuery(qry.ToString(), model.GetWhereParams, command).Rows[0][0].ToString();
            return Convert.ToInt32(maxSr);
        }

        /// <summary>
        /// Returns the next SUB_SERIAL_NO within one allocation, using the same max + 1 rule.
        /// </summary>
        public int GetMaxSubSerialNo(Models.ILAS.DocumentHeaderModelILAS model, int AllocationId, Oracle.ManagedDataAccess.Client.OracleCommand command, int TransactionType = 0, int AllocationType = 0)
        {
            StringBuilder qry = new StringBuilder("select " + DBSyntax.NVL + "(max(SUB_SERIAL_NO),0)+1  ");

            qry.Append(" from IL_DOC_ALLOCATIONDTL_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append("  ");
            qry.Append(" and ALLOCATION_ID='").Append(AllocationId).Append("' ");
            // The extra filter on ALLOCATION_TYPE and TRANSACTION_TYPE is added only when both
            // arguments equal that exact pair. Any other values number across the whole
            // allocation.
            if (TransactionType == TRANSACTION_TYPE_IMC && AllocationType == ALLOCATION_TYPE_ADHOC_CONTRIBUTION)
            {
                qry.Append(" and ALLOCATION_TYPE='").Append(AllocationType).Append("' ");
                qry.Append(" and TRANSACTION_TYPE='").Append(TransactionType).Append("' ");
            }
            string maxSr = DB.ExecuteQuery(qry.ToString(), model.GetWhereParams, command).Rows[0][0].ToString();
            return Convert.ToInt32(maxSr);
        }

        /// <summary>
        /// Returns the next SERIAL_NO in the charges table for one allocation: max + 1, or 1 when
        /// there are no rows.
        /// </summary>
        public int GetMaxSerialNoOtherCharges(Models.ILAS.DocumentHeaderModelILAS model, int AllocationId, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            StringBuilder qry = new StringBuilder("select " + DBSyntax.NVL + "(max(SERIAL_NO),0)+1  ");

            qry.Append(" from IL_DOC_ALLOC_DTL_CHARGES_NEW_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append("  ");
            qry.Append(" and ALLOCATION_ID='").Append(AllocationId).Append("' ");

            string maxSr = DB.ExecuteQuery(qry.ToString(), model.GetWhereParams, command).Rows[0][0].ToString();
            return Convert.ToInt32(maxSr);
        }

        /// <summary>
        /// Returns the next PK_SERIAL_NO in the commission table for one allocation, by the same
        /// max + 1 rule.
        /// </summary>
        public int GetMaxSerialNoCommission(Models.ILAS.DocumentHeaderModelILAS model, int AllocationId, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            StringBuilder qry = new StringBuilder("select " + DBSyntax.NVL + "(max(PK_SERIAL_NO),0)+1  ");

            qry.Append(" from IL_DOC_ALLOC_DTL_COMM_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append("  ");
            qry.Append(" and ALLOCATION_ID='").Append(AllocationId).Append("' ");

            string maxSr = DB.ExecuteQuery(qry.ToString(), model.GetWhereParams, command).Rows[0][0].ToString();
            return Convert.ToInt32(maxSr);
        }

        /// <summary>
        /// Returns the next RI_SR_NO in the reinsurance table for one allocation, by the same max +
        /// 1 rule.
        /// </summary>
        public int GetMaxSerialNoReTakaful(Models.ILAS.DocumentHeaderModelILAS model, int AllocationId, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            StringBuilder qry = new StringBuilder("select " + DBSyntax.NVL + "(max(RI_SR_NO),0)+1  ");

            qry.Append("  from IL_DOC_ALLOC_DTL_REINS_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append("  ");
            qry.Append("  and ALLOCATION_ID='").Append(AllocationId).Append("' ");

            string maxSr = DB.ExecuteQuery(qry.ToString(), model.GetWhereParams, command).Rows[0][0].ToString();
            return Convert.ToInt32(maxSr);
        }

        /// <summary>
        /// Queries the same table, column and filter as GetMaxSerialNoReTakaful, so both methods
        /// draw from one numbering sequence per allocation.
        /// </summary>
        public int GetMaxSerialNoReTakafulRider(Models.ILAS.DocumentHeaderModelILAS model, int AllocationId, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            StringBuilder qry = new StringBuilder("select " + DBSyntax.NVL + "(max(RI_SR_NO),0)+1  ");

            qry.Append("  from IL_DOC_ALLOC_DTL_REINS_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append("  ");
            qry.Append("  and ALLOCATION_ID='").Append(AllocationId).Append("' ");

            string maxSr = DB.ExecuteQuery(qry.ToString(), model.GetWhereParams, command).Rows[0][0].ToString();
            return Convert.ToInt32(maxSr);
        }

        /// <summary>
        /// Deletes the document's commission hierarchy and agent rows before calling
        /// GetDocCommissions on a new ProposalEntryService with the same command.
        /// </summary>
        public void RefreshAgentHierarchy(Models.ILAS.DocumentHeaderModelILAS model, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            DB.DeleteRecord("IL_DOC_COMM_HIERARCHY_T", model.GetWhereParams, command);
            DB.DeleteRecord("IL_DOC_AGENT_T", model.GetWhereParams, command);

            DocCommissionViewDataModel DocCommissionData = new ProposalEntryService().GetDocCommissions(model, command);
        }

        /// <summary>
        /// Rebuilds the allocation copy of the installments for the document with issue count one.
        /// The old rows are deleted first, so running this again does not duplicate them.
        /// </summary>
        public void CopyDocInstallmentsToAllocationInstallments(Models.ILAS.DocumentHeaderModelILAS model, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            Models.ILAS.DocumentHeaderModelILAS model1 = model.GetDocOnIssueCountOne(command);

            DB.DeleteRecord("IL_DOC_INSTALLMENTS_ALLOC_T", model1.GetWhereParams, command);

            string COLUMNS = DocHeaderUtilityILAS.GetPKColsForInsert();
            string VALUES = DocHeaderUtilityILAS.GetPKValsForInsert(model1);
            // The source rows are selected with the given model's keys but written with the
            // primary key values of the issue-count-one document. The columns returned by
            // GetIgnoredColumnsForInstallment are left out.
            DocHeaderUtilityILAS.CopyRecordGeneralTwoTables("IL_DOC_INSTALLMENTS_T", "IL_DOC_INSTALLMENTS_ALLOC_T", COLUMNS, VALUES, model.GetWhereParams, DocHeaderUtilityILAS.GetIgnoredColumnsForInstallment(), command);
        }

    }
}
