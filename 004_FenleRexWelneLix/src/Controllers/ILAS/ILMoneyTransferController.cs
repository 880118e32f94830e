/*
 * Exposes the money-transfer endpoints under api/ILMoneyTransfer. Each requires [Authorize] and
 * runs through RestApi.GetResponse with a ControllerLogic lambda. Read actions copy the posted
 * positional fields straight onto an ILMoneyTransferModel without integer conversion, so values
 * reach ILMoneyTransferService in whatever form they were posted. PostRecord hands the full model
 * to the service and replies with a fixed text. Only GetLookUp decodes its inputs first.
 */
using FenleRex.DordaTia.Utils;
using static FenleRex.DordaTia.Utils.RestApiHandler;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using System.Net.Http;
using System.Web.Http;


namespace FenleRex.WelneLix.Controllers.ILAS
{
    [RoutePrefix("api/ILMoneyTransfer")]
    public class ILMoneyTransferController : ApiController
    {
        /// <summary>
        /// Web API creates a controller per request by default, so this handler and this service
        /// are new for each call.
        /// </summary>
        RestApiHandler RestApi = new RestApiHandler();
        ILMoneyTransferService service = new ILMoneyTransferService();

        [Authorize]
        [HttpPost]
        [Route("GetSavedDetail")]
        public HttpResponseMessage GetSavedDetail(CommonParamsOrgDTO model)
        {
            ControllerLogic operation = () => {
                ILMoneyTransferModel record = new ILMoneyTransferModel();
                // Values are assigned directly rather than through Convert.ToInt32, so no
                // FormatException can arise here; no format check happens in this controller.
                record.ORG_ID = model.o;
                record.BRANCH_ID = model.p1;
                record.MONEY_TRANSFER_ID = model.p2;
                return service.GetSavedDetail(record);
            };
            return RestApi.GetResponse(operation);
        }

        [Authorize]
        [HttpPost]
        [Route("GetLookUp")]
        public HttpResponseMessage GetLookUp(CommonParamsOrgDTO PostModel)
        {
            ControllerLogic operation = () => {
                // o and p1 are run through RestApiHandler.GetDecodedValue and written back onto
                // the posted object before being copied. Every other action in this controller
                // uses the raw posted values.
                PostModel.o = RestApiHandler.GetDecodedValue(PostModel.o);
                PostModel.p1 = RestApiHandler.GetDecodedValue(PostModel.p1);
                ILMoneyTransferModel model = new ILMoneyTransferModel();
                model.ORG_ID = PostModel.o;
                model.BRANCH_ID = PostModel.p1;
                return service.GetLookUp(model);
            };

            return RestApi.GetResponse(operation);
        }

        [Authorize]
        [HttpPost]
        [Route("GetLockFlag")]
        public HttpResponseMessage GetLockFlag(CommonParamsOrgDTO record)
        {
            ControllerLogic operation = () => {

                ILMoneyTransferModel model = new ILMoneyTransferModel();
                model.ORG_ID = record.o;
                model.BRANCH_ID = record.p1;
                model.MONEY_TRANSFER_ID = record.p2;
                return service.GetLockFlag(model);
            };

            return RestApi.GetResponse(operation);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedHeader")]
        public HttpResponseMessage GetSavedHeader(CommonParamsOrgDTO record)
        {
            ControllerLogic operation = () => {
                ILMoneyTransferModel model = new ILMoneyTransferModel();
                model.ORG_ID = record.o;
                model.BRANCH_ID = record.p1;
                model.MONEY_TRANSFER_ID = record.p2;
                return service.GetSavedHeader(model);
            };

            return RestApi.GetResponse(operation);
        }

        [Authorize]
        [HttpPost]
        [Route("PostRecord")]
        public HttpResponseMessage PostRecord(ILMoneyTransferModel model)
        {
            ControllerLogic operation = () => {
                // The success text is returned only when PostRecord completes without throwing;
                // the service returns nothing that is checked.
                service.PostRecord(model);
                return "Posted Sucessfully";
            };

            return RestApi.GetResponse(operation);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedDetailAgainstDocument")]
        public HttpResponseMessage GetSavedDetailAgainstDocument(CommonParamsOrgDTO record)
        {
            ControllerLogic operation = () => {
                ILMoneyTransferModel model = new ILMoneyTransferModel();
                model.ORG_ID = record.o;
                model.BRANCH_ID = record.p1;
                // Here p2 fills TRANSFER_FROM_DOC_NO instead of MONEY_TRANSFER_ID, so the same DTO
                // field feeds a different model property in this action.
                model.TRANSFER_FROM_DOC_NO = record.p2;

                return service.GetSavedDetailAgainstDocument(model);
            };
            return RestApi.GetResponse(operation);
        }
        [Authorize]
        [HttpPost]
        [Route("GetSavedAttachments")]
        public HttpResponseMessage GetSavedAttachments(CommonParamsOrgDTO record)
        {
            ControllerLogic operation = () => {
                // This action needs four keys, so p2 carries APPLICATION_ID and MONEY_TRANSFER_ID
                // moves to p3. A caller reusing the p2 layout of GetSavedDetail would send the
                // wrong value.
                ILMoneyTransferModel model = new ILMoneyTransferModel()
                {
                    ORG_ID = record.o,
                    BRANCH_ID = record.p1,
                    APPLICATION_ID = record.p2,
                    MONEY_TRANSFER_ID = record.p3
                };
                return service.GetSavedAttachments(model);
            };
            return RestApi.GetResponse(operation);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedNotes")]
        public HttpResponseMessage GetSavedNotes(CommonParamsOrgDTO record)
        {
            ControllerLogic operation = () => {
                // Uses the same o, p1 and p2 layout as GetSavedDetail, built with an object
                // initializer.
                ILMoneyTransferModel model = new ILMoneyTransferModel()
                {
                    ORG_ID = record.o,
                    BRANCH_ID = record.p1,
                    MONEY_TRANSFER_ID = record.p2,
                };
                return service.GetSavedNotes(model);
            };
            return RestApi.GetResponse(operation);
        }
    }
}
