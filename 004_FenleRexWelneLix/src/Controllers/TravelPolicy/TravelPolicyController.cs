/*
 * Exposes the travel policy workflow as POST endpoints, each of which wraps its work in a
 * RestApiHandler.ControllerLogic delegate and hands that delegate to RestApi.GetResponse, which
 * produces the HttpResponseMessage. Read endpoints receive a CommonParamsDataModelForPost and copy
 * its generic fields o, a, b and p1 to p6 into a TravelModel, CommonParamsDataModel or
 * TravelInvoiceDetailModel. They then return whatever the matching TravelPolicyService method
 * returns. Write endpoints receive a bound TravelModel, call the service, and return a fixed
 * confirmation string once that call completes without throwing. The controller keeps no state
 * beyond the handler and service instances it creates.
 */
using System;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.WelneLix.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Travel;
using System.Security.AccessControl;
using FenleRex.WelneLix.Services.Travel;
using FenleRex.BelvaVia.Models;
namespace FenleRex.WelneLix.Controllers.TravelPolicy
{
    /// <summary>
    /// Every action is an HTTP POST with an attribute route under api/TravelPolicy. Which generic
    /// field feeds which model property changes from action to action, so clients and this class
    /// must agree on positions. For example, BranchId comes from b in
    /// GetTravelPolicyDataAgainstAgent, from p1 in GetLookUp, from p2 in CheckHeaderLockFlag and
    /// from p6 in GetLookUpForTravelPolicy.
    /// </summary>
    public class TravelPolicyController : ApiController
    {
        /// <summary>
        /// Created together with the controller instance. Web API by default builds a new
        /// controller for each request, so this handler and the service below are not shared across
        /// requests.
        /// </summary>
        private RestApiHandler RestApi = new RestApiHandler();
        /// <summary>
        /// Every action forwards to this single service instance. The field has no access modifier,
        /// so it is private to the class.
        /// </summary>
        TravelPolicyService Service = new TravelPolicyService();
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/ClearPolicy")]

