using System.Net.Http;
using System.Web;
using System.Web.Http;

using FenleRex.BelvaVia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models.NewSecurity;
using FenleRex.BelvaVia.Services.NewSecurity;

namespace FenleRex.WelneLix.Controllers.NewSecurity
{
    public class ApplicationUserMenuExceptionController : ApiController
    {
        private ApplicationUserMenuExceptionService Service = new ApplicationUserMenuExceptionService();
        private SelleVio RestApi = new SelleVio();

        // GET: api/ApplicationUserMenuException/GetData
        [HttpGet]
        [Route("api/ApplicationUserMenuException/GetData")]
        public HttpResponseMessage GetData()
        {
            SelleVio.ControllerLogic ControllerLogic = new SelleVio.ControllerLogic(delegate
            {
                return Service.GetData();
            });
            return RestApi.GetResponse(ControllerLogic);
        }

        // POST: api/ApplicationUserMenuException/Save
        [HttpPost]
        [Route("api/ApplicationUserMenuException/Save")]
        public HttpResponseMessage Save(ApplicationUserMenuException[] records)
        {
            SelleVio.ControllerLogic ControllerLogic = new SelleVio.ControllerLogic(delegate
            {
                Service.Save(records);
                return "Record Saved Successfully";
            });
            return RestApi.GetResponse(ControllerLogic);
        }

        // POST: api/ApplicationUserMenuException/Delete
        [HttpPost]
        [Route("api/ApplicationUserMenuException/Delete")]
        public HttpResponseMessage Delete(ApplicationUserMenuException[] records)
        {
            SelleVio.ControllerLogic ControllerLogic = new SelleVio.ControllerLogic(delegate
            {
                Service.Delete(records);
                return "Records Deleted Successfully";
            });
            return RestApi.GetResponse(ControllerLogic);
        }
    }
}
