/*
 * Serves claim-processing endpoints under api/ILClaimProcessing. Each action copies the generic
 * o/a/b/p1..pN strings of a request into a ClaimModel, converting numeric ids with
 * Convert.ToInt32, then hands RestApi.GetResponse a delegate that calls ILClaimProcessingService;
 * GetResponse produces the HttpResponseMessage. The meaning of each p slot differs per action, so
 * p1 is a main product code in one action and a claim number in another. All conversion and
 * service work runs inside the delegates, and the two helper objects are the only state the
 * controller keeps.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using static FenleRex.DordaTia.Utils.RestApiHandler;
using FenleRex.WelneLix.Models.Claim;
using FenleRex.WelneLix.Services.ILCLaim;

namespace FenleRex.WelneLix.Controllers.ILClaim
{
    [RoutePrefix("api/ILClaimProcessing")]

    public class ILClaimProcessingController : ApiController
    {
        /// <summary>
        /// These are created with the controller, and Web API builds a controller per request, so
        /// the helper instances are not shared across requests.
        /// </summary>
        RestApiHandler RestApi = new RestApiHandler();
        ILClaimProcessingService ilClaimProcessingService = new ILClaimProcessingService();

        [Authorize]
        [HttpPost]
        [Route("GetILClaimProcessingLookUp")]
        public HttpResponseMessage GetILClaimProcessingLookUp(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic Do = delegate
            {
                ClaimModel claimModel = new ClaimModel();
                // Convert.ToInt32 maps a null string to 0 and throws FormatException on
                // non-numeric text. For example, o = "12" gives 12, while o = "x" throws before
                // the service is reached.
                claimModel.OrgId = Convert.ToInt32(record.o);
                claimModel.BranchId = Convert.ToInt32(record.b);
                claimModel.AppId = Convert.ToInt32(record.a);
                // Here p1 is the main product and p2 the sub product; the other actions in this
                // controller lay out the slots differently.
                claimModel.MainProductCode = record.p1;
                claimModel.SubProductCode = record.p2;
                claimModel.ClaimNo = record.p3;
                claimModel.CLAIM_YEAR = record.p4;
                


                return ilClaimProcessingService.GetILClaimProcessingLookUp(claimModel);

            };

            return RestApi.GetResponse(Do);
        }

        [Authorize]
        [HttpGet]
        [Route("CustomQueryForBenefit")]
        public HttpResponseMessage CustomQueryForBenefit(string o,string a,string b,string p1,string p2,string p3)
        {
            RestApiHandler.ControllerLogic Do = delegate
            {
                ClaimModel claimModel = new ClaimModel();
                claimModel.OrgId = Convert.ToInt32(o);
                claimModel.AppId = Convert.ToInt32(a);
                claimModel.BranchId = Convert.ToInt32(b);
                // This GET takes no main product: p1 is the sub product, p2 the claim number and
                // p3 the claim year, all kept as strings.
                claimModel.SubProductCode = p1;
                claimModel.ClaimNo = p2;
                claimModel.CLAIM_YEAR = p3;
             
                return ilClaimProcessingService.CustomQueryForBenefit(claimModel);
            };

            return RestApi.GetResponse(Do);
        }

        [Authorize]
        [HttpPost]
        [Route("GetILClaimAssessment")]
        public HttpResponseMessage GetILClaimAssessment(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic Do = delegate
            {
                ClaimModel claimModel = new ClaimModel();
                claimModel.OrgId = Convert.ToInt32(record.o);
                claimModel.AppId = Convert.ToInt32(record.a);
                claimModel.BranchId = Convert.ToInt32(record.b);
                claimModel.SubProductCode = record.p1;
                claimModel.ClaimNo = record.p2;
                // Unlike CustomQueryForBenefit, p3 here is a benefit code parsed to int, and the
                // claim year moves to p4.
                claimModel.BENEFIT_CODE = Convert.ToInt32(record.p3);
                claimModel.CLAIM_YEAR = record.p4;

                return ilClaimProcessingService.GetILClaimAssessment(claimModel);
            };

            return RestApi.GetResponse(Do);
        }

        [Authorize]
        [HttpPost]
        [Route("ReprocessAnnuities")]
        public HttpResponseMessage ReprocessAnnuities(CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic Do = delegate
            {
                // Slot order here is claim number, year, sub product, benefit code, assessment id
                // and document reference key in p1 to p6. p4 and p5 must be numeric or the
                // conversion throws.
                ClaimModel claimModel = new ClaimModel();
                claimModel.OrgId = Convert.ToInt32(model.o);
                claimModel.BranchId = Convert.ToInt32(model.b);
                claimModel.AppId = Convert.ToInt32(model.a);
                claimModel.ClaimNo = model.p1;
                claimModel.CLAIM_YEAR = model.p2;
                claimModel.SubProductCode = model.p3;
                claimModel.BENEFIT_CODE = Convert.ToInt32(model.p4);
                claimModel.ASSESSMENT_ID = Convert.ToInt32(model.p5);
                claimModel.DOC_REFERENCE_KEY = model.p6;
                ilClaimProcessingService.ReprocessAnnuities(claimModel);
                // Anything the service returns is discarded; the caller receives this fixed text
                // whenever ReprocessAnnuities returns without throwing.
                return "Annuities refreshed";
            };

            return RestApi.GetResponse(Do);
        }

        [Authorize]
        [HttpPost]
        [Route("SaveAssessment")]
        public HttpResponseMessage SaveAssessment(ClaimModel record)
        {
            RestApiHandler.ControllerLogic Do = delegate
            {
                // The bound ClaimModel goes to the service as posted, without the slot mapping the
                // other actions use. The int the service returns becomes the response payload.
                int id = ilClaimProcessingService.SaveAssessment(record);
                return id;
            };

            return RestApi.GetResponse(Do);
        }

        [Authorize]
        [HttpPost]
        [Route("GetRequiredAttachmentType")]
        public HttpResponseMessage GetRequiredAttachmentType(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic Do = delegate
            {

                // o and a stay strings here and are passed straight through together with p1.
                return ilClaimProcessingService.GetRequiredAttachmentType(record.o, record.a, record.p1);

            };

            return RestApi.GetResponse(Do);
        }

        [Authorize]
        [HttpGet]
        [Route("CustomQueryILRequiredDocuments")]
        public HttpResponseMessage CustomQueryILRequiredDocuments(string o, string a, string p1, string p2)
        {
            RestApiHandler.ControllerLogic Do = delegate
            {
                // Only org, application, claim number (p1) and year (p2) are set. BranchId and the
                // product codes stay as ClaimModel initialises them.
                ClaimModel claimModel = new ClaimModel();
                claimModel.OrgId = Convert.ToInt32(o);
                claimModel.AppId = Convert.ToInt32(a);
                claimModel.ClaimNo = p1;
                claimModel.CLAIM_YEAR = p2;

                return ilClaimProcessingService.CustomQueryILRequiredDocuments(claimModel);
            };

            return RestApi.GetResponse(Do);
        }
    }
}
