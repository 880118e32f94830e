/*
 * Splits one allocation detail's amount across the policy document's funds, producing a fund
 * breakup row per fund with its share, unit price, units and net amounts. GetFundBreakUp first
 * chooses the fund list, then for each fund fills the fields every row shares, prices it through
 * GetUnitPrice, and branches on the transaction type to work out units and value. For lapse,
 * surrender, full surrender, cancellation gain/loss and unit adjustment the detail's PIAAmount and
 * PIANetAmount are zeroed first and then rebuilt from the fund rows. The fund change and requested
 * unit adjustment branches add into the detail too. Smaller helpers build ordinal suffixes, total
 * the paid contributions and renewal charges of an allocation, map loading flags to transaction
 * types, and find a reversal transaction type. Every database call runs on the caller's
 * OracleCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.DordaTia.Utils;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocAllocationService
    {
        /// <summary>
        /// Returns one breakup row per fund that passes the share filter, and also changes
        /// Details.PIAAmount and Details.PIANetAmount for several transaction types, so callers
        /// should read the detail again after the call. ProcessModel.TransTypes must hold an entry
        /// whose Code equals the detail's transaction type. Otherwise First throws
        /// InvalidOperationException. An empty result ends in a CustomException rather than an
        /// empty list.
        /// </summary>
        public List<AllocationDetailFundBreakupDataModel> GetFundBreakUp(DocumentHeaderModelILAS model,
                                                                         AllocationTransactionTypeDataModel TransactionType,
                                                                         double OfferSpread,
                                                                         AllocationDetailDataModel Details,
                                                                         AllocationProcessDataModel ProcessModel,
                                                                         OracleCommand command)
        {



            var ret = new List<AllocationDetailFundBreakupDataModel>();

            List<IllustrationFundsDataModel> funds = model.Funds;

            // Fund change adjustments and switch charges compare old and new shares, so they take
            // their funds from the alteration object instead of the document.
            if ((Details.TransactionType == TRANSACTION_TYPE_FUND_CHANGE_ADJUSTMENT) ||
                (Details.TransactionType == TRANSACTION_TYPE_FUND_SWITCH_CHARGES))
                funds = DocHeaderUtilityILAS.GetFunds(ProcessModel.AlterationObj, command);

            // These types value funds from units already held rather than from the incoming
            // amount, so the detail totals start at zero and each fund's value is added to them
            // inside the loop.
            if (Details.TransactionType == TRANSACTION_TYPE_LAPSE ||
               Details.TransactionType == TRANSACTION_TYPE_SURRENDER ||
               Details.TransactionType == TRANSACTION_TYPE_ADHOC_FULL_SURRENDER ||
               Details.TransactionType == TRANSACTION_TYPE_CANCELLATION_GAIN_LOSS ||
               Details.TransactionType == TRANSACTION_TYPE_UNIT_ADJUSTMENT)
            {
                Details.PIAAmount = 0;
                Details.PIANetAmount = 0;
            }

            foreach (IllustrationFundsDataModel fundData in funds)
            {
                // Switch charges skip funds with no old share. Fund change adjustments keep every
                // fund, because a share can move from 0 to 30 or from 30 to 0. All other types
                // skip funds whose current share is 0.
                if (Details.TransactionType == TRANSACTION_TYPE_FUND_SWITCH_CHARGES)
                {
                    if (fundData.FundShareOld == 0)
                    {
                        continue;
                    }
                }
                else if (Details.TransactionType != TRANSACTION_TYPE_FUND_CHANGE_ADJUSTMENT)
                {
                    if (fundData.FundShare == 0)
                        continue;
                }

                AllocationDetailFundBreakupDataModel breakup = new AllocationDetailFundBreakupDataModel();

                breakup.AllocationId = Details.AllocationId;
                breakup.SubSerialNo = Details.SubSerialNo;
                breakup.FundCode = fundData.FundCode;
                breakup.FundShare = fundData.FundShare;

                // For switch charges the split uses the share held before the switch.
                if (Details.TransactionType == TRANSACTION_TYPE_FUND_SWITCH_CHARGES)
                    breakup.FundShare = fundData.FundShareOld;

                breakup.TransactionDate = Details.TransactionDate;
                breakup.TransactionDateRequested = Details.TransactionDateRequested;
                breakup.DueDate = Details.DueDate;
                breakup.MonthNo = Details.MonthNo;
                breakup.TransactionType = Details.TransactionType;
                breakup.AllocationType = Details.AllocationType;


                // The lookup receives the breakup after its fund, date and type are set. Later
                // branches change breakup.TransactionDate and call it again to price the same fund
                // on another date.
                breakup.UnitPrice = GetUnitPrice( model,
                                                 TransactionType,
                                                 breakup,
                                                 OfferSpread,
                                                 ProcessModel.IsBidOfferPriceSame,
                                                 command);



                // For example, an OfferSpread of 0.95 gives a spread rate of 0.05.
                breakup.BidOfferSpreadRate = (1.00 - OfferSpread);

                AllocationTransactionTypeDataModel TransType = ProcessModel.TransTypes.FindAll(f => f.Code == breakup.TransactionType).First();
                // The spread amount is taken on the whole detail PIAAmount, not on this fund's
                // share. With PIAAmount 1000 and rate 0.05 it is 50 for every fund.
                if (TransType.IsCalculationOnOfferPrice)
                    breakup.BidOfferSpreadAmount = RoundingExtensions.Round(breakup.BidOfferSpreadRate * Details.PIAAmount, ProjectGlobalValues.DECIMALS_NIV); // Bid-Offer Spread should be deducted from Investment Component


                // When bid and offer prices are the same, the spread is taken off before the
                // share. For example, (1000 - 50) * 40 / 100 gives 380. When they differ, the
                // spread is already in the price, so 1000 * 40 / 100 gives 400.
                if (ProcessModel.IsBidOfferPriceSame)
                {

                    breakup.PIAAmount = Details.PIAAmount;
                    breakup.TotalNetAmountNIV = RoundingExtensions.Round(((Details.PIAAmount - breakup.BidOfferSpreadAmount) * breakup.FundShare) / 100, ProjectGlobalValues.DECIMALS_NIV);
                }
                else
                    breakup.TotalNetAmountNIV = RoundingExtensions.Round((Details.PIAAmount * breakup.FundShare) / 100, ProjectGlobalValues.DECIMALS_NIV);

                // The reinsurance net amount is the fund's share of the detail's net amount, kept
                // apart from the NIV so it can be cleared below.
                breakup.RINetAmount = RoundingExtensions.Round((Details.PIANetAmount * breakup.FundShare) / 100, ProjectGlobalValues.DECIMALS_NIV);
                // Units are the NIV divided by the price, rounded to unit decimals, so 380 at a
                // price of 2.5 gives 152 units. A zero price leaves the units unset and throws
                // only when ErrorIfPriceNotFound is set.
                if (breakup.UnitPrice != 0)
                {
                    breakup.UnitProcessDate = GetSysdate(command);
                    breakup.NoOfUnits = RoundingExtensions.Round(breakup.TotalNetAmountNIV / breakup.UnitPrice, ProjectGlobalValues.DECIMALS_UNIT);
                }
                else
                    if (Details.ErrorIfPriceNotFound)
                    throw new CustomException("Unit Price Not found for " + fundData.FundDesc + " on date " + Details.TransactionDate);


                // In a partial surrender the same surrender amount is turned into units at the
                // requested date's price and at the transaction date's price, and the difference
                // is booked. For example, 1000 at 2.0 needs 500 units and at 2.5 needs 400, giving
                // 100 units worth 250.
                if (breakup.TransactionType == TRANSACTION_TYPE_UNIT_ADJUSTMENT && ProcessModel.IsPartialSurrender)
                {
                    double surrenderAmt = ProcessModel.SurrenderAmount;
                    // Ad hoc contribution allocations surrender against their own amount rather
                    // than the regular one.
                    if (breakup.AllocationType == ALLOCATION_TYPE_ADHOC_CONTRIBUTION)
                        surrenderAmt = ProcessModel.SurrenderAmountAdhoc;

                    // The date is switched only for this price lookup and is put back before the
                    // second lookup, so the stored row carries the detail's transaction date.
                    breakup.TransactionDate = ProcessModel.TransactionDateRequested;
                    double UnitPrice = GetUnitPrice( model,
                                                    TransactionType,
                                                    breakup,
                                                    OfferSpread,
                                                    ProcessModel.IsBidOfferPriceSame,
                                                    command);
                    double NoOfUnitsNeeded = 0;
                    if (UnitPrice != 0)
                        NoOfUnitsNeeded = RoundingExtensions.Round(surrenderAmt / UnitPrice, ProjectGlobalValues.DECIMALS_NIV);
                    else
                        if (Details.ErrorIfPriceNotFound)
                        throw new CustomException("Unit Price Not found for " + fundData.FundDesc + " on date " + ProcessModel.TransactionDateRequested);


                    breakup.TransactionDate = Details.TransactionDate;
                    double UnitPrice1 = GetUnitPrice( model,
                                                     TransactionType,
                                                     breakup,
                                                     OfferSpread,
                                                     ProcessModel.IsBidOfferPriceSame,
                                                     command);
                    double NoOfUnitsAvailable = 0;
                    if (UnitPrice1 != 0)
                        NoOfUnitsAvailable = RoundingExtensions.Round(surrenderAmt / UnitPrice1, ProjectGlobalValues.DECIMALS_NIV);
                    else
                        if (Details.ErrorIfPriceNotFound)
                        throw new CustomException("Unit Price Not found for " + fundData.FundDesc + " on date " + ProcessModel.TransactionDate);


                    breakup.UnitPrice = UnitPrice1;
                    // A zero price on either date leaves that unit count at 0 when errors are not
                    // raised, so the difference then comes from one side only.
                    breakup.NoOfUnits = NoOfUnitsNeeded - NoOfUnitsAvailable;

                    breakup.TotalNetAmountNIV = RoundingExtensions.Round(breakup.NoOfUnits * breakup.UnitPrice, ProjectGlobalValues.DECIMALS_NIV);
                    // Details was zeroed before the loop for this type, so it builds up as the
                    // sum of all fund values.
                    breakup.RINetAmount = breakup.TotalNetAmountNIV;
                    Details.PIAAmount += breakup.TotalNetAmountNIV;
                    Details.PIANetAmount += breakup.TotalNetAmountNIV;

                }
                else if (breakup.TransactionType == TRANSACTION_TYPE_UNIT_ADJUSTMENT && (ProcessModel.IsFullSurrender || ProcessModel.IsTopUpRequest))
                {
                    // Sums the units already booked for this fund and allocation type on the
                    // document. NVL turns "no rows" into 0, so Rows[0][0] always has a value.
                    StringBuilder sb = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(sum(NO_OF_UNITS),0) NO_OF_UNITS from IL_DOC_ALLOC_DTL_BREAKUP_T ").Append(DB.GetWhereFromParam(model.GetWhereParams));
                    sb.Append(" and ALLOCATION_TYPE ='").Append(Details.AllocationType).Append("' ");
                    sb.Append(" and FUND_CODE ='").Append(fundData.FundCode).Append("' ");
                    double NoOfUnits = Convert.ToDouble(DB.ExecuteQuery(sb.ToString(), model.GetWhereParams, command).Rows[0][0].ToString());

                    breakup.TransactionDate = ProcessModel.TransactionDateRequested;
                    double UnitPrice = GetUnitPrice( model,
                                                    TransactionType,
                                                    breakup,
                                                    OfferSpread,
                                                    ProcessModel.IsBidOfferPriceSame,
                                                    command);

                    // The held units are valued at the requested date and at the transaction date.
                    // For example, 100 units at 2.0 give 200 and at 2.5 give 250.
                    double TotalNetAmountNIV_SV = 0;

                    if (UnitPrice != 0)
                        TotalNetAmountNIV_SV = RoundingExtensions.Round(NoOfUnits * UnitPrice, ProjectGlobalValues.DECIMALS_NIV);
                    else
                        if (Details.ErrorIfPriceNotFound)
                        throw new CustomException("Unit Price Not found for " + fundData.FundDesc + " on date " + ProcessModel.TransactionDateRequested);


                    breakup.TransactionDate = Details.TransactionDate;
                    double UnitPrice1 = GetUnitPrice( model,
                                                    TransactionType,
                                                    breakup,
                                                    OfferSpread,
                                                    ProcessModel.IsBidOfferPriceSame,
                                                    command);


                    double TotalNetAmountNIV_TODATE = 0;
                    if (UnitPrice1 != 0)
                        TotalNetAmountNIV_TODATE = RoundingExtensions.Round(NoOfUnits * UnitPrice1, ProjectGlobalValues.DECIMALS_NIV);
                    else
                        if (Details.ErrorIfPriceNotFound)
                        throw new CustomException("Unit Price Not found for " + fundData.FundDesc + " on date " + Details.TransactionDate);

                    breakup.UnitPrice = UnitPrice1;
                    // Units stay zero when UnitPrice1 is zero and ErrorIfPriceNotFound is false.
                    if (UnitPrice1 != 0)
                        breakup.NoOfUnits = RoundingExtensions.Round(((TotalNetAmountNIV_SV - TotalNetAmountNIV_TODATE) / UnitPrice1), ProjectGlobalValues.DECIMALS_NIV);

                    // Using the example above, the row gets 200 - 250 = -50 NIV and -50 / 2.5 =
                    // -20 units, and the same -50 is added to the detail totals.
                    breakup.TotalNetAmountNIV = RoundingExtensions.Round((TotalNetAmountNIV_SV - TotalNetAmountNIV_TODATE), ProjectGlobalValues.DECIMALS_NIV);
                    breakup.RINetAmount = breakup.TotalNetAmountNIV;
                    Details.PIAAmount += breakup.TotalNetAmountNIV;
                    Details.PIANetAmount += breakup.TotalNetAmountNIV;
                }
                else if (breakup.TransactionType == TRANSACTION_TYPE_LAPSE || breakup.TransactionType == TRANSACTION_TYPE_SURRENDER || breakup.TransactionType == TRANSACTION_TYPE_ADHOC_FULL_SURRENDER || breakup.TransactionType == TRANSACTION_TYPE_CANCELLATION_GAIN_LOSS)
                {
                    // Lapse, surrender, full surrender and cancellation redeem all units held in
                    // the fund for this allocation type.
                    StringBuilder sb = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(sum(NO_OF_UNITS),0) NO_OF_UNITS from IL_DOC_ALLOC_DTL_BREAKUP_T ").Append(DB.GetWhereFromParam(model.GetWhereParams));
                    sb.Append(" and ALLOCATION_TYPE ='").Append(Details.AllocationType).Append("' ");
                    sb.Append(" and FUND_CODE ='").Append(fundData.FundCode).Append("' ");
                    // The held total is negated so the row removes it. For example, 120.5 held
                    // units become -120.5.
                    breakup.NoOfUnits = (Convert.ToDouble(DB.ExecuteQuery(sb.ToString(), model.GetWhereParams, command).Rows[0][0].ToString()) * -1);

                    // When the price is zero the units are still set, but the value, the
                    // reinsurance amount and the detail totals are not updated from them.
                    if (breakup.UnitPrice != 0)
                    {
                        breakup.TotalNetAmountNIV = RoundingExtensions.Round(breakup.NoOfUnits * breakup.UnitPrice, ProjectGlobalValues.DECIMALS_NIV);
                        breakup.RINetAmount = breakup.TotalNetAmountNIV;

                        breakup.RINetAmount = breakup.TotalNetAmountNIV;

                        Details.PIAAmount += breakup.TotalNetAmountNIV;
                        Details.PIANetAmount += breakup.TotalNetAmountNIV;
                    }

                }
                else if (breakup.TransactionType == TRANSACTION_TYPE_FUND_CHANGE_ADJUSTMENT)
                {

                    // Reads the alteration's fund rows for this fund to get its old and new
                    // shares. A NULL share counts as 0.
                    StringBuilder sb = new StringBuilder("select * from TK_ILL_DOC_FUNDS ").Append(DB.GetWhereFromParam(ProcessModel.AlterationObj.GetWhereParams));
                    sb.Append(" and FUND_CODE ='").Append(fundData.FundCode).Append("' ");

                    DataTable dtDet = DB.ExecuteQuery(sb.ToString(), ProcessModel.AlterationObj.GetWhereParams, command);

                    foreach (DataRow dr in dtDet.Rows)
                    {
                        int FUND_CODE = Convert.ToInt32(dr["FUND_CODE"].ToString());
                        double FUND_SHARE_NEW = 0, FUND_SHARE_OLD = 0;
                        if (dr["FUND_SHARE_NEW"] != DBNull.Value)
                            FUND_SHARE_NEW = Convert.ToDouble(dr["FUND_SHARE_NEW"].ToString());


                        if (dr["FUND_SHARE_OLD"] != DBNull.Value)
                            FUND_SHARE_OLD = Convert.ToDouble(dr["FUND_SHARE_OLD"].ToString());

                        // The change is the current cash value moved by the share difference. For
                        // example, a cash value of 10000 with the share going from 40 to 60 gives
                        // 6000 - 4000 = 2000.
                        double NET_AMT_F_OLD = ((ProcessModel.CurrentCashValue) * FUND_SHARE_OLD / 100);
                        double NET_AMT_F_NEW = ((ProcessModel.CurrentCashValue) * FUND_SHARE_NEW / 100);

                        breakup.TotalNetAmountNIV = RoundingExtensions.Round((NET_AMT_F_NEW - NET_AMT_F_OLD), ProjectGlobalValues.DECIMALS_NIV);

                        // If several rows match the fund, the breakup keeps the last row's values,
                        // but each row adds to the detail totals.
                        if (breakup.UnitPrice != 0)
                        {
                            breakup.NoOfUnits = RoundingExtensions.Round(breakup.TotalNetAmountNIV / breakup.UnitPrice, ProjectGlobalValues.DECIMALS_UNIT);
                            breakup.RINetAmount = breakup.TotalNetAmountNIV;
                            Details.PIAAmount += breakup.TotalNetAmountNIV;
                            Details.PIANetAmount += breakup.TotalNetAmountNIV;
                        }
                    }
                }
                else if (breakup.TransactionType == TRANSACTION_TYPE_UNIT_ADJUSTMENT && IsAlterationTypeUnitAdjustment)
                {

                    // The detail amount is replaced for each fund by the requested regular or ad
                    // hoc adjustment amount, and any total built by earlier funds is overwritten.
                    if (breakup.AllocationType == ALLOCATION_TYPE_REGULAR_CONTRIBUTION)
                        Details.PIAAmount = UnitAdjustmentRequestObj.NIV_ADJUSTMENT_AMOUNT_REGULAR;
                    else if (breakup.AllocationType == ALLOCATION_TYPE_ADHOC_CONTRIBUTION)
                        Details.PIAAmount = UnitAdjustmentRequestObj.NIV_ADJUSTMENT_AMOUNT_ADHOC;

                    // The price is fetched again so it reflects the breakup as it stands now.
                    breakup.UnitPrice = GetUnitPrice( model,
                                                     TransactionType,
                                                     breakup,
                                                     OfferSpread,
                                                     ProcessModel.IsBidOfferPriceSame,
                                                     command);

                    // Funds with no request line for this fund code and allocation type keep the
                    // values computed before the branch.
                    if (UnitAdjustmentRequestObj.details.Any(d => d.FUND_CODE == breakup.FundCode && d.ALLOCATION_TYPE == breakup.AllocationType))
                    {
                        // When ADJUSTMENT_TYPE is "U" the request gives units and the value is
                        // derived from them. Otherwise it gives a NIV amount and the units are
                        // derived from that.
                        if (UnitAdjustmentRequestObj.ADJUSTMENT_TYPE == "U")
                        {
                            breakup.NoOfUnits = UnitAdjustmentRequestObj.details.Where(d => d.FUND_CODE == breakup.FundCode && d.ALLOCATION_TYPE == breakup.AllocationType).First().FUND_UNITS;

                            if (breakup.UnitPrice != 0)
                            {
                                breakup.TotalNetAmountNIV = RoundingExtensions.Round(breakup.NoOfUnits * breakup.UnitPrice, ProjectGlobalValues.DECIMALS_NIV);
                                Details.PIAAmount += breakup.TotalNetAmountNIV;
                                Details.PIANetAmount += breakup.TotalNetAmountNIV;
                                // Computed after the fund's value is added, so the reinsurance
                                // amount reflects the running detail net total.
                                breakup.RINetAmount = RoundingExtensions.Round((Details.PIANetAmount * breakup.FundShare) / 100, ProjectGlobalValues.DECIMALS_NIV);
                            }
                            else
                                if (Details.ErrorIfPriceNotFound)
                                throw new CustomException("Unit Price Not found for " + fundData.FundDesc + " on date " + Details.TransactionDate);
                        }
                        else
                        {
                            breakup.TotalNetAmountNIV = UnitAdjustmentRequestObj.details.Where(d => d.FUND_CODE == breakup.FundCode && d.ALLOCATION_TYPE == breakup.AllocationType).First().FUND_NIV;

                            // Here the share is applied to the detail net amount as it stood
                            // before this fund, since nothing is added to the totals in this path.
                            breakup.RINetAmount = RoundingExtensions.Round((Details.PIANetAmount * breakup.FundShare) / 100, ProjectGlobalValues.DECIMALS_NIV);

                            if (breakup.UnitPrice != 0)
                            {
                                breakup.UnitProcessDate = GetSysdate(command);
                                breakup.NoOfUnits = RoundingExtensions.Round(breakup.TotalNetAmountNIV / breakup.UnitPrice, ProjectGlobalValues.DECIMALS_UNIT);
                            }
                            else
                                if (Details.ErrorIfPriceNotFound)
                                throw new CustomException("Unit Price Not found for " + fundData.FundDesc + " on date " + Details.TransactionDate);
                        }
                    }
                }

                // Reinsurance is cleared according to the transaction type passed in by the
                // caller, not the type found in ProcessModel.TransTypes.
                if (!TransactionType.IsReTakafulAllowed)
                    breakup.RINetAmount = 0;

                ret.Add(breakup);

            }


            // Surrender totals are rounded to whole amounts after all fund values have been added,
            // not fund by fund.
            if (Details.TransactionType == TRANSACTION_TYPE_SURRENDER || Details.TransactionType == TRANSACTION_TYPE_ADHOC_FULL_SURRENDER)
            {
                Details.PIAAmount = RoundingExtensions.Round(Details.PIAAmount, 0);
                Details.PIANetAmount = RoundingExtensions.Round(Details.PIANetAmount, 0);
            }

            // For example, every fund having a zero share, or a zero old share for switch charges,
            // ends here.
            if (ret.Count == 0)
                throw new CustomException("Unable to process, Funds not Found in document");

            return ret;
        }

        /// <summary>
        /// Teen endings are checked first, so 11, 12, 13 and 112 get "th" while 21 gets "st" and
        /// 102 gets "nd". Zero and negative numbers come back without a suffix.
        /// </summary>
        public string AddOrdinal(int num)
        {
            if (num <= 0) return num.ToString();

            switch (num % 100)
            {
                case 11:
                case 12:
                case 13:
                    return num.ToString() + "th";
            }

            switch (num % 10)
            {
                case 1:
                    return num.ToString() + "st";
                case 2:
                    return num.ToString() + "nd";
                case 3:
                    return num.ToString() + "rd";
                default:
                    return num.ToString() + "th";
            }
        }

        /// <summary>
        /// Adds the contributions paid on the allocation's detail rows to the renewal charges of
        /// nature R or L for the same allocation id and type. NVL makes each part 0 when nothing
        /// matches.
        /// </summary>
        public double GetTotalPaidAmountForAllocation(DocumentHeaderModelILAS model, AllocationHeaderDataModel header, OracleCommand command)
        {
            double Amount = 0;

            //Paid Amount
            StringBuilder sb = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(sum(CONTRIBUTION_PAID_AMT),0) from IL_DOC_ALLOCATIONDTL_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" and ALLOCATION_TYPE='").Append(header.AllocationType).Append("' ");
            sb.Append(" and ALLOCATION_ID='").Append(header.AllocationId).Append("' ");
            DataTable dt = DB.ExecuteQuery(sb.ToString(), model.GetWhereParams, command);
            if (dt.Rows.Count > 0)
                Amount += Convert.ToDouble(dt.Rows[0][0].ToString());

            //Paid Renewal Charges
            sb = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(sum(CHARGE_AMOUNT),0) from IL_DOC_ALLOC_DTL_CHARGES_NEW_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" and ALLOCATION_TYPE='").Append(header.AllocationType).Append("' ");
            sb.Append(" and ALLOCATION_ID='").Append(header.AllocationId).Append("' ");
            sb.Append(" and CHARGE_NATURE in ('R','L') ");
            dt = DB.ExecuteQuery(sb.ToString(), model.GetWhereParams, command);
            if (dt.Rows.Count > 0)
                Amount += Convert.ToDouble(dt.Rows[0][0].ToString());


            return Amount;
        }

        /// <summary>
        /// The flags are tested in a fixed order, so a loading with several flags set maps to the
        /// first match, starting with rating class. A loading with no flag set throws, and the
        /// message carries its LoadingType.
        /// </summary>
        public int GetLoadingTrnasactionType(IllustrationLoadingDataModel loading)
        {
            if (loading.IsRatingClass) return TRANSACTION_TYPE_OTHER_CHARGES_RATING_CLASS_LOADING;
            else if (loading.IsOccupationalClass) return TRANSACTION_TYPE_OTHER_CHARGES_OCCUPATIONAL_CLASS_LOADING;
            else if (loading.IsCountryWiseLoading) return TRANSACTION_TYPE_OTHER_CHARGES_COUNTRY_LOADING;
            else if (loading.IsAdditionalLoading) return TRANSACTION_TYPE_OTHER_CHARGES_ADDITIONAL_LOADING;
            else throw new CustomException("Invalid Loading Type " + loading.LoadingType);
        }

        /// <summary>
        /// Returns the first entry with the given code and a non-zero CodeReversal. If entries
        /// exist but none has a reversal, the exception names the first entry's description. If no
        /// entry has the code at all, First throws InvalidOperationException instead.
        /// </summary>
        public AllocationTransactionTypeDataModel GetReversalTransactionType(int TransactionType, List<AllocationTransactionTypeDataModel> TransTypes)
        {
            foreach (AllocationTransactionTypeDataModel inner in TransTypes)
            {
                if (inner.Code == TransactionType && inner.CodeReversal != 0)
                {
                    return inner;
                }
            }

            var fnd = TransTypes.FindAll(f => f.Code == TransactionType).First();
            throw new CustomException("Reversal Transaction Type Not Defined for " + fnd.Description);
        }
    }
}
