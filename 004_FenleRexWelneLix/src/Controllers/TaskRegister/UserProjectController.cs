/*
 * Exposes the task-register web API. Each authorized action unpacks its request body or route
 * values into a model and forwards it to one UserProjectService, wrapping the call in a lambda
 * that RestApiHandler turns into the HTTP response. Generic POST bodies carry positional strings
 * o, a and p1 to p5, which each action maps onto model fields, parsing numbers and flags along the
 * way. Attachments live on disk under the filing upload path, in a Task or TaskUpdate tree keyed
 * by ORG_, PROJECT_ and TASK_ folders. Every upload, download and delete resolves its file through
 * GetPathInFolder, which rejects names that land outside that folder. Record changes and file
 * changes are separate steps, so a failure in one leaves the other as it was.
 */
using System;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using FenleRex.WelneLix.Models;
using TeldaNex.Models;
using TeldaNex.Services;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Controllers.TaskRegister
{
    public class UserProjectController : ApiController
    {

        #region Variables

        /// <summary>
        /// Web API builds a new controller for each request, so this service and the handler below
        /// are fresh per request and hold nothing shared between requests.
        /// </summary>
        private UserProjectService service = new UserProjectService();

        RestApiHandler RestApi = new RestApiHandler();

        #endregion Variables

        #region Service Methods

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/CloseTask")]
        public HttpResponseMessage CloseTask(TaskModel record)
        {
            // The lambda defers the service call so it runs inside RestApi.GetResponse. The string
            // it returns is the value handed over only when CloseTask does not throw.
            RestApiHandler.ControllerLogic value = () =>
            {
                service.CloseTask(record);
                return "Task Closed";
            };
            return RestApi.GetResponse(value);
        }

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/ReopenTask")]
        public HttpResponseMessage ReopenTask(TaskModel record)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                service.ReopenTask(record);
                return "Task Reopened";
            };
            return RestApi.GetResponse(value);
        }

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/DeleteTask")]
        public HttpResponseMessage DeleteTask(TaskModel record)
        {
            // The task record is removed through the service before its attachment. If the file
            // delete throws, the record is already gone.
            RestApiHandler.ControllerLogic value = () =>
            {
                service.DeleteTask(record);
                // Looks in the Task tree, which UploadTaskAttachments writes, not in TaskUpdate. A
                // null FILE_PATH or one resolving outside the folder is skipped without error.
                DeleteTaskAttachment(record.ORG_ID, record.PROJECT_ID, record.TASK_ID, record.FILE_PATH);
                return "Task Deleted";
            };
            return RestApi.GetResponse(value);
        }

        [Authorize]
        [HttpGet]
        [Route("api/UserProject/GetActiveTaskStage")]
        public HttpResponseMessage GetActiveTaskStage(string o,string p,string t)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                // o, p and t come straight from the query string and are passed on as unparsed
                // strings.
                return service.GetActiveTaskStage(o, p, t);
            };
            return RestApi.GetResponse(value);
        }

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/CustomQueryForUserProject")]
        public HttpResponseMessage CustomQueryForUserProject(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                // Only o, p1 and a are read from the body. p1 is passed as the second argument and
                // a as the third.
                return service.CustomQueryForUserProject(record.o, record.p1, record.a);
            };
            return RestApi.GetResponse(value);
        }

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/GetUpdateHistoryData")]
        public HttpResponseMessage GetUpdateHistoryData(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                UserProjectModel model = new UserProjectModel();
                // Convert.ToInt32 turns a null string into 0 and throws FormatException on text
                // such as "abc". So a missing p2 queries task 0 rather than failing.
                model.ORG_ID = Convert.ToInt32(record.o);
                model.PROJECT_ID= Convert.ToInt32(record.p1);
                model.TASK_ID= Convert.ToInt32(record.p2);
                return service.GetUpdateHistoryData(model);
            };
            return RestApi.GetResponse(value);
        }

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/GetSupervisorHierarchyData")]
        public HttpResponseMessage GetSupervisorHierarchyData(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                UserProjectModel model = new UserProjectModel();
                model.ORG_ID = Convert.ToInt32(record.o);
                // USER_ID is copied as the raw p1 string; only the organisation id is parsed.
                model.USER_ID = record.p1;
                return service.GetSupervisorHierarchyData(model);
            };
            return RestApi.GetResponse(value);
        }

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/GetTasksData")]
        public HttpResponseMessage GetTasksData(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                UserProjectModel model = new UserProjectModel();
                model.ORG_ID = Convert.ToInt32(record.o);
                model.AppId = record.a;
                model.USER_ID = record.p1;
                model.SearchedUserId = record.p2;
                // Convert.ToBoolean accepts only "true" or "false", in any case. Null yields
                // false, and "1" or "yes" throws FormatException. The same holds for p5 below.
                model.SearchAll = Convert.ToBoolean(record.p3);
                // p4 goes into UserData unparsed while p2 becomes SearchedUserId. The slots are
                // positional, so a client that sends them in another order gets other filters
                // without an error.
                model.UserData= record.p4;
                model.Open = Convert.ToBoolean(record.p5);
                return service.GetTasksData(model);
            };
            return RestApi.GetResponse(value);
        }

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/GetDailyHistoryData")]
        public HttpResponseMessage GetDailyHistoryData(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                UserProjectModel model = new UserProjectModel();
                model.ORG_ID = Convert.ToInt32(record.o);
                model.UserData = record.p1;
                // Date, month and year are passed as the raw p2, p3 and p4 strings, with no
                // parsing or range check here.
                model.TASK_DATE = record.p2;
                model.TASK_MONTH = record.p3;
                model.TASK_YEAR = record.p4;
                return service.GetDailyHistoryData(model);
            };
            return RestApi.GetResponse(value);
        }

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/GetProjects")]
        public HttpResponseMessage GetProjects(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                // The singular service method GetProject receives only the organisation string o.
                return service.GetProject(record.o);
            };
            return RestApi.GetResponse(value);
        }

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/GetUserProjects")]
        public HttpResponseMessage GetUserProjects(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                return service.GetUserProjects(record.o, record.p1);
            };
            return RestApi.GetResponse(value);
        }

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/GetProjectTasks")]
        public HttpResponseMessage GetProjectTasks(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                return service.GetProjectTasks(record.o,record.p1);
            };
            return RestApi.GetResponse(value);
        }

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/GetTaskDetail")]
        public HttpResponseMessage GetTaskDetail(CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                return service.GetTaskDetail(model.o, model.p1, model.p2);
            };
            return RestApi.GetResponse(value);
        }

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/GetProjectTeam")]
        public HttpResponseMessage GetProjectTeam(CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                // Parses o and p1 with Convert.ToInt32 and passes plain ints, unlike
                // GetProjectTeeam further down, which wraps the same two values in a TaskModel.
                return service.GetProjectTeam(Convert.ToInt32(model.o), Convert.ToInt32(model.p1));
            };
            return RestApi.GetResponse(value);
        }
        [Authorize]
        [HttpPost]
        [Route("api/UserProject/SaveTask")]
        public HttpResponseMessage SaveTask(TaskModel record)
        {
            // This action builds its response itself instead of going through RestApi. Any
            // exception from SaveTask becomes a 400 with no content, so the error text never
            // reaches the caller.
            var response = new HttpResponseMessage();
            try
            {
                var result = service.SaveTask(record);
                // Whatever SaveTask returns is sent back as its ToString() text with status 200.
                response.Content = new StringContent(result.ToString());
                response.StatusCode = System.Net.HttpStatusCode.OK;
            }
            catch
            {
                response.StatusCode = System.Net.HttpStatusCode.BadRequest;
            }
            return response;
        }

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/ProjectTask/{ORG_ID}/{PROJECT_ID}/{TASK_ID}/UploadAttachments")]
        public HttpResponseMessage UploadTaskAttachments(int ORG_ID, int PROJECT_ID, int TASK_ID)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                // Task attachments go under the Task tree. For ORG_ID 3, PROJECT_ID 7 and TASK_ID
                // 12 this gives the upload root plus Task\ORG_3\PROJECT_7\TASK_12, the same path
                // DownloadTaskFile and DeleteTaskAttachment build.
                var folderName = System.IO.Path.Combine(ProjectGlobalValues.GetFilingUploadPath(), "Task"
                                                          , "ORG_" + ORG_ID
                                                          , "PROJECT_" + PROJECT_ID
                                                          , "TASK_" + TASK_ID
                                                          );

                // The files come from the raw request through HttpContext.Current, not from a
                // bound parameter, so the action depends on a host that provides HttpContext.
                var files = HttpContext.Current.Request;

                // An empty upload throws before any folder is created.
                if (files.Files.Count < 1)
                {
                    throw new CustomException("No file selected.");
                }
                // Enumerating the posted-file collection yields the form field keys, and each key
                // is then used to fetch its file.
                foreach (string file in files.Files)
                {
                    var postedFile = files.Files[file];
                    string folderToUploadSignatures = folderName;
                    // The directory is created on first use. CreateDirectory also builds any
                    // missing parent folders.
                    if (!System.IO.Directory.Exists(folderToUploadSignatures))
                    {
                        System.IO.Directory.CreateDirectory(folderToUploadSignatures);
                    }
                    var name = postedFile.FileName;
                    // The client's file name is resolved inside the task folder. A name such as
                    // "..\x.pdf" resolves outside it, which makes GetPathInFolder return null and
                    // aborts the request.
                    folderToUploadSignatures = GetPathInFolder(folderToUploadSignatures, name);
                    if (folderToUploadSignatures == null)
                    {
                        throw new CustomException("Invalid file name.");
                    }

                    // An existing file of the same name is deleted before ValidateFile runs. So a
                    // replacement that fails validation leaves no file under that name.
                    if (System.IO.File.Exists(folderToUploadSignatures))
                    {
                        System.IO.File.Delete(folderToUploadSignatures);
                    }
                    ProjectGlobalValues.ValidateFile(postedFile);
                    // Files are saved one at a time, so if a later file throws, the earlier ones
                    // stay on disk.
                    postedFile.SaveAs(folderToUploadSignatures);
                }
                return "Uploaded Successfully";
            };
            return RestApi.GetResponse(value);
        }

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/{ORG_ID}/{PROJECT_ID}/{TASK_ID}/UploadAttachments")]
        public HttpResponseMessage UploadAttachments(int ORG_ID,int PROJECT_ID,int TASK_ID)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                // Same flow as UploadTaskAttachments, but under the TaskUpdate tree that
                // DownloadFile, DeleteAttachment and SaveTaskUpdate read. Here an existing file is
                // not deleted explicitly before SaveAs.
                var folderName = System.IO.Path.Combine(ProjectGlobalValues.GetFilingUploadPath(), "TaskUpdate"
                                                          , "ORG_" + ORG_ID
                                                          , "PROJECT_" + PROJECT_ID
                                                          , "TASK_" + TASK_ID
                                                          );

                var files = HttpContext.Current.Request;

                if (files.Files.Count < 1)
                {
                    throw new CustomException("No file selected.");
                }
                foreach (string file in files.Files)
                {
                    var postedFile = files.Files[file];
                    string folderToUploadSignatures = folderName;
                    if (!System.IO.Directory.Exists(folderToUploadSignatures))
                    {
                        System.IO.Directory.CreateDirectory(folderToUploadSignatures);
                    }
                    var name = postedFile.FileName;
                    folderToUploadSignatures = GetPathInFolder(folderToUploadSignatures, name);
                    if (folderToUploadSignatures == null)
                    {
                        throw new CustomException("Invalid file name.");
                    }
                    ProjectGlobalValues.ValidateFile(postedFile);
                    postedFile.SaveAs(folderToUploadSignatures);
                }
                return "Uploaded Successfully";
            };
            return RestApi.GetResponse(value);
        }

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/SaveTaskUpdate")]
        public HttpResponseMessage SaveTaskUpdate(UserProjectModel record)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                var folderName = System.IO.Path.Combine(ProjectGlobalValues.GetFilingUploadPath(), "TaskUpdate"
                                                                              , "ORG_" + record.ORG_ID
                                                                              , "PROJECT_" + record.PROJECT_ID
                                                                              , "TASK_" + record.TASK_ID);
                // The service is told whether the update's attachment already exists on disk, so
                // the upload has to finish before this save for the flag to be true. A null or
                // out-of-folder FILE_PATH makes GetPathInFolder return null, and File.Exists(null)
                // is false.
                service.SaveTaskUpdate(record, System.IO.File.Exists(GetPathInFolder(folderName, record.FILE_PATH)) );
                return "Saved Successfully";
            };
            return RestApi.GetResponse(value);
        }

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/DeleteTaskUpdate")]
        public HttpResponseMessage DeleteTaskUpdate(UserProjectModel record)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                // The file is removed before the record, the reverse of DeleteTask. If the
                // service's DeleteTaskUpdate then throws, the file is already gone.
                DeleteAttachment(record.ORG_ID, record.PROJECT_ID, record.TASK_ID, record.FILE_PATH);
                service.DeleteTaskUpdate(record);
                return "Deleted Successfully";
            };
            return RestApi.GetResponse(value);
        }

        [Authorize]
        [HttpGet]
        [Route("api/UserProject/DownloadFile/{ORG_ID}/{PROJECT_ID}/{TASK_ID}/{FileName}")]
        public HttpResponseMessage DownloadFile(int ORG_ID, int PROJECT_ID, int TASK_ID, string FileName)
        {
            // A FileDownload lambda returns a full path that is handed to RestApi.GetFile.
            // FileName comes from the last URL segment.
            RestApiHandler.FileDownload value = () =>
            {
                var folder = System.IO.Path.Combine(ProjectGlobalValues.GetFilingUploadPath(), "TaskUpdate"
                                                          , "ORG_" + ORG_ID
                                                          , "PROJECT_" + PROJECT_ID
                                                          , "TASK_" + TASK_ID);
                // Names resolving outside the TaskUpdate folder are rejected. Whether the file
                // exists is not checked here, so a missing file inside the folder still yields a
                // path.
                var path = GetPathInFolder(folder, FileName);
                if (path == null)
                {
                    throw new CustomException("Invalid file name.");
                }
                return path;
            };
            return RestApi.GetFile(value);
        }
        [Authorize]
        [HttpGet]
        [Route("api/UserProject/DownloadTaskFile/{ORG_ID}/{PROJECT_ID}/{TASK_ID}/{FileName}")]
        public HttpResponseMessage DownloadTaskFile(int ORG_ID, int PROJECT_ID, int TASK_ID, string FileName)
        {
            RestApiHandler.FileDownload value = () =>
            {
                // Reads from the Task tree written by UploadTaskAttachments, not from TaskUpdate.
                var folder = System.IO.Path.Combine(ProjectGlobalValues.GetFilingUploadPath(), "Task"
                                                          , "ORG_" + ORG_ID
                                                          , "PROJECT_" + PROJECT_ID
                                                          , "TASK_" + TASK_ID);
                var path = GetPathInFolder(folder, FileName);
                if (path == null)
                {
                    throw new CustomException("Invalid file name.");
                }
                return path;
            };
            return RestApi.GetFile(value);
        }


        /// <summary>
        /// Removes one TaskUpdate attachment if it can. A null name, a name resolving outside the
        /// folder or a missing file all return without doing anything or throwing.
        /// </summary>
        public void DeleteAttachment(int ORG_ID, int PROJECT_ID, int TASK_ID, string FileName)
        {
            var folder = System.IO.Path.Combine(ProjectGlobalValues.GetFilingUploadPath(), "TaskUpdate"
                                                          , "ORG_" + ORG_ID
                                                          , "PROJECT_" + PROJECT_ID
                                                          , "TASK_" + TASK_ID);
            var path = GetPathInFolder(folder, FileName);
            if (path != null && System.IO.File.Exists(path))
            {
                System.IO.File.Delete(path);
            }
        }
        /// <summary>
        /// Mirrors DeleteAttachment for the Task tree. DeleteTask calls it after the record has
        /// been removed.
        /// </summary>
        public void DeleteTaskAttachment(int ORG_ID, int PROJECT_ID, int TASK_ID, string FileName)
        {
            var folder = System.IO.Path.Combine(ProjectGlobalValues.GetFilingUploadPath(), "Task"
                                                          , "ORG_" + ORG_ID
                                                          , "PROJECT_" + PROJECT_ID
                                                          , "TASK_" + TASK_ID);
            var path = GetPathInFolder(folder, FileName);
            if (path != null && System.IO.File.Exists(path))
            {
                System.IO.File.Delete(path);
            }
        }

        /// <summary>
        /// Resolves fileName against folder and returns the absolute path only if it stays inside
        /// that folder, otherwise null. Every caller treats null as an invalid or absent name.
        /// </summary>
        private static string GetPathInFolder(string folder, string fileName)
        {
            if (fileName == null) return null;
            // The base gets exactly one trailing separator. So folder ...\TASK_1 matches
            // ...\TASK_1\a.txt but not the sibling ...\TASK_10\a.txt, whose text also begins with
            // ...\TASK_1.
            var baseFull = System.IO.Path.GetFullPath(folder).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar)
                           + System.IO.Path.DirectorySeparatorChar;
            // GetFullPath collapses "." and ".." segments, and Path.Combine returns fileName
            // unchanged when it is rooted, so both "C:\other\x" and "..\..\x" end up outside the
            // base. An empty name resolves to the folder itself, which lacks the trailing
            // separator and so yields null.
            var full = System.IO.Path.GetFullPath(System.IO.Path.Combine(folder, fileName));
            // The prefix test ignores case, to match Windows paths, which are case-insensitive.
            if (!full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            return full;
        }

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/CloseProjectStage")]
        public HttpResponseMessage CloseProjectStage(TaskModel model)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                // The model is passed through unchanged, and the confirmation string is returned
                // only when the service call does not throw.
                service.CloseProjectStage(model);
                return "Project Stage Closed";
            };
            return RestApi.GetResponse(value);
        }

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/CustomQueryForProjectStage")]
        public HttpResponseMessage CustomQueryForProjectStage(CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                TaskModel record = new TaskModel();
                // Only ORG_ID and PROJECT_ID are set; every other TaskModel field keeps its
                // default.
                record.ORG_ID = Convert.ToInt32(model.o);
                record.PROJECT_ID = Convert.ToInt32(model.p1);
                return service.CustomQueryForProjectStage(record);
            };
            return RestApi.GetResponse(value);
        }

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/ReassignTask")]
        public HttpResponseMessage ReassignTask(TaskModel record)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                service.ReassignTask(record);
                return "Task Reassigned";
            };
            return RestApi.GetResponse(value);
        }

         [Authorize]
        [HttpPost]
        [Route("api/UserProject/HoldUnHoldTask")]
        public HttpResponseMessage HoldUnHoldTask(TaskModel record)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                service.HoldUnHoldTask(record);
                // The message depends on the status the client sent, compared case-sensitively
                // after the service call. "IP" gives In Progress, "H" gives Hold, and any other
                // value, including null or "ip", gives Update Added.
                if(record.TASK_STATUS=="IP")
                {
                    return "Task set to In Progress";
                }
                else if(record.TASK_STATUS=="H")
                    return "Task set to Hold";
                else
                    return "Update Added";
            };
            return RestApi.GetResponse(value);
        }


        [Authorize]
        [HttpPost]
        [Route("api/UserProject/GetMappedProjectStage")]
        public HttpResponseMessage GetMappedProjectStage(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                TaskModel model = new TaskModel();
                // ToInt32 here is a string extension, not Convert.ToInt32, so its handling of null
                // or non-numeric text is its own.
                model.ORG_ID = record.o.ToInt32();
                model.PROJECT_ID = record.p1.ToInt32();

                return service.GetMappedProjectStage(model);
            };
            return RestApi.GetResponse(value);
        }

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/GetUncompletedTaskCount")]
        public HttpResponseMessage GetUncompletedTaskCount(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                TaskModel model = new TaskModel();
                model.ORG_ID = record.o.ToInt32();
                model.PROJECT_ID = record.p1.ToInt32();
                model.TASK_ID = record.p2.ToInt32();
                return service.GetUncompletedTaskCount(model);
            };
            return RestApi.GetResponse(value);
        }

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/GetProjectTaskData")]
        public HttpResponseMessage GetProjectTaskData(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                TaskModel model = new TaskModel();
                model.ORG_ID = record.o.ToInt32();
                model.AppId = record.a.ToInt32();
                model.PROJECT_ID = record.p1.ToInt32();
                // IsActive uses Convert.ToBoolean and UserId uses Convert.ToInt32, while the other
                // fields use the extension. So a null p3 gives UserId 0, and a null p2 gives
                // false.
                model.IsActive = Convert.ToBoolean(record.p2);
                model.UserId = Convert.ToInt32(record.p3);
                return service.GetProjectTaskData(model);
            };
            return RestApi.GetResponse(value);
        }

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/GetCCUserData")]
        public HttpResponseMessage GetCCUserData(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                TaskModel model = new TaskModel();
                model.ORG_ID = record.o.ToInt32();
                model.PROJECT_ID = record.p1.ToInt32();
                model.TASK_ID = record.p2.ToInt32();
                return service.GetCCUserData(model);
            };
            return RestApi.GetResponse(value);
        }

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/GetTaskUpdateData")]
        public HttpResponseMessage GetTaskUpdateData(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                TaskModel model = new TaskModel();
                model.ORG_ID = record.o.ToInt32();
                model.PROJECT_ID = record.p1.ToInt32();
                model.TASK_ID = record.p2.ToInt32();
                // IsCallFromProjectSetup is false when p3 is null, and parsing throws unless p3 is
                // "true" or "false".
                model.IsCallFromProjectSetup = Convert.ToBoolean(record.p3);
                return service.GetTaskUpdateData(model);
            };
            return RestApi.GetResponse(value);
        }

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/GetMyTasksData")]
        public HttpResponseMessage GetMyTasksData(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                TaskModel model = new TaskModel();
                model.ORG_ID = record.o.ToInt32();
                model.AppId = record.a.ToInt32();
                model.UserId = record.p1.ToInt32();
                // TASK_STATUS is passed as the raw p2 string, and the project id comes from p3,
                // after it.
                model.TASK_STATUS = record.p2;
                model.PROJECT_ID = record.p3.ToInt32();
                
                return service.GetMyTasksData(model);
            };
            return RestApi.GetResponse(value);
        }

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/GetAssignedByMeData")]
        public HttpResponseMessage GetAssignedByMeData(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                TaskModel model = new TaskModel();
                model.ORG_ID = record.o.ToInt32();
                model.AppId = record.a.ToInt32();
                model.UserId = record.p1.ToInt32();
                // CREATED_BY takes p2 as text, while UserId is parsed from p1.
                model.CREATED_BY = record.p2;
                model.PROJECT_ID = record.p3.ToInt32();

                return service.GetAssignedByMeData(model);
            };
            return RestApi.GetResponse(value);
        }

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/GetUserName")]
        public HttpResponseMessage GetUserName(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                TaskModel model = new TaskModel();
                // Only UserId is set from p1; the organisation and project fields stay at their
                // defaults.
                model.UserId = record.p1.ToInt32();
                return service.GetUserName(model);
            };
            return RestApi.GetResponse(value);
        }

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/GetTaskStage")]
        public HttpResponseMessage GetTaskStage(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                TaskModel model = new TaskModel();
                model.ORG_ID = record.o.ToInt32();
                // Only ORG_ID is set from o; the other TaskModel fields keep their defaults.
                return service.GetTaskStage(model);
            };
            return RestApi.GetResponse(value);
        }

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/GetUsers")]
        public HttpResponseMessage GetUsers(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                TaskModel model = new TaskModel();
                model.ORG_ID = record.o.ToInt32();
                // As in GetTaskStage, the organisation id from o is the only value sent to the
                // service.
                return service.GetUsers(model);
            };
            return RestApi.GetResponse(value);
        }

        [Authorize]
        [HttpPost]
        [Route("api/UserProject/GetProjectTeeam")]
        public HttpResponseMessage GetProjectTeeam(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic value = () =>
            {
                // Takes the same inputs as GetProjectTeam, o and p1, but wraps them in a TaskModel
                // and calls the service's GetProjectTeeam instead.
                TaskModel model = new TaskModel();
                model.ORG_ID = record.o.ToInt32();
                model.PROJECT_ID = record.p1.ToInt32();
                return service.GetProjectTeeam(model);
            };
            return RestApi.GetResponse(value);

        }



        #endregion Service Methods

    }

}
