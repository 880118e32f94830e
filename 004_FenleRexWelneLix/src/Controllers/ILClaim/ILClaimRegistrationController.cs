/*
 * Serves claim-registration endpoints under api/ILClaimRegistration. Actions either forward a
 * bound model as posted or build a ClaimModel or CommonParamsDataModel from the generic o/a/b/p
 * slots, then run an ILCLaimService call inside a delegate that RestApi.GetResponse turns into the
 * HTTP response. The three policy lookups (policy by CNIC, policy by event date, CNIC by policy)
 * share one mapping: the application id comes from p1 and the event date from p2. The claim lookup
 * and the benefit query instead read the application id from a. Numeric slots go through
 * Convert.ToInt32 inside the delegates.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.Claim;
using static FenleRex.DordaTia.Utils.RestApiHandler;
using FenleRex.WelneLix.Services.ILCLaim;

namespace FenleRex.WelneLix.Controllers.ILClaim
{
    [RoutePrefix("api/ILClaimRegistration")]
    public class ILClaimRegistrationController : ApiController
    {
        RestApiHandler RestApi = new RestApiHandler();
        ILCLaimService ilClaimService = new ILCLaimService();

        [Authorize]
        [HttpPost]
        [Route("GetILClaimLookUp")]
        public HttpResponseMessage GetILClaimLookUp(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic Do = delegate
            {
                // Same slot layout as the processing lookup: p1 main product, p2 sub product, p3
                // claim number, p4 claim year.
                ClaimModel claimModel = new ClaimModel();
                claimModel.OrgId = Convert.ToInt32(record.o);
                claimModel.BranchId = Convert.ToInt32(record.b);
                claimModel.AppId = Convert.ToInt32(record.a);
                claimModel.MainProductCode = record.p1;
                claimModel.SubProductCode = record.p2;
                claimModel.ClaimNo = record.p3;
                claimModel.CLAIM_YEAR = record.p4;
            
                return ilClaimService.GetILClaimLookUp(claimModel);

            };

            return RestApi.GetResponse(Do);
        }

        [Authorize]
        [HttpPost]
        [Route("GetPolicyAgainstCNIC")]
        public HttpResponseMessage GetPolicyAgainstCNIC(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic Do = delegate
            {
                CommonParamsDataModel commonParams = new CommonParamsDataModel();
                commonParams.OrgId = Convert.ToInt32(record.o);
                // The chained assignment stores the p1 value in both ApplicationId and AppId;
                // record.a is not read, so a caller must send the application id in p1. For p1 =
                // "5", both become 5.
                commonParams.ApplicationId = commonParams.AppId = Convert.ToInt32(record.p1);
                commonParams.EventDate = record.p2;
                // p3 carries the CNIC as a raw string, with no format check here.
                commonParams.CNIC = record.p3;

                return ilClaimService.GetPolicyAgainstCNIC(commonParams);

            };

            return RestApi.GetResponse(Do);
        }

        [Authorize]
        [HttpPost]
        [Route("SaveILClaimIntimation")]
        public HttpResponseMessage SaveILClaimIntimation(ClaimModel record)
        {
            RestApiHandler.ControllerLogic Do = delegate
            {
                ilClaimService.SaveILClaimIntimation(record);
              
                // The service result is not used; this fixed message is returned whenever
                // SaveILClaimIntimation completes without throwing.
                return "Transferred to Claim Intimation Successfully";
            };

            return RestApi.GetResponse(Do);
        }

        [Authorize]
        [HttpPost]
        [Route("GetPolicyAgainstEventDate")]
        public HttpResponseMessage GetPolicyAgainstEventDate(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic Do = delegate
            {
                CommonParamsDataModel commonParams = new CommonParamsDataModel();
                commonParams.OrgId = Convert.ToInt32(record.o);
                commonParams.ApplicationId = commonParams.AppId = Convert.ToInt32(record.p1);
                // Only org, application and event date are set, and the event date stays a string,
                // so no date parsing happens in this action.
                commonParams.EventDate = record.p2;

                return ilClaimService.GetPolicyAgainstEventDate(commonParams);

            };
            return RestApi.GetResponse(Do);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCNICAgainstPolicy")]
        public HttpResponseMessage GetCNICAgainstPolicy(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic Do = delegate
            {
                CommonParamsDataModel commonParams = new CommonParamsDataModel();
                commonParams.OrgId = Convert.ToInt32(record.o);
                commonParams.ApplicationId = commonParams.AppId = Convert.ToInt32(record.p1);
                commonParams.EventDate = record.p2;
                // In this action p3 is the policy number, whereas the CNIC lookup uses the same
                // slot for the CNIC.
                commonParams.PolicyNo = record.p3;

                return ilClaimService.GetCNICAgainstPolicy(commonParams);

            };
            return RestApi.GetResponse(Do);
        }

        [Authorize]
        [HttpPost]
        [Route("GetInsuredMemberAgainstDocReferenceKey")]
        public HttpResponseMessage GetInsuredMemberAgainstDocReferenceKey(CommonParamsDataModel model)
        {
            RestApiHandler.ControllerLogic Do = delegate
            {
                // The posted CommonParamsDataModel is forwarded unchanged, as in
                // GetPoliciesBeneficiaries below.
                return ilClaimService.GetInsuredMemberAgainstDocReferenceKey(model);
            };

            return RestApi.GetResponse(Do);
        }

        [Authorize]
        [HttpPost]
        [Route("GetPoliciesBeneficiaries")]
        public HttpResponseMessage GetPoliciesBeneficiaries(CommonParamsDataModel model)
        {
            RestApiHandler.ControllerLogic Do = delegate
            {
                return ilClaimService.GetPoliciesBeneficiaries(model);

            };

            return RestApi.GetResponse(Do);
        }

        [Authorize]
        [HttpPost]
        [Route("GetILBenefits")]
        public HttpResponseMessage GetILBenefits(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic Do = delegate
            {
                CommonParamsDataModel commonParams = new CommonParamsDataModel();
                commonParams.OrgId = Convert.ToInt32(record.o);
                commonParams.BranchId = Convert.ToInt32(record.b);
                commonParams.AppId = Convert.ToInt32(record.a);
                // CommonParamsDataModel holds SubProductCode as an int, so p1 is converted here,
                // whereas ClaimModel keeps the sub product as a string.
                commonParams.SubProductCode = Convert.ToInt32(record.p1);
                commonParams.MasterRefNo = record.p2;
                commonParams.ActivityCode = record.p3;
                commonParams.EventDate = record.p4;
                // p5 is passed through unconverted as the second argument, and this endpoint
                // always passes null as the third.
                return ilClaimService.GetILBenefits(commonParams, record.p5, null);
            };
            return RestApi.GetResponse(Do);
        }
    }
}
