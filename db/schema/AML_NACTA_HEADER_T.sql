-- AML_NACTA_HEADER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ListSelectService.cs, NACTAListService.cs
create table aml_nacta_header_t (
    name        varchar,
    cnic        varchar,
    district    varchar,
    fathername  varchar,
    province    varchar
);
