-- HR_OBJ_MANAGER_REVIEW_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsHRMSService.cs, PerformancePlanManagerDashboardServices.cs, HRReviewService.cs, HRUtilityService.cs
create table hr_obj_manager_review_t (
    org_id            numeric,
    code              numeric,
    employee_plan_id  varchar,
    manager_id        numeric,
    return_reason     varchar,
    status            varchar,
    user_id           varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
