-- AML_UPDATE_HISTORY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: UNListService.cs
create table aml_update_history_t (
    header_id          numeric,
    note               varchar,
    update_history_id  numeric,
    value              varchar,
    created_by         varchar,
    creation_date      timestamp(0)
);
