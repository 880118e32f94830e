/*
 * Exposes voucher entry operations as authorized Web API actions under api/VoucherEntry. Each
 * action copies request fields into a data model, wraps the VoucherEntryService call in a closure,
 * and hands that closure to RestApiHandler, which runs it and builds the HTTP response from its
 * result or from a file path. Most POST actions pass their bound body through
 * Sanitizer.SanitizeObject before any field is read. Three actions work with attachment files
 * under the GL_Docs folder: save, delete and download. Each of them checks its path with
 * IsInsideFolder before the file is touched.
 */
using Microsoft.Win32;
using System;
using System.CodeDom.Compiler;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Data.OleDb;
using System.IO;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Services.GLApp;
using FenleRex.WelneLix.Models.GLApp;
using System.Web.Hosting;
using FenleRex.DordaTia.Utils;


namespace FenleRex.WelneLix.Controllers.GLAPP
{
    /// <summary>
    /// Every action's route is this prefix plus its Route value, e.g.
    /// api/VoucherEntry/GetVoucherHeaders; every action also carries [Authorize].
    /// </summary>
    [RoutePrefix("api/VoucherEntry")]
    public class VoucherEntryController : ApiController
    {
        /// <summary>
        /// All service work goes through this one instance. Web API normally builds a controller
        /// per request, so it is not shared across requests.
        /// </summary>
        private VoucherEntryService Service = new VoucherEntryService();
        /// <summary>
        /// Runs the ControllerLogic or FileDownload closures that the actions build and turns their
        /// outcome into the HttpResponseMessage each action returns.
        /// </summary>
        private RestApiHandler RestApi = new RestApiHandler();
        [Authorize]
        [HttpPost]
        [Route("GetVoucherHeaders")]
        public HttpResponseMessage GetVoucherHeaders(CommonParamsOrgDTO post_data)
        {
            // Runs on the bound body before the closure is built, so the closure only ever reads
            // the sanitized values.
            Sanitizer.SanitizeObject(post_data);
            // The conversions run inside the closure, so a non-numeric o, p1 or p2 fails while
            // RestApi.GetResponse is executing it, not before.
            RestApiHandler.ControllerLogic controller = () =>
            {
                CommonParamsDataModel datamodel = new CommonParamsDataModel();
                // Convert.ToInt32 on a null string yields 0, so a missing o, p1 or p2 becomes id 0
                // rather than an error.
                datamodel.OrgId = Convert.ToInt32(post_data.o);
                datamodel.BranchId = Convert.ToInt32(post_data.p1);
                datamodel.AppId = Convert.ToInt32(post_data.p2);
                return Service.GetVoucherHeaders(datamodel);
            };
            return RestApi.GetResponse(controller);
        }

        [Authorize]
        [HttpPost]
        [Route("GetVoucherDetail")]
        public HttpResponseMessage GetVoucherDetail(CommonParamsDataModelForPost post_data)
        {
            Sanitizer.SanitizeObject(post_data);
            RestApiHandler.ControllerLogic controller = () =>
            {
                CommonParamsDataModel datamodel = new CommonParamsDataModel();
                datamodel.OrgId = Convert.ToInt32(post_data.o);
                datamodel.BranchId = Convert.ToInt32(post_data.p1);
                datamodel.AppId = Convert.ToInt32(post_data.p2);
                // Only the header selector vh is forwarded here; the sub-detail action forwards vd
                // instead.
                datamodel.VoucherHeader = post_data.vh;
                return Service.GetVoucherDetail(datamodel);
            };
            return RestApi.GetResponse(controller);
        }
        [Authorize]
        [HttpPost]
        [Route("GetVoucherSubDetail")]
        public HttpResponseMessage GetVoucherSubDetail(CommonParamsDataModelForPost post_data)
        {
            Sanitizer.SanitizeObject(post_data);
            RestApiHandler.ControllerLogic controller = () =>
            {
                CommonParamsDataModel datamodel = new CommonParamsDataModel();
                datamodel.OrgId = Convert.ToInt32(post_data.o);
                datamodel.BranchId = Convert.ToInt32(post_data.p1);
                datamodel.AppId = Convert.ToInt32(post_data.p2);
                // Same org, branch and app mapping as GetVoucherDetail, but it carries the detail
                // selector vd so the service can narrow to one detail row.
                datamodel.VoucherDetail = post_data.vd;
                return Service.GetVoucherSubDetail(datamodel);
            };
            return RestApi.GetResponse(controller);
        }

