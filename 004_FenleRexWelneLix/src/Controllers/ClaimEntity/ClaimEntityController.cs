/*
 * Exposes claim operations over HTTP. Most actions copy positional request fields (o, a, b, p1 to
 * p10), or a posted ClaimModel, onto a model, wrap the call to ClaimProcessingService in a
 * RestApiHandler.ControllerLogic delegate, and pass that delegate to RestApi.GetResponse, which
 * returns the HttpResponseMessage. Download actions instead wrap a path lookup from UploadService
 * in a FileDownload delegate and pass it to RestApi.GetFile. Upload actions read the current
 * request's files through HttpContext.Current, get a target path for each file from UploadService,
 * call ProjectGlobalValues.ValidateFile and save. Delete actions remove the record through the
 * service first and the stored attachment after. Each positional field means something different
 * in each action, so the mapping inside an action is the only place that meaning is defined.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Labels;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.Claim;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.ClaimEntity;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Controllers.ClaimEntity
{
    /// <summary>
    /// ClaimEntityController exposes the claim processing operations.
    /// Here, all operations on claims are via Http GET and POST methods.
    /// </summary>
    [RoutePrefix("api/ClaimEntity")]
    public class ClaimEntityController : ApiController
    {
        /// <summary>
        /// Created with each controller instance and shared by every action on it. No action stores
        /// request data here, so each call builds its own model and delegate.
        /// </summary>
        RestApiHandler RestApi = new RestApiHandler();
        /// <summary>
        /// Single service instance that all lookups, postings and deletions in this controller go
        /// through. GetRounding alone creates its own ClaimUtilityService instead.
        /// </summary>
        ClaimProcessingService service = new ClaimProcessingService();

        /// <summary>
        /// Passes five positional values straight to the service with no conversion or decoding, so
        /// any type or format checks on o, b, p1, p2 and p3 happen in the service. The a value is
        /// not forwarded.
        /// </summary>
        [Authorize, HttpPost, Route("GetPolicyNumber")]
        public HttpResponseMessage GetPolicyNumber(CommonParamsOrgDTO model)
        {

            // The delegate body runs only when the delegate is invoked, not at this line.
            // Conversion errors and service exceptions therefore surface wherever GetResponse
            // calls it, not in this method directly.
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                return service.GetPolicyNumber(model.o, model.b, model.p1, model.p2, model.p3);
            };

            return RestApi.GetResponse(controllerLogic);

        }

        /// <summary>
        /// Builds a ClaimModel: o, a and b become the organisation, application and branch ids, p1
        /// the sub-product code, p2 the policy number as sent, and p3 the insured id.
        /// </summary>
        [Authorize, HttpPost, Route("GetInsuredBeneficiary")]
        public HttpResponseMessage GetInsuredBeneficiary(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimIntimationModel = new ClaimModel();
                // Convert.ToInt32 turns a null value into 0, but throws FormatException for
                // non-numeric or empty text and OverflowException beyond the Int32 range. A
                // missing id therefore becomes 0 silently, while a malformed id fails the whole
                // request.
                claimIntimationModel.OrgId = Convert.ToInt32(record.o);
                claimIntimationModel.AppId = Convert.ToInt32(record.a);
                claimIntimationModel.BranchId = Convert.ToInt32(record.b);
                claimIntimationModel.SubProductCode = record.p1;
                claimIntimationModel.PolicyNo = record.p2;
                claimIntimationModel.InsuredId = Convert.ToInt32(record.p3);

                return service.GetInsuredBeneficiary(claimIntimationModel);
            };

            return RestApi.GetResponse(controllerLogic);

        }

        /// <summary>
        /// Returns the claim amount rounding setting for an organisation, an application and a
        /// numeric sub-product code. Branch and policy fields are not read.
        /// </summary>
        [Authorize, HttpPost, Route("GetRounding")]
        public HttpResponseMessage GetRounding(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                // A new ClaimUtilityService per call, separate from the shared service field, so
                // nothing is shared between it and the other actions.
                ClaimUtilityService claimUtilityService = new ClaimUtilityService();
                ClaimModel claimIntimationModel = new ClaimModel();
                claimIntimationModel.OrgId = Convert.ToInt32(record.o);
                claimIntimationModel.AppId = Convert.ToInt32(record.a);
                claimIntimationModel.SubProductCode = record.p1;

                // The sub-product code is stored on the model as text and converted to an integer
                // only here. A code containing letters, or an empty string, throws
                // FormatException; null becomes 0.
                return claimUtilityService.GetClaimAmountRounding(claimIntimationModel.OrgId, Convert.ToInt32(claimIntimationModel.SubProductCode), claimIntimationModel.AppId);
            };

            return RestApi.GetResponse(controllerLogic);

        }


        /// <summary>
        /// Here a is kept as text in APPLICATION_ID rather than converted into AppId, which this
        /// action leaves unset. p2 is the claim number, p3 the numeric benefit code and p4 the
        /// claim year as text.
        /// </summary>
        [Authorize, HttpPost, Route("GetPreviouslyApprovedAmount")]
        public HttpResponseMessage GetPreviouslyApprovedAmount(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimIntimationModel = new ClaimModel();
                claimIntimationModel.OrgId = Convert.ToInt32(record.o);
                claimIntimationModel.APPLICATION_ID = record.a;
                claimIntimationModel.BranchId = Convert.ToInt32(record.b);
                claimIntimationModel.SubProductCode = record.p1;
                claimIntimationModel.ClaimNo = record.p2;
                claimIntimationModel.BENEFIT_CODE=Convert.ToInt32(record.p3);
                claimIntimationModel.CLAIM_YEAR = record.p4;
                return service.GetPreviouslyApprovedAmount(claimIntimationModel);
            };

            return RestApi.GetResponse(controllerLogic);

        }

        /// <summary>
        /// The claim number in p2 goes through RestApiHandler.GetDecodedValue before use. Most
        /// neighbouring actions take p2 as sent, so clients must send an encoded value for this
        /// route. Application id and claim year are not set.
        /// </summary>
        [Authorize, HttpPost, Route("GetBenefitClaimAmount")]
        public HttpResponseMessage GetBenefitClaimAmount(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimIntimationModel = new ClaimModel();
                claimIntimationModel.OrgId = Convert.ToInt32(record.o);
                claimIntimationModel.BranchId = Convert.ToInt32(record.b);
                claimIntimationModel.SubProductCode = record.p1;
                claimIntimationModel.ClaimNo = RestApiHandler.GetDecodedValue(record.p2); ;
                claimIntimationModel.BENEFIT_CODE=Convert.ToInt32(record.p3);

                return service.GetBenefitClaimAmount(claimIntimationModel);
            };

            return RestApi.GetResponse(controllerLogic);

        }

        /// <summary>
        /// In this action p2 is the insured id, not a claim number. The settled amount is keyed by
        /// insured, benefit code and claim year, and a is kept as text in APPLICATION_ID.
        /// </summary>
        [Authorize, HttpPost, Route("GetSettledAmount")]
        public HttpResponseMessage GetSettledAmount(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimIntimationModel = new ClaimModel();
                claimIntimationModel.OrgId = Convert.ToInt32(record.o);
                claimIntimationModel.BranchId = Convert.ToInt32(record.b);
                claimIntimationModel.APPLICATION_ID = record.a;
                claimIntimationModel.SubProductCode = record.p1;
                claimIntimationModel.InsuredId = Convert.ToInt32(record.p2);
                claimIntimationModel.BENEFIT_CODE = Convert.ToInt32(record.p3);
                claimIntimationModel.CLAIM_YEAR = record.p4;

                return service.GetSettledAmount(claimIntimationModel);
            };

            return RestApi.GetResponse(controllerLogic);

        }

        /// <summary>
        /// Only p1 reaches the service. o, a and b are read nowhere in this action.
        /// </summary>
        [HttpPost, Route("GetDocEntryPkFields")]
        public HttpResponseMessage GetDocEntryPkFields(CommonParamsOrgDTO model)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                // The result of the service call is returned to GetResponse unchanged.
                return service.GetDocEntryPkFields(model.p1);
            };

            return RestApi.GetResponse(controllerLogic);

        }
        /// <summary>
        /// p2 (policy number) and p4 (event date) are both decoded before use, p1 is the
        /// sub-product code and p5 the main product code. p3 is not read.
        /// </summary>
        [Authorize, HttpPost, Route("GetInsuredId")]
        public HttpResponseMessage GetInsuredId(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimIntimationModel = new ClaimModel();
                claimIntimationModel.OrgId = Convert.ToInt32(record.o);
                claimIntimationModel.AppId = Convert.ToInt32(record.a);
                claimIntimationModel.BranchId = Convert.ToInt32(record.b);
                claimIntimationModel.SubProductCode = record.p1;
                claimIntimationModel.MainProductCode = record.p5;
                claimIntimationModel.PolicyNo = RestApiHandler.GetDecodedValue(record.p2);
                // The decoded text must be a day/month/four-digit-year date. The explicit DateTime
                // cast throws if ToDateTime yields no value, which fails the request before the
                // service is called.
                DateTime validFrom = (DateTime)RestApiHandler.GetDecodedValue(record.p4).ToDateTime("dd/MM/yyyy");
                // Rewrites the date as a two-digit day, an abbreviated month name and a two-digit
                // year; this is the text the service gets in EventDate. The month abbreviation
                // follows the current thread culture, as any MMM pattern does.
                claimIntimationModel.EventDate = validFrom.ToString("dd-MMM-yy");
                return service.GetInsuredId(claimIntimationModel);
            };

            return RestApi.GetResponse(controllerLogic);

        }

        /// <summary>
        /// Same mapping as GetInsuredBeneficiary without the insured id. p2 is used as sent, unlike
        /// GetInsuredId, which decodes it.
        /// </summary>
        [Authorize, HttpPost, Route("GetSummaryInsuredId")]
        public HttpResponseMessage GetSummaryInsuredId(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimIntimationModel = new ClaimModel();
                claimIntimationModel.OrgId = Convert.ToInt32(record.o);
                claimIntimationModel.AppId = Convert.ToInt32(record.a);
                claimIntimationModel.BranchId = Convert.ToInt32(record.b);
                claimIntimationModel.SubProductCode = record.p1;
                claimIntimationModel.PolicyNo = record.p2;
                return service.GetSummaryInsuredId(claimIntimationModel);
            };

            return RestApi.GetResponse(controllerLogic);

        }


        /// <summary>
        /// The reason list depends only on the organisation value o, which is passed through
        /// unconverted.
        /// </summary>
        [Authorize, HttpPost, Route("GetClaimCancellationReason")]
        public HttpResponseMessage GetClaimCancellationReason(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {

                return service.GetClaimCancellationReason(record.o);
            };

            return RestApi.GetResponse(controllerLogic);

        }


        /// <summary>
        /// Like GetClaimCancellationReason, only the organisation value o is forwarded,
        /// unconverted.
        /// </summary>
        [Authorize, HttpPost, Route("GetClaimReopenReason")]
        public HttpResponseMessage GetClaimReopenReason(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                return service.GetClaimReopenReason(record.o);
            };

            return RestApi.GetResponse(controllerLogic);

        }

        /// <summary>
        /// Forwards o and p1 to p3 unconverted. a and b are not used.
        /// </summary>
        [Authorize, HttpPost, Route("GetMaxEndorsementNo")]
        public HttpResponseMessage GetMaxEndorsementNo(CommonParamsOrgDTO model)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                return service.GetMaxEndorsementNo(model.o, model.p1, model.p2, model.p3);
            };

            return RestApi.GetResponse(controllerLogic);

        }


        /// <summary>
        /// Takes the whole ClaimModel from the request body instead of positional fields, so the
        /// caller decides which properties are filled.
        /// </summary>
        [Authorize, HttpPost, Route("SaveInvestigator")]
        public HttpResponseMessage SaveInvestigator(ClaimModel record)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {


                service.SaveInvestigator(record);

                // SERIAL_CODE is read after SaveInvestigator has returned, so the reply reflects
                // the model's value at that moment. A nonzero serial gives "record updated" and
                // zero gives "record saved"; the same save call runs in both cases.
                if (record.SERIAL_CODE != 0)
                    return "record updated";
                else
                    return "record saved";


            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// The posted model goes to the service unchanged, and the service result is returned as it
        /// is.
        /// </summary>
        [HttpPost, Route("GetTreatyMappedRetakaful")]
        public HttpResponseMessage GetTreatyMappedRetakaful(ClaimModel record)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {

                return service.GetTreatyMappedRetakaful(record);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// The fixed reply text exists only after ReopenClaim returns normally. Any exception from
        /// the service leaves the delegate before a success string is produced.
        /// </summary>
        [Authorize, HttpPost, Route("ReopenClaim")]
        public HttpResponseMessage ReopenClaim(ClaimModel record)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {

                service.ReopenClaim(record);
                return "Claim reopened";
            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Marks required documents complete for the posted model and replies with a fixed text
        /// once the service call returns.
        /// </summary>
        [Authorize, HttpPost, Route("MarkRequiredDocCompleted")]
        public HttpResponseMessage MarkRequiredDocCompleted(ClaimModel record)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {


                service.MarkRequiredDocCompleted(record);
                return "All docs marked completed";

            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// The route is PostReserveSettlement while the method is PostSettlement. Clients use the
        /// route name; code searches need the method name.
        /// </summary>
        [Authorize, HttpPost, Route("PostReserveSettlement")]
        public HttpResponseMessage PostSettlement(ClaimModel record)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                // SETTLEMENT_ID chooses the operation. Any nonzero id, positive or negative, posts
                // that settlement; exactly 0 posts the outstanding reserve instead. Only one of
                // the two service calls runs per request.
                if (record.SETTLEMENT_ID != 0)
                {
                    service.PostSettlement(record);
                    return "Settlement Posted";
                }
                else
                {
                    service.PostOSReserve(record);
                    return "OSReserve Posted";
                }


            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Reverses through the service using the posted model and replies with a fixed text once
        /// the call returns.
        /// </summary>
        [Authorize, HttpPost, Route("ReverseSettlement")]
        public HttpResponseMessage ReverseSettlement(ClaimModel record)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                service.ReverseSettlement(record);
                return "Settlement Reversed";
            };

            return RestApi.GetResponse(controllerLogic);
        }


        /// <summary>
        /// Posts the reimbursement through the service with the model as posted, then returns a
        /// fixed text.
        /// </summary>
        [Authorize, HttpPost, Route("PostInvestigatorReimbrusement")]
        public HttpResponseMessage PostInvestigatorReimbrusement(ClaimModel record)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {

                service.PostInvestigatorReimbrusement(record);
                return "Post Investigator Reimbursement";
            };

            return RestApi.GetResponse(controllerLogic);
        }
        /// <summary>
        /// Reverses the reimbursement through the service with the posted model, then returns a
        /// fixed text.
        /// </summary>
        [Authorize, HttpPost, Route("ReverseInvestigatorReimbrusement")]
        public HttpResponseMessage ReverseInvestigatorReimbrusement(ClaimModel record)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {

                service.ReverseInvestigatorReimbrusement(record);
                return "Post Investigator Reimbursement";
            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Saves the posted assessment and returns its id.
        /// </summary>
        [Authorize, HttpPost, Route("SaveAssessment")]
        public HttpResponseMessage SaveAssessment(ClaimModel record)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                // The service result is converted with Convert.ToInt32. A null result becomes 0. A
                // non-integral numeric result is rounded to the nearest integer, with halves going
                // to the even neighbour: 2.5 gives 2 and 3.5 gives 4.
                int assessmentId = Convert.ToInt32(service.SaveAssessment(record));
                return assessmentId;

            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// p1 is the sub-product code, p2 the claim number, p3 the benefit code, p4 the assessment
        /// id and p5 the claim year. GetInvestigatorStatus, CustomQueryCommitteDecision and
        /// CustomQueryInternalAudit use the same p1 to p5 layout.
        /// </summary>
        [Authorize, HttpPost, Route("GetClaimInvestigator")]
        public HttpResponseMessage GetClaimInvestigator(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimIntimationModel = new ClaimModel();
                claimIntimationModel.OrgId = Convert.ToInt32(record.o);
                claimIntimationModel.AppId = Convert.ToInt32(record.a);
                claimIntimationModel.BranchId = Convert.ToInt32(record.b);
                claimIntimationModel.SubProductCode = record.p1;
                claimIntimationModel.ClaimNo = record.p2;
                claimIntimationModel.BENEFIT_CODE = Convert.ToInt32(record.p3);
                claimIntimationModel.ASSESSMENT_ID = Convert.ToInt32(record.p4);
                claimIntimationModel.CLAIM_YEAR = record.p5;
                return service.GetClaimInvestigator(claimIntimationModel);
            };

            return RestApi.GetResponse(controllerLogic);

        }

        /// <summary>
        /// Same layout as GetClaimInvestigator without the assessment id, so the claim year moves
        /// up from p5 to p4.
        /// </summary>
        [Authorize, HttpPost, Route("GetClaimAssessment")]
        public HttpResponseMessage GetClaimAssessment(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimIntimationModel = new ClaimModel();
                claimIntimationModel.OrgId = Convert.ToInt32(record.o);
                claimIntimationModel.AppId = Convert.ToInt32(record.a);
                claimIntimationModel.BranchId = Convert.ToInt32(record.b);
                claimIntimationModel.SubProductCode = record.p1;
                claimIntimationModel.ClaimNo = record.p2;
                claimIntimationModel.BENEFIT_CODE = Convert.ToInt32(record.p3);
                claimIntimationModel.CLAIM_YEAR = record.p4;
                return service.GetClaimAssessment(claimIntimationModel);

            };

            return RestApi.GetResponse(controllerLogic);

        }

        /// <summary>
        /// p4 is the settlement id here, converted to an integer, and no claim year is sent.
        /// </summary>
        [Authorize, HttpPost, Route("GetSettlementPaymentDetail")]
        public HttpResponseMessage GetSettlementPaymentDetail(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimIntimationModel = new ClaimModel();
                claimIntimationModel.OrgId = Convert.ToInt32(record.o);
                claimIntimationModel.AppId = Convert.ToInt32(record.a);
                claimIntimationModel.BranchId = Convert.ToInt32(record.b);
                claimIntimationModel.SubProductCode = record.p1;
                claimIntimationModel.ClaimNo = record.p2;
                claimIntimationModel.BENEFIT_CODE = Convert.ToInt32(record.p3);
                claimIntimationModel.SETTLEMENT_ID = Convert.ToInt32(record.p4);
                return service.GetSettlementPaymentDetail(claimIntimationModel);
            };

            return RestApi.GetResponse(controllerLogic);

        }

        /// <summary>
        /// Uses the widest CommonParamsOrgDTO mapping in this controller. p4 is the assessment id,
        /// p5 the numeric serial code, p6 the investigator code kept as text, and p7 the claim
        /// year.
        /// </summary>
        [Authorize, HttpPost, Route("GetInvestigatorReimbrusement")]
        public HttpResponseMessage GetInvestigatorReimbrusement(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimIntimationModel = new ClaimModel();
                claimIntimationModel.OrgId = Convert.ToInt32(record.o);
                claimIntimationModel.AppId = Convert.ToInt32(record.a);
                claimIntimationModel.BranchId = Convert.ToInt32(record.b);
                claimIntimationModel.SubProductCode = record.p1;
                claimIntimationModel.ClaimNo = record.p2;
                claimIntimationModel.BENEFIT_CODE = Convert.ToInt32(record.p3);
                claimIntimationModel.ASSESSMENT_ID = Convert.ToInt32(record.p4);
                claimIntimationModel.SERIAL_CODE = Convert.ToInt32(record.p5);
                claimIntimationModel.INVESTIGATOR_CODE = record.p6;
                claimIntimationModel.CLAIM_YEAR = record.p7;
                return service.GetInvestigatorReimbrusement(claimIntimationModel);
            };

            return RestApi.GetResponse(controllerLogic);

        }

        /// <summary>
        /// Payments are looked up by the claim intimation number in p1, with only organisation and
        /// branch alongside. Application id and sub-product code are not set.
        /// </summary>
        [Authorize, HttpPost, Route("GetClaimPaymentDetail")]
        public HttpResponseMessage GetClaimPaymentDetail(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimIntimationModel = new ClaimModel();
                claimIntimationModel.OrgId = Convert.ToInt32(record.o);
                claimIntimationModel.BranchId = Convert.ToInt32(record.b);
                claimIntimationModel.ClaimIntimationNo = record.p1;

                return service.GetClaimPaymentDetail(claimIntimationModel);
            };

            return RestApi.GetResponse(controllerLogic);

        }
        /// <summary>
        /// Same first six fields as GetSettlementPaymentDetail, without the settlement id.
        /// </summary>
        [Authorize, HttpPost, Route("GetPostedClaimSettlement")]
        public HttpResponseMessage GetPostedClaimSettlement(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimIntimationModel = new ClaimModel();
                claimIntimationModel.OrgId = Convert.ToInt32(record.o);
                claimIntimationModel.AppId = Convert.ToInt32(record.a);
                claimIntimationModel.BranchId = Convert.ToInt32(record.b);
                claimIntimationModel.SubProductCode = record.p1;
                claimIntimationModel.ClaimNo = record.p2;
                claimIntimationModel.BENEFIT_CODE = Convert.ToInt32(record.p3);
                return service.GetPostedClaimSettlement(claimIntimationModel);
            };

            return RestApi.GetResponse(controllerLogic);

        }

        /// <summary>
        /// Same p1 to p5 layout as GetClaimInvestigator: sub-product, claim number, benefit code,
        /// assessment id and claim year.
        /// </summary>
        [Authorize, HttpPost, Route("GetInvestigatorStatus")]
        public HttpResponseMessage GetInvestigatorStatus(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimIntimationModel = new ClaimModel();
                claimIntimationModel.OrgId = Convert.ToInt32(record.o);
                claimIntimationModel.AppId = Convert.ToInt32(record.a);
                claimIntimationModel.BranchId = Convert.ToInt32(record.b);
                claimIntimationModel.SubProductCode = record.p1;
                claimIntimationModel.ClaimNo = record.p2;
                claimIntimationModel.BENEFIT_CODE = Convert.ToInt32(record.p3);
                claimIntimationModel.ASSESSMENT_ID = Convert.ToInt32(record.p4);
                claimIntimationModel.CLAIM_YEAR = record.p5;
                return service.GetInvestigatorStatus(claimIntimationModel);
            };

            return RestApi.GetResponse(controllerLogic);

        }
          /// <summary>
          /// Needs only the claim number, which this action reads from p1 rather than p2 as the
          /// other investigator actions do.
          /// </summary>
          [Authorize, HttpPost, Route("GetInvestigatorStatuscode")]

        public HttpResponseMessage GetInvestigatorStatuscode(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimIntimationModel = new ClaimModel();
                claimIntimationModel.OrgId = Convert.ToInt32(record.o);
                claimIntimationModel.AppId = Convert.ToInt32(record.a);
                claimIntimationModel.BranchId = Convert.ToInt32(record.b);
                claimIntimationModel.ClaimNo = record.p1;
               
                return service.GetInvestigatorStatuscode(claimIntimationModel);
            };

            return RestApi.GetResponse(controllerLogic);

        }


        /// <summary>
        /// Only the organisation value o is forwarded, unconverted.
        /// </summary>
        [Authorize, HttpPost, Route("GetInvestigatorCode")]

        public HttpResponseMessage GetInvestigatorCode(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                return service.GetInvestigatorCode(record.o);

            };

            return RestApi.GetResponse(controllerLogic);

        }


        /// <summary>
        /// The policy number is in p1 and the sub-product code in p4, unlike most actions. p2 is
        /// the endorsement number converted to an integer, and p3 the issue count kept as text.
        /// </summary>
        [Authorize, HttpPost, Route("GetPolicyDataType")]
        public HttpResponseMessage GetPolicyDataType(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimIntimationModel = new ClaimModel();
                claimIntimationModel.OrgId = Convert.ToInt32(record.o);
                claimIntimationModel.AppId = Convert.ToInt32(record.a);
                claimIntimationModel.BranchId = Convert.ToInt32(record.b);
                claimIntimationModel.PolicyNo = record.p1;
                
                claimIntimationModel.EndorsmentNo =Convert.ToInt32(record.p2);
                claimIntimationModel.IssueCount = record.p3;
                claimIntimationModel.SubProductCode = record.p4;
                return service.GetPolicyDataType(claimIntimationModel);
            };

            return RestApi.GetResponse(controllerLogic);

        }

        /// <summary>
        /// Uses CommonParamsDataModelForPost, whose p1 to p9 describe a policy document: product,
        /// sub-product, takaful type, document type, document number, record type, document year,
        /// issue count and endorsement number. In this action p10 is the benefit code.
        /// </summary>
        [Authorize, HttpPost, Route("GetBenefitCompensationData")]
        public HttpResponseMessage GetBenefitCompensationData(CommonParamsDataModelForPost record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimIntimationModel = new ClaimModel();
                claimIntimationModel.OrgId = Convert.ToInt32(record.o);
                claimIntimationModel.AppId = Convert.ToInt32(record.a);
                claimIntimationModel.BranchId = Convert.ToInt32(record.b);
                claimIntimationModel.ProductCode = record.p1;
                claimIntimationModel.SubProductCode = record.p2;
                claimIntimationModel.TakafulType = record.p3;
                claimIntimationModel.DocumentType = record.p4;
                claimIntimationModel.DocumentNo = record.p5;
                claimIntimationModel.RecordType = record.p6;
                claimIntimationModel.DocumentYear = record.p7;
                claimIntimationModel.IssueCount = record.p8;
                // These two values go through the ToInt32 extension instead of Convert.ToInt32.
                // What happens on empty or malformed input therefore depends on that extension,
                // not on Convert.ToInt32.
                claimIntimationModel.EndorsmentNo = record.p9.ToInt32();
                claimIntimationModel.BENEFIT_CODE = record.p10.ToInt32();
                return service.GetBenefitCompensationData(claimIntimationModel);
            };

            return RestApi.GetResponse(controllerLogic);

        }

        /// <summary>
        /// Same document mapping as GetBenefitCompensationData, except that p10 is the insured id
        /// and both numeric fields use Convert.ToInt32.
        /// </summary>
        [Authorize, HttpPost, Route("GetUnderwritingDecision")]
        public HttpResponseMessage GetUnderwritingDecision(CommonParamsDataModelForPost record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimIntimationModel = new ClaimModel();
                claimIntimationModel.OrgId = Convert.ToInt32(record.o);
                claimIntimationModel.AppId = Convert.ToInt32(record.a);
                claimIntimationModel.BranchId = Convert.ToInt32(record.b);
                claimIntimationModel.ProductCode = record.p1;
                claimIntimationModel.SubProductCode = record.p2;
                claimIntimationModel.TakafulType = record.p3;
                claimIntimationModel.DocumentType = record.p4;
                claimIntimationModel.DocumentNo = record.p5;
                claimIntimationModel.RecordType = record.p6;
                claimIntimationModel.DocumentYear = record.p7;
                claimIntimationModel.IssueCount = record.p8;
                claimIntimationModel.EndorsmentNo = Convert.ToInt32(record.p9);
                claimIntimationModel.InsuredId = Convert.ToInt32(record.p10);
                return service.GetUnderwritingDecision(claimIntimationModel);
            };

            return RestApi.GetResponse(controllerLogic);

        }

        /// <summary>
        /// Field for field the same mapping as GetUnderwritingDecision; only the service call
        /// differs.
        /// </summary>
        [Authorize, HttpPost, Route("GetMedicalRequirements")]
        public HttpResponseMessage GetMedicalRequirements(CommonParamsDataModelForPost record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimIntimationModel = new ClaimModel();
                claimIntimationModel.OrgId = Convert.ToInt32(record.o);
                claimIntimationModel.AppId = Convert.ToInt32(record.a);
                claimIntimationModel.BranchId = Convert.ToInt32(record.b);
                claimIntimationModel.ProductCode = record.p1;
                claimIntimationModel.SubProductCode = record.p2;
                claimIntimationModel.TakafulType = record.p3;
                claimIntimationModel.DocumentType = record.p4;
                claimIntimationModel.DocumentNo = record.p5;
                claimIntimationModel.RecordType = record.p6;
                claimIntimationModel.DocumentYear = record.p7;
                claimIntimationModel.IssueCount = record.p8;
                claimIntimationModel.EndorsmentNo = Convert.ToInt32(record.p9);
                claimIntimationModel.InsuredId = Convert.ToInt32(record.p10);
                return service.GetMedicalRequirements(claimIntimationModel);
            };

            return RestApi.GetResponse(controllerLogic);

        }


        /// <summary>
        /// Same document mapping with no tenth value: neither insured id nor benefit code is set.
        /// </summary>
        [Authorize, HttpPost, Route("GetCondition")]
        public HttpResponseMessage GetCondition(CommonParamsDataModelForPost record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimIntimationModel = new ClaimModel();
                claimIntimationModel.OrgId = Convert.ToInt32(record.o);
                claimIntimationModel.AppId = Convert.ToInt32(record.a);
                claimIntimationModel.BranchId = Convert.ToInt32(record.b);
                claimIntimationModel.ProductCode = record.p1;
                claimIntimationModel.SubProductCode = record.p2;
                claimIntimationModel.TakafulType = record.p3;
                claimIntimationModel.DocumentType = record.p4;
                claimIntimationModel.DocumentNo = record.p5;
                claimIntimationModel.RecordType = record.p6;
                claimIntimationModel.DocumentYear = record.p7;
                claimIntimationModel.IssueCount = record.p8;
                claimIntimationModel.EndorsmentNo = Convert.ToInt32(record.p9);
                return service.GetCondition(claimIntimationModel);
            };

            return RestApi.GetResponse(controllerLogic);

        }
        //CustomQueries
        [Authorize, HttpPost, Route("CustomQueryForBenefit")]
        public HttpResponseMessage CustomQueryForBenefit(CommonParamsOrgDTO model)
        {

            // Fills eight positional values. p5 is the endorsement number converted to an integer,
            // and p7 goes into EventDate exactly as sent, without the decoding and reformatting
            // that GetInsuredId applies. The caller must already supply EventDate in the form the
            // service expects.
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimModel = new ClaimModel();
                claimModel.OrgId = Convert.ToInt32(model.o);
                claimModel.AppId = Convert.ToInt32(model.a);
                claimModel.BranchId = Convert.ToInt32(model.b);
                claimModel.SubProductCode = model.p1;
                claimModel.ClaimNo = model.p2;
                claimModel.InsuredId = Convert.ToInt32(model.p3);
                claimModel.CLAIM_YEAR = model.p4;
                claimModel.EndorsmentNo = Convert.ToInt32(model.p5);
                claimModel.PolicyNo = model.p6;
                claimModel.EventDate = model.p7;
                claimModel.MainProductCode = model.p8;

                return service.CustomQueryForBenefit(claimModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Departs from the usual o/a/b layout. The application id comes from p1 as text and the
        /// branch id from p2; then sub-product, claim number, benefit code, treaty code and claim
        /// year follow in p3 to p7. The a and b fields are not read.
        /// </summary>
        [Authorize, HttpPost, Route("CustomQueryForReTakaful")]
        public HttpResponseMessage CustomQueryForReTakaful(CommonParamsDataModelForPost model)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimModel = new ClaimModel();
                claimModel.OrgId = Convert.ToInt32(model.o);
                claimModel.APPLICATION_ID = model.p1;
                claimModel.BranchId = Convert.ToInt32(model.p2);
                claimModel.SubProductCode = model.p3;
                claimModel.ClaimNo = model.p4;
                claimModel.BENEFIT_CODE = Convert.ToInt32(model.p5);
                claimModel.TREATY_CODE = Convert.ToInt32(model.p6);
                claimModel.CLAIM_YEAR = model.p7;

                return service.CustomQueryForReTakaful(claimModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// p1 is the claim number, p2 the claim year and p3 the sub-product code, a different order
        /// from most actions, so clients must follow this mapping.
        /// </summary>
        [Authorize, HttpPost, Route("CustomQueryRequiredDocuments")]
        public HttpResponseMessage CustomQueryRequiredDocuments(CommonParamsOrgDTO model)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimModel = new ClaimModel();
                claimModel.OrgId = Convert.ToInt32(model.o);
                claimModel.AppId = Convert.ToInt32(model.a);
                claimModel.BranchId = Convert.ToInt32(model.b);
                claimModel.ClaimNo = model.p1;
                claimModel.CLAIM_YEAR = model.p2;
                claimModel.SubProductCode = model.p3;

                return service.CustomQueryRequiredDocuments(claimModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Uses the same p1 to p5 layout as GetClaimInvestigator and sends the full model to the
        /// committee decision query.
        /// </summary>
        [Authorize, HttpPost, Route("CustomQueryCommitteDecision")]
        public HttpResponseMessage CustomQueryCommitteDecision(CommonParamsOrgDTO model)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimModel = new ClaimModel();
                claimModel.OrgId = Convert.ToInt32(model.o);
                claimModel.AppId = Convert.ToInt32(model.a);
                claimModel.BranchId = Convert.ToInt32(model.b);
                claimModel.SubProductCode = model.p1;
                claimModel.ClaimNo = model.p2;
                claimModel.BENEFIT_CODE = Convert.ToInt32(model.p3);
                claimModel.ASSESSMENT_ID = Convert.ToInt32(model.p4);
                claimModel.CLAIM_YEAR = model.p5;
                return service.CustomQueryCommitteDecision(claimModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Same mapping as CustomQueryCommitteDecision; only the service query differs.
        /// </summary>
        [Authorize, HttpPost, Route("CustomQueryInternalAudit")]
        public HttpResponseMessage CustomQueryInternalAudit(CommonParamsOrgDTO model)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimModel = new ClaimModel();
                claimModel.OrgId = Convert.ToInt32(model.o);
                claimModel.AppId = Convert.ToInt32(model.a);
                claimModel.BranchId = Convert.ToInt32(model.b);
                claimModel.SubProductCode = model.p1;
                claimModel.ClaimNo = model.p2;
                claimModel.BENEFIT_CODE = Convert.ToInt32(model.p3);
                claimModel.ASSESSMENT_ID = Convert.ToInt32(model.p4);
                claimModel.CLAIM_YEAR = model.p5;
                return service.CustomQueryInternalAudit(claimModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }



        /// <summary>
        /// Same nine-field document mapping as GetCondition.
        /// </summary>
        [Authorize, HttpPost, Route("GetDocExclusionMapping")]
        public HttpResponseMessage GetDocExclusionMapping(CommonParamsDataModelForPost record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimIntimationModel = new ClaimModel();
                claimIntimationModel.OrgId = Convert.ToInt32(record.o);
                claimIntimationModel.AppId = Convert.ToInt32(record.a);
                claimIntimationModel.BranchId = Convert.ToInt32(record.b);
                claimIntimationModel.ProductCode = record.p1;
                claimIntimationModel.SubProductCode = record.p2;
                claimIntimationModel.TakafulType = record.p3;
                claimIntimationModel.DocumentType = record.p4;
                claimIntimationModel.DocumentNo = record.p5;
                claimIntimationModel.RecordType = record.p6;
                claimIntimationModel.DocumentYear = record.p7;
                claimIntimationModel.IssueCount = record.p8;
                claimIntimationModel.EndorsmentNo = Convert.ToInt32(record.p9);
                return service.GetDocExclusionMapping(claimIntimationModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Same ten-field mapping as GetUnderwritingDecision, with p10 as the insured id.
        /// </summary>
        [Authorize, HttpPost, Route("GetInsuredBenefitsUW")]
        public HttpResponseMessage GetInsuredBenefitsUW(CommonParamsDataModelForPost record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimIntimationModel = new ClaimModel();
                claimIntimationModel.OrgId = Convert.ToInt32(record.o);
                claimIntimationModel.AppId = Convert.ToInt32(record.a);
                claimIntimationModel.BranchId = Convert.ToInt32(record.b);
                claimIntimationModel.ProductCode = record.p1;
                claimIntimationModel.SubProductCode = record.p2;
                claimIntimationModel.TakafulType = record.p3;
                claimIntimationModel.DocumentType = record.p4;
                claimIntimationModel.DocumentNo = record.p5;
                claimIntimationModel.RecordType = record.p6;
                claimIntimationModel.DocumentYear = record.p7;
                claimIntimationModel.IssueCount = record.p8;
                claimIntimationModel.EndorsmentNo = Convert.ToInt32(record.p9);
                claimIntimationModel.InsuredId = Convert.ToInt32(record.p10);
                return service.GetInsuredBenefitsUW(claimIntimationModel);
            };

            return RestApi.GetResponse(controllerLogic);

        }

        /// <summary>
        /// Identical mapping to GetInsuredBenefitsUW; only the service method called differs.
        /// </summary>
        [Authorize, HttpPost, Route("GetInsuredBenefits")]
        public HttpResponseMessage GetInsuredBenefits(CommonParamsDataModelForPost record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimIntimationModel = new ClaimModel();
                claimIntimationModel.OrgId = Convert.ToInt32(record.o);
                claimIntimationModel.AppId = Convert.ToInt32(record.a);
                claimIntimationModel.BranchId = Convert.ToInt32(record.b);
                claimIntimationModel.ProductCode = record.p1;
                claimIntimationModel.SubProductCode = record.p2;
                claimIntimationModel.TakafulType = record.p3;
                claimIntimationModel.DocumentType = record.p4;
                claimIntimationModel.DocumentNo = record.p5;
                claimIntimationModel.RecordType = record.p6;
                claimIntimationModel.DocumentYear = record.p7;
                claimIntimationModel.IssueCount = record.p8;
                claimIntimationModel.EndorsmentNo = Convert.ToInt32(record.p9);
                claimIntimationModel.InsuredId = Convert.ToInt32(record.p10);
                return service.GetInsuredBenefits(claimIntimationModel);
            };

            return RestApi.GetResponse(controllerLogic);

        }

        /// <summary>
        /// a goes to APPLICATION_ID as text, p1 is the sub-product code, p2 the claim number and p3
        /// the claim year.
        /// </summary>
        [Authorize, HttpPost, Route("GetSavedCheckLists")]
        public HttpResponseMessage GetSavedCheckLists(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimIntimationModel = new ClaimModel();
                claimIntimationModel.OrgId = Convert.ToInt32(record.o);
                claimIntimationModel.APPLICATION_ID = record.a;
                claimIntimationModel.BranchId = Convert.ToInt32(record.b);
                claimIntimationModel.SubProductCode = record.p1;
                claimIntimationModel.ClaimNo = record.p2;
                claimIntimationModel.CLAIM_YEAR = record.p3;
                return service.GetSavedCheckLists(claimIntimationModel);
            };

            return RestApi.GetResponse(controllerLogic);

        }


        /// <summary>
        /// The only data lookup here that takes its key from the query string of a GET request: the
        /// organisation value arrives as o in the URL.
        /// </summary>
        [Authorize, HttpGet, Route("GetClaims")]
        public HttpResponseMessage GetClaims(string o)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                return service.GetClaims(o);
            };

            return RestApi.GetResponse(controllerLogic);

        }


        /// <summary>
        /// Forwards eight values in positional order with no conversion or decoding. b is not
        /// forwarded.
        /// </summary>
        [Authorize, HttpPost, Route("GetAssessmentHistory")]
        public HttpResponseMessage GetAssessmentHistory(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {

                return service.GetAssessmentHistory(record.o, record.a, record.p1, record.p2, record.p3, record.p4, record.p5, record.p6);
            };

            return RestApi.GetResponse(controllerLogic);

        }

        /// <summary>
        /// Saves checklist validation from the posted model and returns a fixed text once the call
        /// returns.
        /// </summary>
        [Authorize, HttpPost, Route("SaveCheckListValidation")]
        public HttpResponseMessage SaveCheckListValidation(ClaimModel model)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                service.SaveCheckListValidation(model);
                return "Checklist Saved Successfuly";
            };

            return RestApi.GetResponse(controllerLogic);

        }

        /// <summary>
        /// Every key comes from a route segment. Only Org_Id is bound as an int by routing; the
        /// other segments are strings converted here, so a non-numeric BranchId or SERIAL_CODE
        /// throws FormatException when the delegate runs.
        /// </summary>
        [Authorize, HttpGet, Route("DownloadInvestigator/{Org_Id}/{BranchId}/{ClaimNo}/{SubProductCode}/{SERIAL_CODE}/{FileName}")]
        public HttpResponseMessage DownloadFile(int Org_Id, string BranchId, string ClaimNo, string SubProductCode, string SERIAL_CODE, string FileName)
        {
            // A FileDownload delegate returns a file path, not file content. RestApi.GetFile turns
            // that path into the response. The path comes from the same
            // GetClaimInvestigatorUploadPath call that UploadAttachmentInvestigator uses.
            RestApiHandler.FileDownload controllerLogic = delegate ()
            {
                ClaimModel model = new ClaimModel
                {
                    OrgId = Org_Id,
                    BranchId = Convert.ToInt32(BranchId),
                    ClaimNo = ClaimNo,
                    SubProductCode=SubProductCode,
                    SERIAL_CODE= Convert.ToInt32(SERIAL_CODE)

                };
                return UploadService.GetClaimInvestigatorUploadPath(model, FileName);
            };
            return RestApi.GetFile(controllerLogic);
        }

        /// <summary>
        /// Keys arrive as query-string parameters rather than route segments. p3 is the claim year
        /// and p4 the file name. The model has the same fields that UploadGHAttachments sets before
        /// calling the same path helper, so both requests resolve to matching locations.
        /// </summary>
        [Authorize, HttpGet, Route("DownloadClaimRequestAttachment")]
        public HttpResponseMessage DownloadClaimRequestAttachment(string o,string a,string b,string p1,string p2,string p3,string p4)
        {
            RestApiHandler.FileDownload controllerLogic = delegate ()
            {
                ClaimModel model = new ClaimModel
                {
                    OrgId =Convert.ToInt32(o),
                    BranchId = Convert.ToInt32(b),
                    AppId= Convert.ToInt32(a),
                    SubProductCode=p1,
                    ClaimNo=p2,
                    CLAIM_YEAR=p3,

                };
                return UploadService.GetClaimRegistrationAttachmentUploadPath(model, p4);
            };
            return RestApi.GetFile(controllerLogic);
        }

        /// <summary>
        /// Forwards o, a and p1 unconverted.
        /// </summary>
        [Authorize, HttpPost, Route("GetCheckListValidation")]
        public HttpResponseMessage GetCheckListValidation(CommonParamsOrgDTO model)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                return service.GetCheckListValidation(model.o, model.a, model.p1);
            };

            return RestApi.GetResponse(controllerLogic);
        }
        /// <summary>
        /// Sets the same fields as UploadAssessmentAttachments, so both resolve paths through
        /// GetClaimAssessmentUploadPath with the same values plus the file name.
        /// </summary>
        [Authorize, HttpGet, Route("DownloadAssessment/{Org_Id}/{BranchId}/{ClaimNo}/{SubProductCode}/{BENEFIT_CODE}/{ASSESSMENT_ID}/{FileName}")]
        public HttpResponseMessage DownloadAssessment(int Org_Id, string BranchId, string ClaimNo, string SubProductCode, string BENEFIT_CODE, string ASSESSMENT_ID, string FileName)
        {
            RestApiHandler.FileDownload controllerLogic = delegate ()
            {
                ClaimModel model = new ClaimModel
                {
                    OrgId = Org_Id,
                    BranchId = Convert.ToInt32(BranchId),
                    ClaimNo = ClaimNo,
                    SubProductCode = SubProductCode,
                    BENEFIT_CODE=Convert.ToInt32(BENEFIT_CODE),
                    ASSESSMENT_ID = Convert.ToInt32(ASSESSMENT_ID)

                };
                return UploadService.GetClaimAssessmentUploadPath(model, FileName);
            };
            return RestApi.GetFile(controllerLogic);
        }

        /// <summary>
        /// The record keys come from the URL, while the files themselves are read from the current
        /// request by UploadAttachmentInvestigator. The model built here decides where each file is
        /// stored.
        /// </summary>
        [Authorize, HttpPost, Route("Investigator/{Org_Id}/{BranchId}/{ClaimNo}/{SubProductCode}/{SERIAL_CODE}/UploadAttachments")]
        public HttpResponseMessage UploadInvestiagatorAttachments(int Org_Id, string BranchId, string ClaimNo, string SubProductCode, string SERIAL_CODE)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel model = new ClaimModel()
                {
                    OrgId = Org_Id,
                    BranchId = Convert.ToInt32(BranchId),
                    ClaimNo = ClaimNo,
                    SubProductCode=SubProductCode,
                    SERIAL_CODE = Convert.ToInt32(SERIAL_CODE),
                };
                // Throws CustomException when the request carries no files, inside the delegate
                // and before any reply text is returned.
                UploadAttachmentInvestigator(model);
                return "Uploaded Successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Assessment counterpart of the investigator upload. BENEFIT_CODE and ASSESSMENT_ID from
        /// the URL take the place of SERIAL_CODE when the storage path is built.
        /// </summary>
        [Authorize, HttpPost, Route("Assessment/{Org_Id}/{BranchId}/{ClaimNo}/{SubProductCode}/{BENEFIT_CODE}/{ASSESSMENT_ID}/UploadAttachments")]
        public HttpResponseMessage UploadAssessmentAttachments(int Org_Id, string BranchId, string ClaimNo, string SubProductCode, string BENEFIT_CODE, string ASSESSMENT_ID)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel model = new ClaimModel()
                {
                    OrgId = Org_Id,
                    BranchId = Convert.ToInt32(BranchId),
                    ClaimNo = ClaimNo,
                    SubProductCode=SubProductCode,
                    BENEFIT_CODE= Convert.ToInt32(BENEFIT_CODE),
                    ASSESSMENT_ID = Convert.ToInt32(ASSESSMENT_ID),
                };
                // Throws CustomException when no files were posted. Otherwise each file replaces
                // any earlier one with the same name at that path.
                UploadAttachmentAssessment(model);
                return "Uploaded Successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }

  
        /// <summary>
        /// The posted model must carry the same org, branch, claim, sub-product and serial values
        /// used at upload, plus FILE_NAME, because the attachment path is rebuilt from them.
        /// </summary>
        [ Authorize, HttpPost, Route("DeleteInvestigator")]
        public HttpResponseMessage DeleteIvestigator(ClaimModel record)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                // The record is deleted first. If that call throws, the attachment stays on disk;
                // if the later file deletion throws, the record is already gone.
                service.DeleteInvestigator(record);
                string path = UploadService.GetClaimInvestigatorUploadPath(record, record.FILE_NAME);
                // DeleteAttachment does nothing when no file exists at the path, so a record
                // without an attachment still completes the delete and returns the text.
                DeleteAttachment(path);
                return "Investigator Deleted";
            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Needs BENEFIT_CODE, ASSESSMENT_ID and FILE_NAME on the posted model so the rebuilt path
        /// matches the one used when the assessment file was uploaded.
        /// </summary>
        [Authorize, HttpPost, Route("DeleteAssessment")]
        public HttpResponseMessage DeleteAssessment(ClaimModel record)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                // Same order as DeleteIvestigator: record first, then the file.
                service.DeleteAssessment(record);

                    string path = UploadService.GetClaimAssessmentUploadPath(record,record.FILE_NAME);
                    DeleteAttachment(path);
                    return "Assessments Deleted";
                
            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Removes a file only if it exists. File.Exists returns false for a null, empty or invalid
        /// path, so those inputs are skipped without an exception. File.Delete can still throw if
        /// the file is locked or access is denied.
        /// </summary>
        public void DeleteAttachment(string Path)
        {
            bool exists = System.IO.File.Exists(Path);
            if (exists)
            {
                System.IO.File.Delete(Path);
            }
        }
        /// <summary>
        /// Saves every file in the current request to an investigator path built from the model and
        /// each file's name. It reads HttpContext.Current, so it works only when called during an
        /// ASP.NET request.
        /// </summary>
        public void UploadAttachmentInvestigator(ClaimModel record)
        {
            HttpRequest request = HttpContext.Current.Request;
            // An upload with no files is rejected before anything on disk is touched.
            if (request.Files.Count < 1)
            {
                throw new CustomException(GeneralMessages.no_file_selected);
            }

            // Enumerating the collection yields form field names; the indexer then returns the
            // posted file for each name.
            foreach (string file in request.Files)
            {
                HttpPostedFile hpf = request.Files[file];
                string Path = UploadService.GetClaimInvestigatorUploadPath(record, hpf.FileName);
                //if already exists, they delete the file
                bool exists = System.IO.File.Exists(Path);
                // The existing file is removed before ValidateFile runs. Whatever ValidateFile
                // does with a rejected upload, the earlier file at that path is already gone. If
                // it throws partway through the loop, files handled earlier stay saved.
                if (exists) System.IO.File.Delete(Path);
                ProjectGlobalValues.ValidateFile(hpf);
                //Save file into provided location
                hpf.SaveAs(Path);
            }
        }

        /// <summary>
        /// Same replace-then-validate-then-save loop as UploadAttachmentInvestigator, but paths
        /// come from GetClaimAssessmentUploadPath.
        /// </summary>
        public void UploadAttachmentAssessment(ClaimModel record)
        {
            HttpRequest request = HttpContext.Current.Request;
            if (request.Files.Count < 1)
            {
                throw new CustomException(GeneralMessages.no_file_selected);
            }

            foreach (string file in request.Files)
            {
                HttpPostedFile hpf = request.Files[file];
               
                // The path depends on the assessment keys set on the model and on the file name
                // the client sent.
                string Path = UploadService.GetClaimAssessmentUploadPath(record, hpf.FileName);
                //if already exists, they delete the file
                bool exists = System.IO.File.Exists(Path);
                if (exists) System.IO.File.Delete(Path);

                ProjectGlobalValues.ValidateFile(hpf);
                //Save file into provided location
                hpf.SaveAs(Path);
            }
        }

        /// <summary>
        /// Saves each uploaded file under the claim documents location for ClaimNo, using the
        /// posted file name. The path is built from ClaimNo and the file name alone. This loop does
        /// not delete an existing file first.
        /// </summary>
        [Authorize, HttpPost, Route("{ClaimNo}/{SerialNo}/UploadAttachment")]
        public HttpResponseMessage UploadClientAttachmentOnDoc(string ClaimNo, string SerialNo)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                HttpRequest request = HttpContext.Current.Request;
                // An empty upload is rejected with CustomException before the loop.
                if (request.Files.Count < 1)
                {
                    throw new CustomException(GeneralMessages.no_file_selected);
                }

                foreach (string file in request.Files)
                {
                    HttpPostedFile hpf = request.Files[file];
                    string fname = hpf.FileName;
                    var Path = UploadService.GetClaimDocumentsUploadPath(ClaimNo,  fname);                              

                    // Validation happens before SaveAs for each file. A failure partway through
                    // leaves the files already saved in place.
                    ProjectGlobalValues.ValidateFile(hpf);
                    //Save file into provided location
                    hpf.SaveAs(Path);
                }
                return "Uploaded Successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Resolves the path with the same GetClaimDocumentsUploadPath call as
        /// UploadClientAttachmentOnDoc, so ClaimNo and FileName must match the values used at
        /// upload.
        /// </summary>
        [Authorize, HttpGet, Route("DownloadRequiredAttachment")]
        public HttpResponseMessage DownloadRequiredAttachment(string FileName, string ClaimNo)
        {
            RestApiHandler.FileDownload controllerLogic = delegate ()
            {
                return UploadService.GetClaimDocumentsUploadPath(ClaimNo, FileName);
            };
            return RestApi.GetFile(controllerLogic);
        }

        /// <summary>
        /// Reuses the service's CustomQueryForBenefit with its own layout: application id in p1,
        /// claim number p2, branch p3, sub-product p4, insured id p5 and claim year p6. a and b are
        /// not read. Endorsement, policy number, event date and main product are left unset, unlike
        /// CustomQueryForBenefit.
        /// </summary>
        [Authorize, HttpPost, Route("GetSavedClaimBenefits")]
        public HttpResponseMessage GetSavedClaimBenefits(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {

                ClaimModel claimModel = new ClaimModel();
                claimModel.OrgId = record.o.ToInt32();
                claimModel.AppId = record.p1.ToInt32();
                claimModel.ClaimNo = record.p2;
                claimModel.BranchId = record.p3.ToInt32();
                claimModel.SubProductCode = record.p4;
                claimModel.InsuredId = record.p5.ToInt32();
                claimModel.CLAIM_YEAR = record.p6;


                return service.CustomQueryForBenefit(claimModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// p1 is the sub-product code, p2 the claim number and p3 the claim year. The ids go
        /// through the ToInt32 extension rather than Convert.ToInt32.
        /// </summary>
        [Authorize, HttpPost, Route("GetBenefitsForReopen")]
        public HttpResponseMessage GetBenefitsForReopen(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimModel = new ClaimModel();
                claimModel.OrgId = record.o.ToInt32();
                claimModel.BranchId = record.b.ToInt32();
                claimModel.AppId = record.a.ToInt32();
                claimModel.ClaimNo = record.p2;
                claimModel.SubProductCode = record.p1;
                claimModel.CLAIM_YEAR = record.p3;

                return service.GetBenefitsForReopen(claimModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }
        /// <summary>
        /// p2 is decoded before it is used as the policy number for the employee lookup. p1 is the
        /// sub-product code.
        /// </summary>
        [Authorize, HttpPost, Route("GetGHEmployee")]
        public HttpResponseMessage GetGHEmployee(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimIntimationModel = new ClaimModel();
                claimIntimationModel.OrgId = Convert.ToInt32(record.o);
                claimIntimationModel.AppId = Convert.ToInt32(record.a);
                claimIntimationModel.BranchId = Convert.ToInt32(record.b);
                claimIntimationModel.SubProductCode = record.p1;
                claimIntimationModel.PolicyNo = RestApiHandler.GetDecodedValue(record.p2);

                return service.GetGHEmployee(claimIntimationModel);
            };

            return RestApi.GetResponse(controllerLogic);

        }

        /// <summary>
        /// Sends only organisation, application, claim number and claim year. The service method
        /// called is CustomQueryAttachments.
        /// </summary>
        [Authorize, HttpPost, Route("CustomQueryRequiredAttachment")]
        public HttpResponseMessage CustomQueryRequiredAttachment(CommonParamsOrgDTO model)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel claimModel = new ClaimModel();
                claimModel.OrgId = Convert.ToInt32(model.o);
                claimModel.AppId = Convert.ToInt32(model.a);
                claimModel.ClaimNo = model.p1;
                claimModel.CLAIM_YEAR = model.p2;

                return service.CustomQueryAttachments(claimModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }
        /// <summary>
        /// Takes the same URL keys as the investigator upload route, but files go through
        /// UploadClaimAttachments and GetClaimAttachmentUploadPath, a different path helper.
        /// </summary>
        [Authorize, HttpPost, Route("Investigator/{Org_Id}/{BranchId}/{ClaimNo}/{SubProductCode}/{SERIAL_CODE}/UploadCLaimAttachments")]
        public HttpResponseMessage UploadCLaimAttachments(int Org_Id, string BranchId, string ClaimNo, string SubProductCode, string SERIAL_CODE)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel model = new ClaimModel()
                {
                    OrgId = Org_Id,
                    BranchId = Convert.ToInt32(BranchId),
                    ClaimNo = ClaimNo,
                    SubProductCode = SubProductCode,
                    SERIAL_CODE = Convert.ToInt32(SERIAL_CODE),
                };
                UploadClaimAttachments(model);
                return "Uploaded Successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// The claim year and application id in the URL feed
        /// GetClaimRegistrationAttachmentUploadPath, the same helper DownloadClaimRequestAttachment
        /// uses to find these files.
        /// </summary>
        [Authorize, HttpPost, Route("Attachment/{Org_Id}/{BranchId}/{AppId}/{SubProductCode}/{ClaimNo}/{ClaimYear}/UploadGHAttachments")]
        public HttpResponseMessage UploadGHAttachments(int Org_Id, string BranchId, string AppId, string SubProductCode, string ClaimNo, string ClaimYear)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                ClaimModel model = new ClaimModel()
                {
                    OrgId = Org_Id,
                    BranchId = Convert.ToInt32(BranchId),
                    ClaimNo = ClaimNo,
                    SubProductCode = SubProductCode,
                    CLAIM_YEAR = ClaimYear,
                    AppId = Convert.ToInt32(AppId)
                    
                };
                UploadClaimRegistrationAttachments(model);
                return "Uploaded Successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Same replace-then-validate-then-save loop as the other upload helpers, with paths from
        /// GetClaimRegistrationAttachmentUploadPath. It needs HttpContext.Current and at least one
        /// posted file.
        /// </summary>
        public void UploadClaimRegistrationAttachments(ClaimModel record)
        {
            HttpRequest request = HttpContext.Current.Request;
            if (request.Files.Count < 1)
            {
                throw new CustomException(GeneralMessages.no_file_selected);
            }

            foreach (string file in request.Files)
            {
                HttpPostedFile hpf = request.Files[file];
                string Path = UploadService.GetClaimRegistrationAttachmentUploadPath(record, hpf.FileName);
                //if already exists, they delete the file
                bool exists = System.IO.File.Exists(Path);
                if (exists) System.IO.File.Delete(Path);

                ProjectGlobalValues.ValidateFile(hpf);
                //Save file into provided location
                hpf.SaveAs(Path);
            }
        }
        /// <summary>
        /// Same loop again, with paths from GetClaimAttachmentUploadPath. It is called by
        /// UploadCLaimAttachments.
        /// </summary>
        public void UploadClaimAttachments(ClaimModel record)
        {
            HttpRequest request = HttpContext.Current.Request;
            if (request.Files.Count < 1)
            {
                throw new CustomException(GeneralMessages.no_file_selected);
            }

            foreach (string file in request.Files)
            {
                HttpPostedFile hpf = request.Files[file];
                string Path = UploadService.GetClaimAttachmentUploadPath(record, hpf.FileName);
                //if already exists, they delete the file
                bool exists = System.IO.File.Exists(Path);
                if (exists) System.IO.File.Delete(Path);

                ProjectGlobalValues.ValidateFile(hpf);
                //Save file into provided location
                hpf.SaveAs(Path);
            }
        }


        /// <summary>
        /// Fills a CommonParamsDataModel, where the sub-product code is numeric, so p1 goes through
        /// ToInt32. p2 is the policy number as sent (not decoded, unlike GetInsuredId), and p4 the
        /// policy holder name.
        /// </summary>
        [Authorize, HttpPost, Route("GetMemberAgainstPolicy")]
        public HttpResponseMessage GetMemberAgainstPolicy(CommonParamsDataModelForPost record)
        {

            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                var p = new CommonParamsDataModel();
                p.OrgId = record.o.ToInt32();
                p.AppId = record.a.ToInt32();
                p.BranchId = record.b.ToInt32();
                p.SubProductCode = record.p1.ToInt32();
                p.PolicyNo = record.p2;
                // p3 must be an encoded day/month/four-digit-year date. The cast throws if
                // ToDateTime yields no value. The next line reformats it to the same EventDate
                // form GetInsuredId produces.
                DateTime validFrom = (DateTime)RestApiHandler.GetDecodedValue(record.p3).ToDateTime("dd/MM/yyyy");
                p.EventDate = validFrom.ToString("dd-MMM-yy");
                p.PolicyHolderName=record.p4;
                return service.GetMemberAgainstPolicy(p);
            };

            return RestApi.GetResponse(controllerLogic);

        }


    }



}
