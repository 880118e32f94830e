/*
 * Serves the authorized `api/CommonParams` Web API endpoints. Most of them turn a loosely named
 * request object into a `CommonParamsDataModel`, pass it to one `CommonParamsService`, and return
 * what that service produces. Nearly every action wraps its work in a `RestApiHandler` delegate:
 * `ControllerLogic` for data or messages, `FileDownload` for a path on disk. It then lets
 * `RestApi.GetResponse` or `RestApi.GetFile` build the HTTP response. The generic fields `o`, `a`
 * and `p1` to `p4` mean different things from one action to the next, and some actions first pass
 * them through `RestApiHandler.GetDecodedValue`. The upload actions read the raw multipart form,
 * write the first posted file to disk, and only then call the service with the stored path.
 * `NamePart` and `ResolveInside` reduce client-supplied names to a bare file name or keep them
 * inside one folder.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Newtonsoft.Json;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.RiskManagement;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Controllers
{
    [RoutePrefix("api/CommonParams")]
    public class CommonParamsController : ApiController
    {
        /// <summary>
        /// Both helpers are created along with the controller instance. Web API by default builds a
        /// new controller for each request, so each request works with its own
        /// `CommonParamsService` and `RestApiHandler` objects.
        /// </summary>
        private CommonParamsService Service = new CommonParamsService();
        /// <summary>
        /// `RestApi` supplies the two response builders used below. `GetResponse` takes a
        /// `ControllerLogic` delegate that returns data or a message. `GetFile` takes a
        /// `FileDownload` delegate that returns a file path.
        /// </summary>
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("GetOrgParameterNew")]
        public HttpResponseMessage GetOrgParameterNew(BaseDTO model)
        {

            // The lambda is only built here. The service call inside it runs when `GetResponse`
            // invokes the delegate, and the posted `BaseDTO` reaches the service exactly as it was
            // bound.
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                return Service.GetOrgParameterNew(model);
            };

            // The delegate is handed over rather than run in place. Whatever it returns, or
            // throws, is dealt with inside `RestApiHandler`, and most actions below repeat this
            // pattern.
            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetValueSetValueOnSubStandard")]
        public HttpResponseMessage GetValueSetValueOnSubStandard(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {

                // Decoding runs inside the delegate and writes back into the DTO. So `o` and `p1`
                // are replaced by their decoded text before `Convert.ToInt32` reads `o`.
                record.o = RestApiHandler.GetDecodedValue(record.o);
                record.p1 = RestApiHandler.GetDecodedValue(record.p1);

                CommonParamsDataModel model = new CommonParamsDataModel();
                // `Convert.ToInt32` gives 0 for a null string. It throws `FormatException` for an
                // empty or non-numeric one such as "12a", and `OverflowException` above `Int32`
                // range, such as "2147483648".
                model.OrgId = Convert.ToInt32(record.o);
                // `p1` stays a string and becomes `ValueSetId`; only the org id is numeric in this
                // lookup.
                model.ValueSetId = record.p1;


                return Service.GetValueSetValueOnSubStandard(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetFromGeneralParameter")]
        public HttpResponseMessage GetFromGeneralParameter(CommonParamsOrgDTO PostModel)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                // All four values are decoded before any parsing, because three of them are then
                // read as integers. A decoded `p4` of "1" gives `OrderBySeq` 1, while `p3` stays
                // text as `SetupName`.
                PostModel.p1 = RestApiHandler.GetDecodedValue(PostModel.p1);
                PostModel.p2 = RestApiHandler.GetDecodedValue(PostModel.p2);
                PostModel.p3 = RestApiHandler.GetDecodedValue(PostModel.p3);
                PostModel.p4 = RestApiHandler.GetDecodedValue(PostModel.p4);

                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(PostModel.p1);
                model.AppId = Convert.ToInt32(PostModel.p2);
                model.SetupName = PostModel.p3;
                model.OrderBySeq = Convert.ToInt32(PostModel.p4);

                // The service gets the fully populated model. Parsing errors from the lines above
                // surface from inside the delegate, before this call.
                return Service.GetFromGeneralParameter(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpGet]
        [Route("GetFromGeneralParameterCodeBased")]
        public HttpResponseMessage GetFromGeneralParameterCodeBased(string o, string a, string s)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {

                // Unlike the POST lookups, this GET action forwards the query values `o`, `a` and
                // `s` as plain strings, with no decoding or integer conversion. Any parsing is
                // left to the service.
                return Service.GetFromGeneralParameterCodeBased(o, a, s);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("CustomQueryForTariffApplicationMapping")]
        public HttpResponseMessage CustomQueryForTariffApplicationMapping(CommonParamsOrgDTO PostModel)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                // Same decode-then-parse order as above, but only `p1` and `p2` are used. `p2` is
                // parsed as the integer `TariffCode`, so a code containing letters throws
                // `FormatException` inside the delegate.
                PostModel.p1 = RestApiHandler.GetDecodedValue(PostModel.p1);
                PostModel.p2 = RestApiHandler.GetDecodedValue(PostModel.p2);

                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(PostModel.p1);
                model.TariffCode = Convert.ToInt32(PostModel.p2);

                return Service.CustomQueryForTariffApplicationMapping(model);
            };

            return RestApi.GetResponse(logicRunner);
        }


        [Authorize]
        [HttpPost]
        [Route("GetFromGeneralParameterNumberBased")]
        public HttpResponseMessage GetFromGeneralParameterNumberBased(CommonParamsOrgDTO PostModel)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                // Builds exactly the same model as `GetFromGeneralParameter`, field for field,
                // from the decoded `p1` to `p4`. The two actions differ only in which service
                // method receives it.
                PostModel.p1 = RestApiHandler.GetDecodedValue(PostModel.p1);
                PostModel.p2 = RestApiHandler.GetDecodedValue(PostModel.p2);
                PostModel.p3 = RestApiHandler.GetDecodedValue(PostModel.p3);
                PostModel.p4 = RestApiHandler.GetDecodedValue(PostModel.p4);

                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(PostModel.p1);
                model.AppId = Convert.ToInt32(PostModel.p2);
                model.SetupName = PostModel.p3;
                model.OrderBySeq = Convert.ToInt32(PostModel.p4);

                return Service.GetFromGeneralParameterNumberBased(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetFromGeneralParameterDefault")]
        public HttpResponseMessage GetFromGeneralParameterDefault(CommonParamsOrgDTO PostModel)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                // A third action with the identical decode-and-map sequence, sending the model to
                // `GetFromGeneralParameterDefault`. A change to the field mapping has to be
                // repeated in all three.
                PostModel.p1 = RestApiHandler.GetDecodedValue(PostModel.p1);
                PostModel.p2 = RestApiHandler.GetDecodedValue(PostModel.p2);
                PostModel.p3 = RestApiHandler.GetDecodedValue(PostModel.p3);
                PostModel.p4 = RestApiHandler.GetDecodedValue(PostModel.p4);

                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(PostModel.p1);
                model.AppId = Convert.ToInt32(PostModel.p2);
                model.SetupName = PostModel.p3;
                model.OrderBySeq = Convert.ToInt32(PostModel.p4);

                return Service.GetFromGeneralParameterDefault(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetLossNatureDescription")]
        public HttpResponseMessage GetLossNatureDescription(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {

                // `o`, `a` and `p1` go to the service as raw strings, without `GetDecodedValue` or
                // conversion. Values that other actions would decode arrive here undecoded.
                return Service.GetLossNatureDescription(record.o, record.a, record.p1);
            };

            return RestApi.GetResponse(logicRunner);
        }


        [Authorize]
        [HttpPost]
        [Route("GetAllRatingDetail")]
        public HttpResponseMessage GetAllRatingDetail(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                // Only `o` is read, and it is passed on as text rather than parsed into a model.
                return Service.GetAllRatingDetail(record.o);
            };

            return RestApi.GetResponse(logicRunner);
        }
        [Authorize]
        [HttpPost]
        [Route("GetCauseOfLoss")]
        public HttpResponseMessage GetCauseOfLoss(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                // Same raw three-string call shape as `GetLossNatureDescription`: `o`, `a`, `p1`,
                // in that order.
                return Service.GetCauseOfLoss(record.o, record.a, record.p1);
            };

            return RestApi.GetResponse(logicRunner);
        }
        [Authorize]
        [HttpPost]
        [Route("GetBenefitCode")]
        public HttpResponseMessage GetBenefitCode(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                // Adds `p2` as a fourth raw argument; argument order matters, since all four are
                // strings.
                return Service.GetBenefitCode(record.o, record.a, record.p1, record.p2);
            };

            return RestApi.GetResponse(logicRunner);
        }
        [Authorize]
        [HttpPost]
        [Route("GetGHBenefitCode")]
        public HttpResponseMessage GetGHBenefitCode(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                // Raw `o`, `a` and `p1` again, with no decoding.
                return Service.GetGHBenefitCode(record.o, record.a, record.p1);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetLossNature")]
        public HttpResponseMessage GetLossNature(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                // Raw `o`, `a` and `p1` passed straight to `GetLossNature`.
                return Service.GetLossNature(record.o, record.a, record.p1);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubmissionDate")]
        public HttpResponseMessage GetSubmissionDate(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                // Only `OrgId` is set. Every other model property keeps whatever value a new
                // `CommonParamsDataModel` starts with.
                model.OrgId = Convert.ToInt32(record.o);
                return Service.GetSubmissionDate(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetState")]
        public HttpResponseMessage GetState(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                // No organisation id is read here. The lookup rests only on `p1` as the
                // `CountryCode` text, so `o` has no effect on the model.
                model.CountryCode = record.p1;
                return Service.GetState(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCity")]
        public HttpResponseMessage GetCity(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                // Country and state codes are both kept as text, `p1` then `p2`, and no org id is
                // set.
                model.CountryCode = record.p1;
                model.StateCode = record.p2;
                return Service.GetCity(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCityAgainstCountryCode")]
        public HttpResponseMessage GetCityAgainstCountryCode(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                // Only the country code from `p1` is used, skipping the state level that `GetCity`
                // requires.
                model.CountryCode = record.p1;
                return Service.GetCityAgainstCountryCode(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetApplications")]
        public HttpResponseMessage GetApplications()
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                // Takes no request body at all. The service call has no parameters, so every
                // caller gets the same application list.
                return Service.GetApplications();
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetEventCategories")]
        public HttpResponseMessage GetEventCategories(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                // Uses the `ToInt32` extension from the imported utility namespace instead of
                // `Convert.ToInt32`. How it treats null or non-numeric text is defined there, not
                // by `Convert`.
                model.OrgId = record.o.ToInt32();
                model.GroupCode = record.p1;
                return Service.GetEventCategories(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetEventSetups")]
        public HttpResponseMessage GetEventSetups(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                // `o` goes through the same `ToInt32` extension; group and category codes stay
                // text from `p1` and `p2`.
                model.OrgId = record.o.ToInt32();
                model.GroupCode = record.p1;
                model.CategoryCode = record.p2;
                return Service.GetEventSetups(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetValueSetValues")]
        public HttpResponseMessage GetValueSetValues(BaseDTO model)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                return Service.GetValueSetValues();
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetFormValueSet")]
        public HttpResponseMessage GetFormValueSet(CommonParamsDataModelForPost model)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                // The posted `CommonParamsDataModelForPost` goes to the service as it is, with no
                // mapping into `CommonParamsDataModel`.
                return Service.GetFormValueSet(model);
            };

            return RestApi.GetResponse(logicRunner);
        }


        [Authorize]
        [HttpPost]
        [Route("GetCustomFormFieldTypes")]
        public HttpResponseMessage GetCustomFormFieldTypes(BaseDTO model)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                return Service.GetCustomFormFieldTypes();
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("SaveHeaderAttachment")]
        public HttpResponseMessage SaveHeaderAttachment()
        {
            // Reads the raw multipart request from `HttpContext.Current`, because the body holds
            // form fields plus a file. A missing `org_id` field is null and converts to 0, while
            // non-numeric text throws before any file is handled.
            HttpRequest httpRequest = HttpContext.Current.Request;
            NameValueCollection myForm = httpRequest.Form;
            CommonParamsDataModel model = new CommonParamsDataModel
            {
                OrgId = System.Convert.ToInt32(myForm["org_id"])
            };

            // Stays empty when no file is posted, and that empty string is what
            // `SaveOrganizationAttachment` then receives.
            string filepath = string.Empty;


            // Only `Files[0]` is taken; any further files in the same request are ignored.
            if (httpRequest.Files.Count > 0)
            {
                string path = "/Logo_Docs";
                var postedFile = httpRequest.Files[0];
                // The relative folder is mapped to a physical directory under the application
                // root. It is created on first use; `CreateDirectory` is skipped when it already
                // exists.
                path = HttpContext.Current.Server.MapPath("~/" + path);
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }
                // `NamePart` drops any directory part the client sent, so "C:\pics\my logo.png"
                // becomes "my logo.png".
                string postedName = NamePart(postedFile.FileName);
                string extension = System.IO.Path.GetExtension(postedName);
                // `lastindex` marks the last dot, so for "my logo.v2.png" the stem is "my logo.v2"
                // and `GetExtension` yields ".png". A name with no dot makes `LastIndexOf` return
                // -1, and `Substring` then throws `ArgumentOutOfRangeException`.
                int lastindex = postedName.LastIndexOf(".");

                string filename = postedName.Substring(0, lastindex);
                // Only spaces are rewritten, each to an underscore: "my logo.png" is stored as
                // "my_logo.png". All other characters pass through unchanged.
                if (filename.Contains(" "))
                {
                    filename = filename.Replace(" ", "_");
                }

                // `ResolveInside` joins the cleaned name to the `Logo_Docs` folder and throws if
                // the full path would land outside it. `SaveAs` replaces an existing file, so
                // uploading the same name again overwrites the earlier logo.
                filepath = ResolveInside(path, filename + extension);

                // `ValidateFile` runs after the target path is fixed and before `SaveAs`, so if it
                // throws, nothing is written. Exceptions from this block leave the action before
                // `GetResponse` is ever called.
                ProjectGlobalValues.ValidateFile(postedFile);
                postedFile.SaveAs(filepath);
            }

            // By the time this delegate runs, the file is already on disk. The delegate only hands
            // the stored path to the service and returns the success text.
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                Service.SaveOrganizationAttachment(model, filepath);

                return "Organization Update Successfully";
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("SaveDocPrintingAttachment")]
        public HttpResponseMessage SaveDocPrintingAttachment()
        {
            HttpRequest httpRequest = HttpContext.Current.Request;
            NameValueCollection myForm = httpRequest.Form;
            // `org_id` and `APPLICATION_ID` are parsed with `Convert.ToInt32`, so a missing field
            // gives 0 and non-numeric text throws. `DOC_PRINTING_CODE` stays text and is null when
            // absent.
            CommonParamsDataModel model = new CommonParamsDataModel
            {
                OrgId = System.Convert.ToInt32(myForm["org_id"]),
                AppId = System.Convert.ToInt32(myForm["APPLICATION_ID"]),
                DOC_PRINTING_CODE = myForm["DOC_PRINTING_CODE"]
            };

            string filepath = string.Empty;

            if (httpRequest.Files.Count > 0)
            {
                var postedFile = httpRequest.Files[0];
                // The storage path comes from `UploadService.GetDocPrintingSetupUploadPath`, given
                // only the bare file name. `DownloadDocPrintingAttachment` calls the same method
                // with a name stripped the same way, so an upload is found again by its file name.
                filepath = UploadService.GetDocPrintingSetupUploadPath(NamePart(postedFile.FileName));
                ProjectGlobalValues.ValidateFile(postedFile);
                postedFile.SaveAs(filepath);
            }

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                // Records the stored path, which is empty if no file was posted, against the org,
                // application and doc printing code.
                Service.SaveDocPrintingAttachment(model, filepath);

                return "Doc Printing Update Successfully";
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpGet]
        [Route("DownloadVoucherAttachment/{PATH}")]
        public HttpResponseMessage DownloadVoucherAttachment(string PATH)
        {
            var DownloadPath = "";
            // Only these exact, case-sensitive names map to template folders: the voucher pair to
            // `Voucher_Excel`, the two advice files to `Advice_Excel`, and the two bulk files to
            // `Bulk_PR_Excel`. "Single_Advice.xlsx" goes to `Advice_Excel`, but
            // "single_advice.xlsx" matches no branch.
            if (PATH == "Single_Voucher.xlsx" || PATH == "Bulk_Voucher_Sample.xlsx")
            {
                DownloadPath = System.Web.HttpContext.Current.Server.MapPath("~//Voucher_Excel/" + PATH);
            }
            else if (PATH == "New_Single_Advice.xlsx")
            {
                DownloadPath = System.Web.HttpContext.Current.Server.MapPath("~//Advice_Excel/" + PATH);
            }
            else if (PATH == "Single_Advice.xlsx")
            {
                DownloadPath = System.Web.HttpContext.Current.Server.MapPath("~//Advice_Excel/" + PATH);
            }
            else if (PATH == "Bulk_PR_Single_Policy.xlsx")
            {
                DownloadPath = System.Web.HttpContext.Current.Server.MapPath("~//Bulk_PR_Excel/" + PATH);
            }
            else if (PATH == "Bulk_PR_Single_Policy_GL.xlsx")
            {
                DownloadPath = System.Web.HttpContext.Current.Server.MapPath("~//Bulk_PR_Excel/" + PATH);
            }
            else
            {
                // Null marks the fallback case. Any name not listed above is looked up in
                // `Logo_Docs` instead.
                DownloadPath = null;
            }
            // The `Logo_Docs` folder is mapped here, outside the delegate, alongside the template
            // paths. The delegate only captures the two finished values.
            string logoFolder = System.Web.HttpContext.Current.Server.MapPath("~/Logo_Docs");
            RestApiHandler.FileDownload logicRunner = () =>
            {
                // For a fallback name, `ResolveInside` keeps the result within `Logo_Docs`:
                // "logo.png" resolves to `Logo_Docs\logo.png`. A name that climbs out of the
                // folder throws `ArgumentException` from inside the delegate.
                if (DownloadPath == null)
                {
                    return ResolveInside(logoFolder, PATH);
                }
                return DownloadPath;
            };

            // `GetFile` receives a delegate that returns a path; reading and sending the file from
            // that path is left to `RestApiHandler`.
            return RestApi.GetFile(logicRunner);
        }

        [Authorize]
        [HttpGet]
        [Route("DownloadDocPrintingAttachment/{PATH}")]
        public HttpResponseMessage DownloadDocPrintingAttachment(string PATH)
        {
            RestApiHandler.FileDownload logicRunner = () =>
            {
                // `NamePart` cuts `PATH` down to its last segment before lookup, which matches how
                // `SaveDocPrintingAttachment` stored the file.
                var DownloadPath = UploadService.GetDocPrintingSetupUploadPath(NamePart(PATH));

                return DownloadPath;
            };

            return RestApi.GetFile(logicRunner);
        }

        [Authorize]
        [HttpGet]
        [Route("DownloadDocAttachment/{PATH}")]
        public HttpResponseMessage DownloadDocAttachment(string PATH)
        {
            RestApiHandler.FileDownload logicRunner = () =>
            {
                // `PATH` is passed exactly as received. `UploadService.DownloadDocAttachment`
                // alone decides which file it maps to.
                var DownloadPath = UploadService.DownloadDocAttachment(PATH);

                return DownloadPath;
            };

            return RestApi.GetFile(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("SaveUnderwritingRequirementsSetupAttachment")]
        public HttpResponseMessage SaveUnderwritingRequirementsSetupAttachment()
        {
            HttpRequest httpRequest = HttpContext.Current.Request;
            NameValueCollection myForm = httpRequest.Form;
            // `REQ_DTL_CODE` is carried as text and is null if the form omits it. `org_id` follows
            // the same `Convert.ToInt32` rules as the other upload actions.
            CommonParamsDataModel model = new CommonParamsDataModel
            {
                OrgId = System.Convert.ToInt32(myForm["org_id"]),
                REQ_DTL_CODE = myForm["REQ_DTL_CODE"]
            };

            string filepath = string.Empty;

            if (httpRequest.Files.Count > 0)
            {
                var postedFile = httpRequest.Files[0];
                var filename = NamePart(postedFile.FileName);
                // Upload and download both go through
                // `UploadService.GetRequirementSetupUploadPath` with a stripped file name, so the
                // download action below locates the file by that same name.
                filepath = UploadService.GetRequirementSetupUploadPath(filename);
                ProjectGlobalValues.ValidateFile(postedFile);
                postedFile.SaveAs(filepath);
            }

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                // The service receives the stored path, or an empty string when the request
                // carried no file.
                Service.SaveUnderwritingRequirementsSetupAttachment(model, filepath);

                return "Underwriting Requirements Setup Update Successfully";
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpGet]
        [Route("DownloadUnderwritingRequirementsSetupAttachment/{PATH}")]
        public HttpResponseMessage DownloadUnderwritingRequirementsSetupAttachment(string PATH)
        {
            RestApiHandler.FileDownload logicRunner = () =>
            {
                // Mirrors the upload: the route value is reduced by `NamePart` and resolved
                // through the same `UploadService` method.
                var DownloadPath = UploadService.GetRequirementSetupUploadPath(NamePart(PATH));

                return DownloadPath;
            };

            return RestApi.GetFile(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetTravelPolicy")]
        public HttpResponseMessage GetTravelPolicy(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel commonParamsDataModel = new CommonParamsDataModel();
                // `p1` is kept as the role text next to the parsed org id. The service method is
                // `GetTravelPolicyOfCurrentUser`, not one named after the route.
                commonParamsDataModel.OrgId = record.o.ToInt32();
                commonParamsDataModel.LoggedUserRole = record.p1;

                return Service.GetTravelPolicyOfCurrentUser(commonParamsDataModel);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetTaskStage")]
        public HttpResponseMessage GetTaskStage(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // Only the org id is set; `Convert.ToInt32` gives 0 when `o` is null.
                return Service.GetTaskStage(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetUserPartnerMapping")]
        public HttpResponseMessage GetUserPartnerMapping(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = record.o.ToInt32();
                // `OrgId` is parsed into a model, but the model itself is not passed. The service
                // receives two integers: that org id, then `p1` converted with the `ToInt32`
                // extension.
                return Service.GetUserPartnerMapping(model.OrgId, record.p1.ToInt32());
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetUserPartner")]
        public HttpResponseMessage GetUserPartner(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.LoggedUserId = record.p1;
                // `LoggedUserId` is taken from `p1` as posted text, next to the parsed org id.
                return Service.GetUserPartner(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetQuestionsByQuestionType")]
        public HttpResponseMessage GetQuestionsByQuestionType(CommonParamsOrgDTO record)
        {
            QuestionnaireService questionnaireService = new QuestionnaireService();
            RestApiHandler.ControllerLogic logicRunner = () =>
            {

                // The questions come from a `QuestionnaireService` created for this call, not from
                // the shared `Service` field. `p1` is passed first and the parsed org id second.
                return questionnaireService.GetQuestions(record.p1, record.o.ToInt32());
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("IsAlterationExist")]
        public HttpResponseMessage IsAlterationExist(CommonParamsOrgDTO record)
        {
            QuestionnaireService questionnaireService = new QuestionnaireService();
            RestApiHandler.ControllerLogic logicRunner = () =>
            {

                // Only `p1` is decoded. `o` goes through as a raw string and `p2` is parsed with
                // the `ToInt32` extension, in that argument order.
                return Service.IsAlterationExist(record.o, RestApiHandler.GetDecodedValue(record.p1), record.p2.ToInt32());
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetDesignation")]
        public HttpResponseMessage GetDesignation(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                // Four values become integers here: `o` to `OrgId`, `p1` to `AppId`, `p2` to
                // `ChannelId`, and `p3` to `ModelId`. Any non-numeric one throws
                // `FormatException`.
                model.OrgId = System.Convert.ToInt32(record.o);
                model.AppId = System.Convert.ToInt32(record.p1);
                model.ChannelId = System.Convert.ToInt32(record.p2);
                model.ModelId = System.Convert.ToInt32(record.p3);
                return Service.GetDesignation(model);
            };

            return RestApi.GetResponse(logicRunner);
        }


        [Authorize]
        [HttpPost]
        [Route("GetCarMake")]
        public HttpResponseMessage GetCarMake(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                // Only the org id is read for the make list.
                model.OrgId = System.Convert.ToInt32(record.o);

                return Service.GetCarMake(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCarModel")]
        public HttpResponseMessage GetCarModel(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = System.Convert.ToInt32(record.o);
                // `p1` is parsed as the integer `MakeId` alongside `OrgId`.
                model.MakeId = System.Convert.ToInt32(record.p1);

                return Service.GetCarModel(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCompensationId")]
        public HttpResponseMessage GetCompensationId(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = System.Convert.ToInt32(record.o);
                // `p1` becomes the integer `DesignationId` that the compensation lookup is keyed
                // on here.
                model.DesignationId = System.Convert.ToInt32(record.p1);

                return Service.GetCompensationId(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetModel")]
        public HttpResponseMessage GetModel(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = System.Convert.ToInt32(record.o);
                // `p1` is parsed as `ChannelId`; `GetChannelPartner` below uses the same two
                // inputs.
                model.ChannelId = System.Convert.ToInt32(record.p1);

                return Service.GetModel(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetChannelPartner")]
        public HttpResponseMessage GetChannelPartner(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = System.Convert.ToInt32(record.o);
                // Same `o`/`p1` mapping as `GetModel`, sent to `GetChannelPartner` instead.
                model.ChannelId = System.Convert.ToInt32(record.p1);

                return Service.GetChannelPartner(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetAgentHierarchyAgainstChannelPartnerModel")]
        public HttpResponseMessage GetAgentHierarchyAgainstChannelPartnerModel(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                // `AgentId` stays text from `p1`, while the partner, channel and model ids are
                // parsed from `p2`, `p3` and `p4`. The result comes from
                // `Service.GetAgentHierarchy`.
                model.OrgId = Convert.ToInt32(record.o);
                model.AgentId = record.p1;
                model.PartnerId = Convert.ToInt32(record.p2);
                model.ChannelId = Convert.ToInt32(record.p3);
                model.ModelId = Convert.ToInt32(record.p4);
                return Service.GetAgentHierarchy(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetImpersonateUser")]
        public HttpResponseMessage GetImpersonateUser(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                // The user value from `p1` is kept as text in `User`.
                model.OrgId = record.o.ToInt32();
                model.User = record.p1;

                return Service.GetImpersonateUser(model);
            };

            return RestApi.GetResponse(logicRunner);
        }
        //Common Parameters Controller Functions
        [Authorize]
        [HttpPost]
        [Route("GetBranchSetup")]
        public HttpResponseMessage GetBranchSetup(CommonParamsOrgDTO record)
        {

            // `AppId` and `BankCode` are parsed from `p1` and `p2`. Across the bank lookups below,
            // branch, account and voucher codes stay text, so only the org, app and bank codes
            // have to be numeric.
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.p1);
                model.BankCode = Convert.ToInt32(record.p2);

                return Service.GetBranchSetup(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetBankAccount")]
        public HttpResponseMessage GetBankAccount(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.p1);
                model.BankCode = Convert.ToInt32(record.p2);
                // Adds `BranchCode` from `p3` as text on top of the branch lookup's inputs.
                model.BranchCode = record.p3;

                return Service.GetBankAccount(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetAdviceAccount")]
        public HttpResponseMessage GetAdviceAccount(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // Unlike `GetBankAccount`, no app id is read: `p1` is the bank code and `p2` the
                // branch code.
                model.BankCode = Convert.ToInt32(record.p1);
                model.BranchCode = record.p2;

                return Service.GetAdviceAccount(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCheques")]
        public HttpResponseMessage GetCheques(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                // `p3` becomes `BankAccountCode` here, while `GetCompanyCheques` puts the same
                // position into `AccountCode`. Both take `VoucherCode` from `p4`.
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.BankCode = Convert.ToInt32(record.p1);
                model.BranchCode = record.p2;
                model.BankAccountCode = record.p3;
                model.VoucherCode = record.p4;

                return Service.GetCheques(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCOAStructure")]
        public HttpResponseMessage GetCOAStructure(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                // Only the org id is used to fetch the chart of accounts structure.
                model.OrgId = Convert.ToInt32(record.o);

                return Service.GetCOAStructure(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCOADMapping")]
        public HttpResponseMessage GetCOADMapping(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // `COA_CODE` is carried as text from `p1`.
                model.COA_CODE = record.p1;

                return Service.GetCOADMapping(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCompanyAdviceAccount")]
        public HttpResponseMessage GetCompanyAdviceAccount(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // Same inputs as `GetAdviceAccount`, sent to the company variant of the service
                // call.
                model.BankCode = Convert.ToInt32(record.p1);
                model.BranchCode = record.p2;

                return Service.GetCompanyAdviceAccount(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCompanyCheques")]
        public HttpResponseMessage GetCompanyCheques(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.BankCode = Convert.ToInt32(record.p1);
                model.BranchCode = record.p2;
                // `p3` fills `AccountCode`, not `BankAccountCode` as in `GetCheques`.
                model.AccountCode = record.p3;
                model.VoucherCode = record.p4;

                return Service.GetCompanyCheques(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetClientBranchAddressData")]
        public HttpResponseMessage GetClientBranchAddressData(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.p1);
                // `ENTITY_TYPE` and `SP_CODE` are carried as text from `p2` and `p3`; only org and
                // app ids are parsed.
                model.ENTITY_TYPE = record.p2;
                model.SP_CODE = record.p3;

                return Service.GetClientBranchAddressData(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("CustomQueryTariffSetup")]
        public HttpResponseMessage CustomQueryTariffSetup(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // This action reads the app id from `a` instead of `p1`, and `p1` becomes the
                // `SP_CODE` text.
                model.AppId = Convert.ToInt32(record.a);
                model.SP_CODE = record.p1;

                return Service.CustomQueryTariffSetup(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetMedicalTestTariffData")]
        public HttpResponseMessage GetMedicalTestTariffData(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // `EffectiveDateCode` is carried as text from `p1`; no date parsing happens here.
                model.EffectiveDateCode = record.p1;

                return Service.GetMedicalTestTariffData(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSharesData")]
        public HttpResponseMessage GetSharesData(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                // `o` is parsed into `SerialNo`, not `OrgId`. `OrgId` keeps the value a new model
                // starts with.
                model.SerialNo = Convert.ToInt32(record.o);

                return Service.GetSharesData(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetRegime")]
        public HttpResponseMessage GetRegime(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                // Only the org id is read for the regime list.
                model.OrgId = Convert.ToInt32(record.o);

                return Service.GetRegime(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetTax")]
        public HttpResponseMessage GetTax(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // `p1` carries `RegimeId` here and in `GetJurisdication`, which adds `TaxCode`
                // from `p2`. `GetTaxDetail` then moves `TaxCode` to `p1` and puts `JurisdictionId`
                // in `p2`.
                model.RegimeId = Convert.ToInt32(record.p1);

                return Service.GetTax(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetJurisdication")]
        public HttpResponseMessage GetJurisdication(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.RegimeId = Convert.ToInt32(record.p1);
                // Three integers: org from `o`, regime from `p1`, tax code from `p2`.
                model.TaxCode = Convert.ToInt32(record.p2);

                return Service.GetJurisdication(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetTaxDetail")]
        public HttpResponseMessage GetTaxDetail(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // Positions shift from `GetJurisdication`: `TaxCode` is now `p1` and
                // `JurisdictionId` is `p2`.
                model.TaxCode = Convert.ToInt32(record.p1);
                model.JurisdictionId = Convert.ToInt32(record.p2);

                return Service.GetTaxDetail(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCountries")]
        public HttpResponseMessage GetCountries(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // From countries through entity, the actions share one shape: `o` as `OrgId` and
                // `p1` as `TaxDetailCode`, both parsed with `Convert.ToInt32`. A client must send
                // the tax detail code in `p1` for each of them.
                model.TaxDetailCode = Convert.ToInt32(record.p1);

                return Service.GetCountries(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetStates")]
        public HttpResponseMessage GetStates(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // Same org and tax detail code inputs as `GetCountries`.
                model.TaxDetailCode = Convert.ToInt32(record.p1);

                return Service.GetStates(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCities")]
        public HttpResponseMessage GetCities(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.TaxDetailCode = Convert.ToInt32(record.p1);
                // `ParentKey` from `p2` is the only extra input in this group of tax detail
                // lookups.
                model.ParentKey = Convert.ToInt32(record.p2);

                return Service.GetCities(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetBranches")]
        public HttpResponseMessage GetBranches(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // Same `o`/`p1` integer pair as the other tax detail lookups.
                model.TaxDetailCode = Convert.ToInt32(record.p1);

                return Service.GetBranches(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetVoucherType")]
        public HttpResponseMessage GetVoucherType(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // Same `o`/`p1` integer pair.
                model.TaxDetailCode = Convert.ToInt32(record.p1);

                return Service.GetVoucherType(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetGLAccount")]
        public HttpResponseMessage GetGLAccount(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // Same `o`/`p1` integer pair.
                model.TaxDetailCode = Convert.ToInt32(record.p1);

                return Service.GetGLAccount(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetFiler")]
        public HttpResponseMessage GetFiler(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // Same `o`/`p1` integer pair.
                model.TaxDetailCode = Convert.ToInt32(record.p1);

                return Service.GetFiler(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetEntity")]
        public HttpResponseMessage GetEntity(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // Same `o`/`p1` integer pair.
                model.TaxDetailCode = Convert.ToInt32(record.p1);

                return Service.GetEntity(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubLedger")]
        public HttpResponseMessage GetSubLedger(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.p1);
                // Here `p1` is `AppId` and the tax detail code moves to `p2`, unlike the preceding
                // tax detail lookups.
                model.TaxDetailCode = Convert.ToInt32(record.p2);

                return Service.GetSubLedger(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetDesigantion")]
        public HttpResponseMessage GetDesigantion(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // Reads only org and app ids; the app id comes from `p1`.
                model.AppId = Convert.ToInt32(record.p1);

                return Service.GetDesigantion(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetBenefitDescription")]
        public HttpResponseMessage GetBenefitDescription(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // `BenefitCode` is parsed from `p1`.
                model.BenefitCode = Convert.ToInt32(record.p1);

                return Service.GetBenefitDescription(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubBenefit")]
        public HttpResponseMessage GetSubBenefit(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.p1);
                // `BenefitCode` moves to `p2`, with `AppId` in `p1`, unlike
                // `GetBenefitDescription`.
                model.BenefitCode = Convert.ToInt32(record.p2);

                return Service.GetSubBenefit(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetAccountDetail")]
        public HttpResponseMessage GetAccountDetail(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // `MatrixId` is kept as text from `p1`.
                model.MatrixId = record.p1;

                return Service.GetAccountDetail(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        //Relation Setup
        [Authorize]
        [HttpPost]
        [Route("GetRelationHeader")]
        public HttpResponseMessage GetRelationHeader(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                // Only the org id is read for the relation header.
                model.OrgId = Convert.ToInt32(record.o);

                return Service.GetRelationHeader(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetRelationDetails")]
        public HttpResponseMessage GetRelationDetails(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // `p1` is parsed into `competencyID` for the relation detail lookup.
                model.competencyID = Convert.ToInt32(record.p1);

                return Service.GetRelationDetails(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSatausMapping")]
        public HttpResponseMessage GetSatausMapping(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // `p1` is parsed as the integer `TypeCode`.
                model.TypeCode = Convert.ToInt32(record.p1);

                return Service.GetSatausMapping(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetQuestion")]
        public HttpResponseMessage GetQuestion(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // Reads the app id from `a`, not `p1`.
                model.AppId = Convert.ToInt32(record.a);

                return Service.GetQuestion(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSatausMappingEventSetup")]
        public HttpResponseMessage GetSatausMappingEventSetup(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // `p1` is parsed as the integer `EventCode`.
                model.EventCode = Convert.ToInt32(record.p1);

                return Service.GetSatausMappingEventSetup(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetTreaty")]
        public HttpResponseMessage GetTreaty(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                // This action and most that follow bind `CommonParamsDataModelForPost` instead of
                // `CommonParamsOrgDTO`, but they read the same `o` and `p` fields.
                model.OrgId = Convert.ToInt32(record.o);
                model.EffectiveDateCode = record.p1;

                return Service.GetTreaty(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCommissionCycle")]
        public HttpResponseMessage GetCommissionCycle(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.MasterRefNo = record.p1;
                // `p2` goes through the `ToInt32` extension while `o` uses `Convert.ToInt32`; `p1`
                // and `p3` stay text.
                model.IssueCount = record.p2.ToInt32();
                model.DocType = record.p3;
                return Service.GetCommissionCycle(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetRITreaty")]
        public HttpResponseMessage GetRITreaty(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // `p1` is kept as the `DateFormat` string for the service.
                model.DateFormat = record.p1;

                return Service.GetRITreaty(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetStateData")]
        public HttpResponseMessage GetStateData(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                // Like `GetState`, only `p1` is used, as `CountryCode`; `GetCityData` below also
                // sets `OrgId`.
                model.CountryCode = record.p1;

                return Service.GetStateData(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCityData")]
        public HttpResponseMessage GetCityData(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // Org id plus country and state codes as text.
                model.CountryCode = record.p1;
                model.StateCode = record.p2;

                return Service.GetCityData(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetProviderServices")]
        public HttpResponseMessage GetProviderServices(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // Only the org id is read.
                return Service.GetProviderServices(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCategoryColumns")]
        public HttpResponseMessage GetCategoryColumns()
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                // Takes no body; the service call has no parameters.
                return Service.GetCategoryColumns();
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetVariableName")]
        public HttpResponseMessage GetVariableName(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = record.o.ToInt32();
                // `TRANSACTION_TYPE` is carried as text from `p1`.
                model.TRANSACTION_TYPE = record.p1;
                return Service.GetVariableName(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetDocumentApprData")]
        public HttpResponseMessage GetDocumentApprData(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = record.o.ToInt32();
                // Both ids go through the `ToInt32` extension: `o` for org and `a` for app.
                model.AppId = record.a.ToInt32();
                return Service.GetDocumentApprData(model);
            };

            return RestApi.GetResponse(logicRunner);

        }

        [Authorize]
        [HttpPost]
        [Route("SaveDocumentApproForm")]
        public HttpResponseMessage SaveDocumentApproForm(CommonParamsDataModelForPost record)
        {
            {
                // This action and `DeleteDocumentApproForm` build their own `HttpResponseMessage`
                // instead of using `RestApi.GetResponse`. Success gives 200 with the
                // JSON-serialized message; any exception is logged and answered with 400 and its
                // message.
                var response = new HttpResponseMessage();

                try
                {
                    CommonParamsDataModel model = new CommonParamsDataModel();
                    model.OrgId = record.o.ToInt32();
                    model.AppId = record.a.ToInt32();
                    model.DocType = record.p1;
                    model.User = record.p2;
                    // `p2` is the user and `p3` the approver order, parsed with the `ToInt32`
                    // extension.
                    model.ApproverOrder = record.p3.ToInt32();
                    Service.SaveDocumentApproForm(model);
                    var resMessage = "Record Saved Successfully";
                    // Only an exactly empty `p1` keeps the "Saved" message. A null `DocType` also
                    // differs from "" and so reports "Updated", as does any non-empty code.
                    if (model.DocType != "")
                        resMessage = "Record Updated Successfully";
                    response.Content = new StringContent(JsonConvert.SerializeObject(resMessage));
                    response.StatusCode = HttpStatusCode.OK;
                }
                catch (Exception ex)
                {
                    LogHelper.WriteError(ex);
                    response.StatusCode = HttpStatusCode.BadRequest;
                    // The exception's message text becomes the response body, serialized as a JSON
                    // string.
                    response.Content = new StringContent(JsonConvert.SerializeObject(ex.Message));
                }

                return response;
            }
        }

        [Authorize]
        [HttpPost]
        [Route("DeleteDocumentApproForm")]
        public HttpResponseMessage DeleteDocumentApproForm(CommonParamsDataModelForPost record)
        {
            {
                var response = new HttpResponseMessage();
                try
                {
                    CommonParamsDataModel model = new CommonParamsDataModel();
                    model.OrgId = record.o.ToInt32();
                    model.AppId = record.a.ToInt32();
                    model.DocType = record.p1;
                    // The approver order comes from `p2` here. The save action reads it from `p3`,
                    // because `p2` carries the user there.
                    model.ApproverOrder = record.p2.ToInt32();
                    Service.DeleteDocumentApproForm(model);
                    var resMessage = "Record Delete Successfully";
                    response.Content = new StringContent(JsonConvert.SerializeObject(resMessage));
                    response.StatusCode = HttpStatusCode.OK;

                }
                catch (Exception ex)
                {
                    LogHelper.WriteError(ex);
                    response.StatusCode = HttpStatusCode.BadRequest;
                    // Same error path as the save action: log, then 400 with the JSON-serialized
                    // exception message.
                    response.Content = new StringContent(JsonConvert.SerializeObject(ex.Message));
                }

                return response;
            }

        }

        [Authorize]
        [HttpPost]
        [Route("GetContactPersonData")]
        public HttpResponseMessage GetContactPersonData(CommonParamsDataModelForPost record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = record.o.ToInt32();
                // `p1` is parsed as the integer `AssigneeCode`.
                model.AssigneeCode = record.p1.ToInt32();
                return Service.GetContactPersonData(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetAssigneeData")]
        public HttpResponseMessage GetAssigneeData(CommonParamsDataModelForPost record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = record.o.ToInt32();
                // Only the org id is read.
                return Service.GetAssigneeData(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetRefereeDataAgainstPartner")]
        public HttpResponseMessage GetRefereeDataAgainstPartner(CommonParamsDataModelForPost record)
        {

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = record.o.ToInt32();
                // `p1` is parsed as the integer `PartnerId`.
                model.PartnerId = record.p1.ToInt32();
                return Service.GetRefereeDataAgainstPartner(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("SavePartnerAttachment")]
        public HttpResponseMessage SavePartnerAttachment()
        {
            HttpRequest httpRequest = HttpContext.Current.Request;
            NameValueCollection myForm = httpRequest.Form;
            // `org_id` and `PARTNER_ID` are parsed before any file work, because both integers are
            // needed to build the storage path. A missing field gives 0.
            CommonParamsDataModel model = new CommonParamsDataModel
            {
                OrgId = System.Convert.ToInt32(myForm["org_id"]),
                PartnerId = System.Convert.ToInt32(myForm["PARTNER_ID"])
            };

            string filepath = string.Empty;

            if (httpRequest.Files.Count > 0)
            {
                var postedFile = httpRequest.Files[0];
                // `GetPartnerSetup` gets the partner id, the bare file name and the org id, in
                // that order. To reach the same file, `DownloadPartnerAttachment` must send `p1`
                // as the partner id, `p2` as the file name and `p3` as the org id, for example
                // `p1`=12, `p2`=deed.pdf, `p3`=1.
                filepath = UploadService.GetPartnerSetup(model.PartnerId.ToString(), NamePart(postedFile.FileName), model.OrgId.ToString());
                ProjectGlobalValues.ValidateFile(postedFile);
                postedFile.SaveAs(filepath);
            }

            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                // Runs after the file is saved, passing the stored path, or an empty one when no
                // file came with the request.
                Service.SavePartnerAttachment(model, filepath);

                return "Doc Printing Update Successfully";
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpGet]
        [Route("DownloadPartnerAttachment")]
        public HttpResponseMessage DownloadPartnerAttachment(string p1, string p2, string p3)
        {
            RestApiHandler.FileDownload logicRunner = () =>
            {
                // Each query value is reduced by `NamePart` to its last path segment before
                // `UploadService` builds the path. None of them carries a directory separator into
                // that call.
                var DownloadPath = UploadService.GetPartnerSetup(NamePart(p1), NamePart(p2), NamePart(p3));
                return DownloadPath;
            };

            return RestApi.GetFile(logicRunner);
        }

        /// <summary>
        /// Returns only the part after the last directory separator, so "a/b/c.pdf" gives "c.pdf".
        /// The bare names "." and "..", which would still point at a directory, throw
        /// `ArgumentException`. A value ending in a separator gives an empty string.
        /// </summary>
        private static string NamePart(string value)
        {
            string name = System.IO.Path.GetFileName(value);
            if (name == "." || name == "..")
            {
                throw new ArgumentException("Invalid file name.");
            }
            return name;
        }

        private static string ResolveInside(string baseFolder, string name)
        {
            // The base is normalised with `GetFullPath` and given exactly one trailing separator,
            // such as `C:\site\Logo_Docs\`. A sibling folder like `Logo_Docs2` therefore cannot
            // pass the prefix test.
            string root = System.IO.Path.GetFullPath(baseFolder).TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
            // `Combine` plus `GetFullPath` collapses any ".." segments, and a rooted name replaces
            // the base entirely. For example, "..\web.config" becomes `C:\site\web.config`, which
            // lacks the root prefix and throws.
            string full = System.IO.Path.GetFullPath(System.IO.Path.Combine(root, name));
            // The prefix comparison ignores case, as Windows paths do. On success the caller gets
            // the full absolute path, not the relative name.
            if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Invalid file name.");
            }
            return full;
        }

        [Authorize]
        [HttpPost]
        [Route("GetFormDetails")]
        public HttpResponseMessage GetFormDetails(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = record.o.ToInt32();
                // `ContainerId` is carried as text from `p1`.
                model.ContainerId = record.p1;
                return Service.GetFormDetails(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

        [Authorize]
        [HttpPost]
        [Route("GetUserPartnerBranch")]
        public HttpResponseMessage GetUserPartnerBranch(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logicRunner = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = System.Convert.ToInt32(record.o);
                // Extends the inputs of `GetUserPartner` with a partner: `LoggedUserId` stays text
                // from `p1`, and `PartnerId` is parsed from `p2`.
                model.LoggedUserId = record.p1;
                model.PartnerId = Convert.ToInt32(record.p2);
                return Service.GetUserPartnerBranch(model);
            };

            return RestApi.GetResponse(logicRunner);
        }

    }
}
