/*
 * Declares an empty internal class with no members or behaviour.
 */
namespace FenleRex.WelneLix.Controllers.HCM
{
    internal class ManagerAppraisalServices
    {
    }
}
