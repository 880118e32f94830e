/*
 * Exposes the general-ledger advice operations as HTTP POST endpoints. These cover verifying,
 * approving, cancelling, excluding, duplicating and reversing advices, editing detail rows and
 * dimensions, handling attachments, and reading header, detail, lookup, PDF and ledger-check data.
 * Almost every action wraps one GLAdviceService call in a ControllerLogic delegate and hands it to
 * RestApiHandler.GetResponse, which produces the HttpResponseMessage. Mutating actions run
 * SanitizeObject on the bound model first. Many read actions copy the five key fields
 * (organisation, branch, advice type, fiscal year and advice number) from an AdviceHeaderDTO into
 * an AdviceHeaderModel. The two attachment actions read raw form data instead of a bound model and
 * keep file paths inside the GL_Docs folder, checked with IsWithinFolder.
 */
using System;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Services.GLApp;
using FenleRex.WelneLix.CalvoVio;
using static FenleRex.DordaTia.Utils.RestApiHandler;

namespace FenleRex.WelneLix.Controllers.GLAPP
{
    /// <summary>
    /// Every public action here is marked HttpPost and Authorize, and takes its route from an
    /// attribute. All routes start with api/GLAdvice except UpdateAdviceCancel, which sits under
    /// api/GLApp, so a client must call that one with the other prefix.
    /// </summary>
    public class GLAdviceController : ApiController
    {

        /// <summary>
        /// Created when the controller is constructed and used by every action; Web API builds a
        /// controller per request, so no service state is shared between requests through this
        /// field.
        /// </summary>
        GLAdviceService Service = new GLAdviceService();

