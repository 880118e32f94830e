using System;
using System.Net.Http;
using System.Web.Http;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services;

namespace FenleRex.WelneLix.Controllers.ILAS
{
  /// <summary>
  /// All Route attributes below are relative to this prefix, so GetLookUp is served at
  /// api/UnitTesting/GetLookUp.
  /// </summary>
  [RoutePrefix("api/UnitTesting")]
  public class UnitTestingController : ApiController
  {
    /// <summary>
    /// Used by most actions. CloneProposal, ClonePolicy and GetDocSelectedInfo create their own
    /// ProposalEntryService instead, and the day-end and cache actions create a fresh
    /// DocAllocationService.
    /// </summary>
    private ProposalEntryService Service = new ProposalEntryService();
    /// <summary>
    /// Turns each action's delegate into the HttpResponseMessage; no action builds a response
    /// itself.
    /// </summary>
    private RestApiHandler RestApi = new RestApiHandler();

    /// <summary>
    /// To load Look up after click on search from view screen
    /// </summary>
    /// <param name="PostModel"> CommonParamsDataModelForPost</param>
    /// <returns>HttpResponseMessage</returns>
    [Authorize]
    [HttpPost]
    [Route("GetLookUp")]
    public HttpResponseMessage GetLookUp(CommonParamsDataModelForPost PostModel)
    {
      // Every field goes through GetDecodedValue before any conversion, so the Convert calls below
      // parse the decoded text. Moving the mapping above these lines would parse the raw values
      // instead.
      RestApiHandler.ControllerLogic process = delegate()
      {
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
        PostModel.p12 = RestApiHandler.GetDecodedValue(PostModel.p12);
        PostModel.p13 = RestApiHandler.GetDecodedValue(PostModel.p13);
        PostModel.p14 = RestApiHandler.GetDecodedValue(PostModel.p14);
        PostModel.p15 = RestApiHandler.GetDecodedValue(PostModel.p15);
        PostModel.p16 = RestApiHandler.GetDecodedValue(PostModel.p16);
        PostModel.p17 = RestApiHandler.GetDecodedValue(PostModel.p17);
        PostModel.p18 = RestApiHandler.GetDecodedValue(PostModel.p18);
        PostModel.p19 = RestApiHandler.GetDecodedValue(PostModel.p19);
        PostModel.p20 = RestApiHandler.GetDecodedValue(PostModel.p20);
        PostModel.p21 = RestApiHandler.GetDecodedValue(PostModel.p21);
        PostModel.p22 = RestApiHandler.GetDecodedValue(PostModel.p22);
        PostModel.p23 = RestApiHandler.GetDecodedValue(PostModel.p23);
        PostModel.p24 = RestApiHandler.GetDecodedValue(PostModel.p24);

        // Numeric slots use Convert.ToInt32, which turns a null string into 0 but throws
        // FormatException on text such as "abc". p14 is skipped in this block and read as a flag
        // further down.
        CommonParamsDataModel P = new CommonParamsDataModel();
        P.OrgId = Convert.ToInt32(PostModel.o); P.DocType = PostModel.p1;
        P.BranchId = Convert.ToInt32(PostModel.p2);
        P.MainProductCode = Convert.ToInt32(PostModel.p3);
        P.AppId = Convert.ToInt32(PostModel.p4);
        P.TakafulType = PostModel.p5;
        P.SubmitTag = PostModel.p6;
        P.BaseDocNumber = PostModel.p7;
        P.RefNo = PostModel.p8;
        P.Name1 = PostModel.p9;
        P.CNIC = PostModel.p10;
        P.ChannelId = Convert.ToInt32(PostModel.p11);
        P.ModelId = Convert.ToInt32(PostModel.p12);
        P.AgentId = PostModel.p13;
        P.PartnerId = Convert.ToInt32(PostModel.p15);
        P.PartnerBranchId = Convert.ToInt32(PostModel.p16);

        // The comparison is case-sensitive: only the exact text "true" sets the flag, so "True" or
        // "1" gives false.
        P.IsFromDecisionUpdate = PostModel.p14 == "true";
        P.Status = PostModel.p17;
        P.FromDateSubmit = PostModel.p18;
        P.ToDateSubmit = PostModel.p19;
        P.ReferenceKey = PostModel.p20;
        P.DocNo = PostModel.p21;
        P.FromDate = PostModel.p22;
        P.ToDate = PostModel.p23;
        P.DecisionCode = PostModel.p24;
        // This flag is fixed to true for every request through this endpoint, unlike the other
        // properties, which come from the post body.
        P.FromUnitSimulator = true;

        // Sanitizing runs after every property, including FromUnitSimulator, is assigned and
        // before the service call. That way every value GetLookUp reads has passed through it.
        Sanitizer.SanitizeObject(P);

        return Service.GetLookUp(P);
      };
      // The delegate is only invoked inside GetResponse, so decoding, conversion and the lookup
      // all run there, and the returned HttpResponseMessage is the one GetResponse builds.
      return RestApi.GetResponse(process);
    }

