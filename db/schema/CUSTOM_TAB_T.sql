-- CUSTOM_TAB_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CustomTabService.cs
create table custom_tab_t (
    active            varchar,
    tab_desc          varchar,
    tab_id            numeric,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
