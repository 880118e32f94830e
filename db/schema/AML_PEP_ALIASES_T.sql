-- AML_PEP_ALIASES_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: EntityDetails_PEP_Service.cs, ListSelectService.cs, PEPListService.cs
create table aml_pep_aliases_t (
    alias       varchar,
    header_id   varchar
);
