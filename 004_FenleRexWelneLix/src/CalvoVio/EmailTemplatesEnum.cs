/*
 * Names three leave-request email templates by fixed integer ids, so casting a member to int gives
 * 96, 95 or 97.
 */
using System.Web;
using System.Web.UI;

namespace FenleRex.WelneLix.CalvoVio
{
    public enum EmailTemplatesEnum : int
    {
        leaveRequestSubmissionEmailTemplate = 96,
        leaveRequestApprovalEmailTemplate = 95,
        leaveRequestRejectionEmailTemplate = 97,
    }
}
