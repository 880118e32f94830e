-- AM_AGENT_TRANSFER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AgentTransferLetters.aspx.cs, AgentTransferService.cs, DocHistoryService.cs
-- Placed here from unqualified use in joins (table not certain): LOCK_FLAG
create table am_agent_transfer_t (
    org_id             numeric,
    agent_id           numeric,
    lock_flag          varchar,
    posted_by          varchar,
    posted_date        timestamp(0),
    post_flag          varchar,
    transfer_date      timestamp(0),
    transfer_id        numeric,
    transfer_reason    numeric,
    transfer_to_agent  varchar,
    transfer_type      varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0),
    locked_by          varchar,
    locked_date        timestamp(0)
);
