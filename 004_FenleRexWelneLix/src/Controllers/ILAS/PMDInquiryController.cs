/*
 * Backs PMD inquiry endpoints for IL over authorized POST. Each handler maps positional fields of
 * a CommonParamsDataModelForPost onto a CommonParamsDataModel or DocumentHeaderModelILAS and
 * returns what PMDInquiryService gives for it. GetLookUp is the broad search, filling over twenty
 * filters, while GetPolicyPR fetches by organization, branch and master reference. The settlement
 * and claim lookups take only a few ids. Only GetLookUp and GetPolicyPR sanitize, and no handler
 * here decodes its input.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Controllers.ILAS
{
    [RoutePrefix("api/PMDInquiry")]
    public class PMDInquiryController : ApiController
    {
        PMDInquiryService Service = new PMDInquiryService();
        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [Route("GetLookUp")]
        [HttpPost]
        public HttpResponseMessage GetLookUp(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                CommonParamsDataModel Model = new CommonParamsDataModel();
                // Each Convert.ToInt32 maps a null field to 0 and throws FormatException on
                // non-numeric text, so every numeric filter must be posted as an integer or left
                // out.
                Model.OrgId = Convert.ToInt32(record.o);
                Model.DocType = record.p1;
                Model.BranchId = Convert.ToInt32(record.p2);
                Model.MainProductCode = Convert.ToInt32(record.p3);
                Model.AppId = Convert.ToInt32(record.p4);
                Model.TakafulType = record.p5;
                Model.SubmitTag = record.p6;
                Model.BaseDocNumber = record.p7;
                Model.RefNo = record.p8;
                Model.Name1 = record.p9;
                Model.CNIC = record.p10;
                Model.ChannelId = Convert.ToInt32(record.p11);
                Model.ModelId = Convert.ToInt32(record.p12);
                Model.AgentId = record.p13;
                // p15 and p16 are read before p14, which is handled out of order just below; the
                // field positions, not the line order, decide which property each value feeds.
                Model.PartnerId = Convert.ToInt32(record.p15);
                Model.PartnerBranchId = Convert.ToInt32(record.p16);
                // Convert.ToBoolean accepts True or False in any letter case and gives false for
                // null; text such as 1 or yes throws FormatException.
                Model.IsFromDecisionUpdate = Convert.ToBoolean(record.p14);
                // The remaining filters (status, submit and document date ranges, reference key
                // and document numbers) are copied as posted strings, with no defaults.
                Model.Status = record.p17;
                Model.FromDateSubmit = record.p18;
                Model.ToDateSubmit = record.p19;
                Model.ReferenceKey = record.p20;
                Model.DocNo = record.p21;
                Model.FromDate = record.p22;
                Model.ToDate = record.p23;
                Model.MasterRefNo = record.p24;

                Sanitizer.SanitizeObject(Model);

                return Service.GetLookUp(Model);
            };
            return RestApi.GetResponse(ControllerLogic);
        }

        [Authorize]
        [Route("GetPolicyPR")]
        [HttpPost]
        public HttpResponseMessage GetPolicyPR(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                DocumentHeaderModelILAS Model = new DocumentHeaderModelILAS();
                Model.OrgId = Convert.ToInt32(record.o);
                Model.BranchId = Convert.ToInt32(record.p1);
                Model.MasterRefNo = record.p2;

                Sanitizer.SanitizeObject(Model);

                return Service.GetPolicyPR(Model);

            };
            return RestApi.GetResponse(ControllerLogic);
        }

        [Authorize]
        [Route("GetLookUpSettlement")]
        [HttpPost]
        public HttpResponseMessage GetLookUpSettlement(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                CommonParamsDataModel Model = new CommonParamsDataModel();
                Model.OrgId = Convert.ToInt32(record.o);
                Model.BranchId = Convert.ToInt32(record.p1);
                Model.AppId = Convert.ToInt32(record.p2);

                // No sanitizing step runs here; all three values are integers after conversion.
                return Service.GetLookUpSettlement(Model);
            };
            return RestApi.GetResponse(ControllerLogic);
        }

        [Authorize]
        [Route("GetClaimLookUp")]
        [HttpPost]
        public HttpResponseMessage GetClaimLookUp(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                CommonParamsDataModel Model = new CommonParamsDataModel();
                Model.OrgId = Convert.ToInt32(record.o);
                // Branch and application ids come from the b and a fields here rather than from p1
                // and p2 as in GetLookUpSettlement, so callers of this endpoint must fill those
                // named fields.
                Model.BranchId = Convert.ToInt32(record.b);
                Model.AppId = Convert.ToInt32(record.a);
                Model.MainProductCode = Convert.ToInt32(record.p1);
                Model.SubProductCode = Convert.ToInt32(record.p2);
                Model.MasterRefNo = record.p3;

                return Service.GetClaimLookUp(Model);
            };
            return RestApi.GetResponse(ControllerLogic);
        }
    }
}
