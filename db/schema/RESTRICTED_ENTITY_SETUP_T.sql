-- RESTRICTED_ENTITY_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildRestrictedEntitySetup.cs
create table restricted_entity_setup_t (
    org_id       numeric,
    entity_code  numeric,
    entity_type  varchar,
    created_by  varchar,
    creation_date  timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
