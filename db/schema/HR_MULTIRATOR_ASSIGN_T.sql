-- HR_MULTIRATOR_ASSIGN_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildMultiraterFeedBackAssign.cs, PerformancePlanManagerDashboardServices.cs, MultiraterFeedbackService.cs
create table hr_multirator_assign_t (
    org_id            numeric,
    assign_id         numeric,
    employee_plan_id  varchar,
    multirate_status  varchar,
    multirator_id     varchar,
    user_id           varchar,
    last_updated_by   varchar,
    last_update_date  timestamp(0),
    created_by        varchar,
    creation_date     timestamp(0)
);