    /// <summary>
    /// To load ProcessUnits from view screen
    /// </summary>
    /// <param name="record"> CommonParamsDataModelForPost</param>
    /// <returns>HttpResponseMessage</returns>
    [Authorize]
    [HttpPost]
    [Route("ProcessUnits")]
    public HttpResponseMessage ProcessUnits(CommonParamsDataModelForPost record)
    {
      // Unlike GetLookUp, the fields are used as received, with no GetDecodedValue step. p1 is not
      // mapped, p4 goes to InsuType as text, and p12 becomes SubProductCode.
      RestApiHandler.ControllerLogic process = delegate()
      {
        DocumentHeaderModelILAS Header = new DocumentHeaderModelILAS()
        {
          OrgId = Convert.ToInt32(record.o), BranchId = Convert.ToInt32(record.p2),
          MainProductCode = Convert.ToInt32(record.p3), SubProductCode = Convert.ToInt32(record.p12),
          InsuType = record.p4, DocType = record.p5, DocNo = record.p6, RecordType = record.p7, Year = record.p8,
          IssueCount = record.p9, EndorsementNo = record.p10, ApplicationId = record.p11,
          RefNo = record.p13, MasterRefNo = record.p16
        };

        // p14, p15 and p17 are passed to RunAllocationProcess as strings alongside the header, and
        // the trailing argument is true on every call from this endpoint.
        var Result = Service.RunAllocationProcess(Header, record.p14, record.p15, record.p17, true);
        return Result;
      };
      return RestApi.GetResponse(process);

    }

    /// <summary>
    /// To load RunProcessDayEnd from view screen
    /// </summary>
    /// <param name="record"> CommonParamsDataModelForPost</param>
    /// <returns>HttpResponseMessage</returns>
    [Authorize]
    [HttpPost]
    [Route("RunProcessDayEnd")]
    public HttpResponseMessage RunProcessDayEnd(CommonParamsDataModelForPost record)
    {
      RestApiHandler.ControllerLogic process = delegate()
      {
        // A new DocAllocationService is created per call. FromUnitSimulator is not set here,
        // whereas RunProcessDayEndDoc sets it to true.
        DocAllocationService docallocationservice = new DocAllocationService();

        // Runs the day end with o, p1 and p2 as integers, p3 and p4 as strings, and a null header,
        // so the run is not tied to a single document.
        var Result = docallocationservice.RunProcessDayEnd(Convert.ToInt32(record.o), Convert.ToInt32(record.p1), Convert.ToInt32(record.p2), record.p3, record.p4, null);
        return Result;
      };
      return RestApi.GetResponse(process);

    }
    
    /// <summary>
    /// To CloneProposal
    /// </summary>
    /// <param name="record"> CommonParamsDataModelForPost</param>
    /// <returns>HttpResponseMessage</returns>
    [Authorize]
    [HttpPost]
    [Route("CloneProposal")]
    public HttpResponseMessage CloneProposal(CommonParamsDataModelForPost record)
    {
      RestApiHandler.ControllerLogic process = delegate()
      {
        // p1 is the only input passed to CloneProposal, together with a constant false. The reply
        // is built from the returned object's RefNo, so a RefNo of 123 yields "New Ref No. 123
        // Created Successfully".
        var source = new ProposalEntryService().CloneProposal(record.p1, false);
        return "New Ref No. " + source.RefNo + " Created Successfully";
      };
      return RestApi.GetResponse(process);
    }

