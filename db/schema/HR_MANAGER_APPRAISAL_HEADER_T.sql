-- HR_MANAGER_APPRAISAL_HEADER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: HCMMobileAppService.cs, HRReviewService.cs, SelfAppraisalServices.cs
create table hr_manager_appraisal_header_t (
    org_id                  numeric,
    employee_plan_id        varchar,
    manager_comment         varchar,
    manager_overall_rating  varchar,
    user_id                 varchar,
    manager_id              numeric,
    created_by              varchar,
    creation_date           timestamp(0),
    last_updated_by         varchar,
    last_update_date        timestamp(0)
);
