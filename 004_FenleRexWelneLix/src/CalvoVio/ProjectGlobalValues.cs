using System.IO;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models.NewSecurity;
using FenleRex.WelneLix.Models.SystemParameters.Security;

namespace FenleRex.WelneLix.CalvoVio
{
    //Global configuration parameters 

    /// <summary>
    /// Project-wide codes, application ids, paths and session checks. Codes that name database
    /// rows carry the value the code's own SQL uses for them; where the code shows no value, the
    /// block says so.
    /// </summary>
    public class ProjectGlobalValues
    {
        /// <summary>
        /// Works only if the stored object is a User; null when nobody is signed in.
        /// </summary>
        public static User GetUserObj(System.Web.SessionState.HttpSessionState Session)
        {
            return (User)Session["USER_INFO_INSTANCE"];
        }



        public static bool IsAppSecurityModule(System.Web.SessionState.HttpSessionState Session)
        {
            if (Session["APP_ID"] != null)
            {
                // An APP_ID is compared as text with the reserved word, so a missing key gives
                // false rather than an exception.
                return Session["APP_ID"].ToString() == CacheManager.GetReserveWord("SECURITY_MODULE_APP_ID");
            }
            else
                return false;
        }

        public static bool IsAdminUser(System.Web.SessionState.HttpSessionState Session)
        {
            string role = "";
            if (Session["UserRole"] != null)
                role = Session["UserRole"].ToString().ToLower();
            // The role is lower-cased first, so the match ignores case; with no role set the empty
            // string matches neither name.
            return (role=="zealadmin" || role=="superadmin");
        }

        public static string GetFilingUploadPath()
        {
            return CacheManager.GetReserveWord("CLIENT_ATTACHMENT_PATH");
        }

        public static string GetEmailTag()
        {
            string compName = System.Configuration.ConfigurationManager.AppSettings["email_tag"];
            return compName;
        }

        public static string GetConnectionString()
        {
            string connString = System.Configuration.ConfigurationManager.AppSettings["constr"];
            return connString;
        }

        #region Application ids

        // Read from the same reserve words as SiteMasterDataModel, so they follow the database.
        public static int GlobalParameterAppId => CacheManager.GetReserveWord("GENERAL_PARAMETER_APP_ID").ToInt32();
        public static int ILASAppId => CacheManager.GetReserveWord("ILAS_APP_ID").ToInt32();
        public static int GroupLifeAppId => CacheManager.GetReserveWord("GLAS_APP_ID").ToInt32();
        public static int GHASAppId => CacheManager.GetReserveWord("GHAS_APP_ID").ToInt32();
        public static int IHASAppId => CacheManager.GetReserveWord("IHAS_APP_ID").ToInt32();
        public static int HRMSAppId => CacheManager.GetReserveWord("HRMS_APP_ID").ToInt32();
        public static int GeneralTakafulAppId => CacheManager.GetReserveWord("GEN_TAK_APP_ID").ToInt32();
        public static int AgencyManagementAppId => CacheManager.GetReserveWord("AGENCY_MANAGEMENT_APP_ID").ToInt32();

        #endregion Application ids

        #region Sessions, paths and files

        /// <summary>
        /// Role names as AppSelection and UserService compare them.
        /// </summary>
        public static bool IsAgent(System.Web.SessionState.HttpSessionState Session)
        {
            User user = GetUserObj(Session);
            return user != null && user.UserRole == "agent";
        }

        public static bool IsBranchAdmin(System.Web.SessionState.HttpSessionState Session)
        {
            User user = GetUserObj(Session);
            return user != null && user.UserRole == "branch_admin";
        }

        /// <summary>
        /// Each user's restrictions are cached with the user's menu (UserService.GetUserMenu), so
        /// emptying that cache makes the next request read them again.
        /// </summary>
        public static void ClearRestrictions()
        {
            CacheManager.UserMenu.Clear();
        }

        /// <summary>
        /// Folder under the REPORT_BUNDLE_PATH reserve word, with the identity key as a subfolder
        /// when given. The folder is created when missing unless CreateIfMissing is false.
        /// </summary>
        public static string GetReportBundlePath(string BundleFolderCode, string IdentityKey, bool CreateIfMissing = true)
        {
            string path = Path.Combine(CacheManager.GetReserveWord("REPORT_BUNDLE_PATH"), BundleFolderCode);
            if (!string.IsNullOrEmpty(IdentityKey))
                path = Path.Combine(path, IdentityKey);
            if (CreateIfMissing && !Directory.Exists(path))
                Directory.CreateDirectory(path);
            return path;
        }

