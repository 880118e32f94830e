-- AM_TERMINATION_CHANNEL_MODEL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, AgentSetupService.cs, AgentTerminationService.cs
create table am_termination_channel_model_t (
    org_id         numeric,
    agent_id       numeric,
    channel_id     numeric,
    model_id       numeric,
    partner_id     numeric,
    terminated_id  numeric,
    created_by     varchar,
    creation_date  timestamp(0)
);
