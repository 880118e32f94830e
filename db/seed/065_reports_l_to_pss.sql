-- Reports (application 34), folders LCM to PSSSAMPLE: the parameter pages, and the report pages that no parameter
-- page opens.
select pg_temp.seed_menu(34, 'LMS', 'LMS Certificate', 'Reports/LMS/LMSCertificate.aspx');
select pg_temp.seed_menu(34, 'Lapse Letter', 'Lapse Letter', 'Reports/LapseLetter/LapseLetter.aspx');
select pg_temp.seed_menu(34, 'Lapsed', 'Lapsed Letter and Feedback Form', 'Reports/Lapsed/LapsedLetterandFeedbackForm.aspx');
select pg_temp.seed_menu(34, 'Life Disability Claims Service Report', 'Life and Disability Claims Service Report', 'Reports/LifeDisabilityClaimsServiceReport/LifeDisabilityClaimsServiceReportParams.aspx');
select pg_temp.seed_menu(34, 'Life Disability Pending Claims Report', 'Life and Disability Pending Claims Report', 'Reports/LifeDisabilityPendingClaimsReport/LifeDisabilityPendingClaimsReportParams.aspx');
select pg_temp.seed_menu(34, 'List Of CM Contribution', 'List of Covered Members Contribution', 'Reports/ListOfCMContribution/ListOfCMContribution.aspx');
select pg_temp.seed_menu(34, 'List Of Covered Members GH', 'List of Covered Members (GH)', 'Reports/ListOfCoveredMembersGH/ListOfCoveredMembersGH.aspx');
select pg_temp.seed_menu(34, 'List Of Role With Permission And Restriction Details', 'List of Roles with Restrictions', 'Reports/ListOfRoleWithPermissionAndRestrictionDetails/ListOfRoleWithPermissionAndRestrictionDetailsRe.aspx');
select pg_temp.seed_menu(34, 'List Of Roles With Rights', 'List of Roles with Rights', 'Reports/ListOfRolesWithRights/ListOfRolesWithRightsRe.aspx');
select pg_temp.seed_menu(34, 'List of CM Contribution Wise', 'List of Covered Members Contribution Wise', 'Reports/ListofCMContributionWise/ListofCMContributionWiseParam.aspx');
select pg_temp.seed_menu(34, 'List of Covered Members', 'List of Covered Members', 'Reports/ListofCoveredMembers/ListofCoveredMembersParam.aspx');
select pg_temp.seed_menu(34, 'List of Pending Member GL', 'List of Pending Members', 'Reports/ListofPendingMemberGL/ListofPendingMemberParam.aspx');
select pg_temp.seed_menu(34, 'Loan Request', 'Loan Request', 'Reports/LoanRequest/LoanRequest.aspx');
select pg_temp.seed_menu(34, 'Loss Ratio Report', 'Loss Ratio Report', 'Reports/LossRatioReport/LossRatioReportParam.aspx');
select pg_temp.seed_menu(34, 'MMD Report', 'MMD Report', 'Reports/MMDReport/MMD.aspx');
select pg_temp.seed_menu(34, 'Medical Billing Report GL', 'Medical Billing Report', 'Reports/MedicalBillingReportGL/MedicalBRGL_Param.aspx');
select pg_temp.seed_menu(34, 'Medical Cards Format GH', 'Medical Cards Format', 'Reports/MedicalCardsFormatGH/MedicalCardsFormatGH.aspx');
select pg_temp.seed_menu(34, 'Membership Reinstatement', 'Membership Reinstatement', 'Reports/MembershipReinstatement/MembershipReinstatementRe.aspx');
select pg_temp.seed_menu(34, 'Mode Of Contribution', 'Mode of Contribution', 'Reports/ModeOfContribution/ModeOfContributionRe.aspx');
select pg_temp.seed_menu(34, 'Non Payment Of Overdue Contribution', 'Non Payment of Overdue Contribution', 'Reports/NonPaymentOfOverdueContribution/NonPaymentOfOverdueContribution.aspx');
select pg_temp.seed_menu(34, 'Occupational Acceptance', 'Acceptance Letter', 'Reports/OccupationalAcceptance/AcceptanceLetter.aspx');
select pg_temp.seed_menu(34, 'Out Of Flp Cancellation', 'Out of FLP Cancellation', 'Reports/OutOfFlpCancellation/OutOfFlpCancellationRe.aspx');
select pg_temp.seed_menu(34, 'PMD', 'PMD Cover Letter', 'Reports/PMD/PMDCoverLetterParam.aspx');
select pg_temp.seed_menu(34, 'POS', 'POS', 'Reports/POS/POS.aspx');
select pg_temp.seed_menu(34, 'PSS', 'PSS', 'Reports/PSS/PSS.aspx');
select pg_temp.seed_menu(34, 'PSS GBA', 'PSS GBA', 'Reports/PSSGBA/PSSGBA.aspx');
select pg_temp.seed_menu(34, 'PSS SAMPLE', 'PSS Sample', 'Reports/PSSSAMPLE/PSSS.aspx');

-- The report registration rows that ReportsService.GetRDLCPath reads for the pages run through ReportHelper.ExecuteReport.
insert into reports_rdlc_path_t (org_id, report_path, rdlc_path, child_class) values
    (1, 'Reports/LapseLetter/LapseLetter.aspx', '~/Reports/LapseLetter/LapseLetter.rdlc', 'FenleRex.WelneLix.Reports.LapseLetter.ReportForWebFormChildLapseLetter'),
    (1, 'Reports/ListOfCoveredMembersGH/ListOfCoveredMembers.aspx', '~/Reports/ListOfCoveredMembersGH/ListOfCoveredMembers.rdlc', 'FenleRex.WelneLix.Reports.ListOfCoveredMembersGH.ReportForWebFormChildListOfCoveredMembersGH'),
    (1, 'Reports/PSS/PSS.aspx', '~/Reports/PSS/PSS.rdlc', 'FenleRex.WelneLix.Reports.PSS.ReportForWebFormChildPSS'),
    (5, 'Reports/LapseLetter/LapseLetter.aspx', '~/Reports/LapseLetter/LapseLetter.rdlc', 'FenleRex.WelneLix.Reports.LapseLetter.ReportForWebFormChildLapseLetter'),
    (5, 'Reports/ListOfCoveredMembersGH/ListOfCoveredMembers.aspx', '~/Reports/ListOfCoveredMembersGH/ListOfCoveredMembers.rdlc', 'FenleRex.WelneLix.Reports.ListOfCoveredMembersGH.ReportForWebFormChildListOfCoveredMembersGH'),
    (5, 'Reports/PSS/PSS.aspx', '~/Reports/PSS/PSS.rdlc', 'FenleRex.WelneLix.Reports.PSS.ReportForWebFormChildPSS');