        // The file types the code itself handles: images, Excel sheets, PDF and Word files.
        private static readonly string[] _AllowedExtensions = { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".tiff", ".pdf", ".xls", ".xlsx", ".csv", ".doc", ".docx" };

        // Not set anywhere in the code: ASP.NET's own default request limit (4 MB), so a file the
        // runtime accepted under the default settings is not refused here.
        private const int MaxFileSizeBytes = 4 * 1024 * 1024;

        /// <summary>
        /// Comma-separated, in the form an HTML accept attribute takes.
        /// </summary>
        public static string AllowedExtensions()
        {
            return string.Join(",", _AllowedExtensions);
        }

        /// <summary>
        /// Throws when the file's type is not allowed or it is larger than the size limit; call
        /// before SaveAs so a refused file is never written.
        /// </summary>
        public static void ValidateFile(HttpPostedFile file)
        {
            ValidateFileWithoutSize(file);
            if (file.ContentLength > MaxFileSizeBytes)
                throw new CustomException("The file is larger than the allowed size of " + (MaxFileSizeBytes / (1024 * 1024)) + " MB.");
        }

        public static void ValidateFileWithoutSize(HttpPostedFile file)
        {
            string extension = Path.GetExtension(file.FileName).ToLower();
            if (!_AllowedExtensions.Contains(extension))
                throw new CustomException("Files of type '" + extension + "' are not allowed. Allowed types: " + AllowedExtensions());
        }

        #endregion Sessions, paths and files

        #region Flags and formats

        // UserService.GetDefaultMenu defaults RoleWiseDefault to false; "N" keeps that path.
        public const string RoleWiseDefault = "N";

        // Decimal places: NIV as AllocationDetailDataModel rounds it, units as the unit reports
        // round NO_OF_UNITS, installments as installment amounts are rounded.
        public const int DECIMALS_NIV = 4;
        public const int DECIMALS_UNIT = 6;
        public const int DECIMALS_INSTALLMENTS = 2;

        // The payment-mode letters of DocumentHeaderModelILAS.
        public const string FREQUENCY_MODE_ANNUAL = "A";
        public const string FREQUENCY_MODE_HALF_YEAR = "H";
        public const string FREQUENCY_MODE_QUATER = "Q";
        public const string FREQUENCY_MODE_MONTH = "M";

        // Employee status that the HCM queries leave out (active employees are 6065).
        public const int EX_EMPLOYEE_STATUS = 6066;

        #endregion Flags and formats

        #region Posting modules

        // Only compared in memory (PostingDataModel.MODULE_CODE); "001" as PostingService has it,
        // the others just need to differ from it and from each other.
        public const string MODULE_UNDERWRITING = "001";
        public const string MODULE_SETTLEMENT = "002";
        public const string MODULE_PR_IL = "003";
        public const string MODULE_GL_CLAIM = "004";

        #endregion Posting modules

        #region Documents

        // DOCUMENT_TYPE as DocumentHeaderModelILAS.IsPolicy and IsQuotation read it.
        public const string DOC_TYPE_POLICY = "P";
        public const string DOC_TYPE_PROPOSAL = "Q";

        // The inquiry screens' dynamic "approved" status (see ProposalEntryService), not a row of
        // IL_DOC_STATUS_SETUP_T.
        public const string DOC_STATUS_APPROVED = "APPR";

