/*
 * Exposes the proposal, underwriting and alteration operations of the ILAS module as authorized
 * HTTP endpoints under one route prefix. Nearly every action wraps its work in a ControllerLogic
 * delegate and passes it to the shared RestApiHandler, whose GetResponse returns the
 * HttpResponseMessage. Inside the delegate, positional transport fields (o, p1, p2 and so on) are
 * turned into a typed CommonParamsDataModel, DocumentHeaderModelILAS or ProposalEntryHeaderModel.
 * That model is usually sanitized and then handed to a service or to DocHeaderUtilityILAS. Write
 * actions on a PostingDataModel sanitize it, call FillKeys, set the underwriting module code and
 * only then call the service.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using static FenleRex.DordaTia.Utils.RestApiHandler;

namespace FenleRex.WelneLix.Controllers.ILAS
{
    /// <summary>
    /// Every route below resolves under this prefix. Every action also carries [Authorize], so Web
    /// API refuses an unauthenticated request before any delegate body is built or run.
    /// </summary>
    [RoutePrefix("api/ProposalEntry")]
    public class ProposalEntryController : ApiController
    {
        /// <summary>
        /// Main service behind most lookups and document actions. It is a field initializer, so
        /// each controller instance creates its own ProposalEntryService, and no state is shared
        /// between instances through this field.
        /// </summary>
        private FenleRex.WelneLix.Services.ILAS.ProposalEntryService Service = new FenleRex.WelneLix.Services.ILAS.ProposalEntryService();
        /// <summary>
        /// Within this controller, only the condition-mapping and exclusion-mapping actions call
        /// this service. Every other action goes through Service, DocHeaderUtilityILAS or
        /// AlterationServiceILAS.
        /// </summary>
        private FenleRex.WelneLix.Services.ILAS.UnderwritingEntryService undService = new FenleRex.WelneLix.Services.ILAS.UnderwritingEntryService();
        /// <summary>
        /// Only GetBulkPostingDocuments, at the end of the controller, calls this posting service.
        /// </summary>
        private FenleRex.WelneLix.Services.ILAS.PostingServiceILAS postingServiceILAS = new FenleRex.WelneLix.Services.ILAS.PostingServiceILAS();

        /// <summary>
        /// Every action returns through this handler's GetResponse. It receives the action's
        /// ControllerLogic delegate and produces the HttpResponseMessage sent back to the client.
        /// </summary>
        private RestApiHandler RestApi = new RestApiHandler();

        /// <summary>
        /// Passes the caller's BaseDTO through without building a new model. The object sanitized
        /// is therefore the instance bound from the request body itself, and the service reads that
        /// same instance afterwards.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetPolicies")]
        public HttpResponseMessage GetPolicies(BaseDTO model)
        {
            // The delegate captures model by closure. Its body runs only when GetResponse invokes
            // it, so an exception from sanitizing or from the service surfaces inside that
            // GetResponse call, not before it.
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Sanitizing comes before the service call so GetPolicies only ever reads
                // sanitized values. Swapping these two lines would hand the raw bound DTO to the
                // service.
                Sanitizer.SanitizeObject(model);
                return Service.GetPolicies(model);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        /// <summary>
        /// Same shape as GetPolicies: the bound BaseDTO is sanitized in place, then the service
        /// result becomes the response payload without any transformation at this layer.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetRECEIPT_NO")]
        public HttpResponseMessage GetRECEIPT_NO(BaseDTO model)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                Sanitizer.SanitizeObject(model);
                // The value GetRECEIPT_NO returns goes straight back to GetResponse, whatever its
                // type, and GetResponse places it in the response.
                return Service.GetRECEIPT_NO(model);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("GetPRREFNO")]
        public HttpResponseMessage GetPRREFNO(BaseDTO model)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                Sanitizer.SanitizeObject(model);
                // As above, the DTO is sanitized before GetPRREFNO reads it, and the service
                // result is returned unchanged.
                return Service.GetPRREFNO(model);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        /// <summary>
        /// Reads only o and p1 from a CommonParamsOrgDTO. It builds a small CommonParamsDataModel
        /// holding the organization and client type and asks the service for the matching client
        /// name data.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetClientName")]
        public HttpResponseMessage GetClientName(CommonParamsOrgDTO record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                // Convert.ToInt32 rules apply to every o in this controller. A null string gives
                // 0, an empty or non-numeric string throws FormatException, and a value outside
                // Int32 range throws OverflowException. For example, "12" gives 12 and "" throws.
                dataModel.OrgId = Convert.ToInt32(record.o);
                dataModel.ClientType = record.p1;
                // Only the newly built dataModel is sanitized, after both fields are copied in.
                // The incoming record object is never passed to the sanitizer here.
                Sanitizer.SanitizeObject(dataModel);
                return Service.GetClientName(dataModel);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        /// <summary>
        /// Clones the proposal identified by p1 and reports the new reference number to the caller
        /// as a text message.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CloneProposal")]
        public HttpResponseMessage CloneProposal(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // A fresh ProposalEntryService is created for this call instead of using the
                // Service field. p1 is passed exactly as received, with no decoding, sanitizing or
                // numeric conversion, together with the fixed flag true.
                DocumentHeaderModelILAS newProposal = new ProposalEntryService().CloneProposal(record.p1, true);
                // The payload is a plain string built from the clone's RefNo, not the cloned
                // header. For example, a clone whose RefNo is X1 produces "New Ref No. X1 Created
                // Successfully".
                return "New Ref No. " + newProposal.RefNo + " Created Successfully";
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("GetLookUp")]
        public HttpResponseMessage GetLookUp(CommonParamsDataModelForPost PostModel)
        {
            // The general search endpoint works in four steps. It decodes positional parameters p1
            // to p21 in place, fills "0" into the optional numeric ones, maps each position onto a
            // named filter of CommonParamsDataModel, then sanitizes and asks the service for
            // matching rows.
            ControllerLogic ContollerSpecific = delegate ()
            {
                #region Decoding Params
                // Each field is overwritten with its decoded form, so every later read of o
                // through p21 sees decoded text. These lines must stay before the defaults and
                // conversions below, which test and parse the decoded values.
                PostModel.o = GetDecodedValue(PostModel.o);
                PostModel.p1 = GetDecodedValue(PostModel.p1);
                PostModel.p2 = GetDecodedValue(PostModel.p2);
                PostModel.p3 = GetDecodedValue(PostModel.p3);
                PostModel.p4 = GetDecodedValue(PostModel.p4);
                PostModel.p5 = GetDecodedValue(PostModel.p5);
                PostModel.p6 = GetDecodedValue(PostModel.p6);
                PostModel.p7 = GetDecodedValue(PostModel.p7);
                PostModel.p8 = GetDecodedValue(PostModel.p8);
                PostModel.p9 = GetDecodedValue(PostModel.p9);
                PostModel.p10 = GetDecodedValue(PostModel.p10);
                PostModel.p11 = GetDecodedValue(PostModel.p11);
                PostModel.p12 = GetDecodedValue(PostModel.p12);
                PostModel.p13 = GetDecodedValue(PostModel.p13);
                PostModel.p14 = GetDecodedValue(PostModel.p14);
                PostModel.p15 = GetDecodedValue(PostModel.p15);
                PostModel.p16 = GetDecodedValue(PostModel.p16);
                PostModel.p17 = GetDecodedValue(PostModel.p17);
                PostModel.p18 = GetDecodedValue(PostModel.p18);
                PostModel.p19 = GetDecodedValue(PostModel.p19);
                PostModel.p20 = GetDecodedValue(PostModel.p20);
                PostModel.p21 = GetDecodedValue(PostModel.p21);
                // p3 (main product), p11 (channel), p12 (model), p15 (partner) and p16 (partner
                // branch) are optional. A null or empty value becomes "0" so the Convert.ToInt32
                // calls below yield 0 instead of throwing FormatException. For example, p11 = ""
                // becomes "0", so ChannelId is 0.
                if (string.IsNullOrEmpty(PostModel.p3))
                    PostModel.p3 = "0";
                if (string.IsNullOrEmpty(PostModel.p11))
                    PostModel.p11 = "0";
                if (string.IsNullOrEmpty(PostModel.p12))
                    PostModel.p12 = "0";
                if (string.IsNullOrEmpty(PostModel.p15))
                    PostModel.p15 = "0";
                if (string.IsNullOrEmpty(PostModel.p16))
                    PostModel.p16 = "0";

                #endregion
                // The mapping below is a positional contract with the client. p1 is the document
                // type, p2 the branch, p3 the main product and p4 the application. Reordering
                // these assignments silently changes which client field drives which filter.
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                // o, p2 and p4 get no "0" default. A null decoded value still converts to 0, but
                // an empty string reaching Convert.ToInt32 throws FormatException, so callers must
                // send these as numbers.
                dataModel.OrgId = Convert.ToInt32(PostModel.o);
                dataModel.DocType = PostModel.p1;
                dataModel.BranchId = Convert.ToInt32(PostModel.p2);
                dataModel.MainProductCode = Convert.ToInt32(PostModel.p3);
                dataModel.AppId = Convert.ToInt32(PostModel.p4);
                dataModel.TakafulType = PostModel.p5;
                dataModel.SubmitTag = PostModel.p6;
                dataModel.BaseDocNumber = PostModel.p7;
                dataModel.RefNo = PostModel.p8;
                dataModel.Name1 = PostModel.p9;
                dataModel.CNIC = PostModel.p10;
                dataModel.ChannelId = Convert.ToInt32(PostModel.p11);
                dataModel.ModelId = Convert.ToInt32(PostModel.p12);
                // AgentId stays a string, unlike the other identifiers, so p13 passes through
                // without numeric conversion and without a default.
                dataModel.AgentId = PostModel.p13;
                dataModel.PartnerId = Convert.ToInt32(PostModel.p15);
                dataModel.PartnerBranchId = Convert.ToInt32(PostModel.p16);
                // The flag is true only for the exact lowercase text "true". "True", "1" or an
                // empty p14 all give false. p14 sits between p13 and p15 in the request but is
                // assigned after the partner fields; order does not matter here.
                dataModel.IsFromDecisionUpdate = PostModel.p14 == "true";
                dataModel.Status = PostModel.p17;
                // Here p18 and p19 fill the submit-date range. GetLookUpForAgentView maps the same
                // two positions to FromDate and ToDate instead. Dates stay strings and are not
                // parsed at this layer.
                dataModel.FromDateSubmit = PostModel.p18;
                dataModel.ToDateSubmit = PostModel.p19;
                // p20 and p21 were decoded in the region above and feed the reference key and
                // document number filters, both kept as text.
                dataModel.ReferenceKey = PostModel.p20;
                dataModel.DocNo = PostModel.p21;
                // p22 and p23 lie outside the decoding region. Unlike p1 to p21, they are stored
                // as FromDate and ToDate exactly as received, without passing through
                // GetDecodedValue.
                dataModel.FromDate = PostModel.p22;
                dataModel.ToDate = PostModel.p23;
                // Sanitizing runs after all conversions, on the final typed model. A
                // FormatException from any Convert.ToInt32 above is thrown before sanitizing or
                // the service call happens.
                Sanitizer.SanitizeObject(dataModel);
                return Service.GetLookUp(dataModel);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("GetLookUpForAgentView")]
        public HttpResponseMessage GetLookUpForAgentView(CommonParamsDataModelForPost record)
        {
            // Agent-view variant of the lookup, using the same positional layout as GetLookUp for
            // p1 to p17. Values are used as received: there is no GetDecodedValue step and no "0"
            // defaults. Integers come from the ToInt32 extension rather than Convert.ToInt32.
            ControllerLogic ContollerSpecific = delegate ()
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                // Whatever the ToInt32 extension does with blank or non-numeric input decides
                // whether an omitted numeric filter fails here. Callers should not assume this
                // endpoint treats a blank field like GetLookUp does.
                dataModel.OrgId = record.o.ToInt32();
                dataModel.DocType = record.p1;
                dataModel.BranchId = record.p2.ToInt32();
                dataModel.MainProductCode = record.p3.ToInt32();
                dataModel.AppId = record.p4.ToInt32();
                dataModel.TakafulType = record.p5;
                dataModel.SubmitTag = record.p6;
                dataModel.BaseDocNumber = record.p7;
                dataModel.RefNo = record.p8;
                dataModel.Name1 = record.p9;
                dataModel.CNIC = record.p10;
                dataModel.ChannelId = record.p11.ToInt32();
                dataModel.ModelId = record.p12.ToInt32();
                dataModel.AgentId = record.p13;
                dataModel.PartnerId = record.p15.ToInt32();
                dataModel.PartnerBranchId = record.p16.ToInt32();
                // As in GetLookUp, only the exact text "true" turns the decision-update flag on.
                dataModel.IsFromDecisionUpdate = record.p14 == "true";
                dataModel.Status = record.p17;
                // p18 and p19 fill FromDate and ToDate here, not the submit-date pair. This
                // endpoint has no p20 to p23 mapping, so the reference key and document number
                // filters cannot be set through it.
                dataModel.FromDate = record.p18;
                dataModel.ToDate = record.p19;
                Sanitizer.SanitizeObject(dataModel);
                return Service.GetLookUpForAgentView(dataModel);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("GetFinancialData")]
        public HttpResponseMessage GetFinancialData(CommonParamsDataModelForPost record)
        {
            // Returns financial data for one document, identified by organization and reference
            // number.
            ControllerLogic ContollerSpecific = delegate ()
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                int OrgId = Convert.ToInt32(record.o);
                // The reference number in p1 is decoded, but the organization in o is converted as
                // received. Both reach the service as separate arguments rather than inside a
                // model.
                string RefNo = GetDecodedValue(record.p1);
                return Service.GetFinancialData(OrgId, RefNo);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("GetEmploymentType")]
        public HttpResponseMessage GetEmploymentType(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                int OrgId = Convert.ToInt32(record.o);
                // TakafulType is decoded here. GetPaymentMode reads the same kind of value from p1
                // without decoding, so the two endpoints expect p1 in different forms.
                string TakafulType = GetDecodedValue(record.p1);
                return Service.GetEmploymentType(OrgId, TakafulType);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("GetEmploymentClass")]
        public HttpResponseMessage GetEmploymentClass(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                // Organization-wide list, keyed only by o. The usual Convert.ToInt32 rules apply:
                // null gives 0, and empty or non-numeric text throws.
                int OrgId = Convert.ToInt32(record.o);
                return Service.GetEmploymentClass(OrgId);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("GetFinancialPriority")]
        public HttpResponseMessage GetFinancialPriority(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                // Organization-wide list keyed only by o, like GetEmploymentClass.
                int OrgId = Convert.ToInt32(record.o);
                return Service.GetFinancialPriority(OrgId);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("GetInsuranceNeeds")]
        public HttpResponseMessage GetInsuranceNeeds(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                // Organization-wide list keyed only by o. Nothing else from the request is read.
                int OrgId = Convert.ToInt32(record.o);
                return Service.GetInsuranceNeeds(OrgId);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("ReviseIllustrationFromProposal")]
        public HttpResponseMessage ReviseIllustrationFromProposal(PostingDataModel model)
        {
            // Builds a header for an existing proposal and asks DocHeaderUtilityILAS to revise its
            // illustration, optionally onto a new sub-product.
            ControllerLogic ContollerSpecific = delegate ()
            {
                // The positional parameters arrive nested in ParamsPost, while NewSubProductCode
                // sits on the outer model. If ParamsPost is null, the first property read in the
                // initializer below throws NullReferenceException.
                CommonParamsDataModelForPost PostModel = model.ParamsPost;
                // Standard document-identity layout shared by most document endpoints: o
                // organization, p2 branch, p3 main product, p12 sub-product, p4 insurance type, p5
                // document type, p6 document number, p7 record type, p8 year, p9 issue count, p10
                // endorsement, p11 application and p13 reference number. Numeric fields go through
                // Convert.ToInt32 and then the ToInt32 extension.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(PostModel.o).ToInt32(),
                    BranchId = Convert.ToInt32(PostModel.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(PostModel.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(PostModel.p12).ToInt32(),
                    InsuType = PostModel.p4,
                    DocType = PostModel.p5,
                    DocNo = PostModel.p6,
                    RecordType = PostModel.p7,
                    Year = PostModel.p8,
                    IssueCount = PostModel.p9,
                    EndorsementNo = PostModel.p10,
                    ApplicationId = PostModel.p11,
                    RefNo = PostModel.p13
                };
                // The header describes the proposal as it stands, with its current sub-product
                // taken from p12. The target sub-product comes separately from
                // model.NewSubProductCode. The illustration header returned by the utility is the
                // response payload.
                IllustrationHeaderDataModel model2 = DocHeaderUtilityILAS.ReviseIllustrationFromProposal(dataModelDOC, model.NewSubProductCode);
                return model2;
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("GetIllustration")]
        public HttpResponseMessage GetIllustration(PostingDataModel model)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                CommonParamsDataModelForPost PostModel = model.ParamsPost;
                // Same positional layout as ReviseIllustrationFromProposal, here used only to feed
                // the document lookup below.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(PostModel.o).ToInt32(),
                    BranchId = Convert.ToInt32(PostModel.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(PostModel.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(PostModel.p12).ToInt32(),
                    InsuType = PostModel.p4,
                    DocType = PostModel.p5,
                    DocNo = PostModel.p6,
                    RecordType = PostModel.p7,
                    Year = PostModel.p8,
                    IssueCount = PostModel.p9,
                    EndorsementNo = PostModel.p10,
                    ApplicationId = PostModel.p11,
                    RefNo = PostModel.p13
                };
                // Only ReferenceKey, RecordType and DocType of the header just built are passed to
                // GetDocObj, with null, false and true. The returned object replaces dataModelDOC,
                // so the other fields set above reach GetIllustration only through that loaded
                // object.
                dataModelDOC = DocHeaderUtilityILAS.GetDocObj(dataModelDOC.ReferenceKey, dataModelDOC.RecordType, dataModelDOC.DocType, null, false, true);
                // GetIllustration is called on the loaded document object itself, not on a
                // service, and its result is the response payload.
                return dataModelDOC.GetIllustration();
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("ReviseIllustrationFromAlteration")]
        public HttpResponseMessage ReviseIllustrationFromAlteration(PostingDataModel model)
        {
            // Revises the illustration of an alteration document identified by the standard
            // positional layout.
            ControllerLogic ContollerSpecific = delegate ()
            {
                CommonParamsDataModelForPost PostModel = model.ParamsPost;
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(PostModel.o).ToInt32(),
                    BranchId = Convert.ToInt32(PostModel.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(PostModel.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(PostModel.p12).ToInt32(),
                    InsuType = PostModel.p4,
                    DocType = PostModel.p5,
                    DocNo = PostModel.p6,
                    RecordType = PostModel.p7,
                    Year = PostModel.p8,
                    IssueCount = PostModel.p9,
                    EndorsementNo = PostModel.p10,
                    ApplicationId = PostModel.p11,
                    RefNo = PostModel.p13
                };
                // Unlike the proposal variant, ReviseIllustrationFromAlteration takes only the
                // header and no new sub-product code.
                IllustrationHeaderDataModel model2 = DocHeaderUtilityILAS.ReviseIllustrationFromAlteration(dataModelDOC);

                // The client receives this fixed confirmation text. A failed revision can only
                // reach the client as an exception from the utility call.
                return "Illustration Revised Successfully";
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("SendMessage")]
        public HttpResponseMessage SendMessage(PostingDataModel model)
        {
            // Sends a message tied to the document identified by the standard positional layout.
            ControllerLogic ContollerSpecific = delegate ()
            {
                CommonParamsDataModelForPost PostModel = model.ParamsPost;
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(PostModel.o).ToInt32(),
                    BranchId = Convert.ToInt32(PostModel.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(PostModel.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(PostModel.p12).ToInt32(),
                    InsuType = PostModel.p4,
                    DocType = PostModel.p5,
                    DocNo = PostModel.p6,
                    RecordType = PostModel.p7,
                    Year = PostModel.p8,
                    IssueCount = PostModel.p9,
                    EndorsementNo = PostModel.p10,
                    ApplicationId = PostModel.p11,
                    RefNo = PostModel.p13
                };
                // p14 carries the message text and p15 an expiry date. Both go to SendMessage as
                // plain strings; the date is neither parsed nor validated here.
                string Message = PostModel.p14;
                string ExpiryDate = PostModel.p15;
                DocHeaderUtilityILAS.SendMessage(dataModelDOC, Message, ExpiryDate);

                // Fixed confirmation text. The action reads no result from SendMessage, so only an
                // exception can signal failure.
                return "Message Sent Successfully";
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("DeleteRiderFromAlteration")]
        public HttpResponseMessage DeleteRiderFromAlteration(PostingDataModel model)
        {
            // Removes one rider from an alteration document.
            ControllerLogic ContollerSpecific = delegate ()
            {
                CommonParamsDataModelForPost PostModel = model.ParamsPost;
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(PostModel.o).ToInt32(),
                    BranchId = Convert.ToInt32(PostModel.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(PostModel.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(PostModel.p12).ToInt32(),
                    InsuType = PostModel.p4,
                    DocType = PostModel.p5,
                    DocNo = PostModel.p6,
                    RecordType = PostModel.p7,
                    Year = PostModel.p8,
                    IssueCount = PostModel.p9,
                    EndorsementNo = PostModel.p10,
                    ApplicationId = PostModel.p11,
                    RefNo = PostModel.p13
                };
                // p14 holds the benefit code of the rider to remove, converted with the ToInt32
                // extension. The header fields above identify the alteration document it is
                // removed from.
                int Benefit_Code = PostModel.p14.ToInt32();
                DocHeaderUtilityILAS.DeleteRiderFromAlteration(dataModelDOC, Benefit_Code);

                return "Rider Deleted Successfully";
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("DeleteUndoRiderFromAlteration")]
        public HttpResponseMessage DeleteUndoRiderFromAlteration(PostingDataModel model)
        {
            // Counterpart of DeleteRiderFromAlteration. It takes the same header and p14 benefit
            // code and restores the rider instead of removing it.
            ControllerLogic ContollerSpecific = delegate ()
            {
                CommonParamsDataModelForPost PostModel = model.ParamsPost;
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(PostModel.o).ToInt32(),
                    BranchId = Convert.ToInt32(PostModel.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(PostModel.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(PostModel.p12).ToInt32(),
                    InsuType = PostModel.p4,
                    DocType = PostModel.p5,
                    DocNo = PostModel.p6,
                    RecordType = PostModel.p7,
                    Year = PostModel.p8,
                    IssueCount = PostModel.p9,
                    EndorsementNo = PostModel.p10,
                    ApplicationId = PostModel.p11,
                    RefNo = PostModel.p13
                };
                // Same conversion of p14 as the delete action, so the client must send the benefit
                // code it used when deleting.
                int Benefit_Code = PostModel.p14.ToInt32();
                DocHeaderUtilityILAS.DeleteUndoRiderFromAlteration(dataModelDOC, Benefit_Code);

                return "Rider Restored Successfully";
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("RefreshIllustrationFromAlteration")]
        public HttpResponseMessage RefreshIllustrationFromAlteration(PostingDataModel model)
        {
            // Recomputes the illustration of the alteration document identified by the standard
            // layout.
            ControllerLogic ContollerSpecific = delegate ()
            {
                CommonParamsDataModelForPost PostModel = model.ParamsPost;
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(PostModel.o).ToInt32(),
                    BranchId = Convert.ToInt32(PostModel.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(PostModel.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(PostModel.p12).ToInt32(),
                    InsuType = PostModel.p4,
                    DocType = PostModel.p5,
                    DocNo = PostModel.p6,
                    RecordType = PostModel.p7,
                    Year = PostModel.p8,
                    IssueCount = PostModel.p9,
                    EndorsementNo = PostModel.p10,
                    ApplicationId = PostModel.p11,
                    RefNo = PostModel.p13
                };
                // The refreshed illustration is held locally, but the client receives only the
                // confirmation string below.
                IllustrationHeaderDataModel model2 = DocHeaderUtilityILAS.RefreshIllustrationFromAlteration(dataModelDOC);
                return "Illustration Updated Successfully";
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        /// <summary>
        /// The route name is PostDocument while the method is named Post, so clients call
        /// api/ProposalEntry/PostDocument. This is the template for the write actions that follow.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("PostDocument")]
        public HttpResponseMessage Post(PostingDataModel record)
        {
            // Sanitizing happens in the action body, before the delegate is created. It therefore
            // runs before GetResponse is reached, and an exception it throws leaves the action
            // without going through GetResponse at all.
            Sanitizer.SanitizeObject(record);
            ControllerLogic ContollerSpecific = delegate ()
            {
                // FillKeys receives the already sanitized record and runs before the module code
                // is set and before the service sees the record. The same three-step order repeats
                // in every write action below.
                DocHeaderUtilityILAS.FillKeys(record);
                // Assigned after FillKeys, so the underwriting module code is what the service
                // sees, whatever FillKeys or the client put in MODULE_CODE.
                record.MODULE_CODE = CalvoVio.ProjectGlobalValues.MODULE_UNDERWRITING;
                // The service result is returned unchanged as the payload.
                return Service.PostDocument(record);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        /// <summary>
        /// Same sanitize, FillKeys, module-code, service sequence as PostDocument. Only the service
        /// method differs.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("UpdateDispatchInformation")]
        public HttpResponseMessage UpdateDispatchInformation(PostingDataModel record)
        {
            Sanitizer.SanitizeObject(record);
            ControllerLogic ContollerSpecific = delegate ()
            {
                DocHeaderUtilityILAS.FillKeys(record);
                record.MODULE_CODE = CalvoVio.ProjectGlobalValues.MODULE_UNDERWRITING;
                return Service.UpdateDispatchInformation(record);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        /// <summary>
        /// Same four-step sequence as PostDocument, ending in the bank-representative update.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("UpdateBankRepresentativeInformation")]
        public HttpResponseMessage UpdateBankRepresentativeInformation(PostingDataModel record)
        {
            Sanitizer.SanitizeObject(record);
            ControllerLogic ContollerSpecific = delegate ()
            {
                DocHeaderUtilityILAS.FillKeys(record);
                record.MODULE_CODE = CalvoVio.ProjectGlobalValues.MODULE_UNDERWRITING;
                return Service.UpdateBankRepresentativeInformation(record);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        /// <summary>
        /// Read-only companion to UpdateBankRepresentativeInformation. It sanitizes the outer
        /// model, then builds a header from ParamsPost instead of calling FillKeys.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetBankRepresentativeHistory")]
        public HttpResponseMessage GetBankRepresentativeHistory(PostingDataModel Postingmodel)
        {
            // The outer PostingDataModel is sanitized before ParamsPost is read. No module code is
            // set, because this action only reads history.
            Sanitizer.SanitizeObject(Postingmodel);
            ControllerLogic ContollerSpecific = delegate ()
            {
                CommonParamsDataModelForPost PostModel = Postingmodel.ParamsPost;
                // Standard positional layout, including the reference number in p13.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(PostModel.o).ToInt32(),
                    BranchId = Convert.ToInt32(PostModel.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(PostModel.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(PostModel.p12).ToInt32(),
                    InsuType = PostModel.p4,
                    DocType = PostModel.p5,
                    DocNo = PostModel.p6,
                    RecordType = PostModel.p7,
                    Year = PostModel.p8,
                    IssueCount = PostModel.p9,
                    EndorsementNo = PostModel.p10,
                    ApplicationId = PostModel.p11,
                    RefNo = PostModel.p13
                };
                return Service.GetBankRepresentativeHistory(dataModelDOC);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        /// <summary>
        /// Same four-step sequence as PostDocument, saving proposal rejection information.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("SaveRejectProposalInfo")]
        public HttpResponseMessage SaveRejectProposalInfo(PostingDataModel record)
        {
            Sanitizer.SanitizeObject(record);
            ControllerLogic ContollerSpecific = delegate ()
            {
                DocHeaderUtilityILAS.FillKeys(record);
                record.MODULE_CODE = CalvoVio.ProjectGlobalValues.MODULE_UNDERWRITING;
                return Service.SaveRejectProposalInfo(record);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        /// <summary>
        /// Same four-step sequence, forwarding the document via SaveForwardForCBC.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("SaveForwardForCBC")]
        public HttpResponseMessage SaveForwardForCBC(PostingDataModel record)
        {
            Sanitizer.SanitizeObject(record);
            ControllerLogic ContollerSpecific = delegate ()
            {
                DocHeaderUtilityILAS.FillKeys(record);
                record.MODULE_CODE = CalvoVio.ProjectGlobalValues.MODULE_UNDERWRITING;
                return Service.SaveForwardForCBC(record);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        /// <summary>
        /// Same four-step sequence, approving the proposal via SaveApproveProposal.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("SaveApproveProposal")]
        public HttpResponseMessage SaveApproveProposal(PostingDataModel record)
        {
            Sanitizer.SanitizeObject(record);
            ControllerLogic ContollerSpecific = delegate ()
            {
                DocHeaderUtilityILAS.FillKeys(record);
                record.MODULE_CODE = CalvoVio.ProjectGlobalValues.MODULE_UNDERWRITING;
                return Service.SaveApproveProposal(record);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        /// <summary>
        /// Same four-step sequence, forwarding the document via SaveForwardForRBH.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("SaveForwardForRBH")]
        public HttpResponseMessage SaveForwardForRBH(PostingDataModel record)
        {
            Sanitizer.SanitizeObject(record);
            ControllerLogic ContollerSpecific = delegate ()
            {
                DocHeaderUtilityILAS.FillKeys(record);
                record.MODULE_CODE = CalvoVio.ProjectGlobalValues.MODULE_UNDERWRITING;
                return Service.SaveForwardForRBH(record);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        /// <summary>
        /// Same four-step sequence. This action and WaiveInstallment below are paired opposites on
        /// the same record shape.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("UnWaiveInstallment")]
        public HttpResponseMessage UnWaiveInstallment(PostingDataModel record)
        {
            Sanitizer.SanitizeObject(record);
            ControllerLogic ContollerSpecific = delegate ()
            {
                DocHeaderUtilityILAS.FillKeys(record);
                record.MODULE_CODE = CalvoVio.ProjectGlobalValues.MODULE_UNDERWRITING;
                return Service.UnWaiveInstallment(record);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        /// <summary>
        /// Same four-step sequence, calling WaiveInstallment.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("WaiveInstallment")]
        public HttpResponseMessage WaiveInstallment(PostingDataModel record)
        {
            Sanitizer.SanitizeObject(record);
            ControllerLogic ContollerSpecific = delegate ()
            {
                DocHeaderUtilityILAS.FillKeys(record);
                record.MODULE_CODE = CalvoVio.ProjectGlobalValues.MODULE_UNDERWRITING;
                return Service.WaiveInstallment(record);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        /// <summary>
        /// Same four-step sequence, calling LockDocument.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("LockDocument")]
        public HttpResponseMessage LockDocument(PostingDataModel record)
        {
            Sanitizer.SanitizeObject(record);
            ControllerLogic ContollerSpecific = delegate ()
            {
                DocHeaderUtilityILAS.FillKeys(record);
                record.MODULE_CODE = CalvoVio.ProjectGlobalValues.MODULE_UNDERWRITING;
                return Service.LockDocument(record);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        /// <summary>
        /// Same four-step sequence, calling CancelDocument.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CancelDocument")]
        public HttpResponseMessage CancelDocument(PostingDataModel record)
        {
            Sanitizer.SanitizeObject(record);
            ControllerLogic ContollerSpecific = delegate ()
            {
                DocHeaderUtilityILAS.FillKeys(record);
                record.MODULE_CODE = CalvoVio.ProjectGlobalValues.MODULE_UNDERWRITING;
                return Service.CancelDocument(record);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        /// <summary>
        /// Same four-step sequence. The route is PostPolicy, but the service method called is
        /// PostPolicyDocument.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("PostPolicy")]
        public HttpResponseMessage PostPolicy(PostingDataModel record)
        {
            Sanitizer.SanitizeObject(record);
            ControllerLogic ContollerSpecific = delegate ()
            {
                DocHeaderUtilityILAS.FillKeys(record);
                record.MODULE_CODE = CalvoVio.ProjectGlobalValues.MODULE_UNDERWRITING;
                return Service.PostPolicyDocument(record);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        /// <summary>
        /// Bulk counterpart of PostPolicy.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("BulkPostingPolicy")]
        public HttpResponseMessage BulkPostingPolicy(PostingDataModel record)
        {
            Sanitizer.SanitizeObject(record);
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Unlike the single-document actions, FillKeys is not called here. The sanitized
                // record is given only the underwriting module code before BulkPostPolicyDocument
                // receives it.
                record.MODULE_CODE = CalvoVio.ProjectGlobalValues.MODULE_UNDERWRITING;
                return Service.BulkPostPolicyDocument(record);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        /// <summary>
        /// Same four-step sequence, sending the proposal back for revision from underwriting.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("ReviseProposalFromUnderwriting")]
        public HttpResponseMessage ReviseProposalFromUnderwriting(PostingDataModel record)
        {
            Sanitizer.SanitizeObject(record);
            ControllerLogic ContollerSpecific = delegate ()
            {
                DocHeaderUtilityILAS.FillKeys(record);
                record.MODULE_CODE = CalvoVio.ProjectGlobalValues.MODULE_UNDERWRITING;
                return Service.ReviseProposalFromUnderwriting(record);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        /// <summary>
        /// Same four-step sequence as ReviseProposalFromUnderwriting, but it calls the
        /// document-entry revision instead.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("ReviseProposalFromDocEntry")]
        public HttpResponseMessage ReviseProposalFromDocEntry(PostingDataModel record)
        {
            Sanitizer.SanitizeObject(record);
            ControllerLogic ContollerSpecific = delegate ()
            {
                DocHeaderUtilityILAS.FillKeys(record);
                record.MODULE_CODE = CalvoVio.ProjectGlobalValues.MODULE_UNDERWRITING;
                return Service.ReviseProposalFromDocEntry(record);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("RejectProposal")]
        public HttpResponseMessage RejectProposal(PostingDataModel record)
        {
            // Sanitized eagerly like the other write actions, but neither FillKeys nor the module
            // code is applied before RejectProposal.
            Sanitizer.SanitizeObject(record);
            ControllerLogic ContollerSpecific = delegate ()
            {
                Service.RejectProposal(record);
                // The payload is fixed text. Any result from RejectProposal is not passed on to
                // the client.
                return "Document rejected.";
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("ConvertToPolicy")]
        public HttpResponseMessage ConvertToPolicy(PostingDataModel record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // The record goes straight to ConvertToPolicy without FillKeys or a module code.
                DocumentHeaderModelILAS newProposal = Service.ConvertToPolicy(record);
                // Reports the RefNo of the returned policy header. For example, RefNo X1 gives
                // "New Ref. No. X1 Created Successfully"; note the "Ref." spelling differs from
                // CloneProposal's message.
                return "New Ref. No. " + newProposal.RefNo + " Created Successfully";
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavingNeedValue")]
        public HttpResponseMessage GetSavingNeedValue(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // ProposalEntryHeaderModel keeps identifiers as strings, so no integer conversion
                // happens and a blank value cannot throw at this point. Positions follow the
                // standard layout, except that p13 is carried as NA_CODE rather than a reference
                // number.
                ProposalEntryHeaderModel proposalEntryHeaderModel = new ProposalEntryHeaderModel()
                {
                    ORG_ID = record.o,
                    BRANCH_ID = record.p2,
                    MAIN_PRODUCT_CODE = record.p3,
                    SUB_PRODUCT_CODE = record.p12,
                    DOCUMENT_NO = record.p6,
                    DOCUMENT_YEAR = record.p8,
                    APPLICATION_ID = record.p11,
                    ISSUE_COUNT = record.p9,
                    NA_CODE = record.p13,
                };
                // The model is sanitized after it is filled, so the service reads sanitized
                // strings.
                Sanitizer.SanitizeObject(proposalEntryHeaderModel);
                // GetSavingNeedField yields a single string, which is the whole payload.
                string SavingValue = Service.GetSavingNeedField(proposalEntryHeaderModel);
                return SavingValue;
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("GetPostedPoliciesIL")]
        public HttpResponseMessage GetPostedPoliciesIL(BaseDTO model)
        {
            // Same shape as GetPolicies: the bound BaseDTO is sanitized in place and passed to the
            // service.
            ControllerLogic ContollerSpecific = delegate ()
            {
                Sanitizer.SanitizeObject(model);
                return Service.GetPostedPoliciesIL(model);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedFinancialPriorities")]
        public HttpResponseMessage GetSavedFinancialPriorities(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Same string-based header as GetSavingNeedValue, with p13 as NA_CODE.
                ProposalEntryHeaderModel proposalEntryHeaderModel = new ProposalEntryHeaderModel()
                {
                    ORG_ID = record.o,
                    BRANCH_ID = record.p2,
                    MAIN_PRODUCT_CODE = record.p3,
                    SUB_PRODUCT_CODE = record.p12,
                    DOCUMENT_NO = record.p6,
                    DOCUMENT_YEAR = record.p8,
                    APPLICATION_ID = record.p11,
                    ISSUE_COUNT = record.p9,
                    NA_CODE = record.p13,
                };
                Sanitizer.SanitizeObject(proposalEntryHeaderModel);
                // The DataTable is returned as-is for GetResponse to place in the response.
                DataTable dataTable = Service.GetSavedFinancialPriorities(proposalEntryHeaderModel);
                return dataTable;
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedFinancialDetails")]
        public HttpResponseMessage GetSavedFinancialDetails(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Same string-based header and NA_CODE mapping as the other saved-data endpoints.
                ProposalEntryHeaderModel proposalEntryHeaderModel = new ProposalEntryHeaderModel()
                {
                    ORG_ID = record.o,
                    BRANCH_ID = record.p2,
                    MAIN_PRODUCT_CODE = record.p3,
                    SUB_PRODUCT_CODE = record.p12,
                    DOCUMENT_NO = record.p6,
                    DOCUMENT_YEAR = record.p8,
                    APPLICATION_ID = record.p11,
                    ISSUE_COUNT = record.p9,
                    NA_CODE = record.p13,
                };
                Sanitizer.SanitizeObject(proposalEntryHeaderModel);
                // Returns the saved financial detail rows as a DataTable.
                DataTable dataTable = Service.GetSavedFinancialDetails(proposalEntryHeaderModel);
                return dataTable;
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedInsuranceNeeds")]
        public HttpResponseMessage GetSavedInsuranceNeeds(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Same string-based header, with p13 as NA_CODE.
                ProposalEntryHeaderModel proposalEntryHeaderModel = new ProposalEntryHeaderModel()
                {
                    ORG_ID = record.o,
                    BRANCH_ID = record.p2,
                    MAIN_PRODUCT_CODE = record.p3,
                    SUB_PRODUCT_CODE = record.p12,
                    DOCUMENT_NO = record.p6,
                    DOCUMENT_YEAR = record.p8,
                    APPLICATION_ID = record.p11,
                    ISSUE_COUNT = record.p9,
                    NA_CODE = record.p13,
                };
                Sanitizer.SanitizeObject(proposalEntryHeaderModel);
                // Returns the saved insurance-need rows as a DataTable.
                DataTable dataTable = Service.GetSavedInsuranceNeeds(proposalEntryHeaderModel);
                return dataTable;
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("GetInstallments")]
        public HttpResponseMessage GetInstallments(CommonParamsDataModelForPost record)
        {
            // Loads installments after deciding two things: whether the document counts as
            // underwriting or financial, and whether it is a reinstatement or PMD-release
            // alteration.
            ControllerLogic ContollerSpecific = delegate ()
            {
                // This header has no RefNo. The installment lookup relies only on the positional
                // identity fields.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11
                };
                // p15 carries the alteration type. It is set before sanitizing, so SanitizeObject
                // sees it too.
                dataModelDOC.AlterationType = record.p15;
                Sanitizer.SanitizeObject(dataModelDOC);
                // Starts false; the two checks below can only raise it to true.
                bool isUnderwritingDocument = false;
                // Both alteration checks use ordinary case-sensitive string equality against
                // project constants, so a value with different casing or padding matches neither.
                bool isReinstatement = dataModelDOC.AlterationType == CalvoVio.ProjectGlobalValues.ALTERATION_TYPE_REINSTATEMENT;
                bool isPMDReleased = dataModelDOC.AlterationType == CalvoVio.ProjectGlobalValues.ALTERATION_TYPE_PMD_RELEASE;
                // An empty p13 and the literal text "null" both skip this branch. Only a real
                // sub-activity code makes the document eligible for the underwriting-document
                // test.
                if (!string.IsNullOrEmpty(record.p13) && record.p13 != "null")
                {
                    // p13 and p14 are stored on the header before IsUnderwritingDocument is
                    // called, since that check is given the header and not the raw fields.
                    dataModelDOC.NonFinancialSubActivityCode = record.p13;
                    dataModelDOC.NonFinancialActivityCode = record.p14;
                    isUnderwritingDocument = DocHeaderUtilityILAS.IsUnderwritingDocument(dataModelDOC);
                }
                // IsFinancialActivity is consulted only when the first test did not already return
                // true. For example, p13 = "null" skips the branch and the result comes from
                // IsFinancialActivity; a true IsUnderwritingDocument result skips the second
                // check.
                if(!isUnderwritingDocument)
                    isUnderwritingDocument = DocHeaderUtilityILAS.IsFinancialActivity(dataModelDOC);

                // The third argument merges the two alteration cases. It is true for reinstatement
                // or PMD release, and false for any other type or a missing p15.
                return Service.GetInstallments(dataModelDOC, isUnderwritingDocument, isReinstatement || isPMDReleased);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("GetIllustrationInfo")]
        public HttpResponseMessage GetIllustrationInfo(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // p15 controls DisplayAll and defaults to showing everything: a null or empty
                // value becomes "true" before the comparison below.
                if (string.IsNullOrEmpty(record.p15))
                    record.p15 = "true";
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11
                };
                // Sanitizing runs on the header after it is built. The DisplayAll decision reads
                // record.p15 directly, not the sanitized model.
                Sanitizer.SanitizeObject(dataModelDOC);

                // Case-sensitive test. A missing p15 becomes "true" and turns DisplayAll on;
                // "TRUE", "false" or "1" all turn it off.
                bool DisplayAll = record.p15 == "true";
                return Service.GetIllustrationSelectedInfo(dataModelDOC, DisplayAll);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedFunds")]
        public HttpResponseMessage GetSavedFunds(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Standard layout without RefNo, sanitized before the saved funds are fetched.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11
                };
                Sanitizer.SanitizeObject(dataModelDOC);
                return Service.GetSavedFunds(dataModelDOC);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedUnitNAVAdjustments")]
        public HttpResponseMessage GetSavedUnitNAVAdjustments(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Standard layout without RefNo, used to fetch saved unit NAV adjustments.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11
                };
                Sanitizer.SanitizeObject(dataModelDOC);
                return Service.GetSavedUnitNAVAdjustments(dataModelDOC);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpGet]
        [Route("GetDocAgents")]
        public HttpResponseMessage GetDocAgents(string o, string p1)
        {
            // GET endpoint: the document is resolved entirely from the reference key in the p1
            // query parameter.
            ControllerLogic ContollerSpecific = delegate ()
            {
                // The header comes from GetDocObjFromReferenceKey rather than from positional
                // fields, and it is sanitized after loading, before GetDocAgents reads it.
                DocumentHeaderModelILAS dataModelDOC = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(p1);
                Sanitizer.SanitizeObject(dataModelDOC);
                return Service.GetDocAgents(dataModelDOC);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("SetCustomQueryForCondtionMapping")]
        public HttpResponseMessage SetCustomQueryForCondtionMapping(CommonParamsDataModelForPost record)
        {
            // Builds the standard header without RefNo and passes it to the underwriting service
            // rather than the proposal service.
            ControllerLogic ContollerSpecific = delegate ()
            {
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11
                };
                // The result of the underwriting service's condition-mapping query setup is the
                // response payload.
                return undService.SetCustomQueryForCondtionMapping(dataModelDOC);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("SetCustomQueryForExclusionMapping")]
        public HttpResponseMessage SetCustomQueryForExclusionMapping(CommonParamsDataModelForPost record)
        {
            // Exclusion counterpart of the condition-mapping action, using the same header and the
            // same underwriting service.
            ControllerLogic ContollerSpecific = delegate ()
            {
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11
                };
                return undService.SetCustomQueryForExclusionMapping(dataModelDOC);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("RefreshAndGetInstallments")]
        public HttpResponseMessage RefreshAndGetInstallments(CommonParamsDataModelForPost record)
        {
            // Unlike GetInstallments, this header gets no alteration type or sub-activity codes.
            // The service receives only the identity fields and handles the refresh itself.
            ControllerLogic ContollerSpecific = delegate ()
            {
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11
                };
                Sanitizer.SanitizeObject(dataModelDOC);
                return Service.RefreshAndGetInstallments(dataModelDOC);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedRiders")]
        public HttpResponseMessage GetSavedRiders(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Standard layout without RefNo, used to fetch the proposal's saved riders.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11
                };
                Sanitizer.SanitizeObject(dataModelDOC);
                return Service.GetSavedRiders(dataModelDOC);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedRidersForAlteration")]
        public HttpResponseMessage GetSavedRidersForAlteration(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Same header as GetSavedRiders, but the alteration-specific service method is
                // called.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11
                };
                Sanitizer.SanitizeObject(dataModelDOC);
                return Service.GetSavedRidersForAlteration(dataModelDOC);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedLoadings")]
        public HttpResponseMessage GetSavedLoadings(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Here p13 is a benefit code, not a reference number, and is converted with
                // Convert.ToInt32. An empty p13 throws FormatException, while a missing (null) one
                // gives benefit code 0.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11,
                    BenefitCode = Convert.ToInt32(record.p13)
                };
                Sanitizer.SanitizeObject(dataModelDOC);
                return Service.GetSavedLoadings(dataModelDOC);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("GetUnitAllocation")]
        public HttpResponseMessage GetUnitAllocation(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Standard layout with RefNo from p13.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11,
                    RefNo = record.p13
                };
                Sanitizer.SanitizeObject(dataModelDOC);
                // p14 is passed to GetUnitAllocation as a second argument exactly as received.
                return Service.GetUnitAllocation(dataModelDOC, record.p14);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("GetDocCommissions")]
        public HttpResponseMessage GetDocCommissions(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Same header as RefreshAndGetDocCommissions. The two endpoints differ only in the
                // boolean passed to the service.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11,
                    RefNo = record.p13
                };
                Sanitizer.SanitizeObject(dataModelDOC);
                // false: read the saved commissions. The refresh endpoint below passes true.
                return Service.GetDocCommissions(dataModelDOC, false);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("RefreshAndGetDocCommissions")]
        public HttpResponseMessage RefreshAndGetDocCommissions(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Identical header construction to GetDocCommissions.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11,
                    RefNo = record.p13
                };
                Sanitizer.SanitizeObject(dataModelDOC);
                // true selects the refresh behaviour of the same service method.
                return Service.GetDocCommissions(dataModelDOC, true);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpGet]
        [Route("GetPayerMedicalHistory")]
        public HttpResponseMessage GetPayerMedicalHistory(string o, string p1, string p2, string p3, string p4, string p5, string p6, string p7, string p8, string p9, string p10, string p11, string p12, string p13, string p14)
        {
            // GET endpoint with fifteen query parameters in the standard positions. Here p13 is a
            // client code and p14 a person id, and no reference number is read.
            ControllerLogic ContollerSpecific = delegate ()
            {
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(o).ToInt32(),
                    BranchId = Convert.ToInt32(p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(p12).ToInt32(),
                    InsuType = p4,
                    DocType = p5,
                    DocNo = p6,
                    RecordType = p7,
                    Year = p8,
                    IssueCount = p9,
                    EndorsementNo = p10,
                    ApplicationId = p11,
                    ClientCode = p13,
                    PersonId = p14
                };
                Sanitizer.SanitizeObject(dataModelDOC);
                return Service.GetPayerMedicalHistory(dataModelDOC);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSelfMedicalHistoryData")]
        public HttpResponseMessage GetSelfMedicalHistoryData(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Standard layout with both RefNo (p13) and ClientCode (p14). In this endpoint p14
                // identifies the client, not an extra argument.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11,
                    RefNo = record.p13,
                    ClientCode = record.p14
                };
                Sanitizer.SanitizeObject(dataModelDOC);
                return Service.GetSelfMedicalHistoryData(dataModelDOC);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("GetDocReceipts")]
        public HttpResponseMessage GetDocReceipts(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Standard layout with RefNo, used to list the document's receipts.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11,
                    RefNo = record.p13
                };
                Sanitizer.SanitizeObject(dataModelDOC);
                return Service.GetDocReceipts(dataModelDOC);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("RefreshUnitAllocation")]
        public HttpResponseMessage RefreshUnitAllocation(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Standard layout with RefNo, identifying the document whose unit allocation is
                // rerun.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11,
                    RefNo = record.p13
                };
                Sanitizer.SanitizeObject(dataModelDOC);
                // The allocation process gets null and the fixed arguments "WA", "UD" and false.
                // Changing these literals changes how every caller of this endpoint runs the
                // process.
                Service.RunAllocationProcess(dataModelDOC, null, "WA", "UD", false);
                // The payload is fixed confirmation text, not allocation results.
                return "Unit Allocation Processed Successfully";
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedSourceOfIncome")]
        public HttpResponseMessage GetSavedSourceOfIncome(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // String-based header where p13 maps to CLIENT_CODE and p10 to INFO_ID. This
                // differs from the other ProposalEntryHeaderModel endpoints, which use p13 as
                // NA_CODE and ignore p10.
                ProposalEntryHeaderModel proposalEntryHeaderModel = new ProposalEntryHeaderModel()
                {
                    ORG_ID =    record.o,
                    BRANCH_ID = record.p2,
                    MAIN_PRODUCT_CODE = record.p3,
                    SUB_PRODUCT_CODE = record.p12,
                    DOCUMENT_NO = record.p6,
                    DOCUMENT_YEAR = record.p8,
                    APPLICATION_ID = record.p11,
                    ISSUE_COUNT = record.p9,
                    CLIENT_CODE = record.p13,
                    INFO_ID = record.p10
                };
                Sanitizer.SanitizeObject(proposalEntryHeaderModel);
                DataTable dataTable = Service.GetSavedSourceOfIncome(proposalEntryHeaderModel);
                return dataTable;
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("CreateAlteration")]
        public HttpResponseMessage CreateAlteration(PostingDataModel record)
        {
            // Creates a new alteration through the static AlterationServiceILAS after completing
            // keys and setting the underwriting module code.
            ControllerLogic ContollerSpecific = delegate ()
            {
                DocHeaderUtilityILAS.FillKeys(record);
                record.MODULE_CODE = CalvoVio.ProjectGlobalValues.MODULE_UNDERWRITING;
                // The returned header is used only for its RefNo. For example, RefNo A7 gives "New
                // Alteration No. A7 Created Successfully".
                DocumentHeaderModelILAS newAlteration = AlterationServiceILAS.CreateAlteration(record);
                return "New Alteration No. " + newAlteration.RefNo + " Created Successfully";
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("DeleteDocument")]
        public HttpResponseMessage DeleteDocument(PostingDataModel record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // FillKeys and the module code are applied in the same order as the write actions,
                // but the deletion goes through AlterationServiceILAS rather than Service.
                DocHeaderUtilityILAS.FillKeys(record);
                record.MODULE_CODE = CalvoVio.ProjectGlobalValues.MODULE_UNDERWRITING;
                AlterationServiceILAS.DeleteDocument(record);
                // REF_NO is read after FillKeys and after the delete call, so the message shows
                // the reference as it stands on the record at that point.
                return "Document " + record.REF_NO + " Deleted Successfully";
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("GetDocumentTopupAndAdvanceAmount")]
        public HttpResponseMessage GetDocumentTopupAndAdvanceAmount(CommonParamsOrgDTO record)
        {
            // Reads a CommonParamsOrgDTO: o organization, p1 reference number, p2 money transfer
            // source and p3 settlement number.
            ControllerLogic ContollerSpecific = delegate ()
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                dataModel.OrgId = Convert.ToInt32(record.o);
                // p1 and p2 are decoded, but p3 is converted with Convert.ToInt32 as received. An
                // empty p3 throws FormatException; a null p3 gives 0.
                dataModel.RefNo = GetDecodedValue(record.p1);
                dataModel.MoneyTransferSource = GetDecodedValue(record.p2);
                dataModel.SETT_NO = Convert.ToInt32(record.p3);
                return Service.GetDocumentTopupAndAdvanceAmount(dataModel);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("GetDocSelectedInfo")]
        public HttpResponseMessage GetDocSelectedInfo(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Standard layout with RefNo. The header is not sanitized before the service call.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11,
                    RefNo = record.p13
                };
                // Only the exact text "true" in p14 sets DisplayAll. The two nulls passed with it
                // are fixed by this endpoint.
                bool DisplayAll = record.p14 == "true";
                return Service.GetDocSelectedInfo(dataModelDOC,null,null, DisplayAll);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("GetPolicyPR")]
        public HttpResponseMessage GetPolicyPR(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Standard layout with RefNo, sanitized before GetPolicyPR reads it.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11,
                    RefNo = record.p13
                };
                Sanitizer.SanitizeObject(dataModelDOC);
                return Service.GetPolicyPR(dataModelDOC);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpGet]
        [Route("GetTotalMedicalCharges")]
        public HttpResponseMessage GetTotalMedicalCharges(string o, string p1, string p2, string p3, string p4, string p5, string p6, string p7, string p8, string p9, string p10, string p11, string p12)
        {
            // GET endpoint with thirteen query parameters in the standard positions, without a
            // reference number.
            ControllerLogic ContollerSpecific = delegate ()
            {
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(o).ToInt32(),
                    BranchId = Convert.ToInt32(p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(p12).ToInt32(),
                    InsuType = p4,
                    DocType = p5,
                    DocNo = p6,
                    RecordType = p7,
                    Year = p8,
                    IssueCount = p9,
                    EndorsementNo = p10,
                    ApplicationId = p11
                };
                return Service.GetTotalMedicalCharges(dataModelDOC);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCancellationChargableInfo")]
        public HttpResponseMessage GetCancellationChargableInfo(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Standard layout without RefNo. Unlike most readers, the call goes to
                // DocHeaderUtilityILAS directly rather than through the service.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11
                };
                return DocHeaderUtilityILAS.GetCancellationChargableInfo(dataModelDOC);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("GetReinstatementPaymentInfo")]
        public HttpResponseMessage GetReinstatementPaymentInfo(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Same header as GetCancellationChargableInfo, answered by the utility's
                // reinstatement-payment lookup.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11
                };
                return DocHeaderUtilityILAS.GetReinstatementPaymentInfo(dataModelDOC);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("GetDataForSearchingFilters")]


        public HttpResponseMessage GetDataForSearchingFilters(CommonParamsDataModelForPost record)
        {
            // Only the organization (o) and application id (p1) are read, both through
            // Convert.ToInt32.
            ControllerLogic ContollerSpecific = delegate ()
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                dataModel.OrgId = Convert.ToInt32(record.o);
                dataModel.AppId = Convert.ToInt32(record.p1);
                return Service.GetDataForSearchingFilters(dataModel);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("GetDataForClient")]
        public HttpResponseMessage GetDataForClient(CommonParamsDataModelForPost record)
        {
            // Same two inputs as GetDataForSearchingFilters: organization in o, application in p1.
            ControllerLogic ContollerSpecific = delegate ()
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                dataModel.OrgId = Convert.ToInt32(record.o);
                dataModel.AppId = Convert.ToInt32(record.p1);
                return Service.GetDataForClient(dataModel);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }



        [Authorize]
        [HttpPost]
        [Route("GetDataForClientByClientCode")]


        public HttpResponseMessage GetDataForClientByClientCode(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                dataModel.OrgId = Convert.ToInt32(record.o);
                dataModel.AppId = Convert.ToInt32(record.p1);
                // The client code in p2 is an integer here, so a non-numeric or empty p2 throws
                // FormatException before the service runs.
                dataModel.ClientCode = Convert.ToInt32(record.p2);
                return Service.GetDataForClientByClientCode(dataModel);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }


        [Authorize]
        [HttpPost]
        [Route("GetDataForRefereeByRefereeCode")]
        public HttpResponseMessage GetDataForRefereeByRefereeCode(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                dataModel.OrgId = Convert.ToInt32(record.o);
                dataModel.AppId = Convert.ToInt32(record.p1);
                // p2 is stored as BankRepresentativeName and kept as text; no numeric conversion
                // applies to it.
                dataModel.BankRepresentativeName = record.p2;
                return Service.GetDataForRefereeByRefereeCode(dataModel);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("GetDataForProfileTab")]
        public HttpResponseMessage GetDataForProfileTab(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Organization and application only, as in the other GetDataFor endpoints.
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                dataModel.OrgId = Convert.ToInt32(record.o);
                dataModel.AppId = Convert.ToInt32(record.p1);
                return Service.GetDataForProfileTab(dataModel);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("GetDataForPersonalInfo")]
        public HttpResponseMessage GetDataForPersonalInfo(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Organization and application only, used to fetch personal info data.
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                dataModel.OrgId = Convert.ToInt32(record.o);
                dataModel.AppId = Convert.ToInt32(record.p1);
                return Service.GetDataForPersonalInfo(dataModel);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("SetCustomQueryForSocialAccounts")]
        public HttpResponseMessage SetCustomQueryForSocialAccounts(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Standard layout with RefNo. p14, p15 and p16 are passed to the service as three
                // extra string arguments in that order.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11,
                    RefNo = record.p13
                };
                return Service.SetCustomQueryForSocialAccounts(dataModelDOC,record.p14,record.p15, record.p16);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("SetCustomQueryForClientAddress")]
        public HttpResponseMessage SetCustomQueryForClientAddress(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Same header and same p14 to p16 extra arguments as
                // SetCustomQueryForSocialAccounts, aimed at the client address query.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11,
                    RefNo = record.p13
                };
                return Service.SetCustomQueryForClientAddress(dataModelDOC, record.p14, record.p15, record.p16);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("GetDocumentAttachment")]
        public HttpResponseMessage GetDocumentAttachment(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Standard layout without RefNo, sanitized before the attachment lookup.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11
                };
                Sanitizer.SanitizeObject(dataModelDOC);
                return Service.GetDocumentAttachment(dataModelDOC);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("SetCustomQueryForFunds")]
        public HttpResponseMessage SetCustomQueryForFunds(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Standard layout with RefNo and no extra arguments.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11,
                    RefNo = record.p13
                };
                return Service.SetCustomQueryForFunds(dataModelDOC);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("SetCustomQueryForImmunizationHistory")]
        public HttpResponseMessage SetCustomQueryForImmunizationHistory(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Same header plus the p14 to p16 trio used by the other custom-query endpoints.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11,
                    RefNo = record.p13
                };
                return Service.SetCustomQueryForImmunizationHistory(dataModelDOC, record.p14, record.p15, record.p16);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("SetCustomQueryForBankDetails")]
        public HttpResponseMessage SetCustomQueryForBankDetails(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Same header plus the p14 to p16 trio, for the bank details query.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11,
                    RefNo = record.p13
                };
                return Service.SetCustomQueryForBankDetails(dataModelDOC, record.p14, record.p15, record.p16);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("GetFundChargesCount")]
        public HttpResponseMessage GetFundChargesCount(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Standard layout with RefNo, used to count fund charges.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11,
                    RefNo = record.p13
                };
                return Service.GetFundChargesCount(dataModelDOC);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("GetSavedAttachments")]
        public HttpResponseMessage GetSavedAttachments(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Standard layout with RefNo. The agent filter is added below only when supplied.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11,
                    RefNo = record.p13
                };
                // AgentId is set only for a non-empty p14, so omitting it leaves the header's
                // default. A supplied p14 must be numeric or Convert.ToInt32 throws.
                if (!string.IsNullOrEmpty(record.p14))
                    dataModelDOC.AgentId = Convert.ToInt32(record.p14);
                return Service.GetSavedAttachments(dataModelDOC);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("GetMessageInquiry")]
        public HttpResponseMessage GetMessageInquiry(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Compact layout, unlike the document endpoints: p1 is the branch, p2 the
                // application and p3 the reference number. p4 travels to the service as a separate
                // argument.
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                dataModel.OrgId = Convert.ToInt32(record.o);
                dataModel.BranchId = Convert.ToInt32(record.p1);
                dataModel.AppId = Convert.ToInt32(record.p2);
                dataModel.RefNo = record.p3;
                return Service.GetMessageInquiry(dataModel, record.p4);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("GetEmailInquiry")]
        public HttpResponseMessage GetEmailInquiry(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Same compact layout as GetMessageInquiry, for the email history.
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                dataModel.OrgId = Convert.ToInt32(record.o);
                dataModel.BranchId = Convert.ToInt32(record.p1);
                dataModel.AppId = Convert.ToInt32(record.p2);
                dataModel.RefNo = record.p3;
                return Service.GetEmailInquiry(dataModel, record.p4);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("GetSavedDeductions")]
        public HttpResponseMessage GetSavedDeductions(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Standard layout with RefNo, used to fetch saved deductions.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11,
                    RefNo = record.p13
                };
                return Service.GetSavedDeductions(dataModelDOC);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("GetSavedCharges")]
        public HttpResponseMessage GetSavedCharges(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Standard layout with RefNo, used to fetch saved charges.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11,
                    RefNo = record.p13
                };
                return Service.GetSavedCharges(dataModelDOC);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("SetCustomQueryForFamilyHistory")]
        public HttpResponseMessage SetCustomQueryForFamilyHistory(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Standard layout with RefNo. A single extra argument, p14, is passed to the
                // family-history query.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11,
                    RefNo = record.p13
                };
                return Service.SetCustomQueryForFamilyHistory(dataModelDOC,record.p14);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("GetPaymentMode")]
        public HttpResponseMessage GetPaymentMode(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                int OrgId = Convert.ToInt32(record.o);
                // TakafulType is taken from p1 without GetDecodedValue, unlike GetEmploymentType,
                // which decodes the same kind of value.
                string TakafulType = record.p1;
                return Service.GetPaymentMode(OrgId, TakafulType);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("GetRenewalOnProduct")]
        public HttpResponseMessage GetRenewalOnProduct(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                // p1 and p2 are the main and sub-product codes here, not the branch and document
                // type of other layouts. Both must be numeric or null.
                dataModel.OrgId = Convert.ToInt32(record.o);
                dataModel.MainProductCode = Convert.ToInt32(record.p1);
                dataModel.SubProductCode = Convert.ToInt32(record.p2);
                return Service.GetRenewalOnProduct(dataModel);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("GetSavedAlterationNotes")]
        public HttpResponseMessage GetSavedAlterationNotes(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Standard layout without RefNo, used to fetch saved alteration notes.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11
                };
                return Service.GetSavedAlterationNotes(dataModelDOC);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("GetHoldReleasePoliciesIL")]
        public HttpResponseMessage GetHoldReleasePoliciesIL(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Compact layout: p1 branch, p2 hold flag. The flag is kept as text and the model
                // is sanitized before the service call.
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                dataModel.OrgId = Convert.ToInt32(record.o);
                dataModel.BranchId = Convert.ToInt32(record.p1);
                dataModel.POLICY_HOLD_FLAG = record.p2;
                Sanitizer.SanitizeObject(dataModel);
                return Service.GetHoldReleasePoliciesIL(dataModel);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("GetPolicyHoldRelease")]
        public HttpResponseMessage GetPolicyHoldRelease(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                dataModel.OrgId = Convert.ToInt32(record.o);
                // p1 is trimmed of surrounding whitespace before it becomes the master reference.
                // A null p1 throws NullReferenceException at this call.
                dataModel.MasterRefNo = record.p1.Trim();
                return Service.GetPolicyHoldRelease(dataModel);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("GetPolicyHold")]
        public HttpResponseMessage GetPolicyHold(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Compact layout: p1 branch, p2 document type, p3 year, p4 document number, p5
                // endorsement. Only the organization and branch are converted to integers.
                CommonParamsDataModel dataModel = new CommonParamsDataModel()
                {
                    OrgId = Convert.ToInt32(record.o),
                    BranchId = Convert.ToInt32(record.p1),
                    DocType = record.p2,
                    DocYear = record.p3,
                    DocNo = record.p4,
                    EndorsementNo = record.p5
                };
                return Service.GetPolicyHold(dataModel);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("GetEffectiveAlterationDateOnAnnualAnniversary")]
        public HttpResponseMessage GetEffectiveAlterationDateOnAnnualAnniversary(CommonParamsDataModelForPost PostModel)
        {
            // Every field except the reference key is decoded before use. Numeric ones are decoded
            // first and then converted, so the decoded text, not the raw text, must be numeric.
            ControllerLogic ContollerSpecific = delegate ()
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                dataModel.OrgId = Convert.ToInt32(GetDecodedValue(PostModel.o));
                dataModel.BranchId = Convert.ToInt32(GetDecodedValue(PostModel.p2));
                dataModel.MainProductCode = Convert.ToInt32(GetDecodedValue(PostModel.p3));
                dataModel.TakafulType = GetDecodedValue(PostModel.p4);
                dataModel.DocType = GetDecodedValue(PostModel.p5);
                dataModel.DocNo = GetDecodedValue(PostModel.p6);
                dataModel.RecordType = GetDecodedValue(PostModel.p7);
                dataModel.DocYear = GetDecodedValue(PostModel.p8);
                dataModel.IssueCount = GetDecodedValue(PostModel.p9).ToInt32();
                dataModel.EndorsementNo = GetDecodedValue(PostModel.p10);
                dataModel.AppId = GetDecodedValue(PostModel.p11).ToInt32();
                dataModel.SubProductCode = GetDecodedValue(PostModel.p12).ToInt32();
                // p13 is stored as ReferenceKey exactly as received, the only field in this action
                // that skips GetDecodedValue.
                dataModel.ReferenceKey = PostModel.p13;
                Sanitizer.SanitizeObject(dataModel);
                return Service.GetEffectiveAlterationDateOnAnnualAnniversary(dataModel);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("GetCBCProcessSavedData")]
        public HttpResponseMessage GetCBCProcessSavedData(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // Standard layout with RefNo, used to read saved CBC process data.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p12).ToInt32(),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = (record.p7),
                    Year = (record.p8),
                    IssueCount = record.p9,
                    EndorsementNo = (record.p10),
                    ApplicationId = record.p11,
                    RefNo = record.p13
                };
                return Service.GetCBCProcessSavedData(dataModelDOC);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
        [Authorize]
        [HttpPost]
        [Route("GetCBCLookUp")]
        public HttpResponseMessage GetCBCLookUp(CommonParamsDataModelForPost PostModel)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                #region Decoding Params
                // p1 to p9 are decoded in place, but only o to p4 feed the model below.
                PostModel.o = GetDecodedValue(PostModel.o);
                PostModel.p1 = GetDecodedValue(PostModel.p1);
                PostModel.p2 = GetDecodedValue(PostModel.p2);
                PostModel.p3 = GetDecodedValue(PostModel.p3);
                PostModel.p4 = GetDecodedValue(PostModel.p4);
                PostModel.p5 = GetDecodedValue(PostModel.p5);
                PostModel.p6 = GetDecodedValue(PostModel.p6);
                PostModel.p7 = GetDecodedValue(PostModel.p7);
                PostModel.p8 = GetDecodedValue(PostModel.p8);
                PostModel.p9 = GetDecodedValue(PostModel.p9);
                #endregion
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                // CBC lookup layout differs from GetLookUp: p1 is the branch, p2 the main product,
                // p3 the application and p4 the takaful type. There are no "0" defaults, so an
                // empty numeric field throws FormatException.
                dataModel.OrgId = Convert.ToInt32(PostModel.o);
                dataModel.BranchId = Convert.ToInt32(PostModel.p1);
                dataModel.MainProductCode = Convert.ToInt32(PostModel.p2);
                dataModel.AppId = Convert.ToInt32(PostModel.p3);
                dataModel.TakafulType = PostModel.p4;
                Sanitizer.SanitizeObject(dataModel);
                return Service.GetCBCLookUp(dataModel);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }

        [Authorize]
        [HttpPost]
        [Route("GetOwnerClientCode")]
        public HttpResponseMessage GetOwnerClientCode(CommonParamsDataModelForPost record)
        {
            ControllerLogic ContollerSpecific = delegate ()
            {
                // This layout is shifted against the standard one: p4 is the sub-product, p5
                // insurance type, p6 document type, p7 document number, p8 record type, p9 year,
                // p10 issue count, p11 endorsement and p12 application. Clients must not reuse the
                // standard ordering here.
                DocumentHeaderModelILAS dataModelDOC = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o).ToInt32(),
                    BranchId = Convert.ToInt32(record.p2).ToInt32(),
                    MainProductCode = Convert.ToInt32(record.p3).ToInt32(),
                    SubProductCode = Convert.ToInt32(record.p4).ToInt32(),
                    InsuType = record.p5,
                    DocType = record.p6,
                    DocNo = record.p7,
                    RecordType = (record.p8),
                    Year = (record.p9),
                    IssueCount = record.p10,
                    EndorsementNo = (record.p11),
                    ApplicationId = record.p12
                };
                Sanitizer.SanitizeObject(dataModelDOC);
                return Service.GetOwnerClientCode(dataModelDOC);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }





        [Authorize]
        [HttpPost]
        [Route("GetBulkPostingDocuments")]
        public HttpResponseMessage GetBulkPostingDocuments(CommonParamsDataModelForPost PostModel)
        {
            // Lists documents ready for bulk posting in a date range, using the posting service
            // rather than the proposal service.
            ControllerLogic ContollerSpecific = delegate ()
            {
                #region Decoding Params
                PostModel.o = GetDecodedValue(PostModel.o);
                PostModel.p1 = GetDecodedValue(PostModel.p1);
                PostModel.p2 = GetDecodedValue(PostModel.p2);
                PostModel.p3 = GetDecodedValue(PostModel.p3);
                #endregion
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                // o is the organization, and decoded p1 and p2 are the from and to dates, kept as
                // strings. Decoded p3 is not read by this action.
                dataModel.OrgId = Convert.ToInt32(PostModel.o);
                dataModel.FromDate = PostModel.p1;
                dataModel.ToDate = PostModel.p2;
                return postingServiceILAS.GetBulkPostingDocuments(dataModel);
            };
            return RestApi.GetResponse(ContollerSpecific);
        }
    }
}
