/*
 * Looks up the rates and prices that premium allocation needs for an insurance document: fund
 * prices from price history, per-year product rates, rider tabarru and RI rates, offer spread,
 * grace days and treaty terms. Most lookups build a dash-joined string key, return early from one
 * of the Cache_ collections on a hit, and on a miss query Oracle through DB.ExecuteQuery or call
 * RatingService or ProductSetupService, then store the result. The caller's OracleCommand is
 * passed down to each query. GetRate, GetRateDiscount and GetAllocationPercentage share
 * Cache_AllocationPercentage, so the rate type code inside the key keeps their entries apart. The
 * indexation helpers compound a base amount once per elapsed year. Some rider methods write
 * discount factors back onto the ProcessModel they receive.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.WelneLix.Models.ILAS;
using Oracle.ManagedDataAccess.Client;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.GLAS;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocAllocationService
    {
        /// <summary>
        /// Returns one fund's price for a transaction date and caches it under the date the price
        /// actually came from. A row whose PRICE_TYPE is "O" fills OfferPrice, and any other row
        /// fills BidPrice. When no row matches, Price is 0, the dates are null and nothing is
        /// cached, so the next call queries again.
        /// </summary>
        public FundBidPriceDataModel GetFundOfferPrice(int OrgId, AllocationDetailFundBreakupDataModel fund, OracleCommand command, bool FetchExactDatePrice = false)
        {
            // The first lookup key uses the requested date, for example OrgId 1, fund EQF and an
            // empty date give "1-EQF-".
            var FundPriceDataKey = new StringBuilder(OrgId.ToString()).Append("-").Append(fund.FundCode).Append("-").Append(fund.TransactionDate).ToString();

            if (Cache_FundPrice.ContainsKey(FundPriceDataKey))
                return Cache_FundPrice[FundPriceDataKey];

            else
            {
                double BidPrice = 0;
                string PriceUpdationDate = null;
                string PriceType = null;
                var param = new List<OracleParameter>();
                // The date format is joined into the SQL text, and all values are bound as
                // parameters. Only the first returned row is read.
                var strBid = new StringBuilder(@"select PH.BID_PRICE,to_char(PH.TRANSACTION_DATE,'" + DateFormats.DD_MM_YYYY + "') TRANSACTION_DATE  , F.PRICE_TYPE  ");
                strBid.Append("   from IL_FUND_PRICE_HISTORY_T  PH INNER JOIN fund_setup_t F  ON (PH.ORG_ID=F.ORG_ID AND PH.FUND_CODE=F.FUND_CODE)  ");
                strBid.Append(" where PH.ORG_ID=:ORG_ID  ");
                param.Add(new OracleParameter("ORG_ID", OrgId));
                strBid.Append(" and PH.FUND_CODE=:FUND_CODE  ");
                param.Add(new OracleParameter("FUND_CODE", fund.FundCode));

                // The four branches are checked in order. An exact-date request can return
                // nothing. An empty date takes the fund's latest price. The
                // ShowLastEnteredDatePrice setting takes the newest row on or before the date.
                // Otherwise the query takes the rows on the latest price day on or before the
                // date.
                if (FetchExactDatePrice == true)
                {
                    strBid.Append(" and trunc(PH.TRANSACTION_DATE) = to_date(:TRANSACTION_DATE,'" + DateFormats.DD_MM_YYYY + "') ");
                    param.Add(new OracleParameter("TRANSACTION_DATE", fund.TransactionDate));
                }
                else if (string.IsNullOrEmpty(fund.TransactionDate))
                {
                    // The subquery needs its own bound names (SUB_ORG_ID, SUB_FUND_CODE) because
                    // the outer query already binds ORG_ID and FUND_CODE.
                    strBid.Append(" and trunc(PH.TRANSACTION_DATE) = (select max(trunc(TRANSACTION_DATE)) from IL_FUND_PRICE_HISTORY_T where ORG_ID=:SUB_ORG_ID and FUND_CODE=:SUB_FUND_CODE) ");
                    param.Add(new OracleParameter("SUB_ORG_ID", OrgId));
                    param.Add(new OracleParameter("SUB_FUND_CODE", fund.FundCode));
                }
                else if (ShowLastEnteredDatePrice == true)
                {
                    // Ordering by date descending with FETCH NEXT 1 ROWS ONLY returns just the
                    // newest qualifying row.
                    strBid.Append(" and trunc(PH.TRANSACTION_DATE) <= to_date(:TRANSACTION_DATE,'" + DateFormats.DD_MM_YYYY + "') order by trunc(PH.TRANSACTION_DATE) DESC FETCH NEXT 1 ROWS ONLY  ");
                    param.Add(new OracleParameter("TRANSACTION_DATE", fund.TransactionDate));
                }
                else
                {
                    strBid.Append(" and trunc(PH.TRANSACTION_DATE) = (select max(trunc(TRANSACTION_DATE)) from IL_FUND_PRICE_HISTORY_T where ORG_ID=:SUB_ORG_ID and FUND_CODE=:SUB_FUND_CODE  and trunc(TRANSACTION_DATE) <= trunc(to_date(:TRANSACTION_DATE,'" + DateFormats.DD_MM_YYYY + "'))) ");
                    param.Add(new OracleParameter("SUB_ORG_ID", OrgId));
                    param.Add(new OracleParameter("SUB_FUND_CODE", fund.FundCode));
                    param.Add(new OracleParameter("TRANSACTION_DATE", fund.TransactionDate));
                }
                DataTable dtfundPrice = DB.ExecuteQuery(strBid.ToString(), param.ToArray(), command);


                if (dtfundPrice.Rows.Count > 0)
                {
                    BidPrice = Convert.ToDouble(dtfundPrice.Rows[0][0].ToString());
                    PriceUpdationDate = dtfundPrice.Rows[0]["TRANSACTION_DATE"].ToString();
                    PriceType = dtfundPrice.Rows[0]["PRICE_TYPE"].ToString();
                }

                FundBidPriceDataModel FundData = new FundBidPriceDataModel();
                FundData.FundCode = fund.FundCode;
                FundData.Price = BidPrice;
                FundData.PriceType = PriceType;
                FundData.PriceLastDate = PriceUpdationDate;
                // The key is rebuilt with the price's own date. A request for a date with no exact
                // price then misses the cache on later calls, because the entry is stored under
                // the earlier price date and the query runs again.
                if (PriceUpdationDate is object)
                    FundPriceDataKey = new StringBuilder(OrgId.ToString()).Append("-").Append(fund.FundCode).Append("-").Append(FundData.PriceLastDate).ToString(); // Overwrite the date if the date 
                // Both branches take their value from the BID_PRICE column. Only the property they
                // fill differs, chosen by the fund's price type.
                if (PriceType == "O")
                {
                    FundData.OfferPrice = BidPrice;
                }
                else
                {
                    FundData.BidPrice = BidPrice;
                }

                // Prices not found are not cached. The ContainsKey check keeps a second Add of the
                // same price-date key from happening.
                if (Cache_FundPrice.ContainsKey(FundPriceDataKey) == false && PriceUpdationDate is object)
                    Cache_FundPrice.Add(FundPriceDataKey, FundData);
                return FundData;
            }
        }

        /// <summary>
        /// Returns the year-1 admin indexation rate through GetRate, so every policy year gets the
        /// same cached value.
        /// </summary>
        public double GetAdminIndexation(DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel, OracleCommand command = null)
        {
            return GetRate(model, ProcessModel.BasicBenefitCode, ProcessModel.PolicyYear, ProjectGlobalValues.RATE_TYPE_ADMIN_INDEXATION, "ADMIN_INDEXATION", command);
        }

        /// <summary>
        /// Returns a lapse rate that is looked up and cached per policy year through
        /// GetRateDiscount.
        /// </summary>
        public double GetYearWiseLapseRate(DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel, OracleCommand command)
        {
            return GetRateDiscount(model, ProcessModel.BasicBenefitCode, ProcessModel.PolicyYear, ProjectGlobalValues.RATE_TYPE_LAPSE, "YEAR_WISE_LAPSE_RATE", command);
        }

        /// <summary>
        /// Reads the year-1 admin charge through GetRate and compounds it by
        /// ProcessModel.AdminIndexation for each year after the first. For example, 50 at 0.1 in
        /// policy year 3 gives 60.5.
        /// </summary>
        public double GetAdminCharges(DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel, OracleCommand command = null)
        {
            var rate = GetRate(model, ProcessModel.BasicBenefitCode, ProcessModel.PolicyYear, ProjectGlobalValues.RATE_TYPE_POLICY_FEE_ADMIN, "ADMIN_CHARGES", command);
            DocInstallmentDataModel installment = new DocInstallmentDataModel()
            {
                INSTALLMENT_YEAR = ProcessModel.PolicyYear,
                ALTERATION_YEAR = GetAlterationYear(model.EndorsementNo.ToInt32(), model.CommDate, model.AlterationDate, command)
            };
            // The installment object built above does not feed this result. Only the indexation,
            // the rate and the policy year do.
            return GetIndexedAmountForAdmin(ProcessModel.AdminIndexation, rate, ProcessModel.PolicyYear);
        }

        /// <summary>
        /// Compounds Amount by IndexationPercent, which is a fraction such as 0.05, once per year
        /// counted from the alteration year. Nothing is added when the percent is zero, or when the
        /// installment is in year 1 and the alteration type is neither index increase nor index
        /// decrease.
        /// </summary>
        public double GetIndexedAmount(DocumentHeaderModelILAS doc, double IndexationPercent, double Amount, DocInstallmentDataModel installment)
        {
            var AlterationType = doc.AlterationType;
            bool inc = AlterationType == ProjectGlobalValues.ALTERATION_TYPE_INC_INDEX;
            bool dec = AlterationType == ProjectGlobalValues.ALTERATION_TYPE_DEC_INDEX;
            bool pm = AlterationType == ProjectGlobalValues.ALTERATION_TYPE_PAYMENT_MODE;
            bool addcap_dec = inc || dec;
            // The | operator binds tighter than &&, so this reads as: percent is non-zero AND
            // (year > 1 OR the alteration is an index increase or decrease).
            if (IndexationPercent != 0 && (installment.INSTALLMENT_YEAR > 1) | addcap_dec)
            {
                int Counter = 0;
                // The loop start sets the number of compounding steps. With no alteration year the
                // count starts at 1. With an index increase or decrease it starts at -1, which
                // adds two extra years. Otherwise it starts at 0.
                if (installment.ALTERATION_YEAR == 0)
                    Counter = 1;
                else if (addcap_dec)
                    Counter = -1; // This is to add the amount of the year preceding the alteration year.
                // Worked example with Amount 100, percent 0.05 and year 4. With alteration year 0,
                // i runs 1..3 and gives 115.7625. With alteration year 2 and an index increase, i
                // runs -1..1, three steps. With alteration year 2 and another alteration type, i
                // runs 0..1, two steps.
                for (var i = Counter; i <= installment.INSTALLMENT_YEAR - installment.ALTERATION_YEAR - 1; i++)
                {
                    Amount = Amount + (Amount * IndexationPercent);
                }
            }

            return Amount;
        }

        /// <summary>
        /// Compounds Amount once for each policy year after the first. For example, 100 at 0.1 in
        /// year 3 gives 110 and then 121. A zero percent, or year 1 or lower, returns Amount
        /// unchanged.
        /// </summary>
        public double GetIndexedAmountForAdmin(double IndexationPercent, double Amount, int PolicyYear)
        {
            if (IndexationPercent != 0 && PolicyYear > 1)
            {
                for (var i = 1; i <= PolicyYear - 1; i++)
                {
                    Amount = Amount + (Amount * IndexationPercent);
                }
            }

            return Amount;
        }

        /// <summary>
        /// Reads the benefit description for an org and benefit code. The WHERE clause is built
        /// from the two parameter names. The method returns "" when there is no row.
        /// </summary>
        public string GetRiderDescription(int BenefitCode, int OrgId, OracleCommand command)
        {
            OracleParameter[] param = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId), new OracleParameter("BENEFIT_CODE", BenefitCode) };
            string RiderDescription = "";

            var str = new StringBuilder(" select BENEFIT_DESC from GLAS_BENEFIT_SETUP_T ");
            str.Append(DB.GetWhereFromParam(param));

            DataTable dm = DB.ExecuteQuery(str.ToString(), param, command);
            if (dm.Rows.Count > 0)
            {
                RiderDescription = Convert.ToString(dm.Rows[0][0].ToString());
            }

            return RiderDescription;
        }

        /// <summary>
        /// Works out the tabarru rate of the document's basic benefit for the current policy year,
        /// then scales it by the gross year-wise discount.
        /// </summary>
        public double GetRiderRateForMainPlan(DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel, OracleCommand command)
        {
            int Age = ProcessModel.Age;
            // The benefit code and TermWiseTag come from the document's basic benefit lookup. The
            // ProcessModel's code is not used here.
            BenefitDataModel b = DocHeaderUtilityILAS.GetBasicBenefitCode(model, command);
            int BenefitCode = b.BENEFIT_CODE;
            var IllustrationModel = new IllustrationCalculationDataModel();
            IllustrationModel.OrgId = model.OrgId;
            IllustrationModel.MainProductCode = model.MainProductCode;
            IllustrationModel.SubProductCode = model.SubProductCode;
            IllustrationModel.Age = Age;
            IllustrationModel.EntryAge = model.Age1;
            IllustrationModel.Gender = model.Gender1;
            IllustrationModel.IssueDate = model.CommDate;
            IllustrationModel.PolicyTerm = model.PolicyTerm;
            IllustrationModel.PaymentTerm = model.PaymentTerm;
            IllustrationModel.SmokerTag = model.SmokerTag;
            IllustrationModel.RiderCode = model.BasicBenefitCode;
            var r = new IllustrationRiderDataModel();
            r.RiderCode = BenefitCode;
            // The rider term defaults to 1 year and becomes the full policy term only when the
            // benefit is term-wise ("Y").
            r.RiderTerm = 1;
            r.RiderDesc = GetRiderDescription(b.BENEFIT_CODE, model.OrgId, command);
            if (b.TermWiseTag == "Y")
                r.RiderTerm = model.PolicyTerm;
            IllustrationModel.PolicyYear = ProcessModel.PolicyYear;
            double RiderTabarruRate = RatingService.GetRiderRate(IllustrationModel, r, command, false);
            // The discount factor is also stored on ProcessModel for later steps. A factor of 0
            // means no discount, so the rate is left as it is rather than zeroed. For example,
            // rate 2.5 with factor 0.9 gives 2.25.
            ProcessModel.DiscountRateTabarru = GetDiscountRate(model, ProcessModel, command);
            if (ProcessModel.DiscountRateTabarru != 0)
            {
                RiderTabarruRate = ProcessModel.DiscountRateTabarru * RiderTabarruRate;
            }

            return RiderTabarruRate;
        }

        /// <summary>
        /// Gets a rider's RI rate at the age computed for TransactionDate. The policy year passed
        /// to the rating service is the rider's term.
        /// </summary>
        public double GetRiderRIRateForRider(DocumentHeaderModelILAS model, IllustrationRiderDataModel rider, string TransactionDate, OracleCommand command)
        {
            int Age = GetAge(model, TransactionDate);
            var IllustrationModel = new IllustrationCalculationDataModel();
            IllustrationModel.OrgId = model.OrgId;
            IllustrationModel.MainProductCode = model.MainProductCode;
            IllustrationModel.SubProductCode = model.SubProductCode;
            IllustrationModel.Age = Age;
            IllustrationModel.Gender = model.Gender1;
            IllustrationModel.IssueDate = model.CommDate;
            IllustrationModel.PolicyTerm = model.PolicyTerm;
            IllustrationModel.PaymentTerm = model.PaymentTerm;
            IllustrationModel.SmokerTag = model.SmokerTag;
            IllustrationModel.RiderCode = rider.RiderCode;
            IllustrationModel.EntryAge = model.Age1;
            var r = new IllustrationRiderDataModel();
            r.RiderCode = rider.RiderCode;
            r.RiderTerm = 1;
            r.RiderDesc = GetRiderDescription(rider.RiderCode, model.OrgId, command);
            // For a term-wise rider this writes the policy term onto the rider object passed in,
            // so the caller sees the change. The local copy r keeps term 1.
            if (rider.TermWiseTag == "Y")
                rider.RiderTerm = model.PolicyTerm;
            IllustrationModel.PolicyYear = rider.RiderTerm;
            return RatingService.GetRIRate(IllustrationModel, r, command);
        }

        /// <summary>
        /// Gives the RI (net) rate of the basic benefit, scaled by the net year-wise discount when
        /// that factor is non-zero. The factor is stored on ProcessModel.DiscountNetRateTabarru.
        /// </summary>
        public double GetRiderNetRate(DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel, OracleCommand command)
        {
            int Age = ProcessModel.Age;
            BenefitDataModel b = DocHeaderUtilityILAS.GetBasicBenefitCode(model, command);
            int BenefitCode = b.BENEFIT_CODE;

            var IllustrationModel = new IllustrationCalculationDataModel();
            IllustrationModel.OrgId = model.OrgId;
            IllustrationModel.MainProductCode = model.MainProductCode;
            IllustrationModel.SubProductCode = model.SubProductCode;
            IllustrationModel.Age = Age;
            IllustrationModel.Gender = model.Gender1;
            IllustrationModel.RiderTerm = model.PolicyTerm;
            IllustrationModel.IssueDate = model.CommDate;
            IllustrationModel.PolicyTerm = model.PolicyTerm;
            IllustrationModel.PaymentTerm = model.PaymentTerm;
            IllustrationModel.SmokerTag = model.SmokerTag;
            IllustrationModel.RiderCode = BenefitCode;
            IllustrationModel.EntryAge = model.Age1;
            var r = new IllustrationRiderDataModel();
            r.RiderCode = BenefitCode;
            r.RiderTerm = 1;
            if (b.TermWiseTag == "Y")
                r.RiderTerm = model.PolicyTerm;
            // The policy year given to the rating service is the rider term, 1 or the full policy
            // term, not ProcessModel.PolicyYear.
            IllustrationModel.PolicyYear = r.RiderTerm;
            double RiderRIRate = RatingService.GetRIRate(IllustrationModel, r, command);
            ProcessModel.DiscountNetRateTabarru = GetDiscountNetRate(model, ProcessModel, command);
            if (ProcessModel.DiscountNetRateTabarru != 0)
            {
                RiderRIRate = ProcessModel.DiscountNetRateTabarru * RiderRIRate;
            }

            return RiderRIRate;
        }

        /// <summary>
        /// Gives the RI rate used for the EM calculation. The rider term is set on
        /// IllustrationModel, not on the rider object.
        /// </summary>
        public double GetRiderNetRateforEM(DocumentHeaderModelILAS model, int Age, int BasicBenefitCode, OracleCommand command)
        {
            var IllustrationModel = new IllustrationCalculationDataModel();
            IllustrationModel.OrgId = model.OrgId;
            IllustrationModel.MainProductCode = model.MainProductCode;
            IllustrationModel.SubProductCode = model.SubProductCode;
            IllustrationModel.Age = Age;
            IllustrationModel.Gender = model.Gender1;
            IllustrationModel.IssueDate = model.CommDate;
            IllustrationModel.PolicyTerm = model.PolicyTerm;
            var r = new IllustrationRiderDataModel();
            r.RiderCode = BasicBenefitCode;

            string TermWiseTag = "N";
            // TermWiseTag is cached per sub-product and benefit, for example "12-3005". Only the
            // first lookup for a pair reaches the database, and whatever it returns is cached,
            // including values other than "Y".
            var TermWiseKey = new StringBuilder(model.SubProductCode.ToString()).Append("-").Append(BasicBenefitCode).ToString();
            if (Cache_TermWiseTag.ContainsKey(TermWiseKey))
                TermWiseTag = Cache_TermWiseTag[TermWiseKey];
            else
            {
                TermWiseTag = DocHeaderUtilityILAS.GetTermWiseTag(model, BasicBenefitCode, command);
                Cache_TermWiseTag.Add(TermWiseKey, TermWiseTag);
            }

            IllustrationModel.RiderTerm = 1;
            if (TermWiseTag == "Y")
                IllustrationModel.RiderTerm = model.PolicyTerm;
            double RiderRIRate = RatingService.GetRIRateforEM(IllustrationModel, r, command);
            return RiderRIRate;
        }

        /// <summary>
        /// Reads the product's offer spread rate once per main/sub product pair. The key has no org
        /// id, so the cached value is reused whatever the document's org.
        /// </summary>
        public double GetOfferSpread(DocumentHeaderModelILAS model, OracleCommand command = null)
        {
            var OfferSpreadKey = new StringBuilder("").Append(model.MainProductCode).Append("-").Append(model.SubProductCode);
            if (Cache_OfferSpread.ContainsKey(OfferSpreadKey.ToString()))
                return Cache_OfferSpread[OfferSpreadKey.ToString()];
            else
            {
                ProductSetupDataModel model2 = ProductSetupService.GetProductInfo(model, command);
                // The key is checked again before Add so that an entry added while the product
                // info was loading is not added a second time.
                if (Cache_OfferSpread.ContainsKey(OfferSpreadKey.ToString()) == false)
                    Cache_OfferSpread.Add(OfferSpreadKey.ToString(), model2.OFFER_SPREAD_RATE);
                return model2.OFFER_SPREAD_RATE;
            }
        }
        /// <summary>
        /// Works like GetOfferSpread but caches the product's TABARRU_CALC_TYPE in its own
        /// dictionary, under the same main-sub product key.
        /// </summary>
        public string GetTabarruSARBasedOn(DocumentHeaderModelILAS model, OracleCommand command)
        {
            var TabarruSARBasedOnKey = new StringBuilder("").Append(model.MainProductCode).Append("-").Append(model.SubProductCode);
            if (Cache_TabarruSARBasedOn.ContainsKey(TabarruSARBasedOnKey.ToString()))
                return Cache_TabarruSARBasedOn[TabarruSARBasedOnKey.ToString()];
            else
            {
                ProductSetupDataModel model2 = ProductSetupService.GetProductInfo(model, command);
                if (Cache_TabarruSARBasedOn.ContainsKey(TabarruSARBasedOnKey.ToString()) == false)
                    Cache_TabarruSARBasedOn.Add(TabarruSARBasedOnKey.ToString(), model2.TABARRU_CALC_TYPE);
                return model2.TABARRU_CALC_TYPE;
            }
        }

        /// <summary>
        /// Returns the allocation percentage for one policy year. Its key includes org, products,
        /// benefit, rate type and year, so each year is cached separately.
        /// </summary>
        public double GetAllocationPercentage(DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel, OracleCommand command = null)
        {
            int RateType = ProjectGlobalValues.RATE_TYPE_ALLOCATION_PERCENTAGE;
            var AllocRateRepoKey = "" + model.OrgId + "-" + model.MainProductCode + "-" + model.SubProductCode + "-" + ProcessModel.BasicBenefitCode + "-" + RateType + "-" + ProcessModel.PolicyYear + "";
            if (Cache_AllocationPercentage.ContainsKey(AllocRateRepoKey.ToString()))
                return Cache_AllocationPercentage[AllocRateRepoKey.ToString()];
            else
            {
                // Without a commencement date the full header is reloaded first, because the
                // rating lookup needs the issue date. The reload replaces only the local
                // reference, not the caller's model.
                if (string.IsNullOrEmpty(model.CommDate))
                    model = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, model.RecordType, model.DocType, command, false, true);
                // This also sets IssueDate on the caller's ProcessModel.
                ProcessModel.IssueDate = model.CommDate;
                double PercentDecimal = RatingService.GetAllocationPercentage(model, ProcessModel, command);
                if (Cache_AllocationPercentage.ContainsKey(AllocRateRepoKey.ToString()) == false)
                    Cache_AllocationPercentage.Add(AllocRateRepoKey.ToString(), PercentDecimal);
                return Cache_AllocationPercentage[AllocRateRepoKey.ToString()];
            }
        }

        /// <summary>
        /// Reads the grace period days for the document's org, sub-product and payment mode. The
        /// query uses NVL, so a null column gives 0, and a missing row also leaves 0. The value is
        /// not cached.
        /// </summary>
        public int GetGracePeriodDays(DocumentHeaderModelILAS model, OracleCommand command = null)
        {
            int sustaintgn_term = 0;
            OracleParameter[] param = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode), new OracleParameter("PAYMENT_MODE", model.PaymentMode) };

            var str = new StringBuilder(" select " + DBSyntax.NVL + "(GRACE_PERIOD_DAYS,0) from GLAS_SUB_PROD_P_MODE_LOAD_T  ");
            str.Append(DB.GetWhereFromParam(param));

            DataTable dm = DB.ExecuteQuery(str.ToString(), param, command);
            if (dm.Rows.Count > 0)
            {
                sustaintgn_term = Convert.ToInt32(dm.Rows[0][0].ToString());
            }

            return sustaintgn_term;
        }

        /// <summary>
        /// Returns the IMC rate through GetRate, so policy years after the first reuse the year-1
        /// rate stored on the allocation header.
        /// </summary>
        public double GetIMCRate(DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel, OracleCommand command)
        {
            return GetRate(model, ProcessModel.BasicBenefitCode, ProcessModel.PolicyYear, ProjectGlobalValues.RATE_TYPE_IMC_PIF, "IMC_RATE", command);
        }

        /// <summary>
        /// Works like GetIMCRate but for the top-up IMC rate type, under its own header column.
        /// </summary>
        public double GetIMCRateTopUp(DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel, OracleCommand command)
        {
            return GetRate(model, ProcessModel.BasicBenefitCode, ProcessModel.PolicyYear, ProjectGlobalValues.RATE_TYPE_TOP_UP_IMC, "IMC_RATE_TOPUP", command);
        }

        /// <summary>
        /// Returns the gross tabarru discount factor for the policy year, looked up and cached per
        /// year through GetRateDiscount.
        /// </summary>
        public double GetDiscountRate(DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel, OracleCommand command)
        {
            return GetRateDiscount(model, ProcessModel.BasicBenefitCode, ProcessModel.PolicyYear, ProjectGlobalValues.RATE_TYPE_YEAR_WISE_DISCOUNT_GROSS, "TABARRU_DISCOUNT_RATE", command);
        }
        /// <summary>
        /// Returns the net tabarru discount factor, used by GetRiderNetRate, cached per year.
        /// </summary>
        public double GetDiscountNetRate(DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel, OracleCommand command)
        {
            return GetRateDiscount(model, ProcessModel.BasicBenefitCode, ProcessModel.PolicyYear, ProjectGlobalValues.RATE_TYPE_YEAR_WISE_DISCOUNT_NET, "TABARRU_DISCOUNT_NET_RATE", command);
        }

        /// <summary>
        /// Looks up a rate by product, benefit, rate type and year through RatingService and caches
        /// each year separately. RateFieldInHeader plays no part in the lookup.
        /// </summary>
        private double GetRateDiscount(DocumentHeaderModelILAS model, int BasicBenefitCode, int PolicyYear, int RateTypeCode, string RateFieldInHeader, OracleCommand command)
        {
            // get allocation rate and store in dicionary against key. 
            var AllocRateRepoKey = "" + model.OrgId + "-" + model.MainProductCode + "-" + model.SubProductCode + "-" + BasicBenefitCode + "-" + RateTypeCode + "-" + PolicyYear + "";
            if (Cache_AllocationPercentage.ContainsKey(AllocRateRepoKey.ToString()))
                return Cache_AllocationPercentage[AllocRateRepoKey.ToString()];
            else
            {
                // The reload depends on IssueDate being empty, while the value passed on below is
                // CommDate.
                if (string.IsNullOrEmpty(model.IssueDate))
                    model = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, model.RecordType, model.DocType, command, false, true);
                var processmodel = new AllocationProcessDataModel()
                {
                    BasicBenefitCode = BasicBenefitCode,
                    PolicyYear = PolicyYear,
                    IssueDate = model.CommDate
                };
                double Percent = RatingService.GetProductWiseRate(model, processmodel, RateTypeCode, command);
                if (Cache_AllocationPercentage.ContainsKey(AllocRateRepoKey.ToString()) == false)
                    Cache_AllocationPercentage.Add(AllocRateRepoKey.ToString(), Percent);
                return Cache_AllocationPercentage[AllocRateRepoKey.ToString()];
            }
        }
        /// <summary>
        /// Returns a rate that is fixed from year 1. For year 1 the rate comes from RatingService.
        /// For later years the rate is read from the document's year-1 allocation header row, in
        /// the column named by RateFieldInHeader.
        /// </summary>
        private double GetRate(DocumentHeaderModelILAS model, int BasicBenefitCode, int PolicyYear, int RateTypeCode, string RateFieldInHeader, OracleCommand command)
        {
            // get allocation rate and store in dicionary against key. 
            var AllocRateRepoKey = "" + model.OrgId + "-" + model.MainProductCode + "-" + model.SubProductCode + "-" + BasicBenefitCode + "-" + RateTypeCode + "-1";
            if (Cache_AllocationPercentage.ContainsKey(AllocRateRepoKey.ToString()))
                return Cache_AllocationPercentage[AllocRateRepoKey.ToString()];
            else
            {
                // --Year wise rate
                // unless rate is alterd interms of total admin and IMC cap distribution
                // items will remain same for all years and retrieving the values from ALLOCATION HD.
                // Check for year 2 and beyond.
                double Percent = 0;
                if (PolicyYear > 1)
                {
                    // The column name is joined directly into the SQL, and the document's own
                    // WHERE parameters select its header row. NVL turns a null column into 0. A
                    // missing row also leaves 0.
                    var s = new StringBuilder("select " + DBSyntax.NVL + "(").Append(RateFieldInHeader).Append(",0) from IL_DOC_ALLOCATIONHD_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" and POLICY_YEAR='1' ");
                    DataTable dm = DB.ExecuteQuery(s.ToString(), model.GetWhereParams, command);
                    if (dm.Rows.Count > 0)
                    {
                        Percent = Convert.ToDouble(dm.Rows[0][0].ToString());
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(model.IssueDate))
                        model = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, model.RecordType, model.DocType, command, false, true);
                    var processmodel = new AllocationProcessDataModel()
                    {
                        BasicBenefitCode = BasicBenefitCode,
                        PolicyYear = PolicyYear,
                        IssueDate = model.CommDate
                    };
                    Percent = RatingService.GetProductWiseRate(model, processmodel, RateTypeCode, command);
                }

                if (Cache_AllocationPercentage.ContainsKey(AllocRateRepoKey.ToString()) == false)
                    Cache_AllocationPercentage.Add(AllocRateRepoKey.ToString(), Percent);
                return Cache_AllocationPercentage[AllocRateRepoKey.ToString()];
            }
        }

        /// <summary>
        /// Reads the reinsurance treaty terms of one benefit under the document's treaty detail
        /// code. Only the first row is used, and null is returned when no mapping exists.
        /// </summary>
        public BenefitDataModel GetTreatyInfo(DocumentHeaderModelILAS model, int BenefitCode, OracleCommand command)
        {
            var TreatyCode = new ProposalEntryService().GetTreatyCode(model, command);
            // The application id for the general parameter setup comes from a cached reserve word
            // and is joined into the join condition as a literal. The other filters are bound.
            int BENEFIT_GEN_PARAM_APP_ID = Convert.ToInt32(CacheManager.GetReserveWord("GENERAL_PARAMETER_APP_ID"));
            OracleParameter[] param = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("APPLICATION_ID", model.ApplicationId), new OracleParameter("TREATY_DETAIL_CODE", TreatyCode), new OracleParameter("BENEFIT_CODE", BenefitCode) };

            var str = new StringBuilder(@"select b.BENEFIT_CODE, a.BENEFIT_DESC, b.COMPANY_RETENTION, b.QUOTA_SHARE, b.QUOTA_SHARE_LIMIT,  b.ORG_ID, b.TREATY_CODE, b.TREATY_DETAIL_CODE, CHARGE_RATE_TYPE ");
            str.Append(" , b.RATE_BASED_ON,  b.BASIC_BENEFIT_TAG, case  b.BASIC_BENEFIT_TAG when 'Y' then 'Yes' else 'No' End BASIC_BENEFIT_DISP , b.FCL_TAG, b.QUOTA_SHARE, b.COMPANY_RETENTION, b.COMMISSION_RATE ");
            str.Append(" , b.AGE_FROM, b.AGE_TO, b.AGE_FROM_RENEWAL, b.PAYMENT_BASIS, b.SI_PERCENT, b.SALARY_PERCENT, b.MAX_AMOUNT, b.MIN_AMOUNT, b.MAX_AGE_RENEWAL, b.TREATY_LIMIT, b.AMOUNT_LIMIT_TYPE ");
            str.Append(" , b.WAITING_PERIOD_DAYS, b.BENEFIT_PERIOD_DAYS, b.SCHEME_CODE, d.DESCRIPTION TREATYDESCRIPTION");
            str.Append(" from GLAS_BENEFIT_SETUP_T a, GLAS_TREATY_BENEFIT_MAPPING_T b ");
            // The outer joins add the description of the "rate based on" setting when one is
            // active. Mapping rows without such a description are still returned.
            str.Append(" LEFT OUTER JOIN  GEN_PARAM_SETUPHD_T c ON ( b.ORG_ID = c.ORG_ID AND c.APPLICATION_ID='" + BENEFIT_GEN_PARAM_APP_ID + @"' and c.SETUP_NAME = 'TREATY RATE BASED ON' )  ");
            str.Append(" LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T d  ON (c.ORG_ID = d.ORG_ID AND c.APPLICATION_ID = d.APPLICATION_ID AND  c.SETUP_ID = d.SETUP_ID and d.ABBREVIATION = b.RATE_BASED_ON and d.ACTIVE = 'Y')");
            str.Append(" where a.ORG_ID = b.ORG_ID and a.BENEFIT_CODE = b.BENEFIT_CODE   ");
            str.Append(" and b.ORG_ID=:ORG_ID ");
            str.Append(" and a.APPLICATION_ID=:APPLICATION_ID");
            str.Append(" and b.TREATY_DETAIL_CODE=:TREATY_DETAIL_CODE ");
            str.Append(" and b.BENEFIT_CODE=:BENEFIT_CODE ");
            str.Append(" order by a.BENEFIT_CODE");
            DataTable dm = DB.ExecuteQuery(str.ToString(), param, command);

            if (dm.Rows.Count > 0)
            {
                DataRow dr = dm.Rows[0];
                BenefitDataModel data = new BenefitDataModel();
                // Only treaty detail code, retention, quota share, quota share limit and treaty
                // limit are copied. A DBNull column leaves the model's default value.
                if (!(dr["TREATY_DETAIL_CODE"] == DBNull.Value))
                    data.TREATY_DETAIL_CODE = dr["TREATY_DETAIL_CODE"].ToString();
                if (!(dr["COMPANY_RETENTION"] == DBNull.Value))
                    data.COMPANY_RETENTION = Double.Parse(dr["COMPANY_RETENTION"].ToString());
                if (!(dr["QUOTA_SHARE"] == DBNull.Value))
                    data.QUOTA_SHARE = Double.Parse(dr["QUOTA_SHARE"].ToString());
                if (!(dr["QUOTA_SHARE_LIMIT"] == DBNull.Value))
                    data.QUOTA_SHARE_LIMIT = Double.Parse(dr["QUOTA_SHARE_LIMIT"].ToString());
                if (!(dr["TREATY_LIMIT"] == DBNull.Value))
                    data.TREATY_LIMIT = Double.Parse(dr["TREATY_LIMIT"].ToString());
                return data;
            }
            else
                return null;
        }

        /// <summary>
        /// Reports whether the given installment has a row in the document's installment allocation
        /// table with POSTING_TAG 'Y'. The installment's SERIAL_NO is joined into the SQL as a
        /// quoted literal and matched against INSTALLMENT_NO.
        /// </summary>
        public static bool InstallmentPosted(DocInstallmentDataModel installment, DocumentHeaderModelILAS model, OracleCommand command)
        {
            var str = new StringBuilder("select 'y' from IL_DOC_INSTALLMENTS_ALLOC_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" and INSTALLMENT_NO='").Append(installment.SERIAL_NO).Append("' and POSTING_TAG='Y' ");
            DataTable dm = DB.ExecuteQuery(str.ToString(), model.GetWhereParams, command);
            return dm.Rows.Count > 0;
        }
    }
}
