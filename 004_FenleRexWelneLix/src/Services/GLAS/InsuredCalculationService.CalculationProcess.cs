/*
 * Runs the contribution calculation for a group document and writes its installment rows, all
 * through the caller's OracleCommand. CalculationProcess checks the header, sets a pending tag and
 * sends the run to the general takaful, alteration or policy flow. The two policy flows make two
 * passes over insured persons and document benefits: the first sets each item's sum assured and
 * free cover limit, the second inserts item benefits with their net rates. They then roll
 * contributions up through wakala, charges and discounts, reload the header, and build
 * installments per item benefit and per document. CalcMode, Issue_Count and No_Of_Lives are
 * instance fields that the policy flows set during a run. The two addition methods each build one
 * installment row, serial 1 and type 'A', from totals already stored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.CalvoVio;

using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models.CyveNo;
using System.Threading.Tasks;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class InsuredCalculationService
    {
        /// <summary>
        /// Builds the single installment row for one item and benefit from its underwriting benefit
        /// row, covering the benefit's effective date through the document expiry. Nothing is
        /// inserted when the row is missing or its gross contribution is null or zero.
        /// </summary>
        public void CreateBenefitInstallmentsforAdditionItemsUW(DocumentHeaderModel model, int item_no, int benefit_code, OracleCommand command)
        { 
            double GROSS_CONTRIBUTION = 0;
            double WAKALA_FEE = 0;
            double Retakaful_contribution = 0;
            double special_discount = 0;
            double Net_Contribution = 0;
            DateTime EFFECTIVE_DATE;

            // Wakala fee is derived in SQL as gross minus net. For example, gross 1000 and net 850
            // give a fee of 150, which also becomes OSF below, while PTF becomes 850.
            string Query = "SELECT TOTAL_GROSS_CONTRIBUTION GROSS_CONTRIBUTION, " + DBSyntax.NVL + "(TOTAL_GROSS_CONTRIBUTION,0) - " + DBSyntax.NVL + "(TOTAL_NET_CONTRIBUTION ,0) WAKALA_FEE, " +
                DBSyntax.NVL + "(QUOTA_SHARE_CONTRIBUTION,0) QUOTA_SHARE_CONTRIBUTION , to_char(EFFECTIVE_DATE, '"+ DateFormats.DD_MM_YYYY +"') EFFECTIVE_DATE FROM GLAS_DOC_INSURED_BENEFIT_UW_T  " + model.GetWhereCond;
                Query += " and ITEM_NO=" + item_no.ToString() + " and BENEFIT_CODE= " + benefit_code.ToString();


            DataTable dt = DB.ExecuteQuery(Query, command);

            DateTime EXPIRY_DATE = model.ExpiryDate.ToDateTime("dd/MM/yyyy").Value;
            double INSTALLMENT_PERIOD_DAYS = 0;

            if (dt.Rows.Count > 0)
            {
                var ll = dt.Rows[0][0];
                // Only the gross column is checked for DBNull because it is the one column without
                // NVL. A null gross stays 0, and the GROSS_CONTRIBUTION check further down then
                // skips the insert.
                if (dt.Rows[0][0] != DBNull.Value)
                    GROSS_CONTRIBUTION = Convert.ToDouble(dt.Rows[0][0].ToString());
                WAKALA_FEE = Convert.ToDouble(dt.Rows[0][1].ToString());
                Retakaful_contribution = Convert.ToDouble(dt.Rows[0][2].ToString());
                Net_Contribution = GROSS_CONTRIBUTION - WAKALA_FEE;
                special_discount = WAKALA_FEE;

                EFFECTIVE_DATE = dt.Rows[0][3].ToString().ToDateTime("dd/MM/yyyy").Value;

                if (GROSS_CONTRIBUTION != 0)
                {
                    // Day count includes both ends. An effective date 364 days before expiry gives
                    // 365 installment days.
                    INSTALLMENT_PERIOD_DAYS = (EXPIRY_DATE - EFFECTIVE_DATE).TotalDays + 1;

                    DocInstallmentDataModel doc_ins = new DocInstallmentDataModel();
                    doc_ins.SERIAL_NO = 1;
                    doc_ins.DUE_DATE = EFFECTIVE_DATE.ToString("dd/MM/yyyy");
                    doc_ins.PERIOD_END_DATE = EXPIRY_DATE.ToString("dd/MM/yyyy");
                    doc_ins.INSTALLMENT_DAYS = INSTALLMENT_PERIOD_DAYS;
                    doc_ins.GROSS_CONTRIBUTION = GROSS_CONTRIBUTION;

                    doc_ins.WAKALA_AMOUNT = WAKALA_FEE;
                    doc_ins.QUOTA_SHARE_CONTRIBUTION = Retakaful_contribution;
                    // OSF takes the full wakala fee, and DISCOUNT is fixed at 0. As a result,
                    // GROSS_AFTER_DISCOUNT equals gross for this row.
                    doc_ins.OSF = special_discount;
                    doc_ins.PTF = Net_Contribution;
                    doc_ins.DISCOUNT = 0;
                    doc_ins.GROSS_AFTER_DISCOUNT =  GROSS_CONTRIBUTION;

                    string whrCol = DocHeaderUtility.GetPKColsForInsert();
                    string whrValues = DocHeaderUtility.GetPKValsForInsert(model);
                    var str = new StringBuilder(" Insert into GLAS_DOC_ITEM_BENEFIT_INSTMT_T(");
                    // The column list starts with the document key columns from
                    // GetPKColsForInsert. Its order must match the values from GetPKValsForInsert
                    // appended in the VALUES clause.
                    str.Append(whrCol).Append(",ITEM_NO,BENEFIT_CODE, SERIAL_NO, DUE_DATE,PERIOD_END_DATE, INSTALLMENT_DAYS,GROSS_CONTRIBUTION, WAKALA_AMOUNT," +
                        "QUOTA_SHARE_CONTRIBUTION,OSF,PTF, SPECIAL_DISCOUNT,GROSS_CONT_AFTER_DISC\t,CREATED_BY, CREATION_DATE,installment_type)");
                    str.Append("Values (").Append(whrValues).Append(",").Append(item_no).Append(",").Append(benefit_code).
                        Append(",'").Append(doc_ins.SERIAL_NO).
                        Append("',to_date('").Append(doc_ins.DUE_DATE).Append("','"+ DateFormats.DD_MM_YYYY +"'),to_date('").Append(doc_ins.PERIOD_END_DATE).Append("','" + DateFormats.DD_MM_YYYY + "'),'").
                        Append(doc_ins.INSTALLMENT_DAYS).Append("','").
                        Append(doc_ins.GROSS_CONTRIBUTION).Append("','").Append(doc_ins.WAKALA_AMOUNT).Append("','").Append(doc_ins.QUOTA_SHARE_CONTRIBUTION).Append("','").
                        Append(doc_ins.OSF).Append("','").Append(doc_ins.PTF).Append("','").Append(doc_ins.DISCOUNT).Append("','").
                        Append(doc_ins.GROSS_AFTER_DISCOUNT).Append("','").Append(UserGlobals.GetUserName()).Append("',"+ DBSyntax.GetSysdateSyntax() + ",'A')");
                    DB.ExecuteDML(str.ToString(), command);
                }
                

            }

        }

    
        /// <summary>
        /// Creates one document-level installment for an alteration from the header totals. It
        /// starts at the alteration date and lasts at most 12 months, cut off at the document
        /// expiry.
        /// </summary>
        public void CreateInstallmentsAdditions(DocumentHeaderModel model, OracleCommand command)
        {
            double GROSS_CONTRIBUTION = 0;
            double WAKALA_FEE = 0;
            double Retakaful_contribution = 0;
            double special_discount = 0;
            double Net_Contribution = 0;
            double calculated_wakala_amount = 0;

            // The special discount column is the literal 0. So calculated_wakala_amount always
            // equals WAKALA_FEE, and GROSS_AFTER_DISCOUNT equals rounded gross.
            string Query = "select " + DBSyntax.NVL + "(GROSS_CONTRIBUTION,0)," + DBSyntax.NVL + "(WAKALA_FEE,0) WAKALA_FEE," +
            DBSyntax.NVL + "(Retakaful_contribution,0) Retakaful_contribution," +
            " 0 special_discount from TK_DOC_HEADER_T " + model.GetWhereCond;
            DataTable doc_dt = DB.ExecuteQuery(Query,command);

            // When no header row matches, every amount stays 0, and the GROSS_CONTRIBUTION check
            // below skips the insert.
            if (doc_dt.Rows.Count > 0)
            {
                GROSS_CONTRIBUTION = Convert.ToDouble(doc_dt.Rows[0][0].ToString());
                WAKALA_FEE = Convert.ToDouble(doc_dt.Rows[0][1].ToString());

                Retakaful_contribution = Convert.ToDouble(doc_dt.Rows[0][2].ToString());
                special_discount = Convert.ToDouble(doc_dt.Rows[0][3].ToString());
                Net_Contribution = GROSS_CONTRIBUTION - WAKALA_FEE;
                calculated_wakala_amount = WAKALA_FEE - special_discount;
            }

            int INSTALLMENT_PERIOD_MONTHS = 12;
            DateTime EXPIRY_DATE = model.ExpiryDate.ToDateTime("dd/MM/yyyy").Value;
            DateTime PERIOD_END_DATE;
            DateTime EFFECTIVE_DATE = model.AlterationDate.ToDateTime("dd/MM/yyyy").Value;
            if (GROSS_CONTRIBUTION != 0)
            {
                // Period end is one day before the same date 12 months later. It is then pulled
                // back to the expiry date if it would pass it, so the day count below never runs
                // past expiry.
                PERIOD_END_DATE = EFFECTIVE_DATE.AddMonths(INSTALLMENT_PERIOD_MONTHS).AddDays(-1);

                if (PERIOD_END_DATE > EXPIRY_DATE)
                {
                    PERIOD_END_DATE = EXPIRY_DATE;
                }

                DocInstallmentDataModel doc_ins = new DocInstallmentDataModel();
                doc_ins.SERIAL_NO = 1;
                doc_ins.DUE_DATE = EFFECTIVE_DATE.ToString("dd/MM/yyyy");
                doc_ins.PERIOD_END_DATE = PERIOD_END_DATE.ToString("dd/MM/yyyy");
                // Inclusive day count measured from the possibly shortened period end.
                doc_ins.INSTALLMENT_DAYS = (PERIOD_END_DATE - EFFECTIVE_DATE).TotalDays + 1;

                doc_ins.GROSS_CONTRIBUTION = RoundingExtensions.Round(GROSS_CONTRIBUTION);

                doc_ins.WAKALA_AMOUNT = RoundingExtensions.Round(WAKALA_FEE);
                doc_ins.QUOTA_SHARE_CONTRIBUTION = RoundingExtensions.Round(Retakaful_contribution);
                doc_ins.OSF = RoundingExtensions.Round(calculated_wakala_amount);
                doc_ins.PTF = RoundingExtensions.Round(Net_Contribution);                
                doc_ins.DISCOUNT = RoundingExtensions.Round(special_discount);
                // Each operand is rounded before subtracting, so the stored difference comes from
                // rounded figures.
                doc_ins.GROSS_AFTER_DISCOUNT = RoundingExtensions.Round(GROSS_CONTRIBUTION) - RoundingExtensions.Round(special_discount); 


                string whrCol = DocHeaderUtility.GetPKColsForInsert();
                string whrValues = DocHeaderUtility.GetPKValsForInsert(model);
                var str = new StringBuilder(" Insert into GLAS_DOC_INSTALLMENTS_T(");
                str.Append(whrCol).Append(", SERIAL_NO, DUE_DATE,PERIOD_END_DATE, INSTALLMENT_DAYS,GROSS_CONTRIBUTION, WAKALA_AMOUNT," +
                    "QUOTA_SHARE_CONTRIBUTION,OSF,PTF, SPECIAL_DISCOUNT,GROSS_CONT_AFTER_DISC\t,CREATED_BY, CREATION_DATE,installment_type)");
                str.Append("Values (").Append(whrValues).Append(",'").Append(doc_ins.SERIAL_NO). 
                    Append("',to_date('").Append(doc_ins.DUE_DATE).Append("','" + DateFormats.DD_MM_YYYY + "'),to_date('").Append(doc_ins.PERIOD_END_DATE).Append("','" + DateFormats.DD_MM_YYYY + "'),'"). 
                    Append(doc_ins.INSTALLMENT_DAYS).Append("','").
                    Append(doc_ins.GROSS_CONTRIBUTION).Append("','").Append(doc_ins.WAKALA_AMOUNT).Append("','").Append(doc_ins.QUOTA_SHARE_CONTRIBUTION).Append("','").
                    Append(doc_ins.OSF).Append("','").Append(doc_ins.PTF).Append("','").Append(doc_ins.DISCOUNT).Append("','").
                    Append(doc_ins.GROSS_AFTER_DISCOUNT).Append("','").Append(UserGlobals.GetUserName()).Append("'," + DBSyntax.GetSysdateSyntax() + ",'A')");
                DB.ExecuteDML(str.ToString(), command);

            }

        }
        /// <summary>
        /// For every benefit row of the document whose treaty type is not 'F', copies the quotation
        /// rates Q_NET_RATE and Q_GROSS_RATE into NET_RATE and GROSS_RATE.
        /// </summary>
        public void FreezeQuotationRate(DocumentHeaderModel model,OracleCommand command)
        {
            string query = "update  GLAS_DOC_BENEFIT_T ";
            query += "Set NET_RATE = Q_NET_RATE";
            query += ", GROSS_RATE = Q_GROSS_RATE";
            query += model.GetWhereCond;
            query += " and TREATY_TYPE <> 'F' ";
            DB.ExecuteDML(query,command);
        }
        /// <summary>
        /// Full calculation for a new policy. It reloads the document, clears its item data, then
        /// makes two passes over insured persons: the first sets sum assured and free cover limit
        /// per item, the second inserts item benefits with net rates. Afterwards it totals
        /// contributions, wakala, charges and discounts, and creates installments at the item
        /// benefit, item, branch and document levels.
        /// </summary>
        public void CalculationProcessForPolicy(FenleRex.WelneLix.Models.GLAS.RunCalculationDataModel RunCalculationModel, OracleCommand command)
        {
            int Org = RunCalculationModel.Org;
            int BranchId = RunCalculationModel.BranchId;
            string RefNo = RunCalculationModel.RefNo;
            string Occupational_Class = RunCalculationModel.Occupational_Class;            
            string Issue_Count = RunCalculationModel.Issue_Count;

            // Stored on the instance, not a local. Both loops below test it, alongside treaty type
            // 'F', to decide between configured rates and table lookups.
            CalcMode = RunCalculationModel.CalcMode;
            
            DocumentHeaderModel model = new InsuredItemsUploadService().GetDocObj(Org, BranchId, RefNo, "O", command,false, RunCalculationModel.ApplicationId);
            // int.Parse throws when Issue_Count is null or not a whole number, and that stops the
            // run before anything is deleted.
            this.Issue_Count = int.Parse(Issue_Count);
            string whrCondn = model.GetWhereCond;
            string whrCondniiAlias = model.GetWhereCondWithAlias("ii", false);

            // Called before FreezeQuotationRate and DeleteAllItemData. Any exception it raises
            // therefore ends the run before any data is changed.
            DocHeaderUtility.CheckForPosted(model, command);

            // Quotation rates are frozen only in calculation mode 'Y' for a document that is not
            // an alteration.
            if(CalcMode == "Y" && !model.IsAlteration)
            {
                FreezeQuotationRate(model, command);
            }
            DeleteAllItemData(model, command);           


            if (model.IsCreditSheildProduct)
            {
                CopyMonthlyItemsToInsuredItem(model, whrCondniiAlias, command);
            }

            DataTable dtInsured = GetInsuredPersons(model, whrCondniiAlias, command);

            // Number of insured persons loaded for this run. It is passed to UpdateFCL when no
            // basic benefit supplies a free cover limit.
            No_Of_Lives = dtInsured.Rows.Count;
            
            BenefitDataModel[] benefits = GetDocBenefits(model, whrCondn, Occupational_Class, command);


            double SumAssured = 0;
            double classWiseLoading = 0;
            double Age_Loading = 0;
            double SumAssuredWithLoading = 0;

            double AdditionalSumAssured = 0;
            double NetRate = 0;
            int itemNo = 0;
            DateTime DOB = new DateTime();
            DateTime EFFECTIVE_DATE = new DateTime();
            double AgebaseTypeValue = 0;
            bool FCL_Exists = false;
            double FCL = 0;
            string SPECIAL_CATEGORY = "";
            // First pass: for each insured person and each basic benefit, works out age and sum
            // assured and writes them to the item together with the current FCL.
            foreach (DataRow insured_pn in dtInsured.Rows)
            {
               

                AdditionalSumAssured = 0;
                classWiseLoading = 0;

                // DOB and EFFECTIVE_DATE are declared outside the loop. When a row has a null
                // value, the date from the previous insured person is reused.
                if (insured_pn["DATE_OF_BIRTH"] != DBNull.Value)
                    DOB = insured_pn["DATE_OF_BIRTH"].ToString().ToDateTime("dd/MM/yyyy").Value;

                if (insured_pn["EFFECTIVE_DATE"] != DBNull.Value)
                    EFFECTIVE_DATE = insured_pn["EFFECTIVE_DATE"].ToString().ToDateTime("dd/MM/yyyy").Value;
                
                SPECIAL_CATEGORY = insured_pn["UW_MANDATORY"].ToString();

                itemNo = Convert.ToInt32(insured_pn["ITEM_NO"].ToString());

                foreach (BenefitDataModel bene_trty in benefits)
                {
                    if (bene_trty.IsBasic)
                    {
                        
                       
                        // FCL_Exists is overwritten for every basic benefit of every insured
                        // person. After the loop it reflects only the last basic benefit seen, and
                        // it stays false if there are no insured persons or no basic benefits.
                        if (bene_trty.TREATY_TYPE == "F" || CalcMode == "Y")
                        {
                            FCL_Exists = true;
                            FCL = bene_trty.FREE_COVER_LIMIT;
                        }
                        else
                        {
                            FCL_Exists = false;
                        }
                        
                        AgebaseTypeValue = GetItemAge(DOB, EFFECTIVE_DATE, bene_trty.TREATY_AGE_BASIS, bene_trty.CALCULATION_AGE_TYPE);
                        AdditionalSumAssured = CalculateSumAssured(model, bene_trty, insured_pn, 0, command);
                        SumAssured = AdditionalSumAssured;

                        // int.Parse of the age's string form requires GetItemAge to return a whole
                        // number. A value such as 35.5 would make it throw.
                        UpdateItem(model, whrCondn, SumAssured, itemNo, command, bene_trty.AGE_TO, bene_trty.AGE_FROM, int.Parse(AgebaseTypeValue.ToString()), FCL);


                    }

                }
            }

            double expense_margin_loading = GetExpenseMarginLoading(model, command);

            double FreeCoverlimit_sum = 0;

            // Only when no basic benefit supplied a free cover limit is FCL computed by UpdateFCL,
            // using the number of lives.
            if (!FCL_Exists)
                FCL = UpdateFCL(model, command,No_Of_Lives);

            UpdateItems(model, whrCondn, FCL,command);
            // Insured persons are read again so that the FCL column used in the second pass comes
            // from the database after UpdateItems has run.
            dtInsured = GetInsuredPersons(model, whrCondniiAlias, command);
            foreach (DataRow insured_pn in dtInsured.Rows)
            {
                string smk = insured_pn["SMOKER_TYPE"].ToString();
                string sexx = insured_pn["GENDER"].ToString();
                string doc = insured_pn["ITEM_BRANCH_ID"].ToString();
                SPECIAL_CATEGORY = insured_pn["UW_MANDATORY"].ToString();
                double FCL1 = Convert.ToDouble(insured_pn["FCL"].ToString());

                // For persons marked UW_MANDATORY = 'Y', the free cover limit is taken as 0, so
                // their capped additional sum assured below becomes 0.
                if (SPECIAL_CATEGORY == "Y")
                {
                    FCL1 = 0;
                }
            

                DOB = insured_pn["DATE_OF_BIRTH"].ToString().ToDateTime("dd/MM/yyyy").Value;
                EFFECTIVE_DATE = insured_pn["EFFECTIVE_DATE"].ToString().ToDateTime("dd/MM/yyyy").Value;

                itemNo = Convert.ToInt32(insured_pn["ITEM_NO"].ToString());
                List<string> retaList = new List<string>();
                foreach (BenefitDataModel bene_trty in benefits)
                {

                    // A basic benefit sets AdditionalSumAssured, capped at FCL1; for example, a
                    // sum assured of 500000 with FCL1 of 300000 gives 300000. Riders receive that
                    // value, so they depend on the basic benefit coming earlier in the benefits
                    // array; otherwise the value left from the previous person is used.
                    if (bene_trty.IsBasic)
                    {
                        SumAssured = CalculateSumAssured(model, bene_trty, insured_pn, 0, command);
                        AdditionalSumAssured = SumAssured;
                        if (AdditionalSumAssured > FCL1)
                        {
                            AdditionalSumAssured = FCL1;
                        }
                    }
                    else
                    {
                        SumAssured = CalculateSumAssured(model, bene_trty, insured_pn, AdditionalSumAssured, command);
                    }
                    AgebaseTypeValue = GetItemAge(DOB, EFFECTIVE_DATE, bene_trty.TREATY_AGE_BASIS, bene_trty.CALCULATION_AGE_TYPE);

                    // Treaty type 'F' or calculation mode 'Y' uses the benefit's stored net rate.
                    // Any other case looks up the rate by age, smoker type, gender and sum
                    // assured.
                    if (bene_trty.TREATY_TYPE == "F" || CalcMode=="Y")
                    {
                        NetRate = bene_trty.NET_RATE;
                    }
                    else
                    {
                        double classWiseLoading1 = bene_trty.ClassWiseLoading;
                        // When occupational class is set per insured person ('I'), the class
                        // loading comes from that person's class and a missing class stops the
                        // run. The class is also written into model, so it stays set for later
                        // benefits and persons.
                        if (model.OccupationalClassBasedOn == "I")
                        {
                            if (insured_pn["OCCUPATIONAL_CLASS"] == DBNull.Value)
                                throw new CustomException("Occupational Class not found on Insured Person No. " + insured_pn["ITEM_NO"].ToString());
                            classWiseLoading1 = GetClassLoadingRate(model.OrgId.ToString(), bene_trty.BENEFIT_CODE.ToString(), bene_trty.TREATY_DETAIL_CODE, insured_pn["OCCUPATIONAL_CLASS"].ToString(), command);
                            model.OccupationalClass = insured_pn["OCCUPATIONAL_CLASS"].ToString();
                        }

                        NetRate = GetNetRate(int.Parse(AgebaseTypeValue.ToString()), bene_trty.BENEFIT_CODE.ToString() +"" , bene_trty.TREATY_DETAIL_CODE, model, smk, sexx, SumAssured, command);
                        double rateWithoutLoading = NetRate;
                        // Loading is a percentage of the base rate. A rate of 2.0 with a loading
                        // of 25 gives 2.0 + 2.0 × 25 / 100 = 2.5.
                        if (classWiseLoading1 > 0)
                        {
                            NetRate = NetRate + (rateWithoutLoading * classWiseLoading1 / 100);
                        }
                    }
                    InsertItemBenefit(itemNo, bene_trty, SumAssured, NetRate, model, command, doc, AgebaseTypeValue, FCL1, retaList, AdditionalSumAssured, EFFECTIVE_DATE);


                }
            }

            // FreeCoverlimit_sum is still 0 here, since nothing in this method changes it.
            UpdateNetRateOnBenefit(model, command, benefits, FreeCoverlimit_sum, expense_margin_loading, FCL);

            string whr = " ";
            // whr is a single space, so no extra condition is passed to UpdateItemsContribution.
            UpdateItemsContribution(model, whr, command); /* Updating To  Item */

            // The gross total is read only after item contributions are updated, and it is then
            // passed to the wakala and charge updates.
            double GROSS_CONTRIBUTION = GetGrossContribution(model, command);
            UpdateWakalaFees(model, command, GROSS_CONTRIBUTION);
            UpdateCharges(model, command, GROSS_CONTRIBUTION);
            UpdateSpecialDiscount(model, command);

            double special_discount = GetSpecialDiscount(model, command);
            double DiscountwithNoWakala = GetDiscountwithNoWakala(model, command);

            // The header is reloaded after the contribution, wakala, charge and discount updates,
            // so the installment steps below work from the updated document.
            model = new InsuredItemsUploadService().GetDocObj(Org, BranchId, RefNo, "O", command);
            // Reuses the insured rows from the second read. One set of installments is created per
            // item and per benefit, each from that item's effective date.
            foreach (DataRow insured_pn in dtInsured.Rows)
            {
                itemNo = Convert.ToInt32(insured_pn["ITEM_NO"].ToString());
                EFFECTIVE_DATE = insured_pn["EFFECTIVE_DATE"].ToString().ToDateTime("dd/MM/yyyy").Value;
                foreach (BenefitDataModel bene_trty in benefits)
                {
                    CreateItemBenefitInstallments(model, itemNo, bene_trty.BENEFIT_CODE, GROSS_CONTRIBUTION, special_discount,EFFECTIVE_DATE, command);
                }

            }

            // Item installments come first, then branch installments. The no-wakala discount is
            // applied to branch installments only when it is positive, and document installments
            // are written last.
            insertItemwiseInstallments(model, command);
            insertItemBranchwiseInstallments(model, command);
            if (DiscountwithNoWakala > 0)
            {
                UpdateNoWakalOnBranchInstallment(DiscountwithNoWakala, model, command);
            }

            insertDocumentInstallments(model, command);


        }


        /// <summary>
        /// General takaful variant of the policy calculation. Calculation mode is forced to 'Y' and
        /// no occupational class is passed. Every benefit takes its sum assured from the item's
        /// SUM_INSURED column and its rate from the benefit's NET_RATE, and branch "1" is passed
        /// for each item benefit.
        /// </summary>
        public void CalculationProcessForPolicyGenerlaTakaful(FenleRex.WelneLix.Models.GLAS.RunCalculationDataModel RunCalculationModel, OracleCommand command)
        {
            int Org = RunCalculationModel.Org;
            int BranchId = RunCalculationModel.BranchId;
            string RefNo = RunCalculationModel.RefNo;
            string Occupational_Class = null;
            string Issue_Count = RunCalculationModel.Issue_Count;

            // With 'Y', every basic benefit counts as having a free cover limit. This is the same
            // 'F' or 'Y' test used in the policy flow.
            CalcMode = "Y";

            DocumentHeaderModel model = new InsuredItemsUploadService().GetDocObj(Org, BranchId, RefNo, "O", command, false, RunCalculationModel.ApplicationId);
            this.Issue_Count = int.Parse(Issue_Count);
            string whrCondn = model.GetWhereCond;
            string whrCondniiAlias = model.GetWhereCondWithAlias("ii", false);

            DocHeaderUtility.CheckForPosted(model, command);

            DeleteAllItemData(model, command);

            DataTable dtInsured = GetInsuredPersons(model, whrCondniiAlias, command);

            No_Of_Lives = dtInsured.Rows.Count;

            BenefitDataModel[] benefits = GetDocBenefits(model, whrCondn, Occupational_Class, command);
            
            double SumAssured = 0;
            double classWiseLoading = 0;
            double Age_Loading = 0;
            double SumAssuredWithLoading = 0;
            double AdditionalSumAssured = 0;
            double NetRate = 0;
            int itemNo = 0;
            DateTime DOB = new DateTime();
            DateTime EFFECTIVE_DATE = new DateTime();
            double AgebaseTypeValue = 0;
            bool FCL_Exists = false;
            double FCL = 0;
            string SPECIAL_CATEGORY = "";
            foreach (DataRow insured_pn in dtInsured.Rows)
            {


                AdditionalSumAssured = 0;
                classWiseLoading = 0;
               
                if (insured_pn["EFFECTIVE_DATE"] != DBNull.Value)
                    EFFECTIVE_DATE = insured_pn["EFFECTIVE_DATE"].ToString().ToDateTime("dd/MM/yyyy").Value;

                SPECIAL_CATEGORY = insured_pn["UW_MANDATORY"].ToString();

                itemNo = Convert.ToInt32(insured_pn["ITEM_NO"].ToString());

                foreach (BenefitDataModel bene_trty in benefits)
                {
                    if (bene_trty.IsBasic)
                    {

                        if (bene_trty.TREATY_TYPE == "F" || CalcMode=="Y")
                        {
                            FCL_Exists = true;
                            FCL = bene_trty.FREE_COVER_LIMIT;
                        }
                        else
                        {
                            FCL_Exists = false;
                        }


                        // Only basic benefits set SumAssured in the first pass. Each basic benefit
                        // then writes the item with that sum and the current FCL.
                        SumAssured = Convert.ToDouble(insured_pn["SUM_INSURED"].ToString());
                        AdditionalSumAssured = SumAssured;

                    }

                    if (bene_trty.IsBasic)
                    {
                        UpdateItemForGeneralTakaful(model, whrCondn, SumAssured, itemNo, command, FCL);
                    }
                
                }
            }

            double expense_margin_loading = GetExpenseMarginLoading(model, command);

            double FreeCoverlimit_sum = 0;

            if (!FCL_Exists)
                FCL = UpdateFCL(model, command, No_Of_Lives);



            UpdateItems(model, whrCondn, FCL, command);
            dtInsured = GetInsuredPersons(model, whrCondniiAlias, command);
            foreach (DataRow insured_pn in dtInsured.Rows)
            {

                // The cap below applies only when SUM_INSURED is larger than this value.
                double FCL1 = 99999999999999;

                EFFECTIVE_DATE = insured_pn["EFFECTIVE_DATE"].ToString().ToDateTime("dd/MM/yyyy").Value;

                itemNo = Convert.ToInt32(insured_pn["ITEM_NO"].ToString());
                List<string> retaList = new List<string>();
                foreach (BenefitDataModel bene_trty in benefits)
                {
                    if (bene_trty.IsBasic)
                    {

                        SumAssured = Convert.ToDouble(insured_pn["SUM_INSURED"].ToString());
                        AdditionalSumAssured = SumAssured;
                        if (AdditionalSumAssured > FCL1)
                        {
                            AdditionalSumAssured = FCL1;
                        }
                    }
                    else
                    {
                        SumAssured = Convert.ToDouble(insured_pn["SUM_INSURED"].ToString());
                    }
                    AgebaseTypeValue = GetItemAge(DOB, EFFECTIVE_DATE, bene_trty.TREATY_AGE_BASIS, bene_trty.CALCULATION_AGE_TYPE);

                    NetRate = bene_trty.NET_RATE;
                   

                    // Branch is passed as the literal "1" instead of a value read from the insured
                    // row.
                    InsertItemBenefit(itemNo, bene_trty, SumAssured, NetRate, model, command, "1", AgebaseTypeValue, FCL1, retaList, AdditionalSumAssured, EFFECTIVE_DATE);


                }

            }

            UpdateNetRateOnBenefit(model, command, benefits, FreeCoverlimit_sum, expense_margin_loading, FCL);

           

            string whr = " "; 
            UpdateItemsContribution(model, whr, command); /* Updating To  Item */

            double GROSS_CONTRIBUTION = GetGrossContribution(model, command);

            UpdateWakalaFees(model, command, GROSS_CONTRIBUTION);
            UpdateCharges(model, command, GROSS_CONTRIBUTION);
            UpdateSpecialDiscount(model, command);

            double special_discount = GetSpecialDiscount(model, command);
            double DiscountwithNoWakala = GetDiscountwithNoWakala(model, command);

            // The header is reloaded before installments, as in the policy flow. This flow skips
            // item-wise and branch-wise installment inserts and goes straight to document
            // installments.
            model = new InsuredItemsUploadService().GetDocObj(Org, BranchId, RefNo, "O", command);
            foreach (DataRow insured_pn in dtInsured.Rows)
            {
                itemNo = Convert.ToInt32(insured_pn["ITEM_NO"].ToString());
                EFFECTIVE_DATE = insured_pn["EFFECTIVE_DATE"].ToString().ToDateTime("dd/MM/yyyy").Value;
                foreach (BenefitDataModel bene_trty in benefits)
                {
                    CreateItemBenefitInstallments(model, itemNo, bene_trty.BENEFIT_CODE, GROSS_CONTRIBUTION, special_discount,EFFECTIVE_DATE, command);
                }

            }

            if (DiscountwithNoWakala > 0)
            {
                UpdateNoWakalOnBranchInstallment(DiscountwithNoWakala, model, command);
            }

            insertDocumentInstallments(model, command);

        }


        /// <summary>
        /// Sets PROCESS_PENDING_TAG and the last-update audit columns on the document header, using
        /// parameters matched by the document's key.
        /// </summary>
        public void UpdateProcessPendingTag(string Tag, DocumentHeaderModel model, OracleCommand command)
        {

            OracleParameter[] column_param = 
                { new OracleParameter("PROCESS_PENDING_TAG", Tag), 
                  new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()),
                  new OracleParameter("LAST_UPDATE_DATE", DateTime.Now)
                };
            DB.UpdateRecord("TK_DOC_HEADER_T",
                            column_param,
                            model.GetWhereParams,
                            command);
           
        }
        
        /// <summary>
        /// Opens a log row for a calculation run. The new id is one more than the highest existing
        /// PROCESS_ID, and NVL makes the first id 1 on an empty table.
        /// </summary>
        public void InsertCalculationProcess(DocumentHeaderModel model,  OracleCommand command)
        {
            int processId = 0;
            var str = new StringBuilder("SELECT ").Append(DBSyntax.NVL);
            str.Append("(MAX(PROCESS_ID),0)+1 FROM TK_RUN_CALCULATION_LOGS_T");
            processId = Convert.ToInt32(DB.ExecuteQuery(str.ToString(), command).Rows[0][0].ToString());

            List<OracleParameter> param_list = model.GetWhereParams.ToList();
            param_list.Add(new OracleParameter("PROCESS_ID", processId));
            param_list.Add(new OracleParameter("PROCESS_START_DATE", DateTime.Now));
            param_list.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
            param_list.Add(new OracleParameter("CREATION_DATE", DateTime.Now)); 

            DB.InsertRecord("TK_RUN_CALCULATION_LOGS_T", param_list.ToArray(), command);

        }
        /// <summary>
        /// Closes the latest log row for this document that has no end date, storing the status
        /// message, the end time and the audit columns.
        /// </summary>
        public void UpdateCalculationProcess(DocumentHeaderModel model, OracleCommand command, string message = "success")
        {

            StringBuilder str = new StringBuilder(" select max(PROCESS_ID) from TK_RUN_CALCULATION_LOGS_T ");
            str.Append(DordaTia.Utils.DB.GetWhereFromParam(model.GetWhereParams));
            str.Append(" and PROCESS_END_DATE is null ");

            // Without GROUP BY, a MAX query returns exactly one row, so this branch runs whenever
            // the query succeeds.
            DataTable dt = DB.ExecuteQuery(str.ToString(), model.GetWhereParams, command);

            if (dt.Rows.Count > 0)
            {
                List<OracleParameter> param_list = model.GetWhereParams.ToList();
                param_list.Add(new OracleParameter("PROCESS_ID", dt.Rows[0][0].ToString()));
                
                OracleParameter[] column_param=
                {   new OracleParameter("STATUS_MESSAGE", message),
                    new OracleParameter("PROCESS_END_DATE", DateTime.Now),
                    new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()),
                    new OracleParameter("LAST_UPDATE_DATE", DateTime.Now)
                };

                DB.UpdateRecord("TK_RUN_CALCULATION_LOGS_T", column_param, param_list.ToArray(),command);
            }
        }
        /// <summary>
        /// Validates the document, sets the pending tag to 'Y', runs the flow that matches the
        /// document, then resets the tag to 'N'. If the flow throws, the 'N' reset in this method
        /// is skipped.
        /// </summary>
        public void CalculationProcess(FenleRex.WelneLix.Models.GLAS.RunCalculationDataModel RunCalculationModel, OracleCommand command)
        {
            int Org = RunCalculationModel.Org;
            int BranchId = RunCalculationModel.BranchId;
            string RefNo = RunCalculationModel.RefNo;
            DocumentHeaderModel model = new InsuredItemsUploadService().GetDocObj(Org, BranchId, RefNo, "O", command, false, RunCalculationModel.ApplicationId);

            
            

            // An alteration without an alteration type is rejected before the pending tag is set.
            if (model.IsAlteration && string.IsNullOrEmpty(model.AlterationType))
                throw new CustomException("Please Select Alteration Type");

            // The header's occupational class is copied onto the run model, so the policy flow can
            // pass it to GetDocBenefits.
            RunCalculationModel.Occupational_Class = model.OccupationalClass;
            UpdateProcessPendingTag("Y", model, command);
            // The general takaful application id is checked first, so such documents use that flow
            // even when they are alterations.
            if (model.ApplicationId.ToInt32() == ProjectGlobalValues.GeneralTakafulAppId)
                CalculationProcessForPolicyGenerlaTakaful(RunCalculationModel, command);
            else
            {
                if (model.IsAlteration)
                    CalculationProcessForAlteration(RunCalculationModel, command);
                else
                    CalculationProcessForPolicy(RunCalculationModel, command);
            }
                
            UpdateProcessPendingTag("N", model, command);

        }
        /// <summary>
        /// Entry point without a command: the whole run happens inside the callback handed to
        /// TransactionHandler, which supplies the OracleCommand.
        /// </summary>
        public void CalculationProcess(FenleRex.WelneLix.Models.GLAS.RunCalculationDataModel RunCalculationModel)
        {

            TransactionHandler trans = new TransactionHandler();
            var trans_body = new TransactionHandler.TransactionBody
                                ((command) =>
                                {
                                    CalculationProcess(RunCalculationModel, command);
                                });
            trans.ExecuteTransaction(trans_body);
        }
        /// <summary>
        /// Runs the same dispatch as CalculationProcess but does not set the tag to 'Y'. On success
        /// and on failure it resets the tag to 'N' and closes the open log row, with "success" or
        /// the exception message, and any exception is rethrown after logging.
        /// </summary>
        public async Task CalculationProcessAsync(FenleRex.WelneLix.Models.GLAS.RunCalculationDataModel RunCalculationModel, OracleCommand command)
        {
            int Org = RunCalculationModel.Org;
            int BranchId = RunCalculationModel.BranchId;
            string RefNo = RunCalculationModel.RefNo;
            DocumentHeaderModel model = new InsuredItemsUploadService().GetDocObj(Org, BranchId, RefNo, "O", command, false, RunCalculationModel.ApplicationId);
            try
            {


                if (model.IsAlteration && string.IsNullOrEmpty(model.AlterationType))
                    throw new CustomException("Please Select Alteration Type");

                RunCalculationModel.Occupational_Class = model.OccupationalClass;
                if (model.ApplicationId.ToInt32() == ProjectGlobalValues.GeneralTakafulAppId)
                    CalculationProcessForPolicyGenerlaTakaful(RunCalculationModel, command);
                else
                {
                    if (model.IsAlteration)
                        CalculationProcessForAlteration(RunCalculationModel, command);
                    else
                        CalculationProcessForPolicy(RunCalculationModel, command);
                }

                UpdateProcessPendingTag("N", model, command);
                UpdateCalculationProcess(model, command,"success");

            }
            catch (Exception ee)
            {

                LogHelper.WriteError(ee);
                UpdateProcessPendingTag("N", model, command);
                UpdateCalculationProcess(model, command, ee.Message);
                throw;
            }
        }
    }
}
