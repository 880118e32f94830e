-- AM_GL_AGENT_PERS_AMT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CompensationSetupService.AgentL1Bonus.cs, CompensationSetupService.GLAgentTargets.cs
create table am_gl_agent_pers_amt_t (
    org_id               numeric,
    channel_id           numeric,
    compensation_amount  numeric,
    compensation_type    numeric,
    designation_id       numeric,
    model_id             numeric,
    policy_id            numeric
);
