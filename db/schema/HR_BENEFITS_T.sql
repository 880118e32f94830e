-- HR_BENEFITS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsHRMSService.cs, CoreHRReportsService.cs, EmployeeSetupService.cs
create table hr_benefits_t (
    org_id        numeric,
    benefit_id    varchar,
    benefit_name  varchar,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0)
);
