-- FORM_GROUP_MAPPING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: FormSetupService.cs
create table form_group_mapping_t (
    form_id     numeric,
    group_id    numeric
);
