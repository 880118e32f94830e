/*
 * Authorized POST endpoints under api/PolicyHoldRelease unpack generic request slots (o, a, b,
 * p1–p4) into a CommonParamsDataModel or a document header and pass it to
 * PolicyHoldReleaseService. Each action wraps its work in a ControllerLogic delegate and returns
 * whatever RestApi.GetResponse builds from running it. Parsing errors and service results
 * therefore both reach the caller through that one handler. The handler and service are fields
 * created with each controller instance.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Controllers.ILAS
{
    [RoutePrefix("api/PolicyHoldRelease")]
    public class PolicyHoldReleaseController : ApiController
    {
        /// <summary>
        /// Shared by every action in this instance; each action only passes it a delegate.
        /// </summary>
        RestApiHandler RestApi = new RestApiHandler();
        PolicyHoldReleaseService Service = new PolicyHoldReleaseService();

        [Authorize]
        [HttpPost]
        [Route("GetLookUp")]
        public HttpResponseMessage GetLookUp(CommonParamsDataModelForPost PostModel)
        {


            // Only this action decodes its slots, and it must do so before converting them; o, p1
            // and p2 are overwritten on PostModel in place.
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                PostModel.o = RestApiHandler.GetDecodedValue(PostModel.o);
                PostModel.p1 = RestApiHandler.GetDecodedValue(PostModel.p1);
                PostModel.p2 = RestApiHandler.GetDecodedValue(PostModel.p2);
                CommonParamsDataModel recordModel = new CommonParamsDataModel();
                // A null value becomes 0, while a non-numeric string throws FormatException inside
                // the delegate rather than before GetResponse runs.
                recordModel.OrgId = Convert.ToInt32(PostModel.o);
                recordModel.FromDate = PostModel.p1;
                recordModel.ToDate = PostModel.p2;

                return Service.GetLookUp(recordModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("CheckFlag")]
        public HttpResponseMessage CheckFlag(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                CommonParamsDataModel recordModel = new CommonParamsDataModel();

                recordModel.OrgId = Convert.ToInt32(record.o);
                // p1 carries the process id here; p2 is passed on as a string without conversion.
                recordModel.PROCESS_ID = Convert.ToInt32(record.p1);
                recordModel.RecordType = record.p2;



                return Service.CheckFlag(recordModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("SubmitToUnderwriter")]
        public HttpResponseMessage SubmitToUnderwriter(PostingDataModel record)
        {
            // Sanitizes the incoming record before the delegate is built, so REF_NO_KEY and REF_NO
            // are read after sanitizing.
            Sanitizer.SanitizeObject(record);
    
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                var docHeader = Services.ILAS.DocHeaderUtilityILAS.GetDocObjFromReferenceKey(record.REF_NO_KEY);
                // Replaces whatever ReferenceProcessId the lookup produced with REF_NO, so the
                // header reflects the number the caller sent.
                docHeader.ReferenceProcessId = Convert.ToInt32(record.REF_NO);

                Service.SubmitToUnderwriter(docHeader);


                // The service call has no result to return, so this fixed message is returned once
                // it finishes without throwing.
                return "Submitted Successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetPolicyRecord")]
        public HttpResponseMessage GetPolicyRecord(CommonParamsDataModelForPost record)
        {


            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {

                CommonParamsDataModel recordModel = new CommonParamsDataModel();

                recordModel.OrgId = Convert.ToInt32(record.o);
                recordModel.PROCESS_ID = Convert.ToInt32(record.p1);


                return Service.GetPolicyRecord(recordModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetHoldReleaseILPolicies")]
        public HttpResponseMessage GetHoldReleaseILPolicies(CommonParamsDataModelForPost record)
        {


            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {

                CommonParamsDataModel recordModel = new CommonParamsDataModel();

                // Four numbers parsed from o, p1 and p3 and two string flags from p2 and p4.
                recordModel.OrgId = Convert.ToInt32(record.o);
                recordModel.BranchId = Convert.ToInt32(record.p1);
                recordModel.POLICY_HOLD_FLAG = record.p2;
                recordModel.AppId = Convert.ToInt32(record.p3);
                recordModel.POST_FLAG = record.p4;
                // Here sanitizing runs on the built model inside the delegate, after parsing,
                // unlike SubmitToUnderwriter and UpdateFlag, which sanitize the raw input.
                Sanitizer.SanitizeObject(recordModel);

                return Service.GetHoldReleaseILPolicies(recordModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("UpdateFlag")]
        public HttpResponseMessage UpdateFlag(CommonParamsDataModel record)
        {
            // The posted model goes to the service as it is, with no slot mapping, after
            // sanitizing.
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {

                return Service.UpdateFlag(record);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedAttachments")]
        public HttpResponseMessage GetSavedAttachments(CommonParamsDataModelForPost record)
        {


            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                CommonParamsDataModel recordModel = new CommonParamsDataModel();
                recordModel.OrgId = Convert.ToInt32(record.o);
                // Branch and app come from the b and a slots here, not from p1 and p3 as in
                // GetHoldReleaseILPolicies.
                recordModel.BranchId = Convert.ToInt32(record.b);
                recordModel.AppId = Convert.ToInt32(record.a);
                recordModel.PROCESS_ID = Convert.ToInt32(record.p3);


                return Service.GetSavedAttachments(recordModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("GetSavedAttachmentsforPMD")]
        public HttpResponseMessage GetSavedAttachmentsforPMD(CommonParamsDataModelForPost record)
        {


            RestApiHandler.ControllerLogic controllerLogic = delegate ()
            {
                CommonParamsDataModel recordModel = new CommonParamsDataModel();
                recordModel.OrgId = Convert.ToInt32(record.o);
                recordModel.BranchId = Convert.ToInt32(record.b);
                recordModel.AppId = Convert.ToInt32(record.a);
                // Unlike GetSavedAttachments, p3 is passed on as a string reference key, not
                // parsed as a process id.
                recordModel.ReferenceKey = record.p3;

                return Service.GetSavedAttachmentsforPMD(recordModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }


    }
}
