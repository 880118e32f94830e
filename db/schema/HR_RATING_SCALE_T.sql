-- HR_RATING_SCALE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs, CompetetncyTemplateService.cs, ObjectiveTemplateService.cs, PlanSetupServices.cs
create table hr_rating_scale_t (
    org_id         numeric,
    rating_id      numeric,
    rating_name    varchar,
    rating_status  varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