        [Authorize]
        [HttpPost]
        [Route("GetOtherAttachmentFiling")]
        public HttpResponseMessage GetOtherAttachmentFiling(CommonParamsDataModelForPost post_data)
        {
            Sanitizer.SanitizeObject(post_data);
            RestApiHandler.ControllerLogic controller = () =>
            {
                CommonParamsDataModel datamodel = new CommonParamsDataModel();
                datamodel.OrgId = Convert.ToInt32(post_data.o);
                datamodel.BranchId = Convert.ToInt32(post_data.p1);
                datamodel.AppId= Convert.ToInt32(post_data.p2);
                // Forwards the header selector vh to select the header's other attachments.
                datamodel.VoucherHeader= post_data.vh;
                return Service.GetOtherAttachmentFiling(datamodel);
            };
            return RestApi.GetResponse(controller);
        }


        [Authorize]
        [HttpPost]
        [Route("SaveHeaderAttachment")]
        public HttpResponseMessage SaveHeaderAttachment()
        {

            // This action has no bound parameter, because it reads a multipart form. It therefore
            // skips Sanitizer, and the form values are used as sent.
            var httpRequest = HttpContext.Current.Request;
            var form = httpRequest.Form;
            // Built outside the closure, so a non-numeric org_id or branch_id throws here, before
            // RestApi.GetResponse runs. A missing one converts to 0.
            VoucherHeaderModel record = new VoucherHeaderModel
            {
                ORG_ID = Convert.ToInt32(form["org_id"]),
                BRANCH_ID = Convert.ToInt32(form["branch_id"]),
                VOUCHER_TYPE = form["advice_type"],
                FISCAL_YEAR = form["fiscal_year"],
                VOUCHER_NO = form["advice_no"],
                VOUCHER_DESCRIPTION = form["description"],
            };
            
            // Passed through unchanged to the service together with the saved path.
            string attachment_no = httpRequest.Form["attachment_no"];
            // Stays empty when no file is uploaded. The service is then still called, with an
            // empty path, and the record is saved without a file.
            string filepath = string.Empty;

            // Only the first uploaded file is used; any further files in the request are ignored.
            if (httpRequest.Files.Count > 0)
            {
                string path = "/GL_Docs";
                var uploadedFile = httpRequest.Files[0];
                // Each voucher gets its own subfolder, e.g. voucher number JV-12 gives
                // /GL_Docs/JV-12.
                path = path + "/" + record.VOUCHER_NO;

                path = HttpContext.Current.Server.MapPath("~/" + path);
                // Path.GetFileName keeps only the last segment of the client's file name. For
                // example, C:\scans\a.pdf becomes a.pdf, and the final path is
                // <site>\GL_Docs\JV-12\a.pdf.
                filepath = path + "/" + Path.GetFileName(uploadedFile.FileName);
                // The voucher number comes straight from the form, so the combined path is
                // resolved and must still lie under GL_Docs. If it resolves elsewhere, the request
                // ends with 400 before any folder is created or file written.
                if (!IsInsideFolder(HttpContext.Current.Server.MapPath("~/GL_Docs"), filepath))
                {
                    throw new HttpResponseException(HttpStatusCode.BadRequest);
                }

                // Creates the voucher's subfolder on its first upload. Later uploads for the same
                // voucher reuse it.
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                ProjectGlobalValues.ValidateFile(uploadedFile);
                // SaveAs overwrites an existing file with the same name in that voucher folder, so
                // two uploads named a.pdf for one voucher leave only the later file.
                uploadedFile.SaveAs(filepath);
            }

            // The file is already on disk when the service call runs. The returned text is the
            // success body.
            RestApiHandler.ControllerLogic controller = () =>
            {
                Service.SaveVoucherAttachment(record, attachment_no, filepath);
                return "Voucher Header Saved Successfully";
            };
            return RestApi.GetResponse(controller);
        }


