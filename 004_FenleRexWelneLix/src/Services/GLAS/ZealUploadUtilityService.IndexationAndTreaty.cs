/*
 * Loads uploaded spreadsheet rows, passed in as a DataTable, into Oracle setup tables for
 * sub-product country loadings, policy-term rates, contribution and sum-assured index rates,
 * commission rates, treaty requirement mappings and treaty age-wise benefit rates. Every upload
 * method works the same way. It splits the comma-separated ExtraUploadValues into header keys.
 * When AppendRecords is false, it deletes the existing rows for those keys. It then reads the
 * current maximum of an ID column and inserts one row per DataTable row through the caller's
 * OracleCommand, and in most methods it numbers a key column upward from that maximum. Lookups go
 * through ExecuteBoundQuery, which runs a name-bound query on the same connection as the caller's
 * command. The age-wise upload also calls PreviousAgeTo for each row to derive the band's starting
 * age.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class ZealUploadUtilityService
    {
        /// <summary>
        /// Uploads country loading rows for one sub-product. Column 0 of each row becomes
        /// LOADING_PERCENT and column 1 becomes LOADING_RI_PERCENT, both as trimmed strings.
        /// SERIAL_NO continues from the value GetMaxCode returns for the org and sub-product. With
        /// a maximum of 7 and three uploaded rows, the new serials are 8, 9 and 10.
        /// </summary>
        public void UploadExtraMortalityRateCountryWiseLoadingSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string paramFirst = string.Empty;
            string paramSecond = string.Empty;
            string paramThird = string.Empty;

            // When ExtraUploadValues is null, empty or exactly "0", the product codes stay empty.
            // Otherwise the split list must hold at least three items, or indexing item 2 throws
            // IndexOutOfRangeException. Item 1 is not read here.
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] ExtraUploadValuesArr = ExtraUploadValues.Split(',');
                paramSecond = ExtraUploadValuesArr[0]; //Main Prod Code 
                paramThird = ExtraUploadValuesArr[2]; //SubProduct Code 
            }
 

            StringBuilder whereClause = new StringBuilder("");


            // The delete runs before the maximum is read, so serial numbering starts from whatever
            // is left after it. The delete is keyed by org and sub-product only, not by main
            // product.
            if (!AppendRecords)
            {
                OracleParameter[] oraParamsDel =
                {
                    new OracleParameter("ORG_ID", OrgId),
                    new OracleParameter("SUB_PRODUCT_CODE", paramThird)
                };
                DB.DeleteRecord("IL_SUB_PRODUCT_CTRY_LOADING_T", oraParamsDel, command);
            }
            OracleParameter[] oraParams =
         {
                    new OracleParameter("ORG_ID", OrgId),
                    new OracleParameter("SUB_PRODUCT_CODE", paramThird)
                };

            // This is the starting point for SERIAL_NO. The loop adds one before each insert, so
            // the value read here is never itself inserted.
            int RateCountry = DocHeaderUtilityILAS.GetMaxCode("SERIAL_NO", "IL_SUB_PRODUCT_CTRY_LOADING_T", oraParams, command);




            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // RowCounter is a class member set to the 1-based position of the row being
                // handled. It is set before any parsing or insert, so if a later step for this row
                // throws, it still holds this row's number.
                RowCounter = i + 1;
                RateCountry = RateCountry + 1;

                // Cells are read by column position, not by header name, and then trimmed. A
                // DBNull cell turns into an empty string through ToString.
                string paramForth = dt.Rows[i][0].ToString().Trim();
                string paramFifith = dt.Rows[i][1].ToString().Trim();



                List<OracleParameter> oraParamsInsert = new List<OracleParameter>();

                oraParamsInsert.Add(new OracleParameter("ORG_ID", OrgId));
                oraParamsInsert.Add(new OracleParameter("MAIN_PRODUCT_CODE", paramSecond));
                oraParamsInsert.Add(new OracleParameter("SUB_PRODUCT_CODE", paramThird));
                oraParamsInsert.Add(new OracleParameter("SERIAL_NO", RateCountry));
                oraParamsInsert.Add(new OracleParameter("LOADING_PERCENT", paramForth));
                oraParamsInsert.Add(new OracleParameter("LOADING_RI_PERCENT", paramFifith));

                oraParamsInsert.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                // DateTime.Now is read once per row, so rows from one upload can carry slightly
                // different local creation times.
                oraParamsInsert.Add(new OracleParameter("CREATION_DATE", DateTime.Now));


                // The insert text is built from the table name and this parameter list, and the
                // same list is then passed as the bind values. Adding a column therefore means
                // adding one parameter here.
                String insertString = DB.GetInsertQueryFromParam("IL_SUB_PRODUCT_CTRY_LOADING_T", oraParamsInsert.ToArray());
                ExecuteQuery(insertString.ToString(), oraParamsInsert.ToArray(), command);
            }
        }

        /// <summary>
        /// Uploads policy-term rates for one main product, sub-product, benefit and rate type. Each
        /// DataTable row supplies POLICY_TERM from column 0, RATE from column 1 and
        /// EFFECTIVE_START_DATE from column 2.
        /// </summary>
        public void UploadProductWiseRatesSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string paramFirst = string.Empty;
            string paramSecond = string.Empty;
            string paramThird = string.Empty;
            string paramFifth = string.Empty;

            // When present, the list needs at least five items: index 0 is the main product, 2 the
            // sub-product, 3 the benefit and 4 the rate type. Index 1 is skipped. Fewer items
            // throw IndexOutOfRangeException.
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] ExtraUploadValuesArr = ExtraUploadValues.Split(',');
                paramSecond = ExtraUploadValuesArr[0];  //Main Prod
                paramThird = ExtraUploadValuesArr[2];  ///Sub Prod
                paramFirst = ExtraUploadValuesArr[3]; //Benefit
                paramFifth = ExtraUploadValuesArr[4]; //Rate Type
            }
             
            // This delete gets all five header keys, including benefit and rate type. That is a
            // narrower key set than the org and sub-product pair the index uploads below pass.
            if (!AppendRecords)
            {
                OracleParameter[] oraParamsDel =
              {
                    new OracleParameter("ORG_ID", OrgId),
                    new OracleParameter("MAIN_PRODUCT_CODE", paramSecond),
                    new OracleParameter("SUB_PRODUCT_CODE", paramThird),
                    new OracleParameter("BENEFIT_CODE", paramFirst),
                    new OracleParameter("RATE_TYPE_ID", paramFifth)
                };
                DB.DeleteRecord("ILAS_SUB_PROD_RATES_SETUP_T", oraParamsDel, command);
            }

            StringBuilder QuerySql = new StringBuilder(
              @"SELECT to_number(" + DBSyntax.NVL + "(MAX(RATE_TYPE_ID),0)) FROM ILAS_SUB_PROD_RATES_SETUP_T where ORG_ID= :ORG_ID and SUB_PRODUCT_CODE= :SUB_PRODUCT_CODE  and BENEFIT_CODE= :BENEFIT_CODE and RATE_TYPE_ID= :RATE_TYPE_ID and MAIN_PRODUCT_CODE= :MAIN_PRODUCT_CODE ");
            OracleParameter[] oraParamsMax =
            {
                new OracleParameter("ORG_ID", OrgId),
                new OracleParameter("SUB_PRODUCT_CODE", paramThird),
                new OracleParameter("BENEFIT_CODE", paramFirst),
                new OracleParameter("RATE_TYPE_ID", paramFifth),
                new OracleParameter("MAIN_PRODUCT_CODE", paramSecond)
            };
            DataTable dataSet = ExecuteBoundQuery(QuerySql.ToString(), oraParamsMax, command);
            int counter = Int32.Parse(dataSet.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                counter = counter + 1;

                // Policy term and rate are bound as trimmed strings; they are not parsed as
                // numbers in this method.
                string param1 = dt.Rows[i][0].ToString().Trim();
                string param2 = dt.Rows[i][1].ToString().Trim();
                string param3 = dt.Rows[i][2].ToString().Trim();
                CultureInfo culturesInfo = new CultureInfo("en-US");
                Convert.ToDateTime(param3, culturesInfo);
 

                List<OracleParameter> oraParamsInsert = new List<OracleParameter>();
                oraParamsInsert.Add(new OracleParameter("ORG_ID", OrgId));
                oraParamsInsert.Add(new OracleParameter("MAIN_PRODUCT_CODE", paramSecond));
                oraParamsInsert.Add(new OracleParameter("SUB_PRODUCT_CODE", paramThird));
                oraParamsInsert.Add(new OracleParameter("BENEFIT_CODE", paramFirst));
                oraParamsInsert.Add(new OracleParameter("RATE_TYPE_ID", paramFifth));
                oraParamsInsert.Add(new OracleParameter("POLICY_TERM", param1));
                oraParamsInsert.Add(new OracleParameter("RATE", param2));
                // The date text in column 2 is parsed with en-US rules, which read it month-first.
                // A value that does not parse throws FormatException and stops the upload, leaving
                // RowCounter on the failing row.
                oraParamsInsert.Add(new OracleParameter("EFFECTIVE_START_DATE", Convert.ToDateTime(param3, culturesInfo)));
                oraParamsInsert.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                oraParamsInsert.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
  

                String insertString = DB.GetInsertQueryFromParam("ILAS_SUB_PROD_RATES_SETUP_T", oraParamsInsert.ToArray());
                ExecuteQuery(insertString.ToString(), oraParamsInsert.ToArray(), command);
            }

        }

        /// <summary>
        /// Uploads contribution index rates for one sub-product. Column 0 becomes INDEX_RATE_DESC
        /// and column 1 becomes INDEX_RATE. CONTRIBUTION_RATE_ID continues from the current maximum
        /// for the org and sub-product.
        /// </summary>
        public void UploadIndexationRateContributionRateSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string paramFirst = string.Empty;
            string paramSecond = string.Empty;
            string paramThird = string.Empty;
            string paramFourth = string.Empty;

            // Only items 0 and 2 are read, so a non-empty list needs at least three items.
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] ExtraUploadValuesArr = ExtraUploadValues.Split(',');
                paramSecond = ExtraUploadValuesArr[0]; //Main Prod Code 
                paramFourth = ExtraUploadValuesArr[2]; //SubProduct Code 
            }
            // The replace delete is keyed by org and sub-product, so it covers every main product
            // row stored under that sub-product code.
            if (!AppendRecords)
            {
                OracleParameter[] oraParamsDel =
                {
                    new OracleParameter("ORG_ID", OrgId),
                    new OracleParameter("SUB_PRODUCT_CODE", paramFourth)
                };
                DB.DeleteRecord("IL_SUB_PRODUCT_CONTR_INDEX_T", oraParamsDel, command);

            }

            // An aggregate without GROUP BY returns one row, and NVL turns an empty match into 0,
            // so Rows[0] exists and the first ID becomes 1 when nothing is stored. With a stored
            // maximum of 12 and two uploaded rows, the IDs become 13 and 14.
            StringBuilder QuerySql = new StringBuilder(
                @"SELECT to_number(" + DBSyntax.NVL + "(MAX(CONTRIBUTION_RATE_ID),0)) FROM IL_SUB_PRODUCT_CONTR_INDEX_T where ORG_ID= :ORG_ID and SUB_PRODUCT_CODE= :SUB_PRODUCT_CODE ");
            OracleParameter[] oraParamsMax =
            {
                new OracleParameter("ORG_ID", OrgId),
                new OracleParameter("SUB_PRODUCT_CODE", paramFourth)
            };
            DataTable dataSet = ExecuteBoundQuery(QuerySql.ToString(), oraParamsMax, command);
            // Int32.Parse reads the value through its text form, so a stored maximum beyond the
            // int range throws OverflowException here.
            int counter = Int32.Parse(dataSet.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                // The counter is raised before it is bound, so each inserted row takes the next
                // number after the stored maximum.
                counter = counter + 1;

                string param1 = dt.Rows[i][0].ToString().Trim();
                string param2 = dt.Rows[i][1].ToString().Trim();
 

                List<OracleParameter> oraParamsInsert = new List<OracleParameter>();

                oraParamsInsert.Add(new OracleParameter("ORG_ID", OrgId));
                oraParamsInsert.Add(new OracleParameter("MAIN_PRODUCT_CODE", paramSecond));
                oraParamsInsert.Add(new OracleParameter("SUB_PRODUCT_CODE", paramFourth));
                oraParamsInsert.Add(new OracleParameter("CONTRIBUTION_RATE_ID", counter));
                oraParamsInsert.Add(new OracleParameter("INDEX_RATE_DESC", param1));
                oraParamsInsert.Add(new OracleParameter("INDEX_RATE", param2));

                oraParamsInsert.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                oraParamsInsert.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                 
                String insertString = DB.GetInsertQueryFromParam("IL_SUB_PRODUCT_CONTR_INDEX_T", oraParamsInsert.ToArray());
                ExecuteQuery(insertString.ToString(), oraParamsInsert.ToArray(), command);
            }

        }

        /// <summary>
        /// Uploads sum-assured index rates for one sub-product. It follows the same column layout
        /// as the contribution upload above (description in column 0, rate in column 1), but it
        /// writes to the sum-assured table and numbers SUMASSURED_RATE_ID.
        /// </summary>
        public void UploadIndexationRateSumAssuredRateSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string paramFirst = string.Empty;
            string paramSecond = string.Empty;
            string paramThird = string.Empty;
            string paramFourth = string.Empty;
            
            // Items 0 and 2 are read as the main product and sub-product, so a non-empty list
            // needs at least three items.
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] ExtraUploadValuesArr = ExtraUploadValues.Split(',');
                paramSecond = ExtraUploadValuesArr[0]; //Main Prod Code 
                paramFourth = ExtraUploadValuesArr[2]; //SubProduct Code 
            }

            StringBuilder whereClause = new StringBuilder("");
            // The replace delete is keyed by org and sub-product only.
            if (!AppendRecords)
            {
                OracleParameter[] oraParamsDel =
                {
                    new OracleParameter("ORG_ID", OrgId),
                    new OracleParameter("SUB_PRODUCT_CODE", paramFourth)
                };
                DB.DeleteRecord("IL_SUB_PRODUCT_SAT_INDEX_T", oraParamsDel, command);

            }

            // The maximum SUMASSURED_RATE_ID for the org and sub-product seeds the counter. NVL
            // makes it 0 when none exists, so numbering then starts at 1.
            StringBuilder QuerySql = new StringBuilder(
                @"SELECT to_number(" + DBSyntax.NVL + "(MAX(SUMASSURED_RATE_ID),0)) FROM IL_SUB_PRODUCT_SAT_INDEX_T where ORG_ID= :ORG_ID and SUB_PRODUCT_CODE= :SUB_PRODUCT_CODE ");
            OracleParameter[] oraParamsMax =
            {
                new OracleParameter("ORG_ID", OrgId),
                new OracleParameter("SUB_PRODUCT_CODE", paramFourth)
            };
            DataTable dataSet = ExecuteBoundQuery(QuerySql.ToString(), oraParamsMax, command);
            int counter = Int32.Parse(dataSet.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                // With a stored maximum of 5 and three rows, SUMASSURED_RATE_ID takes the values
                // 6, 7 and 8.
                counter = counter + 1;

                string param1 = dt.Rows[i][0].ToString().Trim();
                string param2 = dt.Rows[i][1].ToString().Trim();
 

                List<OracleParameter> oraParamsInsert = new List<OracleParameter>();

                oraParamsInsert.Add(new OracleParameter("ORG_ID", OrgId));
                oraParamsInsert.Add(new OracleParameter("MAIN_PRODUCT_CODE", paramSecond));
                oraParamsInsert.Add(new OracleParameter("SUB_PRODUCT_CODE", paramFourth));
                oraParamsInsert.Add(new OracleParameter("SUMASSURED_RATE_ID", counter));
                oraParamsInsert.Add(new OracleParameter("INDEX_RATE_DESC", param1));
                oraParamsInsert.Add(new OracleParameter("INDEX_RATE", param2));

                oraParamsInsert.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                oraParamsInsert.Add(new OracleParameter("CREATION_DATE", DateTime.Now));


                String insertString = DB.GetInsertQueryFromParam("IL_SUB_PRODUCT_SAT_INDEX_T", oraParamsInsert.ToArray());
                ExecuteQuery(insertString.ToString(), oraParamsInsert.ToArray(), command);
            }
        }

        /// <summary>
        /// Uploads commission rates for one sub-product, distribution channel, channel model and
        /// header. Each DataTable row must have at least 14 columns (indices 0 to 13), or reading a
        /// missing column throws.
        /// </summary>
        public void UploadSubProductCommissionWiseRatesDetail(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string paramFirst = string.Empty;
            string paramSecond = string.Empty;
            string paramThird = string.Empty;
            string paramFourth = string.Empty;
            string paramFifth = string.Empty;

            // When present, the list needs six items: index 0 is the main product, 2 the
            // sub-product, 3 the distribution channel, 4 the channel model and 5 the header id.
            // Index 1 is skipped.
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] ExtraUploadValuesArr = ExtraUploadValues.Split(',');
                paramSecond = ExtraUploadValuesArr[0];  //Main Prod Code 
                paramFourth = ExtraUploadValuesArr[2];  ///Sub Prod Code
                paramThird = ExtraUploadValuesArr[3];  //Distribution Channel
                paramFirst = ExtraUploadValuesArr[4]; //Channel Model
                paramFifth = ExtraUploadValuesArr[5]; //header id 
            }
             
            // The replace delete is keyed by org, sub-product, channel, model and header, but not
            // by main product.
            if (!AppendRecords)
            {
                OracleParameter[] oraParamsDel =
              {
                    new OracleParameter("ORG_ID", OrgId),
                    new OracleParameter("SUB_PRODUCT_CODE", paramFourth),
                    new OracleParameter("DISTRIBUTIN_CHANNEL", paramThird),
                    new OracleParameter("CHANNEL_MODEL", paramFirst),
                    new OracleParameter("HEADER_ID", paramFifth)
                };
                DB.DeleteRecord("ILAS_SUB_PROD_COMM_SETUP_T", oraParamsDel, command);
            }
            // The maximum COMM_RATE_ID is taken across the whole org and sub-product, not narrowed
            // by channel, model or header. IDs therefore keep rising across every channel and
            // header under one sub-product; for example, a second header uploaded after a first
            // one that reached 40 starts at 41.
            StringBuilder QuerySql = new StringBuilder(
                        @"SELECT to_number(" + DBSyntax.NVL + "(MAX(COMM_RATE_ID),0)) FROM ILAS_SUB_PROD_COMM_SETUP_T where ORG_ID= :ORG_ID and SUB_PRODUCT_CODE= :SUB_PRODUCT_CODE ");
            OracleParameter[] oraParamsMax =
            {
                new OracleParameter("ORG_ID", OrgId),
                new OracleParameter("SUB_PRODUCT_CODE", paramFourth)
            };
            DataTable dataSet = ExecuteBoundQuery(QuerySql.ToString(), oraParamsMax, command);
            int counter = Int32.Parse(dataSet.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                counter = counter + 1;


                string param1 = dt.Rows[i][0].ToString().Trim();//Desig lavel 
                string param2 = dt.Rows[i][1].ToString().Trim();//Desig Model
                string param3 = dt.Rows[i][2].ToString().Trim();//policy trem
                string param4 = dt.Rows[i][3].ToString().Trim();//rate 
                string param5 = dt.Rows[i][4].ToString().Trim();//rate topup
                string param6 = dt.Rows[i][5].ToString().Trim();//Start date
                string param7 = dt.Rows[i][6].ToString().Trim();//jump tag
                string param8 = dt.Rows[i][7].ToString().Trim();//comm nature
                string param9 = dt.Rows[i][8].ToString().Trim();  //comm type
                    // A blank commission type is stored as "F". Other blank columns pass through
                    // as empty strings.
                    if (string.IsNullOrEmpty(param9))
                        param9 = "F";
                string param10 = dt.Rows[i][9].ToString().Trim();//Bus Credit Adhoc
                string param11 = dt.Rows[i][10].ToString().Trim();//Bus Credit Regualr
                
                string param12 = dt.Rows[i][11].ToString().Trim();//Jump Tag Addhoc
                string param13 = dt.Rows[i][12].ToString().Trim();  //Jump Tag Bus Credit Addhoc
                string param14 = dt.Rows[i][13].ToString().Trim(); //Jump Tag Bus Credit Regular


                List<OracleParameter> oraParamsInsert = new List<OracleParameter>();

                oraParamsInsert.Add(new OracleParameter("ORG_ID", OrgId));
                oraParamsInsert.Add(new OracleParameter("MAIN_PRODUCT_CODE", paramSecond));
                oraParamsInsert.Add(new OracleParameter("SUB_PRODUCT_CODE", paramFourth));
                oraParamsInsert.Add(new OracleParameter("COMM_RATE_ID", counter));
                oraParamsInsert.Add(new OracleParameter("DISTRIBUTIN_CHANNEL", paramThird));
                oraParamsInsert.Add(new OracleParameter("CHANNEL_MODEL", paramFirst));
                oraParamsInsert.Add(new OracleParameter("DESIGNATION_LEVEL", param1));
                oraParamsInsert.Add(new OracleParameter("DESIGNATION_MODEL", param2));
                oraParamsInsert.Add(new OracleParameter("HEADER_ID", paramFifth));
                oraParamsInsert.Add(new OracleParameter("POLICY_TERM", param3));
                oraParamsInsert.Add(new OracleParameter("RATE", param4));
                oraParamsInsert.Add(new OracleParameter("RATE_TOPUP", param5));

                // The start date in column 5 is converted through the ToDateTime string extension
                // with a day-first dd/MM/yyyy pattern, unlike the en-US parsing in the policy-term
                // rate upload.
                oraParamsInsert.Add(new OracleParameter("EFFECTIVE_START_DATE", param6.ToDateTime("dd/MM/yyyy")));
                oraParamsInsert.Add(new OracleParameter("JUMP_TAG", param7));
                oraParamsInsert.Add(new OracleParameter("COMMISSION_NATURE", param8));
                oraParamsInsert.Add(new OracleParameter("COMMISSION_TYPE", param9));


                oraParamsInsert.Add(new OracleParameter("BUS_CREDIT_ADHOC", param10));
                oraParamsInsert.Add(new OracleParameter("BUS_CREDIT_REGULAR", param11));
                oraParamsInsert.Add(new OracleParameter("JUMP_TAG_ADHOC", param12));
                oraParamsInsert.Add(new OracleParameter("JUMP_TAG_BUS_CREDIT_ADHOC", param13));
                oraParamsInsert.Add(new OracleParameter("JUMP_TAG_BUS_CREDIT_REGULAR", param14));

                oraParamsInsert.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                oraParamsInsert.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
 

                String insertString = DB.GetInsertQueryFromParam("ILAS_SUB_PROD_COMM_SETUP_T", oraParamsInsert.ToArray());
                ExecuteQuery(insertString.ToString(), oraParamsInsert.ToArray(), command);
            }

        }

        /// <summary>
        /// Uploads treaty requirement mappings. Each DataTable row gives sum insured from, sum
        /// insured to, an active flag and a display order, all bound as trimmed strings under one
        /// treaty code, treaty detail code and underwriting basis.
        /// </summary>
        public void UploadTreatyMedicalRequirementSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string paramFirst = string.Empty;
            string paramSecond = string.Empty;
            string paramThird = string.Empty;

            // All three items (indices 0, 1 and 2) are read, so a non-empty list needs at least
            // three.
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] ExtraUploadValuesArr = ExtraUploadValues.Split(',');
                paramFirst = ExtraUploadValuesArr[0];  //Treaty Code
                paramSecond = ExtraUploadValuesArr[1];  ///Treaty Detail Code
                paramThird = ExtraUploadValuesArr[2];  //Unw Code
            }
             
            // Replacing here clears only the treaty requirement rows for the chosen treaty,
            // detail and underwriting code.
            if (!AppendRecords)
            {
                OracleParameter[] oraParamsDel =
                {
                    new OracleParameter("ORG_ID", OrgId),
                    new OracleParameter("TREATY_CODE", paramFirst),
                    new OracleParameter("TREATY_DETAIL_CODE", paramSecond),
                    new OracleParameter("UNDWT_BASIS", paramThird)
                };
                DB.DeleteRecord("GLAS_TREATY_REQ_MAP_T", oraParamsDel, command);
            }
             
            // HD_CODE is numbered across the whole org, so codes stay unique within the org.
            StringBuilder QuerySql = new StringBuilder(
                          @"SELECT to_number(" + DBSyntax.NVL + "(MAX(HD_CODE),0)) FROM GLAS_TREATY_REQ_MAP_T where ORG_ID= :ORG_ID");
            OracleParameter[] oraParamsMax =
            {
                new OracleParameter("ORG_ID", OrgId)
            };
            // Because the maximum is org-wide, an org whose highest HD_CODE is 90 gets 91, 92 and
            // so on here, whichever treaty is being uploaded.
            DataTable dataSet = ExecuteBoundQuery(QuerySql.ToString(), oraParamsMax, command);
            int counter = Int32.Parse(dataSet.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                counter = counter + 1;

                string SumFrom = dt.Rows[i][0].ToString().Trim();
                string SumTo = dt.Rows[i][1].ToString().Trim();
                string Active = dt.Rows[i][2].ToString().Trim();
                string DispOrder = dt.Rows[i][3].ToString().Trim();
                
                List<OracleParameter> oraParamsInsert = new List<OracleParameter>();
                oraParamsInsert.Add(new OracleParameter("ORG_ID", OrgId));
                oraParamsInsert.Add(new OracleParameter("TREATY_CODE", paramFirst));
                oraParamsInsert.Add(new OracleParameter("TREATY_DETAIL_CODE", paramSecond));
                    oraParamsInsert.Add(new OracleParameter("UNDWT_BASIS", paramThird));
                // HD_CODE takes the running counter, one above the previous row's value.
                oraParamsInsert.Add(new OracleParameter("HD_CODE", counter));

                oraParamsInsert.Add(new OracleParameter("SUM_INSURED_FROM", SumFrom));
                oraParamsInsert.Add(new OracleParameter("SUM_INSURED_TO", SumTo));
                oraParamsInsert.Add(new OracleParameter("ACTIVE", Active));
                oraParamsInsert.Add(new OracleParameter("DISPLAY_ORDER", DispOrder));

                oraParamsInsert.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                oraParamsInsert.Add(new OracleParameter("CREATION_DATE", DateTime.Now));


                String insertString = DB.GetInsertQueryFromParam("GLAS_TREATY_REQ_MAP_T", oraParamsInsert.ToArray());
                ExecuteQuery(insertString.ToString(), oraParamsInsert.ToArray(), command);
            }
        }

        /// <summary>
        /// Returns the starting age for a new treaty benefit rate band. It takes the largest AGE_TO
        /// already stored for the org, treaty, detail and benefit that is strictly below the given
        /// AGE_TO, and adds one. It returns 0 when there is no such band. With stored bands ending
        /// at 30 and 40, a new AGE_TO of 50 gives 41, 35 gives 31, and 25 gives 0.
        /// </summary>
        public int PreviousAgeTo(string ORG_ID,string TREATY_CODE,string TREATY_DETAIL_CODE,string BENEFIT_CODE,string AGE_TO,OracleCommand command)
        {
            string sql = "select " + DBSyntax.NVL + "(MAX(AGE_TO), 0)   AGE_TO from GLAS_TREATY_BENEFIT_RATES_T  ";

            sql = sql + " Where  ";
            sql = sql + " Org_ID= :ORG_ID  ";
            sql = sql + " AND TREATY_CODE= :TREATY_CODE  ";
            sql = sql + " AND TREATY_DETAIL_CODE= :TREATY_DETAIL_CODE  ";
            sql = sql + " AND BENEFIT_CODE= :BENEFIT_CODE  ";
            // The strict less-than means a stored band with the same AGE_TO as the new one is not
            // treated as its predecessor.
            sql = sql + " and AGE_TO < :AGE_TO";

            OracleParameter[] oraParams =
            {
                new OracleParameter("ORG_ID", ORG_ID),
                new OracleParameter("TREATY_CODE", TREATY_CODE),
                new OracleParameter("TREATY_DETAIL_CODE", TREATY_DETAIL_CODE),
                new OracleParameter("BENEFIT_CODE", BENEFIT_CODE),
                new OracleParameter("AGE_TO", AGE_TO)
            };
            
            // The query runs through ExecuteBoundQuery on the connection of the caller's command.
            DataTable dataSet = ExecuteBoundQuery(sql, oraParams, command);

            if (dataSet.Rows.Count > 0)
            {
                // NVL yields 0 when no lower band exists. That case returns 0 directly, without
                // the +1, so the lowest band starts at age 0 rather than 1.
                if (dataSet.Rows[0]["AGE_TO"].ToString()=="0")
                {
                    return 0;
                }
                else
                {
                    // The text is converted with Convert.ToInt32, and one is added so the new band
                    // begins right after the previous band ends.
                    return Convert.ToInt32(dataSet.Rows[0][0].ToString())+1;
                }
            }
            else 
                return 0;
        }

        /// <summary>
        /// Uploads age-wise treaty benefit rates. Each row gives AGE_TO in column 0, gender in
        /// column 1, smoker type in column 2 and rate in column 3, plus the status and mortality
        /// columns. The band's AGE_FROM is not read from the file; PreviousAgeTo derives it.
        /// </summary>
        public void UploadAgeWiseRates(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string paramFirst = string.Empty;
            string paramSecond = string.Empty;
            string paramThird = string.Empty;

            // Items 0, 1 and 2 are read. The third item is used as BENEFIT_CODE in the delete, the
            // maximum query, the PreviousAgeTo lookup and the insert.
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] ExtraUploadValuesArr = ExtraUploadValues.Split(',');
                paramFirst = ExtraUploadValuesArr[0];  //Treaty Code
                paramSecond = ExtraUploadValuesArr[1];  ///Treaty Detail Code
                paramThird = ExtraUploadValuesArr[2];  //Unw Code
            }

          


            // The replace delete is keyed by org, treaty code, treaty detail code and the benefit
            // code taken from item 2.
            if (!AppendRecords)
            {
                List<OracleParameter> oraParamsDelete = new List<OracleParameter>();
                oraParamsDelete.Add(new OracleParameter("ORG_ID", OrgId));
                oraParamsDelete.Add(new OracleParameter("TREATY_CODE", paramFirst));
                oraParamsDelete.Add(new OracleParameter("TREATY_DETAIL_CODE", paramSecond));
                oraParamsDelete.Add(new OracleParameter("BENEFIT_CODE", paramThird));

                DB.DeleteRecord("GLAS_TREATY_BENEFIT_RATES_T", oraParamsDelete.ToArray(), command);
            };

           



            // RATE_CODE is numbered within the org, treaty, detail and benefit. NVL makes the seed
            // 0 when none exist, so the first uploaded row gets 1.
            StringBuilder QuerySql = new StringBuilder(
                @"SELECT to_number(" + DBSyntax.NVL + "(MAX(RATE_CODE),0)) FROM GLAS_TREATY_BENEFIT_RATES_T where ORG_ID= :ORG_ID and TREATY_CODE= :TREATY_CODE AND TREATY_DETAIL_CODE= :TREATY_DETAIL_CODE AND BENEFIT_CODE= :BENEFIT_CODE");
            OracleParameter[] oraParamsMax =
            {
                new OracleParameter("ORG_ID", OrgId),
                new OracleParameter("TREATY_CODE", paramFirst),
                new OracleParameter("TREATY_DETAIL_CODE", paramSecond),
                new OracleParameter("BENEFIT_CODE", paramThird)
            };
            DataTable dataSet = ExecuteBoundQuery(QuerySql.ToString(), oraParamsMax, command);
            int counter = Int32.Parse(dataSet.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                counter = counter + 1;

                string AgeTo = dt.Rows[i][0].ToString().Trim();
                string Gender = dt.Rows[i][1].ToString().Trim();
                string smoker = dt.Rows[i][2].ToString().Trim();
                string Rate = dt.Rows[i][3].ToString().Trim();
                // The active status is taken from the fifth column (index 4) and the mortality
                // rate from the sixth column (index 5).
                string status = dt.Rows[i][4].ToString().Trim();
                string MorRate = dt.Rows[i][5].ToString().Trim();


                // AGE_FROM comes from a fresh PreviousAgeTo query for every uploaded row, using
                // that row's AgeTo text as the bound limit. With stored bands ending at 20 and 40,
                // a row with AgeTo 60 gets AgeFrom 41.
                int AgeFrom = PreviousAgeTo(OrgId,paramFirst,paramSecond,paramThird, AgeTo,command);


                List<OracleParameter> oraParamsInsert = new List<OracleParameter>();
                oraParamsInsert.Add(new OracleParameter("ORG_ID", OrgId));
                oraParamsInsert.Add(new OracleParameter("TREATY_CODE", paramFirst));
                oraParamsInsert.Add(new OracleParameter("TREATY_DETAIL_CODE", paramSecond));
                oraParamsInsert.Add(new OracleParameter("BENEFIT_CODE", paramThird));
                oraParamsInsert.Add(new OracleParameter("RATE_CODE", counter));
                oraParamsInsert.Add(new OracleParameter("AGE_FROM", AgeFrom));
                oraParamsInsert.Add(new OracleParameter("AGE_TO", AgeTo));
                oraParamsInsert.Add(new OracleParameter("GENDER", Gender));
                oraParamsInsert.Add(new OracleParameter("SMOKER_TYPE", smoker));
                oraParamsInsert.Add(new OracleParameter("ACTIVE", status));
                oraParamsInsert.Add(new OracleParameter("RATE", Rate));
                oraParamsInsert.Add(new OracleParameter("MORTALITY_RATE", MorRate));

              
                oraParamsInsert.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                oraParamsInsert.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
 

                String insertString = DB.GetInsertQueryFromParam("GLAS_TREATY_BENEFIT_RATES_T", oraParamsInsert.ToArray());
                ExecuteQuery(insertString.ToString(), oraParamsInsert.ToArray(), command);
            }
        }

        /// <summary>
        /// Runs a SELECT on a new command created from the caller's command connection, fills a new
        /// DataTable and returns it. The caller's command text and parameters are not changed, and
        /// the new command and adapter are disposed before returning.
        /// </summary>
        private static DataTable ExecuteBoundQuery(string sql, OracleParameter[] parameters, OracleCommand command)
        {
            DataTable result = new DataTable();
            using (OracleCommand queryCommand = command.Connection.CreateCommand())
            {
                queryCommand.CommandText = sql;
                // ODP.NET binds by position unless BindByName is set. Setting it makes each
                // ":NAME" placeholder match the parameter of the same name, so the order of the
                // array need not follow the order of the SQL.
                queryCommand.BindByName = true;
                queryCommand.Parameters.AddRange(parameters);
                using (OracleDataAdapter adapter = new OracleDataAdapter(queryCommand))
                {
                    // DataAdapter.Fill opens the connection if it is closed and returns it to its
                    // earlier state afterwards. The result holds one row per row the query
                    // returns.
                    adapter.Fill(result);
                }
            }
            return result;
        }
    }
     
}
