/*
 * Runs checks and side effects around saving, updating and deleting one voucher detail line,
 * called as hooks by the DBService base with the record being saved and the caller's open
 * OracleCommand. Before a save or update, foreign-currency amounts are derived from base amounts
 * and the exchange rate, and the line's chart-of-account dimensions are enforced. On update or
 * delete, the line is checked against its sub-ledger rows. After a save, a cheque number may be
 * drawn from the bank account's cheque series, and a mirrored offset line may be inserted. Every
 * query reuses the connection of the command passed in, through the bind-by-name helpers at the
 * top of the class.
 */
using System;
using System.Linq;
using FenleRex.DordaTia.Models;
 
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Services.GLApp;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLApp;
using System.Data;
using FenleRex.DordaTia.Services;
using FenleRex.WelneLix.Services.GLAS;

namespace FenleRex.WelneLix.Services
{
    /// <summary>
    /// Detail-line hooks; each override receives the pending record and reads or writes its columns
    /// by name through GetColumnValue and SetColumnValue.
    /// </summary>
    public class DBServiceChildVoucherDetail : DBService
    {
        /// <summary>
        /// Builds a fresh command on the caller's connection and binds each value to a parameter
        /// named "p" plus its index, so SQL text must use :p0, :p1 and so on in the same order as
        /// the values array.
        /// </summary>
        private static OracleCommand CreateBoundCommand(OracleCommand command, string sql, object[] values)
        {
            OracleCommand cmd = new OracleCommand(sql, command.Connection);
            // Binding by name matches :pN placeholders by name rather than by position, so a
            // placeholder may appear anywhere in the SQL text.
            cmd.BindByName = true;
            for (int i = 0; i < values.Length; i++)
                cmd.Parameters.Add(new OracleParameter("p" + i, values[i] ?? DBNull.Value));
            return cmd;
        }

        /// <summary>
        /// Runs a bound SELECT and returns every row in a new DataTable; the temporary command and
        /// adapter are disposed before returning, but the caller's connection stays open.
        /// </summary>
        private static DataTable QueryWithBinds(OracleCommand command, string sql, params object[] values)
        {
            using (OracleCommand cmd = CreateBoundCommand(command, sql, values))
            using (OracleDataAdapter adapter = new OracleDataAdapter(cmd))
            {
                DataTable table = new DataTable();
                adapter.Fill(table);
                return table;
            }
        }

