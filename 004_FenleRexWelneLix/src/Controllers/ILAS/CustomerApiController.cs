/*
 * Exposes authorized POST endpoints under api/CustomerApi for customer policies, account
 * statements, PMD documents, requirement downloads, agent creation and details, group life data
 * and illustrations. Each action forwards the bound input model unchanged to one
 * CustomerApiService method inside a ControllerLogic delegate. It returns the response that
 * RestApi.GetResponse builds. Routes prefixed v2 sit beside the original ones: some call a
 * separate V2 service method, while others reach the same method as the original route. Several
 * actions call PelnoLor.SetEnableLogs(false) before the service call.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.DordaTia;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models;

namespace FenleRex.WelneLix.Controllers.ILAS
{
    [RoutePrefix("api/CustomerApi")]
    public class CustomerApiController : ApiController
    {
        /// <summary>
        /// Web API builds a new controller for each request by default, so this service and handler
        /// belong to one request.
        /// </summary>
        CustomerApiService Service = new CustomerApiService();
        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("Fetch")]
        public HttpResponseMessage GetCustomerPolicies(CustomerApiInputDataModel record)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                // The call sits inside the delegate before the service call, so whatever it
                // changes is in place when GetCustomerPolicies runs. The same pattern appears in
                // the v2 fetch, both account statement routes, both agent detail routes and the
                // illustrations route.
                PelnoLor.SetEnableLogs(false);
                return Service.GetCustomerPolicies(record);
            });

            return RestApi.GetResponse(objControllerLogic);
        }

        #region Version2

        [Authorize]
        [HttpPost]
        [Route("v2/Fetch")]
        public HttpResponseMessage GetCustomerPoliciesV2(CustomerApiInputDataModel record)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                PelnoLor.SetEnableLogs(false);
                // The v2 fetch calls GetCustomerPoliciesV2, a separate service method, so the two
                // fetch routes run different service code for the same record.
                return Service.GetCustomerPoliciesV2(record);
            });

            return RestApi.GetResponse(objControllerLogic);
        }
        #endregion

        [Authorize]
        [HttpPost]
        [Route("GetDataForGT")]
        public HttpResponseMessage GetCustomerDataForGT(CustomerApiInputDataModel record)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                // There is no SetEnableLogs call here, unlike Fetch. The same holds for the PMD,
                // download, CreateAgent and group life routes.
                return Service.GetDataForGT(record);
            });

            return RestApi.GetResponse(objControllerLogic);
        }



        [Authorize]
        [HttpPost]
        [Route("AccountStatement")]
        public HttpResponseMessage GetAccountStatement(CustomerApiAccountStatementInputModel record)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                PelnoLor.SetEnableLogs(false);
                return Service.GetAccountStatement(record);
            });

            return RestApi.GetResponse(objControllerLogic);
        }

        #region Version2

        [Authorize]
        [HttpPost]
        [Route("v2/AccountStatement")]
        public HttpResponseMessage GetAccountStatementV2(CustomerApiAccountStatementInputModel record)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                PelnoLor.SetEnableLogs(false);
                // v2/AccountStatement calls the same GetAccountStatement as the original route, so
                // a change to that service method affects both routes.
                return Service.GetAccountStatement(record);
            });

            return RestApi.GetResponse(objControllerLogic);
        }
        #endregion

        [Authorize]
        [HttpPost]
        [Route("PMDDocuments")]
        public HttpResponseMessage GetPMDDocuments(CustomerApiAttachmentInputDataModel record)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                return Service.GetPMDDocuments(record);
            });

            return RestApi.GetResponse(objControllerLogic);
        }

        #region Version2

        [Authorize]
        [HttpPost]
        [Route("v2/PMDDocuments")]
        public HttpResponseMessage GetPMDDocumentsV2(CustomerApiAttachmentInputDataModel record)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                // Unlike v2/AccountStatement, this v2 route has its own service method,
                // GetPMDDocumentsV2.
                return Service.GetPMDDocumentsV2(record);
            });

            return RestApi.GetResponse(objControllerLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("v2/PMDDocuments/Download")]
        public HttpResponseMessage DownloadPMDDocuments(CustomerApiAttachmentInputDataModel record)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                // The download route takes the same CustomerApiAttachmentInputDataModel as both
                // PMD listing routes and the requirement download.
                return Service.DownloadPMDDocuments(record);
            });

            return RestApi.GetResponse(objControllerLogic);
        }
        #endregion


        // Download Documents for Requirement
        [Authorize]
        [HttpPost]
        [Route("v2/Requirement/Download")]
        public HttpResponseMessage DownloadRequirementsDocuments(CustomerApiAttachmentInputDataModel record)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                // Requirement downloads share the attachment input model with the PMD routes but
                // call their own service method. This route exists only under v2.
                return Service.DownloadRequirementsDocuments(record);
            });

            return RestApi.GetResponse(objControllerLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("CreateAgent")]
        public HttpResponseMessage CreateAgent(CustomerApiAgentInputDataModel record)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                // CreateAgent takes a CustomerApiAgentInputDataModel and returns the service
                // result as the response content.
                return Service.CreateAgent(record);
            });

            return RestApi.GetResponse(objControllerLogic);
        }


        #region Version2

        [Authorize]
        [HttpPost]
        [Route("v2/CreateAgent")]
        public HttpResponseMessage CreateAgentV2(CustomerApiAgentInputDataModel record)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                // v2/CreateAgent reaches the same CreateAgent method as the original route, so
                // both routes run the same service code.
                return Service.CreateAgent(record);
            });

            return RestApi.GetResponse(objControllerLogic);
        }
        #endregion


        [Authorize]
        [HttpPost]
        [Route("GetAgentDetails")]
        public HttpResponseMessage GetAgentPolicies(AgentApiDetailsInputDataModel record)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                PelnoLor.SetEnableLogs(false);
                return Service.GetAgentDetails(record);
            });

            return RestApi.GetResponse(objControllerLogic);
        }

        #region Version 2
        [Authorize]
        [HttpPost]
        [Route("v2/GetAgentDetails")]
        public HttpResponseMessage GetAgentPoliciesV2(AgentApiDetailsInputDataModel record)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                PelnoLor.SetEnableLogs(false);
                // Here the v2 route does call a separate method, GetAgentDetailsV2, while still
                // switching logs off first like the original route.
                return Service.GetAgentDetailsV2(record);
            });

            return RestApi.GetResponse(objControllerLogic);
        }
        #endregion

        [Authorize]
        [HttpPost]
        [Route("GetGroupLifeData")]
        public HttpResponseMessage GetGroupLifeData(CustomerApiInputDataModel record)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                // Group life data uses the same CustomerApiInputDataModel as the fetch routes but
                // has no v2 route.
                return Service.GetGroupLifeData(record);
            });

            return RestApi.GetResponse(objControllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCustomerIllustrations")]
        public HttpResponseMessage GetCustomerIllustrations(CustomerApiInputDataModel record)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                PelnoLor.SetEnableLogs(false);
                // Illustrations switch logs off the same way as the fetch routes before calling
                // the service.
                return Service.GetCustomerIllustrations(record);
            });
            return RestApi.GetResponse(objControllerLogic);
        }
    }
}
