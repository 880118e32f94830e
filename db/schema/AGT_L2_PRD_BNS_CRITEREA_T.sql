-- AGT_L2_PRD_BNS_CRITEREA_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CompensationSetupService.AgentL1Bonus.cs, CompensationSetupService.AgentL2Bonus.cs
create table agt_l2_prd_bns_criterea_t (
    org_id             numeric,
    channel_id         numeric,
    min_persistency_2  numeric,
    min_persistency_3  numeric,
    model_id           numeric,
    policy_id          numeric,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
