using FenleRex.DordaTia.Models;
using FenleRex.BelvaVia.Models.Payments;

namespace FenleRex.BelvaVia.Models.NewSecurity
{
    /// <summary>
    /// A user record used for login, profile, password change and registration.
    /// </summary>
    public class User
    {
        public int USERID { get; set; }
        public string USERNAME { get; set; }
        public string FIRST_NAME { get; set; }
        public string LAST_NAME { get; set; }
        public string PICTURE { get; set; }
        public string EMAIL { get; set; }
        public string PHONE { get; set; }
        public string PASSWORD { get; set; }
        public string USER_SUPERVISOR { get; set; }
        public string USER_HRBP { get; set; }
        public string UPDATE { get; set; }
        public string ACTIVE { get; set; }
        public string FullName { get; set; }
        /// <summary>
        /// The old and new passwords sit beside PASSWORD for password-change requests.
        /// </summary>
        public string PASSWORD_OLD { get; set; }
        public string PASSWORD_NEW { get; set; }
        public string USER_ROLE { get; set; }
        public string SECURITY_TOKEN { get; set; }


        public int ClientId { get; set; }
        /// <summary>
        /// An int, so it is 0 when unset.
        /// </summary>
        public int TRIAL_EXTENDED_DAYS { get; set; }

        /// <summary>
        /// UserRole sits alongside USER_ROLE as a separate property.
        /// </summary>
        public string UserRole { get; set; }
        public string CreateDate { get; set; }
        public string MenuAllowed { get; set; }
        public string COUNTRY_CODE { get; set; }
        public string DEBUG_MODE { get; set; }
        public string OTP { get; set; }
        /// <summary>
        /// The bool flags default to false. FromRegisterUser, PasswordFound and FromSECP must be
        /// set explicitly.
        /// </summary>
        public bool FromRegisterUser { get; set; } = false;
        public bool PasswordFound { get; set; } = false;
        /// <summary>
        /// The role, application, cross-walk and form-group arrays stay null unless filled.
        /// </summary>
        public UserRoleMapping[] Roles { get; set; }
        public ApplicationUserMapping[] Applications { get; set; }
        public CrossWalkDataModel[] CrossWalkData { get; set; }
        public UserFormGroupMapping[] FormGroups { get; set; }
        /// <summary>
        /// The country codes of the user as plain strings.
        /// </summary>
        public string[] Countries { get; set; }

        public bool FromSECP { get; set; } = false;
        public string SECURITY_KEY { get; set; }

        public string CANCEL_REASON { get; set; }

        public string ATTENDANCE_TAG { get; set; }

        public int ENTITY_ID { get; set; }
        /// <summary>
        /// Key details stay null unless supplied.
        /// </summary>
        public KeyGenerationModel KeyInfo { get; set; }
    }
}
