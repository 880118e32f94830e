-- FORM_ENTRY_TYPE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: FormSetupService.cs
create table form_entry_type_t (
    active              varchar,
    form_entry_type_id  varchar,
    form_entry_type_desc varchar
);
