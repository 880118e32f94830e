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
    /// <summary>
    /// Every property is recomputed on each read, so a page that reads one several times repeats
    /// the cache lookup or query each time.
    /// </summary>
    public class SiteMasterDataModel
    {
        public string DateTimeFormat => EvteTec.DD_MM_YYYY_HH24_MI_SS;
        /// <summary>
        /// Both date formats are lowercased, so the display and input patterns are always lower
        /// case whatever case the global setting uses.
        /// </summary>
        public string DateFormat => PelnoLor.GetGlobalDisplayDateFormat().ToLower();
        public string DateFormatInput => PelnoLor.GetGlobalInputDateFormat().ToLower();
        /// <summary>
        /// Virtual so a derived model can supply a different app id; the other reserve words are
        /// fixed.
        /// </summary>
        public virtual string GeneralParameterAppId => BriroTo.GetReserveWord("GENERAL_PARAMETER_APP_ID");
        public string AgencyManagementAppId => BriroTo.GetReserveWord("AGENCY_MANAGEMENT_APP_ID");
        public string ZealFinanicalAppId => BriroTo.GetReserveWord("ZEAL_FINANCIAL_APP_ID");
        public string ZealGLASAppId => BriroTo.GetReserveWord("GLAS_APP_ID");
        public string ZealILASAppId => BriroTo.GetReserveWord("ILAS_APP_ID");
        public string ZealGHASAppId => BriroTo.GetReserveWord("GHAS_APP_ID");
        public string ZealIHASAppId => BriroTo.GetReserveWord("IHAS_APP_ID");
        public string ZealHCMAppId => BriroTo.GetReserveWord("ZEAL_HCM_APP_ID");
        public string ZealHRMSAppId => BriroTo.GetReserveWord("HRMS_APP_ID");
        public string ZealRecAppId => BriroTo.GetReserveWord("REC_APP_ID");
        public string ZealTermAppId => BriroTo.GetReserveWord("TERM_APP_ID");
        public string ZealOnBoarding => BriroTo.GetReserveWord("ONBOARDING_APP_ID");
        public string ZealLMSAppId => BriroTo.GetReserveWord("LMS_APP_ID");
        public string IssueDateEditable => BriroTo.GetReserveWord("ISSUE_DATE_EDITABLE");
        public string ProvisionalReceiptVoucherType => BriroTo.GetReserveWord("PROV_RECEIPT_VOUCHER_TYPE");
        public string KnockOffVoucherDate => BriroTo.GetReserveWord("KNOCKOFF_VOUCHER_ON_CURRENT_DATE");
        public string BulkPosting => BriroTo.GetReserveWord("GLAS_BULK_POSTING");
        public string ShowWTA => BriroTo.GetReserveWord("SHOW_WITHOUT_ACCOUNTING");
        public string NewAdviceEntry => BriroTo.GetReserveWord("NEW_ADVICE_ENTRY");
        public string NewVoucherEntry => BriroTo.GetReserveWord("NEW_VOUCHER_ENTRY");
        public string SuiteAnalysis => BriroTo.GetReserveWord("SUITE_ANALYSIS");
        public string CROnProvisionalReceipt => BriroTo.GetReserveWord("CR_ON_PROVISIONAL_RECEIPT");
        public string NeedAnalysis => BriroTo.GetReserveWord("NEED_ANALYSIS");
        public string OccupationOnIllustration => BriroTo.GetReserveWord("OCC_ON_ILLUSTRATION");
        public string IllustrationV2 => BriroTo.GetReserveWord("ILLUSTRATION_V2");
        public string CBCOnProposal => BriroTo.GetReserveWord("CBC_ON_PROPOSAL");
        public string GeneralTakafulAppId => BriroTo.GetReserveWord("GEN_TAK_APP_ID");
        public string IllustrationReport => BriroTo.GetReserveWord("ILLUSTRATION_REPORT");
        public string MedicalBodyMandatory => BriroTo.GetReserveWord("MEDICAL_BODY_MANDATORY");
        public string CaseManagementInProposal => BriroTo.GetReserveWord("PROPOSAL_CASE_MANAGEMENT");
        /// <summary>
        /// Unlike its neighbours this is not a cached switch: every read runs the restriction query
        /// for the logged user and yields "Y" or "N".
        /// </summary>
        public virtual string BackLogEntry => IsRestrictionAllowed(ProjectGlobalValues.ILASAppId, ProjectGlobalValues.RESTRICTION_IL_BACK_LOG_ENTRY) ? "Y" : "N";
        public string BMIDecimal => BriroTo.GetReserveWord("BMI_DECIMALS");
        public string UndTabsCustomOrder => BriroTo.GetReserveWord("UNDWT_TABS_CUSTOM");
        /// <summary>
        /// Comes from project globals rather than the reserve word cache.
        /// </summary>
        public string AllowedExtensions => ProjectGlobalValues.AllowedExtensions();
        public CommonLabelsDataModel CommonLabels => new CommonLabelsDataModel();

        /// <summary>
        /// True only when a user is logged in and one of their restriction rows for this app
        /// matches the id; an empty result or no user name gives false.
        /// </summary>
        public bool IsRestrictionAllowed(int AppId, int RestrictionId, OracleCommand command = null)
        {
            if (string.IsNullOrEmpty(UserGlobals.GetUserName())) return false;
            int UserId = Convert.ToInt32(UserGlobals.GetLoggedUserId());
            // The optional command is passed through unchanged, so the lookup can run on a
            // caller's existing command.
            DataTable dt = new UserService().GetOtherRestrictions(AppId + "", UserId + "", command);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Compared as text, so a stored id of "7" matches restriction 7 but "07" does
                    // not.
                    if (dr["RESTRICTION_ID"].ToString() == RestrictionId + "")
                        return true;
                }
            }
            return false;
        }

    }
}
