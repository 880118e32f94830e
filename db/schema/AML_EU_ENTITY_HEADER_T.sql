-- AML_EU_ENTITY_HEADER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: EUListService.cs, ListSelectService.cs
create table aml_eu_entity_header_t (
    designationdate     timestamp(0),
    designationdetails  varchar,
    eureferencenumber   varchar,
    header_id           numeric,
    remarks             varchar,
    unitednationid      varchar
);
