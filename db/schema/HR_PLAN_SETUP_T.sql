-- HR_PLAN_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsHRMSService.cs, DBServiceChildMyPerformancePlan.cs, HCMMobileAppService.cs, ManagerAppraisalService.cs and 6 more
create table hr_plan_setup_t (
    org_id                      numeric,
    appraisal_end_date          timestamp(0),
    appraisal_start_date        timestamp(0),
    competency_multirator       varchar,
    competency_percentage       numeric,
    competency_template_id      numeric,
    end_date                    timestamp(0),
    multirate_from_date         timestamp(0),
    multirate_to_date           timestamp(0),
    multirator                  varchar,
    objective_multirator        varchar,
    objective_percentage        numeric,
    objective_setting_end_date  timestamp(0),
    overall_ratting_scale       varchar,
    plan_name                   varchar,
    plan_setup_id               varchar,
    plan_status                 varchar,
    plan_year                   varchar,
    start_date                  timestamp(0),
    weightage_type              varchar,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0)
);
