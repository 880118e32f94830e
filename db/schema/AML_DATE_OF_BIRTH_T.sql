-- AML_DATE_OF_BIRTH_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: UNListService.cs
create table aml_date_of_birth_t (
    date_of_birth_id  numeric,
    date_value        varchar,
    from_year         varchar,
    header_id         numeric,
    note              varchar,
    to_year           varchar,
    type_of_date      varchar,
    year_value        numeric,
    created_by        varchar,
    creation_date     timestamp(0)
);
