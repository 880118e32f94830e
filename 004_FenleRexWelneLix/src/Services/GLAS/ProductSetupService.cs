/*
 * Reads sub-product setup values from Oracle tables and copies one sub-product's setup rows onto
 * another. The GetProductInfo overloads all end in the integer version, which builds its filter
 * with GetProductParams, maps the first matching setup row into a ProductSetupDataModel and then
 * adds a rounding type from a second table. CloneProduct runs as one TransactionHandler body: it
 * looks up the target's main product code, builds four key sets with GetCloneProductModel, and
 * then, for the chosen copy type, deletes the target's rows and copies the source's rows table by
 * table, all on the same command. GetPaymentModeInfo reads one payment mode's limits. Round
 * applies the rounding type that GetProductInfo loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using System.Transactions;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Models.CyveNo;

namespace FenleRex.WelneLix.Services.GLAS
{
    /// <summary>
    /// Has no fields. The lookups and Round are static, but CloneProduct and GetCloneProductModel
    /// are instance members, so cloning needs an instance.
    /// </summary>
    public class ProductSetupService
    {
        /// <summary>
        /// Passes the ILAS header's org and product codes through unchanged. The command defaults
        /// to null, as it does in the integer overload.
        /// </summary>
        public static ProductSetupDataModel GetProductInfo(DocumentHeaderModelILAS model, OracleCommand command = null)
        {
            return GetProductInfo(model.OrgId, model.MainProductCode, model.SubProductCode, command);
        }
        /// <summary>
        /// Does the same as the ILAS overload, for an illustration header.
        /// </summary>
        public static ProductSetupDataModel GetProductInfo(IllustrationHeaderDataModel model, OracleCommand command = null)
        {
            return GetProductInfo(model.OrgId, model.MainProductCode, model.SubProductCode, command);
        }
        /// <summary>
        /// Unlike the other two overloads, this one has no default for the command. It runs the
        /// header's codes through Convert.ToInt32, so a value that can't be converted throws before
        /// any query runs.
        /// </summary>
        public static ProductSetupDataModel GetProductInfo(DocumentHeaderModel model, OracleCommand command)
        {
            return GetProductInfo(model.OrgId, Convert.ToInt32(model.MainProductCode), Convert.ToInt32(model.SubProductCode), command);
        }
        /// <summary>
        /// The same array goes to both the where-clause builder and the query. The names and the
        /// order chosen here therefore set both the filter and the bound values.
        /// </summary>
        public static OracleParameter[] GetProductParams(
            int OrgId,
            int MainProductCode,
            int SubProductCode
        )
        {

            // Builds the org-plus-sub-product filter first, so it stands when no main product code
            // is given.
            OracleParameter[] productParams = new OracleParameter[]
            {
                new OracleParameter("ORG_ID",OrgId),
                new OracleParameter("SUB_PRODUCT_CODE",SubProductCode)                
            };
            // A main code of 0 means "any main product". For example, (1, 0, 15) filters on
            // ORG_ID=1 and SUB_PRODUCT_CODE=15 only, while (1, 3, 15) also adds
            // MAIN_PRODUCT_CODE=3. Any non-zero code, negative ones included, adds the filter.
            if (MainProductCode != 0)
            {
                productParams = new OracleParameter[]
                {
                    new OracleParameter("ORG_ID",OrgId),
                    new OracleParameter("MAIN_PRODUCT_CODE",MainProductCode),
                    new OracleParameter("SUB_PRODUCT_CODE",SubProductCode)                    
                };
            }
            return productParams;

        }
        /// <summary>
        /// Loads one sub-product's setup row and its rounding rule. Throws CustomException "Product
        /// Not Found" when no setup row matches, so callers never get an empty model back. Only the
        /// first matching row is used.
        /// </summary>
        public static ProductSetupDataModel GetProductInfo(
            int OrgId,
            int MainProductCode,
            int SubProductCode,
            OracleCommand command = null

            )
        {           



            // One filter array serves the main setup query. The rounding query below gets a
            // freshly built array with the same values.
            OracleParameter[] productParams = GetProductParams(OrgId, MainProductCode, SubProductCode);

            // DESCRIPTION joins the main product's lookup text, " - " and the sub-product's own
            // description. Oracle treats a null operand of || as empty, so a missing lookup gives
            // " - " followed by the sub-product description rather than null.
            StringBuilder strQry = new StringBuilder("select ");
            strQry
               .Append(" gen_paramdtl.DESCRIPTION ||' - '||b.DESCRIPTION as DESCRIPTION,COST_CENTER_CODE, ")
               .Append(DBSyntax.NVL).Append("(MAX_PARTIAL_SURRENDER,0) MAX_PARTIAL_SURRENDER, ")
               .Append(DBSyntax.NVL).Append("(MIN_RESIDUAL_VALUE,0) MIN_RESIDUAL_VALUE ");
            // NVL stands in for a null with 0 or a default flag, so the mapping below never reads
            // DBNull for these columns.
            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(TOPUP_ALLOCATION,0) TOPUP_ALLOCATION ");
            // AGE_BASIS is left unwrapped and can come back null. CALCULATION_AGE_TYPE falls back
            // to 'A', so its DBNull check further down always passes.
            strQry.Append(" ,AGE_BASIS,").Append(DBSyntax.NVL).Append("(CALCULATION_AGE_TYPE ,'A') CALCULATION_AGE_TYPE ");
            // TREATY_DETAIL_CODE is also left unwrapped and can be null. It is checked before
            // conversion further down.
            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(OFFER_SPREAD_RATE,0) OFFER_SPREAD_RATE, TREATY_DETAIL_CODE, ").Append(DBSyntax.NVL).Append("(ANF_MONTHS_AFTER_COMM,0) ANF_MONTHS_AFTER_COMM ");
            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(NON_PAYMENT_STATUS,0) NON_PAYMENT_STATUS ");
            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(ANF_VALID_MONTHS,0) ANF_VALID_MONTHS ");
            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(LAPSE_REINSTATE_YEARS,0) LAPSE_REINSTATE_YEARS ");
            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(LAPSE_CHARGES_MONTHS,0) LAPSE_CHARGES_MONTHS ");
            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(MAX_MATURITY_AGE,0) MAX_MATURITY_AGE ");
            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(MIN_CONTRIBUTION,0) MIN_CONTRIBUTION ");
            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(MAX_CONTRIBUTION_ADHOC,0) MAX_CONTRIBUTION_ADHOC ");
            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(MIN_CONTRIBUTION_ADHOC,0) MIN_CONTRIBUTION_ADHOC ");
            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(SURRENDER_PROCESSING_FEE,0) SURRENDER_PROCESSING_FEE ");
            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(DUPLICATE_PMD_CHARGES,0) DUPLICATE_PMD_CHARGES ");
            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(BUNDLE_AT_ISSUE,0) BUNDLE_AT_ISSUE ");
            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(DUPLICATE_BUNDLE,0) DUPLICATE_BUNDLE ");
            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(DISCOUNTING_FACTOR,0) DISCOUNTING_FACTOR ");
            // The character flags from here on default to 'N' when unset, so callers comparing
            // with "Y" see a definite no.
            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(PAY_TERM,'N') PAY_TERM ");
            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(ALLOW_REVERSE_CALC,'N') ALLOW_REVERSE_CALC ");
            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(AUTO_CALCULATION_TAG,'N') AUTO_CALCULATION_TAG ");
            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(AUTO_UNDERWRITING_TAG,'N') AUTO_UNDERWRITING_TAG ");

            // ACTIVE and the columns after it are qualified with b because the joined parameter
            // tables could otherwise make a bare name ambiguous.
            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(b.ACTIVE,'N') ACTIVE ");
            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(b.ILLUSTRATION_DETAILS_BASES,'N') ILLUSTRATION_DETAILS_BASES ");

            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(b.INPUT_BASIS,'N') INPUT_BASIS ");
            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(b.CONTRIBUTION_TYPE_IL,0) CONTRIBUTION_TYPE_IL ");

            // An unset TABARRU_CALC_TYPE is reported as 'SAR' rather than 'N' like the other
            // flags.
            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(b.TABARRU_CALC_TYPE,'SAR') TABARRU_CALC_TYPE ");

            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(b.BID_OFFER_PRICE_SAME,'N') BID_OFFER_PRICE_SAME ");

            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(b.NEED_ANALYSIS_REQD,'N') NEED_ANALYSIS_REQD ");


            // These numeric columns default to 0 like the ones above. CONT_MARGIN among them is
            // later read as an integer, and the other three as doubles.
            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(b.LAST_AGE_INDEX, 0) LAST_AGE_INDEX ");
            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(b.CONT_MARGIN, 0) CONT_MARGIN ");
            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(b.EXPECTED_CLAIM, 0) EXPECTED_CLAIM ");
            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(b.INVESTMENT_INCOME, 0) INVESTMENT_INCOME ");
            strQry.Append(" ,").Append(DBSyntax.NVL).Append("(b.WAQALA_FEE, 0) WAQALA_FEE ");


            // MAIN_PRODUCT_CODE is read from the stored row, so a caller who passed 0 still gets
            // the product's real main code in the model.
            strQry.Append(" ,b.MAIN_PRODUCT_CODE,b.PRODUCT_TYPE_IL ");
            strQry.Append(" from GLAS_SUB_PRODUCT_SETUP_T b ");
            // Left joins keep the setup row when no lookup entry exists. The header join only
            // matches the 'MAIN PRODUCT' setup for the same org and application.
            strQry.Append(" left outer join GEN_PARAM_SETUPHD_T gen_paramhd on gen_paramhd.ORG_ID=b.ORG_ID AND gen_paramhd.APPLICATION_ID=b.APPLICATION_ID and gen_paramhd.SETUP_NAME='MAIN PRODUCT' ");
            // The detail row is found by comparing ABBREVIATION with the main code turned to text
            // through to_char. For example, main code 4 matches ABBREVIATION '4'.
            strQry.Append(" left outer join GEN_PARAM_SETUP_DTL_T gen_paramdtl on gen_paramhd.ORG_ID= gen_paramdtl.ORG_ID and  gen_paramhd.SETUP_ID=gen_paramdtl.SETUP_ID AND gen_paramhd.APPLICATION_ID=gen_paramdtl.APPLICATION_ID and gen_paramdtl.ABBREVIATION= to_char(b.MAIN_PRODUCT_CODE) ");

            // The where clause is qualified with alias b because ORG_ID also exists in both joined
            // tables. Unqualified, the filter would be ambiguous.
            strQry.Append(DB.GetWhereFromParamWithAlias(productParams,"b"));

            ProductSetupDataModel dataModel = new ProductSetupDataModel();
            DataTable dataTable = DB.ExecuteQuery(strQry.ToString(), productParams,command);
            // An empty result skips all mapping and reaches the throw in the else branch.
            if (dataTable.Rows.Count > 0)
            {
                // The query has no ORDER BY, so when the filter or the lookup join yields several
                // rows, the database decides which one comes first.
                DataRow row = dataTable.Rows[0];

                dataModel.MAIN_PRODUCT_CODE = row["MAIN_PRODUCT_CODE"].ToString().ToInt32();
                dataModel.MAX_PARTIAL_SURRENDER = row["MAX_PARTIAL_SURRENDER"].ToString().ToDouble();
                dataModel.MIN_RESIDUAL_VALUE = row["MIN_RESIDUAL_VALUE"].ToString().ToDouble();
                dataModel.TOPUP_ALLOCATION = row["TOPUP_ALLOCATION"].ToString().ToDouble();
                dataModel.OFFER_SPREAD_RATE = row["OFFER_SPREAD_RATE"].ToString().ToDouble();
                dataModel.DESCRIPTION = row["DESCRIPTION"].ToString();
                dataModel.PAY_TERM = row["PAY_TERM"].ToString();
                dataModel.ALLOW_REVERSE_CALC = row["ALLOW_REVERSE_CALC"].ToString();
                dataModel.AUTO_CALCULATION_TAG = row["AUTO_CALCULATION_TAG"].ToString();
                dataModel.AUTO_UNDERWRITING_TAG = row["AUTO_UNDERWRITING_TAG"].ToString();
                dataModel.ACTIVE = row["ACTIVE"].ToString();
                dataModel.ILLUSTRATION_DETAILS_BASES = row["ILLUSTRATION_DETAILS_BASES"].ToString();

                dataModel.TABARRU_CALC_TYPE = row["TABARRU_CALC_TYPE"].ToString();
                dataModel.BID_OFFER_PRICE_SAME = row["BID_OFFER_PRICE_SAME"].ToString();
                dataModel.ANF_MONTHS_AFTER_COMM = row["ANF_MONTHS_AFTER_COMM"].ToString().ToInt32();
                dataModel.NON_PAYMENT_STATUS = row["NON_PAYMENT_STATUS"].ToString().ToInt32();
                dataModel.ANF_VALID_MONTHS = row["ANF_VALID_MONTHS"].ToString().ToInt32();
                dataModel.LAPSE_REINSTATE_YEARS = row["LAPSE_REINSTATE_YEARS"].ToString().ToInt32();
                dataModel.LAPSE_CHARGES_MONTHS = row["LAPSE_CHARGES_MONTHS"].ToString().ToInt32();
                dataModel.MAX_MATURITY_AGE = row["MAX_MATURITY_AGE"].ToString().ToInt32();
                dataModel.MIN_CONTRIBUTION = row["MIN_CONTRIBUTION"].ToString().ToInt32();
                dataModel.MIN_CONTRIBUTION_ADHOC = row["MIN_CONTRIBUTION_ADHOC"].ToString().ToInt32();
                dataModel.MAX_CONTRIBUTION_ADHOC = row["MAX_CONTRIBUTION_ADHOC"].ToString().ToInt32();
                dataModel.SURRENDER_PROCESSING_FEE = row["SURRENDER_PROCESSING_FEE"].ToString().ToInt32();
                dataModel.DUPLICATE_PMD_CHARGES = row["DUPLICATE_PMD_CHARGES"].ToString().ToInt32();
                dataModel.DUPLICATE_BUNDLE = row["DUPLICATE_BUNDLE"].ToString().ToInt32();
                dataModel.BUNDLE_AT_ISSUE = row["BUNDLE_AT_ISSUE"].ToString().ToInt32();

                dataModel.DISCOUNTING_FACTOR = row["DISCOUNTING_FACTOR"].ToString().ToDouble();

                dataModel.PRODUCT_TYPE_IL = row["PRODUCT_TYPE_IL"].ToString().ToInt32();
                dataModel.INPUT_BASIS = row["INPUT_BASIS"].ToString();
                dataModel.CONTRIBUTION_TYPE_IL = row["CONTRIBUTION_TYPE_IL"].ToString().ToInt32();

                dataModel.NEED_ANALYSIS_REQD = row["NEED_ANALYSIS_REQD"].ToString();
                dataModel.LAST_AGE_INDEX = row["LAST_AGE_INDEX"].ToString().ToInt32();

                dataModel.CONT_MARGIN = row["CONT_MARGIN"].ToString().ToInt32();
                dataModel.EXPECTED_CLAIM = row["EXPECTED_CLAIM"].ToString().ToDouble();
                dataModel.INVESTMENT_INCOME = row["INVESTMENT_INCOME"].ToString().ToDouble();
                dataModel.WAQALA_FEE = row["WAQALA_FEE"].ToString().ToDouble();

                // These four columns were not wrapped in NVL. On a null, the checks leave the
                // model's own defaults in place instead of storing an empty string.
                if (row["COST_CENTER_CODE"] != DBNull.Value)
                    dataModel.COST_CENTER_CODE = row["COST_CENTER_CODE"].ToString();

                if (row["AGE_BASIS"] != DBNull.Value)
                    dataModel.AGE_BASIS = row["AGE_BASIS"].ToString();
                if (row["CALCULATION_AGE_TYPE"] != DBNull.Value)
                    dataModel.CALCULATION_AGE_TYPE = row["CALCULATION_AGE_TYPE"].ToString();
                // Convert.ToInt32 on the text throws if the stored value isn't a whole number. For
                // example, "12.5" fails.
                if (row["TREATY_DETAIL_CODE"] != DBNull.Value )
                    dataModel.TREATY_DETAIL_CODE = Convert.ToInt32(row["TREATY_DETAIL_CODE"].ToString());

                // Builds new parameter objects with the same filter values for the second query
                // instead of reusing the array already bound to the first.
                productParams = GetProductParams(OrgId, MainProductCode, SubProductCode);
                // Reads the rounding rule from the other-configuration table with the same filter.
                // An unset rule is returned as 'R'.
                strQry = new StringBuilder("select ");
                strQry
                   .Append(" ").Append(DBSyntax.NVL).Append("(b.TERM_CONT_ROUNDING_TYPE,'R') TERM_CONT_ROUNDING_TYPE ")                   
                   ;              
                strQry.Append(" from GLAS_SUB_PROD_OTHER_CONF_T b ");
                strQry.Append(DB.GetWhereFromParamWithAlias(productParams, "b"));
                
                dataTable = DB.ExecuteQuery(strQry.ToString(), productParams, command);
                // If no other-configuration row exists, TERM_CONT_ROUNDING_TYPE keeps the model's
                // default. Round then takes its non-'C' path.
                if (dataTable.Rows.Count > 0)
                {
                    DataRow otherProdRow = dataTable.Rows[0];
                    dataModel.TERM_CONT_ROUNDING_TYPE = otherProdRow["TERM_CONT_ROUNDING_TYPE"].ToString();                    
                }


            }
            else
                throw new CustomException("Product Not Found");
            // Only reached after a setup row was found, since the empty case throws above.
            return dataModel;
        }
      
        /// <summary>
        /// Turns a clone entity name into the source filter, target filter, key columns, quoted key
        /// values and ignored columns for one family of tables. An unrecognised name returns the
        /// empty model created first.
        /// </summary>
        private CloneProductDataModel GetCloneProductModel(
             string CloneEntity, CommonParamsDataModel model
            )
        {
            CloneProductDataModel cloneProductModel = new CloneProductDataModel();
            // The header source filter includes APPLICATION_ID, but the target filter has only
            // org, main and sub codes. The key values always use the target codes.
            if (CloneEntity == "header")
            {
                OracleParameter[] oldProductParam = new OracleParameter[]
                {
                    new OracleParameter("ORG_ID",model.OrgId),
                    new OracleParameter("MAIN_PRODUCT_CODE",model.MainProductCode),
                    new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCodeFrom),
                    new OracleParameter("APPLICATION_ID",model.AppId)
                                        
                };
                OracleParameter[] newProductParam = new OracleParameter[]
                {
                    new OracleParameter("ORG_ID",model.OrgId),
                    new OracleParameter("MAIN_PRODUCT_CODE",model.MainProductCodeTo),
                    new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCodeTo)
                                        
                };


                // For example, OrgId 1, MainProductCodeTo 4, SubProductCodeTo 22 and AppId 7 give
                // PKCols "ORG_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,APPLICATION_ID" and PKVals
                // "'1','4','22','7'".
                string[] pKeyCols = new string[] { 
                                                   "ORG_ID","MAIN_PRODUCT_CODE","SUB_PRODUCT_CODE","APPLICATION_ID"
                                                 };
                string[] pkeyVals = new string[] {
                                                    model.OrgId + "", model.MainProductCodeTo + "", model.SubProductCodeTo + "", model.AppId + ""
                                                 };

                string pKeyColsStrComma = string.Join(",", pKeyCols);
                // Quotes every key value, numbers included, by joining with "','" and wrapping the
                // result in single quotes. For example, 1 and 22 become '1','22'.
                string pkeyValsStrComma = "'" + string.Join("','", pkeyVals) + "'";
                List<string> ignoredCols = new List<string>();
                // Puts every key column into IgnoredCols along with CREATED_BY, CREATION_DATE and
                // SUB_PRODUCT_ID, so the ignored list always covers PKCols.
                foreach (string item in pKeyCols)
                {
                    ignoredCols.Add(item);
                }
                ignoredCols.Add("CREATED_BY");
                ignoredCols.Add("CREATION_DATE");                
                ignoredCols.Add("SUB_PRODUCT_ID");
                cloneProductModel = new CloneProductDataModel()
                {
                    OldProductParam = oldProductParam,
                    NewProductParam = newProductParam,
                    IgnoredCols = ignoredCols,
                    PKCols = pKeyColsStrComma,
                    PKVals = pkeyValsStrComma

                };
            }
            else if (CloneEntity == "product_childs_other")
            {
                OracleParameter[] oldProductParam = new OracleParameter[]
                {
                    new OracleParameter("ORG_ID",model.OrgId),
                    new OracleParameter("MAIN_PRODUCT_CODE",model.MainProductCode),
                    new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCodeFrom)                    
                                        
                };
                OracleParameter[] newProductParam = new OracleParameter[]
                {
                    new OracleParameter("ORG_ID",model.OrgId),
                    new OracleParameter("MAIN_PRODUCT_CODE",model.MainProductCodeTo),
                    new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCodeTo)
                                        
                };


                string[] pKeyCols = new string[] { 
                                                   "ORG_ID","MAIN_PRODUCT_CODE","SUB_PRODUCT_CODE"
                                                 };
                string[] pkeyVals = new string[] {
                                                    model.OrgId + "", model.MainProductCodeTo + "" ,model.SubProductCodeTo + ""
                                                 };

                string pKeyColsStrComma = string.Join(",", pKeyCols);
                string pkeyValsStrComma = "'" + string.Join("','", pkeyVals) + "'";
                List<string> ignoredCols = new List<string>();
                foreach (string item in pKeyCols)
                {
                    ignoredCols.Add(item);
                }
                ignoredCols.Add("CREATED_BY");
                ignoredCols.Add("CREATION_DATE");                
                ignoredCols.Add("SUB_PRODUCT_ID");
                cloneProductModel = new CloneProductDataModel()
                {
                    OldProductParam = oldProductParam,
                    NewProductParam = newProductParam,
                    IgnoredCols = ignoredCols,
                    PKCols = pKeyColsStrComma,
                    PKVals = pkeyValsStrComma

                };
            }
            else if (CloneEntity == "cond_and_ex")
            {
                OracleParameter[] oldProductParam = new OracleParameter[]
                {
                    new OracleParameter("ORG_ID",model.OrgId),                    
                    new OracleParameter("SUB_PRODUCT_ID",model.SubProductCodeFrom)
                                        
                };
                OracleParameter[] newProductParam = new OracleParameter[]
                {
                    new OracleParameter("ORG_ID",model.OrgId),                    
                    new OracleParameter("SUB_PRODUCT_ID",model.SubProductCodeTo)
                                        
                };


                string[] pKeyCols = new string[] { 
                                                   "ORG_ID", "SUB_PRODUCT_ID"
                                                 };
                string[] pkeyVals = new string[] {
                                                    model.OrgId + "", model.SubProductCodeTo + ""
                                                 };

                string pKeyColsStrComma = string.Join(",", pKeyCols);
                string pkeyValsStrComma = "'" + string.Join("','", pkeyVals) + "'";
                List<string> ignoredCols = new List<string>();
                foreach (string item in pKeyCols)
                {
                    ignoredCols.Add(item);
                }
                ignoredCols.Add("CREATED_BY");
                ignoredCols.Add("CREATION_DATE");
                ignoredCols.Add("SUB_PRODUCT_ID");
                cloneProductModel = new CloneProductDataModel()
                {
                    OldProductParam = oldProductParam,
                    NewProductParam = newProductParam,
                    IgnoredCols = ignoredCols,
                    PKCols = pKeyColsStrComma,
                    PKVals = pkeyValsStrComma

                };
            }
            else if (CloneEntity == "without_main_product")
            {
                OracleParameter[] oldProductParam = new OracleParameter[]
                {
                    new OracleParameter("ORG_ID",model.OrgId),                    
                    new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCodeFrom)
                                        
                };
                OracleParameter[] newProductParam = new OracleParameter[]
                {
                    new OracleParameter("ORG_ID",model.OrgId),                    
                    new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCodeTo)
                                        
                };


                string[] pKeyCols = new string[] { 
                                                   "ORG_ID", "SUB_PRODUCT_CODE"
                                                 };
                string[] pkeyVals = new string[] {
                                                    model.OrgId + "", model.SubProductCodeTo + ""
                                                 };

                string pKeyColsStrComma = string.Join(",", pKeyCols);
                string pkeyValsStrComma = "'" + string.Join("','", pkeyVals) + "'";
                List<string> ignoredCols = new List<string>();
                foreach (string item in pKeyCols)
                {
                    ignoredCols.Add(item);
                }
                ignoredCols.Add("CREATED_BY");
                ignoredCols.Add("CREATION_DATE");
                ignoredCols.Add("SUB_PRODUCT_ID");
                cloneProductModel = new CloneProductDataModel()
                {
                    OldProductParam = oldProductParam,
                    NewProductParam = newProductParam,
                    IgnoredCols = ignoredCols,
                    PKCols = pKeyColsStrComma,
                    PKVals = pkeyValsStrComma

                };
            }
            


            return cloneProductModel;
        }
        /// <summary>
        /// Everything inside the body shares the command that TransactionHandler passes in. The
        /// target lookup, all deletes and all copies therefore run through one transaction body.
        /// </summary>
        public void CloneProduct(CommonParamsDataModel model,string CopyType)
        {
            TransactionHandler transactionHandler = new TransactionHandler();

            TransactionHandler.TransactionBody trnBody = new TransactionHandler.TransactionBody((command) =>
            {

                // Finds the target sub-product's setup row for this application. The target must
                // already exist there.
                OracleParameter[] oldProductParam = new OracleParameter[]
                {
                    new OracleParameter("ORG_ID",model.OrgId),                                       
                    new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCodeTo),
                    new OracleParameter("APPLICATION_ID",model.AppId)
                                        
                };
                StringBuilder strQry =new StringBuilder("select MAIN_PRODUCT_CODE from GLAS_SUB_PRODUCT_SETUP_T ");
                strQry.Append(DB.GetWhereFromParam(oldProductParam));
                // Overwrites the caller's MainProductCodeTo with the stored one. If no row
                // matches, Rows[0] throws IndexOutOfRangeException before any delete.
                model.MainProductCodeTo = Convert.ToInt32(DB.ExecuteQuery(strQry.ToString(),oldProductParam,command).Rows[0][0].ToString());

                // Must come after the lookup above, because each key set copies MainProductCodeTo
                // into its target filter and key values.
                CloneProductDataModel destHeaderModel = GetCloneProductModel("header", model);
                CloneProductDataModel destProdChildOtherModel = GetCloneProductModel("product_childs_other", model);
                CloneProductDataModel destProdCondPlusEx = GetCloneProductModel("cond_and_ex", model);
                CloneProductDataModel destProdWithoutMainProduct = GetCloneProductModel("without_main_product", model);
                // A CopyType matching none of the branches throws CustomException "Not a Valid
                // Clone Type". This happens after the lookup and key sets, but before any delete
                // or copy.
                if (CopyType == "all")
                {
                    // SortedDictionary enumerates keys in ascending order. Here each detail table
                    // is numbered before its header, for example TK_COMM_SLAB_DTL_T at 13 before
                    // TK_COMMISSION_SLAB_T at 14. Deletes therefore clear details first, and the
                    // reversed copy loop writes headers first.
                    SortedDictionary<int, string> tableNames = new SortedDictionary<int, string>();
                    tableNames.Add(1, "ILAS_SUB_PROD_COMM_SLABS_T");
                    tableNames.Add(2, "IL_SUB_PROD_REQ_DTL_MAP_T");
                    tableNames.Add(3, "IL_SUB_PROD_REQ_MAP_T");
                    tableNames.Add(4, "GLAS_SUB_PROD_QUESTIONS_T");
                    tableNames.Add(5, "GLAS_SUB_PROD_UNDWT_CHECKS_T");
                    tableNames.Add(6, "ILAS_SUB_PROD_COMM_SETUP_T");
                    tableNames.Add(7, "IL_SUB_PRODUCT_SAT_INDEX_T");
                    tableNames.Add(8, "IL_SUB_PRODUCT_CONTR_INDEX_T");
                    tableNames.Add(9, "ILAS_SUB_PROD_RATES_SETUP_T");
                    tableNames.Add(10, "IL_SUB_PRODUCT_CTRY_LOADING_T");
                    tableNames.Add(11, "IL_SUB_PRODUCT_RTC_LOADING_T");
                    tableNames.Add(12, "IL_SUB_PRODUCT_OCL_LOADING_T");
                    tableNames.Add(13, "TK_COMM_SLAB_DTL_T");
                    tableNames.Add(14, "TK_COMMISSION_SLAB_T");
                    tableNames.Add(15, "GLAS_SUB_PROD_EXP_MARGIN_DTL_T");
                    tableNames.Add(16, "GLAS_SUB_PROD_EXP_MARGIN_HD_T");
                    tableNames.Add(17, "GLAS_SUB_PROD_REFUND_PRM_DTL_T");
                    tableNames.Add(18, "GLAS_SUB_PROD_REFUND_PREM_HD_T");
                    tableNames.Add(19, "GLAS_SUB_PRODUCT_RATE_T");
                    tableNames.Add(20, "GLAS_SUB_PRODUCT_FUND_T");
                    tableNames.Add(21, "TK_SUB_PRODUCT_CONDITION_MAP_T");
                    tableNames.Add(22, "GLAS_SUB_PROD_MORT_RT_T");
                    tableNames.Add(23, "GLAS_SUB_PROD_BNF_SA_T");
                    tableNames.Add(24, "TK_SUB_PRODUCT_COVER_T");
                    tableNames.Add(25, "TK_SUB_PRODUCT_EXCLUSION_MAP_T");
                    tableNames.Add(26, "GLAS_SUB_PROD_P_MODE_LOAD_T");
                    tableNames.Add(27, "GLAS_SUB_PRODUCT_CHARGES_T");
                    tableNames.Add(28, "GLAS_SUB_PROD_BENEFIT_RATES_T");
                    tableNames.Add(29, "GLAS_SUB_PROD_BEN_RIDER_MAP_T");
                    tableNames.Add(30, "GLAS_SUB_PROD_BENEFIT_MAP_T");
                    tableNames.Add(31, "GLAS_SUB_PROD_OTHER_CONF_T");
                    tableNames.Add(32, "IL_RATING_TABLE_DETAIL_T");
                    tableNames.Add(33, "IL_RATING_TABLE_BANDS_T");
                    tableNames.Add(34, "IL_RATING_TABLE_HD_T");
                    tableNames.Add(35, "IL_CUSTOM_FORMS_FIELDS_T");
                    tableNames.Add(36, "IL_CUSTOM_FORMS_SETUP_T");
                    tableNames.Add(37, "IL_PRODUCT_CATEGORIES_MAP_T");


                    // Picks the key set by table. The exclusion and condition maps match on
                    // SUB_PRODUCT_ID, the cover and payment-mode tables on org and sub code, and
                    // every other table on org, main and sub codes.
                    foreach (int key in tableNames.Keys)
                    {
                        string tableName = tableNames[key];

                        if (tableName == "TK_SUB_PRODUCT_EXCLUSION_MAP_T" || tableName == "TK_SUB_PRODUCT_CONDITION_MAP_T")
                            DB.DeleteRecord(tableName, destProdCondPlusEx.NewProductParam, command);
                        else if (tableName == "TK_SUB_PRODUCT_COVER_T" || tableName == "GLAS_SUB_PROD_P_MODE_LOAD_T")
                            DB.DeleteRecord(tableName, destProdWithoutMainProduct.NewProductParam, command);
                        else
                            DB.DeleteRecord(tableName, destProdChildOtherModel.NewProductParam, command);
                    }

                    // The header setup row is deleted only after all 37 child tables are cleared.
                    // It is copied back before any child table is copied.
                    DB.DeleteRecord("GLAS_SUB_PRODUCT_SETUP_T", destHeaderModel.NewProductParam, command);
                    DocHeaderUtilityILAS.CopyRecordGeneral("GLAS_SUB_PRODUCT_SETUP_T", destHeaderModel.PKCols, destHeaderModel.PKVals, destHeaderModel.OldProductParam, destHeaderModel.IgnoredCols, command);
                    // Marks the new header. For example, a source described as "Term Plan" gives a
                    // target "Term Plan (Clone)", and cloning from a clone adds the suffix again.
                    strQry = new StringBuilder("update GLAS_SUB_PRODUCT_SETUP_T set DESCRIPTION = DESCRIPTION||' (Clone)' ")
                      .Append(DB.GetWhereFromParam(destHeaderModel.NewProductParam));
                    DB.ExecuteDML(strQry.ToString(), destHeaderModel.NewProductParam, command);


                    // Reverse here is LINQ's Enumerable.Reverse over the sorted pairs. It copies
                    // from 37 down to 1, so each header table is written before the details listed
                    // ahead of it.
                    foreach (KeyValuePair<int, string> kv in tableNames.Reverse())
                    {
                        string tableName = kv.Value;
                        if (tableName == "TK_SUB_PRODUCT_EXCLUSION_MAP_T" || tableName == "TK_SUB_PRODUCT_CONDITION_MAP_T")
                            DocHeaderUtilityILAS.CopyRecordGeneral(tableName, destProdCondPlusEx.PKCols, destProdCondPlusEx.PKVals, destProdCondPlusEx.OldProductParam, destProdCondPlusEx.IgnoredCols, command);
                        else if (tableName == "TK_SUB_PRODUCT_COVER_T" || tableName == "GLAS_SUB_PROD_P_MODE_LOAD_T")
                            DocHeaderUtilityILAS.CopyRecordGeneral(tableName, destProdWithoutMainProduct.PKCols, destProdWithoutMainProduct.PKVals, destProdWithoutMainProduct.OldProductParam, destProdWithoutMainProduct.IgnoredCols, command);
                        else
                            DocHeaderUtilityILAS.CopyRecordGeneral(tableName, destProdChildOtherModel.PKCols, destProdChildOtherModel.PKVals, destProdChildOtherModel.OldProductParam, destProdChildOtherModel.IgnoredCols, command);
                    }

                }
                else if (CopyType == "TabBenefitMapping")
                {
                    // Deletes the four dependent tables before the benefit map. It then copies the
                    // map first and the dependents after it, the same ordering as the full clone.
                    DB.DeleteRecord("GLAS_SUB_PROD_BENEFIT_RATES_T", destProdChildOtherModel.NewProductParam, command);
                    DB.DeleteRecord("GLAS_SUB_PROD_BNF_SA_T", destProdChildOtherModel.NewProductParam, command);
                    DB.DeleteRecord("GLAS_SUB_PROD_MORT_RT_T", destProdChildOtherModel.NewProductParam, command);
                    DB.DeleteRecord("ILAS_SUB_PROD_RATES_SETUP_T", destProdChildOtherModel.NewProductParam, command);
                    DB.DeleteRecord("GLAS_SUB_PROD_BENEFIT_MAP_T", destProdChildOtherModel.NewProductParam, command);

                    DocHeaderUtilityILAS.CopyRecordGeneral("GLAS_SUB_PROD_BENEFIT_MAP_T", destProdChildOtherModel.PKCols, destProdChildOtherModel.PKVals, destProdChildOtherModel.OldProductParam, destProdChildOtherModel.IgnoredCols, command);
                    DocHeaderUtilityILAS.CopyRecordGeneral("GLAS_SUB_PROD_BENEFIT_RATES_T", destProdChildOtherModel.PKCols, destProdChildOtherModel.PKVals, destProdChildOtherModel.OldProductParam, destProdChildOtherModel.IgnoredCols, command);
                    DocHeaderUtilityILAS.CopyRecordGeneral("GLAS_SUB_PROD_BNF_SA_T", destProdChildOtherModel.PKCols, destProdChildOtherModel.PKVals, destProdChildOtherModel.OldProductParam, destProdChildOtherModel.IgnoredCols, command);
                    DocHeaderUtilityILAS.CopyRecordGeneral("GLAS_SUB_PROD_MORT_RT_T", destProdChildOtherModel.PKCols, destProdChildOtherModel.PKVals, destProdChildOtherModel.OldProductParam, destProdChildOtherModel.IgnoredCols, command);
                    DocHeaderUtilityILAS.CopyRecordGeneral("ILAS_SUB_PROD_RATES_SETUP_T", destProdChildOtherModel.PKCols, destProdChildOtherModel.PKVals, destProdChildOtherModel.OldProductParam, destProdChildOtherModel.IgnoredCols, command);


                }
                else if (CopyType == "TabExclusionMapping")
                {
                    string tableName = "TK_SUB_PRODUCT_EXCLUSION_MAP_T";
                    DB.DeleteRecord(tableName, destProdCondPlusEx.NewProductParam, command);
                    // Passes null instead of the key set's IgnoredCols. The condition, charges,
                    // payment mode and cover tabs below do the same.
                    DocHeaderUtilityILAS.CopyRecordGeneral(tableName, destProdCondPlusEx.PKCols, destProdCondPlusEx.PKVals, destProdCondPlusEx.OldProductParam, null, command);

                }
                else if (CopyType == "TabConditionMapping")
                {
                    string tableName = "TK_SUB_PRODUCT_CONDITION_MAP_T";
                    DB.DeleteRecord(tableName, destProdCondPlusEx.NewProductParam, command);
                    DocHeaderUtilityILAS.CopyRecordGeneral(tableName, destProdCondPlusEx.PKCols, destProdCondPlusEx.PKVals, destProdCondPlusEx.OldProductParam, null, command);

                }
                else if (CopyType == "TabChargesMapping")
                {
                    // This tab keys the charges table on org and sub code only. The full clone
                    // keys the same table on org, main and sub codes.
                    string tableName = "GLAS_SUB_PRODUCT_CHARGES_T";
                    DB.DeleteRecord(tableName, destProdWithoutMainProduct.NewProductParam, command);
                    DocHeaderUtilityILAS.CopyRecordGeneral(tableName, destProdWithoutMainProduct.PKCols, destProdWithoutMainProduct.PKVals, destProdWithoutMainProduct.OldProductParam, null, command);

                }
                else if (CopyType == "TabPaymentMode")
                {
                    string tableName = "GLAS_SUB_PROD_P_MODE_LOAD_T";
                    DB.DeleteRecord(tableName, destProdWithoutMainProduct.NewProductParam, command);
                    DocHeaderUtilityILAS.CopyRecordGeneral(tableName, destProdWithoutMainProduct.PKCols, destProdWithoutMainProduct.PKVals, destProdWithoutMainProduct.OldProductParam, null, command);

                }
                else if (CopyType == "TabCover")
                {
                    string tableName = "TK_SUB_PRODUCT_COVER_T";
                    DB.DeleteRecord(tableName, destProdWithoutMainProduct.NewProductParam, command);
                    DocHeaderUtilityILAS.CopyRecordGeneral(tableName, destProdWithoutMainProduct.PKCols, destProdWithoutMainProduct.PKVals, destProdWithoutMainProduct.OldProductParam, null, command);

                }
                else if (CopyType == "TabFundMapping")
                {
                    string tableName = "GLAS_SUB_PRODUCT_FUND_T";
                    DB.DeleteRecord(tableName, destProdChildOtherModel.NewProductParam, command);
                    DocHeaderUtilityILAS.CopyRecordGeneral(tableName, destProdChildOtherModel.PKCols, destProdChildOtherModel.PKVals, destProdChildOtherModel.OldProductParam, destProdChildOtherModel.IgnoredCols, command);

                }
                else if (CopyType == "TabSAPercent")
                {
                    // A single-table tab copy. Each of these deletes the target's rows and then
                    // copies the source's rows with the org, main and sub code key set.
                    string tableName = "GLAS_SUB_PROD_BNF_SA_T";
                    DB.DeleteRecord(tableName, destProdChildOtherModel.NewProductParam, command);
                    DocHeaderUtilityILAS.CopyRecordGeneral(tableName, destProdChildOtherModel.PKCols, destProdChildOtherModel.PKVals, destProdChildOtherModel.OldProductParam, destProdChildOtherModel.IgnoredCols, command);

                               }
                else if (CopyType == "TabBenefitMortalityRates")
                {
                    string tableName = "GLAS_SUB_PROD_MORT_RT_T";
                    DB.DeleteRecord(tableName, destProdChildOtherModel.NewProductParam, command);
                    DocHeaderUtilityILAS.CopyRecordGeneral(tableName, destProdChildOtherModel.PKCols, destProdChildOtherModel.PKVals, destProdChildOtherModel.OldProductParam, destProdChildOtherModel.IgnoredCols, command);

                }
                else if (CopyType == "TabOccupationalClassLoading")
                {
                    string tableName = "IL_SUB_PRODUCT_OCL_LOADING_T";
                    DB.DeleteRecord(tableName, destProdChildOtherModel.NewProductParam, command);
                    DocHeaderUtilityILAS.CopyRecordGeneral(tableName, destProdChildOtherModel.PKCols, destProdChildOtherModel.PKVals, destProdChildOtherModel.OldProductParam, destProdChildOtherModel.IgnoredCols, command);

                }
                else if (CopyType == "TabRatingCLasswiseloading")
                {
                    string tableName = "IL_SUB_PRODUCT_RTC_LOADING_T";
                    DB.DeleteRecord(tableName, destProdChildOtherModel.NewProductParam, command);
                    DocHeaderUtilityILAS.CopyRecordGeneral(tableName, destProdChildOtherModel.PKCols, destProdChildOtherModel.PKVals, destProdChildOtherModel.OldProductParam, destProdChildOtherModel.IgnoredCols, command);

                }
                else if (CopyType == "TabCountryWiseLoading")
                {
                    string tableName = "IL_SUB_PRODUCT_CTRY_LOADING_T";
                    DB.DeleteRecord(tableName, destProdChildOtherModel.NewProductParam, command);
                    DocHeaderUtilityILAS.CopyRecordGeneral(tableName, destProdChildOtherModel.PKCols, destProdChildOtherModel.PKVals, destProdChildOtherModel.OldProductParam, destProdChildOtherModel.IgnoredCols, command);

                }
                else if (CopyType == "TabProductwiseRates")
                {
                    string tableName = "ILAS_SUB_PROD_RATES_SETUP_T";
                    DB.DeleteRecord(tableName, destProdChildOtherModel.NewProductParam, command);
                    DocHeaderUtilityILAS.CopyRecordGeneral(tableName, destProdChildOtherModel.PKCols, destProdChildOtherModel.PKVals, destProdChildOtherModel.OldProductParam, destProdChildOtherModel.IgnoredCols, command);

                }
                else if (CopyType == "TabContributionRate")
                {
                    string tableName = "IL_SUB_PRODUCT_CONTR_INDEX_T";
                    DB.DeleteRecord(tableName, destProdChildOtherModel.NewProductParam, command);
                    DocHeaderUtilityILAS.CopyRecordGeneral(tableName, destProdChildOtherModel.PKCols, destProdChildOtherModel.PKVals, destProdChildOtherModel.OldProductParam, destProdChildOtherModel.IgnoredCols, command);

                }
                else if (CopyType == "TabSumAssuredRate")
                {
                    string tableName = "IL_SUB_PRODUCT_SAT_INDEX_T";
                    DB.DeleteRecord(tableName, destProdChildOtherModel.NewProductParam, command);
                    DocHeaderUtilityILAS.CopyRecordGeneral(tableName, destProdChildOtherModel.PKCols, destProdChildOtherModel.PKVals, destProdChildOtherModel.OldProductParam, destProdChildOtherModel.IgnoredCols, command);

                }
                else if (CopyType == "TabUnderWritingChecks")
                {
                    string tableName = "GLAS_SUB_PROD_UNDWT_CHECKS_T";
                    DB.DeleteRecord(tableName, destProdChildOtherModel.NewProductParam, command);
                    DocHeaderUtilityILAS.CopyRecordGeneral(tableName, destProdChildOtherModel.PKCols, destProdChildOtherModel.PKVals, destProdChildOtherModel.OldProductParam, destProdChildOtherModel.IgnoredCols, command);

                }
                else if (CopyType == "TabQuestionsMapping")
                {
                    string tableName = "GLAS_SUB_PROD_QUESTIONS_T";
                    DB.DeleteRecord(tableName, destProdChildOtherModel.NewProductParam, command);
                    DocHeaderUtilityILAS.CopyRecordGeneral(tableName, destProdChildOtherModel.PKCols, destProdChildOtherModel.PKVals, destProdChildOtherModel.OldProductParam, destProdChildOtherModel.IgnoredCols, command);

                }
                else if (CopyType == "TabRequirementSetup")
                {
                    // Deletes the detail map before the map and copies the map before the detail,
                    // in the same order as entries 2 and 3 of the full clone.
                    DB.DeleteRecord("IL_SUB_PROD_REQ_DTL_MAP_T", destProdChildOtherModel.NewProductParam, command);
                    DB.DeleteRecord("IL_SUB_PROD_REQ_MAP_T", destProdChildOtherModel.NewProductParam, command);
                    DocHeaderUtilityILAS.CopyRecordGeneral("IL_SUB_PROD_REQ_MAP_T", destProdChildOtherModel.PKCols, destProdChildOtherModel.PKVals, destProdChildOtherModel.OldProductParam,null, command);
                    DocHeaderUtilityILAS.CopyRecordGeneral("IL_SUB_PROD_REQ_DTL_MAP_T", destProdChildOtherModel.PKCols, destProdChildOtherModel.PKVals, destProdChildOtherModel.OldProductParam, null, command);

                }
              
                else throw new CustomException("Not a Valid Clone Type");

            });

            // Runs the body built above. Exceptions thrown inside it, such as a missing target or
            // an invalid copy type, are raised during this call.
            transactionHandler.ExecuteTransaction(trnBody);
            return;
        }
        /// <summary>
        /// Reads one payment mode's contribution limits and loading rate. Unlike GetProductInfo,
        /// finding no row returns a model holding only its defaults instead of throwing.
        /// </summary>
        public static ProductSetupPaymentModeDataModel GetPaymentModeInfo(int OrgId, int MainProductCode, int SubProductCode, string PaymentMode, OracleCommand command = null)
        {

            // Filters on org, sub-product code and payment mode. The same array supplies both the
            // where clause and the bound values.
            OracleParameter[] productParams = new OracleParameter[]
            {
                new OracleParameter("ORG_ID",OrgId),
                new OracleParameter("SUB_PRODUCT_CODE",SubProductCode),
                 new OracleParameter("PAYMENT_MODE",PaymentMode)
            };

            ProductSetupPaymentModeDataModel dataModel = new ProductSetupPaymentModeDataModel();

            StringBuilder strQry = new StringBuilder("select MAX_CONTRIBUTION,MIN_CONTRIBUTION,LOADING_RATE from  GLAS_SUB_PROD_P_MODE_LOAD_T ");
            strQry.Append(DB.GetWhereFromParam(productParams));
            DataTable dataTable = DB.ExecuteQuery(strQry.ToString(), productParams, command);
            if (dataTable.Rows.Count > 0)
            {
                // Only the first row is used. The query has no ORDER BY.
                DataRow row = dataTable.Rows[0];

                dataModel.MAX_CONTRIBUTION = row["MAX_CONTRIBUTION"].ToString().ToDouble();
                dataModel.MIN_CONTRIBUTION = row["MIN_CONTRIBUTION"].ToString().ToDouble();
                dataModel.LOADING_RATE = row["LOADING_RATE"].ToString().ToDouble();

            }
            return dataModel;
        }

        /// <summary>
        /// Rounds a contribution to a whole number using the product's rule. 'C' always rounds up,
        /// so 12.01 becomes 13. Every other value, including 'R' and an unset value, goes to
        /// RoundingExtensions.Round with 0 decimals.
        /// </summary>
        public static double Round(ProductSetupDataModel model, double val)
        {
        
            // The comparison is exact and case-sensitive, so "c" rounds normally. Ceiling rounds
            // toward positive infinity, so -12.7 becomes -12, not -13.
            if (model.TERM_CONT_ROUNDING_TYPE == "C")
                return Math.Ceiling(val);
            else
                return RoundingExtensions.Round(val, 0);
        }
    }
}
