/*
 * Runs lookup queries against Oracle setup, product, agent, partner and attachment tables and
 * returns the rows, mostly as one DataTable per call. Most public methods read key fields from a
 * request model, bind them as Oracle parameters, build one SELECT and pass both to
 * DB.ExecuteQuery. Three private helpers cover the common shapes: GetOrgParameter filters a table
 * by ORG_ID and appends a caller clause, GetProductParameter filters by org and product codes, and
 * AddInListParameters turns a comma-separated list into bind parameters for an IN clause.
 * GetProductRiders chains three queries and feeds a value from the first into the third. The class
 * keeps no fields, but a few methods write new values back into the model they receive.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.ILAS;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Services
{
    /// <summary>
    /// Has no fields, so each call's result depends only on its arguments and the database, never
    /// on earlier calls made on the same instance.
    /// </summary>
    public class CommonParamsILASService
    {

        #region data queries

        /// <summary>
        /// Builds the text select * from TableName where ORG_ID=:ORG_ID followed by ExtraClause,
        /// and binds only ORG_ID. TableName and ExtraClause are inserted into the text as given, so
        /// ExtraClause must read correctly after that condition: zero or more ' and ...' filters,
        /// then an optional ORDER BY. For example, GetDocStatuses passes ' order by STATUS_CODE '
        /// and gets select * from IL_DOC_STATUS_SETUP_T where ORG_ID=:ORG_ID  order by STATUS_CODE.
        /// </summary>
        private DataTable GetOrgParameter(CommonParamsDataModel model, string TableName, string ExtraClause)
        {
            var parameters = new OracleParameter[]
            {
               new OracleParameter("ORG_ID",model.OrgId)
            };

            var query = new StringBuilder("select * from ");
            query.Append(TableName).Append(" where ORG_ID=:ORG_ID ").Append(ExtraClause);
            return DB.ExecuteQuery(query.ToString(), parameters);

        }


        /// <summary>
        /// Has the same query shape as the CommonParamsDataModel overload but takes a BaseDTO, so
        /// lookups that receive only an org-scoped DTO can share it. Only OrgId is read from the
        /// model.
        /// </summary>
        private DataTable GetOrgParameter(BaseDTO model, string TableName, string ExtraClause)
        {
            var parameters = new OracleParameter[]
                           {
               new OracleParameter("ORG_ID",model.OrgId)
                           };

            var query = new StringBuilder("select * from ");
            query.Append(TableName).Append(" where ORG_ID=:ORG_ID ").Append(ExtraClause);
            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        /// <summary>
        /// Selects every column of TableName for one org, main product and sub product. The WHERE
        /// text comes from DB.GetWhereFromParam, which receives only this parameter array, so
        /// changing the array changes the filter.
        /// </summary>
        private DataTable GetProductParameter(CommonParamsDataModel model, string TableName)
        {
            var parameters = new OracleParameter[]
                            {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("MAIN_PRODUCT_CODE",model.MainProductCode),
               new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode)
                            };

            // The SQL text and the bound values are built from the same array, so the generated
            // condition and the parameters stay in step.
            var sql = "select * from " + TableName + " " + DB.GetWhereFromParam(parameters);
            return DB.ExecuteQuery(sql, parameters);
        }

        /// <summary>
        /// This is the ProductDTO counterpart of the overload above. The contribution, sum-assured,
        /// country-loading and occupation-class-loading lookups further down all go through it.
        /// </summary>
        private DataTable GetProductParameter(ProductDTO model, string TableName)
        {
            var parameters = new OracleParameter[]
                            {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("MAIN_PRODUCT_CODE",model.MainProductCode),
               new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode)
                            };

            var sql = "select * from " + TableName + " " + DB.GetWhereFromParam(parameters);
            return DB.ExecuteQuery(sql, parameters);
        }

        /// <summary>
        /// Adds one bind parameter per comma separated value and returns the placeholder list.
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="prefix"></param>
        /// <param name="commaSeparatedValues"></param>
        /// <returns></returns>
        private static string AddInListParameters(List<OracleParameter> parameters, string prefix, string commaSeparatedValues)
        {
            // Parameters are appended to the caller's list, so the caller must convert that list
            // to an array only after this returns. Each name is the prefix plus the value's
            // position. With prefix AGENT_ID_ and input 12, '15', the values 12 and 15 are bound
            // as AGENT_ID_0 and AGENT_ID_1, and the method returns :AGENT_ID_0,:AGENT_ID_1.
            var names = new List<string>();
            // A null input is treated as an empty string. Splitting an empty string gives one
            // empty element, so at least one placeholder is always produced and the IN list in the
            // SQL is never empty text. Duplicate values each get their own parameter.
            string[] values = (commaSeparatedValues ?? string.Empty).Split(',');
            for (int i = 0; i < values.Length; i++)
            {
                string name = prefix + i;
                // Blanks are trimmed first and single quotes second, so a value like ' 'A1' ' with
                // spaces outside the quotes ends up as A1. Quotes inside a value, as in O'Neil,
                // are kept.
                parameters.Add(new OracleParameter(name, values[i].Trim().Trim('\'')));
                names.Add(":" + name);
            }
            return string.Join(",", names);
        }

        #endregion

        #region GROWTH RATES
        /// <summary>
        /// Function to get Growth rates
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetGrowthRates(CommonParamsDataModel model)
        {

            // Returns the org's nominal rate setup rows whose effective window contains
            // model.EventDate. EventDate is bound once and used only in the date test below.
            var parameters = new OracleParameter[]
                            {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("EFFECTIVE_DATE",model.EventDate),
                            };

            var query = new StringBuilder(" select * from TK_NOMINAL_RATE_SETUP_T ");
            // EventDate is bound as text and parsed with the DateFormats.DD_MM_YYYY mask, so it must
            // be in that format. The start date is truncated, so a rate that starts on the event
            // date still matches even if it has a time part. A null end date is open-ended up to
            // today.
            query.Append(" where ORG_ID = :ORG_ID AND TO_DATE(:EFFECTIVE_DATE, '" + DateFormats.DD_MM_YYYY + "') BETWEEN trunc(EFFECTIVE_START_DATE) AND nvl(EFFECTIVE_END_DATE, sysdate) ");
            // Rows are sorted by RATE ascending, so row 0 holds the lowest rate whose window
            // contains the event date.
            query.Append(" ORDER BY RATE ");

            return DB.ExecuteQuery(query.ToString(), parameters);

        }
        #endregion
        #region GENRATE ILLUSTRATION -> INFLATION RATE
        /// <summary>
        ///  (GENRATE ILLUSTRATION ) to get Inflation rates
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetInflationRates(CommonParamsDataModel model)
        {

            // Mirrors GetGrowthRates for TK_INFLATION_RATE_SETUP_T. It uses the same window test:
            // EventDate is parsed with the DateFormats.DD_MM_YYYY mask, the start date is compared
            // by day, and a null end date runs to sysdate. Results come back with the lowest RATE
            // first.
            var parameters = new OracleParameter[]
                            {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("EFFECTIVE_DATE",model.EventDate),
                            };

            var query = new StringBuilder(" select * from TK_INFLATION_RATE_SETUP_T ");
            query.Append(" where ORG_ID = :ORG_ID AND TO_DATE(:EFFECTIVE_DATE, '" + DateFormats.DD_MM_YYYY + "') BETWEEN trunc(EFFECTIVE_START_DATE) AND nvl(EFFECTIVE_END_DATE, sysdate) ");
            query.Append(" ORDER BY RATE ");
            return DB.ExecuteQuery(query.ToString(), parameters);

        }
        #endregion
        #region GetDecisions
        /// <summary>
        /// Lists the org's decision setup ordered by DECISION_CODE. A ProcessTypeId of 0 applies no
        /// process filter. Any other value keeps only decisions listed in
        /// IL_UNDWT_PROC_DECISION_MAP_T for that org and process type. The ORDER BY is appended
        /// after the optional filter, so it stays at the end of the statement in both cases.
        /// </summary>
        public DataTable GetDecisions(CommonParamsDataModel model)
        {
            string extraClause = "";
            if (model.ProcessTypeId != 0)
                extraClause = " and DECISION_CODE in (select DECISION_CODE from IL_UNDWT_PROC_DECISION_MAP_T where ORG_ID='" + model.OrgId.ToString() + "' and PROCESS_TYPE_ID='" + model.ProcessTypeId.ToString() + "' ) ";
            return GetOrgParameter(model, "IL_DECISION_SETUP_T", extraClause + " order by DECISION_CODE ");
        }
        #endregion

        #region GetStatuses
        /// <summary>
        /// Returns every document status of the org ordered by code, whether active or not.
        /// GetStatusMapping reads the same table but keeps only ACTIVE='Y' rows.
        /// </summary>
        public DataTable GetDocStatuses(BaseDTO model)
        {

            return GetOrgParameter(model, "IL_DOC_STATUS_SETUP_T", " order by STATUS_CODE ");
        }
        #endregion

        #region GetUnderwritingReason
        /// <summary>
        /// Returns only reasons flagged ACTIVE='Y', sorted alphabetically by REASON_DESC.
        /// </summary>
        public DataTable GetUnderwritingReason(BaseDTO model)
        {
            return GetOrgParameter(model, "IL_DECISION_REASON_SETUP_T", " and ACTIVE='Y' order by REASON_DESC ");
        }
        #endregion

        #region GetCBCStatuses
        /// <summary>
        /// Returns active CBC statuses for the org ordered by STATUS_ID. The ACTIVE='Y' text passed
        /// to GetOrgParameter leaves inactive rows out.
        /// </summary>
        public DataTable GetCBCStatus(BaseDTO model)
        {

            return GetOrgParameter(model, "IL_CBC_STATUS_SETUP_T", " and ACTIVE='Y' order by STATUS_ID ");



        }
        #endregion

        #region GetCBCReason
        /// <summary>
        /// Returns active CBC reasons ordered by REASON_ID, following the same pattern as
        /// GetCBCStatus.
        /// </summary>
        public DataTable GetCBCReason(BaseDTO model)
        {
            return GetOrgParameter(model, "IL_CBC_REASON_SETUP_T", " and ACTIVE='Y' order by REASON_ID ");

        }
        #endregion

        #region GetTakafulRateType
        /// <summary>
        /// Returns all rate types of the org in ascending TYPE_ID order, with no active filter.
        /// </summary>
        public DataTable GetTakafulRateType(BaseDTO model)
        {
            return GetOrgParameter(model, "TK_RATE_TYPE_SETUP_T", " ORDER BY TYPE_ID ASC ");
        }
        #endregion

        #region GetChannelDetails
        /// <summary>
        /// The active test here compares with '1' rather than 'Y' as the setup tables above do.
        /// Channels are ordered by name.
        /// </summary>
        public DataTable GetDistributionChannel(BaseDTO model)
        {
            return GetOrgParameter(model, "AM_DISTRIBUTION_CHANNEL_T", " AND ACTIVE='1' ORDER BY CHANNEL_NAME ");
        }
        /// <summary>
        /// getting distribution channle from map tables
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetDistributionChannelForIllustration(CommonParamsDataModel model)
        {
            // Returns only channels that have at least one row in ILAS_SUB_PROD_COMM_SETUP_T for
            // the given main and sub product, matched through DISTRIBUTIN_CHANNEL. DISTINCT
            // collapses the several setup rows a channel can have into one line, and the list is
            // sorted by channel name.
            var parameters = new OracleParameter[]
                            {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("MAIN_PRODUCT_CODE",model.MainProductCode),
               new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode)
                            };

            var query = new StringBuilder(" select distinct b.CHANNEL_ID, b.CHANNEL_NAME ");
            query.Append(" from ILAS_SUB_PROD_COMM_SETUP_T a, AM_DISTRIBUTION_CHANNEL_T b  ");
            query.Append(" where a.ORG_ID=b.ORG_ID and a.DISTRIBUTIN_CHANNEL = b.CHANNEL_ID  ");
            query.Append(" and a.ORG_ID=:ORG_ID and a.MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE  ");
            query.Append(" and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ");
            query.Append(" order by b.CHANNEL_NAME ");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }


        /// <summary>
        /// getting channel model from map tables
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetChannelModelForIllustration(CommonParamsDataModel model)
        {
            // Narrows the channel lookup above by one level. It returns models of model.ChannelId
            // that are named in the product's commission setup, matched on both channel and
            // CHANNEL_MODEL. There is no ORDER BY, so rows come in whatever order the database
            // returns them.
            var parameters = new OracleParameter[]
                            {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("MAIN_PRODUCT_CODE",model.MainProductCode),
               new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode),
               new OracleParameter("CHANNEL_ID",model.ChannelId)
                            };

            var query = new StringBuilder(" select distinct b.MODEL_ID, b.MODEL_NAME ");
            query.Append(" from ILAS_SUB_PROD_COMM_SETUP_T a, AM_CHANNEL_MODEL_T b  ");
            query.Append(" where a.ORG_ID=b.ORG_ID and a.DISTRIBUTIN_CHANNEL = b.CHANNEL_ID and a.CHANNEL_MODEL = b.MODEL_ID  ");
            query.Append(" and a.ORG_ID=:ORG_ID and a.MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE  ");
            query.Append(" and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ");
            query.Append(" and a.DISTRIBUTIN_CHANNEL=:CHANNEL_ID ");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        #endregion

        #region GetAgentModelDetails
        /// <summary>
        /// When IsAllSelected is true, every model of the org is returned; otherwise only models of
        /// model.ChannelId. ORDER BY MODEL_ID is added after the optional channel filter, so the
        /// clause order is valid in both cases.
        /// </summary>
        public DataTable GetChannelModel(CommonParamsDataModel model)
        {
            string exxtraWhere = string.Empty;
            if (!model.IsAllSelected)
                exxtraWhere = " and CHANNEL_ID='" + model.ChannelId.ToString() + "' ";
            exxtraWhere += " ORDER BY MODEL_ID";
            return GetOrgParameter(model, "AM_CHANNEL_MODEL_T", exxtraWhere);
        }
        /// <summary>
        /// Gives the same result as GetChannelModel with IsAllSelected true but takes a BaseDTO.
        /// The ORDER BY text has no leading space, which works because GetOrgParameter ends its
        /// condition with a space.
        /// </summary>
        public DataTable GetAllModel(BaseDTO model)
        {
            return GetOrgParameter(model, "AM_CHANNEL_MODEL_T", "ORDER BY MODEL_ID ");
        }

        /// <summary>
        /// Returns designations set up for one channel and model in AM_AGENCY_DESIGNATION_T,
        /// restricted to one DESIGNATION_LEVEL and ordered by designation id. The name comes from
        /// AM_DESIGNATION_T, joined on org and designation id.
        /// </summary>
        public DataTable GetDesignationModel(AgentDTO model)
        {
            var parameters = new OracleParameter[]
         {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("CHANNEL_ID",model.ChannelId),
               new OracleParameter("MODEL_ID",model.ModelId),
               new OracleParameter("DESIGNATION_LEVEL",model.DesignationLevel),
         };
            var query = new StringBuilder("select da.DESIGNATION_ID, da.DESIGNATION_NAME ");
            query.Append(" FROM AM_AGENCY_DESIGNATION_T d, AM_DESIGNATION_T da ");
            query.Append(" where d.ORG_ID = da.ORG_ID AND d.DESIGNATION_ID = da.DESIGNATION_ID ");
            query.Append(" AND d.ORG_ID = :ORG_ID and d.CHANNEL_ID = :CHANNEL_ID  AND d.MODEL_ID = :MODEL_ID AND da.DESIGNATION_LEVEL = :DESIGNATION_LEVEL ORDER BY  da.DESIGNATION_ID ASC ");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }
        #endregion

        #region To get Rating Class Details
        /// <summary>
        /// A blank extra clause is passed, so all rating classes of the org come back with no
        /// filter and no ordering.
        /// </summary>
        public DataTable GetRatingClass(BaseDTO model)
        {
            return GetOrgParameter(model, "IL_RATING_CLASS_SETUP_T", "  ");
        }
        #endregion

        #region GetProductCover
        /// <summary>
        /// To get Product Cover details
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetProductCoverMultiple(CommonParamsDataModel model)
        {
            // AGE_FROM and AGE_TO both carry model.age, so a cover row matches when age_from <=
            // age <= age_to. An age of 35 matches a band of 18 to 60 and also a band of 30 to 35,
            // because both bounds are inclusive.
            var parameters = new OracleParameter[]
                            {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode),
               new OracleParameter("AGE_FROM",model.age),
               new OracleParameter("AGE_TO",model.age)
                            };

            // COVER_CODE is sorted as a number, so code 10 comes after 9 rather than between 1 and
            // 2. This requires every COVER_CODE in the matched rows to be numeric text, otherwise
            // Oracle raises a conversion error.
            var query = new StringBuilder("select * from TK_SUB_PRODUCT_COVER_T where ORG_ID=:ORG_ID ")
                        .Append(" and SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE  and ")
                        .Append(":AGE_FROM >= age_from and ")
                        .Append(":AGE_TO <= age_to order by to_number(COVER_CODE)");
            return DB.ExecuteQuery(query.ToString(), parameters);
        }


        #endregion

        #region GetReqCode
        /// <summary>
        /// OrgId arrives as text and is converted with Convert.ToInt32, which throws
        /// FormatException for non-numeric text and returns 0 for null. The model object exists
        /// only to hold the converted value; ReqTypeCode is bound directly.
        /// </summary>
        public DataTable GetReqCode(string OrgId, string ReqTypeCode)
        {
            var model = new CommonParamsDataModel();
            model.OrgId = Convert.ToInt32(OrgId);
            var parameters = new OracleParameter[]
                            {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("REQ_TYPE_CODE",ReqTypeCode)
                            };
            return DB.ExecuteQuery("select * from GLAS_UNDWT_REQ_SETUP_T where ORG_ID=:ORG_ID  and REQ_TYPE_CODE= :REQ_TYPE_CODE", parameters);
        }

        #endregion

        #region GetProductContributionsRates

        /// <summary>
        /// Returns the contribution index rows for the product key in model, read through
        /// GetProductParameter.
        /// </summary>
        public DataTable GetProductContributionRates(ProductDTO model)
        {
            return GetProductParameter(model, "IL_SUB_PRODUCT_CONTR_INDEX_T");
        }




        /// <summary>
        /// Returns the sum-assured index rows for the product key, using the same product filter as
        /// the contribution rates.
        /// </summary>
        public DataTable GetProductSumAssuredRates(ProductDTO model)
        {
            return GetProductParameter(model, "IL_SUB_PRODUCT_SAT_INDEX_T");
        }

        /// <summary>
        /// Returns the country loading rows for the product key, using the same product filter.
        /// </summary>
        public DataTable GetProductCountryLoading(ProductDTO model)
        {
            return GetProductParameter(model, "IL_SUB_PRODUCT_CTRY_LOADING_T");
        }

        /// <summary>
        /// Function to return saved payment mode for converted Illustration
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public string GetSavedPaymentMode(CommonParamsDataModel model)
        {
            // Finds the illustration header whose CONVERTED_DOC_NO equals model.ConvertedDocNo
            // within the org and returns its PAYMENT_MODE as text.
            var parameters = new OracleParameter[]
                            {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("CONVERTED_DOC_NO",model.ConvertedDocNo)
                            };
            DataTable dt = DB.ExecuteQuery("select * from TK_ILLUSTRATIONHD_POS where ORG_ID=:ORG_ID  and CONVERTED_DOC_NO=:CONVERTED_DOC_NO ", parameters);
            // Only the first row is read. The lookup is expected to find a row, since indexing
            // Rows[0] on an empty table throws. A null PAYMENT_MODE comes back as an empty string,
            // because DBNull.ToString() returns empty.
            return dt.Rows[0]["PAYMENT_MODE"].ToString();
        }
        /// <summary>
        /// Returns the occupation class loading rows for the product key, using the same product
        /// filter.
        /// </summary>
        public DataTable GetProductOccupationClassLoading(ProductDTO model)
        {
            return GetProductParameter(model, "IL_SUB_PRODUCT_OCL_LOADING_T");
        }

        /// <summary>
        /// Function to get product rider rates
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetRiderRates(ProductDTO model)
        {
            // Returns mortality rates per benefit, age and gender for the product. The filter is
            // built by GetWhereFromParamWithAlias with alias a, which is the only table alias in
            // the FROM text.
            var parameters = new OracleParameter[]
                            {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("MAIN_PRODUCT_CODE",model.MainProductCode),
               new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode)
                            };
            string tablesToSelectFrom = "GLAS_SUB_PROD_MORT_RT_T a";
            var whereClause = DB.GetWhereFromParamWithAlias(parameters, "a");
            // Null ages and rates come back as 0 through DBSyntax.NVL, so callers converting them
            // to numbers do not meet DBNull. The aliases keep the column names M_AGE and M_RATE.
            var columnsToSelect = "a.BENEFIT_CODE, " + DBSyntax.NVL + "(a.M_AGE,0) M_AGE, a.GENDER, " + DBSyntax.NVL + "(a.M_RATE,0) M_RATE ";

            var sql = new StringBuilder("select ").Append(columnsToSelect)
                .Append(" from ").Append(tablesToSelectFrom).Append(" ").Append(whereClause).ToString();

            return DB.ExecuteQuery(sql, parameters);
        }

        #endregion

        #region GetProductDetails
        /// <summary>
        /// Function to get product riders for a given subProductCode/OrgId combination.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="command"></param>
        /// <returns>dataset</returns>
        public DataSet GetProductRiders(ProductDTO model, OracleCommand command = null)
        {
            // Runs three queries and returns them as tables of one DataSet: RidersData holds the
            // benefits mapped to the sub product, then BenefitTerms, then DailyAmount. They are
            // added in that order, so they are also Tables[0], Tables[1] and Tables[2].
            DataSet sqlDataSet = new DataSet();
            var parameters = new OracleParameter[]
                            {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("APPLICATION_ID",model.AppId),
               new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode)
                            };
            var tablesToSelectFrom = new StringBuilder("GLAS_SUB_PRODUCT_SETUP_T a, ");
            tablesToSelectFrom.Append(" GLAS_SUB_PROD_BENEFIT_MAP_T b, GLAS_BENEFIT_SETUP_T c");

            // Rider columns come from the product setup (a), the product-benefit map (b) and the
            // benefit setup (c). Most numeric limits default to 0 through DBSyntax.NVL, and flags
            // default to 'N' or 'Y', so a null in the setup reads as the default written beside
            // it.
            var columnsToSelect = new StringBuilder("b.BENEFIT_CODE, c.BENEFIT_DESC, a.ORG_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE");
            columnsToSelect.Append(", b.MAPPING_TYPE, b.DEFAULT_TAG, b.CLASS_TYPE,");
            columnsToSelect.Append("  ").Append(DBSyntax.NVL).Append("(b.MIN_TERM,0) MIN_TERM");
            columnsToSelect.Append(", ").Append(DBSyntax.NVL).Append("(b.MAX_TERM,0) MAX_TERM");
            columnsToSelect.Append(", ").Append(DBSyntax.NVL).Append("(b.MATURITY_AGE,0) MATURITY_AGE");
            columnsToSelect.Append(", ").Append(DBSyntax.NVL).Append("(b.BUILT_IN,'N') BUILT_IN");
            columnsToSelect.Append(", ").Append(DBSyntax.NVL).Append("(b.CHARGABLE,'Y') CHARGABLE");
            columnsToSelect.Append(", ").Append(DBSyntax.NVL).Append("(b.MIN_SA,0) MIN_SA");
            columnsToSelect.Append(", ").Append(DBSyntax.NVL).Append("(b.MAX_SA,0) MAX_SA");
            columnsToSelect.Append(", c.CALCULATION_TYPE_IL");
            columnsToSelect.Append(", ").Append(DBSyntax.NVL).Append("(b.DISPLAY_ORDER,0) DISPLAY_ORDER ");
            columnsToSelect.Append(",b.ATTACHMENT");
            columnsToSelect.Append(",").Append(DBSyntax.NVL).Append("(b.MIN_AGE,0) MIN_AGE");
            columnsToSelect.Append(",").Append(DBSyntax.NVL).Append("(b.MAX_AGE,0) MAX_AGE");
            columnsToSelect.Append(",").Append(DBSyntax.NVL).Append("(b.INDEXATION_ON,'N') as INDEXATION_ON");
            columnsToSelect.Append(", c.INPUT_BASIS ,c.INCLUDE_TERM,b.LOADING_FACTOR_TYPE,b.CALCULATION_ORDER,b.INDEXATION_ON, ");
            columnsToSelect.Append("").Append(DBSyntax.NVL).Append("(b.SA_TYPE,'A') SA_TYPE");
            columnsToSelect.Append(",").Append(DBSyntax.NVL).Append("(b.MIN_SA_CAP,0) MIN_SA_CAP");
            columnsToSelect.Append(",").Append(DBSyntax.NVL).Append("(b.MAX_SA_CAP,0) MAX_SA_CAP ");
            columnsToSelect.Append(",").Append(DBSyntax.NVL).Append("(b.MIN_PAYMENT_TERM,0) MIN_PAYMENT_TERM ");
            columnsToSelect.Append(",").Append(DBSyntax.NVL).Append("(b.MAX_PAYMENT_TERM,0) MAX_PAYMENT_TERM ");
            columnsToSelect.Append(",").Append(DBSyntax.NVL).Append("(b.CONT_RATE_BASIS,'N') CONT_RATE_BASIS ");
            columnsToSelect.Append(",").Append(DBSyntax.NVL).Append("(b.BENEFIT_TERM_TYPE,'N') BENEFIT_TERM_TYPE ");
            columnsToSelect.Append(",").Append(DBSyntax.NVL).Append("(b.MAX_DAYS_HCA,0) MAX_DAYS_HCA ");
            // CALCULATION_TYPE_IL is returned raw and also as CALCULATION_TYPE_IL_BEN with a
            // default of 0, which gives callers a non-null copy of the same value.
            columnsToSelect.Append(",").Append(DBSyntax.NVL).Append("(c.CALCULATION_TYPE_IL,0) CALCULATION_TYPE_IL_BEN ");
            var joinConditions = new StringBuilder(" where a.org_id = b.org_id  ");
            joinConditions.Append(" and a.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE  ");
            joinConditions.Append(" and a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE  ");
            joinConditions.Append(" and b.ORG_ID = c.ORG_ID ");
            joinConditions.Append(" and b.BENEFIT_CODE = c.BENEFIT_CODE  ");
            // The benefit setup is matched on the product setup's APPLICATION_ID, so a benefit
            // defined under another application id does not join.
            joinConditions.Append(" AND a.APPLICATION_ID  = c.APPLICATION_ID  ");
            joinConditions.Append(" and a.ORG_ID=:ORG_ID  ");
            joinConditions.Append(" and a.APPLICATION_ID=:APPLICATION_ID  ");
            joinConditions.Append(" and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE  ");
            // Riders are sorted by the map's DISPLAY_ORDER in ascending order. Rows with a null
            // DISPLAY_ORDER sort after the others, because Oracle places nulls last in ascending
            // order.
            joinConditions.Append(" order by b.DISPLAY_ORDER ");

            var sql = new StringBuilder("select ").Append(columnsToSelect).Append(" from ").Append(tablesToSelectFrom).Append(" ").Append(joinConditions);

            // Only this first query runs on the optional command passed in. The two follow-up
            // queries are called without it.
            DataTable dataTable = DB.ExecuteQuery(sql.ToString(), parameters, command);

            // basicBenefitCode stays 0 when no row has MAPPING_TYPE 'B'. If several rows have it,
            // the loop keeps the last one in display order. That code then selects the daily
            // amounts below.
            int basicBenefitCode = 0;
            if (dataTable.Rows.Count > 0)
            {
                foreach (DataRow benefitData in dataTable.Rows)
                {
                    if (benefitData["MAPPING_TYPE"].ToString() == "B")
                        basicBenefitCode = ConversionExtensions.ToInt32(benefitData["BENEFIT_CODE"].ToString());
                }
            }

            // get Rider Payment Terms
            parameters = new OracleParameter[] {
                                new OracleParameter("ORG_ID", model.OrgId),
                                new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode)
                            };
            // The terms query binds only ORG_ID and SUB_PRODUCT_CODE, so it returns terms for
            // every benefit of the sub product, not just the riders above. It keeps rows whose
            // PAYMENT_TERM is 'N' or null, the same split that GetProductMemberShipTerms uses.
            tablesToSelectFrom = new StringBuilder("GLAS_PROD_BEN_TERMS_T");
            columnsToSelect = new StringBuilder("BENEFIT_CODE,POLICY_TERM,nvl(PAYMENT_TERM,'N') PAYMENT_TERM ");
            joinConditions = new StringBuilder(DB.GetWhereFromParam(parameters));
            // The leading ' and' continues the WHERE text built just above from the two
            // parameters.
            joinConditions.Append(" and nvl(PAYMENT_TERM,'N')='N' ");
            sql = new StringBuilder("select ").Append(columnsToSelect).Append(" from ").Append(tablesToSelectFrom).Append(" ").Append(joinConditions);
            DataTable dtPaymentTerms = DB.ExecuteQuery(sql.ToString(), parameters);

            // get Daily Amount for rider of HCA type
            parameters = new OracleParameter[] {
                                new OracleParameter("ORG_ID", model.OrgId),
                                new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                                new OracleParameter("BENEFIT_CODE", basicBenefitCode) // basic benefit code
                            };
            // Daily amounts are looked up for basicBenefitCode, so when no basic benefit was found
            // the BENEFIT_CODE bound is 0. A null DEFAULT_TAG reads as 'N'.
            tablesToSelectFrom = new StringBuilder("GLAS_SUB_PROD_BEN_HCA_AMT_T");
            columnsToSelect = new StringBuilder("DAILY_AMOUNT,nvl(DEFAULT_TAG,'N') DEFAULT_TAG ");
            joinConditions = new StringBuilder(DB.GetWhereFromParam(parameters));

            sql = new StringBuilder("select ").Append(columnsToSelect).Append(" from ").Append(tablesToSelectFrom).Append(" ").Append(joinConditions);
            DataTable dtDailyAmounts = DB.ExecuteQuery(sql.ToString(), parameters);

            dtPaymentTerms.TableName = "BenefitTerms";
            dtDailyAmounts.TableName = "DailyAmount";

            dtPaymentTerms.TableName = "BenefitTerms";
            dataTable.TableName = "RidersData";
            // Tables are added in this order, which is the index order callers see, and each
            // carries the name set above, so callers can fetch them by name as well.
            sqlDataSet.Tables.Add(dataTable);
            sqlDataSet.Tables.Add(dtPaymentTerms);
            sqlDataSet.Tables.Add(dtDailyAmounts);

            return sqlDataSet;
        }

        /// <summary>
        /// This overload takes OrgId, ApplicationId and SubProductCode from a document header and
        /// passes the optional command through unchanged.
        /// </summary>
        public DataTable GetProductRidersByRiderId(DocumentHeaderModelILAS model, int RiderCode, OracleCommand command = null)
        {
            return GetProductRidersByRiderId(model.OrgId, model.ApplicationId, model.SubProductCode, RiderCode, command);
        }

        /// <summary>
        /// Returns the map row for one benefit of the sub product, with RiderCode bound as
        /// BENEFIT_CODE. It uses the same three-table join as GetProductRiders and adds
        /// LOADING_FACTOR_VALUE, WAKALA_PERCENT and TERM_WISE_TAG. When a command is passed, the
        /// query runs on it.
        /// </summary>
        public DataTable GetProductRidersByRiderId(int OrgId, string ApplicationId, int SubProductCode, int RiderCode, OracleCommand command = null)
        {
            var parameters = new OracleParameter[]
                            {
               new OracleParameter("ORG_ID",OrgId),
               new OracleParameter("APPLICATION_ID",ApplicationId),
               new OracleParameter("SUB_PRODUCT_CODE",SubProductCode),
               new OracleParameter("BENEFIT_CODE",RiderCode)
                            };
            var tablesToSelectFrom = new StringBuilder("GLAS_SUB_PRODUCT_SETUP_T a, ");
            tablesToSelectFrom.Append(" GLAS_SUB_PROD_BENEFIT_MAP_T b, GLAS_BENEFIT_SETUP_T c");

            var columnsToSelect = new StringBuilder("b.BENEFIT_CODE, c.BENEFIT_DESC, a.ORG_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE");
            columnsToSelect.Append(", b.LOADING_FACTOR_VALUE ");
            columnsToSelect.Append(", b.MAPPING_TYPE, b.DEFAULT_TAG, b.CLASS_TYPE,");
            columnsToSelect.Append("  ").Append(DBSyntax.NVL).Append("(b.MIN_TERM,0) MIN_TERM");
            columnsToSelect.Append(", ").Append(DBSyntax.NVL).Append("(b.MAX_TERM,0) MAX_TERM");
            columnsToSelect.Append(", ").Append(DBSyntax.NVL).Append("(b.MATURITY_AGE,0) MATURITY_AGE");
            columnsToSelect.Append(", ").Append(DBSyntax.NVL).Append("(b.BUILT_IN,'N') BUILT_IN");
            columnsToSelect.Append(", ").Append(DBSyntax.NVL).Append("(b.CHARGABLE,'Y') CHARGABLE");
            columnsToSelect.Append(", ").Append(DBSyntax.NVL).Append("(b.MIN_SA,0) MIN_SA");
            columnsToSelect.Append(", ").Append(DBSyntax.NVL).Append("(b.MAX_SA,0) MAX_SA");
            columnsToSelect.Append(", ").Append(DBSyntax.NVL).Append("(b.WAKALA_PERCENT,0) WAKALA_PERCENT");
            columnsToSelect.Append(", c.CALCULATION_TYPE_IL");
            columnsToSelect.Append(", ").Append(DBSyntax.NVL).Append("(b.DISPLAY_ORDER,0) DISPLAY_ORDER ,b.ATTACHMENT");
            columnsToSelect.Append(",").Append(DBSyntax.NVL).Append("(b.MIN_AGE,0) MIN_AGE");
            columnsToSelect.Append(",").Append(DBSyntax.NVL).Append("(b.MAX_AGE,0) MAX_AGE");
            columnsToSelect.Append(",").Append(DBSyntax.NVL).Append("(b.INDEXATION_ON,'N') as INDEXATION_ON");
            columnsToSelect.Append(", c.INPUT_BASIS ,c.INCLUDE_TERM,b.LOADING_FACTOR_TYPE,b.CALCULATION_ORDER ");
            columnsToSelect.Append(",").Append(DBSyntax.NVL).Append("(b.CONT_RATE_BASIS,'N') CONT_RATE_BASIS ");
            columnsToSelect.Append(",").Append(DBSyntax.NVL).Append("(b.TERM_WISE_TAG,'N') TERM_WISE_TAG ");
            columnsToSelect.Append(", ").Append(DBSyntax.NVL).Append("(b.MIN_SA_CAP,0) MIN_SA_CAP ");
            columnsToSelect.Append(",").Append(DBSyntax.NVL).Append("(b.MAX_SA_CAP,0) MAX_SA_CAP ");
            columnsToSelect.Append(",").Append(DBSyntax.NVL).Append("(b.SA_TYPE,'N') SA_TYPE ");
            columnsToSelect.Append(",").Append(DBSyntax.NVL).Append("(b.BENEFIT_TERM_TYPE,'N') BENEFIT_TERM_TYPE ");
            var joinConditions = new StringBuilder(" where a.org_id = b.org_id  ");
            joinConditions.Append(" and a.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE  ");
            joinConditions.Append(" and a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE  ");
            joinConditions.Append(" and b.ORG_ID = c.ORG_ID ");
            joinConditions.Append(" and b.BENEFIT_CODE = c.BENEFIT_CODE  ");
            joinConditions.Append(" AND a.APPLICATION_ID  = c.APPLICATION_ID  ");
            joinConditions.Append(" and a.ORG_ID=:ORG_ID  ");
            joinConditions.Append(" and a.APPLICATION_ID=:APPLICATION_ID  ");
            joinConditions.Append(" and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE  ");
            joinConditions.Append(" and b.BENEFIT_CODE=:BENEFIT_CODE  ");
            joinConditions.Append(" ");

            var sql = new StringBuilder("select ").Append(columnsToSelect).Append(" from ").Append(tablesToSelectFrom).Append(" ").Append(joinConditions);

            return DB.ExecuteQuery(sql.ToString(), parameters, command);
        }
        /// <summary>
        /// To get SA by percent for the given OrgId/Product-Id/Application-Id combination.
        /// </summary>
        /// <param name="model"></param>
        /// <returns>Datatable</returns>
        public DataTable GetProductSAPercent(ProductDTO model)
        {

            // Returns the sum-assured percentage options of the product. The filter comes from
            // GetWhereFromParam over org, main and sub product, so the options of every benefit
            // come back together, each tagged with its BENEFIT_CODE.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("MAIN_PRODUCT_CODE",model.MainProductCode),
               new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode)
                             };


            var tablesToSelectFrom = "GLAS_SUB_PROD_BNF_SA_T";

            // SA_PERCENT_DESC is built in SQL, so an SA_PERCENT of 50 appears as 50 % of SA.
            var columnsToSelect = "SA_PERCENT, SA_PERCENT||' '||'% of SA' SA_PERCENT_DESC, BENEFIT_CODE, DEFAULT_TAG";

            var whereClause = DB.GetWhereFromParam(parameters);

            var sql = new StringBuilder("select ").Append(columnsToSelect)
                .Append(" from ").Append(tablesToSelectFrom).Append(" ").Append(whereClause).ToString();

            return DB.ExecuteQuery(sql, parameters);
        }
        /// <summary>
        /// To get Product Membership Terms values set up for the given OrgId, ProductId and ApplicationId combination.
        /// </summary>
        /// <param name="model"></param>
        /// <returns>DataTable</returns>
        public DataTable GetProductMemberShipTerms(ProductDTO model)
        {
            // BENEFIT_CODE is added to the product key, so the terms are those of one benefit.
            // Rows with PAYMENT_TERM 'N' or null are kept here and GetProductPaymentTerms takes
            // the 'Y' rows, so a row flagged 'N', 'Y' or null lands in exactly one of the two
            // lists.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("MAIN_PRODUCT_CODE",model.MainProductCode),
               new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode),
               new OracleParameter("BENEFIT_CODE",model.BenefitCode)
                             };


            var tablesToSelectFrom = "GLAS_PROD_BEN_TERMS_T";

            var columnsToSelect = "POLICY_TERM,PAYMENT_TERM";

            var whereClause = DB.GetWhereFromParam(parameters);

            var sql = new StringBuilder("select ").Append(columnsToSelect)
                .Append(" from ").Append(tablesToSelectFrom).Append(" ").Append(whereClause)
                .Append(" AND NVL(PAYMENT_TERM, 'N') = 'N' ").ToString();
            return DB.ExecuteQuery(sql, parameters);
        }
        /// <summary>
        /// To get Product Payment Terms values set up for the given OrgId, ProductId and ApplicationId combination.
        /// </summary>
        /// <param name="model"></param>
        /// <returns>DataTable</returns>
        public DataTable GetProductPaymentTerms(ProductDTO model)
        {


            // Uses the same table and key as GetProductMemberShipTerms but keeps only PAYMENT_TERM
            // 'Y'. A null flag never appears here, because NVL turns it into 'N'.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("MAIN_PRODUCT_CODE",model.MainProductCode),
               new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode),
               new OracleParameter("BENEFIT_CODE",model.BenefitCode)
                             };


            var tablesToSelectFrom = "GLAS_PROD_BEN_TERMS_T";

            var columnsToSelect = "POLICY_TERM,PAYMENT_TERM";

            var whereClause = DB.GetWhereFromParam(parameters);

            var sql = new StringBuilder("select ").Append(columnsToSelect)
                .Append(" from ").Append(tablesToSelectFrom).Append(" ").Append(whereClause)
                .Append(" AND NVL(PAYMENT_TERM, 'N') = 'Y' ").ToString();
            return DB.ExecuteQuery(sql, parameters);
        }

        /// <summary>
        /// Function to Get product funds.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetProductFunds(CommonParamsDataModel model)
        {
            // Returns the funds set up for the sub product, with descriptions from FUND_SETUP_T
            // joined on fund code and org. The org value is bound on b and carried to a by the
            // join. A null DEFAULT_TAG reads as 'N'.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode)
                             };


            var tablesToSelectFrom = "GLAS_SUB_PRODUCT_FUND_T a, FUND_SETUP_T b";

            var columnsToSelect = "a.ORG_ID,a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.FUND_CODE, a.FUND_SHARE, a.FUND_SHARE_MAX, b.FUND_DESC,"
                + DBSyntax.NVL + "(a.DEFAULT_TAG,'N') DEFAULT_TAG";

            var whereClause = " where a.FUND_CODE = b.FUND_CODE and a.org_id = b.Org_id " +
                " and b.ORG_ID=:ORG_ID and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ";

            var sql = new StringBuilder("select ").Append(columnsToSelect)
                .Append(" from ").Append(tablesToSelectFrom).Append(" ").Append(whereClause).ToString();

            return DB.ExecuteQuery(sql, parameters);
        }
        #endregion

        #region  GetAgentDetails
        /// <summary>
        /// Function to return a list of Agents  in database for a given organization/channel combination.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetAgentsOfLevel(AgentDTO model)
        {
            // Returns agents of the org that have a channel and model assignment and a designation
            // at DESIGNATION_LEVEL, together with their partner id. This is a plain five-table
            // join with no DISTINCT, so an agent linked to several partners or designations
            // appears once per combination.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("CHANNEL_ID",model.ChannelId),
               new OracleParameter("MODEL_ID",model.ModelId),
               new OracleParameter("DESIGNATION_LEVEL",model.DesignationLevel)
                             };
            string query = " SELECT a.*,e.PARTNER_ID FROM AM_AGENT_T a, AM_AGENT_CHANNEL_MODEL_T b, AM_AGENT_DESIGNATION_T c, AM_DESIGNATION_T d, AM_AGENT_PARTNER_T e ";
            query += " WHERE a.ORG_ID=b.ORG_ID AND a.AGENT_ID = b.AGENT_ID AND b.ORG_ID = c.ORG_ID AND b.AGENT_ID = c.AGENT_ID AND c.ORG_ID = d.ORG_ID AND c.DESIGNATION_ID = d.DESIGNATION_ID ";
            query += " AND d.ORG_ID=e.ORG_ID AND a.AGENT_ID = e.AGENT_ID ";
            query += " AND a.ORG_ID=:ORG_ID AND b.CHANNEL_ID=:CHANNEL_ID AND b.MODEL_ID = :MODEL_ID AND d.DESIGNATION_LEVEL=:DESIGNATION_LEVEL ";

            return DB.ExecuteQuery(query, parameters);
        }

        /// <summary>
        /// getting agent without designation level
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetAgentsWithoutLevel(CommonParamsDataModel model)
        {
            // A ChannelId or ModelId of 0 means no filter on that field. Each parameter is added
            // under the same test that appends its condition, so the bound set and the
            // placeholders stay in step.
            List<OracleParameter> parameters = new List<OracleParameter>();
            parameters.Add(new OracleParameter("ORG_ID", model.OrgId));
            if (model.ChannelId != 0)
            {
                parameters.Add(new OracleParameter("CHANNEL_ID", model.ChannelId));
            }
            if (model.ModelId != 0)
            {
                parameters.Add(new OracleParameter("MODEL_ID", model.ModelId));
            }

            // DISTINCT removes the repeated rows the join produces when an agent has several
            // designation or partner rows.
            string query = " SELECT DISTINCT a.*,e.PARTNER_ID FROM AM_AGENT_T a, AM_AGENT_CHANNEL_MODEL_T b, AM_AGENT_DESIGNATION_T c, AM_DESIGNATION_T d, AM_AGENT_PARTNER_T e ";
            query += " WHERE a.ORG_ID = b.ORG_ID AND a.AGENT_ID = b.AGENT_ID AND a.AGENT_ID = e.AGENT_ID AND b.PARTNER_ID = e.PARTNER_ID AND b.CHANNEL_ID = c.CHANNEL_ID " +
                                                     " AND b.PARTNER_ID = c.PARTNER_ID " +
                                                     " AND b.MODEL_ID = c.MODEL_ID" +
                                                     " AND b.AGENT_ID = c.AGENT_ID" +
                                                     " AND c.DESIGNATION_ID = d.DESIGNATION_ID";
            query += " AND a.ORG_ID=:ORG_ID ";
            if (model.ChannelId != 0)
            {
                query += " AND b.CHANNEL_ID=:CHANNEL_ID";
            }
            if (model.ModelId != 0)
            {
                query += " AND b.MODEL_ID = :MODEL_ID";
            }
            else
                query += " ORDER BY AGENT_NAME ";

            return DB.ExecuteQuery(query, parameters.ToArray());
        }

        /// <summary>
        /// getting agent without designation level for ilustration
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetAgentsWithoutLevelForIllustration(CommonParamsDataModel model)
        {
            // Returns agents of one channel and model who may sell the given product. The EXISTS
            // test requires a commission setup row for the same org, channel, model and product
            // codes. Results are sorted by agent name.
            var parameters = new OracleParameter[]
                            {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("CHANNEL_ID",model.ChannelId),
               new OracleParameter("MODEL_ID",model.ModelId),
               new OracleParameter("MAIN_PRODUCT_CODE",model.MainProductCode),
               new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode)
                            };

            var query = new StringBuilder(" SELECT  ");
            // AGENT_info joins name and code for display: name Agent X with code A01 gives Agent X
            // ( A01 ) with a trailing space.
            query.Append(" distinct a.AGENT_ID,a.AGENT_NAME,a.AGENT_NAME || ' ( ' || a.AGENT_CODE ||' ) ' as AGENT_info  ");
            query.Append(" FROM AM_AGENT_T a, AM_AGENT_CHANNEL_MODEL_T b, AM_AGENT_DESIGNATION_T c, AM_DESIGNATION_T d, AM_AGENT_PARTNER_T e ");
            query.Append(" WHERE a.ORG_ID=b.ORG_ID AND a.AGENT_ID = b.AGENT_ID  ");
            query.Append(" AND b.ORG_ID = c.ORG_ID AND b.AGENT_ID = c.AGENT_ID  ");
            query.Append(" AND c.ORG_ID = d.ORG_ID AND c.DESIGNATION_ID = d.DESIGNATION_ID ");
            query.Append(" AND d.ORG_ID=e.ORG_ID AND a.AGENT_ID = e.AGENT_ID ");
            query.Append(" AND a.ORG_ID=:ORG_ID  ");
            query.Append(" AND b.CHANNEL_ID=:CHANNEL_ID AND b.MODEL_ID = :MODEL_ID   ");
            query.Append(" and exists (select 'y'  ");
            query.Append(" from ILAS_SUB_PROD_COMM_SETUP_T prod_comm  ");
            query.Append(" where prod_comm.ORG_ID=a.ORG_ID  ");
            query.Append(" and prod_comm.DISTRIBUTIN_CHANNEL=b.CHANNEL_ID and prod_comm.CHANNEL_MODEL = b.MODEL_ID  ");
            query.Append(" and prod_comm.MAIN_PRODUCT_CODE = :MAIN_PRODUCT_CODE and prod_comm.SUB_PRODUCT_CODE = :SUB_PRODUCT_CODE)  ");
            query.Append(" order by a.AGENT_NAME ");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        public DataTable GetDistributionChannelOfAgent(AgentDTO model)
        {
            // The AGENT_ID placeholder carries model.UserName and is compared with
            // AM_AGENT_T.username, so callers pass the agent's login name, not an agent id. Each
            // channel the agent is assigned to appears once.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("AGENT_ID",model.UserName)
                             };

            var query = new StringBuilder("select distinct a.CHANNEL_ID, a.CHANNEL_NAME from AM_DISTRIBUTION_CHANNEL_T a, AM_AGENT_CHANNEL_MODEL_T b ");
            query.Append(" where a.ORG_ID=b.ORG_ID and a.CHANNEL_ID = b.CHANNEL_ID and a.ORG_ID=:ORG_ID and b.AGENT_ID in (select AGENT_ID from AM_AGENT_T where username=:AGENT_ID) ");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        public DataTable GetChannelModelOfAgent(AgentDTO model)
        {
            // Returns models of one channel assigned to the agent, who is again found by username.
            // The join matches on both channel and model id, so a model id that is reused under
            // another channel is not mixed in.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("AGENT_ID",model.UserName),
               new OracleParameter("CHANNEL_ID",model.ChannelId)
                             };
            var query = new StringBuilder("select distinct a.MODEL_ID, a.MODEL_NAME from AM_CHANNEL_MODEL_T a, AM_AGENT_CHANNEL_MODEL_T b ");
            query.Append(" where a.ORG_ID=b.ORG_ID and a.CHANNEL_ID = b.CHANNEL_ID and a.MODEL_ID=b.MODEL_ID  ");
            query.Append(" and a.ORG_ID=:ORG_ID  ");
            query.Append(" and b.AGENT_ID in (select AGENT_ID from AM_AGENT_T where username=:AGENT_ID) and b.CHANNEL_ID=:CHANNEL_ID ");
            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        #endregion

        #region GetAgentPartners
        /// <summary>
        /// Function to get list of orgnization for a given model.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetAgentPartner(CommonParamsDataModel model)
        {

            // Here model.AgentId is matched against username through the subquery. The LEFT JOIN
            // keeps agent-partner links whose partner row is absent, and those come back with null
            // PARTNER_ID and PARTNER_NAME.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("AGENT_ID",model.AgentId)
                             };

            var query = new StringBuilder("select distinct b.PARTNER_ID,b.PARTNER_NAME from AM_AGENT_PARTNER_T a ");
            query.Append(" left join AM_PARTNER_T b on a.ORG_ID=b.ORG_ID AND a.PARTNER_ID=b.PARTNER_ID  ");
            query.Append(" WHERE a.ORG_ID=:ORG_ID  ");
            query.Append(" and a.AGENT_ID in (select AGENT_ID from AM_AGENT_T where username=:AGENT_ID) ");
            query.Append(" order by b.PARTNER_NAME ");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        /// <summary>
        /// Function to get list of orgnization for a given model.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetAgentPartnerOnly(CommonParamsDataModel model)
        {

            // The literal All skips the agent filter, so every partner linked to any agent of the
            // org is listed; any other value adds AGENT_ID. Unlike GetAgentPartner there is no
            // username subquery: AgentId goes straight into the filter generated for alias a.
            List<OracleParameter> parameters = new List<OracleParameter>();
            parameters.Add(new OracleParameter("ORG_ID", model.OrgId));
            if (model.AgentId != "All")
                parameters.Add(new OracleParameter("AGENT_ID", model.AgentId));
            var parametersArrays = parameters.ToArray();

            var query = new StringBuilder("select distinct  b.PARTNER_ID,b.PARTNER_NAME from AM_AGENT_PARTNER_T a ");
            query.Append(" left join AM_PARTNER_T b on a.ORG_ID=b.ORG_ID AND a.PARTNER_ID=b.PARTNER_ID ");
            query.Append(DB.GetWhereFromParamWithAlias(parametersArrays, "a"));

            query.Append(" order by b.PARTNER_NAME ");

            return DB.ExecuteQuery(query.ToString(), parametersArrays);
        }

        public DataTable GetAgentPartnerWithChannelModel(CommonParamsDataModel model)
        {

            // Returns partners linked to agents of one channel and model.
            // GetWhereFromParamWithAlias turns this list into the filter on alias a; AGENT_ID is
            // left out when AgentId is All, so all agents of the channel and model count.
            List<OracleParameter> parameters = new List<OracleParameter>();
            parameters.Add(new OracleParameter("ORG_ID", model.OrgId));
            parameters.Add(new OracleParameter("CHANNEL_ID", model.ChannelId));
            parameters.Add(new OracleParameter("MODEL_ID", model.ModelId));
            if (model.AgentId != "All")
                parameters.Add(new OracleParameter("AGENT_ID", model.AgentId));

            var query = new StringBuilder("select distinct  b.PARTNER_ID,b.PARTNER_NAME from AM_AGENT_CHANNEL_MODEL_T a ");
            query.Append(" left join AM_PARTNER_T b on a.ORG_ID=b.ORG_ID AND a.PARTNER_ID=b.PARTNER_ID ");

            query.Append(DB.GetWhereFromParamWithAlias(parameters.ToArray(), "a"));

            query.Append(" order by b.PARTNER_NAME ");

            return DB.ExecuteQuery(query.ToString(), parameters.ToArray());
        }

        public DataTable GetAgentWithChannelModel(CommonParamsDataModel model)
        {

            // Returns agent ids of one channel and model as AGENCY_CODE, with the agent name as
            // AGENCY_DESC, ordered by agent id. The LEFT JOIN keeps assignment rows whose agent
            // record is absent, with a null AGENCY_DESC.
            List<OracleParameter> parameters = new List<OracleParameter>();
            parameters.Add(new OracleParameter("ORG_ID", model.OrgId));
            parameters.Add(new OracleParameter("CHANNEL_ID", model.ChannelId));
            parameters.Add(new OracleParameter("MODEL_ID", model.ModelId));

            var query = new StringBuilder("select distinct a.AGENT_ID AS AGENCY_CODE,b.AGENT_NAME AS AGENCY_DESC  from AM_AGENT_CHANNEL_MODEL_T a ");
            query.Append(" left join AM_AGENT_T b on a.ORG_ID = b.ORG_ID AND a.AGENT_ID=b.AGENT_ID ");
            query.Append(" WHERE a.ORG_ID =:ORG_ID AND a.CHANNEL_ID =:CHANNEL_ID AND a.MODEL_ID =:MODEL_ID");

            query.Append(" order by a.AGENT_ID ");

            return DB.ExecuteQuery(query.ToString(), parameters.ToArray());
        }

        /// <summary>
        /// getting agent list for illustration
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetAgentPartnerWithChannelModelWithUserName(AgentDTO model)
        {

            // ORG_ID, CHANNEL_ID and MODEL_ID go through the filter generated for alias a, and
            // then the agent is fixed by a username subquery. Because the subquery is compared
            // with '=', a username must map to at most one AGENT_ID, otherwise Oracle reports that
            // a single-row subquery returned more than one row.
            List<OracleParameter> parameters = new List<OracleParameter>();
            parameters.Add(new OracleParameter("ORG_ID", model.OrgId));
            parameters.Add(new OracleParameter("CHANNEL_ID", model.ChannelId));
            parameters.Add(new OracleParameter("MODEL_ID", model.ModelId));

            var query = new StringBuilder("select distinct  b.PARTNER_ID,b.PARTNER_NAME from AM_AGENT_CHANNEL_MODEL_T a ");
            query.Append(" left join AM_PARTNER_T b on a.ORG_ID=b.ORG_ID AND a.PARTNER_ID=b.PARTNER_ID ");

            query.Append(DB.GetWhereFromParamWithAlias(parameters.ToArray(), "a"));
            query.Append(" and a.AGENT_ID = (select AGENT_ID from AM_AGENT_T where USERNAME=:USERNAME )");
            // USERNAME is added only after GetWhereFromParamWithAlias has run, so the helper never
            // sees it and it binds only the subquery placeholder. It must still be in the list
            // before the final ToArray.
            parameters.Add(new OracleParameter("USERNAME", model.UserName));
            query.Append(" order by b.PARTNER_NAME ");

            return DB.ExecuteQuery(query.ToString(), parameters.ToArray());
        }

        /// <summary>
        /// Function to get list of orgnization for a given model.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetAllPartners(CommonParamsDataModel model)
        {

            // Returns partners mapped to the given user in USER_PARTNER_MAPPING_T. The username is
            // compared case-insensitively by applying lower() to both sides, and the '=' subquery
            // expects at most one SM_USERS_T row per lowered name.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("USERNAME",model.User)
                             };

            var query = new StringBuilder("select distinct a.partner_id,a.partner_name from AM_PARTNER_T a, USER_PARTNER_MAPPING_T b");
            query.Append(" WHERE a.ORG_ID=:ORG_ID and a.PARTNER_ID = b.PARTNER_ID and USER_ID = (select USERID from SM_USERS_T where lower(USERNAME) = lower(:USERNAME)) ");
            query.Append(" order by a.PARTNER_NAME ");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }
        /// <summary>
        /// Function to get list of orgnization for a given model.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetAllPartner(BaseDTO model)
        {

            // Returns all partners of the org ordered by name, without the user mapping that
            // GetAllPartners applies.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),

                             };

            string query = "select distinct partner_id,partner_name from AM_PARTNER_T where ORG_ID=:ORG_ID ORDER BY partner_name";

            return DB.ExecuteQuery(query, parameters);
        }

        public DataTable GetBatchNo(BaseDTO model)
        {

            // Returns the distinct commission cycle batch numbers of the org in ascending order.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),

                             };

            string query = "select distinct BATCH_NO from IL_COMM_CYCLE_DETAIL where ORG_ID=:ORG_ID ORDER BY BATCH_NO";

            return DB.ExecuteQuery(query, parameters);
        }

        /// <summary>
        /// Function to get fifth pillar regions
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetFifthPillarRegion(BaseDTO model)
        {

            // Collects the regions reached from document headers. Each header's partner branch
            // gives an AGENCY_BRANCH_ID; that id is looked up among the branches of the org's
            // partner row with IS_PARTNER = 0; and that branch's group and region give the region
            // name. Testing APRT5.ORG_ID in the WHERE drops headers whose chain finds no region,
            // so only resolved regions are returned, each once.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),

                             };

            string query = "SELECT DISTINCT APRT5.PARTNER_REGION_ID, APRT5.PARTNER_REGION_NAME FROM IL_DOC_HEADER_T DH";
            query += " LEFT OUTER JOIN AM_PARTNER_T AMT5 ON (DH.ORG_ID = amt5.ORG_ID AND AMT5.IS_PARTNER = 0) ";
            query += " LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (DH.ORG_ID = apbt.ORG_ID AND DH.partner_id = apbt.partner_id AND DH.PARTNER_BRANCH_ID = APBT.PARTNER_BRANCH_ID) ";
            query += " LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt5 ON (amt5.ORG_ID = apbt5.ORG_ID AND amt5.partner_id = apbt5.partner_id AND APBT5.PARTNER_BRANCH_ID = APBT.AGENCY_BRANCH_ID) ";
            query += " LEFT OUTER JOIN AM_PARTNER_REGION_T APRT5 ON (apbt5.ORG_ID = APRT5.ORG_ID AND apbt5.PARTNER_ID = APRT5.PARTNER_ID AND apbt5.GROUP_ID = APRT5.PARTNER_GROUP_ID AND apbt5.REGION_ID = APRT5.PARTNER_REGION_ID) ";
            query += " WHERE APRT5.ORG_ID =:ORG_ID ";



            return DB.ExecuteQuery(query, parameters);
        }

        #endregion

        #region for partner branches
        /// <summary>
        /// Returns branches of one partner linked to the listed agents, where model.AgentId holds
        /// comma-separated usernames. When CommaSeparatedAgentIDs is also set, those ids are first
        /// turned into usernames and placed ahead of AgentId, which rewrites model.AgentId on the
        /// caller's object. For example, ids 7,9 resolving to u7,u9 with AgentId u1 give u7,u9,u1,
        /// bound as AGENT_NAME_0 to AGENT_NAME_2.
        /// </summary>
        public DataTable GetAgentPartnerBranch(CommonParamsDataModel model, OracleCommand command = null)
        {

            if (!string.IsNullOrEmpty(model.CommaSeparatedAgentIDs) && !string.IsNullOrEmpty(model.AgentId))
            {
                string commaSeparatedAgentNames = GetCommaSeparatedAgentNames(model.OrgId, model.CommaSeparatedAgentIDs);
                // If none of the ids resolves to a username, AgentId keeps its previous value.
                if (!string.IsNullOrEmpty(commaSeparatedAgentNames))
                    model.AgentId = commaSeparatedAgentNames + "," + model.AgentId;
            }

            var parameters = new List<OracleParameter>
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("PARTNER_ID",model.PartnerId),
                             };

            var query = "select distinct b.partner_branch_id,b.partner_branch_name,b.BRANCH_MANUAL_CODE from AM_AGENT_PARTNER_BRANCHES_T a left join AM_PARTNER_BRANCHES_T b on a.org_id=b.org_id and a.partner_id=b.partner_id and a.branch_id=b.partner_branch_id";
            query += " WHERE a.ORG_ID=:ORG_ID and a.PARTNER_ID=:PARTNER_ID ";
            // ActiveBranch must equal Yes exactly for the active filter to apply, and a branch
            // with a null ACTIVE counts as active.
            if (!string.IsNullOrEmpty(model.ActiveBranch) && model.ActiveBranch == "Yes")
                query += " and " + DBSyntax.NVL + "(b.ACTIVE,'Y') = 'Y' ";
            // AddInListParameters appends to the same list, so parameters.ToArray() runs after
            // this line and includes every AGENT_NAME_ placeholder.
            query += " and a.AGENT_ID in (select AGENT_ID from AM_AGENT_T where username in (" + AddInListParameters(parameters, "AGENT_NAME_", model.AgentId) + ") ) order by b.partner_branch_name ";
            return DB.ExecuteQuery(query, parameters.ToArray());
        }

        /// <summary>
        /// Resolves each id with CommonParamsGLASService.GetAgentUserNameByAgentIDs, one call per
        /// id, and joins the non-empty answers with commas in input order. Ids that resolve to null
        /// or empty are dropped, so three ids with one unknown give two names. The input must not
        /// be null, because Split is called on it directly; GetAgentPartnerBranch checks that
        /// before calling.
        /// </summary>
        public string GetCommaSeparatedAgentNames(int orgId, string commaSeparatedAgentIDs)
        {
            List<string> agentNames = new List<string>();
            CommonParamsGLASService commonParamsGLASService = new CommonParamsGLASService();
            string[] agentIDs = commaSeparatedAgentIDs.Split(',');
            foreach (string agentId in agentIDs)
            {
                var agent = new CommonParamsDataModel();
                agent.OrgId = orgId;
                agent.AgentId = agentId;
                string agentName = commonParamsGLASService.GetAgentUserNameByAgentIDs(agent);
                if (!string.IsNullOrEmpty(agentName))
                    agentNames.Add(agentName);
            }
            return string.Join(",", agentNames.ToArray());
        }

        public DataTable GetAgentPartnerBranchOnly(CommonParamsDataModel model)
        {
            // Follows the same idea as GetAgentPartnerBranch, but the list holds agent ids
            // compared with a.AGENT_ID, so CommaSeparatedAgentIDs is prepended as it is, with no
            // username lookup; this also rewrites model.AgentId. A PartnerId of 0 drops the
            // partner condition and its parameter together.
            List<OracleParameter> parameters = new List<OracleParameter>();
            parameters.Add(new OracleParameter("ORG_ID", model.OrgId));
            if (model.PartnerId != 0)
                parameters.Add(new OracleParameter("PARTNER_ID", model.PartnerId));

            if (!string.IsNullOrEmpty(model.CommaSeparatedAgentIDs) && !string.IsNullOrEmpty(model.AgentId))
            {
                model.AgentId = model.CommaSeparatedAgentIDs + "," + model.AgentId;
            }
            // The IN placeholders are added after ORG_ID and the optional PARTNER_ID, matching the
            // order in which those placeholders appear in the text.
            string agentIdList = AddInListParameters(parameters, "AGENT_ID_", model.AgentId);
            var parametersArray = parameters.ToArray();

            string query = "select distinct b.partner_branch_id,b.partner_branch_name,b.BRANCH_MANUAL_CODE from AM_AGENT_PARTNER_BRANCHES_T a left join AM_PARTNER_BRANCHES_T b on a.org_id=b.org_id and a.partner_id=b.partner_id and a.branch_id=b.partner_branch_id";
            query += " and a.ORG_ID=:ORG_ID ";
            if (!string.IsNullOrEmpty(model.ActiveBranch) && model.ActiveBranch == "Yes")
                query += " and " + DBSyntax.NVL + "(b.ACTIVE,'Y') = 'Y' ";
            if (model.PartnerId != 0)
                query += " AND a.PARTNER_ID=:PARTNER_ID ";
            query += " AND a.AGENT_ID in (" + agentIdList + ") ";

            return DB.ExecuteQuery(query, parametersArray);
        }

        public DataTable GetAllPartnerBranch(CommonParamsDataModel model)
        {
            // Returns branches the user administers according to AM_AGT_PRT_BR_ADMIN_MAP_T,
            // matched case-insensitively on USERNAME, with BRANCH_MANUAL_CODE read from the map
            // row. ActiveBranch Yes keeps branches whose ACTIVE is 'Y' or null. A non-zero
            // PartnerId adds a partner condition, and its parameter goes last, after USERNAME,
            // matching the text order.
            List<OracleParameter> parameters = new List<OracleParameter>();
            parameters.Add(new OracleParameter("ORG_ID", model.OrgId));
            parameters.Add(new OracleParameter("USERNAME", model.User));

            string query = "select a.partner_branch_id,a.partner_branch_name,b.BRANCH_MANUAL_CODE from AM_PARTNER_BRANCHES_T a, AM_AGT_PRT_BR_ADMIN_MAP_T b";
            query += " WHERE a.ORG_ID=:ORG_ID  and a.PARTNER_ID = b.PARTNER_ID AND a.PARTNER_BRANCH_ID = b.PARTNER_BRANCH_ID and lower(b.USERNAME) = lower(:USERNAME) ";
            if (!string.IsNullOrEmpty(model.ActiveBranch) && model.ActiveBranch == "Yes")
                query += " and " + DBSyntax.NVL + "(a.ACTIVE,'Y') = 'Y' ";
            if (model.PartnerId != 0)
            {
                // This text has no leading space, which works because every clause before it ends
                // with a space.
                query += "and a.PARTNER_ID=:PARTNER_ID";
                parameters.Add(new OracleParameter("PARTNER_ID", model.PartnerId));
            }

            return DB.ExecuteQuery(query, parameters.ToArray());
        }

        public DataTable GetAllPartnerBranches(BaseDTO model)
        {
            // Returns every partner branch of the org, with partner_branch_id renamed BRANCH_ID,
            // and applies no partner, activity or user filter.
            List<OracleParameter> parameters = new List<OracleParameter>();
            parameters.Add(new OracleParameter("ORG_ID", model.OrgId));

            string query = "select a.partner_branch_id BRANCH_ID,a.partner_branch_name from AM_PARTNER_BRANCHES_T a";
            query += " WHERE a.ORG_ID=:ORG_ID";

            return DB.ExecuteQuery(query, parameters.ToArray());
        }

        public DataTable GetPartnerBranch(AgentDTO model)
        {

            // Returns the branches of a partner that have agent links. GROUP BY over all three
            // selected columns returns each branch once even when many agents are linked. A branch
            // absent from AM_PARTNER_BRANCHES_T shows a null name through the LEFT JOIN.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),

               new OracleParameter("PARTNER_ID",model.PartnerId)
                             };

            var query = new StringBuilder("SELECT AAPBT.PARTNER_ID,AAPBT.BRANCH_ID,APBT.PARTNER_BRANCH_NAME FROM AM_AGENT_PARTNER_BRANCHES_T AAPBT");
            query.Append(" LEFT JOIN AM_PARTNER_BRANCHES_T APBT ON AAPBT.ORG_ID = APBT.ORG_ID AND AAPBT.PARTNER_ID = APBT.PARTNER_ID AND AAPBT.BRANCH_ID = APBT.PARTNER_BRANCH_ID");
            query.Append(" WHERE AAPBT.ORG_ID=:ORG_ID and AAPBT.PARTNER_ID=:PARTNER_ID");
            query.Append(" GROUP BY AAPBT.PARTNER_ID,AAPBT.BRANCH_ID,APBT.PARTNER_BRANCH_NAME");
            return DB.ExecuteQuery(query.ToString(), parameters);

        }

        public DataTable GetBranchAgent(AgentDTO model)
        {

            // Returns one row per agent link of a partner branch, with the agent's name and code
            // joined in. Links whose agent has no AM_AGENT_T row keep a null name and code.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),

               new OracleParameter("PARTNER_ID",model.PartnerId),
               new OracleParameter("BRANCH_ID",model.BranchId)
                             };

            var query = new StringBuilder("SELECT AAPBT.PARTNER_ID, AAPBT.BRANCH_ID, AAPBT .AGENT_ID, AGT.AGENT_NAME,AGT.AGENT_CODE  FROM AM_AGENT_PARTNER_BRANCHES_T AAPBT");
            query.Append(" LEFT JOIN AM_PARTNER_BRANCHES_T APBT ON AAPBT.ORG_ID = APBT.ORG_ID AND AAPBT.PARTNER_ID = APBT.PARTNER_ID AND AAPBT.BRANCH_ID = APBT.PARTNER_BRANCH_ID");
            query.Append(" LEFT JOIN AM_AGENT_T AGT ON AAPBT.ORG_ID = AGT.ORG_ID AND AAPBT.AGENT_ID =AGT.AGENT_ID");
            query.Append(" WHERE AAPBT.ORG_ID=:ORG_ID and AAPBT.PARTNER_ID=:PARTNER_ID AND AAPBT.BRANCH_ID =:BRANCH_ID");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        public DataTable GetAllAgent(BaseDTO model)
        {

            // Returns every agent of the org with id, name and code, unordered.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId)
                             };

            var query = new StringBuilder("SELECT  AGT.AGENT_ID, AGT.AGENT_NAME,AGT.AGENT_CODE  FROM AM_AGENT_T AGT");
            query.Append(" WHERE AGT.ORG_ID=:ORG_ID");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }


        #endregion

        #region GetTransactionTypes

        /// <summary>
        /// Returns active allocation transaction types sorted by description.
        /// </summary>
        public DataTable GetTransTypes(BaseDTO model)
        {
            return GetOrgParameter(model, "IL_ALLOC_TRANS_TYPE_T", " and ACTIVE='Y' ORDER BY TYPE_DESC");
        }
        #endregion

        #region GetStatusMapping

        /// <summary>
        /// Returns only active document statuses, ordered by code; GetDocStatuses gives the
        /// unfiltered list.
        /// </summary>
        public DataTable GetStatusMapping(CommonParamsDataModel model)
        {

            return GetOrgParameter(model, "IL_DOC_STATUS_SETUP_T", " and ACTIVE='Y' ORDER BY STATUS_CODE");

        }

        #endregion

        #region GetDesignation

        public DataTable GetDesignation(CommonParamsDataModel model)
        {


            // Returns designations whose name appears as an ABBREVIATION in the DESIGNATION
            // general-parameter setup of the application. The label joins the setup description
            // with the level, so description Manager at level 3 reads Manager(Level: 3). TO_NUMBER
            // sorts levels numerically, putting 10 after 9, and needs every matched level to be
            // numeric text.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("APPLICATION_ID",model.AppId),
                             };

            var query = new StringBuilder("select d.DESIGNATION_ID,( b.DESCRIPTION ||'(Level: '||d.DESIGNATION_LEVEL ||')') DESIGNATION,d.DESIGNATION_LEVEL");
            query.Append(" FROM GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b, AM_DESIGNATION_T d ");
            query.Append(" WHERE a.ORG_ID=b.ORG_ID AND b.ORG_ID=d.ORG_ID AND a.SETUP_ID=b.SETUP_ID AND a.APPLICATION_ID=b.APPLICATION_ID and b.ABBREVIATION=d.DESIGNATION_NAME");
            query.Append(" and d.ORG_ID=:ORG_ID and a.APPLICATION_ID=:APPLICATION_ID and a.SETUP_NAME='DESIGNATION' ORDER BY TO_NUMBER(d.DESIGNATION_LEVEL) ASC");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        public DataTable GetChannelModelDesignation(CommonParamsDataModel model)
        {


            // Uses the same labels as GetDesignation, limited to designations assigned within one
            // channel and model in AM_AGENT_DESIGNATION_T. DISTINCT removes the repeats that arise
            // when several agents share a designation.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("APPLICATION_ID",model.AppId),
                new OracleParameter("CHANNEL_ID",model.ChannelId),
                 new OracleParameter("MODEL_ID",model.ModelId)
                             };

            var query = new StringBuilder("select DISTINCT ad.DESIGNATION_ID,( b.DESCRIPTION ||'(Level: '||d.DESIGNATION_LEVEL ||')') DESIGNATION,d.DESIGNATION_LEVEL");
            query.Append(" FROM GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b, AM_DESIGNATION_T d, AM_AGENT_DESIGNATION_T ad");
            query.Append(" WHERE a.ORG_ID=b.ORG_ID AND b.ORG_ID=d.ORG_ID AND d.ORG_ID = ad.ORG_ID AND a.SETUP_ID=b.SETUP_ID AND a.APPLICATION_ID=b.APPLICATION_ID and b.ABBREVIATION=d.DESIGNATION_NAME AND d.DESIGNATION_ID = ad.DESIGNATION_ID");
            query.Append(" and d.ORG_ID=:ORG_ID and a.APPLICATION_ID=:APPLICATION_ID AND ad.CHANNEL_ID =:CHANNEL_ID AND ad.MODEL_ID =:MODEL_ID and a.SETUP_NAME='DESIGNATION'  ORDER BY TO_NUMBER(d.DESIGNATION_LEVEL) ASC");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }
        #endregion

        #region CustomDesignationQuery
        public DataTable CustomQueryForDesigantion(CommonParamsDataModel model)
        {
            // Joins the general-parameter tables twice. a and b map a designation name to its
            // description through the DESIGNATION setup, and e and f map the designation level to
            // D_LEVEL through the DESIGNATION LEVEL setup. Both detail rows must be ACTIVE='Y', or
            // the designation is left out. Results are ordered by designation description.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("CHANNEL_ID",model.ChannelId),
               new OracleParameter("MODEL_ID",model.ModelId),
               new OracleParameter("APPLICATION_ID",model.AppId),
               new OracleParameter("ORG_ID",model.OrgId)
                             };

            var query = new StringBuilder("select b.DESCRIPTION DESIGNATION, b.DEFAULT_TAG ,d.DESIGNATION_ID,d.ORG_ID,d.CHANNEL_ID,d.MODEL_ID,da.DESIGNATION_NAME,da.DESIGNATION_LEVEL,f.DESCRIPTION D_LEVEL");
            query.Append(" from GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b,AM_AGENCY_DESIGNATION_T d,AM_DESIGNATION_T da,GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f");
            query.Append(" where a.ORG_ID=b.ORG_ID and b.ORG_ID=d.ORG_ID and a.APPLICATION_ID=b.APPLICATION_ID and a.SETUP_ID=b.SETUP_ID and d.ORG_ID=da.ORG_ID AND d.DESIGNATION_ID=da.DESIGNATION_ID and  d.CHANNEL_ID=:CHANNEL_ID AND d.MODEL_ID=:MODEL_ID");
            query.Append(" and a.APPLICATION_ID =:APPLICATION_ID and a.ORG_ID = :ORG_ID and a.SETUP_NAME = 'DESIGNATION' and b.ACTIVE = 'Y' and b.ABBREVIATION = da.DESIGNATION_NAME");
            query.Append(" and e.ORG_ID=f.ORG_ID and e.ORG_ID=d.ORG_ID and e.APPLICATION_ID=f.APPLICATION_ID and e.SETUP_ID=f.SETUP_ID and e.APPLICATION_ID=:APPLICATION_ID and");
            query.Append("  e.ORG_ID=:ORG_ID and e.SETUP_NAME = 'DESIGNATION LEVEL' and f.ACTIVE = 'Y' and f.ABBREVIATION = da.DESIGNATION_LEVEL order by b.DESCRIPTION");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        public DataTable CustomGridQuery(CommonParamsDataModel model)
        {
            // Returns all models of a channel with the description of their COMMISSION_TYPE from
            // the COMMISSION TYPE setup. Both joins are outer, so a model whose commission type
            // has no setup row still appears, with a null DESCRIPTION.
            var parameters = new OracleParameter[]
                             {

               new OracleParameter("APPLICATION_ID",model.AppId),
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("CHANNEL_ID",model.ChannelId)
                             };

            var query = new StringBuilder("select c.*,b.DESCRIPTION from AM_CHANNEL_MODEL_T c");
            query.Append(" left outer join GEN_PARAM_SETUPHD_T a on a.ORG_ID = c.org_id AND a.APPLICATION_ID =:APPLICATION_ID and a.SETUP_NAME = 'COMMISSION TYPE'");
            query.Append(" left outer join GEN_PARAM_SETUP_DTL_T b on a.ORG_ID = b.ORG_ID and a.SETUP_ID = b.SETUP_ID AND a.APPLICATION_ID = b.APPLICATION_ID and b.ABBREVIATION = C.COMMISSION_TYPE");
            query.Append(" where c.ORG_ID =:ORG_ID AND c.CHANNEL_ID =:CHANNEL_ID");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }
        #endregion

        #region GetPartnerGroup

        public DataTable GetPartnerGroup(CommonParamsDataModel model)
        {
            // Returns the groups of one partner within the org, unordered.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),

               new OracleParameter("PARTNER_ID",model.PartnerId),
                             };
            var query = new StringBuilder("SELECT PARTNER_GROUP_ID,GROUP_NAME FROM AM_PARTNER_GROUP_T");
            query.Append(" WHERE ORG_ID=:ORG_ID AND PARTNER_ID=:PARTNER_ID");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        #endregion

        #region GetIsPartner

        public DataTable GetIsPartner(CommonParamsDataModel model)
        {
            // Returns the IS_PARTNER flag and IS_BANK for the partner key, with a null IS_BANK
            // read as 'N'. An unknown partner gives an empty table.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("PARTNER_ID",model.PartnerId)
                             };
            var query = new StringBuilder("SELECT IS_PARTNER,NVL(IS_BANK,'N') IS_BANK FROM AM_PARTNER_T");
            query.Append(" WHERE ORG_ID=:ORG_ID AND PARTNER_ID=:PARTNER_ID");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        #endregion

        #region GetPartnerRegion

        /// <summary>
        /// Returns the regions under one partner group; the org, partner and group keys are all
        /// bound.
        /// </summary>
        public DataTable GetPartnerRegion(CommonParamsDataModel model)
        {
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("PARTNER_ID",model.PartnerId),
               new OracleParameter("PARTNER_GROUP_ID",model.GroupId)

                             };
            var query = new StringBuilder("SELECT PARTNER_REGION_ID,PARTNER_REGION_NAME FROM AM_PARTNER_REGION_T");
            query.Append(" WHERE ORG_ID=:ORG_ID AND PARTNER_ID=:PARTNER_ID AND PARTNER_GROUP_ID=:PARTNER_GROUP_ID");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        #endregion

        #region GetRegionByPartner

        public DataTable GetRegionByPartner(CommonParamsDataModel model)
        {
            // A PartnerId of 0 lists the regions of every partner in the org. Otherwise the
            // partner condition and its parameter are added together under the same test.
            List<OracleParameter> parameters = new List<OracleParameter>();
            parameters.Add(new OracleParameter("ORG_ID", model.OrgId));
            if (model.PartnerId != 0)
            {
                parameters.Add(new OracleParameter("PARTNER_ID", model.PartnerId));
            }

            var query = new StringBuilder("SELECT PARTNER_REGION_ID,PARTNER_REGION_NAME FROM AM_PARTNER_REGION_T");
            if (model.PartnerId != 0)
            {
                query.Append(" WHERE ORG_ID=:ORG_ID AND PARTNER_ID=:PARTNER_ID ");
            }
            else
            {
                query.Append(" WHERE ORG_ID=:ORG_ID");
            }

            return DB.ExecuteQuery(query.ToString(), parameters.ToArray());
        }

        #endregion

        #region GetPartnerArea

        public DataTable GetPartnerArea(CommonParamsDataModel model)
        {
            // Returns the areas at the bottom of the partner, group and region chain; the id of
            // each level is bound.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("PARTNER_ID",model.PartnerId),
               new OracleParameter("PARTNER_GROUP_ID",model.GroupId),
               new OracleParameter("PARTNER_REGION_ID",model.RegionId)

                             };
            var query = new StringBuilder("SELECT PARTNER_AREA_ID,PARTNER_AREA_NAME FROM AM_PARTNER_AREA_T");
            query.Append(" WHERE ORG_ID=:ORG_ID AND PARTNER_ID=:PARTNER_ID AND ");
            query.Append("PARTNER_GROUP_ID=:PARTNER_GROUP_ID AND PARTNER_REGION_ID=:PARTNER_REGION_ID");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        #endregion
        #region GetOrganizationBranch

        public DataTable GetOrganizationBranch(CommonParamsDataModel model)
        {
            // Reads the same table as GetAgency but includes inactive branches.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),



                             };
            var query = new StringBuilder("SELECT BRANCH_ID,BRANCH_DESC FROM TK_BRANCH_SETUP_T WHERE ORG_ID=:ORG_ID");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        #endregion

        #region GetAgency

        public DataTable GetAgency(CommonParamsDataModel model)
        {
            // Returns only branches whose ACTIVE equals '1'.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
                             };
            var query = new StringBuilder("SELECT BRANCH_ID,BRANCH_DESC FROM TK_BRANCH_SETUP_T WHERE ORG_ID=:ORG_ID AND ACTIVE='1'");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        #endregion

        #region GetDocumentTracking

        public DataTable GetDocumentTracking(CommonParamsDataModel model)
        {
            // Returns the org's tracking rows joined to their document header on the full document
            // key, from branch and product through issue count, endorsement and application id.
            // Because the join is inner, a tracking row with no header of the same key is not
            // returned.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId)
                             };
            var tablesToSelectFrom = "ILAS_DOCUMENT_TRACKING_T a ";
            tablesToSelectFrom += "inner join  TK_DOC_HEADER_T d on (d.ORG_ID=a.ORG_ID and d.BRANCH_ID=a.BRANCH_ID and d.PRODUCT_CODE=a.PRODUCT_CODE and d.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE ";
            tablesToSelectFrom += " and d.TAKAFUL_TYPE=a.TAKAFUL_TYPE and d.DOCUMENT_TYPE=a.DOCUMENT_TYPE and d.DOCUMENT_NO=a.DOCUMENT_NO and d.RECORD_TYPE=a.RECORD_TYPE and d.DOCUMENT_YEAR=a.DOCUMENT_YEAR ";
            tablesToSelectFrom += " and d.ISSUE_COUNT=a.ISSUE_COUNT and d.ENDORSEMENT_NO=a.ENDORSEMENT_NO and d.APPLICATION_ID=a.APPLICATION_ID ) ";

            var whereClause = "where a.ORG_ID=:ORG_ID ";

            var columnsToSelect = " a.ISSUE_COUNT,a.TAKAFUL_TYPE,d.GDH_DOC_REFERENCE_NO,d.DOCUMENT_NO ";


            var sql = new StringBuilder("select ").Append(columnsToSelect)
                .Append(" from ").Append(tablesToSelectFrom).Append(" ").Append(whereClause);

            return DB.ExecuteQuery(sql.ToString(), parameters);
        }


        #endregion

        #region GetOrganizationRegion

        /// <summary>
        /// Gives the same result as GetRegionByPartner with a partner set, except that PARTNER_ID
        /// is always bound here.
        /// </summary>
        public DataTable GetRegionList(CommonParamsDataModel model)
        {
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("PARTNER_ID",model.PartnerId),

                             };
            var query = new StringBuilder("SELECT PARTNER_REGION_ID,PARTNER_REGION_NAME FROM AM_PARTNER_REGION_T");
            query.Append(" where  ORG_ID =:ORG_ID and PARTNER_ID=:PARTNER_ID");


            return DB.ExecuteQuery(query.ToString(), parameters);
        }
        #endregion
        #region GetOrganizationGroup

        /// <summary>
        /// Returns the same columns under the same filter as GetPartnerGroup.
        /// </summary>
        public DataTable GetGroupList(CommonParamsDataModel model)
        {
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("PARTNER_ID",model.PartnerId),

                             };
            var query = new StringBuilder("SELECT PARTNER_GROUP_ID,GROUP_NAME FROM AM_PARTNER_GROUP_T");
            query.Append(" where ORG_ID =:ORG_ID and PARTNER_ID=:PARTNER_ID");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }
        #endregion
        #region GetOrganizationArea

        /// <summary>
        /// Returns all areas of a partner across every group and region, with the group and region
        /// ids included in each row.
        /// </summary>
        public DataTable GetAreaList(CommonParamsDataModel model)
        {
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("PARTNER_ID",model.PartnerId),

                             };
            var query = new StringBuilder("SELECT PARTNER_GROUP_ID,PARTNER_REGION_ID,PARTNER_AREA_ID,PARTNER_AREA_NAME FROM AM_PARTNER_AREA_T");
            query.Append(" where ORG_ID =:ORG_ID and PARTNER_ID=:PARTNER_ID");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }
        #endregion
        #region CustomQueryForPartnerBranches

        public DataTable CustomQueryForPartnerBranches(CommonParamsDataModel model)
        {
            // Returns partner branches with their own group and region names. Through
            // AGENCY_BRANCH_ID it also returns the linked branch of the org's own partner row
            // (IS_PARTNER = 0), shown with its RM, group and region as the ORGANIZATION_ columns.
            // BRANCH_DESC comes from GL subledger accounts of type LOC that are active and not
            // auto-tagged, keyed by ORG_BRANCH_ID. All joins are LEFT, so a branch is not dropped
            // when one of these links does not resolve.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("PARTNER_ID",model.PartnerId),
                             };



            var query = new StringBuilder("select p.DEFAULT_TAG,p.ORG_ID,p.ACTIVE, p.PARTNER_ID, p.PARTNER_BRANCH_ID,p.ORG_BRANCH_ID, p.PARTNER_BRANCH_NAME, SL_DESC BRANCH_DESC,p.EXTRA_INFORMATION,p.AGENCY_BRANCH_ID,p.GROUP_ID,p.AREA_ID,p.REGION_ID, p.BRANCH_MANUAL_CODE, p.BANCA_BRANCH_CATEGORY, p.Branch_RM_Name, p.Branch_RM_Code ");
            query.Append(" ,g.GROUP_NAME ,r.PARTNER_REGION_NAME,pb.BRANCH_RM_NAME ORGANIZATION_RM,PARTNER.partner_name,PB.PARTNER_BRANCH_NAME AS ORGANIZATION_BRANCH,pg.GROUP_NAME ORGANIZATION_GROUP ,pr.PARTNER_REGION_NAME ORGANIZATION_REGION  ");
            query.Append(@"   FROM AM_PARTNER_BRANCHES_T p  ");
            // Regions are matched on group as well as region id, so a branch whose region id
            // belongs to a different group gets null region names.
            query.Append(@"  left join AM_PARTNER_GROUP_T g on p.org_id=g.org_id and p.partner_id=g.partner_id and p.group_id=g.partner_group_id
                                LEFT JOIN AM_PARTNER_REGION_T R ON p.ORG_ID=R.ORG_ID AND P.PARTNER_ID=R.PARTNER_ID AND P.REGION_ID=R.PARTNER_REGION_ID AND G.partner_group_id=r.PARtner_group_id
                                left join GL_SUBLEDGER_ACCOUNTS b   on p.ORG_ID = b.ORG_ID AND b.SL_CODE = p.ORG_BRANCH_ID  and b.AUTO_TAG='N' AND b.ACTIVE='Y' AND b.SL_TYPE='LOC' 
                                left join AM_PARTNER_T partner on p.org_id=partner.org_id and partner.IS_PARTNER=0
                                left join AM_PARTNER_BRANCHES_T pb on p.org_id=pb.org_id and partner.PARTNER_ID=pb.PARTNER_ID AND P.AGENCY_BRANCH_ID=PB.PARTNER_BRANCH_ID
                                left join AM_PARTNER_GROUP_T pg on pb.org_id=pg.org_id and pb.partner_id=pg.partner_id and pb.group_id=pg.partner_group_id
                                LEFT JOIN AM_PARTNER_REGION_T pR ON pb.ORG_ID=pR.ORG_ID AND Pb.PARTNER_ID=pR.PARTNER_ID AND Pb.REGION_ID=pR.PARTNER_REGION_ID AND pG.partner_group_id=pr.PARtner_group_id ");
            query.Append(@"  where  p.ORG_ID =:ORG_ID AND p.PARTNER_ID=:PARTNER_ID");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }
        #endregion
        #region CustomQueryForPartnerGroups

        public DataTable CustomQueryForPartnerGroups(CommonParamsDataModel model)
        {
            // Returns the group rows of one partner with all their key columns.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("PARTNER_ID",model.PartnerId),
                             };



            var query = new StringBuilder("select p.ORG_ID, p.PARTNER_ID, p.PARTNER_GROUP_ID, p.GROUP_NAME FROM AM_PARTNER_GROUP_T p");
            query.Append(@"  where  p.ORG_ID =:ORG_ID AND p.PARTNER_ID=:PARTNER_ID");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }
        #endregion
        #region CustomQueryForPartnerRegion

        public DataTable CustomQueryForPartnerRegion(CommonParamsDataModel model)
        {
            // The WHERE uses unqualified column names; they resolve to p, the only table in the
            // query.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("PARTNER_ID",model.PartnerId),
               new OracleParameter("PARTNER_GROUP_ID",model.GroupId),
                             };



            var query = new StringBuilder("select p.ORG_ID, p.PARTNER_ID, p.PARTNER_GROUP_ID, p.PARTNER_REGION_ID, p.PARTNER_REGION_NAME FROM AM_PARTNER_REGION_T p ");
            query.Append(" where ORG_ID=:ORG_ID AND PARTNER_ID=:PARTNER_ID AND PARTNER_GROUP_ID=:PARTNER_GROUP_ID");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }
        #endregion
        #region CustomQueryForPartnerArea

        public DataTable CustomQueryForPartnerArea(CommonParamsDataModel model)
        {
            // Returns area rows of one partner, group and region, with every key column included.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("PARTNER_ID",model.PartnerId),
               new OracleParameter("PARTNER_GROUP_ID",model.GroupId),
               new OracleParameter("PARTNER_REGION_ID",model.RegionId),
                             };



            var query = new StringBuilder("select p.ORG_ID, p.PARTNER_ID, p.PARTNER_GROUP_ID, p.PARTNER_REGION_ID, p.PARTNER_AREA_ID, p.PARTNER_AREA_NAME FROM AM_PARTNER_AREA_T p ");
            query.Append(" where ORG_ID=:ORG_ID AND PARTNER_ID=:PARTNER_ID AND PARTNER_GROUP_ID=:PARTNER_GROUP_ID AND PARTNER_REGION_ID=:PARTNER_REGION_ID");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }
        #endregion

        #region CustomQueryForPartnerChannel

        public DataTable CustomQueryPartnerChannel(CommonParamsDataModel model)
        {
            // Returns channels mapped to a partner, with names from the distribution channel
            // table. The join is inner, so a mapping to an unknown channel id is dropped.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("PARTNER_ID",model.PartnerId),
                             };



            var query = new StringBuilder("select c.ORG_ID, c.PARTNER_ID,  c.CHANNEL_ID, d.CHANNEL_NAME FROM AM_PARTNER_CHANNEL_T c, AM_DISTRIBUTION_CHANNEL_T d ");
            query.Append(" WHERE c.ORG_ID = d.ORG_ID AND c.CHANNEL_ID = d.CHANNEL_ID and c.ORG_ID =:ORG_ID AND c.PARTNER_ID=:PARTNER_ID");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }
        #endregion
        #region GetMonxMonetDetail

        /// <summary>
        /// Reads AM_MONXMONT_FORMAT_DTL_T for one partner, selected by a FORMAT_TYPE and
        /// FORMAT_CATEGORY pair. The four methods on this table differ only in that pair: this one
        /// uses DATA and PRC, GetMonxMontHeader uses HEADER and PRD, GetMonxMontData uses DATA and
        /// PRD, and GetMonxMontHeaderPrc uses HEADER and PRC.
        /// </summary>
        public DataTable GetMontMonxDetail(CommonParamsDataModel model)
        {
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("PARTNER_ID", model.PartnerId)
                             };

            var query = new StringBuilder("select * FROM AM_MONXMONT_FORMAT_DTL_T h ");
            query.Append(" where h.ORG_ID=:ORG_ID and h.PARTNER_ID=:PARTNER_ID and h.FORMAT_TYPE='DATA' and FORMAT_CATEGORY='PRC'");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        #endregion
        #region GetPartner

        /// <summary>
        /// Returns every column of every partner of the org.
        /// </summary>
        public DataTable GetPartner(CommonParamsDataModel model)
        {
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId)

                             };

            var query = new StringBuilder("select * FROM AM_PARTNER_T h ");
            query.Append(" where h.ORG_ID=:ORG_ID");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        #endregion
        #region GetMonxMonetHeader

        /// <summary>
        /// Uses the HEADER and PRD pair on the same table as GetMontMonxDetail.
        /// </summary>
        public DataTable GetMonxMontHeader(CommonParamsDataModel model)
        {
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("PARTNER_ID", model.PartnerId)
                             };

            var query = new StringBuilder("select * FROM AM_MONXMONT_FORMAT_DTL_T h");
            query.Append(" where h.ORG_ID=:ORG_ID and h.PARTNER_ID=:PARTNER_ID and h.FORMAT_TYPE='HEADER' and FORMAT_CATEGORY='PRD'");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        #endregion

        #region GetBankFormatHeader

        /// <summary>
        /// Reads BANK_FORMAT_HD_T with BANK_ID bound from model.BankCode, keeping HEADER rows of
        /// category PRD.
        /// </summary>
        public DataTable GetBankFormatHeader(CommonParamsDataModel model)
        {
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("BANK_ID", model.BankCode)
                             };

            var query = new StringBuilder("select * FROM BANK_FORMAT_HD_T h");
            query.Append(" where h.ORG_ID=:ORG_ID and h.BANK_ID=:BANK_ID and h.FORMAT_TYPE='HEADER' and FORMAT_CATEGORY='PRD'");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        #endregion

        #region GetMonxMonetData

        /// <summary>
        /// Uses the DATA and PRD pair on the same format table.
        /// </summary>
        public DataTable GetMonxMontData(CommonParamsDataModel model)
        {
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("PARTNER_ID", model.PartnerId)
                             };

            var query = new StringBuilder("select * FROM AM_MONXMONT_FORMAT_DTL_T h");
            query.Append(" where h.ORG_ID=:ORG_ID and h.PARTNER_ID=:PARTNER_ID and h.FORMAT_TYPE='DATA' and FORMAT_CATEGORY='PRD'");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        #endregion


        #region GetBankFormatDetail

        /// <summary>
        /// Reads the same table as GetBankFormatHeader with the same category, but keeps
        /// FORMAT_TYPE DATA instead of HEADER.
        /// </summary>
        public DataTable GetBankFormatDetail(CommonParamsDataModel model)
        {
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("BANK_ID", model.BankCode)
                             };

            var query = new StringBuilder("select * FROM BANK_FORMAT_HD_T h");
            query.Append(" where h.ORG_ID=:ORG_ID and h.BANK_ID=:BANK_ID and h.FORMAT_TYPE='DATA' and FORMAT_CATEGORY='PRD'");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        #endregion
        #region GetTransactionCodes

        /// <summary>
        /// Returns a bank's transaction codes with readable dates and transaction types.
        /// </summary>
        public DataTable GetTransactionCodes(CommonParamsDataModel model)
        {
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("BANK_CODE", model.BankCode)
                             };

            var sql = new StringBuilder("select ORG_ID, BANK_CODE,SERIAL_NO,TRANSACTION_CODE,Description,");
            // The dates are returned as DD/MM/YYYY text, so callers receive strings rather than
            // DateTime values, and a null date stays null. TRANSACTIONTYPE spells out P, R and C;
            // any other code, or a null, yields null because the CASE has no ELSE.
            sql.Append(" to_char(EFFECTIVE_START_DATE,'DD/MM/YYYY') EFFECTIVE_START_DATE ,");
            sql.Append("to_char(EFFECTIVE_END_DATE,'DD/MM/YYYY') EFFECTIVE_END_DATE, CASE" +
                       "  WHEN TRANSACTION_TYPE = 'P' THEN 'Payments'" +
                       "  WHEN TRANSACTION_TYPE = 'R' THEN 'Receipts'" +
                       " WHEN TRANSACTION_TYPE = 'C' THEN 'Cashflows'" +
                       " END AS TRANSACTIONTYPE FROM GL_BANK_TRANS_CODES_T ");
            sql.Append(" where ORG_ID=:ORG_ID and BANK_CODE=:BANK_CODE ");
            return DB.ExecuteQuery(sql.ToString(), parameters);




        }
        #endregion
        #region GetChannelPartner

        /// <summary>
        /// Returns partners mapped to a channel. The LEFT JOIN leaves PARTNER_NAME null for a
        /// mapping whose partner row is absent.
        /// </summary>
        public DataTable GetChannelPartner(AgentDTO model)
        {
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("CHANNEL_ID",model.ChannelId),

                             };
            var query = new StringBuilder("SELECT APCT.PARTNER_ID, APT.PARTNER_NAME FROM AM_PARTNER_CHANNEL_T APCT LEFT JOIN");
            query.Append(" AM_PARTNER_T APT ON APCT.ORG_ID = APT.ORG_ID AND APCT.PARTNER_ID = APT.PARTNER_ID ");
            query.Append(" where APCT.ORG_ID =:ORG_ID AND APCT.CHANNEL_ID=:CHANNEL_ID");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        #endregion
        #region GetMonxMonetHeaderPRC

        /// <summary>
        /// Uses the HEADER and PRC pair on AM_MONXMONT_FORMAT_DTL_T.
        /// </summary>
        public DataTable GetMonxMontHeaderPrc(CommonParamsDataModel model)
        {
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("PARTNER_ID", model.PartnerId)
                             };

            var query = new StringBuilder("select * FROM AM_MONXMONT_FORMAT_DTL_T h");
            query.Append(" where h.ORG_ID=:ORG_ID and h.PARTNER_ID=:PARTNER_ID and h.FORMAT_TYPE='HEADER' and FORMAT_CATEGORY='PRC'");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        #endregion

        #region GetAgenstPartners

        /// <summary>
        /// Narrows GetChannelPartner to partners linked to the agent whose username is
        /// model.UserName, bound under the name AGENT_ID.
        /// </summary>
        public DataTable GetChannelAgentPartner(AgentDTO model)
        {
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("CHANNEL_ID",model.ChannelId),
               new OracleParameter("AGENT_ID",model.UserName),
                             };
            var query = new StringBuilder("SELECT APCT.PARTNER_ID, APT.PARTNER_NAME FROM AM_PARTNER_CHANNEL_T APCT LEFT JOIN");
            query.Append(" AM_PARTNER_T APT ON APCT.ORG_ID = APT.ORG_ID AND APCT.PARTNER_ID = APT.PARTNER_ID ");
            query.Append(" where APCT.ORG_ID =:ORG_ID AND APCT.CHANNEL_ID=:CHANNEL_ID and APCT.PARTNER_ID in (select PARTNER_ID from AM_AGENT_PARTNER_T where AGENT_ID in (select AGENT_ID from AM_AGENT_T where username=:AGENT_ID)) ");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }
        #endregion

        #region GetPaymentMode

        public DataTable GetPaymentMode(CommonParamsDataModel model)
        {
            // APPLICATION_ID comes from ProjectGlobalValues.GlobalParameterAppId rather than from
            // the model, and it only scopes the setup header a.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("APPLICATION_ID",ProjectGlobalValues.GlobalParameterAppId),
               new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode)
                             };

            var tablesToSelectFrom = "GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b, GLAS_SUB_PROD_P_MODE_LOAD_T c";

            var columnsToSelect = new StringBuilder("c.ORG_ID, c.PAYMENT_MODE, C.FLAT_AMOUNT,c.LOADING_RATE");
            columnsToSelect.Append(",b.ABBREVIATION,b.DESCRIPTION");


            // Each payment mode loading of the sub product is joined to its PAYMENT MODE setup row
            // through ABBREVIATION = PAYMENT_MODE. This gives its description next to FLAT_AMOUNT
            // and LOADING_RATE; modes with no setup row are dropped.
            var joinConditions = new StringBuilder(" where a.ORG_ID = b.ORG_ID and b.ORG_ID = c.ORG_ID and a.SETUP_ID = b.SETUP_ID ");
            joinConditions.Append(" and b.ABBREVIATION = c.PAYMENT_MODE ");

            joinConditions.Append(" and a.ORG_ID=:ORG_ID  ");
            joinConditions.Append(" and a.SETUP_NAME='PAYMENT MODE'");
            joinConditions.Append(" and a.APPLICATION_ID=:APPLICATION_ID  ");
            joinConditions.Append(" and c.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE");
            joinConditions.Append(" ");

            var sql = new StringBuilder("select ").Append(columnsToSelect)
                .Append(" from ").Append(tablesToSelectFrom).Append(" ").Append(joinConditions);

            return DB.ExecuteQuery(sql.ToString(), parameters);
        }

        #endregion
        #region GetDocHeaderCNIC
        /// <summary>
        /// Returns each distinct CNIC number on the org's document headers. DISTINCT treats nulls
        /// as equal, so a null CNIC appears at most once.
        /// </summary>
        public DataTable GetDocHeaderCNIC(CommonParamsDataModel model)
        {
            StringBuilder sql = new StringBuilder("SELECT DISTINCT(CNIC_NO) AS CNIC_NO " +
                                                    " FROM IL_DOC_HEADER_T " +
                                                    " WHERE ORG_ID = " + model.OrgId.ToString());
            return DB.ExecuteQuery(sql.ToString());
        }
        #endregion
        #region GetClientPhone

        /// <summary>
        /// Returns each distinct mobile number on the org's document contacts, with a null number
        /// appearing at most once.
        /// </summary>
        public DataTable GetDocClientPhone(CommonParamsDataModel model)
        {
            StringBuilder sql = new StringBuilder("SELECT DISTINCT(MOBILE_PHONE)" +
                                                    " FROM IL_DOC_CONTACT_T " +
                                                    " WHERE ORG_ID = " + model.OrgId.ToString());
            return DB.ExecuteQuery(sql.ToString());
        }
        #endregion

        #region get bank and branch

        /// <summary>
        /// Looks up the bank, branch and GL account codes behind one bank account code within the
        /// org.
        /// </summary>
        public DataTable GetBankBranchCode(CommonParamsDataModel model)
        {
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("BANK_ACCOUNT_CODE",model.BankAccountCode)
                             };



            var query = new StringBuilder(@" SELECT BANK_CODE,BRANCH_CODE,ACCOUNT_CODE,BANK_ACCOUNT_CODE FROM GL_BANK_ACCOUNT_T A");
            query.Append(@" WHERE A.ORG_ID =:ORG_ID AND A.BANK_ACCOUNT_CODE=:BANK_ACCOUNT_CODE");
            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        #endregion

        #region GetBankId

        /// <summary>
        /// Resolves a bank abbreviation to its BANK_CODE and BANK_NAME within the org.
        /// </summary>
        public DataTable GetBankId(CommonParamsDataModel model)
        {
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("ABBREVIATION",model.BankAbbreviation)

                             };



            var query = new StringBuilder(@" SELECT BANK_CODE,BANK_NAME FROM GL_BANK_SETUP_T A");
            query.Append(@" WHERE A.ORG_ID =:ORG_ID AND A.ABBREVIATION=:ABBREVIATION");
            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        #endregion

        #region GetDocumentAttachment

        public DataTable GetDocumentAttachment(CommonParamsDataModel model)
        {
            // Sets SetupName to ATTACHMENT TYPE and AppId to the global parameter app id on the
            // caller's model, then delegates to CommonParamsService.GetFromGeneralParameter. The
            // caller's model keeps those two values after the call. The inner braces only form a
            // block and have no effect on scope.
            CommonParamsService commonParamsService = new CommonParamsService();
            {
                model.SetupName = "ATTACHMENT TYPE";
                model.AppId = ProjectGlobalValues.GlobalParameterAppId;

            }
            DataTable dt = commonParamsService.GetFromGeneralParameter(model);
            return dt;

        }

        #endregion


        #region Mapped Attachment Types
        /// <summary>
        /// ilas and glas same function
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetMappedAttachmentTypes(CommonParamsDataModel model)
        {

            // The array is replaced rather than extended when DocType is set. DOC_TYPE therefore
            // enters the filter generated for alias A only in that case, and otherwise every
            // document type is included.
            var parameters = new OracleParameter[]
                             {
                 new OracleParameter("ORG_ID", model.OrgId),
                 new OracleParameter("APPLICATION_ID", model.AppId)
                             };

            if (!string.IsNullOrEmpty(model.DocType))
            {
                parameters = new OracleParameter[]
                             {
                 new OracleParameter("ORG_ID", model.OrgId),
                 new OracleParameter("APPLICATION_ID", model.AppId),
                 new OracleParameter("DOC_TYPE", model.DocType)
                             };
            }

            StringBuilder sql = new StringBuilder("SELECT  ");
            sql.Append(" c.ABBREVIATION ");
            // Mandatory types get (*) after their description, so Passport becomes Passport (*). A
            // null MANDATORY_TAG counts as 'N'.
            sql.Append(" , case when " + DBSyntax.NVL + "(c.MANDATORY_TAG,'N')='Y' then " + DBSyntax.NVL + "(c.DESCRIPTION,'')||' (*)' else c.DESCRIPTION end as DESCRIPTION ");
            sql.Append(" , c.DEFAULT_TAG, c.SHORT_CODE,c.MANDATORY_TAG, " + DBSyntax.NVL + "(a.UNDWT_TAG,'N') UNDWT_TAG ");
            sql.Append("  FROM GEN_PARAM_SETUPHD_T b ");
            sql.Append("  left join GEN_PARAM_SETUP_DTL_T c on b.ORG_ID = c.ORG_ID and b.SETUP_ID = c.SETUP_ID AND b.APPLICATION_ID = c.APPLICATION_ID ");
            sql.Append("  left join GL_DOC_TYPE_ATTACHMENT_MAP_T a on (c.ORG_ID = a.org_id and c.ABBREVIATION = a.ATTACHMENT_CODE) ");
            sql.Append(DB.GetWhereFromParamWithAlias(parameters, "A"));

            // This clause starts with AND, continuing the generated WHERE. A.ACTIVE=1 and the
            // UNDWT_TAG test apply to the map table, keeping only active mappings that are not for
            // underwriting. Because A is tested in the WHERE, setup rows with no map row are
            // dropped despite the LEFT JOIN.
            sql.Append($" AND A.ACTIVE=1 AND b.APPLICATION_ID = {ProjectGlobalValues.GlobalParameterAppId} and b.SETUP_NAME = 'ATTACHMENT TYPE' and " + DBSyntax.NVL + "(a.UNDWT_TAG,'N')='N' ");

            return DB.ExecuteQuery(sql.ToString(), parameters);
        }

        #endregion

        #region GetExcelReport

        /// <summary>
        /// Returns every excel report format header of the org.
        /// </summary>
        public DataTable GetExcelReport(CommonParamsDataModel model)
        {
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId)

                             };

            var query = new StringBuilder("select * FROM REPORTS_EXCEL_FORMATHD_T h ");
            query.Append(" where h.ORG_ID=:ORG_ID");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        #endregion

        #region GetMandatoryFieldsSetup

        /// <summary>
        /// Returns every mandatory-field setup row of the org.
        /// </summary>
        public DataTable GetMandatoryFIeldsSetup(CommonParamsDataModel model)
        {
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId)

                             };

            var query = new StringBuilder("select * FROM SM_MANDATORY_FIELDS_T h ");
            query.Append(" where h.ORG_ID=:ORG_ID");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        #endregion

        #region CustomQueryForExcelChild

        public DataTable CustomQueryForExcelChild(CommonParamsDataModel model)
        {
            // REPORT_ID is bound from model.PartnerId, so callers put the report id in that field.
            // The query returns the report's column renames with their serial numbers and column
            // types.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("REPORT_ID",model.PartnerId),
                             };



            var query = new StringBuilder("select ORG_ID,REPORT_ID,SERIAL_NO,OLD_NAME,NEW_NAME,COLUMN_TYPE ");
            query.Append(@"   FROM REPORTS_EXCEL_FORMATDTL_T   ");
            query.Append(@"  where  ORG_ID =:ORG_ID AND REPORT_ID=:REPORT_ID");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }
        #endregion

        #region GetMinMaxAdhocContribution

        public DataTable GetMinMaxAdhocContribution(CommonParamsDataModel model)
        {
            // Returns the ad hoc contribution limits of one sub product, or no row when the
            // product key matches nothing.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("MAIN_PRODUCT_CODE",model.MainProductCode),
               new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode)
                             };

            var tablesToSelectFrom = "GLAS_SUB_PRODUCT_SETUP_T";

            var columnsToSelect = "MAX_CONTRIBUTION_ADHOC, MIN_CONTRIBUTION_ADHOC";

            var whereClause = DB.GetWhereFromParam(parameters);

            var sql = new StringBuilder("select ").Append(columnsToSelect)
                .Append(" from ").Append(tablesToSelectFrom).Append(" ").Append(whereClause).ToString();
            return DB.ExecuteQuery(sql, parameters);

        }
        #endregion

        #region  get Type of Settlements

        public DataTable GetCompensationType(CommonParamsDataModel model)
        {
            // Returns the compensation types of the org through the same GetWhereFromParam
            // pattern, binding ORG_ID only.
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
                             };

            var tablesToSelectFrom = "AM_COMPENSATION_TYPE_T";

            var columnsToSelect = "COMPENSATION_TYPE_ID, COMPENSATION_TYPE_NAME";

            var whereClause = DB.GetWhereFromParam(parameters);

            var sql = new StringBuilder("select ").Append(columnsToSelect)
                .Append(" from ").Append(tablesToSelectFrom).Append(" ").Append(whereClause).ToString();
            return DB.ExecuteQuery(sql, parameters);
        }
        #endregion

        /// <summary>
        /// Runs the same query as GetMappedAttachmentTypes, except that the final clause does not
        /// filter on UNDWT_TAG, so attachment types flagged for underwriting are included too.
        /// UNDWT_TAG is still selected, so callers can tell the two kinds apart.
        /// </summary>
        public DataTable GetMappedAttachmentTypesForUnderwriting(CommonParamsDataModel model)
        {

            var parameters = new OracleParameter[]
                             {
                 new OracleParameter("ORG_ID", model.OrgId),
                 new OracleParameter("APPLICATION_ID", model.AppId)
                             };

            if (!string.IsNullOrEmpty(model.DocType))
            {
                parameters = new OracleParameter[]
                             {
                 new OracleParameter("ORG_ID", model.OrgId),
                 new OracleParameter("APPLICATION_ID", model.AppId),
                 new OracleParameter("DOC_TYPE", model.DocType)
                             };
            }

            StringBuilder sql = new StringBuilder("SELECT  ");
            sql.Append(" c.ABBREVIATION ");
            sql.Append(" , case when " + DBSyntax.NVL + "(c.MANDATORY_TAG,'N')='Y' then " + DBSyntax.NVL + "(c.DESCRIPTION,'')||' (*)' else c.DESCRIPTION end as DESCRIPTION ");
            sql.Append(" , c.DEFAULT_TAG, c.SHORT_CODE,c.MANDATORY_TAG, " + DBSyntax.NVL + "(a.UNDWT_TAG,'N') UNDWT_TAG ");
            sql.Append("  FROM GEN_PARAM_SETUPHD_T b ");
            sql.Append("  left join GEN_PARAM_SETUP_DTL_T c on b.ORG_ID = c.ORG_ID and b.SETUP_ID = c.SETUP_ID AND b.APPLICATION_ID = c.APPLICATION_ID ");
            sql.Append("  left join GL_DOC_TYPE_ATTACHMENT_MAP_T a on (c.ORG_ID = a.org_id and c.ABBREVIATION = a.ATTACHMENT_CODE) ");
            sql.Append(DB.GetWhereFromParamWithAlias(parameters, "A"));

            sql.Append($" AND A.ACTIVE=1 AND b.APPLICATION_ID = {ProjectGlobalValues.GlobalParameterAppId} and b.SETUP_NAME = 'ATTACHMENT TYPE' ");

            return DB.ExecuteQuery(sql.ToString(), parameters);
        }

        public DataTable GetSavedDocumentTypeAttachmentTypes(CommonParamsDataModel model)
        {

            // Lists the saved attachment mappings of the org and application. The setup header is
            // joined on org alone and then narrowed in the WHERE to the ATTACHMENT TYPE setup of
            // the global app id. Testing c.ABBREVIATION in the WHERE makes both outer joins act as
            // inner joins, so a mapping with no matching detail row is not returned.
            var parameters = new OracleParameter[]
                             {
                 new OracleParameter("ORG_ID", model.OrgId),
                 new OracleParameter("APPLICATION_ID", model.AppId)
                             };

            StringBuilder sql = new StringBuilder("select ");
            // DOCUMENT_TYPE turns 'P' into Policy and 'Q' into Proposal. Any other code gives
            // null, because the CASE has no ELSE.
            sql.Append(" CASE WHEN a.DOC_TYPE = 'P' THEN 'Policy' WHEN a.DOC_TYPE = 'Q' THEN 'Proposal' END AS DOCUMENT_TYPE,a.ORG_ID,a.APPLICATION_ID,a.DOC_TYPE,a.ATTACHMENT_CODE,a.ACTIVE,a.UNDWT_TAG,a.CUSTOMER_ACCESS ");
            sql.Append(" , case when " + DBSyntax.NVL + "(c.MANDATORY_TAG,'N')='Y' then " + DBSyntax.NVL + "(c.DESCRIPTION,'')||' (*)' else c.DESCRIPTION end as DESCRIPTION ");
            sql.Append("  from GL_DOC_TYPE_ATTACHMENT_MAP_T a ");
            sql.Append("  LEFT OUTER JOIN GEN_PARAM_SETUPHD_T b ON (a.ORG_ID = b.ORG_ID) ");
            sql.Append("  left outer join GEN_PARAM_SETUP_DTL_T c on (b.ORG_ID = c.ORG_ID and b.SETUP_ID = c.SETUP_ID AND b.APPLICATION_ID = c.APPLICATION_ID) ");

            sql.Append("  where a.ORG_ID = :ORG_ID and a.APPLICATION_ID = :APPLICATION_ID ");
            sql.Append($" and b.APPLICATION_ID = {ProjectGlobalValues.GlobalParameterAppId} and b.SETUP_NAME = 'ATTACHMENT TYPE' and c.ABBREVIATION = a.ATTACHMENT_CODE ");

            return DB.ExecuteQuery(sql.ToString(), parameters);
        }

        /// <summary>
        /// Returns the CODE and DESCRIPTION of the org's IFRS 17 groups, unordered.
        /// </summary>
        public DataTable GetIFRS17Group(CommonParamsDataModel model)
        {
            StringBuilder sql = new StringBuilder("SELECT CODE,DESCRIPTION" +
                                                    " FROM IL_IFRS17_GROUP_SETUP_T" +
                                                    " WHERE ORG_ID = " + model.OrgId.ToString());
            return DB.ExecuteQuery(sql.ToString());
        }

        /// <summary>
        /// Returns the MASTER_REF_NO of each policy header (DOCUMENT_TYPE 'P') in the org and
        /// branch. There is no DISTINCT, so a reference shared by several headers appears once per
        /// header.
        /// </summary>
        public DataTable GetPolicyNo(CommonParamsDataModel model)
        {
            StringBuilder sql = new StringBuilder("SELECT MASTER_REF_NO" +
                                                    " FROM IL_DOC_HEADER_T" +
                                                    " WHERE ORG_ID = " + model.OrgId.ToString() + " AND BRANCH_ID = " + model.BranchId.ToString() + " AND DOCUMENT_TYPE ='P'");
            return DB.ExecuteQuery(sql.ToString());
        }

        /// <summary>
        /// The method is static, so it needs no instance and runs on the command the caller passes.
        /// The lookup is keyed by RATING_CLASS_CODE alone.
        /// </summary>
        public static string GetRatingClassDesc(string RatingClass, OracleCommand command)
        {
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("RATING_CLASS_CODE",RatingClass)
                             };
            StringBuilder sql = new StringBuilder("select RATING_CLASS_DESC from IL_RATING_CLASS_SETUP_T where RATING_CLASS_CODE=:RATING_CLASS_CODE ");
            DataTable dtRatingClass = DB.ExecuteQuery(sql.ToString(), parameters, command);
            // Returns the first column of the first row, or null when the code matches nothing. A
            // found row whose RATING_CLASS_DESC is null returns an empty string, not null.
            if (dtRatingClass.Rows.Count > 0)
                return dtRatingClass.Rows[0][0].ToString();
            else
                return null;

        }

        #region CustomQueryForPartnerStatusMap

        /// <summary>
        /// The RIGHT OUTER JOIN keeps every status mapping of the partner. A mapping whose
        /// STATUS_CODE has no setup row comes back with null dss.STATUS_CODE and STATUS_DESC.
        /// </summary>
        public DataTable CustomQueryForPartnerStatusMap(CommonParamsDataModel model)
        {
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("PARTNER_ID",model.PartnerId),
                             };
            var query = new StringBuilder(@" SELECT dss.STATUS_CODE,am.STATUS_CODE,am.PARTNER_ID,am.DOC_STATUS_ID,dss.STATUS_DESC FROM IL_DOC_STATUS_SETUP_T dss RIGHT OUTER JOIN AM_PARTNER_DOC_STATUS_MAP_T am ON dss.ORG_ID =am.ORG_ID AND dss.STATUS_CODE =am.STATUS_CODE");
            query.Append(@"  where  am.ORG_ID =:ORG_ID AND am.PARTNER_ID=:PARTNER_ID");
            return DB.ExecuteQuery(query.ToString(), parameters);
        }
        #endregion

        #region CustomQueryForPartnerBankMap

        /// <summary>
        /// Returns the banks mapped to a partner with display columns. DEFAULT_TAG_DISP and
        /// ACTIVE_TAG_DISP read YES only when the flag is 'Y', and NO for anything else, including
        /// null. The LEFT JOIN keeps mappings whose BANK_ID has no bank setup row, with a null
        /// BANK_NAME.
        /// </summary>
        public DataTable CustomQueryForPartnerBankMap(CommonParamsDataModel model)
        {
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("PARTNER_ID",model.PartnerId),
                             };
            var query = new StringBuilder("SELECT a.ORG_ID,a.BANK_ID,b.BANK_NAME,a.PARTNER_ID,a.DEFAULT_TAG,CASE WHEN a.DEFAULT_TAG = 'Y' THEN 'YES' ELSE 'NO' END AS DEFAULT_TAG_DISP,a.ACTIVE_TAG,CASE WHEN a.ACTIVE_TAG = 'Y' THEN 'YES' ELSE 'NO' END AS ACTIVE_TAG_DISP FROM AM_PARTNER_BANK_MAP_T a " +
                    " LEFT OUTER JOIN GL_BANK_SETUP_T  b ON a.ORG_ID = b.ORG_ID AND a.BANK_ID = b.BANK_CODE");
            query.Append(@"  where  a.ORG_ID =:ORG_ID AND a.PARTNER_ID=:PARTNER_ID");
            return DB.ExecuteQuery(query.ToString(), parameters);
        }
        #endregion


        #region CustomQueryForPartnerProductMap

        /// <summary>
        /// Returns the products mapped to a partner, with their general-parameter code and
        /// descriptions, joined on ABBREVIATION = PRODUCT_ID within one fixed setup id. ACTIVE_DISP
        /// is YES only when ACTIVE is 'Y'.
        /// </summary>
        public DataTable CustomQueryForPartnerProductMap(CommonParamsDataModel model)
        {
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("PARTNER_ID",model.PartnerId),
                             };
            var query = new StringBuilder("SELECT a.ORG_ID,a.PRODUCT_ID,b.CODE, b.DESCRIPTION, b.ABBREVIATION,a.PARTNER_ID,a.ACTIVE,CASE WHEN a.ACTIVE = 'Y' THEN 'YES' ELSE 'NO' END AS ACTIVE_DISP FROM AM_PARTNER_PRODUCT_MAP_T a  ");
            query.Append("inner join GEN_PARAM_SETUP_DTL_T b  on (b.ORG_ID=a.ORG_ID and b.ABBREVIATION=a.PRODUCT_ID)");
            query.Append("inner join GEN_PARAM_SETUPHD_T c on (b.ORG_ID=c.ORG_ID and c.SETUP_ID=b.SETUP_ID)");
            query.Append(@"  where  a.ORG_ID =:ORG_ID AND a.PARTNER_ID=:PARTNER_ID AND b.SETUP_ID =193  ");

            return DB.ExecuteQuery(query.ToString(), parameters);
        }
        #endregion
        #region GetMobileHeaderQuery  
        /// <summary>
        /// Returns every modal header of the org with its active tag, heading and type, unordered.
        /// </summary>
        public DataTable CustomQueryForMobileHeader(CommonParamsDataModel model)
        {


            StringBuilder sql = new StringBuilder(" SELECT ORG_ID,CONTAINER_ID,ACTIVE_TAG,MAIN_HEADING,TYPE FROM GLAS_M_APP_MODAL_HD_T");
            sql.Append(" WHERE ORG_ID =").Append(model.OrgId);
            return DB.ExecuteQuery(sql.ToString());
        }
        #endregion  
        #region GetGetMobileDetailQuery  
        /// <summary>
        /// Returns the detail rows of one container. Although the join is RIGHT, the WHERE tests
        /// columns of the header a, so only details whose header matches ORG_ID and CONTAINER_ID
        /// are returned. DISPLAY_ORDER is selected but does not sort the rows.
        /// </summary>
        public DataTable CustomQueryForMobileDetail(CommonParamsDataModel model)
        {
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("CONTAINER_ID",model.ContainerId)
                             };

            StringBuilder sql = new StringBuilder(" SELECT a.ORG_ID,a.CONTAINER_ID,b.RECORD_ID,b.TYPE,b.DESCRIPTION,b.DISPLAY_ORDER FROM GLAS_M_APP_MODAL_HD_T a");
            sql.Append(" RIGHT JOIN GLAS_M_APP_MODAL_DTL_T b on a.ORG_ID = b.ORG_ID AND a.CONTAINER_ID = b.CONTAINER_ID");
            sql.Append(" WHERE a.ORG_ID =:ORG_ID AND a.CONTAINER_ID = :CONTAINER_ID");

            return DB.ExecuteQuery(sql.ToString(), parameters);
        }
        #endregion

        #region GetAllContainerFields
        /// <summary>
        /// Returns the screen fields of the org, each with its sub view's CONTAINER_ID and the
        /// screen description as SCREEN_NAME. The inner joins keep only fields whose sub view and
        /// screen header exist.
        /// </summary>
        public DataTable GetAllContainerFields(CommonParamsDataModel model)
        {
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
                             };

            var query = new StringBuilder(" SELECT SSVFT.FIELD_ID, SSVFT.SUB_VIEW_ID, SSVT.CONTAINER_ID, SCHT.DESCRIPTION AS SCREEN_NAME FROM SM_SCREEN_SUB_VIEW_FIELDS_T SSVFT");
            query.Append("  INNER JOIN SM_SCREEN_SUB_VIEW_T SSVT ON SSVT.ORG_ID = SSVFT.ORG_ID AND SSVT.SCREEN_ID = SSVFT.SCREEN_ID AND SSVT.VIEW_ID = SSVFT.VIEW_ID AND SSVT.SUB_VIEW_ID = SSVFT.SUB_VIEW_ID");
            query.Append("  INNER JOIN SM_SCREEN_HEADER_T SCHT ON SSVFT.ORG_ID = SCHT.ORG_ID AND SSVFT.SCREEN_ID = SCHT.SCREEN_ID");
            query.Append("  LEFT JOIN SM_SCREEN_ROLE_MAP_T SCRMT ON SCHT.ORG_ID = SCRMT.ORG_ID AND SCHT.SCREEN_ID = SCRMT.SCREEN_ID");
            query.Append("  where  SSVFT.ORG_ID =:ORG_ID");
            return DB.ExecuteQuery(query.ToString(), parameters);
        }
        #endregion
        #region GetOrganizationDescriptionData
        /// <summary>
        /// Pairs each organization's description with every row of its effective age chart. There
        /// is no org filter, so the rows of all organizations are returned.
        /// </summary>
        public DataTable GetOrganizationDescriptionData(CommonParamsDataModel model)
        {
            StringBuilder sql = new StringBuilder(" select  TKS.ORG_ID,  TKS.ORG_DESC ORG_DESC, AGE_DIFFERENCE,VALUE");
            sql.Append("  from TK_ORGANIZATION_SETUP_T TKS, TK_EFFECTIVE_AGE_CHART_T TEA ");
            sql.Append("where TKS.ORG_ID = TEA.ORG_ID ");
            return DB.ExecuteQuery(sql.ToString());
        }
        #endregion

        #region GetOrganizationDataforMortalityRate
        /// <summary>
        /// Pairs each organization's description with its reinsurer mortality rates by year and
        /// age, for all organizations.
        /// </summary>
        public DataTable GetOrganizationDataforMortalityRate(CommonParamsDataModel model)
        {
            StringBuilder sql = new StringBuilder("select M_ID, TMR.ORG_ID,TMR.M_YEAR, TMR.M_AGE, M_RATE, ORG_DESC ");
            sql.Append(" from TK_ORGANIZATION_SETUP_T TOS, TK_MORTALITY_RATE_REINSURER_T TMR ");
            sql.Append(" where TMR.ORG_ID = TOS.ORG_ID ");
            return DB.ExecuteQuery(sql.ToString());
        }
        #endregion
        #region GetDocPrintingDetailData
        /// <summary>
        /// Returns the document types mapped to one printing code, with the type description,
        /// person name and designation. The inner join drops mappings whose DOCTYPE_CODE has no
        /// document type row in the same org.
        /// </summary>
        public DataTable GetDocPrintingDetailData(CommonParamsDataModel model)
        {
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("DOC_PRINTING_CODE",model.DOC_PRINTING_CODE),
               new OracleParameter("APPLICATION_ID",model.AppId)
                             };
            StringBuilder sql = new StringBuilder("select d.DESCRIPTION,a.PERSON_NAME,a.DESIGNATION,a.ORG_ID,a.DOC_PRINTING_CODE,a.DOCTYPE_CODE,a.ACTIVE " +
                " from DOC_PRINTING_DOC_MAPPING_T a inner join DOCUMENT_TYPE_SETUP_T d on d.DOCUMENT_TYPE=a.DOCTYPE_CODE AND a.ORG_ID=d.ORG_ID " +
                " where a.ORG_ID=:ORG_ID")
                .Append(" and a.DOC_PRINTING_CODE=:DOC_PRINTING_CODE")
                .Append(" and a.APPLICATION_ID=:APPLICATION_ID ");
            return DB.ExecuteQuery(sql.ToString(), parameters);
        }
        #endregion

        #region GetIndustryGroupDetailData
        /// <summary>
        /// Returns the detail rows of one industry group, with the occupational class resolved
        /// through the OCCUPATIONAL CLASS setup into ABBREVIATION and Class_Description. All joins
        /// are inner, so a detail whose class has no setup row is left out.
        /// </summary>
        public DataTable GetIndustryGroupDetailData(CommonParamsDataModel model)
        {
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("GROUP_CODE",model.GroupCode)
                             };
            StringBuilder sql = new StringBuilder("select a.DETAIL_CODE,a.GROUP_CODE, a.DESCRIPTION,a.OCCUPATIONAL_CLASS,a.ACTIVE,a.ORG_ID,b.ABBREVIATION,b.DESCRIPTION as Class_Description " +
                                                          " from INDUSTRY_DETAIL_T a inner join GEN_PARAM_SETUP_DTL_T b  on (b.ORG_ID=a.ORG_ID and b.ABBREVIATION=a.OCCUPATIONAL_CLASS) inner join GEN_PARAM_SETUPHD_T c on (b.ORG_ID=c.ORG_ID and c.SETUP_ID=b.SETUP_ID) " +
                                                          " INNER JOIN INDUSTRY_GROUP_T I ON (I.GROUP_CODE=a.GROUP_CODE and i.ORG_ID=a.ORG_ID) " +
                                                          " where c.SETUP_NAME='OCCUPATIONAL CLASS' and a.org_id=:ORG_ID")
                                                            .Append(" and I.GROUP_CODE=:GROUP_CODE ");

            return DB.ExecuteQuery(sql.ToString(), parameters);
        }
        #endregion

        #region GetBenefitTypesDetailData
        /// <summary>
        /// AppId is bound twice under two names, BT_APPLICATION_ID for the join and APPLICATION_ID
        /// for the filter, listed in the order the placeholders appear. Because the benefit-type
        /// application test sits inside the ON clause, loss-type mappings with no benefit type are
        /// kept, with a null BENEFIT_TYPE_TITLE.
        /// </summary>
        public DataTable GetBenefitTypesDetailData(CommonParamsDataModel model)
        {
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("BT_APPLICATION_ID",model.AppId),
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("LOSS_TYPE_CODE",model.LossTypeCode),
               new OracleParameter("APPLICATION_ID",model.AppId)
                             };
            var query = "SELECT ltbt.*,bt.BENEFIT_TYPE_TITLE FROM LOSS_TYPE_BENEFIT_TYPE_MAP_T ltbt left outer join BENEFIT_TYPE_T bt on" +
                "(ltbt.ORG_ID = bt.ORG_ID AND ltbt.BENEFIT_NAME = bt.BENEFIT_TYPE_CODE and bt.APPLICATION_ID =:BT_APPLICATION_ID) ";
            query += " WHERE ltbt.ORG_ID =:ORG_ID" +
                " AND ltbt.LOSS_TYPE_CODE = :LOSS_TYPE_CODE and ltbt.APPLICATION_ID=:APPLICATION_ID";

            return DB.ExecuteQuery(query.ToString(), parameters);
        }
        #endregion
        #region GetCountry
        /// <summary>
        /// Returns all countries, unfiltered and unordered. It is the only lookup here that takes
        /// no argument.
        /// </summary>
        public DataTable GetCountry()
        {
            var sql = new StringBuilder("SELECT COUNTRY_CODE,COUNTRY_DESC FROM COUNTRY");
            return DB.ExecuteQuery(sql.ToString());
        }
        #endregion

        #region GetSubProductMapping
        /// <summary>
        /// Returns the sub products mapped to one document printing code. The WHERE filters on the
        /// map b, so despite the LEFT OUTER JOIN only sub products with a mapping row are returned.
        /// </summary>
        public DataTable GetSubProductMapping(CommonParamsDataModel model)
        {
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("APPLICATION_ID",model.AppId),
               new OracleParameter("DOC_PRINTING_CODE",model.DOC_PRINTING_CODE)
                             };
            var sql = new StringBuilder("select a.ORG_ID,a.APPLICATION_ID,a.MAIN_PRODUCT_CODE,a.SUB_PRODUCT_CODE,a.DESCRIPTION,a.SHORT_DESC,a.ACTIVE,b.DOC_PRINTING_CODE,b.Sub_Product_Map_Code,b.ORG_ID,b.APPLICATION_ID,b.MAIN_PRODUCT_CODE,b.SUB_PRODUCT_CODE ");
            sql.Append(" from GLAS_SUB_PRODUCT_SETUP_T a left outer join Doc_Printing_Sub_Product_Map_T b on");
            sql.Append(" a.ORG_ID=b.ORG_ID and a.APPLICATION_ID=b.APPLICATION_ID and a.SUB_PRODUCT_CODE=b.SUB_PRODUCT_CODE ");
            sql.Append(" where b.ORG_ID=:ORG_ID")
                .Append(" and b.APPLICATION_ID=:APPLICATION_ID")
                .Append(" and b.DOC_PRINTING_CODE=:DOC_PRINTING_CODE ");
            return DB.ExecuteQuery(sql.ToString(), parameters);
        }
        #endregion

        #region GetAllSubProdct
        /// <summary>
        /// Labels each sub product as main description - sub description, taking the main
        /// description from the MAIN PRODUCT setup matched on the main code as text. AppId is bound
        /// as C_APPLICATION_ID for the join and as APPLICATION_ID for the filter, in placeholder
        /// order. The WHERE tests b, so sub products whose main code has no setup row are dropped.
        /// </summary>
        public DataTable GetAllSubProdct(CommonParamsDataModel model)
        {
            var parameters = new OracleParameter[]
                             {
               new OracleParameter("C_APPLICATION_ID",model.AppId),
               new OracleParameter("ORG_ID",model.OrgId),
               new OracleParameter("APPLICATION_ID",model.AppId)
                             };
            var sql = new StringBuilder("select a.MAIN_PRODUCT_CODE,a.SUB_PRODUCT_CODE, b.DESCRIPTION||' - '||a.DESCRIPTION as DESCRIPTION ,a.ACTIVE ");
            sql.Append(" from GLAS_SUB_PRODUCT_SETUP_T a  ");
            sql.Append(" left outer join GEN_PARAM_SETUPHD_T c on c.ORG_ID=a.ORG_ID AND c.APPLICATION_ID=:C_APPLICATION_ID")
                .Append(" ").Append(" and c.SETUP_NAME='MAIN PRODUCT' ");
            sql.Append(" left outer join GEN_PARAM_SETUP_DTL_T b on c.ORG_ID= b.ORG_ID and  c.SETUP_ID=b.SETUP_ID AND c.APPLICATION_ID=b.APPLICATION_ID and b.ABBREVIATION= to_char(a.MAIN_PRODUCT_CODE) ");
            sql.Append(" where b.ORG_ID=:ORG_ID")
                .Append(" and b.APPLICATION_ID=:APPLICATION_ID");
            return DB.ExecuteQuery(sql.ToString(), parameters);
        }
        #endregion
    }
}
