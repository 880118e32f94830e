/*
 * Serves authorized file downloads for attachments from many areas of the application, one GET
 * action per kind. Each action turns its query parameters p1 to p3 into a server file path inside
 * a delegate and hands that delegate to RestApiHandler.GetFile, which builds the HTTP response.
 * Actions tied to a document first resolve a DocumentHeaderModelILAS from a reference key through
 * DocHeaderUtilityILAS, and most then fetch it again header-only before asking UploadService for
 * the path. Other actions pass the raw parameters straight to UploadService, and two build or
 * check the path themselves. The only state is the RestApiHandler field.
 */
namespace FenleRex.WelneLix.Controllers
{
    using System;
    using System.IO;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Web.Http;

    using FenleRex.DordaTia.Utils;
    using FenleRex.WelneLix.Models.ILAS;
    using FenleRex.WelneLix.Services;
    using FenleRex.WelneLix.Services.ILAS;
    using FenleRex.WelneLix.CalvoVio;

    /// <summary>
    /// Every route below is reached as api/Attachment/Download/ plus its own Route value. On GET,
    /// Web API binds simple string parameters such as p1, p2 and p3 from the query string, and any
    /// that are absent arrive as null.
    /// </summary>
    [RoutePrefix("api/Attachment/Download")]
    public class DownloadController : ApiController
    {
        /// <summary>
        /// Web API normally creates a controller for each request, so this handler belongs to one
        /// request and is used by all of this controller's actions.
        /// </summary>
        private RestApiHandler RestApi = new RestApiHandler();

        /// <summary>
        /// Every action in this controller carries Authorize, so a request that fails authorization
        /// is turned away before the path delegate is built.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("CBC")]
        public HttpResponseMessage DownloadCBC(string p1, string p2)
        {
            // The path is worked out inside a delegate given to FileDownload rather than here, so
            // the lookup runs wherever RestApiHandler.GetFile chooses to call it.
            var fileDetails = new RestApiHandler.FileDownload(() => {
                // These first three routes use only the header from the reference-key lookup and
                // skip the header-only fetch that the proposal routes further down perform.
                DocumentHeaderModelILAS ObjDocHeader = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(p2);
                return UploadService.GetUnderwritingCBCUploadPath(ObjDocHeader, p1);
            });
            return RestApi.GetFile(fileDetails);
        }

        [Authorize]
        [HttpGet]
        [Route("AssigneeInfo")]
        public HttpResponseMessage DownloadAssignee(string p1, string p2)
        {
            var fileDetails = new RestApiHandler.FileDownload(() => {             
                DocumentHeaderModelILAS ObjDocHeader = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(p2);
                return UploadService.GetUnderwritingAssigneeUploadPath(ObjDocHeader, p1);
            });
            return RestApi.GetFile(fileDetails);
        }

        [Authorize]
        [HttpGet]
        [Route("PolicyHoldReleaseAttachment")]
        public HttpResponseMessage DownloadPolicyHoldRelease(string p1, string p3)
        {
            var fileDetails = new RestApiHandler.FileDownload(() => {
                // This route takes its reference key from p3, while the other document routes take
                // it from p2.
                DocumentHeaderModelILAS ObjDocHeader = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(p3);
                return UploadService.GetPolicyHoldReleaseUploadPath(ObjDocHeader, p1);
            });
            return RestApi.GetFile(fileDetails);
        }

        [Authorize]
        [HttpGet]
        [Route("Proposal/Beneficiary")]
        public HttpResponseMessage DownloadDocBeneficiaryAttachment(string p1, string p2, string p3)
        {
            var fileDetails = new RestApiHandler.FileDownload(() => {
                DocumentHeaderModelILAS ObjDocHeader = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(p2);
                // Runs a second lookup with the reference key, record type and doc type from the
                // first lookup, and its result replaces the first header before the path is built.
                ObjDocHeader = DocHeaderUtilityILAS.GetDocObjHeaderOnly(ObjDocHeader.ReferenceKey, ObjDocHeader.RecordType, ObjDocHeader.DocType);
                // Here p3 goes before p1. The beneficiary and nominee routes pass their parameters
                // in the same order.
                return UploadService.GetBeneficiaryUploadPath(ObjDocHeader, p3, p1);
            });
            return RestApi.GetFile(fileDetails);
        }

