/*
 * Both hooks are overridden with empty bodies, so nothing is checked before a save or update and
 * the base versions are not called.
 */
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildTaxSetupDetail : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
        }
    }
}
