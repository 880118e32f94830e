-- AGENT_HIERARCHY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ZealUploadUtilityService.AgenciesAndRequirements.cs
create table agent_hierarchy_t (
    org_id       numeric,
    agency_code  numeric,
    agent_id     varchar,
    parent_agent  varchar,
    agent_level  varchar,
    effective_start_date  timestamp(0),
    effective_end_date  timestamp(0),
    created_by   varchar,
    creation_date  timestamp(0)
);