        // IL_DOC_STATUS_SETUP_T codes (IL_DOC_HEADER_T.UNDWT_STATUS). Shown by the code's SQL:
        // 16 reinstated, 20 a lapse, 22 surrendered, 10 cancelled. The others are placed in the
        // groups the reports list (in force 8, 14, 15, 16; lapsed 19, 20, 23; reinstatable also
        // 17, 18, 21; closed 4, 5, 6, 7, 10; pre-issue 1, 2, 9), but which code of a group is
        // which is not shown; PMD hold and surrender with lapse are not shown at all.
        public const int DOC_STATUS_PENDING = 1;
        public const int DOC_STATUS_REQUIREMENT = 2;
        public const int DOC_STATUS_ISSUANCE_PENDING = 9;
        public const int DOC_STATUS_INFORCE = 8;
        public const int DOC_STATUS_INFORCE_INFORCE = 14;
        public const int DOC_STATUS_INFORCE_ANF = 15;
        public const int DOC_STATUS_INFORCE_REINSTATED = 16;
        public const int DOC_STATUS_NTU_CANCEL = 6;
        public const int DOC_STATUS_CANCELLED_BY_UNDERWRITER = 7;
        public const int DOC_STATUS_CANCELLED = 10;
        public const int DOC_STATUS_PMD_HOLD = 11;
        public const int DOC_STATUS_ANF = 17;
        public const int DOC_STATUS_PAID_UP_AUTO = 18;
        public const int DOC_STATUS_LAPSE_CHARGED = 19;
        public const int DOC_STATUS_LAPSE_NON_PAYMENT = 20;
        public const int DOC_STATUS_PAID_UP_REQUESTED = 21;
        public const int DOC_STATUS_SURRENDER = 22;
        public const int DOC_STATUS_LAPSE_FORFEITED = 23;
        public const int DOC_STATUS_SURRENDER_WITH_LAPSE = 24;

        public static bool IsStatusSurrender(int StatusCode)
        {
            return StatusCode == DOC_STATUS_SURRENDER || StatusCode == DOC_STATUS_SURRENDER_WITH_LAPSE;
        }

        // IL_DECISION_SETUP_T codes; 0 (no decision) is what the SQL treats as none. The codes
        // themselves are not shown in the code.
        public const int UNDWT_DECISION_STANDARD = 1;
        public const int UNDWT_DECISION_SUB_STANDARD = 2;
        public const int UNDWT_DECISION_DECLINED = 3;
        public const int UNDWT_DECISION_POSTPONE = 4;
        public const int UNDWT_DECISION_REJECTED = 5;
        public const int UNDWT_DECISION_CANCEL_ON_REQUEST = 6;
        public const int UNDWT_DECISION_CANCEL_BY_UNDERWRITER = 7;
        public const int UNDWT_DECISION_PENDING = 8;

        // IL_DOC_HISTORY_T.HIST_TYPE codes; not shown in the code.
        public const int HISTORY_TYPE_STATUS_CHANGED = 1;
        public const int HISTORY_TYPE_DECISION_CHANGED = 2;

        // Underwriting process types; not shown in the code.
        public const int PROCESS_TOP_UP_REQUEST = 1;
        public const int PROCESS_REINSTATEMENT = 2;
        public const int PROCESS_HOLD_RELEASE = 3;
        public const int PROCESS_FINANCIAL_ALTERATION = 4;

        // Restriction ids of SM_RESTRICTIONS_ROLE_MAPPING_T; not shown in the code.
        public const int RESTRICTION_IL_BACKDATED = 1;
        public const int RESTRICTION_IL_BACK_LOG_ENTRY = 2;

        #endregion Documents

        #region Alterations

        // IL_DOC_HEADER_T.ALTERATION_TYPE codes as the code's SQL and DocumentHeaderModelILAS
        // write them.
        public const string ALTERATION_TYPE_CANCELLATION = "ALT_CN";
        public const string ALTERATION_TYPE_FUND_CHANGE = "ALT_FC";
        public const string ALTERATION_TYPE_NON_FINANCIAL = "ALT_NF";
        public const string ALTERATION_TYPE_ADD_RNW_TOPUP = "ALT_RNW_ADD";
        public const string ALTERATION_TYPE_ADD_REMOVE_EXCLUSION_INFORMATION = "ADD_REM_EX";

