-- HR_OBJECTIVE_TEMPLATE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ObjectiveTemplateService.cs, PlanSetupServices.cs
create table hr_objective_template_t (
    org_id                  numeric,
    objective_id            numeric,
    objective_name          varchar,
    objective_rate_formula  numeric,
    objective_rating_scale  numeric,
    objective_status        varchar,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0)
);
