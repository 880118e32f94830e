/*
 * Carries sign-up form data: credentials, contact details, payment and promo data, referral
 * source, billing info and crosswalk codes; the Payments namespace supplies CustomerBillingInfo.
 */
using FenleRex.BelvaVia.Models.Payments;

namespace FenleRex.BelvaVia.Models.NewSecurity
{
    public class RegisterUserModel
    {
        public string username { get; set; }

        public string password { get; set; }

        public string email { get; set; }

        public string confirmpassowrd { get; set; }

        public string firstname { get; set; }
        public string lastname { get; set; }
        public string contactnumber { get; set; }
        public string PaymentReferenceNo { get; set; }

        public string PromoCode { get; set; }


        public string HowDidYou { get; set; }

        public string agree { get; set; }

        /// <summary>
        /// Defaults to "N", so a new registration has this value unless the form sets it.
        /// </summary>
        public string menu_allow { get; set; } = "N";

        public string countryCode { get; set; }


        public string ReferralFrom { get; set; }
        public string HowDidYouSource { get; set; }
        public string payment_type { get; set; }
        public string product { get; set; }
        /// <summary>
        /// BillingInfo and CrossWalkData start null, so code reading them must handle their
        /// absence.
        /// </summary>
        public CustomerBillingInfo BillingInfo { get; set; }
        public CrossWalkDataModel[] CrossWalkData { get; set; }
    }
}