        /// <summary>
        /// Runs a bound INSERT or UPDATE on the caller's connection; the affected row count is
        /// discarded.
        /// </summary>
        private static void ExecuteWithBinds(OracleCommand command, string sql, params object[] values)
        {
            using (OracleCommand cmd = CreateBoundCommand(command, sql, values))
            {
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Pre-insert hook: rejects a line whose debit and credit are both zero, fills in the
        /// foreign-currency amounts, then applies the dimension checks.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            string creditBaseCurr = GetColumnValue(record, "CREDIT_BASE_CURR");
            string exchangeRate = GetColumnValue(record, "EXCHANGE_RATE");
            string debitBaseCurr = GetColumnValue(record, "DEBIT_BASE_CURR");

            // The comparison is on the text "0", so the line is rejected only when both columns
            // hold exactly that string.
            if (debitBaseCurr == "0" && creditBaseCurr == "0")
                throw new CustomException("Debit And Credit Both Value Should Not Be 0");



            if (creditBaseCurr != null)
            {
                double cfc = Convert.ToDouble(creditBaseCurr) * Convert.ToDouble(exchangeRate);
                SetColumnValue(record, "CREDIT_FOREIGN_CURR", cfc.ToString());
            }
            if (debitBaseCurr != null)
            {
                double dfc = Convert.ToDouble(debitBaseCurr) * Convert.ToDouble(exchangeRate);
                SetColumnValue(record, "DEBIT_FOREIGN_CURR", dfc.ToString());
            }
            
            // Both dimension checks run after the foreign amounts are set and throw on the first
            // missing dimension, which stops the save.
            ValidateCOADimensions(record ,  command);
            AdviceHeaderUtility.ValidateMandatoryDimensions(record, command);
        }

        /// <summary>
        /// Pre-update hook: repeats the zero check, foreign-currency derivation and dimension
        /// checks of BeforeSave, then requires the line to agree with any sub-ledger rows already
        /// posted against it.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            string creditBaseCurr = GetColumnValue(record, "CREDIT_BASE_CURR");
            string exchangeRate = GetColumnValue(record, "EXCHANGE_RATE");
            string debitBaseCurr = GetColumnValue(record, "DEBIT_BASE_CURR");
            if (debitBaseCurr == "0" && creditBaseCurr == "0")
                throw new CustomException("Debit And Credit Both Value Should Not Be 0");
            if (creditBaseCurr != null)
			{
                double cfc = Convert.ToDouble(creditBaseCurr) * Convert.ToDouble(exchangeRate);
                SetColumnValue(record, "CREDIT_FOREIGN_CURR", cfc.ToString());
            }
            if (debitBaseCurr != null)
			{
                double dfc = Convert.ToDouble(debitBaseCurr) * Convert.ToDouble(exchangeRate);
                SetColumnValue(record, "DEBIT_FOREIGN_CURR", dfc.ToString());
            }
            ValidateCOADimensions(record, command);
            AdviceHeaderUtility.ValidateMandatoryDimensions(record, command);


            string sql ;

            // Sub-ledger rows for this exact detail line are grouped by account, cost center,
            // currency and rate, so each distinct combination yields one row with summed debit and
            // credit, with NULL amounts counted as 0.
            sql = "select  COA_CODE,COST_CENTER_CODE, CURRENCY_CODE, EXCHANGE_RATE, sum("+ DBSyntax.NVL + "( DEBIT_BASE_CURR,0)) DEBIT_BASE_CURR, sum("+ DBSyntax.NVL + "(CREDIT_BASE_CURR,0))  CREDIT_BASE_CURR  ";
            sql += " from GL_SUB_LEDGER_DETAIL_T  WHT ";
            sql += " where    WHT.ORG_ID = :p0 AND WHT.BRANCH_ID= :p1 and  WHT.VOUCHER_TYPE= :p2";
            sql += " and  FISCAL_YEAR= :p3 and WHT.Voucher_No = :p4 and WHT.DETAIL_SR_NO = :p5  ";
            sql += " Group by COA_CODE,COST_CENTER_CODE, CURRENCY_CODE, EXCHANGE_RATE";
            DataTable dataTable = QueryWithBinds(command, sql, GetColumnValue(record, "ORG_ID"), GetColumnValue(record, "BRANCH_ID"), GetColumnValue(record, "VOUCHER_TYPE"), GetColumnValue(record, "FISCAL_YEAR"), GetColumnValue(record, "VOUCHER_NO"), GetColumnValue(record, "DETAIL_SR_NO"));
            bool ok = true;
            string msg = "";
            // With no sub-ledger rows the loop does nothing and the update passes; otherwise every
            // grouped row must match the line on each field.
            foreach (DataRow row in dataTable.Rows)
            {
                if (GetColumnValue(record, "COA_CODE") != row["COA_CODE"].ToString()) { msg = "Chat of Account Code mismatch in both ledger and voucher detail"; ok = false; }
                if (GetColumnValue(record, "COST_CENTER_CODE") != row["COST_CENTER_CODE"].ToString()) { msg = msg + "Cost Ceneter mismatch in both ledger and voucher detail"; ok = false; }
                // Only presence is compared, not size: voucher debit 500 against a ledger total of
                // 300 passes, while voucher debit 0 against 300, or 500 against 0, is a mismatch.
                // The credit check below works the same way.
                if (((Convert.ToDouble(GetColumnValue(record, "DEBIT_BASE_CURR")) == 0) && (Convert.ToDouble(row["DEBIT_BASE_CURR"].ToString()) > 0)) || ((Convert.ToDouble(GetColumnValue(record, "DEBIT_BASE_CURR")) > 0) && (Convert.ToDouble(row["DEBIT_BASE_CURR"].ToString()) == 0))) { msg = msg + "Debit mismatch in both ledger and voucher detail"; ok = false; }
                if (((Convert.ToDouble(GetColumnValue(record, "CREDIT_BASE_CURR")) == 0) && (Convert.ToDouble(row["CREDIT_BASE_CURR"].ToString()) > 0)) || ((Convert.ToDouble(GetColumnValue(record, "CREDIT_BASE_CURR")) > 0) && (Convert.ToDouble(row["CREDIT_BASE_CURR"].ToString()) == 0))) { msg = msg + "Credit mismatch in both ledger and voucher detail"; ok = false; }
                if (GetColumnValue(record, "CURRENCY_CODE") != row["CURRENCY_CODE"].ToString()) { msg = msg + "Currency code mismatch in both ledger and voucher detail"; ok = false; }
                // Rates are compared after parsing both as float, so text such as "1.50" and "1.5"
                // count as equal.
                if (float.Parse(GetColumnValue(record, "EXCHANGE_RATE")) != float.Parse(row["EXCHANGE_RATE"].ToString())) { msg = msg + "Exchange rate mismatch in both ledger and voucher detail"; ok = false; }

            }

           

            // All mismatch messages found across every row are joined into one exception, so the
            // caller sees every failing field at once.
            if (!ok)
            {
                throw new CustomException(msg);
            }

        }

