-- Generic-save child classes GHInsuredPerson .. PersonalInfo: setup rows
-- that no screen or route of the program writes.

-- The payroll's 'Fiscal Year' parameter (application 22): DBServiceChildPayrollSetup.GetPeriodType reads the month
-- that starts the calendar from its details (saved through the generic route with DBServiceChildGeneralParameterSetup).
insert into gen_param_setuphd_t (org_id, application_id, setup_id, setup_name, active)
select 1, 22, coalesce((select max(setup_id) from gen_param_setuphd_t where org_id = 1 and application_id = 22), 0) + 1, 'Fiscal Year', 'Y'
where not exists (select 1 from gen_param_setuphd_t where org_id = 1 and application_id = 22 and setup_name = 'Fiscal Year');
