/*
 * Supplies data for the security dashboard. It reads an organisation's logo value from
 * TK_ORGANIZATION_SETUP_T through DB.ExecuteQuery. It also builds a system-status report that
 * resolves the upload path of each document area from sample policy and claim values, alongside
 * release and environment settings. The back-office and DataSet methods return newly constructed
 * objects without querying anything. The methods share no state, so they can be called in any
 * order.
 */
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models.NewSecurity;
using FenleRex.WelneLix.Models;

using System.Data.SqlClient;
using FenleRex.BelvaVia.Models;

namespace FenleRex.WelneLix.Services.NewSecurity
{
    public class DashboardService
    {
        public DashboardItemsModel GetDataForBackOffice(string date)
        {
            var response = new DashboardItemsModel();

            return response;
        }

        public DataSet GetData()
        {
            var ds = new DataSet();

            return ds;

        }

        /// <summary>
        /// Looks up the logo column for one organisation and returns it as text, or an empty string
        /// when no setup row matches the id.
        /// </summary>
        public string GetOrganizationLogo(string OrgId)
        {
            // A null OrgId becomes an empty string, and each single quote is doubled so the id
            // stays inside the SQL literal; for example ab'c is sent as 'ab''c'.
            var query = "select Logo_image from TK_ORGANIZATION_SETUP_T where org_id='" + (OrgId ?? "").Replace("'", "''") + "'";

            DataTable logoURLDataset = DB.ExecuteQuery(query);

            if (logoURLDataset.Rows.Count > 0)
            {
                // Only the first column of the first row is read, so if several rows share the
                // org_id, whichever row the query returns first wins; a database NULL converts to
                // an empty string through DBNull.ToString.
                return logoURLDataset.Rows[0][0].ToString();
            }
            else
            {
                return "";
            }
        }


        #region "System Status"

