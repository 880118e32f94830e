-- AML_ALIAS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ListSelectService.cs, UNListService.cs
create table aml_alias_t (
    alias_id          numeric,
    alias_name        varchar,
    city_of_birth     varchar,
    country_of_birth  varchar,
    date_of_birth     varchar,
    header_id         numeric,
    note              varchar,
    quality           varchar,
    created_by        varchar,
    creation_date     timestamp(0)
);
