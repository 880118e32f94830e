/*
 * Serves custom tab records over HTTP: two read actions return either the active tabs or all tabs,
 * and a save action creates or updates one tab through CustomTabService. Each action builds its
 * own HttpResponseMessage. On success it serializes the result with Newtonsoft.Json. On any
 * exception it logs the error and returns status 400 with the exception message.
 */
using System;
using System.Net.Http;
using System.Web.Http;

using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.OnBoarding;
using FenleRex.WelneLix.Services.OnBoarding;

namespace FenleRex.WelneLix.Controllers.OnBoarding
{
    public class CustomTabController : ApiController
    {
        private CustomTabService Service = new CustomTabService();

        [HttpGet]
        [Route("api/CustomTab/GetData")]
        public HttpResponseMessage GetData()
        {
            var Response = new HttpResponseMessage();
            try
            {
                var DataTable = Service.GetActiveData();
                // The serialized JSON goes into a StringContent, which defaults to a text/plain
                // content type rather than application/json.
                Response.Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(DataTable));
                Response.StatusCode = System.Net.HttpStatusCode.OK;
            }
            catch (Exception Ex)
            {
                LogHelper.WriteError(Ex);
                Response.StatusCode = System.Net.HttpStatusCode.BadRequest;
                // Every failure maps to 400 whatever its cause, and the message is
                // JSON-serialized, so the client receives it as a quoted string.
                Response.Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(Ex.Message));
            }
            return Response;
        }

        [HttpGet]
        [Route("api/CustomTab/GetDataAll")]
        public HttpResponseMessage GetDataAll()
        {
            var Response = new HttpResponseMessage();
            try
            {
                var DataTable = Service.GetData();
                Response.Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(DataTable));
                Response.StatusCode = System.Net.HttpStatusCode.OK;
            }
            catch (Exception Ex)
            {
                LogHelper.WriteError(Ex);
                Response.StatusCode = System.Net.HttpStatusCode.BadRequest;
                Response.Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(Ex.Message));
            }
            return Response;
        }

        [HttpPost]
        [Route("api/CustomTab/Save")]
        public HttpResponseMessage Save(CustomTab record)
        {
            var Response = new HttpResponseMessage();
            try
            {
                Service.Save(record);
                var SuccessMsg = "Record Saved Successfully";
                // TAB_ID is checked after Service.Save returns: 0 reports a save, and any other
                // value reports an update.
                if (record.TAB_ID != 0) SuccessMsg = "Record Updated Successfully";

                Response.Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(SuccessMsg));
                Response.StatusCode = System.Net.HttpStatusCode.OK;
            }
            catch (Exception Ex)
            {
                LogHelper.WriteError(Ex);
                Response.StatusCode = System.Net.HttpStatusCode.BadRequest;
                Response.Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(Ex.Message));
            }
            return Response;
        }

    }
}
