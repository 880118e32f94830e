-- AGENT_BRANCH_MAPPING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildAgentRegistration.cs
create table agent_branch_mapping_t (
    branch_id      numeric,
    agent_id       numeric,
    created_by     varchar,
    creation_date  timestamp(0)
);
