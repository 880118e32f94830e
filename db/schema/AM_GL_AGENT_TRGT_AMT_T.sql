-- AM_GL_AGENT_TRGT_AMT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CompensationSetupService.AgentL1Bonus.cs, CompensationSetupService.AgentL2Bonus.cs, CompensationSetupService.GLAgentTargets.cs
create table am_gl_agent_trgt_amt_t (
    org_id            numeric,
    channel_id        numeric,
    designation_id    numeric,
    model_id          numeric,
    policy_id         numeric,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
