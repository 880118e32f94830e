/*
 * Overrides the save hook with an empty body, so this class adds no checks before a save.
 */
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services.GLAS
{
    public class DBServiceChildAssigneeSetup : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {

        }
    }
}
