-- Reports, folders GLAMLRiskAssessmentForm to KnockOffReportNew and the three viewers directly under Reports/: one entry
-- per parameter page, and one per report page that no parameter page opens (application 34 and the Aging Report entry
-- come from 060_reports.sql). Reports/GLReportViewer.aspx is opened by Reports/SubLedgerReport/SLReportWithDimension.aspx;
-- Reports/GLReportWithDimensionsViewer.aspx runs the SQL text a GL screen posts to it, so it gets no entry.
select pg_temp.seed_menu(34, 'GL AML Risk Assessment Form', 'GL AML Risk Assessment Form', 'Reports/GLAMLRiskAssessmentForm/GLAMLRiskAssessmentForm.aspx');
select pg_temp.seed_menu(34, 'GLB', 'Group Life Bill', 'Reports/GLB/GroupLifeBill.aspx');
select pg_temp.seed_menu(34, 'GLB', 'Group Life Bill Support', 'Reports/GLB/GroupLifeBillSupport.aspx');
select pg_temp.seed_menu(34, 'GL Data Extract with ReTakaful', 'GL Data Extract with ReTakaful', 'Reports/GLDataExtractwithReTakaful/GLDataExtractwithReTakafulParam.aspx');
select pg_temp.seed_menu(34, 'GL PSS', 'Plan Summary', 'Reports/GLPSS/PSS.aspx');
select pg_temp.seed_menu(34, 'GL Report', 'GL Report with Dimensions', 'Reports/GLReport/GLReportDimension1.aspx');
select pg_temp.seed_menu(34, 'Group Commission Agent Wise', 'Group Commission Agent Wise', 'Reports/GroupCommissionAgentWise/GroupCommissionAgentWiseParam.aspx');
select pg_temp.seed_menu(34, 'Group Commission Summary', 'Group Commission Summary', 'Reports/GroupCommissionSummary/GroupCommissionSummaryParam.aspx');
select pg_temp.seed_menu(34, 'Group Life Disability Claims Exp For Client', 'Group Life Disability Claims Experience', 'Reports/GroupLifeDisabilityClaimsExpForClient/GroupLifeDisabilityClaimsExpForClientParamsPage.aspx');
select pg_temp.seed_menu(34, 'HRMS Letter', 'HRMS Letter', 'Reports/HRMSLetter/HRMSLetterParameter.aspx');
select pg_temp.seed_menu(34, 'Hierarchy Report', 'Hierarchy Report', 'Reports/HierarchyReport/HierarchyReport.aspx');
select pg_temp.seed_menu(34, 'IL Bulk Report', 'Bulk OR Report', 'Reports/ILBulkReport/BulkORReport.aspx');
select pg_temp.seed_menu(34, 'IL Statement of Unit Allocation', 'Statement of Unit Allocation', 'Reports/ILStatementofUnitAllocation/ILStatementofUnitAllocation.aspx');
select pg_temp.seed_menu(34, 'IL Periodic Screening', 'Periodic Screening', 'Reports/IL_PeriodicScreening/IL_PeriodicScreeningParam.aspx');
select pg_temp.seed_menu(34, 'Illness Claim Intimation', 'Illness Claim Intimation', 'Reports/IllnessClaimIntimation/IllnessClaimIntimationParams.aspx');
select pg_temp.seed_menu(34, 'Illness Requriment Letter', 'Illness Requirement Letter', 'Reports/IllnessRequrimentLetter/IllnessRequrimentLetterParams.aspx');
select pg_temp.seed_menu(34, 'Illustration', 'Illustration', 'Reports/Illustration/Illustration.aspx');
select pg_temp.seed_menu(34, 'Illustration', 'Illustration (Revised)', 'Reports/Illustration/illustrationRevised.aspx');
select pg_temp.seed_menu(34, 'Illustration1', 'Illustration', 'Reports/Illustration1/Illustration1.aspx');
select pg_temp.seed_menu(34, 'Investigation Settlement Letter', 'Investigation Settlement Letter', 'Reports/InvestigationSettlementLetter/InvestigationSettlementLetterParams.aspx');
select pg_temp.seed_menu(34, 'Knock Off Report New', 'Knock Off Reports', 'Reports/KnockOffReportNew/KnockOffParams.aspx');
select pg_temp.seed_menu(34, 'Reports', 'Knock Off Viewer', 'Reports/KnockoffViewer.aspx');

-- The voucher statuses that the GL reports join under the General Ledger application (8): ReportsService
-- GetGeneralLedgerReportData (inner join) and the voucher of Reports/GLReportViewer.aspx; skipped when made already.
insert into gen_param_setuphd_t (org_id, application_id, setup_id, setup_name, active)
select 1, 8, coalesce(max(setup_id), 0) + 1, 'VOUCHER STATUS', 'Y' from gen_param_setuphd_t where org_id = 1 and application_id = 8
having not exists (select 1 from gen_param_setuphd_t where org_id = 1 and application_id = 8 and setup_name = 'VOUCHER STATUS');
insert into gen_param_setup_dtl_t (org_id, application_id, setup_id, code, abbreviation, description, active, display_order, default_tag)
select 1, 8, h.setup_id, v.code, v.abbr, v.descr, 'Y', v.code, 'N'
  from gen_param_setuphd_t h, (values (1, 'U', 'Unverified'), (2, 'V', 'Verified'), (3, 'A', 'Approved'), (4, 'C', 'Cancelled')) v (code, abbr, descr)
 where h.org_id = 1 and h.application_id = 8 and h.setup_name = 'VOUCHER STATUS'
   and not exists (select 1 from gen_param_setup_dtl_t d where d.org_id = 1 and d.application_id = 8 and d.setup_id = h.setup_id);

-- The report registrations that ReportHelper.ExecuteReport reads (ReportsService.GetRDLCPath): the layout and the class that
-- fills it, for each page of these folders that runs through it.
insert into REPORTS_RDLC_PATH_T (ORG_ID, REPORT_PATH, RDLC_PATH, CHILD_CLASS) values
    (1, 'Reports/ILStatementofUnitAllocation/ILStatementofUnitAllocation.aspx', '~/Reports/ILStatementofUnitAllocation/ILStatementofUnitAllocation.rdlc',
        'FenleRex.WelneLix.Reports.ILStatementofUnitAllocation.ReportForWebFormChildILStatementofUnitAllocation'),
    (1, 'Reports/Illustration/Illustration.aspx', '~/Reports/Illustration/Illustration.rdlc',
        'FenleRex.WelneLix.Reports.Illustration.ReportForWebFormChildIllustration'),
    (1, 'Reports/Illustration/illustrationRevised.aspx', '~/Reports/Illustration/illustrationRevised.rdlc',
        'FenleRex.WelneLix.Reports.Illustration.ReportForWebFormChildillustrationRevised');
