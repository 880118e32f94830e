-- Reports, folders TaskCountReport to uwSheetReport: one entry per parameter page, and one per report page that no
-- parameter page opens (application 34 and the Aging Report entry come from 060_reports.sql).
select pg_temp.seed_menu(34, 'Task Count Report', 'Task Count Report', 'Reports/TaskCountReport/TaskCountParams.aspx');
select pg_temp.seed_menu(34, 'Task Data Extract Report', 'Task Data Extract Report', 'Reports/TaskDataExtractReport/TaskDataExtractParams.aspx');
select pg_temp.seed_menu(34, 'Task Percentage Report', 'Task Percentage Report', 'Reports/TaskPercentageReport/TaskPercentageParams.aspx');
select pg_temp.seed_menu(34, 'Task Register', 'Project Report', 'Reports/TaskRegister/UserProjectReport.aspx');
select pg_temp.seed_menu(34, 'Tax Certificate', 'Tax Certificate', 'Reports/TaxCertificate/TaxCertificate.aspx');
select pg_temp.seed_menu(34, 'Tax Certificate IL', 'Tax Certificate', 'Reports/TaxCertificateIL/TaxCertificateILParams.aspx');
select pg_temp.seed_menu(34, 'Termination Letter', 'Termination Letter (Client)', 'Reports/TerminationLetter/TerminationLetterClientForm.aspx');
select pg_temp.seed_menu(34, 'Termination Letter', 'Termination Letter', 'Reports/TerminationLetter/Termination_Letter.aspx');
select pg_temp.seed_menu(34, 'Topup Addition', 'Top-up Addition', 'Reports/TopupAddition/TopupAdditionReportForm.aspx');
select pg_temp.seed_menu(34, 'Travel Policy', 'Travel Policy', 'Reports/TravelPolicy/TravelPolicyParam.aspx');
select pg_temp.seed_menu(34, 'Travel Policy Invoice Report', 'Travel Policy Invoice', 'Reports/TravelPolicyInvoiceReport/TravelPolicyInvoiceReport.aspx');
select pg_temp.seed_menu(34, 'ULIP Contribution Report', 'ULIP Contribution Report', 'Reports/ULIPContributionReport/ULIPContributionReport.aspx');
select pg_temp.seed_menu(34, 'UND', 'Underwriting Letter', 'Reports/UND/UnderWriting.aspx');
select pg_temp.seed_menu(34, 'UW Decision Letter', 'Underwriting Decision Letter', 'Reports/UWDecisionLetter/UWDecisionLetter.aspx');
select pg_temp.seed_menu(34, 'UW Reports', 'Underwriting Reports', 'Reports/UWReports/UWReport.aspx');
select pg_temp.seed_menu(34, 'Und Activity', 'Underwriting Activity', 'Reports/UndActivity/UndActivity.aspx');
select pg_temp.seed_menu(34, 'Unit Account Statement', 'Unit Account Statement', 'Reports/UnitAccountStatement/UnitAccountStatement.aspx');
select pg_temp.seed_menu(34, 'Unit Allocation Letter', 'Unit Allocation Letter', 'Reports/UnitAllocationLetter/UnitAllocationLetter.aspx');
select pg_temp.seed_menu(34, 'Unit Reports', 'Unit Reports', 'Reports/UnitReports/UnitReportParam.aspx');
select pg_temp.seed_menu(34, 'User Audit Report', 'User Audit Report', 'Reports/UserAuditReport/UserAudit.aspx');
select pg_temp.seed_menu(34, 'VELMEBEX Illustartion', 'VELMEBEX Illustration', 'Reports/VELMEBEXIllustartion/VELMEBEXIllustartion.aspx');
select pg_temp.seed_menu(34, 'VELMEBEX Welcome Letter', 'VELMEBEX Welcome Letter', 'Reports/VELMEBEXWelcomeLetter/VELMEBEXWelcomeLetter.aspx');
select pg_temp.seed_menu(34, 'Web Search', 'Search History', 'Reports/WebSearch/SearchHistory.aspx');
select pg_temp.seed_menu(34, 'Welcome Letter', 'Welcome Letter', 'Reports/WelcomeLetter/Welcome_Letter.aspx');
select pg_temp.seed_menu(34, 'uw Sheet Report', 'Underwriting Sheet', 'Reports/uwSheetReport/uwSheetReportParam.aspx');

-- The report registrations that ReportHelper.ExecuteReport reads (ReportsService.GetRDLCPath): the layout and the class that
-- fills it, for each page of these folders that runs through it.
insert into REPORTS_RDLC_PATH_T (ORG_ID, REPORT_PATH, RDLC_PATH, CHILD_CLASS) values
    (1, 'Reports/UnitAccountStatement/UnitAccountStatement.aspx', '~/Reports/UnitAccountStatement/UnitAccountStatement.rdlc',
        'FenleRex.WelneLix.Reports.UnitAccountStatement.ReportForWebFormChildUnitAccountStatement'),
    (1, 'Reports/UnitAllocationLetter/UnitAllocationLetter.aspx', '~/Reports/UnitAllocationLetter/UnitAllocationLetter.rdlc',
        'FenleRex.WelneLix.Reports.UnitAllocationLetter.ReportForWebFormChildUnitAllocationLetter'),
    (1, 'Reports/VELMEBEXWelcomeLetter/VELMEBEXWelcomeLetter.aspx', '~/Reports/VELMEBEXWelcomeLetter/VELMEBEXWelcomeLetter.rdlc',
        'FenleRex.WelneLix.Reports.VELMEBEXWelcomeLetter.ReportForWebFormChildVELMEBEXWelcomeLetter'),
    (1, 'Reports/WelcomeLetter/Welcome_Letter.aspx', '~/Reports/WelcomeLetter/Welcome_Letter.rdlc',
        'FenleRex.WelneLix.Reports.WelcomeLetter.ReportForWebFormChildWelcome_Letter');
