/*
 * Keeps a detail row in TRAVEL_PR_DETAIL_T for each saved or updated payment receipt. Both hooks
 * read ORG_ID, BRANCH_ID, INVOICE_NO and PR_NO from the record's columns. They read the
 * contribution and payable totals from custom_field1 and custom_field2, and the remaining amount
 * from custom_field3. A record whose instrument amount exceeds the remaining amount is rejected
 * before any SQL runs. After that check an insert or update is built. Text values go in as quoted
 * literals after SqlText doubles their single quotes, and the statement runs on the caller's
 * command.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Globalization;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildTravelPaymentReceipt : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            string org_id = GetColumnValue(record, "ORG_ID");
            string branchId = GetColumnValue(record, "BRANCH_ID");
            string invoice_no = GetColumnValue(record, "INVOICE_NO");
            string pr_no = GetColumnValue(record, "PR_NO");
            string total_contribution = record.custom_field1;
            string total_payable = record.custom_field2;
            decimal instrument_amount = Convert.ToDecimal(GetColumnValue(record, "INSTRUMENT_AMOUNT"));
            decimal remaining_amount = Convert.ToDecimal(record.custom_field3);
            // Equality passes. With 250 remaining, an instrument amount of 250 is saved and 250.01
            // is rejected.
            if (instrument_amount > remaining_amount)
            {
                throw new CustomException("Instrument Amount can't be greater than Remaining Amount");
            }

            string insqry = "insert into TRAVEL_PR_DETAIL_T(ORG_ID,BRANCH_ID,INVOICE_NO,PR_NO,TOTAL_CONTRIBUTION,TOTAL_PAYABLE,INSTRUMENT_AMOUNT,CREATED_BY,CREATION_DATE) "+
                "VALUES('"+SqlText(org_id)+"','"+SqlText(branchId)+"','"+SqlText(invoice_no)+"','"+SqlText(pr_no)+"','"+SqlText(total_contribution)+"','"+SqlText(total_payable)+"','"+instrument_amount.ToString(CultureInfo.InvariantCulture)+"','"+SqlText(UserGlobals.GetUserName())+"',"+DBSyntax.GetSysdateSyntax()+")";

            DB.ExecuteDML(insqry, command);     
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            string org_id = GetColumnValue(record, "ORG_ID");
            string branchId = GetColumnValue(record, "BRANCH_ID");
            string invoice_no = GetColumnValue(record, "INVOICE_NO");
            string pr_no = GetColumnValue(record, "PR_NO");
            string total_contribution = record.custom_field1;
            string total_payable= record.custom_field2;
            decimal instrument_amount = Convert.ToDecimal(GetColumnValue(record, "INSTRUMENT_AMOUNT"));
            decimal remaining_amount = Convert.ToDecimal(record.custom_field3);
            // The check matches the one in BeforeSave and has to pass before the update statement
            // is built.
            if (instrument_amount > remaining_amount)
            {
                throw new Exception("Instrument Amount can't be greater than Remaining Amount");
            }

            // The row is located by ORG_ID, BRANCH_ID and PR_NO only. INVOICE_NO is among the
            // columns that get overwritten, so it can change on update.
            string qry= "UPDATE TRAVEL_PR_DETAIL_T SET INVOICE_NO='" + SqlText(invoice_no) + "', TOTAL_CONTRIBUTION='"+SqlText(total_contribution)+"' ,TOTAL_PAYABLE='"+SqlText(total_payable)+"',INSTRUMENT_AMOUNT='"+instrument_amount.ToString(CultureInfo.InvariantCulture)+"',LAST_UPDATED_BY='"
                +SqlText(UserGlobals.GetUserName())+"',LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax()+
                        " where ORG_ID = '"+SqlText(org_id)+"' and BRANCH_ID='"+SqlText(branchId)+"' and pr_no ='"+SqlText(pr_no)+"'";

            DB.ExecuteDML(qry, command);
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted SQL literal. A null
        /// passes through, and C# concatenation turns it into an empty string, so the literal
        /// becomes ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
