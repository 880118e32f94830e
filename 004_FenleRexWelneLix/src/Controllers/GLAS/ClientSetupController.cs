/*
 * Serves the client setup endpoints under api/ClientSetup: it uploads and downloads attachments
 * keyed by client code and runs read queries through ClientSetupService. Each query action copies
 * the generic CommonParamsOrgDTO fields o, p1, p2 and p3 onto a CommonParamsDataModel, or a
 * DocumentHeaderModelILAS, and the meaning of each positional field changes from action to action.
 * All work runs inside delegates that RestApiHandler executes and wraps into the response, so
 * conversion errors raised while mapping fields reach that handler. Attachment locations always
 * come from UploadService.GetClientSetupUploadPath, so uploads and downloads resolve names the
 * same way.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Newtonsoft.Json;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Labels;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services;

namespace FenleRex.WelneLix.Controllers.GLAS
{
    /// <summary>
    /// Every action route below is relative to this prefix.
    /// </summary>
    [RoutePrefixAttribute("api/ClientSetup")]
    public class ClientSetupController : ApiController
    {
        private ClientSetupService Service = new ClientSetupService();
        private RestApiHandler RestApi = new RestApiHandler();

        #region OtherAttachments

        [Authorize]
        [HttpPost]
        [Route("{ClientCode}/{SerialNo}/UploadAttachment")]
        public HttpResponseMessage UploadOtherAttachment(string ClientCode, string SerialNo)
        {
            RestApiHandler.ControllerLogic service = delegate ()
            {
                var httpRequest = HttpContext.Current.Request;
                // A request with no files fails with a CustomException carrying the no-file
                // message.
                if (httpRequest.Files.Count < 1)
                {
                    throw new CustomException(GeneralMessages.no_file_selected);
                }
                else
                {
                    foreach (string file in httpRequest.Files)
                    {
                        var postedFile = httpRequest.Files[file];
                        // Only the last segment of the client's file name is kept, so folder parts
                        // sent by the browser are dropped before UploadService builds the storage
                        // path for ClientCode.
                        var fileName = Path.GetFileName(postedFile.FileName);
                        var UploadPath = UploadService.GetClientSetupUploadPath(ClientCode, fileName);
                        postedFile.SaveAs(UploadPath);
                    }
                }
                return "Uploaded Successfully";
            };
            return RestApi.GetResponse(service);
        }

        /// <summary>
        /// FileName and ClientCode are not in the route template, so they are bound from the query
        /// string.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("DownloadAttachment")]
        public HttpResponseMessage DownloadOtherAttachment(string FileName, string ClientCode)
        {
            RestApiHandler.FileDownload Download = delegate ()
            {
                // Strips FileName to its last segment in the same way as the upload, so a download
                // looks where the upload wrote.
                return UploadService.GetClientSetupUploadPath(ClientCode, Path.GetFileName(FileName));
            };
            return RestApi.GetFile(Download);
        }

        #endregion

        [Authorize]
        [HttpPost]
        [Route("CustomQueryForDirector")]
        public HttpResponseMessage CustomQueryForDirector(CommonParamsOrgDTO record)
        {
            var response = new RestApiHandler.ControllerLogic(() =>
            {
                // o becomes OrgId and p1 is passed as ClientCode unchanged, while the other
                // actions convert the client code to an integer.
                var h = new DocumentHeaderModelILAS
                {
                    OrgId = Convert.ToInt32(record.o),

                    ClientCode = record.p1,
                };
                return Service.CustomQueryForDirector(h);
            });
            return RestApi.GetResponse(response);
        }


        [Authorize]
        [HttpPost]
        [Route("GetEmpFamily")]
        public HttpResponseMessage GetEmpFamily(CommonParamsOrgDTO record)
        {
            var response = new RestApiHandler.ControllerLogic(() =>
            {
                var paramObj = new CommonParamsDataModel();
                paramObj.OrgId = Convert.ToInt32(record.o);
                // p1 is the client code and p2 the employee detail code. Convert.ToInt32 turns a
                // null field into 0 and throws FormatException on text that is not a whole number.
                paramObj.ClientCode = Convert.ToInt32(record.p1);
                paramObj.EmployeeDetailCode = Convert.ToInt32(record.p2);
                return Service.GetEmpFamily(paramObj);
            });
            return RestApi.GetResponse(response);
        }

        [Authorize]
        [HttpPost]
        [Route("GetClientAddress")]
        public HttpResponseMessage GetClientAddress(CommonParamsOrgDTO record)
        {
            var response = new RestApiHandler.ControllerLogic(() =>
            {
                var paramObj = new CommonParamsDataModel();
                paramObj.OrgId = Convert.ToInt32(record.o);
                // For addresses p1 is the app id, p2 the client code and p3 the entity type, which
                // is passed through as text.
                paramObj.AppId = Convert.ToInt32(record.p1);
                paramObj.ClientCode = Convert.ToInt32(record.p2);
                paramObj.ENTITY_TYPE = record.p3;

                return Service.GetClientAddress(paramObj);
            });
            return RestApi.GetResponse(response);
        }

        [Authorize]
        [HttpPost]
        [Route("GetClientBranchAddress")]
        public HttpResponseMessage GetClientBranchAddress(CommonParamsOrgDTO record)
        {
            var response = new RestApiHandler.ControllerLogic(() =>
            {
                var paramObj = new CommonParamsDataModel();
                paramObj.OrgId = Convert.ToInt32(record.o);
                paramObj.AppId = Convert.ToInt32(record.p1);
                // The order differs from GetClientAddress: p2 is the branch entity type as text
                // and p3 the business unit code.
                paramObj.ClientBranchEntityType = record.p2;
                paramObj.BusUnitCode = Convert.ToInt32(record.p3);
                return Service.GetClientBranchAddress(paramObj);
            });
            return RestApi.GetResponse(response);
        }

        [Authorize]
        [HttpPost]
        [Route("GetClientBranchMapping")]
        public HttpResponseMessage GetClientBranchMapping(CommonParamsOrgDTO record)
        {
            var response = new RestApiHandler.ControllerLogic(() =>
            {
                var paramObj = new CommonParamsDataModel();
                paramObj.OrgId = Convert.ToInt32(record.o);
                // Only the organisation and client code are needed for the branch mapping.
                paramObj.ClientCode = Convert.ToInt32(record.p1);
                return Service.GetClientBranchMapping(paramObj);
            });
            return RestApi.GetResponse(response);
        }

        [Authorize]
        [HttpPost]
        [Route("GetProfessionalInfo")]
        public HttpResponseMessage GetProfessionalInfo(CommonParamsOrgDTO record)
        {
            var response = new RestApiHandler.ControllerLogic(() =>
            {
                var paramObj = new CommonParamsDataModel();
                paramObj.OrgId = Convert.ToInt32(record.o);
                // The same p1 value fills both ClientCode and ClientHeaderId.
                paramObj.ClientCode = Convert.ToInt32(record.p1);
                paramObj.ClientHeaderId = Convert.ToInt32(record.p1);
                return Service.GetProfessionalInfo(paramObj);
            });
            return RestApi.GetResponse(response);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSocialAccounts")]
        public HttpResponseMessage GetSocialAccounts(CommonParamsOrgDTO record)
        {
            var response = new RestApiHandler.ControllerLogic(() =>
            {
                var paramObj = new CommonParamsDataModel();
                paramObj.OrgId = Convert.ToInt32(record.o);
                // p1, p2 and p3 map to AppId, ClientCode and ClientHeaderId, the same layout
                // GetClientSetup uses.
                paramObj.AppId = Convert.ToInt32(record.p1);
                paramObj.ClientCode = Convert.ToInt32(record.p2);
                paramObj.ClientHeaderId = Convert.ToInt32(record.p3);
                return Service.GetSocialAccounts(paramObj);
            });
            return RestApi.GetResponse(response);
        }

        [Authorize]
        [HttpPost]
        [Route("GetClientSetup")]
        public HttpResponseMessage GetClientSetup(CommonParamsOrgDTO record)
        {
            var response = new RestApiHandler.ControllerLogic(() =>
            {
                var paramObj = new CommonParamsDataModel();
                paramObj.OrgId = Convert.ToInt32(record.o);
                paramObj.AppId = Convert.ToInt32(record.p1);
                paramObj.ClientCode = Convert.ToInt32(record.p2);
                paramObj.ClientHeaderId = Convert.ToInt32(record.p3);
                return Service.GetClientSetup(paramObj);
            });
            return RestApi.GetResponse(response);
        }
    }
}
