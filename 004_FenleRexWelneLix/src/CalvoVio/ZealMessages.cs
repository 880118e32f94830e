/*
 * Holds one public static string: an HTML sentence whose anchor opens a bold mailto contact link
 * in a new tab.
 */
namespace FenleRex.WelneLix.CalvoVio
{
    public class ZealMessages
    {
        public static string PleaseContactZeal = "Please Contact Brightline at <a target=\"_blank\" href=\"mailto:info@brightline.example\" style=\"font-weight: bold; text-transform: none; font-family:Arial\">info@brightline.example</a>.";
    }
}
