/*
 * Checks the running Web API over HTTP with two xUnit theories. The first reads a table of one
 * route per controller, sends each request and fails on a 401 or on any routing error message in
 * the body. The second posts one parameter-filled JSON body to selected CommonParams lookups and
 * requires a 200 with no Oracle error code in the reply. Both go through Call, which builds the
 * request on the bearer client and blocks until the response arrives, so the host must be running
 * and able to issue a token before any case runs. One case also deletes the search-history rows
 * its request leaves on the seed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Xunit;

namespace FenleRex.Tests
{
    /// <summary>
    /// The Web API as the host started by start.sh serves it, signed in with a bearer token from /token:
    /// every controller is joined (one route of each answers from the controller, not Web API's routing 404),
    /// and the CommonParams lookups run their SQL without a database error on the seed.
    /// </summary>
    public class RoutesTests
    {
        /// <summary>
        /// Sends one request and waits for it synchronously, returning the raw response whatever
        /// its status. Both theories use it, so every request goes out on the same kind of
        /// authenticated client. The path is relative (it starts with "api/"), so the client must
        /// carry a base address for the request to be sent at all. A transport failure, such as the
        /// host not listening, reaches the test as an exception from this call rather than as a
        /// status code.
        /// </summary>
        static HttpResponseMessage Call(string method, string path, string body)
        {
            // Asks for the client on every call instead of keeping it in a field. Each request
            // therefore carries whatever token BearerClient hands out at that moment.
            var http = Host.BearerClient();
            // HttpMethod accepts any method token. The name is passed exactly as given, and the
            // callers always pass the uppercase "GET" or "POST".
            var req = new HttpRequestMessage(new HttpMethod(method), path);
            // The comparison is exact and case-sensitive, so only "GET" is sent without content.
            // Every other verb, here always POST, gets the body as UTF-8 with an application/json
            // content type, which makes Web API read it with its JSON formatter. A GET row ignores
            // the body argument entirely, so the "{}" the caller passes for it is never sent.
            if (method != "GET") req.Content = new StringContent(body, Encoding.UTF8, "application/json");
            // Blocking on Result means an exception from the send arrives wrapped in an
            // AggregateException. Non-success statuses do not throw, because nothing calls
            // EnsureSuccessStatusCode; callers must read StatusCode and the body themselves.
            return http.SendAsync(req).Result;
        }

        /// <summary>
        /// One route per controller of the build: "Controller VERB path". A GET where the controller has one,
        /// else a POST with an empty JSON body; routes that write (save, delete, ...) are called with a null
        /// body and 0 for their parameters (no organisation 0 exists), so they stop before writing.
        /// </summary>
        static readonly string[] OneRoutePerController =
        {
            "EUListController GET api/GetEUList?entityType=1&nameSearch=1",
            "EntityDetails_EUController GET api/GetAlias?headerId=1",
            "EntityDetails_PEPController GET api/GetEmails_PEP?header_id=1",
            "EntityDetails_UKController GET api/GetDOB?group_id=1",
            "EntityDetails_USController GET api/GetID_US?headerID=1",
            "ListSelectController GET api/GetListCount?nameSearch=1",
            "NACTAListController GET api/GetNACTAList?nameSearch=1",
            "PEPListController GET api/GetPEPList?nameSearch=1",
            "UKListController GET api/GetUKList?group_type=1&nameSearch=1",
            "UNListController GET api/GetUNList?entityType=1&nameSearch=1",
            "USListController GET api/GetUSList?group_type=1&nameSearch=1",
            "WebCrawlerTestController GET api/GetCrawlingData/RoutesTests/1",
            "AgentCommissionTransferController POST api/AgentCommissionSetup/CheckFlag",
            "AgentLevelChangeProcessController POST api/AgentLevelChangeProcess/GetDetail",
            "AgentSetupController GET api/AgentSetup/ExportToExcel?OrgId=1&PartnerId=1&AgentId=1",
            "AgtLv1PersistencyBonusSetupController POST api/AgtLv1PersistencyBonusSetup/GetLookUp",
            "AgtLv1ProductionBonusSetupController POST api/AgtLv1ProductionBonusSetup/GetLookUp",
            "AgtLv1SalaryValidSetupController POST api/AgtLv1SalaryValidSetup/GetLookUp",
            "CompensationSetupController POST api/CompensationSetup/GetKPIType",
            "PersistancyCalculationProcessController GET api/PersistancyCalculationProcess/GetProcessMaster?o=1&p1=1",
            "ProductionCommisionProcessController GET api/ProductionCommisionProcess/GetProcessMaster?o=1&p1=1",
            "ProductionCommissionInquiryController POST api/ProductionCommissionInquiry/GetLookUp",
            "SurplusProcessController GET api/SurplusProcess/GetProcessMaster",
            "AgentChangeHierarchyController POST api/AgentChangeHierarchy/GetDetail",
            "AgentReinstateSetupController POST api/AgentReinstateSetup/CheckFlag",
            "AgentReinstationProcessController GET api/AgentReinstationProcess/GetTerminatedAgent?o=1",
            "AgentTerminationSetupController POST api/AgentTerminationSetup/CheckFlag",
            "AgentTransferSetupController POST api/AgentTransferSetup/CheckFlag",
            "AttendanceRuleController POST api/AttendanceRule/GridData",
            "HRViewController POST api/HRView/GridData",
            "HolidaySetupController POST api/HolidaySetup/GridData",
            "ShiftSetupController POST api/ShiftSetup/GetShifts",
            "CandidateSetupController GET api/CandidateSetup/DownloadAttachment?fileName=1&candidateId=1",
            "ClaimEntityController GET api/ClaimEntity/GetClaims?o=1",
            "ClaimProcessingController POST api/ClaimProcessing/GetLookUp",
            "ClaimRegistrationController POST api/ClaimRegistration/GetLookUp",
            "CodeUnitTestingController POST api/CodeUnitTesting/GetUnitTestingLookUp",
            "CommonParamsController GET api/CommonParams/DownloadPartnerAttachment?p1=1&p2=1&p3=1",
            "CommonParamsGLASController GET api/CommonParamsGLAS/GetShareAgent?o=1",
            "CommonParamsGLController POST api/CommonParamsGL/GetReceiptNo",
            "CommonParamsHRMSController POST api/CommonParamsHRMS/GetJob",
            "CommonParamsILASController GET api/CommonParamsILAS/DownloadCBCAttachment/1",
            "CommonParamsLMSController POST api/CommonParamsLMS/GetCourses",
            "CommonParamsTravelController POST api/CommonParamsTravel/GetBenefits",
            "CompetencyTemplateController GET api/CompetencyTemplate/GetDataForTable?o=1",
            "BulkPosController POST api/BulkPos/CheckFlag",
            "IllustrationController GET api/Illustration/GetLookUpWithPaging?o=1&p1=1&p2=1&p3=1&p4=1&p5=1&p6=1&p7=1",
            "PMDController GET api/PMD/GetMortalityChart?org=1&chart_type=1",
            "TakafulRateController POST-null api/TakafulRate/SaveAll",
            "DBController POST api/DB/GetData",
            "DownloadController GET api/Attachment/Download/CBC?p1=1&p2=1",
            "GHClaimRegistrationController POST api/GHClaimRegistration/GetPolicyPools",
            "BulkKnockOffController GET api/BulkKnockOffPayment/GetKnockoffPaymentLookUp?o=1&p1=1&p2=1&p3=1&p4=1&p5=1&p6=1&p7=1&p8=1&p9=1&p10=1&p11=1",
            "COASetupGLController POST api/COASetupGL/GetLevel",
            "GLAdviceController POST api/GLAdvice/GetLookUp",
            "GLController POST api/GLApp/CheckSelectedAdvice",
            "KnockOffPaymentController POST api/KnockOffPayment/GetLookUp",
            "ProvisionalReceiptController POST api/ProvisionalReceipt/GetLookUp",
            "VoucherEntryController GET api/VoucherEntry/DownloadVoucherAttachment/1/1",
            "AMLInquiryController POST api/AMLInquiry/GetLookUp",
            "BankSetupUploadExcelController GET api/BankSetup/UploadItems/DownloadSample",
            "ClientSetupController GET api/ClientSetup/DownloadAttachment?FileName=1&ClientCode=1",
            "CommissionCycleController POST api/CommissionCycle/GetLookUp",
            "CommissionCycleProcessController GET api/CommissionCycleProcess/GetDataFromProvisionalDetail?o=1&p1=1&p2=1",
            "CommissionCycleProcessHoldController POST api/CommissionCycleProcessHold/GetLookUp",
            "DocumentEntryController GET api/DocumentEntry/GetDocReceipts?o=1&p1=1&p2=1&p3=1&p4=1&p5=1&p6=1&p7=1&p8=1&p9=1&p10=1&p11=1&p12=1&p13=1",
            "GLASPeriodController POST api/GLASPeriods/GetPeriodsData",
            "GLMoneyTransferController POST api/GLMoneyTransfer/GetLookUp",
            "InsuredCalculationController POST-null api/DocumentEntry/RunCalculationProcess",
            "InsuredItemsUploadController GET api/DocumentEntry/UploadItems/DownloadSample",
            "OccupationSetupController POST api/OccupationSetup/GetBenefitType",
            "POSController POST-null api/POS/SendToQuotation",
            "PolicyRenewalController POST api/PolicyRenewal/GetLookUp",
            "PostingController POST api/DocumentEntry/ReviseQuote",
            "SettlementEntryGLController GET api/SettlementEntryGL/GetLookUp?o=1&p1=1&p2=1&p3=1&p4=1&p5=1",
            "SettlementInquiryGLController POST api/SettlementInquiryGL/GetLookUp",
            "UnderWrtingController POST-null api/UnderWriting/UpdateUWStatus",
            "ZealUploadUtilityController GET api/ZealUploadUtility/DownloadSample/1",
            "PMDGTASController POST-null api/PMDGTAS/CreatePolicy",
            "AnnouncementAndMappingController GET api/AnnouncementAndMapping/GetAnnouncement?o=1&a=1",
            "AssignBulkElementsController GET api/AssignBulkElements/ExportToExcel?OrgId=1&ElementID=1&PayRollCalanderID=1&PayPeriodsDatesID=1",
            "BirthdayGreetingController POST api/BirthdayGreeting/GetEmailHeader",
            "CoreHRReportsController POST api/CoreHRReports/GetData",
            "EmployeeElementsController GET api/EmployeeElements/1/1/1/GetEmployeeElementsFFS",
            "HCMMobileAppController GET api/HCMMobileApp/PayPeriods?o=1",
            "ManagerAppraisalController GET api/ManagerAppraisal/GetUserId",
            "PayrollRegisterController GET api/PayrollRegister/ExportToExcel?OrgId=1&ElementSetID=1&PayRollCalanderID=1&PayPeriodsDatesID=1&EmployeeID=1",
            "PositionSetupController GET api/PositionSetup/GetMappedLocation?o=1&org=1",
            "PurgeElementController POST-null api/PurgeElement/Delete?OrgId=0&ElementID=0&PayRollCalanderID=0&PayPeriodsDatesID=0",
            "RolbackRunPayrollController POST api/RollbackRunPayroll/GetOpenPayrolls",
            "SalaryIncrementController GET api/SalaryIncrement/ExportToExcel?OrgId=1&AppId=1&PayRollCalanderID=1",
            "SalarySlipController GET api/SalarySlip/GetPayRollParams",
            "TaxRegisterController GET api/TaxRegister/ExportTaxRegister?OrgId=1&PayRollCalanderID=1&PayPeriodsDatesID=1&EmployeeID=1",
            "AlterationTypeController GET api/AlterationType/GetAlterationMappedUser?o=1&a=1&p1=1",
            "BulkPMDPostingController POST api/BulkPMDPosting/GetLookUp",
            "BulkPRUploadController POST api/BulkPR/GetHeaderRecord",
            "CNICInquiryController POST api/CNICInquiry/GetLookUp",
            "CommissionUnitProcessController GET api/CommissionUnitProcess/GetAdviceDataDecription?o=1&p1=1&p2=1",
            "CustomerApiController POST api/CustomerApi/Fetch",
            "DayEndPprocessLogController POST api/DayEndProcessLog/GetLookUp",
            "DecisionSetupController GET api/Decision/GetDecisionRequirementMapping/1/1/1",
            "DocHistoryController POST api/DocHistory/GetDocHistory",
            "DuplicatePMDILController GET api/DuplicatePMDIL/DownloadDocClientAttachment?FileName=1&refno=1",
            "IFRSPortfolioTaggingController POST api/IFRSPortfolioTagging/SetCustomQuery",
            "ILCommissionCycleInquiryController POST api/ILCommissionCycleInquiry/GetLookUp",
            "ILCommissionCycleProcessController GET api/ILCommissionCycleProcess/GetCommissionCycleDetail?o=1&p1=1&p2=1",
            "ILDigitalConsultFormController POST api/ILDigitalConsultForm/GetConsentHeader",
            "ILDigitalConsultFormMailController POST api/ILDigitalConsultFormMail/GetILProposal",
            "ILMoneyTransferController POST api/ILMoneyTransfer/GetLookUp",
            "ILPolicyLapseInquiryController POST api/ILPolicyLapseInquiry/GetLookUp",
            "ILRenewalInquiryController POST api/ILRenewalInquiry/GetLookUp",
            "ILScreenSetupController POST api/ILScreenSetup/GetAllColumn",
            "ILTopUpRequestController POST api/ILTopUpRequest/GetLookUp",
            "IssuedPoliciesInquiryController POST api/IssuedPoliciesInquiry/GetLookUp",
            "PMDInquiryController POST api/PMDInquiry/GetLookUp",
            "PolicyHoldReleaseController POST api/PolicyHoldRelease/GetLookUp",
            "ProposalEntryController GET api/ProposalEntry/GetDocAgents?o=1&p1=1",
            "ProposalEntryViewerController POST api/ProposalEntryViewer/GetLookUp",
            "ProvisionalReceiptILController GET api/ProvisionalReceiptIL/GetSavedData?o=1&p1=1",
            "SMSEmailInquiryController POST api/SMSEMAILInquiry/GetSMSLookUp",
            "SettlementEntryILController GET api/SettlementEntryIL/DownloadAttachment?p1=1&p2=1&p3=1&p4=1",
            "SettlementTypeController GET api/SettlementType/GetSettlemenMappedUser?o=1&p1=1",
            "UnderwritingAuthorityMatrixController GET api/UnderwritingAuthorityMatrix/GetSavedMatrixHistory?o=1&p1=1&p2=1&p3=1&p4=1",
            "UnderwritingEntryController GET api/UnderwritingEntry/DownloadCBCAttachment?p1=1&p2=1",
            "UnderwritingEntryNewController POST api/UnderwritingEntryNew/GetLookUp",
            "UnitNAVAdjustmentEntryILController POST api/UnitNAVAdjustmentEntryIL/GetLookUp",
            "UnitTestingController POST api/UnitTesting/GetLookUp",
            "ILClaimProcessingController GET api/ILClaimProcessing/CustomQueryILRequiredDocuments?o=1&a=1&p1=1&p2=1",
            "ILClaimRegistrationController POST api/ILClaimRegistration/GetILBenefits",
            "INVCommonController GET api/INVCommonController/GetDetails",
            "INVShareIssuingController POST api/INVShareIssuing/GetShareIssuingAddress",
            "KnockOffPolicyController POST-null api/PolicyKnockOff/UnLockedKOPolicy",
            "UploadBulkQuestionController POST-null api/BulkQuestion/UploadQuestionBank?OrgId=0&Append=0",
            "AuthorityDelegationController POST api/AuthorityDelegation/GetGridData",
            "HierarchyTypeController POST api/HierarchyType/GetGridData",
            "LeaveCountController GET api/LeaveCount/GetExceptionTypes?o=1",
            "LeaveRequestController GET api/LeaveRequest/GetUserId?orgId=1",
            "LeaveTypeController POST api/LeaveType/GetGridData",
            "NotificationsController POST api/Notifications/GetGridData",
            "UploadBulkALController POST api/UploadBulkAL/GetEmployeesAccumulatedLeaves",
            "MobileApplicationController POST api/MobileApplication/GetCategories?OrgId=1",
            "MonxMontController GET api/ILAS/MonxMont/DownloadTxtFile?OrgId=1&PartnerId=1&FromDate=1&ToDate=1",
            "MyPerformancePlanController GET api/MyPerformancePlan/GetUserId",
            "ApplicationMenuController GET api/ApplicationMenu/GetData",
            "ApplicationMenuRoleMappingController GET api/ApplicationMenuRoleMapping/GetData",
            "ApplicationSetupController GET api/ApplicationSetup/GetData",
            "ApplicationSetupHDController GET api/ApplicationSetupHD/GetData",
            "ApplicationUserMappingController GET api/ApplicationUserMapping/GetData",
            "ApplicationUserMenuExceptionController GET api/ApplicationUserMenuException/GetData",
            "DashboardController GET api/Dashboard/GetData",
            "RoleSetupController GET api/RoleSetup/GetData",
            "UserController GET api/UserSetup/GetDataForDisplay",
            "ObjectiveTemplateController GET api/ObjectiveTemplate/GetDataForTable",
            "AttachmentController GET api/AttachmentSetup/GetDataAll",
            "ColumnSetupController GET api/ColumnSetup/GetData",
            "CustomFormController GET api/CustomForms/DownloadExcel?FormNo=1&FormName=1",
            "CustomTabController GET api/CustomTab/GetData",
            "EmployeeformController GET api/EmployeeFormCustom/1/1/1/1/GetCustomFormData",
            "FormGroupController POST api/FormGroup/GetData",
            "FormSetupController POST api/FormSetup/GetData",
            "FormTaskController POST api/FormTask/GetData",
            "FormTypeController POST api/FormType/GetData",
            "MessageImageController GET api/MessageSetup/GetImagesAll",
            "MessageSetupController POST api/MessageSetup/GetData",
            "MessageTypeController GET api/MessageTypeSetup/GetData",
            "TaskSetupController POST api/TaskSetup/GetData",
            "TaskTypeController POST api/TaskType/GetData",
            "CommisionCycleProcessController POST-null api/CommisionCycleProcess/UpdatePostingData",
            "PMDInquiryGTASController POST api/PMDInquiryGTAS/GetLookUp",
            "PerformancePlanManagerDashboardController GET api/PerformancePlanDashboard/GetPlans?o=1",
            "HRReviewController GET api/HRReview/GetPlanIds?o=1",
            "PlanMappingController GET api/PlanMapping/GetPlans?o=1",
            "PlanSetupController GET api/PlanSetup/GetRatingScales?o=1",
            "AssessmentSetupController GET api/AssessmentSetup/DownloadAttachment?fileName=1&AssessmentId=1",
            "CommonParamsRecruitmentController POST api/CommonParamsRecruitment/GetCandidate",
            "JobOpeningSetupController GET api/JobOpeningSetup/GetJobDetail?o=1&p1=1",
            "RecInterviewController POST api/RecInterview/GetJobPosting",
            "RecruitmentSetupController POST api/RecruitmentSetup/GetApplicationStatus",
            "ReferralSetupController GET api/ReferralSetup/DownloadAttachment?fileName=1&referralId=1",
            "AppReportController POST-null api/AppReport/GenerateReportPDF",
            "ReportController GET api/Reports/RetakafulExportToExcel?o=1&p1=1",
            "CheckListNewController POST api/CheckListNew/GetChecklist",
            "ChecklistController POST api/Checklist/GetChecklist",
            "PFValueSetController GET api/RiskManagement/GetValueSetData",
            "PFValueSetValueController GET api/RiskManagement/1/GetValueSetValueData",
            "MultiraterFeedbackController GET api/MultiraterFeedback/GetUserId",
            "SelfAppraisalController GET api/SelfAppraisal/GetUserId",
            "MortalityRateController POST-null api/Mortality/SaveMortality",
            "NumberGenerationSetupController GET api/DB/GetTableColumns?tableName=1",
            "QuestionFormController GET api/QuestionForm/GetDataAll",
            "CountrySetupController GET api/RiskManagement/GetCountries",
            "DocumentReferenceNoController GET api/DB/GetReferenceNo?headerCode=1",
            "GeneralParameterController GET api/GenerlaParameter/GetData?SetupName=1&AppId=1",
            "PFCurrencyController GET api/RiskManagement/GetCurrencyDataAll",
            "QuestionFormMappingController GET api/QuestionFormMapping/GetData/1",
            "QuestionFormSetupController GET api/QuestionFormSetup/GetData",
            "TaskRegisterController POST api/TaskRegister/GetDailyHistoryData",
            "UserProjectController GET api/UserProject/GetActiveTaskStage?o=1&p=1&t=1",
            "TicketController GET api/Ticket/DownloadSelectedSubTypeAttachment?filePath=1",
            "TicketTypeController GET api/TicketType/DownloadAttachment?fileName=1&ticketSubTypeId=1",
            "TransactionTypeController POST api/TransactionTypeMapping/GetCustomQueryForTransactionTypeMapping",
            "AgentAdminController GET api/AgentAdmin/GetMappedBranches?ORG_ID=1&USERID=1",
            "AgentAuthorityController GET api/AgentAuthority/GetLoginUserId",
            "TravelPolicyController POST api/TravelPolicy/GetPlans",
            "UnitReportController GET api/ClosingUnit/ExportToExcel?o=1&p1=1",
            "UploadController POST api/Attachment/Upload/ClaimSettlement",
            "WhatsAppController GET api/WhatsApp/Hook",
        };

        /// <summary>
        /// Splits each table entry on single spaces and keeps the first three parts: controller
        /// name, verb column and path. A path must therefore contain no space, or it would be cut
        /// at that point. An entry with fewer than three parts would throw when xUnit enumerates
        /// the data, failing the whole theory rather than one case. For example, "PMDController GET
        /// api/PMD/GetMortalityChart?org=1&amp;chart_type=1" becomes ("PMDController", "GET",
        /// "api/PMD/GetMortalityChart?org=1&amp;chart_type=1"). The controller name only labels the
        /// case and its failure message, apart from the crawler clean-up below.
        /// </summary>
        public static IEnumerable<object[]> Controllers() { return OneRoutePerController.Select(l => l.Split(' ')).Select(p => new object[] { p[0], p[1], p[2] }); }

        /// <summary>
        /// xUnit runs one case per row yielded by Controllers. A controller that fails is therefore
        /// reported on its own line, and the rest still run.
        /// </summary>
        [Theory]
        [MemberData(nameof(Controllers))]
        public void EveryControllerIsReached(string controller, string verb, string path)
        {
            // The verb column carries two things: the HTTP method before the hyphen, and an
            // optional "-null" suffix that asks for a literal null JSON body. "POST-null" splits
            // to "POST" and sends "null"; plain "POST" sends "{}"; "GET" sends nothing, because
            // Call drops the body for GET. With "null" a body-bound model parameter arrives as
            // null, while "{}" gives a model with default members. So the writing routes get no
            // model to act on, and the reading routes get an empty one.
            var r = Call(verb.Split('-')[0], path, verb.EndsWith("-null") ? "null" : "{}");
            // the crawler writes its results into the search history under the keyword and user of the path
            if (controller == "WebCrawlerTestController")
                Db.Execute("delete from AML_SEARCH_HISTORY where SEARCH_TERM = 'RoutesTests' and USER_ID = '1'");
            // The body is read as text because routing failures are recognised by their message,
            // not by status code. A 404 or 500 produced by the controller itself still counts as
            // reached, as long as none of the routing phrases below appears. The read happens
            // after the crawler clean-up, so that delete runs even when a later assertion fails.
            string body = r.Content.ReadAsStringAsync().Result;
            // A 401 means the token was refused before routing mattered. That reply would contain
            // none of the routing phrases, so without this check the case would pass without ever
            // reaching the controller.
            Assert.NotEqual(HttpStatusCode.Unauthorized, r.StatusCode);
            // Web API's routing failures (and ASP.NET's 404 when no route matches at all)
            foreach (var routing in new[] { "No HTTP resource was found", "The resource cannot be found", "does not support http method",
                                            "Multiple actions were found", "Multiple controller types were found",
                                            "An error occurred when trying to create a controller" })
                Assert.False(body.Contains(routing), controller + ": " + path + " answered " + (int)r.StatusCode + " " + routing);
        }

        /// <summary>CommonParams lookups, a few per controller (those whose SQL needs a table of the database or a translation of the Oracle stand-in).</summary>
        [Theory]
        [InlineData("CommonParams/GetFiler")]                          // "=1And": a number run into a keyword
        [InlineData("CommonParams/GetContactPersonData")]              // to_char(varchar)
        [InlineData("CommonParams/GetFormValueSet")]                   // HCM.FORM_SETUP_T
        [InlineData("CommonParams/GetLossNatureDescription")]          // a literal \r\n in the SQL text
        [InlineData("CommonParamsGLAS/GetBenefitMapping")]             // RATE_BASED_ON is a code, not a date
        [InlineData("CommonParamsGLAS/GetProductCommissionAgencyType")]
        [InlineData("CommonParamsGL/GetReceiptNo")]
        [InlineData("CommonParamsHRMS/GetJob")]                        // table JOBS
        [InlineData("CommonParamsHRMS/GetLoanRequestData")]            // HCM.LOAN_REQUEST_T
        [InlineData("CommonParamsILAS/GetGrowthRates")]                // NVL(date column, SYSDATE)
        [InlineData("CommonParamsILAS/GetProductSAPercent")]           // GLAS_SUB_PROD_BNF_SA_T keys
        [InlineData("CommonParamsILAS/GetChannelModelDesignation")]    // SELECT DISTINCT ... ORDER BY TO_NUMBER(col)
        [InlineData("CommonParamsILAS/GetOrganizationDataforMortalityRate")]
        [InlineData("CommonParamsLMS/GetOverallQuizzScore")]           // SUM(MAX(x)) ... GROUP BY
        [InlineData("CommonParamsLMS/GetFeedbackQuestions")]
        [InlineData("CommonParamsTravel/GetBenefits")]
        public void CommonParamsLookupRunsWithoutDatabaseError(string route)
        {
            // Builds twenty members, "p1":"1" through "p20":"1", since Range(1, 20) yields 1 to 20
            // inclusive. Whichever numbered parameter a lookup reads is therefore present with a
            // value.
            var values = Enumerable.Range(1, 20).Select(i => "\"p" + i + "\":\"1\"");
            // Sends the same body to every route in the list:
            // {"o":"1","a":"1","b":"1","p1":"1",...,"p20":"1"}. Each lookup binds only the names
            // it knows, so one body serves all of them. Every value is the string "1", so a
            // parameter read as text and one converted to a number both get something usable. The
            // route comes without the "api/" prefix, which is added here, and the verb is always
            // POST.
            var r = Call("POST", "api/" + route, "{\"o\":\"1\",\"a\":\"1\",\"b\":\"1\"," + string.Join(",", values) + "}");
            // Reads the body before the assertions so that it can go into the status message and
            // be searched for database errors.
            string body = r.Content.ReadAsStringAsync().Result;
            // Only an exact 200 passes; any other success code, such as 204, fails too. The body
            // is included in the message, so a failing case shows the server's own error text next
            // to the route and the numeric status.
            Assert.True(r.StatusCode == HttpStatusCode.OK, route + " answered " + (int)r.StatusCode + ": " + body);
            // Oracle error messages start with "ORA-". This catches a database error that a lookup
            // caught and returned as text inside an otherwise successful 200 response, which the
            // status check alone would let through.
            Assert.DoesNotContain("ORA-", body);
        }
    }
}
