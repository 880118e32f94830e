/*
 * Writes uploaded spreadsheet rows into one voucher's detail lines and their sub-ledger entries,
 * all through the caller's OracleCommand. BulkUploadVoucherEntryDetailSL first works out the
 * voucher key from the extra upload values. Unless it is appending, it clears that voucher's
 * existing lines. It then walks the DataTable row by row: it checks the row, resolves agent and
 * channel codes to IDs, and inserts a detail line plus an optional mirrored offset line. Next it
 * inserts the matching sub-ledger records and sets SUBLEDGER_FLAG on each detail line through
 * UpdateLegderFlag. ExecuteSelect runs the single-parameter lookups on the same command, and
 * clears its parameters before and after each one.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.GLApp;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class ZealUploadUtilityService
    {
        /// <summary>
        /// Columns are read by position: 0 remarks, 1 account, 2–3 sub-ledger type and code, 4 cost
        /// center, 5–13 dimensions, 14–16 instrument, 17–18 debit and credit, 19–21 offset account
        /// and sub-ledger, 22 tax detail code. The first failing check throws a CustomException
        /// partway through the upload, after earlier rows have already been written on the command.
        /// </summary>
        public void BulkUploadVoucherEntryDetailSL(String OrgId, String ExtraUploadValues, DataTable dt, Boolean AppendRecords, OracleCommand command)
        {
            // Sr_No holds the detail number last inserted for a main line. FirstRec is "Y" from
            // the start of a row until its sub-ledger step has run. Sr_No_Start is the fixed
            // SL_SR_NO used for offset sub-ledger records.
            String Branch_Id = "", Sr_No = "1", EntDetailSr_No = "1", Sr_No_Start = "2",
                FirstRec = "Y", VoucherNo = "", VoucherType = "", Fiscal_Year = "";
            // SlSr_No is the running DETAIL_SR_NO counter shared by main and offset lines.
            // Sr_No_Int is the SL_SR_NO for main-line sub-ledger records.
            int SlSr_No, Sr_No_Int;
            // When the values are empty or "0", the key fields stay empty strings and every query
            // below runs with those empty values.
            if (!String.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                String[] ExtraValues = ExtraUploadValues.Split(',');

                // Index 0 of the comma list is skipped, and at least five items are needed or the
                // indexing throws.
                Branch_Id = ExtraValues[1];
                VoucherNo = ExtraValues[2];
                VoucherType = ExtraValues[3];
                Fiscal_Year = ExtraValues[4];
            }

            // Replace mode deletes only when there is at least one row to upload, so an empty
            // table leaves the existing voucher untouched.
            if (!AppendRecords && dt.Rows.Count > 0)
            {
                OracleParameter[] param = {
                new OracleParameter("ORG_ID", OrgId),
                new OracleParameter("BRANCH_ID", Branch_Id),
                new OracleParameter("VOUCHER_TYPE", VoucherType),
                new OracleParameter("VOUCHER_NO", VoucherNo),
                new OracleParameter("FISCAL_YEAR", Fiscal_Year),
            };

                // Sub-ledger rows for the voucher are deleted before the detail lines they point
                // to through DETAIL_SR_NO.
                DB.DeleteRecord("GL_SUB_LEDGER_DETAIL_T", param, command);

                OracleParameter[] param2 = {
                new OracleParameter("ORG_ID", OrgId),
                new OracleParameter("BRANCH_ID", Branch_Id),
                new OracleParameter("VOUCHER_TYPE", VoucherType),
                new OracleParameter("VOUCHER_NO", VoucherNo),
                new OracleParameter("FISCAL_YEAR", Fiscal_Year),
            };

                DB.DeleteRecord("GL_VOUCHER_DETAIL_T", param2, command);
            }


            // With no append, numbering restarts at 1 because the old lines were just deleted.
            SlSr_No = 0;
            // NVL turns "no lines yet" into 0, so appending to an empty voucher also starts at 1.
            if (AppendRecords)
                SlSr_No = Convert.ToInt32(QueryWithParameters("SELECT NVL(MAX(DETAIL_SR_NO), 0) FROM GL_VOUCHER_DETAIL_T WHERE ORG_ID=:ORG_ID AND BRANCH_ID=:BRANCH_ID AND VOUCHER_TYPE=:VOUCHER_TYPE AND VOUCHER_NO=:VOUCHER_NO AND FISCAL_YEAR=:FISCAL_YEAR", command,
                    new OracleParameter("ORG_ID", OrgId), new OracleParameter("BRANCH_ID", Branch_Id), new OracleParameter("VOUCHER_TYPE", VoucherType),
                    new OracleParameter("VOUCHER_NO", VoucherNo), new OracleParameter("FISCAL_YEAR", Fiscal_Year)).Rows[0][0]);
            // Sr_No_Int is never changed after this, so every main-line sub-ledger record gets
            // SL_SR_NO 1.
            Sr_No_Int = 1;
            // Instrument dates are parsed with en-US rules, so a value like "03/04/…" is read
            // month first.
            CultureInfo provider = new CultureInfo("en-US");

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                SlSr_No++;
                // RowCounter is a class-level member set to the 1-based row position before any
                // check in this iteration can throw.
                RowCounter = i + 1;
                String Sr_No_Temp = SlSr_No.ToString(),
                    detailRemarks = dt.Rows[i][0].ToString().Trim(),
                    detailCoaCode = dt.Rows[i][4].ToString().Trim(),
                    acctCode = dt.Rows[i][1].ToString().Trim();

                // A blank account cell ends the whole upload at this row, so the rows after it are
                // never read.
                if (String.IsNullOrEmpty(acctCode))return;

                String offsetCoaCode = dt.Rows[i][19].ToString().Trim(),
                    offsetSL_Type = dt.Rows[i][20].ToString().Trim(),
                    offsetSL_Code = dt.Rows[i][21].ToString().Trim();
                // A blank amount becomes "0", while a non-blank one keeps its untrimmed cell text.
                String debitBaseCurr = dt.Rows[i][17].ToString().Trim() != "" ? dt.Rows[i][17].ToString() : "0",
                    creditBaseCurr = dt.Rows[i][18].ToString().Trim() != "" ? dt.Rows[i][18].ToString() : "0";
                // The check compares strings, so it only catches cells that are blank or exactly
                // "0".
                if (debitBaseCurr == "0" && creditBaseCurr == "0")
                    throw new FenleRex.DordaTia.Utils.CustomException("Debit And Credit Both Value Should Not Be 0");

                // Currency is fixed to PKR at rate 1, which is why the foreign-currency amounts
                // below reuse the base amounts.
                String InstrumentType = dt.Rows[i][14].ToString().Trim(),
                         InstrumentNumber = dt.Rows[i][15].ToString().Trim(),
                         Instrument_Date = dt.Rows[i][16].ToString().Trim(),
                         TaxDetailCode = dt.Rows[i][22].ToString().Trim(),
                         BU = dt.Rows[i][5].ToString().Trim(),
                         LOB = dt.Rows[i][6].ToString().Trim(),
                         LOCATION = dt.Rows[i][7].ToString().Trim(),
                         EMPLOYEE = dt.Rows[i][8].ToString().Trim(),
                         POLICY_NO = dt.Rows[i][9].ToString().Trim(),
                         POLICY_YEAR = dt.Rows[i][10].ToString().Trim(),
                         CHANNEL = dt.Rows[i][11].ToString().Trim(),
                         AGENT = dt.Rows[i][12].ToString().Trim(),
                         CLAIM_NO = dt.Rows[i][13].ToString().Trim(),
                         CurrencyCode = "PKR",
                         ExchangeRate = "1",
                         AGENT_ID = null,
                         CHANNEL_ID = null; ;

          // Builds text such as "BU:x,LOB:y,LOCATION:z,EMPLOYEE:e,CHANNEL:c,AGENT:a" with empty
          // values left in place, and hands it to CheckMandatoryDimensions.
          StringBuilder DIMENSION = new StringBuilder("BU:").Append(BU).Append(",");
                DIMENSION.Append("LOB:").Append(LOB).Append(",");
                DIMENSION.Append("LOCATION:").Append(LOCATION).Append(",");
                DIMENSION.Append("EMPLOYEE:").Append(EMPLOYEE).Append(",");
                DIMENSION.Append("CHANNEL:").Append(CHANNEL).Append(",");
                DIMENSION.Append("AGENT:").Append(AGENT);

                DateTime? inst = null;
                CheckMandatoryDimensions(DIMENSION.ToString(), command);
                // The agent and channel cells hold codes, but the detail line stores their IDs. An
                // unknown code leaves the lookup result with no rows, and Rows[0] then throws.
                if (!String.IsNullOrEmpty(AGENT))
                   {
                       AGENT_ID = ExecuteSelect("SELECT AGENT_ID FROM AM_AGENT_T WHERE AGENT_CODE=:AGENT_CODE", new OracleParameter("AGENT_CODE", AGENT), command).Rows[0][0].ToString();
                   }
                   if (!String.IsNullOrEmpty(CHANNEL))
                   {
                       CHANNEL_ID = ExecuteSelect("SELECT CHANNEL_ID FROM AM_DISTRIBUTION_CHANNEL_T WHERE CHANNEL_SHORT_CODE=:CHANNEL_SHORT_CODE", new OracleParameter("CHANNEL_SHORT_CODE", CHANNEL), command).Rows[0][0].ToString();
                   }

                // Because of this throw, the check below always runs with a non-empty code.
                if (String.IsNullOrEmpty(detailCoaCode))
                {
                    throw new FenleRex.DordaTia.Utils.CustomException("Please check that cost center is empty");
                }
                if (!String.IsNullOrEmpty(detailCoaCode))
                {
                        // The LIKE with wildcards on both sides accepts any setup row whose code
                        // merely contains the uploaded text, so partial codes pass.
                        DataTable dataIsshown = ExecuteSelect("SELECT * FROM TK_COST_CENTER_SETUP_T WHERE COST_CENTER_CODE LIKE '%' || :COST_CENTER_CODE || '%'", new OracleParameter("COST_CENTER_CODE", detailCoaCode), command);
                        if (dataIsshown.Rows.Count == 0)
                        {
                            throw new FenleRex.DordaTia.Utils.CustomException("Please check Cost Center value");
                        }
                    
                   }
                // When the cell is blank, inst stays null and INSTRUMENT_DATE is bound as null.
                if (!String.IsNullOrEmpty(Instrument_Date))
                {
                    inst = Convert.ToDateTime(Instrument_Date, provider);
                }
                List<OracleParameter> dbParams = new List<OracleParameter>();
                dbParams.Add(new OracleParameter("ORG_ID", OrgId));
                dbParams.Add(new OracleParameter("BRANCH_ID", Branch_Id));
                dbParams.Add(new OracleParameter("VOUCHER_TYPE", VoucherType));
                dbParams.Add(new OracleParameter("FISCAL_YEAR", Fiscal_Year));
                dbParams.Add(new OracleParameter("VOUCHER_NO", VoucherNo));
                // DETAIL_SR_NO comes from the running counter, which in append mode starts after
                // the highest line number already on the voucher.
                dbParams.Add(new OracleParameter("DETAIL_SR_NO", Sr_No_Temp));
                dbParams.Add(new OracleParameter("COST_CENTER_CODE", detailCoaCode));
                dbParams.Add(new OracleParameter("ROW_DESCRIPTION", detailRemarks));
                dbParams.Add(new OracleParameter("COA_CODE", acctCode));
                dbParams.Add(new OracleParameter("DEBIT_BASE_CURR", debitBaseCurr));
                dbParams.Add(new OracleParameter("CREDIT_BASE_CURR", creditBaseCurr));
                dbParams.Add(new OracleParameter("CURRENCY_CODE", CurrencyCode));
                dbParams.Add(new OracleParameter("EXCHANGE_RATE", ExchangeRate));
                // At a fixed rate of 1, the foreign amounts are the same strings as the base
                // amounts.
                dbParams.Add(new OracleParameter("DEBIT_FOREIGN_CURR", debitBaseCurr));
                dbParams.Add(new OracleParameter("CREDIT_FOREIGN_CURR", creditBaseCurr));
                dbParams.Add(new OracleParameter("INSTRUMENT_TYPE", InstrumentType));
                dbParams.Add(new OracleParameter("INSTRUMENT_DATE", inst));
                dbParams.Add(new OracleParameter("INSTRUMENT_NUMBER", InstrumentNumber));
                dbParams.Add(new OracleParameter("TAX_DETAIL_CODE", TaxDetailCode));
                dbParams.Add(new OracleParameter("POLICY_YEAR", POLICY_YEAR));
                dbParams.Add(new OracleParameter("POLICY_NO", POLICY_NO));
                dbParams.Add(new OracleParameter("CLAIM_NO", CLAIM_NO));
                dbParams.Add(new OracleParameter("BU", BU));
                dbParams.Add(new OracleParameter("LOB", LOB));
                dbParams.Add(new OracleParameter("LOCATION", LOCATION));
                dbParams.Add(new OracleParameter("EMPLOYEE", EMPLOYEE));
                // CHANNEL and AGENT columns receive the looked-up IDs rather than the codes from
                // the sheet.
                dbParams.Add(new OracleParameter("CHANNEL", CHANNEL_ID));
                dbParams.Add(new OracleParameter("AGENT", AGENT_ID));
                dbParams.Add(new OracleParameter("OFFSET_COA_CODE", offsetCoaCode));
                dbParams.Add(new OracleParameter("OFFSET_SL_TYPE", offsetSL_Type));
                dbParams.Add(new OracleParameter("OFFSET_SL_CODE", offsetSL_Code));
                dbParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                dbParams.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                // The insert text is produced from the table name and this parameter list, and the
                // same array is bound when it runs.
                string query = DB.GetInsertQueryFromParam("GL_VOUCHER_DETAIL_T", dbParams.ToArray());
                    // FirstRec is "Y" only on the first row, because it is reset to "N" at the end
                    // of every iteration.
                    if (FirstRec == "Y")
                    {
                        ExecuteQuery(query.ToString(), dbParams.ToArray(), command);
                        Sr_No = Sr_No_Temp;

                        if (!String.IsNullOrEmpty(offsetCoaCode))
                        {
                            // The offset line takes the next counter value, so it always sits
                            // directly after its main line (main n, offset n+1).
                            SlSr_No++;
                            List<OracleParameter> dbParams2 = new List<OracleParameter>();
                            dbParams2.Add(new OracleParameter("ORG_ID", OrgId));
                            dbParams2.Add(new OracleParameter("BRANCH_ID", Branch_Id));
                            dbParams2.Add(new OracleParameter("VOUCHER_TYPE", VoucherType));
                            dbParams2.Add(new OracleParameter("FISCAL_YEAR", Fiscal_Year));
                            dbParams2.Add(new OracleParameter("VOUCHER_NO", VoucherNo));
                            dbParams2.Add(new OracleParameter("DETAIL_SR_NO", SlSr_No));
                            dbParams2.Add(new OracleParameter("COST_CENTER_CODE", detailCoaCode));
                            dbParams2.Add(new OracleParameter("ROW_DESCRIPTION", detailRemarks));
                            dbParams2.Add(new OracleParameter("COA_CODE", offsetCoaCode));
                            // Debit and credit are swapped, so a row debiting 500 to the account
                            // also produces a 500 credit on the offset account.
                            dbParams2.Add(new OracleParameter("DEBIT_BASE_CURR", creditBaseCurr));
                            dbParams2.Add(new OracleParameter("CREDIT_BASE_CURR", debitBaseCurr));
                            dbParams2.Add(new OracleParameter("CURRENCY_CODE", CurrencyCode));
                            dbParams2.Add(new OracleParameter("EXCHANGE_RATE", ExchangeRate));
                            dbParams2.Add(new OracleParameter("DEBIT_FOREIGN_CURR", creditBaseCurr));
                            dbParams2.Add(new OracleParameter("CREDIT_FOREIGN_CURR", debitBaseCurr));
                            dbParams2.Add(new OracleParameter("INSTRUMENT_TYPE", InstrumentType));
                            dbParams2.Add(new OracleParameter("INSTRUMENT_DATE", inst));
                            dbParams2.Add(new OracleParameter("INSTRUMENT_NUMBER", InstrumentNumber));
                            dbParams2.Add(new OracleParameter("TAX_DETAIL_CODE", TaxDetailCode));
                            dbParams2.Add(new OracleParameter("POLICY_YEAR", POLICY_YEAR));
                            dbParams2.Add(new OracleParameter("POLICY_NO", POLICY_NO));
                            dbParams2.Add(new OracleParameter("CLAIM_NO", CLAIM_NO));
                            dbParams2.Add(new OracleParameter("BU", BU));
                            dbParams2.Add(new OracleParameter("LOB", LOB));
                            dbParams2.Add(new OracleParameter("LOCATION", LOCATION));
                            dbParams2.Add(new OracleParameter("EMPLOYEE", EMPLOYEE));
                            dbParams2.Add(new OracleParameter("CHANNEL", CHANNEL_ID));
                            dbParams2.Add(new OracleParameter("AGENT", AGENT_ID));
                            dbParams2.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                            dbParams2.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                            String query2 = DB.GetInsertQueryFromParam("GL_VOUCHER_DETAIL_T", dbParams2.ToArray());
                            ExecuteQuery(query2.ToString(), dbParams2.ToArray(), command);
                        }
                    }
                    else if (Sr_No != Sr_No_Temp)
                    {
                        // Sr_No still holds the previous row's line number, and SlSr_No was
                        // incremented at the top of this iteration, so the two differ here and the
                        // main line is inserted.
                        ExecuteQuery(query.ToString(), dbParams.ToArray(), command);
                        Sr_No = Sr_No_Temp;
                        // Setting FirstRec back to "Y" lets the sub-ledger step below insert for
                        // this row; it is cleared again at the end of the loop.
                        FirstRec = "Y";

                        if (!String.IsNullOrEmpty(offsetCoaCode))
                        {
                            SlSr_No++;
                            List<OracleParameter> dbParams2 = new List<OracleParameter>();
                            dbParams2.Add(new OracleParameter("ORG_ID", OrgId));
                            dbParams2.Add(new OracleParameter("BRANCH_ID", Branch_Id));
                            dbParams2.Add(new OracleParameter("VOUCHER_TYPE", VoucherType));
                            dbParams2.Add(new OracleParameter("FISCAL_YEAR", Fiscal_Year));
                            dbParams2.Add(new OracleParameter("VOUCHER_NO", VoucherNo));
                            dbParams2.Add(new OracleParameter("DETAIL_SR_NO", SlSr_No));
                            dbParams2.Add(new OracleParameter("COST_CENTER_CODE", detailCoaCode));
                            dbParams2.Add(new OracleParameter("ROW_DESCRIPTION", detailRemarks));
                            dbParams2.Add(new OracleParameter("COA_CODE", offsetCoaCode));
                            dbParams2.Add(new OracleParameter("DEBIT_BASE_CURR", creditBaseCurr));
                            dbParams2.Add(new OracleParameter("CREDIT_BASE_CURR", debitBaseCurr));
                            dbParams2.Add(new OracleParameter("CURRENCY_CODE", CurrencyCode));
                            dbParams2.Add(new OracleParameter("EXCHANGE_RATE", ExchangeRate));
                            dbParams2.Add(new OracleParameter("DEBIT_FOREIGN_CURR", creditBaseCurr));
                            dbParams2.Add(new OracleParameter("CREDIT_FOREIGN_CURR", debitBaseCurr));
                            dbParams2.Add(new OracleParameter("INSTRUMENT_TYPE", InstrumentType));
                            dbParams2.Add(new OracleParameter("INSTRUMENT_DATE", inst));
                            dbParams2.Add(new OracleParameter("INSTRUMENT_NUMBER", InstrumentNumber));
                            dbParams2.Add(new OracleParameter("TAX_DETAIL_CODE", TaxDetailCode));
                            dbParams2.Add(new OracleParameter("POLICY_YEAR", POLICY_YEAR));
                            dbParams2.Add(new OracleParameter("POLICY_NO", POLICY_NO));
                            dbParams2.Add(new OracleParameter("CLAIM_NO", CLAIM_NO));
                            dbParams2.Add(new OracleParameter("BU", BU));
                            dbParams2.Add(new OracleParameter("LOB", LOB));
                            dbParams2.Add(new OracleParameter("LOCATION", LOCATION));
                            dbParams2.Add(new OracleParameter("EMPLOYEE", EMPLOYEE));
                            dbParams2.Add(new OracleParameter("CHANNEL", CHANNEL_ID));
                            dbParams2.Add(new OracleParameter("AGENT", AGENT_ID));
                            dbParams2.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                            dbParams2.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                            String query2 = DB.GetInsertQueryFromParam("GL_VOUCHER_DETAIL_T", dbParams2.ToArray());
                            ExecuteQuery(query2.ToString(), dbParams2.ToArray(), command);
                        }
                    }
                String SlSubLedgerType = dt.Rows[i][2].ToString().Trim();
                String SL_CODE = dt.Rows[i][3].ToString().Trim();

                // For agent sub-ledgers the sheet carries the agent code, and the stored SL_CODE
                // becomes the agent's ID; an unknown code throws on Rows[0].
                if (SlSubLedgerType == "AGT")
                    SL_CODE = ExecuteSelect("SELECT AGENT_ID FROM AM_AGENT_T WHERE AGENT_CODE=:AGENT_CODE", new OracleParameter("AGENT_CODE", SL_CODE), command).Rows[0][0].ToString();
                String SlSr_No_Temp = Sr_No_Int.ToString();
                List<OracleParameter> SL_dbParams = new List<OracleParameter>();
                SL_dbParams.Add(new OracleParameter("ORG_ID", OrgId));
                SL_dbParams.Add(new OracleParameter("BRANCH_ID", Branch_Id));
                SL_dbParams.Add(new OracleParameter("VOUCHER_TYPE", VoucherType));
                SL_dbParams.Add(new OracleParameter("FISCAL_YEAR", Fiscal_Year));
                SL_dbParams.Add(new OracleParameter("VOUCHER_NO", VoucherNo));
                // Links the sub-ledger record to the main line just inserted, whose number is held
                // in Sr_No.
                SL_dbParams.Add(new OracleParameter("DETAIL_SR_NO", Sr_No));
                SL_dbParams.Add(new OracleParameter("SL_SR_NO", SlSr_No_Temp));
                SL_dbParams.Add(new OracleParameter("COST_CENTER_CODE", detailCoaCode));
                SL_dbParams.Add(new OracleParameter("COA_CODE", acctCode));
                SL_dbParams.Add(new OracleParameter("SL_TYPE", SlSubLedgerType));
                SL_dbParams.Add(new OracleParameter("SL_CODE", SL_CODE));
                SL_dbParams.Add(new OracleParameter("DEBIT_BASE_CURR", debitBaseCurr));
                SL_dbParams.Add(new OracleParameter("CREDIT_BASE_CURR", creditBaseCurr));
                SL_dbParams.Add(new OracleParameter("CURRENCY_CODE", CurrencyCode));
                SL_dbParams.Add(new OracleParameter("EXCHANGE_RATE", ExchangeRate));
                SL_dbParams.Add(new OracleParameter("DEBIT_FOREIGN_CURR", debitBaseCurr));
                SL_dbParams.Add(new OracleParameter("CREDIT_FOREIGN_CURR", creditBaseCurr));
                SL_dbParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                SL_dbParams.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                string subLedgerQuery = DB.GetInsertQueryFromParam("GL_SUB_LEDGER_DETAIL_T", SL_dbParams.ToArray());
                    // At this point FirstRec is "Y" for every inserted main line, so the type and
                    // code checks decide whether a sub-ledger record is written.
                    if (FirstRec == "Y" && !(String.IsNullOrEmpty(SlSubLedgerType)) && !(String.IsNullOrEmpty(SL_CODE)))
                    {
                        ExecuteQuery(subLedgerQuery, SL_dbParams.ToArray(), command);
                        EntDetailSr_No = Sr_No_Int.ToString();
                    }
                    else if (Sr_No_Int.ToString().Length > 0)
                    {
                        // EntDetailSr_No starts as "1" and is only ever set to Sr_No_Int's text,
                        // which stays "1", so this inner insert is not reached. A row with a blank
                        // type or code gets no sub-ledger record.
                        if (EntDetailSr_No != Sr_No_Int.ToString())
                        {
                            ExecuteQuery(subLedgerQuery, SL_dbParams.ToArray(), command);
                            EntDetailSr_No = Sr_No_Int.ToString();
                        }
                    }
                // The model carries the key of the main line, and UpdateLegderFlag builds its
                // WHERE text from it.
                VoucherDetailModel voucherDetailModel= new VoucherDetailModel
                {
                ORG_ID = OrgId,
                BRANCH_ID = Branch_Id,
                VOUCHER_NO = VoucherNo,
                FISCAL_YEAR = Fiscal_Year,
                VOUCHER_TYPE = VoucherType,
                DETAIL_SR_NO = Convert.ToInt32(Sr_No.ToString())
            };


                // The flag is set on the main line even when no sub-ledger record was written for
                // it above.
                UpdateLegderFlag(voucherDetailModel, command);
                // An offset sub-ledger record needs both an offset account and an offset type. The
                // offset code may be blank and is inserted as is.
                if (!String.IsNullOrEmpty(offsetCoaCode) && !String.IsNullOrEmpty(offsetSL_Type))
                {
                    // Sr_No + 1 is the line number the offset detail line took from SlSr_No++, so
                    // the record attaches to that line.
                    int offs_Sr_No = Convert.ToInt32(Sr_No) + 1;

                    if (offsetSL_Type == "AGT")
                        offsetSL_Code = ExecuteSelect("SELECT AGENT_ID FROM AM_AGENT_T WHERE AGENT_CODE=:AGENT_CODE", new OracleParameter("AGENT_CODE", offsetSL_Code), command).Rows[0][0].ToString();
                    List<OracleParameter> offsetLedgerDbParams = new List<OracleParameter>();
                    offsetLedgerDbParams.Add(new OracleParameter("ORG_ID", OrgId));
                    offsetLedgerDbParams.Add(new OracleParameter("BRANCH_ID", Branch_Id));
                    offsetLedgerDbParams.Add(new OracleParameter("VOUCHER_TYPE", VoucherType));
                    offsetLedgerDbParams.Add(new OracleParameter("FISCAL_YEAR", Fiscal_Year));
                    offsetLedgerDbParams.Add(new OracleParameter("VOUCHER_NO", VoucherNo));
                    offsetLedgerDbParams.Add(new OracleParameter("DETAIL_SR_NO", offs_Sr_No));
                    // Offset sub-ledger records always use SL_SR_NO "2", while main-line records
                    // use 1.
                    offsetLedgerDbParams.Add(new OracleParameter("SL_SR_NO", Sr_No_Start));
                    offsetLedgerDbParams.Add(new OracleParameter("COST_CENTER_CODE", detailCoaCode));
                    offsetLedgerDbParams.Add(new OracleParameter("COA_CODE", offsetCoaCode));
                    offsetLedgerDbParams.Add(new OracleParameter("SL_TYPE", offsetSL_Type));
                    offsetLedgerDbParams.Add(new OracleParameter("SL_CODE", offsetSL_Code));
                    // Amounts are swapped as on the offset detail line, so the sub-ledger side
                    // mirrors it.
                    offsetLedgerDbParams.Add(new OracleParameter("DEBIT_BASE_CURR", creditBaseCurr));
                    offsetLedgerDbParams.Add(new OracleParameter("CREDIT_BASE_CURR", debitBaseCurr));
                    offsetLedgerDbParams.Add(new OracleParameter("CURRENCY_CODE", CurrencyCode));
                    offsetLedgerDbParams.Add(new OracleParameter("EXCHANGE_RATE", ExchangeRate));
                    offsetLedgerDbParams.Add(new OracleParameter("DEBIT_FOREIGN_CURR", creditBaseCurr));
                    offsetLedgerDbParams.Add(new OracleParameter("CREDIT_FOREIGN_CURR", debitBaseCurr));
                    offsetLedgerDbParams.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                    offsetLedgerDbParams.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                    string offsetLedgerQuery = DB.GetInsertQueryFromParam("GL_SUB_LEDGER_DETAIL_T", offsetLedgerDbParams.ToArray());
                    ExecuteQuery(offsetLedgerQuery, offsetLedgerDbParams.ToArray(), command);

                    // Reuses the model with the offset line's number so the flag lands on the
                    // offset detail line too.
                    voucherDetailModel.DETAIL_SR_NO = offs_Sr_No;


                    UpdateLegderFlag(voucherDetailModel, command);
                }
                // Marks the row as finished, so the next row's main insert goes through the Sr_No
                // comparison branch.
                FirstRec = "N";
            }

        }

        /// <summary>
        /// Runs on the caller's command, so the lookup shares its connection and any transaction
        /// set on it, and it replaces CommandText.
        /// </summary>
        private DataTable ExecuteSelect(String query, OracleParameter parameter, OracleCommand command)
        {
            // Parameters left over from an earlier statement on the shared command would otherwise
            // be bound alongside this one.
            command.Parameters.Clear();
            command.CommandText = query;
            command.Parameters.Add(parameter);
            DataTable result = new DataTable();
            OracleDataAdapter adapter = new OracleDataAdapter(command);
            adapter.Fill(result);
            // Clears the parameters again so the next ExecuteQuery or lookup on the same command
            // starts empty.
            command.Parameters.Clear();
            return result;
        }

        /// <summary>
        /// Returns true only when all three values are non-null and non-empty; any single blank
        /// gives false.
        /// </summary>
        public Boolean CheckMandatoryField(String COST_CENTER_CODE , String BU , String LOCATION)
        {
            if (!String.IsNullOrEmpty(COST_CENTER_CODE) && !String.IsNullOrEmpty(BU) && !String.IsNullOrEmpty(LOCATION))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Sets SUBLEDGER_FLAG to 'Y' on every row matched by the model's WHERE text, and returns
        /// true once ExecuteDML returns.
        /// </summary>
        public Boolean UpdateLegderFlag(VoucherDetailModel model, OracleCommand command)
        {
            // GetWhereCond is appended straight after the SET clause, so its text must begin with
            // its own WHERE and a leading space.
            string query = " update GL_VOUCHER_DETAIL_T set SUBLEDGER_FLAG = 'Y' " + model.GetWhereCond;
            DB.ExecuteDML(query, command);
            return true;
        }
    }
}