    /// <summary>
    /// Same shape as CloneProposal, but calls ClonePolicy with p1 alone and reports the new RefNo
    /// in the same message format.
    /// </summary>
    [Authorize]
    [HttpPost]
    [Route("ClonePolicy")]
    public HttpResponseMessage ClonePolicy(CommonParamsDataModelForPost record)
    {
      RestApiHandler.ControllerLogic process = delegate ()
      {
        var source = new ProposalEntryService().ClonePolicy(record.p1);
        return "New Ref No. " + source.RefNo + " Created Successfully";
      };
      return RestApi.GetResponse(process);
    }

    /// <summary>
    /// To run day end for the given document
    /// </summary>
    /// <param name="record"> CommonParamsDataModelForPost</param>
    /// <returns>HttpResponseMessage</returns>
    [Authorize]
    [HttpPost]
    [Route("RunProcessDayEndDoc")]
    public HttpResponseMessage RunProcessDayEndDoc(CommonParamsDataModelForPost record)
    {
      RestApiHandler.ControllerLogic process = delegate()
      {        
        // In this layout p13 is RefNo, p15 is DocStatus as an integer, p16 is BaseDocNo and p17 is
        // MasterRefNo. This one header feeds both the day-end run and the after-post data.
        DocumentHeaderModelILAS documentheadermodelilas = new DocumentHeaderModelILAS()
        {
          OrgId = Convert.ToInt32(record.o), BranchId = Convert.ToInt32(record.p2),
          MainProductCode = Convert.ToInt32(record.p3), SubProductCode = Convert.ToInt32(record.p12),
          InsuType = record.p4,  DocType = record.p5, DocNo = record.p6, RecordType = record.p7, Year = record.p8,
          IssueCount = record.p9, EndorsementNo = record.p10, ApplicationId = record.p11,
          RefNo = record.p13, DocStatus = Convert.ToInt32(record.p15), BaseDocNo = record.p16, MasterRefNo = record.p17
        };

        DocAllocationService docallocationservice = new DocAllocationService();
        // Set before RunProcessDayEnd, so the flag is already on this instance when the run
        // executes.
        docallocationservice.FromUnitSimulator = true;

        // Org and branch ids are read back from the header just built, and ApplicationId is
        // converted to int again. p18 and p19 go through as strings, and the header itself is
        // passed so the run targets this document.
        var Rst = docallocationservice.RunProcessDayEnd(documentheadermodelilas.OrgId, documentheadermodelilas.BranchId, Convert.ToInt32(documentheadermodelilas.ApplicationId), record.p18 , record.p19, documentheadermodelilas);

        // The response body is the after-post data for the same header with a fixed success
        // message, not the value RunProcessDayEnd returned.
        return new FenleRex.WelneLix.Services.ILAS.PostingServiceILAS().GetAfterPostData(documentheadermodelilas, "Day End Run Successfull");
      };
      return RestApi.GetResponse(process);
    }
    

