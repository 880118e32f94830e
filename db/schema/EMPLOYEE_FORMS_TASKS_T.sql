-- EMPLOYEE_FORMS_TASKS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: EmployeeFormService.cs, FormTaskService.cs
create table employee_forms_tasks_t (
    answer         varchar,
    completed_tag  varchar,
    employee_id    varchar,
    form_id        numeric,
    task_id        numeric,
    created_by     varchar,
    creation_date  timestamp(0)
);