        public HttpResponseMessage ClearPolicy(TravelModel model)
        {
            // The service call sits inside the delegate, so it runs only when GetResponse invokes
            // cl, and anything it throws is raised from inside that invocation.
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                Service.ClearPolicy(model);
                // This fixed text is the payload whenever ClearPolicy returns. Nothing the service
                // produces is passed back to the caller.
                return "Updated Travel Policy.";
            };
            // Every action ends the same way: GetResponse receives the delegate and returns the
            // HttpResponseMessage sent to the client.
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/GetLookUpForTravelPolicy")]
        public HttpResponseMessage GetLookUpForTravelPolicy(CommonParamsDataModelForPost record)
        {
            // o and a become OrgId and AppId, and p6 supplies BranchId. p1 through p5 are copied
            // as they arrive into the date range, the passport number and the two policy number
            // fields, so an empty search field reaches the service unchanged.
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                TravelModel model = new TravelModel();
                // ToInt32 here is the extension method brought in by the FenleRex.DordaTia.Utils
                // import, not Convert.ToInt32. Both forms appear in this class, so empty or
                // malformed input is not necessarily handled the same way everywhere.
                model.OrgId = record.o.ToInt32();
                model.AppId = record.a.ToInt32();
                model.BranchId = record.p6.ToInt32();
                // FROM_DATE and TO_DATE receive the raw values with no parsing. Any date format
                // handling is left to GetLookUpForTravelPolicy.
                model.FROM_DATE = record.p1;
                model.TO_DATE = record.p2;
                model.PASSPORT_NUMBER = record.p3;
                model.PolicyNo = record.p4;
                model.S_POLICY_NUMBER = record.p5;
                return Service.GetLookUpForTravelPolicy(model);
            };
            return RestApi.GetResponse(cl);
        }
        [HttpPost, Route("api/TravelPolicy/GetBusinessClass")]
        public HttpResponseMessage GetBusinessClass(CommonParamsDataModelForPost cModel)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                // Only OrgId is filled in. Every other TravelModel property keeps its initial
                // value when GetBusinessClass reads the model.
                TravelModel model = new TravelModel();
                model.OrgId = cModel.o.ToInt32();
                return Service.GetBusinessClass(model);
            };
            return RestApi.GetResponse(cl);
        }
        [HttpPost, Route("api/TravelPolicy/GetSubClass")]
        public HttpResponseMessage GetSubClass(CommonParamsDataModelForPost cModel)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                TravelModel model = new TravelModel();
                model.OrgId = cModel.o.ToInt32();
                // GetSubClass and GetCustomFormData share a layout in which p1 is the business
                // class code. GetCustomFormData also reads the sub class code from p2.
                model.B_CLASS_CODE = cModel.p1;
                return Service.GetSubClass(model);
            };
            return RestApi.GetResponse(cl);
        }
        [HttpPost, Route("api/TravelPolicy/GetCustomFormData")]
        public HttpResponseMessage GetCustomFormData(CommonParamsDataModelForPost cModel)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                TravelModel model = new TravelModel();
                model.OrgId = cModel.o.ToInt32();
                model.B_CLASS_CODE = cModel.p1;
                model.SUB_CLASS_CODE = cModel.p2;
                return Service.GetCustomFormData( model);
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/GetSavedFamilyInfo")]
        public HttpResponseMessage GetSavedFamilyInfo(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                // OrgId goes through Convert.ToInt32 and p3 through the extension method, while p1
                // and p2 stay as given.
                int OrgId = Convert.ToInt32(record.o);
                string p1 = record.p1;
                string p2 = record.p2;
                int p3 = record.p3.ToInt32();
                // The arguments are ordered OrgId, the converted p3, then p1 and p2. The integer
                // taken from the third generic field is therefore the second argument.
                return Service.GetSavedFamilyInfo(OrgId, p3, p1, p2);
            };
            return RestApi.GetResponse(cl);
        }
        [HttpPost, Route("api/TravelPolicy/GetLookUpForStatus")]
        public HttpResponseMessage GetLookUpForStatus(CommonParamsDataModelForPost cModel)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                // The values are passed through untouched, so any conversion of o, a, b, p1 and p2
                // is left to GetLookUpForStatus.
                return Service.GetLookUpForStatus(cModel.o, cModel.a, cModel.b, cModel.p1, cModel.p2);
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/GetBeneficaries")]
        public HttpResponseMessage GetBeneficaries(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                // o, p1 and p2 are forwarded unconverted, in that order.
                return Service.GetBeneficaries(record.o, record.p1, record.p2);
            };
            return RestApi.GetResponse(cl);
        }
        [HttpPost, Route("api/TravelPolicy/GetUserRole")]
        public HttpResponseMessage GetUserRole(CommonParamsDataModelForPost cModel)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                // GetRoleOfTheUser receives only a, and no other field of the request is read.
                return Service.GetRoleOfTheUser(cModel.a);
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost]
        [Route("api/TravelPolicy/GetTravelPolicyDataAgainstAgent")]
        public HttpResponseMessage GetTravelPolicyDataAgainstAgent(CommonParamsDataModelForPost cModel)
        {
            RestApiHandler.ControllerLogic cl = delegate ()

            {
                // The agent query takes BranchId from b, the agent id as text from p1, and the
                // date range as text from p2 and p3.
                TravelModel model = new TravelModel();
                model.OrgId = Convert.ToInt32(cModel.o);
                model.BranchId = Convert.ToInt32(cModel.b);
                model.AGENT_ID = cModel.p1;
                model.FROM_DATE = cModel.p2;
                model.TO_DATE = cModel.p3;
                return Service.GetTravelPolicyDataAgainstAgent(model);
            };
            return RestApi.GetResponse(cl);
        }

        [Authorize]
        [HttpPost]
        [Route("api/TravelPolicy/GetTravelReceiptDataAgainstAgent")]
        public HttpResponseMessage GetTravelReceiptDataAgainstAgent(CommonParamsDataModelForPost cModel)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                // The receipt query has the same layout as the policy query above, except that p2
                // and p3 are converted to INVOICE_NO and PR_NO instead of being passed as dates.
                // If either holds text that is not a whole number, Convert.ToInt32 throws inside
                // the delegate before the service is called.
                TravelModel model = new TravelModel();
                model.OrgId = Convert.ToInt32(cModel.o);
                model.BranchId = Convert.ToInt32(cModel.b);
                model.AGENT_ID = cModel.p1;
                model.INVOICE_NO = Convert.ToInt32(cModel.p2);
                model.PR_NO = Convert.ToInt32(cModel.p3);
                return Service.GetTravelReceiptDataAgainstAgent(model);
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost]
        [Route("api/TravelPolicy/GetLookUp")]
        public HttpResponseMessage GetLookUp(CommonParamsDataModelForPost cModel)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                TravelModel model = new TravelModel();
                model.OrgId = Convert.ToInt32(cModel.o);
                // Here BranchId comes from p1, not b. GetApprovedAgents below uses the same
                // layout.
                model.BranchId = Convert.ToInt32(cModel.p1);
 
                return Service.GetLookUp(model);
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost]
        [Route("api/TravelPolicy/GetApprovedAgents")]
        public HttpResponseMessage GetApprovedAgents(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                TravelModel model = new TravelModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.BranchId = Convert.ToInt32(record.p1);
                return Service.GetApprovedAgents(model);
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/LoadTravelInvoiceDetailGrid")]
        public HttpResponseMessage LoadTravelInvoiceDetailGrid(CommonParamsDataModelForPost cModel)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                // The grid loader receives OrgId from o, BranchId from b and INVOICE_NO from p1.
                // For o "1", b "2" and p1 "15", the model carries 1, 2 and 15.
                TravelModel Model = new TravelModel();
                Model.OrgId = Convert.ToInt32(cModel.o);
                Model.BranchId = Convert.ToInt32(cModel.b);
                Model.INVOICE_NO = Convert.ToInt32(cModel.p1);
                return Service.LoadTravelInvoiceDetailGrid(Model);
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/GetSavedData")]
        public HttpResponseMessage GetSavedData(CommonParamsDataModelForPost cModel)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                // Uses TravelInvoiceDetailModel, whose organisation property is ORG_ID rather than
                // OrgId. Only ORG_ID and AGENT_ID are set.
                TravelInvoiceDetailModel Model = new TravelInvoiceDetailModel();
                Model.ORG_ID = Convert.ToInt32(cModel.o);
                Model.AGENT_ID = cModel.p1;
                return Service.GetSavedData(Model);
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/LoadTravelPRDetailGrid")]
        public HttpResponseMessage LoadTravelPRDetailGrid(CommonParamsDataModelForPost cModel)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                TravelModel Model = new TravelModel();
                Model.OrgId = Convert.ToInt32(cModel.o);
                Model.BranchId = Convert.ToInt32(cModel.b);
                // p1 is the PR number and p2 the invoice number. GetTravelReceiptDataAgainstAgent
                // instead reads the invoice number from p2 and the PR number from p3.
                Model.PR_NO = Convert.ToInt32(cModel.p1);
                Model.INVOICE_NO = Convert.ToInt32(cModel.p2);
                return Service.LoadTravelPRDetailGrid(Model);
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/SaveTravelInvoiceDetail")]

        public HttpResponseMessage SaveTravelInvoiceDetail(TravelModel model)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                // The bound TravelModel goes to the service exactly as received, with nothing
                // added by the controller.
                Service.SaveTravelInvoiceDetail(model);
                return "Add to Detail Sucessfully";
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/AllowOverAgeForPolicy")]
        public HttpResponseMessage AllowOverAgeForPolicy(CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                // o, b and p1 are passed unconverted. The confirmation text is returned only after
                // the call completes.
                Service.AllowOverAgeForPolicy(model.o, model.b, model.p1);
                return "Over / Under Age allowed for this policy";
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/SaveTravelPRDetail")]

        public HttpResponseMessage SaveTravelPRDetail(TravelModel model)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                // The confirmation is returned only if SaveTravelPRDetail returns without
                // throwing.
                Service.SaveTravelPRDetail(model);
                return "Add to Detail Sucessfully";
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/DeleteInvoiceDetail")]

        public HttpResponseMessage DeleteInvoiceDetail(TravelModel model)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                // The whole bound model is handed to DeleteTravelInvoiceDetail, so the client
                // supplies whatever keys the service uses.
                Service.DeleteTravelInvoiceDetail(model);
                return "Deleted Sucessfully";
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/UpdateInvoicePostTag")]

        public HttpResponseMessage UpdateInvoicePostTag(TravelModel model)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                // The post tag update receives the bound model as is. The reply text does not
                // depend on anything the service does.
                Service.UpdateInvoicePostTag(model);
                return "Posted Sucessfully";
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/DeleteInvoice")]

        public HttpResponseMessage DeleteInvoice(TravelModel model)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                // The reply is the same fixed text for every DeleteInvoice call that completes.
                Service.DeleteInvoice(model);
                return "Invoice Deleted Successfuly ";
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/DeletePR")]

        public HttpResponseMessage DeletePR(TravelModel model)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                // The reply text is returned for every DeletePR call that completes without
                // throwing.
                Service.DeletePR(model);
                return "Invoice Deleted Successfuly ";
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/UnlockPR")]

        public HttpResponseMessage UnlockPR(TravelModel model)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                // UnlockPR receives the bound model unchanged.
                Service.UnlockPR(model);
                return "Invoice unlocked Successfuly ";
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/ClearPR")]

        public HttpResponseMessage ClearPR(TravelModel model)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                // ClearPR receives the bound model unchanged, and the reply text is fixed.
                Service.ClearPR(model);
                return "Invoice setteled Successfuly ";
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/DeleteTravelPRDetail")]

        public HttpResponseMessage DeleteTravelPRDetail(TravelModel model)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                // The same fixed reply as DeleteInvoiceDetail is used here.
                Service.DeleteTravelPRDetail(model);
                return "Deleted Sucessfully";
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/CheckHeaderLockFlag")]

        public HttpResponseMessage CheckHeaderLockFlag(CommonParamsDataModelForPost cModel)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                // For invoice lock checks, p1 is the invoice number and p2 the branch, unlike the
                // grid loaders, which take the branch from b.
                TravelModel Model = new TravelModel();
                Model.OrgId = Convert.ToInt32(cModel.o);
                Model.INVOICE_NO = Convert.ToInt32(cModel.p1);
                Model.BranchId = Convert.ToInt32(cModel.p2);
                return Service.CheckHeaderLockFlag(Model);
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost]
        [Route("api/TravelPolicy/CheckHeaderLockFlagPR")]

        public HttpResponseMessage CheckHeaderLockFlagPR(CommonParamsDataModelForPost cModel)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                // The PR variant mirrors this, with p1 as PR_NO and p2 as BranchId. Here p2 is
                // converted through the extension method rather than Convert.ToInt32.
                TravelModel model = new TravelModel();
                model.OrgId = Convert.ToInt32(cModel.o);
                model.PR_NO = Convert.ToInt32(cModel.p1);
                model.BranchId = cModel.p2.ToInt32();
                return Service.CheckHeaderLockFlagPR(model);
            };
            return RestApi.GetResponse(cl);
        }
        //API For Getting Data To Before Edinting From Detail List For Travel Policy Screen 
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/GetSavedInvoiceHeader")]

        public HttpResponseMessage GetSavedInvoiceHeader(CommonParamsDataModelForPost cModel)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                // Uses the same layout as CheckHeaderLockFlag (o organisation, p1 invoice number,
                // p2 branch), so one request body fits both calls.
                TravelModel model = new TravelModel();
                model.OrgId = Convert.ToInt32(cModel.o);
                model.INVOICE_NO = Convert.ToInt32(cModel.p1);
                model.BranchId = cModel.p2.ToInt32();
                return Service.GetSavedInvoiceHeader(model);
            };
            return RestApi.GetResponse(cl);
        }
        [HttpPost, Route("api/TravelPolicy/CustomQueryTravelPlanPrice")]

        public HttpResponseMessage CustomQueryTravelPlanPrice(CommonParamsDataModelForPost cModel)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                // o, a, b and p1 are forwarded raw, and any parsing happens in
                // CustomQueryTravelPlanPrice.
                return Service.CustomQueryTravelPlanPrice(cModel.o, cModel.a, cModel.b, cModel.p1);
            };
            return RestApi.GetResponse(cl);
        }
        ///API For Gettting Data To Before Editing From PR List For Travel Policy Screen 
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/GetSavedPRHeader")]

        public HttpResponseMessage GetSavedPRHeader(CommonParamsDataModelForPost cModel)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                // The branch comes from b here, whereas CheckHeaderLockFlagPR reads it from p2. A
                // body built for one of these calls therefore does not carry the branch where the
                // other looks for it.
                TravelModel model = new TravelModel();
                model.OrgId = Convert.ToInt32(cModel.o);
                model.BranchId = Convert.ToInt32(cModel.b);
                model.PR_NO = Convert.ToInt32(cModel.p1);
                return Service.GetSavedPRHeader(model);
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/GetLookUpForEntry")]

        public HttpResponseMessage GetLookUpForEntry(CommonParamsDataModelForPost cModel)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                // Builds a CommonParamsDataModel rather than a TravelModel. Only OrgId and AgentId
                // are set, with AgentId taken as text from p1.
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(cModel.o);
                model.AgentId = cModel.p1;

                return Service.GetLookUpForEntry(model);
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/LoadLookUpForEntry")]

        public HttpResponseMessage LoadLookUpForEntry(CommonParamsDataModelForPost cModel)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                // Sends the same two values as GetLookUpForEntry, plus BranchId from p2 and AppId
                // from a.
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(cModel.o);
                model.AgentId = cModel.p1;
                model.BranchId = cModel.p2.ToInt32();
                model.AppId = Convert.ToInt32(cModel.a);

                return Service.LoadLookUpForEntry(model);
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/UpdateTravelPolicyPRTag")]
        public HttpResponseMessage UpdateTravelPolicyPRTag(TravelModel model)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                // The PR tag update receives the bound model unchanged, and the reply text is
                // fixed.
                Service.UpdateTravelPolicyPRTag(model);
                return "Posted Sucessfully";
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/UpdatePRClearanceTag")]

        public HttpResponseMessage UpdatePRClearanceTag(TravelModel model)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                // The confirmation follows only a completed UpdatePRClearanceTag call.
                Service.UpdatePRClearanceTag(model);
                return "Cleared Sucessfully";
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/GetInvoiceDataAgainstAgent")]

        public HttpResponseMessage GetInvoiceDataAgainstAgent(CommonParamsDataModelForPost cModel)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                // Only OrgId, BranchId from b and AGENT_ID from p1 are set. Unlike
                // GetTravelPolicyDataAgainstAgent, no date range is sent.
                TravelModel model = new TravelModel();
                model.OrgId = Convert.ToInt32(cModel.o);
                model.BranchId = Convert.ToInt32(cModel.b);
                model.AGENT_ID = cModel.p1;

                return Service.GetInvoiceDataAgainstAgent(model);
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/GetValueSetValueData")] 
        public HttpResponseMessage GetValueSetValueData(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                TravelModel model = new TravelModel();
                // Sets ORG_ID rather than OrgId, so OrgId keeps its initial value and
                // GetValueSetValueData sees the organisation only through ORG_ID.
                model.ORG_ID = Convert.ToInt32(record.o);
                return Service.GetValueSetValueData(model);
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/GetPlans")]
        public HttpResponseMessage GetPlans(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                TravelModel model = new TravelModel();
                // p1 is read as USER_ID and p2 as BranchId, so the plan list is requested for a
                // given user and branch.
                model.USER_ID = Convert.ToInt32(record.p1);
                model.OrgId = Convert.ToInt32(record.o);
                model.BranchId = Convert.ToInt32(record.p2);
                return Service.GetPlans(model);
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/GetPlanNoOfDays")]
        public HttpResponseMessage GetPlanNoOfDays(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                TravelModel model = new TravelModel();
                model.OrgId = Convert.ToInt32(record.o);
                // The outer Convert.ToInt32 receives the extension method's result as its input.
                // Whatever the extension does with empty or malformed text therefore decides the
                // value, and b and a are handled the same way.
                model.plan = Convert.ToInt32(record.p1.ToInt32());
                model.BranchId = Convert.ToInt32(record.b.ToInt32());
                model.AppId = Convert.ToInt32(record.a.ToInt32());
                return Service.GetPlanNoOfDays(model);
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/GetPlanInformation")]

        public HttpResponseMessage GetPlanInformation(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                TravelModel model = new TravelModel();
                model.OrgId = Convert.ToInt32(record.o);
                // The branch is taken from p2 here, whereas GetPlanNoOfDays reads it from b.
                model.plan = Convert.ToInt32(record.p1);
                model.BranchId = Convert.ToInt32(record.p2);
                return Service.GetPlanInformation(model);
            };
            return RestApi.GetResponse(cl);
        }
        [Authorize]
        [HttpPost, Route("api/TravelPolicy/GetContributionAmount")]

        public HttpResponseMessage GetContributionAmount(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic cl = delegate ()
            {
                TravelModel model = new TravelModel();
                // p1 is the plan, p2 the number of days and p3 the sub class code, all converted
                // with the extension method. No BranchId or AppId is set for the contribution
                // lookup.
                model.OrgId = record.o.ToInt32();
                model.plan = record.p1.ToInt32();
                model.no_of_days = record.p2.ToInt32();
                model.SubClassCode = record.p3.ToInt32();
                return Service.GetContributionAmount(model);
            };
            return RestApi.GetResponse(cl);
        }


    }
}
