/*
 * Wraps controller callbacks so each call yields an HttpResponseMessage instead of throwing. Each
 * public entry point sets the TLS version and runs the callback. It then either serializes the
 * callback's result to JSON or streams a file from the path the callback returns. Thrown
 * exceptions go to two private formatters, which build either a JSON status model or a plain-text
 * 500 reply; both tag the reply with error_* content headers and log the exception. The
 * rate-limited variant first checks the route's IP whitelist and usage count in Oracle tables,
 * then records the call, and only then runs the callback.
 */
using Newtonsoft.Json;
using FenleRex.DordaTia.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Linq.Expressions;
using Oracle.ManagedDataAccess.Client;
using FenleRex.BelvaVia.Utils;
using System.Web;

namespace FenleRex.DordaTia.Utils
{
    public class RestApiHandler
    {
        /// <summary>
        /// A callback may return any object, and JsonConvert serializes it, so a null result
        /// becomes the JSON text null.
        /// </summary>
        public delegate object ControllerLogic();
        public delegate Task<object> ControllerLogicAsync();
        /// <summary>
        /// Async counterpart of GetResponse: it awaits the callback and applies the same exception
        /// mapping. The two custom types give a 400 JSON model with status "confirm" or "warning".
        /// Oracle errors, missing files or directories, and any other exception give a plain-text
        /// 500. Catch clauses are tried in order, so the general Exception clause has to stay last.
        /// </summary>
        public async Task<HttpResponseMessage> GetResponseAsync(ControllerLogicAsync GetDataFromService)
        {
            // This call sits outside the try, so anything it throws leaves the method with no
            // formatted response.
            PelnoLor.SetTLSVersion();
            HttpResponseMessage response = new HttpResponseMessage();
            try
            {
                PelnoLor.SetEnableLogs(true);
                response.StatusCode = HttpStatusCode.OK;
                object resp = await GetDataFromService(); // Calling Back the Called Method
                response.Content = new StringContent(JsonConvert.SerializeObject(resp));
                response.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                response.StatusCode = HttpStatusCode.OK;
            }
            catch (CustomExceptionYesNo ex) { response = FormatResponseForExceptionAsObject(ex, CustomExceptionTypes.CustomExceptionYesNo, ex.Message, response, "confirm", HttpStatusCode.BadRequest); }
            catch (CustomException ex) { response = FormatResponseForExceptionAsObject(ex, CustomExceptionTypes.CustomException, ex.Message, response, "warning", HttpStatusCode.BadRequest); }
            catch (OracleException ex) { response = FormatResponseForExceptionAsText(ex, CustomExceptionTypes.OracleException, response); }
            catch (FileNotFoundException ex) { response = FormatResponseForExceptionAsText(ex, CustomExceptionTypes.FileNotFoundException, response); }
            catch (DirectoryNotFoundException ex) { response = FormatResponseForExceptionAsText(ex, CustomExceptionTypes.DirectoryNotFoundException, response); }
            catch (Exception ex) { response = FormatResponseForExceptionAsText(ex, CustomExceptionTypes.Exception, response); }
            return response;
        }
        /// <summary>
        /// Synchronous version in which the callback runs inside the serialization call. An
        /// exception from the callback, or from serializing its result, is mapped the same way as
        /// in the async version.
        /// </summary>
        public HttpResponseMessage GetResponse(ControllerLogic GetDataFromService)
        {
            PelnoLor.SetTLSVersion();
            HttpResponseMessage response = new HttpResponseMessage();
            try
            {
                PelnoLor.SetEnableLogs(true);
                response.StatusCode = HttpStatusCode.OK;
                response.Content = new StringContent(JsonConvert.SerializeObject(GetDataFromService()));
                response.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                response.StatusCode = HttpStatusCode.OK;
            }
            catch (CustomExceptionYesNo ex) { response = FormatResponseForExceptionAsObject(ex, CustomExceptionTypes.CustomExceptionYesNo, ex.Message, response, "confirm", HttpStatusCode.BadRequest); }
            catch (CustomException ex) { response = FormatResponseForExceptionAsObject(ex, CustomExceptionTypes.CustomException, ex.Message, response, "warning", HttpStatusCode.BadRequest); }
            catch (OracleException ex) { response = FormatResponseForExceptionAsText(ex, CustomExceptionTypes.OracleException, response); }
            catch (FileNotFoundException ex) { response = FormatResponseForExceptionAsText(ex, CustomExceptionTypes.FileNotFoundException, response); }
            catch (DirectoryNotFoundException ex) { response = FormatResponseForExceptionAsText(ex, CustomExceptionTypes.DirectoryNotFoundException, response); }
            catch (Exception ex) { response = FormatResponseForExceptionAsText(ex, CustomExceptionTypes.Exception, response); }
            return response;
        }
        /// <summary>
        /// Works like GetResponse but is guarded per API route, and its error mapping differs. A
        /// non-whitelisted IP gives 401 and an exceeded limit gives 403. Oracle, missing-file and
        /// general errors return a JSON model with status 500, and only a missing directory still
        /// gives plain text. Oracle errors show a fixed message instead of the exception text,
        /// while the log still receives the full exception.
        /// </summary>
        public HttpResponseMessage GetResponseWithRateLimit(ControllerLogic GetDataFromService, string ApiRoute, object InputParameters)
        {
            PelnoLor.SetTLSVersion();
            HttpResponseMessage response = new HttpResponseMessage();
            try
            {
                PelnoLor.SetEnableLogs(true);
                // The check runs before the usage row is written, so the count it reads excludes
                // the current call, and a rejected call never reaches the callback.
                CheckForWhileListIPAndRateLimit(ApiRoute, InputParameters);
                // The call is recorded before the callback runs, so it counts toward the limit
                // even if the callback then throws.
                InsertAPIUsageHistory(ApiRoute, InputParameters);
                response.StatusCode = HttpStatusCode.OK;
                response.Content = new StringContent(JsonConvert.SerializeObject(GetDataFromService()));
                response.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                response.StatusCode = HttpStatusCode.OK;
            }
            catch (ZealIPAccessException ex) { response = FormatResponseForExceptionAsObject(ex, CustomExceptionTypes.ZealIPAccessException, ex.Message, response, "error", HttpStatusCode.Unauthorized); }
            catch (ZealRateLimitException ex) { response = FormatResponseForExceptionAsObject(ex, CustomExceptionTypes.ZealRateLimitException, ex.Message, response, "error", HttpStatusCode.Forbidden); }
            catch (CustomExceptionYesNo ex) { response = FormatResponseForExceptionAsObject(ex, CustomExceptionTypes.CustomExceptionYesNo, ex.Message, response, "confirm", HttpStatusCode.BadRequest); }
            catch (CustomException ex) { response = FormatResponseForExceptionAsObject(ex, CustomExceptionTypes.CustomException, ex.Message, response, "warning", HttpStatusCode.BadRequest); }
            catch (OracleException ex) { response = FormatResponseForExceptionAsObject(ex, CustomExceptionTypes.OracleException, "Database Error. Please Contact Vendor or Refer Logs", response, "error", HttpStatusCode.InternalServerError); }
            catch (FileNotFoundException ex) { response = FormatResponseForExceptionAsObject(ex, CustomExceptionTypes.FileNotFoundException, ex.Message, response, "error", HttpStatusCode.InternalServerError); }
            catch (DirectoryNotFoundException ex) { response = FormatResponseForExceptionAsText(ex, CustomExceptionTypes.DirectoryNotFoundException, response); }
            catch (Exception ex) { response = FormatResponseForExceptionAsObject(ex, CustomExceptionTypes.Exception, ex.Message, response, "error", HttpStatusCode.InternalServerError); }
            return response;
        }
        /// <summary>
        /// Returns the path of the file that GetFile or GetImage streams back.
        /// </summary>
        public delegate string FileDownload();
        /// <summary>
        /// Sends the file at the returned path as an attachment named after the path's last
        /// segment, with a generic binary content type and a length read from the open stream. A
        /// path that does not exist gives a plain-text 500 through the FileNotFoundException
        /// clause.
        /// </summary>
        public HttpResponseMessage GetFile(FileDownload FileLogic)
        {
            PelnoLor.SetTLSVersion();
            HttpResponseMessage response = new HttpResponseMessage();
            try
            {
                PelnoLor.SetEnableLogs(true);
                string DownloadedFilePath = FileLogic();
                // FileShare.ReadWrite lets other processes keep the file open for reading or
                // writing while it is sent. The stream is not disposed here; it passes to the
                // StreamContent, which disposes it when the response content is disposed.
                FileStream fileStream = new FileStream(DownloadedFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                response.StatusCode = HttpStatusCode.OK;
                response.Content = new StreamContent(fileStream);
                response.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment");
                response.Content.Headers.ContentDisposition.FileName = Path.GetFileName(DownloadedFilePath);
                response.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                response.Content.Headers.ContentLength = fileStream.Length;
            }
            catch (CustomExceptionYesNo ex) { response = FormatResponseForExceptionAsObject(ex, CustomExceptionTypes.CustomExceptionYesNo, ex.Message, response, "confirm", HttpStatusCode.BadRequest); }
            catch (CustomException ex) { response = FormatResponseForExceptionAsObject(ex, CustomExceptionTypes.CustomException, ex.Message, response, "warning", HttpStatusCode.BadRequest); }
            catch (FileNotFoundException ex) { response = FormatResponseForExceptionAsText(ex, CustomExceptionTypes.FileNotFoundException, response); }
            catch (DirectoryNotFoundException ex) { response = FormatResponseForExceptionAsText(ex, CustomExceptionTypes.DirectoryNotFoundException, response); }
            catch (Exception ex) { response = FormatResponseForExceptionAsText(ex, CustomExceptionTypes.Exception, response); }
            return response;
        }
        /// <summary>
        /// Follows the same flow as GetFile but serves the file inline as image/png whatever its
        /// real format, with no attachment header or length. There is no clause for
        /// CustomExceptionYesNo, so that type falls to whichever later clause matches it.
        /// </summary>
        public HttpResponseMessage GetImage(FileDownload FileLogic)
        {
            PelnoLor.SetTLSVersion();
            HttpResponseMessage response = new HttpResponseMessage();
            try
            {
                string DownloadedFilePath = FileLogic();
                response.StatusCode = HttpStatusCode.OK;
                // This FileStream constructor shares the file for reading only, so opening fails
                // while another process holds it open for writing, and a clause below turns that
                // failure into an error reply.
                response.Content = new StreamContent(new FileStream(DownloadedFilePath, FileMode.Open, FileAccess.Read));
                response.Content.Headers.ContentType = new MediaTypeHeaderValue("image/png");
            }
            catch (CustomException ex) { response = FormatResponseForExceptionAsObject(ex, CustomExceptionTypes.CustomException, ex.Message, response, "warning", HttpStatusCode.BadRequest); }
            catch (FileNotFoundException ex) { response = FormatResponseForExceptionAsText(ex, CustomExceptionTypes.FileNotFoundException, response); }
            catch (DirectoryNotFoundException ex) { response = FormatResponseForExceptionAsText(ex, CustomExceptionTypes.DirectoryNotFoundException, response); }
            catch (Exception ex) { response = FormatResponseForExceptionAsText(ex, CustomExceptionTypes.Exception, response); }
            return response;
        }
        /// <summary>
        /// Builds the JSON error reply, in which the HTTP status and the model's status_code hold
        /// the same number. The message goes into the body and, flattened, into a header. Defaults
        /// are "error" and 500. For example, a CustomException "Qty missing" gives HTTP 400 and a
        /// body with status "warning", status_code 400 and message "Qty missing".
        /// </summary>
        private HttpResponseMessage FormatResponseForExceptionAsObject(Exception ex, int ExceptionCode, String message, HttpResponseMessage httpResponseMessage, String status_message = "error", HttpStatusCode status_code = HttpStatusCode.InternalServerError)
        {
            httpResponseMessage.StatusCode = status_code;
            // Only the general Exception code replaces the caller's status word with the text from
            // GetGeneralErrorMessage; every other code keeps the status_message passed in.
            if (ExceptionCode == CustomExceptionTypes.Exception) status_message = PelnoLor.GetGeneralErrorMessage(ex);
            ZealRestApiResponseDataModel resp = new ZealRestApiResponseDataModel();
            resp.status = status_message;
            resp.status_code = (int)httpResponseMessage.StatusCode;
            resp.message = message;
            httpResponseMessage.Content = new StringContent(JsonConvert.SerializeObject(resp));
            httpResponseMessage.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            // error_type lets clients tell a JSON model reply ("model_resp") from a plain-text one
            // ("text"). error_obj_code holds the CustomExceptionTypes value.
            httpResponseMessage.Content.Headers.Add("error_type", "model_resp");
            httpResponseMessage.Content.Headers.Add("error_obj_code", ExceptionCode.ToString());
            // Header values cannot hold line breaks, so CR and LF become spaces; a null message
            // passes through as null.
            httpResponseMessage.Content.Headers.Add("error_obj_message", message == null ? message : message.Replace("\r", " ").Replace("\n", " "));
            LogHelper.WriteError(ex.ToString());
            return httpResponseMessage;
        }
        /// <summary>
        /// Builds the plain-text reply: the status is always 500, the body is the general error
        /// text for the exception, and no JSON content type is set. The raw exception message, with
        /// line breaks turned into spaces, appears only in the error_obj_message header.
        /// </summary>
        private HttpResponseMessage FormatResponseForExceptionAsText(Exception ex, int ExceptionCode, HttpResponseMessage httpResponseMessage)
        {
            httpResponseMessage.StatusCode = HttpStatusCode.InternalServerError;
            httpResponseMessage.Content = new StringContent(PelnoLor.GetGeneralErrorMessage(ex));
            httpResponseMessage.Content.Headers.Add("error_type", "text");
            httpResponseMessage.Content.Headers.Add("error_obj_code", ExceptionCode.ToString());
            httpResponseMessage.Content.Headers.Add("error_obj_message", ex.Message.Replace("\r", " ").Replace("\n", " "));
            LogHelper.WriteError(ex.ToString());
            return httpResponseMessage;
        }
        /// <summary>
        /// Undoes layered encoding in three passes: HTML entities first, then URL escapes, then
        /// four entities that URL decoding can expose. For example, "%26amp%3B" contains no entity,
        /// so HtmlDecode leaves it alone; UrlDecode yields "&amp;amp;"; the replace yields "&amp;".
        /// UrlDecode also turns "+" into a space. Null or empty input is returned unchanged.
        /// </summary>
        public static string GetDecodedValue(string val)
        {
            if (string.IsNullOrEmpty(val))
                return val;
            else
            {
                val = HttpUtility.HtmlDecode(val);
                val = HttpUtility.UrlDecode(val);
                val = val.Replace("&#39;", "'");
                val = val.Replace("&amp;", "&");
                val = val.Replace("&lt;", "<");
                val = val.Replace("&gt;", ">");
                return val;
            }
        }
        /// <summary>
        /// Writes one row to the usage history table through TransactionHandler. A non-empty
        /// UnknownCaller marks the row inactive with call type "unknown". GetTotalHitsOnApi skips
        /// inactive rows, so rejected calls from unlisted IPs never count toward a rate limit.
        /// </summary>
        private static void InsertAPIUsageHistory(string ApiRoute, object InputParameters, string UnknownCaller = null)
        {
            TransactionHandler transHandler = new TransactionHandler();
            TransactionHandler.TransactionBody Trans = delegate (OracleCommand command)
            {
                // The next serial is max + 1, or 1 when the table is empty. It is computed inside
                // the same transaction as the insert, under a table lock held until commit.
                DB.ExecuteDML("lock table SM_API_USAGE_HIST_T in share row exclusive mode", new OracleParameter[0], command);
                string SqlQuery = "select " + FenleRex.DordaTia.Utils.DBSyntax.IsNull("max(SERIAL_NO)", "0") + "+1 from SM_API_USAGE_HIST_T ";
                DataTable DT = DB.ExecuteQuery(SqlQuery, command);
                int SerialNo = Convert.ToInt32(DT.Rows[0][0].ToString());
                string user = null;
                try
                {
                    // If reading the user name fails, the error is ignored and the row is written
                    // with a null CREATED_BY.
                    user = UserGlobals.GetUserName();
                }
                catch (Exception) { }
                string parameters = JsonConvert.SerializeObject(InputParameters);
                // The serialized input is capped; for example, 5000 characters of JSON keep only
                // the first 3999.
                if (parameters.Length > 4000) parameters = parameters.Substring(0, 3999);
                List<OracleParameter> NormParams = new List<OracleParameter>();
                NormParams.Add(new OracleParameter("SERIAL_NO", SerialNo));
                NormParams.Add(new OracleParameter("API_URL", ApiRoute));
                NormParams.Add(new OracleParameter("INPUT_PARAMETERS", parameters));
                NormParams.Add(new OracleParameter("IP_ADDRESS", PelnoLor.GetIPAddress()));
                NormParams.Add(new OracleParameter("OTHER_INFO", PelnoLor.GetBrowserDetails()));
                NormParams.Add(new OracleParameter("CREATED_BY", user));
                NormParams.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                if (!string.IsNullOrEmpty(UnknownCaller))
                {
                    NormParams.Add(new OracleParameter("ACTIVE", "N"));
                    NormParams.Add(new OracleParameter("CALL_TYPE", "unknown"));
                }
                else NormParams.Add(new OracleParameter("ACTIVE", "Y"));
                SqlQuery = DB.GetInsertQueryFromParam("SM_API_USAGE_HIST_T", NormParams.ToArray());
                DB.ExecuteDML(SqlQuery, NormParams.ToArray(), command);
            };
            transHandler.ExecuteTransaction(Trans); // new DB Commit Transaction Handling
        }
        /// <summary>
        /// Counts every active row for this IP and route with no time window, so a limit caps the
        /// total number of recorded calls rather than a rate per period. A NULL ACTIVE value counts
        /// as active through nvl.
        /// </summary>
        private static int GetTotalHitsOnApi(string ApiRoute, string IPAddress)
        {
            StringBuilder query = new StringBuilder(" select count(*) from SM_API_USAGE_HIST_T where IP_ADDRESS=:IP_ADDRESS and API_URL=:API_URL and nvl(ACTIVE,'Y') = 'Y' ");
            DataTable DT = DB.ExecuteQuery(query.ToString(), new OracleParameter("IP_ADDRESS", IPAddress), new OracleParameter("API_URL", ApiRoute));
            return Convert.ToInt32(DT.Rows[0][0].ToString());
        }
        /// <summary>
        /// A route with no whitelist rows is open to every IP with no limit. Otherwise the caller's
        /// IP must match at least one row; if none matches, the attempt is recorded as unknown and
        /// a ZealIPAccessException is thrown.
        /// </summary>
        private static void CheckForWhileListIPAndRateLimit(string ApiRoute, object InputParameters)
        {
            string IPAddress = PelnoLor.GetIPAddress();
            StringBuilder query = new StringBuilder(" select * from SM_API_IP_WHITELIST_T where API_URL=:API_URL ");
            DataTable DT = DB.ExecuteQuery(query.ToString(), new OracleParameter("API_URL", ApiRoute));
            if (DT.Rows.Count > 0)
            {
                bool FoundFlag = false;
                foreach (DataRow DR in DT.Rows)
                {
                    int RateLimitAllowed = DR["RATE_LIMIT"].ToString().ToInt32();
                    string ConfiguredIPAddress = DR["IP_ADDRESS"].ToString();
                    if (ConfiguredIPAddress == IPAddress)
                    {
                        FoundFlag = true;
                        // A RATE_LIMIT of 0 means the matching IP has no limit on this route.
                        if (RateLimitAllowed != 0) // i.e. is rate limited
                        {
                            int TotalHits = GetTotalHitsOnApi(ApiRoute, IPAddress);
                            // With a limit of 3, three recorded calls give a count of 3, so the
                            // fourth request is rejected before it is recorded. When several rows
                            // match the same IP, each one is checked, so the smallest non-zero
                            // limit applies.
                            if (TotalHits >= RateLimitAllowed) throw new ZealRateLimitException("Rate Limit Exceeded, Too Many Requests");
                        }
                    }
                }
                if (!FoundFlag)
                {
                    InsertAPIUsageHistory(ApiRoute, InputParameters, "Unknown");
                    throw new ZealIPAccessException("Unauthorized");
                }
            }
        }
    }
}
