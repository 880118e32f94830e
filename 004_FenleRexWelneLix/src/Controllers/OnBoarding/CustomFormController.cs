/*
 * Exposes HTTP endpoints to build custom forms, their fields and field attachments, read form
 * data, and export form contents as spreadsheet files. Each action wraps one CustomFormService
 * call in a delegate and hands it to RestApiHandler, which turns the returned value into the HTTP
 * response. Actions that read posted parameters first turn the loosely typed o, p1 and p2 values
 * into integers or a CommonParamsDataModel. The two download actions instead build a file path
 * under the Uploads folder, check it with GetPathInsideRoot, let a service produce the file, and
 * return that path to RestApiHandler.GetFile.
 */
using System;
using System.Net.Http;
using System.Web;
using System.Web.Http;

using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.OnBoarding;
using FenleRex.WelneLix.Services.OnBoarding;


namespace FenleRex.WelneLix.Controllers.OnBoarding
{
public class CustomFormController : ApiController
{
    /// <summary>
    /// Both fields are created with the controller instance, so every action on one controller
    /// object shares the same service and handler.
    /// </summary>
    private CustomFormService Service = new CustomFormService();
    private RestApiHandler RestApi = new RestApiHandler();

    [Authorize]
    [HttpPost]
    [Route("api/CustomForms/SaveCustomForm")]
    public HttpResponseMessage Save(CustomForm record)
    {
        // The lambda body runs only when the delegate is invoked, and that is left to GetResponse,
        // so the service call and the choice of message happen inside that call.
        var Logic = new RestApiHandler.ControllerLogic(
            () =>
            {
                Service.Save(record);
                string SuccessMsg = "Record Saved Successfully";
                // The message depends on FORM_ID as read after Service.Save returns: 0 reports a
                // save, and any other value, for example 12, reports an update.
                if (record.FORM_ID != 0) SuccessMsg = "Record Updated Successfully";
                return SuccessMsg;
            }
        );
        return RestApi.GetResponse(Logic);
    }

    [Authorize]
    [HttpPost]
    [Route("api/CustomForms/SaveField")]
    public HttpResponseMessage SaveField(CustomFormField record)
    {
        var Logic = new RestApiHandler.ControllerLogic(
            () =>
            {
                Service.SaveField(record);
                string SuccessMsg = "Record Saved Successfully";
                // Same rule as Save, keyed on FIELD_ID: 0 yields the saved message, and any
                // nonzero id yields the updated message.
                if (record.FIELD_ID != 0) SuccessMsg = "Record Updated Successfully";
                return SuccessMsg;
            }
        );
        return RestApi.GetResponse(Logic);
    }
    [Authorize]
    [HttpPost]
    [Route("api/CustomForms/DeleteAssField")]
    public HttpResponseMessage DeleteAssField(CustomFormField[] record)
    {
        var Logic = new RestApiHandler.ControllerLogic(
            () =>
            {
                // The whole posted array goes to the service in one call, and the reply text is
                // the same however many fields it holds, including none.
                Service.DeleteAssField(record);
                return "Field Deleted Successfuly"; 
            }
        );
        return RestApi.GetResponse(Logic);
    }

    /// <summary>
    /// This action shares the name SaveField with the single-record action but differs by parameter
    /// type and attribute route, so api/CustomFormMapping/SaveFields reaches this overload.
    /// </summary>
    [Authorize]
    [HttpPost]
    [Route("api/CustomFormMapping/SaveFields")]
    public HttpResponseMessage SaveField(CustomFormField[] records)
    {
        var Logic = new RestApiHandler.ControllerLogic(
            () =>
            {
                Service.SaveFields(records);
                return "Fields Saved Successfully";
            }
        );
        return RestApi.GetResponse(Logic);
    }

    [Authorize]
    [HttpPost]
    [Route("api/CustomFormMapping/UpdateFields")]
    public HttpResponseMessage UpdateFields(CustomFormField[] records)
    {
        var Logic = new RestApiHandler.ControllerLogic(
            () =>
            {
                Service.UpdateFields(records);
                return "Fields Updated Successfully";
            }
        );
        return RestApi.GetResponse(Logic);
    }

    [Authorize]
    [HttpPost]
    [Route("api/CustomFormMapping/DeleteAll")]
    public HttpResponseMessage DeleteAll(CustomFormField record)
    {
        var Logic = new RestApiHandler.ControllerLogic(
            () =>
            {
                // Only FORM_ID of the posted field is used here, and every other property of the
                // record is ignored.
                Service.DeleteAll(record.FORM_ID);
                return "Fields Deleted Successfully";
            }
        );
        return RestApi.GetResponse(Logic);
    }

