/*
 * Exposes a set of authorized Web API actions under api/CommonParamsGLAS. Most actions take posted
 * text fields (o, a, b, p1 to p12) or a whole DTO, turn them into a typed parameter model, and
 * pass it to one service instance. Each action wraps its work in a delegate and hands it to a
 * shared RestApiHandler, which invokes it and builds the HTTP response. The text-to-number
 * conversions therefore run inside the delegate, not before it. Two actions also touch the file
 * system: one saves an uploaded attachment under PdfAttachment_Docs before recording its path
 * through the service, and the other serves a file from that folder only if the requested path
 * resolves inside it.
 */
using System;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Http;
using System.Net.Http;
using System.Collections.Specialized;
using System.Web.Http;

using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;

using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.CyveNo;

using System.Web.UI;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Models.CyveNo;

namespace FenleRex.WelneLix.Controllers
{

    /// <summary>
    /// Every action below carries its own [Authorize] attribute, and the class itself has none, so
    /// an action added without the attribute would not require authorization. The prefix combines
    /// with each action's Route to form URLs such as api/CommonParamsGLAS/GetRegions.
    /// </summary>
    [RoutePrefix("api/CommonParamsGLAS")]
    public class CommonParamsGLASController : ApiController
    {

        /// <summary>
        /// Created together with the controller. ASP.NET Web API builds a new controller per
        /// request by default, so this instance is normally not shared between requests. Nearly
        /// every action routes its data call through it; CalculateContributionOnSA, CloneProduct
        /// and GetRelationCodeForSelfRelation call other classes instead.
        /// </summary>
        private CommonParamsGLASService Service = new CommonParamsGLASService();

        /// <summary>
        /// Turns a ControllerLogic or FileDownload delegate into the HttpResponseMessage that each
        /// action returns. The delegate body runs only when this handler invokes it.
        /// </summary>
        private RestApiHandler RestApi = new RestApiHandler();


        [Authorize]
        [HttpPost]
        [Route("GetOrgParameterNew")]
        public HttpResponseMessage GetOrgParameterNew(BaseDTO model)
        {
            // The whole BaseDTO goes to the service unchanged, so any field mapping for this
            // lookup happens in the service rather than here.
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetOrgParameterNew(model));
            return RestApi.GetResponse(actionLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("GetRegions")]
        public HttpResponseMessage GetRegions(CommonParamsOrgDTO record)
        {
            // The lambda body runs only when GetResponse invokes it, so a conversion failure
            // inside it is raised there and not in the action before the call.
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                // This uses the ToInt32 extension rather than Convert.ToInt32, so empty or null
                // text is handled by that extension's rules. Actions in this class mix the two
                // styles, and the same field can behave differently from one action to the next.
                Parameters.OrgId = record.o.ToInt32();
                return Service.GetRegions(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("SaveBeniftMappingAttachment")]
        public HttpResponseMessage SaveBeniftMappingAttachment()
        {
            // The action declares no parameters; the multipart form fields and the uploaded file
            // are read straight from the current ASP.NET request.
            HttpRequest httpRequest = HttpContext.Current.Request;
            NameValueCollection forms = httpRequest.Form;


            CommonParamsDataModel model = new CommonParamsDataModel();
            // Convert.ToInt32 returns 0 for a missing field (null) and throws FormatException for
            // non-numeric text. These conversions run outside any delegate and before the file is
            // handled, so a bad value stops the request before anything is written to disk.
            model.OrgId = Convert.ToInt32(forms["org_id"]);
            model.BenefitCode = Convert.ToInt32(forms["BENEFIT_CODE"]);

            // Stays empty when the request carries no file, and the service call below still
            // receives that empty string as the path.
            String filepath = String.Empty;

            // Only the first posted file is handled; any further files in the same request are
            // ignored.
            if (httpRequest.Files.Count > 0)
            {
                string path = "/PdfAttachment_Docs";
                HttpPostedFile myFile = httpRequest.Files[0];
                // Resolves to the application's PdfAttachment_Docs folder, the same folder the
                // download action below serves files from.
                path = HttpContext.Current.Server.MapPath("~/" + path);
                if (!Directory.Exists(path))
                {
                    // CreateDirectory is only reached when the folder is missing; the folder is
                    // created once and reused by later uploads.
                    Directory.CreateDirectory(path);
                }
                // GetFileName drops any directory part the client sent with the name, so only the
                // bare file name is used to build the stored name.
                var uploadedName = Path.GetFileName(myFile.FileName);
                var ext = Path.GetExtension(uploadedName);
                // Everything before the last dot becomes the base name and the extension keeps its
                // dot. For example, "my plan.v2.pdf" gives ext ".pdf" and base name "my plan.v2".
                var indexOf = uploadedName.LastIndexOf(".");
                var fName = uploadedName.Substring(0, indexOf);
                // Spaces become underscores, so "my plan.v2" turns into "my_plan.v2". Combined
                // with the suffix below, the stored file becomes my_plan.v2_ followed by the 32
                // hex digits of the GUID in "N" format, then .pdf.
                if (fName.Contains(" "))
                {
                    fName = fName.Replace(" ", "_");
                }

                // The stored path is the uploaded name with a generated suffix, so a second upload
                // with the same name is saved as a separate file.
                filepath = path + "/" + fName + "_" + Guid.NewGuid().ToString("N") + ext;
                // Runs after the target path is built but before SaveAs, so whatever this check
                // enforces is applied before any bytes reach the disk.
                ProjectGlobalValues.ValidateFile(myFile);
                // The saved location is the full server path, and that full path is what gets
                // passed to the service.
                myFile.SaveAs(filepath);

            }

            // By the time this delegate runs, the file is already saved, so a failure in the
            // service call does not remove the file from disk.
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {

                // Records the attachment path against the OrgId and BenefitCode read from the form
                // above.
                Service.SaveBeniftMappingAttachments(model, filepath);

                // The fixed text is the delegate's result, so it is returned only if the service
                // call completes without throwing.
                return "Benifit Update Successfully";
            });
            return RestApi.GetResponse(actionLogic);
        }


