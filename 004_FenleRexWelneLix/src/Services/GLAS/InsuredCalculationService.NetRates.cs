/*
 * Looks up GLAS treaty rates, discounts and loadings for a document and writes computed rates and
 * contributions back to the document's benefit and insured-benefit tables. Every query is built as
 * SQL text and run through the OracleCommand the caller passes in. Each lookup takes the first row
 * of its result and falls back to 0 when nothing matches. UpdateNetRateOnBenefit works one benefit
 * at a time: it totals the insured rows, derives document-level gross and net rates, pushes them
 * down to each insured row with retention and quota-share splits, then sums the insured rows back
 * into the benefit row. The delete methods clear document child tables using a where condition
 * taken from the document header model.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.CyveNo;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class InsuredCalculationService
    {
        #region GLAS Related

        /// <summary>
        /// Returns the Rate of the first loading row that matches organisation, treaty detail,
        /// benefit and class code, or 0.00 when no row matches. All four values are placed inside
        /// quotes, so they are compared as text.
        /// </summary>
        public double GetClassLoadingRate(string Org_Id, string BenefitCode, string TreatyDetailCode, string Occupation_Code, OracleCommand command)
        {
            var rate = 0.00;
            StringBuilder strBuilder = new StringBuilder(" select Rate from GLAS_TREATY_BENF_LOADING_T  ");
            strBuilder.Append(" where Org_id= '").Append(Org_Id).Append("'  ");
            strBuilder.Append(" AND TREATY_DETAIL_CODE = '").Append(TreatyDetailCode).Append("'  ");
            strBuilder.Append(" AND BENEFIT_CODE= '").Append(BenefitCode).Append("' ");
            strBuilder.Append(" and CLASS_CODE= '").Append(Occupation_Code).Append("' ");
            // Only the first row is read, so if several loading rows share these keys, the one
            // used depends on the order the database returns them.
            DataTable dt = DB.ExecuteQuery(strBuilder.ToString(), command);
            if (dt.Rows.Count > 0)
            {
                rate = double.Parse(dt.Rows[0][0].ToString());
            }
            return rate;
        }

        /// <summary>
        /// Chooses which rate filter to apply from the RATE_BASED_ON value in the treaty benefit
        /// mapping. Returns the first matching RATE, or 0 when the rate query finds no row or the
        /// rate is null.
        /// </summary>
        public double GetNetRate(int age, string BenefitCode, string TreatyDetailCode, DocumentHeaderModel model, string Smoker_Type, string Gender, double SA, OracleCommand command = null)
        {
            StringBuilder strBuilder = new StringBuilder("select RATE_BASED_ON from GLAS_TREATY_BENEFIT_MAPPING_T  ");
            strBuilder.Append(" where ORG_ID='").Append(model.OrgId).Append("'  ");
            strBuilder.Append(" and Treaty_Detail_Code= '").Append(TreatyDetailCode).Append("'  ");
            strBuilder.Append(" And BENEFIT_CODE = '").Append(BenefitCode).Append("' ");
            DataTable dt = DB.ExecuteQuery(strBuilder.ToString(), command);
            // Rate_Based stays empty when the mapping has no row for this organisation, treaty
            // detail and benefit.
            string Rate_Based = "";
            if (dt.Rows.Count > 0)
            {
                Rate_Based = dt.Rows[0][0].ToString();
            }

            // Code "4" is the only branch that joins the SA-and-age rate table c. Age must fall in
            // c's age band and SA in b's sum-insured band, and smoker type and gender are matched
            // on c. It also filters b.ACTIVE by 'Y', where the other branches use '1'.
            if (Rate_Based == "4")
            {
                strBuilder = new StringBuilder(" select c.RATE  from GLAS_DOC_BENEFIT_T a ");
                strBuilder.Append(" ,GLAS_TREATY_BENEFIT_RATES_T b, GLAS_TREATY_BNFT_SA_AGE_RATES c ");
                // The where clause for alias a is built from the model's where parameters, and the
                // same parameter set is passed to ExecuteQuery at the end, so every branch starts
                // with this call.
                strBuilder.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
                strBuilder.Append(" and a.ORG_ID = b.ORG_ID ");
                strBuilder.Append(" and a.TREATY_DETAIL_CODE = b.TREATY_DETAIL_CODE ");
                strBuilder.Append(" and a.BENEFIT_CODE = b.BENEFIT_CODE ");
                strBuilder.Append("  and b.ORG_ID = c.ORG_ID ");
                strBuilder.Append(" and b.TREATY_DETAIL_CODE = c.TREATY_DETAIL_CODE ");
                strBuilder.Append(" and b.BENEFIT_CODE = c.BENEFIT_CODE ");
                strBuilder.Append(" and b.RATE_CODE = c.RATE_CODE ");
                strBuilder.Append(" and b.ACTIVE ='Y' ");
                // age and SA are appended as literal numbers wrapped in to_number. BETWEEN makes
                // both ends of each band inclusive.
                strBuilder.Append(" and ((to_number(").Append(age).Append(") between c.age_from and c.age_to)) ");
                strBuilder.Append(" and ((to_number(").Append(SA).Append(") between b.SUM_INSURED_FROM and B.SUM_INSURED_TO)) ");
                strBuilder.Append(" and c.SMOKER_TYPE ='").Append(Smoker_Type).Append("'");
                strBuilder.Append(" and c.GENDER ='").Append(Gender).Append("'");

                strBuilder.Append(" and a.BENEFIT_CODE='").Append(BenefitCode).Append("' ");
            }
            else if (Rate_Based == "3")
            {
                // Code "3" matches age band, smoker type and gender on b, with no sum-insured
                // band.
                strBuilder = new StringBuilder(" select b.RATE  from GLAS_DOC_BENEFIT_T a ");
                strBuilder.Append(" ,GLAS_TREATY_BENEFIT_RATES_T b ");
                strBuilder.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
                strBuilder.Append(" and a.ORG_ID = b.ORG_ID ");
                strBuilder.Append(" and a.TREATY_DETAIL_CODE = b.TREATY_DETAIL_CODE ");
                strBuilder.Append(" and a.BENEFIT_CODE = b.BENEFIT_CODE ");
                strBuilder.Append(" and a.BENEFIT_CODE='").Append(BenefitCode).Append("' ");
                strBuilder.Append(" and ((to_number(").Append(age).Append(") between b.age_from and b.age_to)) ");
                strBuilder.Append(" and b.SMOKER_TYPE ='").Append(Smoker_Type).Append("'");
                strBuilder.Append(" and b.GENDER ='").Append(Gender).Append("'");

                strBuilder.Append(" and b.ACTIVE='1' ");
            }
            else if (Rate_Based == "5")
            {
                // Code "5" matches only the occupational class from model.OccupationalClass and
                // ignores age, SA, smoker type and gender.
                strBuilder = new StringBuilder(" select b.RATE  from GLAS_DOC_BENEFIT_T a ");
                strBuilder.Append(" ,GLAS_TREATY_BENEFIT_RATES_T b ");
                strBuilder.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
                strBuilder.Append(" and a.ORG_ID = b.ORG_ID ");
                strBuilder.Append(" and a.TREATY_DETAIL_CODE = b.TREATY_DETAIL_CODE ");
                strBuilder.Append(" and a.BENEFIT_CODE = b.BENEFIT_CODE ");
                strBuilder.Append(" AND b.CLASS_CODE='").Append(model.OccupationalClass).Append("'");
                strBuilder.Append(" and a.BENEFIT_CODE='").Append(BenefitCode).Append("' ");
                strBuilder.Append(" and b.ACTIVE='1' ");
            }
            else if (Rate_Based == "2")
            {
                // Code "2" matches smoker type and gender only.
                strBuilder = new StringBuilder(" select b.RATE from GLAS_DOC_BENEFIT_T a ");
                strBuilder.Append(" ,GLAS_TREATY_BENEFIT_RATES_T b ");
                strBuilder.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
                strBuilder.Append(" and a.ORG_ID = b.ORG_ID ");
                strBuilder.Append(" and a.TREATY_DETAIL_CODE = b.TREATY_DETAIL_CODE ");
                strBuilder.Append(" and a.BENEFIT_CODE = b.BENEFIT_CODE ");
                strBuilder.Append(" and b.SMOKER_TYPE ='").Append(Smoker_Type).Append("'");
                strBuilder.Append(" and b.GENDER ='").Append(Gender).Append("'");

                strBuilder.Append(" and a.BENEFIT_CODE='").Append(BenefitCode).Append("' ");
                strBuilder.Append(" and b.ACTIVE='1' ");
            }
            else if (Rate_Based == "1")
            {
                // Code "1" matches smoker type, gender and sum-insured band, without age.
                strBuilder = new StringBuilder(" select b.RATE from GLAS_DOC_BENEFIT_T a ");
                strBuilder.Append(" ,GLAS_TREATY_BENEFIT_RATES_T b ");
                strBuilder.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
                strBuilder.Append(" and a.ORG_ID = b.ORG_ID ");
                strBuilder.Append(" and a.TREATY_DETAIL_CODE = b.TREATY_DETAIL_CODE ");
                strBuilder.Append(" and a.BENEFIT_CODE = b.BENEFIT_CODE ");
                strBuilder.Append(" and b.SMOKER_TYPE ='").Append(Smoker_Type).Append("'");
                strBuilder.Append(" and b.GENDER ='").Append(Gender).Append("'");

                strBuilder.Append(" and ((to_number(").Append(SA).Append(") between b.SUM_INSURED_FROM and B.SUM_INSURED_TO)) ");


                strBuilder.Append(" and a.BENEFIT_CODE='").Append(BenefitCode).Append("' ");
                strBuilder.Append(" and b.ACTIVE='1' ");
            }

            dt = DB.ExecuteQuery(strBuilder.ToString(), model.GetWhereParams, command);
            double RATE = 0;
            if (dt.Rows.Count > 0)
            {
                // A null RATE leaves the result at 0 instead of being converted.
                if (dt.Rows[0][0] != DBNull.Value)
                {
                    RATE = Convert.ToDouble(dt.Rows[0][0].ToString());
                }
            }
            return RATE;
        }

        /// <summary>
        /// Returns the volume discount percentage for the lives band of the treaty. An Issue_Count
        /// above 0 reads the renewal column; 0 or less reads the new-business column. Returns 0
        /// when no row matches or the value is null.
        /// </summary>
        public double GetVolumeDiscount(string Org, int Issue_Count, string Benefit_Type, int No_of_Lives, string TreatyDetail_Code, OracleCommand command)
        {
            StringBuilder strBuilder = new StringBuilder("");
            if (Issue_Count > 0)
            {
                strBuilder = new StringBuilder("select b.DISCOUNT_RENEWAL from  GLAS_TREATY_VOL_DISC_T a, GLAS_TREATY_VOL_DISC_DTL_T b");
            }
            else
            {
                strBuilder = new StringBuilder("select b.DISCOUNT_NEW from  GLAS_TREATY_VOL_DISC_T a, GLAS_TREATY_VOL_DISC_DTL_T b");
            }
            // Org and TreatyDetail_Code are appended without quotes, unlike Benefit_Type, so they
            // are compared as numbers and must hold numeric text.
            strBuilder.Append(" Where a.ORG_ID =").Append(Org);
            strBuilder.Append(" and a.TREATY_DETAIL_CODE =").Append(TreatyDetail_Code);
            // Bands are inclusive: 50 lives matches both a 1–50 band and a 50–99 band, and only
            // the first returned row is used.
            strBuilder.Append(" and  ").Append(No_of_Lives).Append(" between a.NO_OF_LIVES_FROM and a.NO_OF_LIVES_TO");
            strBuilder.Append(" and b.BENEFIT_TYPE_CODE ='").Append(Benefit_Type).Append("'");
            strBuilder.Append(" and a.ORG_ID = b.ORG_ID");
            strBuilder.Append(" and a.TREATY_DETAIL_CODE = b.TREATY_DETAIL_CODE");
            strBuilder.Append(" and a.DISCOUNT_CODE = b.DISCOUNT_CODE");
            double discount = 0;
            DataTable dt = DB.ExecuteQuery(strBuilder.ToString(), command);
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0] != DBNull.Value)
                {
                    discount = Convert.ToDouble(dt.Rows[0][0].ToString());

                }
            }
            return discount;
        }

        /// <summary>
        /// Sums SUM_INSURED and takes its maximum over the document's insured items, then passes
        /// the total and No_of_Lives to CalculateFCL. The result is capped at the largest single
        /// sum insured. Returns 0 when there are no items or the total is not positive.
        /// </summary>
        public double UpdateFCL(DocumentHeaderModel model, OracleCommand command, int No_of_Lives)
        {
            string whereClause = model.GetWhereCond;
            // whereClause is joined directly to the table name, so GetWhereCond must supply its
            // own leading space and WHERE keyword.
            string query = "select Sum(SUM_INSURED), MAX(SUM_INSURED) MAX_SA from GLAS_DOC_INSURED_ITEMS_T" + whereClause;

            DataTable dt = DB.ExecuteQuery(query, command);
            
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                double TotalSA = 0;
                double MaxSumInsured = 0;
                double FCL = 0;
                // SUM is null only when no non-null SUM_INSURED exists, and MAX is null in the
                // same case, so both are parsed together.
                if (dr[0] != DBNull.Value)
                {
                    TotalSA = double.Parse(dr[0].ToString());
                    MaxSumInsured = double.Parse(dr["MAX_SA"].ToString());
                }
                if (TotalSA > 0)
                {
                    FCL = CalculateFCL(No_of_Lives, TotalSA, model, command);
                    // If CalculateFCL returns 500000 and the largest sum insured is 300000, the
                    // method returns 300000. A result of 200000 is returned unchanged.
                    if (FCL > MaxSumInsured)
                    {
                        FCL = MaxSumInsured;
                    }
                    return FCL;
                }
            }
            return 0;
        }

        /// <summary>
        /// Recomputes rates and contributions for each entry of benefitModel in array order,
        /// issuing several updates per benefit on the caller's command. FCL is written as given
        /// onto each benefit row that takes the rate-deriving path.
        /// </summary>
        public void UpdateNetRateOnBenefit(DocumentHeaderModel model, OracleCommand command, BenefitDataModel[] benefitModel, double CommissionRate, double ExpenseMargin, double FCL)
        {
            var whereClause = model.GetWhereCond;
            double totalContribution = 0;
            double TotalSA = 0;
            double expense = 0;
            double expenseMarginAmount = 0;
            double totalContributionGrossRate = 0;
            double BasicBenefitSA = 0;
            double NetRate = 0;
            double NetRateXXX = 0;
            double GrossRate = 0;
            double GrossRateXXX = 0;
            // The caller's margin is kept here because the else branch below replaces
            // ExpenseMargin with each benefit's own LOADING_PERCENT.
            double callerExpenseMargin = ExpenseMargin;
            // 1 Fetch Benefitwise Premium\Net Consrtribution, TotalSA
            for (int j = 0; j < benefitModel.Length; j++)
            {
                // Resetting at the start of each pass stops one benefit's margin and rates from
                // carrying into the next benefit.
                ExpenseMargin = callerExpenseMargin;
                GrossRate = 0;
                NetRate = 0;
                GrossRateXXX = 0;
                NetRateXXX = 0;

                // SUM wrapped in NVL with no GROUP BY always returns exactly one row, so Rows[0]
                // exists even when no insured rows match. Rows with zero net contribution are left
                // out of both sums.
                StringBuilder strQuery = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(SUM(NET_CONTRIBUTION),0), ").Append(DBSyntax.NVL).Append("(SUM(SUM_ASSURED),0) from GLAS_DOC_INSURED_BENEFIT_T InsuredBenefit").Append(whereClause);
                strQuery.Append(" AND  InsuredBenefit.benefit_code =").Append(benefitModel[j].BENEFIT_CODE).Append(" AND NET_CONTRIBUTION <> 0");

                DataTable dt = DB.ExecuteQuery(strQuery.ToString(), command);

                totalContribution = double.Parse(dt.Rows[0][0].ToString());//(No. of Lives 'n' that Benefit)
                TotalSA = double.Parse(dt.Rows[0][1].ToString());//(No. of Lives 'n' that Benefit)
                // BasicBenefitSA is never reset inside the loop. Benefits after the basic one in
                // the array see its total SA; benefits before it see the starting 0.
                if (benefitModel[j].IsBasic) BasicBenefitSA = TotalSA;

                // Commission is a percentage of net contribution: 10000 at a rate of 10 gives
                // 1000.
                expense = totalContribution * CommissionRate / 100;

                // Benefits whose included insured rows total 0 SA are skipped entirely, so their
                // benefit and insured rows keep their existing values.
                if (TotalSA > 0)
                {
                    GrossRate = benefitModel[j].GROSS_RATE; //(Both Gross Rate & Net Rate, same of that benefit)
                    NetRate = benefitModel[j].NET_RATE;

                    GrossRateXXX = GrossRate;
                    NetRateXXX = NetRate;

                    // When this condition fails, the benefit's stored gross and net rates are used
                    // unchanged.
                    if (benefitModel[j].TREATY_TYPE != "F" && CalcMode != "Y" && !model.IsAlteration)//Only for NOn-Proft. Calculate based on Expense Margin.
                    {
                        // Gross-up example: contribution 10000 plus expense 1000 at a margin of 12
                        // gives 11000 / 0.88 = 12500, and the margin amount is 1500. Rates are per
                        // 1000 SA, so on 5,000,000 SA the gross rate is 2.5 and the net rate is
                        // 2.0.
                        totalContributionGrossRate = (totalContribution + expense) / (1 - ExpenseMargin / 100);
                        expenseMarginAmount = totalContributionGrossRate - (totalContribution + expense);
                        GrossRateXXX = totalContributionGrossRate / TotalSA * 1000; //(for 'n' lives)
                        NetRateXXX = totalContribution / TotalSA * 1000;

                        // GR and NR hold the rates before adjustment. Each discount or loading is
                        // a percentage of that base, so they add rather than compound: a net rate
                        // of 2.0 with volume discount 10 and claim loading 5 ends at 1.9.
                        var GR = GrossRateXXX;
                        var NR = NetRateXXX;


                        if (benefitModel[j].Volume_Discount > 0)
                        {
                            NetRateXXX = NetRateXXX - (NR * benefitModel[j].Volume_Discount) / 100;
                            GrossRateXXX = GrossRateXXX - (GR * benefitModel[j].Volume_Discount) / 100;
                        }

                        if (benefitModel[j].ClaimLoading > 0)
                        {
                            NetRateXXX = NetRateXXX + (NR * benefitModel[j].ClaimLoading) / 100;
                            GrossRateXXX = GrossRateXXX + (GR * benefitModel[j].ClaimLoading) / 100;
                        }

                        if (benefitModel[j].ClaimDiscount > 0)
                        {
                            NetRateXXX = NetRateXXX - (NR * benefitModel[j].ClaimDiscount) / 100;
                            GrossRateXXX = GrossRateXXX - (GR * benefitModel[j].ClaimDiscount) / 100;
                        }

                        // The rounded rates are written to the benefit row. The unrounded XXX
                        // values are what the insured rows receive below.
                        GrossRate = RoundingExtensions.Round(GrossRateXXX, Convert.ToInt32(benefitModel[j].NetRounding));
                        NetRate = RoundingExtensions.Round(NetRateXXX, Convert.ToInt32(benefitModel[j].NetRounding));


                        strQuery = new StringBuilder("Update GLAS_DOC_BENEFIT_T GDBT ");
                        strQuery.Append(" Set  NET_RATE = ").Append(NetRate);
                        strQuery.Append(" , GROSS_RATE = ").Append(GrossRate);
                        strQuery.Append(", COMMISION_AMOUNT =").Append(RoundingExtensions.Round(expense, 2));
                        strQuery.Append(", EXPENSE_MARGIN_AMOUNT =").Append(RoundingExtensions.Round(expenseMarginAmount, 2));

                        // For non-annual, new (endorsement "0"), non-credit-shield documents,
                        // contributions are scaled by DocumentDays/365.25. For example, 10000 over
                        // 182 days gives about 4982.89. Otherwise the full amounts are stored.
                        if (!model.IsPeriodTypeAnnual && model.EndorsementNo == "0" && !model.IsCreditSheildProduct)
                        {
                            strQuery.Append(", NET_CONTRIBUTION =").Append(RoundingExtensions.Round((totalContribution * model.DocumentDays) / 365.25, 4));
                            strQuery.Append(", GROSS_CONTRIBUTION =").Append(RoundingExtensions.Round((totalContributionGrossRate * model.DocumentDays) / 365.25, 4));
                        }
                        else
                        {
                            strQuery.Append(", NET_CONTRIBUTION =").Append(RoundingExtensions.Round(totalContribution, 4));
                            strQuery.Append(", GROSS_CONTRIBUTION =").Append(RoundingExtensions.Round(totalContributionGrossRate, 4));
                        }


                        strQuery.Append(", FREE_COVER_LIMIT =").Append(FCL);

                        strQuery.Append(", VOLUME_DISCOUNT =").Append(benefitModel[j].Volume_Discount);
                        strQuery.Append(", CLASS_WISE_LOADING =").Append(benefitModel[j].ClassWiseLoading);

                        strQuery.Append(", BENEFIT_TOTAL_SA =").Append(TotalSA);
                        strQuery.Append(", BASIC_BENEFIT_SA =").Append(BasicBenefitSA);
                        // Scales the gross rate by this benefit's share of the basic SA. A gross
                        // rate of 2.5 with benefit SA 2,000,000 and basic SA 5,000,000 gives 1.0.
                        strQuery.Append(", RATE_BASED_ON_BASIC_SA =").Append(RoundingExtensions.Round(GrossRate * (TotalSA / (BasicBenefitSA)), Convert.ToInt32(benefitModel[j].NetRounding)));
                        strQuery.Append(", LOADING_PERCENT =").Append(ExpenseMargin);

                        strQuery.Append(whereClause).Append(" ANd GDBT.BENEFIT_CODE=").Append(benefitModel[j].BENEFIT_CODE);
                        DB.ExecuteDML(strQuery.ToString(), command);
                    }
                    else
                    {
                        // This branch stores the benefit's own LOADING_PERCENT as the margin used
                        // in the roll-up at the end of the pass. Gross contribution is rebuilt
                        // from the stored gross rate: 5,000,000 SA at 2.5 gives 12500. The expense
                        // written is gross minus net.
                        ExpenseMargin = benefitModel[j].LOADING_PERCENT;
                        totalContributionGrossRate = (TotalSA * GrossRateXXX / 1000);
                        expense = totalContributionGrossRate - totalContribution;

                        strQuery = new StringBuilder("Update GLAS_DOC_BENEFIT_T GDBT ");
                        strQuery.Append(" Set  ");
                        strQuery.Append(" EXPENSE_MARGIN_AMOUNT =").Append(RoundingExtensions.Round(expense, 2));
                        if (!model.IsPeriodTypeAnnual && model.EndorsementNo == "0" && !model.IsCreditSheildProduct)
                        {
                            strQuery.Append(", NET_CONTRIBUTION =").Append(RoundingExtensions.Round((totalContribution * model.DocumentDays) / 365.25, 4));
                            strQuery.Append(", GROSS_CONTRIBUTION =").Append(RoundingExtensions.Round((totalContributionGrossRate * model.DocumentDays) / 365.25, 4));
                        }
                        else
                        {
                            strQuery.Append(", NET_CONTRIBUTION =").Append(RoundingExtensions.Round(totalContribution, 4));
                            strQuery.Append(", GROSS_CONTRIBUTION =").Append(RoundingExtensions.Round(totalContributionGrossRate, 4));
                        }

                        strQuery.Append(", BENEFIT_TOTAL_SA =").Append(TotalSA);
                        strQuery.Append(", BASIC_BENEFIT_SA =").Append(BasicBenefitSA);
                        strQuery.Append(", RATE_BASED_ON_BASIC_SA =").Append(RoundingExtensions.Round(benefitModel[j].GROSS_RATE * (TotalSA / (BasicBenefitSA)), Convert.ToInt32(benefitModel[j].NetRounding)));

                        strQuery.Append(whereClause + " ANd GDBT.BENEFIT_CODE=").Append(benefitModel[j].BENEFIT_CODE);
                        DB.ExecuteDML(strQuery.ToString(), command);
                    }

                    // QUOTA_SHARE here holds the retained percentage: 100 minus the benefit's
                    // quota share.
                    double QUOTA_SHARE = 100 - benefitModel[j].QUOTA_SHARE;
                    double RETENTION_PER = benefitModel[j].COMPANY_RETENTION;
                    double QUOTA_SHARE_LIMIT = benefitModel[j].QUOTA_SHARE_LIMIT;

                    strQuery = new StringBuilder("Update GLAS_DOC_INSURED_BENEFIT_T");

                    strQuery.Append(" Set ");
                    strQuery.Append("  GROSS_RATE =").Append(GrossRateXXX);
                    // GR_AS_PER_BSA uses the rounded GrossRate, while GROSS_RATE above gets the
                    // unrounded value. Rows with BASIC_SA of 0 get 0.
                    strQuery.Append(" , GR_AS_PER_BSA =case when BASIC_SA=0 then 0 else ").Append(GrossRate + "*(SUM_ASSURED/BASIC_SA) end");
                    // The first matching case sets each insured row's gross contribution. Credit
                    // shield uses a monthly amount, dividing by 1000*12. Alterations prorate by
                    // ITEM_EFFECTIVE_DAYS, treating a full year (366 in a leap-year policy, 365
                    // otherwise) as 365.25 so a whole year yields the full annual amount.
                    // Non-annual new documents prorate by DocumentDays; everything else is annual.
                    // SA 100000 at 2.5 gives 250 annually, or about 20.83 for credit shield.
                    if (model.IsCreditSheildProduct) strQuery.Append(", GROSS_CONTRIBUTION = Round(SUM_ASSURED*").Append(GrossRateXXX + "/ (1000*12), ").Append(Convert.ToInt32(benefitModel[j].NetRounding) + ") ");
                    else if (model.IsAlteration && model.IsLeapYearPolicy) strQuery.Append(", GROSS_CONTRIBUTION = Round((SUM_ASSURED*").Append(GrossRateXXX + "/ 1000)*case when ITEM_EFFECTIVE_DAYS=366 then 365.25 else ITEM_EFFECTIVE_DAYS end /365.25, ").Append(Convert.ToInt32(benefitModel[j].NetRounding) + ") ");
                    else if (model.IsAlteration && !model.IsLeapYearPolicy) strQuery.Append(", GROSS_CONTRIBUTION = Round((SUM_ASSURED*").Append(GrossRateXXX + "/ 1000)*case when ITEM_EFFECTIVE_DAYS=365 then 365.25 else ITEM_EFFECTIVE_DAYS end /365.25, ").Append(Convert.ToInt32(benefitModel[j].NetRounding) + ") ");
                    else if (!model.IsPeriodTypeAnnual && model.EndorsementNo == "0" && !model.IsCreditSheildProduct) strQuery.Append(", GROSS_CONTRIBUTION = Round((SUM_ASSURED*").Append(GrossRateXXX + "/ 1000) * ").Append(model.DocumentDays).Append(" / 365.25 , ").Append(Convert.ToInt32(benefitModel[j].NetRounding) + ") ");
                    else strQuery.Append(", GROSS_CONTRIBUTION = Round(SUM_ASSURED*").Append(GrossRateXXX + "/ 1000, ").Append(Convert.ToInt32(benefitModel[j].NetRounding) + ") ");

                    // Only CALCULATION_BASIS "1" rewrites net rate and net contribution on insured
                    // rows. Otherwise the existing NET_CONTRIBUTION stays, and the split and
                    // roll-up below read that value.
                    if (benefitModel[j].CALCULATION_BASIS == "1")
                    {
                        strQuery.Append(", NET_RATE =").Append(NetRateXXX);
                        if (model.IsCreditSheildProduct) strQuery.Append(", NET_CONTRIBUTION = Round(SUM_ASSURED *").Append(NetRateXXX + "/ (1000*12), ").Append(Convert.ToInt32(benefitModel[j].NetRounding) + ") ");
                        else if (model.IsAlteration && model.IsLeapYearPolicy) strQuery.Append(", NET_CONTRIBUTION = Round((SUM_ASSURED *").Append(NetRateXXX + "/ 1000)*case when ITEM_EFFECTIVE_DAYS=366 then 365.25 else ITEM_EFFECTIVE_DAYS end/365.25, ").Append(Convert.ToInt32(benefitModel[j].NetRounding) + ") ");
                        else if (model.IsAlteration && !model.IsLeapYearPolicy) strQuery.Append(", NET_CONTRIBUTION = Round((SUM_ASSURED *").Append(NetRateXXX + "/ 1000)*case when ITEM_EFFECTIVE_DAYS=365 then 365.25 else ITEM_EFFECTIVE_DAYS end/365.25, ").Append(Convert.ToInt32(benefitModel[j].NetRounding) + ") ");
                        else if (!model.IsPeriodTypeAnnual && model.EndorsementNo == "0" && !model.IsCreditSheildProduct) strQuery.Append(", NET_CONTRIBUTION = Round((SUM_ASSURED*").Append(NetRateXXX + "/ 1000) * ").Append(model.DocumentDays).Append(" / 365.25 , ").Append(Convert.ToInt32(benefitModel[j].NetRounding) + ") ");
                        else strQuery.Append(", NET_CONTRIBUTION = Round(SUM_ASSURED *").Append(NetRateXXX + "/ 1000, ").Append(Convert.ToInt32(benefitModel[j].NetRounding) + ") ");
                    }
                    // RETENTION_SA is the lesser of the rounded retained share and
                    // COMPANY_RETENTION. QUOTA_SHARE_SA is the lesser of the remaining SA and
                    // QUOTA_SHARE_LIMIT. Example: quota share 70 leaves 30 retained, so SA
                    // 1,000,000 gives 300,000, capped at a retention of 250,000. The remaining
                    // 750,000 is capped at a limit of 600,000, leaving 150,000 in neither column.
                    strQuery.Append(", RETENTION_SA = case when Round((").Append(QUOTA_SHARE).Append(" * SUM_ASSURED) / 100, ").Append(Convert.ToInt32(benefitModel[j].NetRounding)).Append(") > ").Append(RETENTION_PER).Append(" then ").Append(RETENTION_PER).Append(" else Round((").Append(QUOTA_SHARE).Append(" * SUM_ASSURED) / 100, ").Append(Convert.ToInt32(benefitModel[j].NetRounding)).Append(") end");
                    strQuery.Append(", QUOTA_SHARE_SA = case when SUM_ASSURED-case when Round((").Append(QUOTA_SHARE).Append(" * SUM_ASSURED) / 100, ").Append(Convert.ToInt32(benefitModel[j].NetRounding)).Append(") > ").Append(RETENTION_PER).Append(" then ").Append(RETENTION_PER).Append(" else Round((").Append(QUOTA_SHARE).Append(" * SUM_ASSURED) / 100, ").Append(Convert.ToInt32(benefitModel[j].NetRounding)).Append(") end > ").Append(QUOTA_SHARE_LIMIT).Append(" then ").Append(QUOTA_SHARE_LIMIT).Append(" else SUM_ASSURED-case when Round((").Append(QUOTA_SHARE).Append(" * SUM_ASSURED) / 100, ").Append(Convert.ToInt32(benefitModel[j].NetRounding)).Append(") > ").Append(RETENTION_PER).Append(" then ").Append(RETENTION_PER).Append(" else Round((").Append(QUOTA_SHARE).Append(" * SUM_ASSURED) / 100, ").Append(Convert.ToInt32(benefitModel[j].NetRounding)).Append(") end end");
                    strQuery.Append(whereClause).Append(" ANd BENEFIT_CODE=").Append(benefitModel[j].BENEFIT_CODE);
                    DB.ExecuteDML(strQuery.ToString(), command);

                    // To Update the Retention & QUOTA_SHARE Contribution Based upon SA
                    strQuery = new StringBuilder("Update GLAS_DOC_INSURED_BENEFIT_T");
                    strQuery.Append(" Set ");
                    // This must be a separate statement after the previous update, because it
                    // reads the RETENTION_SA, QUOTA_SHARE_SA and NET_CONTRIBUTION just written.
                    // Net contribution 2000 with a retention of 250,000 on SA 1,000,000 gives 500.
                    // Rows with zero SA get 0.
                    strQuery.Append(" RETENTION_CONTRIBUTION = CASE WHEN SUM_ASSURED = 0 THEN 0 ELSE Round(( NET_CONTRIBUTION * RETENTION_SA) / SUM_ASSURED, ").Append(Convert.ToInt32(benefitModel[j].NetRounding) + ") end");
                    strQuery.Append(", QUOTA_SHARE_CONTRIBUTION = CASE WHEN SUM_ASSURED = 0 THEN 0 ELSE Round((NET_CONTRIBUTION * QUOTA_SHARE_SA)  / SUM_ASSURED, ").Append(Convert.ToInt32(benefitModel[j].NetRounding) + ") end ");
                    strQuery.Append(whereClause).Append(" ANd BENEFIT_CODE=").Append(benefitModel[j].BENEFIT_CODE);
                    DB.ExecuteDML(strQuery.ToString(), command);

                    // Overwrites the benefit row's NET_CONTRIBUTION and GROSS_CONTRIBUTION written
                    // earlier in this pass with sums over all matching insured rows, including
                    // those with zero net contribution. EXPENSE_MARGIN_AMOUNT becomes
                    // ExpenseMargin percent of the summed gross: 12 percent of 12500 gives 1500.
                    strQuery = new StringBuilder("update GLAS_DOC_BENEFIT_T  ii set  ");
                    strQuery.Append("NET_CONTRIBUTION = (select sum(NET_CONTRIBUTION) from glas_doc_insured_benefit_t ib  ").Append(whereClause + "and BENEFIT_CODE= " + benefitModel[j].BENEFIT_CODE + ")");
                    strQuery.Append(",EXPENSE_MARGIN_AMOUNT = ((select sum(GROSS_CONTRIBUTION) from glas_doc_insured_benefit_t ib  ").Append(whereClause + "and BENEFIT_CODE =" + benefitModel[j].BENEFIT_CODE + ")  * " + ExpenseMargin + ") / 100");
                    strQuery.Append(",GROSS_CONTRIBUTION = (select sum(GROSS_CONTRIBUTION) from glas_doc_insured_benefit_t ib  ").Append(whereClause + "and BENEFIT_CODE =" + benefitModel[j].BENEFIT_CODE + " )");
                    strQuery.Append(whereClause).Append(" ANd BENEFIT_CODE=").Append(benefitModel[j].BENEFIT_CODE);

                    DB.ExecuteDML(strQuery.ToString(), command);
                }
            }
        }

        /// <summary>
        /// Deletes rows matching cond from installment, insured-benefit, underwriting and medical
        /// detail tables, in this order. cond is appended after the table name, so it must be a
        /// complete where clause. Benefit installments go before item installments, and
        /// MED_DTL_CHLD before MED_DTL.
        /// </summary>
        public void DeleteItemData(string cond, OracleCommand command)
        {
            string query = "delete from GLAS_DOC_ITEM_BENEFIT_INSTMT_T " + cond;
            DB.ExecuteDML(query, command);
            query = "delete from GLAS_DOC_ITEM_INSTALLMENTS_T " + cond;
            DB.ExecuteDML(query, command);
            query = "delete from GLAS_DOC_INSURED_BENEFIT_T " + cond;
            DB.ExecuteDML(query, command);
            query = "delete from GLAS_DOC_INSURED_BENEFIT_UW_T " + cond;
            DB.ExecuteDML(query, command);
            query = "delete from GLAS_DOC_MED_DTL_CHLD_T " + cond;
            DB.ExecuteDML(query, command);
            query = "delete from GLAS_DOC_MED_DTL_T " + cond;
            DB.ExecuteDML(query, command);
        }

        /// <summary>
        /// Clears everything DeleteItemData clears, plus the document-level and branch installment
        /// tables, for the header's where condition.
        /// </summary>
        public void DeleteAllItemData(DocumentHeaderModel model, OracleCommand command)
        {
            string cond = model.GetWhereCond;
            DeleteItemData(cond, command);
            string query = "delete from GLAS_DOC_INSTALLMENTS_T " + cond;
            DB.ExecuteDML(query, command);
            query = "delete from GLAS_DOC_ITEM_BRANCH_INSTMT_T " + cond;
            DB.ExecuteDML(query, command);
        }

        /// <summary>
        /// Clears only the four installment tables for the document. Insured benefits, underwriting
        /// and medical detail rows are left in place.
        /// </summary>
        public void DeleteAllInstallmentsData(DocumentHeaderModel model, OracleCommand command)
        {
            string cond = model.GetWhereCond;
            string query = "delete from GLAS_DOC_ITEM_BENEFIT_INSTMT_T " + cond;
            DB.ExecuteDML(query, command);
            query = "delete from GLAS_DOC_ITEM_INSTALLMENTS_T " + cond;
            DB.ExecuteDML(query, command);
            query = "delete from GLAS_DOC_ITEM_BRANCH_INSTMT_T " + cond;
            DB.ExecuteDML(query, command);
            query = "delete from GLAS_DOC_INSTALLMENTS_T " + cond;
            DB.ExecuteDML(query, command);
        }
        #endregion
    }
}
