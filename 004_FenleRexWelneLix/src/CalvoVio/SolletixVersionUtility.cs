/*
 * Exposes the application version by passing straight through to ZealVersionUtility.GetAppVersion
 * in the shared utilities.
 */
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.CalvoVio
{
   public class SolletixVersionUtility
    {

        public static string GetAppVersion()
        {
            return DordaTia.Utils.ZealVersionUtility.GetAppVersion();
        }
    }





}
