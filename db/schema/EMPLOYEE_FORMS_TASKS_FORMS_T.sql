-- EMPLOYEE_FORMS_TASKS_FORMS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: EmployeeFormService.cs
create table employee_forms_tasks_forms_t (
    answer            varchar,
    custom_form_id    numeric,
    employee_id       numeric,
    field_id          numeric,
    form_id           numeric,
    serial_no         numeric,
    task_id           numeric,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
