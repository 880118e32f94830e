/*
 * Exposes general-ledger lookup and report endpoints as HTTP POST actions under
 * api/CommonParamsGL, and every action requires an authenticated caller. Each action wraps its
 * work in a RestApiHandler.ControllerLogic delegate and passes it to RestApi.GetResponse, which
 * produces the HttpResponseMessage. Some actions hand a BaseDTO or SubLedgerAccountDTO to
 * CommonParamsGLService unchanged. Others first unpack the positional string fields o, p1, p2… of
 * a request record into a typed CommonParamsDataModel. Two report actions skip the shared service
 * and build their own ReportsService. The only state the actions share is the two fields created
 * with the controller instance.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Results;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Models;
using System.Web.SessionState;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.DordaTia.Utils;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxPivotGrid;

namespace FenleRex.WelneLix.Controllers
{
    /// <summary>
    /// The route prefix combines with each action's Route attribute, so GetBank answers at
    /// api/CommonParamsGL/GetBank. Authorize is placed on every action separately rather than on
    /// the class.
    /// </summary>
    [RoutePrefix("api/CommonParamsGL")]
    public class CommonParamsGLController : ApiController
    {
        /// <summary>
        /// Created together with the controller. Web API normally constructs a controller per
        /// request, so each request gets its own service instance and nothing held in it outlives
        /// that request.
        /// </summary>
        private CommonParamsGLService Service = new CommonParamsGLService();
        /// <summary>
        /// Every action uses this response builder: it passes a delegate and returns whatever
        /// GetResponse produces without changing it.
        /// </summary>
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("GetOrgParameterNew")]
        public HttpResponseMessage GetOrgParameterNew(BaseDTO model)
        {
            // The lambda captures model, but its body does not run here. It runs only when
            // GetResponse invokes the delegate, and every action below follows this same pattern.
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetOrgParameterNew(model);
            };

            // The result of GetResponse goes straight back to Web API, so the status code and
            // response body for this action are decided inside RestApiHandler.
            return RestApi.GetResponse(controllerLogic);
        }

        //getbankdetail on bank setup option
        [Authorize]
        [HttpPost]
        [Route("GetBank")]
        public HttpResponseMessage GetBank(BaseDTO model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetBank(model);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetPartnerMappingBank")]
        public HttpResponseMessage GetPartnerMappingBank(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                // o becomes OrgId and p1 becomes PartnerId. Convert.ToInt32 maps a null field to 0
                // and throws FormatException for an empty or non-numeric string. Because the
                // conversion sits inside the delegate, that exception is raised while GetResponse
                // runs, not before it is called.
                dataModel.OrgId = Convert.ToInt32(record.o);
                dataModel.PartnerId = Convert.ToInt32(record.p1);
                return Service.GetPartnerMappingBank(dataModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetBankAccountType")]
        public HttpResponseMessage GetBankAccountType(BaseDTO model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetBankAccountType(model);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetBankHavingAccount")]
        public HttpResponseMessage GetBankHavingAccount(BaseDTO model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetBankHavingAccount(model);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetBankBranch")]
        public HttpResponseMessage GetBankBranch(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                dataModel.OrgId = Convert.ToInt32(record.o);
                // Here p1 carries the bank code rather than a partner id. The meaning of each
                // positional field depends on the action, so a client must fill o and p1 in the
                // order each route reads them.
                dataModel.BankCode = Convert.ToInt32(record.p1);
                return Service.GetBankBranch(dataModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// This function was created to fetch branch data on bank account creation screens(add/edit)
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAllBankBranch")]
        public HttpResponseMessage GetAllBankBranch(BaseDTO model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Unlike GetBankBranch, no bank code is read from the request, so the whole model
                // goes to the service unchanged.
                return Service.GetAllBankBranch(model);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetFreezedPeriod")]
        public HttpResponseMessage GetFreezedPeriod(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                dataModel.OrgId = Convert.ToInt32(record.o);
                // p1 is read as the branch id for the freeze lookup. For example, o="3" and
                // p1="12" give OrgId 3 and BranchId 12.
                dataModel.BranchId = Convert.ToInt32(record.p1);
                return Service.GetFreezedPeriod(dataModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetOpenPeriods")]
        public HttpResponseMessage GetOpenPeriods(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                dataModel.OrgId = Convert.ToInt32(record.o);
                // DateFrom is not parsed as a number. It passes through
                // RestApiHandler.GetDecodedValue, so the client must send p1 in whatever form that
                // helper expects. The trial balance action below copies its dates verbatim
                // instead.
                dataModel.DateFrom = RestApiHandler.GetDecodedValue(record.p1);
                return Service.GetOpenPeriods(dataModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetOpenPeriodsOnYear")]
        public HttpResponseMessage GetOpenPeriodsOnYear(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                // Uses the ToInt32 extension from the utils namespace instead of Convert.ToInt32.
                // How it handles null or non-numeric input is defined by that extension, not by
                // the Convert rules used elsewhere in this controller.
                dataModel.OrgId = record.o.ToInt32();
                dataModel.FiscalYear = record.p1.ToInt32();
                return Service.GetOpenPeriodsOnYear(dataModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetOpenPeriodsOnYearBranch")]
        public HttpResponseMessage GetOpenPeriodsOnYearBranch(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                dataModel.OrgId = record.o.ToInt32();
                // Three positional fields feed this lookup: o as organisation, p1 as branch and p2
                // as fiscal year. Swapping p1 and p2 would still convert cleanly but would query
                // the wrong branch and year.
                dataModel.BranchId = record.p1.ToInt32();
                dataModel.FiscalYear = record.p2.ToInt32();
                return Service.GetOpenPeriodsOnYearBranch(dataModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetMatrix")]
        public HttpResponseMessage GetMatrix(BaseDTO model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetMatrix(model);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetTaxCodes")]
        public HttpResponseMessage GetTaxCodes(BaseDTO model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetTaxCodes(model);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetAdviceType")]
        public HttpResponseMessage GetAdviceType(BaseDTO model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetAdviceType(model);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetVoucherType")]
        public HttpResponseMessage GetVoucherType(BaseDTO model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetVoucherType(model);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetManualVoucherType")]
        public HttpResponseMessage GetManualVoucherType(BaseDTO model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Takes the same BaseDTO input as GetVoucherType; whatever separates manual
                // voucher types from the full list is decided in the service.
                return Service.GetManualVoucherType(model);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCostCenterAll")]
        public HttpResponseMessage GetCostCenterAll(BaseDTO model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetCostCenterAll(model);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCostCenterManual")]
        public HttpResponseMessage GetCostCenterManual(BaseDTO model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Same shape as GetCostCenterAll, with the whole model passed through; only the
                // service method called differs.
                return Service.GetCostCenterManual(model);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetUserBranches")]
        public HttpResponseMessage GetUserBranches(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                dataModel.OrgId = Convert.ToInt32(record.o);
                // The user filter is decoded from p1 through GetDecodedValue. The branches
                // returned therefore depend on the user named in the request rather than on the
                // authenticated identity, whereas GetBranches further down reads the identity.
                dataModel.User = RestApiHandler.GetDecodedValue(record.p1);
                return Service.GetUserBranches(dataModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubledgerAccountAll")]
        public HttpResponseMessage GetSubledgerAccountAll(SubLedgerAccountDTO model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // The same model instance that goes through Sanitizer.SanitizeObject is then
                // handed to the service, so the service sees the object as it stands after that
                // call. This step runs inside the delegate, once GetResponse has invoked it.
                Sanitizer.SanitizeObject(model);
                return Service.GetSubledgerAccountAll(model);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubledgerAccountManual")]
        public HttpResponseMessage GetSubledgerAccountManual(SubLedgerAccountDTO model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                Sanitizer.SanitizeObject(model);
                return Service.GetSubledgerAccountManual(model);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetChartOfAccountGLAll")]
        public HttpResponseMessage GetChartOfAccountGL(BaseDTO model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                Sanitizer.SanitizeObject(model);
                // The route is GetChartOfAccountGLAll while the C# method is named
                // GetChartOfAccountGL. Clients must call the route name, and the service method
                // invoked matches the route.
                return Service.GetChartOfAccountGLAll(model);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetChartOfAccountGLManual")]
        public HttpResponseMessage GetChartOfAccountGLManual(BaseDTO model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                Sanitizer.SanitizeObject(model);
                return Service.GetChartOfAccountGLManual(model);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSLReportWithDimension")]
        public HttpResponseMessage GetSLReportWithDimension(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // A static ReportsService helper builds the report model from the post record, and
                // a separate ReportsService instance then runs the query. The controller's Service
                // field takes no part in this action.
                CommonParamsDataModel dataModel = ReportsService.GetModelForSLReportWithDimension(record);

                ReportsService reportService = new ReportsService();

                return reportService.GetSLReportWithDimensionData(dataModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetTrialBalanceReport")]
        public HttpResponseMessage GetTrialBalanceReport(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Each field below is copied only when its string is non-null and non-empty, so
                // omitted parameters leave CommonParamsDataModel at its own defaults instead of
                // being converted. For example, p1="7" with p2="" sets BranchId to 7 and leaves
                // AppId untouched.
                CommonParamsDataModel dataModel = new CommonParamsDataModel();

                if (!string.IsNullOrEmpty(record.o))
                {
                    dataModel.OrgId = Convert.ToInt32(record.o);
                }

                if (!string.IsNullOrEmpty(record.p1))
                {
                    dataModel.BranchId = Convert.ToInt32(record.p1);
                }

                if (!string.IsNullOrEmpty(record.p2))
                {
                    dataModel.AppId = Convert.ToInt32(record.p2);
                }

                if (!string.IsNullOrEmpty(record.p3))
                {
                    dataModel.FiscalYear = Convert.ToInt32(record.p3);
                }

                if (!string.IsNullOrEmpty(record.p4))
                {
                    // p4, p5 and p6 are stored as raw strings, with no parsing or decoding here,
                    // so their format is whatever GetTBReportData expects.
                    dataModel.DateFrom = record.p4;
                }

                if (!string.IsNullOrEmpty(record.p5))
                {
                    dataModel.DateTo = record.p5;
                }

                if (!string.IsNullOrEmpty(record.p6))
                {
                    dataModel.VoucherStatus = record.p6;
                }

                if (!string.IsNullOrEmpty(record.p7))
                {
                    // p7 through p15 are flags parsed by Convert.ToBoolean. It accepts "true" or
                    // "false" in any letter case and throws FormatException for anything else,
                    // such as "1" or "yes". An empty value skips the assignment rather than
                    // meaning false.
                    dataModel.IsCostCenter = Convert.ToBoolean(record.p7);
                }

                if (!string.IsNullOrEmpty(record.p8))
                {
                    dataModel.IsBusinessUnit = Convert.ToBoolean(record.p8);
                }

                if (!string.IsNullOrEmpty(record.p9))
                {
                    dataModel.IsLineOfBusiness = Convert.ToBoolean(record.p9);
                }

                if (!string.IsNullOrEmpty(record.p10))
                {
                    dataModel.IsEmployee = Convert.ToBoolean(record.p10);
                }

                if (!string.IsNullOrEmpty(record.p11))
                {
                    dataModel.IsPolNo = Convert.ToBoolean(record.p11);
                }

                if (!string.IsNullOrEmpty(record.p12))
                {
                    dataModel.IsPolyear = Convert.ToBoolean(record.p12);
                }

                if (!string.IsNullOrEmpty(record.p13))
                {
                    dataModel.IsChannel = Convert.ToBoolean(record.p13);
                }

                if (!string.IsNullOrEmpty(record.p14))
                {
                    dataModel.IsAgent = Convert.ToBoolean(record.p14);
                }

                if (!string.IsNullOrEmpty(record.p15))
                {
                    dataModel.IsClaimNo = Convert.ToBoolean(record.p15);
                }

                ReportsService reportService = new ReportsService();

                // The trial balance is produced by a new ReportsService rather than the shared
                // Service field, using a model filled only as far as the request provided values.
                return reportService.GetTBReportData(dataModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetAdviceTypeByAutoTag")]
        public HttpResponseMessage GetAdviceTypeByAutoTag(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                dataModel.OrgId = record.o.ToInt32();
                // RecordType is passed as the raw p1 string with no conversion, while o goes
                // through the ToInt32 extension. The voucher variant below reads the same two
                // fields the same way.
                dataModel.RecordType = record.p1;
                return Service.GetAdviceTypeByAutoTag(dataModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetVoucherTypeByAutoTag")]
        public HttpResponseMessage GetVoucherTypeByAutoTag(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                dataModel.OrgId = record.o.ToInt32();
                dataModel.RecordType = record.p1;
                return Service.GetVoucherTypeByAutoTag(dataModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetAdviceGroupType")]
        public HttpResponseMessage GetAdviceGroupType(BaseDTO model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetAdviceGroupType(model);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetBankAccount")]
        public HttpResponseMessage GetBankAccount(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                dataModel.OrgId = record.o.ToInt32();
                // o and p1 are converted to integers, but p2, the bank branch, stays a string and
                // reaches the service as text.
                dataModel.BankCode = record.p1.ToInt32();
                dataModel.BankBranch = record.p2;
                return Service.GetBankAccount(dataModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetBankAccountCode")]
        public HttpResponseMessage GetBankAccountCode(BaseDTO model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetBankAccountCode(model);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCurrency")]
        public HttpResponseMessage GetCurrency(BaseDTO model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetCurrency(model);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("CheckMandatorySl")]
        public HttpResponseMessage CheckMandatorySl(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                dataModel.OrgId = Convert.ToInt32(record.o);
                // The chart-of-account code is kept as the unconverted p1 string for the mandatory
                // sub-ledger check.
                dataModel.COA_CODE = record.p1;
                return Service.CheckMandatorySl(dataModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetVoucherRefNo")]
        public HttpResponseMessage GetVoucherRefNo(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                dataModel.OrgId = Convert.ToInt32(record.o);
                // p1 must hold the fiscal year as an integer, and p2 carries the voucher type as
                // text. o converts to OrgId under the same Convert rules described above.
                dataModel.FiscalYear = Convert.ToInt32(record.p1);
                dataModel.VoucherType = record.p2;
                return Service.GetVoucherRefNo(dataModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetHospitalName")]
        public HttpResponseMessage GetHospitalName(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Only the organisation string o is forwarded, unconverted; any p fields in the
                // record are ignored.
                return Service.GetHospitalName(record.o);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCostCenterSetupData")]
        public HttpResponseMessage GetCostCenterSetupData(BaseDTO model)
        {
            // Unlike the sub-ledger and chart-of-account actions, sanitising here runs before the
            // delegate is built. It therefore executes on every call ahead of GetResponse, outside
            // whatever GetResponse does around the delegate.
            Sanitizer.SanitizeObject(model);
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetCostCenterSetupData(model);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetBranches")]
        public HttpResponseMessage GetBranches(CommonParamsOrgDTO record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                dataModel.OrgId = Convert.ToInt32(record.o);
                // LoggedUserId comes from the authenticated principal's name, not from the request
                // body, so the branch list follows the caller's own identity.
                dataModel.LoggedUserId = User.Identity.Name;
                return Service.GetBranches(dataModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("LoadSLData")]
        public HttpResponseMessage LoadSLData(CommonParamsOrgDTO record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                dataModel.OrgId = Convert.ToInt32(record.o);
                // Here LoggedUserId is taken from the request field p1, not from
                // User.Identity.Name as in GetBranches. The caller therefore chooses which user's
                // sub-ledger data is loaded.
                dataModel.LoggedUserId = record.p1;
                return Service.LoadSLData(dataModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubledgerTypes")]
        public HttpResponseMessage GetSubledgerTypes(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                dataModel.OrgId = Convert.ToInt32(record.o);
                // AppId is read from the a field of the post record, whereas the trial balance
                // action takes it from p2; o still goes through Convert.ToInt32.
                dataModel.AppId = record.a.ToInt32();
                return Service.GetSubledgerTypes(dataModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetReceiptNo")]
        public HttpResponseMessage GetReceiptNo()
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // The action takes no request body, so the service call receives no input from the
                // request.
                return Service.GetReceiptNo();
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetBankAccounts")]
        public HttpResponseMessage GetBankAccounts(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                dataModel.OrgId = record.o.ToInt32();
                // BankCode is converted from p1, but BranchCode stays the p2 string. The shape
                // matches GetBankAccount but reads a different record type and fills a different
                // model property.
                dataModel.BankCode = record.p1.ToInt32();
                dataModel.BranchCode = record.p2;
                return Service.GetBankAccounts(dataModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetTotalAmount")]
        public HttpResponseMessage GetTotalAmount(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel dataModel = new CommonParamsDataModel();
                dataModel.OrgId = record.o.ToInt32();
                dataModel.BranchId = record.p1.ToInt32();
                // ReceiptNo is parsed from p2 to an integer. The month p3 and year p4 go into
                // PR_MONTH and PR_YEAR as strings, unvalidated here.
                dataModel.ReceiptNo = record.p2.ToInt32();
                dataModel.PR_MONTH = record.p3;
                dataModel.PR_YEAR = record.p4;
                return Service.GetTotalAmount(dataModel);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetBlackListHospital")]
        public HttpResponseMessage GetBlackListHospital(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Both o and p1 are forwarded as raw strings; no model object is built and no
                // conversion or sanitising happens in the controller.
                return Service.GetBlackListHospital(record.o, record.p1);
            };

            return RestApi.GetResponse(controllerLogic);
        }
    }
}
