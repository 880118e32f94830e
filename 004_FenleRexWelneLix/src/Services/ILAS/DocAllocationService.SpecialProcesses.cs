/*
 * Runs the special unit-allocation transactions for a policy document: cancellation gain/loss,
 * regular and adhoc full surrender, adhoc partial surrender, lapse charges, lapse, hold with
 * deunitization, reinstatement, PMD release, fund switch charges, fund change and commission
 * units. Most process methods follow the same sequence. They build a model with
 * GetInitialProcessModel, set Surrender and pass it through GetProcessModelForSurrender, then set
 * dates and amounts and fetch the regular and/or adhoc allocation header with
 * GetAllocationHeaderForSpecialProcess. They then read the next sub-serial with GetMaxSubSerialNo,
 * insert the allocation rows, and post to accounting when RunProcessWithAcounting is set. The
 * methods share instance state such as SourceRefNo, EndorsementNo, AlterationEffectiveDate,
 * TopUpRequestObj and the alteration flags, and every database call runs on the caller's
 * OracleCommand.
 */
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.CalvoVio;
namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocAllocationService
    {
        //================================================================================================================================
        //STANDARD ALLOCATION PROCESS STARTS
        //================================================================================================================================

        public void ProcessForCancellationGainAndLossInternal(DocumentHeaderModelILAS model, int AllocationType, OracleCommand command, string PostingDate = null)
        {
            //**********Process Start
            bool start = false;
            // Lists the document's allocation headers of the requested type, newest first. The
            // where clause and its parameters come from model.GetWhereParams, and AllocationType
            // is appended as a quoted literal.
            string sqlHD = "select ALLOCATION_ID from IL_DOC_ALLOCATIONHD_T " + DB.GetWhereFromParam(model.GetWhereParams) + " and ALLOCATION_TYPE='" + AllocationType + "' order by ALLOCATION_ID desc ";
            DataTable HDTab = DB.ExecuteQuery(sqlHD, model.GetWhereParams, command);
            // The loop only records that at least one header row came back. With no rows the
            // method returns at the next check before any model is built, so nothing is inserted
            // or posted.
            foreach (DataRow HDRow in HDTab.Rows)
            {
                int allocationID = Convert.ToInt32(HDRow["ALLOCATION_ID"].ToString());
                start = true;
            }
            if (!start) return;

            AllocationProcessDataModel objAllocModel = GetInitialProcessModel(model, command);

            // Surrender and a zero SurrenderAmount are set before GetProcessModelForSurrender.
            // That call receives this model, and its return value replaces objAllocModel from here
            // on.
            objAllocModel.SurrenderAmount = 0;
            objAllocModel.Surrender = true;
            objAllocModel = GetProcessModelForSurrender(model, objAllocModel, command);
            // TransactionDate is assigned after GetProcessModelForSurrender, so the later steps
            // see PostingDate. A null PostingDate is passed on unchanged here; this method has no
            // freezed-period fallback.
            objAllocModel.TransactionDate = PostingDate;
            // Concatenating with "" turns a null EndorsementNo into an empty string rather than
            // null.
            SourceRefNo = EndorsementNo + "";
            AllocationHeaderDataModel allocH = GetAllocationHeaderForSpecialProcess(model, AllocationType, objAllocModel, command);
            // PolicyYear is taken from the header that the insert will be written under.
            objAllocModel.PolicyYear = allocH.PolicyYear;
            allocH.ErrorIfPriceNotFound = true;
            // The sub-serial is read just before the insert so the new detail rows follow the rows
            // already stored for this allocation.
            int subSerialNo = GetMaxSubSerialNo(model, allocH.AllocationId, command);
            InsertUnitAllocationSpecial(TRANSACTION_TYPE_CANCELLATION_GAIN_LOSS, model, objAllocModel, allocH, subSerialNo, command);
            // Posting uses the transaction types loaded into the model by GetInitialProcessModel.
            if (RunProcessWithAcounting)
                CallAccountingProcess(model, objAllocModel, objAllocModel.TransTypes, command);
            //**********Process End
        }




        /// <summary>
        /// Surrenders both the regular and, when present, the adhoc side at the current cash value.
        /// It returns the rounded regular cash value as a positive number, not the settlement
        /// total. SettObj is optional; when it is given, the settlement amounts are written back
        /// and the settlement is tagged as processed.
        /// </summary>
        public double ProcessForRegularFullSurrender(DocumentHeaderModelILAS model, OracleCommand command, string PostingDate = null, SettlementEntryILDataModel SettObj = null)
        {
            //**********Process Start
            AllocationProcessDataModel objAllocModel = GetInitialProcessModel(model, command);
            objAllocModel.Surrender = true;
            objAllocModel = GetProcessModelForSurrender(model, objAllocModel, command);

            // Only with a settlement do the requested date and source reference come from it;
            // otherwise TransactionDateRequested keeps whatever the earlier model setup left in
            // it.
            if (SettObj != null)
            {
                objAllocModel.TransactionDateRequested = SettObj.SETT_DATE;
                SourceRefNo = SettObj.SETT_NO + "";
            }

            // An empty or null PostingDate falls back to the freezed-period date for the
            // document's organisation, branch and application, so later steps always work with a
            // date.
            objAllocModel.TransactionDate = PostingDate;
            if (string.IsNullOrEmpty(PostingDate))
                objAllocModel.TransactionDate = DocHeaderUtilityILAS.GetFreezedPeriodDate(model.OrgId, model.BranchId, Convert.ToInt32(model.ApplicationId), PostingDate, command);

            objAllocModel.IsFullSurrender = true;
            // Values the regular units at the transaction date, rounds to DECIMALS_NIV and
            // negates. For example, a rounded value of 1500.25 gives a SurrenderAmount of
            // -1500.25, an outflow.
            double rnd = GetTotalCashValue(model, objAllocModel.OfferSpread, command, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, objAllocModel.TransactionDate).GrandTotalCashValue;
            rnd = RoundingExtensions.Round(rnd, ProjectGlobalValues.DECIMALS_NIV);
            objAllocModel.SurrenderAmount = rnd * -1;

            // Both headers are fetched before any insert, with price lookup failures set to raise
            // errors. An adhoc AllocationId of 0 is later taken to mean the document has no adhoc
            // allocation.
            AllocationHeaderDataModel allocH = GetAllocationHeaderForSpecialProcess(model, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, objAllocModel, command);
            objAllocModel.PolicyYear = allocH.PolicyYear;
            allocH.ErrorIfPriceNotFound = true;
            AllocationHeaderDataModel allocHAdhoc = GetAllocationHeaderForSpecialProcess(model, ALLOCATION_TYPE_ADHOC_CONTRIBUTION, objAllocModel, command);
            allocHAdhoc.ErrorIfPriceNotFound = true;
            int subSerialNo = GetMaxSubSerialNo(model, allocH.AllocationId, command);

            // Dates are compared as strings. When the settlement date differs from the posting
            // date, a unit adjustment row is written first under the regular header.
            if (objAllocModel.TransactionDateRequested != objAllocModel.TransactionDate)
                InsertUnitAllocationSpecial(TRANSACTION_TYPE_UNIT_ADJUSTMENT, model, objAllocModel, allocH, subSerialNo, command);

            // The sub-serial is read again because the adjustment may have just taken the previous
            // one.
            subSerialNo = GetMaxSubSerialNo(model, allocH.AllocationId, command);
            AllocationDetailDataModel surHeaderModel = InsertUnitAllocationSpecial(TRANSACTION_TYPE_SURRENDER, model, objAllocModel, allocH, subSerialNo, command);



            // The adhoc side runs only when an adhoc header was found. It repeats the regular
            // steps with its own cash value, sub-serials and SurrenderAmountAdhoc.
            if (allocHAdhoc.AllocationId != 0)
            {
                double rndAdhoc = GetTotalCashValue(model, objAllocModel.OfferSpread, command, ALLOCATION_TYPE_ADHOC_CONTRIBUTION, objAllocModel.TransactionDate).GrandTotalCashValue;
                rndAdhoc = RoundingExtensions.Round(rndAdhoc, ProjectGlobalValues.DECIMALS_NIV);
                objAllocModel.SurrenderAmountAdhoc = rndAdhoc * -1;

                int subSerialNoAdhoc = GetMaxSubSerialNo(model, allocHAdhoc.AllocationId, command);
                if (objAllocModel.TransactionDateRequested != objAllocModel.TransactionDate)
                    InsertUnitAllocationSpecial(TRANSACTION_TYPE_UNIT_ADJUSTMENT, model, objAllocModel, allocHAdhoc, subSerialNoAdhoc, command);

                subSerialNoAdhoc = GetMaxSubSerialNo(model, allocHAdhoc.AllocationId, command);
                // The adhoc surrender row goes through PrepareAndInsertSurrenderAdhoc, whose
                // returned detail supplies the settled adhoc amount.
                AllocationDetailDataModel surHeaderAdhocModel = PrepareAndInsertSurrenderAdhoc(TRANSACTION_TYPE_SURRENDER, model, objAllocModel, allocHAdhoc, subSerialNoAdhoc, command);

                // Adhoc validation runs right after its own insert; the regular side is validated
                // afterwards, once both sides are written.
                ValidateSurrender(model, ALLOCATION_TYPE_ADHOC_CONTRIBUTION, command);

                // SETT_AMOUNT_ADHOC is only set here. Without an adhoc header it keeps its
                // incoming value, which still enters the total below.
                if (SettObj != null)
                    SettObj.SETT_AMOUNT_ADHOC = Math.Abs(surHeaderAdhocModel.PIAAmount);

            }
            ValidateSurrender(model, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, command);

            if (SettObj != null)
            {
                SettlementEntryILService SettSer = new SettlementEntryILService();
                // Settlement amounts use the absolute PIAAmount of the inserted surrender rows.
                // The total is regular plus adhoc; for example, 1500.25 and 300.00 give 1800.25.
                SettObj.SETT_AMOUNT_REGULAR = Math.Abs(surHeaderModel.PIAAmount);
                SettObj.SETT_AMOUNT = SettObj.SETT_AMOUNT_REGULAR + SettObj.SETT_AMOUNT_ADHOC;
                // The process tag is written with the static external posting date, not with this
                // method's PostingDate.
                SettSer.UpdateProcessTagOnSettlement(SettObj, PostingServiceILAS.PostingDateExternal, command);
            }


            // This call passes two extra flags that the other processes in this file leave at
            // their defaults.
            if (RunProcessWithAcounting)
                CallAccountingProcess(model, objAllocModel, objAllocModel.TransTypes, command, false, true);

            //**********Process End
            return rnd;

        }

        /// <summary>
        /// Surrenders only the adhoc side of the document and returns its rounded cash value.
        /// SettObj is required, because it is dereferenced on the first line.
        /// </summary>
        public double ProcessForAdhocFullSurrender(DocumentHeaderModelILAS model, OracleCommand command, string PostingDate, SettlementEntryILDataModel SettObj)
        {
            //**********Process Start
            SourceRefNo = SettObj.SETT_NO + "";
            AllocationProcessDataModel objAllocModel = GetInitialProcessModel(model, command);
            objAllocModel.Surrender = true;
            objAllocModel = GetProcessModelForSurrender(model, objAllocModel, command);
            // SourceRefNo is assigned again after GetProcessModelForSurrender, so the settlement
            // number is the value the inserts below see.
            SourceRefNo = SettObj.SETT_NO + "";
            objAllocModel.TransactionDateRequested = SettObj.SETT_DATE;
            // PostingDate is used as given; unlike the regular full surrender, there is no
            // freezed-period fallback when it is empty.
            objAllocModel.TransactionDate = PostingDate;


            objAllocModel.IsFullSurrender = true;
            // The member age is read from the regular contribution side even though only adhoc
            // units are surrendered.
            objAllocModel.Age = GetCurrentMemberAge(model, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, command);

            // Adhoc cash value at the transaction date, rounded and negated into
            // SurrenderAmountAdhoc the same way as the regular amount in the full surrender.
            double rndAdhoc = GetTotalCashValue(model, objAllocModel.OfferSpread, command, ALLOCATION_TYPE_ADHOC_CONTRIBUTION, objAllocModel.TransactionDate).GrandTotalCashValue;
            rndAdhoc = RoundingExtensions.Round(rndAdhoc, ProjectGlobalValues.DECIMALS_NIV);
            objAllocModel.SurrenderAmountAdhoc = rndAdhoc * -1;


            AllocationHeaderDataModel allocHAdhoc = GetAllocationHeaderForSpecialProcess(model, ALLOCATION_TYPE_ADHOC_CONTRIBUTION, objAllocModel, command);
            objAllocModel.PolicyYear = allocHAdhoc.PolicyYear;
            allocHAdhoc.ErrorIfPriceNotFound = true;
            int subSerialNoAdhoc = GetMaxSubSerialNo(model, allocHAdhoc.AllocationId, command);

            // As in the full surrender, a differing settlement date first produces a unit
            // adjustment row.
            if (objAllocModel.TransactionDateRequested != objAllocModel.TransactionDate)
                InsertUnitAllocationSpecial(TRANSACTION_TYPE_UNIT_ADJUSTMENT, model, objAllocModel, allocHAdhoc, subSerialNoAdhoc, command);

            subSerialNoAdhoc = GetMaxSubSerialNo(model, allocHAdhoc.AllocationId, command);
            // The surrender row is written with the adhoc full surrender transaction type through
            // InsertUnitAllocationSpecial, not through PrepareAndInsertSurrenderAdhoc.
            AllocationDetailDataModel surHeaderAdhocModel = InsertUnitAllocationSpecial(TRANSACTION_TYPE_ADHOC_FULL_SURRENDER, model, objAllocModel, allocHAdhoc, subSerialNoAdhoc, command);



            ValidateSurrender(model, ALLOCATION_TYPE_ADHOC_CONTRIBUTION, command);



            // The settlement total is the adhoc amount alone, taken as the absolute PIAAmount of
            // the inserted row.
            SettObj.SETT_AMOUNT_ADHOC = Math.Abs(surHeaderAdhocModel.PIAAmount);
            SettObj.SETT_AMOUNT = SettObj.SETT_AMOUNT_ADHOC;
            SettlementEntryILService SettSer = new SettlementEntryILService();
            SettSer.UpdateProcessTagOnSettlement(SettObj, PostingServiceILAS.PostingDateExternal, command);

            if (RunProcessWithAcounting)
                CallAccountingProcess(model, objAllocModel, objAllocModel.TransTypes, command);

            //**********Process End
            return rndAdhoc;

        }


        /// <summary>
        /// Deducts lapse charges from the regular units for a given month, using LapseChargeDate as
        /// the transaction date.
        /// </summary>
        public void ProcessForLapseCharges(DocumentHeaderModelILAS model, string LapseChargeDate, int MonthNo, OracleCommand command, string PostingDate = null)
        {

            //**********Process Start
            AllocationProcessDataModel objAllocModel = GetInitialProcessModel(model, command);
            objAllocModel.SurrenderAmount = 0;
            objAllocModel.Surrender = true;
            objAllocModel = GetProcessModelForSurrender(model, objAllocModel, command);

            // MonthNo is stored before the header is fetched and the month-wise values are set, so
            // both steps can read it.
            objAllocModel.TransactionDate = LapseChargeDate;
            objAllocModel.MonthNo = MonthNo;
            AllocationHeaderDataModel allocHRegular = GetAllocationHeaderForSpecialProcess(model, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, objAllocModel, command);
            allocHRegular.ErrorIfPriceNotFound = true;
            objAllocModel.PolicyYear = allocHRegular.PolicyYear;
            // Runs after PolicyYear is copied from the header, so the month-wise values are set on
            // a model that already carries the policy year.
            SetMonthWiseValuesForProcessModel(model, objAllocModel, command);
            int subSerialNo = GetMaxSubSerialNo(model, allocHRegular.AllocationId, command);
            InsertUnitAllocationSpecial(TRANSACTION_TYPE_OTHER_CHARGES_LAPSE, model, objAllocModel, allocHRegular, subSerialNo, command);



            // The regular side is validated after the charge row is inserted and before posting.
            ValidateSurrender(model, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, command);
            //**********Process End

            if (RunProcessWithAcounting)
                CallAccountingProcess(model, objAllocModel, objAllocModel.TransTypes, command);





        }




        /// <summary>
        /// Lapses the policy by moving the full cash value of the regular side and, when present,
        /// the adhoc side. Unlike the surrender methods, it does not call ValidateSurrender.
        /// </summary>
        public void ProcessForLapseProcess(DocumentHeaderModelILAS model, string LapseDate, int MonthNo, OracleCommand command)
        {
            //**********Process Start
            AllocationProcessDataModel objAllocModel = GetInitialProcessModel(model, command);
            objAllocModel.Surrender = true;
            // The zero set here is replaced by the negated regular cash value once the header is
            // known.
            objAllocModel.SurrenderAmount = 0;
            objAllocModel = GetProcessModelForSurrender(model, objAllocModel, command);

            objAllocModel.TransactionDate = LapseDate;
            objAllocModel.MonthNo = MonthNo;
            AllocationHeaderDataModel allocH = GetAllocationHeaderForSpecialProcess(model, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, objAllocModel, command);
            objAllocModel.PolicyYear = allocH.PolicyYear;
            double rnd = GetTotalCashValue(model, objAllocModel.OfferSpread, command, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, objAllocModel.TransactionDate).GrandTotalCashValue;
            rnd = RoundingExtensions.Round(rnd, ProjectGlobalValues.DECIMALS_NIV);

            objAllocModel.SurrenderAmount = rnd * -1;

            // The adhoc header is fetched without ErrorIfPriceNotFound, unlike the regular one in
            // the surrender methods.
            AllocationHeaderDataModel allocHAdhoc = GetAllocationHeaderForSpecialProcess(model, ALLOCATION_TYPE_ADHOC_CONTRIBUTION, objAllocModel, command);

            int subSerialNo = GetMaxSubSerialNo(model, allocH.AllocationId, command);
            // The same transaction type is used for the regular and adhoc inserts.
            int processType = TRANSACTION_TYPE_LAPSE;
            InsertUnitAllocationSpecial(processType, model, objAllocModel, allocH, subSerialNo, command);



            // The adhoc cash value is computed only when an adhoc header exists. It is rounded and
            // negated like the regular amount.
            if (allocHAdhoc.AllocationId != 0)
            {
                double rndAdhoc = GetTotalCashValue(model, objAllocModel.OfferSpread, command, ALLOCATION_TYPE_ADHOC_CONTRIBUTION, objAllocModel.TransactionDate).GrandTotalCashValue;
                rndAdhoc = RoundingExtensions.Round(rndAdhoc, ProjectGlobalValues.DECIMALS_NIV);
                objAllocModel.SurrenderAmountAdhoc = rndAdhoc * -1;
                int subSerialNoAdhoc = GetMaxSubSerialNo(model, allocHAdhoc.AllocationId, command);

                PrepareAndInsertSurrenderAdhoc(processType, model, objAllocModel, allocHAdhoc, subSerialNoAdhoc, command);

            }
            //**********Process End

            if (RunProcessWithAcounting)
                CallAccountingProcess(model, objAllocModel, objAllocModel.TransTypes, command);

        }


        /// <summary>
        /// Follows the same steps as ProcessForLapseProcess but writes rows under the
        /// hold-with-deunitization transaction type. The LapseDate parameter supplies the
        /// transaction date.
        /// </summary>
        public void ProcessForHoldWithDeunitizationDeProcess(DocumentHeaderModelILAS model, string LapseDate, int MonthNo, OracleCommand command)
        {

            //**********Process Start
            AllocationProcessDataModel objAllocModel = GetInitialProcessModel(model, command);
            objAllocModel.Surrender = true;
            objAllocModel.SurrenderAmount = 0;
            objAllocModel = GetProcessModelForSurrender(model, objAllocModel, command);

            objAllocModel.TransactionDate = LapseDate;
            objAllocModel.MonthNo = MonthNo;
            AllocationHeaderDataModel allocH = GetAllocationHeaderForSpecialProcess(model, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, objAllocModel, command);
            objAllocModel.PolicyYear = allocH.PolicyYear;
            // Full regular cash value at the given date, rounded to DECIMALS_NIV and negated
            // before insert.
            double rnd = GetTotalCashValue(model, objAllocModel.OfferSpread, command, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, objAllocModel.TransactionDate).GrandTotalCashValue;
            rnd = RoundingExtensions.Round(rnd, ProjectGlobalValues.DECIMALS_NIV);
            objAllocModel.SurrenderAmount = rnd * -1;

            AllocationHeaderDataModel allocHAdhoc = GetAllocationHeaderForSpecialProcess(model, ALLOCATION_TYPE_ADHOC_CONTRIBUTION, objAllocModel, command);

            int subSerialNo = GetMaxSubSerialNo(model, allocH.AllocationId, command);
            int processType = TRANSACTION_TYPE_HOLD_WITH_DEUNITIZATION;
            InsertUnitAllocationSpecial(processType, model, objAllocModel, allocH, subSerialNo, command);



            // Without an adhoc header, only the regular deunitization row is written.
            if (allocHAdhoc.AllocationId != 0)
            {
                double rndAdhoc = GetTotalCashValue(model, objAllocModel.OfferSpread, command, ALLOCATION_TYPE_ADHOC_CONTRIBUTION, objAllocModel.TransactionDate).GrandTotalCashValue;
                rndAdhoc = RoundingExtensions.Round(rndAdhoc, ProjectGlobalValues.DECIMALS_NIV);
                objAllocModel.SurrenderAmountAdhoc = rndAdhoc * -1;
                int subSerialNoAdhoc = GetMaxSubSerialNo(model, allocHAdhoc.AllocationId, command);

                PrepareAndInsertSurrenderAdhoc(processType, model, objAllocModel, allocHAdhoc, subSerialNoAdhoc, command);

            }
            //**********Process End

            if (RunProcessWithAcounting)
                CallAccountingProcess(model, objAllocModel, objAllocModel.TransTypes, command);

        }




        /// <summary>
        /// Reinstates units for the regular side and, when present, the adhoc side, using amounts
        /// returned by GetReinstatementAmount rather than current cash values.
        /// </summary>
        public void ProcessForReInstatementProcess(DocumentHeaderModelILAS model, int MonthNo, OracleCommand command)
        {

            //**********Process Start
            AllocationProcessDataModel objAllocModel = GetInitialProcessModel(model, command);
            objAllocModel.Surrender = true;
            objAllocModel = GetProcessModelForSurrender(model, objAllocModel, command);

            // The requested date comes from the instance field AlterationEffectiveDate;
            // TransactionDate is not assigned in this method.
            objAllocModel.TransactionDateRequested = AlterationEffectiveDate;
            // The month number is derived from the effective date and the commencement date; the
            // MonthNo argument is not what gets stored.
            objAllocModel.MonthNo = GetReinstatementMonth(AlterationEffectiveDate, model.CommDate, command);
            AllocationHeaderDataModel allocHRegular = GetAllocationHeaderForSpecialProcess(model, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, objAllocModel, command);
            allocHRegular.ErrorIfPriceNotFound = true;
            AllocationHeaderDataModel allocHAdhoc = GetAllocationHeaderForSpecialProcess(model, ALLOCATION_TYPE_ADHOC_CONTRIBUTION, objAllocModel, command);
            allocHAdhoc.ErrorIfPriceNotFound = true;

            // The amount is stored as returned, with no negation here, so its sign comes from
            // GetReinstatementAmount.
            objAllocModel.SurrenderAmount = GetReinstatementAmount(model, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, command);

            int subSerialNo = GetMaxSubSerialNo(model, allocHRegular.AllocationId, command);
            int processType = TRANSACTION_TYPE_REINSTATEMENT;
            InsertUnitAllocationSpecial(processType, model, objAllocModel, allocHRegular, subSerialNo, command);
            //**********Process End




            if (allocHAdhoc.AllocationId != 0)
            {
                // The adhoc amount is fetched only when an adhoc header exists and is inserted
                // under the same reinstatement transaction type.
                objAllocModel.SurrenderAmountAdhoc = GetReinstatementAmount(model, ALLOCATION_TYPE_ADHOC_CONTRIBUTION, command);
                int subSerialNoAdhoc = GetMaxSubSerialNo(model, allocHAdhoc.AllocationId, command);
                PrepareAndInsertSurrenderAdhoc(processType, model, objAllocModel, allocHAdhoc, subSerialNoAdhoc, command);

            }
            //**********Process End

            if (RunProcessWithAcounting)
                CallAccountingProcess(model, objAllocModel, objAllocModel.TransTypes, command);

        }



        /// <summary>
        /// Releases units for the regular side and, when present, the adhoc side, using the amounts
        /// returned by GetHoldWithDeunitizationAmount. This ties the release to the amounts written
        /// by the hold-with-deunitization process.
        /// </summary>
        public void ProcessForPMDReleaseProcess(DocumentHeaderModelILAS model, OracleCommand command)
        {

            //**********Process Start
            AllocationProcessDataModel objAllocModel = GetInitialProcessModel(model, command);
            objAllocModel.Surrender = true;
            objAllocModel = GetProcessModelForSurrender(model, objAllocModel, command);

            // As in reinstatement, only the requested date is set from AlterationEffectiveDate.
            objAllocModel.TransactionDateRequested = AlterationEffectiveDate;
            AllocationHeaderDataModel allocHRegular = GetAllocationHeaderForSpecialProcess(model, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, objAllocModel, command);
            allocHRegular.ErrorIfPriceNotFound = true;
            AllocationHeaderDataModel allocHAdhoc = GetAllocationHeaderForSpecialProcess(model, ALLOCATION_TYPE_ADHOC_CONTRIBUTION, objAllocModel, command);
            allocHAdhoc.ErrorIfPriceNotFound = true;

            // The value is stored as returned; the sign is left to GetHoldWithDeunitizationAmount.
            objAllocModel.SurrenderAmount = GetHoldWithDeunitizationAmount(model, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, command);

            int subSerialNo = GetMaxSubSerialNo(model, allocHRegular.AllocationId, command);
            int processType = TRANSACTION_TYPE_PMD_RELEASE;
            InsertUnitAllocationSpecial(processType, model, objAllocModel, allocHRegular, subSerialNo, command);
            //**********Process End




            if (allocHAdhoc.AllocationId != 0)
            {
                // The adhoc release amount is looked up only when an adhoc header exists.
                objAllocModel.SurrenderAmountAdhoc = GetHoldWithDeunitizationAmount(model, ALLOCATION_TYPE_ADHOC_CONTRIBUTION, command);
                int subSerialNoAdhoc = GetMaxSubSerialNo(model, allocHAdhoc.AllocationId, command);
                PrepareAndInsertSurrenderAdhoc(processType, model, objAllocModel, allocHAdhoc, subSerialNoAdhoc, command);

            }
            //**********Process End

            if (RunProcessWithAcounting)
                CallAccountingProcess(model, objAllocModel, objAllocModel.TransTypes, command);

        }











        /// <summary>
        /// Deducts fund switch charges from the regular units only. The charge from the alteration
        /// is negated, so a charge of 25 is stored as -25.
        /// </summary>
        public void ProcessForFundSwitchCharges(DocumentHeaderModelILAS model, DocumentHeaderModelILAS AlterationObj, OracleCommand command)
        {
            //**********Process Start
            AllocationProcessDataModel objAllocModel = GetInitialProcessModel(model, command);
            objAllocModel.Surrender = true;
            objAllocModel.SurrenderAmount = AlterationObj.FundSwitchCharges * -1;
            // AlterationObj is attached before GetProcessModelForSurrender so that call receives
            // the alteration along with the model.
            objAllocModel.AlterationObj = AlterationObj;
            objAllocModel = GetProcessModelForSurrender(model, objAllocModel, command);

            AllocationHeaderDataModel allocH = GetAllocationHeaderForSpecialProcess(model, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, objAllocModel, command);
            objAllocModel.PolicyYear = allocH.PolicyYear;
            int subSerialNo = GetMaxSubSerialNo(model, allocH.AllocationId, command);
            int processType = TRANSACTION_TYPE_FUND_SWITCH_CHARGES;
            InsertUnitAllocationSpecial(processType, model, objAllocModel, allocH, subSerialNo, command);
            //**********Process End

            if (RunProcessWithAcounting)
                CallAccountingProcess(model, objAllocModel, objAllocModel.TransTypes, command);


        }

        /// <summary>
        /// Writes the fund change adjustment to the regular side and, when an adhoc header exists,
        /// to the adhoc side as well.
        /// </summary>
        public void ProcessForFundChangeAlteration(DocumentHeaderModelILAS model, DocumentHeaderModelILAS AlterationObj, double CommUnitTOtalAmount, OracleCommand command)
        {
            //**********Process Start
            AllocationProcessDataModel objAllocModel = GetInitialProcessModel(model, command);
            objAllocModel.Surrender = true;
            // The same caller-supplied amount is used for both sides without negation, so its sign
            // is the caller's responsibility.
            objAllocModel.SurrenderAmount = CommUnitTOtalAmount;
            objAllocModel.SurrenderAmountAdhoc = CommUnitTOtalAmount;
            objAllocModel.AlterationObj = AlterationObj;
            objAllocModel = GetProcessModelForSurrender(model, objAllocModel, command);

            AllocationHeaderDataModel allocHRegular = GetAllocationHeaderForSpecialProcess(model, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, objAllocModel, command);
            objAllocModel.PolicyYear = allocHRegular.PolicyYear;
            allocHRegular.ErrorIfPriceNotFound = true;
            // The adhoc header is fetched without ErrorIfPriceNotFound, while the regular one
            // raises on a missing price.
            AllocationHeaderDataModel allocHAdhoc = GetAllocationHeaderForSpecialProcess(model, ALLOCATION_TYPE_ADHOC_CONTRIBUTION, objAllocModel, command);
            int subSerialNo = GetMaxSubSerialNo(model, allocHRegular.AllocationId, command);
            int processType = TRANSACTION_TYPE_FUND_CHANGE_ADJUSTMENT;
            InsertUnitAllocationSpecial(processType, model, objAllocModel, allocHRegular, subSerialNo, command);

            if (allocHAdhoc.AllocationId != 0)
            {
                int subSerialNoAdhoc = GetMaxSubSerialNo(model, allocHAdhoc.AllocationId, command);
                PrepareAndInsertSurrenderAdhoc(processType, model, objAllocModel, allocHAdhoc, subSerialNoAdhoc, command);

            }
            //**********Process End

            if (RunProcessWithAcounting)
                CallAccountingProcess(model, objAllocModel, objAllocModel.TransTypes, command);


        }


        /// <summary>
        /// Writes commission units to the regular side only, using the caller's amount as given.
        /// </summary>
        public void ProcessForCommissionUnitProcess(DocumentHeaderModelILAS model, double CommUnitTOtalAmount, OracleCommand command)
        {

            //**********Process Start
            AllocationProcessDataModel objAllocModel = GetInitialProcessModel(model, command);
            objAllocModel.Surrender = true;
            objAllocModel.SurrenderAmount = CommUnitTOtalAmount;
            objAllocModel = GetProcessModelForSurrender(model, objAllocModel, command);

            AllocationHeaderDataModel allocH = GetAllocationHeaderForSpecialProcess(model, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, objAllocModel, command);
            objAllocModel.PolicyYear = allocH.PolicyYear;
            int subSerialNo = GetMaxSubSerialNo(model, allocH.AllocationId, command);
            int processType = TRANSACTION_TYPE_COMMISSION_UNIT;
            InsertUnitAllocationSpecial(processType, model, objAllocModel, allocH, subSerialNo, command);
            //**********Process End

            if (RunProcessWithAcounting)
                CallAccountingProcess(model, objAllocModel, objAllocModel.TransTypes, command);


        }

        /// <summary>
        /// Partially surrenders adhoc (top-up) units for the settlement's document and writes the
        /// settled amount back to the settlement.
        /// </summary>
        public void ProcessForAdhocPartialSurrender(SettlementEntryILDataModel SettObj, OracleCommand command, string PostingDate)
        {


            // The document comes from the settlement, so SettObj must not be null when this method
            // is called.
            DocumentHeaderModelILAS model = SettObj.doc;

            //**********Process Start
            AllocationProcessDataModel objAllocModel = GetInitialProcessModel(model, command);
            // The requested amount is negated into both surrender fields. For example, a
            // settlement of 500 gives -500.
            objAllocModel.SurrenderAmount = SettObj.SETT_AMOUNT * -1;
            objAllocModel.SurrenderAmountAdhoc = SettObj.SETT_AMOUNT * -1; ;
            objAllocModel.Surrender = true;

            objAllocModel = GetProcessModelForSurrender(model, objAllocModel, command);
            objAllocModel.TransactionDateRequested = SettObj.SETT_DATE;
            objAllocModel.Age = GetCurrentMemberAge(model, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, command);

            if (SettObj != null)
                SourceRefNo = SettObj.SETT_NO + "";
            objAllocModel.IsPartialSurrender = true;
            objAllocModel.TransactionDate = PostingDate;
            // An empty PostingDate falls back to the freezed-period date, as in the regular full
            // surrender.
            if (string.IsNullOrEmpty(PostingDate))
                objAllocModel.TransactionDate = DocHeaderUtilityILAS.GetFreezedPeriodDate(model.OrgId, model.BranchId, Convert.ToInt32(model.ApplicationId), PostingDate, command);


            AllocationHeaderDataModel allocHAdhoc = GetAllocationHeaderForSpecialProcess(model, ALLOCATION_TYPE_ADHOC_CONTRIBUTION, objAllocModel, command);
            objAllocModel.PolicyYear = allocHAdhoc.PolicyYear;
            allocHAdhoc.ErrorIfPriceNotFound = true;
            int subSerialNoAdhoc = GetMaxSubSerialNo(model, allocHAdhoc.AllocationId, command);


            // Unlike the full surrenders, the surrender row is inserted and validated before any
            // unit adjustment. The adjustment then takes a freshly read sub-serial.
            AllocationDetailDataModel surHeaderAdhocModel = PrepareAndInsertTopUpSurrender(model, objAllocModel, allocHAdhoc, subSerialNoAdhoc, command);

            ValidateSurrender(model, ALLOCATION_TYPE_ADHOC_CONTRIBUTION, command);

            subSerialNoAdhoc = GetMaxSubSerialNo(model, allocHAdhoc.AllocationId, command);
            if (objAllocModel.TransactionDateRequested != objAllocModel.TransactionDate)
                InsertUnitAllocationSpecial(TRANSACTION_TYPE_UNIT_ADJUSTMENT, model, objAllocModel, allocHAdhoc, subSerialNoAdhoc, command);


            // The settlement total becomes the absolute PIAAmount of the inserted top-up
            // surrender. This may differ from the requested SETT_AMOUNT.
            SettObj.SETT_AMOUNT_ADHOC = Math.Abs(surHeaderAdhocModel.PIAAmount);
            SettObj.SETT_AMOUNT = SettObj.SETT_AMOUNT_ADHOC;
            SettlementEntryILService SettSer = new SettlementEntryILService();
            SettSer.UpdateProcessTagOnSettlement(SettObj, PostingServiceILAS.PostingDateExternal, command);

            if (RunProcessWithAcounting)
                CallAccountingProcess(model, objAllocModel, objAllocModel.TransTypes, command);

        }













        //================================================================================================================================
        //STANDARD ALLOCATION PROCESS ENDS
        //================================================================================================================================

        public AllocationProcessDataModel GetInitialProcessModel(DocumentHeaderModelILAS model, OracleCommand command, bool fromSeparateTopupAllocation = false)
        {

            // callerModel keeps the caller's instance. When CommDate is empty, model is reloaded
            // from the database, and the commencement date and offer spread are copied back to
            // callerModel so the caller's object sees them.
            DocumentHeaderModelILAS callerModel = model;
            if (string.IsNullOrEmpty(model.CommDate))
                model = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, model.RecordType, model.DocType, command);

            AllocationProcessDataModel objAllocModel = new AllocationProcessDataModel();
            objAllocModel.FromSeparateTopupAllocation = fromSeparateTopupAllocation;
            objAllocModel.IssueDate = model.CommDate;

            // Rider allocation is on only when the RIDER_ALLOCATION reserve word is exactly "Y".
            objAllocModel.IsRiderAllocationEnabled = CacheManager.GetReserveWord("RIDER_ALLOCATION") == "Y";
            // GetOfferSpread's result is stored as its complement rounded to 2 places; a spread of
            // 0.05 becomes 0.95. The same value is written to the model used here, the caller's
            // model and the process model.
            double offerSpread = RoundingExtensions.Round((1 - GetOfferSpread(model, command)), 2);
            model.OfferSpread = offerSpread;
            callerModel.CommDate = model.CommDate;
            callerModel.OfferSpread = offerSpread;
            objAllocModel.OfferSpread = offerSpread;
            objAllocModel.TransTypes = GetAllocationTransactionTypes(model.OrgId, command);
            objAllocModel.TransTypeStatusMapping = GetTransTypeStatusMappings(model.OrgId, command);
            objAllocModel.DocStatusValidForMonthlyProcess = GetDocStatusValidForMonthlyProcess(model.OrgId, command);
            objAllocModel.BasicBenefitCode = DocHeaderUtilityILAS.GetBasicBenefitCode(model, command).BENEFIT_CODE;
            objAllocModel.TopUpSuspenseAmount = GetTopUpSuspenseAmount(model, command);
            objAllocModel.TopUpAllocationPercentage = DocHeaderUtilityILAS.GetTopUpAllocationPercentage(model, command);
            objAllocModel.PartialSurrenderExists = PartialSurrenderExists(model, command);
            objAllocModel.TopUpHeaderFound = TopUpHeaderFound(model, command);
            objAllocModel.ProductInfo = ProductSetupService.GetProductInfo(model, command);
            objAllocModel.IsProductTermBased = objAllocModel.ProductInfo.IsProductTermBased;
            objAllocModel.IsBidOfferPriceSame = objAllocModel.ProductInfo.IsBidOfferPriceSame;
            objAllocModel.TabarruCalculationType = objAllocModel.ProductInfo.TABARRU_CALC_TYPE;
            objAllocModel.IsAlterationTypePaidUpRequested = IsAlterationTypePaidUpRequested;
            objAllocModel.IsAlterationTypeReInstatement = IsAlterationTypeReInstatement;
            objAllocModel.IsAlterationTypePMDRelease = IsAlterationTypePMDRelease;
            objAllocModel.IsRiderAllocationEnabled = CacheManager.GetReserveWord("RIDER_ALLOCATION") == "Y";
            
            // The top-up fee is derived only when a top-up allocation percentage exists. For
            // example, suspense 10000 at 95 percent gives committed 5, a wakala of 500 rounded to
            // whole units, and 9500 left after wakala. At 0 percent, both fields keep their
            // defaults.
            if (objAllocModel.TopUpAllocationPercentage != 0)
            {
                double committedAllocPercentage = 100 - objAllocModel.TopUpAllocationPercentage;
                objAllocModel.TopUpWakalaAmount = RoundingExtensions.Round((objAllocModel.TopUpSuspenseAmount * committedAllocPercentage) / 100, 0);
                objAllocModel.TopUpSuspenseAmountAfterWakala = objAllocModel.TopUpSuspenseAmount - objAllocModel.TopUpWakalaAmount;
            }

            objAllocModel.TreatyInfo = GetTreatyInfo(model, objAllocModel.BasicBenefitCode, command);
            objAllocModel.GracePeriodDays = GetGracePeriodDays(model, command);
            // Processing is set up with a period of 12 months.
            objAllocModel.ProcessTypeMonths = 12;

            // The top-up request only takes effect when the flag is passed and TopUpRequestObj is
            // set. It then supplies the requested date, the source reference and the
            // IsTopUpRequest mark.
            if (fromSeparateTopupAllocation && TopUpRequestObj != null)
            {
                objAllocModel.TransactionDateRequested = TopUpRequestObj.REQUEST_DATE;
                SourceRefNo = TopUpRequestObj.TOP_UP_ID;
                objAllocModel.IsTopUpRequest = true;

            }
            return objAllocModel;
        }

    }

}
