/*
 * Adds nothing to DBService: every save, update and delete hook behaves exactly as the base class
 * defines it.
 */
using System.Web;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models;
using FenleRex.BelvaVia.Services;
using FenleRex.BelvaVia.Utils;
using System.Dynamic;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildSubLedgerAdvice : DBService
    {

    }
}