    [Authorize]
    [HttpPost]
    [Route("api/CustomFormMapping/Delete")]
    public HttpResponseMessage Delete(CustomFormField record)
    {
        var Logic = new RestApiHandler.ControllerLogic(
            () =>
            {
                Service.Delete(record);
                return "Fields Deleted Successfully";
            }
        );
        return RestApi.GetResponse(Logic);
    }

    [Authorize]
    [HttpPost]
    [Route("api/CustomForms/GetFormData")]
    public HttpResponseMessage GetFormData(CommonParamsDataModelForPost model)
    {
        var Logic = new RestApiHandler.ControllerLogic(
            () =>
            {
                // p1 carries the form id, and Convert.ToInt32 turns a null p1 into 0 rather than
                // failing.
                return Service.GetFormFields(Convert.ToInt32(model.p1));
            }
        );
        return RestApi.GetResponse(Logic);
    }

    [Authorize]
    [HttpPost]
    [Route("api/CustomFormMapping/SaveAttachment")]
    public HttpResponseMessage SaveAttachment(CustomFormField[] records)
    {
        var Logic = new RestApiHandler.ControllerLogic(
            () =>
            {
                Service.SaveAttachment(records);
                return "Records Saved Successfully";
            }
        );
        return RestApi.GetResponse(Logic);
    }

    [Authorize]
    [HttpPost]
    [Route("api/CustomFormMapping/GetAttachments")]
    public HttpResponseMessage GetAttachments(CommonParamsDataModelForPost model)
    {
        var Logic = new RestApiHandler.ControllerLogic(
            () =>
            {
                // p1 and p2 are converted the same way and passed in that order, and
                // GetAttachments decides what each one means.
                return Service.GetAttachments(Convert.ToInt32(model.p1), Convert.ToInt32(model.p2));
            }
        );
        return RestApi.GetResponse(Logic);
    }

    [HttpGet]
    [Route("api/CustomForms/DownloadExcel")]
    public HttpResponseMessage DownloadCustomFormData(int FormNo, string FormName)
    {
        var Logic = new RestApiHandler.FileDownload(
            () =>
            {
                // The output name comes straight from the query string with .xls appended, so a
                // FormName of "Q1" gives "Q1.xls".
                var OutputFile = FormName + ".xls";
                var RootPath = HttpContext.Current.Server.MapPath("~/Uploads");
                // The path is checked before the service runs, so a name that resolves outside
                // Uploads throws here and the service is never called.
                var FilePath = GetPathInsideRoot(RootPath, OutputFile);
                // The service receives the root and the bare file name separately, while GetFile
                // gets the validated full path, so the two must point at the same file.
                Service.DownloadCustomFormData(FormNo, RootPath, OutputFile);
                return FilePath;
            }
        );
        return RestApi.GetFile(Logic);
    }

    [HttpGet]
    [Route("api/EmployeeForms/DownloadExcel")]
    public HttpResponseMessage DownloadEmployeeFormData(int EmployeeId, int FormId, string FormName)
    {
        var Logic = new RestApiHandler.FileDownload(
            () =>
            {
                var OutputFile = FormName + ".xls";
                var RootPath = HttpContext.Current.Server.MapPath("~/Uploads");
                var FilePath = GetPathInsideRoot(RootPath, OutputFile);
                // This local shadows the Service field with an EmployeeFormService, so only this
                // action uses the employee-form export.
                var Service = new EmployeeFormService();
                Service.DownloadCustomFormData(EmployeeId, FormId, RootPath, OutputFile);
                return FilePath;
            }
        );
        return RestApi.GetFile(Logic);
    }

    /// <summary>
    /// Resolves fileName against rootPath and rejects any result outside that folder. Adding a
    /// trailing separator keeps the prefix test from accepting a sibling such as Uploads2 when the
    /// root is Uploads. GetFullPath collapses ".." segments, so "..\a.xls" resolves to the parent
    /// of Uploads and fails the test. A rooted name such as "C:\a.xls" makes Path.Combine drop the
    /// root and is rejected the same way. The comparison ignores case.
    /// </summary>
    private static string GetPathInsideRoot(string rootPath, string fileName)
    {
        var root = System.IO.Path.GetFullPath(rootPath);
        if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            root += System.IO.Path.DirectorySeparatorChar;
        var fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(root, fileName));
        if (!fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            throw new ArgumentException("Invalid form name");
        return fullPath;
    }

