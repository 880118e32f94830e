-- AGENT_PLAN_MAPPING: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildAgentAuthority.cs, AgentAuthorityService.cs, TravelPolicyService.cs
create table agent_plan_mapping (
    org_id           numeric,
    branch_id        numeric,
    plan_mapping_id  varchar,
    tp_id            numeric,
    user_id          varchar
);
