/*
 * Holds an organisation id and a leave request id, both as strings.
 */
namespace FenleRex.WelneLix.Models.LeaveManagement
{
    public class AuthorityDelegtaionModel
    {
        public string ORG_ID { get; set; }
        public string LEAV_REQ_ID { get; set; }
    }
}
