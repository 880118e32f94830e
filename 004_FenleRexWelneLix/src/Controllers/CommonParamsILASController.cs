/*
 * Exposes authorized Web API endpoints that read parameter and reference data through one
 * CommonParamsILASService instance. Each action puts its work in a ControllerLogic lambda and
 * passes it to RestApi.GetResponse, whose HttpResponseMessage is returned as is. The lambda either
 * forwards the request DTO to the service unchanged, or first copies the positional
 * CommonParamsOrgDTO fields (o, a, p1 to p4) into a new CommonParamsDataModel. Text values become
 * integers through Convert.ToInt32 or a ToInt32 extension, and several actions treat an empty
 * value or the literal "All" as no filter by leaving an id at 0. The single GET action returns a
 * file from the ILFile_Docs folder through RestApi.GetFile, after checking that the resolved path
 * stays inside that folder.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;

using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Services;
using static FenleRex.DordaTia.Utils.RestApiHandler;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Controllers
{
    /// <summary>
    /// Each action is reached at api/CommonParamsILAS/ followed by its Route value, for example
    /// api/CommonParamsILAS/GetGrowthRates. Every action carries [Authorize], and all of them
    /// except DownloadCBCAttachment accept POST only.
    /// </summary>
    [RoutePrefix("api/CommonParamsILAS")]
    public class CommonParamsILASController : ApiController
    {

        #region Service Handler
        /// <summary>
        /// Created together with the controller, so each controller instance has its own service
        /// object. Every call into it is made from inside a ControllerLogic lambda and never
        /// directly in an action body.
        /// </summary>
        CommonParamsILASService Service = new CommonParamsILASService();
        #endregion

        #region Global Rest Api/Framework handler
        /// <summary>
        /// Turns each action's ControllerLogic into the returned HttpResponseMessage, and the
        /// FileDownload of DownloadCBCAttachment into a file response. Only the 404 branch of
        /// DownloadCBCAttachment builds a response without going through this handler.
        /// </summary>
        RestApiHandler RestApi = new RestApiHandler();
        #endregion

        /// <summary>
        /// Reads growth rates for one organization at one event date. o is converted to OrgId, and
        /// p1 becomes EventDate as the same string, with no date parsing done here.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetGrowthRates")]
        public HttpResponseMessage GetGrowthRates(CommonParamsOrgDTO record)
        {
            // The model is built inside the lambda, so a conversion exception can only occur when
            // the delegate runs. That happens under RestApi.GetResponse, not before the call to
            // it.
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // p1 goes through unvalidated, so a null, empty or badly formatted date reaches
                // the service in exactly that form.
                model.EventDate = record.p1;

                return Service.GetGrowthRates(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Pure pass-through: the BaseDTO goes to the service unchanged, so any filtering depends
        /// on its fields and on the service alone.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetUnderwritingReason")]
        public HttpResponseMessage GetUnderwritingReason(BaseDTO model)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetUnderwritingReason(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Same pass-through shape as GetUnderwritingReason: a BaseDTO in, the service result
        /// handed to RestApi.GetResponse.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetCBCStatus")]
        public HttpResponseMessage GetCBCStatus(BaseDTO model)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetCBCStatus(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Forwards the BaseDTO to GetCBCReason with no mapping, so the caller's field values reach
        /// the service exactly as posted.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetCBCReason")]
        public HttpResponseMessage GetCBCReason(BaseDTO model)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetCBCReason(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// The only GET action in the class. PATH from the URL is resolved under the application's
        /// ILFile_Docs folder; if the result stays inside that folder it goes to RestApi.GetFile,
        /// and otherwise the action answers 404 Not Found.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("DownloadCBCAttachment/{PATH}")]
        public HttpResponseMessage DownloadCBCAttachment(string PATH)
        {
            // GetFullPath turns the mapped folder into an absolute, normalized path. The prefix
            // test below then compares two paths in the same canonical form.
            string BaseFolder = Path.GetFullPath(HttpContext.Current.Server.MapPath("~//ILFile_Docs/"));
            // Ensures the base ends with a separator. Without this, a base of X:\app\ILFile_Docs
            // would also prefix-match X:\app\ILFile_Docs2\f.pdf, a file in a sibling folder.
            if (!BaseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                BaseFolder += Path.DirectorySeparatorChar;
            }

            // PATH is appended to the same virtual folder and normalized, so any . or .. segments
            // are collapsed. For PATH a.pdf the result is X:\app\ILFile_Docs\a.pdf, while a PATH
            // that climbs out resolves to a location whose text no longer starts with BaseFolder.
            string DownloadPath = Path.GetFullPath(HttpContext.Current.Server.MapPath("~//ILFile_Docs/" + PATH));
            // The comparison is ordinal and ignores case, so a path that differs from the base
            // only in letter case is still accepted as inside the folder.
            if (!DownloadPath.StartsWith(BaseFolder, StringComparison.OrdinalIgnoreCase))
            {
                // Built directly from Request rather than through RestApi, so this rejection does
                // not pass through the shared response handling.
                return Request.CreateResponse(HttpStatusCode.NotFound);
            }

            // The path is computed and checked before this delegate is created, and the lambda
            // only returns that captured string for RestApi.GetFile to use.
            FileDownload Get_File = new FileDownload(() =>
            {
                return DownloadPath;
            });

            return RestApi.GetFile(Get_File);
        }

        /// <summary>
        /// The route and action name are singular, but the service method called is
        /// GetProductContributionRates. The ProductDTO is forwarded without any mapping.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetProductContributionRate")]
        public HttpResponseMessage GetProductContributionRate(ProductDTO model)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetProductContributionRates(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Follows the same singular-route, plural-service pattern as GetProductContributionRate,
        /// here calling GetProductSumAssuredRates with the ProductDTO as received.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetProductSumAssuredRate")]
        public HttpResponseMessage GetProductSumAssuredRate(ProductDTO model)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetProductSumAssuredRates(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Reads decisions for an organization, optionally narrowed by a process type taken from
        /// p1.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetDecisions")]
        public HttpResponseMessage GetDecisions(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);

                // ProcessTypeId is set only when p1 is non-empty. A null or empty p1 leaves the
                // model's default in place, and a non-numeric p1 throws FormatException inside the
                // delegate.
                if (!String.IsNullOrEmpty(record.p1)) model.ProcessTypeId = Convert.ToInt32(record.p1);

                return Service.GetDecisions(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Document statuses are read with the BaseDTO passed through untouched.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetDocStatuses")]
        public HttpResponseMessage GetDocStatuses(BaseDTO model)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetDocStatuses(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Takes the same inputs as GetGrowthRates: o as OrgId and p1 as an unparsed EventDate
        /// string. Only the service method differs.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetInflationRates")]
        public HttpResponseMessage GetInflationRates(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();

                model.OrgId = Convert.ToInt32(record.o);
                model.EventDate = record.p1;

                return Service.GetInflationRates(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Builds no CommonParamsDataModel: o and p1 go to the service as two separate arguments in
        /// their received types, so any conversion or validation happens inside GetReqCode.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetReqCode")]
        public HttpResponseMessage GetReqCode(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetReqCode(record.o, record.p1);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Pass-through of the BaseDTO to GetTakafulRateType.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetTakafulRateType")]
        public HttpResponseMessage GetTakafulRateType(BaseDTO model)
        {


            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetTakafulRateType(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Pass-through variant. The ForIllustration endpoint below instead builds an organization
        /// and product filter from positional fields.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetDistributionChannel")]
        public HttpResponseMessage GetDistributionChannel(BaseDTO model)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetDistributionChannel(model);
            });

            return RestApi.GetResponse(Get_Logic);

        }


        /// <summary>
        /// Narrows channels by organization, main product code (p1) and sub-product code (p2), all
        /// three converted to integers.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetDistributionChannelForIllustration")]
        public HttpResponseMessage GetDistributionChannelForIllustration(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();

                model.OrgId = Convert.ToInt32(record.o);
                // For a string argument, Convert.ToInt32 returns 0 on null but throws
                // FormatException on an empty string. A null p1 therefore becomes code 0, while ""
                // fails the request.
                model.MainProductCode = Convert.ToInt32(record.p1);
                model.SubProductCode = Convert.ToInt32(record.p2);

                return Service.GetDistributionChannelForIllustration(model);
            });

            return RestApi.GetResponse(Get_Logic);

        }


        /// <summary>
        /// Extends GetDistributionChannelForIllustration with a channel id taken from p3. All four
        /// values are converted unconditionally, with no empty or "All" handling.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetChannelModelForIllustration")]
        public HttpResponseMessage GetChannelModelForIllustration(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();

                model.OrgId = Convert.ToInt32(record.o);
                model.MainProductCode = Convert.ToInt32(record.p1);
                model.SubProductCode = Convert.ToInt32(record.p2);
                model.ChannelId = Convert.ToInt32(record.p3);

                return Service.GetChannelModelForIllustration(model);
            });

            return RestApi.GetResponse(Get_Logic);

        }

        /// <summary>
        /// Reads channel models for an organization, where p1 is either a channel id or the literal
        /// "All".
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetChannelModel")]
        public HttpResponseMessage GetChannelModel(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();

                model.OrgId = Convert.ToInt32(record.o);
                // 0 is the fallback channel whenever p1 does not hold a specific id.
                model.ChannelId = 0;
                // Conversion happens only for a non-empty value other than "All". For example, p1
                // "7" gives ChannelId 7, while p1 "All", "" or null keeps 0.
                if (!String.IsNullOrEmpty(record.p1) && record.p1 != "All") model.ChannelId = Convert.ToInt32(record.p1);
                // The flag is true only for an exact, case-sensitive "All", so the service can
                // tell "All" (0 and true) apart from no value (0 and false). A p1 of "all" fails
                // the earlier check and throws FormatException.
                model.IsAllSelected = record.p1 == "All" ? true : false;

                return Service.GetChannelModel(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Pass-through of the BaseDTO; unlike GetChannelModel, no channel filter is built here.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAllModel")]
        public HttpResponseMessage GetAllModel(BaseDTO model)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetAllModel(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Takes an AgentDTO rather than a BaseDTO and forwards it unchanged to
        /// GetDesignationModel.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetDesignationModel")]
        public HttpResponseMessage GetDesignationModel(AgentDTO model)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetDesignationModel(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// ProductDTO pass-through to GetRiderRates. This action and GetRatingClass name their
        /// delegate Get_Handler instead of Get_Logic; the behaviour is the same.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetRiderRates")]
        public HttpResponseMessage GetRiderRates(ProductDTO model)
        {
            ControllerLogic Get_Handler = new ControllerLogic(() =>
            {
                return Service.GetRiderRates(model);
            });

            return RestApi.GetResponse(Get_Handler);
        }

        /// <summary>
        /// BaseDTO pass-through to GetRatingClass.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetRatingClass")]
        public HttpResponseMessage GetRatingClass(BaseDTO model)
        {
            ControllerLogic Get_Handler = new ControllerLogic(() =>
            {
                return Service.GetRatingClass(model);
            });

            return RestApi.GetResponse(Get_Handler);
        }

        /// <summary>
        /// Forwards the ProductDTO to the service with null as the second argument, so any
        /// behaviour that depends on that argument takes its null path for this endpoint.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetProductRiders")]
        public HttpResponseMessage GetProductRiders(ProductDTO model)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetProductRiders(model, null);
            });

            return RestApi.GetResponse(Get_Logic);

        }

        /// <summary>
        /// Reads cover multiples for an organization and a sub-product (p1), optionally for one age
        /// given in p2.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetProductCoverMultiple")]
        public HttpResponseMessage GetProductCoverMultiple(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // Converted unconditionally, so an empty p1 throws FormatException, while a null
                // p1 becomes 0.
                model.SubProductCode = Convert.ToInt32(record.p1);
                // age is assigned only when p2 is non-empty. A request without an age therefore
                // leaves the model's default rather than sending 0 explicitly.
                if (!String.IsNullOrEmpty(record.p2)) model.age = Convert.ToInt32(record.p2);
                return Service.GetProductCoverMultiple(model);
            });

            return RestApi.GetResponse(Get_Logic);

        }

        /// <summary>
        /// Product funds are looked up by organization and by the sub-product code converted from
        /// p1.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetProductFunds")]
        public HttpResponseMessage GetProductFunds(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.SubProductCode = Convert.ToInt32(record.p1);

                return Service.GetProductFunds(model);
            });

            return RestApi.GetResponse(Get_Logic);

        }


        /// <summary>
        /// ProductDTO pass-through for the sum-assured percentage lookup.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetProductSAPercent")]
        public HttpResponseMessage GetProductSAPercent(ProductDTO model)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetProductSAPercent(model);
            });

            return RestApi.GetResponse(Get_Logic);

        }

        /// <summary>
        /// ProductDTO pass-through for membership terms. The request body is bound straight to
        /// ProductDTO.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetProductMemberShipTerms")]
        public HttpResponseMessage GetProductMemberShipTerms(ProductDTO model)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetProductMemberShipTerms(model);
            });

            return RestApi.GetResponse(Get_Logic);

        }

        /// <summary>
        /// ProductDTO pass-through for payment terms, with the same shape as the membership-terms
        /// action above.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetProductPaymentTerms")]
        public HttpResponseMessage GetProductPaymentTerms(ProductDTO model)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetProductPaymentTerms(model);
            });

            return RestApi.GetResponse(Get_Logic);

        }

        /// <summary>
        /// ProductDTO pass-through for country loading values.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetProductCountryLoading")]
        public HttpResponseMessage GetProductCountryLoading(ProductDTO model)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetProductCountryLoading(model);
            });

            return RestApi.GetResponse(Get_Logic);

        }

        /// <summary>
        /// ProductDTO pass-through for occupation class loading values.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetProductOccupationClassLoading")]
        public HttpResponseMessage GetProductOccupationClassLoading(ProductDTO model)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetProductOccupationClassLoading(model);
            });

            return RestApi.GetResponse(Get_Logic);

        }

        /// <summary>
        /// AgentDTO pass-through. Its counterpart GetAgentsWithoutLevel below builds its own filter
        /// from positional fields instead.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAgentsOfLevel")]
        public HttpResponseMessage GetAgentsOfLevel(AgentDTO model)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetAgentsOfLevel(model);
            });

            return RestApi.GetResponse(Get_Logic);

        }


        /// <summary>
        /// Reads agents by organization, channel (p2) and model (p3). Each filter falls back to 0
        /// when its field is empty, null or "All".
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAgentsWithoutLevel")]
        public HttpResponseMessage GetAgentsWithoutLevel(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {

                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);

                model.ChannelId = 0;
                // Example: p2 "4" gives ChannelId 4, while p2 "All" or "" leaves the 0 set just
                // above.
                if (!String.IsNullOrEmpty(record.p2) && record.p2 != "All") model.ChannelId = Convert.ToInt32(record.p2);

                model.ModelId = 0;
                // The model filter follows the same rule on p3. ChannelId and ModelId are each
                // reset to 0 first, so neither depends on the model's own default.
                if (!String.IsNullOrEmpty(record.p3) && record.p3 != "All") model.ModelId = Convert.ToInt32(record.p3);

                return Service.GetAgentsWithoutLevel(model);
            });

            return RestApi.GetResponse(Get_Logic);

        }


        /// <summary>
        /// Uses the ToInt32 extension instead of Convert.ToInt32 and has no "All" or empty check of
        /// its own. How a missing or non-numeric value is treated therefore depends on that
        /// extension.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAgentsWithoutLevelForIllustration")]
        public HttpResponseMessage GetAgentsWithoutLevelForIllustration(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {

                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);

                // p1 to p4 map to channel, model, main product and sub-product in that order, so a
                // client must post the four values in exactly this order.
                model.ChannelId = record.p1.ToInt32();
                model.ModelId = record.p2.ToInt32();
                model.MainProductCode = record.p3.ToInt32();
                model.SubProductCode = record.p4.ToInt32();
                return Service.GetAgentsWithoutLevelForIllustration(model);
            });

            return RestApi.GetResponse(Get_Logic);

        }

        /// <summary>
        /// AgentDTO pass-through, returning whatever GetDistributionChannelOfAgent produces for the
        /// posted agent.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetDistributionChannelOfAgent")]
        public HttpResponseMessage GetDistributionChannelOfAgent(AgentDTO model)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetDistributionChannelOfAgent(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }


        /// <summary>
        /// AgentDTO pass-through to GetChannelModelOfAgent.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetChannelModelOfAgent")]
        public HttpResponseMessage GetChannelModelOfAgent(AgentDTO model)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetChannelModelOfAgent(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }


        /// <summary>
        /// The agent id is copied from p1 as a string with no conversion and no "All" check, so
        /// "All" reaches the service as a literal agent id.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAgentPartner")]
        public HttpResponseMessage GetAgentPartner(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.AgentId = record.p1;

                return Service.GetAgentPartner(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Unlike GetAgentPartner, AgentId is assigned only for a non-empty p1 other than "All".
        /// Otherwise it keeps the model's default rather than the "0" that GetAgentPartnerBranch
        /// sets.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAgentPartnerOnly")]
        public HttpResponseMessage GetAgentPartnerOnly(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                if (!String.IsNullOrEmpty(record.p1) && record.p1 != "All") model.AgentId = record.p1;

                return Service.GetAgentPartnerOnly(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Reads agent partners filtered by channel (p2), model (p3) and an optional agent (p1).
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAgentPartnerWithChannelModel")]
        public HttpResponseMessage GetAgentPartnerWithChannelModel(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // p2 and p3 have no "All" check here, unlike GetAgentsWithoutLevel. The literal
                // "All" in either field raises FormatException inside the delegate.
                model.ChannelId = Convert.ToInt32(record.p2);
                model.ModelId = Convert.ToInt32(record.p3);
                if (!String.IsNullOrEmpty(record.p1) && record.p1 != "All") model.AgentId = record.p1;

                return Service.GetAgentPartnerWithChannelModel(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Uses the same channel and model mapping as GetAgentPartnerWithChannelModel, but sets no
        /// AgentId. Any value in p1 is not read.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAgentWithChannelModel")]
        public HttpResponseMessage GetAgentWithChannelModel(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.ChannelId = Convert.ToInt32(record.p2);
                model.ModelId = Convert.ToInt32(record.p3);


                return Service.GetAgentWithChannelModel(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// AgentDTO pass-through.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAgentPartnerWithChannelModelWithUserName")]
        public HttpResponseMessage GetAgentPartnerWithChannelModelWithUserName(AgentDTO model)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {

                return Service.GetAgentPartnerWithChannelModelWithUserName(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }


        /// <summary>
        /// Partners for an organization, where the User string is copied unchanged from p1.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAllPartners")]
        public HttpResponseMessage GetAllPartners(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.User = record.p1;

                return Service.GetAllPartners(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// The singular GetAllPartner takes a BaseDTO, while the plural GetAllPartners above builds
        /// an organization and user model. The two are separate service calls.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAllPartner")]
        public HttpResponseMessage GetAllPartner(BaseDTO model)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetAllPartner(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }



        /// <summary>
        /// BaseDTO pass-through to GetFifthPillarRegion.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetFifthPillarRegion")]
        public HttpResponseMessage GetFifthPillarRegion(BaseDTO model)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetFifthPillarRegion(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }


        /// <summary>
        /// BaseDTO pass-through to GetBatchNo.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetBatchNo")]
        public HttpResponseMessage GetBatchNo(BaseDTO model)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetBatchNo(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Reads partner branches filtered by agent (p1), partner (p2), a list of agent ids (p3)
        /// and an active-only flag (p4), then calls the service with null as its second argument.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAgentPartnerBranch")]
        public HttpResponseMessage GetAgentPartnerBranch(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // The partner filter falls back to 0 when p2 is empty, null or "All"; otherwise p2
                // must be numeric.
                model.PartnerId = 0;
                if (!String.IsNullOrEmpty(record.p2) && record.p2 != "All") model.PartnerId = Convert.ToInt32(record.p2);
                // AgentId is a string, so its "no filter" value is the text "0", which is replaced
                // only by a non-empty p1 other than "All".
                model.AgentId = "0";
                if (!String.IsNullOrEmpty(record.p1) && record.p1 != "All") model.AgentId = record.p1;
                // ActiveBranch is assigned only for an exact "Yes", which is stored as that same
                // text. "yes", "No" or an empty p4 leave it at the model's default.
                if (!String.IsNullOrEmpty(record.p4) && record.p4 == "Yes") model.ActiveBranch = record.p4;
                // p3 is copied verbatim, with no splitting or checking of the comma-separated ids
                // at this level.
                model.CommaSeparatedAgentIDs = record.p3;

                return Service.GetAgentPartnerBranch(model, null);
            });

            return RestApi.GetResponse(Get_Logic);


        }

        /// <summary>
        /// Builds its model field for field like GetAgentPartnerBranch, but calls
        /// GetAgentPartnerBranchOnly with the model alone, without the second null argument.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAgentPartnerBranchOnly")]
        public HttpResponseMessage GetAgentPartnerBranchOnly(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.PartnerId = 0;
                if (!String.IsNullOrEmpty(record.p2) && record.p2 != "All") model.PartnerId = Convert.ToInt32(record.p2);
                model.AgentId = "0";
                if (!String.IsNullOrEmpty(record.p1) && record.p1 != "All") model.AgentId = record.p1;
                if (!String.IsNullOrEmpty(record.p4) && record.p4 == "Yes") model.ActiveBranch = record.p4;
                model.CommaSeparatedAgentIDs = record.p3;
                return Service.GetAgentPartnerBranchOnly(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// The field positions differ from GetAgentPartnerBranch: p1 is the partner, p2 the user
        /// and p3 the "Yes" active flag. Posting the same payload to both actions therefore gives
        /// different filters.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAllPartnerBranch")]
        public HttpResponseMessage GetAllPartnerBranch(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.PartnerId = 0;
                if (!String.IsNullOrEmpty(record.p1) && record.p1 != "All") model.PartnerId = Convert.ToInt32(record.p1);
                // The same exact-"Yes" rule as in GetAgentPartnerBranch, applied here to p3.
                if (!String.IsNullOrEmpty(record.p3) && record.p3 == "Yes") model.ActiveBranch = record.p3;
                model.User = record.p2;
                return Service.GetAllPartnerBranch(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// BaseDTO pass-through. The singular GetAllPartnerBranch above is the variant that builds
        /// a model.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAllPartnerBranches")]
        public HttpResponseMessage GetAllPartnerBranches(BaseDTO model)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetAllPartnerBranches(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// AgentDTO pass-through to GetPartnerBranch.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetPartnerBranch")]
        public HttpResponseMessage GetPartnerBranch(AgentDTO model)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetPartnerBranch(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// AgentDTO pass-through to GetBranchAgent.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetBranchAgent")]
        public HttpResponseMessage GetBranchAgent(AgentDTO model)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetBranchAgent(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// BaseDTO pass-through to GetAllAgent.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAllAgent")]
        public HttpResponseMessage GetAllAgent(BaseDTO model)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetAllAgent(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Reads the saved payment mode for one document. ConvertedDocNo is the p1 string as
        /// received.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetSavedPaymentMode")]
        public HttpResponseMessage GetSavedPaymentMode(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.ConvertedDocNo = record.p1;

                return Service.GetSavedPaymentMode(model);
            });

            return RestApi.GetResponse(Get_Logic);

        }

        /// <summary>
        /// BaseDTO pass-through to GetTransTypes.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetTransTypes")]
        public HttpResponseMessage GetTransTypes(BaseDTO model)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetTransTypes(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Only the organization is set on the model; any other DTO fields are not read.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetStatusMapping")]
        public HttpResponseMessage GetStatusMapping(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                return Service.GetStatusMapping(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// AppId goes through the ToInt32 extension, while OrgId uses Convert.ToInt32, so the two
        /// values may treat empty input differently.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetDesignation")]
        public HttpResponseMessage GetDesignation(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = record.p1.ToInt32();
                return Service.GetDesignation(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }


        /// <summary>
        /// p1 is converted to the application id, p2 to the channel and p3 to the model, all
        /// unconditionally.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetChannelModelDesignation")]
        public HttpResponseMessage GetChannelModelDesignation(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.p1);
                model.ChannelId = Convert.ToInt32(record.p2);
                model.ModelId = Convert.ToInt32(record.p3);

                return Service.GetChannelModelDesignation(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Reads the same three values as GetChannelModelDesignation, but in a different order: p1
        /// is the channel, p2 the model and p3 the application. With p1 "3", p2 "5" and p3 "9" this
        /// gives ChannelId 3, ModelId 5 and AppId 9, whereas the other action would set AppId 3.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CustomQueryForDesigantion")]
        public HttpResponseMessage CustomQueryForDesigantion(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.ChannelId = Convert.ToInt32(record.p1);
                model.ModelId  = Convert.ToInt32(record.p2);
                model.AppId = Convert.ToInt32(record.p3);
                model.OrgId = Convert.ToInt32(record.o);

                return Service.CustomQueryForDesigantion(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }


        /// <summary>
        /// p1 becomes the application id and p2 the channel, both converted with Convert.ToInt32.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CustomGridQuery")]
        public HttpResponseMessage CustomGridQuery(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();

                model.AppId = Convert.ToInt32(record.p1);
                model.OrgId = Convert.ToInt32(record.o);
                model.ChannelId = Convert.ToInt32(record.p2);

                return Service.CustomGridQuery(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// The partner id is converted from p1 with the ToInt32 extension.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetPartnerGroup")]
        public HttpResponseMessage GetPartnerGroup(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.PartnerId = record.p1.ToInt32();
                return Service.GetPartnerGroup(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }
        
        /// <summary>
        /// Takes the same inputs as GetPartnerGroup, passed to GetIsPartner.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetIsPartner")]
        public HttpResponseMessage GetIsPartner(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.PartnerId = record.p1.ToInt32();

                return Service.GetIsPartner(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }
        
        /// <summary>
        /// Partner from p1 and group from p2, both converted through the ToInt32 extension.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetPartnerRegion")]
        public HttpResponseMessage GetPartnerRegion(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.PartnerId = record.p1.ToInt32();
                model.GroupId = record.p2.ToInt32();
                return Service.GetPartnerRegion(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Uses the same 0-or-id rule for "All" and empty values as the partner filter in
        /// GetAgentPartnerBranch, applied here to p1.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetRegionByPartner")]
        public HttpResponseMessage GetRegionByPartner(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.PartnerId = 0;
                if (!String.IsNullOrEmpty(record.p1) && record.p1 != "All") model.PartnerId = Convert.ToInt32(record.p1);
                return Service.GetRegionByPartner(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }
        
        /// <summary>
        /// Reads areas through a three-level filter: partner (p1), group (p2) and region (p3), each
        /// converted with the extension.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetPartnerArea")]
        public HttpResponseMessage GetPartnerArea(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.PartnerId = record.p1.ToInt32();
                model.GroupId = record.p2.ToInt32();
                model.RegionId = record.p3.ToInt32();

                return Service.GetPartnerArea(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }
        
        /// <summary>
        /// Only the organization id is set, here through the extension method rather than
        /// Convert.ToInt32.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetOrganizationBranch")]
        public HttpResponseMessage GetOrganizationBranch(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = record.o.ToInt32();


                return Service.GetOrganizationBranch(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Builds an organization-only model the same way as GetOrganizationBranch.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAgency")]
        public HttpResponseMessage GetAgency(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = record.o.ToInt32();


                return Service.GetAgency(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Organization-only model for GetDocumentTracking, converted with the extension.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetDocumentTracking")]
        public HttpResponseMessage GetDocumentTracking(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();

                model.OrgId = record.o.ToInt32();

                return Service.GetDocumentTracking(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }        

        /// <summary>
        /// The organization and partner inputs match those of GetGroupList and GetAreaList; the
        /// three actions differ only in the service method called.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetRegionList")]
        public HttpResponseMessage GetRegionList(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = record.o.ToInt32();
                model.PartnerId = record.p1.ToInt32();

                return Service.GetRegionList(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Reads groups by organization and partner, both converted through the ToInt32 extension.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetGroupList")]
        public HttpResponseMessage GetGroupList(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();

                model.OrgId = record.o.ToInt32();
                model.PartnerId = record.p1.ToInt32();

                return Service.GetGroupList(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Reads areas by organization and partner, both converted through the ToInt32 extension.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAreaList")]
        public HttpResponseMessage GetAreaList(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();

                model.OrgId = record.o.ToInt32();
                model.PartnerId = record.p1.ToInt32();

                return Service.GetAreaList(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// This CustomQueryForPartner family converts with Convert.ToInt32, unlike GetPartnerRegion
        /// and similar actions, so an empty p1 here raises FormatException.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CustomQueryForPartnerBranches")]
        public HttpResponseMessage CustomQueryForPartnerBranches(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.PartnerId = Convert.ToInt32(record.p1);
                return Service.CustomQueryForPartnerBranches(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Partner from p1 and group from p2, both required to be numeric or null.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CustomQueryForPartnerGroups")]
        public HttpResponseMessage CustomQueryForPartnerGroups(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.PartnerId = Convert.ToInt32(record.p1);
                model.GroupId = Convert.ToInt32(record.p2);

                return Service.CustomQueryForPartnerGroups(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Takes the same partner and group inputs as CustomQueryForPartnerGroups, routed to the
        /// region query.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CustomQueryForPartnerRegion")]
        public HttpResponseMessage CustomQueryForPartnerRegion(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.PartnerId = Convert.ToInt32(record.p1);
                model.GroupId = Convert.ToInt32(record.p2);

                return Service.CustomQueryForPartnerRegion(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }


        /// <summary>
        /// Adds the region from p3 to the partner and group filter, mirroring GetPartnerArea but
        /// with Convert.ToInt32.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CustomQueryForPartnerArea")]
        public HttpResponseMessage CustomQueryForPartnerArea(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.PartnerId = Convert.ToInt32(record.p1);
                model.GroupId = Convert.ToInt32(record.p2);
                model.RegionId = Convert.ToInt32(record.p3);

                return Service.CustomQueryForPartnerArea(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// The partner channel query is keyed by organization and the partner id from p1.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CustomQueryPartnerChannel")]
        public HttpResponseMessage CustomQueryPartnerChannel(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.PartnerId = Convert.ToInt32(record.p1);

                return Service.CustomQueryPartnerChannel(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }


        /// <summary>
        /// GetMontMonxDetail is called with the organization and the partner from p1.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetMontMonxDetail")]
        public HttpResponseMessage GetMontMonxDetail(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.PartnerId = Convert.ToInt32(record.p1);

                return Service.GetMontMonxDetail(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Organization-only model; no partner filter is read.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetPartner")]
        public HttpResponseMessage GetPartner(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);

                return Service.GetPartner(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Takes the same organization and partner inputs as GetMontMonxDetail, here calling
        /// GetMonxMontHeader.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetMonxMontHeader")]
        public HttpResponseMessage GetMonxMontHeader(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.PartnerId = Convert.ToInt32(record.p1);

                return Service.GetMonxMontHeader(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// p1 is converted into BankCode rather than a partner id.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetBankFormatHeader")]
        public HttpResponseMessage GetBankFormatHeader(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.BankCode = Convert.ToInt32(record.p1);

                return Service.GetBankFormatHeader(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Organization and partner inputs, for the GetMonxMontHeaderPrc variant of the header
        /// query.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetMonxMontHeaderPrc")]
        public HttpResponseMessage GetMonxMontHeaderPrc(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.PartnerId = Convert.ToInt32(record.p1);

                return Service.GetMonxMontHeaderPrc(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Organization and partner inputs for GetMonxMontData.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetMonxMontData")]
        public HttpResponseMessage GetMonxMontData(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.PartnerId = Convert.ToInt32(record.p1);

                return Service.GetMonxMontData(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Takes the same BankCode conversion from p1 as GetBankFormatHeader, for the detail rows.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetBankFormatDetail")]
        public HttpResponseMessage GetBankFormatDetail(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.BankCode = Convert.ToInt32(record.p1);

                return Service.GetBankFormatDetail(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// AgentDTO pass-through to GetChannelPartner.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetChannelPartner")]
        public HttpResponseMessage GetChannelPartner(AgentDTO model)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetChannelPartner(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// AgentDTO pass-through to GetChannelAgentPartner.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetChannelAgentPartner")]
        public HttpResponseMessage GetChannelAgentPartner(AgentDTO model)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetChannelAgentPartner(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Payment modes are filtered by organization and by the sub-product code from p1.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetPaymentMode")]
        public HttpResponseMessage GetPaymentMode(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.SubProductCode = Convert.ToInt32(record.p1);

                return Service.GetPaymentMode(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Organization-only model, converted with the extension.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetDocHeaderCNIC")]
        public HttpResponseMessage GetDocHeaderCNIC(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = record.o.ToInt32();

                return Service.GetDocHeaderCNIC(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Organization-only model for GetDocClientPhone, with the same shape as GetDocHeaderCNIC.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetDocClientPhone")]
        public HttpResponseMessage GetDocClientPhone(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = record.o.ToInt32();

                return Service.GetDocClientPhone(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// BankAccountCode is copied from p1 as text and not converted to a number.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetBankBranchCode")]
        public HttpResponseMessage GetBankBranchCode(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = record.o.ToInt32();
                model.BankAccountCode = record.p1;

                return Service.GetBankBranchCode(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Only the organization id is passed to GetDocumentAttachment.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetDocumentAttachment")]
        public HttpResponseMessage GetDocumentAttachment(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);

                return Service.GetDocumentAttachment(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// p1 is converted to the application id, and p2 is kept as the DocType string.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetMappedAttachmentTypes")]
        public HttpResponseMessage GetMappedAttachmentTypes(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.p1);
                model.DocType = record.p2;

                return Service.GetMappedAttachmentTypes(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// The field layout is shifted against GetMappedAttachmentTypes: AppId comes from a rather
        /// than p1, and DocType from p1 rather than p2.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetMappedAttachmentTypesForUnderwriting")]
        public HttpResponseMessage GetMappedAttachmentTypesForUnderwriting(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.a);
                model.DocType = record.p1;

                return Service.GetMappedAttachmentTypesForUnderwriting(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Organization-only model for GetExcelReport.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetExcelReport")]
        public HttpResponseMessage GetExcelReport(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                return Service.GetExcelReport(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Adds the partner converted from p1 to the organization filter.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CustomQueryForExcelChild")]
        public HttpResponseMessage CustomQueryForExcelChild(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.PartnerId = Convert.ToInt32(record.p1);
                return Service.CustomQueryForExcelChild(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Organization-only model for GetMandatoryFIeldsSetup.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetMandatoryFIeldsSetup")]
        public HttpResponseMessage GetMandatoryFIeldsSetup(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                return Service.GetMandatoryFIeldsSetup(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Main product from p1 and sub-product from p2 are both converted unconditionally, so
        /// neither may be an empty string.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetMinMaxAdhocContribution")]
        public HttpResponseMessage GetMinMaxAdhocContribution(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.MainProductCode = Convert.ToInt32(record.p1);
                model.SubProductCode = Convert.ToInt32(record.p2);
                return Service.GetMinMaxAdhocContribution(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Organization-only model for GetCompensationType.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetCompensationType")]
        public HttpResponseMessage GetCompensationType(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);

                return Service.GetCompensationType(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// p1 is converted to the application id alongside the organization.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetSavedDocumentTypeAttachmentTypes")]
        public HttpResponseMessage GetSavedDocumentTypeAttachmentTypes(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.p1);

                return Service.GetSavedDocumentTypeAttachmentTypes(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Organization-only model for GetIFRS17Group.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetIFRS17Group")]
        public HttpResponseMessage GetIFRS17Group(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);

                return Service.GetIFRS17Group(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// p1 is converted into BranchId, the only place in this class that sets that property.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetPolicyNo")]
        public HttpResponseMessage GetPolicyNo(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.BranchId = Convert.ToInt32(record.p1);

                return Service.GetPolicyNo(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }


        /// <summary>
        /// Organization and partner filter for CustomQueryForPartnerStatusMap.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CustomQueryForPartnerStatusMap")]
        public HttpResponseMessage CustomQueryForPartnerStatusMap(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.PartnerId = Convert.ToInt32(record.p1);

                return Service.CustomQueryForPartnerStatusMap(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Takes the same inputs as the status-map query, routed to CustomQueryForPartnerBankMap.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CustomQueryForPartnerBankMap")]
        public HttpResponseMessage CustomQueryForPartnerBankMap(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.PartnerId = Convert.ToInt32(record.p1);

                return Service.CustomQueryForPartnerBankMap(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Takes the same inputs as the status-map query, routed to
        /// CustomQueryForPartnerProductMap.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CustomQueryForPartnerProductMap")]
        public HttpResponseMessage CustomQueryForPartnerProductMap(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.PartnerId = Convert.ToInt32(record.p1);

                return Service.CustomQueryForPartnerProductMap(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Organization-only model for CustomQueryForMobileHeader.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CustomQueryForMobileHeader")]
        public HttpResponseMessage CustomQueryForMobileHeader(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);                

                return Service.CustomQueryForMobileHeader(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// ContainerId is copied from p1 as a string, without conversion.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CustomQueryForMobileDetail")]
        public HttpResponseMessage CustomQueryForMobileDetail(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.ContainerId = record.p1;

                return Service.CustomQueryForMobileDetail(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Organization-only model for GetAllContainerFields.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAllContainerFields")]
        public HttpResponseMessage GetAllContainerFields(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);

                return Service.GetAllContainerFields(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Organization-only model for GetOrganizationDescriptionData.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetOrganizationDescriptionData")]
        public HttpResponseMessage GetOrganizationDescriptionData(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);

                return Service.GetOrganizationDescriptionData(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Organization-only model for GetOrganizationDataforMortalityRate.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetOrganizationDataforMortalityRate")]
        public HttpResponseMessage GetOrganizationDataforMortalityRate(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);

                return Service.GetOrganizationDataforMortalityRate(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// DOC_PRINTING_CODE is kept as the p1 text, and the application id is converted from p2.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetDocPrintingDetailData")]
        public HttpResponseMessage GetDocPrintingDetailData(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.DOC_PRINTING_CODE = record.p1;
                model.AppId = Convert.ToInt32(record.p2);
                return Service.GetDocPrintingDetailData(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// GroupCode is copied from p1 without conversion.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetIndustryGroupDetailData")]
        public HttpResponseMessage GetIndustryGroupDetailData(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.GroupCode = record.p1;
                return Service.GetIndustryGroupDetailData(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// LossTypeCode is taken from p1 as text and the application id from p2, matching the
        /// layout of GetDocPrintingDetailData.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetBenefitTypesDetailData")]
        public HttpResponseMessage GetBenefitTypesDetailData(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.LossTypeCode = record.p1;
                model.AppId = Convert.ToInt32(record.p2);
                return Service.GetBenefitTypesDetailData(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// The only action with no parameters: nothing from the request body is bound or used.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetCountry")]
        public HttpResponseMessage GetCountry()
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                return Service.GetCountry();
            });

            return RestApi.GetResponse(Get_Logic);
        }


        /// <summary>
        /// AppId comes from a and DOC_PRINTING_CODE from p1, the same sourcing as
        /// GetMappedAttachmentTypesForUnderwriting uses for AppId.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetSubProductMapping")]
        public HttpResponseMessage GetSubProductMapping(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();

                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.a);
                model.DOC_PRINTING_CODE = record.p1;

                return Service.GetSubProductMapping(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// Organization and application, taken from o and a, are the only filters.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAllSubProdct")]
        public HttpResponseMessage GetAllSubProdct(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();

                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.a);

                return Service.GetAllSubProdct(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }

        /// <summary>
        /// p1 is converted into BankCode, as in the bank format actions.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetTransactionCodes")]
        public HttpResponseMessage GetTransactionCodes(CommonParamsOrgDTO record)
        {
            ControllerLogic Get_Logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();

                model.OrgId = Convert.ToInt32(record.o);
                model.BankCode = Convert.ToInt32(record.p1);

                return Service.GetTransactionCodes(model);
            });

            return RestApi.GetResponse(Get_Logic);
        }
    }
}
