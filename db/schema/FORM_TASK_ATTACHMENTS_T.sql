-- FORM_TASK_ATTACHMENTS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: FormTaskService.cs
create table form_task_attachments_t (
    attachment_id  numeric,
    form_id        numeric,
    task_id        numeric
);
