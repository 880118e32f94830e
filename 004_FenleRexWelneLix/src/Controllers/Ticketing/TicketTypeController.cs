/*
 * Serves the ticket-type endpoints under api/TicketType. Two lookups are forwarded to
 * TicketService. An upload saves the posted files into a folder for the sub-type and records the
 * path. A download resolves a file inside that same folder. Upload and download both build the
 * folder from the TICKET_UPLOAD_PATH and TICKET_SUB_TYPE_PATH reserve words, so a file saved by
 * one is found by the other. Every action runs its work as a lambda passed to RestApiHandler.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Hosting;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Labels;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.Ticket;
using FenleRex.WelneLix.Services.Ticket;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Controllers.Ticketing
{
    [RoutePrefix("api/TicketType")]
    public class TicketTypeController : ApiController
    {
        #region global declaration
        private RestApiHandler RestApi = new RestApiHandler();
        private TicketService service = new TicketService();
        
        private ProposalEntryService proposalEntryService = new ProposalEntryService();
        #endregion

        [Authorize]
        [HttpPost]
        [Route("GetDepartmentTeamMembers")]
        public HttpResponseMessage GetDepartmentTeamMembers(FenleRex.WelneLix.Models.CommonParamsDataModelForPost model)
        {
            // Fields are forwarded by position: o, a and p1 here, and o, p1 and p2 for the
            // reassignment mapping below.
            RestApiHandler.ControllerLogic logic =
                () => { return service.GetDepartmentTeamMembers(model.o, model.a, model.p1); };
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("CustomQueryISMReassignmapping")]
        public HttpResponseMessage CustomQueryISMReassignmapping(FenleRex.WelneLix.Models.CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic logic =
                () => { return service.CustomQueryISMReassignmapping(model.o, model.p1, model.p2); };
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("UploadAttachment")]
        public HttpResponseMessage UploadAttachment()
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
               
                    // Form fields and files are read directly from the current HTTP context, so
                    // this action takes no bound parameter.
                    HttpRequest httpRequest = HttpContext.Current.Request;
                    var formData = httpRequest.Form;
                    TicketModel ticketSubDetails = new TicketModel();
                    ticketSubDetails.ORG_ID = formData["ORG_ID"];
                    ticketSubDetails.TICKET_TYPE_ID = formData["TICKET_TYPE_ID"];
                    ticketSubDetails.TICKET_SUB_TYPE_ID = formData["TICKET_SUB_TYPE_ID"];
                    int ticketSubTypeId = Convert.ToInt32(formData["TICKET_SUB_TYPE_ID"]);
                    string fullPath = string.Empty;
                    string uploadPath = CacheManager.GetReserveWord("TICKET_UPLOAD_PATH");
                    string typePath = CacheManager.GetReserveWord("TICKET_SUB_TYPE_PATH");
                    // An empty upload is rejected before any folder is created or any service call
                    // is made.
                    if (httpRequest.Files.Count < 1)
                    {
                        throw new CustomException(GeneralMessages.no_file_selected);
                    }
                    foreach (string file in httpRequest.Files)
                    {
                        var postedFile = httpRequest.Files[file];
                        // The target folder is uploadPath combined with typePath\<sub-type id>;
                        // for sub-type 7 that is typePath\7, which is created on first use.
                        string extPath = typePath + "\\" + ticketSubDetails.TICKET_SUB_TYPE_ID;
                        fullPath = Path.Combine(uploadPath, extPath);
                        bool exists = Directory.Exists(fullPath);
                        if (!exists)
                            Directory.CreateDirectory(fullPath);
                        // GetFileName drops any directory part the client sent, so only the bare
                        // name is appended to the folder.
                        string filename = Path.GetFileName(postedFile.FileName);
                        fullPath = fullPath + "\\" + filename;
                        // Validation runs before SaveAs, so each file is checked before anything
                        // is written.
                        ProjectGlobalValues.ValidateFile(postedFile);
                        postedFile.SaveAs(fullPath);
                    }
                    // After the loop, fullPath holds the last file's path, so when several files
                    // are posted only that one is recorded.
                    ticketSubDetails.SUB_TYP_FILE_PATH = fullPath;
                    service.SaveTicketSubtypeFilePath(ticketSubDetails);
                    return "";
                }
               ;
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpGet]
        [Route("DownloadAttachment")]
        public HttpResponseMessage DownloadAttachment(string fileName, int ticketSubTypeId)
        {
            RestApiHandler.FileDownload downloadLogic = () =>
            {
                string uploadPath = CacheManager.GetReserveWord("TICKET_UPLOAD_PATH");
                string typePath = CacheManager.GetReserveWord("TICKET_SUB_TYPE_PATH");
                string extPath = typePath + "\\" + ticketSubTypeId.ToString() + "\\" + fileName;
                string fullPath = Path.Combine(uploadPath, extPath);
                // The sub-type folder is normalized and ends with exactly one separator, so the
                // prefix test below cannot match a sibling folder. For sub-type 12 the prefix ends
                // in \12\, so a path that resolves into \123\ fails.
                string subTypeDir = Path.GetFullPath(Path.Combine(uploadPath, typePath + "\\" + ticketSubTypeId.ToString()))
                    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                // A fileName containing .. segments that resolve outside the folder is refused,
                // and the comparison ignores case.
                if (!Path.GetFullPath(fullPath).StartsWith(subTypeDir, StringComparison.OrdinalIgnoreCase))
                {
                    throw new ArgumentException("Invalid file name.", "fileName");
                }
                // The path returned to GetFile is the combined path as built, not the normalized
                // one used for the check.
                return fullPath;
            };
            return RestApi.GetFile(downloadLogic);
        }
    }
}
