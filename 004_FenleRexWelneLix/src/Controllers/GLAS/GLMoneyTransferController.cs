/*
 * Exposes authenticated POST endpoints under api/GLMoneyTransfer for money-transfer records. Each
 * endpoint hands one GLMoneyTransferService call to RestApi.GetResponse inside a ControllerLogic
 * delegate, and GetResponse builds the HttpResponseMessage from the delegate's result. Every
 * action that takes a CommonParamsOrgDTO copies o and p1 into ORG_ID and BRANCH_ID of a new
 * GLMoneyTransferDataModel. The p2 slot means different things per route: MONEY_TRANSFER_ID,
 * MASTER_REF_NO or TRANSFER_FROM_DOC_NO. PostRecord takes the data model directly instead.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.GLAS;
using static FenleRex.DordaTia.Utils.RestApiHandler;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.DTO;

namespace FenleRex.WelneLix.Controllers.GLAS
{
    [RoutePrefix("api/GLMoneyTransfer")]
    public class GLMoneyTransferController : ApiController
    {
        /// <summary>
        /// Every action in this controller instance uses this handler to turn its ControllerLogic
        /// into the HTTP response.
        /// </summary>
        private RestApiHandler RestApi = new RestApiHandler();
        /// <summary>
        /// Created together with the controller, so each controller instance has its own service,
        /// and every action delegates its data work to it.
        /// </summary>
        private GLMoneyTransferService service = new GLMoneyTransferService();

        [Authorize, HttpPost, Route("GetSavedDetail")]
        public HttpResponseMessage GetSavedDetail(CommonParamsOrgDTO model)
        {
            // The query work is wrapped in a ControllerLogic for RestApi.GetResponse, which builds
            // the HttpResponseMessage from it.
            var logic = new ControllerLogic(() =>
            {
                var Model = new GLMoneyTransferDataModel();
                Model.ORG_ID = model.o;
                Model.BRANCH_ID = model.p1;
                // Here p2 is read as the transfer id, while GetLookUp reads the same slot as
                // MASTER_REF_NO.
                Model.MONEY_TRANSFER_ID = model.p2;
                return service.GetSavedDetail(Model);
            });
            return RestApi.GetResponse(logic);
        }

        [Authorize, HttpPost, Route("GetLookUp")]
        public HttpResponseMessage GetLookUp(CommonParamsOrgDTO record)
        {
            var logic = new ControllerLogic(() =>
            {
                var Model = new GLMoneyTransferDataModel();
                Model.ORG_ID = record.o;
                Model.BRANCH_ID = record.p1;
                // In this lookup p2 is a master reference number, not a transfer id.
                Model.MASTER_REF_NO = record.p2;

                return service.GetLookUp(Model);
            });
            return RestApi.GetResponse(logic);
        }

        [Authorize, HttpPost, Route("GetLookUpMoneyTransferto")]
        public HttpResponseMessage GetLookUpMoneyTransferto(CommonParamsOrgDTO record)
        {
            var logic = new ControllerLogic(() =>
            {
                var Model = new GLMoneyTransferDataModel();
                Model.ORG_ID = record.o;
                Model.BRANCH_ID = record.p1;
                Model.MASTER_REF_NO = record.p2;

                // Takes the same inputs as GetLookUp but goes to the service's transfer-to lookup.
                return service.GetLookUpMoneyTransferto(Model);
            });
            return RestApi.GetResponse(logic);
        }

        [Authorize, HttpPost, Route("GetLockFlag")]
        public HttpResponseMessage GetLockFlag(CommonParamsOrgDTO record)
        {
            var logic = new ControllerLogic(() =>
            {
                var Model = new GLMoneyTransferDataModel();
                Model.ORG_ID = record.o;
                Model.BRANCH_ID = record.p1;
                Model.MONEY_TRANSFER_ID = record.p2;
                return service.GetLockFlag(Model);
            });
            return RestApi.GetResponse(logic);
        }

        [Authorize, HttpPost, Route("GetSavedHeader")]
        public HttpResponseMessage GetSavedHeader(CommonParamsOrgDTO record)
        {
            var logic = new ControllerLogic(() =>
            {
                var Model = new GLMoneyTransferDataModel();
                Model.ORG_ID = record.o;
                Model.BRANCH_ID = record.p1;
                Model.MONEY_TRANSFER_ID = record.p2;
                return service.GetSavedHeader(Model);
            });
            return RestApi.GetResponse(logic);
        }

        [Authorize, HttpPost, Route("PostRecord")]
        public HttpResponseMessage PostRecord(GLMoneyTransferDataModel model)
        {
            var logic = new ControllerLogic(() =>
            {
                // The confirmation text is produced only after service.PostRecord returns. If that
                // call throws, this string is never returned.
                service.PostRecord(model);
                return "Posted Sucessfully";
            });
            return RestApi.GetResponse(logic);
        }

        [Authorize, HttpPost, Route("GetSavedDetailAgainstDocument")]
        public HttpResponseMessage GetSavedDetailAgainstDocument(CommonParamsOrgDTO record)
        {
            var logic = new ControllerLogic(() =>
            {
                var Model = new GLMoneyTransferDataModel();
                Model.ORG_ID = record.o;
                Model.BRANCH_ID = record.p1;
                // Here p2 selects rows by the source document number instead of by transfer id.
                Model.TRANSFER_FROM_DOC_NO = record.p2;
                return service.GetSavedDetailAgainstDocument(Model);
            });
            return RestApi.GetResponse(logic);
        }

        [Authorize, HttpPost, Route("GetLookUpPaymentReciepts")]
        public HttpResponseMessage GetLookUpPaymentReciepts(CommonParamsOrgDTO PostModel)
        {
            var logic = new ControllerLogic(() =>
            {
                // Unlike the other actions, o and p1 are replaced in place with GetDecodedValue
                // output before they are mapped. This action does not read p2.
                PostModel.o = GetDecodedValue(PostModel.o);
                PostModel.p1 = GetDecodedValue(PostModel.p1);

                GLMoneyTransferDataModel Model = new GLMoneyTransferDataModel();
                Model.ORG_ID = PostModel.o;
                Model.BRANCH_ID = PostModel.p1;
                return service.GetLookUpPaymentReciept(Model);
            });
            return RestApi.GetResponse(logic);
        }
    }
}
