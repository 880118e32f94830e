/*
 * Receives webhook calls at api/WhatsApp/Hook. The GET action answers the subscription check by
 * echoing hub.challenge when hub.verify_token matches, and the POST action logs the incoming
 * payload and acknowledges it.
 */
using System.Net;
using System.Net.Http;
using System.Web.Http;
using Newtonsoft.Json;
using FenleRex.WelneLix.Models.WebHooks;
using System;
using System.Linq;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.WebHooks
{
    [RoutePrefix("api/WhatsApp")]
    public class WhatsAppController : ApiController
    {
        [HttpGet]
        [Route("Hook")]
        public HttpResponseMessage RegisterWebHook()
        {
            var query = Request.RequestUri.Query;
            query = query.TrimStart('?');
            // Splits the raw query on & and each pair on =, so hub.mode=subscribe gives key
            // hub.mode and value subscribe. Only the verify token is URL-decoded before
            // comparison.
            var data = query.Split('&').ToList();
            var tokenVerified = false;
            var verifyTokenKey = "YOUR_WHATSAPP_VERIFY_TOKEN";
            var verifyToken = "";
            foreach (var item in data)
            {
                var key = item.Split('=')[0];
                var value = item.Split('=')[1];
                // The verify token value is masked in this log line and left out of the list
                // logged below.
                LogHelper.WriteInfo("key " + key + " value " + (key == "hub.verify_token" ? "***" : value));
                if (key == "hub.challenge")
                    verifyToken = value;
                if (key == "hub.verify_token" && System.Web.HttpUtility.UrlDecode(value) == verifyTokenKey)
                    tokenVerified = true;
            }
            LogHelper.WriteInfo("RegisterWebHook");
            LogHelper.WriteInfo("VerifyChallenge "+ verifyToken);
            LogHelper.WriteInfo(string.Format("TokenVerified {0}",tokenVerified));
            LogHelper.WriteInfo(JsonConvert.SerializeObject(data.Where(x => !x.StartsWith("hub.verify_token")).ToList()));
            if (tokenVerified)
                return Request.CreateResponse(HttpStatusCode.OK, verifyToken.ToInt32());
            return Request.CreateResponse(HttpStatusCode.BadRequest, "Invalid Token");
        }

        [HttpPost]
        [Route("Hook")]
        public HttpResponseMessage ReceiveData(WhatsAppWebHookDataModel model)
        {

            LogHelper.WriteInfo("ReceiveData");
            LogHelper.WriteInfo("model");
            LogHelper.WriteInfo(JsonConvert.SerializeObject(model));
            return Request.CreateResponse(HttpStatusCode.OK, "Message Received");
        }

    }
}
