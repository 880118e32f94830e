/*
 * Carries application-wide settings: file upload limits and paths, SMTP mail settings, password
 * policy, a login attempt limit and several display and email switches.
 */
namespace FenleRex.BelvaVia.Models.NewSecurity
{
    public class ApplicationSetup
    {
        /// <summary>
        /// The size and length limits here are strings, not numbers, so callers must parse them
        /// before comparing.
        /// </summary>
        public string FILE_EXTENSIONS_ALLOWED { get; set; }
        public string FILE_SIZE_LIMIT { get; set; }
        public string TEXT_INPUT_MAXLENGTH { get; set; }
        public string COMPANY_LOGO { get; set; }
        public string ADMIN_OPEN_FORM { get; set; }
        public string ADMIN_UPLOAD_PATH { get; set; }
        public string USER_UPLOAD_PATH { get; set; }
        public string EMPLOYEE_FORM_TYPE_ID { get; set; }
        public string SMTP_SERVER { get; set; }
        public string SMTP_EMAIL { get; set; }
        /// <summary>
        /// SMTP_PORT is a string, like the other SMTP fields.
        /// </summary>
        public string SMTP_PASSWORD { get; set; }
        public string SMTP_PORT { get; set; }
        public string COMPANY_NAME { get; set; }
        /// <summary>
        /// The inclusion switches are strings, while the expiry, minimum length, attempt and
        /// warning limits below are ints.
        /// </summary>
        public string PASS_INCL_ALPH_UC { get; set; }
        public string PASS_INCL_ALPH_LC { get; set; }
        public string PASS_INCL_NUM { get; set; }
        public string PASS_INCL_SC { get; set; }
        public string PASS_SC_LIST { get; set; }
        public int PASSWORD_EXPIRY_DAYS { get; set; }
        public int PASSWORD_MIN_LENGTH { get; set; }
        public int MAX_LOGIN_ATTEMPTS { get; set; }
        public int PASS_EXPIRY_DAYS_WARNING { get; set; }
        public string USER_ACTIVATION_URL { get; set; }
        public string PASSWORD_RESET_URL { get; set; }
        public string EMAIL_SECURE { get; set; }
        public string NEW_USER_VIDEO_LINK { get; set; }

        /// <summary>
        /// These email and display switches are plain strings with no default value, so they stay
        /// null until set.
        /// </summary>
        public string SEND_EMAIL_ON_SUBMIT { get; set; }
        public string SEND_EMAIL_ON_RETURN { get; set; }
        public string LOGIN_VIDEO_BACKGROUND { get; set; }
        public string DEFAULT_THEME { get; set; }

    }
}
