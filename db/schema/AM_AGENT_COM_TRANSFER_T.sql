-- AM_AGENT_COM_TRANSFER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AgentCommissionService.cs
-- Placed here from unqualified use in joins (table not certain): LOCK_FLAG
create table am_agent_com_transfer_t (
    org_id             numeric,
    agent_id           numeric,
    lock_flag          varchar,
    posted_by          varchar,
    posted_date        timestamp(0),
    post_flag          varchar,
    process_id         numeric,
    transfer_date      timestamp(0),
    transfer_reason    numeric,
    transfer_to_agent  numeric,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0),
    locked_by          varchar,
    locked_date        timestamp(0)
);
