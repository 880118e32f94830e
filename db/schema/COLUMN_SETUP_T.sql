-- COLUMN_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ColumnSetupService.cs
create table column_setup_t (
    active            varchar,
    column_desc       varchar,
    column_id         numeric,
    column_type       varchar,
    value_set_id      numeric,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
