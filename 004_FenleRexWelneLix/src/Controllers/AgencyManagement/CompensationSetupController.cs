/*
 * Exposes authorized HTTP POST endpoints for reading, saving and deleting agent compensation setup
 * records, each of which hands its work to one CompensationSetupService. Read actions receive a
 * generic CommonParamsOrgDTO. They convert its positional fields (o, a, p1 to p5) into either a
 * CommonParamsDataModel or an AgentCompensationModel and, in most cases, pass the result through
 * Sanitizer.SanitizeObject before calling the matching service query. Save, insert and delete
 * actions bind an AgentCompensationModel directly, sanitize it before building the delegate, and
 * forward that same instance. Every action wraps its service call in a
 * RestApiHandler.ControllerLogic lambda, and RestApiHandler.GetResponse turns that lambda into the
 * HttpResponseMessage, so parsing and service work run only inside that delegate.
 */
using System;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.AgencyManagement;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Services.AgencyManagement;

//you need to import the namespace of service

namespace FenleRex.WelneLix.Controllers.AgencyManagement
{
    /// <summary>
    /// Each action's Route string is appended to this prefix, so GetKPIType answers at
    /// api/CompensationSetup/GetKPIType. Clients must match these strings exactly, including
    /// spellings such as Persistancy and Persistency that differ between routes. Renaming a C#
    /// method does not move its endpoint, but editing a Route string does.
    /// </summary>
    [RoutePrefix("api/CompensationSetup")]
    public class CompensationSetupController : ApiController
    {
        /// <summary>
        /// A new instance is created with each controller instance, and ASP.NET Web API builds a
        /// new controller for each request by default. Every request therefore reaches the service
        /// through a fresh object held in this field.
        /// </summary>
        CompensationSetupService Service = new CompensationSetupService(); // you need to create the object of the service like this approach
        /// <summary>
        /// Every action in this class ends by passing its ControllerLogic delegate to GetResponse
        /// on this instance. How results and exceptions become HTTP responses is therefore decided
        /// by RestApiHandler, not by this controller.
        /// </summary>
        RestApiHandler RestApi = new RestApiHandler();
        /// <summary>
        /// Only the organisation id is read from the request: o = "7" yields OrgId 7. Channel,
        /// model, policy and application keep whatever defaults CommonParamsDataModel gives them,
        /// so the service receives them unset.
        /// </summary>
        [Authorize, HttpPost, Route("GetKPIType")]
        public System.Net.Http.HttpResponseMessage GetKPIType(CommonParamsOrgDTO record)
        {
            // The parsing sits inside the lambda rather than before it. A null record, or a value
            // Convert.ToInt32 rejects, therefore raises its exception only when GetResponse
            // invokes this delegate, within whatever handling that method applies.
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // First Parse the incoming request

                CommonParamsDataModel inputs = new CommonParamsDataModel();
                // Convert.ToInt32 returns 0 for a null o. If o holds text, "abc" throws
                // FormatException, and "3000000000" throws OverflowException because it exceeds
                // Int32.MaxValue (2147483647). An absent org id therefore reaches the service as
                // OrgId 0 instead of failing.
                inputs.OrgId = Convert.ToInt32(record.o);
                // Sanitizing runs after every field is assigned, so it sees the final values. It
                // is called for its effect on inputs, and any return value is discarded.
                Sanitizer.SanitizeObject(inputs);
                //mapping manual objects
                return Service.GetKPIType(inputs); // you need to return the object here after getting
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Reads org, channel and model from o, p1 and p2. The a and p3 slots are not read, so an
        /// application or policy value sent by the client has no effect on this query.
        /// </summary>
        [Authorize, HttpPost, Route("GetAllValidationPolicies")]
        public System.Net.Http.HttpResponseMessage GetAllValidationPolicies(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // First Parse the incoming request

                CommonParamsDataModel inputs = new CommonParamsDataModel();
                inputs.OrgId = Convert.ToInt32(record.o);
                // The slot order used here (o org, p1 channel, p2 model), extended with a
                // application and p3 policy, is repeated by most read actions below. A client that
                // swaps p1 and p2 silently gets the other ids, since both convert to int with no
                // range or existence check in this controller.
                inputs.ChannelId = Convert.ToInt32(record.p1);
                inputs.ModelId = Convert.ToInt32(record.p2);

                Sanitizer.SanitizeObject(inputs);
                //mapping manual objects
                return Service.GetAllValidationPolicies(inputs); // you need to return the object here after getting
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// The whole AgentCompensationModel is bound from the request body and forwarded as it is.
        /// There is no field-by-field mapping, unlike the read actions, so every property the
        /// client posts reaches the service.
        /// </summary>
        [Authorize, HttpPost, Route("SaveRecord")]
        public System.Net.Http.HttpResponseMessage SaveRecord(AgentCompensationModel record)
        {
            // Sanitizing happens here, outside the delegate, so anything SanitizeObject throws is
            // raised before GetResponse is reached and outside its handling. The lambda below
            // captures this same record instance, so any in-place change made here is what the
            // service sees.
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.SaveRecord(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Deletion is driven entirely by the fields of the posted model. The service decides which
        /// of them identify the row, and nothing in this action checks that a key is present before
        /// forwarding.
        /// </summary>
        [Authorize, HttpPost, Route("DeleteValidationPolicyRecord")]
        public System.Net.Http.HttpResponseMessage DeleteValidationPolicyRecord(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.DeleteValidationPolicyRecord(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// The route says Agent while the service method says Agt, and clients call the route
        /// string. Five ids are read: o, a, p1, p2 and p3 become org, application, channel, model
        /// and policy.
        /// </summary>
        [Authorize, HttpPost, Route("GetAgentL1ContributionTargets")]
        public System.Net.Http.HttpResponseMessage GetAgentL1ContributionTargets(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // First Parse the incoming request

                CommonParamsDataModel inputs = new CommonParamsDataModel();
                inputs.OrgId = Convert.ToInt32(record.o);
                // The a slot carries the application id. A null a gives 0 through Convert.ToInt32
                // and reaches the service as ApplicationId 0.
                inputs.ApplicationId = Convert.ToInt32(record.a);
                inputs.ChannelId = Convert.ToInt32(record.p1);
                inputs.ModelId = Convert.ToInt32(record.p2);
                // p3 = "15" gives PolicyId 15. This is the last slot this action reads, so
                // anything sent in p4 or p5 is dropped.
                inputs.PolicyId = Convert.ToInt32(record.p3);
                Sanitizer.SanitizeObject(inputs);
                //mapping manual objects
                return Service.GetAgtL1ContributionTargets(inputs); // you need to return the object here after getting
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// The posted model goes to the service's SaveAgtL1ContributionTargets unchanged after
        /// sanitizing. Rows of this kind are read through GetAgentL1ContributionTargets and removed
        /// through DeleteAgtL1ContributionTargetsRecord.
        /// </summary>
        [Authorize, HttpPost, Route("SaveAgtL1ContributionTargets")]
        public System.Net.Http.HttpResponseMessage SaveAgtL1ContributionTargets(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.SaveAgtL1ContributionTargets(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Same pass-through shape as the save actions: sanitize the posted model, then call
        /// InsertInAgentIndividualContribution on the service inside the delegate.
        /// </summary>
        [Authorize, HttpPost, Route("InsertInAgentIndividualContribution")]
        public System.Net.Http.HttpResponseMessage InsertInAgentIndividualContribution(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.InsertInAgentIndividualContribution(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// The route and service method here are spelled Persistancy. The matching read route is
        /// GetAgentL1PersistencyTargets and the delete is DeleteAgtL1PersistencyTargetsRecord, so
        /// clients must use each spelling exactly as written.
        /// </summary>
        [Authorize, HttpPost, Route("SaveAgtL1PersistancyTargets")]
        public System.Net.Http.HttpResponseMessage SaveAgtL1PersistancyTargets(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.SaveAgtL1PersistancyTargets(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Unlike GetAgentL1ContributionTargets, this action builds an AgentCompensationModel,
        /// whose upper-case properties ORG_ID, CHANNEL_ID, MODEL_ID and POLICY_ID sit alongside
        /// ApplicationId. It then passes that model to the service's GetAgtL1PersistancyTargets.
        /// </summary>
        [Authorize, HttpPost, Route("GetAgentL1PersistencyTargets")]
        public System.Net.Http.HttpResponseMessage GetAgentL1PersistencyTargets(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // First Parse the incoming request

                AgentCompensationModel inputs = new AgentCompensationModel();
                // Same slot order as the CommonParamsDataModel actions (o org, a application, p1
                // channel, p2 model, p3 policy); only the target property names differ. Each value
                // goes through Convert.ToInt32, so null becomes 0 and non-numeric text throws
                // inside the delegate.
                inputs.ORG_ID = Convert.ToInt32(record.o);
                inputs.ApplicationId = Convert.ToInt32(record.a);
                inputs.CHANNEL_ID = Convert.ToInt32(record.p1);
                inputs.MODEL_ID = Convert.ToInt32(record.p2);
                inputs.POLICY_ID = Convert.ToInt32(record.p3);

                Sanitizer.SanitizeObject(inputs);
                //mapping manual objects
                return Service.GetAgtL1PersistancyTargets(inputs); // you need to return the object here after getting
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Forwards the sanitized model to DeleteAgtL1ContributionTargetsRecord. Which rows go is
        /// decided by the service from the posted fields.
        /// </summary>
        [Authorize, HttpPost, Route("DeleteAgtL1ContributionTargetsRecord")]
        public System.Net.Http.HttpResponseMessage DeleteAgtL1ContributionTargetsRecord(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.DeleteAgtL1ContributionTargetsRecord(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// The route is spelled Persistency, unlike the Persistancy save route for the same L1
        /// targets. Handling is the plain sanitize-then-forward pattern.
        /// </summary>
        [Authorize, HttpPost, Route("DeleteAgtL1PersistencyTargetsRecord")]
        public System.Net.Http.HttpResponseMessage DeleteAgtL1PersistencyTargetsRecord(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.DeleteAgtL1PersistencyTargetsRecord(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }


        /// <summary>
        /// Reads the same five ids as GetAgentL1PersistencyTargets into an AgentCompensationModel
        /// and calls GetAgtL1PromotionTargets. The p4 and p5 slots are not read.
        /// </summary>
        [Authorize, HttpPost, Route("GetAgtL1PromotionTargets")]
        public System.Net.Http.HttpResponseMessage GetAgtL1PromotionTargets(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // First Parse the incoming request

                AgentCompensationModel inputs = new AgentCompensationModel();
                // o = "12" yields ORG_ID 12. A null o yields 0, which the service receives as an
                // ordinary org id.
                inputs.ORG_ID = Convert.ToInt32(record.o);
                inputs.ApplicationId = Convert.ToInt32(record.a);
                inputs.CHANNEL_ID = Convert.ToInt32(record.p1);
                inputs.MODEL_ID = Convert.ToInt32(record.p2);
                inputs.POLICY_ID = Convert.ToInt32(record.p3);

                Sanitizer.SanitizeObject(inputs);
                //mapping manual objects
                return Service.GetAgtL1PromotionTargets(inputs); // you need to return the object here after getting
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }


        /// <summary>
        /// Sanitizes the posted model, then passes the same instance to SaveAgtL1PromotionTargets
        /// inside the delegate.
        /// </summary>
        [Authorize, HttpPost, Route("SaveAgtL1PromotionTargets")]
        public System.Net.Http.HttpResponseMessage SaveAgtL1PromotionTargets(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.SaveAgtL1PromotionTargets(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Same pass-through handling as the other saves, forwarding to
        /// SaveAgtL1ContributionPromotionTargets; the read side is
        /// GetAgtL1ContributionPromotionTargets.
        /// </summary>
        [Authorize, HttpPost, Route("SaveAgtL1ContributionPromotionTargets")]
        public System.Net.Http.HttpResponseMessage SaveAgtL1ContributionPromotionTargets(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.SaveAgtL1ContributionPromotionTargets(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Adds a sixth filter beyond the five ids: p4 supplies DESIGNATION_FROM. The service
        /// therefore receives org, application, channel, model, policy and that designation value
        /// together.
        /// </summary>
        [Authorize, HttpPost, Route("GetAgtL1ContributionPromotionTargets")]
        public System.Net.Http.HttpResponseMessage GetAgtL1ContributionPromotionTargets(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // First Parse the incoming request

                AgentCompensationModel inputs = new AgentCompensationModel();
                inputs.ORG_ID = Convert.ToInt32(record.o);
                inputs.ApplicationId = Convert.ToInt32(record.a);
                inputs.CHANNEL_ID = Convert.ToInt32(record.p1);
                inputs.MODEL_ID = Convert.ToInt32(record.p2);
                inputs.POLICY_ID = Convert.ToInt32(record.p3);
                // No conversion is applied here, so p4 goes into DESIGNATION_FROM exactly as
                // bound, and its type must be assignable to that property. A null p4 stays null
                // rather than becoming 0, unlike the integer slots above.
                inputs.DESIGNATION_FROM = record.p4;
                Sanitizer.SanitizeObject(inputs);
                //mapping manual objects
                return Service.GetAgtL1ContributionPromotionTargets(inputs); // you need to return the object here after getting
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Forwards the sanitized model to DeleteAgtL1ContributionPromotionTargetsRecord; the
        /// service picks the row from the posted fields.
        /// </summary>
        [Authorize, HttpPost, Route("DeleteAgtL1ContributionPromotionTargetsRecord")]
        public System.Net.Http.HttpResponseMessage DeleteAgtL1ContributionPromotionTargetsRecord(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.DeleteAgtL1ContributionPromotionTargetsRecord(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Takes the same inputs as GetAgtL1ContributionPromotionTargets, including p4 as
        /// DESIGNATION_FROM, but calls the persistency promotion query. This route is spelled
        /// Persistancy, while its delete route uses Persistency.
        /// </summary>
        [Authorize, HttpPost, Route("GetAgtL1PersistancyPromotionTargets")]
        public System.Net.Http.HttpResponseMessage GetAgtL1PersistancyPromotionTargets(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // First Parse the incoming request

                AgentCompensationModel inputs = new AgentCompensationModel();
                inputs.ORG_ID = Convert.ToInt32(record.o);
                inputs.ApplicationId = Convert.ToInt32(record.a);
                inputs.CHANNEL_ID = Convert.ToInt32(record.p1);
                inputs.MODEL_ID = Convert.ToInt32(record.p2);
                inputs.POLICY_ID = Convert.ToInt32(record.p3);
                // p4 is copied as bound, not converted, so an empty or null designation is passed
                // on as it is for the service to interpret.
                inputs.DESIGNATION_FROM = record.p4;
                Sanitizer.SanitizeObject(inputs);
                //mapping manual objects
                return Service.GetAgtL1PersistancyPromotionTargets(inputs); // you need to return the object here after getting
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Sanitize-then-forward to SaveAgtL1PersistancyPromotionTargets. The posted instance
        /// itself reaches the service.
        /// </summary>
        [Authorize, HttpPost, Route("SaveAgtL1PersistancyPromotionTargets")]
        public System.Net.Http.HttpResponseMessage SaveAgtL1PersistancyPromotionTargets(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.SaveAgtL1PersistancyPromotionTargets(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }


        /// <summary>
        /// The route spelling is Persistency here, whereas the matching save and get routes use
        /// Persistancy. The body is forwarded after sanitizing.
        /// </summary>
        [Authorize, HttpPost, Route("DeleteAgtL1PersistencyPromotionTargetsRecord")]
        public System.Net.Http.HttpResponseMessage DeleteAgtL1PersistencyPromotionTargetsRecord(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.DeleteAgtL1PersistencyPromotionTargetsRecord(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }


        /// <summary>
        /// Passes the sanitized model to SaveAgtL1SalaryValidation. The matching read is
        /// GetAgtL1SalaryValidation and the delete is DeleteAgtL1SalaryValidation.
        /// </summary>
        [Authorize, HttpPost, Route("SaveAgtL1SalaryValidation")]
        public System.Net.Http.HttpResponseMessage SaveAgtL1SalaryValidation(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.SaveAgtL1SalaryValidation(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// This delete route has no Record suffix, unlike most deletes above. The posted model is
        /// forwarded after sanitizing.
        /// </summary>
        [Authorize, HttpPost, Route("DeleteAgtL1SalaryValidation")]
        public System.Net.Http.HttpResponseMessage DeleteAgtL1SalaryValidation(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.DeleteAgtL1SalaryValidation(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }


        /// <summary>
        /// Forwards to SaveAgtL1SalaryPersistancy. Its read counterpart, GetAgtL1SalaryPersistancy,
        /// filters by designation level and master record id, so those values are expected among
        /// the posted fields the service uses.
        /// </summary>
        [Authorize, HttpPost, Route("SaveAgtL1SalaryPersistancy")]
        public System.Net.Http.HttpResponseMessage SaveAgtL1SalaryPersistancy(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.SaveAgtL1SalaryPersistancy(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Differs from SaveAgtL1SalaryPersistancy only in the service method it calls. This
        /// controller handles both identically, so any difference in what is stored is decided in
        /// the service.
        /// </summary>
        [Authorize, HttpPost, Route("SaveAgtL1SalaryPersistancyNewJoin")]
        public System.Net.Http.HttpResponseMessage SaveAgtL1SalaryPersistancyNewJoin(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.SaveAgtL1SalaryPersistancyNewJoin(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Reads the five ids (org, application, channel, model, policy) into an
        /// AgentCompensationModel. The p4 and p5 slots are not read here.
        /// </summary>
        [Authorize, HttpPost, Route("GetAgtL1SalaryValidation")]
        public System.Net.Http.HttpResponseMessage GetAgtL1SalaryValidation(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // First Parse the incoming request

                AgentCompensationModel inputs = new AgentCompensationModel();
                // Each Convert.ToInt32 call maps null to 0 and throws on non-numeric text. The
                // first bad slot stops the delegate before the service is called.
                inputs.ORG_ID = Convert.ToInt32(record.o);
                inputs.ApplicationId = Convert.ToInt32(record.a);
                inputs.CHANNEL_ID = Convert.ToInt32(record.p1);
                inputs.MODEL_ID = Convert.ToInt32(record.p2);
                inputs.POLICY_ID = Convert.ToInt32(record.p3);

                Sanitizer.SanitizeObject(inputs);

                return Service.GetAgtL1SalaryValidation(inputs);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Uses every slot up to p5. p4 is copied as bound into DESIGNATION_LEVEL and p5 is
        /// converted into MASTER_RECORD_ID, alongside the usual five ids.
        /// </summary>
        [Authorize, HttpPost, Route("GetAgtL1SalaryPersistancy")]
        public System.Net.Http.HttpResponseMessage GetAgtL1SalaryPersistancy(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // First Parse the incoming request

                AgentCompensationModel inputs = new AgentCompensationModel();
                inputs.ORG_ID = Convert.ToInt32(record.o);
                inputs.ApplicationId = Convert.ToInt32(record.a);
                inputs.CHANNEL_ID = Convert.ToInt32(record.p1);
                inputs.MODEL_ID = Convert.ToInt32(record.p2);
                inputs.POLICY_ID = Convert.ToInt32(record.p3);
                inputs.DESIGNATION_LEVEL = record.p4;
                // p5 = "40" gives MASTER_RECORD_ID 40. A missing p5 gives 0, which the service
                // receives as if it were a real record id.
                inputs.MASTER_RECORD_ID = Convert.ToInt32(record.p5);
                Sanitizer.SanitizeObject(inputs);

                return Service.GetAgtL1SalaryPersistancy(inputs);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }


        /// <summary>
        /// Sanitize-then-forward to DeleteAgtL1SalaryPersistancy. No key fields are checked in this
        /// action.
        /// </summary>
        [Authorize, HttpPost, Route("DeleteAgtL1SalaryPersistancy")]
        public System.Net.Http.HttpResponseMessage DeleteAgtL1SalaryPersistancy(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.DeleteAgtL1SalaryPersistancy(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Mapping is identical to GetAgtL1SalaryPersistancy, including DESIGNATION_LEVEL from p4
        /// and MASTER_RECORD_ID from p5. Only the service query differs.
        /// </summary>
        [Authorize, HttpPost, Route("GetAgtL1SalaryPersistancyNewJoin")]
        public System.Net.Http.HttpResponseMessage GetAgtL1SalaryPersistancyNewJoin(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // First Parse the incoming request

                AgentCompensationModel inputs = new AgentCompensationModel();
                inputs.ORG_ID = Convert.ToInt32(record.o);
                inputs.ApplicationId = Convert.ToInt32(record.a);
                inputs.CHANNEL_ID = Convert.ToInt32(record.p1);
                inputs.MODEL_ID = Convert.ToInt32(record.p2);
                inputs.POLICY_ID = Convert.ToInt32(record.p3);
                inputs.DESIGNATION_LEVEL = record.p4;
                // As in GetAgtL1SalaryPersistancy, a null p5 yields MASTER_RECORD_ID 0, and text
                // that is not a number throws inside the delegate.
                inputs.MASTER_RECORD_ID = Convert.ToInt32(record.p5);
                Sanitizer.SanitizeObject(inputs);

                return Service.GetAgtL1SalaryPersistancyNewJoin(inputs);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }
        /// <summary>
        /// Forwards the sanitized model to DeleteAgtL1SalaryPersistancyNewJoin.
        /// </summary>
        [Authorize, HttpPost, Route("DeleteAgtL1SalaryPersistancyNewJoin")]
        public System.Net.Http.HttpResponseMessage DeleteAgtL1SalaryPersistancyNewJoin(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.DeleteAgtL1SalaryPersistancyNewJoin(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Reads the five ids plus p4, which is copied into RECORD_TYPE without conversion. The
        /// values RECORD_TYPE may take are decided by the service.
        /// </summary>
        [Authorize, HttpPost, Route("GetAgtL2PromotionsTargets")]
        public System.Net.Http.HttpResponseMessage GetAgtL2PromotionsTargets(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // First Parse the incoming request

                AgentCompensationModel inputs = new AgentCompensationModel();
                inputs.ORG_ID = Convert.ToInt32(record.o);
                inputs.ApplicationId = Convert.ToInt32(record.a);
                inputs.CHANNEL_ID = Convert.ToInt32(record.p1);
                inputs.MODEL_ID = Convert.ToInt32(record.p2);
                inputs.POLICY_ID = Convert.ToInt32(record.p3);
                // Here RECORD_TYPE comes from p4. GetAgtL2PromotionsTargetsDetails takes it from
                // p5 instead, so the two calls cannot share the same parameter layout.
                inputs.RECORD_TYPE = record.p4;

                Sanitizer.SanitizeObject(inputs);

                return Service.GetAgtL2PromotionsTargets(inputs);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Passes the sanitized model to SaveAgtL2PromotionsTargets.
        /// </summary>
        [Authorize, HttpPost, Route("SaveAgtL2PromotionsTargets")]
        public System.Net.Http.HttpResponseMessage SaveAgtL2PromotionsTargets(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.SaveAgtL2PromotionsTargets(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Forwards to DeleteAgtL2PromotionsTargetsRecord. Its detail counterpart is the separate
        /// DeleteAgtL2PromotionsTargetDetails route, which uses Target in the singular.
        /// </summary>
        [Authorize, HttpPost, Route("DeleteAgtL2PromotionsTargetsRecord")]
        public System.Net.Http.HttpResponseMessage DeleteAgtL2PromotionsTargetsRecord(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.DeleteAgtL2PromotionsTargetsRecord(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Forwards to SaveAgtL2PromotionsTargetsDetails. The matching read,
        /// GetAgtL2PromotionsTargetsDetails, filters by DESIGNATION_ID and RECORD_TYPE.
        /// </summary>
        [Authorize, HttpPost, Route("SaveAgtL2PromotionsTargetsDetails")]
        public System.Net.Http.HttpResponseMessage SaveAgtL2PromotionsTargetsDetails(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.SaveAgtL2PromotionsTargetsDetails(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Reads org, application, channel, model and policy into an AgentCompensationModel for
        /// GetAgtL2SalaryValidations. p4 and p5 are not read.
        /// </summary>
        [Authorize, HttpPost, Route("GetAgtL2SalaryValidations")]
        public System.Net.Http.HttpResponseMessage GetAgtL2SalaryValidations(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // First Parse the incoming request

                AgentCompensationModel inputs = new AgentCompensationModel();
                inputs.ORG_ID = Convert.ToInt32(record.o);
                inputs.ApplicationId = Convert.ToInt32(record.a);
                inputs.CHANNEL_ID = Convert.ToInt32(record.p1);
                inputs.MODEL_ID = Convert.ToInt32(record.p2);
                inputs.POLICY_ID = Convert.ToInt32(record.p3);

                Sanitizer.SanitizeObject(inputs);

                return Service.GetAgtL2SalaryValidations(inputs);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Sanitize-then-forward to SaveAgtL2SalaryValidations.
        /// </summary>
        [Authorize, HttpPost, Route("SaveAgtL2SalaryValidations")]
        public System.Net.Http.HttpResponseMessage SaveAgtL2SalaryValidations(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.SaveAgtL2SalaryValidations(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Forwards to SaveAgtL2SalaryValidationsDetails. Its read counterpart,
        /// GetAgtL2SalaryValidationDetail, filters by HD_RECORD_ID.
        /// </summary>
        [Authorize, HttpPost, Route("SaveAgtL2SalaryValidationsDetails")]
        public System.Net.Http.HttpResponseMessage SaveAgtL2SalaryValidationsDetails(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.SaveAgtL2SalaryValidationsDetails(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Forwards the sanitized model to DeleteAgtL2SalaryValidationTargets.
        /// </summary>
        [Authorize, HttpPost, Route("DeleteAgtL2SalaryValidationTargets")]
        public System.Net.Http.HttpResponseMessage DeleteAgtL2SalaryValidationTargets(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.DeleteAgtL2SalaryValidationTargets(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }


        /// <summary>
        /// The slots shift here: a is not read, p4 is converted to DESIGNATION_ID, and p5 is copied
        /// into RECORD_TYPE. GetAgtL2PromotionsTargets, by contrast, takes RECORD_TYPE from p4.
        /// </summary>
        [Authorize, HttpPost, Route("GetAgtL2PromotionsTargetsDetails")]
        public System.Net.Http.HttpResponseMessage GetAgtL2PromotionsTargetsDetails(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // First Parse the incoming request

                AgentCompensationModel inputs = new AgentCompensationModel();
                inputs.ORG_ID = Convert.ToInt32(record.o);
                inputs.CHANNEL_ID = Convert.ToInt32(record.p1);
                inputs.MODEL_ID = Convert.ToInt32(record.p2);
                inputs.POLICY_ID = Convert.ToInt32(record.p3);
                // With p4 = "abc", Convert.ToInt32 throws FormatException inside the delegate. A
                // null p4 gives DESIGNATION_ID 0.
                inputs.DESIGNATION_ID = Convert.ToInt32(record.p4);
                inputs.RECORD_TYPE = record.p5;

                Sanitizer.SanitizeObject(inputs);

                return Service.GetAgtL2PromotionsTargetsDetails(inputs);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Forwards to DeleteAgtL2PromotionsTargetDetails. The route uses Target in the singular,
        /// unlike the Targets used by the save and get detail routes.
        /// </summary>
        [Authorize, HttpPost, Route("DeleteAgtL2PromotionsTargetDetails")]
        public System.Net.Http.HttpResponseMessage DeleteAgtL2PromotionsTargetDetails(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.DeleteAgtL2PromotionsTargetDetails(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }


        /// <summary>
        /// p4 is converted to HD_RECORD_ID, and a is not read, so ApplicationId keeps the
        /// AgentCompensationModel default.
        /// </summary>
        [Authorize, HttpPost, Route("GetAgtL2SalaryValidationDetail")]
        public System.Net.Http.HttpResponseMessage GetAgtL2SalaryValidationDetail(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // First Parse the incoming request

                AgentCompensationModel inputs = new AgentCompensationModel();
                inputs.ORG_ID = Convert.ToInt32(record.o);
                inputs.CHANNEL_ID = Convert.ToInt32(record.p1);
                inputs.MODEL_ID = Convert.ToInt32(record.p2);
                inputs.POLICY_ID = Convert.ToInt32(record.p3);
                // p4 = "9" gives HD_RECORD_ID 9. A null p4 gives 0, which is passed on as an id.
                inputs.HD_RECORD_ID = Convert.ToInt32(record.p4);

                Sanitizer.SanitizeObject(inputs);

                return Service.GetAgtL2SalaryValidationDetail(inputs);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Sanitize-then-forward to DeleteAgtL2SalaryValidationDetailTargets.
        /// </summary>
        [Authorize, HttpPost, Route("DeleteAgtL2SalaryValidationDetailTargets")]
        public System.Net.Http.HttpResponseMessage DeleteAgtL2SalaryValidationDetailTargets(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.DeleteAgtL2SalaryValidationDetailTargets(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Here p1 means DESIGNATION_ID, not channel as in most actions. Only ORG_ID and
        /// DESIGNATION_ID are set, and the inputs go to the service without a
        /// Sanitizer.SanitizeObject call, shaped only by the two integer conversions.
        /// </summary>
        [Authorize, HttpPost, Route("GetCompensationSetup")]
        public System.Net.Http.HttpResponseMessage GetCompensationSetup(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {

                AgentCompensationModel inputs = new AgentCompensationModel();
                inputs.ORG_ID = Convert.ToInt32(record.o);
                // p1 = "3" yields DESIGNATION_ID 3. A null p1 yields 0.
                inputs.DESIGNATION_ID = Convert.ToInt32(record.p1);

                return Service.GetCompensationSetup(inputs);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }
        /// <summary>
        /// p1 fills APP_ID, a different property from the ApplicationId that other actions set from
        /// a, and p2 fills DESIGNATION_ID. No Sanitizer.SanitizeObject call is made before the
        /// service query.
        /// </summary>
        [Authorize, HttpPost, Route("GetHospitalizationBenefit")]
        public System.Net.Http.HttpResponseMessage GetHospitalizationBenefit(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {


                AgentCompensationModel inputs = new AgentCompensationModel();
                inputs.ORG_ID = Convert.ToInt32(record.o);
                // With p1 = "2" and p2 = "5", the service receives APP_ID 2 and DESIGNATION_ID 5.
                // Null slots become 0 through Convert.ToInt32.
                inputs.APP_ID = Convert.ToInt32(record.p1);
                inputs.DESIGNATION_ID = Convert.ToInt32(record.p2);

                return Service.GetHospitalizationBenefit(inputs);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Same mapping as GetHospitalizationBenefit (o org, p1 APP_ID, p2 DESIGNATION_ID) with no
        /// sanitizer call, but it calls GetPersistencyBonus.
        /// </summary>
        [Authorize, HttpPost, Route("GetPersistencyBonus")]
        public System.Net.Http.HttpResponseMessage GetPersistencyBonus(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {

                AgentCompensationModel inputs = new AgentCompensationModel();
                inputs.ORG_ID = Convert.ToInt32(record.o);
                inputs.APP_ID = Convert.ToInt32(record.p1);
                inputs.DESIGNATION_ID = Convert.ToInt32(record.p2);

                return Service.GetPersistencyBonus(inputs);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Uses the ToInt32 extension method instead of Convert.ToInt32, so null, empty or
        /// non-numeric values in o, a and p1 to p3 are handled by that extension rather than by
        /// Convert. p4 is copied as bound into ImpactCategory.
        /// </summary>
        [Authorize, HttpPost, Route("GetSalaryImpactRecord")]
        public System.Net.Http.HttpResponseMessage GetSalaryImpactRecord(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // First Parse the incoming request

                CommonParamsDataModel inputs = new CommonParamsDataModel();
                inputs.OrgId = record.o.ToInt32();
                inputs.ApplicationId = record.a.ToInt32();
                inputs.ChannelId = record.p1.ToInt32();
                inputs.ModelId = record.p2.ToInt32();
                inputs.PolicyId = record.p3.ToInt32();
                // ImpactCategory is the only value here that is not converted, so it reaches the
                // sanitizer and the service exactly as sent.
                inputs.ImpactCategory = record.p4;
                Sanitizer.SanitizeObject(inputs);
                //mapping manual objects
                return Service.GetSalaryImpactRecord(inputs); // you need to return the object here after getting
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Reads org, channel, model and policy through the ToInt32 extension; the a slot is not
        /// read. The result is sanitized before GetPersistencyBonusCriteriaRecord is called.
        /// </summary>
        [Authorize, HttpPost, Route("GetPersistencyBonusCriteriaRecord")]
        public System.Net.Http.HttpResponseMessage GetPersistencyBonusCriteriaRecord(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // First Parse the incoming request

                CommonParamsDataModel inputs = new CommonParamsDataModel();
                inputs.OrgId = record.o.ToInt32();
                inputs.ChannelId = record.p1.ToInt32();
                inputs.ModelId = record.p2.ToInt32();
                inputs.PolicyId = record.p3.ToInt32();
                Sanitizer.SanitizeObject(inputs);
                //mapping manual objects
                return Service.GetPersistencyBonusCriteriaRecord(inputs); // you need to return the object here after getting
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Back to Convert.ToInt32 for the five ids, unlike the extension-based actions above. A
        /// null slot gives 0 and non-numeric text throws inside the delegate.
        /// </summary>
        [Authorize, HttpPost, Route("GetAgtL1ProductionBonus")]
        public System.Net.Http.HttpResponseMessage GetAgtL1ProductionBonus(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // First Parse the incoming request

                CommonParamsDataModel inputs = new CommonParamsDataModel();
                inputs.OrgId = Convert.ToInt32(record.o);
                inputs.ApplicationId = Convert.ToInt32(record.a);
                inputs.ChannelId = Convert.ToInt32(record.p1);
                inputs.ModelId = Convert.ToInt32(record.p2);
                inputs.PolicyId = Convert.ToInt32(record.p3);
                Sanitizer.SanitizeObject(inputs);
                //mapping manual objects
                return Service.GetAgtL1ProductionBonus(inputs); // you need to return the object here after getting
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }


        /// <summary>
        /// Sanitize-then-forward to SaveAgtL1ProductionBonus.
        /// </summary>
        [Authorize, HttpPost, Route("SaveAgtL1ProductionBonus")]
        public System.Net.Http.HttpResponseMessage SaveAgtL1ProductionBonus(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.SaveAgtL1ProductionBonus(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Forwards the sanitized model to DeleteAgtL1ProductionBonus.
        /// </summary>
        [Authorize, HttpPost, Route("DeleteAgtL1ProductionBonus")]
        public System.Net.Http.HttpResponseMessage DeleteAgtL1ProductionBonus(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.DeleteAgtL1ProductionBonus(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// The criteria query reads org, channel, model and policy but not a, so ApplicationId
        /// keeps its CommonParamsDataModel default.
        /// </summary>
        [Authorize, HttpPost, Route("GetAgtL1ProductionBonusCriteria")]
        public System.Net.Http.HttpResponseMessage GetAgtL1ProductionBonusCriteria(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // First Parse the incoming request

                CommonParamsDataModel inputs = new CommonParamsDataModel();
                inputs.OrgId = Convert.ToInt32(record.o);
                inputs.ChannelId = Convert.ToInt32(record.p1);
                inputs.ModelId = Convert.ToInt32(record.p2);
                inputs.PolicyId = Convert.ToInt32(record.p3);
                Sanitizer.SanitizeObject(inputs);
                //mapping manual objects
                return Service.GetAgtL1ProductionBonusCriteria(inputs); // you need to return the object here after getting
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Forwards to SaveAgtL1ProductionBonusCriteria after sanitizing the posted model.
        /// </summary>
        [Authorize, HttpPost, Route("SaveAgtL1ProductionBonusCriteria")]
        public System.Net.Http.HttpResponseMessage SaveAgtL1ProductionBonusCriteria(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.SaveAgtL1ProductionBonusCriteria(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Forwards to DeleteAgtL1ProductionBonusCriteria after sanitizing.
        /// </summary>
        [Authorize, HttpPost, Route("DeleteAgtL1ProductionBonusCriteria")]
        public System.Net.Http.HttpResponseMessage DeleteAgtL1ProductionBonusCriteria(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.DeleteAgtL1ProductionBonusCriteria(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }


        /// <summary>
        /// The route says Lv1 where the neighbouring routes say L1. All five ids go through the
        /// ToInt32 extension rather than Convert.ToInt32.
        /// </summary>
        [Authorize, HttpPost, Route("GetAgtLv1ProductivityBonusRecord")]
        public System.Net.Http.HttpResponseMessage GetAgtLv1ProductivityBonusRecord(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // First Parse the incoming request

                CommonParamsDataModel inputs = new CommonParamsDataModel();
                inputs.OrgId = record.o.ToInt32();
                inputs.ApplicationId = record.a.ToInt32();
                inputs.ChannelId = record.p1.ToInt32();
                inputs.ModelId = record.p2.ToInt32();
                inputs.PolicyId = record.p3.ToInt32();
                Sanitizer.SanitizeObject(inputs);
                //mapping manual objects
                return Service.GetAgtLv1ProductivityBonusRecord(inputs); // you need to return the object here after getting
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }



        /// <summary>
        /// Reads the five ids with Convert.ToInt32 and calls GetAgtL2ProductionBonus; p4 and p5 are
        /// ignored.
        /// </summary>
        [Authorize, HttpPost, Route("GetAgtL2ProductionBonus")]
        public System.Net.Http.HttpResponseMessage GetAgtL2ProductionBonus(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // First Parse the incoming request

                CommonParamsDataModel inputs = new CommonParamsDataModel();
                inputs.OrgId = Convert.ToInt32(record.o);
                inputs.ApplicationId = Convert.ToInt32(record.a);
                inputs.ChannelId = Convert.ToInt32(record.p1);
                inputs.ModelId = Convert.ToInt32(record.p2);
                inputs.PolicyId = Convert.ToInt32(record.p3);
                Sanitizer.SanitizeObject(inputs);
                //mapping manual objects
                return Service.GetAgtL2ProductionBonus(inputs); // you need to return the object here after getting
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }
        /// <summary>
        /// Sanitize-then-forward to SaveAgtL2ProductionBonus.
        /// </summary>
        [Authorize, HttpPost, Route("SaveAgtL2ProductionBonus")]
        public System.Net.Http.HttpResponseMessage SaveAgtL2ProductionBonus(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.SaveAgtL2ProductionBonus(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Forwards to DeleteAgtL2ProductionBonus.
        /// </summary>
        [Authorize, HttpPost, Route("DeleteAgtL2ProductionBonus")]
        public System.Net.Http.HttpResponseMessage DeleteAgtL2ProductionBonus(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.DeleteAgtL2ProductionBonus(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Like the L1 criteria query, this reads org, channel, model and policy without a.
        /// </summary>
        [Authorize, HttpPost, Route("GetAgtL2ProductionBonusCriteria")]
        public System.Net.Http.HttpResponseMessage GetAgtL2ProductionBonusCriteria(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // First Parse the incoming request

                CommonParamsDataModel inputs = new CommonParamsDataModel();
                inputs.OrgId = Convert.ToInt32(record.o);
                inputs.ChannelId = Convert.ToInt32(record.p1);
                inputs.ModelId = Convert.ToInt32(record.p2);
                inputs.PolicyId = Convert.ToInt32(record.p3);
                Sanitizer.SanitizeObject(inputs);
                //mapping manual objects
                return Service.GetAgtL2ProductionBonusCriteria(inputs); // you need to return the object here after getting
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Forwards the sanitized model to SaveAgtL2ProductionBonusCriteria.
        /// </summary>
        [Authorize, HttpPost, Route("SaveAgtL2ProductionBonusCriteria")]
        public System.Net.Http.HttpResponseMessage SaveAgtL2ProductionBonusCriteria(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.SaveAgtL2ProductionBonusCriteria(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Forwards to DeleteAgtL2ProductionBonusCriteria.
        /// </summary>
        [Authorize, HttpPost, Route("DeleteAgtL2ProductionBonusCriteria")]
        public System.Net.Http.HttpResponseMessage DeleteAgtL2ProductionBonusCriteria(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.DeleteAgtL2ProductionBonusCriteria(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Forwards to SaveAgtL2ParameterizedTarget. Its criteria rows are saved separately through
        /// SaveAgtL2ParameterizedTargetCriteria.
        /// </summary>
        [Authorize, HttpPost, Route("SaveAgtL2ParameterizedTarget")]
        public System.Net.Http.HttpResponseMessage SaveAgtL2ParameterizedTarget(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.SaveAgtL2ParameterizedTarget(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Sanitize-then-forward to SaveAgtL2ParameterizedTargetCriteria.
        /// </summary>
        [Authorize, HttpPost, Route("SaveAgtL2ParameterizedTargetCriteria")]
        public System.Net.Http.HttpResponseMessage SaveAgtL2ParameterizedTargetCriteria(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.SaveAgtL2ParameterizedTargetCriteria(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Forwards to DeleteAgtL2ParameterizedTargetCriteria, which is separate from the
        /// DeleteAgtL2ParameterizedTarget route below.
        /// </summary>
        [Authorize, HttpPost, Route("DeleteAgtL2ParameterizedTargetCriteria")]
        public System.Net.Http.HttpResponseMessage DeleteAgtL2ParameterizedTargetCriteria(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.DeleteAgtL2ParameterizedTargetCriteria(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Forwards to DeleteAgtL2ParameterizedTarget. This action does not touch the criteria
        /// rows; the service alone decides what the delete affects.
        /// </summary>
        [Authorize, HttpPost, Route("DeleteAgtL2ParameterizedTarget")]
        public System.Net.Http.HttpResponseMessage DeleteAgtL2ParameterizedTarget(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.DeleteAgtL2ParameterizedTarget(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Reads org, channel, model and policy without a, matching the other criteria queries.
        /// </summary>
        [Authorize, HttpPost, Route("GetAgtL2ParameterizedTargetCriteria")]
        public System.Net.Http.HttpResponseMessage GetAgtL2ParameterizedTargetCriteria(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {

                CommonParamsDataModel inputs = new CommonParamsDataModel();
                inputs.OrgId = Convert.ToInt32(record.o);
                inputs.ChannelId = Convert.ToInt32(record.p1);
                inputs.ModelId = Convert.ToInt32(record.p2);
                inputs.PolicyId = Convert.ToInt32(record.p3);

                Sanitizer.SanitizeObject(inputs);
                //mapping manual objects
                return Service.GetAgtL2ParameterizedTargetCriteria(inputs); // you need to return the object here after getting
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Mixes conversions: a goes through the ToInt32 extension while o and p1 to p3 use
        /// Convert.ToInt32, so a bad a and a bad o are handled by different conversion code.
        /// </summary>
        [Authorize, HttpPost, Route("GetAgtL2ParameterizedTarget")]
        public System.Net.Http.HttpResponseMessage GetAgtL2ParameterizedTarget(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // First Parse the incoming request

                CommonParamsDataModel inputs = new CommonParamsDataModel();
                inputs.OrgId = Convert.ToInt32(record.o);
                // Only this slot uses the extension in this action. Changing it to Convert.ToInt32
                // would make a null a yield 0, as the other slots do.
                inputs.ApplicationId = record.a.ToInt32();
                inputs.ChannelId = Convert.ToInt32(record.p1);
                inputs.ModelId = Convert.ToInt32(record.p2);
                inputs.PolicyId = Convert.ToInt32(record.p3);
                Sanitizer.SanitizeObject(inputs);
                //mapping manual objects
                return Service.GetAgtL2ParameterizedTarget(inputs); // you need to return the object here after getting
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Reads the five ids with Convert.ToInt32 into a CommonParamsDataModel and calls
        /// GetGLAgentValidation.
        /// </summary>
        [Authorize, HttpPost, Route("GetGLAgentValidation")]
        public System.Net.Http.HttpResponseMessage GetGLAgentValidation(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // First Parse the incoming request

                CommonParamsDataModel inputs = new CommonParamsDataModel();
                inputs.OrgId = Convert.ToInt32(record.o);
                inputs.ApplicationId = Convert.ToInt32(record.a);
                inputs.ChannelId = Convert.ToInt32(record.p1);
                inputs.ModelId = Convert.ToInt32(record.p2);
                inputs.PolicyId = Convert.ToInt32(record.p3);
                Sanitizer.SanitizeObject(inputs);
                //mapping manual objects
                return Service.GetGLAgentValidation(inputs); // you need to return the object here after getting
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Sanitize-then-forward to SaveGLAgentValidationTarget.
        /// </summary>
        [Authorize, HttpPost, Route("SaveGLAgentValidationTarget")]
        public System.Net.Http.HttpResponseMessage SaveGLAgentValidationTarget(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.SaveGLAgentValidationTarget(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }
        /// <summary>
        /// Forwards the sanitized model to InsertInAgentIndividualTargetAmount, with the same shape
        /// as InsertInAgentIndividualContribution above.
        /// </summary>
        [Authorize, HttpPost, Route("InsertInAgentIndividualTargetAmount")]
        public System.Net.Http.HttpResponseMessage InsertInAgentIndividualTargetAmount(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.InsertInAgentIndividualTargetAmount(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Forwards to DeleteGLAgentValidation after sanitizing.
        /// </summary>
        [Authorize, HttpPost, Route("DeleteGLAgentValidation")]
        public System.Net.Http.HttpResponseMessage DeleteGLAgentValidation(AgentCompensationModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.DeleteGLAgentValidation(record);
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Adds DesignationId from p4 to the five ids, on CommonParamsDataModel rather than the
        /// DESIGNATION_ID of AgentCompensationModel.
        /// </summary>
        [Authorize, HttpPost, Route("GetAgentPersistencyAmount")]
        public System.Net.Http.HttpResponseMessage GetAgentPersistencyAmount(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // First Parse the incoming request

                CommonParamsDataModel inputs = new CommonParamsDataModel();
                inputs.OrgId = Convert.ToInt32(record.o);
                inputs.ApplicationId = Convert.ToInt32(record.a);
                inputs.ChannelId = Convert.ToInt32(record.p1);
                inputs.ModelId = Convert.ToInt32(record.p2);
                inputs.PolicyId = Convert.ToInt32(record.p3);
                // p4 = "6" gives DesignationId 6, a null p4 gives 0, and non-numeric text throws
                // inside the delegate.
                inputs.DesignationId = Convert.ToInt32(record.p4);
                Sanitizer.SanitizeObject(inputs);
                //mapping manual objects
                return Service.GetAgentPersistencyAmount(inputs); // you need to return the object here after getting
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Reads org, channel, model and policy without a, sanitizes them, and calls
        /// GetPartnerMapping.
        /// </summary>
        [Authorize, HttpPost, Route("GetPartnerMapping")]
        public System.Net.Http.HttpResponseMessage GetPartnerMapping(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // First Parse the incoming request

                CommonParamsDataModel inputs = new CommonParamsDataModel();
                inputs.OrgId = Convert.ToInt32(record.o);
                inputs.ChannelId = Convert.ToInt32(record.p1);
                inputs.ModelId = Convert.ToInt32(record.p2);
                inputs.PolicyId = Convert.ToInt32(record.p3);
                Sanitizer.SanitizeObject(inputs);
                //mapping manual objects
                return Service.GetPartnerMapping(inputs); // you need to return the object here after getting
            }
            );
            return RestApi.GetResponse(controllerLogic);
        }
    }
}
