/*
 * Serves the LMS course page and one authorized POST that looks up module types for an
 * organisation. This controller derives from the MVC Controller rather than ApiController, so
 * GetModuleType runs its lookup through RestApiHandler and then copies the resulting
 * HttpResponseMessage's status, content type and body onto the MVC Response by hand.
 */
using System;
using System.Threading.Tasks;
using FenleRex.DordaTia.Utils;
using System.Net.Http;
using System.Web.Http;
using System.Web.Mvc;
using System.Web.UI;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.LMS;

namespace FenleRex.WelneLix.Controllers.LMS
{
    public class CourseController : Controller
    {
        CourseService Service = new CourseService();

        public ActionResult Index()
        {
            return View();
        }

        [System.Web.Mvc.Authorize]
        [System.Web.Mvc.HttpPost]
        [System.Web.Mvc.Route("GetModuleType")]
        public HttpResponseMessage GetModuleType(CommonParamsDataModelForPost record)
        {
            RestApiHandler RestApi = new RestApiHandler();
            // The organisation id arrives as record.o. Convert.ToInt32 turns a null into 0 and
            // throws on non-numeric text inside this delegate.
            RestApiHandler.ControllerLogic logic = delegate ()
            {
                CommonParamsDataModel param = new CommonParamsDataModel();
                param.OrgId = Convert.ToInt32(record.o);
                var result = Service.GetModuleType(param);
                return result;
            };
            HttpResponseMessage message = RestApi.GetResponse(logic);
            Response.StatusCode = (int)message.StatusCode;
            // This keeps IIS from replacing the body of an error status with its own custom error
            // page.
            Response.TrySkipIisCustomErrors = true;
            if (message.Content != null)
            {
                if (message.Content.Headers.ContentType != null)
                {
                    Response.ContentType = message.Content.Headers.ContentType.MediaType;
                }
                // Task.Run moves the async read onto the thread pool, so blocking on Result does
                // not wait on the request's synchronization context.
                Response.BinaryWrite(Task.Run(() => message.Content.ReadAsByteArrayAsync()).Result);
            }
            // MVC turns a null ActionResult into an empty result, so nothing is written after the
            // bytes above.
            return null;
        }
    }
}
