/*
 * Returns message type data as JSON through two GET routes under api/MessageTypeSetup. Each action
 * runs one MessageTypeService query, serializes the resulting DataTable, and catches failures
 * itself, logging them and returning a 400 with the exception message as the body.
 */
using System;
using System.Web.Http;
using FenleRex.WelneLix.Models.OnBoarding;
using FenleRex.WelneLix.Services.OnBoarding;
using FenleRex.WelneLix.Models;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Net;
using FenleRex.DordaTia.Utils;
using System.Data;
using Newtonsoft.Json;

namespace FenleRex.WelneLix.Controllers.OnBoarding
{
    /// <summary>
    /// Placed on the class, so both actions require an authenticated caller without needing their
    /// own attribute.
    /// </summary>
    [Authorize]
    public class MessageTypeController : ApiController
    {
        private MessageTypeService Service = new MessageTypeService();

        [HttpGet]
        [Route("api/MessageTypeSetup/GetData")]
        public HttpResponseMessage GetMessageTypeData()
        {
            HttpResponseMessage message = new HttpResponseMessage();
            try
            {
                // The setup route runs GetDataForSetup, not GetData, so its row set can differ
                // from GetDataAll's.
                DataTable dt = Service.GetDataForSetup();


                message.Content = new StringContent(JsonConvert.SerializeObject(dt));
                message.StatusCode = HttpStatusCode.OK;
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                message.StatusCode = HttpStatusCode.BadRequest;
                message.Content = new StringContent(JsonConvert.SerializeObject(ex.Message));
            }

            return message;
        }

        [HttpGet]
        [Route("api/MessageTypeSetup/GetDataAll")]
        public HttpResponseMessage GetDataAll()
        {
            HttpResponseMessage message = new HttpResponseMessage();
            try
            {
                // Serialized as a JSON array with one object per row; an empty table returns []
                // with status 200.
                DataTable dt = Service.GetData();
                message.Content = new StringContent(JsonConvert.SerializeObject(dt));
                message.StatusCode = HttpStatusCode.OK;
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                message.StatusCode = HttpStatusCode.BadRequest;
                message.Content = new StringContent(JsonConvert.SerializeObject(ex.Message));
            }

            return message;
        }
    }
}
