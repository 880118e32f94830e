/*
 * Exposes the commission cycle process as authorized Web API endpoints under
 * api/CommissionCycleProcess, and every action delegates to one CommissionCycleProcessService held
 * by the controller. Read actions copy the request fields o, p1 and p2 into ORG_ID, BRANCH_ID and
 * BATCH_NO on a new CommisionCycleProcessHeader and return whatever the service yields. Write
 * actions pass the posted header through unchanged and return a fixed confirmation text. Each
 * action puts its work in a ControllerLogic lambda and hands it to RestApiHandler.GetResponse,
 * which builds the HttpResponseMessage. Any conversion or service exception is therefore thrown
 * inside that lambda, not in the action body.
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
    [RoutePrefix("api/CommissionCycleProcess")]
    public class CommissionCycleProcessController : ApiController
    {
        /// <summary>
        /// Each controller instance creates its own service, and every action below uses it.
        /// </summary>
        CommissionCycleProcessService service = new CommissionCycleProcessService();
        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("GetSavedDetail")]
        public HttpResponseMessage GetSavedDetail(CommonParamsOrgDTO record)
        {
            // This action only builds the lambda and gives it to GetResponse. Convert.ToInt32
            // turns a null o, p1 or p2 into 0 but throws for text that is not a number or is out
            // of range. For example, p2 = "12a" raises FormatException before GetSavedDetail is
            // called.
            ControllerLogic logic = new ControllerLogic(() =>
            {
                var CommisionCycleProcessHeader = new CommisionCycleProcessHeader();
                CommisionCycleProcessHeader.ORG_ID = Convert.ToInt32(record.o);
                CommisionCycleProcessHeader.BRANCH_ID = Convert.ToInt32(record.p1);
                CommisionCycleProcessHeader.BATCH_NO = Convert.ToInt32(record.p2);

                return service.GetSavedDetail(CommisionCycleProcessHeader);
            });
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedHeaderData")]
        public HttpResponseMessage GetSavedHeaderData(CommonParamsOrgDTO record)
        {
            // The key mapping is the same as in GetSavedDetail, so an empty p2 also throws here;
            // only the service call differs.
            ControllerLogic logic = new ControllerLogic(() =>
            {
                var CommisionCycleProcessHeader = new CommisionCycleProcessHeader();
                CommisionCycleProcessHeader.ORG_ID = Convert.ToInt32(record.o);
                CommisionCycleProcessHeader.BRANCH_ID = Convert.ToInt32(record.p1);
                CommisionCycleProcessHeader.BATCH_NO = Convert.ToInt32(record.p2);

                return service.GetSavedHeaderData(CommisionCycleProcessHeader);
            });
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetLookUpForEntry")]
        public HttpResponseMessage GetLookUpForEntry(CommonParamsOrgDTO record)
        {
            ControllerLogic logic = new ControllerLogic(() =>
            {
                var CommisionCycleProcessHeader = new CommisionCycleProcessHeader();
                CommisionCycleProcessHeader.ORG_ID = Convert.ToInt32(record.o);
                CommisionCycleProcessHeader.BRANCH_ID = Convert.ToInt32(record.p1);
                // The batch number is optional for this lookup. A null or empty p2 skips the
                // conversion, which would throw FormatException on "", and BATCH_NO keeps the
                // header's default value.
                if (!string.IsNullOrEmpty(record.p2))
                    CommisionCycleProcessHeader.BATCH_NO = Convert.ToInt32(record.p2);

                return service.GetLookUpForEntry(CommisionCycleProcessHeader);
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
                // Only the organization and branch are set; this lookup reads no batch number from
                // the request.
                var CommisionCycleProcessHeader = new CommisionCycleProcessHeader();
                CommisionCycleProcessHeader.ORG_ID = Convert.ToInt32(record.o);
                CommisionCycleProcessHeader.BRANCH_ID = Convert.ToInt32(record.p1);

                return service.GetLookUp(CommisionCycleProcessHeader);
            });
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("UpdateDetail")]
        public HttpResponseMessage UpdateDetail(CommisionCycleProcessHeader model)
        {
            // Every write action from here on works the same way: the bound model goes to the
            // service as posted, and the literal message is returned only if the service call
            // returns without throwing.
            ControllerLogic logic = new ControllerLogic(() =>
            {
                service.UpdateDetail(model);
                return "Received Amount Updated";
            });
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("PostRecord")]
        public HttpResponseMessage PostRecord(CommisionCycleProcessHeader model)
        {
            ControllerLogic logic = new ControllerLogic(() =>
            {
                service.PostRecord(model);
                return "Posted Sucessfully";
            });
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("CheckHoldFlagOnLock")]
        public HttpResponseMessage CheckHoldFlagOnLock(CommisionCycleProcessHeader model)
        {
            ControllerLogic logic = new ControllerLogic(() =>
            {
                // The action does not inspect any service result, so the lock message is reported
                // whenever CheckHoldFlagOnLock does not throw.
                service.CheckHoldFlagOnLock(model);
                return "Record Lock Successfully!";
            });
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("DeleteDetail")]
        public HttpResponseMessage DeleteDetail(CommisionCycleProcessHeader model)
        {
            ControllerLogic logic = new ControllerLogic(() =>
            {
                service.DeleteDetail(model);
                return "Record Deleted";
            });
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("DeleteCommissionCycleHeaderAndDetail")]
        public HttpResponseMessage DeleteCommissionCycleHeaderAndDetail(CommisionCycleProcessHeader model)
        {
            ControllerLogic logic = new ControllerLogic(() =>
            {
                // This returns the same text as DeleteDetail, so a client cannot tell from the
                // message which delete ran.
                service.DeleteCommissionCycleHeaderAndDetail(model);
                return "Record Deleted";
            });
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("SaveDetail")]
        public HttpResponseMessage SaveDetail(CommisionCycleProcessHeader model)
        {
            ControllerLogic logic = new ControllerLogic(() =>
            {
                service.SaveDetail(model);
                return "Add To Receipt Sucessfully";
            });
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("UnlockRecord")]
        public HttpResponseMessage UnlockRecord(CommisionCycleProcessHeader model)
        {
            ControllerLogic logic = new ControllerLogic(() =>
            {
                service.UnlockRecord(model);
                return "Commision UnLocked Sucessfully";
            });
            return RestApi.GetResponse(logic);
        }

        /// <summary>
        /// Unlike the other reads, this is an HTTP GET, so o, p1 and p2 are bound from the query
        /// string rather than from a posted CommonParamsOrgDTO. The conversion rules are the same
        /// as in GetSavedDetail, and all three values are required to be numeric or null.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("GetDataFromProvisionalDetail")]
        public HttpResponseMessage GetDataFromProvisionalDetail(string o, string p1, string p2)
        {
            ControllerLogic logic = new ControllerLogic(() =>
            {
                var CommisionCycleProcessHeader = new CommisionCycleProcessHeader();
                CommisionCycleProcessHeader.ORG_ID = Convert.ToInt32(o);
                CommisionCycleProcessHeader.BRANCH_ID = Convert.ToInt32(p1);
                CommisionCycleProcessHeader.BATCH_NO = Convert.ToInt32(p2);
                return service.GetDataFromProvisionalDetail(CommisionCycleProcessHeader);
            });
            return RestApi.GetResponse(logic);
        }
    }
}
