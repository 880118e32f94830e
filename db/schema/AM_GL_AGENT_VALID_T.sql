-- AM_GL_AGENT_VALID_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CompensationSetupService.AgentL1Bonus.cs, CompensationSetupService.AgentL2Bonus.cs, CompensationSetupService.GLAgentTargets.cs
-- Placed here from unqualified use in joins (table not certain): TARGET_AMOUNT_1, TARGET_AMOUNT_10, TARGET_AMOUNT_11, TARGET_AMOUNT_12, TARGET_AMOUNT_2, TARGET_AMOUNT_3, TARGET_AMOUNT_4, TARGET_AMOUNT_5, TARGET_AMOUNT_6, TARGET_AMOUNT_7, TARGET_AMOUNT_8, TARGET_AMOUNT_9
create table am_gl_agent_valid_t (
    org_id            numeric,
    channel_id        numeric,
    designation_id    numeric,
    freqeuncy         varchar,
    model_id          numeric,
    policy_id         numeric,
    target_amount_1   numeric,
    target_amount_10  numeric,
    target_amount_11  numeric,
    target_amount_12  numeric,
    target_amount_2   numeric,
    target_amount_3   numeric,
    target_amount_4   numeric,
    target_amount_5   numeric,
    target_amount_6   numeric,
    target_amount_7   numeric,
    target_amount_8   numeric,
    target_amount_9   numeric,
    target_type       varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
