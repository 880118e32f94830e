-- AM_PRS_SLRY_VALID_IMPACT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CompensationSetupService.AgentL1Bonus.cs, DBServiceAgtL2PersistancyImpact.cs
create table am_prs_slry_valid_impact_t (
    org_id      numeric,
    channel_id  numeric,
    figure_to   varchar,
    model_id    numeric,
    policy_id   numeric
);
