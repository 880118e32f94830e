/*
 * Splits one insured benefit's contribution on a document into dated installment rows and inserts
 * them into GLAS_DOC_ITEM_BENEFIT_INSTMT_T. Each public method reads one benefit row for the
 * document, item and benefit code. It treats gross minus net as the wakala fee and derives the OSF
 * and PTF parts from it. It then picks the installment count from the document's payment-mode
 * flags, prorates every amount by days, and writes one insert per installment. Running totals let
 * later installments absorb the rounding left by earlier ones. All database work uses the caller's
 * OracleCommand or new commands created on its connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.BelvaVia.Utils;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class InsuredCalculationService
    {
        /// <summary>
        /// Writes 'P' installments from GLAS_DOC_INSURED_BENEFIT_T, including commission.
        /// GrossPremiumTotal is the denominator for this benefit's share of the discount, and
        /// EffectiveDate is where day proration starts. The branch-wise path replaces
        /// GrossPremiumTotal with the branch total.
        /// </summary>
        public void CreateItemBenefitInstallments(DocumentHeaderModel model, int item_no, int benefit_code, double GrossPremiumTotal, double SpecialDiscountTotal, DateTime EffectiveDate, OracleCommand command)
        {
            // A zero total writes nothing. This guard also keeps the proportional discount at the
            // non-branch step from dividing by zero.
            if (GrossPremiumTotal != 0)
            {
                double GROSS_CONTRIBUTION = 0, COMM_PREMIUM = 0, WAKALA_AMOUNT = 0, QUOTA_SHARE_CONTRIBUTION = 0, DISCOUNT = 0;
                double OSF = 0, PTF = 0, SPECIAL_DISCOUNT_AMT = 0, GENERAL_DISCOUNT_AMT = 0;
                // Both header dates must be dd/MM/yyyy text, since .Value is taken straight from
                // the parsed result.
                DateTime CommDate = model.CommDate.ToDateTime("dd/MM/yyyy").Value;
                DateTime ExpiryDate = model.ExpiryDate.ToDateTime("dd/MM/yyyy").Value;
                // NVL turns missing columns into 0, and the wakala fee is gross minus net.
                // GetWhereCond limits the query to this document's key, and the next line narrows
                // it to one item and benefit.
                string sql = "SELECT " + DBSyntax.NVL + "(GROSS_CONTRIBUTION,0) GROSS_CONTRIBUTION, " + DBSyntax.NVL + "(GROSS_CONTRIBUTION,0) - " + DBSyntax.NVL + "(NET_CONTRIBUTION ,0) WAKALA_FEE, " + DBSyntax.NVL + "(QUOTA_SHARE_CONTRIBUTION,0) QUOTA_SHARE_CONTRIBUTION, " + DBSyntax.NVL + "(COMMISSION_AMOUNT,0) COMMISSION_AMOUNT FROM GLAS_DOC_INSURED_BENEFIT_T " + model.GetWhereCond;
                sql = sql + " and ITEM_NO=" + item_no.ToString() + " and BENEFIT_CODE= " + benefit_code.ToString();
                DataTable dsinsure = DB.ExecuteQuery(sql, command);
                // With no matching row every amount stays 0, so the GROSS_CONTRIBUTION check
                // before the loop skips all inserts.
                if (dsinsure.Rows.Count > 0)
                {
                    // Columns are read by position in SELECT order: 0 gross, 1 wakala fee, 2 quota
                    // share, 3 commission.
                    if (dsinsure.Rows[0][0] != DBNull.Value)
                        GROSS_CONTRIBUTION = Convert.ToDouble(dsinsure.Rows[0][0].ToString());
                    if (dsinsure.Rows[0][1] != DBNull.Value)
                        WAKALA_AMOUNT = Convert.ToDouble(dsinsure.Rows[0][1].ToString());
                    if (dsinsure.Rows[0][2] != DBNull.Value)
                        QUOTA_SHARE_CONTRIBUTION = Convert.ToDouble(dsinsure.Rows[0][2].ToString());
                    if (dsinsure.Rows[0][2] != DBNull.Value)
                        COMM_PREMIUM = Convert.ToDouble(dsinsure.Rows[0][3].ToString());
                    // Only non-alteration documents get a discount; alterations keep DISCOUNT at
                    // 0, so PTF ends up equal to the wakala amount.
                    if (model.IsAlteration == false)
                    {
                        // With branch-wise discounting, the item's branch selects a row in
                        // BRANCH_WISE_DISCOUNT_T instead of using SpecialDiscountTotal.
                        if (model.BranchWiseDiscountTag == "Y")
                        {
                            // The discount stays 0 when the item has no branch or when the
                            // branch-total query returns no rows.
                            DISCOUNT = 0;

                            string sql1 = "SELECT ITEM_BRANCH_ID FROM GLAS_DOC_INSURED_ITEMS_T " + model.GetWhereCond;
                            sql1 += " and ITEM_BRANCH_ID is not null and ITEM_NO =" + item_no.ToString();
                            DataTable dt1 = DB.ExecuteQuery(sql1, command);
                            if (dt1.Rows.Count > 0)
                            {
                                string BRANCH_CODE = dt1.Rows[0][0].ToString();
                                string sql3 = "SELECT " + DBSyntax.NVL + "(SPECIAL_DISCOUNT,0) SPECIAL_DISCOUNT ," + DBSyntax.NVL + "(SPECIAL_DISCOUNT_AMOUNT,0) SPECIAL_DISCOUNT_AMOUNT FROM BRANCH_WISE_DISCOUNT_T " + model.GetWhereCond + " and BRANCH_CODE= :branch_code";
                                // The branch code is bound by name through the helper, which runs
                                // the query on a new command over the same connection.
                                DataTable dtdis = QueryWithBindParameters(sql3, command, new OracleParameter("branch_code", BRANCH_CODE));
                                if (dtdis.Rows.Count > 0)
                                {
                                    SPECIAL_DISCOUNT_AMT = Convert.ToDouble(dtdis.Rows[0][0].ToString());  // PERCENTAGE
                                    GENERAL_DISCOUNT_AMT = Convert.ToDouble(dtdis.Rows[0][1].ToString());     // AMOUNT
                                }

                                // Sums gross contribution across every benefit of every item on
                                // this document in the same branch. The EXISTS subquery ties each
                                // benefit row to an item with that branch.
                                string sql2 = "SELECT sum(" + DBSyntax.NVL + "(GROSS_CONTRIBUTION,0)) GROSS_CONTRIBUTION ";
                                sql2 +=  " FROM GLAS_DOC_INSURED_BENEFIT_T ib " + model.GetWhereCond;
                                sql2 += " and exists ( select 'a' from GLAS_DOC_INSURED_ITEMS_T i " + model.GetWhereCondWithAlias("i") ;
                                sql2 += " AND i.ITEM_BRANCH_ID=:branch_code and i.ITEM_NO=IB.ITEM_NO)";

                                DataTable dtb = QueryWithBindParameters(sql2, command, new OracleParameter("branch_code", BRANCH_CODE));
                                if (dtb.Rows.Count > 0)
                                {
                                    // GrossPremiumTotal is a by-value parameter, so replacing it
                                    // with the branch total affects only the rest of this method.
                                    GrossPremiumTotal = Convert.ToDouble(dtb.Rows[0][0].ToString());

                                    // A positive percentage overrides the flat amount read
                                    // earlier; for example, a branch total of 50,000 at 2 percent
                                    // gives 1,000.
                                    if (SPECIAL_DISCOUNT_AMT > 0)
                                        GENERAL_DISCOUNT_AMT = RoundingExtensions.Round((GrossPremiumTotal * SPECIAL_DISCOUNT_AMT) / 100);

                                    // The branch discount is shared by this benefit's gross: 1,000
                                    // × 5,000 / 50,000 = 100, rounded to 4 decimals. A zero branch
                                    // total leaves the discount at 0.
                                    if (GrossPremiumTotal > 0)
                                        DISCOUNT = RoundingExtensions.Round((GENERAL_DISCOUNT_AMT * GROSS_CONTRIBUTION) / GrossPremiumTotal, 4);
                                }
                            }
                        }
                        else
                        {
                            // The document-level discount is shared in proportion to gross: 2,000
                            // × 5,000 / 100,000 = 100.
                            DISCOUNT = RoundingExtensions.Round((SpecialDiscountTotal * GROSS_CONTRIBUTION) / GrossPremiumTotal, 4);
                        }
                    }
                    // The discount comes only out of the wakala side: OSF is gross less wakala,
                    // and PTF is wakala less discount.
                    OSF = GROSS_CONTRIBUTION - WAKALA_AMOUNT;
                    PTF = WAKALA_AMOUNT - DISCOUNT;
                }
                int PayFreq = 0;
                int NoOfMonths = 0;
                // The day count is inclusive; for example, 01/01/2023 to 31/12/2023 gives 364 + 1
                // = 365 days.
                double Totdays = (ExpiryDate - EffectiveDate).TotalDays + 1;
                // Annual or full payment, or any non-annual period type, forces a single
                // installment. If none of the mode flags match, PayFreq stays 0, the loop never
                // runs, and nothing is inserted.
                if ((model.IsPaymentModeAnnual || model.IsPaymentModeFull == true) || !model.IsPeriodTypeAnnual)
                {
                    PayFreq = 1; NoOfMonths = 12;
                }
                else if (model.IsPaymentModeHalfYearly == true)
                {
                    PayFreq = 2; NoOfMonths = 6;
                }
                else if (model.IsPaymentModeQuarterly == true)
                {
                    PayFreq = 4; NoOfMonths = 3;
                }
                else if (model.IsPaymentModeMonthly == true)
                {
                    PayFreq = 12; NoOfMonths = 1;
                }

                // The temp_ values hold the current installment's share, and the tot values hold
                // the sums of earlier installments for the last-installment correction.
                double temp_cont = 0, temp_comm_prem = 0, WAKALA_FEE = 0, temp_quotashare_con = 0, tempDISC = 0, temp_osf = 0, temp_PTF = 0, tempContb4Disc = 0;
                double totcont = 0, totcommprem = 0, totwakalafee = 0, toptquotashare_con = 0, totosf = 0, totPTF = 0, totDISC = 0, totContb4Disc= 0;
                List<DocInstallmentDataModel> objInstallments = new List<DocInstallmentDataModel>();

                // Installments are laid out from the commencement date, not from EffectiveDate;
                // periods before the effective date get zero days.
                DateTime tempFromDate = model.CommDate.ToDateTime("dd/MM/yyyy").Value;
                if (GROSS_CONTRIBUTION != 0)
                {
                    // SERIAL_NO is kept apart from i so that the stored serial can be shifted for
                    // alterations without changing the loop count.
                    for (int i = 0, SERIAL_NO = 1; i < PayFreq; i++)
                    {
                        //To Date
                        DateTime ToDate = tempFromDate.AddMonths(NoOfMonths).AddDays(-1);
                        // Each period ends the day before the next start and is capped at expiry.
                        // For example, quarterly from 01/01 gives 01/01–31/03, then 01/04–30/06,
                        // and so on.
                        if (ToDate > ExpiryDate)
                            ToDate = ExpiryDate;

                        // Installment Days

                        double Days = 0;
                        // A period ending before the effective date gets 0 days. A period that
                        // straddles it counts from EffectiveDate, so 01/04–30/06 with an effective
                        // date of 15/05 gives 46 + 1 = 47 days.
                        if (ToDate < EffectiveDate)
                        {
                            Days = 0;
                        }
                        else
                        {
                            if (tempFromDate < EffectiveDate)
                                Days = (ToDate - EffectiveDate).TotalDays + 1;
                            else
                                Days = (ToDate - tempFromDate).TotalDays + 1;
                        }

                        if (PayFreq > 1)
                        {
                            // Each amount is prorated by Days / Totdays to 8 decimals; for
                            // example, 1,200 × 90 / 365 = 295.89041096.
                            temp_cont = RoundingExtensions.Round((GROSS_CONTRIBUTION * Days) / Totdays, 8);
                            temp_comm_prem = RoundingExtensions.Round((COMM_PREMIUM * Days) / Totdays, 8);

                            WAKALA_FEE = RoundingExtensions.Round((WAKALA_AMOUNT * Days) / Totdays, 8);

                            temp_quotashare_con = RoundingExtensions.Round((QUOTA_SHARE_CONTRIBUTION * Days) / Totdays, 8);
                            temp_osf = RoundingExtensions.Round((OSF * Days) / Totdays, 8);
                            temp_PTF = RoundingExtensions.Round((PTF * Days) / Totdays, 8);
                            tempDISC = RoundingExtensions.Round((DISCOUNT * Days) / Totdays, 8);

                            tempContb4Disc = temp_cont - tempDISC;

                        }
                        else
                        {
                            // With one installment, the period computed above is overridden: it
                            // runs from EffectiveDate to expiry with the full amounts. DUE_DATE
                            // still takes tempFromDate, the commencement date.
                            ToDate = ExpiryDate;
                            Days = (ToDate - EffectiveDate).TotalDays + 1;

                            temp_cont = RoundingExtensions.Round(GROSS_CONTRIBUTION, 8);
                            temp_comm_prem = RoundingExtensions.Round(COMM_PREMIUM, 8);
                            WAKALA_FEE = RoundingExtensions.Round(WAKALA_AMOUNT, 8);
                            temp_quotashare_con = RoundingExtensions.Round(QUOTA_SHARE_CONTRIBUTION, 8);
                            temp_osf = RoundingExtensions.Round(OSF, 8);
                            temp_PTF = RoundingExtensions.Round(PTF, 8);
                            tempDISC = RoundingExtensions.Round(DISCOUNT, 8);

                            tempContb4Disc = temp_cont - tempDISC;
                        }

                        // On the last installment, each amount becomes its header total minus what
                        // earlier installments took, so the sums match exactly despite 8-decimal
                        // rounding. For example, 1,000 split three ways as 333.33333333 twice
                        // leaves 333.33333334.
                        if (SERIAL_NO == PayFreq)
                        {
                            if (totcont + temp_cont != GROSS_CONTRIBUTION)
                                temp_cont = GROSS_CONTRIBUTION - totcont;

                            if (totcommprem + temp_comm_prem != COMM_PREMIUM)
                                temp_comm_prem = COMM_PREMIUM - totcommprem;

                            if (totwakalafee + WAKALA_FEE != WAKALA_AMOUNT)
                                WAKALA_FEE = WAKALA_AMOUNT - totwakalafee;

                            if (toptquotashare_con + temp_quotashare_con != QUOTA_SHARE_CONTRIBUTION)
                                temp_quotashare_con = QUOTA_SHARE_CONTRIBUTION - toptquotashare_con;

                            if (totosf + temp_osf != OSF)
                                temp_osf = OSF - totosf;

                            if (totPTF + temp_PTF != PTF)
                                temp_PTF = PTF - totPTF;

                            if (totDISC + tempDISC != DISCOUNT)
                                tempDISC = DISCOUNT - totDISC;

                            // The after-discount column is reconciled against gross minus
                            // discount, not against its own header value.
                            if (totContb4Disc + tempContb4Disc != (GROSS_CONTRIBUTION - DISCOUNT))
                            {
                                tempContb4Disc = (GROSS_CONTRIBUTION - DISCOUNT) - totContb4Disc;
                            }
                        }

                        DocInstallmentDataModel oDocInst = new DocInstallmentDataModel();
                        // For group-life alterations the stored serials start at 2. The counter
                        // still advances by one either way, so the SERIAL_NO == PayFreq test still
                        // hits the last installment.
                        if (model.IsAlteration && model.ApplicationId.ToInt32() == ProjectGlobalValues.GroupLifeAppId)
                        {
                            oDocInst.SERIAL_NO = SERIAL_NO + 1;
                            SERIAL_NO = SERIAL_NO + 1;
                        }
                        else
                        {
                            oDocInst.SERIAL_NO = SERIAL_NO;
                            SERIAL_NO = SERIAL_NO + 1;

                        }
                        // Dates are kept as dd/MM/yyyy text and turned back into dates by to_date
                        // with DateFormats.DD_MM_YYYY in the insert.
                        oDocInst.DUE_DATE = tempFromDate.ToString("dd/MM/yyyy");
                        oDocInst.PERIOD_END_DATE = ToDate.ToString("dd/MM/yyyy");
                        oDocInst.INSTALLMENT_DAYS = Days;
                        oDocInst.GROSS_CONTRIBUTION = temp_cont;
                        oDocInst.COMMISSION_AMOUNT = temp_comm_prem;
                        oDocInst.WAKALA_AMOUNT = WAKALA_FEE;
                        oDocInst.QUOTA_SHARE_CONTRIBUTION = temp_quotashare_con;
                        oDocInst.OSF = temp_PTF;
                        oDocInst.PTF = temp_osf;
                        oDocInst.DISCOUNT = tempDISC;
                        oDocInst.GROSS_AFTER_DISCOUNT = tempContb4Disc;
                        objInstallments.Add(oDocInst);

                        // Totals are updated after the row is built, so the last-installment
                        // correction only sees earlier installments.
                        totcont = totcont + temp_cont;
                        totcommprem = totcommprem + temp_comm_prem;
                        totwakalafee = totwakalafee + WAKALA_FEE;
                        toptquotashare_con = toptquotashare_con + temp_quotashare_con;
                        totosf = totosf + temp_osf;
                        totPTF = totPTF + temp_PTF;
                        totDISC = totDISC + tempDISC;
                        totContb4Disc = totContb4Disc + tempContb4Disc;


                        // The next start steps whole months from the previous start, and AddMonths
                        // clamps to month end. For example, 31/01 + 1 month is 28/02 in a non-leap
                        // year, and later starts then fall on the 28th.
                        tempFromDate = tempFromDate.AddMonths(NoOfMonths);
                    }

                    // The document key columns and values are built once and prefixed to every
                    // insert.
                    var strSQlPKCols = DocHeaderUtility.GetPKColsForInsert();
                    var strSQlPKVals = DocHeaderUtility.GetPKValsForInsert(model);
                    foreach (var oinst in objInstallments)
                    {
                        // One insert per installment, with commission included here. Amounts are
                        // appended as quoted text, while created_by is bound and the creation date
                        // uses the database sysdate syntax.
                        var insertSql = new StringBuilder(" Insert into GLAS_DOC_ITEM_BENEFIT_INSTMT_T(");
                        insertSql.Append(strSQlPKCols).Append(",ITEM_NO,BENEFIT_CODE, SERIAL_NO, DUE_DATE,PERIOD_END_DATE, INSTALLMENT_DAYS,GROSS_CONTRIBUTION, WAKALA_AMOUNT,QUOTA_SHARE_CONTRIBUTION,OSF,PTF, SPECIAL_DISCOUNT,GROSS_CONT_AFTER_DISC\t,COMMISSION_AMOUNT\t,CREATED_BY, CREATION_DATE,installment_type)");
                        insertSql.Append("Values (").Append(strSQlPKVals).Append(",").Append(item_no).Append(",").Append(benefit_code).Append(",'").Append(oinst.SERIAL_NO).Append("',to_date('");
                        insertSql.Append(oinst.DUE_DATE).Append("','" + DateFormats.DD_MM_YYYY + "'),to_date('").Append(oinst.PERIOD_END_DATE).Append("','" + DateFormats.DD_MM_YYYY + "'),'");
                        insertSql.Append(oinst.INSTALLMENT_DAYS).Append("','").Append(oinst.GROSS_CONTRIBUTION).Append("','").Append(oinst.WAKALA_AMOUNT).Append("','").Append(oinst.QUOTA_SHARE_CONTRIBUTION).Append("','").Append(oinst.OSF).Append("','").Append(oinst.PTF).Append("','").Append(oinst.DISCOUNT).Append("','").Append(oinst.GROSS_AFTER_DISCOUNT).Append("','").Append(oinst.COMMISSION_AMOUNT).Append("',:created_by," + DBSyntax.GetSysdateSyntax() + ",'P')");
                        ExecuteDMLWithBindParameters(insertSql.ToString(), command, new OracleParameter("created_by", UserGlobals.GetUserName()));
                    }
                }
            }
        }

        /// <summary>
        /// The underwriting variant reads GLAS_DOC_INSURED_BENEFIT_UW_T totals and takes the
        /// effective date from that row. It has no commission and always applies the proportional
        /// SpecialDiscountTotal share. It also clamps every installment against its running total
        /// instead of reconciling only the last one.
        /// </summary>
        public void CreateItemBenefitInstallmentsuw(DocumentHeaderModel model, int item_no, int benefit_code, double GrossPremiumTotal, double SpecialDiscountTotal, OracleCommand command)
        {
            double GROSS_CONTRIBUTION = 0, WAKALA_AMOUNT = 0, QUOTA_SHARE_CONTRIBUTION = 0, DISCOUNT = 0, OSF = 0, PTF = 0;
            DateTime CommDate = model.CommDate.ToDateTime("dd/MM/yyyy").Value;
            DateTime ExpiryDate = model.ExpiryDate.ToDateTime("dd/MM/yyyy").Value;
            // EffectiveDate defaults to the commencement date. It is replaced by the row's own
            // date when a row exists.
            DateTime EffectiveDate = CommDate;

            // Gross is not wrapped in NVL here, so a null leaves GROSS_CONTRIBUTION at 0 through
            // the DBNull check and no rows are written.
            string sql = "SELECT TOTAL_GROSS_CONTRIBUTION GROSS_CONTRIBUTION, " + DBSyntax.NVL + "(TOTAL_GROSS_CONTRIBUTION,0) - " + DBSyntax.NVL + "(TOTAL_NET_CONTRIBUTION ,0) WAKALA_FEE,";
            sql = sql + DBSyntax.NVL + "(QUOTA_SHARE_CONTRIBUTION,0) QUOTA_SHARE_CONTRIBUTION, to_char(EFFECTIVE_DATE, '"+DateFormats.DD_MM_YYYY+"') EFFECTIVE_DATE FROM GLAS_DOC_INSURED_BENEFIT_UW_T " + model.GetWhereCond;
            sql = sql + " and ITEM_NO=" + item_no.ToString() + " and BENEFIT_CODE= " + benefit_code.ToString();
            DataTable dsinsure = DB.ExecuteQuery(sql, command);
            if (dsinsure.Rows.Count > 0)
            {
                if (dsinsure.Rows[0][0] != DBNull.Value)
                    GROSS_CONTRIBUTION = Convert.ToDouble(dsinsure.Rows[0][0].ToString());
                WAKALA_AMOUNT = Convert.ToDouble(dsinsure.Rows[0][1].ToString());
                QUOTA_SHARE_CONTRIBUTION = Convert.ToDouble(dsinsure.Rows[0][2].ToString());
                // Same proportional share as the non-branch path: 2,000 × 5,000 / 100,000 = 100,
                // rounded to 4 decimals.
                DISCOUNT = RoundingExtensions.Round((SpecialDiscountTotal * GROSS_CONTRIBUTION) / GrossPremiumTotal, 4);
                OSF = GROSS_CONTRIBUTION - WAKALA_AMOUNT;
                PTF = WAKALA_AMOUNT - DISCOUNT;
                // The date comes back through to_char as text and is parsed as dd/MM/yyyy. It must
                // be set before Totdays is computed, because Totdays uses EffectiveDate.
                EffectiveDate = dsinsure.Rows[0][3].ToString().ToDateTime("dd/MM/yyyy").Value;
            }
            int PayFreq = 0;
            int NoOfMonths = 0;
            double Totdays = (ExpiryDate - EffectiveDate).TotalDays + 1;
            // Same mode mapping as the first method: 1, 2, 4 or 12 installments of 12, 6, 3 or 1
            // months. Unmatched flags give 0 installments.
            if ((model.IsPaymentModeAnnual || model.IsPaymentModeFull == true) || !model.IsPeriodTypeAnnual)
            {
                PayFreq = 1; NoOfMonths = 12;
            }
            else if (model.IsPaymentModeHalfYearly == true)
            {
                PayFreq = 2; NoOfMonths = 6;
            }
            else if (model.IsPaymentModeQuarterly == true)
            {
                PayFreq = 4; NoOfMonths = 3;
            }
            else if (model.IsPaymentModeMonthly == true)
            {
                PayFreq = 12; NoOfMonths = 1;
            }
            double temp_cont = 0, WAKALA_FEE = 0, temp_quotashare_con = 0, tempDISC = 0, temp_osf = 0, temp_PTF = 0, tempContAfterDisc = 0;
            double totcont = 0, totwakalafee = 0, toptquotashare_con = 0, totosf = 0, totPTF = 0, totDISC = 0, totContAfterDisc = 0;
            List<DocInstallmentDataModel> objInstallments = new List<DocInstallmentDataModel>();

            DateTime tempFromDate = model.CommDate.ToDateTime("dd/MM/yyyy").Value;
            if (GROSS_CONTRIBUTION != 0)
            {
                for (int i = 0, SERIAL_NO = 1; i < PayFreq; i++)
                {
                    //To Date
                    DateTime ToDate = tempFromDate.AddMonths(NoOfMonths).AddDays(-1);
                    if (ToDate > ExpiryDate)
                        ToDate = ExpiryDate;

                    // Installment Days
                    double Days = 0;
                    if (ToDate < EffectiveDate)
                    {
                        Days = 0;
                    }
                    else
                    {
                        if (tempFromDate < EffectiveDate)
                            Days = (ToDate - EffectiveDate).TotalDays + 1;
                        else
                            Days = (ToDate - tempFromDate).TotalDays + 1;
                    }

                    if (PayFreq > 1)
                    {
                        temp_cont = RoundingExtensions.Round((GROSS_CONTRIBUTION * Days) / Totdays, 8);
                        WAKALA_FEE = RoundingExtensions.Round((WAKALA_AMOUNT * Days) / Totdays, 8);
                        temp_quotashare_con = RoundingExtensions.Round((QUOTA_SHARE_CONTRIBUTION * Days) / Totdays, 8);
                        temp_osf = RoundingExtensions.Round((OSF * Days) / Totdays, 8);
                        temp_PTF = RoundingExtensions.Round((PTF * Days) / Totdays, 8);
                        tempDISC = RoundingExtensions.Round((DISCOUNT * Days) / Totdays, 8);
                        tempContAfterDisc = temp_cont - tempDISC;
                    }
                    else
                    {
                        ToDate = ExpiryDate;
                        // The single installment's due date is moved to the effective date, so
                        // DUE_DATE and Days describe the same span.
                        tempFromDate = EffectiveDate;
                        Days = (ToDate - tempFromDate).TotalDays + 1;
                        temp_cont = RoundingExtensions.Round(GROSS_CONTRIBUTION, 8);
                        WAKALA_FEE = RoundingExtensions.Round(WAKALA_AMOUNT, 8);
                        temp_quotashare_con = RoundingExtensions.Round(QUOTA_SHARE_CONTRIBUTION, 8);
                        temp_osf = RoundingExtensions.Round(OSF, 8);
                        temp_PTF = RoundingExtensions.Round(PTF, 8);
                        tempDISC = RoundingExtensions.Round(DISCOUNT, 8);
                        tempContAfterDisc = temp_cont - tempDISC;
                    }

                    // For positive gross, any installment that would push a running total past its
                    // header amount is cut to the remainder. The sums can end slightly under the
                    // header amount but never over it.
                    if (GROSS_CONTRIBUTION > 0)
                    {
                        if (totcont + temp_cont > GROSS_CONTRIBUTION)
                            temp_cont = GROSS_CONTRIBUTION - totcont;

                        if (totwakalafee + WAKALA_FEE > WAKALA_AMOUNT)
                            WAKALA_FEE = WAKALA_AMOUNT - totwakalafee;

                        if (toptquotashare_con + temp_quotashare_con > QUOTA_SHARE_CONTRIBUTION)
                            temp_quotashare_con = QUOTA_SHARE_CONTRIBUTION - toptquotashare_con;

                        if (totosf + temp_osf > OSF)
                            temp_osf = OSF - totosf;

                        if (totPTF + temp_PTF > PTF)
                            temp_PTF = PTF - totPTF;

                        if (totDISC + tempDISC > DISCOUNT)
                            tempDISC = DISCOUNT - totDISC;

                        if (totContAfterDisc + tempContAfterDisc > GROSS_CONTRIBUTION - DISCOUNT)
                        {
                            tempContAfterDisc = (GROSS_CONTRIBUTION - DISCOUNT) - totContAfterDisc;
                        }
                    }
                    else
                    {
                        // For negative gross the test is reversed: a running total that would fall
                        // below the negative header amount is raised to the remainder. Zero-day
                        // periods add 0 and pass unchanged.
                        if (totcont + temp_cont < GROSS_CONTRIBUTION)
                            temp_cont = GROSS_CONTRIBUTION - totcont;

                        if (totwakalafee + WAKALA_FEE < WAKALA_AMOUNT)
                            WAKALA_FEE = WAKALA_AMOUNT - totwakalafee;

                        if (toptquotashare_con + temp_quotashare_con < QUOTA_SHARE_CONTRIBUTION)
                            temp_quotashare_con = QUOTA_SHARE_CONTRIBUTION - toptquotashare_con;

                        if (totosf + temp_osf < OSF)
                            temp_osf = OSF - totosf;

                        if (totPTF + temp_PTF < PTF)
                            temp_PTF = PTF - totPTF;

                        if (totDISC + tempDISC < DISCOUNT)
                            tempDISC = DISCOUNT - totDISC;

                        if (totContAfterDisc + tempContAfterDisc < GROSS_CONTRIBUTION - DISCOUNT)
                        {
                            tempContAfterDisc = (GROSS_CONTRIBUTION - DISCOUNT) - totContAfterDisc;
                        }
                    }

                    DocInstallmentDataModel oDocInst = new DocInstallmentDataModel();
                    // Any alteration shifts stored serials to start at 2; unlike the first method,
                    // the application id is not checked.
                    if (model.IsAlteration)
                    {
                        oDocInst.SERIAL_NO = SERIAL_NO + 1;
                        SERIAL_NO = SERIAL_NO + 1;
                    }
                    else
                    {
                        oDocInst.SERIAL_NO = SERIAL_NO;
                        SERIAL_NO = SERIAL_NO + 1;

                    }
                    oDocInst.DUE_DATE = tempFromDate.ToString("dd/MM/yyyy");
                    oDocInst.PERIOD_END_DATE = ToDate.ToString("dd/MM/yyyy");
                    oDocInst.INSTALLMENT_DAYS = Days;
                    oDocInst.GROSS_CONTRIBUTION = temp_cont;
                    oDocInst.WAKALA_AMOUNT = WAKALA_FEE;
                    oDocInst.QUOTA_SHARE_CONTRIBUTION = temp_quotashare_con;
                    oDocInst.OSF = temp_PTF;
                    oDocInst.PTF = temp_osf;
                    oDocInst.DISCOUNT = tempDISC;
                    oDocInst.GROSS_AFTER_DISCOUNT = tempContAfterDisc;
                    objInstallments.Add(oDocInst);

                    totcont = totcont + temp_cont;
                    totwakalafee = totwakalafee + WAKALA_FEE;
                    toptquotashare_con = toptquotashare_con + temp_quotashare_con;
                    totosf = totosf + temp_osf;
                    totPTF = totPTF + temp_PTF;
                    totDISC = totDISC + tempDISC;
                    totContAfterDisc = totContAfterDisc + tempContAfterDisc;

                    // The next start is the previous start plus whole months, with month-end
                    // clamping as in the first method.
                    tempFromDate = tempFromDate.AddMonths(NoOfMonths);
                }

                // The same insert as the first method, but without COMMISSION_AMOUNT, and still
                // typed 'P'.
                var strSQlPKCols = DocHeaderUtility.GetPKColsForInsert();
                var strSQlPKVals = DocHeaderUtility.GetPKValsForInsert(model);

                foreach (var oinst in objInstallments)
                {
                    var insertSql = new StringBuilder(" Insert into GLAS_DOC_ITEM_BENEFIT_INSTMT_T(");
                    insertSql.Append(strSQlPKCols).Append(",ITEM_NO,BENEFIT_CODE, SERIAL_NO, DUE_DATE,PERIOD_END_DATE, INSTALLMENT_DAYS,GROSS_CONTRIBUTION, WAKALA_AMOUNT,QUOTA_SHARE_CONTRIBUTION,OSF,PTF, SPECIAL_DISCOUNT,GROSS_CONT_AFTER_DISC\t,CREATED_BY, CREATION_DATE,installment_type)");
                    insertSql.Append("Values (").Append(strSQlPKVals).Append(",").Append(item_no).Append(",").Append(benefit_code).Append(",'").Append(oinst.SERIAL_NO).Append("',to_date('");
                    insertSql.Append(oinst.DUE_DATE).Append("','" + DateFormats.DD_MM_YYYY + "'),to_date('").Append(oinst.PERIOD_END_DATE).Append("','" + DateFormats.DD_MM_YYYY + "'),'");
                    insertSql.Append(oinst.INSTALLMENT_DAYS).Append("','").Append(oinst.GROSS_CONTRIBUTION).Append("','").Append(oinst.WAKALA_AMOUNT).Append("','").Append(oinst.QUOTA_SHARE_CONTRIBUTION).Append("','").Append(oinst.OSF).Append("','").Append(oinst.PTF).Append("','").Append(oinst.DISCOUNT).Append("','").Append(oinst.GROSS_AFTER_DISCOUNT).Append("',:created_by," + DBSyntax.GetSysdateSyntax() + ",'P')");
                    ExecuteDMLWithBindParameters(insertSql.ToString(), command, new OracleParameter("created_by", UserGlobals.GetUserName()));
                }
            }
        }
        /// <summary>
        /// Writes a single 'A' installment from EffectiveDate to expiry with the full benefit
        /// amounts and no discount.
        /// </summary>
        public void CreateBenefitInstallmentsforAdditionItems(DocumentHeaderModel model, int item_no, int benefit_code, DateTime EffectiveDate, OracleCommand command)
        {
            double GROSS_CONTRIBUTION = 0, WAKALA_AMOUNT = 0, QUOTA_SHARE_CONTRIBUTION = 0, OSF = 0, PTF = 0;

            string strsql = "SELECT GROSS_CONTRIBUTION GROSS_CONTRIBUTION, " + DBSyntax.NVL + "(GROSS_CONTRIBUTION,0) - " + DBSyntax.NVL + "(NET_CONTRIBUTION ,0) WAKALA_FEE, " + DBSyntax.NVL + "(QUOTA_SHARE_CONTRIBUTION,0) QUOTA_SHARE_CONTRIBUTION FROM GLAS_DOC_INSURED_BENEFIT_T " + model.GetWhereCond;
            strsql = strsql + " and ITEM_NO=" + item_no.ToString() + " and BENEFIT_CODE= " + benefit_code.ToString();
            System.Data.DataTable dt = DB.ExecuteQuery(strsql, command);
            if (dt.Rows.Count > 0)
            {
                try
                {
                    GROSS_CONTRIBUTION = Convert.ToDouble(dt.Rows[0][0].ToString());
                }
                catch (Exception)
                {
                    GROSS_CONTRIBUTION = 0;
                }
                try
                {
                    WAKALA_AMOUNT = Convert.ToDouble(dt.Rows[0][1].ToString());
                }
                catch (Exception)
                {
                    WAKALA_AMOUNT = 0;
                }
                try
                {
                    QUOTA_SHARE_CONTRIBUTION = Convert.ToDouble(dt.Rows[0][2].ToString());
                }
                catch (Exception)
                {
                    QUOTA_SHARE_CONTRIBUTION = 0;
                }
                OSF = GROSS_CONTRIBUTION - WAKALA_AMOUNT;
                // With no discount on this path, PTF is the whole wakala amount, and OSF plus PTF
                // equals gross.
                PTF = WAKALA_AMOUNT;
            }

            DateTime ExpiryDate = model.ExpiryDate.ToDateTime("dd/MM/yyyy").Value;

            if (GROSS_CONTRIBUTION != 0)
            {
                // Inclusive span from the effective date to expiry; for example, 01/07/2023 to
                // 31/12/2023 gives 183 + 1 = 184 days.
                double Days = (ExpiryDate - EffectiveDate).TotalDays + 1; 

                DocInstallmentDataModel oDocInst = new DocInstallmentDataModel();
                oDocInst.SERIAL_NO = 1;
                oDocInst.DUE_DATE = EffectiveDate.ToString("dd/MM/yyyy");
                oDocInst.PERIOD_END_DATE = ExpiryDate.ToString("dd/MM/yyyy");
                oDocInst.INSTALLMENT_DAYS = Days;
                oDocInst.GROSS_CONTRIBUTION = GROSS_CONTRIBUTION;
                oDocInst.WAKALA_AMOUNT = WAKALA_AMOUNT;
                oDocInst.QUOTA_SHARE_CONTRIBUTION = QUOTA_SHARE_CONTRIBUTION;
                oDocInst.OSF = PTF;
                oDocInst.PTF = OSF;
                oDocInst.DISCOUNT = 0;
                // After-discount equals gross because DISCOUNT is fixed at 0.
                oDocInst.GROSS_AFTER_DISCOUNT = GROSS_CONTRIBUTION;
                var strSQlPKCols = DocHeaderUtility.GetPKColsForInsert();
                var strSQlPKVals = DocHeaderUtility.GetPKValsForInsert(model);

                var insertSql = new StringBuilder(" Insert into GLAS_DOC_ITEM_BENEFIT_INSTMT_T(");
                insertSql.Append(strSQlPKCols).Append(",ITEM_NO,BENEFIT_CODE, SERIAL_NO, DUE_DATE,PERIOD_END_DATE, INSTALLMENT_DAYS,GROSS_CONTRIBUTION, WAKALA_AMOUNT,QUOTA_SHARE_CONTRIBUTION,OSF,PTF, SPECIAL_DISCOUNT,GROSS_CONT_AFTER_DISC\t,CREATED_BY, CREATION_DATE,installment_type)");
                insertSql.Append("Values (").Append(strSQlPKVals).Append(",").Append(item_no).Append(",").Append(benefit_code).Append(",'").Append(oDocInst.SERIAL_NO).Append("',to_date('");
                insertSql.Append(oDocInst.DUE_DATE).Append("','" + DateFormats.DD_MM_YYYY + "'),to_date('").Append(oDocInst.PERIOD_END_DATE).Append("','" + DateFormats.DD_MM_YYYY + "'),'");
                // installment_type 'A' sets these rows apart from the 'P' rows written by the two
                // methods above.
                insertSql.Append(oDocInst.INSTALLMENT_DAYS).Append("','").Append(oDocInst.GROSS_CONTRIBUTION).Append("','").Append(oDocInst.WAKALA_AMOUNT).Append("','").Append(oDocInst.QUOTA_SHARE_CONTRIBUTION).Append("','").Append(oDocInst.OSF).Append("','").Append(oDocInst.PTF).Append("','").Append(oDocInst.DISCOUNT).Append("','").Append(oDocInst.GROSS_AFTER_DISCOUNT).Append("',:created_by,").Append(DBSyntax.GetSysdateSyntax()).Append(",'A')");
                ExecuteDMLWithBindParameters(insertSql.ToString(), command, new OracleParameter("created_by", UserGlobals.GetUserName()));
            }
        }

        /// <summary>
        /// Runs a query on a new command created from the caller's connection and returns the rows
        /// filled by an OracleDataAdapter. The command and the adapter are both disposed before the
        /// table is returned.
        /// </summary>
        private static DataTable QueryWithBindParameters(string sql, OracleCommand command, params OracleParameter[] parameters)
        {
            using (OracleCommand cmd = command.Connection.CreateCommand())
            {
                cmd.CommandText = sql;
                // ODP.NET binds parameters by position by default. BindByName makes :branch_code
                // match by name, even when it appears twice in one statement.
                cmd.BindByName = true;
                cmd.Parameters.AddRange(parameters);
                DataTable table = new DataTable();
                using (OracleDataAdapter adapter = new OracleDataAdapter(cmd))
                {
                    adapter.Fill(table);
                }
                return table;
            }
        }

        /// <summary>
        /// The DML counterpart of the query helper: it uses a new command on the caller's
        /// connection with named binding, and it discards the affected-row count.
        /// </summary>
        private static void ExecuteDMLWithBindParameters(string sql, OracleCommand command, params OracleParameter[] parameters)
        {
            using (OracleCommand cmd = command.Connection.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.BindByName = true;
                cmd.Parameters.AddRange(parameters);
                cmd.ExecuteNonQuery();
            }
        }
    }
}
