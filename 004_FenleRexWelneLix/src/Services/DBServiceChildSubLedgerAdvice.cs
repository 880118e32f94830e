using System.Web;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Models.DbMigration;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Services.DbMigration;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models;
using FenleRex.BelvaVia.Services;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.GroupLife;
using FenleRex.WelneLix.Services.GroupLife;
using System.Dynamic;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildSubLedgerAdvice : DBService
    {

    }
}
