-- AML_PEP_COUNTRIES_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: EntityDetails_PEP_Service.cs
-- Placed here from unqualified use in joins (table not certain): HEADER_ID, NAME
create table aml_pep_countries_t (
    countrycode  varchar,
    header_id    varchar,
    name         varchar
);
