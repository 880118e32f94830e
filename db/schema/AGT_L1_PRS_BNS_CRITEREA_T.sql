-- AGT_L1_PRS_BNS_CRITEREA_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AgtLv1PersistencyBonusSetupService.cs, CompensationSetupService.AgentL1Bonus.cs
create table agt_l1_prs_bns_criterea_t (
    org_id                      numeric,
    channel_id                  numeric,
    min_due_contribution_2year  varchar,
    min_due_plan                varchar,
    min_persistency_2           numeric,
    min_persistency_3           numeric,
    model_id                    numeric,
    policy_id                   numeric,
    stipend_type                varchar
);
