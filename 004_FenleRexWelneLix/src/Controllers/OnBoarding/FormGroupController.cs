/*
 * Serves form-group endpoints that list active groups, list all groups and save one group. Each
 * endpoint hands its work to FormGroupService inside RestApiHandler.GetResponse, and all three
 * require an authorized caller.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.WelneLix.Models.OnBoarding;
using FenleRex.WelneLix.Services.OnBoarding;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Controllers.OnBoarding
{
    public class FormGroupController : ApiController
    {
        FormGroupService Service = new FormGroupService();
        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("api/FormGroup/GetData")]
        public HttpResponseMessage GetData()
        {
            return RestApi.GetResponse(() =>
            {
                // GetData returns only active groups, and GetDataAll returns every group.
                return Service.GetActiveData();
            });
        }

        [Authorize]
        [HttpPost]
        [Route("api/FormGroup/GetDataAll")]
        public HttpResponseMessage GetDataAll()
        {
            return RestApi.GetResponse(() =>
            {
                return Service.GetData();
            });
        }
               
        
        [Authorize]
        [HttpPost]
        [Route("api/FormGroup/Save")]
        public HttpResponseMessage Save(FormGroup record)
        {
            return RestApi.GetResponse(() =>
            {
                Service.Save(record);
                string msg = "Record Saved Successfully";

                // GROUP_ID is read after Save returns. A nonzero id reports an update and zero
                // reports a new record.
                if (record.GROUP_ID != 0)
                    msg = "Record Updated Successfully";
                return msg;
            });
        }
    }
}
