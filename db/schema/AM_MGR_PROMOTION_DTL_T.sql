-- AM_MGR_PROMOTION_DTL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CompensationSetupService.AgentL2Promotion.cs, CompensationSetupService.AgentL2Salary.cs, CompensationSetupService.AgentL1Bonus.cs
create table am_mgr_promotion_dtl_t (
    org_id            numeric,
    channel_id        numeric,
    designation_id    numeric,
    kpi_type          varchar,
    kpi_weight        numeric,
    model_id          numeric,
    policy_id         numeric,
    record_type       varchar,
    value_1           varchar,
    value_10          varchar,
    value_11          varchar,
    value_12          varchar,
    value_2           varchar,
    value_3           varchar,
    value_4           varchar,
    value_5           varchar,
    value_6           varchar,
    value_7           varchar,
    value_8           varchar,
    value_9           varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
