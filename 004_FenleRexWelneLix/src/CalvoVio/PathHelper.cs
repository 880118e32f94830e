/*
 * Maps the application-relative Temp_Files folder to its physical server path, using the current
 * request's HttpContext.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.CalvoVio
{
    public class PathHelper
    {

        public static string GetHistorialDataCreatePath()
        {
            return System.Web.HttpContext.Current.Server.MapPath("~/Temp_Files");
        }
    }

}
