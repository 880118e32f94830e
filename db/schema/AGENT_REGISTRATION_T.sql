-- AGENT_REGISTRATION_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: TravelPolicySD.aspx.cs, DBServiceChildAgentRegistration.cs, AgentAdminService.cs, TravelPolicyService.cs
-- Placed here from unqualified use in joins (table not certain): IS_APPROVED
create table agent_registration_t (
    address      varchar,
    agent_id     numeric,
    contact      varchar,
    is_approved  varchar,
    username     varchar,
    created_by   varchar,
    creation_date  timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0),
    active       varchar,
    agent_name   varchar,
    email        varchar
);