        [Authorize]
        [HttpGet]
        [Route("DownloadBenifitMappingAttachment/{PATH}")]
        public HttpResponseMessage DownloadBenifitMappingAttachment(string PATH)
        {

            // The base folder is resolved to an absolute, normalized path so it can be compared
            // with the resolved request path.
            string baseFolder = Path.GetFullPath(HttpContext.Current.Server.MapPath("~/PdfAttachment_Docs"));
            // Path.Combine returns PATH itself when PATH is rooted, and GetFullPath collapses ".."
            // segments. The check below therefore compares the location the file would really be
            // read from, not the raw text.
            string DownloadPath = Path.GetFullPath(Path.Combine(baseFolder, PATH ?? String.Empty));
            // The trailing separator makes the comparison match only entries inside the folder. A
            // sibling folder such as "PdfAttachment_Docs_old" shares the same leading text but
            // does not start with "PdfAttachment_Docs" plus a separator.
            string basePrefix = baseFolder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // The comparison ignores case, matching Windows path rules. For example, "a.pdf"
            // resolves to base\a.pdf and passes, while "..\x.pdf" resolves to the parent folder
            // and fails.
            if (!DownloadPath.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase))
            {
                // The request is rejected with 400 Bad Request before any download delegate is
                // built, so no file is read for a path outside the folder.
                throw new HttpResponseException(HttpStatusCode.BadRequest);
            }


