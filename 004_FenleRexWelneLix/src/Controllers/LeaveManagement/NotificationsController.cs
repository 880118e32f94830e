/*
 * Serves the api/Notifications endpoints: a grid listing, detail and supervisor lookups, and
 * actions that save, approve or reject a request. The lookups copy positional fields of
 * CommonParamsDataModelForPost (o, p1, p2 and so on) into a NotificationModel before calling
 * NotificationService. The write actions post a full NotificationModel straight through. Every
 * action runs its work in a RestApiHandler delegate, and the write actions answer with fixed text
 * on success.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.LeaveManagement;
using FenleRex.WelneLix.Services.LeaveManagement;

namespace FenleRex.WelneLix.Controllers.LeaveManagement
{
    [RoutePrefix("api/Notifications")]
    public class NotificationsController : ApiController
    {
        NotificationService Service = new NotificationService();
        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("GetGridData")]
        public HttpResponseMessage GetGridData(CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic logic = delegate ()
            {
                return Service.GetGridData(model);
            };
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetNotificationDetails")]
        public HttpResponseMessage GetNotificationDetails(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic logic = delegate ()
            {
                // Position decides meaning: o is the organisation, p1 the notification id, p2 the
                // notification type, p3 the application id and p4 the application type. A client
                // that reorders them sends the wrong ids and gets no error here.
                NotificationModel param = new NotificationModel();

                param.ORG_ID = record.o;
                param.NOTIFICATION_ID = record.p1;
                param.NOTF_TYPEID = record.p2;
                param.APPLC_ID = record.p3;
                param.APP_TYPE = record.p4;

                var result = Service.GetNotificationDetails(param);
                return result;
            };
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSupervisorDetail")]
        public HttpResponseMessage GetSupervisorDetail(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic logic = delegate ()
            {
                // The order differs from GetNotificationDetails. Here p1 carries the application
                // id and p2 the application type, and no notification id is set.
                NotificationModel param = new NotificationModel();
                param.ORG_ID = record.o;
                param.APPLC_ID = record.p1;
                param.APP_TYPE = record.p2;

                var result = Service.GetSupervisorDetail(param);
                return result;
            };
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("SubmitCustomData")]
        public HttpResponseMessage SubmitCustomData(NotificationModel record)
        {
            RestApiHandler.ControllerLogic logic = delegate ()
            {
                // "Success" is returned only when SaveCustomData returns without throwing.
                Service.SaveCustomData(record);
                return "Success";
            };
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("ApproveLoanRequest")]
        public HttpResponseMessage ApproveLoanRequest(NotificationModel record)
        {
            RestApiHandler.ControllerLogic logic = delegate ()
            {
                // Loan approval has its own service call but answers with the same "Success" text
                // as the other saves.
                Service.ApproveLoanRequest(record);
                return "Success";
            };
            return RestApi.GetResponse(logic);
        }

        [HttpPost]
        [Route("SubmitInfoNotificationData")]
        public HttpResponseMessage SubmitInfoNotificationData(NotificationModel record)
        {
            RestApiHandler.ControllerLogic logic = delegate ()
            {
                // The record goes to SaveReadOnlyData as posted, and the reply is the same fixed
                // success text.
                Service.SaveReadOnlyData(record);
                return "Success";
            };
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("RejectRequest")]
        public HttpResponseMessage RejectRequest(NotificationModel record)
        {
            RestApiHandler.ControllerLogic logic = delegate ()
            {
                // The reply is the fixed rejection text whenever RejectRequestData returns without
                // throwing.
                var result = Service.RejectRequestData(record);
                return "Request rejected.";
            };
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("RejectLoanRequest")]
        public HttpResponseMessage RejectLoanRequest(NotificationModel record)
        {
            RestApiHandler.ControllerLogic logic = delegate ()
            {
                // Loan rejections go to their own service method but return the same text as
                // RejectRequest.
                var result = Service.RejectLoanRequest(record);
                return "Request rejected.";
            };
            return RestApi.GetResponse(logic);
        }
    }
}
