-- AML_PEP_PHONES_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: EntityDetails_PEP_Service.cs
create table aml_pep_phones_t (
    header_id   varchar,
    phone  varchar
);
