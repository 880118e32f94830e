-- HR: attendance, leave, loans, recruitment, candidates, appraisal templates, LMS.
-- Menus under the HR applications that 020_hcm.sql makes (22 HCM, 16 Recruitment, 28 LMS), the general
-- parameter setups these screens and their services read, and the mandatory fields of their generic saves.

select pg_temp.seed_menu(22, 'Attendance', 'Attendance Rules', 'AttendanceSetup/AttendanceRules.aspx');
select pg_temp.seed_menu(22, 'Attendance', 'Shift Setup', 'AttendanceSetup/ShiftSetup.aspx');
select pg_temp.seed_menu(22, 'Attendance', 'Holiday Setup', 'AttendanceSetup/HolidaySetup.aspx');
select pg_temp.seed_menu(22, 'Attendance', 'Exception Setup', 'AttendanceSetup/ExceptionSetup.aspx');
select pg_temp.seed_menu(22, 'Attendance', 'HR View', 'AttendanceSetup/HrView1.aspx');
select pg_temp.seed_menu(22, 'Leave Management', 'Leave Type', 'LeaveManagement/LeaveType.aspx');
select pg_temp.seed_menu(22, 'Leave Management', 'Leave Hierarchy', 'LeaveManagement/LeaveHierarchy.aspx');
select pg_temp.seed_menu(22, 'Leave Management', 'Authority Delegation', 'LeaveManagement/AuthorityDelegation.aspx');
select pg_temp.seed_menu(22, 'Leave Management', 'Leave Request', 'LeaveManagement/LeaveRequest.aspx');
select pg_temp.seed_menu(22, 'Leave Management', 'Notifications', 'LeaveManagement/Notifications.aspx');
select pg_temp.seed_menu(22, 'Leave Management', 'Notification Details', 'LeaveManagement/NotificationDetails.aspx');
select pg_temp.seed_menu(22, 'Leave Management', 'Leave Count', 'LeaveManagement/LeaveCount.aspx');
select pg_temp.seed_menu(22, 'Leave Management', 'Manager View', 'LeaveManagement/ManagerView.aspx');
select pg_temp.seed_menu(22, 'Leave Management', 'Admin View', 'LeaveManagement/AdminView.aspx');
select pg_temp.seed_menu(22, 'Leave Management', 'Upload Bulk Accumulated Leave', 'LeaveManagement/UploadBulkAL.aspx');
select pg_temp.seed_menu(22, 'Loan Management', 'Loan Request', 'LoanManagement/LoanRequest.aspx');
select pg_temp.seed_menu(22, 'Loan Management', 'Loan Notifications', 'LoanManagement/LoanNotification.aspx');
select pg_temp.seed_menu(22, 'Performance', 'Competency Template', 'CompetencyTemplate/CompetencyTemplate.aspx');
select pg_temp.seed_menu(16, 'Job Opening', 'Job Opening', 'JobOpening/JobOpening.aspx');
select pg_temp.seed_menu(16, 'Job Opening', 'Apply for a Job', 'JobOpening/ApplyJobForm.aspx');
select pg_temp.seed_menu(16, 'Job Opening', 'Public Job Page', 'JobOpening/ViewJob.aspx');
select pg_temp.seed_menu(16, 'Candidate', 'Candidate Setup', 'Candidate/CandidateSetup.aspx');
select pg_temp.seed_menu(16, 'Candidate', 'Application Screening', 'Candidate/ApplicationScreeningSetup.aspx');
select pg_temp.seed_menu(28, 'LMS', 'Course Setup', 'LMS/CourseSetup.aspx');
select pg_temp.seed_menu(28, 'LMS', 'Module Setup', 'LMS/ModuleSetup.aspx');
select pg_temp.seed_menu(28, 'LMS', 'Course Module Setup', 'LMS/CourseModuleSetup.aspx');
select pg_temp.seed_menu(28, 'LMS', 'Course Notes', 'LMS/CourseNoteSetup.aspx');
select pg_temp.seed_menu(28, 'LMS', 'Course Team', 'LMS/CourseTeamSetup.aspx');
select pg_temp.seed_menu(28, 'LMS', 'Question Bank', 'LMS/QustionBankSetup.aspx');
select pg_temp.seed_menu(28, 'LMS', 'Bulk Course Assignment', 'LMS/BulkCourseAssign.aspx');
select pg_temp.seed_menu(28, 'LMS', 'Course Dashboard', 'LMS/CourseDashboardSetup.aspx');
select pg_temp.seed_menu(28, 'LMS', 'LMS Dashboard', 'LMS/Dashboard.aspx');
select pg_temp.seed_menu(28, 'LMS', 'My Courses', 'LMS/MyCourses.aspx');
select pg_temp.seed_menu(28, 'LMS', 'Learner Course Dashboard', 'LMS/LearnerCourseDashboard.aspx');
select pg_temp.seed_menu(28, 'LMS', 'LMS Report', 'LMS/LMSReport.aspx');


