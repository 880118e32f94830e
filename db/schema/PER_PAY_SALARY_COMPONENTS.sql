-- PER_PAY_SALARY_COMPONENTS: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CandidateService.cs, CommonParamsHRMSService.cs, EmployeeSetupService.cs, SalaryIncrementService.cs and 1 more
create table per_pay_salary_components (
    org_id                     numeric,
    active                     varchar,
    componentchangeamount      numeric,
    componentchangepercentage  numeric,
    componentid                numeric,
    componenttypeid            numeric,
    employeeid                 varchar,
    salaryid                   numeric,
    created_by                 varchar,
    creation_date              timestamp(0)
);