    [Authorize]
    [HttpPost]
    [Route("api/CustomForms/GetCustomFormData")]
    public HttpResponseMessage GetCustomFormData(CommonParamsDataModelForPost record)
    {
        var Logic = new RestApiHandler.ControllerLogic(
            () =>
            {
                // o, p1 and p2 map, in that order, to OrgId, MainProductCode and SubProductCode,
                // and GetCustomFormFieldsData repeats the same mapping.
                var policyModel = new CommonParamsDataModel {
                    OrgId = record.o.ToInt32(),
                    MainProductCode = record.p1.ToInt32(),
                    SubProductCode = record.p2.ToInt32(),
                };
                return Service.GetCustomFormData(policyModel);
            }
        );
        return RestApi.GetResponse(Logic);
    }

    [Authorize]
    [HttpPost]
    [Route("api/CustomForms/GetCustomFormFieldsData")]
    public HttpResponseMessage GetCustomFormFieldsData(CommonParamsDataModelForPost record)
    {
        var Logic = new RestApiHandler.ControllerLogic(
            () =>
            {
                var policyModel = new CommonParamsDataModel {
                    OrgId = record.o.ToInt32(),
                    MainProductCode = record.p1.ToInt32(),
                    SubProductCode = record.p2.ToInt32(),
                };
                return Service.GetCustomFormFieldsData(policyModel);
            }
        );
        return RestApi.GetResponse(Logic);
    }

    [Authorize]
    [HttpPost]
    [Route("api/CustomForms/GetValueSetValueData")]
    public HttpResponseMessage GetValueSetValueData()
    {
        var Logic = new RestApiHandler.ControllerLogic(
            () =>
            {
                return Service.GetValueSetValueData();
            }
        );
        return RestApi.GetResponse(Logic);
    }

    [Authorize]
    [HttpPost]
    [Route("api/CustomForms/GetForms")]
    public HttpResponseMessage GetForms()
    {
        var Logic = new RestApiHandler.ControllerLogic(
            () =>
            {
                return Service.GetForms();
            }
        );
        return RestApi.GetResponse(Logic);
    }

    [Authorize]
    [HttpPost]
    [Route("api/CustomForms/GetFields")]
    public HttpResponseMessage GetFields()
    {
        var Logic = new RestApiHandler.ControllerLogic(
            () =>
            {
                return Service.GetFields();
            }
        );
        return RestApi.GetResponse(Logic);
    }

    [Authorize]
    [HttpPost]
    [Route("api/CustomForms/GetSavedFields")]
    public HttpResponseMessage GetSavedFields(CommonParamsDataModelForPost record)
    {
        var Logic = new RestApiHandler.ControllerLogic(
            () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                // FormId is assigned p1 as it is, without the integer conversion used for the
                // other parameters.
                model.FormId = record.p1;
                return Service.GetSavedFields(model);
            }
        );
        return RestApi.GetResponse(Logic);
    }

    [Authorize]
    [HttpPost]
    [Route("api/CustomForms/GetFieldTypes")]
    public HttpResponseMessage GetFieldTypes()
    {
        var Logic = new RestApiHandler.ControllerLogic(
            () =>
            {
                // This calls the parameterless GetSavedFields overload, not the overload that
                // takes a model, which the GetSavedFields action uses.
                return Service.GetSavedFields();
            }
        );
        return RestApi.GetResponse(Logic);
    }

    [Authorize]
    [HttpPost]
    [Route("api/CustomForms/GetHistory")]
    public HttpResponseMessage GetHistory(CommonParamsDataModelForPost record)
    {
        var Logic = new RestApiHandler.ControllerLogic(
            () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.FormId = record.p1;
                // p1 again goes to FormId unchanged, while p2 is converted to the employee id
                // whose history is requested.
                model.EmployeeID = record.p2.ToInt32();
                return Service.GetHistory(model);
            }
        );
        return RestApi.GetResponse(Logic);
    }

    [Authorize]
    [HttpPost]
    [Route("api/CustomForms/GetCustomForms")]
    public HttpResponseMessage GetCustomForms()
    {
        var Logic = new RestApiHandler.ControllerLogic(
            () =>
            {
                return Service.GetCustomForms();
            }
        );
        return RestApi.GetResponse(Logic);
    }


}


}
