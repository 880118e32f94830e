/*
 * Exposes site-wide settings to views as read-only properties that are computed on each read, not
 * stored. Most of them look up a reserve word in CacheManager by a fixed key and return its string
 * unchanged. The date formats come from DateFormats and PelnoLor, and the PelnoLor ones are
 * lowercased. BackLogEntry instead asks IsRestrictionAllowed whether the logged-in user holds the
 * back-log restriction for the ILAS app, and maps the answer to "Y" or "N". IsRestrictionAllowed
 * reads the user from UserGlobals and gets that user's restriction rows from UserService,
 * optionally through an OracleCommand supplied by the caller.
 */
using System;
using System.Web;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.BelvaVia.Utils;
using FenleRex.BelvaVia.Services.NewSecurity;
using System.Data;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Models
{
    public class SiteMasterDataModel
    {
        public string DateTimeFormat => DateFormats.DD_MM_YYYY_HH24_MI_SS;
        /// <summary>
        /// ToLower turns the global pattern into lowercase, so a format of "DD/MM/YYYY" would be
        /// returned as "dd/mm/yyyy"; the input format below is handled the same way.
        /// </summary>
        public string DateFormat => PelnoLor.GetGlobalDisplayDateFormat().ToLower();
        public string DateFormatInput => PelnoLor.GetGlobalInputDateFormat().ToLower();
        /// <summary>
        /// Virtual, as is BackLogEntry, so a subclass can override it; otherwise the value is
        /// fetched from the cache by key on every read.
        /// </summary>
        public virtual string GeneralParameterAppId => CacheManager.GetReserveWord("GENERAL_PARAMETER_APP_ID");
        public string AgencyManagementAppId => CacheManager.GetReserveWord("AGENCY_MANAGEMENT_APP_ID");
        public string ZealFinanicalAppId => CacheManager.GetReserveWord("ZEAL_FINANCIAL_APP_ID");
        public string ZealGLASAppId => CacheManager.GetReserveWord("GLAS_APP_ID");
        public string ZealILASAppId => CacheManager.GetReserveWord("ILAS_APP_ID");
        public string ZealGHASAppId => CacheManager.GetReserveWord("GHAS_APP_ID");
        public string ZealIHASAppId => CacheManager.GetReserveWord("IHAS_APP_ID");
        public string ZealHCMAppId => CacheManager.GetReserveWord("ZEAL_HCM_APP_ID");
        public string ZealHRMSAppId => CacheManager.GetReserveWord("HRMS_APP_ID");
        public string ZealRecAppId => CacheManager.GetReserveWord("REC_APP_ID");
        public string ZealTermAppId => CacheManager.GetReserveWord("TERM_APP_ID");
        public string ZealOnBoarding => CacheManager.GetReserveWord("ONBOARDING_APP_ID");
        public string ZealLMSAppId => CacheManager.GetReserveWord("LMS_APP_ID");
        public string IssueDateEditable => CacheManager.GetReserveWord("ISSUE_DATE_EDITABLE");
        public string ProvisionalReceiptVoucherType => CacheManager.GetReserveWord("PROV_RECEIPT_VOUCHER_TYPE");
        public string KnockOffVoucherDate => CacheManager.GetReserveWord("KNOCKOFF_VOUCHER_ON_CURRENT_DATE");
        public string BulkPosting => CacheManager.GetReserveWord("GLAS_BULK_POSTING");
        public string ShowWTA => CacheManager.GetReserveWord("SHOW_WITHOUT_ACCOUNTING");
        public string NewAdviceEntry => CacheManager.GetReserveWord("NEW_ADVICE_ENTRY");
        public string NewVoucherEntry => CacheManager.GetReserveWord("NEW_VOUCHER_ENTRY");
        public string SuiteAnalysis => CacheManager.GetReserveWord("SUITE_ANALYSIS");
        public string CROnProvisionalReceipt => CacheManager.GetReserveWord("CR_ON_PROVISIONAL_RECEIPT");
        public string NeedAnalysis => CacheManager.GetReserveWord("NEED_ANALYSIS");
        public string OccupationOnIllustration => CacheManager.GetReserveWord("OCC_ON_ILLUSTRATION");
        public string IllustrationV2 => CacheManager.GetReserveWord("ILLUSTRATION_V2");
        public string CBCOnProposal => CacheManager.GetReserveWord("CBC_ON_PROPOSAL");
        public string GeneralTakafulAppId => CacheManager.GetReserveWord("GEN_TAK_APP_ID");
        public string IllustrationReport => CacheManager.GetReserveWord("ILLUSTRATION_REPORT");
        public string MedicalBodyMandatory => CacheManager.GetReserveWord("MEDICAL_BODY_MANDATORY");
        public string CaseManagementInProposal => CacheManager.GetReserveWord("PROPOSAL_CASE_MANAGEMENT");
        /// <summary>
        /// Calls IsRestrictionAllowed without a command, so each read fetches the user's
        /// restrictions again; when no user name is set it yields "N" without any lookup.
        /// </summary>
        public virtual string BackLogEntry => IsRestrictionAllowed(ProjectGlobalValues.ILASAppId, ProjectGlobalValues.RESTRICTION_IL_BACK_LOG_ENTRY) ? "Y" : "N";
        public string BMIDecimal => CacheManager.GetReserveWord("BMI_DECIMALS");
        public string UndTabsCustomOrder => CacheManager.GetReserveWord("UNDWT_TABS_CUSTOM");
        public string AllowedExtensions => ProjectGlobalValues.AllowedExtensions();
        /// <summary>
        /// Builds a new CommonLabelsDataModel on every read, so two reads give two distinct
        /// instances.
        /// </summary>
        public CommonLabelsDataModel CommonLabels => new CommonLabelsDataModel();

        /// <summary>
        /// Returns true only when a user name is set and one of the user's restriction rows for
        /// AppId has RESTRICTION_ID equal to RestrictionId. Both sides are compared as strings, so
        /// an id of 12 matches a row value of "12". The optional command is handed on to
        /// GetOtherRestrictions.
        /// </summary>
        public bool IsRestrictionAllowed(int AppId, int RestrictionId, OracleCommand command = null)
        {
            // With an empty or null user name, false is returned before the user id is read or any
            // restrictions are fetched.
            if (string.IsNullOrEmpty(UserGlobals.GetUserName())) return false;
            // A null user id becomes 0 through Convert.ToInt32, and the lookup then runs for user
            // 0.
            int UserId = Convert.ToInt32(UserGlobals.GetLoggedUserId());
            // Both ids are turned into strings by concatenation with an empty string; for example,
            // AppId 5 becomes "5".
            DataTable dt = new UserService().GetOtherRestrictions(AppId + "", UserId + "", command);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // ToString on a DBNull column value gives an empty string, so such rows never
                    // match an int id; the first matching row ends the search.
                    if (dr["RESTRICTION_ID"].ToString() == RestrictionId + "")
                        return true;
                }
            }
            // Reached when no rows came back or none of them matched.
            return false;
        }

    }
}
