/*
 * Overrides the update hook with an empty body, so updates of benefit mapping rows pass through
 * this service without checks.
 */
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.CyveNo;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildBenefitMapping : FenleRex.DordaTia.Services.DBService
    {
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
           
        }
    }
}
