/*
 * Reads product rate, commission, loading, index, treaty and lookup rows from Oracle and returns
 * each result as a DataTable. Every public method follows the same path: it copies fields of the
 * incoming model into OracleParameter objects, builds a SELECT in a StringBuilder or string, and
 * passes both to DB.ExecuteQuery. The filter comes either from DB.GetWhereFromParamWithAlias,
 * given the parameter array and alias "a", or from a hand-written WHERE with :NAME placeholders.
 * The methods keep no state of their own and need no call order. Codes are turned into display
 * text inside the SQL with CASE, nvl and to_char.
 */
using Oracle.ManagedDataAccess.Client;
using System.Data;
using System.Linq;
using System.Web;
using System.Text;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;


namespace FenleRex.WelneLix.Services
{
    public partial class CommonParamsGLASService
    {
        /// <summary>
        /// Returns benefit rate bands for one sub-product benefit, sorted by RATE_CODE, filtered by
        /// the four model fields placed in the array.
        /// </summary>
        public DataTable GetSubProductBenefitRates(CommonParamsDataModel model)
        {

            // The same array feeds both the WHERE helper and ExecuteQuery, so the filter text and
            // the bound values come from one list.
            OracleParameter[] parameters = new OracleParameter[]{
                new OracleParameter("ORG_ID",model.OrgId),
                  new OracleParameter("MAIN_PRODUCT_CODE",model.MainProductCode),
                new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode),
                 new OracleParameter("BENEFIT_CODE",model.BenefitCode)};
            StringBuilder strbuil = new StringBuilder(@"select a.ORG_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.MORTALITY_RATE, a.RATE, a.FLAT_AMOUNT, a.AGE_TO, a.AGE_FROM,a.SMOKER_TYPE,  ");
            strbuil.Append(" a.CLASS_CODE, a.ACTIVE,  a.SUM_INSURED_TO, a.SUM_INSURED_FROM, a.RATE_CODE, a.BENEFIT_CODE, a.GENDER ");
            // GENDER_DESC maps 'M' to MALE and 'F' to FEMALE; any other code, null included, shows
            // as NOT SPECIFIED, so a row with GENDER 'U' still gets a label.
            strbuil.Append(" , case when a.GENDER='M' then 'MALE' when a.GENDER='F' then 'FEMALE' else 'NOT SPECIFIED' end GENDER_DESC ");
            strbuil.Append(" from GLAS_SUB_PROD_BENEFIT_RATES_T a ");
            // The helper's text goes between FROM and ORDER BY, the only place a filter fits in
            // this statement.
            strbuil.Append(DB.GetWhereFromParamWithAlias(parameters, "a"));
            strbuil.Append(" order by a.RATE_CODE");


            var dt = DB.ExecuteQuery(strbuil.ToString(), parameters);


            return dt;
        }

        /// <summary>
        /// Lists distinct region id and name pairs for an organisation, starting from its document
        /// headers and joining outward to partner branch and region tables.
        /// </summary>
        public DataTable GetRegions(CommonParamsDataModel model)
        {

            OracleParameter[] parameters = new OracleParameter[]{
                new OracleParameter("ORG_ID",model.OrgId)};
            // Both joins are outer, so a header with no branch or region match still yields a row
            // with null region columns. DISTINCT then folds the one-row-per-header output into one
            // row per region pair, which can include a null pair. The branch join is tied to dh
            // only by org_id, with partner 1 and branch 1 fixed in the SQL text.
            StringBuilder strbuil = new StringBuilder(@"SELECT DISTINCT PARTNER_REGION_ID,  PARTNER_REGION_NAME FROM tk_doc_header_t dh left outer join AM_PARTNER_BRANCHES_T apb on ( dh.org_id = apb.org_id and apb.partner_id=1 and apb.PARTNER_BRANCH_ID = 1 )left outer join AM_PARTNER_REGION_T apr on ( apr.org_id = apb.org_id and apr.partner_id=apb.partner_id and apr.PARTNER_REGION_ID = apb.REGION_ID  )");
            // Only ORG_ID is bound here, and the array holds exactly that one parameter.
            strbuil.Append(@" where  dh.ORG_ID =:ORG_ID");

            var dtTakaful = DB.ExecuteQuery(strbuil.ToString(), parameters);

          

            return dtTakaful;
        }

