/*
 * Bulk-loads rows from an uploaded DataTable into Oracle setup tables for sub products, benefit
 * mappings, benefit rates, mortality rates and two kinds of loading table. Each public method
 * follows the same path: it splits ExtraUploadValues into positional context codes, sometimes
 * deletes the existing rows for that context, may ask DocHeaderUtilityILAS.GetMaxCode for a
 * starting number, then walks the table row by row. For each row it reads cells by column
 * position, builds a named OracleParameter list and inserts it through DB.GetInsertQueryFromParam
 * and ExecuteQuery. All database work shares the caller's OracleCommand, and RowCounter is the one
 * piece of class state written. Each upload's column order is fixed by the indexes used, so a
 * sheet with reordered columns writes values into the wrong fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class ZealUploadUtilityService
    {
        #region Sub Product Setup
        /// <summary>
        /// Inserts one GLAS_SUB_PRODUCT_SETUP_T row per DataTable row, numbering each new sub
        /// product after the value GetMaxCode returns for the organisation. ExtraUploadValues
        /// supplies the main product code in its first part and the application id in its second,
        /// and every row inserted in one call shares both.
        /// </summary>
        public void UploadSubProductSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string ApplicationId = string.Empty;
            string Main_Product_Code = string.Empty;
            string Sub_Product_Code = string.Empty;
            // Empty or "0" means no context was passed, so both codes stay empty strings and are
            // bound as they are. Otherwise the string must have at least two comma-separated
            // parts, or values[1] throws IndexOutOfRangeException before anything is written.
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] values = ExtraUploadValues.Split(',');
                Main_Product_Code = values[0];
                ApplicationId = values[1];
            }
            OracleParameter[] _param = new OracleParameter[] 
            { 
                new OracleParameter("ORG_ID", OrgId)
            };
            // Only the organisation is passed as the filter here. Each row adds one before
            // inserting: if GetMaxCode returns 40, a three-row sheet inserts codes 41, 42 and 43.
            int maxCode = DocHeaderUtilityILAS.GetMaxCode("SUB_PRODUCT_CODE", "GLAS_SUB_PRODUCT_SETUP_T",_param ,command);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                maxCode++;
                // RowCounter is set before any cell is read. If parsing or the insert throws, it
                // still holds the 1-based number of the row being handled; the first row, index 0,
                // gives 1.
                RowCounter = i + 1;
                // Cells are read by position, columns 0 to 19, so the sheet must keep this exact
                // order. A DBNull cell becomes an empty string through ToString, and every value
                // is trimmed and bound as text.
                var Description = dt.Rows[i][0].ToString().Trim();
                var Short_Description = dt.Rows[i][1].ToString().Trim();
                var Age_Basis = dt.Rows[i][2].ToString().Trim();
                var Default_Renewal_Days = dt.Rows[i][3].ToString().Trim();
                var Starting_Seqience_No = dt.Rows[i][4].ToString().Trim();
                var Default_Commission_Rate = dt.Rows[i][5].ToString().Trim();
                var Cont_Margin = dt.Rows[i][6].ToString().Trim();
                var Wakala_Fees = dt.Rows[i][7].ToString().Trim();
                var Expected_Claim = dt.Rows[i][8].ToString().Trim();
                var Last_Age_Index = dt.Rows[i][9].ToString().Trim();
                var Sum_Covered_Index = dt.Rows[i][10].ToString().Trim();
                var Contribution_Index = dt.Rows[i][11].ToString().Trim();
                var Investment_Income = dt.Rows[i][12].ToString().Trim();
                var Max_Maturity_Age = dt.Rows[i][13].ToString().Trim();
                var Beneficiary_Tag = dt.Rows[i][14].ToString().Trim();
                var Reinsurer_Type = dt.Rows[i][15].ToString().Trim();
                var Reinsurer_Sub_Code = dt.Rows[i][16].ToString().Trim();
                var Reinsurer_Effective_Date = dt.Rows[i][17].ToString().Trim();
                var Cost_Center_Code = dt.Rows[i][18].ToString().Trim();
                var Profit_Center_Code = dt.Rows[i][19].ToString().Trim();

                // Built fresh for each row, holding that row's values plus the context codes
                // shared by the whole upload.
                List<OracleParameter> _param1 = new List<OracleParameter>();
                _param1.Add(new OracleParameter("ORG_ID", OrgId));
                _param1.Add(new OracleParameter("APPLICATION_ID", ApplicationId));
                _param1.Add(new OracleParameter("MAIN_PRODUCT_CODE", Main_Product_Code));
                _param1.Add(new OracleParameter("SUB_PRODUCT_CODE", maxCode));
                _param1.Add(new OracleParameter("DESCRIPTION", Description));
                _param1.Add(new OracleParameter("SHORT_DESC", Short_Description));
                _param1.Add(new OracleParameter("AGE_BASIS", Age_Basis));
                _param1.Add(new OracleParameter("DEFAULT_RENEWAL_DAYS", Default_Renewal_Days));
                _param1.Add(new OracleParameter("STARTING_SEQUENCE_NO", Starting_Seqience_No));
                _param1.Add(new OracleParameter("DEFAULT_COMMISSION_RATE", Default_Commission_Rate));
                _param1.Add(new OracleParameter("CONT_MARGIN", Cont_Margin));
                _param1.Add(new OracleParameter("WAKALA_FEES", Wakala_Fees));
                _param1.Add(new OracleParameter("EXPECTED_CLAIM", Expected_Claim));
                _param1.Add(new OracleParameter("LAST_AGE_INDEX", Last_Age_Index));
                _param1.Add(new OracleParameter("SUM_COVERED_INDEX", Sum_Covered_Index));
                _param1.Add(new OracleParameter("CONTRIBUTION_INDEX", Contribution_Index));
                _param1.Add(new OracleParameter("INVESTMENT_INCOME", Investment_Income));
                _param1.Add(new OracleParameter("MAX_MATURITY_AGE", Max_Maturity_Age));
                _param1.Add(new OracleParameter("BENEFICIARY_TAG", Beneficiary_Tag));
                _param1.Add(new OracleParameter("REINSURER_TYPE", Reinsurer_Type));
                _param1.Add(new OracleParameter("REINSURER_SUB_CODE", Reinsurer_Sub_Code));
                // The reinsurer effective date is the one column converted before binding. It goes
                // through ToDateTime with the day-first dd/MM/yyyy pattern, so the sheet must hold
                // dates in that form.
                _param1.Add(new OracleParameter("REINSURER_EFFECTIVE_DATE", Reinsurer_Effective_Date.ToDateTime("dd/MM/yyyy")));
                _param1.Add(new OracleParameter("COST_CENTER_CODE", Cost_Center_Code));
                _param1.Add(new OracleParameter("PROFIT_CENTER_CODE", Profit_Center_Code));
                // Audit columns are filled per row from the current user and the local clock, so
                // rows of one upload can carry slightly different creation times.
                _param1.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                _param1.Add(new OracleParameter("CREATION_DATE", DateTime.Now));


                // The insert statement is generated from the parameter list, so each parameter
                // name here must match a column of the target table. Arrays built from the same
                // list are then handed to ExecuteQuery, which runs the statement on the caller's
                // command.
                var _ssetQuery = DB.GetInsertQueryFromParam("GLAS_SUB_PRODUCT_SETUP_T", _param1.ToArray());
                this.ExecuteQuery(_ssetQuery.ToString(), _param1.ToArray(), command);
            }
        }
        #endregion
        #region Benefit Mapping Setup
        /// <summary>
        /// Maps benefits to a sub product by inserting one GLAS_SUB_PROD_BENEFIT_MAP_T row per
        /// DataTable row. Nothing is deleted first and no code is generated: the benefit code
        /// itself comes from column 0.
        /// </summary>
        public void UploadBenefitMappingSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string Main_Product_Code = string.Empty;
            string Sub_Product_Code = string.Empty;
            // Reads the main product from part 0 and the sub product from part 2, skipping part 1.
            // When a value is given it therefore needs at least three parts.
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] values = ExtraUploadValues.Split(',');
                Main_Product_Code = values[0];
                Sub_Product_Code = values[2];
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                var BenefitCode = dt.Rows[i][0].ToString().Trim();
                var MappingType = dt.Rows[i][1].ToString().Trim();
                // The default tag, class type and post-retirement flag are upper-cased, so y and Y
                // in the sheet store the same value. The remaining text columns keep the case the
                // sheet had.
                var DefaultTag = dt.Rows[i][2].ToString().Trim().ToUpper();
                var ClassType = dt.Rows[i][3].ToString().Trim().ToUpper();
                var PostRetiremnet = dt.Rows[i][4].ToString().Trim().ToUpper();
                var Remarks = dt.Rows[i][5].ToString().Trim();
                var Term_Wise_Tag = dt.Rows[i][6].ToString().Trim();
                
                // The context codes repeat on every row, so all mappings in one upload attach to
                // the same main product and sub product.
                List<OracleParameter> _param1 = new List<OracleParameter>();
                _param1.Add(new OracleParameter("ORG_ID", OrgId));
                _param1.Add(new OracleParameter("MAIN_PRODUCT_CODE", Main_Product_Code));
                _param1.Add(new OracleParameter("SUB_PRODUCT_CODE", Sub_Product_Code));
                _param1.Add(new OracleParameter("BENEFIT_CODE", BenefitCode));
                _param1.Add(new OracleParameter("MAPPING_TYPE", MappingType));
                _param1.Add(new OracleParameter("DEFAULT_TAG", DefaultTag));
                _param1.Add(new OracleParameter("CLASS_TYPE", ClassType));
                _param1.Add(new OracleParameter("POST_RETIREMENT", PostRetiremnet));
                _param1.Add(new OracleParameter("REMARKS", Remarks));
                _param1.Add(new OracleParameter("TERM_WISE_TAG", Term_Wise_Tag));
                _param1.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                _param1.Add(new OracleParameter("CREATION_DATE", DateTime.Now));


                var __SubBenefitQuery = DB.GetInsertQueryFromParam("GLAS_SUB_PROD_BENEFIT_MAP_T", _param1.ToArray());
                this.ExecuteQuery(__SubBenefitQuery.ToString(), _param1.ToArray(), command);
            }
        }
        #endregion
        #region Benefit Rates Setup
        /// <summary>
        /// Inserts rate bands for one benefit of one sub product into
        /// GLAS_SUB_PROD_BENEFIT_RATES_T, giving each band a new RATE_CODE. When a context value is
        /// given it needs at least four parts: main product at 0, sub product at 2 and benefit at
        /// 3.
        /// </summary>
        public void UploadBenefitRatesSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string Main_Product_Code = string.Empty;
            string Sub_Product_Code = string.Empty;
            string Benefit_Code = string.Empty;
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] values = ExtraUploadValues.Split(',');
                Main_Product_Code = values[0];
                Sub_Product_Code = values[2];
                Benefit_Code = values[3];
            }
            OracleParameter[] _param = new OracleParameter[] 
            { 
                new OracleParameter("ORG_ID", OrgId), 
                new OracleParameter("SUB_PRODUCT_CODE", Sub_Product_Code)
            };
            // Only organisation and sub product are passed to GetMaxCode here, while the mortality
            // loaders also pass the benefit code. Each row adds one before inserting: if 7 is
            // returned, the first band gets 8 and the next 9.
            int rateCode = DocHeaderUtilityILAS.GetMaxCode("RATE_CODE", "GLAS_SUB_PROD_BENEFIT_RATES_T", _param, command);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                rateCode++;
                // Each row describes one band by its upper bounds for sum insured and age, plus
                // smoker type and gender. The sheet's column 4 is stored in RATE and column 5 in
                // FLAT_AMOUNT; only gender is upper-cased.
                var SumInsuredTo = dt.Rows[i][0].ToString().Trim();
                var AgeTo = dt.Rows[i][1].ToString().Trim();
                var SmokerType = dt.Rows[i][2].ToString().Trim();
                var Gender = dt.Rows[i][3].ToString().Trim().ToUpper();
                var EMRate = dt.Rows[i][4].ToString().Trim();
                var FlatAmount = dt.Rows[i][5].ToString().Trim();
                var Active = dt.Rows[i][6].ToString().Trim();


                // Key columns come first: organisation, main product, sub product and benefit from
                // the context, then the generated RATE_CODE.
                List<OracleParameter> _param1 = new List<OracleParameter>();
                _param1.Add(new OracleParameter("ORG_ID", OrgId));
                _param1.Add(new OracleParameter("MAIN_PRODUCT_CODE", Main_Product_Code));
                _param1.Add(new OracleParameter("SUB_PRODUCT_CODE", Sub_Product_Code));
                _param1.Add(new OracleParameter("BENEFIT_CODE", Benefit_Code));
                _param1.Add(new OracleParameter("RATE_CODE", rateCode));
                _param1.Add(new OracleParameter("SUM_INSURED_TO", SumInsuredTo));
                _param1.Add(new OracleParameter("AGE_TO", AgeTo));
                _param1.Add(new OracleParameter("SMOKER_TYPE", SmokerType));
                _param1.Add(new OracleParameter("GENDER", Gender));
                _param1.Add(new OracleParameter("RATE", EMRate));
                _param1.Add(new OracleParameter("FLAT_AMOUNT", FlatAmount));
                _param1.Add(new OracleParameter("ACTIVE", Active));
                _param1.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                _param1.Add(new OracleParameter("CREATION_DATE", DateTime.Now));


                var _subBenefitRatesQuery = DB.GetInsertQueryFromParam("GLAS_SUB_PROD_BENEFIT_RATES_T", _param1.ToArray());
                this.ExecuteQuery(_subBenefitRatesQuery.ToString(), _param1.ToArray(), command);
            }
        }
        #endregion
        #region Mortality Rate Setup
        /// <summary>
        /// Loads mortality rates for one benefit into GLAS_SUB_PROD_MORT_RT_T, replacing that
        /// benefit's existing rates unless AppendRecords is true. When a context value is given,
        /// ExtraUploadValues needs main product at part 0, sub product at 2 and benefit at 3.
        /// </summary>
        public void UploadBenefitMortalityRateSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string Main_Product_Code = string.Empty;
            string Sub_Product_Code = string.Empty;
            string Benefit_Code = string.Empty;
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] values = ExtraUploadValues.Split(',');
                Main_Product_Code = values[0];
                Sub_Product_Code = values[2];
                Benefit_Code = values[3];
            }
            // Replace mode deletes by organisation, sub product and benefit, the same three values
            // later passed to GetMaxCode. It runs first, on the same command, so numbering is
            // computed after the old rows for that benefit have been removed.
            if (!AppendRecords)
            {
                OracleParameter[] _param1 = new OracleParameter[] 
                { 
                    new OracleParameter("ORG_ID", OrgId), 
                    new OracleParameter("SUB_PRODUCT_CODE", Sub_Product_Code),
                    new OracleParameter("BENEFIT_CODE", Benefit_Code),
                };

                DB.DeleteRecord("GLAS_SUB_PROD_MORT_RT_T", _param1, command);
            }

            OracleParameter[] _param = new OracleParameter[] 
            { 
                new OracleParameter("ORG_ID", OrgId), 
                new OracleParameter("SUB_PRODUCT_CODE", Sub_Product_Code),
                new OracleParameter("BENEFIT_CODE", Benefit_Code),
            };
            // In append mode the existing rows stay and numbering continues from GetMaxCode's
            // result: if it returns 20, the first uploaded rate gets 21.
            int rateCode = DocHeaderUtilityILAS.GetMaxCode("RATE_CODE", "GLAS_SUB_PROD_MORT_RT_T", _param, command);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                rateCode++;
                // Columns are not read in sheet order: age is column 0, year 1, gender 2,
                // mortality rate 3, EM rate 4, RI rate 5, RI EM rate 6 and indexation id 7. If the
                // sheet's gender and rate columns were swapped, a rate would land in GENDER.
                var MAge = dt.Rows[i][0].ToString().Trim();
                var MYear = dt.Rows[i][1].ToString().Trim();
                var MRate = dt.Rows[i][3].ToString().Trim();
                var EmRate = dt.Rows[i][4].ToString().Trim();
                var Gender = dt.Rows[i][2].ToString().Trim().ToUpper();
                var RIRate = dt.Rows[i][5].ToString().Trim();
                var RIEmRate = dt.Rows[i][6].ToString().Trim();
                var IndexationRateId = dt.Rows[i][7].ToString().Trim();
               
                List<OracleParameter> _param1 = new List<OracleParameter>();
                _param1.Add(new OracleParameter("ORG_ID", OrgId));
                _param1.Add(new OracleParameter("MAIN_PRODUCT_CODE", Main_Product_Code));
                _param1.Add(new OracleParameter("SUB_PRODUCT_CODE", Sub_Product_Code));
                _param1.Add(new OracleParameter("BENEFIT_CODE", Benefit_Code));
                _param1.Add(new OracleParameter("RATE_CODE", rateCode));
                _param1.Add(new OracleParameter("M_AGE", MAge));
                _param1.Add(new OracleParameter("M_YEAR", MYear));
                _param1.Add(new OracleParameter("M_RATE", MRate));
                _param1.Add(new OracleParameter("EM_RATE", EmRate));
                _param1.Add(new OracleParameter("GENDER", Gender));
                _param1.Add(new OracleParameter("RI_RATE", RIRate));
                _param1.Add(new OracleParameter("RI_EM_RATE", RIEmRate));
                _param1.Add(new OracleParameter("INDEXATION_RATE_ID", IndexationRateId));
                _param1.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                _param1.Add(new OracleParameter("CREATION_DATE", DateTime.Now));


                var _subMortRateQuery = DB.GetInsertQueryFromParam("GLAS_SUB_PROD_MORT_RT_T", _param1.ToArray());
                this.ExecuteQuery(_subMortRateQuery.ToString(), _param1.ToArray(), command);
            }
        }
        /// <summary>
        /// Performs the same load as UploadBenefitMortalityRateSetup into the same table, with the
        /// same delete, numbering and column layout. When a context value is given it needs at
        /// least five parts, because part 4 is read. The INDEXATION_RATE_ID written for each row
        /// comes from the sheet's column 7.
        /// </summary>
        public void UploadBenefitMortalityRateSetupWithIndexation(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string Main_Product_Code = string.Empty;
            string Sub_Product_Code = string.Empty;
            string Benefit_Code = string.Empty;
            string IndexationRateId= string.Empty;

            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] values = ExtraUploadValues.Split(',');
                Main_Product_Code = values[0];
                Sub_Product_Code = values[2];
                Benefit_Code = values[3];
                IndexationRateId = values[4];
            }
            if (!AppendRecords)
            {
                OracleParameter[] _param1 = new OracleParameter[] 
                { 
                    new OracleParameter("ORG_ID", OrgId), 
                    new OracleParameter("SUB_PRODUCT_CODE", Sub_Product_Code),
                    new OracleParameter("BENEFIT_CODE", Benefit_Code),
                };

                DB.DeleteRecord("GLAS_SUB_PROD_MORT_RT_T", _param1, command);
            }

            OracleParameter[] _param = new OracleParameter[] 
            { 
                new OracleParameter("ORG_ID", OrgId), 
                new OracleParameter("SUB_PRODUCT_CODE", Sub_Product_Code),
                new OracleParameter("BENEFIT_CODE", Benefit_Code),
            };
            // The numbering filter matches the delete filter above: organisation, sub product and
            // benefit. Each row adds one before inserting: if GetMaxCode returns 0, a two-row
            // sheet gets codes 1 and 2.
            int rateCode = DocHeaderUtilityILAS.GetMaxCode("RATE_CODE", "GLAS_SUB_PROD_MORT_RT_T", _param, command);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                rateCode++;
                var MAge = dt.Rows[i][0].ToString().Trim();
                var MYear = dt.Rows[i][1].ToString().Trim();
                var MRate = dt.Rows[i][3].ToString().Trim();
                var EmRate = dt.Rows[i][4].ToString().Trim();
                // Gender is upper-cased, so m and M in the sheet store the same value.
                var Gender = dt.Rows[i][2].ToString().Trim().ToUpper();
                var RIRate = dt.Rows[i][5].ToString().Trim();
                var RIEmRate = dt.Rows[i][6].ToString().Trim();
                var IndexationRateIdValue = dt.Rows[i][7].ToString().Trim();

                List<OracleParameter> _param1 = new List<OracleParameter>();
                _param1.Add(new OracleParameter("ORG_ID", OrgId));
                _param1.Add(new OracleParameter("MAIN_PRODUCT_CODE", Main_Product_Code));
                _param1.Add(new OracleParameter("SUB_PRODUCT_CODE", Sub_Product_Code));
                _param1.Add(new OracleParameter("BENEFIT_CODE", Benefit_Code));
                _param1.Add(new OracleParameter("RATE_CODE", rateCode));
                _param1.Add(new OracleParameter("M_AGE", MAge));
                _param1.Add(new OracleParameter("M_YEAR", MYear));
                _param1.Add(new OracleParameter("M_RATE", MRate));
                _param1.Add(new OracleParameter("EM_RATE", EmRate));
                _param1.Add(new OracleParameter("GENDER", Gender));
                _param1.Add(new OracleParameter("RI_RATE", RIRate));
                _param1.Add(new OracleParameter("RI_EM_RATE", RIEmRate));
                _param1.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                _param1.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                // INDEXATION_RATE_ID is added after the audit columns. Building and executing the
                // insert both receive arrays made from this same list in the same order.
                _param1.Add(new OracleParameter("INDEXATION_RATE_ID", IndexationRateIdValue));


                var _subMortRateQuery = DB.GetInsertQueryFromParam("GLAS_SUB_PROD_MORT_RT_T", _param1.ToArray());
                this.ExecuteQuery(_subMortRateQuery.ToString(), _param1.ToArray(), command);
            }
        }
        #endregion
        #region Extra Mortality Rate And Occupational Class Loading
        /// <summary>
        /// Loads occupational class loading percentages for a sub product into
        /// IL_SUB_PRODUCT_OCL_LOADING_T, each row taking the next SERIAL_NO. Only context parts 0
        /// and 2 are read, so a given value needs at least three parts.
        /// </summary>
        public void UploadExtraMortalityRateOccupationalClassLoadingSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string Main_Product_Code = string.Empty;
            string Sub_Product_Code = string.Empty;
            string Benefit_Code = string.Empty;
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] values = ExtraUploadValues.Split(',');
                Main_Product_Code = values[0];
                Sub_Product_Code = values[2];
            }
            // Unless appending, the organisation's existing loading rows for this sub product are
            // deleted before GetMaxCode runs, through the same command.
            if (!AppendRecords)
            {
                OracleParameter[] _param1 = new OracleParameter[] 
                { 
                    new OracleParameter("ORG_ID", OrgId), 
                    new OracleParameter("SUB_PRODUCT_CODE", Sub_Product_Code)
                };

                DB.DeleteRecord("IL_SUB_PRODUCT_OCL_LOADING_T", _param1, command);
            }

            OracleParameter[] _param = new OracleParameter[] 
            { 
                new OracleParameter("ORG_ID", OrgId), 
                new OracleParameter("SUB_PRODUCT_CODE", Sub_Product_Code)
            };
            // The SERIAL_NO filter matches the delete filter: organisation and sub product. Each
            // row adds one before inserting: if 5 is returned, a three-row sheet gets serials 6, 7
            // and 8.
            int maxCode = DocHeaderUtilityILAS.GetMaxCode("SERIAL_NO", "IL_SUB_PRODUCT_OCL_LOADING_T", _param, command);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                maxCode++;
                // Column 0 is the loading percentage and column 1 the reinsurance loading
                // percentage, both bound as trimmed text.
                var LoadingPercent = dt.Rows[i][0].ToString().Trim();
                var LoadingRIPercent = dt.Rows[i][1].ToString().Trim();



                List<OracleParameter> _param1 = new List<OracleParameter>();
                _param1.Add(new OracleParameter("ORG_ID", OrgId));
                _param1.Add(new OracleParameter("MAIN_PRODUCT_CODE", Main_Product_Code));
                _param1.Add(new OracleParameter("SUB_PRODUCT_CODE", Sub_Product_Code));
                _param1.Add(new OracleParameter("BENEFIT_CODE", Benefit_Code));
                _param1.Add(new OracleParameter("SERIAL_NO", maxCode));
                _param1.Add(new OracleParameter("LOADING_PERCENT", LoadingPercent));
                _param1.Add(new OracleParameter("LOADING_RI_PERCENT", LoadingRIPercent));
                _param1.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                _param1.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                var _subMortRateQuery = DB.GetInsertQueryFromParam("IL_SUB_PRODUCT_OCL_LOADING_T", _param1.ToArray());
                this.ExecuteQuery(_subMortRateQuery.ToString(), _param1.ToArray(), command);
            }
        }
        /// <summary>
        /// Loads rating-class loading percentages for a sub product into
        /// IL_SUB_PRODUCT_RTC_LOADING_T. Unless AppendRecords is true, it first deletes the
        /// organisation's existing rows for that sub product. Only context parts 0 and 2 are read,
        /// so a given value needs at least three parts.
        /// </summary>
        public void UploadExtraMortalityRateRatingClassWiseLoadingSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string Main_Product_Code = string.Empty;
            string Sub_Product_Code = string.Empty;
            string Benefit_Code = string.Empty;
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] values = ExtraUploadValues.Split(',');
                Main_Product_Code = values[0];
                Sub_Product_Code = values[2];
            }
            if (!AppendRecords)
            {
                OracleParameter[] _param1 = new OracleParameter[] 
                { 
                    new OracleParameter("ORG_ID", OrgId), 
                    new OracleParameter("SUB_PRODUCT_CODE", Sub_Product_Code)
                };

                DB.DeleteRecord("IL_SUB_PRODUCT_RTC_LOADING_T", _param1, command);
            }

            OracleParameter[] _param = new OracleParameter[] 
            { 
                new OracleParameter("ORG_ID", OrgId), 
                new OracleParameter("SUB_PRODUCT_CODE", Sub_Product_Code)
            };
            int maxCode = DocHeaderUtilityILAS.GetMaxCode("RATING_CLASS_CODE", "IL_SUB_PRODUCT_RTC_LOADING_T", _param, command);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                maxCode++;
                // Unlike the other numbered loaders, the key stored here, RATING_CLASS_CODE, comes
                // from the sheet's column 0, and the loading percentage comes from column 1.
                var RatingClassCode = dt.Rows[i][0].ToString().Trim();
                var LoadingPercent = dt.Rows[i][1].ToString().Trim();



                List<OracleParameter> _param1 = new List<OracleParameter>();
                _param1.Add(new OracleParameter("ORG_ID", OrgId));
                _param1.Add(new OracleParameter("MAIN_PRODUCT_CODE", Main_Product_Code));
                _param1.Add(new OracleParameter("SUB_PRODUCT_CODE", Sub_Product_Code));
                _param1.Add(new OracleParameter("RATING_CLASS_CODE", RatingClassCode));
                _param1.Add(new OracleParameter("LOADING_PERCENT", LoadingPercent));
                _param1.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                _param1.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                var _subMortRateQuery = DB.GetInsertQueryFromParam("IL_SUB_PRODUCT_RTC_LOADING_T", _param1.ToArray());
                this.ExecuteQuery(_subMortRateQuery.ToString(), _param1.ToArray(), command);
            }
        }
        #endregion
    }
}
