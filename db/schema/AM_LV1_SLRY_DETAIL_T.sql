-- AM_LV1_SLRY_DETAIL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AgtLv1SalaryValidSetupService.cs
create table am_lv1_slry_detail_t (
    org_id                   numeric,
    agent_id                 numeric,
    channel_id               numeric,
    compensation_amount      numeric,
    compensation_type_id     numeric,
    contribution_percentage  numeric,
    designation_level        numeric,
    model_id                 numeric,
    paid_contribution        numeric,
    partner_id               numeric,
    plan_count               numeric,
    policy_id                numeric,
    process_id               numeric,
    created_by               varchar,
    creation_date            timestamp(0)
);
