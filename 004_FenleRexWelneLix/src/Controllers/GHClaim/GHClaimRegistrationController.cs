/*
 * Exposes HTTP POST endpoints for group health claim registration lookups: benefit details,
 * plan-wise benefits, sub-benefits, condition and exclusion mappings, policy pools, pool
 * distribution and relation-wise maximum age. Every action follows the same path: it builds a
 * ClaimModel by passing each posted field (o, p1, p2, …) through RestApiHandler.GetDecodedValue,
 * then converting it. The model goes to the matching GHClaimRegistrationService method. That work
 * is wrapped in a ControllerLogic delegate, and RestApiHandler.GetResponse turns the delegate into
 * the HttpResponseMessage. The service and handler are fields on the controller, so every action
 * on one instance shares them.
 */
using System;
using FenleRex.DordaTia.Utils;
using System.Net.Http;
using System.Web.Http;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.GHClaimServices;
using FenleRex.WelneLix.Enums;

namespace FenleRex.WelneLix.Controllers.GHClaim
{
    /// <summary>
    /// The class-level Authorize attribute applies to every action here, and the route prefix
    /// places each action under api/GHClaimRegistration/ followed by its Route name.
    /// </summary>
    [Authorize]
    [RoutePrefix("api/GHClaimRegistration")]
    public class GHClaimRegistrationController : ApiController
    {
        /// <summary>
        /// Holds the claim registration service that every action calls once it has built the
        /// model.
        /// </summary>
        GHClaimRegistrationService claimRegistrationService = new GHClaimRegistrationService();
        /// <summary>
        /// Every action hands its delegate to this handler instance to build the HTTP response.
        /// </summary>
        RestApiHandler RestApi = new RestApiHandler();

        /// <summary>
        /// This Authorize repeats the one on the class, so this action is not secured any
        /// differently from the others.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetGHBenefitDetail")]
        public HttpResponseMessage GetGHBenefitDetail(CommonParamsDataModelForPost PostModel)
        {
            // The model is built inside the delegate, not before it. Any exception from decoding
            // or conversion is therefore raised while GetResponse runs the delegate.
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                Models.Claim.ClaimModel Model = new Models.Claim.ClaimModel();
                // The field o carries the organisation id, and p1 through p7 follow a fixed order.
                // Clients must send the values in exactly these slots, because the mapping is by
                // position.
                Model.OrgId = RestApiHandler.GetDecodedValue(PostModel.o).ToInt32();
                Model.AppId = RestApiHandler.GetDecodedValue(PostModel.p1).ToInt32();
                Model.BranchId = RestApiHandler.GetDecodedValue(PostModel.p2).ToInt32();
                // IssueCount is kept as the decoded string, with no integer conversion, unlike the
                // ids around it.
                Model.IssueCount = RestApiHandler.GetDecodedValue(PostModel.p3);
                Model.EndorsmentNo = RestApiHandler.GetDecodedValue(PostModel.p4).ToInt32();
                Model.InsuredId = RestApiHandler.GetDecodedValue(PostModel.p5).ToInt32();
                // PolicyNo and PlanCode stay as strings. In this action p6 is the policy number
                // and p7 the plan code.
                Model.PolicyNo = RestApiHandler.GetDecodedValue(PostModel.p6);
                Model.PlanCode = RestApiHandler.GetDecodedValue(PostModel.p7);
                // The service result is returned from the delegate, and GetResponse packages it
                // into the response.
                return claimRegistrationService.GetGHBenefitDetail(Model);
            };// end of controller logic
            // The controller does not invoke controllerLogic itself. It passes it to GetResponse,
            // which produces the returned HttpResponseMessage.
            return RestApi.GetResponse(controllerLogic);
        } // end of method GetGHBenefitDetail

