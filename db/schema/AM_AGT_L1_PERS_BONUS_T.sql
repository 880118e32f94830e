-- AM_AGT_L1_PERS_BONUS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AgtLv1PersistencyBonusSetupService.cs, CompensationSetupService.AgentL1Bonus.cs, DBServiceChildAgtL1SalaryPersistency.cs
create table am_agt_l1_pers_bonus_t (
    org_id                  numeric,
    channel_id              numeric,
    model_id                numeric,
    persistency_bonus       numeric,
    persistency_ratio_from  numeric,
    persistency_ratio_to    numeric,
    policy_id               numeric,
    created_by              varchar,
    creation_date           timestamp(0),
    last_updated_by         varchar,
    last_update_date        timestamp(0)
);
