-- AM_AGT_L2_PRD_BONUS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CompensationSetupService.AgentL1Bonus.cs, CompensationSetupService.AgentL2Bonus.cs
create table am_agt_l2_prd_bonus_t (
    org_id                numeric,
    avg_month_business    numeric,
    bonus_percentage      numeric,
    channel_id            numeric,
    designation_id        numeric,
    min_additional_contr  numeric,
    min_month_asst        numeric,
    model_id              numeric,
    policy_id             numeric,
    created_by            varchar,
    creation_date         timestamp(0),
    last_updated_by       varchar,
    last_update_date      timestamp(0)
);
