-- VALUE_SETS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CustomFormService.cs, EmployeeFormService.cs, ValueSetService.cs
create table value_sets_t (
    active            varchar,
    value_set_desc    varchar,
    value_set_id      numeric,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
