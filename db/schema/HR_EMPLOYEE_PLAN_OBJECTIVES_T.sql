-- HR_EMPLOYEE_PLAN_OBJECTIVES_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsHRMSService.cs, DBServiceChildMyPerformancePlan.cs, HCMMobileAppService.cs, ManagerAppraisalService.cs and 5 more
create table hr_employee_plan_objectives_t (
    org_id                  numeric,
    category                varchar,
    completion_percentage   numeric,
    details                 varchar,
    employee_plan_id        varchar,
    kpi                     varchar,
    name                    varchar,
    objective_id            numeric,
    priority                numeric,
    remarks                 varchar,
    return_reason           varchar,
    start_date              timestamp(0),
    submission_status       varchar,
    target_completion_date  timestamp(0),
    user_id                 varchar,
    weightage               numeric,
    created_by              varchar,
    last_updated_by         varchar,
    last_update_date        timestamp(0),
    creation_date           timestamp(0)
);
