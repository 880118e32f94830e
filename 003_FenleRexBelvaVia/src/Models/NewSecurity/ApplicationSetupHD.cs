/*
 * Holds header data for one application: its id, description, short code, an int active flag, and
 * string branch and OTP requirement switches.
 */
namespace FenleRex.BelvaVia.Models.NewSecurity
{
    public class ApplicationSetupHD
    {
        public int APPLICATION_ID { get; set; }
        public string APPLICATION_DESC { get; set; }
        public string APP_SHORT_CODE { get; set; }
        public int ACTIVE { get; set; }
        public string BRANCH_REQUIRED { get; set; }
        public string OTP_REQUIRED { get; set; }
    }
}
