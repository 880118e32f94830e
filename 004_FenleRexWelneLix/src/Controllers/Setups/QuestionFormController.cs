/*
 * Reads and saves question form data through QuestionFormService, with every action running its
 * service call inside a ControllerLogic delegate given to RestApiHandler. Two actions share the C#
 * name GetQuestionFormDataAll and differ only by parameters; their attribute routes keep them
 * apart, the GET returning all data and the POST returning service.GetData for a QuestionFormModel
 * from the body.
 */
using System.Data;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Newtonsoft.Json;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.Setups;

namespace FenleRex.WelneLix.Controllers.Setups
{
    public class QuestionFormController : ApiController
    {
        QuestionFormService service = new QuestionFormService();

        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpGet]
        [Route("api/QuestionForm/GetDataAll")]
        public HttpResponseMessage GetQuestionFormDataAll()
        {
            RestApiHandler.ControllerLogic log = () =>
            {
                return service.GetDataAll();
            };
            return RestApi.GetResponse(log);
        }

        [Authorize]
        [HttpPost]
        [Route("api/QuestionForm/GetData")]
        public HttpResponseMessage GetQuestionFormDataAll(QuestionFormModel record)
        {
            RestApiHandler.ControllerLogic log = () =>
            {
                return service.GetData(record);
            };
            return RestApi.GetResponse(log);
        }

        [Authorize]
        [HttpPost]
        [Route("api/QuestionForm/Save")]
        public HttpResponseMessage SaveQuestionForm(QuestionFormModel[] records)
        {
            RestApiHandler.ControllerLogic log = () =>
            {
                // The whole array goes to the service in one call, and the reply is fixed text, so
                // no saved data or keys come back to the client.
                service.Save(records);
                return "Saved Successfully";
            };
            return RestApi.GetResponse(log);
        }

    }
}
