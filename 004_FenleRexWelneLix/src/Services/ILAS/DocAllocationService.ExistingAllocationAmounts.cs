/*
 * Loads an existing document's allocation data through SQL queries that all run on a
 * caller-supplied OracleCommand, so they share one transaction. RunAllocationOnExisting does the
 * main work. It reloads the document and its process settings, then selects pending fund breakup
 * rows that have no units yet. It prices each row, converts its net amount into units and writes
 * it back through UpdateFund, then may post accounting. The overloads without a command wrap this
 * work in TransactionHandler. The other methods read counts, sums, latest amounts or a date from
 * the allocation tables, and the amount readers fall back to zero when no row matches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocAllocationService
    {
        /// <summary>
        /// Unitizes every pending breakup row of the document inside the caller's transaction; each
        /// row read here is updated through UpdateFund before accounting runs once at the end.
        /// </summary>
        public void RunAllocationOnExisting(DocumentHeaderModelILAS model, string CurrentDueDate, bool FromDayEndProcess, OracleCommand command)
        {
            // Reassigning the parameter means every later step works on the freshly loaded
            // document for the current due date; the caller's own reference is left unchanged.
            model = model.GetDocOnIssueCountOne(command, CurrentDueDate);
            AllocationProcessDataModel allocProcessModel = GetInitialProcessModel(model, command, false);
            IllustrationHeaderDataModel illModel = model.GetIllustration(command);
            // PolicyTerm comes from the illustration, not from the loaded document, and is set
            // before any row is priced or updated.
            model.PolicyTerm = illModel.PolicyTerm;

            double OfferSpread = allocProcessModel.OfferSpread;
            ProductSetupDataModel ProductInfo = allocProcessModel.ProductInfo;
            List<AllocationTransactionTypeDataModel> transTypes = allocProcessModel.TransTypes;

            // The agent hierarchy is refreshed only for manual runs; day-end runs skip this step.
            if (!FromDayEndProcess)
                RefreshAgentHierarchy(model, command);

            // The filters keep only rows still waiting for units: no unit process date, no posting
            // tag, zero units, and a non-zero net amount. TRANSACTION_DATE comes back as
            // DD_MM_YYYY text because that is the format the detail item stores.
            StringBuilder query = new StringBuilder("select ");
            query.Append(" ALLOCATION_ID, SUB_SERIAL_NO, FUND_CODE, TOTAL_NET_AMOUNT, RI_NET_AMOUNT, BID_OFFER_RATE, BID_OFFER_AMOUNT ");
            query.Append(" , to_char(TRANSACTION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') TRANSACTION_DATE,TRANSACTION_TYPE,ALLOCATION_TYPE ");
            query.Append(" ,MONTH_NO from IL_DOC_ALLOC_DTL_BREAKUP_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append("  ");
            query.Append(" and UNIT_PROCESS_DATE is null  ");
            query.Append(" and ").Append(DBSyntax.NVL).Append("(TOTAL_NET_AMOUNT, 0) <> 0  ");
            query.Append(" AND UNIT_POSTING_TAG IS NULL  ");
            query.Append(" and ").Append(DBSyntax.NVL).Append("(NO_OF_UNITS,0)=0 ");
            DataTable dt = DB.ExecuteQuery(query.ToString(), model.GetWhereParams, command);

            foreach (DataRow row in dt.Rows)
            {

                // First() throws InvalidOperationException when the row's fund code is not among
                // model.Funds, or when its transaction type is not in transTypes, and that aborts
                // the whole run.
                IllustrationFundsDataModel fmodel = model.Funds.FindAll(f => f.FundCode == Convert.ToInt32(row["FUND_CODE"].ToString())).First();
                AllocationTransactionTypeDataModel tModel = transTypes.FindAll(f => f.Code == Convert.ToInt32(row["TRANSACTION_TYPE"].ToString())).First();

                AllocationDetailFundBreakupDataModel detailItem = new AllocationDetailFundBreakupDataModel();

                detailItem.AllocationId = Convert.ToInt32(row["ALLOCATION_ID"]);
                detailItem.SubSerialNo = Convert.ToInt32(row["SUB_SERIAL_NO"]);
                detailItem.FundCode = fmodel.FundCode;
                detailItem.FundShare = fmodel.FundShare;
                detailItem.MonthNo = Convert.ToInt32(row["MONTH_NO"].ToString());
                detailItem.TransactionType = Convert.ToInt32(row["TRANSACTION_TYPE"].ToString());
                detailItem.TransactionDate = row["TRANSACTION_DATE"].ToString();
                detailItem.AllocationType = Convert.ToInt32(row["ALLOCATION_TYPE"].ToString());

                // The price depends on the transaction type, the allocation and date fields set
                // above, the offer spread, and whether bid and offer prices are the same. That is
                // why it is computed only after those fields are filled in.
                detailItem.UnitPrice = GetUnitPrice(model, tModel, detailItem, OfferSpread, ProductInfo.IsBidOfferPriceSame, command);
                detailItem.TotalNetAmountNIV = ConversionExtensions.ToDouble(row["TOTAL_NET_AMOUNT"].ToString());
                detailItem.RINetAmount = ConversionExtensions.ToDouble(row["RI_NET_AMOUNT"].ToString());
                detailItem.BidOfferSpreadRate = ConversionExtensions.ToDouble(row["BID_OFFER_RATE"].ToString());
                detailItem.BidOfferSpreadAmount = ConversionExtensions.ToDouble(row["BID_OFFER_AMOUNT"].ToString());

                // With a zero price the row keeps no units and no process date but still goes to
                // UpdateFund. Otherwise units are net amount divided by price, for example 1000 /
                // 12.5 = 80, rounded to DECIMALS_UNIT places.
                if (detailItem.UnitPrice != 0)
                {
                    detailItem.UnitProcessDate = GetSysdate(command);
                    detailItem.NoOfUnits = RoundingExtensions.Round(detailItem.TotalNetAmountNIV / detailItem.UnitPrice, ProjectGlobalValues.DECIMALS_UNIT);
                }

                // IsAlterationTypeCancellation is instance state, so every row in this run is
                // marked as a reversal when the service is handling a cancellation.
                if (IsAlterationTypeCancellation)
                    detailItem.IsReversal = true;

                UpdateFund(model, detailItem, transTypes, command, true);

                // PolicyYear is derived from the first row's month only when it is still zero.
                // Month 13 gives ceil(13 / 12 = 1.083) = 2, and month 12 gives 1. A month of 0
                // leaves it at 0, so the next row tries again.
                if (allocProcessModel.PolicyYear == 0)
                {
                    double dbl = Convert.ToDouble(detailItem.MonthNo) / 12.0;
                    allocProcessModel.PolicyYear = (int)Math.Ceiling(dbl);
                }
            }

            // Accounting runs once, after all rows, with the process model that now carries the
            // derived PolicyYear.
            if (RunProcessWithAcounting)
                CallAccountingProcess(model, allocProcessModel, transTypes, command, false, false);
        }

        /// <summary>
        /// Runs the allocation inside one transaction via TransactionHandler, so an exception
        /// thrown in the body stops the whole allocation and nothing is committed.
        /// </summary>
        public void RunAllocationOnExisting(DocumentHeaderModelILAS model, string CurrentDueDate, bool FromDayEndProcess = false)
        {
            TransactionHandler th = new TransactionHandler();
            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {


                // The unposted-alteration check applies only when the service is driven by the
                // unit simulator. Throwing inside the body ends the transaction before any
                // allocation is done.
                if (FromUnitSimulator)
                {
                    if (DocHeaderUtilityILAS.IsUnPostedAlterationFound(model, command))
                        throw new CustomException("Un-Posted Alteration Exist, Please Delete Alteration First");
                }

                RunAllocationOnExisting(model, CurrentDueDate, FromDayEndProcess, command);
            };

            th.ExecuteTransaction(body);
        }

        /// <summary>
        /// Validates the document, reloads it with no due date, and deletes its allocation data
        /// inside one transaction, so a failure part-way leaves the existing data in place.
        /// </summary>
        public void RefreshAllocationData(DocumentHeaderModelILAS model)
        {
            TransactionHandler th = new TransactionHandler();
            TransactionHandler.TransactionBody body = delegate (OracleCommand command)
            {
                DocHeaderUtilityILAS.ValidateDocInputValues(model);
                model = model.GetDocOnIssueCountOne(command, null);
                DeleteData(model, false, command);
            };

            th.ExecuteTransaction(body);
        }

        public double GetTopUpSuspenseAmount(DocumentHeaderModelILAS model, OracleCommand command)
        {
            double amount = 0.0;
            // NVL around SUM turns an empty match into 0. Rows whose ALLOCATION_TAG is null count
            // as untagged ('N'), so they are included in the total.
            string query = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(sum(TOPUP_AMOUNT),0) from IL_TOPUP_SUSPENSE_T ")
                .Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" and ").Append(DBSyntax.NVL).Append("(ALLOCATION_TAG,'N') = 'N' ").ToString();
            DataTable dt = DB.ExecuteQuery(query, model.GetWhereParams, command);
            if (dt.Rows.Count > 0)
                amount = Convert.ToDouble(dt.Rows[0][0].ToString());
            return amount;
        }

        /// <summary>
        /// Returns the saved header rows for the given allocation. For the reverse button, when
        /// allocation 1 is a regular contribution, it also appends the header of an ad hoc
        /// contribution that HeaderFound reports, so both can be reversed together.
        /// </summary>
        public List<AllocationHeaderDataModel> GetSavedAllocationInfos(DocumentHeaderModelILAS model, int AllocationId, int SubSerialNo, OracleCommand command, bool FromReverseButton = false)
        {
            List<AllocationHeaderDataModel> Infos = GetSavedAllocationInfo(model, AllocationId, SubSerialNo, command);
            AllocationHeaderDataModel info = null;
            if (Infos.Count > 0)
                info = Infos[0];
            if (FromReverseButton && AllocationId == 1 && info != null && info.AllocationType == ALLOCATION_TYPE_REGULAR_CONTRIBUTION)
            {
                AllocationHeaderDataModel headerModel = new AllocationHeaderDataModel();
                headerModel.AllocationType = ALLOCATION_TYPE_ADHOC_CONTRIBUTION;
                int AdhocFoundId = HeaderFound(model, headerModel, command);
                if (AdhocFoundId != 0)
                {
                    // HeaderFound returned a non-zero id, so this indexing expects at least one
                    // saved header for that id and sub serial number; an empty list would throw
                    // here.
                    headerModel = GetSavedAllocationInfo(model, AdhocFoundId, SubSerialNo, command)[0];
                    Infos.Add(headerModel);
                }
            }
            return Infos;
        }



        /// <summary>
        /// True when at least one live partial-surrender row has a non-zero PIA amount. Rows count
        /// as live when REVERSAL_TAG is 'N' or null and SUB_SERIAL_NO_REV is 0 or null.
        /// </summary>
        public bool PartialSurrenderExists(DocumentHeaderModelILAS model, OracleCommand command)
        {
            StringBuilder query = new StringBuilder("select count(*) ");
            query.Append(" from IL_DOC_ALLOCATIONDTL_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" ");
            query.Append(" and ").Append(DBSyntax.NVL).Append("(REVERSAL_TAG,'N')='N' and ").Append(DBSyntax.NVL).Append("(SUB_SERIAL_NO_REV,0)=0 ");
            query.Append(" and (TRANSACTION_TYPE='").Append(TRANSACTION_TYPE_REGULAR_PARTIAL_SURRENDER).Append("')  and ").Append(DBSyntax.NVL).Append("(PIA_AMOUNT,0) <> 0  ");
            DataTable dt = DB.ExecuteQuery(query.ToString(), model.GetWhereParams, command);
            if (dt.Rows.Count > 0 && Convert.ToInt32(dt.Rows[0][0].ToString()) > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Counts live regular-contribution premium rows with a non-zero PIA amount, giving the
        /// number of contributions paid so far.
        /// </summary>
        public int GetPaidContributions(DocumentHeaderModelILAS model, OracleCommand command)
        {
            int count = 0;
            StringBuilder query = new StringBuilder("select count(*) ");
            query.Append(" from IL_DOC_ALLOCATIONDTL_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" ");
            query.Append(" and ").Append(DBSyntax.NVL).Append("(REVERSAL_TAG,'N')='N' and ").Append(DBSyntax.NVL).Append("(SUB_SERIAL_NO_REV,0)=0 and TRANSACTION_TYPE='").Append(TRANSACTION_TYPE_PREMIUM).Append("' and ").Append(DBSyntax.NVL).Append("(PIA_AMOUNT,0) <> 0  ");
            query.Append(" and ALLOCATION_TYPE='").Append(ALLOCATION_TYPE_REGULAR_CONTRIBUTION).Append("' ");
            DataTable dt = DB.ExecuteQuery(query.ToString(), model.GetWhereParams, command);
            if (dt.Rows.Count > 0)
            {
                count = Convert.ToInt32(dt.Rows[0][0].ToString());
            }
            return count;
        }

        /// <summary>
        /// Reads the PIA amount of the most recent live lapse row for the given allocation type, or
        /// 0 when there is none.
        /// </summary>
        public double GetReinstatementAmount(DocumentHeaderModelILAS model, int AllocationType, OracleCommand command)
        {
            double amount = 0.0;
            StringBuilder query = new StringBuilder("select ").Append(DBSyntax.NVL).Append("((PIA_AMOUNT),0) ");
            query.Append(" from IL_DOC_ALLOCATIONDTL_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" ");
            query.Append(" and ").Append(DBSyntax.NVL).Append("(REVERSAL_TAG,'N')='N' ");
            query.Append(" and ").Append(DBSyntax.NVL).Append("(SUB_SERIAL_NO_REV,0)=0 ");
            query.Append(" and TRANSACTION_TYPE='").Append(TRANSACTION_TYPE_LAPSE).Append("'");
            query.Append(" and ALLOCATION_TYPE='").Append(AllocationType).Append("'");
            query.Append(" and ").Append(DBSyntax.NVL).Append("(PIA_AMOUNT,0) <> 0 ");
            query.Append(" order by CREATION_DATE desc fetch next 1 rows only  ");
            DataTable dt = DB.ExecuteQuery(query.ToString(), model.GetWhereParams, command);
            if (dt.Rows.Count > 0)
            {
                amount = Convert.ToDouble(dt.Rows[0][0].ToString());
            }

            // For regular contributions the lapse charges are taken off the absolute lapsed
            // amount, and the sign is dropped again on return. For example, PIA -500 with charges
            // 50 gives 450, while charges of 600 give -100, which is returned as 100.
            if (AllocationType == ALLOCATION_TYPE_REGULAR_CONTRIBUTION)
            {
                double LapseCharges = GetLapseChargesAmount(model, command);
                amount = Math.Abs(amount) - LapseCharges;
            }
            return Math.Abs(amount);
        }


        /// <summary>
        /// Works like GetReinstatementAmount, but on the latest live hold-with-deunitization row
        /// instead of a lapse row, and it takes the lapse charges off in the same way for regular
        /// contributions.
        /// </summary>
        public double GetHoldWithDeunitizationAmount(DocumentHeaderModelILAS model, int AllocationType, OracleCommand command)
        {
            double amount = 0.0;
            StringBuilder query = new StringBuilder("select ").Append(DBSyntax.NVL).Append("((PIA_AMOUNT),0) ");
            query.Append(" from IL_DOC_ALLOCATIONDTL_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" ");
            query.Append(" and ").Append(DBSyntax.NVL).Append("(REVERSAL_TAG,'N')='N' ");
            query.Append(" and ").Append(DBSyntax.NVL).Append("(SUB_SERIAL_NO_REV,0)=0 ");
            query.Append(" and TRANSACTION_TYPE='").Append(TRANSACTION_TYPE_HOLD_WITH_DEUNITIZATION).Append("'");
            query.Append(" and ALLOCATION_TYPE='").Append(AllocationType).Append("'");
            query.Append(" and ").Append(DBSyntax.NVL).Append("(PIA_AMOUNT,0) <> 0 ");
            query.Append(" order by CREATION_DATE desc fetch next 1 rows only  ");
            DataTable dt = DB.ExecuteQuery(query.ToString(), model.GetWhereParams, command);
            if (dt.Rows.Count > 0)
            {
                amount = Convert.ToDouble(dt.Rows[0][0].ToString());
            }

            if (AllocationType == ALLOCATION_TYPE_REGULAR_CONTRIBUTION)
            {
                double LapseCharges = GetLapseChargesAmount(model, command);
                amount = Math.Abs(amount) - LapseCharges;
            }
            return Math.Abs(amount);
        }

        /// <summary>
        /// Returns, as DD_MM_YYYY text, the latest requested date among live premium rows of the
        /// given allocation type. Only rows whose transaction date is on or after the reinstatement
        /// date count.
        /// </summary>
        public string GetLastPaidDateAfterReinstatement(DocumentHeaderModelILAS model, int AllocationType, string ReinstatementDate, OracleCommand command)
        {
            StringBuilder query = new StringBuilder("select to_char(max(REQUESTED_DATE),'").Append(DateFormats.DD_MM_YYYY).Append("') REQUEST_DATE ");
            query.Append(" from IL_DOC_ALLOCATIONDTL_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" ");
            query.Append(" and ").Append(DBSyntax.NVL).Append("(REVERSAL_TAG,'N')='N' ");
            query.Append(" and ").Append(DBSyntax.NVL).Append("(SUB_SERIAL_NO_REV,0)=0 ");
            query.Append(" and TRANSACTION_TYPE='").Append(TRANSACTION_TYPE_PREMIUM).Append("'");
            // Single quotes in the reinstatement date are doubled, so the value stays inside its
            // SQL literal. The date is parsed with the same DD_MM_YYYY format that the select
            // uses.
            query.Append(" and trunc(TRANSACTION_DATE) >= to_date('").Append(ReinstatementDate?.Replace("'", "''")).Append("','").Append(DateFormats.DD_MM_YYYY).Append("') ");
            query.Append(" and ALLOCATION_TYPE='").Append(AllocationType).Append("'");
            query.Append(" and ").Append(DBSyntax.NVL).Append("(PIA_AMOUNT,0) <> 0 ");
            DataTable dt = DB.ExecuteQuery(query.ToString(), model.GetWhereParams, command);
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0]["REQUEST_DATE"].ToString();
            }
            else
                return null;
        }

        /// <summary>
        /// Returns the signed PIA amount of the latest live lapse row, without taking off charges
        /// or applying Math.Abs, unlike GetReinstatementAmount.
        /// </summary>
        public double GetLapsedAmount(DocumentHeaderModelILAS model, int AllocationType, OracleCommand command)
        {
            double amount = 0.0;
            StringBuilder query = new StringBuilder("select ").Append(DBSyntax.NVL).Append("((PIA_AMOUNT),0) ");
            query.Append(" from IL_DOC_ALLOCATIONDTL_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" ");
            query.Append(" and ").Append(DBSyntax.NVL).Append("(REVERSAL_TAG,'N')='N' and ").Append(DBSyntax.NVL).Append("(SUB_SERIAL_NO_REV,0)=0  ");
            query.Append(" and ALLOCATION_TYPE='").Append(AllocationType).Append("'");
            query.Append(" and TRANSACTION_TYPE='").Append(TRANSACTION_TYPE_LAPSE).Append("'");
            query.Append(" and ").Append(DBSyntax.NVL).Append("(PIA_AMOUNT,0) <> 0 order by CREATION_DATE desc fetch next 1 rows only  ");
            DataTable dt = DB.ExecuteQuery(query.ToString(), model.GetWhereParams, command);
            if (dt.Rows.Count > 0)
            {
                amount = Convert.ToDouble(dt.Rows[0][0].ToString());
            }
            return amount;
        }

        /// <summary>
        /// Reads CHARGE_AMOUNT from the first returned lapse-charge row of the document, or 0 when
        /// there is none. Reversal tags are not checked here.
        /// </summary>
        public double GetLapseChargesAmount(DocumentHeaderModelILAS model, OracleCommand command)
        {
            double amount = 0.0;
            StringBuilder query = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(CHARGE_AMOUNT, 0) ");
            query.Append(" from IL_DOC_ALLOC_DTL_CHARGES_NEW_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append(" ");
            query.Append(" and TRANSACTION_TYPE='").Append(TRANSACTION_TYPE_OTHER_CHARGES_LAPSE).Append("'   ");
            DataTable dt = DB.ExecuteQuery(query.ToString(), model.GetWhereParams, command);
            if (dt.Rows.Count > 0)
            {
                amount = Convert.ToDouble(dt.Rows[0][0].ToString());
            }
            return amount;
        }
    }
}
