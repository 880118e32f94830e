-- CUSTOM_FORMS_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs, CustomFormService.cs, EmployeeFormService.cs
-- Placed here from unqualified use in joins (table not certain): A, B
create table custom_forms_setup_t (
    a                 varchar,
    active            varchar,
    b                 varchar,
    form_desc         varchar,
    form_id           numeric,
    form_type         varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
