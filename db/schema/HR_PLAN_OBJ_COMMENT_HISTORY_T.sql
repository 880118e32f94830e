-- HR_PLAN_OBJ_COMMENT_HISTORY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: MyPerformancePlanServices.cs, HRReviewService.cs
create table hr_plan_obj_comment_history_t (
    org_id            numeric,
    comment_id        varchar,
    employee_plan_id  varchar,
    manager_comment   varchar,
    objective_id      varchar,
    user_id           varchar,
    created_by        varchar,
    creation_date     timestamp(0)
);
