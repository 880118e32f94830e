-- AM_L1_AGT_PERS_PROMOTION_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CompensationSetupService.AgentL1Salary.cs, CompensationSetupService.AgentL1Bonus.cs
create table am_l1_agt_pers_promotion_t (
    org_id            numeric,
    channel_id        numeric,
    designation_from  varchar,
    designation_to    numeric,
    durations         numeric,
    model_id          numeric,
    persistency       numeric,
    policy_id         numeric,
    record_id         numeric,
    year_number       numeric,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
