/*
 * Reverses saved unit allocations and runs the special unit processes: regular partial surrender,
 * alteration unit adjustment and surplus. A reversal reads the saved allocations and writes a
 * mirror record for every detail, with negated amounts and the reversal transaction code. Its
 * charges, fund breakups, commissions and retakaful rows get the same treatment under a new sub
 * serial number. It then adds the reversed contribution back onto the header's advance or top-up
 * amount and clears posting tags. Every statement goes through the OracleCommand passed in, so one
 * caller's transaction covers the whole run. The methods depend on instance state set beforehand,
 * such as SourceRefNo, IsAlterationTypeCancellation, AlterationEffectiveDate, PostingDateDayEnd,
 * RunProcessWithAcounting and the request objects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Text;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Controllers;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocAllocationService
    {
        /// <summary>
        /// Empties the static report caches and this service's lookup caches, so the following
        /// process reloads percentages, prices, spreads and descriptions instead of reusing cached
        /// values. Only the two report caches are null-checked. Cache_Descriptions is cleared under
        /// its own lock because other code locks on the same object.
        /// </summary>
        public void ClearCache()
        {
            if (ReportDataModelForWebForm.DocCache != null)
                ReportDataModelForWebForm.DocCache.Clear();

            if (ReportDataModelForWebForm.LogoCache != null)
                ReportDataModelForWebForm.LogoCache.Clear();

            Cache_AllocationPercentage.Clear();
            Cache_FundPrice.Clear();
            Cache_TermWiseTag.Clear();
            Cache_OfferSpread.Clear();
            Cache_TabarruSARBasedOn.Clear();
            lock (CommonParamsService.Cache_Descriptions) CommonParamsService.Cache_Descriptions.Clear();
            AccountingMatrixService.ClearVariablesCache();
        }
        /// <summary>
        /// Works in a fixed order. It clears caches, loads the allocations to reverse, then for
        /// each allocation inserts reversed details with their child rows, resets installment
        /// posting and optionally resets document status and suspense. It may re-create IMC rows,
        /// updates the allocation header, and finally runs accounting when enabled.
        /// FromReverseButton marks a manual reversal, which keeps the stored unit counts instead of
        /// repricing them.
        /// </summary>
        public void RunMonthlyProcessReversal(DocumentHeaderModelILAS model, int AllocationId, int SubSerialNo, OracleCommand command, bool FromReverseButton = false)
        {
            ClearCache();
            // Which allocations come back depends on AllocationId, SubSerialNo and
            // FromReverseButton together.
            List<AllocationHeaderDataModel> AllocationInfos = GetSavedAllocationInfos(model, AllocationId, SubSerialNo, command, FromReverseButton);
            var TransTypes = GetAllocationTransactionTypes(model.OrgId, command);
            bool CallAccounting = false;

            AllocationProcessDataModel ProcessModel = GetInitialProcessModel(model, command, false);
            // SourceRefNo is taken from EndorsementNo; it is stamped on details only in the
            // cancellation case below.
            SourceRefNo = EndorsementNo.ToString() ?? "";

            // These track IMC rows seen across all details, so that adhoc IMC entries can be
            // re-created after the loop.
            bool IsIMCPresent = false;
            string ReverseIMCTransactionDate = null;
            List<int> ReverseIMCSubSerialNo = new List<int>();

            foreach (var Allocation in AllocationInfos)
            {
                StringBuilder sb = new StringBuilder("");

                Allocation.IsReversal = true;

                ProcessModel.PolicyYear = Allocation.PolicyYear;
                // The date is chosen in order: today, or the last entered price date for a manual
                // reversal, then adjusted by the frozen-period check. A cancellation overrides it
                // last with AlterationEffectiveDate, so that date always wins.
                ProcessModel.TransactionDate = DateTime.Now.ToString("dd/MM/yyyy");
                if (FromReverseButton)
                    ProcessModel.TransactionDate = GetLastEnteredPriceDate(model.OrgId, command);
                ProcessModel.TransactionDate = DocHeaderUtilityILAS.GetFreezedPeriodDate(model.OrgId, model.BranchId, Convert.ToInt32(model.ApplicationId), ProcessModel.TransactionDate, command);
                if (IsAlterationTypeCancellation) ProcessModel.TransactionDate = AlterationEffectiveDate;

                // Every detail of this allocation takes this number as its new sub serial, and its
                // child rows share it. It rises by one per detail; for example, starting at 7,
                // three details get 7, 8 and 9.
                int maxSubSerialNo = GetMaxSubSerialNo(model, Allocation.AllocationId, command);
                if (Allocation.AllocationDetails != null)
                    foreach (var dtl in Allocation.AllocationDetails)
                    {
                        // A partial surrender anywhere in the saved details stops the reversal
                        // with an exception, after any earlier details have already been inserted
                        // on the same command.
                        if ((dtl.TransactionType == TRANSACTION_TYPE_REGULAR_PARTIAL_SURRENDER || dtl.TransactionType == TRANSACTION_TYPE_TOPUP_PARTIAL_SURRENDER))
                            throw new CustomException("Surrender Exists, Unable to Process Reversal");

                        // Premium and IMC tracking only applies when a specific AllocationId and
                        // SubSerialNo were requested and the detail is an adhoc contribution.
                        if (dtl.TransactionType == TRANSACTION_TYPE_PREMIUM && SubSerialNo != 0 && AllocationId != 0 && dtl.AllocationType == ALLOCATION_TYPE_ADHOC_CONTRIBUTION)
                            ReverseIMCTransactionDate = dtl.TransactionDate;
                        if (dtl.TransactionType == TRANSACTION_TYPE_IMC && SubSerialNo != 0 && AllocationId != 0 && dtl.AllocationType == ALLOCATION_TYPE_ADHOC_CONTRIBUTION)
                        {
                            ReverseIMCSubSerialNo.Add(dtl.SubSerialNo);
                            IsIMCPresent = true;
                        }

                        // The reversal type is looked up before TransactionType is overwritten.
                        // The original sub serial is kept in SubSerialNoReversal so the new row
                        // points back to the row it reverses.
                        AllocationTransactionTypeDataModel TransactionType = GetReversalTransactionType(dtl.TransactionType, TransTypes);
                        dtl.IsReversal = true;
                        dtl.SubSerialNoReversal = dtl.SubSerialNo;
                        dtl.SubSerialNo = maxSubSerialNo;
                        dtl.TransactionType = TransactionType.CodeReversal;
                        if (IsAlterationTypeCancellation)
                        {
                            dtl.TransactionDate = AlterationEffectiveDate;
                            dtl.SourceRefNo = SourceRefNo;
                        }

                        // Amounts are negated so that the reversal offsets the original; for
                        // example, a PIAAmount of 1500 is written as -1500.
                        if (dtl.PIARate != 0) dtl.PIARate = dtl.PIARate * -1;
                        if (dtl.PIAAmount != 0) dtl.PIAAmount = dtl.PIAAmount * -1;
                        if (dtl.PIANetRate != 0) dtl.PIANetRate = dtl.PIANetRate * -1;
                        if (dtl.PIANetAmount != 0) dtl.PIANetAmount = dtl.PIANetAmount * -1;
                        if (dtl.ContributionPaidAmount != 0) dtl.ContributionPaidAmount = dtl.ContributionPaidAmount * -1;
                        dtl.Narration = "Reversal of Sub Sr no. " + dtl.SubSerialNoReversal.ToString();

                        InsertDetail(model, dtl, TransTypes, command, true);

                        if (dtl.ChargesDetails != null)
                        {
                            foreach (var charge in dtl.ChargesDetails)
                            {
                                charge.IsReversal = true;
                                charge.SubSerialNoReversal = charge.SubSerialNo;
                                charge.SubSerialNo = maxSubSerialNo;
                                if (IsAlterationTypeCancellation)
                                    charge.TransactionDate = AlterationEffectiveDate;
                                if (charge.Amount != 0) charge.Amount = charge.Amount * -1;

                                InsertOtherCharges(model, charge, TransTypes, command);
                            }
                        }

                        if (dtl.FundBreakUpDetails != null)
                            foreach (var breakup in dtl.FundBreakUpDetails)
                            {
                                breakup.IsReversal = true;
                                breakup.SubSerialNoReversal = breakup.SubSerialNo;
                                breakup.SubSerialNo = maxSubSerialNo;
                                // Fund breakups take the detail's type after it has been switched
                                // to the reversal code.
                                breakup.TransactionType = dtl.TransactionType;
                                if (IsAlterationTypeCancellation)
                                    breakup.TransactionDate = AlterationEffectiveDate;

                                // Units and NIV are negated first; for a system reversal the units
                                // are then recomputed from the negated NIV.
                                if (breakup.NoOfUnits != 0) breakup.NoOfUnits = breakup.NoOfUnits * -1;
                                if (breakup.TotalNetAmountNIV != 0) breakup.TotalNetAmountNIV = breakup.TotalNetAmountNIV * -1;

                                // For a system reversal the units are repriced at the current unit
                                // price. NoOfUnits is reset to 0 and the unit price is fetched for
                                // the breakup's type. If the price is non-zero, units become NIV
                                // divided by price, rounded to DECIMALS_UNIT; for example, NIV
                                // -1000 at price 2.5 gives -400 units. A zero price leaves 0 units
                                // and no process date. A manual reversal keeps the negated stored
                                // units and only stamps the process date.
                                if (!FromReverseButton)
                                {
                                    // First throws when no transaction type has a Code equal to
                                    // the breakup's type.
                                    AllocationTransactionTypeDataModel PricingTransactionTypeEquivalent = TransTypes.FindAll(f => f.Code == Convert.ToInt32(breakup.TransactionType.ToString())).First();
                                    breakup.UnitProcessDate = null;
                                    breakup.NoOfUnits = 0;
                                    breakup.UnitPrice = GetUnitPrice(model, PricingTransactionTypeEquivalent, breakup, ProcessModel.OfferSpread, ProcessModel.IsBidOfferPriceSame, command);
                                    // For example, an offer spread of 0.05 gives a rate of 0.95.
                                    breakup.BidOfferSpreadRate = 1 - ProcessModel.OfferSpread;
                                    if (breakup.UnitPrice != 0)
                                    {
                                        breakup.UnitProcessDate = GetSysdate(command);
                                        breakup.NoOfUnits = RoundingExtensions.Round(breakup.TotalNetAmountNIV / breakup.UnitPrice, ProjectGlobalValues.DECIMALS_UNIT);
                                    }
                                }
                                else
                                    breakup.UnitProcessDate = GetSysdate(command);

                                if (breakup.RINetAmount != 0)
                                    breakup.RINetAmount = breakup.RINetAmount * -1;
                                if (breakup.BidOfferSpreadAmount != 0)
                                    breakup.BidOfferSpreadAmount = breakup.BidOfferSpreadAmount * -1;

                                InsertFund(model, breakup, TransTypes, command);
                            }

                        if (dtl.CommissionDetails != null)
                        {
                            foreach (var commission in dtl.CommissionDetails)
                            {
                                // Each commission maps its own transaction type to a reversal code
                                // and gets a fresh PK serial from GetMaxSerialNoCommission.
                                AllocationTransactionTypeDataModel CommissionTransactionTypeReversal = GetReversalTransactionType(commission.TransactionType, TransTypes);

                                commission.IsReversal = true;
                                commission.SubSerialNoReversal = commission.SubSerialNo;
                                commission.SubSerialNo = maxSubSerialNo;
                                commission.TransactionType = CommissionTransactionTypeReversal.CodeReversal;
                                commission.PKSerialNo = GetMaxSerialNoCommission(model, commission.AllocationId, command);
                                if (IsAlterationTypeCancellation) commission.TransactionDate = AlterationEffectiveDate;
                                if (commission.CommissionAmount != 0) commission.CommissionAmount = commission.CommissionAmount * -1;

                                InsertCommission(model, commission, TransTypes, command);
                            }

                            // Written once per detail, after all of its commissions, and keyed by
                            // the shared maxSubSerialNo and the allocation's installment.
                            InsertInCommissionCycle(model, Allocation.AllocationId, maxSubSerialNo, Allocation.InstallmentNo, command, true);
                        }

                        if (dtl.ReTakafulDetails != null)
                        {
                            // Retakaful is a single object per detail. All of its figures,
                            // including rates, limits and sum covered, are negated without a zero
                            // check.
                            var ret = dtl.ReTakafulDetails;
                            ret.IsReversal = true;
                            ret.SubSerialNoReversal = ret.SubSerialNo;
                            ret.SubSerialNo = maxSubSerialNo;
                            ret.TransactionType = dtl.TransactionType;

                            ret.RetentionContribution = ret.RetentionContribution * -1;
                            ret.QuotaShareSA = ret.QuotaShareSA * -1;
                            ret.QuotaShareContribution = ret.QuotaShareContribution * -1;
                            ret.CompanyRetention = ret.CompanyRetention * -1;
                            ret.QuotaShare = ret.QuotaShare * -1;
                            ret.QuotaShareLimit = ret.QuotaShareLimit * -1;
                            ret.SumCovered = ret.SumCovered * -1;
                            ret.NetContribution = ret.NetContribution * -1;
                            ret.NetRate = ret.NetRate * -1;

                            if (IsAlterationTypeCancellation)
                                ret.TransactionDate = AlterationEffectiveDate;

                            InsertReTakaful(model, ret, TransTypes, command);
                        }

                        // ContributionPaidAmount was negated above, so Math.Abs adds the original
                        // paid amount back to ADVANCE_AMOUNT. For example, a paid amount of 500 is
                        // now -500, and 500 is added. Charges of nature R or L are added back the
                        // same way.
                        if (dtl.AllocationType == ALLOCATION_TYPE_REGULAR_CONTRIBUTION && dtl.ContributionPaidAmount != 0)
                        {
                            sb = new StringBuilder(@"update IL_DOC_HEADER_T set ADVANCE_AMOUNT = ").Append(DBSyntax.NVL).Append(@"(ADVANCE_AMOUNT,0)+" + Math.Abs(dtl.ContributionPaidAmount) + ",LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ").Append(DB.GetWhereFromParam(model.GetWhereParams));
                            DB.ExecuteDML(sb.ToString(), model.GetWhereParams, command);

                            if (dtl.ChargesDetails != null)
                            {
                                foreach (var charge in dtl.ChargesDetails)
                                {
                                    if (charge.ChargeNature == "R" || charge.ChargeNature == "L")
                                    {
                                        sb = new StringBuilder(@"update IL_DOC_HEADER_T set ADVANCE_AMOUNT = ").Append(DBSyntax.NVL).Append(@"(ADVANCE_AMOUNT,0)+" + Math.Abs(charge.Amount) + ",LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ").Append(DB.GetWhereFromParam(model.GetWhereParams));
                                        DB.ExecuteDML(sb.ToString(), model.GetWhereParams, command);
                                    }
                                }
                            }
                        }
                        // Adhoc details add back to TOPUP_AMOUNT unconditionally; a zero amount
                        // adds 0.
                        if (dtl.AllocationType == ALLOCATION_TYPE_ADHOC_CONTRIBUTION)
                        {
                            sb = new StringBuilder(@"update IL_DOC_HEADER_T set TOPUP_AMOUNT = ").Append(DBSyntax.NVL).Append(@"(TOPUP_AMOUNT,0)+" + Math.Abs(dtl.ContributionPaidAmount) + ",LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ").Append(DB.GetWhereFromParam(model.GetWhereParams));
                            DB.ExecuteDML(sb.ToString(), model.GetWhereParams, command);
                        }

                        maxSubSerialNo = maxSubSerialNo + 1;
                    }

                // Clears posting on the installment so it can be posted again; a cancellation
                // leaves posting as it is.
                if (!IsAlterationTypeCancellation)
                {
                    sb = new StringBuilder("update IL_DOC_INSTALLMENTS_ALLOC_T set POSTING_TAG=null,POST_USER=null,POST_DATE=null ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" and INSTALLMENT_NO='").Append(Allocation.InstallmentNo).Append("' ");
                    DB.ExecuteDML(sb.ToString(), model.GetWhereParams, command);
                }

                // Only allocation id 1 outside a cancellation triggers accounting and a document
                // status change based on the decision code. In that case the suspense amounts are
                // also reset from the issue-count-one document.
                if (AllocationId == 1 && !IsAlterationTypeCancellation)
                {
                    CallAccounting = true;
                    int TransactionStatus_By_Decision = DocHeaderUtilityILAS.GetDecisionStatus(model.OrgId, model.DecisionCode, command);
                    DocHeaderUtilityILAS.ChangeDocStatusFromMonthlyProcess(model, TransactionStatus_By_Decision, ProcessModel, command);

                    DocumentHeaderModelILAS doc_olds = model.GetDocOnIssueCountOne(command);
                    UpdateRegularSuspenseAmount(doc_olds, doc_olds.SuspenseAmountRegular, command, false);
                    UpdateTopUpSuspenseAmount(doc_olds, doc_olds.SuspenseAmountTopUp, command, false);

                    // A manual reversal also clears posting fields on the document and, for a
                    // policy, on its proposal's first-issue header.
                    if (FromReverseButton)
                    {
                        if (model.IsPolicy)
                        {
                            DocumentHeaderModelILAS doc_old = model.GetProposal(command).GetDocOnIssueCountOne(command);
                            sb = new StringBuilder("update IL_DOC_HEADER_T set POLICY_POSTED=null,POST_DATE=NULL, POSTING_TAG=NULL, POST_USER=NULL ,LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ").Append(doc_old.GetWhereCondWihoutIssueCountAndEndorsement);
                            DB.ExecuteDML(sb.ToString(), command);
                        }
                        sb = new StringBuilder("update IL_DOC_HEADER_T set POST_DATE=NULL, POSTING_TAG=NULL, POST_USER=NULL ,LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " ").Append(DB.GetWhereFromParam(model.GetWhereParams));
                        DB.ExecuteDML(sb.ToString(), model.GetWhereParams, command);
                    }
                }

                // For a manual adhoc reversal that included IMC rows, this finds the IMC rows
                // among the collected sub serials dated after the reversed premium. It then
                // re-inserts an adhoc IMC entry for each row's date.
                if (IsIMCPresent && !IsAlterationTypeCancellation && FromReverseButton)
                {
                    sb = new StringBuilder(@"select ALLOCATION_ID, SUB_SERIAL_NO, MONTH_NO, TRANSACTION_TYPE, ALLOCATION_TYPE");
                    sb.Append(", ").Append(DBSyntax.NVL).Append("(SUM_COVERED,0) SUM_COVERED ");
                    sb.Append(", ").Append(DBSyntax.NVL).Append("(CONTRIBUTION_PAID_AMT,0) CONTRIBUTION_PAID_AMT ");
                    sb.Append(", ").Append(DBSyntax.NVL).Append(@"(PIA_RATE,0) PIA_RATE, PIA_RATE ");
                    sb.Append(", ").Append(DBSyntax.NVL).Append(@"(PIA_AMOUNT,0) PIA_AMOUNT ");
                    sb.Append(", ").Append(DBSyntax.NVL).Append(@"(PIA_NET_RATE,0) PIA_NET_RATE ");
                    sb.Append(", ").Append(DBSyntax.NVL).Append(@"(PIA_NET_AMOUNT,0) PIA_NET_AMOUNT ");
                    sb.Append(", ").Append(DBSyntax.NVL).Append(@"(COMM_PROCESSED_TAG,'N') COMM_PROCESSED_TAG ");
                    sb.Append(", NARRATION ");
                    sb.Append(", to_char(TRANSACTION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') TRANSACTION_DATE ");
                    sb.Append(" from IL_DOC_ALLOCATIONDTL_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" ");
                    sb.Append(" and ALLOCATION_ID='").Append(AllocationId).Append("'  ");
                    sb.Append(" and SUB_SERIAL_NO in (").Append(string.Join(",",ReverseIMCSubSerialNo)).Append(") ");
                    sb.Append(" and trunc(TRANSACTION_DATE) > to_date('").Append(ReverseIMCTransactionDate).Append("','").Append(DateFormats.DD_MM_YYYY).Append("') and TRANSACTION_TYPE='").Append(TRANSACTION_TYPE_IMC).Append("'  ");
                    DataTable dt = DB.ExecuteQuery(sb.ToString(), model.GetWhereParams, command);
                    if (dt.Rows.Count > 0)
                    {
                        maxSubSerialNo = GetMaxSubSerialNo(model, Allocation.AllocationId, command);

                        foreach (DataRow dr in dt.Rows)
                        {
                            // The allocation's date is overwritten with each row's date before the
                            // insert, so each IMC entry carries the date of its row.
                            Allocation.TransactionDate = dr["TRANSACTION_DATE"].ToString();
                            PrepareAndInsertIMCAdhoc(model, ProcessModel, Allocation, command);
                        }
                    }
                }

                // Runs once per allocation, after all of its details have been handled.
                UpdateAllocationHeader(model, Allocation, command);
            }

            // CallAccounting tells the accounting process whether the allocation-id-1 branch ran.
            if (RunProcessWithAcounting)
                CallAccountingProcess(model, ProcessModel, TransTypes, command, CallAccounting, false);
        }
        /// <summary>
        /// Entry point for a manual reversal. It runs inside TransactionHandler, validates the
        /// input, reloads the issue-count-one document, and calls the main overload with
        /// FromReverseButton true.
        /// </summary>
        public void RunMonthlyProcessReversal(DocumentHeaderModelILAS model, int AllocationId, int SubSerialNo)
        {
            TransactionHandler handle = new TransactionHandler();
            TransactionHandler.TransactionBody transaction = delegate (OracleCommand command)
            {
                DocHeaderUtilityILAS.ValidateDocInputValues(model);
                model = model.GetDocOnIssueCountOne(command);
                RunMonthlyProcessReversal(model, AllocationId, SubSerialNo, command, true);
            };
            handle.ExecuteTransaction(transaction);
        }
        /// <summary>
        /// Builds a header for a one-off unit transaction on the last saved allocation of the given
        /// type, taking its date and member age from the process model.
        /// </summary>
        public AllocationHeaderDataModel GetAllocationHeaderForSpecialProcess(DocumentHeaderModelILAS model, int AllocationType, AllocationProcessDataModel ProcessModel, OracleCommand command)
        {
            AllocationHeaderDataModel Allocation = new AllocationHeaderDataModel();
            Allocation.AllocationType = AllocationType;
            Allocation.AllocationId = GetLastSavedAllocationId(model, Allocation, command);
            Allocation.TransactionDate = ProcessModel.TransactionDate;
            Allocation.MemberAge = ProcessModel.Age;
            return Allocation;
        }
        /// <summary>
        /// Chooses the transaction date in order: the existing date or today, then
        /// PostingDateDayEnd when set, otherwise the frozen-period adjusted date. It then fills the
        /// policy term and the regular and adhoc cash values as at that date, the month-wise
        /// values, and the age. It also resets SourceRefNo from EndorsementNo, so callers must set
        /// their own reference after calling it.
        /// </summary>
        public AllocationProcessDataModel GetProcessModelForSurrender(DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel, OracleCommand command)
        {
            SourceRefNo = EndorsementNo.ToString() ?? "";

            if (string.IsNullOrEmpty(ProcessModel.TransactionDate))
                ProcessModel.TransactionDate = DateTime.Now.ToString("dd/MM/yyyy");
            if (!string.IsNullOrEmpty(PostingDateDayEnd))
                ProcessModel.TransactionDate = PostingDateDayEnd;
            if (string.IsNullOrEmpty(PostingDateDayEnd))
                ProcessModel.TransactionDate = DocHeaderUtilityILAS.GetFreezedPeriodDate(model.OrgId, model.BranchId, Convert.ToInt32(model.ApplicationId), ProcessModel.TransactionDate, command);

            IllustrationHeaderDataModel illustration = model.GetIllustration(command);
            model.PolicyTerm = illustration.PolicyTerm;

            ProcessModel.PreviousCashValue = GetTotalCashValue(model, ProcessModel.OfferSpread, command, DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION, ProcessModel.TransactionDate).GrandTotalCashValue;
            ProcessModel.PreviousCashValueAdhoc = GetTotalCashValue(model, ProcessModel.OfferSpread, command, DocAllocationService.ALLOCATION_TYPE_ADHOC_CONTRIBUTION, ProcessModel.TransactionDate).GrandTotalCashValue;
            SetMonthWiseValuesForProcessModel(model, ProcessModel, command);

            ProcessModel.Age = GetAge(model, ProcessModel.TransactionDate);
            return ProcessModel;
        }
        /// <summary>
        /// Both dates are parsed as dd/MM/yyyy; reading .Value throws when a parse yields no date.
        /// </summary>
        public int GetAge(DocumentHeaderModelILAS model, string TransactionDate)
        {
            DateTime sd = model.DOB1.ToDateTime("dd/MM/yyyy").Value;
            DateTime ed = TransactionDate.ToDateTime("dd/MM/yyyy").Value;
            return Int32.Parse(new InsuredCalculationService().GetItemAge(sd, ed, "NA", "A").ToString());
        }
        /// <summary>
        /// Posts a regular partial surrender from a settlement. The settlement amount is stored
        /// negated, so 2000 becomes -2000.
        /// </summary>
        public void ProcessForRegularPartialSurrender(SettlementEntryILDataModel SettObj, OracleCommand command, string PostingDate)
        {
            SourceRefNo = SettObj.SETT_NO.ToString() ?? "";
            DocumentHeaderModelILAS model = SettObj.doc;
            AllocationProcessDataModel ProcessModel = GetInitialProcessModel(model, command, false);

            ProcessModel.SurrenderAmount = SettObj.SETT_AMOUNT * -1;
            ProcessModel.Surrender = true;
            ProcessModel = GetProcessModelForSurrender(model, ProcessModel, command);
            // Set again because GetProcessModelForSurrender overwrote SourceRefNo.
            SourceRefNo = SettObj.SETT_NO.ToString() ?? "";
            ProcessModel.TransactionDateRequested = SettObj.SETT_DATE;
            // The posting date replaces the date chosen inside GetProcessModelForSurrender. That
            // earlier date was still the one used for the cash values and the age.
            ProcessModel.TransactionDate = PostingDate;

            ProcessModel.IsPartialSurrender = true;
            AllocationHeaderDataModel Allocation = GetAllocationHeaderForSpecialProcess(model, DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION, ProcessModel, command);
            ProcessModel.PolicyYear = Allocation.PolicyYear;
            Allocation.ErrorIfPriceNotFound = true;
            int SubSerialNo = GetMaxSubSerialNo(model, Allocation.AllocationId, command);
            InsertUnitAllocationSpecial(TRANSACTION_TYPE_REGULAR_PARTIAL_SURRENDER, model, ProcessModel, Allocation, SubSerialNo, command);
            // Read again because the surrender insert has moved the maximum sub serial.
            SubSerialNo = GetMaxSubSerialNo(model, Allocation.AllocationId, command);

            // An extra unit adjustment is posted when the settlement date differs from the posting
            // date.
            if (ProcessModel.TransactionDateRequested != ProcessModel.TransactionDate)
                InsertUnitAllocationSpecial(TRANSACTION_TYPE_UNIT_ADJUSTMENT, model, ProcessModel, Allocation, SubSerialNo, command);

            // Validated after the inserts, so the check sees the new surrender rows; SMS and email
            // go out last.
            ValidateSurrender(model, DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION, command);
            if (RunProcessWithAcounting)
                CallAccountingProcess(model, ProcessModel, ProcessModel.TransTypes, command, false, false);

            DocMessagingService.SendPartialWithdrawalSMSAndEmail(model, command, PostingDateDayEnd);
        }
        /// <summary>
        /// Posts unit adjustments from UnitAdjustmentRequestObj, which must be set before the call.
        /// The regular and adhoc sides are each inserted only when their amount or units are
        /// non-zero. The adhoc side also needs an existing adhoc allocation (id not 0).
        /// </summary>
        public void ProcessForAlterationUnitAdjustment(DocumentHeaderModelILAS model, OracleCommand command, string PostingDate)
        {
            AllocationProcessDataModel ProcessModel = GetInitialProcessModel(model, command, false);

            ProcessModel.SurrenderUnits = UnitAdjustmentRequestObj.NIV_ADJUSTMENT_UNITS_REGULAR;
            ProcessModel.SurrenderAmount = UnitAdjustmentRequestObj.NIV_ADJUSTMENT_AMOUNT_REGULAR;
            ProcessModel.SurrenderAmountAdhoc = UnitAdjustmentRequestObj.NIV_ADJUSTMENT_AMOUNT_ADHOC;
            ProcessModel.SurrenderUnitsAdhoc = UnitAdjustmentRequestObj.NIV_ADJUSTMENT_UNITS_ADHOC;
            ProcessModel.Surrender = true;
            ProcessModel = GetProcessModelForSurrender(model, ProcessModel, command);
            // Set after GetProcessModelForSurrender for the same reason as in the partial
            // surrender.
            SourceRefNo = UnitAdjustmentRequestObj.PROCESS_ID.ToString() ?? "";
            ProcessModel.TransactionDateRequested = UnitAdjustmentRequestObj.REQUEST_DATE;
            ProcessModel.TransactionDate = PostingDate;

            AllocationHeaderDataModel Allocation = GetAllocationHeaderForSpecialProcess(model, DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION, ProcessModel, command);
            ProcessModel.PolicyYear = Allocation.PolicyYear;
            Allocation.ErrorIfPriceNotFound = true;
            if (ProcessModel.SurrenderAmount != 0 || ProcessModel.SurrenderUnits != 0)
            {
                int SubSerialNo = GetMaxSubSerialNo(model, Allocation.AllocationId, command);
                InsertUnitAllocationSpecial(TRANSACTION_TYPE_UNIT_ADJUSTMENT, model, ProcessModel, Allocation, SubSerialNo, command);
            }

            if (ProcessModel.SurrenderAmountAdhoc != 0 || ProcessModel.SurrenderUnitsAdhoc != 0)
            {
                AllocationHeaderDataModel Allocation_Adhoc = GetAllocationHeaderForSpecialProcess(model, DocAllocationService.ALLOCATION_TYPE_ADHOC_CONTRIBUTION, ProcessModel, command);
                Allocation_Adhoc.ErrorIfPriceNotFound = true;
                if (Allocation_Adhoc.AllocationId != 0)
                {
                    int SubSerialNo = GetMaxSubSerialNo(model, Allocation_Adhoc.AllocationId, command);
                    InsertUnitAllocationSpecial(TRANSACTION_TYPE_UNIT_ADJUSTMENT, model, ProcessModel, Allocation_Adhoc, SubSerialNo, command);
                }
            }

        }
        /// <summary>
        /// Posts a surplus as a unit transaction on the regular allocation, using SurplusProcessObj
        /// for the reference and as-at date. Unlike a partial surrender, the amount is stored as
        /// given, without negation.
        /// </summary>
        public void ProcessForSurplusProcess(DocumentHeaderModelILAS model, double SurplusAmount, OracleCommand command, string PostingDate)
        {
            AllocationProcessDataModel ProcessModel = GetInitialProcessModel(model, command, false);
            ProcessModel.SurrenderAmount = SurplusAmount;
            ProcessModel.Surrender = true;
            ProcessModel = GetProcessModelForSurrender(model, ProcessModel, command);
            SourceRefNo = SurplusProcessObj.PROCESS_ID ?? "";
            ProcessModel.TransactionDateRequested = SurplusProcessObj.AS_AT_DATE;
            ProcessModel.TransactionDate = PostingDate;

            AllocationHeaderDataModel Allocation = GetAllocationHeaderForSpecialProcess(model, DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION, ProcessModel, command);
            ProcessModel.PolicyYear = Allocation.PolicyYear;
            Allocation.ErrorIfPriceNotFound = true;
            if (ProcessModel.SurrenderAmount != 0 || ProcessModel.SurrenderUnits != 0)
            {
                int SubSerialNo = GetMaxSubSerialNo(model, Allocation.AllocationId, command);
                InsertUnitAllocationSpecial(TRANSACTION_TYPE_SURPLUS, model, ProcessModel, Allocation, SubSerialNo, command);
            }
        }
    }
}
