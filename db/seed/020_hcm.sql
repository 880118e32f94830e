-- HCM and payroll: applications, menus and setup rows of HCM, HCM/Setups and OnBoarding.
--
-- HR application ids (decided here; the other HR helper's file 021_hr.sql only adds menus under them):
--   22  Human Capital Management  HRMS_APP_ID, ZEAL_HCM_APP_ID, ONBOARDING_APP_ID
--       (the code reads 'Gender' and 'Degree' setups at 22 and at HRMSAppId: HCM, payroll, attendance,
--        leave, loans, onboarding go under it)
--   16  Recruitment               REC_APP_ID  ('Candidate Status' is read at 16)
--   28  Learning Management       LMS_APP_ID
-- Also made here, once, for both HR files: the admin's employee record (EMP-0001, admin@example.com) with an
-- assignment on payroll calendar 1 'Monthly Payroll', and the application-22 setups Gender, Employee Status,
-- Period Type, Component Type, Element Classification.
select pg_temp.seed_app(22, 'Human Capital Management', 'HCM');
select pg_temp.seed_app(16, 'Recruitment', 'REC');
select pg_temp.seed_app(28, 'Learning Management', 'LMS');
update sm_application_config_t set config_value = '22' where config_name in ('HRMS_APP_ID', 'ZEAL_HCM_APP_ID', 'ONBOARDING_APP_ID');
update sm_application_config_t set config_value = '16' where config_name = 'REC_APP_ID';
update sm_application_config_t set config_value = '28' where config_name = 'LMS_APP_ID';

-- The admin's own employee record: the self-service jobs (salary slip, leave, ...) find the signed-in user's
-- employee by SM_USERS_T.EMAIL = EMPLOYEE.OFFICIALEMAIL. Made here once; 021_hr.sql uses this one.
insert into employee (employeeid, org_id, employeenumber, firstname, middlename, lastname, officialemail, active,
                      dateofjoining, birthdate, employeestatus, gender, created_by, creation_date)
select coalesce(max(employeeid), 0) + 1, 1, 'EMP-0001', 'System', null, 'Administrator', 'admin@example.com', 'Y',
       timestamp '2024-01-01 00:00:00', timestamp '1990-01-01 00:00:00', 6065, 'M', 'seed', localtimestamp(0)
  from employee;

-- Payroll calendar 1 (organisation 1), its twelve monthly periods of the current year, the first one open,
-- as DBServiceChildPayrollSetup.CreatePeriods makes them (PeriodType 1 = calendar month).
insert into payrollcalander (org_id, name, payrollcalanderid) values (1, 'Monthly Payroll', 1);
insert into paytimeperiodsdates (org_id, payperiodsdatesid, payrollcalanderid, periodname, periodnumber, periodtype,
                                 payrollrunstatus, elementsetid, startdate, enddate, status, publishsalary)
select 1, (select coalesce(max(payperiodsdatesid), 0) from paytimeperiodsdates) + m, 1,
       to_char(make_date(y, m, 1), 'DD Mon YYYY') || ' Calander Month ', m, 1, 0, null,
       make_date(y, m, 1), (make_date(y, m, 1) + interval '1 month' - interval '1 day')::date,
       case when m = 1 then 'Open' else 'Future' end, 0
  from generate_series(1, 12) m, (select extract(year from current_date)::int y) yr;

-- The admin's assignment on that payroll (GetPayRollParams joins it).
insert into assignments (org_id, assignmentid, employeeid, employeenumber, payrollcalanderid, datefrom, status)
select 1, (select coalesce(max(nullif(assignmentid, '')::numeric), 0) + 1 from assignments)::varchar,
       employeeid::varchar, employeenumber, 1, timestamp '2024-01-01 00:00:00', 'Active'
  from employee where officialemail = 'admin@example.com' and org_id = 1;

-- A position of organisation 1 for the employees' assignments (DBServiceChildEmployeeAssignment checks that the
-- assignment's position has a post left and began on or before the assignment); no screen here makes positions.
insert into position (org_id, positionid, positionname, positioncount, fromdate, status)
values (1, '1', 'Officer', 1000, timestamp '2020-01-01 00:00:00', 'Active');

-- HR setups of organisation 1 under application 22 that the HCM screens read: Gender, Employee Status
-- (6065 active, 6066 ex-employee: ProjectGlobalValues.EX_EMPLOYEE_STATUS, the HCM queries), Component Type
-- (the salary components: salary, increment sheet), Period Type (the salary slip's periods) and
-- Element Classification (PayElements.Classification: 1 earning, 2 deduction, 3 information, as the payroll reads it).
select pg_temp.seed_param(22, 'Gender', 'M=Male|F=Female', 'Y', false);
select pg_temp.seed_param(22, 'Employee Status', '6065=Active|6066=Ex-Employee', 'Y', false);
select pg_temp.seed_param(22, 'Period Type', '1=Calendar Month', 'Y', false);
select pg_temp.seed_param(22, 'Component Type', '1=Basic Salary|2=House Rent|3=Utilities', 'Y', false);
select pg_temp.seed_param(22, 'Element Classification', '1=Earning|2=Deduction|3=Information', 'Y', false);

-- Required fields of the employee screen (DBService.CheckMandatoryValues, container EmployeeSetup).
insert into sm_mandatory_fields_t (org_id, container_id, field_id, field_label, table_name, visible) values
    (1, 'EmployeeSetup', 'FIRSTNAME', 'First Name', 'Employee', 'Y'),
    (1, 'EmployeeSetup', 'LASTNAME', 'Last Name', 'Employee', 'Y');

-- Menu of application 22: one group per folder, one entry per page (HCM, HCM/Setups).
select pg_temp.seed_menu(22, 'HCM', 'Announcements and Mapping', 'HCM/AnnouncementAndMapping.aspx');
select pg_temp.seed_menu(22, 'HCM', 'Core HR Reports', 'HCM/CoreHR_Reports.aspx');
select pg_temp.seed_menu(22, 'HCM', 'Events', 'HCM/Events.aspx');
select pg_temp.seed_menu(22, 'HCM', 'HRMS Dashboard', 'HCM/HRMSDashboard.aspx');
select pg_temp.seed_menu(22, 'HCM', 'HR Reminders', 'HCM/HRRemainder.aspx');
select pg_temp.seed_menu(22, 'HCM', 'Leave Marking', 'HCM/LeaveMarking.aspx');
select pg_temp.seed_menu(22, 'HCM', 'Manage Appraisal', 'HCM/ManageAppraisal.aspx');
select pg_temp.seed_menu(22, 'HCM', 'Reportee Details', 'HCM/ReporteeDetails.aspx');
select pg_temp.seed_menu(22, 'HCM', 'Supervisor Details', 'HCM/SupervisorDetails.aspx');
select pg_temp.seed_menu(22, 'HCM', 'All Employees', 'HCM/ViewAllEmployees.aspx');
select pg_temp.seed_menu(22, 'HCM', 'Employee Birthdays', 'HCM/ViewAllEmployeesBirthday.aspx');
select pg_temp.seed_menu(22, 'HCM', 'All Policies', 'HCM/ViewAllPolicies.aspx');
select pg_temp.seed_menu(22, 'HCM', 'Employee Training History', 'HCM/ViewEmployeeTrainingHistory.aspx');
select pg_temp.seed_menu(22, 'HCM Setups', 'Asset Setup', 'HCM/Setups/AssetSetup.aspx');
select pg_temp.seed_menu(22, 'HCM Setups', 'Assign Bulk Elements', 'HCM/Setups/AssignBulkElements.aspx');
select pg_temp.seed_menu(22, 'HCM Setups', 'Benefit Setup', 'HCM/Setups/BenefitSetup.aspx');
select pg_temp.seed_menu(22, 'HCM Setups', 'Birthday Greeting Setup', 'HCM/Setups/BirthdayGreetingSetup.aspx');
select pg_temp.seed_menu(22, 'HCM Setups', 'Payroll Run and Close Period', 'HCM/Setups/ClosePeriod.aspx');
select pg_temp.seed_menu(22, 'HCM Setups', 'Element Eligibility Setup', 'HCM/Setups/ElementEligibilitySetup.aspx');
select pg_temp.seed_menu(22, 'HCM Setups', 'Element Entries', 'HCM/Setups/ElementEntriesSetup.aspx');
select pg_temp.seed_menu(22, 'HCM Setups', 'Element Set Setup', 'HCM/Setups/ElementSetSetup.aspx');
select pg_temp.seed_menu(22, 'HCM Setups', 'Element Setup', 'HCM/Setups/ElementSetup.aspx');
select pg_temp.seed_menu(22, 'HCM Setups', 'Employee Setup', 'HCM/Setups/EmployeeSetup.aspx');
select pg_temp.seed_menu(22, 'HCM Setups', 'End Employment', 'HCM/Setups/EndEmployment.aspx');
select pg_temp.seed_menu(22, 'HCM Setups', 'Final Settlement Process', 'HCM/Setups/FinalSettlementProcess.aspx');
select pg_temp.seed_menu(22, 'HCM Setups', 'Leave Policy', 'HCM/Setups/LeavePolicy.aspx');
select pg_temp.seed_menu(22, 'HCM Setups', 'Policy and Mapping', 'HCM/Setups/PolicyAndMapping.aspx');
select pg_temp.seed_menu(22, 'HCM Setups', 'Salary Increment', 'HCM/Setups/SalaryIncrement.aspx');
select pg_temp.seed_menu(22, 'HCM Setups', 'Upload Filer List', 'HCM/Setups/UploadFilerList.aspx');
select pg_temp.seed_menu(22, 'HCM Setups', 'All Announcements', 'HCM/Setups/ViewAllAnnouncements.aspx');

-- OnBoarding message types (MessageSetupService lists messages joined to their type; no screen makes types).
insert into message_type_setup_t (message_type_id, message_type_desc, display_sequence, use_in_setup, visible) values
    ('1', 'News', '1', 'Y', 'Y'),
    ('2', 'Events', '2', 'Y', 'Y'),
    ('3', 'Gallery', '3', 'Y', 'Y'),
    ('4', 'Videos', '4', 'Y', 'Y');

-- OnBoarding: form type 1 is the employee's own forms (SM_APPLICATION_SETUP_T.EMPLOYEE_FORM_TYPE_ID, read by
-- the employee form and form setup services).
insert into form_type_setup_t (form_type_id, form_type_desc, active, created_by, creation_date)
values (1, 'Employee Forms', '1', 'seed', localtimestamp(0));
update sm_application_setup_t set employee_form_type_id = 1 where employee_form_type_id is null;
-- Form entry types (FormSetup's FORM_ENTRY_TYPE_ID; a user's SM_USERS_T.USER_ROLE names the one whose forms
-- the user's OnBoarding menu lists): 1 filled by the employee, 2 by the admin.
insert into form_entry_type_t (form_entry_type_id, form_entry_type_desc, active) values
    ('1', 'Employee', '1'),
    ('2', 'Admin', '1');