        [Authorize]
        [HttpPost]
        [Route("DeleteVoucherAttachment")]
        public HttpResponseMessage DeleteVoucherAttachment()
        {

            // Reads the same multipart form fields as SaveHeaderAttachment, plus the stored path
            // of the file to remove.
            var httpRequest = HttpContext.Current.Request;
            var form = httpRequest.Form;
            VoucherHeaderModel record = new VoucherHeaderModel
            {
                ORG_ID = Convert.ToInt32(form["org_id"]),
                BRANCH_ID = Convert.ToInt32(form["branch_id"]),
                VOUCHER_TYPE = form["advice_type"],
                FISCAL_YEAR = form["fiscal_year"],
                VOUCHER_NO = form["advice_no"],
                VOUCHER_DESCRIPTION = form["description"],
            };
            
            string attachment_no = httpRequest.Form["attachment_no"];
            // A full server path supplied by the client. It is checked inside the closure before
            // anything is deleted.
            string filepath = httpRequest.Form["attachment_path"];
            // Resolved here, outside the closure, and used as the outer bound in the containment
            // check.
            string docsFolder = HttpContext.Current.Server.MapPath("~/GL_Docs");

           
            RestApiHandler.ControllerLogic controller = () =>
            {
                // Built from the voucher number in the same form, so the file must belong to that
                // voucher's own subfolder.
                string voucherFolder = HttpContext.Current.Server.MapPath("~/GL_Docs/" + record.VOUCHER_NO);
                // Skipped when no path is given. Otherwise the path must resolve inside both
                // GL_Docs and the voucher's folder, else the request ends with 400 before the
                // record or file is touched.
                if (!string.IsNullOrEmpty(filepath) && (!IsInsideFolder(docsFolder, filepath) || !IsInsideFolder(voucherFolder, filepath)))
                {
                    throw new HttpResponseException(HttpStatusCode.BadRequest);
                }

                // The database record is removed before the file. If the file delete then throws,
                // the record is already gone.
                Service.DeleteVoucherAttachment(record, attachment_no);



                // File.Exists returns false for an empty or null path, so a request without
                // attachment_path only removes the record.
                bool exists = System.IO.File.Exists(filepath);

                if (exists)
                {
                    System.IO.File.Delete(filepath);
                }


                return "Advice Attachment Deleted";
            };
            return RestApi.GetResponse(controller);
        }



        [Authorize]
        [HttpGet]
        [Route("DownloadVoucherAttachment/{VOUCHER_NO}/{PATH}")]
        public HttpResponseMessage DownloadVoucherAttachment(string VOUCHER_NO,string PATH)
        {
            // Both route segments go into the mapped path; PATH is a single segment, e.g. JV-12
            // and a.pdf give <site>\GL_Docs\JV-12\a.pdf.
            string DownloadPath = HttpContext.Current.Server.MapPath("~//GL_Docs/" + VOUCHER_NO + "/" +PATH);
            // A path that resolves outside GL_Docs is answered with 404 rather than 400, so it
            // looks the same as an absent file.
            if (!IsInsideFolder(HttpContext.Current.Server.MapPath("~/GL_Docs"), DownloadPath))
            {
                throw new HttpResponseException(HttpStatusCode.NotFound);
            }

            // Hands only the already-checked path to RestApiHandler.GetFile, which serves the
            // file.
            RestApiHandler.FileDownload controller = () =>
            {
                return DownloadPath;
            };
            return RestApi.GetFile(controller);
        }


