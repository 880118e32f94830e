/*
 * Checks a money transfer before it is saved. The entered TRANSFER_FROM_AMOUNT may not be greater
 * than the document's regular amount, which the caller passes in record.custom_field1. No database
 * access is involved.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Services.CyveNo;
using FenleRex.WelneLix.Models.CyveNo;
namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildGLMoneyTransfer : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ValidateInputAmounts(record);
        }
        public void ValidateInputAmounts(SaveDataModel record)
        {
            double regularAmount = GetColumnValue(record, "TRANSFER_FROM_AMOUNT").ToDouble();
            // The document amount comes from custom_field1, not from a column, so the caller must
            // fill it before saving.
            double documentAmount = record.custom_field1.ToDouble();

            // Equal amounts are allowed. For example, 500 against a document amount of 500 passes,
            // and 500.01 fails.
            if (regularAmount > documentAmount)
            {
                throw new CustomException("Input Regular Amount must not be greater than the Document Regular Amount");
            }
        }
    }
}
