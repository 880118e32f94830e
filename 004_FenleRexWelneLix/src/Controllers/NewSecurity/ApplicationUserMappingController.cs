using System.Net.Http;
using System.Web;
using System.Web.Http;

using FenleRex.BelvaVia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models.NewSecurity;
using FenleRex.BelvaVia.Services.NewSecurity;

namespace FenleRex.WelneLix.Controllers.NewSecurity
{
    public class ApplicationUserMappingController : ApiController
    {
        private ApplicationUserMappingService Service = new ApplicationUserMappingService();
        private SelleVio RestApi = new SelleVio();
        // GET: api/ApplicationUserMapping/GetData
        [HttpGet]
        [Route("api/ApplicationUserMapping/GetData")]
        public HttpResponseMessage GetData()
        {
            SelleVio.ControllerLogic ControllerLogic = new SelleVio.ControllerLogic(delegate
            {
                return Service.GetData();
            });
            return RestApi.GetResponse(ControllerLogic);
        }

        // GET: api/ApplicationUserMapping/GetDataForAppCombo
        [HttpGet]
        [Route("api/ApplicationUserMapping/GetDataForAppCombo")]
        public HttpResponseMessage GetDataForAppCombo()
        {
            SelleVio.ControllerLogic ControllerLogic = new SelleVio.ControllerLogic(delegate
            {
                return Service.GetDataForAppCombo();
            });
            return RestApi.GetResponse(ControllerLogic);
        }

        // POST: api/ApplicationUserMapping/Save
        [HttpPost]
        [Route("api/ApplicationUserMapping/Save")]
        public HttpResponseMessage Save(ApplicationUserMapping[] records)
        {
            SelleVio.ControllerLogic ControllerLogic = new SelleVio.ControllerLogic(delegate
            {
                Service.Save(records);
                return "Mapping Saved Successfully";
            });
            return RestApi.GetResponse(ControllerLogic);
        }
    }
}
