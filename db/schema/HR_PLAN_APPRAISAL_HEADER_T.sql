-- HR_PLAN_APPRAISAL_HEADER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ManagerAppraisalService.cs, MyPerformancePlanServices.cs, PerformancePlanManagerDashboardServices.cs, HRReviewService.cs
create table hr_plan_appraisal_header_t (
    org_id                   numeric,
    comment_id               varchar,
    employee_comment         varchar,
    employee_overall_rating  varchar,
    employee_plan_id         varchar,
    user_id                  varchar,
    created_by  varchar,
    creation_date  timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
