-- Reports (application 34), folders BussinessProgressReport to ClaimRegisterFinanceParams: the parameter pages, and
-- the report pages that no parameter page opens.
select pg_temp.seed_menu(34, 'Bussiness Progress Report', 'Business Progress Report', 'Reports/BussinessProgressReport/BussinessProgressReportParameter.aspx');
select pg_temp.seed_menu(34, 'CNIC Expiry Report', 'CNIC Expiry Report', 'Reports/CNICExpiryReport/CNICExpiryReportParams.aspx');
select pg_temp.seed_menu(34, 'CS Addition Of Rider', 'Addition of Rider', 'Reports/CSAdditionOfRider/CSAdditionOfRider.aspx');
select pg_temp.seed_menu(34, 'CS Benificiary Details Update', 'Beneficiary Details Update', 'Reports/CSBenificiaryDetailsUpdate/CSBenificiaryDetailsUpdate.aspx');
select pg_temp.seed_menu(34, 'CS Change In Name', 'Change in Name', 'Reports/CSChangeInName/CSChangeInName.aspx');
select pg_temp.seed_menu(34, 'CS Deletion Of Rider', 'Deletion of Rider', 'Reports/CSDeletionOfRider/DeletionOfRider.aspx');
select pg_temp.seed_menu(34, 'CS Fund Transfer', 'Fund Transfer', 'Reports/CSFundTransfer/CSFundTransfer.aspx');
select pg_temp.seed_menu(34, 'CS Term Change PSD', 'Term Change', 'Reports/CSTermChangePSD/CSTermChangePSD.aspx');
select pg_temp.seed_menu(34, 'Card Group Health Takaful Plan', 'Card Group Health Takaful Plan', 'Reports/CardGroupHealthTakafulPlan/CardGroupHealthTakafulPlanParams.aspx');
select pg_temp.seed_menu(34, 'Case Appointment Letter', 'Case Appointment Letter', 'Reports/CaseAppointmentLetter/CaseAppointmentLetterParams.aspx');
select pg_temp.seed_menu(34, 'Change Of Reporting Line Letter', 'Change of Reporting Line Letter', 'Reports/ChangeOfReportingLineLetter/ChangeOfReportingLineLetter.aspx');
select pg_temp.seed_menu(34, 'Check List', 'Check List', 'Reports/CheckList/CheckList.aspx');
select pg_temp.seed_menu(34, 'Check List Pre Issuance', 'Check List Pre Issuance', 'Reports/CheckListPreIssuance/CheckList.aspx');
select pg_temp.seed_menu(34, 'Claim Discharge', 'Claim Discharge', 'Reports/ClaimDischarge/ClaimDischargeParams.aspx');
select pg_temp.seed_menu(34, 'Claim Management Sheet', 'Claim Management Sheet', 'Reports/ClaimManagementSheet/ClaimManagementSheetParams.aspx');
select pg_temp.seed_menu(34, 'Claim Payment Processing Evaluation', 'Claim Payment Processing Evaluation', 'Reports/ClaimPaymentProcessingEvaluation/ClaimPaymentProcessingEvaluationParams.aspx');
select pg_temp.seed_menu(34, 'Claim Processing Sheet', 'Claim Processing Sheet', 'Reports/ClaimProcessingSheet/ClaimProcessingReport.aspx');
select pg_temp.seed_menu(34, 'Claim Processing Sheet TTD', 'Claim Processing Sheet TTD', 'Reports/ClaimProcessingSheetTTD/ClaimProcessingSheetTTDParams.aspx');
select pg_temp.seed_menu(34, 'Claim Register', 'Claim Register', 'Reports/ClaimRegister/ClaimRegisterReportParams.aspx');
select pg_temp.seed_menu(34, 'Claim Register Finance', 'Claim Register Finance', 'Reports/ClaimRegisterFinanceParams/ClaimRegisterFinanceParams.aspx');
