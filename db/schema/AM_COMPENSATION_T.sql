-- AM_COMPENSATION_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CompensationSetupService.AgentL2Salary.cs, CommonParamsService.cs, DBServiceChildCompensationSetup.cs
create table am_compensation_t (
    org_id                      numeric,
    annual_life_insurance       varchar,
    car_make_id                 varchar,
    car_model_id                varchar,
    compensation_id             varchar,
    designation_id              numeric,
    laptop                      varchar,
    monthly_fuel_limit          numeric,
    monthly_mobile_allowance    varchar,
    monthly_stipend             varchar,
    salary_type                 varchar,
    sectorial_allowance         varchar,
    semi_annual_perf_incentive  varchar,
    tablet_pc                   varchar,
    created_by                 varchar,
    creation_date              timestamp(0),
    last_updated_by            varchar,
    last_update_date           timestamp(0)
);
