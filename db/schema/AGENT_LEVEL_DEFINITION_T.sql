-- AGENT_LEVEL_DEFINITION_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ZealUploadUtilityService.AgenciesAndRequirements.cs
create table agent_level_definition_t (
    org_id       numeric,
    agency_code  numeric,
    level_id     numeric,
    level_description  varchar,
    level_length  varchar,
    overriding_rate  varchar,
    effective_start_date  timestamp(0),
    effective_end_date  timestamp(0),
    created_by   varchar,
    creation_date  timestamp(0)
);
