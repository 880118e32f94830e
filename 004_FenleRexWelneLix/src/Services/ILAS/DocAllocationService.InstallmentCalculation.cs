/*
 * Keeps a document's installment schedule in step with its riders and financial alterations, and
 * adds up fund cash values. UpdateInstallmentRiderBreakup rebuilds one installment's rider rows
 * and then its rider and total contribution columns. UpdateInstallmentsOnFinancialChange reads the
 * installments, picks base contribution and sum covered by alteration type, and indexes them for
 * each open installment. The query helpers read IL_DOC_INSTALLMENTS_ALLOC_T, filtered by the
 * document's where parameters. The cash value methods build an AllocationProcessDataModel and fold
 * the per-fund results of GetCashValueInternal, with every database call sharing the caller's
 * OracleCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using FenleRex.BelvaVia.Utils;
using System.Text;
using System.Data;
using FenleRex.WelneLix.Models.GLAS;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocAllocationService
    {
        #region For Schedule of Rider
        /// <summary>
        /// Rebuilds the rider breakup of one installment from the riders in force on its due date,
        /// then stores the rider sum and the new total on the installment row in
        /// IL_DOC_INSTALLMENTS_T.
        /// </summary>
        public void UpdateInstallmentRiderBreakup(DocumentHeaderModelILAS model, DocInstallmentDataModel installment, OracleCommand command)
        {
            // Only the main plan's loading is added here, because the total at the end adds
            // BASIC_CONTRIBUTION_MODAL on its own.
            double RiderContrib = 0;

            // The installment's old rider rows are deleted first, so a rerun for the same
            // installment does not leave duplicate rows.
            StringBuilder sql = new StringBuilder("delete from IL_DOC_INST_RIDERS_T ");
            sql.Append(DB.GetWhereFromParam(model.GetWhereParams));
            sql.Append(" and INSTALLMENT_NO=" + installment.SERIAL_NO + " ");
            DB.ExecuteDML(sql.ToString(), model.GetWhereParams, command);


            List<IllustrationRiderDataModel> RidersInstallmentWise = new List<IllustrationRiderDataModel>();

            // Both lookups are given the installment's due date, so only riders effective on that
            // date are listed.
            if (model.IsAlteration)
                RidersInstallmentWise = GetRidersEffectiveFromAlteration(model, installment.DUE_DATE, command, true);
            else
                RidersInstallmentWise = GetRidersEffectiveFrom(model, installment.DUE_DATE, command, true);

            foreach (IllustrationRiderDataModel rider in RidersInstallmentWise)
            {
                // A rider with no expiry date is always kept. One that expires before the due date
                // is skipped, and one that expires on the due date itself is still kept.
                if (!string.IsNullOrEmpty(rider.ExpiryDate))
                {
                    if (rider.ExpiryDate.ToDateTime("dd/MM/yyyy") < installment.DUE_DATE.ToDateTime("dd/MM/yyyy"))
                    {
                        continue;
                    }
                }
                // The document's where parameters double as the key columns of the new row, and
                // the installment and rider fields are added to them.
                List<OracleParameter> InwhereParamList = model.GetWhereParams.ToList();
                InwhereParamList.Add(new OracleParameter("INSTALLMENT_NO", installment.SERIAL_NO));
                InwhereParamList.Add(new OracleParameter("BENEFIT_CODE", rider.RiderCode));
                InwhereParamList.Add(new OracleParameter("BASIC_CONTRIBUTION_MODAL", rider.RiderContributionModal));
                InwhereParamList.Add(new OracleParameter("LOADING_CONTRIBUTION_MODAL", rider.LoadingContributionModal));
                InwhereParamList.Add(new OracleParameter("TOTAL_CONTRIBUTION_MODAL", rider.TotalContributionModal));
                InwhereParamList.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                InwhereParamList.Add(new OracleParameter("CREATION_DATE", GetSysdateObject(command)));
                DB.InsertRecord("IL_DOC_INST_RIDERS_T", InwhereParamList.ToArray(), command);

                // For example, a main plan loading of 20 and one rider with a total of 50 give
                // RiderContrib = 70.
                if (rider.IsMainPlan)
                    RiderContrib += rider.LoadingContributionModal;
                else
                    RiderContrib += rider.TotalContributionModal;
            }

            // The update below targets only this installment's row, keyed by the document
            // parameters plus INSTALLMENT_NO.
            List<OracleParameter> whereParamList = model.GetWhereParams.ToList();
            whereParamList.Add(new OracleParameter("INSTALLMENT_NO", installment.SERIAL_NO));

            List<OracleParameter> UpdateparamList = new List<OracleParameter>();

            UpdateparamList.Add(new OracleParameter("RIDER_CONTRIBUTION_MODAL", RiderContrib));

            DB.UpdateRecord("IL_DOC_INSTALLMENTS_T", UpdateparamList.ToArray(), whereParamList.ToArray(), command);


            // This must run after the rider update above so that it reads the new
            // RIDER_CONTRIBUTION_MODAL. NVL counts a null part as 0, so basic 100 and rider 70
            // give a total of 170.
            sql = new StringBuilder(" update IL_DOC_INSTALLMENTS_T set TOTAL_CONTRIBUTION_MODAL = " + DBSyntax.NVL + "(BASIC_CONTRIBUTION_MODAL,0)+" + DBSyntax.NVL + "(RIDER_CONTRIBUTION_MODAL,0) ");
            sql.Append(DB.GetWhereFromParam(model.GetWhereParams));
            sql.Append(" and INSTALLMENT_NO=" + installment.SERIAL_NO + " ");
            DB.ExecuteDML(sql.ToString(), model.GetWhereParams, command);
        }
        #endregion

        #region Update Charges Rider financial values

        /// <summary>
        /// Recomputes gross contribution, rider contribution, total and sum covered for every
        /// installment that is not posted, not waived and due on or after the alteration date, and
        /// writes each one back through UpdateInstallmentRow.
        /// </summary>
        public void UpdateInstallmentsOnFinancialChange(DocumentHeaderModelILAS model, OracleCommand command, string AlterationEffectiveDate)
        {
            // True when indexation is being switched on (the old rate is zero and the new one is
            // not). Then even installments in the alteration year get an indexed contribution.
            bool IsAlternationTypeMonthaversaryAmounts = ((model.ContributionIndexation != 0) && (model.ContributionIndexationOld == 0));

            // Installments are read through the document returned by GetDocOnIssueCountOne, while
            // the values and the writes below use model.
            DocumentHeaderModelILAS modelInCom = model.GetDocOnIssueCountOne(command);

            // With no cut-off date and AllInstallments set, this returns every unwaived row,
            // whatever its due date.
            List<DocInstallmentDataModel> Installments = GetDueInstallments(modelInCom, null, command, false, true);

            //All Installments With Posted Flag...

            List<DocInstallmentDataModel> AllInstallments = DocHeaderUtilityILAS.GetInstallments(modelInCom, command, false);

            // Maxi is the highest posted serial, or for an alteration the serial of the
            // installment due on the alteration date. It is used below only for indexation
            // alterations.
            int Maxi = GetPaidInstallmentsMaxSerialNo(model, AllInstallments, model.IsAlteration, model.AlterationDate);

            // When no rate is set, the illustration's rate is used. An indexation decrease keeps a
            // zero rate.
            if (model.ContributionIndexation == 0 && !model.IsAlterationTypeIndexationDecrease)
                model.ContributionIndexation = model.GetIllustration().ContributionIndexation;

            // These defaults are the new values, and they stand unless an alteration branch below
            // overrides them.
            double SumCovered = model.SumCoveredModal;
            double BasicContribution = model.BasicContributionModal;

            // For an indexation change the base comes from installment Maxi - 1. For example, Maxi
            // 8 reads installment 7. If that row is missing or its basic amount is null, both base
            // values become 0.
            if (model.IsAlterationTypeIndexationIncrease || model.IsAlterationTypeIndexationDecrease)
            {
                //Get last Posted Installments amout (somacontribution will be considered as what amount has been paid till that date..)...

                var data = GetPaidInstallmentsAmountTillInstallmentNo(modelInCom, Maxi - 1, command);
                BasicContribution = data.Item1;
                SumCovered = data.Item2;

            }
            else if (model.IsAlterationTypeFaceValueIncrease || model.IsAlterationTypeFaceValueDecrease)
            {
                // A face value change keeps the old contribution but uses the new sum covered.
                BasicContribution = model.BasicContributionModalOld;
            }
            else if (model.IsAlterationTypeContributionIncrease || model.IsAlterationTypeContributionDecrease)
            {
                // A contribution change keeps the old sum covered but uses the new contribution.
                SumCovered = model.SumCoveredModalOld;
            }

            // Waived rows are already left out by GetDueInstallments. The check here also skips
            // posted rows and rows due before the alteration date.
            foreach (var installment in Installments)
            {
                //Posting Done/Waived or any potential alteration we should not change..
                if (installment.IsPosted || installment.IsWaived || installment.DUE_DATE.ToDateTime("dd/MM/yyyy").Value < model.AlterationDate.ToDateTime("dd/MM/yyyy").Value)
                {
                    continue;
                }
                // The two years decide whether the base amount is used as it is or indexed.
                installment.INSTALLMENT_YEAR = GetInstallmentYear(installment.DUE_DATE, model.CommDate, command);
                installment.ALTERATION_YEAR = GetAlterationYear(model.EndorsementNo.ToInt32(), model.CommDate, model.AlterationDate, command);


                // Within the alteration year the base is kept, unless indexation was just switched
                // on. Otherwise the indexed amount is rounded up to a whole unit, so 1000.2
                // becomes 1001.
                if (installment.INSTALLMENT_YEAR == installment.ALTERATION_YEAR && !IsAlternationTypeMonthaversaryAmounts)
                    installment.GROSS_CONTRIBUTION = BasicContribution;
                else
                    installment.GROSS_CONTRIBUTION = Math.Ceiling(GetIndexedAmount(model, model.ContributionIndexation, BasicContribution, installment));


                // Riders count only if they are effective on this due date. The main plan and
                // rider loadings are added on top of them.
                installment.RIDER_CONTRIBUTION_MODAL = model.TotalRiderContributionModal(installment.DUE_DATE) + model.TotalMainPlanLoadingContributionModal + model.TotalRidersLoadingContributionModal;
                installment.TOTAL_CONTRIBUTION_MODAL = installment.RIDER_CONTRIBUTION_MODAL + installment.GROSS_CONTRIBUTION;


                // Sum covered has no switched-on-indexation exception. It is indexed only outside
                // the alteration year and is rounded to DECIMALS_INSTALLMENTS, not ceilinged.
                if (installment.INSTALLMENT_YEAR == installment.ALTERATION_YEAR)
                    installment.SUM_COVERED = SumCovered;
                else
                    installment.SUM_COVERED = RoundingExtensions.Round(GetIndexedAmount(model, model.SumCoveredIndexation, SumCovered, installment), ProjectGlobalValues.DECIMALS_INSTALLMENTS);

                UpdateInstallmentRow(model, installment, command);
            }

        }
        #endregion

        #region Installments Calculation
        /// <summary>
        /// Reads unwaived installment rows in one of three modes. By default it returns rows due on
        /// or before today; with AllInstallments it applies no date limit; with UpToDate or
        /// FromReinstatement it rebuilds the query to cut off at UpToDate and ignores
        /// AllInstallments.
        /// </summary>
        public List<DocInstallmentDataModel> GetDueInstallments(DocumentHeaderModelILAS model, string UpToDate, OracleCommand command, bool FromReinstatement = false, bool AllInstallments = false)
        {
            List<DocInstallmentDataModel> list = new List<DocInstallmentDataModel>();
            List<OracleParameter> queryParams = model.GetWhereParams.ToList();
            StringBuilder sql = new StringBuilder("select ");
            sql.Append(" nvl(TOTAL_CONTRIBUTION_MODAL,0) TOTAL_CONTRIBUTION_MODAL");
            sql.Append(" ,INSTALLMENT_NO,WAIVED_TAG ");
            sql.Append(" ,to_char(DUE_DATE,'" + DateFormats.DD_MM_YYYY + "') DUE_DATE_FORMATTED");
            sql.Append(" , " + DBSyntax.NVL + "(BASIC_CONTRIBUTION_MODAL,0) BASIC_CONTRIBUTION_MODAL");
            sql.Append(" , " + DBSyntax.NVL + "(RIDER_CONTRIBUTION_MODAL,0) RIDER_CONTRIBUTION_MODAL");
            sql.Append(" ," + DBSyntax.NVL + "(SUM_COVERED,0) SUM_COVERED");
            sql.Append(" ," + DBSyntax.NVL + "(POSTING_TAG,'N') POSTING_TAG ");
            sql.Append(" from IL_DOC_INSTALLMENTS_ALLOC_T ");
            sql.Append(DB.GetWhereFromParam(model.GetWhereParams));
            // trunc on both sides compares calendar days only, so an installment due today is
            // included.
            if (!AllInstallments)
                sql.Append(" and trunc(DUE_DATE) <= trunc(" + DBSyntax.GetSysdateSyntax() + ") ");

            // When FromReinstatement is set and UpToDate is empty, null is bound, and a comparison
            // with null matches no row.
            if (!string.IsNullOrEmpty(UpToDate) || FromReinstatement)
            {
                sql = new StringBuilder("select ");
                sql.Append(" nvl(TOTAL_CONTRIBUTION_MODAL,0) TOTAL_CONTRIBUTION_MODAL");
                sql.Append(" ,INSTALLMENT_NO,WAIVED_TAG ");
                sql.Append(" ,to_char(DUE_DATE,'" + DateFormats.DD_MM_YYYY + "') DUE_DATE_FORMATTED");
                sql.Append(" , " + DBSyntax.NVL + "(BASIC_CONTRIBUTION_MODAL,0) BASIC_CONTRIBUTION_MODAL");
                sql.Append(" , " + DBSyntax.NVL + "(RIDER_CONTRIBUTION_MODAL,0) RIDER_CONTRIBUTION_MODAL");
                sql.Append(" ," + DBSyntax.NVL + "(SUM_COVERED,0) SUM_COVERED");
                sql.Append(" ," + DBSyntax.NVL + "(POSTING_TAG,'N') POSTING_TAG ");
                sql.Append(" from IL_DOC_INSTALLMENTS_ALLOC_T ");
                sql.Append(DB.GetWhereFromParam(model.GetWhereParams));
                sql.Append("  and trunc(DUE_DATE) <= to_date(:UP_TO_DATE,'" + DateFormats.DD_MM_YYYY + "') ");
                queryParams.Add(new OracleParameter("UP_TO_DATE", string.IsNullOrEmpty(UpToDate) ? (object)DBNull.Value : UpToDate));
            }
            // This filter is appended after both query forms, so waived rows are left out in every
            // mode.
            sql.Append(" and " + DBSyntax.NVL + "(WAIVED_TAG,'N')='N' ");
            DataTable dt = DB.ExecuteQuery(sql.ToString(), queryParams.ToArray(), command);

            foreach (DataRow row in dt.Rows)
            {
                DocInstallmentDataModel datamodel = new DocInstallmentDataModel();
                // NVL in the query turns null amounts into 0 and a null POSTING_TAG into 'N', so
                // these conversions see numbers. BASIC_CONTRIBUTION_MODAL is loaded into
                // GROSS_CONTRIBUTION.
                datamodel.DUE_DATE = row["DUE_DATE_FORMATTED"].ToString();
                datamodel.SERIAL_NO = Convert.ToInt32(row["INSTALLMENT_NO"].ToString());
                datamodel.GROSS_CONTRIBUTION = Convert.ToDouble(row["BASIC_CONTRIBUTION_MODAL"].ToString());
                datamodel.TOTAL_CONTRIBUTION_MODAL = Convert.ToDouble(row["TOTAL_CONTRIBUTION_MODAL"].ToString());
                datamodel.RIDER_CONTRIBUTION_MODAL = Convert.ToDouble(row["RIDER_CONTRIBUTION_MODAL"].ToString());
                datamodel.SUM_COVERED = Convert.ToDouble(row["SUM_COVERED"].ToString());
                datamodel.POSTING_TAG = row["POSTING_TAG"].ToString();
                datamodel.WAIVED_TAG = row["WAIVED_TAG"].ToString();
                list.Add(datamodel);
            }
            return list;
        }

        /// <summary>
        /// Returns the highest serial of a posted, unwaived installment, or 0 if there is none. For
        /// an alteration it returns instead the serial of the installment due on the alteration
        /// date, whether or not it is posted. For example, posted serials 1 to 5 and an alteration
        /// on installment 8's due date give 8.
        /// </summary>
        public int GetPaidInstallmentsMaxSerialNo(DocumentHeaderModelILAS model, List<DocInstallmentDataModel> AllInstallments, bool IsAlteration, string EffectiveDate)
        {
            int Maxi = 0;
            // Max is only taken when a posted, unwaived row exists, so Max never sees an empty
            // sequence.
            if (AllInstallments.Exists(i => i.IsPosted && !i.IsWaived))
                Maxi = AllInstallments.Where(i => i.IsPosted && !i.IsWaived).Select(i => i.SERIAL_NO).Max();

            // First expects an installment whose due date falls exactly on the alteration date.
            // Dates are compared on the day only.
            if (IsAlteration) // effected
                Maxi = AllInstallments.Where(i => i.DUE_DATE.ToDateTime("dd/MM/yyyy").Value.Date == model.AlterationDate.ToDateTime("dd/MM/yyyy").Value.Date).Select(i => i.SERIAL_NO).First(); // include installment also

            return Maxi;
        }

        /// <summary>
        /// Returns the basic contribution and sum covered stored for one installment number, or (0,
        /// 0) when there is no such row or its basic contribution is null.
        /// </summary>
        public (double PaidBasicContributionModal, double PaidSumCoveredModal) GetPaidInstallmentsAmountTillInstallmentNo(DocumentHeaderModelILAS model, int InstallmentNo, OracleCommand command)
        {
            List<DocInstallmentDataModel> list = new List<DocInstallmentDataModel>();
            StringBuilder sql = new StringBuilder(" select  ");
            sql.Append(" BASIC_CONTRIBUTION_MODAL,SUM_COVERED  ");
            sql.Append(" from IL_DOC_INSTALLMENTS_ALLOC_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append("  ");
            sql.Append(" and INSTALLMENT_NO=" + InstallmentNo + " ");
            DataTable dt = DB.ExecuteQuery(sql.ToString(), model.GetWhereParams, command);
            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                // Only the first column decides the null case. These columns are not wrapped in
                // NVL.
                if (row[0] != DBNull.Value)
                    return new ValueTuple<double, double>(row[0].ToString().ToDouble(), row[1].ToString().ToDouble());
            }
            return new ValueTuple<double, double>(0, 0);
        }

        /// <summary>
        /// Returns the latest due date among posted, unwaived installments. For an alteration, only
        /// installments due strictly before the alteration date count. Returns null when none
        /// match.
        /// </summary>
        public DateTime? GetLastPaidInstallmentDueDate(DocumentHeaderModelILAS model, OracleCommand command, bool IsAlteration = false, string AlterationDate = null)
        {
            DateTime? MaxDate = null;
            List<OracleParameter> queryParams = model.GetWhereParams.ToList();
            StringBuilder sql = new StringBuilder(" select  ");
            sql.Append(" to_char(max(DUE_DATE),'" + DateFormats.DD_MM_YYYY + "')  ");
            sql.Append(" from IL_DOC_INSTALLMENTS_ALLOC_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append("  ");
            sql.Append(" and " + DBSyntax.NVL + "(POSTING_TAG,'N')='Y' ");
            sql.Append(" and " + DBSyntax.NVL + "(WAIVED_TAG,'N')='N' ");
            if (IsAlteration)
            {
                sql.Append(" and trunc(DUE_DATE) < to_date(:ALTERATION_DATE,'" + DateFormats.DD_MM_YYYY + "')");
                queryParams.Add(new OracleParameter("ALTERATION_DATE", string.IsNullOrEmpty(AlterationDate) ? (object)DBNull.Value : AlterationDate));
            }
            DataTable dt = DB.ExecuteQuery(sql.ToString(), queryParams.ToArray(), command);
            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                // An aggregate over no rows still returns one row whose value is null, so this
                // check, not the row count, is what yields null.
                if (row[0] != DBNull.Value)
                    MaxDate = row[0].ToString().ToDateTime("dd/MM/yyyy").Value;
            }

            return MaxDate;
        }

        /// <summary>
        /// Returns the earliest due date among unposted, unwaived installments (min, not max),
        /// limited to dates before the alteration date for an alteration. Returns null when nothing
        /// is outstanding.
        /// </summary>
        public DateTime? GetLastDueInstallmentDueDate(DocumentHeaderModelILAS model, OracleCommand command, bool IsAlteration = false, string AlterationDate = null)
        {
            DateTime? MinDate = null;
            List<OracleParameter> queryParams = model.GetWhereParams.ToList();
            StringBuilder sql = new StringBuilder(" select  ");
            sql.Append(" to_char(min(DUE_DATE),'" + DateFormats.DD_MM_YYYY + "')  ");
            sql.Append(" from IL_DOC_INSTALLMENTS_ALLOC_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append("  ");
            sql.Append(" and " + DBSyntax.NVL + "(POSTING_TAG,'N')='N' ");
            sql.Append(" and " + DBSyntax.NVL + "(WAIVED_TAG,'N')='N' ");
            if (IsAlteration)
            {
                sql.Append(" and trunc(DUE_DATE) < to_date(:ALTERATION_DATE,'" + DateFormats.DD_MM_YYYY + "')");
                queryParams.Add(new OracleParameter("ALTERATION_DATE", string.IsNullOrEmpty(AlterationDate) ? (object)DBNull.Value : AlterationDate));
            }
            DataTable dt = DB.ExecuteQuery(sql.ToString(), queryParams.ToArray(), command);
            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                if (row[0] != DBNull.Value)
                    MinDate = row[0].ToString().ToDateTime("dd/MM/yyyy").Value;
            }

            return MinDate;
        }

        /// <summary>
        /// Returns the highest-numbered posted installment, with only serial, due date, basic
        /// contribution and sum covered filled. Waived rows are not excluded here. Returns null
        /// when nothing is posted.
        /// </summary>
        public DocInstallmentDataModel GetLastInstallment(DocumentHeaderModelILAS model, OracleCommand command)
        {
            StringBuilder sql = new StringBuilder("select  ");
            sql.Append(" INSTALLMENT_NO ");
            sql.Append(" ,to_char(DUE_DATE,'" + DateFormats.DD_MM_YYYY + "') DUE_DATE_FORMATTED ");
            sql.Append(" , " + DBSyntax.NVL + "(BASIC_CONTRIBUTION_MODAL,0) BASIC_CONTRIBUTION_MODAL ");
            sql.Append(" ," + DBSyntax.NVL + "(SUM_COVERED,0) SUM_COVERED  ");
            sql.Append(" from IL_DOC_INSTALLMENTS_ALLOC_T ").Append(DB.GetWhereFromParam(model.GetWhereParams)).Append("  ");
            sql.Append(" and " + DBSyntax.NVL + "(POSTING_TAG,'N')='Y'  ");
            sql.Append(" order by INSTALLMENT_NO desc ");
            DataTable dt = DB.ExecuteQuery(sql.ToString(), model.GetWhereParams, command);
            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                DocInstallmentDataModel datamodel = new DocInstallmentDataModel();
                datamodel.DUE_DATE = row["DUE_DATE_FORMATTED"].ToString();
                datamodel.SERIAL_NO = Convert.ToInt32(row["INSTALLMENT_NO"].ToString());
                datamodel.GROSS_CONTRIBUTION = Convert.ToDouble(row["BASIC_CONTRIBUTION_MODAL"].ToString());
                datamodel.SUM_COVERED = Convert.ToDouble(row["SUM_COVERED"].ToString());
                return datamodel;
            }
            else
                return null;
        }
        #endregion

        #region ILAS Cash Value Calc
        /// <summary>
        /// Derives a fund's unit price from its stored price. The transaction type then picks the
        /// offer or the bid side.
        /// </summary>
        private double GetUnitPrice(DocumentHeaderModelILAS model, AllocationTransactionTypeDataModel TransType, AllocationDetailFundBreakupDataModel fund, double OfferSpread, bool IsBidOfferPriceSame, OracleCommand command)
        {
            FundBidPriceDataModel FundBidPrice = GetFundOfferPrice(model.OrgId, fund, command, true);


            // When bid and offer are treated as one price, both sides take the stored price and
            // OfferSpread is not used.
            if (IsBidOfferPriceSame)
            {
                FundBidPrice.BidPrice = FundBidPrice.Price;
                FundBidPrice.OfferPrice = FundBidPrice.Price;
            }
            else
            {
                // For price type "O" the bid is derived as Price * OfferSpread; otherwise the
                // offer is derived as Price / OfferSpread. With a price of 2.00 and a spread of
                // 0.95, the first case gives a bid of 1.90, and a bid-type 1.90 gives an offer of
                // 2.00. The other side keeps what GetFundOfferPrice returned.
                if (FundBidPrice.PriceType == "O")
                {
                    FundBidPrice.BidPrice = RoundingExtensions.Round(FundBidPrice.Price * OfferSpread, ProjectGlobalValues.DECIMALS_NIV);
                }
                else
                {
                    FundBidPrice.OfferPrice = RoundingExtensions.Round(FundBidPrice.Price / OfferSpread, ProjectGlobalValues.DECIMALS_NIV);
                }
            }

            if (TransType.IsCalculationOnOfferPrice)
                return FundBidPrice.OfferPrice;
            else
                return FundBidPrice.BidPrice;
        }

        /// <summary>
        /// Returns the cash value entry for one fund, computed with installment 0. If FundCode is
        /// absent from the results, it returns an empty CashValueDataModel. TransactionDate is set
        /// only when non-empty, so otherwise the model's default stays.
        /// </summary>
        public CashValueDataModel GetTotalCashValueForFund(DocumentHeaderModelILAS model, double OfferSpread, int FundCode, OracleCommand command, int AllocationType = 0, string TransactionDate = null, string ISDocumentNo = "false")
        {
            AllocationProcessDataModel ProcessModel = new AllocationProcessDataModel();
            CashValueDataModel FundCashValue = new CashValueDataModel();
            ProcessModel.OfferSpread = OfferSpread;
            ProcessModel.TransTypes = GetAllocationTransactionTypes(model.OrgId, command);
            if (!string.IsNullOrEmpty(TransactionDate))
                ProcessModel.TransactionDate = TransactionDate;
            Dictionary<int, CashValueDataModel> CashValue1 = GetCashValueInternal(model, ProcessModel, 0, AllocationType, command);
            // At most one key can equal FundCode, so this loop takes that single entry if it
            // exists.
            foreach (int key in CashValue1.Keys)
            {
                if (key == FundCode)
                {
                    FundCashValue = CashValue1[key];
                }
            }
            return FundCashValue;
        }
        /// <summary>
        /// Sums cash value and units over all funds for installment 0. The sum goes into
        /// GrandTotalCashValue, not TotalCashValue, and an empty result gives zeros.
        /// </summary>
        public CashValueDataModel GetTotalCashValue(DocumentHeaderModelILAS model, double OfferSpread, OracleCommand command, int AllocationType = 0, string TransactionDate = null)
        {
            AllocationProcessDataModel ProcessModel = new AllocationProcessDataModel();
            ProcessModel.OfferSpread = OfferSpread;
            ProcessModel.TransTypes = GetAllocationTransactionTypes(model.OrgId, command);
            ProcessModel.TransactionDate = TransactionDate;
            Dictionary<int, CashValueDataModel> CashValue1 = GetCashValueInternal(model, ProcessModel, 0, AllocationType, command);
            double TotalCashValue = 0;
            double TotalUnit = 0;
            foreach (int key in CashValue1.Keys)
            {
                CashValueDataModel CashValue = CashValue1[key];
                TotalCashValue += CashValue.TotalCashValue;
                TotalUnit += CashValue.TotalNoOfUnits;
            }
            CashValueDataModel cv = new CashValueDataModel();
            cv.TotalNoOfUnits = TotalUnit;
            cv.GrandTotalCashValue = TotalCashValue;
            return cv;
        }

        /// <summary>
        /// Adds up TotalCashValue over every fund for the given installment and month, and returns
        /// 0 when no fund is returned.
        /// </summary>
        public double GetCashValue(DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel, int InstallmentNo, int AllocationType, int MonthNo, OracleCommand command, bool PreviousCashValue = false)
        {
            Dictionary<int, CashValueDataModel> CashValue1 = GetCashValueInternal(model, ProcessModel, InstallmentNo, AllocationType, MonthNo, command, PreviousCashValue);

            double TotalCashValue = 0;
            foreach (int key in CashValue1.Keys)
            {
                CashValueDataModel CashValue = CashValue1[key];
                TotalCashValue += CashValue.TotalCashValue;
            }
            return TotalCashValue;
        }

        /// <summary>
        /// Delegates with month number 0, keeping the other arguments as given.
        /// </summary>
        public Dictionary<int, CashValueDataModel> GetCashValueInternal(DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel, int InstallmentNo, int AllocationType, OracleCommand command, bool PreviousCashValue = false)
        {
            return GetCashValueInternal(model, ProcessModel, InstallmentNo, AllocationType, 0, command, PreviousCashValue);
        }
        #endregion
    }
}
