-- HR_SELF_APPRAISAL_COMPETENCY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ManagerAppraisalService.cs
create table hr_self_appraisal_competency_t (
    org_id                     numeric,
    appraisal_competencies_id  varchar,
    appraisal_id               numeric,
    plan_id                    numeric,
    created_by                 varchar,
    creation_date              timestamp(0),
    last_updated_by            varchar,
    last_update_date           timestamp(0)
);
