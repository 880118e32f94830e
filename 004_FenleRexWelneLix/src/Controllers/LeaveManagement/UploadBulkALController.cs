/*
 * Reads accumulated-leave data for an organisation and imports it from uploaded Excel files. The
 * read action follows the usual ControllerLogic and RestApiHandler pattern. The upload action
 * instead builds its own HttpResponseMessage: for each posted file it ensures the upload folders
 * exist, validates the file and saves it to disk. It then reads Sheet1 and passes the rows with
 * OrgId to UploadBulkALService.UploadExcel. Any exception in that sequence becomes a 400 reply
 * carrying the exception message, and the error is also logged.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using DevExpress.Xpo.Logger;
using Newtonsoft.Json;
using FenleRex.DordaTia.Utils;
using static FenleRex.DordaTia.Utils.RestApiHandler;
using FenleRex.WelneLix.Services.LeaveManagement;
using System.Web;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Labels;
using FenleRex.WelneLix.Models.GLApp;
using DevExpress.Printing.ExportHelpers;
using FenleRex.WelneLix.Models;

namespace FenleRex.WelneLix.Controllers.LeaveManagement
{
    public class UploadBulkALController : ApiController
    {
        private UploadBulkALService Service = new UploadBulkALService();
        private RestApiHandler RestApi = new RestApiHandler();

		[Authorize]
		[HttpPost]
        [Route("api/UploadBulkAL/GetEmployeesAccumulatedLeaves")]

		public HttpResponseMessage GetOrgParameterNew(Models.CommonParamsDataModelForPost model)
		{
			var controllerLogic = new ControllerLogic(() =>
			{
				return Service.GetEmployeesAccumulatedLeaves(model.o);
			});
			return RestApi.GetResponse(controllerLogic);
		}
		[Authorize]
		[HttpPost]
        [Route("api/UploadBulkAL/UploadExcel")]
		public HttpResponseMessage UploadBulkAL(int OrgId)
		{
			HttpResponseMessage response = new HttpResponseMessage();
			try
			{
				string uploadPath = HttpContext.Current.Server.MapPath("~/PF_Uploads");
				var httpRequest = HttpContext.Current.Request;
				// An empty upload is rejected before any folder is created, and it ends up in the
				// catch as a 400 response.
				if (httpRequest.Files.Count < 1) { throw new CustomException(GeneralMessages.no_file_selected); }

				foreach (string value in httpRequest.Files)
				{
					var postedFile = httpRequest.Files[value];
					bool exists = System.IO.Directory.Exists(uploadPath);
					if (!exists) System.IO.Directory.CreateDirectory(uploadPath);
					uploadPath += "/Temp";
					exists = System.IO.Directory.Exists(uploadPath);
					if (!exists) System.IO.Directory.CreateDirectory(uploadPath);
					// Only the file name part of the client path is kept, so a second upload with
					// the same name is written over the first.
					var filePath = uploadPath + "/" + Path.GetFileName(postedFile.FileName);

					// Validation runs before SaveAs, so a file that fails it is never written to
					// disk.
					ProjectGlobalValues.ValidateFile(postedFile);

					// Only a worksheet named Sheet1 is read; data on other sheets is not imported.
					string sheetName = "Sheet1";
					postedFile.SaveAs(filePath);

					// Files are imported one at a time, so if a later file throws, the files
					// before it have already been passed to the service.
					Service.UploadExcel(OrgId, ExcelSheetReader.ReadSheet(filePath, sheetName));


				}
				response.Content = new StringContent(JsonConvert.SerializeObject("Assign Bulk Elements Processed Successfully"));
				response.StatusCode = HttpStatusCode.OK;
			}
			catch (Exception ex)
			{
				// Both the message and the full exception text are logged, but the client only
				// receives the message.
				LogHelper.WriteError(ex.Message + "\n" + ex.ToString());
				response.StatusCode = HttpStatusCode.BadRequest;
				response.Content = new StringContent(JsonConvert.SerializeObject(ex.Message));
			}
			return response;
		}
	}
}
