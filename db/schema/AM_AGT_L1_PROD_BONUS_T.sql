-- AM_AGT_L1_PROD_BONUS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CompensationSetupService.AgentL1Bonus.cs
create table am_agt_l1_prod_bonus_t (
    org_id            numeric,
    bonus_percentage  numeric,
    channel_id        numeric,
    contribution      numeric,
    designation_id    numeric,
    frequency         varchar,
    model_id          numeric,
    no_of_cases       numeric,
    policy_id         numeric,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