        [Authorize]
        [HttpPost]
        [Route("SaveDimensions")]
        public HttpResponseMessage SaveDimensions(VoucherDetailModel record)
        {
            // Sanitizes the whole detail model before the closure hands it to the service.
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controller = () =>
            {
                Service.SaveDimensions(record);
                return "Dimensions Saved Successfuly";
            };
            return RestApi.GetResponse(controller);
        }
        [Authorize]
        [HttpPost]
        [Route("SaveVoucherDetail")]
        public HttpResponseMessage SaveVoucherDetail(VoucherDetailModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controller = () =>
            {
                // The service method's name is used as it stands. The detail model is forwarded
                // unchanged.
                Service.SaveVOouhcerDetail(record);
                return "Voucher Detail Saved Successfuly";
            };
            return RestApi.GetResponse(controller);
        }

        [Authorize]
        [HttpPost]
        [Route("VerifySumDebitAndCredit")]
        public HttpResponseMessage VerifySumDebitAndCredit(VoucherHeaderModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controller = () =>
            {
                // Returns the service's result directly as the response body instead of a fixed
                // message.
                return Service.VerifySumDebitAndCredit(record);
            };
            return RestApi.GetResponse(controller);
        }



        [Authorize]
        [HttpPost]
        [Route("CopyAndInsertVoucherDetail")]
        public HttpResponseMessage CopyAndInsertVoucherDetail(VoucherDetailModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controller = () =>
            {
                // Only a fixed confirmation text is returned; what gets copied is decided entirely
                // by the service from the detail model.
                Service.CopyAndInsertVoucherDetail(record);
                return "Copy And Inserted Successfully";
            };
            return RestApi.GetResponse(controller);
        }
        [Authorize]
        [HttpPost]
        [Route("CopyAndInsertVoucherSubLedger")]
        public HttpResponseMessage CopyAndInsertVoucherSubLedger(VoucherDetailModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controller = () =>
            {
                // Same pattern as CopyAndInsertVoucherDetail, but it calls the sub-ledger copy.
                Service.CopyAndInsertVoucherSubLedger(record);
                return "Copy And Inserted Successfully";
            };
            return RestApi.GetResponse(controller);
        }
        [Authorize]
        [HttpPost]
        [Route("ExcludeVoucher")]
        public HttpResponseMessage ExcludeVoucher(VoucherHeaderModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controller = () =>
            {
                // Forwards the sanitized header and returns a fixed confirmation text.
                Service.ExcludeVoucher(record);
                return "Voucher Exclude Successfully";
            };
            return RestApi.GetResponse(controller);
        }
        [Authorize]
        [HttpPost]
        [Route("GetPDFData")]
        public HttpResponseMessage GetPDFData(CommonParamsDataModelForPost record)
        {
            // Unlike the actions above, this one sends its body to the closure without Sanitizer.
            RestApiHandler.ControllerLogic controller = () =>
            {
                VoucherHeaderModel datamodel = new VoucherHeaderModel();
                // This route reads org from p1 rather than o, and shifts every following field by
                // one: branch p2, type p3, year p4, number p5, app id p6.
                datamodel.ORG_ID = Convert.ToInt32(record.p1);
                datamodel.BRANCH_ID = Convert.ToInt32(record.p2);
                datamodel.VOUCHER_TYPE = record.p3;
                datamodel.FISCAL_YEAR = record.p4;
                datamodel.VOUCHER_NO = record.p5;
                int AppId = Convert.ToInt32(record.p6);
                return Service.GetPDFData(datamodel, AppId);
            };
            return RestApi.GetResponse(controller);
        }
        [Authorize]
        [HttpPost]
        [Route("GetLookUp")]
        public HttpResponseMessage GetLookUp(CommonParamsDataModelForPost record)
        {
            // Builds lookup filters. Org, branch and app always come from o, p1 and p2, and every
            // later filter is copied only when present.
            RestApiHandler.ControllerLogic controller = () =>
            {
                CommonParamsDataModel lookUpParams = new CommonParamsDataModel();
                lookUpParams.OrgId = Convert.ToInt32(record.o);
                lookUpParams.BranchId = Convert.ToInt32(record.p1);
                lookUpParams.AppId = Convert.ToInt32(record.p2);
                // Each optional filter p3 to p21 is assigned only when non-empty, so absent
                // filters keep the model's own value. Only p3 (fiscal year) and p8 (channel) are
                // parsed as integers; the rest stay strings.
                if (!String.IsNullOrEmpty(record.p3))
                    lookUpParams.FiscalYear = Convert.ToInt32(record.p3);
                if (!String.IsNullOrEmpty(record.p4))
                    lookUpParams.VoucherType = record.p4;
                if (!String.IsNullOrEmpty(record.p5))
                    lookUpParams.EmployeeIDStr = record.p5;
                if (!String.IsNullOrEmpty(record.p6))
                    lookUpParams.PolicyNoFrom = record.p6;
                if (!String.IsNullOrEmpty(record.p7))
                    lookUpParams.LocationStr = record.p7;
                if (!String.IsNullOrEmpty(record.p8))
                    lookUpParams.ChannelId = Convert.ToInt32(record.p8);
                if (!String.IsNullOrEmpty(record.p9))
                    lookUpParams.AgentId = record.p9;
                if (!String.IsNullOrEmpty(record.p10))
                    lookUpParams.ClaimNo = record.p10;
                if (!String.IsNullOrEmpty(record.p11))
                    lookUpParams.DateFrom = record.p11;
                if (!String.IsNullOrEmpty(record.p12))
                    lookUpParams.DateTo = record.p12;
                if (!String.IsNullOrEmpty(record.p13))
                    lookUpParams.AdviceNoFrom = record.p13;
                if (!String.IsNullOrEmpty(record.p14))
                    lookUpParams.AdviceNoTo = record.p14;
                if (!String.IsNullOrEmpty(record.p15))
                    lookUpParams.Status = record.p15;
                if (!String.IsNullOrEmpty(record.p16))
                    lookUpParams.VoucherNoFrom = record.p16;
                if (!String.IsNullOrEmpty(record.p17))
                    lookUpParams.VoucherNoTo = record.p17;
                if (!String.IsNullOrEmpty(record.p18))
                    lookUpParams.VoucherNature = record.p18;
                if (!String.IsNullOrEmpty(record.p19))
                    lookUpParams.CREATED_BY = record.p19;
                if (!String.IsNullOrEmpty(record.p20))
                    lookUpParams.COACodeFrom = record.p20;
                if (!String.IsNullOrEmpty(record.p21))
                    lookUpParams.VoucherDescription = record.p21;
                return Service.GetLookUp(lookUpParams);
            };
            return RestApi.GetResponse(controller);
        }