select pg_temp.seed_param(22, 'Leave Types', 'AL=Annual|CL=Casual|SL=Sick|ML=Maternity');
select pg_temp.seed_param(22, 'APPLICABILITY TYPE', 'ANMDOJ=Anniversary month of joining|ATYDOJ=Anniversary year of joining|CY=Calendar year');
select pg_temp.seed_param(22, 'FREQUENCY TYPE', 'Y=Yearly|M=Monthly|O=Once');
select pg_temp.seed_param(22, 'ABSENCE TYPE', 'AL=Annual|CL=Casual|SL=Sick');
select pg_temp.seed_param(22, 'Hierarchy Type', 'SL=Supervisor level|SH=Up to supervisor HOD|E=Employee|P=Position');
select pg_temp.seed_param(22, 'APPROVAL STATUS', 'PA=Pending approval|APRV=Approved|REJ=Rejected|FRW=Forwarded');
select pg_temp.seed_param(22, 'NOTIFICATION STATUS', 'OP=Open|CL=Closed');
select pg_temp.seed_param(22, 'Week', '1=Sunday|2=Monday|3=Tuesday|4=Wednesday|5=Thursday|6=Friday|7=Saturday');
select pg_temp.seed_param(22, 'LOAN TYPE', 'PL=Personal loan|HL=House loan|VL=Vehicle loan');
select pg_temp.seed_param(22, 'LOAN REASON TYPE', 'MED=Medical|EDU=Education|OTH=Other');
select pg_temp.seed_param(16, 'Candidate Status', '1=New|2=Shortlisted|3=Interviewed|4=Hired|5=Rejected');
select pg_temp.seed_param(16, 'Job Opening Status', 'O=Open|H=On hold|C=Closed');
select pg_temp.seed_param(28, 'Course Access Type', 'PU=Public|PR=Private');
select pg_temp.seed_param(28, 'Duration Type', 'M=Minutes|H=Hours|D=Days');
select pg_temp.seed_param(28, 'Question Type', 'MCQ=Multiple choice|TF=True or false');

-- The required fields of the generic saves (DBService.CheckMandatoryValues reads them by container).
insert into sm_mandatory_fields_t (org_id, container_id, field_id, field_label, table_name, visible)
select 1, v.c, v.f, v.l, v.t, 'Y'
  from (values ('LeaveTypeSetup', 'NAME', 'Leave Type Name', 'LM_LEAVETYPE_T'),
               ('LeaveRequest', 'ABS_TYPE', 'Leave Type', 'LEAVE_REQUEST_T'),
               ('LeaveRequest', 'START_DATE', 'Start Date', 'LEAVE_REQUEST_T'),
               ('LoanRequest', 'LOAN_TYPE', 'Loan Type', 'LOAN_REQUEST_T'),
               ('CandidateSetup', 'FIRSTNAME', 'First Name', 'CANDIDATE'),
               ('JobOpening', 'POSTING_TITLE', 'Posting Title', 'REC_JOB_OPENING_T'),
               ('CompetencyTemplate', 'COMPETENCY_NAME', 'Competency Name', 'HR_COMPETENCY_TEMPLATE_T'),
               ('CourseSetup', 'COURSE_NAME', 'Course Name', 'LMS_COURSE_T'),
               ('ModuleSetup', 'MODULE_NAME', 'Module Name', 'LMS_COURSE_MODULE_MAIN_T'),
               ('CourseModuleSetup', 'MODULE_NAME', 'Item Name', 'LMS_COURSE_MODULE_T'),
               ('QuestionBank', 'QUEST_DESCRIPTION', 'Question', 'LMS_QUESTION_BANK_T')) v(c, f, l, t)
 where not exists (select 1 from sm_mandatory_fields_t m where m.container_id = v.c and m.field_id = v.f);

