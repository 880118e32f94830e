-- Reports, folders ProvisionalReportILAS to TaggingReport: one entry per parameter page, and one per report page that
-- no parameter page opens (application 34 and the Aging Report entry come from 060_reports.sql).
select pg_temp.seed_menu(34, 'Provisional Report ILAS', 'Provisional Receipt', 'Reports/ProvisionalReportILAS/ProvisionalReport.aspx');
select pg_temp.seed_menu(34, 'Recruitement', 'Candidate Report', 'Reports/Recruitement/CandidateReport.aspx');
select pg_temp.seed_menu(34, 'Ref Letter', 'Referral Letter', 'Reports/RefLetter/Referral.aspx');
select pg_temp.seed_menu(34, 'Referral Letter', 'Referral Letter', 'Reports/ReferralLetter/ReferralLetterParam.aspx');
select pg_temp.seed_menu(34, 'Referral Letter for Medical Examination and Labs', 'Doctor Support Letter', 'Reports/ReferralLetterforMedicalExaminationAndLabs/DoctorSupport.aspx');
select pg_temp.seed_menu(34, 'Reinstatement Letter', 'Reinstatement Letter', 'Reports/ReinstatementLetter/Reinstatement_Letter.aspx');
select pg_temp.seed_menu(34, 'Reinstatement Req', 'Reinstatement Requirements', 'Reports/ReinstatementReq/ReinstatementReq.aspx');
select pg_temp.seed_menu(34, 'Renewal Deduction Topup', 'Renewal Deduction Topup', 'Reports/RenewalDeductionTopup/RenewalDeductionTopup.aspx');
select pg_temp.seed_menu(34, 'Renewal Deduction Topup', 'Renewal Deduction Topup Failure', 'Reports/RenewalDeductionTopup/RenewalDeductionTopupFail.aspx');
select pg_temp.seed_menu(34, 'Renewal Endorsement Letter', 'Renewal Endorsement Letter', 'Reports/RenewalEndorsementLetter/RenewalEndorsementLetterParam.aspx');
select pg_temp.seed_menu(34, 'Renewal Letter', 'Renewal Letter', 'Reports/RenewalLetter/RenewalLetterParam.aspx');
select pg_temp.seed_menu(34, 'Renewal Notice', 'Renewal Notice', 'Reports/RenewalNotice/RenewalNotice.aspx');
select pg_temp.seed_menu(34, 'Renewal Reminder Letter', 'Renewal Reminder Letter', 'Reports/RenewalReminderLetter/RenewalReminder.aspx');
select pg_temp.seed_menu(34, 'Requirement Letter', 'Requirement Letter', 'Reports/RequirementLetter/ClaimIntimationReportGenerator.aspx');
select pg_temp.seed_menu(34, 'Requirement Letter Claim Intimation', 'Requirement Letter (Claim Intimation)', 'Reports/RequirementLetter_ClaimIntimation/RequirementLetter_CIntimation_RG.aspx');
select pg_temp.seed_menu(34, 'Retakaful RI Report', 'Retakaful RI Report', 'Reports/Retakaful_RI_Report/RI_ReportParam.aspx');
select pg_temp.seed_menu(34, 'Salary', 'Salary Slip', 'Reports/Salary/Salary.aspx');
select pg_temp.seed_menu(34, 'Salary Certificate', 'Salary Certificate', 'Reports/SalaryCertificate/SalaryCertificate.aspx');
select pg_temp.seed_menu(34, 'Settlement Letter', 'Settlement Letter', 'Reports/Settlement_Letter/Settlement_Letterparam.aspx');
select pg_temp.seed_menu(34, 'Shariah Audit Report History', 'Shariah Audit Report History', 'Reports/ShariahAuditReporthistory/Shariah.aspx');
select pg_temp.seed_menu(34, 'Sub Ledger Report', 'Sub Ledger Report', 'Reports/SubLedgerReport/SubLedgerReport.aspx');
select pg_temp.seed_menu(34, 'Sub Ledger Report', 'Sub Ledger Report with Dimensions', 'Reports/SubLedgerReport/SLReportWithDimension.aspx');
select pg_temp.seed_menu(34, 'Submitted Business', 'Submitted Business', 'Reports/SubmittedBusiness/SubmittedBusinessRe.aspx');
select pg_temp.seed_menu(34, 'Surrender Certificate', 'Surrender Certificate', 'Reports/SurrenderCertificate/SurrenderCertificate.aspx');
select pg_temp.seed_menu(34, 'Surrender Certificate IL', 'Surrender Certificate', 'Reports/SurrenderCertificateIL/SurrenderCertificateIL.aspx');
select pg_temp.seed_menu(34, 'Tagging Report', 'Tagging Report', 'Reports/TaggingReport/TaggingReportParam.aspx');

-- The report registrations that ReportHelper.ExecuteReport reads (ReportsService.GetRDLCPath) for the pages above that use it.
insert into reports_rdlc_path_t (org_id, report_path, rdlc_path, child_class) values
    (1, 'Reports/RenewalDeductionTopup/RenewalDeductionTopup.aspx', '~/Reports/RenewalDeductionTopup/RenewalDeductionTopup.rdlc',
     'FenleRex.WelneLix.Reports.RenewalDeductionTopup.ReportForWebFormChildRenewalDeductionTopup'),
    (1, 'Reports/RenewalDeductionTopup/RenewalDeductionTopupFail.aspx', '~/Reports/RenewalDeductionTopup/RenewalDeductionTopupFail.rdlc',
     'FenleRex.WelneLix.Reports.RenewalDeductionTopup.ReportForWebFormChildRenewalDeductionTopupFail'),
    (1, 'Reports/RenewalNotice/RenewalNotice.aspx', '~/Reports/RenewalNotice/RenewalNotice.rdlc',
     'FenleRex.WelneLix.Reports.RenewalNotice.ReportForWebFormChildRenewalNotice'),
    (1, 'Reports/RenewalReminderLetter/RenewalReminder.aspx', '~/Reports/RenewalReminderLetter/RenewalReminder.rdlc',
     'FenleRex.WelneLix.Reports.RenewalReminderLetter.ReportForWebFormChildRenewalReminder');
