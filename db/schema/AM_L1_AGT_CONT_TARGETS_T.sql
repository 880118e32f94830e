-- AM_L1_AGT_CONT_TARGETS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CompensationSetupService.AgentL1Targets.cs, CompensationSetupService.AgentL1Bonus.cs, CompensationSetupService.cs
create table am_l1_agt_cont_targets_t (
    org_id                    numeric,
    channel_id                numeric,
    contribution              numeric,
    contribution_target_type  varchar,
    designation_level         numeric,
    freqeuncy_mode            varchar,
    model_id                  numeric,
    no_of_cases               numeric,
    policy_id                 numeric,
    record_id                 numeric,
    created_by                varchar,
    creation_date             timestamp(0),
    last_updated_by           varchar,
    last_update_date          timestamp(0)
);
