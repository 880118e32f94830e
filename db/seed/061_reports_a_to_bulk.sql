-- Reports, folders ADNTPSS to BulkPrintingPROR: one entry per parameter page, and one per report page that no
-- parameter page opens (application 34 and the Aging Report entry come from 060_reports.sql).
select pg_temp.seed_menu(34, 'ADNT PSS', 'ADNT PSS', 'Reports/ADNTPSS/ADNTPSS.aspx');
select pg_temp.seed_menu(34, 'AML Letter', 'AML Welcome Letter', 'Reports/AMLLetter/AMLLetterWelcome.aspx');
select pg_temp.seed_menu(34, 'AML Letter', 'AML Letter', 'Reports/AMLLetter/AMLLetter.aspx');
select pg_temp.seed_menu(34, 'AML Letter New', 'AML Letter', 'Reports/AMLLetterNew/AMLLetterNew.aspx');
select pg_temp.seed_menu(34, 'AML Param Letter', 'AML Letter', 'Reports/AMLParamLetter/AMLParamLetterParam.aspx');
select pg_temp.seed_menu(34, 'Advice Inquiry', 'Advice Inquiry', 'Reports/AdviceInquiry/AdviceInquery.aspx');
select pg_temp.seed_menu(34, 'Agency Reports', 'Agency Reports', 'Reports/AgencyReports/rpt_AgencyReportParameter.aspx');
select pg_temp.seed_menu(34, 'Agent Apt Letter', 'Agent Appointment Letter', 'Reports/AgentAptLetter/AgentAptLetterParam.aspx');
select pg_temp.seed_menu(34, 'Agent Transfer Letters', 'Agent Transfer Letter', 'Reports/AgentTransferLetters/AgentTransferLetters.aspx');
select pg_temp.seed_menu(34, 'Agent Wise Business Report', 'Agent Wise Business', 'Reports/AgentWiseBusinessReport/AgentWiseBusiness.aspx');
select pg_temp.seed_menu(34, 'Annexture Report', 'Annexture 01', 'Reports/AnnextureReport/Annexture01.aspx');
select pg_temp.seed_menu(34, 'Annexture Report', 'Annexture 02', 'Reports/AnnextureReport/Annexture02.aspx');
select pg_temp.seed_menu(34, 'Annexture Report', 'Annexture 04', 'Reports/AnnextureReport/Annexture04.aspx');
select pg_temp.seed_menu(34, 'Apology Letter', 'Apology Letter', 'Reports/ApologyLetter/ApologyLetter.aspx');
select pg_temp.seed_menu(34, 'Application Form VELMEBEX', 'Application Form', 'Reports/ApplicationFormVELMEBEX/ApplicationFormVELMEBEX.aspx');
select pg_temp.seed_menu(34, 'Attendance Report', 'Attendance Report', 'Reports/AttendanceReport/AttendanceReport.rdlc.aspx');
select pg_temp.seed_menu(34, 'Bank Revenue', 'Bank Revenue', 'Reports/BankRevenue/BankRevenue.rdlc.aspx');
select pg_temp.seed_menu(34, 'Banks Revenue', 'Bank Revenue', 'Reports/BanksRevenue/BankRevenue.rdlc.aspx');
select pg_temp.seed_menu(34, 'Bill Detail Statement', 'Bill Detail Statement', 'Reports/BillDetailStatement/BillDetailParam.aspx');
select pg_temp.seed_menu(34, 'Bill Summary', 'Bill Summary', 'Reports/BillSummary/BillSummary.aspx');
select pg_temp.seed_menu(34, 'Billing Statement', 'Billing Statement', 'Reports/BillingStatement/BillingStatementParam.aspx');
select pg_temp.seed_menu(34, 'Branch Wise Bussiness', 'Branch Wise Business', 'Reports/BranchWiseBussiness/Branch_Wise_Bussiness.rdlc.aspx');
select pg_temp.seed_menu(34, 'Branch Wise Commission Circulation', 'Branch Wise Commission Circulation', 'Reports/BranchWiseCommissionCirculation/Branch_Wise_Commission_Circulation.aspx');
select pg_temp.seed_menu(34, 'Bulk Printing GBAPSS', 'Bulk Printing GBA PSS', 'Reports/BulkPrintingGBAPSS/BulkGBAPSS.aspx');
select pg_temp.seed_menu(34, 'Bulk Printing GL', 'Bulk Printing GL', 'Reports/BulkPrintingGL/BulkPrintGL.aspx');
select pg_temp.seed_menu(34, 'Bulk Printing PROR', 'Bulk Printing PR / OR', 'Reports/BulkPrintingPROR/BulkPROR_Parameter.aspx');

