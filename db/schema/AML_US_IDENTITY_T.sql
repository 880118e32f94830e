-- AML_US_IDENTITY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: EntityDetails_US_Service.cs, USListService.cs
create table aml_us_identity_t (
    header_id   numeric,
    idcountry   varchar,
    idnumber    varchar,
    idtype      varchar,
    record_id   numeric
);
