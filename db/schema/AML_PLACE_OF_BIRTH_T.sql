-- AML_PLACE_OF_BIRTH_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: UNListService.cs
create table aml_place_of_birth_t (
    city               varchar,
    country            varchar,
    header_id          numeric,
    note               varchar,
    place_of_birth_id  numeric,
    state_province     varchar,
    created_by         varchar,
    creation_date      timestamp(0)
);
