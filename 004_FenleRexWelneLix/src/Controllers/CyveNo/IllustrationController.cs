/*
 * Exposes illustration operations over HTTP. Each action unpacks a request body or query string
 * into an illustration model and hands it to IllustrationService or to static helpers such as
 * DocHeaderUtilityILAS, IllustrationHeaderUtility, RatingService and ReportsService, returning
 * what they produce. Every action wraps its work in a RestApiHandler.ControllerLogic lambda and
 * passes it to RestApi.GetResponse, so no service call happens until that handler invokes the
 * delegate. The HTTP response is built from the lambda's return value. Most read actions share one
 * positional layout on the generic DTOs: o for OrgId, p1 for MainProductCode, p3 for BranchId, p4
 * to p7 for the document key parts and p8 for SubProductCode.
 */
using System;
using System.Data;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using IllustrationDataModel = FenleRex.WelneLix.Models.ILAS.IllustrationDataModel;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.WelneLix.Services.CyveNo;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;
using System.IO;
using FenleRex.WelneLix.Services.Reports;
using Microsoft.Reporting.WebForms;
using System.Web.Hosting;

namespace FenleRex.WelneLix.Controllers.CyveNo
{
    /// <summary>
    /// Each action's Route value is appended to this prefix, so the first action answers POST
    /// api/Illustration/GenerateDetail. Every action carries Authorize, so the framework rejects
    /// unauthenticated calls before any action body runs.
    /// </summary>
    [RoutePrefix("api/Illustration")]
    public class IllustrationController : ApiController
    {
        /// <summary>
        /// Created together with the controller. ASP.NET Web API builds a new controller per
        /// request by default, so this service instance is not shared across requests.
        /// CancelIllustration creates its own instance instead of using this field.
        /// </summary>
        IllustrationService Service = new IllustrationService();
        /// <summary>
        /// Turns each action's ControllerLogic delegate into the HttpResponseMessage that the
        /// action returns.
        /// </summary>
        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("GenerateDetail")]
        public HttpResponseMessage GenerateDetail(DocumentHeaderModel record)
        {
            // The lambda only captures record. GenerateIllustrationData runs when GetResponse
            // invokes it, and the fixed message becomes the result only if that call returns
            // normally.
            RestApiHandler.ControllerLogic logic = () =>
            {
                Service.GenerateIllustrationData(record);
                return "Illustration Detail Generated Successfully";
            };

            return RestApi.GetResponse(logic);
        }


        #region General Queries


