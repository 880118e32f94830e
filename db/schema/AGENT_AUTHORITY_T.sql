-- AGENT_AUTHORITY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildTravelPolicy.cs, AgentAuthorityService.cs, TravelPolicyService.cs
create table agent_authority_t (
    org_id            numeric,
    branch_id         numeric,
    agent_comission   varchar,
    max_amount        numeric,
    number_of_days    numeric,
    parent_agent      varchar,
    unlimited_credit  varchar,
    user_id           varchar,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0)
);
