-- AML_ENTITY_TYPE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: UNListService.cs
create table aml_entity_type_t (
    entity_type     varchar,
    entity_type_id  numeric,
    created_by      varchar,
    creation_date   timestamp(0)
);
