/*
 * Manages question form mapping data through QuestionFormMappingService: read the mappings for one
 * form id, delete all mappings for a form, save an array of mappings, or delete one mapping. Every
 * action builds its HttpResponseMessage by hand in the same way. On success the body is the
 * JSON-serialized result or a fixed message, with status 200. On any exception the error is
 * written through LogHelper and the reply becomes 400 with the exception message; because strings
 * are serialized too, clients receive messages and errors as JSON string literals in quotes.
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
    public class QuestionFormMappingController : ApiController
    {
        QuestionFormMappingService Service = new QuestionFormMappingService();

        [Authorize]
        [HttpGet]
        [Route("api/QuestionFormMapping/GetData/{FormId}")]
        public HttpResponseMessage GetData(int FormId)
        {
            // A new HttpResponseMessage starts with status 200 and no content; the try block sets
            // both, and the catch overwrites them on failure.
            HttpResponseMessage response = new HttpResponseMessage();
            try
            {
                // FormId comes from the route segment, as in GetData/7, and is passed straight to
                // the service.
                var data = Service.GetData(FormId);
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
        [Route("api/QuestionFormMapping/DeleteAll")]
        public HttpResponseMessage DeleteAll(QuestionFormMappingModel record)
        {
            HttpResponseMessage response = new HttpResponseMessage();
            try
            {
                // Only FORM_ID of the posted model is used; if the body is empty, record is null,
                // and the NullReferenceException thrown here is caught and returned as 400.
                Service.DeleteAll(record.FORM_ID);
                response.Content = new StringContent(JsonConvert.SerializeObject("Deleted Successfully"));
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
        [Route("api/QuestionFormMapping/Save")]
        public HttpResponseMessage Save(QuestionFormMappingModel[] records)
        {
            HttpResponseMessage response = new HttpResponseMessage();
            try
            {
                // The whole array goes to the service in one call, and the success text is the
                // same for any number of records.
                Service.Save(records);

                var msg = "Records Saved Successfully";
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
        [HttpPost]
        [Route("api/QuestionFormMapping/Delete")]
        public HttpResponseMessage Delete(QuestionFormMappingModel record)
        {
            HttpResponseMessage response = new HttpResponseMessage();
            try
            {
                // Unlike DeleteAll, this hands the service the full model rather than just
                // FORM_ID, so the service sees every field the client sent.
                Service.Delete(record);
                response.Content = new StringContent(JsonConvert.SerializeObject("Task Deleted Successfully"));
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
