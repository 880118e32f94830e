-- FORM_TYPE_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: FormTypeService.cs
create table form_type_setup_t (
    active            varchar,
    form_type_desc    varchar,
    form_type_id      numeric,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
