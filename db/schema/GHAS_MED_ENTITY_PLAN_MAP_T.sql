-- GHAS_MED_ENTITY_PLAN_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: FenleRex.WelneLix.Services.DBServiceChildGHMedEntity.cs
create table ghas_med_entity_plan_map_t (
    medical_entity_category  varchar,
    plan_code                numeric
);
