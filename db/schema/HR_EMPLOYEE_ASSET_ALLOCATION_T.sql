-- HR_EMPLOYEE_ASSET_ALLOCATION_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CoreHRReportsService.cs, EmployeeSetupService.cs
create table hr_employee_asset_allocation_t (
    org_id                 numeric,
    asset_allocation_date  timestamp(0),
    asset_id               varchar,
    asset_return_date      timestamp(0),
    employeeid             varchar
);
