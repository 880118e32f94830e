/*
 * Register only reads this class's assembly and configures nothing further.
 */
using System.Net.Http;
using System.Reflection;


namespace FenleRex.WelneLix
{
    public class SwaggerConfig
    {
        public static void Register()
        {
            var thisAssembly = typeof(SwaggerConfig).Assembly;
        }
    }
}
