-- AM_AGENT_REINSTATE_HEADER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: Reinstatement_Letter.cs, AgentReinstationService.cs
create table am_agent_reinstate_header_t (
    org_id            numeric,
    agent_id          numeric,
    locked_by         varchar,
    locked_date       timestamp(0),
    lock_flag         varchar,
    posted_by         varchar,
    posted_date       timestamp(0),
    post_flag         varchar,
    reinstate_date    timestamp(0),
    reinstate_id      numeric,
    reinstate_reason  numeric,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0)
);
