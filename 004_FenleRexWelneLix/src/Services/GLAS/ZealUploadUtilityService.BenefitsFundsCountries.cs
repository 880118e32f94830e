/*
 * Loads uploaded setup tables into Oracle for one organisation: benefit types, sub-schemes,
 * charges, income bands, funds and fund prices, document and takaful types, currencies, countries
 * and cities. Each upload method reads its DataTable by column position and runs every statement
 * on the caller's OracleCommand. Unless AppendRecords is true, a method first deletes the rows it
 * owns. It then reads the current highest code, when the table uses one, and inserts each row with
 * the next number plus audit columns. Fund price rows look up the fund code by abbreviation, so
 * the matching fund rows must already exist. Country uploads reject a name that is already stored.
 */
using System;
using System.Data;
using System.Text;
using FenleRex.BelvaVia.Utils;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using DevExpress.XtraReports.Parameters;
using System.Collections.Generic;
using HtmlAgilityPack;
using FenleRex.WelneLix.Services;
using System.Linq;
using System.Web;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class ZealUploadUtilityService
    {

        /// <summary>
        /// Holds the 1-based position of the row being processed in the most recent upload call on
        /// this instance. Every upload method writes to it, and if a row throws, it keeps that
        /// row's number.
        /// </summary>
        private int RowCounter = 0;

        #region Benefit Setup

        /// <summary>
        /// Inserts benefit types for OrgId from columns 0–3 (title, short description, death
        /// benefit, active). Each row gets the next BENEFIT_TYPE_CODE for that organisation.
        /// </summary>
        public void UploadBenefitSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {

            // In replace mode this organisation's benefit types are removed before the max code is
            // read, so the new codes restart from 1.
            if (!AppendRecords)
                DeleteWithOrgOnly("BENEFIT_TYPE_T", OrgId, command);


            // NVL turns the NULL MAX of an organisation with no rows into 0. For example, with a
            // stored maximum of 7, three uploaded rows get codes 8, 9 and 10.
            StringBuilder sb = new StringBuilder("SELECT to_number("+DBSyntax.NVL+"(MAX(BENEFIT_TYPE_CODE),0)) FROM BENEFIT_TYPE_T  where ORG_ID= :ORG_ID");
            OracleParameter[] MaxParams = new OracleParameter[1];
            MaxParams[0] = new OracleParameter("ORG_ID", OrgId);
            DataTable dt1 = DB.ExecuteQuery(sb.ToString(), MaxParams, command);

            // The query returns exactly one row, so Rows[0] always exists; the max must fit in an
            // int for int.Parse to succeed.
            int PkCode = int.Parse(dt1.Rows[0][0].ToString());


            for (var i = 0; i < dt.Rows.Count; i++)
            {
                // The key is incremented before use, so the first inserted row gets max+1.
                PkCode = PkCode + 1;
                RowCounter = i + 1;

                // Cells are read by position, not by header name, so the upload's column order
                // must match exactly; DBNull cells become empty strings.
                string Title = dt.Rows[i][0].ToString();
                string ShortDesc = dt.Rows[i][1].ToString();
                string DeathBenefit = dt.Rows[i][2].ToString();
                string Active = dt.Rows[i][3].ToString();

                List<OracleParameter> Params = new List<OracleParameter>();
                Params.Add(new OracleParameter("ORG_ID", OrgId));
                Params.Add(new OracleParameter("BENEFIT_TYPE_CODE", PkCode));
                Params.Add(new OracleParameter("BENEFIT_TYPE_TITLE", Title));
                Params.Add(new OracleParameter("BENEFIT_TYPE_SHORT_DESC", ShortDesc));
                Params.Add(new OracleParameter("DEATH_BENEFIT", DeathBenefit));
                Params.Add(new OracleParameter("ACTIVE", Active));
                // Audit values are taken per row, so rows in one upload can carry slightly
                // different CREATION_DATE values.
                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                // The insert statement is built from the parameter names, so each parameter name
                // must equal a column of BENEFIT_TYPE_T.
                string InsertQuery = DB.GetInsertQueryFromParam("BENEFIT_TYPE_T", Params.ToArray());
                ExecuteQuery(InsertQuery.ToString(), Params.ToArray(), command);

            }
        }

        #endregion Benefit Setup

        #region Scheme Setup

        /// <summary>
        /// Inserts sub-schemes from columns 0–4. SCHEME_CODE comes from the upload as given, while
        /// SUB_SCHEME_CODE is generated per organisation.
        /// </summary>
        public void UploadSchemeSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {

            if (!AppendRecords)
                DeleteWithOrgOnly("GLAS_SUB_SCHEME_SETUP_T", OrgId, command);


            // The maximum is taken only over this organisation's rows, so different organisations
            // can hold the same SUB_SCHEME_CODE values.
            StringBuilder sb = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(SUB_SCHEME_CODE),0)) FROM GLAS_SUB_SCHEME_SETUP_T  where ORG_ID= :ORG_ID");
            OracleParameter[] MaxParams = new OracleParameter[1];
            MaxParams[0] = new OracleParameter("ORG_ID", OrgId);
            DataTable dt1 = DB.ExecuteQuery(sb.ToString(), MaxParams, command);

            int PkCode = int.Parse(dt1.Rows[0][0].ToString());


            for (var i = 0; i < dt.Rows.Count; i++)
            {
                PkCode = PkCode + 1;
                RowCounter = i + 1;

                string SchemeCode = dt.Rows[i][0].ToString();
                string Description = dt.Rows[i][1].ToString();
                string ShortDesc = dt.Rows[i][2].ToString();
                // Percentage is passed as text; converting it to the column's type is left to the
                // database.
                string Percentage = dt.Rows[i][3].ToString();
                string Active = dt.Rows[i][4].ToString();

                List<OracleParameter> Params = new List<OracleParameter>();
                Params.Add(new OracleParameter("ORG_ID", OrgId));
                Params.Add(new OracleParameter("SCHEME_CODE", SchemeCode));
                Params.Add(new OracleParameter("SUB_SCHEME_CODE", PkCode));
                Params.Add(new OracleParameter("DESCRIPTION", Description));
                Params.Add(new OracleParameter("SHORT_DESC", ShortDesc));
                Params.Add(new OracleParameter("PERCENTAGE", Percentage));
                Params.Add(new OracleParameter("ACTIVE", Active));
                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string InsertQuery = DB.GetInsertQueryFromParam("GLAS_SUB_SCHEME_SETUP_T", Params.ToArray());
                ExecuteQuery(InsertQuery.ToString(), Params.ToArray(), command);

            }
        }

        #endregion Scheme Setup

        #region Charges Setup

        /// <summary>
        /// Inserts charge definitions from thirteen columns (0–12) into TK_CHARGES_SETUP_T with a
        /// generated CHARGE_CODE per organisation.
        /// </summary>
        public void UploadChargesSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {

            // Replace mode clears this organisation's sub-product and sub-class charge rows as
            // well as the charge setup rows, in that order. Those linked rows are not rebuilt
            // here.
            if (!AppendRecords)
            {
                DeleteWithOrgOnly("GLAS_SUB_PRODUCT_CHARGES_T", OrgId, command);
                DeleteWithOrgOnly("TK_SUB_CLASS_CHARGES_T", OrgId, command);
                DeleteWithOrgOnly("TK_CHARGES_SETUP_T", OrgId, command);
            }

            // Regenerated after the deletes, so in replace mode CHARGE_CODE numbering starts again
            // at 1.
            StringBuilder sb = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(CHARGE_CODE),0)) FROM TK_CHARGES_SETUP_T  where ORG_ID= :ORG_ID");
            OracleParameter[] MaxParams = new OracleParameter[1];
            MaxParams[0] = new OracleParameter("ORG_ID", OrgId);
            DataTable dt1 = DB.ExecuteQuery(sb.ToString(), MaxParams, command);

            int PkCode = int.Parse(dt1.Rows[0][0].ToString());


            for (var i = 0; i < dt.Rows.Count; i++)
            {
                PkCode = PkCode + 1;
                RowCounter = i + 1;

                // Column order is description, rate, flat amount, type, rate type, frequency,
                // nature, GL, applied-on, active, remarks, prepaid tag, policy tag.
                string Description = dt.Rows[i][0].ToString();
                string Rate = dt.Rows[i][1].ToString();
                string FlatAmount = dt.Rows[i][2].ToString();
                string Type = dt.Rows[i][3].ToString();
                string RateType = dt.Rows[i][4].ToString();
                string Frequency = dt.Rows[i][5].ToString();
                string Nature = dt.Rows[i][6].ToString();
                string Gl = dt.Rows[i][7].ToString();
                string AppliedOn = dt.Rows[i][8].ToString();
                string Active = dt.Rows[i][9].ToString();
                string Remarks = dt.Rows[i][10].ToString();
                string PrepaidTag = dt.Rows[i][11].ToString();
                string PolicyTag = dt.Rows[i][12].ToString();

                List<OracleParameter> Params = new List<OracleParameter>();
                Params.Add(new OracleParameter("ORG_ID", OrgId));
                Params.Add(new OracleParameter("CHARGE_CODE", PkCode));
                Params.Add(new OracleParameter("CHARGE_DESC", Description));
                Params.Add(new OracleParameter("CHARGE_RATE", Rate));
                Params.Add(new OracleParameter("CHARGE_FLAT_AMT", FlatAmount));
                Params.Add(new OracleParameter("CHARGE_TYPE", Type));
                Params.Add(new OracleParameter("CHARGE_RATE_TYPE", RateType));
                Params.Add(new OracleParameter("CHARGE_FREQUENCY", Frequency));
                Params.Add(new OracleParameter("CHARGE_NATURE", Nature));
                Params.Add(new OracleParameter("CHARGE_GL", Gl));
                Params.Add(new OracleParameter("CHARGE_APPLIED_ON", AppliedOn));
                Params.Add(new OracleParameter("ACTIVE", Active));
                Params.Add(new OracleParameter("REMARKS", Remarks));
                Params.Add(new OracleParameter("PREPAID_TAG", PrepaidTag));
                Params.Add(new OracleParameter("POLICY_TAG", PolicyTag));
                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string InsertQuery = DB.GetInsertQueryFromParam("TK_CHARGES_SETUP_T", Params.ToArray());
                ExecuteQuery(InsertQuery.ToString(), Params.ToArray(), command);

            }
        }

        #endregion Charges Setup

        #region Income Band

        /// <summary>
        /// Inserts income bands from columns 0–3 with a generated BAND_CODE. MIN_INCOME and
        /// MAX_INCOME are stored as given and are not compared with each other or with other bands.
        /// </summary>
        public void UploadIncomeBandSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {

            if (!AppendRecords)
                DeleteWithOrgOnly("GLAS_INCOME_BAND_T", OrgId, command);


            StringBuilder sb = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(BAND_CODE),0)) FROM GLAS_INCOME_BAND_T  where ORG_ID= :ORG_ID");
            OracleParameter[] MaxParams = new OracleParameter[1];
            MaxParams[0] = new OracleParameter("ORG_ID", OrgId);
            DataTable dt1 = DB.ExecuteQuery(sb.ToString(), MaxParams, command);

            int PkCode = int.Parse(dt1.Rows[0][0].ToString());


            for (var i = 0; i < dt.Rows.Count; i++)
            {
                PkCode = PkCode + 1;
                RowCounter = i + 1;

                string BandDesc = dt.Rows[i][0].ToString();
                string MinIncome = dt.Rows[i][1].ToString();
                string MaxIncome = dt.Rows[i][2].ToString();               
                string Active = dt.Rows[i][3].ToString();

                List<OracleParameter> Params = new List<OracleParameter>();
                Params.Add(new OracleParameter("ORG_ID", OrgId));
                Params.Add(new OracleParameter("BAND_CODE", PkCode));
                Params.Add(new OracleParameter("BAND_DESC", BandDesc));
                Params.Add(new OracleParameter("MIN_INCOME", MinIncome));
                Params.Add(new OracleParameter("MAX_INCOME", MaxIncome));
                Params.Add(new OracleParameter("ACTIVE", Active));
                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string InsertQuery = DB.GetInsertQueryFromParam("GLAS_INCOME_BAND_T", Params.ToArray());
                ExecuteQuery(InsertQuery.ToString(), Params.ToArray(), command);

            }
        }

        #endregion Income Band


        #region Fund Setup

        /// <summary>
        /// Inserts funds from columns 0–2 (description, abbreviation, active) with a generated
        /// FUND_CODE. The abbreviation stored here is what UploadFundDetailSetup later uses to find
        /// the fund code.
        /// </summary>
        public void UploadFundSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {

            // Replace mode also clears this organisation's sub-product fund rows before the funds
            // themselves. Existing price history in IL_FUND_PRICE_HISTORY_T is not touched here.
            if (!AppendRecords)
            {
                DeleteWithOrgOnly("GLAS_SUB_PRODUCT_FUND_T", OrgId, command);
                DeleteWithOrgOnly("FUND_SETUP_T", OrgId, command);
            }

            StringBuilder sb = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(FUND_CODE),0)) FROM FUND_SETUP_T  where ORG_ID= :ORG_ID");
            OracleParameter[] MaxParams = new OracleParameter[1];
            MaxParams[0] = new OracleParameter("ORG_ID", OrgId);
            DataTable dt1 = DB.ExecuteQuery(sb.ToString(), MaxParams, command);

            int PkCode = int.Parse(dt1.Rows[0][0].ToString());


            for (var i = 0; i < dt.Rows.Count; i++)
            {
                PkCode = PkCode + 1;
                RowCounter = i + 1;

                
                // Only DBNull is rejected; a cell holding an empty string passes both checks. The
                // abbreviation is checked first, so a row missing both reports the abbreviation.
                if (dt.Rows[i][1] == System.DBNull.Value)
                {
                    throw new CustomException("Fund Abbreviation not found");
                }

                if (dt.Rows[i][0] == System.DBNull.Value)
                {
                    throw new CustomException("Fund Description not found");
                }

                string Description = dt.Rows[i][0].ToString();
                string Abbreviation = dt.Rows[i][1].ToString();
                // The active flag is not checked, so a null cell is stored as an empty string.
                string Active = dt.Rows[i][2].ToString();

                List<OracleParameter> Params = new List<OracleParameter>();
                Params.Add(new OracleParameter("ORG_ID", OrgId));
                Params.Add(new OracleParameter("FUND_CODE", PkCode));
                Params.Add(new OracleParameter("FUND_DESC", Description));
                Params.Add(new OracleParameter("ABBREVIATION", Abbreviation));
                Params.Add(new OracleParameter("ACTIVE", Active)); 
                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string InsertQuery = DB.GetInsertQueryFromParam("FUND_SETUP_T", Params.ToArray());
                ExecuteQuery(InsertQuery.ToString(), Params.ToArray(), command);

            }
        }


        /// <summary>
        /// Inserts fund price history rows from columns 0–2 (fund abbreviation, transaction date,
        /// bid price), each with a generated SERIAL_NO for the organisation.
        /// </summary>
        public void UploadFundDetailSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            // Reset on every accepted row so a code from the previous row never carries over.
            string FundCode = "";

            // Replace mode removes this organisation's entire price history, for every fund,
            // before any row is loaded.
            if (!AppendRecords)
            {
                Oracle.ManagedDataAccess.Client.OracleParameter[] WhereParams = new Oracle.ManagedDataAccess.Client.OracleParameter[1];
                WhereParams[0] = new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", OrgId);
                DB.DeleteRecord("IL_FUND_PRICE_HISTORY_T", WhereParams, command );
            }


            // SERIAL_NO is numbered per organisation, not per fund.
            StringBuilder sb = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(SERIAL_NO),0)) FROM IL_FUND_PRICE_HISTORY_T  where ORG_ID= :ORG_ID");
            OracleParameter[] MaxParams = new OracleParameter[1];
            MaxParams[0] = new OracleParameter("ORG_ID", OrgId);
            DataTable dt1 = DB.ExecuteQuery(sb.ToString(), MaxParams, command);

            int PkCode = int.Parse(dt1.Rows[0][0].ToString());


            for (var i = 0; i < dt.Rows.Count; i++)
            {
                // Rows with no abbreviation or no date are skipped silently. They consume neither
                // a serial number nor a RowCounter update, so serials stay contiguous across the
                // rows that are kept.
                if (dt.Rows[i][0] != System.DBNull.Value && dt.Rows[i][1] != System.DBNull.Value)
                {
                    PkCode = PkCode + 1;
                    RowCounter = i + 1;

                    FundCode = "";
                    string Abbreviation = dt.Rows[i][0].ToString();

                    // The abbreviation match is exact, so the case and spacing must equal what was
                    // stored by UploadFundSetup.
                    string QueryCode = "select fund_code from fund_setup_t where org_id=:ORG_ID and Abbreviation=:ABBREVIATION";
                    OracleParameter[] CodeParams = new OracleParameter[2];
                    CodeParams[0] = new OracleParameter("ORG_ID", OrgId);
                    CodeParams[1] = new OracleParameter("ABBREVIATION", Abbreviation);
                    DataTable dtFund = DB.ExecuteQuery(QueryCode, CodeParams, command);

                    // If several funds share the abbreviation, the first row returned supplies the
                    // code; if none match, the whole upload stops at this row.
                    if (dtFund.Rows.Count > 0)
                    {
                        FundCode = dtFund.Rows[0][0].ToString();
                    }
                    else
                    {
                        throw new CustomException("Not a valid abbreviation");
                    }


                    // The cell text has any time part after the first space dropped, and
                    // GetValidDate then zero-pads day and month. For example, "5/3/Y 00:00:00"
                    // becomes "5/3/Y" and then "05/03/Y".
                    string TransactionDate = GetValidDate(dt.Rows[i][1].ToString().Split(' ')[0]);
                    string BidPrice = dt.Rows[i][2].ToString();

                    // Runs before the insert on the same command, so a date repeated later in the
                    // same upload is also rejected, because the earlier row is already visible.
                    ValidateTransactionDate(OrgId, FundCode, TransactionDate, command);

                    List<OracleParameter> Params = new List<OracleParameter>();
                    Params.Add(new OracleParameter("ORG_ID", OrgId));
                    Params.Add(new OracleParameter("SERIAL_NO", PkCode));
                    Params.Add(new OracleParameter("FUND_CODE", FundCode));
                    // The padded string is parsed back into a date with the dd/MM/yyyy pattern,
                    // which matches the two-digit form GetValidDate produces.
                    Params.Add(new OracleParameter("TRANSACTION_DATE", TransactionDate.ToDateTime("dd/MM/yyyy")));
                    Params.Add(new OracleParameter("BID_PRICE", BidPrice));
                    Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                    Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                    string InsertQuery = DB.GetInsertQueryFromParam("IL_FUND_PRICE_HISTORY_T", Params.ToArray());
                    ExecuteQuery(InsertQuery.ToString(), Params.ToArray(), command);

                }

            }
        }

        /// <summary>
        /// Throws when the fund already has a price row whose transaction date, formatted as text,
        /// equals TransactionDate, giving one price per fund per day within an organisation.
        /// </summary>
        public void ValidateTransactionDate(string OrgId, string FundCode, string TransactionDate, OracleCommand command)
        {

            // The stored date is formatted with DateFormats.DD_MM_YYYY and compared as text. A
            // match therefore needs that format to produce the same layout as the padded string
            // from GetValidDate.
            string ValidateTransDateQry = "select count(*) from IL_FUND_PRICE_HISTORY_T WHERE ORG_ID=:ORG_ID AND FUND_CODE=:FUND_CODE" + @"
             AND TO_CHAR(TRANSACTION_DATE,'" + DateFormats.DD_MM_YYYY + "')=:TRANSACTION_DATE";

            OracleParameter[] ValidateParams = new OracleParameter[3];
            ValidateParams[0] = new OracleParameter("ORG_ID", OrgId);
            ValidateParams[1] = new OracleParameter("FUND_CODE", FundCode);
            ValidateParams[2] = new OracleParameter("TRANSACTION_DATE", TransactionDate);

            // count(*) always returns one row, so indexing Rows[0][0] is safe from empty results.
            int duplicateTransDateCount = System.Convert.ToInt32(DB.ExecuteQuery(ValidateTransDateQry, ValidateParams, command).Rows[0][0].ToString());

            if (duplicateTransDateCount > 0)
                throw new CustomException("Transaction Date '" + TransactionDate + "' Already added");

        }


        /// <summary>
        /// Zero-pads the day and month of a slash-separated date string and leaves the third part
        /// unchanged. The input must have at least three parts, and the first two must be integers.
        /// </summary>
        public string GetValidDate(string d)
        {
            string[] Param = d.Split('/');

            string rawDate = "";

            // Convert.ToInt32 throws FormatException for non-numeric text, and a missing part
            // throws IndexOutOfRangeException, which ends the surrounding upload.
            int dayValue = System.Convert.ToInt32(Param[0]);
            int monthValue = System.Convert.ToInt32(Param[1]);

            // Only values 1–9 get a leading zero. 0 or a negative value is written as is, and
            // values of 10 or more are unchanged, so 12 stays "12".
            if (dayValue > 0 && dayValue < 10)
            {
                rawDate = "0" + dayValue.ToString();
            }
            else
            {
                rawDate = dayValue.ToString();
            }

            rawDate = rawDate + "/";

            if (monthValue > 0 && monthValue < 10)
            {
                rawDate = rawDate + ("0" + monthValue.ToString());
            }
            else
            {
                rawDate = rawDate + (monthValue.ToString());
            }

            // The year part is copied verbatim, including any trailing text that survived the
            // earlier split on spaces.
            rawDate = rawDate + "/" + Param[2];
            return rawDate;
        }


        #endregion Fund Setup

        #region Document Type Setup

        /// <summary>
        /// Inserts document types from columns 0–2. DOCUMENT_TYPE comes straight from the upload
        /// with no generated key and no duplicate check in this method.
        /// </summary>
        public void UploadDocumentTypeSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {

            if (!AppendRecords)
                DeleteWithOrgOnly("DOCUMENT_TYPE_SETUP_T", OrgId, command);

            for (var i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;

                string DocumentType = dt.Rows[i][0].ToString();
                string Description = dt.Rows[i][1].ToString();
                string Active = dt.Rows[i][2].ToString();

                List<OracleParameter> Params = new List<OracleParameter>();
                Params.Add(new OracleParameter("ORG_ID", OrgId));
                Params.Add(new OracleParameter("DOCUMENT_TYPE", DocumentType));
                Params.Add(new OracleParameter("DESCRIPTION", Description));
                Params.Add(new OracleParameter("ACTIVE", Active));
                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string InsertQuery = DB.GetInsertQueryFromParam("DOCUMENT_TYPE_SETUP_T", Params.ToArray());
                ExecuteQuery(InsertQuery.ToString(), Params.ToArray(), command);

            }
        }

        #endregion Document Type Setup

        #region Takaful Type Setup

        /// <summary>
        /// Inserts takaful types from columns 0–2. The type code is taken from the upload as given,
        /// and no generated key is used.
        /// </summary>
        public void UploadTakafulTypeSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {

            if (!AppendRecords)
                DeleteWithOrgOnly("TAKAFUL_TYPE_SETUP_T", OrgId, command);


            for (var i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;

                string TakafulType = dt.Rows[i][0].ToString();
                string Description = dt.Rows[i][1].ToString();
                string Active = dt.Rows[i][2].ToString();

                List<OracleParameter> Params = new List<OracleParameter>();
                Params.Add(new OracleParameter("ORG_ID", OrgId));
                Params.Add(new OracleParameter("TAKAFUL_TYPE", TakafulType));
                Params.Add(new OracleParameter("DESCRIPTION", Description));
                Params.Add(new OracleParameter("ACTIVE", Active));
                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string InsertQuery = DB.GetInsertQueryFromParam("TAKAFUL_TYPE_SETUP_T", Params.ToArray());
                ExecuteQuery(InsertQuery.ToString(), Params.ToArray(), command);

            }
        }

        #endregion Takaful Type Setup


        #region Currency Setup

        /// <summary>
        /// Inserts currencies from columns 0–2 (code, name, base-currency flag). Each row is
        /// stamped with OrgId.
        /// </summary>
        public void UploadCurrencySetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            StringBuilder sb = new StringBuilder("");

            // This delete has no ORG_ID filter, so replace mode clears currency rows for every
            // organisation, not only OrgId.
            if (!AppendRecords)
            {
                sb = new StringBuilder("delete from CURRENCY_SETUP_T");
                DB.ExecuteDML(sb.ToString(), command);
            }


            for (var i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;

                string CurrencyCode = dt.Rows[i][0].ToString();
                string CurrencyName = dt.Rows[i][1].ToString();
                string BaseCurrency = dt.Rows[i][2].ToString();

                List<OracleParameter> Params = new List<OracleParameter>();
                Params.Add(new OracleParameter("ORG_ID", OrgId));
                Params.Add(new OracleParameter("CURRENCY_CODE", CurrencyCode));
                Params.Add(new OracleParameter("CURRENCY_NAME", CurrencyName));
                Params.Add(new OracleParameter("BASE_CURRENCY_FLAG", BaseCurrency));
                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string InsertQuery = DB.GetInsertQueryFromParam("CURRENCY_SETUP_T", Params.ToArray());
                ExecuteQuery(InsertQuery.ToString(), Params.ToArray(), command);
            }
        }

        #endregion Currency Setup

        #region Country Setup

        /// <summary>
        /// Inserts countries from columns 0–2 (name, active, prefix) with a generated COUNTRY_CODE.
        /// Countries are not tied to an organisation: no ORG_ID is stored or filtered.
        /// </summary>
        public void UploadCountrySetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            StringBuilder sb = new StringBuilder("");

            // Replace mode empties the city, state and country tables entirely, in that order, so
            // all cities and states are gone after a country reload.
            if (!AppendRecords)
            {
                sb = new StringBuilder("delete from COUNTRY_CITY_T");
                DB.ExecuteDML(sb.ToString(), command);

                sb = new StringBuilder("delete from COUNTRY_STATE_T");
                DB.ExecuteDML(sb.ToString(), command);

                sb = new StringBuilder("delete from COUNTRY");
                DB.ExecuteDML(sb.ToString(), command);
            }


            // The maximum spans the whole COUNTRY table, so codes are unique across all countries
            // rather than per organisation.
            sb = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(COUNTRY_CODE),0)) FROM COUNTRY ");
            DataTable dt1 = DB.ExecuteQuery(sb.ToString(), command);

            int PkCode = int.Parse(dt1.Rows[0][0].ToString());


            for (var i = 0; i < dt.Rows.Count; i++)
            {
                PkCode = PkCode + 1;
                RowCounter = i + 1;

                string CountryDesc = dt.Rows[i][0].ToString();
                // DBNull.ToString() gives an empty string, so this rejects both missing and blank
                // names.
                if (string.IsNullOrEmpty(CountryDesc))
                {
                    throw new CustomException("Country name not found.");
                }

                string Active = dt.Rows[i][1].ToString();
                string CountryPrefix = dt.Rows[i][2].ToString();
                // Runs before the insert on the same command, so a name repeated later in the same
                // upload is rejected as well as one already stored.
                CheckForDuplicateCountryName(CountryDesc, command);

                List<OracleParameter> Params = new List<OracleParameter>();
                Params.Add(new OracleParameter("COUNTRY_CODE", PkCode));
                Params.Add(new OracleParameter("COUNTRY_DESC", CountryDesc)); 
                Params.Add(new OracleParameter("SEC_ACTIVE_FLAG", Active));
                Params.Add(new OracleParameter("COUNTRY_PREFIX", CountryPrefix));
                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string InsertQuery = DB.GetInsertQueryFromParam("COUNTRY", Params.ToArray());
                ExecuteQuery(InsertQuery.ToString(), Params.ToArray(), command);

            }
        }


        /// <summary>
        /// Throws if any stored country name equals CountryDesc, ignoring case, so "Kenya" and
        /// "KENYA" count as the same.
        /// </summary>
        public void CheckForDuplicateCountryName(string CountryDesc, OracleCommand command)
        {
            string Query = "select 'y' from COUNTRY ";
            Query = Query + " where upper(COUNTRY_DESC) = upper(:COUNTRY_DESC) ";

            OracleParameter[] QueryParams = new OracleParameter[1];
            QueryParams[0] = new OracleParameter("COUNTRY_DESC", CountryDesc);

            DataTable dt = DB.ExecuteQuery(Query, QueryParams, command);
            if (dt.Rows.Count > 0)
            {
                throw new CustomException("Country Exists with Description: " + CountryDesc);
            }
        }



        #endregion



        #region City Setup

        /// <summary>
        /// Inserts cities from columns 0–3 (country code, state code, name, service provider) with
        /// a generated CITY_CODE. The table must have at least one row, because the first row is
        /// read before the loop.
        /// </summary>
        public void UploadCitySetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            StringBuilder sb = new StringBuilder("");

            // Only the first row's country and state decide which cities replace mode deletes.
            // Cities of other states named in later rows are kept.
            string CountryCode = dt.Rows[0][0].ToString();
            string StateCode = dt.Rows[0][1].ToString();

            if (!AppendRecords)
            {
                Oracle.ManagedDataAccess.Client.OracleParameter[] WhereParams = new Oracle.ManagedDataAccess.Client.OracleParameter[2];
                WhereParams[0] = new Oracle.ManagedDataAccess.Client.OracleParameter("COUNTRY_CODE", CountryCode);
                WhereParams[1] = new Oracle.ManagedDataAccess.Client.OracleParameter("STATE_CODE", StateCode);
                sb = new StringBuilder("delete from COUNTRY_CITY_T where COUNTRY_CODE=:COUNTRY_CODE And STATE_CODE=:STATE_CODE");
                DB.ExecuteDML(sb.ToString(), WhereParams, command);
            }


            // CITY_CODE is numbered across all cities, not per state, so one number never repeats
            // between states.
            sb = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(CITY_CODE),0)) FROM COUNTRY_CITY_T ");
            DataTable dt1 = DB.ExecuteQuery(sb.ToString(), command);

            int PkCode = int.Parse(dt1.Rows[0][0].ToString());


            for (var i = 0; i < dt.Rows.Count; i++)
            {
                PkCode = PkCode + 1;
                RowCounter = i + 1;

                // Each row supplies its own country and state, which are stored as given without
                // checking that they exist.
                CountryCode = dt.Rows[i][0].ToString();
                StateCode = dt.Rows[i][1].ToString();
                // The generated number is stored as text, for example PkCode 41 becomes "41".
                string CityCode = PkCode + "";
                string CityName = dt.Rows[i][2].ToString();
                string ServiceProvider = dt.Rows[i][3].ToString();

                List<OracleParameter> Params = new List<OracleParameter>();
                Params.Add(new OracleParameter("COUNTRY_CODE", CountryCode));
                Params.Add(new OracleParameter("STATE_CODE", StateCode));
                Params.Add(new OracleParameter("CITY_CODE", CityCode));
                Params.Add(new OracleParameter("CITY_NAME", CityName));
                Params.Add(new OracleParameter("SERVICE_PROVIDER", ServiceProvider));
                Params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                Params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string InsertQuery = DB.GetInsertQueryFromParam("COUNTRY_CITY_T", Params.ToArray());
                ExecuteQuery(InsertQuery.ToString(), Params.ToArray(), command);

            }
        }



        #endregion

    }
}
