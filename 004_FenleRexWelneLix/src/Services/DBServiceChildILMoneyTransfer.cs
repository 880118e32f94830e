/*
 * Checks a money transfer detail before it is inserted or updated. ValidateDuplicateDocumentNo
 * rejects a source document number that another detail of the same transfer already uses.
 * ValidateInputAmounts requires a regular or adhoc amount and caps each at the document's figure,
 * which it reads from record.custom_field1 and custom_field2. ValidateTotalRegularAmount and
 * ValidateTotalAdhocAmount add the transfer's stored detail amounts to the input and compare the
 * sum with header limits taken from custom_field3 and custom_field4.
 */
using System;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System.Data;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildILMoneyTransfer : DBService
    {
        /// <summary>
        /// The duplicate check runs first, so a reused document number is reported before any
        /// amount error.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ValidateDuplicateDocumentNo(record, command);
            ValidateInputAmounts(record);
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            ValidateDuplicateDocumentNo(record, command);
            ValidateInputAmounts(record);
        }

        public void ValidateDuplicateDocumentNo(SaveDataModel record, OracleCommand command)
        {
            string orgId = GetColumnValue(record, "ORG_ID");
            string branchId = GetColumnValue(record, "BRANCH_ID");
            string moneyTransferId = GetColumnValue(record, "MONEY_TRANSFER_ID");
            string transferFromDocNo = GetColumnValue(record, "TRANSFER_FROM_DOC_NO");
            string moneyTransferDetailId = GetColumnValue(record, "MONEY_TRANSFER_DETAIL_ID");
            Int32 count = 0;

            // MONEY_TRANSFER_DETAIL_ID<> leaves out the row being saved, so an update of a detail
            // does not collide with itself.
            string sql = "select count(*) from IL_MONEY_TRANSFER_DETAIL_T WHERE ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID and MONEY_TRANSFER_ID=:MONEY_TRANSFER_ID and TRANSFER_FROM_DOC_NO=:TRANSFER_FROM_DOC_NO and MONEY_TRANSFER_DETAIL_ID<>:MONEY_TRANSFER_DETAIL_ID ";
            OracleParameter[] param = new OracleParameter[]
            {
                new OracleParameter("ORG_ID",orgId),
                new OracleParameter("BRANCH_ID",branchId),
                new OracleParameter("MONEY_TRANSFER_ID",moneyTransferId),
                new OracleParameter("TRANSFER_FROM_DOC_NO",transferFromDocNo),
                new OracleParameter("MONEY_TRANSFER_DETAIL_ID",moneyTransferDetailId),
            };
            DataTable dt = DB.ExecuteQuery(sql, param, command);

            // A DBNull count leaves count at 0 and the check passes.
            if (!(dt.Rows[0][0] == DBNull.Value)) count = Convert.ToInt32(dt.Rows[0][0].ToString());

            if (count > 0)
            {
                throw new CustomException("The document already exists.");
            }
        }

        public void ValidateInputAmounts(SaveDataModel record)
        {
            // Throws only when both amounts are null or empty; one filled amount is enough to
            // continue.
            if (string.IsNullOrEmpty(GetColumnValue(record, "TRANSFER_FROM_REG_AMOUNT")) && string.IsNullOrEmpty(GetColumnValue(record, "TRANSFER_FROM_ADHOC_AMOUNT")))
            {
                throw new CustomException("Please enter either Regular or Adhoc amount. Both can not be empty.");
            }

            double InputFromRegAmount = GetColumnValue(record, "TRANSFER_FROM_REG_AMOUNT").ToDouble();
            double InputFromAdhocAmount = GetColumnValue(record, "TRANSFER_FROM_ADHOC_AMOUNT").ToDouble();
            // custom_field1 and custom_field2 carry the regular and adhoc maxima of the source
            // document on the record itself; they are not read from the database here.
            double MaxFromRegAmount = record.custom_field1.ToDouble();
            double MaxFromAdhocAmount = record.custom_field2.ToDouble();

            // An input equal to its maximum passes: with a maximum of 500, an input of 500 is
            // accepted and 500.5 throws.
            if (InputFromRegAmount > MaxFromRegAmount)
            {
                throw new CustomException("Input Regular Amount must not be greater than the Document Regular Amount");
            }

            if (InputFromAdhocAmount > MaxFromAdhocAmount)
            {
                throw new CustomException("Input Adhoc Amount must not be greater than the Document Adhoc Amount");
            }

        }

        /// <summary>
        /// Sums TRANSFER_FROM_REG_AMOUNT over every detail of the transfer, adds the input regular
        /// amount, and rejects the total if it exceeds custom_field3.
        /// </summary>
        public void ValidateTotalRegularAmount(SaveDataModel record, OracleCommand command)
        {
            string orgId = GetColumnValue(record, "ORG_ID");
            string branchId = GetColumnValue(record, "BRANCH_ID");
            string moneyTransferId = GetColumnValue(record, "MONEY_TRANSFER_ID");
            double InputAmount = GetColumnValue(record, "TRANSFER_FROM_REG_AMOUNT").ToDouble();
            double MaxRegAmount = record.custom_field3.ToDouble();
            Double SumFromRegAmount = 0.0;

            // The query does not leave out the current detail, so on update that detail's stored
            // amount is part of the sum.
            string sql = "select TRANSFER_FROM_REG_AMOUNT from IL_MONEY_TRANSFER_DETAIL_T WHERE ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID and MONEY_TRANSFER_ID=:MONEY_TRANSFER_ID ";
            OracleParameter[] param = new OracleParameter[]
            {
                new OracleParameter("ORG_ID",orgId),
                new OracleParameter("BRANCH_ID",branchId),
                new OracleParameter("MONEY_TRANSFER_ID",moneyTransferId),
            };
            DataTable dt = DB.ExecuteQuery(sql, param, command);

            if (dt.Rows.Count > 0)
            {
                foreach(DataRow row in dt.Rows)
                {
                    // Null amounts are skipped rather than converted.
                    if (!(row["TRANSFER_FROM_REG_AMOUNT"] == DBNull.Value))
                    {
                        SumFromRegAmount += row["TRANSFER_FROM_REG_AMOUNT"].ToString().ToDouble();
                    }
                }
            }

            // Example: stored details of 200 and 300 plus an input of 100 give 600, which throws
            // against a header limit of 550.
            double x = InputAmount + SumFromRegAmount;

            if (x > MaxRegAmount)
            {
                throw new CustomException("The sum of all the Regular Amounts must not be greater than the Header Regular Amount.");
            }

        }

        /// <summary>
        /// Works like the regular check but on TRANSFER_FROM_ADHOC_AMOUNT, with its limit taken
        /// from custom_field4.
        /// </summary>
        public void ValidateTotalAdhocAmount(SaveDataModel record, OracleCommand command)
        {
            string orgId = GetColumnValue(record, "ORG_ID");
            string branchId = GetColumnValue(record, "BRANCH_ID");
            string moneyTransferId = GetColumnValue(record, "MONEY_TRANSFER_ID");
            double InputAmount = GetColumnValue(record, "TRANSFER_FROM_ADHOC_AMOUNT").ToDouble();
            double MaxAdhocAmount = record.custom_field4.ToDouble();
            Double SumFromAdhocAmount = 0.0;

            string sql = "select TRANSFER_FROM_ADHOC_AMOUNT from IL_MONEY_TRANSFER_DETAIL_T WHERE ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID and MONEY_TRANSFER_ID=:MONEY_TRANSFER_ID ";
            OracleParameter[] param = new OracleParameter[]
            {
                new OracleParameter("ORG_ID",orgId),
                new OracleParameter("BRANCH_ID",branchId),
                new OracleParameter("MONEY_TRANSFER_ID",moneyTransferId),
            };
            DataTable dt = DB.ExecuteQuery(sql, param, command);

            if (dt.Rows.Count > 0)
            {
                foreach(DataRow row in dt.Rows)
                {
                    if (!(row["TRANSFER_FROM_ADHOC_AMOUNT"] == DBNull.Value))
                    {
                        SumFromAdhocAmount += row["TRANSFER_FROM_ADHOC_AMOUNT"].ToString().ToDouble();
                    }
                }
            }

            // The total may equal the limit; only a larger sum throws.
            double x = InputAmount + SumFromAdhocAmount;

            if (x > MaxAdhocAmount)
            {
                throw new CustomException("The sum of all the Adhoc Amounts must not be greater than the Header Adhoc Amount.");
            }
        }
    }
}
