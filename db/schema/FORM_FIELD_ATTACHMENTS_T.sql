-- FORM_FIELD_ATTACHMENTS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CustomFormService.cs, FormTaskService.cs
create table form_field_attachments_t (
    attachment_id  numeric,
    field_id       numeric,
    form_id        numeric
);
