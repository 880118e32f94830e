-- Reports (application 34), folders PSS_GH to ProposalReportGBA: the report parameter pages, and the report pages
-- that no parameter page opens.
select pg_temp.seed_menu(34, 'PSS GH', 'PSS GH', 'Reports/PSS_GH/PSS_GHparams.aspx');
select pg_temp.seed_menu(34, 'Paid Up Letter', 'Paid Up Letter', 'Reports/PaidUpLetter/PaidUpLetter.aspx');
select pg_temp.seed_menu(34, 'Pament Authorization Memo', 'Payment Authorization Memo', 'Reports/PamentAuthorizationMemo/PamentAuthMemoRG.aspx');
select pg_temp.seed_menu(34, 'Pament Authorization Memo Investigation', 'Payment Authorization Memo (Investigation)', 'Reports/PamentAuthorizationMemoInvestigation/PamentAuthMemoInviReportParams.aspx');
select pg_temp.seed_menu(34, 'Participant', 'Participant List', 'Reports/Participant/ParticipantParam.aspx');
select pg_temp.seed_menu(34, 'Pay Con Settlement Report', 'Payment Continuation Settlement Report', 'Reports/PayConSettlementReport/PayConSettlementReportParams.aspx');
select pg_temp.seed_menu(34, 'Payment Approval', 'Payment Approval', 'Reports/PaymentApproval/PaymentApprovalParam.aspx');
select pg_temp.seed_menu(34, 'Payment Authorization Method', 'Payment Authorization Method', 'Reports/PaymentAuthorizationMethod/PaymentAuthorizationMethod.aspx');
select pg_temp.seed_menu(34, 'Payment Authorization Method IL', 'Payment Authorization Method (IL)', 'Reports/PaymentAuthorizationMethodIL/PaymentAuthorizationMethodIL.aspx');
select pg_temp.seed_menu(34, 'Pending Contracts Report', 'Pending Contracts Report', 'Reports/PendingContractsReport/PendingContractsReport.aspx');
select pg_temp.seed_menu(34, 'Pending Req Letter', 'Pending Requirements Letter', 'Reports/PendingReqLetter/PendingReqLetterParam.aspx');
select pg_temp.seed_menu(34, 'Performance Plan Reports', 'HR Performance Management Report', 'Reports/PerformancePlanReports/HRPerformanceManagementReportParams.aspx');
select pg_temp.seed_menu(34, 'Performance Plan Reports', 'Manager Performance Report', 'Reports/PerformancePlanReports/ManagerPerformanceReportParams.aspx');
select pg_temp.seed_menu(34, 'Plan Wise Business Report', 'Plan Wise Business Report', 'Reports/PlanWiseBusinessReport/PlanWiseBusinessReport.aspx');
select pg_temp.seed_menu(34, 'Policy Activation Report', 'Policy Activation Report', 'Reports/PolicyActivationReport/PolicyActivationReportParam.aspx');
select pg_temp.seed_menu(34, 'Policy Activation Reports', 'Policy Activation Report GL', 'Reports/PolicyActivationReports/PolicyActivationReportGL.aspx');
select pg_temp.seed_menu(34, 'Policy Admin Letter', 'Policy Admin Letter', 'Reports/PolicyAdminLetter/PolicyAdminLetter.aspx');
select pg_temp.seed_menu(34, 'Policy Confirmation Report GL', 'Policy Confirmation Report GL', 'Reports/PolicyConfirmationReportGL/PolicyConfirmationReportGL.aspx');
select pg_temp.seed_menu(34, 'Policy Renewel Report GL', 'Policy Renewal Report GL', 'Reports/PolicyRenewelReportGL/PolicyRenewelReportGLParam.aspx');
select pg_temp.seed_menu(34, 'Pre Authorization Sheet', 'Pre-Authorization Sheet', 'Reports/PreAuthorizationSheet/PreAuthorizationSheetParams.aspx');
select pg_temp.seed_menu(34, 'Premium Register', 'Premium Register', 'Reports/PremiumRegister/PremiumRegisterParams.aspx');
select pg_temp.seed_menu(34, 'Premium Register', 'Premium Register (Club)', 'Reports/PremiumRegister/PremiumRegisterClubParam.aspx');
select pg_temp.seed_menu(34, 'Premium Register IL', 'Premium Register IL', 'Reports/PremiumRegisterIL/PremiumRegisterILParam.aspx');
select pg_temp.seed_menu(34, 'Product Report', 'Product Report', 'Reports/ProductReport/ProductReportParam.aspx');
select pg_temp.seed_menu(34, 'Promotion Letter', 'Promotion Letter', 'Reports/PromotionLetter/PromotionLetterRe.aspx');
select pg_temp.seed_menu(34, 'Proposal Report GBA', 'Proposal Report GBA', 'Reports/ProposalReportGBA/ProposalReportGBA.aspx');
