/*
 * Reads treaty rates and related reference lists from Oracle. Every public method follows the same
 * pattern: it fills an OracleParameter array from the DTO or model it receives, builds one SELECT
 * with named placeholders, and returns the DataTable produced by DB.ExecuteQuery. The methods
 * share no state apart from the DB member and can be called in any order. Many of the queries join
 * the GEN_PARAM_SETUPHD_T header to GEN_PARAM_SETUP_DTL_T detail rows by SETUP_NAME, then match
 * the detail ABBREVIATION to a code column to fetch a description. The rate queries read
 * GLAS_TREATY_BENEFIT_RATES_T by organisation, treaty, treaty detail and benefit, and differ only
 * in the columns they return and the extra filters they apply.
 */
using System.Collections.Generic;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using System.Data;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models;
using System.Text;
namespace FenleRex.WelneLix.Services
{
    public partial class CommonParamsGLASService
    {
        /// <summary>
        /// Returns only the class-based rate rows of a treaty benefit, each paired with its
        /// occupational class description.
        /// </summary>
        public DataTable GetClassWiseRates(TreatySetupDTO model)
        {
            // Each array lists its parameters in the order their placeholders first appear in the
            // SQL text: here APPLICATION_ID, which sits in the join, comes before ORG_ID. Keep
            // this order when adding conditions, so binding stays correct whether the command
            // binds by name or by position.
            OracleParameter[] paramArr = new OracleParameter[]{
                 new OracleParameter("APPLICATION_ID", model.AppId),
                 new OracleParameter("ORG_ID", model.OrgId),
                 new OracleParameter("TREATY_CODE", model.TreatyCode),
                 new OracleParameter("TREATY_DETAIL_CODE",model.TreatyDetailCode),
                  new OracleParameter("BENEFIT_CODE",model.BenefitCode)
             };
            string query = "select a.ORG_ID, a.TREATY_CODE, a.TREATY_DETAIL_CODE, ";
            query += " a.CLASS_CODE, a.ACTIVE, a.RATE, a.FLAT_AMOUNT, c.DESCRIPTION CLASS_DESC, a.SMOKER_TYPE, a.GENDER, a.SUM_INSURED_TO, a.AGE_To, a.RATE_CODE, a.BENEFIT_CODE ";
            // Only 'M' and 'F' are mapped to a label; any other value, including null, becomes
            // 'N/A'.
            query += " , case when a.GENDER='M' then 'Male' when a.GENDER='F' then 'Female' else 'N/A' end GENDER_DESC ";
            query += " from GLAS_TREATY_BENEFIT_RATES_T a  ";
            // Both joins are outer joins, so a rate row still comes back when no active class
            // detail matches its CLASS_CODE; CLASS_DESC is then null. CLASS_CODE is passed through
            // to_char so that it can be compared with the text ABBREVIATION.
            query += " LEFT OUTER JOIN  GEN_PARAM_SETUPHD_T b ON ( b.ORG_ID = a.ORG_ID AND b.APPLICATION_ID=:APPLICATION_ID and b.SETUP_NAME = 'OCCUPATIONAL CLASS' )  ";
            query += " LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T c  ON (c.ORG_ID = b.ORG_ID AND c.APPLICATION_ID = b.APPLICATION_ID AND  c.SETUP_ID = b.SETUP_ID and c.ABBREVIATION = to_char(a.CLASS_CODE) and c.ACTIVE = 'Y')";
            query += " where ";
            query += "   a.ORG_ID=:ORG_ID ";
            query += " and a.TREATY_CODE=:TREATY_CODE ";
            query += " and a.TREATY_DETAIL_CODE=:TREATY_DETAIL_CODE ";
            query += " and a.BENEFIT_CODE=:BENEFIT_CODE ";
            // This keeps rows that have no smoker split (null or 'NN'), no sum-insured band (null
            // or 0) and a real class (not null or 0). For example, CLASS_CODE 2 with SMOKER_TYPE
            // null and SUM_INSURED_TO null passes, but the same row with SUM_INSURED_TO 500000 is
            // dropped.
            query += " and nvl(a.SMOKER_TYPE,'NN')= 'NN' and nvl(a.SUM_INSURED_TO,0)= 0 and nvl(a.CLASS_CODE,0)<>0 ";
            query += " order by a.RATE_CODE";
            return DB.ExecuteQuery(query.ToString(), paramArr);
        }
        /// <summary>
        /// Lists the underwriting requirements mapped to a treaty benefit for one HD_CODE, in
        /// DISPLAY_ORDER, with each requirement's description.
        /// </summary>
        public DataTable GetAgeWiseMedicalBenefits(TreatySetupDTO model)
        {
            OracleParameter[] paramArr = new OracleParameter[]{
                 new OracleParameter("APPLICATION_ID", model.AppId),
                 new OracleParameter("ORG_ID", model.OrgId),
                 new OracleParameter("TREATY_CODE", model.TreatyCode),
                 new OracleParameter("TREATY_DETAIL_CODE",model.TreatyDetailCode),
                 new OracleParameter("HD_CODE",model.HDCode),
                  new OracleParameter("BENEFIT_CODE",model.BenefitCode)
             };
            string query = "select a.ORG_ID, a.TREATY_CODE, a.TREATY_DETAIL_CODE,a.DISPLAY_ORDER, ";
            query += "  a.ACTIVE, AGE_FROM , AGE_TO, b.DESCRIPTION , a.UW_CODE, a.DTL_CODE, a.HD_CODE, a.BENEFIT_CODE";
            // The left join keeps mapping rows whose UW_CODE has no matching REQ_CODE under this
            // application; DESCRIPTION is then null for them.
            query += " from GLAS_TREATY_BEN_REQ_DTL_MAP_T a left join GLAS_UNDWT_REQ_SETUP_T b  on a.ORG_ID = b.ORG_ID and a.UW_CODE = b.REQ_CODE and b.APPLICATION_ID= :APPLICATION_ID";
            query += " where a.ORG_ID=:ORG_ID ";
            query += " and a.TREATY_CODE=:TREATY_CODE ";
            query += " and a.TREATY_DETAIL_CODE=:TREATY_DETAIL_CODE ";
            query += " and a.HD_CODE=:HD_CODE ";
            query += " and a.BENEFIT_CODE=:BENEFIT_CODE ";
            query += " order by a.DISPLAY_ORDER";
            return DB.ExecuteQuery(query.ToString(), paramArr);
        }
        /// <summary>
        /// Returns every rate row of the benefit with its age band and mortality rate. Unlike
        /// GetClassWiseRates, it adds no smoker, sum-insured or class filter.
        /// </summary>
        public DataTable GetAgeWiseRates(TreatySetupDTO model)
        {
            OracleParameter[] paramArr = new OracleParameter[]{
                 new OracleParameter("ORG_ID", model.OrgId),
                 new OracleParameter("TREATY_CODE", model.TreatyCode),
                 new OracleParameter("TREATY_DETAIL_CODE",model.TreatyDetailCode),
                  new OracleParameter("BENEFIT_CODE",model.BenefitCode)
             };
            StringBuilder sb = new StringBuilder("select a.ORG_ID, a.TREATY_CODE, a.TREATY_DETAIL_CODE, a.MORTALITY_RATE, ");
            // A simple CASE never matches null, so a null ACTIVE or SMOKER_TYPE becomes 'No', as
            // does any value other than 'Y'.
            sb.Append(" a.CLASS_CODE, a.ACTIVE, case a.ACTIVE when 'Y' then 'Yes' else 'No' End ACTIVEDESC, a.RATE, a.FLAT_AMOUNT, a.SMOKER_TYPE, case a.SMOKER_TYPE when 'Y' then 'Yes' else 'No' end SMOKER_TYPEDESC, a.GENDER,  a.AGE_TO, a.AGE_FROM, a.RATE_CODE, a.BENEFIT_CODE ");
            sb.Append(" , case when a.GENDER='M' then 'MALE' when a.GENDER='F' then 'FEMALE' else 'NOT SPECIFIED' end GENDER_DESC ");
            sb.Append(" from GLAS_TREATY_BENEFIT_RATES_T a ");
            // The text from GetWhereFromParamWithAlias is placed where a WHERE clause belongs, and
            // it is built from the same paramArr that is later bound. A key added to paramArr
            // therefore both filters the query and gets bound.
            sb.Append(DB.GetWhereFromParamWithAlias(paramArr, "a"));
            sb.Append(" order by a.RATE_CODE");
            return DB.ExecuteQuery(sb.ToString(), paramArr);
        }

