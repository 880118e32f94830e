/*
 * Starts the insured-person premium calculation runs for a document: a full run, a GH run, a
 * recalculation of posted benefit rows, and a run for cancellation or alteration. All the work
 * goes through the shared InsuredCalculationService field. Only RunCalculationProcess is
 * asynchronous, and it builds its own JSON response and 500 error. The other actions hand a
 * ControllerLogic delegate to RestApiHandler.GetResponse and return a fixed success text once the
 * service call returns.
 */
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.CalvoVio;
using System;
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;


namespace FenleRex.WelneLix.Controllers.GLAS
{
    public class InsuredCalculationController : ApiController
    {
        InsuredCalculationService Service = new InsuredCalculationService();
        RestApiHandler RestApi = new RestApiHandler();
        

        /// <summary>
        /// Unlike the other actions, this one does not use RestApiHandler.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("api/DocumentEntry/RunCalculationProcess")]
        public async Task<HttpResponseMessage> RunCalculationProcess(RunCalculationDataModel model)
        {
            try
            {
                // The service's string is serialized with JsonConvert, so the body is a quoted
                // JSON string rather than raw text. Any exception becomes a 500 whose body is
                // "Error: " followed by the exception message, also JSON-encoded.
                string responseMessage = await Service.CalculationProcessAsync(model);

                return new HttpResponseMessage(HttpStatusCode.OK)
                {
                    Content = new StringContent(JsonConvert.SerializeObject(responseMessage), Encoding.UTF8, "application/json"),
                };
            }
            catch (Exception ex)
            {
                // Handle exceptions and return an appropriate error response
                return new HttpResponseMessage(HttpStatusCode.InternalServerError)
                {
                    Content = new StringContent(JsonConvert.SerializeObject("Error: " + ex.Message), Encoding.UTF8, "application/json"),
                };
            }
        }

        [Authorize]
        [HttpPost]
        [Route("api/DocumentEntry/RunGHCalculationProcess")]
        public HttpResponseMessage RunGHCalculationProcess(RunCalculationDataModel model)
        {
            // CalculationGHProcess returns nothing. Reaching the return line is the only signal of
            // success.
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                Service.CalculationGHProcess(model);
                return "Calculation Process Executed Successfully";
            });
            return RestApi.GetResponse(controllerLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("api/DocumentEntry/{Org}/{BranchId}/{RefNo}/{Occupational_Class}/{Issue_Count}/ReCalculateItems")]
        public HttpResponseMessage ReCalculateItems(int Org, int BranchId, string RefNo,string Occupational_Class, string Issue_Count,InsuredPersonDataModel[] benefits)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // The call passes Issue_Count before Occupational_Class, which is the reverse of
                // this method's parameter order.
                Service.ReCalculateItems(Org, BranchId, RefNo,Issue_Count, Occupational_Class, benefits);
                return "Calculation Process Executed Successfully";
            });
            return RestApi.GetResponse(controllerLogic);
        }


        // alteration
        [Authorize]
        [HttpPost]
        [Route("api/DocumentEntry/ProcessCancellationAlteration")]
        public HttpResponseMessage ProcessCancellationAlteration(RunCalculationDataModel model)
        {
            // Uses the same model type as the regular run but calls the cancellation/alteration
            // calculation.
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                Service.CalculationProcessForCancellationAlteration(model);
                return "Calculation Process Executed Successfully";
            });
            return RestApi.GetResponse(controllerLogic);
        }

    }
}
