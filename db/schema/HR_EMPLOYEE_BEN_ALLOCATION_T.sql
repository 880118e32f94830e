-- HR_EMPLOYEE_BEN_ALLOCATION_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CoreHRReportsService.cs, EmployeeSetupService.cs
create table hr_employee_ben_allocation_t (
    org_id              numeric,
    benefit_end_date    timestamp(0),
    benefit_id          varchar,
    benefit_start_date  timestamp(0),
    employeeid          varchar,
    entitlement_amount  numeric
);