    /// <summary>
    /// To Clear App,Package and Business Logic layer Cache
    /// </summary>
    /// <param name="record"> CommonParamsDataModelForPost</param>
    /// <returns>HttpResponseMessage</returns>
    [Authorize]
    [HttpPost]
    [Route("ClearCache")]
    public HttpResponseMessage ClearCache(CommonParamsDataModelForPost record)
    {
      RestApiHandler.ControllerLogic process = delegate()
      {
        // Reserve words are refreshed first through the static CacheManager, and then the
        // DocAllocationService cache is cleared on a fresh instance. A fixed message is returned
        // once both calls finish.
        FenleRex.DordaTia.Utils.CacheManager.RefreshReserveWords();

        DocAllocationService docallocationservice = new DocAllocationService();
        docallocationservice.ClearCache();

        return "Cache Cleared Successfully";
      };
      return RestApi.GetResponse(process);

    }



    
    /// <summary>
    /// To get the saved riders of a document
    /// </summary>
    /// <param name="record"> CommonParamsDataModelForPost</param>
    /// <returns>HttpResponseMessage</returns>
    [Authorize]
    [HttpPost]
    [Route("GetSavedRiders")]
    public HttpResponseMessage GetSavedRiders(CommonParamsDataModelForPost record)
    {
      RestApiHandler.ControllerLogic process = delegate()
      {
        // Only identity fields up to p12 are mapped. RefNo, DocStatus, BaseDocNo and MasterRefNo
        // keep their defaults in the header that GetSavedRiders receives.
        DocumentHeaderModelILAS Header = new DocumentHeaderModelILAS()
        {
          OrgId = Convert.ToInt32(record.o),
          BranchId = Convert.ToInt32(record.p2),
          MainProductCode = Convert.ToInt32(record.p3),
          SubProductCode = Convert.ToInt32(record.p12),
          InsuType = record.p4,
          DocType = record.p5,
          DocNo = record.p6,
          RecordType = record.p7,
          Year = record.p8,
          IssueCount = record.p9,
          EndorsementNo = record.p10,
          ApplicationId = record.p11
        };
        return Service.GetSavedRiders(Header);
      };
      return RestApi.GetResponse(process);

    }



    
    /// <summary>
    /// To get the saved loadings of a document
    /// </summary>
    /// <param name="record"> CommonParamsDataModelForPost</param>
    /// <returns>HttpResponseMessage</returns>
    [Authorize]
    [HttpPost]
    [Route("GetSavedLoadings")]
    public HttpResponseMessage GetSavedLoadings(CommonParamsDataModelForPost record)
    {
      RestApiHandler.ControllerLogic process = delegate()
      {
        // Uses the same header layout as GetSavedRiders, and the loadings are read for the
        // document these fields identify.
        DocumentHeaderModelILAS Header = new DocumentHeaderModelILAS()
        {
          OrgId = Convert.ToInt32(record.o),
          BranchId = Convert.ToInt32(record.p2),
          MainProductCode = Convert.ToInt32(record.p3),
          SubProductCode = Convert.ToInt32(record.p12),
          InsuType = record.p4,
          DocType = record.p5,
          DocNo = record.p6,
          RecordType = record.p7,
          Year = record.p8,
          IssueCount = record.p9,
          EndorsementNo = record.p10,
          ApplicationId = record.p11
        };
        return Service.GetSavedLoadings(Header);
      };
      return RestApi.GetResponse(process);

    }
    
    /// <summary>
    /// To run the reversal process from view screen
    /// </summary>
    /// <param name="record"> CommonParamsDataModelForPost</param>
    /// <returns>HttpResponseMessage</returns>
    [Authorize]
    [HttpPost]
    [Route("ProcessReversal")]
    public HttpResponseMessage ProcessReversal(CommonParamsDataModelForPost record)
    {
      RestApiHandler.ControllerLogic process = delegate()
      {
        // p14 and p15 are converted to integers for RunReversalProcess, whereas ProcessUnits
        // passes its p14 and p15 as strings. p16 is MasterRefNo in this layout.
        DocumentHeaderModelILAS Header = new DocumentHeaderModelILAS()
        {
          OrgId = Convert.ToInt32(record.o),
          BranchId = Convert.ToInt32(record.p2),
          MainProductCode = Convert.ToInt32(record.p3),
          SubProductCode = Convert.ToInt32(record.p12),
          InsuType = record.p4,
          DocType = record.p5,
          DocNo = record.p6,
          RecordType = record.p7,
          Year = record.p8,
          IssueCount = record.p9,
          EndorsementNo = record.p10,
          ApplicationId = record.p11,
          RefNo = record.p13,
          MasterRefNo = record.p16
        };

        var Result = Service.RunReversalProcess(Header, Convert.ToInt32(record.p14), Convert.ToInt32(record.p15), record.p17);
        return Result;
      };
      return RestApi.GetResponse(process);
    }
    
