/*
 * Serves authorized report endpoints under api/Reports. Most actions wrap one report-service call
 * in a delegate and pass it to RestApiHandler, whose HttpResponseMessage is returned. Some POST
 * actions receive positional fields (o, p1, p2 and so on) and copy them into CommonParamsDataModel
 * or ReportParamDataModel before calling a service: numeric fields go through Convert.ToInt32, and
 * others through RestApiHandler.GetDecodedValue or unchanged. The UW-style actions look up a
 * report object by its ReportParam key, run its query, and then derive Excel columns and rows, in
 * that order. Two GET actions hand a file path to RestApiHandler.GetFile instead: one first writes
 * a new Excel file into PF_Uploads, the other resolves a dated folder under a configured path and
 * refuses any path that normalises outside it.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.DordaTia.Utils;


namespace FenleRex.WelneLix.Controllers.Reports
{
    /// <summary>
    /// Each Route below is joined to this prefix, so GetUWReportData is reached at
    /// api/Reports/GetUWReportData. Every action carries [Authorize], so Web API rejects
    /// unauthenticated calls before any delegate runs.
    /// </summary>
    [RoutePrefix("api/Reports")]
    public class ReportController : ApiController
    {
		/// <summary>
		/// This one handler serves every action in the controller. GetResponse takes the
		/// data-returning delegates and GetFile takes the path-returning ones. Web API creates a
		/// new controller per request, so these fields are rebuilt on each call.
		/// </summary>
		RestApiHandler RestApi = new RestApiHandler();
		/// <summary>
		/// Service and ServiceReports are two separate ReportsService instances. Service handles
		/// the bundle, ledger, POS, policy and ageing calls. ServiceReports handles the premium,
		/// task, bill, revenue and Excel-helper calls.
		/// </summary>
		ReportsService Service=new ReportsService();
		/// <summary>
		/// Used only to build report objects keyed by ReportParam, in GetUWReportData,
		/// GetBillDetailData and GLDataExtractwithReTakaful.
		/// </summary>
		UWReportService ServiceUWReport = new UWReportService();
        ReportsService ServiceReports = new ReportsService();
        /// <summary>
        /// Used only by GenerateReportPDF.
        /// </summary>
        AppReportService AppService = new AppReportService();

        /// <summary>
        /// Used only by the two GL actions that assemble their model by hand from positional
        /// fields.
        /// </summary>
        ReportServiceZealFinancial ServiceReportsGL=new ReportServiceZealFinancial();
        [Authorize]
        [HttpPost]
        [Route("GetUWReportData")]
        public HttpResponseMessage GetUWReportData(UWReportParamDataModel model)
        {
            // The work is written as a delegate rather than run inline, so it executes inside
            // RestApi.GetResponse and its result becomes the response body.
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                     {
                         // GetReportObject builds a collection of report definitions for the whole
                         // model. Only the entry keyed by model.ReportParam is used.
                         var rep = ServiceUWReport.GetReportObject(model);
                         var data = rep[model.ReportParam];
                         // The report entry supplies its own query text. The rows are stored back
                         // on the same object, so the returned object carries both the query and
                         // its result.
                         data.data = DB.ExecuteQuery(data.query);
                         // Columns are looked up by the same ReportParam key. They must be set
                         // before the next line, which reads them.
                         data.ExcelColumns = ServiceReports.GetExcelColumns(model.ReportParam);
                        // Row conversion needs both data.data and ExcelColumns, so this step has
                        // to come after the query and the column lookup.
                        data.ExcelData =  ServiceReports.GetExcelData(data.data, data.ExcelColumns);
                         // The one object returned holds the query result, the column list and the
                         // Excel-ready rows together.
                         return data;
                     }
                );
            return RestApi.GetResponse(controllerCode);
        }



        /// <summary>
        /// The model is bound from the request body and passed on unchanged. The service alone
        /// decides what the report contains.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetPremiumRegisterReport")]
        public HttpResponseMessage GetPremiumRegisterReport(ReportParamDataModel model)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                    {
                        return ServiceReports.GetPremiumRegisterReport(model);
                    }
                );
            return RestApi.GetResponse(controllerCode);
        }

        [Authorize]
        [HttpPost]
        [Route("GetBillDetailData")]
        public HttpResponseMessage GetBillDetailData(UWReportParamDataModel model)
        {
            // Runs the same lookup, query, column and row sequence as GetUWReportData, under a
            // different route.
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                    {
                        var rep = ServiceUWReport.GetReportObject(model);
                        var data = rep[model.ReportParam];
                        // The query runs before the Excel columns and rows are derived, for the
                        // same reason as in GetUWReportData.
                        data.data = DB.ExecuteQuery(data.query);
                        data.ExcelColumns = ServiceReports.GetExcelColumns(model.ReportParam);
                        data.ExcelData = ServiceReports.GetExcelData(data.data, data.ExcelColumns);
                        return data;
                    }
                );
            return RestApi.GetResponse(controllerCode);
        }

        /// <summary>
        /// Pass-through to ServiceReports with the bound ReportParamDataModel.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetTaskCountReport")]
        public HttpResponseMessage GetTaskCountReport(ReportParamDataModel model)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                    {
                        return ServiceReports.GetTaskCountReport(model);
                    }
                );
            return RestApi.GetResponse(controllerCode);
        }

        /// <summary>
        /// Differs from GetBillDetailData: this action calls a dedicated service method with
        /// ReportParamDataModel, instead of the keyed report object.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetBillDetailReport")]
        public HttpResponseMessage GetBillDetailReport(ReportParamDataModel model)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                    {
                        return ServiceReports.GetBillDetailReport(model);
                    }
                );
            return RestApi.GetResponse(controllerCode);
        }
        /// <summary>
        /// Pass-through to ServiceReports with the bound ReportParamDataModel.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetTaskDataExtractReport")]
        public HttpResponseMessage GetTaskDataExtractReport(ReportParamDataModel model)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                    {
                        return ServiceReports.GetTaskDataExtractReport(model);
                    }
                );
            return RestApi.GetResponse(controllerCode);
        }
        /// <summary>
        /// Pass-through to ServiceReports with the bound ReportParamDataModel.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetTaskPercentageReport")]
        public HttpResponseMessage GetTaskPercentageReport(ReportParamDataModel model)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                    {
                        return ServiceReports.GetTaskPercentageReport(model);
                    }
                );
            return RestApi.GetResponse(controllerCode);
        }
        
        
        /// <summary>
        /// Pass-through to ServiceReports with the bound ReportParamDataModel.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetBankRevenueReport")]
        public HttpResponseMessage GetBankRevenueReport(ReportParamDataModel model)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                    {
                        return ServiceReports.GetBankRevenueReport(model);
                    }
                );
            return RestApi.GetResponse(controllerCode);
        }

        /// <summary>
        /// Pass-through to ServiceReports with the bound ReportParamDataModel.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetSalesCommissionReport")]
        public HttpResponseMessage GetSalesCommissionReport(ReportParamDataModel model)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                    {
                        return ServiceReports.GetSalesCommissionReport(model);
                    }
                );
            return RestApi.GetResponse(controllerCode);
        }


		/// <summary>
		/// The route is GetDailyBusinessReport, but the service method called is
		/// GetDailyBusinessQuery.
		/// </summary>
		[Authorize]
        [HttpPost]
        [Route("GetDailyBusinessReport")]
     public HttpResponseMessage GetDailyBusinessReport(ReportParamDataModel model)
 {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                    {
                        return ServiceReports.GetDailyBusinessQuery(model);
                    }
                );
            return RestApi.GetResponse(controllerCode);
        }
        /// <summary>
        /// Pass-through to ServiceReports with the bound ReportParamDataModel.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetPaymentApprovalReport")]
        public HttpResponseMessage GetPaymentApprovalReport(ReportParamDataModel model)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                    {
                        return ServiceReports.GetPaymentApprovalReport(model);
                    }
                );
            return RestApi.GetResponse(controllerCode);
        }
        /// <summary>
        /// Positional fields from CommonParamsDataModelForPost are mapped into
        /// CommonParamsDataModel and a DimensionDataModel. Clients must therefore send each value
        /// in its fixed slot.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetGLReport")]
        public HttpResponseMessage GetGLReport(CommonParamsDataModelForPost record)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                    {
                        // A fresh dimension model is filled on each call and attached to the
                        // parameter model before the service runs.
                        DimensionDataModel dimtnsions = new DimensionDataModel();
                        var model = new CommonParamsDataModel();

                        // For o and p1, a null value becomes 0 under Convert.ToInt32, and text
                        // that is not a whole number throws inside the delegate.
                        model.OrgId = Convert.ToInt32(record.o);
                        model.FiscalYear = Convert.ToInt32(record.p1);
                       
                        // p3 to p7 all pass through GetDecodedValue. p2 is not read by this
                        // action; only GetGLReportWithDimension maps it, as AppId.
                        model.DateFrom = RestApiHandler.GetDecodedValue(record.p3);
                        model.DateTo = RestApiHandler.GetDecodedValue(record.p4);
                        model.SubledgerAccountCode = RestApiHandler.GetDecodedValue(record.p5);
                        model.VoucherStatus = RestApiHandler.GetDecodedValue(record.p6);

                        model.ClaimNo = RestApiHandler.GetDecodedValue(record.p7);

                        // p8 to p16 map one-to-one onto the dimension fields in this order: policy
                        // year, policy number, endorsement, BU, LOB, location, employee, channel,
                        // agent.
                        dimtnsions.POLICY_YEAR = RestApiHandler.GetDecodedValue(record.p8); 
                        dimtnsions.POLICY_NO = RestApiHandler.GetDecodedValue(record.p9); 
                        dimtnsions.ENDORSEMENT_NO = RestApiHandler.GetDecodedValue(record.p10); 
                        dimtnsions.BU = RestApiHandler.GetDecodedValue(record.p11); 
                        dimtnsions.LOB = RestApiHandler.GetDecodedValue(record.p12);
                        dimtnsions.LOCATION = RestApiHandler.GetDecodedValue(record.p13);
                        dimtnsions.EMPLOYEE = RestApiHandler.GetDecodedValue(record.p14);
                        dimtnsions.CHANNEL = RestApiHandler.GetDecodedValue(record.p15);
                        dimtnsions.AGENT = RestApiHandler.GetDecodedValue(record.p16);

                        // The dimensions must be attached here, because GetGLReport receives only
                        // the parameter model.
                        model.Dimensions = dimtnsions;
                        return ServiceReportsGL.GetGLReport(model);
                    }
                );
            return RestApi.GetResponse(controllerCode);
        }
        /// <summary>
        /// Uses the same p1 to p16 mapping as GetGLReport, plus p2 and p17 to p22 for app, branch,
        /// sub-ledger break-up and the cost-centre and COA ranges.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetGLReportWithDimension")]
        public HttpResponseMessage GetGLReportWithDimension(CommonParamsDataModelForPost record)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                    {
                        DimensionDataModel dimtnsions = new DimensionDataModel();
                        var model = new CommonParamsDataModel();

                        // OrgId and FiscalYear are converted exactly as in GetGLReport, with the
                        // same null-to-0 and throw-on-non-number behaviour.
                        model.OrgId = Convert.ToInt32(record.o);
                        model.FiscalYear = Convert.ToInt32(record.p1);

                        model.DateFrom = RestApiHandler.GetDecodedValue(record.p3);
                        model.DateTo = RestApiHandler.GetDecodedValue(record.p4);
                        model.SubledgerAccountCode = RestApiHandler.GetDecodedValue(record.p5);
                        model.VoucherStatus = RestApiHandler.GetDecodedValue(record.p6);

                        model.ClaimNo = RestApiHandler.GetDecodedValue(record.p7);

                        // Dimension slots p8 to p16 must stay aligned with GetGLReport, so that
                        // one client payload works for both actions.
                        dimtnsions.POLICY_YEAR = RestApiHandler.GetDecodedValue(record.p8);
                        dimtnsions.POLICY_NO = RestApiHandler.GetDecodedValue(record.p9);
                        dimtnsions.ENDORSEMENT_NO = RestApiHandler.GetDecodedValue(record.p10);
                        dimtnsions.BU = RestApiHandler.GetDecodedValue(record.p11);
                        dimtnsions.LOB = RestApiHandler.GetDecodedValue(record.p12);
                        dimtnsions.LOCATION = RestApiHandler.GetDecodedValue(record.p13);
                        dimtnsions.EMPLOYEE = RestApiHandler.GetDecodedValue(record.p14);
                        dimtnsions.CHANNEL = RestApiHandler.GetDecodedValue(record.p15);
                        dimtnsions.AGENT = RestApiHandler.GetDecodedValue(record.p16);

                        model.Dimensions = dimtnsions;



                        // AppId (p2) and BranchId (p17) are converted to integers. The range
                        // bounds and SubledgerBreakUp stay as decoded strings.
                        model.AppId = Convert.ToInt32(record.p2);
                        model.BranchId = Convert.ToInt32(record.p17);
                        model.SubledgerBreakUp = RestApiHandler.GetDecodedValue(record.p18);
                        model.CostCenterFrom = RestApiHandler.GetDecodedValue(record.p19);
                        model.CostCenterTo = RestApiHandler.GetDecodedValue(record.p20);
                        model.COACodeFrom = RestApiHandler.GetDecodedValue(record.p21);
                        model.COACodeTo = RestApiHandler.GetDecodedValue(record.p22);







                        // The service receives the fully populated model, including Dimensions set
                        // above.
                        return ServiceReportsGL.GetGLReportWithDimension(model);
                    }
                );
            return RestApi.GetResponse(controllerCode);
        }
       

        /// <summary>
        /// A GET action whose inputs come from the query string. p2 and p3 may be left out and then
        /// arrive as null.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("RetakafulExportToExcel")]

        public HttpResponseMessage ExportToExcel(string o, string p1, string p2 = null, string p3 = null)
        {
            // FileDownload delegates return a file path, not data. RestApi.GetFile turns that path
            // into the response.
            var controllerCode = new RestApiHandler.FileDownload
                (
                    delegate ()
                    {
                        string file_name = "";
                        // MapPath resolves the app-relative PF_Uploads folder to a physical
                        // folder. It relies on HttpContext.Current, so it works only while a
                        // request is being handled.
                        string destnation = System.Web.HttpContext.Current.Server.MapPath("~/PF_Uploads");

                        // Only o exactly equal to RTR, compared case-sensitively, causes a file to
                        // be written.
                        if (o == "RTR")
                        {
                            // The "N" format gives 32 hex digits with no hyphens. Each call
                            // therefore gets a distinct name, so parallel exports do not overwrite
                            // each other.
                            file_name = "Retakaful_" + Guid.NewGuid().ToString("N") + ".xlsx";
                            // The service is passed p2 before p1, then the folder, the generated
                            // name and p3. It writes the workbook to that folder under that name
                            // before the path is built below.
                            ServiceReports.RetakfulReportExcelQuery(p2, p1, destnation, file_name, p3);
                        }

                        // The path is built from the same folder and name given to the service, so
                        // it points at the file just written.
                        var path = System.IO.Path.Combine(destnation, file_name);


                        return path;
                    }
                );
            return RestApi.GetFile(controllerCode);
        }
        /// <summary>
        /// BundleId is read from p3 here, and p2 is ignored. GetAttachmentBundle reads its BundleId
        /// from p2 instead.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetReportBundleSetup")]
        public HttpResponseMessage GetReportBundleSetup(CommonParamsDataModelForPost ReqModel)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                     {
                         // For o, p1 and p3, a null value becomes 0 and text that is not a whole
                         // number throws during conversion.
                         var model = new CommonParamsDataModel();
                         model.OrgId = Convert.ToInt32(ReqModel.o);
                         model.AppId = Convert.ToInt32(ReqModel.p1);
                         model.BundleId = Convert.ToInt32(ReqModel.p3);

                         return Service.GetReportBundleSetup(model);
                     }
                );
            return RestApi.GetResponse(controllerCode);
        }
        /// <summary>
        /// Maps o, p1 and p2 to OrgId, AppId and BundleId before calling the service.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAttachmentBundle")]
        public HttpResponseMessage GetAttachmentBundle(CommonParamsDataModelForPost ReqModel)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                    {
                        var model = new CommonParamsDataModel();
                        model.OrgId = Convert.ToInt32(ReqModel.o);
                        model.AppId = Convert.ToInt32(ReqModel.p1);
                        model.BundleId = Convert.ToInt32(ReqModel.p2);
                        return Service.GetAttachmentBundle(model);
                    }
                );
            return RestApi.GetResponse(controllerCode);
        }
        /// <summary>
        /// Uses the same keyed report lookup and query as GetUWReportData, but skips the Excel
        /// column and row steps.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GLDataExtractwithReTakaful")]
        public HttpResponseMessage GLDataExtractwithReTakaful(UWReportParamDataModel model)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                     {
                         var rep = ServiceUWReport.GetReportObject(model);
                         var data = rep[model.ReportParam];
                         // Only data.data is filled here. ExcelColumns and ExcelData keep whatever
                         // the report object already held.
                         data.data = DB.ExecuteQuery(data.query);                         
                         return data;
                     }
                );
            return RestApi.GetResponse(controllerCode);
        }
        /// <summary>
        /// From here on, most actions bind CommonParamsDataModel directly from the body, with no
        /// positional mapping.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetFlashReportData")]
        public HttpResponseMessage GetFlashReportData(CommonParamsDataModel ReqModel)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                    {
                        return Service.GetFlashReportData(ReqModel);
                    }
                );
            return RestApi.GetResponse(controllerCode);
        }
        /// <summary>
        /// Pass-through to Service with the bound model.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetTrialBalanceData")]
        public HttpResponseMessage GetTrialBalanceData(CommonParamsDataModel ReqModel)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                    {
                        return Service.GetTrialBalanceData(ReqModel);
                    }
                );
            return RestApi.GetResponse(controllerCode);
        }
        /// <summary>
        /// Pass-through to Service with the bound model.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetGeneralLedgerReportData")]
        public HttpResponseMessage GetGeneralLedgerReportData(CommonParamsDataModel ReqModel)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                    {
                        return Service.GetGeneralLedgerReportData(ReqModel);
                    }
                );
            return RestApi.GetResponse(controllerCode);
        }
        /// <summary>
        /// Pass-through to Service with the bound model.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAllGeneralLedgerReportData")]
        public HttpResponseMessage GetAllGeneralLedgerReportData(CommonParamsDataModel ReqModel)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                    {
                        return Service.GetAllGeneralLedgerReportData(ReqModel);
                    }
                );
            return RestApi.GetResponse(controllerCode);
        }

        /// <summary>
        /// Takes the same bound model as GetAllGeneralLedgerReportData. Any dimension handling
        /// happens inside the service.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAllGeneralLedgerReportDataWithDimension")]
        public HttpResponseMessage GetAllGeneralLedgerReportDataWithDimension(CommonParamsDataModel ReqModel)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                    {
                        return Service.GetAllGeneralLedgerReportDataWithDimension(ReqModel);
                    }
                );
            return RestApi.GetResponse(controllerCode);
        }


        /// <summary>
        /// Pass-through to Service with the bound model.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetPOSDataExtract")]
        public HttpResponseMessage GetPOSDataExtract(CommonParamsDataModel model)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                    {                    
                      return Service.GetPOSDataExtract(model);
                    }
                );
            return RestApi.GetResponse(controllerCode);
        }
        /// <summary>
        /// Pass-through to Service with the bound model.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetPOSBankDataExtract")]
        public HttpResponseMessage GetPOSBankDataExtract(CommonParamsDataModel model)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                    {
                        return Service.GetPOSBankDataExtract(model);
                    }
                );
            return RestApi.GetResponse(controllerCode);
        }
        /// <summary>
        /// Pass-through to Service with the bound model.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetPOSDataDumpExtract")]
        public HttpResponseMessage GetPOSDataDumpExtract(CommonParamsDataModel model)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                    {
                        return Service.GetPOSDataDumpExtract(model);
                    }
                );
            return RestApi.GetResponse(controllerCode);
        }
        /// <summary>
        /// Pass-through to Service with the bound model.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetPOSDataILASExtract")]
        public HttpResponseMessage GetPOSDataILASExtract(CommonParamsDataModel model)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                     {
                         return Service.GetPOSDataILASExtract(model);
                     }
                );
            return RestApi.GetResponse(controllerCode);
        }
        /// <summary>
        /// Pass-through to Service with the bound model.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetSurrenderReportQuery")]
        public HttpResponseMessage GetSurrenderReportQuery(CommonParamsDataModel ReqModel)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                     {
                         return Service.GetSurrenderReportQuery(ReqModel);
                     }
                );
            return RestApi.GetResponse(controllerCode);
        }
        /// <summary>
        /// Pass-through to Service with the bound model.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetPartialWithdrawlReportQuery")]
        public HttpResponseMessage GetPartialWithdrawlReportQuery(CommonParamsDataModel ReqModel)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                     {
                         return Service.GetPartialWithdrawlReportQuery(ReqModel);
                     }
                );
            return RestApi.GetResponse(controllerCode);
        }
        /// <summary>
        /// Pass-through to Service with the bound model.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetLapsedDataQuery")]
        public HttpResponseMessage GetLapsedDataQuery(CommonParamsDataModel ReqModel)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                     {
                         return Service.GetLapsedDataQuery(ReqModel);
                     }
                );
            return RestApi.GetResponse(controllerCode);
        }
        /// <summary>
        /// Unlike its neighbours, this action binds ReportParamDataModel rather than
        /// CommonParamsDataModel.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAllIllustrationQuery")]
        public HttpResponseMessage GetAllIllustrationQuery(ReportParamDataModel ReqModel)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                     {
                         return Service.GetAllIllustrationQuery(ReqModel);
                     }
                );
            return RestApi.GetResponse(controllerCode);
        }
        /// <summary>
        /// Pass-through to Service with the bound model.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetDailyBusinessPremiumData")]
        public HttpResponseMessage GetDailyBusinessPremiumData(CommonParamsDataModel ReqModel)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                    {
                        return Service.GetDailyBusinessPremiumData(ReqModel);
                    }
                );
            return RestApi.GetResponse(controllerCode);
        }
        /// <summary>
        /// Pass-through to Service with the bound model.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetDailyBusinessNoOfPoliciesData")]
        public HttpResponseMessage GetDailyBusinessNoOfPoliciesData(CommonParamsDataModel ReqModel)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                    {
                        return Service.GetDailyBusinessNoOfPoliciesData(ReqModel);
                    }
                );
            return RestApi.GetResponse(controllerCode);
        }

        /// <summary>
        /// The only action routed to AppReportService. It takes an ILAS document header model and
        /// returns whatever GenerateReportPDF produces.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GenerateReportPDF")]
        public HttpResponseMessage GenerateReportPDF(DocumentHeaderModelILAS record)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                     {
                         return AppService.GenerateReportPDF(record);
                     }
                );
            return RestApi.GetResponse(controllerCode);
        }

        /// <summary>
        /// Pass-through to Service with the bound model.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetOsAdviceAgeingData")]
        public HttpResponseMessage GetOsAdviceAgeingData(CommonParamsDataModel record)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                    {
                        return Service.GetOsAdviceAgeingData(record);
                    }
                );
            return RestApi.GetResponse(controllerCode);
        }

        /// <summary>
        /// Pass-through to Service with the bound model.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetLossRatioData")]
        public HttpResponseMessage GetLossRatioData(CommonParamsDataModel record)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                     {
                         return Service.GetLossRatioData(record);
                     }
                );
            return RestApi.GetResponse(controllerCode);
        }
        /// <summary>
        /// The CommonParamsOrgDTO is passed to the service unchanged, with no field conversion.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetBundleTypes")]
        public HttpResponseMessage GetBundleTypes(CommonParamsOrgDTO record)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                     {
                         return Service.GetBundleTypes(record);
                     }
                );
            return RestApi.GetResponse(controllerCode);
        }
        /// <summary>
        /// Passes the CommonParamsOrgDTO unchanged, like GetBundleTypes.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetBundleFiles")]
        public HttpResponseMessage GetBundleFiles(CommonParamsOrgDTO record)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                     {
                         return Service.GetBundleFiles(record);
                     }
                );
            return RestApi.GetResponse(controllerCode);
        }
        /// <summary>
        /// p1 is the bundle type folder, p2 the date and p3 the file name. All three come from the
        /// query string.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("DownloadBundleFile")]
        public HttpResponseMessage DownloadBundleFile(string p1, string p2, string p3)
        {
            var controllerCode = new RestApiHandler.FileDownload
                (
                    delegate ()
                     {
                           // The base folder comes from the REPORT_BUNDLE_PATH reserved word. If
                           // that value is empty, IsInsideFolder compares against the process's
                           // current directory.
                           string destnation = CacheManager.GetReserveWord("REPORT_BUNDLE_PATH");
                        string type = p1;
                        // p2 must match dd/MM/yyyy. If the conversion yields no value, reading
                        // date.Value throws InvalidOperationException before any path is built.
                        var date = ConversionExtensions.ToDateTime(p2, "dd/MM/yyyy");
                        // Builds base, type, year, month, day, file. Month and day are not
                        // zero-padded, so day 5 of month 3 maps to folders 3 and 5. Path.Combine
                        // drops earlier segments when a later one such as p1 or p3 is rooted.
                        var path = System.IO.Path.Combine(destnation, type,date.Value.Year.ToString(),date.Value.Month.ToString(),date.Value.Day.ToString(), p3);

                        // The check runs after combining because p1 and p3 are caller-supplied and
                        // may hold .. segments or rooted paths. IsInsideFolder compares normalised
                        // full paths.
                        if (!IsInsideFolder(destnation, path))
                            throw new UnauthorizedAccessException("Requested file is outside the report bundle folder.");

                        return path;
                     }
                );
            return RestApi.GetFile(controllerCode);
        }

        /// <summary>
        /// Returns true only when the normalised path lies under the normalised base folder.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            // GetFullPath resolves .. segments and relative parts. An empty or null base falls
            // back to ".", which is the current directory.
            var fullBase = System.IO.Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            // A trailing separator is added so that a base of C:\Rpt matches only C:\Rpt\… and not
            // a sibling such as C:\Rpt2\file.
            if (!fullBase.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                fullBase += System.IO.Path.DirectorySeparatorChar;
            var fullPath = System.IO.Path.GetFullPath(path);
            // The comparison is ordinal and ignores case, so C:\RPT\x and C:\rpt\x are both
            // accepted for a base of C:\Rpt.
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        [Authorize]
        [HttpPost]
        [Route("GetListOfCoveredMembersGH")]
        public HttpResponseMessage GetListOfCoveredMembersGH(CommonParamsOrgDTO record)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                     {
                         // o and p1 become integers. p2 is copied as MasterRefNo without
                         // GetDecodedValue.
                         var param = new CommonParamsDataModel();
                         param.OrgId = Convert.ToInt32(record.o);
                         param.PPSPartyCode = Convert.ToInt32(record.p1);
                         param.MasterRefNo = record.p2;
                    
                         // The service method name spells "Listof" in lower case.
                         return Service.GetListofAllCoveredMembersGH(param);
                     }
                );
            return RestApi.GetResponse(controllerCode);
        }

        [Authorize]
        [HttpPost]
        [Route("GetMedicalCardsFormatGH")]
        public HttpResponseMessage GetMedicalCardsFormatGH(CommonParamsOrgDTO record)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                     {
                         // Uses the same o, p1, p2 mapping as GetListOfCoveredMembersGH.
                         var param = new CommonParamsDataModel();
                         param.OrgId = Convert.ToInt32(record.o);
                         param.PPSPartyCode = Convert.ToInt32(record.p1);
                         param.MasterRefNo = record.p2;

                         return Service.GetMedicalCardsFormatGH(param);
                     }
                );
            return RestApi.GetResponse(controllerCode);
        }

        /// <summary>
        /// The URL segment is GetBancaDailyBusinessBancaReport, taken from the Route attribute, not
        /// from the method name.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetBancaDailyBusinessBancaReport")]
        public HttpResponseMessage GetBancaDailyBusinessReport(CommonParamsOrgDTO record)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                     {
                         var param = new ReportParamDataModel();
                         // OrgId and FiscalYear are copied without conversion. Only NoOfYears is
                         // converted, so a null p2 gives 0 years.
                         param.OrgId = record.o;
                         param.FiscalYear = record.p1;
                         param.NoOfYears = Convert.ToInt32(record.p2);

                         return Service.GetDailyBusinessBancaQuery(param);
                     }
                );
            return RestApi.GetResponse(controllerCode);
        }

        [Authorize]
        [HttpPost]
        [Route("GetPSSData")]
        public HttpResponseMessage GetPSSData(CommonParamsOrgDTO record)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                     {
                         // p1 to p4 are copied as raw strings into DateFrom, ToDate, FromPolicy
                         // and ToPolicy. Their format is left to GetPSSData.
                         var param = new ReportParamDataModel();
                         param.OrgId = record.o;
                         param.DateFrom = record.p1;
                         param.ToDate = record.p2;
                         param.FromPolicy = record.p3;
                         param.ToPolicy = record.p4;

                         return Service.GetPSSData(param);
                     }
                );
            return RestApi.GetResponse(controllerCode);
        }

        /// <summary>
        /// Pass-through to Service with the bound CommonParamsDataModel.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetProductSetupExtract")]
        public HttpResponseMessage GetProductSetupExtract(CommonParamsDataModel model)
        {
            var controllerCode = new RestApiHandler.ControllerLogic
                (
                    delegate ()
                    {
                        return Service.GetProductSetupExtract(model);
                    }
                );
            return RestApi.GetResponse(controllerCode);
        }



    }
}
