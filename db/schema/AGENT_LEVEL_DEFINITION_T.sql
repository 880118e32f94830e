-- AGENT_LEVEL_DEFINITION_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: SolreLor.9.cs
create table agent_level_definition_t (
    org_id       numeric,
    agency_code  numeric,
    level_id     numeric
);
