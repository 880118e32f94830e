-- EMPLOYEE_FORMS_ATTACHMENTS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: EmployeeFormService.cs
create table employee_forms_attachments_t (
    attachment_desc      varchar,
    attachment_id        numeric,
    attachment_location  varchar,
    employee_id          varchar,
    form_id              numeric,
    task_id              numeric,
    created_by           varchar,
    creation_date        timestamp(0),
    last_updated_by      varchar,
    last_update_date     timestamp(0)
);
