-- AM_AGT_VALIDATION_POLICY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, AgtLv1PersistencyBonusSetupService.cs, CompensationSetupService.AgentL1Bonus.cs, CompensationSetupService.cs and 1 more
create table am_agt_validation_policy_t (
    org_id              numeric,
    active_tag          varchar,
    app_id              numeric,
    channel_id          numeric,
    model_id            numeric,
    policy_description  varchar,
    policy_end_date     timestamp(0),
    policy_id           numeric,
    policy_start_date   timestamp(0),
    created_by          varchar,
    creation_date       timestamp(0)
);