-- AgentAptLetter reads its letterhead from organisation 5 (TK_ORGANIZATION_SETUP_T where org_id = 5).
insert into tk_organization_setup_t (org_id, org_desc, active)
select 5, 'Head Organisation', 'Y' where not exists (select 1 from tk_organization_setup_t where org_id = 5);

-- AdviceInquiry joins the general ledger's (application 8) ADVICE STATUS and SUBLEDGER TYPE setups; skipped when
-- another file made them already.
insert into gen_param_setuphd_t (org_id, application_id, setup_id, setup_name, active)
select 1, 8, coalesce(max(setup_id), 0) + 1, 'ADVICE STATUS', 'Y' from gen_param_setuphd_t where org_id = 1 and application_id = 8
having not exists (select 1 from gen_param_setuphd_t where org_id = 1 and application_id = 8 and setup_name = 'ADVICE STATUS');
insert into gen_param_setup_dtl_t (org_id, application_id, setup_id, code, abbreviation, description, active, display_order, default_tag)
select h.org_id, h.application_id, h.setup_id, v.code, v.abbr, v.descr, 'Y', v.code, case when v.code = 1 then 'Y' else 'N' end
  from gen_param_setuphd_t h, (values (1, 'P', 'Pending'), (2, 'V', 'Verified'), (3, 'A', 'Approved'), (4, 'C', 'Cancelled')) v (code, abbr, descr)
 where h.org_id = 1 and h.application_id = 8 and h.setup_name = 'ADVICE STATUS'
   and not exists (select 1 from gen_param_setup_dtl_t d where d.org_id = 1 and d.application_id = 8 and d.setup_id = h.setup_id);
insert into gen_param_setuphd_t (org_id, application_id, setup_id, setup_name, active)
select 1, 8, coalesce(max(setup_id), 0) + 1, 'SUBLEDGER TYPE', 'Y' from gen_param_setuphd_t where org_id = 1 and application_id = 8
having not exists (select 1 from gen_param_setuphd_t where org_id = 1 and application_id = 8 and setup_name = 'SUBLEDGER TYPE');
insert into gen_param_setup_dtl_t (org_id, application_id, setup_id, code, abbreviation, description, active, display_order, default_tag)
select h.org_id, h.application_id, h.setup_id, v.code, v.abbr, v.descr, 'Y', v.code, case when v.code = 1 then 'Y' else 'N' end
  from gen_param_setuphd_t h, (values (1, 'AGT', 'Agent'), (2, 'EMP', 'Employee'), (3, 'LOC', 'Location'), (4, 'SER', 'Service Provider')) v (code, abbr, descr)
 where h.org_id = 1 and h.application_id = 8 and h.setup_name = 'SUBLEDGER TYPE'
   and not exists (select 1 from gen_param_setup_dtl_t d where d.org_id = 1 and d.application_id = 8 and d.setup_id = h.setup_id);

-- Report registrations that ReportHelper.ExecuteReport reads (ReportsService.GetRDLCPath) for the Annexture pages.
insert into reports_rdlc_path_t (org_id, report_path, rdlc_path, child_class) values
    (1, 'Reports/AnnextureReport/Annexture01.aspx', '~/Reports/AnnextureReport/Annexture01.rdlc', 'FenleRex.WelneLix.Reports.AnnextureReport.ReportForWebFormChildAnnexture01'),
    (1, 'Reports/AnnextureReport/Annexture04.aspx', '~/Reports/AnnextureReport/Annexture04.rdlc', 'FenleRex.WelneLix.Reports.AnnextureReport.ReportForWebFormChildAnnexture04');
