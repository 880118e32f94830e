/*
 * Exposes hold and release of commission cycle documents, plus a lookup, as authorized Web API
 * endpoints under api/CommissionCycleProcessHold, both served by one
 * CommissionCycleProcessHoldService. Each action wraps its work in a ControllerLogic lambda, which
 * RestApiHandler.GetResponse turns into the HTTP response.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using static FenleRex.DordaTia.Utils.RestApiHandler;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.Operations;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Controllers.GLAS
{
    [RoutePrefix("api/CommissionCycleProcessHold")]
    public class CommissionCycleProcessHoldController : ApiController
    {
        CommissionCycleProcessHoldService Service = new CommissionCycleProcessHoldService();
        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("Update")]
        public HttpResponseMessage Update(CommisionCycleProcessHeader model)
        {
            ControllerLogic logic = new ControllerLogic(() =>
            {
                Service.UpdateHoldRelease(model);
                // The message depends on HOLD_STATUS as read after UpdateHoldRelease returns. Only
                // the exact, case-sensitive "Y" reports a hold; "y", null or any other value
                // reports a release.
                if (model.HOLD_STATUS == "Y")
                {
                    return "Document Hold Sucessfully";
                }
                else
                {
                    return "Document Release Sucessfully";
                }
            });
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetLookUp")]
        public HttpResponseMessage GetLookUp(CommonParamsOrgDTO record)
        {
            ControllerLogic logic = new ControllerLogic(() =>
            {
                // Only the organization and branch are set. A null value becomes 0, and text that
                // is not a number throws before GetLookUp is called.
                var CommisionCycleProcessHeader = new CommisionCycleProcessHeader();
                CommisionCycleProcessHeader.ORG_ID = Convert.ToInt32(record.o);
                CommisionCycleProcessHeader.BRANCH_ID = Convert.ToInt32(record.p1);

                return Service.GetLookUp(CommisionCycleProcessHeader);
            });
            return RestApi.GetResponse(logic);
        }
    }
}
