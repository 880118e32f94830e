/*
 * Scores a saved suitability questionnaire, totals sums-at-risk and annualized contributions over
 * a customer's documents, rewrites rider, loading, header and installment amounts with SQL built
 * as strings, checks that key fields are set, and reads alteration-type flags. The write path is
 * chained: UpdateTotalContributionOnHeader first runs UpdateRiders, which reloads the riders and
 * for each calls UpdateRider and then UpdateRiderTotals, so the header sum reads the rider rows
 * just written. Derived rider columns are computed only by UpdateRiderTotals, so anything that
 * changes base or loading amounts must be followed by it. Every query and DML statement is handed
 * the caller's OracleCommand.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using Oracle.ManagedDataAccess.Types;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.RiskManagement;
using FenleRex.WelneLix.Services.RiskManagement;
using FenleRex.WelneLix.Models.GLAS;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocHeaderUtilityILAS
    {
        /// <summary>
        /// Adds up the scores of the saved answers. The saved answers come from the document's
        /// checklist key, and the scoring definitions come from SUITE_ANALYSIS for the main and sub
        /// product. For each saved answer it finds its question's value set, then adds VALUE_SCORE
        /// from every Answer row in that set whose code equals the answer or whose inclusive range
        /// holds it. With no saved rows it returns 0.
        /// </summary>
        public static int GetTotalScore(DocumentHeaderModelILAS DocObj, OracleCommand command = null)
        {
            QuestionnaireService ser = new QuestionnaireService();
            ChecklistDataModel checklist = new ChecklistDataModel();
            checklist.OrgId = DocObj.OrgId;
            checklist.ChecklistKey = GetChecklistKeyForSuitabilityAnalysisQuestionnaire(DocObj);
            // Saved answers are read with the caller's command; the GetCheckList call below is not
            // given it.
            DataTable dtQuestions = ser.GetSavedChecklist(checklist, command);

            DataSet ds = ser.GetCheckList("SUITE_ANALYSIS", DocObj.MainProductCode.ToString(), DocObj.SubProductCode.ToString(), "true", null);

            int analysisScore = 0;
            foreach (DataRow dr in dtQuestions.Rows)
            {
                string questionId = dr["QUESTION_ID"].ToString();
                string savedAnswer = dr["ANSWER"].ToString();
                // If the question is missing from the Question table, the value set stays empty,
                // so only Answer rows with an empty VALUESET_ID can match; if it appears more than
                // once, the last row wins.
                string valueSetId = "";
                foreach (DataRow dr3 in ds.Tables["Question"].Rows)
                {
                    if (dr3["QUESTION_ID"].ToString() == questionId)
                        valueSetId = dr3["VALUESET_ID"].ToString();
                }
                foreach (DataRow dr2 in ds.Tables["Answer"].Rows)
                {
                    string valueCode = dr2["VALUE_CODE"].ToString();
                    string valueFrom = dr2["VALUE_FROM"].ToString();
                    string valueTo = dr2["VALUE_TO"].ToString();
                    // Ranges may overlap and every match adds. A saved "35" against rows 18–40
                    // scoring 3 and 30–60 scoring 5 adds 8. A code match and a range match on the
                    // same row still add only once.
                    if (dr2["VALUESET_ID"].ToString() == valueSetId && (valueCode == savedAnswer || (
                        ConversionExtensions.IsValidStringNumber(savedAnswer)
                        && ConversionExtensions.IsValidStringNumber(valueFrom)
                        && ConversionExtensions.IsValidStringNumber(valueTo)
                        && (ConversionExtensions.ToInt32(savedAnswer) >= ConversionExtensions.ToInt32(valueFrom) && ConversionExtensions.ToInt32(savedAnswer) <= ConversionExtensions.ToInt32(valueTo)))))
                        analysisScore += ConversionExtensions.ToInt32(dr2["VALUE_SCORE"].ToString());
                }
            }

            return analysisScore;
        }

        /// <summary>
        /// Sums GetDocTSAR over the documents that pass IsValidForTSAR. Each one is scored through
        /// a copy that carries the original's riders, an IssueCount of "1" and the refreshed policy
        /// term. The refresh writes PolicyTerm onto the caller's own objects as well.
        /// </summary>
        public static double GetTotalTSAR(List<DocumentHeaderModelILAS> ExistingRecords, OracleCommand command)
        {
            double Tsar = 0;
            foreach (DocumentHeaderModelILAS doc in ExistingRecords)
            {
                DocumentHeaderModelILAS docCopy = GetDocCopy(doc);
                docCopy.Riders = doc.Riders;
                docCopy.IssueCount = "1";
                if (IsValidForTSAR(doc))
                {
                    try
                    {
                        IllustrationHeaderDataModel ill = doc.GetIllustration(command);
                        doc.PolicyTerm = ill.PolicyTerm;
                    }
                    catch (Exception) { }

                    docCopy.PolicyTerm = doc.PolicyTerm;
                    Tsar = Tsar + GetDocTSAR(docCopy);
                }
            }
            return Tsar;
        }

        /// <summary>
        /// Loads the customer's documents with GetCustomerDocuments (flag false) and totals them
        /// with the list overload below.
        /// </summary>
        public static double GetTotalAnnualPremium(DocumentHeaderModelILAS DocObj, OracleCommand command)
        {
            List<DocumentHeaderModelILAS> ExistingRecords = GetCustomerDocuments(DocObj, command, false);
            return GetTotalAnnualPremium(ExistingRecords, command);
        }

        /// <summary>
        /// Uses the same filter and illustration refresh as GetTotalTSAR, but sums each document's
        /// TotalContributionModal converted to an annual amount by its PaymentMode. Returns 0 for
        /// an empty list or when no document qualifies.
        /// </summary>
        public static double GetTotalAnnualPremium(List<DocumentHeaderModelILAS> ExistingRecords, OracleCommand command)
        {
            double tcmAmt = 0;
            foreach (DocumentHeaderModelILAS doc in ExistingRecords)
            {
                DocumentHeaderModelILAS docCopy = GetDocCopy(doc);
                docCopy.Riders = doc.Riders;
                docCopy.IssueCount = "1";
                if (IsValidForTSAR(doc))
                {
                    try
                    {
                        IllustrationHeaderDataModel ill = doc.GetIllustration(command);
                        doc.PolicyTerm = ill.PolicyTerm;
                    }
                    catch (Exception) { }

                    tcmAmt += GetModeWiseAmountAnnual(doc.TotalContributionModal, doc.PaymentMode, 0);
                }
            }
            return tcmAmt;
        }

        /// <summary>
        /// Returns the grand total cash value from DocAllocationService.GetTotalCashValue for the
        /// given offer spread. No rider data is involved.
        /// </summary>
        public static double GetDocNAR(DocumentHeaderModelILAS DocObj, double OfferSpread, OracleCommand command)
        {
            DocAllocationService ser = new DocAllocationService();
            CashValueDataModel t = ser.GetTotalCashValue(DocObj, OfferSpread, command, 0, (string)null);
            return t.GrandTotalCashValue;
        }

        /// <summary>
        /// Null Riders gives 0. Otherwise it adds GetRiderTSAR for every rider in the list, with no
        /// filter on deleted or declined riders.
        /// </summary>
        public static double GetDocTSAR(DocumentHeaderModelILAS DocObj)
        {
            if (DocObj.Riders == null) return 0;
            double NAR = 0;
            foreach (IllustrationRiderDataModel rider in DocObj.Riders)
            {
                NAR += GetRiderTSAR(DocObj, rider);
            }
            return NAR;
        }

        /// <summary>
        /// Recomputes the header's TOTAL_CONTRIBUTION_MODAL. The target is the underwriting header
        /// table when FromPMDUnderwriting is set.
        /// </summary>
        public static void UpdateTotalContributionOnHeader(DocumentHeaderModelILAS model, OracleCommand command)
        {
            string tbl = (model.FromPMDUnderwriting) ? "IL_DOC_HEADER_UNDWT_T" : "IL_DOC_HEADER_T";

            // Must stay first: the rider sum below reads CONTRIBUTION_MODAL values that
            // UpdateRiders rewrites.
            UpdateRiders(model, command); // update Riders before document total

            // Riders with a declined or cancel-on-request decision, or with endorsement tag 'D',
            // are left out. A null DECISION_CODE becomes 0, so riders with no decision are
            // counted.
            StringBuilder query = new StringBuilder(@"select " + DBSyntax.NVL + @"
                    (sum(CONTRIBUTION_MODAL),0) 
                from TK_ILL_DOC_RIDERS ")
                .Append(DB.GetWhereFromParam(model.GetWhereParams))
                .Append(@" and nvl(DECISION_CODE,0) not in ('").Append(ProjectGlobalValues.UNDWT_DECISION_DECLINED).Append(@"','").Append(ProjectGlobalValues.UNDWT_DECISION_CANCEL_ON_REQUEST).Append(@"')
                and " + DBSyntax.NVL + @"
                (ENDORSEMENT_TAG,'N') <> 'D' ");

            // An aggregate with NVL always returns one row, so Rows[0][0] is 0 rather than missing
            // when no rider matches.
            double total = Convert.ToDouble(DB.ExecuteQuery(query.ToString(),
                model.GetWhereParams, command).Rows[0][0].ToString());

            // Loading rows are summed without any decision filter.
            query = new StringBuilder(@"select " + DBSyntax.NVL + @" (sum(LOADING_CONTRIBUTION_MODAL),0) from TK_ILL_DOC_LOADING ").Append(DB.GetWhereFromParam(model.GetWhereParams));
            double totalLoading = Convert.ToDouble(DB.ExecuteQuery(query.ToString(),
                model.GetWhereParams, command).Rows[0][0].ToString());

            // Example: included riders 100 and 50, a declined rider 30, loadings 20 gives 100 + 50
            // + 20 = 170 written to the header.
            query = new StringBuilder(@"update ").Append(tbl).Append(@" set TOTAL_CONTRIBUTION_MODAL=")
                .Append(total + totalLoading).Append(@",LAST_UPDATED_BY='")
                .Append(UserGlobals.GetUserName()).Append(@"', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + @" ")
                .Append(DB.GetWhereFromParam(model.GetWhereParams));
            DB.ExecuteDML(query.ToString(), model.GetWhereParams, command);
        }

        public static void UpdateRiderTotalsOnDoc(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            UpdateRiderTotals(doc, null, command);
        }

        /// <summary>
        /// Rebuilds the derived rider columns in SQL from the stored ones. Totals are base plus
        /// loading, with nulls counted as 0. Net is the base times RIDER_NET_RATE/100, rounded to
        /// DECIMALS_NIV. Example: CONTRIBUTION 1000 at rate 80 gives NET_CONTRIBUTION 800. A null
        /// rider updates every rider row of the document.
        /// </summary>
        public static void UpdateRiderTotals(DocumentHeaderModelILAS doc, IllustrationRiderDataModel rider, OracleCommand command)
        {
            StringBuilder query = new StringBuilder(@"update TK_ILL_DOC_RIDERS  ");
            query.Append(@" set  ");
            query.Append(@" TOTAL_CONTRIBUTION = " + DBSyntax.NVL + @"(CONTRIBUTION,0)+" + DBSyntax.NVL + @"(LOADING_CONTRIBUTION,0)");
            query.Append(@" ,TOTAL_CONTRIBUTION_MODAL = " + DBSyntax.NVL + @"(CONTRIBUTION_MODAL,0)+" + DBSyntax.NVL + @"(LOADING_CONTRIBUTION_MODAL,0)");
            // Unlike the totals, the net columns use no NVL, so a null contribution or rate leaves
            // the net column null.
            query.Append(@" ,NET_CONTRIBUTION = round(CONTRIBUTION * RIDER_NET_RATE/100, ").Append(ProjectGlobalValues.DECIMALS_NIV).Append(@")");
            query.Append(@" ,NET_CONTRIBUTION_MODAL = round(CONTRIBUTION_MODAL * RIDER_NET_RATE/100, ").Append(ProjectGlobalValues.DECIMALS_NIV).Append(@") ");
            query.Append(@" ,LAST_UPDATED_BY='")
                .Append(UserGlobals.GetUserName()).Append(@"', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + @"  ");

            query.Append(@" ").Append(DB.GetWhereFromParam(doc.GetWhereParams));
            if (rider != null) query.Append(@" and BENEFIT_CODE='").Append(EscapeSqlLiteral(rider.RiderCode)).Append(@"' ");
            DB.ExecuteDML(query.ToString(), doc.GetWhereParams, command);
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside a quoted SQL literal, for example A'B
        /// becomes A''B. A null value becomes an empty string.
        /// </summary>
        private static string EscapeSqlLiteral(object value)
        {
            return Convert.ToString(value)?.Replace("'", "''");
        }

        /// <summary>
        /// Writes only REMARKS and DECISION_CODE for one rider and refreshes the audit columns. It
        /// filters with GetWhereParamsWihoutRecordType, not the GetWhereParams used by the other
        /// rider updates. A null Remarks is written as an empty literal. Totals are not recomputed.
        /// </summary>
        public static void UpdateRiderDecisionOnly(DocumentHeaderModelILAS doc, IllustrationRiderDataModel rider, OracleCommand command)
        {
            StringBuilder query = new StringBuilder(@"update TK_ILL_DOC_RIDERS  ");
            query.Append(@" set REMARKS='").Append(rider.Remarks?.Replace("'", "''")).Append(@"'  ");
            query.Append(@" , DECISION_CODE='").Append(EscapeSqlLiteral(rider.DecisionCode)).Append(@"'  ");
            query.Append(@" ,LAST_UPDATED_BY='")
                .Append(UserGlobals.GetUserName()).Append(@"', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + @"    ");

            query.Append(DB.GetWhereFromParam(doc.GetWhereParamsWihoutRecordType));
            query.Append(@" ").Append(@" and BENEFIT_CODE='").Append(EscapeSqlLiteral(rider.RiderCode)).Append(@"' ");
            DB.ExecuteDML(query.ToString(), doc.GetWhereParamsWihoutRecordType, command);
        }

        /// <summary>
        /// Removes loadings for every rider of the document by passing a null rider.
        /// </summary>
        public static void UpdateRiderRemoveLoadingOnDoc(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            UpdateRiderRemoveLoading(doc, null, command);
        }

        /// <summary>
        /// Deletes the loading rows, then zeroes the rider loading columns, both for one
        /// BENEFIT_CODE or for all riders when rider is null. TOTAL_CONTRIBUTION columns still
        /// include the old loading until UpdateRiderTotals runs.
        /// </summary>
        public static void UpdateRiderRemoveLoading(DocumentHeaderModelILAS doc, IllustrationRiderDataModel rider, OracleCommand command)
        {
            StringBuilder query = new StringBuilder(@"delete from TK_ILL_DOC_LOADING ");
            query.Append(DB.GetWhereFromParam(doc.GetWhereParams));
            if (rider != null) query.Append(@" and BENEFIT_CODE='").Append(EscapeSqlLiteral(rider.RiderCode)).Append(@"' ");
            DB.ExecuteDML(query.ToString(), doc.GetWhereParams, command);

            query = new StringBuilder(@"update TK_ILL_DOC_RIDERS  ");
            query.Append(@" set LOADING_CONTRIBUTION=0,LOADING_CONTRIBUTION_MODAL=0");
            query.Append(@",LAST_UPDATED_BY='")
                .Append(UserGlobals.GetUserName()).Append(@"', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + @"    ");

            query.Append(DB.GetWhereFromParam(doc.GetWhereParams));
            if (rider != null) query.Append(@" and BENEFIT_CODE='").Append(EscapeSqlLiteral(rider.RiderCode)).Append(@"' ");
            DB.ExecuteDML(query.ToString(), doc.GetWhereParams, command);
        }

        /// <summary>
        /// Writes the amounts and terms from the in-memory rider onto its row, matched by
        /// BENEFIT_CODE. Contribution values are sent as quoted literals and the terms as bare
        /// numbers. Derived totals are left for UpdateRiderTotals, which every caller in this class
        /// runs right after.
        /// </summary>
        public static void UpdateRider(DocumentHeaderModelILAS doc, IllustrationRiderDataModel rider, OracleCommand command)
        {
            StringBuilder query = new StringBuilder(@" update TK_ILL_DOC_RIDERS ")
                .Append(@" set CONTRIBUTION_MODAL='").Append(rider.RiderContributionModal).Append(@"' ")
                .Append(@" ,CONTRIBUTION='").Append(rider.RiderContribution).Append(@"' ")
                .Append(@" , LOADING_CONTRIBUTION = '").Append(rider.LoadingContribution).Append(@"' ")
            .Append(@" , LOADING_CONTRIBUTION_MODAL = '").Append(rider.LoadingContributionModal).Append(@"' ")
            .Append(@" ,PAYMENT_TERM = ").Append(rider.PaymentTerm)
            .Append(@" ,RIDER_TERM = ").Append(rider.RiderTerm)
            .Append(@" ")
            ;
            // A blank or "0" decision keeps the stored DECISION_CODE instead of overwriting it.
            if (!(string.IsNullOrEmpty(rider.DecisionCode)) && rider.DecisionCode != "0")
                query.Append(@" , DECISION_CODE='").Append(EscapeSqlLiteral(rider.DecisionCode)).Append(@"'  ");
            query.Append(DB.GetWhereFromParam(doc.GetWhereParams))
                .Append(@" and BENEFIT_CODE ='").Append(EscapeSqlLiteral(rider.RiderCode)).Append(@"' ");
            DB.ExecuteDML(query.ToString(), doc.GetWhereParams, command);
        }

        /// <summary>
        /// Replaces doc.Riders with a fresh read from the database, then rewrites each non-deleted
        /// rider and its totals.
        /// </summary>
        public static void UpdateRiders(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            doc.Riders = GetRiders(doc, command, false, 0, null);

            foreach (IllustrationRiderDataModel rider in doc.Riders)
            {
                if (rider.IsDeleted) continue;

                // With no PaymentMode, the modal contribution is written back as it was loaded.
                if (doc.PaymentMode != null)
                {
                    // Taken together, the three branches recompute the modal amount from the
                    // annual one in every case except one: an annual-mode document whose modal
                    // amount already equals the annual amount, which is left unchanged.
                    if (rider.RiderContributionModal == rider.RiderContribution && !doc.IsPaymentModeAnnual) // one mode payment
                        rider.RiderContributionModal = GetModeWiseAmount(rider.RiderContribution, doc.PaymentMode, 0, "R");
                    else if (rider.RiderContributionModal != rider.RiderContribution && doc.IsPaymentModeAnnual) // from loading section
                        rider.RiderContributionModal = GetModeWiseAmount(rider.RiderContribution, doc.PaymentMode, 0, "R");
                    else if (!doc.IsPaymentModeAnnual) // from loading section
                        rider.RiderContributionModal = GetModeWiseAmount(rider.RiderContribution, doc.PaymentMode, 0, "R");
                }
                UpdateRider(doc, rider, command);
                UpdateRiderTotals(doc, rider, command);
            }
        }

        /// <summary>
        /// Applies only to rows flagged IsRider. Each gets a modal amount equal to the annual
        /// contribution divided by GetPaymentModeVal and rounded to 0 decimals; for example 1000 /
        /// 4 = 250. The row is then rewritten and its totals recomputed.
        /// </summary>
        public static void ReviseContributionModalOnRiders(DocumentHeaderModelILAS model, OracleCommand command)
        {
            var basic = GetRiders(model, command, false, 0, null).Where(r => r.IsRider);
            foreach (IllustrationRiderDataModel rider in basic)
            {
                rider.RiderContributionModal = RoundingExtensions.Round(rider.RiderContribution / GetPaymentModeVal(model), 0);
                UpdateRider(model, rider, command);
                UpdateRiderTotals(model, rider, command);
            }
        }

        /// <summary>
        /// Writes the user's basic contribution onto the basic benefit's rider row. Its loading is
        /// the sum of the main-plan loadings that are not declined or cancelled; for example
        /// loadings 50 and 30 plus a declined 20 give 80. The row is then rewritten and its totals
        /// recomputed.
        /// </summary>
        public static void UpdateBasicBenefit(DocumentHeaderModelILAS model, OracleCommand command)
        {
            // Also stores the resolved basic benefit code on the model, where later callers can
            // read it.
            model.BasicBenefitCode = GetBasicBenefitCode(model, command).BENEFIT_CODE;

            double loadingAnnualBen1 = model.Loadings.FindAll(a => a.IsMainPlan && !a.IsDecisionDeclinedOrCancelled).Select(a => a.LoadingContribution).Sum();
            double loadingModalBen1 = model.Loadings.FindAll(a => a.IsMainPlan && !a.IsDecisionDeclinedOrCancelled).Select(a => a.LoadingContributionModal).Sum();
            IllustrationRiderDataModel riderBsc = new IllustrationRiderDataModel
            {
                RiderCode = model.BasicBenefitCode
                ,
                RiderContribution = model.BasicContributionAnnual
                ,
                RiderContributionModal = model.BasicContributionModal
                ,
                LoadingContribution = loadingAnnualBen1
                ,
                LoadingContributionModal = loadingModalBen1
                ,
                PaymentTerm = model.PaymentTerm
                ,
                RiderTerm = model.PolicyTerm
            };
            // update premium entered by USER - Basic only so directly calling Common function below instead of using Trigger
            UpdateRider(model, riderBsc, command);
            UpdateRiderTotals(model, riderBsc, command);
        }

        /// <summary>
        /// For each installment row, taken in INSTALLMENT_NO order, SUM_COVERED is replaced by
        /// SumAssured indexed for that installment's year. The result is rounded to
        /// DECIMALS_INSTALLMENTS, and one update is issued per row.
        /// </summary>
        public static void UpdateSAInInstallment(DocumentHeaderModelILAS model, double SumAssured, OracleCommand command)
        {
            DocAllocationService docAllocSer = new DocAllocationService();
            StringBuilder q = new StringBuilder(@" select INSTALLMENT_NO,nvl(SUM_COVERED,0) from IL_DOC_INSTALLMENTS_ALLOC_T ");
            q.Append(DB.GetWhereFromParam(model.GetWhereParams));
            q.Append(@" order by INSTALLMENT_NO ");
            DataTable dt = DB.ExecuteQuery(q.ToString(), model.GetWhereParams, command);
            foreach (DataRow dr in dt.Rows) // INSTALLMENT_NO asc
            {
                int InstallmenNo = Convert.ToInt32(dr["INSTALLMENT_NO"].ToString());
                // A fractional year rounds up, so 2.1 becomes installment year 3.
                int nextYear = (int)Math.Ceiling(docAllocSer.GetNextYearVal(model, InstallmenNo));
                // The alteration year comes from the endorsement number, commencement date and
                // alteration date. It is the same for every installment but is recomputed on each
                // pass.
                DocInstallmentDataModel installment = new DocInstallmentDataModel { INSTALLMENT_YEAR = nextYear, ALTERATION_YEAR = DocAllocationService.GetAlterationYear(ConversionExtensions.ToInt32(model.EndorsementNo), model.CommDate, model.AlterationDate, command) };
                double newIndexedSumCovered = RoundingExtensions.Round(docAllocSer.GetIndexedAmount(model, model.SumCoveredIndexation, SumAssured, installment), ProjectGlobalValues.DECIMALS_INSTALLMENTS);
                q = new StringBuilder(@"update IL_DOC_INSTALLMENTS_ALLOC_T set SUM_COVERED=").Append(newIndexedSumCovered).Append(@" ");
                q.Append(DB.GetWhereFromParam(model.GetWhereParams));
                q.Append(@" and INSTALLMENT_NO=").Append(InstallmenNo).Append(@" ");
                DB.ExecuteDML(q.ToString(), model.GetWhereParams, command);
            }
        }

        /// <summary>
        /// Sets the sum assured on the basic benefit rider and on the header's SUM_COVERED and
        /// SUM_COVERED_MODAL. When the linked illustration is not revised, the same values go to
        /// the POS illustration header and its basic rider. The header update always targets
        /// IL_DOC_HEADER_T, whatever FromPMDUnderwriting says.
        /// </summary>
        public static void UpdateBasicBenefitSAOnly(DocumentHeaderModelILAS model, double SumAssured, OracleCommand command)
        {
            model.BasicBenefitCode = GetBasicBenefitCode(model, command).BENEFIT_CODE;

            StringBuilder query = new StringBuilder(@" update TK_ILL_DOC_RIDERS ")
                .Append(@" set SUM_ASSURED='").Append(SumAssured).Append(@"' ")
                .Append(DB.GetWhereFromParam(model.GetWhereParamsWihoutRecordType))
                .Append(@" and BENEFIT_CODE ='").Append(EscapeSqlLiteral(model.BasicBenefitCode)).Append(@"' ");
            DB.ExecuteDML(query.ToString(), model.GetWhereParamsWihoutRecordType, command);

            query = new StringBuilder(@"update IL_DOC_HEADER_T ");
            query.Append(@" set SUM_COVERED = '").Append(SumAssured).Append(@"' ")
                .Append(@" ,SUM_COVERED_MODAL = '").Append(SumAssured).Append(@"' ")
            .Append(DB.GetWhereFromParam(model.GetWhereParamsWihoutRecordType));
            DB.ExecuteDML(query.ToString(), model.GetWhereParamsWihoutRecordType, command);

            IllustrationHeaderDataModel ill = model.GetIllustration(command);
            if (!ill.IsRevised)
            {
                query = new StringBuilder(@"update TK_ILLUSTRATIONHD_POS ");
                query.Append(@" set SUM_COVERED = '").Append(SumAssured).Append(@"' ")
                    .Append(@" ,SUM_COVERED_MODAL = '").Append(SumAssured).Append(@"' ")
                .Append(DB.GetWhereFromParam(ill.GetWhereParams));
                // The illustration tables are matched with the illustration's own where-params,
                // not the document's.
                DB.ExecuteDML(query.ToString(), ill.GetWhereParams, command);

                query = new StringBuilder(@" update TK_ILL_POS_RIDERS ")
                .Append(@" set SUM_ASSURED='").Append(SumAssured).Append(@"' ")
                .Append(DB.GetWhereFromParam(ill.GetWhereParams))
                .Append(@" and BENEFIT_CODE ='").Append(EscapeSqlLiteral(model.BasicBenefitCode)).Append(@"' ");
                DB.ExecuteDML(query.ToString(), ill.GetWhereParams, command);
            }
        }

        /// <summary>
        /// Requires nonzero ORG_ID and BRANCH_ID and non-empty REF_NO and DOC_TYPE. Otherwise it
        /// logs the whole model as JSON and throws a plain Exception.
        /// </summary>
        public static void ValidatePostingModel(PostingDataModel model)
        {
            if ((model.ORG_ID != 0 && model.BRANCH_ID != 0 && !String.IsNullOrEmpty(model.REF_NO))
                && !String.IsNullOrEmpty(model.DOC_TYPE))
            { }
            else
            {
                LogHelper.WriteToLog(@"PostingDataModel " + Newtonsoft.Json.JsonConvert.SerializeObject(model), false);
                throw new Exception(@"Values not set in PostingDataModel ");
            }
        }

        /// <summary>
        /// Same checks for a document header, except that either RefNo or MasterRefNo is enough.
        /// </summary>
        public static void ValidateDocInputValues(DocumentHeaderModelILAS model)
        {
            if ((model.OrgId != 0 && model.BranchId != 0 && (!String.IsNullOrEmpty(model.RefNo) 
                || !String.IsNullOrEmpty(model.MasterRefNo)))
                && !String.IsNullOrEmpty(model.DocType))
            { }
            else
            {
                LogHelper.WriteToLog(@"DocumentHeaderModelILAS " + Newtonsoft.Json.JsonConvert.SerializeObject(model), false);
                throw new Exception(@"Values not set in DocumentHeaderModelILAS ");
            }
        }

        /// <summary>
        /// True if any endorsement of the policy (ENDORSEMENT_NO &gt; 0) is neither posted nor
        /// rejected, with null tags counted as 'N'. Filtering without the endorsement number lets
        /// every endorsement row match, and the base record at endorsement 0 is excluded.
        /// </summary>
        public static bool IsUnPostedAlterationFound(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            StringBuilder q = new StringBuilder(@" select 'y' from IL_DOC_HEADER_T ")
                    .Append(DB.GetWhereFromParam(doc.GetWhereParamsWihoutEndorsement));
            q.Append(@" and " + DBSyntax.NVL + @"(POSTING_TAG,'N') = 'N' ");
            q.Append(@" and " + DBSyntax.NVL + @"(REJECTED_TAG,'N') = 'N' ");
            q.Append(@" and ENDORSEMENT_NO > 0 ");

            DataTable dt = DB.ExecuteQuery(q.ToString(), doc.GetWhereParamsWihoutEndorsement, command);
            return dt.Rows.Count > 0;
        }

        /// <summary>
        /// Checks both sources on their own and ORs them. The sub-activity flag is read only when
        /// both activity codes are set, and the alteration-type flag only when AlterationType is
        /// set, so a document with neither gives false.
        /// </summary>
        public static bool IsFinancialActivity(DocumentHeaderModelILAS doc, OracleCommand command = null)
        {
            bool FIN_ACT_TAG = false;
            if (!String.IsNullOrEmpty(doc.NonFinancialActivityCode)
               && !String.IsNullOrEmpty(doc.NonFinancialSubActivityCode))
                // ACTIVITY TYPE - IN NON FIN TAB
                FIN_ACT_TAG = (AlterationTypeService.GetSubActivityInfo(doc.OrgId, doc.NonFinancialActivityCode
                    , doc.NonFinancialSubActivityCode, command).FINANCIAL_TAG == "Y");

            bool FIN_TAG = false;
            // ALTERATION TYPE - IN TOP
            if (!String.IsNullOrEmpty(doc.AlterationType))
                FIN_TAG = AlterationTypeService.GetAlterationTypeInfo(doc.OrgId, doc.AlterationType, ConversionExtensions.ToInt32(doc.ApplicationId), command)
                    .FINANCIAL_TAG == "Y";
            return FIN_ACT_TAG || FIN_TAG;
        }

        /// <summary>
        /// A set sub-activity pair decides alone and the alteration type is not consulted. The
        /// alteration type is used only otherwise, and with neither the result is false.
        /// </summary>
        public static bool IsUnderwritingRequired(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            if (!String.IsNullOrEmpty(doc.NonFinancialActivityCode)
                 && !String.IsNullOrEmpty(doc.NonFinancialSubActivityCode))
                // ACTIVITY TYPE - IN NON FIN TAB
                return (AlterationTypeService.GetSubActivityInfo(doc.OrgId, doc.NonFinancialActivityCode
                    , doc.NonFinancialSubActivityCode, command).UNDWT_REQUIRED_TAG == "Y");
            //ALTERATION TYPE - IN TOP
            else if (!String.IsNullOrEmpty(doc.AlterationType))
                return AlterationTypeService.GetAlterationTypeInfo(doc.OrgId, doc.AlterationType, ConversionExtensions.ToInt32(doc.ApplicationId), command).UNDWT_REQUIRED_TAG == "Y";
            else return false;
        }

        /// <summary>
        /// Same precedence as IsUnderwritingRequired, but reads REVISE_IL_TAG.
        /// </summary>
        public static bool IsReviseIllustrationRequired(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            if (!String.IsNullOrEmpty(doc.NonFinancialActivityCode)
                 && !String.IsNullOrEmpty(doc.NonFinancialSubActivityCode))
                // ACTIVITY TYPE - IN NON FIN TAB
                return (AlterationTypeService.GetSubActivityInfo(doc.OrgId, doc.NonFinancialActivityCode
                    , doc.NonFinancialSubActivityCode, command).REVISE_IL_TAG == "Y");
            //ALTERATION TYPE - IN TOP
            else if (!String.IsNullOrEmpty(doc.AlterationType))
                return AlterationTypeService.GetAlterationTypeInfo(doc.OrgId, doc.AlterationType, ConversionExtensions.ToInt32(doc.ApplicationId), command).REVISE_IL_TAG == "Y";
            else return false;
        }

        /// <summary>
        /// Reads only the alteration type's FINANCIAL_TAG, with no check that AlterationType is set
        /// and no look at the sub-activity.
        /// </summary>
        public static bool IsFinancialAlteration(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            return AlterationTypeService.GetAlterationTypeInfo(doc.OrgId, doc.AlterationType, ConversionExtensions.ToInt32(doc.ApplicationId), command).FINANCIAL_TAG
                == "Y";
        }

        /// <summary>
        /// Answers exactly as IsUnderwritingRequired does.
        /// </summary>
        public static bool IsUnderwritingDocument(DocumentHeaderModelILAS model, OracleCommand command = null)
        {
            return IsUnderwritingRequired(model, command);
        }

        /// <summary>
        /// Overload for CommonParamsDataModel. RefNo is required here with no MasterRefNo fallback,
        /// and the log and exception text name DocumentHeaderModelILAS.
        /// </summary>
        public static void ValidateDocInputValues(CommonParamsDataModel model)
        {
            if (model.OrgId != 0 && model.BranchId != 0 && !String.IsNullOrEmpty(model.RefNo)
                && !String.IsNullOrEmpty(model.DocType))
            { }
            else
            {
                LogHelper.WriteToLog(@"DocumentHeaderModelILAS " + Newtonsoft.Json.JsonConvert.SerializeObject(model), false);
                throw new Exception(@"Values not set in DocumentHeaderModelILAS ");
            }
        }
    }
}
