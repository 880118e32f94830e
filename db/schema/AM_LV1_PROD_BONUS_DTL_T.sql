-- AM_LV1_PROD_BONUS_DTL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AgtLv1ProductionBonusSetupService.cs
create table am_lv1_prod_bonus_dtl_t (
    org_id              numeric,
    agent_id            numeric,
    bonus_amount        numeric,
    bonus_percentage    numeric,
    channel_id          numeric,
    designation_id      numeric,
    model_id            numeric,
    paid_contribution   numeric,
    partner_id          numeric,
    persistency_year_2  numeric,
    persistency_year_3  numeric,
    plan_count          numeric,
    policy_id           numeric,
    process_id          numeric,
    target_amount       numeric,
    target_plan_count   numeric,
    created_by          varchar,
    creation_date       timestamp(0)
);
