-- HR_OBJ_MANAGER_APPRAISAL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildManagerAppraisal.cs, ManagerAppraisalService.cs, MyPerformancePlanServices.cs, SelfAppraisalServices.cs
create table hr_obj_manager_appraisal_t (
    org_id            numeric,
    employee_plan_id  varchar,
    manager_comment   varchar,
    manager_id        varchar,
    manager_rating    numeric,
    objective_id      numeric,
    user_id           varchar,
    created_by        varchar,
    creation_date     timestamp(0)
);
