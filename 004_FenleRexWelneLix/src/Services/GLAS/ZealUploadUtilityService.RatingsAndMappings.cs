/*
 * Loads rows from a DataTable into Oracle setup tables: product medical requirement mappings,
 * rating table headers, bands and detail rates, employment types, attendance machine logs, and
 * sub-product exclusion and condition mappings. Each upload method reads its context keys from the
 * comma-separated ExtraUploadValues string. When AppendRecords is false, most methods first delete
 * the rows that match those keys. Each method then inserts one row per DataTable row, using
 * DB.GetInsertQueryFromParam and ExecuteQuery on the caller's OracleCommand. Several methods
 * number new rows by reading the org's current MAX id once and adding one per row, and every
 * method sets the shared RowCounter to the 1-based row in progress.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using System.Globalization;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class ZealUploadUtilityService
    {
        /// <summary>
        /// Writes requirement-map rows for one main/sub product pair: four positional columns per
        /// row, with a fresh HD_CODE for each. It expects ExtraUploadValues in the form "main,sub".
        /// </summary>
        public void UploadProductSetupMedicalRequirementSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string MainProductCode = string.Empty;
            string SubProductCode = string.Empty;
            string Nationality = string.Empty;
            // An empty string or "0" leaves both codes empty, so the delete and the inserts then
            // use empty strings as key values. A non-empty value with no comma makes IDs[1] throw
            // IndexOutOfRangeException.
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] IDs = ExtraUploadValues.Split(',');
                MainProductCode = IDs[0];
                SubProductCode = IDs[1];
            }
            if (!AppendRecords)
            {
                // The delete key is org, main product and sub product, so replace mode clears only
                // this product pair's rows and leaves other products in the org untouched.
                OracleParameter[] PKParam = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId),
                                                                              new OracleParameter("MAIN_PRODUCT_CODE", MainProductCode),
                                                                              new OracleParameter("SUB_PRODUCT_CODE", SubProductCode)};
                DB.DeleteRecord("IL_SUB_PROD_REQ_MAP_T", PKParam, command);
            }
            // NVL turns an empty table's MAX into 0, so the first row gets code 1. The query is
            // filtered by ORG_ID only, so codes run across all products of the org. Because the
            // delete above runs first on the same command, codes it removed can be handed out
            // again.
            StringBuilder strSQL = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(HD_CODE),0)) FROM IL_SUB_PROD_REQ_MAP_T where ORG_ID= '").Append(EscapeSqlLiteral(OrgId)).Append("'");
            DataTable dtTemp = DB.ExecuteQuery(strSQL.ToString(), command);
            // Int32.Parse throws if the org's maximum code is beyond int range.
            int Code = Int32.Parse(dtTemp.Rows[0][0].ToString());
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // RowCounter is set before any cell is read, so if a later step in this iteration
                // throws, it still holds the number of the failing row.
                RowCounter = i + 1;
                // Worked example: with an org maximum of 41 and three input rows, the rows get
                // codes 42, 43 and 44 in DataTable order.
                Code = Code + 1;
                // Cells are read by position, not by header name, so the sheet's column order must
                // be days from, days to, active, display order. A DBNull cell becomes an empty
                // string through ToString.
                string DaysFrom = dt.Rows[i][0].ToString().Trim();
                string DaysTo = dt.Rows[i][1].ToString().Trim();
                string Active = dt.Rows[i][2].ToString().Trim();
                string DisplayOrder = dt.Rows[i][3].ToString().Trim();

                List<OracleParameter> InsertParams = new List<OracleParameter>();
                InsertParams.Add(new OracleParameter("ORG_ID", OrgId));
                InsertParams.Add(new OracleParameter("MAIN_PRODUCT_CODE", MainProductCode));
                InsertParams.Add(new OracleParameter("SUB_PRODUCT_CODE", SubProductCode));
                InsertParams.Add(new OracleParameter("HD_CODE", Code));
                InsertParams.Add(new OracleParameter("DAYS_FROM", DaysFrom));
                InsertParams.Add(new OracleParameter("DAYS_TO", DaysTo));
                InsertParams.Add(new OracleParameter("ACTIVE", Active));
                InsertParams.Add(new OracleParameter("DISPLAY_ORDER", DisplayOrder));
                // The user name and timestamp are taken again for each row, so rows in one upload
                // can carry slightly different creation times.
                InsertParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                InsertParams.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                // The parameter array drives both the generated column list and the bound values,
                // so names here must match table columns.
                string insertIntoIlRatingTableHeader = DB.GetInsertQueryFromParam("IL_SUB_PROD_REQ_MAP_T", InsertParams.ToArray());
                ExecuteQuery(insertIntoIlRatingTableHeader.ToString(), InsertParams.ToArray(), command);
            }
        }
        /// <summary>
        /// Inserts rating table headers for a "main,sub" product pair. Each row supplies a
        /// description and three flags (year, age, term) in that column order, and each row
        /// receives the next HD_RATE_ID for the org.
        /// </summary>
        public void UploadRatingHeader(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string MainProductCode = string.Empty;
            string SubProductCode = string.Empty;
            // Same key parsing as the medical requirement upload: both codes stay empty for an
            // empty string or "0", and fewer than two comma parts throws.
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] IDs = ExtraUploadValues.Split(',');
                MainProductCode = IDs[0];
                SubProductCode = IDs[1];
            }
            if (!AppendRecords)
            {
                OracleParameter[] PKParam = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId),
                                                                              new OracleParameter("MAIN_PRODUCT_CODE", MainProductCode),
                                                                              new OracleParameter("SUB_PRODUCT_CODE", SubProductCode)};
                // Replace mode removes every header of this product pair. The band and detail
                // tables are separate tables, and this method does not delete rows from them.
                DB.DeleteRecord("IL_RATING_TABLE_HD_T", PKParam, command);
            }
            // HD_RATE_ID continues from the highest id in the whole org, not per product. With no
            // rows it starts at 1.
            StringBuilder strSQL = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(HD_RATE_ID),0)) FROM IL_RATING_TABLE_HD_T where ORG_ID= '").Append(EscapeSqlLiteral(OrgId)).Append("'");
            DataTable dtTemp = DB.ExecuteQuery(strSQL.ToString(), command);
            int HdRateId = Int32.Parse(dtTemp.Rows[0][0].ToString());
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                HdRateId = HdRateId + 1;
                // Flag values are passed as trimmed text without validation, so whatever the sheet
                // holds reaches IS_YEAR, IS_AGE and IS_TERM.
                string ratedesc = dt.Rows[i][0].ToString().Trim();
                string isyear = dt.Rows[i][1].ToString().Trim();
                string isage = dt.Rows[i][2].ToString().Trim();
                string isterm = dt.Rows[i][3].ToString().Trim();

                List<OracleParameter> InsertParams = new List<OracleParameter>();
                InsertParams.Add(new OracleParameter("ORG_ID", OrgId));
                InsertParams.Add(new OracleParameter("MAIN_PRODUCT_CODE", MainProductCode));
                InsertParams.Add(new OracleParameter("SUB_PRODUCT_CODE", SubProductCode));
                InsertParams.Add(new OracleParameter("HD_RATE_ID", HdRateId));
                InsertParams.Add(new OracleParameter("RATE_DESCRIPTION", ratedesc));
                InsertParams.Add(new OracleParameter("IS_YEAR", isyear));
                InsertParams.Add(new OracleParameter("IS_AGE", isage));
                InsertParams.Add(new OracleParameter("IS_TERM", isterm));
                InsertParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                InsertParams.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string insertIntoIlRatingTableHeader = DB.GetInsertQueryFromParam("IL_RATING_TABLE_HD_T", InsertParams.ToArray());
                ExecuteQuery(insertIntoIlRatingTableHeader.ToString(), InsertParams.ToArray(), command);
            }
        }

        /// <summary>
        /// Inserts bands under one rating header and benefit. ExtraUploadValues must hold four
        /// comma-separated parts in the order main product, sub product, header rate id, benefit
        /// code.
        /// </summary>
        public void UploadRatingBands(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string MainProductCode = string.Empty;
            string SubProductCode = string.Empty;
            string HdRateId = string.Empty;
            string BenefitCode = string.Empty;
            // The header id and benefit code are kept as strings straight from the split and are
            // bound as text parameters. A value with fewer than four parts throws on the missing
            // index.
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] IDs = ExtraUploadValues.Split(',');
                MainProductCode = IDs[0];
                SubProductCode = IDs[1];
                HdRateId = IDs[2];
                BenefitCode = IDs[3];
            }
            // The delete key includes the benefit code and the rate header id, so replacing
            // bands clears only the bands of that benefit under this header.
            if (!AppendRecords)
            {
                OracleParameter[] PKParam = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId),
                                                                              new OracleParameter("MAIN_PRODUCT_CODE", MainProductCode),
                                                                              new OracleParameter("SUB_PRODUCT_CODE", SubProductCode),
                                                                              new OracleParameter("HD_RATE_ID", HdRateId),
                                                                              new OracleParameter("BENEFIT_CODE", BenefitCode)};
                DB.DeleteRecord("IL_RATING_TABLE_BANDS_T", PKParam, command);
            }
            // Band ids are numbered from the org-wide maximum of HD_RATE_BAND_ID, so a band id is
            // unique within the org rather than within its header.
            StringBuilder strSQL = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(HD_RATE_BAND_ID),0)) FROM IL_RATING_TABLE_BANDS_T where ORG_ID= '").Append(EscapeSqlLiteral(OrgId)).Append("'");
            DataTable dtTemp = DB.ExecuteQuery(strSQL.ToString(), command);
            int HdRateBandId = Int32.Parse(dtTemp.Rows[0][0].ToString());
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                HdRateBandId = HdRateBandId + 1;
                // Five positional columns: value from, value to, description, effective from,
                // effective to. The effective dates are passed as trimmed strings, not parsed
                // DateTime values, so their format is left to the database conversion.
                string ValFrom = dt.Rows[i][0].ToString().Trim();
                string ValTo = dt.Rows[i][1].ToString().Trim();
                string BandDescription = dt.Rows[i][2].ToString().Trim();
                string EffectiveFrom = dt.Rows[i][3].ToString().Trim();
                string EffectiveTo = dt.Rows[i][4].ToString().Trim();

                List<OracleParameter> InsertParams = new List<OracleParameter>();
                InsertParams.Add(new OracleParameter("ORG_ID", OrgId));
                InsertParams.Add(new OracleParameter("MAIN_PRODUCT_CODE", MainProductCode));
                InsertParams.Add(new OracleParameter("SUB_PRODUCT_CODE", SubProductCode));
                InsertParams.Add(new OracleParameter("HD_RATE_ID", HdRateId));
                InsertParams.Add(new OracleParameter("HD_RATE_BAND_ID", HdRateBandId));
                InsertParams.Add(new OracleParameter("VAL_FROM", ValFrom));
                InsertParams.Add(new OracleParameter("VAL_TO", ValTo));
                InsertParams.Add(new OracleParameter("BANDS_DESCRIPTION", BandDescription));
                InsertParams.Add(new OracleParameter("EFFECTIVE_FROM", EffectiveFrom));
                InsertParams.Add(new OracleParameter("EFFECTIVE_TO", EffectiveTo));
                InsertParams.Add(new OracleParameter("BENEFIT_CODE", BenefitCode));
                InsertParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                InsertParams.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string insertIntoIlRatingTableHeader = DB.GetInsertQueryFromParam("IL_RATING_TABLE_BANDS_T", InsertParams.ToArray());
                ExecuteQuery(insertIntoIlRatingTableHeader.ToString(), InsertParams.ToArray(), command);
            }
        }

        /// <summary>
        /// Inserts detail rates for one band. ExtraUploadValues must hold five parts: main product,
        /// sub product, header rate id, band id, benefit code. Each row carries seven fixed
        /// positional columns and, optionally, payment term, gender and smoker columns found by
        /// header name.
        /// </summary>
        public void UploadRatingSubDetail(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string MainProductCode = string.Empty;
            string SubProductCode = string.Empty;
            string HdRateId = string.Empty;
            string HdRateBandId = string.Empty;
            string BenefitCode = string.Empty;
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] IDs = ExtraUploadValues.Split(',');
                MainProductCode = IDs[0];
                SubProductCode = IDs[1];
                HdRateId = IDs[2];
                HdRateBandId = IDs[3];
                BenefitCode = IDs[4];

            }
            // The delete key reaches down to band and benefit, so replacing detail rates affects
            // one band of one benefit only.
            if (!AppendRecords)
            {
                OracleParameter[] PKParam = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId),
                                                                              new OracleParameter("MAIN_PRODUCT_CODE", MainProductCode),
                                                                              new OracleParameter("SUB_PRODUCT_CODE", SubProductCode),
                                                                              new OracleParameter("HD_RATE_ID", HdRateId),
                                                                              new OracleParameter("HD_RATE_BAND_ID", HdRateBandId),
                                                                              new OracleParameter("BENEFIT_CODE", BenefitCode)
                                                                            };
                DB.DeleteRecord("IL_RATING_TABLE_DETAIL_T", PKParam, command);
            }
            // DTL_RATE_ID continues from the org-wide maximum. If there are no detail rows yet,
            // the first id is 1.
            StringBuilder strSQL = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(DTL_RATE_ID),0)) FROM IL_RATING_TABLE_DETAIL_T where ORG_ID= '").Append(EscapeSqlLiteral(OrgId)).Append("'");
            DataTable dtTemp = DB.ExecuteQuery(strSQL.ToString(), command);
            int DtlRateId = Int32.Parse(dtTemp.Rows[0][0].ToString());
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                DtlRateId = DtlRateId + 1;
                // The seven fixed columns are policy year, age, term, rate, EM rate, RI rate and
                // RI EM rate, read by position 0 to 6.
                string PolicyYear = dt.Rows[i][0].ToString().Trim();
                string Age = dt.Rows[i][1].ToString().Trim();
                string Term = dt.Rows[i][2].ToString().Trim();
                string Rate = dt.Rows[i][3].ToString().Trim();
                string EmRate = dt.Rows[i][4].ToString().Trim();
                string RiRate = dt.Rows[i][5].ToString().Trim();
                string RiEmRate = dt.Rows[i][6].ToString().Trim();
               

                List<OracleParameter> InsertParams = new List<OracleParameter>();
              
                // The optional columns are looked up by name on every row. The column set is the
                // same for the whole table, so each lookup returns the same result each time.
                int PaymentTermOrdinal = -1;
                int GenderOrdinal = -1;
                int SmokerOrdinal = -1;
                // When a sheet lacks one of these headers, its ordinal stays -1 and the matching
                // database column is left out of the insert entirely, rather than being written as
                // an empty string.
                if (dt.Columns.Contains("Payment_Term")) PaymentTermOrdinal = dt.Columns["Payment_Term"].Ordinal;
                if (dt.Columns.Contains("Gender")) GenderOrdinal = dt.Columns["Gender"].Ordinal;
                if (dt.Columns.Contains("Smoker")) SmokerOrdinal = dt.Columns["Smoker"].Ordinal;

                string PaymentTerm = string.Empty;
                string Gender = string.Empty;
                string Smoker = string.Empty;

                if (PaymentTermOrdinal != -1)
                {
                    PaymentTerm = dt.Rows[i][PaymentTermOrdinal].ToString().Trim();
                    // Optional parameters are added before the fixed ones, so when present they
                    // come first in the parameter array passed to the insert builder.
                    InsertParams.Add(new OracleParameter("PAYMENT_TERM", PaymentTerm));

                }
                if (GenderOrdinal != -1)
                {
                    Gender = dt.Rows[i][GenderOrdinal].ToString().Trim();
                    InsertParams.Add(new OracleParameter("GENDER", Gender)); 
                }
                if (SmokerOrdinal != -1)
                {
                    Smoker = dt.Rows[i][SmokerOrdinal].ToString().Trim();
                    InsertParams.Add(new OracleParameter("SMOKER", Smoker));
                }

                // The header and band ids come from ExtraUploadValues, so every row of one upload
                // attaches to the same band.
                InsertParams.Add(new OracleParameter("ORG_ID", OrgId));
                InsertParams.Add(new OracleParameter("MAIN_PRODUCT_CODE", MainProductCode));
                InsertParams.Add(new OracleParameter("SUB_PRODUCT_CODE", SubProductCode));
                InsertParams.Add(new OracleParameter("HD_RATE_ID", HdRateId));
                InsertParams.Add(new OracleParameter("HD_RATE_BAND_ID", HdRateBandId));
                InsertParams.Add(new OracleParameter("DTL_RATE_ID", DtlRateId));
                InsertParams.Add(new OracleParameter("POLICY_YEAR", PolicyYear));
                InsertParams.Add(new OracleParameter("AGE", Age));
                InsertParams.Add(new OracleParameter("TERM", Term));
                InsertParams.Add(new OracleParameter("RATE", Rate));
                InsertParams.Add(new OracleParameter("EM_RATE", EmRate));
                InsertParams.Add(new OracleParameter("RI_RATE", RiRate));
                InsertParams.Add(new OracleParameter("RI_EM_RATE", RiEmRate));
                InsertParams.Add(new OracleParameter("BENEFIT_CODE", BenefitCode));
                InsertParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                InsertParams.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string insertIntoIlRatingTableHeader = DB.GetInsertQueryFromParam("IL_RATING_TABLE_DETAIL_T", InsertParams.ToArray());
                ExecuteQuery(insertIntoIlRatingTableHeader.ToString(), InsertParams.ToArray(), command);
            }
        }
        /// <summary>
        /// Inserts employment types under one employment class, reading a single column per row.
        /// Unlike the product uploads, the whole ExtraUploadValues string is used as the class id
        /// without splitting, and "0" gets no special handling.
        /// </summary>
        public void UploadEmploymentSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string EmploymentClassId = ExtraUploadValues;
            if (!AppendRecords)
            {
                // Replace mode deletes only the types of this class within the org.
                OracleParameter[] PKParam = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId),
                                                                              new OracleParameter("EMPLOYMENT_CLASS_ID", EmploymentClassId)};
                DB.DeleteRecord("EMPLOYMENT_TYPE_T", PKParam, command);
            }
            // EMPLOYMENT_TYPE_ID continues from the org's highest type id across all classes.
            // Example: if the maximum is 7, two rows get 8 and 9.
            StringBuilder strSQL = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(EMPLOYMENT_TYPE_ID),0)) FROM EMPLOYMENT_TYPE_T where ORG_ID= '").Append(EscapeSqlLiteral(OrgId)).Append("'");
            DataTable dtTemp = DB.ExecuteQuery(strSQL.ToString(), command);
            int Code = Int32.Parse(dtTemp.Rows[0][0].ToString());
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                Code = Code + 1;
                string EmploymentType = dt.Rows[i][0].ToString().Trim();

                List<OracleParameter> InsertParams = new List<OracleParameter>();
                InsertParams.Add(new OracleParameter("ORG_ID", OrgId));
                InsertParams.Add(new OracleParameter("EMPLOYMENT_CLASS_ID", EmploymentClassId));
                InsertParams.Add(new OracleParameter("EMPLOYMENT_TYPE_ID", Code));
                InsertParams.Add(new OracleParameter("EMPLOYMENT_TYPE", EmploymentType));
                InsertParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                InsertParams.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string insertIntoIlRatingTableHeader = DB.GetInsertQueryFromParam("EMPLOYMENT_TYPE_T", InsertParams.ToArray());
                ExecuteQuery(insertIntoIlRatingTableHeader.ToString(), InsertParams.ToArray(), command);
            }
        }
        /// <summary>
        /// Loads attendance machine rows with eight positional columns: department, name, machine
        /// employee id, access time, location, employee id, verify code, card number. Rows missing
        /// time, department or name are skipped, and the time text is parsed into a DateTime.
        /// </summary>
        public void UploadAttendenceMachineLog(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            // ExtraVariables is copied from ExtraUploadValues, but the code below does not read
            // it.
            string ExtraVariables = ExtraUploadValues;
            StringBuilder sb = new StringBuilder("");
            if (!AppendRecords)
            {
                // Replace mode clears the log rows of this org only, like the other uploads
                // which delete only rows matching their keys.
                sb = new StringBuilder("DELETE FROM ATTENDANCE_MACHINE_LOG WHERE ORG_ID = '").Append(EscapeSqlLiteral(OrgId)).Append("'");
                // This delete uses raw SQL text rather than a key parameter array, so the org id
                // is escaped before it is concatenated.
                DB.ExecuteDML(sb.ToString(), command);
            }
            // Access times are parsed with en-US rules, so numeric dates are read month first. A
            // text value that cannot be parsed throws FormatException and stops the upload at that
            // row.
            CultureInfo provider = new CultureInfo("en-US");

            // This template list exists only to build the column and placeholder strings once. Its
            // empty values are never bound.
            List<OracleParameter> InsertParams = new List<OracleParameter> {
                new OracleParameter("ORG_ID", ""),
                new OracleParameter("DEPARTMENT", ""),
                new OracleParameter("NAME", ""),
                new OracleParameter("MACHINE_EMP_ID", ""),
                new OracleParameter("DATETIME", ""),
                new OracleParameter("LOCATION_ID", ""),
                new OracleParameter("EMP_ID", ""),
                new OracleParameter("VERIFY_CODE", ""),
                new OracleParameter("CARD_NO", "")};
            // Produces "ORG_ID,DEPARTMENT,...,CARD_NO" and ":ORG_ID,:DEPARTMENT,...,:CARD_NO". The
            // per-row list below must keep the same nine names in the same order, or the
            // placeholders stop matching the bound parameters.
            string InsertParamsNames = string.Join(",", InsertParams.Select(p => p.ParameterName));
            string InsertParamsValues = string.Join(",", InsertParams.Select(p => ":" + p.ParameterName));

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                string Department = dt.Rows[i][0].ToString().Trim();
                string Name = dt.Rows[i][1].ToString().Trim();
                string Code = dt.Rows[i][2].ToString().Trim();
                string AccessTime = dt.Rows[i][3].ToString().Trim();
                string LocationId = dt.Rows[i][4].ToString().Trim();
                string EmpId = dt.Rows[i][5].ToString().Trim();
                string VerifyCode = dt.Rows[i][6].ToString().Trim();
                string CardNo = dt.Rows[i][7].ToString().Trim();

                // Skipped rows still advance RowCounter, so numbering stays aligned with sheet
                // rows. LocationId, EmpId, VerifyCode and CardNo may be empty and are inserted as
                // empty strings.
                if (string.IsNullOrEmpty(AccessTime) || string.IsNullOrEmpty(Department) || string.IsNullOrEmpty(Name)) continue;

                InsertParams = new List<OracleParameter>{
                new OracleParameter("ORG_ID", OrgId),
                new OracleParameter("DEPARTMENT", Department),
                new OracleParameter("NAME", Name),
                new OracleParameter("MACHINE_EMP_ID", Code),
                new OracleParameter("DATETIME", Convert.ToDateTime(AccessTime, provider)),
                new OracleParameter("LOCATION_ID", LocationId),
                new OracleParameter("EMP_ID", EmpId),
                new OracleParameter("VERIFY_CODE", VerifyCode),
                new OracleParameter("CARD_NO", CardNo)};
                // This overload takes the prebuilt name and placeholder strings instead of
                // deriving them from parameters for each row.
                string insertMachineLogs = DB.GetInsertQueryFromParam("ATTENDANCE_MACHINE_LOG", InsertParamsNames, InsertParamsValues);
                ExecuteQuery(insertMachineLogs.ToString(), InsertParams.ToArray(), command);
            }
        }
        /// <summary>
        /// Maps exclusion codes to a sub-product, with each row giving an exclusion code and a
        /// default tag. This method reads AppendRecords but does not delete anything, so rows are
        /// always added to what the table already holds.
        /// </summary>
        public void UploadExclusionMappingSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string SubProductCode = string.Empty;
            // Here the sub-product code is the third comma part, IDs[2], not the second as in the
            // rating uploads. A value with fewer than three parts throws. An empty string or "0"
            // leaves SUB_PRODUCT_ID empty.
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] IDs = ExtraUploadValues.Split(',');
                SubProductCode = IDs[2];
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                string ExCode = dt.Rows[i][0].ToString().Trim();
                string DefaultTag = dt.Rows[i][1].ToString().Trim();

                List<OracleParameter> InsertParams = new List<OracleParameter>();
                InsertParams.Add(new OracleParameter("ORG_ID", OrgId));
                // The code read above is bound under the parameter name SUB_PRODUCT_ID, and that
                // name becomes the inserted column.
                InsertParams.Add(new OracleParameter("SUB_PRODUCT_ID", SubProductCode));
                InsertParams.Add(new OracleParameter("EX_CODE", ExCode));
                InsertParams.Add(new OracleParameter("DEFAULT_TAG", DefaultTag));               
                InsertParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                InsertParams.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string insertIntoTkSubProductExclustionMap = DB.GetInsertQueryFromParam("TK_SUB_PRODUCT_EXCLUSION_MAP_T", InsertParams.ToArray());
                ExecuteQuery(insertIntoTkSubProductExclustionMap.ToString(), InsertParams.ToArray(), command);
            }
        }
        /// <summary>
        /// Maps condition codes to a sub-product, using the same ExtraUploadValues layout as the
        /// exclusion upload: the sub-product is the third part. It also performs no delete.
        /// </summary>
        public void UploadConditionMappingSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string SubProductCode = string.Empty;
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] IDs = ExtraUploadValues.Split(',');
                SubProductCode = IDs[2];
            }
            // Unlike the other MAX lookups, this one is filtered by both org and sub-product code.
            // Both values are escaped before concatenation.
            StringBuilder strSQL = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(CN_CODE),0)) FROM TK_SUB_PRODUCT_CONDITION_MAP_T where ORG_ID= '").Append(EscapeSqlLiteral(OrgId)).Append("' and SUB_PRODUCT_CODE= '").Append(EscapeSqlLiteral(SubProductCode)).Append("' ");
            DataTable dtTemp = DB.ExecuteQuery(strSQL.ToString(), command);
            int Code = Int32.Parse(dtTemp.Rows[0][0].ToString());
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                Code = Code + 1;
                RowCounter = i + 1;
                string CnCode = dt.Rows[i][0].ToString().Trim();
                string DefaultTag = dt.Rows[i][1].ToString().Trim();

                List<OracleParameter> InsertParams = new List<OracleParameter>();
                InsertParams.Add(new OracleParameter("ORG_ID", OrgId));
                InsertParams.Add(new OracleParameter("SUB_PRODUCT_ID", SubProductCode));
                // The condition code from column 0 is bound as EX_CODE, and column 1 is bound as
                // DEFAULT_TAG.
                InsertParams.Add(new OracleParameter("EX_CODE", CnCode));
                InsertParams.Add(new OracleParameter("DEFAULT_TAG", DefaultTag));
                InsertParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                InsertParams.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string insertIntoTkSubProductConditionMap = DB.GetInsertQueryFromParam("TK_SUB_PRODUCT_CONDITION_MAP_T", InsertParams.ToArray());
                ExecuteQuery(insertIntoTkSubProductConditionMap.ToString(), InsertParams.ToArray(), command);
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, and turns
        /// null into an empty string. Example: a'b becomes a''b.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }
    }
}
