/*
 * Serves the ticketing HTTP API under api/Ticket, and every action requires an authenticated
 * caller. Read endpoints copy the positional post fields (o, p1, p2 and so on) into a TicketModel
 * or CommonParamsDataModel, or pass them straight to TicketService. Actions that change a ticket
 * first call the service and then write a history row through AddTicketUpdate. Upload endpoints
 * save posted files under folders built from the TICKET_UPLOAD_PATH and TICKET_PATH reserve words,
 * then store the saved path. Download endpoints build or accept a path, keep it inside those
 * folders with IsWithinFolder, and hand it to RestApi.GetFile.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Labels;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.Ticket;
using FenleRex.WelneLix.Services.Ticket;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.BelvaVia.Utils;
using System.IO;
using System.Web;

namespace FenleRex.WelneLix.Controllers.Ticketing
{
    /// <summary>
    /// Every route below is prefixed with api/Ticket, so the GetTicket action is reached at
    /// api/Ticket/GetTicket.
    /// </summary>
    [RoutePrefix("api/Ticket")]
    public class TicketController : ApiController
    {
        /// <summary>
        /// Web API builds a new controller for each request, so these helpers are created again per
        /// request and hold no state between calls.
        /// </summary>
        RestApiHandler RestApi = new RestApiHandler();
        /// <summary>
        /// All ticket reads and writes in this controller go through this one service instance.
        /// </summary>
        TicketService TicketData = new TicketService();
        /// <summary>
        /// This service is created with the controller, but none of the actions shown here call it.
        /// </summary>
        Services.ILAS.ProposalEntryService ProposalData = new Services.ILAS.ProposalEntryService();

        [Authorize]
        [HttpPost]
        [Route("GetAssignedTo")]
        public HttpResponseMessage GetAssignedTo(CommonParamsDataModelForPost record)
        {
            // Each action wraps its work in a lambda and passes it to RestApi.GetResponse.
            // Whatever the lambda returns, or any exception it throws, is what the handler turns
            // into the HTTP reply.
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                // Convert.ToInt32 on a null string gives 0, and on non-numeric text it throws
                // FormatException. A missing o therefore queries organisation 0 instead of
                // failing.
                model.OrgId = Convert.ToInt32(record.o);
                // The sanitizer runs only after OrgId is set, so it sees the value that will reach
                // the service.
                Sanitizer.SanitizeObject(model);
                return TicketData.GetAssignedTo(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetISMDepartmentMapping")]
        public HttpResponseMessage GetISMDepartmentMapping(CommonParamsDataModelForPost model)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {

                // Unlike the model-building actions, this one passes o, p1 and p2 to the service
                // as raw strings, without conversion or sanitizing.
                return TicketData.GetISMDepartmentMapping(model.o, model.p1, model.p2);
            });

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetISMReassignMapping")]
        public HttpResponseMessage GetISMReassignMapping(CommonParamsDataModelForPost model)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // Works like GetISMDepartmentMapping but also forwards p3. The meaning of each
                // positional value is set by TicketService.
                return TicketData.GetISMReassignMapping(model.o, model.p1, model.p2, model.p3);
            });

            return RestApi.GetResponse(controllerLogic);
        }
       
        [Authorize]
        [HttpPost]
        [Route("GetAssignedBy")]
        public HttpResponseMessage GetAssignedBy(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // Builds the same org-only model as GetAssignedTo. Only the service method that
                // reads it differs.
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                Sanitizer.SanitizeObject(model);
                return TicketData.GetAssignedBy(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }
        
        [Authorize]
        [HttpPost]
        [Route("GetPolicies")]
        public HttpResponseMessage GetPolicies(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // Builds the same org-only, sanitized model as GetAssignedTo and GetAssignedBy.
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                Sanitizer.SanitizeObject(model);
                return TicketData.GetPolicies(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetTaxYears")]
        public HttpResponseMessage GetTaxYears(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // Same org-only, sanitized model as GetPolicies, passed to the tax-years list
                // query.
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                Sanitizer.SanitizeObject(model);
                return TicketData.GetTaxYears(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetTaxYear")]
        public HttpResponseMessage GetTaxYear(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // p1 carries the tax year and is copied as given. It is sanitized together with
                // OrgId on the next step.
                model.TaxYear = record.p1;
                
                Sanitizer.SanitizeObject(model);
                return TicketData.GetTaxYear(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetTicketType")]
        public HttpResponseMessage GetTicketType(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // TicketModel keeps ORG_ID as a string, so o is copied without conversion and is
                // not sanitized here.
                TicketModel model = new TicketModel();
                model.ORG_ID = record.o;

                return TicketData.GetTicketType(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetTicketSubType")]
        public HttpResponseMessage GetTicketSubType(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                TicketModel model = new TicketModel();
                model.ORG_ID = record.o;
                // p1 selects the ticket type whose sub types are returned.
                model.TICKET_TYPE_ID = record.p1;

                return TicketData.GetTicketSubType(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetResponsibleDepartments")]
        public HttpResponseMessage GetResponsibleDepartments(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                TicketModel model = new TicketModel();
                model.ORG_ID = record.o;

                return TicketData.GetResponsibleDepartments(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetISM")]
        public HttpResponseMessage GetISM(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                TicketModel model = new TicketModel();
                model.ORG_ID = record.o;
                // p1 is the department id used to filter the GetISM result.
                model.DEPT_ID = record.p1;

                return TicketData.GetISM(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetResponsiblePersons")]
        public HttpResponseMessage GetResponsiblePersons(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                TicketModel model = new TicketModel();
                model.ORG_ID = record.o;

                return TicketData.GetResponsiblePersons(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }
        
        
        [Authorize]
        [HttpPost]
        [Route("GetAgentPartner")]
        public HttpResponseMessage GetAgentPartner(CommonParamsDataModelForPost model)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // Passes o and a through unchanged. This is the only action that reads the a field
                // of the post model.
                return TicketData.GetAgentPartner(model.o, model.a);
            });

            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetOperationMode")]
        public HttpResponseMessage GetOperationMode(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // p1 and p2 pick the type and sub type together. The same pairing is used by
                // GetTicketSubTypeAttachment.
                TicketModel model = new TicketModel();
                model.ORG_ID = record.o;
                model.TICKET_TYPE_ID = record.p1;
                model.TICKET_SUB_TYPE_ID = record.p2;
                return TicketData.GetOperationMode(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetILDocument")]
        public HttpResponseMessage GetILDocument(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // OrgId, AppId and BranchId go through Convert.ToInt32, so null fields become 0
                // and non-numeric text throws.
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.p1);
                model.BranchId = Convert.ToInt32(record.p2);
                // The positional fields are not taken in order: p4 fills TakafulType and p3 fills
                // DocType. A client must send them in that swapped order.
                model.TakafulType = record.p4;
                model.DocType = record.p3;
                model.RefNo = record.p5;
                model.CNIC = record.p6;
                model.AgentId = record.p7;
                // Empty or null p8 and p9 become 0 instead of being converted. Any other value is
                // converted with ToInt32.
                model.PartnerId = string.IsNullOrEmpty(record.p8) ? 0 : record.p8.ToInt32();
                model.PartnerBranchId = string.IsNullOrEmpty(record.p9) ? 0 : record.p9.ToInt32();
                model.SubOrdinatesList = record.p10;
               
                return TicketData.GetLookUp(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetTicketLookUp")]
        public HttpResponseMessage GetTicketLookUp(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                

                // Nine positional values, o through p8, are forwarded in order. Their meaning is
                // defined by TicketService.GetTicketLookUp.
                return TicketData.GetTicketLookUp(record.o, record.p1, record.p2, record.p3, record.p4, record.p5,record.p6,record.p7,record.p8);
            });

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetTicketSubTypeAttachment")]
        public HttpResponseMessage GetTicketSubTypeAttachment(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                TicketModel model = new TicketModel();
                model.ORG_ID = record.o;
                // Sub-type attachments are looked up by the organisation, ticket type and sub type
                // triple.
                model.TICKET_TYPE_ID = record.p1;
                model.TICKET_SUB_TYPE_ID = record.p2;
                return TicketData.GetTicketSubTypeAttachment(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }



        [Authorize]
        [HttpGet]
        [Route("DownloadSelectedSubTypeAttachment")]
        public HttpResponseMessage DownloadSelectedSubTypeAttachment(string filePath)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return null;
            });

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("UploadTicketAttachment")]
        public HttpResponseMessage UploadTicketAttachment()
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // The upload actions take no bound parameter. They read the multipart form fields
                // and files straight from HttpContext.Current.Request.
                var httpRequest = HttpContext.Current.Request;
                var request = httpRequest.Form;
                TicketModel model = new
                TicketModel()
                {
                    ORG_ID = request["ORG_ID"],
                    TICKET_ID = request["TICKET_ID"],
                    DOCUMENT_NO = request["DOCUMENT_NO"],
                };

                // Stays empty until a file is saved. After the loop it holds the full path of the
                // last file written, and that path is what gets stored.
                string filepath = string.Empty;

                // Both reserve words are read on every call. The saved file ends up at uploadPath,
                // then ticketPath, then the document number folder, then the file name.
                string uploadPath = CacheManager.GetReserveWord("TICKET_UPLOAD_PATH");
                string ticketPath = CacheManager.GetReserveWord("TICKET_PATH");

                // A request with no files is rejected with the no_file_selected message, before
                // any directory is created or any database call is made.
                if (httpRequest.Files.Count < 1)
                {
                   throw new CustomException(GeneralMessages.no_file_selected);
                }
                else
                {
                    // Iterating HttpFileCollection yields form keys, so each key is used to fetch
                    // its posted file.
                    foreach (string file in httpRequest.Files)
                    {
                        var postedFile = httpRequest.Files[file];

                        // Slashes in the document number would add nested folders. Replacing them
                        // keeps one folder per document, so "DOC/1/2" is stored under "DOC-1-2". A
                        // null DOCUMENT_NO throws NullReferenceException here.
                        string DocumentNoDir = model.DOCUMENT_NO.Replace(('/'), ('-'));
                        string directory = Path.Combine(ticketPath, DocumentNoDir);
                        // Path.Combine drops the first part when the second is rooted. If
                        // ticketPath were an absolute path, the result would ignore uploadPath.
                        filepath = Path.Combine(uploadPath, directory);
                        // The resolved folder must lie under uploadPath combined with ticketPath.
                        // Otherwise the request fails before anything is created on disk.
                        if (!IsWithinFolder(Path.Combine(uploadPath, ticketPath), filepath))
                        {
                            throw new CustomException("Invalid file path.");
                        }
                        bool isExists = Directory.Exists(filepath);

                        // CreateDirectory also builds any missing parent folders. The Exists check
                        // only skips the call when the folder is already there.
                        if (!isExists) Directory.CreateDirectory(filepath);

                        var fileName = Path.GetFileName(postedFile.FileName);
                        // filepath is rebuilt from Path.Combine on each pass, so the file name
                        // does not pile up across files. The client-sent name is reduced to its
                        // last segment first.
                        filepath = filepath + @"\" + fileName;

                        // The file is checked by ProjectGlobalValues.ValidateFile before SaveAs,
                        // so a file it rejects is never written. The directory may already have
                        // been created by then.
                        ProjectGlobalValues.ValidateFile(postedFile);
                        postedFile.SaveAs(filepath);
                    }
                }
                // The stored path is set only after every file has been saved. If the request had
                // several files, only the last one's path is recorded.
                model.TICKET_FILE_PATH = filepath;
                // The empty string returned next is the whole success payload. The caller learns
                // the outcome from the response status.
                TicketData.SaveTicketFilePath(model);
                return "";
                
            });

            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("UploadTicketUpdateAttachment")]
        public HttpResponseMessage UploadTicketUpdateAttachment()
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // Same flow as UploadTicketAttachment. The folder also nests the organisation, the
                // ticket and the update id, so each update's files stay apart.
                var httpRequest = HttpContext.Current.Request;
                var request = httpRequest.Form;
                TicketModel model = new
                TicketModel()
                {
                    ORG_ID = request["ORG_ID"],
                    TICKET_ID = request["TICKET_ID"],
                    TICKET_UPDATE_ID = request["TICKET_UPDATE_ID"],
                    DOCUMENT_NO = request["DOCUMENT_NO"],
                };

                string filepath = string.Empty;

                string uploadPath = CacheManager.GetReserveWord("TICKET_UPLOAD_PATH");
                string ticketPath = CacheManager.GetReserveWord("TICKET_PATH");

                if (httpRequest.Files.Count < 1)
                {
                    throw new CustomException(GeneralMessages.no_file_selected);
                }
                else
                {
                    foreach (string file in httpRequest.Files)
                    {
                        var postedFile = httpRequest.Files[file];

                        // For ORG_ID 5, TICKET_ID 12, DOCUMENT_NO "A/1" and TICKET_UPDATE_ID 3,
                        // the folder is ticketPath\ORG_5\TICKET_12\A-1\TICKET_UPDATE3 under
                        // uploadPath.
                        string path = Path.Combine(ticketPath, "ORG_" + model.ORG_ID);
                        path = Path.Combine(path, "TICKET_" + model.TICKET_ID);
                        string DocumentNoDir = model.DOCUMENT_NO.Replace(('/'), ('-'));
                        path = Path.Combine(path, DocumentNoDir);
                        // No separator is put between the prefix and the id here, unlike the ORG_
                        // and TICKET_ segments.
                        path = Path.Combine(path, "TICKET_UPDATE" + model.TICKET_UPDATE_ID);
                        filepath = Path.Combine(uploadPath, path);
                        // Any form value that resolves outside uploadPath combined with
                        // ticketPath, such as ".." inside TICKET_ID, is rejected before the folder
                        // is created.
                        if (!IsWithinFolder(Path.Combine(uploadPath, ticketPath), filepath))
                        {
                            throw new CustomException("Invalid file path.");
                        }

                        bool isExists = Directory.Exists(filepath);

                        if (!isExists) Directory.CreateDirectory(filepath);

                        var fileName = Path.GetFileName(postedFile.FileName);
                        filepath = filepath + @"\" + fileName;
                       

                        ProjectGlobalValues.ValidateFile(postedFile);
                        postedFile.SaveAs(filepath);
                    }
                }
                

                // As with ticket uploads, the last saved file's full path is recorded, here
                // against the ticket update.
                model.TICKET_FILE_PATH = filepath;
                TicketData.SaveTicketUpdateFilePath(model);
                return "";

            });

            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("UploadTicketCompletionAttachment")]
        public HttpResponseMessage UploadTicketCompletionAttachment()
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var httpRequest = HttpContext.Current.Request;
                var request = httpRequest.Form;
                TicketModel model = new
                TicketModel()
                {
                    ORG_ID = request["ORG_ID"],
                    TICKET_ID = request["TICKET_ID"],
                    DOCUMENT_NO = request["DOCUMENT_NO"],
                    DOCUMENT_TYPE = request["DOCUMENT_TYPE"],
                    COMP_COMMENTS=request["Comments"]
                };

                string filepath = string.Empty;

                string uploadPath = CacheManager.GetReserveWord("TICKET_UPLOAD_PATH");
                string ticketPath = CacheManager.GetReserveWord("TICKET_PATH");

                // Completion files go into a separate CompletionAttachment folder under the upload
                // root. The containment check below uses this changed root too.
                uploadPath = Path.Combine(uploadPath, "CompletionAttachment");
                // Files are optional here. With none posted, COMP_UPLOAD_PATH stays unset and the
                // ticket is still completed.
                if (httpRequest.Files.Count > 0)
                {
                    foreach (string file in httpRequest.Files)
                    {
                        var postedFile = httpRequest.Files[file];

                        string DocumentNoDir = model.DOCUMENT_NO.Replace(('/'), ('-'));
                        string directory = Path.Combine(ticketPath, DocumentNoDir);

                        filepath = Path.Combine(uploadPath, directory);
                        if (!IsWithinFolder(Path.Combine(uploadPath, ticketPath), filepath))
                        {
                            throw new CustomException("Invalid file path.");
                        }
                        bool isExists = Directory.Exists(filepath);

                        if (!isExists) Directory.CreateDirectory(filepath);

                        var fileName = Path.GetFileName(postedFile.FileName);
                        filepath = filepath + @"\" + fileName;

                        ProjectGlobalValues.ValidateFile(postedFile);
                        postedFile.SaveAs(filepath);
                        // Set on each pass, so with several files the ticket keeps the last one's
                        // path.
                        model.COMP_UPLOAD_PATH = filepath;
                    }

                }
                
                // Completion runs before the SMS and the history entry. If CompleteTicket throws,
                // no SMS is sent and no update row is added.
                TicketData.CompleteTicket(model);

                // The SMS is sent with the model just used to complete the ticket. The second
                // argument is passed as null.
                TicketData.SendSMSOnCompleteTicket(model, null);

                // The history row records the current user as the closer. The comments sent in the
                // "Comments" form field become its summary.
                model.TKT_UPDATE_DESCRIPTION = "Ticket Closed by: " + UserGlobals.GetUserName() +" ";
                model.TKT_UPDATE_SUMMARY =model.COMP_COMMENTS;
                TicketData.AddTicketUpdate(model);
                return "Ticket Marked Complete";

            });

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpGet]
        [Route("DownloadTicketAttachment")]
        public HttpResponseMessage DownloadTicketAttachment(string fileName, string documentNo)
        {
            var controllerLogic = new RestApiHandler.FileDownload(() =>
            {
                string uploadPath = CacheManager.GetReserveWord("TICKET_UPLOAD_PATH");
                string ticketPath = CacheManager.GetReserveWord("TICKET_PATH");
                // documentNo is used as given, without the slash-to-dash step. To match a saved
                // file, it must already be in the dashed folder form used at upload.
                string fileSelectedToDownload = ticketPath + "\\" + documentNo + "\\" + fileName ; 
                
                // The result is uploadPath\ticketPath\documentNo\fileName, which mirrors where
                // UploadTicketAttachment saves files.
                string path = Path.Combine(uploadPath, fileSelectedToDownload);
                // Since the check covers the full file path, a fileName or documentNo with ".."
                // that climbs out of the ticket folder fails here.
                if (!IsWithinFolder(Path.Combine(uploadPath, ticketPath), path))
                {
                    throw new CustomException("Invalid file path.");
                }
                return path;
            });
            // FileDownload lambdas return a path instead of a payload. RestApi.GetFile turns that
            // path into the file response.
            return RestApi.GetFile(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("CustomQueryForTicket")]
        public HttpResponseMessage CustomQueryForTicket(CommonParamsDataModelForPost model)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // p1 and p2 select the document number and document type for the service's custom
                // ticket query.
                TicketModel ticketModel = new TicketModel();
                ticketModel.ORG_ID = model.o;
                ticketModel.DOCUMENT_NO = model.p1;
                ticketModel.DOCUMENT_TYPE = model.p2;
                return TicketData.CustomQueryForTicket(ticketModel);
            });

            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("CustomQueryForResponsiblePerson")]
        public HttpResponseMessage CustomQueryForResponsiblePerson(CommonParamsDataModelForPost model)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                TicketModel ticketModel = new TicketModel();
                ticketModel.ORG_ID = model.o;
                ticketModel.DOCUMENT_NO = model.p1;
                return TicketData.CustomQueryForResponsiblePerson(ticketModel);
            });

            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetTicketsForManagerDashboard")]
        public HttpResponseMessage GetTicketsForManagerDashboard(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // Only the organisation is sent. Any further narrowing for the dashboard is left
                // to TicketService.
                TicketModel model = new TicketModel();
                model.ORG_ID = record.o;
                return TicketData.GetTicketsForManagerDashboard(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetDepartmentUsers")]
        public HttpResponseMessage GetDepartmentUsers(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                TicketModel model = new TicketModel();
                model.ORG_ID = record.o;
                model.DEPT_ID = record.p1;
                return TicketData.GetDepartmentUsers(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetTicket")]
        public HttpResponseMessage GetTicket(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                TicketModel model = new TicketModel();
                model.ORG_ID = record.o;
                // Tickets are fetched by organisation and document number, not by ticket id.
                model.DOCUMENT_NO =  record.p1;
                return TicketData.GetTicket(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }
        
        [Authorize]
        [HttpPost]
        [Route("IsDepartmentUser")]
        public HttpResponseMessage IsDepartmentUser(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                

                // Both values are converted with Convert.ToInt32, so a missing value becomes 0 and
                // non-numeric text throws before the service is called.
                return TicketData.IsDepartmentUser(Convert.ToInt32(record.o), Convert.ToInt32(record.p1));
            });

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("AssignTicketToOtherEmployee")]
        public HttpResponseMessage AssignTicketToOtherEmployee(TicketModel model)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // The reassignment is saved first. The history row below is written only if it
                // does not throw.
                TicketData.AssignTicketToOtherEmployee(model);
                
                model.TKT_UPDATE_DESCRIPTION = "Ticket Transferred To User " +model.RESPONSIBLE_PERSON;
                // A blank summary is filled from the ticket's previous update, so the new history
                // row carries the last summary forward.
                if (string.IsNullOrEmpty(model.TKT_UPDATE_SUMMARY)) model.TKT_UPDATE_SUMMARY = TicketData.GetPreviousUpdateSummary(model);
                TicketData.AddTicketUpdate(model);
                return "Ticket Assigned";
            });

            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("AssignToTeamMember")]
        public HttpResponseMessage AssignToTeamMember(TicketModel model)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // Uses the same service call as AssignTicketToOtherEmployee. Only the wording of
                // the history description differs.
                TicketData.AssignTicketToOtherEmployee(model);
                model.TKT_UPDATE_DESCRIPTION = "Ticket transferred to " + model.RESPONSIBLE_PERSON;
                if (string.IsNullOrEmpty(model.TKT_UPDATE_SUMMARY)) model.TKT_UPDATE_SUMMARY = TicketData.GetPreviousUpdateSummary(model);
                TicketData.AddTicketUpdate(model);
                return "Ticket Assigned";
            });

            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("TransferToOtherDepartment")]
        public HttpResponseMessage TransferToOtherDepartment(TicketModel model)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // The history description uses RESPONSIBLE_DEPT_DESC from the request body as
                // sent. The empty-summary fallback matches the assignment actions.
                TicketData.TransferToOtherDepartment(model);
                
                model.TKT_UPDATE_DESCRIPTION = "Transfer to other Department: "+model.RESPONSIBLE_DEPT_DESC;
                if (string.IsNullOrEmpty(model.TKT_UPDATE_SUMMARY)) model.TKT_UPDATE_SUMMARY = TicketData.GetPreviousUpdateSummary(model);
                TicketData.AddTicketUpdate(model);
                return "Ticket Assigned";
            });

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("CompleteTicket")]
        public HttpResponseMessage CompleteTicket(TicketModel model)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // Unlike UploadTicketCompletionAttachment, this path sends no SMS and stores no
                // attachment. It always writes the fixed summary "Ticket Closed".
                TicketData.CompleteTicket(model);
                model.TKT_UPDATE_DESCRIPTION = "Ticket Closed by: " + UserGlobals.GetUserName();
                model.TKT_UPDATE_SUMMARY = "Ticket Closed";
                TicketData.AddTicketUpdate(model);
                return "Ticket Marked as Completed";
            });

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("CustomQueryForTicketSubType")]
        public HttpResponseMessage CustomQueryForTicketSubType(CommonParamsDataModelForPost model)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                TicketModel ticketModel = new TicketModel();
                ticketModel.ORG_ID = model.o;
                ticketModel.TICKET_TYPE_ID = model.p1;
                return TicketData.CustomQueryForTicketSubType(ticketModel);
            });

            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpGet]
        [Route("DownloadTicketCompleteAttachment/{Org_id}/{TicketId}/{ticketType}/{ticketSubType}")]
        public HttpResponseMessage DownloadTicketCompleteAttachment(string Org_id, string TicketId, string ticketType, string ticketSubType)
        {
            var controllerLogic = new RestApiHandler.FileDownload(() =>
            {

                // The stored completion path is looked up from the four route values and returned
                // as is. It does not go through IsWithinFolder.
                string path = TicketData.GetCompletionAttachmentPath(Org_id, TicketId,ticketType, ticketSubType);
                
                return path;
            });
            return RestApi.GetFile(controllerLogic);
        }

        [Authorize]
        [HttpGet]
        [Route("DownloadTicketUpdateAttachment")]
        public HttpResponseMessage DownloadTicketUpdateAttachment(string filePath)
        {
            var controllerLogic = new RestApiHandler.FileDownload(() =>
            {
                // The caller encodes directory separators as '=', so "Tickets=A-1=x.pdf" becomes
                // "Tickets\A-1\x.pdf". A relative result is resolved against the process working
                // directory by IsWithinFolder.
                string path = filePath.Replace(('='), ('\\'));

                string uploadPath = CacheManager.GetReserveWord("TICKET_UPLOAD_PATH");
                string ticketPath = CacheManager.GetReserveWord("TICKET_PATH");
                // The path is accepted if it lies under uploadPath or under uploadPath combined
                // with ticketPath. It is rejected only when it lies under neither.
                if (!IsWithinFolder(uploadPath, path) && !IsWithinFolder(Path.Combine(uploadPath, ticketPath), path))
                {
                    throw new CustomException("Invalid file path.");
                }

                return path;
            });
            return RestApi.GetFile(controllerLogic);
        }

        /// <summary>
        /// Tells whether path, once resolved, lies at or below baseFolder. The upload and download
        /// actions use it to keep file access inside the ticket folders.
        /// </summary>
        private static bool IsWithinFolder(string baseFolder, string path)
        {
            char[] separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            // An empty base is treated as "." (the current directory). GetFullPath resolves ".."
            // segments, and the single trailing separator keeps "C:\Up\Tickets" from matching
            // "C:\Up\Tickets2".
            string fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder).TrimEnd(separators) + Path.DirectorySeparatorChar;
            // The path gets the same trailing separator, so a path equal to the base folder counts
            // as inside it. For example, base "C:\Up\T" and path "C:\Up\T\A\..\B" become
            // "C:\Up\T\" and "C:\Up\T\B\", which matches.
            string fullPath = Path.GetFullPath(path).TrimEnd(separators) + Path.DirectorySeparatorChar;
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }
        [Authorize]
        [HttpPost]
        [Route("GetDepartmentsUserData")]
        public HttpResponseMessage GetDepartmentsUserData(CommonParamsDataModelForPost model)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // p1 and p2 give both the document number and the ticket id to the service.
                TicketModel ticketModel = new TicketModel();
                ticketModel.ORG_ID = model.o;
                ticketModel.DOCUMENT_NO = model.p1;
                ticketModel.TICKET_ID = model.p2;
                return TicketData.GetDepartmentsUserData(ticketModel);
            });

            return RestApi.GetResponse(controllerLogic);
        }
    }
}