        [Authorize]
        [HttpPost]
        [Route("ReturnProposal")]
        public HttpResponseMessage ReturnProposal(IllustrationDataModel record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                // Pushes the illustration data back onto the proposal through the static
                // DocHeaderUtilityILAS helper rather than the Service field. The constant text is
                // the only payload returned.
                DocHeaderUtilityILAS.UpdateProposalFromIllustration(record);
                return "Proposal Returned Successfully";
            };

            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("GenerateDetailForPOS")]
        public HttpResponseMessage GenerateDetailForPOS(IllustrationDataModel record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                // Same pattern as GenerateDetail, but it takes an IllustrationDataModel and calls
                // the POS variant. The reply text is identical, so a caller cannot tell the two
                // apart from the response alone.
                Service.GenerateIllustrationDataForPOS(record);
                return "Illustration Detail Generated Successfully";
            };

            return RestApi.GetResponse(logic);
        }
        [Authorize]
        [HttpPost]
        [Route("GenerateDetailForProposal")]
        public HttpResponseMessage GenerateDetailForProposal(DocumentHeaderModelILAS record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                // Proposal variant taking a DocumentHeaderModelILAS. It shares its success text
                // with the other two generate actions.
                Service.GenerateIllustrationDataForProposal(record);
                return "Illustration Detail Generated Successfully";
            };

            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetLookUp")]
        public HttpResponseMessage GetLookUp(CommonParamsDataModelForPost PostModel)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                // Each value from o to p11 passes through GetDecodedValue before any conversion,
                // so the Convert calls below see the decoded text rather than the raw posted text.
                PostModel.o = RestApiHandler.GetDecodedValue(PostModel.o);
                PostModel.p1 = RestApiHandler.GetDecodedValue(PostModel.p1);
                PostModel.p2 = RestApiHandler.GetDecodedValue(PostModel.p2);
                PostModel.p3 = RestApiHandler.GetDecodedValue(PostModel.p3);
                PostModel.p4 = RestApiHandler.GetDecodedValue(PostModel.p4);
                PostModel.p5 = RestApiHandler.GetDecodedValue(PostModel.p5);
                PostModel.p6 = RestApiHandler.GetDecodedValue(PostModel.p6);
                PostModel.p7 = RestApiHandler.GetDecodedValue(PostModel.p7);
                PostModel.p8 = RestApiHandler.GetDecodedValue(PostModel.p8);
                PostModel.p9 = RestApiHandler.GetDecodedValue(PostModel.p9);
                PostModel.p10 = RestApiHandler.GetDecodedValue(PostModel.p10);
                PostModel.p11 = RestApiHandler.GetDecodedValue(PostModel.p11);
                IllustrationDataModel model = new IllustrationDataModel();
                // Convert.ToInt32 returns 0 for a null string but throws FormatException for
                // non-numeric text. So an absent o gives ORG_ID 0, while o set to abc fails the
                // whole request.
                model.ORG_ID = Convert.ToInt32(PostModel.o);
                model.APPLICATION_ID = Convert.ToInt32(PostModel.p1);
                // Text fields such as CNICNO, DOC_REFERENCE_NO and NAME1 are copied unchanged, so
                // null stays null.
                model.CNICNO = PostModel.p2;
                model.DOC_REFERENCE_NO = PostModel.p3;
                model.SUB_PRODUCT_CODE = Convert.ToInt32(PostModel.p4);
                model.NAME1 = PostModel.p5;
                model.ChannelId = Convert.ToInt32(PostModel.p6);
                model.ModelId = Convert.ToInt32(PostModel.p7);
                model.AgentId = PostModel.p8;
                model.PartnerId = PostModel.p10;
                model.PartnerBranchId = PostModel.p11;
                // The comparison is exact and case-sensitive: only the lowercase text true sets
                // the flag, while True, 1 or null leave IsFromIllustrationPage false.
                model.IsFromIllustrationPage = PostModel.p9 == "true" ? true : false;
                model.FromDate = PostModel.p12;
                model.ToDate = PostModel.p13;

                // Non-paged lookup. The GET route below fills the same model fields but calls
                // GetLookUpPaged instead.
                var listObj = Service.GetLookUp(model);
                return listObj;
            };

            return RestApi.GetResponse(logic);
        }

        /// <summary>
        /// This overload is reached by GET on GetLookUpWithPaging, and its values come from the
        /// query string already typed by model binding. So p4 arrives as an int, p9 arrives as a
        /// bool, and no decoding step is applied. When draw, start and length are omitted, the
        /// defaults pass 1, 0 and 10.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("GetLookUpWithPaging")]
        public HttpResponseMessage GetLookUp(string o, string p1, string p2, string p3, int p4, string p5, string p6, string p7, string p8 = null, bool p9 = false, string p10 = null, string p11 = null, string p12 = null, string p13 = null, string draw = "1", string start = "0", string length = "10")
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                IllustrationDataModel model = new IllustrationDataModel();
                // o, p1, p6 and p7 still go through Convert.ToInt32, so an omitted value maps to 0
                // while non-numeric text throws.
                model.ORG_ID = Convert.ToInt32(o);
                model.APPLICATION_ID = Convert.ToInt32(p1);
                model.CNICNO = p2;
                model.DOC_REFERENCE_NO = p3;
                model.SUB_PRODUCT_CODE = p4;
                model.NAME1 = p5;
                model.ChannelId = Convert.ToInt32(p6);
                model.ModelId = Convert.ToInt32(p7);
                model.AgentId = p8;
                model.PartnerId = p10;
                model.PartnerBranchId = p11;
                model.IsFromIllustrationPage = p9;
                model.FromDate = p12;
                model.ToDate = p13;

                // draw, start and length are strings converted by the ToInt32 extension. For
                // example, start=20&length=10 passes 20 and 10 to GetLookUpPaged, with draw left
                // at its default of 1.
                var listObj = Service.GetLookUpPaged(model, draw.ToInt32(), start.ToInt32(), length.ToInt32());
                return listObj;
            };

            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetExportData")]
        public HttpResponseMessage GetExportData(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                // Builds the document key from the shared positional layout. p4 to p7 stay as
                // text, and the numeric fields go through the ToInt32 extension rather than
                // Convert.ToInt32.
                IllustrationHeaderDataModel model = new IllustrationHeaderDataModel()
                {
                    OrgId = record.o.ToInt32(),
                    MainProductCode = record.p1.ToInt32(),
                    BranchId = record.p3.ToInt32(),
                    ApplicationId = record.p4,
                    DocYear = record.p5,
                    DocNo = record.p6,
                    IssueCount = record.p7,
                    SubProductCode = record.p8.ToInt32(),
                    SA = record.p9.ToInt32(),
                    PolicyTerm = record.p10.ToInt32()
                };
                var listObj = Service.GetExportData(model);
                return listObj;
            };

            return RestApi.GetResponse(logic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetExportDataMonthly")]
        public HttpResponseMessage GetExportDataMonthly(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                // The mapping is identical to GetExportData and only the service method differs,
                // so a change to the key layout must be made in both.
                IllustrationHeaderDataModel model = new IllustrationHeaderDataModel()
                {
                    OrgId = record.o.ToInt32(),
                    MainProductCode = record.p1.ToInt32(),
                    BranchId = record.p3.ToInt32(),
                    ApplicationId = record.p4,
                    DocYear = record.p5,
                    DocNo = record.p6,
                    IssueCount = record.p7,
                    SubProductCode = record.p8.ToInt32(),
                    SA = record.p9.ToInt32(),
                    PolicyTerm = record.p10.ToInt32()
                };
                var listObj = Service.GetExportDataMonthly(model);
                return listObj;
            };

            return RestApi.GetResponse(logic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetAdhocClient")]
        public HttpResponseMessage GetAdhocClient(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                // Only ORG_ID and CNICNO are set; every other field of the model keeps its default
                // value for the ad hoc client lookup.
                IllustrationDataModel model = new IllustrationDataModel();
                model.ORG_ID = Convert.ToInt32(record.o);
                model.CNICNO = record.p1;

                var listObj = Service.GetAdhocClient(model);
                return listObj;
            };

            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetIllustrationDetail")]
        public HttpResponseMessage GetIllustrationDetail(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                IllustrationHeaderDataModel model = new IllustrationHeaderDataModel()
                {
                    OrgId = Convert.ToInt32(record.o),
                    MainProductCode = Convert.ToInt32(record.p1),
                    BranchId = Convert.ToInt32(record.p3),
                    ApplicationId = record.p4,
                    DocYear = record.p5,
                    DocNo = record.p6,
                    IssueCount = record.p7,
                    SubProductCode = Convert.ToInt32(record.p8),
                    SA = Convert.ToDouble(record.p9),
                    PolicyTerm = Convert.ToInt32(record.p10)
                };
                // p11 picks the layout. Only the exact uppercase Y selects the year-wise detail;
                // y, N, null or anything else falls to the month-wise call, with false as its
                // second argument.
                if (record.p11 == "Y")
                {
                    return Service.GetIllustrationDetailYearWise(model);
                }
                else
                {
                    return Service.GetIllustrationDetailMonthWise(model, false);
                }
            };

            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedFAP")]
        public HttpResponseMessage GetSavedFAP(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                // This is the key mapping shared by the saved-data reads (FAP, cash back, medical
                // requirements, funds, riders and loading rate). It uses the same eight fields
                // from o, p1 and p3 to p8, and p2 is not part of it.
                IllustrationHeaderDataModel model = new IllustrationHeaderDataModel()
                {
                    OrgId = Convert.ToInt32(record.o),
                    MainProductCode = Convert.ToInt32(record.p1),
                    BranchId = Convert.ToInt32(record.p3),
                    ApplicationId = record.p4,
                    DocYear = record.p5,
                    DocNo = record.p6,
                    IssueCount = record.p7,
                    SubProductCode = Convert.ToInt32(record.p8)
                };


                var listObj = Service.GetSavedFAP(model);
                return listObj;
            };

            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCashBackValues")]
        public HttpResponseMessage GetCashBackValues(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                // Same key fields as GetSavedFAP. Any change to the key layout has to be repeated
                // in each of these matching initializers.
                IllustrationHeaderDataModel model = new IllustrationHeaderDataModel()
                {
                    OrgId = Convert.ToInt32(record.o),
                    MainProductCode = Convert.ToInt32(record.p1),
                    BranchId = Convert.ToInt32(record.p3),
                    ApplicationId = record.p4,
                    DocYear = record.p5,
                    DocNo = record.p6,
                    IssueCount = record.p7,
                    SubProductCode = Convert.ToInt32(record.p8)
                };


                var listObj = Service.GetCashBackValues(model);
                return listObj;
            };

            return RestApi.GetResponse(logic);
        }


        [Authorize]
        [HttpPost]
        [Route("GetSavedMedicalRequirements")]
        public HttpResponseMessage GetSavedMedicalRequirements(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                IllustrationHeaderDataModel model = new IllustrationHeaderDataModel()
                {
                    OrgId = Convert.ToInt32(record.o),
                    MainProductCode = Convert.ToInt32(record.p1),
                    BranchId = Convert.ToInt32(record.p3),
                    ApplicationId = record.p4,
                    DocYear = record.p5,
                    DocNo = record.p6,
                    IssueCount = record.p7,
                    SubProductCode = Convert.ToInt32(record.p8)
                };
                var listObj = Service.GetSavedMedicalRequirements(model);
                return listObj;
            };

            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedFunds")]
        public HttpResponseMessage GetSavedFunds(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                IllustrationHeaderDataModel model = new IllustrationHeaderDataModel()
                {
                    OrgId = Convert.ToInt32(record.o),
                    MainProductCode = Convert.ToInt32(record.p1),
                    BranchId = Convert.ToInt32(record.p3),
                    ApplicationId = record.p4,
                    DocYear = record.p5,
                    DocNo = record.p6,
                    IssueCount = record.p7,
                    SubProductCode = Convert.ToInt32(record.p8)
                };
                var listObj = Service.GetSavedFunds(model);
                return listObj;
            };

            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedRiders")]
        public HttpResponseMessage GetSavedRiders(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                IllustrationHeaderDataModel model = new IllustrationHeaderDataModel()
                {
                    OrgId = Convert.ToInt32(record.o),
                    MainProductCode = Convert.ToInt32(record.p1),
                    BranchId = Convert.ToInt32(record.p3),
                    ApplicationId = record.p4,
                    DocYear = record.p5,
                    DocNo = record.p6,
                    IssueCount = record.p7,
                    SubProductCode = Convert.ToInt32(record.p8)
                };
                var listObj = Service.GetSavedRiders(model);
                return listObj;
            };

            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("CalculationProcess")]
        public HttpResponseMessage CalculationProcess(IllustrationCalculationDataModel model)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                // The body model is passed straight through, with true as the second argument of
                // CalculationProcess, and the service result is returned as the payload.
                var listObj = Service.CalculationProcess(model, true);
                return listObj;
            };

            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("ReviseIllustration")]
        public HttpResponseMessage ReviseIllustration(PostingDataModel record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                // ReviseIllustration on a fresh IllustrationHeaderUtility returns the new header,
                // and its RefNo is spliced into the message. For example, RefNo 1024 gives New
                // Ref. No. 1024 Created Successfully, while a null RefNo leaves a double space in
                // its place.
                IllustrationHeaderDataModel newHeader = new IllustrationHeaderUtility().ReviseIllustration(record);
                return "New Ref. No. " + newHeader.RefNo + " Created Successfully";
            };

            return RestApi.GetResponse(logic);
        }


        [Authorize]
        [HttpPost]
        [Route("ConvertToProposal")]
        public HttpResponseMessage ConvertToProposal(PostingDataModel record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                // The created proposal header itself is the payload, so the client receives the
                // new document rather than a message.
                DocumentHeaderModelILAS listObj = DocHeaderUtilityILAS.ConvertToProposal(record);
                return listObj;
            };

            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetIllustrationInflationData")]
        public HttpResponseMessage GetIllustrationInflationData(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                IllustrationHeaderDataModel model = new IllustrationHeaderDataModel()
                {
                    OrgId = Convert.ToInt32(record.o),
                    MainProductCode = Convert.ToInt32(record.p1),
                    BranchId = Convert.ToInt32(record.p3),
                    ApplicationId = record.p4,
                    DocYear = record.p5,
                    DocNo = record.p6,
                    IssueCount = record.p7,
                    SubProductCode = Convert.ToInt32(record.p8)
                };
                // The posted fields only serve to produce model.ReferenceKey. The header loaded by
                // GetDocObj then replaces the model, so later reads such as the entry date come
                // from the stored document, not from the request.
                model = IllustrationHeaderUtility.GetDocObj(model.ReferenceKey);
                string date = model.IllustrationEntryDate;
                // IsNullOrEmpty covers both a missing and a blank entry date. For example, an
                // empty IllustrationEntryDate with a set CreationDate passes the creation date to
                // the service.
                if (string.IsNullOrEmpty(date))
                    date = model.CreationDate;
                // As in GetIllustrationDetail, only uppercase Y selects the yearly figures; any
                // other p9, including null, gives the month-wise data.
                if (record.p9 =="Y") { 
                    return Service.GetIllustrationInflationData(model, date);
                }
                else
                {
                    return Service.GetIllustrationInflationDataMonthWise(model, date);
                }
            };

            return RestApi.GetResponse(logic);
        }
        #endregion General Queries


        [Authorize]
        [HttpPost]
        [Route("SaveDetail")]
        public HttpResponseMessage SaveDetail(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                // Extends the standard key by storing p9, p10 and p11 in custom_field1,
                // custom_field2 and custom_field4; custom_field3 is left unset.
                IllustrationHeaderDataModel model = new IllustrationHeaderDataModel()
                {
                    OrgId = Convert.ToInt32(record.o),
                    MainProductCode = Convert.ToInt32(record.p1),
                    BranchId = Convert.ToInt32(record.p3),
                    ApplicationId = record.p4,
                    DocYear = record.p5,
                    DocNo = record.p6,
                    IssueCount = record.p7,
                    SubProductCode = Convert.ToInt32(record.p8),
                    custom_field1 = record.p9,
                    custom_field2 = record.p10,
                    custom_field4 = record.p11,
                };

                IllustrationHeaderUtility.SaveDetail(model);
                // The boolean is constant, so it only signals that SaveDetail completed without an
                // exception escaping.
                return true;
            };

            return RestApi.GetResponse(logic);
        }


        [Authorize]
        [HttpPost]
        [Route("RollbackIllustration")]
        public HttpResponseMessage RollbackIllustration(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                // Rollback uses its own layout: p1 is AppId and p2 is BranchId (not p3 as in the
                // read actions), with p3 as RefNo and p4 as BaseDocNoKey.
                DocumentHeaderModelILAS model = new DocumentHeaderModelILAS();
                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.p1);
                model.BranchId = Convert.ToInt32(record.p2);
                model.RefNo = record.p3;
                model.BaseDocNoKey = record.p4;


                var listObj = DocHeaderUtilityILAS.RollbackIllustration(model);
                return listObj;
            };

            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("CalculateReverseProcess")]
        public HttpResponseMessage CalculateReverseProcess(IllustrationCalculationDataModel model)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                // Runs the reverse calculation on the posted model. Nothing computed is returned,
                // only the Success text.
                Service.RunReverseCalculationProcess(model);
                return "Success";
            };

            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("CheckForDuplicateRiderGroupCode")]
        public HttpResponseMessage CheckForDuplicateRiderGroupCode(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                // Only OrgId, MainProductCode, SubProductCode and custom_field1 are set for the
                // check. SubProductCode comes from p8, as in the read actions.
                IllustrationHeaderDataModel model = new IllustrationHeaderDataModel()
                {
                    OrgId = Convert.ToInt32(record.o),
                    MainProductCode = Convert.ToInt32(record.p1),
                    SubProductCode = Convert.ToInt32(record.p8),
                    custom_field1 = record.p2 //  RiderGroupCode
                };

                return Service.CheckForDuplicateRiderGroupCode(model);
            };

            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetWakalaPercent")]
        public HttpResponseMessage GetWakalaPercent(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                // In this action p2 is the sub product and p3 the rider code, unlike the p8 used
                // for SubProductCode elsewhere.
                IllustrationCalculationDataModel headerModel = new IllustrationCalculationDataModel();
                headerModel.OrgId = record.o.ToInt32();
                headerModel.MainProductCode = record.p1.ToInt32();
                headerModel.SubProductCode = record.p2.ToInt32();
                IllustrationRiderDataModel riderModel = new IllustrationRiderDataModel();
                riderModel.RiderCode = record.p3.ToInt32();

                // Queries RatingService directly instead of going through the Service field, and
                // returns the DataTable as received.
                DataTable wakalaPercentage = RatingService.GetWakalaPercentageQueryResult(headerModel, riderModel);
                return wakalaPercentage;
            };

            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("CancelIllustration")]
        public HttpResponseMessage CancelIllustration(PostingDataModel record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                // Uses a new IllustrationService instance rather than the Service field; the text
                // returned is fixed.
                var objService = new IllustrationService();
                objService.CancelIllustration(record);

                return "Illustration Cancelled successfully!";
            };
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("SaveIllustrationHeader")]
        public HttpResponseMessage SaveIllustrationHeader(IllustrationHeaderDataModel record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                // This and the following save actions forward the body untouched and return
                // whatever the matching Service method returns.
                return Service.SaveIllustrationHeader(record);
            };

            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("SaveIllustrationFunds")]
        public HttpResponseMessage SaveIllustrationFunds(IllustrationHeaderDataModel record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                return Service.SaveIllustrationFunds(record);
            };

            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("SaveIllustrationRiders")]
        public HttpResponseMessage SaveIllustrationRiders(IllustrationHeaderDataModel record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                return Service.SaveIllustrationRiders(record);
            };

            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("SaveIllustrationTopUps")]
        public HttpResponseMessage SaveIllustrationTopUps(IllustrationHeaderDataModel record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                return Service.SaveIllustrationTopUps(record);
            };

            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("SaveIllustrationOccupation")]
        public HttpResponseMessage SaveIllustrationOccupation(IllustrationHeaderDataModel record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                return Service.SaveIllustrationOccupation(record);
            };

            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("SaveIllustrationBeneficiary")]
        public HttpResponseMessage SaveIllustrationBeneficiary(ILBeneficiaryDataModel record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                return Service.SaveIllustrationBeneficiary(record);
            };

            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetReportPDF")]
        public HttpResponseMessage GetReportPDF()
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                // Virtual path passed to GetRDLCPath together with the OrgId form value.
                string strFile = "Reports/Illustration/Illustration.aspx";
                // The action has no parameters: all inputs come from the raw form fields of the
                // current request, and PrepareModel also receives the whole collection.
                var columns = HttpContext.Current.Request.Form;

                // The form indexer returns null when OrgId is absent, and calling ToString on it
                // then throws NullReferenceException before any report work starts.
                var reportModel = ReportsService.GetRDLCPath(columns["OrgId"].ToString().ToInt32(), strFile);
                string relativepath = reportModel.Item1;
                string reportWrapper = reportModel.Item2;
                // Item2 is a type name. Type.GetType returns null when the name cannot be
                // resolved, which makes CreateInstance throw. The cast throws InvalidCastException
                // if the type does not derive from ReportDataModelForWebForm.
                ReportDataModelForWebForm service = (ReportDataModelForWebForm)Activator.CreateInstance(Type.GetType(reportWrapper)); ;
                // MapPath turns the relative path from Item1 into a physical path for the wrapper
                // to use.
                service.PrepareModel(columns, HostingEnvironment.MapPath(relativepath));
                // Each call renders with a new ReportViewer instance.
                ReportPDFFile pdf = ReportHelper.GetPDFOnly(service.ReportModel, new ReportViewer());
                // The PDF is also saved under the Temp report bundle folder, named from its
                // FileName plus FileExtension. WriteAllBytes overwrites any file already there
                // with that name.
                string strFileName = Path.Combine(ProjectGlobalValues.GetReportBundlePath("Temp", null, false), pdf.FileName + pdf.FileExtension);
                File.WriteAllBytes(strFileName, pdf.FileByte);
                // The response carries the ReportPDFFile object itself, bytes included,
                // independent of the copy just written to disk.
                return pdf;
            };

            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetMainPlanLoading")]
        public HttpResponseMessage GetMainPlanLoading(CommonParamsOrgDTO model)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                // The generic DTO is passed straight on; this is the only loading action that
                // skips building a header model.
                return Service.GetMainPlanLoading(model);
            };

            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetLoadingRateOfProduct")]
        public HttpResponseMessage GetLoadingRateOfProduct(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                IllustrationHeaderDataModel model = new IllustrationHeaderDataModel()
                {
                    OrgId = Convert.ToInt32(record.o),
                    MainProductCode = Convert.ToInt32(record.p1),
                    BranchId = Convert.ToInt32(record.p3),
                    ApplicationId = record.p4,
                    DocYear = record.p5,
                    DocNo = record.p6,
                    IssueCount = record.p7,
                    SubProductCode = Convert.ToInt32(record.p8)
                };
                // Uses the same key mapping as the saved-data reads.
                return Service.GetLoadingRateOfProduct(model);
            };

            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("CheckRatingfromOccupatioSetup")]
        public HttpResponseMessage CheckRatingfromOccupatioSetup(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                // Uses a distinct layout: a is AppId, p1 is BasicBenefitCode, p2 and p3 are the
                // occupational industry and occupation text, p4 is RefNo, and p5 and p6 are the
                // main and sub product codes.
                IllustrationHeaderDataModel model = new IllustrationHeaderDataModel()
                {
                    OrgId = Convert.ToInt32(record.o),
                    AppId = Convert.ToInt32(record.a),
                    BasicBenefitCode = Convert.ToInt32(record.p1),
                    OccupationalIndustry = record.p2,
                    Occupation = record.p3,
                    RefNo = record.p4,
                    MainProductCode = Convert.ToInt32(record.p5),
                    SubProductCode = Convert.ToInt32(record.p6)
                };
                // Null goes as the second argument, and any return value is discarded. The fixed
                // Benefit is Allowed text is sent whenever the call completes without throwing.
                Service.CheckRatingfromOccupatioSetup(model, null);
                return "Benefit is Allowed";
            };

            return RestApi.GetResponse(logic);
        }
    }
}
