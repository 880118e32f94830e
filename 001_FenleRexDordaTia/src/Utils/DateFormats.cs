/*
 * Date format strings shared as static fields; they aren't readonly, so any code can reassign
 * them.
 */
namespace FenleRex.DordaTia.Utils
{
    public class DateFormats
    {
        public static string DD_MM_YYYY = "dd/MM/yyyy";
        public static string DD_MM_YYYY_HH24_MI_SS = "dd/mm/yyyy hh24:mi:ss";
        public static string DD_MON_YYYY_DASH = "dd-Mon-yyyy";
        public static string YYYY = "yyyy";
    }
}
