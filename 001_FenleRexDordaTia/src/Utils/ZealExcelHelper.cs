/*
 * Declares a class whose only member is an empty constructor.
 */
namespace FenleRex.DordaTia.Utils
{
    public class ZealExcelHelper
    {
        public ZealExcelHelper()
        {

        }
    }
}