        [Authorize]
        [HttpGet]
        [Route("Proposal/Nominee")]
        public HttpResponseMessage DownloadDocNomineeAttachment(string p1, string p2, string p3)
        {
            var fileDetails = new RestApiHandler.FileDownload(() => {
                DocumentHeaderModelILAS ObjDocHeader = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(p2);
                ObjDocHeader = DocHeaderUtilityILAS.GetDocObjHeaderOnly(ObjDocHeader.ReferenceKey, ObjDocHeader.RecordType, ObjDocHeader.DocType);
                return UploadService.GetNomineeUploadPath(ObjDocHeader, p3, p1);
            });
            return RestApi.GetFile(fileDetails);
        }


        [Authorize]
        [HttpGet]
        [Route("Proposal/Client")]
        public HttpResponseMessage DownloadDocClientAttachment(string p1, string p2)
        {
            var fileDetails = new RestApiHandler.FileDownload(() => {
                DocumentHeaderModelILAS ObjDocHeader = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(p2);
                ObjDocHeader = DocHeaderUtilityILAS.GetDocObjHeaderOnly(ObjDocHeader.ReferenceKey, ObjDocHeader.RecordType, ObjDocHeader.DocType);
                string refUpPath = "";
                // The client path takes two steps: UploadService first gives the main upload path
                // for the header and p1, then GetOriginalPath works out the final file path from
                // that result, p1 and the header.
                refUpPath = UploadService.GetMainUploadPath(ObjDocHeader, p1);
                return UploadService.GetOriginalPath(refUpPath, p1, ObjDocHeader);
            });
            return RestApi.GetFile(fileDetails);
        }


        [Authorize]
        [HttpGet]
        [Route("SettlementIL")]
        public HttpResponseMessage DownloadILSettlementAttachment(string p1, string p2, string p3)
        {
            var fileDetails = new RestApiHandler.FileDownload(() => {
                DocumentHeaderModelILAS ObjDocHeader = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(p2);
                ObjDocHeader = DocHeaderUtilityILAS.GetDocObjHeaderOnly(ObjDocHeader.ReferenceKey, ObjDocHeader.RecordType, ObjDocHeader.DocType);
                // Only this route turns a missing p3 into an empty string, so
                // GetSettlementsUploadPath receives "" instead of null when the caller leaves p3
                // out.
                return UploadService.GetSettlementsUploadPath(ObjDocHeader, p3 ?? "", p1);
            });
            return RestApi.GetFile(fileDetails);
        }

        [Authorize]
        [HttpGet]
        [Route("TopUp")]
        public HttpResponseMessage DownloadDocClientAttachmentTopUp(string p1, string p2, string p3)
        {
            var fileDetails = new RestApiHandler.FileDownload(() => {
                DocumentHeaderModelILAS ObjDocHeader = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(p2);
                ObjDocHeader = DocHeaderUtilityILAS.GetDocObjHeaderOnly(ObjDocHeader.ReferenceKey, ObjDocHeader.RecordType, ObjDocHeader.DocType);
                return UploadService.GetTopUpsUploadPath(ObjDocHeader, p3, p1);
            });
            return RestApi.GetFile(fileDetails);
        }


        [Authorize]
        [HttpGet]
        [Route("MoneyTransfer")]
        public HttpResponseMessage DownloadDocClientAttachmentMoneyTransfer(string p1, string p2, string p3)
        {
            var fileDetails = new RestApiHandler.FileDownload(() => {
                DocumentHeaderModelILAS ObjDocHeader = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(p2);
                ObjDocHeader = DocHeaderUtilityILAS.GetDocObjHeaderOnly(ObjDocHeader.ReferenceKey, ObjDocHeader.RecordType, ObjDocHeader.DocType);
                return UploadService.GetMoneyTransferUploadPath(ObjDocHeader, p3, p1);
            });
            return RestApi.GetFile(fileDetails);
        }

        [Authorize]
        [HttpGet]
        [Route("PMD/Duplicate")]
        public HttpResponseMessage DownloadAttachmentDuplicatePMD(string p1, string p2, string p3)
        {
            var fileDetails = new RestApiHandler.FileDownload(() => {
                DocumentHeaderModelILAS ObjDocHeader = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(p2);
                ObjDocHeader = DocHeaderUtilityILAS.GetDocObjHeaderOnly(ObjDocHeader.ReferenceKey, ObjDocHeader.RecordType, ObjDocHeader.DocType);
                return UploadService.GetDuplicatePMDUploadPath(ObjDocHeader, p3, p1);
            });
            return RestApi.GetFile(fileDetails);
        }

