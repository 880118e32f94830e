-- HR_PERFORMANCE_OBJECTIVES_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: PerformancePlanManagerDashboardServices.cs, HRReviewService.cs
create table hr_performance_objectives_t (
    org_id             numeric,
    objective_details  varchar,
    objective_id       numeric,
    objective_status   varchar,
    plan_id            numeric,
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