-- A feedback form that a course is mapped to before it is published (PublishCourse checks the mapping).
insert into lms_feedback_header_t (org_id, feedback_id, feedback_name)
select 1, 1, 'Course feedback' where not exists (select 1 from lms_feedback_header_t where org_id = 1 and feedback_id = 1);

-- Leave type 1 is the annual leave the leave services name by its id (ABS_TYPE '1': one a year, after a year
-- of service, carried forward); the types made on the Leave Type screen follow it.
insert into lm_leavetype_t (org_id, leavetype_id, name, type, applicability, frequency, min_leaves, max_leaves, created_by, creation_date)
select 1, 1, 'Annual Leave', 'AL', 'ANMDOJ', 'Y', 1, 30, 'seed', localtimestamp(0)
 where not exists (select 1 from lm_leavetype_t where org_id = 1 and leavetype_id = 1);
-- The open leave policy and its count of the annual leave: the leave balance (LeaveCountService.GetLeaveBalanceForCard)
-- lists the types mapped in the policy without DATE_TO, and approving annual leave reads its count (no screen maps a type).
insert into leave_policy (org_id, application_id, leave_policy_id, policy_name, description, date_from, created_by, creation_date)
select 1, '22', '1', 'Standard', 'Leave policy', timestamp '2020-01-01 00:00:00', 'seed', localtimestamp(0)
 where not exists (select 1 from leave_policy where org_id = 1);
insert into leave_policy_mapping_t (org_id, leave_policy_id, leave_type, leave_count, created_by, creation_date)
select 1, '1', '1', 20, 'seed', localtimestamp(0)
 where not exists (select 1 from leave_policy_mapping_t where org_id = 1 and leave_type = '1');

-- The admin's supervisor, who approves the admin's leave and loan requests (the leave hierarchy walks
-- ASSIGNMENTS.SUPERVISORNO up from the requester).
insert into employee (employeeid, org_id, employeenumber, firstname, lastname, officialemail, active, dateofjoining,
                      birthdate, employeestatus, gender, created_by, creation_date)
select coalesce(max(employeeid), 0) + 1, 1, 'EMP-0002', 'Leave', 'Approver', 'approver@example.com', 'Y',
       timestamp '2020-01-01 00:00:00', timestamp '1980-01-01 00:00:00', 1, 'M', 'seed', localtimestamp(0)
  from employee
 where not exists (select 1 from employee where org_id = 1 and employeenumber = 'EMP-0002');
insert into assignments (org_id, assignmentid, employeeid, employeenumber, datefrom, status)
select 1, (select coalesce(max(nullif(assignmentid, '')::numeric), 0) + 1 from assignments)::varchar,
       employeeid::varchar, employeenumber, timestamp '2020-01-01 00:00:00', 'Active'
  from employee e where org_id = 1 and employeenumber = 'EMP-0002'
   and not exists (select 1 from assignments a where a.org_id = 1 and a.employeeid = e.employeeid::varchar);
update assignments set supervisorno = (select employeeid::varchar from employee where org_id = 1 and employeenumber = 'EMP-0002')
 where org_id = 1 and supervisorno is null
   and employeeid = (select employeeid::varchar from employee where org_id = 1 and officialemail = 'admin@example.com');

