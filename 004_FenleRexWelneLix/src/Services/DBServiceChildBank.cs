/*
 * Checks that a bank's abbreviation and name are not duplicates before insert and update,
 * delegating both checks to GLService. Updates also pass the record's BANK_CODE along with each
 * value.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Services.GLApp;
using Oracle.ManagedDataAccess.Client;
using System.Web;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildBank : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            GLService.CheckForDuplicateBankAbbreviation(GetColumnValue(record, "ABBREVIATION"), command);
            GLService.CheckForDuplicateBankName(GetColumnValue(record, "BANK_NAME"), command);

        }


        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            // BANK_CODE is the extra argument that separates these calls from the insert path.
            GLService.CheckForDuplicateBankAbbreviation(GetColumnValue(record, "ABBREVIATION"), command, GetColumnValue(record, "BANK_CODE"));
            GLService.CheckForDuplicateBankName(GetColumnValue(record, "BANK_NAME"), command, GetColumnValue(record, "BANK_CODE"));
        }

    }
}
