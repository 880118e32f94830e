-- HR_COMPETENCY_MULTIRATOR_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildMultiraterFeedback.cs, MultiraterFeedbackService.cs
create table hr_competency_multirator_t (
    org_id              numeric,
    competency_list_id  varchar,
    employee_plan_id    varchar,
    multirator_comment  varchar,
    multirator_id       varchar,
    multirator_rating   varchar,
    user_id             varchar,
    created_by          varchar,
    creation_date       timestamp(0)
);
