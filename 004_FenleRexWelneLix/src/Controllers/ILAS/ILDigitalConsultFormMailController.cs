/*
 * Provides the consent-mail endpoints under api/ILDigitalConsultFormMail, all protected by the
 * class-level [Authorize] attribute. The two Get actions build a CommonParamsDataModel from the
 * posted fields and return the ILDigitalConsultFormMail service's result. The two Sent actions
 * forward a BulkPosHeaderModel unchanged. Every action wraps its work in a ControllerLogic lambda
 * passed to RestApi.GetResponse.
 */
using FenleRex.DordaTia.Utils;
using static FenleRex.DordaTia.Utils.RestApiHandler;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Operations;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.CyveNo;
using System;
using System.Net.Http;
using System.Web.Http;

namespace FenleRex.WelneLix.Controllers.ILAS
{
    [Authorize]
    [RoutePrefix("api/ILDigitalConsultFormMail")]
    public class ILDigitalConsultFormMailController : ApiController
    {
        ILDigitalConsultFormMail Service = new ILDigitalConsultFormMail();
        RestApiHandler RestApi = new RestApiHandler();

 
        [HttpPost]
        [Route("GetBulkPOSProposal")]
        public HttpResponseMessage GetBulkPOSProposal(CommonParamsOrgDTO ReqModel)
        {
            ControllerLogic operation = () => {
                CommonParamsDataModel model = new CommonParamsDataModel();
                // Only OrgId is filled here; any other posted fields are ignored.
                model.OrgId = Convert.ToInt32(ReqModel.o);
                return Service.GetBulkPOSProposal(model);
            };

            return RestApi.GetResponse(operation);
        }

        [HttpPost]
        [Route("GetILProposal")]
        public HttpResponseMessage GetILProposal(CommonParamsOrgDTO ReqModel)
        {
            ControllerLogic operation = () => {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(ReqModel.o);
                model.AppId = Convert.ToInt32(ReqModel.a);
                // Each of o, a and b goes through Convert.ToInt32, so a null becomes 0 and
                // non-numeric text throws FormatException.
                model.BranchId = Convert.ToInt32(ReqModel.b);
                return Service.GetILProposal(model);
            };

            return RestApi.GetResponse(operation);
        }

        [HttpPost]
        [Route("SentBulkPosMail")]
        public HttpResponseMessage SentBulkPosMail(Services.CyveNo.BulkPosService.BulkPosHeaderModel ReqModel)
        {
            // Both mail actions take the nested BulkPosService.BulkPosHeaderModel and return the
            // service result as is, with no mapping or checks in this controller.
            ControllerLogic operation = () => {
                return Service.SentBulkPosMail(ReqModel);
            };

            return RestApi.GetResponse(operation);
        }

        [HttpPost]
        [Route("SentProposalMail")]
        public HttpResponseMessage SentProposalMail(Services.CyveNo.BulkPosService.BulkPosHeaderModel ReqModel)
        {
            ControllerLogic operation = () => {
                return Service.SentProposalMail(ReqModel);
            };

            return RestApi.GetResponse(operation);
        }


    }
}
