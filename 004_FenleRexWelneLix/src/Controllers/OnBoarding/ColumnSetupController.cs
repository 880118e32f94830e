/*
 * Serves column setup records: active rows, all rows, and saving one record, all through
 * ColumnSetupService. Each action builds its HttpResponseMessage itself. The result or a message
 * is serialized with Newtonsoft into a StringContent body. Success gives 200, and any exception is
 * logged and returned as 400 with the exception message.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Labels;
using FenleRex.WelneLix.Models.OnBoarding;
using FenleRex.WelneLix.Services.OnBoarding;


namespace FenleRex.WelneLix.Controllers.OnBoarding
{
    public class ColumnSetupController : ApiController
    {
        /// <summary>
        /// One service per controller instance, shared by the three actions of a request.
        /// </summary>
        private ColumnSetupService Service = new ColumnSetupService();

        #region Dropdown 

        [HttpGet]
        [Route("api/ColumnSetup/GetData")]
        public HttpResponseMessage GetData()
        {
            var response = new HttpResponseMessage();
            try
            {
                // Whatever the service returns is serialized as is. An empty collection therefore
                // gives an empty JSON array with status 200.
                var data = Service.GetActiveData();
                response.Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(data));
                response.StatusCode = HttpStatusCode.OK;
            }
            catch (Exception exp)
            {
                // Catches every exception type, so validation and data errors alike come back as
                // 400 rather than 500.
                LogHelper.WriteError(exp);
                response.StatusCode = HttpStatusCode.BadRequest;
                response.Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(exp.Message));
            }
            return response;
        }

        [HttpGet]
        [Route("api/ColumnSetup/GetDataAll")]
        public HttpResponseMessage GetDataAll()
        {
            var response = new HttpResponseMessage();
            try
            {
                var data = Service.GetData();
                response.Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(data));
                response.StatusCode = HttpStatusCode.OK;
            }
            catch (Exception exp)
            {
                LogHelper.WriteError(exp);
                response.StatusCode = HttpStatusCode.BadRequest;
                response.Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(exp.Message));
            }
            return response;
        }

        [HttpPost]
        [Route("api/ColumnSetup/Save")]
        public HttpResponseMessage Save(ColumnSetup record)
        {
            var response = new HttpResponseMessage();
            try
            {
                Service.Save(record);
                var message = "Record Saved Successfully";
                // Read after Save completes: COLUMN_ID 0 reports "Record Saved Successfully", and
                // any other value, such as 7, reports "Record Updated Successfully".
                if (record.COLUMN_ID != 0)
                    message = "Record Updated Successfully";
                response.Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(message));
                response.StatusCode = HttpStatusCode.OK;
            }
            catch (Exception exp)
            {
                LogHelper.WriteError(exp);
                response.StatusCode = HttpStatusCode.BadRequest;
                response.Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(exp.Message));
            }
            return response;
        }

        #endregion
    }
}
