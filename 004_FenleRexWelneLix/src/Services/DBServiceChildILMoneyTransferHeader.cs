/*
 * Rejects a money transfer header on insert or update when both the regular and adhoc transfer-to
 * amounts are null or empty; one filled amount is enough, and the amounts are not compared with
 * anything.
 */
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildILMoneyTransferHeader : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            string TransferToRegAmnt = GetColumnValue(record, "TRANSFER_TO_REG_AMOUNT");
            string TransferToAdhocAmnt = GetColumnValue(record, "TRANSFER_TO_ADHOC_AMOUNT");

            // BeforeUpdate repeats the same test, so the rule holds for new and edited headers
            // alike.
            if(string.IsNullOrEmpty(TransferToAdhocAmnt) && string.IsNullOrEmpty(TransferToRegAmnt))
            {
                throw new CustomException("Please enter either Regular or Adhoc amount. Both can not be empty.");
            }
        }
        
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            string TransferToRegAmnt = GetColumnValue(record, "TRANSFER_TO_REG_AMOUNT");
            string TransferToAdhocAmnt = GetColumnValue(record, "TRANSFER_TO_ADHOC_AMOUNT");

            if (string.IsNullOrEmpty(TransferToAdhocAmnt) && string.IsNullOrEmpty(TransferToRegAmnt))
            {
                throw new CustomException("Please enter either Regular or Adhoc amount. Both can not be empty.");
            }
        }
    }
}
