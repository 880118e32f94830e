-- AM_L1_AGT_PROMOTION_MST_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CompensationSetupService.AgentL1Targets.cs, CompensationSetupService.AgentL1Bonus.cs, CompensationSetupService.cs
create table am_l1_agt_promotion_mst_t (
    org_id            numeric,
    channel_id        numeric,
    designation_from  varchar,
    model_id          numeric,
    policy_id         numeric,
    created_by        varchar,
    creation_date     timestamp(0)
);
