-- AM_AGENT_PARTNER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AgentSetupService.cs, AgtLv1PersistencyBonusSetupService.cs, AgtLv1ProductionBonusSetupService.cs, AgtLv1SalaryValidSetupService.cs and 10 more
create table am_agent_partner_t (
    org_id      numeric,
    agent_id    numeric,
    partner_id  numeric
);
