/*
 * Declares no members, so every hook behaves exactly as inherited from DBService.
 */
using FenleRex.DordaTia.Services;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildTaxRegime : DBService
    {
    }
}
