-- HR_APPRAISAL_HISTORY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildSelfAppraisal.cs, PerformancePlanManagerDashboardServices.cs, SelfAppraisalServices.cs
create table hr_appraisal_history_t (
    org_id            numeric,
    code              numeric,
    employee_plan_id  varchar,
    return_reason     varchar,
    status            varchar,
    update_person_id  numeric,
    user_id           varchar,
    created_by        varchar,
    creation_date     timestamp(0)
);
