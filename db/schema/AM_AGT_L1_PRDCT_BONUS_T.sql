-- AM_AGT_L1_PRDCT_BONUS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CompensationSetupService.AgentL1Bonus.cs
create table am_agt_l1_prdct_bonus_t (
    org_id            numeric,
    bonus_percentage  numeric,
    channel_id        numeric,
    designation_id    numeric,
    model_id          numeric,
    policy_id         numeric,
    target_amount     numeric,
    target_frequency  varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
