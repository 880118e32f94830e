/*
 * Carries one integer rider code; the class has no other state.
 */
namespace FenleRex.WelneLix.Services.CyveNo
{
    public class POSRiders
    {
        public int RiderCode { get; set; }
    }
}
