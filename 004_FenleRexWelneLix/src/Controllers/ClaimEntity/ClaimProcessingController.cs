/*
 * Exposes claim-processing operations as authorized POST endpoints under api/ClaimProcessing. Each
 * action wraps its work in a RestApiHandler.ControllerLogic delegate and passes that delegate to
 * RestApi.GetResponse, which produces the HttpResponseMessage. Inside the delegate, the request's
 * short positional fields (o, a, b, p1…p9) are copied onto a ClaimModel or CommonParamsDataModel.
 * That model is then handed to the matching ClaimProcessingService method. The same letter means
 * different things in different endpoints, so each mapping must stay in step with the caller that
 * fills it.
 */
using FenleRex.WelneLix.Models;
using System;
using System.Net.Http;
using System.Security.Claims;
using System.Web.Http;
using FenleRex.WelneLix.Services;
using FenleRex.DordaTia.Utils;
using System.Security.Principal;
using FenleRex.WelneLix.Services.ClaimEntity;
using FenleRex.WelneLix.Models.Claim;
using FenleRex.WelneLix.Models.DTO;
using System.Security.Cryptography;

namespace FenleRex.WelneLix.Controllers.ClaimEntity
{
    /// <summary>
    /// All actions are POST-only and sit behind [Authorize], so each route is the prefix plus the
    /// action's Route, for example api/ClaimProcessing/GetLookUp.
    /// </summary>
    [RoutePrefix("api/ClaimProcessing")]
    public class ClaimProcessingController : ApiController
    {
        /// <summary>
        /// Both fields are created with the controller instance, and Web API creates a new
        /// controller for each request, so no state here carries over between requests.
        /// </summary>
        private RestApiHandler RestApi = new RestApiHandler();
        private ClaimProcessingService service = new ClaimProcessingService();
        #region STDLookup
        [Authorize]
        [HttpPost]
        [Route("GetLookUp")]
        public HttpResponseMessage GetLookup(CommonParamsDataModelForPost record)
        {
            // The mapping runs inside the delegate rather than before it, so a conversion
            // exception raised here happens inside the code that GetResponse invokes.
            RestApiHandler.ControllerLogic RequestLogic = new RestApiHandler.ControllerLogic(() =>
            {
            ClaimModel model = new ClaimModel();
                // When record.o is a string, Convert.ToInt32 turns null into 0 and throws
                // FormatException for non-numeric text, for example "12" becomes 12 and "abc"
                // throws.
                model.OrgId = Convert.ToInt32(record.o);
                model.AppId =  Convert.ToInt32(record.a);
                model.BranchId = Convert.ToInt32(record.p1);
                model.SubProductCode = record.p2;
                model.ClaimNo = record.p3;
                model.DateFrom = record.p4;
                model.DateTo = record.p5;
                model.PolicyNo = record.p6;
                // These two fields use the ToInt32 extension from FenleRex.DordaTia.Utils rather
                // than Convert.ToInt32, so their empty or invalid input follows that helper's
                // rules.
                model.PolicyHolderId = record.p7.ToInt32();
                model.EmployeeId = record.p8.ToInt32();
                model.INSURED_REPORTED = record.p9;
            return this.service.GetClaimProcessingLookUp(model);
            });
            // The return value of GetClaimProcessingLookUp becomes the body handled by
            // GetResponse.
            return RestApi.GetResponse(RequestLogic);
        }
        #endregion

