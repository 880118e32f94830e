/*
 * Reconciles a bulk knock-off upload against the BULK_KO_DETAIL_T rows already stored for the same
 * organisation and knock-off id, running every statement through the caller's Oracle command.
 * Stored rows of payment type 'P' whose serial appears in the upload are updated with amounts, tax
 * codes, payment mode and instrument number, and each is marked valid or given an error message.
 * Stored 'P' rows whose serial is absent from the upload are deleted, and so are stored 'R' rows
 * whose SL code and type pair is absent. Every numeric value passes through ToSqlNumberLiteral
 * before it is spliced into SQL text.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services.GLAS
{
    public partial class ZealUploadUtilityService
    {
        /// <summary>
        /// Updates the uploaded values(from the excel) to DB.
        /// For this action,additional validation to be made.
        /// </summary>
        /// <param name="OrgId">The organisation id.</param>
        /// <param name="dt">The dt.</param>
        /// <param name="AppendRecords">The bool append records.</param>
        public string UploadBulkKnockOff(string OrgId, DataTable dt, bool AppendRecords,Oracle.ManagedDataAccess.Client.OracleCommand command, string ExtraUploadValues)
        {
            // Defaults that stay in force when ExtraUploadValues is empty or "0".
            string KnockOffId = "0";
            string BranchId = "0";


            // Returned flag, switched to "Y" as soon as one updated row gets a validation message.
            string HasDataValidationError = "N";


            // ExtraUploadValues is read as "org,knockoff,branch" and replaces the OrgId argument;
            // for example "12,3405,7" gives OrgId "12", KnockOffId "3405" and BranchId "7". Fewer
            // than three parts makes the indexing throw.
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] vals = ExtraUploadValues.Split(',');
                OrgId = vals[0];
                KnockOffId = vals[1];
                BranchId = vals[2];

            }

            // Parsed once up front, so a non-numeric id throws FormatException before any query
            // runs.
            string OrgIdSql = ToSqlNumberLiteral(OrgId);
            string KnockOffIdSql = ToSqlNumberLiteral(KnockOffId);


            /*Fetch existing rows based on KnockOff Id*/
            var sbQuery = new StringBuilder("SELECT ORG_ID,BRANCH_ID,KNOCKOFF_ID,KO_SR_NO FROM BULK_KO_DETAIL_T WHERE");
            sbQuery.Append(" ORG_ID=").Append(OrgIdSql).Append(" AND KNOCKOFF_ID=").Append(KnockOffIdSql).Append("AND ADVICE_PAYMENT_TYPE='P'");

            // The stored 'P' rows decide which uploaded rows are updated and which stored rows are
            // deleted.
            var dataSourceDB = DB.ExecuteQuery(sbQuery.ToString(), command);

            // Agent SL codes are reformatted in SQL so they compare with the uploaded text; an
            // SL_CODE of 42 with SL_TYPE 'AGT' becomes 'AGT-00042'.
            var sbQueryR = new StringBuilder("SELECT ORG_ID,BRANCH_ID,KNOCKOFF_ID,KO_SR_NO,CASE WHEN SL_TYPE = 'AGT' THEN 'AGT-' || LPAD(SL_CODE,5, '0') ELSE SL_CODE END AS SL_CODE,SL_TYPE FROM BULK_KO_DETAIL_T WHERE");
            sbQueryR.Append(" ORG_ID=").Append(OrgIdSql).Append(" AND KNOCKOFF_ID=").Append(KnockOffIdSql).Append("AND ADVICE_PAYMENT_TYPE='R'");

            var ReceivabledataSourceDB = DB.ExecuteQuery(sbQueryR.ToString(), command);


            #region Logic for Delete,Update,Insert
            // With no stored 'P' rows, nothing is updated or deleted, unmatched 'R' rows included,
            // and "N" is returned.
            if (dataSourceDB.Rows.Count > 0)
            {
                // Clears every earlier message for this knock-off first, because rows that pass
                // validation below never write ERROR_MSG and would otherwise keep stale text.
                StringBuilder sbq = new StringBuilder("UPDATE BULK_KO_DETAIL_T SET ERROR_MSG=null WHERE KNOCKOFF_ID=").Append(KnockOffIdSql).Append(" AND ORG_ID=").Append(OrgIdSql);
                int count = DB.ExecuteDML(sbq.ToString(),command);

                if (dt.Rows.Count > 0)
                {
                    // Inner join giving the uploaded rows that match a stored row. Keys are
                    // compared as strings, so a stored decimal serial 5 and an uploaded double 5.0
                    // both render "5" and match. The stored branch must render exactly as
                    // BranchId, so "07" would not match 7. The query is deferred and is re-run by
                    // each Any, Count, GroupBy and foreach below.
                    var updateRows = (from DbRows in dataSourceDB.AsEnumerable()
                        join dtRows in dt.AsEnumerable() on new
                            {
                                BankId = DbRows.Field<decimal>("BRANCH_ID").ToString(),
                                AccountId = DbRows.Field<decimal>("KNOCKOFF_ID").ToString(),
                                TransNo = DbRows.Field<decimal>("KO_SR_NO").ToString()
                            } equals
                            new
                            {
                                BankId = BranchId,
                                AccountId = KnockOffId,
                                TransNo = dtRows.Field<double>("KO_SR_NO").ToString(),
                            }
                        select dtRows);

                    // Left join keeping stored 'P' rows with no uploaded match; these are deleted
                    // later. If BranchId matches no stored BRANCH_ID, every stored 'P' row ends up
                    // here.
                    var deleteRows = (from DbRows in dataSourceDB.AsEnumerable()
                        join dtRows in dt.AsEnumerable() on new
                            {
                                BankId = DbRows.Field<decimal>("BRANCH_ID").ToString(),
                                AccountId = DbRows.Field<decimal>("KNOCKOFF_ID").ToString(),
                                TransNo = DbRows.Field<decimal>("KO_SR_NO").ToString()
                            } equals
                            new
                            {
                                BankId = BranchId,
                                AccountId = KnockOffId,
                                TransNo = dtRows.Field<double>("KO_SR_NO").ToString(),
                            } into joinedRows
                        from joinedRow in joinedRows.DefaultIfEmpty()
                        where joinedRow == null
                        select DbRows);

                    // Same left-join pattern for 'R' rows, keyed only on SL code and type; the
                    // upload must carry agents in the 'AGT-nnnnn' form to keep them.
                    var deleteReceivableRows = (from DbRows in ReceivabledataSourceDB.AsEnumerable()
                        join dtRows in dt.AsEnumerable() on new
                            {
                                SlCode = DbRows.Field<string>("SL_CODE").ToString(),
                                SlType = DbRows.Field<string>("SL_TYPE").ToString()
                            } equals
                            new
                            {
                                SlCode = dtRows.Field<string>("SL_CODE").ToString(),
                                SlType = dtRows.Field<string>("SL_TYPE").ToString()
                            } into joinedRows
                        from unMatchRecivable in joinedRows.DefaultIfEmpty()
                        where unMatchRecivable == null
                        select DbRows);


                    if (updateRows.Any())
                    {
                        // Instrument numbers must be filled on all matched rows or on none. With
                        // three rows and one blank, the counts are 1 and 2 and the exception below
                        // is thrown before any row is updated.
                        int emptyInstrumentCount = updateRows.Count(row => row.IsNull("INSTRUMENT_NUMBER"));
                        int filledInstrumentCount = updateRows.Count(row => !row.IsNull("INSTRUMENT_NUMBER"));

                        if (emptyInstrumentCount == 0 || filledInstrumentCount == 0)
                        {
                            foreach (var updateRow in updateRows)
                            {
                                string ORG_ID = OrgIdSql;
                                string KNOCKOFF_ID = KnockOffIdSql;
                                // The serial is re-parsed into a numeric literal for the WHERE
                                // clause of this row's update.
                                string KNOCKOFF_SR_NO = ToSqlNumberLiteral(updateRow["KO_SR_NO"].ToString());
                                // A DBNull cell turns into an empty string here, which is what the
                                // emptiness checks below test.
                                string PARTIAL_AMOUNT = updateRow["PARTIAL_AMOUNT"].ToString() ?? "0";
                                string INCOME_TAX_CODE_1 = updateRow["INCOME_TAX_CODE_1"].ToString();
                                string INCOME_TAX_VALUE_1 = updateRow["INCOME_TAX_VALUE_1"].ToString();
                                string GST_TAX_CODE_2 = updateRow["GST_TAX_CODE_2"].ToString();
                                string GST_TAX_VALUE_2 = updateRow["GST_TAX_VALUE_2"].ToString();
                                string PROVISIONAL_TAX_CODE_3 = updateRow["PROVISIONAL_TAX_CODE_3"].ToString();
                                string PROVISIONAL_TAX_VALUE_3 = updateRow["PROVISIONAL_TAX_VALUE_3"].ToString();
                                string GENERAL_COA_ADJ_CODE = updateRow["GENERAL_COA_ADJ_CODE"].ToString();
                                string GENERAL_COA_ADJ_VALUE = updateRow["GENERAL_COA_ADJ_VALUE"].ToString();
                                // The column header is literally "O/S_AMOUNT (A-B)".
                                string OutstandingAmount = updateRow["O/S_AMOUNT (A-B)"].ToString() ?? "0";
                                string PaymentMode = updateRow["PAYMENT_MODE"].ToString();
                                string InstrumentNumber = updateRow["INSTRUMENT_NUMBER"].ToString();
                                string SlCode = updateRow["SL_CODE"].ToString();
                                string SlType = updateRow["SL_TYPE"].ToString();
                                // slcode is the value used by the payment-mode update further
                                // down; for agents it becomes the AGENT_ID found by code.
                                string slcode = SlCode;

                                if (SlType == "AGT")
                                {
                                    // If no agent has this code, Rows[0] throws and the upload
                                    // stops.
                                    DataTable dtb = DB.ExecuteQuery("SELECT AGENT_ID FROM AM_AGENT_T WHERE AGENT_CODE='" + SlCode.Trim().Replace("'", "''") + "'", command);
                                    slcode = dtb.Rows[0][0].ToString();
                                }
                                // Builds "TAX_CODE_1:a,TAX_CODE_2:b,TAX_CODE_3:c,TAX_CODE_4:d";
                                // blank codes still appear with an empty value.
                                StringBuilder taxCodes =new StringBuilder("TAX_CODE_1:").Append(INCOME_TAX_CODE_1).Append(",");
                                taxCodes.Append("TAX_CODE_2:").Append(GST_TAX_CODE_2).Append(",");
                                taxCodes.Append("TAX_CODE_3:").Append(PROVISIONAL_TAX_CODE_3).Append(",");
                                taxCodes.Append("TAX_CODE_4:").Append(GENERAL_COA_ADJ_CODE);


                                // Uses the possibly overridden OrgId, which must be integer text
                                // for Convert.ToInt32. Any text returned by CheckTaxCode is added
                                // to this row's validation message.
                                StringBuilder check = CheckTaxCode(System.Convert.ToInt32(OrgId), taxCodes.ToString(), command);
                                StringBuilder dataValidationError = new StringBuilder();
                                StringBuilder sbUpdate = new StringBuilder("UPDATE BULK_KO_DETAIL_T SET");
                                // With a partial amount, both PARTIAL_AMOUNT and KNOCK_OFF_AMOUNT
                                // take it, even when it exceeds the outstanding amount; that case
                                // only adds a message. For example, outstanding 1000 and partial
                                // 1200 store 1200 and flag the row. Without a partial amount, the
                                // knock-off amount is the outstanding amount.
                                if (!string.IsNullOrEmpty(PARTIAL_AMOUNT))
                                {
                                    if (Double.Parse(OutstandingAmount) < Double.Parse(PARTIAL_AMOUNT))
                                    {
                                        dataValidationError.Append("|Partial amount is greater than Outstanding amount");
                                        sbUpdate.Append(" PARTIAL_AMOUNT=").Append(ToSqlNumberLiteral(PARTIAL_AMOUNT));
                                        sbUpdate.Append(",KNOCK_OFF_AMOUNT=").Append(ToSqlNumberLiteral(PARTIAL_AMOUNT));
                                    }
                                    else
                                    {
                                        sbUpdate.Append(" PARTIAL_AMOUNT=").Append(ToSqlNumberLiteral(PARTIAL_AMOUNT));
                                        sbUpdate.Append(",KNOCK_OFF_AMOUNT=").Append(ToSqlNumberLiteral(PARTIAL_AMOUNT));
                                    }
                                }
                                else
                                {
                                    sbUpdate.Append(" PARTIAL_AMOUNT=0");
                                    sbUpdate.Append(" ,KNOCK_OFF_AMOUNT=").Append(ToSqlNumberLiteral(OutstandingAmount));
                                }
                                string valid = check.ToString();
                                // Each tax pair is written only when its code is present;
                                // otherwise the stored columns stay unchanged. A present code with
                                // an empty value makes ToSqlNumberLiteral throw.
                                if (!string.IsNullOrEmpty(INCOME_TAX_CODE_1))
                                {
                                    sbUpdate.Append(",TAX_CODE1='").Append(INCOME_TAX_CODE_1.Replace("'", "''")).Append("',TAX_VALUE1=").Append(ToSqlNumberLiteral(INCOME_TAX_VALUE_1));
                                }
                                if (!string.IsNullOrEmpty(GST_TAX_CODE_2))
                                {
                                    sbUpdate.Append(",TAX_CODE2='").Append(GST_TAX_CODE_2.Replace("'", "''")).Append("',TAX_VALUE2=").Append(ToSqlNumberLiteral(GST_TAX_VALUE_2));
                                }
                                if (!string.IsNullOrEmpty(PROVISIONAL_TAX_CODE_3))
                                {
                                    sbUpdate.Append(",TAX_CODE3='").Append(PROVISIONAL_TAX_CODE_3.Replace("'", "''")).Append("',TAX_VALUE3=").Append(ToSqlNumberLiteral(PROVISIONAL_TAX_VALUE_3));
                                }
                                if (!string.IsNullOrEmpty(GENERAL_COA_ADJ_CODE))
                                {
                                    sbUpdate.Append(",TAX_CODE4='").Append(GENERAL_COA_ADJ_CODE.Replace("'", "''")).Append("',TAX_VALUE4=").Append(ToSqlNumberLiteral(GENERAL_COA_ADJ_VALUE));
                                }

                                // A blank payment mode aborts the whole upload, but rows processed
                                // earlier in this loop have already been updated through the same
                                // command.
                                if (string.IsNullOrEmpty(PaymentMode))
                                {
                                    throw new CustomException("Payment mode is mandatory,please enter");

                                }

                                // Groups all matched rows by SL code to count their distinct raw
                                // payment modes. This is rebuilt for every row, and the comparison
                                // is case-sensitive, so "Online" and "online" count as two modes.
                                var groupedRows = updateRows
                                    .GroupBy(row => row["SL_CODE"].ToString())
                                    .Select(group => new
                                    {
                                        SLCode = group.Key,
                                        DistinctPaymentModes = group.Select(row => row["PAYMENT_MODE"].ToString()).Distinct().ToList()
                                    })
                                    .ToList();

                                var result = groupedRows.FirstOrDefault(item => item.SLCode == SlCode);


                                // Conflicting modes still get written, with a message added.
                                // "online" maps to "O" and "cheque" to "Ch"; any other mode is
                                // stored lower-cased, for example "NEFT" becomes "neft".
                                if (result.DistinctPaymentModes.Count > 1)
                                {
                                    PaymentMode=PaymentMode.ToLower();
                                    dataValidationError.Append("|Multiple payment mode found");
                                    switch (PaymentMode)
                                    {
                                        case "online":
                                            PaymentMode = "O";
                                            break;
                                        case "cheque":
                                            PaymentMode = "Ch";
                                            break;

                                    }
                                    sbUpdate.Append(",PAYMENT_MODE='" + PaymentMode.Replace("'", "''") + "'");

                                }
                                else
                                {
                                    PaymentMode = PaymentMode.ToLower();
                                    switch (PaymentMode)
                                    {
                                        case "online":
                                            PaymentMode = "O";
                                            break;
                                        case "cheque":
                                            PaymentMode = "Ch";
                                            break;

                                    }
                                    sbUpdate.Append(",PAYMENT_MODE='" + PaymentMode.Replace("'", "''") + "'");
                                }
                                // Same per-SL-code distinct check for instrument numbers, made
                                // only when this row has one; the value is written either way.
                                if (!string.IsNullOrEmpty(InstrumentNumber))
                                {
                                    var instrumentNoCountDetails = updateRows
                                        .GroupBy(row => row["SL_CODE"].ToString())
                                        .Select(group => new
                                        {
                                            SLCode = group.Key,
                                            DistinctInstrumentNo = group.Select(row => row["INSTRUMENT_NUMBER"].ToString()).Distinct().ToList()
                                        })
                                        .ToList();

                                    var resultIntrument = instrumentNoCountDetails.FirstOrDefault(item => item.SLCode == SlCode);

                                    if (resultIntrument.DistinctInstrumentNo.Count > 1)
                                    {
                                        dataValidationError.Append("|Multiple instrument number found");
                                        sbUpdate.Append(",INSTRUMENT_NUMBER='" + InstrumentNumber.Replace("'", "''") + "'");

                                    }
                                    else
                                    {
                                        sbUpdate.Append(",INSTRUMENT_NUMBER='" + InstrumentNumber.Replace("'", "''") + "'");
                                    }
                                }
                                // The tax-code check text goes after this method's own
                                // "|"-prefixed messages.
                                if (valid.Length > 0)
                                {
                                    dataValidationError.Append(valid);

                                }


                                // A row with any message gets it in ERROR_MSG and VALIDATION_FLAG
                                // 'N'; a row without one only gets 'Y'.
                                if (dataValidationError.Length > 0)
                                {
                                    sbUpdate.Append(",ERROR_MSG='" + dataValidationError.ToString().Replace("'", "''") + "',VALIDATION_FLAG='N'");
                                    HasDataValidationError = "Y";

                                }
                                if (dataValidationError.Length == 0)
                                {
                                    sbUpdate.Append(",VALIDATION_FLAG='Y'");
                                }



                                sbUpdate.Append(",LAST_UPDATED_BY='").Append((UserGlobals.GetUserName() ?? string.Empty).Replace("'", "''")).Append("',LAST_UPDATE_DATE=").Append(DBSyntax.GetSysdateSyntax());
                                // Targets the single stored row for this organisation, knock-off
                                // and serial.
                                sbUpdate.Append(" WHERE ORG_ID=").Append(OrgIdSql).Append(" AND KNOCKOFF_ID=").Append(KnockOffIdSql).Append(" AND KO_SR_NO=").Append(KNOCKOFF_SR_NO);

                                // Runs after the row update and sets the mapped mode on every row
                                // of this knock-off with the same SL code, whatever its payment
                                // type. The last processed row of each SL code therefore decides
                                // the stored mode for all of them.
                                var cmd = new StringBuilder("UPDATE BULK_KO_DETAIL_T SET PAYMENT_MODE='").Append(PaymentMode.Replace("'", "''")).Append("' WHERE SL_CODE='").Append(slcode.Replace("'", "''")).Append("' AND ORG_ID=").Append(ORG_ID).Append(" AND KNOCKOFF_ID=").Append(KNOCKOFF_ID);
                                DB.ExecuteDML(sbUpdate.ToString(), command);
                                DB.ExecuteDML(cmd.ToString(), command);
                            }
                        }
                        else
                        {
                            throw new CustomException("Please fill instrument number");

                        }
                    }


                    // Deletions run only after all updates have succeeded, since any exception
                    // above leaves the loop first.
                    if (deleteRows.Any())
                    {
                        foreach (var deleteRow in deleteRows)
                        {
                            // The keys come from the stored row itself, so a decimal's ToString
                            // gives the plain digits used in the DELETE.
                            decimal ORG_ID = deleteRow.Field<decimal>("ORG_ID");
                            decimal KNOCKOFF_ID = deleteRow.Field<decimal>("KNOCKOFF_ID");
                            decimal KO_SR_NO = deleteRow.Field<decimal>("KO_SR_NO");
                            StringBuilder sbDelete = new StringBuilder("DELETE FROM BULK_KO_DETAIL_T WHERE ORG_ID=").Append(ORG_ID.ToString());
                            sbDelete.Append(" AND KNOCKOFF_ID=").Append(KNOCKOFF_ID.ToString()).Append(" AND KO_SR_NO=").Append(KO_SR_NO.ToString());
                            DB.ExecuteDML(sbDelete.ToString(), command);

                        }
                    }

                    // Reached only when stored 'P' rows exist and the upload is non-empty.
                    if (deleteReceivableRows.Any())
                    {
                        foreach (var deleteRow in deleteReceivableRows)
                        {
                            decimal ORG_ID = deleteRow.Field<decimal>("ORG_ID");
                            decimal KNOCKOFF_ID = deleteRow.Field<decimal>("KNOCKOFF_ID");
                            decimal KO_SR_NO = deleteRow.Field<decimal>("KO_SR_NO");
                            StringBuilder sbDelete = new StringBuilder("DELETE FROM BULK_KO_DETAIL_T WHERE ORG_ID=").Append(ORG_ID.ToString());
                            sbDelete.Append(" AND KNOCKOFF_ID=").Append(KNOCKOFF_ID.ToString()).Append(" AND KO_SR_NO=").Append(KO_SR_NO.ToString());
                            DB.ExecuteDML(sbDelete.ToString(), command);

                        }
                    }
                }
            }

            #endregion
            // "Y" when any updated row got a validation message, otherwise "N".
            return HasDataValidationError;
        }

        /// <summary>
        /// Parses with the current culture, allowing sign, exponent, decimal point and group
        /// separators, then emits round-trip invariant text. In en-US, "1,234.50" becomes "1234.5";
        /// in de-DE, "1,5" becomes "1.5". Empty or null input throws.
        /// </summary>
        private static string ToSqlNumberLiteral(string value)
        {
            double number = double.Parse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture);
            // The culture's NaN and infinity symbols parse successfully but have no SQL numeric
            // form, so they are rejected here.
            if (double.IsNaN(number) || double.IsInfinity(number))
            {
                throw new FormatException("Invalid numeric value: " + value);
            }
            // "R" keeps enough digits to parse back to the same double, and the invariant culture
            // always writes "." as the decimal separator.
            return number.ToString("R", CultureInfo.InvariantCulture);
        }
    }
}
