-- HR_COMPETENCY_APPRAISAL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildSelfAppraisal.cs, ManagerAppraisalService.cs, MyPerformancePlanServices.cs, SelfAppraisalServices.cs
create table hr_competency_appraisal_t (
    org_id              numeric,
    competency_list_id  varchar,
    employee_comment    varchar,
    employee_plan_id    varchar,
    rating              numeric,
    user_id             varchar,
    created_by          varchar,
    creation_date       timestamp(0)
);
