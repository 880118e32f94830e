/*
 * Works out per-fund cash values, NAR, retakaful splits and commission rows for allocation records
 * of a policy document. GetCashValueInternal runs three grouped queries on
 * IL_DOC_ALLOC_DTL_BREAKUP_T over the caller's OracleCommand: the first sets total units and
 * prices for each fund, and the next two add unprocessed admin ('A') and deduction ('D') amounts
 * only to funds the first one found. GetNAR builds a minimal process model and subtracts a cash
 * value from the sum assured. The two retakaful methods split a sum covered into a retained part
 * capped by company retention and a quota-share part capped by the quota-share limit. The
 * commission methods pick product commission rows by policy year and turn their rates into rounded
 * amounts.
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
    public partial class DocAllocationService
    {
        /// <summary>
        /// Get Cash  Value And Allocated Fund
        /// </summary>
        /// <param name="InstallmentNo">Allocation Id</param>
        /// <param name="AllocationType"> 1(Regular only),2(Top-Up Only),0(both)</param>
        public Dictionary<int, CashValueDataModel> GetCashValueInternal(DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel, int InstallmentNo, int AllocationType, int MonthNo, OracleCommand command, bool PreviousCashValue = false)
        {
            // Keyed by fund code, so each fund has at most one entry. Later passes update an entry
            // by removing it, changing it and adding it back.
            Dictionary<int, CashValueDataModel> dic = new Dictionary<int, CashValueDataModel>();
            List<AllocationTransactionTypeDataModel> transtypes = ProcessModel.TransTypes;
            // The spread turns a price into the other side of the bid/offer pair. It also scales
            // net amounts of transaction types calculated on offer price.
            double offerspread = ProcessModel.OfferSpread;
            /**************************************Get From Allocations******************************************/
            StringBuilder _SQL = new StringBuilder(@"SELECT  ");
            // Sums NO_OF_UNITS per fund, with nulls counted as 0, rounded to DECIMALS_UNIT places.
            _SQL.Append(" round(sum(").Append(DBSyntax.NVL).Append("(NO_OF_UNITS,0)) ");
            _SQL.Append(" ,").Append(ProjectGlobalValues.DECIMALS_UNIT).Append(") NO_OF_UNITS,FUND_CODE ");
            _SQL.Append(" FROM IL_DOC_ALLOC_DTL_BREAKUP_T ");
            // The base WHERE clause comes from the model's where params, and the same params go to
            // ExecuteQuery. Every filter appended after it therefore starts with "and".
            _SQL.Append(DB.GetWhereFromParam(model.GetWhereParams)).Append("  ");
            // Zero means no filter on allocation id, so all allocations are summed.
            if (InstallmentNo != 0)
                _SQL.Append(" and ALLOCATION_ID= '").Append(InstallmentNo).Append("'  ");
            // Zero keeps regular and top-up rows together.
            if (AllocationType != 0)
                _SQL.Append(" and ALLOCATION_TYPE='").Append(AllocationType).Append("'  ");
            if (MonthNo != 0)
            {
                // With PreviousCashValue the query takes every month before MonthNo, otherwise
                // only that month. For MonthNo 5 that is months below 5, or month 5 alone.
                if (PreviousCashValue)
                    _SQL.Append(" and MONTH_NO < ").Append(MonthNo).Append("  ");
                else
                    _SQL.Append(" and MONTH_NO = '").Append(MonthNo).Append("'  ");
            }
            // Cutoff date precedence is ToDateStatement, then RegularIMCTransactionDate, then
            // TransactionDateFromDetail, with ProcessModel.TransactionDate as the fallback. The
            // first non-empty value wins.
            string TransactionDate = ProcessModel.TransactionDate;

            if (!String.IsNullOrEmpty(model.ToDateStatement))
                TransactionDate = model.ToDateStatement;
            else if (!String.IsNullOrEmpty(ProcessModel.RegularIMCTransactionDate))
                TransactionDate = ProcessModel.RegularIMCTransactionDate;
            else if (!String.IsNullOrEmpty(ProcessModel.TransactionDateFromDetail))
                TransactionDate = ProcessModel.TransactionDateFromDetail;
            // A null date becomes empty, and single quotes are doubled because the value sits
            // inside a quoted SQL literal. The admin and deduction queries below reuse this same
            // value.
            string TransactionDateSql = (TransactionDate ?? string.Empty).Replace("'", "''");
            // Opens a parenthesised OR group, closed a few lines down. The re-instatement
            // alternatives then widen only the date test and leave the other AND filters in force.
            _SQL.Append(" and ((trunc(TRANSACTION_DATE) <= trunc(to_date('").Append(TransactionDateSql).Append("','").Append(DateFormats.DD_MM_YYYY).Append("'))) ");
            // For re-instatement, rows whose due date is on or before the cutoff also count, even
            // if their transaction date is later.
            if (IsAlterationTypeReInstatement || IsAlterationTypeReInstatementAfterProcess)//for re-instatement case
                _SQL.Append(" or (trunc(DUE_DATE) <= trunc(to_date('").Append(TransactionDateSql).Append("','").Append(DateFormats.DD_MM_YYYY).Append("'))) ");
            // After-process re-instatement also admits every row transacted up to today's database
            // date.
            if (IsAlterationTypeReInstatementAfterProcess)
                _SQL.Append(" or (trunc(TRANSACTION_DATE) <= trunc(sysdate)) ");
            _SQL.Append("  ) ");
            _SQL.Append(" GROUP BY FUND_CODE ");

            // GROUP BY FUND_CODE yields one row per fund, each carrying its rounded unit total.
            DataTable dt = DB.ExecuteQuery(_SQL.ToString(), model.GetWhereParams, command);
            foreach (DataRow dr in dt.Rows)
            {
                AllocationDetailFundBreakupDataModel ff = new AllocationDetailFundBreakupDataModel();
                // FUND_CODE is parsed through its string form, so a null value would fail here.
                ff.FundCode = Convert.ToInt32(dr["FUND_CODE"].ToString());
                // The price lookup uses the cutoff date chosen above, unless
                // TransactionDateFromDetail is set.
                ff.TransactionDate = TransactionDate;
                if (!string.IsNullOrEmpty(ProcessModel.TransactionDateFromDetail)) //there isn't TransactionDateFromDetail for normal case,so the case of re-instatement and before bankreceuit date
                    ff.TransactionDate = ProcessModel.TransactionDateFromDetail;

                double NoOfUnits = Convert.ToDouble(dr["NO_OF_UNITS"].ToString());

                // Fetches the fund price for the organisation, with the PriceType that says which
                // side of the pair the price is.
                FundBidPriceDataModel fund = GetFundOfferPrice(model.OrgId, ff, command, false);
                // When the price is an offer price ("O"), the bid is price × spread. For example,
                // 2.000 × 0.95 gives 1.900, rounded to DECIMALS_NIV. Otherwise the offer is
                // derived as price ÷ spread, so 1.900 ÷ 0.95 gives 2.000.
                if (fund.PriceType == "O")
                {
                    fund.BidPrice = RoundingExtensions.Round((fund.Price * offerspread), ProjectGlobalValues.DECIMALS_NIV);//fund.BidPrice not used in funds allocations
                }
                else
                {
                    fund.OfferPrice = RoundingExtensions.Round((fund.Price / offerspread), ProjectGlobalValues.DECIMALS_NIV);
                }

                double Niv = fund.BidPrice;

                CashValueDataModel cashvalue = new CashValueDataModel();
                int fundcode = ff.FundCode;
                // Fund codes are unique within this grouped result, so the entry is built fresh
                // here. TotalNoOfUnits is assigned, not added.
                if (dic.ContainsKey(fundcode))
                {
                    cashvalue = dic[fundcode];
                    dic.Remove(fundcode);
                }
                cashvalue.FundCode = fundcode;
                cashvalue.OfferPrice = fund.OfferPrice;
                cashvalue.BidPrice = fund.BidPrice;
                // The same lookup date fills both OfferPriceLastDate and LastPriceDate.
                cashvalue.OfferPriceLastDate = fund.PriceLastDate;
                cashvalue.LastPriceDate = fund.PriceLastDate;
                cashvalue.TotalNoOfUnits = NoOfUnits;
                dic.Add(fundcode, cashvalue);
            }


            /**************************************Adjust Un Allocated Allocation Admin Fees*****************************/
            _SQL = new StringBuilder(@"SELECT ");
            // Sums units and net amount per fund and transaction type, so a fund can return
            // several rows.
            _SQL.Append(" round(sum(").Append(DBSyntax.NVL).Append("(NO_OF_UNITS,0)) ");
            _SQL.Append(" ,").Append(ProjectGlobalValues.DECIMALS_UNIT).Append(") NO_OF_UNITS ");
            _SQL.Append(" , round(").Append(DBSyntax.NVL).Append("(sum(TOTAL_NET_AMOUNT),0) ");
            _SQL.Append(" ,").Append(ProjectGlobalValues.DECIMALS_NIV).Append(") TOTAL_NET_AMOUNT ");
            _SQL.Append(" ,FUND_CODE,TRANSACTION_TYPE  ");
            _SQL.Append(" FROM IL_DOC_ALLOC_DTL_BREAKUP_T ");
            // Same base filters as the first query, so both queries cover the same set of
            // allocation rows.
            _SQL.Append(DB.GetWhereFromParam(model.GetWhereParams)).Append("  ");
            if (InstallmentNo != 0)
                _SQL.Append(" and ALLOCATION_ID='").Append(InstallmentNo).Append("'  ");
            if (AllocationType != 0)
                _SQL.Append(" and ALLOCATION_TYPE='").Append(AllocationType).Append("'  ");
            if (MonthNo != 0)
            {
                if (PreviousCashValue)
                    _SQL.Append(" and MONTH_NO < ").Append(MonthNo).Append("  ");
                else
                    _SQL.Append(" and MONTH_NO = '").Append(MonthNo).Append("'  ");
            }
            // Takes only admin deduction rows ('A') that have no UNIT_PROCESS_DATE yet. Rows
            // already unit-processed are left out.
            _SQL.Append(" and DEDUCTION_TYPE='A' and UNIT_PROCESS_DATE is null ");
            // Unlike the first query, only TRANSACTION_DATE is tested, so re-instatement does not
            // widen this cutoff.
            _SQL.Append(" and trunc(TRANSACTION_DATE) <= trunc(to_date('").Append(TransactionDateSql).Append("','").Append(DateFormats.DD_MM_YYYY).Append("')) ");
            _SQL.Append(" group by FUND_CODE,TRANSACTION_TYPE ");


            DataTable allocationAdmins = DB.ExecuteQuery(_SQL.ToString(), model.GetWhereParams, command);
            foreach (DataRow alloAdmin in allocationAdmins.Rows)
            {
                double Niv = 0;
                AllocationDetailFundBreakupDataModel ff = new AllocationDetailFundBreakupDataModel();
                ff.FundCode = Convert.ToInt32(alloAdmin["FUND_CODE"].ToString());
                // First throws if ProcessModel.TransTypes has no entry with this code. Every
                // transaction type present in these rows must therefore be loaded beforehand.
                AllocationTransactionTypeDataModel transtype =
                    transtypes.FindAll(f => f.Code == Convert.ToInt32(alloAdmin["TRANSACTION_TYPE"].ToString())).First();
                // Offer-price based types have their net amount scaled by the spread, so 1000
                // becomes 950 with a spread of 0.95. Other types keep the amount, rounded to
                // DECIMALS_NIV.
                if (transtype.IsCalculationOnOfferPrice)
                    Niv += RoundingExtensions.Round((Convert.ToDouble(alloAdmin["TOTAL_NET_AMOUNT"].ToString()) * offerspread),
                        ProjectGlobalValues.DECIMALS_NIV);
                else
                    Niv += RoundingExtensions.Round(Convert.ToDouble(alloAdmin["TOTAL_NET_AMOUNT"].ToString()),
                        ProjectGlobalValues.DECIMALS_NIV);

                CashValueDataModel cashvalue = new CashValueDataModel();
                int fundcode = ff.FundCode;
                // Only funds that already have an entry from the first query are adjusted. Rows
                // for any other fund are dropped.
                if (dic.ContainsKey(fundcode))
                {
                    cashvalue = dic[fundcode];
                    dic.Remove(fundcode);
                    // Added, not assigned, because one fund can return one row per transaction
                    // type.
                    cashvalue.TotalNoOfUnitsUnAllocatedAllocations += Convert.ToDouble(alloAdmin["NO_OF_UNITS"].ToString());
                    cashvalue.TotalNIVUnAllocatedAllocations += Niv;
                    dic.Add(fundcode, cashvalue);
                }
            }

            /**************************************Adjust Un Allocated Deduction Fees*****************************/
            _SQL = new StringBuilder(@"SELECT ");
            // Same shape as the admin query: rounded units and net amount per fund and transaction
            // type.
            _SQL.Append(" round(sum(").Append(DBSyntax.NVL).Append("(NO_OF_UNITS,0)),").Append(ProjectGlobalValues.DECIMALS_UNIT).Append(") NO_OF_UNITS, round(").Append(DBSyntax.NVL).Append("(sum(TOTAL_NET_AMOUNT),0),").Append(ProjectGlobalValues.DECIMALS_NIV).Append(") TOTAL_NET_AMOUNT,FUND_CODE,TRANSACTION_TYPE  ");
            _SQL.Append(" FROM IL_DOC_ALLOC_DTL_BREAKUP_T ");
            _SQL.Append(DB.GetWhereFromParam(model.GetWhereParams)).Append("  ");
            if (InstallmentNo != 0)
                _SQL.Append(" and ALLOCATION_ID='").Append(InstallmentNo).Append("'  ");
            if (AllocationType != 0)
                _SQL.Append(" and ALLOCATION_TYPE='").Append(AllocationType).Append("'  ");
            if (MonthNo != 0)
            {
                if (PreviousCashValue)
                    _SQL.Append(" and MONTH_NO < ").Append(MonthNo).Append("  ");
                else
                    _SQL.Append(" and MONTH_NO = '").Append(MonthNo).Append("'  ");
            }
            // Takes only deduction rows ('D') that are not yet unit-processed, with the same plain
            // transaction-date cutoff.
            _SQL.Append(" and DEDUCTION_TYPE='D' and UNIT_PROCESS_DATE is null ");
            _SQL.Append(" and trunc(TRANSACTION_DATE) <= trunc(to_date('").Append(TransactionDateSql).Append("','").Append(DateFormats.DD_MM_YYYY).Append("')) ");

            _SQL.Append(" group by FUND_CODE,TRANSACTION_TYPE");

            DataTable transDeductionFees = DB.ExecuteQuery(_SQL.ToString(), model.GetWhereParams, command);
            foreach (DataRow transDeductionFee in transDeductionFees.Rows)
            {
                double Niv = 0;
                AllocationDetailFundBreakupDataModel ff = new AllocationDetailFundBreakupDataModel();
                ff.FundCode = Convert.ToInt32(transDeductionFee["FUND_CODE"].ToString());
                AllocationTransactionTypeDataModel transtype =
                    transtypes.FindAll(f => f.Code == Convert.ToInt32(transDeductionFee["TRANSACTION_TYPE"].ToString())).First();
                // Applies the same offer-price scaling rule as the admin pass.
                if (transtype.IsCalculationOnOfferPrice)
                    Niv += RoundingExtensions.Round((Convert.ToDouble(transDeductionFee["TOTAL_NET_AMOUNT"].ToString()) * offerspread),
                        ProjectGlobalValues.DECIMALS_NIV);
                else
                    Niv += RoundingExtensions.Round(Convert.ToDouble(transDeductionFee["TOTAL_NET_AMOUNT"].ToString()),
                        ProjectGlobalValues.DECIMALS_NIV);

                CashValueDataModel cashvalue = new CashValueDataModel();
                int fundcode = ff.FundCode;
                // Funds missing from the first query are again skipped, so adjustments never
                // create new entries.
                if (dic.ContainsKey(fundcode))
                {
                    cashvalue = dic[fundcode];
                    dic.Remove(fundcode);
                    // Accumulates across transaction types for the same fund.
                    cashvalue.TotalNoOfUnitsUnAllocatedDeductions += Convert.ToDouble(transDeductionFee["NO_OF_UNITS"].ToString());
                    cashvalue.TotalNIVUnAllocatedDeductions += Niv;
                    dic.Add(fundcode, cashvalue);
                }

            }
            // Empty when no breakup rows match the filters.
            return dic;
        }


        /// <summary>
        /// Returns SA unchanged; model, OfferSpread and command are not read.
        /// </summary>
        public double GetSAR(DocumentHeaderModelILAS model, double SA, double OfferSpread, OracleCommand command)
        {
            return SA;
        }
        /// <summary>
        /// Get NAR
        /// </summary>
        public double GetNAR(DocumentHeaderModelILAS model, double SA, double OfferSpread, int PolicyYear, OracleCommand command)
        {
            // Only OfferSpread and TransTypes are set here, and every other process field keeps
            // its default. The cash-value date logic therefore falls back to the model's
            // ToDateStatement or an empty date.
            var ProcessModel = new AllocationProcessDataModel();
            ProcessModel.OfferSpread = OfferSpread;
            // Loads the transaction types so offer-price scaling can look up each row's type.
            ProcessModel.TransTypes = GetAllocationTransactionTypes(model.OrgId, command);

            // NAR is SA minus the regular-contribution cash value for PolicyYear with month 0. For
            // example, 100000 − 12000 = 88000.
            return SA - GetCashValue(model, ProcessModel, PolicyYear, DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION, 0, command, false);
        }

        public AllocationDetailReTakafulBreakupDataModel GetReTakafulBreakUp(DocumentHeaderModelILAS model, BenefitDataModel TreatyInfo, AllocationDetailDataModel Details, OracleCommand command)
        {
            // With no treaty there is nothing to split, so callers get null.
            if (TreatyInfo == null)
                return null;

            // Retention share in percent. A QUOTA_SHARE of 60 leaves 40 percent retained.
            double PerSA = 100 - TreatyInfo.QUOTA_SHARE;
            double Retention = TreatyInfo.COMPANY_RETENTION;
            double QuotaShareLimit = TreatyInfo.QUOTA_SHARE_LIMIT;

            AllocationDetailReTakafulBreakupDataModel AllocationReTakafulDetails = new AllocationDetailReTakafulBreakupDataModel();

            AllocationReTakafulDetails.AllocationId = Details.AllocationId;
            AllocationReTakafulDetails.SubSerialNo = Details.SubSerialNo;

            // When SumCovered is zero, only ids, date, month and types are copied, and every
            // amount field keeps its default.
            if (Details.SumCovered != 0) //handling divide by zero
            {
                // Example: SumCovered 500000 at 40 percent gives 200000, which a retention of
                // 150000 caps to 150000.
                AllocationReTakafulDetails.RetentionSA = RoundingExtensions.Round(((Details.SumCovered * PerSA) / 100), 0);
                if (AllocationReTakafulDetails.RetentionSA > Retention)
                    AllocationReTakafulDetails.RetentionSA = Retention;

                // The contribution is shared in the same ratio as the sum. For example, 1200 ×
                // 150000 / 500000 = 360.
                AllocationReTakafulDetails.RetentionContribution = RoundingExtensions.Round((Details.PIANetAmount * (AllocationReTakafulDetails.RetentionSA / Details.SumCovered)), ProjectGlobalValues.DECIMALS_NIV);

                // The quota share takes the rest of the sum after the capped retention, then is
                // capped by the limit. 350000 with a limit of 300000 becomes 300000. Both caps can
                // leave part of the sum in neither share.
                AllocationReTakafulDetails.QuotaShareSA = Details.SumCovered - AllocationReTakafulDetails.RetentionSA;
                if (AllocationReTakafulDetails.QuotaShareSA > QuotaShareLimit)
                    AllocationReTakafulDetails.QuotaShareSA = QuotaShareLimit;

                // Continuing the example, 1200 × 300000 / 500000 = 720.
                AllocationReTakafulDetails.QuotaShareContribution = RoundingExtensions.Round((Details.PIANetAmount * (AllocationReTakafulDetails.QuotaShareSA / Details.SumCovered)), ProjectGlobalValues.DECIMALS_NIV);

                AllocationReTakafulDetails.CompanyRetention = Retention;
                AllocationReTakafulDetails.QuotaShare = TreatyInfo.QUOTA_SHARE;
                AllocationReTakafulDetails.QuotaShareLimit = QuotaShareLimit;
                AllocationReTakafulDetails.SumCovered = Details.SumCovered;
                AllocationReTakafulDetails.NetContribution = Details.PIANetAmount;


                AllocationReTakafulDetails.NetRate = Details.PIANetRate;
            }
            AllocationReTakafulDetails.TransactionDate = Details.TransactionDate;
            AllocationReTakafulDetails.MonthNo = Details.MonthNo;
            AllocationReTakafulDetails.TransactionType = Details.TransactionType;
            AllocationReTakafulDetails.AllocationType = Details.AllocationType;

            return AllocationReTakafulDetails;
        }

        /// <summary>
        /// Ids, date, month and types are copied before the zero check. They are set even when no
        /// split is computed.
        /// </summary>
        public AllocationDetailReTakafulBreakupDataModel GetReTakafulBreakUpForCharges(DocumentHeaderModelILAS model, BenefitDataModel TreatyInfo, AllocationDetailChargesDataModel Details, OracleCommand command)
        {

            if (TreatyInfo == null)
                return null;

            double PerSA = 100 - TreatyInfo.QUOTA_SHARE;
            double Retention = TreatyInfo.COMPANY_RETENTION;
            double QuotaShareLimit = TreatyInfo.QUOTA_SHARE_LIMIT;

            AllocationDetailReTakafulBreakupDataModel AllocationReTakafulDetails = new AllocationDetailReTakafulBreakupDataModel();
            AllocationReTakafulDetails.AllocationId = Details.AllocationId;
            AllocationReTakafulDetails.SubSerialNo = Details.SubSerialNo;
            AllocationReTakafulDetails.TransactionDate = Details.TransactionDate;
            AllocationReTakafulDetails.MonthNo = Details.MonthNo;
            AllocationReTakafulDetails.TransactionType = Details.TransactionType;
            AllocationReTakafulDetails.AllocationType = Details.AllocationType;

            if (Details.SumCovered != 0)
            {
                // For riders the sum covered comes from the rider's calculation type, not from
                // Details.SumCovered.
                if (Details.IsRider)
                {
                    int month_no = Details.MonthNo;
                    IllustrationRiderDataModel rider = Details.RiderDetails;

                    if (rider.IsCalculationTypeMonthlyIncome)//monthly income
                    {
                        // Monthly income covers the months left in the rider term. For example,
                        // 1000 × (10 × 12 − (13 − 1)) = 108000 at month 13.
                        AllocationReTakafulDetails.SumCovered = rider.MonthlyAmount * ((rider.RiderTerm * 12) - (month_no - 1));
                    }
                    else if (rider.IsCalculationTypeSABasis)
                    {
                        AllocationReTakafulDetails.SumCovered = rider.RiderSA;
                    }
                    else if (rider.IsCalculationTypeBasedOnContribution)
                    {
                        CommonParamsGLASService commonParamsGLASService = new CommonParamsGLASService();
                        CommonParamsDataModel commonParams = new CommonParamsDataModel();
                        commonParams.OrgId = model.OrgId;
                        commonParams.AppId = model.ApplicationId.ToInt32();
                        commonParams.MainProductCode = model.MainProductCode;
                        commonParams.SubProductCode = model.SubProductCode;
                        commonParams.CalculationOrder = rider.CalculationOrder;
                        commonParams.BenefitCode = rider.RiderCode;

                        // Uses the count of unposted installments minus one. With 24 unposted, the
                        // rider contribution is multiplied by 23.
                        List<DocInstallmentDataModel> installments = GetDueInstallments(model, null, command);
                        int remainingInstallments = installments.Where(d => d.IsPosted == false).Count() - 1;
                        double RiderContribution = DocHeaderUtilityILAS.GetMappedRidersContribution(model, rider, command);
                        AllocationReTakafulDetails.SumCovered = RiderContribution * remainingInstallments;
                    }
                    // If no calculation type matched, or the result is zero, the rider row keeps
                    // zero amounts and no split is made.
                    if (AllocationReTakafulDetails.SumCovered != 0)
                    {
                        // The rate is looked up for this rider at the breakup's transaction date.
                        var NetRate = GetRiderRIRateForRider(model, rider, AllocationReTakafulDetails.TransactionDate, command);
                        var NetContribution = RoundingExtensions.Round(Details.PIANetAmount, ProjectGlobalValues.DECIMALS_NIV);
                        // Retention is the PerSA share of the derived sum, rounded to whole units
                        // and capped at company retention, as in the non-rider case.
                        AllocationReTakafulDetails.RetentionSA = RoundingExtensions.Round(((AllocationReTakafulDetails.SumCovered) * (PerSA) / 100), 0);
                        if (AllocationReTakafulDetails.RetentionSA > Retention)
                            AllocationReTakafulDetails.RetentionSA = Retention;

                        AllocationReTakafulDetails.QuotaShareSA = AllocationReTakafulDetails.SumCovered - AllocationReTakafulDetails.RetentionSA;
                        if (AllocationReTakafulDetails.QuotaShareSA > QuotaShareLimit)
                            AllocationReTakafulDetails.QuotaShareSA = QuotaShareLimit;


                        // The quota-share contribution is sum × rate, rounded, then divided by
                        // GetPaymentModeVal. For example, 300000 × 0.002 = 600, which becomes 50
                        // if that value is 12.
                        AllocationReTakafulDetails.QuotaShareContribution = RoundingExtensions.Round((AllocationReTakafulDetails.QuotaShareSA * NetRate), ProjectGlobalValues.DECIMALS_NIV) / DocHeaderUtilityILAS.GetPaymentModeVal(model);
                        AllocationReTakafulDetails.CompanyRetention = Retention;
                        AllocationReTakafulDetails.QuotaShare = TreatyInfo.QUOTA_SHARE;
                        AllocationReTakafulDetails.QuotaShareLimit = QuotaShareLimit;
                        AllocationReTakafulDetails.SumCovered = AllocationReTakafulDetails.SumCovered;
                        AllocationReTakafulDetails.NetRate = NetRate;
                        AllocationReTakafulDetails.NetContribution = Details.PIANetAmount;

                        // The retained contribution is whatever is left of the rounded net amount,
                        // so the two parts add up to it.
                        AllocationReTakafulDetails.RetentionContribution = NetContribution - AllocationReTakafulDetails.QuotaShareContribution;
                    }
                }
                else
                {

                    // Non-rider charges split exactly like GetReTakafulBreakUp. NetRate is not set
                    // on this path.
                    AllocationReTakafulDetails.RetentionSA = RoundingExtensions.Round(((Details.SumCovered * PerSA) / 100), 0);
                    if (AllocationReTakafulDetails.RetentionSA > Retention)
                        AllocationReTakafulDetails.RetentionSA = Retention;

                    AllocationReTakafulDetails.RetentionContribution = RoundingExtensions.Round((Details.PIANetAmount * (AllocationReTakafulDetails.RetentionSA / Details.SumCovered)), ProjectGlobalValues.DECIMALS_NIV);

                    AllocationReTakafulDetails.QuotaShareSA = Details.SumCovered - AllocationReTakafulDetails.RetentionSA;
                    if (AllocationReTakafulDetails.QuotaShareSA > QuotaShareLimit)
                        AllocationReTakafulDetails.QuotaShareSA = QuotaShareLimit;

                    AllocationReTakafulDetails.QuotaShareContribution = RoundingExtensions.Round((Details.PIANetAmount * (AllocationReTakafulDetails.QuotaShareSA / Details.SumCovered)), ProjectGlobalValues.DECIMALS_NIV);

                    AllocationReTakafulDetails.CompanyRetention = Retention;
                    AllocationReTakafulDetails.QuotaShare = TreatyInfo.QUOTA_SHARE;
                    AllocationReTakafulDetails.QuotaShareLimit = QuotaShareLimit;
                    AllocationReTakafulDetails.SumCovered = Details.SumCovered;
                    AllocationReTakafulDetails.NetContribution = Details.PIANetAmount;
                }
            }
            return AllocationReTakafulDetails;
        }

        /// <summary>
        /// Builds one commission row per agent entry. Regular contributions use COMMISSION_RATE and
        /// every other allocation type uses COMMISSION_RATE_TOPUP.
        /// </summary>
        public AllocationDetailCommissionBreakupDataModel GetCommissionObject(DocCommissionDataModel agent, AllocationDetailDataModel Details)
        {
            AllocationDetailCommissionBreakupDataModel AllocationAgentDetails = new AllocationDetailCommissionBreakupDataModel();
            AllocationAgentDetails.AllocationId = Details.AllocationId;
            AllocationAgentDetails.SubSerialNo = Details.SubSerialNo;
            AllocationAgentDetails.Commission = agent;
            AllocationAgentDetails.DeferredTag = agent.DEFERRED_TAG;
            if (Details.AllocationType == DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION)
            {
                double CommissionValue = ((agent.COMMISSION_RATE) * (Details.ContributionPaidAmount)) / 100; //(0.5 * 25000) / 100
                decimal COM1 = Convert.ToDecimal(agent.COMMISSION_RATE);
                decimal COM2 = Convert.ToDecimal(Details.ContributionPaidAmount);
                decimal COM3 = COM1 * COM2 / 100;
                // Rounded to whole units. A rate of 2.5 on 1234 gives 30.85, which becomes 31.
                AllocationAgentDetails.CommissionAmount = RoundingExtensions.Round(CommissionValue, 0);

            }
            else
            {
                // Any allocation type other than regular, such as top-up, takes the top-up rate.
                double CommissionValue = ((agent.COMMISSION_RATE_TOPUP) * (Details.ContributionPaidAmount)) / 100;
                decimal COM1 = Convert.ToDecimal(agent.COMMISSION_RATE_TOPUP);
                decimal COM2 = Convert.ToDecimal(Details.ContributionPaidAmount);
                decimal COM3 = COM1 * COM2 / 100;
                AllocationAgentDetails.CommissionAmount = RoundingExtensions.Round(CommissionValue, 0);
            }
            AllocationAgentDetails.TransactionDate = Details.TransactionDate;
            AllocationAgentDetails.MonthNo = Details.MonthNo;
            AllocationAgentDetails.TransactionType = Details.TransactionType;
            AllocationAgentDetails.AllocationType = Details.AllocationType;

            // The amount is computed first and then zeroed for deferred agents. The row and its
            // other fields are still returned.
            if (agent.DEFERRED_TAG == "Y") //commissions processed at the end of term are put 0 at the beginning
                AllocationAgentDetails.CommissionAmount = 0;

            return AllocationAgentDetails;
        }

        /// <summary>
        /// An agent matches only when agent id, designation level and designation id all equal
        /// those of some hierarchy entry.
        /// </summary>
        bool AgentFoundInHierarchy(List<DocCommissionDataModel> Hierarchy, DocCommissionDataModel agent)
        {
            bool found = false;
            foreach (DocCommissionDataModel h in Hierarchy)
            {
                if (h.AGENT_ID == agent.AGENT_ID && h.DESIGNATION_LEVEL == agent.DESIGNATION_LEVEL && h.DESIGNATION_ID == agent.DESIGNATION_ID)
                    found = true;
            }
            return found;
        }
        public List<AllocationDetailCommissionBreakupDataModel> GetCommissionBreakUp(DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel,
            AllocationDetailDataModel Details, OracleCommand command)
        {
            List<AllocationDetailCommissionBreakupDataModel> AllocationCommissions = new List<AllocationDetailCommissionBreakupDataModel>();
            // Only premium and premium-reversal allocations earn commission. Every other type gets
            // an empty list.
            if (Details.TransactionType != TRANSACTION_TYPE_PREMIUM && Details.TransactionType != TRANSACTION_TYPE_PREMIUM_REVERSAL)
                return AllocationCommissions;

            // Hierarchy and product commissions come from two separate GetDocCommissions calls on
            // the same command.
            List<DocCommissionDataModel> Hierarchy = new ProposalEntryService().GetDocCommissions(model, command).Hierarchy;
            List<DocCommissionDataModel> SCA = new ProposalEntryService().GetDocCommissions(model, command).ProductCommissions;
            foreach (DocCommissionDataModel d in SCA)
            {
                // Rows with no agent (id 0) or an agent absent from the hierarchy earn nothing.
                if (d.AGENT_ID == 0 || AgentFoundInHierarchy(Hierarchy, d) == false)
                    continue;

                // Rows for the current policy year are used. When PolicyYear is 0, only first-year
                // rows apply, so terms 1 and 2 yield just the term-1 row.
                if (d.POLICY_TERM == ProcessModel.PolicyYear)
                {
                    AllocationDetailCommissionBreakupDataModel AllocationAgentDetails = GetCommissionObject(d, Details);
                    AllocationCommissions.Add(AllocationAgentDetails);
                }
                else if (ProcessModel.PolicyYear == 0)//main case
                {
                    if (d.POLICY_TERM == 1)
                    {
                        AllocationDetailCommissionBreakupDataModel AllocationAgentDetails = GetCommissionObject(d, Details);
                        AllocationCommissions.Add(AllocationAgentDetails);
                    }
                }
            }
            return AllocationCommissions;
        }
        /// <summary>
        /// Unlike GetCommissionBreakUp, this applies no transaction-type filter, no hierarchy check
        /// and no year-0 fallback. It bases the amount on the charge Amount and does not zero
        /// deferred agents.
        /// </summary>
        public List<AllocationDetailCommissionBreakupDataModel> GetCommissionBreakUpForCharges(DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel,
           AllocationDetailChargesDataModel rider_charge, OracleCommand command)
        {
            List<AllocationDetailCommissionBreakupDataModel> AllocationCommissions = new List<AllocationDetailCommissionBreakupDataModel>();
            List<DocCommissionDataModel> SCA = new ProposalEntryService().GetDocCommissions(model, command).ProductCommissions;
            foreach (DocCommissionDataModel d in SCA)
            {
                if (d.POLICY_TERM == ProcessModel.PolicyYear)
                {
                    AllocationDetailCommissionBreakupDataModel AllocationAgentDetails = new AllocationDetailCommissionBreakupDataModel();

                    AllocationAgentDetails.AllocationId = rider_charge.AllocationId;
                    AllocationAgentDetails.SubSerialNo = rider_charge.SubSerialNo;
                    AllocationAgentDetails.Commission = d;
                    // Regular charges use COMMISSION_RATE and all other types use
                    // COMMISSION_RATE_TOPUP, rounded to whole units.
                    if (rider_charge.AllocationType == DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION)
                    {
                        double CommissionValue = ((d.COMMISSION_RATE) * (rider_charge.Amount)) / 100;
                        decimal COM1 = Convert.ToDecimal(((d.COMMISSION_RATE) * (rider_charge.Amount)) / 100);
                        AllocationAgentDetails.CommissionAmount = RoundingExtensions.Round(CommissionValue, 0);
                    }
                    else
                    {
                        double CommissionValue = ((d.COMMISSION_RATE_TOPUP) * (rider_charge.Amount)) / 100;
                        decimal COM1 = Convert.ToDecimal(((d.COMMISSION_RATE_TOPUP) * (rider_charge.Amount)) / 100);
                        AllocationAgentDetails.CommissionAmount = RoundingExtensions.Round(CommissionValue, 0);
                    }
                    AllocationAgentDetails.TransactionDate = rider_charge.TransactionDate;
                    AllocationAgentDetails.MonthNo = rider_charge.MonthNo;
                    AllocationAgentDetails.TransactionType = rider_charge.TransactionType;
                    AllocationAgentDetails.AllocationType = rider_charge.AllocationType;

                    //since it needs to be insert to il_doc_alloc_commission_dtl_breakup_t sub_serial_no is needed.
                    AllocationAgentDetails.ChargeSerialNo = rider_charge.SerialNo;
                    // RiderCode and ChargeSerialNo tie the commission row back to the charge it
                    // came from.
                    AllocationAgentDetails.RiderCode = rider_charge.RiderCode;
                    AllocationCommissions.Add(AllocationAgentDetails);
                }
            }
            // Empty when no product commission row matches the policy year.
            return AllocationCommissions;
        }

    }
}
