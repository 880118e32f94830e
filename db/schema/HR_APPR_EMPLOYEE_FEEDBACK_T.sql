-- HR_APPR_EMPLOYEE_FEEDBACK_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: HRReviewService.cs
create table hr_appr_employee_feedback_t (
    org_id            numeric,
    employee_plan_id  varchar,
    feedback_comment  varchar,
    feedback_status   varchar,
    user_id           varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
