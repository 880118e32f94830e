/*
 * Reads and saves question form setups through QuestionFormSetupService, building every response
 * by hand: 200 with a JSON body on success, or a LogHelper entry and 400 with the exception
 * message on failure. GetData returns the service's GetActiveData, GetDataAll returns its full
 * GetData, and GetQuestions returns the questions for a q_type from the query string. Save posts
 * one QuestionFormSetupModel and chooses its confirmation text from the incoming FORM_ID.
 */
using System;
using System.Data;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Newtonsoft.Json;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.SystemParameters;
using FenleRex.WelneLix.Services.SystemParameters;

namespace FenleRex.WelneLix.Controllers.SystemParameters
{
    public class QuestionFormSetupController : ApiController
    {
        QuestionFormSetupService Service = new QuestionFormSetupService();

        [Authorize]
        [HttpGet]
        [Route("api/QuestionFormSetup/GetData")]
        public HttpResponseMessage GetData()
        {
            HttpResponseMessage response = new HttpResponseMessage();
            try
            {
                // The GetData route calls GetActiveData while the GetDataAll route calls GetData,
                // so route names and service names do not line up one to one.
                var data = Service.GetActiveData();
                response.Content = new StringContent(JsonConvert.SerializeObject(data));
                response.StatusCode = HttpStatusCode.OK;
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                response.StatusCode = HttpStatusCode.BadRequest;
                response.Content = new StringContent(JsonConvert.SerializeObject(ex.Message));
            }
            return response;
        }

        [Authorize]
        [HttpGet]
        [Route("api/QuestionFormSetup/GetDataAll")]
        public HttpResponseMessage GetDataAll()
        {
            HttpResponseMessage response = new HttpResponseMessage();
            try
            {
                var data = Service.GetData();
                response.Content = new StringContent(JsonConvert.SerializeObject(data));
                response.StatusCode = HttpStatusCode.OK;
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                response.StatusCode = HttpStatusCode.BadRequest;
                response.Content = new StringContent(JsonConvert.SerializeObject(ex.Message));
            }
            return response;
        }

        [Authorize]
        [HttpPost]
        [Route("api/QuestionFormSetup/Save")]
        public HttpResponseMessage Save(QuestionFormSetupModel record)
        {
            HttpResponseMessage response = new HttpResponseMessage();
            try
            {
                // The text depends only on the incoming FORM_ID: 0 gives "Record Saved
                // Successfully", any other value such as 12 gives "Record Updated Successfully"; a
                // null body throws here and becomes a 400.
                var msg = "Record Saved Successfully";
                if (record.FORM_ID != 0)
                    msg = "Record Updated Successfully";
                // The message is fixed before Save runs, so an id assigned during Save does not
                // change it; if Save throws, the catch replaces the message with the error.
                Service.Save(record);

                response.Content = new StringContent(JsonConvert.SerializeObject(msg));
                response.StatusCode = HttpStatusCode.OK;
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                response.StatusCode = HttpStatusCode.BadRequest;
                response.Content = new StringContent(JsonConvert.SerializeObject(ex.Message));
            }
            return response;
        }

        [Authorize]
        [HttpGet]
        [Route("api/QuestionFormSetup/GetQuestions")]
        public HttpResponseMessage GetQuestions( string q_type)
        {
            HttpResponseMessage response = new HttpResponseMessage();
            try
            {
                // Whatever GetQuestions returns for q_type is serialized as it is, with no further
                // filtering in this action.
                var data = Service.GetQuestions(q_type);
                response.Content = new StringContent(JsonConvert.SerializeObject(data));
                response.StatusCode = HttpStatusCode.OK;
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                response.StatusCode = HttpStatusCode.BadRequest;
                response.Content = new StringContent(JsonConvert.SerializeObject(ex.Message));
            }
            return response;
        }
    }
}
