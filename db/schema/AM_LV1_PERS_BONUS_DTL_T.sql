-- AM_LV1_PERS_BONUS_DTL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AgtLv1PersistencyBonusSetupService.cs
create table am_lv1_pers_bonus_dtl_t (
    org_id                numeric,
    agent_id              numeric,
    bonus_amount          numeric,
    channel_id            numeric,
    designation_id        numeric,
    due_contribution      numeric,
    due_plan              numeric,
    model_id              numeric,
    partner_id            numeric,
    persistency_bonus     numeric,
    persistency_year_2    numeric,
    persistency_year_3    numeric,
    policy_id             numeric,
    process_id            numeric,
    renewed_contribution  numeric,
    created_by            varchar,
    creation_date         timestamp(0)
);
