-- AML_US_AKA_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: EntityDetails_US_Service.cs, ListSelectService.cs, USListService.cs
create table aml_us_aka_t (
    category    varchar,
    firstname   varchar,
    header_id   numeric,
    lastname    varchar,
    record_id   numeric,
    type        varchar
);
