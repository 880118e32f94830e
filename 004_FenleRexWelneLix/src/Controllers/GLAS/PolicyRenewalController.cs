/*
 * Offers authenticated POST endpoints for looking up policies for renewal and for renewing one.
 * Each runs its service call inside a ControllerLogic delegate, which RestApi.GetResponse converts
 * into the HTTP response.
 */
using System;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.GLAS;
using static FenleRex.DordaTia.Utils.RestApiHandler;

namespace FenleRex.WelneLix.Controllers.GLAS
{
    [RoutePrefix("api/PolicyRenewal")]
    public class PolicyRenewalController : ApiController
    {
        private PolicyRenewalService Service = new PolicyRenewalService();
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize, HttpPost, Route("GetLookUp")]
        public System.Net.Http.HttpResponseMessage GetLookUp(CommonParamsDataModelForPost record)
        {
            var logic = new ControllerLogic(() =>
            {
                var model = new DocumentEntryDataModel();
                // o, p1, p3 and a go through Convert.ToInt32, so null gives 0 and non-numeric text
                // throws. p1 feeds BranchId here and also DocType as raw text.
                model.OrgId = Convert.ToInt32(record.o);
                model.BranchId = Convert.ToInt32(record.p1);
                model.DocType = record.p1;
                model.InsuType = record.p2;
                model.MainProductCode = Convert.ToInt32(record.p3);
                model.PolicyHolder = record.p4;
                model.DaysToExpire = record.p5.ToInt32();
                model.AppId = Convert.ToInt32(record.a);
                // RecordType is fixed here rather than read from the request.
                model.RecordType = "O";
                // Runs after every field is assigned, so it sees the final values.
                model.SanitizeObject();
                return Service.GetLookUp(model);
            });
            return RestApi.GetResponse(logic);
        }

        [Authorize, HttpPost, Route("RenewPolicy")]
        public System.Net.Http.HttpResponseMessage RenewPolicy(PostingDataModel model)
        {
            var logic = new ControllerLogic(() =>
            {
                // Runs before the service call, so RenewPolicy receives the model after
                // SanitizeObject has processed it.
                model.SanitizeObject();
                Service.RenewPolicy(model);
                return "Policy Renewed Successfuly";
            });
            return RestApi.GetResponse(logic);
        }
    }
}
