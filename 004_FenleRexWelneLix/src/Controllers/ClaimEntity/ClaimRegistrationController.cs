/*
 * Exposes claim registration operations as authorized HTTP POST endpoints under
 * api/ClaimRegistration. Each action wraps its work in a RestApiHandler.ControllerLogic delegate
 * and hands it to RestApi.GetResponse. The mapping and service call therefore run only when
 * GetResponse invokes the delegate, and whatever the delegate returns or throws goes back to
 * GetResponse. Inside the delegate, short positional request fields (o, a, b, p1 and up) are
 * converted into a ClaimModel or CommonParamsDataModel and passed to one ClaimRegistrationService
 * method. Write actions instead pass the posted ClaimModel straight through and return a fixed
 * message. Which slot carries which value differs per route, so each client call must follow that
 * action's slot order.
 */
using System;
using System.Web.Http;
using System.Web.Http.Description;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.Claim;
using FenleRex.WelneLix.Services.ClaimEntity;
using FenleRex.WelneLix.Models.DTO;
using System.Net.Http;
using Newtonsoft.Json;

namespace FenleRex.WelneLix.Controllers.ClaimEntity
{
    public class ClaimRegistrationController : ApiController
    {

        /// <summary>
        /// One service and one handler are created with each controller instance and shared by all
        /// of its actions; the actions keep no other state between calls.
        /// </summary>
        ClaimRegistrationService claimRegistrationService = new ClaimRegistrationService();
        RestApiHandler RestApi = new RestApiHandler();

