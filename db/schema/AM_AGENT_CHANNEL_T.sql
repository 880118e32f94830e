-- AM_AGENT_CHANNEL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CustomerRegisterFormatGL.aspx.cs, PolicyActivationReportGL.aspx.cs, AgentSetupService.cs, AgtLv1PersistencyBonusSetupService.cs and 6 more
create table am_agent_channel_t (
    org_id      numeric,
    agent_id    numeric,
    channel_id  numeric,
    partner_id  numeric
);
