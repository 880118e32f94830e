-- HR_APPRAISAL_STATUS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsHRMSService.cs, DBServiceChildSelfAppraisal.cs, HCMMobileAppService.cs, ManagerAppraisalService.cs and 4 more
create table hr_appraisal_status_t (
    org_id            numeric,
    code              numeric,
    employee_plan_id  varchar,
    reason            varchar,
    status            varchar,
    user_id           varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
