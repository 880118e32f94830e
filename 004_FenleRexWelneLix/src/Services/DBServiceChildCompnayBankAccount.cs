/*
 * Blocks a company bank account record whose BANK_ACCOUNT_CODE is already in use. It calls
 * GLService.CheckForDuplicateBankAccountCode on the caller's Oracle command before both insert and
 * update.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.WelneLix.Services.GLApp;
using FenleRex.WelneLix.CalvoVio;
using System.Web;
using Oracle.ManagedDataAccess.Client;
namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildCompnayBankAccount : DBService
    {

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            GLService.CheckForDuplicateBankAccountCode(GetColumnValue(record, "BANK_ACCOUNT_CODE"), command, null);
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            // The save path passes null as the third argument, while this update path passes the
            // record's ACCOUNT_CODE.
            GLService.CheckForDuplicateBankAccountCode(GetColumnValue(record, "BANK_ACCOUNT_CODE"), command,GetColumnValue(record, "ACCOUNT_CODE"));

        }
    }
}