        /// <summary>
        /// Returns the benefit's rate rows with only the flat-rate columns (RATE, with no age or
        /// sum-insured band), filtered by the same four keys.
        /// </summary>
        public DataTable GetFlatRates(TreatySetupDTO model)
        {
            OracleParameter[] paramArr = new OracleParameter[]{
                 new OracleParameter("ORG_ID", model.OrgId),
                 new OracleParameter("TREATY_CODE", model.TreatyCode),
                 new OracleParameter("TREATY_DETAIL_CODE",model.TreatyDetailCode),
                  new OracleParameter("BENEFIT_CODE",model.BenefitCode)
             };
            StringBuilder sb = new StringBuilder("select a.ORG_ID, a.TREATY_CODE, a.TREATY_DETAIL_CODE, a.MORTALITY_RATE,  ");
            sb.Append(" a.CLASS_CODE, a.ACTIVE, a.RATE, a.SMOKER_TYPE, a.GENDER, a.RATE_CODE, a.BENEFIT_CODE ");
            sb.Append(" , case when a.GENDER='M' then 'MALE' when a.GENDER='F' then 'FEMALE' else 'NOT SPECIFIED' end GENDER_DESC, a.SMOKER_TYPE, case a.SMOKER_TYPE when 'Y' then 'Yes' else 'No' end SMOKER_TYPEDESC ");
            sb.Append(" from GLAS_TREATY_BENEFIT_RATES_T a ");
            sb.Append(DB.GetWhereFromParamWithAlias(paramArr, "a"));
            sb.Append(" order by a.RATE_CODE");
            return DB.ExecuteQuery(sb.ToString(), paramArr);
        }


