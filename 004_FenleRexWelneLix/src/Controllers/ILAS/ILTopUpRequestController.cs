/*
 * Serves IL top-up request screens over authorized POST endpoints backed by TopUpRequestService.
 * Each handler copies positional CommonParamsOrgDTO fields into an ILTopUpRequestModel as strings,
 * with no numeric conversion, and returns the service result. Organization and branch always come
 * from o and p1, while p2 and p3 change meaning between endpoints. Only GetLookUp decodes its
 * inputs. PostRecord calls the static TopUpRequestService.PostTopUpRequest instead of the instance
 * field and replies with fixed text.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Controllers.ILAS
{
    [RoutePrefix("api/ILTopUpRequest")]
    public class ILTopUpRequestController : ApiController
    {
        RestApiHandler RestApi = new RestApiHandler();
        TopUpRequestService service = new TopUpRequestService();

        [Authorize]
        [Route("GetILTopUpRequestSubmitFlag")]
        [HttpPost]
        public HttpResponseMessage GetILTopUpRequestSubmitFlag(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                ILTopUpRequestModel model = new ILTopUpRequestModel();
                // Unlike ILScreenSetupController, ids are kept as the posted strings, so this
                // handler does no number parsing of its own and cannot fail on a non-numeric
                // value.
                model.ORG_ID = record.o;
                model.BRANCH_ID = record.p1;
                model.TOP_UP_ID = record.p2;

                return service.GetILTopUpRequestSubmitFlag(model);
            };
            return RestApi.GetResponse(ControllerLogic);
        }

        [Authorize]
        [Route("GetILTopUpRequest")]
        [HttpPost]
        public HttpResponseMessage GetILTopUpRequest(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                ILTopUpRequestModel model = new ILTopUpRequestModel();
                model.ORG_ID = record.o;
                model.BRANCH_ID = record.p1;
                // Uses the same three inputs as GetILTopUpRequestSubmitFlag: o, p1 and p2 as
                // organization, branch and top-up id.
                model.TOP_UP_ID = record.p2;

                return service.GetILTopUpRequest(model);
            };
            return RestApi.GetResponse(ControllerLogic);
        }

        [Authorize]
        [Route("GetLookUp")]
        [HttpPost]
        public HttpResponseMessage GetLookUp(CommonParamsOrgDTO PostModel)
        {
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {

                // All five fields are decoded before mapping. p2 becomes the document number and
                // p3 and p4 the date range, and empty values get no default here.
                PostModel.o = RestApiHandler.GetDecodedValue(PostModel.o);
                PostModel.p1 = RestApiHandler.GetDecodedValue(PostModel.p1);
                PostModel.p2 = RestApiHandler.GetDecodedValue(PostModel.p2);
                PostModel.p3 = RestApiHandler.GetDecodedValue(PostModel.p3);
                PostModel.p4 = RestApiHandler.GetDecodedValue(PostModel.p4);

                ILTopUpRequestModel Model = new ILTopUpRequestModel();
                Model.ORG_ID = PostModel.o;
                Model.BRANCH_ID = PostModel.p1;
                Model.TOPUP_DOC_NO = PostModel.p2;
                Model.FromDate = PostModel.p3;
                Model.ToDate = PostModel.p4;

                return service.GetLookUp(Model);
            };
            return RestApi.GetResponse(ControllerLogic);
        }

        [Authorize]
        [Route("GetSavedAttachments")]
        [HttpPost]
        public HttpResponseMessage GetSavedAttachments(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                // p2 is the application id in this handler, which shifts the top-up id to p3,
                // whereas the neighbouring handlers read the top-up id from p2.
                ILTopUpRequestModel Model = new ILTopUpRequestModel() {
                    ORG_ID = record.o,
                    BRANCH_ID = record.p1,
                    APPLICATION_ID = record.p2,
                    TOP_UP_ID = record.p3
                };

                return service.GetSavedAttachments(Model);
            };
            return RestApi.GetResponse(ControllerLogic);
        }

        [Authorize]
        [Route("GetSavedNotes")]
        [HttpPost]
        public HttpResponseMessage GetSavedNotes(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                // Unlike GetSavedAttachments, no APPLICATION_ID is set, so the top-up id stays at
                // p2.
                ILTopUpRequestModel Model = new ILTopUpRequestModel()
                {
                    ORG_ID = record.o,
                    BRANCH_ID = record.p1,
                    TOP_UP_ID = record.p2
                };

                return service.GetSavedNotes(Model);
            };
            return RestApi.GetResponse(ControllerLogic);
        }

        [Authorize]
        [Route("PostRecord")]
        [HttpPost]
        public HttpResponseMessage PostRecord(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                ILTopUpRequestModel Model = new ILTopUpRequestModel()
                {
                    ORG_ID = record.o,
                    BRANCH_ID = record.p1,
                    TOP_UP_ID = record.p2
                };
                // p3 carries the posting date as the raw posted string; it is passed beside the
                // model rather than stored in it.
                string PostingDate = record.p3;
                // This is a static call on the class, so the service field plays no part. The
                // success text is returned only once the call completes without throwing.
                TopUpRequestService.PostTopUpRequest(Model, PostingDate);
                return "Posted Successfully";
            };
            return RestApi.GetResponse(ControllerLogic);
        }
    }
}
