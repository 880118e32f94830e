/*
 * Holds a service reply's response code, description, operator and transaction id, all kept as
 * plain strings.
 */
namespace FenleRex.WelneLix.Models.M3TechSMS
{
    public class ServiceResponse
    {
        public string ResponseCode { get; set; }
        public string Description { get; set; }
        public string Operator { get; set; }
        public string TransactionID { get; set; }

    }
}
