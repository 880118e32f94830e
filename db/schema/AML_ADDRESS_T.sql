-- AML_ADDRESS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: UNListService.cs
create table aml_address_t (
    address_id      numeric,
    city            varchar,
    country         varchar,
    header_id       numeric,
    note            varchar,
    state_province  varchar,
    street          varchar,
    zip_code        varchar,
    created_by      varchar,
    creation_date   timestamp(0)
);
