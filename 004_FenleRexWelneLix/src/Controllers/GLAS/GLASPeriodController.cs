/*
 * Serves the fiscal-year period setup over authorized POST calls: generating, deleting, listing
 * and reading period details. Each action wraps its work in a RestApiHandler.ControllerLogic
 * delegate and passes it to RestApi.GetResponse, which turns the delegate's return value into the
 * HttpResponseMessage. The delegate does any mapping of the request body into a data model and
 * then makes a single call on the shared GLService field. The write actions return a fixed
 * confirmation text, while the read actions return whatever the service produces.
 */
using System.Dynamic;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.GLApp;
using FenleRex.WelneLix.CalvoVio;
namespace FenleRex.WelneLix.Controllers.GLAS
{
    public class GLASPeriodController : ApiController
    {
        GLService Service = new GLService();
        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("api/GLASPeriods/DeletePeriods")]
        public HttpResponseMessage DeletePeriods(PeriodSetupDataModel record)
        {

            // The confirmation text is returned only if DeleteGLASPeriods completes without
            // throwing, so a failed delete never reports success.
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                string message = "Periods for fiscal year deleted";
                Service.DeleteGLASPeriods(record);
                return message;
            });
            return RestApi.GetResponse(controllerLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("api/GLASPeriods/GenerateGLASPeriods")]
        public HttpResponseMessage GeneratePeriods(PeriodSetupDataModel record)
        {

            // As with deletion, the message is returned only after GenerateGLASPeriods returns
            // normally.
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                string message = "Periods for fiscal year generated";
                Service.GenerateGLASPeriods(record);
                return message;
            });
            return RestApi.GetResponse(controllerLogic);
        }





        [Authorize]
        [HttpPost]
        [Route("api/GLASPeriods/GetPeriodsData")]
        public HttpResponseMessage GetPeriodsData(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // The generic o, p1 and p2 fields are copied as-is into org, application and
                // branch. Here p2 means branch, whereas the detail endpoints below read p2 as the
                // fiscal year.
                var dm = new PeriodSetupDataModel();
                dm.ORG_ID = record.o;
                dm.APPLICATION_ID = record.p1;
                dm.BRANCH_ID = record.p2;

                return Service.GetPeriodsData(dm);
            });
            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/GLASPeriods/GetPeriodsDetailData")]
        public HttpResponseMessage GetPeriodsDetailData(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var dm = new CommonParamsDataModel();
                // Each field goes through Convert.ToInt32, so "2024" becomes 2024 and a null
                // becomes 0, but non-numeric text throws FormatException before the service is
                // called. The mapping is o→OrgId, p1→AppId, p2→FiscalYear, p3→BranchId.
                dm.OrgId = System.Convert.ToInt32(record.o);
                dm.AppId = System.Convert.ToInt32(record.p1);
                dm.FiscalYear = System.Convert.ToInt32(record.p2);
                dm.BranchId = System.Convert.ToInt32(record.p3);

                return Service.GetPeriodsDetailData(dm);
            });
            return RestApi.GetResponse(controllerLogic);
        }




        [Authorize]
        [HttpPost]
        [Route("api/GLASPeriods/GetPeriodsSetupDetailData")]
        public HttpResponseMessage GetPeriodsSetupDetailData(CommonParamsOrgDTO record)
        {
            // Uses the same parameter mapping and conversion rules as GetPeriodsDetailData and
            // differs only in the service method it calls.
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var dm = new CommonParamsDataModel();
                dm.OrgId = System.Convert.ToInt32(record.o);
                dm.AppId = System.Convert.ToInt32(record.p1);
                dm.FiscalYear = System.Convert.ToInt32(record.p2);
                dm.BranchId = System.Convert.ToInt32(record.p3);

                return Service.GetPeriodsSetupDetailData(dm);
            });
            return RestApi.GetResponse(controllerLogic);
        }







    }
}