        /// <summary>
        /// Returns the benefit's rate rows with their SUM_INSURED_FROM and SUM_INSURED_TO band,
        /// filtered by the four keys. It selects no age columns.
        /// </summary>
        public DataTable GetSIWiseRates(TreatySetupDTO model)
        {
            OracleParameter[] paramArr = new OracleParameter[]{
                 new OracleParameter("ORG_ID", model.OrgId),
                 new OracleParameter("TREATY_CODE", model.TreatyCode),
                 new OracleParameter("TREATY_DETAIL_CODE",model.TreatyDetailCode),
                  new OracleParameter("BENEFIT_CODE",model.BenefitCode)
             };
            StringBuilder sb = new StringBuilder("select a.ORG_ID, a.TREATY_CODE, a.TREATY_DETAIL_CODE, a.MORTALITY_RATE,  ");
            sb.Append(" a.CLASS_CODE, a.ACTIVE, case a.ACTIVE when 'Y' then 'Yes' else 'No' End ACTIVEDESC, a.RATE,a.SMOKER_TYPE, case a.SMOKER_TYPE when 'Y' then 'Yes' else 'No' end SMOKER_TYPEDESC, a.GENDER,  a.SUM_INSURED_TO, a.SUM_INSURED_FROM, a.RATE_CODE, a.BENEFIT_CODE ");
            sb.Append(" , case when a.GENDER='M' then 'MALE' when a.GENDER='F' then 'FEMALE' else 'NOT SPECIFIED' end GENDER_DESC ");
            sb.Append(" from GLAS_TREATY_BENEFIT_RATES_T a ");
            sb.Append(DB.GetWhereFromParamWithAlias(paramArr, "a"));
            sb.Append(" order by a.RATE_CODE");
            return DB.ExecuteQuery(sb.ToString(), paramArr);
        }

        /// <summary>
        /// Returns sum-insured bands with mortality rates. It selects GENDER_DESC but neither the
        /// raw GENDER nor RATE, so callers receive only the label.
        /// </summary>
        public DataTable GetSIAgeWiseRates(TreatySetupDTO model)
        {
            OracleParameter[] paramArr = new OracleParameter[]{
                 new OracleParameter("ORG_ID", model.OrgId),
                 new OracleParameter("TREATY_CODE", model.TreatyCode),
                 new OracleParameter("TREATY_DETAIL_CODE",model.TreatyDetailCode),
                  new OracleParameter("BENEFIT_CODE",model.BenefitCode)
             };
            StringBuilder sb = new StringBuilder("select a.ORG_ID, a.TREATY_CODE, a.TREATY_DETAIL_CODE, a.MORTALITY_RATE,   ");
            sb.Append(" a.CLASS_CODE, a.ACTIVE, case a.ACTIVE when 'Y' then 'Yes' else 'No' End ACTIVEDESC,  a.SUM_INSURED_TO, a.SUM_INSURED_FROM, a.RATE_CODE, a.BENEFIT_CODE ");
            sb.Append(" , case when a.GENDER='M' then 'MALE' when a.GENDER='F' then 'FEMALE' else 'NOT SPECIFIED' end GENDER_DESC ");
            sb.Append(" from GLAS_TREATY_BENEFIT_RATES_T a ");
            sb.Append(DB.GetWhereFromParamWithAlias(paramArr, "a"));
            sb.Append(" order by a.RATE_CODE");
            return DB.ExecuteQuery(sb.ToString(), paramArr);
        }
        /// <summary>
        /// Reads the separate sum-insured and age rate table for one RATE_CODE of the benefit.
        /// RATE_CODE is given to the query as its own parameter, apart from the four keys.
        /// </summary>
        public DataTable GetChildAgeRates(TreatySetupDTO model)
        {
            OracleParameter[] paramArr = new OracleParameter[]{
                 new OracleParameter("ORG_ID", model.OrgId),
                 new OracleParameter("TREATY_CODE", model.TreatyCode),
                 new OracleParameter("TREATY_DETAIL_CODE",model.TreatyDetailCode),
                  new OracleParameter("BENEFIT_CODE",model.BenefitCode)
             };
            StringBuilder sb = new StringBuilder("select a.ORG_ID, a.TREATY_CODE, a.TREATY_DETAIL_CODE, RATE_SA_CODE, a.MORTALITY_RATE,");
            sb.Append(" a.ACTIVE, case a.ACTIVE when 'Y' then 'Yes' else 'No' End ACTIVEDESC, a.SMOKER_TYPE, case a.SMOKER_TYPE when 'Y' then 'Yes' else 'No' end SMOKER_TYPEDESC, RATE,  a.AGE_TO, a.AGE_FROM, a.RATE_CODE, a.BENEFIT_CODE ");
            sb.Append(" , case when a.GENDER='M' then 'MALE' when a.GENDER='F' then 'FEMALE' else 'NOT SPECIFIED' end GENDER_DESC ");
            sb.Append(" from GLAS_TREATY_BNFT_SA_AGE_RATES a ");
            sb.Append(DB.GetWhereFromParamWithAlias(paramArr, "a"));
            // RATE_CODE is kept out of paramArr, so the generated clause covers only the four keys
            // and this condition is appended after it.
            sb.Append(" AND RATE_CODE =:RATE_CODE ");
            sb.Append(" order by a.RATE_CODE");
            // A new list is built from paramArr with RATE_CODE added last, matching where its
            // placeholder sits in the text. paramArr itself is left unchanged.
            OracleParameter[] queryParams = new List<OracleParameter>(paramArr) { new OracleParameter("RATE_CODE", model.RateCode) }.ToArray();
            return DB.ExecuteQuery(sb.ToString(), queryParams);
        }
        /// <summary>
        /// Lists the formulas assigned to a treaty benefit together with each formula's
        /// description.
        /// </summary>
        public DataTable GetBenefitRatesFormula(TreatySetupDTO model)
        {
            OracleParameter[] paramArr = new OracleParameter[]{
                 new OracleParameter("ORG_ID", model.OrgId),
                 new OracleParameter("TREATY_CODE", model.TreatyCode),
                 new OracleParameter("TREATY_DETAIL_CODE",model.TreatyDetailCode),
                  new OracleParameter("BENEFIT_CODE",model.BenefitCode)
             };
            StringBuilder sb = new StringBuilder("select a.ORG_ID, a.TREATY_CODE, a.TREATY_DETAIL_CODE, a.BENEFIT_CODE ");
            sb.Append(" , a.FORMULA_CODE, b.FORMULA_DESC, a.ACTIVE ");
            sb.Append(" from GLAS_TREATY_BENF_FORMULA_T a, GLAS_FORMULA_SETUP_T b ");
            sb.Append(DB.GetWhereFromParamWithAlias(paramArr, "a"));
            // The join conditions come after the generated clause, so that clause must already
            // have opened the WHERE. This is an inner join, so an assignment whose FORMULA_CODE
            // has no setup row in the same organisation is not returned.
            sb.Append(" and a.ORG_ID = b.ORG_ID and a.FORMULA_CODE = b.FORMULA_CODE ");
            sb.Append(" order by a.FORMULA_CODE");
            return DB.ExecuteQuery(sb.ToString(), paramArr);
        }

