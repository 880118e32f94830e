-- FORM_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: EmployeeFormService.cs, FormSetupService.cs
create table form_setup_t (
    active              varchar,
    display_order       numeric,
    duration_days       numeric,
    form_desc           varchar,
    form_entry_type_id  varchar,
    form_id             numeric,
    form_prompt         varchar,
    form_type_id        numeric,
    parent_form_id      varchar,
    created_by          varchar,
    creation_date       timestamp(0),
    last_updated_by     varchar,
    last_update_date    timestamp(0)
);
