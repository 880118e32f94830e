-- Reports (application 34), folders ClaimsInvestigationRegister to FundWiseSummary: each parameter page, and each
-- report page that no parameter page opens.
select pg_temp.seed_menu(34, 'Claims Investigation Register', 'Claims Investigation Register', 'Reports/ClaimsInvestigationRegister/ClaimsInvestigationRegisterParams.aspx');
select pg_temp.seed_menu(34, 'Commission', 'Commission Report', 'Reports/Commission/CommissionParams.aspx');
select pg_temp.seed_menu(34, 'Commission Detail', 'Commission Detail', 'Reports/CommissionDetail/Commission_Detail.aspx');
select pg_temp.seed_menu(34, 'Commission Summary', 'Commission Summary', 'Reports/CommissionSummary/CommissionSummaryParam.aspx');
select pg_temp.seed_menu(34, 'Commission Wise Report', 'Commission Wise Report', 'Reports/CommissionWiseReport/CommissionWiseReport.aspx');
select pg_temp.seed_menu(34, 'Contribution Payment History', 'Contribution Payment History', 'Reports/ContributionPaymentHistory/ContributionPaymentHistory_Param.aspx');
select pg_temp.seed_menu(34, 'Counter Letter', 'Counter Letter', 'Reports/CounterLetter/CounterLetter.aspx');
select pg_temp.seed_menu(34, 'Customer Master GL', 'Customer Master', 'Reports/CustomerMasterGL/CustomerMasterParam.aspx');
select pg_temp.seed_menu(34, 'Customer Register Format GL', 'Customer Register Format', 'Reports/CustomerRegisterFormatGL/CustomerRegisterFormatGLParam.aspx');
select pg_temp.seed_menu(34, 'Daily Business Report ILUND', 'Daily Business Report', 'Reports/DailyBusinessReportILUND/DailyBusinessReportILUNDRe.aspx');
select pg_temp.seed_menu(34, 'Data Extract', 'POS Data Extract', 'Reports/DataExtract/POSDataExtract.aspx');
select pg_temp.seed_menu(34, 'Date Of Brith', 'Date Of Birth', 'Reports/DateOfBrith/DateOfBrithRe.aspx');
select pg_temp.seed_menu(34, 'Declined FCL', 'Declined FCL', 'Reports/DeclinedFCL/FenleRex.WelneLix.Reports.DeclinedFCL.DeclinedFCLParam.aspx');
select pg_temp.seed_menu(34, 'Declined Letter', 'Declined Letter', 'Reports/DeclinedLetter/DeclinedLetterParam.aspx');
select pg_temp.seed_menu(34, 'Demotion Letter', 'Demotion Letter', 'Reports/DemotionLetter/DemotionLetterRe.aspx');
select pg_temp.seed_menu(34, 'Doc Proposal Report', 'Proposal Report', 'Reports/DocProposalReport/FenleRex.WelneLix.Reports.DocProposalReport.DocProposalReport.aspx');
select pg_temp.seed_menu(34, 'Doc Support', 'Doctor Support', 'Reports/DocSupport/DocSupport.rdlc.aspx');
select pg_temp.seed_menu(34, 'Doctor Support', 'Doctor Support', 'Reports/DoctorSupport/DoctorSupportParam.aspx');
select pg_temp.seed_menu(34, 'Draft Credit Letter GH', 'Draft Credit Letter', 'Reports/DraftCreditLetter_GH/DraftCreditLetter_GHparams.aspx');
select pg_temp.seed_menu(34, 'Flash Report', 'Flash Report', 'Reports/FlashReport/FlashReport.aspx');
select pg_temp.seed_menu(34, 'Flash Report', 'Flash Report (without cancellations)', 'Reports/FlashReport/FlashReportN.aspx');
select pg_temp.seed_menu(34, 'Fund Wise Summary', 'Fund Wise Summary', 'Reports/FundWiseSummary/FWS.aspx');
