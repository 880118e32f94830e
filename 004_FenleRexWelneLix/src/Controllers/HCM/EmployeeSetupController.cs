/*
 * Serves the HR employee endpoints over ASP.NET Web API: employee and contact detail,
 * qualifications, assignments and supervisors, salary, restoring employment, attachments and
 * profile pictures, and end-of-employment settlement. Almost every action wraps one call on the
 * shared EmployeeSetupService field in a RestApiHandler.ControllerLogic lambda and passes it to
 * RestApi.GetResponse, and whatever GetResponse returns is sent back as the action's response.
 * File reads use a FileDownload lambda that only builds a path, and RestApi.GetFile serves the
 * file at that path. Upload actions read multipart files from HttpContext.Current, and every name
 * that goes into a storage path passes through RequirePlainName first.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.HCM;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.HCM;
using FenleRex.WelneLix.Models.DTO;
using System.Data;
using System.IO;
using System.Web;
namespace FenleRex.WelneLix.Controllers.HCM
{
    public class EmployeeSetupController : ApiController
    {
        /// <summary>
        /// Web API creates a new ApiController for each request, so these instances are built per
        /// request and are not shared between requests.
        /// </summary>
        EmployeeSetupService Service = new EmployeeSetupService();
        /// <summary>
        /// Only RunFinalSettlementProcess uses this service, for the quick-pay step that runs after
        /// the settlement.
        /// </summary>
        EmployeeElementsService Services = new EmployeeElementsService();
        /// <summary>
        /// Every action sends its work through this handler. ControllerLogic lambdas go to
        /// GetResponse, and FileDownload lambdas, which return a path, go to GetFile.
        /// </summary>
        RestApiHandler RestApi = new RestApiHandler();

        /// <summary>
        /// Accepts only a bare file or folder name and returns it unchanged, so a value from the
        /// request can be joined into a storage path as exactly one segment.
        /// </summary>
        private static string RequirePlainName(string name)
        {
            // Path.GetFileName keeps only the text after the last directory separator, so any
            // separator makes the comparison fail. For example, "cv.pdf" passes, but "a/cv.pdf"
            // yields "cv.pdf", which differs from the input and is rejected. The dot names need
            // their own checks because they contain no separator yet still name a directory.
            if (string.IsNullOrEmpty(name) || name != Path.GetFileName(name) || name == "." || name == "..")
            {
                // Every caller runs this inside its lambda, so this exception is raised while
                // RestApi is running the callback, not before it.
                throw new ArgumentException("Invalid name.");
            }
            return name;
        }

        #region "Employee&Contacts DETAIL"
        /// <summary>
        /// GetOrgParameter
        /// http://localhost:6384/api/EmployeeSetup/GetOrgParameterNew?&records=[{o}]
        /// Help from http://localhost:6384/Help/Api/POST-api-EmployeeSetup-GetOrgParameterNew
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("api/EmployeeSetup/GetOrgParameterNew")]
        public HttpResponseMessage GetOrgParameterNew(BaseDTO model)
        {
            // The whole BaseDTO goes to the service as received, with no fields unpacked or
            // converted here.
            RestApiHandler.ControllerLogic callback = () =>
            {
                return Service.GetOrgParameterNew(model);
            };
            return RestApi.GetResponse(callback);
        }

       

        /// <summary>
        /// GetData
        /// http://localhost:2019/api/EmployeeSetup/GetData?&records=[{0,1,0}]
        /// Help from http://localhost:2019/Help/Api/POST-api-EmployeeSetup-GetData
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("api/EmployeeSetup/GetData")]
        public HttpResponseMessage GetData(CommonParamsDataModelForPost model)
        {


            RestApiHandler.ControllerLogic callback = () =>
            {
                // The o, p1 and a fields are forwarded as received, in that order, with no
                // conversion.
                return Service.GetData(model.o, model.p1, model.a);
            };
            return RestApi.GetResponse(callback);
        }



        /// <summary>
        /// CheckBirthDay
        /// http://localhost:2019/api/EmployeeSetup/CheckBirthDay?&records=[{0,1,0}]
        /// Help from http://localhost:2019/api/EmployeeSetup/CheckBirthDay
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("api/EmployeeSetup/CheckBirthDay")]
        public HttpResponseMessage CheckBirthDay(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic callback = () =>
            {
                // Only o and p1 are read from the record, and its other fields are ignored.
                return Service.CheckBirthDay(record.o, record.p1);
            };
            return RestApi.GetResponse(callback);
        }



        /// <summary>
        /// GetReporteeData
        /// http://localhost:6056/api/EmployeeSetup/GetReporteeData/{ORG_ID}/{EMPLOYEE_ID}/{APP_ID}
        /// Help from http://localhost:6056/Help
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("api/EmployeeSetup/GetReporteeData/{ORG_ID}/{EMPLOYEE_ID}/{APP_ID}")]
        public HttpResponseMessage GetReporteeData(string ORG_ID, string EMPLOYEE_ID, string APP_ID)
        {
            RestApiHandler.ControllerLogic callback = () =>
            {
                // All three route segments arrive as strings and go to the service unchanged, in
                // route order.
                return Service.GetReporteeData(ORG_ID, EMPLOYEE_ID, APP_ID);
            };
            return RestApi.GetResponse(callback);
        }


        #endregion

        #region "Qualification Detail"
        /// <summary>
        /// GetQualificationGrid
        /// http://localhost:2019/api/EmployeeSetup/GetQualificationGrid?&records=[{0,1,0}]
        /// Help from http://localhost:2019/api/EmployeeSetup/GetQualificationGrid
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("api/EmployeeSetup/GetQualificationGrid")]
        public HttpResponseMessage GetQualificationGrid(CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic callback = () =>
            {
                // Forwards o, p1 and a in the same order and form that GetData uses.
                return Service.GetQualificationGrid(model.o, model.p1, model.a);
            };
            return RestApi.GetResponse(callback);
        }

        /// <summary>
        /// GetPreviousEmploymentGrid
        /// http://localhost:6056/api/EmployeeSetup/GetPreviousEmploymentGrid/{ORG_ID}/{EMPLOYEE_ID}/{APP_ID}
        /// Help from http://localhost:6056/Help
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("api/EmployeeSetup/GetPreviousEmploymentGrid/{ORG_ID}/{EMPLOYEE_ID}/{APP_ID}")]
        public HttpResponseMessage GetPreviousEmploymentGrid(string ORG_ID, string EMPLOYEE_ID, string APP_ID)
        {
            RestApiHandler.ControllerLogic callback = () =>
            {
                // Web API routing treats each of the three segments as required, because the route
                // gives them no defaults, so a request missing one does not reach this action.
                return Service.GetPreviousEmploymentGrid(ORG_ID, EMPLOYEE_ID, APP_ID);
            };
            return RestApi.GetResponse(callback);
        }


        /// <summary>
        /// GetFamilyDetail
        /// http://localhost:2019/api/EmployeeSetup/GetFamilyDetail?&records=[{0,1,0}]
        /// Help from http://localhost:2019/api/EmployeeSetup/GetFamilyDetail
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("api/EmployeeSetup/GetFamilyDetail")]
        public HttpResponseMessage GetFamilyDetail(CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic callback = () =>
            {
                // Unlike the other grid actions, this one forwards only o and p1, and the model's
                // a field is unused.
                return Service.GetFamilyDetail(model.o, model.p1);
            };
            return RestApi.GetResponse(callback);
        }
        #endregion

        #region "Employee Assignment"
        /// <summary>
        /// GetData
        /// http://localhost:2019/api/EmployeeAssignment/GetData?&records=[{0,1,0}]
        /// Help from http://localhost:2019/api/EmployeeAssignment/GetData
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("api/EmployeeAssignment/GetData")]
        public HttpResponseMessage GetAssignmentData(CommonParamsDataModelForPost model)
        {
            // The route sits under api/EmployeeAssignment rather than api/EmployeeSetup, so the
            // method name does not match the route's GetData.
            RestApiHandler.ControllerLogic callback = () =>
            {
                // The argument order differs from GetData. p1 goes first, converted with the
                // ToInt32 extension, and o and a follow as strings.
                return Service.GetAssignmentData(model.p1.ToInt32(), model.o, model.a);
            };
            return RestApi.GetResponse(callback);
        }

        /// <summary>
        /// Has the same shape as GetAssignmentData, with the converted p1 first and then o and a,
        /// but calls the history query on its own route.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("api/EmployeeAssignmentHistory/GetData")]
        public HttpResponseMessage GetAssignmentHistoryData(CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic callback = () =>
            {
                return Service.GetAssignmentHistoryData(model.p1.ToInt32(), model.o, model.a);
            };
            return RestApi.GetResponse(callback);
        }

        /// <summary>
        /// Because this is a GET action, o and p1 bind from the query string rather than from a
        /// request body.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("api/EmployeeSetup/CustomQueryGradesUserMapping")]
        public HttpResponseMessage CustomQueryGradesUserMapping(string o, string p1)
        {
            RestApiHandler.ControllerLogic callback =
            () =>
            {
                return Service.CustomQueryGradesUserMapping(o,p1);
            };
            return RestApi.GetResponse(callback);
        }

        /// <summary>
        /// Reads p1 as an integer and o as a string and passes them in that order, leaving a
        /// unused. Clients must call the route with its spelling exactly as written.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("api/EmployeeSetup/GetSuperviosrData")]
        public HttpResponseMessage GetSuperviosrData(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic callback = () =>
            {
                return Service.GetSuperviosrData(record.p1.ToInt32(), record.o);
            };
            return RestApi.GetResponse(callback);
        }


        /// <summary>
        /// Handles its arguments the same way as GetSuperviosrData, with integer p1 then o, but
        /// calls the reportees query.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("api/EmployeeSetup/GetReportesData")]
        public HttpResponseMessage GetReportesData(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic callback = () =>
            {
                return Service.GetReportesData(record.p1.ToInt32(), record.o);
            };
            return RestApi.GetResponse(callback);
        }

        /// <summary>
        /// Makes the same service call as GetAssignmentHistoryData, but takes p1, o and a from a
        /// CommonParamsOrgDTO instead of a CommonParamsDataModelForPost.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("api/EmployeeSetup/GetSuperviosrDetails")]
        public HttpResponseMessage GetSuperviosrDetails(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic callback = () =>
            {
                return Service.GetAssignmentHistoryData(record.p1.ToInt32(), record.o,record.a);
            };
            return RestApi.GetResponse(callback);
        }

        /// <summary>
        /// EmployeeAssetAllocationsModel
        /// http://localhost:43403/api/EmployeeSetup/CustomQueryAssetAllocation?&records=Get
        /// Help from http://localhost:6056/Help
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("api/EmployeeSetup/CustomQueryAssetAllocation")]
        public HttpResponseMessage CustomQueryAssetAllocation(CommonParamsOrgDTO record)
        {
            // Passes o first and then p1 as a string, which is the reverse of the supervisor
            // actions, where p1 is converted and goes first.
            RestApiHandler.ControllerLogic callback =
            () =>
            {
                return Service.CustomQueryAssetAllocation(record.o, record.p1);
            };
            return RestApi.GetResponse(callback);
        }

        /// <summary>
        /// EmployeeBenefitAllocationsModel
        /// http://localhost:43403/api/EmployeeSetup/CustomQueryBenefitAllocation?&records=Get
        /// Help from http://localhost:6056/Help
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("api/EmployeeSetup/CustomQueryBenefitAllocation")]
        public HttpResponseMessage CustomQueryBenefitAllocation(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic callback =
            () =>
            {
                // Uses the same o-then-p1 string order as the asset allocation query.
                return Service.CustomQueryBenefitAllocation(record.o, record.p1);
            };
            return RestApi.GetResponse(callback);
        }
        #endregion

        #region "Employee Salary"
        /// <summary>
        /// GetData
        /// http://localhost:2019/api/EmployeeSalary/GetData?&records=[{0,1,0}]
        /// Help from http://localhost:2019/api/EmployeeSalary/GetData
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("api/EmployeeSalary/{EmployeeId}/GetData/{ORG_ID}")]
        public HttpResponseMessage GetSalaryData(int EmployeeID,  string ORG_ID)
        {
            // Web API matches the route's EmployeeId segment to the EmployeeID parameter without
            // regard to case, and that segment is the only integer taken from this route.
            RestApiHandler.ControllerLogic callback = () =>
            {
                return Service.GetSalaryData(EmployeeID, ORG_ID);
            };
            return RestApi.GetResponse(callback);
        }


        [Authorize]
        [HttpPost]
        [Route("api/EmployeeSalary/Save")]
        public HttpResponseMessage Save(EmployeeSalaryModel record)
        {
            RestApiHandler.ControllerLogic callback = () =>
            {
                // The confirmation text is returned only if SaveSalary completes without throwing.
                // Any result the service produces is not used.
                Service.SaveSalary(record);
                return "Salary Saved Successfully";
            };
            return RestApi.GetResponse(callback);
        }

        [Authorize]
        [HttpPost]
        [Route("api/EmployeeSalary/Delete")]
        public HttpResponseMessage Delete(EmployeeSalaryModel record)
        {
            RestApiHandler.ControllerLogic callback = () =>
            {
                // Follows the same pattern as Save: the fixed message is returned only after
                // DeleteSalary returns normally.
                Service.DeleteSalary(record);
                return "Salary Deleted Successfully";
            };
            return RestApi.GetResponse(callback);
        }

        #endregion   
        #region "RESTORE"       

        [Authorize]
        [HttpPost]
        [Route("api/EmployeeSetup/RestoreEmployment/{ORG_ID}/{EMPLOYEE_ID}")]
        public HttpResponseMessage RestoreEmployment(string ORG_ID, string EMPLOYEE_ID)
        {
            RestApiHandler.ControllerLogic callback =
            () =>
            {
                // Both ids stay as route strings. The success message depends only on
                // RestoreEmployment returning without an exception.
                Service.RestoreEmployment(ORG_ID, EMPLOYEE_ID);
                return "Employee has successfully restored";
            };
            return RestApi.GetResponse(callback);
        }

        #endregion

        #region "Attachments"
        [Authorize]
        [HttpGet]
        [Route("api/EmployeeSetup/DownloadAttachment")]
        public HttpResponseMessage DownloadAttachment(string FileName, string EmployeeNO)
        {
            RestApiHandler.FileDownload callback = () =>
            {
                // Both the employee number and the file name must be single path segments before
                // the attachment path is built. The lambda only returns that path, and GetFile
                // does the reading.
                return UploadService.GetHCMEmpoloyeeAttachmentUploadPath(RequirePlainName(EmployeeNO), RequirePlainName(FileName));
            };
            return RestApi.GetFile(callback);
        }

        [Authorize]
        [HttpPost]
        [Route("api/EmployeeSetup/{EmployeeId}/{SerialNo}/UploadAttachment")]
        public HttpResponseMessage UploadClientAttachmentOnDoc(string EmployeeId, string SerialNo)
        {
            RestApiHandler.ControllerLogic callback =
            () =>
            {
                var uploadPath = CacheManager.GetReserveWord("HCM_UPLOAD_PATH");
                var httpRequest = HttpContext.Current.Request;
                // An empty upload is rejected before the loop, so a request with no file parts
                // gets the no_file_selected message instead of a success string.
                if (httpRequest.Files.Count < 1)
                {
                    throw new CustomException(Labels.GeneralMessages.no_file_selected);
                }
                // Enumerating Files yields the form field keys, and each key is then used to fetch
                // its posted file.
                foreach (string file in httpRequest.Files)
                {
                    var postedFile = httpRequest.Files[file];
                    // Path.GetFileName first strips any client-side folder, so C:\docs\cv.pdf
                    // becomes cv.pdf. After that, RequirePlainName can only fail on an empty name
                    // or a dot name.
                    var fileName = RequirePlainName(Path.GetFileName(postedFile.FileName));
                    var fileLocation = UploadService.GetHCMEmpoloyeeAttachmentUploadPath(RequirePlainName(EmployeeId), fileName);
                    // ValidateFile runs before SaveAs, so if it throws, this file is not written.
                    // Files saved in earlier iterations of the loop remain on disk.
                    ProjectGlobalValues.ValidateFile(postedFile);
                    postedFile.SaveAs(fileLocation);

                }

                // This text is reached only after every posted file has been saved.
                return "Uploaded Successfully";
            };
            return RestApi.GetResponse(callback);
        }


        [Authorize]
        [HttpPost]
        [Route("api/EmployeeSetup/{OrgId}/UploadPolicyAttachment")]
        public HttpResponseMessage UploadPolicyAttachment(string OrgId)
        {
            RestApiHandler.ControllerLogic callback =
            () =>
            {
                // Follows the same steps as the employee attachment upload, except that each file
                // is placed by GetHCMEmpoloyeePolicyUploadPath using the organisation id.
                var httpRequest = HttpContext.Current.Request;
                if (httpRequest.Files.Count < 1)
                {
                    throw new CustomException(Labels.GeneralMessages.no_file_selected);
                }
                foreach (string file in httpRequest.Files)
                {
                    var postedFile = httpRequest.Files[file];
                    var fileName = RequirePlainName(Path.GetFileName(postedFile.FileName));
                    // Here OrgId, not an employee id, is the folder segment that must pass
                    // RequirePlainName.
                    var fileLocation = UploadService.GetHCMEmpoloyeePolicyUploadPath(RequirePlainName(OrgId), fileName);
                    ProjectGlobalValues.ValidateFile(postedFile);
                    postedFile.SaveAs(fileLocation);

                }

                return "Uploaded Successfully";
            };
            return RestApi.GetResponse(callback);
        }


        [Authorize]
        [HttpGet]
        [Route("api/EmployeeSetup/{OrgId}/GetPolicyMappingData/{AppId}")]
        public HttpResponseMessage GetPolicyMappingData(string OrgId, string AppId)
        {
            RestApiHandler.ControllerLogic callback = () =>
            {
                // Both route segments stay as strings and are forwarded as OrgId and then AppId.
                return Service.GetPolicyMappingData(OrgId, AppId);
            };
            return RestApi.GetResponse(callback);
        }

        [Authorize]
        [HttpGet]
        [Route("api/EmployeeSetup/{OrgId}/GetLeavePolicyMappingData/{LeavePolicyId}")]
        public HttpResponseMessage GetLeavePolicyMappingData(string OrgId, string LeavePolicyId)
        {
            RestApiHandler.ControllerLogic callback = () =>
            {
                // Forwards LeavePolicyId as a string, with no numeric conversion here.
                return Service.GetLeavePolicyMappingData(OrgId, LeavePolicyId);
            };
            return RestApi.GetResponse(callback);
        }

        [Authorize]
        [HttpPost]
        [Route("api/EmployeeSetup/{ORG_ID}/UploadProfilePic")]
        public HttpResponseMessage UploadProfilePic(string ORG_ID)
        {
            RestApiHandler.ControllerLogic callback =
            () =>
            {
                // Follows the same flow as the other uploads, but the path comes from
                // GetHCMProfileUploadPath, which ViewUploadFile also uses to read files back.
                var httpRequest = HttpContext.Current.Request;
                if (httpRequest.Files.Count < 1)
                {
                    throw new CustomException(Labels.GeneralMessages.no_file_selected);
                }
                foreach (string file in httpRequest.Files)
                {
                    var postedFile = httpRequest.Files[file];
                    var fileName = RequirePlainName(Path.GetFileName(postedFile.FileName));
                    var fileLocation = UploadService.GetHCMProfileUploadPath(RequirePlainName(ORG_ID), fileName);
                    ProjectGlobalValues.ValidateFile(postedFile);
                    postedFile.SaveAs(fileLocation);

                }

                return "Uploaded Successfully";
            };
            return RestApi.GetResponse(callback);
        }

        [HttpGet]
        [Route("api/EmployeeSetup/ViewProfilePic")]
        public HttpResponseMessage ViewUploadFile(string ORG_ID, string f)
        {
            RestApiHandler.FileDownload callback = () =>
            {
                // Uses the same path builder that UploadProfilePic writes with, so a picture saved
                // under ORG_ID and a file name f is read from the same location.
                return UploadService.GetHCMProfileUploadPath(RequirePlainName(ORG_ID), RequirePlainName(f));
            };
            return RestApi.GetFile(callback);
        }



        #endregion

        #region "End Employment"

        [Authorize]
        [HttpPost]
        [Route("api/EmployeeSetup/GetPaymentMethod")]
        public HttpResponseMessage GetPaymentMethod(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic callback = () =>
            {
                // Maps the record's o, p1 and p2 fields onto OrgId, AppId and EmployeeID.
                // Convert.ToInt32 turns a null string into 0 and throws on text that is not a
                // whole number, so a bad field fails before the service runs.
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.p1);
                model.EmployeeID = Convert.ToInt32(record.p2);
                return Service.GetPaymentMethod(model);
            };
            return RestApi.GetResponse(callback);
        }

        [Authorize]
        [HttpPost]
        [Route("api/EmployeeSetup/GetEndEmployment")]
        public HttpResponseMessage GetEndEmployment(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic callback = () =>
            {
                // Only OrgId and AppId are set here, and EmployeeID is left unset.
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.p1);
                return Service.GetEndEmployment(model);
            };
            return RestApi.GetResponse(callback);
        }

        [Authorize]
        [HttpPost]
        [Route("api/EmployeeSetup/GetBSR")]
        public HttpResponseMessage GetBSR()
        {
            RestApiHandler.ControllerLogic callback = () =>
            {
                // Takes no input at all, so any POST body is ignored.
                return Service.GetBSR();
            };
            return RestApi.GetResponse(callback);
        }

        [Authorize]
        [HttpPost]
        [Route("api/EmployeeSetup/GetCustomQueryForUploadFiler")]
        public HttpResponseMessage GetCustomQueryForUploadFiler(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic callback = () =>
            {
                // Only OrgId is filled in, from o.
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                return Service.GetCustomQueryForUploadFiler(model);
            };
            return RestApi.GetResponse(callback);
        }


        [Authorize]
        [HttpPost]
        [Route("api/EmployeeSetup/GetEndEmploymentFS")]
        public HttpResponseMessage GetEndEmploymentFS(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic callback = () =>
            {
                // Uses the same mapping as GetPaymentMethod: o, p1 and p2 become OrgId, AppId and
                // EmployeeID.
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.p1);
                model.EmployeeID = Convert.ToInt32(record.p2);
                return Service.GetEndEmploymentFS(model);
            };
            return RestApi.GetResponse(callback);
        }

        [Authorize]
        [HttpPost]
        [Route("api/EmployeeSetup/GetEmployeeEnd")]
        public HttpResponseMessage GetEmployeeEnd(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic callback = () =>
            {
                // Only OrgId is set from o before the service call.
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                return Service.GetEmployeeEnd(model);
            };
            return RestApi.GetResponse(callback);
        }


        [Authorize]
        [HttpPost]
        [Route("api/EmployeeSetup/RunFinalSettlementProcess")]
        public HttpResponseMessage RunFinalSettlementProcess(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic callback = () =>
            {
                // The mapping is positional: o is the organisation, p1 the app, p2 the payroll
                // calendar, p3 the pay time period dates, p4 the employee, p5 the element and p6
                // the settlement. For example, p2 "7" becomes PayrollCalanderID 7, so clients must
                // send the values in exactly this order.
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.p1);
                model.PayrollCalanderID = Convert.ToInt32(record.p2);
                model.PayTimePeriodDatesID = Convert.ToInt32(record.p3);
                model.EmployeeID = Convert.ToInt32(record.p4);
                model.ElementID = Convert.ToInt32(record.p5);
                model.SettlementId = Convert.ToInt32(record.p6);
                Service.RunFinalSettlementProcess(model);

                // Quick pay runs only after RunFinalSettlementProcess returns normally, so a
                // failed settlement attempts no quick pay. SettlementId is not passed here, and
                // ElementID moves ahead of the payroll calendar in the argument order.
                Services.RunQuickPay(model.OrgId, model.AppId, model.ElementID, model.PayrollCalanderID, model.PayTimePeriodDatesID, model.EmployeeID);
                return "Final Settlement Process Run Successfully";
            };
            return RestApi.GetResponse(callback);

        }

        [Authorize]
        [HttpPost]
        [Route("api/EmployeeSetup/GetPayroll")]
        public HttpResponseMessage GetPayroll(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic callback = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                // In this action p1 is the payroll calendar id, not the app id it means in most
                // actions of this region.
                model.OrgId = Convert.ToInt32(record.o);
                model.PayrollCalanderID = Convert.ToInt32(record.p1);
                return Service.GetPayroll(model);
            };
            return RestApi.GetResponse(callback);
        }

        [Authorize]
        [HttpPost]
        [Route("api/EmployeeSetup/GetPaytimePeriod")]
        public HttpResponseMessage GetPaytimePeriod(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic callback = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                // Uses the ToInt32 extension instead of Convert.ToInt32, and p1 is again the
                // payroll calendar id.
                model.OrgId =  record.o.ToInt32();
                model.PayrollCalanderID = record.p1.ToInt32();
                return Service.GetPaytimePeriod(model);
            };
            return RestApi.GetResponse(callback);
        }

        [Authorize]
        [HttpPost]
        [Route("api/EmployeeSetup/RunRollBackProcess")]
        public HttpResponseMessage RunRollBackProcess(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic callback = () =>
            {
                // Builds the same seven-field model, in the same o and p1 to p6 order, as
                // RunFinalSettlementProcess, so one request body fits both. No quick-pay step
                // follows the rollback.
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.p1);
                model.PayrollCalanderID = Convert.ToInt32(record.p2);
                model.PayTimePeriodDatesID = Convert.ToInt32(record.p3);
                model.EmployeeID = Convert.ToInt32(record.p4);
                model.ElementID = Convert.ToInt32(record.p5);
                model.SettlementId = Convert.ToInt32(record.p6);
                Service.RunRollBackProcess(model);
                return "Final Settlement Process Roll Back Successfully...";
            };
            return RestApi.GetResponse(callback);

        }
        #endregion  

    }



}