        /// <summary>
        /// Lists the reinsurers in a treaty detail's pool with their POOL_SHARE. Only three keys
        /// are bound here, because the pool is not tied to a benefit. Rows are sorted by reinsurer
        /// name.
        /// </summary>
        public DataTable GetPoolInsurance(TreatySetupDTO model)
        {
            OracleParameter[] paramArr = new OracleParameter[]{
                 new OracleParameter("ORG_ID", model.OrgId),
                 new OracleParameter("TREATY_CODE", model.TreatyCode),
                 new OracleParameter("TREATY_DETAIL_CODE",model.TreatyDetailCode),
             };
            StringBuilder sb = new StringBuilder("select a.ORG_ID, a.TREATY_CODE, a.TREATY_DETAIL_CODE,  ");
            sb.Append(" a.POOL_CODE, a.REINSURER_CODE, POOL_SHARE, b.DESCRIPTION ");
            sb.Append(" from GLAS_TREATY_INSU_POOL_MAP_T a, GLAS_REINSURER_SETUP_T b ");
            sb.Append(DB.GetWhereFromParamWithAlias(paramArr, "a"));
            sb.Append(" and a.ORG_ID = b.ORG_ID AND  a.REINSURER_CODE = b.REINSURER_CODE ");
            sb.Append(" order by b.DESCRIPTION");
            return DB.ExecuteQuery(sb.ToString(), paramArr);
        }

        /// <summary>
        /// Lists the brokers on a treaty detail with their commission basis and amount payable. It
        /// is filtered by the same three keys and sorted by broker name.
        /// </summary>
        public DataTable GetTreatyBroker(TreatySetupDTO model)
        {
            OracleParameter[] paramArr = new OracleParameter[]{
                 new OracleParameter("ORG_ID", model.OrgId),
                 new OracleParameter("TREATY_CODE", model.TreatyCode),
                 new OracleParameter("TREATY_DETAIL_CODE",model.TreatyDetailCode),
             };
            StringBuilder sb = new StringBuilder("select a.ORG_ID, a.TREATY_CODE, a.TREATY_DETAIL_CODE,  ");
            sb.Append(" a.BROKER_CODE,BASED_ON ,COMM_PAYABLE, b.DESCRIPTION ");
            sb.Append(" from GLAS_TREATY_BROKER_COMM_T a, GLAS_BROKER_SETUP_T b ");
            sb.Append(DB.GetWhereFromParamWithAlias(paramArr, "a"));
            sb.Append(" and a.ORG_ID = b.ORG_ID AND  a.BROKER_CODE = b.BROKER_CODE ");
            sb.Append(" order by b.DESCRIPTION");
            return DB.ExecuteQuery(sb.ToString(), paramArr);
        }