        [Authorize]
        [HttpPost]
        [Route("GetVoucherHeader")]
        public HttpResponseMessage GetVoucherHeader(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controller = () =>
            {
                // Here p2 is the voucher number and p3 the type, the reverse order of GetPDFData.
                VoucherHeaderModel datamodel = new VoucherHeaderModel();
                datamodel.ORG_ID = Convert.ToInt32(record.o);
                datamodel.BRANCH_ID = Convert.ToInt32(record.p1);
                datamodel.VOUCHER_NO = record.p2;
                datamodel.VOUCHER_TYPE = record.p3;
                datamodel.FISCAL_YEAR = record.p4;
                return Service.GetVoucherHeader(datamodel);
            };
            return RestApi.GetResponse(controller);
        }

        [Authorize]
        [HttpPost]
        [Route("AddVoucherDetail")]
        public HttpResponseMessage AddVoucherDetail(VoucherDetailModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controller = () =>
            {
                return Service.AddVoucherDetail(record);
            };
            return RestApi.GetResponse(controller);
        }

        [Authorize]
        [HttpPost]
        [Route("GetVoucherDetail1")]
        public HttpResponseMessage GetVoucherDetail1(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controller = () =>
            {
                // The request values are assigned without any conversion, unlike the other
                // actions, which parse org and branch.
                VoucherDetailModel datamodel = new VoucherDetailModel();
	            datamodel.ORG_ID = record.o;
                datamodel.BRANCH_ID = record.p1; 
                datamodel.VOUCHER_NO=	record.p2;
                datamodel.VOUCHER_TYPE=record.p3;
                datamodel.FISCAL_YEAR=record.p4;
                return Service.GetVoucherDetail1(datamodel);
            };
            return RestApi.GetResponse(controller);
        }

