-- AGT_L2_PMT_TRGT_CRITEREA_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CompensationSetupService.AgentL1Bonus.cs, CompensationSetupService.AgentL2Bonus.cs
create table agt_l2_pmt_trgt_criterea_t (
    org_id                 numeric,
    channel_id             numeric,
    first_qtr_target_pct   numeric,
    model_id               numeric,
    policy_id              numeric,
    second_qtr_target_pct  numeric,
    created_by             varchar,
    creation_date          timestamp(0),
    last_updated_by        varchar,
    last_update_date       timestamp(0)
);
