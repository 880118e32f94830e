-- HR_EMPLOYEE_PLAN_OBJ_HISTORY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsHRMSService.cs, HRReviewService.cs, HRUtilityService.cs
create table hr_employee_plan_obj_history_t (
    org_id            numeric,
    code              numeric,
    employeeid        numeric,
    employee_plan_id  varchar,
    return_reason     varchar,
    status            varchar,
    user_role         varchar,
    created_by        varchar,
    creation_date     timestamp(0)
);