    /// <summary>
    /// To refresh allocation data from view screen
    /// </summary>
    /// <param name="record"></param>
    /// <returns></returns>
    [Authorize]
    [HttpPost]
    [Route("RefreshData")]
    public HttpResponseMessage RefreshData(CommonParamsDataModelForPost record)
    {
      RestApiHandler.ControllerLogic process = delegate ()
      {
        // Here p16 is DocStatus as an integer, p17 is BaseDocNo and p18 is MasterRefNo. A client
        // using the ProcessReversal layout would put MasterRefNo into p16, and Convert.ToInt32
        // would throw FormatException if that value is not numeric.
        DocumentHeaderModelILAS Header = new DocumentHeaderModelILAS()
        {
          OrgId = Convert.ToInt32(record.o),
          BranchId = Convert.ToInt32(record.p2),
          MainProductCode = Convert.ToInt32(record.p3),
          SubProductCode = Convert.ToInt32(record.p12),
          InsuType = record.p4,
          DocType = record.p5,
          DocNo = record.p6,
          RecordType = record.p7,
          Year = record.p8,
          IssueCount = record.p9,
          EndorsementNo = record.p10,
          ApplicationId = record.p11,
          RefNo = record.p13,
          DocStatus = Convert.ToInt32(record.p16),
          BaseDocNo = record.p17,
          MasterRefNo = record.p18
        };

        var Result = Service.RefreshAllocationData(Header);
        return Result;
      };
      return RestApi.GetResponse(process);
    }
    

    /// <summary>
    /// To refresh document commissions till policy year from view screen
    /// </summary>
    /// <param name="record"></param>
    /// <returns></returns>
    [Authorize]
    [HttpPost]
    [Route("RefreshDocCommissionsTillPolicyYear")]
    public HttpResponseMessage RefreshDocCommissionsTillPolicyYear(CommonParamsDataModelForPost record)
    {
      RestApiHandler.ControllerLogic process = delegate ()
      {
        DocumentHeaderModelILAS Header = new DocumentHeaderModelILAS()
        {
          OrgId = Convert.ToInt32(record.o),
          BranchId = Convert.ToInt32(record.p2),
          MainProductCode = Convert.ToInt32(record.p3),
          SubProductCode = Convert.ToInt32(record.p12),
          InsuType = record.p4,
          DocType = record.p5,
          DocNo = record.p6,
          RecordType = record.p7,
          Year = record.p8,
          IssueCount = record.p9,
          EndorsementNo = record.p10,
          ApplicationId = record.p11,
          RefNo = record.p13,
          DocStatus = Convert.ToInt32(record.p16),
          BaseDocNo = record.p17,
          MasterRefNo = record.p18
        };

        // The result of the refresh call is not passed back. The fixed message is returned only
        // once the call completes without an exception.
        Service.RefreshDocCommissionsTillPolicyYear(Header);
        return "Commissions Refreshed Successfully";
      };
      return RestApi.GetResponse(process);
    }

    /// <summary>
    /// To RunAllocationOnExisting from view screen
    /// </summary>
    /// <param name="record"> CommonParamsDataModelForPost</param>
    /// <returns>HttpResponseMessage</returns>
    [Authorize]
    [HttpPost]
    [Route("RunAllocationOnExisting")]
    public HttpResponseMessage RunAllocationOnExisting(CommonParamsDataModelForPost record)
    {
      RestApiHandler.ControllerLogic process = delegate()
      {
        // p15 is MasterRefNo in this layout. p14 is passed separately to RunAllocationOnExisting,
        // together with a constant true.
        DocumentHeaderModelILAS Header = new DocumentHeaderModelILAS()
        {
          OrgId = Convert.ToInt32(record.o),
          BranchId = Convert.ToInt32(record.p2),
          MainProductCode = Convert.ToInt32(record.p3),
          SubProductCode = Convert.ToInt32(record.p12),
          InsuType = record.p4,
          DocType = record.p5,
          DocNo = record.p6,
          RecordType = record.p7,
          Year = record.p8,
          IssueCount = record.p9,
          EndorsementNo = record.p10,
          ApplicationId = record.p11,
          RefNo = record.p13,          
          MasterRefNo = record.p15
        };

        var Result = Service.RunAllocationOnExisting(Header, record.p14, true);
        return Result;
      };
      return RestApi.GetResponse(process);
    }


