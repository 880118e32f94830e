/*
 * Numeric codes for message channels: 1 for email, 2 for SMS.
 */
namespace FenleRex.DordaTia.Utils
{
    public class ZealMessageType
    {
        public static readonly int Email = 1;
        public static readonly int SMS = 2;
    }
}