        /// <summary>
        /// Takes the same seven inputs in the same slots as GetGHBenefitDetail but calls the
        /// service's plan-wise variant.
        /// </summary>
        [HttpPost]
        [Route("GetPlanWiseGHBenefitDetail")]
        public HttpResponseMessage GetPlanWiseGHBenefitDetail(CommonParamsDataModelForPost PostModel)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                Models.Claim.ClaimModel Model = new Models.Claim.ClaimModel();
                Model.OrgId = RestApiHandler.GetDecodedValue(PostModel.o).ToInt32();
                Model.AppId = RestApiHandler.GetDecodedValue(PostModel.p1).ToInt32();
                Model.BranchId = RestApiHandler.GetDecodedValue(PostModel.p2).ToInt32();
                Model.IssueCount = RestApiHandler.GetDecodedValue(PostModel.p3);
                Model.EndorsmentNo = RestApiHandler.GetDecodedValue(PostModel.p4).ToInt32();
                Model.InsuredId = RestApiHandler.GetDecodedValue(PostModel.p5).ToInt32();
                Model.PolicyNo = RestApiHandler.GetDecodedValue(PostModel.p6);
                Model.PlanCode = RestApiHandler.GetDecodedValue(PostModel.p7);
                // The model is identical to the one in GetGHBenefitDetail, so any difference
                // between the two results comes from the service method.
                return claimRegistrationService.GetPlanWiseGHBenefitDetail(Model);
            };// end of controller logic
            return RestApi.GetResponse(controllerLogic);
        } // end of method GetPlanWiseGHBenefitDetail

        /// <summary>
        /// Extends the seven base fields with p8 for the benefit code and p9 for a global parameter
        /// application id.
        /// </summary>
        [HttpPost]
        [Route("GetSubBenefitsDetail")]
        public HttpResponseMessage GetSubBenefitsDetail(CommonParamsDataModelForPost PostModel)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                Models.Claim.ClaimModel Model = new Models.Claim.ClaimModel();
                Model.OrgId = RestApiHandler.GetDecodedValue(PostModel.o).ToInt32();
                Model.AppId = RestApiHandler.GetDecodedValue(PostModel.p1).ToInt32();
                Model.BranchId = RestApiHandler.GetDecodedValue(PostModel.p2).ToInt32();
                Model.IssueCount = RestApiHandler.GetDecodedValue(PostModel.p3);
                Model.EndorsmentNo = RestApiHandler.GetDecodedValue(PostModel.p4).ToInt32();
                Model.InsuredId = RestApiHandler.GetDecodedValue(PostModel.p5).ToInt32();
                Model.PolicyNo = RestApiHandler.GetDecodedValue(PostModel.p6);
                Model.PlanCode = RestApiHandler.GetDecodedValue(PostModel.p7);
                // Convert.ToInt32 is used here rather than the ToInt32 extension. A null decoded
                // string becomes 0, and non-numeric text throws a FormatException. For example,
                // "12" gives BENEFIT_CODE 12.
                Model.BENEFIT_CODE = Convert.ToInt32(RestApiHandler.GetDecodedValue(PostModel.p8));
                // GlobalParamAppId is set apart from AppId (p1), so a caller can send two
                // different application ids in one request.
                Model.GlobalParamAppId= Convert.ToInt32(RestApiHandler.GetDecodedValue(PostModel.p9));
                return claimRegistrationService.GetSubBenefits(Model);
            };// end of controller logic
            return RestApi.GetResponse(controllerLogic);
        } // end of method GetSubBenefitsDetail

        /// <summary>
        /// Uses the seven base fields plus the benefit code in p8. It has no p9, unlike
        /// GetSubBenefitsDetail.
        /// </summary>
        [HttpPost]
        [Route("GetConditionMapping")]
        public HttpResponseMessage GetConditionMapping(CommonParamsDataModelForPost PostModel)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                Models.Claim.ClaimModel Model = new Models.Claim.ClaimModel();
                Model.OrgId = RestApiHandler.GetDecodedValue(PostModel.o).ToInt32();
                Model.AppId = RestApiHandler.GetDecodedValue(PostModel.p1).ToInt32();
                Model.BranchId = RestApiHandler.GetDecodedValue(PostModel.p2).ToInt32();
                Model.IssueCount = RestApiHandler.GetDecodedValue(PostModel.p3);
                Model.EndorsmentNo = RestApiHandler.GetDecodedValue(PostModel.p4).ToInt32();
                Model.InsuredId = RestApiHandler.GetDecodedValue(PostModel.p5).ToInt32();
                Model.PolicyNo = RestApiHandler.GetDecodedValue(PostModel.p6);
                Model.PlanCode = RestApiHandler.GetDecodedValue(PostModel.p7);
                // The same Convert.ToInt32 rules apply: a null string gives 0 and non-numeric text
                // throws.
                Model.BENEFIT_CODE = Convert.ToInt32(RestApiHandler.GetDecodedValue(PostModel.p8));
                return claimRegistrationService.GetConditionMapping(Model);
            };// end of controller logic
            return RestApi.GetResponse(controllerLogic);
        } // end of method GetConditionMapping

        /// <summary>
        /// Takes the same inputs as GetConditionMapping, including the benefit code in p8, and asks
        /// the service for exclusions.
        /// </summary>
        [HttpPost]
        [Route("GetExclusionMapping")]
        public HttpResponseMessage GetExclusionMapping(CommonParamsDataModelForPost PostModel)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                Models.Claim.ClaimModel Model = new Models.Claim.ClaimModel();
                Model.OrgId = RestApiHandler.GetDecodedValue(PostModel.o).ToInt32();
                Model.AppId = RestApiHandler.GetDecodedValue(PostModel.p1).ToInt32();
                Model.BranchId = RestApiHandler.GetDecodedValue(PostModel.p2).ToInt32();
                Model.IssueCount = RestApiHandler.GetDecodedValue(PostModel.p3);
                Model.EndorsmentNo = RestApiHandler.GetDecodedValue(PostModel.p4).ToInt32();
                Model.InsuredId = RestApiHandler.GetDecodedValue(PostModel.p5).ToInt32();
                Model.PolicyNo = RestApiHandler.GetDecodedValue(PostModel.p6);
                Model.PlanCode = RestApiHandler.GetDecodedValue(PostModel.p7);
                Model.BENEFIT_CODE = Convert.ToInt32(RestApiHandler.GetDecodedValue(PostModel.p8));
                // Only the service call differs from GetConditionMapping.
                return claimRegistrationService.GetExclusionMapping(Model);
            };// end of controller logic
            return RestApi.GetResponse(controllerLogic);
        } // end of method GetExclusionMapping

        /// <summary>
        /// Takes just o and p1 through p5, with no insured id or plan code.
        /// </summary>
        [HttpPost]
        [Route("GetPolicyPools")]
        public HttpResponseMessage GetPolicyPools(CommonParamsDataModelForPost PostModel)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                Models.Claim.ClaimModel Model = new Models.Claim.ClaimModel();
                Model.OrgId = RestApiHandler.GetDecodedValue(PostModel.o).ToInt32();
                Model.AppId = RestApiHandler.GetDecodedValue(PostModel.p1).ToInt32();
                Model.BranchId = RestApiHandler.GetDecodedValue(PostModel.p2).ToInt32();
                Model.IssueCount = RestApiHandler.GetDecodedValue(PostModel.p3);
                Model.EndorsmentNo = RestApiHandler.GetDecodedValue(PostModel.p4).ToInt32();
                // Here p5 carries the policy number, whereas the benefit and mapping actions use
                // p5 for the insured id and p6 for the policy number. Callers must shift the value
                // accordingly.
                Model.PolicyNo = RestApiHandler.GetDecodedValue(PostModel.p5);
                return claimRegistrationService.GetPolicyPools(Model);
            };// end of controller logic
            return RestApi.GetResponse(controllerLogic);
        } // end of method GetPolicyPools
        /// <summary>
        /// Uses the same five inputs and slot layout as GetPolicyPools.
        /// </summary>
        [HttpPost]
        [Route("GetPoolDistribution")]
        public HttpResponseMessage GetPoolDistribution(CommonParamsDataModelForPost PostModel)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                Models.Claim.ClaimModel Model = new Models.Claim.ClaimModel();
                Model.OrgId = RestApiHandler.GetDecodedValue(PostModel.o).ToInt32();
                Model.AppId = RestApiHandler.GetDecodedValue(PostModel.p1).ToInt32();
                Model.BranchId = RestApiHandler.GetDecodedValue(PostModel.p2).ToInt32();
                Model.IssueCount = RestApiHandler.GetDecodedValue(PostModel.p3);
                Model.EndorsmentNo = RestApiHandler.GetDecodedValue(PostModel.p4).ToInt32();
                // As in GetPolicyPools, p5 is read as the policy number.
                Model.PolicyNo = RestApiHandler.GetDecodedValue(PostModel.p5);
                return claimRegistrationService.GetPoolDistribution(Model);
            };// end of controller logic
            return RestApi.GetResponse(controllerLogic);
        } // end of method GetPoolDistribution

        /// <summary>
        /// Uses the same five-field layout as the pool actions, with the policy number in p5.
        /// </summary>
        [HttpPost]
        [Route("GetPoolRelationWiseMaxAge")]
        public HttpResponseMessage GetPoolRelationWiseMaxAge(CommonParamsDataModelForPost PostModel)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                Models.Claim.ClaimModel Model = new Models.Claim.ClaimModel();
                Model.OrgId = RestApiHandler.GetDecodedValue(PostModel.o).ToInt32();
                Model.AppId = RestApiHandler.GetDecodedValue(PostModel.p1).ToInt32();
                Model.BranchId = RestApiHandler.GetDecodedValue(PostModel.p2).ToInt32();
                Model.IssueCount = RestApiHandler.GetDecodedValue(PostModel.p3);
                Model.EndorsmentNo = RestApiHandler.GetDecodedValue(PostModel.p4).ToInt32();
                Model.PolicyNo = RestApiHandler.GetDecodedValue(PostModel.p5);
                // The service method name lacks the Get prefix that the route uses, so searches
                // for the service call must use PoolRelationWiseMaxAge.
                return claimRegistrationService.PoolRelationWiseMaxAge(Model);
            };// end of controller logic
            // The response comes from GetResponse, in the same way as every other action in the
            // class.
            return RestApi.GetResponse(controllerLogic);
        }


    } // end of class
}
