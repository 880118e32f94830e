/*
 * Defines integer codes for message states: pending 1, sent 2, failed 3, sending 4.
 */
namespace FenleRex.DordaTia.Utils
{
    public class ZealMessageStatus
    {
        public static readonly int Pending = 1;
        public static readonly int Sent = 2;
        public static readonly int Failed = 3;
        public static readonly int Sending = 4;
        public ZealMessageStatus() { }
    }
}
