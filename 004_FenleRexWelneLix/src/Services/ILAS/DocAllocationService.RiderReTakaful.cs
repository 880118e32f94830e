/*
 * Builds retakaful (reinsurance) breakups for policy riders, and turns adhoc suspense money into a
 * regular contribution for auto-renewal top-ups. ProcessForRiderReTakaful reads premium allocation
 * rows that come after the last month already split. For each chargeable rider and each month of a
 * payment period, it works out a sum covered and splits it into a retained part and a quota share
 * part using the main plan's treaty. The per-month charge is split in the same way before each
 * breakup is inserted. The helper queries supply the month watermarks and charge totals it needs.
 * It uses the private PostingDateDayEnd field as the rider effective date and transaction date, so
 * that field must hold a value before the call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.WelneLix.Controllers.ILAS;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocAllocationService
    {
        /// <summary>
        /// Transaction type codes matched against TRANSACTION_TYPE in allocation queries and stored
        /// on breakups; premium and premium reversal share the value 1.
        /// </summary>
        private readonly int TRANSACTION_TYPE_PREMIUM = 1;
        private readonly int TRANSACTION_TYPE_PREMIUM_REVERSAL = 1;
        private readonly int TRANSACTION_TYPE_PREMIUM_LOADING = 26;
        private readonly int TRANSACTION_TYPE_PREMIUM_LOADING_RIDER = 47;
        private readonly int TRANSACTION_TYPE_PREMIUM_RIDER = 46;
        private readonly int TRANSACTION_TYPE_SURPLUS = 48;
        private readonly int TRANSACTION_TYPE_PREMIUM_LOADING_REVERSAL = 27;
        private readonly int TRANSACTION_TYPE_TABARRU = 2;
        private readonly int TRANSACTION_TYPE_FEES = 3;
        private readonly int TRANSACTION_TYPE_IMC = 4;
        private readonly int TRANSACTION_TYPE_REGULAR_PARTIAL_SURRENDER = 28;
        private readonly int TRANSACTION_TYPE_SURRENDER = 30;
        private readonly int TRANSACTION_TYPE_LAPSE = 31;
        private readonly int TRANSACTION_TYPE_TOPUP_PARTIAL_SURRENDER = 29;
        private readonly int TRANSACTION_TYPE_COMMISSION_UNIT = 32;
        private readonly int TRANSACTION_TYPE_FUND_CHANGE_ADJUSTMENT = 33;
        private readonly int TRANSACTION_TYPE_OTHER_CHARGES_LAPSE = 34;
        private readonly int TRANSACTION_TYPE_REINSTATEMENT = 35;
        private readonly int TRANSACTION_TYPE_CANCELLATION_GAIN_LOSS = 37;
        private readonly int TRANSACTION_TYPE_FUND_SWITCH_CHARGES = 39;
        private readonly int TRANSACTION_TYPE_ADHOC_FULL_SURRENDER = 41;
        private readonly int TRANSACTION_TYPE_UNIT_ADJUSTMENT = 40;
        private readonly int TRANSACTION_TYPE_PMD_RELEASE = 42;
        private readonly int TRANSACTION_TYPE_HOLD_WITH_DEUNITIZATION = 43;
        private readonly int TRANSACTION_TYPE_OTHER_CHARGES_WAKALA = 9;
        private readonly int TRANSACTION_TYPE_OTHER_CHARGES_RIDER = 23;
        private readonly int TRANSACTION_TYPE_OTHER_CHARGES_COUNTRY_LOADING = 12;
        private readonly int TRANSACTION_TYPE_OTHER_CHARGES_RATING_CLASS_LOADING = 11;
        private readonly int TRANSACTION_TYPE_OTHER_CHARGES_OCCUPATIONAL_CLASS_LOADING = 13;
        private readonly int TRANSACTION_TYPE_OTHER_CHARGES_ADDITIONAL_LOADING = 14;

        /// <summary>
        /// Public switches and request objects that callers set on an instance to steer processing;
        /// a fresh instance starts with these defaults.
        /// </summary>
        public bool FromUnitSimulator = false;
        public bool FromPMDPosting = false;
        public bool RunProcessWithAcounting = true;
        public bool BasedOnUpToDate = true;
        public bool FromPostingInternal = false;
        public bool IsAlterationTypePaidUpRequested = false;
        public bool IsAlterationTypeReInstatement = false;
        public bool IsAlterationTypePMDRelease = false;
        public bool IsAlterationTypeReInstatementAfterProcess = false;
        public bool IsAlterationTypeFundChange = false;
        public bool IsAlterationTypeCancellation = false;
        public bool IsAlterationTypeUnitAdjustment = false;
        public DocumentHeaderModelILAS AlterationObj = null;
        public ILTopUpRequestModel TopUpRequestObj = null;
        public UnitNAVAdjustmentEntryILModel UnitAdjustmentRequestObj = null;
        public PolicyHoldReleaseDataModel PolicyHoldWithDeUnitizationRequestObj = null;
        public SurplusProcessDataModel SurplusProcessObj = null;
        public int EndorsementNo = 0;
        public string AlterationEffectiveDate = null;
        public string AlterationType = null;
        public string PostingDatePMD = null;
        private string _Sysdate = null;
        private DateTime? _SysdateObject = null;
        private string PostingDateDayEnd = null;
        private string SourceRefNo = null;
        private bool FromTopUpRequest = false;
        public bool ShowLastEnteredDatePrice { get; set; } = false;

        public DocAllocationService()
        {
        }

        /// <summary>
        /// Allocation type codes are static, so they can be read without an instance.
        /// </summary>
        public static readonly int ALLOCATION_TYPE_REGULAR_CONTRIBUTION = 1;
        public static readonly int ALLOCATION_TYPE_ADHOC_CONTRIBUTION = 2;
        /// <summary>
        /// These caches are static, so every instance in the process shares them and their entries
        /// last beyond a single call.
        /// </summary>
        private static Dictionary<string, double> Cache_AllocationPercentage = new Dictionary<string, double>();
        private static Dictionary<string, FundBidPriceDataModel> Cache_FundPrice = new Dictionary<string, FundBidPriceDataModel>();
        private static Dictionary<string, string> Cache_TermWiseTag = new Dictionary<string, string>();
        private static Dictionary<string, double> Cache_OfferSpread = new Dictionary<string, double>();
        private static Dictionary<string, string> Cache_TabarruSARBasedOn = new Dictionary<string, string>();
        private static readonly object balanceLock = new object();

        /// <summary>
        /// Returns the highest month already split into retakaful breakups, or 0 if none exists,
        /// because NVL turns an empty max into 0.
        /// </summary>
        public int GetMaxMonthNoFromRiderRetakaful(DocumentHeaderModelILAS model, int RiderCode, OracleCommand command)
        {
            var query = new StringBuilder("select ");
            query.Append(DBSyntax.NVL + "(max(MONTH_NO),0) ");
            query.Append(" from IL_DOC_ALLOC_DTL_REINS_T " + DB.GetWhereFromParam(model.GetWhereParams) + " ");
            query.Append(" and " + DBSyntax.NVL + "(REVERSAL_TAG,'N')='N' ");
            query.Append(" and " + DBSyntax.NVL + "(SUB_SERIAL_NO_REV,0)=0 ");
            // Rows with no rider code are excluded, so only rider breakups count.
            query.Append(" AND " + DBSyntax.NVL + "(RIDER_CODE,0) <> 0  ");
            // RiderCode 0 means any rider, which gives a policy-wide watermark; any other value
            // restricts the maximum to that rider.
            if (RiderCode != 0)
                query.Append(" and RIDER_CODE='" + RiderCode + "' ");
            var dt = DB.ExecuteQuery(query.ToString(), model.GetWhereParams, command);
            if (dt.Rows.Count > 0)
                return Convert.ToInt32(dt.Rows[0][0].ToString());
            return 0;
        }
        /// <summary>
        /// Returns the highest month that has a live allocation row, or 0 when there is none;
        /// ProcessForRiderReTakaful uses it as the upper limit of months it may split.
        /// </summary>
        public int GetMaxMonthNoFromAllocations(DocumentHeaderModelILAS model, OracleCommand command)
        {
            var query = new StringBuilder("select ");
            query.Append(DBSyntax.NVL + "(max(MONTH_NO),0) ");
            query.Append(" from IL_DOC_ALLOCATIONDTL_T " + DB.GetWhereFromParam(model.GetWhereParams) + " ");
            query.Append(" and " + DBSyntax.NVL + "(REVERSAL_TAG,'N')='N' ");
            query.Append(" and " + DBSyntax.NVL + "(SUB_SERIAL_NO_REV,0)=0 ");
            var dt = DB.ExecuteQuery(query.ToString(), model.GetWhereParams, command);
            if (dt.Rows.Count > 0)
                return Convert.ToInt32(dt.Rows[0][0].ToString());
            return 0;
        }

        /// <summary>
        /// Sums the net charge recorded for one rider on the breakup's allocation and sub serial;
        /// reversed rows are left out, and NVL gives 0 when nothing matches.
        /// </summary>
        public double GetPTFAmountForRider(DocumentHeaderModelILAS model, AllocationDetailReTakafulBreakupDataModel breakup, OracleCommand command)
        {
            var query = new StringBuilder("select ");
            query.Append(" " + DBSyntax.NVL + "(sum(CHARGE_NET_AMOUNT), '0') CHARGE_AMOUNT ");
            query.Append(" from IL_DOC_ALLOC_DTL_CHARGES_NEW_T " + DB.GetWhereFromParam(model.GetWhereParams) + " ");
            query.Append(" and ALLOCATION_ID='" + breakup.AllocationId + "'  ");
            query.Append(" and SUB_SERIAL_NO='" + breakup.SubSerialNo + "'  ");
            query.Append(" and RIDER_CODE='" + breakup.RiderCode + "'  ");
            query.Append(" and " + DBSyntax.NVL + "(REVERSAL_TAG,'N')='N' and " + DBSyntax.NVL + "(SUB_SERIAL_NO_REV,0)=0 ");
            var dt = DB.ExecuteQuery(query.ToString(), model.GetWhereParams, command);
            if (dt.Rows.Count > 0)
                return Convert.ToDouble(dt.Rows[0][0].ToString());
            return 0;
        }


        /// <summary>
        /// Walks premium allocations month by month and inserts one retakaful breakup per
        /// chargeable rider and month that does not already have one.
        /// </summary>
        public void ProcessForRiderReTakaful(DocumentHeaderModelILAS model, OracleCommand command)
        {
            // Reloads the document and fills in its basic benefit and riders, so the model passed
            // in is replaced for the rest of this method.
            model = model.GetDocOnIssueCountOne(command, null);
            model.BasicBenefitCode = DocHeaderUtilityILAS.GetBasicBenefitCode(model, command).BENEFIT_CODE;
            model.Riders = GetRidersEffectiveFrom(model, PostingDateDayEnd, command, false);
            var AllocationTransaction = GetAllocationTransactionTypes(model.OrgId, command);
            //If Main Plan Has ReTaKaful
            var MainPlanTreaty = GetTreatyInfo(model, model.BasicBenefitCode, command);
            // Without a treaty on the main plan no split can be made, so the whole run stops with
            // an exception.
            if (MainPlanTreaty == null)
                throw new CustomException("Treaty Not Found on Main Plan");
            // QUOTA_SHARE is the ceded percentage, so this gives the retained percentage; for
            // example, a QUOTA_SHARE of 60 leaves 40.
            double QuotaSharePercentage = 100 - MainPlanTreaty.QUOTA_SHARE;
            double CompanyRetention = MainPlanTreaty.COMPANY_RETENTION;
            double QuotaShareLimit = MainPlanTreaty.QUOTA_SHARE_LIMIT;
            // A single watermark across all riders: premium rows at or below this month are not
            // read again.
            var PreviousMaxMonthNumber = GetMaxMonthNoFromRiderRetakaful(model, 0, command);
            var PaidMonthMonthNumber = GetMaxMonthNoFromAllocations(model, command);
            // Counts the installments not yet posted; this count becomes the multiplier for
            // contribution-based sums covered.
            var Installments = new DocAllocationService().GetDueInstallments(model, null, command, false, true);
            var Contributions = Installments.Where(d => !d.IsPosted).Count();
            // Number of months covered by one payment; for example, a payment mode value of 4
            // gives 3 months per premium row.
            var MonthsPerPayment = 12 / DocHeaderUtilityILAS.GetPaymentModeVal(model);

            var Riders = model.Riders;
            var query = new StringBuilder("select ");
            query.Append(" ALLOCATION_ID,ALLOCATION_TYPE,SUB_SERIAL_NO, MONTH_NO,");
            query.Append(DBSyntax.NVL + "((PIA_AMOUNT),0), ");
            query.Append("to_char(TRANSACTION_DATE,'" + DateFormats.DD_MM_YYYY + "') TRANSACTION_DATE ");
            query.Append(" from IL_DOC_ALLOCATIONDTL_T " + DB.GetWhereFromParam(model.GetWhereParams) + " ");
            query.Append(" and " + DBSyntax.NVL + "(REVERSAL_TAG,'N')='N' ");
            query.Append(" and " + DBSyntax.NVL + "(SUB_SERIAL_NO_REV,0)=0 ");
            query.Append(" and TRANSACTION_TYPE='" + TRANSACTION_TYPE_PREMIUM + "'");
            // Only premium rows with a non-zero PIA amount that come after the last split month
            // are read.
            query.Append(" and " + DBSyntax.NVL + "(PIA_AMOUNT,0) <> 0 and MONTH_NO > " + PreviousMaxMonthNumber);
            var dt = DB.ExecuteQuery(query.ToString(), model.GetWhereParams, command);
            foreach (DataRow row in dt.Rows)
            {
                foreach (var rd in Riders)
                {
                    // MonthNo starts at the row's month and is advanced inside the month loop, so
                    // it restarts from the row's value for each rider.
                    int MonthNo = Convert.ToInt32(row["MONTH_NO"].ToString());
                    var RiderMaxMonthNo = GetMaxMonthNoFromRiderRetakaful(model, rd.RiderCode, command);
                    var DiffInMonth = PreviousMaxMonthNumber - MonthNo;
                    var IgnoreFURTSA = DiffInMonth == MonthsPerPayment;
                    //Basic Benefit Rider
                    if ((rd.RiderCode == model.BasicBenefitCode || !rd.Chargable) || IgnoreFURTSA)
                    {
                        continue;
                    }
                    else
                    {
                        // One premium allocation row stands for a whole payment period, so one
                        // breakup per month of that period is written, advancing MonthNo past each
                        // month whether it is found already written or written here.
                        for (int i = 0; i < MonthsPerPayment; i++)
                        {
                            //If Month Number of Last Upto Date Month Number Alloted
                            if (MonthNo > PaidMonthMonthNumber)
                                continue;
                            // Reached only while MonthNo is within the allocated months; the skip
                            // above leaves MonthNo unchanged, so once it passes
                            // PaidMonthMonthNumber every remaining pass for this row is skipped as
                            // well.
                            var BreakUp = new AllocationDetailReTakafulBreakupDataModel();
                            BreakUp.AllocationId = Convert.ToInt32(row["ALLOCATION_ID"].ToString());
                            BreakUp.SubSerialNo = Convert.ToInt32(row["SUB_SERIAL_NO"].ToString());
                            BreakUp.TransactionType = TRANSACTION_TYPE_OTHER_CHARGES_RIDER;
                            BreakUp.AllocationType = Convert.ToInt32(row["ALLOCATION_TYPE"].ToString());
                            // The serial number is fetched fresh for each breakup, before anything
                            // is inserted for it.
                            BreakUp.RISerialNo = GetMaxSerialNoReTakafulRider(model, BreakUp.AllocationId, command);
                            BreakUp.RiderCode = rd.RiderCode;
                            BreakUp.MonthNo = MonthNo;
                            BreakUp.TransactionDate = PostingDateDayEnd;
                            // The requested date is the commencement date moved forward by MonthNo
                            // months; for example, 15/01/2020 with MonthNo 3 gives 15/04/2020.
                            // This throws if CommDate does not parse, because .Value is read from
                            // a nullable date.
                            BreakUp.TransactionDateRequested = model.CommDate.ToDateTime("dd/MM/yyyy").Value.AddMonths(MonthNo).ToString("dd/MM/yyyy");
                            // A non-zero result means this rider and month were already split, so
                            // the month is passed over without inserting a duplicate.
                            var BreakUpFound = ReTakafulRiderBreakUpFound(model, BreakUp, command);
                            if (BreakUpFound != 0)
                            {
                                MonthNo++;
                                continue;
                            }
                            else
                            {
                                BreakUp.TransactionDate = PostingDateDayEnd;
                                if (rd.IsCalculationTypeMonthlyIncome)
                                {
                                    // The sum covered is the monthly income for the months still
                                    // to run; for example, 1000 a month over a 10-year term at
                                    // MonthNo 5 gives 1000 × (120 − 4) = 116000.
                                    BreakUp.SumCovered = rd.MonthlyAmount * ((rd.RiderTerm * 12) - (MonthNo - 1));
                                }
                                else if (rd.IsCalculationTypeSABasis)
                                {
                                    BreakUp.SumCovered = rd.RiderSA;
                                }
                                else if (rd.IsCalculationTypeBasedOnContribution)
                                {
                                    var CParams = new CommonParamsGLASService();
                                    var CModel = new CommonParamsDataModel();
                                    CModel.OrgId = model.OrgId;
                                    CModel.AppId = model.ApplicationId.ToInt32();
                                    CModel.MainProductCode = model.MainProductCode;
                                    CModel.SubProductCode = model.SubProductCode;
                                    CModel.CalculationOrder = rd.CalculationOrder;
                                    CModel.BenefitCode = rd.RiderCode;
                                    var RiderRate = DocHeaderUtilityILAS.GetMappedRidersContribution(model, rd, command);
                                    // The sum covered is the mapped rider contribution times the
                                    // number of unposted installments; for example, 200 × 6 =
                                    // 1200.
                                    BreakUp.SumCovered = RiderRate * Contributions;
                                }
                                // When no calculation type yields a sum, the breakup is still
                                // inserted below, but without any split figures.
                                if (BreakUp.SumCovered != 0)
                                {
                                    var RiderRIRate = GetRiderRIRateForRider(model, rd, BreakUp.TransactionDate, command);
                                    // The rider's charge for the whole payment period is spread
                                    // evenly across its months; for example, 90 over 3 months
                                    // gives 30 per month.
                                    double AmoutPerContribution = RoundingExtensions.Round((GetPTFAmountForRider(model, BreakUp, command)) / MonthsPerPayment, ProjectGlobalValues.DECIMALS_NIV);

                                    // The retained share is rounded to whole units and capped at
                                    // the company retention; for example, 500000 at 40% gives
                                    // 200000, and a retention of 150000 lowers it to 150000.
                                    BreakUp.RetentionSA = RoundingExtensions.Round((BreakUp.SumCovered * QuotaSharePercentage) / 100, 0);
                                    if (BreakUp.RetentionSA > CompanyRetention)
                                    {
                                        BreakUp.RetentionSA = CompanyRetention;
                                    }
                                    // The quota share is the rest of the sum covered, capped at
                                    // the treaty limit; for example, 350000 with a limit of 300000
                                    // becomes 300000. Any amount above both caps is counted in
                                    // neither share.
                                    BreakUp.QuotaShareSA = BreakUp.SumCovered - BreakUp.RetentionSA;
                                    if (BreakUp.QuotaShareSA > QuotaShareLimit)
                                    {
                                        BreakUp.QuotaShareSA = QuotaShareLimit;
                                    }
                                    // The rate is applied to the ceded sum and divided by 12 for
                                    // one month; rounding happens before the division, so the
                                    // result can carry more decimals. For example, 300000 × 0.0012
                                    // = 360, which gives 30.
                                    BreakUp.QuotaShareContribution = RoundingExtensions.Round((BreakUp.QuotaShareSA * RiderRIRate), ProjectGlobalValues.DECIMALS_NIV) / 12.0;
                                    BreakUp.CompanyRetention = CompanyRetention;
                                    BreakUp.QuotaShare = MainPlanTreaty.QUOTA_SHARE;
                                    BreakUp.QuotaShareLimit = QuotaShareLimit;
                                    BreakUp.SumCovered = BreakUp.SumCovered;
                                    BreakUp.NetRate = RiderRIRate;
                                    BreakUp.NetContribution = AmoutPerContribution;
                                    // The company keeps whatever is left of the monthly charge
                                    // after the ceded contribution; for example, 30 − 30 = 0.
                                    BreakUp.RetentionContribution = AmoutPerContribution - BreakUp.QuotaShareContribution;
                                }
                            }

                            // Runs on every month not already found, whether or not a sum covered
                            // was computed, and MonthNo then moves on to the next month of the
                            // period.
                            InsertReTakaful(model, BreakUp, AllocationTransaction, command);
                            MonthNo++;
                        }

                    }

                }

            }


        }

        /// <summary>
        /// If All Worked Fine then It Will Return True and Model as Well
        /// Else There Would be Error So Process Will Not Be Continued
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="SettDate"></param>
        /// <param name="DueAmount"></param>
        /// <param name="ProcessModel"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        private (bool, DocumentHeaderModelILAS) IsAmountTransferredFromAdhocForAutoRenewalFromTopUp(DocumentHeaderModelILAS doc, string SettDate, double DueAmount, AllocationProcessDataModel ProcessModel, OracleCommand command)
        {
            //If It Is Autorenewal Proposal Get Amount From ADHOC Suspense
            if (doc.AutoRenewalTopupTag == "Y")
            {
                // Runs only for auto-renewal top-up documents; any other document returns false
                // with the document unchanged.
                var SettlementSevice = new SettlementEntryILService();
                //Skip Select Validation and Select Because In the Same Commit Lock and Clear Validation Would Be Called
                var query1 = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(max(SETT_NO),0)+1 from IL_DOC_SETTLEMENT_HD_T ");
                // The next settlement number is max + 1 read on the same command, so it relies on
                // the caller's transaction context.
                var SETT_NO = Convert.ToInt32(DB.ExecuteQuery(query1.ToString(), command).Rows[0][0].ToString());
                var setmodel = new SettlementEntryILDataModel();
                setmodel.ORG_ID = doc.OrgId;
                setmodel.BRANCH_ID = doc.BranchId;
                setmodel.SETT_NO = SETT_NO;
                setmodel.PMD_REF_NO = doc.MasterRefNo;
                setmodel.PMD_REF_NO_KEY = doc.ReferenceKey;
                // SettDate is expected as dd/MM/yyyy; the remarks below parse it with .Value,
                // which throws when it does not parse.
                setmodel.SETT_DATE = SettDate;
                setmodel.REQUEST_DATE = SettDate;
                setmodel.PERCENTAGE = 0;
                setmodel.SETT_AMOUNT = DueAmount;
                setmodel.NET_SETTLEMENT_AMOUNT = DueAmount;
                setmodel.REGULAR_AMOUNT = DueAmount;
                setmodel.SETT_TYPE = ProjectGlobalValues.SETTLEMENT_TYPE_ADHOC_SURRENDER_TO_PMD_SUSPENSE;
                // The money stays with the policy holder: it moves from adhoc suspense to regular
                // suspense and is not paid out.
                setmodel.SETT_PAYABLE_TO = 2;//Settle To Policy Holder
                setmodel.PAYER_CODE = doc.ClientCode.ToInt32();
                setmodel.AMOUNT_TYPE = 1;//By Amount
                setmodel.SETT_CATEGORY = ProjectGlobalValues.SETTLEMENT_CATEGORY_MONEY_TRANSFER;
                setmodel.SETTLEMENT_CATEGORY_CODE = ProjectGlobalValues.SETTLEMENT_CATEGORY_MONEY_TRANSFER;
                setmodel.SETT_REMARKS = "Auto Settlement Created during Day End to Allocate Contribution for " + SettDate.ToDateTime("dd/MM/yyyy").Value.ToString("dd-MMM-yyyy") + " From Adhoc Suspense to Regular Suspense";
                setmodel.ZAKAT_EXCEMPTION = "Y";
                setmodel.AUTO_TAG = "Y";
                setmodel.doc = doc;
                setmodel.ProductInfo = ProcessModel.ProductInfo;
                // Fills the document's unit and cash values, including the adhoc cash value
                // checked next; when that is less than DueAmount, the method returns false before
                // any settlement is written.
                SettlementEntryILService.FillUnitsInfo(setmodel, command);
                //If Adhoc Suspense Dont Have Amount Then return With Error
                if (setmodel.DocCashValueAdhoc < DueAmount)
                    return (false, doc);
                // Create, lock, clear and process must run in this order on the same command;
                // processing receives this instance, so its current flags are visible to it.
                SettlementSevice.CreateSettlement(setmodel, command);
                SettlementSevice.LockSettlement(setmodel, command);
                SettlementSevice.ClearSettlement(setmodel, command);
                SettlementSevice.ProcessSettlement(setmodel, this, SettDate, command);
                // The document is reloaded so the caller sees balances after the settlement; false
                // is returned both for non-auto-renewal documents and for too little adhoc cash,
                // so the two cases cannot be told apart.
                doc = DocHeaderUtilityILAS.GetDocObj(doc.ReferenceKey, doc.RecordType, doc.DocType, command, false, true, false, false, null);
                return (true, doc);
            }
            return (false, doc);
        }
    }
}
