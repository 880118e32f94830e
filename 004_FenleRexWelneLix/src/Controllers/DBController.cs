/*
 * Exposes generic authorized data endpoints: reads through DBService driven by posted fragments
 * p1..p4, and secure save, update and delete of SaveDataModel records. Read endpoints decode each
 * fragment, reject it through SanitizeVal if it holds SQL keywords, expand its ~pN tokens through
 * ReplaceParams, clean the field-name fragments with Sanitizer.SanitizeFieldName, then call a
 * PrepareAndGet method. Write endpoints may swap the service field for a DBService subclass named
 * by the decrypted child_class, then map the outcome or exception type to a status string. Every
 * action runs as a delegate passed to RestApiHandler.GetResponse.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Controllers
{
    public class DBController : ApiController
    {
        /// <summary>
        /// Write endpoints can replace this instance with a subclass, so later calls on the same
        /// controller instance use the replacement.
        /// </summary>
        DBService service = new DBService();
        RestApiHandler RestApi = new RestApiHandler();
        [Authorize]
        [HttpPost]
        [Route("api/DB/GetData")]
        public HttpResponseMessage GetData(Models.CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                // Decoding comes first so the keyword checks and token expansion see the real
                // text.
                model.p1 = RestApiHandler.GetDecodedValue(model.p1);
                model.p2 = RestApiHandler.GetDecodedValue(model.p2);
                model.p3 = RestApiHandler.GetDecodedValue(model.p3);
                SanitizeVal(model.p1);
                SanitizeVal(model.p2);
                SanitizeVal(model.p3);
                // When p1 is "cq", no fragment is passed through ReplaceParams; each goes on only
                // decoded and checked.
                if (model.p1 != "cq")
                {
                    model.p1 = ReplaceParams(model.p1);
                    model.p2 = ReplaceParams(model.p2);
                    model.p3 = ReplaceParams(model.p3);
                }
                // A lone space means no columns were given and becomes "*". For example, p3 "~p5"
                // expands to " " in ReplaceParams, and then to "*".
                if (model.p3 == " ")
                    model.p3 = "*";
                model.p2 = Sanitizer.SanitizeFieldName(model.p2, true);
                model.p3 = Sanitizer.SanitizeFieldName(model.p3, true);
                // GetData has no fourth fragment, so null is passed where GetDataNew passes p4.
                return service.PrepareAndGetData(model.p1, model.p2, model.p3, null);
            };

            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/DB/GetDataNew")]
        public HttpResponseMessage GetDataNew(Models.CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                model.p1 = RestApiHandler.GetDecodedValue(model.p1);
                model.p2 = RestApiHandler.GetDecodedValue(model.p2);
                model.p3 = RestApiHandler.GetDecodedValue(model.p3);
                model.p4 = RestApiHandler.GetDecodedValue(model.p4);
                SanitizeVal(model.p1);
                SanitizeVal(model.p2);
                SanitizeVal(model.p3);
                SanitizeVal(model.p4);
                if (model.p1 != "cq")
                {
                    model.p1 = ReplaceParams(model.p1);
                    model.p2 = ReplaceParams(model.p2);
                    model.p3 = ReplaceParams(model.p3);
                    model.p4 = ReplaceParams(model.p4);
                }
                if (model.p3 == " ")
                    model.p3 = "*";
                model.p2 = Sanitizer.SanitizeFieldName(model.p2, true);
                model.p3 = Sanitizer.SanitizeFieldName(model.p3, true);
                return service.PrepareAndGetData(model.p1, model.p2, model.p3, model.p4);
            };

            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/DB/GetDataNewSecure")]
        public HttpResponseMessage GetDataNewSecure(Models.CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                model.p1 = RestApiHandler.GetDecodedValue(model.p1);
                model.p2 = RestApiHandler.GetDecodedValue(model.p2);
                model.p3 = RestApiHandler.GetDecodedValue(model.p3);
                model.p4 = RestApiHandler.GetDecodedValue(model.p4);
                SanitizeVal(model.p1);
                SanitizeVal(model.p2);
                SanitizeVal(model.p3);
                SanitizeVal(model.p4);
                // Unlike GetDataNew, p1 is never token-expanded here, even when it is not "cq"; it
                // reaches the service only decoded and checked.
                model.p2 = ReplaceParams(model.p2);
                model.p3 = ReplaceParams(model.p3);
                model.p4 = ReplaceParams(model.p4);
                if (model.p3 == " ")
                    model.p3 = "*";
                model.p2 = Sanitizer.SanitizeFieldName(model.p2, true);
                model.p3 = Sanitizer.SanitizeFieldName(model.p3, true);
                return service.PrepareAndGetDataSecure(model.p1, model.p2, model.p3, model.p4);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/DB/GetDataForDBControls")]
        public HttpResponseMessage GetDataForDBControls(Models.CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                model.p1 = RestApiHandler.GetDecodedValue(model.p1);
                model.p2 = RestApiHandler.GetDecodedValue(model.p2);
                model.p3 = RestApiHandler.GetDecodedValue(model.p3);
                model.p4 = RestApiHandler.GetDecodedValue(model.p4);
                SanitizeVal(model.p1);
                SanitizeVal(model.p2);
                SanitizeVal(model.p3);
                SanitizeVal(model.p4);
                model.p2 = ReplaceParams(model.p2);
                model.p3 = ReplaceParams(model.p3);
                model.p4 = ReplaceParams(model.p4);
                if (model.p3 == " ")
                    model.p3 = "*";
                model.p2 = Sanitizer.SanitizeFieldName(model.p2, true);
                model.p3 = Sanitizer.SanitizeFieldName(model.p3, true);
                // p5 goes to the service as posted: it is not decoded, checked or expanded.
                return service.PrepareAndGetDataForDBControls(model.p1, model.p2, model.p3, model.p4, model.p5);

            };

            return RestApi.GetResponse(controllerLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("api/DB/SaveDataSecure")]
        public HttpResponseMessage SaveDataSecure(SaveDataModel record)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate
            {

                ZealRestApiResponseDataModel apiResponse = new ZealRestApiResponseDataModel();
                try
                {
                    // A non-empty child_class is decrypted into a type name and instantiated. If
                    // the type is not found, or does not derive from DBService, the resulting
                    // exception falls into the general catch and yields status "error".
                    if (record.child_class != null && record.child_class.Length > 0)
                    {
                        record.child_class = ZealEncryption.Decrypt(record.child_class);
                        service = (DBService)Activator.CreateInstance(System.Type.GetType(record.child_class));
                        // The subclass gets its dependent services set up before SaveSecure uses
                        // it.
                        service.InitializeOtherServices();
                    }
                    // The table name is cleaned with the flag false, while the read endpoints pass
                    // true for column fragments.
                    record.TableName = Sanitizer.SanitizeFieldName(record.TableName, false);
                    record = service.SaveSecure(record);
                    apiResponse.status = "success";
                    apiResponse.data = Newtonsoft.Json.JsonConvert.SerializeObject(record);
                    apiResponse.message = "Record Saved Successfully";
                    // A message set by the service replaces the default success text.
                    if (!string.IsNullOrEmpty(record.Message))
                        apiResponse.message = record.Message;
                }
                catch (CustomExceptionYesNo ex)
                {
                    // CustomExceptionYesNo maps to status "confirm" and must stay ahead of the
                    // CustomException catch if it derives from it; the record goes back with the
                    // message.
                    LogHelper.WriteError(ex);
                    apiResponse.status = "confirm";
                    apiResponse.data = Newtonsoft.Json.JsonConvert.SerializeObject(record);
                    apiResponse.message = ex.Message;
                    record.Message = ex.Message;
                }
                catch (CustomException ex)
                {
                    // A CustomException becomes status "warning" carrying its own message, not the
                    // general error text.
                    LogHelper.WriteError(ex);
                    apiResponse.status = "warning";
                    apiResponse.data = Newtonsoft.Json.JsonConvert.SerializeObject(record);
                    apiResponse.message = ex.Message;
                    record.Message = ex.Message;
                }
                catch (Oracle.ManagedDataAccess.Client.OracleException ex)
                {
                    // Only the save endpoint has this Oracle catch. Oracle error number 1 is a
                    // unique-constraint violation, reported as a duplicate-record warning; other
                    // Oracle errors keep the general message.
                    apiResponse.message = PelnoLor.GetGeneralErrorMessage(ex);
                    record.Message = PelnoLor.GetGeneralErrorMessage(ex);
                    LogHelper.WriteError(ex);
                    if (ex.Number == 1)
                    {
                        apiResponse.message = "Record Already Exists With Entered Data";
                        record.Message = "Record Already Exists With Entered Data";
                    }
                    apiResponse.status = "warning";
                    apiResponse.data = Newtonsoft.Json.JsonConvert.SerializeObject(record);
                }
                catch (Exception ex)
                {
                    // Any other failure becomes status "error" with the message from
                    // PelnoLor.GetGeneralErrorMessage.
                    LogHelper.WriteError(ex);
                    apiResponse.status = "error";
                    apiResponse.data = Newtonsoft.Json.JsonConvert.SerializeObject(record);
                    apiResponse.message = PelnoLor.GetGeneralErrorMessage(ex);
                    record.Message = PelnoLor.GetGeneralErrorMessage(ex);
                }
                // Every path returns the response model, so this delegate never lets an exception
                // reach GetResponse.
                return apiResponse;
            };

            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/DB/UpdateDataSecure")]
        public HttpResponseMessage UpdateDataSecure(SaveDataModel record)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate
            {

                ZealRestApiResponseDataModel apiResponse = new ZealRestApiResponseDataModel();
                try
                {
                    if (record.child_class != null && record.child_class.Length > 0)
                    {
                        record.child_class = ZealEncryption.Decrypt(record.child_class);
                        service = (DBService)Activator.CreateInstance(System.Type.GetType(record.child_class));
                        service.InitializeOtherServices();
                    }
                    // Update follows the same child_class and table-name steps as save, then calls
                    // UpdateSecure.
                    record.TableName = Sanitizer.SanitizeFieldName(record.TableName, false);
                    record = service.UpdateSecure(record);
                    apiResponse.status = "success";
                    apiResponse.data = Newtonsoft.Json.JsonConvert.SerializeObject(record);
                    apiResponse.message = "Record Updated Successfully";
                    if (!string.IsNullOrEmpty(record.Message))
                        apiResponse.message = record.Message;
                }
                catch (CustomExceptionYesNo ex)
                {
                    LogHelper.WriteError(ex);
                    apiResponse.status = "confirm";
                    apiResponse.data = Newtonsoft.Json.JsonConvert.SerializeObject(record);
                    apiResponse.message = ex.Message;
                    record.Message = ex.Message;
                }
                catch (CustomException ex)
                {
                    LogHelper.WriteError(ex);
                    apiResponse.status = "warning";
                    apiResponse.data = Newtonsoft.Json.JsonConvert.SerializeObject(record);
                    apiResponse.message = ex.Message;
                    record.Message = ex.Message;
                }
                catch (Exception ex)
                {
                    // Oracle exceptions have no separate catch here, so a duplicate key lands in
                    // this catch as "error".
                    LogHelper.WriteError(ex);
                    apiResponse.status = "error";
                    apiResponse.data = Newtonsoft.Json.JsonConvert.SerializeObject(record);
                    apiResponse.message = PelnoLor.GetGeneralErrorMessage(ex);
                    record.Message = PelnoLor.GetGeneralErrorMessage(ex);
                }
                return apiResponse;
            };

            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/DB/DeleteDataSecure")]
        public HttpResponseMessage DeleteDataSecure(SaveDataModel record)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate
            {

                ZealRestApiResponseDataModel apiResponse = new ZealRestApiResponseDataModel();
                try
                {
                    if (record.child_class != null && record.child_class.Length > 0)
                    {
                        record.child_class = ZealEncryption.Decrypt(record.child_class);
                        service = (DBService)Activator.CreateInstance(System.Type.GetType(record.child_class));
                    }
                    record.TableName = Sanitizer.SanitizeFieldName(record.TableName, false);
                    // DeleteSecure returns the record, and it is serialized back to the client
                    // just as in save and update.
                    record = service.DeleteSecure(record);
                    apiResponse.status = "success";
                    apiResponse.data = Newtonsoft.Json.JsonConvert.SerializeObject(record);
                    apiResponse.message = "Record Deleted Successfully";
                    if (!string.IsNullOrEmpty(record.Message))
                        apiResponse.message = record.Message;
                }
                catch (CustomExceptionYesNo ex)
                {
                    LogHelper.WriteError(ex);
                    apiResponse.status = "confirm";
                    apiResponse.data = Newtonsoft.Json.JsonConvert.SerializeObject(record);
                    apiResponse.message = ex.Message;
                    record.Message = ex.Message;
                }
                catch (CustomException ex)
                {
                    LogHelper.WriteError(ex);
                    apiResponse.status = "warning";
                    apiResponse.data = Newtonsoft.Json.JsonConvert.SerializeObject(record);
                    apiResponse.message = ex.Message;
                    record.Message = ex.Message;
                }
                catch (Exception ex)
                {
                    LogHelper.WriteError(ex);
                    apiResponse.status = "error";
                    apiResponse.data = Newtonsoft.Json.JsonConvert.SerializeObject(record);
                    apiResponse.message = PelnoLor.GetGeneralErrorMessage(ex);
                    record.Message = PelnoLor.GetGeneralErrorMessage(ex);
                }
                return apiResponse;
            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Decodes the value once more and throws if its lowercase form contains any listed SQL
        /// keyword fragment. The string parameter is a local copy, so the caller's value never
        /// changes; the only effect is the exception. For example, "name and id" contains " and "
        /// and is blocked. A null value passes.
        /// </summary>
        private void SanitizeVal(string str)
        {
            // Every checked value is written to the debug log before it is tested.
            LogHelper.WriteDebug("Checking value: " + str);
            if (str != null)
                str = RestApiHandler.GetDecodedValue(str);
            if (str != null && (str.ToLower().Contains("select ") || str.ToLower().Contains("delete ") || str.ToLower().Contains("alter ") || str.ToLower().Contains("drop ") || str.ToLower().Contains("insert into ") || str.ToLower().Contains(" and ") || (str.ToLower().Contains("select ") && str.ToLower().Contains(" from ")) || (str.ToLower().Contains("update ") && str.ToLower().Contains(" where ")) || (str.ToLower().Contains("delete ") && str.ToLower().Contains(" where ")) || (str.ToLower().Contains("update ") && str.ToLower().Contains(" set ")) || (str.ToLower().Contains("create ") && str.ToLower().Contains(" function ")) || (str.ToLower().Contains("create ") && str.ToLower().Contains(" procedure ")) || (str.ToLower().Contains("create ") && str.ToLower().Contains(" trigger "))))
                throw new Exception("Value Blocked for Security Reasons");
        }

        [Authorize]
        [HttpPost]
        [Route("api/DB/GetMandatoryFields")]
        public HttpResponseMessage GetFromGeneralParameterNumberBased(Models.DTO.CommonParamsOrgDTO PostModel)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                // p1 is taken as the table name as posted, with no decoding, keyword check or
                // token expansion.
                string Table_Name = PostModel.p1;
                DBControlsDataModel Data = new DBControlsDataModel();
                // The service's field list is copied into an array for the md_fields property.
                Data.md_fields = service.GetMandatoryFields(Table_Name).ToArray();
                return Data;
            };
            return RestApi.GetResponse(controllerLogic);

        }
        /// <summary>
        /// Expands a tokenized fragment into SQL text. Raw keywords and underscores are refused, so
        /// they can only arrive as tokens. Null or empty input is returned unchanged.
        /// </summary>
        private string ReplaceParams(string str)
        {
            if (string.IsNullOrEmpty(str))
                return str;
            // Anything without a "~" token is rejected unless it is literally "undefined" or
            // "null", which pass through unchanged.
            if (!str.Contains("~") && str != "undefined" && str != "null")
                throw new Exception("Not a Valid Request");
            // A bare "~p1" means no condition and becomes the empty string.
            if (str == "~p1")
            {
                str = "";
                return str;
            }
            // A ~p1 in a fragment with no spaces and no ~p5 is dropped rather than expanded, so
            // "~p1name" becomes "name".
            if (str.Contains("~p1") && !str.Contains(" ") && !str.Contains("~p5"))
                str = str.Replace("~p1", "");
            // Case-insensitive substring test: any fragment containing "and" anywhere, such as
            // "brand", is rejected too.
            if (str.ToLower().Contains("select") || str.ToLower().Contains("where") || str.ToLower().Contains("and"))
                throw new Exception("Not a Valid Request");
            if (str.Contains("_"))
                throw new Exception("Not a Valid Request");
            // Tokens expand in this order. For example, "~p1~p5x=1" keeps its ~p1 because ~p5 is
            // present, and becomes " where x=1"; "id~p3name" becomes "id,name".
            str = str.Replace("~p1", " where");
            str = str.Replace("~p2", "and");
            str = str.Replace("~p3", ",");
            str = str.Replace("~p4", "select");
            str = str.Replace("~p5", " ");
            // ~p6 is the only way to produce an underscore, since a literal one was refused above.
            str = str.Replace("~p6", "_");
            return str;
        }



    }
}
