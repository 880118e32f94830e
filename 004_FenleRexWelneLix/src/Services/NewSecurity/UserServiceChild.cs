/*
 * Extends the shared UserService with an empty post-update hook.
 */
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using System.Transactions;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models.NewSecurity;
using FenleRex.WelneLix.Models.ILAS;

namespace FenleRex.WelneLix.Services.NewSecurity
{
    public class UserServiceChild : FenleRex.BelvaVia.Services.NewSecurity.UserService
    {
        /// <summary>
        /// Skips the base implementation, so nothing extra runs on the command after a User update.
        /// </summary>
        public override void AfterUpdate(User record, OracleCommand command)
        {
            
        }
    }
}
