/*
 * Serves the day-end process log lookup. An authorized POST under api/DayEndProcessLog decodes o
 * and p1 to p3. It maps them to an organisation id, a date range and a voucher-date flag, then
 * passes them to DayEndProcessLogService.GetLookUp.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.DordaTia;
using FenleRex.WelneLix.Models;

namespace FenleRex.WelneLix.Controllers.ILAS
{
    [RoutePrefix("api/DayEndProcessLog")]
    public class DayEndPprocessLogController : System.Web.Http.ApiController
    {
        DayEndProcessLogService Service = new DayEndProcessLogService();
        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("GetLookUp")]
        public HttpResponseMessage GetLookUp(CommonParamsDataModelForPost PostModel)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {

                PostModel.o = RestApiHandler.GetDecodedValue(PostModel.o);
                PostModel.p1 = RestApiHandler.GetDecodedValue(PostModel.p1);
                PostModel.p2 = RestApiHandler.GetDecodedValue(PostModel.p2);
                PostModel.p3 = RestApiHandler.GetDecodedValue(PostModel.p3);

                CommonParamsDataModel Model = new CommonParamsDataModel();
                // A null o gives OrgId 0, while an empty or non-numeric o throws FormatException
                // here.
                Model.OrgId = System.Convert.ToInt32(PostModel.o);
                // Dates stay as decoded strings, with no parsing or range check at this point.
                Model.FromDate = PostModel.p1;
                Model.ToDate = PostModel.p2;
                // Only an exact "Y" selects voucher dates; "y", empty or null all give false.
                Model.IsVoucherDateSelected = PostModel.p3 == "Y" ? true : false;
                return Service.GetLookUp(Model);
            });
            return RestApi.GetResponse(objControllerLogic);
        }
    }
}