-- The e-mail templates the leave and loan requests send by id (LeaveRequestCommonService.SendEmail):
-- 96 submitted, 95 approved, 97 rejected; placeholders as GetPlaceHolders fills them.
insert into email_templates_t (org_id, application_id, template_id, template_name, template_subject, template_body)
select 1, '22', v.id, v.name, v.subject, v.body
  from (values (95, 'Leave Request Approved', 'Leave request <request_id> approved',
                'Dear <subordinate>, your leave request <request_id> from <from_date> to <to_date> has been approved by <supervisor_name>.'),
               (96, 'Leave Request Submitted', 'Leave request <request_id> submitted',
                'Dear <supervisor_name>, a leave request <request_id> from <from_date> to <to_date> awaits your approval.'),
               (97, 'Leave Request Rejected', 'Leave request <request_id> rejected',
                'Dear <subordinate>, your leave request <request_id> from <from_date> to <to_date> has been rejected by <supervisor_name>.')) v(id, name, subject, body)
 where not exists (select 1 from email_templates_t t where t.template_id = v.id);

-- Appraisal templates: the rate formulas (read at application 16) and a rating scale of organisation 1.
select pg_temp.seed_param(16, 'RATE FORMULA', 'AVG=Average|WAVG=Weighted average');
insert into hr_rating_scale_t (org_id, rating_id, rating_name, rating_status)
select 1, 1, 'Five point scale', '1' where not exists (select 1 from hr_rating_scale_t where org_id = 1 and rating_id = 1);

-- The approval hierarchy of loan requests (LeaveRequestService reads LEAVE_TYPE 'Loan', mode 'Loan_Hierarchy'):
-- the requester's direct supervisor.
insert into lm_hierarchy_t (org_id, hierarchy_id, leave_type, hierarchy_mode, hierarchy_sequence, hierarchy_type, h_level, created_by, creation_date)
select 1, (select coalesce(max(nullif(hierarchy_id, '')::numeric), 0) + 1 from lm_hierarchy_t)::varchar, 'Loan', 'Loan_Hierarchy', 1, 'SL', 1, 'seed', localtimestamp(0)
 where not exists (select 1 from lm_hierarchy_t where org_id = 1 and leave_type = 'Loan' and hierarchy_mode = 'Loan_Hierarchy');

-- Plan statuses of performance plans (PlanSetupServices.GetPlanStatus; PlanMapping lists the open ones, 'O').
select pg_temp.seed_param(22, 'PLAN STATUS', 'O=Open|C=Closed');

-- Statuses and reasons of leave requests (NotificationService.GetNotificationDetails joins them).
select pg_temp.seed_param(22, 'ABSENCE STATUS', 'O=Open|C=Closed');
select pg_temp.seed_param(22, 'ABSENCE REASON', 'PER=Personal|MED=Medical|OTH=Other');

-- Relations of a job referral (ReferralService.GetCustomValues describes REC_REFERAL_T.RELATIONSHIP by them) and the
-- decisions on an interview (AssessmentService: 'RECRUITEMENT DECISION', read at the recruitment application).
select pg_temp.seed_param(16, 'Referral Relationship', 'FR=Friend|RE=Relative|FC=Former colleague');
select pg_temp.seed_param(16, 'RECRUITEMENT DECISION', 'O=Offered|H=Hired|R=Rejected');

-- Where the referral and assessment attachments go (ReferralSetup/AssessmentSetup UploadAttachment read these reserve words).
insert into sm_application_config_t (config_name, config_value)
select v.n, v.p from (values ('REC_REFR_UPLOAD_PATH', '/tmp/welnelix/uploads/recruitment'), ('REC_REFERRAL_PATH', 'Referral'),
    ('REC_UPLOAD_PATH', '/tmp/welnelix/uploads/recruitment'), ('REC_ASSESSMENT_PATH', 'Assessment')) v(n, p)
 where not exists (select 1 from sm_application_config_t c where c.config_name = v.n);
