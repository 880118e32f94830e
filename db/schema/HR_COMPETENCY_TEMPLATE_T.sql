-- HR_COMPETENCY_TEMPLATE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsHRMSService.cs, CommonParamsService.cs, CompetetncyTemplateService.cs, ManagerAppraisalService.cs and 3 more
create table hr_competency_template_t (
    org_id                   numeric,
    competency_id            numeric,
    competency_name          varchar,
    competency_rate_formula  numeric,
    competency_rating_scale  numeric,
    competency_status        numeric,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0)
);