        /// <summary>
        /// Builds a two-part report: UploadPaths, with one entry for each document area showing the
        /// path its UploadService helper resolves for a sample file, and ReleaseInfo, with version
        /// and messaging settings.
        /// </summary>
        public DashboardDataModel GetSystemStatus(CommonParamsDataModel model)
        {
            #region "Version Info"

            // The sample policy header carries a fixed reference number but the caller's OrgId, so
            // the policy-based paths reflect the requesting organisation.
            var ilasPolicyHeader = new FenleRex.WelneLix.Models.ILAS.DocumentHeaderModelILAS();
            ilasPolicyHeader.RefNo = "5PUL2024000003704-1";
            ilasPolicyHeader.OrgId = model.OrgId;
            var exampleFileName = "File.pdf";

            // The sample claim uses fixed organisation 5 and branch 14, so the claim assessment
            // and investigator paths do not follow model.OrgId.
            var claimModel = new FenleRex.WelneLix.Models.Claim.ClaimModel();
            claimModel.OrgId = 5;
            claimModel.BranchId = 14;
            claimModel.ClaimNo = "1";
            claimModel.SubProductCode = "12";
            claimModel.BENEFIT_CODE = 4;
            claimModel.ASSESSMENT_ID = 1;

            // Entries appear in the order they are added; the first two record the sample
            // reference and filename so readers can spot them inside the paths that follow.
            var systemStatuss = new List<SystemStatusDataModel>();
            systemStatuss.Add(new SystemStatusDataModel() { STATUS_NAME = "Example Ref. No", STATUS_VALUE = ilasPolicyHeader.RefNo });
            systemStatuss.Add(new SystemStatusDataModel() { STATUS_NAME = "Example Filename", STATUS_VALUE = exampleFileName });
            systemStatuss.Add(new SystemStatusDataModel() { STATUS_NAME = "Main Upload Path", STATUS_VALUE = UploadService.GetMainUploadPath(ilasPolicyHeader, exampleFileName) });
            // The string "1" is the sample id passed to each helper that needs a second key, such
            // as a beneficiary, claim, client or director number.
            systemStatuss.Add(new SystemStatusDataModel() { STATUS_NAME = "Beneficiary Upload Path", STATUS_VALUE = UploadService.GetBeneficiaryUploadPath(ilasPolicyHeader, "1", exampleFileName) });
            systemStatuss.Add(new SystemStatusDataModel() { STATUS_NAME = "Nominee Upload Path", STATUS_VALUE = UploadService.GetNomineeUploadPath(ilasPolicyHeader, "1", exampleFileName) });
            systemStatuss.Add(new SystemStatusDataModel() { STATUS_NAME = "Settlements Upload Path", STATUS_VALUE = UploadService.GetSettlementsUploadPath(ilasPolicyHeader, "1", exampleFileName) });
            systemStatuss.Add(new SystemStatusDataModel() { STATUS_NAME = "Settlements Zakat Upload Path", STATUS_VALUE = UploadService.GetSettlementsZakatExemptUploadPath(ilasPolicyHeader, "1", exampleFileName) });
            systemStatuss.Add(new SystemStatusDataModel() { STATUS_NAME = "Settlements Zakat Refund Upload Path", STATUS_VALUE = UploadService.GetSettlementsZakatRefundUploadPath(ilasPolicyHeader, "1", exampleFileName) });
            systemStatuss.Add(new SystemStatusDataModel() { STATUS_NAME = "Top Up Upload Path", STATUS_VALUE = UploadService.GetTopUpsUploadPath(ilasPolicyHeader, "1", exampleFileName) });
            systemStatuss.Add(new SystemStatusDataModel() { STATUS_NAME = "Requirements Setup Upload Path", STATUS_VALUE = UploadService.GetRequirementSetupUploadPath(exampleFileName) });
            systemStatuss.Add(new SystemStatusDataModel() { STATUS_NAME = "Duplicate PMD Upload Path", STATUS_VALUE = UploadService.GetDuplicatePMDUploadPath(ilasPolicyHeader, "1", exampleFileName) });
            systemStatuss.Add(new SystemStatusDataModel() { STATUS_NAME = "Undriwriting Upload Path", STATUS_VALUE = UploadService.GetUnderwritingUploadPath(ilasPolicyHeader, "1", exampleFileName) });
            systemStatuss.Add(new SystemStatusDataModel() { STATUS_NAME = "Undriwriting CBC Upload Path", STATUS_VALUE = UploadService.GetUnderwritingCBCUploadPath(ilasPolicyHeader, exampleFileName) });
            systemStatuss.Add(new SystemStatusDataModel() { STATUS_NAME = "Claims Upload Path", STATUS_VALUE = UploadService.GetClaimDocumentsUploadPath("1", exampleFileName) });
            systemStatuss.Add(new SystemStatusDataModel() { STATUS_NAME = "Claims Assessment Upload Path", STATUS_VALUE = UploadService.GetClaimAssessmentUploadPath(claimModel, exampleFileName) });
            systemStatuss.Add(new SystemStatusDataModel() { STATUS_NAME = "Claims Investigator Upload Path", STATUS_VALUE = UploadService.GetClaimInvestigatorUploadPath(claimModel, exampleFileName) });
            systemStatuss.Add(new SystemStatusDataModel() { STATUS_NAME = "Client Setup Upload Path", STATUS_VALUE = UploadService.GetClientSetupUploadPath("1", exampleFileName) });
            // The HCM, director and message paths take the organisation id as text rather than the
            // header object.
            systemStatuss.Add(new SystemStatusDataModel() { STATUS_NAME = "HCM Profile Upload Path", STATUS_VALUE = UploadService.GetHCMProfileUploadPath(ilasPolicyHeader.OrgId.ToString(), exampleFileName) });
            systemStatuss.Add(new SystemStatusDataModel() { STATUS_NAME = "HCM Employee Upload Path", STATUS_VALUE = UploadService.GetHCMEmpoloyeePolicyUploadPath(ilasPolicyHeader.OrgId.ToString(), exampleFileName) });
            systemStatuss.Add(new SystemStatusDataModel() { STATUS_NAME = "Doc Printing Upload Path", STATUS_VALUE = UploadService.GetDocPrintingSetupUploadPath(exampleFileName) });
            systemStatuss.Add(new SystemStatusDataModel() { STATUS_NAME = "Director Setup Upload Path", STATUS_VALUE = UploadService.GetDirectorSetupUploadPath("1", exampleFileName, ilasPolicyHeader.OrgId.ToString()) });
            // This entry comes from the message utility rather than UploadService, and it resolves
            // a path for a JSON template file instead of the sample PDF name.
            systemStatuss.Add(new SystemStatusDataModel() { STATUS_NAME = "Urdu Messages Upload Path", STATUS_VALUE = ZealMessageUtility.GetGetUrduMessageUploadPath(ilasPolicyHeader.OrgId.ToString(), "EmailTemplates.json") });

            // Release details come from the version and environment utilities; each value is
            // whatever text those calls return, with no formatting applied here.
            var releaseInfo = new List<SystemStatusDataModel>();
            releaseInfo.Add(new SystemStatusDataModel() { STATUS_NAME = "Version", STATUS_VALUE = ZealVersionUtility.GetAppVersion() });
            releaseInfo.Add(new SystemStatusDataModel() { STATUS_NAME = "Date", STATUS_VALUE = ZealVersionUtility.GetAppVersionDate() });
            releaseInfo.Add(new SystemStatusDataModel() { STATUS_NAME = "SMS Enabled", STATUS_VALUE = PelnoLor.GetSMSTag() });
            releaseInfo.Add(new SystemStatusDataModel() { STATUS_NAME = "Emails Enabled", STATUS_VALUE = PelnoLor.GetEmailTag() });
            releaseInfo.Add(new SystemStatusDataModel() { STATUS_NAME = "Environment", STATUS_VALUE = PelnoLor.GetEnvironment() });

            // Both lists are returned together in one model.
            var response = new DashboardDataModel() { ReleaseInfo = releaseInfo, UploadPaths = systemStatuss };

            #endregion "Version Info"

            return response;
        }

        #endregion "System Status"
    }
}