        // Not shown in the code: named in the ALT_ pattern of the codes above; until the setup
        // table has them, these alterations take the ordinary path.
        public const string ALTERATION_TYPE_REM_RNW_TOPUP = "ALT_RNW_REM";
        public const string ALTERATION_TYPE_REINSTATEMENT = "ALT_REINS";
        public const string ALTERATION_TYPE_PMD_RELEASE = "ALT_PMD_REL";
        public const string ALTERATION_TYPE_CONTRIBUTION_INCREASE = "ALT_CONT_INC";
        public const string ALTERATION_TYPE_CONTRIBUTION_DECREASE = "ALT_CONT_DEC";
        public const string ALTERATION_TYPE_INC_INDEX = "ALT_INDEX_INC";
        public const string ALTERATION_TYPE_DEC_INDEX = "ALT_INDEX_DEC";
        public const string ALTERATION_TYPE_FACE_VALUE_INCREASE = "ALT_FV_INC";
        public const string ALTERATION_TYPE_FACE_VALUE_DECREASE = "ALT_FV_DEC";
        public const string ALTERATION_TYPE_PAYMENT_MODE = "ALT_PAY_MODE";
        public const string ALTERATION_TYPE_PAYMENT_TERM_INCREASE = "ALT_PAY_TERM_INC";
        public const string ALTERATION_TYPE_PAYMENT_TERM_DECREASE = "ALT_PAY_TERM_DEC";
        public const string ALTERATION_TYPE_POLICY_TERM_INCREASE = "ALT_POL_TERM_INC";
        public const string ALTERATION_TYPE_POLICY_TERM_DECREASE = "ALT_POL_TERM_DEC";
        public const string ALTERATION_TYPE_LOADING_ADD = "ALT_LOAD_ADD";
        public const string ALTERATION_TYPE_LOADING_DELETE = "ALT_LOAD_DEL";
        public const string ALTERATION_TYPE_ADDITION_OF_RIDER = "ALT_RIDER_ADD";
        public const string ALTERATION_TYPE_DELETION_OF_RIDER = "ALT_RIDER_DEL";
        public const string ALTERATION_TYPE_CHANGE_IN_RIDER_TERM = "ALT_RIDER_TERM";
        public const string ALTERATION_TYPE_INCREASE_IN_RIDER_TERM = "ALT_RIDER_TERM_INC";
        public const string ALTERATION_TYPE_DECREASE_IN_RIDER_TERM = "ALT_RIDER_TERM_DEC";
        public const string ALTERATION_TYPE_ADD_REM_ASSIGNEE_INFO = "ALT_ASSIGNEE";
        public const string ALTERATION_TYPE_DELETE_ASSIGNEE_INFO = "ALT_ASSIGNEE_DEL";
        public const string ALTERATION_TYPE_UNIT_NAV_ADJUSTMENT = "ALT_NAV_ADJ";

        // NON_FINANCIAL_SUB_ACTIVITY codes; not shown in the code.
        public const int NON_FINANCIAL_SUB_ACTIVITY_MEMBER_NAME = 1;
        public const int NON_FINANCIAL_SUB_ACTIVITY_CNIC = 2;
        public const int NON_FINANCIAL_SUB_ACTIVITY_GENDER_MEMBER = 3;
        public const int NON_FINANCIAL_SUB_ACTIVITY_AGE_MEMBER = 4;
        public const int NON_FINANCIAL_SUB_ACTIVITY_HEIGHT_WEIGHT = 5;
        public const int NON_FINANCIAL_SUB_ACTIVITY_OCCUPATION_MEMBER = 6;
        public const int NON_FINANCIAL_SUB_ACTIVITY_OCCUPATION_OWNER = 7;

        #endregion Alterations

        #region Rates and benefits

        // ILAS_SUB_PROD_RATES_SETUP_T.RATE_TYPE_ID. Shown by the code's SQL: 16 surrender charges,
        // and the illustration report's pivot (20 IAC, 21 admin charges, 22 IMC).
        public const int RATE_TYPE_YEAR_WISE_SURRENDER_CHARGES = 16;
        public const int RATE_TYPE_ADMIN_INDEXATION = 20;
        public const int RATE_TYPE_POLICY_FEE_ADMIN = 21;
        public const int RATE_TYPE_IMC_PIF = 22;

        // Not shown in the code; kept clear of the codes above.
        public const int RATE_TYPE_ALLOCATION_PERCENTAGE = 1;
        public const int RATE_TYPE_BONUS_ALLOCATION = 2;
        public const int RATE_TYPE_YEAR_WISE_ALLOTMENT_WAKALA = 3;
        public const int RATE_TYPE_TOP_UP_IMC = 4;
        public const int RATE_TYPE_LAPSE = 5;
        public const int RATE_TYPE_YEAR_WISE_DISCOUNT_NET = 6;
        public const int RATE_TYPE_YEAR_WISE_DISCOUNT_GROSS = 7;
        public const int RATE_TYPE_YEAR_WISE_TARGET_CASH_VALUE = 8;

