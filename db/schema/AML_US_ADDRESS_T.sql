-- AML_US_ADDRESS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: EntityDetails_US_Service.cs, USListService.cs
create table aml_us_address_t (
    address1         varchar,
    address2         varchar,
    address3         varchar,
    city             varchar,
    country          numeric,
    header_id        numeric,
    postalcode       varchar,
    record_id        numeric,
    stateorprovince  varchar
);
