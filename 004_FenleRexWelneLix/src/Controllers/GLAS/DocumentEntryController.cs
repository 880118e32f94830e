/*
 * Exposes authenticated HTTP endpoints that read, create and delete data around policy documents,
 * including lookups, endorsements, alterations, receipts, installments, insured persons, benefits,
 * commissions and treaty or underwriting header items. Every action follows the same path. It
 * turns the positional request values (o, p1, p2 and so on) into a model, either field by field or
 * through Service.GetDocObjFromCommonParams followed by field overrides. Some inputs are decoded,
 * and many models are passed through SanitizeObject after all fields are assigned. The action then
 * calls one service method inside a RestApiHandler.ControllerLogic delegate and hands that
 * delegate to RestApi.GetResponse, which yields the HttpResponseMessage. Most actions share the
 * instance's Service, but alteration calls go to AlterationService and group-health calls build a
 * new CommonParamsGroupHealthService each time.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.GLAS;

namespace FenleRex.WelneLix.Controllers.GLAS
{
    /// <summary>
    /// Every Route attribute below is appended to this prefix, so GetLookUp is reached at
    /// "api/DocumentEntry/GetLookUp". Clients address actions by these route strings, not by method
    /// names, and several differ (GetSett versus Getsett, GetDocInsuredPersons versus
    /// GetInsuredPersons).
    /// </summary>
    [RoutePrefix("api/DocumentEntry")]
    public class DocumentEntryController : ApiController
    {
        /// <summary>
        /// Shared by most actions of this controller instance; each action creates its own models
        /// and keeps no other state between calls.
        /// </summary>
        DocumentEntryService Service = new DocumentEntryService();

        /// <summary>
        /// Every action ends by passing its ControllerLogic delegate to this handler. The
        /// delegate's return value, whether a string message or a service result, is what the
        /// handler turns into the HTTP response.
        /// </summary>
        RestApiHandler RestApi = new RestApiHandler();
        /// <summary>
        /// Web API's Authorize attribute rejects unauthenticated requests before the action body
        /// runs. Every action in this controller carries it, so a new action without it would be
        /// the only one reachable anonymously.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetLookUp")]
        public HttpResponseMessage GetLookUp(CommonParamsDataModelForPost record)
        {
            // The body is packaged as a ControllerLogic delegate instead of building the response
            // directly. The same wrapping appears in every action, so response shaping stays
            // inside RestApi.GetResponse.
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                DocumentEntryDataModel mdl = new DocumentEntryDataModel();
                // Parameter positions are specific to each endpoint. Here p1 is the document type
                // and p2 the branch, whereas GetEndorsementNumber reads the branch from p1, so
                // callers must follow each action's own layout. The numeric fields use the ToInt32
                // extension, not Convert.ToInt32.
                mdl.OrgId = record.o.ToInt32();

                mdl.DocType = record.p1;

                mdl.BranchId = record.p2.ToInt32();
                mdl.MainProductCode = record.p3.ToInt32();
                mdl.AppId = record.p4.ToInt32();
                mdl.InsuType = record.p5;
                mdl.RecordType = record.p6;
                mdl.PolicyHolder = record.p7;
                mdl.MasterRef = record.p8;
                mdl.FromDate = record.p9;
                mdl.ToDate = record.p10;

                // Runs after every field has been assigned, so all of them pass through it; a
                // field set after this call would reach the service without going through
                // SanitizeObject.
                mdl.SanitizeObject();
                return Service.GetLookUp(mdl);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetEndorsementNumber")]
        public HttpResponseMessage GetEndorsementNumber(CommonParamsDataModelForPost record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // The header starts from GetDocObjFromCommonParams, and the assignments below then
                // override what that helper filled in. Because they come afterwards, these values
                // win whenever both set the same field.
                DocumentHeaderModel header = Service.GetDocObjFromCommonParams(record);
                // Convert.ToInt32 returns 0 for a null string, throws FormatException for
                // non-numeric text such as "abc", and throws OverflowException for values outside
                // the int range, for example "3000000000". Any such failure happens inside the
                // delegate.
                header.ItemNo = Convert.ToInt32(record.p11);
                header.OrgId = Convert.ToInt32(record.o);
                header.MainProductCode = record.p2;
                header.SubProductCode = record.p3;
                header.IssueCount = record.p9;
                header.BranchId = Convert.ToInt32(record.p1);
                header.DOCUMENT_NUMBER = record.p6;
                // Sanitizing comes last so that the overridden fields, not only the helper's
                // values, are covered.
                header.SanitizeObject();

                return Service.GetEndorsmentNumner(header);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("CreateAlteration")]
        public HttpResponseMessage CreateAlteration(PostingDataModel record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Keys are filled first and the module code is then forced to underwriting.
                // Whatever MODULE_CODE the client posted, or the key filling set, is replaced
                // before CreateAlteration sees the record.
                DocHeaderUtility.FillKeys(record);
                record.MODULE_CODE = PostingService.MODULE_UNDERWRITING;

                // The created row is returned by the service, and only its RefNo is used. For
                // example, a RefNo of 17 yields the payload "New Alteration No. 17 Created
                // Successfully".
                var Row = AlterationService.CreateAlteration(record);

                return "New Alteration No. " + Row.RefNo + " Created Successfully";
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("DeleteAlteration")]
        public HttpResponseMessage DeleteAlteration(PostingDataModel record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Follows the same order as CreateAlteration (fill keys, then force the
                // underwriting module code) so that both operations address the record the same
                // way.
                DocHeaderUtility.FillKeys(record);
                record.MODULE_CODE = PostingService.MODULE_UNDERWRITING;
                AlterationService.DeleteAlteration(record);
                // The message echoes record.REF_NO as it stands after FillKeys and the delete
                // call, not a value returned by the service.
                return "Alteration " + record.REF_NO + " Deleted Successfully";
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("RefreshFCLFromEndorsement")]
        public HttpResponseMessage RefreshFCLFromEndorsement(CommonParamsDataModel record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // The posted CommonParamsDataModel goes to the service unchanged. On success the
                // payload is always the fixed text, including its trailing space.
                AlterationService.RefreshFCLFromEndorsement(record);
                return "FCL Refreshed Successfully " ;
            });
            return RestApi.GetResponse(Ctrl);
        }


        /// <summary>
        /// This is the only GET action here. Its fourteen string parameters are bound by name from
        /// the query string, not from a posted body.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("GetDocReceipts")]
        public HttpResponseMessage GetDocReceipts(string o, string p1, string p2, string p3, string p4, string p5,
            string p6, string p7, string p8, string p9, string p10, string p11, string p12, string p13)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Only o, p2, p3 and p12 are converted with Convert.ToInt32, so these follow its
                // null, format and overflow rules; the other mapped values stay strings. The
                // master reference here comes through p13 as RefNo.
                var Mdl = new DocumentHeaderModelILAS
                {
                    OrgId = Convert.ToInt32(o),
                    BranchId = Convert.ToInt32(p2),
                    MainProductCode = Convert.ToInt32(p3),
                    InsuType = p4,
                    DocType = p5,
                    DocNo = p6,
                    RecordType = p7,
                    Year = p8,
                    IssueCount = p9,
                    EndorsementNo = p10,
                    ApplicationId = p11,
                    SubProductCode = Convert.ToInt32(p12),
                    RefNo = p13
                };
                // Called once the initializer has set every property, so the whole model is
                // covered.
                Mdl.SanitizeObject();

                return Service.GetDocReceipts(Mdl);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetPolicyPR")]
        public HttpResponseMessage GetPolicyPR(CommonParamsOrgDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Only organisation, branch (p1) and master reference (p2) are set. Unlike
                // GetDocIssueCounts, the master reference is used without GetDecodedValue.
                var Mdl = new DocumentHeaderModelILAS
                {
                    OrgId = Convert.ToInt32(record.o),
                    BranchId = Convert.ToInt32(record.p1),
                    MasterRefNo = record.p2
                };
                Mdl.SanitizeObject();

                return Service.GetPolicyPR(Mdl);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetPostingHistory")]
        public HttpResponseMessage GetPostingHistory(DocHeaderDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // The document key comes entirely from GetDocObjFromCommonParams, and this action
                // adds nothing before calling the service. The same shape repeats for the
                // installment, benefit and mapping lookups below.
                var Mdl = Service.GetDocObjFromCommonParams(record);

                return Service.GetPostingHistory(Mdl);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedGHBenefits")]
        public HttpResponseMessage GetSavedGHBenefits(DocHeaderDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Reads saved group-health benefits for the document identified by the DTO.
                var Mdl = Service.GetDocObjFromCommonParams(record);

                return Service.GetSavedGHBenefits(Mdl);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetInstallments")]
        public HttpResponseMessage GetInstallments(DocHeaderDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Installments are read for the whole document; the branch-wise and item-wise
                // variants below take the same input and differ only in the service method called.
                var Mdl = Service.GetDocObjFromCommonParams(record);

                return Service.GetInstallments(Mdl);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetBranchWiseInstallments")]
        public HttpResponseMessage GetBranchWiseInstallments(DocHeaderDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Same document key as GetInstallments, grouped by branch in the service.
                var Mdl = Service.GetDocObjFromCommonParams(record);

                return Service.GetBranchWiseInstallments(Mdl);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetItemWiseInstallments")]
        public HttpResponseMessage GetItemWiseInstallments(DocHeaderDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Same document key as GetInstallments, grouped by item in the service.
                var Mdl = Service.GetDocObjFromCommonParams(record);

                return Service.GetItemWiseInstallments(Mdl);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetDocInsuredPersonsFromPolicy")]
        public HttpResponseMessage GetDocInsuredPersonsFromPolicy(DocHeaderDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Returns insured persons for the document built from the DTO; compare
                // GetInsuredPersons below, which calls GetDocInsuredPersons instead.
                var Mdl = Service.GetDocObjFromCommonParams(record);

                return Service.GetDocInsuredPersonsFromPolicy(Mdl);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetDocInsuredBenefits")]
        public HttpResponseMessage GetDocInsuredBenefits(CommonParamsDataModelForPost record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // The item number comes from p13 and the record type from p7, overriding whatever
                // the helper derived. A non-numeric p13 throws before the service is reached.
                var Mdl = Service.GetDocObjFromCommonParams(record);
                Mdl.ItemNo = Convert.ToInt32(record.p13);
                Mdl.RecordType = record.p7;

                return Service.GetDocInsuredBenefits(Mdl);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetGHDocInsuredBenefits")]
        public HttpResponseMessage GetGHDocInsuredBenefits(CommonParamsDataModelForPost record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Same overrides as GetDocInsuredBenefits plus PlanCode from p14, which is kept as
                // a string.
                var Mdl = Service.GetDocObjFromCommonParams(record);
                Mdl.ItemNo = Convert.ToInt32(record.p13);
                Mdl.RecordType = record.p7;
                Mdl.PlanCode = record.p14;

                return Service.GetGHDocInsuredBenefits(Mdl);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetDocInsuredBenefitsUW")]
        public HttpResponseMessage GetDocInsuredBenefitsUW(CommonParamsDataModelForPost record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Takes identical input to GetDocInsuredBenefits and only switches to the
                // underwriting service method.
                var Mdl = Service.GetDocObjFromCommonParams(record);
                Mdl.ItemNo = Convert.ToInt32(record.p13);
                Mdl.RecordType = record.p7;

                return Service.GetDocInsuredBenefitsUW(Mdl);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetDocMedicalRequirements")]
        public HttpResponseMessage GetDocMedicalRequirements(CommonParamsDataModelForPost record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                var Mdl = Service.GetDocObjFromCommonParams(record);
                // Uses the ToInt32 extension rather than Convert.ToInt32, so the handling of null
                // or invalid p13 follows that helper, not the Convert rules described above.
                Mdl.ItemNo = record.p13.ToInt32();
                Mdl.RecordType = record.p7;

                return Service.GetDocMedicalRequirements(Mdl);
            });
            return RestApi.GetResponse(Ctrl);
        }
        [Authorize]
        [HttpPost]
        [Route("GetDocMedicalRequirementsDetails")]
        public HttpResponseMessage GetDocMedicalRequirementsDetails(CommonParamsDataModelForPost record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Both the item number (p13) and the underwriting code (p14) are converted with
                // Convert.ToInt32. Either one failing to parse stops the request before the
                // service call.
                var Mdl = Service.GetDocObjFromCommonParams(record);
                Mdl.ItemNo = Convert.ToInt32(record.p13);
                Mdl.UnderwritingCode = Convert.ToInt32(record.p14);

                return Service.GetDocMedicalRequirementsDetails(Mdl);
            });
            return RestApi.GetResponse(Ctrl);
        }
        [Authorize]
        [HttpPost]
        [Route("GetPoliciesAgentWise")]
        public HttpResponseMessage GetPoliciesAgentWise(ClientDTO model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // The posted ClientDTO is sanitized in place and then passed whole. The same
                // pattern is used by the other ClientDTO actions that follow.
                model.SanitizeObject();
                return Service.GetPoliciesAgentWise(model);
            });
            return RestApi.GetResponse(Ctrl);
        }
        [Authorize]
        [HttpPost]
        [Route("GetPoliciesClientOrAgentWise")]
        public HttpResponseMessage GetPoliciesClientOrAgentWise(ClientDTO model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Same preparation as GetPoliciesAgentWise; only the service query differs.
                model.SanitizeObject();
                return Service.GetPoliciesClientOrAgentWise(model);
            });
            return RestApi.GetResponse(Ctrl);
        }
        [Authorize]
        [HttpPost]
        [Route("GetBatchNo")]
        public HttpResponseMessage GetBatchNo(ClientDTO model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                model.SanitizeObject();
                // Batch number lookup with the same in-place sanitizing of the ClientDTO.
                return Service.GetBatchNo(model);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetClientPolicies")]
        public HttpResponseMessage GetClientPolicies(ClientDTO model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                model.SanitizeObject();
                // Client policy lookup with the same in-place sanitizing of the ClientDTO.
                return Service.GetClientPolicies(model);
            });
            return RestApi.GetResponse(Ctrl);
        }
        [Authorize]
        [HttpPost]
        [Route("GetInsuredMemberCNIC")]
        public HttpResponseMessage GetInsuredMemberCNIC(ClientDTO model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                model.SanitizeObject();
                // Insured member lookup with the same in-place sanitizing of the ClientDTO.
                return Service.GetInsuredMemberCNIC(model);
            });
            return RestApi.GetResponse(Ctrl);
        }
        [Authorize]
        [HttpPost]
        [Route("GetIssueDateByPolicyNo")]
        public HttpResponseMessage GetIssueDateByPolicyNo(CommonParamsOrgDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // The issue count comes from p2 and is converted to int, so "2" becomes 2 while a
                // blank or non-numeric value throws. The master reference (p1) is not decoded
                // here.
                var Mdl = new CommonParamsDataModel
                {

                    OrgId = Convert.ToInt32(record.o),
                    MasterRefNo = record.p1,
                    IssueCount = Convert.ToInt32(record.p2)
                };
                Mdl.SanitizeObject();
                return Service.GetIssueDateByPolicyNo(Mdl);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetPolicies")]
        public HttpResponseMessage GetPolicies(BaseDTO model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                model.SanitizeObject();
                // The BaseDTO is sanitized in place and sent to the service without any field
                // mapping.
                return Service.GetPolicies(model);
            });
            return RestApi.GetResponse(Ctrl);
        }
        [Authorize]
        [HttpPost]
        [Route("GetAllDocuments")]
        public HttpResponseMessage GetAllDocuments(BaseDTO model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                model.SanitizeObject();
                // Same preparation as GetPolicies, calling the all-documents query.
                return Service.GetAllDocuments(model);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetDocIssueCounts")]
        public HttpResponseMessage GetDocIssueCounts(CommonParamsOrgDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // p2 goes through GetDecodedValue before being assigned, and SanitizeObject runs
                // afterwards, so it sees the decoded master reference. The client code (p1) must
                // parse as an int.
                var Mdl = new CommonParamsDataModel
                {
                    OrgId = Convert.ToInt32(record.o),
                    ClientCode = Convert.ToInt32(record.p1),
                    MasterRefNo = RestApiHandler.GetDecodedValue(record.p2)
                };
                Mdl.SanitizeObject();

                return Service.GetDocIssueCounts(Mdl);
            });
            return RestApi.GetResponse(Ctrl);
        }
        [Authorize]
        [HttpPost]
        [Route("GetMemberAges")]
        public HttpResponseMessage GetMemberAges(ReportsGLASDocDTO model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Decoding comes before sanitizing and overwrites MasterRefNo on the incoming DTO
                // itself, so the service receives the decoded value. The same two steps open every
                // ReportsGLASDocDTO action below.
                model.MasterRefNo = RestApiHandler.GetDecodedValue(model.MasterRefNo);
                model.SanitizeObject();
                return Service.GetMemberAges(model);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetDocEndorsementNos")]
        public HttpResponseMessage GetDocEndorsementNos(ReportsGLASDocDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Reads all endorsement numbers for the decoded master reference. The declined,
                // accepted and pending-request variants that follow prepare the DTO identically.
                record.MasterRefNo = RestApiHandler.GetDecodedValue(record.MasterRefNo);
                record.SanitizeObject();

                return Service.GetDocEndorsementNos(record);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetDocDeclinedEndorsementNos")]
        public HttpResponseMessage GetDocDeclinedEndorsementNos(ReportsGLASDocDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Same preparation as GetDocEndorsementNos; restricted to declined endorsements by
                // the service method.
                record.MasterRefNo = RestApiHandler.GetDecodedValue(record.MasterRefNo);
                record.SanitizeObject();

                return Service.GetDocDeclinedEndorsementNos(record);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetDocAcceptedEndorsementNos")]
        public HttpResponseMessage GetDocAcceptedEndorsementNos(ReportsGLASDocDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Same preparation as GetDocEndorsementNos; restricted to accepted endorsements by
                // the service method.
                record.MasterRefNo = RestApiHandler.GetDecodedValue(record.MasterRefNo);
                record.SanitizeObject();

                return Service.GetDocAcceptedEndorsementNos(record);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetDocPendingReqEndorsementNos")]
        public HttpResponseMessage GetDocPendingReqEndorsementNos(ReportsGLASDocDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Same preparation as GetDocEndorsementNos; restricted to pending-request
                // endorsements by the service method.
                record.MasterRefNo = RestApiHandler.GetDecodedValue(record.MasterRefNo);
                record.SanitizeObject();

                return Service.GetDocPendingReqEndorsementNos(record);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetPostedPolicies")]
        public HttpResponseMessage GetPostedPolicies(BaseDTO model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Posted-policies query over the in-place-sanitized BaseDTO.
                model.SanitizeObject();
                return Service.GetPostedPolicies(model);
            });
            return RestApi.GetResponse(Ctrl);
        }
        [Authorize]
        [HttpPost]
        [Route("GetSett")]
        public HttpResponseMessage Getsett(CommonParamsOrgDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // The route is "GetSett" while the method is named Getsett; clients must use the
                // route spelling. Only organisation and branch (p1) are set.
                var Mdl = new CommonParamsDataModel
                {
                    OrgId = Convert.ToInt32(record.o),
                    BranchId = Convert.ToInt32(record.p1)
                };
                Mdl.SanitizeObject();

                return Service.GetSett(Mdl);
            });
            return RestApi.GetResponse(Ctrl);
        }
        [Authorize]
        [HttpPost]
        [Route("GetDocumentTopupAndAdvanceAmount")]
        public HttpResponseMessage GetDocumentTopupAndAdvanceAmount(CommonParamsOrgDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // p1 becomes RefNo and p2 SetupName, and the constructed model is passed straight
                // to the service.
                var Mdl = new CommonParamsDataModel
                {
                    OrgId = Convert.ToInt32(record.o),
                    RefNo = record.p1,
                    SetupName = record.p2
                };

                return Service.GetDocumentTopupAndAdvanceAmount(Mdl);
            });
            return RestApi.GetResponse(Ctrl);
        }
        [Authorize]
        [HttpPost]
        [Route("GetPostedPoliciesandNotConvertedQuotations")]
        public HttpResponseMessage GetPostedPoliciesandNotConvertedQuotations(BaseDTO model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Same BaseDTO preparation as GetPostedPolicies, calling the variant that also
                // covers quotations.
                model.SanitizeObject();
                return Service.GetPostedPoliciesandNotConvertedQuotations(model);
            });
            return RestApi.GetResponse(Ctrl);
        }
        [Authorize]
        [HttpPost]
        [Route("GetDocItemNo")]
        public HttpResponseMessage GetDocItemNo(ReportsGLASDocDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Item number lookups below share the decode-then-sanitize preparation. The
                // "WithoutEnd" variants call a separate service method and take the same DTO.
                record.MasterRefNo = RestApiHandler.GetDecodedValue(record.MasterRefNo);
                record.SanitizeObject();

                return Service.GetDocItemNo(record);
            });
            return RestApi.GetResponse(Ctrl);
        }
        [Authorize]
        [HttpPost]
        [Route("GetDocItemNoWithoutEnd")]
        public HttpResponseMessage GetDocItemNoWithoutEnd(ReportsGLASDocDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Same preparation as GetDocItemNo; only the service method differs.
                record.MasterRefNo = RestApiHandler.GetDecodedValue(record.MasterRefNo);
                record.SanitizeObject();

                return Service.GetDocItemNoWithoutEnd(record);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetDocPendingReqItemNos")]
        public HttpResponseMessage GetDocPendingReqItemNos(ReportsGLASDocDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Pending-request item numbers, prepared like the other ReportsGLASDocDTO actions.
                record.MasterRefNo = RestApiHandler.GetDecodedValue(record.MasterRefNo);
                record.SanitizeObject();

                return Service.GetDocPendingReqItemNos(record);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetDocPendingItemNoWithoutEnd")]
        public HttpResponseMessage GetDocPendingItemNoWithoutEnd(ReportsGLASDocDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Pending item numbers through the "WithoutEnd" service method, with the same
                // preparation.
                record.MasterRefNo = RestApiHandler.GetDecodedValue(record.MasterRefNo);
                record.SanitizeObject();

                return Service.GetDocPendingItemNoWithoutEnd(record);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetDocDeclinedItemNos")]
        public HttpResponseMessage GetDocDeclinedItemNos(ReportsGLASDocDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Declined item numbers, prepared like the other ReportsGLASDocDTO actions.
                record.MasterRefNo = RestApiHandler.GetDecodedValue(record.MasterRefNo);
                record.SanitizeObject();

                return Service.GetDocDeclinedItemNos(record);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetDocDeclinedItemNoWithoutEnd")]
        public HttpResponseMessage GetDocDeclinedItemNoWithoutEnd(ReportsGLASDocDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Declined item numbers through the "WithoutEnd" service method.
                record.MasterRefNo = RestApiHandler.GetDecodedValue(record.MasterRefNo);
                record.SanitizeObject();

                return Service.GetDocDeclinedItemNoWithoutEnd(record);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetDocAcceptedItemNos")]
        public HttpResponseMessage GetDocAcceptedItemNos(ReportsGLASDocDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Accepted item numbers, prepared like the other ReportsGLASDocDTO actions.
                record.MasterRefNo = RestApiHandler.GetDecodedValue(record.MasterRefNo);
                record.SanitizeObject();

                return Service.GetDocAcceptedItemNos(record);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetDocAcceptedItemNoWithoutEnd")]
        public HttpResponseMessage GetDocAcceptedItemNoWithoutEnd(ReportsGLASDocDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Accepted item numbers through the "WithoutEnd" service method.
                record.MasterRefNo = RestApiHandler.GetDecodedValue(record.MasterRefNo);
                record.SanitizeObject();

                return Service.GetDocAcceptedItemNoWithoutEnd(record);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetBranchByItemNo")]
        public HttpResponseMessage GetBranchByItemNo(ReportsGLASDocDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Branch lookups below decode and sanitize the DTO the same way, differing only in
                // which service method resolves the branch (by item, by policy, by policy number,
                // or by item without endorsement).
                record.MasterRefNo = RestApiHandler.GetDecodedValue(record.MasterRefNo);
                record.SanitizeObject();

                return Service.GetBranchByItemNo(record);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetBranchByPolicy")]
        public HttpResponseMessage GetBranchByPolicy(ReportsGLASDocDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Branch resolved through GetBranchByPolicy, with the same decode-then-sanitize
                // preparation.
                record.MasterRefNo = RestApiHandler.GetDecodedValue(record.MasterRefNo);
                record.SanitizeObject();

                return Service.GetBranchByPolicy(record);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetBranchByPolicyNo")]
        public HttpResponseMessage GetBranchByPolicyNo(ReportsGLASDocDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Branch resolved through GetBranchByPolicyNo, with the same preparation.
                record.MasterRefNo = RestApiHandler.GetDecodedValue(record.MasterRefNo);
                record.SanitizeObject();

                return Service.GetBranchByPolicyNo(record);
            });
            return RestApi.GetResponse(Ctrl);
        }
        [Authorize]
        [HttpPost]
        [Route("GetBranchByItemNoWithoutEnd")]
        public HttpResponseMessage GetBranchByItemNoWithoutEnd(ReportsGLASDocDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Branch resolved through GetBranchByItemNoWithoutEnd, with the same preparation.
                record.MasterRefNo = RestApiHandler.GetDecodedValue(record.MasterRefNo);
                record.SanitizeObject();

                return Service.GetBranchByItemNoWithoutEnd(record);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetMasterRef")]
        public HttpResponseMessage GetMasterRef(CommonParamsDataModelForPost record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {

                // This endpoint has its own layout: p1 is the application id and p2 the branch,
                // while p3 and p4 stay strings and p5 and p6 are parsed with the ToInt32
                // extension.
                var Mdl = new CommonParamsDataModel
                {
                    OrgId = record.o.ToInt32(),
                    AppId = record.p1.ToInt32(),
                    BranchId = record.p2.ToInt32(),
                    DocType = record.p3,
                    TakafulType = record.p4,
                    ClientCode = record.p5.ToInt32(),
                    MainProductCode = record.p6.ToInt32()
                };
                Mdl.SanitizeObject();
                return Service.GetMasterRef(Mdl);

            });
            return RestApi.GetResponse(Ctrl);
        }
        /// <summary>
        /// Reached at "GetDocInsuredPersons", not at the method name.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetDocInsuredPersons")]
        public HttpResponseMessage GetInsuredPersons(DocHeaderDTO model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                var Mdl = Service.GetDocObjFromCommonParams(model);
                return Service.GetDocInsuredPersons(Mdl);

            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetInsuredPersonsMonthly")]
        public HttpResponseMessage GetInsuredPersonsMonthly(DocHeaderDTO model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Monthly insured persons for the document built by the helper.
                var Mdl = Service.GetDocObjFromCommonParams(model);
                return Service.GetDocInsuredPersonsMonthly(Mdl);

            });
            return RestApi.GetResponse(Ctrl);
        }
        /// <summary>
        /// The route keeps the spelling "GetDocCondtionMapping"; changing it would break clients
        /// that call that exact path.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetDocCondtionMapping")]
        public HttpResponseMessage GetCondtionMapping(DocHeaderDTO model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                var Mdl = Service.GetDocObjFromCommonParams(model);
                return Service.GetDocCondtionMapping(Mdl);

            });
            return RestApi.GetResponse(Ctrl);
        }
        [Authorize]
        [HttpPost]
        [Route("GetDocExclusionMapping")]
        public HttpResponseMessage GetExclusionMapping(DocHeaderDTO model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Exclusion mapping read for the document built by the helper; the route carries
                // the "GetDoc" prefix the method name lacks.
                var Mdl = Service.GetDocObjFromCommonParams(model);
                return Service.GetDocExclusionMapping(Mdl);

            });
            return RestApi.GetResponse(Ctrl);
        }
        [Authorize]
        [HttpPost]
        [Route("GetDocChargesMapping")]
        public HttpResponseMessage GetChargesMapping(DocHeaderDTO model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Charges mapping read for the helper-built document.
                var Mdl = Service.GetDocObjFromCommonParams(model);
                return Service.GetDocChargesMapping(Mdl);

            });
            return RestApi.GetResponse(Ctrl);
        }
        [Authorize]
        [HttpPost]
        [Route("GetDocCoInsuranceMapping")]
        public HttpResponseMessage GetCoInsuranceMapping(DocHeaderDTO model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Co-insurance mapping read for the helper-built document.
                var Mdl = Service.GetDocObjFromCommonParams(model);
                return Service.GetDocCoInsuranceMapping(Mdl);

            });
            return RestApi.GetResponse(Ctrl);
        }
        [Authorize]
        [HttpPost]
        [Route("GetDocBenefits")]
        public HttpResponseMessage GetDocBenefits(DocHeaderDTO model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Benefits read for the helper-built document.
                var Mdl = Service.GetDocObjFromCommonParams(model);
                return Service.GetDocBenefits(Mdl);

            });
            return RestApi.GetResponse(Ctrl);
        }
        [Authorize]
        [HttpPost]
        [Route("GetPoolBenefitCustomQuery")]
        public HttpResponseMessage GetPoolBenefitCustomQuery(DocHeaderDTO model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Pool benefit query for the helper-built document.
                var Mdl = Service.GetDocObjFromCommonParams(model);
                return Service.GetPoolBenefitCustomQuery(Mdl);

            });
            return RestApi.GetResponse(Ctrl);
        }
        [Authorize]
        [HttpPost]
        [Route("GetDocBenefitsAges")]
        public HttpResponseMessage GetDocBenefitsAges(DocHeaderDTO model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Benefit ages read for the helper-built document.
                var Mdl = Service.GetDocObjFromCommonParams(model);
                return Service.GetDocBenefitsAges(Mdl);

            });
            return RestApi.GetResponse(Ctrl);
        }
        [Authorize]
        [HttpPost]
        [Route("GetDocCommissionsOverRides")]
        public HttpResponseMessage GetDocCommissionsOverRides(DocHeaderDTO model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Commission overrides read for the helper-built document.
                var Mdl = Service.GetDocObjFromCommonParams(model);
                return Service.GetDocCommissionsOverRides(Mdl);

            });
            return RestApi.GetResponse(Ctrl);
        }
        [Authorize]
        [HttpPost]
        [Route("GetDocCommissions")]
        public HttpResponseMessage GetDocCommissions(DocHeaderDTO model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Commissions read for the helper-built document.
                var Mdl = Service.GetDocObjFromCommonParams(model);
                return Service.GetDocCommissions(Mdl);

            });
            return RestApi.GetResponse(Ctrl);
        }
        [Authorize]
        [HttpPost]
        [Route("GetDocExpenseMargin")]
        public HttpResponseMessage GetDocExpenseMargin(DocHeaderDTO model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Expense margin read for the helper-built document.
                var Mdl = Service.GetDocObjFromCommonParams(model);
                return Service.GetDocExpenseMargin(Mdl);

            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetDocSummary")]
        public HttpResponseMessage GetDocSummary(DocHeaderDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Summary read for the helper-built document.
                var Mdl = Service.GetDocObjFromCommonParams(record);

                return Service.GetDocSummary(Mdl);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetTreaty")]
        public HttpResponseMessage GetTreaty(CommonParamsDataModelForPost record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // RefNo is taken from p15 and overrides the helper's value, while p13 and p14 go
                // to GetTreaty as separate arguments instead of model fields.
                var Mdl = Service.GetDocObjFromCommonParams(record);
                Mdl.RefNo = record.p15;
                return Service.GetTreaty(Mdl, record.p13, record.p14);
            });
            return RestApi.GetResponse(Ctrl);
        }
        [Authorize]
        [HttpPost]
        [Route("GetUWHeaderItems")]
        public HttpResponseMessage GetUWHeaderItems(CommonParamsDataModelForPost record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                var Mdl = Service.GetDocObjFromCommonParams(record);
                // Here RefNo comes from p13, not p15 as in GetTreaty, so the two endpoints place
                // the reference in different slots.
                Mdl.RefNo = record.p13;

                // The flag is true only for an exact "Y". Values such as "y", "N", an empty string
                // or null all give false.
                return Service.GetUWHeaderItems(Mdl, record.p14, record.p15 == "Y");
            });
            return RestApi.GetResponse(Ctrl);
        }
        [Authorize]
        [HttpPost]
        [Route("CustomQueryForPolicyMonths")]
        public HttpResponseMessage CustomQueryForPolicyMonths(DocHeaderDTO model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Policy-month query for the helper-built document.
                var Mdl = Service.GetDocObjFromCommonParams(model);
                return Service.CustomQueryForPolicyMonths(Mdl);

            });
            return RestApi.GetResponse(Ctrl);
        }
        [Authorize]
        [HttpPost]
        [Route("SetCustomQueryForBranchWiseDiscount")]
        public HttpResponseMessage SetCustomQueryForBranchWiseDiscount(DocHeaderDTO model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Branch-wise discount query for the helper-built document.
                var Mdl = Service.GetDocObjFromCommonParams(model);
                return Service.SetCustomQueryForBranchWiseDiscount(Mdl);

            });
            return RestApi.GetResponse(Ctrl);
        }
        [Authorize]
        [HttpPost]
        [Route("CopyBenefitMaxAgeFromProduct")]
        public HttpResponseMessage CopyBenefitMaxAgeFromProduct(DocHeaderDTO model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                var Mdl = Service.GetDocObjFromCommonParams(model);
                // The service result is not returned; on completion the payload is always the
                // fixed confirmation text.
                Service.CopyBenefitMaxAgeFromProduct(Mdl);
                return "Copied from Product Successfuly";

            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetPlanWiseContributions")]
        public HttpResponseMessage GetPlanWiseContributions(DocHeaderDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Plan-wise contributions for the helper-built document.
                var Mdl = Service.GetDocObjFromCommonParams(record);

                return Service.GetPlanWiseContributions(Mdl);
            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("ResetGHBenefitLimit")]
        public HttpResponseMessage ResetGHBenefitLimit(CommonParamsDataModelForPost model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                var Mdl = Service.GetDocObjFromCommonParams(model);
                string whereCond;
                // Starts from the model's where condition without the record type and then narrows
                // it to one plan and one benefit. For example, with p15 "3" and p16 "12" it
                // appends " and PLAN_CODE=3 and GH_BENEFIT_CODE=12".
                whereCond = Mdl.GetWhereCondWihoutRecordType;
                // Both codes pass through Convert.ToInt32 before concatenation, so only integers
                // end up in the appended text; a non-numeric p15 or p16 throws before the reset
                // runs.
                whereCond += " and PLAN_CODE=" + Convert.ToInt32(model.p15) + " and GH_BENEFIT_CODE=" + Convert.ToInt32(model.p16);

                // The new limit is kept as the raw p17 string and is not converted here.
                string BenefitLimit = model.p17;


                // A new group-health service is created per call instead of using the shared
                // Service field; the same applies to the other group-health actions below.
                CommonParamsGroupHealthService csvs = new CommonParamsGroupHealthService();
                csvs.ResetGhBenefitLimit(whereCond, BenefitLimit);

                return "Benefit limit reset Successfully";

            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetGHBenefitWiseContributionsAgainstPlan")]
        public HttpResponseMessage GetGHBenefitWiseContributionsAgainstPlan(CommonParamsDataModelForPost model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                var Mdl = Service.GetDocObjFromCommonParams(model);
                string whereCond;
                // Builds the where condition with table alias "a" and the flag true; the plan
                // value p15 is then passed alongside it as a separate argument.
                whereCond = Mdl.GetWhereCondWithAlias("a", true);
                CommonParamsGroupHealthService csvs = new CommonParamsGroupHealthService();
                return csvs.GetGHBenefitWiseContributionsAgainstPlan(whereCond, model.p15);

            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetInsuredLogDetail")]
        public HttpResponseMessage GetInsuredLogDetail(CommonParamsDataModelForPost model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                var Mdl = Service.GetDocObjFromCommonParams(model);

                // The item number comes from p15 here, unlike the benefit actions above, which
                // read it from p13.
                Mdl.ItemNo = Convert.ToInt32(model.p15);


                return Service.GetInsuredLogDetail(Mdl);

            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetGHSubBenefits")]
        public HttpResponseMessage GetGHSubBenefits(CommonParamsDataModelForPost model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                var Mdl = Service.GetDocObjFromCommonParams(model);
                // Plan and benefit codes are taken from p15 and p16 as strings; unlike
                // ResetGHBenefitLimit, no integer conversion is applied.
                Mdl.PlanCode = model.p15;
                Mdl.BenefitCode = model.p16;

                return Service.GetGHSubBenefits(Mdl);

            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetAMLCFTRiskProfile")]
        public HttpResponseMessage GetAMLCFTRiskProfile(CommonParamsDataModelForPost model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // The helper-built model is passed to the group-health service's risk profile
                // query.
                var Mdl = Service.GetDocObjFromCommonParams(model);

                CommonParamsGroupHealthService csvs = new CommonParamsGroupHealthService();
                return csvs.GetAMLCFTRiskProfile(Mdl);

            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GHBenefitExclusionCustomQuery")]
        public HttpResponseMessage GHBenefitExclusionCustomQuery(CommonParamsDataModelForPost model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                var Mdl = Service.GetDocObjFromCommonParams(model);
                string whereCond;
                // Uses the same alias-"a" where condition as the contribution query, with p13 and
                // p14 forwarded as extra arguments.
                whereCond = Mdl.GetWhereCondWithAlias("a", true);
                CommonParamsGroupHealthService csvs = new CommonParamsGroupHealthService();
                return csvs.GHBenefitExclusionCustomQuery(whereCond, model.p13, model.p14);

            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GHBenefitConditionCustomQuery")]
        public HttpResponseMessage GHBenefitConditionCustomQuery(CommonParamsDataModelForPost model)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                var Mdl = Service.GetDocObjFromCommonParams(model);
                string whereCond;
                // Prepared exactly like GHBenefitExclusionCustomQuery; only the service method
                // differs.
                whereCond = Mdl.GetWhereCondWithAlias("a", true);
                CommonParamsGroupHealthService csvs = new CommonParamsGroupHealthService();
                return csvs.GHBenefitConditionCustomQuery(whereCond, model.p13, model.p14);

            });
            return RestApi.GetResponse(Ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetApproveHistoryData")]
        public HttpResponseMessage GetApproveHistoryData(DocHeaderDTO record)
        {
            var Ctrl = new RestApiHandler.ControllerLogic(() =>
            {
                // Approval history read for the helper-built document.
                var Mdl = Service.GetDocObjFromCommonParams(record);

                return Service.GetApproveHistoryData(Mdl);
            });
            return RestApi.GetResponse(Ctrl);
        }
    }
}