        /// <summary>
        /// Returns the loading rate for each payment mode of the organisation, with the mode's
        /// description from the PAYMENT MODE setup of the given application.
        /// </summary>
        public DataTable GetPaymentModeLoadingData(BaseDTO model)
        {
            OracleParameter[] paramArr = new OracleParameter[]{
                 new OracleParameter("ORG_ID", model.OrgId),
                 new OracleParameter("APPLICATION_ID", model.AppId)
             };
            // nvl turns a missing FLAT_AMOUNT into 0, so callers always get a number. Inner joins
            // drop any loading row whose PAYMENT_MODE has no matching detail ABBREVIATION.
            string query = "select a.ORG_ID, a.PAYMENT_MODE, a.LOADING_RATE, c.DESCRIPTION MODE_DESC,nvl(FLAT_AMOUNT,0) FLAT_AMOUNT ";
            query += " from GLAS_PAYMENT_MODE_LOAD_T a, GEN_PARAM_SETUPHD_T b, GEN_PARAM_SETUP_DTL_T c ";
            query += " where a.ORG_ID = b.ORG_ID and b.ORG_ID = c.ORG_ID ";
            query += " and b.SETUP_ID = c.SETUP_ID and c.ABBREVIATION = a.PAYMENT_MODE";
            query += " and a.ORG_ID=:ORG_ID ";
            query += " and b.APPLICATION_ID=:APPLICATION_ID ";
            query += " and b.SETUP_NAME='PAYMENT MODE' ";
            query += " order by a.PAYMENT_MODE";
            return DB.ExecuteQuery(query.ToString(), paramArr);
        }

        /// <summary>
        /// Returns the REQUIREMENT TYPE options for an application, with the default-tagged entries
        /// first.
        /// </summary>
        public DataTable GetRequirementDetailData(BaseDTO model)
        {
            OracleParameter[] paramArr = new OracleParameter[]{
                 new OracleParameter("APPLICATION_ID", model.AppId),
                 new OracleParameter("ORG_ID", model.OrgId)
             };
            string query = "select b.ABBREVIATION, b.DESCRIPTION, b.DISPLAY_ORDER, a.SETUP_ID ";
            query += " from GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b ";
            // The (+) marks make the detail side optional. A header with no detail rows still
            // yields one row that carries SETUP_ID, while ABBREVIATION, DESCRIPTION and
            // DISPLAY_ORDER are null.
            query += " where a.ORG_ID= b.ORG_ID(+) and a.APPLICATION_ID=b.APPLICATION_ID(+) and a.SETUP_ID=b.SETUP_ID(+) and a.APPLICATION_ID=:APPLICATION_ID and a.ORG_ID=:ORG_ID";
            // The null detail row passes because a null ACTIVE is read as 'Y'. Rows with
            // DEFAULT_TAG set sort by its value descending; rows without it sort as 'E'.
            query += " and a.SETUP_NAME='REQUIREMENT TYPE' AND nvl(B.active,'Y') ='Y'  order by  nvl(DEFAULT_TAG,'E') desc ";
            return DB.ExecuteQuery(query.ToString(), paramArr);
        }

        /// <summary>
        /// Returns the user mappings of one responsible department, each with the user's ID and
        /// name.
        /// </summary>
        public DataTable GetDepartmentsData(CommonParamsDataModel model)
        {
            // The department code is read from REQ_DTL_CODE on the model, so callers must put it
            // there. The inner joins drop mappings that have no user row or no department setup
            // row in the same organisation.
            OracleParameter[] paramArr = new OracleParameter[]{
                 new OracleParameter("ORG_ID", model.OrgId),
                 new OracleParameter("DEPT_CODE", model.REQ_DTL_CODE)
             };
            StringBuilder query = new StringBuilder("select a.*,b.USERID,b.USERNAME from ILAS_RESP_DEPT_USER_MAPPING_T a inner join SM_USERS_T b  on (b.USERID=a.USER_ID) INNER JOIN ILAS_RESPONSIBLE_DEPT_SETUP_T I ON (I.DEPT_CODE=a.DEPT_CODE and i.ORG_ID=a.ORG_ID) where a.org_id=:ORG_ID and I.DEPT_CODE=:DEPT_CODE ");
            return DB.ExecuteQuery(query.ToString(), paramArr);
        }