            // The delegate only returns the already-checked absolute path; reading the file and
            // building the response are left to GetFile.
            var actionLogic = new RestApiHandler.FileDownload(() => DownloadPath);
            return RestApi.GetFile(actionLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("GetOccupationData")]
        public HttpResponseMessage GetOccupationData(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                // Convert.ToInt32 is used here, so a null o yields OrgId 0.
                Parameters.OrgId = Convert.ToInt32(record.o);
                // The guard matters because Convert.ToInt32("") throws FormatException, while
                // Convert.ToInt32(null) would give 0. With the guard, an empty or missing p1
                // leaves OccupationGroupCode at the model's initial value.
                if (!string.IsNullOrEmpty(record.p1))
                    Parameters.OccupationGroupCode = Convert.ToInt32(record.p1);

                return Service.GetOccupationData(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetExclusionsForGHBenefits")]
        public HttpResponseMessage GetExclusionsForGHBenefits(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                // AppId comes from field a and BenefitCode from p1 through the ToInt32 extension,
                // while OrgId uses Convert.ToInt32. The next action maps the same three fields
                // with Convert.ToInt32 only.
                Parameters.AppId = record.a.ToInt32();
                Parameters.BenefitCode = record.p1.ToInt32();
                return Service.GetExclusionsForGHBenefits(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetConditionsForGHBenefits")]
        public HttpResponseMessage GetConditionsForGHBenefits(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                // Unlike the previous action, all three fields go through Convert.ToInt32, so
                // non-numeric text in a or p1 throws FormatException inside the delegate.
                Parameters.AppId = Convert.ToInt32(record.a);
                Parameters.BenefitCode = Convert.ToInt32(record.p1);
                return Service.GetConditionsForGHBenefits(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetClient")]
        public HttpResponseMessage GetClient(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                // p1 is passed through as text without conversion.
                Parameters.ClientType = record.p1;
                return Service.GetClient(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetILClientForPR")]
        public HttpResponseMessage GetILClientForPR(ProvisionalReceiptILHeaderDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // The DTO goes to the service as received, without building a
                // CommonParamsDataModel.
                return Service.GetILClientForPR(record);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetClientBankDetail")]
        public HttpResponseMessage GetClientBankDetail(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                // Here p1 is read as a number, while in GetClient the same field is text; each
                // action gives p1 its own meaning.
                Parameters.ClientCode = Convert.ToInt32(record.p1);
                return Service.GetClientBankDetail(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetClientforReports")]
        public HttpResponseMessage GetClientforReports(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                // PROCESS_TYPE takes p1 as raw text.
                Parameters.PROCESS_TYPE = record.p1;
                return Service.GetClientforReports(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetClientAgentWise")]
        public HttpResponseMessage GetClientAgentWise(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                // The agent value from p1 must be numeric for Convert.ToInt32; in
                // GetAgentSupervisorHierarchyComplete and GetProducerPolicies the agent value is
                // kept as text instead.
                Parameters.AGENT_ID = Convert.ToInt32(record.p1);
                return Service.GetClientAgentWise(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpGet]
        [Route("GetShareAgent")]
        public HttpResponseMessage GetShareAgent(string o)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                // Convert.ToInt32 gives 0 for null text and throws FormatException for non-numeric
                // text.
                Parameters.OrgId = Convert.ToInt32(o);

                return Service.GetShareAgent(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetReInsurer")]
        public HttpResponseMessage GetReInsurer(BaseDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetReInsurer(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetBroker")]
        public HttpResponseMessage GetBroker(BaseDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetBroker(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetAlterationTypes")]
        public HttpResponseMessage GetAlterationTypes(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.AppId = Convert.ToInt32(record.p1);
                // p2 is passed through RestApiHandler.GetDecodedValue before it is stored, unlike
                // every other field in this action, which is converted or copied directly.
                Parameters.LoggedUserId = RestApiHandler.GetDecodedValue(record.p2);
                return Service.GetAlterationTypes(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetNonFinancialActivities")]
        public HttpResponseMessage GetNonFinancialActivities(BaseDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetNonFinancialActivities(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetNonFinancialSubActivities")]
        public HttpResponseMessage GetNonFinancialSubActivities(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                // ActivityCode keeps p1 as text.
                Parameters.ActivityCode = record.p1;

                return Service.GetNonFinancialSubActivities(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetBranchCurrency")]
        public HttpResponseMessage GetBranchCurrency(BaseDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // The model is forwarded as received; the block body is equivalent to the
                // expression-bodied lambdas used elsewhere.
                return Service.GetBranchCurrency(model);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetClientDesignation")]
        public HttpResponseMessage GetClientDesignation(ClientDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // The client-related lookups in this group all take a ClientDTO and forward it
                // unchanged.
                return Service.GetClientDesignation(model);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetClientEmployee")]
        public HttpResponseMessage GetClientEmployee(ClientDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetClientEmployee(model);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetClientBU")]
        public HttpResponseMessage GetClientBU(ClientDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetClientBU(model);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetClientCategory")]
        public HttpResponseMessage GetClientCategory(ClientDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetClientCategory(model);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetProductExclusions")]
        public HttpResponseMessage GetProductExclusions(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                // Exclusions are looked up by OrgId and SubProductCode only; the main product code
                // is not sent.
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.SubProductCode = Convert.ToInt32(record.p1);
                return Service.GetProductExclusions(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetGlProductCreditShieldTag")]
        public HttpResponseMessage GetGlProductCreditShieldTag(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // This action fills a DocumentHeaderModel rather than CommonParamsDataModel, and
                // its product codes are copied from p1 and p2 as text with no numeric conversion.
                var Parameters = new DocumentHeaderModel();
                Parameters.OrgId = Convert.ToInt32(record.o);

                Parameters.MainProductCode = record.p1;
                Parameters.SubProductCode = record.p2;
              
                // The service method is GetProductCreditShieldTag, while the route and action
                // names carry a Gl prefix.
                return Service.GetProductCreditShieldTag(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetProductConditions")]
        public HttpResponseMessage GetProductConditions(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                // Both fields go through the ToInt32 extension rather than Convert.ToInt32.
                Parameters.OrgId = record.o.ToInt32();
                Parameters.SubProductCode = record.p1.ToInt32();
                return Service.GetProductConditions(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetProductCharges")]
        public HttpResponseMessage GetProductCharges(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                // Here p1 is the main product code and p2 the sub product code. In GetSubProduct,
                // by contrast, p1 becomes AppId, so the positional layout differs between actions.
                Parameters.MainProductCode = Convert.ToInt32(record.p1);
                Parameters.SubProductCode = Convert.ToInt32(record.p2);
                return Service.GetProductCharges(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetProductBenefits")]
        public HttpResponseMessage GetProductBenefits(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();

                Parameters.OrgId = Convert.ToInt32(record.o);
                // AppId is read from field a here, whereas many other actions read AppId from p1.
                Parameters.AppId = Convert.ToInt32(record.a);
                Parameters.MainProductCode = Convert.ToInt32(record.p1);
                Parameters.SubProductCode = Convert.ToInt32(record.p2);

                return Service.GetProductBenefits(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetProductAgeBase")]
        public HttpResponseMessage GetProductAgeBase(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.AppId = Convert.ToInt32(record.a);
                Parameters.MainProductCode = Convert.ToInt32(record.p1);
                Parameters.SubProductCode = Convert.ToInt32(record.p2);

                return Service.GetProductAgeBase(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubProduct")]
        public HttpResponseMessage GetSubProduct(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                // AppId is required here: Convert.ToInt32 throws on non-numeric p1. The fields
                // that follow are each optional.
                Parameters.AppId = Convert.ToInt32(record.p1);

                // Each optional field is converted only when it is non-empty, so omitting p2 to p5
                // leaves MainProductCode, ChannelId, ModelId and PartnerId at the model's initial
                // values. Sending "" therefore does not throw.
                if (!string.IsNullOrEmpty(record.p2))
                    Parameters.MainProductCode = Convert.ToInt32(record.p2);

                if (!string.IsNullOrEmpty(record.p3))
                    Parameters.ChannelId = Convert.ToInt32(record.p3);

                if (!string.IsNullOrEmpty(record.p4))
                    Parameters.ModelId = Convert.ToInt32(record.p4);

                if (!string.IsNullOrEmpty(record.p5))
                    Parameters.PartnerId = Convert.ToInt32(record.p5);

                return Service.GetSubProduct(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubProductAgainstMainProduct")]
        public HttpResponseMessage GetSubProductAgainstMainProduct(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                // The first three fields use the ToInt32 extension, and the optional p3 and p4
                // below use a null-or-empty guard with Convert.ToInt32, in the same way as
                // GetSubProduct.
                Parameters.OrgId = record.o.ToInt32();
                Parameters.AppId = record.p1.ToInt32();
                Parameters.MainProductCode = record.p2.ToInt32();
                if (!string.IsNullOrEmpty(record.p3))
                    Parameters.ChannelId = Convert.ToInt32(record.p3);

                if (!string.IsNullOrEmpty(record.p4))
                    Parameters.ModelId = Convert.ToInt32(record.p4);

                return Service.GetSubProductAgainstMainProduct(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("CalculateContributionOnSA")]
        public HttpResponseMessage CalculateContributionOnSA(CommonParamsDataModelForPost record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {

                // The posted record goes directly to a static IllustrationService method,
                // bypassing the Service field and any field mapping in this controller.
                return IllustrationService.CalculateContributionOnSA(record);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetBenefits")]
        public HttpResponseMessage GetBenefits(BaseDTO model)
        {
            // Every field of the BaseDTO is interpreted by the service.
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetBenefits(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetBenefitWiseRidersAndPlans")]
        public HttpResponseMessage GetBenefitWiseRidersAndPlans(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.AppId = Convert.ToInt32(record.p1);
                Parameters.MainProductCode = Convert.ToInt32(record.p2);
                // p2 and p3 must both be numeric; only CalculationOrder is optional.
                Parameters.SubProductCode = Convert.ToInt32(record.p3);
                // Both an empty value and the literal text "null" skip the conversion. For
                // example, p4 = "null" leaves CalculationOrder at the model's initial value, while
                // p4 = "3" sets it to 3.
                if (!string.IsNullOrEmpty(record.p4) && record.p4 != "null")
                    Parameters.CalculationOrder = Convert.ToInt32(record.p4);
                return Service.GetBenefitWiseRidersAndPlans(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetDocPrinting")]
        public HttpResponseMessage GetDocPrinting(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                // DocType is text from p1; p2 and p3 become AppId and SubProductCode.
                Parameters.DocType = record.p1;
                Parameters.AppId = Convert.ToInt32(record.p2);
                Parameters.SubProductCode = Convert.ToInt32(record.p3);

                return Service.GetDocPrinting(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetStandardTreaty")]
        public HttpResponseMessage GetStandardTreaty(BaseDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // The posted record is passed to Sanitizer.SanitizeObject before the service
                // receives it. This happens inside the delegate, so it runs only when GetResponse
                // invokes the logic.
                Sanitizer.SanitizeObject(record);

                return Service.GetStandardTreaty(record);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetProductPaymentMode")]
        public HttpResponseMessage GetProductPaymentMode(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                // All three fields use the ToInt32 extension.
                Parameters.OrgId = record.o.ToInt32();
                Parameters.AppId = record.p1.ToInt32();
                Parameters.SubProductCode = record.p2.ToInt32();

                return Service.GetProductPaymentMode(Parameters);
                });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetProductCommissionAgencyType")]
        public HttpResponseMessage GetProductCommissionAgencyType(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                // The product fields here follow the order p1 AppId, p2 main product, p3 sub
                // product. GetProductCommissionRate below uses the same order and adds p4 and p5.
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.AppId = Convert.ToInt32(record.p1);
                Parameters.MainProductCode = Convert.ToInt32(record.p2);
                Parameters.SubProductCode = Convert.ToInt32(record.p3);
                return Service.GetProductCommissionAgencyType(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetProductCommissionRate")]
        public HttpResponseMessage GetProductCommissionRate(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.AppId = Convert.ToInt32(record.p1);
                Parameters.MainProductCode = Convert.ToInt32(record.p2);
                Parameters.SubProductCode = Convert.ToInt32(record.p3);
                Parameters.GrossContribution = Convert.ToDouble(record.p4);
                // AgencyType is copied from p5 as text.
                Parameters.AgencyType = record.p5;

                // Sanitization runs on the built model after every field is assigned, so it sees
                // the converted values rather than the raw posted record.
                Sanitizer.SanitizeObject(Parameters);

                return Service.GetProductCommissionRate(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetFreezedPeriod")]
        public HttpResponseMessage GetFreezedPeriod(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = record.o.ToInt32();
                Parameters.AppId = record.p1.ToInt32();
                Parameters.BranchId = record.p2.ToInt32();

                // As in the commission-rate action, the model is sanitized after all fields are
                // set.
                Sanitizer.SanitizeObject(Parameters);

                // This route calls the underwriting variant of the freeze-period lookup, and
                // GetClaimFreezedPeriod below calls the claim variant with the same three fields.
                return Service.GetFreezedPeriodUnderwriting(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetClaimFreezedPeriod")]
        public HttpResponseMessage GetClaimFreezedPeriod(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.AppId = Convert.ToInt32(record.p1);
                Parameters.BranchId = Convert.ToInt32(record.p2);

                // The fields are identical to GetFreezedPeriod but converted with Convert.ToInt32
                // instead of the extension, so null text gives 0 here.
                Sanitizer.SanitizeObject(Parameters);
                return Service.GetFreezedPeriodClaim(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetClientSalarySlab")]
        public HttpResponseMessage GetClientSalarySlab(ClientDTO model)
        {
            // The salary-slab lookup takes a ClientDTO and forwards it unchanged.
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetClientSalarySlab(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetTreatyBenefitMapping")]
        public HttpResponseMessage GetTreatyBenefitMapping(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                // p1 feeds TreatyDetailCode and p2 feeds BenefitCode; both must be numeric.
                Parameters.TreatyDetailCode = Convert.ToInt32(record.p1);
                Parameters.BenefitCode = Convert.ToInt32(record.p2);
                return Service.GetTreatyBenefitMapping(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetProductExpenseMarginRate")]
        public HttpResponseMessage GetProductExpenseMarginRate(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = record.o.ToInt32();
                Parameters.MainProductCode = record.p1.ToInt32();
                Parameters.SubProductCode = record.p2.ToInt32();
                // TotalPerson and ExpenseMarginCode come from p3 and p4, after the two product
                // codes in p1 and p2, all through the ToInt32 extension.
                Parameters.TotalPerson = record.p3.ToInt32();
                Parameters.ExpenseMarginCode = record.p4.ToInt32();

                return Service.GetProductExpenseMarginRate(Parameters);
                });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetExpenseMarginRate")]
        public HttpResponseMessage GetExpenseMarginRate(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                // This variant looks up the rate by margin code alone, with no product codes or
                // person count.
                Parameters.ExpenseMarginCode = Convert.ToInt32(record.p1);

                return Service.GetExpenseMarginRate(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetAgentIdForLoggedInUser")]
        public HttpResponseMessage GetAgentIdForLoggedInUser(BaseDTO model)
        {
            // The user context is taken from the BaseDTO by the service; this action passes
            // nothing else.
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetAgentIdForLoggedInUser(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetAgentSupervisorHierarchy")]
        public HttpResponseMessage GetAgentSupervisorHierarchy(AgentDTO model)
        {
            // AgentDTO is forwarded whole.
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetAgentSupervisorHierarchy(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetAgentSupervisorHierarchyComplete")]
        public HttpResponseMessage GetAgentSupervisorHierarchyComplete(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                // Channel, partner and model come from p1 to p3 in that order and must be numeric.
                // AgentId is kept as p4 text.
                Parameters.ChannelId = Convert.ToInt32(record.p1);
                Parameters.PartnerId = Convert.ToInt32(record.p2);
                Parameters.ModelId = Convert.ToInt32(record.p3);
                Parameters.AgentId = record.p4;
                return Service.GetAgentSupervisorHierarchyComplete(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetAgentHierarchyAgainstChannelPartner")]
        public HttpResponseMessage GetAgentHierarchyAgainstChannelPartner(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                // Field order differs from the previous action: the agent text is in p1, and
                // channel and partner follow in p2 and p3 through the ToInt32 extension.
                Parameters.AgentId = record.p1;
                Parameters.ChannelId = record.p2.ToInt32();
                Parameters.PartnerId = record.p3.ToInt32();

                // The service method name (GetAgentSupervisorHierarchyAgainstChannelPartner)
                // differs from the route name.
                return Service.GetAgentSupervisorHierarchyAgainstChannelPartner(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetAgentSupervisorHierarchyWithDesignationLevel1")]
        public HttpResponseMessage GetAgentSupervisorHierarchyWithDesignationLevel1(AgentDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetAgentSupervisorHierarchyWithDesignationLevel1(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetClientIdForLoggedInUser")]
        public HttpResponseMessage GetClientIdForLoggedInUser(BaseDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetClientIdForLoggedInUser(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetAgentTerminationReason")]
        public HttpResponseMessage GetAgentTerminationReason(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                // p1 is stored in TerminationType as text.
                Parameters.TerminationType = record.p1;

                return Service.GetAgentTerminationReason(Parameters);
            });

            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetAgentLevelChangeReason")]
        public HttpResponseMessage GetAgentLevelChangeReason(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                // The level-change lookup reuses the TerminationType property for its p1 value, in
                // the same way as the termination-reason action above.
                Parameters.TerminationType = record.p1;

                return Service.GetAgentLevelChangeReason(Parameters);
            });

            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetRequirements")]
        public HttpResponseMessage GetRequirements(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                // The requirement list depends only on OrgId and the AppId taken from p1.
                Parameters.AppId = Convert.ToInt32(record.p1);
                return Service.GetRequirements(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubProductRequirementDetail")]
        public HttpResponseMessage GetSubProductRequirementDetail(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.AppId = Convert.ToInt32(record.p1);
                Parameters.MainProductCode = Convert.ToInt32(record.p2);
                Parameters.SubProductCode = Convert.ToInt32(record.p3);
                // HDCode stays as text, while the three numeric fields before it must convert.
                Parameters.HDCode = record.p4;
              
                return Service.GetSubProductRequirementDetail(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("SetCustomQueryForProductCategory")]
        public HttpResponseMessage SetCustomQueryForProductCategory(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.MainProductCode = Convert.ToInt32(record.p1);
                Parameters.SubProductCode = Convert.ToInt32(record.p2);
                // Despite the Set prefix, this action passes only product codes and returns
                // whatever the service yields.
                return Service.SetCustomQueryForProductCategory(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetTreatyRequirementDetail")]
        public HttpResponseMessage GetTreatyRequirementDetail(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.AppId = Convert.ToInt32(record.p1);
                // Treaty and treaty-detail codes come from p2 and p3; HDCode is p4 text, mirroring
                // GetSubProductRequirementDetail's layout with treaty fields in place of product
                // fields.
                Parameters.TreatyCode = Convert.ToInt32(record.p2);
                Parameters.TreatyDetailCode = Convert.ToInt32(record.p3);
                Parameters.HDCode = record.p4;                

                return Service.GetTreatyRequirementDetail(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubProductExclusion")]
        public HttpResponseMessage GetSubProductExclusion(ProductDTO model)
        {
            // The product-setup lookups from here on take a ProductDTO and forward it unchanged,
            // each to the service method of the same name.
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetSubProductExclusion(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubProductCondition")]
        public HttpResponseMessage GetSubProductCondition(ProductDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetSubProductCondition(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubProductCommissionRates")]
        public HttpResponseMessage GetSubProductCommissionRates(ProductDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetSubProductCommissionRates(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubProducFundMapping")]
        public HttpResponseMessage GetSubProducFundMapping(ProductDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetSubProducFundMapping(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubProducTakafulRates")]
        public HttpResponseMessage GetSubProducTakafulRates(ProductDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetSubProducTakafulRates(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubProductPremiumHead")]
        public HttpResponseMessage GetSubProductPremiumHead(ProductDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetSubProductPremiumHead(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubProductHeaderExpense")]
        public HttpResponseMessage GetSubProductHeaderExpense(ProductDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetSubProductHeaderExpense(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubProductPremiumDetail")]
        public HttpResponseMessage GetSubProductPremiumDetail(ProductDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetSubProductPremiumDetail(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubProductDetailExpense")]
        public HttpResponseMessage GetSubProductDetailExpense(ProductDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetSubProductDetailExpense(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubProductQuestionMapping")]
        public HttpResponseMessage GetSubProductQuestionMapping(ProductDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetSubProductQuestionMapping(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubProductBenefitQuestionMapping")]
        public HttpResponseMessage GetSubProductBenefitQuestionMapping(ProductDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetSubProductBenefitQuestionMapping(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetProcessTypeQuestionMapping")]
        public HttpResponseMessage GetProcessTypeQuestionMapping(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.AppId = Convert.ToInt32(record.p1);
                // ProcessTypeId from p2 together with AppId from p1 selects the mapping; the
                // decision-mapping action below uses the same pair.
                Parameters.ProcessTypeId = Convert.ToInt32(record.p2);
                return Service.GetProcessTypeQuestionMapping(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetProcessTypeDecisionMapping")]
        public HttpResponseMessage GetProcessTypeDecisionMapping(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.AppId = Convert.ToInt32(record.p1);
                Parameters.ProcessTypeId = Convert.ToInt32(record.p2);
                return Service.GetProcessTypeDecisionMapping(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubProductCommissionRatesDetail")]
        public HttpResponseMessage GetSubProductCommissionRatesDetail(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.AppId = Convert.ToInt32(record.p1);
                Parameters.MainProductCode = Convert.ToInt32(record.p2);
                Parameters.SubProductCode = Convert.ToInt32(record.p3);

                // SlabId keeps p4 as text, while the product codes before it are converted.
                Parameters.SlabId = record.p4;
                return Service.GetSubProductCommissionRatesDetail(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("GetProductBenefitMinMaxMapping")]
        public HttpResponseMessage GetProductBenefitMinMaxMapping(CommonParamsDataModelForPost record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();

                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.AppId = Convert.ToInt32(record.p1);
                Parameters.MainProductCode = Convert.ToInt32(record.p2);
                Parameters.SubProductCode = Convert.ToInt32(record.p3);
                // BenefitCode from p4 completes the key: OrgId, AppId, main product, sub product
                // and benefit.
                Parameters.BenefitCode = Convert.ToInt32(record.p4);

                return Service.GetProductBenefitMinMaxMapping(Parameters);
            });
            return RestApi.GetResponse(actionLogic);

        }

        [Authorize]
        [HttpPost]
        [Route("CloneProduct")]
        public HttpResponseMessage CloneProduct(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();

                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.AppId = Convert.ToInt32(record.p1);
                Parameters.MainProductCode = Convert.ToInt32(record.p2);
                // SubProductCodeFrom and SubProductCodeTo come from p3 and p4, giving the source
                // and target sub products under the main product in p2.
                Parameters.SubProductCodeFrom = Convert.ToInt32(record.p3);
                Parameters.SubProductCodeTo = Convert.ToInt32(record.p4);
                // p5 is passed on as unparsed text.
                string JSON = record.p5;
                // A fresh ProductSetupService performs the copy instead of the shared Service
                // field, and its return value, if any, is not used.
                new FenleRex.WelneLix.Services.GLAS.ProductSetupService().CloneProduct(Parameters, JSON);
                // This fixed message is returned only when CloneProduct finishes without throwing.
                return "Product Copied Successfully";
            });
            return RestApi.GetResponse(actionLogic);

        }

        [Authorize]
        [HttpPost]
        [Route("GetSubProductBenefitMapping")]
        public HttpResponseMessage GetSubProductBenefitMapping(ProductDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetSubProductBenefitMapping(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubProductChargesMapping")]
        public HttpResponseMessage GetSubProductChargesMapping(ProductDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetSubProductChargesMapping(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubProductPayments")]
        public HttpResponseMessage GetSubProductPayments(ProductDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetSubProductPayments(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubProductCoverMultiple")]
        public HttpResponseMessage GetSubProductCoverMultiple(ProductDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetSubProductCoverMultiple(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubProductUnderwritingChecks")]
        public HttpResponseMessage GetSubProductUnderwritingChecks(ProductDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetSubProductUnderwritingChecks(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("SetCustomerQueryForBenfitRiderMapping")]
        public HttpResponseMessage SetCustomerQueryForBenfitRiderMapping(ProductDTO model)
        {
            // Despite the Set prefix, this simply hands the ProductDTO to the service and returns
            // its result; the next action does the same for the load-limit variant.
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.SetCustomerQueryForBenfitRiderMapping(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("SetCustomerQueryForLoadLimitSharingRiders")]
        public HttpResponseMessage SetCustomerQueryForLoadLimitSharingRiders(ProductDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.SetCustomerQueryForLoadLimitSharingRiders(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubProductBenefitRates")]
        public HttpResponseMessage GetSubProductBenefitRates(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.AppId = Convert.ToInt32(record.p1);
                Parameters.MainProductCode = Convert.ToInt32(record.p2);
                Parameters.SubProductCode = Convert.ToInt32(record.p3);
                // Rates are keyed by org, AppId, main and sub product, and benefit, all of which
                // must be numeric.
                Parameters.BenefitCode = Convert.ToInt32(record.p4);
                return Service.GetSubProductBenefitRates(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubProductCommissionWiseRatesDetail")]
        public HttpResponseMessage GetSubProductCommissionWiseRatesDetail(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.AppId = Convert.ToInt32(record.p1);
                Parameters.MainProductCode = Convert.ToInt32(record.p2);
                Parameters.SubProductCode = Convert.ToInt32(record.p3);
                // Channel, model and header ids come from p4 to p6. The header action below omits
                // them and stops at the sub product code.
                Parameters.ChannelId = Convert.ToInt32(record.p4);
                Parameters.ModelId = Convert.ToInt32(record.p5);
                Parameters.HeaderId = Convert.ToInt32(record.p6);
                return Service.GetSubProductCommissionWiseRatesDetail(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubProductCommissionWiseRatesHeader")]
        public HttpResponseMessage GetSubProductCommissionWiseRatesHeader(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.AppId = Convert.ToInt32(record.p1);
                Parameters.MainProductCode = Convert.ToInt32(record.p2);
                Parameters.SubProductCode = Convert.ToInt32(record.p3);
                return Service.GetSubProductCommissionWiseRatesHeader(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubProductRatingClass")]
        public HttpResponseMessage GetSubProductRatingClass(ProductDTO model)
        {
            // Rating-class, contribution-index and sum-index lookups all forward the ProductDTO
            // unchanged.
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetSubProductRatingClass(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubProductContributionIndex")]
        public HttpResponseMessage GetSubProductContributionIndex(ProductDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetSubProductContributionIndex(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubProductSumAssuredIndex")]
        public HttpResponseMessage GetSubProductSumAssuredIndex(ProductDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetSubProductSumAssuredIndex(model));
            return RestApi.GetResponse(actionLogic);
        }



        [Authorize]
        [HttpPost]
        [Route("GetGLBankAccountCode")]
        public HttpResponseMessage GetGLBankAccountCode(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = record.o.ToInt32();             
                // VoucherType stays as p1 text, with OrgId from the ToInt32 extension.
                Parameters.VoucherType = record.p1;                

                return Service.GetGLBankAccountCode(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetMedicalEntity")]
        public HttpResponseMessage GetMedicalEntity(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                // ENTITY_TYPE is p1 as text.
                Parameters.ENTITY_TYPE = record.p1;
                
                return Service.GetMedicalEntity(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubBenefitRoomLimit")]
        public HttpResponseMessage GetSubBenefitRoomLimit(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.BenefitCode = Convert.ToInt32(record.p1);
                // BenefitCode and SubBenefitCode come from p1 and p2.
                Parameters.SubBenefitCode = Convert.ToInt32(record.p2);
                return Service.GetSubBenefitRoomLimit(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetBenefitDiseaseMapping")]
        public HttpResponseMessage GetBenefitDiseaseMapping(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.AppId = Convert.ToInt32(record.p1);
                // The disease-mapping, exclusion and condition actions here share the same
                // three-field layout: o, then AppId in p1 and BenefitCode in p2.
                Parameters.BenefitCode = Convert.ToInt32(record.p2);

                return Service.GetBenefitDiseaseMapping(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetBenefitExclusion")]
        public HttpResponseMessage GetBenefitExclusion(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.AppId = Convert.ToInt32(record.p1);
                Parameters.BenefitCode = Convert.ToInt32(record.p2);

                return Service.GetBenefitExclusion(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetBenefitCondition")]
        public HttpResponseMessage GetBenefitCondition(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.AppId = Convert.ToInt32(record.p1);
                Parameters.BenefitCode = Convert.ToInt32(record.p2);

                return Service.GetBenefitCondition(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetTreatyRate")]
        public HttpResponseMessage GetTreatyRate(BaseDTO model)
        {
            // The treaty-setup lookups that follow take a whole DTO (BaseDTO or TreatySetupDTO)
            // and pass it to the service method of the same name without change.
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetTreatyRate(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCountryWiseLoading")]
        public HttpResponseMessage GetCountryWiseLoading(TreatySetupDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetCountryWiseLoading(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetBenefitMapping")]
        public HttpResponseMessage GetBenefitMapping(TreatySetupDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetBenefitMapping(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetClassWiseLoading")]
        public HttpResponseMessage GetClassWiseLoading(TreatySetupDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetClassWiseLoading(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetVolumeDisCount")]
        public HttpResponseMessage GetVolumeDisCount(TreatySetupDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetVolumeDisCount(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetVolumeDisCountDetail")]
        public HttpResponseMessage GetVolumeDisCountDetail(TreatySetupDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetVolumeDisCountDetail(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetClassWiseRates")]
        public HttpResponseMessage GetClassWiseRates(TreatySetupDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetClassWiseRates(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetAgeWiseMedicalBenefits")]
        public HttpResponseMessage GetAgeWiseMedicalBenefits(TreatySetupDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetAgeWiseMedicalBenefits(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetAgeWiseRates")]
        public HttpResponseMessage GetAgeWiseRates(TreatySetupDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetAgeWiseRates(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetFlatRates")]
        public HttpResponseMessage GetFlatRates(TreatySetupDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetFlatRates(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSIWiseRates")]
        public HttpResponseMessage GetSIWiseRates(TreatySetupDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetSIWiseRates(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSIAgeWiseRates")]
        public HttpResponseMessage GetSIAgeWiseRates(TreatySetupDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetSIAgeWiseRates(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetChildAgeRates")]
        public HttpResponseMessage GetChildAgeRates(TreatySetupDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetChildAgeRates(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetBenefitRatesFormula")]
        public HttpResponseMessage GetBenefitRatesFormula(TreatySetupDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetBenefitRatesFormula(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetPoolInsurance")]
        public HttpResponseMessage GetPoolInsurance(TreatySetupDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetPoolInsurance(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetTreatyBroker")]
        public HttpResponseMessage GetTreatyBroker(TreatySetupDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetTreatyBroker(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetPaymentModeLoadingData")]
        public HttpResponseMessage GetPaymentModeLoadingData(BaseDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetPaymentModeLoadingData(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetRequirementDetailData")]
        public HttpResponseMessage GetRequirementDetailData(BaseDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetRequirementDetailData(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetDepartmentsData")]
        public HttpResponseMessage GetDepartmentsData(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                // REQ_DTL_CODE is copied from p1 as text.
                Parameters.REQ_DTL_CODE = record.p1;


                return Service.GetDepartmentsData(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubLedgersAccountWise")]
        public HttpResponseMessage GetSubLedgersAccountWise(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                // SubledgerType is p1 text; GetSubLedgerDetail below adds the code in p2.
                Parameters.SubledgerType = record.p1;

                return Service.GetSubLedgersAccountWise(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubLedgerDetail")]
        public HttpResponseMessage GetSubLedgerDetail(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.SubledgerType = record.p1;
                Parameters.Sl_Code = record.p2;

                return Service.GetSubLedgerDetail(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCustomQueryForClientAddress")]
        public HttpResponseMessage GetCustomQueryForClientAddress(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.AppId = Convert.ToInt32(record.p1);
                // The sub-ledger type and code shift to p2 and p3 here, because p1 carries AppId.
                Parameters.SubledgerType = record.p2;
                Parameters.Sl_Code = record.p3;

                return Service.GetCustomQueryForClientAddress(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetPaymentMode")]
        public HttpResponseMessage GetPaymentMode(BaseDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetPaymentMode(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetTreaty")]
        public HttpResponseMessage GetTreaty(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                // AppId is read from field a, and the treaty type and date format are passed
                // through as p1 and p2 text for the service to apply.
                Parameters.AppId = Convert.ToInt32(record.a);
                Parameters.TreatyType = record.p1;
                Parameters.DateFormat = record.p2;

                return Service.GetTreaty(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("LoadBenefits")]
        public HttpResponseMessage LoadBenefits(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.AppId = Convert.ToInt32(record.a);

                // OrgId and AppId use Convert.ToInt32, while BenefitCode uses the ToInt32
                // extension.
                Parameters.BenefitCode = record.p1.ToInt32();
                return Service.LoadBenefits(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetTreatyBenefitsTypes")]
        public HttpResponseMessage GetTreatyBenefitsTypes(BaseDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetTreatyBenefitsTypes(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetBenefitType")]
        public HttpResponseMessage GetBenefitType(BaseDTO model)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetBenefitType(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("BtnAddNewApplication")]
        public HttpResponseMessage BtnAddNewApplication(BaseDTO model)
        {
            // The DTO is forwarded whole to the service method of the same name.
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.BtnAddNewApplication(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetProducerPolicies")]
        public HttpResponseMessage GetProducerPolicies(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                // AgentId keeps p1 as text.
                Parameters.AgentId = record.p1;

                return Service.GetProducerPolicies(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetRequirementDetails")]
        public HttpResponseMessage GetRequirementDetails(CommonParamsDataModelForPost record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                // The post model is read with the ToInt32 extension for both fields.
                Parameters.OrgId = record.o.ToInt32();
                Parameters.RequirementCode = record.p1.ToInt32();

                return Service.GetRequirementDetails(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetMortality")]
        public HttpResponseMessage GetMortality()
        {
            // The action takes no input; the service call has no arguments.
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetMortality());
            return RestApi.GetResponse(actionLogic);
        }



        [Authorize]
        [HttpPost]
        [Route("GetPeriodsData")]
        public HttpResponseMessage GetPeriodsData(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = record.o.ToInt32();
                // BranchId comes from field b, not from a positional p field.
                Parameters.BranchId = record.b.ToInt32();

                return Service.GetPeriodsData(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("ListOfPendingMemberExcelReport")]
        public HttpResponseMessage ListOfPendingMemberExcelReport(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                // OrgId, BranchId and AppId come from o, b and a. The report filters follow in p1
                // to p7, with only AGENT_ID (p4) and PolicyId (p6) converted to numbers and the
                // others kept as text.
                Parameters.OrgId = record.o.ToInt32();
                Parameters.BranchId = record.b.ToInt32();
                Parameters.AppId = record.a.ToInt32();
                Parameters.AsAtDate = record.p1;
                Parameters.MasterRefNo = record.p2;
                Parameters.AgentName = record.p3;
                Parameters.AGENT_ID = record.p4.ToInt32();
                Parameters.PolicyHolderName = record.p5;
                Parameters.PolicyId = record.p6.ToInt32();
                Parameters.CategoryCode = record.p7;
                return Service.ListOfPendingMemberExcelReport(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetRelationCodeForSelfRelation")]
        public HttpResponseMessage GetRelationCodeForSelfRelation(BaseDTO model)

        {
            // OrgId is turned into text for the static DocHeaderUtility call; the service field is
            // not used.
            var actionLogic = new RestApiHandler.ControllerLogic(() => DocHeaderUtility.GetRelationCodeForSelfRelation(model.OrgId.ToString()));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetIHBenefits")]
        public HttpResponseMessage GetIHBenefits(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.AppId = Convert.ToInt32(record.a);

                // The main product code uses Convert.ToInt32, while the sub product and plan codes
                // use the extension. The same split repeats in every action in this group.
                Parameters.MainProductCode = Convert.ToInt32(record.p1);
                Parameters.SubProductCode = record.p2.ToInt32();
                Parameters.PlanCode = record.p3.ToInt32();

                return Service.GetIHBenefits(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("GetIHSubBenefits")]
        public HttpResponseMessage GetIHSubBenefits(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.AppId = Convert.ToInt32(record.a);

                Parameters.MainProductCode = Convert.ToInt32(record.p1);
                Parameters.SubProductCode = record.p2.ToInt32();
                Parameters.PlanCode = record.p3.ToInt32();
                // The sub-benefit, max-age, exclusion, condition, contribution and family-limit
                // actions here all share this exact mapping of a, p1, p2, p3 and p4, and differ
                // only in the service method called.
                Parameters.BenefitCode = record.p4.ToInt32();
                return Service.GetIHSubBenefits(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("GetIHBenefitMaxAge")]
        public HttpResponseMessage GetIHBenefitMaxAge(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.AppId = Convert.ToInt32(record.a);

                Parameters.MainProductCode = Convert.ToInt32(record.p1);
                Parameters.SubProductCode = record.p2.ToInt32();
                Parameters.PlanCode = record.p3.ToInt32();
                Parameters.BenefitCode = record.p4.ToInt32();
                return Service.GetIHBenefitMaxAge(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetIHExclution")]
        public HttpResponseMessage GetIHExclution(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.AppId = Convert.ToInt32(record.a);

                Parameters.MainProductCode = Convert.ToInt32(record.p1);
                Parameters.SubProductCode = record.p2.ToInt32();
                Parameters.PlanCode = record.p3.ToInt32();
                Parameters.BenefitCode = record.p4.ToInt32();
                return Service.GetIHExclution(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("GetIHCondition")]
        public HttpResponseMessage GetIHCondition(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.AppId = Convert.ToInt32(record.a);

                Parameters.MainProductCode = Convert.ToInt32(record.p1);
                Parameters.SubProductCode = record.p2.ToInt32();
                Parameters.PlanCode = record.p3.ToInt32();
                Parameters.BenefitCode = record.p4.ToInt32();
                return Service.GetIHCondition(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("GetIHBenefitContribution")]
        public HttpResponseMessage GetIHBenefitContribution(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.AppId = Convert.ToInt32(record.a);

                Parameters.MainProductCode = Convert.ToInt32(record.p1);
                Parameters.SubProductCode = record.p2.ToInt32();
                Parameters.PlanCode = record.p3.ToInt32();
                Parameters.BenefitCode = record.p4.ToInt32();
                return Service.GetIHBenefitContribution(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("GetIHBenefitFamilyLimit")]
        public HttpResponseMessage GetIHBenefitFamilyLimit(CommonParamsOrgDTO record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                Parameters.AppId = Convert.ToInt32(record.a);

                Parameters.MainProductCode = Convert.ToInt32(record.p1);
                Parameters.SubProductCode = record.p2.ToInt32();
                Parameters.PlanCode = record.p3.ToInt32();
                Parameters.BenefitCode = record.p4.ToInt32();
                return Service.GetIHBenefitFamilyLimit(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }



        
        [Authorize]
        [HttpPost]
        [Route("GetBundleData")]
        public HttpResponseMessage GetBundleData(BaseDTO model)
        {
            // The bundle lookup forwards the BaseDTO unchanged.
            var actionLogic = new RestApiHandler.ControllerLogic(() => Service.GetBundleData(model));
            return RestApi.GetResponse(actionLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetAttachments")]
        public HttpResponseMessage GetAttachments(CommonParamsDataModelForPost record)
        {
            var actionLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var Parameters = new CommonParamsDataModel();
                Parameters.OrgId = Convert.ToInt32(record.o);
                // The post fields are not read in order: BranchId comes from p2, MainProductCode
                // from p3, and SubProductCode from p12. p1 is not read.
                Parameters.BranchId = Convert.ToInt32(record.p2);
                Parameters.MainProductCode = Convert.ToInt32(record.p3);
                Parameters.SubProductCode = Convert.ToInt32(record.p12);
                Parameters.DocType = record.p5;
                Parameters.DocNo = record.p6;
                Parameters.RecordType = record.p7;
                Parameters.DocYear = record.p8;
                // IssueCount (p9) and ApplicationId (p11) must be numeric; the document type,
                // number, record type, year and endorsement number from p5 to p8 and p10 stay as
                // text.
                Parameters.IssueCount = Convert.ToInt32(record.p9);
                Parameters.EndorsementNo = record.p10;
                Parameters.ApplicationId = Convert.ToInt32(record.p11);

                // TakafulType takes p4 as text and is set last, after the other fields.
                Parameters.TakafulType = record.p4;
                return Service.GetAttachments(Parameters);
            });
            return RestApi.GetResponse(actionLogic);
        }
    }
}