        [Authorize]
        [HttpGet]
        [Route("Client/Director")]
        public HttpResponseMessage DownloadAttachmentClientDirector(string p1, string p2, string p3)
        {
            var fileDetails = new RestApiHandler.FileDownload(() => {
                // p3 is passed first, then p1 and p2. The routes for effective date, tax
                // exemption, case management, email detail and partner setup use the same order,
                // so a new route of this kind should pass its parameters the same way.
                return UploadService.GetDirectorSetupUploadPath(p3, p1, p2);
            });
            return RestApi.GetFile(fileDetails);
        }

        [Authorize]
        [HttpGet]
        [Route("EffectiveDate")]
        public HttpResponseMessage DownloadAttachmentEffectiveDate(string p1, string p2, string p3)
        {
            var fileDetails = new RestApiHandler.FileDownload(() => {
                return UploadService.GetEffectiveDateforTariff(p3, p1, p2);
            });
            return RestApi.GetFile(fileDetails);
        }

        [Authorize]
        [HttpGet]
        [Route("Branding")]
        public HttpResponseMessage DonwloadBranding(string p1, string p2)
        {
            var fileDetails = new RestApiHandler.FileDownload(() => {
                // Course branding and course files are looked up by p1 and p2 alone, with no
                // document header.
                return UploadService.GetBrandingforCourseSetup(p1, p2);
            });
            return RestApi.GetFile(fileDetails);
        }

        [Authorize]
        [HttpGet]
        [Route("InternalAudit")]
        public HttpResponseMessage InternalAudit(string p1, string p2, string p3)
        {
            var fileDetails = new RestApiHandler.FileDownload(() => {
                return UploadService.GetPathForInternalAudit(p1,p2,p3);
            });
            return RestApi.GetFile(fileDetails);
        }

        [Authorize]
        [HttpGet]
        [Route("AppScreeningCandidateAttachment")]
        public HttpResponseMessage AppScreeningCandidateAttachment(string p1, string p2)
        {
            var fileDetails = new RestApiHandler.FileDownload(() => {
                string srvPath = p1;
                // Keeps only the last path segment of p2 as the candidate id. For example,
                // "folder/42" gives "42".
                string candId= Path.GetFileName(p2);
                // Backslashes are turned into the platform separator so that Path.GetFileName can
                // split the path on any OS. On Windows the separator is already a backslash and
                // nothing changes, while on other systems "docs\\cv.pdf" becomes "docs/cv.pdf" and
                // its file name is "cv.pdf".
                if (srvPath.Contains("\\") )
                {
                    srvPath = srvPath.Replace('\\', Path.DirectorySeparatorChar);
                }
                // The candidate folder name is "cand_" followed by the id, so the id "42" gives a
                // folder that ends in cand_42.
                string jsonPath = "C:\\AAK\\FenleRexTest\\Uploads\\RecruitmentUploads\\CandidateAttachments\\cand_" + candId;
                // Only the file name from p1 is added to the candidate folder, so with
                // "docs\\cv.pdf" the result is the cand_42 folder plus "cv.pdf", whatever
                // directories p1 named.
                jsonPath = Path.Combine(jsonPath, Path.GetFileName(srvPath));
                return jsonPath;

            });
            return RestApi.GetFile(fileDetails);
        }

        [Authorize]
        [HttpGet]
        [Route("CommitteDecision")]
        public HttpResponseMessage CommitteDecision(string p1, string p2, string p3)
        {
            var fileDetails = new RestApiHandler.FileDownload(() => {
                // The committee decision and three claim routes share GetPathWithOrgAndApplication
                // and differ only in the constant category given first. Their p2, p3 and p1 follow
                // it in that order, so a new claim-style route only needs its own category string.
                return UploadService.GetPathWithOrgAndApplication("COMMITTE_DECISION",p2,p3,p1);
            });
            return RestApi.GetFile(fileDetails);
        }

        [Authorize]
        [HttpGet]
        [Route("ClaimSettlement")]
        public HttpResponseMessage ClaimSettlement(string p1, string p2, string p3)
        {
            var fileDetails = new RestApiHandler.FileDownload(() => {
                return UploadService.GetPathWithOrgAndApplication("CLAIM_SETTTLEMENT", p2, p3, p1);
            });
            return RestApi.GetFile(fileDetails);
        }

        [Authorize]
        [HttpGet]
        [Route("ClaimIntimationAttachment")]
        public HttpResponseMessage ClaimIntimationAttachment(string p1, string p2, string p3)
        {
            var fileDetails = new RestApiHandler.FileDownload(() => {
                return UploadService.GetPathWithOrgAndApplication("CLAIM_INTIMATION_ATTACHMENT", p2, p3, p1);
            });
            return RestApi.GetFile(fileDetails);
        }