        /// <summary>
        /// Every action carries Authorize, so the framework turns away unauthenticated callers
        /// before any of the mapping below runs.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("api/ClaimRegistration/GetLookUp")]
        public HttpResponseMessage GetLookUp(CommonParamsDataModelForPost PostModel)
        {

            // Decoding overwrites o, p1 and p2 on PostModel itself, so from here on they hold
            // decoded text; p3 to p10 are used exactly as posted.
            RestApiHandler.ControllerLogic ctrlLogic = delegate ()
            {
                PostModel.o = RestApiHandler.GetDecodedValue(PostModel.o);
                PostModel.p1 = RestApiHandler.GetDecodedValue(PostModel.p1);
                PostModel.p2 = RestApiHandler.GetDecodedValue(PostModel.p2);

                var model = new ClaimModel();

                // In this route p1 carries the branch and p2 the sub product code, whereas most
                // other actions read the branch from b. Convert.ToInt32 turns a null into 0 but
                // throws on text that is not a whole number, which ends the delegate before the
                // service is called.
                model.OrgId = Convert.ToInt32(PostModel.o);
                model.BranchId = Convert.ToInt32(PostModel.p1);
                model.SubProductCode = PostModel.p2;
                // AppId, PolicyHolderId and EmployeeId go through the ToInt32 extension rather
                // than Convert.ToInt32, unlike OrgId and BranchId above.
                model.AppId = PostModel.p3.ToInt32();
                model.ClaimNo = PostModel.p4;
                model.DateFrom = PostModel.p5;
                model.DateTo = PostModel.p6;
                model.PolicyNo = PostModel.p7;
                model.PolicyHolderId = PostModel.p8.ToInt32();
                model.EmployeeId = PostModel.p9.ToInt32();
                model.INSURED_REPORTED = PostModel.p10;

                

                return claimRegistrationService.GetLookUp(model);
            };
            // GetResponse receives the delegate itself, not its result; every action below repeats
            // this pattern.
            return RestApi.GetResponse(ctrlLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ClaimRegistration/GetClaimRegNo")]
        public HttpResponseMessage GetClaimRegNo(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic ctrlLogic = delegate ()
            {

                // CommonParamsDataModel holds SubProductCode as a number, so p3 must be numeric
                // here. For example, "12" becomes 12, while a code such as "AB" throws. The
                // ClaimModel routes keep the same code as text.
                var model = new CommonParamsDataModel();

                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.p1);
                model.BranchId = Convert.ToInt32(record.p2);
                model.SubProductCode = Convert.ToInt32(record.p3);

                // Sanitizing runs only after every field is filled, so it sees the converted
                // values rather than the raw request strings.
                Sanitizer.SanitizeObject(model);

                return claimRegistrationService.GetClaimRegNo(model);
            };
            return RestApi.GetResponse(ctrlLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/ClaimRegistration/GetFilterPolicyNoForClaimRegistration")]
        public HttpResponseMessage GetFilterPolicyNoForClaimRegistration(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic ctrlLogic = delegate ()
            {
                var model = new CommonParamsDataModel();

                // Same slot order as GetClaimRegNo: o is the organisation, p1 the app, p2 the
                // branch and p3 the numeric sub product code.
                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.p1);
                model.BranchId = Convert.ToInt32(record.p2);
                model.SubProductCode = Convert.ToInt32(record.p3);

                Sanitizer.SanitizeObject(model);
                return claimRegistrationService.GetFilterPolicyNoForClaimRegistration(model);
            };
            return RestApi.GetResponse(ctrlLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/ClaimRegistration/GetFilterPolicyHolderForClaimRegistration")]
        public HttpResponseMessage GetFilterPolicyHolderForClaimRegistration(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic ctrlLogic = delegate ()
            {
                var model = new CommonParamsDataModel();

                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.p1);
                model.BranchId = Convert.ToInt32(record.p2);
                model.SubProductCode = Convert.ToInt32(record.p3);

                // The model is built and sanitized the same way as in the two actions above; only
                // the service method differs.
                Sanitizer.SanitizeObject(model);

                return claimRegistrationService.GetFilterPolicyHolderForClaimRegistration(model);
            };
            return RestApi.GetResponse(ctrlLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/ClaimRegistration/GetSchemePayment")]
        public HttpResponseMessage GetSchemePayment(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic ctrlLogic = delegate ()
            {

                // No model is built and o and p1 are passed to the service unconverted, so any
                // type checking of them is left to GetSchemePayment.
                return claimRegistrationService.GetSchemePayment(record.o, record.p1);
            };
            return RestApi.GetResponse(ctrlLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/ClaimRegistration/GetClaimNumber")]
        public HttpResponseMessage GetClaimNumber(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic ctrlLogic = delegate ()
            {

                var model = new ClaimModel();

                // Only organisation, branch, sub product code and policy number are set; every
                // other ClaimModel property keeps its default value.
                model.OrgId = Convert.ToInt32(record.o);
                model.BranchId = Convert.ToInt32(record.b);

                model.SubProductCode = record.p1;

                model.PolicyNo = record.p2;

                return claimRegistrationService.GetClaimNumber(model);
            };
            return RestApi.GetResponse(ctrlLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/ClaimRegistration/ClaimRegisterExcelReport")]
        public HttpResponseMessage ClaimRegisterExcelReport(CommonParamsDataModelForPost record)
        {

            RestApiHandler.ControllerLogic ctrlLogic = delegate ()
            {

                var model = new ClaimModel();

                // The identifiers come from the o, b and a slots. The six filter values in p1 to
                // p6 are each decoded and kept as text, so dates are not parsed here.
                model.OrgId = Convert.ToInt32(record.o);
                model.BranchId = Convert.ToInt32(record.b);
                model.AppId = Convert.ToInt32(record.a);

                model.PolicyNo = RestApiHandler.GetDecodedValue(record.p1);
                model.ClaimNo = RestApiHandler.GetDecodedValue(record.p2);
                model.ClaimStatus = RestApiHandler.GetDecodedValue(record.p3);
                model.SearchOnBasisOf = RestApiHandler.GetDecodedValue(record.p4);
                model.DateFrom = RestApiHandler.GetDecodedValue(record.p5);
                model.DateTo = RestApiHandler.GetDecodedValue(record.p6);

                return claimRegistrationService.ClaimRegisterExcelReport(model);
            };
            return RestApi.GetResponse(ctrlLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/ClaimRegistration/GetPolicies")]
        public HttpResponseMessage GetPolicies(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic ctrlLogic = delegate ()
            {

                var model = new ClaimModel();

                model.OrgId = Convert.ToInt32(record.o);
                model.BranchId = Convert.ToInt32(record.b);

                // Sub product code is kept as text from p1, with no decoding, and no policy number
                // is set.
                model.SubProductCode = record.p1;

                return claimRegistrationService.GetPolicies(model);
            };
            return RestApi.GetResponse(ctrlLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ClaimRegistration/GetInsuredDetail")]
        public HttpResponseMessage GetInsuredDetail(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic ctrlLogic = delegate ()
            {

                var model = new ClaimModel();

                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.a);
                model.BranchId = Convert.ToInt32(record.b);

                model.SubProductCode = record.p1;

                // Policy holder, endorsement and insured ids are converted with Convert.ToInt32,
                // so an empty string in p2, p4 or p5 throws and fails the request.
                model.PolicyHolderId = Convert.ToInt32(record.p2);

                // In this action only the policy number is decoded; p1 and p6 go in as posted.
                model.PolicyNo = RestApiHandler.GetDecodedValue(record.p3);
                model.EndorsmentNo = Convert.ToInt32(record.p4);
                model.InsuredId = Convert.ToInt32(record.p5);

                model.EventDate = record.p6;

                // This guard is needed because Convert.ToInt32 throws on an empty string. A p7 of
                // "" or null gives EmployeeId 0, while "57" gives 57.
                model.EmployeeId = string.IsNullOrEmpty(record.p7) ? 0 : Convert.ToInt32(record.p7);

                return claimRegistrationService.GetInsuredDetail(model);
        };
            return RestApi.GetResponse(ctrlLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("api/ClaimRegistration/GetInsuredMaxEndorsementNo")]
        public HttpResponseMessage GetInsuredMaxEndorsementNo(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic ctrlLogic = delegate ()
            {

                var model = new ClaimModel();

                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.a);
                model.BranchId = Convert.ToInt32(record.b);
                model.SubProductCode = record.p1;
                model.PolicyHolderId = Convert.ToInt32(record.p2);
                model.PolicyNo = RestApiHandler.GetDecodedValue(record.p3);
                // The insured id is read from p5, and p4 is not read at all. This keeps the slot
                // numbering of GetInsuredDetail even though no endorsement number is set here.
                model.InsuredId = Convert.ToInt32(record.p5);     
                model.EventDate = record.p6;

                return claimRegistrationService.GetInsuredMaxEndorsementNo(model);
            };
            return RestApi.GetResponse(ctrlLogic);

           
        }

        [Authorize]
        [HttpPost]
        [Route("api/ClaimRegistration/GetInsuredBranch")]
        public HttpResponseMessage GetInsuredBranch(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic ctrlLogic = delegate ()
            {

                var model = new ClaimModel();

                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.a);
                model.BranchId = Convert.ToInt32(record.b);

                model.SubProductCode = record.p1;

                model.PolicyHolderId = Convert.ToInt32(record.p2);

                // Here the policy number is taken as posted, without the decoding that
                // GetInsuredDetail and GetInsuredMaxEndorsementNo apply to p3.
                model.PolicyNo = record.p3;
                model.EndorsmentNo = Convert.ToInt32(record.p4);
                model.InsuredId = Convert.ToInt32(record.p5);

                return claimRegistrationService.GetInsuredBranch(model);
            };
            return RestApi.GetResponse(ctrlLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("api/ClaimRegistration/GetBenefitDetail")]
        public HttpResponseMessage GetBenefitDetail(CommonParamsDataModelForPost model)
        {

            RestApiHandler.ControllerLogic ctrlLogic = delegate ()
            {

                // The local model is capitalised because the parameter already uses the name
                // model. p1 goes into IssueCount as posted, p4 must be numeric for LOSS_TYPE_CODE,
                // and p6 becomes PolicyNo without decoding.
                var Model = new ClaimModel();

                Model.OrgId = Convert.ToInt32(model.o);
                Model.AppId = Convert.ToInt32(model.a);
                Model.BranchId = Convert.ToInt32(model.b);
                Model.IssueCount = model.p1;
                Model.EndorsmentNo = Convert.ToInt32(model.p2);
                Model.InsuredId = Convert.ToInt32(model.p3);
                Model.LOSS_TYPE_CODE = Convert.ToInt32(model.p4);
                Model.LossNature = model.p5;
                Model.PolicyNo = model.p6;
                Model.EventDate = model.p7;


                return claimRegistrationService.GetBenefitDetail(Model);
            };
            return RestApi.GetResponse(ctrlLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/ClaimRegistration/GetPolicyDetail")]
        public HttpResponseMessage GetPolicyDetail(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic ctrlLogic = delegate ()
            {

                var model = new ClaimModel();

                model.OrgId = Convert.ToInt32(record.o);
                model.BranchId = Convert.ToInt32(record.b);

                // Both p1 and p2 are decoded here, unlike the sub product code in most other
                // actions, which is used as posted.
                model.SubProductCode = RestApiHandler.GetDecodedValue(record.p1);
                model.PolicyNo = RestApiHandler.GetDecodedValue(record.p2);


                return claimRegistrationService.GetPolicyDetail(model);
            };
            return RestApi.GetResponse(ctrlLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/ClaimRegistration/GetSummaryInsuredDetail")]
        public HttpResponseMessage GetSummaryInsuredDetail(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic ctrlLogic = delegate ()
            {

                var model = new ClaimModel();

                model.OrgId = Convert.ToInt32(record.o);
                model.BranchId = Convert.ToInt32(record.b);

                model.SubProductCode = record.p1;

                model.InsuredId = Convert.ToInt32(record.p2);

                // This calls the same service method as GetPolicyDetail. It sets InsuredId from p2
                // and no policy number, so the service receives an insured id where
                // GetPolicyDetail passes a policy number.
                return claimRegistrationService.GetPolicyDetail(model);
            };
            return RestApi.GetResponse(ctrlLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/ClaimRegistration/GetSavedClaimRequestBenefits")]
        public HttpResponseMessage GetSavedClaimRequestBenefits(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic ctrlLogic = delegate ()
            {

                var model = new ClaimModel();

                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.a);
                model.BranchId = Convert.ToInt32(record.b);
                model.SubProductCode = record.p1;
                // Claim number and claim year are decoded and kept as text, while the sub product
                // code from p1 is not decoded.
                model.ClaimNo = RestApiHandler.GetDecodedValue(record.p2);
                model.CLAIM_YEAR =   RestApiHandler.GetDecodedValue(record.p3);
                return claimRegistrationService.GetSavedClaimRequestBenefits(model);
            };
            return RestApi.GetResponse(ctrlLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/ClaimRegistration/SaveClaimIntimation/")]
        public HttpResponseMessage SaveClaimIntimation(ClaimModel record)
        {
            // The posted ClaimModel reaches the service unchanged, with no conversion or decoding.
            // The success text is returned only if the service call completes without throwing.
            RestApiHandler.ControllerLogic ctrlLogic = delegate ()
            {  
                claimRegistrationService.SaveClaimIntimation(record);
                return "Transferred to Claim Intimation Successfully";
            };
            return RestApi.GetResponse(ctrlLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/ClaimRegistration/CancelClaimRegistration")]
        public HttpResponseMessage CancelClaimRegistration(ClaimModel record)
        {
            RestApiHandler.ControllerLogic ctrlLogic = delegate ()
            {
                // As with the save action, the message is produced only after
                // CancelClaimRegistration returns normally.
                claimRegistrationService.CancelClaimRegistration(record);
                return "Claim Cancelled";
            };
            return RestApi.GetResponse(ctrlLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/ClaimRegistration/SaveClaimRequestBenefits/")]
        public HttpResponseMessage SaveClaimRequestBenefits(ClaimModel record)
        {
            RestApiHandler.ControllerLogic ctrlLogic = delegate ()
            {

                // The whole posted model goes to the service; the fixed text says nothing about
                // how many benefits were saved.
                claimRegistrationService.SaveClaimRequestBenefits(record);
                return "Claim Benefit(s) saved successfully.";
            };
            return RestApi.GetResponse(ctrlLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/ClaimRegistration/DeleteClaimRequestBenefits/")]
        public HttpResponseMessage DeleteClaimRequestBenefits(ClaimModel record)
        {
            RestApiHandler.ControllerLogic ctrlLogic = delegate ()
            {
                // The two delete actions differ only in the service call and the message, and both
                // take the posted ClaimModel as it arrives.
                claimRegistrationService.DeleteClaimRequestBenefits(record);
                return "Claim Saved Benefits reset.";
            };
            return RestApi.GetResponse(ctrlLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/ClaimRegistration/DeleteClaimRequestRequiredDocuments/")]
        public HttpResponseMessage DeleteClaimRequestRequiredDocuments(ClaimModel record)
        {
            RestApiHandler.ControllerLogic ctrlLogic = delegate ()
            {
                claimRegistrationService.DeleteClaimRequestRequiredDocuments(record);
                return "Claim Saved documents reset.";
            };
            return RestApi.GetResponse(ctrlLogic);
        }

        /// <summary>
        /// The route ends in CustomQueryRegRequiredDocuments while the action is named
        /// CustomQueryRequiredDocuments. Clients reach it through the route, so renaming the method
        /// leaves the URL unchanged.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("api/ClaimRegistration/CustomQueryRegRequiredDocuments")]
        public HttpResponseMessage CustomQueryRequiredDocuments(CommonParamsOrgDTO model)
        {
            RestApiHandler.ControllerLogic ctrlLogic = delegate ()
            {

                var Model = new ClaimModel();

                Model.OrgId = Convert.ToInt32(model.o);
                Model.AppId = Convert.ToInt32(model.a);
                Model.BranchId = Convert.ToInt32(model.b);
                // Claim number, claim year and sub product code are passed as posted, without the
                // decoding that GetSavedClaimRequestBenefits applies to the same claim values.
                Model.ClaimNo= model.p1;
                Model.CLAIM_YEAR = model.p2;
                Model.SubProductCode = model.p3;
                return claimRegistrationService.CustomQueryRegRequiredDocuments(Model);
            };
            return RestApi.GetResponse(ctrlLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/ClaimRegistration/GetContactPersonDetail")]
        public HttpResponseMessage GetContactPersonDetail(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic ctrlLogic = delegate ()
            {

                var model = new ClaimModel();

                model.OrgId = Convert.ToInt32(record.o);

                // Only organisation and policy holder are set; p1 goes through the ToInt32
                // extension rather than Convert.ToInt32.
                model.PolicyHolderId = record.p1.ToInt32();

                return claimRegistrationService.GetContactPersonDetail(model);
            };
            return RestApi.GetResponse(ctrlLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("api/ClaimRegistration/GetBenefitFCLForClaim")]
        public HttpResponseMessage GetBenefitFCLForClaim(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic ctrlLogic = delegate ()
            {
                // Initializer assignments run in order, so a failed conversion of o or p2 throws
                // before the service is reached. Only the policy number is decoded, and the event
                // date in p3 stays as text.
                var model = new ClaimModel()
                {
                    OrgId=    Convert.ToInt32(record.o),

                    PolicyNo = RestApiHandler.GetDecodedValue(record.p1),
                    EndorsmentNo = Convert.ToInt32(record.p2),
                    EventDate = record.p3

                };


                return claimRegistrationService.GetBenefitFCLForClaim(model);
            };
            return RestApi.GetResponse(ctrlLogic);
        }



    }
}
