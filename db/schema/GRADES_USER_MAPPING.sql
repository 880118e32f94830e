-- GRADES_USER_MAPPING: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsHRMSService.cs, CoreHRReportsService.cs, EmployeeSetupService.cs
create table grades_user_mapping (
    org_id       numeric,
    employee_id  numeric,
    gradeid      varchar
);