        /// <summary>
        /// Returns the MAIN PRODUCT entries of every application in the organisation.
        /// APPLICATION_ID is selected so that callers can tell the applications apart.
        /// </summary>
        public DataTable GetMainProductWithoutAppId(BaseDTO model )
        {
            OracleParameter[] paramArr = new OracleParameter[]{
                 new OracleParameter("ORG_ID", model.OrgId)
             };
            // An entry with MANDATORY_TAG 'Y' has " (*)" appended to its description, so "Term
            // Cover" becomes "Term Cover (*)". A null MANDATORY_TAG counts as 'N'.
            StringBuilder query = new StringBuilder("SELECT a.APPLICATION_ID, b.CODE , b.ABBREVIATION, CASE WHEN nvl(b.MANDATORY_TAG, 'N')= 'Y' THEN nvl(b.DESCRIPTION, '')|| ' (*)' ELSE b.DESCRIPTION END AS DESCRIPTION, DEFAULT_TAG, SHORT_CODE,b.MANDATORY_TAG");
            query.Append(" FROM GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b");
            // A null ACTIVE on either the header or the detail counts as 'N', so only rows
            // explicitly marked active are returned. The ORDER BY names b.DESCRIPTION, the stored
            // column, so the " (*)" suffix does not affect the sort.
            query.Append(" WHERE a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID AND a.SETUP_ID = b.SETUP_ID AND a.ORG_ID =:ORG_ID AND a.SETUP_NAME ='MAIN PRODUCT' AND nvl(b.ACTIVE, 'N') = 'Y' AND nvl(a.ACTIVE, 'N')= 'Y' ORDER BY b.DESCRIPTION ");
            return DB.ExecuteQuery(query.ToString(), paramArr);
        }
        /// <summary>
        /// Lists the sub-ledger accounts of one SL_TYPE in SL_CODE order, each with the description
        /// of its type.
        /// </summary>
        public DataTable GetSubLedgersAccountWise(CommonParamsDataModel model)
        {
            OracleParameter[] paramArr = new OracleParameter[]{
                 new OracleParameter("ORG_ID", model.OrgId),
                 new OracleParameter("SL_TYPE", model.SubledgerType)
             };
            StringBuilder query = new StringBuilder("select  det2.DESCRIPTION  TYPE_DESC, SL_TYPE, SL_CODE , SL_DESC , det2.ABBREVIATION, AUTO_TAG, WHT.ACTIVE  ");
            query.Append(" from GL_SUBLEDGER_ACCOUNTS WHT ");
            // The SUBLEDGER TYPE header is matched under an application id written into the text,
            // not bound from the model, so model.AppId plays no part in this method.
            query.Append(" Inner join GEN_PARAM_SETUPHD_T STH on STH.ORG_ID = WHT.ORG_ID and STH.Application_id = 8 and STH.SETUP_NAME = 'SUBLEDGER TYPE'");
            query.Append(" Inner join  GEN_PARAM_SETUP_DTL_T  det2 on det2.org_id = sth.org_id and STH.SETUP_ID = det2.Setup_id and  det2.ABBREVIATION = SL_TYPE");
            query.Append("   where WHT.Org_Id =:ORG_ID And WHT.SL_TYPE =:SL_TYPE ORDER BY WHT.SL_CODE ASC");
            return DB.ExecuteQuery(query.ToString(), paramArr);
        }
        /// <summary>
        /// Returns the history rows of one sub-ledger account, with the highest SL_SR_NO first, and
        /// adds text labels for the entity and filer types.
        /// </summary>
        public DataTable GetSubLedgerDetail(CommonParamsDataModel model)
        {
            OracleParameter[] paramArr = new OracleParameter[]{
                 new OracleParameter("ORG_ID", model.OrgId),
                 new OracleParameter("SL_TYPE", model.SubledgerType),
                 new OracleParameter("SL_CODE", model.Sl_Code)
             };
            // The mappings are C→Company, I→Individual, A→AOP for ENTITYDESC and F→Filer,
            // N→Non-Filer for FILERDESC; anything else becomes 'N/A'. The effective dates are
            // formatted in SQL with the DateFormats constant, so they arrive as strings, not
            // dates.
            StringBuilder query = new StringBuilder("select ORG_ID, SL_SR_NO,   SL_TYPE,SL_CODE , ENTITY_TYPE, Case ENTITY_TYPE when 'C' then 'Company' When 'I' then 'Individual' when 'A' then 'AOP' else 'N/A' end ENTITYDESC,  case FILER_TYPE when 'F' then 'Filer' when 'N' then 'Non-Filer' else 'N/A' end FILERDESC, FILER_TYPE, NTN, SSTN, GSTN, to_char(EFFECTIVE_START_DATE,'" + DateFormats.DD_MM_YYYY + "') EFFECTIVE_START_DATE, to_char(EFFECTIVE_END_DATE,'" + DateFormats.DD_MM_YYYY + "') EFFECTIVE_END_DATE,CNIC,PAYMENT_MODE  ");
            query.Append(" from GL_SUBLEDGER_ACC_DETAIL_T WHT ");
            query.Append("   where WHT.Org_Id =:ORG_ID And WHT.SL_TYPE =:SL_TYPE and SL_CODE=:SL_CODE order by sl_sr_no desc");
            return DB.ExecuteQuery(query.ToString(), paramArr);
        }
        /// <summary>
        /// Returns the addresses of one entity, each with the description of its address type.
        /// </summary>
        public DataTable GetCustomQueryForClientAddress(CommonParamsDataModel model)
        {
            // ENTITY_TYPE and ENTITY_CODE are taken from the sub-ledger type and code fields of
            // the model. PHONE1 is returned as text through to_char. An address whose ADDRESS_TYPE
            // has no detail under the application's ADDRESS TYPE setup is left out.
            OracleParameter[] paramArr = new OracleParameter[]{
                 new OracleParameter("ENTITY_TYPE", model.SubledgerType),
                 new OracleParameter("ENTITY_CODE", model.Sl_Code),
                 new OracleParameter("ORG_ID", model.OrgId),
                 new OracleParameter("APPLICATION_ID", model.AppId)
             };
            StringBuilder query = new StringBuilder("select a.SERIAL_NO,a.ENTITY_TYPE, a.ENTITY_CODE, a.ADDRESS_TYPE, a.ADDRESS1, a.ADDRESS2, a.CITY_CODE, a.STATE_CODE, a.COUNTRY_CODE, a.ZIP_CODE,COUNTRY_CODE, to_char(a.PHONE1) PHONE1 , a.MOBILE_PHONE");
            query.Append(" ,a.PHONE2, a.FAX1, a.FAX2, a.EMAIL, a.WEBSITE, c.DESCRIPTION ADDRESS_TYPE_DESC ");
            query.Append(" from ENTITY_ADDRESS_T a, GEN_PARAM_SETUPHD_T b, GEN_PARAM_SETUP_DTL_T c");
            query.Append(" where a.ENTITY_TYPE=:ENTITY_TYPE ");
            query.Append(" and a.ENTITY_CODE=:ENTITY_CODE ");
            query.Append(" and b.ORG_ID=:ORG_ID ");
            query.Append(" and b.SETUP_NAME='ADDRESS TYPE' ");
            query.Append(" and b.ORG_ID = c.ORG_ID and b.SETUP_ID = c.SETUP_ID ");
            query.Append(" and b.APPLICATION_ID = c.APPLICATION_ID and c.ABBREVIATION = a.ADDRESS_TYPE ");
            query.Append(" and b.APPLICATION_ID = :APPLICATION_ID");
            query.Append(" order by a.ADDRESS_TYPE");
            return DB.ExecuteQuery(query.ToString(), paramArr);
        }
        /// <summary>
        /// Returns the payment modes with their loading figures for the given application.
        /// </summary>
        public DataTable GetPaymentMode(BaseDTO record)
        {
            OracleParameter[] paramArr = new OracleParameter[]{
                 new OracleParameter("ORG_ID", record.OrgId),
                 new OracleParameter("APPLICATION_ID", record.AppId)
             };
            // Unlike GetPaymentModeLoadingData, FLAT_AMOUNT is not passed through nvl, so a
            // missing amount arrives as DBNull. The query also has no ORDER BY, so row order is
            // not fixed.
            StringBuilder query = new StringBuilder("Select c.ORG_ID, c.PAYMENT_MODE, C.FLAT_AMOUNT,c.LOADING_RATE,b.ABBREVIATION,b.DESCRIPTION ");
            query.Append(" from GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b, GLAS_PAYMENT_MODE_LOAD_T c ");
            query.Append(" where a.ORG_ID = b.ORG_ID and b.ORG_ID = c.ORG_ID and a.SETUP_ID = b.SETUP_ID and b.ABBREVIATION = c.PAYMENT_MODE and a.ORG_ID=:ORG_ID and a.SETUP_NAME='PAYMENT MODE' and a.APPLICATION_ID= :APPLICATION_ID");
            return DB.ExecuteQuery(query.ToString(), paramArr);
        }
        /// <summary>
        /// Lists the treaty details of one TREATY_TYPE that are in force now, each with the
        /// treaty's description from the TREATY SETUP setup.
        /// </summary>
        public DataTable GetTreaty(CommonParamsDataModel record)
        {
            // DATE_FORMAT is bound as a value and used as the to_char mask, so the caller decides
            // how EFFECTIVE_DATE is formatted.
            OracleParameter[] paramArr = new OracleParameter[]{
                 new OracleParameter("DATE_FORMAT", record.DateFormat),
                 new OracleParameter("ORG_ID", record.OrgId),
                 new OracleParameter("TREATY_TYPE", record.TreatyType),
                 new OracleParameter("APPLICATION_ID", record.AppId)
             };
            StringBuilder query = new StringBuilder("Select c.ORG_ID, c.TREATY_CODE,c.DESCRIPTION TREATYDETAILDESCRIPTION, c.TREATY_DETAIL_CODE, c.AGE_BASIS,to_char(EFFECTIVE_START_DATE,:DATE_FORMAT) EFFECTIVE_DATE ,b.ABBREVIATION,b.DESCRIPTION ");
            query.Append(" from GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b, GLAS_TREATY_DTL_SETUP_T c  ");
            query.Append(" where a.ORG_ID = b.ORG_ID and b.ORG_ID = c.ORG_ID and a.SETUP_ID = b.SETUP_ID and b.ABBREVIATION = to_char(c.TREATY_CODE) ");
            query.Append(" and a.ORG_ID=:ORG_ID and c.TREATY_TYPE=:TREATY_TYPE and a.SETUP_NAME='TREATY SETUP' ");
            // A detail with no end date is always included, even when its start date lies in the
            // future. Otherwise it must have started on or before sysdate and end after it. For
            // example, an end date of yesterday excludes the row.
            query.Append(" and ( EFFECTIVE_END_DATE is null OR (EFFECTIVE_END_DATE > sysdate and Effective_Start_Date <= sysdate)) ");
            query.Append(" and a.APPLICATION_ID=:APPLICATION_ID and a.APPLICATION_ID = b.APPLICATION_ID and a.APPLICATION_ID = c.APPLICATION_ID ");
            return DB.ExecuteQuery(query.ToString(), paramArr);
        }
        /// <summary>
        /// Reads the setup of a single benefit by its code within the organisation and application.
        /// No ACTIVE filter is applied.
        /// </summary>
        public DataTable LoadBenefits(CommonParamsDataModel record)
        {
            OracleParameter[] paramArr = new OracleParameter[]{
                 new OracleParameter("ORG_ID", record.OrgId),
                 new OracleParameter("APPLICATION_ID", record.AppId),
                 new OracleParameter("BENEFIT_CODE", record.BenefitCode)
             };
            StringBuilder query = new StringBuilder("Select ORG_ID, BENEFIT_TYPE_CODE, BENEFIT_CODE,BENEFIT_DESC, SHORT_NAME, AGE_FROM, AGE_TO, REMARKS, REF_NO, PRINTING_ORDER, PAYMENT_BASIS, SI_PERCENT, SALARY_PERCENT, MAX_AMOUNT, MIN_AMOUNT, WAITING_PERIOD_DAYS, BENEFIT_PERIOD_DAYS, SCHEME_CODE, NATURE_CODE  ");
            query.Append(" from  GLAS_BENEFIT_SETUP_T BS ");
            query.Append("  Where ORG_ID =:ORG_ID and APPLICATION_ID=:APPLICATION_ID AND BENEFIT_CODE=:BENEFIT_CODE");
            return DB.ExecuteQuery(query.ToString(), paramArr);
        }
        /// <summary>
        /// Returns only active benefit types, sorted by BENEFIT_TYPE_SHORT_DESC, a column that is
        /// not in the result.
        /// </summary>
        public DataTable GetTreatyBenefitsTypes(BaseDTO record)
        {
            OracleParameter[] paramArr = new OracleParameter[]{
                 new OracleParameter("ORG_ID", record.OrgId),
                 new OracleParameter("APPLICATION_ID", record.AppId)
             };
            StringBuilder query = new StringBuilder("Select GBS.BENEFIT_TYPE_CODE,GBS.BENEFIT_TYPE_TITLE ");
            query.Append(" from BENEFIT_TYPE_T GBS");
            query.Append(" where ACTIVE='Y' and GBS.ORG_ID=:ORG_ID AND APPLICATION_ID = :APPLICATION_ID");
            query.Append(" order by BENEFIT_TYPE_SHORT_DESC");
            return DB.ExecuteQuery(query.ToString(), paramArr);
        }
        /// <summary>
        /// Returns the active formulas of the organisation in description order; no application
        /// filter is applied.
        /// </summary>
        public DataTable GetFormula(BaseDTO record)
        {
            OracleParameter[] paramArr = new OracleParameter[]{
                 new OracleParameter("ORG_ID", record.OrgId)
             };
            StringBuilder query = new StringBuilder("Select FORMULA_CODE,FORMULA_DESC");
            query.Append(" from GLAS_FORMULA_SETUP_T");
            query.Append(" where ACTIVE='Y' and ORG_ID=:ORG_ID order by FORMULA_DESC");
            return DB.ExecuteQuery(query.ToString(), paramArr);
        }
        /// <summary>
        /// Unlike GetTreatyBenefitsTypes, this returns every benefit type, inactive ones included,
        /// in no fixed order.
        /// </summary>
        public DataTable GetBenefitType(BaseDTO record)
        {
            OracleParameter[] paramArr = new OracleParameter[]{
                 new OracleParameter("ORG_ID", record.OrgId),
                 new OracleParameter("APPLICATION_ID", record.AppId)
             };
            StringBuilder query = new StringBuilder("Select BENEFIT_TYPE_CODE, BENEFIT_TYPE_TITLE ");
            query.Append(" from BENEFIT_TYPE_T ");
            query.Append(" where org_id=:ORG_ID AND APPLICATION_ID =:APPLICATION_ID");
            return DB.ExecuteQuery(query.ToString(), paramArr);
        }
    }
}
