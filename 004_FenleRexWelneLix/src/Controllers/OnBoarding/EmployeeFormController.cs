/*
 * Serves the onboarding employee-form endpoints. Form reads and writes go through
 * EmployeeFormService and FormTaskService, wrapped in RestApiHandler.GetResponse. The upload,
 * delete and view endpoints also work on files under the folder named by the HCM_UPLOAD_PATH
 * reserve word. Files are laid out as Employee_{id}/Form_{id}/Task_{id}, and custom-form files sit
 * deeper, under CustomForm_{id}/{field}/{serial}; the delete and view endpoints rebuild the same
 * paths to find a file. ChildPath is the shared check that a name supplied by the client resolves
 * directly inside the folder it is joined to.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.OnBoarding;
using FenleRex.WelneLix.Services.OnBoarding;
using FenleRex.WelneLix.CalvoVio;


namespace FenleRex.WelneLix.Controllers.OnBoarding
{
    /// <summary>
    /// Web API creates a controller per request, so the service and handler fields below are new
    /// for every call and carry nothing between requests.
    /// </summary>
    public class EmployeeformController : ApiController
    {

        EmployeeFormService Service = new EmployeeFormService();
        FormTaskService ServiceFormTask = new FormTaskService();
        RestApiHandler RestApi = new RestApiHandler();

        private static string ChildPath(string folder, string name)
        {
            var path = folder + "/" + name;
            var parent = System.IO.Path.GetFullPath(folder + "/").TrimEnd('\\', '/');
            var actualParent = (System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path)) ?? string.Empty).TrimEnd('\\', '/');
            // The comparison ignores case, so a name differing only in letter case from the folder
            // still counts as the same parent.
            if (!string.Equals(parent, actualParent, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Invalid file or folder name.");
            return path;
        }

        [HttpPost]
        [Route("api/EmployeeForm/GetData")]
        public HttpResponseMessage GetData(CommonParamsDataModelForPost model)
        {
            return RestApi.GetResponse(() =>
            {
                // p1 is passed through as a string and p2 is converted to int. A null p2 becomes
                // 0, and a non-numeric p2 throws FormatException inside the GetResponse delegate.
                return Service.GetData(model.p1, Convert.ToInt32(model.p2));
            });
        }

        [HttpPost]
        [Route("api/EmployeeForm/GetFormTasks")]
        public HttpResponseMessage GetFormTaskData(CommonParamsDataModelForPost model)
        {
            return RestApi.GetResponse(() =>
            {
                // The form id arrives as the string p1. All three lookups below use this same id.
                int formId = Convert.ToInt32(model.p1);
                var ds = new System.Data.DataSet();


                // The three tables are renamed before being added to the DataSet, so the client
                // finds them by these names rather than by position.
                var savedDt = ServiceFormTask.GetData(formId);
                savedDt.TableName = "SavedTasks";

                var attchDt = ServiceFormTask.GetAttachments(formId);
                attchDt.TableName = "AdminAttachments";

                // Attachments the user uploaded come from EmployeeFormService, while the saved
                // tasks and admin attachments come from FormTaskService.
                var userAttchDt = Service.GetUploadedAttachments(formId);
                userAttchDt.TableName = "UserAttachments";
                ds.Tables.Add(savedDt);
                ds.Tables.Add(attchDt);
                ds.Tables.Add(userAttchDt);
                return ds;
            });
        }

        [Authorize]
        [HttpPost]
        [Route("api/EmployeeForm/GetDataList")]
        public HttpResponseMessage GetDataList(CommonParamsDataModelForPost model)
        {
            return RestApi.GetResponse(() =>
            {
                return Service.GetDataList(Convert.ToInt32(model.p1), model.p2);
            });
        }


        [HttpPost]
        [Route("api/EmployeeForm/IsFormSubmitted")]
        public HttpResponseMessage IsFormSubmitted(CommonParamsDataModelForPost model)
        {
            return RestApi.GetResponse(() =>
            {
                return Service.IsFormSubmitted(model.p1, Convert.ToInt32(model.p2));
            });
        }

        [HttpPost]
        [Route("api/EmployeeForm/GetDataListPerformer")]
        public HttpResponseMessage GetDataListPerformer(CommonParamsDataModelForPost model)
        {
            return RestApi.GetResponse(() =>
            {

                return Service.GetDataListPerformer(model.p1);
            });
        }
        [HttpPost]
        [Route("api/EmployeeForm/GetDataListForDashboard")]
        public HttpResponseMessage GetDataListForDashboard(CommonParamsDataModelForPost model)
        {
            return RestApi.GetResponse(() =>
            {

                return Service.GetDataListForDashboard(model.p1);
            });
        }
        [HttpPost]
        [Route("api/EmployeeForm/GetSavedAttachments")]
        public HttpResponseMessage GetSavedAttachments(CommonParamsDataModelForPost model)
        {
            return RestApi.GetResponse(() =>
            {
                // Both p2 and p3 are converted to int, and p1 stays a string. This three-argument
                // overload differs from the single-id call used in GetFormTaskData.
                return Service.GetUploadedAttachments(model.p1, Convert.ToInt32(model.p2), Convert.ToInt32(model.p3));
            });
        }

        [Authorize]
        [HttpPost]
        [Route("api/EmployeeForm/Save")]
        public HttpResponseMessage Save(EmployeeForm[] records)
        {
            // Unlike most endpoints here, Save builds its own response. Success yields 200 with a
            // JSON-serialized message string.
            HttpResponseMessage response = new HttpResponseMessage();
            try
            {

                Service.Save(records);

                string msg = "Records Saved Successfully";               

                response.Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(msg));
                response.StatusCode = System.Net.HttpStatusCode.OK;


            }
            catch (Exception ex)
            {
                // Any failure is logged and returned as 400, with the exception message serialized
                // as a JSON string in the body.
                LogHelper.WriteError(ex);
                response.StatusCode = HttpStatusCode.BadRequest;
                response.Content = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(ex.Message));               
            }

            return response;
        }

        [Authorize]
        [HttpPost]
        [Route("api/EmployeeForm/Submit")]
        public HttpResponseMessage Submit(EmployeeForm[] records)
        {
            HttpResponseMessage response = new HttpResponseMessage();
            try
            {

                // Submit follows the same 200/400 pattern as Save but calls SubmitForm.
                Service.SubmitForm(records);

                string msg = "Form Submitted Successfully";

                response.Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(msg));
                response.StatusCode = System.Net.HttpStatusCode.OK;


            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                response.StatusCode = HttpStatusCode.BadRequest;               
                response.Content = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(ex.Message));
               
            }

            return response;
        }
        [Authorize]
        [HttpPost]
        [Route("api/EmployeeForms/GetEmployeeSubmittedForm")]
        public HttpResponseMessage GetEmployeeSubmittedForm(CommonParamsDataModelForPost record)
        {
            return RestApi.GetResponse(() =>
            {
                // Both parameters are passed through as strings, without conversion.
                return Service.GetEmployeeSubmittedForm(record.p1, record.p2);

            });
        }
        [Authorize]
        [HttpPost]
        [Route("api/EmployeeForms/GEtEmployeeSubmittedSubForm")]
        public HttpResponseMessage GEtEmployeeSubmittedSubForm(CommonParamsDataModelForPost record)
        {
            return RestApi.GetResponse(() =>
            {
                return Service.GEtEmployeeSubmittedSubForm(record.p1, record.p2);

            });
        }

        [Authorize]
        [HttpPost]
        [Route("api/EmployeeForms/GetEmployeeFormAttachments")]
        public HttpResponseMessage GetEmployeeFormAttachments(CommonParamsDataModelForPost record)
        {
            return RestApi.GetResponse(() =>
            {
                return Service.GetEmployeeFormAttachments(record.p1,record.p2);

            });
        }


        [Authorize]
        [HttpPost]
        [Route("api/EmployeeForm/Return")]
        public HttpResponseMessage ReturnFormToEmployee(EmployeeForm record)
        {
            return RestApi.GetResponse(() =>
            {
                // The service result is discarded, and the client receives only the fixed message.
                Service.ReturnFormToEmployee(record);
                return "Form Returned Successfully";

            });
        }




        [Authorize]
        [HttpPost]
        [Route("api/EmployeeForm/{EmployeeId}/{FormId}/{TaskId}/UploadFile")]
        public HttpResponseMessage UploadFiles(string EmployeeId, int FormId, int TaskId)
        {
            // The upload root is read once per request. Every folder below is built from it.
            var directoryPath = CacheManager.GetReserveWord("HCM_UPLOAD_PATH");
            var response = new HttpResponseMessage();

            try
            {
                var request = System.Web.HttpContext.Current.Request;
                // An empty upload throws CustomException, which the catch below turns into a 400
                // response.
                if (request.Files.Count < 1)
                {
                    throw new CustomException(WelneLix.Labels.GeneralMessages.no_file_selected);
                }
                // Each posted file re-checks and creates the whole folder chain before it is
                // saved.
                foreach (string key in request.Files)
                {
                    var postedFile = request.Files[key];
                    //Create the Directory.

                    string filePath = directoryPath;

                    // Create Employee Directory

                    if (!System.IO.Directory.Exists(filePath))
                        System.IO.Directory.CreateDirectory(filePath);
                    // The employee id is the one route value that is a string. Passing "Employee_"
                    // + id through ChildPath makes it resolve to a direct child of the upload
                    // root, or throws.
                    filePath = ChildPath(directoryPath, "Employee_" + EmployeeId);
                    if (!System.IO.Directory.Exists(filePath))
                        System.IO.Directory.CreateDirectory(filePath);

                    // Create Form Directory inside Employee Directory
                    filePath = directoryPath + "/Employee_" + EmployeeId + "/Form_" + FormId.ToString();
                    if (!System.IO.Directory.Exists(filePath))
                        System.IO.Directory.CreateDirectory(filePath);

                    // Create Task Directory inside Form Directory

                    filePath = directoryPath + "/Employee_" + EmployeeId + "/Form_" + FormId.ToString() + "/Task_" + TaskId.ToString();
                    if (!System.IO.Directory.Exists(filePath))
                        System.IO.Directory.CreateDirectory(filePath);

                    // The client's file name must resolve directly inside the task folder, or
                    // ChildPath throws and the request gets 400.
                    filePath = ChildPath(directoryPath + "/Employee_" + EmployeeId + "/Form_" + FormId.ToString() + "/Task_" + TaskId.ToString(), postedFile.FileName);

                    // Validation runs after the folders exist and just before saving. A rejected
                    // file stops the loop: files saved earlier in the request stay on disk, and
                    // later ones are not processed.
                    ProjectGlobalValues.ValidateFile(postedFile);
                    postedFile.SaveAs(filePath);
                }

                response.Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject("Uploaded Successfully"));
                response.StatusCode = System.Net.HttpStatusCode.OK;


            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);              
                response.StatusCode = HttpStatusCode.BadRequest;              
                response.Content = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(ex.Message));              
            }

            return response;

        }

        [Authorize]
        [HttpPost]
        [Route("api/EmployeeFormCustom/{EmployeeId}/{FormId}/{TaskId}/{FieldId}/{CustomFormId}/{SerialNo}/UploadFile")]
        public HttpResponseMessage UploadFiles(string EmployeeId, int FormId, int TaskId, int FieldId,int CustomFormId,int SerialNo)
        {
            var directoryPath = CacheManager.GetReserveWord("HCM_UPLOAD_PATH");
            var response = new HttpResponseMessage();

            try
            {
                var request = System.Web.HttpContext.Current.Request;
                if (request.Files.Count < 1)
                {
                    throw new CustomException(WelneLix.Labels.GeneralMessages.no_file_selected);
                }
                foreach (string key in request.Files)
                {
                    var postedFile = request.Files[key];
                    //Create the Directory.

                    string filePath = directoryPath;

                    // Create Employee Directory

                    if (!System.IO.Directory.Exists(filePath))
                        System.IO.Directory.CreateDirectory(filePath);
                    filePath = ChildPath(directoryPath, "Employee_" + EmployeeId);
                    if (!System.IO.Directory.Exists(filePath))
                        System.IO.Directory.CreateDirectory(filePath);

                    // Create Form Directory inside Employee Directory
                    filePath = directoryPath + "/Employee_" + EmployeeId + "/Form_" + FormId.ToString();
                    if (!System.IO.Directory.Exists(filePath))
                        System.IO.Directory.CreateDirectory(filePath);

                    // Create Task Directory inside Form Directory

                    filePath = directoryPath + "/Employee_" + EmployeeId + "/Form_" + FormId.ToString() + "/Task_" + TaskId.ToString(); 
                    if (!System.IO.Directory.Exists(filePath))
                        System.IO.Directory.CreateDirectory(filePath);

                    filePath = directoryPath + "/Employee_" + EmployeeId + "/Form_" + FormId.ToString() + "/Task_" + TaskId.ToString() +"/CustomForm_" + CustomFormId.ToString();
                    if (!System.IO.Directory.Exists(filePath))
                        System.IO.Directory.CreateDirectory(filePath);

                    filePath = directoryPath + "/Employee_" + EmployeeId + "/Form_" + FormId.ToString() + "/Task_" + TaskId.ToString() + "/CustomForm_" + CustomFormId.ToString() +  "/" + SerialNo.ToString();
                    if (!System.IO.Directory.Exists(filePath))
                        System.IO.Directory.CreateDirectory(filePath);

                    // The file is stored in this CustomForm_{id}/{field}/{serial} folder.
                    // DeleteAttachmentCustomForm and the custom ViewUploadFile rebuild the same
                    // layout.
                    filePath = directoryPath + "/Employee_" + EmployeeId + "/Form_" + FormId.ToString() + "/Task_" + TaskId.ToString() + "/CustomForm_" + CustomFormId.ToString() + "/" + FieldId.ToString() + "/" + SerialNo.ToString();
                    if (!System.IO.Directory.Exists(filePath))
                        System.IO.Directory.CreateDirectory(filePath);
                   
                    
                    // The file name is checked against the field/serial folder in the same way as
                    // in the task-level upload.
                    filePath = ChildPath(directoryPath + "/Employee_" + EmployeeId + "/Form_" + FormId.ToString() + "/Task_" + TaskId.ToString() + "/CustomForm_" + CustomFormId.ToString() + "/" + FieldId.ToString() + "/" + SerialNo.ToString(), postedFile.FileName);

                    ProjectGlobalValues.ValidateFile(postedFile);
                    postedFile.SaveAs(filePath);
                }

                response.Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject("Uploaded Successfully"));
                response.StatusCode = System.Net.HttpStatusCode.OK;


            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                response.StatusCode = HttpStatusCode.BadRequest;
                response.Content = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(ex.Message));

            }

            return response;

        }

        [HttpPost]
        [Route("api/EmployeeForm/UploadAttachment")]
        public HttpResponseMessage SaveAttachment(UserAttachment record)
        {
            return RestApi.GetResponse(() =>
            {
                Service.SaveAttachment(record);
                string msg = "Record Saved Successfully";

                // The message is chosen by reading ATTACHMENT_ID after SaveAttachment returns. A
                // nonzero id reports an update and zero reports a new record.
                if (record.ATTACHMENT_ID != 0)
                    msg = "Record Updated Successfully";
                return msg;
            });
        }

        [HttpPost]
        [Route("api/EmployeeForm/UploadAttachmentCustomForm")]
        public HttpResponseMessage UploadAttachmentCustomForm(UserAttachment record)
        {
            return RestApi.GetResponse(() =>
            {
                Service.SaveAttachmentCustomForm(record);
                string msg = "Record Saved Successfully";

                // This uses the same id-based message choice as SaveAttachment, after
                // SaveAttachmentCustomForm.
                if (record.ATTACHMENT_ID != 0)
                    msg = "Record Updated Successfully";
                return msg;
            });
        }


        [Authorize]
        [HttpPost]
        [Route("api/EmployeeForm/DeleteAttachment")]
        public HttpResponseMessage DeleteAttachment(UserAttachment record)
        {
            return RestApi.GetResponse(() =>
            {
                // The path is rebuilt from the record with the same Employee/Form/Task layout used
                // by the task-level upload. Both the employee folder and ATTACHMENT_LOCATION go
                // through ChildPath.
                var directoryPath = CacheManager.GetReserveWord("HCM_UPLOAD_PATH");
                var employeeFolder = ChildPath(directoryPath, "Employee_" + record.EMPLOYEE_ID);
                var filePath = ChildPath(employeeFolder + "/Form_" + record.FORM_ID.ToString() + "/Task_" + record.TASK_ID.ToString(), record.ATTACHMENT_LOCATION);

                // The file is deleted before the database row. If File.Delete throws, the row is
                // kept; a missing file does not make File.Delete throw.
                System.IO.File.Delete(filePath);
                Service.DeleteAttachment(record);
                return "Attachment Deleted successfuly";
            });
        }

        [Authorize]
        [HttpPost]
        [Route("api/EmployeeForm/DeleteAttachmentCustomForm")]
        public HttpResponseMessage DeleteAttachmentCustomForm(UserAttachment record)
        {
            return RestApi.GetResponse(() =>
            {
                var directoryPath = CacheManager.GetReserveWord("HCM_UPLOAD_PATH");
                var employeeFolder = ChildPath(directoryPath, "Employee_" + record.EMPLOYEE_ID);
                // The path follows the custom-form upload layout, so FIELD_ID and SERIAL_NO must
                // match the values used when the file was uploaded.
                var filePath = ChildPath(employeeFolder + "/Form_" + record.FORM_ID.ToString() + "/Task_" + record.TASK_ID.ToString() + "/CustomForm_" + record.CUSTOM_FORM_ID.ToString() + "/" + record.FIELD_ID.ToString() + "/" + record.SERIAL_NO.ToString(), record.ATTACHMENT_LOCATION);

                // As in DeleteAttachment, the file is removed first and the row second, here
                // through DeleteAttachmentUserForm.
                System.IO.File.Delete(filePath);
                Service.DeleteAttachmentUserForm(record);
                return "Record Deleted Successfully";
            });
        }

        [Authorize]
        [HttpGet]
        [Route("api/EmployeeForms/Attachment/{FormId}/{EmployeeId}/{TaskId}/View")]
        public HttpResponseMessage ViewUploadFile(int FormId, string EmployeeId, int TaskId, string f)
        {
            // The path is computed inside the FileDownload delegate, which RestApi.GetFile
            // receives. The file name f is not in the route, so Web API binds it from the query
            // string.
            var fileParameters = new RestApiHandler.FileDownload(() =>
            {
                var directoryPath = CacheManager.GetReserveWord("HCM_UPLOAD_PATH");
                var employeeFolder = ChildPath(directoryPath, "Employee_" + EmployeeId);
                var filePath = ChildPath(employeeFolder + "/Form_" + FormId.ToString() + "/Task_" + TaskId.ToString(), f);

                return filePath;
            });

            return RestApi.GetFile(fileParameters);

        }

        [Authorize]
        [HttpGet]
        [Route("api/EmployeeFormCustom/Attachment/{FormId}/{EmployeeId}/{TaskId}/{FieldId}/{CustomFormId}/{SerialNo}/View")]
        public HttpResponseMessage ViewUploadFile(int FormId, string EmployeeId, int TaskId, int FieldId, string f, int CustomFormId, int SerialNo)
        {
            // This follows the same lazy-path pattern as the task-level view but with the
            // custom-form layout. Parameter order differs from the route, which binds by name.
            var fileParameters = new RestApiHandler.FileDownload(() =>
            {
                var directoryPath = CacheManager.GetReserveWord("HCM_UPLOAD_PATH");
                var employeeFolder = ChildPath(directoryPath, "Employee_" + EmployeeId);
                var filePath = ChildPath(employeeFolder + "/Form_" + FormId.ToString() + "/Task_" + TaskId.ToString() + "/CustomForm_" + CustomFormId.ToString() + "/" + FieldId.ToString() + "/" + SerialNo.ToString(), f);

                return filePath;
            });

            return RestApi.GetFile(fileParameters);

        }

        [HttpPost]
        [Route("api/EmployeeForm/SaveCustomForm")]
        public HttpResponseMessage SaveCustomForm(EmployeeForm[] records)
        {
            return RestApi.GetResponse(() =>
            {
                // Unlike Save, this goes through GetResponse, so failures are handled by
                // RestApiHandler rather than a local catch.
                Service.SaveCustomForm(records);
                return "Records Saved Successfully";
            });

        }

        [HttpPost]
        [Route("api/EmployeeForm/DeleteCustomFormRow")]
        public HttpResponseMessage DeleteCustomFormRow(EmployeeForm record)
        {
            return RestApi.GetResponse(() =>
            {
                Service.DeleteCustomFormRow(record);
                return "Records Deleted Successfully";
            });

        }

        [HttpGet]
        [Route("api/EmployeeFormCustom/{EmployeeId}/{FormId}/{TaskId}/{CustomFormId}/GetCustomFormData")]
        public HttpResponseMessage GetCustomFormData(int EmployeeId, int FormId, int TaskId, int CustomFormId)
        {
            return RestApi.GetResponse(() =>
            {
                var ds = new System.Data.DataSet();

                // This returns three named tables. Saved fields use all four route ids, and admin
                // attachments use only CustomFormId.
                var savedDt = Service.GetCustomFormData(EmployeeId,FormId,TaskId,CustomFormId);
                savedDt.TableName = "SavedFields";

                var attchDtfield = ServiceFormTask.GetAttachmentsCustomForm(CustomFormId);
                attchDtfield.TableName = "AdminAttachmentsField";


                // User attachments are looked up by FormId alone, not by CustomFormId.
                var userAttchDtfield = Service.GetUploadedAttachmentsCustomForm(FormId);
                userAttchDtfield.TableName = "UserAttachmentsField";

           
                ds.Tables.Add(savedDt);
               
                ds.Tables.Add(attchDtfield);
                ds.Tables.Add(userAttchDtfield);
                return ds;
                
            });
        }
    }


}
