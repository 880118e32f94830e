-- AML_EU_SUBJECT_TYPE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: EUListService.cs, ListSelectService.cs
create table aml_eu_subject_type_t (
    classificationcode  varchar,
    code                varchar,
    header_id           numeric
);
