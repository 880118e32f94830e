/*
 * Loads spreadsheet rows, held in a DataTable, into general-ledger voucher tables through a shared
 * OracleCommand. The combined upload walks the rows in order. It uses three remembered keys and a
 * fresh-voucher flag to group consecutive rows into one voucher header with a generated number,
 * one or two detail lines per distinct serial, and a sub-ledger line per distinct sub-ledger
 * serial. Agent and channel codes are turned into ids by a helper that queries on the caller's
 * connection and transaction. The header-only upload inserts one header per row, with every value
 * taken from the sheet.
 */
using DevExpress.Data.Filtering;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Services.GLApp;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class ZealUploadUtilityService
    {
        #region BulkUploadVoucherEntrySL

        /// <summary>
        /// Rows are read by column position, not by header name: 0 voucher grouping key, 1 voucher
        /// date, 2 amount, 3 type, 4 description, 5 detail serial, 6 line text, 7 cost center, 8
        /// account, 9 offset account, 10 debit, 11 credit, 12 to 16 instrument and tax fields, 17
        /// to 25 BU, LOB, location, employee, policy, channel, agent and claim, and 26 to 31 the
        /// sub-ledger type, code, serial, text, debit and credit. Each insert goes through
        /// ExecuteQuery on the given command, so an exception leaves the earlier rows' statements
        /// already executed on it.
        /// </summary>
        public void BulkUploadVoucherEntryHeaderDetailSL(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            string Voucherno = "";
            string Voucherbranch = "";
            // CheckDubHeader, CheckDubDetail and CheckDubSLDetail remember the column 0, 5 and 28
            // values last inserted. A row adds a header, detail or sub-ledger line only when its
            // value differs from the remembered one, which lets several consecutive sheet rows
            // share one voucher or one detail line.
            string CheckDubHeader = "1";
            string CheckDubDetail = "1";
            string CheckDubSLDetail = "1";
            // IsHeaderFreshInsert is "Y" for the first row and again for any row that started a
            // new voucher, and it is reset to "N" at the end of every processed row. While it is
            // "Y", the detail and sub-ledger inserts skip the duplicate comparison.
            string IsHeaderFreshInsert = "Y";
            // These live outside the loop, so rows that continue the same voucher reuse the number
            // and reference generated for its first row.
            string VoucherNo = "";
            string VoucherRefNo = "";

            // ExtraUploadValues is read as two comma-separated values: the first goes to
            // Voucherno, which becomes the header ORG_ID, and the second to Voucherbranch. When it
            // is empty or "0", both stay empty and Convert.ToInt32 on them below throws a
            // FormatException on the first processed row. A single value without a comma makes
            // x[1] throw an IndexOutOfRangeException.
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] x = ExtraUploadValues.Split(',');
                Voucherno = x[0];
                Voucherbranch = x[1];
            }

            int RowCount = 0;

            // This culture is applied where a string is parsed, which here is the instrument date;
            // the voucher date is parsed without it.
            CultureInfo enUS = new CultureInfo("en-US");


            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string CostCenterCode = dt.Rows[i][7].ToString().Trim();
                string BUGentry = dt.Rows[i][17].ToString().Trim();
                string CompanyLocation = dt.Rows[i][19].ToString().Trim();

                // An empty cost center ends the whole method quietly, without an exception, so a
                // blank row stops the upload and the rows after it are never read.
                if (string.IsNullOrEmpty(CostCenterCode))
                    return;

                // Rows that have a cost center still pass through CheckMandatoryField together
                // with BU and location; a false result reaches the else branch at the bottom and
                // aborts the upload with an error.
                bool checkMandatory = CheckMandatoryField(CostCenterCode, BUGentry, CompanyLocation);


                if (checkMandatory)
                {
                    RowCount++;
                    // RowCounter holds the 1-based index of the row being processed, so it still
                    // identifies that row if a later step throws.
                    RowCounter = i + 1;

                    // Convert.ToDateTime(string) parses column 1 with the current thread culture,
                    // and an empty cell throws a FormatException here. The later call receives the
                    // already parsed DateTime, so VoucherDate always equals d1_dt and the en-US
                    // culture does not change it.
                    DateTime d1_dt = Convert.ToDateTime(dt.Rows[i][1].ToString().Trim());
                    DateTime? VoucherDate = null;
                    if (!string.IsNullOrEmpty(dt.Rows[i][1].ToString().Trim()))
                    {
                        VoucherDate = Convert.ToDateTime(d1_dt, enUS);
                    }

                    // The fiscal year is the calendar year of the voucher date as four-digit text,
                    // not a value taken from the sheet.
                    int d1_year = d1_dt.Year;

                    string fiscalYear = d1_year.ToString();

                    string VoucherAmount = dt.Rows[i][2].ToString().Trim();
                    string VoucherType = dt.Rows[i][3].ToString().Trim();
                    string VoucherDescription = dt.Rows[i][4].ToString().Trim();

                    // The model carries only the key fields handed to GetNewDocNo and GetRefNo,
                    // with VOUCHER_DATE passed as dd/MM/yyyy text.
                    VoucherHeaderModel voucherHeaderModel = new VoucherHeaderModel();
                    voucherHeaderModel.ORG_ID = Convert.ToInt32(Voucherno);
                    voucherHeaderModel.BRANCH_ID = Convert.ToInt32(Voucherbranch);
                    voucherHeaderModel.VOUCHER_TYPE = VoucherType;
                    voucherHeaderModel.FISCAL_YEAR = fiscalYear;
                    voucherHeaderModel.VOUCHER_DATE = VoucherDate.Value.ToString("dd/MM/yyyy");

                    // Generate Voucher No
                    if (dt.Rows[i][0].ToString().Length > 0)
                    {
                        // A new number and reference are fetched for the first row and whenever
                        // column 0 differs from the last inserted header key. For example, keys A,
                        // A, B give one number for both A rows and a second number for B. When
                        // column 0 is empty, the previous row's VoucherNo is kept.
                        if (CheckDubHeader != dt.Rows[i][0].ToString() || IsHeaderFreshInsert == "Y")
                        {
                            VoucherNo = VoucherHeaderUtility.GetNewDocNo(voucherHeaderModel, command);
                            voucherHeaderModel.VOUCHER_NO = VoucherNo;
                            VoucherRefNo = VoucherHeaderUtility.GetRefNo(voucherHeaderModel, VoucherHeaderUtility.RefNoKey, command);
                        }
                    }

                    // Insert into header table

                    string VoucherStatus = "D";
                    // The header row is written with status "D" and the creating user and time.
                    // ORG_ID here comes from ExtraUploadValues, whereas the detail rows below bind
                    // the OrgId argument.
                    List<OracleParameter> parms = new List<OracleParameter>();
                    parms.Add(new OracleParameter("ORG_ID", Voucherno));
                    parms.Add(new OracleParameter("BRANCH_ID", Voucherbranch));
                    parms.Add(new OracleParameter("VOUCHER_TYPE", VoucherType));
                    parms.Add(new OracleParameter("FISCAL_YEAR", fiscalYear));
                    parms.Add(new OracleParameter("VOUCHER_NO", VoucherNo));
                    parms.Add(new OracleParameter("VOUCHER_AMOUNT", VoucherAmount));
                    parms.Add(new OracleParameter("VOUCHER_DESCRIPTION", VoucherDescription));
                    parms.Add(new OracleParameter("VOUCHER_STATUS", VoucherStatus));
                    parms.Add(new OracleParameter("VOUCHER_REF_NO", VoucherRefNo));
                    parms.Add(new OracleParameter("VOUCHER_DATE", VoucherDate));
                    parms.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                    parms.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                    // The statement is built on every row but executed only in the branches below.
                    string HeaderInsQueryParamArr = DB.GetInsertQueryFromParam("GL_VOUCHER_HEADER_T", parms.ToArray());

                    #region Insert into header table

                    // The first processed row always inserts a header, even when column 0 is
                    // empty. Later rows insert one only when column 0 is non-empty and changes,
                    // and they then set IsHeaderFreshInsert back to "Y" so this row's detail and
                    // sub-ledger steps treat it as the start of a voucher.
                    if (IsHeaderFreshInsert == "Y")
                    {
                        ExecuteQuery(HeaderInsQueryParamArr.ToString(), parms.ToArray(), command);
                        CheckDubHeader = dt.Rows[i][0].ToString();

                    }
                    else if (dt.Rows[i][0].ToString().Length > 0)
                    {
                        if (CheckDubHeader != dt.Rows[i][0].ToString())
                        {
                            ExecuteQuery(HeaderInsQueryParamArr.ToString(), parms.ToArray(), command);
                            CheckDubHeader = dt.Rows[i][0].ToString();
                            IsHeaderFreshInsert = "Y";
                        }
                    }
                    #endregion
                    // End header table

                    string SRNo = dt.Rows[i][5].ToString().Trim();
                    string LineDesc = dt.Rows[i][6].ToString().Trim();
                    string CoACode = dt.Rows[i][8].ToString().Trim();
                    string offset_coa_code = dt.Rows[i][9].ToString().Trim();
                    // Empty debit or credit cells become the text "0". The check that both are
                    // zero compares text, so only blank cells or a literal "0" trip it; a value
                    // such as "0.00" passes.
                    string DepTotAdv = dt.Rows[i][10].ToString().Trim() != "" ? dt.Rows[i][10].ToString() : "0";
                    string WLAccCode = dt.Rows[i][11].ToString().Trim() != "" ? dt.Rows[i][11].ToString() : "0";
                    if (DepTotAdv == "0" && WLAccCode == "0")
                        throw new CustomException("Debit And Credit Both Value Should Not Be 0"); //show error message

                    string InsType = dt.Rows[i][12].ToString().Trim();
                    string InsNo = dt.Rows[i][13].ToString().Trim();
                    string InsDate = dt.Rows[i][14].ToString().Trim();
                    string InsNarr = dt.Rows[i][15].ToString().Trim();
                    string TaxDCode = dt.Rows[i][16].ToString().Trim();

                    string BU = dt.Rows[i][17].ToString().Trim();
                    string LOB = dt.Rows[i][18].ToString().Trim();
                    string Location = dt.Rows[i][19].ToString().Trim();
                    string EMP = dt.Rows[i][20].ToString().Trim();

                    string POL_No = dt.Rows[i][21].ToString().Trim();
                    string POL_Year = dt.Rows[0][22].ToString().Trim();
                    string CHN = dt.Rows[i][23].ToString().Trim();
                    string AGENT = dt.Rows[i][24].ToString().Trim();
                    string Claim_No = dt.Rows[i][25].ToString().Trim();
                    // The currency is fixed and the rate is 1, so the foreign-currency amounts
                    // bound below are the same texts as the base-currency ones.
                    string FCL = "PKR";
                    string exchangerate = "1";

                    // An empty instrument date stays null and binds a null INSTRUMENT_DATE. A
                    // non-empty one is parsed with the en-US culture, so a numeric date is read
                    // month first.
                    DateTime? InsDate_dt = null;
                    if (!string.IsNullOrEmpty(InsDate))
                    {
                        InsDate_dt = Convert.ToDateTime(InsDate, enUS);
                    }

                    // detail

                    List<OracleParameter> parms_detail = new List<OracleParameter>();
                    parms_detail.Add(new OracleParameter("ORG_ID", OrgId));
                    parms_detail.Add(new OracleParameter("BRANCH_ID", Voucherbranch));
                    parms_detail.Add(new OracleParameter("VOUCHER_TYPE", VoucherType));
                    parms_detail.Add(new OracleParameter("FISCAL_YEAR", fiscalYear));
                    parms_detail.Add(new OracleParameter("VOUCHER_NO", VoucherNo));
                    parms_detail.Add(new OracleParameter("DETAIL_SR_NO", SRNo));
                    parms_detail.Add(new OracleParameter("COST_CENTER_CODE", CostCenterCode));
                    parms_detail.Add(new OracleParameter("ROW_DESCRIPTION", LineDesc));
                    parms_detail.Add(new OracleParameter("COA_CODE", CoACode));
                    parms_detail.Add(new OracleParameter("DEBIT_BASE_CURR", DepTotAdv));
                    parms_detail.Add(new OracleParameter("CREDIT_BASE_CURR", WLAccCode));
                    parms_detail.Add(new OracleParameter("CURRENCY_CODE", FCL));
                    parms_detail.Add(new OracleParameter("EXCHANGE_RATE", exchangerate));
                    parms_detail.Add(new OracleParameter("DEBIT_FOREIGN_CURR", DepTotAdv));
                    parms_detail.Add(new OracleParameter("CREDIT_FOREIGN_CURR", WLAccCode));
                    parms_detail.Add(new OracleParameter("INSTRUMENT_TYPE", InsType));
                    parms_detail.Add(new OracleParameter("INSTRUMENT_DATE", InsDate_dt));
                    parms_detail.Add(new OracleParameter("INSTRUMENT_NUMBER", InsNo));
                    parms_detail.Add(new OracleParameter("INSTRUMENT_NARRATION", InsNarr));

                    parms_detail.Add(new OracleParameter("TAX_DETAIL_CODE", TaxDCode));

                    parms_detail.Add(new OracleParameter("POLICY_YEAR", POL_Year));
                    parms_detail.Add(new OracleParameter("POLICY_NO", POL_No));
                    parms_detail.Add(new OracleParameter("CLAIM_NO", Claim_No));

                    parms_detail.Add(new OracleParameter("BU", BU));
                    parms_detail.Add(new OracleParameter("LOB", LOB));
                    parms_detail.Add(new OracleParameter("LOCATION", Location));
                    parms_detail.Add(new OracleParameter("EMPLOYEE", EMP));

                    // The agent and channel codes from columns 24 and 23 are replaced by ids found
                    // through GetLookupValue within the same transaction. The resolved ids are
                    // bound as AGENT and CHANNEL on the offset line's parameters.
                    if (!string.IsNullOrEmpty(AGENT))
                    {
                        AGENT = GetLookupValue("SELECT AGENT_ID FROM AM_AGENT_T WHERE AGENT_CODE = :AGENT_CODE", "AGENT_CODE", AGENT, command);
                    }

                    if (!string.IsNullOrEmpty(CHN))
                    {
                        CHN = GetLookupValue("SELECT CHANNEL_ID FROM AM_DISTRIBUTION_CHANNEL_T WHERE CHANNEL_SHORT_CODE = :CHANNEL_SHORT_CODE", "CHANNEL_SHORT_CODE", CHN, command);
                    }

                    parms_detail.Add(new OracleParameter("OFFSET_COA_CODE", offset_coa_code));
                    parms_detail.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                    parms_detail.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                    string DetailInsQueryParamArr = DB.GetInsertQueryFromParam("GL_VOUCHER_DETAIL_T", parms_detail.ToArray());

                    #region Insert into detail table

                    // For a fresh voucher the detail line is inserted without comparing serials.
                    // Otherwise it is inserted only when column 5 differs from the last inserted
                    // detail serial, so a repeated serial within one voucher adds just a
                    // sub-ledger line.
                    if (IsHeaderFreshInsert == "Y")
                    {
                        ExecuteQuery(DetailInsQueryParamArr.ToString(), parms_detail.ToArray(), command);
                        CheckDubDetail = dt.Rows[i][5].ToString();

                        // A non-empty offset account adds a mirrored line with the serial plus
                        // one, the offset account, and debit and credit swapped. For example,
                        // serial 3 with debit 500 and credit 0 gives serial 4 on the offset
                        // account with debit 0 and credit 500. Convert.ToInt32 throws if the
                        // serial is not an integer.
                        if (!string.IsNullOrEmpty(offset_coa_code))
                        {
                            SRNo = (Convert.ToInt32(SRNo) + 1).ToString();

                            List<OracleParameter> parms_detail_off = new List<OracleParameter>();
                            parms_detail_off.Add(new OracleParameter("ORG_ID", OrgId));
                            parms_detail_off.Add(new OracleParameter("BRANCH_ID", Voucherbranch));
                            parms_detail_off.Add(new OracleParameter("VOUCHER_TYPE", VoucherType));
                            parms_detail_off.Add(new OracleParameter("FISCAL_YEAR", fiscalYear));
                            parms_detail_off.Add(new OracleParameter("VOUCHER_NO", VoucherNo));
                            parms_detail_off.Add(new OracleParameter("DETAIL_SR_NO", SRNo));
                            parms_detail_off.Add(new OracleParameter("COST_CENTER_CODE", CostCenterCode));
                            parms_detail_off.Add(new OracleParameter("ROW_DESCRIPTION", LineDesc));
                            parms_detail_off.Add(new OracleParameter("COA_CODE", offset_coa_code));
                            parms_detail_off.Add(new OracleParameter("DEBIT_BASE_CURR", WLAccCode));
                            parms_detail_off.Add(new OracleParameter("CREDIT_BASE_CURR", DepTotAdv));
                            parms_detail_off.Add(new OracleParameter("CURRENCY_CODE", FCL));
                            parms_detail_off.Add(new OracleParameter("EXCHANGE_RATE", exchangerate));
                            parms_detail_off.Add(new OracleParameter("DEBIT_FOREIGN_CURR", WLAccCode));
                            parms_detail_off.Add(new OracleParameter("CREDIT_FOREIGN_CURR", DepTotAdv));
                            parms_detail_off.Add(new OracleParameter("INSTRUMENT_TYPE", InsType));
                            parms_detail_off.Add(new OracleParameter("INSTRUMENT_DATE", InsDate_dt));
                            parms_detail_off.Add(new OracleParameter("INSTRUMENT_NUMBER", InsNo));
                            parms_detail_off.Add(new OracleParameter("INSTRUMENT_NARRATION", InsNarr));

                            parms_detail_off.Add(new OracleParameter("TAX_DETAIL_CODE", TaxDCode));
                            parms_detail_off.Add(new OracleParameter("POLICY_YEAR", POL_Year));
                            parms_detail_off.Add(new OracleParameter("POLICY_NO", POL_No));
                            parms_detail_off.Add(new OracleParameter("CLAIM_NO", Claim_No));

                            parms_detail_off.Add(new OracleParameter("BU", BU));
                            parms_detail_off.Add(new OracleParameter("LOB", LOB));
                            parms_detail_off.Add(new OracleParameter("LOCATION", Location));
                            parms_detail_off.Add(new OracleParameter("EMPLOYEE", EMP));
                            parms_detail_off.Add(new OracleParameter("CHANNEL", CHN));
                            parms_detail_off.Add(new OracleParameter("AGENT", AGENT));
                            parms_detail_off.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                            parms_detail_off.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                            string DetailInsQueryParamArr_off = DB.GetInsertQueryFromParam("GL_VOUCHER_DETAIL_T", parms_detail_off.ToArray());
                            ExecuteQuery(DetailInsQueryParamArr_off.ToString(), parms_detail_off.ToArray(), command);
                        }
                    }
                    else if (CheckDubDetail != dt.Rows[i][5].ToString())
                    {
                        // This is the same insert and offset logic as the fresh branch, for a row
                        // that continues an existing voucher with a new detail serial.
                        ExecuteQuery(DetailInsQueryParamArr.ToString(), parms_detail.ToArray(), command);
                        CheckDubDetail = dt.Rows[i][5].ToString();

                        if (!string.IsNullOrEmpty(offset_coa_code))
                        {
                            SRNo = (Convert.ToInt32(SRNo) + 1).ToString();

                            List<OracleParameter> parms_detail_off = new List<OracleParameter>();
                            parms_detail_off.Add(new OracleParameter("ORG_ID", OrgId));
                            parms_detail_off.Add(new OracleParameter("BRANCH_ID", Voucherbranch));
                            parms_detail_off.Add(new OracleParameter("VOUCHER_TYPE", VoucherType));
                            parms_detail_off.Add(new OracleParameter("FISCAL_YEAR", fiscalYear));
                            parms_detail_off.Add(new OracleParameter("VOUCHER_NO", VoucherNo));
                            parms_detail_off.Add(new OracleParameter("DETAIL_SR_NO", SRNo));
                            parms_detail_off.Add(new OracleParameter("COST_CENTER_CODE", CostCenterCode));
                            parms_detail_off.Add(new OracleParameter("ROW_DESCRIPTION", LineDesc));
                            parms_detail_off.Add(new OracleParameter("COA_CODE", offset_coa_code));
                            parms_detail_off.Add(new OracleParameter("DEBIT_BASE_CURR", WLAccCode));
                            parms_detail_off.Add(new OracleParameter("CREDIT_BASE_CURR", DepTotAdv));
                            parms_detail_off.Add(new OracleParameter("CURRENCY_CODE", FCL));
                            parms_detail_off.Add(new OracleParameter("EXCHANGE_RATE", exchangerate));
                            parms_detail_off.Add(new OracleParameter("DEBIT_FOREIGN_CURR", WLAccCode));
                            parms_detail_off.Add(new OracleParameter("CREDIT_FOREIGN_CURR", DepTotAdv));
                            parms_detail_off.Add(new OracleParameter("INSTRUMENT_TYPE", InsType));
                            parms_detail_off.Add(new OracleParameter("INSTRUMENT_DATE", InsDate_dt));
                            parms_detail_off.Add(new OracleParameter("INSTRUMENT_NUMBER", InsNo));
                            parms_detail_off.Add(new OracleParameter("INSTRUMENT_NARRATION", InsNarr));

                            parms_detail_off.Add(new OracleParameter("TAX_DETAIL_CODE", TaxDCode));
                            parms_detail_off.Add(new OracleParameter("POLICY_YEAR", POL_Year));
                            parms_detail_off.Add(new OracleParameter("POLICY_NO", POL_No));
                            parms_detail_off.Add(new OracleParameter("CLAIM_NO", Claim_No));

                            parms_detail_off.Add(new OracleParameter("BU", BU));
                            parms_detail_off.Add(new OracleParameter("LOB", LOB));
                            parms_detail_off.Add(new OracleParameter("LOCATION", Location));
                            parms_detail_off.Add(new OracleParameter("EMPLOYEE", EMP));
                            parms_detail_off.Add(new OracleParameter("CHANNEL", CHN));
                            parms_detail_off.Add(new OracleParameter("AGENT", AGENT));
                            parms_detail_off.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                            parms_detail_off.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                            string DetailInsQueryParamArr_off = DB.GetInsertQueryFromParam("GL_VOUCHER_DETAIL_T", parms_detail_off.ToArray());
                            ExecuteQuery(DetailInsQueryParamArr_off.ToString(), parms_detail_off.ToArray(), command);
                        }
                    }
                    #endregion
                    // End detail table

                    // start sl detail
                    string COA_CODE = dt.Rows[i][26].ToString().Trim();
                    // Column 26 is the sub-ledger type; for "AGT", the code in column 27 is
                    // replaced by the agent id from AM_AGENT_T.
                    string SL_CODE = dt.Rows[i][27].ToString().Trim();

                    if (COA_CODE == "AGT")
                        SL_CODE = GetLookupValue("SELECT AGENT_ID FROM AM_AGENT_T WHERE AGENT_CODE = :AGENT_CODE", "AGENT_CODE", SL_CODE, command);

                    string SLSrNo = dt.Rows[i][28].ToString().Trim();
                    string SLDesc = dt.Rows[i][29].ToString().Trim();

                    string SL_DEP_TOT_ADV = dt.Rows[i][30].ToString().Trim() != "" ? dt.Rows[i][30].ToString() : "0";
                    string SL_WL_ACC_CODE = dt.Rows[i][31].ToString().Trim() != "" ? dt.Rows[i][31].ToString() : "0";

                    // The zero-amount check applies only when a sub-ledger code is present and, as
                    // with the detail line, compares text.
                    if (!string.IsNullOrEmpty(SL_CODE))
                    {
                        if (SL_DEP_TOT_ADV == "0" && SL_WL_ACC_CODE == "0")
                            throw new CustomException("SL Debit And SL Credit Both Value Should Not Be 0");
                    }

                    // DETAIL_SR_NO uses SRNo after any offset increment, so when this row wrote an
                    // offset line, the sub-ledger line attaches to the offset line's serial
                    // instead of the column 5 value.
                    List<OracleParameter> parms_sl_detail = new List<OracleParameter>();
                    parms_sl_detail.Add(new OracleParameter("ORG_ID", OrgId));
                    parms_sl_detail.Add(new OracleParameter("BRANCH_ID", Voucherbranch));
                    parms_sl_detail.Add(new OracleParameter("VOUCHER_TYPE", VoucherType));
                    parms_sl_detail.Add(new OracleParameter("FISCAL_YEAR", fiscalYear));
                    parms_sl_detail.Add(new OracleParameter("VOUCHER_NO", VoucherNo));
                    parms_sl_detail.Add(new OracleParameter("DETAIL_SR_NO", SRNo));
                    parms_sl_detail.Add(new OracleParameter("SL_SR_NO", SLSrNo));
                    parms_sl_detail.Add(new OracleParameter("COST_CENTER_CODE", CostCenterCode));
                    parms_sl_detail.Add(new OracleParameter("COA_CODE", CoACode));
                    parms_sl_detail.Add(new OracleParameter("SL_TYPE", COA_CODE));
                    parms_sl_detail.Add(new OracleParameter("SL_CODE", SL_CODE));
                    parms_sl_detail.Add(new OracleParameter("SL_DESCRIPTION", SLDesc));
                    parms_sl_detail.Add(new OracleParameter("DEBIT_BASE_CURR", SL_DEP_TOT_ADV));
                    parms_sl_detail.Add(new OracleParameter("CREDIT_BASE_CURR", SL_WL_ACC_CODE));
                    parms_sl_detail.Add(new OracleParameter("CURRENCY_CODE", FCL));
                    parms_sl_detail.Add(new OracleParameter("EXCHANGE_RATE", exchangerate));
                    parms_sl_detail.Add(new OracleParameter("DEBIT_FOREIGN_CURR", SL_DEP_TOT_ADV));
                    parms_sl_detail.Add(new OracleParameter("CREDIT_FOREIGN_CURR", SL_WL_ACC_CODE));
                    parms_sl_detail.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                    parms_sl_detail.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                    string SLDetailInsQueryParamArr = DB.GetInsertQueryFromParam("GL_SUB_LEDGER_DETAIL_T", parms_sl_detail.ToArray());
                    // This model carries the detail line's key for UpdateLegderFlag, which runs
                    // after each sub-ledger insert. It is built on every row, so a non-integer
                    // serial throws here even when no sub-ledger line is written.
                    VoucherDetailModel voucherDetailModel = new VoucherDetailModel();

                    voucherDetailModel.ORG_ID = OrgId;
                    voucherDetailModel.BRANCH_ID = Voucherbranch;
                    voucherDetailModel.VOUCHER_NO = VoucherNo;
                    voucherDetailModel.FISCAL_YEAR = fiscalYear;
                    voucherDetailModel.VOUCHER_TYPE = VoucherType;
                    voucherDetailModel.DETAIL_SR_NO = Convert.ToInt32(SRNo.ToString());


                    #region Insert into Sl detail table
                    // A fresh voucher inserts its sub-ledger line whenever the trimmed serial is
                    // non-empty. A continuing row needs a non-empty serial that differs from the
                    // last inserted one. CheckDubSLDetail is not cleared between vouchers, but the
                    // fresh path does not compare it.
                    if (IsHeaderFreshInsert == "Y" && SLSrNo != "")
                    {
                        ExecuteQuery(SLDetailInsQueryParamArr, parms_sl_detail.ToArray(), command);
                        CheckDubSLDetail = dt.Rows[i][28].ToString();

                        UpdateLegderFlag(voucherDetailModel, command);
                    }
                    else if (dt.Rows[i][28].ToString().Length > 0)
                    {
                        if (CheckDubSLDetail != dt.Rows[i][28].ToString())
                        {
                            ExecuteQuery(SLDetailInsQueryParamArr, parms_sl_detail.ToArray(), command);
                            CheckDubSLDetail = dt.Rows[i][28].ToString();

                            UpdateLegderFlag(voucherDetailModel, command);
                        }
                    }
                    #endregion
                    // End Sl detail table

                    IsHeaderFreshInsert = "N";
                }
                else
                {
                    // This is reached when CheckMandatoryField rejects a row that has a cost
                    // center, and it aborts the rest of the upload.
                    throw new CustomException("Cost Center Code Or BU  Or Location Is Empty !");
                }
            }
        }

        /// <summary>
        /// Runs a single-parameter lookup on a new command that shares the caller's connection and
        /// transaction, so it sees rows written earlier in that transaction. It returns the first
        /// column of the first row as text: a DBNull gives an empty string, and an empty result
        /// makes table.Rows[0] throw an IndexOutOfRangeException.
        /// </summary>
        private string GetLookupValue(string query, string paramName, string value, OracleCommand command)
        {
            using (OracleCommand lookup = command.Connection.CreateCommand())
            {
                lookup.Transaction = command.Transaction;
                // BindByName matches the parameter to the :name placeholder in the query by name
                // rather than by position.
                lookup.BindByName = true;
                lookup.CommandText = query;
                lookup.Parameters.Add(new OracleParameter(paramName, value));
                DataTable table = new DataTable();
                using (OracleDataAdapter adapter = new OracleDataAdapter(lookup))
                {
                    adapter.Fill(table);
                }
                return table.Rows[0][0].ToString();
            }
        }
        #endregion

        #region BulkUploadVoucherEntryHeader

        /// <summary>
        /// Each row becomes one header, with no number generation, grouping or duplicate checks.
        /// The columns are 0 date, 1 amount, 2 org, 3 branch, 4 type, 5 fiscal year, 6 voucher
        /// number, 7 description, 8 status and 9 reference.
        /// </summary>
        public void BulkUploadVoucherEntryHeader(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            int RowCount = 0;
            CultureInfo enUS = new CultureInfo("en-US");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RowCount++;
                RowCounter = i + 1;

                string VoucherDateText = dt.Rows[i][0].ToString().Trim();
                // An empty date leaves default(DateTime), that is DateTime.MinValue, which is then
                // bound as VOUCHER_DATE. A non-empty one is parsed with the en-US culture.
                DateTime InsDate_dt = new DateTime();
                if (VoucherDateText != "")
                {
                    InsDate_dt = Convert.ToDateTime(VoucherDateText, enUS);
                }

                string VoucherAmount = dt.Rows[i][1].ToString().Trim();
                string VoucherOrg = dt.Rows[i][2].ToString().Trim();
                string VoucherBranch = dt.Rows[i][3].ToString().Trim();
                string VoucherNo = dt.Rows[i][6].ToString().Trim();
                string VoucherType = dt.Rows[i][4].ToString().Trim();

                string FiscalYear = dt.Rows[i][5].ToString().Trim();
                string VoucherDescription = dt.Rows[i][7].ToString().Trim();
                string VoucherStatus = dt.Rows[i][8].ToString().Trim();
                string VoucherRefNo = dt.Rows[i][9].ToString().Trim();

                // Values are bound as the trimmed sheet text, status included, so the amount and
                // org id are not converted here.
                List<OracleParameter> parms_header = new List<OracleParameter>();
                parms_header.Add(new OracleParameter("ORG_ID", VoucherOrg));
                parms_header.Add(new OracleParameter("BRANCH_ID", VoucherBranch));
                parms_header.Add(new OracleParameter("VOUCHER_TYPE", VoucherType));
                parms_header.Add(new OracleParameter("FISCAL_YEAR", FiscalYear));
                parms_header.Add(new OracleParameter("VOUCHER_NO", VoucherNo));
                parms_header.Add(new OracleParameter("VOUCHER_AMOUNT", VoucherAmount));
                parms_header.Add(new OracleParameter("VOUCHER_DESCRIPTION", VoucherDescription));
                parms_header.Add(new OracleParameter("VOUCHER_STATUS", VoucherStatus));
                parms_header.Add(new OracleParameter("VOUCHER_REF_NO", VoucherRefNo));
                parms_header.Add(new OracleParameter("VOUCHER_DATE", InsDate_dt));

                parms_header.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                parms_header.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string headerInsQueryParamArr = DB.GetInsertQueryFromParam("GL_VOUCHER_HEADER_T", parms_header.ToArray());

                // There is one insert per row, and a failure stops the loop with RowCounter at the
                // failing row's 1-based index.
                ExecuteQuery(headerInsQueryParamArr.ToString(), parms_header.ToArray(), command);
            }
        }

        #endregion
    }
}
