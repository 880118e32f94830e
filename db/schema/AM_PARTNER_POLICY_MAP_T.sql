-- AM_PARTNER_POLICY_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AgtLv1PersistencyBonusSetupService.cs, AgtLv1SalaryValidSetupService.cs, CompensationSetupService.GLAgentTargets.cs
create table am_partner_policy_map_t (
    org_id      numeric,
    channel_id  numeric,
    model_id    numeric,
    partner_id  numeric,
    policy_id   numeric
);
