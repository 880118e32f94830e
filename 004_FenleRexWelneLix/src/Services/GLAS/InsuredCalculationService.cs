/*
 * Works out ages, benefit setup and underwriting decision codes for the insured items of a
 * document, mostly by building SQL text and running it through the class's DB helper. Item rows
 * are read from GLAS_DOC_INSURED_ITEMS_T, joined to TK_DOC_HEADER_T, and filtered by the caller's
 * cond text and the document model. GetDocBenefits lists a document's benefits and calls
 * GetBenefitInfo for each one; GetBenefitInfo loads the benefit and sub-product rates, adds the
 * active treaty row through FillTreatyDetails, and may replace the discount and loading values
 * using the class's Issue_Count, No_Of_Lives and CalcMode. Methods that take an OracleCommand run
 * their SQL on that command, so their reads and writes share the caller's transaction.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.WelneLix.Models.GLAS;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Services.CyveNo;
using System.Text;

/*
 * Description:  Calculates Over All premiums The Following Calculation Should Be Done.
 *              1- Calculate Per item Contri bution & Save In Insured Item Table
 *              2- Calculate Totals
 *              3- Calculate Average Age
 *              4- Calculate Average FCL
 *              
 *          If this Module is to be executed For Claims All UW Related Things like 
 *          Calculate Contribution , decision, benefits are to be skipped 
 * Objects Referrenced : GLAS_DOC_BENEFIT_T,GLAS_DOC_INSURED_ITEMS_T ,TK_DOC_HEADER_T 
 */
namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class InsuredCalculationService
    {
        /// <summary>
        /// Returns the stored AGE of one item, or 0 when no row matches. cond is put straight after
        /// the table name and is followed by " AND ...", so it must start with a WHERE clause. Only
        /// the first returned row is read, and the query has no ORDER BY.
        /// </summary>
        public double GetItemAgeFromCurrentRecord(string itemno, string cond)
        {
            double age=0;
           
            string query = "select   age "
                         + "   from GLAS_DOC_INSURED_ITEMS_T   " + cond + " AND ITEM_NO='" + EscapeSqlLiteral(itemno) + "'";

            DataTable dt = DB.ExecuteQuery(query);
        
            if (dt.Rows.Count > 0)
            {
                age = Convert.ToDouble(dt.Rows[0][0].ToString());
            }

            return age;
        }

        /// <summary>
        /// Same lookup as GetItemAgeFromCurrentRecord, but against the monthly items table.
        /// DISTINCT merges repeated equal ages for the item; if the ages differ, only the first
        /// returned one is used.
        /// </summary>
        public double GetItemAgeFromCurrentRecordMonthly(string itemno, string cond)
        {
            double age = 0;

            string query = "select distinct  age "
                         + "   from GLAS_DOC_INS_ITEMS_MONTHLY_T   " + cond + " AND ITEM_NO='" + EscapeSqlLiteral(itemno) + "'";

            DataTable dt = DB.ExecuteQuery(query);

            if (dt.Rows.Count > 0)
            {
                age = Convert.ToDouble(dt.Rows[0][0].ToString());
            }

            return age;
        }
        /// <summary>
        /// Computes an age in whole years from birthdate to EffectiveDate and returns it as a
        /// double. AgeCalculationType "C" works from elapsed days; any other value, null included,
        /// counts whole months. Age_Basis "NA" rounds up from half a year, "NX" takes the next age,
        /// and any other value keeps the floored age.
        /// </summary>
        public double GetItemAge(DateTime birthdate, DateTime EffectiveDate, string Age_Basis, string AgeCalculationType)
        {
            /*
                * Calculated Nearest Birthday => Based on Comparison of Month And Day only
                * Note Age is Calculated on Birth Date Excluding Time 
                */
            /*
                    * Calculated On Exact DOB and Commencement Date
                    * 
                    */

            double itemage = 0;

            DateTime commDate = EffectiveDate;
            DateTime DOB = birthdate;
            // To Be used in Nearest Age Section
            int Total_Month_Diff = 0;
            // To Be Used in Anual Age Calc Section 
            int final_age = 0;

            String alsa_age_method = Age_Basis;

            // Day-based branch. For DOB 15/03/1990 and commencement 10/03/2020 there are 10953
            // days, and 10953 / 365.25 = 29.99, which floors to 29 with a fraction of 0.99.
            if (AgeCalculationType == "C")
            {
                /*
                        * Anual Age Calculation Section
                        */
                System.TimeSpan Agediff = commDate.Subtract(DOB);
                int day_diff = Agediff.Days;
                double floating_anual_age = (double)day_diff / 365.25;

                int floored_anual_age = (int)Math.Floor(floating_anual_age);
                double fractional_age = floating_anual_age - (double)floored_anual_age;

                final_age = floored_anual_age; // set final age to Floor value

                // With the numbers above, NA gives 30 because 0.99 >= 0.5. A fraction of 0.3 would
                // keep 29.
                if (alsa_age_method == ("NA") && fractional_age >= 0.5)
                {
                    final_age = floored_anual_age + 1;
                }
                else if (alsa_age_method == ("NX") && fractional_age >= 0)
                {
                    final_age = floored_anual_age + 1;
                }

            }

            else
            {


                /*
                    * Nearest Age Calculation Section
                    * 
                    */


                // Get Age Diff in years
                Total_Month_Diff = ((commDate.Year - DOB.Year) * 12) + (commDate.Month - DOB.Month);

                /* -------------------------------------*/
                // Calculate Month Difference

                DateTime anniversary = DOB.AddMonths(Total_Month_Diff);

                // Stepping back is done whenever the anniversary day falls after the commencement
                // day. For DOB 15/03/1990 and commencement 10/03/2020 the count drops from 360 to
                // 359, because the 30th birthday has not been reached yet. The anniversary then
                // never falls after commDate, so day_diff is not negative.
                if (anniversary.Day > commDate.Day)
                {
                    anniversary = anniversary.AddMonths(-1);
                    Total_Month_Diff--; // Anual calculation shall be done on calculated Age Not that in Month
                }

                /*-------------------------------------*/
                // age in anual basis
                double age_in_anual = (Total_Month_Diff) / 12;
                int age_in_anual_floored = (int)RoundingExtensions.Round(age_in_anual, 0); // floored value
                // Months left over past the whole years. For 359 months: 359 - 29 * 12 = 11.
                int month_after_anual = Total_Month_Diff - (age_in_anual_floored * 12);
                // Calculate Day Difference if Months are same

                /*-------------------------------------*/
                System.TimeSpan dateDiff = commDate.Subtract(anniversary);
                // Days from the last monthly anniversary to commencement. In the example the
                // anniversary moves back to 15/02/2020, so day_diff is 24.
                int day_diff = dateDiff.Days;

                // By Default Final Age is floored
                final_age = age_in_anual_floored;

                /*                  
                 * If in Alsa age basis NA (Nearest Age) and age_in_Month >= 6
                 *  then age = Next Age
                 * If Age_Basis is NX (Next Age) and age_in_Month >= 0
                 *  then age = Next Age
                 * If Age_Basis is NX (Next Age)  and age_in_month==0 and day_diff>= 0
                 *  then age = Next Age                                                                   
                 */


                if (alsa_age_method == ("NA") == true && (month_after_anual >= 6))
                {
                    final_age = age_in_anual_floored + 1;
                }
                else if (alsa_age_method == ("NX") == true && (month_after_anual >= 1))
                {
                    final_age = age_in_anual_floored + 1;
                }
                else if (alsa_age_method == ("NX") == true && month_after_anual == 0 && day_diff >= 1)
                {
                    final_age = age_in_anual_floored + 1;
                }
            }

            /*-------------------------------------*/

            System.Console.WriteLine("final_age :"+final_age.ToString());
            itemage = final_age;

            /*-------------------------------------*/

            return itemage;
        }

        /// <summary>
        /// Replaces the insured item rows selected by cond with copies from the monthly items
        /// table. Both statements use the alias ii and the same cond, so cond must be a WHERE
        /// clause that is valid against either table. The delete has to run first, or the insert
        /// would add second copies of rows that are already there. Both statements run on the
        /// caller's command.
        /// </summary>
        public void CopyMonthlyItemsToInsuredItem(DocumentHeaderModel model, string cond,OracleCommand command)
        {
            StringBuilder query = new StringBuilder("delete from GLAS_DOC_INSURED_ITEMS_T ii");
            query.Append(cond);

            DB.ExecuteDML(query.ToString(),command);

             // The column list of the insert and the column list of the select are matched by
             // position. A column added to one list must go into the other at the same place.
             query = new StringBuilder("insert into GLAS_DOC_INSURED_ITEMS_T (ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR,")
                .Append("ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, ITEM_NO, ITEM_TYPE,INSURED_ID, FIRST_NAME, FATHER_NAME,LAST_NAME, GENDER, NATIONALITY_CODE,")
                .Append("   DATE_OF_BIRTH, JOINING_DATE, EFFECTIVE_DATE,DESIGNATION_CODE, CATEGORY_CODE, SALARY,SUM_INSURED, ITEM_BRANCH_ID, LIFE_CLASS,ACCIDENTAL_CLASS, ACCOUNT_NO, LOAN_PERIOD,")
                .Append("   PERSONAL_ID, REMARKS, CREATED_BY,CREATION_DATE, LAST_UPDATED_BY, LAST_UPDATE_DATE,HEIGHT, WEIGHT, BMI,SMOKER_TYPE, OVER_AGE_TAG, BELOW_AGE_TAG,")
                .Append("   OVER_FCL_TAG, BELOW_FCL_TAG, FCL,DECISION_TYPE, BASIC_CONTRIBUTION, GROSS_CONTRIBUTION,AGE, RETIREMENT_DATE, CNIC,CNIC_ISSUE_DATE, CNIC_EXPIRY_DATE, EMPLOYEE_EMAIL_ADDRESS,")
                .Append("   EMPLOYEE_CONTACT, RELATION_CODE, PLAN_CODE,IS_OVER_AGE, CNIC_NO, STARTTIME,STARTTIMEAM, APPROVED_SA, DECISION_CODE,BANK_NAME, ITEM_STATUS, OCCUPATIONAL_CLASS,")
                .Append("   NET_CONTRIBUTION, WAKALA_FEE, RETAKAFUL_CONTRIBUTION,POLICY_ITEM, APPROVED_UW_SA, RETAKAFUL_SA,COUNTER_OFFER_TAG, UW_MANDATORY) ")
                .Append("   select ORG_ID, BRANCH_ID, PRODUCT_CODE, SUB_PRODUCT_CODE, TAKAFUL_TYPE, DOCUMENT_TYPE, DOCUMENT_NO, RECORD_TYPE, DOCUMENT_YEAR,")
                .Append("   ISSUE_COUNT, ENDORSEMENT_NO, APPLICATION_ID, ITEM_NO, ITEM_TYPE,INSURED_ID, FIRST_NAME, FATHER_NAME,LAST_NAME, GENDER, NATIONALITY_CODE,")
                .Append("   DATE_OF_BIRTH, JOINING_DATE, EFFECTIVE_DATE,DESIGNATION_CODE, CATEGORY_CODE, SALARY,SUM_INSURED, ITEM_BRANCH_ID, LIFE_CLASS,ACCIDENTAL_CLASS, ACCOUNT_NO, LOAN_PERIOD,")
                .Append("   PERSONAL_ID, REMARKS, CREATED_BY,CREATION_DATE, LAST_UPDATED_BY, LAST_UPDATE_DATE,HEIGHT, WEIGHT, BMI,SMOKER_TYPE, OVER_AGE_TAG, BELOW_AGE_TAG,")
                .Append("   OVER_FCL_TAG, BELOW_FCL_TAG, FCL,DECISION_TYPE, BASIC_CONTRIBUTION, GROSS_CONTRIBUTION,AGE, RETIREMENT_DATE, CNIC,CNIC_ISSUE_DATE, CNIC_EXPIRY_DATE, EMPLOYEE_EMAIL_ADDRESS,")
                .Append("   EMPLOYEE_CONTACT, RELATION_CODE, PLAN_CODE,IS_OVER_AGE, CNIC_NO, STARTTIME,STARTTIMEAM, APPROVED_SA, DECISION_CODE,BANK_NAME, ITEM_STATUS, OCCUPATIONAL_CLASS,")
                .Append("   NET_CONTRIBUTION, WAKALA_FEE, RETAKAFUL_CONTRIBUTION,POLICY_ITEM, APPROVED_UW_SA, RETAKAFUL_SA,COUNTER_OFFER_TAG, UW_MANDATORY from  GLAS_DOC_INS_ITEMS_MONTHLY_T ii ");
             query.Append(cond);

             DB.ExecuteDML(query.ToString(),command);
        }
        /// <summary>
        /// Adds Calculated Item Age to Insured Item Records
        /// </summary>
        /// <param name="model"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public DataTable GetInsuredPersons(DocumentHeaderModel model, string cond, OracleCommand command)
        {
            string relativeCond = PMDService.GetRelativeCond("ib", "ii");
            /*
                * If Plug input from using that record is changed
                * Command is updated, This is queried in same transaction
                * So the  updated records are fetched
                * 
                */
            StringBuilder query = new StringBuilder("select ");
            query.Append(" ITEM_NO, ").Append(DBSyntax.NVL).Append("(ib.SALARY,0) SALARY ,").Append(DBSyntax.NVL).Append("(ib.SUM_INSURED,0) SUM_INSURED ,").Append(DBSyntax.NVL).Append("(ib.CATEGORY_CODE,0) CATEGORY_CODE, ").Append(DBSyntax.NVL).Append(@"(ib.SMOKER_TYPE, 'N') SMOKER_TYPE, ib.GENDER, ib.age, ")
            .Append(DBSyntax.NVL).Append("(ib.net_contribution,0) net_contribution,").Append(DBSyntax.NVL).Append("(ib.GROSS_CONTRIBUTION,0) GROSS_CONTRIBUTION, ");
            query.Append("  ").Append(DBSyntax.NVL).Append("(ib.BASIC_CONTRIBUTION,0) BASIC_CONTRIBUTION, ").Append(DBSyntax.NVL).Append("(ib.POLICY_ITEM,'N') POLICY_ITEM , ");
            // On the base document (EndorsementNo "0") every row gets the same EFFECTIVE_DATE: the
            // header commencement date, written as a quoted literal. Endorsements use each item's
            // own effective date, formatted dd/mm/yyyy.
            if (model.EndorsementNo == "0")
            {
                query.Append("'").Append(EscapeSqlLiteral(Convert.ToString(model.CommDate))).Append("' EFFECTIVE_DATE ,");
            }
            else
            {
                query.Append(DBSyntax.GetDateAsString("ib.EFFECTIVE_DATE", "dd/mm/yyyy")).Append(" EFFECTIVE_DATE,");
            }
            query.Append(DBSyntax.GetDateAsString("ib.DATE_OF_BIRTH", "dd/mm/yyyy")).Append(" DATE_OF_BIRTH, ib.OCCUPATIONAL_CLASS, ib.ITEM_BRANCH_ID , ").Append(DBSyntax.NVL).Append("(FCL,0) FCL , ").Append(DBSyntax.NVL).Append("(UW_MANDATORY,'N') UW_MANDATORY ");
            query.Append(" from GLAS_DOC_INSURED_ITEMS_T ib, TK_DOC_HEADER_T ii ").Append(cond).Append(" AND ").Append(relativeCond);
            // For an alteration only items whose status is N, U or E are returned, and a null
            // status counts as N. Without an alteration, items of every status are returned.
            if(model.IsAlteration)
                query.Append(" and ").Append(DBSyntax.NVL).Append("(ib.ITEM_STATUS,'N') in ('N','U','E') ");
            return DB.ExecuteQuery(query.ToString(),command);
        }
        /// <summary>
        /// Same join and aliases as GetInsuredPersons. For an alteration it keeps only items with
        /// status D. Without an alteration, no status filter is applied.
        /// </summary>
        public DataTable GetDeletedItems(DocumentHeaderModel model, string cond, OracleCommand command)
        {
            string relativeCond = PMDService.GetRelativeCond("ib", "ii");

            StringBuilder query = new StringBuilder(" select ");
            query.Append(" ITEM_NO, ").Append(DBSyntax.NVL).Append("(ib.SALARY,0) SALARY ,").Append(DBSyntax.NVL).Append("(ib.SUM_INSURED,0) SUM_INSURED ,").Append(DBSyntax.NVL).Append("(ib.CATEGORY_CODE,0) CATEGORY_CODE, ").Append(DBSyntax.NVL).Append(@"(ib.SMOKER_TYPE, 'N') SMOKER_TYPE, ib.GENDER, ib.age , ")
            .Append(DBSyntax.NVL).Append("(ib.POLICY_ITEM,'N') POLICY_ITEM , ").Append(DBSyntax.GetDateAsString("ib.EFFECTIVE_DATE", "dd/mm/yyyy")).Append(" EFFECTIVE_DATE, ").Append(DBSyntax.GetDateAsString("ib.DATE_OF_BIRTH", "dd/mm/yyyy")).Append(" DATE_OF_BIRTH, ib.OCCUPATIONAL_CLASS, ib.ITEM_BRANCH_ID ")
            .Append(" from GLAS_DOC_INSURED_ITEMS_T ib, TK_DOC_HEADER_T ii ").Append(cond).Append(" AND ").Append(relativeCond);
            if (model.IsAlteration)
                query.Append(" and ").Append(DBSyntax.NVL).Append("(ib.ITEM_STATUS,'N') ='D' ");
            return DB.ExecuteQuery(query.ToString(),command);
        }
        /// <summary>
        /// Builds its own header condition from the model with alias ii, instead of taking cond
        /// from the caller. It returns items with status U that have a non-zero gross contribution.
        /// </summary>
        public DataTable GetUpdatedItemsUW(DocumentHeaderModel model, OracleCommand command)
        {
            string relativeCond = PMDService.GetRelativeCond("ib", "ii");
            string cond = model.GetWhereCondWithAlias("ii",false);
            StringBuilder query = new StringBuilder(" select ");
            query.Append(" ITEM_NO, ").Append(DBSyntax.NVL).Append("(ib.SALARY,0) SALARY ,").Append(DBSyntax.NVL).Append("(ib.SUM_INSURED,0) SUM_INSURED ,").Append(DBSyntax.NVL).Append("(ib.CATEGORY_CODE,0) CATEGORY_CODE, ").Append(DBSyntax.NVL).Append(@"(ib.SMOKER_TYPE, 'N') SMOKER_TYPE, ib.GENDER, ib.age , ")
            .Append(DBSyntax.NVL).Append("(ib.POLICY_ITEM,'N') POLICY_ITEM , ");
            query.Append(DBSyntax.GetDateAsString("ib.EFFECTIVE_DATE", "dd/mm/yyyy")).Append(" EFFECTIVE_DATE,");
            query.Append(DBSyntax.GetDateAsString("ib.DATE_OF_BIRTH", "dd/mm/yyyy")).Append(" DATE_OF_BIRTH, ib.OCCUPATIONAL_CLASS, ib.ITEM_BRANCH_ID ");
            query.Append(" from GLAS_DOC_INSURED_ITEMS_T ib, TK_DOC_HEADER_T ii ").Append(cond).Append(" AND ").Append(relativeCond);
            query.Append(" and ").Append(DBSyntax.NVL).Append("(ib.ITEM_STATUS,'N') ='U' AND NVL(ib.GROSS_CONTRIBUTION,0)<>0");
            return DB.ExecuteQuery(query.ToString(),command);
        }
        /// <summary>
        /// Returns items with status U, including their UW_MANDATORY flag. Unlike
        /// GetUpdatedItemsUW, this method does not filter on gross contribution.
        /// </summary>
        public DataTable GetUpdatedItems(DocumentHeaderModel model, string cond, OracleCommand command)
        {
            string relativeCond = PMDService.GetRelativeCond("ib", "ii");
            StringBuilder query = new StringBuilder(" select ");
            query.Append(" ITEM_NO, ").Append(DBSyntax.NVL).Append("(ib.SALARY,0) SALARY ,").Append(DBSyntax.NVL).Append("(ib.SUM_INSURED,0) SUM_INSURED ,").Append(DBSyntax.NVL).Append("(ib.CATEGORY_CODE,0) CATEGORY_CODE, ").Append(DBSyntax.NVL).Append(@"(ib.SMOKER_TYPE, 'N') SMOKER_TYPE, ib.GENDER, ib.age , ")
            .Append(DBSyntax.NVL).Append("(ib.POLICY_ITEM,'N') POLICY_ITEM , ");
            query.Append(DBSyntax.GetDateAsString("ib.EFFECTIVE_DATE", "dd/mm/yyyy")).Append(" EFFECTIVE_DATE,");
            query.Append(DBSyntax.GetDateAsString("ib.DATE_OF_BIRTH", "dd/mm/yyyy")).Append(" DATE_OF_BIRTH, ib.OCCUPATIONAL_CLASS, ib.ITEM_BRANCH_ID ,  ").Append(DBSyntax.NVL).Append("(UW_MANDATORY,'N') UW_MANDATORY ");
            query.Append(" from GLAS_DOC_INSURED_ITEMS_T ib, TK_DOC_HEADER_T ii ").Append(cond).Append(" AND ").Append(relativeCond);
            query.Append(" and ").Append(DBSyntax.NVL).Append("(ib.ITEM_STATUS,'N') ='U' ");
            return DB.ExecuteQuery(query.ToString(),command);
        }

        /// <summary>
        /// Doubles every single quote, so the value stays inside the quoted SQL literal it is
        /// placed in. null is returned unchanged; string concatenation and StringBuilder.Append add
        /// nothing for null, which leaves an empty literal.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Copies the treaty settings from the treaty row that is still in force
        /// (EFFECTIVE_END_DATE is null) onto Benefit. The query matches on the benefit's
        /// TREATY_TYPE and TREATY_DETAIL_CODE, so both must be set before the call. If no row
        /// matches, Benefit is left unchanged. The query runs without the caller's command.
        /// </summary>
        public void FillTreatyDetails(string OrgId, BenefitDataModel Benefit)
        {

            /*
             * Fill The Treaty Detail Rates that govern the calculation
             */
            

            StringBuilder query = new StringBuilder(" select  ");
            // A null CALCULATION_AGE_TYPE becomes 'A'. That value is not "C", so if it is passed
            // to GetItemAge it selects the month-based branch.
            query.Append(" REQ_BASED_ON,UNDWT_BASIS,AGE_BASIS,CALCULATION_BASIS, ").Append(DBSyntax.NVL).Append("(CALCULATION_AGE_TYPE,'A') CALCULATION_AGE_TYPE ");
            query.Append(" from GLAS_TREATY_DTL_SETUP_T  ");
            query.Append(" where ORG_ID='").Append(EscapeSqlLiteral(OrgId)).Append("'  ");
            query.Append(" and  TREATY_TYPE='").Append(EscapeSqlLiteral(Benefit.TREATY_TYPE)).Append("'  ");
            query.Append(" and TREATY_DETAIL_CODE='").Append(EscapeSqlLiteral(Benefit.TREATY_DETAIL_CODE)).Append("' and EFFECTIVE_END_DATE is null ");

            DataTable dt = DB.ExecuteQuery(query.ToString());
      
            if (dt.Rows.Count > 0)
            {
                Benefit.TREATY_REQ_BASED_ON = dt.Rows[0]["REQ_BASED_ON"].ToString();
                Benefit.TREATY_UNDWT_BASIS = dt.Rows[0]["UNDWT_BASIS"].ToString();
                Benefit.TREATY_AGE_BASIS = dt.Rows[0]["AGE_BASIS"].ToString();
                Benefit.CALCULATION_BASIS = dt.Rows[0]["CALCULATION_BASIS"].ToString();
                Benefit.CALCULATION_AGE_TYPE = dt.Rows[0]["CALCULATION_AGE_TYPE"].ToString();
            }
        }

        /// <summary>
        /// Builds a BenefitDataModel for one benefit code by joining the document benefit (a), the
        /// benefit setup (b) and the sub-product setup (c). The cond parameter is not used; the
        /// filter comes from the model with alias a. If no row matches, Rows[0] throws before any
        /// model is built.
        /// </summary>
        public BenefitDataModel GetBenefitInfo(string ORG_ID,string cond, string BenefitCode, string MappingType,string Occupation_Class, DocumentHeaderModel docmodel,OracleCommand command)
        {
            string COND = docmodel.GetWhereCondWithAlias("a", false);
            StringBuilder query = new StringBuilder("select c.RATE_ROUNDING ");
            query.Append(", ").Append(DBSyntax.NVL).Append("(a.AGE_FROM,0) AGE_FROM ");
            query.Append(" , ").Append(DBSyntax.NVL).Append("(a.AGE_TO,0) AGE_TO ");
            query.Append(" , a.BENEFIT_CODE ");
            query.Append(" , a.CLASS_WISE_LOADING ");
            query.Append(" , a.VOLUME_DISCOUNT ");
            query.Append(" , a.SUM_INSURED_BASIS ");
            query.Append(" , a.COMPANY_RETENTION ");
            query.Append(" , a.TREATY_LIMIT ");
            query.Append(" , a.QUOTA_SHARE ");
            query.Append(" , a.QUOTA_SHARE_LIMIT ");
            query.Append(" , a.SALARY_FACTOR ");
            query.Append(" , a.TREATY_DETAIL_CODE ");
            query.Append(" , a.SALARY_FACTOR ");
            query.Append(" , a.SA_TO,a.NET_RATE ");
            query.Append(" , a.TREATY_DETAIL_CODE ");
            query.Append(" , a.FREE_COVER_LIMIT ");
            query.Append(" , a.SA_FROM ");
            query.Append(" , a.FLAT_AMOUNT ");
            query.Append(" , a.PERCENT_OF_BASIC ");
            query.Append(" , b.BENEFIT_TYPE_CODE ");
            query.Append(" , a.LOADING_PERCENT ");
            query.Append(" , a.GROSS_RATE   ");
            query.Append(" , a.TREATY_TYPE   ");
            query.Append(" , a.CLAIM_LOADING   ");
            query.Append(" , a.CLAIM_DISCOUNT   ");
            query.Append(" from GLAS_DOC_BENEFIT_T a, GLAS_BENEFIT_SETUP_T b, GLAS_SUB_PRODUCT_SETUP_T c ").Append(COND).Append("  ");
            query.Append(" and a.org_id = c.org_id and a.PRODUCT_CODE= c.MAIN_PRODUCT_CODE and a.SUB_PRODUCT_CODE =c.SUB_PRODUCT_CODE ");
            query.Append(" and a.ORG_ID = b.ORG_ID and a.BENEFIT_CODE = b.BENEFIT_CODE  ");
            query.Append(" and a.BENEFIT_CODE='").Append(EscapeSqlLiteral(BenefitCode)).Append("' ");
            DataTable dt = DB.ExecuteQuery(query.ToString(),command);
            DataRow dr = dt.Rows[0];
            BenefitDataModel dm = new BenefitDataModel();
            // MappingType "B" marks the basic benefit and "R" marks a rider. Any other value
            // leaves both flags false.
            dm.IsBasic = MappingType == "B";
            dm.IsRider = MappingType == "R";
            // A null column is skipped, so the model keeps its default for that field. AGE_FROM
            // and AGE_TO are never null here, because the query turns them into 0.
            if (dr["RATE_ROUNDING"] != System.DBNull.Value)
                dm.NetRounding = dr["RATE_ROUNDING"].ToString();
            if (dr["CLASS_WISE_LOADING"] != System.DBNull.Value)
                 dm.ClassWiseLoading = double.Parse(dr["CLASS_WISE_LOADING"].ToString());
            if (dr["VOLUME_DISCOUNT"] != System.DBNull.Value)
                dm.Volume_Discount = double.Parse(dr["VOLUME_DISCOUNT"].ToString());
            if (dr["CLAIM_LOADING"] != System.DBNull.Value)
                dm.ClaimLoading = double.Parse(dr["CLAIM_LOADING"].ToString());
            if (dr["CLAIM_DISCOUNT"] != System.DBNull.Value)
                dm.ClaimDiscount = double.Parse(dr["CLAIM_DISCOUNT"].ToString());
            // BENEFIT_CODE is parsed without a null check, so it must hold an integer.
            dm.BENEFIT_CODE = System.Convert.ToInt32(dr["BENEFIT_CODE"].ToString());
            if (dr["SUM_INSURED_BASIS"] != System.DBNull.Value)
                 dm.SUM_INSURED_BASIS = dr["SUM_INSURED_BASIS"].ToString();
            if (dr["AGE_FROM"] != System.DBNull.Value)
                dm.AGE_FROM = System.Convert.ToInt32(dr["AGE_FROM"].ToString());
            if (dr["AGE_TO"] != System.DBNull.Value)
                 dm.AGE_TO = System.Convert.ToInt32(dr["AGE_TO"].ToString());
            if (dr["SALARY_FACTOR"] != System.DBNull.Value)
                dm.SALARY_FACTOR = System.Convert.ToDouble(dr["SALARY_FACTOR"].ToString());
            if (dr["FLAT_AMOUNT"] != System.DBNull.Value)
                dm.FLAT_AMOUNT = System.Convert.ToDouble(dr["FLAT_AMOUNT"].ToString());
            if (dr["PERCENT_OF_BASIC"] != System.DBNull.Value)
                dm.PERCENT_OF_BASIC = System.Convert.ToDouble(dr["PERCENT_OF_BASIC"].ToString());
            if (dr["SA_FROM"] != System.DBNull.Value)
                dm.SA_FROM = System.Convert.ToDouble(dr["SA_FROM"].ToString());
            if (dr["SA_TO"] != System.DBNull.Value)
                dm.SA_TO = System.Convert.ToDouble(dr["SA_TO"].ToString());
            if (dr["NET_RATE"] != System.DBNull.Value)
                dm.NET_RATE = System.Convert.ToDouble(dr["NET_RATE"].ToString());
            if (dr["GROSS_RATE"] != System.DBNull.Value)
                dm.GROSS_RATE = System.Convert.ToDouble(dr["GROSS_RATE"].ToString());
            if (dr["FREE_COVER_LIMIT"] != System.DBNull.Value)
                dm.FREE_COVER_LIMIT = System.Convert.ToDouble(dr["FREE_COVER_LIMIT"].ToString());
            if (dr["TREATY_DETAIL_CODE"] != System.DBNull.Value)
                dm.TREATY_DETAIL_CODE = dr["TREATY_DETAIL_CODE"].ToString();
            if (dr["BENEFIT_TYPE_CODE"] != System.DBNull.Value)
                dm.Benefit_Type = dr["BENEFIT_TYPE_CODE"].ToString();
            if (dr["COMPANY_RETENTION"] != System.DBNull.Value)
                 dm.COMPANY_RETENTION = double.Parse(dr["COMPANY_RETENTION"].ToString());
            if (dr["QUOTA_SHARE"] != System.DBNull.Value)
                dm.QUOTA_SHARE = double.Parse(dr["QUOTA_SHARE"].ToString());
            if (dr["QUOTA_SHARE_LIMIT"] != System.DBNull.Value)
                 dm.QUOTA_SHARE_LIMIT = double.Parse(dr["QUOTA_SHARE_LIMIT"].ToString());
            if (dr["TREATY_LIMIT"] != System.DBNull.Value)
                 dm.TREATY_LIMIT = double.Parse(dr["TREATY_LIMIT"].ToString());
            if (dr["LOADING_PERCENT"] != System.DBNull.Value)
                dm.LOADING_PERCENT = double.Parse( dr["LOADING_PERCENT"].ToString());
            if (dr["TREATY_TYPE"] != System.DBNull.Value)
                dm.TREATY_TYPE=dr["TREATY_TYPE"].ToString();
            /*
             * Get the Fixed Treaty Details
             */
            this.FillTreatyDetails(ORG_ID,dm);
            /*
             * 
             * Treaty Is Required To Mention
             * Thus If not Provided
             * Some Message should be thrown
             * 
             */
            if (String.IsNullOrEmpty(dm.TREATY_DETAIL_CODE))
                throw new CustomException("Treaty Not Selected on Benefit");

            /*Getting Treaty Rate and Discounts Based on  Document
             * */
            if (dm.TREATY_TYPE != "F" && CalcMode != "Y")
            {
                dm.Volume_Discount = GetVolumeDiscount(ORG_ID,this.Issue_Count,dm.Benefit_Type,this.No_Of_Lives,dm.TREATY_DETAIL_CODE,command);
                dm.ClassWiseLoading = GetClassLoadingRate(ORG_ID,dm.BENEFIT_CODE +"", dm.TREATY_DETAIL_CODE + "", Occupation_Class,command);
            }
            return dm;
        }

        /// <summary>
        /// Lists the document's benefits ordered by BENEFIT_TYPE and loads each one in full through
        /// GetBenefitInfo, which runs several queries per benefit. It throws when no benefit
        /// exists, or when none has mapping type B. The returned array has one entry per row, in
        /// query order.
        /// </summary>
        public BenefitDataModel[] GetDocBenefits(DocumentHeaderModel model, string cond, string Occupation_Class,OracleCommand command)
        {
            StringBuilder query = new StringBuilder(" select  ");
            query.Append(" ORG_ID, BENEFIT_CODE, BENEFIT_TYPE MAPPING_TYPE, BENEFIT_TYPE,AGE_FROM,AGE_TO  ");
            query.Append(" from GLAS_DOC_BENEFIT_T ").Append(cond).Append("  ");
            query.Append(" Order by  BENEFIT_TYPE ");
            
            DataTable dt = DB.ExecuteQuery(query.ToString(),command);
            if (dt.Rows.Count == 0)
            {
                throw new CustomException("No Benefits Found");
            }
            
            //Retrieve Benefit Codes
            BenefitDataModel[] Benefitarray = new BenefitDataModel[dt.Rows.Count];
            int counter = 0;
            /*Check If Basic Exists */
            bool found = false;
            // The first pass only checks whether a basic benefit exists. No benefit is loaded
            // unless one does, so the error is raised before any per-benefit query runs.
            foreach (DataRow thisColumn in dt.Rows)
            {
               if (thisColumn["MAPPING_TYPE"].ToString() == "B")
               {
                    found = true;
               }
           }
            /*If Basic Exists Retrieve Its Information*/
            if (found)
            {
               foreach (DataRow thisRow in dt.Rows)
               {
                   Benefitarray[counter] = this.GetBenefitInfo(thisRow["ORG_ID"].ToString(), cond, thisRow["BENEFIT_CODE"].ToString(), thisRow["MAPPING_TYPE"].ToString(),Occupation_Class,model,command);
                   counter++;
               }
           }
           else
               throw new CustomException("No Basic Benefit Found");

            return Benefitarray;

        }

        /// <summary>
        /// Returns one model per distinct GH_BENEFIT_CODE with only BENEFIT_CODE set; all other
        /// fields keep their defaults. Convert.ToInt32 throws if a code is not numeric.
        /// </summary>
        public BenefitDataModel[] GetGHDocBenefits(DocumentHeaderModel model, string cond, string Occupation_Class, OracleCommand command)
        {
            StringBuilder query = new StringBuilder(" select DISTINCT ");
            query.Append(" ORG_ID, GH_BENEFIT_CODE BENEFIT_CODE ");
            query.Append(" from GHAS_DOC_BENEFIT_T ").Append(cond).Append("  ");
            query.Append(" Order by  GH_BENEFIT_CODE ");

            DataTable dt = DB.ExecuteQuery(query.ToString(), command);
            if (dt.Rows.Count == 0)
            {
                throw new CustomException("No Benefits Found");
            }

            //Retrieve Benefit Codes
            BenefitDataModel[] Benefitarray = new BenefitDataModel[dt.Rows.Count];
            int counter = 0;
            
            foreach (DataRow thisRow in dt.Rows)
            {
                string ghbenefitcode = thisRow["BENEFIT_CODE"].ToString();
                BenefitDataModel DM = new BenefitDataModel();
                DM.BENEFIT_CODE =Convert.ToInt32(ghbenefitcode);
                Benefitarray[counter] = DM;
                counter++;
            }
            
            return Benefitarray;

        }


        /// <summary>
        /// Returns the first entry flagged IsBasic, or null when there is none. Arrays from
        /// GetDocBenefits always contain one, because that method throws otherwise.
        /// </summary>
        public BenefitDataModel GetBasicBenefitInfo(BenefitDataModel[] DocBenefits)
        {

            foreach (BenefitDataModel d in DocBenefits)
            {
                if (d.IsBasic) return d;
            }

            return null;

        }
        #region Decision Checks
        /// <summary>
        /// Flags Decision
        /// </summary>
        /// <param name="benefit"></param>
        /// <param name="age"></param>
        /// <param name="fcl"></param>
        /// <param name="SA"></param>
        /// <returns></returns>
        public string GetDecision(int age, double fcl, double SA, BenefitDataModel benefit)
        {
            String DecisionCode=null;
            if (age > benefit.AGE_TO)
                DecisionCode = DECISION_OVER_AGE + "";
            if (age < benefit.AGE_FROM)
                DecisionCode = DECISION_UNDER_AGE + "";
            if (SA > fcl)
                DecisionCode = DECISION_ABOVE_FCL + "";
            if (SA > fcl  && age > benefit.AGE_TO)
                DecisionCode = DECISION_OVER_AGE_AND_FCL + "";
           
            return DecisionCode;
        }
        #endregion Decision Checks
    }
}
