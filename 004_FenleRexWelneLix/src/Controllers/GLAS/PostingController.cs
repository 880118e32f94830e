/*
 * Runs the underwriting document lifecycle over authorized POST calls: posting single or bulk
 * documents, changing the sub product and AML risk profile, copying, revising quotes, converting
 * quotations to policies, and the older lock and approve actions. Every action builds a
 * ControllerLogic delegate for RestApiHandler.GetResponse and delegates the work to the shared
 * PostingService field. Actions that act on one document first call DocHeaderUtility.FillKeys on
 * the record and set MODULE_CODE to PostingService.MODULE_UNDERWRITING before the service call.
 * Copy-style actions report the RefNo of the header the service returns.
 */
using System.Dynamic;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Controllers.GLAS
{
    public class PostingController : ApiController
    {

        PostingService Service = new PostingService();
        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("api/DocumentEntry/PostDocument")]
        public HttpResponseMessage PostDocument(PostingDataModel record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // The order matters: keys are filled and the module is set before Post. The reply
                // reads REF_NO from the record only after Post has returned.
                DocHeaderUtility.FillKeys(record);
                record.MODULE_CODE = PostingService.MODULE_UNDERWRITING;
                Service.Post(record);
                return "Document " + record.REF_NO + " Posted Successfully";
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/DocumentEntry/PostBulk")]
        public HttpResponseMessage PostBulk(PostingDataModel record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // Only ORG_ID and APPLICATION_ID are used from the body. A returned count of 3
                // yields "3 Document(s) Posted Successfully".
                var RecCount = Service.PostBulk(record.ORG_ID, record.APPLICATION_ID);
                return RecCount.ToString() + " Document(s) Posted Successfully";
            });
            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/DocumentEntry/ChangeSubProduct")]
        public HttpResponseMessage ChangeSubProduct(PostingDataModel record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // The new sub-product code is captured as a string before FillKeys runs and is
                // passed to the service separately from the record.
                string ssp = record.SUB_PRODUCT_CODE.ToString();
                DocHeaderUtility.FillKeys(record);
                record.MODULE_CODE = PostingService.MODULE_UNDERWRITING;
                Service.UpdateSubProduct(record, ssp);
                return "Sub Product Updated Successfully";
            });
            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/DocumentEntry/SetAMLRiskProfileMunual")]
        public HttpResponseMessage SetAMLRiskProfileMunual(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // p14 holds the risk profile value. A separate DocumentEntryService builds the
                // document header from the same common parameters, and PostingService applies the
                // profile to it.
                string so = record.p14.ToString();
                var Service1 = new DocumentEntryService();
                DocumentHeaderModel DocObj = Service1.GetDocObjFromCommonParams(record);
                Service.UpdateAMLRiskProfile(DocObj, so);
                return "AML Risk Profile Updated Successfully";
            });
            return RestApi.GetResponse(controllerLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("api/DocumentEntry/CopyDocument")]
        public HttpResponseMessage CopyDocument(PostingDataModel record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // The reply shows the reference number of the newly created copy, not the one that
                // was sent in.
                DocumentHeaderModel dm = Service.CopyDocument(record);
                return "New Ref. No. " + dm.RefNo + " Created Successfully";
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/DocumentEntry/ReviseQuote")]
        public HttpResponseMessage ReviseQuote(PostingDataModel record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // As with copying, the message carries the RefNo of the new revision returned by
                // the service.
                DocumentHeaderModel dm = Service.ReviseQuote(record);
                return "New Ref. No. " + dm.RefNo + " Created Successfully";
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/DocumentEntry/ConvertToPolicy")]
        public HttpResponseMessage ConvertToPolicy(PostingDataModel record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {

                // The two arrays are parallel and paired by index: NET_RATE with Q_NET_RATE, and
                // GROSS_RATE with Q_GROSS_RATE. Their lengths and order must stay aligned.
                record.WithSwappingCols = new string[] { "NET_RATE", "GROSS_RATE" };
                record.SwappingCols = new string[] { "Q_NET_RATE", "Q_GROSS_RATE" };
                Service.ConvertToPolicy(record);
                return "Quotation Converted to Policy Successfully";
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/DocumentEntry/CopyProposal")]
        public HttpResponseMessage CopyProposal(PostingDataModel record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                DocumentHeaderModel dm = Service.CopyProposal(record, "");
                return "New Ref. No. " + dm.RefNo + " Created Successfully";
            });
            return RestApi.GetResponse(controllerLogic);
        }




        #region DEPRECATED APIs

        /// <summary>
        /// Prepares the record the same way as PostDocument and then locks the document instead of
        /// posting it.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("api/DocumentEntry/LockDocument")]
        public HttpResponseMessage LockDocument(PostingDataModel record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                DocHeaderUtility.FillKeys(record);
                record.MODULE_CODE = PostingService.MODULE_UNDERWRITING;
                Service.LockDocument(record);
                return "Document " + record.REF_NO + " Locked Successfully";
            });
            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/DocumentEntry/ApproveDocument")]
        public HttpResponseMessage ApproveDocument(PostingDataModel record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                string message = "";
                DocHeaderUtility.FillKeys(record);
                record.MODULE_CODE = PostingService.MODULE_UNDERWRITING;
                Service.ApproveDocument(record);
                // APPROVAL_STATUS is read after ApproveDocument returns. "A" gives "Approved", and
                // any other value, including null, gives "Rejected".
                message = record.APPROVAL_STATUS == "A" ? "Approved" : "Rejected";
                return "Document " + record.REF_NO + " " + message;
            });
            return RestApi.GetResponse(controllerLogic);
        }
        #endregion
    }
}
