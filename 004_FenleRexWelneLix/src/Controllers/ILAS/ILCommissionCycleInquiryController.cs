/*
 * Provides two authorized POST endpoints for commission-cycle inquiry. The lookup passes the
 * posted BaseDTO as received to ILCommissionCycleInquiryService, while the cycle query is built
 * from the generic slot model. Both run their service call inside a delegate given to the shared
 * RestApi handler.
 */
using System;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Controllers.ILAS
{
    [RoutePrefix("api/ILCommissionCycleInquiry")]
    public class ILCommissionCycleInquiryController : ApiController
    {
        RestApiHandler RestApi = new RestApiHandler();

        private readonly ILCommissionCycleInquiryService ilCommissionCycleInquiryService = new ILCommissionCycleInquiryService();

        [Authorize]
        [HttpPost]
        [Route("GetLookUp")]
        public HttpResponseMessage GetLookUp(BaseDTO model)
        {

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return ilCommissionCycleInquiryService.GetLookUp(model);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCommissionCycle")]
        public HttpResponseMessage GetCommissionCycle(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Slots map as o to OrgId, p1 to RefNo, p2 to IssueCount and p3 to AppId. Only o
                // uses Convert.ToInt32; p2 and p3 use the ToInt32 extension method.
                CommonParamsDataModel Params = new CommonParamsDataModel
                {
                    OrgId = Convert.ToInt32(record.o),
                    RefNo = record.p1,
                    IssueCount = record.p2.ToInt32(),
                    AppId = record.p3.ToInt32()
                };

                return ilCommissionCycleInquiryService.GetCommissionCycle(Params);
            };
            return RestApi.GetResponse(controllerLogic);
        }
    }
}