        /// <summary>
        /// Every action ends by passing its ControllerLogic to this handler's GetResponse, so the
        /// shape of success and error responses is decided there and not in this controller.
        /// </summary>
        RestApiHandler RestApi = new RestApiHandler();

        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/GetOrgParameterNew")]
        public HttpResponseMessage GetOrgParameterNew(BaseDTO model)
        {
            // The model reaches the service unchanged and unsanitized; the service call sits
            // inside the delegate, so it is handed to GetResponse rather than executed at this
            // point.
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                return Service.GetOrgParameterNew(model);
            });
            return RestApi.GetResponse(CtrlLogic);
        }
        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/UpdateAdviceVerify")]
        public HttpResponseMessage UpdateHeaderVerify(AdviceHeaderModel record)
        {
            // Sanitizing happens before the delegate is built, outside the logic given to
            // GetResponse, so the service only ever sees the sanitized record.
            record.SanitizeObject();
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                // The service returns nothing used here; the fixed text below becomes the response
                // body once the call completes without throwing.
                Service.UpdateAdviceVerifyStatus(record);
                return ("Advice Header Verified Successfully");
            });
            return RestApi.GetResponse(CtrlLogic);
        }
        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/UpdateBulkAdviceVerify")]
        public HttpResponseMessage UpdateBulkAdviceVerify(AdviceHeaderModel record)
        {
            record.SanitizeObject();
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                // Uses the same AdviceHeaderModel shape as the single-advice verify; which advices
                // the bulk update touches is decided inside the service from this record.
                Service.UpdateBulkAdviceVerifyStatus(record);
                return ("Advice Verified Successfully");
            });
            return RestApi.GetResponse(CtrlLogic);
        }
        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/UploadOtherAdviceAttachment")]
        public HttpResponseMessage UploadOtherAdviceAttachment()
        {
            // The action has no bound parameter because it takes a multipart upload, so the form
            // fields and files are read straight from the current ASP.NET request.
            HttpRequest request = HttpContext.Current.Request;
            var formData = request.Form;


            AdviceHeaderModel record = new AdviceHeaderModel();
            {
                // Convert.ToInt32 turns a missing field (null) into 0 and throws FormatException
                // on non-numeric text; this happens before any file work and outside the delegate
                // given to GetResponse.
                record.ORG_ID = Convert.ToInt32(formData["org_id"]);
                record.BRANCH_ID = Convert.ToInt32(formData["branch_id"]);
                record.ADVICE_TYPE = formData["advice_type"];
                record.FISCAL_YEAR = formData["fiscal_year"];
                record.ADVICE_NO = formData["advice_no"];
                record.ADVICE_DESCRIPTION = formData["description"];
            }
            // Passed to the service as the raw form string, or null when the field is absent.
            var attachment_no = request.Form["attachment_no"];

            // Stays empty when no file is posted, and that empty string is still passed to
            // SaveAdviceAttachment below.
            string filepath = "";
            if (request.Files.Count > 0)
            {
                string path = "/GL_Docs";
                // Only the first posted file is used; any further files in the request are
                // ignored.
                var file = request.Files[0];
                // Serves only as the outer boundary for the IsWithinFolder check below; the file
                // itself goes one level deeper, in the advice's own folder.
                string docsRoot = HttpContext.Current.Server.MapPath("~/" + path);

                // The target folder is GL_Docs plus the advice number, e.g. advice_no "ADV-7" with
                // file "scan.pdf" ends up as <site root>\GL_Docs\ADV-7\scan.pdf.
                path = path + $"/{record.ADVICE_NO}";
                path = HttpContext.Current.Server.MapPath("~/" + path);

                // GetFileName strips any directory part the browser sends, e.g.
                // "C:\Users\me\scan.pdf" becomes "scan.pdf", so only advice_no can influence which
                // folder is used.
                filepath = path + "/" + System.IO.Path.GetFileName(file.FileName);
                // Checked before the folder is created, so an advice_no such as "..\..\App_Data"
                // that resolves outside GL_Docs creates no directory and throws ArgumentException
                // before the delegate exists.
                if (!IsWithinFolder(filepath, docsRoot))
                {
                    throw new ArgumentException("Invalid attachment location.");
                }

                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }

                // Runs before SaveAs, so if validation throws, nothing is written to disk and the
                // service is never called.
                ProjectGlobalValues.ValidateFile(file);
                file.SaveAs(filepath);

            }

            // The file is already on disk when this delegate is built, so a failure in
            // SaveAdviceAttachment leaves the saved file in place.
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                Service.SaveAdviceAttachment(record, attachment_no, filepath);
                // The success text is the same string the single-advice verify endpoint returns,
                // so a client cannot tell the two responses apart by message.
                return ("Advice Header Verified Successfully");
            });
            return RestApi.GetResponse(CtrlLogic);
        }


        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/UpdateAdvice")]
        public HttpResponseMessage UpdateHeaderApproval(AdviceHeaderModel record)
        {
            record.SanitizeObject();
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                var message = "Advice Approved successfully";
                // The message is picked from IsRejected before the service runs, and the service
                // gets the same record, so both decide approval or rejection from one flag.
                if (record.IsRejected)
                    message = "Voucher Rejected successfully";

                // If the service throws, the chosen message is never returned and GetResponse
                // handles the exception instead.
                Service.UpdateAdviceHeaderApproval(record);
                return (message);
            });
            return RestApi.GetResponse(CtrlLogic);
        }

        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/BulksUpdateAdviceApproval")]
        public HttpResponseMessage BulksUpdateAdviceApproval(AdviceHeaderModel record)
        {
            record.SanitizeObject();
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                var message = "Advice Approved successfully";
                // The bulk wording on rejection is "Advice Rejected", while the single-advice
                // route says "Voucher Rejected".
                if (record.IsRejected)
                    message = "Advice Rejected successfully";

                Service.BulksUpdateAdviceApproval(record);
                return (message);
            });
            return RestApi.GetResponse(CtrlLogic);
        }

        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/ReverseAdviceVoucher")]
        public HttpResponseMessage ReverseVoucher(AdviceHeaderModel record)
        {
            record.SanitizeObject();
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                // The service returns the new voucher header, and its reference number goes into
                // the message, e.g. VOUCHER_REF_NO "JV-15" gives "Reverse Voucher JV-15 Created
                // Successfully".
                var head = Service.CreateVoucherOnAdvice(record);
                return ("Reverse Voucher " + head.VOUCHER_REF_NO + " Created Successfully");
            });
            return RestApi.GetResponse(CtrlLogic);
        }
        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/AddAdviceDetailDimension")]
        public HttpResponseMessage AddAdviceDetailDimension(AdviceDetailModel record)
        {
            record.SanitizeObject();
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                var message = "Dimensions added successfuly in adive detail.";

                // The service result is discarded; only the fixed text is returned on success.
                Service.AddAdviceDetailDimensions(record);
                return (message);
            });
            return RestApi.GetResponse(CtrlLogic);
        }
        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/AddSubLedgerDimension")]
        public HttpResponseMessage AddSubLedgerDimension(AdviceDetailModel record)
        {
            record.SanitizeObject();
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                var message = "Dimensions added successfuly in Sub Ledger.";

                // Takes the same AdviceDetailModel as AddAdviceDetailDimension but calls a
                // different service method, so the dimensions go to the sub-ledger side.
                Service.AddSubLedgerDimension(record);
                return (message);
            });

            return RestApi.GetResponse(CtrlLogic);
        }
        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/DuplicateAdvice")]
        public HttpResponseMessage DuplicateAdvice(AdviceHeaderModel record)
        {
            record.SanitizeObject();
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                var message = "advice voucher posted successfully";

                // Any result from DuplicateAdvice is not used, and the response always carries the
                // fixed posting message when no exception occurs.
                Service.DuplicateAdvice(record);
                return (message);
            });

            return RestApi.GetResponse(CtrlLogic);
        }

        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/DeleteAdviceAttachment")]
        public HttpResponseMessage DeleteAdviceAttachment()
        {
            // Uses the same form-field parsing as the upload action, with the same 0-for-missing
            // and FormatException behaviour on the two integer fields.
            HttpRequest request = HttpContext.Current.Request;
            var formData = request.Form;


            AdviceHeaderModel record = new AdviceHeaderModel();
            {
                record.ORG_ID = Convert.ToInt32(formData["org_id"]);
                record.BRANCH_ID = Convert.ToInt32(formData["branch_id"]);
                record.ADVICE_TYPE = formData["advice_type"];
                record.FISCAL_YEAR = formData["fiscal_year"];
                record.ADVICE_NO = formData["advice_no"];
                record.ADVICE_DESCRIPTION = formData["description"];
            }
            var attachment_no = request.Form["attachment_no"];
            // The client sends the full server path it got earlier, so the path is checked against
            // the advice folder below before anything is deleted.
            var filepath = request.Form["attachment_path"];
            var CtrlLogic = new ControllerLogic(delegate ()
            {

                // The attachment record is removed first; if this throws, the file checks and
                // deletion below never run and the file stays on disk.
                Service.DeleteAdviceAttachment(record, attachment_no);

                // Deletion is limited to files in this advice's own folder under GL_Docs, whatever
                // path the client posts. A path outside it is skipped without any error, and the
                // method still reports success.
                string docsRoot = HttpContext.Current.Server.MapPath("~/GL_Docs");
                // For advice number "ADV-7" this is <site root>\GL_Docs\ADV-7, the only folder
                // whose files this action will delete.
                string adviceFolder = HttpContext.Current.Server.MapPath("~/GL_Docs/" + record.ADVICE_NO);
                // The conditions short-circuit in order, so a null or empty path stops at the
                // first test and File.Exists is only reached once both folder checks pass.
                bool filePresence = !string.IsNullOrEmpty(filepath)
                    && IsWithinFolder(filepath, docsRoot)
                    && IsWithinFolder(filepath, adviceFolder)
                    && System.IO.File.Exists(filepath);
                if (filePresence == true)
                {
                    System.IO.File.Delete(filepath);
                }


                return ("Advice Attachment Deleted");
            });
            return RestApi.GetResponse(CtrlLogic);
        }

        /// <summary>
        /// Both arguments are resolved with Path.GetFullPath, which collapses ".." segments; folder
        /// also gets exactly one trailing separator, and the test is a plain prefix match. Example:
        /// folder "C:\site\GL_Docs" becomes "C:\site\GL_Docs\";
        /// "C:\site\GL_Docs\ADV-7\..\..\web.config" resolves to "C:\site\web.config" and fails.
        /// "C:\site\GL_Docs2\a.pdf" also fails, because of the added separator. The folder path
        /// itself, with no file name, does not count as inside.
        /// </summary>
        private static bool IsWithinFolder(string path, string folder)
        {
            string root = System.IO.Path.GetFullPath(folder).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            string full = System.IO.Path.GetFullPath(path);
            // Ordinal comparison that ignores case, matching how Windows treats paths, so
            // "c:\SITE\gl_docs\x.pdf" still counts as inside "C:\site\GL_Docs".
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }


        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLApp/UpdateAdviceCancel")]
        public HttpResponseMessage UpdateHeaderCancel(AdviceHeaderModel record)
        {
            record.SanitizeObject();
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                // The service method behind advice cancellation is UpdateVoucherCancelSatus; only
                // the fixed message is returned.
                Service.UpdateVoucherCancelSatus(record);
                return ("Advice Header Cancelled Successfully");
            });
            return RestApi.GetResponse(CtrlLogic);
        }

        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/ExcludeAdvice")]
        public HttpResponseMessage ExcludeVoucher(AdviceHeaderModel record)
        {
            record.SanitizeObject();
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                // Any return value of ExcludeAdvice is ignored; the response text is fixed.
                Service.ExcludeAdvice(record);
                return ("Voucher Exclude Successfully");
            });
            return RestApi.GetResponse(CtrlLogic);
        }


        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/GetPDFData")]
        public HttpResponseMessage GetPDFData(CommonParamsDataModelForPost record)
        {
            // The fields are positional: p1 organisation, p2 branch, p3 advice type, p4 fiscal
            // year, p5 advice number, p6 application id. Here the conversions run inside the
            // delegate, so a bad number surfaces through GetResponse.
            var CtrlLogic = new ControllerLogic(delegate ()
            {

                AdviceHeaderModel data = new AdviceHeaderModel();
                data.ORG_ID = Convert.ToInt32(record.p1);
                data.BRANCH_ID = Convert.ToInt32(record.p2);
                data.ADVICE_TYPE = record.p3;
                data.FISCAL_YEAR = record.p4;
                data.ADVICE_NO = record.p5;
                // A null p6 becomes 0 through Convert.ToInt32, and that 0 is passed to the service
                // as the application id.
                int appId = Convert.ToInt32(record.p6);
                return Service.GetPDFData(data, appId);
            });

            return RestApi.GetResponse(CtrlLogic);
        }

        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/GetPDFDataForEntry")]
        public HttpResponseMessage GetPDFDataForEntry(AdviceHeaderDTO record)
        {
            var CtrlLogic = new ControllerLogic(delegate ()
            {

                // A typed DTO supplies the keys here, so unlike GetPDFData no string-to-number
                // conversion is needed.
                AdviceHeaderModel data = new AdviceHeaderModel();
                data.ORG_ID = record.OrgId;
                data.BRANCH_ID = record.BranchId;
                data.ADVICE_TYPE = record.AdviceType;
                data.FISCAL_YEAR = record.FiscalYear;
                data.ADVICE_NO = record.AdviceNo;
                return Service.GetPDFDataForEntry(data, record.AppId);
            });

            return RestApi.GetResponse(CtrlLogic);
        }

        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/GetPDFDataForBulkInquiry")]
        public HttpResponseMessage GetPDFDataForBulkInquiry(AdviceHeaderDTO record)
        {
            var CtrlLogic = new ControllerLogic(delegate ()
            {

                AdviceHeaderModel data = new AdviceHeaderModel();
                data.ORG_ID = record.OrgId;
                data.BRANCH_ID = record.BranchId;
                data.ADVICE_TYPE = record.AdviceType;
                data.FISCAL_YEAR = record.FiscalYear;
                data.ADVICE_NO = record.AdviceNo;
                return Service.GetPDFDataForBulkInquiry(data, record.AppId);
            });

            return RestApi.GetResponse(CtrlLogic);
        }

        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/GetPDFDataVoucher")]
        public HttpResponseMessage GetPDFDataVoucher(AdviceHeaderDTO record)
        {
            var CtrlLogic = new ControllerLogic(delegate ()
            {

                AdviceHeaderModel data = new AdviceHeaderModel();
                data.ORG_ID = record.OrgId;
                data.BRANCH_ID = record.BranchId;
                data.ADVICE_TYPE = record.AdviceType;
                data.FISCAL_YEAR = record.FiscalYear;
                data.ADVICE_NO = record.AdviceNo;
                // Unlike the other PDF variants, this one also passes the voucher reference number
                // through to the service.
                return Service.GetPDFDataVoucher(data, record.AppId, record.VoucherRefNo);
            });

            return RestApi.GetResponse(CtrlLogic);
        }

        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/GetLookUp")]
        public HttpResponseMessage GetLookUp(CommonParamsDataModelForPost record)
        {
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                // Organisation, branch and application id come from o, p1 and p2 and are always
                // converted; an empty string there throws FormatException, while null gives 0.
                CommonParamsDataModel data = new CommonParamsDataModel();
                data.OrgId = Convert.ToInt32(record.o);
                data.BranchId = Convert.ToInt32(record.p1);
                data.AppId = Convert.ToInt32(record.p2);
                // The optional filters p3 to p23 are set only when non-empty, so an omitted filter
                // keeps the model's default. Only p3 (fiscal year) and p8 (channel) are parsed as
                // integers; the rest are copied as strings.
                if (!string.IsNullOrEmpty(record.p3)) data.FiscalYear = Convert.ToInt32(record.p3);
                if (!string.IsNullOrEmpty(record.p4)) data.VoucherType = record.p4;
                if (!string.IsNullOrEmpty(record.p5)) data.EmployeeIDStr = record.p5;
                if (!string.IsNullOrEmpty(record.p6)) data.PolicyNoFrom = record.p6;
                if (!string.IsNullOrEmpty(record.p7)) data.LocationStr = record.p7;
                if (!string.IsNullOrEmpty(record.p8)) data.ChannelId = Convert.ToInt32(record.p8);
                if (!string.IsNullOrEmpty(record.p9)) data.AgentId = record.p9;
                if (!string.IsNullOrEmpty(record.p10)) data.ClaimNo = record.p10;
                if (!string.IsNullOrEmpty(record.p11)) data.DateFrom = record.p11;
                if (!string.IsNullOrEmpty(record.p12)) data.DateTo = record.p12;
                if (!string.IsNullOrEmpty(record.p13)) data.AdviceNoFrom = record.p13;
                if (!string.IsNullOrEmpty(record.p14)) data.AdviceNoTo = record.p14;
                if (!string.IsNullOrEmpty(record.p15)) data.Status = record.p15;
                if (!string.IsNullOrEmpty(record.p16)) data.VoucherNoFrom = record.p16;
                if (!string.IsNullOrEmpty(record.p17)) data.VoucherNoTo = record.p17;
                if (!string.IsNullOrEmpty(record.p18)) data.VoucherNature = record.p18;
                if (!string.IsNullOrEmpty(record.p19)) data.CREATED_BY = record.p19;
                if (!string.IsNullOrEmpty(record.p20)) data.COACodeFrom = record.p20;
                if (!string.IsNullOrEmpty(record.p21)) data.SubledgerType = record.p21;
                if (!string.IsNullOrEmpty(record.p22)) data.SubledgerAccountCode = record.p22;
                if (!string.IsNullOrEmpty(record.p23)) data.VoucherRefNo = record.p23;


                // The filled model is the only input to the lookup, so adding a filter means
                // adding both a pN mapping here and its use in the service.
                return Service.GetLookUp(data);
            });

            return RestApi.GetResponse(CtrlLogic);
        }

        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/AddAdviceDetail")]
        public HttpResponseMessage AddAdviceDetail(AdviceDetailModel record)
        {
            record.SanitizeObject();
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                // Unlike the status-update actions, this returns whatever the service produces
                // instead of a fixed message.
                return Service.AddAdviceDetail(record);
            });
            return RestApi.GetResponse(CtrlLogic);
        }

        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/GetAdviceDetail")]
        public HttpResponseMessage GetAdviceDetail(AdviceHeaderDTO record)
        {
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                AdviceHeaderModel data = new AdviceHeaderModel();
                data.ORG_ID = record.OrgId;
                data.BRANCH_ID = record.BranchId;
                data.ADVICE_TYPE = record.AdviceType;
                data.FISCAL_YEAR = record.FiscalYear;
                data.ADVICE_NO = record.AdviceNo;
                return Service.GetAdviceDetail(data);
            });

            return RestApi.GetResponse(CtrlLogic);
        }

        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/GetAdviceHeader")]
        public HttpResponseMessage GetAdviceHeader(AdviceHeaderDTO record)
        {
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                AdviceHeaderModel data = new AdviceHeaderModel();
                data.ORG_ID = record.OrgId;
                data.BRANCH_ID = record.BranchId;
                data.ADVICE_TYPE = record.AdviceType;
                data.FISCAL_YEAR = record.FiscalYear;
                data.ADVICE_NO = record.AdviceNo;
                return Service.GetAdviceHeader(data);
            });

            return RestApi.GetResponse(CtrlLogic);
        }

        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/DeleteAdviceDetail")]
        public HttpResponseMessage DeleteAdviceDetail(AdviceDetailModel record)
        {
            record.SanitizeObject();
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                // The service result becomes the response body, so the client sees what
                // DeleteAdviceDetail reports rather than a fixed text.
                return Service.DeleteAdviceDetail(record);
            });

            return RestApi.GetResponse(CtrlLogic);
        }

        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/DeleteSelectedAdviceDetail")]
        public HttpResponseMessage DeleteSelectedAdviceDetail(AdviceDetailModel[] record)
        {
            // SanitizeObject is called on the whole array here, not on one model, before the
            // delete runs.
            record.SanitizeObject();
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                return Service.DeleteSelectedAdviceDetail(record);
            });

            return RestApi.GetResponse(CtrlLogic);
        }

        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/GetOtherAttachmentFiling")]
        public HttpResponseMessage GetOtherAttachmentFiling(AdviceHeaderDTO record)
        {
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                AdviceHeaderModel data = new AdviceHeaderModel();
                data.ORG_ID = record.OrgId;
                data.BRANCH_ID = record.BranchId;
                data.ADVICE_TYPE = record.AdviceType;
                data.FISCAL_YEAR = record.FiscalYear;
                data.ADVICE_NO = record.AdviceNo;

                return Service.GetOtherAttachmentFiling(data);
            });

            return RestApi.GetResponse(CtrlLogic);
        }

        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/GetSavedDetails")]
        public HttpResponseMessage GetSavedDetails(AdviceHeaderDTO record)
        {
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                AdviceHeaderModel data = new AdviceHeaderModel();
                data.ORG_ID = record.OrgId;
                data.BRANCH_ID = record.BranchId;
                data.ADVICE_TYPE = record.AdviceType;
                data.FISCAL_YEAR = record.FiscalYear;
                data.ADVICE_NO = record.AdviceNo;
                return Service.GetSavedDetails(data);
            });

            return RestApi.GetResponse(CtrlLogic);
        }

        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/GetSavedHeader")]
        public HttpResponseMessage GetSavedHeader(BaseDTO record)
        {
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                // The BaseDTO goes to the service unchanged, with no mapping into an
                // AdviceHeaderModel and no sanitizing.
                return Service.GetSavedHeader(record);
            });

            return RestApi.GetResponse(CtrlLogic);
        }

        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/GetSavedDetailsSubledger")]
        public HttpResponseMessage GetSavedDetailsSubledger(AdviceHeaderDTO record)
        {
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                AdviceHeaderModel data = new AdviceHeaderModel();
                data.ORG_ID = record.OrgId;
                data.BRANCH_ID = record.BranchId;
                data.ADVICE_TYPE = record.AdviceType;
                data.FISCAL_YEAR = record.FiscalYear;
                data.ADVICE_NO = record.AdviceNo;
                // The application id travels next to the five key fields because the subledger
                // query also takes it, unlike GetSavedDetails.
                return Service.GetSavedDetailsSubledger(data, record.AppId);
            });

            return RestApi.GetResponse(CtrlLogic);
        }

        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/GetSavedDetailsInquiry")]
        public HttpResponseMessage GetSavedDetailsInquiry(AdviceHeaderDTO record)
        {
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                AdviceHeaderModel data = new AdviceHeaderModel();
                data.ORG_ID = record.OrgId;
                data.BRANCH_ID = record.BranchId;
                data.ADVICE_TYPE = record.AdviceType;
                data.FISCAL_YEAR = record.FiscalYear;
                data.ADVICE_NO = record.AdviceNo;
                return Service.GetSavedDetailsInquiry(data);
            });

            return RestApi.GetResponse(CtrlLogic);
        }

        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/GetSavedDetailsSubledgerInquiry")]
        public HttpResponseMessage GetSavedDetailsSubledgerInquiry(AdviceHeaderDTO record)
        {
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                AdviceHeaderModel data = new AdviceHeaderModel();
                data.ORG_ID = record.OrgId;
                data.BRANCH_ID = record.BranchId;
                data.ADVICE_TYPE = record.AdviceType;
                data.FISCAL_YEAR = record.FiscalYear;
                data.ADVICE_NO = record.AdviceNo;
                return Service.GetSavedDetailsSubledgerInquiry(data);
            });

            return RestApi.GetResponse(CtrlLogic);
        }


        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/GetAdviceTypes")]
        public HttpResponseMessage GetAdviceTypes(BaseDTO model)
        {
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                return Service.GetAdviceTypes(model);
            });
            return RestApi.GetResponse(CtrlLogic);
        }

        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/GetVoucherDetailSum")]
        public HttpResponseMessage GetVoucherDetailSum(AdviceHeaderDTO record)
        {
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                AdviceHeaderModel data = new AdviceHeaderModel();
                data.ORG_ID = record.OrgId;
                data.BRANCH_ID = record.BranchId;
                data.ADVICE_TYPE = record.AdviceType;
                data.FISCAL_YEAR = record.FiscalYear;
                data.ADVICE_NO = record.AdviceNo;
                return Service.GetVoucherDetailSum(data);
            });

            return RestApi.GetResponse(CtrlLogic);
        }

        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/GetLedgerCheck")]
        public HttpResponseMessage GetLedgerCheck(AdviceHeaderDTO record)
        {
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                AdviceHeaderModel data = new AdviceHeaderModel();
                data.ORG_ID = record.OrgId;
                data.BRANCH_ID = record.BranchId;
                data.ADVICE_TYPE = record.AdviceType;
                data.FISCAL_YEAR = record.FiscalYear;
                data.ADVICE_NO = record.AdviceNo;
                return Service.GetLedgerCheck(data);
            });

            return RestApi.GetResponse(CtrlLogic);
        }

        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/GetVoucherRows")]
        public HttpResponseMessage GetVoucherRows(AdviceHeaderDTO record)
        {
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                AdviceHeaderModel data = new AdviceHeaderModel();
                data.ORG_ID = record.OrgId;
                data.BRANCH_ID = record.BranchId;
                data.ADVICE_TYPE = record.AdviceType;
                data.FISCAL_YEAR = record.FiscalYear;
                data.ADVICE_NO = record.AdviceNo;
                return Service.GetVoucherRows(data);
            });

            return RestApi.GetResponse(CtrlLogic);
        }

        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/NAIGetOtherAttachmentFiling")]
        public HttpResponseMessage NAIGetOtherAttachmentFiling(AdviceHeaderDTO record)
        {
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                AdviceHeaderModel data = new AdviceHeaderModel();
                data.ORG_ID = record.OrgId;
                data.BRANCH_ID = record.BranchId;
                data.ADVICE_TYPE = record.AdviceType;
                data.FISCAL_YEAR = record.FiscalYear;
                data.ADVICE_NO = record.AdviceNo;

                // Same key mapping as GetOtherAttachmentFiling, but it calls the service's NAI
                // variant.
                return Service.NAIGetOtherAttachmentFiling(data);
            });

            return RestApi.GetResponse(CtrlLogic);
        }


        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/GetDimensionBasisSum")]
        public HttpResponseMessage GetDimensionBasisSum(AdviceHeaderDTO record)
        {
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                AdviceHeaderModel data = new AdviceHeaderModel();
                data.ORG_ID = record.OrgId;
                data.BRANCH_ID = record.BranchId;
                data.ADVICE_TYPE = record.AdviceType;
                data.FISCAL_YEAR = record.FiscalYear;
                data.ADVICE_NO = record.AdviceNo;
                // The dimension to group by comes from the DTO and is passed next to the advice
                // keys.
                return Service.GetDimensionBasisSum(data, record.Dimension);
            });

            return RestApi.GetResponse(CtrlLogic);
        }



        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/LoadVoucherDetailSum")]
        public HttpResponseMessage LoadVoucherDetailSum(AdviceHeaderDTO record)
        {
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                AdviceHeaderModel data = new AdviceHeaderModel();
                data.ORG_ID = record.OrgId;
                data.BRANCH_ID = record.BranchId;
                data.ADVICE_TYPE = record.AdviceType;
                data.FISCAL_YEAR = record.FiscalYear;
                data.ADVICE_NO = record.AdviceNo;
                return Service.LoadVoucherDetailSum(data);
            });

            return RestApi.GetResponse(CtrlLogic);
        }

        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/LoadLedgerCheck")]
        public HttpResponseMessage LoadLedgerCheck(AdviceHeaderDTO record)
        {
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                AdviceHeaderModel data = new AdviceHeaderModel();
                data.ORG_ID = record.OrgId;
                data.BRANCH_ID = record.BranchId;
                data.ADVICE_TYPE = record.AdviceType;
                data.FISCAL_YEAR = record.FiscalYear;
                data.ADVICE_NO = record.AdviceNo;
                return Service.LoadLedgerCheck(data);
            });

            return RestApi.GetResponse(CtrlLogic);
        }

        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/NAILoadVoucherDetailSum")]
        public HttpResponseMessage NVILoadVoucherDetailSum(CommonParamsDataModelForPost record)
        {
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                // The NAI variants read o and b for organisation and branch, p1 for advice type,
                // p2 for fiscal year and p3 for the advice number, converting with the ToInt32
                // extension rather than Convert.
                CommonParamsDataModel data = new CommonParamsDataModel();
                data.OrgId = record.o.ToInt32();
                data.BranchId = record.b.ToInt32();
                data.AdviceType = record.p1;
                data.FiscalYear = record.p2.ToInt32();
                // Only AdviceNoFrom is set, so the service receives a single advice number with no
                // upper bound.
                data.AdviceNoFrom = record.p3;
                return Service.NAILoadVoucherDetailSum(data);
            });

            return RestApi.GetResponse(CtrlLogic);
        }

        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/NAILoadLedgerCheck")]
        public HttpResponseMessage NVILoadLedgerCheck(CommonParamsDataModelForPost record)
        {
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                // Fields map exactly as in the NAI voucher-sum action above, so both services read
                // the same keys.
                CommonParamsDataModel data = new CommonParamsDataModel();
                data.OrgId = record.o.ToInt32();
                data.BranchId = record.b.ToInt32();
                data.AdviceType = record.p1;
                data.FiscalYear = record.p2.ToInt32();
                data.AdviceNoFrom = record.p3;
                return Service.NAILoadLedgerCheck(data);
            });

            return RestApi.GetResponse(CtrlLogic);
        }

        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/NAILoadVoucherRows")]
        public HttpResponseMessage NVILoadVoucherRows(CommonParamsDataModelForPost record)
        {
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                // Same mapping again, so all three NAI endpoints can be driven by one parameter
                // object from the client.
                CommonParamsDataModel data = new CommonParamsDataModel();
                data.OrgId = record.o.ToInt32();
                data.BranchId = record.b.ToInt32();
                data.AdviceType = record.p1;
                data.FiscalYear = record.p2.ToInt32();
                data.AdviceNoFrom = record.p3;
                return Service.NAILoadVoucherRows(data);
            });

            return RestApi.GetResponse(CtrlLogic);
        }

        [System.Web.Http.Authorize]
        [HttpPost]
        [Route("api/GLAdvice/GetVoucherHeaderHistory")]
        public HttpResponseMessage GetVoucherHeaderHistory(AdviceHeaderDTO record)
        {
            var CtrlLogic = new ControllerLogic(delegate ()
            {
                AdviceHeaderModel data = new AdviceHeaderModel();
                data.ORG_ID = record.OrgId;
                data.BRANCH_ID = record.BranchId;
                data.ADVICE_TYPE = record.AdviceType;
                data.FISCAL_YEAR = record.FiscalYear;
                data.ADVICE_NO = record.AdviceNo;
                // The history query uses only the five key fields; no application id is passed.
                return Service.GetVoucherHeaderHistory(data);
            });

            return RestApi.GetResponse(CtrlLogic);
        }
    }
}
