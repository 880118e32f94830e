/*
 * Exposes three authorized POST endpoints under api/CodeUnitTesting that forward to one
 * CodeUnitTestingService instance. Each action wraps its work in a ControllerLogic delegate and
 * passes it to RestApiHandler.GetResponse, whose return value becomes the HTTP response. The
 * lookup endpoint returns what the service gives back. The two run endpoints convert p1 to an int,
 * call RunTest and return the string "success" once that call completes.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.CodeUnitTestingMain;


namespace FenleRex.WelneLix.Controllers
{
    [RoutePrefix("api/CodeUnitTesting")]
    public class CodeUnitTestingController : ApiController
    {
        /// <summary>
        /// Both helpers are created with the controller and shared by its actions.
        /// </summary>
        CodeUnitTestingService Service = new CodeUnitTestingService();
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("GetUnitTestingLookUp")] 
        public HttpResponseMessage GetUnitTestingLookUp()
        {
            DordaTia.Utils.RestApiHandler.ControllerLogic Logic =
               () =>
               {
                   return Service.GetUnitTestingLookUp();
               };
            var result = RestApi.GetResponse(Logic);
            return result;
        }


        [Authorize]
        [HttpPost]
        [Route("RunUnitTesting")] 
        public HttpResponseMessage RunUnitTesting(CommonParamsDataModelForPost record)
        {
            DordaTia.Utils.RestApiHandler.ControllerLogic Logic =
               () =>
               {
                   // Convert.ToInt32 throws on text that is not an integer, and that happens
                   // inside the delegate that GetResponse receives.
                   int p = Convert.ToInt32(record.p1);
                   Service.RunTest(p);
                   return "success";
               };
            var result = RestApi.GetResponse(Logic);
            return result;
        }
         

        /// <summary>
        /// Shares its name with the lookup action but is routed at RunTest. Unlike RunUnitTesting,
        /// it also passes record.test_input to the two-argument RunTest overload.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("RunTest")]
        public HttpResponseMessage GetUnitTestingLookUp(CommonParamsDataModelForPost record)
        {
            DordaTia.Utils.RestApiHandler.ControllerLogic Logic =
               () =>
               {
                   int p = Convert.ToInt32(record.p1);
                   Service.RunTest(p, record.test_input);
                  return "success";
               };
            var result = RestApi.GetResponse(Logic);
            return result;
        }
    }
}