        #region Required Attachment Type
        [Authorize]
        [HttpPost]
        [Route("GetRequiredAttachmentType")]
        public HttpResponseMessage GetRequiredAttachmentType(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic RequestLogic = new RestApiHandler.ControllerLogic(() =>
            {

                // The raw request fields are passed straight to the service without conversion, so
                // o, a and p1 must already have the types the service expects.
                return service.GetRequiredAttachmentType(record.o, record.a, record.p1);
            });
            return RestApi.GetResponse(RequestLogic);
        }
        #endregion
        [Authorize]
        [HttpPost]
        [Route("CancelClaim")]
        public HttpResponseMessage CancelClaim(ClaimModel model)
        {
            RestApiHandler.ControllerLogic RequestLogic = new RestApiHandler.ControllerLogic(() =>
            {
                service.CancelClaim(model);
                // The service call returns nothing used here, so a fixed confirmation string is
                // the result whenever CancelClaim completes without throwing.
                return "Claim Cancelled";
            });
                return RestApi.GetResponse(RequestLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("ClaimInvestigatorResgisterReport")]
        public HttpResponseMessage ClaimInvestigatorResgisterReport(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic RequestLogic = new RestApiHandler.ControllerLogic(() =>
            {
                ClaimModel model = new ClaimModel();
                model.OrgId = Convert.ToInt32(record.o);
                // Unlike GetLookup, this report takes the branch from record.b, so p1 onward start
                // with ClaimNo here.
                model.BranchId = Convert.ToInt32(record.b);
                model.AppId = Convert.ToInt32(record.a);
                model.ClaimNo = record.p1;
                model.SUBMISSION_STATUS = record.p2;
                model.INVESTIGATOR_CODE = record.p3;
                model.SearchOnBasisOf = record.p4;
                model.DateFrom = record.p5;
                model.DateTo = record.p6;
                return service.ClaimInvestigatorResgisterReport(model);
            });
            return RestApi.GetResponse(RequestLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("PayConSettlementReport")]
        public HttpResponseMessage PayConSettlementReport(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic RequestLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // Same field layout as the investigator report up to p1, but p2 carries the policy
                // number, which shifts SearchOnBasisOf and the date range to p3 through p5.
                ClaimModel model = new ClaimModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.BranchId = Convert.ToInt32(record.b);
                model.AppId = Convert.ToInt32(record.a);
                model.ClaimNo = record.p1;
                model.PolicyNo = record.p2;
                model.SearchOnBasisOf = record.p3;
                model.DateFrom = record.p4;
                model.DateTo = record.p5;
                return service.PayConSettlementReport(model);
            });
            return RestApi.GetResponse(RequestLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetClaimHistoryData")]
        public HttpResponseMessage GetClaimHistoryData(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic RequestLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // In this DTO the branch comes from p1, not from a dedicated field, and no AppId
                // is set.
                ClaimModel model = new ClaimModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.BranchId = Convert.ToInt32(record.p1);
                model.SubProductCode = record.p2;
                // Only this endpoint passes the policy number through
                // RestApiHandler.GetDecodedValue before use, so callers must send p3 in the
                // matching encoded form here but plain in GetClaimDistributionDetail.
                model.PolicyNo = RestApiHandler.GetDecodedValue(record.p3);
                model.InsuredId = record.p4.ToInt32();
                model.APPLICATION_ID = record.p5;
                return service.GetClaimHistoryData(model);
            });
            return RestApi.GetResponse(RequestLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetSaveClaimBenefits")]
        public HttpResponseMessage GetSaveClaimBenefits(ClaimModel record)
        {
            RestApiHandler.ControllerLogic RequestLogic = new RestApiHandler.ControllerLogic(() =>
            { 
                // The incoming ClaimModel is passed through unchanged, and the service result is
                // returned as the body.
                return service.GetSaveClaimBenefits(record);
            });
            return RestApi.GetResponse(RequestLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("SaveClaimSubBenefitsAssessments")]
        public HttpResponseMessage SaveClaimSubBenefitsAssessments(ClaimModel record)
        {
            RestApiHandler.ControllerLogic RequestLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // Saving returns no data to the caller, so success is reported only by the fixed
                // message string.
                service.SaveClaimSubBenefits(record);
                return "Sub Benefits saved successfuly";
            });
            return RestApi.GetResponse(RequestLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetGHBenefitLimit")]
        public HttpResponseMessage GetGHBenefitLimit(ClaimModel model)
        {
            RestApiHandler.ControllerLogic RequestLogic = new RestApiHandler.ControllerLogic(() =>
            {

                // The request model is forwarded as is, and the service method that supplies the
                // result is GetGHBenefitsLimits.
                return service.GetGHBenefitsLimits(model);
            });
            return RestApi.GetResponse(RequestLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetClaimDistributionDetail")]
        public HttpResponseMessage GetClaimDistributionDetail(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic RequestLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // Same p1 to p3 layout as GetClaimHistoryData, but p3 is used without decoding and
                // p4 is read as the endorsement number.
                ClaimModel model = new ClaimModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.BranchId = Convert.ToInt32(record.p1);
                model.SubProductCode = record.p2;
                model.PolicyNo = record.p3;
                model.EndorsmentNo = record.p4.ToInt32();
                model.APPLICATION_ID = record.p5;
                return service.GetClaimDistributionDetail(model);
            });
            return RestApi.GetResponse(RequestLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetClaimProcessingNo")]
        public HttpResponseMessage GetClaimProcessingNo(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic RequestLogic = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // In these three endpoints the application id is taken from p1, not from record.a,
                // and SubProductCode is converted to an integer, so a non-numeric product code
                // fails here.
                model.AppId = Convert.ToInt32(record.p1);
                model.BranchId = Convert.ToInt32(record.p2);
                model.SubProductCode = Convert.ToInt32(record.p3);
                // Sanitizer.SanitizeObject runs after every field is assigned, so it acts on the
                // filled model just before the service reads it.
                Sanitizer.SanitizeObject(model);
                return service.GetClaimProcessingNo(model);
            });
            return RestApi.GetResponse(RequestLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetFilterPolicyNoForClaimProcessing")]
        public HttpResponseMessage GetFilterPolicyNoForClaimProcessing(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic RequestLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // Same mapping and sanitizing order as GetClaimProcessingNo, differing only in the
                // service method called.
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.p1);
                model.BranchId = Convert.ToInt32(record.p2);
                model.SubProductCode = Convert.ToInt32(record.p3);
                Sanitizer.SanitizeObject(model);
                return service.GetFilterPolicyNoForClaimProcessing(model);
            });
            return RestApi.GetResponse(RequestLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetFilterPolicyHolderForClaimProcessing")]
        public HttpResponseMessage GetFilterPolicyHolderForClaimProcessing(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic RequestLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // Identical preparation again; only the service lookup differs, and it returns
                // candidate policy holders for the given org, app, branch and product.
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.p1);
                model.BranchId = Convert.ToInt32(record.p2);
                model.SubProductCode = Convert.ToInt32(record.p3);
                Sanitizer.SanitizeObject(model);
                return service.GetFilterPolicyHolderForClaimProcessing(model);
            });
            return RestApi.GetResponse(RequestLogic);
        }
    }

}