        /// <summary>
        /// Returns commission rate detail rows for a sub-product under one channel, model and
        /// header, each with its channel name, sorted by COMM_RATE_ID.
        /// </summary>
        public DataTable GetSubProductCommissionWiseRatesDetail(CommonParamsDataModel model)
        {

            // DISTRIBUTIN_CHANNEL and CHANNEL_MODEL take their values from ChannelId and ModelId.
            // The parameter names follow the column spelling of table a, not the model's property
            // names.
            OracleParameter[] parameters = new OracleParameter[]{
                new OracleParameter("ORG_ID",model.OrgId),
                  new OracleParameter("MAIN_PRODUCT_CODE",model.MainProductCode),
                new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode),
                new OracleParameter("DISTRIBUTIN_CHANNEL",model.ChannelId),
                new OracleParameter("CHANNEL_MODEL",model.ModelId),
                new OracleParameter("HEADER_ID",model.HeaderId)};
            StringBuilder strbuil = new StringBuilder(@"select a.ORG_ID, a.MAIN_PRODUCT_CODE,a.COMMISSION_TYPE,a.COMMISSION_NATURE");
            // COMMISSION_VAL labels 'F' as Fixed and 'V' as Contribution Based Slab. Every other
            // value, null included, falls to Persistency Based Slab, so an unknown code is shown
            // as persistency-based rather than blank.
            strbuil.Append(" ,CASE ");
            strbuil.Append(" WHEN a.COMMISSION_TYPE = 'F' THEN 'Fixed' ");
            strbuil.Append(" WHEN a.COMMISSION_TYPE = 'V' THEN 'Contribution Based Slab' ");
            strbuil.Append(" ELSE 'Persistency Based Slab' END AS COMMISSION_VAL");
            strbuil.Append(" , a.SUB_PRODUCT_CODE, a.COMM_RATE_ID,a.POLICY_TERM,a.RATE,a.DISTRIBUTIN_CHANNEL,a.CHANNEL_MODEL,a.JUMP_TAG,a.JUMP_TAG_ADHOC");
            strbuil.Append(" ,a.JUMP_TAG_BUS_CREDIT_ADHOC,a.JUMP_TAG_BUS_CREDIT_REGULAR,a.BUS_CREDIT_REGULAR,a.BUS_CREDIT_ADHOC,a.RATE_TOPUP");
            // The date is formatted in SQL with the shared DateFormats.DD_MM_YYYY mask, so callers
            // get text, not a DateTime.
            strbuil.Append(" , to_char(a.EFFECTIVE_START_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') EFFECTIVE_START_DATE");
            strbuil.Append(" , b.CHANNEL_NAME,a.DESIGNATION_LEVEL,a.DESIGNATION_MODEL, a.HEADER_ID ");
            strbuil.Append(" from ILAS_SUB_PROD_COMM_SETUP_T a  ");
            // This is an inner join, so a rate row whose channel has no AM_DISTRIBUTION_CHANNEL_T
            // entry in the same organisation is dropped from the result.
            strbuil.Append(" inner join AM_DISTRIBUTION_CHANNEL_T b on (b.CHANNEL_ID=a.DISTRIBUTIN_CHANNEL and b.ORG_ID=a.ORG_ID) ");
            strbuil.Append(DB.GetWhereFromParamWithAlias(parameters, "a"));
            strbuil.Append(" order by a.COMM_RATE_ID");

            var dtTakaful = DB.ExecuteQuery(strbuil.ToString(), parameters);

          

