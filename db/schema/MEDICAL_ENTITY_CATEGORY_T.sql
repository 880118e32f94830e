-- MEDICAL_ENTITY_CATEGORY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.RatesAndLoadings.cs
create table medical_entity_category_t (
    org_id                   numeric,
    active                   varchar,
    medical_entity_category  varchar,
    medical_entity_name      varchar,
    medical_entity_type      varchar,
    serial_code              numeric
);