    /// <summary>
    /// Maps p15 to DocStatus, p16 to BaseDocNo and p17 to MasterRefNo, then updates the suspense
    /// amount taken from p14.
    /// </summary>
    [Authorize]
    [HttpPost]
    [Route("UpdateSuspenseAmt")]
    public HttpResponseMessage UpdateSuspenseAmt(CommonParamsDataModelForPost record)
    {
      RestApiHandler.ControllerLogic process = delegate ()
      {
        DocumentHeaderModelILAS Header = new DocumentHeaderModelILAS()
        {
          OrgId = Convert.ToInt32(record.o),
          BranchId = Convert.ToInt32(record.p2),
          MainProductCode = Convert.ToInt32(record.p3),
          SubProductCode = Convert.ToInt32(record.p12),
          InsuType = record.p4,
          DocType = record.p5,
          DocNo = record.p6,
          RecordType = record.p7,
          Year = record.p8,
          IssueCount = record.p9,
          EndorsementNo = record.p10,
          ApplicationId = record.p11,
          RefNo = record.p13,
          DocStatus = Convert.ToInt32(record.p15),
          BaseDocNo = record.p16,
          MasterRefNo = record.p17
        };

        var Result = Service.UpdateSuspenseAmt(Header, Convert.ToDouble(record.p14));
        return Result;
      };
      return RestApi.GetResponse(process);

    }

    /// <summary>
    /// To GetDocSelectedInfo (helper method for demo app)
    /// </summary>
    /// <param name="record"> CommonParamsDataModelForPost</param>
    /// <returns>HttpResponseMessage</returns>
    [Authorize]
    [HttpPost]
    [Route("GetDocSelectedInfo")]
    public HttpResponseMessage GetDocSelectedInfo(CommonParamsDataModelForPost record)
    {
      RestApiHandler.ControllerLogic process = delegate()
      {
        // Only identity fields up to p12 are mapped. This header then goes to a fresh
        // ProposalEntryService with three null arguments and the flags false, true, true.
        DocumentHeaderModelILAS Header = new DocumentHeaderModelILAS()
        {
          OrgId = Convert.ToInt32(record.o), BranchId = Convert.ToInt32(record.p2),
          MainProductCode = Convert.ToInt32(record.p3), SubProductCode = Convert.ToInt32(record.p12),
          InsuType = record.p4, DocType = record.p5, DocNo = record.p6, RecordType = record.p7, Year = record.p8,
          IssueCount = record.p9, EndorsementNo = record.p10, ApplicationId = record.p11
        };

        ProposalEntryService proposalentryService = new ProposalEntryService();

        var Result = proposalentryService.GetDocSelectedInfo(Header, null, null, null, false, true, true);
        return Result;

      };
      return RestApi.GetResponse(process);

    }

    /// <summary>
    /// Uses the same header layout as UpdateSuspenseAmt, with p14 as the top-up amount converted to
    /// double under the same culture rules.
    /// </summary>
    [Authorize]
    [HttpPost]
    [Route("UpdateTopupSuspenseAmount")]
    public HttpResponseMessage UpdateTopupSuspenseAmount(CommonParamsDataModelForPost record)
    {
      RestApiHandler.ControllerLogic process = delegate ()
      {
        DocumentHeaderModelILAS Header = new DocumentHeaderModelILAS()
        {
          OrgId = Convert.ToInt32(record.o),
          BranchId = Convert.ToInt32(record.p2),
          MainProductCode = Convert.ToInt32(record.p3),
          SubProductCode = Convert.ToInt32(record.p12),
          InsuType = record.p4,
          DocType = record.p5,
          DocNo = record.p6,
          RecordType = record.p7,
          Year = record.p8,
          IssueCount = record.p9,
          EndorsementNo = record.p10,
          ApplicationId = record.p11,
          RefNo = record.p13,
          DocStatus = Convert.ToInt32(record.p15),
          BaseDocNo = record.p16,
          MasterRefNo = record.p17
        };

        var Result = Service.UpdateTopupSuspenseAmount(Header, Convert.ToDouble(record.p14));
        return Result;
      };
      return RestApi.GetResponse(process);
    }

    /// <summary>
    /// Only RefNo is set, from p1, and every other header field keeps its default. The service
    /// therefore receives the reference number as the only identifying value.
    /// </summary>
    [Authorize]
    [HttpPost]
    [Route("GetSuspenseTopupAmount")]
    public HttpResponseMessage GetSuspenseTopupAmount(CommonParamsDataModelForPost record)
    {
      RestApiHandler.ControllerLogic process = delegate ()
      {
        DocumentHeaderModelILAS Header = new DocumentHeaderModelILAS()
        {
          RefNo = record.p1,
        };

        var Result = Service.GetSuspenseTopupAmount(Header);
        return Result;
      };
      return RestApi.GetResponse(process);
    }

  }
}
