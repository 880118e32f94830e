-- HR_PLAN_OBJETIVE_MAPPING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildMyPerformancePlan.cs, DBServiceChildPlanObjectiveMapping.cs, DBServiceChildPlanSetup.cs, ManagerAppraisalService.cs and 2 more
create table hr_plan_objetive_mapping_t (
    org_id           numeric,
    mapping_id       varchar,
    objecive_type    varchar,
    objective_value  numeric,
    plan_setup_id    varchar,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