        /// <summary>
        /// Rejects a detail line whose own debit plus credit exceeds the header's VOUCHER_AMOUNT;
        /// other lines of the voucher are not counted. If no header row is found, nothing is
        /// checked.
        /// </summary>
        public static void ValidateHeaderAndDetailAmountOnUpdate(SaveDataModel record, OracleCommand command)
        {
            // The method is static, so a plain DBService instance is created only to reach
            // GetColumnValue.
            DBService dbservice = new DBService();
            string sql;
            double voucherAmount;


            sql = "select VOUCHER_AMOUNT from GL_VOUCHER_HEADER_T ";
            sql = sql +
                  "WHERE ORG_ID= :p0 AND BRANCH_ID= :p1 AND VOUCHER_TYPE = :p2 AND VOUCHER_NO = :p3";
            DataTable dt = QueryWithBinds(command, sql, dbservice.GetColumnValue(record, "ORG_ID"),
                  dbservice.GetColumnValue(record, "BRANCH_ID"), dbservice.GetColumnValue(record, "VOUCHER_TYPE"),
                  dbservice.GetColumnValue(record, "VOUCHER_NO"));

            if (dt.Rows.Count > 0)
            {
                voucherAmount = Convert.ToDouble(dt.Rows[0][0]);

                double amountUnderValidation = Convert.ToDouble(dbservice.GetColumnValue(record, "CREDIT_BASE_CURR")) +
                                               Convert.ToDouble(dbservice.GetColumnValue(record, "DEBIT_BASE_CURR"));

                // Example: credit 0 and debit 700 against a header amount of 500 gives 700 > 500,
                // so the update is refused; an amount equal to the header passes.
                if (amountUnderValidation > voucherAmount)
                {
                    throw new CustomException("Total Voucher Detail Amount(" + amountUnderValidation +
                                            ") is greater than Voucher Header Amount(" + voucherAmount + ")");
                }
            }
        }
        /// <summary>
        /// Insert-time version of the header limit: adds the stored detail lines of the voucher to
        /// the line being saved and compares the sum with the header's VOUCHER_AMOUNT.
        /// </summary>
        public static void ValidateHeaderAndDetailAmount(SaveDataModel record, OracleCommand command)
        {
            DBService dbservice = new DBService();
            string sql;
            double voucherAmount;
            double detailAmount;


            sql = "select VOUCHER_AMOUNT from GL_VOUCHER_HEADER_T ";
            sql = sql +
                  "WHERE ORG_ID= :p0 AND BRANCH_ID= :p1 AND VOUCHER_TYPE = :p2 AND VOUCHER_NO = :p3";
            DataTable dt = QueryWithBinds(command, sql, dbservice.GetColumnValue(record, "ORG_ID"),
                  dbservice.GetColumnValue(record, "BRANCH_ID"), dbservice.GetColumnValue(record, "VOUCHER_TYPE"),
                  dbservice.GetColumnValue(record, "VOUCHER_NO"));

            if (dt.Rows.Count > 0)
            {
                // NVL around the SUM turns an empty voucher into 0, so this query always returns
                // one row even before any detail line exists.
                sql = "select " + DBSyntax.NVL + "(sum(DEBIT_BASE_CURR+CREDIT_BASE_CURR),0) AS Total from GL_VOUCHER_DETAIL_T ";
                sql = sql +
                      "WHERE ORG_ID= :p0 AND BRANCH_ID= :p1 AND VOUCHER_TYPE = :p2 AND VOUCHER_NO = :p3";
                DataTable dt1 = QueryWithBinds(command, sql, dbservice.GetColumnValue(record, "ORG_ID"),
                      dbservice.GetColumnValue(record, "BRANCH_ID"), dbservice.GetColumnValue(record, "VOUCHER_TYPE"),
                      dbservice.GetColumnValue(record, "VOUCHER_NO"));
                if (dt1.Rows.Count > 0)
                {
                    detailAmount = Convert.ToDouble(dt1.Rows[0][0]);
                    voucherAmount = Convert.ToDouble(dt.Rows[0][0]);

                    double amountUnderValidation = Convert.ToDouble(dbservice.GetColumnValue(record, "CREDIT_BASE_CURR")) + Convert.ToDouble(dbservice.GetColumnValue(record, "DEBIT_BASE_CURR"));
                    // Example: stored lines total 400 and the new line is 150, so 550 > 500 header
                    // amount and the save is refused; 350 plus 150 equals 500 and passes.
                    double total = detailAmount + amountUnderValidation;

                    if (total > voucherAmount)
                    {
                        throw new CustomException("Total Voucher Detail Amount(" + total +
                                                ") is greater than Voucher Header Amount(" + voucherAmount + ")");
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the dimensions mapped to the line's COA_CODE for its organization and requires
        /// each one to be filled on the record.
        /// </summary>
        public void ValidateCOADimensions(SaveDataModel record, OracleCommand command)
        {
            string sql = "select D.DIMENSION_ID,D.DIMENSION_NAME from DIMENSION_SETUP_T D ";
            sql += "left join COA_DIMENSION_MAPPING_T CD ";
            sql += "ON D.ORG_ID=CD.ORG_ID AND D.DIMENSION_ID=CD.DIMENSION_ID ";
            sql = sql + "WHERE CD.ORG_ID= :p0 AND CD.COA_CODE= :p1 " ;

            DataTable dimensionsId = QueryWithBinds(command, sql, GetColumnValue(record, "ORG_ID"), GetColumnValue(record, "COA_CODE"));
            foreach(DataRow row in dimensionsId.Rows)
            {
                
                string value = row.ItemArray[1].ToString();
               
                // The dimension's name, uppercased, is used as the record's column name, e.g. a
                // dimension named "Location" requires the LOCATION column to be non-empty.
                string field = value.ToUpper();
                if (!string.IsNullOrEmpty(field))
                {
                    // Both null and empty text count as missing; the first missing dimension
                    // throws and the rest are not checked.
                    if (GetColumnValue(record, field) == null || GetColumnValue(record, field) == "")
                    {
                        throw new CustomException("Dimension: " + field.ToString() + " is mandatory for this Chart Of Account.");
                    }
                }
            }

        }
        /// <summary>
        /// Post-insert hook: when custom_field1 is "P", it assigns the next cheque from the bank
        /// account's series to the new line. If an offset account is given, it then inserts a
        /// mirrored line against that account.
        /// </summary>
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            if(record.custom_field1=="P")
            {
                // Links the saved line's COA to a bank account and its cheque series, keeping only
                // series whose current number has not passed the ending number; with no such
                // series, no cheque is assigned.
                string sql = "Select GCS.CURRENT_NO, GCS.ACCOUNT_CODE, GCS.BRANCH_CODE, GCS.BANK_CODE  FROM  GL_VOUCHER_DETAIL_T wht , GL_BANK_ACCOUNT_T GBA, GL_CHEQUE_SERIES_T GCS  ";
                sql += "where GBA.ORG_ID = WHT.ORG_ID and GBA.COA_CODE = WHT.COA_CODE  ";
                sql += " and  GCS.ORG_ID = GBA.ORG_ID and GCS.BANK_CODE = GBA.BANK_CODE and  GCS.BRANCH_CODE = GBA.BRANCH_CODE and GCS.ACCOUNT_CODE = GBA.ACCOUNT_CODE  ";
                sql += " and WHT.COA_CODE= :p0 and WHT.BRANCH_ID= :p1 and wht.VOUCHER_TYPE = :p2";
                sql += " and WHT.FISCAL_YEAR= :p3 and WHT.VOUCHER_NO= :p4";
                sql += "  and WHT.DETAIL_SR_NO = :p5 and to_number(GCS.CURRENT_NO) < = to_number(GCS.ENDING_NO)";
               
                DataTable dt = QueryWithBinds(command, sql, GetColumnValue(record, "COA_CODE"), GetColumnValue(record, "BRANCH_ID"), GetColumnValue(record, "VOUCHER_TYPE"), GetColumnValue(record, "FISCAL_YEAR"), GetColumnValue(record, "VOUCHER_NO"), GetColumnValue(record, "DETAIL_SR_NO"));
                if (dt.Rows.Count>0)
                {
                    // The series' current number is written to the line padded to five digits,
                    // e.g. 42 becomes "00042".
                    int chequeNo1 = int.Parse(dt.Rows[0][0].ToString());
                    string chequeNo = chequeNo1.ToString().PadLeft(5, '0'); ;
                    sql = "Update  GL_VOUCHER_DETAIL_T";
                    sql = sql + " set CHEQUE_NO= :p0";
                    sql = sql + " where    ORG_ID = :p1 AND BRANCH_ID= :p2 and  VOUCHER_TYPE= :p3";
                    sql = sql + " and  FISCAL_YEAR= :p4 and Voucher_No = :p5 and DETAIL_SR_NO = :p6  ";
                    ExecuteWithBinds(command, sql, chequeNo, GetColumnValue(record, "ORG_ID"), GetColumnValue(record, "BRANCH_ID"), GetColumnValue(record, "VOUCHER_TYPE"), GetColumnValue(record, "FISCAL_YEAR"), GetColumnValue(record, "VOUCHER_NO"), GetColumnValue(record, "DETAIL_SR_NO"));


                    // The series is then advanced by one, e.g. from 42 to "00043", so the next
                    // cheque drawn from this series gets a new number.
                    chequeNo1 = int.Parse(dt.Rows[0][0].ToString())+1;
                    chequeNo = chequeNo1.ToString().PadLeft(5, '0'); ;
                    SetColumnValue(record, "CHEQUE_NO", chequeNo);
                    
                    sql = "Update  GL_CHEQUE_SERIES_T";
                    sql = sql + " set CURRENT_NO= :p0";
                    sql = sql + " WHere ACCOUNT_CODE= :p1 and BRANCH_CODE= :p2 and BANK_CODE= :p3";
                    ExecuteWithBinds(command, sql, chequeNo, dt.Rows[0][1].ToString(), dt.Rows[0][2].ToString(), dt.Rows[0][3].ToString());

                }

            }
            
            // A non-empty OFFSET_COA_CODE triggers an extra balancing detail line in the same
            // voucher.
            if (GetColumnValue(record, "OFFSET_COA_CODE") != "")
            {
                    string sql1 = " select " + DBSyntax.NVL + "(max(DETAIL_SR_NO),0)+1 from GL_VOUCHER_DETAIL_T ";
                    sql1 = sql1 + " where    ORG_ID = :p0 AND BRANCH_ID= :p1 and  VOUCHER_TYPE= :p2";
                    sql1 = sql1 + " and  FISCAL_YEAR= :p3 and Voucher_No = :p4 ";
                    string detail = QueryWithBinds(command, sql1, GetColumnValue(record, "ORG_ID"), GetColumnValue(record, "BRANCH_ID"), GetColumnValue(record, "VOUCHER_TYPE"), GetColumnValue(record, "FISCAL_YEAR"), GetColumnValue(record, "VOUCHER_NO")).Rows[0][0].ToString();
                    int refDetailSrNo = Convert.ToInt32(detail);

                    // Column list for the offset line; REF_DTL_NO links it back to the line just
                    // saved.
                    string sql = "insert into GL_VOUCHER_DETAIL_T (";
                    sql += "REF_DTL_NO";
                    sql += ",ORG_ID";
                    sql += ",DETAIL_SR_NO";
                    sql += ", BRANCH_ID";
                    sql += ", VOUCHER_TYPE";
                    sql += ", FISCAL_YEAR";
                    sql += ", VOUCHER_NO";
                    sql += ", COST_CENTER_CODE";
                    sql += ", COA_CODE";


                    sql += ", DEBIT_BASE_CURR";
                    sql += ", CREDIT_BASE_CURR";
                    sql += ", CURRENCY_CODE";
                    sql += ", EXCHANGE_RATE";
                    sql += ", DEBIT_FOREIGN_CURR";
                    sql += ", CREDIT_FOREIGN_CURR";
                    sql += ", ROW_DESCRIPTION";
                    sql += ", INSTRUMENT_TYPE";
                    sql += ", INSTRUMENT_NUMBER";
                    sql += ", INSTRUMENT_DATE";
                    sql += ", DRAWN_ON";
                    sql += ", INSTRUMENT_NARRATION";
                    sql += ", POLICY_YEAR";
                    sql += ", POLICY_NO";
                    sql += ", ENDORSEMENT_NO";
                    sql += ", CLAIM_NO";
                    sql += ", BU";
                    sql += ", LOB";
                    sql += ", LOCATION";
                    sql += ", EMPLOYEE";
                    sql += ", AGENT";
                    sql += ", CHANNEL";
                    sql += ") values (";
                    sql = sql + " :p0"; // REF_DTL_NO
                    sql = sql + ", :p1";
                    sql = sql + ", :p2";             // DETAIL_SR_NO
                    sql = sql + ", :p3";
                    sql = sql + ", :p4";
                    sql = sql + ", :p5";
                    sql = sql + ", :p6";
                    sql = sql + ", :p7";
                    sql = sql + ", :p8";


                    sql = sql + ", :p9";
                    sql = sql + ", :p10";
                    sql = sql + ", :p11";
                    sql = sql + ", :p12";
                    sql = sql + ", :p13";
                    sql = sql + ", :p14";
                    sql = sql + ", :p15"; // ROW_DESCRIPTION
                    sql = sql + ", :p16";     // INSTRUMENT_TYPE
                    sql = sql + ", :p17";    // INSTRUMENT_NUMBER

                    // INSTRUMENT_DATE arrives as text and is converted with the DD_MM_YYYY format,
                    // so the record's value must follow that pattern or the insert fails.
                    sql = sql + " , to_date(:p18,'" + DateFormats.DD_MM_YYYY + "') "; // INSTRUMENT_DATE
                    sql = sql + ", :p19";
                    sql = sql + ", :p20";

                    sql = sql + ", :p21";
                    sql = sql + ", :p22";
                    sql = sql + ", :p23";
                    sql = sql + ", :p24";
                    sql = sql + ", :p25";
                    sql = sql + ", :p26";
                    sql = sql + ", :p27";
                    sql = sql + ", :p28";
                    sql = sql + ", :p29";
                    sql = sql + ", :p30";

                    sql += ") ";
                    // Values follow :p0 to :p30 in order: the saved line's serial goes to
                    // REF_DTL_NO, the new serial goes to DETAIL_SR_NO, OFFSET_COA_CODE becomes the
                    // account, and credit and debit amounts are swapped so the offset line mirrors
                    // the original.
                    ExecuteWithBinds(command, sql,
                        GetColumnValue(record, "DETAIL_SR_NO"),
                        GetColumnValue(record, "ORG_ID"),
                        refDetailSrNo.ToString(),
                        GetColumnValue(record, "BRANCH_ID"),
                        GetColumnValue(record, "VOUCHER_TYPE"),
                        GetColumnValue(record, "FISCAL_YEAR"),
                        GetColumnValue(record, "VOUCHER_NO"),
                        GetColumnValue(record, "COST_CENTER_CODE"),
                        GetColumnValue(record, "OFFSET_COA_CODE"),
                        GetColumnValue(record, "CREDIT_BASE_CURR"),
                        GetColumnValue(record, "DEBIT_BASE_CURR"),
                        GetColumnValue(record, "CURRENCY_CODE"),
                        GetColumnValue(record, "EXCHANGE_RATE"),
                        GetColumnValue(record, "CREDIT_FOREIGN_CURR"),
                        GetColumnValue(record, "DEBIT_FOREIGN_CURR"),
                        GetColumnValue(record, "ROW_DESCRIPTION"),
                        GetColumnValue(record, "INSTRUMENT_TYPE"),
                        GetColumnValue(record, "INSTRUMENT_NUMBER"),
                        GetColumnValue(record, "INSTRUMENT_DATE"),
                        GetColumnValue(record, "DRAWN_ON"),
                        GetColumnValue(record, "INSTRUMENT_NARRATION"),
                        GetColumnValue(record, "POLICY_YEAR"),
                        GetColumnValue(record, "POLICY_NO"),
                        GetColumnValue(record, "ENDORSEMENT_NO"),
                        GetColumnValue(record, "CLAIM_NO"),
                        GetColumnValue(record, "BU"),
                        GetColumnValue(record, "LOB"),
                        GetColumnValue(record, "LOCATION"),
                        GetColumnValue(record, "EMPLOYEE"),
                        GetColumnValue(record, "AGENT"),
                        GetColumnValue(record, "CHANNEL"));
            }
        }


        /// <summary>
        /// Pre-delete hook: refuses to delete a detail line while any sub-ledger row exists for the
        /// same organization, branch, voucher and serial number.
        /// </summary>
        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            string sql;
            sql = "select  COA_CODE,COST_CENTER_CODE, CURRENCY_CODE, EXCHANGE_RATE, sum("+DBSyntax.NVL+ "( DEBIT_BASE_CURR,0)) DEBIT_BASE_CURR, sum("+ DBSyntax.NVL + "(CREDIT_BASE_CURR,0))  CREDIT_BASE_CURR  ";
            sql += " from GL_SUB_LEDGER_DETAIL_T  WHT ";
            sql += " where    WHT.ORG_ID = :p0 AND WHT.BRANCH_ID= :p1 and  WHT.VOUCHER_TYPE= :p2";
            sql += " and  FISCAL_YEAR= :p3 and WHT.Voucher_No = :p4 and WHT.DETAIL_SR_NO = :p5  ";
            sql += " Group by COA_CODE,COST_CENTER_CODE, CURRENCY_CODE, EXCHANGE_RATE";
            DataTable dataTable = QueryWithBinds(command, sql, GetColumnValue(record, "ORG_ID"), GetColumnValue(record, "BRANCH_ID"), GetColumnValue(record, "VOUCHER_TYPE"), GetColumnValue(record, "FISCAL_YEAR"), GetColumnValue(record, "VOUCHER_NO"), GetColumnValue(record, "DETAIL_SR_NO"));
            if (dataTable.Rows.Count>0)
            {
                throw new CustomException("Sub Ledger entries exist for this serial number, so this cannot be deleted unless subledger entry deleted");
            }
        }
    }
}
