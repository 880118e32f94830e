/*
 * Serializable record for one user: the columns of SM_USERS_T plus the mapping arrays and flags
 * that UserService reads when it saves, checks and loads users into the session.
 */
using System;
using System.Web;
using FenleRex.DordaTia.Models;

namespace FenleRex.BelvaVia.Models.NewSecurity
{
    [Serializable()]
    public partial class User
    {
        public int USERID { get; set; }
        public string FIRST_NAME { get; set; }
        public string LAST_NAME { get; set; }
        public string PICTURE { get; set; }
        public string EMAIL { get; set; }
        public string PHONE { get; set; }
        /// <summary>
        /// Holds the plain password as the caller supplied it. UserService either hashes it or
        /// clears it before an insert.
        /// </summary>
        public string PASSWORD { get; set; }
        public string PASSWORD_OLD { get; set; }
        public string CREATED_BY { get; set; }
        public DateTime CREATION_DATE { get; set; }
        public string LAST_UPDATED_BY { get; set; }
        public DateTime LAST_UPDATE_DATE { get; set; }
        /// <summary>
        /// The value "1" marks an active account, and UserService.ValidateUser lets only that value
        /// log in.
        /// </summary>
        public string ACTIVE { get; set; }
        public string USER_ROLE { get; set; }
        /// <summary>
        /// ValidateUser fills this from the USER_ROLE column for role checks, while USER_ROLE is
        /// the value written on save.
        /// </summary>
        public string UserRole { get; set; }
        /// <summary>
        /// When this is "Y", UserService.Save updates the row with this USERID. Any other value
        /// inserts a new user.
        /// </summary>
        public string UPDATE { get; set; }
        public string USERNAME { get; set; }
        public string DEBUG_MODE { get; set; }
        public int ClientId { get; set; }
        public string MenuAllowed { get; set; }
        public string COUNTRY_CODE { get; set; }
        public string OTP { get; set; }
        public string USER_SUPERVISOR { get; set; }
        public string USER_HRBP { get; set; }
        public string SUP_USERNAME { get; set; }
        public string SUP_FIRSTNAME { get; set; }
        public string SUP_LASTNAME { get; set; }
        public string BP_USERNAME { get; set; }
        public string BP_FIRSTNAME { get; set; }
        public string BP_LASTNAME { get; set; }
        public string ATTENDANCE_TAG { get; set; }
        public string LOCK_TAG { get; set; }
        public string FullName {get; set;}
        public UserRoleMapping[] Roles { get; set; }
        public string SECURITY_KEY { get; set; }
        public string SECURITY_TOKEN { get; set; }
        public bool PasswordFound { get; set; }
        public string TRIAL_EXTENDED_DAYS { get; set; }
        public string[] Countries { get; set; }
        public int ENTITY_ID { get; set; }
        public ApplicationUserMapping[] Applications { get; set; }
        /// <summary>
        /// FromSECP and FromRegisterUser make GetInsertQuery store a hashed password and skip the
        /// activation email. FromSECP also forces ACTIVE to "1".
        /// </summary>
        public bool FromSECP { get; set; }
        public bool FromRegisterUser { get; set; }
        public UserFormGroupMapping[] FormGroups { get; set; }
    }
}
