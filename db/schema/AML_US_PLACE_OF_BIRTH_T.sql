-- AML_US_PLACE_OF_BIRTH_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: EntityDetails_US_Service.cs, USListService.cs
create table aml_us_place_of_birth_t (
    header_id     numeric,
    mainentry     varchar,
    placeofbirth  varchar,
    record_id     numeric
);