        [Authorize]
        [HttpPost]
        [Route("DeleteVoucherDetail")]
        public HttpResponseMessage DeleteVoucherDetail(VoucherDetailModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controller = () =>
            {
                return Service.DeleteVoucherDetail(record);
            };
            return RestApi.GetResponse(controller);
        }

        [Authorize]
        [HttpPost]
        [Route("DeleteSelectedVoucherDetail")]
        public HttpResponseMessage DeleteSelectedVoucherDetail(VoucherDetailModel[] record)
        {
            // The whole array is sanitized before the service gets it.
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controller = () =>
            {
                // The service receives every selected row in one call and its result is returned
                // directly.
                return Service.DeleteSelectedVoucherDetail(record);
            };
            return RestApi.GetResponse(controller);
        }
        [Authorize]
        [HttpPost]
        [Route("GetVoucherTypeData")]
        public HttpResponseMessage GetVoucherTypeData(CommonParamsOrgDTO record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controller = () =>
            {
                var datamodel = new CommonParamsDataModel();
                // Only the organisation is set; every other filter keeps the model's own value.
                datamodel.OrgId = Convert.ToInt32(record.o);
                return Service.GetVoucherTypeData(datamodel);
            };
            return RestApi.GetResponse(controller);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubLedger")]
        public HttpResponseMessage GetSubLedger(VoucherHeaderDTO record)
        {
            RestApiHandler.ControllerLogic controller = () =>
            {
                // Takes typed fields from VoucherHeaderDTO, so no string parsing happens here.
                VoucherHeaderModel datamodel = new VoucherHeaderModel();
                datamodel.ORG_ID = record.OrgId;
                datamodel.BRANCH_ID = record.BranchId;
                datamodel.VOUCHER_TYPE= record.VoucherType;
                datamodel.FISCAL_YEAR= record.FiscalYear;
                datamodel.VOUCHER_NO= record.VoucherNo;
                // The app id is converted to text for the service, and the detail serial number is
                // passed alongside the header.
                return Service.GetSubLedger(datamodel, record.AppId.ToString(), record.DETAIL_SR_NO);
            };
            return RestApi.GetResponse(controller);
        }

        [Authorize]
        [HttpPost]
        [Route("LoadVoucherDetail")]
        public HttpResponseMessage LoadVoucherDetail(VoucherHeaderDTO record)
        {
            RestApiHandler.ControllerLogic controller = () =>
            {
                VoucherHeaderModel datamodel = new VoucherHeaderModel();
                datamodel.ORG_ID = record.OrgId;
                datamodel.BRANCH_ID = record.BranchId;
                datamodel.VOUCHER_TYPE = record.VoucherType;
                datamodel.FISCAL_YEAR = record.FiscalYear;
                datamodel.VOUCHER_NO = record.VoucherNo;
                return Service.LoadVoucherDetail(datamodel);
            };
            return RestApi.GetResponse(controller);
        }



        [Authorize]
        [HttpPost]
        [Route("GetVoucherHeaderHistory")]
        public HttpResponseMessage GetVoucherHeaderHistory(VoucherHeaderDTO record)
        {
            RestApiHandler.ControllerLogic controller = () =>
            {
                VoucherHeaderModel datamodel = new VoucherHeaderModel();
                datamodel.ORG_ID = record.OrgId;
                datamodel.BRANCH_ID = record.BranchId;
                datamodel.VOUCHER_TYPE = record.VoucherType;
                datamodel.FISCAL_YEAR = record.FiscalYear;
                datamodel.VOUCHER_NO = record.VoucherNo;
                // Same header mapping as LoadVoucherDetail, plus the app id as text.
                return Service.GetVoucherHeaderHistory(datamodel, record.AppId.ToString());
            };
            return RestApi.GetResponse(controller);
        }



        [Authorize]
        [HttpPost]
        [Route("LoadVoucherRows")]
        public HttpResponseMessage LoadVoucherRows(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controller = () =>
            {
                // This group reads org from o and branch from b through the ToInt32 extension. The
                // voucher number p3 travels in VoucherNoFrom.
                var datamodel = new CommonParamsDataModel();
                datamodel.OrgId = record.o.ToInt32();
                datamodel.BranchId = record.b.ToInt32();
                datamodel.VoucherType = record.p1;
                datamodel.FiscalYear = record.p2.ToInt32();
                datamodel.VoucherNoFrom = record.p3;


                return Service.LoadVoucherRows(datamodel);
            };
            return RestApi.GetResponse(controller);
        }



        [Authorize]
        [HttpPost]
        [Route("LoadVoucherDetailSum")]
        public HttpResponseMessage LoadVoucherDetailSum(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controller = () =>
            {
                // Same field mapping as LoadVoucherRows; only the service call differs.
                var datamodel = new CommonParamsDataModel();
                datamodel.OrgId = record.o.ToInt32();
                datamodel.BranchId = record.b.ToInt32();
                datamodel.VoucherType = record.p1;
                datamodel.FiscalYear = record.p2.ToInt32();
                datamodel.VoucherNoFrom = record.p3;

                return Service.LoadVoucherDetailSum(datamodel);
            };
            return RestApi.GetResponse(controller);
        }


        [Authorize]
        [HttpPost]
        [Route("LoadLedgerCheck")]
        public HttpResponseMessage LoadLedgerCheck(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controller = () =>
            {
                // Same field mapping as LoadVoucherRows, sent to the ledger check.
                var datamodel = new CommonParamsDataModel();
                datamodel.OrgId = record.o.ToInt32();
                datamodel.BranchId = record.b.ToInt32();
                datamodel.VoucherType = record.p1;
                datamodel.FiscalYear = record.p2.ToInt32();
                datamodel.VoucherNoFrom = record.p3;
                return Service.LoadLedgerCheck(datamodel);
            };
            return RestApi.GetResponse(controller);
        }
        /// <summary>
        /// Overloads the method name GetPDFData but has its own route, GetPDFDataNew. Web API
        /// selects it by route, not by parameter type.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetPDFDataNew")]
        public HttpResponseMessage GetPDFData(VoucherHeaderDTO record)
        {
            RestApiHandler.ControllerLogic controller = () =>
            {
                VoucherHeaderModel datamodel = new VoucherHeaderModel();
                datamodel.ORG_ID = record.OrgId;
                datamodel.BRANCH_ID = record.BranchId;
                datamodel.VOUCHER_TYPE= record.VoucherType;
                datamodel.FISCAL_YEAR = record.FiscalYear;
                datamodel.VOUCHER_NO= record.VoucherNo;

                // Calls the three-argument service overload, which takes the app id as text and
                // the branch id again as a separate argument.
                return Service.GetPDFData(datamodel, record.AppId.ToString(), record.BranchId);
            };
            return RestApi.GetResponse(controller);
        }

        [Authorize]
        [HttpPost]
        [Route("GetAllVouchers")]
        public HttpResponseMessage GetAllVouchers(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controller = () =>
            {
                CommonParamsDataModel datamodel = new CommonParamsDataModel();
                datamodel.OrgId = record.o.ToInt32();
                datamodel.AppId = record.a.ToInt32();
                datamodel.BranchId = record.b.ToInt32();
                // From p1 to p10, each flag read with Convert.ToBoolean precedes its filter value.
                // Convert.ToBoolean accepts true or false in any case and turns a null string into
                // false.
                datamodel.isYearSelected = Convert.ToBoolean(record.p1);
                datamodel.FiscalYear = record.p2.ToInt32();
                datamodel.isVoucherStatusSelected = Convert.ToBoolean(record.p3);
                datamodel.Status = record.p4;
                datamodel.isVoucherDateSelected = Convert.ToBoolean(record.p5);
                datamodel.FromDate = record.p6;
                datamodel.ToDate = record.p7;
                datamodel.isCreatedBySelected = Convert.ToBoolean(record.p8);
                datamodel.User = record.p9;
                // Convert.ToChar needs exactly one character. A p10 that is null, empty or longer
                // than one character throws inside the closure.
                datamodel.MANUALTAG = Convert.ToChar(record.p10);
                return Service.GetAllVouchers(datamodel);
            };
            return RestApi.GetResponse(controller);
        }



        [Authorize]
        [HttpPost]
        [Route("GetCreatedByUsers")]
        public HttpResponseMessage GetCreatedByUsers(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controller = () =>
            {
                CommonParamsDataModel datamodel = new CommonParamsDataModel();
                // Status p1 is forwarded as text; org comes from o and branch from b.
                datamodel.OrgId = record.o.ToInt32();
                datamodel.BranchId = record.b.ToInt32();
                datamodel.Status = record.p1;
                return Service.GetCreatedByUsers(datamodel);
            };
            return RestApi.GetResponse(controller);
        }


        [Authorize]
        [HttpPost]
        [Route("GetExludedApprovedVouchers")]
        public HttpResponseMessage GetExludedApprovedVouchers(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controller = () =>
            {
                // Calls the same Service.GetAllVouchers as GetAllVouchers. The created-by flag and
                // user are not set here, and MANUALTAG comes from p8 instead of p10.
                CommonParamsDataModel datamodel = new CommonParamsDataModel();
                datamodel.OrgId = record.o.ToInt32();
                datamodel.AppId = record.a.ToInt32();
                datamodel.BranchId = record.b.ToInt32();
                datamodel.isYearSelected = Convert.ToBoolean(record.p1);
                datamodel.FiscalYear = record.p2.ToInt32();
                datamodel.isVoucherStatusSelected = Convert.ToBoolean(record.p3);
                datamodel.Status = record.p4;
                datamodel.isVoucherDateSelected = Convert.ToBoolean(record.p5);
                datamodel.FromDate = record.p6;
                datamodel.ToDate = record.p7;
                datamodel.MANUALTAG = Convert.ToChar(record.p8);

                return Service.GetAllVouchers(datamodel);
            };
            return RestApi.GetResponse(controller);
        }

        /// <summary>
        /// Decides containment by full-path prefix. GetFullPath first resolves segments such as ..,
        /// so &lt;site&gt;\GL_Docs\x\..\..\web.config no longer starts with the GL_Docs root and is
        /// rejected.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string candidate)
        {
            // The trailing separator stops sibling folders from matching. For example,
            // <site>\GL_Docs2\a.pdf does not start with <site>\GL_Docs\, and the base folder
            // itself, having no trailing separator, also fails the test.
            string root = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // The comparison ignores case, so a path that differs from the root only in letter
            // case still counts as inside.
            return Path.GetFullPath(candidate).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
