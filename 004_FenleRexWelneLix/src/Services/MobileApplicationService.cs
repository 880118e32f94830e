/*
 * Serves read-only lookups for a mobile application: index rates, covers for an age, mandatory
 * fields, categories and their products, alert modals, payment-mode loadings and general parameter
 * lists. Each method binds its inputs as Oracle parameters, runs its query through DB.ExecuteQuery
 * without a caller's command, and returns the DataTable unchanged. GetAlertModal is the exception:
 * it runs two queries, folds their rows into an AlertModel and discards any exception. Nothing
 * here writes to the database.
 */
using Newtonsoft.Json;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.MobileApplication;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace FenleRex.WelneLix.Services
{
    public class MobileApplicationService
    {
        /// <summary>
        /// GetFaceValueRate runs the same query against IL_SUB_PRODUCT_SAT_INDEX_T. A product with
        /// no index rows yields an empty table.
        /// </summary>
        public DataTable GetContributionRate(int OrgId,int MainProductCode,int SubProductCode)
        {
            Oracle.ManagedDataAccess.Client.OracleParameter[] paramters = {
                                                    new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", OrgId),
                                                    new Oracle.ManagedDataAccess.Client.OracleParameter("MAIN_PRODUCT_CODE", MainProductCode),
                                                    new Oracle.ManagedDataAccess.Client.OracleParameter("SUB_PRODUCT_CODE",SubProductCode) };
            StringBuilder builder = new StringBuilder( "select INDEX_RATE,INDEX_RATE_DESC from IL_SUB_PRODUCT_CONTR_INDEX_T ");
            builder.Append(" where ORG_ID = :ORG_ID and MAIN_PRODUCT_CODE = :MAIN_PRODUCT_CODE and SUB_PRODUCT_CODE = :SUB_PRODUCT_CODE ");
            DataTable dt = DB.ExecuteQuery(builder.ToString(), paramters);
            return dt;
        }

        /// <summary>
        /// Returns the covers whose age band contains the age, with both bounds inclusive. Example:
        /// with age_from 18 and age_to 60, ages 18 through 60 match. MainProductCode is not part of
        /// this filter.
        /// </summary>
        public DataTable GetCoverMultiple(int OrgId, int SubProductCode,int age)
        {
            Oracle.ManagedDataAccess.Client.OracleParameter[] paramters = {
                new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", OrgId),
                new Oracle.ManagedDataAccess.Client.OracleParameter("SUB_PRODUCT_CODE",SubProductCode),
                new Oracle.ManagedDataAccess.Client.OracleParameter("AGE",age)
            };
            StringBuilder builder = new StringBuilder("select COVER_CODE FROM TK_SUB_PRODUCT_COVER_T ");
            builder.Append(" WHERE ORG_ID =:ORG_ID  AND SUB_PRODUCT_CODE = :SUB_PRODUCT_CODE");
            // to_number sorts numerically, so cover 10 follows 9 rather than 1. This needs every
            // matching COVER_CODE to be numeric text; otherwise Oracle raises an error.
            builder.Append(" AND :AGE >= age_from AND :AGE <= age_to ORDER BY to_number(COVER_CODE)");
            DataTable dt = DB.ExecuteQuery(builder.ToString(), paramters);
            return dt;
        }

        public DataTable GetFaceValueRate(int OrgId, int MainProductCode, int SubProductCode)
        {
            Oracle.ManagedDataAccess.Client.OracleParameter[] paramters = {
                                                    new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", OrgId),
                                                    new Oracle.ManagedDataAccess.Client.OracleParameter("MAIN_PRODUCT_CODE", MainProductCode),
                                                    new Oracle.ManagedDataAccess.Client.OracleParameter("SUB_PRODUCT_CODE",SubProductCode) };
            StringBuilder builder = new StringBuilder("select INDEX_RATE,INDEX_RATE_DESC from IL_SUB_PRODUCT_SAT_INDEX_T ");
            builder.Append(" where ORG_ID = :ORG_ID and MAIN_PRODUCT_CODE = :MAIN_PRODUCT_CODE and SUB_PRODUCT_CODE = :SUB_PRODUCT_CODE ");
            DataTable dt = DB.ExecuteQuery(builder.ToString(), paramters);
            return dt;
        }

        /// <summary>
        /// Returns every column of SM_MANDATORY_FIELDS_T for the org and container, so the result's
        /// columns follow the table.
        /// </summary>
        public DataTable GetFormDetails(CommonParamsDataModel model)
        {
            Oracle.ManagedDataAccess.Client.OracleParameter[] paramters = {
                                                new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", model.OrgId),
                                                new Oracle.ManagedDataAccess.Client.OracleParameter("CONTAINER_ID",model.ContainerId)};
            StringBuilder builder = new StringBuilder("Select * FROM SM_MANDATORY_FIELDS_T h ");
            builder.Append(" WHERE h.ORG_ID=:ORG_ID AND h.CONTAINER_ID=:CONTAINER_ID");
            DataTable dt = DB.ExecuteQuery(builder.ToString(), paramters);
            return dt;
        }

        public DataTable GetOrgCategories(int OrgId)
        {
            Oracle.ManagedDataAccess.Client.OracleParameter[] paramters = {
                                                    new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", OrgId) };
            // No active flag is checked, so every category of the org is returned, with FILE_PATH
            // as stored.
            StringBuilder builder = new StringBuilder("Select CATEGORY_CODE,CATEGORY_DESC,FILE_PATH FROM GLAS_M_APP_CATEGORY_SETUP_T h ");
            builder.Append(" WHERE h.ORG_ID=:ORG_ID");
            DataTable dt = DB.ExecuteQuery(builder.ToString(), paramters);
            return dt;
        }

        public DataTable GetProductByCategories(int OrgId, string CategoriesId)
        {
            Oracle.ManagedDataAccess.Client.OracleParameter[] paramters = {
                                                    new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", OrgId),
                                                    new Oracle.ManagedDataAccess.Client.OracleParameter("CATEGORY_ID", CategoriesId) };
             // Starts from the category map, so each product mapped to the category gives a row.
             // The left join keeps mapped products with no GLAS_SUB_PRODUCT_SETUP_T row, with null
             // code and description. The CATEGORY_ID parameter is matched against B.CATEGORY_CODE.
             var query = new StringBuilder("SELECT GSPST.SUB_PRODUCT_CODE,GSPST.DESCRIPTION,B.ORG_ID FROM IL_PRODUCT_CATEGORIES_MAP_T B");
            query.Append(" LEFT OUTER JOIN GLAS_M_APP_CATEGORY_SETUP_T A ON A.ORG_ID = B.ORG_ID AND A.CATEGORY_CODE = B.CATEGORY_CODE");
            query.Append(" LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T GSPST ON B.ORG_ID = GSPST.ORG_ID AND B.MAIN_PRODUCT_CODE = GSPST.MAIN_PRODUCT_CODE");
            query.Append(" AND B.SUB_PRODUCT_CODE = GSPST.SUB_PRODUCT_CODE WHERE B.ORG_ID=:ORG_ID AND B.CATEGORY_CODE=:CATEGORY_ID");
            DataTable dt = DB.ExecuteQuery(query.ToString(), paramters);
            return dt;
        }

        /// <summary>
        /// Always returns a model. With no active header, the header fields keep their defaults. If
        /// either query throws, the exception is caught and discarded, and the model holds whatever
        /// was filled before the failure.
        /// </summary>
        public AlertModel GetAlertModal(int OrgId, string ContainerId)
        {
            AlertModel model = new AlertModel();
            try
            {
                var parameters = new Oracle.ManagedDataAccess.Client.OracleParameter[] {
                                                    new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", OrgId),
                                                    new Oracle.ManagedDataAccess.Client.OracleParameter("CONTAINER_ID", ContainerId)
                            };

                var query = new StringBuilder(@"SELECT CONTAINER_ID,MAIN_HEADING,TYPE FROM GLAS_M_APP_MODAL_HD_T WHERE ACTIVE_TAG='Y' AND ORG_ID=")
             .Append(":ORG_ID").Append(" AND CONTAINER_ID=")
             .Append(":CONTAINER_ID");
                DataTable dtData = DB.ExecuteQuery(query.ToString(), parameters);
                // Each header row overwrites the same three fields, so when several active rows
                // match, the last one returned wins.
                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    DataRow drRow = dtData.Rows[i];
                    model.ContainerId = drRow["CONTAINER_ID"].ToString();
                    model.MainHeading = drRow["MAIN_HEADING"].ToString();
                    model.Type = drRow["TYPE"].ToString();
                }

                 parameters = new Oracle.ManagedDataAccess.Client.OracleParameter[] {
                                                    new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", OrgId),
                                                    new Oracle.ManagedDataAccess.Client.OracleParameter("CONTAINER_ID", ContainerId)
                            };

                // Detail rows are not filtered on ACTIVE_TAG and have no ORDER BY, so they arrive
                // in database order. DisplayOrder is kept as text.
                query = new StringBuilder(@"SELECT TYPE,DESCRIPTION,DISPLAY_ORDER FROM GLAS_M_APP_MODAL_DTL_T WHERE ORG_ID=")
             .Append(":ORG_ID").Append(" AND CONTAINER_ID=")
             .Append(":CONTAINER_ID");
                DataTable dtData2 = DB.ExecuteQuery(query.ToString(), parameters);
                for (int i = 0; i < dtData2.Rows.Count; i++)
                {
                    AlertDetailModel dtlModel = new AlertDetailModel();
                    DataRow drRow = dtData2.Rows[i];
                    dtlModel.Type = drRow["TYPE"].ToString();
                    dtlModel.Description = drRow["DESCRIPTION"].ToString();
                    dtlModel.DisplayOrder = drRow["DISPLAY_ORDER"].ToString();
                    model.Detail.Add(dtlModel);
                }
            }
            catch(Exception ex)
            {

            }
            
                return model;
        }

        /// <summary>
        /// Returns one row per payment mode that has a loading row for the sub-product, by matching
        /// the detail ABBREVIATION to PAYMENT_MODE. The header is fixed to the setup named PAYMENT
        /// MODE. Header and detail join on ORG_ID and SETUP_ID but not APPLICATION_ID, and no
        /// ACTIVE flag is checked.
        /// </summary>
        public DataTable GetPaymentMode(int OrgId, int AppId, int SubProductCode)
        {
            Oracle.ManagedDataAccess.Client.OracleParameter[] paramters = {
                                                    new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", OrgId),
                                                     new Oracle.ManagedDataAccess.Client.OracleParameter("APPLICATION_ID", AppId),
                                                    new Oracle.ManagedDataAccess.Client.OracleParameter("SUB_PRODUCT_CODE",SubProductCode) };

            StringBuilder builder = new StringBuilder("select c.ORG_ID,c.PAYMENT_MODE,C.FLAT_AMOUNT,c.LOADING_RATE,b.ABBREVIATION,b.DESCRIPTION");
            builder.Append(" FROM GEN_PARAM_SETUPHD_T a ,  GEN_PARAM_SETUP_DTL_T b , GLAS_SUB_PROD_P_MODE_LOAD_T c");
            builder.Append(" where a.ORG_ID = b.ORG_ID and b.ORG_ID = c.ORG_ID and a.SETUP_ID = b.SETUP_ID ");
            builder.Append(" and b.ABBREVIATION = c.PAYMENT_MODE ");
            builder.Append(" and a.ORG_ID=:ORG_ID  ");
            builder.Append(" and a.SETUP_NAME='PAYMENT MODE'");
            builder.Append(" and a.APPLICATION_ID=:APPLICATION_ID  ");
            builder.Append(" and c.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE");
            DataTable dt = DB.ExecuteQuery(builder.ToString(), paramters);
            return dt;
        }

        /// <summary>
        /// Returns the active entries of one named setup, ordered by DISPLAY_ORDER. nvl treats a
        /// null ACTIVE as N, so both the header and the detail must be marked Y.
        /// </summary>
        public DataTable GetFromGeneralParameter(int OrgId, int AppId, string SetupName)
        {
            Oracle.ManagedDataAccess.Client.OracleParameter[] paramters = {
                                                    new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", OrgId),
                                                     new Oracle.ManagedDataAccess.Client.OracleParameter("APPLICATION_ID", AppId),
                                                    new Oracle.ManagedDataAccess.Client.OracleParameter("SETUP_NAME",SetupName) };

            // Mandatory entries get a suffix: a description Monthly with MANDATORY_TAG Y comes
            // back as Monthly (*). A null tag counts as N and leaves the description unchanged.
            StringBuilder builder = new StringBuilder("SELECT b.ABBREVIATION, CASE WHEN nvl(b.MANDATORY_TAG, 'N')= 'Y' THEN nvl(b.DESCRIPTION, '')|| ' (*)' ");
            builder.Append("	ELSE b.DESCRIPTION END AS DESCRIPTION, DEFAULT_TAG, SHORT_CODE, b.MANDATORY_TAG");
            builder.Append(" FROM GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b");
            builder.Append(" WHERE a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID AND a.SETUP_ID = b.SETUP_ID");
            builder.Append(" AND a.ORG_ID =:ORG_ID AND a.APPLICATION_ID =:APPLICATION_ID AND a.SETUP_NAME =:SETUP_NAME");
            builder.Append(" AND nvl(b.ACTIVE, 'N') = 'Y' AND nvl(a.ACTIVE, 'N')= 'Y' ");
            builder.Append(" ORDER BY b.DISPLAY_ORDER");
            DataTable dt = DB.ExecuteQuery(builder.ToString(), paramters);
            return dt;
        }
    }
}
