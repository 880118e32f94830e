-- HR_EMPLOYEE_PLAN_MAPPING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: PlanMappingService.cs
create table hr_employee_plan_mapping_t (
    org_id          numeric,
    grades          varchar,
    locations       varchar,
    organizations   varchar,
    payrollids      varchar,
    plan_setup_id   varchar,
    positions       varchar,
    publish_status  varchar,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0)
);