        // Benefit NATURE_CODE and CALCULATION_TYPE codes; not shown in the code. The calculation types are the
        // CALCULATION_TYPE_IL codes of GLAS_BENEFIT_SETUP_T (a number; MappingCalculationType): 3 a percentage of the
        // contribution, 2 per thousand of the monthly amount.
        public const string BENEFIT_NATURE_LIFE = "L";
        public const string BENEFIT_NATURE_ACCIDENT = "A";
        public const string BENEFIT_NATURE_BOTH = "B";
        public const string CALCULATION_TYPE_BASED_ON_CONTRIBUTION = "3";
        public const string CALCULATION_TYPE_BASED_ON_MONTHLY_INCOME = "2";

        #endregion Rates and benefits

        #region Settlements and claims

        // IL_DOC_SETTLEMENT_HD_T.SETT_TYPE. The reports show 1-8: regular 1, 2, 5, 7 and ad hoc
        // 3, 4, 6, 8, with the full surrenders 7 and 8; proposal before PMD suspense is not
        // shown. The last two are not shown at all.
        public const int SETTLEMENT_TYPE_REGULAR_PROPOSAL_SUSPENSE = 1;
        public const int SETTLEMENT_TYPE_REGULAR_PMD_SUSPENSE = 2;
        public const int SETTLEMENT_TYPE_ADHOC_PROPOSAL_SUSPENSE = 3;
        public const int SETTLEMENT_TYPE_ADHOC_PMD_SUSPENSE = 4;
        public const int SETTLEMENT_TYPE_REGULAR_PARTIAL_SURRENDER = 5;
        public const int SETTLEMENT_TYPE_ADHOC_PARTIAL_SURRENDER = 6;
        public const int SETTLEMENT_TYPE_REGULAR_FULL_SURRENDER = 7;
        public const int SETTLEMENT_TYPE_ADHOC_FULL_SURRENDER = 8;
        public const int SETTLEMENT_TYPE_ADHOC_SURRENDER_TO_PMD_SUSPENSE = 9;
        public const int SETTLEMENT_TYPE_FULL_SURRENDER_WITH_LAPSE = 10;

        // SETTLEMENT_CATEGORY_CODE; not shown in the code.
        public const int SETTLEMENT_CATEGORY_PAYABLE = 1;
        public const int SETTLEMENT_CATEGORY_MONEY_TRANSFER = 2;

        // tk_claim_intimation_t.CLAIM_STATUS: 'C' is the cancelled status in the claim queries.
        public const string CLAIM_CANCEL_TAG = "C";

        // Claim matrix events; not shown in the code.
        public const int CLAIM_EVENT_INTIMATION = 1;
        public const int CLAIM_EVENT_INVESTIGATOR_POST = 2;
        public const int CLAIM_EVENT_INVESTIGATOR_REVERSE = 3;
        public const int CLAIM_EVENT_SETTLEMENT_POST = 4;
        public const int CLAIM_EVENT_SETTLEMENT_REVERSE = 5;
        public const int CLAIM_EVENT_REJECTION = 6;

        #endregion Settlements and claims

        #region Agency, leave and training

        // Target types; not shown in the code.
        public const string TARGET_TYPE_AVERAGE = "A";
        public const string CONTRIBUTION_TARGET_TYPE_AVERAGE = "A";

        // Leave HIERARCHY_TYPE: "SL" as LeaveRequestService's SQL has it; the others are not
        // shown in the code.
        public const string HIERARCHY_SUPERVISOR_LEVEL = "SL";
        public const string HIERARCHY_UPTO_SUPERVISOR_HOD = "SH";
        public const string HIERARCHY_EMPLOYEE = "E";
        public const string HIERARCHY_POSITION = "P";

        // Email template ids (see EmailTemplatesEnum); not shown in the code.
        public const int CANDIDATE_INTERVIEW_EMAIL_TEMPLATE_ID = 98;
        public const int ENROLL_IN_COURSE_TEMPLATE_ID = 99;

        #endregion Agency, leave and training

        /// <summary>
        /// Imported with using static by the PSS report; it uses none of its own members yet.
        /// </summary>
        public static class NewBusinessDocumentStatus
        {
        }


    }


}
