-- EMPLOYEE_FORMS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: EmployeeFormService.cs
create table employee_forms_t (
    employee_id       varchar,
    first_name        varchar,
    form_id           varchar,
    last_name         varchar,
    new_end_date      timestamp(0),
    return_reason     varchar,
    start_date        timestamp(0),
    submit_date       timestamp(0),
    submit_tag        varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