        [Authorize]
        [HttpGet]
        [Route("ClaimRequestReqAttachment")]
        public HttpResponseMessage ClaimRequestReqAttachment(string p1, string p2, string p3)
        {
            var fileDetails = new RestApiHandler.FileDownload(() => {
                return UploadService.GetPathWithOrgAndApplication("CLAIM_REQUEST_REQ_ATTACHMENT", p2, p3, p1);
            });
            return RestApi.GetFile(fileDetails);
        }

        [Authorize]
        [HttpGet]
        [Route("Files")]
        public HttpResponseMessage DonwloadFiles(string p1, string p2)
        {
            var fileDetails = new RestApiHandler.FileDownload(() => {
                return UploadService.GetFilesforCourseSetup(p1, p2);
            });
            return RestApi.GetFile(fileDetails);
        }

        [Authorize]
        [HttpGet]
        [Route("ModuleAttachment")]
        public HttpResponseMessage ModuleAttachment(string p1, string p2, string p3)
        {
            var fileDetails = new RestApiHandler.FileDownload(() => {
                // The three parameters go through in their own order, unlike the setup routes
                // above, which move p3 to the front.
                return UploadService.GePathtModuleCourseSetup(p1, p2, p3);
            });
            return RestApi.GetFile(fileDetails);
        }

        [Authorize]
        [HttpGet]
        [Route("TaxExemption")]
        public HttpResponseMessage DownloadAttachmentTaxExemption(string p1, string p2, string p3)
        {
            var fileDetails = new RestApiHandler.FileDownload(() => {
                return UploadService.GetTaxExcemption(p3, p1, p2);
            });
            return RestApi.GetFile(fileDetails);
        }

        [Authorize]
        [HttpGet]
        [Route("CaseManagement")]
        public HttpResponseMessage DownloadAttachmentCaseManagement(string p1, string p2, string p3)
        {
            var fileDetails = new RestApiHandler.FileDownload(() => {
                return UploadService.GetCaseManagement(p3, p1, p2);
            });
            return RestApi.GetFile(fileDetails);
        }

        [Authorize]
        [HttpGet]
        [Route("EmailDetail")]
        public HttpResponseMessage DownloadAttachmentEmailDetail(string p1, string p2, string p3)
        {
            var fileDetails = new RestApiHandler.FileDownload(() => {
                return UploadService.GetEmailDetail(p3, p1, p2);
            });
            return RestApi.GetFile(fileDetails);
        }

        [Authorize]
        [HttpGet]
        [Route("Proposal/CaseManagement")]
        public HttpResponseMessage DownloaCaseManagementDocForProposal(string p1, string p2)
        {
            var fileDetails = new RestApiHandler.FileDownload(() => {
                DocumentHeaderModelILAS ObjDocHeader = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(p2);
                // DocType is set to the proposal type before the header-only fetch, so that second
                // lookup always asks for the proposal header, whatever doc type the reference-key
                // lookup returned.
                ObjDocHeader.DocType = ProjectGlobalValues.DOC_TYPE_PROPOSAL;
                ObjDocHeader = DocHeaderUtilityILAS.GetDocObjHeaderOnly(ObjDocHeader.ReferenceKey, ObjDocHeader.RecordType, ObjDocHeader.DocType);
                return UploadService.GetCaseManagementForProposalUploadPath(ObjDocHeader, p1);
            });
            return RestApi.GetFile(fileDetails);
        }

        [Authorize]
        [HttpGet]
        [Route("PartnerSetup")]
        public HttpResponseMessage DownloadAttachmentPartnerSetup(string p1, string p2, string p3)
        {
            var fileDetails = new RestApiHandler.FileDownload(() => {
                return UploadService.GetPartnerSetup(p3, p1, p2);
            });
            return RestApi.GetFile(fileDetails);
        }

        [Authorize]
        [HttpGet]
        [Route("EmailAttachment")]
        public HttpResponseMessage DownloaEmailAttachment(string p1)
        {
            var fileDetails = new RestApiHandler.FileDownload(() => {
                string srvPath = p1;
                // p1 is used as a full server path. It is returned unchanged only when
                // UploadService.IsWithinDirectory accepts it against the cached REPORT_BUNDLE_PATH
                // reserve word. Otherwise a CustomException with "Invalid file path" is thrown
                // from inside the delegate.
                if (!UploadService.IsWithinDirectory(CacheManager.GetReserveWord("REPORT_BUNDLE_PATH"), srvPath))
                    throw new CustomException("Invalid file path");
                return srvPath;
            });
            return RestApi.GetFile(fileDetails);
        }
    }
}
