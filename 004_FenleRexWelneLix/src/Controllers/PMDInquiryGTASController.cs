/*
 * Exposes three authorized POST endpoints that unpack the generic positional fields of a posted
 * parameter record (o, p1, p2…) into typed request models and hand them to one service instance.
 * Each endpoint wraps the mapping and the service call in a ControllerLogic delegate and passes it
 * to RestApiHandler.GetResponse, which produces the HTTP response. GetLookUp and GetPolicyPR run
 * their model through Sanitizer.SanitizeObject before calling the service.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.GTAS;

namespace FenleRex.WelneLix.Controllers
{
    [RoutePrefix("api/PMDInquiryGTAS")]
    public class PMDInquiryGTASController : ApiController
    {
        readonly PMDInquiryGTASService Service = new PMDInquiryGTASService();
        readonly RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("GetLookUp")]
        public HttpResponseMessage GetLookUp(CommonParamsDataModelForPost record)
        {
            //UI model
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                DocumentEntryDataModel requestModel = new DocumentEntryDataModel();
                // Field meaning is purely positional: here p1 is DocType and p2 BranchId, so
                // callers must send values in exactly this order for this route.
                requestModel.OrgId = record.o.ToInt32();
                requestModel.DocType = record.p1;
                requestModel.BranchId = record.p2.ToInt32();
                requestModel.MainProductCode = record.p3.ToInt32();
                requestModel.AppId = record.p4.ToInt32();
                requestModel.InsuType = record.p5;
                requestModel.RecordType = record.p6;
                requestModel.PolicyHolder = record.p7;
                requestModel.MasterRef = record.p8;
                requestModel.FromDate = record.p9;
                requestModel.ToDate = record.p10;
                // Runs only after every field is assigned, so all mapped values pass through the
                // sanitizer before reaching the service.
                Sanitizer.SanitizeObject(requestModel);
                return Service.GetLookUp(requestModel);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetLookUpSettlement")]
        public HttpResponseMessage GetLookUpSettlement(CommonParamsDataModelForPost record)
        {
            //UI model
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // Positions mean different things per route: here p1 is BranchId, whereas
                // GetLookUp reads BranchId from p2.
                CommonParamsDataModel requestModel = new CommonParamsDataModel();
                // Convert.ToInt32 yields 0 for a null value and throws FormatException for
                // non-numeric text such as "abc".
                requestModel.OrgId = Convert.ToInt32(record.o);
                requestModel.BranchId = Convert.ToInt32(record.p1);
                requestModel.AppId = Convert.ToInt32(record.p2);
                requestModel.MasterRefNo = record.p3;
                return Service.GetLookUpSettlement(requestModel);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetPolicyPR")]
        public HttpResponseMessage GetPolicyPR(CommonParamsDataModelForPost record)
        {
            //3 parameters
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                //UI model
                var requestModel = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o),
                    BranchId = Convert.ToInt32(record.p1),
                    MasterRefNo = record.p2
                };
                // Called after the object initializer, so OrgId, BranchId and MasterRefNo are all
                // set before sanitizing.
                Sanitizer.SanitizeObject(requestModel);
                return Service.GetPolicyPR(requestModel);
            });
            return RestApi.GetResponse(controllerLogic);
        }
    }
}