            return dtTakaful;
        }
        /// <summary>
        /// Returns the commission setup headers of a sub-product, one row per header, with channel
        /// and model names and both dates as text, ordered by HEADER_ID. The detail query takes a
        /// HEADER_ID among its filters.
        /// </summary>
        public DataTable GetSubProductCommissionWiseRatesHeader(CommonParamsDataModel model)
        {

            OracleParameter[] parameters = new OracleParameter[]{
                new OracleParameter("ORG_ID",model.OrgId),
                  new OracleParameter("MAIN_PRODUCT_CODE",model.MainProductCode),
                new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode)};
            StringBuilder strbuil = new StringBuilder(@"select ");
            strbuil.Append(" a.SUB_PRODUCT_CODE,a.HEADER_ID,a.ORG_ID, a.MAIN_PRODUCT_CODE,b.CHANNEL_NAME,a.CHANNEL_ID,a.MODEL_ID");
            // The end-date to_char is split over two Append calls. The pieces join into
            // to_char(a.EFFECTIVE_END_DATE ,'mask'), so the comma opening the next piece belongs
            // to the function call, not to the select list.
            strbuil.Append(" , c.MODEL_NAME,to_char(a.EFFECTIVE_END_DATE");
            strbuil.Append(" ,'").Append(DateFormats.DD_MM_YYYY).Append("') EFFECTIVE_END_DATE");
            strbuil.Append(" ,to_char(a.EFFECTIVE_START_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') EFFECTIVE_START_DATE");
            strbuil.Append(" ,a.TERM_WISE_TAG,a.PERSISTENCY_BASIS");
            // TERM_WISE_TAG 'Y' and 'N' become Yes and No, and any other value, null included,
            // shows '-'. PERSISTENCY_BASIS 'P' is Plan Count Based and 'C' is Contribution Based,
            // with '-' otherwise.
            strbuil.Append(" ,CASE WHEN a.TERM_WISE_TAG  = 'Y' THEN  'Yes' WHEN a.TERM_WISE_TAG = 'N' THEN 'No' ELSE '-' END AS TERM_WISE_TAG_DISP");
            strbuil.Append(" ,CASE WHEN a.PERSISTENCY_BASIS  = 'P' THEN  'Plan Count Based' WHEN a.PERSISTENCY_BASIS = 'C' THEN 'Contribution Based' ELSE '-' END AS PERSISTENCY_BASIS_DISP ");
            strbuil.Append(" from ");
            strbuil.Append(" IL_SUB_PROD_COMM_SETUPHD_T a  ");
            strbuil.Append(" inner join AM_DISTRIBUTION_CHANNEL_T b on (b.CHANNEL_ID=a.CHANNEL_ID and b.ORG_ID=a.ORG_ID) ");
            // Both joins are inner, so a header appears only when it has a matching channel and a
            // matching model under that channel in the same organisation.
            strbuil.Append(" inner join AM_CHANNEL_MODEL_T c on (c.MODEL_ID=a.MODEL_ID and c.CHANNEL_ID=a.CHANNEL_ID and c.ORG_ID=a.ORG_ID) ");
            strbuil.Append(DB.GetWhereFromParamWithAlias(parameters, "a"));
            strbuil.Append(" order by a.HEADER_ID");

            var dtTakaful = DB.ExecuteQuery(strbuil.ToString(), parameters);

          

            return dtTakaful;
        }


        /// <summary>
        /// Returns the rating-class loadings of a sub-product with each class description, ordered
        /// by RATING_CLASS_CODE. It takes a ProductDTO rather than a CommonParamsDataModel.
        /// </summary>
        public DataTable GetSubProductRatingClass(ProductDTO model)
        {

            OracleParameter[] parameters = new OracleParameter[]{
                new OracleParameter("ORG_ID",model.OrgId),
                  new OracleParameter("MAIN_PRODUCT_CODE",model.MainProductCode),
                new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode)};
            StringBuilder strbuil = new StringBuilder(@"select a.ORG_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE,a.RATING_CLASS_CODE, c.RATING_CLASS_DESC,a.LOADING_PERCENT  ");
            // The two tables are joined with a comma, so their join condition has to live in the
            // filter text.
            strbuil.Append(" from IL_SUB_PRODUCT_RTC_LOADING_T a, IL_RATING_CLASS_SETUP_T c ");
            strbuil.Append(DB.GetWhereFromParamWithAlias(parameters, "a"));
            // This condition begins with "and" and is appended straight after the helper's text,
            // so it extends that filter. A loading with no matching class in the same organisation
            // is dropped.
            strbuil.Append(" and a.RATING_CLASS_CODE = c.RATING_CLASS_CODE and a.ORG_ID=c.ORG_ID ");
            strbuil.Append(" order by a.RATING_CLASS_CODE");

            var dtTakaful = DB.ExecuteQuery(strbuil.ToString(), parameters);

          

            return dtTakaful;
        }

        /// <summary>
        /// Returns contribution index rates for a sub-product, ordered by CONTRIBUTION_RATE_ID. It
        /// has the same shape as the sum-assured index query below, apart from the table and id
        /// column.
        /// </summary>
        public DataTable GetSubProductContributionIndex(ProductDTO model)
        {

            OracleParameter[] parameters = new OracleParameter[]{
                new OracleParameter("ORG_ID",model.OrgId),
                  new OracleParameter("MAIN_PRODUCT_CODE",model.MainProductCode),
                new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode)};
            StringBuilder strbuil = new StringBuilder(@"select a.ORG_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE,a.CONTRIBUTION_RATE_ID,a.INDEX_RATE_DESC,a.INDEX_RATE   ");
            strbuil.Append(" from IL_SUB_PRODUCT_CONTR_INDEX_T a ");
            strbuil.Append(DB.GetWhereFromParamWithAlias(parameters, "a"));
            strbuil.Append(" order by a.CONTRIBUTION_RATE_ID");

            var dtTakaful = DB.ExecuteQuery(strbuil.ToString(), parameters);

          

            return dtTakaful;
        }

        /// <summary>
        /// Same shape as the contribution index query, but it reads IL_SUB_PRODUCT_SAT_INDEX_T and
        /// sorts by SUMASSURED_RATE_ID.
        /// </summary>
        public DataTable GetSubProductSumAssuredIndex(ProductDTO model)
        {

            OracleParameter[] parameters = new OracleParameter[]{
                new OracleParameter("ORG_ID",model.OrgId),
                  new OracleParameter("MAIN_PRODUCT_CODE",model.MainProductCode),
                new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode)};
            StringBuilder strbuil = new StringBuilder(@"select a.ORG_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE,a.SUMASSURED_RATE_ID,a.INDEX_RATE_DESC,a.INDEX_RATE   ");
            strbuil.Append(" from IL_SUB_PRODUCT_SAT_INDEX_T a ");
            strbuil.Append(DB.GetWhereFromParamWithAlias(parameters, "a"));
            strbuil.Append(" order by a.SUMASSURED_RATE_ID");

            var dtTakaful = DB.ExecuteQuery(strbuil.ToString(), parameters);

          

            return dtTakaful;
        }

        /// <summary>
        /// Returns the organisation's bank GL accounts of one kind, with the kind chosen by the
        /// voucher type.
        /// </summary>
        public DataTable GetGLBankAccountCode(CommonParamsDataModel model)
        {

            OracleParameter[] parameters = new OracleParameter[]{
                new OracleParameter("ORG_ID",model.OrgId)};

            StringBuilder strbuil = new StringBuilder(@"SELECT ACCOUNT_CODE,ACCOUNT_TITLE,BANK_CODE,BRANCH_CODE,BANK_ACCOUNT_CODE FROM Gl_BANK_ACCOUNT_T");
            strbuil.Append(" where Org_id =:ORG_ID");
            // Only an exact "P" picks Payment accounts. Any other VoucherType, including null or
            // lower-case "p", falls to Collection. The account type is written into the SQL as a
            // literal, so only ORG_ID is bound.
            if (model.VoucherType == "P")
                strbuil.Append(" AND BANK_ACCOUNT_TYPE = 'Payment'");
            else
                strbuil.Append(" AND BANK_ACCOUNT_TYPE = 'Collection'");


            var dtTakaful = DB.ExecuteQuery(strbuil.ToString(), parameters);

            return dtTakaful;
        }

        /// <summary>
        /// Returns each distinct non-null SUBLEDGER_TYPE in the organisation's POLICY_CONTRIBUTION
        /// account matrix. The result has one column, and with no ORDER BY its rows come back in no
        /// set order.
        /// </summary>
        public DataTable GetSubledgerTypes(BaseDTO model)
        {

            OracleParameter[] parameters = new OracleParameter[]{
                new OracleParameter("ORG_ID",model.OrgId)};

            StringBuilder strbuil = new StringBuilder(@"SELECT  ");
            strbuil.Append(" distinct SUBLEDGER_TYPE  ");
            strbuil.Append(" FROM GL_ACCOUNT_MATRIX_DTL_T  ");
            strbuil.Append(" where matrix_id = 'POLICY_CONTRIBUTION'  ");
            strbuil.Append(" and SUBLEDGER_TYPE is not null  ");
            strbuil.Append(" AND Org_id =:ORG_ID ");


            var dtTakaful = DB.ExecuteQuery(strbuil.ToString(), parameters);

            return dtTakaful;
        }

        /// <summary>
        /// Returns active medical entities of one type for the organisation, reading the type from
        /// the model's ENTITY_TYPE.
        /// </summary>
        public DataTable GetMedicalEntity(CommonParamsDataModel model)
        {

            OracleParameter[] parameters = new OracleParameter[]{
                new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("MEDICAL_ENTITY_TYPE", model.ENTITY_TYPE)};

            string tblName = "MEDICAL_ENTITY_CATEGORY_T a";
            // ACTIVE='Y' is a literal, so inactive rows and rows with a null flag never appear.
            // The two placeholders match the array by name and also in order.
            string whereStr = " where a.ORG_ID=:ORG_ID and a.MEDICAL_ENTITY_TYPE=:MEDICAL_ENTITY_TYPE and ACTIVE='Y' ";
            string sel = "a.MEDICAL_ENTITY_NAME, a.MEDICAL_ENTITY_TYPE,a.SERIAL_CODE ";
            // The pieces are joined as select, columns, from, table, where. The table string
            // already carries the alias a that the columns and filter use.
            string strBuild = new StringBuilder("select ").Append(sel).Append(" from ").Append(tblName).Append(" ").Append(whereStr).ToString();

            var dtTakaful = DB.ExecuteQuery(strBuild, parameters);

            
            return dtTakaful;
        }


        /// <summary>
        /// Returns the organisation's ICD10 codes, each with its rate and a combined label.
        /// </summary>
        public DataTable GetICD(BaseDTO model)
        {

            OracleParameter[] parameters = new OracleParameter[]{
                new OracleParameter("ORG_ID", model.OrgId)};

            string tblName = "GLAS_ICD10_SETUP a";
            string whereStr = " where a.ORG_ID=:ORG_ID ";
            // SHORT_DESC is CODE, a hyphen and SHORT_DESCRIPTION, so code X1 with description
            // Fever gives "X1-Fever". Oracle treats a null in || as empty, so a missing
            // description gives "X1-".
            string sel = "a.CODE, CODE||'-'||SHORT_DESCRIPTION AS SHORT_DESC,a.ICD_RATE ";
            string strBuild = new StringBuilder("select ").Append(sel).Append(" from ").Append(tblName).Append(" ").Append(whereStr).ToString();

            var dtTakaful = DB.ExecuteQuery(strBuild, parameters);

         

            return dtTakaful;
        }

        //GlAS MEDICAL ENTITY CATEGORY POPULATING PROCEDURE
        public DataTable GetSavedMedicalEntityCategory(BaseDTO model)
        {

            // SETUP_NAME is bound rather than written into the SQL, and it is listed first to
            // match where its placeholder appears.
            OracleParameter[] parameters = new OracleParameter[]{
                new OracleParameter("SETUP_NAME", "MEDICAL ENTITY CATEGORY"),
                new OracleParameter("ORG_ID", model.OrgId)};

            // The three tables are comma-joined, so every join condition sits in the WHERE text
            // built next.
            string tblName = "" +
                    "   MEDICAL_ENTITY_CATEGORY_T b, GEN_PARAM_SETUPHD_T c, GEN_PARAM_SETUP_DTL_T d " +
                     "";
            StringBuilder strBuild = new StringBuilder(" where  ");
            // Categories are matched to the detail rows of the MEDICAL ENTITY CATEGORY parameter
            // setup through d.ABBREVIATION, within one organisation and application. A category
            // with no such setup row is left out.
            strBuild.Append(" b.org_id = c.Org_id and c.Org_id = d.Org_id   ")
                                       .Append(" and c.Setup_Id = d.Setup_Id  ")
                                       .Append(" and c.APPLICATION_ID =d.APPLICATION_ID   ")
                                       .Append(" and c.SETUP_NAME =:SETUP_NAME  ")
                                       .Append(" and d.ABBREVIATION = b.MEDICAL_ENTITY_CATEGORY ")
                                       .Append(" and b.ORG_ID=:ORG_ID  ");

            // DISTINCT gives one row per category and description pair, even when many entities
            // share a category.
            string cols = "Distinct  MEDICAL_ENTITY_CATEGORY, d.DESCRIPTION as CATEGORY_DESC ";
            string sql = new StringBuilder("select ").Append(cols).Append(" from ").Append(tblName).Append(" ").Append(strBuild).ToString();

            var dtTakaful = DB.ExecuteQuery(sql, parameters);

          

            return dtTakaful;
        }


        /// <summary>
        /// Reports whether one sub-benefit of a benefit has a room limit.
        /// </summary>
        public DataTable GetSubBenefitRoomLimit(CommonParamsDataModel model)
        {

            OracleParameter[] parameters = new OracleParameter[]{
                new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("BENEFIT_CODE", model.BenefitCode), new OracleParameter("SUB_BENEFIT_CODE", model.SubBenefitCode) };

            string tblName = " GLAS_SUB_BENEFITS_T ";
            StringBuilder strBuild = new StringBuilder(" where  ");
            strBuild.Append(" ORG_ID=:ORG_ID  ")
                                       .Append("  and BENEFIT_CODE=:BENEFIT_CODE")
                                       .Append("  and SUB_BENEFIT_CODE=:SUB_BENEFIT_CODE");
            // nvl turns a null flag into 'N', so a found row always carries a non-null value. When
            // no sub-benefit matches, the table is empty rather than holding 'N', so a caller
            // reading row 0 must check the row count first.
            string cols = " nvl(IS_ROOM_LIMIT,'N') IS_ROOM_LIMIT ";
            string sql = new StringBuilder("select ").Append(cols).Append(" from ").Append(tblName).Append(" ").Append(strBuild).ToString();

            var dtTakaful = DB.ExecuteQuery(sql, parameters);

          

            return dtTakaful;
        }


        /// <summary>
        /// Returns the TREATY SETUP parameter list for one application and organisation, with the
        /// setup header joined to its detail rows.
        /// </summary>
        public DataTable GetTreatyRate(BaseDTO model)
        {

            OracleParameter[] parameters = new OracleParameter[]{
                new OracleParameter("APPLICATION_ID", model.AppId), new OracleParameter("ORG_ID", model.OrgId) };

            string strSql = " select b.ABBREVIATION, b.DESCRIPTION, b.DISPLAY_ORDER, a.SETUP_ID,b.ACTIVE,b.SHORT_CODE,b.ORG_ID,b.CODE, b.APPLICATION_ID ";
            strSql += " from GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b ";
            // The (+) marks make the detail side optional, so a header with no detail rows still
            // returns one row with null detail columns. APPLICATION_ID comes before ORG_ID both
            // here and in the array.
            strSql += " where a.ORG_ID= b.ORG_ID(+) and a.APPLICATION_ID=b.APPLICATION_ID(+) and a.SETUP_ID=b.SETUP_ID(+) and a.APPLICATION_ID=:APPLICATION_ID and a.ORG_ID=:ORG_ID  ";
            // A null DEFAULT_TAG sorts as 'E', and in descending order that puts it after 'Y' and
            // 'N'. Rows tagged Y, N and null therefore come back Y first and null last.
            strSql += " and a.SETUP_NAME='TREATY SETUP' order by  nvl(DEFAULT_TAG,'E') desc ";


            var dtTakaful = DB.ExecuteQuery(strSql.ToString(), parameters);

          

            return dtTakaful;
        }

        /// <summary>
        /// Returns the country loadings for one benefit of a treaty detail, with country names,
        /// ordered by COUNTRY_CODE.
        /// </summary>
        public DataTable GetCountryWiseLoading(TreatySetupDTO model)
        {

            OracleParameter[] parameters = new OracleParameter[]{
                new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("TREATY_CODE", model.TreatyCode), new OracleParameter("TREATY_DETAIL_CODE", model.TreatyDetailCode),
                new OracleParameter("BENEFIT_CODE", model.BenefitCode) };

            StringBuilder strbuil = new StringBuilder(@"select a.ORG_ID, a.TREATY_CODE, a.TREATY_DETAIL_CODE, a.COUNTRY_CODE, a.ACTIVE, a.RATE, a.FLAT_AMOUNT, c.COUNTRY_DESC, a.BENEFIT_CODE ");
            strbuil.Append(" from GLAS_TREATY_BENF_CTRY_LOAD_T a, COUNTRY c ");
            strbuil.Append(DB.GetWhereFromParamWithAlias(parameters, "a"));
            // Appended after the helper's filter, this and-clause joins COUNTRY on COUNTRY_CODE
            // alone, without organisation. A loading whose country is missing from COUNTRY is
            // dropped.
            strbuil.Append(" and a.COUNTRY_CODE = c.COUNTRY_CODE ");
            strbuil.Append(" order by a.COUNTRY_CODE");

            var dtTakaful = DB.ExecuteQuery(strbuil.ToString(), parameters);

          

            return dtTakaful;
        }
        /// <summary>
        /// Returns the benefits mapped to a treaty detail, with their retention, quota share, age,
        /// amount and period settings, plus a description of what the rate is based on.
        /// </summary>
        public DataTable GetBenefitMapping(TreatySetupDTO model)
        {

            // The four named placeholders appear in the SQL in the same order as this array.
            OracleParameter[] parameters = new OracleParameter[]{
                new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("TREATY_CODE", model.TreatyCode), new OracleParameter("APPLICATION_ID", model.AppId),
                new OracleParameter("TREATY_DETAIL_CODE", model.TreatyDetailCode) };

            string strSql = "select b.BENEFIT_CODE, a.BENEFIT_DESC, b.COMPANY_RETENTION, b.QUOTA_SHARE, b.QUOTA_SHARE_LIMIT,  b.ORG_ID, b.TREATY_CODE, b.TREATY_DETAIL_CODE, CHARGE_RATE_TYPE ";
            // BASIC_BENEFIT_DISP is Yes only for 'Y'; every other value, null included, reads No.
            strSql += " , b.RATE_BASED_ON,  b.BASIC_BENEFIT_TAG, case  b.BASIC_BENEFIT_TAG when 'Y' then 'Yes' else 'No' End BASIC_BENEFIT_DISP , b.FCL_TAG, b.QUOTA_SHARE, b.COMPANY_RETENTION, b.COMMISSION_RATE ";
            strSql += " , b.AGE_FROM, b.AGE_TO, b.AGE_FROM_RENEWAL, b.PAYMENT_BASIS, b.SI_PERCENT, b.SALARY_PERCENT, b.MAX_AMOUNT, b.MIN_AMOUNT, b.MAX_AGE_RENEWAL, b.TREATY_LIMIT, b.AMOUNT_LIMIT_TYPE ";
            strSql += " , b.WAITING_PERIOD_DAYS, b.BENEFIT_PERIOD_DAYS, b.SCHEME_CODE, d.DESCRIPTION TREATYDESCRIPTION";
            // a and b are comma-joined, and the ANSI outer joins that follow attach to b. Their ON
            // clauses refer only to b, c and d.
            strSql += " from GLAS_BENEFIT_SETUP_T a, GLAS_TREATY_BENEFIT_MAPPING_T b ";
            // c is picked by the global parameter application id from ProjectGlobalValues, which
            // is written into the text. The :APPLICATION_ID bind further down filters the benefit
            // table a instead, so the two ids are separate.
            strSql += " LEFT OUTER JOIN  GEN_PARAM_SETUPHD_T c ON ( b.ORG_ID = c.ORG_ID AND c.APPLICATION_ID='" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' and c.SETUP_NAME = 'TREATY RATE BASED ON' )  ";
            // Both joins are outer, and d must be active and match RATE_BASED_ON. A mapping with
            // an unknown or inactive basis therefore still appears, with TREATYDESCRIPTION null.
            strSql += " LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T d  ON (c.ORG_ID = d.ORG_ID AND c.APPLICATION_ID = d.APPLICATION_ID AND  c.SETUP_ID = d.SETUP_ID and d.ABBREVIATION = b.RATE_BASED_ON and d.ACTIVE = 'Y')";
            strSql += " where a.ORG_ID = b.ORG_ID and a.BENEFIT_CODE = b.BENEFIT_CODE   ";
            strSql += " and b.ORG_ID=:ORG_ID ";
            strSql += " and b.TREATY_CODE=:TREATY_CODE ";
            strSql += " and a.APPLICATION_ID=:APPLICATION_ID";
            strSql += " and b.TREATY_DETAIL_CODE=:TREATY_DETAIL_CODE ";
            strSql += " order by a.BENEFIT_CODE";

            var dtTakaful = DB.ExecuteQuery(strSql.ToString(), parameters);

          

            return dtTakaful;
        }

        /// <summary>
        /// Returns the occupational class loadings for one benefit of a treaty detail, each with
        /// its class description from the general parameter setup.
        /// </summary>
        public DataTable GetClassWiseLoading(TreatySetupDTO model)
        {

            OracleParameter[] parameters = new OracleParameter[]{
                new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("TREATY_CODE", model.TreatyCode), new OracleParameter("TREATY_DETAIL_CODE", model.TreatyDetailCode),
                new OracleParameter("BENEFIT_CODE", model.BenefitCode) };

            StringBuilder strbuil = new StringBuilder(@"select a.ORG_ID, a.TREATY_CODE, a.TREATY_DETAIL_CODE, a.CLASS_CODE, a.ACTIVE, a.RATE, a.FLAT_AMOUNT, c.DESCRIPTION CLASS_DESC, a.BENEFIT_CODE ");
            strbuil.Append(" from GLAS_TREATY_BENF_LOADING_T a ");
            // The setup header is found by the global parameter application id and the
            // OCCUPATIONAL CLASS name, not by a bound value.
            strbuil.Append(@" LEFT OUTER JOIN  GEN_PARAM_SETUPHD_T b ON ( b.ORG_ID = a.ORG_ID AND b.APPLICATION_ID='" + ProjectGlobalValues.GlobalParameterAppId.ToString() + "' and b.SETUP_NAME = 'OCCUPATIONAL CLASS' )  ");
            // CLASS_CODE goes through to_char so it can be compared with the text ABBREVIATION.
            // When no active description matches, the row stays in the result with CLASS_DESC
            // null.
            strbuil.Append(@" LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T c  ON (c.ORG_ID = b.ORG_ID AND c.APPLICATION_ID = b.APPLICATION_ID AND  c.SETUP_ID = b.SETUP_ID and c.ABBREVIATION = to_char(a.CLASS_CODE) and c.ACTIVE = 'Y')");
            // The helper's output follows both joins and comes before ORDER BY, the only place a
            // filter fits in this statement.
            strbuil.Append(DB.GetWhereFromParamWithAlias(parameters, "a"));
            strbuil.Append(" order by a.CLASS_CODE");

            var dtTakaful = DB.ExecuteQuery(strbuil.ToString(), parameters);

          

            return dtTakaful;
        }


        /// <summary>
        /// Returns the volume discount bands of a treaty detail, with lives from and to and the new
        /// and renewal discounts, ordered by DISCOUNT_CODE.
        /// </summary>
        public DataTable GetVolumeDisCount(TreatySetupDTO model)
        {

            OracleParameter[] parameters = new OracleParameter[]{
                new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("TREATY_CODE", model.TreatyCode), new OracleParameter("TREATY_DETAIL_CODE", model.TreatyDetailCode) };

            string strSql = "select a.ORG_ID, a.DISCOUNT_CODE, a.TREATY_CODE, a.TREATY_DETAIL_CODE, ";
            strSql += " a.NO_OF_LIVES_FROM, NO_OF_LIVES_TO, a.DISCOUNT_NEW, a.DISCOUNT_RENEWAL, a.ACTIVE  ";
            strSql += " from GLAS_TREATY_VOL_DISC_T a ";
            // Unlike the loading queries, this filter is written by hand, so every bound name must
            // appear here as a :NAME placeholder. The three conditions follow the array order.
            strSql += " where   ";
            strSql += "  a.ORG_ID=:ORG_ID ";
            strSql += " and a.TREATY_CODE=:TREATY_CODE ";
            strSql += " and a.TREATY_DETAIL_CODE=:TREATY_DETAIL_CODE ";
            strSql += " order by a.DISCOUNT_CODE ";


            var dtTakaful = DB.ExecuteQuery(strSql.ToString(), parameters);

          

            return dtTakaful;
        }
        /// <summary>
        /// Returns the per-benefit-type discount rows under one volume discount band, each with its
        /// benefit type title.
        /// </summary>
        public DataTable GetVolumeDisCountDetail(TreatySetupDTO model)
        {

            OracleParameter[] parameters = new OracleParameter[]{
                new OracleParameter("APPLICATION_ID", model.AppId), new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("TREATY_CODE", model.TreatyCode),
                new OracleParameter("TREATY_DETAIL_CODE", model.TreatyDetailCode), new OracleParameter("DISCOUNT_CODE", model.DiscountCode) };

            string strSql = "select b.BENEFIT_TYPE_TITLE, a.ORG_ID, a.BENEFIT_TYPE_CODE, a.DISCOUNT_CODE, a.DISCOUNT_DETAIL_CODE, a.TREATY_CODE, a.TREATY_DETAIL_CODE, ";
            strSql += " a.DISCOUNT_NEW, a.DISCOUNT_RENEWAL , a.ACTIVE ";
            strSql += " from GLAS_TREATY_VOL_DISC_DTL_T a, BENEFIT_TYPE_T b ";
            strSql += " where   ";
            // Benefit types are limited to the bound application and matched by organisation and
            // code, so a detail row whose type is missing for that application is dropped.
            // APPLICATION_ID leads both this text and the array.
            strSql += " a.ORG_ID = b.ORG_ID AND a.BENEFIT_TYPE_CODE = b.BENEFIT_TYPE_CODE  AND B.APPLICATION_ID=:APPLICATION_ID";
            strSql += " and a.ORG_ID=:ORG_ID ";
            strSql += " and a.TREATY_CODE=:TREATY_CODE ";
            strSql += " and a.TREATY_DETAIL_CODE=:TREATY_DETAIL_CODE ";
            strSql += " and a.DISCOUNT_CODE=:DISCOUNT_CODE ";
            strSql += " order by a.DISCOUNT_CODE ";


            var dtTakaful = DB.ExecuteQuery(strSql.ToString(), parameters);

  

            return dtTakaful;
        }


    }
}
